using System;
using System.Data;
using System.Linq;
using Nucleus_Objects = Shared.NucleusEnumerators.Nucleus_Objects;

namespace WSecurity
{
    /// <summary>
    /// Lists who holds which rights on a work breakdown and which genealogies a user may not
    /// use, by the rules of CSecurity.
    /// </summary>
    public class Tools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// Reads the database of roTools.
        /// </summary>
        public Tools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The enabled users who hold rights on the work breakdown viWbsId, as the project's
        /// resources (ORDER_RESOURCES of the WBS's order) give them, in two tables of LOGIN_NAME
        /// and USER_NAME: WBS_MANAGE, the users with the WBS edit right (EDIT_WBS = 1), and
        /// WBS_APPROVE, the users with the WBS permission (WBS_PERMISSION = 1), whom the wizard
        /// asks of whoever scheduled a task (frmImportWizard.MasterValidation.cs:266-271). Returns 1, or -1 with
        /// the error in rsErr.
        /// </summary>
        public int GetWBSAccessUsers(int viWbsId, ref DataSet roDsUsers, ref string rsErr)
        {
            try
            {
                string sUsers = "SELECT DISTINCT ORS.LOGIN_NAME, UM.USER_NAME FROM WBS_HEADER WH " +
                                "INNER JOIN ORDER_RESOURCES ORS ON ORS.ORDER_ID = WH.ORDER_ID " +
                                "INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = ORS.LOGIN_NAME " +
                                "WHERE WH.WBS_ID = " + viWbsId + " AND ISNULL(UM.USERDISABLED, 0) <> 1 AND ORS.";
                string[] sSql = { "WBS_MANAGE," + sUsers + "EDIT_WBS = 1 ORDER BY ORS.LOGIN_NAME",
                                  "WBS_APPROVE," + sUsers + "WBS_PERMISSION = 1 ORDER BY ORS.LOGIN_NAME" };
                if (oTools.GetData(oTools.Native, sSql, ref roDsUsers, ref rsErr) != 1)
                    throw new Exception(rsErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetWBSAccessUsers");
                return -1;
            }
        }

        /// <summary>
        /// The task genealogies (GENO_KEY, GENEALOGY_STRING) on which vsLoginName does not hold
        /// the right veAccess, among those whose keys vsGenoKeys lists (comma-separated), or
        /// among all task genealogies when it is empty. The tables hold one right per genealogy
        /// (see CSecurity), so veAccess does not change the list. Returns 1, or -1 with the error
        /// in rsErr.
        /// </summary>
        public int GetTaskEditDenyGenealogy(string vsLoginName, string vsGenoKeys, CSecurity.SecurityAccess veAccess, ref DataSet roDsGenealogies, ref string rsErr)
        {
            try
            {
                string sKeys = string.Join(",", (vsGenoKeys ?? string.Empty).Split(',')
                    .Where(s => s.Trim().Length > 0).Select(s => int.Parse(s.Trim())));
                string[] sSql = { "*,SELECT GENO_KEY, GENEALOGY_STRING FROM GENEALOGY WHERE OBJECT = " + (int)Nucleus_Objects.TASK +
                                  " AND LEVEL_NUMBER >= 0" + (sKeys.Length > 0 ? " AND GENO_KEY IN (" + sKeys + ")" : "") + " ORDER BY GENO_KEY" };
                if (oTools.GetData(oTools.Native, sSql, ref roDsGenealogies, ref rsErr) != 1)
                    throw new Exception(rsErr);
                DataTable oTable = roDsGenealogies.Tables[0];
                new CSecurity(ref oTools).MarkGenealogies(Nucleus_Objects.TASK, oTable, vsLoginName);
                foreach (DataRow oRow in oTable.Select("OBJECT_PERMISSION = 1"))
                    oTable.Rows.Remove(oRow);
                oTable.Columns.Remove("OBJECT_PERMISSION");
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetTaskEditDenyGenealogy");
                return -1;
            }
        }

        /// <summary>
        /// Logs an error of the procedure vsProcedure.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "Tools", "WSecurity");
        }
    }
}
