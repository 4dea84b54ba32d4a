/*
 * Manages the task import, update and export wizard: which pages it visits, what the welcome page
 * shows, and how source data is loaded. LoadPage uses the eObject, eOperation and eFrom fields to
 * pick one of six route methods, and each route moves wizardControl.SelectedPage one step forward
 * or back. SelectProject stores the chosen order and its WbsId in form fields. FillExportTemplate
 * and GenerateTaskTemplate then use those fields. Choosing a file reads an MS Project file or the
 * first sheet of an Excel workbook, maps its columns against the Wrench table, copies the result
 * into oDsExcel, and then fills the task list. Most errors are logged through oTools.ErrorLog, and
 * some are also shown in a message box.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using Shared;
using DevExpress.XtraWizard;
using WrenchMessageCode = WMsg;
using Nucleus_GateWay;
using SpreadsheetGear;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        #region Wizard Navigation

        /// <summary>
        /// Handles the NextClick event of the wizardControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraWizard.WizardCommandButtonClickEventArgs"/> instance containing the event data.</param>
        private void wizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // When Next is clicked on wpPage4, Next is turned off for both wpPage4 and wpPage6.
            // Both pages stay blocked until AllowNext is set back to true.
            if (e.Page == wpPage4)
            {
                e.Page.AllowNext = false;
                wpPage6.AllowNext = false;
            }
            // This runs on every Next click, whatever the page. The wait cursor is shown, and any
            // validation text from the previous page is cleared.
            Cursor.Current = Cursors.WaitCursor;
            lblValidation.Text = "";
        }

        /// <summary>
        /// Changes the main page.
        /// </summary>
        private void ChangeMainPage()
        {
            // Sets the welcome text, the Excel and display links, and the export template controls
            // according to eOperation. Import, update and MS Project bulk update hide the column
            // choice buttons and the template combo. Export shows them and reloads the templates.
            // Any other operation leaves these controls alone, apart from the separate check at
            // the end.
            try
            {
                //Set Titles based on Import feature
                if (eOperation == (int)(ImportExportTypes.ImportWithCustomField) || eOperation == (int)(ImportExportTypes.UpdateWithCustomField) || eOperation == (int)(ImportExportTypes.MsProjectBulkUpdate))
                {
                    wpWelcome.IntroductionText = "This facility will guide you through the operations by which you can bulk import data in to wrench /bulk update details of existing items in Wrench.";
                    lnlWriteExcel.Visible = true;
                    lnlDisplayWreScr.Visible = true;
                    rbAll.Visible = false;
                    rbSelectedColumns.Visible = false;
                    rbTemplate.Visible = false;
                    cbTemplate.Visible = false;
                    wpComplition.Text = "Congratulation – Your Import was Successful.";
                }
                else if (eOperation == (int)(ImportExportTypes.ExportWithCustomField))
                {
                    wpWelcome.IntroductionText = "This facility will guide you through the operations by which you can bulk import data in to Excel.";
                    lnlWriteExcel.Visible = false;
                    lnlDisplayWreScr.Visible = false;
                    rbAll.Visible = true;
                    rbSelectedColumns.Visible = true;
                    rbTemplate.Visible = true;
                    cbTemplate.Visible = true;
                    // The templates are reloaded each time this branch runs. This replaces the
                    // combo's previous data source.
                    FillExportTemplate();
                    wpComplition.Text = "Congratulation – Your Import was Successful.";
                }
                // This check stands apart from the chain above. For MsProjectBulkImport the
                // template radio button is hidden whichever branch ran.
                if (eOperation == (int)(ImportExportTypes.MsProjectBulkImport))
                    rbTemplate.Visible = false;
            }
            catch (Exception ex)
            {
                // The logging call has its own empty catch, so a failure while logging is
                // swallowed. Errors in this method are never shown to the user.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Loads the templates available for export.
        /// </summary>
        private void FillExportTemplate()
        {
            // Fills cbTemplate with the export templates linked to the current WbsId. A failed
            // query shows a message, but the binding step still runs.
            int iRetVal = 0;
            string[] oCtlsToReadKeyFrom = new string[1];
            string sErrMsg = string.Empty;
            try
            {
                oDsTemplate = new DataSet(); //ExportField
                // Selects the export templates with TEMP_TYPE 0 that are linked to WbsId.
                // SelectProject sets WbsId, so the list belongs to the last project chosen before
                // this call.
                oCtlsToReadKeyFrom[0] = @"*,SELECT ETM.TEMPLATE_NAME,ETM.TEMPLATE_ID from EXPORT_TEMPLATE_MST ETM inner join EXPORT_TEMPLATE_WBS_LINK ETW  ON ETM.TEMPLATE_ID=ETW.TEMPLATE_ID where TEMP_TYPE=0 and  wbs_id=" + WbsId ;
                iRetVal = oTools.GetData(oTools.Native, oCtlsToReadKeyFrom, ref oDsTemplate, ref sErrMsg);
                // A negative return only shows sErrMsg. Execution then falls through to the
                // binding below, which runs whenever a table came back.
                if (iRetVal < 0)
                {
                    MessageBox.Show(sErrMsg, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (oDsTemplate != null && oDsTemplate.Tables.Count > 0)
                {
                    // TEMPLATE_NAME is shown to the user and TEMPLATE_ID becomes the selected
                    // value. Both column names must match the aliases in the query above.
                    cbTemplate.DataSource = oDsTemplate.Tables[0];
                    cbTemplate.DisplayMember = "TEMPLATE_NAME";
                    cbTemplate.ValueMember = "TEMPLATE_ID";
                    // Binding a data source normally selects the first row. Setting -1 leaves no
                    // template selected until the user picks one.
                    cbTemplate.SelectedIndex = -1; 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillExportTemplate", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        /// <summary>
        /// Loads the page.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void LoadPage(bool bForward)
        {
            // Pages are routed only for the Tasks object. For any other object, or a Tasks
            // operation and source pair not listed below, the call does nothing and SelectedPage
            // stays where it is. Update with custom field and MS Project bulk update share the
            // same two routes. MsProjectBulkImport has no branch here.
            try
            {
                if (eObject == (int)ImportExportObjects.Tasks)
                {
                    if (eOperation == (int)ImportExportTypes.ImportWithCustomField && eFrom == (int)ImportFrom.Wrench)
                    {
                        // Import route for a Wrench source. The forward and back steps are set in
                        // TskLoadPageImpWCfWrench.
                        TskLoadPageImpWCfWrench(bForward);
                    }
                    else if (eOperation == (int)ImportExportTypes.ImportWithCustomField && eFrom == (int)ImportFrom.Excel)
                    {
                        TskLoadPageImpWCfExcel(bForward);
                    }
                    else if ((eOperation == (int)ImportExportTypes.UpdateWithCustomField || eOperation == (int)ImportExportTypes.MsProjectBulkUpdate) && eFrom == (int)ImportFrom.Wrench)
                    {
                        // The update operation and MS Project bulk update go through the same
                        // route methods, chosen by source.
                        TskLoadPageUpdWCfWrench(bForward);
                    }
                    else if ((eOperation == (int)ImportExportTypes.UpdateWithCustomField || eOperation == (int)ImportExportTypes.MsProjectBulkUpdate) && eFrom == (int)ImportFrom.Excel)
                    {
                        TskLoadPageUpdWCfExcel(bForward);
                    }
                    else if (eOperation == (int)ImportExportTypes.ExportWithCustomField && eFrom == (int)ImportFrom.Wrench)
                    {
                        // The export routes are chosen by source in the same way as the import
                        // routes.
                        TskLoadPageImpECfWrench(bForward);
                    }
                    else if (eOperation == (int)ImportExportTypes.ExportWithCustomField && eFrom == (int)ImportFrom.Excel)
                    {
                        TskLoadPageImpECfExcel(bForward);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page imp W cf wrench.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageImpWCfWrench(bool bForward)
        {
            // Import route for a Wrench source. Going forward, page 2 goes to page 5 and page 6
            // goes to completion. Going back, completion goes to page 5, page 5 to page 2, and
            // page 2 to the welcome page. A page not listed leaves SelectedPage unchanged.
            try
            {
                if (bForward)
                {
                    // Going forward from the welcome page does not change SelectedPage here. It
                    // only disables the txtProject2 and btnProject2 project picker.
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        txtProject2.Enabled = false;
                        btnProject2.Enabled = false;
                    }
                    else if (wizardControl.SelectedPage == wpPage2)
                    {
                        // From page 2 this route skips pages 3 and 4 and goes straight to page 5.
                        wizardControl.SelectedPage = wpPage5;
                    }
                    else if (wizardControl.SelectedPage == wpPage6)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    // The back steps mirror the forward route, so completion returns to page 5.
                    if (wizardControl.SelectedPage == wpPage2)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpPage5)
                    {
                        wizardControl.SelectedPage = wpPage2;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage5;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page imp W cf excel.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageImpWCfExcel(bool bForward)
        {
            // Import route for an Excel source. Going forward, welcome leads to page 3, then page
            // 5, then completion. Going back reverses each step.
            try
            {
                if (bForward)
                {
                    // The steps form an else-if chain, so one call moves exactly one page. With
                    // separate ifs, moving from welcome to page 3 would match the page 3 test at
                    // once and continue on to page 5.
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        wizardControl.SelectedPage = wpPage3;
                    }
                    else if (wizardControl.SelectedPage == wpPage3)
                    {
                        wizardControl.SelectedPage = wpPage5;
                    }
                    else if (wizardControl.SelectedPage == wpPage5)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    if (wizardControl.SelectedPage == wpPage3)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpPage5)
                    {
                        wizardControl.SelectedPage = wpPage3;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage5;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page upd W cf wrench.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageUpdWCfWrench(bool bForward)
        {
            // Update route for a Wrench source. Going forward, welcome leads to page 4, then page
            // 6, then completion. Going back reverses each step. Pages 2, 3 and 5 are never
            // visited.
            try
            {
                if (bForward)
                {
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        wizardControl.SelectedPage = wpPage4;
                    }
                    else if (wizardControl.SelectedPage == wpPage4)
                    {
                        wizardControl.SelectedPage = wpPage6;
                    }
                    else if (wizardControl.SelectedPage == wpPage6)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    if (wizardControl.SelectedPage == wpPage4)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpPage6)
                    {
                        wizardControl.SelectedPage = wpPage4;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage6;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page upd W cf excel.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageUpdWCfExcel(bool bForward)
        {
            // Uses the same transitions as TskLoadPageUpdWCfWrench. The Excel update differs only
            // in the branch of LoadPage that calls it.
            try
            {
                if (bForward)
                {
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        wizardControl.SelectedPage = wpPage4;
                    }
                    else if (wizardControl.SelectedPage == wpPage4)
                    {
                        wizardControl.SelectedPage = wpPage6;
                    }
                    else if (wizardControl.SelectedPage == wpPage6)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    if (wizardControl.SelectedPage == wpPage4)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpPage6)
                    {
                        wizardControl.SelectedPage = wpPage4;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage6;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page imp E cf wrench.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageImpECfWrench(bool bForward)
        {
            // Export route for a Wrench source. Welcome leads to page 8 and then completion, and
            // going back reverses this. Page 7 is not visited.
            try
            {
                if (bForward)
                {
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        wizardControl.SelectedPage = wpPage8;
                    }
                    else if (wizardControl.SelectedPage == wpPage8)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    if (wizardControl.SelectedPage == wpPage8)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage8;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Tasks the load page imp E cf excel.
        /// </summary>
        /// <param name="bForward">if set to <c>true</c> [b forward].</param>
        private void TskLoadPageImpECfExcel(bool bForward)
        {
            // Export route for an Excel source. Welcome leads to page 7, then page 8, then
            // completion. Going back reverses each step.
            try
            {
                if (bForward)
                {
                    if (wizardControl.SelectedPage == wpWelcome)
                    {
                        wizardControl.SelectedPage = wpPage7;
                    }
                    else if (wizardControl.SelectedPage == wpPage7)
                    {
                        wizardControl.SelectedPage = wpPage8;
                    }
                    else if (wizardControl.SelectedPage == wpPage8)
                    {
                        wizardControl.SelectedPage = wpComplition;
                    }
                }
                else if (!bForward)
                {
                    if (wizardControl.SelectedPage == wpPage7)
                    {
                        wizardControl.SelectedPage = wpWelcome;
                    }
                    else if (wizardControl.SelectedPage == wpPage8)
                    {
                        wizardControl.SelectedPage = wpPage7;
                    }
                    else if (wizardControl.SelectedPage == wpComplition)
                    {
                        wizardControl.SelectedPage = wpPage8;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion
        #region Task Import/Update/Export with Customfield

        /// <summary>
        /// Selects the project.
        /// </summary>
        /// <param name="iOrderID">The i order ID.</param>
        /// <param name="sOrderNo">The s order no.</param>
        private void SelectProject(ref int iOrderID, ref string sOrderNo)
        {
            // Opens the shared order search. When it returns a row, that row's ORDER_ID and
            // ORDER_NO go into the ref arguments and its WBS_ID goes into the WbsId field. Errors
            // are only logged. A caller therefore cannot tell a failure from an empty or cancelled
            // search: in every case the ref arguments keep the values they came in with.
            int iRetVal = -1;
            string sErrMsg = string.Empty;
            DataSet oDS = new DataSet();
            int iEventId = 0;
            string sSubProjName = string.Empty;
            bool bSubVisible = false;
            try
            {
                Search.CommomSearch commonSearch = new Search.CommomSearch(ref oTools);
                iRetVal = commonSearch.Get_Order( ref oDS, ref sSubProjName, ref bSubVisible, ref sErrMsg, true, ref iEventId);
                // A negative return is raised with sErrMsg and ends up only in the log.
                if (iRetVal < 0) throw (new Exception(sErrMsg));
                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    int iParsedOrderID;
                    int.TryParse(oDS.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iParsedOrderID);
                    // A missing or non-numeric ORDER_ID parses to 0. The method then returns here
                    // before anything is written, so the earlier selection survives.
                    if (iParsedOrderID <= 0) return;
                    iOrderID = iParsedOrderID;
                    sOrderNo = oDS.Tables[0].Rows[0]["ORDER_NO"].ToString();                    
                    // WbsId is assigned through out, so an unparsable WBS_ID sets it to 0 instead
                    // of keeping the old value. For example, a blank WBS_ID gives WbsId 0, and the
                    // export template query and template generation then use 0.
                    int.TryParse(oDS.Tables[0].Rows[0]["WBS_ID"].ToString(), out WbsId);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion
        #region Project,GenerateTask,BrowseFile Template Button events

        private void btnProject2_Click(object sender, EventArgs e)
        {
            try
            {
                // The form's iOrderId and sOrderNo fields are passed by reference, so
                // SelectProject updates them in place. If it leaves them unchanged, the text box
                // is simply refilled with the previous project.
                SelectProject(ref iOrderId, ref sOrderNo);
                // Tag holds the numeric order id, and Text shows the order number.
                txtProject2.Tag = iOrderId;
                txtProject2.Text = sOrderNo.ToString();
                // IsProjectValid is called only after Tag and Text have been set.
                IsProjectValid();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        private void txtProject3_Click(object sender, EventArgs e)
        {
        }

        private void txtProject4_Click(object sender, EventArgs e)
        {
        }

        private void txtProjectID7_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Generates the task template.
        /// </summary>
        private void GenerateTaskTemplate()
        {
            // WBSGenerateTemplate is called first. Only when it sets bFail does this method build
            // the template itself: through SpreadsheetGear when bSpreadSheetGear is set, and
            // otherwise through GenerateTemplate on the form-level oWBSTools. Any exception is
            // logged, and the user sees no message.
            try
            {
                string sErrMsg = string.Empty;
                bool bCancel = false;
                bool bSpreadSheetGear = false;
                bool bFail = false;
                DataSet oDsTemplateInfo = new DataSet();

                oTools.oIShowObj.WBSGenerateTemplate(ref oTools, WbsId, ref bSpreadSheetGear, ref bFail, ref bCancel, ref oDsTemplateInfo);
                // bFail, bSpreadSheetGear, bCancel and oDsTemplateInfo are all set by the
                // WBSGenerateTemplate call. When bFail is false, nothing further happens.
                if (bFail)
                {
                    if (bSpreadSheetGear)
                    {
                        int iRetVal = -1;
                        int iTemplateID = -1;
                        
                        DataSet oDsDocumentMaster = new DataSet();
                        DataSet oDsCustomProperty = new DataSet();
                        // The template id stays -1 when oDsTemplateInfo has no row or its
                        // TEMPLATE_ID is blank. The GENO_KEY query below then runs with
                        // TEMPLATE_ID=-1.
                        if(oDsTemplateInfo!=null && oDsTemplateInfo.Tables.Count>0 && oDsTemplateInfo.Tables[0].Rows.Count>0)
                        if(oDsTemplateInfo.Tables[0].Rows[0]["TEMPLATE_ID"].ToString()!="")
                        iTemplateID = Convert.ToInt32(oDsTemplateInfo.Tables[0].Rows[0]["TEMPLATE_ID"].ToString());

                        DataSet oDsGenoKey = new DataSet();
                        string[] oCtlsToReadKeyFrom = new string[1];
                        string sErr = string.Empty;
                        int iGenoID = 0;

                        oCtlsToReadKeyFrom[0] = "*,SELECT GENO_KEY FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID=" + iTemplateID;
                        // Here any result below 1 counts as failure, while FillExportTemplate
                        // treats only negative results as failure.
                        if (oTools.GetData(oTools.Native, oCtlsToReadKeyFrom, ref oDsGenoKey, ref sErr) < 1)
                            throw new ApplicationException(sErr);
                        if (oDsGenoKey != null && oDsGenoKey.Tables.Count > 0 && oDsGenoKey.Tables[0].Rows.Count > 0)
                        {
                            // A blank GENO_KEY, or no row at all, leaves iGenoID at 0 for
                            // GetWBSMasterDetails.
                            if (oDsGenoKey.Tables[0].Rows[0]["GENO_KEY"].ToString() != "")
                            {
                                iGenoID = Convert.ToInt32(oDsGenoKey.Tables[0].Rows[0]["GENO_KEY"].ToString());
                            }
                        }
                        // The wait cursor and status message are set before the slower collection
                        // and generation calls.
                        Cursor.Current = Cursors.WaitCursor;
                        oTools.Msg("Generating template...");
                        //Collecting WBS master information.
                        WBSTools oWBSTools = new WBSTools(ref oTools);
                        // iWbsID is set on this local WBSTools instance before the master detail
                        // and custom property calls.
                        oWBSTools.iWbsID = WbsId;
                        // The master details and the custom properties must each return exactly 1.
                        // Any other code aborts with the text the call left in sErrMsg.
                        iRetVal = oWBSTools.GetWBSMasterDetails(iOrderId, ref oDsDocumentMaster, false, ref sErrMsg, iGenoID);
                        if (iRetVal != 1) throw new Exception(sErrMsg);

                        //Collecting custom property information.
                        iRetVal = oWBSTools.GetCustomProperty(ref oDsCustomProperty, false, ref sErrMsg);
                        if (iRetVal != 1) throw new Exception(sErrMsg);

                        //Generating WBS template
                        AppLink.ExcelInterface oExcelInterface = new AppLink.ExcelInterface(ref oTools);
                        // The generator reports failure only through sErrMsg, so any non-empty
                        // text after this call aborts.
                        oExcelInterface.GenerateExcelTemplateSpreadSheetGear(oDsTemplateInfo, oDsCustomProperty, oDsDocumentMaster, WbsId, null, ref sErrMsg);
                        if (sErrMsg.Length > 0) throw new Exception(sErrMsg);

                        // sFileName on the interface is the path of the workbook just generated,
                        // and it is passed to OpenFile_FolderOptions.
                        string sFilePath = oExcelInterface.sFileName;
                        OpenFile_FolderOptions(sFilePath);
                    }
                    else
                    {
                        // The local oWBSTools from the SpreadsheetGear branch is out of scope
                        // here, so this refers to the form's own member. Its WBS, progress, order
                        // and generate flag are set before GenerateTemplate is called with the
                        // bCancel value returned earlier.
                        oWBSTools.iWbsID = WbsId;
                        oWBSTools.iPackageBasedProgress = iPackageBasedProgress;
                        oWBSTools.bGenerateTemplate = true;
                        oWBSTools.iOrderID = iOrderId;
                        oWBSTools.GenerateTemplate(bCancel);                        
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        /// <summary>
        /// Handles the Click event of the lnlGenerateTemp2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lnlGenerateTemp2_Click(object sender, EventArgs e)
        {
            GenerateTaskTemplate();
        }

        /// <summary>
        /// Handles the Click event of the btnBrowseFile2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnBrowseFile2_Click(object sender, EventArgs e)
        {
            try
            {
                // wizardControl.Show() also runs when the user cancels, because SelectImportFile
                // returns normally on cancel and logs its own errors.
                SelectImportFile();
                this.wizardControl.Show();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion

        #region GenerateExcelfile(6.9.08)

        /// <summary>
        /// Selects the import file.
        /// </summary>
        private void SelectImportFile()
        {

            // Chooses the source by operation and file type. An .mpp dialog is used for MS Project
            // bulk import, or for MS Project bulk update from an MS Project file. The MS Project
            // import routine is used for other operations with an MS Project file type. The Excel
            // file picker is used otherwise. The two MS Project paths catch and show their own
            // errors. Errors from the Excel path reach the outer catch.
            string sErr = string.Empty;
            int iRetVal = -1;
            string sFileName = string.Empty;
            WBSTools oWBSTools;
            string sGenealogy = string.Empty;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                oWBSTools = new WBSTools(ref oTools);

                // MsProjectBulkImport takes this path for any file type. Bulk update takes it only
                // when the chosen file type is MS Project.
                if (eOperation == (int)ImportExportTypes.MsProjectBulkImport || (eOperation == (int)ImportExportTypes.MsProjectBulkUpdate && oImportFileType == ImportFileTypes.MsProject))
                {
                    try
                    {
                        using (OpenFileDialog oOpenFileDialog = new OpenFileDialog())
                        {
                            oOpenFileDialog.Title = "Select MS Project file";
                            oOpenFileDialog.Filter = "Microsoft Project File (*.mpp)|*.mpp";
                            oOpenFileDialog.ValidateNames = true;
                            // Cancelling the dialog returns before FetchWBSFromMSProject.
                            // txtFilePath2 and sFilePath then keep their earlier values.
                            if (oOpenFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                this.txtFilePath2.Text = oOpenFileDialog.FileName;
                                this.sFilePath = oOpenFileDialog.FileName;
                            }
                            else return; //Cancelled
                        }
                        // This runs only after a file is chosen. Any exception in this block is
                        // shown and logged.
                        FetchWBSFromMSProject();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        try
                        {
                            oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                        }
                        catch { }
                    }
                }
                else if (oImportFileType == ImportFileTypes.MsProject)
                {
                    try
                    {
                        // The genealogy must be obtained first, which means a return of 1.
                        // Otherwise its message is shown and no project file is asked for.
                        iRetVal = this.GetGenealogy(ref sGenealogy, ref sErr);
                        if (iRetVal != 1)
                        {
                            System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // A return of -1 is raised with the detail, 0 means cancel and returns
                        // silently, and any other value goes on to read oDsMsProjectTask.
                        iRetVal = this.SelectProjectFileForMSProjectBulkImport(ref sFileName, ref sErr);
                        if (iRetVal == -1) throw new Exception("Failed to collect Ms Project details\n" + sErr);
                        else if (iRetVal == 0) return; //Canceled

                        // Only a non-empty task table is used. An empty one leaves oDsExcel and
                        // oDsWrenchVsExcel as they were.
                        if (oDsMsProjectTask.Tables[0].Rows.Count > 0)
                        {
                            // oDsExcel gets a copy, so later edits do not reach oDsMsProjectTask.
                            // oDsWrenchVsExcel is cleared, which drops any data tied to a previous
                            // file.
                            this.oDsExcel = this.oDsMsProjectTask.Copy();
                            this.oDsWrenchVsExcel = null;
                            if (!FillTaskListMsProjecttBulkImportFromMSProject()) return;
                        }
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            oTools.ErrorLog(e.ToString(), e.Message, " ", this.Name, " WorkBreakdown");
                        }
                        catch { }
                        // The error is stored in sErr and shown to the user.
                        sErr = e.Message;
                        System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {

                    sErr = string.Empty;
                    // GetFileDetails returns -1 on failure and 0 on cancel, and an empty file name
                    // is also treated as cancel. So the length test below is always true when it
                    // is reached.
                    iRetVal = oWBSTools.GetFileDetails(ref sFileName, iIsTemplate, ref sErr);
                    if (iRetVal == -1) throw new Exception(sErr);
                    else if (iRetVal == 0 || sFileName == string.Empty) return; //Cancelled
                    if (sFileName.Length > 0)
                    {
                        // The batch import controls are enabled for every Excel file chosen. The
                        // cached setting below only decides whether they start checked and what
                        // count they show.
                        chkBatchWiseImport.Enabled = true;
                        nudBatchesImport.Enabled = true;
                        lblBatchImport.Enabled = true;
                        
                        cUtilities oUtilities = new cUtilities(ref oTools);
                        NucleusEnumerators.ReturnCode_Nucleus iOutVal = NucleusEnumerators.ReturnCode_Nucleus.Failure;
                        int iMenuId = -1;
                        int iMenuItemId = -1;
                        string sMenuName = string.Empty;
                        string sKey = string.Empty;
                        int iBatchWiseExport = 0;                        
                        DataSet oCacheDS = new DataSet();

                        // The cache entry is looked up under the Utilities menu and its WBS
                        // batch-wise export copy item, so the import defaults follow the export
                        // setting stored there.
                        iMenuId = (int)NucleusEnumerators.eApplicationMenu.Utilities;
                        iMenuItemId = (int)NucleusEnumerators.Utilities.eUtilities.WBS_ExportBatchWiseCopy;

                        iOutVal = oUtilities.GetCacheDetails(ref oCacheDS, iMenuId, iMenuItemId, sMenuName, ref sErr);
                        // The second if has no braces of its own and forms the body of the first.
                        // The cache row is therefore read only when GetCacheDetails reports
                        // Success.
                        if(iOutVal == NucleusEnumerators.ReturnCode_Nucleus.Success)
                        if(oCacheDS != null && oCacheDS.Tables.Count > 0 && oCacheDS.Tables[0].Rows.Count > 0)
                        {
                            sKey = oCacheDS.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                            // CACHE_VALUE is parsed as a name or number of WBS_ExportCopyOption,
                            // and its numeric value is used as the batch count. A value that
                            // matches neither makes Enum.Parse throw. That exception reaches the
                            // outer catch before the Excel data is read.
                            iBatchWiseExport = (int)Enum.Parse(typeof(NucleusEnumerators.Utilities.WBS_ExportCopyOption), sKey);
                            // Zero or a negative value leaves the check box and the batch count as
                            // they were.
                            if (iBatchWiseExport > 0)
                            {
                                this.chkBatchWiseImport.Checked = true;
                                // NumericUpDown throws if the value lies outside its Minimum to
                                // Maximum range. Such an error also ends in the outer catch.
                                this.nudBatchesImport.Value = iBatchWiseExport;
                            }
                        }
                    }
                    // This runs for every Excel file that was not cancelled, whether or not a
                    // cache row was found.
                    if (PopulateDatafromExcel(sFileName, ref sErr) != 1) throw new Exception(sErr);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
            finally
            {
                // These locals are cleared on every exit, including the early returns on cancel.
                sFileName = null;
                oWBSTools = null;
                sGenealogy = null;
            }

        }


        /// <summary>
        /// Fetch Data from excel Method
        /// </summary>
        /// <param name="sFile"></param>
        /// <param name="oDtExcelData"></param>
        /// <returns></returns>
        private int GetExcelData(string sFile, ref DataTable oDtExcelData, ref string sErr)
        {
            // Reads the used range of the workbook's first worksheet into a table named
            // EXCEL_SHEET and drops rows with an empty task name or genealogy. Returns 1 on
            // success and -1 on failure. The Task Genealogy:* column is required, while Task
            // Name:* is filtered only when it exists.
            try
            {
                //Add try and catch to get the duplicate column name.
                IWorkbook wb = Factory.GetWorkbook(sFile, System.Globalization.CultureInfo.CurrentCulture);
                int iSheetCount = wb.Sheets.Count;
                // The array has a slot for every sheet, but the loop below stops after the first
                // worksheet, so only ds[0] is ever filled.
                DataSet[] ds = new DataSet[iSheetCount];
                int ctr = 0;
                foreach (IWorksheet oWS in wb.Worksheets)
                {
                    try
                    {
                        IRange range = oWS.UsedRange;
                        // FormattedText takes each cell's displayed text. Numbers and dates
                        // therefore arrive as strings shaped by the cell formats and the current
                        // culture passed to GetWorkbook.
                        ds[ctr] = wb.GetDataSet(range.ToString(), SpreadsheetGear.Data.GetDataFlags.FormattedText);
                    }
                    catch (Exception ex)
                    {
                        // Any failure reading the range lands here. Text between the first and
                        // last single quote is reported as a duplicated column. With no such
                        // quotes, the method returns -1 without a message and without setting
                        // sErr.
                        string sKey = string.Empty;
                        string sMsg = ex.Message.ToString();
                        int iStart = sMsg.IndexOf("'");
                        int iEnd = sMsg.LastIndexOf("'");

                        if (iStart != -1 && iEnd > iStart)
                        {
                            // The substring starts after the opening quote and stops before the
                            // closing one. For "'A'" it gives "A".
                            sKey = sMsg.Substring(iStart + 1, iEnd - iStart - 1);
                            System.Windows.Forms.MessageBox.Show("The column '" + sKey.ToString() + "' is duplicated in the excel.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            
                        }
                        // The partial DataSet array is dropped, and -1 tells PopulateDatafromExcel
                        // to fall back on its generic message if sErr is empty.
                        ds = null;
                        return -1;
                    }

                    // Leaving after the first worksheet means any later sheets in the workbook are
                    // ignored.
                    break;
                }

                // A workbook with no worksheet or an empty read fails with message M_6689, the
                // same message as a missing genealogy column.
                if (ds != null && ds.Length > 0 && ds[0] != null && ds[0].Tables.Count > 0)
                {
                    // Copy gives a table with no owning DataSet. A DataTable can belong to only
                    // one DataSet, and PopulateDatafromExcel later adds this table to
                    // oDsExcelClone.
                    oDtExcelData = ds[0].Tables[0].Copy();
                    oDtExcelData.TableName = "EXCEL_SHEET";

                    //Check If TaskNames Are Presnt in The Excel
                    if (oDtExcelData.Columns.Contains("Task Name:*"))
                    {
                        try
                        {
                            // The column name contains spaces, a colon and an asterisk, so the
                            // filter wraps it in brackets. Select returns a separate array, so
                            // rows can be removed from the table while looping over it. For
                            // example, rows named A, empty and null lose the last two and keep
                            // one.
                            System.Data.DataRow[] Rows = oDtExcelData.Select("[Task Name:*] is null OR [Task Name:*]=''");
                            if (Rows.Length > 0)
                            {
                                for (int i = 0; i < Rows.Length; i++)
                                {
                                    oDtExcelData.Rows.Remove(Rows[i]);
                                }
                            }
                        }
                        catch { }
                    }

                    //Check If Genealogy Are Presnt in The Excel
                    if (oDtExcelData.Columns.Contains("Task Genealogy:*"))
                    {
                        try
                        {
                            // The same filter is applied to genealogy. If either filter throws,
                            // the empty catch keeps every row, and the check for zero rows happens
                            // later in PopulateDatafromExcel.
                            System.Data.DataRow[] Rows = oDtExcelData.Select("[Task Genealogy:*] is null OR [Task Genealogy:*]=''");
                            if (Rows.Length > 0)
                            {
                                for (int i = 0; i < Rows.Length; i++)
                                {
                                    oDtExcelData.Rows.Remove(Rows[i]);
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        // Unlike the task name, the genealogy column is mandatory, and a sheet
                        // without it fails here.
                        sErr = WrenchMessageCode.MsgManager.GetMessage("M_6689");
                        return -1;
                    }
                }
                else
                {
                    sErr = WrenchMessageCode.MsgManager.GetMessage("M_6689");
                    return -1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Unexpected errors are both returned in sErr and logged.
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
                return -1;
            }

        }

        private int PopulateDatafromExcel(string sFile, ref string sErr)
        {
            // Builds oDsExcelClone from the Wrench table for iOrderId plus the Excel sheet, then
            // maps the sheet's columns onto Wrench fields with WBSTools. On success it copies the
            // result into oDsExcel and fills the task list. Returns 1 on success and -1 on
            // failure, with the message in sErr.
            AppLink.Excel_Interface oExcelInterface = new AppLink.Excel_Interface(ref oTools);
            WBSTools oWBSTools = new WBSTools(ref oTools);
            int iRetVal = -1;
            int iSelectedItem = 0;
            // This column header is searched for to choose the starting index passed to
            // InitializeFieldMapping.
            string sGeno = "Document Genealogy:*";
            try
            {
                oDsExcelClone = new DataSet();
                // The Wrench table is loaded first, so the Excel sheet becomes a later table in
                // the same DataSet.
                if (!oWBSTools.LoadWrenchTable(ref oDsExcelClone, iOrderId, ref sErr)) throw new Exception(sErr);

                #region GetExcelData
                DataTable oDtExcelData = new DataTable();

                if (GetExcelData(sFile, ref oDtExcelData, ref sErr) != 1)
                {
                    // GetExcelData can fail with sErr still empty, after a read error that names
                    // no quoted column. In that case the generic text is used instead.
                    if (sErr.Length > 0) throw new Exception(sErr);
                    throw new Exception("Failed to read data from Excel");
                }

                // Zero rows means the sheet had no data, or every row was removed by the empty
                // name or empty genealogy filters.
                if (oDtExcelData == null || oDtExcelData.Rows.Count == 0)
                {
                    throw new Exception("Operation failed. Task Names or Task Genealogy are missing.");
                }

                oDsExcelClone.Tables.Add(oDtExcelData);

                #endregion
                // InitializeExcelClone fills the sExcelColums field that the search below reads.
                if (!InitializeExcelClone(ref oDsExcelClone, ref sExcelColums, ref sErr)) throw new Exception(sErr);

                this.txtFilePath2.Text = sFile;

                if (sExcelColums != null && sExcelColums.Length > 0)
                {
                    // The search runs from the end, so the last column named Document Genealogy:*
                    // wins. Names are compared after trimming both sides.
                    for (int i = sExcelColums.Length - 1; i >= 0; i--)
                    {
                        if (sExcelColums[i].Trim() == sGeno.Trim())
                        {
                            iSelectedItem = i;
                            break;
                        }
                    }

                    // iSelectedItem stays 0 when no column matches and also when the match is the
                    // first column. In either case iSelectedIndex becomes the column count. For
                    // example, [Task Name:*, Document Genealogy:*, Notes] gives 1, while [Task
                    // Name:*, Notes] gives 2.
                    if (iSelectedItem == 0)
                    {
                        iSelectedIndex = sExcelColums.Length;
                    }
                    else
                        iSelectedIndex = iSelectedItem;

                    // iSelectedItem is passed by reference and may come back changed. Only a
                    // negative result counts as failure.
                    iRetVal = oWBSTools.InitializeFieldMapping(ref oDsExcelClone, iSelectedIndex, ref iSelectedItem, ref sErr);
                    if (iRetVal < 0) throw new Exception(sErr);

                    // Automatic linking runs after the mapping is set up, and a negative result
                    // aborts.
                    if (oWBSTools.AutoLinkFields(ref oDsExcelClone, ref sErr) < 0) throw new Exception(sErr);

                    if (oDsExcelClone != null && oDsExcelClone.Tables.Count > 0)
                    {
                        // The mapped clone is copied into oDsExcel and oDsWrenchVsExcel is
                        // cleared. This is the same hand-off the MS Project path in
                        // SelectImportFile uses.
                        oDsExcel = oDsExcelClone.Copy();
                        oDsWrenchVsExcel = null;
                        // If FillTaskList fails, the whole form closes, and iRetVal is still set
                        // to 1 below.
                        if (!FillTaskList()) this.Close();
                    }
                    iRetVal = 1;
                }
                else
                {
                    iRetVal = -1;
                    // Having no columns after initialization fails with message M_7145.
                    sErr = WrenchMessageCode.MsgManager.GetMessage("M_7145");
                }

                return iRetVal;
            }
            catch (Exception e)
            {
                // Every failure, including those raised from sErr above, comes back as -1 with its
                // message in sErr, and SelectImportFile then raises it.
                sErr = e.Message;
                return -1;
            }
            finally
            {
                oExcelInterface = null;
                oWBSTools = null;
            }
        }
        #endregion

    }
}
