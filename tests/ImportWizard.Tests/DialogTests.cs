/*
 * Fills the data sets of two review dialogs the way the wizard fills them, shows each dialog
 * modally through Dialogs.Drive, acts on it from the timer callback, and asserts on the data set
 * once it has closed. Anything read inside the callback is copied to locals, because the callback
 * runs while ShowDialog is still blocking.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The dialogs the wizard opens for reviewing rows, filled as the wizard fills them.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// One Tools instance from Program.CreateTools, shared by both tests and passed by ref into
        /// each dialog's constructor.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();

        /// <summary>
        /// Looks up the tool strip among the form's top-level controls and the item by name, then
        /// clicks it; a name that is absent ends in an exception rather than a silent no-op.
        /// </summary>
        private static void Click(Form voForm, string vsToolStrip, string vsButton)
        {
            ((ToolStrip)voForm.Controls[vsToolStrip]).Items[vsButton].PerformClick();
        }

        /// <summary>
        /// The MS Project task table of frmImportWizard.MsProjectBulkImport.cs, three tasks each under the one before.
        /// </summary>
        private static DataSet MsProjectTasks()
        {
            DataSet oDs = new DataSet();
            DataTable oTasks = oDs.Tables.Add("WRENCH_EXCEL_TASK");
            oTasks.Columns.Add("SL_NO", typeof(int));
            oTasks.Columns.Add("IS_ERROR", typeof(string));
            oTasks.Columns.Add("IS_WARNING", typeof(string));
            oTasks.Columns.Add("PARENT_TASK_SLNO", typeof(int));
            // Each of these columns is typed string and gets the "\W" suffix, the same suffix the
            // later lookups use.
            foreach (string sColumn in new[] { "TASK_SL_NO", "TASK_NAME", "TASK_CODE", "SCH_START_DATE", "SCH_FINISH_DATE", "PERCENT_COMPLETED", "CONTRIBUTION_TO_PROJECT", "BUDGETED_DURATION" })
                oTasks.Columns.Add(sColumn + "\\W", typeof(string));
            oTasks.Columns.Add("TASK_REVNO\\W", typeof(int));
            oTasks.Columns.Add("CUST_WEIGHTAGE\\W", typeof(int));
            for (int i = 1; i <= 3; i++)
            {
                DataRow oRow = oTasks.NewRow();
                oRow["SL_NO"] = i;
                // Row 1 has no parent and row i has parent i - 1, so the three rows form one
                // chain: 1, then 2 under it, then 3 under 2.
                oRow["PARENT_TASK_SLNO"] = i == 1 ? (object)DBNull.Value : i - 1;
                oRow["TASK_NAME\\W"] = "Task " + i;
                oRow["SCH_START_DATE\\W"] = "2026-01-0" + i;
                // Every row starts with "50"; the test later expects only the third row to keep
                // it.
                oRow["PERCENT_COMPLETED\\W"] = "50";
                oTasks.Rows.Add(oRow);
            }
            return oDs;
        }

        [Fact]
        public void MsProjectTasksShowAsATreeAndComeBackEditedUnderTheirOwnNames()
        {
            FrmMSProjectImportSubtask oForm = new FrmMSProjectImportSubtask(ref oTools);
            // Set before ShowDialog so the dialog has the rows when it shows.
            oForm.oDsDetails = MsProjectTasks();
            int iRoots = 0, iDepth = 0;
            Dialogs.Drive<FrmMSProjectImportSubtask>(() => oForm.ShowDialog(), oShown =>
            {
                TreeList oTree = (TreeList)oShown.Controls["xtlMsProjectTask"];
                iRoots = oTree.Nodes.Count;
                // Follows only the first child at each level: for the chain 1 → 2 → 3 this counts
                // 3.
                for (var oNode = oTree.Nodes.FirstNode; oNode != null; oNode = oNode.Nodes.FirstNode) iDepth++;
                // The user types a new start date into the second task and, still editing, accepts.
                DataGridView oCells = (DataGridView)oTree.Controls[0];
                // The grid names the column SCH_START_DATE without the suffix, but the value is
                // read back from the table under "SCH_START_DATE\W".
                oCells.CurrentCell = oCells.Rows[1].Cells["SCH_START_DATE"];
                // BeginEdit returns false when the cell cannot be edited, so this checks that the
                // start date is editable.
                Assert.True(oCells.BeginEdit(false));
                oCells.EditingControl.Text = "2026-02-15";
                // Clicked while the edit is still open, so the pending text has to be committed by
                // the import itself.
                Click(oShown, "toolStrip1", "tsbImportToWBS");
            });
            Assert.Equal(1, iRoots);
            Assert.Equal(3, iDepth);
            Assert.Equal(1, oForm.iRestartImport);
            DataTable oTasks = oForm.oDsDetails.Tables[0];
            Assert.Equal(new DateTime(2026, 2, 15), DateTime.Parse(oTasks.Select("SL_NO = 2")[0]["SCH_START_DATE\\W"].ToString()));
            // The original column names, suffixes included, must still be present in the returned
            // table.
            Assert.True(new[] { "SL_NO", "PARENT_TASK_SLNO", "TASK_NAME\\W", "BUDGETED_DURATION\\W", "CONTRIBUTION_TO_PROJECT\\W", "IS_ERROR" }.All(oTasks.Columns.Contains));
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value, "50" }, oTasks.Rows.Cast<DataRow>().Select(r => r["PERCENT_COMPLETED\\W"]));
        }

        [Fact]
        public void RejectedUpdateRowsAreDecodedAndAcceptedWithTheirQuantitiesAsDecimals()
        {
            DataSet oDs = new DataSet();
            DataTable oRows = oDs.Tables.Add();
            foreach (string sColumn in new[] { "EWI", "WARNING", "TASK_ID", "Task Priority", "Milestone Task", "Budgeted Quantity" })
                oRows.Columns.Add(sColumn, typeof(string));
            // Row 1 carries an error, a priority of "2", a milestone of "1" and a quantity padded
            // with spaces; row 2 carries a warning and a non-numeric quantity; row 3 has empty
            // fields.
            oRows.Rows.Add("Invalid date", "", "11", "2", "1", " 12.50 ");
            oRows.Rows.Add("", "Check", "12", "0", "0", "twelve");
            oRows.Rows.Add("", "", "13", "5", "", "");
            frmBulkUpdateErrors oForm = new frmBulkUpdateErrors(ref oTools) { oDsDetails = oDs };
            string[] sShown = null;
            Dialogs.Drive<frmBulkUpdateErrors>(() => oForm.ShowDialog(), oShown =>
            {
                GridView oView = ((GridControl)oShown.Controls["grdTasks"]).MainView;
                // Only visible columns count: the expected list shows EWI captioned "Error" and
                // TASK_ID hidden.
                sShown = oView.Columns.Where(c => c.Visible).Select(c => c.Caption).ToArray();
                Click(oShown, "tplBulkUpdate", "tsbImportToWBS");
            });
            Assert.Equal(new[] { "Error", "WARNING", "Task Priority", "Milestone Task", "Budgeted Quantity" }, sShown);
            Assert.True(oForm.bImport);
            // Worked from the rows: "2" becomes HIGH, "0" becomes LOW, and "5" is left as it is.
            Assert.Equal(new[] { "HIGH", "LOW", "5" }, oRows.Rows.Cast<DataRow>().Select(r => r["Task Priority"].ToString()));
            Assert.Equal(new[] { "YES", "NO", "" }, oRows.Rows.Cast<DataRow>().Select(r => r["Milestone Task"].ToString()));
            // " 12.50 " comes back trimmed as "12.50"; "twelve" and "" both end as "".
            Assert.Equal(new[] { "12.50", "", "" }, oRows.Rows.Cast<DataRow>().Select(r => r["Budgeted Quantity"].ToString()));
            // After import, every row's EWI value is DBNull.
            Assert.True(oRows.Rows.Cast<DataRow>().All(r => r["EWI"] == DBNull.Value));
        }
    }
}
