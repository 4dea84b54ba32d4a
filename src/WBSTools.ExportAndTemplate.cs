/*
 * Builds the data behind a WBS export and the import template for WBSTools. The query methods load
 * plan-template rule dates, task resources with predecessor links, and custom characteristic
 * definitions into DataSets through oTools.GetData. They report problems through a return code
 * plus the ref error string. AddItemToExport turns one source task row into a destination export
 * row: it decodes coded values to text, spreads plan-template rule dates into per-rule columns,
 * and looks up resource names and document origin for that task. GenerateTemplate chains the WBS
 * and custom-property queries into a spreadsheet generator and hands the resulting file to
 * OpenFile_FolderOptions. GetTaskStatus and IsDocumentExists are standalone helpers for status
 * text and document numbers.
 */
namespace ImportWizard
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using Shared;
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using WMsg;

    public partial class WBSTools
    {
        /// <summary>
        /// Loads one row per distinct rule-set/rule pair for every task of the order, with
        /// forecast, planned and actual finish dates. DESCRIPTION joins rule set name and rule
        /// description with a dash; for example, rule set "Design" and rule "Approved" give
        /// "Design-Approved". AddItemToExport uses that text as the prefix of its per-rule column
        /// names. Rows are ordered by rule set and then SL_NO. On success the single table is
        /// renamed PLANE_TEMPLATE.
        /// </summary>
        public int GetPlanTemplateDetails(int iOrderId, ref DataSet roDsPlanTemplate, ref string rsErr)
        {
            int iReturn = -1;
            string sSql = string.Empty;
            string[] sQuery = new string[1];

            try
            {
                roDsPlanTemplate = new DataSet();
                // The aliases matter downstream: AddItemToExport reads PLAN_COMP_DATE into
                // "(Planned)", SCHEDULE_COMP_DATE (the forecast finish) into "(Forecasted)" and
                // COMP_DATE (the actual finish) into "(Actual)" columns.
                sQuery[0] = @"" +
                        "*,  SELECT DISTINCT ORS.RULE_SET_NAME+'-'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION," +
                        @"
                                WFSD.TASK_ID,WFSD.FORECAST_FINISH_DATE
                                 AS SCHEDULE_COMP_DATE,WFSD.PLAN_FINISH_DATE AS PLAN_COMP_DATE
                                ,WFSD.ACT_FINISH_DATE AS COMP_DATE,WFSD.SCHEDULE_CODE,WFSD.COMPLETION_PERCENTAGE
                                ,WFSD.EARLY_FINISH_DATE
                                ,WFSD.LATE_FINISH_DATE
                                ,WFSD.RULE_DESCRIPTION AS RULE_NAME,ORS.RULE_SET_ID,WFSD.SL_NO,ORS.RULE_SET_NAME,ORS.PROGRESS_VALUE_TYPE
                                FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID
                                INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO 
                                INNER JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = WFSD.RULE_ID 
                                INNER JOIN ORDER_RULE_SET_MSTR ORS ON WH.ORDER_ID= ORS.ORDER_ID AND ORDER_RULE.RULE_SET_ID= ORS.RULE_SET_ID
                                 WHERE WH.ORDER_ID=" + iOrderId + "  ORDER BY ORS.RULE_SET_ID,WFSD.SL_NO";

                // Any result other than 1 is raised as an exception carrying GetData's message, so
                // the catch below turns it into Failure with rsErr set.
                iReturn = this.oTools.GetData(this.oTools.Native, sQuery, ref roDsPlanTemplate, ref rsErr);

                if (iReturn != 1)
                    throw new Exception(rsErr);

                // Only reached after a successful fetch, so Tables[0] exists here.
                roDsPlanTemplate.Tables[0].TableName = "PLANE_TEMPLATE";

                return (int)NucleusEnumerators.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // roDsPlanTemplate is already replaced by a new DataSet before the query runs, so
                // on failure the caller gets that fresh set and not its own earlier contents.
                rsErr = ex.Message;
                return (int)NucleusEnumerators.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Runs two queries in one GetData call, and the results land in oDsRes in array order.
        /// Table 0 holds distinct TASK_ID/LOGIN_NAME pairs from the resource-duration table. Table
        /// 1 holds predecessor links (TASK_ID, PRE_TASK_ID, TYPE, LAG) for the tasks of that WBS.
        /// This is the same table order AddItemToExport reads from its oDsTask_Pred_Succ argument:
        /// table 0 for RES_NAME, table 1 for PR_TASK.
        /// </summary>
        public int GetTaskResourcess_Pre_Succ_Tasks(int iWBSID, ref DataSet oDsRes, ref string rsErr)
        {
            int iReturn = -1;
            string sSql = "";
            string[] sQuery = new string[2];
            DataSet oDsResPreSucc = new DataSet();

            try
            {
                sQuery[0] = @"*, SELECT DISTINCT WR.TASK_ID, LOGIN_NAME  FROM WBS_TASK_RESOURCE_DUR WR INNER JOIN
                       WBS_DETAILS WD ON WR.TASK_ID = WD.TASK_ID WHERE WBS_ID=" + iWBSID;
                
                sQuery[1] = @"*, SELECT   TLWD.TASK_ID, TLWD.PRE_TASK_ID, TLWD.TYPE, TLWD.LAG " +
                    " FROM  TASK_LINKED_WBS_DTL TLWD  INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = TLWD.TASK_ID " +
                    " WHERE WD.WBS_ID=" + iWBSID;

                iReturn = this.oTools.GetData(this.oTools.Native, sQuery, ref oDsRes, ref rsErr);

                if (iReturn != 1)
                    throw new Exception(this.oTools.GetMessage("Failed to get successors and predecessors...", 2100146, true) + "\n\n" + sSql);

                return (int)NucleusEnumerators.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return (int)NucleusEnumerators.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Builds one export row from a source task row and adds it to oDtDestination only after
        /// every copy and lookup has succeeded. A task whose TASK_ID is already in the destination
        /// is skipped. Any exception is shown in a message box instead of being returned, so a
        /// failing task is simply missing from the export and the caller gets no signal. Each call
        /// issues two or three database queries for its own task.
        /// </summary>
        public void AddItemToExport(ref DataTable oDtDestination, DataRow oDrSourceRow, DataRow[] oDrPlanTemplate, bool bExcel, DataSet oDsTask_Pred_Succ)
        {
            DataRow oDr = null;
            string sPriority = string.Empty;
            string sStatus = string.Empty;
            string sPredTask = string.Empty;
            string sSucTask = string.Empty;
            string sResource = string.Empty;
            string sErr = string.Empty;
            DataRow[] oDrSuccPred;
            int i;
            int iProgressType;
            int iTaskContribType;
            int iProgressValueType;

            try
            {
                // The duplicate check runs only when the table already has rows. TASK_ID is quoted
                // in the filter. Errors from Select are swallowed so that a bad filter never
                // blocks the row.
                if (oDtDestination != null && oDtDestination.Rows.Count > 0)
                {
                    try
                    {
                        DataRow[] drDest = oDtDestination.Select("TASK_ID='" + oDrSourceRow["TASK_ID"].ToString() + "'");
                        if (drDest != null && drDest.Length > 0)
                        {
                            // To avoid duplicate rows from revised table
                            return;
                        }

                    }
                    catch (Exception) { }
                }

                // A null destination, or one without a schema, gets nothing. The duplicate check
                // above is skipped in those cases, so this guard is what stops them.
                if (oDtDestination == null || oDtDestination.Columns.Count == 0) return;

                oDr = oDtDestination.NewRow();

                // The columns copied without a Contains check must exist in both tables. A missing
                // one throws, the catch shows the message, and the row is not added.
                oDr["TASK_CODE"] = oDrSourceRow["TASK_CODE"];
                // Written only when the destination has the column. The value is "YES" only when
                // the source column holds a value that converts to 1. Missing columns, DBNull
                // (whose ToString is empty) and 0 all give "NO". A non-numeric value throws in
                // Convert.ToInt32 and drops the row.
                if (oDr.Table.Columns.Contains("IS_CUST_SCH"))
                {
                    if (oDrSourceRow.Table.Columns.Contains("IS_CUST_SCH") && oDrSourceRow["IS_CUST_SCH"] != null
                        && oDrSourceRow["IS_CUST_SCH"].ToString() != string.Empty && Convert.ToInt32(oDrSourceRow["IS_CUST_SCH"].ToString()) == 1)
                        oDr["IS_CUST_SCH"] = "YES";
                    else
                        oDr["IS_CUST_SCH"] = "NO";
                }
                oDr["TASK_NAME"] = oDrSourceRow["TASK_NAME"];
                oDr["FORECAST_START_DATE"] = oDrSourceRow["FORECAST_START_DATE"];
                oDr["FORECAST_FINISH_DATE"] = oDrSourceRow["FORECAST_FINISH_DATE"];
                oDr["PERCENT_COMPLETED"] = oDrSourceRow["PERCENT_COMPLETED"];
                oDr["WORK_PERCENT"] = oDrSourceRow["WORK_PERCENT"];
                oDr["GENEALOGY_STRING"] = oDrSourceRow["GENEALOGY_STRING"];
                oDr["DOC_GENEALOGY_STRING"] = oDrSourceRow["DOC_GENEALOGY_STRING"];
                oDr["PART_GENEALOGY_STRING"] = oDrSourceRow["PART_GENEALOGY_STRING"];
                oDr["DOC_NO"] = oDrSourceRow["DOC_NO"];
                oDr["SHEET_NO"] = oDrSourceRow["SHEET_NO"];
                oDr["VENDOR_DOC_NO"] = oDrSourceRow["VENDOR_DOC_NO"];
                oDr["CLIENT_DOC_NO"] = oDrSourceRow["CLIENT_DOC_NO"];
                oDr["GROUP_CODE"] = oDrSourceRow["GROUP_CODE"];
                oDr["GROUP_DESC"] = oDrSourceRow["GROUP_DESC"];
                // The source AREA_CODE is stored under the destination column literally named
                // "AREA_DESCRIPTION(AREA_CODE)".
                oDr["AREA_DESCRIPTION(AREA_CODE)"] = oDrSourceRow["AREA_CODE"];
                oDr["ORIGIN_NAME"] = oDrSourceRow["ORIGIN_NAME"];
                oDr["ACT_START_DATE"] = oDrSourceRow["ACT_START_DATE"];
                oDr["ACT_FINISH_DATE"] = oDrSourceRow["ACT_FINISH_DATE"];
                oDr["EARLY_START_DATE"] = oDrSourceRow["EARLY_START_DATE"];
                oDr["EARLY_FINISH_DATE"] = oDrSourceRow["EARLY_FINISH_DATE"];
                oDr["LATE_START_DATE"] = oDrSourceRow["LATE_START_DATE"];
                oDr["LATE_FINISH_DATE"] = oDrSourceRow["LATE_FINISH_DATE"];
                oDr["EARLY_PERCENT"] = oDrSourceRow["EARLY_PERCENT"];
                oDr["LATE_PERCENT"] = oDrSourceRow["LATE_PERCENT"];
                oDr["CONTRIBUTION_TO_PROJECT"] = oDrSourceRow["CONTRIBUTION_TO_PROJECT"];
                oDr["CONTRIBUTION_TO_PARENT"] = oDrSourceRow["CONTRIBUTION_TO_PARENT"];
                oDr["INTR_START_DATE"] = oDrSourceRow["INTR_START_DATE"];
                oDr["INTR_FINISH_DATE"] = oDrSourceRow["INTR_FINISH_DATE"];

                // "1" maps to Medium and "0" to Low. Every other value maps to High, including
                // DBNull, whose ToString is empty; for example "2" or an empty cell both export as
                // High.
                sPriority = oDrSourceRow["PRIORITY"].ToString() == "1" ? "Medium" :
                            oDrSourceRow["PRIORITY"].ToString() == "0" ? "Low" : "High";

                oDr["PRIORITY"] = sPriority;
                // Same YES/NO rule as IS_CUST_SCH: "YES" only for a value that converts to 1.
                if (oDr.Table.Columns.Contains("IS_MILESTONE"))
                {
                    if (oDrSourceRow.Table.Columns.Contains("IS_MILESTONE") && oDrSourceRow["IS_MILESTONE"] != null
                        && oDrSourceRow["IS_MILESTONE"].ToString() != string.Empty && Convert.ToInt32(oDrSourceRow["IS_MILESTONE"].ToString()) == 1)
                        oDr["IS_MILESTONE"] = "YES";
                    else
                        oDr["IS_MILESTONE"] = "NO";
                }
                oDr["REMARKS"] = oDrSourceRow["REMARKS"];
                oDr["APR_REQ_CODE"] = oDrSourceRow["APR_REQ_CODE"];
                oDr["TASK_ID"] = oDrSourceRow["TASK_ID"];
                oDr["WBS_ID"] = oDrSourceRow["WBS_ID"];

                // Codes 0 to 3 become UnScheduled, Scheduled, Work In Progress and Issued.
                // Anything else, such as "4" or an empty value, becomes Completed. GetTaskStatus
                // turns these labels back into codes.
                sStatus = oDrSourceRow["STATUS"].ToString() == "0" ? "UnScheduled" :
                          oDrSourceRow["STATUS"].ToString() == "1" ? "Scheduled" :
                          oDrSourceRow["STATUS"].ToString() == "2" ? "Work In Progress" :
                          oDrSourceRow["STATUS"].ToString() == "3" ? "Issued" : "Completed";

                // Only the Excel export carries the status text. Any other target keeps the raw
                // stored code.
                if (bExcel)
                    oDr["STATUS"] = sStatus;
                else
                    oDr["STATUS"] = oDrSourceRow["STATUS"];

                oDr["TASK_LEVEL"] = oDrSourceRow["TASK_LEVEL"];
                oDr["PARENT_ID"] = oDrSourceRow["PARENT_ID"];
                oDr["SLNO"] = oDrSourceRow["SLNO"];
                oDr["CONSTRAINT_FINISH"] = oDrSourceRow["CONSTRAINT_FINISH"];
                oDr["CONSTRAINT_START"] = oDrSourceRow["CONSTRAINT_START"];
                oDr["BASELINE_DURATION"] = oDrSourceRow["BASELINE_DURATION"];
                oDr["GENO_KEY"] = oDrSourceRow["GENO_KEY"];
                oDr["CANT_VIEW_ALL_CHILD"] = oDrSourceRow["CANT_VIEW_ALL_CHILD"];
                oDr["CUST_WEIGHTAGE"] = oDrSourceRow["CUST_WEIGHTAGE"];
                oDr["PLAN_START_DATE"] = oDrSourceRow["PLAN_START_DATE"];
                oDr["PLAN_FINISH_DATE"] = oDrSourceRow["PLAN_FINISH_DATE"];
                oDr["DOC_CREATED_ON"] = oDrSourceRow["DOC_CREATED_ON"];
                oDr["WF_TEAM_NAME"] = oDrSourceRow["WF_TEAM_NAME"];

                // The source check alone guards this copy, so the destination must then have
                // RULE_SET_NAME or the row is dropped.
                if (oDrSourceRow.Table.Columns.Contains("RULE_SET_NAME"))
                    oDr["RULE_SET_NAME"] = oDrSourceRow["RULE_SET_NAME"];

                // Values 0 to 3 become Date, Percentage, Quantity and Hybrid. Other numbers, and
                // values that fail to parse, leave the destination column at its default.
                if (oDrSourceRow.Table.Columns.Contains("PROGRESS_VALUE_TYPE") && oDr.Table.Columns.Contains("PROGRESS_VALUE_TYPE_STRING"))
                {
                    if (int.TryParse(oDrSourceRow["PROGRESS_VALUE_TYPE"].ToString(), out iProgressType))
                    {
                        if (iProgressType == 0)
                            oDr["PROGRESS_VALUE_TYPE_STRING"] = "Date";
                        else if (iProgressType == 1)
                            oDr["PROGRESS_VALUE_TYPE_STRING"] = "Percentage";
                        else if (iProgressType == 2)
                            oDr["PROGRESS_VALUE_TYPE_STRING"] = "Quantity";
                        else if (iProgressType == 3)
                            oDr["PROGRESS_VALUE_TYPE_STRING"] = "Hybrid";
                    }
                }
                if (oDrSourceRow.Table.Columns.Contains("TASK_UOM") && oDr.Table.Columns.Contains("UOM_STRING"))
                    oDr["UOM_STRING"] = oDrSourceRow["TASK_UOM"];

                // Values 0 to 2 become "Planned and Actual", "Planned" and "Actual". Any other
                // value leaves the column unset.
                if (oDrSourceRow.Table.Columns.Contains("CONTRIBUTION_TOWARDS") && oDr.Table.Columns.Contains("CONTRIBUTION_TOWARDS_STRING"))
                {
                    if (int.TryParse(oDrSourceRow["CONTRIBUTION_TOWARDS"].ToString(), out iTaskContribType))
                    {
                        if (iTaskContribType == 0)
                            oDr["CONTRIBUTION_TOWARDS_STRING"] = "Planned and Actual";
                        else if (iTaskContribType == 1)
                            oDr["CONTRIBUTION_TOWARDS_STRING"] = "Planned";
                        else if (iTaskContribType == 2)
                            oDr["CONTRIBUTION_TOWARDS_STRING"] = "Actual";
                    }
                }

                // The optional quantity and weight columns are copied only when both tables have
                // them, so older source or destination layouts still work.
                if (oDr.Table.Columns.Contains("BUDGETED_QUANTITY") && oDrSourceRow.Table.Columns.Contains("BUDGETED_QUANTITY"))
                    oDr["BUDGETED_QUANTITY"] = oDrSourceRow["BUDGETED_QUANTITY"];

                if (oDr.Table.Columns.Contains("WEIGHTAGE") && oDrSourceRow.Table.Columns.Contains("WEIGHTAGE"))
                    oDr["WEIGHTAGE"] = oDrSourceRow["WEIGHTAGE"];

                if (oDr.Table.Columns.Contains("CONVERSION_FACTOR") && oDrSourceRow.Table.Columns.Contains("CONVERSION_FACTOR"))
                    oDr["CONVERSION_FACTOR"] = oDrSourceRow["CONVERSION_FACTOR"];

                if (oDr.Table.Columns.Contains("AS_BUILT_QUANTITY") && oDrSourceRow.Table.Columns.Contains("AS_BUILT_QUANTITY"))
                    oDr["AS_BUILT_QUANTITY"] = oDrSourceRow["AS_BUILT_QUANTITY"];

                // Reset before the loop. TryParse then overwrites it for every template row that
                // has PROGRESS_VALUE_TYPE, so each row is judged on its own value.
                iProgressValueType = 0;
                // Every template row passed in is applied to this one task row. The destination
                // schema decides which rules appear: a column named DESCRIPTION plus a suffix is
                // filled only if it exists. For example, "Design-Approved" fills
                // "Design-Approved(Planned)" from PLAN_COMP_DATE. If two rows share a DESCRIPTION,
                // the later row wins.
                if (oDrPlanTemplate != null && oDrPlanTemplate.Length > 0)
                {
                    foreach (DataRow oDrItem in oDrPlanTemplate)
                    {
                        if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Planned)"))
                        {
                            oDr[oDrItem["DESCRIPTION"].ToString() + "(Planned)"] = oDrItem["PLAN_COMP_DATE"];
                        }
                        if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Forecasted)"))
                        {
                            oDr[oDrItem["DESCRIPTION"].ToString() + "(Forecasted)"] = oDrItem["SCHEDULE_COMP_DATE"];
                        }
                        if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Actual)"))
                        {
                            oDr[oDrItem["DESCRIPTION"].ToString() + "(Actual)"] = oDrItem["COMP_DATE"];
                        }
                        if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Schedule_Code)"))
                        {
                            oDr[oDrItem["DESCRIPTION"].ToString() + "(Schedule_Code)"] = oDrItem["SCHEDULE_CODE"];
                        }
                        // COMPLETION_PERCENTAGE goes to a different column depending on the rule
                        // set's progress type: type 0 fills "(Percentage)", type 1 fills
                        // "(Weightage)" and type 2 fills "(Estimated_Quantity)". Type 3 and
                        // unparsable values fill none of these.
                        if (oDrItem.Table.Columns.Contains("PROGRESS_VALUE_TYPE"))
                        {
                            if (int.TryParse(oDrItem["PROGRESS_VALUE_TYPE"].ToString(), out iProgressValueType))
                            {
                                if (iProgressValueType == 0)            // 0 - PROGRESS_VALUE_TYPE = "Date"
                                {
                                    if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Percentage)"))
                                    {
                                        oDr[oDrItem["DESCRIPTION"].ToString() + "(Percentage)"] = oDrItem["COMPLETION_PERCENTAGE"];
                                    }
                                }
                                if (iProgressValueType == 1)            // 1 - PROGRESS_VALUE_TYPE = "Percentage"
                                {
                                    if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Weightage)"))
                                    {
                                        oDr[oDrItem["DESCRIPTION"].ToString() + "(Weightage)"] = oDrItem["COMPLETION_PERCENTAGE"];
                                    }
                                }
                                if (iProgressValueType == 2)            // 2 - PROGRESS_VALUE_TYPE = "Quantity"
                                {
                                    if (oDtDestination.Columns.Contains(oDrItem["DESCRIPTION"].ToString() + "(Estimated_Quantity)"))
                                    {
                                        oDr[oDrItem["DESCRIPTION"].ToString() + "(Estimated_Quantity)"] = oDrItem["COMPLETION_PERCENTAGE"];
                                    }
                                }
                            }
                        }
                    }
                }

                // Resource and link columns are filled only when the first table has rows.
                // Otherwise RES_NAME, PR_TASK and SUC_TASK keep their defaults.
                if (oDsTask_Pred_Succ != null && oDsTask_Pred_Succ.Tables.Count > 0 && oDsTask_Pred_Succ.Tables[0].Rows.Count > 0)
                {
                    sResource = string.Empty; sPredTask = string.Empty; sSucTask = string.Empty;

                    // TASK_ID goes into the filter unquoted, so it must be numeric. Names are
                    // joined with a trailing comma that is trimmed afterwards; for example, rows
                    // "AB" and "CD" give "AB,CD," and then "AB,CD".
                    foreach (DataRow oDrRes in oDsTask_Pred_Succ.Tables[0].Select("TASK_ID = " + oDrSourceRow["TASK_ID"].ToString()))
                    {
                        sResource = sResource + oDrRes["LOGIN_NAME"].ToString() + ",";
                    }
                    if (sResource != string.Empty && sResource != "" && sResource.Length > 0)
                        sResource = sResource.Substring(0, sResource.Length - 1);

                    // Only the first link row for the task is read. When both PRE_TASKS and
                    // PRE_TASK_ID exist, PRE_TASK_ID overrides. With the table from
                    // GetTaskResourcess_Pre_Succ_Tasks, PR_TASK holds the first predecessor's id
                    // and SUC_TASK stays empty.
                    if (oDsTask_Pred_Succ.Tables.Count > 1 && oDsTask_Pred_Succ.Tables[1].Rows.Count > 0)
                    {
                        oDrSuccPred = oDsTask_Pred_Succ.Tables[1].Select("TASK_ID = " + oDrSourceRow["TASK_ID"].ToString());
                        if (oDrSuccPred.Length > 0)
                        {
                            if (oDrSuccPred[0].Table.Columns.Contains("SUC_TASKS"))
                                sSucTask = oDrSuccPred[0]["SUC_TASKS"].ToString();

                            if (oDrSuccPred[0].Table.Columns.Contains("PRE_TASKS"))
                                sPredTask = oDrSuccPred[0]["PRE_TASKS"].ToString();
                            if (oDrSuccPred[0].Table.Columns.Contains("PRE_TASK_ID"))
                                sPredTask = oDrSuccPred[0]["PRE_TASK_ID"].ToString();
                        }
                    }

                    // These are written even when empty, so the destination must have all three
                    // columns whenever link data is passed in.
                    oDr["RES_NAME"] = sResource;
                    oDr["PR_TASK"] = sPredTask;
                    oDr["SUC_TASK"] = sSucTask;

                }

                /***  Get TaskResourceName  ***/

                String sTaskResource = string.Empty;
                string[] sSql_1 = new string[1];
                DataSet oDs_Resource = new DataSet();

                // Collects the login names assigned to this task at its revision, from both the
                // current and the revision user tables. UNION removes names that appear in both.
                // TASK_ID and TASK_REVNO go through Convert.ToInt32, so a missing or non-numeric
                // TASK_REVNO throws and drops the row.
                sSql_1[0] = @"" +
                "*," +
                "SELECT WBS_TASK_USERS.LOGIN_NAME  FROM WBS_TASK_USERS " +
                " LEFT OUTER JOIN USER_MSTR ON  WBS_TASK_USERS.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                 " WHERE TASK_ID = " + Convert.ToInt32(oDrSourceRow["TASK_ID"].ToString()) + " AND TASK_REVNO= " + Convert.ToInt32(oDrSourceRow["TASK_REVNO"].ToString()) + " " +
                " UNION " +
                " SELECT  WTUR.LOGIN_NAME  FROM WBS_TASK_USERS_REV WTUR " +
                " LEFT OUTER JOIN USER_MSTR ON  WTUR.LOGIN_NAME = USER_MSTR.LOGIN_NAME  " +
                " WHERE WTUR.TASK_ID = " + Convert.ToInt32(oDrSourceRow["TASK_ID"].ToString()) + " AND WTUR.TASK_REVNO= " + Convert.ToInt32(oDrSourceRow["TASK_REVNO"].ToString()) + "";

                // Here only a negative result counts as failure, unlike the "!= 1" checks in the
                // query methods above.
                if (this.oTools.GetData(this.oTools.Native, sSql_1, ref oDs_Resource, ref sErr) < 0)
                {
                    throw new Exception(sErr);
                }

                if (oDs_Resource != null && oDs_Resource.Tables.Count > 0 && oDs_Resource.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow oRow in oDs_Resource.Tables[0].Rows)
                    {
                        sTaskResource = sTaskResource + oRow["LOGIN_NAME"].ToString() + ",";
                    }
                }

                // TASK_RES is set only when at least one name was found, with the trailing comma
                // removed; otherwise it keeps its default.
                if (sTaskResource.Length > 0)
                {
                    sTaskResource = sTaskResource.Substring(0, sTaskResource.Length - 1);
                    oDr["TASK_RES"] = sTaskResource;
                }

                /*** Get WBS_DETAILS DocOriginCode ***/

                String sDocOriginCode = string.Empty;
                string sDocOrgname = string.Empty;
                DataSet oDs_DocOriginCode = new DataSet();
                DataSet oDs_DocOriginDescr = new DataSet();

                // Reuses the same one-element query array to read the task's DOC_ORGIN_CODE. Only
                // the first returned row is used.
                sSql_1[0] = @"" +
                "*," +
                "SELECT  DOC_ORGIN_CODE  FROM WBS_DETAILS " +
                " WHERE  TASK_ID = " + Convert.ToInt32(oDrSourceRow["TASK_ID"].ToString()) + "";

                if (this.oTools.GetData(this.oTools.Native, sSql_1, ref oDs_DocOriginCode, ref sErr) < 0)
                {
                    throw new Exception(sErr);
                }

                if (oDs_DocOriginCode != null && oDs_DocOriginCode.Tables.Count > 0 && oDs_DocOriginCode.Tables[0].Rows.Count > 0 && oDs_DocOriginCode.Tables[0].Rows[0]["DOC_ORGIN_CODE"].ToString() != string.Empty)
                {
                    sDocOriginCode = oDs_DocOriginCode.Tables[0].Rows[0]["DOC_ORGIN_CODE"].ToString();
                    if (sDocOriginCode != string.Empty)
                    {
                        // The code is passed through oTools.CompileSQL before being placed inside
                        // the N'' literal, as IsDocumentExists does with its inputs. The DESCR of
                        // the first matching master row becomes the origin name.
                        sSql_1[0] = @"*,SELECT  * FROM DOC_ORG_MSTR WHERE  CODE =N'" + this.oTools.CompileSQL(sDocOriginCode.ToString()) + "'";

                        if (this.oTools.GetData(this.oTools.Native, sSql_1, ref oDs_DocOriginDescr, ref sErr) < 0)
                        {
                            throw new Exception(sErr);
                        }

                        if (oDs_DocOriginDescr != null && oDs_DocOriginDescr.Tables.Count > 0 && oDs_DocOriginDescr.Tables[0].Rows.Count > 0 && oDs_DocOriginDescr.Tables[0].Rows[0]["DESCR"].ToString() != string.Empty)
                        {
                            sDocOrgname = oDs_DocOriginDescr.Tables[0].Rows[0]["DESCR"].ToString();
                        }
                    }

                }
                // ORIGIN_TYPE stays at its default when the task has no origin code or the code
                // has no master row with a description.
                if (sDocOrgname != string.Empty)
                {
                    oDr["ORIGIN_TYPE"] = sDocOrgname;
                }

                // Adding the row is the last step, so any earlier exception leaves the table
                // unchanged. AcceptChanges marks every row in the table as Unchanged, not just the
                // new one.
                oDtDestination.Rows.Add(oDr);
                oDtDestination.AcceptChanges();
            }
            catch (Exception ex)
            {
                // The method returns nothing, so the message box is the only sign that this task
                // was left out.
                MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Builds an import template for the current iOrderID. It loads WBS master details and
        /// custom properties, generates the spreadsheet, then offers the written file through
        /// OpenFile_FolderOptions. bBasic is passed to every step; in GetCustomProperty it narrows
        /// the characteristics. The first failing step throws, its message is shown, and later
        /// steps are skipped. The finally block always restores the cursor and clears the status
        /// text.
        /// </summary>
        public void GenerateTemplate(bool bBasic)
        {
            int iReturn = -1;
            string sErr = "";
            DataSet oDsWBS = new DataSet();
            DataSet oDsCustomChar = new DataSet();
            DataSet oDsProgressRule = new DataSet();
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.oTools.Msg("Generating template...");
                iReturn = this.GetWBSMasterDetails(iOrderID, ref oDsWBS, bBasic, ref sErr,0);
                if (iReturn != 1)
                    throw new Exception(sErr);

                iReturn = this.GetCustomProperty(ref oDsCustomChar, bBasic, ref sErr);
                if (iReturn != 1)
                    throw new Exception(sErr);
                AppLink.Excel_Interface oExcelInterface = new AppLink.Excel_Interface(ref oTools);
                AppLink.ExcelInterface _oExcelInterface = new AppLink.ExcelInterface(ref oTools);
                // The generator gets the custom characteristic tables, the WBS data, a null table,
                // the basic flag, and the iOrderID and iPackageBasedProgress fields. Its sFileName
                // is read afterwards as the output path.
                iReturn = _oExcelInterface.GenerateExcelTemplateSpreadSheetGear(oDsCustomChar,oDsWBS,(DataTable)null,bBasic,iOrderID,iPackageBasedProgress,ref sErr);
                if (iReturn != 1)
                {
                    throw new Exception(sErr);
                }
                string sFileName = _oExcelInterface.sFileName;
                OpenFile_FolderOptions(sFileName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                this.oTools.Msg();
            }
        }

        /// <summary>
        /// Fills four tables in one GetData call. Table 0 holds characteristics linked to object
        /// type 0 and table 1 those linked to type 1. Table 2 holds characteristics of either type
        /// plus a constant LOV column of 0. Table 3 holds the list-of-value display entries for
        /// those same characteristics. The characteristic tables are ordered by CHAR_NAME and the
        /// LOV table by LOV_DISPLAY. Only characteristics with a FIELD_NAME are included.
        /// </summary>
        public int GetCustomProperty(ref DataSet oDsCustomChar, bool bBasic, ref string rsErr)
        {
            int iReturn = -1;
            string[] sQuery = new string[4];
            string sMFilter = string.Empty;
            string sMandatory = string.Empty;
            try
            {
                // In basic mode, tables 1 to 3 keep only characteristics marked mandatory on their
                // class link. Table 0 instead keeps only rows whose IS_MANDATORY is -99. Outside
                // basic mode, neither filter applies.
                if (bBasic)
                {
                    sMFilter = "AND CLC.IS_MANDATORY=1";
                    sMandatory = "AND CM.IS_MANDATORY=-99";
                }
                oDsCustomChar = new DataSet();
                sQuery[0] = @"" +
                       "*," +
                       @"SELECT DISTINCT CHAR_NAME ,CM.CHAR_ID, CM.DATA_TYPE,CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, CM.DEFAULT_VALUE " +
                       " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC " +
                       " ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID " +
                       "WHERE CL.OBJ_TYPE=0 AND CM.FIELD_NAME IS NOT NULL " + sMandatory + " ORDER BY CHAR_NAME";
                             

                sQuery[1] = @"" +
                       "*," +
                       @"SELECT DISTINCT CHAR_NAME ,CM.CHAR_ID, CM.DATA_TYPE,CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, CM.DEFAULT_VALUE " +
                       " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC " +
                       " ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID " +
                       "WHERE CL.OBJ_TYPE=1 AND CM.FIELD_NAME IS NOT NULL " + sMFilter + " ORDER BY CHAR_NAME";


                sQuery[2] = @"" +
                       "*," +
                       @"SELECT DISTINCT CHAR_NAME ,CM.CHAR_ID, CM.DATA_TYPE,CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, CM.DEFAULT_VALUE,0 AS LOV " +
                       " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC " +
                       " ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID " +
                       "WHERE (CL.OBJ_TYPE=0 OR CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL " + sMFilter + " ORDER BY CHAR_NAME";

                // The subquery repeats table 2's filter, so the LOV entries cover exactly the
                // characteristics listed in table 2.
                sQuery[3] = @"" +
                       "*,SELECT " +
                       @"CHAR_ID,LOV_DISPLAY FROM CUSTOM_LOV_MSTR WHERE CHAR_ID IN 
	                    (SELECT DISTINCT CM.CHAR_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN 
                        CUSTOM_CLASS_CHAR_MSTR CLC
                        ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID 
                        WHERE (CL.OBJ_TYPE=0 OR CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL " + sMFilter + " ) ORDER BY LOV_DISPLAY";

                iReturn = this.oTools.GetData(this.oTools.Native, sQuery, ref oDsCustomChar, ref rsErr);
                if (iReturn != 1)
                    throw new Exception(rsErr);
                return (int)NucleusEnumerators.ReturnCode.Success;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                return (int)NucleusEnumerators.ReturnCode.Failure;
            }
        }

        /// <summary>
        /// 0 = Copy to Clipboard
        /// 1 = Open
        /// 2 = Open in Folder
        /// 3 = Don't Show
        /// </summary>
        /// <param name="sTargetPath"></param>
        public void OpenFile_FolderOptions(string sTargetPath)
        {

            DataSet dsGetCache_Export = new DataSet();
            string[] sSql = new string[1];
            int iOption = 0;
            int iReturn = 0;
            int iResult = -1;
            string sMessage = "";
            string[] sMessageCode = new string[1];
            string sErr = string.Empty;
            string sDateFormat = string.Empty;
            Nucleus_GateWay.cUtilities _oUtils = new Nucleus_GateWay.cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus lReturnValue = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            int iDomainTypeCode = -1;
            int iDomainAlterCode = -1;
            string sDomainCode = string.Empty;

            try
            {
                // Reads the cached setting for domain type 10 and alter code 0. The first row's
                // CACHE_VALUE is parsed by Enum.Parse into WBS_ExportCopyOption, which accepts
                // either a member name or a number. A value that is neither throws; the catch
                // shows and logs it, and no action is taken on the file.
                iDomainTypeCode = 10;
                iDomainAlterCode = 0;
                lReturnValue = _oUtils.GetCacheDetails(ref dsGetCache_Export, iDomainTypeCode, iDomainAlterCode, sDomainCode, ref sErr);
                // A failed lookup, or an empty result, falls back to option 0, the copy-complete
                // dialog.
                if (lReturnValue == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (dsGetCache_Export != null && dsGetCache_Export.Tables.Count > 0 && dsGetCache_Export.Tables[0].Rows.Count > 0)
                    {
                        sDateFormat = dsGetCache_Export.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        iOption = (int)Enum.Parse(typeof(NucleusEnumerators.Utilities.WBS_ExportCopyOption), sDateFormat);

                    }
                    else
                    {
                        iOption = 0;
                    }
                }
                else
                {
                    iOption = 0;
                }

                Utilities.DocumentTools doc = new Utilities.DocumentTools(ref oTools);
                // Option 0 shows the copy-complete dialog with IsExportCopyOpt set. Option 1 opens
                // the file, option 2 opens its folder and option 3 does nothing. A numeric cache
                // value outside 0 to 3, such as "7", still parses and reaches the default branch,
                // which shows the dialog without IsExportCopyOpt.
                switch (iOption)
                {
                    case 0:
                        // iReturn is still 0 here; it is passed as the dialog's result value.
                        Utilities.frmCopyComplete oFrmCopy = new Utilities.frmCopyComplete(ref this.oTools, iReturn, sTargetPath);
                        oFrmCopy.IsExportCopyOpt = true;
                        oFrmCopy.ShowDialog();
                        oFrmCopy.Dispose();
                        break;
                    case 1:
                        doc.OpenFile(sTargetPath, ref sErr);
                        break;
                    case 2:
                        doc.OpenFolder(sTargetPath);
                        break;
                    case 3:
                        break;
                    default:
                        Utilities.frmCopyComplete oFrmCopy_ = new Utilities.frmCopyComplete(ref oTools, iReturn, sTargetPath);
                        oFrmCopy_.ShowDialog();
                        oFrmCopy_.Dispose();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Logging has its own try so that a logging failure cannot escape after the
                // message has been shown.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "OpenFile_FolderOptions", "WBSTools", "ImportWizard");
                }
                catch { }
            }

        }

        #region HelperMethod

        /// <summary>
        /// Returns the task status code for the given status text.
        /// </summary>
        /// <param name="voValue">task status string.</param>
        public static int GetTaskStatus(object voValue)
        {
            // Null, DBNull and blank or whitespace text all return NONE. The null test
            // short-circuits before ToString is reached.
            if (!(voValue != null && voValue != System.DBNull.Value) || voValue.ToString().Trim() == string.Empty)
                return ((int)WBSExcelEnum.cGridTaskStatus.NONE);

            // Trimming and upper-casing make the comparisons below case-insensitive; for example "
            // scheduled " becomes "SCHEDULED".
            string sStatus = voValue.ToString().Trim().ToUpper();

            Regex rgxWorkInProgress = new Regex("([ ]*WORK[ ]+IN[ ]+PROGRESS[ ]*)|([ ]*W[ ]*I[ ]*P[ ]*)");
            Match m = rgxWorkInProgress.Match(sStatus);

            if (m.Success)
                return ((int)WBSExcelEnum.cGridTaskStatus.WIP);

            // The remaining labels match AddItemToExport's Excel status texts after upper-casing;
            // for example "UnScheduled" becomes UNSCHEDULED. Any unrecognised text returns NONE.
            switch (sStatus)
            {
                case "SCHEDULED":
                    return ((int)WBSExcelEnum.cGridTaskStatus.SCHEDULED);
                case "COMPLETED":
                    return ((int)WBSExcelEnum.cGridTaskStatus.COMPLETED);
                case "UNSCHEDULED":
                    return ((int)WBSExcelEnum.cGridTaskStatus.UNSCHEDULED);
                case "ISSUED":
                    return ((int)WBSExcelEnum.cGridTaskStatus.ISSUED);
                case "WORK IN PROGRESS":
                case "WIP":
                    return ((int)WBSExcelEnum.cGridTaskStatus.WIP);
                default:
                    return ((int)WBSExcelEnum.cGridTaskStatus.NONE);
            }
        }

        /// <summary>
        /// Checks whether the document exists in the table. Returns 1 on success, -1 on failure.
        /// </summary>
        /// <param name="vsDocumentNo">document number</param>
        /// <param name="vsSheetNo">Sheet number</param>
        /// <param name="riExists">1 = exists, 0 = not exists.</param>
        /// <param name="rsErr">error string.</param>
        public int IsDocumentExists(string vsDocumentNo, string vsSheetNo, ref int riExists, ref string rsErr)
        {
            // Counts DOC_INFO rows for the document and sheet number. riExists is Yes only when
            // the count is exactly 1; a count of 0 or of 2 or more gives No. A query failure, a
            // null DataSet, a missing table or a missing row each return Failure with riExists
            // untouched. The last three cases carry distinct message numbers.
            int iReturn = -1;
            int iRetValue = (int)NucleusEnumerators.ReturnCode.Failure;
            string[] sSql = new string[1];
            DataSet oDs = new DataSet();

            try
            {
                // Both values are passed through oTools.CompileSQL before being placed in the N''
                // literals of the query.
                vsDocumentNo = oTools.CompileSQL(vsDocumentNo);
                vsSheetNo = oTools.CompileSQL(vsSheetNo);

                sSql[0] = "*, Select Count(*) as iCOUNT From DOC_INFO Where DOC_NO = N'" + vsDocumentNo + "' And SHEET_NO = N'" + vsSheetNo + "'";

                iReturn = oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr);
                // rsErr already holds GetData's message here, so it is returned unchanged.
                if (iReturn != (int)NucleusEnumerators.ReturnCode.Success)
                {
                    return iRetValue;
                }
                else
                {
                    if (oDs == null)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6095"), 700133, true);
                        return iRetValue;
                    }
                    else if (oDs.Tables.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6095"), 700134, true);
                        return iRetValue;
                    }
                    else if (oDs.Tables[0].Rows.Count == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6095"), 700135, true);
                        return iRetValue;
                    }
                    else
                    {
                        // There Should be Only One in the Database.
                        if (Convert.ToInt32(oDs.Tables[0].Rows[0]["iCOUNT"].ToString()) == 1)
                        {
                            riExists = (int)NucleusEnumerators.SearchPage_Converter_Entity.ExistsUpdatePrv.Yes;
                        }
                        else
                        {
                            riExists = (int)NucleusEnumerators.SearchPage_Converter_Entity.ExistsUpdatePrv.No;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    // The log entry is tagged with DocumentTools and Document rather than this
                    // class.
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Document");
                }
                catch { }
                return iRetValue;
            }
            // Success is reached only after a count row was read and riExists was set.
            iRetValue = (int)NucleusEnumerators.ReturnCode.Success;

            return iRetValue;
        }
        #endregion

    }

}
