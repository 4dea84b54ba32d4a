using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The program's business layer for the tasks of a work breakdown structure (WBS): lists the
    /// tasks of a WBS, and creates (BulkImport) and changes (BulkUpdate) many tasks in one
    /// request. A request is the DataSet of GetSchemaBulkOperation, filled by the caller: one
    /// INPUT_MAIN row per task, and rows of the other tables tied to their task by PROCESS_ID.
    /// A request is written in one transaction; each INPUT_MAIN row comes back with
    /// _PROCESS_STATUS_ 1 (written), 2 (written, with a warning in _NUCLEUS_ERROR_MESSAGE_) or -1
    /// (not written, the reasons in _NUCLEUS_ERROR_MESSAGE_), as frmImportWizard.UpdateBulkImport.cs:647-786
    /// and frmImportWizard.BulkUpdateTaskToNucleus.cs:2336-2480 read them.
    /// </summary>
    public class cWorkBreakdownStructure
    {
        private const string CLASS_NAME = "cWorkBreakdownStructure";
        private const string NAMESPACE_NAME = "Nucleus_GateWay";

        /// <summary>
        /// The per-row result columns of INPUT_MAIN and their values.
        /// </summary>
        private const string STATUS_COLUMN = "_PROCESS_STATUS_";
        private const string MESSAGE_COLUMN = "_NUCLEUS_ERROR_MESSAGE_";
        private const int STATUS_WRITTEN = 1;
        private const int STATUS_WARNING = 2;
        private const int STATUS_ERROR = -1;

        /// <summary>
        /// GetSchemaWBSFilter's condition that limits GetTaskList to the task ids listed, comma
        /// separated, in VALUE (frmImportWizard.ExportTaskSelection.cs:613-620).
        /// </summary>
        private const int CONDITION_TASK_IDS = 4;

        /// <summary>
        /// The columns of a task that a bulk request sets by another name: the callers send the
        /// task's system (ORDER_SYSTEM.ORD_SYS_ID) as SYSTEM_ID (frmImportWizard.BulkUpdateTaskToNucleus.cs:288,
        /// frmImportWizard.AddNewTaskRow.cs:118-123), which WBS_DETAILS keeps in STRUCTURE_ID.
        /// </summary>
        private static readonly Dictionary<string, string> oTaskColumnAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "SYSTEM_ID", "STRUCTURE_ID" }
        };

        /// <summary>
        /// INPUT_MAIN's own columns, which are no task values.
        /// </summary>
        private static readonly string[] sMainOwnColumns = { "PROCESS_ID", "TASK_ID", "CAN_UPDATE_PRED_DETAILS", STATUS_COLUMN, MESSAGE_COLUMN };

        /// <summary>
        /// The task values INPUT_TASK_DETAILS carries (frmImportWizard.BulkUpdateTaskToNucleus.cs:163-1082). They take
        /// the caller's value as it is (text, number or date); a cell left empty (DBNull) keeps
        /// the stored value, an empty text clears it.
        /// </summary>
        private static readonly string[] sTaskDetailColumns = {
            "TASK_NAME", "GENO_KEY", "PARENT_ID", "TASK_CODE", "TASK_REVNO", "REMARKS", "WF_TEAM_ID", "SYSTEM_ID", "AREACODE_ID",
            "PRIORITY", "IS_MILESTONE", "IS_CUST_SCH", "CUST_WEIGHTAGE", "FORECAST_START_DATE", "FORECAST_FINISH_DATE",
            "INTR_START_DATE", "INTR_FINISH_DATE", "PLAN_START_DATE", "PLAN_FINISH_DATE", "EARLY_START_DATE", "EARLY_FINISH_DATE",
            "EARLY_PERCENT", "LATE_START_DATE", "LATE_FINISH_DATE", "LATE_PERCENT", "CONSTRAINT_START", "CONSTRAINT_FINISH",
            "ACT_START_DATE", "ACT_FINISH_DATE", "DOC_GENO_KEY", "DOC_NO", "SHEET_NO", "VENDOR_DOC_NO", "CLIENT_DOC_NO",
            "DOC_CREATED_ON", "DOC_ORGIN_CODE", "ORGIN_NAME_CODE", "APR_REQ_CODE", "WBS_CODE", "FORECAST_DURATION",
            "FORECAST_QUANTITY", "FORECAST_COST", "ACTUAL_COST", "ACTUAL_QUANTITY", "BUDGETED_DURATION", "PLANNING_MODE",
            "EDIT_ACTUAL", "CONTRIBUTION_TOWARDS", "PROGRESS_VALUE_TYPE", "BETA_DISTRIBUTION_TYPE", "BETA_INTERVAL", "UOM",
            "BUDGETED_QUANTITY", "WEIGHTAGE", "ALPHA_VALUE", "BETA_VALUE", "CONVERSION_FACTOR", "AS_BUILT_QUANTITY",
            "PERCENT_COMPLETED" };

        /// <summary>
        /// The values of a task's rule (WBS_TASK_RULES) that INPUT_RULE_CREATE and
        /// INPUT_RULE_UPDATE carry as the caller has them: numbers, dates or their text
        /// (frmImportWizard.ModifyWbsBulkCopy.cs:441-838, frmImportWizard.BulkUpdateTaskToNucleus.cs:1098-1971, frmImportWizard.RuleSetsAndFormClosed.cs:483-561).
        /// </summary>
        private static readonly string[] sRuleValueColumns = {
            "COMPLETION_PERCENTAGE", "EARNED_VALUE", "CUST_PLANNED_VALUE", "FORECAST_FINISH_DATE", "PLAN_FINISH_DATE",
            "ACT_FINISH_DATE", "EARLY_FINISH_DATE", "LATE_FINISH_DATE", "SCHEDULE_CODE" };

        /// <summary>
        /// Columns of GetTaskList that are not columns of WBS_DETAILS but come from the tables
        /// the task refers to (D: the task; joins of TaskListSql).
        /// </summary>
        private static readonly Dictionary<string, string> oDerivedTaskColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "SYSTEM_ID", "D.STRUCTURE_ID" },
            { "GENEALOGY_STRING", "G.GENEALOGY_STRING" },
            { "DOC_GENEALOGY_STRING", "DG.GENEALOGY_STRING" },
            { "PARENT_WBS_CODE", "(SELECT MAX(PD.WBS_CODE) FROM WBS_DETAILS PD WHERE PD.TASK_ID = D.PARENT_ID)" },
            { "WF_TEAM_NAME", "WT.WF_TEAM_NAME" },
            { "AREA_CODE", "OA.AREA_CODE" },
            { "AREA_DESCRIPTION", "OA.AREA_DESCRIPTION" },
            { "GROUP_CODE", "OS.SYSTEM_CODE" },
            { "GROUP_DESC", "(SELECT MAX(PG.GROUP_DESC) FROM PART_GROUP_MSTR PG WHERE PG.GROUP_CODE = OS.SYSTEM_CODE)" },
            { "APR_REQ_DESC", "(SELECT MAX(AR.APR_REQ_DESC) FROM DOC_APR_REQ_CODES_MSTR AR WHERE AR.APR_REQ_CODE = D.APR_REQ_CODE)" },
            { "RULE_SET_NAME", "(SELECT MAX(RS.RULE_SET_NAME) FROM WBS_TASK_RULE_SET TRS INNER JOIN ORDER_RULE_SET_MSTR RS ON RS.RULE_SET_ID = TRS.RULE_SET_ID WHERE TRS.TASK_ID = D.TASK_ID AND TRS.TASK_REV_NO = D.TASK_REVNO)" },
            { "HAS_DOCUMENT", "CASE WHEN EXISTS (SELECT 1 FROM WBS_OBJECTS WO WHERE WO.TASK_ID = D.TASK_ID AND WO.OBJECT_TYPE = 0) THEN 1 ELSE 0 END" },
            { "PREDECESSORS", "CAST(NULL AS VARCHAR(4000))" },
            { "PRED_TASK_IDS", "CAST(NULL AS VARCHAR(4000))" },
            { "PRED_DETAILS", "CAST(NULL AS VARCHAR(4000))" },
            { "HAS_LINKED_TASK", "CAST(NULL AS INT)" }
        };

        private Tools oTools;

        /// <summary>
        /// Works on the program's database through roTools, as its user.
        /// </summary>
        public cWorkBreakdownStructure(ref Tools roTools)
        {
            oTools = roTools;
        }

        #region Task list

        /// <summary>
        /// The empty filter of GetTaskList: table INPUT_MAIN with CONDITION and VALUE. The one
        /// condition is 4: VALUE lists the task ids to return, comma separated
        /// (frmImportWizard.ExportTaskSelection.cs:606-620). Returns SUCCESS.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaWBSFilter(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                roDs = new DataSet();
                DataTable oDt = roDs.Tables.Add("INPUT_MAIN");
                oDt.Columns.Add("CONDITION", typeof(int));
                oDt.Columns.Add("VALUE", typeof(string));
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetSchemaWBSFilter");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The tasks of the WBS viWbsId that are not deleted, in SLNO order, as table TASKS of a
        /// new roDs with the columns vsColumns names (blanks around the names are dropped, a name
        /// given twice is returned once) and ROW_STATUS 'O' (an existing task) for the caller's own
        /// new rows to be told apart (frmImportWizard.AddNewTaskRow.cs:728, frmImportWizard.UpdateBulkImport.cs:461). A name that is no
        /// column of WBS_DETAILS is looked up where the task refers to it (its genealogy, team,
        /// area, system, rule set, documents and predecessors); one that this database does not
        /// hold comes back empty. roDsFilter, from GetSchemaWBSFilter, may limit the tasks to a
        /// list of ids. The database holds only the current version of each task, so
        /// vbCurrentVersionOnly (false from both callers) gives the same tasks either way.
        /// Returns SUCCESS, or ArgumentException for a column name or filter it cannot take and
        /// Failure when the database fails, with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetTaskList(int viWbsId, string[] vsColumns, bool vbCurrentVersionOnly, ref DataSet roDs, ref DataSet roDsFilter, ref string rsErr)
        {
            try
            {
                List<string> oColumns = new List<string>();
                foreach (string sColumn in vsColumns ?? new string[0])
                {
                    string sName = sColumn.Trim();
                    if (sName.Length == 0 || oColumns.Contains(sName, StringComparer.OrdinalIgnoreCase)) continue;
                    if (!Regex.IsMatch(sName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                    {
                        rsErr = "'" + sName + "' is no column of a task.";
                        return NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;
                    }
                    oColumns.Add(sName);
                }
                string sTaskIds = string.Empty;
                if (!TaskIdFilter(roDsFilter, ref sTaskIds, ref rsErr))
                    return NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;

                DataSet oDsColumns = null;
                if (oTools.GetData(oTools.Native, new[] { "*,SELECT * FROM WBS_DETAILS WHERE 1 = 0" }, ref oDsColumns, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                DataColumnCollection oTaskColumns = oDsColumns.Tables[0].Columns;

                List<string> oSelect = new List<string>();
                foreach (string sName in oColumns)
                {
                    string sExpression;
                    if (oDerivedTaskColumns.TryGetValue(sName, out sExpression)) { }
                    else if (sName.Equals("CAN_VIEW", StringComparison.OrdinalIgnoreCase))
                        sExpression = CanViewSql();
                    else if (oTaskColumns.Contains(sName))
                        sExpression = "D." + sName;
                    else
                        sExpression = "NULL";
                    oSelect.Add(sExpression + " AS " + sName);
                }
                if (!oColumns.Contains("ROW_STATUS", StringComparer.OrdinalIgnoreCase))
                    oSelect.Add("N'O' AS ROW_STATUS");

                string sWhere = "D.WBS_ID = " + Number(viWbsId) + " AND ISNULL(D.IS_DELETED, 0) = 0" +
                    (sTaskIds.Length > 0 ? " AND D.TASK_ID IN (" + sTaskIds + ")" : string.Empty);
                string[] sSql = {
                    "TASKS,SELECT " + string.Join(", ", oSelect) +
                    " FROM WBS_DETAILS D" +
                    " LEFT JOIN GENEALOGY G ON G.GENO_KEY = D.GENO_KEY" +
                    " LEFT JOIN GENEALOGY DG ON DG.GENO_KEY = D.DOC_GENO_KEY" +
                    " LEFT JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = D.WF_TEAM_ID" +
                    " LEFT JOIN ORDER_AREA OA ON OA.ORD_AREA_ID = D.AREACODE_ID" +
                    " LEFT JOIN ORDER_SYSTEM OS ON OS.ORD_SYS_ID = D.STRUCTURE_ID" +
                    " WHERE " + sWhere + " ORDER BY D.SLNO, D.TASK_ID",
                    "LINKS,SELECT L.TASK_ID, L.PRE_TASK_ID, L.TYPE, L.LAG, P.SLNO FROM TASK_LINKED_WBS_DTL L" +
                    " INNER JOIN WBS_DETAILS D ON D.TASK_ID = L.TASK_ID LEFT JOIN WBS_DETAILS P ON P.TASK_ID = L.PRE_TASK_ID" +
                    " WHERE D.WBS_ID = " + Number(viWbsId) + " ORDER BY L.TASK_ID, P.SLNO, L.PRE_TASK_ID" };
                DataSet oDsTasks = null;
                if (oTools.GetData(oTools.Native, sSql, ref oDsTasks, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;

                DataTable oDtTasks = oDsTasks.Tables["TASKS"];
                FillLinkColumns(oDtTasks, oDsTasks.Tables["LINKS"]);
                oDsTasks.Tables.Remove("LINKS");
                oDsTasks.AcceptChanges();
                roDs = oDsTasks;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetTaskList");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The task ids of the filter's condition-4 rows as a checked comma list for SQL, empty
        /// without a filter. False, with the reason in rsErr, for another condition or an id that
        /// is no whole number.
        /// </summary>
        private bool TaskIdFilter(DataSet voDsFilter, ref string rsTaskIds, ref string rsErr)
        {
            List<string> oIds = new List<string>();
            if (voDsFilter != null && voDsFilter.Tables.Contains("INPUT_MAIN"))
            {
                foreach (DataRow oRow in voDsFilter.Tables["INPUT_MAIN"].Rows)
                {
                    if (oRow.RowState == DataRowState.Deleted) continue;
                    if (oRow["CONDITION"].ToString() != CONDITION_TASK_IDS.ToString(CultureInfo.InvariantCulture))
                    {
                        rsErr = "Task list condition " + oRow["CONDITION"] + " is not known.";
                        return false;
                    }
                    foreach (string sId in oRow["VALUE"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int iId;
                        if (!int.TryParse(sId.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iId))
                        {
                            rsErr = "'" + sId.Trim() + "' is no task id.";
                            return false;
                        }
                        oIds.Add(Number(iId));
                    }
                }
            }
            rsTaskIds = string.Join(",", oIds);
            return true;
        }

        /// <summary>
        /// CAN_VIEW of a task, as SELECT_WBS gives it: 0 with task security on for a task that
        /// has privileged users among whom the user is not, else 1.
        /// </summary>
        private string CanViewSql()
        {
            return "CASE WHEN " + Number(oTools.TaskSecurity) + " <> 0" +
                " AND EXISTS (SELECT 1 FROM WBS_TASK_USERS U WHERE U.TASK_ID = D.TASK_ID)" +
                " AND NOT EXISTS (SELECT 1 FROM WBS_TASK_USERS U WHERE U.TASK_ID = D.TASK_ID AND U.LOGIN_NAME = " + Text(oTools.LoginName) + ")" +
                " THEN 0 ELSE 1 END";
        }

        /// <summary>
        /// Fills the predecessor columns of the tasks that the caller asked for from the links
        /// of the WBS (TASK_LINKED_WBS_DTL): PRED_TASK_IDS the predecessors' ids and PRED_DETAILS
        /// their link types with lags, both comma separated in the same order, PREDECESSORS the
        /// predecessors' SLNOs with type and lag (e.g. "3FS,5SS+2"), and HAS_LINKED_TASK 1 for a
        /// task that has a predecessor or a successor.
        /// </summary>
        private static void FillLinkColumns(DataTable voDtTasks, DataTable voDtLinks)
        {
            foreach (DataRow oTask in voDtTasks.Rows)
            {
                string sTaskId = oTask["TASK_ID"].ToString();
                DataRow[] oLinks = voDtLinks.Rows.Cast<DataRow>().Where(r => r["TASK_ID"].ToString() == sTaskId).ToArray();
                List<string> oIds = new List<string>(), oDetails = new List<string>(), oSerials = new List<string>();
                foreach (DataRow oLink in oLinks)
                {
                    string sDetail = (oLink["TYPE"].ToString().Length > 0 ? oLink["TYPE"].ToString() : "FS") + LagText(oLink["LAG"]);
                    oIds.Add(oLink["PRE_TASK_ID"].ToString());
                    oDetails.Add(sDetail);
                    oSerials.Add(oLink["SLNO"].ToString() + sDetail);
                }
                if (voDtTasks.Columns.Contains("PRED_TASK_IDS") && oIds.Count > 0) oTask["PRED_TASK_IDS"] = string.Join(",", oIds);
                if (voDtTasks.Columns.Contains("PRED_DETAILS") && oIds.Count > 0) oTask["PRED_DETAILS"] = string.Join(",", oDetails);
                if (voDtTasks.Columns.Contains("PREDECESSORS") && oIds.Count > 0) oTask["PREDECESSORS"] = string.Join(",", oSerials);
                if (voDtTasks.Columns.Contains("HAS_LINKED_TASK"))
                    oTask["HAS_LINKED_TASK"] = oLinks.Length > 0 || voDtLinks.Rows.Cast<DataRow>().Any(r => r["PRE_TASK_ID"].ToString() == sTaskId) ? 1 : 0;
            }
        }

        /// <summary>
        /// A stored lag as the link text writes it: "+2", "-1.5", or nothing for no lag.
        /// </summary>
        private static string LagText(object voLag)
        {
            if (voLag == DBNull.Value || Convert.ToDecimal(voLag) == 0) return string.Empty;
            decimal dLag = Convert.ToDecimal(voLag);
            return (dLag > 0 ? "+" : string.Empty) + dLag.ToString("0.####", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Request schemas

        /// <summary>
        /// The empty request of BulkImport and BulkUpdate, INPUT_MAIN first (the callers address
        /// it as Tables[0], frmImportWizard.ModifyWbsBulkCopy.cs:252, frmImportWizard.UpdateBulkImport.cs:633):
        /// INPUT_MAIN: PROCESS_ID (the caller's key of the row), TASK_ID (the task; in an import
        /// the caller's provisional id, which other rows name as PARENT_ID or PRE_TASK_ID),
        /// CAN_UPDATE_PRED_DETAILS (1: the task's links become those of INPUT_TASK_LINKED_WBS),
        /// CONTRIBUTION_TO_PROJECT, BUDGETED_COST, and the results; the caller merges its task
        /// rows in, and every further column that is a column of WBS_DETAILS is a task value.
        /// INPUT_TASK_DETAILS: task values of an update (sTaskDetailColumns).
        /// INPUT_TASK_LINKED_WBS: a predecessor PRE_TASK_ID of the task, link TYPE (FS, SS, ...)
        /// and LAG ("+2").
        /// INPUT_RULE_CREATE / INPUT_RULE_UPDATE: a rule of the task: RULE_ID (ORDER_RULE; 0 with
        /// RULE_TYPE 1 a new progress entry), PARENT_RULE_ID, SL_NO, RULE_TYPE, RULE_DESCRIPTION
        /// and its values. INPUT_RULE_SET_REMOVE: RULE_SET_ID, a rule set to take off the task.
        /// INPUT_TASK_ACCESS_RESOURCES_CREATE / _REMOVE: LOGIN_NAME of a privileged user of the
        /// task; INPUT_TASK_RESOURCES_CREATE / _REMOVE: LOGIN_NAME (and DURATION) of a resource.
        /// TASK_CUSTOM_PROPERTY: CHAR_FIELD (the property's column) and CHAR_VALUE of the task
        /// (OBJECT_ID, OBJECT_TYPE and LOV_ID as the caller knows them).
        /// Returns Success, or System with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaBulkOperation(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                roDs = BulkRequestSchema();
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetSchemaBulkOperation");
                return NucleusEnumerators.ReturnCode_Nucleus.System;
            }
        }

        /// <summary>
        /// The empty request of the task operation veOperation; for BulkUpdate that of
        /// GetSchemaBulkOperation. Returns Success, or ArgumentException for another operation.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchema_Task(NucleusEnumerators.Task.Operations veOperation, ref DataSet roDs, ref string rsErr)
        {
            if (veOperation != NucleusEnumerators.Task.Operations.BulkUpdate)
            {
                rsErr = "Task operation " + veOperation + " is not known.";
                return NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;
            }
            return GetSchemaBulkOperation(ref roDs, ref rsErr) == NucleusEnumerators.ReturnCode_Nucleus.Success
                ? NucleusEnumerators.ReturnCode_Nucleus.Success : NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;
        }

        /// <summary>
        /// Builds the tables of GetSchemaBulkOperation. Keys are typed; values the callers give
        /// as numbers, dates or text alike (and an empty text to clear) are objects.
        /// </summary>
        private static DataSet BulkRequestSchema()
        {
            DataSet oDs = new DataSet();
            DataTable oDt = AddTable(oDs, "INPUT_MAIN", typeof(int), "PROCESS_ID", "TASK_ID", "CAN_UPDATE_PRED_DETAILS");
            AddColumns(oDt, typeof(decimal), "CONTRIBUTION_TO_PROJECT", "BUDGETED_COST");
            AddColumns(oDt, typeof(int), STATUS_COLUMN);
            AddColumns(oDt, typeof(string), MESSAGE_COLUMN);

            oDt = AddTable(oDs, "INPUT_TASK_DETAILS", typeof(int), "PROCESS_ID");
            AddColumns(oDt, typeof(object), sTaskDetailColumns);

            oDt = AddTable(oDs, "INPUT_TASK_LINKED_WBS", typeof(int), "PROCESS_ID", "WBS_ID", "TASK_ID", "PRE_TASK_ID", "TASK_REVNO");
            AddColumns(oDt, typeof(string), "CREATED_BY", "TYPE", "LAG");
            AddColumns(oDt, typeof(DateTime), "CREATED_ON");

            foreach (string sTable in new[] { "INPUT_RULE_CREATE", "INPUT_RULE_UPDATE" })
            {
                oDt = AddTable(oDs, sTable, typeof(int), "PROCESS_ID", "RULE_ID", "PARENT_RULE_ID", "SL_NO", "RULE_TYPE");
                AddColumns(oDt, typeof(string), "RULE_DESCRIPTION");
                AddColumns(oDt, typeof(object), sRuleValueColumns);
            }
            AddTable(oDs, "INPUT_RULE_SET_REMOVE", typeof(int), "PROCESS_ID", "RULE_SET_ID");

            foreach (string sTable in new[] { "INPUT_TASK_ACCESS_RESOURCES_CREATE", "INPUT_TASK_ACCESS_RESOURCES_REMOVE", "INPUT_TASK_RESOURCES_CREATE", "INPUT_TASK_RESOURCES_REMOVE" })
            {
                oDt = AddTable(oDs, sTable, typeof(int), "PROCESS_ID");
                AddColumns(oDt, typeof(string), "LOGIN_NAME");
            }
            AddColumns(oDs.Tables["INPUT_TASK_RESOURCES_CREATE"], typeof(object), "DURATION");

            oDt = AddTable(oDs, "TASK_CUSTOM_PROPERTY", typeof(int), "PROCESS_ID", "OBJECT_ID", "OBJECT_TYPE", "LOV_ID");
            AddColumns(oDt, typeof(string), "CHAR_FIELD", "CHAR_VALUE");
            return oDs;
        }

        private static DataTable AddTable(DataSet voDs, string vsName, Type voType, params string[] vsColumns)
        {
            DataTable oDt = voDs.Tables.Add(vsName);
            AddColumns(oDt, voType, vsColumns);
            return oDt;
        }

        private static void AddColumns(DataTable voDt, Type voType, params string[] vsColumns)
        {
            foreach (string sColumn in vsColumns)
                voDt.Columns.Add(sColumn, voType);
        }

        #endregion

        #region Bulk import and update

        /// <summary>
        /// Creates the tasks of the request roDs (GetSchemaBulkOperation) in the WBS viWbsId,
        /// under the task viParentTaskId where it is above 0, with their links, rules, users,
        /// resources and custom properties, in one transaction, and then rolls the children's
        /// details up to the summary tasks (UPDATE_PARENT_TASK_DETAILS).
        /// A task needs a name and a task genealogy; the genealogy, document genealogy, team,
        /// system and area it names must exist, and its PARENT_ID must be another row's TASK_ID
        /// or a task of the WBS (no PARENT_ID: viParentTaskId, or the top of the WBS). Parents are
        /// created before their children; a row whose parent was not created is not written
        /// either. A predecessor must be a task of the WBS or of the request; the link to one
        /// that is not is left out with a warning. New tasks get TASK_ID MAX+1 onwards and the
        /// SLNOs after the WBS's last, in the order of the rows; each written row then carries
        /// its real TASK_ID and PARENT_ID, PROCESS_ID staying the caller's key.
        /// Returns Success when the request went through (each row's own result in
        /// _PROCESS_STATUS_), Failure when it did not (no row written, every row -1 with the
        /// reason, also in rsErr).
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus BulkImport(ref DataSet roDs, int viWbsId, int viParentTaskId, ref string rsErr)
        {
            return WriteRequest(roDs, true, viWbsId, viParentTaskId, ref rsErr, "BulkImport");
        }

        /// <summary>
        /// Changes the existing tasks of the request roDs (GetSchemaBulkOperation) in one
        /// transaction: a task's values are the WBS_DETAILS columns of its INPUT_MAIN row and of
        /// its INPUT_TASK_DETAILS rows that hold something (DBNull keeps the stored value, an
        /// empty text clears it), so only the columns the caller mapped change. The task must
        /// exist; its name and genealogy cannot be cleared, and what it names must exist (as in
        /// BulkImport; a new parent must be another task of its WBS). With
        /// CAN_UPDATE_PRED_DETAILS 1 or rows in INPUT_TASK_LINKED_WBS the task's links are
        /// replaced by those rows. Rule sets are removed first, then rules created and updated;
        /// users and resources are removed before they are added. The summary tasks of every WBS
        /// touched are then brought up to date (UPDATE_PARENT_TASK_DETAILS).
        /// Returns as BulkImport.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus BulkUpdate(ref DataSet roDs, ref string rsErr)
        {
            return WriteRequest(roDs, false, 0, 0, ref rsErr, "BulkUpdate");
        }

        /// <summary>
        /// Carries out the task operation veOperation on the request roDs: BulkUpdate. Returns as
        /// BulkUpdate, or ArgumentException for another operation.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus ManageTask(NucleusEnumerators.Task.Operations veOperation, ref DataSet roDs, ref string rsErr)
        {
            if (veOperation != NucleusEnumerators.Task.Operations.BulkUpdate)
            {
                rsErr = "Task operation " + veOperation + " is not known.";
                return NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;
            }
            return BulkUpdate(ref roDs, ref rsErr);
        }

        /// <summary>
        /// Writes one request, new tasks (vbImport) or changes. Checks every INPUT_MAIN row,
        /// builds the statements of those that pass, runs them all in one transaction and marks
        /// each row; rolls everything back and marks every row -1 when the database fails.
        /// </summary>
        private NucleusEnumerators.ReturnCode_Nucleus WriteRequest(DataSet voDs, bool vbImport, int viWbsId, int viParentTaskId, ref string rsErr, string vsProcedure)
        {
            bool bInTransaction = false;
            DataTable oDtMain = null;
            try
            {
                if (voDs == null || !voDs.Tables.Contains("INPUT_MAIN"))
                {
                    rsErr = "The request has no table INPUT_MAIN.";
                    return NucleusEnumerators.ReturnCode_Nucleus.ArgumentException;
                }
                oDtMain = voDs.Tables["INPUT_MAIN"];
                if (!oDtMain.Columns.Contains(STATUS_COLUMN)) oDtMain.Columns.Add(STATUS_COLUMN, typeof(int));
                if (!oDtMain.Columns.Contains(MESSAGE_COLUMN)) oDtMain.Columns.Add(MESSAGE_COLUMN, typeof(string));
                List<DataRow> oRows = oDtMain.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();

                if (oTools.DBTransaction("B", ref rsErr) != 1) throw new Exception(rsErr);
                bInTransaction = true;

                string sNow = string.Empty;
                if (oTools.GetDate(ref sNow, ref rsErr) != 1) throw new Exception(rsErr);
                DataSet oDsRef = LoadReferences(vbImport, viWbsId, oRows, ref rsErr);
                if (oDsRef == null) throw new Exception(rsErr);

                if (vbImport)
                {
                    string sWhy = string.Empty;
                    if (oDsRef.Tables["WBS"].Rows.Count == 0)
                        sWhy = "WBS " + Number(viWbsId) + " does not exist.";
                    else if (viParentTaskId > 0 && oDsRef.Tables["TASKS"].Select("TASK_ID = " + Number(viParentTaskId)).Length == 0)
                        sWhy = "Parent task " + Number(viParentTaskId) + " is not a task of WBS " + Number(viWbsId) + ".";
                    if (sWhy.Length > 0)
                    {
                        oTools.DBTransaction("R", ref rsErr);
                        bInTransaction = false;
                        MarkAll(oRows, sWhy);
                        rsErr = sWhy;
                        return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                    }
                }

                Dictionary<DataRow, Dictionary<string, int>> oWritten = new Dictionary<DataRow, Dictionary<string, int>>();
                Dictionary<DataRow, List<string>> oErrors = oRows.ToDictionary(r => r, r => new List<string>());
                Dictionary<DataRow, List<string>> oWarnings = oRows.ToDictionary(r => r, r => new List<string>());
                List<string> oSqlToRun = new List<string>();
                List<string> oLinkSql = new List<string>();
                int iNextTaskId = ToInt(oDsRef.Tables["MAX_IDS"].Rows[0]["MAX_TASK_ID"]) + 1;
                int iNextSlno = ToInt(oDsRef.Tables["MAX_IDS"].Rows[0]["MAX_SLNO"]) + 1;

                // A task's provisional id (its TASK_ID as sent) names it as parent or predecessor
                // of other rows of an import.
                Dictionary<int, DataRow> oProvisional = new Dictionary<int, DataRow>();
                if (vbImport)
                {
                    foreach (DataRow oRow in oRows)
                    {
                        int iId;
                        if (TryInt(oRow["TASK_ID"], out iId) && !oProvisional.ContainsKey(iId)) oProvisional.Add(iId, oRow);
                    }
                }

                // Rows are taken parent first: a row waits while its parent row of the request
                // is not done.
                List<DataRow> oPending = new List<DataRow>(oRows);
                bool bProgress = true;
                while (oPending.Count > 0 && bProgress)
                {
                    bProgress = false;
                    foreach (DataRow oRow in oPending.ToList())
                    {
                        DataRow oParentRow = ProvisionalParent(oRow, oProvisional);
                        if (oParentRow != null && oPending.Contains(oParentRow)) continue;
                        oPending.Remove(oRow);
                        bProgress = true;

                        List<string> oSql = new List<string>();
                        Dictionary<string, int> oTask = WriteTask(oRow, vbImport, viWbsId, viParentTaskId, oParentRow, oWritten, oDsRef, sNow,
                            ref iNextTaskId, ref iNextSlno, oErrors[oRow], oSql);
                        if (oTask != null) WriteTaskParts(oRow, oTask, oDsRef, sNow, oErrors[oRow], oWarnings[oRow], oSql);
                        if (oTask == null || oErrors[oRow].Count > 0) continue;
                        oWritten.Add(oRow, oTask);
                        oSqlToRun.AddRange(oSql);
                    }
                }
                foreach (DataRow oRow in oPending)
                    oErrors[oRow].Add("The parent tasks of the rows form a loop.");

                // Links last, when every predecessor of the request is written or known not to be.
                foreach (DataRow oRow in oRows.Where(r => oWritten.ContainsKey(r)))
                    WriteLinks(oRow, oWritten[oRow], vbImport, oProvisional, oWritten, oDsRef, sNow, oWarnings[oRow], oLinkSql);
                oSqlToRun.AddRange(oLinkSql);
                foreach (int iWbsId in oWritten.Values.Select(t => t["WBS_ID"]).Distinct())
                    oSqlToRun.Add("EXEC UPDATE_PARENT_TASK_DETAILS " + Number(iWbsId) + ", 0");

                string[] sResults = null;
                if (oSqlToRun.Count > 0 && oTools.ExecuteSQL(oTools.Native, oSqlToRun.ToArray(), ref sResults, ref rsErr) != 1)
                    throw new Exception(rsErr);
                if (oTools.DBTransaction("C", ref rsErr) != 1) throw new Exception(rsErr);
                bInTransaction = false;

                foreach (DataRow oRow in oRows)
                {
                    if (vbImport)
                    {
                        // The real ids of the rows' tasks and parents (for a row not written, the
                        // parent as far as it is known, which a later retry takes over,
                        // frmImportWizard.UpdateBulkImport.cs:596-606).
                        Dictionary<string, int> oTask;
                        DataRow oParentRow = ProvisionalParent(oRow, oProvisional);
                        if (oWritten.TryGetValue(oRow, out oTask)) oRow["TASK_ID"] = oTask["TASK_ID"];
                        if (oDtMain.Columns.Contains("PARENT_ID") && oParentRow != null && oWritten.ContainsKey(oParentRow))
                            oRow["PARENT_ID"] = oWritten[oParentRow]["TASK_ID"];
                        else if (oDtMain.Columns.Contains("PARENT_ID") && oTask != null && oTask.ContainsKey("PARENT_ID"))
                            oRow["PARENT_ID"] = oTask["PARENT_ID"];
                    }
                    if (oWritten.ContainsKey(oRow))
                    {
                        oRow[STATUS_COLUMN] = oWarnings[oRow].Count > 0 ? STATUS_WARNING : STATUS_WRITTEN;
                        oRow[MESSAGE_COLUMN] = string.Join(" ", oWarnings[oRow]);
                    }
                    else
                    {
                        oRow[STATUS_COLUMN] = STATUS_ERROR;
                        oRow[MESSAGE_COLUMN] = string.Join(" ", oErrors[oRow]);
                    }
                }
                oDtMain.AcceptChanges();
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                string sErr = string.Empty;
                if (bInTransaction) oTools.DBTransaction("R", ref sErr);
                rsErr = ex.Message;
                if (oDtMain != null && oDtMain.Columns.Contains(STATUS_COLUMN))
                    MarkAll(oDtMain.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList(), ex.Message);
                LogError(ex, vsProcedure);
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// Marks every row as not written, for the reason vsWhy.
        /// </summary>
        private static void MarkAll(List<DataRow> voRows, string vsWhy)
        {
            foreach (DataRow oRow in voRows)
            {
                oRow[STATUS_COLUMN] = STATUS_ERROR;
                oRow[MESSAGE_COLUMN] = vsWhy;
            }
        }

        /// <summary>
        /// What a request is checked against, read in its transaction: the columns of the tables
        /// written (WBS_DETAILS, WBS_TASK_RULES, CUSTOM_TASK_CHAR_DETAILS), the tasks of the WBSs
        /// concerned (of viWbsId for an import; for an update of the WBSs of the tasks named),
        /// genealogies, teams, systems and areas, and the highest TASK_ID and SLNO. Null, with
        /// the error in rsErr, when the database fails.
        /// </summary>
        private DataSet LoadReferences(bool vbImport, int viWbsId, List<DataRow> voRows, ref string rsErr)
        {
            string sWbsOfTasks;
            if (vbImport)
                sWbsOfTasks = Number(viWbsId);
            else
            {
                List<string> oIds = new List<string>();
                foreach (DataRow oRow in voRows)
                {
                    int iId;
                    if (TryInt(oRow["TASK_ID"], out iId)) oIds.Add(Number(iId));
                }
                sWbsOfTasks = "SELECT WBS_ID FROM WBS_DETAILS WHERE TASK_ID IN (" + (oIds.Count > 0 ? string.Join(",", oIds.Distinct()) : "NULL") + ")";
            }
            string[] sSql = {
                "TASK_COLUMNS,SELECT * FROM WBS_DETAILS WHERE 1 = 0",
                "RULE_COLUMNS,SELECT * FROM WBS_TASK_RULES WHERE 1 = 0",
                "CUSTOM_COLUMNS,SELECT * FROM CUSTOM_TASK_CHAR_DETAILS WHERE 1 = 0",
                "WBS,SELECT WBS_ID FROM WBS_HEADER WHERE WBS_ID = " + Number(viWbsId),
                "TASKS,SELECT TASK_ID, WBS_ID, TASK_REVNO, TASK_LEVEL FROM WBS_DETAILS WHERE ISNULL(IS_DELETED, 0) = 0 AND WBS_ID IN (" + sWbsOfTasks + ")",
                "GENEALOGY,SELECT GENO_KEY, OBJECT FROM GENEALOGY",
                "TEAMS,SELECT WF_TEAM_ID FROM WF_TEAM_MST",
                "SYSTEMS,SELECT ORD_SYS_ID FROM ORDER_SYSTEM",
                "AREAS,SELECT ORD_AREA_ID FROM ORDER_AREA",
                "MAX_IDS,SELECT (SELECT ISNULL(MAX(TASK_ID), 0) FROM WBS_DETAILS) AS MAX_TASK_ID," +
                    " (SELECT ISNULL(MAX(SLNO), 0) FROM WBS_DETAILS WHERE WBS_ID = " + Number(viWbsId) + ") AS MAX_SLNO" };
            DataSet oDs = null;
            return oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) == 1 ? oDs : null;
        }

        /// <summary>
        /// The row of the request whose provisional TASK_ID the row names as its PARENT_ID, if
        /// any (not the row itself).
        /// </summary>
        private static DataRow ProvisionalParent(DataRow voRow, Dictionary<int, DataRow> voProvisional)
        {
            int iParent;
            DataRow oParent;
            if (!voRow.Table.Columns.Contains("PARENT_ID") || !TryInt(voRow["PARENT_ID"], out iParent)) return null;
            return voProvisional.TryGetValue(iParent, out oParent) && oParent != voRow ? oParent : null;
        }

        /// <summary>
        /// Checks one task row and adds its INSERT (vbImport) or UPDATE of WBS_DETAILS to voSql,
        /// stamped with the user and the server's time (LAST_EDITED_BY / _ON, as the module's own
        /// task updates do, frmExportToWBS.ModifyWbs.cs:604). Returns the task's TASK_ID, WBS_ID,
        /// TASK_REVNO and (where it has one) PARENT_ID, or null with the reasons in voErrors.
        /// </summary>
        private Dictionary<string, int> WriteTask(DataRow voRow, bool vbImport, int viWbsId, int viParentTaskId, DataRow voParentRow,
            Dictionary<DataRow, Dictionary<string, int>> voWritten, DataSet voDsRef, string vsNow, ref int riNextTaskId, ref int riNextSlno,
            List<string> voErrors, List<string> voSql)
        {
            DataColumnCollection oTaskColumns = voDsRef.Tables["TASK_COLUMNS"].Columns;
            Dictionary<string, object> oValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn oColumn in voRow.Table.Columns)
            {
                if (!sMainOwnColumns.Contains(oColumn.ColumnName, StringComparer.OrdinalIgnoreCase))
                    TakeValue(oValues, oColumn.ColumnName, voRow[oColumn], oTaskColumns);
            }
            foreach (DataRow oDetail in PartRows(voRow, "INPUT_TASK_DETAILS"))
            {
                foreach (DataColumn oColumn in oDetail.Table.Columns)
                {
                    if (oColumn.ColumnName != "PROCESS_ID") TakeValue(oValues, oColumn.ColumnName, oDetail[oColumn], oTaskColumns);
                }
            }
            foreach (string sStamped in new[] { "TASK_ID", "LAST_EDITED_BY", "LAST_EDITED_ON" })
                oValues.Remove(sStamped);

            Dictionary<string, int> oTask = new Dictionary<string, int>();
            if (vbImport)
            {
                oTask["WBS_ID"] = viWbsId;
                oValues["WBS_ID"] = viWbsId;
                oValues.Remove("SLNO");
                if (!oValues.ContainsKey("TASK_REVNO") || oValues["TASK_REVNO"] == DBNull.Value) oValues["TASK_REVNO"] = 0;
                if (!oValues.ContainsKey("IS_DELETED") || oValues["IS_DELETED"] == DBNull.Value) oValues["IS_DELETED"] = 0;
            }
            else
            {
                int iTaskId;
                DataRow[] oExisting = TryInt(voRow["TASK_ID"], out iTaskId) ? voDsRef.Tables["TASKS"].Select("TASK_ID = " + Number(iTaskId)) : new DataRow[0];
                if (oExisting.Length == 0)
                {
                    voErrors.Add("Task " + voRow["TASK_ID"] + " does not exist.");
                    return null;
                }
                oTask["TASK_ID"] = iTaskId;
                oTask["WBS_ID"] = ToInt(oExisting[0]["WBS_ID"]);
                oTask["TASK_REVNO"] = ToInt(oExisting[0]["TASK_REVNO"]);
                oValues.Remove("WBS_ID");
            }

            CheckTaskValues(oValues, vbImport, voDsRef, voErrors);

            // The parent: another row of an import, a task of the WBS, or for a new task without
            // one the task it is imported under.
            object oParent = oValues.ContainsKey("PARENT_ID") ? oValues["PARENT_ID"] : null;
            int iParent;
            if (voParentRow != null)
            {
                if (!voWritten.ContainsKey(voParentRow))
                    voErrors.Add("Parent task " + voParentRow["TASK_ID"] + " was not written.");
                else
                    oValues["PARENT_ID"] = voWritten[voParentRow]["TASK_ID"];
            }
            else if (oParent != null && oParent != DBNull.Value && TryInt(oParent, out iParent) && iParent != 0)
            {
                if (voDsRef.Tables["TASKS"].Select("TASK_ID = " + Number(iParent) + " AND WBS_ID = " + Number(oTask["WBS_ID"])).Length == 0
                    || (!vbImport && iParent == oTask["TASK_ID"]))
                    voErrors.Add("Parent task " + Number(iParent) + " is not a task of WBS " + Number(oTask["WBS_ID"]) + ".");
            }
            else if (vbImport)
                oValues["PARENT_ID"] = viParentTaskId > 0 ? (object)viParentTaskId : DBNull.Value;

            // A new task sent without a level (the module sends one only from MS Project,
            // frmImportWizard.AddNewTaskRow.cs:690-708) is one level below its parent, 1 at the top.
            if (vbImport && (!oValues.ContainsKey("TASK_LEVEL") || oValues["TASK_LEVEL"] == DBNull.Value))
            {
                DataRow[] oParentTask = oValues.ContainsKey("PARENT_ID") && TryInt(oValues["PARENT_ID"], out iParent) ? voDsRef.Tables["TASKS"].Select("TASK_ID = " + Number(iParent)) : new DataRow[0];
                oValues["TASK_LEVEL"] = (voParentRow != null && voWritten.ContainsKey(voParentRow) ? voWritten[voParentRow]["TASK_LEVEL"]
                    : oParentTask.Length > 0 ? ToInt(oParentTask[0]["TASK_LEVEL"]) : 0) + 1;
            }
            if (vbImport) oTask["TASK_LEVEL"] = ToInt(oValues["TASK_LEVEL"]);

            Dictionary<string, string> oLiterals = Literals(oValues, voDsRef.Tables["TASK_COLUMNS"], voErrors);
            if (voErrors.Count > 0) return null;

            oLiterals["LAST_EDITED_BY"] = Text(oTools.LoginName);
            oLiterals["LAST_EDITED_ON"] = "'" + vsNow + "'";
            if (vbImport)
            {
                oTask["TASK_ID"] = riNextTaskId++;
                oTask["TASK_REVNO"] = ToInt(oValues["TASK_REVNO"]);
                oLiterals["TASK_ID"] = Number(oTask["TASK_ID"]);
                oLiterals["SLNO"] = Number(riNextSlno++);
                voSql.Add("INSERT INTO WBS_DETAILS (" + string.Join(", ", oLiterals.Keys) + ") VALUES (" +
                    string.Join(", ", oLiterals.Values) + ")");
            }
            else
            {
                if (oValues.ContainsKey("TASK_REVNO") && oValues["TASK_REVNO"] != DBNull.Value) oTask["TASK_REVNO"] = ToInt(oValues["TASK_REVNO"]);
                voSql.Add("UPDATE WBS_DETAILS SET " + string.Join(", ", oLiterals.Select(p => p.Key + " = " + p.Value)) +
                    " WHERE TASK_ID = " + Number(oTask["TASK_ID"]));
            }
            if (oValues.ContainsKey("PARENT_ID") && oValues["PARENT_ID"] != DBNull.Value) oTask["PARENT_ID"] = ToInt(oValues["PARENT_ID"]);
            return oTask;
        }

        /// <summary>
        /// Takes the value of a request column into a task's values when the column (or its
        /// alias) is a column of WBS_DETAILS and holds something: DBNull keeps the stored value,
        /// an empty text clears it (DBNull in the values).
        /// </summary>
        private static void TakeValue(Dictionary<string, object> voValues, string vsColumn, object voValue, DataColumnCollection voTaskColumns)
        {
            string sTarget;
            if (!oTaskColumnAliases.TryGetValue(vsColumn, out sTarget)) sTarget = vsColumn;
            if (!voTaskColumns.Contains(sTarget) || voValue == null || voValue == DBNull.Value) return;
            voValues[voTaskColumns[sTarget].ColumnName] = voValue is string && ((string)voValue).Trim().Length == 0 ? DBNull.Value : voValue;
        }

        /// <summary>
        /// The rules on a task's values: a new task needs a name and a genealogy, and neither can
        /// be cleared; the genealogy must be a task genealogy (GENEALOGY.OBJECT 1), the document
        /// genealogy a document one (0), and the team, system and area must exist, where given
        /// and not 0 (the callers send -1 for a name they did not find, frmImportWizard.BulkUpdateTaskToNucleus.cs:183).
        /// </summary>
        private static void CheckTaskValues(Dictionary<string, object> voValues, bool vbImport, DataSet voDsRef, List<string> voErrors)
        {
            if ((vbImport || voValues.ContainsKey("TASK_NAME")) && (!voValues.ContainsKey("TASK_NAME") || voValues["TASK_NAME"] == DBNull.Value))
                voErrors.Add("The task has no name.");
            if ((vbImport || voValues.ContainsKey("GENO_KEY")) && !IsGiven(voValues, "GENO_KEY"))
                voErrors.Add("The task has no genealogy.");
            CheckReference(voValues, "GENO_KEY", voDsRef.Tables["GENEALOGY"], "GENO_KEY = {0} AND OBJECT = 1", "Genealogy {0} is not a task genealogy.", voErrors);
            CheckReference(voValues, "DOC_GENO_KEY", voDsRef.Tables["GENEALOGY"], "GENO_KEY = {0} AND OBJECT = 0", "Document genealogy {0} does not exist.", voErrors);
            CheckReference(voValues, "WF_TEAM_ID", voDsRef.Tables["TEAMS"], "WF_TEAM_ID = {0}", "Workflow team {0} does not exist.", voErrors);
            CheckReference(voValues, "STRUCTURE_ID", voDsRef.Tables["SYSTEMS"], "ORD_SYS_ID = {0}", "System {0} does not exist.", voErrors);
            CheckReference(voValues, "AREACODE_ID", voDsRef.Tables["AREAS"], "ORD_AREA_ID = {0}", "Area {0} does not exist.", voErrors);
        }

        /// <summary>
        /// True when the values hold a number other than 0 for the column.
        /// </summary>
        private static bool IsGiven(Dictionary<string, object> voValues, string vsColumn)
        {
            int iValue;
            return voValues.ContainsKey(vsColumn) && TryInt(voValues[vsColumn], out iValue) && iValue != 0;
        }

        /// <summary>
        /// Adds vsMessage to voErrors when the value of vsColumn, given and not 0, matches no row
        /// of voDtRef by vsFilter ({0}: the value). A value that is no whole number is left to the
        /// type check of Literals.
        /// </summary>
        private static void CheckReference(Dictionary<string, object> voValues, string vsColumn, DataTable voDtRef, string vsFilter, string vsMessage, List<string> voErrors)
        {
            int iValue;
            if (!voValues.ContainsKey(vsColumn) || !TryInt(voValues[vsColumn], out iValue) || iValue == 0) return;
            if (voDtRef.Select(string.Format(CultureInfo.InvariantCulture, vsFilter, iValue)).Length == 0)
                voErrors.Add(string.Format(CultureInfo.InvariantCulture, vsMessage, iValue));
        }

        /// <summary>
        /// Adds the statements of a written task's links to voSql: its predecessors from
        /// INPUT_TASK_LINKED_WBS (in an update replacing the links it had, also when flagged by
        /// CAN_UPDATE_PRED_DETAILS without rows), one TASK_LINKED_WBS_DTL row each and the
        /// TASK_LINKED_WBS row with their list. A predecessor must be another task of the WBS
        /// or a written row of the import; links to others are left out, with a warning.
        /// </summary>
        private void WriteLinks(DataRow voRow, Dictionary<string, int> voTask, bool vbImport, Dictionary<int, DataRow> voProvisional,
            Dictionary<DataRow, Dictionary<string, int>> voWritten, DataSet voDsRef, string vsNow, List<string> voWarnings, List<string> voSql)
        {
            string sTask = Number(voTask["TASK_ID"]);
            string sRev = Number(voTask["TASK_REVNO"]);
            DataRow[] oLinks = PartRows(voRow, "INPUT_TASK_LINKED_WBS");
            bool bReplaceLinks = voRow.Table.Columns.Contains("CAN_UPDATE_PRED_DETAILS") && voRow["CAN_UPDATE_PRED_DETAILS"].ToString() == "1";
            if (!vbImport && (bReplaceLinks || oLinks.Length > 0))
            {
                voSql.Add("DELETE FROM TASK_LINKED_WBS_DTL WHERE TASK_ID = " + sTask);
                voSql.Add("DELETE FROM TASK_LINKED_WBS WHERE TASK_ID = " + sTask);
            }
            List<string> oPredecessors = new List<string>();
            foreach (DataRow oLink in oLinks)
            {
                int iPredecessor;
                DataRow oPredecessorRow;
                string sPredecessor = null;
                if (!TryInt(oLink["PRE_TASK_ID"], out iPredecessor))
                    voWarnings.Add("Predecessor '" + oLink["PRE_TASK_ID"] + "' is no task id; the link was not made.");
                else if (vbImport && voProvisional.TryGetValue(iPredecessor, out oPredecessorRow))
                {
                    if (voWritten.ContainsKey(oPredecessorRow) && oPredecessorRow != voRow)
                        sPredecessor = Number(voWritten[oPredecessorRow]["TASK_ID"]);
                    else
                        voWarnings.Add("Predecessor " + Number(iPredecessor) + " was not written; the link was not made.");
                }
                else if (iPredecessor != voTask["TASK_ID"] && voDsRef.Tables["TASKS"].Select("TASK_ID = " + Number(iPredecessor) + " AND WBS_ID = " + Number(voTask["WBS_ID"])).Length > 0)
                    sPredecessor = Number(iPredecessor);
                else
                    voWarnings.Add("Predecessor " + Number(iPredecessor) + " is not a task of WBS " + Number(voTask["WBS_ID"]) + "; the link was not made.");
                if (sPredecessor == null || oPredecessors.Contains(sPredecessor)) continue;
                oPredecessors.Add(sPredecessor);
                string sType = oLink["TYPE"].ToString().Trim().ToUpperInvariant();
                voSql.Add("INSERT INTO TASK_LINKED_WBS_DTL (TASK_ID, PRE_TASK_ID, TYPE, LAG) VALUES (" + sTask + ", " + sPredecessor + ", " +
                    Text(sType.Length > 0 ? sType : "FS") + ", " + LagNumber(oLink["LAG"].ToString()) + ")");
            }
            if (oPredecessors.Count > 0)
            {
                DataRow oFirst = oLinks[0];
                string sCreatedOn = oFirst["CREATED_ON"] is DateTime ? "'" + ((DateTime)oFirst["CREATED_ON"]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'" : "'" + vsNow + "'";
                string sCreatedBy = oFirst["CREATED_BY"].ToString().Length > 0 ? oFirst["CREATED_BY"].ToString() : oTools.LoginName;
                voSql.Add("INSERT INTO TASK_LINKED_WBS (TASK_ID, TASK_REVNO, WBS_ID, PRE_TASKS, CREATED_BY, CREATED_ON) VALUES (" + sTask + ", " + sRev + ", " +
                    Number(voTask["WBS_ID"]) + ", " + Text(PredecessorList(oPredecessors)) + ", " + Text(sCreatedBy) + ", " + sCreatedOn + ")");
            }
        }

        /// <summary>
        /// Adds the statements of a written task's rule sets and rules, privileged users,
        /// resources and custom properties to voSql; a value that does not fit its column goes
        /// to voErrors (the task is then not written), a custom property that tasks do not have
        /// to voWarnings.
        /// </summary>
        private void WriteTaskParts(DataRow voRow, Dictionary<string, int> voTask, DataSet voDsRef, string vsNow, List<string> voErrors, List<string> voWarnings, List<string> voSql)
        {
            string sTask = Number(voTask["TASK_ID"]);
            string sRev = Number(voTask["TASK_REVNO"]);

            // Rules: sets taken off first, then rules created and changed.
            string sOfSet = "SELECT R.RULE_ID FROM ORDER_RULE R WHERE R.RULE_SET_ID = ";
            foreach (DataRow oRemove in PartRows(voRow, "INPUT_RULE_SET_REMOVE"))
            {
                int iSet;
                if (!TryInt(oRemove["RULE_SET_ID"], out iSet)) continue;
                voSql.Add("DELETE FROM WBS_TASK_RULES WHERE TASK_ID = " + sTask + " AND TASK_REV_NO = " + sRev +
                    " AND (RULE_ID IN (" + sOfSet + Number(iSet) + ") OR PARENT_RULE_ID IN (" + sOfSet + Number(iSet) + "))");
                voSql.Add("DELETE FROM WBS_TASK_RULE_SET WHERE TASK_ID = " + sTask + " AND TASK_REV_NO = " + sRev + " AND RULE_SET_ID = " + Number(iSet));
            }
            DataTable oDtRuleColumns = voDsRef.Tables["RULE_COLUMNS"];
            foreach (DataRow oRule in PartRows(voRow, "INPUT_RULE_CREATE"))
            {
                Dictionary<string, string> oLiterals = Literals(RuleValues(oRule, oDtRuleColumns), oDtRuleColumns, voErrors);
                oLiterals["TASK_ID"] = sTask;
                oLiterals["TASK_REV_NO"] = sRev;
                voSql.Add("INSERT INTO WBS_TASK_RULES (" + string.Join(", ", oLiterals.Keys) + ") VALUES (" + string.Join(", ", oLiterals.Values) + ")");
                int iRuleId;
                if (TryInt(oRule["RULE_ID"], out iRuleId) && iRuleId > 0 && oRule["RULE_TYPE"].ToString() != "1")
                    voSql.Add("INSERT INTO WBS_TASK_RULE_SET (TASK_ID, TASK_REV_NO, RULE_SET_ID) SELECT " + sTask + ", " + sRev + ", R.RULE_SET_ID FROM ORDER_RULE R" +
                        " WHERE R.RULE_ID = " + Number(iRuleId) + " AND NOT EXISTS (SELECT 1 FROM WBS_TASK_RULE_SET S WHERE S.TASK_ID = " + sTask +
                        " AND S.TASK_REV_NO = " + sRev + " AND S.RULE_SET_ID = R.RULE_SET_ID)");
            }
            foreach (DataRow oRule in PartRows(voRow, "INPUT_RULE_UPDATE"))
            {
                int iRuleId;
                if (!TryInt(oRule["RULE_ID"], out iRuleId)) continue;
                Dictionary<string, object> oValues = RuleValues(oRule, oDtRuleColumns);
                oValues.Remove("RULE_ID");
                Dictionary<string, string> oLiterals = Literals(oValues, oDtRuleColumns, voErrors);
                if (oLiterals.Count == 0) continue;
                voSql.Add("UPDATE WBS_TASK_RULES SET " + string.Join(", ", oLiterals.Select(p => p.Key + " = " + p.Value)) +
                    " WHERE TASK_ID = " + sTask + " AND TASK_REV_NO = " + sRev + " AND RULE_ID = " + Number(iRuleId) + " AND ISNULL(RULE_TYPE, 0) = 0");
            }

            // Privileged users and resources: removed before they are added.
            string sEdited = ", " + Text(oTools.LoginName) + ", '" + vsNow + "'";
            foreach (DataRow oUser in PartRows(voRow, "INPUT_TASK_ACCESS_RESOURCES_REMOVE"))
                voSql.Add("DELETE FROM WBS_TASK_USERS WHERE TASK_ID = " + sTask + " AND LOGIN_NAME = " + Text(oUser["LOGIN_NAME"].ToString().Trim()));
            foreach (DataRow oUser in PartRows(voRow, "INPUT_TASK_RESOURCES_REMOVE"))
                voSql.Add("DELETE FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = " + sTask + " AND LOGIN_NAME = " + Text(oUser["LOGIN_NAME"].ToString().Trim()));
            foreach (DataRow oUser in PartRows(voRow, "INPUT_TASK_ACCESS_RESOURCES_CREATE").Where(r => r["LOGIN_NAME"].ToString().Trim().Length > 0))
            {
                string sLogin = Text(oUser["LOGIN_NAME"].ToString().Trim());
                voSql.Add("INSERT INTO WBS_TASK_USERS (TASK_ID, TASK_REVNO, LOGIN_NAME, LAST_EDITED_BY, LAST_EDITED_ON) SELECT " + sTask + ", " + sRev + ", " + sLogin + sEdited +
                    " WHERE NOT EXISTS (SELECT 1 FROM WBS_TASK_USERS U WHERE U.TASK_ID = " + sTask + " AND U.LOGIN_NAME = " + sLogin + ")");
            }
            foreach (DataRow oUser in PartRows(voRow, "INPUT_TASK_RESOURCES_CREATE").Where(r => r["LOGIN_NAME"].ToString().Trim().Length > 0))
            {
                string sLogin = Text(oUser["LOGIN_NAME"].ToString().Trim());
                Dictionary<string, string> oDuration = Literals(new Dictionary<string, object> { { "DURATION", oUser["DURATION"] } }, DurationColumn(), voErrors);
                voSql.Add("INSERT INTO WBS_TASK_RESOURCE_DUR (TASK_ID, TASK_REVNO, LOGIN_NAME, DURATION, LAST_EDITED_BY, LAST_EDITED_ON) SELECT " + sTask + ", " + sRev + ", " + sLogin +
                    ", " + (oDuration.ContainsKey("DURATION") ? oDuration["DURATION"] : "NULL") + sEdited +
                    " WHERE NOT EXISTS (SELECT 1 FROM WBS_TASK_RESOURCE_DUR R WHERE R.TASK_ID = " + sTask + " AND R.LOGIN_NAME = " + sLogin + ")");
            }

            // Custom properties: one column of CUSTOM_TASK_CHAR_DETAILS each; the values of a
            // property given in several rows (a list's choices) are kept together, comma separated.
            DataTable oDtCustomColumns = voDsRef.Tables["CUSTOM_COLUMNS"];
            Dictionary<string, object> oCustom = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow oProperty in PartRows(voRow, "TASK_CUSTOM_PROPERTY"))
            {
                string sField = oProperty["CHAR_FIELD"].ToString().Trim();
                if (!oDtCustomColumns.Columns.Contains(sField) || new[] { "OBJECT_TYPE", "OBJECT_ID", "OBJECT_REV_NO" }.Contains(sField, StringComparer.OrdinalIgnoreCase))
                {
                    voWarnings.Add("Custom property " + sField + " is not a property of tasks; its value was not saved.");
                    continue;
                }
                string sValue = oProperty["CHAR_VALUE"].ToString().Trim();
                string sKnown = oCustom.ContainsKey(sField) && oCustom[sField] != DBNull.Value ? oCustom[sField].ToString() : string.Empty;
                string sJoined = sKnown.Length > 0 && sValue.Length > 0 ? sKnown + "," + sValue : sKnown + sValue;
                oCustom[oDtCustomColumns.Columns[sField].ColumnName] = sJoined.Length > 0 ? (object)sJoined : DBNull.Value;
            }
            if (oCustom.Count > 0)
            {
                Dictionary<string, string> oLiterals = Literals(oCustom, oDtCustomColumns, voErrors);
                string sKey = "OBJECT_TYPE = 1 AND OBJECT_ID = " + sTask + " AND OBJECT_REV_NO = " + sRev;
                voSql.Add("INSERT INTO CUSTOM_TASK_CHAR_DETAILS (OBJECT_TYPE, OBJECT_ID, OBJECT_REV_NO) SELECT 1, " + sTask + ", " + sRev +
                    " WHERE NOT EXISTS (SELECT 1 FROM CUSTOM_TASK_CHAR_DETAILS WHERE " + sKey + ")");
                voSql.Add("UPDATE CUSTOM_TASK_CHAR_DETAILS SET " + string.Join(", ", oLiterals.Select(p => p.Key + " = " + p.Value)) + " WHERE " + sKey);
            }
        }

        /// <summary>
        /// The rows of the request table vsTable that belong to the task row voRow (same
        /// PROCESS_ID); none when the request has no such table or the row no PROCESS_ID.
        /// </summary>
        private static DataRow[] PartRows(DataRow voRow, string vsTable)
        {
            DataSet oDs = voRow.Table.DataSet;
            int iProcessId;
            if (oDs == null || !oDs.Tables.Contains(vsTable) || !TryInt(voRow["PROCESS_ID"], out iProcessId)) return new DataRow[0];
            return oDs.Tables[vsTable].Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r["PROCESS_ID"].ToString() == iProcessId.ToString(CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// A rule row's values for WBS_TASK_RULES: its columns that are columns of that table and
        /// hold something (an empty text clears).
        /// </summary>
        private static Dictionary<string, object> RuleValues(DataRow voRule, DataTable voDtRuleColumns)
        {
            Dictionary<string, object> oValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn oColumn in voRule.Table.Columns)
            {
                if (oColumn.ColumnName == "PROCESS_ID") continue;
                TakeValue(oValues, oColumn.ColumnName, voRule[oColumn], voDtRuleColumns.Columns);
            }
            return oValues;
        }

        /// <summary>
        /// The type of WBS_TASK_RESOURCE_DUR.DURATION, for Literals.
        /// </summary>
        private static DataTable DurationColumn()
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("DURATION", typeof(decimal));
            return oDt;
        }

        /// <summary>
        /// The list of predecessor ids that TASK_LINKED_WBS.PRE_TASKS keeps, cut after the last
        /// whole id that fits its 50 characters (the module cuts it so too, frmExportToWBS.ModifyWbs.cs:610;
        /// every link is in TASK_LINKED_WBS_DTL).
        /// </summary>
        private static string PredecessorList(List<string> voIds)
        {
            string sList = string.Join(",", voIds);
            if (sList.Length <= 50) return sList;
            return sList.Substring(0, sList.LastIndexOf(',', 50));
        }

        /// <summary>
        /// The lag of a link text ("+2", "-1.5d", "") as a number for TASK_LINKED_WBS_DTL.LAG:
        /// its leading signed number, 0 without one.
        /// </summary>
        private static string LagNumber(string vsLag)
        {
            Match oMatch = Regex.Match(vsLag.Trim(), @"^[+-]?\d+([.,]\d+)?");
            decimal dLag;
            return oMatch.Success && decimal.TryParse(oMatch.Value.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out dLag)
                ? dLag.ToString(CultureInfo.InvariantCulture) : "0";
        }

        #endregion

        #region Values

        /// <summary>
        /// The SQL literals of values for the columns of voDtColumns, by the columns' types:
        /// whole and decimal numbers in invariant form, dates as 'yyyy-MM-dd HH:mm:ss', text as
        /// N'...' through CompileSQL, DBNull as NULL. A value that does not fit its column's type
        /// is left out and reported in voErrors.
        /// </summary>
        private Dictionary<string, string> Literals(Dictionary<string, object> voValues, DataTable voDtColumns, List<string> voErrors)
        {
            Dictionary<string, string> oLiterals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> oValue in voValues)
            {
                Type oType = voDtColumns.Columns[oValue.Key].DataType;
                object oData = oValue.Value;
                if (oData == null || oData == DBNull.Value || (oData is string && ((string)oData).Trim().Length == 0))
                {
                    oLiterals[oValue.Key] = "NULL";
                    continue;
                }
                decimal dNumber;
                DateTime dtDate;
                if (oType == typeof(int) || oType == typeof(long) || oType == typeof(short))
                {
                    if (TryDecimal(oData, out dNumber) && dNumber == decimal.Truncate(dNumber))
                        oLiterals[oValue.Key] = dNumber.ToString("0", CultureInfo.InvariantCulture);
                    else
                        voErrors.Add(oValue.Key + ": '" + oData + "' is no whole number.");
                }
                else if (oType == typeof(decimal) || oType == typeof(double) || oType == typeof(float))
                {
                    if (TryDecimal(oData, out dNumber))
                        oLiterals[oValue.Key] = dNumber.ToString(CultureInfo.InvariantCulture);
                    else
                        voErrors.Add(oValue.Key + ": '" + oData + "' is no number.");
                }
                else if (oType == typeof(DateTime))
                {
                    if (TryDate(oData, out dtDate))
                        oLiterals[oValue.Key] = "'" + dtDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                    else
                        voErrors.Add(oValue.Key + ": '" + oData + "' is no date.");
                }
                else
                    oLiterals[oValue.Key] = Text(oData is DateTime ? ((DateTime)oData).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                        : Convert.ToString(oData, CultureInfo.InvariantCulture));
            }
            return oLiterals;
        }

        /// <summary>
        /// A number from a number, a flag or a text in the user's or the invariant form.
        /// </summary>
        private static bool TryDecimal(object voValue, out decimal rdValue)
        {
            rdValue = 0;
            if (voValue is bool) { rdValue = (bool)voValue ? 1 : 0; return true; }
            if (voValue is string)
            {
                string sText = ((string)voValue).Trim();
                return decimal.TryParse(sText, NumberStyles.Number, CultureInfo.CurrentCulture, out rdValue)
                    || decimal.TryParse(sText, NumberStyles.Number, CultureInfo.InvariantCulture, out rdValue);
            }
            if (voValue is DateTime || voValue is DBNull || voValue == null) return false;
            try
            {
                rdValue = Convert.ToDecimal(voValue, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A date from a date or a text in the user's, the invariant or the en-US form (the
        /// callers write rule dates as "dd-MMM-yyyy HH:mm" en-US, frmImportWizard.BulkUpdateTaskToNucleus.cs:1237).
        /// </summary>
        private static bool TryDate(object voValue, out DateTime rdtValue)
        {
            rdtValue = DateTime.MinValue;
            if (voValue is DateTime) { rdtValue = (DateTime)voValue; return true; }
            string sText = Convert.ToString(voValue, CultureInfo.CurrentCulture).Trim();
            return DateTime.TryParse(sText, CultureInfo.CurrentCulture, DateTimeStyles.None, out rdtValue)
                || DateTime.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.None, out rdtValue)
                || DateTime.TryParse(sText, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out rdtValue);
        }

        /// <summary>
        /// A whole number from a value, false for DBNull or anything else.
        /// </summary>
        private static bool TryInt(object voValue, out int riValue)
        {
            decimal dValue;
            riValue = 0;
            if (!TryDecimal(voValue, out dValue) || dValue != decimal.Truncate(dValue) || dValue > int.MaxValue || dValue < int.MinValue) return false;
            riValue = (int)dValue;
            return true;
        }

        private static int ToInt(object voValue)
        {
            int iValue;
            return TryInt(voValue, out iValue) ? iValue : 0;
        }

        /// <summary>
        /// A whole number as SQL writes it.
        /// </summary>
        private static string Number(int viValue)
        {
            return viValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A text as a SQL literal, N'...', its quotes doubled by CompileSQL.
        /// </summary>
        private string Text(string vsText)
        {
            return "N'" + oTools.CompileSQL(vsText) + "'";
        }

        #endregion

        /// <summary>
        /// Writes an error of a procedure of this class to the program's error log.
        /// </summary>
        private void LogError(Exception voEx, string vsProcedure)
        {
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, CLASS_NAME, NAMESPACE_NAME);
            }
            catch
            {
            }
        }
    }
}
