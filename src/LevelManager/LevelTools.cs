using System;
using System.Data;

namespace LevelManager
{
    /// <summary>
    /// The genealogies (classification trees) of the program's objects and their levels
    /// (GENEALOGY, LEVEL_MASTER, DP_LEVEL_TASK). Every function returns 1, or -1 with the error
    /// in its ref string.
    /// </summary>
    public class LevelTools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// Reads the database of roTools.
        /// </summary>
        public LevelTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The genealogy a task gets when none is given (an MS Project import,
        /// frmImportWizard.MsProjectBulkImport.cs:519-545): a task genealogy at the last task level of
        /// LEVEL_MASTER, the level at which tasks are classified, that carries the defaults tasks
        /// take from it (DP_LEVEL_TASK), the first defined (lowest GENO_KEY) when there are
        /// several. riGenoKey is 0 when the tables hold none.
        /// </summary>
        public int GetDefaultTaskGenealogy(ref int riGenoKey, ref string rsErr)
        {
            try
            {
                int iTask = (int)Shared.Enumerators.Objects.Task;
                DataSet oDs = null;
                string[] sSql = { "*,SELECT TOP 1 GL.GENO_KEY FROM GENEALOGY GL " +
                                  "INNER JOIN DP_LEVEL_TASK DLT ON DLT.GENO_KEY = GL.GENO_KEY " +
                                  "WHERE GL.OBJECT = " + iTask + " AND GL.LEVEL_NUMBER = " +
                                  "(SELECT MAX(LEVEL_NUMBER) FROM LEVEL_MASTER WHERE OBJECT = " + iTask + ") " +
                                  "ORDER BY GL.GENO_KEY" };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1)
                    throw new Exception(rsErr);
                riGenoKey = oDs.Tables[0].Rows.Count > 0 ? Convert.ToInt32(oDs.Tables[0].Rows[0]["GENO_KEY"]) : 0;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetDefaultTaskGenealogy");
                return -1;
            }
        }

        /// <summary>
        /// The genealogy viGenoKey of the object veObject (GENO_KEY, PARENT_GENO_KEY, OBJECT,
        /// LEVEL_NUMBER, GENEALOGY_STRING) into roDtGenealogy; -1 when it is no genealogy of
        /// that object.
        /// </summary>
        public int GetSelectedGenealogy(Shared.Enumerators.Objects veObject, int viGenoKey, ref DataTable roDtGenealogy, ref string rsErr)
        {
            try
            {
                DataSet oDs = null;
                string[] sSql = { "*,SELECT GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING FROM GENEALOGY " +
                                  "WHERE GENO_KEY = " + viGenoKey + " AND OBJECT = " + (int)veObject };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1)
                    throw new Exception(rsErr);
                if (oDs.Tables[0].Rows.Count == 0)
                {
                    rsErr = "The genealogy " + viGenoKey + " is not found.";
                    return -1;
                }
                roDtGenealogy = oDs.Tables[0];
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetSelectedGenealogy");
                return -1;
            }
        }

        /// <summary>
        /// Logs an error of the procedure vsProcedure.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "LevelTools", "LevelManager");
        }
    }
}
