/*
 * Drives the import/export wizard as pages change: each page switch reads a per-user flag that
 * turns on timing logs, then runs the step for that page. A single if/else-if chain matches
 * eOperation and the page to run update validation, import validation, MS Project sub-task import
 * or Excel loading. Separate checks follow for the export progress page, the file-path page and
 * the completion page. Helper methods look up the WBS reference number and read or write the last
 * export path in a config file. Two text-changed handlers enable Next on the current page only
 * while a file path is entered.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraWizard;
using DevExpress.XtraEditors;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        private void wizardControl_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            // GetData takes the query as the first element of a string array, and the DataSet and
            // message are filled through ref parameters.
            string[] sSPName = new string[1];
            DataSet oDS = new DataSet();
            string sMessage = string.Empty;
            int iResult = -1;
            int iLoadTime = -1;
            // The outer try/finally lets page flags, the jump past the export page and cursor
            // reset run after both success and handled errors.
            try
            {
                try
                {
                    // A failure to read the timing flag is swallowed here so that the page logic
                    // still runs; iLoadTime then stays -1 and no timing lines are written.
                    try
                    {
                        // Single quotes in the login name are doubled before being placed in the
                        // literal, so a'b becomes a''b; a null login name becomes an empty string.
                        sSPName[0] = "*,SELECT WBS_LOADING_TIME FROM USER_MSTR WHERE LOGIN_NAME = N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";
                        iResult = oTools.GetData(oTools.Native, sSPName, ref oDS, ref sMessage);
                        if (iResult == 1 && oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                        {
                            // TryParse sets iLoadTime to 0 when the value is not numeric. Only the
                            // value 1 turns on the WBSLoadTime.txt entries below.
                            int.TryParse(oDS.Tables[0].Rows[0]["WBS_LOADING_TIME"].ToString(), out iLoadTime);
                        }
                    }
                    catch (Exception) { }

                    string sTemplateFilePath = string.Empty;
                    // The flag is cleared on every page change, so any earlier setting does not
                    // carry over to this change.
                    bUpdateWithErrors = false;
                    // Only the first matching branch of this chain runs. Page 6 with eOperation 2
                    // is tested first, so the eOperation 4 or 3 branch below never sees that case.
                    if (eOperation == 2 && e.Page == wpPage6)
                    {
                        // bBulkUpdateonGrid lets validation run even when moving back to page 6;
                        // it is cleared afterwards, so the next backward move does not
                        // re-validate.
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward || bBulkUpdateonGrid)
                        {
                            lblErrorMessage.Visible = false;
                            lnlDisplayWreScr.Visible = false;
                            label15.Visible = false;
                            lnlWriteExcel.Visible = false;
                            label14.Visible = false;
                            // A timestamp is written before and after ValidateUpdate. The file is
                            // created with a first line if it does not exist yet, otherwise the
                            // time is appended.
                            if (System.IO.File.Exists(sFilePath111))
                            {
                                System.IO.File.AppendAllText(sFilePath111, DateTime.Now.ToString());
                            }
                            else
                            {
                                string[] strFilePath = { DateTime.Now.ToString() };
                                System.IO.File.WriteAllLines(sFilePath111, strFilePath);
                            }
                            lblValidation.Visible = false;
                            ValidateUpdate();
                            if (System.IO.File.Exists(sFilePath111))
                            {
                                System.IO.File.AppendAllText(sFilePath111, DateTime.Now.ToString());
                            }
                            else
                            {
                                string[] strFilePath = { DateTime.Now.ToString() };
                                System.IO.File.WriteAllLines(sFilePath111, strFilePath);
                            }
                            bBulkUpdateonGrid = false;
                        }
                    }
                    else if (eOperation == 0 && e.Page == wpPage5)
                    {
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            // Back and Next are locked while import validation runs; the Start
                            // Time logged here is paired with the End Time written when the
                            // completion page opens.
                            e.Page.AllowNext = false;
                            e.Page.AllowBack = false;
                            if (iLoadTime == 1)
                            {
                                System.IO.File.AppendAllText(Application.StartupPath + "\\\\" + "WBSLoadTime.txt", "\r\n***Bulk Import***\r\nFORM NAME : frmImportWizard \r\nEVENT : wizardControl_SelectedPageChanged \r\nOBJECT NAME : " + this.Text + "  \r\nStart Time : " + DateTime.Now + "\r\n");
                            }
                        }
                        // Cancel is disabled on page 5 before ValidateImport runs, on both forward
                        // and backward moves.
                        wpPage5.AllowCancel = false;
                        ValidateImport();
                    }
                    else if (eOperation == 4 && e.Page == wpPage6 || (eOperation == 3 && e.Page == wpPage6 && oImportFileType == ImportFileTypes.MsProject))
                    {
                        lnlDisplayWreScr.Visible = false;
                        lnlWriteExcel.Visible = false;
                        label14.Visible = false;
                        lblValidationMessage.Visible = true;
                        lblValidationMessage.Text = "Validating...";
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {
                            label15.Visible = false;
                            ImportSubTaskFromMSProject();
                            // After the MS Project import returns, the bar is forced to its
                            // maximum so it shows as finished.
                            pgrsBar1.Value = pgrsBar1.Maximum;
                        }
                    }
                    else if (eOperation == 0 && e.Page == wpPage3)
                    {
                        if (sExcelFile.Length > 0)
                        {
                            txtFilePath3.Text = sExcelFile;
                            btnBrowseFile3.Enabled = false;
                            Cursor.Current = Cursors.WaitCursor;
                            // A result of 1 means the workbook was loaded; any other result throws
                            // with whatever text the call left in sTemplateFilePath, which the
                            // catch below shows in a message box.
                            if (PopulateDatafromExcel(sExcelFile, ref sTemplateFilePath) == 1)
                            {
                                e.Page.AllowNext = false;
                                // Next is turned back on only if txtProject3.Tag holds non-blank
                                // text.
                                if (txtProject3.Tag != null && txtProject3.Tag.ToString().Trim().Length > 0) e.Page.AllowNext = true;
                                this.iLinkValidated = 1;
                            }
                            else
                            {
                                e.Page.AllowNext = false;
                                throw new Exception(sTemplateFilePath);
                            }
                            // This reset is skipped when the exception above is thrown, so the
                            // finally block resets the cursor again.
                            Cursor.Current = Cursors.Default;
                        }
                    }

                    if (e.Page == wpPage10ExportPgrs)
                    {
                        if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
                        {

                            if (iLoadTime == 1)
                            {
                                System.IO.File.AppendAllText(Application.StartupPath + "\\\\" + "WBSLoadTime.txt", "\r\n***Export To Excel***\r\nFORM NAME : frmImportWizard \r\nEVENT : wizardControl_SelectedPageChanged \r\nOBJECT NAME : " + this.Text + "  \r\nStart Time : " + DateTime.Now + "\r\n");
                            }
                            // A result other than 1 leaves the completion page in a failure state
                            // with Back and Cancel allowed; lblErrorMessage is only shown if it
                            // holds text other than empty or "Text".
                            if (ExportToExcel() != 1)
                            {
                                wpComplition.Text = "Failed to Export WBS";
                                wpComplition.AllowBack = true;
                                wpComplition.AllowCancel = true;
                                wpComplition.AllowNext = false;
                                lnlDisplayWreScr.Visible = true;
                                chkOpenfile.Visible = false;
                                if (lblErrorMessage.Text != string.Empty && lblErrorMessage.Text != "Text")
                                    lblErrorMessage.Visible = true;
                                else
                                    lblErrorMessage.Visible = false;
                            }
                            else
                            {
                                wpComplition.Text = "Bulk Exported Successfully.";
                                lblErrorMessage.Text = "You have successfully completed the export operation.\n The tasks from the selected WBS have been exported to the specified Excel.";
                                chkOpenfile.Visible = true;

                                e.Page.AllowBack = false;
                                wpComplition.AllowBack = false;
                                wpComplition.AllowCancel = false;
                                wpComplition.AllowNext = true;
                                lnlWriteExcel.Visible = false;
                                lnlDisplayWreScr.Visible = false;
                                label14.Visible = false;
                                label15.Visible = false;
                            }
                        }
                    }
                    // The file-path page is pre-filled from the cached last export path, keeping
                    // its folder and extension but using the WBS reference number as the file
                    // name.
                    if (e.Page == wpPage9)
                    {
                        CachedLastExportFilePath(true, ref sPath);
                        if (!sPath.Equals(string.Empty))
                        {
                            sPathOnly = System.IO.Path.GetDirectoryName(sPath);
                            sExtensionOnly = System.IO.Path.GetExtension(sPath);

                            if (System.IO.Directory.Exists(sPathOnly))
                            {
                                GetWBSRefNO(iOrderId, ref  sWBSRefNo);

                                // Characters not allowed in file names are removed from the
                                // reference number before it is used.
                                sWBSRefNo = oTools.RemoveIllegalCharacters_In_FileNames(sWBSRefNo);
                                sFullpath = sPathOnly + "\\" + sWBSRefNo + sExtensionOnly;
                                // Repeated backslashes are collapsed everywhere except the first
                                // two characters, so a UNC prefix is kept. With sPathOnly "C:\"
                                // and reference "R1", "C:\\R1.xlsx" becomes "C:\R1.xlsx".
                                sFullpath = sFullpath.Substring(0, 2) + sFullpath.Substring(2).Replace(@"\\", @"\");
                                txtFilePath9.Text = sFullpath;
                            }

                        }
                    }
                    if (e.Page == wpComplition)
                    {
                        e.Page.AllowBack = false;
                        if (iLoadTime == 1)
                        {
                            System.IO.File.AppendAllText(Application.StartupPath + "\\\\" + "WBSLoadTime.txt", "End Time : " + DateTime.Now + "\r\n");
                        }
                    }
                }
                catch (Exception oExp)
                {
                    // The message is shown first; logging is wrapped separately so that a logging
                    // failure is ignored.
                    MessageBox.Show(oExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    try
                    {
                        oTools.ErrorLog(oExp.ToString(), oExp.Message, "", this.Name, "ImportWizard");
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Page 6 always gets Next back, including after a failed validation.
                if (e.Page == wpPage6)
                {
                    wpPage6.AllowNext = true;
                }
                // When the export progress page is still selected after the export step, the
                // wizard moves straight to the completion page.
                if (wizardControl.SelectedPage == wpPage10ExportPgrs)
                {
                    wizardControl.SelectedPage = wpComplition;
                }
                // Restores the default cursor after every page change, including the error path.
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Sets sRefNO to the ORDER_NO of the order joined to the WBS header for iOrderId. If the
        /// query returns no rows, sRefNO keeps the value it had on entry.
        /// </summary>
        private void GetWBSRefNO(int iOrderId, ref string sRefNO)
        {
            int iResult = -1;
            string[] sSPName = new string[1];
            string sMessage = string.Empty;
            DataSet oDS = new DataSet();

            try
            {
                sSPName[0] = "*, SELECT OM.ORDER_NO AS WBS_REF_NO FROM WBS_HEADER WH\r\n" +
                                "INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=WH.ORDER_ID\r\n" +
                                "WHERE WH.ORDER_ID = "+iOrderId;

                iResult = oTools.GetData(oTools.Native, sSPName, ref oDS, ref sMessage);
                // iResult is not checked; only the presence of a first row decides whether sRefNO
                // is set.
                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {                    
                    sRefNO = oDS.Tables[0].Rows[0]["WBS_REF_NO"].ToString();
                }

            }
            catch (Exception oExp)
            {
                MessageBox.Show(oExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// Reads (bRead true) or writes (bRead false) the LAST_CACHED_PATH value under WBS_TEMPLATE
        /// in WrenchConfig.xml in the application's startup folder, passing sCachedPath by
        /// reference either way.
        /// </summary>
        private void CachedLastExportFilePath(bool bRead, ref string sCachedPath)
        {
            string sErr = string.Empty;
            string sPath = string.Empty;
            string sFile = string.Empty;
            string sKey = string.Empty;
            int iRet = -1;
            try
            {

                sKey = "LAST_CACHED_PATH";
                sPath = Application.StartupPath;
                // A backslash is added only if the startup path does not already end with one, so
                // the file name is joined with exactly one separator.
                if (!sPath[sPath.Length - 1].ToString().Equals(@"\"))
                {
                    sPath = sPath + @"\";
                }
                sPath = sPath + "WrenchConfig.xml";
                if (bRead)
                {

                    // The return code in iRet and any text in sErr are not acted on; only an
                    // exception reaches the message box.
                    iRet = Manager.ReadData("WBS_TEMPLATE", sKey, ref sCachedPath, sPath, ref sErr);
                }
                else if (!bRead)
                {
                    iRet = Manager.WriteData("WBS_TEMPLATE", sKey, sCachedPath, sPath, ref sErr);
                }

            }
            catch (Exception oExp)
            {
                MessageBox.Show(oExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }



        /// <summary>
        /// Enables Next on whatever page is currently selected, not a fixed page, and only while
        /// the path text is non-empty; whitespace-only text still counts as entered.
        /// </summary>
        private void txtFilePath4_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtFilePath4.Text == String.Empty)
                    wizardControl.SelectedPage.AllowNext = false;
                else
                    wizardControl.SelectedPage.AllowNext = true;

            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, "txtFilePath4_TextChanged", this.Name, "ImportWizard");
                }
                catch
                {
                }
            }
            finally
            {
            }
        }
        /// <summary>
        /// Applies the same rule as txtFilePath4_TextChanged to txtFilePath2, logging errors under
        /// its own method name.
        /// </summary>
        private void txtFilePath2_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtFilePath2.Text == String.Empty)
                    wizardControl.SelectedPage.AllowNext = false;
                else
                    wizardControl.SelectedPage.AllowNext = true;

            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, "txtFilePath2_TextChanged", this.Name, "ImportWizard");
                }
                catch
                {
                }
            }
            finally
            {
            }
        }
    }
}
