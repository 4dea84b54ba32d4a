/*
 * Loads a task list for the import wizard from either a Microsoft Project file or an Excel
 * workbook, depending on oImportFileType, and prepares the shared form datasets that the later
 * steps use. For a project file, SelectProjectFile fills oDsMsProjectTask through
 * AppLink.cConverter. The handler then copies that data into oDsExcel, and FillTaskListMsProject
 * turns its PROJECT_FILE rows into a WRENCH_EXCEL_TASK table in oDsWrenchVsExcel. For Excel, the
 * workbook is read through oWbsExport and checked for its identifier columns. Both paths then drop
 * Errors and WARNING columns, link the file's columns to oDsWrenchFields through oDSExelClone, and
 * store a copy with extra working columns in oDsExcel before showing wizardControl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

using Utilities;
using WSecurity;
using AppLink;
using Nucleus_GateWay;
using WMsg;
using Shared;


namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handles the browse button for the task list step. Results go into form fields rather
        /// than a return value: oDsExcel gets the loaded rows plus working columns, oDSExelClone
        /// and oDsWrenchFields get the column mapping, and txtFilePath4 gets the chosen path.
        /// Errors from any step are caught once at the end, shown in a message box and logged. The
        /// finally block then re-enables the button and resets iColDeleted.
        /// </summary>
        private void btnBrowseFile4_Click(object sender, System.EventArgs e)
        {
            string ssError = string.Empty;
            int iRetValue = -1;
            // oDsGenealogy holds the loaded rows on both paths; if it stays null or empty, the
            // common linking step below is skipped.
            DataSet oDsGenealogy = null;
            string sFilePath = string.Empty;
            AppLink.Excel_Interface oExcel = null;
            FileStream fs = null;
            try
            {
                // oWbsExport is created here before anything else, so the finally block has an
                // instance on which to reset iColDeleted even when loading fails early.
                if (this.oWbsExport == null)
                    this.oWbsExport = new WbsExport(ref oTools);
                // iColDeleted counts the Errors and WARNING columns removed below; starting at
                // zero keeps an earlier browse from adding to the count.
                this.oWbsExport.iColDeleted = 0;
                if (oImportFileType == ImportFileTypes.MsProject)
                {
                    // SelectProjectFile returns -1 on failure with the reason in ssError, 0 when
                    // the dialog is cancelled, and 1 once oDsMsProjectTask has been filled.
                    iRetValue = SelectProjectFile(ref sFilePath, ref ssError);
                    if (iRetValue == -1)
                        throw new Exception("Failed to collect Ms Project details" + "\n" + ssError);
                    else if (iRetValue == 0)
                        return;
                    else
                    {
                        // With no task rows, oDsGenealogy stays null and the else branch further
                        // down throws the message about an empty project file.
                        if (oDsMsProjectTask.Tables[0].Rows.Count > 0)
                        {
                            // FillTaskListMsProject reads its input from the PROJECT_FILE table of
                            // oDsExcel, so the converter output must be copied there first.
                            oDsExcel = oDsMsProjectTask.Copy();
                            // Clearing oDsWrenchVsExcel forces FillTaskListMsProject to rebuild
                            // it; otherwise that method returns true at once and the task list
                            // from an earlier file would be reused.
                            this.oDsWrenchVsExcel = null;
                            // On false the method has already shown and logged its own error, so
                            // the handler only returns; the finally block still runs.
                            if (FillTaskListMsProject() == false)
                                return;
                            // The copy makes the built WRENCH_EXCEL_TASK table the input of the
                            // common column-linking step below.
                            oDsGenealogy = this.oDsWrenchVsExcel.Copy();
                        }
                    }
                }
                else
                {
                    OpenFileDialog openFileDialog1 = new OpenFileDialog();
                    // lblPropNotUpdate stays hidden until the new workbook is known to hold a
                    // Contribution to Project column.
                    lblPropNotUpdate.Visible = false;
                    openFileDialog1.Filter = "Excel files (*.xlsx)|*.xlsx|Excel files (*.xls)|*.xls";

                    if (openFileDialog1.ShowDialog() != DialogResult.Cancel)
                    {
                        // The flag and the batch controls are reset for each new workbook before
                        // the stored copy option is read.
                        bTaskNameNotInExcel = false;
                        chkBatchWiseUpdate.Enabled = true;
                        nudBatchesUpdate.Enabled = true;
                        lblBatchUpdate.Enabled = true;
                        Nucleus_GateWay.cUtilities oCUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
                        Shared.NucleusEnumerators.ReturnCode_Nucleus eReturnCode = (Shared.NucleusEnumerators.ReturnCode_Nucleus)(-(ToolsUtilities.iOne));
                        int iCacheTypeRefId = -(ToolsUtilities.iOne);
                        int iTypeRefId = -(ToolsUtilities.iOne);
                        string sTypeCode = string.Empty;
                        string ssCacheValue = string.Empty;
                        int iCopyOption = 0;
                        DataSet oDsCacheDetails = new DataSet();

                        // Looks up the stored batch copy option; if the lookup fails or returns no
                        // rows, the batch controls keep their current state.
                        iCacheTypeRefId = (int)NucleusEnumerators.TypeMaster.Batch_Upload_Copy_Status;
                        iTypeRefId = (int)NucleusEnumerators.BatchUploadCopyValue.WBS_Batch_Copy_Option;
                        eReturnCode = oCUtilities.GetCacheDetails(ref oDsCacheDetails, iCacheTypeRefId, iTypeRefId, sTypeCode, ref ssError);
                        if (eReturnCode == NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {

                            if (oDsCacheDetails != null && oDsCacheDetails.Tables.Count > 0 && oDsCacheDetails.Tables[0].Rows.Count > 0)
                            {
                                ssCacheValue = oDsCacheDetails.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                                // CACHE_VALUE is parsed as a WBS_ExportCopyOption member, so
                                // Enum.Parse throws when it is neither a member name nor a number,
                                // and the outer catch then reports the error and ends the load.
                                iCopyOption = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.WBS_ExportCopyOption), ssCacheValue);
                                if (iCopyOption > 0)
                                {
                                    chkBatchWiseUpdate.Checked = true;
                                    // The option's numeric value becomes the batch size; a value
                                    // outside the Minimum and Maximum of nudBatchesUpdate makes
                                    // the setter throw ArgumentOutOfRangeException, which also
                                    // ends in the outer catch.
                                    nudBatchesUpdate.Value = iCopyOption;
                                }
                            }
                        }
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        // The button stays disabled until the finally block, so a second click
                        // cannot start another read while this one runs.
                        this.btnBrowseFile4.Enabled = false;
                        oDsGenealogy = new DataSet();
                        string ssErrInWarning = string.Empty;
                        if (this.oWbsExport == null)
                            this.oWbsExport = new WbsExport(ref oTools);
                        lblStatusTemp.Text = "Reading Data from Excel file .....";
                        lblStatusTemp.Refresh();
                        // Reads at most IMaxRowNumber rows and fills sSheets by reference; the
                        // return value is checked only after the data checks below.
                        iRetValue = oWbsExport.FetchFromExcelUsingSpreadSheetGear(openFileDialog1.FileName, IMaxRowNumber, ref oDsGenealogy, ref sSheets, ref ssError);
                        // Both identifier columns are required; a missing table, no rows, or a
                        // missing Task Identifier or Genealogy Identifier column all end the load
                        // with message M_6689.
                        if (oDsGenealogy == null || oDsGenealogy.Tables.Count == ToolsUtilities.iZero || oDsGenealogy.Tables[ToolsUtilities.iZero].Rows.Count == ToolsUtilities.iZero || !oDsGenealogy.Tables[ToolsUtilities.iZero].Columns.Contains("Task Identifier") || !oDsGenealogy.Tables[ToolsUtilities.iZero].Columns.Contains("Genealogy Identifier"))
                        {
                            throw new Exception(MsgManager.GetMessage("M_6689"));
                        }
                        if (oDsGenealogy != null && oDsGenealogy.Tables.Count > 0 && oDsGenealogy.Tables[0].Rows.Count > 0)
                        {
                            if (oDsGenealogy.Tables[0].Columns.Contains("Contribution to Project"))
                            {
                                lblPropNotUpdate.Visible = true;
                            }
                            else
                            {
                                lblPropNotUpdate.Visible = false;
                            }
                            // Without a Task Name column the task-name update cannot apply, so
                            // bTaskNameNotInExcel records it and a checked chkUpdTaskName4 is
                            // unchecked after a notice.
                            if (!oDsGenealogy.Tables[0].Columns.Contains("Task Name"))
                            {
                                bTaskNameNotInExcel = true;
                                if (chkUpdTaskName4.Checked)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_9507"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    chkUpdTaskName4.Checked = false;
                                }
                            }
                            // A first column named A or F1 means the headers arrived as generated
                            // names; the first data row is then promoted to column names and
                            // removed. For example, columns A and B whose first row holds Task
                            // Identifier and Genealogy Identifier take those two names.
                            if (oDsGenealogy.Tables[0].Columns[0].ColumnName == "A" || oDsGenealogy.Tables[0].Columns[0].ColumnName == "F1")
                            {
                                try
                                {
                                    for (int i = 0; i < oDsGenealogy.Tables[0].Columns.Count; i++)
                                    {
                                        // Renaming throws when two header cells hold the same text
                                        // or one is empty, and the catch below turns either case
                                        // into a request for a valid workbook.
                                        oDsGenealogy.Tables[0].Columns[i].ColumnName = oDsGenealogy.Tables[0].Rows[0][oDsGenealogy.Tables[0].Columns[i]].ToString();
                                    }
                                    oDsGenealogy.Tables[0].Rows.Remove(oDsGenealogy.Tables[0].Rows[0]);
                                }
                                catch (Exception)
                                {
                                    throw new Exception("Please select a valid excel.");
                                }
                            }
                        }

                        // A return value below 1 shows ssError and stops here, leaving
                        // txtFilePath4 unchanged.
                        if (iRetValue < 1)
                        {
                            MessageBox.Show(ssError.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        // The path is shown only after a successful read.
                        this.txtFilePath4.Text = openFileDialog1.FileName;
                    }
                    openFileDialog1 = null;
                }

                // Common step for both paths, run only when rows were loaded. A cancelled Excel
                // dialog reaches the else branch, which throws only for project files, so the
                // wizard is then shown as it was.
                if (oDsGenealogy != null && oDsGenealogy.Tables.Count > 0 && oDsGenealogy.Tables[0].Rows.Count > 0)
                {
                    // Errors and WARNING columns carried in the file are dropped before linking,
                    // and each removal is counted in iColDeleted for the oWbsExport calls that
                    // follow.
                    if (oDsGenealogy.Tables[0].Columns.Contains("Errors"))
                    {
                        oDsGenealogy.Tables[0].Columns.Remove("Errors");
                        this.oWbsExport.iColDeleted = this.oWbsExport.iColDeleted + 1;
                    }
                    if (oDsGenealogy.Tables[0].Columns.Contains("WARNING"))
                    {
                        oDsGenealogy.Tables[0].Columns.Remove("WARNING");
                        this.oWbsExport.iColDeleted = this.oWbsExport.iColDeleted + 1;
                    }
                    oDsGenealogy.AcceptChanges();
                    if (this.oWbsExport == null)
                        this.oWbsExport = new WbsExport(ref oTools);
                    // FillExcelColumn gets oDSExelClone by reference together with the loaded
                    // table, and LinkExcelColumnsWithWrenchFields below matches that clone against
                    // oDsWrenchFields.
                    this.oWbsExport.FillExcelColumn(ref oDSExelClone, oDsGenealogy);

                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0)
                    {
                        // LINK is dropped and added again as an Int32 column, so every row's LINK
                        // is null before the linking call below.
                        if (oDsWrenchFields.Tables[0].Columns.Contains("LINK"))
                            oDsWrenchFields.Tables[0].Columns.Remove("LINK");

                        System.Data.DataColumn iLink = new System.Data.DataColumn("LINK", System.Type.GetType("System.Int32"));
                        oDsWrenchFields.Tables[0].Columns.Add(iLink);
                        oDsWrenchFields.AcceptChanges();
                    }
                    this.oWbsExport.LinkExcelColumnsWithWrenchFields(ref oDsWrenchFields, oDSExelClone, ref ssError);
                    // oDsExcel is replaced by a copy of the loaded rows; for project files this
                    // overwrites the converter output copied in earlier.
                    oDsExcel = oDsGenealogy.Copy();
                    // Project imports get integer TYPE columns as working space; each is added
                    // only when missing, so a column that already exists keeps its type and data.
                    if (oImportFileType == ImportFileTypes.MsProject)
                    {
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE1"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE1", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE2"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE2", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE3"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE3", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE4"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE4", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE5"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE5", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE6"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE6", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE7"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE7", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE31"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE31", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE61"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE61", typeof(int));
                        }
                        if (!oDsExcel.Tables[0].Columns.Contains("TYPE8"))
                        {
                            oDsExcel.Tables[0].Columns.Add("TYPE8", typeof(int));
                        }
                    }
                    // Working columns for every import. EWI takes the caption Errors, while its
                    // name stays different from the Errors column removed above.
                    if (!oDsExcel.Tables[0].Columns.Contains("EWI"))
                    {
                        oDsExcel.Tables[0].Columns.Add("EWI", typeof(string));
                        oDsExcel.Tables[0].Columns["EWI"].Caption = "Errors";
                    }
                    if (!oDsExcel.Tables[0].Columns.Contains("WARNING"))
                    {
                        oDsExcel.Tables[0].Columns.Add("WARNING", typeof(string));
                    }
                    if (!oDsExcel.Tables[0].Columns.Contains("INTRSDATE"))
                    {
                        oDsExcel.Tables[0].Columns.Add("INTRSDATE", typeof(int));
                    }
                    if (!oDsExcel.Tables[0].Columns.Contains("INTRFDATE"))
                    {
                        oDsExcel.Tables[0].Columns.Add("INTRFDATE", typeof(int));
                    }
                    if (!oDsExcel.Tables[0].Columns.Contains("B_DUR"))
                    {
                        oDsExcel.Tables[0].Columns.Add("B_DUR", typeof(int));
                    }
                    if (!oDsExcel.Tables[0].Columns.Contains("C_WTFACT"))
                    {
                        oDsExcel.Tables[0].Columns.Add("C_WTFACT", typeof(int));
                    }

                    oDsExcel.AcceptChanges();
                }
                else
                {
                    if (oImportFileType == ImportFileTypes.MsProject)
                    {
                        throw new Exception("There is no datas in the selected project file." + "\n" + " Please select another project file.");

                    }
                }
                // Also reached when the Excel dialog is cancelled; only an exception skips it.
                this.wizardControl.Show();
            }
            catch (Exception e1)
            {
                // Restores the cursor set during the Excel read before showing the error; the log
                // call is wrapped so a logging failure cannot escape the handler.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                MessageBox.Show(e1.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(e1.ToString(), e1.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch { }
            }
            finally
            {
                // Runs on each exit path, including the early returns, so the button is re-enabled
                // and the status text cleared after a failure as well.
                this.oWbsExport.iColDeleted = 0;
                this.lblStatusTemp.Text = "";
                this.btnBrowseFile4.Enabled = true;
                ssError = null;
                oDsGenealogy = null;
                sFilePath = null;
                oExcel = null;
                if (fs != null)
                {
                    fs.Close(); // close stream like excel file to delete. 
                    fs = null;
                }
            }

        }


        /// <summary>
        /// Asks for an .mpp file and loads its tasks into the form field oDsMsProjectTask through
        /// AppLink.cConverter. Returns 1 on success, 0 when the dialog is cancelled, and -1 on
        /// failure with the exception message in sErr, after logging it.
        /// </summary>
        private int SelectProjectFile(ref string sFile, ref string sErr)
        {
            int iRet = 0;
            FileStream fs = null;
            try
            {
                OpenFileDialog IOpen = new System.Windows.Forms.OpenFileDialog();
                IOpen.Filter = "Microsoft Project File (*.mpp)|*.mpp";
                // RestoreDirectory puts the working directory back to its previous value once the
                // dialog closes.
                IOpen.RestoreDirectory = true;
                if (IOpen.ShowDialog(this) != System.Windows.Forms.DialogResult.Cancel)
                {
                    // The trimmed path is shown before conversion, so it stays in the box even
                    // when the conversion fails.
                    txtFilePath4.Text = IOpen.FileName.Trim();

                    cConverter oMSP = new AppLink.cConverter();
                    // Any result other than 1 is turned into an exception that carries sErr, so it
                    // is logged and reported through the same catch as other failures.
                    iRet = oMSP.Get_MsProjectDetails(txtFilePath4.Text, ref oDsMsProjectTask, ref sErr);
                    if (iRet != 1)
                        throw new Exception(sErr);
                    else
                        return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e2)
            {
                try
                {
                    oTools.ErrorLog(e2.ToString(), e2.Message, " ", this.Name, " Task Linking and Sequencing");
                }
                catch { }
                // The caller wraps sErr into its own exception message for the user.
                sErr = e2.Message;
                return -1;
            }
        }

        #region FillData For Ms Project

        /// <summary>
        /// Builds the WRENCH_EXCEL_TASK table in oDsWrenchVsExcel from the PROJECT_FILE rows of
        /// oDsExcel, one output row per project task, mapping or deriving each column in a switch.
        /// A non-null oDsWrenchVsExcel acts as a cache, and the method returns true at once, so
        /// callers clear it to force a rebuild. On failure it shows message M_159, logs the error,
        /// clears oDsWrenchVsExcel and returns false.
        /// </summary>
        private bool FillTaskListMsProject()
        {
            int iSLNo = 0;
            int iRetValue = 0;
            string sErr = "";
            string sCloseSpan = "";
            string sContentColour = "";
            DataRow oRow;
            DataTable oDtTasklist, oDtAttachment, oDtExcelTask;
            String sDateTime = string.Empty ;


            try
            {
                if (this.oDsWrenchVsExcel != null)
                    return true;
                oTools.Msg("Loading Data...");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                this.oDsWrenchVsExcel = new DataSet();
                // The second table stays empty and is named WRENCH_EXCEL_DOCS at the end.
                oDtTasklist = this.oDsWrenchVsExcel.Tables.Add();
                oDtAttachment = this.oDsWrenchVsExcel.Tables.Add();
                // The column list fixes both the output schema and the order in which the switch
                // fills each row. Columns without a case, such as Internal Start, Parent Task
                // Identifier or Predecessors, stay null.
                oDtTasklist.Columns.Add("Task Name", typeof(String)).Caption = "Task Name";
                oDtTasklist.Columns.Add("Forecasted Start", typeof(String)).Caption = "Forecasted Start";
                oDtTasklist.Columns.Add("Forecasted Finish", typeof(String)).Caption = "Forecasted Finish";
                oDtTasklist.Columns.Add("Percentage Completed", typeof(String)).Caption = "Percentage Completed";
                oDtTasklist.Columns.Add("Actual Start", typeof(String)).Caption = "Actual Start";
                oDtTasklist.Columns.Add("Actual Finish", typeof(String)).Caption = "Actual Finish";
                oDtTasklist.Columns.Add("Work Completed", typeof(String)).Caption = "Work Completed";
                oDtTasklist.Columns.Add("Contribution to Project", typeof(String)).Caption = "Contribution to Project";
                oDtTasklist.Columns.Add("Internal Start", typeof(String)).Caption = "Internal Start";
                oDtTasklist.Columns.Add("Internal Finish", typeof(String)).Caption = "Internal Finish";
                oDtTasklist.Columns.Add("Forecast Date", typeof(String)).Caption = "Forecast Date";
                oDtTasklist.Columns.Add("Meeting Date", typeof(String)).Caption = "Meeting Date";
                oDtTasklist.Columns.Add("Task Priority", typeof(String)).Caption = "Task Priority";
                oDtTasklist.Columns.Add("Milestone Task", typeof(String)).Caption = "Milestone Task";
                oDtTasklist.Columns.Add("Task Remarks", typeof(String)).Caption = "Task Remarks";
                oDtTasklist.Columns.Add("Approval Requirement Code", typeof(String)).Caption = "Approval Requirement Code";
                oDtTasklist.Columns.Add("Task Identifier", typeof(int)).Caption = "Task Identifier";
                oDtTasklist.Columns.Add("WBS Identifier", typeof(String)).Caption = "WBS Identifier";
                oDtTasklist.Columns.Add("Task Status", typeof(String)).Caption = "Task Status";
                oDtTasklist.Columns.Add("Task Level", typeof(String)).Caption = "Task Level";

                oDtTasklist.Columns.Add("Parent Task Identifier", typeof(String)).Caption = "Parent Task Identifier";
                oDtTasklist.Columns.Add("Predecessors", typeof(String)).Caption = "Predecessors";
                oDtTasklist.Columns.Add("Successors", typeof(String)).Caption = "Successors";
                oDtTasklist.Columns.Add("Resource Names", typeof(String)).Caption = "Resource Names";
                // Sl No must come before Sl_No: the counter is incremented while Sl No is filled,
                // and Sl_No then copies the same value.
                oDtTasklist.Columns.Add("Sl No", typeof(Int32)).Caption = "Sl No";
                oDtTasklist.Columns.Add("Sl_No", typeof(Int32)).Caption = "Sl_No";
                oDtTasklist.Columns.Add("Constraint Finish", typeof(String)).Caption = "Constraint Finish";
                oDtTasklist.Columns.Add("Constraint Start", typeof(String)).Caption = "Constraint Start";
                oDtTasklist.Columns.Add("Baseline Duration", typeof(String)).Caption = "Baseline Duration";
                oDtTasklist.Columns.Add("Customer Weightage Factor", typeof(String)).Caption = "Customer Weightage Factor";
                oDtTasklist.Columns.Add("Planned Start", typeof(String)).Caption = "Planned Start";
                oDtTasklist.Columns.Add("Planned Finish", typeof(String)).Caption = "Planned Finish";
                oDtTasklist.Columns.Add("Scheduled By", typeof(String)).Caption = "Scheduled By";
                oDtTasklist.Columns.Add("Completed By", typeof(String)).Caption = "Completed By";
                oDtTasklist.Columns.Add("Scheduled On", typeof(String)).Caption = "Scheduled On";
                // IS_SUMMARY keeps its source name but is captioned Summary.
                oDtTasklist.Columns.Add("IS_SUMMARY", typeof(String)).Caption = "Summary";
                oDtTasklist.Columns.Add("Completed On", typeof(String)).Caption = "Completed On";
                oDtTasklist.Columns.Add("PredecessorValue", typeof(String)).Caption = "PredecessorValue";
                // Needs a "PROJECT_FILE" table in oDsExcel. If it is missing, the exception is
                // shown as a message and the method returns false.
                oDtExcelTask = this.oDsExcel.Tables["PROJECT_FILE"];
                oDtExcelTask.AcceptChanges();
                // One timestamp from oTools.GetDate is used for the Scheduled On value of every
                // row.
                iRetValue = oTools.GetDate(ref sDateTime, ref sErr);
                foreach (DataRow excelTask in this.oDsExcel.Tables["PROJECT_FILE"].Rows)
                {
                    oRow = oDtTasklist.NewRow();
                    // Each column is filled inside its own try block. An exception there, such as
                    // Convert.ToInt32 on an empty or non-numeric value, leaves only that cell
                    // unset, and the loop moves on to the next column.
                    foreach (DataColumn oColumn in oDtTasklist.Columns)
                    {
                        try
                        {
                            switch (oColumn.ColumnName)
                            {

                                case "Task Name":
                                    oRow[oColumn.ColumnName] = excelTask["TASK_NAME"];
                                    break;
                                case "Forecasted Start":
                                    // Forecast dates are copied only for non-summary tasks, where
                                    // IS_SUMMARY converts to 0.
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                        oRow[oColumn.ColumnName] = excelTask["SCH_START_DATE"];
                                    break;
                                case "Forecasted Finish":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                        oRow[oColumn.ColumnName] = excelTask["SCH_FINISH_DATE"];
                                    break;
                                case "Sl No":
                                    // Increments the counter and stores the new value, so tasks
                                    // are numbered from 1: the first row gets 1, the second 2.
                                    oRow[oColumn.ColumnName] = iSLNo = iSLNo + 1;
                                    break;
                                case "Sl_No":
                                    // Takes the value just set for Sl No; this column becomes the
                                    // primary key at the end.
                                    oRow[oColumn.ColumnName] = iSLNo;
                                    break;
                                // Percent complete, with any % sign removed, maps to a status
                                // code. 0 gives 0, 1 to 99 gives ToolsUtilities.iOne, 100 gives 4,
                                // and other numbers leave the cell empty. For example, 45% becomes
                                // 45 and yields ToolsUtilities.iOne.
                                case "Task Status":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                    {
                                        if (excelTask["PERCENT_COMPLETED"] != null)
                                        {
                                            string ssPercentage = excelTask["PERCENT_COMPLETED"].ToString();
                                            ssPercentage = ssPercentage.Replace("%", "").ToString();
                                            if (Convert.ToInt32(ssPercentage) == 0)
                                                oRow[oColumn.ColumnName] = 0; // Not Started
                                            else if (Convert.ToInt32(ssPercentage) > 0 && Convert.ToInt32(ssPercentage) < 100)
                                                oRow[oColumn.ColumnName] = ToolsUtilities.iOne; // In Progress
                                            else if (Convert.ToInt32(ssPercentage) == 100)
                                                oRow[oColumn.ColumnName] = 4;// Completed
                                        }
                                    }
                                    break;
                                case "Customer Weightage Factor":
                                    // Every imported task gets a weightage of 1.
                                    oRow[oColumn.ColumnName] = "1";
                                    break;
                                case "Percentage Completed":
                                    oRow[oColumn.ColumnName] = excelTask["PERCENT_COMPLETED"];

                                    break;
                                // The logged-in user is recorded as scheduler once a non-summary
                                // task shows any progress; the Completed By case below records the
                                // user only at exactly 100.
                                case "Scheduled By":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                    {
                                        if (excelTask["PERCENT_COMPLETED"] != null)
                                        {
                                            string ssPercentage = excelTask["PERCENT_COMPLETED"].ToString();
                                            ssPercentage = ssPercentage.Replace("%", "").ToString();
                                            if (Convert.ToInt32(ssPercentage) > 0)
                                                oRow[oColumn.ColumnName] = oTools.LoginName;
                                        }
                                    }
                                    break;

                                case "Completed By":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                    {
                                        if (excelTask["PERCENT_COMPLETED"] != null)
                                        {
                                            string ssPercentage = excelTask["PERCENT_COMPLETED"].ToString();
                                            ssPercentage = ssPercentage.Replace("%", "").ToString();
                                            if (Convert.ToInt32(ssPercentage) == 100)
                                                oRow[oColumn.ColumnName] = oTools.LoginName;
                                        }
                                    }
                                    break;
                                // Actual start is set only for non-summary tasks with progress
                                // above 0. A date not later than 1 January 1900 is stored as
                                // DBNull, and a date that cannot be parsed throws and leaves the
                                // cell empty.
                                case "Actual Start":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                    {
                                        if (excelTask["PERCENT_COMPLETED"] != null)
                                        {
                                            string ssPercentage = excelTask["PERCENT_COMPLETED"].ToString();
                                            ssPercentage = ssPercentage.Replace("%", "").ToString();
                                            if (ssPercentage != string.Empty)
                                            {
                                                if (Convert.ToInt32(ssPercentage) > 0)
                                                {
                                                    if (Convert.ToDateTime(excelTask["ACT_START_DATE"].ToString()) > Convert.ToDateTime("01/01/1900"))
                                                        oRow[oColumn.ColumnName] = excelTask["ACT_START_DATE"];
                                                    else
                                                        oRow[oColumn.ColumnName] = DBNull.Value;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "Task Identifier":
                                    // An empty TASK_ID leaves the identifier null; a value equal
                                    // to ToolsUtilities.sZero is replaced by
                                    // ToolsUtilities.sMinusOne. The value is converted to the
                                    // column's int type on assignment.
                                    if (excelTask["TASK_ID"].ToString() != string.Empty)
                                    {
                                        if (excelTask["TASK_ID"].ToString() == ToolsUtilities.sZero)
                                        {
                                            oRow[oColumn.ColumnName] = ToolsUtilities.sMinusOne;
                                        }
                                        else
                                        {
                                            oRow[oColumn.ColumnName] = excelTask["TASK_ID"];
                                        }
                                    }
                                    break;
                                case "WBS Identifier":
                                    // Every row gets the same WbsId.
                                    oRow[oColumn.ColumnName] = WbsId.ToString();
                                    break;
                                // Uses the shared timestamp, and only for non-summary tasks with
                                // progress above 0.
                                case "Scheduled On":
                                    if (Convert.ToInt32(excelTask["IS_SUMMARY"]) == 0)
                                    {
                                        if (excelTask["PERCENT_COMPLETED"] != null)
                                        {
                                            string ssPercentage = excelTask["PERCENT_COMPLETED"].ToString();
                                            ssPercentage = ssPercentage.Replace("%", "").ToString();
                                            if (Convert.ToInt32(ssPercentage) > 0)
                                                oRow[oColumn.ColumnName] = sDateTime;
                                        }
                                    }
                                    break;

                                case "IS_SUMMARY":
                                        // The summary flag is copied as text; an empty value
                                        // leaves the cell null.
                                        if (excelTask["IS_SUMMARY"].ToString() != string.Empty)
                                        {
                                            oRow[oColumn.ColumnName] = excelTask["IS_SUMMARY"].ToString();
                                        }
                                        break;
                                case "Contribution to Project":
                                        // Contribution to Project receives the task's DURATION
                                        // text.
                                        if (excelTask["DURATION"].ToString() != string.Empty)
                                        {
                                            oRow[oColumn.ColumnName] = excelTask["DURATION"].ToString();
                                        }
                                        break;
                                case "Milestone Task":
                                        if (excelTask["IS_MILESTONE"].ToString() != string.Empty)
                                        {
                                            oRow[oColumn.ColumnName] = excelTask["IS_MILESTONE"].ToString();
                                        }
                                        break;
                                // Unlike Actual Start, Actual Finish does not depend on the
                                // summary flag or the percentage; only the 1900 cut-off applies.
                                case "Actual Finish":
                                        if (excelTask["ACT_FINISH_DATE"].ToString() != string.Empty)
                                        {
                                            if (Convert.ToDateTime(excelTask["ACT_FINISH_DATE"].ToString()) > Convert.ToDateTime("01/01/1900"))
                                                oRow[oColumn.ColumnName] = excelTask["ACT_FINISH_DATE"];
                                            else
                                                oRow[oColumn.ColumnName] = DBNull.Value;
                                        }
                                        break;

                                case "Resource Names":
                                        oRow[oColumn.ColumnName] = excelTask["RES_NAME"];
                                        break;

                                // PredecessorValue receives the raw PREDECESSORS text.
                                case "PredecessorValue":
                                        oRow[oColumn.ColumnName] = excelTask["PREDECESSORS"];
                                        break;

                                case "PREDECESSORS":
                                        oRow[oColumn.ColumnName] = excelTask["PREDECESSORS"];
                                        break;

                            }



                        }
                        catch
                        {
                        }
                    }
                    // The row is added even when some of its cells could not be filled.
                    oDtTasklist.Rows.Add(oRow);

                }

                // The tables are named only after filling, and the primary-key line below looks
                // the task table up by this name.
                oDtTasklist.TableName = "WRENCH_EXCEL_TASK";
                oDtAttachment.TableName = "WRENCH_EXCEL_DOCS";
                // The column lookup for SL_NO ignores case and matches the Sl_No column, because
                // Sl No has a space. Setting the key requires unique, non-null values, which the
                // counter provides.
                this.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].PrimaryKey = new DataColumn[]{ oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["SL_NO"]};
                oDsWrenchVsExcel.AcceptChanges();
            }
            catch (Exception e1)
            {
                // The error text joins message M_159 with the exception's own message.
                System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_159"), 2100038, true) + "\n\n" + e1.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(e1.ToString(), e1.Message, " ", this.Name," Task Linking and Sequencing");
                }
                catch { }
                // Clearing the partly built set makes the next call rebuild it instead of
                // returning a cached result.
                this.oDsWrenchVsExcel = null;
                oTools.Msg();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return false;
            }
            finally
            {
                iRetValue = 0;
                sErr = "";
                sCloseSpan = "";
                sContentColour = "";
                oRow = null;
                oDtTasklist = null;
                oDtAttachment = null;
                oDtExcelTask = null;
                sDateTime = null;
            }

            // Reached only on success, where the loading message and wait cursor set at the start
            // are cleared.
            oTools.Msg();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            // This is reached only after success, so the method returns true.
            return true;
        }

        #endregion

    }
}
