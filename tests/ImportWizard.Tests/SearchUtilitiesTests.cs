/*
 * Runs the wizard's project picker, the end-of-day date helper, task revision and project date
 * lookups against the database through one static Tools instance. The constructor runs before
 * every test. It deletes ids 7700-7799 from five tables, then reinserts two orders, their WBS
 * headers, one task at revision 2 and that task's one user, so each test starts from the same rows
 * whatever an earlier test changed. ExecuteSQL and GetData are expected to return 1, and on
 * failure the error text they fill becomes the assert message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The program's search and utility routines as the wizard calls them: the project picker,
    /// the end of a due day, a task's new revision and a project's dates. Rows use ids 7700-7799.
    /// </summary>
    public class SearchUtilitiesTests
    {
        /// <summary>
        /// Static, so every test instance in the class shares one Tools. Static initialisation runs
        /// before the first constructor, so the seeding below can use it.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();

        public SearchUtilitiesTests()
        {
            string[] sResults = null;
            string sErr = string.Empty;
            // The deletes come first so rows left by a previous run or test cannot clash with the
            // inserts. Order 7702 has NULL start and end dates, which the order-dates test reads
            // back as empty strings. sResults is filled by the call but not read here.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM WBS_HEADER WHERE WBS_ID BETWEEN 7700 AND 7799",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID BETWEEN 7700 AND 7799",
                "DELETE FROM WBS_DETAILS WHERE TASK_ID BETWEEN 7700 AND 7799",
                "DELETE FROM WBS_TASK_USERS WHERE TASK_ID BETWEEN 7700 AND 7799",
                "DELETE FROM WBS_TASK_USERS_REV WHERE TASK_ID BETWEEN 7700 AND 7799",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO, START_DATE, END_DATE) VALUES " +
                "(7701, N'SU-Alpha', '2026-01-05', '2026-06-30 17:00'), (7702, N'SU-Beta', NULL, NULL)",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (7711, 7701, N'Alpha main'), (7712, 7702, N'Beta main')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, TASK_REVNO, STATUS, EDIT_ACTUAL) VALUES (7721, 7711, 2, 1, 1)",
                "INSERT INTO WBS_TASK_USERS (TASK_ID, TASK_REVNO, LOGIN_NAME) VALUES (7721, 2, N'alice')"
            }, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Opens the picker as SelectProject does (frmImportWizard.Navigation.cs:498-499) and lets voUser
        /// act on it; returns Get_Order's result.
        /// </summary>
        private int PickProject(Action<Form> voUser, out DataSet roDs, out string rsSubProjName, out int riEventId)
        {
            // oDs starts as an empty DataSet, so a cancelled pick can be recognised by its having
            // no tables.
            DataSet oDs = new DataSet();
            string sSubProjName = string.Empty, sErr = string.Empty;
            bool bSubVisible = false;
            int iEventId = 0, iRet = 0;
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            // Get_Order runs inside the lambda passed to Dialogs.Drive, with voUser as the action
            // on the frmOrderSearch form. Assigning iRet inside the lambda is what carries
            // Get_Order's result out.
            Dialogs.Drive<Search.frmOrderSearch>(() => iRet = oSearch.Get_Order(ref oDs, ref sSubProjName, ref bSubVisible, ref sErr, true, ref iEventId), voUser);
            // Get_Order must return 1 whether the user confirms or cancels. The two outcomes are
            // told apart by the data set and the event id, not by this value.
            Assert.True(iRet == 1, sErr);
            // Locals are copied into the out parameters only after the call, because C# lambdas
            // cannot capture ref or out parameters.
            roDs = oDs;
            rsSubProjName = sSubProjName;
            riEventId = iEventId;
            return iRet;
        }

        [Fact]
        public void TheProjectPickerHandsBackThePickedProjectsIdsAndNothingOnCancel()
        {
            // The row is chosen by making one of its cells CurrentCell. The OK button is looked up
            // inside pnlButtons because it is not a direct child of the form.
            PickProject(oForm =>
            {
                DataGridView oGrid = (DataGridView)oForm.Controls["grdOrders"];
                DataGridViewRow oRow = oGrid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["ORDER_NO"].Value.ToString() == "SU-Beta");
                oGrid.CurrentCell = oRow.Cells["ORDER_NO"];
                ((Button)oForm.Controls["pnlButtons"].Controls["btnOk"]).PerformClick();
            }, out DataSet oDs, out string sSubProjName, out int iEventId);
            // Single() also proves that only the chosen order comes back, not every row of the
            // grid.
            DataRow oPicked = oDs.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(7702, Convert.ToInt32(oPicked["ORDER_ID"]));
            Assert.Equal("SU-Beta", oPicked["ORDER_NO"].ToString());
            Assert.Equal(7712, Convert.ToInt32(oPicked["WBS_ID"]));
            Assert.Equal("Beta main", sSubProjName);
            // An event id of 1 marks a confirmed pick; the cancel case below expects 0.
            Assert.Equal(1, iEventId);

            // out oDs is rebound to the second call's data set, so the asserts that follow see
            // only the cancelled result.
            PickProject(oForm => ((Button)oForm.Controls["pnlButtons"].Controls["btnCancel"]).PerformClick(), out oDs, out sSubProjName, out iEventId);
            Assert.Empty(oDs.Tables);
            Assert.Equal(0, iEventId);
        }

        [Fact]
        public void ADateWithoutTimeIsDueAtTheEndOfItsDayAndATimeOfDayIsKept()
        {
            Utilities.DocumentTools oDoc = new Utilities.DocumentTools(ref oTools);
            DateTime dtEnd = default(DateTime);
            DateTime dtEndOfDay = new DateTime(2026, 3, 1, 23, 59, 59);

            // The DateTime, string and object overloads are each given a midnight value. Each must
            // return true and set dtEnd to 23:59:59 of the same day.
            Assert.True(oDoc.SetTimeToEndOfDay(new DateTime(2026, 3, 1), ref dtEnd));
            Assert.Equal(dtEndOfDay, dtEnd);
            // dtEnd is reset before each call so a pass cannot come from the previous call's
            // value.
            dtEnd = default(DateTime);
            Assert.True(oDoc.SetTimeToEndOfDay("2026-03-01", ref dtEnd));
            Assert.Equal(dtEndOfDay, dtEnd);
            dtEnd = default(DateTime);
            Assert.True(oDoc.SetTimeToEndOfDay((object)new DateTime(2026, 3, 1), ref dtEnd));
            Assert.Equal(dtEndOfDay, dtEnd);

            // frmImportWizard.ValidateMapping.cs:573-576 and frmImportWizard.RuleSetsAndFormClosed.cs:500-506 then use the value as it is.
            dtEnd = default(DateTime);
            // A value that already has a time of day, text with a time, the text "NULL" and DBNull
            // each return false. dtEnd is left untouched: after all four calls it is still
            // default(DateTime).
            Assert.False(oDoc.SetTimeToEndOfDay(new DateTime(2026, 3, 1, 14, 30, 0), ref dtEnd));
            Assert.False(oDoc.SetTimeToEndOfDay("2026-03-01 14:30", ref dtEnd));
            Assert.False(oDoc.SetTimeToEndOfDay("NULL", ref dtEnd));
            Assert.False(oDoc.SetTimeToEndOfDay((object)DBNull.Value, ref dtEnd));
            Assert.Equal(default(DateTime), dtEnd);
        }

        [Fact]
        public void ReviseTaskRaisesTheRevisionAndTheTasksUsersFollowIt()
        {
            Utilities.WBSPublicTools oPublicTools = new Utilities.WBSPublicTools(ref oTools);
            string sErr = string.Empty;
            DataSet oDs = null;

            // frmImportWizard.SubtaskImport.cs:192, a task whose EDIT_ACTUAL is 1.
            Assert.True(1 == oPublicTools.ReviseTask(7721, 4, false, ref sErr, true), sErr);
            // The three queries come back as three tables in the order given: the task row, its
            // current users and the revision history rows.
            Assert.True(1 == oTools.GetData(oTools.Native, new[] {
                "*,SELECT TASK_REVNO, LAST_EDITED_BY FROM WBS_DETAILS WHERE TASK_ID = 7721",
                "*,SELECT TASK_REVNO FROM WBS_TASK_USERS WHERE TASK_ID = 7721",
                "*,SELECT TASK_REVNO, LOGIN_NAME FROM WBS_TASK_USERS_REV WHERE TASK_ID = 7721" }, ref oDs, ref sErr), sErr);
            // The revision goes from the seeded 2 to 3, and LAST_EDITED_BY is stamped with the
            // Tools login.
            Assert.Equal(3, Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_REVNO"]));
            Assert.Equal(oTools.LoginName, oDs.Tables[0].Rows[0]["LAST_EDITED_BY"].ToString());
            // The current user row moves to revision 3, while the history table keeps one copy of
            // it at the old revision 2. The ItemArray comparison depends on the SELECT's column
            // order.
            Assert.Equal(new[] { 3 }, oDs.Tables[1].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["TASK_REVNO"])));
            Assert.Equal(new object[] { 2, "alice" }, oDs.Tables[2].Rows.Cast<DataRow>().Single().ItemArray);

            // Without a new revision the task keeps its number; a missing task is an error.
            Assert.True(1 == oPublicTools.ReviseTask(7721, 4, false, ref sErr, false), sErr);
            // With the last argument false the call still returns 1, but TASK_REVNO stays at 3.
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*,SELECT TASK_REVNO FROM WBS_DETAILS WHERE TASK_ID = 7721" }, ref oDs, ref sErr), sErr);
            Assert.Equal(3, Convert.ToInt32(oDs.Tables[0].Rows[0]["TASK_REVNO"]));
            // Task 7799 falls in the deleted range and is never inserted, so ReviseTask returns -1
            // and names the id in sErr.
            Assert.Equal(-1, oPublicTools.ReviseTask(7799, 4, false, ref sErr, true));
            Assert.Contains("7799", sErr);
        }

        [Fact]
        public void OrderToolsGivesTheProjectsEndAndStartDates()
        {
            Utilities.OrderTools oOrd = new Utilities.OrderTools(ref oTools);
            string sEnd = string.Empty, sStart = string.Empty, sErr = string.Empty;

            // frmImportWizard.ResultPagesAndTaskValidation.cs:951 passes the end date first.
            Assert.True(1 == oOrd.Get_Order_Dates(7701, ref sEnd, ref sStart, ref sErr), sErr);
            // The dates come back as text, so they are parsed with ForceFormat before comparing.
            // Order 7701's start has no time of day, while its end keeps 17:00.
            DateTime dtStart = default(DateTime), dtEnd = default(DateTime);
            Shared.CDateTimeFormatter oFormatter = new Shared.CDateTimeFormatter();
            Assert.True(oFormatter.ForceFormat(sStart, ref dtStart, ref sErr), sErr);
            Assert.True(oFormatter.ForceFormat(sEnd, ref dtEnd, ref sErr), sErr);
            Assert.Equal(new DateTime(2026, 1, 5), dtStart);
            Assert.Equal(new DateTime(2026, 6, 30, 17, 0, 0), dtEnd);

            // Order 7702's NULL dates still give a return of 1 with both strings empty, so their
            // concatenation is "". An order id with no row returns -1.
            Assert.True(1 == oOrd.Get_Order_Dates(7702, ref sEnd, ref sStart, ref sErr), sErr);
            Assert.Equal("", sStart + sEnd);
            Assert.Equal(-1, oOrd.Get_Order_Dates(7799, ref sEnd, ref sStart, ref sErr));
        }
    }
}
