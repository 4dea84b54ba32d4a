/*
 * Exercises the MS Project import path on the sample project file. One test reads the file into
 * the flat task table that the bulk import shows. Two tests build the subtask import set through
 * ReadMSPTasks, GetWrenchTaskTemplate and PrepareImportData, in that order; one of them then
 * writes the set to the database with UpdateWrenchWBS. The last test checks that a file that is
 * not a project yields -1 and a fixed message. All tests share one static Tools object and the
 * Data folder beside the test binaries; the database test resets its WBS 8000 rows before it runs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using AppLink;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The wizard's MS Project jobs through MsProject_Interface, called as the wizard calls it,
    /// on Data/Foundations.mpp (a project in MS Project's XML format): the summary task
    /// Foundations (ID 1, unique ID 11) with the subtasks Excavation, Pour concrete (after
    /// Excavation, finish-to-start with two days' lag) and the milestone Foundations done.
    /// </summary>
    public class MsProjectTests
    {
        /// <summary>
        /// Created once for the class and used by every SQL call. It is not readonly because it is
        /// passed by ref to the MsProject_Interface constructor, which C# does not allow for a
        /// readonly field outside a static constructor.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Resolved against the base directory of the test binaries rather than the working
        /// directory, so the sample files must sit in a Data folder beside the output.
        /// </summary>
        private static readonly string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        private static readonly string sProjectFile = Path.Combine(sData, "Foundations.mpp");
        /// <summary>
        /// An instance field: xUnit creates a new class instance for each test, so each test starts
        /// with an empty text here for the ref and out calls to write into.
        /// </summary>
        private string sErr = string.Empty;

        /// <summary>
        /// Returns one column of every row, in row order, for comparison with an expected array.
        /// Values keep their boxed types, so 1 differs from "1" and from 1m in these comparisons.
        /// </summary>
        private static object[] Column(DataTable voTable, string vsColumn)
        {
            return voTable.Rows.Cast<DataRow>().Select(r => r[vsColumn]).ToArray();
        }

        [Fact]
        public void BulkImportListsTheTasksWithOutlinePredecessorsAndResources()
        {
            // As SelectProjectFileForMSProjectBulkImport (frmImportWizard.ImportWbs.cs:1039).
            DataSet oDsMsProjectTask = new DataSet();
            // A return of 1 is success, and the DataSet passed by ref comes back filled. Its first
            // table must also be the table named PROJECT_FILE.
            Assert.Equal(1, new MsProject_Interface().Get_MsProjectDetails(sProjectFile, ref oDsMsProjectTask, ref sErr));
            DataTable oTasks = oDsMsProjectTask.Tables[0];
            Assert.Same(oTasks, oDsMsProjectTask.Tables["PROJECT_FILE"]);

            Assert.Equal(new object[] { "Foundations", "Excavation", "Pour concrete", "Foundations done" }, Column(oTasks, "TASK_NAME"));
            // SL_NO is the outline number as text: the summary task is 1 and its subtasks are 1.1
            // to 1.3. TASK_ID is the position in the file, and ID is the file's unique ID.
            Assert.Equal(new object[] { "1", "1.1", "1.2", "1.3" }, Column(oTasks, "SL_NO"));
            Assert.Equal(new object[] { 1, 2, 3, 4 }, Column(oTasks, "TASK_ID"));
            Assert.Equal(new object[] { 11, 12, 13, 14 }, Column(oTasks, "ID"));
            // IS_SUMMARY comes back as an int, but IS_MILESTONE is compared only through ToString,
            // so the test pins down only its text, True or False.
            Assert.Equal(new object[] { 1, 0, 0, 0 }, Column(oTasks, "IS_SUMMARY"));
            Assert.Equal(new[] { "False", "False", "False", "True" }, Column(oTasks, "IS_MILESTONE").Select(v => v.ToString()));
            // The predecessor uses MS Project's notation: task 2, finish-to-start, plus 2 days.
            // Tasks without a predecessor or a resource carry an empty string, not DBNull.
            Assert.Equal(new object[] { "", "", "2FS+2 days", "" }, Column(oTasks, "PREDECESSORS"));
            // Several resources on one task are joined by a comma with no space.
            Assert.Equal(new object[] { "", "Digger crew", "Concrete gang,Digger crew", "" }, Column(oTasks, "RES_NAME"));
            Assert.Equal(new object[] { 2400m, 960m, 480m, 0m }, Column(oTasks, "DURATION"));
            Assert.Equal(new object[] { 67, 100, 0, 0 }, Column(oTasks, "PERCENT_COMPLETED"));

            DataRow oExcavation = oTasks.Rows[1], oPour = oTasks.Rows[2];
            // Dates come back as text in yyyy-MM-dd HH:mm:ss form, not as DateTime. An actual date
            // that is not set, such as Pour concrete's start, is DBNull.
            Assert.Equal("2026-03-02 08:00:00", oExcavation["SCH_START_DATE"]);
            Assert.Equal("2026-03-03 17:00:00", oExcavation["SCH_FINISH_DATE"]);
            Assert.Equal("2026-03-03 17:00:00", oExcavation["ACT_FINISH_DATE"]);
            Assert.Equal(DBNull.Value, oPour["ACT_START_DATE"]);
        }

        /// <summary>
        /// The subtasks of the task 8001 of WBS 8000 read from the file and prepared as
        /// FetchWBSFromMSProject does (frmImportWizard.MsProjectBulkImport.cs:637-731).
        /// </summary>
        private DataSet PrepareSubtasks()
        {
            // dsIMPORT starts null; GetWrenchTaskTemplate fills it through its ref parameter
            // before PrepareImportData uses it.
            DataSet mdsWBS = new DataSet(), dsMSP = new DataSet(), dsIMPORT = null;
            // 8000 is the WBS and 8001 the chosen task that receives the subtasks. mdsWBS is the
            // same instance that is later passed by ref to PrepareImportData.
            MsProject_Interface oMsProject_Interface = new MsProject_Interface(ref oTools, 8000, 8001, mdsWBS);
            Assert.Equal(1, oMsProject_Interface.ReadMSPTasks(sProjectFile, ref dsMSP, ref sErr));
            // These three columns are added to the table that has been read before
            // PrepareImportData receives it; the test leaves them empty.
            dsMSP.Tables[0].Columns.Add("ERROR", typeof(string));
            dsMSP.Tables[0].Columns.Add("WARNING", typeof(string));
            dsMSP.Tables[0].Columns.Add("EXTERNAL_APLNIK_ID", typeof(string));
            Assert.Equal(1, oMsProject_Interface.GetWrenchTaskTemplate(ref dsIMPORT));
            Assert.Equal(1, oMsProject_Interface.PrepareImportData(8000, 0, ref mdsWBS, ref dsMSP, ref dsIMPORT));
            oMsProject_Interface.SaveAndQuit();
            return dsIMPORT;
        }

        private void Execute(params string[] vsSql)
        {
            string[] sResults = null;
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, vsSql, ref sResults, ref sErr), sErr);
        }

        private DataTable Query(string vsSql)
        {
            DataSet oDs = null;
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr), sErr);
            return oDs.Tables[0];
        }

        [Fact]
        public void SubtaskImportPreparesTheTasksAsAnOutlineUnderTheChosenTask()
        {
            // PrepareImportData builds this outline. Foundations is top-level with no parent, and
            // its three subtasks point to it by TASK_ID 1, one level down.
            DataTable oTasks = PrepareSubtasks().Tables[0];
            Assert.Equal(new object[] { "Foundations", "Excavation", "Pour concrete", "Foundations done" }, Column(oTasks, "TASK_NAME"));
            Assert.Equal(new object[] { 1, 2, 3, 4 }, Column(oTasks, "TASK_ID"));
            Assert.Equal(new object[] { DBNull.Value, 1, 1, 1 }, Column(oTasks, "PARENT_ID"));
            Assert.Equal(new object[] { 1, 2, 2, 2 }, Column(oTasks, "TASK_LEVEL"));
            // TASK_CODE holds the file's unique IDs as text, 11 to 14. IS_MILESTONE is now a 0/1
            // int, and SCH_START_DATE is a DateTime instead of the text that the bulk import
            // reads.
            Assert.Equal(new object[] { "11", "12", "13", "14" }, Column(oTasks, "TASK_CODE"));
            Assert.Equal(new object[] { 0, 0, 0, 1 }, Column(oTasks, "IS_MILESTONE"));
            Assert.Equal(new object[] { "", "", "2FS+2 days", "" }, Column(oTasks, "PREDECESSORS"));
            Assert.Equal(new DateTime(2026, 3, 6, 8, 0, 0), oTasks.Rows[2]["SCH_START_DATE"]);
            // Every row carries the WBS 8000 that was given to the interface's constructor.
            Assert.All(Column(oTasks, "WBS_ID"), v => Assert.Equal(8000, v));
        }

        [Fact]
        public void SubtaskImportWritesTheTasksUnderTheChosenTaskWithTheirLink()
        {
            // WBS 8000 with the chosen task 8001; genealogy 8801 the default task genealogy, at
            // the task level 88 that the test adds for its run.
            Execute("DELETE FROM TASK_LINKED_WBS_DTL WHERE TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID = 8000)",
                "DELETE FROM TASK_LINKED_WBS WHERE WBS_ID = 8000",
                "DELETE FROM WBS_DETAILS WHERE WBS_ID = 8000 OR TASK_ID = 8001",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 8000",
                "DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 88",
                "DELETE FROM DP_LEVEL_TASK WHERE GENO_KEY = 8801",
                "DELETE FROM GENEALOGY WHERE GENO_KEY = 8801",
                "INSERT INTO WBS_HEADER (WBS_ID, WBS_NAME) VALUES (8000, N'Site')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, SLNO, TASK_REVNO, TASK_LEVEL, TASK_NAME, STATUS, IS_DELETED) VALUES (8001, 8000, 1, 0, 1, N'Works', 0, 0)",
                "INSERT INTO LEVEL_MASTER (OBJECT, LEVEL_NUMBER) VALUES (1, 88)",
                "INSERT INTO GENEALOGY (GENO_KEY, OBJECT, LEVEL_NUMBER, GENEALOGY_STRING) VALUES (8801, 1, 88, N'Site.Works')",
                "INSERT INTO DP_LEVEL_TASK (GENO_KEY, IS_DOCUMENT_TASK) VALUES (8801, 0)");
            // The finally block deletes only the added LEVEL_MASTER row. The WBS 8000 rows and
            // genealogy 8801 stay until the deletes at the start of the next run remove them.
            try
            {
                DataSet dsIMPORT = PrepareSubtasks();
                // As ImportSubTaskFromMSProject (frmImportWizard.SubtaskImport.cs:149-155).
                MsProject_Interface otasks = new MsProject_Interface(ref oTools, 8000, 8001, new DataSet());
                DataSet dsUpdatedMSPTasks = new DataSet();
                // Starts true, so the assertion that follows shows that the call itself sets the
                // flag to false.
                bool bSuccessWithFailure = true;
                Assert.Equal(1, otasks.UpdateWrenchWBS(dsIMPORT.Tables[0], ref dsUpdatedMSPTasks, ref bSuccessWithFailure));
                Assert.False(bSuccessWithFailure);

                // Leaves out the chosen task 8001 and orders by SLNO, so the rows come in outline
                // order.
                DataTable oWritten = Query("SELECT TASK_ID, PARENT_ID, TASK_NAME, TASK_CODE, TASK_LEVEL, GENO_KEY, IS_SUMMARY, IS_MILESTONE, SCH_START_DATE " +
                    "FROM WBS_DETAILS WHERE WBS_ID = 8000 AND TASK_ID <> 8001 ORDER BY SLNO");
                Assert.Equal(new object[] { "Foundations", "Excavation", "Pour concrete", "Foundations done" }, Column(oWritten, "TASK_NAME"));
                object oFoundations = oWritten.Rows[0]["TASK_ID"];
                // Foundations hangs under the chosen task 8001, and the other three hang under
                // Foundations' new database id. The file's outline therefore sits one level below
                // 8001: levels 2 and 3 instead of the prepared 1 and 2.
                Assert.Equal(new[] { 8001, oFoundations, oFoundations, oFoundations }, Column(oWritten, "PARENT_ID"));
                Assert.Equal(new object[] { "11", "12", "13", "14" }, Column(oWritten, "TASK_CODE"));
                Assert.Equal(new object[] { 2, 3, 3, 3 }, Column(oWritten, "TASK_LEVEL"));
                // Every written task takes genealogy 8801, set up above as the default task
                // genealogy.
                Assert.All(Column(oWritten, "GENO_KEY"), v => Assert.Equal(8801, v));
                Assert.Equal(new object[] { 1, 0, 0, 0 }, Column(oWritten, "IS_SUMMARY"));
                Assert.Equal(new object[] { 0, 0, 0, 1 }, Column(oWritten, "IS_MILESTONE"));
                Assert.Equal(new DateTime(2026, 3, 6, 8, 0, 0), oWritten.Rows[2]["SCH_START_DATE"]);

                // The link is stored with the predecessor's database id and type FS. The lag of
                // "2FS+2 days" becomes the number 2.
                DataTable oLinks = Query("SELECT PRE_TASK_ID, TYPE, LAG FROM TASK_LINKED_WBS_DTL WHERE TASK_ID = " + oWritten.Rows[2]["TASK_ID"]);
                Assert.Equal(new object[] { oWritten.Rows[1]["TASK_ID"], "FS", 2m }, oLinks.Rows.Cast<DataRow>().Single().ItemArray);

                // SaveFIleDetailsForMSP (frmImportWizard.SubtaskImport.cs:335-343) stamps these tasks by TASK_ID and TASK_CODE.
                Assert.Equal(Column(oWritten, "TASK_ID").Zip(Column(oWritten, "TASK_CODE"), (i, c) => i + ":" + c),
                    dsUpdatedMSPTasks.Tables[0].Rows.Cast<DataRow>().Select(r => r["TASK_ID"] + ":" + r["TASK_CODE"]));
            }
            finally
            {
                // Runs even when an assertion above fails.
                Execute("DELETE FROM LEVEL_MASTER WHERE OBJECT = 1 AND LEVEL_NUMBER = 88");
            }
        }

        [Fact]
        public void AFileThatIsNoProjectFileIsRefusedAsAnInvalidFile()
        {
            // frmImportWizard.ImportWbs.cs:1053 shows "Failed to collect Ms Project details." for this
            // text; frmImportWizard.MsProjectTaskList.cs:43 and frmExportToWBS.cs:297 for any -1.
            string sNoProject = Path.Combine(sData, "Tasks.xlsx");
            DataSet oDs = new DataSet();
            // The file in the Data folder is not a project, so the call is refused because of its
            // content.
            Assert.Equal(-1, new MsProject_Interface().Get_MsProjectDetails(sNoProject, ref oDs, ref sErr));
            Assert.Equal("Invalid file selected.", sErr);

            // The overload with out parameters and the cConverter class must return the same -1
            // and the same message.
            string sOutErr;
            Assert.Equal(-1, new MsProject_Interface().Get_MsProjectDetails(sNoProject, out oDs, out sOutErr));
            Assert.Equal("Invalid file selected.", sOutErr);
            // Cleared so that the last assertion shows cConverter wrote the message itself,
            // instead of the earlier text remaining.
            sErr = string.Empty;
            Assert.Equal(-1, new cConverter().Get_MsProjectDetails(sNoProject, ref oDs, ref sErr));
            Assert.Equal("Invalid file selected.", sErr);
        }
    }
}
