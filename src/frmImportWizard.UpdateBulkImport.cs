/*
 * Sends the error-free rows of an imported task sheet to the server as one bulk import into the
 * current WBS, then writes each row's outcome back onto the sheet. The single method drops rows
 * already flagged in IS_ERROR and loads the WBS's existing tasks into dsAfterImport. It builds new
 * task rows numbered after the highest existing SLNO and turns predecessor text into link rows. It
 * then fills the INPUT_MAIN and INPUT_TASK_LINKED_WBS tables of the schema from
 * GetSchemaBulkOperation before calling BulkImport. Rows with a process status of 1 are then
 * removed from oDsWrenchVsExcel, and the others carry the returned message in IS_ERROR or
 * IS_WARNING. The form fields bFailure, bSuccessWithFailure, iImportStatus and oDsImportSuccess
 * hold the outcome; oDsImportSuccess is read again by the next call.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WMsg;
using Shared;
using Utilities;
using List = System.Collections.Generic.List<Shared.NucleusEnumerators.Project.ProjectProperties>;
using Nucleus_GateWay;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Returns 1 when the import ran and no failure flag is set, and -1 on every other path,
        /// including any exception, which the catch turns into -1. rsErr is written only when the
        /// bulk-operation input ends up with no INPUT_MAIN rows. oDsNucleus_Data is replaced by the
        /// schema from GetSchemaBulkOperation, and after BulkImport it holds the per-row process
        /// status that the caller can still read.
        /// </summary>
        private int UpdateBulkImportBasedOnNucleus(DataSet oDsTasksToImport, ref DataSet oDsNucleus_Data, ref string rsErr)
        {
            bool ProceedforMspMapping = false, importbudget = false;
            // intTasksPresent stays 0 until the very end of the success path, and the finally
            // block uses that 0 to tell any early return or exception apart from a finished
            // import. IsPackageBasedprogress starts at -1 so that a failed project lookup is
            // distinguishable from a stored 0.
            int intTopMost = -1, TaskId = 0, intTasksPresent = 0, IsPackageBasedprogress = -1, TaskID_ = 0, iCheckBudDuration = -1, IDOC_ID = -1;
            string strMessage = string.Empty, strMessage2 = string.Empty, sTaskName = string.Empty, ErrorMessage = string.Empty;
            string dDate = string.Empty, stR = string.Empty;
            string[] arTempColumns = null;
            string[] arTaskGenealogyCloumnDBNames = null;
            DataRow newTaskLinkedRow = null;
            DataRow[] arrTempTaskRows = null, arrTempTaskRows1 = null, Rows = null, WrenchRows = null, arrLastRow = null, TaskIdRows = null;
            DataTable dt = new DataTable(), dtTaskLinked = new DataTable(), dtTemp = null, dtTasks = null, dtDocs = null, dtUpdatedRows = null, dtAdded = null;
            DataSet dsResult = null, dsAfterImport = new DataSet(), dsUpdateBulkImportToNucleus = new DataSet();
            WBSPublicTools oWBSPublicTools = null;
            cWorkBreakdownStructure oWorkBreakdownStructure = null;
            Shared.NucleusEnumerators.ReturnCode_Nucleus eRetVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.System;
            this.CreateHelpDataSet();

            try
            {
                // Leaves before the wait cursor is set, but the finally block still runs, so a
                // WbsId of 0 also sets bIsSuccess to false and clears the status text.
                if (WbsId == 0)
                    return -1;

                Cursor.Current = Cursors.WaitCursor;
                oTools.Msg("Importing in progress, please wait...");

                Rows = null;
                if (oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                {
                    // In a DataColumn filter a comparison with null is false, so this picks only
                    // rows whose IS_ERROR holds text; the next Select adds the null case
                    // explicitly, and together the two selections cover every row exactly once.
                    Rows = oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Select("IS_ERROR <>''");
                    if (Rows != null && Rows.Length > 0)
                        dt = Rows.CopyToDataTable<DataRow>();

                    Rows = oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Select("IS_ERROR ='' or IS_ERROR is null ");
                    if (Rows != null && Rows.Length > 0)
                    {
                        // Clone copies the structure of every table in oDsWrenchVsExcel but no
                        // rows, so after the merge the replacement dataset holds only the clean
                        // task rows and all of its other tables start empty. The flagged rows stay
                        // in dt, which is checked again after BulkImport to mark the whole import
                        // as failed.
                        oDsTasksToImport = oDsWrenchVsExcel.Clone();
                        DataTable dtout = Rows.CopyToDataTable<DataRow>();
                        oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Merge(dtout);
                    }
                    // Stops only when no clean rows are left (oDsTasksToImport then still holds the
                    // flagged rows) and at least one row carries an error. An input that was empty
                    // from the start goes on to the later steps.
                    if (Rows == null || Rows.Length == 0)
                    {
                        if (dt != null && dt.Rows.Count > 0 && dt.Select("IS_ERROR <>''  ").Length > 0)
                            return -1;
                    }
                }
                // Existing tasks of the WBS are loaded into dsAfterImport here, either from the
                // server or from details already held by the form. Any other source value leaves
                // dsAfterImport as an empty new DataSet, so the later reads of its TASKS table do
                // not find one.
                if (eFrom == WBSEnumerators.WorkBreakDownDetailsFrom.NUCLEUS)
                {
                    oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
                    // The list is split on commas only, so each column name keeps its surrounding
                    // spaces and line breaks when passed to GetTaskList; APPROVED_BY appears twice
                    // in the text and is passed twice.
                    string sTaskColumns = "IS_CHECKEDOUT, TASK_ID, WBS_ID, TASK_REVNO, SLNO, PARENT_ID, TASK_NAME, STATUS, FORECAST_START_DATE,      \r\n                            FORECAST_FINISH_DATE, ACT_START_DATE,CLIENT_REF, ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE,PLAN_START_DATE,PLAN_FINISH_DATE, DOC_CREATED_ON,     \r\n                            FORCAST_DATE,  MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY, ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL,  \r\n                            EARLY_START_DATE,EARLY_FINISH_DATE,EARLY_PERCENT,LATE_START_DATE,LATE_FINISH_DATE,LATE_PERCENT,   \r\n                            STATUS_UPDATE_METHOD,  IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE, IS_DOCUMENTTASK, IS_SUMMARY,   \r\n                            CUST_WEIGHTAGE,  CONTRIBUTION_TO_PROJECT, BUDGETED_COST, KEY_TASK_ID, BASELINE_START_DATE,  DOC_TASK,     \r\n                            BASELINE_FINISH_DATE, BASELINE_DURATION,CHECKLIST_ID, CHECK_LIST_DESC, DOC_ORGIN_CODE,     \r\n                            ORGIN_NAME_CODE, ORIGIN_NAME , APR_REQ_CODE,  CONSTRAINT_START, CONSTRAINT_FINISH, CONSTRAINT_CREATED_BY,      \r\n                            DOC_NO, SHEET_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, TASK_CHAR_GROUP_ID,  SYSTEM_ID, APP_STATUS_CODE,\r\n                            EXTERNAL_APPLINK_ID, LAST_EDITED_BY, LAST_EDITED_ON, RECIVE_BACK_ON, APPROVED_BY,  APPROVED_BY    \r\n                            ,APPROVED_ON, CLOSED_BY, CLOSED_ON, TASK_LEVEL, TASK_CODE, WORK_PERCENT,    \r\n                            PLANNED_PERCENT, FORECAST_PERCENT, SI_NO, GROUP_CODE,  UOM, QTY, PART_NO, GROUP_DESC, PART_DESCR,    \r\n                            SYS_PART_GENEALOGY_STRING, HAS_DOCUMENT, WF_TEAM_NAME, APR_REQ_DESC,  \r\n                            DOC_ORG_DESC,  GENO_KEY, GENEALOGY_STRING, DOC_GENO_KEY,  DOC_GENEALOGY_STRING,     \r\n                            PART_GENO_KEY,PART_GENEALOGY_STRING, AREACODE_ID, AREA_CODE, AREA_DESCRIPTION, NEXT_MAND_DATE,  \r\n                            HAS_LINKED_TASK, PREDECESSORS, PRED_TASK_IDS, PRED_DETAILS,CAN_VIEW,CAN_EDIT,CANT_VIEW_ALL_CHILD,CLIENT_CODE,RULE_SET_NAME,\r\n                            PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY,WEIGHTAGE,CONVERSION_FACTOR,AS_BUILT_QUANTITY,CONTRIBUTION_TOWARDS,ALPHA_VALUE,BETA_VALUE,BETA_INTERVAL,BETA_DISTRIBUTION_TYPE ";

                    // A non-Normal result with a message aborts through the catch; a non-Normal
                    // result with an empty message falls through and is caught only by the table
                    // count test below.
                    if (oWorkBreakdownStructure.GetTaskList(WbsId, sTaskColumns.Split(",".ToCharArray()), importbudget, ref dsAfterImport, ref dsUpdateBulkImportToNucleus, ref strMessage) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Normal)
                    {
                        if (strMessage.Length > 0)
                            throw new Exception(strMessage);
                    }
                    if (dsAfterImport == null || dsAfterImport.Tables.Count == 0)
                        return -1;
                }
                else if (eFrom == WBSEnumerators.WorkBreakDownDetailsFrom.MICROSOFTEXCEL)
                {
                    // When the form already holds WBS details with rows, those are merged into
                    // dsAfterImport instead of calling the server, and no cWorkBreakdownStructure
                    // is created on this branch.
                    if (oDtWBSDetails != null && oDtWBSDetails.Rows.Count > 0)
                    {
                        oDtWBS_DETAILS.Constraints.Clear();
                        oDtWBS_DETAILS.PrimaryKey = null;
                        dsAfterImport.Merge(oDtWBSDetails);

                    }
                    else
                    {
                        oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
                        // The sheet path asks for a longer list than the server path, adding
                        // WBS_CODE, the forecast, actual and budgeted figures, PLANNING_MODE and
                        // EDIT_ACTUAL.
                        string sTaskColumns = "IS_CHECKEDOUT, TASK_ID, WBS_ID, TASK_REVNO, SLNO, PARENT_ID, TASK_NAME, STATUS, FORECAST_START_DATE,      \r\n                            FORECAST_FINISH_DATE, ACT_START_DATE,CLIENT_REF, ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE,PLAN_START_DATE,PLAN_FINISH_DATE, DOC_CREATED_ON,     \r\n                            FORCAST_DATE,  MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY, ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL,  \r\n                            EARLY_START_DATE,EARLY_FINISH_DATE,EARLY_PERCENT,LATE_START_DATE,LATE_FINISH_DATE,LATE_PERCENT, \r\n                            STATUS_UPDATE_METHOD,  IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE, IS_DOCUMENTTASK, IS_SUMMARY,   \r\n                            CUST_WEIGHTAGE,  CONTRIBUTION_TO_PROJECT, BUDGETED_COST, KEY_TASK_ID, BASELINE_START_DATE,  DOC_TASK,     \r\n                            BASELINE_FINISH_DATE, BASELINE_DURATION,CHECKLIST_ID, CHECK_LIST_DESC, DOC_ORGIN_CODE,     \r\n                            ORGIN_NAME_CODE, ORIGIN_NAME , APR_REQ_CODE,  CONSTRAINT_START, CONSTRAINT_FINISH, CONSTRAINT_CREATED_BY,      \r\n                            DOC_NO, SHEET_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, TASK_CHAR_GROUP_ID,  SYSTEM_ID, APP_STATUS_CODE,\r\n                            EXTERNAL_APPLINK_ID, LAST_EDITED_BY, LAST_EDITED_ON, RECIVE_BACK_ON, APPROVED_BY,  APPROVED_BY    \r\n                            ,APPROVED_ON, CLOSED_BY, CLOSED_ON, TASK_LEVEL, TASK_CODE, WORK_PERCENT,    \r\n                            PLANNED_PERCENT, FORECAST_PERCENT, SI_NO, GROUP_CODE,  UOM, QTY, PART_NO, GROUP_DESC, PART_DESCR,    \r\n                            SYS_PART_GENEALOGY_STRING, HAS_DOCUMENT, WF_TEAM_NAME, APR_REQ_DESC,  \r\n                            DOC_ORG_DESC,  GENO_KEY, GENEALOGY_STRING, DOC_GENO_KEY,  DOC_GENEALOGY_STRING,     \r\n                            PART_GENO_KEY,PART_GENEALOGY_STRING, AREACODE_ID, AREA_CODE, AREA_DESCRIPTION, NEXT_MAND_DATE,  \r\n                            HAS_LINKED_TASK, PREDECESSORS, PRED_TASK_IDS, PRED_DETAILS,CAN_VIEW,CAN_EDIT,CANT_VIEW_ALL_CHILD,CLIENT_CODE,RULE_SET_NAME,PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY,\r\n                            WEIGHTAGE,CONVERSION_FACTOR,AS_BUILT_QUANTITY,CONTRIBUTION_TOWARDS,ALPHA_VALUE,BETA_VALUE,\r\n                            BETA_INTERVAL,BETA_DISTRIBUTION_TYPE,WBS_CODE,FORECAST_DURATION,FORECAST_COST,FORECAST_QUANTITY,ACTUAL_COST,ACTUAL_QUANTITY,BUDGETED_DURATION,PLANNING_MODE,EDIT_ACTUAL";

                        if (oWorkBreakdownStructure.GetTaskList(WbsId, sTaskColumns.Split(",".ToCharArray()), importbudget, ref dsAfterImport, ref dsUpdateBulkImportToNucleus, ref strMessage) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Normal)
                        {
                            if (strMessage.Length > 0)
                                throw new Exception(strMessage);
                        }
                        if (dsAfterImport == null || dsAfterImport.Tables.Count == 0)
                            return -1;
                    }
                }
                // Creates the instance for the branch that merged form-held details, since
                // GetSchemaBulkOperation and BulkImport below both need it.
                if (oWorkBreakdownStructure == null)
                    oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);


                // The flag is passed by reference and only the value 1 triggers the copy; any
                // other value, including the initial -1 when the call sets nothing, leaves the
                // weightage columns as read from the sheet.
                ChkBudDurationAsCustWeight(ref iCheckBudDuration);

                if (iCheckBudDuration == 1)
                {
                    for (int i = 0; i < oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count; i++)
                    {
                        if (oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("CONTRIBUTION_TO_PROJECT\\W") == true)  // this check is required if the column is not in the excel (ie disabled for columns back up)
                        {
                            // The target column CUST_WEIGHTAGE\W is not checked, so the copy
                            // relies on it being present whenever the source column is.
                            oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["CUST_WEIGHTAGE\\W"] =
                            oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["CONTRIBUTION_TO_PROJECT\\W"];
                        }
                    }
                }

                oTools.Msg("Updating to Server, please wait...");

                // Ensures the columns that later steps write or filter on exist in both sheet
                // tables; a sheet that already has them keeps its own column and type.
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Contains("TASK_ID"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Add("TASK_ID", typeof(int));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Contains("ROW_STATUS"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Add("ROW_STATUS", typeof(string));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Contains("TASK_REV_NO"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"].Columns.Add("TASK_REV_NO", typeof(int));

                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("TASK_ID"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("TASK_ID", typeof(int));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PARENT_ID"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("PARENT_ID", typeof(int));

                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_MILESTONE"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("IS_MILESTONE", typeof(int));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PERCENT_COMPLETED"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("PERCENT_COMPLETED", typeof(decimal));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("ALPHA_VALUE"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("ALPHA_VALUE", typeof(decimal));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("BETA_VALUE"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("BETA_VALUE", typeof(decimal));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("BETA_INTERVAL"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("BETA_INTERVAL", typeof(int));
                if (!oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("BETA_DISTRIBUTION_TYPE"))
                    oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("BETA_DISTRIBUTION_TYPE", typeof(int));

                oDsTasksToImport.AcceptChanges();

                //Setting revision 0 if task revision is null.
                if (oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("TASK_REVNO\\W"))
                {
                    // The column name holds a backslash, so it must be bracketed in the filter; a
                    // row that gets 0 here is treated like any other revision number further on.
                    Rows = oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Select("[TASK_REVNO\\W] is null");
                    if (Rows != null && Rows.Length > 0)
                    {
                        for (int ri = 0; ri <= Rows.Length - 1; ri++)
                        {
                            Rows[ri]["TASK_REVNO\\W"] = 0;
                        }
                    }
                }
                // These are references to the tables inside oDsTasksToImport, not copies, so the
                // column changes made through dtTasks below also change that dataset.
                dtTasks = oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"];
                dtDocs = oDsTasksToImport.Tables["WRENCH_EXCEL_DOCS"];

                // The copy of CHAR_LOV is kept aside and used only at the end, where ReplaceValues
                // maps its OBJECT_ID values onto the task ids assigned by the server.
                if (oDsTasksToImport.Tables.Contains("CHAR_LOV"))
                    dtTemp = oDsTasksToImport.Tables["CHAR_LOV"].Copy();

                if (!dtTasks.Columns.Contains("HAS_ATTACHMENTS"))
                {
                    dtTasks.Columns.Add("HAS_ATTACHMENTS", typeof(int));
                }
                if (oTools.IntegratePart == 0)
                {
                    ProceedforMspMapping = false;
                }
                else
                {
                    if (oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PART_NO\\W"))
                    {
                        ProceedforMspMapping = true;
                    }
                    else
                    {
                        ProceedforMspMapping = false;
                    }
                }
                // Any stored TASK_ID column, including the one added just above, is replaced by an
                // expression column, so a sheet row's TASK_ID always reads as its SL_NO and cannot
                // be written directly.
                if (dtTasks.Columns.Contains("TASK_ID"))
                {
                    dtTasks.Columns.Remove("TASK_ID");
                }
                dtTasks.Columns.Add("TASK_ID", typeof(int), "SL_NO");
                if (dtTasks.Columns.Contains("PARENT_ID"))
                {
                    dtTasks.Columns.Remove("PARENT_ID");
                }
                // PARENT_ID likewise becomes a computed copy of PARENT_TASK_SLNO, so parent links
                // are expressed as sheet row numbers until the server assigns real ids.
                dtTasks.Columns.Add("PARENT_ID", typeof(int), "PARENT_TASK_SLNO");
                // WORKSPACE_USER is added to TASKS only for the steps that follow and is removed
                // again before the predecessor processing.
                if (!dsAfterImport.Tables["TASKS"].Columns.Contains("WORKSPACE_USER"))
                {
                    dsAfterImport.Tables["TASKS"].Columns.Add("WORKSPACE_USER", typeof(string));
                    dsAfterImport.AcceptChanges();
                }
                int Sltask;

                // Numbering of new tasks continues after the highest existing SLNO: with existing
                // SLNOs up to 40, Sltask becomes 41 and TaskID_ becomes 40. An empty TASKS table
                // gives Sltask 1 and leaves TaskID_ at 0.
                Sltask = (dsAfterImport.Tables["TASKS"].Rows.Count == 0 ? 1 : Shared.DataSetTools.ExecuteExpressions(dsAfterImport.Tables["TASKS"], "SLNO", Shared.DataSetTools.Expression.Max, "") + 1);
                if (Sltask > 1)
                {
                    TaskID_ = Sltask - 1;
                }
                // A later batch's rows keep their sheet numbers (RecordCount, frmImportWizard.ProcessImportResult.cs), which count
                // the rows of the earlier batches that are already among the existing SLNOs.
                if (oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("RecordCount") && oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                    TaskID_ -= Convert.ToInt32(oDsTasksToImport.Tables["WRENCH_EXCEL_TASK"].Compute("MIN(RecordCount)", "")) - 1;
                // If every RecordCount value is null, MIN returns DBNull, the conversion above
                // throws, and the method ends with -1 through the catch. Otherwise, with a minimum
                // RecordCount of 101 and TaskID_ 40, TaskID_ becomes 40 - 100 = -60, the offset
                // later handed to GetPredTaskIds.
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("HAS_ATTACHMENTS") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("HAS_ATTACHMENTS", typeof(int));

                if (dsAfterImport.Tables["TASKS"].Columns.Contains("ALPHA_VALUE") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("ALPHA_VALUE", typeof(decimal));
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("BETA_VALUE") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("BETA_VALUE", typeof(decimal));
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("BETA_INTERVAL") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("BETA_INTERVAL", typeof(int));
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("BETA_DISTRIBUTION_TYPE") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("BETA_DISTRIBUTION_TYPE", typeof(int));
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("DOC_WF_TEAM_ID") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("DOC_WF_TEAM_ID", typeof(int));
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("DOC_WF_TEAM_NAME") == false)
                    dsAfterImport.Tables["TASKS"].Columns.Add("DOC_WF_TEAM_NAME", typeof(string));
                // Sltask is passed by reference, so AddNewTaskRow receives the next free SLNO and
                // the sheet rows and documents to turn into TASKS rows.
                AddNewTaskRow(ref dsAfterImport, dtTasks, dtDocs, ref Sltask);
                // PRED_DETAILS_STR is added only when dsAfterImport holds more than one table; it
                // is stripped again from oDsWrenchVsExcel after the import.
                if (dsAfterImport != null && dsAfterImport.Tables.Count > 1)
                {
                    if (dsAfterImport.Tables["TASKS"].Columns.Contains("PRED_DETAILS_STR") == false)
                        dsAfterImport.Tables["TASKS"].Columns.Add("PRED_DETAILS_STR", typeof(string));
                }
                dsAfterImport.AcceptChanges();
                // A positive iParentTaskIdForSubTasks means the new rows are sub-tasks of an
                // existing task, so that parent is added to both tables before they are merged;
                // the same id is passed to BulkImport later.
                if (iParentTaskIdForSubTasks > 0)
                {
                    AddParentTaskToTasks(ref dsAfterImport, ref dtTasks, ref strMessage);
                    dsAfterImport.AcceptChanges();
                }
                // Merging by table name adds WRENCH_EXCEL_DOCS and WRENCH_EXCEL_TASK to
                // dsAfterImport, which the empty-sheet prompt and the final TASK_ID mapping below
                // depend on.
                dsAfterImport.Merge(dtDocs);
                // Both form fields receive the sheet tasks as they stand before the merge,
                // expression columns included.
                this.oDtTasks = dtTasks.Copy();
                oDtExcelTaskDetails = dtTasks.Copy();
                dsAfterImport.Merge(dtTasks);
                dsAfterImport.AcceptChanges();

                oTools.Msg("Updating schedules of main tasks, please wait...");
                // The copy is taken before the status reset below, so oDsImportFromExcel keeps the
                // statuses exactly as imported.
                oDsImportFromExcel = dsAfterImport.Copy();
                // For each new row that has a workflow team and STATUS 2, the row is put back to
                // STATUS 1 with 0 percent and no actual start. An empty STATUS on such a row fails
                // the conversion and sends the method to the catch.
                arrTempTaskRows = dsAfterImport.Tables["TASKS"].Select("ROW_STATUS='A'");
                if (arrTempTaskRows.Length > 0)
                {
                    for (int j = 0; j < arrTempTaskRows.Length; j++)
                    {
                        if (arrTempTaskRows[j]["WF_TEAM_ID"].ToString() != "")
                        {
                            if (Convert.ToInt32(arrTempTaskRows[j]["STATUS"].ToString()) == 2)
                            {
                                arrTempTaskRows[j]["STATUS"] = 1;
                                arrTempTaskRows[j]["PERCENT_COMPLETED"] = 0;
                                arrTempTaskRows[j]["ACT_START_DATE"] = DBNull.Value;
                            }
                        }
                    }
                }
                arrTempTaskRows = null;
                dsAfterImport.AcceptChanges();

                if (dsAfterImport != null && dsAfterImport.Tables.Count > 0)
                {

                    // With no sheet task rows left, the user is asked whether to stop; the default
                    // button is No, which continues the import. Yes shows a copy of oDtHelps in a
                    // grid keyed on TASK_ID and returns -1.
                    if (!(dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0))
                    {
                        DialogResult dr;
                        dr = MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_450"), 2100155, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dr == System.Windows.Forms.DialogResult.Yes)
                        {
                            DataSet ds = new DataSet();
                            DataTable dt2 = oDtHelps.Copy();

                            ds.Tables.Add(dt2);
                            Utilities.frmHelpGrid ofrmhelp = new frmHelpGrid("Bulk created details.", ds, "TASK_ID");
                            ofrmhelp.ShowDialog();
                            ofrmhelp.Dispose();
                            return -1;
                        }
                    }
                }

                // Removes the temporary column before the task rows are copied into the
                // bulk-operation input.
                if (dsAfterImport.Tables["TASKS"].Columns.Contains("WORKSPACE_USER") == true)
                {
                    dsAfterImport.Tables["TASKS"].Columns.Remove("WORKSPACE_USER");
                    dsAfterImport.AcceptChanges();
                }
                dsAfterImport.AcceptChanges();

                arTempColumns = new string[0];
                if (oWBSPublicTools == null)
                    oWBSPublicTools = new WBSPublicTools(ref oTools);
                oWBSPublicTools.GetColumnsOfCustumChar(-999, ref arTempColumns);

                string sExc = "CLIENT_REF";
                oWBSPublicTools.sExcludedColumns = oWBSPublicTools.sExcludedColumns.Where(val => val != sExc).ToArray();

                arTempColumns = oWBSPublicTools.MergeStringArray(arTempColumns, oWBSPublicTools.sExcludedColumns);

                arTaskGenealogyCloumnDBNames = null;
                oWBSPublicTools.GetColumnsOfTaskAndDocGenealogy(ref arTaskGenealogyCloumnDBNames);

                if (arTaskGenealogyCloumnDBNames != null && arTaskGenealogyCloumnDBNames.Length > 0)
                {
                    arTempColumns = oWBSPublicTools.MergeStringArray(arTempColumns, arTaskGenealogyCloumnDBNames);
                }

                arTempColumns = oWBSPublicTools.MergeStringArray(arTempColumns, new string[] { "RULE_SET_NAME" });

                // Predecessors are resolved only when TASKS has rows and dsAfterImport holds more
                // than one table; otherwise dtTaskLinked stays an empty table with no columns and
                // no link rows are sent.
                if (dsAfterImport != null
                    && dsAfterImport.Tables.Count > 1
                    && dsAfterImport.Tables["TASKS"].Rows.Count > 0)
                {

                    if (dsAfterImport.Tables["TASKS"].Columns.Contains("PREDECESSORS"))
                    {

                        // Null PREDECESSORS already fail the <>'' test, so this selects every row
                        // with any predecessor text, whether existing or new.
                        arrTempTaskRows1 = dsAfterImport.Tables["TASKS"].Select("PREDECESSORS <>'' AND PREDECESSORS IS NOT NULL");

                        if (arrTempTaskRows1 != null && arrTempTaskRows1.Length > 0)
                        {
                            if (!dsAfterImport.Tables["TASKS"].Columns.Contains("PRED_TASK_IDS"))
                                dsAfterImport.Tables["TASKS"].Columns.Add("PRED_TASK_IDS", typeof(string));

                            if (!dsAfterImport.Tables["TASKS"].Columns.Contains("PRED_DETAILS"))
                                dsAfterImport.Tables["TASKS"].Columns.Add("PRED_DETAILS", typeof(string));

                            for (int PR = 0; PR < arrTempTaskRows1.Length; PR++)
                            {
                                sTaskName = string.Empty;
                                stR = string.Empty;

                                if (arrTempTaskRows1[PR]["PREDECESSORS"].ToString().Length > 0)
                                {
                                    // For each row, GetPredTaskIds returns the predecessor task
                                    // ids in sTaskName and the link details in stR, resolved
                                    // against TASKS with the TaskID_ offset computed above. Empty
                                    // results leave the row's existing PRED_TASK_IDS and
                                    // PRED_DETAILS untouched.
                                    GetPredTaskIds(arrTempTaskRows1[PR]["PREDECESSORS"].ToString(), ref sTaskName,
                                        dsAfterImport.Tables["TASKS"], TaskID_, ref stR);

                                    if (sTaskName.Length > 0) { arrTempTaskRows1[PR]["PRED_TASK_IDS"] = sTaskName; }

                                    if (stR.Length > 0) { arrTempTaskRows1[PR]["PRED_DETAILS"] = stR; }
                                }
                            }
                        }
                        // Only new rows, ROW_STATUS 'A', produce link rows; existing tasks keep
                        // their stored links even though their ids were recomputed above.
                        arrTempTaskRows1 = dsAfterImport.Tables["TASKS"].Select("PRED_TASK_IDS <>'' AND PRED_TASK_IDS IS NOT NULL AND ROW_STATUS = 'A'");

                        if (arrTempTaskRows1 != null && arrTempTaskRows1.Length > 0)
                        {
                            // GetDate supplies the date string that CREATED_ON is built from for
                            // every link row in this import.
                            oTools.GetDate(ref dDate, ref strMessage);

                            dtTaskLinked = new DataTable();

                            if (!dtTaskLinked.Columns.Contains("TASK_ID"))
                                dtTaskLinked.Columns.Add("TASK_ID", typeof(int));
                            if (!dtTaskLinked.Columns.Contains("WBS_ID"))
                                dtTaskLinked.Columns.Add("WBS_ID", typeof(int));
                            if (!dtTaskLinked.Columns.Contains("PRE_TASKS"))
                                dtTaskLinked.Columns.Add("PRE_TASKS", typeof(string));
                            if (!dtTaskLinked.Columns.Contains("TASK_REVNO"))
                                dtTaskLinked.Columns.Add("TASK_REVNO", typeof(int));
                            if (!dtTaskLinked.Columns.Contains("CREATED_BY"))
                                dtTaskLinked.Columns.Add("CREATED_BY", typeof(string));
                            if (!dtTaskLinked.Columns.Contains("CREATED_ON"))
                                dtTaskLinked.Columns.Add("CREATED_ON", typeof(DateTime));
                            if (!dtTaskLinked.Columns.Contains("ROW_STATUS"))
                                dtTaskLinked.Columns.Add("ROW_STATUS");
                            if (!dtTaskLinked.Columns.Contains("PRED_DETAILS"))
                                dtTaskLinked.Columns.Add("PRED_DETAILS");

                            dtTaskLinked.TableName = "TASK_LINKED_WBS";
                            newTaskLinkedRow = null;

                            for (int i = 0; i <= arrTempTaskRows1.Length - 1; i++)
                            {
                                newTaskLinkedRow = dtTaskLinked.NewRow();
                                // TASK_ID, WBS_ID and TASK_REVNO are converted only when present,
                                // so an empty value leaves the link row's column null rather than
                                // throwing.
                                if (arrTempTaskRows1[i]["TASK_ID"].ToString() != string.Empty)
                                    newTaskLinkedRow["TASK_ID"] = Convert.ToInt32(arrTempTaskRows1[i]["TASK_ID"].ToString());
                                if (arrTempTaskRows1[i]["WBS_ID"].ToString() != string.Empty)
                                    newTaskLinkedRow["WBS_ID"] = Convert.ToInt32(arrTempTaskRows1[i]["WBS_ID"].ToString());
                                newTaskLinkedRow["PRE_TASKS"] = arrTempTaskRows1[i]["PRED_TASK_IDS"].ToString();
                                if (arrTempTaskRows1[i]["TASK_REVNO"].ToString() != string.Empty)
                                    newTaskLinkedRow["TASK_REVNO"] = Convert.ToInt32(arrTempTaskRows1[i]["TASK_REVNO"].ToString());
                                newTaskLinkedRow["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
                                newTaskLinkedRow["CREATED_ON"] = Convert.ToDateTime(dDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                newTaskLinkedRow["ROW_STATUS"] = "A";
                                if (arrTempTaskRows1[i]["PRED_DETAILS"].ToString() != string.Empty)
                                    newTaskLinkedRow["PRED_DETAILS"] = arrTempTaskRows1[i]["PRED_DETAILS"].ToString();
                                dtTaskLinked.Rows.Add(newTaskLinkedRow);
                                newTaskLinkedRow = null;
                            }
                        }
                        arrTempTaskRows1 = null;
                    }
                }

                // A System return aborts; any other non-Normal return carries on with whatever
                // schema oDsNucleus_Data holds.
                eRetVal = oWorkBreakdownStructure.GetSchemaBulkOperation(ref oDsNucleus_Data, ref strMessage);
                if (eRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.System)
                    throw new Exception(strMessage);

                dtUpdatedRows = new DataTable();
                // The filter is left on the TASKS default view after this, and ToTable copies only
                // the new rows into dtAdded.
                dsAfterImport.Tables["TASKS"].DefaultView.RowFilter = "ROW_STATUS = 'A'";

                dtAdded = dsAfterImport.Tables["TASKS"].DefaultView.ToTable();

                // PROCESS_ID mirrors TASK_ID, the sheet row number of a new task. After
                // BulkImport, each result row is tied back to its sheet row by matching PROCESS_ID
                // against SL_NO.
                dtAdded.Columns.Add("PROCESS_ID", typeof(int), "TASK_ID");

                dtUpdatedRows = dtAdded.Copy();
                // PLANNED_PERCENT is left out of the rows merged into INPUT_MAIN.
                if (dtUpdatedRows != null && dtUpdatedRows.Columns.Contains("PLANNED_PERCENT"))
                {
                    dtUpdatedRows.Columns.Remove("PLANNED_PERCENT");
                }

                if (oDsNucleus_Data != null && oDsNucleus_Data.Tables.Count > 0 && dsAfterImport != null && dsAfterImport.Tables.Count > 0)
                {
                    // A failed merge is ignored, which can leave INPUT_MAIN without rows; the
                    // method then ends through the M_6022 branch with -1 instead of importing.
                    try
                    {
                        oDsNucleus_Data.Tables["INPUT_MAIN"].Merge(dtUpdatedRows);
                    }
                    catch { }
                }

                dtUpdatedRows = null;

                if (dtTaskLinked != null && dtTaskLinked.Rows.Count > 0)
                {

                    newTaskLinkedRow = null;
                    string[] arrprrTaskID = null;
                    string[] arrprTypes = null;
                    int intnum = -1;
                    int index = -1;
                    DataRow rowToConvert = null;
                    for (int i = 0; i < dtTaskLinked.Rows.Count; i++)
                    {
                        // TryParse writes 0 when WBS_ID is empty or not a number, so every
                        // converted link row gets some integer WBS_ID.
                        int.TryParse(dtTaskLinked.Rows[i]["WBS_ID"].ToString(), out intnum);
                        rowToConvert = dtTaskLinked.Rows[i];

                        // A link row is converted only when it has both predecessor ids and
                        // details; a row with ids but no details produces nothing.
                        if (rowToConvert["PRE_TASKS"].ToString() != "" && rowToConvert["PRED_DETAILS"].ToString() != "")
                        {
                            // Only a comma at position 1 or later selects the list path; a single
                            // id, or a value starting with a comma, takes the single-predecessor
                            // path below and is sent whole.
                            index = rowToConvert["PRE_TASKS"].ToString().IndexOf(",");
                            if (index >= 1)
                            {
                                arrprrTaskID = rowToConvert["PRE_TASKS"].ToString().Split(',');

                                // Ids and details are paired by position, so the details list is
                                // expected to hold at least as many entries as the id list.
                                arrprTypes = rowToConvert["PRED_DETAILS"].ToString().Split(',');
                                for (int x = 0; x < arrprrTaskID.Length; x++)
                                {
                                    newTaskLinkedRow = oDsNucleus_Data.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                                    newTaskLinkedRow["PROCESS_ID"] = rowToConvert["TASK_ID"];
                                    newTaskLinkedRow["WBS_ID"] = intnum;
                                    newTaskLinkedRow["TASK_ID"] = rowToConvert["TASK_ID"];
                                    newTaskLinkedRow["PRE_TASK_ID"] = arrprrTaskID[x];
                                    newTaskLinkedRow["TASK_REVNO"] = rowToConvert["TASK_REVNO"];
                                    newTaskLinkedRow["CREATED_BY"] = rowToConvert["CREATED_BY"];
                                    newTaskLinkedRow["CREATED_ON"] = rowToConvert["CREATED_ON"];
                                    try
                                    {
                                        // The leading letters become TYPE and the rest becomes
                                        // LAG: "SS+2" gives SS and "+2", while "3" gives an empty
                                        // type and a lag of "3". A details list shorter than the
                                        // id list throws here, leaving TYPE and LAG unset for that
                                        // link.
                                        Match match = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z]+").Match(arrprTypes[x]);
                                        newTaskLinkedRow["TYPE"] = match.Value;
                                        newTaskLinkedRow["LAG"] = arrprTypes[x].ToString().Substring(match.Length);
                                    }
                                    catch { }
                                    // An empty or unset type falls back to FS.
                                    if (newTaskLinkedRow["TYPE"].ToString() == string.Empty)
                                    {
                                        newTaskLinkedRow["TYPE"] = "FS";
                                    }
                                    oDsNucleus_Data.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(newTaskLinkedRow);
                                }
                            }
                            else
                            {
                                // The single-predecessor path parses the whole PRED_DETAILS value
                                // the same way, without a try, so an exception here ends the
                                // method through the catch.
                                newTaskLinkedRow = oDsNucleus_Data.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                                newTaskLinkedRow["PROCESS_ID"] = rowToConvert["TASK_ID"];
                                newTaskLinkedRow["WBS_ID"] = intnum;
                                newTaskLinkedRow["TASK_ID"] = rowToConvert["TASK_ID"];
                                newTaskLinkedRow["PRE_TASK_ID"] = rowToConvert["PRE_TASKS"];
                                newTaskLinkedRow["TASK_REVNO"] = rowToConvert["TASK_REVNO"];
                                newTaskLinkedRow["CREATED_BY"] = rowToConvert["CREATED_BY"];
                                newTaskLinkedRow["CREATED_ON"] = rowToConvert["CREATED_ON"];

                                Match match = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z]+").Match(rowToConvert["PRED_DETAILS"].ToString());
                                newTaskLinkedRow["TYPE"] = match.Value;
                                newTaskLinkedRow["LAG"] = rowToConvert["PRED_DETAILS"].ToString().Substring(match.Length);
                                if (newTaskLinkedRow["TYPE"].ToString() == string.Empty)
                                {
                                    newTaskLinkedRow["TYPE"] = "FS";
                                }
                                oDsNucleus_Data.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(newTaskLinkedRow);
                            }
                        }
                    }
                }

                // The progress bar moves to 30 and then 50 around the steps that complete the bulk
                // input: UpdateBulkImportFinalizeforNucleus and the rule set data.
                vProgressChange(30);
                UpdateBulkImportFinalizeforNucleus(dsAfterImport, ref oDsNucleus_Data);
                MakeDataforRuleSet(ref oDsNucleus_Data, ref strMessage);
                vProgressChange(50);

                if (dsAfterImport != null
                    && dsAfterImport.Tables.Count > 0)
                {
                    // The custom property step receives a copy of the merged sheet rows on their
                    // own, so it cannot alter dsAfterImport.
                    dsResult = new DataSet();

                    if (dsAfterImport.Tables.Contains("WRENCH_EXCEL_TASK"))
                        dsResult.Tables.Add(dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Copy());

                    dsResult.AcceptChanges();
                    MakeSqlForCustomProperty(ref dsResult, ref oDsNucleus_Data, ref strMessage);
                }

                if (oDsNucleus_Data != null && oDsNucleus_Data.Tables.Count > 0 && oDsNucleus_Data.Tables.Contains("INPUT_MAIN") && oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count > 0)
                {

                    ErrorMessage = string.Empty;

                    // oDsImportSuccess holds the rows that did not finish in an earlier call. Each
                    // new INPUT_MAIN row whose TASK_ID matches one of them, with a non-zero
                    // PARENT_ID there, takes over that PARENT_ID.
                    if (oDsImportSuccess != null && oDsImportSuccess.Tables.Count > 0 && oDsImportSuccess.Tables[0].Rows.Count > 0)
                    {
                        Rows = null;
                        for (int r = 0; r < oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count; r++)
                        {

                            Rows = oDsImportSuccess.Tables[0].Select("TASK_ID=" + System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r]["TASK_ID"].ToString()) + "AND ISNULL(PARENT_ID,0) <> 0");
                            if (Rows != null && Rows.Length > 0)
                            {

                                oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r]["PARENT_ID"] = Rows[0]["PARENT_ID"];
                            }
                        }
                        // Clearing the field lets this call refill it from its own unfinished rows
                        // after BulkImport.
                        oDsImportSuccess = null;
                    }

                    DataSet dsDetails = new DataSet();
                    List lstProp = new List();
                    cProject objProject = new cProject(ref oTools);
                    lstProp.Add(Shared.NucleusEnumerators.Project.ProjectProperties.project_properties);
                    // A failure to read the project properties aborts before BulkImport, so
                    // nothing is sent.
                    if (objProject.GetProjectDetails(iOrderId, oTools.LoginName, ref dsDetails, lstProp, ref ErrorMessage) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Normal)
                    {
                        strMessage = ErrorMessage;
                        throw new Exception(strMessage);
                    }

                    if (dsDetails != null && dsDetails.Tables.Count > 0 && dsDetails.Tables[0].Rows.Count > 0)
                    {
                        // TryParse writes 0 when IS_PACKAGE_BASED_PROGRESS is empty or not a
                        // number, so only a missing details row leaves the -1 that skips the
                        // parent rule below.
                        int.TryParse(dsDetails.Tables[0].Rows[0]["IS_PACKAGE_BASED_PROGRESS"].ToString(), out IsPackageBasedprogress);
                    }
                    vProgressChange(70);
                    // From here on the wizard no longer offers cancel, because the bulk call is
                    // about to run.
                    wpComplition.AllowCancel = false;

                    // The first row of the first task table supplies the TASK_ID of the WBS's
                    // first task. Each row keeps its own SLNO and GENO_KEY.
                    TaskId = System.Convert.ToInt32(dsAfterImport.Tables[0].Rows[0]["TASK_ID"].ToString());

                    // Without package-based progress, the first new row, when it has no parent,
                    // is placed under the WBS's first existing task (not under itself in an empty
                    // WBS). A value of -1 means the project lookup found nothing, and the first
                    // row keeps its parent.
                    if (IsPackageBasedprogress == 0 && oDsNucleus_Data.Tables[0].Rows[0]["PARENT_ID"] == DBNull.Value && dsAfterImport.Tables[0].Rows[0]["ROW_STATUS"].ToString() != "A")
                        oDsNucleus_Data.Tables[0].Rows[0]["PARENT_ID"] = TaskId;
                    oDsNucleus_Data.AcceptChanges();

                    // The return value is not inspected; the outcome is read from the
                    // _PROCESS_STATUS_ column that BulkImport leaves on the INPUT_MAIN rows.
                    eRetVal = oWorkBreakdownStructure.BulkImport(ref oDsNucleus_Data, WbsId, iParentTaskIdForSubTasks, ref strMessage);

                    vProgressChange(100);

                    // Without rows or without the status column there is nothing to map back; the
                    // else branch then raises BulkImport's message, or continues toward the
                    // success path when that message is empty.
                    if (oDsNucleus_Data != null && oDsNucleus_Data.Tables.Count > 0 && oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count > 0 && oDsNucleus_Data.Tables["INPUT_MAIN"].Columns.Contains("_PROCESS_STATUS_"))
                    {
                        try
                        {
                            // A mix of rows with status 1 or 2 and rows with status -1 marks the
                            // import as partly successful.
                            if (oDsNucleus_Data.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_= 1 OR _PROCESS_STATUS_= 2").Length > 0 && oDsNucleus_Data.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_= -1").Length > 0)
                                bImportOperationSuccessWithAnyTask = true;

                            // Rows whose status is not 1 are kept in oDsImportSuccess, unless it
                            // is already set, so the next call can borrow their parents; null
                            // statuses fail the comparison and are not kept.
                            DataRow[] rowsFix = oDsNucleus_Data.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_<> 1");
                            if (rowsFix != null && rowsFix.Length > 0 && oDsImportSuccess == null)
                            {
                                oDsImportSuccess = oDsNucleus_Data.Clone();
                                oDsImportSuccess.Merge(rowsFix);
                            }

                            if (rowsFix != null)
                            {
                                if (rowsFix.Length > 0)
                                {
                                    // bSuccessWithFailure is set only when some but not all rows
                                    // lack status 1: with 10 rows and 3 of them not 1 it becomes
                                    // true, while with all 10 not 1 it keeps its previous value.
                                    if (rowsFix.Length != oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count)
                                        bSuccessWithFailure = true;
                                }
                            }
                            else if (rowsFix == null || rowsFix.Length == 0)
                            {
                                bSuccessWithFailure = false;
                            }
                        }
                        catch {}

                        if (oDsWrenchVsExcel == null || oDsWrenchVsExcel.Tables.Count < 0)
                        {
                            return -1;
                        }
                        // Both error columns are ensured up front because the loop below falls
                        // back to IS_ERROR1 when IS_ERROR cannot be written.
                        if (!oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR"))
                            oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Add("IS_ERROR", typeof(string));
                        if (!oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR1"))
                            oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Add("IS_ERROR1", typeof(string));
                        for (int r1 = 0; r1 < oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count; r1++)
                        {
                            if (oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_PROCESS_STATUS_"].ToString() != string.Empty)
                            {
                                if (System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_PROCESS_STATUS_"].ToString()) != 1)
                                {
                                    // The sheet row whose SL_NO equals the result row's PROCESS_ID
                                    // receives the result; a result with no matching sheet row is
                                    // skipped.
                                    WrenchRows = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Select("SL_NO=" + System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["PROCESS_ID"].ToString()));

                                    if (WrenchRows != null && WrenchRows.Length > 0)
                                    {
                                        if (System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_PROCESS_STATUS_"].ToString()) == -1)
                                        {
                                            try
                                            {
                                                // The server message is appended to any text already
                                                // in IS_ERROR, so earlier validation text stays in
                                                // front of it.
                                                WrenchRows[0]["IS_ERROR"] = WrenchRows[0]["IS_ERROR"].ToString() + oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_NUCLEUS_ERROR_MESSAGE_"];
                                                bFailure = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                // Only an exception whose message mentions "read
                                                // only" is handled, by writing the server message to
                                                // IS_ERROR1; any other failure to write IS_ERROR is
                                                // dropped without setting bFailure.
                                                if (ex.Message.Contains("read only"))
                                                {

                                                    if (!oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR1"))
                                                        oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Add("IS_ERROR1", typeof(string));
                                                    WrenchRows[0]["IS_ERROR1"] = oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_NUCLEUS_ERROR_MESSAGE_"];

                                                    bFailure = true;
                                                }
                                            }
                                        }
                                        else if (System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_PROCESS_STATUS_"].ToString()) == 2)
                                        {
                                            // Status 2 stores the message in IS_WARNING and also
                                            // sets bFailure, so a warning alone makes the method
                                            // return -1 and sets iImportStatus to 2.
                                            iImportStatus = 2;
                                            WrenchRows[0]["IS_WARNING"] = oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["_NUCLEUS_ERROR_MESSAGE_"];
                                            bWarning = true;
                                            bFailure = true;
                                        }

                                        if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR") && oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR1"))
                                        {
                                            // When no row holds text in IS_ERROR, that column is
                                            // dropped and IS_ERROR1 is renamed to IS_ERROR, so
                                            // messages written through the read-only fallback
                                            // appear under the usual column name.
                                            TaskIdRows = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Select("IS_ERROR is not null and IS_ERROR<>''");
                                            if (TaskIdRows.Length == 0)
                                            {
                                                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("IS_ERROR");
                                                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["IS_ERROR1"].ColumnName = "IS_ERROR";
                                            }
                                        }

                                    }

                                }
                                else
                                {
                                    try
                                    {
                                        // Status 1 rows are removed from oDsWrenchVsExcel, leaving
                                        // only failed and warned rows there; AcceptChanges first
                                        // turns the marking into real removals, and any exception
                                        // here is ignored.
                                        oDsWrenchVsExcel.AcceptChanges();
                                        WrenchRows = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Select("SL_NO=" + System.Convert.ToInt32(oDsNucleus_Data.Tables["INPUT_MAIN"].Rows[r1]["PROCESS_ID"].ToString()));
                                        if (WrenchRows != null && WrenchRows.Length > 0)
                                        {
                                            bool b = false;
                                            // For MS Project imports, a PARENT_ID column is added
                                            // while the row is removed and is dropped again right
                                            // after, but only when it was added here.
                                            if (oImportFileType == ImportFileTypes.MsProject)
                                            {
                                                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PARENT_ID") == false)
                                                {
                                                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Add("PARENT_ID", typeof(int));
                                                    b = true;
                                                }
                                            }
                                            oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Remove(WrenchRows[0]);
                                            if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PARENT_ID") && b == true)
                                                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("PARENT_ID");
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                        }
                        // Any status -1 row sets iImportStatus to 0, overriding the 2 set by
                        // warnings.
                        if (oDsNucleus_Data != null && oDsNucleus_Data.Tables.Contains("INPUT_MAIN") && oDsNucleus_Data.Tables["INPUT_MAIN"].Rows.Count > 0 &&
                            oDsNucleus_Data.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = -1").Length > 0)
                        {
                            iImportStatus = 0;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                        // Rows rejected before sending also make the whole import count as failed;
                        // with rows imported beside them, it is the partial failure.
                        if (dt != null && dt.Rows.Count > 0 && dt.Select("IS_ERROR <>''") .Length > 0) bFailure = true;
                        // A failure flag together with at least one imported or warned row also
                        // counts as partial success, which covers rows rejected before sending.
                        if (bFailure && oDsNucleus_Data.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_= 1 OR _PROCESS_STATUS_= 2").Length > 0) bImportOperationSuccessWithAnyTask = true;
                        // The helper columns added for the import are removed from
                        // oDsWrenchVsExcel, so it goes back to the sheet's own columns plus the
                        // error and warning text.
                        if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("TASK_ID")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("TASK_ID");
                        if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PARENT_ID")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("PARENT_ID");
                        if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("HAS_ATTACHMENTS")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("HAS_ATTACHMENTS");
                        if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PRED_DETAILS_STR")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("PRED_DETAILS_STR");
                    }
                    else
                    {
                        // With no status column to read, a non-empty message from BulkImport or an
                        // earlier step aborts through the catch.
                        if (strMessage.Length > 0)
                            throw new Exception(strMessage);
                    }

                }
                else
                {
                    // Reached when the bulk input ended up without rows; the caller receives the
                    // M_6022 text in rsErr.
                    rsErr = WMsg.MsgManager.GetMessage("M_6022");
                    return -1;
                }

                // The sheet table's TASK_ID and PARENT_ID are replaced by plain writable integer
                // columns, so the ids returned by the server can be stored; PARENT_ID is left
                // null.
                if (dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("TASK_ID")) dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("TASK_ID");
                dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("TASK_ID", typeof(int));

                if (dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("PARENT_ID")) dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("PARENT_ID");
                dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Columns.Add("PARENT_ID", typeof(int));
                if(dsAfterImport!=null && dsAfterImport.Tables.Count>0 && dsAfterImport.Tables.Contains("WRENCH_EXCEL_TASK"))
                {
                    for (int i = 0; i <dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count ; i++)
                    {
                        if(dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["SL_NO"].ToString().Length>0)
                        {
                            // A sheet row with SL_NO 12 takes the TASK_ID of the INPUT_MAIN row
                            // with PROCESS_ID 12 and status 1. A row without such a match, or
                            // without an SL_NO, gets 0.
                            arrLastRow = oDsNucleus_Data.Tables["INPUT_MAIN"].Select("PROCESS_ID =" + dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["SL_NO"] + " AND _PROCESS_STATUS_  = 1");

                            if(arrLastRow!=null && arrLastRow.Length==0)
                            {
                                dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["TASK_ID"] = 0;
                                continue;
                            }
                        }
                        else
                        {
                            dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["TASK_ID"] = 0;
                            continue;
                        }
                        dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows[i]["TASK_ID"] = arrLastRow[0]["TASK_ID"];
                    }
                }
                dsAfterImport.AcceptChanges();
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    // CHAR_LOV values keyed by sheet row are moved onto the new task ids; a failed
                    // replacement only appends to strMessage and does not stop the method.
                    if (dsAfterImport.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                        if (ReplaceValues(dsAfterImport.Tables["WRENCH_EXCEL_TASK"], ref dtTemp, "OBJECT_ID", "TASK_ID", true, ref strMessage) != 1)
                            strMessage += "Failed to change the values";

                }

                // The TASK_ID mapping above still runs before this return, so dsAfterImport
                // carries the ids of the rows that did import even when the method reports -1.
                if (bFailure == true)
                {
                    return -1;
                }
                // On success the sheet table is removed, so dsAfterImport holds only the task and
                // document tables.
                dsAfterImport.Tables.Remove("WRENCH_EXCEL_TASK");
                dsAfterImport.AcceptChanges();

                // Setting intTasksPresent here keeps the finally block from treating this call as
                // failed.
                intTasksPresent = 1;
                bAddSubTaskSucceded = true;
                // One log entry records the WBS update with its revision number.
                oTools.WriteLog(Shared.Enumerators.LogOperations.Update, Shared.Enumerators.Objects.WBS, WbsId, 0, 0, "Updated WBS from Excel File", iWbsRevNo, ref strMessage);
                // For MS Project imports, the source file is stored as an MSP_FILE document when a
                // path is set, and the file details are saved when the bulk input holds rows;
                // neither result changes the return value.
                if (oImportFileType == ImportFileTypes.MsProject)
                {
                    DocumentTools oDocTools1 = new DocumentTools(ref oTools);
                    if ((sFilePath != null && (sFilePath.Length > 0)))
                        intTopMost = oDocTools1.Add_File(ref IDOC_ID, sFilePath, ref strMessage, Shared.NucleusEnumerators.Document.DocumentType.MSP_FILE);

                    if (oDsNucleus_Data != null && oDsNucleus_Data.Tables.Count > 0 && oDsNucleus_Data.Tables[0].Rows.Count > 0)
                    {
                        intTopMost = SaveFIleDetailsForMSP(oDsNucleus_Data, ref strMessage);
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Only the exception text is kept; the finally block shows it to the user with the
                // M_6022 message.
                strMessage2 = ex.Message;

                return -1;
            }
            finally
            {
                try
                {
                    // intTasksPresent is still 0 on every return except success, so each failed or
                    // cancelled call sets bIsSuccess to false. A message box appears only when an
                    // exception was caught.
                    if (intTasksPresent == 0)
                    {
                        oTools.Msg("Removing imported documents");
                        DocumentTools oDocTools1 = new DocumentTools(ref oTools);

                        if (strMessage2.Length > 0)
                            MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6022"), 2100149, true) + "\n\n" + strMessage2, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        bIsSuccess = false;
                    }
                }
                catch
                {


                }
                // The cursor and the status text are always reset; the file path stays for the
                // next batch, whose tasks are linked to the same MS Project file.

                oTools.Msg();
                Cursor.Current = Cursors.Default;

            }
        }

    }
}
