/*
 * Gives the export table's columns readable captions and loads the data the wizard form needs for
 * task resources, task links and custom task properties. AddCaptionsToColumns first labels
 * custom-property columns from a definitions table at index 2 of oDsCustomNew, using its
 * FIELD_NAME, CHAR_NAME and IS_SELECTED columns, the same shape that GetTaskCustomProperty's slot
 * 2 query returns. It then applies fixed captions, which win over any custom one.
 * GetTaskResourcess_Pre_Succ_Tasks sends two queries in a single GetData call and reports 1 or -1.
 * GetTaskCustomProperty runs GetWrenchData in order: geno key lists, then the highest custom table
 * id with the task field names, then a five-slot query shaped by the first two. The methods share
 * the form's oTools, WbsId, oDtSubTaskInfo and oDtExportData.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using System.Resources;
using DevExpress.XtraTreeList;
using Shared;
using CustomProperties;
using Utilities;

namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
    {
        //Function for Adding captions to columns
        private void AddCaptionsToColumns()
        {
            // The whole method sits in one try. Reading FIELD_NAME or CHAR_NAME from a definitions
            // table that lacks either column throws, and control jumps to the catch at the end, so
            // neither the remaining custom captions nor any fixed caption is applied.
            try
            {
                // A null export table leaves everything untouched. The outer guard covers the
                // custom-property captions and the fixed captions alike.
                if (oDtExportData != null)
                {
                    // Custom-property captions need the definitions table at index 2 of
                    // oDsCustomNew. When that set is missing or has fewer than three tables, only
                    // the fixed captions are applied.
                    if (oDsCustomNew != null)
                    {
                        // Checking the count before indexing avoids an IndexOutOfRangeException
                        // from Tables[2]. A set holding two tables, for example, goes straight to
                        // the fixed captions.
                        if (oDsCustomNew.Tables.Count > 2)
                        {
                            // An empty definitions table skips the selection step, and the fixed
                            // captions still run.
                            if (oDsCustomNew.Tables[2].Rows.Count > 0)
                            {
                                DataRow[] drCharValuesSelected = null;
                                // Only definitions flagged IS_SELECTED=1 get a caption. The
                                // definition query returns 0 in IS_SELECTED for every row, so a
                                // row is labelled only after something sets its flag to 1.
                                drCharValuesSelected = oDsCustomNew.Tables[2].Select("IS_SELECTED=1");
                                // DataTable.Select returns an empty array when no row matches.
                                // With no selected definitions the length test fails and no custom
                                // caption is set.
                                if (drCharValuesSelected != null && drCharValuesSelected.Length > 0)
                                {
                                    // Rows are visited in table order. If two selected definitions
                                    // share one FIELD_NAME, each overwrites the caption, so the
                                    // later row's CHAR_NAME is the one that stays.
                                    for (int iNCnt = 0; iNCnt < drCharValuesSelected.Length; iNCnt++)
                                    {
                                        // A selected property whose FIELD_NAME is not an export
                                        // column is ignored.
                                        if (oDtExportData.Columns.Contains(drCharValuesSelected[iNCnt]["FIELD_NAME"].ToString()) == true)
                                        {
                                            // The property name is wrapped in square brackets, so
                                            // a "Colour" property shows as "[Colour]". This keeps
                                            // custom columns apart from the fixed captions below.
                                            // The fixed captions run afterwards, so a FIELD_NAME
                                            // equal to one of the fixed names would end up with
                                            // the fixed caption.
                                            oDtExportData.Columns[drCharValuesSelected[iNCnt]["FIELD_NAME"].ToString()].Caption = "[" + drCharValuesSelected[iNCnt]["CHAR_NAME"].ToString() + "]";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #region "Task Schedule"
                    // The fixed captions run after the custom ones and overwrite any caption
                    // already on the same column.
                    if (oDtExportData.Columns.Contains("TASK_CODE"))
                    {
                        // Setting Caption leaves ColumnName as TASK_CODE, so every Contains check
                        // and indexer lookup by name is unaffected and only the displayed header
                        // text changes. A column that is never captioned shows its ColumnName,
                        // because DataColumn.Caption falls back to it.
                        oDtExportData.Columns["TASK_CODE"].Caption = "Task Code";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("TASK_NAME"))
                    {
                        // DataColumnCollection.Contains and the string indexer fall back to a
                        // case-insensitive match when no exact name exists, so a column named
                        // task_name would also receive this caption.
                        oDtExportData.Columns["TASK_NAME"].Caption = "Task Name";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("FORECAST_START_DATE"))
                    {
                        // Each block tests Contains before indexing, because the string indexer
                        // returns null for an absent column and setting Caption on null would
                        // throw. An export without forecast dates skips these two blocks.
                        oDtExportData.Columns["FORECAST_START_DATE"].Caption = "Forecasted Start";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("FORECAST_FINISH_DATE"))
                    {
                        oDtExportData.Columns["FORECAST_FINISH_DATE"].Caption = "Forecasted Finish";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PLAN_START_DATE"))
                    {
                        oDtExportData.Columns["PLAN_START_DATE"].Caption = "Planned Start";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PLAN_FINISH_DATE"))
                    {
                        oDtExportData.Columns["PLAN_FINISH_DATE"].Caption = "Planned Finish";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PERCENT_COMPLETED"))
                    {
                        // PERCENT_COMPLETED, WORK_PERCENT and PLANNED_PERCENT receive three
                        // distinct captions. Only the header text is set, and the stored numbers
                        // are not scaled or formatted here.
                        oDtExportData.Columns["PERCENT_COMPLETED"].Caption = "Percentage Completed";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("WORK_PERCENT"))
                    {
                        oDtExportData.Columns["WORK_PERCENT"].Caption = "Work Completed";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PLANNED_PERCENT"))
                    {
                        oDtExportData.Columns["PLANNED_PERCENT"].Caption = "Planned Percentage";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("GENEALOGY_STRING"))
                    {
                        // The task, document and part genealogy string columns each get their own
                        // caption, so a table holding all three shows them apart.
                        oDtExportData.Columns["GENEALOGY_STRING"].Caption = "Task Genealogy";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("DOC_GENEALOGY_STRING"))
                    {
                        oDtExportData.Columns["DOC_GENEALOGY_STRING"].Caption = "Document Genealogy";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PART_GENEALOGY_STRING"))
                    {
                        oDtExportData.Columns["PART_GENEALOGY_STRING"].Caption = "Part Genealogy";
                    }
                    #endregion;

                    #region "Document Schedule"
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("DOC_NO"))
                    {
                        // Each column name is tested only once in the whole method, so the order
                        // of the fixed blocks does not change the result. Only their position
                        // after the custom captions matters.
                        oDtExportData.Columns["DOC_NO"].Caption = "Document Number";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("SHEET_NO"))
                    {
                        oDtExportData.Columns["SHEET_NO"].Caption = "Sheet Number";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("VENDOR_DOC_NO"))
                    {
                        oDtExportData.Columns["VENDOR_DOC_NO"].Caption = "Vendor Document Number";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CLIENT_DOC_NO"))
                    {
                        oDtExportData.Columns["CLIENT_DOC_NO"].Caption = "Client Document Number";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("GROUP_CODE"))
                    {
                        // GROUP_CODE and GROUP_DESC are shown as "System" rather than "Group"; any
                        // code matching by caption must use the System wording.
                        oDtExportData.Columns["GROUP_CODE"].Caption = "System Code";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("GROUP_DESC"))
                    {
                        oDtExportData.Columns["GROUP_DESC"].Caption = "System Description";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("APP_STATUS_CODE"))
                    {
                        // The suffixes (Internal) and (Client) keep APP_STATUS_CODE apart from
                        // CLIENT_CODE, which receives the client approval caption just below.
                        oDtExportData.Columns["APP_STATUS_CODE"].Caption = "Approval Status Code(Internal)";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CLIENT_CODE"))
                    {
                        // CLIENT_CODE is captioned as the client approval status code, not as a
                        // client identifier.
                        oDtExportData.Columns["CLIENT_CODE"].Caption = "Approval Status Code(Client)";
                    }
                    #endregion;

                    #region "Document Schedule/Task Schedule"
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("EARLY_START_DATE"))
                    {
                        // Columns in this shared block get the same caption whichever schedule
                        // produced the table.
                        oDtExportData.Columns["EARLY_START_DATE"].Caption = "Early Start Date";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("EARLY_FINISH_DATE"))
                    {
                        oDtExportData.Columns["EARLY_FINISH_DATE"].Caption = "Early Finish Date";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("EARLY_PERCENT"))
                    {
                        // EARLY_PERCENT and LATE_PERCENT follow the same Early and Late wording as
                        // the date columns around them.
                        oDtExportData.Columns["EARLY_PERCENT"].Caption = "Early Percentage";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LATE_START_DATE"))
                    {
                        oDtExportData.Columns["LATE_START_DATE"].Caption = "Late Start Date";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LATE_FINISH_DATE"))
                    {
                        oDtExportData.Columns["LATE_FINISH_DATE"].Caption = "Late Finish Date";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LATE_PERCENT"))
                    {
                        oDtExportData.Columns["LATE_PERCENT"].Caption = "Late Percentage";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                    {
                        // This column name contains parentheses. Contains and the indexer compare
                        // it as a plain string, so the table must carry exactly
                        // AREA_DESCRIPTION(AREA_CODE), in any letter case, for the caption to
                        // apply.
                        oDtExportData.Columns["AREA_DESCRIPTION(AREA_CODE)"].Caption = "Area Description(Area Code)";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("ORIGIN_NAME"))
                    {
                        oDtExportData.Columns["ORIGIN_NAME"].Caption = "Origin Name";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("ACT_START_DATE"))
                    {
                        // The ACT_, INTR_ and FORECAST_ date pairs read Actual, Internal and
                        // Forecasted in their captions, while the PLAN_ pair reads Planned.
                        oDtExportData.Columns["ACT_START_DATE"].Caption = "Actual Start";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("ACT_FINISH_DATE"))
                    {
                        oDtExportData.Columns["ACT_FINISH_DATE"].Caption = "Actual Finish";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("DOC_CREATED_ON"))
                    {
                        oDtExportData.Columns["DOC_CREATED_ON"].Caption = "Document Created Date";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CONTRIBUTION_TO_PROJECT"))
                    {
                        // The two contribution columns differ only in the last word of their
                        // caption, Project versus Parent.
                        oDtExportData.Columns["CONTRIBUTION_TO_PROJECT"].Caption = "Progress Contribution to Project";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CONTRIBUTION_TO_PARENT"))
                    {
                        oDtExportData.Columns["CONTRIBUTION_TO_PARENT"].Caption = "Progress Contribution to Parent";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("INTR_START_DATE"))
                    {
                        oDtExportData.Columns["INTR_START_DATE"].Caption = "Internal Start";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("INTR_FINISH_DATE"))
                    {
                        oDtExportData.Columns["INTR_FINISH_DATE"].Caption = "Internal Finish";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PRIORITY"))
                    {
                        // The generic names PRIORITY, REMARKS and STATUS all receive captions that
                        // begin with Task.
                        oDtExportData.Columns["PRIORITY"].Caption = "Task Priority";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("IS_MILESTONE"))
                    {
                        oDtExportData.Columns["IS_MILESTONE"].Caption = "Milestone Task";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("REMARKS"))
                    {
                        oDtExportData.Columns["REMARKS"].Caption = "Task Remarks";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("APR_REQ_CODE"))
                    {
                        oDtExportData.Columns["APR_REQ_CODE"].Caption = "Approval Requirement Code";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("TASK_ID"))
                    {
                        // TASK_ID, WBS_ID and PARENT_ID are captioned as identifiers. TASK_ID is
                        // also the key that the custom-property queries select as OBJECT_ID.
                        oDtExportData.Columns["TASK_ID"].Caption = "Task Identifier";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("WBS_ID"))
                    {
                        oDtExportData.Columns["WBS_ID"].Caption = "WBS Identifier";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("STATUS"))
                    {
                        oDtExportData.Columns["STATUS"].Caption = "Task Status";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("TASK_LEVEL"))
                    {
                        oDtExportData.Columns["TASK_LEVEL"].Caption = "Task Level Number";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PARENT_ID"))
                    {
                        oDtExportData.Columns["PARENT_ID"].Caption = "Parent Task Identifier";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PR_TASK"))
                    {
                        // The link query in GetTaskResourcess_Pre_Succ_Tasks returns PRE_TASKS and
                        // SUC_TASKS. Only columns named PR_TASK or SUC_TASK, compared without
                        // regard to case, receive these two captions.
                        oDtExportData.Columns["PR_TASK"].Caption = "Predecessors";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("SUC_TASK"))
                    {
                        oDtExportData.Columns["SUC_TASK"].Caption = "Successors";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("RES_NAME"))
                    {
                        // The resource query in GetTaskResourcess_Pre_Succ_Tasks names its list
                        // LOGIN_NAME. A column receives this caption only when it is named
                        // RES_NAME at the time this method runs.
                        oDtExportData.Columns["RES_NAME"].Caption = "Resource Names";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("SLNO"))
                    {
                        oDtExportData.Columns["SLNO"].Caption = "Sl. No";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CONSTRAINT_FINISH"))
                    {
                        oDtExportData.Columns["CONSTRAINT_FINISH"].Caption = "Constraint Finish";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CONSTRAINT_START"))
                    {
                        oDtExportData.Columns["CONSTRAINT_START"].Caption = "Constraint Start";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("BASELINE_DURATION"))
                    {
                        oDtExportData.Columns["BASELINE_DURATION"].Caption = "Baseline Duration";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("GENO_KEY"))
                    {
                        // GENO_KEY is the same key that GetTaskCustomProperty collects from
                        // WBS_DETAILS to decide which custom definitions apply.
                        oDtExportData.Columns["GENO_KEY"].Caption = "Genealogy Identifier";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CANT_VIEW_ALL_CHILD"))
                    {
                        // The caption reads "Can View" although the column name is
                        // CANT_VIEW_ALL_CHILD; the value is not inverted here, only relabelled.
                        oDtExportData.Columns["CANT_VIEW_ALL_CHILD"].Caption = "Can View";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("CUST_WEIGHTAGE"))
                    {
                        // CUST_WEIGHTAGE and WEIGHTAGE are separate columns. This one reads
                        // Customer Weightage Factor, and the other reads plain Weightage.
                        oDtExportData.Columns["CUST_WEIGHTAGE"].Caption = "Customer Weightage Factor";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("WF_TEAM_NAME"))
                    {
                        oDtExportData.Columns["WF_TEAM_NAME"].Caption = "Workflow Team Name";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("TASK_RES"))
                    {
                        oDtExportData.Columns["TASK_RES"].Caption = "Privileged Task Resources";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("ORIGIN_TYPE"))
                    {
                        oDtExportData.Columns["ORIGIN_TYPE"].Caption = "Origin Type";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("RULE_SET_NAME"))
                    {
                        oDtExportData.Columns["RULE_SET_NAME"].Caption = "RuleSet Name";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("IS_CUST_SCH"))
                    {
                        // IS_CUST_SCH, like IS_MILESTONE, is captioned without its IS prefix. Its
                        // values are left as they are.
                        oDtExportData.Columns["IS_CUST_SCH"].Caption = "Customer Schedule";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("TASK_REVNO"))
                    {
                        // TASK_REVNO is the same revision column that the per-field
                        // custom-property query joins on and returns as OBJECT_REV_NO.
                        oDtExportData.Columns["TASK_REVNO"].Caption = "Task Revision Number";
                    }
                    // From here the checks run without separator comments but keep the same
                    // test-then-set pattern. An export lacking any of these columns skips that
                    // block without error.
                    if (oDtExportData.Columns.Contains("CONTRIBUTION_TOWARDS_STRING"))
                    {
                        oDtExportData.Columns["CONTRIBUTION_TOWARDS_STRING"].Caption = "Progress Contribution Towards";
                    }
                    // The _STRING suffix in several names is dropped from their captions.
                    // PROGRESS_VALUE_TYPE_STRING, for example, reads Progress Captured As.
                    if (oDtExportData.Columns.Contains("PROGRESS_VALUE_TYPE_STRING"))
                    {
                        oDtExportData.Columns["PROGRESS_VALUE_TYPE_STRING"].Caption = "Progress Captured As";
                    }
                    if (oDtExportData.Columns.Contains("UOM_STRING"))
                    {
                        oDtExportData.Columns["UOM_STRING"].Caption = "Task UOM";
                    }
                    if (oDtExportData.Columns.Contains("BUDGETED_QUANTITY"))
                    {
                        oDtExportData.Columns["BUDGETED_QUANTITY"].Caption = "Budgeted Quantity";
                    }
                    if (oDtExportData.Columns.Contains("WEIGHTAGE"))
                    {
                        oDtExportData.Columns["WEIGHTAGE"].Caption = "Weightage";
                    }
                    if (oDtExportData.Columns.Contains("CONVERSION_FACTOR"))
                    {
                        oDtExportData.Columns["CONVERSION_FACTOR"].Caption = "Conversion Factor";
                    }
                    if (oDtExportData.Columns.Contains("AS_BUILT_QUANTITY"))
                    {
                        oDtExportData.Columns["AS_BUILT_QUANTITY"].Caption = "As Built Quantity";
                    }
                    // ALPHA_VALUE and BETA_VALUE get the short captions Alpha and Beta. The column
                    // values are left as they are.
                    if (oDtExportData.Columns.Contains("ALPHA_VALUE"))
                    {
                        oDtExportData.Columns["ALPHA_VALUE"].Caption = "Alpha";
                    }
                    if (oDtExportData.Columns.Contains("BETA_VALUE"))
                    {
                        oDtExportData.Columns["BETA_VALUE"].Caption = "Beta";
                    }
                    // BETA_INTERVAL_STRING and BETA_DISTRIBUTION_TYPE_STRING lose the Beta prefix
                    // in their captions, so a table showing them reads Interval and Distribution
                    // Type.
                    if (oDtExportData.Columns.Contains("BETA_INTERVAL_STRING"))
                    {
                        oDtExportData.Columns["BETA_INTERVAL_STRING"].Caption = "Interval";
                    }
                    if (oDtExportData.Columns.Contains("BETA_DISTRIBUTION_TYPE_STRING"))
                    {
                        oDtExportData.Columns["BETA_DISTRIBUTION_TYPE_STRING"].Caption = "Distribution Type";
                    }
                    // WBS_CODE and PARENT_WBS_CODE share the WBS Level Code wording. The numbered
                    // LEVEL_CODE_n columns below use WBS Level n instead.
                    if (oDtExportData.Columns.Contains("WBS_CODE"))
                    {
                        oDtExportData.Columns["WBS_CODE"].Caption = "WBS Level Code";
                    }
                    if (oDtExportData.Columns.Contains("PARENT_WBS_CODE"))
                    {
                        oDtExportData.Columns["PARENT_WBS_CODE"].Caption = "Parent WBS Level Code";
                    }
                    if (oDtExportData.Columns.Contains("FORECAST_DURATION"))
                    {
                        oDtExportData.Columns["FORECAST_DURATION"].Caption = "Forecasted Duration";
                    }
                    if (oDtExportData.Columns.Contains("FORECAST_COST"))
                    {
                        oDtExportData.Columns["FORECAST_COST"].Caption = "Forecasted Cost";
                    }
                    if (oDtExportData.Columns.Contains("FORECAST_QUANTITY"))
                    {
                        oDtExportData.Columns["FORECAST_QUANTITY"].Caption = "Forecasted Quantity";
                    }
                    if (oDtExportData.Columns.Contains("ACTUAL_COST"))
                    {
                        oDtExportData.Columns["ACTUAL_COST"].Caption = "Actual Cost";
                    }
                    if (oDtExportData.Columns.Contains("ACTUAL_QUANTITY"))
                    {
                        oDtExportData.Columns["ACTUAL_QUANTITY"].Caption = "Actual Quantity";
                    }
                    if (oDtExportData.Columns.Contains("BUDGETED_DURATION"))
                    {
                        oDtExportData.Columns["BUDGETED_DURATION"].Caption = "Budgeted Duration";
                    }
                    // PROGRESS_TOWARDS reads Progress Towards, while CONTRIBUTION_TOWARDS_STRING
                    // above reads Progress Contribution Towards. The two captions differ by one
                    // word.
                    if (oDtExportData.Columns.Contains("PROGRESS_TOWARDS"))
                    {
                        oDtExportData.Columns["PROGRESS_TOWARDS"].Caption = "Progress Towards";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("PLANNING_MODE"))
                    {
                        // PLANNING_MODE and EDIT_ACTUAL are captioned as edit settings for
                        // schedule and actual dates. Their values are not changed.
                        oDtExportData.Columns["PLANNING_MODE"].Caption = "Edit Schedule Dates";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("EDIT_ACTUAL"))
                    {
                        oDtExportData.Columns["EDIT_ACTUAL"].Caption = "Edit Actual Dates";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_0"))
                    {
                        // The WBS level code columns are numbered 0 through 9. A level beyond 9
                        // has no caption and keeps its raw column name.
                        oDtExportData.Columns["LEVEL_CODE_0"].Caption = "WBS Level 0";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_1"))
                    {
                        // Each numbered column is tested on its own, so a table with levels 0 to 3
                        // captions those four and skips 4 to 9 without error.
                        oDtExportData.Columns["LEVEL_CODE_1"].Caption = "WBS Level 1";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_2"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_2"].Caption = "WBS Level 2";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_3"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_3"].Caption = "WBS Level 3";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_4"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_4"].Caption = "WBS Level 4";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_5"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_5"].Caption = "WBS Level 5";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_6"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_6"].Caption = "WBS Level 6";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_7"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_7"].Caption = "WBS Level 7";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_8"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_8"].Caption = "WBS Level 8";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_CODE_9"))
                    {
                        oDtExportData.Columns["LEVEL_CODE_9"].Caption = "WBS Level 9";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_0"))
                    {
                        // LEVEL_DESC_n columns are captioned "Task Level n", while LEVEL_CODE_n
                        // uses "WBS Level n". Both share the same 0–9 range.
                        oDtExportData.Columns["LEVEL_DESC_0"].Caption = "Task Level 0";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_1"))
                    {
                        // Example: LEVEL_DESC_2 shows as Task Level 2, while LEVEL_CODE_2 shows as
                        // WBS Level 2.
                        oDtExportData.Columns["LEVEL_DESC_1"].Caption = "Task Level 1";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_2"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_2"].Caption = "Task Level 2";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_3"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_3"].Caption = "Task Level 3";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_4"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_4"].Caption = "Task Level 4";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_5"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_5"].Caption = "Task Level 5";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_6"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_6"].Caption = "Task Level 6";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_7"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_7"].Caption = "Task Level 7";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_8"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_8"].Caption = "Task Level 8";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("LEVEL_DESC_9"))
                    {
                        oDtExportData.Columns["LEVEL_DESC_9"].Caption = "Task Level 9";
                    }
                    /*****************************************************************************/

                    if (oDtExportData.Columns.Contains("REMAINING_QUANTITY"))
                    {
                        oDtExportData.Columns["REMAINING_QUANTITY"].Caption = "Remaining Quantity";
                    }
                    /*****************************************************************************/
                    if (oDtExportData.Columns.Contains("WBS_LEVEL_STRING"))
                    {
                        // WBS_LEVEL_STRING is the last fixed caption. It reads Task Hierarchy,
                        // unlike the WBS-prefixed level captions above.
                        oDtExportData.Columns["WBS_LEVEL_STRING"].Caption = "Task Hierarchy";
                    }
                    #endregion;
                }
            }
            catch (Exception Ex)
            {
                // A failure is logged and swallowed. Captions assigned before the exception stay
                // in place, and the rest keep their raw column names.
                oTools.ErrorLog(Ex.Message.ToString(), Ex.Message, "AddCaptionsToColumns", this.Name, "Importwizard");
            }
        }

        /*********************************************************
        *   Method used to get task resources and pre and suc task ids
        *********************************************************/
        public int GetTaskResourcess_Pre_Succ_Tasks(int iWBSID, ref DataSet oDsRes, ref string rsErr)
        {
            // Returns 1 when both result sets are loaded. Returns -1 on any failure, with rsErr
            // holding the message.
            int iRetVal = -1;
            string sMessage = "";
            // Two queries are sent in one call. Table 0 of oDsRes receives the resource list per
            // task, and table 1 receives the predecessor/successor links.
            string[] saDBConstant = new string[2];

            // Building the queries and fetching the data both sit inside the try, so a failure in
            // either is reported the same way, as -1 with the message in rsErr. iWBSID is an int
            // and is written as plain digits, so 42 gives wbs_id = 42. In the resource query, a
            // task with more than one open stage routing can yield more than one row.
            try
            {
                // The first query lists every task of the WBS that has resource durations. OUTER
                // APPLY keeps tasks without an open stage (wrs.status = 0) in the result, with a
                // null LOGIN_NAME. For an open routing, the recipient names are joined with
                // commas. STUFF strips the leading comma, so ",A,B" becomes "A,B". FOR XML ...
                // TYPE with .value() returns the names as text, so characters such as & come back
                // unescaped. Recipients with status 1 are wrapped in square brackets, and status 3
                // entries are left out. A list longer than 1024 characters is cut to 1021
                // characters plus "...", which gives exactly 1024.
                saDBConstant[0] = string.Format("*," +
                    "SELECT task_id, stageRes.resources AS LOGIN_NAME " + Environment.NewLine +
                    "FROM   (SELECT DISTINCT WR.task_id " + Environment.NewLine +
                    "        FROM   wbs_task_resource_dur WR " + Environment.NewLine +
                    "               INNER JOIN wbs_details WD ON WR.task_id = WD.task_id " + Environment.NewLine +
                    "        WHERE  wbs_id = {0}) T1 " + Environment.NewLine +
                    "       OUTER apply (SELECT routing_id " + Environment.NewLine +
                    "                    FROM   wf_run_stage_status wrs " + Environment.NewLine +
                    "                           INNER JOIN wf_run wr " + Environment.NewLine +
                    "                                   ON wrs.run_id = wr.run_id " +
                    " AND wr.object_id = t1.task_id " +
                    " AND wr.object_type = 'TSK' AND wrs.status = 0)rtId " + Environment.NewLine +
                    "       OUTER apply (SELECT CASE " + Environment.NewLine +
                    "                             WHEN Isnull(Len(RES.delimeted), 0) > 1024 THEN LEFT(RES.delimeted, 1021) + '...' " + Environment.NewLine +
                    "                             ELSE RES.delimeted " +
                    " END AS RESOURCES " + Environment.NewLine +
                    "                    FROM   wf_run_stage_status WRSS " + Environment.NewLine +
                    "                           OUTER apply (SELECT " + Environment.NewLine +
                    "                                                  Stuff((SELECT " + Environment.NewLine +
                    "                                                  ',' + CASE WHEN " + Environment.NewLine +
                    "                                                  WRRH.status=1 " + Environment.NewLine +
                    "                                                  THEN '[' +UM.user_name+']' " + Environment.NewLine +
                    "                                                  ELSE " + Environment.NewLine +
                    "                                          UM.user_name END " + Environment.NewLine +
                    "                                          FROM   wf_run_routing_history WRRH " + Environment.NewLine +
                    "                                          INNER JOIN user_mstr UM " + Environment.NewLine +
                    "                                          ON WRRH.sent_to = UM.login_name " + Environment.NewLine +
                    "                                          WHERE  WRRH.route_sub_type = 2 " + Environment.NewLine +
                    "                                          AND WRRH.status <> 3 " + Environment.NewLine +
                    "                                          AND WRRH.routing_id = WRSS.routing_id " + Environment.NewLine +
                    "                                          FOR xml path (''), root('sWrench'), " + Environment.NewLine +
                    "                                                        type " + Environment.NewLine +
                    "                   ).value('/sWrench[1]', 'nvarchar(max)'), 1, 1, '') " + Environment.NewLine +
                    "                   DELIMETED) RES " + Environment.NewLine +
                    "                    WHERE  delimeted IS NOT NULL " + Environment.NewLine +
                    "                           AND WRSS.routing_id = rtId.routing_id)stageRes ",
                        iWBSID
                    );
                // Predecessor and successor ids are read as stored in TASK_LINKED_WBS for this
                // WBS. No splitting or formatting of them happens here.
                saDBConstant[1] = "*, " +
                    "SELECT   TASK_ID, PRE_TASKS, SUC_TASKS, WBS_ID " +
                    "FROM  TASK_LINKED_WBS  " +
                    "WHERE WBS_ID=" + iWBSID;

                // Both queries go through oTools.Native in a single GetData call. Any result other
                // than 1 counts as failure.
                iRetVal = oTools.GetData(oTools.Native, saDBConstant, ref oDsRes, ref rsErr);

                // sMessage is always empty at this point, so the thrown text is only the looked-up
                // message.
                if (iRetVal != 1)
                    throw new Exception(oTools.GetMessage("Failed to get successors and predecessors...", 2100146, true) + "\n\n" + sMessage);

                // This line is reached only when GetData returned 1, so a 1 from this method
                // always means GetData itself reported success.
                return 1;
            }
            catch (Exception Ex)
            {
                // When GetData fails, the text it may have put in rsErr is replaced by the thrown
                // message. The caller then sees the looked-up message rather than the data-layer
                // text.
                rsErr = Ex.Message;
                // -1 is returned both for a GetData failure and for any other exception. The
                // caller can tell them apart only by the text in rsErr.
                return -1;
            }
            finally
            {
                // The query array is released on every path, including after a failure.
                saDBConstant = null;
            }
        }

        #region "Custom Property"

        /*********************************************************
        * Method to get Custom Property
        *********************************************************/
        private int GetTaskCustomProperty(ref DataSet oDsCustomChar, bool bProect, ref string rsErr)
        {
            // iRetVal holds the result of each GetWrenchData call in turn. The method itself
            // returns only 1 or -1.
            int iRetVal = -1;
            // Will hold the comma list of geno keys across all WBS details. It filters the
            // definitions when bProect is false.
            string rsIds = string.Empty;
            // Will hold the geno keys of the current WbsId only. It filters the definitions when
            // bProect is true, and it filters the value-list entries in both branches.
            string strObjIds = string.Empty;
            string strGenKeys = string.Empty;
            // Slot meanings: 0 is the highest TABLE_ID, 1 the property values, 2 the definitions,
            // 3 the value-list entries and 4 the task field names.
            string[] saWrenchStr = new string[5];
            string[] saObjects = new string[2];
            // Receives the two key lists. It is kept apart from oDsCustomChar so that these
            // lookups never mix with the property tables.
            DataSet oTmpDs = new DataSet();
            // Comma list of sub-task ids used by the fallback value query. It stays empty when
            // oDtSubTaskInfo is null or has no rows.
            string sTaskIds = string.Empty;

            // Any exception, including the ones thrown on a data result other than 1, ends in the
            // catch at the bottom, which returns -1 with the message in rsErr.
            try
            {
                // The caller's ref variable is pointed at a fresh DataSet at once, so after any
                // later failure the caller no longer holds the set it passed in.
                oDsCustomChar = new DataSet();

                // The geno key lists are built as comma-separated text, for example keys 5 and 9
                // give "5,9". saObjects[0] covers all WBS details. saObjects[1] covers only the
                // current WbsId.
                saObjects[0] = "*,SELECT " +
                    "STUFF((SELECT (',' +CONVERT(NVARCHAR, GENO_KEY)) " +
                    "FROM (" +
                    "SELECT DISTINCT " +
                    "GENO_KEY " +
                    " FROM WBS_DETAILS  " +
                    ")" +
                    " as T1 " +
                    "FOR XML PATH('')), 1,1, '') As OBJ_TYPE_ID";

                // WbsId is written straight into the SQL text, so a WbsId of 42 gives WHERE
                // WBS_ID=42. STUFF with start 1 and length 1 removes the leading comma of the
                // joined list.
                saObjects[1] = "*,SELECT " +
                    "STUFF((SELECT (',' +CONVERT(NVARCHAR, GENO_KEY)) " +
                    "FROM (" +
                    "SELECT DISTINCT " +
                    "GENO_KEY " +
                    "FROM WBS_DETAILS " +
                    "WHERE WBS_ID=" + WbsId +
                    ")" +
                    "as T2 " +
                    "FOR XML PATH('')), 1,1, '') As OBJ_TYPE_ID";

                // Only -1 counts as failure here. Any other return, including 2, goes on to read
                // the tables, and each table is checked for count before use.
                iRetVal = GetWrenchData(oTools.Native, saObjects, ref oTmpDs, ref rsErr);
                // A failed lookup (-1) leaves both lists empty; they are then replaced below only
                // when the lookup succeeded.
                if (iRetVal != -1 && oTmpDs != null)
                {
                    // The key list is read from OBJ_TYPE_ID in the first row. FOR XML PATH over no
                    // rows gives NULL, so STUFF returns NULL too, and ToString on DBNull gives an
                    // empty string, which the length check below catches.
                    if (oTmpDs.Tables.Count > 0 && oTmpDs.Tables[0].Rows.Count > 0)
                        rsIds = oTmpDs.Tables[0].Rows[0]["OBJ_TYPE_ID"].ToString();
                    // An empty list becomes '' so that "IN (...)" later stays valid SQL and
                    // matches no numeric id.
                    if (rsIds.Length < 1)
                        rsIds = "''";

                    // The second table holds the keys of the current WbsId, and the same rule
                    // turns an empty list into ''.
                    if (oTmpDs.Tables.Count > 1 && oTmpDs.Tables[1].Rows.Count > 0)
                        strObjIds = oTmpDs.Tables[1].Rows[0]["OBJ_TYPE_ID"].ToString();
                    if (strObjIds.Length < 1)
                        strObjIds = "''";

                }

                // Only slots 0 and 4 are filled for this first call. In the returned set, table 0
                // is the max TABLE_ID and table 1 is the distinct task field names, and the checks
                // below rely on those positions.
                saWrenchStr[0] = "*,SELECT ISNULL(MAX(TABLE_ID),0) AS MAX_TABLE_ID FROM CUSTOM_CHAR_MSTR";


                // Each field name comes back only once. The per-field query later selects each of
                // them as a column.
                saWrenchStr[4] = "*,SELECT DISTINCT FIELD_NAME FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE OBJECT_TYPE = 1";

                // The result code picks one of three paths: 2 closes the form, any other value
                // except 1 throws with rsErr, and 1 goes on to build the final query.
                iRetVal = GetWrenchData(oTools.Native, saWrenchStr, ref oDsCustomChar, ref rsErr);

                // A return of 2 closes the wizard instead of reporting an error. The caller sees
                // -1, and rsErr carries whatever the data call set.
                if (iRetVal == 2)
                {
                    // Close is called before returning, so the form starts to close while the
                    // caller receives -1. The finally block still runs afterwards.
                    this.Close();
                    return -1;
                }
                else if (iRetVal != 1)
                {
                    // rsErr already holds the text from the data call. Throwing it sends it
                    // through the catch, which copies the same text back into rsErr.
                    throw new Exception(rsErr);
                }
                else
                {
                    // Builds a comma list of the sub-task ids, for example tasks 10, 11 and 12
                    // give "10,11,12". It is used to narrow the fallback value query. If no
                    // sub-tasks are loaded, the fallback reads values for all tasks.
                    if (oDtSubTaskInfo != null && oDtSubTaskInfo.Rows.Count > 0)
                    {
                        // Rows are read in table order, so the id list follows the row order of
                        // oDtSubTaskInfo.
                        for (int iTCnt = 0; iTCnt < oDtSubTaskInfo.Rows.Count; iTCnt++)
                        {
                            // A comma is added only between ids, never before the first one, so
                            // the IN list stays well formed.
                            if (sTaskIds.Length > 0)
                                sTaskIds += ",";
                            sTaskIds += oDtSubTaskInfo.Rows[iTCnt]["TASK_ID"].ToString();
                        }
                    }

                    // The per-field query is built only when the highest TABLE_ID is greater than
                    // 1. A value of 0 or 1, or an empty result, goes to the fallback query that
                    // reads CUSTOM_TASK_CHAR_DETAILS directly.
                    if (oDsCustomChar != null && oDsCustomChar.Tables.Count > 0 && oDsCustomChar.Tables[0].Rows.Count > 0 && oDsCustomChar.Tables[0].Rows[0][0].ToString().Length > 0 && Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString()) > 1)
                    {
                        // With MAX_TABLE_ID 3 this branch builds the per-field query. With 1 or 0,
                        // the outer else below uses the fallback instead. Any exception while
                        // building, such as a FIELD_NAME column missing from table 1, switches to
                        // the same fallback in the catch below.
                        try
                        {
                            StringBuilder sbQuery = null;

                            // Tables.Count == 2 relies on the first call returning exactly the
                            // max-id and field-name tables. If it returns any other count, the
                            // fallback query is used.
                            if (oDsCustomChar != null && oDsCustomChar.Tables.Count == 2 && oDsCustomChar.Tables[1].Rows.Count > 0)
                            {
                                sbQuery = new StringBuilder();
                                // Each property value is selected as a column named after its
                                // FIELD_NAME, next to the task id and revision. This is how the
                                // values line up with the FIELD_NAME of each definition.
                                sbQuery.Append("*,SELECT DISTINCT WD.TASK_ID as OBJECT_ID, WD.TASK_REVNO AS OBJECT_REV_NO ");
                                // With field names A and B in table 1, the text becomes "SELECT
                                // DISTINCT WD.TASK_ID as OBJECT_ID, WD.TASK_REVNO AS OBJECT_REV_NO
                                // ,A,B".
                                for (Int32 iFieldCnt = 0; iFieldCnt < oDsCustomChar.Tables[1].Rows.Count; iFieldCnt++)
                                {
                                    // The comma goes before each name because the two fixed
                                    // columns already come first, so no trailing comma is left.
                                    sbQuery.Append(",");
                                    // Names are inserted as they come back, without quoting. Each
                                    // one must be a column of the joined table for the query to
                                    // run.
                                    sbQuery.Append(oDsCustomChar.Tables[1].Rows[iFieldCnt]["FIELD_NAME"].ToString());
                                }
                                // Only WBS_DETAILS is named here. The custom-value table enters
                                // through the join text added below.
                                sbQuery.Append(" FROM WBS_DETAILS AS WD ");

                                // -1 means no count has been read yet. It fails the greater-than-1
                                // test and would leave the query without joins.
                                Int32 iRowCnt = -1;
                                // This reads the same MAX_TABLE_ID that the outer check already
                                // required to be greater than 1.
                                if (oDsCustomChar.Tables[0].Rows.Count > 0)
                                    iRowCnt = Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString());
                                string[] tabcol = null;
                                // When iRowCnt is 1 or less, the query is sent without joins,
                                // WHERE or ORDER BY. The outer check already requires a value
                                // greater than 1, so that path is not taken here.
                                if (iRowCnt > 1)
                                {
                                    // The array has one slot per TABLE_ID value, for example three
                                    // slots when MAX_TABLE_ID is 3.
                                    tabcol = new string[iRowCnt];
                                    string strObjectId = string.Empty;

                                    // Every pass builds the same join text, and only the first
                                    // pass appends it. With MAX_TABLE_ID 3, the array holds three
                                    // identical strings and the query holds one join.
                                    for (Int32 iRowCntr = 1; iRowCntr <= iRowCnt; iRowCntr++)
                                    {
                                        strObjectId = "CUSTOM_TASK_CHAR_DETAILS";
                                        // LEFT OUTER JOIN keeps every task of the WBS, with null
                                        // values where no row exists for that task, that revision
                                        // and object type 1.
                                        tabcol[iRowCntr - 1] = " LEFT OUTER JOIN " + strObjectId + " ON WD.TASK_ID = " + strObjectId + ".OBJECT_ID AND WD.TASK_REVNO = " + strObjectId + ".OBJECT_REV_NO AND " + strObjectId + ".OBJECT_TYPE = 1 ";

                                        if (iRowCntr == 1)
                                            sbQuery.Append(tabcol[iRowCntr - 1].ToString());
                                    }
                                    // The join text ends with a space and the WHERE clause ends
                                    // with a closing parenthesis, so the pieces join into valid
                                    // SQL without extra spaces. A WbsId of 42 gives
                                    // WHERE(WD.WBS_ID = 42)ORDER BY.
                                    sbQuery.Append("WHERE(WD.WBS_ID = " + WbsId + ")");
                                    // Rows come back ordered by task and then revision, so all
                                    // revisions of one task are adjacent.
                                    sbQuery.Append("ORDER BY WD.TASK_ID, WD.TASK_REVNO");
                                }
                                // Slot 1 now holds the per-field query. Unlike the fallback, it
                                // has no IF guard and no ELSE SELECT 1.
                                saWrenchStr[1] = sbQuery.ToString();
                            }
                            else
                            {
                                // The IF guard returns "SELECT 1" when no custom property tables
                                // exist. Slot 1 therefore always yields a result set, which keeps
                                // the later tables at their indices.
                                saWrenchStr[1] = "*, " +
                                "IF (SELECT MAX(TABLE_ID) " +
                                "FROM CUSTOM_CHAR_MSTR) >0 " +
                                " SELECT * " +
                                "FROM CUSTOM_TASK_CHAR_DETAILS " +
                                "WHERE OBJECT_TYPE = " + 1;

                                // With ids 10, 11 and 12 this appends AND OBJECT_ID IN (10,11,12).
                                // With no ids, the values of every task with object type 1 are
                                // returned.
                                if (sTaskIds.Length > 0)
                                    saWrenchStr[1] += " AND OBJECT_ID IN (" + sTaskIds + ") ";
                                // ELSE SELECT 1 is appended after the optional filter, so it pairs
                                // with the IF while the filter stays part of the SELECT it
                                // narrows.
                                saWrenchStr[1] += " ELSE SELECT 1";
                            }
                        }
                        catch
                        {
                            // The catch builds the same fallback text as the else branch, so a
                            // failure while building the per-field query still leaves slot 1
                            // filled.
                            saWrenchStr[1] = "*, " +
                            "IF (SELECT MAX(TABLE_ID) " +
                            "FROM CUSTOM_CHAR_MSTR) >0 " +
                            " SELECT * " +
                            "FROM CUSTOM_TASK_CHAR_DETAILS " +
                            "WHERE OBJECT_TYPE = " + 1;

                            if (sTaskIds.Length > 0)
                                saWrenchStr[1] += " AND OBJECT_ID IN (" + sTaskIds + ") ";
                            saWrenchStr[1] += " ELSE SELECT 1";
                        }
                    }
                    else
                    {
                        // Worked cases: MAX_TABLE_ID 1 reaches this branch, and the IF inside the
                        // SQL then selects the stored values. MAX_TABLE_ID 0 also reaches it, and
                        // the SQL returns the single value 1.
                        saWrenchStr[1] = "*, " +
                        "IF (SELECT MAX(TABLE_ID) " +
                        "FROM CUSTOM_CHAR_MSTR) >0 " +
                        " SELECT * " +
                        "FROM CUSTOM_TASK_CHAR_DETAILS " +
                        "WHERE OBJECT_TYPE = " + 1;

                        if (sTaskIds.Length > 0)
                            saWrenchStr[1] += " AND OBJECT_ID IN (" + sTaskIds + ") ";
                        saWrenchStr[1] += " ELSE SELECT 1";
                    }

                    // When bProect is true, definitions are limited to the geno keys of the
                    // current WBS. Otherwise they are limited to the geno keys of all WBS details.
                    // Both branches return the same columns, with DATA_TYPE and DECIMAL_SIZE
                    // swapped in order, so readers must use column names rather than positions.
                    if (bProect)
                    {
                        // IS_SELECTED and LOV are returned as 0 on every row. They are
                        // placeholders that the screen sets later; they are not read from the
                        // database. CM.FIELD_NAME IS NOT NULL drops definitions that the LEFT
                        // JOINs could not resolve.
                        saWrenchStr[2] = "*,SELECT DISTINCT CM.CHAR_NAME, CM.CHAR_ID, CL.OBJ_TYPE_ID,CM.LOV_TYPE,0 AS LOV ,COT.FIELD_NAME,CM.DATA_TYPE,CM.DECIMAL_SIZE,CM.IS_MANDATORY,0 AS IS_SELECTED" +
                        "  FROM " +
                        " CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                        "LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID " +
                        "LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                        "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 " +
                        " WHERE  " +
                        " (CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) AND CL.OBJ_TYPE_ID IN (" + strObjIds + ") ORDER BY CM.CHAR_NAME";

                        // The value-list query takes every CHAR_ID reached through classes linked
                        // to the current WBS's keys. It has no ORDER BY, so the database decides
                        // the row order.
                        saWrenchStr[3] = "*,SELECT CHAR_ID,LOV_DISPLAY FROM CUSTOM_LOV_MSTR " +
                        "WHERE CHAR_ID IN " +
                        " (SELECT DISTINCT CM.CHAR_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN " +
                        " CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID" +
                        " LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID WHERE" +
                        " (CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL AND CL.OBJ_TYPE_ID IN (" + strObjIds + "))";
                    }
                    else
                    {
                        // This branch filters definitions by rsIds, the keys of all WBS details,
                        // so for the same data it can return more definitions than the bProect
                        // branch.
                        saWrenchStr[2] = "*,SELECT DISTINCT CM.CHAR_NAME, CM.CHAR_ID, CL.OBJ_TYPE_ID,CM.LOV_TYPE,0 AS LOV ,COT.FIELD_NAME,CM.DECIMAL_SIZE,CM.DATA_TYPE,CM.IS_MANDATORY,0 AS IS_SELECTED" +
                        "  FROM " +
                        " CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                        "LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID " +
                        "LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                        "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 " +
                        "WHERE  " +
                        " (CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) AND CL.OBJ_TYPE_ID IN(" + rsIds + ") ORDER BY CM.CHAR_NAME";

                        // In this branch the value-list entries are still restricted to classes
                        // linked to the current WBS's geno keys, even though the definitions above
                        // use all geno keys. The list is sorted by LOV_VALUE.
                        saWrenchStr[3] = "*,SELECT CHAR_ID,LOV_DISPLAY FROM CUSTOM_LOV_MSTR " +
                        "WHERE CHAR_ID IN " +
                        " (SELECT DISTINCT CM.CHAR_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN " +
                        " CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID" +
                        " LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID WHERE" +
                        " (CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL)" +
                        " AND CLASS_ID IN (SELECT DISTINCT CLASS_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK " +
                        " WHERE OBJ_TYPE_ID IN (" + strObjIds + ") AND OBJ_TYPE=1) ORDER BY LOV_VALUE ASC";
                    }


                    // The first result set is discarded here. From this point, table indices
                    // follow the five slots of saWrenchStr rather than the two tables loaded
                    // before.
                    oDsCustomChar = new DataSet();
                    // This call sends all five slots, and its result code is handled the same way
                    // as the earlier call's.
                    iRetVal = GetWrenchData(oTools.Native, saWrenchStr, ref oDsCustomChar, ref rsErr);

                    if (iRetVal == 2)
                    {
                        // As before, a 2 closes the form, and the method reports -1 without adding
                        // its own text to rsErr.
                        this.Close();
                        return -1;
                    }
                    else if (iRetVal != 1)
                    {
                        throw new Exception(rsErr);
                    }
                    else
                    {
                        // 1 is returned only after this last data call returned 1. oDsCustomChar
                        // then holds only the result of this call.
                        return 1;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Messages from the exceptions thrown above and from unexpected errors alike end
                // up in rsErr. oDsCustomChar keeps whatever set it referenced when the exception
                // occurred.
                rsErr = Ex.Message;
                return -1;
            }
            finally
            {
                // The query array is released on every path, including the early close.
                saWrenchStr = null;
            }
        }
        #endregion "Custom Property"

	}
}
