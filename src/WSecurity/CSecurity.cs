using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nucleus_Objects = Shared.NucleusEnumerators.Nucleus_Objects;

namespace WSecurity
{
    /// <summary>
    /// Checks whether a user may do something with the program's objects, as the tables hold the
    /// rights. Every right needs an enabled user of the program (a USER_MSTR row with USERDISABLED
    /// other than 1). On top of that:
    /// - a task (Nucleus_Objects TASK, PROJECT_TASK, Project) is open to a user whom
    ///   ORDER_RESOURCES gives the WBS edit right (EDIT_WBS = 1) in the project (order) of the
    ///   task's WBS; the task must not be deleted; with task security on (Tools.TaskSecurity) a
    ///   task that has privileged users (WBS_TASK_USERS) is open only to them, as SELECT_WBS
    ///   shows it only to them;
    /// - a document (Digital_Doc) is open to a user who holds that right in the project of every
    ///   task the document is linked to (WBS_OBJECTS, OBJECT_TYPE 0, LINK_TYPE 0); a document
    ///   linked to no task is refused, as no project grants it;
    /// - a genealogy is open when it is one of the object's genealogies that records can take
    ///   (GENEALOGY.OBJECT of the object, LEVEL_NUMBER 0 or more, as the wizard lists them,
    ///   frmImportWizard.ValidationThread.cs:362). The tables hold no rights of users on single genealogies,
    ///   so every enabled user holds every right on them.
    /// The tables hold one right per object, so the kind of access asked for does not change
    /// the rule; it names the right in the messages.
    /// </summary>
    public class CSecurity
    {
        /// <summary>
        /// The kinds of access a check is made for. Add and ADD are the same right, adding tasks
        /// (frmExportToWBS.ValidateMapping.cs:705, frmImportWizard.TaskListAndDocumentChecks.cs:525); WLTT is writing a spreadsheet's
        /// values into existing tasks (frmExportToWBS.GetNullDataFromDB.cs:185).
        /// </summary>
        public enum SecurityAccess
        {
            Add = 1,
            ADD = Add,
            Edit = 2,
            copy = 3,
            WLTT = 4
        }

        /// <summary>
        /// The column the data set checks set on each row: 1 when the right is held, else 0.
        /// </summary>
        private const string PERMISSION_COLUMN = "OBJECT_PERMISSION";

        private Shared.Tools oTools;

        /// <summary>
        /// Checks against the database of roTools.
        /// </summary>
        public CSecurity(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// True when vsLoginName holds the right veAccess on the object viObjectId (a task id, or
        /// a document id for Digital_Doc). Otherwise false, with the reason in rsErr.
        /// </summary>
        public bool SM_CheckSecurity(Nucleus_Objects veObject, int viObjectId, string vsLoginName, SecurityAccess veAccess, ref string rsErr)
        {
            try
            {
                if (AllowedObjects(veObject, new[] { viObjectId }, vsLoginName).Contains(viObjectId))
                {
                    rsErr = string.Empty;
                    return true;
                }
                rsErr = string.Format("You do not have {0} permission on the {1} {2}.", AccessName(veAccess),
                    veObject == Nucleus_Objects.Digital_Doc ? "document" : "task", viObjectId);
                return false;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "SM_CheckSecurity");
                return false;
            }
        }

        /// <summary>
        /// Checks every row of the first table of roDsObjects: OBJECT_ID holds a task id (a
        /// document id for Digital_Doc); for tasks, a GENO_KEY column, where present and filled,
        /// holds the genealogy the row gives the task, which must be open to the user as well.
        /// Sets OBJECT_PERMISSION on each row and returns true when every row holds the right.
        /// </summary>
        public bool SM_CheckSecurity(Nucleus_Objects veObject, ref DataSet roDsObjects, string vsLoginName, SecurityAccess veAccess)
        {
            try
            {
                DataTable oTable = roDsObjects.Tables[0];
                HashSet<int> oObjects = AllowedObjects(veObject, Keys(oTable, "OBJECT_ID"), vsLoginName);
                bool bGenealogy = veObject != Nucleus_Objects.Digital_Doc && oTable.Columns.Contains("GENO_KEY");
                HashSet<int> oGenealogies = bGenealogy ? AllowedGenealogies((int)veObject, Keys(oTable, "GENO_KEY"), vsLoginName) : null;
                return Mark(oTable, oRow =>
                {
                    int iId;
                    if (!int.TryParse(oRow["OBJECT_ID"].ToString(), out iId) || !oObjects.Contains(iId))
                        return false;
                    int iGenoKey;
                    return !bGenealogy || oRow["GENO_KEY"].ToString().Trim().Length == 0
                        || (int.TryParse(oRow["GENO_KEY"].ToString(), out iGenoKey) && oGenealogies.Contains(iGenoKey));
                });
            }
            catch (Exception ex)
            {
                Log(ex, "SM_CheckSecurity");
                return false;
            }
        }

