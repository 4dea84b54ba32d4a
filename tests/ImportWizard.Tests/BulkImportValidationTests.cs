/*
 * The tests run against a live database through oTools.ExecuteSQL. The constructor deletes and
 * reseeds the rows with ids 11000 to 11999 before each test. SheetRows builds the wizard's task
 * table, and Validate runs WBSTools.BulkImportValidations on a copy, then projects the result to
 * the checked columns keyed by SL_NO. The last test instead opens frmExcelTaskEdit through
 * Dialogs.Drive, edits the grid and presses toolbar buttons, then reads the form's results. sErr
 * and sResults are shared by ref between the calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The Excel bulk import's server-side check of the sheet's rows (WBSTools.BulkImportValidations,
    /// as ValidateTasks calls it, frmImportWizard.ResultPagesAndTaskValidation.cs:905-917) and the review of its errors
    /// (frmExcelTaskEdit, as frmImportWizard.UpdateMastersAndErrorLinks.cs:374-395 opens it). Rows of ids 11000-11999.
    /// </summary>
    public class BulkImportValidationTests
    {
        /// <summary>
        /// One Tools instance from Program.CreateTools is shared by all tests. It is passed by ref
        /// into WBSTools and the form.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        private string sErr = string.Empty;
        private string[] sResults = null;

        /// <summary>
        /// The columns ValidateTasks reads from the checked rows.
        /// </summary>
        private static readonly string[] sCheckedColumns = { "TASK_STATUS", "SL_NO", "PARENT_TASK_SLNO", "IS_ERROR", "IS_WARNING", "GENO_KEY", "DOC_GENO_KEY",
            "PART_GENO_KEY", "WF_TEAM_ID", "WF_TEAM_NAME", "DOC_WF_TEAM_ID", "DOC_WF_TEAM_NAME", "STRUCTURE_ID", "AREACODE_ID", "RULE_SET_ID", "CLIENT_DOC_NO",
            "VENDOR_DOC_NO", "IS_DOCUMENTTASK", "DOCUMENT_GENEALOGY", "CUST_WEIGHTAGE", "CONTRIBUTION_TO_PROJECT", "UOM", "CONTRIBUTION_TOWARDS",
            "PROGRESS_VALUE_TYPE", "APR_REQ_CODE", "TASK_STATUS_INTERNAL" };

        private void Execute(params string[] vsSql)
        {
            // All statements go in one call. When it does not return 1, the assertion shows sErr.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Project 11000 with its WBS 11000: task, document and part genealogies, a plain team and
        /// a team with a client comment stage, a system, an area (and another project's), a rule
        /// set, and a task whose vendor document number is V-11.
        /// </summary>
        public BulkImportValidationTests()
        {
            // The deletes come first, so a run after an earlier failure starts from the same rows.
            // From the assertions, 11001, 11002 and 11003 resolve as task, document and part
            // genealogy. Team 11002 has a STAGE_TYPE 2 client comment stage. Area B11 belongs to
            // project 11999. Task 11001 holds vendor number V-11.
            Execute("DELETE FROM GENEALOGY WHERE GENO_KEY BETWEEN 11000 AND 11999", "DELETE FROM WF_TEAM_MST WHERE WF_TEAM_ID BETWEEN 11000 AND 11999",
                "DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID BETWEEN 11000 AND 11999", "DELETE FROM ORDER_MASTER WHERE ORDER_ID BETWEEN 11000 AND 11999",
                "DELETE FROM WBS_HEADER WHERE WBS_ID BETWEEN 11000 AND 11999", "DELETE FROM WBS_DETAILS WHERE TASK_ID BETWEEN 11000 AND 11999",
                "DELETE FROM ORDER_SYSTEM WHERE ORD_SYS_ID BETWEEN 11000 AND 11999", "DELETE FROM ORDER_AREA WHERE ORD_AREA_ID BETWEEN 11000 AND 11999",
                "DELETE FROM ORDER_RULE_SET_MSTR WHERE RULE_SET_ID BETWEEN 11000 AND 11999",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO) VALUES (11000, N'P-11000'), (11999, N'P-11999')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (11000, 11000, N'WBS 11000')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, TASK_NAME, VENDOR_DOC_NO) VALUES (11001, 11000, N'Existing', N'V-11')",
                "INSERT INTO GENEALOGY (GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (11001, 1, 1, N'Civil11.Roads'), (11002, 0, 1, N'Drawings11.Layout'), (11003, 2, 1, N'Pumps11')",
                "INSERT INTO WF_TEAM_MST (WF_TEAM_ID, WF_TEAM_NAME, STATUS) VALUES (11001, N'Road Team 11', 1), (11002, N'Client Team 11', 1)",
                "INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_NAME, STAGE_TYPE) VALUES (11001, N'Check', 1), (11002, N'Client Comment', 2)",
                "INSERT INTO ORDER_SYSTEM (ORD_SYS_ID, ORDER_ID, SYSTEM_CODE) VALUES (11001, 11000, N'SYS11')",
                "INSERT INTO ORDER_AREA (ORD_AREA_ID, ORDER_ID, AREA_CODE, AREA_DESCRIPTION) VALUES (11001, 11000, N'A11', N'Area 11'), (11002, 11999, N'B11', N'Area B')",
                "INSERT INTO ORDER_RULE_SET_MSTR (RULE_SET_ID, ORDER_ID, RULE_SET_NAME) VALUES (11001, 11000, N'RS11')");
        }

        /// <summary>
        /// WRENCH_EXCEL_TASK as FillTaskList builds it (frmImportWizard.TaskListAndDocumentChecks.cs:565-625): the
        /// wizard's own columns, then the sheet's fields with "\W", under the sheet's captions.
        /// </summary>
        private static DataSet SheetRows(params string[][] vsRows)
        {
            DataSet oDs = new DataSet();
            DataTable oTasks = oDs.Tables.Add("WRENCH_EXCEL_TASK");
            oTasks.Columns.Add("SL_NO", typeof(int)).Caption = "Sl.No";
            oTasks.Columns.Add("IS_ERROR", typeof(string)).Caption = "Error";
            oTasks.Columns.Add("IS_WARNING", typeof(string)).Caption = "Warning";
            oTasks.Columns.Add("PARENT_TASK_SLNO", typeof(int));
            // These id columns start empty. The check is expected to fill them from the sheet
            // texts or leave them DBNull.
            foreach (string sId in new[] { "GENO_KEY", "WF_TEAM_ID", "DOC_WF_TEAM_ID", "STRUCTURE_ID", "DOC_GENO_KEY", "AREACODE_ID", "PART_GENO_KEY", "RULE_SET_ID", "CONTRIBUTION_TOWARDS", "PROGRESS_VALUE_TYPE" })
                oTasks.Columns.Add(sId, typeof(int));
            oTasks.Columns.Add("TASK_STATUS_INTERNAL", typeof(string));
            oTasks.Columns.Add("UOM", typeof(string));
            string[][] sFields = { new[] { "TASK_SL_NO", "Sl. No:*" }, new[] { "TASK_GENEALOGY", "Task Genealogy:*" }, new[] { "TASK_NAME", "Task Name:*" },
                new[] { "TASK_STATUS", "Task Status" }, new[] { "IS_DOCUMENTTASK", "Document Task" }, new[] { "DOCUMENT_GENEALOGY", "Document Genealogy" },
                new[] { "PART_GENEALOGY", "Part Genealogy" }, new[] { "WF_TEAM_NAME", "Task Workflow Team" }, new[] { "PART_GROUP_CODE", "System Code" },
                new[] { "AREA_CODE", "Area Code" }, new[] { "RULE_SET_NAME", "Rule Set Name" }, new[] { "APR_REQ_CODE", "Approval Requirement Code" },
                new[] { "CLIENT_DOC_NO", "Client Document Number" }, new[] { "VENDOR_DOC_NO", "Vendor Document Number" }, new[] { "UOM_STRING", "Task UOM" },
                new[] { "PROGRESS_VALUE_TYPE_STRING", "Progress Captured As" }, new[] { "DOC_WF_TEAM_NAME", "Document workflow Team" } };
            foreach (string[] sField in sFields)
                oTasks.Columns.Add(sField[0] + "\\W", typeof(string)).Caption = sField[1];
            oTasks.Columns.Add("CUST_WEIGHTAGE\\W", typeof(decimal)).Caption = "Customer Weightage Factor";
            oTasks.Columns.Add("CONTRIBUTION_TO_PROJECT\\W", typeof(decimal)).Caption = "Progress Contribution to Project";
            int iSlNo = 0;
            foreach (string[] sRow in vsRows)
            {
                DataRow oRow = oTasks.NewRow();
                // Rows are numbered 1, 2, 3… in order, and each gets matching TASK_SL_NO text and
                // the name "Task n".
                oRow["SL_NO"] = ++iSlNo;
                oRow["TASK_SL_NO\\W"] = iSlNo.ToString();
                oRow["TASK_NAME\\W"] = "Task " + iSlNo;
                // Each row gives "FIELD=value" pairs.
                foreach (string sPair in sRow)
                    oRow[sPair.Substring(0, sPair.IndexOf('='))] = sPair.Substring(sPair.IndexOf('=') + 1);
                oTasks.Rows.Add(oRow);
            }
            // The key on SL_NO lets tests find rows with Rows.Find(n).
            oTasks.PrimaryKey = new[] { oTasks.Columns["SL_NO"] };
            oDs.Tables.Add("WRENCH_EXCEL_DOCS").Columns.Add("SL_NO", typeof(int));
            // All rows start in the Unchanged state.
            oDs.AcceptChanges();
            return oDs;
        }

        /// <summary>
        /// Checks a copy of the sheet's rows as ValidateTasks does; the rows come back keyed by
        /// SL_NO.
        /// </summary>
        private DataTable Validate(DataSet voSheet)
        {
            WBSTools oWBSTools = new WBSTools(ref oTools);
            DataSet oDsRows = new DataSet();
            // Copy leaves the sheet DataSet untouched, so the same rows could be checked again.
            oDsRows.Tables.Add(voSheet.Tables["WRENCH_EXCEL_TASK"].Copy());
            oWBSTools.sLogid = oTools.sLogin_ID;
            // 11000 matches both the seeded project and its WBS. A result above 0 means the check
            // ran, whatever the row errors.
            Assert.True(oWBSTools.BulkImportValidations(ref oDsRows, ref sErr, 11000, 11000) > 0, sErr);
            // ToTable(true, …) also drops duplicate rows. The key set on the next line would throw
            // if two remaining rows shared an SL_NO.
            DataTable oChecked = new DataView(oDsRows.Tables[0]).ToTable(true, sCheckedColumns);
            oChecked.PrimaryKey = new[] { oChecked.Columns["SL_NO"] };
            return oChecked;
        }

        [Fact]
        public void SheetTextsResolveToTheProjectsIdsAndUnknownOnesAreRowErrors()
        {
            DataTable oRows = Validate(SheetRows(
                new[] { "TASK_GENEALOGY\\W= civil11.roads ", "WF_TEAM_NAME\\W=Road Team 11", "PART_GROUP_CODE\\W=SYS11", "AREA_CODE\\W=A11", "RULE_SET_NAME\\W=RS11",
                        "APR_REQ_CODE\\W=ZZ11", "UOM_STRING\\W=Metre", "PROGRESS_VALUE_TYPE_STRING\\W=Quantity" },
                // An error found on the client stays; the GENO_KEY of an earlier run does not.
                new[] { "IS_ERROR=Invalid Task Sl.No;", "GENO_KEY=11001", "TASK_GENEALOGY\\W=Civil11.Bridges", "TASK_STATUS\\W=Done", "WF_TEAM_NAME\\W=Client Team 11",
                        "PART_GROUP_CODE\\W=SYS99", "AREA_CODE\\W=B11", "RULE_SET_NAME\\W=RS99", "CUST_WEIGHTAGE\\W=0" },
                new[] { "TASK_GENEALOGY\\W=Civil11.Roads", "TASK_STATUS\\W=Work In Progress", "IS_DOCUMENTTASK\\W=Yes", "WF_TEAM_NAME\\W=Client Team 11",
                        "DOCUMENT_GENEALOGY\\W=Drawings11.Layout", "PART_GENEALOGY\\W=Pumps11", "DOC_WF_TEAM_NAME\\W=Road Team 11", "APR_REQ_CODE\\W=ZZ11" }));

            DataRow oFirst = oRows.Rows.Find(1), oSecond = oRows.Rows.Find(2), oThird = oRows.Rows.Find(3);
            // Row 1 shows the defaults: an empty status becomes UNSCHEDULED with internal code CR,
            // weightage becomes 1, Quantity maps to 2, and ZZ11 raises no error on this
            // non-document row.
            Assert.Equal(new object[] { 11001, 11001, 11001, 11001, 11001, "UNSCHEDULED", "CR", 1m, "Metre", 2, DBNull.Value },
                new[] { "GENO_KEY", "WF_TEAM_ID", "STRUCTURE_ID", "AREACODE_ID", "RULE_SET_ID", "TASK_STATUS", "TASK_STATUS_INTERNAL", "CUST_WEIGHTAGE", "UOM", "PROGRESS_VALUE_TYPE", "IS_ERROR" }
                    .Select(c => oFirst[c]));
            // Each error ends with ';'. They are appended after the one already present, in the
            // order the checks run. A weightage of 0 fails the 1 to 99999 range.
            Assert.Equal("Invalid Task Sl.No;Task status not specified/invalid;Invalid Task Genealogy;" +
                "Invalid work flow team name or workflows with Client Comment stage is assigned to non document task;Invalid System Code;Invalid Area Code;" +
                "Invalid Rule Set name;Customer Weightage factor must be between 1 - 99999;", oSecond["IS_ERROR"]);
            // Every id is cleared, including the GENO_KEY 11001 the row came with.
            Assert.True(new[] { "GENO_KEY", "WF_TEAM_ID", "STRUCTURE_ID", "AREACODE_ID", "RULE_SET_ID" }.All(c => oSecond[c] == DBNull.Value));
            // A document task may take a team with a client comment stage.
            Assert.Equal(new object[] { 11001, 11002, 11002, 11003, 11001, "WI", "Invalid Approval Requirement Code;" },
                new[] { "GENO_KEY", "WF_TEAM_ID", "DOC_GENO_KEY", "PART_GENO_KEY", "DOC_WF_TEAM_ID", "TASK_STATUS_INTERNAL", "IS_ERROR" }.Select(c => oThird[c]));
        }

        [Fact]
        public void DocumentNumbersUsedTwiceAreWarnings()
        {
            DataTable oRows = Validate(SheetRows(
                new[] { "TASK_GENEALOGY\\W=Civil11.Roads", "CLIENT_DOC_NO\\W=C-11" },
                new[] { "TASK_GENEALOGY\\W=Civil11.Roads", "CLIENT_DOC_NO\\W=C-11", "VENDOR_DOC_NO\\W=V-11" },
                new[] { "TASK_GENEALOGY\\W=Civil11.Roads", "CLIENT_DOC_NO\\W=C-12", "VENDOR_DOC_NO\\W=V-12" }));

            // C-11 appears twice, so both rows get the warning. V-11 matches seeded task 11001.
            // Row 3 gets none.
            Assert.Equal(new object[] { "Client Document Number is duplicated within the import values (in excel);",
                "Client Document Number is duplicated within the import values (in excel);Vendor Document Number is duplicated with the exisitng task in WBS;",
                DBNull.Value }, oRows.Rows.Cast<DataRow>().OrderBy(r => r["SL_NO"]).Select(r => r["IS_WARNING"]));
            // Warnings alone never set IS_ERROR.
            Assert.True(oRows.Rows.Cast<DataRow>().All(r => r["IS_ERROR"] == DBNull.Value));
        }

        private static void Click(Form voForm, string vsButton)
        {
            ((ToolStrip)voForm.Controls["tplExcelTaskEdit"]).Items[vsButton].PerformClick();
        }

        /// <summary>
        /// The user selects the cell of a row's column and types a new value into it.
        /// </summary>
        private static void TypeInto(Form voForm, int viRow, string vsColumn, string vsText)
        {
            // The grid's first child control is used as the cell grid.
            GridControl oGrid = (GridControl)((SplitContainer)voForm.Controls["scTasksDocs"]).Panel1.Controls["grdTasks"];
            DataGridView oCells = (DataGridView)oGrid.Controls[0];
            oCells.CurrentCell = oCells.Rows[viRow].Cells[vsColumn];
            // Editing must start. The text then goes into the editing control, and no end of edit
            // is called here.
            Assert.True(oCells.BeginEdit(false));
            oCells.EditingControl.Text = vsText;
        }

        [Fact]
        public void ReviewedRowsComeBackEditedOnlyWhenTheImportIsRestarted()
        {
            DataSet oDsWrenchVsExcel = SheetRows(new[] { "IS_ERROR=Invalid Task Genealogy;", "TASK_GENEALOGY\\W=Civil11.Bridges" },
                new[] { "IS_ERROR=Invalid Task Genealogy;", "TASK_GENEALOGY\\W=Civil11.Tunnels" }, new[] { "TASK_GENEALOGY\\W=Civil11.Roads" });
            DataTable oDocs = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"];
            // The docs table gets parent links to tasks 2 and 3, both under document SL_NO 1,
            // since it has no key.
            oDocs.Columns.Add("PARENT_TASK_SLNO", typeof(int));
            oDocs.Rows.Add(1, 2);
            oDocs.Rows.Add(1, 3);
            // As the wizard shows the area (frmImportWizard.UpdateMastersAndErrorLinks.cs:344-369).
            DataTable oTasks = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
            // Renaming the column to the combined description-and-code form makes the sheet look
            // as it does when the wizard shows areas.
            oTasks.Columns["AREA_CODE\\W"].ColumnName = "AREA_DESCRIPTION(AREA_CODE)\\W";
            oTasks.Columns["AREA_DESCRIPTION(AREA_CODE)\\W"].Caption = "Area Description(Area Code)";
            // Row 1 holds a seeded area and row 3 an unknown one. After restart, only the known
            // one is expected to become its code, A11.
            oTasks.Rows.Find(1)["AREA_DESCRIPTION(AREA_CODE)\\W"] = "Area 11(A11)";
            oTasks.Rows.Find(3)["AREA_DESCRIPTION(AREA_CODE)\\W"] = "Nowhere(X)";
            oDsWrenchVsExcel.AcceptChanges();

            // Closed: the wizard's rows stay as they were.
            frmExcelTaskEdit oClosed = new frmExcelTaskEdit(ref oTools, oDsWrenchVsExcel, 11000, false);
            // The form is edited and then closed, so iRestartImport stays 0 and row 1 keeps
            // Civil11.Bridges.
            Dialogs.Drive<frmExcelTaskEdit>(() => oClosed.ShowDialog(), oShown =>
            {
                TypeInto(oShown, 0, "TASK_GENEALOGY\\W", "Civil11.Roads");
                Click(oShown, "tsbClose");
            });
            Assert.Equal(0, oClosed.iRestartImport);
            Assert.Equal("Civil11.Bridges", oTasks.Rows.Find(1)["TASK_GENEALOGY\\W"]);

            // Restarted: the first task corrected, the second one dropped with its document.
            frmExcelTaskEdit oForm = new frmExcelTaskEdit(ref oTools, oDsWrenchVsExcel, 11000, false);
            string[] sShown = null;
            bool bDocsShown = false;
            Dialogs.Drive<frmExcelTaskEdit>(() => oForm.ShowDialog(), oShown =>
            {
                SplitContainer oSplit = (SplitContainer)oShown.Controls["scTasksDocs"];
                // The documents panel is expected to be visible, since the docs table has rows.
                bDocsShown = !oSplit.Panel2Collapsed;
                GridView oView = ((GridControl)oSplit.Panel1.Controls["grdTasks"]).MainView;
                // The first four visible captions show Error leading the sheet's fields, with
                // Warning and Sl.No not among them.
                sShown = oView.Columns.Where(c => c.Visible).Select(c => c.Caption).Take(4).ToArray();
                DataGridView oCells = (DataGridView)((GridControl)oSplit.Panel1.Controls["grdTasks"]).Controls[0];
                oCells.ClearSelection();
                // Grid row index 1 is task 2. Deleting it is expected to drop its document too,
                // leaving only the document with parent 3.
                oCells.Rows[1].Selected = true;
                Click(oShown, "tsbDeleteTask");
                TypeInto(oShown, 0, "TASK_GENEALOGY\\W", "Civil11.Roads");
                Click(oShown, "tsbImportToWBS");
            });
            Assert.True(bDocsShown);
            Assert.Equal(new[] { "Error", "Sl. No:*", "Task Genealogy:*", "Task Name:*" }, sShown);
            Assert.Equal(1, oForm.iRestartImport);
            DataTable oEdited = oForm.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
            // The area column comes back under its original name: A11 for the known area, and
            // "Nowhere(X)" unchanged for the unknown one.
            Assert.Equal(new[] { "1:Civil11.Roads:A11", "3:Civil11.Roads:Nowhere(X)" },
                oEdited.Rows.Cast<DataRow>().Select(r => r["SL_NO"] + ":" + r["TASK_GENEALOGY\\W"] + ":" + r["AREA_CODE\\W"]));
            Assert.Equal(new object[] { 3 }, oForm.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Rows.Cast<DataRow>().Select(r => r["PARENT_TASK_SLNO"]));
        }
    }
}
