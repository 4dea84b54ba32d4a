/*
 * Prepares wizard data for spreadsheet output and writes it, either through the shared
 * ExcelInterface helper or directly with OLE DB SQL. RemoveCols and WriteToExcelAndUpdate strip
 * internal columns from copies of the data, rename error and warning columns, and map columns to
 * user field names before a file is written. SaveScriptToExcel and AddRowToExcelFromTable share
 * the form-level connection and command: the first opens the workbook and builds a single Sheet1
 * header from both the task and document tables, and the second inserts one row per call.
 * ExportToExcel builds oDtExportData from form state and then hands it to ImportWBS. Most methods
 * report failure through a 1/-1 or bool result plus a message instead of throwing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Data.OleDb;
using Shared;
using AppLink;
using Utilities;



namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Removes the unwanted columns
        /// </summary>
        private int RemoveCols(ref DataTable oDtTasks, ref DataTable oDtDocs, ref string sErr)
        {

            // Starts at 0, but every path overwrites it: 1 once both tables are processed, or -1
            // if any removal or rename throws, with the message returned in sErr.
            int functionReturnValue = 0;

            try
            {
                // A null table, or one with no columns, is skipped without error, so two null
                // tables still give a result of 1.
                if (oDtTasks != null && oDtTasks.Columns.Count > 0)
                {

                    //In values to remove
                    //GENO_KEY, TASK_CHAR_GROUP_ID, WF_TEAM_ID, STRUCTURE_ID, TASK_STATUS_INTERNAL, DOC_GENO_KEY, AREACODE_ID, 
                    //PART_GENO_KEY, RULE_SET_ID, PARENT_TASK_SLNO, IS_LATEST\W, TASK_STATUS_ENUM
                    if (oDtTasks.Columns.Contains("GENO_KEY")) oDtTasks.Columns.Remove("GENO_KEY");
                    // Each removal is guarded by Contains because DataColumnCollection.Remove
                    // throws for an absent name; tables that lack some of these columns pass
                    // through with the rest removed.
                    if (oDtTasks.Columns.Contains("TASK_CHAR_GROUP_ID")) oDtTasks.Columns.Remove("TASK_CHAR_GROUP_ID");
                    if (oDtTasks.Columns.Contains("WF_TEAM_ID")) oDtTasks.Columns.Remove("WF_TEAM_ID");
                    if (oDtTasks.Columns.Contains("STRUCTURE_ID")) oDtTasks.Columns.Remove("STRUCTURE_ID");
                    if (oDtTasks.Columns.Contains("TASK_STATUS_INTERNAL")) oDtTasks.Columns.Remove("TASK_STATUS_INTERNAL");
                    if (oDtTasks.Columns.Contains("DOC_GENO_KEY")) oDtTasks.Columns.Remove("DOC_GENO_KEY");
                    if (oDtTasks.Columns.Contains("AREACODE_ID")) oDtTasks.Columns.Remove("AREACODE_ID");
                    if (oDtTasks.Columns.Contains("PART_GENO_KEY")) oDtTasks.Columns.Remove("PART_GENO_KEY");
                    if (oDtTasks.Columns.Contains("RULE_SET_ID")) oDtTasks.Columns.Remove("RULE_SET_ID");
                    if (oDtTasks.Columns.Contains("PARENT_TASK_SLNO")) oDtTasks.Columns.Remove("PARENT_TASK_SLNO");
                    // The C# literal "IS_LATEST\\W" names a column containing a single backslash,
                    // IS_LATEST\W.
                    if (oDtTasks.Columns.Contains("IS_LATEST\\W")) oDtTasks.Columns.Remove("IS_LATEST\\W");
                    if (oDtTasks.Columns.Contains("TASK_STATUS_ENUM")) oDtTasks.Columns.Remove("TASK_STATUS_ENUM");
                    if (oDtTasks.Columns.Contains("UOM"))
                    {
                        oDtTasks.Columns.Remove("UOM");
                    }
                    if (oDtTasks.Columns.Contains("PROGRESS_VALUE_TYPE"))
                    {
                        oDtTasks.Columns.Remove("PROGRESS_VALUE_TYPE");
                    }
                    if (oDtTasks.Columns.Contains("CONTRIBUTION_TOWARDS"))
                    {
                        oDtTasks.Columns.Remove("CONTRIBUTION_TOWARDS");
                    }

                    if (oDtTasks.Columns.Contains("IS_ERROR"))
                    {
                        // Setting both Caption and ColumnName gives the same readable label to
                        // code that reads either property.
                        oDtTasks.Columns["IS_ERROR"].Caption = "TASK ERRORS";
                        // If the table already has a column called "TASK ERRORS", the rename
                        // throws a DuplicateNameException, which the catch turns into -1.
                        oDtTasks.Columns["IS_ERROR"].ColumnName = "TASK ERRORS";
                    }

                    if (oDtTasks.Columns.Contains("IS_WARNING"))
                    {
                        oDtTasks.Columns["IS_WARNING"].Caption = "TASK WARNINGS";
                        oDtTasks.Columns["IS_WARNING"].ColumnName = "TASK WARNINGS";
                    }

                    // Commits pending row changes so that rows report Unchanged; the column
                    // removals and renames above take effect at once either way.
                    oDtTasks.AcceptChanges();


                }

                if (oDtDocs != null && oDtDocs.Columns.Count > 0)
                {

                    //In values to remove
                    //SHT_SIZE, LINK_TYPE, OBJECT_TYPE, DOC_REV_NO\W, FILE_COMPOSITION, DOC_GENO_KEY, NO, DOCUMENT_STATUS_INTERNAL
                    if (oDtDocs.Columns.Contains("SHT_SIZE")) oDtDocs.Columns.Remove("SHT_SIZE");
                    if (oDtDocs.Columns.Contains("LINK_TYPE")) oDtDocs.Columns.Remove("LINK_TYPE");
                    if (oDtDocs.Columns.Contains("OBJECT_TYPE")) oDtDocs.Columns.Remove("OBJECT_TYPE");
                    if (oDtDocs.Columns.Contains("DOC_REV_NO\\W")) oDtDocs.Columns.Remove("DOC_REV_NO\\W");
                    if (oDtDocs.Columns.Contains("FILE_COMPOSITION")) oDtDocs.Columns.Remove("FILE_COMPOSITION");
                    if (oDtDocs.Columns.Contains("DOC_GENO_KEY")) oDtDocs.Columns.Remove("DOC_GENO_KEY");
                    if (oDtDocs.Columns.Contains("NO")) oDtDocs.Columns.Remove("NO");
                    if (oDtDocs.Columns.Contains("DOCUMENT_STATUS_INTERNAL")) oDtDocs.Columns.Remove("DOCUMENT_STATUS_INTERNAL");


                    if (oDtDocs.Columns.Contains("IS_ERROR"))
                    {
                        // The document labels differ from the task labels, so a task table and a
                        // document table keep distinct headers for these two columns.
                        oDtDocs.Columns["IS_ERROR"].Caption = "DOCUMENT ERRORS";
                        oDtDocs.Columns["IS_ERROR"].ColumnName = "DOCUMENT ERRORS";
                    }

                    if (oDtDocs.Columns.Contains("IS_WARNING"))
                    {
                        oDtDocs.Columns["IS_WARNING"].Caption = "DOCUMENT WARNINGS";
                        oDtDocs.Columns["IS_WARNING"].ColumnName = "DOCUMENT WARNINGS";
                    }


                    oDtDocs.AcceptChanges();

                }

                // Reached only when nothing above threw.
                functionReturnValue = 1;

            }
            catch (Exception exp)
            {
                // sErr is written only on failure; on success it keeps whatever the caller passed
                // in.
                sErr = exp.Message;
                functionReturnValue = -1;
            }

            return functionReturnValue;


        }

        /// <summary>
        /// WriteToExcelAndUpdate() -> Function to write to excelAndUpdate the WBS
        /// </summary>
        /// <returns>1/-1</returns>
        /// <remarks></remarks>
         int WriteToExcelAndUpdate(ref string sError)
        {

            // Defaults to -1 and becomes 1 only after the file has been written and opened without
            // a reported error.
            int functionReturnValue = -1;

            string sFileName = string.Empty;
            string sFileToWrite = string.Empty;
            System.Data.DataTable oDtToExcel = new System.Data.DataTable();
            DataSet oDsSettings = new DataSet();
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            WBSTools oWBSTools = new WBSTools(ref oTools);
            AppLink.ExcelInterface oMSExcel = new AppLink.ExcelInterface(ref oTools);
            try
            {
                // The wait cursor is put back in the finally block on every path.
                Cursor.Current = Cursors.WaitCursor;

                // Only the first table of oDsUpdateErrors is exported. A missing dataset, a
                // dataset with no tables, or zero rows falls to the else branch, which throws so
                // the caller receives -1 and a "no data" message.
                if (oDsUpdateErrors != null && oDsUpdateErrors.Tables.Count > 0 && oDsUpdateErrors.Tables[0].Rows.Count > 0)
                {
                    //Move needed columns to the starting
                    if (oDsUpdateErrors.Tables[0].Columns.Contains("EWI"))
                    {
                        // Moving EWI to position 0 shifts the other columns right, so the WARNING
                        // move below is applied to the shifted order.
                        oDsUpdateErrors.Tables[0].Columns["EWI"].SetOrdinal(0);
                        // Only the display label changes; the column is still named EWI.
                        oDsUpdateErrors.Tables[0].Columns["EWI"].Caption = "Errors";
                    }
                    
                    // Worked order: columns [A, WARNING, EWI] become [EWI, A, WARNING] after the
                    // EWI move, then [EWI, WARNING, A] after this move.
                    if (oDsUpdateErrors.Tables[0].Columns.Contains("WARNING")) oDsUpdateErrors.Tables[0].Columns["WARNING"].SetOrdinal(1);
                    
                    // Clearing the filter makes ToTable copy every row, not just those visible
                    // under an earlier filter.
                    oDsUpdateErrors.Tables[0].DefaultView.RowFilter = "";
                    
                    // The removals and renames below act on this new table; the source table keeps
                    // only the reordering and the EWI caption applied above.
                    oDtToExcel = oDsUpdateErrors.Tables[0].DefaultView.ToTable().Copy();

                    // With no constraints and no primary key on the copy, no removal below can be
                    // refused because the column belongs to a constraint.
                    oDtToExcel.Constraints.Clear();

                    oDtToExcel.PrimaryKey = null;
                    
                    // Remove the unwanted columns
                    if (oDtToExcel.Columns.Contains("TYPE1")) oDtToExcel.Columns.Remove("TYPE1");
                    // Same guarded-removal pattern as RemoveCols. The list is fixed by name, so
                    // any internal column not listed here stays in the sheet.
                    if (oDtToExcel.Columns.Contains("TYPE2")) oDtToExcel.Columns.Remove("TYPE2");
                    if (oDtToExcel.Columns.Contains("TYPE3")) oDtToExcel.Columns.Remove("TYPE3");
                    if (oDtToExcel.Columns.Contains("TYPE4")) oDtToExcel.Columns.Remove("TYPE4");
                    if (oDtToExcel.Columns.Contains("TYPE5")) oDtToExcel.Columns.Remove("TYPE5");
                    if (oDtToExcel.Columns.Contains("TYPE6")) oDtToExcel.Columns.Remove("TYPE6");
                    if (oDtToExcel.Columns.Contains("TYPE7")) oDtToExcel.Columns.Remove("TYPE7");
                    if (oDtToExcel.Columns.Contains("TYPE8")) oDtToExcel.Columns.Remove("TYPE8");
                    if (oDtToExcel.Columns.Contains("TYPE31")) oDtToExcel.Columns.Remove("TYPE31");
                    if (oDtToExcel.Columns.Contains("TYPE61")) oDtToExcel.Columns.Remove("TYPE61");
                    if (oDtToExcel.Columns.Contains("INTRSDATE")) oDtToExcel.Columns.Remove("INTRSDATE");
                    if (oDtToExcel.Columns.Contains("INTRFDATE")) oDtToExcel.Columns.Remove("INTRFDATE");
                    if (oDtToExcel.Columns.Contains("B_DUR")) oDtToExcel.Columns.Remove("B_DUR");
                    if (oDtToExcel.Columns.Contains("C_WTFACT")) oDtToExcel.Columns.Remove("C_WTFACT");
                    if (oDtToExcel.Columns.Contains("TO_DROP")) oDtToExcel.Columns.Remove("TO_DROP");
                    if (oDtToExcel.Columns.Contains("DOC_GENO_KEY")) oDtToExcel.Columns.Remove("DOC_GENO_KEY");
                    if (oDtToExcel.Columns.Contains("WF_TEAM_ID")) oDtToExcel.Columns.Remove("WF_TEAM_ID");
                    if (oDtToExcel.Columns.Contains("STATUS_UPDATE_METHOD")) oDtToExcel.Columns.Remove("STATUS_UPDATE_METHOD");
                    if (oDtToExcel.Columns.Contains("AREACODE_ID")) oDtToExcel.Columns.Remove("AREACODE_ID");
                    if (oDtToExcel.Columns.Contains("PGS")) oDtToExcel.Columns.Remove("PGS");
                    if (oDtToExcel.Columns.Contains("LOGIN_ID")) oDtToExcel.Columns.Remove("LOGIN_ID");
                    if (oDtToExcel.Columns.Contains("STRUCTURE_ID")) oDtToExcel.Columns.Remove("STRUCTURE_ID");
                    if (oDtToExcel.Columns.Contains("ORDER_ID")) oDtToExcel.Columns.Remove("ORDER_ID");
                    if (oDtToExcel.Columns.Contains("LAST_EDITED_BY")) oDtToExcel.Columns.Remove("LAST_EDITED_BY");
                    if (oDtToExcel.Columns.Contains("LAST_EDITED_ON")) oDtToExcel.Columns.Remove("LAST_EDITED_ON");
                    if (oDtToExcel.Columns.Contains("SET_BUD_AS_WEIGHTAGE")) oDtToExcel.Columns.Remove("SET_BUD_AS_WEIGHTAGE");
                    if (oDtToExcel.Columns.Contains("IS_ERROR3")) oDtToExcel.Columns.Remove("IS_ERROR3");
                    if (oDtToExcel.Columns.Contains("IS_ERROR2")) oDtToExcel.Columns.Remove("IS_ERROR2");
                    if (oDtToExcel.Columns.Contains("IS_ERROR1")) oDtToExcel.Columns.Remove("IS_ERROR1");
                    if (oDtToExcel.Columns.Contains("PROJECT_ID")) oDtToExcel.Columns.Remove("PROJECT_ID");
                    if (oDtToExcel.Columns.Contains("UOM")) oDtToExcel.Columns.Remove("UOM");
                    if (oDtToExcel.Columns.Contains("CONTRIBUTION_TOWARDS")) oDtToExcel.Columns.Remove("CONTRIBUTION_TOWARDS");
                    if (oDtToExcel.Columns.Contains("PROGRESS_VALUE_TYPE")) oDtToExcel.Columns.Remove("PROGRESS_VALUE_TYPE");
                    if (oDtToExcel.Columns.Contains("TASK_REVNO")) oDtToExcel.Columns.Remove("TASK_REVNO");
                    if (oDtToExcel.Columns.Contains("BETA_DISTRIBUTION_TYPE")) oDtToExcel.Columns.Remove("BETA_DISTRIBUTION_TYPE");
                    if (oDtToExcel.Columns.Contains("BETA_INTERVAL")) oDtToExcel.Columns.Remove("BETA_INTERVAL");


                    if (oDtToExcel.Columns.Contains("CUST_WTFACT")) oDtToExcel.Columns.Remove("CUST_WTFACT");
                    oDtToExcel.AcceptChanges();

                    // Loads master details for iOrderId into the form-level oDsMasters, which the
                    // writer receives below; any result other than 1 throws the message returned
                    // in sError.
                    if (oWBSTools.GetWBSMasterDetails(iOrderId, ref oDsMasters, false, ref sError, 0) != 1)
                        throw new Exception(sError);

                    // Fills oDsSettings; its third table is the custom-property list that is
                    // marked below.
                    if (GetTaskCustomProperty(ref oDsSettings, false, ref sError) != 1)
                        throw new Exception(sError);

                    // Tables.Count > 2 ensures Tables[2] exists before it is indexed.
                    if (oDsSettings != null && oDsSettings.Tables.Count > 2 && oDsSettings.Tables[2].Rows.Count > 0)
                    {
                        for (int iCnt = 0; iCnt <= oDsSettings.Tables[2].Rows.Count - 1; iCnt++)
                        {
                            // A DBNull value is not null, but its ToString() is empty, so the
                            // length check also skips it along with blank names.
                            if (oDsSettings.Tables[2].Rows[iCnt]["CHAR_NAME"] != null && oDsSettings.Tables[2].Rows[iCnt]["CHAR_NAME"].ToString().Trim().Length > 0)
                            {
                                // A property counts as selected when the export table has a column
                                // named by the trimmed name in parentheses; for example, CHAR_NAME
                                // " Colour " matches column "(Colour)". Unmatched rows keep their
                                // existing IS_SELECTED value.
                                if (oDtToExcel.Columns.Contains("(" + oDsSettings.Tables[2].Rows[iCnt]["CHAR_NAME"].ToString().Trim() + ")"))
                                {
                                    oDsSettings.Tables[2].Rows[iCnt]["IS_SELECTED"] = 1;
                                }
                            }
                        }

                        oDsSettings.AcceptChanges();
                    }


                    //Assign the user column names
                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0)
                    {
                        // Each row of oDsWrenchFields.Tables[0] maps an ORGINAL column name to a
                        // user-facing FIELD name.
                        for (int iCnt = 0; iCnt <= oDsWrenchFields.Tables[0].Rows.Count - 1; iCnt++)
                        {
                            if (oDtToExcel != null && oDtToExcel.Columns.Count > 0)
                            {
                                // Predecessor, resource and successor columns keep their original
                                // names.
                                if (oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString() == "PREDECESSORS" || oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString() == "RESOURCES" || oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString() == "SUCCESSORS")
                                    continue;
                                // A column is renamed only if the original name exists and the
                                // FIELD name is not already taken. When the name is taken the
                                // column keeps its original name, which avoids a
                                // DuplicateNameException.
                                if (oDtToExcel.Columns.Contains(oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString()))
                                {
                                    if (!oDtToExcel.Columns.Contains(oDsWrenchFields.Tables[0].Rows[iCnt]["FIELD"].ToString()))
                                    {
                                        oDtToExcel.Columns[oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString()].Caption = oDsWrenchFields.Tables[0].Rows[iCnt]["FIELD"].ToString();
                                        oDtToExcel.Columns[oDsWrenchFields.Tables[0].Rows[iCnt]["ORGINAL"].ToString()].ColumnName = oDsWrenchFields.Tables[0].Rows[iCnt]["FIELD"].ToString();
                                    }
                                }
                            }
                        }
                    }
                    // The table name is replaced on the next line, so the dialog always offers
                    // "WBS Errors.xlsx" as the default file name.
                    sFileToWrite = oDtToExcel.TableName.ToString();
                    sFileToWrite = "WBS Errors.xlsx";

                    System.Windows.Forms.SaveFileDialog sfile = new System.Windows.Forms.SaveFileDialog();

                    // RestoreDirectory puts the process's current directory back after the dialog
                    // closes.
                    sfile.RestoreDirectory = true;

                    sfile.Filter = "Excel files (*.xlsx)|*.xlsx";

                    sfile.FileName = sFileToWrite;

                    // Cancel is turned into an exception, so the caller receives -1 and "Operation
                    // was cancelled." in sError.
                    if (sfile.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                        throw new Exception("Operation was cancelled.");

                    sFileName = sfile.FileName.ToString();

                    // The flag is set just before the write and cleared in finally, so it is reset
                    // even when the write throws.
                    oMSExcel.bFromWBSExport = true;
                    // Receives the cleaned table, the settings with IS_SELECTED marks, and the
                    // master details loaded above.
                    if (oMSExcel.WriteToExcelBasedonTextFile(sFileName, oDtToExcel, oDsSettings, null, oDsMasters, null, false, ref sError) != 1)
                        throw new Exception(sError);

                    // OpenFile reports problems through sError rather than a return value, so a
                    // non-blank sError afterwards is treated as a failure.
                    oDocTools.OpenFile(sFileName, ref sError);

                    if (sError.Trim().Length > 0)
                        throw new Exception(sError);
                }
                else {
                    throw new Exception("There is no data to write in the excel.");
                }

                functionReturnValue = 1;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                functionReturnValue = -1;

            }
            finally
            {
                // Runs on success, on failure and on cancel.
                oMSExcel.bFromWBSExport = false;
                oDocTools = null;
                oWBSTools = null;
                oDsSettings = null;
                oDtToExcel = null;
                sFileName = null;
                sFileToWrite = null;
                oMSExcel = null;
                Cursor.Current = Cursors.Default;

            }
            return functionReturnValue;
        }

        /// <summary>
        /// Saves the script to excel.
        /// </summary>
        /// <param name="vsExcelFileName"></param>
        /// <returns></returns>
        private bool SaveScriptToExcel(string vsExcelFileName)
        {

            // Starts true; a failed row insert or any exception sets it to false. It is returned
            // after the connection is closed.
            bool bRes = true;
            int iCtr;
            int iCtrMax = 0;
            string sSql;
            string sCaption = string.Empty;
            DataRow oDrError = null;
            DataTable oDtWrench;
            DelegateCanSkipColumn oCanSkipColumn;
            System.Collections.ArrayList oColumnList = new System.Collections.ArrayList();
            System.Collections.ArrayList oDuplicateList = new System.Collections.ArrayList();
            string sResult = string.Empty;

            try
            {

                // Both tables are needed. This early return happens before any connection is
                // created, so the close and status reset at the end of the method do not run.
                if (oDsWrenchVsExcel == null || oDsWrenchVsExcel.Tables.Count < 2)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2150"),2100056, true), oTools.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                    return false;
                }

                //open connection
                try
                {
                    // The provider is chosen from the registry: if the ClassesRoot key for ACE
                    // exists the ACE provider is used, otherwise Jet 4.0. Both use the Excel 8.0
                    // extended property, and the connection is kept in the form field.
                    RegistryKey oRK = Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0");

                    //Let's see if we have ACE
                    if (oRK != null)
                    {
                        //Yes, we have ACE
                        oOledbExcelConnection = new System.Data.OleDb.OleDbConnection("provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + vsExcelFileName + ";Extended Properties=Excel 8.0");
                    }
                    else
                    {
                        //no ACE, lets see if we have the MDAC driver
                        oRK = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\JET\\4.0\\Engines\\Excel");
                        // If neither provider key is found the Jet provider is still tried, as
                        // when reading the registry throws.
                        if (oRK != null)
                        {
                            //We Have MDAC
                            oOledbExcelConnection = new System.Data.OleDb.OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + vsExcelFileName + ";Extended Properties=Excel 8.0");
                        }
                        else
                        {
                            oOledbExcelConnection = new System.Data.OleDb.OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + vsExcelFileName + ";Extended Properties=Excel 8.0");
                        }
                    }
                }
                catch (Exception)
                {
                    //No Ace?
                    oOledbExcelConnection = new System.Data.OleDb.OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + vsExcelFileName + ";Extended Properties=Excel 8.0");
                }


                // If Open throws, the outer catch shows the message and the close attempt at the
                // end still runs.
                oOledbExcelConnection.Open();
                // The command is a form field so that AddRowToExcelFromTable can reuse it on the
                // same open connection; it must exist before any row is inserted.
                oOledbExcelCommand = new System.Data.OleDb.OleDbCommand();
                oOledbExcelCommand.Connection = oOledbExcelConnection;

                //defining schema 
                try
                {
                    // Probe statement. If it throws, the user is asked whether to continue; the
                    // second button is the default, and answering No aborts through the outer
                    // catch.
                    oOledbExcelCommand.CommandText = "CREATE TABLE [Sheet1$] (TEST_FIELD TEXT(1))";
                    oOledbExcelCommand.ExecuteNonQuery();
                }
                catch
                {
                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4216"),2100057, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        throw new Exception(oTools.GetMessage("Saving to excel aborted by user...!",2100058,true));
                    }

                }

                // Progress text is shown while the sheet is built; oTools.Msg is called again with
                // no text near the end.
                oTools.Msg("Saving to Excel file...");
                Cursor.Current = Cursors.WaitCursor;

                //drop if exist from the previous version
                oOledbExcelCommand.CommandText = "DROP TABLE [Sheet1$]";
                // Drops Sheet1, whether it is the probe table or an earlier sheet, so the CREATE
                // below defines the columns from scratch.
                oOledbExcelCommand.ExecuteNonQuery();

                //create a new table
                sSql = "CREATE TABLE [Sheet1$] (";

                // The loop runs twice: pass 1 reads the task table and pass 2 the document table.
                // All columns go into one header row, tasks first.
                iCtr = 1;

                while (!(iCtr > 2))
                {
                    try
                    {
                        // If a table name is missing, oDtWrench is null and the foreach throws;
                        // the empty catch absorbs this, so that table adds no columns.
                        oDtWrench = iCtr == 1 ? oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"] : oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"];
                        // oDrError is still null here, so CanSkipDocumentField only decides
                        // whether to skip and does not clear SHT_SIZE values.
                        oCanSkipColumn = iCtr == 1 ? new DelegateCanSkipColumn(CanSkipTaskField) : new DelegateCanSkipColumn(CanSkipDocumentField);

                        foreach (System.Data.DataColumn oDc in oDtWrench.Columns)
                        {
                            if (oCanSkipColumn(oDc, ref oDrError))
                                continue;
                            // The document table's IS_ERROR column gets no header column.
                            if ((oDc.ColumnName == "IS_ERROR" && iCtr == 2))
                                continue;
                            if (oDc.ColumnName == "DOC_GENO_KEY" || oDc.ColumnName == "LINK_TYPE" || oDc.ColumnName == "OBJECT_TYPE")
                                continue;

                            // A caption already used by an earlier column gets a longer header,
                            // Caption\COLUMNNAME\TSK or \DOC. For example, caption "Title" from
                            // document column TITLE gives "[Title\TITLE\DOC] MEMO,", which is 23
                            // characters. That is within 65, so it is used; above 65 the column
                            // name is dropped and the header becomes [Title\DOC].
                            if (oColumnList.Contains(oDc.Caption))
                            {
                                sResult = "[" + oDc.Caption + (oDc.ColumnName == "IS_ERROR" ? "" : @"\" + oDc.ColumnName + (iCtr == 1 ? @"\TSK" : @"\DOC")) + "] MEMO,";

                                if (sResult.Length > 65)
                                {
                                    sSql += "[" + oDc.Caption + (iCtr == 1 ? @"\TSK" : @"\DOC") + "] MEMO,";
                                }
                                else
                                {
                                    sSql += sResult;
                                }

                                // Raising Capacity by one only pre-sizes the list; Add would grow
                                // it anyway.
                                oDuplicateList.Capacity = oDuplicateList.Capacity + 1;
                                // The list records captions that received suffixed headers.
                                // AddRowToExcelFromTable uses it to address the same header names,
                                // and the first occurrence of each caption keeps its plain name.
                                oDuplicateList.Add(oDc.Caption);
                            }
                            else
                            {
                                // Every column is MEMO, so values longer than the 255-character
                                // limit of a TEXT column fit.
                                sSql += "[" + oDc.Caption + "] MEMO,";
                                oColumnList.Capacity = oColumnList.Capacity + 1;
                                oColumnList.Add(oDc.Caption);
                            }
                        }
                    }
                    catch
                    { }
                    iCtr = iCtr + 1;
                }

                // Replaces the trailing comma with ")", so "…[A] MEMO,[B] MEMO," ends as "…[B]
                // MEMO)". With no columns at all the cut removes the opening parenthesis instead,
                // the statement fails, and the outer catch handles it.
                sSql = sSql.Substring(0, sSql.Length - 1) + ")";

                oOledbExcelCommand.CommandText = sSql;
                oOledbExcelCommand.ExecuteNonQuery();


                /////////////////////// Exporting the data /////////////////////////
                foreach (DataRow oDr in oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Rows)
                {
                    // Documents with no parent task are written first as top-level rows. This test
                    // needs a PARENT_TASK_SLNO column on the table.
                    if (oDr["PARENT_TASK_SLNO"] == DBNull.Value)
                        if (!(AddRowToExcelFromTable(oDr, oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"], oDuplicateList, false)))
                            bRes = false;
                }

                // Each task row is followed immediately by its own documents, so the sheet reads:
                // unattached documents, then task, its documents, next task, and so on.
                foreach (DataRow oDr in oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows)
                {
                    // A failed row does not stop the export; it only marks the overall result as
                    // failed.
                    if (!(AddRowToExcelFromTable(oDr, oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"], oDuplicateList, true)))
                        bRes = false;

                    // The SL_NO value is inserted into the filter as text; SL_NO 12 gives
                    // "PARENT_TASK_SLNO = 12". The filter stays on the table's DefaultView after
                    // the loop ends.
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.RowFilter = "PARENT_TASK_SLNO = " + oDr["SL_NO"];

                    // ToTable copies the filtered rows with all their columns, so the same skip
                    // rules apply when each row is inserted.
                    DataTable oDtTasks = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.ToTable();

                    foreach (DataRow oDrDoc in oDtTasks.Rows)
                        if (!(AddRowToExcelFromTable(oDrDoc, oDtTasks, oDuplicateList, false)))
                            bRes = false;
                }


                // Thrown only after every row has been tried; the success message is shown only
                // when all rows were written.
                if (!(bRes))
                    throw new Exception(oTools.GetMessage("Failed to write some record(s) to the Excel file...",2100059,true));
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4512"),2100060, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception oExp)
            {
                bRes = false;
                // Any error from ErrorLog is swallowed so it cannot replace the original failure
                // message.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4510"),2100061, false) + "\n\n" + oExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, " ", this.Name, " WorkBreakdown");
                }
                catch { }
            }

            //close the connection
            try
            {
                // Runs on every path past the early return; an error from Close is ignored.
                oOledbExcelConnection.Close();
            }
            catch { }

            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return bRes;
        }
        /// <summary>
        /// Adds the row to excel from table.
        /// </summary>
        /// <param name="voRow">The row to write.</param>
        /// <param name="voTable">The table whose columns are written.</param>
        /// <param name="vbIsTask">if set to <c>true</c> the row is a task.</param>
        /// <param name="oArrCol">Captions that occur more than once.</param>
        private bool AddRowToExcelFromTable(DataRow voRow, DataTable voTable, System.Collections.ArrayList oArrCol, bool vbIsTask)
        {
            // Builds and runs one parameterised INSERT for the given row on the shared command.
            // SaveScriptToExcel must already have opened the connection and created the Sheet1
            // header.
            string sSql, sValues;
            DataRow oDr = null;
            string strColName = string.Empty;
            string strTemp = string.Empty;
            try
            {
                // The command is reused for every row, so parameters left from the previous row
                // must be cleared or the values would misalign.
                oOledbExcelCommand.Parameters.Clear();

                sSql = "INSERT INTO [Sheet1$](";

                sValues = "(";

                foreach (System.Data.DataColumn oDc in voTable.Columns)
                {
                
                    if (vbIsTask)
                    {
                        // oDr is null here.
                        if (CanSkipTaskField(oDc, ref oDr))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // These skip rules match the ones used to build the header, so every
                        // column named here exists in Sheet1.
                        if (CanSkipDocumentField(oDc, ref oDr)) continue;
                        if (oDc.ColumnName == "DOC_GENO_KEY" || oDc.ColumnName == "LINK_TYPE" || oDc.ColumnName == "OBJECT_TYPE")
                            continue;
                    }

                    // Only document columns whose caption is in the duplicate list use the
                    // suffixed header, matching the header built earlier, where task columns come
                    // first and keep the plain caption.
                    if (!(vbIsTask) && oArrCol.Contains((System.Object)oDc.Caption))
                    {
                        // Within this branch vbIsTask is false, so the suffix is always \DOC.
                        strColName = " [" + oDc.Caption + (oDc.ColumnName == "IS_ERROR" ? "" : @"\" + oDc.ColumnName + (vbIsTask ? @"\TSK" : @"\DOC")) + "] ,";

                        // strColName is " [" + name + "] ," and is 3 characters shorter than the
                        // header's "[" + name + "] MEMO,", so adding 3 applies the same
                        // 65-character limit. For example, "[Title\TITLE\DOC]" gives 20 + 3 = 23,
                        // the same as the header's 23.
                        if (strColName.Length + 3 > 65)
                        {
                            sSql = sSql + " [" + oDc.Caption + (vbIsTask ? @"\TSK" : @"\DOC") + "] ,";
                        }
                        else
                        {
                            sSql += strColName;
                        }
                    }
                    else
                    {
                        sSql = sSql + "[" + oDc.Caption + "] ,";
                    }

                    // OLE DB parameters are positional, so the order of the "?" marks and of the
                    // Parameters.Add calls must follow the column order; the "?" names themselves
                    // are not used for matching.
                    sValues = sValues + "?,";
                    // Every value is sent as text through ToString, so DBNull becomes an empty
                    // string. The LongVarWChar type matches the MEMO columns.
                    oOledbExcelCommand.Parameters.Add("?", OleDbType.LongVarWChar).Value = voRow[oDc].ToString();
                }
                // Trims the last comma, so "(?,?," becomes "(?,?)".
                sValues = sValues.Substring(0, sValues.Length - 1) + ")";

                // Result for two columns: INSERT INTO [Sheet1$]([A] ,[B] ) VALUES (?,?).
                sSql = sSql.Substring(0, sSql.Length - 1) + ") VALUES " + sValues;


                oOledbExcelCommand.CommandText = sSql;
                oOledbExcelCommand.ExecuteNonQuery();
            }
            catch (Exception oExp)
            {
                // The error is logged and false is returned; the caller continues with the next
                // row.
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, " ", this.Name, "ImportWizard");
                }
                catch { }

                return false;
            }
            return true;
        }
        /// <summary>
        /// Determines whether the document column is left out of the sheet; the sheet size value is cleared.
        /// </summary>
        /// <param name="oCol">The column.</param>
        /// <param name="oRow">The row.</param>
        /// <returns>
        ///   <c>true</c> if the column is skipped; otherwise, <c>false</c>.
        /// </returns>
        private bool CanSkipDocumentField(DataColumn oCol, ref DataRow oRow)
        {
            try
            {
                // SL_NO and PARENT_TASK_SLNO are used to link documents to tasks in
                // SaveScriptToExcel, but they are never written as columns.
                switch (oCol.ColumnName)
                {
                    case "SL_NO":
                    case "PARENT_TASK_SLNO":
                    case "DOCUMENT_STATUS_INTERNAL":
                        return true;
                    // When a row is supplied, its SHT_SIZE value is set to DBNull before the
                    // column is skipped. Both callers in this file pass null, so for them this
                    // case only skips the column.
                    case "SHT_SIZE":
                        if (oRow != null)
                            oRow[oCol] = DBNull.Value;

                        return true;
                    
                }

                // Any other column is written.
                return false;

            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, " ", this.Name, "ImportWizard");
                }
                catch { }

                // On an exception the column is treated as not skipped, so it is written.
                return false;
            }
        }

     /// <summary>
        /// ExportToExcel() -> Function to export the WBS to Excel
        /// </summary>
        /// <returns>1/-1</returns>
        private int ExportToExcel()
      {

          DataTable oDt;
          System.Collections.ArrayList oArrColumns;
          string sErr = string.Empty;
          string sEWI = string.Empty;
          string sWarning = string.Empty;
          string sIsTimesheet = string.Empty;
          System.Collections.ArrayList arrCollToRemove = new System.Collections.ArrayList();
          WBSTools oWBSTools;
          DataRow[] drCapColRemove = null;
          try
          {
              oArrColumns = new System.Collections.ArrayList(0);
              // Only this path builds oDtExportData from oDtSubTaskInfo. The other path calls
              // GetSelectedTaskDetails, and the code after it reads oDtExportData.
              if (eOperation == 1 && eFrom == 1)
              {
                  oDtExportData = new System.Data.DataTable();
                  oWBSTools = new WBSTools(ref oTools);
                  // Plan templates for the order go into oDsPlanTemplate, which is read below to
                  // detect rule-set columns.
                  oWBSTools.GetPlanTemplateDetails(iOrderId,ref oDsPlanTemplate,ref sErr);
                  // Working on a copy leaves oDtSubTaskInfo's own rows and columns untouched by
                  // the preparation and column removal below.
                  oDtExportData = oDtSubTaskInfo.Copy();

                  MakeDataTableReadyToexport(ref oDtExportData, ref oDsMasters);
                  ManageDateBasedData(ref oDtExportData, ref sErr);
                  
                  // The four flags are reset on every run before being derived from the selected
                  // columns; they decide which extra loads happen below.
                  bRuleset = false;
                  bPredSucRes = false;
                  bOriginType = false;
                  bTaskResource = false;
                  if (oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count > 0)
                  {
                      if (oDsSelcolumnNames.Tables[0].Select("COL_NAME in ('RES_NAME', 'PR_TASK','SUC_TASK')").Length > 0)
                          bPredSucRes = true;
                      if (oDsSelcolumnNames.Tables[0].Select("COL_NAME = 'ORIGIN_TYPE'").Length > 0)
                          bOriginType = true;
                      if (oDsSelcolumnNames.Tables[0].Select("COL_NAME = 'TASK_RES'").Length > 0)
                          bTaskResource = true;
                      if (oDsPlanTemplate != null && oDsPlanTemplate.Tables.Count > 0)
                      {
                              for (int i = 0; (i <= oDsPlanTemplate.Tables[0].Rows.Count - 1); i++)
                              {
                                  // The rule-set flag is set when any selected COL_NAME contains a
                                  // template DESCRIPTION as a substring, after the description is
                                  // passed through CompileSQL and CompileRowFilter. The loop stops
                                  // at the first match.
                                  if (oDsSelcolumnNames.Tables[0].Select("COL_NAME  like '%" + oTools.CompileRowFilter(oTools.CompileSQL(oDsPlanTemplate.Tables[0].Rows[i]["DESCRIPTION"].ToString())) + "%'").Length > 0)
                                  {
                                      bRuleset = true;
                                      break ;
                                  }
                              }
                        
                      }

                      // The WBS and parent identifier selections are deleted, and AcceptChanges
                      // removes them for good from oDsSelcolumnNames, so later uses of that
                      // dataset no longer see them.
                      drCapColRemove = oDsSelcolumnNames.Tables[0].Select("FIELD ='WBS Identifier' OR FIELD ='Parent Task Identifier'");
                      if (drCapColRemove != null || drCapColRemove.Length > 0)
                      {
                          for (int m = 0; (m <= drCapColRemove.Length - 1); m++)
                              drCapColRemove[m].Delete();
                          oDsSelcolumnNames.AcceptChanges();
                      }

                      
                      
                  }
                  // Predecessor, successor and resource data is loaded only when one of those
                  // columns is selected.
                  if (bPredSucRes)
                      GetTaskResourcess_Pre_Succ_Tasks(WbsId, ref oDsTask_Pred_Succ, ref sErr);
                  if (bPredSucRes || bOriginType || bTaskResource || bRuleset)
                      GetSelectedWBSTasks(ref oDtExportData);
                  // ToTable turns whatever the DefaultView currently filters or sorts into a new
                  // table.
                  if (oDtExportData != null)
                      oDtExportData = oDtExportData.DefaultView.ToTable();
                  int iTempCol;
                  if (oDtExportData != null)
                  {
                      // Names are collected first and removed in a second loop; removing inside
                      // this index loop would shift later columns down and skip some of them.
                      for (iTempCol = 0; (iTempCol <= oDtExportData.Columns.Count - 1); iTempCol++)
                      {
                          if (!((oDtColumnsOrg.Columns.Contains(oDtExportData.Columns[iTempCol].ToString()))))
                              arrCollToRemove.Add(oDtExportData.Columns[iTempCol].ToString());
                      }
                      for (iTempCol = 0; (iTempCol <= arrCollToRemove.Count - 1); iTempCol++)
                      {
                          // The forecast start and finish date columns are kept even when
                          // oDtColumnsOrg lacks them.
                          if (arrCollToRemove[iTempCol].ToString() != "FORECAST_START_DATE" && arrCollToRemove[iTempCol].ToString() != "FORECAST_FINISH_DATE")
                              oDtExportData.Columns.Remove(arrCollToRemove[iTempCol].ToString());
                      }
                  }
              }
              else
              {
                  GetSelectedTaskDetails();
              }

              chkTaskDtls10.Checked = true;
              // With no rows, the message is shown and -1 is returned before any custom-property
              // work.
              if (oDtExportData == null || oDtExportData.Rows.Count < 1)
              {
                  lblErrorMessage.Text = "Please select atleast one task for import.";
                  return -1;
              }

              DeselUnWantCustColoumns(ref oDsSelcolumnNames);

              //Normal / Selective Task Details
              chkcbSecurity10.Checked = true;
              oDsCustomNew.AcceptChanges();
              // With eFrom 0 the ExcelInterface version is used, with oDsTasks.Tables[0] as an
              // extra input; otherwise the form's own method is used. Both fill oArrColumns, which
              // ImportWBS receives later.
              if (eFrom == 0)
              {
                  AppLink.ExcelInterface oExport = new AppLink.ExcelInterface(ref oTools);
                  if (oExport.AddingCustomPropertyToTask(ref oDtExportData, oDsCustomNew, oDsTasks.Tables[0], ref oArrColumns, ref sErr) != 1)
                      throw new Exception("Failed to link custom property details with task.\nReason:" + sErr);
              }
              else
              {
                  if (AddingCustomPropertyToTask(ref oDtExportData, oDsCustomNew, ref oArrColumns, ref sErr) != 1)
                      throw new Exception("Failed to link custom property details with task.\nReason:" + sErr);
              }
              sWarning = string.Empty;
              sIsTimesheet = string.Empty;

              RemoveUnWantedColoumns(ref sWarning, ref sIsTimesheet);
              
              positionColumns(ref oDtExportData);
              // Change slno.
                  if (oDtExportData.Columns.Contains("SLNO"))
                  {
                      // SLNO is moved to the first column only when rbAll is checked. Sorting and
                      // then copying ToTable makes the SLNO order the table's physical row order.
                      if (rbAll.Checked)
                          oDtExportData.Columns["SLNO"].SetOrdinal(0);
                      oDtExportData.DefaultView.Sort = "SLNO";
                      oDtExportData =oDtExportData.DefaultView.ToTable().Copy();
                  }

              // Captions are added only on the path that built the table from oDtSubTaskInfo.
              if (eOperation == 1 && eFrom == 1)
              {
                  //Common for selective tasks and normal tasks.
                  AddCaptionsToColumns();
              }
              oDtExportData.AcceptChanges();
              chkWriting10.Checked = true;
             
              int dsMaxCharCount;
              dsMaxCharCount = 0;
              try
              {
                  // The progress setup runs only when the custom-property dataset has at least
                  // three tables, rows in the first table and more than one column in the second.
                  if (oDsCustomNew != null && oDsCustomNew.Tables.Count > 2 && oDsCustomNew.Tables[0].Rows.Count > 0 && oDsCustomNew.Tables[1].Columns.Count > 1)
                  {
                      if (oDsCustomNew.Tables[2].Rows.Count > 0)
                      {
                          oDsCustomNew.Tables[2].DefaultView.RowFilter = "IS_SELECTED=1";
                          // ToTable(true, …) keeps only distinct CHAR_NAME and FIELD_NAME pairs,
                          // so the count below is of unique selected properties.
                          oDt = oDsCustomNew.Tables[2].DefaultView.ToTable(true, "CHAR_NAME", "FIELD_NAME");
                          //Restore the data in the Tables[2]
                          oDsCustomNew.Tables[2].DefaultView.RowFilter = "";
                          dsMaxCharCount = oDt.Rows.Count;
                      }
                      // Integer division adds a quarter of the rows: 40 rows give a maximum of 40
                      // + 10 = 50, and 3 rows give 3 + 0 = 3.
                      pgbrExport.Maximum = oDtExportData.Rows.Count + oDtExportData.Rows.Count / 4;
                      pgbrExport.Minimum = 0;
                      pgbrExport.Value = 0;
                      lblPercnt10.Text = "0 %";
                      pbrProgressBar.Minimum = 0;
                      pbrProgressBar.Maximum = 100;
                      pbrProgressBar.Value = 0;
                  }
              }

              catch
              {
                  // If the setup throws, the filter is cleared so Tables[2] is not left showing
                  // only selected rows, and the maximum falls back to the plain row count.
                  if (oDsCustomNew != null && oDsCustomNew.Tables.Count > 2 && oDsCustomNew.Tables[2].Rows.Count > 0)
                  {
                      oDsCustomNew.Tables[2].DefaultView.RowFilter = "";
                  }
                  dsMaxCharCount = 0;
                  pgbrExport.Maximum = oDtExportData.Rows.Count;
                  pgbrExport.Minimum = 0;
                  pgbrExport.Value = 0;
                  lblPercnt10.Text = "0 %";
              }
             
              // On failure, ImportWBS's message is shown in the label and -1 is returned without
              // filling the bars.
              if (ImportWBS(oArrColumns,ref sErr) != 1)
              {
                  lblErrorMessage.Text = sErr;
                  return -1;
              }

              // Progress is forced to full on success, whatever value it had reached.
              pgbrExport.Value = pgbrExport.Maximum;
              lblPercnt10.Text = "100 %";
              pbrProgressBar.Value = 100;
              pgbrExport.Refresh();
              lblPercnt10.Refresh();

              return 1;


          }
          catch (Exception exc)
          {
              // The exception text is joined to the prefix with no separator.
              lblErrorMessage.Text = "Failed to import WBS." + exc.Message;
              return -1;
          }
          finally
          {
              // Runs on every exit, including the early returns above.
              oDt = null;
              oArrColumns = null;
              sErr = string.Empty;
              sEWI = string.Empty;
              sWarning = string.Empty;
              sIsTimesheet = string.Empty;
              arrCollToRemove = null;
              oWBSTools = null;

          }
      }
    }
}
