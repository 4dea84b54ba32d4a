using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using WMsg;
using SpreadsheetGear;
using Shared;
using WSecurity;
using Utilities;
using AppLink;
using Nucleus_GateWay;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        #region .: Defined Functions :.
        private void ImportSubTaskFromMSProject()
        {
            int iRevNum = -1;
            bool bNewRevision = false;
            int iretcode = -1;
            int iTaskstatus = -1;
            bool bIsError = false;
            bool bIsAllErrored = false;
            string sTaskFileDetails = string.Empty;
            string sErr = string.Empty;
            string[] sSQL = new string[1];
            DataRow[] dlrs = null;
            DataTable dt_Update;
            DataSet dsUpdatedMSPTasks = new DataSet();
            DataSet dsApplink = new DataSet();

            try
            {
                MsProject_Interface otasks;
                CSecurity oSec = new CSecurity(ref oTools);

                // Export to excel functionality
                lnlWriteExcel.Visible = false;
                label14.Visible = false;

                //Display WRench Screen
                lnlDisplayWreScr.Visible = false;
                label15.Visible = false;

                if (dsIMPORT != null)
                {
                    //Updating wrench sub task in the defined WBS 

                    //Adding ERROR, WARNING and EXTERNAL_APLNIK_ID columns.
                    if (!dsIMPORT.Tables[0].Columns.Contains("ERROR"))
                    {
                        dsIMPORT.Tables[0].Columns.Add("ERROR", typeof(String));
                    }
                    if (!dsIMPORT.Tables[0].Columns.Contains("WARNING"))
                    {
                        dsIMPORT.Tables[0].Columns.Add("WARNING", typeof(String));
                    }
                    if (!dsIMPORT.Tables[0].Columns.Contains("EXTERNAL_APLNIK_ID"))
                    {
                        dsIMPORT.Tables[0].Columns.Add("EXTERNAL_APLNIK_ID", typeof(String));
                    }

                    dsIMPORT.AcceptChanges();
                    for (int i = 0; i < dsIMPORT.Tables[0].Rows.Count; i++)
                    {
                        if (dsIMPORT.Tables[0].Rows[i]["TASK_NAME"] == null ||
                            dsIMPORT.Tables[0].Rows[i]["TASK_NAME"].ToString() == string.Empty)
                        {
                            dsIMPORT.Tables[0].Rows[i]["Error"] = "Invalid Task name";
                            bIsError = true;
                        }
                    }
                    dsIMPORT.AcceptChanges();

                    if (bIsError && chkImportBySkippingErrors.Checked)
                    {

                        dlrs = dsIMPORT.Tables[0].Select("ISNULL(ERROR,'') <> ''");
                        if (dlrs != null && dlrs.Length > 0)
                        {
                            for (int i = 0; i < dlrs.Length; i++)
                                dsIMPORT.Tables[0].Rows.Remove(dlrs[i]);
                        }


                        dsIMPORT.AcceptChanges();
                    }
                    else if (bIsError)
                    {
                        for (int i = 0; i < dsMSP.Tables[0].Rows.Count; i++)
                        {
                            if (Convert.ToInt32(dsMSP.Tables[0].Rows[i]["TASK_LEVEL"].ToString()) > 0)
                            {
                                bIsAllErrored = true;
                                break;
                            }
                        }

                        if (!bIsAllErrored)
                        {
                            chkImportBySkippingErrors.Enabled = true;
                        }
                        else
                        {
                            chkImportBySkippingErrors.Enabled = false;
                        }

                        pgrsBar1.Visible = false;

                        //Validation Not completed thoroughly due to errors
                        //To go to the Completion (Final Page)
                        wizardControl.SelectedPage = wpPage6;
                        wizardControl.SelectedPage.AllowBack = false;
                        if (bSuccessWithFailure)
                        {
                            wpComplition.Text = "Some of the tasks failed to import.";
                            wpPage6.Text = "Some of the tasks failed to import.";
                        }
                        else
                        {
                            wpComplition.Text = "Bulk Import Failed.";
                            wpPage6.Text = "Bulk Import Failed.";
                        }
                        wpPage6.DescriptionText = "";

                        lblErrorMessage.Parent = wpPage6;
                        //Display in wrench 
                        lnlDisplayWreScr.Visible = true;
                        label15.Visible = true;

#if !SILVERLIGHT
                        lblErrorMessage.Visible = true;
                        lnlDisplayWreScr.Enabled = true;

#endif
                        lnlDisplayWreScr.Parent = wpPage6;

                        label15.Parent = wpPage6;
                        lblErrorMessage.Text = "Your import operation was not successful.";

                        lblValidationMessage.Visible = false;
                        return;

                    }
                    dt_Update = dsIMPORT.Tables[0];

                    if (dt_Update != null && dt_Update.Rows.Count > 0)
                    {
                        otasks = new MsProject_Interface(ref oTools, miWbsID, miTaskID, mdsWBS);

                        if (otasks.UpdateWrenchWBS(dt_Update, ref dsUpdatedMSPTasks, ref bSuccessWithFailure) == 1)
                        {
                            bIsSuccess = true;
                            lblValidationMessage.Text = "Validation Completed.";
                            //Return the dataset with task_id,old externalID,ExtName

                            //Store the MSP file details against the imported tasks.
                            if (dsUpdatedMSPTasks != null && dsUpdatedMSPTasks.Tables.Count > 0 && dsUpdatedMSPTasks.Tables[0].Rows.Count > 0)
                            {
                                if (SaveFIleDetailsForMSP(dsUpdatedMSPTasks, ref sTaskFileDetails) != 1)
                                {
                                    lblValidationMessage.Text += "Failed to save MSP file details";
                                }
                            }
                            //Refresh the Wbs
                            sSQL[0] = "*, SELECT STATUS,EDIT_ACTUAL FROM WBS_DETAILS WHERE TASK_ID =" + miTaskID + "";
                            iretcode = oTools.GetData(oTools.Native, sSQL, ref dsApplink, ref sErr);
                            if (iretcode != 1)
                            {
                                throw new Exception(sErr);
                            }

                            if (dsApplink != null && dsApplink.Tables.Count > 0 && dsApplink.Tables[0].Rows.Count > 0)
                            {
                                if (dsApplink.Tables[0].Rows[0]["STATUS"].ToString() != "")
                                {
                                    int.TryParse(dsApplink.Tables[0].Rows[0]["STATUS"].ToString(), out iTaskstatus);
                                    if (iTaskstatus != 0)
                                    {
                                        iretcode = -1;
                                        int.TryParse(dsApplink.Tables[0].Rows[0]["EDIT_ACTUAL"].ToString(), out iRevNum);
                                        if (iRevNum == 1)
                                        {
                                            bNewRevision = true;
                                        }

                                        WBSPublicTools wbsTools = new WBSPublicTools(ref oTools);
                                        iretcode = wbsTools.ReviseTask(miTaskID, 4, false, ref sErr, bNewRevision);
                                        if (iretcode != 1)
                                        {
                                            throw new Exception(sErr);
                                        }

                                    }
                                }

                            }
                            lblValidationMessage.Visible = true;
                            lblErrorMessage.Visible = false;
                        }
                        else
                        {
                            lblValidationMessage.Text = "Validation Completed.";
                            lblValidationMessage.Visible = true;
                            lblErrorMessage.Visible = false;
                        }
                    }
                    else
                    {
                        lblValidationMessage.Text = "Validation Completed";
                        lblValidationMessage.Visible = true;

                        lblValidation.Visible = true;
                        lblValidation.Text = "No tasks found!.";
                        lblValidation.BringToFront();
                        lnlDisplayWreScr.Visible = false;
                        label15.Visible = false;

                        // For exporting to excel
                        lnlWriteExcel.Visible = false;
                        label14.Visible = false;
                        // End

                        pgrsBar1.Visible = false;

                    }


                }
                else
                {

                    lblValidationMessage.Text = "Validation Completed";

                    lblValidationMessage.Visible = true;

                    lblValidation.Visible = true;
                    lblValidation.Text = "List of tasks could not be retrieved.";
                    lblValidation.BringToFront();
                    lnlWriteExcel.Visible = false;
                    lnlDisplayWreScr.Visible = false;
                    label15.Visible = false;

                    // For exporting to excel
                    label14.Visible = false;
                    // End

                    pgrsBar1.Visible = false;
                }


            }
            catch (Exception excp)
            {
                string sStatus = DateTime.Now.Date.ToString("dd/MM/yy", CultureInfo.CreateSpecificCulture("en-US")) + "_" + DateTime.Now.Hour + ":" + DateTime.Now.Minute;
                string sStart = (sStatus.Replace("/", ""));
                string sDone = (sStart.Replace(":", ""));
                string sErrorLog = "WorkBreakDown";

                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, "btnImportToWrench_Clicked", this.Name, "WorkBreakDown");
                }
                catch { }
                string sErrorFile = Application.StartupPath + "\\" + sDone + "_" + sErrorLog + "_" + this.Name + "_ErrorLog.txt";

                lblValidationMessage.Text = "Validation Completed";
                lblErrorMessage.Text = "Some of the task cannot be updated. Please check the log file for details  "
                  + sErrorFile;

                lblValidationMessage.Visible = true;

                lnlDisplayWreScr.Visible = false;
                label15.Visible = false;
            }
            finally
            {

                dlrs = null;
            }
        }

        private int SaveFIleDetailsForMSP(DataSet oDsImportTask, ref string sErr)
        {
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            string sTaskIds = "";
            string sTaskcode = "";
            string sUploadErr = "";
            string[] sSql1 = null;
            int iRet = -1;
            int iUploadDocId = 0;
            int iDocumentId = -1;
            string sOriFilePath = string.Empty;

            try
            {
                string[] sSQL = new string[oDsImportTask.Tables[0].Rows.Count + 1];
                if (sFilePath.ToString().Trim().Length > 0)
                {
                    cDocument clDoc;
                    cFileManager flm = new cFileManager(ref oTools);
                    if (flm.UploadFile(sFilePath, ref sOriFilePath, ref iUploadDocId, ref sUploadErr, -1, null) < 1)
                    {
                        throw new Exception(sUploadErr);
                    }

                    clDoc = new cDocument(ref oTools);
                    string sOFileName = string.Empty;
                    if (sFilePath.Length > 0)
                    {
                        string sFPath = string.Empty;
                        string sExtn = string.Empty;
                        oDocTools.GetOriginalFileName(sFilePath, out sFPath, out sOFileName, out sExtn);
                    }

                    if (clDoc.ManageFile(ref iDocumentId, Path.GetFileName(sFilePath), sOriFilePath, sFilePath, iUploadDocId, ref sUploadErr,
                        sOFileName, NucleusEnumerators.Document.DocumentType.MSPROJECT_FILE, -1) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        throw new Exception("Unable to save MSP file details.\n" + sUploadErr);

                    }

                }


                if (iDocumentId > 0)
                {
                    if (oDsImportTask != null && oDsImportTask.Tables.Count > 0
                        && oDsImportTask.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsImportTask.Tables[0].Rows.Count; i++)
                        {
                            sTaskcode = "";
                            sTaskcode = string.Format("{0}_{1}", iDocumentId, oDsImportTask.Tables[0].Rows[i]["TASK_CODE"].ToString());

                            sSQL[i] = "Update WBS_DETAILS set TASK_CODE = N'" + sTaskcode.Replace("'", "''") + "' " +
                                                       "where TASK_ID = " + oDsImportTask.Tables[0].Rows[i]["TASK_ID"].ToString();

                            sTaskIds = sTaskIds + oDsImportTask.Tables[0].Rows[i]["TASK_ID"].ToString() + ",";
                        }

                        sTaskIds = sTaskIds.Substring(0, sTaskIds.Length - 1);

                        sSQL[oDsImportTask.Tables[0].Rows.Count] = string.Format(@"Update WBS_DETAILS set EXTERNAL_APPLINK_ID = {0}  where TASK_ID in( {1} ) ",
                        iDocumentId, sTaskIds);

                        iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSql1, ref sUploadErr);

                        if (iRet == -1)
                        {
                            throw new Exception(sUploadErr);
                        }
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {

            }
        }

        private int GetMSPTAsksFromWBS(Int32 iExtID, ref DataSet oDsMSPTasks, ref string sErr)
        {

            string[] sSQL = new string[1];
            sSQL[0] = string.Format("*,select * from WBS_DETAILS where EXTERNAL_APPLINK_ID = {0}", iExtID);
            try
            {
                oTools.GetData(oTools.Native, sSQL, ref oDsMSPTasks, ref sErr);

                if (oDsMSPTasks != null && oDsMSPTasks.Tables.Count > 0 && oDsMSPTasks.Tables[0].Rows.Count > 0)
                {
                    return 1;
                }

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {

            }
        }

        #endregion
        #region .: Control event handlers :.
        private void btnBrowseFile9_Click(object sender, EventArgs e)
        {
            // INITIALISE VARIABLES
            string sFilePath = string.Empty;

            try
            {

                SaveFileDialog saveFileDialog = new SaveFileDialog();

                // To Browse path once user selected it
                CachedLastExportFilePath(true, ref sPath);
                if (!sPath.Equals(string.Empty))
                {
                    sPathOnly = Path.GetDirectoryName(sPath);
                    //showing only the extension
                    sExtensionOnly = Path.GetExtension(sPath);
                    GetWBSRefNO(iOrderId, ref sWBSRefNo);

                    sWBSRefNo = oTools.RemoveIllegalCharacters_In_FileNames(sWBSRefNo);
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.InitialDirectory = sPathOnly;

                    //to make default File & WBSRefNo as a File Name    
                    saveFileDialog.FileName = sWBSRefNo + sExtensionOnly;
                    saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx|Excel files (*.xls)|*.xls";
                }
                else
                {

                    // BELOW CODE ADDED TO CAPTURE WBSNUM AND SHOW IN EXCEL SAVING LOCATION INSTEAD OF JUST Schedule.xls.

                    if (iOrderId != 0)
                    {
                        GetWBSRefNO(iOrderId, ref sWBSRefNo);

                        sWBSRefNo = oTools.RemoveIllegalCharacters_In_FileNames(sWBSRefNo);
                        saveFileDialog.FileName = sWBSRefNo + sExtensionOnly;

                    }
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx|Excel files (*.xls)|*.xls";

                }



                if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_6615"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                iBrowsed = 1;

                sExportFile = saveFileDialog.FileName.ToString().Trim();
                if (!sExportFile.Equals(string.Empty))
                {
                    sPath = sExportFile;
                }
                if (sExportFile.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) == false && sExportFile.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) == false)
                    sExportFile = sExportFile + ".xlsx";

                // To show file path in the textBox
                if (sExportFile.Length > 0)
                    txtFilePath9.Text = sExportFile.Trim();
                else
                    txtFilePath9.Text = string.Empty;


            }
            catch (Exception excp)
            {
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, " ", this.Name, "btnBrowseFile9_Click");
                }
                catch { }
            }

            finally
            {
            }
        }


        private void wizardControl_FinishClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            String sErr = string.Empty;

            try
            {
                if (eOperation == 1 && eFrom == 1)
                {
                    if (chkOpenfile.Visible && chkOpenfile.Checked)
                    {
                        if (txtFilePath9.Text.Length > 0)
                        {
                            DocumentTools obj = new DocumentTools(ref oTools);
                            // Do not use Process.Start to open the file.
                            obj.OpenFile(txtFilePath9.Text, ref sErr);
                            obj = null;

                        }
                    }
                }
            }
            catch (Exception excp)
            {
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, " ", this.Name, "wizardControl_FinishClick");

                }
                catch
                { }
            }
            finally
            {
            }
        }

        #endregion
    }
}
