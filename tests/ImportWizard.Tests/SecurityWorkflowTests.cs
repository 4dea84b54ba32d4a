/*
 * Checks the rights, workflow and level lookups that the import and update jobs call, each against
 * rows rebuilt before every test. The constructor deletes everything in the class's id ranges and
 * the sec6_ logins from the tables the tests touch, then reinserts users, project resources, WBS
 * headers, tasks, document links and genealogies. Tests that need workflow stages or resource
 * groups insert those rows themselves; the constructor clears them again before the next test. The
 * security overloads that take a data set write a per-row OBJECT_PERMISSION into it, which
 * Permissions reads back in row order.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using Nucleus_Objects = Shared.NucleusEnumerators.Nucleus_Objects;
using SecurityAccess = WSecurity.CSecurity.SecurityAccess;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The rights, workflow and genealogy lookups the import and update jobs ask the program for,
    /// over rows of their own (ids 6600-6699, tasks 66011-66021, logins sec6_*): project 6601
    /// (WBS 6601, tasks 66011 and the deleted 66012) gives sec6_editor the WBS edit right,
    /// sec6_viewer only the WBS permission and the disabled sec6_disabled both; project 6602
    /// (WBS 6602, task 66021) gives nobody anything. Document 6601 is linked to task 66011,
    /// document 6602 to 66011 and 66021. Genealogies: 6601 a task genealogy, 6602 the task root
    /// (level -1), 6603 a document genealogy.
    /// </summary>
    public class SecurityWorkflowTests
    {
        /// <summary>
        /// Written to go straight inside IN ( ... ), so each entry must remain a complete N'...'
        /// literal separated by commas.
        /// </summary>
        private const string LOGINS = "N'sec6_editor', N'sec6_viewer', N'sec6_disabled', N'sec6_other'";
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// An instance field shared by Execute and the security calls. xUnit builds a new instance
        /// for each test, so it starts empty every time.
        /// </summary>
        private string sErr = string.Empty;

        public SecurityWorkflowTests()
        {
            // WF_RUN is cleared both by run id and by task id, so a run left by the workflow test
            // is removed either way. sec6_viewer's USERDISABLED is NULL, and the tests expect that
            // to count as enabled; sec6_disabled has 1 and is refused throughout.
            Execute("DELETE FROM USER_MSTR WHERE LOGIN_NAME IN (" + LOGINS + ")",
                "DELETE FROM ORDER_RESOURCES WHERE ORDER_ID IN (6601, 6602)",
                "DELETE FROM ORDER_RES_GROUP WHERE ORDER_ID IN (6601, 6602)",
                "DELETE FROM WBS_HEADER WHERE WBS_ID IN (6601, 6602)",
                "DELETE FROM WBS_DETAILS WHERE TASK_ID BETWEEN 66011 AND 66021",
                "DELETE FROM WBS_OBJECTS WHERE OBJECT_ID IN (6601, 6602) AND OBJECT_TYPE = 0",
                "DELETE FROM GENEALOGY WHERE GENO_KEY BETWEEN 6600 AND 6699",
                "DELETE FROM DP_LEVEL_TASK WHERE GENO_KEY BETWEEN 6600 AND 6699",
                "DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID BETWEEN 6601 AND 6603",
                "DELETE FROM WF_RUN WHERE RUN_ID = 6601 OR OBJECT_ID BETWEEN 66011 AND 66021",
                "INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, USERDISABLED) VALUES (N'sec6_editor', N'Editor', 0), " +
                "(N'sec6_viewer', N'Viewer', NULL), (N'sec6_disabled', N'Disabled', 1), (N'sec6_other', N'Other', 0)",
                "INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME, EDIT_WBS, WBS_PERMISSION) VALUES (6601, N'sec6_editor', 1, 0), " +
                "(6601, N'sec6_viewer', 0, 1), (6601, N'sec6_disabled', 1, 1), (6602, N'sec6_editor', 0, 0)",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID) VALUES (6601, 6601), (6602, 6602)",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, IS_DELETED) VALUES (66011, 6601, 0), (66012, 6601, 1), (66021, 6602, 0)",
                "INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (66011, 6601, 0, 0), (66011, 6602, 0, 0), (66021, 6602, 0, 0)",
                "INSERT INTO GENEALOGY (GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (6601, 1, 1, N'Sec6.Task'), " +
                "(6602, 1, -1, N'Sec6'), (6603, 0, 1, N'Sec6.Doc')");
        }

        /// <summary>
        /// Sends all statements in one ExecuteSQL call and fails the test with the error text
        /// unless the call returns 1.
        /// </summary>
        private void Execute(params string[] vsSql)
        {
            string[] sResults = null;
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Builds a one-table data set with every column typed as string, so ids go in as text.
        /// Each object[] needs one value per column, in vsColumns order. For example,
        /// Rows("OBJECT_ID", new object[] { "6601" }) gives one row whose OBJECT_ID is "6601".
        /// </summary>
        private static DataSet Rows(string vsColumns, params object[][] voRows)
        {
            DataSet oDs = new DataSet();
            DataTable oTable = oDs.Tables.Add();
            foreach (string sColumn in vsColumns.Split(','))
                oTable.Columns.Add(sColumn, typeof(string));
            foreach (object[] oRow in voRows)
                oTable.Rows.Add(oRow);
            return oDs;
        }

        /// <summary>
        /// The OBJECT_PERMISSION column is not among those Rows creates, so it only exists after a
        /// check has filled it. Convert.ToInt32 throws on a DBNull cell.
        /// </summary>
        private static int[] Permissions(DataSet voDs)
        {
            return voDs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["OBJECT_PERMISSION"])).ToArray();
        }

        /// <summary>
        /// DBNull cells become "" through ToString.
        /// </summary>
        private static string[] Column(DataTable voTable, string vsColumn)
        {
            return voTable.Rows.Cast<DataRow>().Select(r => r[vsColumn].ToString()).ToArray();
        }

        [Fact]
        public void TasksAndDocumentsAreOpenToEnabledUsersWithTheWbsEditRightOfTheirProjects()
        {
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            // frmExportToWBS.ValidateMapping.cs:657, 745: Edit on one task; the reason goes into the row's errors.
            Assert.True(oSecurity.SM_CheckSecurity(Nucleus_Objects.Project, 66011, "sec6_editor", SecurityAccess.Edit, ref sErr));
            // A granted check leaves sErr empty, and a refused one writes text that includes the
            // task id.
            Assert.Equal("", sErr);
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.Project, 66011, "sec6_viewer", SecurityAccess.Edit, ref sErr));
            Assert.Contains("66011", sErr);
            // The disabled user is refused despite holding both rights, deleted task 66012 is
            // refused to the editor, and task 66021 is refused because the editor's resource row
            // in project 6602 grants nothing.
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.Project, 66011, "sec6_disabled", SecurityAccess.Edit, ref sErr));
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.Project, 66012, "sec6_editor", SecurityAccess.Edit, ref sErr));
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.Project, 66021, "sec6_editor", SecurityAccess.Edit, ref sErr));

            // frmExportToWBS.GetNullDataFromDB.cs:180-185: the sheet's tasks with the genealogies it gives them.
            DataSet oDsTasks = Rows("OBJECT_ID,GENO_KEY", new object[] { "66011", "6601" }, new object[] { "66011", "" },
                new object[] { "66011", "6603" }, new object[] { "66021", "6601" });
            // Rows with genealogy 6601 or a blank genealogy are marked 1. The row with document
            // genealogy 6603 and the row for task 66021 are marked 0, and with any row at 0 the
            // call returns false.
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.PROJECT_TASK, ref oDsTasks, "sec6_editor", SecurityAccess.WLTT));
            Assert.Equal(new[] { 1, 1, 0, 0 }, Permissions(oDsTasks));

            // frmExportToWBS.ValidateMapping.cs:963-990: the documents linked to a task, open only where every
            // task they are linked to is.
            DataSet oDsDocs = Rows("OBJECT_ID", new object[] { "6601" }, new object[] { "6602" });
            // Document 6602 is linked to 66011 and to 66021, and 66021 is closed to the editor, so
            // it is marked 0. Document 6601 is linked only to 66011 and gets 1, so a set holding
            // only 6601 returns true.
            Assert.False(oSecurity.SM_CheckSecurity(Nucleus_Objects.Digital_Doc, ref oDsDocs, "sec6_editor", SecurityAccess.Edit));
            Assert.Equal(new[] { 1, 0 }, Permissions(oDsDocs));
            oDsDocs = Rows("OBJECT_ID", new object[] { "6601" });
            Assert.True(oSecurity.SM_CheckSecurity(Nucleus_Objects.Digital_Doc, ref oDsDocs, "sec6_editor", SecurityAccess.Edit));
        }

        [Fact]
        public void GenealogiesAreOpenToEnabledUsersWhenTheyAreTheObjectsOwn()
        {
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            // frmExportToWBS.ValidateMapping.cs:705: Add on the genealogy a task moves into.
            Assert.True(oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.Project, 6601, "sec6_viewer", SecurityAccess.Add, ref sErr));
            // 6601 is a level-1 task genealogy and passes. Document genealogy 6603 is refused with
            // its key in sErr, the level -1 root 6602 is refused, and the disabled user is refused
            // even on 6601.
            Assert.Equal("", sErr);
            Assert.False(oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.Project, 6603, "sec6_viewer", SecurityAccess.Add, ref sErr));
            Assert.Contains("6603", sErr);
            Assert.False(oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.Project, 6602, "sec6_viewer", SecurityAccess.Add, ref sErr));
            Assert.False(oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.Project, 6601, "sec6_disabled", SecurityAccess.Add, ref sErr));

            // frmImportWizard.ExportColumns.cs:249-259: the denied genealogies are those marked 0.
            DataSet oDsKeys = Rows("GENO_KEY", new object[] { "6601" }, new object[] { "6603" });
            // The same per-row marking under the TASK object with copy access: the task genealogy
            // gets 1 and the document genealogy 0.
            Assert.False(oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.TASK, ref oDsKeys, "sec6_editor", SecurityAccess.copy));
            Assert.Equal(new[] { 1, 0 }, Permissions(oDsKeys));

            // frmImportWizard.TaskListAndDocumentChecks.cs:525: the task genealogies a user may not add tasks for.
            WSecurity.Tools oSecurityTools = new WSecurity.Tools(ref oTools);
            DataSet oDsDenied = null;
            // The keys go in as one comma-separated string. For the disabled user only 6601 is
            // returned as denied; for the editor the result table is empty.
            Assert.Equal(1, oSecurityTools.GetTaskEditDenyGenealogy("sec6_disabled", "6601,6602,6603", SecurityAccess.ADD, ref oDsDenied, ref sErr));
            Assert.Equal(new[] { "6601" }, Column(oDsDenied.Tables[0], "GENO_KEY"));
            Assert.Equal(1, oSecurityTools.GetTaskEditDenyGenealogy("sec6_editor", "6601,6602,6603", SecurityAccess.ADD, ref oDsDenied, ref sErr));
            Assert.Empty(oDsDenied.Tables[0].Rows);
        }

        [Fact]
        public void WbsManagersAndApproversAreTheProjectsEnabledResourcesWithEachRight()
        {
            // frmImportWizard.ValidationThread.cs:127-134 and frmImportWizard.MasterValidation.cs:266-271: Scheduled By must be an approver.
            DataSet oDsUsers = null;
            // Table 0 lists the project's resources with EDIT_WBS set and table 1 those with
            // WBS_PERMISSION set. The disabled user appears in neither, though its row sets both.
            // The second table also carries USER_NAME from USER_MSTR.
            Assert.Equal(1, new WSecurity.Tools(ref oTools).GetWBSAccessUsers(6601, ref oDsUsers, ref sErr));
            Assert.Equal(new[] { "sec6_editor" }, Column(oDsUsers.Tables[0], "LOGIN_NAME"));
            Assert.Equal(new[] { "sec6_viewer" }, Column(oDsUsers.Tables[1], "LOGIN_NAME"));
            Assert.Equal(new[] { "Viewer" }, Column(oDsUsers.Tables[1], "USER_NAME"));
        }

        [Fact]
        public void WorkflowRunsAndTransmittalStagesAreWhatTheTablesHold()
        {
            // Team 6601 has a stage of STAGE_TYPE 3 and team 6602 has none; the transmittal check
            // answers true for the first and false for the second. The single WF_RUN row, with
            // STATUS 0, is the only run for task 66011.
            Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_NAME, STAGE_TYPE) VALUES " +
                    "(6601, N'Review', 1), (6601, N'Transmit', 3), (6602, N'Review', 1), (6602, N'Approve', 0)",
                    "INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, STATUS) VALUES (6601, 66011, N'TSK', 0)");
            Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
            // frmExportToWBS.ValidateMapping.cs:1989: a non-document task may not take team 6601.
            Assert.True(oWorkflow.IsWF_HavingTransmittalStage(66011, "TSK", 6601));
            Assert.False(oWorkflow.IsWF_HavingTransmittalStage(66011, "TSK", 6602));

            // frmExportToWBS.ValidateMapping.cs:1886: a task in a running workflow keeps its team.
            bool bHasWF = false;
            // Starts at -5 so the asserts prove that HasWorkFlow writes it: 0 for the task with a
            // run, 1 for the task without one.
            int iNotActive = -5;
            Assert.Equal(1, oWorkflow.HasWorkFlow(66011, "TSK", ref bHasWF, ref iNotActive, ref sErr));
            Assert.True(bHasWF);
            Assert.Equal(0, iNotActive);
            Assert.Equal(1, oWorkflow.HasWorkFlow(66021, "TSK", ref bHasWF, ref iNotActive, ref sErr));
            Assert.False(bHasWF);
            Assert.Equal(1, iNotActive);
            // An object type other than TSK makes HasWorkFlow return -1.
            Assert.Equal(-1, oWorkflow.HasWorkFlow(66011, "XYZ", ref bHasWF, ref iNotActive, ref sErr));
        }

        [Fact]
        public void ResourcePoolAndLeadTimeOfATeamAreItsStagesGroupsInTheProjectAndTheirDays()
        {
            // Team 6603's stages use groups 6601 and 6602. In project 6601 the editor and the
            // disabled user are in group 6601, the viewer in 6602 and sec6_other in 6603;
            // sec6_other also has a group 6601 row in project 6602.
            Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_NAME, STAGE_TYPE, GROUP_CODE, TIME_ALLOT) VALUES " +
                    "(6603, N'Prepare', 1, 6601, 2), (6603, N'Check', 1, 6602, 3.5), (6603, N'Issue', 2, 6601, NULL)",
                    "INSERT INTO ORDER_RES_GROUP (ORDER_ID, LOGIN_NAME, USER_GROUP_ID) VALUES (6601, N'sec6_editor', 6601), " +
                    "(6601, N'sec6_viewer', 6602), (6601, N'sec6_disabled', 6601), (6601, N'sec6_other', 6603), (6602, N'sec6_other', 6601)");
            Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
            // WBSTools.QueriesAndResources.cs:356-420: one resource row per user, the lead time split between them.
            DataSet oDsPool = null;
            // The pool for team 6603 in project 6601 holds the editor and the viewer only. The
            // disabled user, the member of group 6603 and the row from project 6602 are all left
            // out.
            Assert.Equal(1, oWorkflow.GetResourcePool(6603, 6601, 0, 0, ref oDsPool, ref sErr));
            Assert.Equal(new[] { "sec6_editor|Editor|6601", "sec6_viewer|Viewer|6602" },
                oDsPool.Tables[0].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"] + "|" + r["USER_NAME"] + "|" + r["GROUP_CODE"]));
            DataSet oDsStages = null;
            Assert.Equal(1, oWorkflow.GetLeadTime(6603, ref oDsStages, ref sErr));
            // The lead time is checked as the sum of the non-null TIME_ALLOT values: 2 + 3.5 =
            // 5.5, with the Issue stage's NULL skipped by the Where.
            Assert.Equal(5.5m, oDsStages.Tables[0].Rows.Cast<DataRow>().Where(r => r["TIME_ALLOT"] != DBNull.Value).Sum(r => Convert.ToDecimal(r["TIME_ALLOT"])));
        }

        [Fact]
        public void TheDefaultTaskGenealogyIsTheFirstOfTheLastTaskLevelWithTaskDefaults()
        {
            // frmImportWizard.MsProjectBulkImport.cs:519-545: an MS Project import gives every task this genealogy.
            Execute("DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 66",
                "INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER) VALUES (1, 66)",
                "INSERT INTO GENEALOGY (GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (6604, 1, 66, N'Sec6.Leaf.B'), " +
                "(6605, 1, 66, N'Sec6.Leaf.C'), (6600, 1, 66, N'Sec6.Leaf.A')",
                "INSERT INTO DP_LEVEL_TASK (GENO_KEY, IS_DOCUMENT_TASK) VALUES (6605, 0), (6604, 0), (6601, 0)");
            // The finally block removes the level-66 rows even when an assert fails, because the
            // constructor's cleanup does not cover LEVEL_MASTER.
            try
            {
                LevelManager.LevelTools oLevelTools = new LevelManager.LevelTools(ref oTools);
                int iGenoKey = 0;
                // Of the three level-66 genealogies, 6600 has no DP_LEVEL_TASK row. 6604 and 6605
                // both have one, and 6604, whose string Sec6.Leaf.B sorts before Sec6.Leaf.C, is
                // expected even though 6605's DP_LEVEL_TASK row was inserted first.
                Assert.Equal(1, oLevelTools.GetDefaultTaskGenealogy(ref iGenoKey, ref sErr));
                Assert.Equal(6604, iGenoKey);
                DataTable oDtGenealogy = new DataTable();
                Assert.Equal(1, oLevelTools.GetSelectedGenealogy(Shared.Enumerators.Objects.Task, iGenoKey, ref oDtGenealogy, ref sErr));
                Assert.Equal("Sec6.Leaf.B", oDtGenealogy.Rows[0]["GENEALOGY_STRING"]);
                // Genealogy 6603 was inserted with OBJECT 0, unlike the task genealogies' 1, and
                // looking it up as a Task returns -1.
                Assert.Equal(-1, oLevelTools.GetSelectedGenealogy(Shared.Enumerators.Objects.Task, 6603, ref oDtGenealogy, ref sErr));
            }
            finally
            {
                Execute("DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 66",
                    "DELETE FROM GENEALOGY WHERE GENO_KEY IN (6600, 6604, 6605)");
            }
        }
    }
}
