/*
 * Routes the WBS import, update and export wizard between its pages when the user presses Next or
 * Back. The target page depends on the operation (eOperation), its source (eFrom) and, in some
 * flows, the import file type, all read from form fields. Each branch reads e.PrevPage, the page
 * being left, and overwrites e.Page with the page to show; pointing e.Page back at the page being
 * left keeps the user there after a failed check. Before that routing, a forward step off the
 * export file page may delete an existing file at the chosen path once the user agrees. Along the
 * way it fills and locks project boxes, sets control states and status text, and on reaching the
 * completion page clears the DataSet fields that held import data.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;
using System.Data;
using SpreadsheetGear;
using Workflow;
using WSecurity;
using Utilities;
using WMsg;
namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region 1.1 Wizard



        /// <summary>
        /// This procedure is used to check intermediate step of wizard 
        /// (whetheruser has selected file location in second page)
        /// </summary>
        /// <param name="sender">sender value</param>
        /// <param name="e">WizardPageChangingEventArgs</param>
        private void wizardControl_SelectedPageChanging(object sender, DevExpress.XtraWizard.WizardPageChangingEventArgs e)
        {

            // Built before the try block and used only for the FileInUse test when leaving page 9
            // below.
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            try
            {

                #region"Checking File in use requires while selecting Export File."
                // This overwrite check runs only on forward moves while iBrowsed is 0, and for
                // every object and operation. It comes before the WBS routing, so a forward step
                // off page 9 is checked here first and then routed by the export branch in the
                // same call.
                if (e.Direction == DevExpress.XtraWizard.Direction.Forward && iBrowsed == 0)
                {
                    // Each forward pass out of the welcome page starts again with iRuleSetItems at
                    // 0.
                    if (e.PrevPage == this.wpWelcome)
                    {
                        iRuleSetItems = 0;
                    }
                    // Only page 9 carries an output path, so only leaving it triggers the
                    // existing-file handling.
                    if (e.PrevPage == this.wpPage9)
                    {
                        // An empty path skips this block; the export branch further down rejects
                        // an empty path with its own message.
                        if (!txtFilePath9.Text.Equals(string.Empty))
                        {
                            if (File.Exists(txtFilePath9.Text))
                            {
                                // Answering No sets e.Page back to page 9 and returns before any
                                // routing below, so the user stays on the file page and the
                                // existing file is left as it is.
                                if (MessageBox.Show(MsgManager.GetMessage("M_8102") , oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                                {
                                    e.Page = wpPage9;
                                    return;
                                }
                                // The existing file is deleted only when FileInUse reports it
                                // free. Because this happens before the export branch moves on to
                                // the progress page, the old file is already gone when that page
                                // is shown.
                                if (!oDocTools.FileInUse(txtFilePath9.Text.ToString()))
                                {
                                    File.Delete(txtFilePath9.Text);
                                }
                                else
                                {
                                    // When FileInUse reports the file busy, it is kept, the user
                                    // gets M_8095 and stays on page 9 to choose another path or
                                    // try again.
                                    MessageBox.Show(MsgManager.GetMessage("M_8095"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    e.Page = wpPage9;
                                    return;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Import operation
                // All page routing below applies only to the WBS object. For any other eObject,
                // e.Page keeps the wizard's own default target and only the overwrite check above
                // has run.
                if (eObject == (int)EObject.WBS)
                {
                    // The operation branches are tried in order and the first match wins. Any
                    // pairing of eOperation and eFrom not listed below leaves e.Page at the
                    // wizard's default.
                    if (eOperation == (int)EOperation.Import && eFrom == (int)EFrom.Browse)
                    {
                        // Forward moves go welcome, then page 2, page 5 and completion, with page
                        // 6 leading to completion; the forward step off page 5 is left to the
                        // wizard's default.
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                // Only the MsProject file type rewrites the page 2 texts and
                                // enables the batch controls; for any other type page 2 keeps the
                                // text and control states it already has.
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    wpPage2.DescriptionText = "Please select the MS Project file in which the details are specified for import";
                                    label2.Text = "Data file for import : (The MS Project file from which task details are to be imported)";
                                    nudBatchesImport.Enabled = true; //ver4.8.2- NE-669
                                    chkBatchWiseImport.Enabled = true; //ver4.8.2- NE-669
                                    lblBatchImport.Enabled = true; //ver4.8.2- NE-669  
                                    // With an MsProject file the advanced and template-generation
                                    // links and their two labels are hidden on page 2.
                                    lnlAdvance2.Visible = false;
                                    lnlGenerateTemp2.Visible = false;
                                    label3.Visible = false;
                                    label4.Visible = false;
                                }
                                // Next on page 2 is allowed only when a file path is already
                                // present, so returning to this step with a path chosen earlier
                                // does not force a new browse.
                                e.Page = this.wpPage2;
                                if (txtFilePath2.Text == string.Empty)//Ver5.14.0 NE-889
                                    e.Page.AllowNext = false;
                                else
                                    e.Page.AllowNext = true;
                                // A positive iOrderId means the project is already fixed: the box
                                // shows sOrderNoForImport and both the box and its picker button
                                // are disabled so it cannot be changed.
                                if (iOrderId > 0)
                                {

                                    txtProject2.Text = sOrderNoForImport;
                                    txtProject2.Enabled = false;
                                    btnProject2.Enabled = false;
                                }
                            }
                            else if (e.PrevPage == this.wpPage2)//Ver5.14.0 NE-842
                            {
                                // Batch settings are checked before leaving page 2. Example: with
                                // the box checked and a count of 0, M_9502 is shown, e.Page goes
                                // back to page 2 and the method returns before page 5 is reached.
                                if (chkBatchWiseImport.CheckState == CheckState.Checked) //ver4.8.2- NE-669
                                {
                                    if (nudBatchesImport.Value <= 0) // With batches option checked, this numeric updown must have greater than 0 count.
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_9502")/*You have chosen batch wise import. Please choose count of task(s) in Number of task in batch numeric selection box*/, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        e.Page = this.wpPage2;
                                        return;
                                    }
                                }
                                // Only the validation label is tailored for MsProject files; other
                                // types keep the label text they already have.
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    lblStaticText.Text = "Validating Tasks for MS Project importing...";
                                }

                                // Forward from page 2 goes straight to page 5, skipping the pages
                                // between them.
                                e.Page = this.wpPage5;

                                // label11 is cleared on arrival so no text from an earlier pass
                                // through page 5 remains.
                                label11.Text = "";
                                wpPage5.DescriptionText = "Please wait while wrench completes the validations";
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // Leaving page 6 always lands on the completion page; its title is
                                // picked from bIsSuccess, iImportStatus and two partial-success
                                // flags.
                                e.Page = this.wpComplition;
                                if (!bIsSuccess)
                                {
                                    // With bIsSuccess false, an iImportStatus of 0 or 1 counts as
                                    // failure and any other value is reported as success with
                                    // warnings. Example: status 0, bSuccessWithFailure false and
                                    // bImportOperationSuccessWithAnyTask true gives the
                                    // partial-failure title; with both flags false it gives the
                                    // failed title.
                                    if (iImportStatus == 1 || iImportStatus == 0)
                                    {
                                        if (bSuccessWithFailure)
                                        {
                                            wpComplition.Text = "Some of the tasks failed to import.";
                                        }
                                        else
                                        {
                                            //error for all tasks if success is false
                                            if (bImportOperationSuccessWithAnyTask)
                                                wpComplition.Text = "Some of the tasks failed to import.";
                                            else
                                                wpComplition.Text = "Bulk Import Failed.";
                                        }
                                        // Both failure titles share the same not-successful
                                        // message under them.
                                        lblErrorMessage.Visible = true;
                                        lblErrorMessage.Text = "Your import operation was not successful.";
                                    }
                                    else
                                    {
                                        // A status other than 0 or 1 still shows the error label,
                                        // but with the successful wording.
                                        wpComplition.Text = "Bulk Import was Successful with warnings.";
                                        lblErrorMessage.Visible = true;
                                        lblErrorMessage.Text = "Your import operation was successful.";
                                    }
                                    // The five import DataSets are released on every outcome once
                                    // completion is reached, so any later pass through the wizard
                                    // has to load them again.
                                    oDsWrenchVsExcel = null;
                                    oDsUpdateErrors = null;
                                    oDsWrenchFields = null;
                                    oDsExcelClone = null;
                                    oDsExcel = null;
                                }
                                else
                                {
                                    // Full success is reported only when bIsSuccess is true,
                                    // whatever iImportStatus holds.
                                    wpComplition.Text = "Bulk Import was Successful.";
                                    lblErrorMessage.Visible = true;
                                    // The two success messages differ only in naming the source
                                    // file type; any type other than MsProject gets the second
                                    // wording.
                                    if (oImportFileType == ImportFileTypes.MsProject)
                                        lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Project file get displayed in the WBS of the selected Project.";
                                    else
                                        lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Excel file get displayed in the WBS of the selected Project.";
                                    oDsWrenchVsExcel = null;
                                    oDsUpdateErrors = null;
                                    oDsWrenchFields = null;
                                    oDsExcelClone = null;
                                    oDsExcel = null;
                                }
                            }
                        }
                        else
                        {
                            // Backward moves mirror the forward order: page 2 returns to welcome,
                            // page 5 to page 2, completion to page 5 and page 6 to page 2.
                            if (e.PrevPage == this.wpPage2)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage5)
                            {
                                e.Page = this.wpPage2;
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage5;
                                // The page 5 description is cleared on the way back so the wait
                                // text set on the forward pass does not remain.
                                wpPage5.DescriptionText = "";
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                e.Page = this.wpPage2;
                            }
                        }
                    }
                    else if (eOperation == (int)EOperation.Import && eFrom == (int)EFrom.Manual)
                    {
                        // Manual import uses page 3 in place of the file page, and makes no batch
                        // or file-path check in this handler.
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                // Entering page 3 sets no Next gate in this handler; the project
                                // box below supplies the value that gate relies on.
                                e.Page = this.wpPage3;
                                // As on the file page, a known project fills and locks the
                                // project box; its Tag is what lets Next go on (frmImportWizard.PageChanged.cs:138).
                                if (iOrderId > 0)
                                {
                                    txtProject3.Text = sOrderNoForImport;
                                    txtProject3.Tag = iOrderId;
                                    txtProject3.Enabled = false;
                                    btnProject3.Enabled = false;
                                }
                            }
                            else if (e.PrevPage == this.wpPage3)
                            {
                                // Page 3 leads straight to page 5 without further checks here.
                                e.Page = this.wpPage5;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                e.Page = this.wpComplition;
                                // Unlike the file import, the result title here depends only on
                                // bIsSuccess and bSuccessWithFailure, and three of the import
                                // DataSets are cleared on either outcome.
                                if (!bIsSuccess)
                                {
                                    if (bSuccessWithFailure)
                                    {
                                        wpComplition.Text = "Some of the tasks failed to import.";
                                    }
                                    else
                                    {
                                        // Without bSuccessWithFailure the flow reports total
                                        // failure; bImportOperationSuccessWithAnyTask is not
                                        // consulted in this flow.
                                        wpComplition.Text = "Bulk Import Failed.";
                                    }
                                    lblErrorMessage.Visible = true;
                                    lblErrorMessage.Text = "Your import operation was not successful.";
                                    oDsWrenchVsExcel = null;
                                    oDsUpdateErrors = null;
                                    oDsWrenchFields = null;
                                }
                                else
                                {
                                    wpComplition.Text = "Bulk Import was Successful.";
                                    lblErrorMessage.Visible = true;
                                    if (oImportFileType == ImportFileTypes.MsProject)
                                        lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Project file get displayed in the WBS of the selected Project.";
                                    else
                                        lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Excel file get displayed in the WBS of the selected Project.";
                                    oDsWrenchVsExcel = null;
                                    oDsUpdateErrors = null;
                                    oDsWrenchFields = null;
                                }
                            }
                        }
                        else
                        {
                            // Each backward move steps one page back along welcome, page 3, page 5
                            // and completion, with no control resets.
                            if (e.PrevPage == this.wpPage3)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage5)
                            {
                                e.Page = this.wpPage3;
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage5;
                            }
                        }
                    }
                        #endregion
                        #region Import and update operation from Excel
                    else if (eOperation == (int)EOperation.ImportSubTask && eFrom == (int)EFrom.Browse)
                    {
                        // The sub-task flow goes welcome, page 2, page 6 and completion, skipping
                        // the validation page used by the plain import.
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                // This flow always shows the project-file wording on page 2,
                                // whatever oImportFileType holds, and hides the same links and
                                // labels as the MsProject import.
                                wpPage2.DescriptionText = "Please select the MS Project file in which the details are specified for import";
                                label2.Text = "Data file for import : (The MS Project file from which task details are to be imported)";
                                // e.Page is set before the database lookup below, so an early
                                // return on a failed lookup still lands on page 2, only without
                                // the project box filled.
                                e.Page = this.wpPage2;
                                lnlAdvance2.Visible = false;
                                lnlGenerateTemp2.Visible = false;
                                label3.Visible = false;
                                label4.Visible = false;
                                // Next starts disabled on page 2 each time it is entered from the
                                // welcome page.
                                e.Page.AllowNext = false;
                                // The skip-errors option is hidden in this flow but shown in the
                                // MsProject update flow.
                                chkImportBySkippingErrors.Visible = false;

                                if (iOrderId > 0)
                                {
                                    int iRetVal = -1;
                                    string sErrDesc = string.Empty;
                                    string[] advsearchquery = new string[1];
                                    DataSet ds = new DataSet();
                                    // The order number is read from order_master by iOrderId, not
                                    // taken from sOrderNoForImport; the query is the single
                                    // element of the array handed to GetData.
                                    advsearchquery[0] = "*,SELECT ORDER_NO from order_master where order_id = " + iOrderId;
                                    iRetVal = oTools.GetData(oTools.Native, advsearchquery, ref ds, ref sErrDesc);
                                    // A GetData result of -1 is treated as failure: the method
                                    // returns with no message and the project box stays editable.
                                    if (iRetVal == -1)
                                        return;
                                    // The box is filled and locked only when the lookup yields at
                                    // least one row; with no row it stays empty and editable.
                                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                    {
                                        txtProject2.Text = ds.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                        txtProject2.Enabled = false;
                                        btnProject2.Enabled = false;
                                    }
                                }
                            }
                            else if (e.PrevPage == this.wpPage2)
                            {
                                // Page 2 leads straight to page 6; no file-path or batch check is
                                // made here for this flow.
                                e.Page = this.wpPage6;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                e.Page = this.wpComplition;
                                // On failure Back stays allowed so the user can return to page 6;
                                // on success Back is turned off so the finished run is not walked
                                // back through.
                                if (!bIsSuccess)
                                {
                                    if (bSuccessWithFailure)
                                        wpComplition.Text = "Some of the tasks failed to import.";
                                    else
                                        wpComplition.Text = "Sorry. Your import operation was not successful. Please remove the errors and try again.";
                                    // The error label is hidden on both outcomes in this flow; the
                                    // completion title carries the whole result.
                                    lblErrorMessage.Visible = false;
                                    e.Page.AllowBack = true;
                                    //Source 3.6.1
                                    lnlWriteExcel.Visible = false;
                                    label14.Visible = false;
                                }
                                else
                                {
                                    wpComplition.Text = "Congratulation – Your Import was Successful.";
                                    lblErrorMessage.Visible = false;
                                    //Source 3.6.1
                                    lnlWriteExcel.Visible = false;
                                    label14.Visible = false;
                                    lnlDisplayWreScr.Visible = false;
                                    label15.Visible = false;

                                    e.Page.AllowBack = false;
                                }
                            }
                        }
                        else
                        {
                            // Every backward move in this flow hides the error label first,
                            // whichever page is being left.
                            lblErrorMessage.Visible = false;
                            if (e.PrevPage == this.wpPage4)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // Going back from page 6 returns to page 2, and the page 4 path
                                // box and options are also set by file type, as in the update
                                // flows.
                                e.Page = this.wpPage2;
                                txtFilePath4.Enabled = false;
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    lnlAdvance4.Enabled = false;
                                    chkUpdTaskName4.Visible = false;
                                    chkAcceptalldatefromExcel.Visible = false;
                                    label9.Text = "Please select MS Project file.";
                                }
                                else
                                {
                                    lnlAdvance4.Enabled = true;
                                    chkUpdTaskName4.Visible = true;
                                    chkAcceptalldatefromExcel.Visible = false;
                                }
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                // Back from completion returns to page 6 with the validation
                                // message hidden.
                                e.Page = this.wpPage6;
                                lblValidationMessage.Visible = false;
                            }
                        }
                    }
                        #endregion
                        #region Import and update operation from msproject
                    else if (eOperation == (int)EOperation.Iupdate3 && oImportFileType == ImportFileTypes.MsProject)
                    {
                        // This branch takes Iupdate3 with an MsProject file whatever eFrom holds.
                        // Since it comes before the Iupdate/Iupdate3 browse and manual branches,
                        // those only see Iupdate3 with other file types. The form title is reset
                        // on every page change in this flow.
                        this.Text = "Update MS Project Subtasks";
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                e.Page = this.wpPage2;
                                lnlAdvance2.Visible = false;
                                lnlGenerateTemp2.Visible = false;
                                label3.Visible = false;
                                label4.Visible = false;
                                // Unlike the sub-task flow, the skip-errors option is shown on
                                // page 2 here.
                                chkImportBySkippingErrors.Visible = true;//Ver5.14.0 NE-842
                                if (iOrderId > 0)
                                {

                                    txtProject2.Text = sOrderNoForImport;
                                    txtProject2.Enabled = false;
                                    btnProject2.Enabled = false;
                                }
                            }
                            else if (e.PrevPage == this.wpPage2)
                            {
                                // Next is not disabled on entry to page 2 in this flow, so an
                                // empty path is caught here: M_2770 is shown and the user stays on
                                // page 2.
                                if (txtFilePath2.Text.Length == 0)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_2770"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    e.Page = this.wpPage2;
                                }
                                else
                                {
                                    e.Page = this.wpPage6;
                                }
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // Leaving page 6 always lands on completion, with titles worded
                                // for an update rather than an import.
                                e.Page = this.wpComplition;
                                if (!bIsSuccess)
                                {
                                    if (bSuccessWithFailure)
                                        wpComplition.Text = "Some of the tasks failed to update.";
                                    else
                                        wpComplition.Text = "Update operation Failed.";
                                    // On failure the error label is shown but its text is not set
                                    // here, so it shows whatever text it last held.
                                    lblErrorMessage.Visible = true;
                                    e.Page.AllowBack = true;
                                    //Source 3.6.1
                                    lnlWriteExcel.Visible = false;
                                    label14.Visible = false;
                                }
                                else
                                {
                                    wpComplition.Text = "Update successfully";
                                    lblErrorMessage.Visible = false;
                                    //Source 3.6.1
                                    lnlWriteExcel.Visible = false;
                                    label14.Visible = false;
                                    lnlDisplayWreScr.Visible = false;
                                    label15.Visible = false;

                                    // After a successful update Back is turned off on the
                                    // completion page.
                                    e.Page.AllowBack = false;
                                }
                            }
                        }
                        else
                        {
                            // As in the sub-task flow, every backward move hides the error label
                            // before choosing the page.
                            lblErrorMessage.Visible = false;
                            if (e.PrevPage == this.wpPage4)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                e.Page = this.wpPage2;
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage6;
                                lblValidationMessage.Visible = false;
                            }
                        }
                    }
                    else if ((eOperation == (int)EOperation.Iupdate || eOperation == (int)EOperation.Iupdate3) && eFrom == (int)EFrom.Browse)
                    {
                        // Bulk update from a browsed file goes welcome, page 4, page 6 and
                        // completion, with page 6 repeated while chkDelTask is checked.
                        this.Text = "Bulk Update Wizard";
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                e.Page = this.wpPage4;
                                // The path box is disabled so it cannot be typed into, and Next is
                                // allowed only when it already holds a path.
                                txtFilePath4.Enabled = false;
                                if (txtFilePath4.Text == string.Empty)
                                {
                                    e.Page.AllowNext = false;
                                }
                                else
                                {
                                    e.Page.AllowNext = true;
                                }
                                // For MsProject files the advanced link is disabled and hidden,
                                // the two options that do not apply are hidden and the page text
                                // is reworded; any other type turns them back on, undoing an
                                // earlier MsProject pass.
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    lnlAdvance4.Enabled = false;
                                    chkUpdTaskName4.Visible = false;
                                    chkAcceptalldatefromExcel.Visible = false;
                                    wpPage4.DescriptionText = "Please select the project to which WBS Level/Tasks are to be imported and the MS Project file in which the details are specified for import";
                                    label9.Text = "Data File for import(This MS Project file from which task details are to be updated):";
                                    lnlAdvance4.Visible = false;
                                    label10.Visible = false;
                                }
                                else
                                {
                                    lnlAdvance4.Enabled = true;
                                    chkUpdTaskName4.Visible = true;
                                    chkAcceptalldatefromExcel.Visible = true;
                                }
                                // As in the import flow, a known iOrderId fills the project box
                                // from sOrderNoForImport and locks it.
                                if (iOrderId > 0)
                                {

                                    txtProject4.Text = sOrderNoForImport;
                                    txtProject4.Enabled = false;
                                    btnProject4.Enabled = false;
                                }
                            }
                            else if (e.PrevPage == this.wpPage4)
                            {
                                // With batch-wise update checked and a count of 0 or less, M_9503
                                // is shown and the user stays on page 4; AllowNext is set true so
                                // Next remains usable once the count is corrected.
                                if (chkBatchWiseUpdate.CheckState == CheckState.Checked) //ver4.8.2- NE-669
                                {
                                    if (nudBatchesUpdate.Value <= 0) // With batches option checked, this numeric updown must have greater than 0 count.
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_9503")/*You have chosen batch wise update. Please choose count of task(s) in Number of task in batch numeric selection box*/, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        e.Page = this.wpPage4;
                                        e.Page.AllowNext = true;
                                        return;
                                    }
                                }
                                // Passing the batch check moves to page 6 with its links, labels
                                // and error text hidden and the wait text set.
                                e.Page = this.wpPage6;
                                lblErrorMessage.Visible = false;
                                //Source 3.6.1
                                lnlDisplayWreScr.Visible = false;
                                label15.Visible = false;
                                lnlWriteExcel.Visible = false;
                                label14.Visible = false;
                                wpPage6.Text = "";
                                wpPage6.DescriptionText = "Please wait while wrench completes the validations";
                                // sOrderNo is taken from the project box at this step, after any
                                // lock-in done on the welcome step.
                                sOrderNo = txtProject4.Text;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // With chkDelTask checked the wizard stays on page 6 instead of
                                // finishing, so page 6 is gone through again; unchecked, it goes
                                // to completion.
                                if (!chkDelTask.Checked)
                                    e.Page = this.wpComplition;
                                else
                                    e.Page = this.wpPage6;
                                //Source 3.6.1
                                lnlWriteExcel.Visible = false;
                                label14.Visible = false;
                                lnlWriteExcel.Visible = false;
                                // The error label is shown only when iHasSuccess is exactly 1; any
                                // other value hides it.
                                if (iHasSuccess == 1)
                                    lblErrorMessage.Visible = true;
                                else
                                    lblErrorMessage.Visible = false;
                                lnlDisplayWreScr.Visible = false;
                                label15.Visible = false;
                                // Page 6 text is reset each time, so a repeated pass on page 6
                                // starts with the wait text again.
                                wpPage6.Text = "";
                                wpPage6.DescriptionText = "Please wait while wrench completes the validations";
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                // Forward from completion only hides the label and link; e.Page is
                                // left at the wizard's own choice.
                                lblErrorMessage.Visible = false;
                                //Source 3.6.1
                                lnlDisplayWreScr.Visible = false;
                                label15.Visible = false;
                            }
                        }
                        else
                        {
                            lblErrorMessage.Visible = false;
                            if (e.PrevPage == this.wpPage4)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // Back from page 6 repeats the page 4 setup done on entry from the
                                // welcome page, so the path gate and file-type options are right
                                // again; only the label9 text differs.
                                e.Page = this.wpPage4;
                                txtFilePath4.Enabled = false;
                                if (txtFilePath4.Text == string.Empty)
                                    e.Page.AllowNext = false;
                                else
                                    e.Page.AllowNext = true;
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    lnlAdvance4.Enabled = false;
                                    chkUpdTaskName4.Visible = false;
                                    chkAcceptalldatefromExcel.Visible = false;
                                    label9.Text = "Please select MS Project file.";
                                }
                                else
                                {
                                    lnlAdvance4.Enabled = true;
                                    chkUpdTaskName4.Visible = true;
                                    chkAcceptalldatefromExcel.Visible = true;
                                }
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                // Back from completion returns to page 6 with the validation
                                // message hidden.
                                e.Page = this.wpPage6;
                                lblValidationMessage.Visible = false;
                            }
                        }
                    }
                        #endregion
                        #region Update operation via Manual Steps (Generating Data) 
                    else if ((eOperation == (int)EOperation.Iupdate || eOperation == (int)EOperation.Iupdate3) && eFrom == (int)EFrom.Manual)
                    {
                        // Manual update uses the same page order as the browse update, but the
                        // data file is fixed in advance and the batch check and sOrderNo update
                        // are not made.
                        this.Text = "Bulk Update Wizard";

                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                e.Page = this.wpPage4;
                                // sExcelFile is copied from sExcelFilePath on each entry from the
                                // welcome page, and the disabled browse button keeps the user from
                                // picking another file.
                                sExcelFile = sExcelFilePath;
                                txtFilePath4.Text = sExcelFile;
                                btnBrowseFile4.Enabled = false;
                                if (iOrderId > 0)
                                {
                                    int iRetVal = -1;
                                    string sErrDesc = string.Empty;
                                    string[] advsearchquery = new string[1];
                                    DataSet ds = new DataSet();
                                    // As in the sub-task flow, the order number comes from
                                    // order_master; a GetData result of -1 returns early with
                                    // e.Page already on page 4 and the box editable.
                                    advsearchquery[0] = "*,SELECT ORDER_NO from order_master where order_id = " + iOrderId;
                                    iRetVal = oTools.GetData(oTools.Native, advsearchquery, ref ds, ref sErrDesc);
                                    if (iRetVal == -1)
                                        return;
                                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                    {
                                        txtProject4.Text = ds.Tables[0].Rows[0]["ORDER_NO"].ToString();
                                        txtProject4.Enabled = false;
                                        btnProject4.Enabled = false;
                                    }
                                }
                            }
                            else if (e.PrevPage == this.wpPage4)
                            {
                                // Page 4 leads to page 6 with no batch check in this flow.
                                e.Page = this.wpPage6;
                                lblErrorMessage.Visible = false;
                                //Source 3.6.1
                                lnlDisplayWreScr.Visible = false;
                                label15.Visible = false;
                                lnlWriteExcel.Visible = false;
                                label14.Visible = false;
                                wpPage6.Text = "";
                                wpPage6.DescriptionText = "Please wait while wrench completes the validations";                                
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                // As in the browse update, a checked chkDelTask keeps the wizard
                                // on page 6; here the error label is always hidden.
                                if (!chkDelTask.Checked)
                                    e.Page = this.wpComplition;
                                else
                                    e.Page = this.wpPage6;
                                lnlWriteExcel.Visible = false;
                                label14.Visible = false;
                                //Source 3.6.1
                                lnlWriteExcel.Visible = false;
                                label14.Visible = false;
                                lblErrorMessage.Visible = false;
                                lnlDisplayWreScr.Visible = false;
                                label15.Visible = false;
                                wpPage6.Text = "";
                                wpPage6.DescriptionText = "Please wait while wrench completes the validations";
                            }
                        }
                        else
                        {
                            // Backward moves step one page back each time with no control resets.
                            if (e.PrevPage == this.wpPage4)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage6)
                            {
                                e.Page = this.wpPage4;
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage6;
                            }
                        }
                    }
                        #endregion
                        #region Export operation via screen
                    else if (eOperation == (int)EOperation.Export && eFrom == (int)EFrom.Browse)
                    {
                        // Export from the screen goes welcome, then page 8 or straight to page 9,
                        // then the progress page.
                        this.Text = "Bulk Export Wizard";
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                // IsProjectValid runs before the routing choice; the radio buttons
                                // then decide whether the column page is shown.
                                IsProjectValid();
                                // Version: 4.5.0.0 - NE-178
                                if (rbSelectedColumns.Checked)
                                {
                                    e.Page = this.wpPage8;
                                }
                                else
                                {
                                    // Template mode with no template picked has a SelectedIndex of
                                    // -1, so the user is kept on the welcome page.
                                    if (rbTemplate.Checked && cbTemplate.SelectedIndex < 0)
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_5088")/*You have chosen template column formatting. Please choose the template used for this export.*/, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        e.Page = this.wpWelcome;
                                        return;
                                    }
                                    e.Page = this.wpPage9;
                                }
                            }

                            else if (e.PrevPage == this.wpPage8)
                            {

                                // Leaving page 8 needs a column table with at least one row whose
                                // SHOW_COLUMN is 1. A null DataSet or no tables makes the left
                                // side true, so || stops before Select is reached. Example: five
                                // rows all with SHOW_COLUMN 0 give an empty Select result, M_2791
                                // is shown and the user stays on page 8.
                                if (!(oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count != 0 && oDsSelcolumnNames.Tables[0].Rows.Count >= 1) || oDsSelcolumnNames.Tables[0].Select("SHOW_COLUMN=1").Length < 1)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_2791"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    e.Page = this.wpPage8;
                                }
                                else
                                {
                                    e.Page = this.wpPage9;
                                }
                            }
                            else if (e.PrevPage == this.wpPage9)
                            {
                                // An empty path gives M_2756; for a non-empty path the overwrite
                                // check at the top of the method has already run before this
                                // point.
                                if (txtFilePath9.Text.Length == 0)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_2756"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    e.Page = this.wpPage9;
                                }
                                else
                                {
                                    // The progress page is entered with Back, Next and Cancel all
                                    // disabled, so none of those buttons works on arrival.
                                    wpPage10ExportPgrs.AllowBack = false;
                                    wpPage10ExportPgrs.AllowNext = false;
                                    wpPage10ExportPgrs.AllowCancel = false;
                                    //logic to uncheck the checkboxwhen user returns from next screen.
                                    e.Page = this.wpPage10ExportPgrs;
                                    chkTaskDtls10.Checked = false;
                                    chkcbSecurity10.Checked = false;
                                    chkWriting10.Checked = false;
                                    // The three step boxes are disabled and the percent label and
                                    // bar are reset to zero, so a repeat export starts its
                                    // progress display from the beginning.
                                    chkTaskDtls10.Enabled = false;
                                    chkcbSecurity10.Enabled = false;
                                    chkWriting10.Enabled = false;
                                    lblPercnt10.Text = "";
                                    pbrProgressBar.Value = 0;
                                    // Logic to detect last exported file path
                                    CachedLastExportFilePath(false, ref sPath);
                                }
                            }
                        }
                        else if (e.Direction == DevExpress.XtraWizard.Direction.Backward)
                        {
                            // Back from page 9 follows the same radio choice as forward, returning
                            // to page 8 only in selected-columns mode; back from completion goes
                            // to page 8.
                            if (e.PrevPage == this.wpPage8)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage9)
                            {
                                // Version: 4.5.0.0 - NE-178
                                if (rbSelectedColumns.Checked)
                                    e.Page = this.wpPage8;
                                else
                                    e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage8;
                            }
                        }
                    }
                        #endregion
                        #region Export operation via WBS						
                    else if (eOperation == (int)EOperation.Export && eFrom == (int)EFrom.Manual)
                    {
                        // Export started from the WBS goes welcome, page 7, page 8 and completion,
                        // running the export itself on the last step.
                        this.Text = "Bulk Export Wizard";
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            if (e.PrevPage == this.wpWelcome)
                            {
                                // Page 7 allows Next only when txtProjectID7 already holds a
                                // project ID; the same gate is applied again when coming back from
                                // page 8.
                                e.Page = this.wpPage7;
                                if (txtProjectID7.Text != string.Empty)
                                {
                                    e.Page.AllowNext = true;
                                }
                                else
                                {
                                    e.Page.AllowNext = false;
                                }
                            }
                            else if (e.PrevPage == this.wpPage7)
                            {
                                e.Page = this.wpPage8;
                            }
                            else if (e.PrevPage == this.wpPage8)
                            {
                                // ExportToExcel runs inside this handler before the completion
                                // page is shown, and only a result of exactly 1 counts as success.
                                e.Page = this.wpComplition;
                                if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                                {
                                    // Any other result leaves completion with only Back allowed
                                    // and the error label shown with whatever text it already
                                    // holds.
                                    if (ExportToExcel() != 1)
                                    {
                                        wpComplition.Text = "Failed to Import WBS";
                                        wpComplition.AllowBack = true;
                                        wpComplition.AllowCancel = false;
                                        wpComplition.AllowNext = false;
                                        lblErrorMessage.Visible = true;
                                        return;
                                    }

                                    wpComplition.Text = "Bulk Exported Successfully.";
                                    // On success Back and Cancel are turned off and only Next
                                    // stays, so the completed export page can only be left
                                    // forward.
                                    wpComplition.AllowBack = false;
                                    wpComplition.AllowCancel = false;
                                    wpComplition.AllowNext = true;
                                    lblErrorMessage.Text = "You have successfully completed the export operation. The tasks from the selected WBS have been exported to the specified Excel.";
                                    lblErrorMessage.Visible = true;
                                    //Source 3.6.1
                                    lnlWriteExcel.Visible = false;
                                    lnlDisplayWreScr.Visible = false;
                                    label14.Visible = false;
                                    label15.Visible = false;
                                }
                            }
                        }
                        else
                        {
                            if (e.PrevPage == this.wpPage7)
                            {
                                e.Page = this.wpWelcome;
                            }
                            else if (e.PrevPage == this.wpPage8)
                            {
                                // Back from page 8 returns to page 7 and reapplies its project-ID
                                // gate on Next.
                                e.Page = this.wpPage7;
                                if (txtProjectID7.Text != string.Empty)
                                {
                                    e.Page.AllowNext = true;
                                }
                                else
                                {
                                    e.Page.AllowNext = false;
                                }
                            }
                            else if (e.PrevPage == this.wpComplition)
                            {
                                e.Page = this.wpPage8;
                            }
                        }
                    }
                        #endregion
                }

            }
            catch (Exception oEx)
            {
                // Any exception in the routing is logged through oTools.ErrorLog with the form
                // name and shown in a message box; e.Page keeps whatever value was set before the
                // failure. The empty inner catch swallows a failure of the logging or the message
                // box itself, so the method does not throw from here.
                try
                {
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, "", this.Name, "ImportWizard");
                    MessageBox.Show(oEx.ToString() + oEx.Message);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
