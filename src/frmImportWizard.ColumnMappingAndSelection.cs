/*
 * Prepares the imported Excel data for mapping, passes it to the column-mapping dialogs and takes
 * their results back, starts and stops background validation, counts validation errors and
 * warnings, and moves tasks and columns between the available and selected lists of the wizard
 * pages. InitializeExcelClone strips the leading status columns from the EXCEL_SHEET table,
 * records the remaining captions and leaves empty task and document column tables in the same
 * DataSet. The mapping dialogs pass their results back through form fields such as oDsExcel,
 * sExcelColums, oDsWrenchVsExcel and iLinkValidated, which ValidateImport and the project buttons
 * then read. Task selection keeps a SEL flag on oDsTasks and rebuilds both trees from it, while
 * column selection keeps a RULE_SET_NAME column alongside columns whose names carry a schedule
 * suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ImportWizard
{
	/// <summary>
	/// This class is ImportWizard
	/// </summary>
	public partial class frmImportWizard : Form
    {
        #region InitializeExcelClone
        /// <summary>
        /// Readies the DataSet for mapping and reports any failure as false, with sErr set to
        /// message M_5847 followed by the exception text, instead of throwing. The first four
        /// EXCEL_SHEET columns are renamed when their captions match the status headings in any
        /// letter case, and then dropped by name, because Columns.Remove works on ColumnName rather
        /// than Caption. For example, captions "Task Errors", "Name", "Start" leave sExcelColums as
        /// {"Name", "Start"}. The EXCEL_TASK_COLUMNS and EXCEL_DOC_COLUMNS tables are created with
        /// an SL_NO primary key when absent, or emptied with their schema kept when present.
        /// </summary>
        private bool InitializeExcelClone(ref System.Data.DataSet oDsExcelClone, ref String[] sExcelColums, ref string sErr)
        {
            int iCnter;
            System.Data.DataTable oExcelTaskColumns;
            System.Data.DataTable oExcelDocColumns;
            System.Data.DataColumn oCol;

            try
            {
                oDsExcelClone.Tables["EXCEL_SHEET"].AcceptChanges();
                // A sheet without columns raises the same user-facing error as a failed clean-up
                // below.
                if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count == 0)
                {
                    throw new Exception("Please select a valid excel to import.");
                }
                // Any failure while renaming or removing, such as renaming a column to a name
                // another column already holds, is replaced with the generic invalid-file message.
                try
                {
                    // Each heading is checked only at its fixed position, so a status caption in
                    // another column is not renamed here and is removed below only if its
                    // ColumnName already matches.
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 0 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[0].Caption.ToUpper() == "TASK ERRORS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[0].ColumnName = "TASK ERRORS";

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 1 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[1].Caption.ToUpper() == "TASK WARNINGS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[1].ColumnName = "TASK WARNINGS";

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 2 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[2].Caption.ToUpper() == "DOCUMENT ERRORS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[2].ColumnName = "DOCUMENT ERRORS";

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 3 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[3].Caption.ToUpper() == "DOCUMENT WARNINGS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[3].ColumnName = "DOCUMENT WARNINGS";


                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("TASK ERRORS"))
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("TASK ERRORS");

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("TASK WARNINGS"))
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("TASK WARNINGS");

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("DOCUMENT ERRORS"))
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("DOCUMENT ERRORS");

                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("DOCUMENT WARNINGS"))
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("DOCUMENT WARNINGS");

                    // Commits the removals across the whole DataSet before the captions are read.
                    oDsExcelClone.AcceptChanges();
                }
                catch (Exception)
                {
                    throw new Exception("Please select a valid excel to import.");
                }

                iCnter = 0;

                // The array is sized after the status columns are gone, so its indices match the
                // remaining sheet columns one to one.
                sExcelColums = new string[oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count];

                for (int iExcelColCnt = 0; iExcelColCnt < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; iExcelColCnt++)
                {
                    oCol = oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iExcelColCnt];
                    sExcelColums[iCnter++] = oCol.Caption.ToString().Trim();
                }

                // The DataTableCollection indexer gives null for a missing name, which selects the
                // create branch on the first call.
                oExcelTaskColumns = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"];
                if (oExcelTaskColumns == null)
                {
                    oExcelTaskColumns = oDsExcelClone.Tables.Add();

                    oExcelTaskColumns.TableName = "EXCEL_TASK_COLUMNS";
                    oExcelTaskColumns.Columns.Add(new System.Data.DataColumn("SL_NO", typeof(int)));
                    oExcelTaskColumns.Columns.Add(new System.Data.DataColumn("EXCEL_COLUMN_NAME", typeof(string)));
                    oExcelTaskColumns.Columns.Add(new System.Data.DataColumn("EXCEL_COLUMN_CAPTION", typeof(string)));
                    // The key makes SL_NO unique, so a row added later with a repeated number is
                    // rejected.
                    oExcelTaskColumns.PrimaryKey = new System.Data.DataColumn[] { oExcelTaskColumns.Columns["SL_NO"] };
                }
                else
                {
                    // Rows from an earlier call are cleared while the schema and key stay, so
                    // calling this again starts from empty tables.
                    oExcelTaskColumns.Rows.Clear();
                }

                oExcelDocColumns = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"];
                if (oExcelDocColumns == null)
                {
                    oExcelDocColumns = oDsExcelClone.Tables.Add();

                    oExcelDocColumns.TableName = "EXCEL_DOC_COLUMNS";
                    oExcelDocColumns.Columns.Add(new System.Data.DataColumn("SL_NO", typeof(int)));
                    oExcelDocColumns.Columns.Add(new System.Data.DataColumn("EXCEL_COLUMN_NAME", typeof(string)));
                    oExcelDocColumns.Columns.Add(new System.Data.DataColumn("EXCEL_COLUMN_CAPTION", typeof(string)));
                    oExcelDocColumns.PrimaryKey = new System.Data.DataColumn[] { oExcelDocColumns.Columns["SL_NO"] };
                }
                else
                {
                    oExcelDocColumns.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                // Callers get only the bool and this message; the DataSet may already be partly
                // changed when false is returned.
                sErr = WMsg.MsgManager.GetMessage("M_5847") + ex.Message;
                return false;
            }

            return true;
        }
        #endregion

        #region ImportColMapping
        /// <summary>
        /// This event handles the import link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnlAdvance2_Click(object sender, System.EventArgs e)
        {
            // Errors escaping the mapping step are logged only, and a failed log call is ignored,
            // so the click never raises an exception to the user.
            try
            {
                ImportColMapping();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion

        private void lnlAdvance3_Click(object sender, EventArgs e)
        {

        }

        #region ImportColMapping
        private void ImportColMapping()
        {
            // Both fields now refer to the same DataSet object, so any in-place change made
            // through the clone reference also shows through oDsExcel.
            oDsExcelClone = oDsExcel;
            try
            {
                // The dialog gets the current WBS, project and selected index; iIsTemplate 0 and
                // the current file path are set before it is shown modally.
                frmBulkImport oBulkImport = new frmBulkImport(ref oTools, WbsId, iOrderId, iSelectedIndex);
                oBulkImport.oDsExcelClonePub = oDsExcelClone;
                oBulkImport.sExcelColumsPub = sExcelColums;
                oBulkImport.iIsTemplate = 0;
                oBulkImport.sFilePathPub = txtFilePath2.Text.ToString();
                oBulkImport.ShowDialog();

                // Mapping, data and file path are adopted only on OK; a cancelled dialog leaves
                // sExcelColums, oDsExcel, the path text and iLinkValidated as they were.
                if (oBulkImport.bOk)
                {
                    sExcelColums = oBulkImport.sExcelColumsPub;
                    oDsExcel = oBulkImport.oDsExcelClonePub;
                    txtFilePath2.Text = oBulkImport.sFilePathPub;
                    // Marks the mapping as done; both this method and btnProject3_Click require it
                    // before enabling Next on page 3.
                    iLinkValidated = 1;

                    if (oDsExcel != null && oDsExcel.Tables.Count > 0)
                    {
                        // Any comparison data from a previous mapping is discarded before
                        // FillTaskList runs.
                        oDsWrenchVsExcel = null;
                        FillTaskList();
                    }
                }

                // Next is enabled only when the mapping is done and a project id sits in
                // txtProject3.Tag; this line never disables it.
                if (iLinkValidated == 1 && txtProject3.Tag != null && !txtProject3.Tag.ToString().Equals(""))
                    wpPage3.AllowNext = true;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion

        /// <summary>
        /// Opens the column mapping of the update file (frmTaskLinking) on the sheet read on page
        /// 4, as the task linking form does, and takes its mapping, data, file and sheets only when
        /// the user confirms with OK.
        /// </summary>
        private void ImportColMappingforUpdate()
        {
            try
            {
                frmTaskLinking oTaskLinking = new frmTaskLinking(oDsWrenchFields, oDSExelClone, oDsExcel, txtFilePath4.Text, sSheets, ref oTools);
                // The row limit is passed on to the dialog before it opens.
                oTaskLinking.IMaxRowNumber = IMaxRowNumber;
                oTaskLinking.ShowDialog();
                if (oTaskLinking.bOk)
                {
                    // Each dataset is replaced only when the dialog returns a non-null one, so
                    // earlier data survives a partial result, while the file path and sheet list
                    // are taken as returned.
                    if (oTaskLinking.oDsWrenchFieldsPub != null)
                        oDsWrenchFields = oTaskLinking.oDsWrenchFieldsPub;
                    if (oTaskLinking.oDsExcelClonePub != null)
                        oDSExelClone = oTaskLinking.oDsExcelClonePub;
                    if (oTaskLinking.oDsExcelpub != null)
                        oDsExcel = oTaskLinking.oDsExcelpub;
                    txtFilePath4.Text = oTaskLinking.sFilePathpub;
                    sSheets = oTaskLinking.sSheetsPub;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ImportColMappingforUpdate", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        #region ValidateImport
        /// <summary>
        /// Acts as a start/stop toggle for validation: with no live thread it checks its inputs,
        /// prepares lookup data and starts ValidateThread, and with a running thread it asks
        /// StopAllThreads to end it. A failed check shows a message or simply returns, and no
        /// thread is started. Any exception is shown to the user and then logged.
        /// </summary>
        private void ValidateImport()
        {
            string sDateErr = string.Empty;
            string sDate = string.Empty;
            string sErr = string.Empty;
            DateTime dDate = DateTime.Now;

            try
            {
                if ((this.oValidateThread == null || this.oValidateThread.IsAlive == false))
                {

                    // Validation needs a populated oDsWrenchVsExcel, which ImportColMapping resets
                    // to null after each confirmed mapping.
                    if (this.oDsWrenchVsExcel == null || this.oDsWrenchVsExcel.Tables.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2095"), 2100035, true), oTools.ApplicationName,
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // If the WRENCH_EXCEL_TASK table is absent, this lookup throws and the outer
                    // catch reports it.
                    if (this.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2095"), 2100036, true), oTools.ApplicationName,
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // The reference date must both be fetched (GetDate not returning -1) and parse
                    // as a DateTime; the parsed dDate becomes the thread's start argument.
                    if (oTools.GetDate(ref sDate, ref sDateErr) == -1
                        || !DateTime.TryParse(sDate, out dDate))
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1793"), 2100037, true), oTools.ApplicationName,
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // A new formatter is made for each validation run.
                    this.oFormatter = new Shared.CDateTimeFormatter();

                    // These steps run in order and any of them can abort the start: filling the
                    // clones, building the data structure (which must return exactly 1, with its
                    // error text shown after message M_1232), handing the WBS id to oWBSTools,
                    // filling the authorized users, and filling the parent-task column list.
                    if (!FillMasterClonesForBulkImport()) return;
                    if ((this.CreateDataStructure(ref sDateErr)) != 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1232") + sDateErr.ToString(), oTools.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    oWBSTools.iWbsID = WbsId;

                    if (!FillAuthorizedUsers()) return;
                    FillParentTaskAllowableColumnsList();

                    // The stop flag is cleared just before the new thread is created and started
                    // with dDate.
                    this.bStopThread = false;
                    this.oValidateThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ValidateThread));
                    this.oValidateThread.Start(dDate);
                }
                else
                {
                    // A click while validation runs becomes a stop request; a false result ends
                    // the handler.
                    if (!StopAllThreads(true)) return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "btnImport", this.Name, "WorkBreakDown");
                }
                catch (Exception)
                { }
            }
        }
        #endregion
        /// <summary>
        /// Returns the number of task and document rows whose IS_ERROR is non-empty, and adds to
        /// iWarningCount, rather than assigning it, the number of rows with a non-empty IS_WARNING.
        /// Before counting, each task with at least one erroneous document row (PARENT_TASK_SLNO
        /// equal to the task's SL_NO) gets "Error in Document details;" appended to its own
        /// IS_ERROR, so that task counts as an error too. For example, one task whose only error is
        /// in its single document yields 2: the marked task and the document. On an exception it
        /// logs and returns the count reached so far.
        /// </summary>
        private Int64 PopulateErrors(ref int iWarningCount)
        {
            int iLoopCtr = 1;
            Int64 iErrorCount = 0;
            DataRow[] loTaskRows = null;

            string sErrors = string.Empty;

            try
            {
                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Rows.Count > 0)
                {
                    // The per-task loop and its progress increments run only when document rows
                    // exist, so the progress bar advances once per task in that case and not at
                    // all otherwise.
                    for (int iCount = 0; iCount < oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count; iCount++)
                    {
                        loTaskRows = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Select(
                           "PARENT_TASK_SLNO = " + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows[iCount]["SL_NO"] + " AND IS_ERROR<>'' and IS_ERROR is not null");

                        if (loTaskRows.Length != 0)
                        {
                            DataRow loRow = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows[iCount];
                            // Appending to a DBNull value yields just the suffix, because string
                            // concatenation turns the DBNull into an empty string.
                            loRow["IS_ERROR"] = loRow["IS_ERROR"] + "Error in Document details;";
                        }
                        oProgressManager.Increment(false);
                    }
                }

                // Commits the appended markers before the views are filtered.
                oDsWrenchVsExcel.AcceptChanges();

                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                {
                    // Counting uses the default view's filter, which is reset to empty afterwards
                    // so later users of DefaultView see every row; a row with both an error and a
                    // warning counts in both totals.
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.RowFilter = "IS_ERROR<>'' and IS_ERROR is not null";
                    iErrorCount = iErrorCount + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.Count;

                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.RowFilter = "IS_WARNING<>'' and IS_WARNING is not null";
                    iWarningCount = iWarningCount + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.Count;
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.RowFilter = string.Empty;
                }

                if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Rows.Count > 0)
                {
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.RowFilter = "IS_ERROR<>'' and IS_ERROR is not null";
                    iErrorCount = iErrorCount + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.Count;

                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.RowFilter = "IS_WARNING<>'' and IS_WARNING is not null";
                    iWarningCount = iWarningCount + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.Count;
                    oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.RowFilter = string.Empty;
                }

                return iErrorCount;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
                return iErrorCount;
            }
            finally
            {
                loTaskRows = null;
                sErrors = string.Empty;
            }
        }
        #region Move and remove adavanceddata
        /// <summary>
        /// Moves the selected tasks of the available tree into the selected tree by setting SEL to
        /// 1 on their oDsTasks rows. For each selected summary task, the task ids returned by
        /// GET_CHILD_TASK_IDS are marked as well. Both trees are then rebuilt as filtered copies of
        /// oDsTasks, so SEL together with CAN_VIEW decides which tree shows each task.
        /// </summary>
        private void btnSelect7_Click(object sender, System.EventArgs e)
        {
            try
            {
                int taskID = 0;
                DataRow oRow = null;
                string[] sSQL = new string[1];
                string sErr = string.Empty;
                int iExecutionResult = -1;
                System.Data.DataSet oDs = new System.Data.DataSet();

                if (xtlAvaTasks7.Selection.Count == 0) return;

                for (int iNodeCnt = 0; iNodeCnt < xtlAvaTasks7.Selection.Count; iNodeCnt++)
                {
                    taskID = 0;
                    // A TASK_ID that does not parse leaves taskID at 0 before the key lookup.
                    int.TryParse(xtlAvaTasks7.Selection[iNodeCnt]["TASK_ID"].ToString(), out taskID);
                    // Rows.Find searches by the table's primary key with the parsed id.
                    oRow = oDsTasks.Tables[0].Rows.Find(taskID);
                    oRow["SEL"] = 1;

                    // Each summary task adds one child-id query, joined with UNION into a single
                    // statement; selecting summaries 10 and 20 builds "*,SELECT TASK_ID FROM
                    // GET_CHILD_TASK_IDS(10) UNION SELECT TASK_ID FROM GET_CHILD_TASK_IDS(20)".
                    if (xtlAvaTasks7.Selection[iNodeCnt]["IS_SUMMARY"].ToString() == "1")
                    {
                        if (sSQL[0] == null || sSQL[0].Length == 0)
                        {
                            sSQL[0] = "*,SELECT TASK_ID FROM GET_CHILD_TASK_IDS(" + taskID + ")";
                        }
                        else
                        {
                            sSQL[0] = sSQL[0] + " UNION SELECT TASK_ID FROM GET_CHILD_TASK_IDS(" + taskID + ")";
                        }
                    }
                }

                if (sSQL[0] != null && sSQL[0].Length != 0)
                {
                    // Result 2 means the login session expired and closes the form, 1 means the
                    // returned ids are marked selected, and anything else shows the error text;
                    // for 1 and for other failures the list rebuild below still runs.
                    iExecutionResult = GetWrenchData(oTools.Native, sSQL, ref oDs, ref sErr);
                    if (iExecutionResult == 2)
                    {
                        this.Close();
                        return;
                    }
                    else if (iExecutionResult == 1)
                    {
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            for (int iReader = 0; iReader < oDs.Tables[0].Rows.Count; iReader++)
                            {
                                taskID = 0;
                                int.TryParse(oDs.Tables[0].Rows[iReader]["TASK_ID"].ToString(), out taskID);
                                oRow = null;
                                oRow = oDsTasks.Tables[0].Rows.Find(taskID);
                                oRow["SEL"] = 1;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                // Commits the SEL changes so the rebuilt views start from unmodified rows.
                oDsTasks.Tables[0].AcceptChanges();
                oDsUnselTasks = new System.Data.DataSet();
                oDsSelTasks = new System.Data.DataSet();
                System.Data.DataTable oDt;

                // Rows without a SEL value count as unselected, and only rows with CAN_VIEW above
                // 0 appear in either tree; ToTable makes a separate copy for each tree.
                oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and (SEL=0 or SEL IS NULL)";
                oDt = oDsTasks.Tables[0].DefaultView.ToTable();
                oDsUnselTasks.Tables.Add(oDt);
                oDsUnselTasks.Tables[0].DefaultView.Sort = "SLNO";

                xtlAvaTasks7.DataSource = oDsUnselTasks.Tables[0].DefaultView;
                xtlAvaTasks7.KeyFieldName = "TASK_ID";
                // The key and parent fields let the tree control nest each task under its
                // PARENT_ID.
                xtlAvaTasks7.ParentFieldName = "PARENT_ID";

                // After this handler, the shared default view of oDsTasks stays filtered to the
                // selected rows.
                oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and SEL=1";
                oDt = oDsTasks.Tables[0].DefaultView.ToTable();
                oDsSelTasks.Tables.Add(oDt);
                oDsSelTasks.Tables[0].DefaultView.Sort = "SLNO";

                xtlSelTasks7.DataSource = oDsSelTasks.Tables[0].DefaultView;
                xtlSelTasks7.KeyFieldName = "TASK_ID";
                xtlSelTasks7.ParentFieldName = "PARENT_ID";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Wraps oTools.GetData with session checks: it returns 2 when the login session has
        /// expired before or after the query, 1 when the query succeeds, and otherwise -1, leaving
        /// rsErr as GetData set it. The second check comes first, so a session that expires during
        /// a successful query still returns 2. Exceptions return -1 with message M_7352 prefixed to
        /// rsErr.
        /// </summary>
        public int GetWrenchData(string vsTargetDB,
            string[] vsSQL, ref System.Data.DataSet roDs, ref string rsErr)
        {
            try
            {
                int iExecResult = -1;
                if (oTools.miLoginSessionExpired == 1)
                {
                    return 2;
                }
                iExecResult = oTools.GetData(vsTargetDB, vsSQL, ref roDs, ref rsErr);
                if (oTools.miLoginSessionExpired == 1)
                {
                    return 2;
                }
                else if (iExecResult == 1)
                {
                    return 1;
                }
                return -1;
            }
            catch (Exception ex)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_7352") + ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Works like btnSelect7_Click in reverse. It clears SEL to 0 for the chosen tasks of the
        /// selected tree and for the child ids of any summary task among them, then rebuilds both
        /// trees the same way and reports query errors with an error icon.
        /// </summary>
        private void btnDeSelect7_Click(object sender, System.EventArgs e)
        {
            try
            {
                int taskID = 0;
                DataRow oRow = null;
                string[] sSQL = new string[1];
                string sErr = string.Empty;
                int iExecutionResult = -1;
                System.Data.DataSet oDs = new System.Data.DataSet();

                if (xtlSelTasks7.Selection.Count == 0) return;

                for (int iNodeCnt = 0; iNodeCnt < xtlSelTasks7.Selection.Count; iNodeCnt++)
                {
                    taskID = 0;
                    int.TryParse(xtlSelTasks7.Selection[iNodeCnt]["TASK_ID"].ToString(), out taskID);
                    oRow = oDsTasks.Tables[0].Rows.Find(taskID);
                    oRow["SEL"] = 0;

                    if (xtlSelTasks7.Selection[iNodeCnt]["IS_SUMMARY"].ToString() == "1")
                    {
                        if (sSQL[0] == null || sSQL[0].Length == 0)
                        {
                            sSQL[0] = "*,SELECT TASK_ID FROM GET_CHILD_TASK_IDS(" + taskID + ")";
                        }
                        else
                        {
                            sSQL[0] = sSQL[0] + " UNION SELECT TASK_ID FROM GET_CHILD_TASK_IDS(" + taskID + ")";
                        }
                    }
                }
                // Changes are committed here, before the child query, and again after it.
                oDsTasks.Tables[0].AcceptChanges();

                if (sSQL[0] != null && sSQL[0].Length > 0)
                {
                    iExecutionResult = GetWrenchData(oTools.Native, sSQL, ref oDs, ref sErr);
                    if (iExecutionResult == 2)
                    {
                        this.Close();
                        return;
                    }
                    else if (iExecutionResult == 1)
                    {
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            for (int iReader = 0; iReader < oDs.Tables[0].Rows.Count; iReader++)
                            {
                                taskID = 0;
                                int.TryParse(oDs.Tables[0].Rows[iReader]["TASK_ID"].ToString(), out taskID);
                                oRow = null;
                                oRow = oDsTasks.Tables[0].Rows.Find(taskID);
                                oRow["SEL"] = 0;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                oDsTasks.Tables[0].AcceptChanges();

                oDsUnselTasks = new System.Data.DataSet();
                oDsSelTasks = new System.Data.DataSet();

                System.Data.DataTable oDt;
                oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and (SEL=0 or SEL IS NULL)";
                oDt = oDsTasks.Tables[0].DefaultView.ToTable();

                oDsUnselTasks.Tables.Add(oDt);
                oDsUnselTasks.Tables[0].DefaultView.Sort = "SLNO";
                xtlAvaTasks7.DataSource = oDsUnselTasks.Tables[0].DefaultView;
                xtlAvaTasks7.KeyFieldName = "TASK_ID";
                xtlAvaTasks7.ParentFieldName = "PARENT_ID";

                oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and SEL=1";
                oDt = oDsTasks.Tables[0].DefaultView.ToTable();
                oDsSelTasks.Tables.Add(oDt);
                oDsSelTasks.Tables[0].DefaultView.Sort = "SLNO";

                xtlSelTasks7.DataSource = oDsSelTasks.Tables[0].DefaultView;
                xtlSelTasks7.KeyFieldName = "TASK_ID";
                xtlSelTasks7.ParentFieldName = "PARENT_ID";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies the chosen rows of the available column grid into oDsSelcolumnNames and skips any
        /// whose LINK is already selected. A column whose name contains a schedule suffix such as
        /// "(Actual)" or "(Planned)" needs the RULE_SET_NAME column, so that column's LINK is
        /// queued too when it is not yet selected, and iRuleSetItems counts these columns for
        /// btnDeSelect8_Click. For example, picking a "(Planned)" column with LINK 5 while
        /// RULE_SET_NAME has LINK 2 and is unselected builds "5,2" and copies both rows. Source
        /// rows in oDscolumnNames are copied, not removed.
        /// </summary>
        private void btnSelect8_Click(object sender, System.EventArgs e)
        {
            DataRow[] loRows = null;
            string ruleID = string.Empty;

            try
            {
                DataRow oRow = null;
                int[] rowHandles = (grdAvaCols8.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                if (rowHandles.Length == 0) return;
                string arrSelRows = string.Empty;
                for (int i = 0; i < rowHandles.Length; i++)
                {
                    oRow = (grdAvaCols8.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetDataRow(rowHandles[i]);
                    if (oRow != null && oRow["LINK"].ToString() != string.Empty)
                    {
                        if (oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count > 0 && oDsSelcolumnNames.Tables[0].Rows.Count > 0)
                        {
                            // A skipped row leaves both the counter and the LINK list unchanged.
                            if (oDsSelcolumnNames.Tables[0].Select("LINK='" + oRow["LINK"].ToString() + "'").Length != 0)
                                continue;
                        }
                    }

                    if ((oRow["COL_NAME"].ToString()).Contains("(Actual)") || (oRow["COL_NAME"].ToString()).Contains("(Planned)") || (oRow["COL_NAME"].ToString()).Contains("(Forecasted)") || (oRow["COL_NAME"].ToString()).Contains("(Schedule_Code)") || (oRow["COL_NAME"].ToString()).Contains("(Estimated_Quantity)") || (oRow["COL_NAME"].ToString()).Contains("(New_Quantity)"))
                    {
                        DataRow[] roRows = null;
                        roRows = oDsSelcolumnNames.Tables[0].Select("COL_NAME = 'RULE_SET_NAME'");
                        if (roRows.Length < 1)
                        {
                            // Single throws unless exactly one RULE_SET_NAME row exists, and the
                            // catch then shows a warning with nothing added.
                            ruleID = (from row in oDscolumnNames.Tables[0].AsEnumerable() where row.Field<string>("COL_NAME") == "RULE_SET_NAME" select new { value = row["LINK"] }).Single().value.ToString();
                        }
                        // Counted even when the rule set column was already selected.
                        iRuleSetItems++;

                    }
                    if (oRow["COL_NAME"].ToString().Equals("RULE_SET_NAME"))
                    {
                        // Records that the user picked the rule set column, which stops
                        // btnDeSelect8_Click from dropping it automatically.
                        iRuleSetNameAddedDirectly = 1;
                    }

                    if (arrSelRows.Length > 0)
                        arrSelRows += ",";
                    arrSelRows += oRow["LINK"].ToString();
                    // The rule set LINK follows the current row's LINK and is then cleared so
                    // later rows do not repeat it. If two suffixed columns are chosen in one
                    // click, both queue it because it is not yet in the selected table, but the IN
                    // filter below returns its row once, so it is copied once.
                    if (!ruleID.Equals(string.Empty))
                    {
                        if (arrSelRows.Length > 0)
                        {
                            arrSelRows += ",";
                            arrSelRows += ruleID;
                            ruleID = string.Empty;
                        }
                    }
                }
                if (arrSelRows.Length == 0) return;

                if (oDscolumnNames != null && oDscolumnNames.Tables.Count > 0 && oDscolumnNames.Tables[0].Rows.Count > 0)
                {
                    // All queued LINK values are fetched in one filtered select on the full column
                    // list.
                    loRows = oDscolumnNames.Tables[0].Select("LINK in(" + arrSelRows + ")");
                }

                if (loRows != null && loRows.Length != 0)
                {
                    DataRow oRowToAdd = null;
                    foreach (DataRow oRwItem in loRows)
                    {
                        oRowToAdd = oDsSelcolumnNames.Tables[0].NewRow();
                        oRowToAdd["LINK"] = oRwItem["LINK"];
                        oRowToAdd["FIELD"] = oRwItem["FIELD"];
                        oRowToAdd["MANDATORY"] = oRwItem["MANDATORY"];
                        oRowToAdd["COL_NAME"] = oRwItem["COL_NAME"];
                        oRowToAdd["IS_CUSTOM"] = oRwItem["IS_CUSTOM"];
                        oRowToAdd["SHOW_COLUMN"] = oRwItem["SHOW_COLUMN"];
                        oRowToAdd["DEFAULT_COLUMN"] = oRwItem["DEFAULT_COLUMN"];
                        oDsSelcolumnNames.Tables[0].Rows.Add(oRowToAdd);
                    }
                    oDsSelcolumnNames.Tables[0].AcceptChanges();
                    oDscolumnNames.Tables[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
            finally
            {
                loRows = null;
            }
        }

        /// <summary>
        /// Removes the chosen rows from oDsSelcolumnNames, except rows marked MANDATORY = 1, and
        /// keeps RULE_SET_NAME consistent with the suffixed columns. Deselecting RULE_SET_NAME
        /// while any selected column still contains "(Actual)", "(Planned)", "(Forecasted)" or
        /// "(Schedule_Code)" ends the whole click without removing anything. When the last counted
        /// suffixed column goes and the user did not pick RULE_SET_NAME, its LINK is queued so it
        /// leaves with that column.
        /// </summary>
        private void btnDeSelect8_Click(object sender, System.EventArgs e)
        {
            DataRow[] loRows = null;
            DataRow[] loExcelRows = null;
            string roRuleSet = string.Empty;
            try
            {
                DataRow oRow = null;
                int[] rowHandles = (grdSelCols8.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows();
                if (rowHandles.Length == 0) return;
                string arrSelRows = string.Empty;
                for (int i = 0; i < rowHandles.Length; i++)
                {
                    oRow = (grdSelCols8.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView).GetDataRow(rowHandles[i]);
                    if ((oRow["COL_NAME"].ToString()).Contains("(Actual)") || (oRow["COL_NAME"].ToString()).Contains("(Planned)") || (oRow["COL_NAME"].ToString()).Contains("(Forecasted)") || (oRow["COL_NAME"].ToString()).Contains("(Schedule_Code)") || (oRow["COL_NAME"].ToString()).Contains("(Estimated_Quantity)") || (oRow["COL_NAME"].ToString()).Contains("(New_Quantity)"))
                    {
                        // Follows the increment in btnSelect8_Click, so the count tracks the
                        // suffixed columns still selected.
                        iRuleSetItems--;
                    }
                    if ((oRow["COL_NAME"].ToString()).Contains("RULE_SET_NAME"))
                    {
                        // The check runs on the selected table as it stands, so suffixed columns
                        // chosen for removal in this same click still block it.
                        DataRow[] loRowsActual = oDsSelcolumnNames.Tables[0].Select("COL_NAME Like '%(Actual)%'");
                        DataRow[] loRowsPlanned = oDsSelcolumnNames.Tables[0].Select("COL_NAME Like '%(Planned)%'");
                        DataRow[] loRowsForecasted = oDsSelcolumnNames.Tables[0].Select("COL_NAME Like '%(Forecasted)%'");
                        DataRow[] loRowsSchedule = oDsSelcolumnNames.Tables[0].Select("COL_NAME Like '%(Schedule_Code)%'");
                        if ((oRow["COL_NAME"].ToString()).Contains("RULE_SET_NAME"))
                        {
                            if (loRowsActual.Length >= 1 || loRowsPlanned.Length >= 1 || loRowsForecasted.Length >= 1 || loRowsSchedule.Length >= 1)
                            {
                                return;
                            }
                        }
                        roRuleSet = (from row in oDscolumnNames.Tables[0].AsEnumerable() where row.Field<string>("COL_NAME") == "RULE_SET_NAME" select new { value = row["LINK"] }).Single().value.ToString();
                    }
                    // Worked case: one "(Planned)" column was selected and RULE_SET_NAME was added
                    // with it, so iRuleSetItems is 1 and iRuleSetNameAddedDirectly is 0.
                    // Deselecting that column drops the count to 0 and queues RULE_SET_NAME, and
                    // both rows go unless marked mandatory.
                    if (iRuleSetItems == 0 && iRuleSetNameAddedDirectly == 0)
                    {
                        roRuleSet = (from row in oDscolumnNames.Tables[0].AsEnumerable() where row.Field<string>("COL_NAME") == "RULE_SET_NAME" select new { value = row["LINK"] }).Single().value.ToString();
                    }

                    if (arrSelRows.Length > 0) arrSelRows += ",";
                    arrSelRows += oRow["LINK"].ToString();
                    if (!roRuleSet.Equals(string.Empty))
                    {
                        arrSelRows += "," + roRuleSet;
                        roRuleSet = string.Empty;
                    }
                }
                if (arrSelRows.Length == 0) return;

                if (oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count > 0 && oDsSelcolumnNames.Tables[0].Rows.Count > 0)
                {
                    // Mandatory rows are filtered out here, so they stay selected even when
                    // chosen.
                    loRows = oDsSelcolumnNames.Tables[0].Select("LINK in(" + arrSelRows + ") and MANDATORY <> 1");
                }
                if (loRows != null && loRows.Length != 0)
                {
                    DataRow oRowToAdd = null;
                    foreach (DataRow oRwItem in loRows)
                    {
                        oRowToAdd = oDscolumnNames.Tables[0].NewRow();
                        oRowToAdd["LINK"] = oRwItem["LINK"];
                        oRowToAdd["FIELD"] = oRwItem["FIELD"];
                        oRowToAdd["MANDATORY"] = oRwItem["MANDATORY"];
                        oRowToAdd["COL_NAME"] = oRwItem["COL_NAME"];
                        oRowToAdd["IS_CUSTOM"] = oRwItem["IS_CUSTOM"];
                        oRowToAdd["SHOW_COLUMN"] = oRwItem["SHOW_COLUMN"];
                        oRowToAdd["DEFAULT_COLUMN"] = oRwItem["DEFAULT_COLUMN"];
                        // Removing rows while iterating works because Select returned a separate
                        // array of rows.
                        oDsSelcolumnNames.Tables[0].Rows.Remove(oRwItem);
                    }
                    oDsSelcolumnNames.Tables[0].AcceptChanges();
                    oDscolumnNames.Tables[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
            finally
            {
                loRows = null;
            }
        }
        #endregion

        #region SelectProject

        /// <summary>
        /// Asks for a project through SelectProject, which updates iOrderId and sOrderNo by
        /// reference. Page 3 takes the choice only for a positive id, and Next opens when the
        /// column mapping is also done; IsProjectValid runs either way.
        /// </summary>
        private void btnProject3_Click(object sender, EventArgs e)
        {
            try
            {
                SelectProject(ref iOrderId, ref sOrderNo);

                if (iOrderId > 0)
                {
                    txtProject3.Tag = iOrderId;
                    txtProject3.Text = sOrderNo.ToString();
                    if (iLinkValidated == 1) wpPage3.AllowNext = true;
                }

                IsProjectValid();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }

        /// <summary>
        /// Unlike page 3, the page 4 box takes whatever id and number SelectProject leaves, without
        /// checking for a positive id.
        /// </summary>
        private void btnProject4_Click(object sender, EventArgs e)
        {
            try
            {
                SelectProject(ref iOrderId, ref sOrderNo);

                txtProject4.Tag = iOrderId;
                txtProject4.Text = sOrderNo.ToString();

                IsProjectValid();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message,
                        "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        #endregion
    }
}
