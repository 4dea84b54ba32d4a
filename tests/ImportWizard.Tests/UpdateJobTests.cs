/*
 * Plays the bulk update wizard end to end against the seeded work breakdown 21000. Each check runs
 * Seed, takes a Snapshot, builds a sheet with ExportedFile and an edit, then drives the wizard
 * with Update while a User object supplies the browsed file and answers other dialogs through
 * Other. The page-6 and completion texts are compared as Outcome strings. Changes then diffs a
 * fresh Snapshot against the first one. Because Seed deletes everything in the 21000 to 21999
 * range before inserting, each check starts from the same rows whatever an earlier run changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using Xunit;
using static ImportWizard.Tests.Dialogs;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The bulk update jobs from the start ("update excel|mpp 21000"), played by a user: the work
    /// breakdown 21000 (project 21000, 2026) with 21001 Site works, the summary of 21002
    /// Excavation, 21003 Pour concrete and 21004 Backfill, and 21005 Handover; the rule set
    /// "Civil" (rules Design and Build, by percentage) and the privileged user admin on 21002, the custom property
    /// "Soil class" of the genealogy "Civil works"; a file exported from it in the layout of the
    /// wizard's export, changed, browsed on page 4 and sent on page 6.
    /// </summary>
    public class UpdateJobTests
    {
        /// <summary>
        /// One Tools object is shared by every helper and check, so all of their SQL goes through
        /// the same Native connection.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();

        /// <summary>
        /// The work breakdown 21000 as described above.
        /// </summary>
        private static void Seed()
        {
            // Rebuilds the breakdown from nothing: the deletes cover the whole 21000 to 21999
            // range, so rows that an earlier update added, such as the rules and users later given
            // to 21003, are removed too.
            string sErr = string.Empty;
            string[] sResults = null;
            // The order of these names must match the value order of every WBS_DETAILS tuple
            // below.
            string sColumns = "TASK_ID, WBS_ID, PARENT_ID, SLNO, TASK_REVNO, TASK_LEVEL, TASK_NAME, STATUS, IS_SUMMARY, IS_MILESTONE, IS_DELETED, " +
                "IS_DOCUMENTTASK, STATUS_UPDATE_METHOD, GENO_KEY, PERCENT_COMPLETED, BUDGETED_DURATION, CUST_WEIGHTAGE, SCH_START_DATE, SCH_FINISH_DATE, " +
                "FORECAST_START_DATE, FORECAST_FINISH_DATE, PLAN_START_DATE, PLAN_FINISH_DATE, REMARKS, LAST_EDITED_BY, LAST_EDITED_ON";
            // The summary 21001 has a duration of 64 over its children's 16, 8 and 8, 21005 is a
            // milestone with a duration of 0, and only 21002 starts with rules, a user and the
            // property value "Clay".
            string[] sSql =
            {
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 21000 OR TASK_ID BETWEEN 21000 AND 21999",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID = 21000",
                "DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE WBS_ID = 21000 OR TASK_ID BETWEEN 21000 AND 21999",
                "DELETE FROM WBS_TASK_RULES WHERE TASK_ID BETWEEN 21000 AND 21999",
                "DELETE FROM WBS_TASK_RULE_SET WHERE TASK_ID BETWEEN 21000 AND 21999",
                "DELETE FROM WBS_TASK_USERS WHERE TASK_ID BETWEEN 21000 AND 21999",
                "DELETE FROM CUSTOM_TASK_CHAR_DETAILS WHERE OBJECT_ID BETWEEN 21000 AND 21999",
                "DELETE FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 21000",
                "DELETE FROM CUSTOM_CLASS_CHAR_MSTR WHERE CLASS_ID = 21000",
                "DELETE FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE CHAR_ID = 21000",
                "DELETE FROM CUSTOM_CHAR_MSTR WHERE CHAR_ID = 21000",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 21000",
                "DELETE FROM ORDER_RULE WHERE RULE_ID BETWEEN 21000 AND 21999",
                "DELETE FROM ORDER_RULE_SET_MSTR WHERE RULE_SET_ID BETWEEN 21000 AND 21999",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID = 21000",
                "DELETE FROM ORDER_RESOURCES WHERE ORDER_ID = 21000",
                "DELETE FROM GENEALOGY WHERE GENO_KEY BETWEEN 21000 AND 21999",
                "DELETE FROM DP_LEVEL_TASK WHERE GENO_KEY BETWEEN 21000 AND 21999",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, START_DATE, END_DATE) VALUES (21000, 'P-21000', '2026-01-01', '2026-12-31')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (21000, 21000, 'Update test')",
                "INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME, EDIT_WBS, WBS_PERMISSION) VALUES (21000, 'admin', 1, 1)",
                "INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, USERDISABLED) SELECT 'admin', 'Administrator', 0 WHERE NOT EXISTS (SELECT 1 FROM USER_MSTR WHERE LOGIN_NAME = 'admin')",
                "INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (21000, NULL, 1, 0, 'Civil works'), (21001, NULL, 1, 0, 'Mechanical works')",
                "INSERT INTO DP_LEVEL_TASK (GENO_KEY, DOC_NO_REQ_SCHE, IS_DOCUMENT_TASK) VALUES (21000, 0, 0), (21001, 0, 0)",
                "INSERT INTO ORDER_RULE_SET_MSTR (RULE_SET_ID, ORDER_ID, RULE_SET_NAME, PROGRESS_VALUE_TYPE) VALUES (21000, 21000, 'Civil', 0)",
                "INSERT INTO ORDER_RULE (RULE_ID, RULE_SET_ID, SL_NO, RULE_DESCRIPTION, COMPLETION_PERCENTAGE_RULE) VALUES (21001, 21000, 1, 'Design', 40), (21002, 21000, 2, 'Build', 60)",
                "INSERT INTO WBS_TASK_RULE_SET (TASK_ID, TASK_REV_NO, RULE_SET_ID) VALUES (21002, 0, 21000)",
                "INSERT INTO WBS_TASK_USERS (TASK_ID, TASK_REVNO, LOGIN_NAME) VALUES (21002, 0, 'admin')",
                "INSERT INTO WBS_TASK_RULES (TASK_ID, TASK_REV_NO, RULE_ID, RULE_TYPE, SL_NO, RULE_DESCRIPTION, COMPLETION_PERCENTAGE, PLAN_FINISH_DATE) VALUES " +
                    "(21002, 0, 21001, 0, 1, 'Design', 40, '2026-03-02 17:00'), (21002, 0, 21002, 0, 2, 'Build', 60, '2026-03-03 17:00')",
                "ALTER TABLE CUSTOM_TASK_CHAR_DETAILS ADD COLUMN IF NOT EXISTS C21000 VARCHAR(250)",
                "INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME, FIELD_NAME, TABLE_ID, DATA_TYPE, FIELD_SIZE, IS_MANDATORY, LOV_TYPE) VALUES (21000, 'Soil class', 'C21000', 1, 1, 250, 0, 0)",
                "INSERT INTO CUSTOM_CLASS_CHAR_MSTR (CLASS_ID, CHAR_ID, IS_MANDATORY, IS_OBSOLETE) VALUES (21000, 21000, 0, 0)",
                "INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (CLASS_ID, OBJ_TYPE, OBJ_TYPE_ID, FIELD_OBJECT_TYPE) VALUES (21000, 1, 21000, 1)",
                "INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID, OBJECT_TYPE, FIELD_NAME) VALUES (21000, 1, 'C21000')",
                "INSERT INTO CUSTOM_TASK_CHAR_DETAILS (OBJECT_TYPE, OBJECT_ID, OBJECT_REV_NO, C21000) VALUES (1, 21002, 0, 'Clay')",
                "INSERT INTO WBS_DETAILS (" + sColumns + ") VALUES " +
                    "(21001, 21000, NULL, 1, 0, 1, 'Site works', 0, 1, 0, 0, 0, 0, 21000, 0, 64, 1, '2026-03-02 08:00', '2026-03-09 17:00', '2026-03-02 08:00', '2026-03-09 17:00', '2026-03-02 08:00', '2026-03-09 17:00', NULL, 'setup', '2026-01-05 10:00'), " +
                    "(21002, 21000, 21001, 2, 0, 2, 'Excavation', 0, 0, 0, 0, 0, 0, 21000, 0, 16, 1, '2026-03-02 08:00', '2026-03-03 17:00', '2026-03-02 08:00', '2026-03-03 17:00', '2026-03-02 08:00', '2026-03-03 17:00', 'Dig', 'setup', '2026-01-05 10:00'), " +
                    "(21003, 21000, 21001, 3, 0, 2, 'Pour concrete', 0, 0, 0, 0, 0, 0, 21000, 0, 8, 1, '2026-03-06 08:00', '2026-03-06 17:00', '2026-03-06 08:00', '2026-03-06 17:00', '2026-03-06 08:00', '2026-03-06 17:00', 'Pour', 'setup', '2026-01-05 10:00'), " +
                    "(21004, 21000, 21001, 4, 0, 2, 'Backfill', 0, 0, 0, 0, 0, 0, 21000, 0, 8, 1, '2026-03-09 08:00', '2026-03-09 17:00', '2026-03-09 08:00', '2026-03-09 17:00', '2026-03-09 08:00', '2026-03-09 17:00', 'Fill', 'setup', '2026-01-05 10:00'), " +
                    "(21005, 21000, NULL, 5, 0, 1, 'Handover', 0, 0, 1, 0, 0, 0, 21000, 0, 0, 1, '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', '2026-03-20 17:00', NULL, 'setup', '2026-01-05 10:00')"
            };
            // The whole seed runs as one ExecuteSQL batch, which keeps all of its statements or
            // none, so a failure leaves no half-built breakdown and its message is shown in the
            // assertion.
            Assert.True(oTools.ExecuteSQL(oTools.Native, sSql, ref sResults, ref sErr) == 1, sErr);
        }

        /// <summary>
        /// Writes the work breakdown's tasks as the wizard exports them, with the columns the user
        /// chose on its page 8 (identifiers, name, forecast and planned dates, percentage, task
        /// genealogy, remarks, rule set and its rules, the custom property), to vsName in the
        /// temporary folder, after voEdit changed the rows (columns named as the export names them).
        /// </summary>
        private static string ExportedFile(string vsName, Action<DataTable> voEdit)
        {
            string sErr = string.Empty;
            // The export columns kept in the sheet; rule columns are named rule set, rule and
            // kind, as in "Civil-Design(Planned)".
            string[] saChosen = { "TASK_ID", "WBS_ID", "GENO_KEY", "PARENT_ID", "TASK_LEVEL", "TASK_NAME", "FORECAST_START_DATE", "FORECAST_FINISH_DATE",
                "PLAN_START_DATE", "PLAN_FINISH_DATE", "PERCENT_COMPLETED", "GENEALOGY_STRING", "REMARKS", "RULE_SET_NAME",
                "Civil-Design(Planned)", "Civil-Design(Percentage)", "Civil-Build(Planned)" };
            WBSTools oWBSTools = new WBSTools(ref oTools);
            DataSet oDsMasters = null;
            // The breakdown id is set on the tools object before its master details are read.
            oWBSTools.iWbsID = 21000;
            Assert.True(oWBSTools.GetWBSMasterDetails(21000, ref oDsMasters, false, ref sErr) == 1, sErr);
            DataTable oExport = null;
            oWBSTools.GetWBSExportColumnsDetails(ref oExport, oDsMasters, -1);
            // The columns are copied to a list first, because removing a column while enumerating
            // the live collection would throw.
            foreach (DataColumn oColumn in oExport.Columns.Cast<DataColumn>().ToList())
                if (!saChosen.Contains(oColumn.ColumnName)) oExport.Columns.Remove(oColumn);
            // The custom property column takes the property's field name, with the property's name
            // in brackets as its caption.
            oExport.Columns.Add("C21000", typeof(string)).Caption = "[Soil class]";
            DataSet oDs = null;
            // The LEFT JOINs keep every task even when it has no genealogy, property value or
            // rule, leaving those cells null; the rows are ordered by SLNO, so the sheet lists
            // 21001 to 21005 in order.
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT WD.*, G.GENEALOGY_STRING, 'Civil' AS RULE_SET_NAME, C.C21000, " +
                "D.PLAN_FINISH_DATE AS DESIGN_PLANNED, D.COMPLETION_PERCENTAGE AS DESIGN_PERCENTAGE, B.PLAN_FINISH_DATE AS BUILD_PLANNED " +
                "FROM WBS_DETAILS WD LEFT JOIN GENEALOGY G ON G.GENO_KEY = WD.GENO_KEY " +
                "LEFT JOIN CUSTOM_TASK_CHAR_DETAILS C ON C.OBJECT_ID = WD.TASK_ID AND C.OBJECT_TYPE = 1 " +
                "LEFT JOIN WBS_TASK_RULES D ON D.TASK_ID = WD.TASK_ID AND D.RULE_ID = 21001 LEFT JOIN WBS_TASK_RULES B ON B.TASK_ID = WD.TASK_ID AND B.RULE_ID = 21002 " +
                "WHERE WD.WBS_ID = 21000 ORDER BY WD.SLNO" }, ref oDs, ref sErr) == 1, sErr);
            foreach (DataRow oTask in oDs.Tables[0].Rows)
            {
                DataRow oRow = oExport.NewRow();
                foreach (DataColumn oColumn in oExport.Columns)
                {
                    // Maps the three rule column names to the query's aliases; every other column
                    // is read under its own name.
                    string sSource = oColumn.ColumnName == "Civil-Design(Planned)" ? "DESIGN_PLANNED" : oColumn.ColumnName == "Civil-Design(Percentage)" ? "DESIGN_PERCENTAGE"
                        : oColumn.ColumnName == "Civil-Build(Planned)" ? "BUILD_PLANNED" : oColumn.ColumnName;
                    // RULE_SET_NAME is "Civil" only where a Design rule exists: 21002 gets it,
                    // while 21003, which has no rule, gets a blank cell.
                    oRow[oColumn] = oColumn.ColumnName == "RULE_SET_NAME" && oTask["DESIGN_PLANNED"] == DBNull.Value ? DBNull.Value : oTask[sSource];
                }
                oExport.Rows.Add(oRow);
            }
            // The edit sees the complete table just before it is written, so a check can change
            // values, retype a column or add one such as TASK_RES.
            voEdit(oExport);
            string sFile = Path.Combine(Path.GetTempPath(), vsName);
            Assert.True(new AppLink.ExcelInterface(ref oTools).WriteToExcelBasedonTextFile(sFile, oExport, null, null, new DataSet(), null, false, ref sErr) == 1, sErr);
            return sFile;
        }

        /// <summary>
        /// Starts "update excel|mpp 21000" as the start does, steps to page 4, browses the file,
        /// lets voOptions set the page's options, goes on to page 6 (where the update runs) and
        /// hands the wizard to voResult there.
        /// </summary>
        private static void Update(string vsKind, User voUser, Action<frmImportWizard> voOptions, Action<frmImportWizard> voResult)
        {
            string sErr = string.Empty;
            // The arguments are the start's "update", kind and breakdown id; a null wizard fails
            // with the error text that CreateWizard set.
            frmImportWizard oWizard = Program.CreateWizard(oTools, new[] { "update", vsKind, "21000" }, ref sErr);
            Assert.True(oWizard != null, sErr);
            Dialogs.Drive<frmImportWizard>(() => oWizard.ShowDialog(), oForm =>
            {
                WizardControl oControl = Find<WizardControl>(oForm, "wizardControl");
                // One Next leads from the opening page to page 4, which the next line asserts.
                oControl.Next();
                Assert.Equal("wpPage4", oControl.SelectedPage.Name);
                Find<Button>(oForm, "btnBrowseFile4").PerformClick();
                // The options are set after the browse and before the Next that runs the update.
                voOptions(oForm);
                oControl.Next();
                Assert.Equal("wpPage6", oControl.SelectedPage.Name);
                // voResult receives the form while page 6 is still showing, so it can read the
                // texts, click the links or move on to the completion page.
                voResult(oForm);
            });
        }

        /// <summary>
        /// The differences of the work breakdown's tasks, their rules and custom properties from
        /// voBefore (Snapshot), as "task:column=value", edit stamps left out.
        /// </summary>
        private static string[] Changes(DataTable voBefore)
        {
            DataTable oAfter = Snapshot();
            List<string> oChanges = new List<string>();
            foreach (DataRow oRow in oAfter.Rows)
            {
                // Tasks are matched by KEY; a task with no earlier row reports every one of its
                // columns.
                DataRow[] oOld = voBefore.Select("KEY = '" + oRow["KEY"] + "'");
                foreach (DataColumn oColumn in oAfter.Columns)
                {
                    // The edit stamps change on every update, so they are left out of the
                    // comparison.
                    if (oColumn.ColumnName.StartsWith("LAST_EDITED_")) continue;
                    // Equals compares the boxed values, so two nulls count as equal. A change is
                    // written with dates as "yyyy-MM-dd HH:mm" and other values through ToString,
                    // which gives a decimal's scale, as in "50.0000", and an empty text for null,
                    // as in "21004:REMARKS=".
                    if (oOld.Length == 0 || !Equals(oOld[0][oColumn.ColumnName], oRow[oColumn]))
                        oChanges.Add(oRow["KEY"] + ":" + oColumn.ColumnName + "=" + (oRow[oColumn] is DateTime ? ((DateTime)oRow[oColumn]).ToString("yyyy-MM-dd HH:mm") : oRow[oColumn].ToString()));
                }
            }
            // Sorting makes the result independent of row and column order; tasks that vanished
            // from the breakdown are not reported, since only the new rows are walked.
            return oChanges.OrderBy(c => c).ToArray();
        }

        /// <summary>
        /// The tasks of the work breakdown with their rules' percentages and planned dates and
        /// their custom property, one row per task keyed by KEY (the task id).
        /// </summary>
        private static DataTable Snapshot()
        {
            string sErr = string.Empty;
            DataSet oDs = null;
            // KEY is cast to text so that Changes can select it with a quoted literal. WD.* brings
            // every task column, so any stored change shows up, and the rule joins keep only
            // RULE_TYPE 0.
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT CAST(WD.TASK_ID AS VARCHAR(10)) AS KEY, WD.*, C.C21000, " +
                "D.COMPLETION_PERCENTAGE AS DESIGN_PERCENTAGE, D.PLAN_FINISH_DATE AS DESIGN_PLANNED, B.COMPLETION_PERCENTAGE AS BUILD_PERCENTAGE, B.PLAN_FINISH_DATE AS BUILD_PLANNED " +
                "FROM WBS_DETAILS WD LEFT JOIN CUSTOM_TASK_CHAR_DETAILS C ON C.OBJECT_ID = WD.TASK_ID AND C.OBJECT_TYPE = 1 " +
                "LEFT JOIN WBS_TASK_RULES D ON D.TASK_ID = WD.TASK_ID AND D.RULE_ID = 21001 AND D.RULE_TYPE = 0 " +
                "LEFT JOIN WBS_TASK_RULES B ON B.TASK_ID = WD.TASK_ID AND B.RULE_ID = 21002 AND B.RULE_TYPE = 0 " +
                "WHERE WD.WBS_ID = 21000 ORDER BY WD.TASK_ID" }, ref oDs, ref sErr) == 1, sErr);
            return oDs.Tables[0];
        }


        /// <summary>
        /// Replaces the date column vsColumn of the exported table by a text column holding the
        /// same dates, so that a cell can hold what a user typed.
        /// </summary>
        private static void AsText(DataTable voTable, string vsColumn)
        {
            DataColumn oOld = voTable.Columns[vsColumn];
            // The copy is filled, moved to the old column's place and given its caption before the
            // old column is removed; the rename comes last because two columns of a table cannot
            // share a name.
            DataColumn oNew = voTable.Columns.Add(vsColumn + "_TEXT", typeof(string));
            foreach (DataRow oRow in voTable.Rows)
                oRow[oNew] = oRow[oOld] == DBNull.Value ? (object)DBNull.Value : ((DateTime)oRow[oOld]).ToString("yyyy-MM-dd HH:mm");
            oNew.SetOrdinal(oOld.Ordinal);
            oNew.Caption = oOld.Caption;
            voTable.Columns.Remove(oOld);
            oNew.ColumnName = vsColumn;
        }

        /// <summary>
        /// The page shown and the texts of page 6 (or the completion page) as the user reads
        /// them: "page|title|validation text|links shown".
        /// </summary>
        private static string Outcome(frmImportWizard voForm)
        {
            WizardControl oControl = Find<WizardControl>(voForm, "wizardControl");
            // The validation text counts only while its label is visible; the two link flags print
            // as "True" or "False", giving results such as "wpPage6|Update
            // successfully||False,False".
            return oControl.SelectedPage.Name + "|" + oControl.SelectedPage.Text + "|" + (Find<Label>(voForm, "lblValidation").Visible ? Find<Label>(voForm, "lblValidation").Text : "")
                + "|" + Find<LinkLabel>(voForm, "lnlDisplayWreScr").Visible + "," + Find<LinkLabel>(voForm, "lnlWriteExcel").Visible;
        }

        /// <summary>
        /// Clicks a link of the wizard.
        /// </summary>
        private static void Click(LinkLabel voLink)
        {
            // LinkLabel has no public click, so its protected OnLinkClicked is called through
            // reflection with the first link, which raises the form's LinkClicked handlers.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(voLink, new object[] { new LinkLabelLinkClickedEventArgs(voLink.Links[0]) });
        }

        /// <summary>
        /// The rows the review dialog shows, as "task name|error".
        /// </summary>
        private static string[] Review(Form voDialog)
        {
            // grdTasks holds exactly one DataGridView; the columns are found by header text, and
            // each error is trimmed of the spaces around it.
            DataGridView oGrid = Find<Control>(voDialog, "grdTasks").Controls.OfType<DataGridView>().Single();
            DataGridViewColumn oName = oGrid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Task Name");
            DataGridViewColumn oError = oGrid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Error");
            return oGrid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[oName.Index].Value + "|" + r.Cells[oError.Index].Value.ToString().Trim()).ToArray();
        }

        [Fact]
        public void AnExportedSheetUpdatesExactlyItsChangedNamesDatesPercentagesRulesAndPropertyAndRollsUpTheSummary()
        {
            // Seed runs before the Snapshot, so the baseline is the freshly seeded breakdown.
            Seed();
            DataTable oBefore = Snapshot();
            string sFile = ExportedFile("UpdateJob changed.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                t.Select("TASK_ID = 21002")[0]["Civil-Design(Percentage)"] = 45m;
                t.Select("TASK_ID = 21002")[0]["Civil-Build(Planned)"] = new DateTime(2026, 3, 4, 17, 0, 0);
                t.Select("TASK_ID = 21002")[0]["C21000"] = "Gravel";
                t.Select("TASK_ID = 21003")[0]["FORECAST_START_DATE"] = new DateTime(2026, 3, 5, 8, 0, 0);
                t.Select("TASK_ID = 21003")[0]["FORECAST_FINISH_DATE"] = new DateTime(2026, 3, 5, 17, 0, 0);
                t.Select("TASK_ID = 21003")[0]["RULE_SET_NAME"] = "Civil";
                t.Select("TASK_ID = 21003")[0]["Civil-Design(Planned)"] = new DateTime(2026, 3, 5, 17, 0, 0);
                t.Select("TASK_ID = 21004")[0]["PERCENT_COMPLETED"] = "50";
                t.Select("TASK_ID = 21004")[0]["FORECAST_FINISH_DATE"] = new DateTime(2026, 3, 12, 17, 0, 0);
                t.Select("TASK_ID = 21004")[0]["REMARKS"] = DBNull.Value;
                // 21002 keeps its privileged user, 21003 gets the same one.
                t.Columns.Add("TASK_RES", typeof(string)).Caption = "Privileged Task Resources";
                t.Select("TASK_ID = 21002")[0]["TASK_RES"] = "admin";
                t.Select("TASK_ID = 21003")[0]["TASK_RES"] = "admin";
            });
            string sPage6 = null, sCompletion = null;
            using (User oUser = new User { File = sFile })
            {
                // Only the task-name option is ticked on page 4; the other options keep their
                // defaults.
                Update("excel", oUser, oForm => Find<CheckBox>(oForm, "chkUpdTaskName4").Checked = true, oForm =>
                {
                    sPage6 = Outcome(oForm);
                    // Next from page 6 moves to the completion page, whose texts are read along
                    // with lblErrorMessage.
                    Find<WizardControl>(oForm, "wizardControl").Next();
                    sCompletion = Outcome(oForm) + "|" + Find<Label>(oForm, "lblErrorMessage").Text;
                });
                // No message box appeared during the run.
                Assert.Empty(oUser.Messages);
            }
            Assert.Equal("wpPage6|Update successfully||False,False", sPage6);
            Assert.Equal("wpComplition|Update successfully||False,False|You have successfully completed the update operation.", sCompletion);
            // The blank remarks of 21004 keep the stored ones: "Accept all dates" is off. The
            // summary's percentage is its children's, rolled up.
            Assert.Equal(new[]
            {
                "21001:PERCENT_COMPLETED=16.6667",
                "21002:BUILD_PLANNED=2026-03-04 17:00", "21002:C21000=Gravel", "21002:DESIGN_PERCENTAGE=45.0000", "21002:TASK_NAME=Excavation and grading",
                "21003:BUILD_PERCENTAGE=60.0000", "21003:DESIGN_PLANNED=2026-03-05 17:00", "21003:FORECAST_FINISH_DATE=2026-03-05 17:00", "21003:FORECAST_START_DATE=2026-03-05 08:00",
                "21004:FORECAST_FINISH_DATE=2026-03-12 17:00", "21004:PERCENT_COMPLETED=50.0000"
            }, Changes(oBefore));
            string sErr = string.Empty;
            DataSet oDsUsers = null;
            Assert.True(oTools.GetData(oTools.Native, new[] { "*,SELECT TASK_ID, LOGIN_NAME FROM WBS_TASK_USERS WHERE TASK_ID BETWEEN 21000 AND 21999 ORDER BY TASK_ID" }, ref oDsUsers, ref sErr) == 1, sErr);
            // Logins are lowered before comparing, so only the pairs 21002 and 21003 with admin
            // count, whatever their case.
            Assert.Equal(new[] { "21002:admin", "21003:admin" }, oDsUsers.Tables[0].Rows.Cast<DataRow>().Select(r => r["TASK_ID"] + ":" + r["LOGIN_NAME"].ToString().ToLower()).ToArray());
        }

        [Fact]
        public void WithoutTaskNamesAndWithAllDatesFromExcelInBatchesBlankCellsClearAndNamesStay()
        {
            Seed();
            DataTable oBefore = Snapshot();
            string sFile = ExportedFile("UpdateJob options.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                t.Select("TASK_ID = 21004")[0]["REMARKS"] = DBNull.Value;
                t.Select("TASK_ID = 21005")[0]["FORECAST_START_DATE"] = new DateTime(2026, 3, 19, 8, 0, 0);
            });
            List<string> oPrompts = new List<string>();
            using (User oUser = new User { File = sFile })
            {
                // The prompt between batches is answered with OK.
                oUser.Other = f =>
                {
                    // Each prompt's text is recorded before it is answered.
                    oPrompts.Add(Find<Label>(f, "lblMessage").Text);
                    Find<Button>(f, "btnOk").PerformClick();
                    return true;
                };
                Update("excel", oUser, oForm =>
                {
                    // With task names off, 21002's new name in the sheet is not applied; with
                    // "Accept all dates" on, the blank remarks of 21004 clear the stored ones.
                    Find<CheckBox>(oForm, "chkUpdTaskName4").Checked = false;
                    Find<CheckBox>(oForm, "chkAcceptalldatefromExcel").Checked = true;
                    Find<CheckBox>(oForm, "chkBatchWiseUpdate").Checked = true;
                    // Five tasks in batches of 3 give one pause after the third task and none
                    // after the last two, hence the single "3/5" prompt.
                    Find<NumericUpDown>(oForm, "nudBatchesUpdate").Value = 3;
                }, oForm => Assert.Equal("wpPage6|Update successfully||False,False", Outcome(oForm)));
                Assert.Empty(oUser.Messages);
            }
            Assert.Equal(new[] { "3/5 tasks has been processed. Continuing with further updates.\n Click cancel to stop the process." }, oPrompts);
            Assert.Equal(new[] { "21004:REMARKS=", "21005:FORECAST_START_DATE=2026-03-19 08:00" }, Changes(oBefore));
        }

        [Fact]
        public void AnMsProjectFileUpdatesTheNamesDatesAndProgressOfItsTasks()
        {
            Seed();
            DataTable oBefore = Snapshot();
            string sErr = string.Empty;
            string[] sResults = null;
            // A custom property in a second value table: the check reads one value table per
            // table of the properties.
            Assert.True(oTools.ExecuteSQL(oTools.Native, new[] { "UPDATE CUSTOM_CHAR_MSTR SET TABLE_ID = 2 WHERE CHAR_ID = 21000" }, ref sResults, ref sErr) == 1, sErr);
            try
            {
                // The project file is read from the Data folder beside the running assembly.
                using (User oUser = new User { File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "UpdateJobTests.mpp") })
                {
                    // The task-name option is hidden for a project file, yet the names of 21002
                    // and 21005 are still updated.
                    Update("mpp", oUser, oForm => Assert.False(Find<CheckBox>(oForm, "chkUpdTaskName4").Visible),
                        oForm => Assert.Equal("wpPage6|Update successfully||False,False", Outcome(oForm)));
                    Assert.Empty(oUser.Messages);
                }
            }
            finally
            {
                oTools.ExecuteSQL(oTools.Native, new[] { "UPDATE CUSTOM_CHAR_MSTR SET TABLE_ID = 1 WHERE CHAR_ID = 21000" }, ref sResults, ref sErr);
            }
            // 21003 starts (0 % to 50 %): it takes the actual start and who scheduled it. 21004 is
            // completed from scheduled (0 % to 100 %): it takes its actual dates and who completed
            // it. 21005's name of 272 characters keeps its first 255.
            string[] sChanges = Changes(oBefore);
            // "Handover" has 8 characters and each ", drawings and manuals" has 22, so 8 + 12 × 22
            // = 272 characters, cut to 255.
            string sName = ("Handover" + string.Concat(Enumerable.Repeat(", drawings and manuals", 12))).Substring(0, 255);
            Assert.Equal(new[]
            {
                "21001:ACT_START_DATE=2026-03-06 08:00", "21001:PERCENT_COMPLETED=50.0000", "21001:STATUS=2", "21002:TASK_NAME=Excavation and grading",
                "21003:ACT_START_DATE_MANUAL=2026-03-06 08:00", "21003:ACT_START_DATE=2026-03-06 08:00", "21003:APPROVED_BY=admin",
                "21003:PERCENT_COMPLETED=50.0000", "21003:STATUS=1", "21004:ACT_FINISH_DATE_MANUAL=2026-03-09 17:00", "21004:ACT_FINISH_DATE=2026-03-09 17:00",
                "21004:ACT_START_DATE_MANUAL=2026-03-09 13:00", "21004:ACT_START_DATE=2026-03-09 13:00", "21004:APPROVED_BY=admin",
                "21004:FORECAST_START_DATE=2026-03-09 13:00", "21004:PERCENT_COMPLETED=100.0000", "21004:STATUS=4", "21005:TASK_NAME=" + sName
            }, sChanges.Where(s => !s.Contains(":APPROVED_ON=")));
            // The approval time depends on when the check runs, so only which tasks got one is
            // checked, by the first five characters, which are the task id.
            Assert.Equal(new[] { "21003", "21004" }, sChanges.Where(s => s.Contains(":APPROVED_ON=")).Select(s => s.Substring(0, 5)));
        }

        [Fact]
        public void EachRowIsMarkedWithItsDateAndListErrorsAndNothingIsSent()
        {
            Seed();
            DataTable oBefore = Snapshot();
            string sFile = ExportedFile("UpdateJob checks.xlsx", t =>
            {
                // The forecast start becomes text so that "next week" can be written into it.
                AsText(t, "FORECAST_START_DATE");
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                t.Select("TASK_ID = 21003")[0]["FORECAST_START_DATE"] = "next week";
                t.Select("TASK_ID = 21004")[0]["GENEALOGY_STRING"] = "Unknown works";
                t.Select("TASK_ID = 21004")[0]["RULE_SET_NAME"] = "Piping";
                t.Select("TASK_ID = 21005")[0]["GENEALOGY_STRING"] = DBNull.Value;
            });
            string[] sReview = null;
            using (User oUser = new User { File = sFile })
            {
                // The dialog's rows are recorded and the dialog counts as handled.
                oUser.Other = f => (sReview = Review(f)) != null;
                Update("excel", oUser, oForm => Find<CheckBox>(oForm, "chkAcceptalldatefromExcel").Checked = true, oForm =>
                {
                    // Any row error stops the update as a whole: page 6 reports failure, both
                    // links are shown, and the valid change to 21002 is not sent either.
                    Assert.Equal("wpPage6|Update operation Failed.|Your update operation was not successful. Please remove the errors by selecting any of the below options and try again.|True,True", Outcome(oForm));
                    Click(Find<LinkLabel>(oForm, "lnlDisplayWreScr"));
                });
                Assert.Empty(oUser.Messages);
            }
            Assert.Equal(new[]
            {
                "Site works|", "Excavation and grading|", "Pour concrete|Invalid date 'next week' in Forecasted Start.",
                "Backfill|Invalid LOV values for Task Genealogy,RuleSet Name", "Handover|Task Genealogy is Mandatory."
            }, sReview);
            // No stored value changed.
            Assert.Empty(Changes(oBefore));
        }

        [Fact]
        public void RejectedRowsAreWrittenToExcelHeldBackWhileTheOthersAreSentAndUpdatedOnceCorrectedOnScreen()
        {
            Seed();
            DataTable oBefore = Snapshot();
            string sFile = ExportedFile("UpdateJob review.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                t.Select("TASK_ID = 21003")[0]["GENEALOGY_STRING"] = "Unknown works";
                t.Select("TASK_ID = 21003")[0]["REMARKS"] = "Pour the slab";
            });
            string sErrors = Path.Combine(Path.GetTempPath(), "UpdateJob review errors.xlsx");
            // Any earlier error file is removed so that the read at the end checks what this run
            // wrote.
            File.Delete(sErrors);
            string[] sReview = null;
            List<string> oOutcomes = new List<string>();
            string[] sBlocked = null, sSkipped = null;
            using (User oUser = new User { File = sFile })
            {
                oUser.Other = f =>
                {
                    sReview = Review(f);
                    DataGridView oGrid = Find<Control>(f, "grdTasks").Controls.OfType<DataGridView>().Single();
                    // The one row shown, Pour concrete, is given a known genealogy and sent back
                    // through tsbImportToWBS.
                    oGrid.Rows[0].Cells[oGrid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Task Genealogy").Index].Value = "Civil works";
                    f.Controls.OfType<ToolStrip>().First().Items["tsbImportToWBS"].PerformClick();
                    return true;
                };
                Update("excel", oUser, oForm => Find<CheckBox>(oForm, "chkUpdTaskName4").Checked = true, oForm =>
                {
                    oOutcomes.Add(Outcome(oForm));
                    // The first attempt fails as a whole, so nothing has changed yet.
                    sBlocked = Changes(oBefore);
                    // File is switched to the error file path before the link is clicked, so the
                    // save goes there.
                    oUser.File = sErrors;
                    Click(Find<LinkLabel>(oForm, "lnlWriteExcel"));
                    // With chkDelTask ticked, the next attempt sends the valid rows and holds back
                    // the failing one: 21002 is renamed and 21003 is not.
                    Find<CheckBox>(oForm, "chkDelTask").Checked = true;
                    Find<WizardControl>(oForm, "wizardControl").Next();
                    oOutcomes.Add(Outcome(oForm));
                    sSkipped = Changes(oBefore);
                    // Opening the rows screen now shows only the held-back row; once it is
                    // corrected and sent, page 6 reports success and the completion page follows.
                    Click(Find<LinkLabel>(oForm, "lnlDisplayWreScr"));
                    oOutcomes.Add(Outcome(oForm));
                    Find<WizardControl>(oForm, "wizardControl").Next();
                    oOutcomes.Add(Outcome(oForm));
                });
            }
            Assert.Equal(new[]
            {
                "wpPage6|Update operation Failed.|Your update operation was not successful. Please remove the errors by selecting any of the below options and try again.|True,True",
                "wpPage6|Some of the tasks failed to update.|Your update operation was not successful. Please remove the errors by selecting any of the below options and try again.|True,True",
                "wpPage6|Update successfully||False,False",
                "wpComplition|Update successfully||False,False"
            }, oOutcomes);
            Assert.Empty(sBlocked);
            Assert.Equal(new[] { "21002:TASK_NAME=Excavation and grading" }, sSkipped);
            Assert.Equal(new[] { "Pour concrete|Invalid LOV values for Task Genealogy" }, sReview);
            // 21003's remarks arrive only with its corrected row, after 21002's name.
            Assert.Equal(new[] { "21002:TASK_NAME=Excavation and grading", "21003:REMARKS=Pour the slab" }, Changes(oBefore));
            // The file written holds every row of the sheet, each with its error.
            DataSet oDsWritten = new DataSet();
            string[] sSheets = null;
            string sErr = string.Empty;
            // The written file is read back to check its rows and its first column.
            Assert.True(new WbsExport(ref oTools).FetchFromExcelUsingSpreadSheetGear(sErrors, 1000, ref oDsWritten, ref sSheets, ref sErr) == 1, sErr);
            Assert.Equal(new[] { "Site works|", "Excavation and grading|", "Pour concrete| Invalid LOV values for Task Genealogy", "Backfill|", "Handover|" },
                oDsWritten.Tables[0].Rows.Cast<DataRow>().Select(r => r["Task Name"] + "|" + r["Errors"]).ToArray());
            Assert.Equal("Errors", oDsWritten.Tables[0].Columns[0].ColumnName);
        }

        [Fact]
        public void ASheetWithADuplicatedOrBlankTaskIdentifierOrRowsOfAnotherWbsIsRefusedAndNothingIsWritten()
        {
            Seed();
            DataTable oBefore = Snapshot();
            string[] sReview = null;
            string sDuplicated = ExportedFile("UpdateJob duplicated.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                // 21004 takes 21003's identifier, so both rows carry the duplicate error.
                t.Select("TASK_ID = 21004")[0]["TASK_ID"] = 21003;
            });
            using (User oUser = new User { File = sDuplicated })
            {
                oUser.Other = f => (sReview = Review(f)) != null;
                Update("excel", oUser, oForm => Find<CheckBox>(oForm, "chkUpdTaskName4").Checked = true, oForm =>
                {
                    // Duplicates give their own validation text, and the links are shown.
                    Assert.Equal("wpPage6|Update operation Failed.|Errors in validation, Please remove the errors by selecting the \u2018Display in Wrench Screen\u2019 option and try again.|True,True", Outcome(oForm));
                    Click(Find<LinkLabel>(oForm, "lnlDisplayWreScr"));
                });
            }
            Assert.Equal(new[] { "Site works|", "Excavation and grading|", "Pour concrete|Task Identifier cannot be duplicated", "Backfill|Task Identifier cannot be duplicated", "Handover|" }, sReview);
            string sOtherWbs = ExportedFile("UpdateJob other WBS.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                // One row naming another breakdown refuses the whole sheet before any row is
                // checked: page 6 fails with both links hidden and no dialog listing rows.
                t.Select("TASK_ID = 21004")[0]["WBS_ID"] = "21999";
            });
            using (User oUser = new User { File = sOtherWbs })
            {
                Update("excel", oUser, oForm => Find<CheckBox>(oForm, "chkUpdTaskName4").Checked = true, oForm =>
                    Assert.Equal("wpPage6|Update operation Failed.|There are some tasks having no value in WBS Identifer, or a different WBS Identifer.|False,False", Outcome(oForm)));
            }
            // A sheet whose Task Identifiers are all blank is refused when it is browsed.
            string sBlank = ExportedFile("UpdateJob blank.xlsx", t =>
            {
                t.Select("TASK_ID = 21002")[0]["TASK_NAME"] = "Excavation and grading";
                foreach (DataRow oRow in t.Rows) oRow["TASK_ID"] = DBNull.Value;
            });
            using (User oUser = new User { File = sBlank })
            {
                string sErr = string.Empty;
                frmImportWizard oWizard = Program.CreateWizard(oTools, new[] { "update", "excel", "21000" }, ref sErr);
                Dialogs.Drive<frmImportWizard>(() => oWizard.ShowDialog(), oForm =>
                {
                    Find<WizardControl>(oForm, "wizardControl").Next();
                    Find<Button>(oForm, "btnBrowseFile4").PerformClick();
                    // The browse is refused: the path stays empty, Next is disabled, and message
                    // M_6689 is the only one shown.
                    Assert.Equal("", Find<TextBox>(oForm, "txtFilePath4").Text);
                    Assert.False(Find<WizardControl>(oForm, "wizardControl").SelectedPage.AllowNext);
                });
                Assert.Equal(new[] { "M_6689" }, oUser.Messages);
            }
            // None of the three sheets changed anything.
            Assert.Empty(Changes(oBefore));
        }
    }
}
