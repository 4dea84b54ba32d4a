using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Shared
{
    /// <summary>
    /// The program's file store: a folder, named in App.config under appSettings "FileStore",
    /// that keeps a copy of every file the program takes in, each under a number of its own.
    /// </summary>
    public class cFileManager
    {
        private Tools oTools;

        /// <summary>
        /// A file store for the program's Tools.
        /// </summary>
        public cFileManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Copies vsFile into the file store as "&lt;id&gt;_&lt;its name&gt;", the id one above the
        /// highest id in the store (1 in an empty one), creating the store's folder when missing.
        /// riFileId gets the id and rsStoredFile the full path of the copy. The module passes -1
        /// and null for viReserved and voReserved (frmImportWizard.SubtaskImport.cs:306); this store has no
        /// option they would select, so they are not read. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public int UploadFile(string vsFile, ref string rsStoredFile, ref int riFileId, ref string rsErr, int viReserved, object voReserved)
        {
            try
            {
                string sStore = ConfigurationManager.AppSettings["FileStore"];
                if (string.IsNullOrEmpty(sStore))
                    throw new ConfigurationErrorsException("No file store is set: App.config has no appSettings key FileStore.");
                Directory.CreateDirectory(sStore);

                int iId = 0;
                foreach (string sStored in Directory.GetFiles(sStore).Select(Path.GetFileName))
                {
                    int iStoredId;
                    int iUnderscore = sStored.IndexOf('_');
                    if (iUnderscore > 0 && int.TryParse(sStored.Substring(0, iUnderscore), NumberStyles.None, CultureInfo.InvariantCulture, out iStoredId))
                        iId = Math.Max(iId, iStoredId);
                }
                iId++;

                string sTarget = Path.GetFullPath(Path.Combine(sStore, iId.ToString(CultureInfo.InvariantCulture) + "_" + Path.GetFileName(vsFile)));
                File.Copy(vsFile, sTarget, false);
                riFileId = iId;
                rsStoredFile = sTarget;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "UploadFile", "cFileManager", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }
    }
}
