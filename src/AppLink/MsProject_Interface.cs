using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Nucleus_GateWay;
using Shared;

namespace AppLink
{
    /// <summary>
    /// Reads the tasks of an MS Project file through MS Project, for the wizard's MS Project
    /// jobs: the task list of a bulk import or bulk update (Get_MsProjectDetails), and the
    /// subtasks of one task of a work breakdown (ReadMSPTasks, GetWrenchTaskTemplate,
    /// PrepareImportData, UpdateWrenchWBS).
    /// </summary>
    public class MsProject_Interface
    {
        /// <summary>
        /// The text the wizard looks for to tell the user that the chosen file is no project
        /// file (frmImportWizard.ImportWbs.cs:1053).
        /// </summary>
        private const string INVALID_FILE = "Invalid file selected.";

        /// <summary>
        /// How dates go into the text columns of PROJECT_FILE: a form that reads back under any
        /// culture.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private Tools oTools;
        private int iWbsId;
        private int iTaskId;
        private MSProject.Application oMsProject;

        /// <summary>
        /// For reading a project file's task list only.
        /// </summary>
        public MsProject_Interface()
        {
        }

        /// <summary>
        /// For bringing the tasks of a project file in as subtasks of the task viTaskId of the
        /// work breakdown viWbsId. voDsWBS, the caller's tasks of that work breakdown, is not
        /// kept: the parent task is read from the database when the subtasks are written.
        /// </summary>
        public MsProject_Interface(ref Tools roTools, int viWbsId, int viTaskId, DataSet voDsWBS)
        {
            oTools = roTools;
            iWbsId = viWbsId;
            iTaskId = viTaskId;
        }

        /// <summary>
        /// Reads the tasks of the project file vsFilePath into a new roDsProject whose first
        /// table, PROJECT_FILE, holds one row per task in outline order (see ReadTasks) and
        /// closes MS Project again. Returns 1, or -1 with the reason in rsErr: "Invalid file
        /// selected." when MS Project cannot open the file as a project.
        /// </summary>
        public int Get_MsProjectDetails(string vsFilePath, ref DataSet roDsProject, ref string rsErr)
        {
            try
            {
                return ReadMSPTasks(vsFilePath, ref roDsProject, ref rsErr);
            }
            finally
            {
                SaveAndQuit();
            }
        }

        /// <summary>
        /// Opens the project file vsFilePath in MS Project and reads its tasks into a new
        /// roDsMSP, table PROJECT_FILE (see ReadTasks). MS Project stays open until SaveAndQuit.
        /// Returns 1, or -1 with the reason in rsErr: "Invalid file selected." when MS Project
        /// cannot open the file as a project.
        /// </summary>
        public int ReadMSPTasks(string vsFilePath, ref DataSet roDsMSP, ref string rsErr)
        {
            try
            {
                if (oMsProject == null) oMsProject = new MSProject.Application();
                try
                {
                    oMsProject.FileOpenEx(vsFilePath);
                }
                catch (Exception exOpen)
                {
                    rsErr = INVALID_FILE;
                    Log(exOpen, "ReadMSPTasks");
                    return -1;
                }
                DataSet oDs = new DataSet();
                oDs.Tables.Add(ReadTasks(oMsProject.ActiveProject));
                roDsMSP = oDs;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "ReadMSPTasks");
                return -1;
            }
        }

