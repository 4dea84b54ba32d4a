/*
 * Checks two ways of reading a task workbook from the Data folder beside the test binaries:
 * FetchFromExcel over OLE DB, and FetchFromExcelUsingSpreadSheetGear. On the OLE DB side,
 * FillExcelColumn turns the fetched table into caption-to-position links, and
 * LinkExcelColumnsWithWrenchFields copies those links onto field rows by name. The linking test
 * must call these in that order, since each step takes the previous step's output.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// Reading a workbook as the task linking form does (through the Excel OLE DB providers) and
    /// as the genealogy import does (through SpreadsheetGear). The workbooks hold the sheet Tasks
    /// (Task Identifier, Genealogy Identifier, Task Name, a column without caption, Start) and a
    /// lookup sheet WrenchLovCodes.
    /// </summary>
    public class WbsExportTests
    {
        /// <summary>
        /// Built once for all tests. WbsExport takes it by ref, so it must be a plain static field;
        /// a readonly static field cannot be passed by ref here.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        private static readonly string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// xUnit creates a new test-class instance for each test, so each test gets its own
        /// WbsExport and its own error string.
        /// </summary>
        private WbsExport oExport = new WbsExport(ref oTools);
        private string sErr = string.Empty;

        private static string[] Names(DataTable voTable)
        {
            return voTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        [Fact]
        public void FetchFromExcelReadsTheFirstSheetAndLinksItsCaptionsToFields()
        {
            DataSet oDs = new DataSet();
            string[] sSheets = null;
            Assert.Equal(1, oExport.FetchFromExcel(Path.Combine(sData, "Tasks.xlsx"), 0, ref oDs, ref sSheets, ref sErr));
            Assert.Equal(new[] { "Tasks$" }, sSheets);
            DataTable oTasks = oDs.Tables[0];
            // The captionless fourth column arrives under the provider's positional name F4. The
            // captions in the header row name the other columns.
            Assert.Equal(new[] { "Task Identifier", "Genealogy Identifier", "Task Name", "F4", "Start" }, Names(oTasks));
            Assert.Equal(new object[] { "Excavation", "Unnamed", "Backfill" }, oTasks.Rows.Cast<DataRow>().Select(r => r["Task Name"]));
            Assert.Equal(new DateTime(2026, 2, 1), oTasks.Rows[2]["Start"]);

            DataSet oColumns = null;
            oExport.FillExcelColumn(ref oColumns, oDs);
            // LINK is the 1-based sheet column. F4 gets no row, yet Start keeps its position 5
            // rather than 4.
            Assert.Equal(new[] { "Task Identifier:1", "Genealogy Identifier:2", "Task Name:3", "Start:5" },
                oColumns.Tables[0].Rows.Cast<DataRow>().Select(r => r["FIELD"] + ":" + r["LINK"]));
            // FillExcelColumn is expected to remove the uncaptioned column from the fetched table
            // itself, not only leave it out of the links.
            Assert.DoesNotContain("F4", Names(oTasks));

            DataSet oFields = new DataSet();
            DataTable oFieldTable = oFields.Tables.Add();
            oFieldTable.Columns.Add("FIELD", typeof(string));
            oFieldTable.Columns.Add("LINK", typeof(int));
            // LINK starts as DBNull. Remarks has no matching caption, so it must still be DBNull
            // after linking.
            foreach (string sField in new[] { "Task Name", "Start", "Remarks" }) oFieldTable.Rows.Add(sField, DBNull.Value);
            Assert.Equal(1, oExport.LinkExcelColumnsWithWrenchFields(ref oFields, oColumns, ref sErr));
            Assert.Equal(new object[] { 3, 5, DBNull.Value }, oFieldTable.Rows.Cast<DataRow>().Select(r => r["LINK"]));
        }

        [Fact]
        public void TheOlderProviderReadsXlsWithoutCaptionsAndARowLimitReadsItsRange()
        {
            DataSet oDs = new DataSet();
            string[] sSheets = null;
            Assert.Equal(1, oExport.FetchFromExcel(Path.Combine(sData, "Tasks.xls"), 0, ref oDs, ref sSheets, ref sErr));
            // No captions are taken from the .xls file, so the columns are F1 to F5 and the
            // caption row comes back as data row 0.
            Assert.Equal(new[] { "F1", "F2", "F3", "F4", "F5" }, Names(oDs.Tables[0]));
            Assert.Equal("Task Name", oDs.Tables[0].Rows[0]["F3"]);

            // The same oDs is passed again, and Tables[0] is expected to hold this new read: 250
            // columns wide, with only the first data row.
            Assert.Equal(1, oExport.FetchFromExcel(Path.Combine(sData, "Tasks.xlsx"), 1, ref oDs, ref sSheets, ref sErr));
            Assert.Equal(250, oDs.Tables[0].Columns.Count);
            Assert.Equal("Excavation", oDs.Tables[0].Rows.Cast<DataRow>().Single()["Task Name"]);

            Assert.Equal(-1, oExport.FetchFromExcel(Path.Combine(sData, "Missing.xlsx"), 0, ref oDs, ref sSheets, ref sErr));
            Assert.Contains("Missing.xlsx", sErr);
        }

        [Fact]
        public void SpreadsheetGearReadsTheIdentifiedRowsAsShownText()
        {
            foreach (string sFile in new[] { "Tasks.xlsx", "Tasks.xls" })
            {
                DataSet oDs = new DataSet();
                string[] sSheets = null;
                Assert.Equal(1, oExport.FetchFromExcelUsingSpreadSheetGear(Path.Combine(sData, sFile), 0, ref oDs, ref sSheets, ref sErr));
                DataTable oTasks = oDs.Tables[0];
                // Only two rows come back, where the OLE DB read gave three. Identifiers are
                // compared as text.
                Assert.Equal(new[] { "101", "102" }, oTasks.Rows.Cast<DataRow>().Select(r => r["Task Identifier"].ToString()));
                // Start is the cell's displayed text, not the DateTime that the OLE DB read
                // returns.
                Assert.Equal(new[] { "05-Jan-2026", "01-Feb-2026" }, oTasks.Rows.Cast<DataRow>().Select(r => r["Start"].ToString()));
                Assert.Equal(DBNull.Value, oTasks.Rows[0][3]);
            }
        }
    }
}
