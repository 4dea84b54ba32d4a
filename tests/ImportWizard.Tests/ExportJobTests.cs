/*
 * Drives the wizard end to end against the database, starting it the same way the start does. The
 * constructor deletes and reseeds every fixture row keyed on 22100 before each test. Each test
 * works the wizard's pages from a Dialogs.Drive callback, while a User answers message boxes, file
 * dialogs and the project search. Afterwards it reads the written workbook with EPPlus or queries
 * the tables. The static Tools and the fixed workbook path are shared by all tests, so each test
 * relies on the constructor's reset having run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation.Contracts;
using Xunit;
using static ImportWizard.Tests.Dialogs;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The export and subtask jobs of the wizard as the start sets them up (Program.CreateWizard),
    /// driven by their buttons from the welcome page on: the bulk export to a file, the export of
    /// picked tasks to the running Excel, and the subtasks of a task from its linked MS Project
    /// file (Data/ExportJobTests.mpp: the summary Piling with Drive piles and Cap piles, and the
    /// milestone Piling inspected). Work breakdown 22100 of project P-22100 holds the summary task
    /// Foundations (22101) with Excavation (22102, in progress) and Concrete (22103), and Handover
    /// (22104).
    /// </summary>
    public class ExportJobTests
    {
        /// <summary>
        /// Shared by every test and handed to every wizard the tests start.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// The Data folder beside the test assembly, which holds the MS Project file the subtask
        /// test reads.
        /// </summary>
        private static readonly string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// One workbook path in the temp folder, reused by every export and cleared by the
        /// constructor.
        /// </summary>
        private static readonly string sFile = Path.Combine(Path.GetTempPath(), "ExportJobTests.xlsx");

        public ExportJobTests()
        {
            // Rows that are reached through subqueries on WBS_DETAILS are deleted before
            // WBS_DETAILS itself, since once its rows are gone those subqueries would match
            // nothing. The seed builds Foundations (22101) over Excavation (22102) and Concrete
            // (22103), plus the milestone Handover (22104). Only Excavation gets an area, and only
            // the two children get a system. The template's fields are inserted out of SL_NO
            // order.
            Execute("DELETE FROM WXX_MSP_PROJECT_LINKS WHERE EXTERNAL_APPLINK_ID IN (SELECT EXTERNAL_APPLINK_ID FROM WBS_DETAILS WHERE WBS_ID = 22100)",
                "DELETE FROM TASK_LINKED_WBS_DTL WHERE TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID = 22100)",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID = 22100",
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 22100",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 22100",
                "DELETE FROM EXPORT_TEMPLATE_MAPPING_FIELDS WHERE TEMPLATE_ID = 22100",
                "DELETE FROM EXPORT_TEMPLATE_WBS_LINK WHERE TEMPLATE_ID = 22100",
                "DELETE FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID = 22100",
                "DELETE FROM ORDER_SYSTEM WHERE ORD_SYS_ID = 22100",
                "DELETE FROM ORDER_AREA WHERE ORD_AREA_ID = 22100",
                "DELETE FROM PART_GROUP_MSTR WHERE GROUP_CODE = N'G22100'",
                "DELETE FROM UOM_MSTR WHERE UOM_CODE = N'U22100'",
                "DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 22100",
                "DELETE FROM DP_LEVEL_TASK WHERE GENO_KEY = 22100",
                "DELETE FROM GENEALOGY WHERE GENO_KEY = 22100",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID = 22100",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, START_DATE, END_DATE) VALUES (22100, N'P-22100', '2026-01-01', '2026-12-31')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (22100, 22100, N'Export jobs')",
                "INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (22100, 0, 1, 22100, N'Piers22100')",
                "INSERT INTO DP_LEVEL_TASK (GENO_KEY, IS_DOCUMENT_TASK) VALUES (22100, 0)",
                "INSERT INTO ORDER_SYSTEM (ORD_SYS_ID, ORDER_ID, SYSTEM_CODE, DESCRIPTION) VALUES (22100, 22100, N'G22100', N'Main system')",
                "INSERT INTO ORDER_AREA (ORD_AREA_ID, ORDER_ID, AREA_CODE, AREA_DESCRIPTION) VALUES (22100, 22100, N'A22100', N'North yard')",
                "INSERT INTO PART_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES (N'G22100', N'Structural steel 22100')",
                "INSERT INTO UOM_MSTR (UOM_CODE, UOM) VALUES (N'U22100', N'm3-22100')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, PARENT_ID, SLNO, TASK_REVNO, TASK_LEVEL, TASK_NAME, TASK_CODE, STATUS, EDIT_ACTUAL, IS_SUMMARY, PRIORITY, " +
                    "IS_MILESTONE, IS_CUST_SCH, GENO_KEY, STRUCTURE_ID, PERCENT_COMPLETED, CUST_WEIGHTAGE, PLAN_START_DATE, REMARKS, WBS_CODE) VALUES " +
                    "(22101, 22100, 0, 1, 0, 1, N'Foundations', N'F', 2, 1, 1, 1, 0, 0, 22100, NULL, 10, 1, '2026-02-01', N'Summary', N'W1'), " +
                    "(22102, 22100, 22101, 2, 0, 2, N'Excavation', N'F.1', 2, 1, 0, 2, 0, 0, 22100, 22100, 20, 1, '2026-02-01', N'dig', N'W1.1'), " +
                    "(22103, 22100, 22101, 3, 0, 2, N'Concrete', N'F.2', 0, 0, 0, 0, 0, 0, 22100, 22100, 0, 1, '2026-03-01', NULL, N'W1.2'), " +
                    "(22104, 22100, 0, 4, 0, 1, N'Handover', N'H', 0, 0, 0, 1, 1, 0, 22100, NULL, 0, 1, '2026-04-01', NULL, N'W2')",
                "UPDATE WBS_DETAILS SET AREACODE_ID = 22100 WHERE TASK_ID = 22102",
                "INSERT INTO EXPORT_TEMPLATE_MST (TEMPLATE_ID, TEMPLATE_NAME, TEMP_TYPE) VALUES (22100, N'Progress sheet 22100', 0)",
                "INSERT INTO EXPORT_TEMPLATE_WBS_LINK (TEMPLATE_ID, WBS_ID) VALUES (22100, 22100)",
                "INSERT INTO EXPORT_TEMPLATE_MAPPING_FIELDS (TEMPLATE_ID, FIELD_NAME, FIELD_DESC, SL_NO, IS_RULE_CUSTOM, IS_HIDDEN) VALUES " +
                    "(22100, N'TASK_NAME', N'Task Name', 2, 0, 0), (22100, N'TASK_CODE', N'Task Code', 1, 0, 0), (22100, N'PERCENT_COMPLETED', N'Percentage Completed', 3, 0, 0)");
            // Removes the workbook so no test reads another test's output.
            if (File.Exists(sFile)) File.Delete(sFile);
        }

        private static void Execute(params string[] vsSql)
        {
            string[] sResults = null;
            string sErr = string.Empty;
            // All statements go in one ExecuteSQL call; any result other than 1 fails the test
            // with the returned error text.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        private static DataTable Query(string vsSql)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            // The query is passed with a "*," prefix, and only the first table of the returned set
            // is used.
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr), sErr);
            return oDs.Tables[0];
        }

        /// <summary>
        /// Selects, in the column grid vsGrid of page 8, the rows of the captions vsFields.
        /// </summary>
        private static void SelectColumns(Form voForm, string vsGrid, params string[] vsFields)
        {
            DevExpress.XtraGrid.GridControl oGrid = Find<DevExpress.XtraGrid.GridControl>(voForm, vsGrid);
            // The grid is expected to hold exactly one DataGridView, whose row i corresponds to
            // row i of the grid's main view.
            DataGridView oRows = oGrid.Controls.OfType<DataGridView>().Single();
            oRows.ClearSelection();
            // Walks the view until GetDataRow returns null, selecting each row whose FIELD text is
            // one of vsFields; the caller then clicks a button to move the selection.
            for (int i = 0; oGrid.MainView.GetDataRow(i) != null; i++)
                if (vsFields.Contains(oGrid.MainView.GetDataRow(i)["FIELD"].ToString())) oRows.Rows[i].Selected = true;
        }

        /// <summary>
        /// Starts the job vsArgs as the start does and lets voUser act on the wizard once it shows.
        /// </summary>
        private static frmImportWizard Run(string vsArgs, Action<frmImportWizard, WizardControl> voUser)
        {
            string sErr = string.Empty;
            // The arguments are split on spaces, so "export 22100" becomes two arguments; a null
            // wizard fails with sErr.
            frmImportWizard oWizard = Program.CreateWizard(oTools, vsArgs.Split(' '), ref sErr);
            Assert.True(oWizard != null, sErr);
            Dialogs.Drive<frmImportWizard>(() => oWizard.ShowDialog(), oForm => voUser(oForm, (WizardControl)oForm.Controls["wizardControl"]));
            return oWizard;
        }

        /// <summary>
        /// The first sheet's rows (the header first) as the texts Excel shows, empty cells "".
        /// </summary>
        private static List<string[]> Rows(string vsFile)
        {
            using (ExcelPackage oPackage = new ExcelPackage(new FileInfo(vsFile)))
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.First();
                // Counts the header cells that are not empty, starting at column 1 and stopping at
                // the first empty one, up to 300.
                int iCols = Enumerable.Range(1, 300).TakeWhile(c => oSheet.Cells[1, c].Text.Length > 0).Count();
                // Reads rows 1 to 60 and stops at the first row with no text: a header plus four
                // tasks gives five arrays.
                return Enumerable.Range(1, 60).Select(r => Enumerable.Range(1, iCols).Select(c => oSheet.Cells[r, c].Text).ToArray())
                    .TakeWhile(r => r.Any(s => s.Length > 0)).ToList();
            }
        }

        /// <summary>
        /// The items of the list validation of the first sheet's column headed vsCaption, read
        /// where the validation points; null when the column has none.
        /// </summary>
        private static string[] List(string vsFile, string vsCaption)
        {
            // IndexOf is 0-based and the sheet is 1-based; a missing caption gives -1 + 1 = 0,
            // which the assertion rejects.
            int iCol = Array.IndexOf(Rows(vsFile)[0], vsCaption) + 1;
            Assert.True(iCol > 0, "No column " + vsCaption);
            using (ExcelPackage oPackage = new ExcelPackage(new FileInfo(vsFile)))
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.First();
                IExcelDataValidationList oRule = oSheet.DataValidations.OfType<IExcelDataValidationList>()
                    .FirstOrDefault(v => v.Address.Start.Column == iCol && v.Address.Start.Row == 2);
                if (oRule == null) return null;
                // With no formula, the list items are held inline in the validation itself.
                if (oRule.Formula.ExcelFormula == null) return oRule.Formula.Values.ToArray();
                // A formula such as ='Lists'!$B$1:$B$3 splits into the sheet name, with its quotes
                // trimmed, and the address B1:B3 once the $ signs are removed; without a "!" the
                // range is on the same sheet.
                string[] saParts = oRule.Formula.ExcelFormula.TrimStart('=').Split('!');
                ExcelWorksheet oListSheet = saParts.Length == 1 ? oSheet : oPackage.Workbook.Worksheets[saParts[0].Trim('\'')];
                return oListSheet.Cells[saParts.Last().Replace("$", "")].Select(c => c.Text).ToArray();
            }
        }

        /// <summary>
        /// Picks the project vsOrder in the project search voForm once its rows show.
        /// </summary>
        private static bool PickOrder(Form voForm, string vsOrder)
        {
            // Any other form returns false, so User leaves it open and may treat it as a timed
            // message box.
            if (!(voForm is Search.frmOrderSearch)) return false;
            DataGridView oOrders = All(voForm).OfType<DataGridView>().Single();
            DataGridViewRow oOrder = oOrders.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((DataRowView)r.DataBoundItem)["ORDER_NO"].ToString() == vsOrder);
            // While the search rows have not loaded, this returns false and the User's next tick
            // tries again.
            if (oOrder == null) return false;
            // Setting the current cell selects the project before OK is clicked.
            oOrders.CurrentCell = oOrder.Cells[0];
            Find<Button>(voForm, "btnOk").PerformClick();
            return true;
        }

        [Fact]
        public void BulkExportWritesTheColumnsChosenInTheirOrderAfterTheChecksAndOpensTheFile()
        {
            string sOpener = Path.Combine(Path.GetTempPath(), "ExportJobTests.bin"), sOpened = Path.Combine(sOpener, "opened.txt");
            Directory.CreateDirectory(sOpener);
            File.Delete(sOpened);
            File.WriteAllText(Path.Combine(sOpener, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + sOpened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(sOpener, "xdg-open")).WaitForExit();
            // A file already exists at the path, so the wizard has to ask before overwriting it.
            File.WriteAllText(sFile, "an earlier export");
            string sPath = Environment.GetEnvironmentVariable("PATH");
            // The script's folder goes first on PATH; the finally block restores the old value
            // even if the test fails.
            Environment.SetEnvironmentVariable("PATH", sOpener + Path.PathSeparator + sPath);
            try
            {
                using (User oUser = new User())
                {
                    Run("export 22100", (oForm, oControl) =>
                    {
                        Find<RadioButton>(oForm, "rbSelectedColumns").Checked = true;
                        oControl.Next();
                        Find<Button>(oForm, "btnDeSelectAll8").PerformClick();
                        oControl.Next();
                        Assert.Equal("wpPage8", oControl.SelectedPage.Name);
                        // Four captions are moved across, Document Number is moved back, and Up
                        // lifts Task Remarks above Task Priority, which yields the header order
                        // asserted below.
                        SelectColumns(oForm, "grdAvaCols8", "Task Code", "Task Priority", "Task Remarks", "Document Number");
                        Find<Button>(oForm, "btnSelect8").PerformClick();
                        SelectColumns(oForm, "grdSelCols8", "Document Number");
                        Find<Button>(oForm, "btnDeSelect8").PerformClick();
                        SelectColumns(oForm, "grdSelCols8", "Task Remarks");
                        Find<Button>(oForm, "btnUp").PerformClick();
                        oControl.Next();
                        oControl.Next();
                        Assert.Equal("wpPage9", oControl.SelectedPage.Name);
                        Find<TextBox>(oForm, "txtFilePath9").Text = sFile;
                        // Answering No to the overwrite question keeps the wizard on page 9 and
                        // leaves the earlier file untouched.
                        oUser.Answers.Enqueue(DialogResult.No);
                        oControl.Next();
                        Assert.Equal("wpPage9", oControl.SelectedPage.Name);
                        Assert.Equal("an earlier export", File.ReadAllText(sFile));
                        oUser.Answers.Enqueue(DialogResult.Yes);
                        oControl.Next();
                        Assert.Equal("Bulk Exported Successfully.", oControl.SelectedPage.Text);
                        oControl.Next();
                    });
                    // User collects message texts in the order they appear.
                    Assert.Equal(new[] { "M_2791", "M_2756", "M_8102", "M_8102" }, oUser.Messages);
                }
                // Polls up to 50 times at 100 ms, about 5 seconds, because the opener runs in its
                // own process.
                for (int i = 0; i < 50 && !File.Exists(sOpened); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(sFile, File.ReadAllText(sOpened).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", sPath);
            }
            List<string[]> oRows = Rows(sFile);
            Assert.Equal(new[] { "Task Code", "Task Remarks", "Task Priority", "Task Identifier", "Genealogy Identifier" }, oRows[0]);
            // Worked from the seed: PRIORITY 1, 2 and 0 show as Medium, High and Low, and only the
            // two seeded remarks appear.
            Assert.Equal(new[] { "F|Summary|Medium|22101", "F.1|dig|High|22102", "F.2||Low|22103", "H||Medium|22104" },
                oRows.Skip(1).Select(r => string.Join("|", r.Take(4))));
            // The priority column gets a list validation with its three texts in this order.
            Assert.Equal(new[] { "Low", "Medium", "High" }, List(sFile, "Task Priority"));
        }

        [Fact]
        public void BulkExportOfAllColumnsTakesTheTasksTheStartHandsOverAndATemplateItsColumns()
        {
            using (User oUser = new User())
            {
                Run("export 22100", (oForm, oControl) =>
                {
                    // With the default choice, one Next and a file path are enough for a full
                    // export.
                    oControl.Next();
                    Find<TextBox>(oForm, "txtFilePath9").Text = sFile;
                    oControl.Next();
                    Assert.Equal("Bulk Exported Successfully.", oControl.SelectedPage.Text);
                });
                List<string[]> oRows = Rows(sFile);
                // Columns are found by caption, so the test does not depend on their positions in
                // the all-columns export.
                int iName = Array.IndexOf(oRows[0], "Task Name"), iStatus = Array.IndexOf(oRows[0], "Task Status"), iSystem = Array.IndexOf(oRows[0], "System Description");
                int iArea = Array.IndexOf(oRows[0], "Area Description(Area Code)");
                // STATUS 2 shows as Work In Progress and 0 as UnScheduled; the system appears only
                // for 22102 and 22103, and the area only for Excavation, written as
                // description(code).
                Assert.Equal(new[] { "Foundations|Work In Progress||", "Excavation|Work In Progress|Structural steel 22100|North yard(A22100)", "Concrete|UnScheduled|Structural steel 22100|", "Handover|UnScheduled||" },
                    oRows.Skip(1).Select(r => r[iName] + "|" + r[iStatus] + "|" + r[iSystem] + "|" + r[iArea]));
                Assert.Equal(new[] { "North yard(A22100)" }, List(sFile, "Area Description(Area Code)"));
                int iParent = Array.IndexOf(oRows[0], "Parent WBS Level Code");
                // A child shows its parent's WBS_CODE, W1; top-level tasks show an empty cell.
                Assert.Equal(new[] { "", "W1", "W1", "" }, oRows.Skip(1).Select(r => r[iParent]));

                Run("export 22100", (oForm, oControl) =>
                {
                    Find<RadioButton>(oForm, "rbTemplate").Checked = true;
                    oControl.Next();
                    // After the template choice, Next leaves the wizard on the welcome page until
                    // a template is picked.
                    Assert.Equal("wpWelcome", oControl.SelectedPage.Name);
                    Find<ComboBox>(oForm, "cbTemplate").SelectedIndex = 0;
                    oControl.Next();
                    Find<TextBox>(oForm, "txtFilePath9").Text = sFile;
                    // Yes answers the overwrite question, since the first run left the file in
                    // place.
                    oUser.Answers.Enqueue(DialogResult.Yes);
                    oControl.Next();
                    Assert.Equal("Bulk Exported Successfully.", oControl.SelectedPage.Text);
                });
                // The messages from both runs are gathered by the same User.
                Assert.Equal(new[] { "M_5088", "M_8102" }, oUser.Messages);
            }
            // The template writes just its three fields, ordered by SL_NO rather than by insertion
            // order.
            Assert.Equal(new[] { "Task Code|Task Name|Percentage Completed", "F|Foundations|10", "F.1|Excavation|20", "F.2|Concrete|0", "H|Handover|0" },
                Rows(sFile).Select(r => string.Join("|", r)));
        }

        [Fact]
        public void PickedTasksGoToTheRunningExcelWithTheirChildrenListsAndWbsProperty()
        {
            frmImportWizard oWizard = null;
            using (User oUser = new User { Other = f => PickOrder(f, "P-22100") })
            {
                // Program.Wizard with the export-tasks arguments must return 0; it blocks until
                // the wizard closes, which is why it runs inside Drive.
                Drive<frmImportWizard>(() => Assert.Equal(0, Program.Wizard(oTools, new[] { "export-tasks", "22100", sFile })), oForm =>
                {
                    WizardControl oControl = (WizardControl)oForm.Controls["wizardControl"];
                    oWizard = oForm;
                    ((frmImportWizard)oForm).oExcel.moActiveSheet.CustomProperties.Add("OWNER", "planner");
                    ((frmImportWizard)oForm).oExcel.moActiveSheet.CustomProperties.Add("WBS_ID", 1);
                    Find<RadioButton>(oForm, "rbSelectedColumns").Checked = true;
                    oControl.Next();
                    // Next stays disabled until a project is picked.
                    Assert.False(oControl.SelectedPage.AllowNext);
                    Find<Button>(oForm, "btnProjectID7").PerformClick();
                    // Picked a second time, the project's tasks are not exported with the picks.
                    Find<Button>(oForm, "btnProjectID7").PerformClick();
                    Assert.Equal("P-22100", Find<TextBox>(oForm, "txtProjectID7").Text);
                    DevExpress.XtraTreeList.TreeList oAvailable = Find<DevExpress.XtraTreeList.TreeList>(oForm, "xtlAvaTasks7");
                    // Only Foundations is picked, yet the rows below include its two children and
                    // leave out Handover.
                    oAvailable.FindNodeByFieldValue("TASK_ID", 22101).Selected = true;
                    Find<Button>(oForm, "btnSelect7").PerformClick();
                    oControl.Next();
                    SelectColumns(oForm, "grdAvaCols8", "System Description", "Task UOM");
                    Find<Button>(oForm, "btnSelect8").PerformClick();
                    oControl.Next();
                    Assert.Equal("Bulk Exported Successfully.", oControl.SelectedPage.Text);
                });
                // The User answered no message boxes during this run.
                Assert.Empty(oUser.Messages);
            }
            Excel.CustomProperties oProperties = oWizard.oExcel.moActiveSheet.CustomProperties;
            Assert.Equal(new[] { "OWNER=planner", "WBS_ID=22100" }, Enumerable.Range(1, oProperties.Count).Select(i => oProperties[i].Name + "=" + oProperties[i].Value));
            List<string[]> oRows = Rows(sFile);
            // Only the first seven headers are compared; after them, r[4] holds the system and
            // r[6] the task id.
            Assert.Equal(new[] { "Task Name", "Task Genealogy", "Document Genealogy", "Document Number", "System Description", "Task UOM", "Task Identifier" }, oRows[0].Take(7));
            Assert.Equal(new[] { "Foundations||22101", "Excavation|Structural steel 22100|22102", "Concrete|Structural steel 22100|22103" },
                oRows.Skip(1).Select(r => r[0] + "|" + r[4] + "|" + r[6]));
            Assert.Equal(new[] { "Structural steel 22100" }, List(sFile, "System Description"));
            Assert.Contains("m3-22100", List(sFile, "Task UOM"));
            Assert.Contains("Piers22100", List(sFile, "Task Genealogy"));
        }

        [Fact]
        public void SubtasksComeUnderTheTaskFromItsLinkedFileOnly()
        {
            // One copy of the project file gets a different name; the other keeps the linked
            // file's name and renames one task by text replacement.
            string sOther = Path.Combine(Path.GetTempPath(), "Piling.mpp"), sChanged = Path.Combine(Path.GetTempPath(), "ExportJobTests", "ExportJobTests.mpp");
            File.Copy(Path.Combine(sData, "ExportJobTests.mpp"), sOther, true);
            Directory.CreateDirectory(Path.GetDirectoryName(sChanged));
            File.WriteAllText(sChanged, File.ReadAllText(sOther).Replace("<Name>Cap piles</Name>", "<Name>Cap piles and beams</Name>"));
            // This test alone needs the level row; the finally block removes it again.
            Execute("INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER) VALUES (1, 22100)");
            try
            {
                // Every file dialog is answered with the data file.
                using (User oUser = new User { File = Path.Combine(sData, "ExportJobTests.mpp") })
                {
                    Run("subtasks import 22100 22101", (oForm, oControl) =>
                    {
                        oControl.Next();
                        // The project number is filled in from the arguments.
                        Assert.Equal("P-22100", Find<TextBox>(oForm, "txtProject2").Text);
                        Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                        oControl.Next();
                        oControl.Next();
                        Assert.Equal("Congratulation – Your Import was Successful.", oControl.SelectedPage.Text);
                    });
                    Assert.Empty(oUser.Messages);
                }
                // New tasks are those above 22104, joined to the link table for their stored file
                // name.
                DataTable oTasks = Query("SELECT D.TASK_ID, D.PARENT_ID, D.TASK_LEVEL, D.TASK_NAME, D.TASK_CODE, D.EXTERNAL_APPLINK_ID, L.MPP_FILE_NAME FROM WBS_DETAILS D " +
                    "LEFT JOIN WXX_MSP_PROJECT_LINKS L ON L.EXTERNAL_APPLINK_ID = D.EXTERNAL_APPLINK_ID WHERE D.WBS_ID = 22100 AND D.TASK_ID > 22104 ORDER BY D.SLNO");
                object oLink = oTasks.Rows[0]["EXTERNAL_APPLINK_ID"], oPiling = oTasks.Rows[0]["TASK_ID"];
                // Codes are compared without their link-id prefix: Piling sits at level 2 under
                // 22101, its two children at level 3 under Piling, and the milestone at level 2
                // beside it.
                Assert.Equal(new[] { "Piling|22101|2|21", "Drive piles|" + oPiling + "|3|22", "Cap piles|" + oPiling + "|3|23", "Piling inspected|22101|2|24" },
                    oTasks.Rows.Cast<DataRow>().Select(r => r["TASK_NAME"] + "|" + r["PARENT_ID"] + "|" + r["TASK_LEVEL"] + "|" + r["TASK_CODE"].ToString().Replace(oLink + "_", "")));
                Assert.All(oTasks.Rows.Cast<DataRow>(), r => Assert.Equal(oLink + "|ExportJobTests.mpp", r["EXTERNAL_APPLINK_ID"] + "|" + r["MPP_FILE_NAME"]));
                // The parent's TASK_REVNO goes from the seeded 0 to 1.
                Assert.Equal(1, Query("SELECT TASK_REVNO FROM WBS_DETAILS WHERE TASK_ID = 22101").Rows[0][0]);

                using (User oUser = new User { File = sOther })
                {
                    Run("subtasks update 22100 22101", (oForm, oControl) =>
                    {
                        oControl.Next();
                        oControl.Next();
                        Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                        // The file named Piling.mpp keeps Next disabled; the changed file, which
                        // has the linked file's name, enables it.
                        Assert.False(oControl.SelectedPage.AllowNext);
                        oUser.File = sChanged;
                        Find<Button>(oForm, "btnBrowseFile2").PerformClick();
                        Assert.True(oControl.SelectedPage.AllowNext);
                        oControl.Next();
                        oControl.Next();
                        Assert.Equal("Update successfully", oControl.SelectedPage.Text);
                    });
                    Assert.Equal(new[] { "M_2770", "M_3923" }, oUser.Messages);
                }
                DataTable oUpdated = Query("SELECT D.TASK_ID, D.TASK_NAME, D.TASK_CODE, D.EXTERNAL_APPLINK_ID, L.MPP_FILE_NAME FROM WBS_DETAILS D " +
                    "LEFT JOIN WXX_MSP_PROJECT_LINKS L ON L.EXTERNAL_APPLINK_ID = D.EXTERNAL_APPLINK_ID WHERE D.WBS_ID = 22100 AND D.TASK_ID > 22104 ORDER BY D.SLNO");
                object oNewLink = oUpdated.Rows[0]["EXTERNAL_APPLINK_ID"];
                // The update gives the tasks a new link id.
                Assert.NotEqual(oLink, oNewLink);
                // Same task ids, only Cap piles renamed, and each code re-prefixed with the new
                // link id.
                Assert.Equal(oTasks.Rows.Cast<DataRow>().Select(r => r["TASK_ID"] + "|" + r["TASK_NAME"].ToString().Replace("Cap piles", "Cap piles and beams") + "|" +
                        r["TASK_CODE"].ToString().Replace(oLink + "_", oNewLink + "_") + "|" + oNewLink + "|ExportJobTests.mpp"),
                    oUpdated.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
            }
            finally
            {
                // Deletes the files stored for the links before the level row is removed; this
                // runs even when the test fails.
                foreach (DataRow oStored in Query("SELECT FILE_PATH FROM WXX_MSP_PROJECT_LINKS WHERE EXTERNAL_APPLINK_ID IN (SELECT EXTERNAL_APPLINK_ID FROM WBS_DETAILS WHERE WBS_ID = 22100)").Rows)
                    File.Delete(oStored[0].ToString());
                Execute("DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 22100");
            }
        }
    
        /// <summary>
        /// The tasks as the database holds them, one line each, without the stamp of the last edit.
        /// </summary>
        private static string[] Tasks()
        {
            DataTable oTasks = Query("SELECT * FROM WBS_DETAILS WHERE WBS_ID = 22100 ORDER BY TASK_ID");
            // Both edit-stamp columns are dropped, since a run may restamp them without changing
            // the task.
            oTasks.Columns.Remove("LAST_EDITED_BY");
            oTasks.Columns.Remove("LAST_EDITED_ON");
            return oTasks.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void AnExportedFileUpdatesTheTasksItCameFromWithoutChangingThem()
        {
            // A snapshot taken before the export, compared with the state after the round trip.
            string[] sBefore = Tasks();
            using (User oUser = new User { File = sFile })
            {
                Run("export 22100", (oForm, oControl) =>
                {
                    oControl.Next();
                    Find<TextBox>(oForm, "txtFilePath9").Text = sFile;
                    oControl.Next();
                    Assert.Equal("Bulk Exported Successfully.", oControl.SelectedPage.Text);
                });
                Run("update excel 22100", (oForm, oControl) =>
                {
                    oControl.Next();
                    // The file dialog is answered with the just-exported workbook.
                    Find<Button>(oForm, "btnBrowseFile4").PerformClick();
                    oControl.Next();
                    Assert.Equal("Update successfully", oControl.SelectedPage.Text);
                });
                Assert.Empty(oUser.Messages);
            }
            Assert.Equal(sBefore, Tasks());
        }
    }
}