        /// <summary>
        /// The table PROJECT_FILE of a project's tasks, one row per task in outline order:
        /// SL_NO the outline number ("1", "1.2": a task's parent is the row whose SL_NO is its
        /// own without the last part), TASK_LEVEL the outline level (1 at the top), TASK_ID the
        /// task's ID (its row number, by which PREDECESSORS names it), ID its unique ID, TASK_NAME,
        /// SCH_START_DATE and SCH_FINISH_DATE, ACT_START_DATE and ACT_FINISH_DATE (empty until
        /// reached), dates as text "yyyy-MM-dd HH:mm:ss"; DURATION the duration in working minutes
        /// (its readers divide by 60), BUDGETED_DURATION in working days, PERCENT_COMPLETED 0 to 100, IS_SUMMARY 1 or 0, IS_MILESTONE
        /// true or false, RES_NAME the resource names and PREDECESSORS the predecessors as MS
        /// Project writes them, both separated by commas ("2,3SS+2 days").
        /// </summary>
        private DataTable ReadTasks(MSProject.Project voProject)
        {
            DataTable oTable = new DataTable("PROJECT_FILE");
            oTable.Columns.Add("SL_NO", typeof(string));
            oTable.Columns.Add("TASK_LEVEL", typeof(int));
            oTable.Columns.Add("TASK_ID", typeof(int));
            oTable.Columns.Add("ID", typeof(int));
            oTable.Columns.Add("TASK_NAME", typeof(string));
            oTable.Columns.Add("SCH_START_DATE", typeof(string));
            oTable.Columns.Add("SCH_FINISH_DATE", typeof(string));
            oTable.Columns.Add("ACT_START_DATE", typeof(string));
            oTable.Columns.Add("ACT_FINISH_DATE", typeof(string));
            oTable.Columns.Add("DURATION", typeof(decimal));
            oTable.Columns.Add("BUDGETED_DURATION", typeof(decimal));
            oTable.Columns.Add("PERCENT_COMPLETED", typeof(int));
            oTable.Columns.Add("IS_SUMMARY", typeof(int));
            oTable.Columns.Add("IS_MILESTONE", typeof(bool));
            oTable.Columns.Add("RES_NAME", typeof(string));
            oTable.Columns.Add("PREDECESSORS", typeof(string));

            foreach (MSProject.Task oTask in voProject.Tasks)
            {
                decimal dDays = Math.Round((decimal)(oTask.Duration / (voProject.HoursPerDay * 60)), 4);
                oTable.Rows.Add(oTask.OutlineNumber, oTask.OutlineLevel, oTask.ID, oTask.UniqueID, oTask.Name,
                    oTask.Start.ToString(DATE_FORMAT, CultureInfo.InvariantCulture),
                    oTask.Finish.ToString(DATE_FORMAT, CultureInfo.InvariantCulture),
                    DateText(oTask.ActualStart), DateText(oTask.ActualFinish), Math.Round((decimal)oTask.Duration), dDays,
                    oTask.PercentComplete, oTask.Summary ? 1 : 0, oTask.Milestone, oTask.ResourceNames, oTask.Predecessors);
            }
            oTable.AcceptChanges();
            return oTable;
        }

        /// <summary>
        /// An actual date of MS Project as text, or DBNull for its "NA" (not reached yet).
        /// </summary>
        private object DateText(object voDate)
        {
            return voDate is DateTime ? (object)((DateTime)voDate).ToString(DATE_FORMAT, CultureInfo.InvariantCulture) : DBNull.Value;
        }

        /// <summary>
        /// Makes roDsImport a new set holding the empty table IMPORT_TASKS of the subtasks to
        /// write, which PrepareImportData fills, the review form (FrmMSProjectImportSubtask)
        /// shows and UpdateWrenchWBS writes: TASK_ID (the task's ID in the project file),
        /// PARENT_ID (its outline parent's TASK_ID; empty at the top of the outline, for a
        /// subtask straight under the chosen task), TASK_LEVEL (1 straight under the chosen
        /// task), TASK_NAME, TASK_CODE (the task's unique ID in the file), SCH_START_DATE,
        /// SCH_FINISH_DATE, ACT_START_DATE, ACT_FINISH_DATE, BUDGETED_DURATION (working days),
        /// WORK_PERCENT, CUST_WEIGHTAGE, IS_MILESTONE, PREDECESSORS (as PROJECT_FILE has them),
        /// REMARKS, ERROR, WARNING and EXTERNAL_APLNIK_ID (the linked project file's id); and for
        /// the review form only WBS_ID, TASK_REVNO and SLNO (the place in the file, from 1), which
        /// the gateway sets itself for a new task. Returns 1, or -1 when the set cannot be built.
        /// </summary>
        public int GetWrenchTaskTemplate(ref DataSet roDsImport)
        {
            try
            {
                DataSet oDs = new DataSet();
                DataTable oTable = oDs.Tables.Add("IMPORT_TASKS");
                oTable.Columns.Add("TASK_ID", typeof(int));
                oTable.Columns.Add("PARENT_ID", typeof(int));
                oTable.Columns.Add("WBS_ID", typeof(int));
                oTable.Columns.Add("TASK_REVNO", typeof(int));
                oTable.Columns.Add("SLNO", typeof(int));
                oTable.Columns.Add("TASK_LEVEL", typeof(int));
                oTable.Columns.Add("TASK_NAME", typeof(string));
                oTable.Columns.Add("TASK_CODE", typeof(string));
                oTable.Columns.Add("SCH_START_DATE", typeof(DateTime));
                oTable.Columns.Add("SCH_FINISH_DATE", typeof(DateTime));
                oTable.Columns.Add("ACT_START_DATE", typeof(DateTime));
                oTable.Columns.Add("ACT_FINISH_DATE", typeof(DateTime));
                oTable.Columns.Add("BUDGETED_DURATION", typeof(decimal));
                oTable.Columns.Add("WORK_PERCENT", typeof(decimal));
                oTable.Columns.Add("CUST_WEIGHTAGE", typeof(decimal));
                oTable.Columns.Add("IS_MILESTONE", typeof(int));
                oTable.Columns.Add("PREDECESSORS", typeof(string));
                oTable.Columns.Add("REMARKS", typeof(string));
                oTable.Columns.Add("ERROR", typeof(string));
                oTable.Columns.Add("WARNING", typeof(string));
                oTable.Columns.Add("EXTERNAL_APLNIK_ID", typeof(string));
                roDsImport = oDs;
                return 1;
            }
            catch (Exception ex)
            {
                Log(ex, "GetWrenchTaskTemplate");
                return -1;
            }
        }

