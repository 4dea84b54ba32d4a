/*
 * Builds the task and document tables the import wizard works on, and checks imported task rows
 * against master data held in oDsMastersClone. FillTaskList builds oDsWrenchVsExcel once from the
 * Excel sheet. Each sheet row becomes one task row, and becomes one document row too when any
 * linked document field holds text. Most validators report problems by appending text to a row's
 * IS_ERROR or IS_WARNING column rather than throwing. ValidateStageDatesInTask reads the
 * sStageName and sStageFieldName arrays, so CreateStageFieldNames must fill them first.
 * CheckDoc_SheetNoDuplication and CreateStageFieldNames instead return 1 or -1 and pass back a
 * message in sErr.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using WSecurity;
    
 
namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Checks the stage date columns of one task row in two passes over the stage rows of the
        /// row's rule set. The first pass parses each matching stage date, rewrites it in a fixed
        /// format, and flags it when it falls outside the order start and end dates. The second
        /// pass warns about stages the rule set lacks and about a stage dated later than the next
        /// filled stage after it. Problems are recorded in IS_ERROR and IS_WARNING. Exceptions are
        /// logged, never thrown.
        /// </summary>
        private void ValidateStageDatesInTask(ref DataRow oRow, string sCurDate)
        {
            // bIsIncremental stays true while every valid date found so far is no earlier than the
            // last one kept in sRes.
            bool bIsDateValid = false, bIsIncremental = true;
            System.DateTime dtmPlanDate = DateTime.Now;
            DataRow[] orows;
            string[] sArray;
            DataSet oRelationships = new DataSet();
            string sInProcess = string.Empty;
            string sStageStatus = string.Empty;
            sLoginId = oTools.sLogin_ID.ToString();
            string sRes = string.Empty;
            try
            {
                // If sCurDate cannot be converted, the outer catch logs the exception and no stage
                // of this row is checked.
                dtmPlanDate = Convert.ToDateTime(sCurDate);
                // Rows without a rule set have no stage rows to compare against, so they are left
                // untouched.
                if (oRow["RULE_SET_ID"].ToString() != string.Empty)
                {
                    // Works on a copy of the shared stage names, so the loops below never change
                    // sStageName itself.
                    sArray = new string[sStageName.Length];
                    sRes = string.Empty;
                    // RULE_SET_ID is joined into the filter as a bare number, which suits the
                    // Int32 column of the task table.
                    orows = oDsMastersClone.Tables["ORDER_WFPLAN_STAGES"].Select("RULE_SET_ID=" + oRow["RULE_SET_ID"].ToString());
                    sStageName.CopyTo(sArray, 0);
                    // For each stage row of the rule set, every stage name is scanned to find the
                    // entries that belong to that stage.
                    foreach (DataRow voRow in orows)//multiple rows
                    {
                        int iCount = 0;
                        while (iCount < sArray.Length)
                        {
                            sInProcess = sArray[iCount];
                            if (!sInProcess.Equals(""))
                            {
                                // Strips the "(Planned)" or "(Forecasted)" tag so that the bare
                                // stage name can be compared with RULE_SET_DESCRIPTION.
                                if (sInProcess.Contains("(Planned)"))
                                    sStageStatus = sInProcess.Replace("(Planned)", ""); 
                                if(sInProcess.Contains("(Forecasted)"))
                                    sStageStatus = sInProcess.Replace("(Forecasted)", "");
                                 // The comparison ignores case, so "Design" and "DESIGN" match the
                                 // same stage row.
                                 if (sStageStatus.ToUpper() == voRow["RULE_SET_DESCRIPTION"].ToString().ToUpper())
                                {
                                    try
                                    {
                                        // The flag is reset before each parse so that a result
                                        // left by an earlier stage cannot mark this one valid.
                                        bIsDateValid = false;
                                        // The cell in column sStageFieldName[iCount] plus "\\W" is
                                        // handed to ParseDateObject, together with the validity
                                        // flag, the date holder and an error text naming the
                                        // stage.
                                        ParseDateObject(ref oRow, sStageFieldName[iCount] + "\\W", ref bIsDateValid, ref dtmPlanDate, "Invalid " + sInProcess + " Date");
                                        if (bIsDateValid)
                                        {
                                            try
                                            {
                                                // Rewrites the cell as year, abbreviated month name,
                                                // day and a 24-hour time with an AM/PM designator,
                                                // using en-US names. An afternoon time therefore
                                                // reads like "14:30 PM".
                                                oRow[sStageFieldName[iCount] + "\\W"] = Convert.ToDateTime(dtmPlanDate.ToString()).ToString("yyyy/MMM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                // The start check comes first and the end check is
                                                // an else branch, so a stage gets at most one range
                                                // message.
                                                if (bOrderStartValid && dtmOrderStartDate > dtmPlanDate)
                                                    oRow["IS_ERROR"] = oRow["IS_ERROR"] + " Date specified for the stage " + sInProcess + " is less than Project Start Date;";
                                                else if (bOrderEndValid && dtmOrderEndDate < dtmPlanDate)
                                                    oRow["IS_ERROR"] = oRow["IS_ERROR"] + " Date specified for the stage " + sInProcess + " is greater than Project End Date;";
                                            }
                                            catch
                                            {
                                                oRow["IS_ERROR"] = oRow["IS_ERROR"] + sInProcess + " : Invalid Date format;";
                                                bIsDateValid = false;
                                            }
                                        }
                                        // Uses the non-short-circuit & operator, so all three
                                        // operands are evaluated. Once a later date is found
                                        // earlier than sRes, bIsIncremental turns false and sRes
                                        // stops moving.
                                        if (sRes != "" & bIsDateValid & bIsIncremental)
                                        {
                                            // sRes holds the text of a DateTime, so this parse
                                            // depends on the current culture reading back what
                                            // ToString wrote.
                                            if (Convert.ToDateTime(sRes) > dtmPlanDate)
                                                bIsIncremental = false;
                                            else
                                                sRes = dtmPlanDate.ToString();
                                        }
                                        else if (bIsDateValid & bIsIncremental)
                                            sRes = dtmPlanDate.ToString();
                                    }
                                    catch (Exception Ex)
                                    {
                                        try
                                        {
                                            // A failure is logged for this stage only, and the
                                            // scan goes on with the next stage name.
                                            oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "", " WorkBreakdown");
                                        }
                                        catch { }   
                                    }
                                }
                            }
                            iCount++;
                        }//while
                    }
                    {
                        // The second pass starts from a fresh Select and a fresh copy of the
                        // names, so nothing done in the first pass changes its input.
                        orows = oDsMastersClone.Tables["ORDER_WFPLAN_STAGES"].Select("RULE_SET_ID=" + oRow["RULE_SET_ID"].ToString());
                        sStageName.CopyTo(sArray, 0);

                        // Merging the selected rows gives a table of this rule set's stages alone,
                        // which can then be filtered by description.
                        oRelationships = new DataSet();

                        string[] sStageNameArray = new string[sStageName.Length];
                        string[] sStageFieldNameArray = new string[sStageName.Length];
                        int count = 0;

                        oRelationships.Merge(orows);

                        for (int i = 0; i < sArray.Length; i++)
                        {
                            // Empty slots are skipped. CreateStageFieldNames reserves two per row,
                            // and some of them may stay unfilled.
                            if (sArray[i] != string.Empty)
                            {
                                if (sArray[i].Contains("(Planned)"))
                                    sStageStatus = sArray[i].Replace("(Planned)", "");
                                if (sArray[i].Contains("(Forecasted)"))
                                    sStageStatus = sArray[i].Replace("(Forecasted)", "");
                                // The description is quoted into the filter as it stands after the
                                // tag has been stripped.
                                DataRow[] oRowsTempRlnShips = oRelationships.Tables[0].Select("RULE_SET_DESCRIPTION='" + sStageStatus + "'");
                                // The rule set has no stage with this name. If the task table has
                                // a column named after the bare stage and it holds a value, the
                                // row gets a warning.
                                if (oRowsTempRlnShips.Length == 0)
                                {
                                    if (oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns.Contains(sStageStatus + "\\W"))
                                    {
                                        if (!oRow[sStageStatus + "\\W"].ToString().Equals(string.Empty))
                                        {
                                            // The warning replaces any earlier IS_WARNING text
                                            // instead of appending to it.
                                            oRow["IS_WARNING"] = "Task successfully imported with out planned dates.";
                                        }
                                    }
                                }
                                else
                                {
                                    // Packs the stages found in the rule set to the front of two
                                    // parallel arrays. For example, with names at slots 0, 1 and 3
                                    // where only 0 and 3 match, the packed arrays hold them at 0
                                    // and 1 and count ends at 2.
                                    sStageNameArray[count] = sArray[i].ToString();
                                    sStageFieldNameArray[count] = sStageFieldName[i].ToString();
                                    count++;
                                }
                            }
                        }

                        // Resets the flag, although the checks below do not read it.
                        bIsIncremental = true;

                        foreach (DataRow voRow in orows)//multiple rows
                        {
                            int iCount = 0;
                            while (iCount < sStageNameArray.Length)
                            {
                                try
                                {
                                    sInProcess = sStageNameArray[iCount];
                                    // Slots past count stay null after packing, so both null and
                                    // empty entries are passed over.
                                    if (sInProcess == null || sInProcess.Equals(""))
                                    {
                                    }
                                    else
                                    {
                                        if (sInProcess.Contains("(Planned)"))
                                            sStageStatus = sInProcess.Replace("(Planned)", "");
                                        if (sInProcess.Contains("(Forecasted)"))
                                            sStageStatus = sInProcess.Replace("(Forecasted)", "");
                                        if (sStageStatus.ToUpper() == voRow["RULE_SET_DESCRIPTION"].ToString().ToUpper())
                                        {
                                            // Ordering is only checked for a stage that has a date
                                            // of its own.
                                            if (oRow[sStageFieldNameArray[iCount] + "\\W"].ToString() != string.Empty)
                                            {
                                                string sNextStageDate = string.Empty;
                                                // Looks ahead starting two slots on and stepping by
                                                // two until a filled date turns up. For example,
                                                // with iCount 0, six slots and slot 2 empty, slot 4
                                                // is tried next. The index would then reach 6, which
                                                // fails the bounds test, so the remaining iterations
                                                // of the for loop do nothing.
                                                int iNextposition = 2;
                                                for (int i = iCount; i <= sStageFieldNameArray.Length; i++)
                                                {
                                                    if (iCount + iNextposition < sStageFieldNameArray.Length)
                                                    {
                                                        if (sStageFieldNameArray[iCount + iNextposition] != null)
                                                        {
                                                            if (oRow[sStageFieldNameArray[iCount + iNextposition] + "\\W"].ToString() != string.Empty)
                                                            {
                                                                sNextStageDate = oRow[sStageFieldNameArray[iCount + iNextposition] + "\\W"].ToString();
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                // Moves two slots further, the same stride as the
                                                                // two slots reserved per row in
                                                                // CreateStageFieldNames.
                                                                iNextposition = iNextposition + 2;
                                                            }

                                                        }
                                                    }
                                                }

                                                // No later filled stage was found, so this stage has
                                                // nothing to be compared with.
                                                if (sNextStageDate != string.Empty)
                                                {
                                                    DateTime dtmNextstage = new DateTime();
                                                    DateTime dtmCurrstage = new DateTime();
                                                    bool bIsCurrDateValid = false;
                                                    bool bIsNextDateValid = false;
                                                    // Both cells are parsed again here, because the
                                                    // cells hold text after the first pass.
                                                    ParseDateObject(ref oRow, sStageFieldNameArray[iCount] + "\\W", ref bIsCurrDateValid, ref dtmCurrstage, "Invalid " + sInProcess + " Date");
                                                    ParseDateObject(ref oRow, sStageFieldNameArray[iCount + iNextposition] + "\\W", ref bIsNextDateValid, ref dtmNextstage, "Invalid " + sInProcess + " Date");
                                                    // Only two dates that both parsed are compared. An
                                                    // unparsable cell is left to ParseDateObject to
                                                    // report.
                                                    if (bIsCurrDateValid && bIsNextDateValid)
                                                    {
                                                        // An earlier stage dated later than the next filled
                                                        // stage adds a warning that starts with the current
                                                        // stage's field name.
                                                        if (Convert.ToDateTime(dtmCurrstage) > Convert.ToDateTime(dtmNextstage))
                                                            oRow["IS_WARNING"] = oRow["IS_WARNING"] + sStageFieldNameArray[iCount] + " The dates specified in the rule of credit's are not incremental according to the serial number's specified.;";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " WorkBreakdown");
                                    }
                                    catch { }
                                }

                                iCount++;
                            }//while
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Catches failures outside the per-stage handlers, such as a bad sCurDate or a
                    // missing ORDER_WFPLAN_STAGES table.
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " WorkBreakdown");
                }
                catch { }
            }
        }
         
        
        /// <summary>
        /// Sizes the shared sStageName and sStageFieldName arrays at two slots per row of oDt, then
        /// has the four-argument overload fill them. It returns 1 on success, and also when oDt is
        /// null or empty. It returns -1 with sErr set when the overload reports less than 1 or
        /// anything throws.
        /// </summary>
        public int CreateStageFieldNames(DataTable oDt, ref string sErr )
        {
            try
            {
                // With a null or empty table the arrays and sErr are left as they were, and 1 is
                // still returned.
                if (oDt!=null && oDt.Rows.Count>0)
                {
                    sErr="";
                    // Two slots per row. For example, a table of 5 rows gives two arrays of 10
                    // entries each.
                    sStageName = new string[oDt.Rows.Count * 2];
                    sStageFieldName = new string[oDt.Rows.Count * 2];
                    // A failure reported by the overload is turned into an exception, so it takes
                    // the same catch path as any other error.
                    if(CreateStageFieldNames(oDt,ref sStageName,ref sStageFieldName ,ref sErr ) <1)
                        throw new Exception(sErr );
                }
                return 1;
            }
            catch(Exception err)
            {
                // The caller receives only the message, while the full exception text goes to the
                // error log.
                sErr = err.Message;
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, " ", "", " WorkBreakdown");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Adds an error to a task row when the row has no document number, has a genealogy, and
        /// its status is Planned, ReadyToStart, InProgress or Completed. The error is added only if
        /// the genealogy's WBS_TASK_TYPE_MSTR row sets DOC_NO_REQ_SCHE to 1.
        /// </summary>
        private void CheckDocumentNoForDocumentTask(ref DataRow roRow, int eTaskStatus)
        {
            try
            {
                // Checks only rows that lack a document number but carry a genealogy key.
                if (FieldValueNull(roRow, "DOC_NO\\W") && !FieldValueNull(roRow, "GENO_KEY"))
                {
                    // Other status values skip the master lookup entirely.
                    switch (eTaskStatus)
                    {
                        case (int)TaskStatus.Planned:
                        case (int)TaskStatus.ReadyToStart:
                        case (int)TaskStatus.InProgress:
                        case (int)TaskStatus.Completed:
                            oDrFilter = null;
                            // oDrFilter is a field shared with other members, and it is
                            // overwritten here on every qualifying call.
                            oDrFilter = this.oDsMastersClone.Tables["WBS_TASK_TYPE_MSTR"].Select("GENO_KEY=" + roRow["GENO_KEY"].ToString() + "AND DOC_NO_REQ_SCHE=1");
                            if (oDrFilter != null && oDrFilter.Length > 0)
                                roRow["IS_ERROR"] = roRow["IS_ERROR"] + "The setting in the task genealogy does not permit you to schedule a task without a document number reserved; ";
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception oEx)
            {
                // Any failure is both recorded on the row and logged, so the row shows why it
                // could not be checked.
                roRow["IS_ERROR"] = roRow["IS_ERROR"] + oEx.Message + ";";
                try
                {
                    oTools.ErrorLog(oEx.ToString(), oEx.Message, " ", "", " WorkBreakdown");
                }
                catch { }
            }
        }        
        /// <summary>
        /// Checks a document and sheet number pair against three sources in turn: the Excel data,
        /// the task document details, and the reserved document numbers. It returns 1 when the pair
        /// may be used. It returns -1 with a message from MsgManager in sErr at the first clash, or
        /// with the exception message when something throws.
        /// </summary>
        private int CheckDoc_SheetNoDuplication(string sDocNo, string sSheetNo, DataTable oDtExcel,ref string sErr)
        {
            DataTable oDtTaskDocDetails = new DataTable();
            DataTable oDtDocdetails = new DataTable();
            DataRow[] drTaskRows =null;
            try
            {
                // sDocNo is trimmed here but sSheetNo is not, so a sheet number made only of
                // spaces counts as present.
                if(sDocNo.Trim().Length==0 && sSheetNo.Length==0)
                {
                    return 1;
                }
                else if (sDocNo.Trim().Length==0 && sSheetNo.Length>0)
                {
                    // A sheet number cannot be given without a document number.
                    sErr=(string)WMsg.MsgManager.GetMessage("M_6900");
                    return -1;
                }

                // The two master tables are copied before filtering, so the Selects below only
                // ever read from the copies.
                oDtTaskDocDetails = oDsMastersClone.Tables["TASK_DOC_DETAILS"].Copy();
                oDtDocdetails = oDsMastersClone.Tables["DOC_NO_DETAILS"].Copy();
                
                if (sSheetNo.Length==0)//WITHOUT SHEET NO
                {
                    //Filter No Sheet No Rows In Excel Data
                    drTaskRows = oDtExcel.Select("[DOC_NO\\W]='" + oTools.CompileSQL(sDocNo) + " ' and ([SHEET_NO\\W] IS NOT NULL AND [SHEET_NO\\W]<>'')");
                    // With no sheet number, any Excel row that gives the same document with a
                    // sheet number is a clash.
                    if (drTaskRows != null && drTaskRows.Length != 0)
                    {
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7182");
                        return -1;
                    }
                    drTaskRows = null;
                    drTaskRows = oDtExcel.Select("[DOC_NO\\W]='" + oTools.CompileSQL(sDocNo) + " ' and ([SHEET_NO\\W] IS  NULL OR [SHEET_NO\\W]='')");
                    // Uses more than one rather than any, so a single sheet row for the document
                    // passes and two or more fail.
                    if (drTaskRows != null && drTaskRows.Length > 1)
                    {
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7178");
                        return -1;
                    }
                }
                else// WITH  SHEET NO
                {
                    drTaskRows = null;
                    // With a sheet number, an Excel row that gives the same document without a
                    // sheet number is a clash.
                    drTaskRows = oDtExcel.Select("[DOC_NO\\W]='" + oTools.CompileSQL(sDocNo) + " ' and ([SHEET_NO\\W] IS  NULL OR [SHEET_NO\\W]='')");
                    if (drTaskRows != null && drTaskRows.Length !=0)
                    {
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7180");
                        return -1;
                    }

                    drTaskRows = null;
                    // The same document and sheet pair may appear on only one Excel row.
                    drTaskRows = oDtExcel.Select("[DOC_NO\\W]='" + oTools.CompileSQL(sDocNo) + " ' and [SHEET_NO\\W] ='" + oTools.CompileSQL(sSheetNo) + "'");
                    if (drTaskRows != null && drTaskRows.Length > 1)
                    {
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7170");
                        return -1;
                    }

                }

                //Check No Sheet No Rows In Task Docs
                if (sSheetNo.Length==0)//WITHOUT SHEET NO
                {
                    drTaskRows = null;
                    // Matches any row for the document that has a non-empty sheet number.
                    drTaskRows = oDtTaskDocDetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) +" ' and (SHEET_NO IS NOT NULL AND SHEET_NO<>'')");
                    // Unlike the Excel checks, a single match in the task document details is
                    // enough to fail.
                    if(drTaskRows !=null && drTaskRows.Length!=0)
                    {
                        sErr  = (string)WMsg.MsgManager.GetMessage("M_7179");
                        return -1;
                    }
                    
                    drTaskRows = null;
                    drTaskRows = oDtTaskDocDetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) +" ' and (SHEET_NO IS  NULL OR SHEET_NO='')");
                    // The document, without a sheet, is already held by a task.
                    if(drTaskRows !=null && drTaskRows.Length!=0 )
                    {
                        sErr  = (string)WMsg.MsgManager.GetMessage("M_7175");
                        return -1;
                    }

                }
                else// WITH  SHEET NO
                {
                    drTaskRows = null;
                    drTaskRows = oDtTaskDocDetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) +" ' and (SHEET_NO IS  NULL OR SHEET_NO='')");
                    // The document is already used without a sheet, so no sheet of it can be
                    // added.
                    if(drTaskRows !=null && drTaskRows.Length!=0 )
                    {
                        
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7181");
                        return -1;
                    }

                    drTaskRows = null;
                    drTaskRows = oDtTaskDocDetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) +" ' and SHEET_NO ='" + oTools.CompileSQL(sSheetNo) +"'");
                    // This exact document and sheet pair is already held by a task.
                    if(drTaskRows !=null && drTaskRows.Length!=0 )
                    {

                        sErr = (string)WMsg.MsgManager.GetMessage("M_7169");
                        return -1;
                    }
                }

                //Check If Doc No With Out Sheet No Reserved And With Sheet No Is Now Reserved        
                if (sSheetNo.Length==0)//WITHOUT SHEET NO
                {
                    drTaskRows = null;
                    // With no sheet number, the document must not appear in the reserved details
                    // at all, with or without a sheet.
                    drTaskRows = oDtDocdetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) + "' ");
                    if(drTaskRows !=null && drTaskRows.Length !=0 )
                    {
                        sErr = (string)WMsg.MsgManager.GetMessage("M_7173");
                        return -1;
                    }		
                }
                else// WITH  SHEET NO
                {
                    drTaskRows = null;
                    // With a sheet number, only a reservation of the same document and sheet pair
                    // clashes.
                    drTaskRows = oDtDocdetails.Select("DOC_NO='" + oTools.CompileSQL(sDocNo) + " '  and SHEET_NO ='" + oTools.CompileSQL(sSheetNo) + "'");
                    if(drTaskRows !=null && drTaskRows.Length !=0 )
                    {

                        sErr = (string)WMsg.MsgManager.GetMessage("M_7167");
                        return -1;
                    }
                }
                // All three sources passed, so the pair may be used.
                return 1;
            }
            catch(Exception ex)
            {
                // Any exception also counts as a failure, so callers only need to test for -1.
                sErr=ex.Message;
                return -1;
            }
            finally
            {
                // Setting oDtExcel to null only clears the local parameter. The caller's table is
                // not changed.
                oDtTaskDocDetails=null;
                oDtExcel=null;
                oDtDocdetails=null;
                drTaskRows=null;
            }
        }

        /// <summary>
        /// Returns the row of voTaskTable whose SL_NO equals this row's PARENT_TASK_SLNO. It
        /// returns null when the parent number is null, blank or found on no row, and the first
        /// match when several rows qualify.
        /// </summary>
        private DataRow GetTaskParent(DataRow voTaskRow,DataTable voTaskTable)
        {
            DataRow[] oDrParent=null;
            if(voTaskRow["PARENT_TASK_SLNO"]!=System.DBNull.Value && voTaskRow["PARENT_TASK_SLNO"].ToString().Trim()!=string.Empty)
            {
                // The parent number is joined into the filter unquoted, as a number to compare
                // against SL_NO.
                oDrParent=voTaskTable.Select("SL_NO = " + voTaskRow["PARENT_TASK_SLNO"] );
                if(oDrParent!=null && oDrParent.Length!=0)
                    return oDrParent[0];
            }
            
            return null;
        }
        /// <summary>
        /// Fills oDsGenKeys with the genealogies that the current login is denied ADD access to. It
        /// returns the result of the security call, or -1 if creating the security object or
        /// calling it throws. errMsg is not passed back to the caller.
        /// </summary>
        private int GetGenoKeysDoNotHaveAddRight(ref DataSet oDsGenKeys)
        {
            String errMsg = "";
            string[] sArrTables=new string[1];
            int i = 1;
            DataSet oDsResult = new DataSet();
            string sErr = string.Empty;
            try
            {
                
                try
                {
                    // The security helper is created on first use and then kept in the oSecurity
                    // field for later calls.
                    if(oSecurity==null)
                        oSecurity = new WSecurity.Tools(ref oTools);
                    i = oSecurity.GetTaskEditDenyGenealogy(oTools.LoginName, "", CSecurity.SecurityAccess.ADD, ref oDsGenKeys, ref errMsg);
                }
                catch (Exception oEx)
                {
                    try
                    {
                        oTools.ErrorLog(oEx.ToString(), oEx.Message, " ", "", " WorkBreakdown");
                    }
                    catch { }
                    // The failure is logged, and the caller is told through the -1 result.
                    i = -1;
                }

            }
            finally
            {
                sArrTables = null;
                oDsResult = null;
            }
            return i;
        }
        /// <summary>
        /// Builds oDsWrenchVsExcel from oDsExcel. It creates a task table with fixed columns plus
        /// one column per WRENCH_TASK_TABLE field, and a document table with fixed columns plus one
        /// column per WRENCH_DOC_TABLE field. It then reads every sheet row into one task row and,
        /// when document data exists, one document row. It returns true when data is ready. It
        /// returns false, leaving oDsWrenchVsExcel null, when nothing loaded or loading failed.
        /// </summary>
        public bool FillTaskList()
        {
            Type t;
            object Link;
            int  k = -1,iSLNo = 0;
            var index = 0;
            int iDocNo = 0;
            bool bDocTableFlag = false;
            bool Sublevel = false;

            string sErr;
            DataRow NewRow, PreviousRow = null;
            string sTemp;
            DataTable TaskTable, DocTable, ExcelTable;
            string sAreaCode = string.Empty;
            // Loading runs only once. Later calls return at once until a failure or an empty
            // result sets oDsWrenchVsExcel back to null.
            if (oDsWrenchVsExcel != null)
                return true;
            oTools.Msg("Loading Data...");
            Cursor.Current = Cursors.WaitCursor;

            var lnAreaExecStatus = -1;
            oDsWrenchVsExcel = new DataSet();

            // The two tables stay unnamed until loading ends, when they are named
            // WRENCH_EXCEL_TASK and WRENCH_EXCEL_DOCS.
            TaskTable = oDsWrenchVsExcel.Tables.Add();
            DocTable = oDsWrenchVsExcel.Tables.Add();
            // NO gives each document row a running number across the whole sheet, while its SL_NO
            // restarts for every task.
            DocTable.Columns.Add("NO", typeof(Int32));
            //LOAD THE COLUMNS OF THE TASK TABLE
            //FIRST ADD THE DEFAULT COLUMNS
            TaskTable.Columns.Add("SL_NO", typeof(Int32)).Caption = "Sl.No";
            TaskTable.Columns.Add("IS_ERROR", typeof(string)).Caption = "Error";
            TaskTable.Columns.Add("IS_WARNING", typeof(string)).Caption = "Warning";
            TaskTable.Columns.Add("PARENT_TASK_SLNO", typeof(Int32)).Caption = "Parent Task";
            TaskTable.Columns.Add("GENO_KEY", typeof(Int32)).Caption = "Genealogy Id";
            TaskTable.Columns.Add("TASK_CHAR_GROUP_ID", typeof(Int32)).Caption = "Task Characteristics Group Id";
            TaskTable.Columns.Add("WF_TEAM_ID", typeof(Int32)).Caption = "Work Flow Team Id";
            TaskTable.Columns.Add("DOC_WF_TEAM_ID", typeof(Int32)).Caption = "Document Work Flow Team Id";
            TaskTable.Columns.Add("STRUCTURE_ID", typeof(Int32)).Caption = "Structure Id";
            TaskTable.Columns.Add("TASK_STATUS_INTERNAL", typeof(string)).Caption = "Task Status Internal";
            TaskTable.Columns.Add("DOC_GENO_KEY", typeof(Int32)).Caption = "DOC_Genealogy Id";
            TaskTable.Columns.Add("AREACODE_ID", typeof(Int32)).Caption = "AreaCode_Id";
            TaskTable.Columns.Add("PART_GENO_KEY", typeof(Int32)).Caption = "PART_Genealogy Id";

            TaskTable.Columns.Add("RULE_SET_ID", typeof(Int32)).Caption = "RULE_SET_ID";
            TaskTable.Columns.Add("UOM", typeof(string)).Caption = "UOM";
            TaskTable.Columns.Add("CONTRIBUTION_TOWARDS", typeof(Int32)).Caption = "CONTRIBUTION_TOWARDS";
            TaskTable.Columns.Add("PROGRESS_VALUE_TYPE", typeof(Int32)).Caption = "PROGRESS_VALUE_TYPE";


            //LOAD THE COLUMNS OF THE DOC TABLE
            //FIRST ADD THE DEFAULT COLUMNS
            DocTable.Columns.Add("SL_NO", typeof(Int32)).Caption = "Sl.No";
            DocTable.Columns.Add("IS_ERROR", typeof(string)).Caption = "Error";
            DocTable.Columns.Add("IS_WARNING", typeof(string)).Caption = "Warning";

            DocTable.Columns.Add("DOC_GENO_KEY", typeof(string)).Caption = "DOCUMENT GENEOLOGY ID";
            DocTable.Columns.Add("PARENT_TASK_SLNO", typeof(Int32)).Caption = "Parent Task";
            DocTable.Columns.Add("SHT_SIZE", typeof(Int32)).Caption = "Sheet Size";

            DocTable.Columns.Add("LINK_TYPE", typeof(Int32));
            DocTable.Columns.Add("OBJECT_TYPE", typeof(Int32));
            DocTable.Columns.Add("DOC_REV_NO\\W", typeof(Int32));
            DocTable.Columns.Add("FILE_COMPOSITION", typeof(Int32));

            //THEN ADD THE COLUMNS INCLUDED IN THE TABLE WRENCH_TASK_TABLE
            try
            {

                //LOAD THE COLUMNS OF THE TASK TABLE
                //THEN ADD THE COLUMNS INCLUDED IN THE TABLE WRENCH_TASK_TABLE

                for (k = 0; k < oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows.Count; k++)
                {
                    // Only these configured fields get typed columns. Decimal is used for
                    // weightage and project contribution, Int32 for task revision, and string for
                    // all other fields.
                    switch (oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[k]["FIELD_NAME"].ToString().Trim())
                    {
                        case "CUST_WEIGHTAGE\\W":
                            t = typeof(decimal);
                            break;
                        case "TASK_REVNO\\W":
                            t = typeof(Int32);
                            break;
                        case "CONTRIBUTION_TO_PROJECT\\W":
                            t = typeof(decimal);                          
                            break;
                        default:
                            t = typeof(string);
                            break;
                    }
                    // If a configured field name already exists, such as one of the fixed columns,
                    // Columns.Add throws, and the outer catch then ends the load.
                    TaskTable.Columns.Add(oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[k]["FIELD_NAME"].ToString().Trim(), t).Caption = oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[k]["CAPTION"].ToString().Trim();
                }

                for (k = 0; k < oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows.Count; k++)
                {
                    switch (oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[k]["FIELD_NAME"].ToString().Trim())
                    {
                        case "DOC_REV_NO\\W":
                            t = typeof(Int32);
                            break;                        
                        default:
                            t = typeof(string);
                            break;
                    }
                    // Document field columns follow the same rule: only DOC_REV_NO\\W is typed as
                    // Int32, and every other field is a string.
                    DocTable.Columns.Add(oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[k]["FIELD_NAME"].ToString().Trim(), t).Caption = oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[k]["CAPTION"].ToString().Trim();
                }

                ExcelTable = oDsExcel.Tables["EXCEL_SHEET"];
                // Accepting changes on the sheet clears any pending row states before the rows are
                // read.
                ExcelTable.AcceptChanges();
                k = 0;
                iSLNo = k;
                NewRow = null;
                sTemp = string.Empty;
                var asSQLS = new string[1];
                var oDsDetails = new DataSet();
                sErr = string.Empty;
                // Loads the order's areas, each with a combined "description(code)" column that
                // area cells in the sheet are matched against.
                asSQLS[0] = "*,select area_description+'('+area_code+')' as [AREA_DESCRIPTION(AREA_CODE)],area_code,area_description,order_id from order_area where order_id=" + iOrderId + "";
                lnAreaExecStatus = oTools.GetData(oTools.Native, asSQLS, ref oDsDetails, ref sErr);
                // A failed area query aborts the load through the outer catch.
                if (lnAreaExecStatus < 0)
                {
                    throw new Exception(sErr);
                }
                for (var i = 0; i < oDsExcel.Tables["EXCEL_SHEET"].Rows.Count; i++)
                {

                    NewRow = TaskTable.NewRow();
                    try
                    {
                        // Task serial numbers start at 1 and follow the sheet row order.
                        // GetTaskParent and GetTaskChild use them as keys.
                        NewRow["SL_NO"] = ++k;
                        for (index = 0; index < oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows.Count; index++)
                        {
                            // IS_LATEST\\W is always set to "Y", whatever the sheet holds.
                            if (oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim() == "IS_LATEST\\W")
                                NewRow[oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = "Y";
                            else
                            {
                                sTemp = oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["CAPTION"].ToString();
                                // The "Area Code" field is read from the combined "Area
                                // Description(Area Code)" sheet column unless a link points it
                                // elsewhere.
                                if (sTemp == "Area Code")
                                {
                                    sTemp = "Area Description(Area Code)";
                                }
                                // A field linked to a column (auto-linked or in the Advanced
                                // mapping) reads that column, as the document fields below do.
                                Link = oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["LINK"];
                                if (Link != System.DBNull.Value && oDsExcel.Tables["EXCEL_TASK_COLUMNS"].Rows.Find(Link) != null)
                                    sTemp = oDsExcel.Tables["EXCEL_TASK_COLUMNS"].Rows.Find(Link)["EXCEL_COLUMN_NAME"].ToString().Trim();
                                // A field whose column is not in the sheet is left null in the
                                // task row.
                                if (oDsExcel.Tables["EXCEL_SHEET"].Columns.Contains(sTemp))
                                {
                                    try
                                    {
                                        if (oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim() == "CUST_WEIGHTAGE\\W")
                                        {
                                            // Weightage is formatted to three decimals before it
                                            // is stored. For example, 1234.5 becomes "1,234.500".
                                            NewRow[oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = Convert.ToDecimal(oDsExcel.Tables["EXCEL_SHEET"].Rows[i][sTemp]).ToString("#,##0.000");
                                        }
                                        else
                                        {
                                            if (sTemp == "Area Description(Area Code)")
                                            {
                                               string sAre = "";
                                                // The area text goes through CompileSQL before it is
                                                // used in the Select filter below.
                                                sAre = oTools.CompileSQL(oDsExcel.Tables["EXCEL_SHEET"].Rows[i][sTemp].ToString());

                                                if (sAre != "")
                                                {
                                                    // Only text that contains parentheses is looked up,
                                                    // as in "North(N1)".
                                                    if (sAre.Contains("(") && sAre.Contains(")"))
                                                    {
                                                        DataRow[] orows = oDsDetails.Tables[0].Select("[AREA_DESCRIPTION(AREA_CODE)]='" + sAre + "'");


                                                        if (orows != null && orows.Length != 0)
                                                        {
                                                            // A matching area replaces the combined text with
                                                            // its bare area_code, so "North(N1)" becomes "N1".
                                                            // Text that matches no area is stored as it was
                                                            // read.
                                                            sAre = orows[0]["area_code"].ToString();
                                                        }
                                                    }

                                                }

                                                NewRow[oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = sAre.ToString();

                                                
                                            }
                                            else
                                            {
                                                NewRow[oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = oDsExcel.Tables["EXCEL_SHEET"].Rows[i][sTemp].ToString();
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // A value that cannot be read or converted leaves the
                                        // field null instead of dropping the row.
                                        NewRow[oDsExcel.Tables["WRENCH_TASK_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = System.DBNull.Value;
                                    }
                                }
                            }
                        } 
                    }
                    catch
                    {
                        //Ignore silently.
                    }
                    

                    // The task row is added even if its field loop stopped partway, because those
                    // errors are swallowed above.
                    TaskTable.Rows.Add(NewRow);
                    PreviousRow = NewRow;
                    // Document serial numbers restart for each task, so each task's document row
                    // gets SL_NO 1.
                    iSLNo = 0;


                    NewRow = DocTable.NewRow();
                    bDocTableFlag = false;
                    //LOAD THE COLUMNS OF THE DOC TABLE
                    //THEN ADD THE COLUMNS INCLUDED IN THE TABLE WRENCH_DOC_TABLE
                    try
                    {
                         
                        for (index = 0; index < oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows.Count; index++)
                        {
                            // Only document fields linked to a sheet column are read. Unlinked
                            // fields stay null.
                            Link = oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[index]["LINK"];
                            if (Link == System.DBNull.Value)
                            {
                                // Ignore; the link has not been set for a document
                            }
                            else
                            {
                                try
                                {
                                    NewRow[oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = oDsExcel.Tables["EXCEL_SHEET"].Rows[i][oDsExcel.Tables["EXCEL_DOC_COLUMNS"].Rows.Find(Link)["EXCEL_COLUMN_NAME"].ToString().Trim()];
                                }
                                catch
                                {
                                    NewRow[oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()] = System.DBNull.Value;
                                }
                                // Any document field with non-blank text marks this sheet row as
                                // carrying a document.
                                if (NewRow[oDsExcel.Tables["WRENCH_DOC_TABLE"].Rows[index]["FIELD_NAME"].ToString().Trim()].ToString().Trim() != string.Empty)
                                    bDocTableFlag = true;
                            }
                        }

                    }
                    catch 
                    {
                        //Ignore silently
                    }
                    if (bDocTableFlag)
                    { //Only if some information was added
                        if (PreviousRow != null)
                        { //There exists a task that is related to this record
                            NewRow["PARENT_TASK_SLNO"] = PreviousRow["SL_NO"];
                            NewRow["SL_NO"] = ++iSLNo;
                            // The document is tied to the task from the same sheet row through
                            // PARENT_TASK_SLNO, and it takes the next running NO.
                            NewRow["NO"] = ++iDocNo;
                            DocTable.Rows.Add(NewRow);
                        }
                        else
                        {
                            Sublevel = true;
                            NewRow.Delete();
                        }
                    }
                    else
                    {
                        //Row contains no document information; hence the row will be deleted
                        NewRow.Delete();
                    }

                    

                }

                TaskTable.TableName = "WRENCH_EXCEL_TASK";
                DocTable.TableName = "WRENCH_EXCEL_DOCS";
                // SL_NO is made the primary key so that task rows can be found by their serial
                // number.
                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].PrimaryKey = new DataColumn[] { oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["SL_NO"] };
                DocTable.Columns.Add("DOCUMENT_STATUS_INTERNAL", typeof(string), sAreaCode).Caption = "Document Status Internal";
                // Accepting changes marks every loaded row as Unchanged.
                oDsWrenchVsExcel.AcceptChanges();

                // A sheet with no rows yields an empty task table. This is reported as no data,
                // and the load is left undone so that the next call retries.
                if (oDsWrenchVsExcel == null || oDsWrenchVsExcel.Tables.Count == 0 ||
                    oDsWrenchVsExcel.Tables[0].Rows.Count == 0)
                {
                    oTools.Msg();
                    Cursor.Current = Cursors.Default;
                    oDsWrenchVsExcel = null;
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_4034"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            catch (Exception Ex)
            {
                // Reports the exception message to the user and logs the full exception, then
                // clears the dataset so that the next call starts over.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_160"), 2100038, true) + "\n\n" + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "", " WorkBreakdown");
                }
                catch { }
                oTools.Msg();
                Cursor.Current = Cursors.Default;
                oDsWrenchVsExcel = null;
                return false;
            }
            finally
            {
                t = null;
                Link = null;
                NewRow = null;
                PreviousRow = null;
                sTemp = null;
                TaskTable = null;
                DocTable = null;
                ExcelTable = null;
                sErr = null;
                sAreaCode = null;
            }
            
            
            oTools.Msg();
            Cursor.Current = Cursors.Default;

            // Sublevel is set only when a document row was dropped because it had no task to
            // attach to.
            if (Sublevel)                
                MessageBox.Show((string) oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3712"), 2100039, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            
             
            return true;
        }


        /// <summary>
        /// Returns the rows of voTaskTable whose PARENT_TASK_SLNO equals this row's SL_NO. The
        /// result is an empty array when the task has no children.
        /// </summary>
        DataRow[] GetTaskChild(DataRow voTaskRow,DataTable voTaskTable)
        {
            return voTaskTable.Select("PARENT_TASK_SLNO = " + voTaskRow["SL_NO"]);
        }

        private void ValidateDocOriginCode_Name(DataTable oTable,DataView oFilterView,bool vbIsDocumentTask,DataRow roRow)
        {
           
            // The incoming table is discarded, so only the switch below can choose one.
            oTable = null;
            if (!FieldValueNull(roRow, "DOC_ORGIN_NAME\\W"))
            {
                // Only the first character of the trimmed name, upper-cased, decides which master
                // table is searched.
                switch (roRow["DOC_ORGIN_NAME\\W"].ToString().Trim().Substring(0, 1).ToUpper())
                {
                    case "I":
                        oTable = oDsMastersClone.Tables["DISCIPLINE_MSTR"];
                        // Quotes in the code are doubled so that they stay inside the filter's
                        // string literal. The filter is set on the table's shared DefaultView and
                        // stays there after the method returns.
                        oTable.DefaultView.RowFilter = "TRIM(DISPLN_CODE) = '" + roRow["DOC_ORGIN_CODE\\W"].ToString().Trim().Replace("'", "''") + "'";
                        break;
                    case "O":
                        oTable = oDsMastersClone.Tables["OTHUNIT_HDR_MSTR"];
                        oTable.DefaultView.RowFilter = "TRIM(OTHER_UNIT_CODE) = '" + roRow["DOC_ORGIN_CODE\\W"].ToString().Trim().Replace("'", "''") + "'";
                        break;
                    case "C":
                        oTable = oDsMastersClone.Tables["CUSTOMER_MSTR"];
                        oTable.DefaultView.RowFilter = "TRIM(CUSTOMER_CODE) = '" + roRow["DOC_ORGIN_CODE\\W"].ToString().Trim().Replace("'", "''") + "'";
                        break;
                    case "V":
                        oTable = oDsMastersClone.Tables["VENDOR_HDR_MST"];
                        oTable.DefaultView.RowFilter = "TRIM(VENDOR_CODE) = '" + roRow["DOC_ORGIN_CODE\\W"].ToString().Trim().Replace("'", "''") + "'";
                        break;
                }
            }
            else if (!FieldValueNull(roRow, "DOC_ORGIN_CODE\\W"))
            {
                // A code given without a name is reported as an error.
                roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Cannot add Document Origin Name without Document Origin Code; ";
            }
            if (!FieldValueNull(roRow, "DOC_ORGIN_NAME\\W"))
            {
                // A name whose first letter matches none of the cases leaves oTable null, and it
                // is reported as an invalid name.
                if (oTable != null)
                {
                    oFilterView = oTable.DefaultView;
                    // A name with a code that matches no master row is invalid. A name without any
                    // code passes this check.
                    if (oFilterView.Count <= 0 && roRow["DOC_ORGIN_CODE\\W"] != System.DBNull.Value && roRow["DOC_ORGIN_CODE\\W"].ToString().Trim() != string.Empty)
                        roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Invalid Document Origin Name;";
                }
                else
                    roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Invalid Document Origin Name;";
            }
        }

        /// <summary>
        /// Returns true when the field's trimmed text starts with vsValue, ignoring case and the
        /// surrounding spaces of vsValue. For example, a field holding "ABC123" and a value of "
        /// abc " give true.
        /// </summary>
        private bool PartiallyMatches(DataRow roRow, string vsFieldName, string vsValue)
        {
            try
            {
                vsValue = vsValue.Trim().ToUpper();
                // A value longer than the field text makes Substring throw, and the catch turns
                // that into false. A null vsValue is handled the same way.
                return roRow[vsFieldName].ToString().Trim().Substring(0, vsValue.Length).ToUpper().Equals(vsValue);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds an error for each of the approval status code and the received back date that is
        /// filled. A row with both filled gets two messages, each naming sTaskStatus.
        /// </summary>
        private void ValidateCustomerWorkspace(DataRow roRow, string sTaskStatus)
        {            
            if (!FieldValueNull(roRow, "APR_STAT_CODE\\W"))
                roRow["IS_ERROR"] = roRow["IS_ERROR"]+ "Approval Status Code cannot be specified for a task with status '" + sTaskStatus +"';";
            if (!FieldValueNull(roRow, "RECV_BACK_DATE\\W"))
                roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Received Back Date cannot be specified for a task with status '" + sTaskStatus + "';";
        }
    }
}
