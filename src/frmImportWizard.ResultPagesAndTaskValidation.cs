/*
 * Drives the result pages of the bulk import wizard and validates imported task and document rows
 * held in the oDsWrenchVsExcel data set. The three result methods may be called from any thread,
 * and each one marshals itself onto the UI thread through wizardControl before it touches pages,
 * labels or links. ValidateTasks copies WRENCH_EXCEL_TASK into a scratch data set, runs the WBS
 * validator on it, merges the results back by SL_NO, and loads the order dates and the date
 * formatter. ValidateCustomProperties checks the characteristic columns of either sheet against
 * CHAR_DETAILS and LOV_DETAILS, appends messages to IS_ERROR and collects the chosen list values
 * in oDtCustomLov. While it runs it polls bStopThread, the flag that StopAllThreads raises to end
 * validation early.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.Collections;
using System.Data.OleDb;
using DevExpress.XtraTreeList.Nodes;
using SpreadsheetGear;
using WMsg;
using System.Collections.Generic;
using System.Linq;

namespace ImportWizard
{
        /// <summary>
        /// Summary description for frmImportWizard.
        /// </summary>
        public partial class frmImportWizard : System.Windows.Forms.Form
        {
            /// <summary>
            /// Releases the wizard's navigation once a bulk import has finished. It turns off
            /// Cancel on the completion page and re-enables Next on whichever page is showing. Back
            /// is re-enabled only when that page is wpPage6. Any exception is swallowed, so a
            /// failure here leaves the buttons as they were.
            /// </summary>
            public void SelectedPageMainSucessBulkImportFinally()
            {
                try
                {


                    if (wizardControl.InvokeRequired)
                    {
                        // Re-enters this method on the UI thread when called from a worker thread.
                        wizardControl.Invoke(new DelSelectedPageMainSuccessBulkImportFinally(SelectedPageMainSucessBulkImportFinally));
                    }
                    else
                    {
                        wpComplition.AllowCancel = false;
                        // Next is re-enabled on the current page, whatever it is, not on one fixed
                        // page.
                        wizardControl.SelectedPage.AllowNext = true;
                        wpPage5.DescriptionText = "";
                        if (wizardControl.SelectedPage == wpPage6)
                            wpPage6.AllowBack = true; ;

                    }

                }
                catch (Exception exp)
                {
                    ;
                }
            }



            /// <summary>
            /// Switches the wizard to page 6 and fills in failure or warning text according to
            /// iImportStatus, bSuccessWithFailure and bImportOperationSuccessWithAnyTask. Safe to
            /// call from a worker thread because it marshals itself through the wizard control
            /// (pgrsBar1, on page 6, has no handle before that page shows).
            /// </summary>
            public void SelectedPageMainFailBulkImport(bool bFailure)
            {
                // The whole body sits inside a catch-all, so an error while building the result
                // page is dropped silently and the page can be left partly filled.
                try
                {
                    // Invoke blocks the calling thread until the UI thread has run this method
                    // with the same bFailure value.
                    if (wizardControl.InvokeRequired)
                    {
                    wizardControl.Invoke(new DelSelectedPageMainFailBulkImport(SelectedPageMainFailBulkImport), new object[] { bFailure });
                    }
                    else
                    {
                        #region old code for import fail

                        // The cursor is reset and the progress bar hidden before the page switch.
                        // AllowCancel is cleared on the page being left, and cleared again after
                        // the switch because SelectedPage then refers to wpPage6.
                        this.Cursor = Cursors.Default;
                        pgrsBar1.Visible = false;
                        wizardControl.SelectedPage.AllowCancel = false;
                        wizardControl.SelectedPage = wpPage6;

                        wizardControl.SelectedPage.AllowCancel = false;
                        wizardControl.SelectedPage.AllowBack = false;

                        // Status 0 and 1 both take the failure texts and status 2 takes the
                        // warning texts. Any other value sets no title or label text and goes
                        // straight to the link setup below.
                        if (iImportStatus == 1 || iImportStatus == 0)
                        {
                            // bSuccessWithFailure and bImportOperationSuccessWithAnyTask each lead
                            // to the partial failure text. The whole import is reported as failed
                            // only when both are false.
                            if (bSuccessWithFailure == true)
                            {
                                wpComplition.Text = "Some of the tasks failed to import.";
                                wpPage6.Text = "Some of the tasks failed to import.";
                            }
                            else
                            {

                                if (bImportOperationSuccessWithAnyTask)
                                {
                                    wpComplition.Text = "Some of the tasks failed to import.";
                                    wpPage6.Text = "Some of the tasks failed to import.";
                                }
                                else
                                {
                                    wpComplition.Text = "Bulk Import Failed.";
                                    wpPage6.Text = "Bulk Import Failed.";
                                }

                            // When the task sheet has rows but none of them carries error text,
                            // the method returns here, before the validation label and the error
                            // report links are set up.
                            if (oDsWrenchVsExcel != null && oDsWrenchVsExcel.Tables.Count > 0 && oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                            {
                                // An empty or null IS_ERROR counts as no error here.
                                var data = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].AsEnumerable().Where(row => !string.IsNullOrEmpty(row.Field<string>("IS_ERROR")));
                                if (data.Count() == 0)
                                {
                                    bFailure = true;
                                    return;
                                }
                            }
                             }

                            // This is reached for status 0 or 1 when the data set has no tables,
                            // or when at least one task row has error text.
                            lblValidation.Text = "Your import operation was not successful. Please remove the errors by selecting any of the below options and try again.";
                        }
                        else if (iImportStatus == 2)
                        {
                            wpComplition.Text = "Bulk Import was Successful with warning.";
                            wpPage6.Text = "Bulk Import was Successful with warning.";
                            lblValidation.Text = "Your import operation was successful with warnings. Please check the warnings by selecting any of the below options.";
                        }

                      

                        // Both status branches end here. The link that shows errors on screen is
                        // always offered, while the write-to-Excel link is offered only for
                        // imports that are not MS Project.
                        wpPage6.DescriptionText = "";
                        lnlDisplayWreScr.Visible = true;
                        label15.Visible = true;

                        if (oImportFileType == ImportFileTypes.MsProject)
                        {
                            lnlWriteExcel.Visible = false;
                            label14.Visible = false;

                        }
                        else
                        {
                            // The link and its label are reparented onto wpPage6 before being
                            // shown, so they appear on the result page whatever page held them
                            // before.
                            lnlWriteExcel.Parent = wpPage6;
                            label14.Parent = wpPage6;
                            lnlWriteExcel.Visible = true;
                            label14.Visible = true;
                        }

                        lnlDisplayWreScr.Enabled = true;
                        // The screen-display link and its label are moved onto wpPage6 in the same
                        // way, so they show on the result page.
                        lnlDisplayWreScr.Parent = wpPage6;
                        label15.Parent = wpPage6;
                        #endregion

                    }
                }
                catch
                {
                    ;
                }
            }

            /// <summary>
            /// Shows the completion page after a fully successful import, with a message that names
            /// the source type. It hides the two error-report links and their labels, which the
            /// failure path shows on wpPage6. Like the other result methods, it marshals itself to
            /// the UI thread and swallows any exception.
            /// </summary>
            public void SelectedPageMainSucessBulkImport()
            {
                try
                {
                    if (wizardControl.InvokeRequired)
                    {
                        wizardControl.Invoke(new DelSelectedPageMainSucessBulkImport(SelectedPageMainSucessBulkImport));
                    }
                    else
                    {
                        wpComplition.AllowCancel = false;
                        wizardControl.SelectedPage = wpComplition;
                        wpComplition.Text = "Bulk Import was Successful.";
                        lblErrorMessage.Visible = true;
                        if (oImportFileType == ImportFileTypes.MsProject)
                            lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Project file get displayed in the WBS of the selected Project.";
                        else
                            lblErrorMessage.Text = "You have successfully completed the import operation. All the tasks from the MS Excel file get displayed in the WBS of the selected Project.";
                        lnlWriteExcel.Visible = false;
                        label14.Visible = false;
                        lnlDisplayWreScr.Visible = false;
                        label15.Visible = false;

                    }

                }
                catch
                {
                    ;
                }
            }

            /// <summary>
            /// Empties the error columns of both sheets before a new validation pass: IS_ERROR and
            /// IS_WARNING on WRENCH_EXCEL_TASK, then IS_ERROR and SHT_SIZE on WRENCH_EXCEL_DOCS.
            /// Each column is dropped and re-added at its old position, which discards every stored
            /// value in one step. It returns true even when an exception stops it part way.
            /// </summary>
            private bool ClearErrors()
            {
                int iSheetNo = 1;
                int iColOrdinal = 0;
                string[] sErrorColumns = { "IS_ERROR", "IS_WARNING" };
                string[] sErrorColumns5 = { "IS_ERROR", "SHT_SIZE" };
                DataTable oDtWreDocs;

                try
                {
                    do
                    {
                        // iSheetNo takes the values 1 and then 2. Sheet 1 is the task table and
                        // sheet 2 the documents table, and the loop stops when the pre-incremented
                        // counter reaches 3.
                        oDtWreDocs = oDsWrenchVsExcel.Tables[iSheetNo == 1 ? "WRENCH_EXCEL_TASK" : "WRENCH_EXCEL_DOCS"];

                        foreach (string sErrorColumn in iSheetNo == 1 ? sErrorColumns : sErrorColumns5)
                        {
                            // A missing column is added first so that it has an ordinal to restore
                            // after the remove and re-add below.
                            if (!oDtWreDocs.Columns.Contains(sErrorColumn)) oDtWreDocs.Columns.Add(sErrorColumn);

                            // Example: if IS_ERROR sits at ordinal 7, it is removed, re-added at
                            // the end as an empty column defaulting to DBNull, then moved back to
                            // ordinal 7. The table's column order is therefore unchanged.
                            iColOrdinal = oDtWreDocs.Columns[sErrorColumn].Ordinal;
                            oDtWreDocs.Columns.Remove(sErrorColumn);
                            oDtWreDocs.Columns.Add(sErrorColumn).DefaultValue = DBNull.Value;
                            oDtWreDocs.Columns[sErrorColumn].SetOrdinal(iColOrdinal);
                        }

                        // Captions are set again because a newly added DataColumn takes its column
                        // name as its caption.
                        oDtWreDocs.Columns["IS_ERROR"].Caption = "Errors";
                        oDtWreDocs.Columns["IS_WARNING"].Caption = "Warnings";
                        if (iSheetNo != 1) oDtWreDocs.Columns["SHT_SIZE"].Caption = "Sheet Size";
                        // The progress manager advances once per sheet, so two ticks in total for
                        // a full run.
                        oProgressManager.Increment(false);
                    }
                    while (++iSheetNo != 3);
                }
                catch (Exception exp)
                {
                    ;
                }
                finally
                {
                    sErrorColumns = null;
                    sErrorColumns5 = null;
                    oDtWreDocs = null;
                }
                return true;
            }

          

            /// <summary>
            /// Asks the running validation thread to stop by raising bStopThread, which
            /// ValidateCustomProperties polls between columns, rows and characteristic checks. With
            /// vbAskConfirmation set, the user is asked first, and a No answer returns false with
            /// nothing changed. The method does not wait for the thread to end. It drops the thread
            /// references, clears the progress manager and returns true.
            /// </summary>
            public bool StopAllThreads(bool vbAskConfirmation)
            {
                if (oValidateThread != null && oValidateThread.IsAlive)
                { //Task, Document Creation Thread

                    // Only a No answer aborts, and No is the default button.
                    if (vbAskConfirmation)
                        if (MessageBox.Show(oTools.GetMessage((WMsg.MsgManager.GetMessage("M_4412")), 2100053,false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return false;

                    try
                    {
                        // The thread is checked again because it can finish while the confirmation
                        // box is open.
                        if (oValidateThread != null && oValidateThread.IsAlive)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            oTools.Msg("Ending validation process.(This may take several minutes), Please wait...");
                            bStopThread = true;
                            oTools.Msg();
                            Cursor.Current = Cursors.Default;
                        }

                    }
                    catch { }

                    // The chained assignment nulls the validation thread and both custom-property
                    // threads together. A later call then sees no live thread and only clears
                    // progress.
                    this.oValidateThread = this.oValidateTaskCustomThread = this.oValidateDocumentCustomThread = null;
                }

                oProgressManager.ClearAll();

                return true;
            }


            /// <summary>
            /// Checks every characteristic column of the task or document sheet against the master
            /// characteristic definitions for each row's genealogy key, and appends failures to the
            /// row's IS_ERROR text. List-of-values characteristics can hold several comma-separated
            /// values, each of which must match a LOV_DETAILS entry, and every match adds a row to
            /// oDtCustomLov. It returns false only when oDtCustomLov cannot be built. Stop requests
            /// and handled errors still return true, so the outcome has to be read from IS_ERROR.
            /// </summary>
            public bool ValidateCustomProperties(bool vbIsTask)
            {
                bool vbFound;
                bool vbIsCharCol = false;
                int iCols = -1;
                int iLov, iFieldSize, i, iDotPos, iIntSize, iDecSize;
                int iMaxLen = 0;
                int iMaxScale = 0;
                int iLovCount = 0;
                int iObs = 0;
                int iConvert_to_number_temp = 0; // 2518
                decimal deLovValue, deExcelValue;
                string sColCaption = string.Empty;
                string sTempary = string.Empty;
                string sExcelValue;
                string sIntegerPart = string.Empty;
                string sDecimalPart = string.Empty;
                string sExcelString;
                int iRevSlNo;
                DataRow[] drArray;
                DataRow[] drArrayLov;
                DataRow[] drObsolete = null;
                DataRow[] drLovChar = null;
                DataRow drLov = null;
                DataRow drLov1 = null;
                DataRow drCustomLov = null;
                DataTable oDtWre, oDtOrder;
                Hashtable hshOrderGenoID, hshDocGenoID;
                ArrayList alColumns = new ArrayList(0);
                ArrayList alLovRecommended = new ArrayList(0);
                string[] arrColNames = null;
                string[] arrMultiValue = null;

                try
                {
                    oDtWre = oDsWrenchVsExcel.Tables[vbIsTask ? "WRENCH_EXCEL_TASK" : "WRENCH_EXCEL_DOCS"];

                    // An empty sheet is treated as valid.
                    if (oDtWre.Rows.Count <= 0) return true;

                    // oDtCustomLov is rebuilt through CreateDataStructure when it is missing or
                    // has fewer than six columns. Any result other than 1 ends validation with
                    // false.
                    if (oDtCustomLov == null || oDtCustomLov.Columns.Count < 6)
                        if (CreateDataStructure(ref sTempary) != 1) return false;

                    DataColumn oDcTemp = null;
                    DataRow drRows;


                    for (int iC = 0; iC < oDtWre.Columns.Count; iC++)
                    {					
                        oDcTemp = null;
                        oDcTemp = oDtWre.Columns[iC];

                        // bStopThread is checked at each loop level, so a stop request ends
                        // validation within one step. Rows checked so far keep their messages.
                        if (bStopThread) return true;

                       
                        // Only columns whose names end with a backslash followed by C are
                        // characteristic columns. Names shorter than two characters are skipped
                        // before Substring could throw.
                        if (oDcTemp.ColumnName.Length < 2 || oDcTemp.ColumnName.Substring(oDcTemp.ColumnName.Length - 2, 2) != "\\C") continue;

                        vbIsCharCol = true;

                        try
                        {
                            alColumns.Capacity = alColumns.Capacity + 1; alColumns.Add(oDcTemp.ColumnName.ToString());
                        }
                        catch (Exception exp)
                        { try { oTools.ErrorLog(exp.ToString(), exp.Message, " ", "", " WorkBreakdown"); } catch { } }

                    }

                    // A sheet without characteristic columns passes with no row checks.
                    if (!vbIsCharCol) return true;

                    arrColNames = new string[alColumns.Count];

                    for (int iI = 0; iI < alColumns.Count; iI++)
                    {
                        if (bStopThread) return true;
                        arrColNames[iI] = alColumns[iI].ToString();
                    }

                    drRows = null;

                    for (int iR = 0; iR < oDtWre.Rows.Count; iR++)
                    {
                        drRows = oDtWre.Rows[iR];

                        try
                        {
                            if (bStopThread) return true;
                            // Progress advances once per row, before the row's key is checked, so
                            // skipped rows still count.
                            oProgressManager.Increment(false);

                            if (vbIsTask)
                            {
                                // Rows without a positive GENO_KEY, or whose key has no
                                // CHAR_DETAILS rows, are skipped, and documents follow the same
                                // rule with DOC_GENO_KEY. drObsolete then holds every
                                // characteristic defined for that object type, obsolete ones
                                // included. A key that is not an integer throws into the row's
                                // catch below.
                                if (drRows["GENO_KEY"].ToString().Trim() != string.Empty && drRows["GENO_KEY"] != System.DBNull.Value && Convert.ToInt32(drRows["GENO_KEY"].ToString()) > 0)
                                {
                                    drObsolete = oDsMastersClone.Tables["CHAR_DETAILS"].Select("OBJ_TYPE_ID=" + drRows["GENO_KEY"]);
                                    if (drObsolete == null || drObsolete.Length == 0) continue;
                                }
                                else continue;
                            }
                            else
                            {
                                if (drRows["DOC_GENO_KEY"].ToString().Trim() != string.Empty && drRows["DOC_GENO_KEY"] != System.DBNull.Value && Convert.ToInt32(drRows["DOC_GENO_KEY"].ToString()) > 0)
                                {
                                    drObsolete = oDsMastersClone.Tables["CHAR_DETAILS"].Select("OBJ_TYPE_ID=" + drRows["DOC_GENO_KEY"]);
                                    if (drObsolete == null || drObsolete.Length == 0) continue;
                                }
                                else continue;
                            }

                            foreach (string item in arrColNames)
                            {
                                if (bStopThread) return true;
                                iDotPos = item.IndexOf("#");
                                // Takes the caption between the '#' and the trailing backslash-C.
                                // Example: X#Colour\C has length 10 and iDotPos 1, so Substring(2,
                                // 6) gives Colour. Without a '#', IndexOf returns -1 and the whole
                                // name minus its last two characters is used.
                                sColCaption = item.Substring(iDotPos + 1, item.Length - iDotPos - 3);

                                drLov1 = null;

                                for (int iD = 0; iD < drObsolete.Length; iD++)
                                {
                                    drLov1 = drObsolete[iD];

                                    // An IS_OBSOLETE value that does not parse leaves iObs at 0,
                                    // so that characteristic counts as active.
                                    int.TryParse(drLov1["IS_OBSOLETE"].ToString().Trim(), out iObs);
                                    if (iObs == 1) continue;

                                    // Only the characteristic whose CHAR_NAME equals the column
                                    // caption is checked. A column with no matching definition
                                    // therefore gets no checks.
                                    if (sColCaption != drLov1["CHAR_NAME"].ToString().Trim()) continue; //IF CAPTION NOT MATCHED, CONTINUE

                                    try
                                    {
                                        sTempary = drRows[item].ToString().Trim();
                                    }
                                    catch (Exception exp)
                                    { try { oTools.ErrorLog(exp.ToString(), exp.Message, " ", "", " WorkBreakdown"); } catch { } }

                                    // An empty cell is an error only for mandatory
                                    // characteristics; otherwise it is accepted and no type check
                                    // runs. Messages are appended to IS_ERROR ending in a
                                    // semicolon and go to IS_ERROR2 if writing IS_ERROR throws.
                                    // Every message below follows the same pattern.
                                    if (sTempary.Equals(string.Empty))
                                    {
                                        if (int.Parse(drLov1["IS_MANDATORY"].ToString()) == 1)
                                            try
                                            { drRows["IS_ERROR"] = drRows["IS_ERROR"] + "Value is mandatory for " + sColCaption + ";"; }
                                            catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + "Value is mandatory for " + sColCaption + ";"; }

                                        continue;
                                    }
                                    // DATA_TYPE selects the checks: 3 is a date, 0 and 2 are
                                    // numeric with only 2 allowing decimals, and 1 is text with a
                                    // length limit.
                                    iMaxLen = int.Parse(drLov1["DATA_TYPE"].ToString());

                                    // LOV_TYPE 1 means the value must come from the LOV_DETAILS
                                    // rows for this characteristic and class. Any other LOV type
                                    // uses the plain type checks in the else branch.
                                    if (int.Parse(drLov1["LOV_TYPE"].ToString()) == 1) //IF uses a LOV
                                    {
                                        drLovChar = oDsMastersClone.Tables["LOV_DETAILS"].Select("CHAR_ID=" + drLov1["CHAR_ID"] + " AND CLASS_ID=" + drLov1["CLASS_ID"]);

                                        vbFound = false;

                                        // When the characteristic has no LOV entries at all,
                                        // vbFound stays false and the else-if below reports the
                                        // value as invalid.
                                        if (drLovChar.Length > 0)
                                        {
                                            // The cell is split on commas so that one cell can
                                            // carry several list values. sTempary is not empty
                                            // here, because empty cells were handled above.
                                            if (sTempary.Length > 0) arrMultiValue = sTempary.Split(',');
                                            iCols = arrMultiValue.Length;
                                            alLovRecommended = new ArrayList(0);

                                            if (arrMultiValue == null || arrMultiValue.Length == 0) continue;

                                            foreach (string sMultiValue in arrMultiValue)
                                            {

                                                vbFound = false;

                                                // A value repeated in the same cell stops the loop
                                                // with vbFound false, so the duplicate is reported
                                                // as an invalid LOV value. Example: for "Red, Red"
                                                // the first Red is matched and recorded, and the
                                                // second Red breaks the loop.
                                                if (alLovRecommended.Contains(sMultiValue.Trim()))
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    alLovRecommended.Add(sMultiValue.Trim());
                                                }

                                                for (int iL = 0; iL < drLovChar.Length; iL++)
                                                {
                                                    drLov = drLovChar[iL];

                                                    // Date values match when both parse to the same
                                                    // calendar day, formatted as dd-MMM-yyyy in en-US,
                                                    // so any time of day is ignored. A value
                                                    // Convert.ToDateTime cannot read throws into the
                                                    // row's catch.
                                                    if (iMaxLen == 3) //IF Date
                                                    {
                                                        #region "Convert Dates"

                                                        if (Convert.ToDateTime(sMultiValue).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).Trim() == Convert.ToDateTime(drLov["LOV_VALUE"].ToString()).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).Trim())
                                                        {
                                                            vbFound = true;
                                                        }
                                                        #endregion
                                                    }
                                                    else if (iMaxLen == 0 || iMaxLen == 2) // 2518
                                                    {
                                                        #region Numeric value is 0 or 2
                                                        // A value that does not parse matches no LOV
                                                        // entry; an unparsable LOV entry counts as 0.
                                                        bool bExcelParsed = decimal.TryParse(sMultiValue.Trim(), out deExcelValue);
                                                        decimal.TryParse(drLov["LOV_VALUE"].ToString().Trim(), out deLovValue);

                                                        // Example: 5.0 in the cell matches a LOV value of 5
                                                        // because the two decimals compare equal.
                                                        if (bExcelParsed && deExcelValue == deLovValue)
                                                            vbFound = true;
                                                        #endregion
                                                    }                                                    
                                                    else if (drLov["LOV_VALUE"].ToString().Trim().Equals(sMultiValue.Trim()))
                                                    {

                                                        // Other types compare the trimmed text exactly, so
                                                        // case and inner spacing must match.
                                                        vbFound = true;

                                                    }

                                                    // A match is recorded in oDtCustomLov with object
                                                    // type 1 for tasks or 0 for documents, the row's
                                                    // SL_NO or NO as its id, the revision number and the
                                                    // LOV's CHAR_ID and LOV_ID. Scanning the LOV list
                                                    // then stops for this value.
                                                    if (vbFound)
                                                    {
                                                        // sTempary is reused for the revision text, since
                                                        // the cell's values are already held in
                                                        // arrMultiValue. A revision that does not parse is
                                                        // stored as 0.
                                                        sTempary = vbIsTask ? drRows["TASK_REVNO\\W"].ToString() : drRows["DOC_REV_NO\\W"].ToString();
                                                        int.TryParse(sTempary, out iRevSlNo);

                                                        drCustomLov = oDtCustomLov.NewRow();
                                                        drCustomLov["OBJECT_TYPE"] = vbIsTask ? 1 : 0;
                                                        drCustomLov["OD_ID"] = vbIsTask ? drRows["SL_NO"].ToString() : drRows["NO"].ToString();
                                                        drCustomLov["OBJECT_REV_NO"] = iRevSlNo;
                                                        drCustomLov["CHAR_ID"] = drLov["CHAR_ID"];
                                                        drCustomLov["LOV_ID"] = drLov["LOV_ID"];

                                                        oDtCustomLov.Rows.Add(drCustomLov);

                                                        break;
                                                    }
                                                }

                                                // One unmatched value ends the scan of the remaining
                                                // values. Values already matched keep their
                                                // oDtCustomLov rows even though the cell is then
                                                // flagged.
                                                if (!vbFound)
                                                {
                                                    break;
                                                }
                                            }
                                            // vbFound is false here when a value matched no LOV
                                            // entry or repeated an earlier one. The message is
                                            // added once per characteristic, not once per bad
                                            // value.
                                            if (!vbFound)
                                            {
                                                try
                                                {
                                                    drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Char Value is LOV and has invalid  value;";
                                                }
                                                catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Char Value is LOV and has invalid  value;"; }
                                            }


                                        }
                                        else if (!vbFound)
                                        {
                                            // With no LOV entries for this characteristic and
                                            // class, any non-empty value is rejected.
                                            try
                                            {
                                                drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Char Value is LOV and has invalid  value;";
                                            }
                                            catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Char Value is LOV and has invalid  value;"; }
                                        }
                                    }
                                    else //IF 1-LOV OR NOT A LOV
                                    {
                                        // Non-LOV checks are chosen by DATA_TYPE, and a type code
                                        // other than 0 to 3 gets no check.
                                        switch (iMaxLen)
                                        {
                                            #region essaytype 1
                                            case 1: //IF ESSAY TYPE
                                                // Text longer than FIELD_SIZE characters, measured
                                                // after trimming, is an error.
                                                iFieldSize = int.Parse(drLov1["FIELD_SIZE"].ToString());

                                                if (sTempary.Length > iFieldSize)
                                                {
                                                    try
                                                    {
                                                        drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Text length is greater than the defined length [" + iFieldSize + "];";
                                                    }
                                                    catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Text length is greater than the defined length [" + iFieldSize + "];"; }

                                                    break;
                                                }
                                                break;
                                            #endregion

                                            #region numericvalue 0 or 2
                                            case 0:
                                            case 2://IF NUMERIC VALUE
                                                // Shared.Tools.IsNumeric decides what counts as a
                                                // number. A value that is not numeric skips all the
                                                // size checks.
                                                if (!Shared.Tools.IsNumeric(sTempary))
                                                {
                                                    try
                                                    {
                                                        drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ": Must be numeric;";
                                                    }
                                                    catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ": Must be numeric;"; }
                                                    break; // 3094 
                                                }
                                                else
                                                {
                                                    iFieldSize = int.Parse(drLov1["FIELD_SIZE"].ToString());
                                                    iDotPos = sTempary.IndexOf('.');

                                                    // iConvert_to_number_temp is 1 only for type 2 with
                                                    // a decimal point, the one case where digits after
                                                    // the point are allowed.
                                                    if (((iMaxLen == 2 && (!(iDotPos < 0)))))
                                                    {
                                                        iConvert_to_number_temp = 1;

                                                    }
                                                    else
                                                    {
                                                        iConvert_to_number_temp = 0;
                                                    }

                                                    // Worked example with FIELD_SIZE 5 and DECIMAL_SIZE
                                                    // 2, so iIntSize is 3: 12.345 fails the decimal
                                                    // check (3 > 2), 1234.5 fails the integer check
                                                    // (iDotPos 4 > 3), and 12.34 passes.
                                                    if (!(iDotPos < 0))
                                                    {
                                                        sDecimalPart = sTempary.Substring(iDotPos + 1, sTempary.Length - iDotPos - 1);
                                                        sIntegerPart = sTempary.Substring(0, iDotPos);
                                                        //2720
                                                        iDecSize = int.Parse(drLov1["DECIMAL_SIZE"].ToString());
                                                        iIntSize = iFieldSize - iDecSize;

                                                        if (sDecimalPart.Length > iDecSize)//2720
                                                        {
                                                            try
                                                            {
                                                                drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Number of digits after the decimal point is greater than the defined length [" + iDecSize + "];";
                                                            }
                                                            catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Number of digits after the decimal point is greater than the defined length [" + iDecSize + "];"; }

                                                            break;
                                                        }
                                                        
                                                        // When the integer part is too long but parses as
                                                        // zero, the cell is rewritten instead of flagged.
                                                        // Example: 0000.5 with iIntSize 3 becomes .5, which
                                                        // keeps the decimals and drops only the leading
                                                        // zeros.
                                                        if (iConvert_to_number_temp == 1 && iIntSize < iDotPos)//2518
                                                        {
                                                            int iTemp;

                                                            if (int.TryParse(sIntegerPart, out iTemp) && iTemp == 0) //2518 
                                                            {
                                                                drRows[item] = "." + sDecimalPart; 
                                                                // if only decimal part is given to a decimal, that decimal digit have been entered with out leading zero hence converting it
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Number of digits before the decimal point is greater than the defined length [" + iIntSize + "];";
                                                                }
                                                                catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Number of digits before the decimal point is greater than the defined length [" + iIntSize + "];"; }

                                                                break;
                                                            }

                                                        }
                                                        else if (iConvert_to_number_temp == 0)
                                                        {
                                                            // For type 0, any decimal point is an error,
                                                            // whatever the digits are.
                                                            try
                                                            {
                                                                drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":does not allow decimel values;";
                                                            }
                                                            catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":does not allow decimel values;"; }

                                                            break;
                                                        }

                                                    }
                                                    else if (iMaxLen == 2)
                                                    {
                                                        // For type 2 without a point, the whole string must
                                                        // fit in the integer digits, so 1234 fails when
                                                        // iIntSize is 3.
                                                        iDecSize = int.Parse(drLov1["DECIMAL_SIZE"].ToString());
                                                        iIntSize = iFieldSize - iDecSize;

                                                        if (sTempary.Length > iIntSize)
                                                        {
                                                            try
                                                            {
                                                                drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Number of digits before the decimal point is greater than the defined length [" + iIntSize + "];";
                                                            }
                                                            catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Number of digits before the decimal point is greater than the defined length [" + iIntSize + "];"; }

                                                            break;
                                                        }
                                                    }
                                                    else if (sTempary.Length > iFieldSize)
                                                    {
                                                        // Type 0 without a point is checked only against
                                                        // FIELD_SIZE, and every character of the string
                                                        // counts toward that length.
                                                        try
                                                        {
                                                            drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Numeric Value length is greater than the defined length [" + iFieldSize + "];";
                                                        }
                                                        catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Numeric Value length is greater than the defined length [" + iFieldSize + "];"; }

                                                        break;
                                                    }

                                                }
                                                break;
                                            #endregion

                                            #region datetype
                                            case 3:
                                                DateTime dtmDate;
                                                var sErrMsg = string.Empty;
                                                dtmDate = new DateTime();
                                                sErrMsg = String.Empty;

                                                // Dates are parsed by oFormatter, which
                                                // ValidateTasks creates when it loads the order
                                                // dates. A parsed value is written back to the cell
                                                // as dtmDate.ToString(), in the current culture's
                                                // default format.
                                                Boolean ret_dafor = oFormatter.ForceFormat(sTempary, ref dtmDate, ref sErrMsg);

                                                if (!ret_dafor)
                                                {
                                                    try
                                                    {
                                                        drRows["IS_ERROR"] = drRows["IS_ERROR"] + sColCaption + ":Must be a valid date;";
                                                    }
                                                    catch { drRows["IS_ERROR2"] = drRows["IS_ERROR2"] + sColCaption + ":Must be a valid date;"; }
                                                    break;
                                                    
                                                }

                                                drRows[item] = dtmDate.ToString();

                                            break;
                                            #endregion
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // An exception in a row, such as an unparsable key or date, is
                            // appended to that row's IS_ERROR as its message and logged. Checking
                            // then moves on to the next row.
                            drRows["IS_ERROR"] = drRows["IS_ERROR"] + exp.Message + "; ";
                            try { oTools.ErrorLog(exp.ToString(), exp.Message, " ", "", " WorkBreakdown"); } catch { }
                        }

                    }
                }
                catch (Exception exp)
                { try { oTools.ErrorLog(exp.ToString(), exp.Message, " ", "", " WorkBreakdown"); } catch { } }
                finally
                {
                    // Locals are cleared here. The method still returns true after an exception
                    // has been caught by the outer handler.
                    drArray = null; drArrayLov = null; drObsolete = null; drLovChar = null; drLov1 = null; drLov = null; drCustomLov = null; oDtWre = null; oDtOrder = null; hshOrderGenoID = null; hshDocGenoID = null;
                    sColCaption = string.Empty; sTempary = string.Empty; sExcelValue = string.Empty; sIntegerPart = string.Empty; sDecimalPart = string.Empty; sExcelString = string.Empty;
                    arrColNames = null; alColumns = null; alLovRecommended = null; arrMultiValue = null;
                }

                return true;
            }
            /// <summary>
            /// Adds the size of every file under sFilePath, recursing into subfolders, to the field
            /// lDirectorySize and returns that field in megabytes. The field is not reset here, so
            /// the result includes whatever lDirectorySize held on entry. Example: files totalling
            /// 3,145,728 bytes added to a zero field return 3.0.
            /// </summary>
            private double GetTotalSize(string sFilePath)
            {
                string[] sFiles = Directory.GetFiles(sFilePath);

                foreach (string sFile in sFiles)
                {
                    GetFileSize(sFile);
                }

                string[] sDirPath = Directory.GetDirectories(sFilePath);
                foreach (string sDir in sDirPath)
                {
                    // The nested call's return value is ignored, because the running total lives
                    // in lDirectorySize.
                    GetTotalSize(sDir);
                }
                return lDirectorySize / Math.Pow(1024, 2);
            }

            /// <summary>
            /// Adds one file's length in bytes to lDirectorySize. FileInfo.Length throws if the
            /// file does not exist.
            /// </summary>
            public void GetFileSize(string path)
            {
                FileInfo currentdirectory = new FileInfo(path);
                lDirectorySize += currentdirectory.Length;
            }
        #region 5649 - To Check Rev Series is Attached with Order and have RSIA in Document/Task Segments
        /// <summary>
        /// Throws with the lookup's error text when the check fails, and with message 700001 when
        /// the project has no revision series. It returns normally only when a series is attached.
        /// </summary>
        public void CheckOrderIsAttahedWithRevisionSeries(int iOrderID)
        {
            bool RevisionSeriesAttached = false;
            string ErrorOnFailure = string.Empty;
            if (IsRevisionSeriesAttachedWithOrder(iOrderID, ref RevisionSeriesAttached, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
            if (RevisionSeriesAttached == false) throw new Exception(oTools.GetMessage("You cannot add a document to a project which does not have a revision series defined", 700001, true));
        }
        /// <summary>
        /// Reads DOC_REV_SERIES_ID for the order and sets RevisionSeriesAttached when that value is
        /// present and non-zero. Returns 1 on success. On any error, including an order with no
        /// row, it logs the error, puts the message in ErrorOnFailure and returns -1.
        /// </summary>
        public int IsRevisionSeriesAttachedWithOrder(int iOrderID, ref bool RevisionSeriesAttached, ref string ErrorOnFailure)
        {
            try
            {
                string[] sQueries = new string[1];
                DataSet odsData = new DataSet();

                sQueries[0] = "*, SELECT DOC_REV_SERIES_ID FROM ORDER_MASTER WHERE ORDER_ID = " + iOrderID;

                if (oTools.GetData(oTools.Native, sQueries, ref odsData, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
                if (odsData == null || odsData.Tables.Count == 0) throw new Exception("Failed to get revision series details");
                if (odsData.Tables[0].Rows.Count == 0) throw new Exception("Invalid Project ID supplied");

                // A null series id and a zero series id both count as no series attached. A value
                // that is not an integer throws and leads to -1.
                if (odsData.Tables[0].Rows[0]["DOC_REV_SERIES_ID"] == System.DBNull.Value || Convert.ToInt32(odsData.Tables[0].Rows[0]["DOC_REV_SERIES_ID"].ToString()) == 0)
                    RevisionSeriesAttached = false;
                else
                    RevisionSeriesAttached = true;

                return 1;
            }
            catch (Exception exp)
            {
                try { oTools.ErrorLog(exp.ToString(), exp.Message, "", "RevisionManagement", "RevisionManagement"); }
                catch { }

                ErrorOnFailure = exp.Message;
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// Runs the WBS validator over a copy of WRENCH_EXCEL_TASK and merges its per-task results
        /// back into the sheet by SL_NO. A result of 0 is returned with the sheet and order dates
        /// untouched. A positive result also loads the order dates and creates the workflow stage
        /// field names. -1 reports an error in rsErr, prefixed with message M_5848.
        /// </summary>
        private int ValidateTasks(ref string rsErr)
            {
                int retval = 0;
                string wErr = string.Empty;
                string sLogin_ID = oTools.sLogin_ID;
                string sTempary = string.Empty;
                string orderEndDate = string.Empty;
                string orderStartDate = string.Empty;

              
                DataTable oDtTempExcelTasks = new DataTable();
                DataSet oDsTempExcelTasks = new DataSet();
                System.Collections.ArrayList vbListOrdVeiws = new System.Collections.ArrayList();
                Utilities.OrderTools oOrd;

                try
                {
                // Overflow columns left from an earlier pass are dropped and IS_ERROR is ensured,
                // so the copy carries IS_ERROR and neither IS_ERROR1 nor IS_ERROR2.
                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR1")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("IS_ERROR1");
                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR2")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Remove("IS_ERROR2");
                if (!oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains("IS_ERROR")) oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Add("IS_ERROR");

                // The validator works on a copy inside its own data set, so WRENCH_EXCEL_TASK
                // changes only through the merge below.
                oDtTempExcelTasks = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Copy();

                oDsTempExcelTasks.Tables.Add(oDtTempExcelTasks);
                oDsTempExcelTasks.AcceptChanges();
                
                oWBSTools.sLogid = sLogin_ID;
                // A result below zero turns wErr into an exception, which the catch handles.
                retval = oWBSTools.BulkImportValidations(ref oDsTempExcelTasks, ref wErr, iOrderId, WbsId);

                if (retval < 0) throw new Exception(wErr);

                if (retval > 0)
                {
                    DataTable dtTask = new DataTable();

                    // ToTable(true, ...) keeps only these columns and drops any rows that are
                    // identical in all of them.
                    dtTask = new DataView(oDsTempExcelTasks.Tables[0]).ToTable(true, new string[] { "TASK_STATUS", "SL_NO", "PARENT_TASK_SLNO", "IS_ERROR", "IS_WARNING", "GENO_KEY", "DOC_GENO_KEY", "PART_GENO_KEY", "WF_TEAM_ID", "WF_TEAM_NAME", "DOC_WF_TEAM_ID", "DOC_WF_TEAM_NAME", "STRUCTURE_ID", "AREACODE_ID", "RULE_SET_ID", "CLIENT_DOC_NO", "VENDOR_DOC_NO", "IS_DOCUMENTTASK", "DOCUMENT_GENEALOGY", "CUST_WEIGHTAGE", "CONTRIBUTION_TO_PROJECT", "UOM", "CONTRIBUTION_TOWARDS", "PROGRESS_VALUE_TYPE", "APR_REQ_CODE", "TASK_STATUS_INTERNAL" });

                    oDsTempExcelTasks = new DataSet();
                    oDsTempExcelTasks.Tables.Add(dtTask);
                    oDsTempExcelTasks.AcceptChanges();

                    // Merge pairs columns by name, so these renamed columns update the backslash-W
                    // columns of WRENCH_EXCEL_TASK instead of arriving as new columns.
                    oDsTempExcelTasks.Tables[0].Columns["TASK_STATUS"].ColumnName = "TASK_STATUS\\W";
                    oDsTempExcelTasks.Tables[0].Columns["CLIENT_DOC_NO"].ColumnName = "CLIENT_DOC_NO\\W";
                    oDsTempExcelTasks.Tables[0].Columns["VENDOR_DOC_NO"].ColumnName = "VENDOR_DOC_NO\\W";
                    oDsTempExcelTasks.Tables[0].Columns["IS_DOCUMENTTASK"].ColumnName = "IS_DOCUMENTTASK\\W";
                    oDsTempExcelTasks.Tables[0].Columns["WF_TEAM_NAME"].ColumnName = "WF_TEAM_NAME\\W";
                    oDsTempExcelTasks.Tables[0].Columns["DOC_WF_TEAM_NAME"].ColumnName = "DOC_WF_TEAM_NAME\\W";
                    oDsTempExcelTasks.Tables[0].Columns["DOCUMENT_GENEALOGY"].ColumnName = "DOCUMENT_GENEALOGY\\W";
                    oDsTempExcelTasks.Tables[0].Columns["CUST_WEIGHTAGE"].ColumnName = "CUST_WEIGHTAGE\\W";
                    oDsTempExcelTasks.Tables[0].Columns["CONTRIBUTION_TO_PROJECT"].ColumnName = "CONTRIBUTION_TO_PROJECT\\W";
                    oDsTempExcelTasks.Tables[0].Columns["APR_REQ_CODE"].ColumnName = "APR_REQ_CODE\\W";
                    oDsTempExcelTasks.AcceptChanges();
                    // Both tables get SL_NO as their primary key, so Merge updates the row with
                    // the same SL_NO instead of appending a new one. A repeated SL_NO makes
                    // setting the key throw, which the catch reports as an M_5848 error.
                    oDsTempExcelTasks.Tables[0].PrimaryKey = new DataColumn[] { oDsTempExcelTasks.Tables[0].Columns["SL_NO"] };
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].PrimaryKey = new DataColumn[] { oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["SL_NO"] };
                    
                    
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Merge(oDsTempExcelTasks.Tables[0]);
                    oDsWrenchVsExcel.AcceptChanges();

                  




                    oOrd = new Utilities.OrderTools(ref oTools);
                    // A -1 result marks both order dates invalid. Otherwise each date string is
                    // parsed on its own, so one bad date leaves the other valid. The oFormatter
                    // created here is also the formatter ValidateCustomProperties uses for date
                    // characteristics.
                    int iDatesRet = oOrd.Get_Order_Dates(iOrderId, ref orderEndDate, ref orderStartDate, ref rsErr);

                    if (iDatesRet == -1)
                    {
                        bOrderStartValid = bOrderEndValid = false;
                    }
                    else
                    {
                        oFormatter = new Shared.CDateTimeFormatter();

                        bOrderStartValid = oFormatter.ForceFormat(orderStartDate, ref dtmOrderStartDate, ref rsErr);
                        bOrderEndValid = oFormatter.ForceFormat(orderEndDate, ref dtmOrderEndDate, ref rsErr);
                    }
                

                    #region 8.3.6 create WfPlanHeaders

                       // Stage field names come from the ORDER_WFPLAN_TEMPLATE master table, and a
                       // result below 1 is treated as an error.
                       if (CreateStageFieldNames(oDsMastersClone.Tables["ORDER_WFPLAN_TEMPLATE"], ref wErr) < 1)
                        {
                        throw new Exception(wErr);
                    }
                    #endregion 8.3.6
                }

                return retval;
                }
            catch (Exception exception)
            {
                // The M_5848 prefix is added only once, so an error that already carries it is not
                // prefixed again. retval becomes -1 on every error.
                if (exception.Message.Contains(WMsg.MsgManager.GetMessage("M_5848")))
                {
                    rsErr = exception.Message;
                }
                else 
                { 
                    rsErr = WMsg.MsgManager.GetMessage("M_5848") + exception.Message; 
                }
                return retval = -1;
            }
            finally
            {
                oOrd = null; oDsTempExcelTasks = null; vbListOrdVeiws = null; oDtTempExcelTasks = null;
                wErr = string.Empty; sLogin_ID = string.Empty; sTempary = string.Empty; sTempary = string.Empty; orderEndDate = string.Empty; orderStartDate = string.Empty;
            }




        }
    }
}
