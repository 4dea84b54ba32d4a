/*
 * Tests the shared helpers the wizard's jobs depend on: date parsing, building INSERT and UPDATE
 * statements from a DataTable, an auto-closing message box, and settings kept in an XML file. The
 * SQL test writes its statements through the static Tools, then reads the rows back to compare
 * every value. The settings test works on a new temp file that it deletes in finally.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The rules of the program's shared helpers that the wizard's jobs rest on.
    /// </summary>
    public class SharedTests
    {
        private static Tools oTools = Program.CreateTools();

        [Fact]
        public void ForceFormatReadsTheDateTextsOfTheValidationsAndRejectsTheRest()
        {
            CDateTimeFormatter oFormatter = new CDateTimeFormatter();
            DateTime dtValue = DateTime.MinValue;
            // Starts with old error text so the first assert shows that a successful parse clears
            // it.
            string sErr = "text of an earlier error";

            // The module's own export format (frmImportWizard.DateBasedData.cs:114), the user's format of
            // App.config (month first), ISO, and a date as a DataRow gives it as text
            // (frmImportWizard.DateBasedData.cs:101).
            Assert.True(oFormatter.ForceFormat("05-Jan-2026 14:45", ref dtValue, ref sErr));
            Assert.Equal(new DateTime(2026, 1, 5, 14, 45, 0), dtValue);
            Assert.Equal("", sErr);
            Assert.True(oFormatter.ForceFormat("05-Jan-2026", ref dtValue, ref sErr));
            Assert.Equal(new DateTime(2026, 1, 5), dtValue);
            // The surrounding spaces are trimmed, and the slash form is read month first to match
            // the expected value.
            Assert.True(oFormatter.ForceFormat(" 01/05/2026 10:30 ", ref dtValue, ref sErr));
            Assert.Equal(new DateTime(2026, 1, 5, 10, 30, 0), dtValue);
            Assert.True(oFormatter.ForceFormat("2026-01-05T10:30:00", ref dtValue, ref sErr));
            Assert.Equal(new DateTime(2026, 1, 5, 10, 30, 0), dtValue);
            // DateTime.ToString uses the current culture, so this checks that the machine's own
            // format round-trips to the second.
            Assert.True(oFormatter.ForceFormat(new DateTime(2026, 3, 4, 5, 6, 7).ToString(), ref dtValue, ref sErr));
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), dtValue);

            // The validations write their message only when err is set (WBSTools.BulkValidations.cs:524).
            foreach (string sNoDate in new[] { "", "not a date", "13/45/2026" })
            {
                // Cleared each round to prove that every failure writes a message. dtValue must
                // still hold the last good value, so a failed parse never overwrites it.
                // "13/45/2026" fails month first (month 13) and day first (month 45) alike.
                sErr = string.Empty;
                Assert.False(oFormatter.ForceFormat(sNoDate, ref dtValue, ref sErr));
                Assert.NotEqual("", sErr);
                Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), dtValue);
            }
        }

        [Fact]
        public void MakeSqlStatementsWriteTheRowsThroughTools()
        {
            string sErr = string.Empty;
            string[] sResults = null;
            // Seeds the o'neil row at revision 1 so the U row below has something to update. The
            // doubled quote is T-SQL's escape for a single apostrophe.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID BETWEEN 9601 AND 9602",
                "INSERT INTO WBS_TASK_RESOURCE_DUR (TASK_ID, TASK_REVNO, LOGIN_NAME, DURATION, GROUP_CODE) VALUES (9601, 1, N'o''neil', 0, 3)" }, ref sResults, ref sErr), sErr);

            // The resource rows of frmImportWizard.UpdateBulkImportFinalize.cs:351-389: USER_NAME is no column of the
            // table and is skipped; ROW_STATUS says which rows to add (A) or update (U).
            DataTable oRows = new DataTable();
            oRows.Columns.Add("TASK_ID", typeof(int));
            oRows.Columns.Add("TASK_REVNO", typeof(int));
            oRows.Columns.Add("LOGIN_NAME", typeof(string));
            oRows.Columns.Add("USER_NAME", typeof(string));
            oRows.Columns.Add("DURATION", typeof(decimal));
            oRows.Columns.Add("LAST_EDITED_BY", typeof(string));
            oRows.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
            oRows.Columns.Add("ROW_STATUS", typeof(string));
            oRows.Columns.Add("GROUP_CODE", typeof(int));
            DateTime dtEdited = new DateTime(2026, 1, 5, 10, 30, 15);
            // The first row is a plain add. The second adds quotes in LOGIN_NAME and
            // LAST_EDITED_BY plus DBNull in LAST_EDITED_ON and GROUP_CODE. The third updates the
            // seeded row. The fourth has status O, produces no statement, and so task 9602 never
            // reaches the table.
            oRows.Rows.Add(9601, 1, "ann", "Ann", 2.5m, "admin", dtEdited, "A", 7);
            oRows.Rows.Add(9601, 1, "bob's", "Bob", 0m, "x'); DROP TABLE WBS_DETAILS; --", DBNull.Value, "A", DBNull.Value);
            oRows.Rows.Add(9601, 2, "o'neil", "O'Neil", 4.25m, "admin", dtEdited, "U", 9);
            oRows.Rows.Add(9602, 1, "carl", "Carl", 1m, "admin", dtEdited, "O", 1);

            // The caller's array has more slots than statements (frmImportWizard.UpdateBulkImportFinalize.cs:401-407).
            string[] sSql = new string[10];
            int iCount = -1;
            // The keys TASK_ID and LOGIN_NAME go in with matching arrays of type names and of
            // empty strings, one entry per key, followed by the columns to skip.
            Assert.True(1 == SqlTools.MakeSql(oRows, "WBS_TASK_RESOURCE_DUR", ref sSql, ref iCount, new[] { "TASK_ID", "LOGIN_NAME" },
                new[] { "System.Int32", "System.String" }, new[] { "", "" }, new[] { "USER_NAME" }, ref sErr), sErr);
            // iCount is 3, one statement per A or U row. The other seven slots stay null, so only
            // the first iCount entries are sent.
            Assert.Equal(3, iCount);
            Assert.Equal(10, sSql.Length);
            Assert.All(sSql.Skip(iCount), s => Assert.Null(s));
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, sSql.Take(iCount).ToArray(), ref sResults, ref sErr), sErr);

            DataSet oDs = null;
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*,SELECT TASK_ID, TASK_REVNO, LOGIN_NAME, DURATION, GROUP_CODE, LAST_EDITED_BY, LAST_EDITED_ON " +
                "FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID BETWEEN 9601 AND 9602 ORDER BY LOGIN_NAME" }, ref oDs, ref sErr), sErr);
            // ORDER BY LOGIN_NAME puts the rows in the asserts' order. The updated row now has
            // TASK_REVNO 2, DURATION 4.25 and GROUP_CODE 9 instead of the seeded 1, 0 and 3, and
            // the quoted texts come back exactly as they were in the DataTable.
            DataRow[] oStored = oDs.Tables[0].Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "ann", "bob's", "o'neil" }, oStored.Select(r => r["LOGIN_NAME"].ToString()));
            Assert.Equal(2.5m, Convert.ToDecimal(oStored[0]["DURATION"]));
            Assert.Equal(7, Convert.ToInt32(oStored[0]["GROUP_CODE"]));
            Assert.Equal(dtEdited, Convert.ToDateTime(oStored[0]["LAST_EDITED_ON"]));
            Assert.Equal("x'); DROP TABLE WBS_DETAILS; --", oStored[1]["LAST_EDITED_BY"]);
            Assert.Equal(DBNull.Value, oStored[1]["GROUP_CODE"]);
            Assert.Equal(DBNull.Value, oStored[1]["LAST_EDITED_ON"]);
            Assert.Equal(new object[] { 2, 4.25m, 9 }, new object[] { Convert.ToInt32(oStored[2]["TASK_REVNO"]), Convert.ToDecimal(oStored[2]["DURATION"]), Convert.ToInt32(oStored[2]["GROUP_CODE"]) });
        }

        [Fact]
        public void AutoClosingMessageBoxClosesByItselfUnlessTheUserCancels()
        {
            // The constructor returns only once the box has closed. With a 300 ms timeout at least
            // 250 ms must pass, and closing by timeout sets iBatchstatus to 1.
            Stopwatch oWatch = Stopwatch.StartNew();
            AutoClosingMessageBox oBox = new AutoClosingMessageBox("1/2 tasks has been processed.", "Import", 300);
            Assert.Equal(1, oBox.iBatchstatus);
            Assert.InRange(oWatch.ElapsedMilliseconds, 250, 10000);

            // frmImportWizard.ProcessImportResult.cs:764 stops the batches on -1.
            Dialogs.Drive<AutoClosingMessageBox>(() => oBox = new AutoClosingMessageBox("1/2 tasks has been processed.", "Import", 60000),
                oShown => ((Button)oShown.Controls["btnCancel"]).PerformClick());
            Assert.Equal(-1, oBox.iBatchstatus);
        }

        [Fact]
        public void ManagerWritesASettingAndReadsItBack()
        {
            // A new GUID-named path, so runs never share settings. The file does not exist yet,
            // which makes the first read fail.
            string sFile = Path.Combine(Path.GetTempPath(), "SharedTests-" + Guid.NewGuid().ToString("N") + ".xml");
            string sErr = string.Empty;
            string sValue = "caller's value";
            try
            {
                // frmImportWizard.PageChanged.cs:317: a failed read leaves the caller's value.
                Assert.Equal(-1, Manager.ReadData("WBS_TEMPLATE", "LAST_CACHED_PATH", ref sValue, sFile, ref sErr));
                Assert.Equal("caller's value", sValue);
                Assert.NotEqual("", sErr);

                // Writing the same key twice keeps only the latest value, and another key in the
                // same section does not disturb it. The value's <, & and quotes come back
                // unchanged.
                Assert.Equal(1, Manager.WriteData("WBS_TEMPLATE", "LAST_CACHED_PATH", @"C:\Out\old.xlsx", sFile, ref sErr));
                Assert.Equal(1, Manager.WriteData("WBS_TEMPLATE", "OTHER", "x", sFile, ref sErr));
                Assert.Equal(1, Manager.WriteData("WBS_TEMPLATE", "LAST_CACHED_PATH", @"D:\New <1> & 'two'.xlsx", sFile, ref sErr));
                Assert.Equal(1, Manager.ReadData("WBS_TEMPLATE", "LAST_CACHED_PATH", ref sValue, sFile, ref sErr));
                Assert.Equal(@"D:\New <1> & 'two'.xlsx", sValue);
                Assert.Equal("", sErr);

                // A section that was never written returns -1 and, again, leaves sValue as it was.
                Assert.Equal(-1, Manager.ReadData("OTHER_SECTION", "LAST_CACHED_PATH", ref sValue, sFile, ref sErr));
                Assert.Equal(@"D:\New <1> & 'two'.xlsx", sValue);
            }
            finally
            {
                File.Delete(sFile);
            }
        }
    }
}
