/*
 * Helper routines for the import wizard form that look up reference data through oTools.GetData,
 * check imported task rows, and turn predecessor and successor references into task id lists. Most
 * methods build one query string, call GetData, and count a return of 1 with a non-empty first
 * table as success; otherwise they return -1 or leave their ref outputs as they were. Several
 * methods share form state: oDsCustCommon caches custom characteristics between calls, sOriginCode
 * receives the result of the origin code lookup, and oDsShared.Tables[1] supplies the task rows
 * that ShowValidation compares against. iHasWarning is raised whenever that comparison writes a
 * schedule warning. Exceptions are caught inside each method and are logged through
 * oTools.ErrorLog, turned into a message and return code, or dropped.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using Shared;
using System.Collections.Generic;
using System.Data.OleDb;
namespace ImportWizard
{
    /// <summary>
    /// Form to import the excel file based on the wizard pages
    /// </summary>
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        // /<summary>
        // /Check budget duration as customer weightage (WRENCH_17624)
        // /</summary>

        private void ChkBudDurationAsCustWeight(ref int iBudDurationasCustWeight)
        {
            System.Int32 iReturn = -1;
            string[] args = new string[1];
            string sErrMsg = string.Empty;
            System.Data.DataSet dsBudDuration = new System.Data.DataSet();
            try
            {
                // Reads the configuration flag from CONFIG_WBS. Only the first returned row is
                // used.
                args[0] = "*, SELECT SET_BUD_AS_WEIGHTAGE FROM CONFIG_WBS";
                iReturn = oTools.GetData(oTools.Native, args, ref dsBudDuration, ref sErrMsg);
                if (iReturn == 1 && dsBudDuration != null && dsBudDuration.Tables.Count > 0 && dsBudDuration.Tables[0].Rows.Count > 0)
                {
                    // The caller's value is overwritten only when a row came back. If that text
                    // does not parse, int.TryParse sets the value to 0. If no row came back, the
                    // value passed in is kept.
                    int.TryParse(dsBudDuration.Tables[0].Rows[0]["SET_BUD_AS_WEIGHTAGE"].ToString(), out iBudDurationasCustWeight);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then dropped, so a caller sees a failed read only as
                // an unchanged value.
                oTools.ErrorLog(ex.ToString(), ex.Message, "ChkBudDurationAsCustWeight", this.Name, " frmExportToWBS");
            }
            finally
            {
                args = null;
                dsBudDuration = null;
            }
        }
        /// <summary>
        /// Looks up DOC_ORG_MSTR by description and stores the first row's non-empty CODE in the
        /// form field sOriginCode. The return value is the raw GetData result, so 1 can come back
        /// even when no row matched, and sOriginCode then keeps its earlier value.
        /// </summary>
        private int GetOriginCode(string sOriginType, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                string[] args = new string[1];
                System.Data.DataSet oDsOrigin = new System.Data.DataSet();
                // Only the first matching row is read, even when the LIKE comparison matches
                // several descriptions.
                args[0] = "*,SELECT * FROM DOC_ORG_MSTR WHERE DESCR LIKE N'" + oTools.CompileSQL(sOriginType.Trim().ToString()) + "'";
                iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                if (oDsOrigin != null && oDsOrigin.Tables.Count > 0 && oDsOrigin.Tables[0].Rows.Count > 0 && oDsOrigin.Tables[0].Rows[0]["CODE"].ToString() != string.Empty)
                    sOriginCode = oDsOrigin.Tables[0].Rows[0]["CODE"].ToString();
            }
            catch (Exception)
            {

            }
            // An exception is dropped without logging. iReturn then holds whatever GetData
            // returned before the failure, or -1 if GetData never returned.
            return iReturn;
        }
        /// <summary>
        /// Resolves a system code to its ORD_SYS_ID within the order held in the form field
        /// iOrderId. Returns that id, or -1 for an empty code, a GetData failure, no matching row
        /// or an exception. sErr is cleared on entry and afterwards carries either the M_7073
        /// message text or GetData's error.
        /// </summary>
        private Int32 GetSystemID(string sStmCode, ref string sErr)
        {
            string[] args = null;
            sErr = string.Empty;
            DataSet oDsSysId = null;
            Int32 iRetValue = -1;
            Int32 iReturn = -1;
            try
            {
                if (sStmCode.Length <= 0)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_7073");
                    return iReturn;
                }

                args = new string[1];
                // The order id is taken from form state, so it must be set before this call.
                // Otherwise the lookup runs against whatever order id the field holds.
                args[0] = "*,SELECT ORD_SYS_ID FROM ORDER_SYSTEM WHERE ORDER_ID=" + iOrderId + " AND SYSTEM_CODE=N'" + oTools.CompileSQL(sStmCode) + "'";
                oDsSysId = new DataSet();
                iRetValue = oTools.GetData(oTools.Native, args, ref oDsSysId, ref sErr);
                if (iRetValue == 1)
                {
                    // Convert.ToInt32 on the text of a DBNull ORD_SYS_ID gets an empty string,
                    // which throws. That lands in the catch and yields -1.
                    if (oDsSysId != null && oDsSysId.Tables.Count > 0 && oDsSysId.Tables[0].Rows.Count > 0)
                        iReturn = Convert.ToInt32(oDsSysId.Tables[0].Rows[0]["ORD_SYS_ID"].ToString());
                    else
                        iReturn = -1;
                }
                else
                    iReturn = -1;
                return iReturn;
            }
            catch (Exception ex)
            {
                // The logging call has its own try, so a failing logger cannot escape and the
                // method still returns -1.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
                return iReturn;
            }
            finally
            {
                args = null;
                oDsSysId = null;
            }
        }




        /// <summary>
        /// gets the custom char details
        /// </summary>
        private void getCustomeCharsOfTASK(ref System.Data.DataSet oDs, Int32 iGnoKey, ref string sErr)
        {
            string[] args = null;
            Int32 iRetValue = -1;
            bool blnExists = false;
            try
            {
                // A key of zero or below only sets the M_6255 message and leaves oDs as the caller
                // passed it.
                if (iGnoKey <= 0)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_6255");
                    return;
                }

                // The cache oDsCustCommon is consulted first. When it holds rows whose OBJ_TYPE_ID
                // equals the key, those rows are the result and the database is not queried, so
                // repeat calls for the same key skip the procedure call.
                if (oDsCustCommon != null && oDsCustCommon.Tables.Count > 0 && oDsCustCommon.Tables[0].Rows.Count > 0)
                {
                    DataRow[] rows = oDsCustCommon.Tables[0].Select("OBJ_TYPE_ID =" + iGnoKey);
                    if (rows != null && rows.Length > 0)
                    {
                        // Clone copies the cache's structure only, and Merge then adds just the
                        // selected rows. The new DataSet replaces whatever oDs referenced before.
                        oDs = oDsCustCommon.Clone();
                        oDs.Merge(rows);
                        blnExists = true;
                    }
                    rows = null;
                }

                if (!blnExists)
                {
                    Shared.NucleusEnumerators.ReturnCode_Nucleus lRetVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
                    args = new string[1];
                    // The procedure GET_CUSTOM_CHAR_DETAILS is called with the key, the literal 1
                    // and the login name. On success its tables become oDs.
                    args[0] = "*, GET_CUSTOM_CHAR_DETAILS " + iGnoKey + ",1,N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    iRetValue = oTools.GetData(oTools.Native, args, ref oDs, ref sErr);
                    if (iRetValue == 1) lRetVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.Success;
                    if (lRetVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        // When the cache is empty, its schema is taken from this first successful
                        // result before merging, so later merges line up with the same tables and
                        // columns. Each fetched key is added to the cache, and nothing in these
                        // helpers removes entries from it.
                        if (oDsCustCommon == null || oDsCustCommon.Tables.Count == 0 || oDsCustCommon.Tables[0].Rows.Count == 0)
                        {
                            oDsCustCommon = new DataSet();
                            oDsCustCommon = oDs.Clone();
                        }
                        oDsCustCommon.Merge(oDs);

                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "frmExportToWBS", "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
            finally
            {
                args = null;
            }
        }



        /// <summary>
        /// Turns a comma-separated predecessor list into two comma-separated outputs: TASK_IDs
        /// found by serial number, and link types. For example, "3SS,5" with iStartSerialNo 10
        /// looks up serials 13 and 15, appends their TASK_IDs to sPredTaskIds, and appends "SS,FS"
        /// to sNewPredDetails. Both outputs are appended to, not reset, so any earlier content
        /// stays in front.
        /// </summary>
        private void GetPredTaskIds(string sPredDetails, ref string sPredTaskIds, DataTable oDtTasks, Int32 iStartSerialNo, ref string sNewPredDetails)
        {
            try
            {
                char[] arrChar = { ',' };
                string[] arrPredDetails = sPredDetails.Split(arrChar);

                foreach (string sPredDetail in arrPredDetails)
                {
                    // Each entry is split into its leading digits and the text after them by the
                    // two helpers below. Surrounding spaces are trimmed first.
                    string sSlNo = GetNumberPartFromString(sPredDetail);
                    if (sSlNo.Length > 0)
                    {
                        if (oDtTasks != null && oDtTasks.Rows.Count > 0)
                        {
                            // A positive start serial number offsets every parsed serial. For
                            // example, 3 with a start of 10 becomes 13; a start of 0 or less
                            // leaves the serial as written.
                            if (iStartSerialNo > 0)
                            {
                                sSlNo = (Convert.ToInt32(sSlNo) + iStartSerialNo).ToString();
                            }
                            // The SLNO column is searched first. The sl_no column is tried only
                            // when SLNO found nothing and the table has that column.
                            DataRow[] arrRow = oDtTasks.Select("SLNO=" + sSlNo);
                            if (arrRow == null || arrRow.Length == 0)
                            {
                                if (oDtTasks.Columns.Contains("sl_no"))
                                {
                                    arrRow = oDtTasks.Select("sl_no=" + sSlNo);
                                }
                            }
                            // A comma is added only between ids, so the first id goes in without a
                            // leading separator.
                            if (sPredTaskIds.Length > 0)
                            {
                                sPredTaskIds = sPredTaskIds + ",";
                            }
                            sPredTaskIds = sPredTaskIds + arrRow[0]["TASK_ID"].ToString();
                        }
                    }
                    // Text after the digits is kept as written as the link type, so "5SS" yields
                    // "SS" and "5 FF" yields " FF" after the outer trim. An entry made only of
                    // text still adds its type.
                    string sType = GetStringPartFromString(sPredDetail);
                    if (sType.Length > 0)
                    {
                        if (sNewPredDetails.Length > 0)
                        {
                            sNewPredDetails = sNewPredDetails + ",";
                        }
                        sNewPredDetails = sNewPredDetails + sType;
                    }
                    else if (sSlNo.Length > 0)
                    {
                        // "FS" is the default link type for an entry without link text, so the
                        // link list matches the id list.
                        if (sNewPredDetails.Length > 0)
                        {
                            sNewPredDetails = sNewPredDetails + ",";
                        }
                        sNewPredDetails = sNewPredDetails + "FS";
                    }
                }


            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetPredTaskIds", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
        }
 


        /// <summary>
        /// Rebuilds column sActCol of the first table as a string column. The values are copied
        /// into a temporary column, which Columns.Add creates with the default string type. The
        /// original column is then removed and the temporary column takes its name. The column
        /// therefore moves to the end of the column order.
        /// </summary>
        private void ColumnToString(ref System.Data.DataSet oDsString, string sActCol)
        {
            try
            {
                oDsString.Tables[0].Columns.Add("DOC_NO_DUMMY");
                for (int i = 0; i < oDsString.Tables[0].Rows.Count; i++)
                {
                    // Storing a value in the string column converts it to its text form. DBNull
                    // stays DBNull.
                    oDsString.Tables[0].Rows[i]["DOC_NO_DUMMY"] = oDsString.Tables[0].Rows[i][sActCol];
                }
                oDsString.Tables[0].Columns.Remove(sActCol);
                oDsString.Tables[0].Columns["DOC_NO_DUMMY"].ColumnName = sActCol;
                // AcceptChanges marks every row unchanged, so any pending added or modified row
                // states in the DataSet are cleared as well.
                oDsString.AcceptChanges();
            }
            catch (Exception ex)
            {
                // If the column is missing or the first table does not exist, the error is logged
                // and the DataSet may be left with DOC_NO_DUMMY still present.
                oTools.ErrorLog(ex.ToString(), ex.Message, "ColumnToString", this.Name, " frmExportToWBS");
            }
            finally
            {
                sActCol = null;
            }
        }
        /// <summary>
        /// Returns the leading run of digits of the trimmed input, or an empty string when the
        /// input does not start with a digit. For example, " 12SS " gives "12" and "FS" gives "".
        /// GetStringPartFromString returns the rest of the same input.
        /// </summary>
        private string GetNumberPartFromString(string sInputStr)
        {
            string sOutValue = string.Empty;

            try
            {
                sInputStr = sInputStr.Trim();
                System.Text.RegularExpressions.Match m =
                    new System.Text.RegularExpressions.Regex(@"^[\d]+").Match(sInputStr);
                // Match.Value is an empty string when the pattern does not match, so no separate
                // success check is needed.
                sOutValue = m.Value;

            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetNumberFromString", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
            return sOutValue;
        }
        /// <summary>
        /// Returns what follows the leading digits of the trimmed input, using the match length as
        /// the cut point. For example, "12SS" gives "SS", "12" gives "", and input with no leading
        /// digits comes back whole.
        /// </summary>
        private string GetStringPartFromString(string sInputStr)
        {
            string sOutValue = string.Empty;
            try
            {
                sInputStr = sInputStr.Trim();
                System.Text.RegularExpressions.Match m =
                    new System.Text.RegularExpressions.Regex(@"^[\d]+").Match(sInputStr);
                // With no match, m.Length is 0 and Substring(0) returns the entire trimmed string.
                sOutValue = sInputStr.Substring(m.Length);

            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetNumberFromString", this.Name, "WBS");
                }
                catch
                {
                }
            }
            return sOutValue;
        }

        /// <summary>
        /// This Method is used To Validate the Document and Sheet Reservation
        /// </summary>
        /// <param name="sDocNo">DocumentNo</param>
        /// <param name="sSheetNo">SheetNo</param>
        /// <param name="iTaskID">TaskID</param>
        /// <param name="oDsExcelCopy">DataTable</param>
        /// <param name="oDsDoc">DataSet</param>
        /// <param name="sMsg">Message</param>
        /// <param name="oDsLoc">DataSet to Local</param>
        /// <returns></returns>
        private int ValidateDoc_Sheet_No_Reservation(string sDocNo, string sSheetNo, int iTaskID, System.Data.DataTable oDsExcelCopy,
            System.Data.DataSet oDsDoc, ref string sMsg, System.Data.DataSet oDsLoc)
        {
            DataRow[] arrRow;
            try
            {

                // Return codes are 1 when nothing conflicts, 0 with the reason in sMsg, and -1
                // with the exception text. When both numbers are blank, nothing is checked and 1
                // comes back.
                if (sDocNo.Trim().Length == 0 && sSheetNo.Trim().Length == 0)
                {
                    return 1;
                }

                // A sheet number given without a document number is rejected before any table is
                // searched.
                if (sDocNo.Trim().Length == 0 && sSheetNo.Trim().Length > 0)
                {
                    sMsg = "Sheet number cannot be reserved without document number;";
                    return 0;
                }

                sMsg = string.Empty;


                // First pass, against the grid rows in oDsExcelCopy. Another task that already
                // holds the same document, and the same sheet when one is given, is a conflict.
                if (sSheetNo.Trim().Length > 0)
                {
                    arrRow = oDsExcelCopy.Select(" TASK_ID <> " + iTaskID + " AND DOC_NO='" + oTools.CompileSQL(sDocNo) + "' and SHEET_NO='" + oTools.CompileSQL(sSheetNo) + "'");

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = "This document number is already reserved with a sheet number in another task .";
                        return 0;
                    }

                }
                else
                {
                    arrRow = oDsExcelCopy.Select(" TASK_ID <> " + iTaskID + " AND DOC_NO='" + oTools.CompileSQL(sDocNo) + "'");

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        if (sSheetNo.Trim().Length > 0)
                        {
                            sMsg = "This document number is already reserved with a sheet number in another task .";
                            return 0;
                        }
                        else
                        {
                            sMsg = "This document number is already reserved with another task .";
                            return 0;
                        }
                    }
                }

                //Check The Document and Sheet Number Combination is Already Tagged to A Task if Applied
                if (sDocNo.Trim().Length > 0 && sSheetNo.Trim().Length > 0)
                {

                    // Second pass, against the links in oDsDoc.Tables[1]. Any row for another task
                    // with the same document, and the same sheet when given, is a conflict.
                    arrRow = oDsDoc.Tables[1].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) + "' and SHEET_NO='" + oTools.CompileSQL(sSheetNo) + "' and TASK_ID<>" + iTaskID);
                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = " This document number and sheet number combination is already linked to another task.";
                        return 0;
                    }
                }
                else if (sDocNo.Trim().Length > 0 && sSheetNo.Trim().Length == 0)
                {
                    arrRow = oDsDoc.Tables[1].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) + "' and TASK_ID<>" + iTaskID);
                    if (arrRow != null && arrRow.Length > 0)
                    {
                        // The message says whether the existing link carries a sheet number. A
                        // blank or "0" sheet counts as no sheet.
                        if (arrRow[0]["SHEET_NO"] != DBNull.Value && arrRow[0]["SHEET_NO"].ToString().Trim() != ""
                            && arrRow[0]["SHEET_NO"].ToString().Trim() != "0")
                        {
                            sMsg = " This document number is already linked to another task with sheet number combination.";
                        }
                        else
                        {
                            sMsg = " This document number is already linked to another task.";
                        }
                        return 0;
                    }

                }

                //Check Document and Sheet Number Combination is Already Reserved with other task
                if (sDocNo.Trim().Length > 0 && sSheetNo.Trim().Length == 0)
                {
                    //check whether the doc is reserved and the doc is not belongs to this task
                    arrRow = null;
                    // Third pass, against the reservations in oDsDoc.Tables[0], when no sheet is
                    // given. A reservation of the same document by another task is a conflict, and
                    // the two queries only pick which message is shown.
                    arrRow = oDsDoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                   "' and (SHEET_NO is null OR SHEET_NO='') and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = " This document number is already reserved to another task.";
                        return 0;
                    }


                    arrRow = null;
                    arrRow = oDsDoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) + "' and (SHEET_NO is NOT null OR SHEET_NO<>'')  and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = " This document number is already reserved with a sheet number combination in another task.";
                        return 0;
                    }
                }
                else if (sDocNo.Trim().Length > 0 && sSheetNo.Trim().Length > 0)
                {
                    //check whether the doc is reserved and the doc is not belongs to this task
                    
                    arrRow = null;
                    // When a sheet is given, another task's reservation of the whole document
                    // without a sheet is a conflict. So is its reservation of the exact same
                    // document and sheet. A reservation of the same document under a different
                    // sheet passes.
                    arrRow = oDsDoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                      "' and (SHEET_NO is  null OR SHEET_NO='')  and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = " This document number is already reserved with out sheet number in another task.";
                        return 0;
                    }


                    arrRow = null;
                    arrRow = oDsDoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                   "' and SHEET_NO ='" + oTools.CompileSQL(sSheetNo) + "' and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        sMsg = " This document number and sheet number combination is already reserved in another task.";
                        return 0;
                    }

                }


                //Check The Document Number  or  Document Number and sheet number Combination is Already Tagged in the same excel IF Applied
                arrRow = null;

                // Last pass, against oDsLoc.Tables[0]. A match under another task is a conflict
                // unless oDsExcelCopy already assigns this exact document and sheet to this same
                // task, in which case it is excused.
                if (sDocNo != null && sDocNo.ToString().Trim().Length > 0 && sSheetNo != null && sSheetNo.ToString().Trim().Length > 0)
                {
                    arrRow = oDsLoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                    "' and SHEET_NO ='" + oTools.CompileSQL(sSheetNo) + "' and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        arrRow = null;
                        arrRow = oDsExcelCopy.Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                   "' and SHEET_NO ='" + oTools.CompileSQL(sSheetNo) + "' and TASK_ID=" + iTaskID);

                        if (arrRow == null || arrRow.Length == 0)
                        {
                            sMsg = " This document number and sheet number combination is already reserved in another task in the exported excel.";
                            return 0;
                        }

                    }
                }
                else if (sDocNo != null && sDocNo.ToString().Trim().Length > 0 && (sSheetNo == null || sSheetNo.ToString().Trim() == string.Empty))
                {
                    // Same rule for a document without a sheet. Only entries with a null or blank
                    // SHEET_NO are compared on both sides.
                    arrRow = oDsLoc.Tables[0].Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                             "' and (SHEET_NO is null OR SHEET_NO='')  and TASK_ID<>" + iTaskID);

                    if (arrRow != null && arrRow.Length > 0)
                    {
                        arrRow = null;
                        arrRow = oDsExcelCopy.Select(" DOC_NO='" + oTools.CompileSQL(sDocNo) +
                            "' and (SHEET_NO is null OR SHEET_NO='')  and TASK_ID=" + iTaskID);

                        if (arrRow == null || arrRow.Length == 0)
                        {
                            sMsg = " This document number is already reserved with out sheet number in another task in the exported excel.";
                            return 0;
                        }
                    }
                }
                // Reaching this point means every pass was clear. sMsg is cleared again so a
                // caller reusing the variable gets no earlier text.
                sMsg = string.Empty;
                return 1;

            }
            catch (Exception ex)
            {
                // A missing table or column, for example oDsDoc without a second table, also ends
                // here as -1 with the exception text in sMsg.
                sMsg = ex.Message;
                return -1;
            }
            finally
            {
                arrRow = null;
                CallGarbageCollector();
            }
        }

        #region Task Has Object or NOT?

        /// <summary>
        /// Documents counts links of any object type with LINK_TYPE 0; other selections also filter
        /// by the enum's integer value. Returns 1 when the count is positive, 0 when the count is
        /// zero or no row comes back, and otherwise the GetData result.
        /// </summary>
        public int Task_Has_Objects(int viTaskID, Shared.Enumerators.WorkBreakdown.SelectedItem eObjectType)
        {
            int iRetVal = -1;
            string sErr = "";
            string[] oArr = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                if (eObjectType == Shared.Enumerators.WorkBreakdown.SelectedItem.Documents)
                {
                    oArr[0] = "*, SELECT count(*) FROM WBS_OBJECTS WHERE  TASK_ID = " + viTaskID + " AND LINK_TYPE = 0 ";
                }
                else
                {
                    oArr[0] = "*, SELECT count(*) FROM WBS_OBJECTS WHERE  TASK_ID = " + viTaskID + " AND OBJECT_TYPE = " + (int)eObjectType + " AND LINK_TYPE = 0 ";
                }
                iRetVal = oTools.GetData(oTools.Native, oArr, ref oDs, ref sErr);
                if (iRetVal == 1)
                {
                    if ((oDs != null) && (oDs.Tables.Count > 0) && (oDs.Tables[0].Rows.Count > 0))
                    {
                        // A positive count returns 1 at once. A zero count falls through and
                        // returns 0.
                        if (Convert.ToInt32(oDs.Tables[0].Rows[0][0].ToString()) > 0)
                        {
                            iRetVal = 1;
                            return iRetVal;
                        }
                        iRetVal = 0;
                    }
                    else
                    {
                        iRetVal = 0;
                        return iRetVal;
                    }
                    return iRetVal;
                }
                else
                    return iRetVal;
            }
            catch (Exception ex)
            {
                // The message is kept only in a local variable, so the caller sees just the return
                // code. That code is whatever iRetVal held when the exception occurred: -1 if
                // GetData had not returned, or GetData's 1 if reading the count failed.
                sErr = ex.Message;
                return iRetVal;
            }
        }
        #endregion

        #region Documents Has WF
        /// <summary>
        /// Counts workflow runs of type DOC whose object is linked to the task with LINK_TYPE 0.
        /// Returns 1 for a positive count and 0 for zero. Returns the GetData result when it is not
        /// 1, and -1 if building or running the query throws.
        /// </summary>
        public int Documents_Has_WF(int viTaskID)
        {
            int iRetVal = -1;
            string sErr = "";
            string[] oArr = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                oArr[0] = "*, SELECT COUNT(*)  FROM WF_RUN WR   INNER JOIN WBS_OBJECTS WO ON WR.OBJECT_ID= WO.OBJECT_ID  WHERE WR.OBJECT_TYPE = N'DOC' AND LINK_TYPE = 0 AND  TASK_ID="
                    + viTaskID;
                iRetVal = oTools.GetData(oTools.Native, oArr, ref oDs, ref sErr);
                if (iRetVal != 1)
                {
                    return iRetVal;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return iRetVal;
            }
            // Control reaches this point only after GetData returned 1. The count is read from the
            // first column of the first row, and a COUNT query yields one row.
            if (Convert.ToInt32(oDs.Tables[0].Rows[0][0].ToString()) > 0)
            {
                iRetVal = 1;
            }
            else if (Convert.ToInt32(oDs.Tables[0].Rows[0][0].ToString()) == 0)
            {
                iRetVal = 0;
            }
            return iRetVal;
        }
        #endregion
        /// <summary>
        /// Returns GetData's result when DOC_ORG_MSTR has at least one description matching
        /// sOriginType, and -1 otherwise. This is the same lookup as GetOriginCode, but it does not
        /// store the code.
        /// </summary>
        private int CheckOriginTypeExisting(string sOriginType, ref string sErr)
        {
            try
            {
                int iReturn = -1;
                string[] args = new string[1];
                System.Data.DataSet oDsOrigin = new System.Data.DataSet();
                args[0] = "*,SELECT * FROM DOC_ORG_MSTR WHERE DESCR LIKE N'" + oTools.CompileSQL(sOriginType.Trim().ToString()) + "'";
                iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                // A GetData result of 1 with an empty table is still turned into -1, so 1 means a
                // matching row exists.
                if (oDsOrigin == null || oDsOrigin.Tables.Count == 0 || oDsOrigin.Tables[0].Rows.Count == 0)
                    iReturn = -1;
                return iReturn;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
        }


        /// <summary>
        /// check tht origin name exists in table or not
        /// </summary>
        private int CheckOriginNameExisting(string sOriginName, string sOriginType, ref string sErr)
        {
            int iReturn = -1;
            string[] args = new string[1];
            System.Data.DataSet oDsOrigin = new System.Data.DataSet();
            string[] strArr = null;
            // The code is the text before the first '(', trimmed. For example, "V100 (Supplier)"
            // is looked up as "V100", and text without '(' is used whole.
            strArr = sOriginName.Split(new char[] { '(' });
            string sCode = string.Empty;
            sCode = strArr[0].Trim().ToString();
            try
            {
                if (sOriginType.Trim().StartsWith("I"))
                {
                    args[0] = "*,SELECT * FROM DISCIPLINE_MSTR WHERE DISPLN_CODE LIKE N'" + oTools.CompileSQL(sCode.ToString()) + "' ";
                    iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                    // In each branch the GetData result is returned only when at least one row
                    // came back; otherwise the result is -1.
                    if (oDsOrigin == null || oDsOrigin.Tables.Count == 0 || oDsOrigin.Tables[0].Rows.Count == 0)
                        iReturn = -1;
                }
                else if (sOriginType.Trim().StartsWith("V"))
                {
                    args[0] = "*,SELECT * FROM VENDOR_HDR_MST WHERE VENDOR_CODE LIKE N'" + oTools.CompileSQL(sCode.ToString()) + "' ";
                    iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                    if (oDsOrigin == null || oDsOrigin.Tables.Count == 0 || oDsOrigin.Tables[0].Rows.Count == 0)
                        iReturn = -1;
                }
                else if (sOriginType.Trim().StartsWith("O"))
                {
                    args[0] = "*,SELECT * FROM OTHUNIT_HDR_MSTR WHERE OTHER_UNIT_CODE LIKE N'" + oTools.CompileSQL(sCode.ToString()) + "'";
                    iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                    if (oDsOrigin == null || oDsOrigin.Tables.Count == 0 || oDsOrigin.Tables[0].Rows.Count == 0)
                        iReturn = -1;
                }
                else if (sOriginType.Trim().StartsWith("C"))
                {
                    args[0] = "*,SELECT * FROM CUSTOMER_MSTR WHERE CUSTOMER_CODE LIKE N'" + oTools.CompileSQL(sCode.ToString()) + "'";
                    iReturn = oTools.GetData(oTools.Native, args, ref oDsOrigin, ref sErr);
                    if (oDsOrigin == null || oDsOrigin.Tables.Count == 0 || oDsOrigin.Tables[0].Rows.Count == 0)
                        iReturn = -1;
                }
                else
                {
                    iReturn = -1;
                }
                return iReturn;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                args = null;
                oDsOrigin = null;
                strArr = null;
                sCode = null;
                CallGarbageCollector();
            }
        }



        /// <summary>
        /// validates the custom columns selected for bulk update
        /// </summary>
        /// <param name="oArrCustom">custom columns array list</param>
        /// <returns>1-success,-1 failure</returns>
        private int ValidateCustomProperties(ArrayList oArrCustom, ref string sErr)
        {
            bool blnFound;
            int retValue = -1;
            string sMissingCols = string.Empty;
            string sStart = string.Empty;
            string sEnd = string.Empty;
            try
            {
                // The field oDsCustomDetails is reset and refilled by GetCustomProperties. A non-1
                // result there is rethrown and comes back as -1 with its message in sErr.
                oDsCustomDetails = null;
                retValue = GetCustomProperties(ref oDsCustomDetails, false, ref sErr);
                if (retValue != 1) throw (new Exception(sErr));

                // The custom list-of-values structure is built only when it is missing or has
                // fewer than six columns.
                if (oDtCustomLov == null || oDtCustomLov.Columns.Count < 6)
                    if (CreateDataStructure(ref sErr) != 1)
                        throw (new Exception("Failed to create custom table structure"));

                sStart = "Failed to do Bulk update.\nSome of the column(s)  ' ";
                sEnd = " '   selected for bulk update does not belong to Wrench.\nGo to Advance option to uncheck the columns, and please try again.";

                // The check needs at least four tables, some names in Tables[2] and more than one
                // column in Tables[1]. Otherwise every selected column is reported as unknown in
                // one message, and the method fails.
                if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 3 && oDsCustomDetails.Tables[2].Rows.Count > 0
                    && oDsCustomDetails.Tables[1].Columns.Count > 1)
                {
                    // Each selected name is compared with CHAR_NAME by exact string equality,
                    // including case.
                    foreach (string dr in oArrCustom)
                    {
                        blnFound = false;
                        foreach (DataRow row in oDsCustomDetails.Tables[2].Rows)
                        {
                            if (row["CHAR_NAME"].ToString() == dr)
                            {
                                blnFound = true;
                                break;
                            }
                        }
                        if (!blnFound)
                        {
                            sMissingCols = sMissingCols + dr + ",";
                        }
                    }
                    // Unknown columns do not make the method fail. Their rows are removed from
                    // oDSExelClone.Tables[0] by matching FIELD, and 1 is still returned, so a
                    // caller learns of them only through the changed clone.
                    if (sMissingCols != string.Empty)
                    {
                        // The trailing comma from the loop is cut off, so "A,B," becomes "A,B"
                        // before it is split again.
                        sMissingCols = sMissingCols.Substring(0, sMissingCols.Length - 1);
                        DataRow[] rows = null;
                        foreach (string sCol in sMissingCols.Split(','))
                        {
                            rows = oDSExelClone.Tables[0].Select("FIELD='" + sCol + "'");
                            if (rows.Length > 0)
                            {
                                for (int i = 0; i < rows.Length; i++)
                                    oDSExelClone.Tables[0].Rows.Remove(rows[i]);
                            }
                        }
                        rows = null;
                    }

                }
                else
                {
                    foreach (string dr in oArrCustom)
                        sMissingCols = sMissingCols + dr + ",";
                    sMissingCols = sMissingCols.Substring(0, sMissingCols.Length - 1);
                    throw (new Exception(sStart + sMissingCols + sEnd));
                }

                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                sMissingCols = null;
                sStart = null;
                sEnd = null;
            }
        }

        /// <summary>
        /// Compares the imported rows in oDsLoc.Tables[0] with the task rows in oDsShared.Tables[1]
        /// and appends notes to the WARNING and EWI columns. It then rewrites PR_TASK and SUC_TASK
        /// into task id lists. Nothing runs unless the PR_TASK column exists. Any exception stops
        /// the work silently, and notes already written stay.
        /// </summary>
        private void ShowValidation(ref System.Data.DataSet oDsLoc)
        {
            DataRow[] drTask = null;
            DataRow drY = null;
            DataRow[] drT;
            int iTaskId = 0;
            try
            {
                if (oDsLoc.Tables[0].Columns.Contains("PR_TASK"))
                {
                    DataRow[] arrRows = oDsLoc.Tables[0].Select("PR_TASK IS NOT NULL AND PR_TASK <>'' ");
                    if (arrRows.Length > 0)
                    {
                        for (int i = 0; i < arrRows.Length; i++)
                        {
                            // A TASK_ID that is not in oDsShared.Tables[1] is skipped.
                            drTask = oDsShared.Tables[1].Select("TASK_ID=" + arrRows[i]["TASK_ID"]);
                            // The start dates are tested for emptiness; a blank imported finish
                            // date is not compared.
                            if (drTask.Length > 0 && arrRows[i]["SCH_START_DATE"].ToString() != "" && drTask[0]["SCH_START_DATE"].ToString() != "")
                            {
                                // A changed start date counts as a schedule change, and so does a
                                // non-blank imported finish date that differs. The warning is
                                // added only when some other task lists this one among its
                                // predecessors, and iHasWarning is then set to 1.
                                if ((Convert.ToDateTime(arrRows[i]["SCH_START_DATE"]) != Convert.ToDateTime(drTask[0]["SCH_START_DATE"])) ||
                                (arrRows[i]["SCH_FINISH_DATE"].ToString() != "" && Convert.ToDateTime(arrRows[i]["SCH_FINISH_DATE"]) != Convert.ToDateTime(drTask[0]["SCH_FINISH_DATE"])))
                                {
                                    iTaskId = 0;
                                    int.TryParse(drTask[0]["TASK_ID"].ToString(), out iTaskId);
                                    if (oDsShared != null && oDsShared.Tables.Count > 1)
                                    {
                                        if (HavingSuccessorTasks(iTaskId, oDsShared.Tables[1]))
                                        {
                                            drY = arrRows[i];
                                            // The text is appended to any existing WARNING content
                                            // with a trailing ";", so several warnings on one row
                                            // accumulate.
                                            drY["WARNING"] = drY["WARNING"] + "The task is linked to other task(s) in the WBS.The changes in schedules made here will not be" + " affected for the linked tasks.;";
                                            iHasWarning = 1;

                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Each non-blank PR_TASK text with no identical PR_TASK anywhere in the shared
                    // table gets a note in EWI. The comparison is on the whole text, so "3,5" and
                    // "5,3" count as different.
                    arrRows = oDsLoc.Tables[0].Select("PR_TASK IS NOT NULL AND PR_TASK <>'' ");
                    if (arrRows.Length > 0)
                    {
                        for (int i = 0; i < arrRows.Length; i++)
                        {
                            drT = oDsShared.Tables[1].Select("PR_TASK='" + oTools.CompileSQL(arrRows[i]["PR_TASK"].ToString()) + "'");
                            if (drT.Length == 0)
                            {
                                drY = arrRows[i];
                                drY["EWI"] = drY["EWI"] + "Difference in Predecessor Task=" + arrRows[i]["PR_TASK"].ToString();
                            }

                        }

                    }
                    // SUC_TASK uses the same whole-text comparison against the shared table.
                    arrRows = oDsLoc.Tables[0].Select("SUC_TASK IS NOT NULL AND SUC_TASK <>'' ");
                    if (arrRows.Length > 0)
                    {
                        for (int i = 0; i < arrRows.Length; i++)
                        {
                            drT = oDsShared.Tables[1].Select("SUC_TASK='" + oTools.CompileSQL(arrRows[i]["SUC_TASK"].ToString()) + "'");
                            if (drT.Length == 0)
                            {
                                drY = arrRows[i];
                                drY["EWI"] = drY["EWI"] + "Difference in Successor Task=" + arrRows[i]["SUC_TASK"].ToString();
                            }

                        }

                    }
                    // Task Level is compared as integers against TASK_LEVEL of the row with the
                    // same TASK_ID. A mismatch appends a note to EWI.
                    arrRows = oDsLoc.Tables[0].Select("[Task Level] IS NOT NULL AND [Task Level] <>'' ");
                    if (arrRows.Length > 0)
                    {
                        for (int i = 0; i < arrRows.Length; i++)
                        {
                            drTask = oDsShared.Tables[1].Select("TASK_ID=" + arrRows[i]["TASK_ID"]);
                            if (drTask.Length > 0 && arrRows[i]["Task Level"] != DBNull.Value && drTask[0]["TASK_LEVEL"].ToString() != "")

                                if (!(Convert.ToInt32(arrRows[i]["Task Level"].ToString()) == Convert.ToInt32(drTask[0]["TASK_LEVEL"].ToString())))
                                {
                                    drY = arrRows[i];
                                    drY["EWI"] = drY["EWI"] + "Difference in Task Level=" + arrRows[i]["Task Level"].ToString();
                                }
                        }
                    }
                    // Only when both TASK_ID and ID columns are present are the reference lists
                    // replaced. An empty result from UpdatePreSucTasks leaves the original text in
                    // the cell.
                    if (oDsLoc.Tables[0].Columns.Contains("TASK_ID") && oDsLoc.Tables[0].Columns.Contains("ID"))
                    {
                        arrRows = oDsLoc.Tables[0].Select("(SUC_TASK IS NOT NULL AND SUC_TASK <>'' ) or( PR_TASK IS NOT NULL AND PR_TASK <>'' )");
                        if (arrRows.Length > 0)
                        {
                            for (int i = 0; i < arrRows.Length; i++)
                            {
                                string pTask = "";
                                string sTask = "";
                                UpdatePreSucTasks(oDsLoc, arrRows[i]["PR_TASK"].ToString(), arrRows[i]["SUC_TASK"].ToString(), ref pTask, ref sTask);
                                if (pTask != "")
                                {
                                    arrRows[i]["PR_TASK"] = pTask;
                                }
                                if (sTask != "")
                                {
                                    arrRows[i]["SUC_TASK"] = sTask;
                                }

                            }
                        }
                    }

                }

            }
            catch
            {
            }
            finally
            {
                drTask = null;
                drY = null;
                drT = null;
            }
        }
        /// <summary>
        /// Returns true when any row's PRED_TASK_IDS list contains iTask_Id, that is, when some
        /// task has this one as a predecessor. For example, id 7 with a row holding "4,7" gives
        /// true. Entries that do not parse become 0, and an id of 0 or below returns false at once,
        /// so such entries never match.
        /// </summary>
        private bool HavingSuccessorTasks(int iTask_Id, DataTable oDtTasks)
        {

            Int32 iPredId = 0;
            bool blnResult = false;
            DataRow[] arrRows;
            string[] arrPredTaskIds;
            try
            {
                if (iTask_Id > 0 && oDtTasks != null && oDtTasks.Rows.Count > 0)
                {
                    arrRows = oDtTasks.Select("PRED_TASK_IDS IS NOT NULL");
                    char[] delim = { ',' };
                    for (int i = 0; i < arrRows.Length; i++)
                    {
                        arrPredTaskIds = arrRows[i]["PRED_TASK_IDS"].ToString().Split(delim);
                        if (arrPredTaskIds != null && arrPredTaskIds.Length > 0)
                        {
                            for (int j = 0; j < arrPredTaskIds.Length; j++)
                            {
                                Int32.TryParse(arrPredTaskIds[j], out iPredId);
                                if (iTask_Id == iPredId)
                                {
                                    blnResult = true;
                                    break;
                                }
                            }
                            // The outer loop stops at the first match, so the scan ends as soon as
                            // one successor is found.
                            if (blnResult == true)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "HavingSuccessorTasks", this.Name, "WorkBreakeDown");
                }
                catch
                {
                }
            }
            finally
            {
                arrRows = null;
                arrPredTaskIds = null;
            }
            return blnResult;
        }
        /// <summary>
        /// Maps comma-separated parent and successor lists to comma-separated TASK_ID lists. Each
        /// entry is looked up with Rows.Find, which needs a primary key on oDsI.Tables[0], and
        /// entries that are not found are dropped. Any exception sets both outputs to empty
        /// strings.
        /// </summary>
        private void UpdatePreSucTasks(System.Data.DataSet oDsI, string sParent, string sSucc, ref string sPtask, ref string sStask)
        {

            string[] arrParent = null;
            string[] arrSucc = null;
            DataRow dr;
            System.Text.StringBuilder oStr, oStr1;
            try
            {
                if (!sParent.Equals(""))
                {
                    // StringToArray drops empty entries. An empty input skips the split, so the
                    // array stays null and that output is left unchanged.
                    arrParent = StringToArray(sParent);


                }
                if (!sSucc.Equals(""))
                {
                    arrSucc = StringToArray(sSucc);
                }
                if (arrParent != null)
                {
                    oStr = new System.Text.StringBuilder();
                    for (int i = 0; i < arrParent.Length; i++)
                    {
                        if (!sParent[i].ToString().Equals(""))
                        {
                            dr = oDsI.Tables[0].Rows.Find(Convert.ToDouble(arrParent[i]));
                            if (dr != null)
                            {
                                oStr.Append(dr["TASK_ID"].ToString() + ",");
                            }
                        }
                    }
                    sPtask = oStr.ToString();
                    oStr = null;
                }
                if (arrSucc != null)
                {
                    oStr1 = new System.Text.StringBuilder();
                    for (int j = 0; j < arrSucc.Length; j++)
                    {
                        if (!arrSucc[j].ToString().Equals(""))
                        {
                            dr = oDsI.Tables[0].Rows.Find(arrSucc[j]);
                            if (dr != null)
                            {
                                oStr1.Append(dr["TASK_ID"].ToString() + ",");
                            }
                        }
                    }
                    sStask = oStr1.ToString();
                    oStr1 = null;
                }
                // The trailing comma from the appends is removed, so "12,15," becomes "12,15".
                if (sPtask != "")
                {
                    sPtask = sPtask.Remove(sPtask.Length - 1);
                }
                if (sStask != "")
                {
                    sStask = sStask.Remove(sStask.Length - 1);
                }
            }
            catch
            {
                sPtask = "";
                sStask = "";
            }
            finally
            {
                arrParent = null;
                arrSucc = null;
                dr = null;
                oStr = null;
                oStr1 = null;
                CallGarbageCollector();
            }
        }
        /// <summary>
        /// Splits on commas and drops empty entries, so "3,,5," gives {"3","5"}. Entries are not
        /// trimmed, and a null input throws.
        /// </summary>
        public static string[] StringToArray(string sStringToConvert)
        {
            string[] sArr = null;
            char[] delim = { ',' };
            sArr = sStringToConvert.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            return sArr;


        }

    }
}
