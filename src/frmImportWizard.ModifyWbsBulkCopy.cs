/*
 * Builds one bulk-update DataSet for the selected tasks of a work breakdown structure and sends it
 * to cWorkBreakdownStructure.BulkUpdate in a single call. It first fetches the empty input schema,
 * reads the tasks' existing rules and interim-rule counts from the database, and then fills the
 * named input tables. The sources are the form-level tables for task details, rules, access,
 * resources and predecessor links. The comma list of task identifiers built from oDs into
 * sTaskIDsforUpdate drives the row filter on task details and the IN lists of later queries, so it
 * has to be built before those sections run. After the call, the per-row _PROCESS_STATUS_ values
 * in INPUT_MAIN are written back into oDsUpdateErrors, oDtWBS_DETAILS and the form flags
 * bSuccessWithFailure, bAnyoftheTaskUpdated, iHasWarning and bImportWithError. The method returns
 * 1 or -1, and its finally block renames a rule column back and logs an end entry.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Shared;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {

        #region  Private Function
        /// <summary>
        /// Returns 1 when the bulk call ran and its per-row results are acceptable. It returns -1
        /// when any step throws, when the schema call returns -1, when INPUT_MAIN ends up with no
        /// rows, when rows carry errors but no warnings, or when any row reports status -1. oDs
        /// must have a first table with a TASK_ID column. That column is read as Int32 for MS
        /// Project updates and as Double otherwise, and a mismatched column type throws and ends in
        /// -1. sErr holds the last message set before the failure, if any.
        /// </summary>
        private int ModifyWBS_BulkCopyforNucleus(ref System.Data.DataSet oDs, string[] sStageName, ref string sErr)
        {
            // Appends a start entry with a dd-MMM-yyyy HH:mm:ss timestamp to
            // BulkUpdateErrorLog.txt in the application start-up folder. The finally block writes
            // the matching end entry whether the method returns 1 or -1, and the bulk call itself
            // gets its own start and end pair further down.
            System.IO.File.AppendAllText(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "BulkUpdateErrorLog.txt"),
                            "ModifyWBS_BulkCopyforNucleus() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            int iRetVal = -1;
            int iMoveTask = 0;
            // Query array reused by the access and resource sections; each of them puts one SELECT
            // of the current login names of the selected tasks into slot 0.
            string[] sDeleteCustomVal = null;
            DataColumn dataColumn3 = null;
            WBSTools oWBSTools = null;
            DataSet oDsAddRules = new DataSet();
            DataTable odtTargetDesign = new DataTable();
            DataSet oDsAccess = null;
            DataSet oDsBulkUpdate = new DataSet();
            Nucleus_GateWay.cWorkBreakdownStructure oNucleus_Task = null;
            System.Data.DataRow oDrRule = null;
            System.Data.DataRow[] tDr = null;
            // ForceFormat fills dateTime1 by reference. Every date conversion below reads
            // dateTime1 only when ForceFormat returned true, so a value that fails to parse leaves
            // the target column unset instead of reusing an earlier date.
            CDateTimeFormatter oCDateTimeFormater = new CDateTimeFormatter();
            string sDate = string.Empty;
            DateTime dateTime1 = DateTime.Now;
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRetCode;
            // Resets the form-level success counter and the task-id list, so values from an
            // earlier call cannot leak into this run's queries and filters.
            iHasSuccess = 0;
            sTaskIDsforUpdate = string.Empty;
            #region "RULE"
            string[] aSQLStatus = new string[1];
            DataSet oDsInterimRule = new DataSet();
            DataSet oDsTaskStatus = new DataSet();
            string[] aSQLs;
            DataRow oDrs1;
            int iMaxSLNo, iMIndex;
            // oDs11 is shared by both completion-percentage queries of the interim check, so each
            // query overwrites the result the previous one left for the same task.
            DataSet oDs11;
            DataTable oDtable1;
            string[] aSQLsqry;
            DataSet oDsInterimErroncheck;
            int iUpdateinterim;
            #endregion
            try
            {


                #region "SCHEMA"

                // oNucleus_Task is always null here, so a gateway object is created on each call,
                // with the form's shared oTools passed by reference.
                if ((oNucleus_Task == null))
                    oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref this.oTools);

                // Fills oDsBulkUpdate with the empty input tables (INPUT_MAIN, INPUT_RULE_CREATE,
                // INPUT_RULE_UPDATE, INPUT_RULE_SET_REMOVE, the access and resource tables and
                // INPUT_TASK_LINKED_WBS) that every later section looks up by name. A -1 return
                // code becomes an exception carrying sErr, so the catch returns -1 before anything
                // else is built.
                eRetCode = oNucleus_Task.GetSchemaBulkOperation(ref oDsBulkUpdate, ref sErr);

                if ((((int)(eRetCode) == -1)))
                    throw new System.Exception(sErr);

                #endregion

                #region "RULES"

                aSQLs = new string[2];
                // First result table of oDsAddRules: every existing rule of the tasks registered
                // in WBS_BULK_UPDATE_TASKIDS for the current login, limited to this WBS and order.
                // Columns are aliased (PLAN_DATE, COMP_DATE, PLAN_COMP_DATE, MANUAL_PLAN_STAGE) to
                // match the names used in oDtRuleofCreditDetails. The login is passed through
                // CompileSQL before it goes into the N'' literal, and each query string handed to
                // GetData keeps the leading "*," prefix.
                aSQLs[0] = string.Format(@"*,  SELECT DISTINCT 0 PLAN_ID, WD.TASK_ID,WFSD.STAGE_NAME,WFSD.SL_NO,
                                                        WFSD.RULE_DESCRIPTION  AS RULE_NAME,WFSD.FORECAST_FINISH_DATE AS PLAN_DATE,WFSD.ACT_FINISH_DATE 
                                                        AS COMP_DATE,COMPLETION_PERCENTAGE,
                                                        WFSD.EARLY_FINISH_DATE,WFSD.LATE_FINISH_DATE,
                                                        WFSD.APP_STAT_CODE,WFSD.LCS_CODE, WFSD.PLAN_FINISH_DATE AS PLAN_COMP_DATE,WD.TASK_REVNO,
                                                        WFSD.RULE_TYPE AS  MANUAL_PLAN_STAGE,ORDER_RULE.RULE_SET_ID,WFSD.RULE_ID, 
                                                        WFSD.WF_TEAM_ID,WFSD.USER_REV_NO_VALUE,WFSD.INTR_STAT_CODE AS INT_APPR_STATUS_CODE, ORS.RULE_SET_NAME,
                                                        ORS.RULE_SET_NAME+'-'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION,ORS.RULE_SET_ID
                                                        FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID
                                                        INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO
                                                        LEFT JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = WFSD.RULE_ID  
                                                        LEFT JOIN ORDER_RULE_SET_MSTR ORS ON WH.ORDER_ID= ORS.ORDER_ID AND ORDER_RULE.RULE_SET_ID= ORS.RULE_SET_ID                                                        
                                                         AND  WD.WBS_ID = {0}
                                                        INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID AND WBUTS.LOGIN_ID=N'{1}'
                                                        WHERE WH.ORDER_ID= {2}  ORDER BY ORDER_RULE.RULE_SET_ID,SL_NO ", this.WbsId, this.oTools.CompileSQL(this.sLoginId), this.iOrderId);

                // Second result table of oDsAddRules: order-level values per RULE_ID (forecast and
                // plan finish dates, rule percentage and customer percentage). The rule-creation
                // loop uses these as fallbacks when a sheet row leaves the matching field empty.
                aSQLs[1] = string.Format(@"*,SELECT RULE_ID,FORECAST_FINISH_DATE AS PLAN_DATE,PLAN_FINISH_DATE AS PLAN_COMP_DATE,COMPLETION_PERCENTAGE_RULE,COMPLETION_CUST_PERCENTAGE_RULE FROM ORDER_RULE ORR
                                INNER JOIN ORDER_RULE_SET_MSTR ORSD ON ORSD.RULE_SET_ID =ORR.RULE_SET_ID WHERE ORDER_ID=" + this.iOrderId);
                string sErr1 = string.Empty;

                // A negative return only throws when GetData also set an error text; a negative
                // return with an empty message lets the method continue with whatever oDsAddRules
                // holds.
                if (this.oTools.GetData(this.oTools.Native, aSQLs, ref oDsAddRules, ref sErr1) < 0)
                {
                    if (sErr1.Length > 0)
                        throw new System.Exception(sErr);
                }

                string[] Rule = new string[1];
                // Counts the type-1 rules already stored per selected task. Interim rules are
                // created with RULE_TYPE 1, and this count plus one becomes the serial number of a
                // new interim rule.
                Rule[0] = string.Format(@" *, select WD.Task_id,count(WFSD.RULE_ID) as cnt
                            FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID
                            INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO                                                                             
                                AND  WD.WBS_ID = {0}
                            INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID AND WBUTS.LOGIN_ID=N'{1}'
                            WHERE WH.ORDER_ID= {2} and WFSD.Rule_Type = 1 group by WD.TASK_ID", this.WbsId, this.oTools.CompileSQL(this.sLoginId), this.iOrderId);

                if (this.oTools.GetData(this.oTools.Native, Rule, ref oDsInterimRule, ref sErr1) < 0)
                {
                    if (sErr1.Length > 0)
                        throw new System.Exception(sErr);
                }

                #endregion

                // WBSTools is used here only to read the current date for the interim date check.
                oWBSTools = new WBSTools(ref oTools);

                // Joins the TASK_ID values of oDs into a comma list; for example, tasks 101, 102
                // and 107 give "101,102,107". The Field type must match the column type exactly,
                // Int32 for MS Project update imports and Double otherwise. An empty oDs table
                // gives an empty string, and that string is inserted as it stands into later
                // filters and IN lists.
                if (((eOperation == 2 || eOperation == 2) && (this.oImportFileType == ImportFileTypes.MsProject)))
                    sTaskIDsforUpdate = string.Join(",", (from r in oDs.Tables[0].AsEnumerable()
                                                          select r.Field<System.Int32>("TASK_ID")));
                else
                    sTaskIDsforUpdate = string.Join(",", (from r in oDs.Tables[0].AsEnumerable()
                                                          select r.Field<Double>("TASK_ID")));


                // Works on a copy of the task details so that rows flagged TO_DROP=1 can be
                // removed without touching the live table. The result loop at the end of this
                // method sets that flag on tasks whose bulk update failed.
                System.Data.DataSet oDsData = new System.Data.DataSet();
                sErr = string.Empty;
                oDsData.Tables.Add(this.oDtWBS_DETAILS.Copy());
                DataRow[] drTODropCheck = oDsData.Tables[0].Select("TO_DROP=1");
                if (drTODropCheck != null && drTODropCheck.Length > 0)
                {
                    for (int i = 0; i < drTODropCheck.Length; i++)
                    {
                        oDsData.Tables[0].Rows.Remove(drTODropCheck[i]);
                    }
                    // The form table is replaced only when at least one flagged row was removed;
                    // otherwise oDtWBS_DETAILS keeps its original instance.
                    this.oDtWBS_DETAILS = oDsData.Tables[0].Copy();
                }
                oDsData = null;

                if (this.oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
                {
                    DataTable dtaddTask = new DataTable();
                    // Restricts the details to the tasks being updated. ToTable then copies only
                    // the rows that pass the filter, and the filter stays set on the form table's
                    // DefaultView after this point.
                    this.oDtWBS_DETAILS.DefaultView.RowFilter = "TASK_ID IN (" + sTaskIDsforUpdate + ")";
                    odtTargetDesign= this.oDtWBS_DETAILS.DefaultView.ToTable();
                    // PROCESS_ID is the key column used by every bulk input table. Here it is
                    // added as an expression column that mirrors TASK_ID, so each details row
                    // carries the key without a copy loop.
                    if (!odtTargetDesign.Columns.Contains("PROCESS_ID"))
                        odtTargetDesign.Columns.Add("PROCESS_ID", System.Type.GetType("System.Int32"), "TASK_ID");
                    // Later edits go to dtaddTask, so the task-name and parent overrides do not
                    // change odtTargetDesign.
                    dtaddTask = odtTargetDesign.Copy();

                    // When task names are being updated, the imported sheet columns are renamed to
                    // TASK_ID and TASK_NAME so they can be used in Select filters. The renaming
                    // changes oDsExcel itself and happens once in practice, because after the
                    // first pass the "Task Identifier" column no longer exists.
                    if (this.bUpdateTaskName == true)
                    {
                        for (int i = 0; i < dtaddTask.Rows.Count; i++)
                        {
                            if (this.oDsExcel.Tables[0].Columns.Contains("Task Identifier"))
                            {
                                this.oDsExcel.Tables[0].Columns["Task Identifier"].ColumnName = "TASK_ID";

                                if (this.oDsExcel.Tables[0].Columns.Contains("TASK NAME:*"))
                                    this.oDsExcel.Tables[0].Columns["TASK NAME:*"].ColumnName = "TASK_NAME";

                                if (this.oDsExcel.Tables[0].Columns.Contains("TASK NAME"))
                                    this.oDsExcel.Tables[0].Columns["TASK NAME"].ColumnName = "TASK_NAME";
                            }

                            // The task id is taken from its string form, so a value such as 101
                            // read as Double becomes 101 here.
                            int iTaskId = System.Convert.ToInt32(dtaddTask.Rows[i]["TASK_ID"].ToString());
                            // Every sheet row with this task id is applied in turn, so when a task
                            // appears twice, the name from the last matching row is the one kept.
                            DataRow[] dr = oDsExcel.Tables[0].Select("TASK_ID=" + iTaskId + "");

                            foreach (DataRow drp in dr)
                            {
                                dtaddTask.Rows[i]["TASK_NAME"] = drp["TASK_NAME"].ToString();
                            }
                        }
                    }

                    for (int Count = 0; Count < dtaddTask.Rows.Count; Count++)
                    {
                        // Takes PARENT_ID from the imported rows of oDs when that column exists.
                        // An empty value leaves the details' own parent in place, and a task
                        // missing from oDs is left unchanged.
                        if (oDs.Tables[0].Columns.Contains("PARENT_ID"))
                        {
                            int iTaskId = System.Convert.ToInt32(dtaddTask.Rows[Count]["TASK_ID"].ToString());
                            DataRow[] dr1 = oDs.Tables[0].Select("TASK_ID='" + iTaskId + "'");

                            if (dr1 != null && dr1.Length > 0)
                            {
                                if (dr1[0]["PARENT_ID"].ToString() != "")
                                    dtaddTask.Rows[Count]["PARENT_ID"] = dr1[0]["PARENT_ID"].ToString();
                            }
                        }
                    }

                    // Removes columns from the copy before the merge, because DataTable.Merge with
                    // its default schema action would add any extra column to INPUT_MAIN.
                    if (dtaddTask.Columns.Contains("PLANNED_PERCENT"))
                        dtaddTask.Columns.Remove("PLANNED_PERCENT");


                    if (dtaddTask.Columns.Contains("CONTRIBUTION_TO_PROJECT"))
                        dtaddTask.Columns.Remove("CONTRIBUTION_TO_PROJECT");

                    // With package-based progress (iPackageBasedProgress equal to 1), the WBS code
                    // and progress-target columns are also left out of INPUT_MAIN.
                    if (this.iPackageBasedProgress == 1)
                    {
                        if (dtaddTask.Columns.Contains("PARENT_WBS_CODE"))
                            dtaddTask.Columns.Remove("PARENT_WBS_CODE");
                        if (dtaddTask.Columns.Contains("WBS_CODE"))
                            dtaddTask.Columns.Remove("WBS_CODE");
                        if (dtaddTask.Columns.Contains("PROGRESS_TOWARDS"))
                            dtaddTask.Columns.Remove("PROGRESS_TOWARDS");
                    }

                    if (sTaskIDsforUpdate.Length > 0)
                    {
                        try
                        {
                            // Clears the first schema table and accepts changes on both sides, so
                            // the merged detail rows enter INPUT_MAIN in the Unchanged state and
                            // no earlier rows remain.
                            oDsBulkUpdate.Tables[0].Clear();
                            oDsBulkUpdate.AcceptChanges();
                            dtaddTask.AcceptChanges();
                            // Any merge error is swallowed. If the merge adds nothing, INPUT_MAIN
                            // stays empty and the method later throws "Bulk update operation
                            // failed." and returns -1.
                            oDsBulkUpdate.Tables["INPUT_MAIN"].Merge(dtaddTask);
                        }
                        catch
                        {
                        }
                    }
                }

                #region "INTERIM PERCENTAGE"

                // The interim-percentage section checks each imported row's interim values against
                // the task's rules and either queues a new RULE_TYPE 1 rule in INPUT_RULE_CREATE
                // or records a reason in oDsInterimError.
                oDrs1 = null;
                iMaxSLNo = -1;
                iMIndex = -1;
                oDs11 = new System.Data.DataSet();
                oDtable1 = new System.Data.DataTable("MyTable");

                // Clearing empties the rows left by an earlier call while keeping the error table
                // and its columns, which the lookups in the result loop depend on.
                if (this.oDsInterimError != null)
                    this.oDsInterimError.Clear();

                aSQLsqry = new string[1];
                oDsInterimErroncheck = new System.Data.DataSet();
                iUpdateinterim = -1;

                if ((oDs != null) && (oDs.Tables.Count > 0) && (oDs.Tables[0].Rows.Count > 0))
                {
                    // Interim handling runs only when oDs carries both the Intermin_Percentage and
                    // Intermin_Date columns; otherwise no interim rule or interim error is
                    // produced.
                    if (oDs.Tables[0].Columns.Contains("Intermin_Percentage") && oDs.Tables[0].Columns.Contains("Intermin_Date"))
                    {
                        for (int iRow = 0; iRow < oDs.Tables[0].Rows.Count; iRow++)
                        {
                            DataRow drInterim = oDs.Tables[0].Rows[iRow];

                            iMIndex = System.Convert.ToInt32(drInterim["TASK_ID"].ToString());
                            // One query per imported row reads the task's IS_SUMMARY flag from the
                            // database.
                            aSQLsqry[0] = "*,SELECT IS_SUMMARY FROM WBS_DETAILS WHERE TASK_ID=" + iMIndex;

                            // A return below 1 throws, which ends the whole method in the catch
                            // with -1, not just this row.
                            if (this.oTools.GetData(this.oTools.Native, aSQLsqry, ref oDsInterimErroncheck, ref sErr) < 1)
                                throw new System.ApplicationException(sErr);

                            if ((oDsInterimErroncheck != null) && (oDsInterimErroncheck.Tables.Count > 0) && (oDsInterimErroncheck.Tables[0].Rows.Count > 0))
                            {
                                // When the query yields no row, iUpdateinterim keeps the value
                                // from the previous row, or -1 for the first row, which skips the
                                // interim check.
                                iUpdateinterim = System.Convert.ToInt32(oDsInterimErroncheck.Tables[0].Rows[0]["IS_SUMMARY"].ToString());
                            }

                            // Only non-summary tasks (IS_SUMMARY 0) whose percentage and date are
                            // both filled go through the check; rows with either value empty are
                            // passed over without an error entry.
                            if (iUpdateinterim == 0 && drInterim["Intermin_Percentage"].ToString() != "" && drInterim["Intermin_Date"].ToString() != "")
                            {
                                string[] sRuleQuery = new string[1];
                                int iWorkflowId = 0;
                                bool bActiveWorkflow = false;
                                double dInterimPercentage = 0;
                                double dRulePercentage = 0;
                                string sInterimDate;
                                string sCurrentDate;
                                bool bAddInterimRule = false;
                                DataRow drError = null;

                                // The TASK_ID and Error columns are added once per call. The table
                                // is attached to oDsInterimError only when that DataSet does not
                                // exist yet; otherwise the existing table 0 of oDsInterimError
                                // receives the error rows.
                                if (!oDtable1.Columns.Contains("TASK_ID") && !oDtable1.Columns.Contains("Error"))
                                {
                                    oDtable1.Columns.Add(new System.Data.DataColumn("TASK_ID", typeof(System.Int32)));
                                    oDtable1.Columns.Add(new System.Data.DataColumn("Error", typeof(System.String)));

                                    if (this.oDsInterimError == null)
                                    {
                                        this.oDsInterimError = new System.Data.DataSet();
                                        this.oDsInterimError.Tables.Add(oDtable1);
                                    }
                                }

                                // The percentage must parse as a number and the date as a
                                // DateTime; a failure throws and makes the method return -1.
                                dInterimPercentage = System.Convert.ToDouble(drInterim["Intermin_Percentage"].ToString());
                                // The interim date is reformatted with en-US month names, so the
                                // later Convert.ToDateTime comparison against the current date
                                // works on a form it can parse.
                                sInterimDate = System.Convert.ToDateTime(drInterim["Intermin_Date"].ToString()).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                                // The current date comes from WBSTools.GetDate and is compared
                                // with the interim date only after both pass through
                                // Convert.ToDateTime.
                                sCurrentDate = oWBSTools.GetDate();

                                // Rows are checked only when HasWorkFlow returns 1. Any other
                                // return value skips the row silently, while a successful call
                                // with no active workflow records an error.
                                if (this.HasWorkFlow(System.Convert.ToInt32(drInterim["TASK_ID"].ToString()), "TSK", ref bActiveWorkflow, ref iWorkflowId, ref sErr) == 1)
                                {
                                    if (bActiveWorkflow)
                                    {
                                        oDrs1 = null;
                                        iMaxSLNo = -1;

                                        // Finds the smallest non-zero COMPLETION_PERCENTAGE among
                                        // the task's rules that have no actual finish date yet,
                                        // and the interim value must stay below it. Example: for a
                                        // pending rule at 50, an interim of 50 is rejected with
                                        // 49.9 shown as the maximum, while 30 with a date not
                                        // later than today is accepted.
                                        sRuleQuery[0] = "*,   SELECT TOP 1 COMPLETION_PERCENTAGE \r\n                                                    FROM\t\tWBS_TASK_RULES \r\n                                                    WHERE\t\tTASK_ID=" + iMIndex
                                            + "\r\n\t\t                                                    AND ACT_FINISH_DATE IS NULL \r\n\t\t                                                    AND ISNULL(COMPLETION_PERCENTAGE,0)<>0 \r\n                                                    ORDER BY COMPLETION_PERCENTAGE ASC";

                                        if (this.oTools.GetData(this.oTools.Native, sRuleQuery, ref oDs11, ref sErr) < 1)
                                            throw new System.ApplicationException(sErr);

                                        if ((oDs11 != null) && (oDs11.Tables.Count > 0) && (oDs11.Tables[0].Rows.Count > 0))
                                        {
                                            dRulePercentage = System.Convert.ToDouble(oDs11.Tables[0].Rows[0]["COMPLETION_PERCENTAGE"].ToString());

                                            if (dInterimPercentage >= dRulePercentage)
                                            {
                                                drError = this.oDsInterimError.Tables[0].NewRow();
                                                drError["TASK_ID"] = drInterim["TASK_ID"];
                                                drError["Error"] = "The stage has attained maximum interim percentage. Maximum possible value is : " + (dRulePercentage - 0.1);
                                                this.oDsInterimError.Tables[0].Rows.Add(drError);
                                                this.oDsInterimError.AcceptChanges();
                                                bSuccessWithFailure = true;
                                            }
                                            else if (System.Convert.ToDateTime(sInterimDate) > System.Convert.ToDateTime(sCurrentDate))
                                            {
                                                // An interim date later than the current date is
                                                // rejected even when the percentage is valid; the
                                                // error text is fixed and names no value.
                                                drError = this.oDsInterimError.Tables[0].NewRow();
                                                drError["TASK_ID"] = drInterim["TASK_ID"];
                                                drError["Error"] = "Failed to update actual finish date of intermediate rule. Actual Finish date cannot be greater that the current date";
                                                this.oDsInterimError.Tables[0].Rows.Add(drError);
                                                this.oDsInterimError.AcceptChanges();
                                                bSuccessWithFailure = true;
                                            }
                                            else
                                            {
                                                // Only this flag, not the error branches, leads to a
                                                // new interim rule row further down.
                                                bAddInterimRule = true;
                                            }
                                        }
                                        else
                                        {
                                            // When no unfinished rule with a percentage exists,
                                            // the largest percentage among finished rules becomes
                                            // the lower bound. Example: a finished rule at 40
                                            // rejects an interim of 40 and shows 40.01 as the
                                            // minimum, while 45 passes on to the date check.
                                            sRuleQuery[0] = "*,   SELECT TOP 1 COMPLETION_PERCENTAGE \r\n                                                    FROM\t\tWBS_TASK_RULES \r\n                                                    WHERE\t\tTASK_ID=" + iMIndex
                                                + "\r\n\t\t                                                    AND ACT_FINISH_DATE IS NOT NULL \r\n\t\t                                                    AND ISNULL(COMPLETION_PERCENTAGE,0)<>0 \r\n                                                    ORDER BY COMPLETION_PERCENTAGE DESC";

                                            if (this.oTools.GetData(this.oTools.Native, sRuleQuery, ref oDs11, ref sErr) < 1)
                                                throw new System.ApplicationException(sErr);

                                            if ((oDs11 != null) && (oDs11.Tables.Count > 0) && (oDs11.Tables[0].Rows.Count > 0))
                                            {
                                                dRulePercentage = System.Convert.ToDouble(oDs11.Tables[0].Rows[0]["COMPLETION_PERCENTAGE"].ToString());

                                                // The comparison uses less-than-or-equal, so an
                                                // interim value equal to the finished percentage is
                                                // rejected.
                                                if (dInterimPercentage <= dRulePercentage)
                                                {
                                                    drError = this.oDsInterimError.Tables[0].NewRow();
                                                    drError["TASK_ID"] = drInterim["TASK_ID"];
                                                    drError["Error"] = "The interim percentage must be greater than the completed stage percentage. Minimum possible value is : " + (dRulePercentage + 0.01);
                                                    this.oDsInterimError.Tables[0].Rows.Add(drError);
                                                    this.oDsInterimError.AcceptChanges();
                                                }
                                                else if (System.Convert.ToDateTime(sInterimDate) > System.Convert.ToDateTime(sCurrentDate))
                                                {
                                                    drError = this.oDsInterimError.Tables[0].NewRow();
                                                    drError["TASK_ID"] = drInterim["TASK_ID"];
                                                    drError["Error"] = "Failed to update actual finish date of intermediate rule. Actual Finish date cannot be greater that the current date";
                                                    this.oDsInterimError.Tables[0].Rows.Add(drError);
                                                    this.oDsInterimError.AcceptChanges();
                                                    bSuccessWithFailure = true;
                                                }
                                                else
                                                {
                                                    bAddInterimRule = true;
                                                }
                                            }
                                            else
                                            {
                                                // When the task has no rule with a non-zero
                                                // percentage at all, the interim rule is queued
                                                // without a range check and without the date check.
                                                bAddInterimRule = true;
                                            }
                                        }

                                        if (bAddInterimRule)
                                        {
                                            // Looks up the type-1 rule count fetched earlier.
                                            // oDrs1 was reset for this task, so a task without a
                                            // count row keeps null and starts at 1.
                                            if (oDsInterimRule != null && oDsInterimRule.Tables.Count > 0 && oDsInterimRule.Tables[0].Select("TASK_ID = " + drInterim["TASK_ID"]).Length != 0 && oDsInterimRule.Tables[0].Rows.Count > 0)
                                                oDrs1 = oDsInterimRule.Tables[0].Select("TASK_ID = " + drInterim["TASK_ID"])[0];

                                            // RULE_ID 0 marks the interim rule as a new rule
                                            // without an existing identifier, and PROCESS_ID ties
                                            // it to the task's INPUT_MAIN row.
                                            oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].NewRow();
                                            oDrRule["PROCESS_ID"] = drInterim["TASK_ID"];
                                            oDrRule["RULE_ID"] = 0;

                                            // Example: a task with two stored type-1 rules gets
                                            // SL_NO 3 and the description "Intermediate Percentage
                                            // 3"; a task with none gets 1.
                                            if (oDrs1 != null)
                                                iMaxSLNo = System.Convert.ToInt32(oDrs1["cnt"].ToString()) + 1;
                                            else
                                                iMaxSLNo = 1;

                                            oDrRule["SL_NO"] = iMaxSLNo;
                                            oDrRule["RULE_TYPE"] = 1;
                                            oDrRule["RULE_DESCRIPTION"] = "Intermediate Percentage " + iMaxSLNo.ToString();

                                            if (drInterim["Intermin_Percentage"] != DBNull.Value)
                                            {
                                                oDrRule["COMPLETION_PERCENTAGE"] = drInterim["Intermin_Percentage"];
                                            }

                                            if (drInterim["Intermin_Date"] != DBNull.Value)
                                            {
                                                // The current time of day is added to the imported
                                                // date. For example, a date at midnight imported at
                                                // 14:30 becomes that date at 14:30 before being
                                                // formatted as dd-MMM-yyyy HH:mm.
                                                sDate = drInterim["Intermin_Date"].ToString();
                                                sDate = System.Convert.ToString(System.Convert.ToDateTime(sDate) + DateTime.Now.TimeOfDay);

                                                // If ForceFormat rejects the combined value,
                                                // ACT_FINISH_DATE stays unset and the rule is still
                                                // added.
                                                if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                                {
                                                    oDrRule["ACT_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                            }

                                            oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].Rows.Add(oDrRule);
                                        }
                                    }
                                    else
                                    {
                                        // A task whose workflow is not active gets an error row
                                        // and no interim rule.
                                        drError = this.oDsInterimError.Tables[0].NewRow();
                                        drError["TASK_ID"] = drInterim["TASK_ID"];
                                        drError["Error"] = "This operation can be performed only on task with active workflow.";
                                        this.oDsInterimError.Tables[0].Rows.Add(drError);
                                        this.oDsInterimError.AcceptChanges();
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                if (oDtRuleofCreditDetails != null && oDtRuleofCreditDetails.Rows.Count > 0)
                {
                    // The primary key is cleared first, because DataTable refuses to remove a
                    // column that is part of a primary key.
                    oDtRuleofCreditDetails.PrimaryKey = null;

                    if (oDtRuleofCreditDetails.Columns.Contains("PROJECT_ID"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("PROJECT_ID");
                    }

                    if (oDtRuleofCreditDetails.Columns.Contains("RULE_SET_NAME"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("RULE_SET_NAME");
                    }

                    if (oDtRuleofCreditDetails.Columns.Contains("RULE_SET_SL_NO"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("RULE_SET_SL_NO");
                    }
                    if (oDtRuleofCreditDetails.Columns.Contains("RuleSet Name"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("RuleSet Name");
                    }

                    // DESCRIPTION is removed before RULE_NAME is renamed to DESCRIPTION; the
                    // reverse order would raise a duplicate column name error. The finally block
                    // renames the column back to RULE_NAME.
                    if (oDtRuleofCreditDetails.Columns.Contains("DESCRIPTION"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("DESCRIPTION");
                    }
                    if (oDtRuleofCreditDetails.Columns.Contains("RULE_NAME"))
                    {
                        oDtRuleofCreditDetails.Columns["RULE_NAME"].ColumnName = "DESCRIPTION";
                    }

                    if (oDtRuleofCreditDetails.Columns.Contains("RULE_SET_DESCRIPTION"))
                    {
                        oDtRuleofCreditDetails.Columns.Remove("RULE_SET_DESCRIPTION");
                    }
                    // Rebuilds the rule table from a clone so that ROW_STATUS and SCHEDULE_CODE
                    // exist on every row, then imports each row into the new schema and replaces
                    // the form table with a copy.
                    DataTable dt11 = new DataTable();
                    dt11 = oDtRuleofCreditDetails.Clone();
                    if (dt11 != null)
                    {
                        if (!dt11.Columns.Contains("ROW_STATUS"))
                            dt11.Columns.Add("ROW_STATUS", System.Type.GetType("System.String"));
                        if (!dt11.Columns.Contains("SCHEDULE_CODE"))
                            dt11.Columns.Add("SCHEDULE_CODE", System.Type.GetType("System.String"));

                        for (int iDsRowCount = 0; iDsRowCount < oDtRuleofCreditDetails.Rows.Count; iDsRowCount++)
                        {
                            dt11.ImportRow(oDtRuleofCreditDetails.Rows[iDsRowCount]);
                        }

                        // The old instance is emptied before the field points at the copy.
                        oDtRuleofCreditDetails.Clear();
                        oDtRuleofCreditDetails = dt11.Copy();
                        if (oDtRuleofCreditDetails.Columns.Contains("LOGIN_ID"))
                            oDtRuleofCreditDetails.Columns.Remove("LOGIN_ID");
                    }


                    // LOGIN_ID was removed just above, so it is always re-added here with sLoginId
                    // as its default value.
                    if (!this.oDtRuleofCreditDetails.Columns.Contains("LOGIN_ID"))
                    {
                        dataColumn3 = new System.Data.DataColumn();
                        dataColumn3.ColumnName = "LOGIN_ID";
                        dataColumn3.DataType = typeof(System.String);
                        dataColumn3.DefaultValue = this.sLoginId;
                        this.oDtRuleofCreditDetails.Columns.Add(dataColumn3);
                        this.oDtRuleofCreditDetails.AcceptChanges();
                    }

                    System.Data.DataTable oDt1;
                    oDt1 = new System.Data.DataTable();
                    // Rows with ROW_STATUS 'A' become RULE_TYPE 0 rows in INPUT_RULE_CREATE. The
                    // filter is cleared right after ToTable, so the view does not keep filtering
                    // the form table.
                    oDtRuleofCreditDetails.DefaultView.RowFilter = "ROW_STATUS='A'";

                    oDt1 = oDtRuleofCreditDetails.DefaultView.ToTable();
                    oDtRuleofCreditDetails.DefaultView.RowFilter = "";
                    System.Data.DataRow[] drRuleDataCopy1 = null;
                    System.Data.DataRow[] drruleset;
                    System.Data.DataRow[] drRuleset = null;
                    int iTaskID1 = 0;
                    int iRule_setID = 0;
                    if ((((oDt1 != null)) && ((oDt1.Rows.Count > 0))))
                    {
                        for (int ioDtRow1 = 0; ioDtRow1 < oDt1.Rows.Count; ioDtRow1++)
                        {
                            // Order-level fallback row for this rule from the second query. It is
                            // empty when the rule does not belong to the order, and then every
                            // fallback below is skipped.
                            drruleset = oDsAddRules.Tables[1].Select("RULE_ID=" + System.Convert.ToInt32(oDt1.Rows[ioDtRow1]["RULE_ID"].ToString()));

                            if (oDsAddRules != null && oDsAddRules.Tables.Count > 0 && oDsAddRules.Tables[0].Rows.Count > 0)
                            {
                                // Takes the first existing non-manual rule (MANUAL_PLAN_STAGE 0)
                                // of the task to learn which rule set the task currently uses.
                                drRuleDataCopy1 = oDsAddRules.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDt1.Rows[ioDtRow1]["TASK_ID"].ToString()) + " AND MANUAL_PLAN_STAGE = 0");

                                if (drRuleDataCopy1 != null && drRuleDataCopy1.Length > 0)
                                {
                                    int.TryParse(drRuleDataCopy1[0]["TASK_ID"].ToString(), out iTaskID1);
                                    int.TryParse(drRuleDataCopy1[0]["RULE_SET_ID"].ToString(), out iRule_setID);

                                    drRuleset = oDtRuleofCreditDetails.Select("TASK_ID=" + iTaskID1 + "AND RULE_SET_ID=" + iRule_setID + " ");

                                    // When the sheet has no row for that task in that rule set,
                                    // the current set is queued in INPUT_RULE_SET_REMOVE. The
                                    // check runs once per 'A' row, so a task with several new rows
                                    // can queue the same removal more than once.
                                    if (drRuleset == null || drRuleset.Length == 0)
                                    {
                                        oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].NewRow();
                                        oDrRule["PROCESS_ID"] = drRuleDataCopy1[0]["TASK_ID"];
                                        oDrRule["RULE_SET_ID"] = drRuleDataCopy1[0]["RULE_SET_ID"];
                                        oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].Rows.Add(oDrRule);
                                    }
                                }
                            }

                            // Any error while filling one create row, such as a missing column,
                            // skips that row silently and moves on to the next one.
                            try
                            {
                                oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].NewRow();
                                oDrRule["PROCESS_ID"] = oDt1.Rows[ioDtRow1]["TASK_ID"];
                                oDrRule["RULE_ID"] = oDt1.Rows[ioDtRow1]["RULE_ID"];
                                oDrRule["SL_NO"] = oDt1.Rows[ioDtRow1]["SL_NO"];

                                oDrRule["RULE_TYPE"] = 0;
                                oDrRule["RULE_DESCRIPTION"] = oDt1.Rows[ioDtRow1]["DESCRIPTION"];

                                // The sheet's percentage wins. The order-level
                                // COMPLETION_PERCENTAGE_RULE is used only when the sheet value is
                                // DBNull and the fallback row has that column filled.
                                if (oDt1.Rows[ioDtRow1]["COMPLETION_PERCENTAGE"] != DBNull.Value)
                                {
                                    oDrRule["COMPLETION_PERCENTAGE"] = oDt1.Rows[ioDtRow1]["COMPLETION_PERCENTAGE"];
                                }
                                else if (drruleset != null && drruleset.Length != 0 && drruleset[0].Table.Columns.Contains("COMPLETION_PERCENTAGE_RULE") && drruleset[0]["COMPLETION_PERCENTAGE_RULE"] != DBNull.Value)
                                {
                                    oDrRule["COMPLETION_PERCENTAGE"] = drruleset[0]["COMPLETION_PERCENTAGE_RULE"];
                                }

                                // Forecast date: the sheet's PLAN_DATE when present, otherwise the
                                // order-level PLAN_DATE, in both cases normalised by ForceFormat
                                // to dd-MMM-yyyy HH:mm with en-US month names.
                                if (oDt1.Rows[ioDtRow1]["PLAN_DATE"] == DBNull.Value)
                                {
                                    if (drruleset.Length != 0 && (drruleset[0]["PLAN_DATE"] != DBNull.Value))
                                    {
                                        sDate = drruleset[0]["PLAN_DATE"].ToString();
                                        if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                        {
                                            oDrRule["FORECAST_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                                else
                                {
                                    if (oDt1.Rows[ioDtRow1]["PLAN_DATE"] != DBNull.Value)
                                    {
                                        sDate = oDt1.Rows[ioDtRow1]["PLAN_DATE"].ToString();
                                        if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                        {
                                            oDrRule["FORECAST_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }

                                // Plan finish date follows the same rule as the forecast date,
                                // taking the order-level PLAN_COMP_DATE when the sheet leaves it
                                // empty.
                                if (oDt1.Rows[ioDtRow1]["PLAN_COMP_DATE"] != DBNull.Value)
                                {
                                    sDate = oDt1.Rows[ioDtRow1]["PLAN_COMP_DATE"].ToString();

                                    if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                    {
                                        oDrRule["PLAN_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                                else
                                {
                                    if (drruleset.Length != 0 && (drruleset[0]["PLAN_COMP_DATE"] != DBNull.Value))
                                    {
                                        sDate = drruleset[0]["PLAN_COMP_DATE"].ToString();
                                        if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                        {
                                            oDrRule["PLAN_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }

                                // The actual finish date has no order-level fallback; it is set
                                // only from the sheet's COMP_DATE.
                                if (oDt1.Rows[ioDtRow1]["COMP_DATE"] != DBNull.Value)
                                {
                                    sDate = oDt1.Rows[ioDtRow1]["COMP_DATE"].ToString();
                                    if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                    {
                                        oDrRule["ACT_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }

                                // The customer planned value comes only from the order-level rule,
                                // never from the sheet.
                                if (drruleset != null && drruleset.Length != 0 && drruleset[0].Table.Columns.Contains("COMPLETION_CUST_PERCENTAGE_RULE") && drruleset[0]["COMPLETION_CUST_PERCENTAGE_RULE"] != DBNull.Value)
                                {
                                    oDrRule["CUST_PLANNED_VALUE"] =drruleset[0]["COMPLETION_CUST_PERCENTAGE_RULE"];
                                }

                                // SCHEDULE_CODE always exists here, because the rebuilt table
                                // added it, but it may be DBNull.
                                oDrRule["SCHEDULE_CODE"] = oDt1.Rows[ioDtRow1]["SCHEDULE_CODE"];

                                oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].Rows.Add(oDrRule);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Rows with ROW_STATUS 'O' become INPUT_RULE_UPDATE rows, one per sheet row,
                    // keyed by task through PROCESS_ID.
                    oDtRuleofCreditDetails.DefaultView.RowFilter = "ROW_STATUS='O'";
                    oDt1 = oDtRuleofCreditDetails.DefaultView.ToTable();
                    oDtRuleofCreditDetails.DefaultView.RowFilter = "";

                    if ((((oDt1 != null)) && ((oDt1.Rows.Count > 0))))
                    {
                        for (int iUpdRow = 0; iUpdRow < oDt1.Rows.Count; iUpdRow++)
                        {
                            DataRow drUpd = oDt1.Rows[iUpdRow];

                            // Identifier, serial number and description are copied only when
                            // non-empty; otherwise those columns keep their schema defaults.
                            oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_UPDATE"].NewRow();
                            oDrRule["PROCESS_ID"] = drUpd["TASK_ID"];

                            if (drUpd["RULE_ID"].ToString().Length > 0)
                                oDrRule["RULE_ID"] = drUpd["RULE_ID"];

                            if (drUpd["SL_NO"].ToString().Length > 0)
                                oDrRule["SL_NO"] = drUpd["SL_NO"];

                            if (drUpd["DESCRIPTION"].ToString().Length > 0)
                                oDrRule["RULE_DESCRIPTION"] = drUpd["DESCRIPTION"];

                            // DBNull turns into an empty string through ToString, so the else
                            // branch covers both DBNull and empty text.
                            if (drUpd["COMPLETION_PERCENTAGE"].ToString().Length > 0)
                                oDrRule["COMPLETION_PERCENTAGE"] = drUpd["COMPLETION_PERCENTAGE"];
                            else if (drUpd["COMPLETION_PERCENTAGE"] == DBNull.Value || drUpd["COMPLETION_PERCENTAGE"].ToString().Trim().Equals(string.Empty))
                            {
                                // For an empty value, the checkbox chooses what is sent: an empty
                                // string when all sheet data is accepted, DBNull otherwise. The
                                // same choice is made for each date column below.
                                if (this.chkAcceptalldatefromExcel.Checked)
                                    oDrRule["COMPLETION_PERCENTAGE"] = string.Empty;
                                else
                                    oDrRule["COMPLETION_PERCENTAGE"] = DBNull.Value;
                            }

                            // An empty earned value is sent as 0 when the checkbox is ticked and
                            // as DBNull otherwise.
                            if (drUpd["EARNED_VALUE"].ToString().Length > 0)
                                oDrRule["EARNED_VALUE"] = drUpd["EARNED_VALUE"];
                            else if (drUpd["COMPLETION_PERCENTAGE"] == DBNull.Value || drUpd["EARNED_VALUE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (this.chkAcceptalldatefromExcel.Checked)
                                    oDrRule["EARNED_VALUE"] = 0;
                                else
                                    oDrRule["EARNED_VALUE"] = DBNull.Value;
                            }

                            // Date columns follow one pattern: an empty value follows the checkbox
                            // choice, and a filled value is set only when ForceFormat accepts it,
                            // in dd-MMM-yyyy HH:mm form.
                            if (drUpd["PLAN_DATE"] == DBNull.Value || drUpd["PLAN_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (this.chkAcceptalldatefromExcel.Checked)
                                    oDrRule["FORECAST_FINISH_DATE"] = string.Empty;
                                else
                                    oDrRule["FORECAST_FINISH_DATE"] = DBNull.Value;
                            }
                            else if (drUpd["PLAN_DATE"].ToString().Length > 0)
                            {
                                sDate = drUpd["PLAN_DATE"].ToString();
                                if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                {
                                    oDrRule["FORECAST_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                            else
                                oDrRule["FORECAST_FINISH_DATE"] = DBNull.Value;

                            if (drUpd["PLAN_COMP_DATE"] == DBNull.Value || drUpd["PLAN_COMP_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (this.chkAcceptalldatefromExcel.Checked)
                                    oDrRule["PLAN_FINISH_DATE"] = string.Empty;
                                else
                                    oDrRule["PLAN_FINISH_DATE"] = DBNull.Value;
                            }
                            else if (drUpd["PLAN_COMP_DATE"].ToString().Length > 0)
                            {
                                sDate = drUpd["PLAN_COMP_DATE"].ToString();
                                if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                {
                                    oDrRule["PLAN_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                            else
                                oDrRule["PLAN_FINISH_DATE"] = DBNull.Value;

                            if (drUpd["COMP_DATE"] == DBNull.Value || drUpd["COMP_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (this.chkAcceptalldatefromExcel.Checked)
                                    oDrRule["ACT_FINISH_DATE"] = string.Empty;
                                else
                                    oDrRule["ACT_FINISH_DATE"] = DBNull.Value;
                            }
                            else if (drUpd["COMP_DATE"].ToString().Length > 0)
                            {
                                sDate = drUpd["COMP_DATE"].ToString();
                                if (oCDateTimeFormater.ForceFormat(sDate, ref dateTime1, ref sErr))
                                {
                                    oDrRule["ACT_FINISH_DATE"] = dateTime1.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                            else
                                oDrRule["ACT_FINISH_DATE"] = DBNull.Value;

                            if (drUpd["SCHEDULE_CODE"].ToString().Length > 0)
                                oDrRule["SCHEDULE_CODE"] = drUpd["SCHEDULE_CODE"];
                            else
                                oDrRule["SCHEDULE_CODE"] = string.Empty;

                            oDsBulkUpdate.Tables["INPUT_RULE_UPDATE"].Rows.Add(oDrRule);

                            // A filled earned value also queues a RULE_TYPE 1 create row linked to
                            // the updated rule through PARENT_RULE_ID. It takes the same SL_NO,
                            // and its dates are copied as raw sheet values, not reformatted.
                            if (drUpd["EARNED_VALUE"].ToString().Length > 0)
                            {
                                oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].NewRow();

                                if (drUpd["TASK_ID"].ToString().Length > 0)
                                    oDrRule["PROCESS_ID"] = drUpd["TASK_ID"];
                                if (drUpd["RULE_ID"].ToString().Length > 0)
                                    oDrRule["PARENT_RULE_ID"] = drUpd["RULE_ID"];

                                oDrRule["RULE_TYPE"] = 1;

                                if (drUpd["SL_NO"].ToString().Length > 0)
                                    oDrRule["SL_NO"] = drUpd["SL_NO"];
                                if (drUpd["COMP_DATE"].ToString().Length > 0)
                                    oDrRule["ACT_FINISH_DATE"] = drUpd["COMP_DATE"];
                                if (drUpd["PLAN_COMP_DATE"].ToString().Length > 0)
                                    oDrRule["PLAN_FINISH_DATE"] = drUpd["PLAN_COMP_DATE"];
                                if (drUpd["PLAN_DATE"].ToString().Length > 0)
                                    oDrRule["FORECAST_FINISH_DATE"] = drUpd["PLAN_DATE"];

                                oDrRule["EARNED_VALUE"] = drUpd["EARNED_VALUE"];
                                oDsBulkUpdate.Tables["INPUT_RULE_CREATE"].Rows.Add(oDrRule);
                            }
                        }
                    }
                }

                // With the checkbox ticked, rule sets are removed for tasks that the sheet leaves
                // without any rules, and every entry of oDtRemove_Rule_Set_info is queued for
                // removal as well.
                if (this.chkAcceptalldatefromExcel.Checked)
                {
                    DataTable dtMaintask = new DataTable();

                    if ((((oDsAddRules != null)) && ((oDsAddRules.Tables.Count > 0)) && ((oDsAddRules.Tables[0].Rows.Count > 0))))
                    {
                        // Distinct TASK_ID and RULE_SET_ID pairs of the existing rules, so each
                        // task's set is checked once.
                        dtMaintask = new DataView(oDsAddRules.Tables[0]).ToTable(true, "TASK_ID,RULE_SET_ID".Split(',').ToArray());

                        if (((dtMaintask != null) && (dtMaintask.Rows.Count > 0) && (oDtRuleofCreditDetails != null)))
                        {
                            for (int Count = 0; Count < dtMaintask.Rows.Count; Count++)
                            {
                                if (dtMaintask.Rows[Count]["RULE_SET_ID"].ToString().Length > 0)
                                {
                                    if ((oDtRuleofCreditDetails != null) && (oDtRuleofCreditDetails.Rows.Count > 0))
                                    {
                                        // A task with no row at all in oDtRuleofCreditDetails has
                                        // its rule set queued for removal. When that table is
                                        // empty, the check is skipped and nothing is removed here.
                                        tDr = oDtRuleofCreditDetails.Select("TASK_ID=" + System.Convert.ToInt32(dtMaintask.Rows[Count]["TASK_ID"].ToString()) + "");

                                        if (tDr == null || tDr.Length == 0)
                                        {
                                            oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].NewRow();
                                            oDrRule["PROCESS_ID"] = dtMaintask.Rows[Count]["TASK_ID"];
                                            oDrRule["RULE_SET_ID"] = dtMaintask.Rows[Count]["RULE_SET_ID"];
                                            oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].Rows.Add(oDrRule);
                                        }
                                    }
                                }


                            }

                        }
                    }

                    // Explicit removals are added as they stand, without checking for a removal of
                    // the same set already queued above.
                    if ((oDtRemove_Rule_Set_info != null && oDtRemove_Rule_Set_info.Rows.Count > 0))
                    {
                        for (int Count = 0; Count < oDtRemove_Rule_Set_info.Rows.Count; Count++)
                        {
                            oDrRule = oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].NewRow();
                            oDrRule["PROCESS_ID"] = oDtRemove_Rule_Set_info.Rows[Count]["TASK_ID"];
                            oDrRule["RULE_SET_ID"] = oDtRemove_Rule_Set_info.Rows[Count]["RULE_SET_ID"];
                            oDsBulkUpdate.Tables["INPUT_RULE_SET_REMOVE"].Rows.Add(oDrRule);
                        }
                    }
                }

                #region "GET STATUS OPTION BY STATUS CODE"

                // Reads each selected task's STATUS. The access and resource sections below use it
                // to limit changes to tasks with STATUS 0.
                aSQLStatus[0] = "*,SELECT STATUS,TASK_ID FROM WBS_DETAILS \r\n                                 WHERE TASK_ID IN(" + sTaskIDsforUpdate + ")";

                // iRetVal is overwritten here and by the later queries; the method's return value
                // does not come from it.
                iRetVal = oTools.GetData(oTools.Native, aSQLStatus, ref oDsTaskStatus, ref sErr);

                #endregion

                #region "ACCESS & RESOURCES"

                DataRow oDAccess = null;
                DataRow[] tDr2 = null;

                // Access is replaced as a whole: every current login of the selected tasks is
                // queued for removal, then every sheet row is queued for creation.
                if ((((oDtWBS_TASK_ACCESS_RES != null)) && ((oDtWBS_TASK_ACCESS_RES.Rows.Count > 0))))
                {
                    sDeleteCustomVal = new string[1];
                    oDsAccess = new System.Data.DataSet();
                    sDeleteCustomVal[0] = "*,SELECT WTU.TASK_ID,WTU.LOGIN_NAME FROM WBS_BULK_UPDATE_TASKIDS WBUT \r\n                                 INNER JOIN WBS_TASK_USERS WTU ON WBUT.TASK_ID = WTU.TASK_ID \r\n                                 WHERE WBUT.TASK_ID IN(" + sTaskIDsforUpdate + ") AND WBUT.LOGIN_ID = N'" + oTools.CompileSQL(this.sLoginId) + "'";

                    iRetVal = this.oTools.GetData(this.oTools.Native, sDeleteCustomVal, ref oDsAccess, ref sErr);

                    if ((oDsAccess != null) && (oDsAccess.Tables.Count > 0) && (oDsAccess.Tables[0].Rows.Count > 0))
                    {
                        for (int Count = 0; Count < oDsAccess.Tables[0].Rows.Count; Count++)
                        {
                            // When the status query returned rows, removals are queued only for
                            // tasks with STATUS 0. When it returned nothing, every current login
                            // is queued.
                            if (oDsTaskStatus != null && oDsTaskStatus.Tables.Count > 0 && oDsTaskStatus.Tables[0].Rows.Count > 0)
                            {
                                if (oDsTaskStatus.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDsAccess.Tables[0].Rows[Count]["TASK_ID"].ToString()) + " AND STATUS = " + 0 + "").Length != 0)
                                {
                                        oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                        oDAccess["PROCESS_ID"] = oDsAccess.Tables[0].Rows[Count]["TASK_ID"];
                                        oDAccess["LOGIN_NAME"] = oDsAccess.Tables[0].Rows[Count]["LOGIN_NAME"];
                                        oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oDAccess);
                                }
                            }
                            else
                            {
                                oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                oDAccess["PROCESS_ID"] = oDsAccess.Tables[0].Rows[Count]["TASK_ID"];
                                oDAccess["LOGIN_NAME"] = oDsAccess.Tables[0].Rows[Count]["LOGIN_NAME"];
                                oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oDAccess);
                            }
                        }
                    }



                    for (int Count = 0; Count < oDtWBS_TASK_ACCESS_RES.Rows.Count; Count++)
                    {
                        // Skips a task and login pair that already appears in
                        // INPUT_TASK_RESOURCES_CREATE. That table is still empty at this point, so
                        // in practice every pair goes on.
                        tDr2 = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].Select("PROCESS_ID=" + System.Convert.ToInt32(oDtWBS_TASK_ACCESS_RES.Rows[Count]["TASK_ID"].ToString()) +
                            "AND LOGIN_NAME='" + oDtWBS_TASK_ACCESS_RES.Rows[Count]["LOGIN_NAME"].ToString() + "'");

                        if (tDr2 == null || tDr2.Length == 0)
                        {
                            if (oDsTaskStatus != null && oDsTaskStatus.Tables.Count > 0 && oDsTaskStatus.Tables[0].Rows.Count > 0)
                            {
                                // For creation, the task only needs to appear in the status
                                // result; STATUS is not compared here.
                                if (oDsTaskStatus.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDtWBS_TASK_ACCESS_RES.Rows[Count]["TASK_ID"].ToString()) + "").Length != 0)
                                {
                                    oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].NewRow();
                                    oDAccess["PROCESS_ID"] = oDtWBS_TASK_ACCESS_RES.Rows[Count]["TASK_ID"];
                                    oDAccess["LOGIN_NAME"] = oDtWBS_TASK_ACCESS_RES.Rows[Count]["LOGIN_NAME"];
                                    oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].Rows.Add(oDAccess);
                                }
                            }
                            else
                            {
                                oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].NewRow();
                                oDAccess["PROCESS_ID"] = oDtWBS_TASK_ACCESS_RES.Rows[Count]["TASK_ID"];
                                oDAccess["LOGIN_NAME"] = oDtWBS_TASK_ACCESS_RES.Rows[Count]["LOGIN_NAME"];
                                oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].Rows.Add(oDAccess);
                            }
                        }
                    }
                }

                // Explicit access removals are added only when the same task and login pair is not
                // already queued by the replacement step above.
                if ((((oDtRemove_Task_Access_Resourse != null)) && ((oDtRemove_Task_Access_Resourse.Rows.Count > 0))))
                {
                    DataRow oDAccess2;

                    for (int Count = 0; Count < oDtRemove_Task_Access_Resourse.Rows.Count; Count++)
                    {
                        // The login name goes through oTools.CompileSQL before being placed inside
                        // the quoted Select filter.
                        if (oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Select("PROCESS_ID = " + System.Convert.ToInt32(oDtRemove_Task_Access_Resourse.Rows[Count]["TASK_ID"].ToString()) +
                            "AND LOGIN_NAME = '" + oTools.CompileSQL(oDtRemove_Task_Access_Resourse.Rows[Count]["LOGIN_NAME"].ToString()) + "'").Length == 0)
                        {

                            // The STATUS 0 rule applies again when status rows exist; otherwise
                            // the removal is queued without it.
                            if (oDsTaskStatus != null && oDsTaskStatus.Tables.Count > 0 && oDsTaskStatus.Tables[0].Rows.Count > 0)
                            {
                                if (oDsTaskStatus.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDtRemove_Task_Access_Resourse.Rows[Count]["TASK_ID"].ToString()) + " AND STATUS = " + 0 + "").Length != 0)
                                {
                                    oDAccess2 = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                    oDAccess2["PROCESS_ID"] = oDtRemove_Task_Access_Resourse.Rows[Count]["TASK_ID"];
                                    oDAccess2["LOGIN_NAME"] = oDtRemove_Task_Access_Resourse.Rows[Count]["LOGIN_NAME"];
                                    oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oDAccess2);
                                }
                            }
                            else
                            {
                                oDAccess2 = oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                oDAccess2["PROCESS_ID"] = oDtRemove_Task_Access_Resourse.Rows[Count]["TASK_ID"];
                                oDAccess2["LOGIN_NAME"] = oDtRemove_Task_Access_Resourse.Rows[Count]["LOGIN_NAME"];
                                oDsBulkUpdate.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oDAccess2);
                            }

                        }
                    }
                }
                #endregion

                #region "RESOURCES"

                // Resources follow the same replace pattern as access, using
                // WBS_TASK_RESOURCE_DUR: current entries are queued for removal, then sheet
                // entries for creation.
                if ((((this.oDtWBS_TASK_RESOURCE_DUR != null)) && ((oDtWBS_TASK_RESOURCE_DUR.Rows.Count > 0))))
                {
                    sDeleteCustomVal = new string[1];
                    oDsAccess = new System.Data.DataSet();
                    sDeleteCustomVal[0] = "*,SELECT WTU.TASK_ID,WTU.LOGIN_NAME FROM WBS_BULK_UPDATE_TASKIDS WBUT \r\n                                 INNER JOIN WBS_TASK_RESOURCE_DUR WTU ON WBUT.TASK_ID = WTU.TASK_ID \r\n                                 WHERE WBUT.TASK_ID IN(" + sTaskIDsforUpdate + ") AND WBUT.LOGIN_ID = N'" + oTools.CompileSQL(this.sLoginId) + "'";

                    iRetVal = this.oTools.GetData(this.oTools.Native, sDeleteCustomVal, ref oDsAccess, ref sErr);

                    if ((oDsAccess != null) && (oDsAccess.Tables.Count > 0) && (oDsAccess.Tables[0].Rows.Count > 0))
                    {
                        for (int Count = 0; Count < oDsAccess.Tables[0].Rows.Count; Count++)
                        {
                            if (oDsTaskStatus != null && oDsTaskStatus.Tables.Count > 0 && oDsTaskStatus.Tables[0].Rows.Count > 0)
                            {
                                if (oDsTaskStatus.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDsAccess.Tables[0].Rows[Count]["TASK_ID"].ToString()) + " AND STATUS = " + 0 + "").Length != 0)
                                {
                                    oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_REMOVE"].NewRow();
                                    oDAccess["PROCESS_ID"] = oDsAccess.Tables[0].Rows[Count]["TASK_ID"];
                                    oDAccess["LOGIN_NAME"] = oDsAccess.Tables[0].Rows[Count]["LOGIN_NAME"];
                                    oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_REMOVE"].Rows.Add(oDAccess);
                                }
                            }
                            else
                            {
                                oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_REMOVE"].NewRow();
                                oDAccess["PROCESS_ID"] = oDsAccess.Tables[0].Rows[Count]["TASK_ID"];
                                oDAccess["LOGIN_NAME"] = oDsAccess.Tables[0].Rows[Count]["LOGIN_NAME"];
                                oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_REMOVE"].Rows.Add(oDAccess);
                            }
                        }
                    }

                    // Unlike access, resource creation requires STATUS 0 whenever status rows
                    // exist, and duplicates are checked in the same create table it fills.
                    for (int Count = 0; Count < oDtWBS_TASK_RESOURCE_DUR.Rows.Count; Count++)
                    {
                        tDr2 = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].Select("PROCESS_ID=" + System.Convert.ToInt32(oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["TASK_ID"].ToString()) +
                            "AND LOGIN_NAME='" + oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["LOGIN_NAME"].ToString() + "'");
                        if (tDr2 == null || tDr2.Length == 0)
                        {
                            if (oDsTaskStatus != null && oDsTaskStatus.Tables.Count > 0 && oDsTaskStatus.Tables[0].Rows.Count > 0)
                            {
                                if (oDsTaskStatus.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["TASK_ID"].ToString()) + " AND STATUS = " + 0 + "").Length != 0)
                                {
                                    oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                    oDAccess["PROCESS_ID"] = oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["TASK_ID"];
                                    oDAccess["LOGIN_NAME"] = oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["LOGIN_NAME"];
                                    oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(oDAccess);
                                }
                            }
                            else
                            {
                                oDAccess = oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                oDAccess["PROCESS_ID"] = oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["TASK_ID"];
                                oDAccess["LOGIN_NAME"] = oDtWBS_TASK_RESOURCE_DUR.Rows[Count]["LOGIN_NAME"];
                                oDsBulkUpdate.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(oDAccess);
                            }
                        }
                    }
                }
                #endregion


                if ((((oDtTASK_LINKED_WBS != null)) && ((oDtTASK_LINKED_WBS.Rows.Count > 0))))
                {
                    int iMoveNode;

                    DataRow dr33 = null;
                    DataRow dr = null;
                    string[] arr_prelink;
                    string[] str_preduration;

                    DataRow[] drows;
                    int curProId = 0;

                    // Each task in the link table gets CAN_UPDATE_PRED_DETAILS set to 1 on its
                    // INPUT_MAIN row, even when its predecessor fields are empty. A task without
                    // an INPUT_MAIN row is skipped for this flag.
                    for (int Count = 0; Count < oDtTASK_LINKED_WBS.Rows.Count; Count++)
                    {
                        Int32.TryParse(oDtTASK_LINKED_WBS.Rows[Count]["TASK_ID"].ToString(), out curProId);

                        drows = oDsBulkUpdate.Tables["INPUT_MAIN"].Select("TASK_ID=" + curProId + "");
                        if (drows != null && drows.Length > 0)
                        {
                            drows[0]["CAN_UPDATE_PRED_DETAILS"] = 1;
                        }

                        dr33 = oDtTASK_LINKED_WBS.Rows[Count];

                        // Link rows are produced only when both the predecessor list and the
                        // detail list are non-empty.
                        if (dr33["PRE_TASKS"].ToString() != "" && dr33["PRED_DETAILS"].ToString() != "")
                        {
                            // IndexOf returns -1 when there is no comma, and 0 when the text
                            // starts with one; both cases take the single-link branch with the
                            // whole strings.
                            iMoveNode = dr33["PRE_TASKS"].ToString().IndexOf(",");

                            if ((!(iMoveNode < 1)))
                            {
                                arr_prelink = dr33["PRE_TASKS"].ToString().Split(',');
                                // Predecessors and details are paired by position. Example:
                                // PRE_TASKS "12,15" with PRED_DETAILS "FS,SS2" gives two rows,
                                // task 12 with type FS and lag empty, and task 15 with type SS and
                                // lag 2.
                                str_preduration = dr33["PRED_DETAILS"].ToString().Split(',');

                                for (int i = 0; (i <= (arr_prelink.Length - 1)); i++)
                                {
                                    dr = oDsBulkUpdate.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                                    dr["PROCESS_ID"] = dr33["TASK_ID"];

                                    if (oDtTASK_LINKED_WBS.Columns.Contains("WBS_ID"))
                                        dr["WBS_ID"] = dr33["WBS_ID"];

                                    dr["TASK_ID"] = dr33["TASK_ID"];
                                    dr["PRE_TASK_ID"] = arr_prelink[i];
                                    dr["TASK_REVNO"] = dr33["TASK_REVNO"];
                                    dr["CREATED_BY"] = dr33["CREATED_BY"];
                                    dr["CREATED_ON"] = dr33["CREATED_ON"];


                                    try
                                    {
                                        // The leading letters become TYPE and the rest becomes
                                        // LAG. If the detail list is shorter than the predecessor
                                        // list, the index error is caught and TYPE stays empty.
                                        System.Text.RegularExpressions.Match matchTypeLag = new Regex(@"^[a-zA-Z]+").Match(str_preduration[i]);
                                        dr["TYPE"] = matchTypeLag.Value;
                                        dr["LAG"] = (str_preduration[i].ToString().Substring(matchTypeLag.Length));
                                    }
                                    catch
                                    {
                                    }

                                    // An empty TYPE, from a detail with no letters such as "3" or
                                    // from a missing detail, defaults to "FS".
                                    if (dr["TYPE"].ToString() == string.Empty)
                                    {
                                        dr["TYPE"] = "FS";
                                    }

                                    oDsBulkUpdate.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(dr);
                                }
                            }
                            else
                            {
                                // A single predecessor takes the whole PRE_TASKS and PRED_DETAILS
                                // values. Because the regex match is anchored at the start, the
                                // Substring always stays in range here.
                                dr = oDsBulkUpdate.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                                dr["PROCESS_ID"] = dr33["TASK_ID"];

                                if (oDtTASK_LINKED_WBS.Columns.Contains("WBS_ID"))
                                    dr["WBS_ID"] = dr33["WBS_ID"];

                                dr["TASK_ID"] = dr33["TASK_ID"];
                                dr["PRE_TASK_ID"] = dr33["PRE_TASKS"];
                                dr["TASK_REVNO"] = dr33["TASK_REVNO"];
                                dr["CREATED_BY"] = dr33["CREATED_BY"];
                                dr["CREATED_ON"] = dr33["CREATED_ON"];

                                System.Text.RegularExpressions.Match matchTypeLag = new Regex(@"^[a-zA-Z]+").Match(dr33["PRED_DETAILS"].ToString());
                                dr["TYPE"] = matchTypeLag.Value;
                                dr["LAG"] = (dr33["PRED_DETAILS"].ToString().Substring(matchTypeLag.Length));

                                if (dr["TYPE"].ToString() == string.Empty)
                                {
                                    dr["TYPE"] = "FS";
                                }

                                oDsBulkUpdate.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(dr);
                            }
                        }
                    }
                }

                // Adds workflow resources for the updated tasks into oDsBulkUpdate before the bulk
                // call, using oDsTaskUpdate table 0 and the filtered details.
                iMoveTask = this.AddWorkflowResourceToTask(oDsTaskUpdate.Tables[0], oDtWBS_DETAILS, iOrderId, ref oDsBulkUpdate, ref sErr);

                // The bulk call runs only when INPUT_MAIN has rows; an empty INPUT_MAIN throws,
                // and the method returns -1.
                if (((oDsBulkUpdate != null) && (oDsBulkUpdate.Tables.Count > 0) && (oDsBulkUpdate.Tables["INPUT_MAIN"].Rows.Count > 0)))
                {
                    // Cancelling the wizard page is turned off before the bulk call starts.
                    this.wpComplition.AllowCancel = false;

                    // Custom property rows are added to the bulk set only when oDsCustProperty has
                    // rows in its first table.
                    if (oDsCustProperty != null && oDsCustProperty.Tables.Count > 0 && oDsCustProperty.Tables[0] != null && oDsCustProperty.Tables[0].Rows.Count > 0)
                    {
                        this.MakeSqlForCustomPropertyBulkUpdate(ref oDsCustProperty, ref oDsBulkUpdate, ref sErr);
                    }
                    System.IO.File.AppendAllText(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "BulkUpdateErrorLog.txt"),
                            "oNucleus_Task.BulkUpdate() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                    // BulkUpdate writes its per-task outcome into the INPUT_MAIN columns
                    // _PROCESS_STATUS_ and _NUCLEUS_ERROR_MESSAGE_. Everything below is decided
                    // from those columns, not from eRetCode.
                    eRetCode = oNucleus_Task.BulkUpdate(ref oDsBulkUpdate, ref sErr);
                    System.IO.File.AppendAllText(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "BulkUpdateErrorLog.txt"),
                            "oNucleus_Task.BulkUpdate() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                    // With more than one task row, sErr is cleared, and per-task messages reach
                    // the caller only through the EWI columns; a single-task run keeps the
                    // message.
                    if (((oDsBulkUpdate.Tables["INPUT_MAIN"].Rows.Count) > 1))
                        sErr = string.Empty;

                    string sDetailsErr = string.Empty;
                    DataRow[] tdr = null;

                    // Makes sure oDs has an EWI column for warnings and errors, adding it as a
                    // string column when it is missing.
                    if (!oDs.Tables[0].Columns.Contains("EWI"))
                        oDs.Tables[0].Columns.Add("EWI", typeof(System.String));

                    bool IsError = false;
                    bool IsWarningSet = false;

                    // Rows whose status is not 1 are the ones treated as failed. Example: with
                    // five rows and two failed, bSuccessWithFailure and bAnyoftheTaskUpdated both
                    // become true.
                    DataRow[] dra1 = oDsBulkUpdate.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_<> 1");

                    if (dra1 == null || dra1.Length == 0)
                    {
                        bSuccessWithFailure = false;
                        this.bAnyoftheTaskUpdated = false;
                    }
                    else
                    {
                        // When every row failed, bSuccessWithFailure becomes false and
                        // bAnyoftheTaskUpdated keeps its earlier value. When none failed, both
                        // flags are set to false.
                        if ((dra1.Length != oDsBulkUpdate.Tables["INPUT_MAIN"].Rows.Count))
                        {
                            bSuccessWithFailure = true;
                            this.bAnyoftheTaskUpdated = true;
                        }
                        else
                            bSuccessWithFailure = false;
                    }

                    DataRow[] dra = null;
                    for (int Count = 0; Count < oDsBulkUpdate.Tables["INPUT_MAIN"].Rows.Count; Count++)
                    {
                        // For a failed task, the bulk error message goes into the task's EWI in
                        // oDsUpdateErrors, followed by "; " and the interim error when one exists.
                        // The task is also flagged TO_DROP, so the next call removes it from the
                        // details.
                        if ((System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["_PROCESS_STATUS_"].ToString())) != 1)
                        {
                            sDetailsErr = oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                            // The lookup uses PROCESS_ID, the same value as TASK_ID, against
                            // oDsUpdateErrors, which must already exist with a first table.
                            tdr = oDsUpdateErrors.Tables[0].Select("TASK_ID =" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                            if ((tdr != null) && (tdr.Length > 0))
                            {
                                if ((this.oDsInterimError != null) && (oDsInterimError.Tables.Count > 0) && (this.oDsInterimError.Tables[0].Rows.Count > 0))
                                {
                                    dra = oDsInterimError.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(tdr[0]["TASK_ID"].ToString()));
                                    if (dra != null && dra.Length > 0)
                                    {
                                        tdr[0]["EWI"] = sDetailsErr + "; " + dra[0]["Error"].ToString(); IsError = true;
                                    }
                                    else { tdr[0]["EWI"] = sDetailsErr; IsError = true; }
                                }
                                else { tdr[0]["EWI"] = sDetailsErr; IsError = true; }
                            }

                            if ((this.oDtWBS_DETAILS != null) && (oDtWBS_DETAILS.Rows.Count > 0))
                            {
                                tdr = oDtWBS_DETAILS.Select("TASK_ID =" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                                if ((tdr != null) && (tdr.Length > 0))
                                {
                                    tdr[0]["TO_DROP"] = 1;
                                }
                            }
                        }
                        else
                        {
                            // For a successful task, its oDsUpdateErrors row is removed. When the
                            // task has an interim error, the row is kept instead and its EWI is
                            // set to the interim message.
                            if ((this.oDsUpdateErrors != null) && (oDsUpdateErrors.Tables.Count > 0) && (oDsUpdateErrors.Tables[0].Rows.Count > 0))
                            {
                                dra = null;
                                if ((oDsInterimError != null) && (oDsInterimError.Tables.Count > 0) && (oDsInterimError.Tables[0].Rows.Count > 0))
                                {
                                    dra = oDsUpdateErrors.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                                    if ((dra != null) && (dra.Length > 0))
                                    {
                                        DataRow[] drra = oDsInterimError.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(dra[0]["TASK_ID"].ToString()));
                                        if (drra != null && drra.Length > 0)
                                        {
                                            dra[0]["EWI"] = (drra[0]["Error"].ToString()); IsError = true;
                                        }
                                    }
                                    DataRow[] drr;
                                    drr = oDsInterimError.Tables[0].Select("TASK_ID =" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                                    // Only tasks without an interim error lose their
                                    // oDsUpdateErrors row, so interim failures stay visible after
                                    // a successful bulk update.
                                    if (drr.Length == 0)
                                    {
                                        dra = null;
                                        dra = oDsUpdateErrors.Tables[0].Select("TASK_ID =" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                                        if ((dra != null) && (dra.Length > 0))
                                        {
                                            oDsUpdateErrors.Tables[0].Rows.Remove(dra[0]);
                                            oDsUpdateErrors.AcceptChanges();
                                        }
                                    }
                                }
                                else
                                {
                                    dra = oDsUpdateErrors.Tables[0].Select("TASK_ID =" + System.Convert.ToInt32(oDsBulkUpdate.Tables["INPUT_MAIN"].Rows[Count]["PROCESS_ID"].ToString()));
                                    if ((dra != null) && (dra.Length > 0))
                                    {
                                        oDsUpdateErrors.Tables[0].Rows.Remove(dra[0]);
                                        oDsUpdateErrors.AcceptChanges();
                                    }
                                }
                            }

                            // Any remaining non-empty EWI marks the run as having errors, even
                            // when this row succeeded.
                            DataRow[] drrErr = oDsUpdateErrors.Tables[0].Select("EWI is not null and EWI<>''");
                            if (drrErr != null && drrErr.Length > 0)
                            {
                                IsError = true;
                            }
                        }


                        // Any non-empty WARNINGS value in oDsUpdateErrors marks the run as having
                        // warnings; the check repeats for each row without changing the result.
                        if ((oDsUpdateErrors != null) && (oDsUpdateErrors.Tables.Count > 0) && (oDsUpdateErrors.Tables[0].Rows.Count > 0))
                        {
                            if (oDsUpdateErrors.Tables[0].Columns.Contains("WARNINGS"))
                            {
                                if ((oDsUpdateErrors.Tables[0].Select("WARNINGS is not null and WARNINGS<>''")).Length > 0)
                                {
                                    IsWarningSet = true;
                                }
                            }
                        }
                    }

                    // With the delete-task option on, bImportWithError is set, and the method
                    // returns 1 as soon as at least one row succeeded, skipping the error and
                    // warning checks below.
                    if (chkDelTask.Checked == true)
                    {
                        bImportWithError = true;

                        if (oDsBulkUpdate.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = 1").Length != 0)
                        {
                            return 1;
                        }
                    }


                    // Errors without warnings give the M_5800 message and -1. Warnings without
                    // errors set iHasWarning to 1. When both are present, neither branch runs and
                    // the method falls through to the status -1 check.
                    if ((IsError == true && IsWarningSet == false))
                    {
                        sErr = WMsg.MsgManager.GetMessage("M_5800");
                        return -1;
                    }
                    else if ((IsError == false && IsWarningSet == true))
                    {
                        iHasWarning = 1;
                    }

                    // Any row that reports status -1 makes the method return -1, even when no EWI
                    // was set for it.
                    if ((oDsBulkUpdate.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = -1").Length != 0))
                    {
                        return -1;
                    }
                }
                else
                {
                    throw new System.Exception("Bulk update operation failed.");
                }

                // Reached only after a bulk call without blocking errors or -1 statuses.
                return 1;
            }
            catch (System.Exception)
            {
                // Every exception ends in -1 with no new message, so sErr keeps whatever text was
                // last placed in it.
                return -1;
            }
            finally
            {
                // Renames DESCRIPTION back to RULE_NAME so the form's rule table keeps the column
                // name the rest of the wizard reads. This is skipped when the table is empty,
                // matching the earlier rename.
                if ((oDtRuleofCreditDetails != null)
                        && (oDtRuleofCreditDetails.Rows.Count > 0))
                {
                    if (oDtRuleofCreditDetails.Columns.Contains("DESCRIPTION"))
                    {
                        oDtRuleofCreditDetails.Columns["DESCRIPTION"].ColumnName = "RULE_NAME";
                    }
                }
                // Writes the end entry for this method in the same log file, whatever the outcome.
                System.IO.File.AppendAllText(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "BulkUpdateErrorLog.txt"),
                    "ModifyWBS_BulkCopyforNucleus() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // CallGarbageCollector runs last, after the log entry, on every return path.
                CallGarbageCollector();
            }
        }
        #endregion        
    }
}
