/*
 * Handles the cleanup side of an import held in in-memory ADO.NET tables, plus a lookup of the
 * project revision series. AddParentTaskToTasks attaches every active, parentless task row to the
 * task id in the form field iParentTaskIdForSubTasks. RemoveRow takes one document row, finds its
 * task, and removes that document and sometimes the whole task and its other documents from the
 * TASKS, WRENCH_EXCEL_TASK and WRENCH_EXCEL_DOCS tables and from a separate document table. For
 * each removed item, RemoveRow calls FillHelpGrid, which appends a row with a message to the
 * shared oDtHelps table and builds that table through CreateHelpDataSet on first use.
 * CollectProjectRevisionSeries reads REV_SERIES_ID through oTools.GetData and falls back to 1 when
 * the value is missing or not usable.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Assigns the parent task to every active top-level task.
        /// </summary>
        private int AddParentTaskToTasks(ref DataSet oDsTaskDetails, ref DataTable oDtTask, ref string sErr)
        {
            // On success the method returns 1. Any exception puts its message into sErr and
            // returns -1, and the rows changed before the failure keep their new values.
            try
            {
                // Rows that already have a PARENT_ID, or whose ROW_STATUS is not 'A', are left
                // alone. Select returns the table's own row objects, so the assignments below
                // change the table itself.
                DataRow[] oDrs = oDsTaskDetails.Tables["TASKS"].Select("ROW_STATUS='A' AND PARENT_ID IS NULL");
                for (int i = 0; i < oDrs.Length; i++)
                {
                    // Every matched row gets the same value, which is whatever the form field
                    // holds when this runs.
                    oDrs[i]["PARENT_ID"] = iParentTaskIdForSubTasks;
                }
                // AcceptChanges marks the edited rows Unchanged, so a later GetChanges or RowState
                // check will not see these edits as modifications.
                oDsTaskDetails.AcceptChanges();
                return 1;
            }
            catch (Exception er)
            {
                sErr = er.Message;
                return -1;
            }
        }

        /// <summary>
        /// Appends one row to oDtHelps for a failed item. sObjType decides which extra columns are
        /// filled. "TASK" copies task columns from the first matching oDtExcelTaskDetails row.
        /// "SPECTER" copies the task name from that match plus the document arguments. "DOC" copies
        /// the document arguments. Any other value sets only the four common columns, and every
        /// unset column stays DBNull.
        /// </summary>
        private void FillHelpGrid(Int32 iTaskID, String sTaskName, String sDocNumb, String sDocDesc, String sDocGenalogy, String sDocRevNo, 
                                 String sDocSheetNo, String sDocFilePath, String sLinkType, String sObjType, String sErrMsg)
        {
            // drs stays null when oDtExcelTaskDetails is null or empty, and the DOC branch below
            // checks for that.
            DataRow[] drs = null;
            try
            {
                // The table is built on first use. A table object that exists but has no columns
                // is rebuilt too.
                if (oDtHelps == null || oDtHelps.Columns.Count < 1)
                {
                    CreateHelpDataSet();
                }

                // NewRow gives a row with oDtHelps' schema that stays detached until Rows.Add
                // below.
                DataRow oRow = oDtHelps.NewRow();

                oRow["TASK_ID"] = iTaskID.ToString();
                oRow["Task Name"] = sTaskName;
                oRow["Document Number"] = sDocNumb;
                // Comments holds the failure text that the caller passes in.
                oRow["Comments"] = sErrMsg;

                if (oDtExcelTaskDetails != null && oDtExcelTaskDetails.Rows.Count > 0)
                {
                    // The filter is built by joining the integer id into the string. Only the
                    // first match, drs[0], is read below.
                    drs = oDtExcelTaskDetails.Select("TASK_ID=" + iTaskID);

                    if (sObjType == "TASK")
                    {
                        if (drs.Length > 0)
                        {
                            // Source columns in oDtExcelTaskDetails are named with a trailing
                            // backslash and W, the C# literal "\\W". The help grid uses display
                            // names instead.
                            oRow["Task serial number"] = drs[0]["TASK_SL_NO\\W"].ToString();
                            oRow["Task Genealogy"] = drs[0]["TASK_GENEALOGY\\W"].ToString();
                            oRow["Task Code"] = drs[0]["TASK_CODE\\W"].ToString();
                            oRow["Task Revision Number"] = drs[0]["TASK_REVNO\\W"].ToString();
                            oRow["Document Number(TASK)"] = drs[0]["DOC_NO\\W"].ToString();
                            oRow["Client Document Number"] = drs[0]["CLIENT_DOC_NO\\W"].ToString();
                            oRow["Vendor Document Number"] = drs[0]["VENDOR_DOC_NO\\W"].ToString();
                            oRow["Task Status"] = drs[0]["TASK_STATUS\\W"].ToString();
                        }
                    }
                    else if (sObjType == "SPECTER")
                    {
                        if (drs.Length > 0)
                        {
                            // When a match exists, the task name from the Excel details replaces
                            // the sTaskName argument.
                            oRow["Task Name"] = drs[0]["TASK_NAME\\W"].ToString();
                            oRow["File Path"] = sDocFilePath;
                            oRow["Link Type"] = sLinkType;
                            oRow["Document Genealogy"] = sDocGenalogy;
                            oRow["Document Description"] = sDocDesc;
                            oRow["Sheet Number"] = sDocSheetNo;
                            oRow["Revision Number"] = sDocRevNo;
                            oRow["File Path"] = sDocFilePath;
                            oRow["Link Type"] = sLinkType;
                        }
                    }
                }

                // The DOC branch sits outside the details-table check, so document columns are
                // filled even when no Excel task details are loaded.
                if (sObjType == "DOC")
                {
                    // The task name is taken from the Excel details only when a match was found
                    // and the caller passed a non-empty name. Otherwise the name from the argument
                    // stays.
                    if (drs != null && drs.Length > 0 && sTaskName.Length > 0)
                    {
                        oRow["Task Name"] = drs[0]["TASK_NAME\\W"].ToString();
                    }
                    oRow["Document Genealogy"] = sDocGenalogy;
                    oRow["Document Description"] = sDocDesc;
                    oRow["Sheet Number"] = sDocSheetNo;
                    oRow["Revision Number"] = sDocRevNo;
                    oRow["File Path"] = sDocFilePath;
                    oRow["Link Type"] = sLinkType;
                }

                // The row is added and then accepted, so help rows are never left in the Added
                // state.
                oDtHelps.Rows.Add(oRow);
                oDtHelps.AcceptChanges();
            }
            catch (Exception er)
            {
                // Logging has its own empty catch, so FillHelpGrid never throws to its caller. If
                // the failure happens before Rows.Add, no help row is added.
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, string.Empty, this.Name, "WBS");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// oRow is the document row that failed, and it supplies TASK_ID, LINK_TYPE and SL_NO. The
        /// method returns 1 when it runs to the end, even if nothing matched, and -1 after a logged
        /// exception. sErr is only read here, to append to help messages.
        /// </summary>
        private int RemoveRow(ref DataTable oDtDoc, ref DataSet oDsTasksCopys, DataRow oRow, ref string sErr)
        {
            DataRow[] oDrs = null;
            int iRetVal = -1;
            try
            {
                // Values are converted through ToString, so a DBNull id or link type becomes ""
                // and Convert.ToInt32 throws. The catch below handles it and the method returns
                // -1.
                int iTask_ID = Convert.ToInt32(oRow["TASK_ID"].ToString());
                int iLinnkType = Convert.ToInt32(oRow["LINK_TYPE"].ToString());
                String sTaskName = string.Empty;
                
                // If the task is not in TASKS, no branch runs, nothing is removed, and the method
                // still returns 1.
                oDrs = oDsTasksCopys.Tables["TASKS"].Select("TASK_ID=" + iTask_ID);

                if (oDrs.Length > 0)
                {
                    sTaskName = oDrs[0]["TASK_NAME"].ToString();

                    // The branch depends on the task's STATUS and the link type of the failed row.
                    // For STATUS 3 with LINK_TYPE 0, the number of LINK_TYPE=0 documents on the
                    // task decides how much is removed.
                    if (Convert.ToInt32(oDrs[0]["STATUS"].ToString()) == 3 && iLinnkType == 0)
                    {
                        oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID + " AND LINK_TYPE=0");
                        // When exactly one LINK_TYPE=0 document exists, the whole task goes. That
                        // means its TASKS and WRENCH_EXCEL_TASK rows, the document with this
                        // SL_NO, and every LINK_TYPE=1 document. For example, task 7 with one
                        // link-0 document (SL_NO 2) and two link-1 documents produces one TASK
                        // help row and three DOC help rows.
                        if (oDrs.Length == 1)
                        {
                            oDrs = oDsTasksCopys.Tables["TASKS"].Select("TASK_ID=" + iTask_ID);
                            if (oDrs.Length > 0)
                            {
                                // The loop walks the array that Select returned, not the table, so
                                // removing rows inside it does not disturb the enumeration.
                                foreach (DataRow dr in oDrs)
                                {
                                    FillHelpGrid(iTask_ID, dr["TASK_NAME"].ToString(), String.Empty, String.Empty,
                                                 String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, "TASK",
                                                 "Task and its related document addition failed.");
                                    // Rows.Remove takes the row out of the table at once. The
                                    // AcceptChanges after it commits any other pending edits in
                                    // the table.
                                    oDsTasksCopys.Tables["TASKS"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["TASKS"].AcceptChanges();
                                }
                            }
                            // The WRENCH_EXCEL_TASK rows for the task are removed without any help
                            // row being written.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].Select("TASK_ID=" + iTask_ID);
                            if (oDrs.Length > 0)
                            {
                                foreach (DataRow dr in oDrs)
                                {
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].AcceptChanges();
                                }
                            }

                            // The document is matched by both TASK_ID and the SL_NO of the failed
                            // row.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID +
                                                                                    "AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                            if (oDrs.Length > 0)
                            {
                                foreach (DataRow dr in oDrs)
                                {
                                    // In this whole-task case, every oDtDoc row for the task is
                                    // removed, filtered by TASK_ID only.
                                    if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                                    {
                                        DataRow[] oDrsdt = oDtDoc.Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]));
                                        if (oDrsdt.Length > 0)
                                        {
                                            foreach (DataRow drn in oDrsdt)
                                            {
                                                oDtDoc.Rows.Remove(drn);
                                                oDtDoc.AcceptChanges();
                                            }
                                        }
                                    }

                                    // The help message for the failed document ends with the text
                                    // currently in sErr.
                                    FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(), dr["DOC_DESC\\W"].ToString(),
                                                 dr["DOCUMENT_GENEALOGY\\W"].ToString(), dr["P_DOC_REV_NO\\W"].ToString(),
                                                 dr["DOC_SHEET_NO\\W"].ToString(), dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                 "Document addition failed. " + sErr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                }
                            }
                            // Documents with LINK_TYPE=1 on the removed task are dropped too, each
                            // with its own help row.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID + "AND LINK_TYPE=1");
                            if (oDrs.Length > 0)
                            {
                                foreach (DataRow dr in oDrs)
                                {
                                    FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(), dr["DOC_DESC\\W"].ToString(),
                                                 dr["DOCUMENT_GENEALOGY\\W"].ToString(), dr["P_DOC_REV_NO\\W"].ToString(),
                                                 dr["DOC_SHEET_NO\\W"].ToString(), dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                 "Referred document addition failed due to failure in task addition.");
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                }
                            }
                        }
                        else if (oDrs.Length > 1)
                        {
                            // With more than one LINK_TYPE=0 document, the task stays and only the
                            // document with this SL_NO is removed, from both WRENCH_EXCEL_DOCS and
                            // oDtDoc. With zero such documents, neither branch runs and nothing is
                            // removed.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID +
                                                                                    "AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                            if (oDrs.Length > 0)
                            {
                                foreach (DataRow dr in oDrs)
                                {
                                    if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                                    {
                                        // Here oDtDoc is filtered by SL_NO as well, so other
                                        // documents of the same task stay in oDtDoc.
                                        DataRow[] oDrsdt = oDtDoc.Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]) +
                                                                         " AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                                        if (oDrsdt.Length > 0)
                                        {
                                            foreach (DataRow drn in oDrsdt)
                                            {
                                                oDtDoc.Rows.Remove(drn);
                                                oDtDoc.AcceptChanges();
                                            }
                                        }
                                    }

                                    FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(), dr["DOC_DESC\\W"].ToString(),
                                                 dr["DOCUMENT_GENEALOGY\\W"].ToString(), dr["P_DOC_REV_NO\\W"].ToString(),
                                                 dr["DOC_SHEET_NO\\W"].ToString(), dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                 "Document addition falied. " + sErr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                }
                            }
                        }
                    }
                    else if (Convert.ToInt32(oDrs[0]["STATUS"].ToString()) == 4 && iLinnkType == 0)
                    {
                        // For STATUS 4 with LINK_TYPE 0, only tasks whose IS_DOCUMENTTASK is 1 can
                        // be removed whole. Any other value removes just this document. A DBNull
                        // here becomes "" and throws, which the outer catch handles.
                        if (Convert.ToInt16(oDrs[0]["IS_DOCUMENTTASK"].ToString()) == 1)
                        {
                            // The count of LINK_TYPE=0 documents chooses between the two cases
                            // below, the same as in the STATUS 3 path but tested in the opposite
                            // order.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID + " AND LINK_TYPE=0");
                            if (oDrs.Length > 1)
                            {
                                // With several LINK_TYPE=0 documents, only the one with this SL_NO
                                // is removed, and the task stays.
                                oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID +
                                                                                        "AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                                if (oDrs.Length > 0)
                                {
                                    foreach (DataRow dr in oDrs)
                                    {
                                        if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                                        {
                                            DataRow[] oDrsdt = oDtDoc.Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]) +
                                                                             " AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                                            if (oDrsdt.Length > 0)
                                            {
                                                foreach (DataRow drn in oDrsdt)
                                                {
                                                    oDtDoc.Rows.Remove(drn);
                                                    oDtDoc.AcceptChanges();
                                                }
                                            }
                                        }

                                        FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(), dr["DOC_DESC\\W"].ToString(),
                                                     dr["DOCUMENT_GENEALOGY\\W"].ToString(), dr["P_DOC_REV_NO\\W"].ToString(),
                                                     dr["DOC_SHEET_NO\\W"].ToString(), dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                     "Document addition failed." + sErr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                    }
                                }
                            }
                            else if (oDrs.Length == 1)
                            {
                                // With exactly one LINK_TYPE=0 document, the task row, its
                                // WRENCH_EXCEL_TASK rows, this document and its LINK_TYPE=1
                                // documents are all removed, as in the STATUS 3 case.
                                oDrs = oDsTasksCopys.Tables["TASKS"].Select("TASK_ID=" + iTask_ID);
                                if (oDrs.Length > 0)
                                {
                                    foreach (DataRow dr in oDrs)
                                    {
                                        FillHelpGrid(iTask_ID, dr["TASK_NAME"].ToString(), String.Empty, String.Empty,
                                                     String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, "TASK",
                                                     "Task and its related document addition failed.");
                                        oDsTasksCopys.Tables["TASKS"].Rows.Remove(dr);
                                        oDsTasksCopys.Tables["TASKS"].AcceptChanges();
                                    }
                                }
                                oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].Select("TASK_ID=" + iTask_ID);
                                if (oDrs.Length > 0)
                                {
                                    foreach (DataRow dr in oDrs)
                                    {
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].Rows.Remove(dr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_TASK"].AcceptChanges();
                                    }
                                }
                                oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID =" + iTask_ID +
                                                                                        "AND SL_NO =" + Convert.ToInt32(oRow["SL_NO"]));
                                if (oDrs.Length > 0)
                                {
                                    foreach (DataRow dr in oDrs)
                                    {
                                        if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                                        {
                                            // As in the STATUS 3 whole-task case, all oDtDoc rows
                                            // for the task are removed here, not only the matching
                                            // SL_NO.
                                            DataRow[] oDrsdt = oDtDoc.Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]));
                                            if (oDrsdt.Length > 0)
                                            {
                                                foreach (DataRow drn in oDrsdt)
                                                {
                                                    oDtDoc.Rows.Remove(drn);
                                                    oDtDoc.AcceptChanges();
                                                }
                                            }
                                        }

                                        FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(),
                                                    dr["DOC_DESC\\W"].ToString(), dr["DOCUMENT_GENEALOGY\\W"].ToString(),
                                                    dr["P_DOC_REV_NO\\W"].ToString(), dr["DOC_SHEET_NO\\W"].ToString(),
                                                    dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                    "Document addition failed." + sErr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                    }
                                }
                                oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID + "AND LINK_TYPE=1");
                                if (oDrs.Length > 0)
                                {
                                    foreach (DataRow dr in oDrs)
                                    {
                                        FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(),
                                                    dr["DOC_DESC\\W"].ToString(), dr["DOCUMENT_GENEALOGY\\W"].ToString(),
                                                    dr["P_DOC_REV_NO\\W"].ToString(), dr["DOC_SHEET_NO\\W"].ToString(),
                                                    dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                    "Referred document addition failed due to failure in task addition.");
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                        oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When IS_DOCUMENTTASK is not 1, only this SL_NO is removed, however
                            // many documents the task has. TASKS and WRENCH_EXCEL_TASK are not
                            // touched.
                            oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]) +
                                                                                    "AND SL_NO =" + Convert.ToInt32(oRow["SL_NO"]));
                            if (oDrs.Length > 0)
                            {
                                foreach (DataRow dr in oDrs)
                                {
                                    if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                                    {
                                        DataRow[] oDrsdt = oDtDoc.Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"]) +
                                                                         " AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                                        if (oDrsdt.Length > 0)
                                        {
                                            foreach (DataRow drn in oDrsdt)
                                            {
                                                oDtDoc.Rows.Remove(drn);
                                                oDtDoc.AcceptChanges();
                                            }
                                        }
                                    }

                                    FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(),
                                                 dr["DOC_DESC\\W"].ToString(), dr["DOCUMENT_GENEALOGY\\W"].ToString(),
                                                 dr["P_DOC_REV_NO\\W"].ToString(), dr["DOC_SHEET_NO\\W"].ToString(),
                                                 dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                                 "Document addition falied. " + sErr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                    oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other combination, meaning another STATUS or a LINK_TYPE other
                        // than 0, removes only the WRENCH_EXCEL_DOCS row with this SL_NO. oDtDoc
                        // is left as it is, and the help row uses the "Referred document" message.
                        oDrs = oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Select("TASK_ID=" + iTask_ID +
                                                                                "AND SL_NO=" + Convert.ToInt32(oRow["SL_NO"]));
                        if (oDrs.Length > 0)
                        {
                            foreach (DataRow dr in oDrs)
                            {
                                FillHelpGrid(iTask_ID, sTaskName, dr["DOCUMENT_NO\\W"].ToString(),
                                             dr["DOC_DESC\\W"].ToString(), dr["DOCUMENT_GENEALOGY\\W"].ToString(),
                                             dr["P_DOC_REV_NO\\W"].ToString(), dr["DOC_SHEET_NO\\W"].ToString(),
                                             dr["DOC_FILE_PATH\\W"].ToString(), dr["LINK_TYPE\\W"].ToString(), "DOC",
                                             "Referred document addition failed." + sErr);
                                oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].Rows.Remove(dr);
                                oDsTasksCopys.Tables["WRENCH_EXCEL_DOCS"].AcceptChanges();
                            }
                        }
                    }
                }
                // 1 is returned whenever the code gets here, including when the task or document
                // was not found.
                iRetVal = 1;

            }
            catch (Exception er)
            {
                // After an exception, iRetVal stays -1. Removals made before the exception are not
                // undone, because each was already committed with AcceptChanges.
                try
                {
                    oTools.ErrorLog(er.ToString(), er.Message, string.Empty, this.Name, "WBS");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// iRevSeries is always given a value, 1 unless a positive REV_SERIES_ID is read. The
        /// return value is 1 when no exception occurs and -1 otherwise.
        /// </summary>
        private int CollectProjectRevisionSeries(ref int iRevSeries)
        {
            int iFuctRetVal = -1;
            // The default is set before any work, so every exit path, including the catch, leaves
            // a usable series.
            iRevSeries = 1;

            // Only the first element of the two-element array is filled before it is passed to
            // GetData.
            String[] sSQL = new String[2];
            String sErrMsg = String.Empty;
            DataSet oDsRevSeries = new DataSet();
            try
            {
                // The lookup runs only when an order id is set and no project revision id is set.
                // In every other case the method returns 1 with iRevSeries left at 1.
                if (this.iOrderId > 0 && !(this.iProjectRevisionId > 0))
                {
                    //Obtain the revision series
                    sSQL[0] = "*, SELECT REV_SERIES_ID FROM CONFIG_DOC";

                    // A GetData result other than 1, or an empty result table, also leaves the
                    // default of 1 and still returns 1.
                    if (oTools.GetData(oTools.Native, sSQL, ref oDsRevSeries, ref sErrMsg) == 1)
                    {
                        if (oDsRevSeries.Tables[0].Rows.Count > 0)
                        {
                            // Only the first row is read. TryParse sets the value to 0 when
                            // parsing fails, so the reset to 1 is needed. "3" gives 3, while "0",
                            // "-2", "" (from DBNull) or non-numeric text all give 1.
                            if (!Int32.TryParse(oDsRevSeries.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iRevSeries) || iRevSeries <= 0)
                                iRevSeries = 1;
                        }
                    }
                }
                iFuctRetVal = 1;
            }
            catch (Exception)
            {
                // An exception returns -1, but iRevSeries is still reset to 1 so callers that
                // ignore the return code get the default.
                iFuctRetVal = -1;
                iRevSeries = 1;
            }
            finally
            {
                sSQL = null;
                sErrMsg = String.Empty;
                oDsRevSeries = null;
            }
            return iFuctRetVal;
        }
    }
}
