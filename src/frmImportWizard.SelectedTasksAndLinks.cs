/*
 * Fills extra columns of an export DataTable for each task, gated by the form's flags: milestone
 * dates and progress values from oDsPlanTemplate, resource and predecessor/successor text from
 * oDsTask_Pred_Succ, assigned user logins, and the origin-type description. Those two datasets are
 * form fields and are only read here, so they must be loaded before GetSelectedWBSTasks runs. The
 * three link handlers pass work to template generation or column mapping and log any failure.
 * ValidatingStatus and vProgressChange update label11 and prgsBarUpdateTask from any thread by
 * marshalling the call onto the UI thread.
 */
#region USING DIRECTIVES
using System;
using System.Data;
using System.Windows.Forms;
using System.Linq;

using Shared;
using WSecurity;
using Workflow;
using Nucleus_GateWay;
using SpreadsheetGear;
using WMsg;
using System.Windows.Forms;
#endregion

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Edits oDtExportData in place and writes only to columns that already exist for the
        /// milestone fields. The fixed columns RES_NAME, PR_TASK, SUC_TASK, TASK_RES and
        /// ORIGIN_TYPE must exist when their flag is set, because the DataRow indexer throws on a
        /// missing column. Any exception is shown in a warning box rather than rethrown, so the
        /// caller carries on with a table that may be only partly filled.
        /// </summary>
        private void GetSelectedWBSTasks(ref DataTable oDtExportData)
        {
            string sbSQL = string.Empty;
            string strsUCTask = string.Empty;
            string strResName = string.Empty;
            string strPRTask = string.Empty;
            string strsUCTask_Ret = string.Empty;
            string strDocOrginCdRet = string.Empty;
            string strTaskOrgin = string.Empty;
            string sTaskResult = string.Empty;
            DataRow[] drTask = null;
            DataRow[] drTaskTemp = null;
            DataSet oDsTaskResource = new DataSet();
            string strErrMsg = string.Empty;
            // Holds two queries sent as one batch; the later lookups read WBS_DETAILS as Tables[0]
            // and DOC_ORG_MSTR as Tables[1] of oDsTaskResource, in that order.
            string[] saFetchQry = new string[2];
            DataSet odsTaskRes = new DataSet();
            DataTable tbl;
            DataRow drTemp;
            // Receives the parsed PROGRESS_VALUE_TYPE, which picks the column that gets
            // COMPLETION_PERCENTAGE.
            int nProVouType = 0;
            try
            {
                // The lookup sets are fetched once before the row loop, so each export row is then
                // matched with in-memory DataTable.Select filters.
                if (bOriginType)
                {
                    saFetchQry[0] = "*,SELECT " +
                     " DOC_ORGIN_CODE,TASK_ID " +
                     " FROM WBS_DETAILS";

                    saFetchQry[1] = "*,SELECT " +
                     " * FROM DOC_ORG_MSTR";

                    // A negative return means the query failed. The message is thrown to the catch
                    // below, so no row is filled.
                    if (oTools.GetData(oTools.Native, saFetchQry, ref oDsTaskResource, ref strErrMsg) < 0)
                    {
                        throw (new Exception(strErrMsg));
                    }
                }

                if (bTaskResource)
                {
                    string[] saQry = new string[1];

                    // UNION merges assignments from the current and revision user tables and drops
                    // duplicate (login, task, revision) triples. This means a user listed in both
                    // appears once in TASK_RES.
                    saQry[0] = "*, " +
                        "SELECT WBS_TASK_USERS.LOGIN_NAME,WBS_TASK_USERS.TASK_ID,WBS_TASK_USERS.TASK_REVNO  " +
                        "FROM WBS_TASK_USERS " +
                        "LEFT OUTER JOIN USER_MSTR ON  " +
                        "WBS_TASK_USERS.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                        "  UNION " +
                        "SELECT  WTUR.LOGIN_NAME,WTUR.TASK_ID,WTUR.TASK_REVNO  " +
                        "FROM WBS_TASK_USERS_REV WTUR " +
                        "LEFT OUTER JOIN USER_MSTR ON  " +
                        "WTUR.LOGIN_NAME = USER_MSTR.LOGIN_NAME";

                    if (oTools.GetData(oTools.Native, saQry, ref odsTaskRes, ref strErrMsg) < 0)
                    {
                        throw (new Exception(strErrMsg));
                    }
                }

                if (oDtExportData != null)
                {
                    // Counts the distinct TASK_IDs. If any TASK_ID repeats, the method returns
                    // early and fills nothing. For example, IDs 1,2,2,3,4 give 4 distinct against
                    // 5 rows. The finally block still runs on this return.
                    tbl = (new DataView(oDtExportData)).ToTable(true, "TASK_ID");

                    if (tbl.Rows.Count != oDtExportData.Rows.Count)
                        return;

                    for (int i = 0; i < oDtExportData.Rows.Count; i++)
                    {
                        // drTaskTemp is reassigned only when the template has rows. With an empty
                        // template it stays null for every row, and the milestone block is
                        // skipped. The TASK_ID is placed unquoted in the filter, so it must be
                        // numeric text.
                        if (oDsPlanTemplate != null && oDsPlanTemplate.Tables.Count > 0 &&
                            oDsPlanTemplate.Tables[0].Rows.Count > 0)
                        {
                            drTaskTemp = oDsPlanTemplate.Tables[0].Select("TASK_ID=" + oDtExportData.Rows[i]["TASK_ID"].ToString());
                        }
                        // Each matching template row is one milestone, and its DESCRIPTION is the
                        // column prefix. For example, DESCRIPTION "IFC" copies PLAN_COMP_DATE into
                        // "IFC(Planned)" and COMP_DATE into "IFC(Actual)" when those columns
                        // exist.
                        if (drTaskTemp != null && drTaskTemp.Length > 0)
                        {
                            drTemp = null;
                            for (int j = 0; j < drTaskTemp.Length; j++)
                            {
                                drTemp = drTaskTemp[j];
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Planned)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Planned)"] = drTemp["PLAN_COMP_DATE"];
                                }
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Forecasted)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Forecasted)"] = drTemp["SCHEDULE_COMP_DATE"];
                                }
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Actual)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Actual)"] = drTemp["COMP_DATE"];
                                }
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Schedule_Code)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Schedule_Code)"] = drTemp["SCHEDULE_CODE"];
                                }
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Late)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Late)"] = drTemp["LATE_FINISH_DATE"];
                                }
                                if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Early)"))
                                {
                                    oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Early)"] = drTemp["EARLY_FINISH_DATE"];
                                }
                                // Progress values are copied only when the template carries both
                                // columns; otherwise only the dates are written.
                                if (drTemp.Table.Columns.Contains("PROGRESS_VALUE_TYPE")
                                    && drTemp.Table.Columns.Contains("COMPLETION_PERCENTAGE"))
                                {
                                    // A non-numeric type writes nothing. Types 0 and 3 both go to
                                    // "(Percentage)", 1 to "(Weightage)" and 2 to
                                    // "(Estimated_Quantity)", and every case stores
                                    // COMPLETION_PERCENTAGE. Any other number writes nothing.
                                    if (Int32.TryParse(drTemp["PROGRESS_VALUE_TYPE"].ToString(), out nProVouType))
                                    {
                                        if (nProVouType == 0)
                                        {
                                            if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Percentage)"))
                                            {
                                                oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Percentage)"] = drTemp["COMPLETION_PERCENTAGE"];
                                            }
                                        }
                                        if (nProVouType == 1)
                                        {
                                            if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Weightage)"))
                                            {
                                                oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Weightage)"] = drTemp["COMPLETION_PERCENTAGE"];
                                            }
                                        }
                                        if (nProVouType == 2)
                                        {
                                            if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Estimated_Quantity)"))
                                            {
                                                oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Estimated_Quantity)"] = drTemp["COMPLETION_PERCENTAGE"];
                                            }
                                        }
                                        if (nProVouType == 3)
                                        {
                                            if (oDtExportData.Columns.Contains(drTemp["DESCRIPTION"].ToString() + "(Percentage)"))
                                            {
                                                oDtExportData.Rows[i][drTemp["DESCRIPTION"].ToString() + "(Percentage)"] = drTemp["COMPLETION_PERCENTAGE"];
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (bPredSucRes)
                        {
                            if (oDsTask_Pred_Succ != null && oDsTask_Pred_Succ.Tables.Count > 0 &&
                                oDsTask_Pred_Succ.Tables[0].Rows.Count > 0)
                            {
                                // These are reset for each row so that a task with no match gets
                                // empty strings instead of the previous row's values.
                                strResName = "";
                                strPRTask = "";
                                strsUCTask = "";
                                // Only the first matching row's LOGIN_NAME is used, even if
                                // several rows share the TASK_ID.
                                if (oDsTask_Pred_Succ.Tables[0].Select("TASK_ID = " + oDtExportData.Rows[i]["TASK_ID"].ToString()).Length > 0)
                                    strResName = oDsTask_Pred_Succ.Tables[0].Select("TASK_ID = " + oDtExportData.Rows[i]["TASK_ID"].ToString())[0]["LOGIN_NAME"].ToString();
                                if (oDsTask_Pred_Succ.Tables.Count > 1 && oDsTask_Pred_Succ.Tables[1].Rows.Count > 0)
                                {
                                    // Table 1 holds the already-joined predecessor and successor
                                    // text per task. It is optional: without it, PR_TASK and
                                    // SUC_TASK are written as empty.
                                    drTask = oDsTask_Pred_Succ.Tables[1].Select("TASK_ID = " + oDtExportData.Rows[i]["TASK_ID"].ToString());
                                    if (drTask.Length > 0)
                                    {
                                        strsUCTask = drTask[0]["SUC_TASKS"].ToString();
                                        strPRTask = drTask[0]["PRE_TASKS"].ToString();
                                    }
                                }

                                oDtExportData.Rows[i]["RES_NAME"] = strResName;
                                oDtExportData.Rows[i]["PR_TASK"] = strPRTask;
                                oDtExportData.Rows[i]["SUC_TASK"] = strsUCTask;
                            }
                        }

                        if (bTaskResource)
                        {
                            // Cleared for each row. TASK_RES is written only when at least one
                            // login matches, so an unmatched row keeps whatever value it already
                            // had.
                            sTaskResult = string.Empty;
                            if (odsTaskRes != null && odsTaskRes.Tables.Count > 0 && odsTaskRes.Tables[0].Rows.Count > 0)
                            {
                                // Matches on both TASK_ID and TASK_REVNO, so only users of that
                                // revision are listed. Convert.ToInt32 throws on non-numeric text,
                                // and that ends the loop through the catch.
                                if (odsTaskRes.Tables[0].Select("TASK_ID = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_ID"].ToString()) + " AND TASK_REVNO = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_REVNO"].ToString())).Length > 0)
                                {
                                    foreach (DataRow drRad in odsTaskRes.Tables[0].Select("TASK_ID = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_ID"].ToString()) + " AND TASK_REVNO = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_REVNO"].ToString())))
                                    {
                                        // Builds a comma-joined list with a trailing comma, for
                                        // example "alpha,beta,", which the Substring below trims
                                        // to "alpha,beta".
                                        sTaskResult = sTaskResult + drRad["LOGIN_NAME"].ToString() + ",";
                                    }
                                    if (sTaskResult.Length > 0)
                                    {
                                        sTaskResult = sTaskResult.Substring(0, sTaskResult.Length - 1);
                                        oDtExportData.Rows[i]["TASK_RES"] = sTaskResult;
                                    }
                                }
                            }
                        }

                        // Two-step lookup: the task's DOC_ORGIN_CODE from WBS_DETAILS is used as
                        // the ID in DOC_ORG_MSTR to get DESCR. If either step finds nothing,
                        // ORIGIN_TYPE is left unchanged.
                        if (bOriginType)
                        {
                            strDocOrginCdRet = string.Empty;
                            strTaskOrgin = string.Empty;
                            if (oDsTaskResource != null && oDsTaskResource.Tables.Count > 0 && oDsTaskResource.Tables[0].Rows.Count > 0)
                            {
                                if (oDsTaskResource.Tables[0].Select("TASK_ID = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_ID"].ToString())).Length > 0)
                                    strDocOrginCdRet = oDsTaskResource.Tables[0].Select("TASK_ID = " + Convert.ToInt32(oDtExportData.Rows[i]["TASK_ID"].ToString()))[0]["DOC_ORGIN_CODE"].ToString();
                            }

                            if (strDocOrginCdRet != string.Empty)
                            {
                                if (oDsTaskResource != null && oDsTaskResource.Tables.Count > 1 && oDsTaskResource.Tables[1].Rows.Count > 0)
                                {
                                    // The code is put unquoted into an ID filter, so it must be
                                    // numeric text for Select to parse it.
                                    if (oDsTaskResource.Tables[1].Select("ID = " + strDocOrginCdRet.ToString()).Length > 0)
                                        strTaskOrgin = oDsTaskResource.Tables[1].Select("ID = " + strDocOrginCdRet.ToString())[0]["DESCR"].ToString();
                                }

                            }

                            if (strTaskOrgin != string.Empty)
                            {
                                oDtExportData.Rows[i]["ORIGIN_TYPE"] = strTaskOrgin;
                            }
                        }
                    }
                }
            }
            catch (System.Exception excp)
            {
                // Rows before the failing one keep the values already written, and later rows are
                // not processed.
                MessageBox.Show(excp.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

                // Clears the locals and drops the references to the fetched datasets, on both the
                // normal and the early-return path.
                sbSQL = string.Empty;
                strsUCTask = string.Empty;
                strResName = string.Empty;
                strPRTask = string.Empty;
                strsUCTask_Ret = string.Empty;
                drTask = null;
                drTaskTemp = null;
                oDsTaskResource = null;
                strErrMsg = string.Empty;
                saFetchQry = null;
                odsTaskRes = null;
                tbl = null;
                drTemp = null;
            }
        }

        /// <summary>
        /// Starts template generation. Any exception is logged through oTools.ErrorLog, and a
        /// failure in logging is itself ignored, so nothing leaves this click handler.
        /// </summary>
        private void lnlGenerateTemp2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                GenerateTaskTemplate();

            }
            catch (System.Exception er)
            {
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, "", this.Name, "ImportWizard");


                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Opens the insert column mapping; the error handling is the same as in the template link.
        /// </summary>
        private void lnlAdvance2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                {
                    ImportColMapping();
                }

            }
            catch (System.Exception er)
            {
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, "", this.Name, "ImportWizard");


                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same action as lnlAdvance2, from a different wizard page.
        /// </summary>
        private void lnlAdvance3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                {
                    ImportColMapping();
                }

            }
            catch (System.Exception er)
            {
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, "", this.Name, "ImportWizard");


                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Opens the column mapping used for updates rather than inserts, with the same
        /// logging-only error handling.
        /// </summary>
        private void lnlAdvance4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                {
                    ImportColMappingforUpdate();
                }

            }
            catch (System.Exception er)
            {
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, "", this.Name, "ImportWizard");


                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Intentionally empty handler: moving back through the wizard needs no extra work here.
        /// </summary>
        private void wizardControl_PrevClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
        }

        #region Method ValidatingStatus
        /// <summary>
        /// Can be called from a worker thread. If so, Control.Invoke re-runs the method on the UI
        /// thread and waits for it to finish. A positive warning count shows the
        /// success-with-warnings text. Zero or fewer switches to the "Validating..." state, hides
        /// pnlProgress and shows the progress bar at 10. bIsSuccess is set true in both branches,
        /// and all exceptions are ignored.
        /// </summary>
        public void ValidatingStatus(int iWarnCount)
        {
            try
            {
                if (label11.InvokeRequired)
                    label11.Invoke(new delValidating(ValidatingStatus), new object[] { iWarnCount });
                else
                {
                    if (iWarnCount > 0)
                    {
                        label11.Text = "Validation Success with warnings.";
                        bIsSuccess = true;
                    }
                    else
                    {
                        label11.Text = "Validating...";
                        pnlProgress.Visible = false;
                        label11.Visible = true;
                        bIsSuccess = true;
                        prgsBarUpdateTask.Visible = true;
                        prgsBarUpdateTask.Value = 10;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Method vProgressChange
        /// <summary>
        /// Uses the same Invoke pattern as ValidatingStatus. A value of exactly 100 hides the bar
        /// instead of filling it, and any other value is written to Value. A value outside the
        /// bar's Minimum..Maximum range makes ProgressBar throw, and the empty catch ignores this.
        /// </summary>
        public void vProgressChange(int iProgCount)
        {
            try
            {
                if (prgsBarUpdateTask.InvokeRequired)
                    prgsBarUpdateTask.Invoke(new delProgressChange(vProgressChange), new object[] { iProgCount });
                else
                {
                    if (iProgCount == 100)
                        prgsBarUpdateTask.Visible = false;
                    else
                        prgsBarUpdateTask.Value = iProgCount;
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

    }
}