        /// <summary>
        /// Fills IMPORT_TASKS of roDsImport (from GetWrenchTaskTemplate) with one row per task of
        /// roDsMSP (from ReadMSPTasks), for the work breakdown viWbsId: the outline becomes
        /// TASK_ID / PARENT_ID links, the customer weightage is 1 as in the wizard's other MS
        /// Project imports (frmImportWizard.MsProjectBulkImport.cs:341), and EXTERNAL_APLNIK_ID gets viMPPID, the
        /// id of the linked project file, when there is one (above 0). roDsWBS is not read: the
        /// parent task is read from the database when the subtasks are written. Returns 1, or -1
        /// when a row cannot be made.
        /// </summary>
        public int PrepareImportData(int viWbsId, int viMPPID, ref DataSet roDsWBS, ref DataSet roDsMSP, ref DataSet roDsImport)
        {
            try
            {
                DataTable oTable = roDsImport.Tables[0];
                Dictionary<string, int> oIdByOutline = new Dictionary<string, int>();
                int iSlNo = 0;
                foreach (DataRow oTask in roDsMSP.Tables[0].Rows)
                {
                    string sOutline = oTask["SL_NO"].ToString();
                    int iDot = sOutline.LastIndexOf('.');
                    int iParentId;
                    oIdByOutline[sOutline] = (int)oTask["TASK_ID"];

                    DataRow oRow = oTable.NewRow();
                    oRow["TASK_ID"] = oTask["TASK_ID"];
                    if (iDot > 0 && oIdByOutline.TryGetValue(sOutline.Substring(0, iDot), out iParentId))
                        oRow["PARENT_ID"] = iParentId;
                    oRow["WBS_ID"] = viWbsId;
                    oRow["TASK_REVNO"] = 0;
                    oRow["SLNO"] = ++iSlNo;
                    oRow["TASK_LEVEL"] = oTask["TASK_LEVEL"];
                    oRow["TASK_NAME"] = oTask["TASK_NAME"];
                    oRow["TASK_CODE"] = oTask["ID"].ToString();
                    oRow["SCH_START_DATE"] = DateValue(oTask["SCH_START_DATE"]);
                    oRow["SCH_FINISH_DATE"] = DateValue(oTask["SCH_FINISH_DATE"]);
                    oRow["ACT_START_DATE"] = DateValue(oTask["ACT_START_DATE"]);
                    oRow["ACT_FINISH_DATE"] = DateValue(oTask["ACT_FINISH_DATE"]);
                    oRow["BUDGETED_DURATION"] = oTask["BUDGETED_DURATION"];
                    oRow["WORK_PERCENT"] = oTask["PERCENT_COMPLETED"];
                    oRow["CUST_WEIGHTAGE"] = 1;
                    oRow["IS_MILESTONE"] = (bool)oTask["IS_MILESTONE"] ? 1 : 0;
                    oRow["PREDECESSORS"] = oTask["PREDECESSORS"];
                    if (viMPPID > 0) oRow["EXTERNAL_APLNIK_ID"] = viMPPID.ToString();
                    oTable.Rows.Add(oRow);
                }
                roDsImport.AcceptChanges();
                return 1;
            }
            catch (Exception ex)
            {
                Log(ex, "PrepareImportData");
                return -1;
            }
        }

