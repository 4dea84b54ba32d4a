/*
 * Validates and prepares rows of a spreadsheet that is being imported into a work breakdown, then
 * shows the result as a task tree. Each origin and task check runs one lookup through
 * oTools.GetData and returns its result code, or -1 when no row matches or an exception occurs,
 * with the message placed in the ref error string. GetTaskIDsString stages the sheet's task ids in
 * WBS_BULK_UPDATE_TASKIDS under the shared iSharedWbsId. GetMissingColValuesFromDB joins against
 * that staging table, so it must run after the staging for the same id. Row checks write their
 * message into EWI and set TYPE1 to 2 on each failing row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ImportWizard;
using Shared;
using DevExpress.XtraWizard;
using WMsg;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;

namespace ImportWizard
{
    public partial class frmExportToWBS : Form
    {
        #region "DocOriginator"

        /// <summary>
        /// Picks the master table from the first letter of the trimmed origin type (I, V, O or C)
        /// and looks for a code equal to the part of the name before any '('. It returns the
        /// GetData result on a match and -1 otherwise. Example: name "P01 (Piping)" with type
        /// "Vendor" queries VENDOR_HDR_MST for VENDOR_CODE LIKE N'P01'. The letter test is
        /// case-sensitive, so "vendor" falls through to -1. Because LIKE is used, % or _ in a name
        /// act as wildcards.
        /// </summary>
        private int CheckOriginNameExisting(string sOriginName, string sOriginType, ref string sErr)
        {
            try
            {
                int iRet = -1;
                string[] sSelSQL = new string[1];
                DataSet oDocOriginNameDs = new DataSet();
                string[] sTempNameArr = null;

                // A name without '(' splits into one element holding the whole string, so index 0
                // always exists. A null name throws here and ends in the catch with -1.
                sTempNameArr = sOriginName.Split(new Char[] { '(' });
                string sOriginNametoCompare = string.Empty;

                sOriginNametoCompare = sTempNameArr[0].Trim().ToString();

                if (sOriginType.Trim().StartsWith("I") == true)
                {
                    //Discipline_Code
                    sSelSQL[0] = @"*,SELECT * FROM DISCIPLINE_MSTR WHERE DISPLN_CODE LIKE N'" + sOriginNametoCompare.ToString().Replace("'", "''") + "' ";
                    iRet = oTools.GetData(oTools.Native, sSelSQL, ref oDocOriginNameDs, ref sErr);

                    // A query that succeeds but finds no row is still turned into -1, so callers
                    // see one failure value for "not found" and for "query failed".
                    if (oDocOriginNameDs == null || oDocOriginNameDs.Tables.Count == 0 || oDocOriginNameDs.Tables[0].Rows.Count == 0)
                    {
                        iRet = -1;
                    }
                }
                else if (sOriginType.Trim().StartsWith("V") == true)
                {
                    //Vendor_Code
                    sSelSQL[0] = @"*,SELECT * FROM VENDOR_HDR_MST WHERE VENDOR_CODE LIKE N'" + sOriginNametoCompare.ToString().Replace("'", "''") + "' ";
                    iRet = oTools.GetData(oTools.Native, sSelSQL, ref oDocOriginNameDs, ref sErr);

                    if (oDocOriginNameDs == null || oDocOriginNameDs.Tables.Count == 0 || oDocOriginNameDs.Tables[0].Rows.Count == 0)
                    {
                        iRet = -1;
                    }
                }
                else if (sOriginType.Trim().StartsWith("O") == true)
                {
                    //OtherUnit_Code
                    sSelSQL[0] = @"*,SELECT * FROM OTHUNIT_HDR_MSTR WHERE OTHER_UNIT_CODE LIKE N'" + sOriginNametoCompare.ToString().Replace("'", "''") + "'";                    
                    iRet = oTools.GetData(oTools.Native, sSelSQL, ref oDocOriginNameDs, ref sErr);

                    if (oDocOriginNameDs == null || oDocOriginNameDs.Tables.Count == 0 || oDocOriginNameDs.Tables[0].Rows.Count == 0)
                    {
                        iRet = -1;
                    }
                }
                else if (sOriginType.Trim().StartsWith("C") == true)
                {
                    //Customer_Code
                    sSelSQL[0] = @"*,SELECT * FROM CUSTOMER_MSTR WHERE CUSTOMER_CODE LIKE N'" + sOriginNametoCompare.ToString().Replace("'", "''") + "'";
                    iRet = oTools.GetData(oTools.Native, sSelSQL, ref oDocOriginNameDs, ref sErr);

                    if (oDocOriginNameDs == null || oDocOriginNameDs.Tables.Count == 0 || oDocOriginNameDs.Tables[0].Rows.Count == 0)
                    {
                        iRet = -1;
                    }
                }
                else
                {
                    iRet = -1;
                }
                return iRet;
            }
            catch (Exception oEx)
            {
                sErr = oEx.Message;
                return -1;
            }
        }

        /// <summary>
        /// Unlike the name check, this compares the whole trimmed type against DESCR in
        /// DOC_ORG_MSTR, not just its first letter. It returns the GetData code on a match and -1
        /// when nothing matches or an exception occurs.
        /// </summary>
        private int CheckOriginTypeExisting(string sOriginType, ref string sErr)
        {
            try
            {
                int iRet = -1;
                string[] sSelSQL = new string[1];
                DataSet oDocOriginTypeDs = new DataSet();

                sSelSQL[0] = @"*,SELECT * FROM DOC_ORG_MSTR WHERE DESCR LIKE N'" + sOriginType.Trim().ToString().Replace("'", "''") + "'";
                iRet = oTools.GetData(oTools.Native, sSelSQL, ref oDocOriginTypeDs, ref sErr);

                if (oDocOriginTypeDs == null || oDocOriginTypeDs.Tables.Count == 0 || oDocOriginTypeDs.Tables[0].Rows.Count == 0)
                {
                    iRet = -1;
                }

                return iRet;

            }
            catch (Exception oEx)
            {
                sErr = oEx.Message;
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Returns -1 in three cases: a non-numeric id, without querying at all; a first matching
        /// row whose STATUS is 4; or an exception, such as STATUS text that is not an integer.
        /// Otherwise it returns the GetData code. A missing row or an empty STATUS also keeps that
        /// code. Example: "12a" gives -1 with "Invalid task identifier"; "12" with STATUS "4" gives
        /// -1.
        /// </summary>
        private int GetTaskSatus(string sTaskId, ref string sErr)
        {
            try
            {
                int iRet = -1;
                string[] sSelSql = new string[1];
                DataSet oDsTaskId = new DataSet();
                int iStatus = -1;

                long lTaskId;
                // Parsing to long first means only digits reach the concatenated WHERE clause.
                if (!long.TryParse(sTaskId, out lTaskId))
                {
                    sErr = "Invalid task identifier";
                    return -1;
                }

                sSelSql[0] = @"*,SELECT * FROM WBS_DETAILS WHERE TASK_ID=" + lTaskId;
                iRet = oTools.GetData(oTools.Native, sSelSql, ref oDsTaskId, ref sErr);

                if (oDsTaskId != null && oDsTaskId.Tables.Count > 0 && oDsTaskId.Tables[0].Rows.Count > 0 && oDsTaskId.Tables[0].Rows[0]["STATUS"].ToString() != string.Empty)
                {
                    iStatus = Convert.ToInt32(oDsTaskId.Tables[0].Rows[0]["STATUS"].ToString());
                    if (iStatus == 4)
                    {
                        iRet = -1;
                    }
                }

                return iRet;
            }
            catch (Exception oEx)
            {
                sErr = oEx.Message;
                return -1;
            }
        }

        /// <summary>
        /// Works on a copy, so the caller's dataset keeps all its columns. It strips the copy down
        /// to TASK_ID and WBS_ID and keeps it in oDsTaskIds. It then hands BulkCopy the rows for
        /// WBS_BULK_UPDATE_TASKIDS together with a DELETE for the current iSharedWbsId. Any
        /// BulkCopy result other than 1 throws, using the text BulkCopy left in sSelSql as the
        /// message.
        /// </summary>
        private void GetTaskIDsString(DataSet oDsLoc)
        {
            oDsTaskIds = new DataSet();
            oDsTaskIds = oDsLoc.Copy();
            string sSelSql = string.Empty;

            string[] ssErr = new string[1];

            for (int iCols = 0; iCols < oDsTaskIds.Tables[0].Columns.Count; iCols++)
            {
                if (oDsTaskIds.Tables[0].Columns[iCols].ColumnName != "TASK_ID" && oDsTaskIds.Tables[0].Columns[iCols].ColumnName != "WBS_ID")
                {
                    oDsTaskIds.Tables[0].Columns.Remove(oDsTaskIds.Tables[0].Columns[iCols]);
                    // Removing a column shifts the later ones left, so the index steps back to
                    // recheck the same position. Example: with A, TASK_ID, B, removing A moves
                    // TASK_ID to index 0. Without the step back, the loop would go on to index 1
                    // and skip TASK_ID.
                    iCols--;
                }
            }
            string[] ssSql = new string[1];
            ssSql[0] = "DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE WBS_ID = " + iSharedWbsId ;
            if (oTools.BulkCopy(oDsTaskIds, ssSql, ssErr, "WBS_BULK_UPDATE_TASKIDS", ref sSelSql) != 1) throw (new Exception(sSelSql));
        }

        /// <summary>
        /// Adds one column to the sheet table and fills it from WBS_DETAILS rows whose TASK_ID is
        /// staged for iSharedWbsId. An iColAvail of 1 adds SHEET_NO and 2 adds DOC_NO. Any other
        /// value adds and fills nothing but still returns 1. If the sheet already has that column,
        /// Add throws and the method returns -1.
        /// </summary>
        private int GetMissingColValuesFromDB(int iColAvail, ref DataSet oDsExcel, ref string sErr)
        {
            string[] ssSql = new string[1];
            DataSet oDsMissingColFromDB = new DataSet();
            DataRow[] oFoundRows;
            int iRet = -1;
            int iTaskId = 0;
            DataColumn oCol = new DataColumn();

            try
            {
                ssSql[0] = "*, Select TASK_ID,DOC_NO,SHEET_NO from WBS_DETAILS WHERE EXISTS" +
                         "(SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " +  iSharedWbsId + 
                         " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_DETAILS.TASK_ID)"; 

                iRet = oTools.GetData(oTools.Native, ssSql, ref oDsMissingColFromDB, ref sErr);

                // A -1 from GetData keeps GetData's own error text. Other non-1 codes and empty
                // results get message M_6133 instead.
                if (iRet == -1)
                {
                    return -1;
                }

                if (iRet != 1 || oDsMissingColFromDB == null || oDsMissingColFromDB.Tables.Count < 1 || oDsMissingColFromDB.Tables[0].Rows.Count < 1)
                {
                    sErr = MsgManager.GetMessage("M_6133");
                    return -1;
                }

                if (iColAvail == 1)
                {
                    oCol = new DataColumn("SHEET_NO", typeof(string));
                    oDsExcel.Tables[0].Columns.Add(oCol);
                }
                else if (iColAvail == 2)
                {
                    oCol = new DataColumn("DOC_NO", typeof(string));
                    oDsExcel.Tables[0].Columns.Add(oCol);
                }
              
                // Marks all rows Unchanged, so the added column does not leave rows counted as
                // pending edits.
                oDsExcel.Tables[0].AcceptChanges();

                foreach (DataRow odr in oDsExcel.Tables[0].Rows)
                {
                    // A failed parse sets iTaskId to 0, so such a row is looked up as TASK_ID 0.
                    // Rows with no match keep DBNull in the new column.
                    int.TryParse(odr["TASK_ID"].ToString(), out iTaskId);
                   
                    oFoundRows = oDsMissingColFromDB.Tables[0].Select("TASK_ID=" + iTaskId);

                    if (oFoundRows.Length > 0)
                    {
                        if (iColAvail == 1)
                        {
                            odr["SHEET_NO"] = oFoundRows[0]["SHEET_NO"];
                        }
                        else if (iColAvail == 2)
                        {
                            odr["DOC_NO"] = oFoundRows[0]["DOC_NO"];
                        }
                    }
                }

                // Marks the filled values as accepted, so they also don't show as row edits.
                oDsExcel.Tables[0].AcceptChanges();
                                
                sErr = string.Empty;
                return 1;
            }
            catch (Exception oEx)
            {
                sErr = oEx.Message;
                return -1;
            }
            finally
            {
                ssSql = null;
                oDsMissingColFromDB = null;
                oFoundRows = null;
                oCol = null;
            }
        }

        /// <summary>
        /// Builds one SELECT per table and runs them all in a single GetData call. The field list i
        /// is joined by commas, followed by FROM table i and, when present, WHERE constraint i.
        /// Example: fields {{"TASK_ID","DOC_NO"}}, tables {"WBS_DETAILS"} and constraints
        /// {"WBS_ID=5"} give "*,SELECT TASK_ID,DOC_NO FROM WBS_DETAILS WHERE WBS_ID=5". Constraints
        /// may be null or shorter than the tables. It returns true only when GetData returns a
        /// positive code.
        /// </summary>
        private bool SelectGeneric(string[][] vsFieldNames, string[] vsTableNames, string[] vsConstraints, ref DataSet roDs, ref string rsErr)
        {
            /*********************************************************************
                . Builds Select SQL  for given data and returns datset
            *********************************************************************/
            roDs = null;
            rsErr = string.Empty;
            int iRet;
            try
            {
                if (vsTableNames == null || vsTableNames.Length == 0 || vsFieldNames == null)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6285"), (int)ImportWizard.MsgVal.INVALID_TABLE_NAME, true);
                    return false;
                }
                if (vsFieldNames.Length != vsTableNames.Length)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6337"), (int)ImportWizard.MsgVal.INVALID_TBLE_FIELDS, true);
                    return false;
                }

                // The early returns above leave before the status text and wait cursor are set.
                // From here on, the reset after the catch restores both whether the query succeeds
                // or throws.
                oTools.Msg("Collecting data...");
                Cursor.Current = Cursors.WaitCursor;

                int i;
                string[] ssSql = new string[vsFieldNames.Length];
                for (i = 0; i < vsFieldNames.Length; i++)
                {
                    ssSql[i] = "*,SELECT ";
                    foreach (string rs in vsFieldNames[i])
                        ssSql[i] += rs + ",";
                    if (ssSql[i].Substring(ssSql[i].Length - 1) == ",") ssSql[i] = ssSql[i].Substring(0, ssSql[i].Length - 1); //remove last comma
                    ssSql[i] += " FROM " + vsTableNames[i];
                    if (vsConstraints != null && vsConstraints.Length > i && vsConstraints[i].Trim() != string.Empty)
                        ssSql[i] += " WHERE " + vsConstraints[i].Trim();
                }

                iRet = oTools.GetData(oTools.Native, ssSql, ref roDs, ref rsErr);
            }
            catch (Exception e)
            {
                rsErr = rsErr + "\n\nError:" + e.Message;
                iRet = -1;
                // A failure while logging is swallowed, so the caller still gets false along with
                // the original error text.
                try { oTools.ErrorLog(e.ToString(), e.Message, " ", this.Name, " WorkBreakdown"); }
                catch { }
            }
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return iRet > 0;
        }

        # region Mapping and default values

        /// <summary>
        /// Returns how many rows were flagged, or -1 on an exception. A row is flagged when TASK_ID
        /// is blank, not numeric, or appears more than once. Every copy of a repeated id is
        /// flagged, so two rows with id 7 add 2. Each row gets at most one message. The table must
        /// already have EWI and TYPE1 columns.
        /// </summary>
        private int FindDuplicateTaskId(ref DataSet oDs, ref string sEror)
        {
            int iDupCount = 0;

            DataRow[] oFoundRows = null;
            try
            {
                foreach (DataRow odr in oDs.Tables[0].Rows)
                {
                    if (odr["TASK_ID"].ToString().Trim().Equals(String.Empty))
                    {
                        odr["EWI"] = "Task Identifier cannot be left as blank";
                        odr["TYPE1"] = 2;
                        iDupCount++;
                    }
                    else
                    {
                        if (!Shared.Tools.IsNumeric(odr["TASK_ID"].ToString().Trim()))
                        {
                            odr["EWI"] = "Task Identifier must be a number ; ";
                            odr["TYPE1"] = 2;
                            iDupCount++;
                        }
                        else
                        {
                            // Select compares the value through the column's type, so the numeric
                            // check above keeps the filter expression well formed.
                            oFoundRows = oDs.Tables[0].Select("TASK_ID=" + odr["TASK_ID"]);
                            if (oFoundRows.Length > 1)
                            {
                                odr["EWI"] = "Task Identifier cannot be duplicated";
                                odr["TYPE1"] = 2;
                                iDupCount++;
                            }
                        }
                    }
                }

                return iDupCount;
            }
            catch (Exception oEx)
            {
                sEror = oEx.Message;
                return -1;
            }
            finally
            {
                oFoundRows = null;
            }
        }

        /// <summary>
        /// Starts by setting the flag to false, so a blank field reports invalid and leaves the ref
        /// date untouched. For a non-blank field, the flag and the parsed date come from
        /// oFormatter.ForceFormat.
        /// </summary>
        private void ParseDateObject(DataRow roRow, string vsDateField, ref bool rbIsDateValid, ref DateTime rdtmDateParsed, string vsErrorMsg)
        {
            string sDate;
            string sDateParseErr = string.Empty;
            rbIsDateValid = false;

            sDate = roRow[vsDateField].ToString().Trim();
            if (sDate != string.Empty)
            {
                rbIsDateValid = oFormatter.ForceFormat(sDate, ref rdtmDateParsed, ref sDateParseErr);
                if (!rbIsDateValid)
                    vsErrorMsg = "Invalid date time in the field" + vsDateField;
            }
        }
        # endregion

        /// <summary>
        /// Gets the saved link id from FindLinkId and, when it is positive, reads the WRENCH_FIELD
        /// to EXCEL_COL pairs for that link. Any exception is ignored.
        /// </summary>
        private void FillSavedLinks()
        {
            string[] ssSQL = new string[1];
            string sErr = "";
            DataSet oDs = new DataSet();
            int iOutput = 0;
            int iLinkId = 0;
            try
            {
                FindLinkId(ref iLinkId);
                if (iLinkId > 0)
                {
                    ssSQL[0] = "*,SELECT WRENCH_FIELD,EXCEL_COL FROM  TASK_SEQ_LINK_DET WHERE LINK_ID=" + iLinkId;
                    iOutput = oTools.GetData(oTools.Native, ssSQL, ref oDs, ref sErr);
                    if (oDs.Tables.Count > 0)
                    {
                        if (oDs.Tables[0].Rows.Count > 0)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets iLinkId from LINK_ID in the first returned row and leaves it unchanged when no
        /// table or row comes back. An exception resets it to 0, so callers that test for greater
        /// than 0 skip the link lookup.
        /// </summary>
        private void FindLinkId(ref int iLinkId)
        {
            string[] ssSQL = new string[1];
            string sErr = "";
            DataSet oDs = new DataSet();
            int iOutput = 0;

            try
            {
                iOutput = oTools.GetData(oTools.Native, ssSQL, ref oDs, ref sErr);
                if (oDs.Tables.Count > 0)
                {
                    if (oDs.Tables[0].Rows.Count > 0)
                    {
                        iLinkId = Convert.ToInt32(oDs.Tables[0].Rows[0]["LINK_ID"].ToString());
                    }
                }
            }
            catch (Exception)
            {
                iLinkId = 0;
            }
        }

        /// <summary>
        /// Checks that the document number sDocNo and sheet number sSheetNo of the task iTaskID
        /// are free, by the rules of the wizard's check (frmImportWizard.TaskHelpers.cs:376) without its
        /// last step, which needs the wizard's import set: a sheet number needs a document number;
        /// no other task of oDtTasks, no document linked to another task (oDsDoc table 1) and no
        /// task of another WBS (oDsDoc table 0) holds the number, or the pair when a sheet is
        /// given. Returns 1 when free, 0 with the reason in sMsg, -1 with the error in sMsg.
        /// </summary>
        private int ValidateDoc_Sheet_No_Reservation(string sDocNo, string sSheetNo, int iTaskID, DataTable oDtTasks, DataSet oDsDoc, ref string sMsg)
        {
            try
            {
                sMsg = string.Empty;
                bool bSheet = sSheetNo.Trim().Length > 0;
                if (sDocNo.Trim().Length == 0)
                {
                    if (bSheet) sMsg = "Sheet number cannot be reserved without document number;";
                    return bSheet ? 0 : 1;
                }
                string sOther = "DOC_NO='" + oTools.CompileSQL(sDocNo) + "' AND TASK_ID<>" + iTaskID;
                string sPair = sOther + " AND SHEET_NO='" + oTools.CompileSQL(sSheetNo) + "'";
                string sNoSheet = sOther + " AND (SHEET_NO IS NULL OR SHEET_NO='')";
                DataRow[] arrLinked = oDsDoc.Tables[1].Select(bSheet ? sPair : sOther);
                if (oDtTasks.Select(bSheet ? sPair : sOther).Length > 0)
                    sMsg = bSheet ? "This document number is already reserved with a sheet number in another task ." : "This document number is already reserved with another task .";
                else if (arrLinked.Length > 0)
                    sMsg = bSheet ? " This document number and sheet number combination is already linked to another task."
                        : arrLinked[0]["SHEET_NO"].ToString().Trim() != "" && arrLinked[0]["SHEET_NO"].ToString().Trim() != "0"
                        ? " This document number is already linked to another task with sheet number combination." : " This document number is already linked to another task.";
                else if (oDsDoc.Tables[0].Select(sNoSheet).Length > 0)
                    sMsg = bSheet ? " This document number is already reserved with out sheet number in another task." : " This document number is already reserved to another task.";
                else if (oDsDoc.Tables[0].Select(bSheet ? sPair : sOther).Length > 0)
                    sMsg = bSheet ? " This document number and sheet number combination is already reserved in another task." : " This document number is already reserved with a sheet number combination in another task.";
                return sMsg.Length == 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Acts only when iIsFromOutSideWrn is 0. In that case it binds xtlTasks to the first
        /// table's default view, so the tree nests each row under the row whose TASK_Id equals its
        /// PARENT_Id. Errors are shown in a message box, not thrown.
        /// </summary>
        private void FetchWBSFromExcel(ref DataSet oDsTemp)
        {
            try
            {
                if (iIsFromOutSideWrn == 0)
                {
                    // The key and parent fields are set before DataSource, so the first build of
                    // the tree already uses them.
                    xtlTasks.KeyFieldName = "TASK_Id";
                    xtlTasks.ParentFieldName = "PARENT_Id";
                    xtlTasks.DataSource = oDsTemp.Tables[0].DefaultView;
                }
            }
            catch (Exception oEx)
            {
                MessageBox.Show(oEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
