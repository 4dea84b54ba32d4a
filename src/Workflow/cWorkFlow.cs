using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Workflow
{
    /// <summary>
    /// The workflows of objects (tasks 'TSK', documents 'DOC', ...): whether an object runs in
    /// one (WF_RUN), what a workflow team's stages are (WF_TEAM_STAGE_DET), who works for a team
    /// in a project, and sending tasks into their teams' workflows. A run in progress has STATUS
    /// 0 in WF_RUN; its open stage has STATUS 0 in WF_RUN_STAGE_STATUS, and the users it is sent
    /// to are rows of ROUTE_SUB_TYPE 2 in WF_RUN_ROUTING_HISTORY (frmImportWizard.ColumnCaptions.cs:617-655).
    /// Every function returns 1, or -1 with the error in its ref string.
    /// </summary>
    public class cWorkFlow
    {
        /// <summary>
        /// The workflow team that stands for a single user, the task's workspace user, rather
        /// than a team (frmImportWizard.RuleSetsAndFormClosed.cs:200-203).
        /// </summary>
        private const int WORKSPACE_USER_TEAM = 1;

        /// <summary>
        /// The kinds of object that run in workflows.
        /// </summary>
        private static readonly string[] saObjectTypes = { "DOC", "DCN", "DCR", "MOM", "TSK", "PRT", "BOM" };

        private Shared.Tools oTools;

        /// <summary>
        /// Works on the database of roTools.
        /// </summary>
        public cWorkFlow(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Whether the object viObjectId of the kind vsObjectType has a workflow run: rbHasWF is
        /// true when it has one, and riNotActive then takes the STATUS of its latest run (0 while
        /// it runs); without a run rbHasWF is false and riNotActive 1. An id below 1 or an unknown
        /// kind gives -1. The wizard keeps a copy of this check (frmImportWizard.ImportData.cs:352).
        /// </summary>
        public int HasWorkFlow(int viObjectId, string vsObjectType, ref bool rbHasWF, ref int riNotActive, ref string rsErr)
        {
            if (viObjectId < 1 || !saObjectTypes.Contains(vsObjectType))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), viObjectId < 1 ? 2222404 : 2222405, true);
                return -1;
            }
            try
            {
                DataSet oDs = null;
                string[] sSql = { "*,SELECT RUN_ID, STATUS FROM WF_RUN WHERE OBJECT_ID = " + viObjectId +
                                   " AND OBJECT_TYPE = N'" + oTools.CompileSQL(vsObjectType) + "' ORDER BY RUN_ID DESC" };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1)
                    throw new Exception(rsErr);
                rbHasWF = oDs.Tables[0].Rows.Count > 0;
                riNotActive = rbHasWF ? Convert.ToInt32(oDs.Tables[0].Rows[0]["STATUS"]) : 1;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "HasWorkFlow");
                return -1;
            }
        }

        /// <summary>
        /// True when the workflow team viWfTeamId has a release or transmittal stage
        /// (WF_TEAM_STAGE_DET.STAGE_TYPE 2 or 3, as the wizard tells them, frmImportWizard.ValidationThread.cs:376
        /// and its copy of this check, frmImportWizard.ImportData.cs:406); false for no team (0 or less)
        /// and, logged, when the stages cannot be read. The stages are the
        /// team's alone, so the object (viObjectId of the kind vsObjectType) the team is meant for
        /// does not change the answer.
        /// </summary>
        public bool IsWF_HavingTransmittalStage(int viObjectId, string vsObjectType, int viWfTeamId)
        {
            try
            {
                if (viWfTeamId <= 0) return false;
                DataSet oDs = null;
                string sErr = string.Empty;
                string[] sSql = { "*,SELECT COUNT(1) AS CNT FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = " + viWfTeamId +
                                  " AND (STAGE_TYPE = 2 OR STAGE_TYPE = 3)" };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr) != 1)
                    throw new Exception(sErr);
                return Convert.ToInt32(oDs.Tables[0].Rows[0]["CNT"]) > 0;
            }
            catch (Exception ex)
            {
                Log(ex, "IsWF_HavingTransmittalStage");
                return false;
            }
        }

        /// <summary>
        /// The users who can work the stages of the workflow team viWfTeamId in the project
        /// viOrderId: the enabled users the project puts into the user group of one of the
        /// team's stages (WF_TEAM_STAGE_DET.GROUP_CODE, ORDER_RES_GROUP), one row per user and
        /// group with LOGIN_NAME, USER_NAME and GROUP_CODE. The project's system viSystemId and
        /// area viAreaCodeId would narrow the pool to the users assigned to them, but no table
        /// assigns users to systems or areas, so the pool is the same for every system and area.
        /// </summary>
        public int GetResourcePool(int viWfTeamId, int viOrderId, int viSystemId, int viAreaCodeId, ref DataSet roDsPool, ref string rsErr)
        {
            try
            {
                string[] sSql = { "*,SELECT DISTINCT ORG.LOGIN_NAME, UM.USER_NAME, ORG.USER_GROUP_ID AS GROUP_CODE " +
                                  "FROM WF_TEAM_STAGE_DET WTS " +
                                  "INNER JOIN ORDER_RES_GROUP ORG ON ORG.USER_GROUP_ID = WTS.GROUP_CODE AND ORG.ORDER_ID = " + viOrderId + " " +
                                  "INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = ORG.LOGIN_NAME " +
                                  "WHERE WTS.WF_TEAM_ID = " + viWfTeamId + " AND ISNULL(UM.USERDISABLED, 0) <> 1 " +
                                  "ORDER BY ORG.LOGIN_NAME, GROUP_CODE" };
                if (oTools.GetData(oTools.Native, sSql, ref roDsPool, ref rsErr) != 1)
                    throw new Exception(rsErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetResourcePool");
                return -1;
            }
        }

        /// <summary>
        /// The stages of the workflow team viWfTeamId with the days allotted to each
        /// (STAGE_NAME, TIME_ALLOT), whose sum is the lead time of a task the team works.
        /// </summary>
        public int GetLeadTime(int viWfTeamId, ref DataSet roDsStages, ref string rsErr)
        {
            try
            {
                string[] sSql = { "*,SELECT STAGE_NAME, TIME_ALLOT FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = " + viWfTeamId };
                if (oTools.GetData(oTools.Native, sSql, ref roDsStages, ref rsErr) != 1)
                    throw new Exception(rsErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "GetLeadTime");
                return -1;
            }
        }

        /// <summary>
        /// Sends each object of the first table of roDsObjects (OBJECT_ID, OBJECT_TYPE, ORDER_ID,
        /// WF_TEAM_ID, SYSTEM_ID, AREA_CODE_ID) into its team's workflow: a new run in progress
        /// with an open stage, sent to the team's resource pool in the object's project, or for
        /// the workspace user team to the users voDsResources gives the object (OBJECT_ID,
        /// LOGIN_NAME). An object already in a workflow, or with nobody to send it to, is not
        /// sent. Each object is written on its own, so one failure leaves the others sent. Every
        /// row gets _PROCESS_STATUS_ (1 sent, -1 not) and, when not sent, the reason in MESSAGE;
        /// roDsReturnVal gets a copy of the rows as table INPUT_MAIN. The caller's mail and
        /// assignment columns are left as they are: the module sends no mail. Returns 1 when
        /// every object was sent, else -1 with the reasons in rsErr.
        /// </summary>
        public int BulkAssign(ref DataSet roDsObjects, ref DataSet roDsReturnVal, DataSet voDsResources, ref string rsErr)
        {
            try
            {
                DataTable oObjects = roDsObjects.Tables[0];
                if (!oObjects.Columns.Contains("_PROCESS_STATUS_"))
                    oObjects.Columns.Add("_PROCESS_STATUS_", typeof(int));
                List<string> oFailures = new List<string>();
                int iRunId = MaxId("SELECT ISNULL(MAX(RUN_ID), 0) AS ID FROM WF_RUN");
                int iRoutingId = Math.Max(MaxId("SELECT ISNULL(MAX(ROUTING_ID), 0) AS ID FROM WF_RUN_STAGE_STATUS"),
                                          MaxId("SELECT ISNULL(MAX(ROUTING_ID), 0) AS ID FROM WF_RUN_ROUTING_HISTORY"));
                foreach (DataRow oRow in oObjects.Rows)
                {
                    string sErr = string.Empty;
                    if (Send(oRow, voDsResources, ++iRunId, ++iRoutingId, ref sErr) == 1)
                    {
                        oRow["_PROCESS_STATUS_"] = 1;
                        continue;
                    }
                    oRow["_PROCESS_STATUS_"] = -1;
                    oRow["MESSAGE"] = sErr;
                    oFailures.Add(oRow["OBJECT_ID"] + ": " + sErr);
                }
                DataTable oMain = oObjects.Copy();
                oMain.TableName = "INPUT_MAIN";
                roDsReturnVal = new DataSet();
                roDsReturnVal.Tables.Add(oMain);
                rsErr = string.Join("\n", oFailures);
                return oFailures.Count == 0 ? 1 : -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "BulkAssign");
                return -1;
            }
        }

        /// <summary>
        /// Sends the object of voRow into its team's workflow as run viRunId with the stage
        /// routing viRoutingId.
        /// </summary>
        private int Send(DataRow voRow, DataSet voDsResources, int viRunId, int viRoutingId, ref string rsErr)
        {
            int iObjectId = Convert.ToInt32(voRow["OBJECT_ID"]);
            string sType = voRow["OBJECT_TYPE"].ToString();
            bool bHasWF = false;
            int iNotActive = 0;
            if (HasWorkFlow(iObjectId, sType, ref bHasWF, ref iNotActive, ref rsErr) != 1)
                return -1;
            if (bHasWF)
            {
                rsErr = "The object is already in a workflow.";
                return -1;
            }

            int iTeamId, iOrderId, iSystemId, iAreaId;
            int.TryParse(voRow["WF_TEAM_ID"].ToString(), out iTeamId);
            int.TryParse(voRow["ORDER_ID"].ToString(), out iOrderId);
            int.TryParse(voRow["SYSTEM_ID"].ToString(), out iSystemId);
            int.TryParse(voRow["AREA_CODE_ID"].ToString(), out iAreaId);
            IEnumerable<DataRow> oUsers;
            if (iTeamId == WORKSPACE_USER_TEAM)
            {
                oUsers = voDsResources == null || voDsResources.Tables.Count == 0 ? new DataRow[0]
                    : voDsResources.Tables[0].Select("OBJECT_ID = " + iObjectId);
            }
            else
            {
                DataSet oDsPool = null;
                if (GetResourcePool(iTeamId, iOrderId, iSystemId, iAreaId, ref oDsPool, ref rsErr) != 1)
                    return -1;
                oUsers = oDsPool.Tables[0].Rows.Cast<DataRow>();
            }
            string[] sLogins = oUsers.Select(r => r["LOGIN_NAME"].ToString().Trim()).Where(s => s.Length > 0)
                                     .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            if (sLogins.Length == 0)
            {
                rsErr = "The workflow team has nobody to send the object to.";
                return -1;
            }

            List<string> oSql = new List<string> {
                "INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, STATUS) VALUES (" + viRunId + ", " + iObjectId + ", N'" + oTools.CompileSQL(sType) + "', 0)",
                "INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, ROUTING_ID, STATUS) VALUES (" + viRunId + ", " + viRoutingId + ", 0)" };
            foreach (string sLogin in sLogins)
                oSql.Add("INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, ROUTE_SUB_TYPE, SENT_TO, STATUS) VALUES (" +
                         viRoutingId + ", 2, N'" + oTools.CompileSQL(sLogin) + "', 0)");
            string[] sResults = null;
            return oTools.ExecuteSQL(oTools.Native, oSql.ToArray(), ref sResults, ref rsErr);
        }

        /// <summary>
        /// The number the query vsSql gives in its column ID.
        /// </summary>
        private int MaxId(string vsSql)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetData(oTools.Native, new[] { "*," + vsSql }, ref oDs, ref sErr) != 1)
                throw new Exception(sErr);
            return Convert.ToInt32(oDs.Tables[0].Rows[0]["ID"]);
        }

        /// <summary>
        /// Logs an error of the procedure vsProcedure.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "cWorkFlow", "Workflow");
        }
    }
}