        /// <summary>
        /// A date of PROJECT_FILE (text, or DBNull) as a date.
        /// </summary>
        private object DateValue(object voText)
        {
            return voText == DBNull.Value ? DBNull.Value : (object)DateTime.ParseExact((string)voText, DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the tasks voDtTasks (IMPORT_TASKS of PrepareImportData, as the user left them)
        /// to the work breakdown under the task given to the constructor: those of the linked file
        /// (EXTERNAL_APLNIK_ID) that an earlier import brought in are changed in one bulk update,
        /// the others become new tasks in one bulk import of the gateway: each with its outline parent (a row of voDtTasks, or the
        /// chosen task for a row without one), its level below the chosen task, the default task
        /// genealogy (which the wizard made sure of before reading the file,
        /// frmImportWizard.MsProjectBulkImport.cs:675, and which the MS Project bulk import gives every task,
        /// frmImportWizard.MsProjectBulkImport.cs:51), its name, code, dates, duration, percent complete,
        /// customer weightage, milestone flag, remarks and linked file, and its links to the
        /// predecessors among the rows. A row the gateway refuses gets the reason in ERROR (a
        /// warning in WARNING). roDsUpdated gets a new table IMPORTED_TASKS with TASK_ID (the new
        /// task) and TASK_CODE of every task written; rbSuccessWithFailure is true when some
        /// rows were written and some not. Returns 1 when at least one task was written, else -1.
        /// </summary>
        public int UpdateWrenchWBS(DataTable voDtTasks, ref DataSet roDsUpdated, ref bool rbSuccessWithFailure)
        {
            try
            {
                string sErr = string.Empty;
                DataSet oDsParent = null;
                string[] sSql = { "*,SELECT TASK_LEVEL FROM WBS_DETAILS WHERE TASK_ID = " + iTaskId.ToString(CultureInfo.InvariantCulture) };
                if (oTools.GetData(oTools.Native, sSql, ref oDsParent, ref sErr) != 1) throw new Exception(sErr);
                int iParentLevel = oDsParent.Tables[0].Rows.Count > 0 && oDsParent.Tables[0].Rows[0]["TASK_LEVEL"] != DBNull.Value
                    ? Convert.ToInt32(oDsParent.Tables[0].Rows[0]["TASK_LEVEL"]) : 0;

                int iGenoKey = 0;
                LevelManager.LevelTools oLevelTools = new LevelManager.LevelTools(ref oTools);
                if (oLevelTools.GetDefaultTaskGenealogy(ref iGenoKey, ref sErr) != 1) throw new Exception(sErr);
                if (iGenoKey <= 0) throw new Exception(WMsg.MsgManager.GetMessage("M_6549"));

                // The subtasks an earlier import brought in from the linked file (their
                // EXTERNAL_APPLINK_ID, TASK_CODE "<link>_<the row's TASK_CODE>",
                // frmImportWizard.SubtaskImport.cs:335-348) are changed in place, keyed here by the row's
                // TASK_ID; the other rows become new tasks.
                Dictionary<int, int> oExisting = new Dictionary<int, int>();
                List<DataRow> oRows = voDtTasks.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
                int iLink;
                if (oRows.Count > 0 && int.TryParse(oRows[0]["EXTERNAL_APLNIK_ID"].ToString(), out iLink) && iLink > 0)
                {
                    DataSet oDsLinked = null;
                    sSql[0] = "*,SELECT TASK_ID, TASK_CODE FROM WBS_DETAILS WHERE WBS_ID = " + iWbsId.ToString(CultureInfo.InvariantCulture) +
                        " AND EXTERNAL_APPLINK_ID = " + iLink.ToString(CultureInfo.InvariantCulture) + " AND ISNULL(IS_DELETED, 0) = 0";
                    if (oTools.GetData(oTools.Native, sSql, ref oDsLinked, ref sErr) != 1) throw new Exception(sErr);
                    foreach (DataRow oLinked in oDsLinked.Tables[0].Rows)
                        foreach (DataRow oTask in oRows.Where(r => iLink + "_" + r["TASK_CODE"] == oLinked["TASK_CODE"].ToString()))
                            oExisting[Convert.ToInt32(oTask["TASK_ID"])] = Convert.ToInt32(oLinked["TASK_ID"]);
                }

                cWorkBreakdownStructure oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
                DataSet oDsRequest = null, oDsChange = null;
                if (oWorkBreakdownStructure.GetSchemaBulkOperation(ref oDsRequest, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success
                    || oWorkBreakdownStructure.GetSchemaBulkOperation(ref oDsChange, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);
                foreach (DataTable oDtMain in new[] { oDsRequest.Tables["INPUT_MAIN"], oDsChange.Tables["INPUT_MAIN"] })
                {
                    oDtMain.Columns.Add("PARENT_ID", typeof(int));
                    oDtMain.Columns.Add("TASK_LEVEL", typeof(int));
                    oDtMain.Columns.Add("GENO_KEY", typeof(int));
                    oDtMain.Columns.Add("TASK_NAME", typeof(string));
                    oDtMain.Columns.Add("TASK_CODE", typeof(string));
                    oDtMain.Columns.Add("SCH_START_DATE", typeof(DateTime));
                    oDtMain.Columns.Add("SCH_FINISH_DATE", typeof(DateTime));
                    oDtMain.Columns.Add("ACT_START_DATE", typeof(DateTime));
                    oDtMain.Columns.Add("ACT_FINISH_DATE", typeof(DateTime));
                    oDtMain.Columns.Add("BUDGETED_DURATION", typeof(decimal));
                    oDtMain.Columns.Add("PERCENT_COMPLETED", typeof(decimal));
                    oDtMain.Columns.Add("CUST_WEIGHTAGE", typeof(decimal));
                    oDtMain.Columns.Add("IS_MILESTONE", typeof(int));
                    oDtMain.Columns.Add("REMARKS", typeof(string));
                    oDtMain.Columns.Add("EXTERNAL_APPLINK_ID", typeof(string));
                }

                // A new row names its task by minus its ID in the file, so that a parent or
                // predecessor missing from the rows can never be taken for an existing task; a
                // task of the file already in the work breakdown is named by its TASK_ID.
                HashSet<int> oIds = new HashSet<int>(oRows.Select(r => Convert.ToInt32(r["TASK_ID"])));
                Func<int, int> TaskOf = i => oExisting.ContainsKey(i) ? oExisting[i] : -i;
                foreach (DataRow oTask in oRows)
                {
                    int iId = Convert.ToInt32(oTask["TASK_ID"]);
                    bool bExisting = oExisting.ContainsKey(iId);
                    DataSet oDsTarget = bExisting ? oDsChange : oDsRequest;
                    DataRow oRow = oDsTarget.Tables["INPUT_MAIN"].NewRow();
                    oRow["PROCESS_ID"] = iId;
                    oRow["TASK_ID"] = TaskOf(iId);
                    if (oTask["PARENT_ID"] != DBNull.Value) oRow["PARENT_ID"] = TaskOf(Convert.ToInt32(oTask["PARENT_ID"]));
                    oRow["TASK_LEVEL"] = iParentLevel + Convert.ToInt32(oTask["TASK_LEVEL"]);
                    if (!bExisting) oRow["GENO_KEY"] = iGenoKey;
                    foreach (string sColumn in new[] { "TASK_NAME", "TASK_CODE", "SCH_START_DATE", "SCH_FINISH_DATE", "ACT_START_DATE",
                        "ACT_FINISH_DATE", "BUDGETED_DURATION", "CUST_WEIGHTAGE", "IS_MILESTONE", "REMARKS" })
                        oRow[sColumn] = oTask[sColumn];
                    oRow["PERCENT_COMPLETED"] = oTask["WORK_PERCENT"];
                    oRow["EXTERNAL_APPLINK_ID"] = oTask["EXTERNAL_APLNIK_ID"];
                    oDsTarget.Tables["INPUT_MAIN"].Rows.Add(oRow);

                    // "3", "3SS", "3FS+2 days": the predecessor's ID, the link type, the lag in days.
                    foreach (string sLink in oTask["PREDECESSORS"].ToString().Split(','))
                    {
                        Match oLink = Regex.Match(sLink.Trim(), @"^(\d+)(FS|SS|FF|SF)?([+-]\d+(?:\.\d+)?)?", RegexOptions.IgnoreCase);
                        int iPredecessor;
                        if (!oLink.Success || !int.TryParse(oLink.Groups[1].Value, out iPredecessor) || !oIds.Contains(iPredecessor)
                            || bExisting && !oExisting.ContainsKey(iPredecessor)) continue;
                        DataRow oLinkRow = oDsTarget.Tables["INPUT_TASK_LINKED_WBS"].NewRow();
                        oLinkRow["PROCESS_ID"] = iId;
                        oLinkRow["TASK_ID"] = TaskOf(iId);
                        oLinkRow["PRE_TASK_ID"] = TaskOf(iPredecessor);
                        oLinkRow["TYPE"] = oLink.Groups[2].Success ? oLink.Groups[2].Value.ToUpperInvariant() : "FS";
                        oLinkRow["LAG"] = oLink.Groups[3].Value;
                        oDsTarget.Tables["INPUT_TASK_LINKED_WBS"].Rows.Add(oLinkRow);
                    }
                    if (bExisting) oDsChange.Tables["INPUT_MAIN"].Rows[oDsChange.Tables["INPUT_MAIN"].Rows.Count - 1]["CAN_UPDATE_PRED_DETAILS"] = 1;
                }

                if (oDsChange.Tables["INPUT_MAIN"].Rows.Count > 0
                    && oWorkBreakdownStructure.BulkUpdate(ref oDsChange, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);
                if (oDsRequest.Tables["INPUT_MAIN"].Rows.Count > 0
                    && oWorkBreakdownStructure.BulkImport(ref oDsRequest, iWbsId, iTaskId, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);

                DataSet oDsUpdated = new DataSet();
                DataTable oDtUpdated = oDsUpdated.Tables.Add("IMPORTED_TASKS");
                oDtUpdated.Columns.Add("TASK_ID", typeof(int));
                oDtUpdated.Columns.Add("TASK_CODE", typeof(string));
                foreach (DataRow oResult in oDsChange.Tables["INPUT_MAIN"].Rows.Cast<DataRow>().Concat(oDsRequest.Tables["INPUT_MAIN"].Rows.Cast<DataRow>()))
                {
                    DataRow oTask = oRows.First(r => Convert.ToInt32(r["TASK_ID"]) == Convert.ToInt32(oResult["PROCESS_ID"]));
                    int iStatus = Convert.ToInt32(oResult["_PROCESS_STATUS_"]);
                    if (iStatus == -1)
                        oTask["ERROR"] = oResult["_NUCLEUS_ERROR_MESSAGE_"];
                    else
                    {
                        if (iStatus == 2) oTask["WARNING"] = oResult["_NUCLEUS_ERROR_MESSAGE_"];
                        oDtUpdated.Rows.Add(oResult["TASK_ID"], oResult["TASK_CODE"]);
                    }
                }
                roDsUpdated = oDsUpdated;
                rbSuccessWithFailure = oDtUpdated.Rows.Count > 0 && oDtUpdated.Rows.Count < oRows.Count;
                return oDtUpdated.Rows.Count > 0 ? 1 : -1;
            }
            catch (Exception ex)
            {
                Log(ex, "UpdateWrenchWBS");
                return -1;
            }
        }

        /// <summary>
        /// Closes MS Project, which ReadMSPTasks left open. Nothing is saved: nothing here changes
        /// the project file.
        /// </summary>
        public void SaveAndQuit()
        {
            if (oMsProject != null)
            {
                oMsProject.Quit();
                oMsProject = null;
            }
        }

        /// <summary>
        /// Writes an error to the error log, when the caller gave the program's Tools.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            if (oTools != null) oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "MsProject_Interface", "AppLink");
        }
    }

    /// <summary>
    /// Get_MsProjectDetails for callers that pass out arguments (frmExportToWBS.ValidationDisplay.cs:923), next
    /// to the ref form of MsProject_Interface (frmImportWizard.ImportWbs.cs:1039): C# cannot overload a
    /// method on ref and out alone, so this form is an extension method.
    /// </summary>
    public static class MsProject_InterfaceOut
    {
        /// <summary>
        /// MsProject_Interface.Get_MsProjectDetails with out arguments: roDsProject is null and
        /// rsErr holds the reason when it returns -1.
        /// </summary>
        public static int Get_MsProjectDetails(this MsProject_Interface voInterface, string vsFilePath, out DataSet roDsProject, out string rsErr)
        {
            roDsProject = null;
            rsErr = string.Empty;
            return voInterface.Get_MsProjectDetails(vsFilePath, ref roDsProject, ref rsErr);
        }
    }
}
