/*
 * Checks the data layer through one shared Tools object on its Native connection. GetData fills
 * one new table per "name,query" element and returns 1, or returns -1 with the error text in sErr.
 * ExecuteSQL applies a batch whole or not at all, while inside a transaction begun with
 * DBTransaction("B") a failing statement undoes only itself until "R" rolls everything back. The
 * two write checks first clear TEMPLATE_ID 911 to 913 and read the row count back through Count.
 */
using System.Data;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The rules of the program's data layer that the module's callers rely on.
    /// </summary>
    public class ToolsTests
    {
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Starts non-empty so that Assert.Equal("", sErr) proves the call itself cleared an
        /// earlier error rather than finding the field already blank.
        /// </summary>
        private string sErr = "text of an earlier error";
        private string[] sResults = null;

        /// <summary>
        /// Counts the rows with TEMPLATE_ID 911 to 913 through GetData; the read must itself return
        /// 1, so a count is never taken from a failed call.
        /// </summary>
        private int Count()
        {
            DataSet oDs = null;
            Assert.Equal(1, oTools.GetData(oTools.Native, new[] { "*, SELECT COUNT(*) AS iCOUNT FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID BETWEEN 911 AND 913" }, ref oDs, ref sErr));
            return System.Convert.ToInt32(oDs.Tables[0].Rows[0]["iCOUNT"]);
        }

        [Fact]
        public void GetDataFillsOneNewTablePerElementInOrder()
        {
            DataSet oDs = null;
            // Only the first comma splits name from query: the second query keeps its own comma,
            // the name " FIELDS" is trimmed to "FIELDS", and WHERE 1=0 still yields a table with
            // columns, including an alias that has a space in it.
            Assert.Equal(1, oTools.GetData(oTools.Native, new[] {
                "*, SELECT TEMPLATE_ID, template_name AS [Template Name] FROM EXPORT_TEMPLATE_MST WHERE 1=0",
                " FIELDS,SELECT N'it''s' AS Field_Desc, 2 AS Sl_No" }, ref oDs, ref sErr));
            Assert.Equal("", sErr);
            Assert.Equal(2, oDs.Tables.Count);
            Assert.Equal(new[] { "TEMPLATE_ID", "Template Name" }, new[] { oDs.Tables[0].Columns[0].ColumnName, oDs.Tables[0].Columns[1].ColumnName });
            Assert.Equal("FIELDS", oDs.Tables[1].TableName);
            Assert.Equal("Field_Desc", oDs.Tables[1].Columns[0].ColumnName);
            Assert.Equal("Sl_No", oDs.Tables[1].Columns[1].ColumnName);
            // The doubled quote in N'it''s' comes back as a single one.
            Assert.Equal("it's", oDs.Tables[1].Rows[0][0]);

            // A failing query returns -1 and leaves the database's message, naming the column in
            // lower case, in sErr.
            Assert.Equal(-1, oTools.GetData(oTools.Native, new[] { "*, SELECT NO_SUCH_COLUMN FROM EXPORT_TEMPLATE_MST" }, ref oDs, ref sErr));
            Assert.Contains("no_such_column", sErr);
        }

        [Fact]
        public void ExecuteSQLKeepsAllStatementsOrNone()
        {
            // Clears rows from earlier runs; its result is not checked.
            oTools.ExecuteSQL(oTools.Native, new[] { "DELETE FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID BETWEEN 911 AND 913" }, ref sResults, ref sErr);
            // The second insert repeats 911 and fails, and Count then shows that the first insert
            // was undone as well.
            Assert.Equal(-1, oTools.ExecuteSQL(oTools.Native, new[] {
                "INSERT INTO EXPORT_TEMPLATE_MST VALUES (911, N'A', 1, 1)",
                "INSERT INTO EXPORT_TEMPLATE_MST VALUES (911, N'A again', 1, 1)" }, ref sResults, ref sErr));
            Assert.NotEqual("", sErr);
            Assert.Equal(0, Count());

            // An empty element in the batch does not make it fail.
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO EXPORT_TEMPLATE_MST VALUES (911, N'A', 1, 1)", "" }, ref sResults, ref sErr));
            Assert.Equal("", sErr);
            Assert.Equal(1, Count());
        }

        [Fact]
        public void InATransactionAFailingStatementRollsBackAlone()
        {
            oTools.ExecuteSQL(oTools.Native, new[] { "DELETE FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID BETWEEN 911 AND 913" }, ref sResults, ref sErr);
            Assert.Equal(1, oTools.DBTransaction("B", ref sErr));
            oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO EXPORT_TEMPLATE_MST VALUES (912, N'B', 1, 1)" }, ref sResults, ref sErr);
            // Inside the transaction the repeated 912 fails alone: the 912 already inserted stays,
            // and 913 still goes in after it.
            Assert.Equal(-1, oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO EXPORT_TEMPLATE_MST VALUES (912, N'B', 1, 1)" }, ref sResults, ref sErr));
            oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO EXPORT_TEMPLATE_MST VALUES (913, N'C', 1, 1)" }, ref sResults, ref sErr);
            Assert.Equal(2, Count());
            // "R" rolls back both inserts, so the count drops from 2 to 0.
            Assert.Equal(1, oTools.DBTransaction("R", ref sErr));
            Assert.Equal(0, Count());
        }
    }
}
