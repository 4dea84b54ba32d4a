/*
 * Checks that the module's T-SQL, sent through the shared Tools, returns what SQL Server returns.
 * The statements cover UPDATE ... FROM with and without aliases, result column naming, a bulk copy
 * with its pre-statements, and IF, STUFF ... FOR XML PATH and TOP queries. Execute and Query both
 * assert success with the instance's error text. Each test first clears and seeds its own ids.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The module's own T-SQL, sent through the program's Tools to the SQL Server stand-in,
    /// gives SQL Server's result.
    /// </summary>
    public class SqlServerTests
    {
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Instance fields, fresh for each test and shared by Execute and Query, so a failed assert
        /// shows the latest error.
        /// </summary>
        private string sErr = string.Empty;
        private string[] sResults = null;

        private void Execute(params string[] vsSql)
        {
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Prefixes the statement with "*," as the other GetData calls here do, and returns only
        /// the first table.
        /// </summary>
        private DataTable Query(string vsSql)
        {
            DataSet oDs = null;
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr), sErr);
            return oDs.Tables[0];
        }

        private static string[] Names(DataTable voTable)
        {
            return voTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        [Fact]
        public void UpdateFromChangesTheRowsOfItsFromClauseOnly()
        {
            // Login 901's team and genealogy texts match WF_TEAM_MST and GENEALOGY only when case
            // is ignored ('team one' against 'Team One'). Login 902's row differs in its genealogy
            // text and its priority.
            Execute("DELETE FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID IN (901, 902)", "DELETE FROM WBS_DETAILS WHERE TASK_ID = 9001",
                "DELETE FROM WF_TEAM_MST WHERE WF_TEAM_ID = 901", "DELETE FROM GENEALOGY WHERE GENO_KEY = 901",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID) VALUES (9001, 901)",
                "INSERT INTO WF_TEAM_MST (WF_TEAM_ID, WF_TEAM_NAME) VALUES (901, N'Team One')",
                "INSERT INTO GENEALOGY (GENO_KEY, GENEALOGY_STRING) VALUES (901, N'Civil.Roads')",
                "INSERT INTO TEMP_UPDATE_TASKS (LOGIN_ID, TASK_ID, DOC_NO, WF_TEAM_NAME, TASK_GENO_KEY, [Task Priority]) VALUES " +
                "(901, 9001, N'', N'team one', N'CIVIL.ROADS', N'High'), (902, 9001, N'', N'team one', N'Other', N'low')");

            // WBSTools.BulkValidations.cs:1395 (the target named by its table, the FROM naming it by an alias),
            // :1336 (no alias), :1290 (the target named by the alias) and :1367-1370.
            Execute(" UPDATE TEMP_UPDATE_TASKS SET DOC_NO= null  FROM TEMP_UPDATE_TASKS T INNER JOIN WBS_DETAILS WD ON T.TASK_ID =WD.TASK_ID  WHERE (T.DOC_NO ='' or T.DOC_NO IS NULL)  AND T.LOGIN_ID=N'901'; ",
                " UPDATE TEMP_UPDATE_TASKS SET TEMP_UPDATE_TASKS.WF_TEAM_ID= WF_TEAM_MST.WF_TEAM_ID   FROM TEMP_UPDATE_TASKS INNER JOIN WF_TEAM_MST ON  WF_TEAM_MST.WF_TEAM_NAME=TEMP_UPDATE_TASKS.WF_TEAM_NAME and LOGIN_ID=N'901';",
                "UPDATE TUT SET [Genealogy Identifier] = G.GENO_KEY FROM TEMP_UPDATE_TASKS TUT JOIN GENEALOGY G ON G.GENEALOGY_STRING = TUT.TASK_GENO_KEY",
                " UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=-1 WHERE  (UPPER([Task Priority])<>'1' AND UPPER([Task Priority])<>'0' AND UPPER([Task Priority])<>'2' AND UPPER([Task Priority])<>'High' AND UPPER([Task Priority])<>'Low' AND UPPER([Task Priority])<>'Medium') AND LOGIN_ID=N'901';",
                " UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=2 WHERE  UPPER([Task Priority])='HIGH' AND LOGIN_ID=N'901';");

            // Row 901: DOC_NO '' becomes NULL, the team id is 901 and the genealogy key comes back
            // as text "901". 'High' escapes the -1 step only because UPPER('High') <> 'High' is
            // false when case is ignored, and it then becomes "2". Row 902 is untouched: every
            // update but the genealogy one filters on LOGIN_ID 901, and 'Other' matches no
            // genealogy.
            DataTable oRows = Query("SELECT LOGIN_ID, DOC_NO, WF_TEAM_ID, [Genealogy Identifier], [Task Priority] FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID IN (901, 902) ORDER BY LOGIN_ID");
            Assert.Equal(new object[] { 901, System.DBNull.Value, 901, "901", "2" }, oRows.Rows[0].ItemArray);
            Assert.Equal(new object[] { 902, "", System.DBNull.Value, System.DBNull.Value, "low" }, oRows.Rows[1].ItemArray);
        }

        [Fact]
        public void ResultColumnsAreNamedAsSqlServerNamesThem()
        {
            // WBSTools.BulkValidations.cs:1266, WBSTools.QueriesAndResources.cs:98, frmImportWizard.GetNullDataFromDBMSP.cs:214, frmImportWizard.MasterClones.cs:49.
            string[] sAll = Names(Query("SELECT *,CASE WHEN  EWI is null THEN '' ELSE EWI END AS EWI_NEW FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID=N'0' order by SLNO "));
            Assert.Contains("Task Priority", sAll);
            Assert.Equal(new[] { "LOGIN_ID", "TASK_ID" }, sAll.Take(2));
            Assert.Equal("EWI_NEW", sAll.Last());
            // The lower-case table name still finds the table because name comparison ignores case
            // here. The result must equal the SELECT * columns minus EWI_NEW.
            DataTable oColumns = Query("SELECT NAME AS COLUMN_NAME FROM SYS.COLUMNS WHERE OBJECT_ID IN (SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'temp_update_tasks') ORDER BY COLUMN_ID");
            Assert.Equal(sAll.Take(sAll.Length - 1), oColumns.Rows.Cast<DataRow>().Select(r => r["COLUMN_NAME"].ToString()));
            // An expression without an alias reaches the DataTable as Column1, the name ADO.NET
            // gives an unnamed column.
            Assert.Equal(new[] { "Column1" }, Names(Query(" select ISNULL(Max(TABLE_ID),0) from CUSTOM_CHAR_MSTR ")));
            // The quoted alias keeps its parentheses, and the second AREA_CODE column is renamed
            // area_code1, using the case it was selected in.
            Assert.Equal(new[] { "AREA_DESCRIPTION(AREA_CODE)", "AREA_CODE", "ORD_AREA_ID", "area_code1" },
                Names(Query("SELECT AREA_DESCRIPTION +'('+ AREA_CODE +')' AS 'AREA_DESCRIPTION(AREA_CODE)',AREA_CODE,ORD_AREA_ID,area_code FROM ORDER_AREA")));
        }

        [Fact]
        public void BulkCopyAndItsPreStatementsAreOneUnit()
        {
            // frmImportWizard.FetchWbsFromExcel.cs:120-139: the session's task ids replace the ones it had.
            Execute("DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE LOGIN_ID = 903", "INSERT INTO WBS_BULK_UPDATE_TASKIDS (TASK_ID, LOGIN_ID) VALUES (1, 903)");
            // TASK_ID is a double and LOGIN_ID a string in the DataTable, so each value has to be
            // converted to the target column's type.
            DataSet oDs = new DataSet();
            DataTable oIds = oDs.Tables.Add();
            oIds.Columns.Add("TASK_ID", typeof(double));
            oIds.Columns.Add("LOGIN_ID", typeof(string));
            oIds.Rows.Add(2.0, "903");
            string[] sPre = { "DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE LOGIN_ID=N'903'" };
            // The pre-statement deletes login 903's old id 1 before copying, leaving only 2.
            Assert.True(1 == oTools.BulkCopy(oDs, sPre, new string[1], "WBS_BULK_UPDATE_TASKIDS", ref sErr), sErr);
            oIds.Rows.Add(3.0, "no number");
            // "no number" cannot be converted, so the second copy returns -1. The assert below
            // shows that its pre-statement delete was undone too: 2 remains and 3 is not added.
            Assert.Equal(-1, oTools.BulkCopy(oDs, sPre, new string[1], "WBS_BULK_UPDATE_TASKIDS", ref sErr));
            Assert.Equal(new object[] { 2 }, Query("SELECT TASK_ID FROM WBS_BULK_UPDATE_TASKIDS WHERE LOGIN_ID = 903").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void ConditionsLimitsAndConcatenationsGiveSqlServersResults()
        {
            // Three tasks in WBS 904 with GENO_KEY 12, 11 and 12. With TABLE_ID 1 present,
            // MAX(TABLE_ID) is above 0, so the IF takes its SELECT branch.
            Execute("DELETE FROM CUSTOM_CHAR_MSTR WHERE CHAR_ID = 904", "DELETE FROM CUSTOM_TASK_CHAR_DETAILS WHERE OBJECT_ID = 9041",
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 904", "INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, TABLE_ID) VALUES (904, 1)",
                "INSERT INTO CUSTOM_TASK_CHAR_DETAILS (OBJECT_TYPE, OBJECT_ID, OBJECT_REV_NO) VALUES (1, 9041, 0)",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, GENO_KEY) VALUES (9041, 904, 12), (9042, 904, 11), (9043, 904, 12)");
            // frmImportWizard.BulkUpdateValidation.cs:694 with a custom property, frmImportWizard.ColumnCaptions.cs:721, frmImportWizard.BulkUpdateTaskValidations.cs:1853 (TOP).
            DataTable oIf = Query(" IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0  SELECT * FROM CUSTOM_TASK_CHAR_DETAILS WHERE  OBJECT_TYPE=1 AND  OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=904) ELSE SELECT 1");
            Assert.Equal(new object[] { 1, 9041, 0 }, oIf.Rows[0].ItemArray.Take(3));
            // DISTINCT leaves 11 and 12, and STUFF removes the leading comma from the FOR XML PATH
            // concatenation. The parts are sorted before comparing because the query has no ORDER
            // BY.
            string sIds = Query("SELECT STUFF((SELECT (',' +CONVERT(NVARCHAR, GENO_KEY)) FROM (SELECT DISTINCT GENO_KEY FROM WBS_DETAILS WHERE WBS_ID=904)as T2 FOR XML PATH('')), 1,1, '') As OBJ_TYPE_ID").Rows[0]["OBJ_TYPE_ID"].ToString();
            Assert.Equal(new[] { "11", "12" }, sIds.Split(',').OrderBy(s => s));
            // The lowest GENO_KEY, 11, belongs to task 9042, so TOP 1 with ascending order returns
            // only that task.
            DataTable oTop = Query("   SELECT TOP 1 TASK_ID FROM WBS_DETAILS WHERE WBS_ID=904 ORDER BY GENO_KEY ASC");
            Assert.Equal(new object[] { 9042 }, oTop.Rows.Cast<DataRow>().Select(r => r[0]));
        }
    }
}
