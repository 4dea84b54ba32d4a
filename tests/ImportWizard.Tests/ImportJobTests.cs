/*
 * Drives the import wizard end to end as a user would, through its pages, dialogs and grid cells,
 * and then checks what reached the database. xUnit builds a new instance for each test, so the
 * constructor first deletes and then reseeds the rows in the 20000–20999 range before every test.
 * These rows are an order with its WBS, two task genealogies, a workflow team, an order rule set
 * and a custom characteristic. A typical test sets up a User with the file, answers or dialog
 * handler it needs, starts the wizard through Run and steps it with Next. It then waits on WaitFor
 * until the background threads settle, and reads the tables back through Tasks, TasksWithParents
 * or GetData. Click, TypeInto and Link stand in for mouse clicks and typing where the controls
 * offer no public way to do so.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;
using Xunit;
using static ImportWizard.Tests.Dialogs;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The bulk import jobs of the wizard from the start (Program.CreateWizard "import excel|mpp
    /// 20000"), played by a user: project P-20000 (2027) with its WBS 20000 and the task
    /// genealogies Civil20 and Civil20.Roads; sheets laid out as the generated template in
    /// Data/ImportJobTests*.xlsx, a schedule in Data/ImportJobTests.mpp. Rows of ids 20000-20999.
    /// </summary>
    public class ImportJobTests
    {
        /// <summary>
        /// Shared by every test and by the static helpers: the constructor seeds through it, Run
        /// hands it to the wizard, and the tests query the results through it.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Folder of the sample workbooks and schedules, resolved next to the test binaries rather
        /// than the current directory.
        /// </summary>
        private static readonly string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// Error text filled by the ref calls to ExecuteSQL and GetData, and passed as the
        /// assertion message so a failing statement shows the database error.
        /// </summary>
        private string sErr = string.Empty;
        /// <summary>
        /// Receives the per-statement results of ExecuteSQL; the tests never read it.
        /// </summary>
        private string[] sResults = null;

        public ImportJobTests()
        {
            // ExecuteSQL returns 1 when the whole batch succeeds. Child rows (links, task details,
            // resource durations, custom values) are deleted before the WBS header and order, so
            // leftovers from an aborted earlier run cannot block the inserts that follow. The
            // custom column C20900 is added with IF NOT EXISTS because this statement runs before
            // every test. LEVEL_MASTER rows for object 1, levels 1 and 2, lie outside the id range
            // and are replaced rather than kept. The seeded rule set gives the Design and Build
            // rules 40 and 60 percent, which the first test reads back.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM TASK_LINKED_WBS_DTL WHERE TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID = 20000)",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID = 20000",
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 20000",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 20000",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID = 20000",
                "DELETE FROM ORDER_RESOURCES WHERE ORDER_ID = 20000",
                "DELETE FROM GENEALOGY WHERE GENO_KEY BETWEEN 20000 AND 20999",
                "DELETE FROM DP_LEVEL_TASK WHERE GENO_KEY BETWEEN 20000 AND 20999",
                "DELETE FROM WBS_TASK_RULES WHERE RULE_ID BETWEEN 20000 AND 20999",
                "DELETE FROM WBS_TASK_RULE_SET WHERE RULE_SET_ID BETWEEN 20000 AND 20999",
                "DELETE FROM ORDER_RULE WHERE RULE_ID BETWEEN 20000 AND 20999",
                "DELETE FROM ORDER_RULE_SET_MSTR WHERE RULE_SET_ID BETWEEN 20000 AND 20999",
                "DELETE FROM WBS_TASK_RESOURCE_DUR WHERE GROUP_CODE = 20001 OR TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID = 20000)",
                "DELETE FROM WF_TEAM_MST WHERE WF_TEAM_ID BETWEEN 20000 AND 20999",
                "DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID BETWEEN 20000 AND 20999",
                "DELETE FROM ORDER_RES_GROUP WHERE ORDER_ID = 20000",
                "DELETE FROM CUSTOM_TASK_CHAR_DETAILS WHERE OBJECT_TYPE = 1 AND OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID = 20000)",
                "DELETE FROM CUSTOM_CHAR_MSTR WHERE CHAR_ID = 20900",
                "DELETE FROM CUSTOM_CLASS_CHAR_MSTR WHERE CLASS_ID = 20900",
                "DELETE FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 20900",
                "DELETE FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE CHAR_ID = 20900",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, START_DATE, END_DATE, MAN_HOUR_RATE) VALUES (20000, N'P-20000', '2027-01-01', '2027-12-31', 20)",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (20000, 20000, N'Import jobs')",
                "INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME, EDIT_WBS, WBS_PERMISSION) VALUES (20000, N'admin', 1, 1)",
                "INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, USERDISABLED) SELECT N'admin', N'Administrator', 0 WHERE NOT EXISTS (SELECT 1 FROM USER_MSTR WHERE LOGIN_NAME = N'admin')",
                "INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (20010, 0, 1, 1, N'Civil20'), (20011, 20010, 1, 2, N'Civil20.Roads')",
                "INSERT INTO DP_LEVEL_TASK (GENO_KEY, WORK_FLOW_TEAM_ID, IS_DOCUMENT_TASK) VALUES (20010, 0, 0), (20011, 0, 0)",
                // The task levels of the genealogies: an MS Project file's tasks take the default
                // task genealogy, the first of the last level (LevelTools.GetDefaultTaskGenealogy).
                "DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER IN (1, 2)",
                "INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER) VALUES (1, 1), (1, 2)",
                "INSERT INTO WF_TEAM_MST (WF_TEAM_ID, WF_TEAM_NAME, STATUS) VALUES (20001, N'Team20', 1)",
                "INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_NAME, STAGE_TYPE, GROUP_CODE, TIME_ALLOT) VALUES (20001, N'Check', 1, 20001, 3), (20001, N'Approve', 1, 20001, 2)",
                "INSERT INTO ORDER_RES_GROUP (ORDER_ID, LOGIN_NAME, USER_GROUP_ID) VALUES (20000, N'admin', 20001)",
                "INSERT INTO ORDER_RULE_SET_MSTR (RULE_SET_ID, ORDER_ID, RULE_SET_NAME, PROGRESS_VALUE_TYPE) VALUES (20001, 20000, N'RS20', 0)",
                "INSERT INTO ORDER_RULE (RULE_ID, RULE_SET_ID, SL_NO, RULE_DESCRIPTION, COMPLETION_PERCENTAGE_RULE) VALUES (20001, 20001, 1, N'Design', 40), (20002, 20001, 2, N'Build', 60)",
                "ALTER TABLE CUSTOM_TASK_CHAR_DETAILS ADD COLUMN IF NOT EXISTS C20900 VARCHAR(250)",
                "INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME, FIELD_NAME, TABLE_ID, DATA_TYPE, FIELD_SIZE, IS_MANDATORY, LOV_TYPE) VALUES (20900, N'Soil20', N'C20900', 1, 1, 250, 0, 0)",
                "INSERT INTO CUSTOM_CLASS_CHAR_MSTR (CLASS_ID, CHAR_ID, IS_MANDATORY, IS_OBSOLETE) VALUES (20900, 20900, 0, 0)",
                "INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (CLASS_ID, OBJ_TYPE, OBJ_TYPE_ID, FIELD_OBJECT_TYPE) VALUES (20900, 1, 20011, 1), (20900, 1, 20010, 1)",
                "INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID, OBJECT_TYPE, FIELD_NAME) VALUES (20900, 1, N'C20900')"
            }, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// The seeded WBS's task rows in SLNO order. The tests compare names by position and read
        /// columns such as FORECAST_FINISH_DATE by row index.
        /// </summary>
        private DataTable Tasks()
        {
            DataSet oDs = null;
            // GetData returns 1 on success and fills a DataSet with one table per query string;
            // only the first string is passed here.
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT * FROM WBS_DETAILS WHERE WBS_ID = 20000 ORDER BY SLNO" }, ref oDs, ref sErr) == 1, sErr);
            return oDs.Tables[0];
        }

        /// <summary>
        /// The WBS's tasks in SLNO order as "name|parent's name".
        /// </summary>
        private string[] TasksWithParents()
        {
            DataSet oDs = null;
            // The self left join keeps top-level tasks, whose PARENT comes back as DBNull.
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT WD.TASK_NAME, P.TASK_NAME AS PARENT FROM WBS_DETAILS WD LEFT JOIN WBS_DETAILS P ON P.TASK_ID = WD.PARENT_ID " +
                "WHERE WD.WBS_ID = 20000 ORDER BY WD.SLNO" }, ref oDs, ref sErr) == 1, sErr);
            // DBNull concatenates as an empty string, so a top-level task reads "Site works|" and
            // a child reads "Site setup|Site works".
            return oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["TASK_NAME"] + "|" + r["PARENT"]).ToArray();
        }

        /// <summary>
        /// The user clicks a link of the wizard.
        /// </summary>
        private static void Click(LinkLabel voLink)
        {
            // OnLinkClicked is protected, so it is invoked by reflection with the label's first
            // link. This raises LinkClicked as a mouse would, without the Click event.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(voLink, new object[] { new LinkLabelLinkClickedEventArgs(voLink.Links[0]) });
        }

        /// <summary>
        /// Starts the wizard of the job vsArgs as the start does and, once it shows, lets voSteps
        /// act on it; the wizard is closed afterwards.
        /// </summary>
        private static void Run(string vsArgs, Action<frmImportWizard, WizardControl> voSteps)
        {
            string sErr = string.Empty;
            // The job string is split on single spaces, so "import excel 20000" gives three
            // arguments; a path appended after the WBS id becomes a fourth.
            frmImportWizard oWizard = Program.CreateWizard(oTools, vsArgs.Split(' '), ref sErr);
            Assert.True(oWizard != null, sErr);
            // Drive shows the wizard modally and runs voSteps against the open form; the wizard
            // control is looked up by its name "wizardControl".
            Dialogs.Drive<frmImportWizard>(() => oWizard.ShowDialog(), oForm => voSteps(oForm, (WizardControl)oForm.Controls["wizardControl"]));
        }

        /// <summary>
        /// Lets the wizard's validation and import threads work until they are done and it shows
        /// one of the pages named.
        /// </summary>
        private static void WaitFor(frmImportWizard voForm, params string[] vsPages)
        {
            WizardControl oControl = (WizardControl)voForm.Controls["wizardControl"];
            // Counts as busy while the validation thread or the import-result thread is alive, or
            // while the selected page is not one of the pages asked for.
            Func<bool> bBusy = () => voForm.oValidateThread != null && voForm.oValidateThread.IsAlive
                || voForm.oTHProcessImportResult != null && voForm.oTHProcessImportResult.IsAlive || !vsPages.Contains(oControl.SelectedPage.Name);
            // Hard limit of 90 seconds, after which the assertion below reports the page actually
            // shown.
            DateTime dEnd = DateTime.Now.AddSeconds(90);
            // The wait ends only after five consecutive idle checks, about 100 ms at 20 ms a pass.
            // Any busy check resets the count to zero, so a thread that starts just after an idle
            // check still holds the wait.
            for (int iIdle = 0; iIdle < 5 && DateTime.Now < dEnd; iIdle = bBusy() ? 0 : iIdle + 1)
            {
                // Pumps the message loop so the wizard's threads can marshal their page changes
                // back to the UI while the test thread waits.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Fails with the page name when the time ran out on a page not asked for.
            Assert.Contains(oControl.SelectedPage.Name, vsPages);
        }

        /// <summary>
        /// The user selects the cell of a row's column and types a new value into it.
        /// </summary>
        private static void TypeInto(DataGridView voCells, int viRow, string vsColumn, string vsText)
        {
            // Making the cell current first is needed, because BeginEdit opens the editor of the
            // current cell only.
            voCells.CurrentCell = voCells.Rows[viRow].Cells[vsColumn];
            // BeginEdit(false) leaves the existing text unselected and returns false when the cell
            // cannot be edited, which fails the test here.
            Assert.True(voCells.BeginEdit(false));
            // The text only sits in the editor; it is committed when the current cell moves
            // elsewhere, which Link and the review handlers do afterwards.
            voCells.EditingControl.Text = vsText;
        }

        /// <summary>
        /// Excel import: a sheet laid out as the template is imported whole: hierarchy by Sl. No, each
        /// row its own genealogy and SLNO, the rules, resources, budget and contribution worked
        /// out for the request, and the custom property.
        /// </summary>
        [Fact]
        public void AnExcelSheetIsImportedIntoTheWbs()
        {
            // Captured inside the wizard's steps and asserted after it has closed, so a failed
            // assertion cannot leave the modal dialog open.
            string sPage = null, sTitle = null;
            // The browse on the file page is given this workbook through the User's File.
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTests.xlsx") })
            {
                Run("import excel 20000", (oForm, oControl) =>
                {
                    // The first Next leaves the start page for the file page, where btnBrowseFile2
                    // is found.
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    oControl.Next();
                    // Both the success page and the failure page end the wait, so a failed import
                    // shows up as a wrong page name rather than a timeout.
                    WaitFor(oForm, "wpComplition", "wpPage6");
                    sPage = oControl.SelectedPage.Name;
                    sTitle = oControl.SelectedPage.Text;
                });
                // No message box may have come up during a clean import.
                Assert.Equal(new string[0], oUser.Messages);
            }
            Assert.Equal("wpComplition", sPage);
            Assert.Equal("Bulk Import was Successful.", sTitle);
            DataTable oTasks = Tasks();
            Assert.Equal(new[] { "Site works", "Site setup", "Excavation", "Handover" }, oTasks.Rows.Cast<DataRow>().Select(r => r["TASK_NAME"].ToString()));
            DataSet oDs = null;
            Assert.True(oTools.GetData(oTools.Native, new[] {
                "*,SELECT WD.SLNO, WD.TASK_NAME, P.TASK_NAME AS PARENT, WD.GENO_KEY, WD.TASK_LEVEL, WD.IS_SUMMARY, WD.WF_TEAM_ID, WD.CONTRIBUTION_TO_PROJECT, WD.BUDGETED_COST, C.C20900 " +
                    "FROM WBS_DETAILS WD LEFT JOIN WBS_DETAILS P ON P.TASK_ID = WD.PARENT_ID LEFT JOIN CUSTOM_TASK_CHAR_DETAILS C ON C.OBJECT_ID = WD.TASK_ID AND C.OBJECT_TYPE = 1 WHERE WD.WBS_ID = 20000 ORDER BY WD.SLNO",
                "*,SELECT WD.TASK_NAME, R.RULE_ID, R.PLAN_FINISH_DATE, R.COMPLETION_PERCENTAGE FROM WBS_TASK_RULES R INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = R.TASK_ID WHERE WD.WBS_ID = 20000 ORDER BY R.RULE_ID",
                "*,SELECT WD.TASK_NAME, R.LOGIN_NAME, R.DURATION FROM WBS_TASK_RESOURCE_DUR R INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = R.TASK_ID WHERE WD.WBS_ID = 20000"
            }, ref oDs, ref sErr) == 1, sErr);
            // Formats cells for comparison. Decimals drop trailing zeros, so 5.00 becomes "5" and
            // 100.00 becomes "100"; dates are cut to the minute; DBNull becomes an empty string.
            Func<DataTable, string[]> Lines = oDt => oDt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(o => o is decimal ? ((decimal)o).ToString("0.##") : o is DateTime ? ((DateTime)o).ToString("yyyy-MM-dd HH:mm") : o.ToString()))).ToArray();
            // Site works has children, so it is the one summary row (IS_SUMMARY 1) on genealogy
            // 20010 at level 1. Site setup is at level 2 on 20011, with team 20001, contribution
            // 5, budget 100 and custom value Clay. Handover stays top-level and keeps only its
            // custom value Sand.
            Assert.Equal(new[] { "1|Site works||20010|1|1||||", "2|Site setup|Site works|20011|2|0|20001|5|100|Clay", "3|Excavation|Site works|20011|2|0||||", "4|Handover||20010|1|0||||Sand" }, Lines(oDs.Tables[0]));
            // Both rules of set 20001 are attached to Site setup with the seeded percentages 40
            // and 60; only the first gets a planned finish, at 23:59 of its day.
            Assert.Equal(new[] { "Site setup|20001|2027-02-15 23:59|40", "Site setup|20002||60" }, Lines(oDs.Tables[1]));
            // The single resource row: admin with a duration of 5 on Site setup.
            Assert.Equal(new[] { "Site setup|admin|5" }, Lines(oDs.Tables[2]));
        }

        /// <summary>
        /// Excel import with bad rows, and their review: a sheet with an invalid Sl. No, an unknown genealogy and
        /// a row without its parent imports nothing; the failure page lists the errors per row in
        /// the review (frmExcelTaskEdit), where the user corrects two rows, drops the third and
        /// imports again.
        /// </summary>
        [Fact]
        public void RowsWithErrorsStopTheImportUntilTheyAreCorrectedInTheReview()
        {
            string sFailure = null, sCompletion = null, sStatus = null;
            string[] sErrors = null, sTasksAfterFailure = null;
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTestsErrors.xlsx") })
            {
                // The handler returns false for every form other than the review, leaving those
                // forms to the User. It returns true once it has dealt with the review.
                oUser.Other = oForm =>
                {
                    if (!(oForm is frmExcelTaskEdit)) return false;
                    GridControl oGrid = Find<GridControl>(oForm, "grdTasks");
                    // Reads each row's Sl. No and error text. A row without an error reads as the
                    // number followed by a space, such as "1 ".
                    sErrors = ((DataView)oGrid.DataSource).Cast<DataRowView>().Select(r => r["TASK_SL_NO\\W"] + " " + r["IS_ERROR"]).ToArray();
                    // The cells are reached through the grid's first child control.
                    DataGridView oCells = (DataGridView)oGrid.Controls[0];
                    oCells.ClearSelection();
                    // Row 4, the 3.1 row with no parent, is deleted first. Deleting it before
                    // editing keeps rows 1 and 2 at the indices the edits below use.
                    oCells.Rows[4].Selected = true;
                    ((ToolStrip)oForm.Controls["tplExcelTaskEdit"]).Items["tsbDeleteTask"].PerformClick();
                    // The invalid "1.x" becomes 1.2, placing it under row 1. The unknown genealogy
                    // of row 2 becomes the seeded Civil20, and the import from the review then
                    // runs.
                    TypeInto(oCells, 1, "TASK_SL_NO\\W", "1.2");
                    TypeInto(oCells, 2, "TASK_GENEALOGY\\W", "Civil20");
                    ((ToolStrip)oForm.Controls["tplExcelTaskEdit"]).Items["tsbImportToWBS"].PerformClick();
                    return true;
                };
                Run("import excel 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    oControl.Next();
                    // Only the failure page is expected here, so a success would time out and
                    // fail.
                    WaitFor(oForm, "wpPage6");
                    sFailure = oControl.SelectedPage.Text + " " + Find<Label>(oForm, "lblValidation").Text;
                    // The status label still reads "Validating..." on the failure page.
                    sStatus = Find<Label>(oForm, "label11").Text;
                    // Read while still on the failure page, to show that no task of the bad sheet
                    // was written.
                    sTasksAfterFailure = Tasks().Rows.Cast<DataRow>().Select(r => r["TASK_NAME"].ToString()).ToArray();
                    LinkLabel oLink = Find<LinkLabel>(oForm, "lnlDisplayWreScr");
                    Assert.True(oLink.Visible);
                    // Opens the review, which the handler above corrects and imports. The wizard
                    // then ends on the completion page.
                    Click(oLink);
                    WaitFor(oForm, "wpComplition");
                    sCompletion = oControl.SelectedPage.Text;
                });
                Assert.Equal(new string[0], oUser.Messages);
            }
            Assert.Equal("Bulk Import Failed. Your import operation was not successful. Please remove the errors by selecting any of the below options and try again.", sFailure);
            // Rows with errors but without warnings are not counted as warnings.
            Assert.Equal("Validating...", sStatus);
            Assert.Equal(new string[0], sTasksAfterFailure);
            Assert.Equal(new[] { "1 ", "1.x Invalid Task Sl.No;", "2 Invalid Task Genealogy;", "1.1 ", "3.1 No Parent specified;" }, sErrors);
            Assert.Equal("Bulk Import was Successful.", sCompletion);
            // The two corrected rows are imported, Bad number under Site works and Bad genealogy
            // at the top; the deleted 3.1 row is absent.
            Assert.Equal(new[] { "Site works|", "Bad number|Site works", "Bad genealogy|", "Site setup|Site works" }, TasksWithParents());
        }

        /// <summary>
        /// Excel import with "Import by skipping the errors" and in batches of one task: the good rows
        /// are imported, a child in a later batch than its parent under it; the bad rows stay
        /// for the review.
        /// </summary>
        [Fact]
        public void SkippingTheErrorsInBatchesImportsTheGoodRowsOnly()
        {
            string sFailure = null, sCompletion = null;
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTestsErrors.xlsx") })
            {
                Run("import excel 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    // Errors are skipped and rows go in batches of three. The five-row sheet
                    // therefore needs two batches, and the progress message appears once between
                    // them.
                    Find<CheckBox>(oForm, "chkImportBySkippingErrors").Checked = true;
                    Find<CheckBox>(oForm, "chkBatchWiseImport").Checked = true;
                    Find<NumericUpDown>(oForm, "nudBatchesImport").Value = 3;
                    oControl.Next();
                    WaitFor(oForm, "wpPage6");
                    sFailure = oControl.SelectedPage.Text;
                    // Next on the failure page still shows the same partial-failure title.
                    oControl.Next();
                    sCompletion = oControl.SelectedPage.Text;
                });
                Assert.Equal(new[] { "3/5 tasks has been processed. Continuing with further updates.\n Click cancel to stop the process." }, oUser.Messages);
            }
            Assert.Equal("Some of the tasks failed to import.", sFailure);
            Assert.Equal("Some of the tasks failed to import.", sCompletion);
            // Only the two error-free rows, 1 and 1.1, reach the WBS; the child still ends up
            // under its parent.
            Assert.Equal(new[] { "Site works|", "Site setup|Site works" }, TasksWithParents());
        }

        /// <summary>
        /// MS Project import: an MS Project file on the same pages, in batches of two tasks: its outline becomes the hierarchy, its
        /// predecessor link a task link, a started task keeps its actual start (read before it
        /// was cleared, frmImportWizard.MsProjectBulkImport.cs) and every task of every batch is linked to the file stored as a
        /// document (the path was cleared after the first batch, frmImportWizard.UpdateBulkImport.cs).
        /// </summary>
        [Fact]
        public void AnMsProjectFileIsImportedIntoTheWbs()
        {
            string sTitle = null;
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTests.mpp") })
            {
                Run("import mpp 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    // Batches of two over a schedule of four tasks: one progress message between
                    // the two batches, as asserted below.
                    Find<CheckBox>(oForm, "chkBatchWiseImport").Checked = true;
                    Find<NumericUpDown>(oForm, "nudBatchesImport").Value = 2;
                    oControl.Next();
                    WaitFor(oForm, "wpComplition", "wpPage6");
                    sTitle = oControl.SelectedPage.Text;
                });
                Assert.Equal(new[] { "2/4 tasks has been processed. Continuing with further updates.\n Click cancel to stop the process." }, oUser.Messages);
            }
            Assert.Equal("Bulk Import was Successful.", sTitle);
            Assert.Equal(new[] { "Road works|", "Clearing|Road works", "Paving|Road works", "Opening|" }, TasksWithParents());
            DataSet oDs = null;
            Assert.True(oTools.GetData(oTools.Native, new[] {
                "*,SELECT WD.TASK_NAME, WD.ACT_START_DATE, WD.EXTERNAL_APPLINK_ID, WD.PERCENT_COMPLETED FROM WBS_DETAILS WD WHERE WD.WBS_ID = 20000 ORDER BY WD.SLNO",
                "*,SELECT P.TASK_NAME AS PRED, S.TASK_NAME AS SUC FROM TASK_LINKED_WBS TL INNER JOIN WBS_DETAILS P ON CAST(P.TASK_ID AS VARCHAR(50)) = TL.PRE_TASKS INNER JOIN WBS_DETAILS S ON S.TASK_ID = TL.TASK_ID WHERE TL.WBS_ID = 20000"
            }, ref oDs, ref sErr) == 1, sErr);
            // Clearing, the second task, keeps its actual start at 08:00 and its 25 percent
            // progress. Paving has no actual start.
            Assert.Equal(new DateTime(2027, 3, 1, 8, 0, 0), oDs.Tables[0].Rows[1]["ACT_START_DATE"]);
            Assert.Equal(DBNull.Value, oDs.Tables[0].Rows[2]["ACT_START_DATE"]);
            Assert.Equal(25m, oDs.Tables[0].Rows[1]["PERCENT_COMPLETED"]);
            // All four tasks, from both batches, carry a link id to the stored file, not only
            // those of the first batch.
            Assert.Equal(4, oDs.Tables[0].Select("EXTERNAL_APPLINK_ID > 0").Length);
            // PRE_TASKS holds predecessor ids as text, hence the cast in the join. The schedule's
            // single dependency comes back as Clearing before Paving.
            Assert.Equal("Clearing>Paving", string.Join(",", oDs.Tables[1].Rows.Cast<DataRow>().Select(r => r["PRED"] + ">" + r["SUC"])));
        }
    
        /// <summary>
        /// The header row of the sheet of a file.
        /// </summary>
        private static string[] Captions(string vsFile)
        {
            // Reads the workbook with the OfficeOpenXml package and returns the texts of row 1
            // across the used columns of the sheet at index 1.
            using (OfficeOpenXml.ExcelPackage oPackage = new OfficeOpenXml.ExcelPackage(new FileInfo(vsFile)))
            {
                OfficeOpenXml.ExcelWorksheet oSheet = oPackage.Workbook.Worksheets[1];
                return Enumerable.Range(1, oSheet.Dimension.End.Column).Select(c => oSheet.Cells[1, c].Text).ToArray();
            }
        }

        /// <summary>
        /// Template layout: a click on the page-2 link (Click and LinkClicked, as a mouse gives them) opens
        /// the layout dialog once; the basic layout and a saved template of the WBS are written
        /// with the captions the import reads, and the copy-complete dialog names the file.
        /// </summary>
        [Fact]
        public void TheTemplateLinkWritesTheChosenLayout()
        {
            // Seeds saved template 20950, linked to WBS 20000, with four mapped fields in the
            // order Sl. No, Task Genealogy, Task Name and Remarks.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM EXPORT_TEMPLATE_MAPPING_FIELDS WHERE TEMPLATE_ID = 20950",
                "DELETE FROM EXPORT_TEMPLATE_WBS_LINK WHERE TEMPLATE_ID = 20950",
                "DELETE FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID = 20950",
                "INSERT INTO EXPORT_TEMPLATE_MST (TEMPLATE_ID, TEMPLATE_NAME, GENO_KEY, TEMP_TYPE) VALUES (20950, N'Roads20', 20011, 1)",
                "INSERT INTO EXPORT_TEMPLATE_WBS_LINK VALUES (20950, 20000)",
                "INSERT INTO EXPORT_TEMPLATE_MAPPING_FIELDS VALUES (20950, N'TASK_SL_NO', N'Sl. No:*', 1, 0, 0), (20950, N'TASK_GENEALOGY', N'Task Genealogy:*', 2, 0, 0), (20950, N'TASK_NAME', N'Task Name:*', 3, 0, 0), (20950, N'REMARKS', N'Remarks', 4, 0, 0)"
            }, ref sResults, ref sErr), sErr);
            List<string> oFiles = new List<string>();
            List<string[]> oCaptions = new List<string[]>();
            // Read by the dialog handler on each opening, so changing it between clicks picks the
            // layout of the next dialog.
            string sLayout = "rdbBasic";
            int iLayoutDialogs = 0;
            using (User oUser = new User())
            {
                oUser.Other = oForm =>
                {
                    if (oForm is frmGenerateTemplate)
                    {
                        iLayoutDialogs++;
                        ((RadioButton)oForm.Controls[sLayout]).Checked = true;
                        ComboBox cbTemplate = (ComboBox)oForm.Controls["cbTemplate"];
                        // Picks the seeded Roads20 from the template list by name, since its index
                        // depends on the other templates in the database.
                        if (sLayout == "rdbSelectTemp") cbTemplate.SelectedIndex = cbTemplate.Items.Cast<DataRowView>().ToList().FindIndex(r => r["TEMPLATE_NAME"].ToString() == "Roads20");
                        ((Button)oForm.Controls["btnOk"]).PerformClick();
                        return true;
                    }
                    if (!(oForm is Utilities.frmCopyComplete)) return false;
                    // Takes the written file's path from the copy-complete dialog and reads its
                    // header row at once.
                    oFiles.Add(Find<TextBox>(oForm, "txtFilePath").Text);
                    oCaptions.Add(Captions(oFiles.Last()));
                    Find<Button>(oForm, "btnClose").PerformClick();
                    return true;
                };
                Run("import excel 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    LinkLabel oLink = Find<LinkLabel>(oForm, "lnlGenerateTemp2");
                    // OnClick is raised first and LinkClicked right after, the pair a mouse click
                    // gives. This pair must open the layout dialog only once.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oLink, new object[] { EventArgs.Empty });
                    Click(oLink);
                    // The second click, on LinkClicked alone, chooses the saved template.
                    sLayout = "rdbSelectTemp";
                    Click(oLink);
                });
                Assert.Equal(new string[0], oUser.Messages);
            }
            // Two dialogs for three events: the OnClick plus LinkClicked pair opened one, and the
            // last LinkClicked opened the other.
            Assert.Equal(2, iLayoutDialogs);
            Assert.Equal(2, oFiles.Count);
            // Only the first five captions of the basic layout are checked; it has more columns.
            Assert.Equal(new[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Forecasted Start", "Forecasted Finish" }, oCaptions[0].Take(5));
            // The saved template writes exactly its four mapped captions in their order.
            Assert.Equal(new[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Remarks" }, oCaptions[1]);
        }

        /// <summary>
        /// Review of a failed import: after a failed import, "Write to Excel" on the failure page writes the sheet's
        /// rows with their TASK ERRORS and TASK WARNINGS columns to a workbook.
        /// </summary>
        [Fact]
        public void WriteToExcelWritesTheRowsWithTheirErrors()
        {
            // Fixed name in the temp folder, deleted first so the captions read below come from
            // this run's write.
            string sFile = Path.Combine(Path.GetTempPath(), "WBS Errors.xlsx");
            if (File.Exists(sFile)) File.Delete(sFile);
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTestsErrors.xlsx") })
            {
                Run("import excel 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    oControl.Next();
                    WaitFor(oForm, "wpPage6");
                    // Writes the workbook from the failure page; the test then reads it after the
                    // wizard has closed.
                    Click(Find<LinkLabel>(oForm, "lnlWriteExcel"));
                });
            }
            string[] sCaptions = Captions(sFile);
            Assert.Contains("TASK ERRORS", sCaptions);
            Assert.Contains("TASK WARNINGS", sCaptions);
            using (OfficeOpenXml.ExcelPackage oPackage = new OfficeOpenXml.ExcelPackage(new FileInfo(sFile)))
            {
                OfficeOpenXml.ExcelWorksheet oSheet = oPackage.Workbook.Worksheets[1];
                // Sheet cells are addressed from column 1, hence the one added to the array index.
                int iErrors = Array.IndexOf(sCaptions, "TASK ERRORS") + 1;
                // Rows 2 to 6 are the five data rows below the header, with the same error texts
                // as the review grid shows.
                Assert.Equal(new[] { "", "Invalid Task Sl.No;", "Invalid Task Genealogy;", "", "No Parent specified;" },
                    Enumerable.Range(2, 5).Select(r => oSheet.Cells[r, iErrors].Text));
            }
        }

        /// <summary>
        /// Cancel: the wizard's Cancel asks before it closes; a No keeps the wizard open.
        /// </summary>
        [Fact]
        public void CancellingTheWizardAsksFirst()
        {
            bool bOpenAfterNo = false, bClosedAfterYes = false;
            using (User oUser = new User())
            {
                // Queued answers for the two confirmations, in order: No to the first Cancel, Yes
                // to the second.
                oUser.Answers.Enqueue(DialogResult.No);
                oUser.Answers.Enqueue(DialogResult.Yes);
                Run("import excel 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    oControl.Cancel();
                    Application.DoEvents();
                    // After the No the form is still visible and still on the file page, wpPage2.
                    bOpenAfterNo = oForm.Visible && oControl.SelectedPage.Name == "wpPage2";
                    oControl.Cancel();
                    Application.DoEvents();
                    bClosedAfterYes = !oForm.Visible;
                });
                // One message per Cancel, both with the same code.
                Assert.Equal(new[] { "M_730", "M_730" }, oUser.Messages);
            }
            Assert.True(bOpenAfterNo);
            Assert.True(bClosedAfterYes);
        }

        /// <summary>
        /// The user links a column of the grid of fields (frmBulkImport) to a field.
        /// </summary>
        private static void Link(TreeList voFields, string vsField, int viColumn)
        {
            DataGridView oCells = (DataGridView)voFields.Controls[0];
            // Finds the grid row of the field by its FIELD_NAME, assuming the node order matches
            // the row order of the first child DataGridView.
            int iRow = voFields.Nodes.Cast<TreeListNode>().ToList().FindIndex(n => n["FIELD_NAME"].ToString() == vsField);
            TypeInto(oCells, iRow, "LINK", viColumn.ToString());
            // Moves to another row (row 1 when the edited row is 0, otherwise row 0) so the typed
            // link is committed. DoEvents then lets the grid process it.
            oCells.CurrentCell = oCells.Rows[iRow == 0 ? 1 : 0].Cells[0];
            Application.DoEvents();
        }

        /// <summary>
        /// Column mapping: on page 3 of a handed-in sheet whose columns are not named as in the template,
        /// "Advanced" opens the mapping; the user links the columns, saves the links as Map20 with
        /// the document start the dialog opened with, picks another start, which clears the links,
        /// loads Map20 back, deletes it and imports with the links.
        /// </summary>
        [Fact]
        public void TheColumnMappingIsSavedLoadedDeletedAndImportedWith()
        {
            // Counts the saved link rows of Map20: 5 after saving, 0 after deleting.
            string sLinks = "SELECT COUNT(*) FROM WBS_IMPORT_LINK_DTL D INNER JOIN WBS_IMPORT_LINK_HDR H ON H.LINK_ID = D.LINK_ID WHERE H.LINK_NAME = N'Map20'";
            // Removes any Map20 left over from an earlier run, so the save starts without a
            // duplicate name.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM WBS_IMPORT_LINK_DTL WHERE LINK_ID IN (SELECT LINK_ID FROM WBS_IMPORT_LINK_HDR WHERE LINK_NAME = N'Map20')",
                "DELETE FROM WBS_IMPORT_LINK_HDR WHERE LINK_NAME = N'Map20'"
            }, ref sResults, ref sErr), sErr);
            string sSaved = null, sLoaded = null, sDeleted = null, sTitle = null;
            using (User oUser = new User())
            {
                // Answers for the two message boxes asserted at the end, in the order they come
                // up.
                oUser.Answers.Enqueue(DialogResult.OK);
                oUser.Answers.Enqueue(DialogResult.Yes);
                // The workbook path goes in as the fourth argument, so this test has no browse
                // step.
                Run("import excel 20000 " + Path.Combine(sData, "ImportJobTestsMapped.xlsx"), (oForm, oControl) =>
                {
                    oControl.Next();
                    // Drive handles the mapping dialog that the Advanced link opens modally.
                    Drive<frmBulkImport>(() => Click(Find<LinkLabel>(oForm, "lnlAdvance3")), oBulk =>
                    {
                        TreeList oFields = Find<TreeList>(oBulk, "xtlCustProperty");
                        // Four links are made here. Task genealogy is already linked to column 2,
                        // so the save stores five, as asserted below.
                        Link(oFields, "TASK_SL_NO\\W", 1);
                        Link(oFields, "TASK_NAME\\W", 3);
                        Link(oFields, "SCH_START_DATE\\W", 4);
                        Link(oFields, "SCH_FINISH_DATE\\W", 5);
                        Find<TextBox>(oBulk, "txtLinkName").Text = "Map20";
                        Find<Button>(oBulk, "btnSaveLink").PerformClick();
                        oTools.GetFieldValue(sLinks, ref sSaved, ref sErr);
                        // Choosing another document start clears the links, so the load that
                        // follows must bring them back.
                        Find<ComboBox>(oBulk, "cboExcelColumns").SelectedIndex = 1;
                        ComboBox oSaved = Find<ComboBox>(oBulk, "cboLinksSaved");
                        oSaved.SelectedIndex = oSaved.Items.Cast<DataRowView>().ToList().FindIndex(r => r["LINK_NAME"].ToString() == "Map20");
                        Find<Button>(oBulk, "btnLinkLoad").PerformClick();
                        // Only fields with a link are listed, as field=column; the loaded list
                        // includes the genealogy link on column 2.
                        sLoaded = string.Join(",", oFields.Nodes.Cast<TreeListNode>().Where(n => n["LINK"] != DBNull.Value).Select(n => n["FIELD_NAME"] + "=" + n["LINK"]));
                        Find<Button>(oBulk, "btnLinkDelete").PerformClick();
                        oTools.GetFieldValue(sLinks, ref sDeleted, ref sErr);
                        // Closes the dialog with the links in force; the Next below then runs the
                        // import with them.
                        Find<Button>(oBulk, "btnImportToWrench").PerformClick();
                    });
                    oControl.Next();
                    WaitFor(oForm, "wpComplition", "wpPage6");
                    sTitle = oControl.SelectedPage.Text;
                });
                Assert.Equal(new[] { "M_1936", "M_219\n\n Link Name : Map20" }, oUser.Messages);
            }
            Assert.Equal("5", sSaved);
            Assert.Equal("TASK_SL_NO\\W=1,TASK_GENEALOGY\\W=2,TASK_NAME\\W=3,SCH_START_DATE\\W=4,SCH_FINISH_DATE\\W=5", sLoaded);
            Assert.Equal("0", sDeleted);
            Assert.Equal("Bulk Import was Successful.", sTitle);
            Assert.Equal(new[] { "Road base|", "Sub-base|Road base" }, TasksWithParents());
            // The finish read through column 5 is stored at the very end of its day, 23:59:59.
            Assert.Equal(new DateTime(2027, 3, 5, 23, 59, 59), Tasks().Rows[1]["FORECAST_FINISH_DATE"]);
        }

        /// <summary>
        /// Review of a failed MS Project import: a task numbered under a task the file lacks stops the
        /// import; the review (FrmMSProjectImportSubtask) shows its error, the user numbers it
        /// under the first task, is brought back to the file page and imports the corrected
        /// tasks with Next.
        /// </summary>
        [Fact]
        public void AnMsProjectTaskWithAnErrorIsCorrectedInTheReview()
        {
            string sFailure = null, sBack = null, sCompletion = null;
            string[] sErrors = null;
            using (User oUser = new User { File = Path.Combine(sData, "ImportJobTestsErrors.mpp") })
            {
                oUser.Other = oForm =>
                {
                    // Handles only the schedule review form; it records the errors, renumbers
                    // Signs and imports.
                    if (!(oForm is FrmMSProjectImportSubtask)) return false;
                    DataGridView oCells = (DataGridView)Find<TreeList>(oForm, "xtlMsProjectTask").Controls[0];
                    List<DataGridViewRow> oRows = oCells.Rows.Cast<DataGridViewRow>().ToList();
                    sErrors = oRows.Select(r => r.Cells["TASK_NAME"].Value + " " + r.Cells["ERROR"].Value).ToArray();
                    // Signs is found by name and renumbered 1.2, placing it under the first task.
                    TypeInto(oCells, oRows.FindIndex(r => r.Cells["TASK_NAME"].Value.ToString() == "Signs"), "SLNO", "1.2");
                    // Moving to the first row commits the edited number before the import button
                    // is pressed.
                    oCells.CurrentCell = oCells.Rows[0].Cells[0];
                    ((ToolStrip)oForm.Controls["toolStrip1"]).Items["tsbImportToWBS"].PerformClick();
                    return true;
                };
                Run("import mpp 20000", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                    oControl.Next();
                    WaitFor(oForm, "wpPage6");
                    sFailure = oControl.SelectedPage.Text + " " + Find<Label>(oForm, "lblValidation").Text;
                    Click(Find<LinkLabel>(oForm, "lnlDisplayWreScr"));
                    // After the review the wizard is back on the file page, wpPage2, and the Next
                    // below imports the corrected tasks.
                    sBack = oControl.SelectedPage.Name;
                    oControl.Next();
                    WaitFor(oForm, "wpComplition", "wpPage6");
                    sCompletion = oControl.SelectedPage.Text;
                });
                Assert.Equal(new string[0], oUser.Messages);
            }
            Assert.Equal("Bulk Import Failed. Your import operation was not successful. Please remove the errors by selecting any of the below options and try again.", sFailure);
            // Only Signs, numbered under a task the file lacks, carries an error; the other two
            // rows have none.
            Assert.Equal(new[] { "Road works ", "Clearing ", "Signs No Parent specified;" }, sErrors);
            Assert.Equal("wpPage2", sBack);
            Assert.Equal("Bulk Import was Successful.", sCompletion);
            // Signs, now 1.2, is imported under Road works next to Clearing.
            Assert.Equal(new[] { "Road works|", "Clearing|Road works", "Signs|Road works" }, TasksWithParents());
        }
    }
}