        /// <summary>
        /// True when vsLoginName holds the right veAccess on the genealogy viGenoKey of the
        /// object veObject. Otherwise false, with the reason in rsErr.
        /// </summary>
        public bool SM_CheckGenealogySecurity(Nucleus_Objects veObject, int viGenoKey, string vsLoginName, SecurityAccess veAccess, ref string rsErr)
        {
            try
            {
                if (AllowedGenealogies((int)veObject, new[] { viGenoKey }, vsLoginName).Contains(viGenoKey))
                {
                    rsErr = string.Empty;
                    return true;
                }
                rsErr = string.Format("You do not have {0} permission on the genealogy {1}.", AccessName(veAccess), viGenoKey);
                return false;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "SM_CheckGenealogySecurity");
                return false;
            }
        }

        /// <summary>
        /// Checks every row of the first table of roDsGenealogies, whose GENO_KEY holds a
        /// genealogy of the object veObject; a row without a genealogy has none to check. Sets
        /// OBJECT_PERMISSION on each row and returns true when every row holds the right.
        /// </summary>
        public bool SM_CheckGenealogySecurity(Nucleus_Objects veObject, ref DataSet roDsGenealogies, string vsLoginName, SecurityAccess veAccess)
        {
            try
            {
                return MarkGenealogies(veObject, roDsGenealogies.Tables[0], vsLoginName);
            }
            catch (Exception ex)
            {
                Log(ex, "SM_CheckGenealogySecurity");
                return false;
            }
        }

        /// <summary>
        /// Sets OBJECT_PERMISSION on every row of voTable, whose GENO_KEY holds a genealogy of
        /// the object veObject, and returns true when every row holds the right. Throws when the
        /// rights cannot be read.
        /// </summary>
        internal bool MarkGenealogies(Nucleus_Objects veObject, DataTable voTable, string vsLoginName)
        {
            HashSet<int> oGenealogies = AllowedGenealogies((int)veObject, Keys(voTable, "GENO_KEY"), vsLoginName);
            return Mark(voTable, oRow =>
            {
                int iGenoKey;
                return oRow["GENO_KEY"].ToString().Trim().Length == 0
                    || (int.TryParse(oRow["GENO_KEY"].ToString(), out iGenoKey) && oGenealogies.Contains(iGenoKey));
            });
        }

        /// <summary>
        /// The ids among viIds of the objects veObject that vsLoginName holds the right on.
        /// </summary>
        private HashSet<int> AllowedObjects(Nucleus_Objects veObject, IEnumerable<int> viIds, string vsLoginName)
        {
            string sIds = string.Join(",", viIds.Distinct());
            if (sIds.Length == 0) return new HashSet<int>();
            string sLogin = "N'" + oTools.CompileSQL(vsLoginName) + "'";
            string sSql;
            if (veObject == Nucleus_Objects.Digital_Doc)
            {
                sSql = "SELECT DISTINCT WO.OBJECT_ID AS ID FROM WBS_OBJECTS WO " +
                       "WHERE WO.OBJECT_TYPE = 0 AND WO.LINK_TYPE = 0 AND WO.OBJECT_ID IN (" + sIds + ") AND " + UserEnabled(sLogin) +
                       " AND NOT EXISTS (SELECT 1 FROM WBS_OBJECTS WL " +
                       "INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = WL.TASK_ID " +
                       "INNER JOIN WBS_HEADER WH ON WH.WBS_ID = WD.WBS_ID " +
                       "WHERE WL.OBJECT_ID = WO.OBJECT_ID AND WL.OBJECT_TYPE = 0 AND WL.LINK_TYPE = 0 " +
                       "AND NOT EXISTS (SELECT 1 FROM ORDER_RESOURCES ORS WHERE ORS.ORDER_ID = WH.ORDER_ID " +
                       "AND ORS.LOGIN_NAME = " + sLogin + " AND ORS.EDIT_WBS = 1))";
            }
            else
            {
                sSql = "SELECT DISTINCT WD.TASK_ID AS ID FROM WBS_DETAILS WD " +
                       "INNER JOIN WBS_HEADER WH ON WH.WBS_ID = WD.WBS_ID " +
                       "INNER JOIN ORDER_RESOURCES ORS ON ORS.ORDER_ID = WH.ORDER_ID AND ORS.LOGIN_NAME = " + sLogin + " AND ORS.EDIT_WBS = 1 " +
                       "WHERE WD.TASK_ID IN (" + sIds + ") AND ISNULL(WD.IS_DELETED, 0) = 0 AND " + UserEnabled(sLogin);
                if (oTools.TaskSecurity != 0)
                    sSql += " AND (NOT EXISTS (SELECT 1 FROM WBS_TASK_USERS WTU WHERE WTU.TASK_ID = WD.TASK_ID) " +
                            "OR EXISTS (SELECT 1 FROM WBS_TASK_USERS WTU WHERE WTU.TASK_ID = WD.TASK_ID AND WTU.LOGIN_NAME = " + sLogin + "))";
            }
            return Ids(sSql);
        }

