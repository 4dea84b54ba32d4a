/*
 * Drives the task-linking form end to end against the database reached through the shared Tools.
 * Each test reseeds a fixed work breakdown and gets an input file, either an Excel sheet written
 * through the wizard's own export layout or the stored project file. It then starts the link job
 * and plays the user's clicks from a timer once the form is visible. The tree's rows are copied
 * out while the form is still open. After it closes, the tests check the mismatch marks and
 * messages, then compare WBS_DETAILS column by column with its state before the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using Xunit;
using static ImportWizard.Tests.Dialogs;

namespace ImportWizard.Tests
{
    /// <summary>
    /// Task linking (frmExportToWBS) from the start's "link" job, played by a user: the work
    /// breakdown 10000 (project 10000, 2026) with the tasks 10001 Site works (the summary of the next three) over
    /// 10002 Excavation, 10003 Pour concrete and 10004 Backfill, and 10005 Handover; a file
    /// exported from it in the layout of the wizard's export (WBSTools.GetWBSExportColumnsDetails,
    /// AppLink.ExcelInterface) or Data/ExportToWBS.mpp, loaded, compared and imported.
    /// </summary>
    public class ExportToWBSTests
    {
        /// <summary>
        /// One Tools instance, made by the program, is shared by every helper and test here; the
        /// seed, the reads and the link job all go through its Native connection.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Data folder beside the test binaries, holding the stored project file that the
        /// project-file test reads.
        /// </summary>
        private static readonly string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// Tree columns that hold per-field mismatch marks; in these tests 1 marks a difference and
        /// 2 marks the unknown identifier, while blank or 0 means no mark.
        /// </summary>
        private static readonly string[] saTypes = { "TYPE1", "TYPE2", "TYPE3", "TYPE31", "TYPE4", "TYPE5", "TYPE6", "TYPE61", "TYPE7", "TYPE8" };

        /// <summary>
        /// The work breakdown 10000 as described above, its user admin with the right to edit it.
        /// </summary>
        private static void Seed()
        {
            string sErr = string.Empty;
            string[] sResults = null;
            // Column list shared by the five task rows below; each row's values follow it in
            // order, so adding a column means adding a value to every row.
            string sColumns = "TASK_ID, WBS_ID, PARENT_ID, SLNO, TASK_REVNO, TASK_LEVEL, TASK_NAME, STATUS, IS_SUMMARY, IS_MILESTONE, IS_DELETED, " +
                "IS_DOCUMENTTASK, STATUS_UPDATE_METHOD, GENO_KEY, PERCENT_COMPLETED, BUDGETED_DURATION, CUST_WEIGHTAGE, SCH_START_DATE, SCH_FINISH_DATE, " +
                "FORECAST_START_DATE, FORECAST_FINISH_DATE, PLAN_START_DATE, PLAN_FINISH_DATE, LAST_EDITED_BY, LAST_EDITED_ON";
            // Deletes come first so the seed can run again over an earlier run's rows, and the
            // TASK_ID range also clears 10999, the identifier the unknown-task test puts in its
            // file. The order, header and resources are inserted before the tasks that refer to
            // them, and admin is added only when missing.
            string[] sSql =
            {
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 10000 OR TASK_ID BETWEEN 10000 AND 10999",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID = 10000",
                "DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE WBS_ID = 10000",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 10000",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID = 10000",
                "DELETE FROM ORDER_RESOURCES WHERE ORDER_ID = 10000",
                "DELETE FROM GENEALOGY WHERE GENO_KEY = 10000",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, START_DATE, END_DATE) VALUES (10000, 'P-10000', '2026-01-01', '2026-12-31')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (10000, 10000, 'Linking test')",
                "INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME, EDIT_WBS, WBS_PERMISSION) VALUES (10000, 'admin', 1, 1)",
                "INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, USERDISABLED) SELECT 'admin', 'Administrator', 0 WHERE NOT EXISTS (SELECT 1 FROM USER_MSTR WHERE LOGIN_NAME = 'admin')",
                "INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (10000, NULL, 1, 0, 'Civil works')",
                "INSERT INTO WBS_DETAILS (" + sColumns + ") VALUES " +
                    "(10001, 10000, NULL, 1, 0, 1, 'Site works', 0, 1, 0, 0, 0, 0, 10000, 0, 64, 1, '2026-03-02 08:00', '2026-03-09 17:00', '2026-03-02 08:00', '2026-03-09 17:00', '2026-03-02 08:00', '2026-03-09 17:00', 'setup', '2026-01-05 10:00'), " +
                    "(10002, 10000, 10001, 2, 0, 2, 'Excavation', 0, 0, 0, 0, 0, 0, 10000, 0, 16, 1, '2026-03-02 08:00', '2026-03-03 17:00', '2026-03-02 08:00', '2026-03-03 17:00', '2026-03-02 08:00', '2026-03-03 17:00', 'setup', '2026-01-05 10:00'), " +
                    "(10003, 10000, 10001, 3, 0, 2, 'Pour concrete', 0, 0, 0, 0, 0, 0, 10000, 0, 8, 1, '2026-03-06 08:00', '2026-03-06 17:00', '2026-03-06 08:00', '2026-03-06 17:00', '2026-03-06 08:00', '2026-03-06 17:00', 'setup', '2026-01-05 10:00'), " +
                    "(10004, 10000, 10001, 4, 0, 2, 'Backfill', 0, 0, 0, 0, 0, 0, 10000, 0, 8, 1, '2026-03-09 08:00', '2026-03-09 17:00', '2026-03-09 08:00', '2026-03-09 17:00', '2026-03-09 08:00', '2026-03-09 17:00', 'setup', '2026-01-05 10:00'), " +
                    "(10005, 10000, NULL, 5, 0, 1, 'Handover', 0, 0, 1, 0, 0, 0, 10000, 0, 0, 1, '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', 'setup', '2026-01-05 10:00')"
            };
            // ExecuteSQL reports success as 1; anything else fails the test with the error text it
            // filled in.
            Assert.True(oTools.ExecuteSQL(oTools.Native, sSql, ref sResults, ref sErr) == 1, sErr);
        }

        /// <summary>
        /// The rows of the work breakdown's tasks in WBS_DETAILS, by task.
        /// </summary>
        private static DataTable Tasks()
        {
            string sErr = string.Empty;
            DataSet oDs = null;
            // Ordering by TASK_ID lets AssertTasks compare the identifier sequences before and
            // after the import directly.
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT * FROM WBS_DETAILS WHERE WBS_ID = 10000 ORDER BY TASK_ID" }, ref oDs, ref sErr) == 1, sErr);
            return oDs.Tables[0];
        }

        /// <summary>
        /// Asserts that WBS_DETAILS holds voBefore's tasks with the values of voChanges (task,
        /// column, value) and otherwise the same values, besides the edit stamp of the tasks the
        /// import touched and the columns vsOthers that it writes by design.
        /// </summary>
        private static void AssertTasks(DataTable voBefore, object[][] voChanges, params string[] vsOthers)
        {
            // Reads the rows afresh; voBefore must be a snapshot taken with Tasks before the
            // import.
            DataTable oAfter = Tasks();
            // Same identifiers in the same order: the import added no task, such as 10999, and
            // removed none.
            Assert.Equal(voBefore.Rows.Cast<DataRow>().Select(r => r["TASK_ID"]), oAfter.Rows.Cast<DataRow>().Select(r => r["TASK_ID"]));
            foreach (DataRow oRow in oAfter.Rows)
            {
                // Matches rows by identifier rather than position; taking [0] relies on the check
                // above that every task still exists.
                DataRow oOld = voBefore.Select("TASK_ID = " + oRow["TASK_ID"])[0];
                foreach (DataColumn oColumn in oAfter.Columns)
                {
                    // Edit stamps are skipped for every task, and so are the columns the caller
                    // names.
                    if (oColumn.ColumnName.StartsWith("LAST_EDITED_") || vsOthers.Contains(oColumn.ColumnName)) continue;
                    // A listed change replaces the old value as the expectation. For task 10004
                    // and SCH_START_DATE the expected value is the new start, while its
                    // FORECAST_START_DATE must still equal the seeded one.
                    object[] oChange = voChanges.FirstOrDefault(c => Equals(c[0], oRow["TASK_ID"]) && (string)c[1] == oColumn.ColumnName);
                    // object.Equals also compares the boxed types, so an expected value must have
                    // the column's own type: a DateTime for dates, a string for names.
                    Assert.True(Equals(oChange != null ? oChange[2] : oOld[oColumn.ColumnName], oRow[oColumn]),
                        "Task " + oRow["TASK_ID"] + ", " + oColumn.ColumnName + ": " + oOld[oColumn.ColumnName] + " became " + oRow[oColumn]);
                }
            }
        }

        /// <summary>
        /// Writes the work breakdown's tasks as the wizard exports them, with the columns the user
        /// chose (task, WBS and parent identifiers, name, level, forecast and planned dates, and the
        /// document genealogy, blank for these tasks), to vsName in the temporary folder, after
        /// voEdit changed the rows (columns named as in WBS_DETAILS).
        /// </summary>
        private static string ExportedFile(string vsName, Action<DataTable> voEdit)
        {
            string sErr = string.Empty;
            // The columns kept in the file; everything else the export layout offers is dropped.
            string[] saChosen = { "TASK_ID", "WBS_ID", "PARENT_ID", "TASK_NAME", "TASK_LEVEL", "FORECAST_START_DATE", "FORECAST_FINISH_DATE", "PLAN_START_DATE", "PLAN_FINISH_DATE", "DOC_GENEALOGY_STRING" };
            DataTable oExport = null;
            // Fills oExport with the export's column layout, so the sheet carries the headers the
            // wizard's export writes.
            new WBSTools(ref oTools).GetWBSExportColumnsDetails(ref oExport, new DataSet(), -1);
            // ToList copies the columns first, because removing from the collection while
            // enumerating it directly would throw.
            foreach (DataColumn oColumn in oExport.Columns.Cast<DataColumn>().ToList())
                if (!saChosen.Contains(oColumn.ColumnName)) oExport.Columns.Remove(oColumn);
            foreach (DataRow oTask in Tasks().Rows)
                oExport.Rows.Add(oExport.Columns.Cast<DataColumn>().Select(c => oTask.Table.Columns.Contains(c.ColumnName) ? oTask[c.ColumnName] : DBNull.Value).ToArray());
            // The caller's edits run after the rows are filled, so the file differs from the
            // database only where voEdit changed it.
            voEdit(oExport);
            string sFile = Path.Combine(Path.GetTempPath(), vsName);
            // WriteToExcelBasedonTextFile returns 1 on success; the path is returned so the test
            // can give it to User as the file to pick.
            Assert.True(new AppLink.ExcelInterface(ref oTools).WriteToExcelBasedonTextFile(sFile, oExport, null, null, new DataSet(), null, false, ref sErr) == 1, sErr);
            return sFile;
        }

        /// <summary>
        /// Starts the "link" job for the work breakdown (vsType xlsx or mpp) and, once the form
        /// shows, lets voUser act on it; the form is closed with Cancel afterwards.
        /// </summary>
        private static void Link(string vsType, Action<frmExportToWBS> voUser)
        {
            // An exception from the user's part is kept here rather than thrown inside the tick,
            // so the form still gets closed and TaskLinking can return.
            Exception oFailure = null;
            // A Windows Forms timer raises Tick on the thread that pumps the UI message loop, so
            // the script can work the form's controls directly while the link job shows it.
            Timer oScript = new Timer { Interval = 100 };
            oScript.Tick += (sender, e) =>
            {
                // Polls every 100 ms; ticks before the form exists and is visible just return.
                frmExportToWBS oForm = Application.OpenForms.OfType<frmExportToWBS>().FirstOrDefault();
                if (oForm == null || !oForm.Visible) return;
                // Stopped before the script runs, so later ticks cannot start it again while it is
                // still running.
                oScript.Stop();
                try
                {
                    voUser(oForm);
                }
                catch (Exception ex)
                {
                    oFailure = ex;
                }
                // Closes the form with button3 whether the script passed or failed, which ends the
                // link job.
                Find<Button>(oForm, "button3").PerformClick();
            };
            oScript.Start();
            try
            {
                // Runs the link job for work breakdown 10000 with the file type; it returns once
                // the form closes, and 0 is the expected result.
                Assert.Equal(0, Program.TaskLinking(oTools, new[] { "link", "10000", vsType }));
            }
            finally
            {
                // Disposed even when the job or the assertion fails, so the timer cannot tick into
                // a later test.
                oScript.Dispose();
            }
            // Rethrown only after the job has returned, with the script's exception kept as the
            // inner one.
            if (oFailure != null) throw new Exception("The user's part failed: " + oFailure.Message, oFailure);
        }

        /// <summary>
        /// The rows the tree shows, with their mismatch marks.
        /// </summary>
        private static DataTable Tree(frmExportToWBS voForm)
        {
            // Copies the table behind the tree's view so its rows and marks stay readable after
            // the form closes; Table holds every row, not only those the view shows.
            return ((DataView)Find<TreeList>(voForm, "xtlTasks").DataSource).Table.Copy();
        }

        /// <summary>
        /// The marks of the tree that are not 0, as "task:column=mark".
        /// </summary>
        private static string[] Marks(DataTable voTree)
        {
            // A row 10004 whose TYPE3 holds 1 gives "10004:TYPE3=1". Sorting makes the result
            // independent of the tree's row order.
            return voTree.Rows.Cast<DataRow>().SelectMany(r => saTypes.Where(t => r[t].ToString() != "" && r[t].ToString() != "0")
                .Select(t => r["TASK_ID"] + ":" + t + "=" + r[t])).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void AnExportedFileWithTwoNamesAndAStartChangedShowsTheseDifferencesAndImportWritesOnlyThem()
        {
            Seed();
            // Snapshot before the import, which AssertTasks compares against.
            DataTable oBefore = Tasks();
            DateTime dtNewStart = new DateTime(2026, 3, 9, 13, 0, 0);
            // The file has three differences, two task names and one forecast start, and otherwise
            // matches the database.
            string sFile = ExportedFile("ExportToWBS changed.xlsx", t =>
            {
                t.Select("TASK_ID = 10002")[0]["TASK_NAME"] = "Excavation and grading";
                t.Select("TASK_ID = 10003")[0]["TASK_NAME"] = "Pour foundation concrete";
                t.Select("TASK_ID = 10004")[0]["FORECAST_START_DATE"] = dtNewStart;
            });
            DataTable oTree = null;
            // User supplies sFile when the form asks for a file, as the assertion below checks. It
            // also collects the messages shown, which are checked after the form closes.
            using (User oUser = new User { File = sFile })
            {
                Link("xlsx", oForm =>
                {
                    Find<Button>(oForm, "btnSelectXLSfile").PerformClick();
                    Assert.Equal(sFile, Find<TextBox>(oForm, "txtExcelFilePath").Text);
                    Find<CheckBox>(oForm, "chkTaskNames").Checked = true;
                    Find<Button>(oForm, "btnShowHide").PerformClick();
                    Find<Button>(oForm, "btnImport").PerformClick();
                    // The tree is copied while the form is still open; Link closes it afterwards.
                    oTree = Tree(oForm);
                });
                // Exactly one message: the import reported success and nothing else was shown.
                Assert.Equal(new[] { "The tasks of the WBS were updated." }, oUser.Messages);
            }
            // The names are marked in TYPE4 and the start in TYPE3; untouched tasks, including the
            // summary 10001, carry no mark.
            Assert.Equal(new[] { "10002:TYPE4=1", "10003:TYPE4=1", "10004:TYPE3=1" }, Marks(oTree));
            Assert.Contains("Difference in Task Name=Excavation and grading", oTree.Select("TASK_ID = 10002")[0]["EWI"].ToString());
            // The forecast start from the file lands in SCH_START_DATE; FORECAST_START_DATE and
            // every other column keep their seeded values.
            AssertTasks(oBefore, new[]
            {
                new object[] { 10002, "TASK_NAME", "Excavation and grading" },
                new object[] { 10003, "TASK_NAME", "Pour foundation concrete" },
                new object[] { 10004, "SCH_START_DATE", dtNewStart }
            });
            // Every task, not only the three that changed, ends with admin as its last editor.
            Assert.Equal(new object[] { "admin" }, Tasks().Rows.Cast<DataRow>().Select(r => r["LAST_EDITED_BY"]).Distinct());
        }

        [Fact]
        public void AnUnknownTaskIdentifierStopsTheImportUnlessErrorsAreSkipped()
        {
            Seed();
            DataTable oBefore = Tasks();
            // Seeded once: the first pass must write nothing, so the second pass starts from the
            // same state and oBefore serves both.
            foreach (bool bSkip in new[] { false, true })
            {
                // Each pass renames 10005 and adds 10999 as a copy of it, an identifier
                // WBS_DETAILS does not hold.
                string sFile = ExportedFile("ExportToWBS unknown.xlsx", t =>
                {
                    t.Select("TASK_ID = 10005")[0]["TASK_NAME"] = "Site handover";
                    // Without skipping, a finish alone moved before its start is an error too.
                    if (!bSkip) t.Select("TASK_ID = 10004")[0]["FORECAST_FINISH_DATE"] = new DateTime(2026, 3, 8, 17, 0, 0);
                    DataRow oNew = t.NewRow();
                    oNew.ItemArray = t.Select("TASK_ID = 10005")[0].ItemArray;
                    oNew["TASK_ID"] = 10999;
                    oNew["TASK_NAME"] = "Snagging";
                    t.Rows.Add(oNew);
                });
                DataTable oTree = null;
                using (User oUser = new User { File = sFile })
                {
                    Link("xlsx", oForm =>
                    {
                        Find<Button>(oForm, "btnSelectXLSfile").PerformClick();
                        Find<CheckBox>(oForm, "chkTaskNames").Checked = true;
                        // chkDelTask is off in the first pass and on in the second; only with it
                        // on does the import go on past the invalid rows.
                        Find<CheckBox>(oForm, "chkDelTask").Checked = bSkip;
                        Find<Button>(oForm, "btnImport").PerformClick();
                        oTree = Tree(oForm);
                    });
                    // Without skipping, validation fails and points to the grid; with skipping,
                    // the import reports success.
                    Assert.Equal(new[] { bSkip ? "The tasks of the WBS were updated." : "Error in Validation, For details see the WBS details grid." }, oUser.Messages);
                }
                DataRow oUnknown = oTree.Select("TASK_ID = 10999")[0];
                // The unknown identifier gets mark 2 in TYPE1 in both passes.
                Assert.Equal("2", oUnknown["TYPE1"].ToString());
                Assert.StartsWith("Error in Task Identifier", oUnknown["EWI"].ToString());
                // With skipping, only the valid rename of 10005 is written and 10999 is not added;
                // without it nothing at all is written, not even that rename.
                if (bSkip)
                    AssertTasks(oBefore, new[] { new object[] { 10005, "TASK_NAME", "Site handover" } });
                else
                {
                    Assert.Contains("Forecasted Start date must be less than Forecasted finish", oTree.Select("TASK_ID = 10004")[0]["EWI"].ToString());
                    AssertTasks(oBefore, new object[0][]);
                }
            }
        }

        [Fact]
        public void AProjectFileWithTwoNamesAndAStartChangedShowsTheseDifferencesAndImportWritesThem()
        {
            Seed();
            DataTable oBefore = Tasks();
            DateTime dtNewStart = new DateTime(2026, 3, 9, 13, 0, 0);
            DataTable oTree = null;
            // The stored project file yields the same three differences as the first test's sheet.
            using (User oUser = new User { File = Path.Combine(sData, "ExportToWBS.mpp") })
            {
                Link("mpp", oForm =>
                {
                    // The advanced options are disabled for a project file.
                    Assert.False(oForm.Controls.OfType<ToolStrip>().Single().Items["tsbAdvanced"].Enabled);
                    Find<Button>(oForm, "btnSelectXLSfile").PerformClick();
                    // No name box is checked here, yet the names are imported.
                    Find<Button>(oForm, "btnImport").PerformClick();
                    oTree = Tree(oForm);
                });
                Assert.Equal(new[] { "The tasks of the WBS were updated." }, oUser.Messages);
            }
            // Same marks as for the exported sheet.
            Assert.Equal(new[] { "10002:TYPE4=1", "10003:TYPE4=1", "10004:TYPE3=1" }, Marks(oTree));
            // The budgeted durations are written from the project's durations by design.
            AssertTasks(oBefore, new[]
            {
                new object[] { 10002, "TASK_NAME", "Excavation and grading" },
                new object[] { 10003, "TASK_NAME", "Pour foundation concrete" },
                new object[] { 10004, "SCH_START_DATE", dtNewStart }
            }, "BUDGETED_DURATION");
        }

        [Fact]
        public void AnUnlinkedParentStopsTheImportUntilTheAdvancedOptionsLinkIt()
        {
            Seed();
            DataTable oBefore = Tasks();
            // Only 10003's name differs in the file.
            string sFile = ExportedFile("ExportToWBS advanced.xlsx", t => t.Select("TASK_ID = 10003")[0]["TASK_NAME"] = "Pour foundation concrete");
            List<string> oMessages;
            using (User oUser = new User { File = sFile })
            {
                // Read by the dialog handler: true for the first opening of the link dialog,
                // cleared before the second.
                bool bUnlinkParent = true;
                // The handler acts only on the link dialog once its field list is filled, and
                // returns false for any other dialog.
                oUser.Other = oDialog =>
                {
                    if (!(oDialog is frmTaskLinking) || Find<ListView>(oDialog, "lvwFields").Items.Count == 0) return false;
                    ListViewItem oParent = Find<ListView>(oDialog, "lvwFields").Items.Cast<ListViewItem>().Single(i => i.Text == "Parent Task Identifier");
                    // The form cleared the links before it opened the dialog.
                    Assert.Equal("", oParent.SubItems[1].Text);
                    if (!bUnlinkParent)
                    {
                        // Auto link fills Parent Task Identifier with the column of the same name.
                        Find<Button>(oDialog, "btnAutoLink").PerformClick();
                        oParent = Find<ListView>(oDialog, "lvwFields").Items.Cast<ListViewItem>().Single(i => i.Text == "Parent Task Identifier");
                        Assert.Equal("Parent Task Identifier", oParent.SubItems[1].Text);
                    }
                    else
                    {
                        // Every other field is linked by hand.
                        ListView oFields = Find<ListView>(oDialog, "lvwFields");
                        ComboBox oLink = Find<ComboBox>(oDialog, "cboLink");
                        // Each field is selected, then its link is picked from cboLink by the
                        // field's own name; Parent Task Identifier is left out.
                        foreach (string sField in new[] { "Task Identifier", "WBS Identifier", "Task Name", "Forecasted Start", "Forecasted Finish", "Planned Start", "Planned Finish" })
                        {
                            oFields.Items.Cast<ListViewItem>().Single(i => i.Text == sField).Selected = true;
                            oLink.SelectedIndex = oLink.Items.IndexOf(sField);
                        }
                        Assert.Equal("Task Name", oFields.Items.Cast<ListViewItem>().Single(i => i.Text == "Task Name").SubItems[1].Text);
                    }
                    // OK applies the links and closes the dialog.
                    Find<Button>(oDialog, "btnOk").PerformClick();
                    return true;
                };
                Link("xlsx", oForm =>
                {
                    ToolStripItem oAdvanced = oForm.Controls.OfType<ToolStrip>().Single().Items["tsbAdvanced"];
                    Find<Button>(oForm, "btnSelectXLSfile").PerformClick();
                    Find<CheckBox>(oForm, "chkTaskNames").Checked = true;
                    // First pass: the links leave out the parent, so the import below stops with
                    // the parent message.
                    oAdvanced.PerformClick();
                    Find<Button>(oForm, "btnImport").PerformClick();
                    // Second pass: the handler now auto-links, parent included.
                    bUnlinkParent = false;
                    oAdvanced.PerformClick();
                    Find<Button>(oForm, "btnImport").PerformClick();
                });
                // Messages are kept before User is disposed; a failure inside the handler is
                // recorded by User and rethrown here.
                oMessages = oUser.Messages;
                if (oUser.Failure != null) throw new Exception("The user's part in the advanced options failed: " + oUser.Failure.Message, oUser.Failure);
            }
            // One message per import: the refusal, then the success.
            Assert.Equal(2, oMessages.Count);
            Assert.StartsWith("Parent Id is not linked with wrench fields", oMessages[0]);
            Assert.Equal("The tasks of the WBS were updated.", oMessages[1]);
            // The refused import wrote nothing, and the second wrote only the rename.
            AssertTasks(oBefore, new[] { new object[] { 10003, "TASK_NAME", "Pour foundation concrete" } });
        }
    }
}
