/// <summary>
/// Part of the ImportWizard.cs and this part contains code for validating the Excel and Bulk Update excel data
/// .cs
/// </summary>
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Net.Mail;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Shared;


namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region "Validation Methods For Bulk Update From Excel"
        /// <summary>
        /// Returns 1 whenever no exception escapes, even when rows fail validation. Those per-row
        /// results reach the caller through oDsUpdateErrors, which ValidateUpdate checks with
        /// HasUpdateErrors. Any exception, including one from CreateDataStructure, leaves its
        /// message in sErr and returns -1. The finally block always writes the End log line, so
        /// every run leaves a Start/End pair in the log.
        /// </summary>
        public int ValidateDataForBulkUpdateFromExcel(ref DataSet oDsExcelData, ref string sErr)
        {
            int iReturn = 0;
            try
            {
                // Each marker is appended with a timestamp to BulkUpdateErrorLog.txt in the
                // application's startup folder, so the log keeps growing across runs.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataForBulkUpdateFromExcel() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // Refresh repaints the label immediately, so the status text shows before the
                // validation work below runs on this thread.
                lblStatus.Text = "Validating .....";
                pgrsBar1.Value = 0;
                pgrsBar1.Visible = false;
                // The warning flag is reset so that a warning left by an earlier run does not
                // carry into this one.
                iHasWarning = 0;
                lblStatus.Refresh();

                //------------------------------
                if (!(CreateDataStructure(ref sErr) == 1))
                    throw new Exception(sErr);
                //------------------------------
                if (oDsExcel != null && oDsExcel.Tables.Count > 0 && oDsExcel.Tables[0].Rows.Count > 0 && oDsExcel.Tables[0].Columns.Contains("Task Identifier"))
                {
                    // Any exception from the filter is swallowed, so a failed filter leaves
                    // oDsExcel as it was loaded.
                    try
                    {
                        // The brackets are needed because the column name contains a space. IS NOT
                        // NULL drops only DBNull cells; an empty-string cell passes. For example,
                        // 10 rows with 3 null identifiers leave 7 rows.
                        DataRow[] oRowFilteredDatarows = oDsExcel.Tables[0].Select("[Task Identifier] IS NOT NULL");
                        // If no row passes, the filter is not applied and all loaded rows are
                        // kept.
                        if (oRowFilteredDatarows != null && oRowFilteredDatarows.Length > 0)
                        {
                            oDsExcel.Dispose();
                            oDsExcel = new DataSet();
                            // Merge copies the filtered rows, with their table's schema, into the
                            // fresh DataSet that now replaces the shared oDsExcel field.
                            oDsExcel.Merge(oRowFilteredDatarows);
                            oRowFilteredDatarows = null;
                        }
                    }
                    catch
                    {

                    }
                }
                oDsExcelData = new DataSet();
                // Validation works on a copy, so the marks it writes stay out of oDsExcel. A null
                // oDsExcel throws here, and the catch returns -1.
                oDsExcelData = oDsExcel.Copy();
                iReturn = ValidateDataFromExcel(ref oDsExcelData, ref sErr);
                // The snapshot is taken after validation, so oDsUpdateErrors carries this run's
                // marks for ValidateUpdate to read.
                oDsUpdateErrors = oDsExcelData.Copy();
                return 1;
            }
            catch (Exception ex)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataForBulkUpdateFromExcel() --> Error " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataForBulkUpdateFromExcel() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            }
        }
        /// <summary>
        /// this method validate the excel data
        /// </summary>
        /// <returns></returns>
        public int ValidateData(ref DataSet oDsLoc, ref string sErr)
        {
            try
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateData() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                lblStatus.Text = "Validating .....";
                pgrsBar1.Value = 0;
                pgrsBar1.Visible = false;
                int iReturn = 0;
                iHasWarning = 0;
                lblStatus.Refresh();
                //create data structur----------
                if (!(CreateDataStructure(ref sErr) == 1))
                    throw new Exception(sErr); 
                //-------------
                //1.Validate the stage that present in the excel sheet
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateStage() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // ValidateStage fills the sStageNames field through the ref parameter. It returns
                // -1 on failure, 2 when custom columns were found, and 1 otherwise.
                iReturn = ValidateStage(ref sStageNames, ref sErr);
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateStage() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // Stage failures are wrapped through oTools.GetMessage and rethrown, so the catch
                // below returns -1 with that text in sErr.
                if (iReturn == -1)
                    throw new Exception(oTools.GetMessage(sErr, 1800037, true));
                //2.get custm properties
                if (iReturn == 2 && oArrCustomNames.Capacity > 0)
                {
                    File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetCustomProperties() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                    // With bLoad false, GetCustomProperties runs its five-query batch. Its result
                    // is needed only when ValidateStage reported custom columns.
                    iReturn = GetCustomProperties(ref oDsCustomDetails, false, ref sErr);
                    File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetCustomProperties() --> END " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                    if (iReturn == -1)
                    {
                        // This path shows its own message box and returns -1 directly. The finally
                        // block still writes the End log line.
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return iReturn;
                    }
                    else
                    {
                        // Needs more than 3 tables, rows in table 2, and more than one column in
                        // table 1. Table 2 is read for CHAR_NAME, which the third query of
                        // GetCustomProperties selects.
                        if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 3 && oDsCustomDetails.Tables[2].Rows.Count > 0 && oDsCustomDetails.Tables[1].Columns.Count > 1)
                        {
                            // The names collected by ValidateStage are replaced by the database
                            // characteristic names, trimmed and deduplicated. For example, "Color
                            // " and "Color" give one entry.
                            oArrCustomNames = new System.Collections.ArrayList();
                            for (int i = 0; i < oDsCustomDetails.Tables[2].Rows.Count; i++)
                            {
                                if (!oArrCustomNames.Contains(oDsCustomDetails.Tables[2].Rows[i]["CHAR_NAME"].ToString().Trim()))
                                {
                                    oArrCustomNames.Add(oDsCustomDetails.Tables[2].Rows[i]["CHAR_NAME"].ToString().Trim());
                                }
                            }
                        }
                    }
                }
                //3.for the excel file
                if (oImportFileType == ImportFileTypes.MsExcel)
                    iReturn = ValidateMapping(ref oDsLoc, ref sErr);
                else if (oImportFileType == ImportFileTypes.MsProject)
                    iReturn = ValidateMappingforMSP(ref oDsLoc, ref sErr);

                // The errors snapshot is taken before the mapping result is checked, so the caller
                // still sees the marks when mapping fails. If oDsLoc is still null here, Copy
                // throws and the catch returns -1.
                oDsUpdateErrors = oDsLoc.Copy();
                pgrsBar1.Value = 0;
                pgrsBar1.Visible = false;
                if (iReturn == -1)
                {
                    throw new Exception(oTools.GetMessage(sErr, 1800037, true));
                }
                return 1;
            }
            catch (Exception ex)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateData() --> Error " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateData() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Runs the bulk update on arrival at page 6: validates the file (an MS Project file
        /// through ValidateData, a spreadsheet through ValidateDataForBulkUpdateFromExcel, whose
        /// rows BulkUpdateTaskToNucleus reads), then sends the rows that passed (GetImportDataset,
        /// ImportData) and shows the outcome on page 6 and the completion page. While rows have
        /// errors nothing is sent, unless "Import by skipping the errors" (chkDelTask) is ticked:
        /// page 6 offers the rows for review, correction and writing to Excel, and Next with the
        /// box ticked comes back here (frmImportWizard.PageChanging.cs:610) to send the other rows; the box is
        /// cleared once they were sent. Failures are shown to the user and logged.
        /// </summary>
        private void ValidateUpdate()
        {
            DataSet oDsLoc = null;
            // The DataSet starts empty, so an empty result from GetImportDataset fails the
            // table-count test below instead of throwing.
            DataSet oDsImport = new DataSet();
            string sErr = string.Empty;
            int iRet;
            int iUpdated = 0;
            bool bHasErrors;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                iHasSuccess = 0;
                bSuccessWithFailure = false;
                // oDsUpdate is cleared so that HasUpdateErrors below sees only what this run's
                // validation stored in it.
                oDsUpdate = null;
                // The file chosen on page 4 (browsed, or handed in and shown there) is the one
                // ValidateStage checks.
                sExcelFile = txtFilePath4.Text;
                if (oImportFileType == ImportFileTypes.MsProject)
                    iRet = ValidateData(ref oDsLoc, ref sErr);
                else
                    iRet = ValidateDataForBulkUpdateFromExcel(ref oDsLoc, ref sErr);
                bHasErrors = HasUpdateErrors(oDsUpdate);
                // Rows are sent only if validation returned 1, left no error text, and either no
                // row is marked or the user chose to skip marked rows.
                if (iRet == 1 && sErr == string.Empty && (!bHasErrors || chkDelTask.Checked))
                {
                    GetImportDataset(ref oDsImport);
                    // If GetImportDataset yields no table or no rows, nothing is sent and the run
                    // counts as failed.
                    if (oDsImport.Tables.Count > 0 && oDsImport.Tables[0].Rows.Count > 0)
                    {
                        iRet = ImportData(ref oDsImport, ref sErr);
                        // A row sent is updated unless it came back with an error.
                        foreach (DataRow oDrSent in oDsImport.Tables[0].Rows)
                        {
                            // A sent row counts as updated when oDsUpdateErrors holds no row with
                            // the same TASK_ID and non-empty EWI. For example, 5 rows sent with 2
                            // marked give iUpdated = 3.
                            if (oDsUpdateErrors == null || oDsUpdateErrors.Tables.Count == 0
                                || oDsUpdateErrors.Tables[0].Select("TASK_ID = '" + oDrSent["TASK_ID"] + "' AND EWI IS NOT NULL AND EWI <> ''").Length == 0)
                                iUpdated++;
                        }
                        chkDelTask.Checked = false;
                    }
                    else
                        iRet = -1;
                }
                else
                    iRet = -1;
                // The success test uses oDsUpdateErrors, not oDsUpdate, so marks present after
                // ImportData decide the result.
                bHasErrors = HasUpdateErrors(oDsUpdateErrors);
                if (iRet == 1 && !bHasErrors)
                {
                    iHasSuccess = 1;
                    wpPage6.Text = wpComplition.Text = "Update successfully";
                    lblErrorMessage.Text = "You have successfully completed the update operation.";
                }
                else
                {
                    // iUpdated separates partial success from total failure. For example, 3 of 5
                    // updated gives "Some of the tasks failed to update."
                    wpPage6.Text = wpComplition.Text = iUpdated > 0 ? "Some of the tasks failed to update." : "Update operation Failed.";
                    lblErrorMessage.Text = sErr;
                    // A generic instruction is shown when no specific error text came back.
                    lblValidation.Text = sErr != string.Empty ? sErr : "Your update operation was not successful. Please remove the errors by selecting any of the below options and try again.";
                    lblValidation.Visible = true;
                    // The review links appear only when marked rows exist. Writing back to Excel
                    // is also hidden for MS Project files.
                    lnlDisplayWreScr.Visible = label15.Visible = bHasErrors;
                    lnlWriteExcel.Visible = label14.Visible = bHasErrors && oImportFileType != ImportFileTypes.MsProject;
                }
                wpPage6.DescriptionText = "";
                // The checks are over; an update writes no file for the completion page to open.
                lblStatus.Text = string.Empty;
                chkOpenfile.Visible = false;
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed, so the user still gets the message box.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ValidateUpdate", this.Name, "ImportWizard");
                }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on every path, so the wait cursor never stays on the form after this
                // method.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// True when the first table of voDs has a row with an error text (EWI).
        /// </summary>
        private static bool HasUpdateErrors(DataSet voDs)
        {
            // The EWI column is checked first because Select on a missing column throws. Null and
            // empty EWI both count as no error.
            return voDs != null && voDs.Tables.Count > 0 && voDs.Tables[0].Columns.Contains("EWI")
                && voDs.Tables[0].Select("EWI IS NOT NULL AND EWI <> ''").Length > 0;
        }

        /// <summary>
        /// this method validates the stage that exist in the excel sheet.if the stage is custum then 
        /// it returns 2
        /// </summary>
        /// <param name="sValidStages"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int ValidateStage(ref string[] sValidStages, ref string sErr)
        {
            // Count starts at -1 and is set to 0 once the preconditions pass. It is later reused
            // for the GetData result.
            int Count = -1;
            // iRole holds the parsed ORDER_ID that filters the rule query.
            int iRole = 0;
            string[] arrStage = null;
            string[] arrStageDetails, arrMappingDetails;
            string sStages = string.Empty;
            string sExcelColumnNames = string.Empty;
            StringBuilder sbDisplayNames = new StringBuilder();

            StringBuilder sbColumsName = new StringBuilder();
            StringBuilder sbMappingColumsName = new StringBuilder();

            //collect the stages that exists in the excel shet
            ArrayList arrStageNames = new ArrayList();
            ArrayList arrTempColumnName = new ArrayList();
            // The custom-name list starts with capacity 0. Callers treat a non-zero Capacity as
            // meaning custom names were found.
            oArrCustomNames = new System.Collections.ArrayList(0);
            sErr = string.Empty;
            DateTime dt = DateTime.Now;
            DataTable oTable = new DataTable();
            oDsStage = new DataSet();
            ArrayList arrTemp = new ArrayList();
            ArrayList mtarlist = new ArrayList();
            try
            {
                this.oTools.Msg("Validating details...");
                Cursor.Current = Cursors.WaitCursor;
                string sServerDate = string.Empty;

                // Without a server date, the method fails early with -1.
                if (!(oTools.GetDate(ref sServerDate, ref sErr) == 1))
                    throw new Exception("Failed to get server date.");

                dt = Convert.ToDateTime(sServerDate);

                // When eFrom is 0, sExcelFilePath replaces the file name set by the caller.
                if (eFrom == 0)
                    sExcelFile = sExcelFilePath;

                if (oImportFileType != ImportFileTypes.MsProject)
                {
                    if (sExcelFile.Equals(""))
                        throw new Exception(oTools.GetMessage("Please select an excel file.", 1800041, true));
                    // Short-circuit evaluation matters here: a null or tableless oDSExelClone
                    // throws before Tables[0] is read. A first table with no rows also throws.
                    if (!(oDSExelClone != null && oDSExelClone.Tables.Count >= 1) || oDSExelClone.Tables[0].Rows.Count < 1)
                        throw new Exception("Please select an excel file, with data in the sheets");
                }
                else
                {
                    if (sExcelFile.Equals(""))
                        throw new Exception(oTools.GetMessage("Please select a project file.", 1800041, true));
                    if (!(oDSExelClone != null && oDSExelClone.Tables.Count >= 1) || oDSExelClone.Tables[0].Rows.Count < 1)
                        throw new Exception("Please select a project file with data.");
                }
                Count = 0;

                // The task and genealogy identifiers must both be linked to wrench fields. Without
                // them, rows cannot be matched, so validation stops here.
                DataRow[] drNotLinkedRows = oDsWrenchFields.Tables[0].Select("LINK IS NULL and (ORGINAL='TASK_ID' OR ORGINAL='GENO_KEY' )");
                if (drNotLinkedRows.Length > 0)
                    throw new Exception("Task Identifier or Genealogy Identifier, are not linked with wrench fields \n Please check this with advanced options");
            }
            catch (Exception ex)
            {
                // This first block reports only the message, while the later blocks report
                // ex.ToString with its stack trace.
                sErr = ex.Message;
                return -1;
            }

            try
            {
                string sFieldName;
                DataSet oDsDisplnameanddescription;
                // Only selected fields (SSELECT = 1) are visited. The filter is run again for the
                // bound and for each row access.
                for (int iField = 0; iField < oDSExelClone.Tables[0].Select("SSELECT=1").Length; iField++)//for every selected field
                {
                    switch (oTools.CompileSQL(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString()))
                    {
                        // Each listed name is a fixed task field and is ignored here. Only names
                        // outside this list reach the default branch, where they are treated as
                        // stage columns.
                        case "Task Code": break;
                        case "Task Name": break;
                        case "Forecasted Start": break;
                        case "Forecasted Finish": break;
                        case "Percentage Completed": break;
                        case "Actual Start": break;
                        case "Actual Finish": break;
                        case "Work Completed": break;
                        case "Task Genealogy": break;
                        case "Document Genealogy": break;
                        case "Document Number": break;
                        case "Sheet Number": break;
                        case "Vendor Document Number": break;
                        case "Client Document Number": break;
                        case "System Code": break;
                        case "System Description": break;
                        case "Area Description(Area Code)": break;
                        case "Origin Name": break;
                        case "Progress Contribution to Project": break;
                        case "Contribution to Project": break;
                        case "Internal Start": break;
                        case "Internal Finish": break;
                        case "Forecast Date": break;
                        case "Meeting Date": break;
                        case "Task Priority": break;
                        case "Milestone Task": break;
                        case "Task Remarks": break;
                        case "Approval Requirement Code": break;
                        case "Task Identifier": break;
                        case "WBS Identifier": break;
                        case "Task Status": break;
                        case "Task Level Number": break;
                        case "Parent Task Identifier": break;
                        case "Predecessors": break;
                        case "Successors": break;
                        case "Resource Names": break;
                        case "Workflow Team Name": break;
                        case "TYPE1": break;
                        case "TYPE2": break;
                        case "TYPE3": break;
                        case "TYPE4": break;
                        case "TYPE5": break;
                        case "TYPE6": break;
                        case "TYPE7": break;
                        case "TYPE8": break;
                        case "TYPE31": break;
                        case "TYPE61": break;
                        case "EWI": break;
                        case "PGS": break;
                        case "Genealogy Identifier": break;
                        case "Sl_No": break;
                        case "Sl No": break;
                        case "Constraint Finish": break;
                        case "Constraint Start": break;
                        case "Baseline Duration": break;
                        case "Customer Weightage Factor": break;
                        case "Planned Start": break;
                        case "Planned Finish": break;
                        case "Document Created On": break;
                        case "Scheduled By": break;
                        case "Completed By": break;
                        case "Scheduled On": break;
                        case "IS_SUMMARY": break;
                        case "Completed On": break;
                        case "Part Genealogy": break;
                        case "Privileged Task Resources": break;
                        case "Origin Type": break;
                        case "Progress Contribution Towards": break;
                        case "Progress Captured As": break;
                        case "Task UOM": break;
                        case "Task Quantity": break;
                        case "Contribution Towards Package": break;
                        case "Conversion Factor": break;
                        case "Interim Percentage": break;
                        case "Interim Date": break;
                        case "As Built Quantity": break;
                        case "Alpha": break;
                        case "Beta": break;
                        case "Interval": break;
                        case "Distribution Type": break;
                        default:
                            //for the stage columns that are not in default names take the part before the suffix as display name
                            //else take the whole column name
                            int iSuffixIndex = 0;
                            sFieldName = oTools.CompileSQL(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString());
                            // The suffixes are tested in this order and the first match wins. For
                            // example, "Design(Planned)" gives index 6 and stage "Design".
                            if (sFieldName.Contains("(Planned)"))
                                iSuffixIndex = sFieldName.IndexOf("(Planned)");
                            else if (sFieldName.Contains("(Forecasted)"))
                                iSuffixIndex = sFieldName.IndexOf("(Forecasted)");
                            else if (sFieldName.Contains("(Actual)"))
                                iSuffixIndex = sFieldName.IndexOf("(Actual)");
                            else if (sFieldName.Contains("(Schedule Code)"))
                                iSuffixIndex = sFieldName.IndexOf("(Schedule Code)");
                            else if (sFieldName.Contains("(Percentage)"))
                                iSuffixIndex = sFieldName.IndexOf("(Percentage)");
                            else if (sFieldName.Contains("(Weightage)"))
                                iSuffixIndex = sFieldName.IndexOf("(Weightage)");
                            else if (sFieldName.Contains("(Estimated Quantity)"))
                                iSuffixIndex = sFieldName.IndexOf("(Estimated Quantity)");
                            else if (sFieldName.Contains("(New Quantity)"))
                                iSuffixIndex = sFieldName.IndexOf("(New Quantity)");

                            // The test needs a positive index, so a name that begins with a
                            // suffix, such as "(Actual)", is taken whole.
                            if (iSuffixIndex > 0)
                            {
                                // The stage name comes from the CompileSQL result, while the
                                // column name kept below is the raw FIELD value.
                                if (!arrStageNames.Contains(sFieldName.Substring(0, iSuffixIndex)))
                                    arrStageNames.Add(sFieldName.Substring(0, iSuffixIndex));
                                if (!arrTempColumnName.Contains(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString()))
                                    arrTempColumnName.Add(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString());
                            }
                            else
                            {
                                // A name without a suffix, such as "RuleSet Name", serves as both
                                // stage and column name.
                                if (!arrStageNames.Contains(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString()))
                                    arrStageNames.Add(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString());
                                if (!arrTempColumnName.Contains(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString()))
                                    arrTempColumnName.Add(oDSExelClone.Tables[0].Select("SSELECT=1")[iField]["FIELD"].ToString());
                            }
                            break;
                    }//end of switch
                }//end of for

                oDsDisplnameanddescription = new DataSet();
                // Any failure in this block is swallowed by the empty catch, such as a missing
                // HEADER row or a failed rule query result. Processing then continues with an
                // empty rule DataSet.
                try
                {
                    //if order id is null means that no ids in wbs so send all column names for create
                    //else collect the rule description, ruleset name and all
                    if (oDsShared.Tables["HEADER"].Rows[0]["ORDER_ID"] == DBNull.Value)
                    {
                        // The field keeps this list object even though the finally block nulls the
                        // local variable.
                        oArrCustomNames = arrTempColumnName;
                        return 2;
                    }

                    // If ORDER_ID does not parse, TryParse leaves iRole at 0, and the query
                    // filters on ORDER_ID 0.
                    Int32.TryParse(oDsShared.Tables["HEADER"].Rows[0]["ORDER_ID"].ToString().Trim(), out iRole);
                    int iPbsId = 0;
                    arrStage = new string[1];
                    // Returns one row per rule of the order, sorted by rule set and SL_NO.
                    // DESCRIPTION joins the set and rule names with "-", so set "Civil" and rule
                    // "Design" give "Civil-Design". MAPPING_DESCRIPTION joins the same names with
                    // the separator token.
                    arrStage[0] = "*, SELECT ORS.RULE_SET_NAME+'-'+OWT.RULE_DESCRIPTION AS DESCRIPTION,ORS.RULE_SET_NAME+'_#WRENCH_SEPERATOR#_-_#WRENCH_SEPERATOR#_'+OWT.RULE_DESCRIPTION AS MAPPING_DESCRIPTION ,OWT.SL_NO ,ORS.RULE_SET_ID ,ORS.PROGRESS_VALUE_TYPE,\r\n                        OWT.RULE_ID,ORS.RULE_SET_NAME ,OWT.RULE_DESCRIPTION AS RULE_NAME FROM ORDER_RULE_SET_MSTR ORS\r\n                        INNER JOIN ORDER_RULE OWT ON ORS.RULE_SET_ID =OWT.RULE_SET_ID \r\n                        WHERE ORS.RULE_SET_ID = OWT.RULE_SET_ID   AND ORS.ORDER_ID =" + iRole + " ORDER BY RULE_SET_ID,SL_NO";

                    // Any GetData result other than 1 returns -1 from inside the try, and the
                    // finally block still runs.
                    Count = oTools.GetData(oTools.Native, arrStage, ref oDsDisplnameanddescription, ref sErr);
                    if (Count != 1) return -1;

                    // Rules are expanded only when a "RuleSet Name" column was selected. Each rule
                    // description then becomes a stage with Forecasted, Actual and Planned
                    // columns.
                    if (oDsDisplnameanddescription != null && oDsDisplnameanddescription.Tables.Count > 0 && oDsDisplnameanddescription.Tables[0].Rows.Count > 0 && arrStageNames != null && arrStageNames.Contains("RuleSet Name"))
                    {
                        for (int iCountRole = 0; iCountRole < oDsDisplnameanddescription.Tables[0].Rows.Count; iCountRole++)
                        {
                            // DESCRIPTION is a boxed string, and ArrayList.Contains compares with
                            // Equals, so duplicates are caught by value.
                            if (!arrStageNames.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"]))
                                arrStageNames.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"]);

                            if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Forecasted)"))
                                arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Forecasted)");

                            if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Actual)"))
                                arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Actual)");

                            if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Planned)"))
                                arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Planned)");

                            // PROGRESS_VALUE_TYPE adds the progress columns: 0 adds Percentage, 1
                            // Weightage, 2 Estimated and New Quantity, and 3 Percentage and New
                            // Quantity. Other or non-numeric values add none.
                            if (oDsDisplnameanddescription.Tables[0].Columns.Contains("PROGRESS_VALUE_TYPE"))
                            {
                                if (int.TryParse(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["PROGRESS_VALUE_TYPE"].ToString(), out iPbsId))
                                {
                                    if (iPbsId == 0)
                                    {
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Percentage)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Percentage)");
                                    }
                                    else if (iPbsId == 1)
                                    {
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Weightage)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Weightage)");
                                    }
                                    else if (iPbsId == 2)
                                    {
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Estimated Quantity)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Estimated Quantity)");
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(New Quantity)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(New Quantity)");
                                    }
                                    else if (iPbsId == 3)
                                    {
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Percentage)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(Percentage)");
                                        if (!arrTempColumnName.Contains(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(New Quantity)"))
                                            arrTempColumnName.Add(oDsDisplnameanddescription.Tables[0].Rows[iCountRole]["DESCRIPTION"] + "(New Quantity)");
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }


                // With no stage names, the method falls through and returns 1.
                if (arrStageNames.Count > 0)
                {
                    arrStageDetails = arrStageNames.ToArray(typeof(string)) as string[];
                    arrMappingDetails = arrTempColumnName.ToArray(typeof(string)) as string[];
                    try
                    {
                        // This branch runs when rule rows came back: each stage is checked against
                        // them.
                        if (oDsDisplnameanddescription.Tables.Count > 0 && oDsDisplnameanddescription.Tables[0].Rows.Count > 0)
                        {
                            sbColumsName.Clear();
                            sbMappingColumsName.Clear();
                            int i = 0;
                            // Each stage is paired with the first column named after it. A stage
                            // with several suffixed columns adds one stage name but several column
                            // names, so the lists cannot be paired by position.
                            foreach (string sStage in arrStageDetails)
                            {
                                DataRow[] arrRow;
                                int k = 0;
                                // The loop runs at most once because of the break, so only the
                                // first rule row with this DESCRIPTION is used.
                                while (0 < oDsDisplnameanddescription.Tables[0].Select("DESCRIPTION='" + oTools.CompileSQL(sStage) + "'").Length)
                                {
                                    arrRow = oDsDisplnameanddescription.Tables[0].Select("DESCRIPTION='" + oTools.CompileSQL(sStage) + "'");
                                    k++;
                                    // For example, stage "Civil-Design" with columns
                                    // "Civil-Design(Forecasted)" and "Civil-Design(Actual)" pairs
                                    // with "Civil-Design(Forecasted)".
                                    sbColumsName.Append(GetStageColumnName(arrMappingDetails, sStage) + ",");
                                    sbMappingColumsName.Append(arrRow[0]["MAPPING_DESCRIPTION"] + ",");
                                    // Matched stages and their mapping descriptions are kept in
                                    // the same order. They become sValidStages and sMappingStages.
                                    arrTemp.Add(sStage);
                                    mtarlist.Add(arrRow[0]["MAPPING_DESCRIPTION"]);

                                    arrRow = null;
                                    break;
                                }
                                //if no rows are found for ruleset --> that means that stage is there in excel hence means one demension compaision
                                i++;
                                // A stage with no rule row is treated as a custom name. Adding it
                                // makes Capacity non-zero for the test below.
                                if (k == 0)
                                {
                                    oArrCustomNames.Capacity = oArrCustomNames.Capacity + 1;
                                    oArrCustomNames.Add(sStage);
                                }
                            }
                            sExcelColumnNames = sbColumsName.ToString();
                            sbDisplayNames.Clear();
                            sbColumsName.Clear();
                            sStages = sbMappingColumsName.ToString();
                            if (sStages != string.Empty)
                            {
                                // Both strings end with one trailing comma and hold the same
                                // number of entries. For example, "A(Forecasted),B," becomes
                                // "A(Forecasted),B" and splits into 2 names.
                                sStages = sStages.Substring(0, sStages.Length - 1);
                                sExcelColumnNames = sExcelColumnNames.Substring(0, sExcelColumnNames.Length - 1);

                                // sExelColumnNames is index-aligned with sMappingStages, since
                                // each entry was appended in the same loop pass.
                                sExelColumnNames = sExcelColumnNames.Split(',');
                            }

                            if (arrTemp.Count > 0)
                            {
                                // sValidStages is replaced only when some stage matched, so
                                // otherwise the caller's array is left as it was.
                                sValidStages = new string[arrTemp.Count];
                                arrTemp.CopyTo(sValidStages);
                            }
                            if (mtarlist.Count > 0)
                            {
                                sMappingStages = new string[mtarlist.Count];
                                mtarlist.CopyTo(sMappingStages);
                            }


                            // Capacity can exceed 0 here only if some stage lacked a rule row.
                            // Returning 2 makes ValidateData load custom properties.
                            if (oArrCustomNames.Capacity > 0)
                            {
                                return 2;
                            }
                        }
                        else if (arrTempColumnName.Count > 0)
                        {
                            oArrCustomNames = arrTempColumnName;
                            return 2;
                        }
                        // Reached when every stage matched a rule.
                        return 1;
                    }
                    catch (System.Exception ex)
                    {
                        sErr = ex.ToString();
                        return -1;
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.ToString();
                return -1;
            }
            finally
            {
                // Only locals are cleared; the fields assigned above keep their arrays and lists.
                arrStage = null;
                arrStageDetails = null;
                arrMappingDetails = null;
                sStages = null;
                sExcelColumnNames = null;
                arrStageNames = null;
                arrTempColumnName = null;
                oTable = null;
                sbDisplayNames = null;
                sbColumsName = null;
            }
        }

        /// <summary>
        /// returns the first column named after the stage, or the stage name itself
        /// </summary>
        private string GetStageColumnName(string[] arrColumns, string sStage)
        {
            // Columns are checked in the order they were collected, and the first match wins. A
            // match is the exact name, or the name followed directly by "(", so stage "Civil" does
            // not match "Civil-Design(Actual)".
            foreach (string sColumn in arrColumns)
            {
                if (sColumn == sStage || sColumn.StartsWith(sStage + "(", StringComparison.Ordinal))
                    return sColumn;
            }
            // When no column matches, the stage name is returned unchanged, as for a stage column
            // taken whole.
            return sStage;
        }

        /// <summary>
        /// this method get the custom properties
        /// </summary>
        /// <param name="oDsCustomChar"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int GetCustomProperties(ref DataSet oDsCustomChar, bool bLoad, ref string rsErr)
        {
            // With bLoad true, one query lists characteristic names and field names for the task
            // classes of this WBS. Otherwise, a five-slot batch is run in two passes.
            int iReturn = -1;
            string sMaxTabId = string.Empty;
            string[] arrFieldDetails;
            System.Text.StringBuilder sQuery;
            string[] arrJoin;
            string sJoin;

            try
            {

                // Starting from a new DataSet means that tables from an earlier call never mix
                // into this result.
                oDsCustomChar = new DataSet();

                if (bLoad)
                {
                    arrFieldDetails = new string[1];
                    arrFieldDetails[0] = @"*,SELECT DISTINCT CM.CHAR_NAME,COT.FIELD_NAME " +
                            " FROM  CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                            "LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID " +
                            "LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                            "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND " +
                            "COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE WHERE   " +
                            "(CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) " +
                            "AND CL.OBJ_TYPE_ID IN (SELECT GENO_KEY AS OBJ_TYPE_ID FROM WBS_DETAILS WHERE  WBS_ID=" + this.WbsId + ") "+
                            "ORDER BY CM.CHAR_NAME";
                }
                else
                {
                    // Slots 0 and 4 are filled first. Slot 1 is built from their results, and
                    // slots 2 and 3 follow.
                    arrFieldDetails = new string[5];
                    arrFieldDetails[0] = "*,SELECT ISNULL(MAX(TABLE_ID),0) AS MAX_TABLE_ID FROM CUSTOM_CHAR_MSTR";

                    arrFieldDetails[4] = @"*,SELECT DISTINCT FIELD_NAME FROM CUSTOM_OBJECT_TYPE_CHAR_LINK COT WHERE " +
                            "OBJECT_TYPE = 1 ";

                    // The first pass runs before slots 1 to 3 are filled. The code then reads the
                    // max table id from table 0 and FIELD_NAME rows from table 1.
                    iReturn = oTools.GetData(oTools.Native, arrFieldDetails, ref oDsCustomChar, ref rsErr);
                    if (!(iReturn == 1))
                        throw new Exception(rsErr);

                    // The dynamic query is built only when the max table id is above 1. For
                    // example, 0 or 1 leads to the fallback query instead. An empty value is ruled
                    // out before Convert.
                    if (oDsCustomChar != null && oDsCustomChar.Tables.Count > 0 && oDsCustomChar.Tables[0].Rows.Count > 0 && oDsCustomChar.Tables[0].Rows[0][0].ToString() != string.Empty && Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString()) > 1)
                    {
                        //Dynamic Query Generation-To Pick the custom Fields which are assigned to Object Types 1 (Task)
                        try
                        {
                            sQuery = null;
                            // The dynamic query needs exactly two result tables, with field names
                            // in the second.
                            if (oDsCustomChar != null && oDsCustomChar.Tables.Count == 2 && oDsCustomChar.Tables[1].Rows.Count > 0)
                            {
                                sQuery = new StringBuilder();
                                sQuery.Append("*,SELECT DISTINCT WD.TASK_ID as OBJECT_ID, WD.TASK_REVNO AS OBJECT_REV_NO ");

                                for (int iCustomFieldCnt = 0; iCustomFieldCnt < oDsCustomChar.Tables[1].Rows.Count; iCustomFieldCnt++)
                                {
                                    sQuery.Append(",");
                                    // For example, fields F1 and F2 give "... AS OBJECT_REV_NO
                                    // ,F1,F2 FROM WBS_DETAILS AS WD".
                                    sQuery.Append(oDsCustomChar.Tables[1].Rows[iCustomFieldCnt]["FIELD_NAME"].ToString());
                                }
                                sQuery.Append(" FROM WBS_DETAILS AS WD ");

                                int iMaxTableId = -1;
                                if (oDsCustomChar.Tables[0].Rows.Count > 0)
                                    iMaxTableId = Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString());
                                arrJoin = null;
                                // The outer test already required a max table id above 1, so the
                                // join and the WBS filter are both added here.
                                if (iMaxTableId > 1)
                                {
                                    arrJoin = new string[iMaxTableId];
                                    sJoin = string.Empty;
                                    // Every table id names the same table, so its join is added
                                    // once.
                                    for (int iTabCount = 1; iTabCount <= iMaxTableId; iTabCount++)
                                    {
                                        sJoin = "CUSTOM_TASK_CHAR_DETAILS";
                                        arrJoin[iTabCount - 1] = " LEFT OUTER JOIN " + sJoin + " ON WD.TASK_ID = " + sJoin + ".OBJECT_ID AND WD.TASK_REVNO = " + sJoin + ".OBJECT_REV_NO AND " + sJoin + ".OBJECT_TYPE = 1 ";
                                        if (iTabCount == 1)
                                            sQuery.Append(arrJoin[iTabCount - 1].ToString());
                                    }

                                    // The join string ends with a space, so WHERE follows it
                                    // directly.
                                    sQuery.Append("WHERE( WD.WBS_ID = " + WbsId + ")");
                                }

                                arrFieldDetails[1] = sQuery.ToString();
                            }
                            else
                            {
                                // The fallback selects stored task characteristic rows for this
                                // WBS when any table id above 0 exists, and otherwise selects the
                                // single value 1.
                                arrFieldDetails[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0 " +
                                    " SELECT * FROM CUSTOM_TASK_CHAR_DETAILS WHERE  " +
                                    "OBJECT_TYPE=1 AND " +
                                    " OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + WbsId + ") " +
                                    "ELSE SELECT 1";

                            }
                        }
                        catch
                        {
                            // Any error while building the dynamic query falls back to the same
                            // plain query.
                            arrFieldDetails[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0 " +
                               " SELECT * FROM CUSTOM_TASK_CHAR_DETAILS WHERE   " +
                               "OBJECT_TYPE=1 AND " +
                               " OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + WbsId + ") " +
                               "ELSE SELECT 1";
                        }
                    }
                    else
                    {
                        arrFieldDetails[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0  SELECT * FROM CUSTOM_TASK_CHAR_DETAILS WHERE   " +
                            "OBJECT_TYPE=1 AND  OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + WbsId + ") " +
                            "ELSE SELECT 1";
                    }


                    // Characteristic definitions for task classes linked to this WBS. The constant
                    // 0 AS LOV supplies a LOV column with a default value.
                    arrFieldDetails[2] = @"*, SELECT DISTINCT CM.CHAR_NAME, CM.CHAR_ID,CM.LOV_TYPE,0 AS LOV,COT.FIELD_NAME " +
                            ",CM.TABLE_ID  " +
                            ",CM.DATA_TYPE,CM.FIELD_SIZE,CM.DECIMAL_SIZE,CM.IS_MANDATORY,CL.OBJ_TYPE_ID,CL.CLASS_ID,CLC.IS_OBSOLETE    " +
                            " FROM  CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                           "LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID " +
                            "LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                            "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE WHERE   " +
                            "(CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) " +
                            "AND CL.OBJ_TYPE_ID IN (SELECT GENO_KEY AS OBJ_TYPE_ID FROM WBS_DETAILS WHERE  WBS_ID=" + this.WbsId + ") " +
                            "ORDER BY CM.CHAR_NAME";

                    // LOV values for every task-class characteristic. Unlike the other slots, this
                    // query has no WBS filter.
                    arrFieldDetails[3] = "*,SELECT CHAR_ID,LOV_VALUE,CLASS_ID,LOV_ID FROM CUSTOM_LOV_MSTR WHERE CHAR_ID IN " +
                            " (SELECT DISTINCT CM.CHAR_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN  CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN " +
                            "CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID " +
                            "WHERE (CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL )";


                }
                // The second pass discards the first-pass tables and runs the full array, so the
                // caller gets one table per slot.
                oDsCustomChar = new DataSet();
                iReturn = oTools.GetData(oTools.Native, arrFieldDetails, ref oDsCustomChar, ref rsErr);
                if (!(iReturn == 1))
                    throw new Exception(rsErr);

                return 1;
            }
            catch (Exception ex)
            {
                // Only the message is returned, and the finally block clears the locals on every
                // path.
                rsErr = ex.Message;
                return -1;
            }
            finally
            {
                arrFieldDetails = null;
                sQuery = null;
                arrJoin = null;
                sJoin = null;
            }

        }
        #endregion
    }
}