        /// <summary>
        /// The genealogy keys among viGenoKeys, genealogies of the object viObject, that
        /// vsLoginName holds the right on.
        /// </summary>
        private HashSet<int> AllowedGenealogies(int viObject, IEnumerable<int> viGenoKeys, string vsLoginName)
        {
            string sKeys = string.Join(",", viGenoKeys.Distinct());
            if (sKeys.Length == 0) return new HashSet<int>();
            return Ids("SELECT GL.GENO_KEY AS ID FROM GENEALOGY GL WHERE GL.GENO_KEY IN (" + sKeys + ") AND GL.OBJECT = " + viObject +
                       " AND GL.LEVEL_NUMBER >= 0 AND " + UserEnabled("N'" + oTools.CompileSQL(vsLoginName) + "'"));
        }

        /// <summary>
        /// The SQL condition that the login vsLogin (a literal) is an enabled user.
        /// </summary>
        private static string UserEnabled(string vsLogin)
        {
            return "EXISTS (SELECT 1 FROM USER_MSTR UM WHERE UM.LOGIN_NAME = " + vsLogin + " AND ISNULL(UM.USERDISABLED, 0) <> 1)";
        }

        /// <summary>
        /// The values of the column ID that the query vsSql gives.
        /// </summary>
        private HashSet<int> Ids(string vsSql)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr) != 1)
                throw new Exception(sErr);
            return new HashSet<int>(oDs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])));
        }

        /// <summary>
        /// The whole numbers the column vsColumn of voTable holds.
        /// </summary>
        private static IEnumerable<int> Keys(DataTable voTable, string vsColumn)
        {
            foreach (DataRow oRow in voTable.Rows)
            {
                int iKey;
                if (int.TryParse(oRow[vsColumn].ToString(), out iKey)) yield return iKey;
            }
        }

        /// <summary>
        /// Sets OBJECT_PERMISSION on every row of voTable as voAllowed decides it; true when
        /// every row is allowed.
        /// </summary>
        private static bool Mark(DataTable voTable, Func<DataRow, bool> voAllowed)
        {
            if (!voTable.Columns.Contains(PERMISSION_COLUMN))
                voTable.Columns.Add(PERMISSION_COLUMN, typeof(int));
            bool bAll = true;
            foreach (DataRow oRow in voTable.Rows)
            {
                bool bAllowed = voAllowed(oRow);
                oRow[PERMISSION_COLUMN] = bAllowed ? 1 : 0;
                bAll &= bAllowed;
            }
            return bAll;
        }

        /// <summary>
        /// The right veAccess in words, for the messages.
        /// </summary>
        private static string AccessName(SecurityAccess veAccess)
        {
            switch (veAccess)
            {
                case SecurityAccess.Add: return "add";
                case SecurityAccess.Edit: return "edit";
                case SecurityAccess.copy: return "copy";
                default: return "write";
            }
        }

        /// <summary>
        /// Logs an error of the procedure vsProcedure.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "CSecurity", "WSecurity");
        }
    }
}
