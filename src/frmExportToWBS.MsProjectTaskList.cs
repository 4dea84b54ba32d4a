/*
 * Converts the imported schedule rows in the PROJECT_FILE table into a cached DataSet whose
 * WRENCH_EXCEL_TASK table holds one row per task. Each row gets a serial number, used as the
 * primary key, plus status, user and date cells derived from each row's percent-complete and
 * summary flag. GetPredTaskIds depends on that serial numbering. It splits a predecessor list such
 * as "3,5SS" into leading numbers, shifts them by a start serial, finds each by Sl_No to collect
 * task ids, and gathers the trailing link text separately. The DataSet is built once and reused
 * until ReleaseMemmory clears it along with every other shared field, so ReleaseMemmory must come
 * after all other work.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using WMsg;
using Shared;
using System.Text.RegularExpressions;

namespace ImportWizard
{
    public partial class frmExportToWBS   
    {
        #region DS_OPERATION
        /// <summary>
        /// Builds WRENCH_EXCEL_TASK from oDsExcel's PROJECT_FILE rows. Returns false after an
        /// error, when the partly filled DataSet is discarded so a later call builds it again;
        /// true otherwise.
        /// </summary>
        bool FillTaskListMsProject()
        {
            #region VAR

            // iSrNo is the running serial for both serial columns; it starts at 0, so the first
            // task row gets 1.
            int iRes = 0, iSrNo = 0;
          
            string sPQL = "";
            DataRow oDr1;
            DataTable dtExcel = new DataTable();
            string sTodayDateTimeString = string.Empty;
            #endregion VAR
            try
            {
                // An existing DataSet means the table was already built, so it is reused as is;
                // this early exit skips both the status message and the wait cursor.
                if (oDsWrenchVsExcel != null)
                {
                    return true;
                }
                
                oTools.Msg("Loading Data...");
                Cursor.Current = Cursors.WaitCursor;
                #region ADD_COLUMNS

                oDsWrenchVsExcel = new DataSet();
                // The second table gets no columns here; it only receives the WRENCH_EXCEL_DOCS
                // name below.
                DataTable dt1 = oDsWrenchVsExcel.Tables.Add();
                DataTable dt2 = oDsWrenchVsExcel.Tables.Add();
                                
                #region Task Info
                dt1.Columns.Add("Task Name", typeof(string)).Caption = "Task Name";
                dt1.Columns.Add("Forecasted Start", typeof(string)).Caption = "Forecasted Start";
                dt1.Columns.Add("Forecasted Finish", typeof(string)).Caption = "Forecasted Finish";
                dt1.Columns.Add("Percentage Completed", typeof(string)).Caption = "Percentage Completed";
                dt1.Columns.Add("Actual Start", typeof(string)).Caption = "Actual Start";
                dt1.Columns.Add("Actual Finish", typeof(string)).Caption = "Actual Finish";
                dt1.Columns.Add("Work Completed", typeof(string)).Caption = "Work Completed";
                dt1.Columns.Add("Budgeted Duration", typeof(string)).Caption = "Budgeted Duration";
                dt1.Columns.Add("Internal Start", typeof(string)).Caption = "Internal Start";
                dt1.Columns.Add("Internal Finish", typeof(string)).Caption = "Internal Finish";
                dt1.Columns.Add("Forecast Date", typeof(string)).Caption = "Forecast Date";
                dt1.Columns.Add("Meeting Date", typeof(string)).Caption = "Meeting Date";
                dt1.Columns.Add("Task Priority", typeof(string)).Caption = "Task Priority";
                dt1.Columns.Add("Milestone Task", typeof(string)).Caption = "Milestone Task";
                dt1.Columns.Add("Task Remarks", typeof(string)).Caption = "Task Remarks";
                dt1.Columns.Add("Approval Requirement Code", typeof(string)).Caption = "Approval Requirement Code";
                // Task Identifier is typed int, so the string "-1" written for a zero TASK_ID is
                // converted on assignment.
                dt1.Columns.Add("Task Identifier", typeof(int)).Caption = "Task Identifier";
                dt1.Columns.Add("WBS Identifier", typeof(string)).Caption = "WBS Identifier";
                dt1.Columns.Add("Task Status", typeof(string)).Caption = "Task Status";
                dt1.Columns.Add("Task Level Number", typeof(string)).Caption = "Task Level Number";
                dt1.Columns.Add("Parent Task Identifier", typeof(string)).Caption = "Parent Task Identifier";
                dt1.Columns.Add("Predecessors", typeof(string)).Caption = "Predecessors";
                dt1.Columns.Add("Successors", typeof(string)).Caption = "Successors";
                dt1.Columns.Add("Resource Names", typeof(string)).Caption = "Resource Names";
                // Sl No must stay ahead of Sl_No in column order, because Sl No increments the
                // serial and Sl_No copies it within the same row.
                dt1.Columns.Add("Sl No", typeof(int)).Caption = "Sl No";
                dt1.Columns.Add("Sl_No", typeof(int)).Caption = "Sl_No";
                dt1.Columns.Add("Constraint Finish", typeof(string)).Caption = "Constraint Finish";
                dt1.Columns.Add("Constraint Start", typeof(string)).Caption = "Constraint Start";
                dt1.Columns.Add("Baseline Duration", typeof(string)).Caption = "Baseline Duration";
                dt1.Columns.Add("Customer Weightage Factor", typeof(string)).Caption = "Customer Weightage Factor";
                dt1.Columns.Add("Planned Start", typeof(string)).Caption = "Planned Start";
                dt1.Columns.Add("Planned Finish", typeof(string)).Caption = "Planned Finish";
                dt1.Columns.Add("Scheduled By", typeof(string)).Caption = "Scheduled By";
                dt1.Columns.Add("Completed By", typeof(string)).Caption = "Completed By";
                dt1.Columns.Add("Scheduled On", typeof(string)).Caption = "Scheduled On";
                dt1.Columns.Add("IS_SUMMARY", typeof(string)).Caption = "Summary";
                dt1.Columns.Add("Completed On", typeof(string)).Caption = "Completed On";
                dt1.Columns.Add("PredecessorValue", typeof(string)).Caption = "PredecessorValue";
                #endregion Task Info KPI
                // dtExcel is only committed and released here; the loop below reads the same table
                // directly through oDsExcel.
                dtExcel = oDsExcel.Tables["PROJECT_FILE"];
                dtExcel.AcceptChanges();
                // Fills sTodayDateTimeString by reference; the Scheduled On column stamps that
                // value on started tasks.
                iRes = oTools.GetDate(ref sTodayDateTimeString, ref sPQL);

                foreach (DataRow dr in oDsExcel.Tables["PROJECT_FILE"].Rows)
                {
                    oDr1 = dt1.NewRow();
                    // Every column of the new row is visited, and only names listed in the switch
                    // get a value; the rest stay DBNull.
                    foreach (DataColumn dc1 in dt1.Columns)
                    {
                        // The per-cell try means a bad value, such as an empty or non-numeric
                        // IS_SUMMARY or percent, leaves just that cell empty and the row is still
                        // added.
                        try
                        {
                            switch (dc1.ColumnName)
                            {

                                case "Task Name":
                                    oDr1[dc1.ColumnName] = dr["TASK_NAME"]; 
                                break;

                                case "Forecasted Start":
                                    // Summary rows (IS_SUMMARY non-zero) get no forecast dates;
                                    // only leaf tasks carry them.
                                    if(Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                    oDr1[dc1.ColumnName] = dr["SCH_START_DATE"];
                                break;

                                case "Forecasted Finish":
                                    if (Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                        oDr1[dc1.ColumnName] = dr["SCH_FINISH_DATE"];
                                break;

                                case "Sl No":
                                      // Increments first and then assigns, so rows are numbered 1,
                                      // 2, 3 in source order.
                                      oDr1[dc1.ColumnName] = iSrNo = iSrNo + 1;
                                break;

                                case "Sl_No":
                                      // Repeats the value just written to Sl No; this column
                                      // becomes the primary key, which stays unique because the
                                      // serial grows each row.
                                      oDr1[dc1.ColumnName] = iSrNo;
                                break;

                                case "Task Status": 
                                 // Status is set only for leaf tasks, from the percent with '%'
                                 // removed. For example, "0%" gives 0, "45%" gives 1 and "100%"
                                 // gives 4, while any value outside 0 to 100 leaves the cell
                                 // empty.
                                 if(Convert.ToInt32(dr["IS_SUMMARY"])== 0)
                                 {
                                   if (dr["PERCENT_COMPLETED"] != null)
                                    {
                                     string s1 = dr["PERCENT_COMPLETED"].ToString();
                                     s1 = s1.Replace("%", "").ToString();
                                     if (Convert.ToInt32(s1) == 0)
                                         oDr1[dc1.ColumnName] = 0;
                                     else if (Convert.ToInt32(s1) > 0 && Convert.ToInt32(s1) < 100)
                                         oDr1[dc1.ColumnName] = 1;
                                     else if (Convert.ToInt32(s1) == 100)
                                         oDr1[dc1.ColumnName] = 4;
                                    }
                                }
                                break;

                                case "Customer Weightage Factor":
                                    // Every task gets the constant weight "1".
                                    oDr1[dc1.ColumnName] = "1";
                                break;

                                case "Percentage Completed":                                    
                                     // Copied raw, so any '%' sign in the source stays in this
                                     // column.
                                     oDr1[dc1.ColumnName] = dr["PERCENT_COMPLETED"];
                                break;

                                case "Scheduled By":
                                    // A leaf task with more than 0 percent done is marked as
                                    // scheduled by the logged-in user.
                                    if (Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                    {
                                        if (dr["PERCENT_COMPLETED"] != null)
                                        {
                                            string s2 = dr["PERCENT_COMPLETED"].ToString();
                                            s2 = s2.Replace("%", "").ToString();
                                            if (Convert.ToInt32(s2) > 0)
                                                oDr1[dc1.ColumnName] = oTools.LoginName;                                            
                                        }
                                    }
                                break;

                                case "Completed By":
                                    // Only a leaf task at exactly 100 percent is marked as
                                    // completed by the logged-in user.
                                    if (Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                    {
                                       if (dr["PERCENT_COMPLETED"] != null)
                                       {
                                           string s2 = dr["PERCENT_COMPLETED"].ToString();
                                           s2 = s2.Replace("%", "").ToString();
                                           if (Convert.ToInt32(s2) == 100)
                                               oDr1[dc1.ColumnName] = oTools.LoginName;
                                       }
                                    }
                                break;

                                case "Actual Start":
                                    // Actual start is kept only for a started leaf task. A date
                                    // not after 01/01/1900 is written as DBNull, so placeholder
                                    // dates do not pass through.
                                    if (Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                    {
                                        if (dr["PERCENT_COMPLETED"] != null)
                                        {
                                            string s2 = dr["PERCENT_COMPLETED"].ToString();
                                            s2 = s2.Replace("%", "").ToString();
                                            if (s2 != string.Empty)
                                            {
                                                if (Convert.ToInt32(s2) > 0)
                                                {
                                                    if (Convert.ToDateTime(dr["ACT_START_DATE"].ToString()) > Convert.ToDateTime("01/01/1900"))
                                                        oDr1[dc1.ColumnName] = dr["ACT_START_DATE"];
                                                    else
                                                        oDr1[dc1.ColumnName] = DBNull.Value;
                                                }
                                            }
                                        }
                                    }
                                break;

                                case "Task Identifier":
                                    if (dr["TASK_ID"].ToString() != string.Empty)
                                    {
                                        // A TASK_ID of "0" becomes -1, an empty TASK_ID leaves the
                                        // cell unset, and any other value is copied.
                                        if (dr["TASK_ID"].ToString() == "0")
                                      {
                                        oDr1[dc1.ColumnName] = "-1";
                                      }
                                     else
                                   {
                                     oDr1[dc1.ColumnName] = dr["TASK_ID"];
                                   }
                                  }
                                 break;

                                case "WBS Identifier":
                                      // Every row gets the same WBS id, taken from the form's
                                      // shared iSharedWbsId.
                                      oDr1[dc1.ColumnName] = iSharedWbsId.ToString();
                                break;

                                case "Scheduled On":
                                     // Started leaf tasks get the date string fetched before the
                                     // loop, so all rows from one run share one timestamp.
                                     if (Convert.ToInt32(dr["IS_SUMMARY"]) == 0)
                                     {
                                        if (dr["PERCENT_COMPLETED"] != null)
                                        {
                                             string s2 = dr["PERCENT_COMPLETED"].ToString();
                                             s2 = s2.Replace("%", "").ToString();
                                             if (Convert.ToInt32(s2) > 0)
                                                  oDr1[dc1.ColumnName] = sTodayDateTimeString;                                             
                                        }
                                     }
                                break;

                                case "IS_SUMMARY":
                                // Summary, duration and milestone flags are copied as text only
                                // when the source is non-empty.
                                if (dr["IS_SUMMARY"].ToString() != string.Empty)
                                {
                                    oDr1[dc1.ColumnName] = dr["IS_SUMMARY"].ToString();
                                }
                                break;

                                case "Budgeted Duration":
                                    if (dr["DURATION"].ToString() != string.Empty)
                                    {
                                         oDr1[dc1.ColumnName] = dr["DURATION"].ToString();
                                    }
                                break;

                                case "Milestone Task":
                                 if (dr["IS_MILESTONE"].ToString() != string.Empty)
                                 {
                                    oDr1[dc1.ColumnName] = dr["IS_MILESTONE"].ToString();
                                 }
                                 break;

                                case "Actual Finish":

                                   // Unlike actual start, actual finish ignores the summary flag
                                   // and percent. Any non-empty date after 01/01/1900 is kept, and
                                   // earlier dates become DBNull.
                                   if (dr["ACT_FINISH_DATE"].ToString() != string.Empty)
                                   {
                                      if (Convert.ToDateTime(dr["ACT_FINISH_DATE"].ToString()) > Convert.ToDateTime("01/01/1900"))
                                             oDr1[dc1.ColumnName] = dr["ACT_FINISH_DATE"];
                                      else
                                            oDr1[dc1.ColumnName] = DBNull.Value;
                                    }
                                break;

                               case "Resource Names": 
                                  // Resource and predecessor text are copied unchanged;
                                  // GetPredTaskIds parses predecessor text of this kind.
                                  oDr1[dc1.ColumnName] = dr["RES_NAME"];                                    
                                break;

                               case "PredecessorValue": 
                                  oDr1[dc1.ColumnName] = dr["PREDECESSORS"];   
                                break;
                            }
                        }
                        catch { }
                    }
                    // A row is added even when some of its cells failed, so the output has one row
                    // per source row.
                    dt1.Rows.Add(oDr1);
                }
              
                #region Update Tables

                // These table names are the keys other code uses to find the tables in
                // oDsWrenchVsExcel.
                dt1.TableName = "WRENCH_EXCEL_TASK";    
                dt2.TableName = "WRENCH_EXCEL_DOCS"; 
                // The column lookup by "SL_NO" finds the "Sl_No" column because
                // DataColumnCollection matches names case-insensitively when no exact match
                // exists.
                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].PrimaryKey = new DataColumn[] { oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["SL_NO"] };
                
                #endregion Update Tables

                #region Update_Tables_Relation

                string sExpression = "IIF(Parent(TASK_DOCUMENTS).TASK_STATUS_INTERNAL = 'CR','WI',IIF(Parent(TASK_DOCUMENTS).TASK_STATUS_INTERNAL = 'AP','WI',IIF(Parent(TASK_DOCUMENTS).TASK_STATUS_INTERNAL = 'WI','WI',IIF(Parent(TASK_DOCUMENTS).TASK_STATUS_INTERNAL = 'RE','RE',IIF(Parent(TASK_DOCUMENTS).TASK_STATUS_INTERNAL = 'CO','AP','UNKNOWN')))))";
                // Commits all added rows so the DataSet starts with no pending changes.
                oDsWrenchVsExcel.AcceptChanges();
                #endregion Update_Tables_Relation
                #endregion ADD_COLUMNS
            }
            catch (Exception ex)
            {
                // The error is shown to the user and the partly built DataSet is discarded, so
                // the method returns false and the caller stops.
                oDsWrenchVsExcel = null;
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_159"), 2100038, true) + "\n\n" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    // Logging runs in its own try, so a failure to write the log cannot escape the
                    // handler.
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " Task Linking and Sequencing");
                }
                catch
                {
                }
            }
            finally
            {
                #region DISPOSE
                // Only the locals are cleared; the DataSet stays in the shared field.
                sPQL = null; oDr1 =null;
                dtExcel = null;
                sTodayDateTimeString = null;
                #endregion DISPOSE

            }
            // Clears the status message and restores the cursor on both the success and the error
            // path.
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            return oDsWrenchVsExcel != null;
        }
        #endregion DS_OPERATION

        #region "STRING FORMATTING"
        /// <summary>
        /// Returns the leading run of digits after trimming, for example "13SS" gives "13" and "SS"
        /// gives "". A null input fails on Trim, is logged, and returns "".
        /// </summary>
        private string GetNumberPartFromString(string sInputStr)
        {
            string sRet = string.Empty;
            #region try
            try
            {
                sInputStr = sInputStr.Trim();
                // The ^ anchor means only digits at the very start count, so "A19" yields "".
                Match oMatch = new Regex(@"^[\d]+").Match(sInputStr);
                sRet = oMatch.Value;
            }
            catch (Exception ex)
            {
                try
                {

                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetNumberFromString", this.Name,
                            "Task Linking and Sequencing");
                }
                catch
                {
                }

            }
            #endregion try
            return sRet;
        }

        /// <summary>
        /// Returns the text after the leading digits, for example " 13SS" gives "SS" and "19" gives
        /// "". It pairs with GetNumberPartFromString so the two parts together rebuild the trimmed
        /// input.
        /// </summary>
        private string GetStringPartFromString(string sInputStr)
        {
            string sRet = string.Empty;
            #region try
            try
            {
                sInputStr = sInputStr.Trim();
                Match oMatch = new Regex(@"^[\d]+").Match(sInputStr);
                // Match.Length is 0 when no leading digits exist, so the whole trimmed string is
                // returned.
                sRet = sInputStr.Substring(oMatch.Length);
            }
            catch (Exception ex)
            {
                try
                {

                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetNumberFromString", this.Name,
                            "WBS");
                }
                catch
                {
                }

            }
            #endregion try
            return sRet;
        }

        /// <summary>
        /// Parses a comma-separated predecessor list. For each entry, the leading number is offset
        /// by iStartSerialNo and looked up by Sl_No in oDtTasks, and that row's TASK_ID is appended
        /// to sPredTaskIds. The link text after the number is appended to sNewPredDetails. Both
        /// outputs are extended, not reset, so callers pass in the starting values.
        /// </summary>
        private void GetPredTaskIds(string sPredDetails, ref string sPredTaskIds, DataTable oDtTasks, int iStartSerialNo, ref string sNewPredDetails)
        {
            #region try
            try
            {
                // Spaces after commas survive the split; the helper functions trim each entry.
                string[] arrSplit = sPredDetails.Split(',');
                foreach (string sCurVal in arrSplit)
                {
                    //AAA19, AAA13SS
                    string sLinkedTaskId = GetNumberPartFromString(sCurVal);
                    #region If Id present
                    if (sLinkedTaskId.Length > 0)
                    {
                        // With a null or empty task table, no ids are collected, but link text is
                        // still gathered below.
                        if (oDtTasks != null && oDtTasks.Rows.Count > 0)
                        {
                            #region Fetch pred Task Ids

                            // Adds the start serial to the relative number; for example, entry "3"
                            // with iStartSerialNo 10 looks up Sl_No 13.
                            if (iStartSerialNo > 0)
                            {
                                sLinkedTaskId = (Convert.ToInt32(sLinkedTaskId) + iStartSerialNo).ToString();
                            }

                            // If no row has that serial, drSelected[0] throws, the rest of the
                            // list is skipped, and only the values appended so far remain.
                            DataRow[] drSelected = oDtTasks.Select("Sl_No=" + sLinkedTaskId);
                            if (sPredTaskIds.Length > 0)
                            {
                                sPredTaskIds = sPredTaskIds + ",";
                            }
                            // Ids are joined with commas in list order, for example "101,107".
                            sPredTaskIds = sPredTaskIds + drSelected[0]["TASK_ID"].ToString();

                            #endregion Fetch pred Task Ids
                        }
                    }
                    #endregion If Id present

                    // The text after the number is treated as the link type for this entry, for
                    // example "SS" from "5SS".
                    string sPredWorkRests = GetStringPartFromString(sCurVal);

                    // Tracing "3,5SS": entry 3 has no link text and nothing is gathered yet, so
                    // "FS" is added; entry 5SS then adds "SS", giving "FS,SS".
                    if (sPredWorkRests.Length > 0)
                    {
                        if (sNewPredDetails.Length > 0)
                        {
                            sNewPredDetails = sNewPredDetails + ",";
                        }
                        sNewPredDetails = sNewPredDetails + sPredWorkRests;
                    }
                    else if (sLinkedTaskId.Length > 0)
                    {
                        if (sNewPredDetails.Length > 0)
                        {
                            sNewPredDetails = sNewPredDetails + ",";
                        }
                        // "FS" is the default link type for an entry without link text. For
                        // "3SS,5", the result is "SS,FS", so the link list matches the id list.
                        sNewPredDetails = sNewPredDetails + "FS";
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {

                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetPredTaskIds", this.Name,
                             "Task Linking and Sequencing");
                }
                catch
                {
                }

            }
            #endregion try

        }
        #endregion "STRING FORMATTING"

        /// <summary>
        /// Clears every shared field, including oTools and the cached DataSet, and then forces a
        /// collection. After this call, any method that uses oTools or the form's data sets throws,
        /// so it must be the last call on the form.
        /// </summary>
        public  void ReleaseMemmory()
        {
            try
            {
                #region GARBAGE
                #region DEACLERATON

                // Once oTools is null, errors in other methods cannot be shown or logged, because
                // their handlers call oTools.
                oTools = null;
                oWbsExport = null;
                ofrmTaskLinking = null;
                oCustom = null;                
                oDsShared = null;
                oDsMsProjectTask = null;
                connString = null;
                sFilePath = null;
                sSheets = null;
                sStageNames = null;
                sExelColumnNames = null;
                sCustomProperty = null;
                sCLovs = null;
                sOriginCode = null;
                oArrCustomNames = null;
                oOledbExcelConnection = null;
                oOledbExelAdapter = null;
                oDsExcel = null;
                oDSExelClone = null;
                oDsStage = null;
                oDsWFSTAGEDETAILS = null;
                oDsCustomDetails = null;
                oDsWrenchFields = null;
                oDsMasters = null;
                oDsMastersClone = null;
                oDtCustomLov = null;
                // Clearing this field would make FillTaskListMsProject rebuild its table on the
                // next call, if oTools were still set.
                oDsWrenchVsExcel = null;
                oNewRow = null;
                oDsUpdate = null;

                #endregion DEACLERATON
                #region GARBAGE COLLECT



                // The collection runs after all references are cleared so the released data sets
                // can be reclaimed; any exception here is swallowed.
                CallGarbageCollector();
                #endregion GARBAGE COLLECT

                #endregion GARBAGE
            }
            catch (Exception)
            {
                
            }
        }
        
        /// <summary>
        /// Frees the memory of the data sets ReleaseMemmory has let go.
        /// </summary>
        private void CallGarbageCollector()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Reads the current process's memory counters in bytes and formats them, one per line with
        /// tab alignment, after the operation label; any failure reading them is swallowed.
        /// </summary>
        private  void GetMemmory(string sOperation, bool bDiff)
        {
            try
            {
                // Process.GetCurrentProcess returns a snapshot, so the counters reflect the moment
                // of this call.
                System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
                sOperation = sOperation + " " + "PrivateMemorySize \t\t-" + process.PrivateMemorySize64 +
                  "\r\n PeakVirtualMemorySize \t\t-" + process.PeakVirtualMemorySize64 +
                  "\r\n PeakPagedMemorySize \t\t-" + process.PeakPagedMemorySize64 +
                  "\r\n PagedSystemMemorySize \t\t-" + process.PagedSystemMemorySize64 +
                  "\r\n PagedMemorySize \t\t-" + process.PagedMemorySize64 +
                  "\r\n NonpagedSystemMemorySize \t-" + process.NonpagedSystemMemorySize64;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When called from a finalizer, disposing is false, and managed components are left
            // alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base form always disposes its own window resources, whatever the disposing flag.
            base.Dispose(disposing);
        }
    }
}
