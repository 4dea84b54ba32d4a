using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Opens the program's dialogs for the module and hands the user's choice back through ref
    /// arguments, and works out the resources a workflow team brings to a task.
    /// </summary>
    public class CShowObj
    {
        private Tools oTools;

        /// <summary>
        /// The dialogs and workflow look-ups of the program's Tools voTools.
        /// </summary>
        public CShowObj(Tools voTools)
        {
            oTools = voTools;
        }

        /// <summary>
        /// Lets the user choose the layout of a task template for the work breakdown viWbsId.
        /// rbFail comes back true when the user confirmed, so that the caller goes on to generate
        /// the template; rbCancel carries the basic (true) or advanced (false) layout,
        /// rbSpreadSheetGear true when a saved template was chosen, and roDsTemplateInfo that
        /// template's mapping fields.
        /// </summary>
        public int WBSGenerateTemplate(ref Tools roTools, int viWbsId, ref bool rbSpreadSheetGear, ref bool rbFail, ref bool rbCancel, ref DataSet roDsTemplateInfo)
        {
            try
            {
                using (ImportWizard.frmGenerateTemplate oForm = new ImportWizard.frmGenerateTemplate(ref roTools))
                {
                    oForm.iWbsId = viWbsId;
                    oForm.ShowDialog();
                    rbFail = oForm.bOk;
                    rbCancel = oForm.bBasic;
                    rbSpreadSheetGear = oForm.bChooseCols;
                    roDsTemplateInfo = oForm.oDsTemplateFiels;
                }
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, roTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                try
                {
                    roTools.ErrorLog(ex.ToString(), ex.Message, "WBSGenerateTemplate", "CShowObj", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// What the workflow team viWfTeamId brings to the task viTaskId (revision viRevNo) of
        /// the project viOrderId, from the team's stages and resource pool as Workflow.cWorkFlow
        /// gives them (the same look-ups as WBSTools.QueriesAndResources.cs:356-440):
        /// roDsTeam: the team's stages with their days (STAGE_NAME, TIME_ALLOT, GetLeadTime).
        /// roDsTeamMembers, table MEMBERS: the task's resources, one row per user of the team's
        /// pool in the project (GetResourcePool), a user in several of its groups once, with the
        /// first group: TASK_ID, TASK_REVNO, LOGIN_NAME, GROUP_CODE, DURATION, the lead time
        /// shared evenly and rounded to two decimals as WBSTools.QueriesAndResources.cs:422-437 shares it.
        /// roDsResults, table REMOVED: the task's present resources (WBS_TASK_RESOURCE_DUR) that
        /// the team does not hold (TASK_ID, LOGIN_NAME).
        /// rdDuration gets the lead time (the sum of TIME_ALLOT), rdCost the duration at the
        /// project's man-hour rate (ORDER_MASTER.MAN_HOUR_RATE, as frmImportWizard.UpdateBulkImportFinalize.cs:307-314
        /// costs it), rdMatCost 0, as the program keeps no material of tasks.
        /// Not read: vbDocElement and viDocGenoKey (the caller has already chosen the team, also
        /// for a document task) and viDataType (the callers ask for the data sets, the only form
        /// given); viStructureId and viAreaId go to GetResourcePool, which cannot narrow the pool
        /// by them. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public int GetTaskWorkflowResources(int viWfTeamId, int viTaskId, int viRevNo, bool vbDocElement, int viDocGenoKey, int viOrderId,
            int viStructureId, int viAreaId, int viDataType, ref decimal rdCost, ref decimal rdDuration, ref decimal rdMatCost,
            ref DataSet roDsTeam, ref DataSet roDsTeamMembers, ref DataSet roDsResults, ref string rsErr)
        {
            try
            {
                Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
                DataSet oDsStages = null, oDsPool = null, oDs = null;
                if (oWorkflow.GetLeadTime(viWfTeamId, ref oDsStages, ref rsErr) != 1) throw new Exception(rsErr);
                if (oWorkflow.GetResourcePool(viWfTeamId, viOrderId, viStructureId, viAreaId, ref oDsPool, ref rsErr) != 1) throw new Exception(rsErr);
                string[] sSql = new string[]
                {
                    "PRESENT,SELECT TASK_ID, LOGIN_NAME FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = " + viTaskId,
                    "RATE,SELECT ISNULL(MAN_HOUR_RATE, 0) AS MAN_HOUR_RATE FROM ORDER_MASTER WHERE ORDER_ID = " + viOrderId
                };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1) throw new Exception(rsErr);

                decimal dLeadTime = 0;
                foreach (DataRow oStage in oDsStages.Tables[0].Rows)
                {
                    if (oStage["TIME_ALLOT"] != DBNull.Value) dLeadTime += Convert.ToDecimal(oStage["TIME_ALLOT"]);
                }

                DataTable oMembers = new DataTable("MEMBERS");
                oMembers.Columns.Add("TASK_ID", typeof(int));
                oMembers.Columns.Add("TASK_REVNO", typeof(int));
                oMembers.Columns.Add("LOGIN_NAME", typeof(string));
                oMembers.Columns.Add("GROUP_CODE", typeof(int));
                oMembers.Columns.Add("DURATION", typeof(decimal));
                HashSet<string> oLogins = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow oUser in oDsPool.Tables[0].Rows)
                {
                    if (oLogins.Add(oUser["LOGIN_NAME"].ToString()))
                        oMembers.Rows.Add(viTaskId, viRevNo, oUser["LOGIN_NAME"], oUser["GROUP_CODE"], 0m);
                }
                decimal dShare = oMembers.Rows.Count > 0 ? Math.Round(dLeadTime / oMembers.Rows.Count, 2) : 0;
                foreach (DataRow oMember in oMembers.Rows) oMember["DURATION"] = dShare;

                DataTable oRemoved = new DataTable("REMOVED");
                oRemoved.Columns.Add("TASK_ID", typeof(int));
                oRemoved.Columns.Add("LOGIN_NAME", typeof(string));
                foreach (DataRow oPresent in oDs.Tables["PRESENT"].Rows)
                {
                    if (!oLogins.Contains(oPresent["LOGIN_NAME"].ToString()))
                        oRemoved.Rows.Add(viTaskId, oPresent["LOGIN_NAME"]);
                }

                decimal dRate = oDs.Tables["RATE"].Rows.Count > 0 ? Convert.ToDecimal(oDs.Tables["RATE"].Rows[0]["MAN_HOUR_RATE"]) : 0;
                roDsTeam = oDsStages;
                roDsTeamMembers = new DataSet();
                roDsTeamMembers.Tables.Add(oMembers);
                roDsResults = new DataSet();
                roDsResults.Tables.Add(oRemoved);
                rdDuration = dLeadTime;
                rdCost = dLeadTime * dRate;
                rdMatCost = 0;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetTaskWorkflowResources", "CShowObj", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// The statements that make the users of voMembers (table 0: LOGIN_NAME, GROUP_CODE,
        /// DURATION, as GetTaskWorkflowResources gives them) resources of the task viTaskId in
        /// its revision viRevNo: one INSERT into WBS_TASK_RESOURCE_DUR per user, edited by the
        /// login user at the server's time, in rsSql for the caller to run after deleting the
        /// task's former resources (frmExportToWBS.ModifyWbsBulkCopy.cs:488-501). Returns 1, or -1 with the
        /// error in rsErr.
        /// </summary>
        public int AddResourcesToTask(int viTaskId, int viRevNo, DataSet voMembers, ref string[] rsSql, ref string rsErr)
        {
            try
            {
                string sNow = string.Empty;
                if (oTools.GetDate(ref sNow, ref rsErr) != 1) throw new Exception(rsErr);
                DateTime dtNow = DateTime.ParseExact(sNow, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                DataTable oMembers = voMembers.Tables[0];
                DataTable oResources = new DataTable();
                oResources.Columns.Add("TASK_ID", typeof(int));
                oResources.Columns.Add("TASK_REVNO", typeof(int));
                oResources.Columns.Add("LOGIN_NAME", typeof(string));
                oResources.Columns.Add("DURATION", typeof(decimal));
                oResources.Columns.Add("GROUP_CODE", typeof(int));
                oResources.Columns.Add("LAST_EDITED_BY", typeof(string));
                oResources.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
                oResources.Columns.Add("ROW_STATUS", typeof(string));
                foreach (DataRow oMember in oMembers.Rows)
                {
                    oResources.Rows.Add(viTaskId, viRevNo, oMember["LOGIN_NAME"],
                        oMembers.Columns.Contains("DURATION") ? oMember["DURATION"] : 0m,
                        oMembers.Columns.Contains("GROUP_CODE") ? oMember["GROUP_CODE"] : DBNull.Value,
                        oTools.LoginName, dtNow, "A");
                }

                string[] sSql = new string[oResources.Rows.Count];
                int iCount = 0;
                if (SqlTools.MakeSql(oResources, "WBS_TASK_RESOURCE_DUR", ref sSql, ref iCount, new[] { "TASK_ID", "LOGIN_NAME" },
                    new[] { typeof(int).ToString(), typeof(string).ToString() }, new[] { "", "" }, new string[0], ref rsErr) != 1)
                    throw new Exception(rsErr);
                rsSql = sSql;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "AddResourcesToTask", "CShowObj", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }
    }
}
