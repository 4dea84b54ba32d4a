/*
 * Merges the rows of an imported spreadsheet or project-plan file into working copies of one work
 * breakdown's task tables, matching rows by TASK_ID. It first takes a snapshot of serial numbers
 * and one server time. It then sends a single batch of queries whose results land in oDsTaskUpdate
 * at fixed indexes; most of them return only the tasks stored for this login in
 * WBS_BULK_UPDATE_TASKIDS, which GetTaskIDsString fills. Copies of those results go into form
 * fields, and a loop over the import rows edits them together with the import rows themselves.
 * Project-plan imports then rebuild their predecessor data after the loop.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;





namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region " GetNullDataFromDBMSP "
        /// <summary>
        /// Merges the rows of oDs.Tables[0] (one per TASK_ID) into in-memory copies of the current
        /// task records: details, linked tasks, stage rules, resource durations, access users and
        /// custom fields. Returns 1 on success and -1 on failure, with the message in sErr. Nothing
        /// is written to the database here; the filled tables are left in the form's fields for a
        /// later save.
        /// </summary>
        private int GetNullDataFromDBMSP(ref DataSet oDs, ref DataSet oDsDoc, ref string sErr, ref int iHasError)
        {
            #region " Variables "

            // Starts as failure. It becomes 1 only as the last step of the try block, so any exit
            // before that point returns -1.
            int iRetVal = -1;

            int iPercentCompletedChkBox = 0;

            // Receives the parsed B_DUR cell. TryParse writes 0 into it when the cell is blank or
            // not a whole number, so such a row never zeroes durations.
            int iBenchmartDurChkBox = 0;

            // Set to 1 at most once, before the loop, and never reset, so the custom-field check
            // applies the same way to every imported row.
            int iCustCharExists = -1;

            // Holds IS_DOCUMENTTASK of the current task, and only project-plan imports set it. An
            // empty cell leaves the value from the previous row in place, so row order can change
            // which progress branch runs.
            int iDocumentTask = 0;

            // Receives the task revision parsed from oDsShared.Tables[1]. It is used as
            // OBJECT_REV_NO both when a custom row is matched and when a new one is created.
            int iLatestTask = -1;

            // Starts at -1. Inside the loop it becomes 1 when the task has at least one
            // WBS_OBJECTS row. At 100% progress it gates every update to a document task.
            int iAccessValue = -1;

            // Receives the parsed IS_OBSOLETE flag. A blank or non-numeric flag parses to 0, so
            // that characteristic counts as not obsolete.
            int iIsObso = 0;

            // Holds the single separator used to split the privileged resource names.
            char[] chrArray;

            // These two hold the trimmed predecessor and successor text for the current row. Both
            // are assigned together just before the linked-task row is written, so a value never
            // leaks from one row into another.
            string strPreTasks = string.Empty;
            string strSucTasks = string.Empty;

            // Filled by GetPredTaskIds for each row that has predecessors. It is emptied before
            // every call so that the result of one row does not carry into the next.
            string strPredWBSIds = string.Empty;
            // Holds the server time used for every timestamp in this call. It is fetched once
            // before the loop and fetched again just before the linked rows are rebuilt from
            // predecessors.
            string strDate = string.Empty;

            // Replaced later by a larger array that holds the whole batch of task queries.
            string[] colNames1 = new string[1];

            // Carries only the serial-number snapshot query.
            string[] sqlArray;

            // Sized later from the highest TABLE_ID. It stays null when the query that returns
            // that number brings back no row.
            string[] sqlArrayCustProp = null;

            // Holds the detail row matched to the current import row. Rows.Find sets it again for
            // every row, and it is null when the task is not among the current details.
            DataRow drCustProp = null;
            // Reused for every new row added to the linked-task table and to the custom-value
            // table.
            DataRow drNewRow = null;

            #endregion



            #region " datatable definition "

            // The shared result fields are cleared first. If the method returns early, for example
            // on an empty snapshot, they are left null and do not keep tables from an earlier
            // call.
            oDtWBS_DETAILS = null;
            oDtTASK_LINKED_WBS = null;
            oDtWBS_WFSTAGEDETAILS = null;
            oDtWBS_TASK_ACCESS_RES = null;
            oDtWBS_TASK_RESOURCE_DUR = null;
            oDsTaskUpdate = null;
            oDsCustProperty = null;

            #endregion



            #region " dataset definition "

            // Filled by GetData with one table of TASK_ID and SLNO for the whole work breakdown.
            DataSet dsOldSlno = null;

            #endregion

            // These three helpers are all built on the form's oTools, which is passed by
            // reference, and the finally block sets them to null.
            Utilities.WBSPublicTools objTools = new Utilities.WBSPublicTools(ref oTools);

            WSecurity.CSecurity objSecurity = new WSecurity.CSecurity(ref oTools);

            Workflow.cWorkFlow objflow = new Workflow.cWorkFlow(ref oTools);

            // The catch below turns any exception into -1 with the message in sErr. The two early
            // returns after the snapshot query skip that catch, but the finally block still runs
            // for them.
            try
            {

                #region    " get task ids from wbs_details "


                // Collects the id of every task whose percent completed was taken from the import.
                // It is rebuilt on each call, so ids from an earlier run never carry over.
                oDsPercentage_Task = new DataSet();
                // The table name is fixed. Only rows are added to this table, and only for tasks
                // whose progress the loop applied.
                oDsPercentage_Task.Tables.Add("Table 0");
                oDsPercentage_Task.Tables[0].Columns.Add("TASK_ID", typeof(int));

                sqlArray = new string[1];

                // The leading "*," is part of the request format that oTools.GetData expects, and
                // every query string in this method starts the same way.
                sqlArray[0] = "*, SELECT TASK_ID,SLNO FROM WBS_DETAILS WHERE  WBS_ID=" + WbsId;

                // Keeps the serial numbers as they stood before the import. The loop below
                // compares each incoming SLNO against this snapshot.
                iRetVal = oTools.GetData(oTools.Native, sqlArray, ref dsOldSlno, ref sErr);

                // On a failed snapshot query the message from M_6141 is put in front of the error
                // text from GetData. This return happens before the progress bar is shown, so the
                // bar needs no reset.
                if (iRetVal != 1) { sErr = WMsg.MsgManager.GetMessage("M_6141") + sErr; return -1; }
                // An empty work breakdown is treated as an error, because there are no existing
                // tasks for the import to merge into.
                if (dsOldSlno == null || dsOldSlno.Tables.Count == 0 || dsOldSlno.Tables[0].Rows.Count == 0) { sErr = WMsg.MsgManager.GetMessage("M_6141"); return -1; }

                DataTable dtWFMembers = new DataTable();

                // Holds the distinct WF_TEAM_ID values found in the import. ToTable(true, ...)
                // removes duplicates.
                dtWFMembers = new DataView(oDs.Tables[0]).ToTable(true, new string[] { "WF_TEAM_ID" });

                #endregion



                #region " Server date and time"

                // Minimum and Value are both set to 0 before Maximum is raised, so the bar starts
                // empty for every call.
                pgrsBar1.Visible = true;
                pgrsBar1.Minimum = 0;
                pgrsBar1.Value = 0;



                // The extra 400 leaves headroom above one step per imported row. The loop only
                // increments while Value + 1 stays below Maximum, so the bar never overflows.
                pgrsBar1.Maximum = oDs.Tables[0].Rows.Count + 400;

                // Cleared so that GetDate, which fills it by reference, is the only source of the
                // value used below.
                strDate = string.Empty;

                // A single server time is taken here and reused as the stamp for every row's
                // LAST_EDITED_ON, APPROVED_ON and CREATED_ON. This keeps all rows of one import on
                // the same time.
                iRetVal = oTools.GetDate(ref strDate, ref sErr);

                // A failed date fetch ends in the catch block. Nothing has been copied into the
                // shared fields at that point.
                if (iRetVal != 1) throw new System.Exception(sErr);

                #endregion



                #region " Check Custom Property Exists... "

                // Custom fields are merged only when names were chosen for import and the custom
                // details set has more than three tables, with rows in table 2.
                if (oArrCustomNames.Capacity > 0 && oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 3 && oDsCustomDetails.Tables[2].Rows.Count > 0)
                {
                    // One example: with two custom names chosen and a custom details set of four
                    // tables whose third table has rows, this becomes 1 and every row with a
                    // Genealogy Identifier is checked for custom values.
                    iCustCharExists = 1;
                }

                #endregion



                #region " Update data in temp "


                // Refresh repaints the label at once. The long loop that follows runs on the UI
                // thread, so the label would otherwise not be redrawn until the loop ends.
                lblStatus.Text = "Updating .....";
                lblStatus.Refresh();

                // Only indexes 0 to 7 are filled. The table index of each result matches the
                // position of its query in this array, and later code reads the results by those
                // fixed indexes.
                colNames1 = new string[10];

                // Stays 0 if the highest TABLE_ID cannot be parsed, and in that case the custom
                // query array is created empty.
                int iMaxTableId = 0;

                // This is the only task query without the bulk-update join, so it returns every
                // task of the work breakdown. TASK_ID must stay unique in its result, because it
                // becomes the primary key of the details copy. The left joins keep tasks that have
                // no rule set, with a null RuleSet Name.
                colNames1[0] = " *,  SELECT WBS_DETAILS.*,ORDER_RULE_SET_MSTR.RULE_SET_NAME AS 'RuleSet Name' FROM WBS_DETAILS LEFT OUTER JOIN " +
                              " WBS_TASK_RULE_SET ON WBS_TASK_RULE_SET.TASK_ID = WBS_DETAILS.TASK_ID " +
                              " AND WBS_TASK_RULE_SET.TASK_REV_NO =  WBS_DETAILS.TASK_REVNO " +
                              " LEFT OUTER JOIN ORDER_RULE_SET_MSTR ON ORDER_RULE_SET_MSTR.RULE_SET_ID = " +
                              " WBS_TASK_RULE_SET.RULE_SET_ID WHERE WBS_ID =" + WbsId;

                                // Like most of the queries below, this one joins
                                // WBS_BULK_UPDATE_TASKIDS for the current login. That limits the
                                // result to the tasks that login selected for bulk update.
                                colNames1[1] = "*,SELECT TLW.* FROM TASK_LINKED_WBS TLW INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=TLW.TASK_ID " +
                                            " INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID  " +
                                            " AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' WHERE WD.WBS_ID=" + WbsId + "";


                // Returns the stage rules for each selected task at its current revision, limited
                // to the rule sets of this order. PLAN_ID is the constant 0, and DESCRIPTION joins
                // the rule set name and the rule description with a hyphen. The rows come back
                // sorted by rule set and then by SL_NO.
                colNames1[2] = @"*, SELECT DISTINCT 0 PLAN_ID, WD.TASK_ID,WFSD.STAGE_NAME,WFSD.SL_NO,
                                     WFSD.RULE_DESCRIPTION AS RULE_NAME,WFSD.FORECAST_FINISH_DATE
                                     AS PLAN_DATE,WFSD.ACT_FINISH_DATE AS COMP_DATE,COMPLETION_PERCENTAGE,
                                     WFSD.APP_STAT_CODE,WFSD.LCS_CODE, WFSD.PLAN_FINISH_DATE AS PLAN_COMP_DATE,WD.TASK_REVNO,
                                     WFSD.RULE_TYPE AS MANUAL_PLAN_STAGE,ORDER_RULE.RULE_SET_ID,WFSD.RULE_ID, 
                                    WFSD.WF_TEAM_ID,WFSD.USER_REV_NO_VALUE,WFSD.INTR_STAT_CODE, ORS.RULE_SET_NAME,
                                    ORS.RULE_SET_NAME+'-'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION
                                    FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID
                                    INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO 
                                    INNER JOIN ORDER_RULE_SET_MSTR ORS ON WH.ORDER_ID= ORS.ORDER_ID 
                                    INNER JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = WFSD.RULE_ID AND ORS.RULE_SET_ID = ORDER_RULE.RULE_SET_ID                                    
                                    INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + @"'
                                    WHERE WH.ORDER_ID= " + iOrderId+ @"  AND WD.WBS_ID =  " + WbsId + @" ORDER BY ORDER_RULE.RULE_SET_ID,SL_NO ";

                // Returns a single value: the highest TABLE_ID, or 0 when there are none. It sets
                // how many custom-field queries are sent further down.
                colNames1[3] = "*, select ISNULL(Max(TABLE_ID),0) from CUSTOM_CHAR_MSTR ";

                // Returns every resource-duration row of the selected tasks. B_DUR zeroes the
                // DURATION values in the copy of this table.
                colNames1[4] = "*,SELECT WTRD.* FROM WBS_TASK_RESOURCE_DUR WTRD " +
                                " INNER JOIN WBS_DETAILS WD ON WTRD.TASK_ID=WD.TASK_ID " +
                                " INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID " +
                                " AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' WHERE WD.WBS_ID=" + WbsId + "";

                // Only used to test whether a task has any WBS_OBJECTS row. OBJECT_TYPE is
                // fetched, but the test ignores it.
                colNames1[5] = "*,SELECT WO.TASK_ID,WO.OBJECT_TYPE FROM WBS_OBJECTS WO INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=WO.TASK_ID " +
                                " INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID " +
                                " AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' WHERE  WD.WBS_ID=" + WbsId + "";

                // Returns the current access users of the selected tasks. A copy of this result is
                // the table that Privileged Task Resources replaces.
                colNames1[6] = "*,SELECT WTU.* FROM WBS_TASK_USERS WTU INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=WTU.TASK_ID " +
                                " INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID " +
                                " AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' WHERE WD.WBS_ID=" + WbsId + "";

                // Builds rule criteria rows with placeholder TASK_ID and TASK_REV_NO values of -1.
                // Attribute 4 maps to CRITERIA_TYPE 0, and attribute 3 maps to 1.
                colNames1[7] = "*,    SELECT -1 TASK_ID, PT.ATTRIBUTE_VALUE AS CRITERIA_CODE, " +
                                " CASE PT.ATTRIBUTE_ID WHEN 4 THEN 0 ELSE 1 END AS CRITERIA_TYPE, " +
                                " -1 TASK_REV_NO,PT.RULE_ID,ORDER_RULE.RULE_SET_ID,WD.WBS_ID FROM " +
                                " WBS_TASK_RULES_DTL PT LEFT JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = PT.RULE_ID " +
                                " INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = PT.TASK_ID WHERE WD.WBS_ID =" + WbsId + " AND ATTRIBUTE_ID IN(3,4)";

                // All eight queries go in one GetData call, and oDsTaskUpdate receives one table
                // per query in the same order. The unused slots 8 and 9 stay null.
                iRetVal = oTools.GetData(oTools.Native, colNames1, ref oDsTaskUpdate, ref sErr);

                // Only -1 counts as failure here, while the snapshot query above needed a return
                // value of exactly 1.
                if (iRetVal == -1) throw new System.Exception(sErr);

                if (oDsTaskUpdate != null && oDsTaskUpdate.Tables.Count > 1)
                {
                    // Makes sure a COMP_DATE column exists so the stage table keeps the same
                    // shape, whatever the query returned.
                    if (!oDsTaskUpdate.Tables[2].Columns.Contains("COMP_DATE")) oDsTaskUpdate.Tables[2].Columns.Add("COMP_DATE", typeof(DateTime));
                    oDsTaskUpdate.Tables[2].AcceptChanges();
                }

                // These hold per-row lookups: row for the WBS_OBJECTS match, drPercentTask for a
                // new progress entry, and num for a parsed decimal contribution.
                DataRow[] row;
                DataRow drPercentTask;
                decimal num;

                if (oDsTaskUpdate != null && oDsTaskUpdate.Tables.Count > 0)
                {
                    // Adds STATUS_UPDATE_METHOD when the task query did not return it. The
                    // percent-completed rules below test this column and skip a task when it is
                    // missing.
                    if (!oDsTaskUpdate.Tables[0].Columns.Contains("STATUS_UPDATE_METHOD"))
                    {
                        oDsTaskUpdate.Tables[0].Columns.Add("STATUS_UPDATE_METHOD", typeof(int));
                        oDsTaskUpdate.Tables[0].AcceptChanges();
                    }

                    // These are copies, so edits made during the merge do not touch oDsTaskUpdate.
                    // Lookups that still read oDsTaskUpdate.Tables[0] therefore see the values as
                    // they were before the import.
                    oDtWBS_DETAILS = oDsTaskUpdate.Tables[0].Copy();
                    // Linked tasks, stage rules, resource durations and access users each get
                    // their own copy. The results at indexes 3 and 5 are only read, straight from
                    // oDsTaskUpdate.
                    oDtTASK_LINKED_WBS = oDsTaskUpdate.Tables[1].Copy();
                    oDtWBS_WFSTAGEDETAILS = oDsTaskUpdate.Tables[2].Copy();

                    oDtWBS_TASK_RESOURCE_DUR = oDsTaskUpdate.Tables[4].Copy();
                    oDtWBS_TASK_ACCESS_RES = oDsTaskUpdate.Tables[6].Copy();

                    if (oDtWBS_DETAILS != null)
                    {
                        // Removing and re-adding TO_DROP resets it so that every row starts at 0.
                        if (oDtWBS_DETAILS.Columns.Contains("TO_DROP"))
                        {
                            // Removing the column first also drops any TO_DROP column the query
                            // itself returned, so the added column is always of type int.
                            oDtWBS_DETAILS.Columns.Remove("TO_DROP");
                        }
                        oDtWBS_DETAILS.Columns.Add("TO_DROP", typeof(int));
                        oDtWBS_DETAILS.Columns["TO_DROP"].DefaultValue = 0;
                        oDtWBS_DETAILS.AcceptChanges();
                    }

                    if (oDsTaskUpdate.Tables[3].Rows.Count > 0)
                    {
                        // Reads the single value of the highest TABLE_ID. A null or non-numeric
                        // value leaves iMaxTableId at 0.
                        int.TryParse(oDsTaskUpdate.Tables[3].Rows[0][0].ToString(), out iMaxTableId);

                        // One query is sent per TABLE_ID, and every query is identical. For
                        // example, a maximum of 3 gives three identical result tables, of which
                        // the first is read below.
                        sqlArrayCustProp = new string[iMaxTableId];

                        for (int iTable = 1; iTable <= iMaxTableId; iTable++)
                        {
                            // Returns the custom values of the selected tasks for object type 1,
                            // together with the GENO_KEY of each task. The WHERE clause does not
                            // depend on iTable.
                            sqlArrayCustProp[iTable - 1] = " *, SELECT WD.GENO_KEY,COCD.* FROM CUSTOM_TASK_CHAR_DETAILS  COCD  INNER JOIN WBS_DETAILS WD ON  WD.TASK_ID=COCD.OBJECT_ID " +
                                                           " INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID  AND WBUTS.LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "'" +
                                                           " WHERE WD.WBS_ID = " + WbsId + " AND  COCD.OBJECT_TYPE = 1";
                        }

                        // Whether custom values can be merged later depends only on
                        // oDsCustProperty holding at least one table, not on the value returned
                        // here.
                        iRetVal = oTools.GetData(oTools.Native, sqlArrayCustProp, ref oDsCustProperty, ref sErr);

                        if (oDsCustProperty != null && oDsCustProperty.Tables.Count > 0)
                        {
                            for (int iTable = 0; iTable < oDsCustProperty.Tables.Count; iTable++)
                            {
                                // The first table is the one later looked up by this name; the
                                // identical others are numbered, as a data set's names must differ.
                                oDsCustProperty.Tables[iTable].TableName = "CUSTOM_OBJECT_CHAR_DETAILS" + (iTable == 0 ? string.Empty : iTable.ToString());
                            }
                            oDsCustProperty.AcceptChanges();
                        }
                    }
                }

                // Gives the stage rules a separate copy with a ROW_STATUS column, so changes can
                // be tracked apart from the stage table.
                oDtRuleofCreditDetails = oDsTaskUpdate.Tables[2].Copy();

                if (!oDtRuleofCreditDetails.Columns.Contains("ROW_STATUS"))
                {
                    oDtRuleofCreditDetails.Columns.Add("ROW_STATUS", typeof(string));
                    oDtRuleofCreditDetails.AcceptChanges();
                }

                if (oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
                {
                    // TASK_ID becomes the primary key so that Rows.Find can look up each imported
                    // task. Without rows no key is set, and the merge block below is skipped.
                    oDtWBS_DETAILS.PrimaryKey = new DataColumn[] { oDtWBS_DETAILS.Columns["TASK_ID"] };
                }



                int iCount;

                iCount = 0;

                pgrsBar1.Visible = true;

                // Both lookups start empty before the loop and are assigned again wherever they
                // are used.
                row = null;
                drPercentTask = null;

                // Rows are processed in import order. iAccessValue and iDocumentTask can keep
                // values from the previous row, so reordering the import can change the results.
                // An exception on any row ends the whole loop.
                for (int iRecord = 0; iRecord < oDs.Tables[0].Rows.Count; iRecord++)
                {
                    // The flag is reset for every row. It records whether this row's percent
                    // completed was applied.
                    iPercentCompletedChkBox = 0;

                    iCount++;

                    // For example, 10 imported rows give a Maximum of 410, so the bar climbs to 10
                    // and the guard never triggers in practice.
                    if (pgrsBar1.Maximum > pgrsBar1.Value + 1) pgrsBar1.Value = pgrsBar1.Value + 1;


                    // Fails with an exception, ending the whole merge, if the imported row has no
                    // numeric TASK_ID.
                    iTaskId = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());

                    // Clears any earlier warning text on the row, so that messages from an earlier
                    // run do not show again.
                    if (oDs.Tables[0].Columns.Contains("EWI"))
                    {
                        oDs.Tables[0].Rows[iRecord]["EWI"] = string.Empty;
                    }


                    // The column name includes a trailing space. A column named without that space
                    // is not cleared here.
                    if (oDs.Tables[0].Columns.Contains("WARNING "))
                    {
                        oDs.Tables[0].Rows[iRecord]["WARNING "] = string.Empty;
                    }

                    #region " access to update task sch details "

                    // The empty catch means a failed lookup leaves iAccessValue as it was, which
                    // is the value from the previous row or -1 on the first row.
                    try
                    {
                        // iAccessValue is 1 when the task has any WBS_OBJECTS entry. If the lookup
                        // table is empty the value is not reset, so it keeps whatever the previous
                        // row set.
                        if (oDsTaskUpdate != null && oDsTaskUpdate.Tables.Count > 4 && oDsTaskUpdate.Tables[5].Rows.Count > 0)
                        {
                            // TASK_ID is placed in the filter without quotes, so the filter
                            // compares numbers.
                            row = oDsTaskUpdate.Tables[5].Select("TASK_ID =" + oDs.Tables[0].Rows[iRecord]["TASK_ID"]);

                            if (row.Length != 0) { iAccessValue = 1; } else { iAccessValue = -1; }
                        }

                    }

                    catch { }

                    #endregion



                    #region "  UPDATE WBS_DETAILS AND LINKED WBS "

                    if (oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
                    {
                        // Imported rows whose TASK_ID is not among the current tasks are left out
                        // of the detail merge.
                        drCustProp = oDtWBS_DETAILS.Rows.Find(oDs.Tables[0].Rows[iRecord]["TASK_ID"]);

                        // When no detail row matches, only this details and linked-task section is
                        // skipped. The duration, access and custom sections below still run for
                        // the row.
                        if (drCustProp != null)
                        {

                            // SLNO is merged only when the import has that column. Otherwise
                            // stored serial numbers are left alone.
                            if (oDs.Tables[0].Columns.Contains("SLNO"))
                            {
                                int iTmpSlno = 0;
                                int iSlNo = 0;

                                // A blank or non-numeric imported SLNO parses to 0.
                                int.TryParse(oDs.Tables[0].Rows[iRecord]["SLNO"].ToString(), out iSlNo);
                                DataRow[] drOldSlno;
                                drOldSlno = null;
                                // The lookup uses the snapshot taken before the import, not the
                                // copy being edited, so an earlier row in this same import cannot
                                // change the stored value.
                                drOldSlno = dsOldSlno.Tables[0].Select("TASK_ID=" + oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());
                                if (drOldSlno.Length != 0)
                                {
                                    int.TryParse(drOldSlno[0]["SLNO"].ToString(), out iTmpSlno);
                                }
                                // A stored serial number of 0, or a task missing from the
                                // snapshot, takes the imported SLNO. In every other case the
                                // stored number wins and is written back into the import, so
                                // existing order is kept.
                                if (iTmpSlno == 0)
                                {
                                    drCustProp["SLNO"] = oDs.Tables[0].Rows[iRecord]["SLNO"];
                                }


                                drOldSlno = null;
                                // Two worked cases. Stored 12 and imported 5: the details keep 12
                                // and the import cell becomes 12. Stored 0 and imported 5: the
                                // details take 5 and the import cell is set to 0.
                                if (iTmpSlno != iSlNo)
                                {
                                    oDs.Tables[0].Rows[iRecord]["SLNO"] = iTmpSlno;
                                }
                            }


                            // A fresh server date is fetched for every matched row, separately
                            // from strDate. It is then parsed into dtCurrentDT.
                            string strCurrentDate = string.Empty;


                            //====== UPDATE FORECASTFINISH DATE AND TIME  ===============

                            if (!(oTools.GetDate(ref strCurrentDate, ref sErr) == 1))
                                throw new System.Exception("Failed to get server date.");

                            // Throws a format exception if the server date string cannot be
                            // parsed.
                            DateTime dtCurrentDT = Convert.ToDateTime(strCurrentDate);

                            // When the import has no forecast date columns, the stored forecast
                            // dates are left as they are.
                            if (oDs.Tables[0].Columns.Contains("FORECAST_START_DATE"))
                            {
                                // An empty or blank date string is not copied.
                                if (oDs.Tables[0].Rows[iRecord]["FORECAST_START_DATE"] != System.DBNull.Value && !oDs.Tables[0].Rows[iRecord]["FORECAST_START_DATE"].ToString().Trim().Equals(string.Empty))
                                {
                                    drCustProp["FORECAST_START_DATE"] = oDs.Tables[0].Rows[iRecord]["FORECAST_START_DATE"];
                                }
                            }

                            // The cell is written as is, so the type of the detail column decides
                            // how the value is converted.
                            if (oDs.Tables[0].Columns.Contains("FORECAST_FINISH_DATE"))
                            {
                                if (oDs.Tables[0].Rows[iRecord]["FORECAST_FINISH_DATE"] != System.DBNull.Value && !oDs.Tables[0].Rows[iRecord]["FORECAST_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                {

                                    drCustProp["FORECAST_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["FORECAST_FINISH_DATE"];

                                }
                            }


                            if (oDs.Tables[0].Columns.Contains("IS_CUST_SCH"))
                            {
                                // Only "YES" and "NO", in any case, change the flag. An empty cell
                                // gets the existing flag written back into it as YES or NO.
                                if (oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"] != System.DBNull.Value && !oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"].ToString().Trim().Equals(string.Empty))
                                {
                                    // The comparison uses the trimmed and upper-cased text, so
                                    // "yes" and " No " both match. Text such as "Y" changes
                                    // nothing.
                                    if (oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"].ToString().Trim().ToUpper() == "YES")
                                        drCustProp["IS_CUST_SCH"] = 1;
                                    else if (oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"].ToString().Trim().ToUpper() == "NO")
                                        drCustProp["IS_CUST_SCH"] = 0;
                                }
                                else
                                {
                                    // A stored value of DBNull gives an empty string, which fails
                                    // the test for 1, so the cell is filled with NO.
                                    if (drCustProp != null && drCustProp.Table.Columns.Contains("IS_CUST_SCH"))
                                        if (drCustProp["IS_CUST_SCH"] != null && drCustProp["IS_CUST_SCH"].ToString() != string.Empty && Convert.ToInt32(drCustProp["IS_CUST_SCH"].ToString()) == 1)
                                            oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"] = "YES";
                                        else
                                            oDs.Tables[0].Rows[iRecord]["IS_CUST_SCH"] = "NO";
                                }
                            }



                            if (oDs.Tables[0].Columns.Contains("Task Priority"))
                            {
                                // LOW maps to 0, MEDIUM to 1 and HIGH to 2. Any other text leaves
                                // the stored priority unchanged. An empty cell is filled with the
                                // stored priority's name.
                                if (oDs.Tables[0].Rows[iRecord]["Task Priority"] != DBNull.Value && oDs.Tables[0].Rows[iRecord]["Task Priority"].ToString().Trim() != string.Empty)
                                {
                                    // The upper-cased text is compared, so "high" and "High" both
                                    // give 2.
                                    if (oDs.Tables[0].Rows[iRecord]["Task Priority"].ToString().Trim().ToUpper() == "MEDIUM")
                                        drCustProp["PRIORITY"] = 1;
                                    else if (oDs.Tables[0].Rows[iRecord]["Task Priority"].ToString().Trim().ToUpper() == "LOW")
                                        drCustProp["PRIORITY"] = 0;
                                    else if (oDs.Tables[0].Rows[iRecord]["Task Priority"].ToString().Trim().ToUpper() == "HIGH")
                                        drCustProp["PRIORITY"] = 2;
                                }
                                else
                                {
                                    // A stored priority other than 0, 1 or 2 leaves the import
                                    // cell empty.
                                    if(drCustProp !=null && drCustProp.Table.Columns.Contains("PRIORITY") && drCustProp["PRIORITY"]!=null && drCustProp["PRIORITY"].ToString()!=string.Empty)
                                    {
                                        if (Convert.ToInt32(drCustProp["PRIORITY"].ToString()) == 0)
                                            oDs.Tables[0].Rows[iRecord]["Task Priority"] = "Low";
                                        else if (Convert.ToInt32(drCustProp["PRIORITY"].ToString()) == 1)
                                            oDs.Tables[0].Rows[iRecord]["Task Priority"] = "Medium";
                                        else if (Convert.ToInt32(drCustProp["PRIORITY"].ToString()) == 2)
                                            oDs.Tables[0].Rows[iRecord]["Task Priority"] = "High";

                                    }
                                }
                            }



                            // Imports from a project-plan file clear the old predecessor fields.
                            // They are rebuilt from the imported PREDECESSORS after the loop.
                            if (oImportFileType == ImportFileTypes.MsProject)
                            {
                                // The clearing happens before the milestone, progress and name
                                // writes of this row, and before the predecessor rebuild that
                                // follows the loop.
                                if(oDtWBS_DETAILS.Columns.Contains("PREDECESSORS") && oDtWBS_DETAILS.Columns.Contains("PREDECESSORS"))
                                 drCustProp["PREDECESSORS"] = System.DBNull.Value;

                                if (oDtWBS_DETAILS.Columns.Contains("PRED_TASK_IDS") && oDtWBS_DETAILS.Columns.Contains("PRED_TASK_IDS"))
                                    drCustProp["PRED_TASK_IDS"] = System.DBNull.Value;

                                if (oDtWBS_DETAILS.Columns.Contains("PRED_DETAILS") && oDtWBS_DETAILS.Columns.Contains("PRED_DETAILS"))
                                    drCustProp["PRED_DETAILS"] = System.DBNull.Value;

                                // Calling AcceptChanges here makes these edits the new baseline.
                                // The later writes to the same rows are then the only pending
                                // changes.
                                oDtWBS_DETAILS.AcceptChanges();
                            }



                            if (oDs.Tables[0].Columns.Contains("IS_MILESTONE"))
                            {
                                // Project-plan files mark milestones with TRUE. Spreadsheets use
                                // YES or 1. Anything else becomes 0.
                                if (oDs.Tables[0].Rows[iRecord]["IS_MILESTONE"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["IS_MILESTONE"].ToString().Equals(string.Empty))
                                {
                                    // For project-plan files, "True" and " TRUE " both match after
                                    // trimming and upper-casing. Every other value, including "1",
                                    // stores 0.
                                    if (oImportFileType == ImportFileTypes.MsProject)
                                    {
                                        if (oDs.Tables[0].Rows[iRecord]["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("TRUE"))
                                        {
                                            drCustProp["IS_MILESTONE"] = 1;
                                        }
                                        else
                                        {
                                            drCustProp["IS_MILESTONE"] = 0;
                                        }
                                    }

                                    else
                                    {
                                        // One example: a spreadsheet cell of "Y" or "true" stores
                                        // 0, because only YES and 1 are accepted.
                                        if (oDs.Tables[0].Rows[iRecord]["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("YES") || oDs.Tables[0].Rows[iRecord]["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("1"))
                                        {
                                            drCustProp["IS_MILESTONE"] = 1;
                                        }
                                        else
                                        {
                                            drCustProp["IS_MILESTONE"] = 0;
                                        }
                                    }
                                }
                            }






                            if (oImportFileType == ImportFileTypes.MsProject)
                            {
                                if (oDs.Tables[0].Columns.Contains("CONTRIBUTION_TO_PROJECT") && (oDs.Tables[0].Rows[iRecord]["CONTRIBUTION_TO_PROJECT"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["CONTRIBUTION_TO_PROJECT"].ToString().Equals(string.Empty)))
                                {
                                    // The imported value must be a whole number, or
                                    // Convert.ToInt32 throws. It is divided by 60; for example,
                                    // 480 becomes 8. Summary tasks are then forced to 0.
                                    decimal i = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["CONTRIBUTION_TO_PROJECT"].ToString());
                                    // The division is done in decimal, so fractions are kept. For
                                    // example, 90 becomes 1.5 and 30 becomes 0.5.
                                    i = i / 60;
                                    drCustProp["CONTRIBUTION_TO_PROJECT"] = i;

                                    // IS_SUMMARY must be exactly "1", with no trimming, for the
                                    // contribution to be forced to 0.
                                    if (oDs.Tables[0].Columns.Contains("IS_SUMMARY") && oDs.Tables[0].Rows[iRecord]["IS_SUMMARY"] != DBNull.Value && !oDs.Tables[0].Rows[iRecord]["IS_SUMMARY"].ToString().Equals(string.Empty))
                                    {
                                        if (oDs.Tables[0].Rows[iRecord]["IS_SUMMARY"].ToString().Equals("1"))
                                        {
                                            drCustProp["CONTRIBUTION_TO_PROJECT"] = 0;
                                        }
                                    }
                                }
                            }

                            else
                            {
                                // Spreadsheet values are copied only when they parse as a decimal.
                                // Otherwise the stored value stays.
                                if (oDs.Tables[0].Columns.Contains("CONTRIBUTION_TO_PROJECT") && decimal.TryParse(oDs.Tables[0].Rows[iRecord]["CONTRIBUTION_TO_PROJECT"].ToString(), out num))
                                {
                                    drCustProp["CONTRIBUTION_TO_PROJECT"] = num;

                                }

                            }



                            // Project-plan imports read TASK_NAME without checking that the column
                            // exists, so the import must have it. An empty name replaces the
                            // stored one.
                            if (oImportFileType == ImportFileTypes.MsProject )
                            {

                                    // Names longer than 255 characters keep their first 255.
                                    if (oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString().Length > 255)
                                        drCustProp["TASK_NAME"] = oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString().Substring(0, 255);
                                    else
                                        drCustProp["TASK_NAME"] = oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString();

                            }

                            else if ( bUpdateTaskName && oDs.Tables[0].Columns.Contains("TASK_NAME") && !oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString().Equals(string.Empty))
                            {

                                // Spreadsheet names replace the stored name only when
                                // bUpdateTaskName is set and the cell is not empty.
                                if (oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString().Length > 255)
                                    drCustProp["TASK_NAME"] = oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString().Substring(0, 255);
                                else
                                    drCustProp["TASK_NAME"] = oDs.Tables[0].Rows[iRecord]["TASK_NAME"].ToString();
                            }


                            if (oDs.Tables[0].Columns.Contains("TASK_CODE") && !oDs.Tables[0].Rows[iRecord]["TASK_CODE"].ToString().Equals(string.Empty))
                            {
                                // The code is passed through CompileSQL before the length check
                                // and before storing. Anything over 100 characters is cut to the
                                // first 100.
                                if (oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["TASK_CODE"].ToString()).Length > 100)
                                    drCustProp["TASK_CODE"] = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["TASK_CODE"].ToString()).Substring(0, 100);
                                else
                                    drCustProp["TASK_CODE"] = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["TASK_CODE"].ToString());
                            }



                            if (oDs.Tables[0].Columns.Contains("REMARKS") && !oDs.Tables[0].Rows[iRecord]["REMARKS"].ToString().Equals(string.Empty))
                            {
                                // Remarks over 2000 characters keep their first 2000.
                                if (oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["REMARKS"].ToString()).Length > 2000)
                                    drCustProp["REMARKS"] = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["REMARKS"].ToString()).Substring(0, 2000);
                                else
                                    drCustProp["REMARKS"] = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["REMARKS"].ToString());
                            }

                            // Left at 0 when the column is missing or the cell does not parse. In
                            // that case it is not written.
                            decimal dCustWeightage = 0;

                            // Weightage is copied only when it parses as a decimal. Otherwise the
                            // stored weightage stays.
                            if (oDs.Tables[0].Columns.Contains("CUST_WEIGHTAGE") && decimal.TryParse(oDs.Tables[0].Rows[iRecord]["CUST_WEIGHTAGE"].ToString(), out dCustWeightage))
                            {
                                drCustProp["CUST_WEIGHTAGE"] = dCustWeightage;
                            }

                            // The details table must have an IS_DOCUMENTTASK column for
                            // project-plan imports, because it is read here without a check.
                            if (oImportFileType == ImportFileTypes.MsProject)
                            {
                                // if document tasks
                                if (drCustProp["IS_DOCUMENTTASK"].ToString() != string.Empty)
                                    iDocumentTask = Convert.ToInt32(drCustProp["IS_DOCUMENTTASK"].ToString());



                                if (oDs.Tables[0].Columns.Contains("Percentage Completed"))
                                {
                                    // A blank progress cell skips every progress branch, so the
                                    // stored percent and status stay and the task is not listed.
                                    if (!oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString().Trim().Equals(string.Empty) && !oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString().Trim().Equals(string.Empty))
                                    {

                                        //To grab "xx%" value and convert it "xx"
                                        string sPercentCompleted = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                        // The "%" sign is removed before each Convert.ToInt32
                                        // below. A value that is still not an integer, such as
                                        // "50.5", throws and aborts the merge.
                                        sPercentCompleted = sPercentCompleted.Replace("%", "").ToString();

                                         // Progress is applied only to tasks that are not
                                         // summaries and not using status update method 1. Tasks
                                         // with STATUS 2 follow a separate, narrower path below.
                                         if (drCustProp.Table.Columns.Contains("STATUS_UPDATE_METHOD") && drCustProp["STATUS_UPDATE_METHOD"].ToString() != "1" && drCustProp["IS_SUMMARY"].ToString() != "1" && drCustProp["STATUS"].ToString() != "2")
                                        {
                                            // For progress between 1 and 99, tasks already at
                                            // STATUS 4 stay as they are. Tasks at 0% with STATUS 1
                                            // or 0 take the imported status, and STATUS 0 also
                                            // records the approver and actual start.
                                            if (Convert.ToInt32(sPercentCompleted) > 0 && Convert.ToInt32(sPercentCompleted) < 100)
                                            {
                                                // STATUS is compared as text, so a stored value of
                                                // "4" matches but " 4" would not.
                                                if (drCustProp["STATUS"].ToString() == "4")
                                                {
                                                    //No Changes needs to be done here. Task is already completed and we dont need to any updation.incase of duplicate uids. 
                                                }

                                                //Assign resources
                                                else if (Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && drCustProp["STATUS"].ToString() == "1")
                                                {

                                                    // This branch is for a task at 0% with STATUS 1. It
                                                    // takes the imported percent and status, but no
                                                    // dates.
                                                    iPercentCompletedChkBox = 1;

                                                    // The original cell text is written, not the
                                                    // stripped sPercentCompleted, so the detail column
                                                    // receives any "%" sign the cell held.
                                                    drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                    // As written, the || lets a DBNull STATUS through,
                                                    // and DBNull.ToString() then writes an empty string.
                                                    // The same test repeats in every branch below.
                                                    if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                        drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                }


                                                //Scheduled
                                                else if (Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && drCustProp["STATUS"].ToString() == "0")
                                                {

                                                    // Whether the Scheduled On column exists decides the
                                                    // write, not its value, and the value written is the
                                                    // single server time strDate.
                                                    if (oDs.Tables[0].Columns.Contains("Scheduled On"))
                                                    {
                                                        drCustProp["APPROVED_ON"] = @strDate.ToString();
                                                    }

                                                    if (oDs.Tables[0].Columns.Contains("Scheduled By"))
                                                    {
                                                        // The approver is always the current login, passed
                                                        // through CompileSQL, whatever the Scheduled By cell
                                                        // contains.
                                                        drCustProp["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());
                                                    }

                                                    // The same imported start date goes into both the
                                                    // automatic and the manual start column.
                                                    if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                    {
                                                        drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];

                                                        drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];

                                                    }
                                                    if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                        drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                    iPercentCompletedChkBox = 1;
                                                }


                                                else
                                                {
                                                    // Covers the other cases between 1 and 99. For
                                                    // example, a task already at 30% with STATUS 1 takes
                                                    // the new percent and the imported status.
                                                    drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                    iPercentCompletedChkBox = 1;

                                                    if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                        drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                }


                                            }

                                            else if (Convert.ToInt32(sPercentCompleted) == 100)
                                            {
                                                // At 100%, document tasks (iDocumentTask 1) are
                                                // updated only when iAccessValue is 1. Non-document
                                                // tasks are always updated. Each branch copies the
                                                // actual dates that are present. A task at 0% with
                                                // STATUS 0 takes the next branch, which also records
                                                // the approver.
                                                if (Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && drCustProp["STATUS"].ToString() != "0")
                                                {
                                                    // For example, a document task with no WBS_OBJECTS
                                                    // row has iAccessValue of -1. It gets no changes at
                                                    // all, and the task is not listed for progress.
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {
                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        // The finish date is copied only when the Actual
                                                        // Finish column exists and its cell is not empty.
                                                        // Both finish columns get the same value.
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }

                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {
                                                        // Non-document tasks take the same writes as the
                                                        // branch above, without the access test.
                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                    }
                                                }


                                                else if (Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && drCustProp["STATUS"].ToString() == "0")
                                                {
                                                    // This is the STATUS 0 case at 100%. It applies the
                                                    // same access rule as the branch above and also
                                                    // stamps the approver.
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {


                                                        // As with Scheduled On, the existence of the column
                                                        // triggers the stamp, and the value written is
                                                        // strDate.
                                                        if (oDs.Tables[0].Columns.Contains("Completed On"))
                                                        {
                                                            drCustProp["APPROVED_ON"] = @strDate.ToString();
                                                        }

                                                        if (oDs.Tables[0].Columns.Contains("Completed By"))
                                                        {
                                                            drCustProp["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());

                                                        }

                                                        // Start and finish are copied only when their cells
                                                        // are not empty, so a partly filled row updates one
                                                        // date and keeps the other.
                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }

                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {


                                                        // Non-document tasks at 0% with STATUS 0 take the
                                                        // same approver stamp and dates, without the access
                                                        // test.
                                                        if (oDs.Tables[0].Columns.Contains("Completed On"))
                                                        {
                                                            drCustProp["APPROVED_ON"] = @strDate.ToString();
                                                        }

                                                        if (oDs.Tables[0].Columns.Contains("Completed By"))
                                                        {
                                                            drCustProp["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());

                                                        }

                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }

                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                    }
                                                }

                                                else if (!Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && drCustProp["STATUS"].ToString() == "1")
                                                {
                                                    // A task already in progress with STATUS 1 takes
                                                    // only the imported finish dates at 100%. Its stored
                                                    // actual start is kept.
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {

                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {
                                                        // The same finish-only update for non-document
                                                        // tasks, without the access test.
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }

                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                }


                                                else
                                                {

                                                    // Covers the remaining stored states at 100%. For
                                                    // example, a task at 40% with STATUS 3 takes only
                                                    // the percent and the status, and no dates.
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;

                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;

                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                }


                                            }

                                            else if (Convert.ToInt32(sPercentCompleted) == 0 && drCustProp["STATUS"].ToString() == "4")
                                            {

                                                // An imported 0% on a task at STATUS 4 overwrites
                                                // the stored percent and takes the imported status.
                                                drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                iPercentCompletedChkBox = 1;

                                                if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                    drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();


                                            }

                                            else
                                            {
                                                // Covers every other value. For example, 0% on a
                                                // STATUS 1 task, or a value above 100 such as 150,
                                                // writes only the percent, and the status is left as
                                                // stored.
                                                drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                iPercentCompletedChkBox = 1;
                                            }
                                        }

                                        else if (drCustProp.Table.Columns.Contains("STATUS_UPDATE_METHOD") && drCustProp["STATUS_UPDATE_METHOD"].ToString() != "1" && drCustProp["IS_SUMMARY"].ToString() != "1" && drCustProp["STATUS"].ToString() == "2")
                                        {
                                            // For tasks at STATUS 2, progress between 1 and 99 is
                                            // copied only when Actual Start is imported and has a
                                            // value.
                                            if (Convert.ToInt32(sPercentCompleted) > 0 && Convert.ToInt32(sPercentCompleted) < 100)
                                            {
                                                // Only DBNull is tested here, so an empty-string
                                                // Actual Start still counts as present, unlike the
                                                // checks in the other branches.
                                                if (oDs.Tables[0].Columns.Contains("Actual Start") && oDs.Tables[0].Rows[iRecord]["Actual Start"] != System.DBNull.Value)
                                                {
                                                    drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                    iPercentCompletedChkBox = 1;
                                                }
                                            }

                                            else if (Convert.ToInt32(sPercentCompleted) == 100)
                                            {
                                                // At 100%, a STATUS 2 task at 0% stored progress
                                                // also takes the imported actual dates. A task with
                                                // stored progress takes only the percent and status.
                                                if (Convert.ToDecimal(drCustProp["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero))
                                                {
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {
                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }

                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {
                                                        if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDs.Tables[0].Rows[iRecord]["Actual Start"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_START_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                            drCustProp["ACT_START_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Start"];
                                                        }
                                                        if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDs.Tables[0].Rows[iRecord]["Actual Finish"].ToString().Equals(string.Empty))
                                                        {
                                                            drCustProp["ACT_FINISH_DATE"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                            drCustProp["ACT_FINISH_DATE_MANUAL"] = oDs.Tables[0].Rows[iRecord]["Actual Finish"];
                                                        }
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();
                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();
                                                    }
                                                }

                                                else
                                                {
                                                    // Other states of a STATUS 2 task at 100% take the
                                                    // percent and status under the same document-task
                                                    // and access rules.
                                                    if (iDocumentTask == 1 && iAccessValue == 1)
                                                    {
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                    else if (iDocumentTask == 0)
                                                    {
                                                        drCustProp["PERCENT_COMPLETED"] = oDs.Tables[0].Rows[iRecord]["Percentage Completed"].ToString();

                                                        iPercentCompletedChkBox = 1;
                                                        if (oDs.Tables[0].Rows[iRecord]["STATUS"] != System.DBNull.Value || !oDs.Tables[0].Rows[iRecord]["STATUS"].ToString().Trim().Equals(""))
                                                            drCustProp["STATUS"] = oDs.Tables[0].Rows[iRecord]["STATUS"].ToString();

                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }




                            // Tasks whose progress was applied are listed here for the later save
                            // step.
                            if (iPercentCompletedChkBox == 1)
                            {
                                // If two import rows share a TASK_ID, Find returns the same detail
                                // row for both, and the task can be listed twice.
                                drPercentTask = oDsPercentage_Task.Tables[0].NewRow();
                                drPercentTask["TASK_ID"] = drCustProp["TASK_ID"];
                                oDsPercentage_Task.Tables[0].Rows.Add(drPercentTask);
                            }

                            // The login name is stored wrapped in single quotes, unlike
                            // CREATED_BY, which is stored without them.
                            drCustProp["LAST_EDITED_BY"] = "'" + oTools.CompileSQL(oTools.LoginName) + "'";
                            // This is a fixed en-US format so the stored text does not depend on
                            // the machine's culture. For example, 14:05 on 3 Jan 2024 gives
                            // "2024/01/03 14:05 PM".
                            drCustProp["LAST_EDITED_ON"] = Convert.ToDateTime(strDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));


                            // Both columns must exist. Either one being non-empty is enough, so
                            // PR_TASK "3,4" with a blank SUC_TASK writes a link row whose
                            // SUC_TASKS is empty.
                            if (oDs.Tables[0].Columns.Contains("PR_TASK") && oDs.Tables[0].Columns.Contains("SUC_TASK"))
                            {
                                if (!oDs.Tables[0].Rows[iRecord]["PR_TASK"].ToString().Trim().Equals("") || !oDs.Tables[0].Rows[iRecord]["SUC_TASK"].ToString().Trim().Equals(""))
                                {
                                    // Predecessor and successor lists longer than 50 characters
                                    // keep their first 50.
                                    if (oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["PR_TASK"].ToString()).Length > 50)
                                        strPreTasks = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["PR_TASK"].ToString()).Substring(0, 50);
                                    else
                                        strPreTasks = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["PR_TASK"].ToString());

                                    if (oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["SUC_TASK"].ToString()).Length > 50)
                                        strSucTasks = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["SUC_TASK"].ToString()).Substring(0, 50);
                                    else
                                        strSucTasks = oTools.CompileSQL(oDs.Tables[0].Rows[iRecord]["SUC_TASK"].ToString());

                                    int iTaskRevNo = -1;

                                    DataRow[] drWBSDetails;

                                    // The revision number is read from the unedited query result.
                                    // Convert.ToInt16 throws when it is above 32767.
                                    drWBSDetails = oDsTaskUpdate.Tables[0].Select("TASK_ID=" + Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString()));

                                    if (drWBSDetails.Length != 0) iTaskRevNo = Convert.ToInt16(drWBSDetails[0]["TASK_REVNO"].ToString());


                                    DataRow[] drlnkWBS;

                                    // The linked-task copy holds only the rows of the selected
                                    // tasks, so a task without a link row gets a new one below.
                                    drlnkWBS = oDtTASK_LINKED_WBS.Select("TASK_ID=" + Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString()));

                                    // The first linked row for the task is updated if one exists.
                                    // Otherwise a new row is added with the same values.
                                    if (drlnkWBS != null && drlnkWBS.Length != 0)
                                    {
                                        // An existing link row is stamped with the current login
                                        // and the import time as its creator, replacing the values
                                        // stored before.
                                        drlnkWBS[0]["TASK_REVNO"] = iTaskRevNo;
                                        drlnkWBS[0]["PRE_TASKS"] = strPreTasks;
                                        drlnkWBS[0]["SUC_TASKS"] = strSucTasks;
                                        drlnkWBS[0]["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
                                        drlnkWBS[0]["CREATED_ON"] = Convert.ToDateTime(strDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));

                                    }
                                    else
                                    {
                                        drNewRow = oDtTASK_LINKED_WBS.NewRow();

                                        drNewRow["TASK_ID"] = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());
                                        // WBS_ID comes from the import row, so the import must
                                        // have a numeric WBS_ID column for tasks that have no link
                                        // row yet.
                                        drNewRow["WBS_ID"] = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["WBS_ID"].ToString());
                                        drNewRow["PRE_TASKS"] = strPreTasks;
                                        drNewRow["TASK_REVNO"] = iTaskRevNo;
                                        drNewRow["SUC_TASKS"] = strSucTasks;
                                        drNewRow["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
                                        drNewRow["CREATED_ON"] = Convert.ToDateTime(strDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));

                                        oDtTASK_LINKED_WBS.Rows.Add(drNewRow);
                                    }
                                }
                            }
                        }
                    }
                    #endregion



                        #region "  update WBS_DETAILS duration "

                        // A B_DUR value of 1 zeroes every resource duration on the task. Errors
                        // here are swallowed so that one bad row does not stop the import.
                        if (oDtWBS_TASK_RESOURCE_DUR != null && oDs.Tables[0].Columns.Contains("B_DUR") && int.TryParse(oDs.Tables[0].Rows[iRecord]["B_DUR"].ToString(), out iBenchmartDurChkBox) && iBenchmartDurChkBox == 1)
                        {
                            try
                            {

                                // Rows are matched by the numeric TASK_ID of the import row.
                                DataRow[] drWbsTaskResDur = oDtWBS_TASK_RESOURCE_DUR.Select("TASK_ID=" + oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());

                                if (drWbsTaskResDur.Length != 0)
                                {
                                    for (int i = 0; i < drWbsTaskResDur.Length; i++)
                                    {
                                        // Every duration row of the task is set to 0, whatever its
                                        // resource.
                                        drWbsTaskResDur[i]["DURATION"] = 0;
                                    }
                                }


                                // AcceptChanges turns these edits into the baseline, so they will
                                // not show as pending changes.
                                oDtWBS_TASK_RESOURCE_DUR.AcceptChanges();
                            }
                            catch (Exception) { }
                        }




                        #endregion



                        #region " Update privileged resources "

                        // When the column exists, every processed row replaces its list. An empty
                        // cell splits into one blank name, which is skipped, so the task is left
                        // with no access rows.
                        if (oDtWBS_TASK_ACCESS_RES != null && oDs.Tables[0].Columns.Contains("Privileged Task Resources"))
                        {
                            try
                            {
                                DataRow[] drWbsTaskAccessRes;

                                // The whole cell is read as text, so a DBNull cell becomes an
                                // empty string.
                                string strUserNames = oDs.Tables[0].Rows[iRecord]["Privileged Task Resources"].ToString();

                                // Delimiter is comma

                                chrArray = new char[1];

                                chrArray[0] = ',';

                                // The access list for the task is replaced completely. Old rows
                                // are deleted and one row is added per non-blank, comma-separated
                                // name. Duplicate names are added again.
                                string[] strUserArray = strUserNames.Split(chrArray);

                                drWbsTaskAccessRes = oDtWBS_TASK_ACCESS_RES.Select("TASK_ID=" + oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());

                                if (drWbsTaskAccessRes.Length != 0)
                                {
                                    // Rows are deleted from last to first.
                                    for (int iRow = drWbsTaskAccessRes.Length - 1; iRow >= 0; iRow--)
                                    {
                                        // Delete only marks these rows as deleted. The
                                        // AcceptChanges call that follows removes them from the
                                        // table before the new names are added.
                                        drWbsTaskAccessRes[iRow].Delete();
                                    }
                                }

                                oDtWBS_TASK_ACCESS_RES.AcceptChanges();

                                DataRow drCust;
                                string sLastEditedDt = string.Empty;

                                // A separate server time is fetched for these rows and stored as
                                // LAST_EDITED_ON.
                                iRetVal = oTools.GetDate(ref sLastEditedDt, ref sErr);

                                for (int iRow = 0; iRow < strUserArray.Length; iRow++)
                                {
                                    // Each name is trimmed, so a cell of "a, b,,c" adds the three
                                    // rows a, b and c.
                                    string strUserName = strUserArray[iRow].Trim().ToString();
                                    if (strUserName != string.Empty)
                                    {
                                        drCust = oDtWBS_TASK_ACCESS_RES.NewRow();
                                        // TASK_ID is assigned as text, and the column's own type
                                        // converts it.
                                        drCust["TASK_ID"] = oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString();
                                        drCust["LOGIN_NAME"] = strUserName.ToString();
                                        drCust["LAST_EDITED_BY"] = oTools.LoginName;
                                        drCust["LAST_EDITED_ON"] = sLastEditedDt;
                                        // The revision is taken from the matched detail row, so
                                        // every new access row carries the task's current
                                        // revision.
                                        drCust["TASK_REVNO"] = drCustProp["TASK_REVNO"].ToString();
                                        oDtWBS_TASK_ACCESS_RES.Rows.Add(drCust);
                                    }
                                }


                                // Makes the new access rows the baseline state of the table.
                                oDtWBS_TASK_ACCESS_RES.AcceptChanges();


                            }
                            catch (System.Exception) { }
                        }

                        #endregion



                        #region " update SQL Custom WBS_DETAILS "


                        // Custom fields are copied only when they are enabled and the import has a
                        // Genealogy Identifier column. A non-numeric identifier throws and aborts
                        // the merge.
                        if (iCustCharExists == 1 && oDs.Tables[0].Columns.Contains("Genealogy Identifier"))
                        {

                            string strGenKey;

                            // TASK_ID is parsed again here, so iTaskId always refers to the
                            // current row whether or not the detail merge ran.
                            iTaskId = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());
                            DataSet ods;
                            ods = new DataSet();
                            // Cleared so that the text getCustomeCharsOfTASK puts into sErr
                            // belongs to this call only.
                            sErr = string.Empty;
                            // An empty identifier skips the custom merge for the row.
                            if (oDs.Tables[0].Rows[iRecord]["Genealogy Identifier"].ToString().Length > 0)
                            {
                                // The identifier is parsed to an int before the call, and ods is
                                // filled by reference.
                                getCustomeCharsOfTASK(ref ods, Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["Genealogy Identifier"].ToString()), ref sErr);
                                if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                                {
                                    DataRow[] drcustchar;
                                    // Only the characteristic rows whose OBJ_TYPE_ID equals the
                                    // row's identifier are used.
                                    drcustchar = ods.Tables[0].Select("OBJ_TYPE_ID=" + oDs.Tables[0].Rows[iRecord]["Genealogy Identifier"]);

                                    DataRow[] oRow;
                                    oRow = null;
                                    // The revision lookup in oDsShared.Tables[1] runs only when at
                                    // least one characteristic matched.
                                    if (drcustchar != null && drcustchar.Length != 0)
                                        oRow = oDsShared.Tables[1].Select("TASK_ID=" + iTaskId);

                                    // The revision comes from oDsShared.Tables[1]. Custom rows are
                                    // matched on task, object type 1 and that revision.
                                    if (oRow != null && oRow.Length != 0 && int.TryParse(oRow[0]["TASK_REVNO"].ToString(), out iLatestTask) && oDsCustProperty != null && oDsCustProperty.Tables.Count > 0)
                                    {
                                        int iTableId = 0;
                                        for (int i = 0; i < drcustchar.Length; i++)
                                        {
                                            // Obsolete characteristics, names that were not
                                            // chosen, and empty or "NULL" values are skipped.
                                            int.TryParse(drcustchar[i]["IS_OBSOLETE"].ToString().Trim(), out iIsObso);
                                            // For example, IS_OBSOLETE "1" is skipped, while a
                                            // blank value parses to 0 and is kept.
                                            if (iIsObso == 1) continue;

                                            // CHAR_NAME must match one of the chosen names
                                            // exactly, or the characteristic is skipped.
                                            if (!oArrCustomNames.Contains(drcustchar[i]["CHAR_NAME"].ToString())) continue;


                                            string sCusVal = string.Empty;
                                            if (oDs.Tables[0].Columns.Contains(drcustchar[i]["CHAR_NAME"].ToString().Trim())) sCusVal = oDs.Tables[0].Rows[iRecord][drcustchar[i]["CHAR_NAME"].ToString()].ToString();
                                            // The check for "NULL" is case-sensitive, so "null" is
                                            // still copied.
                                            if (sCusVal.ToString().Equals(string.Empty) || sCusVal == "NULL") continue;

                                            if (drcustchar[i]["TABLE_ID"].ToString() != string.Empty)
                                                iTableId = Convert.ToInt32(drcustchar[i]["TABLE_ID"].ToString());


                                            // Custom rows are matched on OBJECT_ID, which holds
                                            // the task id.
                                            strGenKey = "OBJECT_ID";

                                            // An existing custom row is updated in place.
                                            // Otherwise a new row is added for this task and
                                            // revision.
                                            DataRow[] row1 = oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Select(" "+ strGenKey + "="+ iTaskId +" and OBJECT_TYPE=1 AND OBJECT_REV_NO="+ iLatestTask +"");

                                            // Only the first matching custom row is updated.
                                            if (row1 != null && row1.Length != 0)
                                            {
                                                try
                                                {
                                                    // FIELD_NAME names the target column. A
                                                    // characteristic whose column is missing from the
                                                    // custom table is skipped, because continue moves on
                                                    // to the next characteristic.
                                                    if (!oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns.Contains(drcustchar[i]["FIELD_NAME"].ToString())) continue;

                                                    // The raw import cell is written, not the sCusVal
                                                    // text checked above.
                                                    row1[0][drcustchar[i]["FIELD_NAME"].ToString()] = oDs.Tables[0].Rows[iRecord][drcustchar[i]["CHAR_NAME"].ToString()];

                                                }

                                                catch { }
                                            }

                                            else
                                            {

                                                try
                                                {

                                                    if (!oArrCustomNames.Contains(drcustchar[i]["CHAR_NAME"].ToString())) continue;
                                                    if (!oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Columns.Contains(drcustchar[i]["FIELD_NAME"].ToString())) continue;

                                                    // A new row fills only the type, task, revision and
                                                    // this one field. Its other columns keep their
                                                    // defaults.
                                                    drNewRow = oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].NewRow();
                                                    drNewRow["OBJECT_TYPE"] = 1;
                                                    drNewRow["OBJECT_ID"] = Convert.ToInt32(oDs.Tables[0].Rows[iRecord]["TASK_ID"].ToString());
                                                    drNewRow["OBJECT_REV_NO"] = iLatestTask;
                                                    drNewRow[drcustchar[i]["FIELD_NAME"].ToString()] = oDs.Tables[0].Rows[iRecord][drcustchar[i]["CHAR_NAME"].ToString()];

                                                    oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].Rows.Add(drNewRow);

                                                }
                                                catch { }

                                                // Runs after each add, so a second characteristic
                                                // for the same task finds this row through the
                                                // Select above and updates it.
                                                oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].AcceptChanges();

                                            }
                                        }
                                    }
                                }
                            }
                        }


                        #endregion


                    }

                #endregion



                #region "  UPDATE LINKED WBS - ONLY PREDECESSORS "

                // After the loop, predecessors from a project-plan file are resolved to task ids
                // through GetPredTaskIds and copied to the details table.
                if (oImportFileType == ImportFileTypes.MsProject)
                {
                    #region "   update predecessors field "

                    // The import must have a PREDECESSORS column for project-plan files. The
                    // filter expression fails without it, and the merge then returns -1.
                    DataRow[] drPred = oDs.Tables[0].Select("PREDECESSORS <>'' AND PREDECESSORS IS NOT NULL");

                    if (drPred != null && drPred.Length != 0)
                    {
                        // add PRED_TASK_IDS
                        if (!oDs.Tables[0].Columns.Contains("PRED_TASK_IDS")) oDs.Tables[0].Columns.Add("PRED_TASK_IDS", typeof(string));

                        // Both result columns are added only when at least one row has
                        // predecessors.
                        if (!oDs.Tables[0].Columns.Contains("PRED_DETAILS")) oDs.Tables[0].Columns.Add("PRED_DETAILS", typeof(string));

                        for (int i = 0; i < drPred.Length; i++)
                        {
                            if (drPred[i]["PREDECESSORS"].ToString().Length > 0)
                            {
                                // Both outputs are emptied before each call, so an empty result
                                // never keeps text from the previous row.
                                strPredWBSIds = string.Empty;

                                string strPredDetails = string.Empty;

                                // iRetCode is passed by value, so GetPredTaskIds cannot change it
                                // here.
                                int iRetCode = 0;


                                // GetPredTaskIds receives the raw predecessor text and the whole
                                // import table, and returns its results in the two ref strings.
                                GetPredTaskIds(drPred[i]["PREDECESSORS"].ToString(), ref strPredWBSIds, oDs.Tables[0], iRetCode, ref strPredDetails);

                                if (strPredWBSIds.Length > 0)
                                {
                                    drPred[i]["PRED_TASK_IDS"] = strPredWBSIds;
                                }


                                // An empty result leaves the cell DBNull. ToString then copies it
                                // into the details as an empty string.
                                if (strPredDetails.Length > 0)
                                {
                                    drPred[i]["PRED_DETAILS"] = strPredDetails;
                                }



                                // copy predecessors to WBS_DETAILS- for reference

                                DataRow[] drTemp;

                                // TASK_ID is compared as a quoted string here, so the DataTable
                                // expression converts it for the numeric column.
                                drTemp = oDtWBS_DETAILS.Select("TASK_ID ='" + drPred[i]["TASK_ID"].ToString() + "'");

                                // Tasks missing from the details copy keep their resolved
                                // predecessors only on the import row.
                                if (drTemp.Length != 0)
                                {
                                    drTemp[0]["PREDECESSORS"] = drPred[i]["PREDECESSORS"].ToString();
                                    drTemp[0]["PRED_TASK_IDS"] = drPred[i]["PRED_TASK_IDS"].ToString();
                                    drTemp[0]["PRED_DETAILS"] = drPred[i]["PRED_DETAILS"].ToString();
                                }

                                // Each row's predecessor edit becomes the baseline as soon as it
                                // is made.
                                oDtWBS_DETAILS.AcceptChanges();


                            }

                        }

                    }


                    #endregion



                    #region   " update LInked WBS from predessecors "

                    // The column exists only if the import already had it or if some row had
                    // predecessors above. Otherwise the linked table keeps the rows edited in the
                    // loop.
                    if (oDs.Tables[0].Columns.Contains("PRED_TASK_IDS"))
                    {
                        // All existing linked rows are replaced by one row per task with resolved
                        // predecessors. TASK_REVNO is 0, and SUC_TASKS is left empty.
                        DataRow[] arrDrPred = oDs.Tables[0].Select("PRED_TASK_IDS <>'' AND PRED_TASK_IDS IS NOT NULL");

                        if (arrDrPred != null && arrDrPred.Length != 0)
                        {
                            // The date is refreshed here, and the return value is not checked.
                            oTools.GetDate(ref strDate, ref sErr);
                            // Clear removes every row, including the rows of tasks without
                            // predecessors, rather than marking them as deleted.
                            oDtTASK_LINKED_WBS.Rows.Clear();


                            for (int i = 0; i < arrDrPred.Length; i++)
                            {
                                drNewRow = oDtTASK_LINKED_WBS.NewRow();
                                // An empty TASK_ID or WBS_ID leaves that column unset on the new
                                // row.
                                if (arrDrPred[i]["TASK_ID"].ToString() != string.Empty) drNewRow["TASK_ID"] = Convert.ToInt32(arrDrPred[i]["TASK_ID"].ToString());
                                if (arrDrPred[i]["WBS_ID"].ToString() != string.Empty) drNewRow["WBS_ID"] = Convert.ToInt32(arrDrPred[i]["WBS_ID"].ToString());
                                drNewRow["PRE_TASKS"] = arrDrPred[i]["PRED_TASK_IDS"].ToString();
                                // Rebuilt link rows always carry revision 0. PRED_DETAILS is
                                // copied only when it is not empty.
                                drNewRow["TASK_REVNO"] = 0;
                                drNewRow["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
                                drNewRow["CREATED_ON"] = Convert.ToDateTime(strDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                                if (arrDrPred[i]["PRED_DETAILS"].ToString() != string.Empty) drNewRow["PRED_DETAILS"] = arrDrPred[i]["PRED_DETAILS"].ToString();
                                oDtTASK_LINKED_WBS.Rows.Add(drNewRow);
                            }
                        }
                    }

                    #endregion
                }
                #endregion



                #region " save data"

                // Marks every merged table as unchanged. The caller then saves the table contents
                // themselves, not the DataRow change states.
                oDtWBS_DETAILS.AcceptChanges();
                oDtTASK_LINKED_WBS.AcceptChanges();
                oDtWBS_WFSTAGEDETAILS.AcceptChanges();
                if (oDsCustProperty != null && oDsCustProperty.Tables.Count > 0)
                {
                    // The custom table is looked up by the name it was given when the results
                    // arrived.
                    oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS"].AcceptChanges();
                }

                #endregion

                // Reached only when every step of the try block finished.
                iRetVal = 1;
            }

            catch (System.Exception err)
            {
                // On failure the progress bar is reset and the exception message is returned in
                // sErr. Tables that were already filled stay in the fields as they are.
                pgrsBar1.Value = 0;
                // The bar is hidden here, and the same reset runs again after the finally block.
                pgrsBar1.Visible = false;
                sErr = err.Message;
                iRetVal = -1;
            }

            finally
            {
                // This block runs on every exit, including the early returns after the snapshot
                // query.
                sqlArray = null;
                strDate = null;
                strPreTasks = null;
                strSucTasks = null;
                strPredWBSIds = null;
                chrArray = null;
                dsOldSlno = null;
                objTools = null;
                objSecurity = null;
                objflow = null;
                drCustProp = null;
                drNewRow = null;

                colNames1 = null;
                sqlArrayCustProp = null;

                // Runs last, after all the local references have been released.
                CallGarbageCollector();
            }

            // This runs on both success and failure.
            pgrsBar1.Value = 0;
            pgrsBar1.Visible = false;
            // Returns 1 when the whole merge finished, or -1 with the reason in sErr.
            return iRetVal;
        }
        #endregion
    }
}
