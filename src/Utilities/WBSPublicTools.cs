using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Work breakdown routines the program shares: a task's new revision, and the columns of a
    /// task row that are not written into WBS_DETAILS (custom properties, shown names and
    /// genealogy texts), which the callers skip when they turn task rows into WBS_DETAILS
    /// statements (frmImportWizard.UpdateBulkImportFinalize.cs:476-498).
    /// </summary>
    public class WBSPublicTools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// The shown columns of the program's task rows that WBS_DETAILS does not keep: names and
        /// descriptions looked up from the masters, lock and rights flags, document counts and the
        /// predecessor texts (the task list of frmImportWizard.UpdateBulkImport.cs:84). The caller may change
        /// the list, e.g. take CLIENT_REF out (frmImportWizard.UpdateBulkImport.cs:348).
        /// </summary>
        public string[] sExcludedColumns =
        {
            "IS_CHECKEDOUT", "CLIENT_REF", "CHECK_LIST_DESC", "ORIGIN_NAME", "GROUP_DESC", "PART_DESCR",
            "SYS_PART_GENEALOGY_STRING", "PART_GENEALOGY_STRING", "HAS_DOCUMENT", "WF_TEAM_NAME", "DOC_WF_TEAM_NAME",
            "APR_REQ_DESC", "DOC_ORG_DESC", "AREA_CODE", "AREA_DESCRIPTION", "NEXT_MAND_DATE", "HAS_LINKED_TASK",
            "PREDECESSORS", "PRED_TASK_IDS", "PRED_DETAILS", "PRED_DETAILS_STR", "CAN_VIEW", "CAN_EDIT", "CANT_VIEW_ALL_CHILD"
        };

        /// <summary>
        /// Routines run through the program's Tools.
        /// </summary>
        public WBSPublicTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Gives the task viTaskId a new revision once its details changed after it was scheduled
        /// (frmImportWizard.SubtaskImport.cs:176-196). With vbNewRevision (the task's EDIT_ACTUAL is 1) its
        /// TASK_REVNO rises by one: the rows of the old revision that the program keeps history
        /// of (users, workflow stages, plan template) are copied into their _REV tables, and the
        /// task's rows keyed by the revision move to the new one, so that joins on the revision
        /// still find them. Without it the task keeps its revision. Either way the task is stamped
        /// as edited by the user. viReason tells why the task is revised (4: its sub-tasks changed
        /// through a linked MS Project file); no table keeps a reason, so it is not stored.
        /// vbShowMessage also shows a failure to the user. Returns 1, or -1 with rsErr.
        /// </summary>
        public int ReviseTask(int viTaskId, int viReason, bool vbShowMessage, ref string rsErr, bool vbNewRevision)
        {
            DataSet oDs = null;
            string[] sResults = null;
            string sErr = string.Empty;
            string sDate = string.Empty;
            try
            {
                string sTask = viTaskId.ToString(CultureInfo.InvariantCulture);
                string[] sSql = { "*,SELECT TASK_REVNO FROM WBS_DETAILS WHERE TASK_ID = " + sTask, "*,SELECT ISNULL(MAX(TABLE_ID),0) AS MAX_TABLE_ID FROM CUSTOM_CHAR_MSTR" };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr) != 1)
                    throw new Exception(sErr);
                if (oDs.Tables[0].Rows.Count == 0)
                    throw new Exception("Task " + sTask + " does not exist.");
                if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    throw new Exception(sErr);

                List<string> oStatements = new List<string>();
                string sStamp = "LAST_EDITED_BY = N'" + oTools.CompileSQL(oTools.LoginName) + "', LAST_EDITED_ON = N'" + oTools.CompileSQL(sDate) + "'";
                if (vbNewRevision)
                {
                    int iOldRevNo = oDs.Tables[0].Rows[0]["TASK_REVNO"] == DBNull.Value ? 0 : Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_REVNO"]);
                    string sOld = iOldRevNo.ToString(CultureInfo.InvariantCulture);
                    string sNew = (iOldRevNo + 1).ToString(CultureInfo.InvariantCulture);
                    string sOfTask = " WHERE TASK_ID = " + sTask + " AND TASK_REVNO = " + sOld;

                    oStatements.Add("INSERT INTO WBS_TASK_USERS_REV (TASK_ID, TASK_REVNO, LOGIN_NAME) SELECT TASK_ID, TASK_REVNO, LOGIN_NAME FROM WBS_TASK_USERS" + sOfTask);
                    const string sStageColumns = "PLAN_ID, TASK_ID, TASK_REVNO, SL_NO, ORD_PLN_SL_NO, STAGE_NAME, DESCRIPTION, PLAN_DATE, PLAN_COMP_DATE, COMP_DATE, COMPLETION_PERCENTAGE, APP_STAT_CODE, STATUS_CODE, MANUAL_PLAN_STAGE";
                    oStatements.Add("INSERT INTO WBS_WFSTAGEDETAILS_REV (" + sStageColumns + ") SELECT " + sStageColumns + " FROM WBS_WFSTAGEDETAILS" + sOfTask);
                    const string sPlanColumns = "TASK_ID, TASK_REVNO, SL_NO, CRITERIA_TYPE, CRITERIA_CODE";
                    oStatements.Add("INSERT INTO WBS_WF_PLAN_TEMPLATE_DTL_REV (" + sPlanColumns + ") SELECT " + sPlanColumns + " FROM WBS_WF_PLAN_TEMPLATE_DTL" + sOfTask);

                    foreach (string sTable in new[] { "WBS_TASK_USERS", "WBS_TASK_RESOURCE_DUR", "TASK_LINKED_WBS", "WBS_WFSTAGEDETAILS", "WBS_WF_PLAN_TEMPLATE_DTL" })
                        oStatements.Add("UPDATE " + sTable + " SET TASK_REVNO = " + sNew + sOfTask);
                    foreach (string sTable in new[] { "WBS_TASK_RULE_SET", "WBS_TASK_RULES" })
                        oStatements.Add("UPDATE " + sTable + " SET TASK_REV_NO = " + sNew + " WHERE TASK_ID = " + sTask + " AND TASK_REV_NO = " + sOld);
                    int iMaxTableId = Convert.ToInt32(oDs.Tables[1].Rows[0]["MAX_TABLE_ID"]);
                    for (int i = 1; i <= iMaxTableId; i++)
                        oStatements.Add("UPDATE CUSTOM_OBJECT_CHAR_DETAILS_" + i.ToString(CultureInfo.InvariantCulture) + " SET OBJECT_REV_NO = " + sNew +
                                        " WHERE OBJECT = 1 AND OBJECT_ID = " + sTask + " AND OBJECT_REV_NO = " + sOld);
                    oStatements.Add("UPDATE WBS_DETAILS SET TASK_REVNO = " + sNew + ", " + sStamp + " WHERE TASK_ID = " + sTask);
                }
                else
                {
                    oStatements.Add("UPDATE WBS_DETAILS SET " + sStamp + " WHERE TASK_ID = " + sTask);
                }
                if (oTools.ExecuteSQL(oTools.Native, oStatements.ToArray(), ref sResults, ref sErr) != 1)
                    throw new Exception(sErr);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                if (vbShowMessage)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ReviseTask", "WBSPublicTools", "Utilities");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Puts into rsColumns the columns (CUSTOM_CHAR_MSTR.FIELD_NAME) of the custom properties
        /// of tasks of the task genealogy viGenoKey, -999 standing for every genealogy, as the
        /// callers ask (frmImportWizard.UpdateBulkImport.cs:343, frmImportWizard.UpdateBulkImportFinalize.cs:483). On a failure
        /// rsColumns stays as it was and the error is logged.
        /// </summary>
        public void GetColumnsOfCustumChar(int viGenoKey, ref string[] rsColumns)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            try
            {
                string sSql = "*,SELECT DISTINCT CM.FIELD_NAME FROM CUSTOM_CHAR_MSTR CM WHERE CM.FIELD_NAME IS NOT NULL";
                if (viGenoKey != -999)
                    sSql += " AND CM.CHAR_ID IN (SELECT CLC.CHAR_ID FROM CUSTOM_CLASS_CHAR_MSTR CLC INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                            "ON CL.CLASS_ID = CLC.CLASS_ID WHERE CL.OBJ_TYPE = 1 AND CL.OBJ_TYPE_ID = " + viGenoKey.ToString(CultureInfo.InvariantCulture) + ")";
                if (oTools.GetData(oTools.Native, new[] { sSql + " ORDER BY CM.FIELD_NAME" }, ref oDs, ref sErr) != 1)
                    throw new Exception(sErr);
                rsColumns = oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["FIELD_NAME"].ToString()).ToArray();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetColumnsOfCustumChar", "WBSPublicTools", "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Puts into rsColumns the columns of a task row that carry the task's and its
        /// document's genealogy as text or as the document genealogy's key (GENEALOGY_STRING,
        /// DOC_GENEALOGY, DOC_GENEALOGY_STRING, filled at frmImportWizard.MappingDataIntoNucleus.cs:342-352); WBS_DETAILS
        /// keeps the genealogies only as GENO_KEY and DOC_GENO_KEY.
        /// </summary>
        public void GetColumnsOfTaskAndDocGenealogy(ref string[] rsColumns)
        {
            rsColumns = new[] { "GENEALOGY_STRING", "DOC_GENEALOGY", "DOC_GENEALOGY_STRING" };
        }

        /// <summary>
        /// The names of vsFirst followed by those of vsSecond that vsFirst does not hold yet
        /// (compared without case, as column names are), each once; a null array counts as empty.
        /// </summary>
        public string[] MergeStringArray(string[] vsFirst, string[] vsSecond)
        {
            List<string> oMerged = new List<string>();
            foreach (string sName in (vsFirst ?? new string[0]).Concat(vsSecond ?? new string[0]))
            {
                if (!oMerged.Contains(sName, StringComparer.OrdinalIgnoreCase))
                    oMerged.Add(sName);
            }
            return oMerged.ToArray();
        }
    }
}
