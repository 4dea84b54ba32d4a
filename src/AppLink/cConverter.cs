using System;
using System.Data;

namespace AppLink
{
    /// <summary>
    /// Converts a file of another program into the tables the wizard reads.
    /// </summary>
    public class cConverter
    {
        /// <summary>
        /// Reads the tasks of the MS Project file vsFilePath into roDsProject, table PROJECT_FILE,
        /// as MsProject_Interface.Get_MsProjectDetails does. Returns 1, or -1 with the reason in
        /// rsErr ("Invalid file selected." when the file is no project file).
        /// </summary>
        public int Get_MsProjectDetails(string vsFilePath, ref DataSet roDsProject, ref string rsErr)
        {
            return new MsProject_Interface().Get_MsProjectDetails(vsFilePath, ref roDsProject, ref rsErr);
        }
    }
}
