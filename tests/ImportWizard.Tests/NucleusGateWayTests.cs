/*
 * Runs the gateway's bulk task operations against the database. GetTaskList plus hand-added rows
 * form an import request that BulkImport writes. ManageTask with BulkUpdate changes single named
 * tasks, and BulkUpdate writes full task rows and replaces links. Because xUnit creates a new
 * instance for each test, the constructor reseeds everything before each one: it deletes rows
 * keyed 7000-7999 and inserts project 7001, two WBSs, two genealogies, three tasks and one link.
 * Results are read back from the _PROCESS_STATUS_ and _NUCLEUS_ERROR_MESSAGE_ columns of
 * INPUT_MAIN and from the tables themselves.
 */
using System;
using System.Data;
using System.Linq;
using Nucleus_GateWay;
using Shared;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The gateway's bulk import and update of tasks, through requests shaped as the wizard
    /// shapes them: UpdateBulkImportBasedOnNucleus (frmImportWizard.UpdateBulkImport.cs), BulkUpdateTaskToNucleus
    /// (frmImportWizard.BulkUpdateTaskToNucleus.cs) and ModifyWBS_BulkCopyforNucleus (frmImportWizard.ModifyWbsBulkCopy.cs). Project
    /// 7001 has WBS 7001 (root task 7001) for imports and WBS 7002 (tasks 7011-7013) for updates.
    /// </summary>
    public class NucleusGateWayTests
    {
        /// <summary>
        /// Shared by all tests. It is not readonly because the cWorkBreakdownStructure constructor
        /// takes it by ref.
        /// </summary>
        private static Tools oTools = Program.CreateTools();
        private cWorkBreakdownStructure oWbs = new cWorkBreakdownStructure(ref oTools);
        private string sErr = string.Empty;

        /// <summary>
        /// The task columns UpdateBulkImportBasedOnNucleus asks GetTaskList for, as it writes them
        /// (frmImportWizard.UpdateBulkImport.cs:84), blanks, line breaks and the doubled APPROVED_BY included.
        /// </summary>
        private const string TASK_COLUMNS = "IS_CHECKEDOUT, TASK_ID, WBS_ID, TASK_REVNO, SLNO, PARENT_ID, TASK_NAME, STATUS, FORECAST_START_DATE,      \r\n                            FORECAST_FINISH_DATE, ACT_START_DATE,CLIENT_REF, ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE,PLAN_START_DATE,PLAN_FINISH_DATE, DOC_CREATED_ON,     \r\n                            FORCAST_DATE,  MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY, ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL,  \r\n                            EARLY_START_DATE,EARLY_FINISH_DATE,EARLY_PERCENT,LATE_START_DATE,LATE_FINISH_DATE,LATE_PERCENT,   \r\n                            STATUS_UPDATE_METHOD,  IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE, IS_DOCUMENTTASK, IS_SUMMARY,   \r\n                            CUST_WEIGHTAGE,  CONTRIBUTION_TO_PROJECT, BUDGETED_COST, KEY_TASK_ID, BASELINE_START_DATE,  DOC_TASK,     \r\n                            BASELINE_FINISH_DATE, BASELINE_DURATION,CHECKLIST_ID, CHECK_LIST_DESC, DOC_ORGIN_CODE,     \r\n                            ORGIN_NAME_CODE, ORIGIN_NAME , APR_REQ_CODE,  CONSTRAINT_START, CONSTRAINT_FINISH, CONSTRAINT_CREATED_BY,      \r\n                            DOC_NO, SHEET_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, TASK_CHAR_GROUP_ID,  SYSTEM_ID, APP_STATUS_CODE,\r\n                            EXTERNAL_APPLINK_ID, LAST_EDITED_BY, LAST_EDITED_ON, RECIVE_BACK_ON, APPROVED_BY,  APPROVED_BY    \r\n                            ,APPROVED_ON, CLOSED_BY, CLOSED_ON, TASK_LEVEL, TASK_CODE, WORK_PERCENT,    \r\n                            PLANNED_PERCENT, FORECAST_PERCENT, SI_NO, GROUP_CODE,  UOM, QTY, PART_NO, GROUP_DESC, PART_DESCR,    \r\n                            SYS_PART_GENEALOGY_STRING, HAS_DOCUMENT, WF_TEAM_NAME, APR_REQ_DESC,  \r\n                            DOC_ORG_DESC,  GENO_KEY, GENEALOGY_STRING, DOC_GENO_KEY,  DOC_GENEALOGY_STRING,     \r\n                            PART_GENO_KEY,PART_GENEALOGY_STRING, AREACODE_ID, AREA_CODE, AREA_DESCRIPTION, NEXT_MAND_DATE,  \r\n                            HAS_LINKED_TASK, PREDECESSORS, PRED_TASK_IDS, PRED_DETAILS,CAN_VIEW,CAN_EDIT,CANT_VIEW_ALL_CHILD,CLIENT_CODE,RULE_SET_NAME,\r\n                            PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY,WEIGHTAGE,CONVERSION_FACTOR,AS_BUILT_QUANTITY,CONTRIBUTION_TOWARDS,ALPHA_VALUE,BETA_VALUE,BETA_INTERVAL,BETA_DISTRIBUTION_TYPE ";

        /// <summary>
        /// The deletes run from link details up to headers and genealogies. The WBS_ID ranges also
        /// remove tasks that an earlier BulkImport added to WBS 7001, whatever ids they received.
        /// Task 7013 gets a finish-to-start link to 7011 so that the update test has a link to
        /// replace.
        /// </summary>
        public NucleusGateWayTests()
        {
            Execute("DELETE FROM TASK_LINKED_WBS_DTL WHERE TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID BETWEEN 7000 AND 7999)",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID BETWEEN 7000 AND 7999",
                "DELETE FROM WBS_DETAILS WHERE WBS_ID BETWEEN 7000 AND 7999 OR TASK_ID BETWEEN 7000 AND 7999",
                "DELETE FROM WBS_HEADER WHERE WBS_ID BETWEEN 7000 AND 7999",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID BETWEEN 7000 AND 7999",
                "DELETE FROM GENEALOGY WHERE GENO_KEY BETWEEN 7000 AND 7999",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO) VALUES (7001, N'P-7001')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (7001, 7001, N'Import'), (7002, 7001, N'Update')",
                "INSERT INTO GENEALOGY (GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (7001, 1, 1, N'Civil'), (7002, 0, 1, N'Drawings')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, SLNO, TASK_REVNO, TASK_NAME, GENO_KEY, STATUS, IS_DELETED) VALUES (7001, 7001, 1, 0, N'Project', 7001, 0, 0)",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, SLNO, TASK_REVNO, TASK_NAME, TASK_CODE, REMARKS, PERCENT_COMPLETED, CONTRIBUTION_TO_PROJECT, GENO_KEY, STATUS, IS_DELETED, IS_SUMMARY) VALUES " +
                "(7011, 7002, 1, 0, N'Foundations', N'F-1', N'Poured', 10, 5, 7001, 0, 0, 0), (7012, 7002, 2, 0, N'Walls', N'W-1', N'Brick', 20, 6, 7001, 0, 0, 0), " +
                "(7013, 7002, 3, 0, N'Roof', N'R-1', NULL, 0, 7, 7001, 0, 0, 0)",
                "INSERT INTO TASK_LINKED_WBS (TASK_ID, TASK_REVNO, WBS_ID, PRE_TASKS) VALUES (7013, 0, 7002, N'7011')",
                "INSERT INTO TASK_LINKED_WBS_DTL (TASK_ID, PRE_TASK_ID, TYPE, LAG) VALUES (7013, 7011, N'FS', 0)");
        }

        private void Execute(params string[] vsSql)
        {
            string[] sResults = null;
            // Sends all statements in one ExecuteSQL call on the Native connection. Any return
            // other than 1 fails the test with the error text as its message.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        private DataTable Query(string vsSql)
        {
            DataSet oDs = null;
            // Each query is sent with the prefix "*,", and the first table of the result is
            // returned.
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr), sErr);
            return oDs.Tables[0];
        }

        /// <summary>
        /// The tasks of the WBS with the caller's columns, plus new rows as AddNewTaskRow adds
        /// them (frmImportWizard.AddNewTaskRow.cs): TASK_ID the sheet's SL_NO, PARENT_ID its parent's SL_NO,
        /// ROW_STATUS 'A'; then INPUT_MAIN filled from the 'A' rows with PROCESS_ID = TASK_ID
        /// (frmImportWizard.UpdateBulkImport.cs:456-484).
        /// </summary>
        private DataSet ImportRequest(params object[][] voNewTasks)
        {
            DataSet oDsTasks = null, oDsFilter = null, oDsRequest = null;
            // Splitting on commas keeps the blanks and line breaks around each name. The TASKS
            // table returned must start with the root task 7001, with ROW_STATUS 'O'.
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Normal, oWbs.GetTaskList(7001, TASK_COLUMNS.Split(','), false, ref oDsTasks, ref oDsFilter, ref sErr));
            DataTable oTasks = oDsTasks.Tables["TASKS"];
            Assert.Equal(new object[] { 7001, "O" }, new[] { oTasks.Rows[0]["TASK_ID"], oTasks.Rows[0]["ROW_STATUS"] });
            // New rows get SLNO 2 and upward, after the root task's 1.
            int iSlno = 2;
            foreach (object[] oTask in voNewTasks)
            {
                DataRow oRow = oTasks.NewRow();
                // Each array holds the sheet number, parent, name, genealogy and predecessor.
                // TASK_ID, PARENT_ID and PRED_TASK_IDS are sheet numbers, not database ids, and a
                // null becomes DBNull.
                oRow["TASK_ID"] = oTask[0];
                oRow["PARENT_ID"] = oTask[1] ?? DBNull.Value;
                oRow["TASK_NAME"] = oTask[2];
                oRow["GENO_KEY"] = oTask[3];
                oRow["PRED_TASK_IDS"] = oTask[4] ?? DBNull.Value;
                oRow["WBS_ID"] = 7001;
                oRow["SLNO"] = iSlno++;
                oRow["TASK_REVNO"] = 0;
                oRow["STATUS"] = 0;
                oRow["ROW_STATUS"] = "A";
                oTasks.Rows.Add(oRow);
            }
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.GetSchemaBulkOperation(ref oDsRequest, ref sErr));
            // Only rows with status 'A' go into the request, so the root row 'O' stays out.
            oTasks.DefaultView.RowFilter = "ROW_STATUS = 'A'";
            DataTable oAdded = oTasks.DefaultView.ToTable();
            // PROCESS_ID is an expression column that copies TASK_ID, so each request row stays
            // keyed by its sheet number after the gateway replaces TASK_ID.
            oAdded.Columns.Add("PROCESS_ID", typeof(int), "TASK_ID");
            oDsRequest.Tables["INPUT_MAIN"].Merge(oAdded);

            // One link row per predecessor, as frmImportWizard.UpdateBulkImport.cs:541-558 makes it.
            foreach (DataRow oTask in oAdded.Select("PRED_TASK_IDS IS NOT NULL"))
            {
                // Each link also names its predecessor by sheet number, with type start-to-start
                // and lag "+2" as text.
                DataRow oLink = oDsRequest.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                oLink["PROCESS_ID"] = oTask["TASK_ID"];
                oLink["WBS_ID"] = 7001;
                oLink["TASK_ID"] = oTask["TASK_ID"];
                oLink["PRE_TASK_ID"] = oTask["PRED_TASK_IDS"];
                oLink["TASK_REVNO"] = 0;
                oLink["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
                oLink["TYPE"] = "SS";
                oLink["LAG"] = "+2";
                oDsRequest.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(oLink);
            }
            return oDsRequest;
        }

        private static object[] Results(DataSet voDsRequest, string vsColumn)
        {
            // Reads one column of INPUT_MAIN after the gateway has written its results into the
            // request rows.
            return voDsRequest.Tables["INPUT_MAIN"].Rows.Cast<DataRow>().Select(r => r[vsColumn]).ToArray();
        }

        [Fact]
        public void BulkImportCreatesParentsChildrenAndLinksUnderTheWbs()
        {
            // Drawings sits under Design (sheet number 1), and Review has sheet number 2,
            // Drawings, as its predecessor.
            DataSet oDsRequest = ImportRequest(
                new object[] { 1, null, "Design", 7001, null },
                new object[] { 2, 1, "Drawings", 7001, null },
                new object[] { 3, null, "Review", 7001, "2" });

            // The request is passed by ref, and its rows come back with status 1 and TASK_ID
            // rewritten to database ids, while PROCESS_ID keeps 1, 2, 3.
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.BulkImport(ref oDsRequest, 7001, 0, ref sErr));
            Assert.Equal(new object[] { 1, 1, 1 }, Results(oDsRequest, "_PROCESS_STATUS_"));
            Assert.Equal(new object[] { 1, 2, 3 }, Results(oDsRequest, "PROCESS_ID"));

            // The rows carry the real ids, new ones after the highest, numbered after the WBS's
            // last SLNO; the parent row became a summary task.
            DataTable oNew = Query("SELECT TASK_ID, PARENT_ID, SLNO, TASK_NAME, IS_SUMMARY FROM WBS_DETAILS WHERE WBS_ID = 7001 AND TASK_ID <> 7001 ORDER BY SLNO");
            Assert.Equal(Results(oDsRequest, "TASK_ID"), oNew.Rows.Cast<DataRow>().Select(r => r["TASK_ID"]).ToArray());
            Assert.True((int)oNew.Rows[0]["TASK_ID"] > 7013);
            // SLNO 2 and 3 follow the root task's 1, and Drawings points to Design's new id.
            Assert.Equal(new object[] { "Design", DBNull.Value, 2, 1 }, new[] { oNew.Rows[0]["TASK_NAME"], oNew.Rows[0]["PARENT_ID"], oNew.Rows[0]["SLNO"], oNew.Rows[0]["IS_SUMMARY"] });
            Assert.Equal(new object[] { "Drawings", oNew.Rows[0]["TASK_ID"], 3, 0 }, new[] { oNew.Rows[1]["TASK_NAME"], oNew.Rows[1]["PARENT_ID"], oNew.Rows[1]["SLNO"], oNew.Rows[1]["IS_SUMMARY"] });
            // The parent reference in the request row is rewritten to the new id as well.
            Assert.Equal(oNew.Rows[0]["TASK_ID"], oDsRequest.Tables["INPUT_MAIN"].Rows[1]["PARENT_ID"]);

            // Review follows Drawings, by Drawings' real id.
            DataTable oLinks = Query("SELECT L.TASK_ID, L.PRE_TASKS, D.TYPE, D.LAG FROM TASK_LINKED_WBS L INNER JOIN TASK_LINKED_WBS_DTL D ON D.TASK_ID = L.TASK_ID WHERE L.WBS_ID = 7001");
            // There is exactly one link, Review after Drawings. PRE_TASKS holds the id as text,
            // and the text lag "+2" is stored as the number 2.
            Assert.Single(oLinks.Rows);
            Assert.Equal(new object[] { oNew.Rows[2]["TASK_ID"], oNew.Rows[1]["TASK_ID"].ToString(), "SS", 2m }, oLinks.Rows[0].ItemArray);
        }

        [Fact]
        public void BulkImportReportsRowsItCannotWriteAndWritesNothingOfThem()
        {
            // Row 1 is valid but names row 2 as predecessor. Row 2 uses genealogy 7999, which the
            // constructor never inserts. Row 3 sits under row 2, row 4 has an empty name, and row
            // 5's parent is task 7013 of WBS 7002.
            DataSet oDsRequest = ImportRequest(
                new object[] { 1, null, "Good", 7001, "2" },
                new object[] { 2, null, "Unknown genealogy", 7999, null },
                new object[] { 3, 2, "Under the unknown one", 7001, null },
                new object[] { 4, null, "", 7001, null },
                new object[] { 5, 7013, "Under another WBS's task", 7001, null });

            // The call as a whole still returns Success; each outcome is reported in its own row.
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.BulkImport(ref oDsRequest, 7001, 0, ref sErr));
            DataRow[] oRows = oDsRequest.Tables["INPUT_MAIN"].Select("", "PROCESS_ID");
            // Written, but its link to the row that was not is left out with a warning.
            Assert.Equal(2, oRows[0]["_PROCESS_STATUS_"]);
            Assert.Contains("Predecessor 2", oRows[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString());
            // The other four rows are refused with -1, each with a message that names its cause.
            Assert.Equal(new object[] { -1, -1, -1, -1 }, oRows.Skip(1).Select(r => r["_PROCESS_STATUS_"]));
            Assert.Contains("7999", oRows[1]["_NUCLEUS_ERROR_MESSAGE_"].ToString());
            Assert.Contains("Parent task 2", oRows[2]["_NUCLEUS_ERROR_MESSAGE_"].ToString());
            Assert.Contains("name", oRows[3]["_NUCLEUS_ERROR_MESSAGE_"].ToString());
            Assert.Contains("7013", oRows[4]["_NUCLEUS_ERROR_MESSAGE_"].ToString());
            // Refused rows keep their sheet numbers as TASK_ID.
            Assert.Equal(new object[] { 2, 3, 4, 5 }, oRows.Skip(1).Select(r => r["TASK_ID"]));

            // Only the row Good reaches WBS_DETAILS, and no link is stored for WBS 7001.
            Assert.Equal(new object[] { "Good" }, Query("SELECT TASK_NAME FROM WBS_DETAILS WHERE WBS_ID = 7001 AND TASK_ID <> 7001").Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Empty(Query("SELECT TASK_ID FROM TASK_LINKED_WBS WHERE WBS_ID = 7001").Rows);
        }

        [Fact]
        public void ManageTaskChangesOnlyTheMappedColumnsOfTheNamedTasks()
        {
            // Snapshot of WBS 7002, so that every column can be compared after the update.
            DataTable oBefore = Query("SELECT * FROM WBS_DETAILS WHERE WBS_ID = 7002 ORDER BY TASK_ID");
            DataSet oDsRequest = null;
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.GetSchema_Task(NucleusEnumerators.Task.Operations.BulkUpdate, ref oDsRequest, ref sErr));
            // As frmImportWizard.BulkUpdateTaskToNucleus.cs:154-1082 fills them: the main row names the task, its
            // details the mapped cells; an empty text clears, a cell not mapped stays DBNull.
            oDsRequest.Tables["INPUT_MAIN"].Rows.Add(1, 7011);
            // Process 2 names task 7999, which the constructor never inserts, so only this row
            // must be refused.
            oDsRequest.Tables["INPUT_MAIN"].Rows.Add(2, 7999);
            DataRow oDetails = oDsRequest.Tables["INPUT_TASK_DETAILS"].NewRow();
            oDetails["PROCESS_ID"] = 1;
            oDetails["TASK_NAME"] = "Deep foundations";
            // An empty text is sent for REMARKS, and the test expects DBNull in the table
            // afterwards.
            oDetails["REMARKS"] = string.Empty;
            oDetails["PLAN_FINISH_DATE"] = new DateTime(2026, 3, 31, 23, 59, 59);
            oDetails["PERCENT_COMPLETED"] = 40m;
            oDsRequest.Tables["INPUT_TASK_DETAILS"].Rows.Add(oDetails);
            // Process 2's details set only a name, which must not reach any stored task.
            oDsRequest.Tables["INPUT_TASK_DETAILS"].Rows.Add(2, "Nothing");

            // The return value is not checked here; the outcome is read from each row.
            oWbs.ManageTask(NucleusEnumerators.Task.Operations.BulkUpdate, ref oDsRequest, ref sErr);
            Assert.Equal(new object[] { 1, -1 }, Results(oDsRequest, "_PROCESS_STATUS_"));
            Assert.Contains("7999", oDsRequest.Tables["INPUT_MAIN"].Rows[1]["_NUCLEUS_ERROR_MESSAGE_"].ToString());

            DataTable oAfter = Query("SELECT * FROM WBS_DETAILS WHERE WBS_ID = 7002 ORDER BY TASK_ID");
            // Apart from the four mapped columns, only the last-edited stamps may differ. Every
            // other column of task 7011 must match, and row 7012 must match entirely.
            string[] sChanged = { "TASK_NAME", "REMARKS", "PLAN_FINISH_DATE", "PERCENT_COMPLETED", "LAST_EDITED_BY", "LAST_EDITED_ON" };
            Assert.Equal(new object[] { "Deep foundations", DBNull.Value, new DateTime(2026, 3, 31, 23, 59, 59), 40m },
                sChanged.Take(4).Select(c => oAfter.Rows[0][c]));
            foreach (DataColumn oColumn in oBefore.Columns.Cast<DataColumn>().Where(c => !sChanged.Contains(c.ColumnName)))
                Assert.Equal(oBefore.Rows[0][oColumn.ColumnName], oAfter.Rows[0][oColumn.ColumnName]);
            Assert.Equal(oBefore.Rows[1].ItemArray, oAfter.Rows[1].ItemArray);
        }

        [Fact]
        public void BulkUpdateWritesTheMergedTaskRowsAndReplacesTheFlaggedTasksLinks()
        {
            // As frmImportWizard.ModifyWbsBulkCopy.cs:150-256 builds INPUT_MAIN: the tasks' rows as read with
            // SELECT *, changed in memory, CONTRIBUTION_TO_PROJECT taken out, PROCESS_ID = TASK_ID.
            DataTable oTasks = Query("SELECT WBS_DETAILS.*, N'' AS [RuleSet Name] FROM WBS_DETAILS WHERE WBS_ID = 7002 AND TASK_ID IN (7012, 7013) ORDER BY TASK_ID");
            oTasks.Rows[0]["PERCENT_COMPLETED"] = 55m;
            oTasks.Rows[1]["TASK_NAME"] = "Flat roof";
            // CONTRIBUTION_TO_PROJECT is removed from the request, so the 9 written to the table
            // afterwards must survive the update.
            oTasks.Columns.Remove("CONTRIBUTION_TO_PROJECT");
            oTasks.Columns.Add("PROCESS_ID", typeof(int), "TASK_ID");
            DataSet oDsRequest = null;
            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.GetSchemaBulkOperation(ref oDsRequest, ref sErr));
            // Accepting changes on both sides makes the edited rows merge into INPUT_MAIN as
            // unchanged rows rather than modified ones.
            oDsRequest.Tables[0].Clear();
            oDsRequest.AcceptChanges();
            oTasks.AcceptChanges();
            oDsRequest.Tables["INPUT_MAIN"].Merge(oTasks);
            // Written after the rows were read, so the new value is in the table but not in the
            // request.
            Execute("UPDATE WBS_DETAILS SET CONTRIBUTION_TO_PROJECT = 9 WHERE TASK_ID = 7012");

            // 7013 follows 7011; the sheet makes it follow 7012 instead (frmImportWizard.ModifyWbsBulkCopy.cs:1094-1179).
            oDsRequest.Tables["INPUT_MAIN"].Select("TASK_ID = 7013")[0]["CAN_UPDATE_PRED_DETAILS"] = 1;
            DataRow oLink = oDsRequest.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
            oLink["PROCESS_ID"] = 7013;
            oLink["WBS_ID"] = 7002;
            oLink["TASK_ID"] = 7013;
            oLink["PRE_TASK_ID"] = "7012";
            oLink["TYPE"] = "FF";
            // An empty lag text is stored as 0.
            oLink["LAG"] = "";
            oDsRequest.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(oLink);

            Assert.Equal(NucleusEnumerators.ReturnCode_Nucleus.Success, oWbs.BulkUpdate(ref oDsRequest, ref sErr));
            Assert.Equal(new object[] { 1, 1 }, Results(oDsRequest, "_PROCESS_STATUS_"));
            DataTable oAfter = Query("SELECT TASK_ID, PERCENT_COMPLETED, CONTRIBUTION_TO_PROJECT, TASK_NAME FROM WBS_DETAILS WHERE WBS_ID = 7002 ORDER BY TASK_ID");
            // 7012 takes the new 55 percent and keeps the contribution of 9 written directly. 7013
            // takes its new name and keeps 0 percent and a contribution of 7.
            Assert.Equal(new object[] { 7012, 55m, 9m, "Walls" }, oAfter.Rows[1].ItemArray);
            Assert.Equal(new object[] { 7013, 0m, 7m, "Flat roof" }, oAfter.Rows[2].ItemArray);
            // The link to 7011 is gone. One link remains: PRE_TASKS "7012" as text, detail id 7012
            // as a number, type FF, lag 0.
            Assert.Equal(new object[] { 7013, "7012", 7012, "FF", 0m },
                Query("SELECT L.TASK_ID, L.PRE_TASKS, D.PRE_TASK_ID, D.TYPE, D.LAG FROM TASK_LINKED_WBS L INNER JOIN TASK_LINKED_WBS_DTL D ON D.TASK_ID = L.TASK_ID WHERE L.WBS_ID = 7002").Rows.Cast<DataRow>().Single().ItemArray);
        }
    }
}
