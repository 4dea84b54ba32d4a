/*
 * Builds the DataSets that the bulk task update and bulk task import pass on, and maps a sheet's
 * stage columns onto rule-of-credit rows. The two Create methods stamp each task row with the
 * run's ids and login as DataTable expression columns. They then merge the rows into a table read
 * from TEMP_UPDATE_TASKS or TEMP_IMPORT_TASK under LOGIN_ID -999, whose columns set the shape the
 * caller gets back. MappingRuleSet stages each mapped stage's rows in a per-login temporary SQL
 * table and resolves rule set, rule, serial number and revision there. It then numbers plan ids
 * and hands the rows back in place of oDtRuleOfCredits, dropping the table on success and on
 * failure. The two date routines move a date to the start or end time that the order's calendar
 * gives for that day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Shared;
using System.Windows.Forms;
using Nucleus_GateWay;

namespace ImportWizard
{
    public partial class WBSTools
    {
        #region Bulk Import
        /// <summary>
        /// Create DataSet For Bulk Update
        /// </summary>
        /// <param name="oDsUpdate"></param>
        /// <param name="sErr"></param>
        /// <param name="iOrderId"></param>
        /// <param name="iWbsId"></param>
        /// <returns></returns>
        public int CreateDatasetForBulkUpdate(
        ref DataSet oDsUpdate, ref string sErr, int iOrderId, int iWbsId)
        {
            // Works on oDsUpdate.Tables[0] in place, then points oDsUpdate at the merged template
            // table. Returns 1, or -1 with sErr set from the exception; on failure oDsUpdate may
            // already carry the columns added below.
            int iReturn = 0;
            string[] strSql = new string[1];
            DataSet oDs = new DataSet();


            CDateTimeFormatter oTimeFormatter = new CDateTimeFormatter();

            try
            {
                //Add WBS_ID
                if (!oDsUpdate.Tables[0].Columns.Contains("WBS_ID"))
                {
                    // The column is an expression whose text is the quoted id, so every row,
                    // including rows added later, reads iWbsId as a string; e.g. iWbsId 27 gives
                    // the expression '27' and the value "27".
                    oDsUpdate.Tables[0].Columns.Add("WBS_ID", typeof(string),
                            "'" + iWbsId + "'");
                }
                else
                {
                    // An existing WBS_ID, whether a sheet column or an earlier expression, is
                    // removed and rebuilt so that it reflects this iWbsId. AcceptChanges between
                    // the two commits pending row edits before the schema changes again.
                    oDsUpdate.Tables[0].Columns.Remove("WBS_ID");
                    oDsUpdate.AcceptChanges();
                    oDsUpdate.Tables[0].Columns.Add("WBS_ID", typeof(string),
                            "'" + iWbsId + "'");
                }
                //Add Login ID
                if (!oDsUpdate.Tables[0].Columns.Contains("LOGIN_ID"))
                {
                    // Unlike the other ids, this expression is not wrapped in quotes, so the text
                    // of this.sLogid is itself read as a DataColumn expression.
                    oDsUpdate.Tables[0].Columns.Add("LOGIN_ID", typeof(string),
                                    this.sLogid);
                }

                //Add Order ID
                if (!oDsUpdate.Tables[0].Columns.Contains("ORDER_ID"))
                {
                    // ORDER_ID comes from the instance field iOrderID as an integer expression,
                    // not from the iOrderId argument.
                    oDsUpdate.Tables[0].Columns.Add("ORDER_ID", typeof(int),
                            this.iOrderID.ToString());
                }

                //Add LAST_EDITED_BY & LAST_EDITED_ON
                if (!oDsUpdate.Tables[0].Columns.Contains("LAST_EDITED_BY"))
                {
                    string sLogin = "'" + oTools.LoginName + "'";
                    oDsUpdate.Tables[0].Columns.Add("LAST_EDITED_BY", typeof(string), sLogin);
                }
                if (!oDsUpdate.Tables[0].Columns.Contains("LAST_EDITED_ON"))
                {
                    //timeof day
                    string sTimeToday = "'" + DateTime.Now.TimeOfDay + "'";
                    // A DateTime expression column built over the text of the current time of day;
                    // it is added only when the rows carry no LAST_EDITED_ON of their own.
                    oDsUpdate.Tables[0].Columns.Add("LAST_EDITED_ON", typeof(DateTime), sTimeToday);
                }
                if (!oDsUpdate.Tables[0].Columns.Contains("TO_DROP"))
                {
                    // TO_DROP is 0 for every row through its constant expression.
                    oDsUpdate.Tables[0].Columns.Add("TO_DROP", typeof(int),
                        "0");
                }

                if (oDsUpdate.Tables[0].Columns.Contains("TASK_GENO_KEY") && !oDsUpdate.Tables[0].Columns.Contains("Genealogy Identifier"))
                {
                    oDsUpdate.Tables[0].Columns.Add("Genealogy Identifier", typeof(string)); // overwriting geno id coming from excel for tasks
                }

                // DOC_GENO_KEY has no expression, so rows that lacked it merge with an empty
                // value.
                if (!oDsUpdate.Tables[0].Columns.Contains("DOC_GENO_KEY"))
                {
                    oDsUpdate.Tables[0].Columns.Add("DOC_GENO_KEY", typeof(string)); // adding geno id empty for dpos in dpo import
                }




                // The table read here sets the columns of the result; the query asks for rows
                // stored under LOGIN_ID -999, and its first column joins area description and code
                // as AREA_DESCRIPTION(AREA_CODE).
                strSql[0] = "*,Select AREA_DESC +'('+ AREA_CODE +')' AS 'AREA_DESCRIPTION(AREA_CODE)',* from TEMP_UPDATE_TASKS " +
                            "WHERE LOGIN_ID=-999";

                iReturn = oTools.GetData(oTools.Native, strSql, ref oDs, ref sErr);

                // Only a negative GetData result counts as a failure here; 0 passes on.
                if (iReturn < 0)
                    throw (new Exception(sErr));

                if ((oDs != null) && (oDs.Tables.Count > 0))
                {
                    try //used to catch the date format, mixed date colum originates from excel Import Data Into Nucleus
                    {
                        // AcceptChanges first sets the rows to Unchanged, so Merge, with
                        // preserveChanges true, copies them in that state.
                        oDsUpdate.AcceptChanges();
                        // MissingSchemaAction.Ignore keeps only the template's columns, so any
                        // sheet or added column the template lacks is dropped. Values are
                        // converted to the template's column types, which is where a date text
                        // that will not convert raises the error caught below.
                        oDs.Tables[0].Merge(oDsUpdate.Tables[0], true, MissingSchemaAction.Ignore);
                    }
                    catch (Exception exp1)
                    {
                        // Both casings of the date parse message are matched so the user sees one
                        // plain sentence; any other failure is rethrown unchanged to the outer
                        // catch.
                        if (exp1.Message.Contains("string was not recognized as a valid DateTime") || exp1.Message.Contains("String was not recognized as a valid DateTime"))
                            throw new Exception("An invalid date or an unrecognized date format is specified in the date fields. Please correct the date.");
                        throw;
                    }
                    oDs.AcceptChanges();
                    // The caller's reference now points at the merged template DataSet instead of
                    // the stamped input.
                    oDsUpdate = null;
                    oDsUpdate = oDs;
                }
                // When GetData brought back no table, the stamped input DataSet itself is returned
                // after AcceptChanges.
                oDsUpdate.AcceptChanges();
                return (1);
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                return (-1);
            }
            finally
            {
                oDs = null;
                strSql = null;
            }
        }

        /// <summary>
        /// Stamps and merges the same way as the update path, against TEMP_IMPORT_TASK, with every
        /// id as a quoted string expression and LOGIN_ID taken from oTools.sLogin_ID. It returns
        /// GetData's own result code rather than 1. A GetData failure is not thrown, so when it
        /// leaves no table the stamped input rows come back with that code.
        /// </summary>
        public int CreateDatasetForBulkImport(
        ref DataSet oDsUpdate, ref string sErr, int iOrderId, int iWbsId)
        {
            string[] strSql = new string[1];
            int iReturn = 0;
            DataSet oDs = new DataSet();
            try
            {
                if (!oDsUpdate.Tables[0].Columns.Contains("LOGIN_ID"))
                {
                    oDsUpdate.Tables[0].Columns.Add("LOGIN_ID", typeof(string),
                                    "'" + oTools.sLogin_ID + "'");
                }
                if (!oDsUpdate.Tables[0].Columns.Contains("LOGIN_NAME"))
                {
                    oDsUpdate.Tables[0].Columns.Add("LOGIN_NAME", typeof(string),
                                    "'" + oTools.LoginName + "'");
                }
                if (!oDsUpdate.Tables[0].Columns.Contains("WBS_ID"))
                {
                    oDsUpdate.Tables[0].Columns.Add("WBS_ID", typeof(string),
                            "'" + iWbsId + "'");
                }

                if (!oDsUpdate.Tables[0].Columns.Contains("PROJECT_ID"))
                {
                    // PROJECT_ID carries iOrderId as text.
                    oDsUpdate.Tables[0].Columns.Add("PROJECT_ID", typeof(string),
                            "'" + iOrderId + "'");
                }

                strSql[0] = "*,Select * from TEMP_IMPORT_TASK " +
                             "WHERE LOGIN_ID=-999";
                iReturn = oTools.GetData(oTools.Native, strSql, ref oDs, ref sErr);

                if ((oDs != null) && (oDs.Tables.Count > 0))
                {
                    // There is no date-message translation here: a conversion failure in Merge
                    // goes straight to the catch, and its message into sErr.
                    oDs.Tables[0].Merge(oDsUpdate.Tables[0], true, MissingSchemaAction.Ignore);
                    oDs.AcceptChanges();
                    oDsUpdate = null;
                    oDsUpdate = oDs;
                }
                oDsUpdate.AcceptChanges();
                return (iReturn);
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                iReturn = -1;
                return (iReturn);
            }
            finally
            {
                oDs = null;
            }
        }

        /// <summary>
        /// For each stage in sStageNames, sMappingStage at the same index names its rule set and
        /// rule, so sMappingStage must be at least as long. Returns 1 early, with nothing touched,
        /// when there are no stages, no sheet rows or no oDtRuleOfCredits. Otherwise it returns the
        /// result of the final DROP, or -1 with sErr.
        /// </summary>
        public int MappingRuleSet(string[] sStageNames, string[] sMappingStage, DataSet oDsExcel, ref DataTable oDtRuleOfCredits, int iOrder_id, ref string sErr)
        {
            int Ret_Val = 0;
            int indexOfSeperator = 0;
            string strPlan = string.Empty;
            string strLogID = this.sLogid;
            // The temporary table is named from login name plus log id inside brackets, with any ]
            // doubled so the name stays one bracketed identifier; e.g. login ab and log id 7 give
            // [TEMP_RULE_UPDATE_MAPING_ab7].
            string strTempTable = "[TEMP_RULE_UPDATE_MAPING_" + (oTools.LoginName + strLogID).Replace("]", "]]") + "]";
            string strActual = string.Empty;
            string strSForecasted = string.Empty;
            string strScheduleName = string.Empty;
            string strWeightage = string.Empty;

            string strPercentage = string.Empty;
            string strQuantity = string.Empty;
            string strNewQuantity = string.Empty;
            string strRuleName = string.Empty;
            string strRuleSetName = string.Empty;
            string strValue = string.Empty;
            System.DateTime StartTime = System.DateTime.Now;

            string[] strSql = new string[1];
            string[] paramvlaue = new string[1];
            DataSet dsExcel;
            DataSet dscustomerstaff = new DataSet();
            List<String> lstSql = new List<string>();
            CDateTimeFormatter oTimeFormatter = new CDateTimeFormatter();
            //STEP:01

            try
            {
                #region
                if (sStageNames == null)
                    return Ret_Val = 1;
                if (sStageNames.Length == 0)
                    return Ret_Val = 1;

                ///updation scenario with out Volume Item
                if (!(oDsExcel != null && oDsExcel.Tables.Count != 0) || oDsExcel.Tables[0].Rows.Count == 0)
                    return Ret_Val = 1;

                if (oDtRuleOfCredits == null)
                    return Ret_Val = 1;
                #endregion

                //Step:02
                strSql[0] = "Create table " + strTempTable + " (TASK_ID FLOAT," +
                            "STAGE_NAME nvarchar(32),SL_NO int," +
                            "DESCRIPTION nvarchar(128)," +
                            "ROW_STATUS varchar(16),RULE_ID int," +
                            "RULE_SET_ID int,WF_TEAM_ID int,USER_REV_NO varchar(50)," +
                            "INT_APPR_STATUS_CODE varchar(16)," +
                            "[RuleSet Name] varchar(250) NULL," +
                            "PLAN_COMP_DATE VARCHAR(40) null,PLAN_DATE VARCHAR(40) null ," + //Saved as Varchar on 28-Nov-XX due to has Date formattiing
                            "RULE_SET_DESCRIPTION varchar(350),COMP_DATE VARCHAR(40) null,RULE_NAME VARCHAR(250),RULE_SET_NAME VARCHAR(250)," +
                            "COMPLETION_PERCENTAGE decimal(18,4)," +
                            "EARNED_VALUE  decimal(18,4)," +
                            "APP_STAT_CODE nvarchar(16)," +
                            "STATUS_CODE nvarchar(32)," +
                            "ORD_PLN_SL_NO int," +
                            "INDIVIDUAL_PER decimal(18,2)," +
                            "TASK_REVNO int,MANUAL_PLAN_STAGE int,IS_LINKED_TO int," +
                            "PROJECT_ID INT,SCHEDULE_CODE VARCHAR(20));";
                // The table is created before anything else, so every later failure goes through
                // the catch, which drops it again. Date columns are VARCHAR, so the sheet's date
                // texts are stored as given.
                Ret_Val = oTools.ExecuteSQL(oTools.Native, strSql, ref paramvlaue, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));

                //Step:03
                strSql[0] = "*,SELECT * FROM " + strTempTable;
                // Reading the new, empty table gives dscustomerstaff the table's exact columns,
                // into which each stage's rows are imported.
                Ret_Val = oTools.GetData(oTools.Native, strSql, ref dscustomerstaff, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));
                //Step:04
                for (int RecCounter = 0; RecCounter < sStageNames.Length; RecCounter++)
                {
                    //Extracting Rule Set Name and RuleName from MappingStage Parameter
                    indexOfSeperator = sMappingStage[RecCounter].IndexOf("_#WRENCH_SEPERATOR#_");
                    // Rule set and rule names are reset for each stage and stay empty when the
                    // mapping holds no separator.
                    strRuleSetName = strRuleName = string.Empty;
                    //This case used to create RuleSet Name and RuleName where we haven't  actual mapping
                    if (indexOfSeperator > 0)
                    {
                        // The rule set name is the text before the separator; the rule name is
                        // taken from 41 characters past the separator's start.
                        strRuleSetName = sMappingStage[RecCounter].Substring(0, indexOfSeperator);
                        strRuleName = sMappingStage[RecCounter].Substring(indexOfSeperator + 41);
                    }

                    //EXTARCTING VALUES FROM THE EXCEL SHEET AND MAPPING WITH MAPPING COLUMNS PROPER COLUMN NAMES
                    strSForecasted = sStageNames[RecCounter] + "(Planned)";
                    // For stage Design the sheet columns read are Design(Planned), Design(Actual),
                    // Design(Forecasted), Design(Schedule Code) and the quantity ones. Below,
                    // (Planned) becomes PLAN_COMP_DATE, (Forecasted) becomes PLAN_DATE and
                    // (Actual) becomes COMP_DATE.
                    strPlan = sStageNames[RecCounter] + "(Actual)";
                    strActual = sStageNames[RecCounter] + "(Forecasted)";
                    strScheduleName = sStageNames[RecCounter] + "(Schedule Code)";
                    strPercentage = sStageNames[RecCounter] + "(Percentage)";
                    strWeightage = sStageNames[RecCounter] + "(Weightage)";
                    strQuantity = sStageNames[RecCounter] + "(Estimated Quantity)";
                    strNewQuantity = sStageNames[RecCounter] + "(New Quantity)";
                    dsExcel = new DataSet();//Temporary DataSet to renaming the mapping columns with proper values
                    // Each stage works on a fresh copy, so the per-stage renames and expression
                    // columns never reach oDsExcel or the next stage.
                    dsExcel = oDsExcel.Copy();//Copying to  Temporary DataSet
                    //ADDING THE MAPPING COLUMNS
                    if (!dsExcel.Tables[0].Columns.Contains("SL_NO")) dsExcel.Tables[0].Columns.Add("SL_NO", typeof(int));
                    if (!dsExcel.Tables[0].Columns.Contains("STAGE_NAME")) dsExcel.Tables[0].Columns.Add("STAGE_NAME", typeof(string));
                    if (!dsExcel.Tables[0].Columns.Contains("DESCRIPTION")) dsExcel.Tables[0].Columns.Add("DESCRIPTION", typeof(string));
                    if (!dsExcel.Tables[0].Columns.Contains("ROW_STATUS")) dsExcel.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                    if (!dsExcel.Tables[0].Columns.Contains("RULE_ID")) dsExcel.Tables[0].Columns.Add("RULE_ID", typeof(int));
                    if (!dsExcel.Tables[0].Columns.Contains("RULE_SET_ID")) dsExcel.Tables[0].Columns.Add("RULE_SET_ID", typeof(int));
                    if (!dsExcel.Tables[0].Columns.Contains("WF_TEAM_ID")) dsExcel.Tables[0].Columns.Add("WF_TEAM_ID", typeof(int));
                    if (!dsExcel.Tables[0].Columns.Contains("USER_REV_NO")) dsExcel.Tables[0].Columns.Add("USER_REV_NO", typeof(string));
                    if (!dsExcel.Tables[0].Columns.Contains("INT_APPR_STATUS_CODE")) dsExcel.Tables[0].Columns.Add("INT_APPR_STATUS_CODE", typeof(string));
                    if (!dsExcel.Tables[0].Columns.Contains("RULE_SET_DESCRIPTION")) dsExcel.Tables[0].Columns.Add("RULE_SET_DESCRIPTION", typeof(string));
                    // RULE_NAME and RULE_SET_NAME are constant expressions for this stage, with
                    // quotes doubled so that a name with an apostrophe stays one literal.
                    if (!dsExcel.Tables[0].Columns.Contains("RULE_NAME")) dsExcel.Tables[0].Columns.Add("RULE_NAME", typeof(string), "'" + strRuleName.Replace("'", "''") + "'");
                    if (!dsExcel.Tables[0].Columns.Contains("RULE_SET_NAME")) dsExcel.Tables[0].Columns.Add("RULE_SET_NAME", typeof(string), "'" + strRuleSetName.Replace("'", "''") + "'");
                    if (!dsExcel.Tables[0].Columns.Contains("PROJECT_ID")) { dsExcel.Tables[0].Columns.Add("PROJECT_ID", typeof(int), iOrder_id.ToString()); } //PROJECT_ID

                    // task ID comes from the excel sheet and Task Identifier
                    if (!dsExcel.Tables[0].Columns.Contains("TASK_ID"))
                    {
                        // The sheet's Task Identifier column becomes TASK_ID; a sheet with neither
                        // column fails here with an exception, which the catch handles by dropping
                        // the table.
                        dsExcel.Tables[0].Columns["Task Identifier"].ColumnName = "TASK_ID";
                    }
                    if (!dsExcel.Tables[0].Columns.Contains("TASK_REVNO"))
                    {
                        dsExcel.Tables[0].Columns.Add("TASK_REVNO", typeof(int));
                    }

                    int p = 0;

                    //Remove Excel Columns not mapping for wrench columns from temporary dataset
                    for (; p < dsExcel.Tables[0].Columns.Count; p++)
                    {
                        // Keeps the mapping columns, this stage's own sheet columns and the temp
                        // table's columns, and removes every other column; RULE_NAME is compared
                        // as it stands, the rest after Trim.
                        if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "PROJECT_ID")
                        {
                            continue; //Newly added column
                        }
                        if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "SL_NO")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "STAGE_NAME")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "DESCRIPTION")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "ROW_STATUS")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "RULE_ID")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "RULE_SET_ID")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "WF_TEAM_ID")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "USER_REV_NO")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "INT_APPR_STATUS_CODE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "RULE_SET_DESCRIPTION")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "TASK_ID")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "RuleSet Name")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strActual)
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strSForecasted)
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strPlan)
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strScheduleName)
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName == "RULE_NAME")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "RULE_SET_NAME")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "COMPLETION_PERCENTAGE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "EARNED_VALUE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "APP_STAT_CODE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "STATUS_CODE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "ORD_PLN_SL_NO")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "INDIVIDUAL_PER")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "TASK_REVNO")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "MANUAL_PLAN_STAGE")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == "IS_LINKED_TO")
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strPercentage) //actual % comes here for OG orders
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strWeightage) // here we get weightage for config orders
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strQuantity)
                        {
                            continue;
                        }
                        else if (dsExcel.Tables[0].Columns[p].ColumnName.Trim() == strNewQuantity)
                        {
                            continue;
                        }

                        dsExcel.Tables[0].Columns.Remove(dsExcel.Tables[0].Columns[p]);
                        // Stepping p back after a removal makes the loop check the column that
                        // slid into position p.
                        p--;
                    }

                    //RENAMING THE COLUMNS
                    try
                    {
                        // The renames run in this order. The first of (Percentage), (Weightage)
                        // and (Estimated Quantity) that is present becomes COMPLETION_PERCENTAGE,
                        // and none is renamed when the sheet already has that column. The others
                        // keep their names and are left out by ImportRow; e.g. with both
                        // Design(Percentage) and Design(Weightage), the percentage is stored. A
                        // failing rename is swallowed.
                        if (dsExcel.Tables[0].Columns[strSForecasted] != null) dsExcel.Tables[0].Columns[strSForecasted].ColumnName = "PLAN_COMP_DATE";
                        if (dsExcel.Tables[0].Columns[strActual] != null) dsExcel.Tables[0].Columns[strActual].ColumnName = "PLAN_DATE";
                        if (dsExcel.Tables[0].Columns[strPlan] != null) dsExcel.Tables[0].Columns[strPlan].ColumnName = "COMP_DATE";
                        if (dsExcel.Tables[0].Columns[strScheduleName] != null) dsExcel.Tables[0].Columns[strScheduleName].ColumnName = "SCHEDULE_CODE";

                        if (dsExcel.Tables[0].Columns.Contains(strPercentage))
                        {
                            if (dsExcel.Tables[0].Columns[strPercentage] != null && !dsExcel.Tables[0].Columns.Contains("COMPLETION_PERCENTAGE")) dsExcel.Tables[0].Columns[strPercentage].ColumnName = "COMPLETION_PERCENTAGE";
                        }
                        if (dsExcel.Tables[0].Columns.Contains(strWeightage))
                        {
                            if (dsExcel.Tables[0].Columns[strWeightage] != null && !dsExcel.Tables[0].Columns.Contains("COMPLETION_PERCENTAGE")) dsExcel.Tables[0].Columns[strWeightage].ColumnName = "COMPLETION_PERCENTAGE";
                        }
                        if (dsExcel.Tables[0].Columns.Contains(strQuantity))
                        {
                            if (dsExcel.Tables[0].Columns[strQuantity] != null && !dsExcel.Tables[0].Columns.Contains("COMPLETION_PERCENTAGE")) dsExcel.Tables[0].Columns[strQuantity].ColumnName = "COMPLETION_PERCENTAGE";
                        }
                        if (dsExcel.Tables[0].Columns.Contains(strNewQuantity))
                        {
                            if (dsExcel.Tables[0].Columns[strNewQuantity] != null && !dsExcel.Tables[0].Columns.Contains("EARNED_VALUE")) dsExcel.Tables[0].Columns[strNewQuantity].ColumnName = "EARNED_VALUE";
                        }
                    }
                    catch { }

                    //Import excel Dataset values to raw table

                    try
                    {
                        for (int s = 0; s < dsExcel.Tables[0].Rows.Count; s++)
                        {
                            // ImportRow copies values by column name into the temp-table schema
                            // and ignores columns the temp table lacks; a value that cannot
                            // convert to its column type raises the Mapping Rule error.
                            dscustomerstaff.Tables[0].ImportRow(dsExcel.Tables[0].Rows[s]);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception("Mapping Rule " + ex.Message));
                    }
                    strSql = new string[1];
                    // Each stage's rows go to the server at once; the Clear below empties
                    // dscustomerstaff so the next stage's BulkCopy does not send them again.
                    Ret_Val = oTools.BulkCopy(dscustomerstaff, strSql, paramvlaue, strTempTable, ref sErr);
                    if (Ret_Val < 0)
                        throw (new Exception(sErr));

                    dsExcel = null; //Assigning Temporary Dataset to Null
                    //MAIN COLUMNS
                    dscustomerstaff.Clear();
                }

                strSql = new string[2];

                // Once all stages are in, every row gets this PROJECT_ID, and a row whose sheet
                // [RuleSet Name] differs from its stage's RULE_SET_NAME gets a null there.
                strSql[0] = "UPDATE " + strTempTable + " set PROJECT_ID=" + iOrder_id + "";
                strSql[1] = "UPDATE " + strTempTable + " set [RuleSet Name]=null where [RuleSet Name]<>RULE_SET_NAME and [RuleSet Name] IS NOT NULL";
                Ret_Val = oTools.ExecuteSQL(oTools.Native, strSql, ref paramvlaue, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));

                StringBuilder s1 = new StringBuilder();
                lstSql.Clear();
                // Together with the update before it, this keeps only rows whose sheet rule set
                // equals the stage's mapped one; e.g. a task row marked RS1 survives for a stage
                // mapped to RS1 and is deleted for a stage mapped to RS2. Rows with no [RuleSet
                // Name] at all are deleted too.
                lstSql.Add("DELETE FROM " + strTempTable + " WHERE [RuleSet Name] IS NULL;");


                // Rule set ids are looked up by name within the order (ORDER_ID = PROJECT_ID); a
                // name that is not found leaves RULE_SET_ID null.
                s1.Append(" UPDATE TT set TT.RULE_SET_ID =ORS.RULE_SET_ID ");
                s1.Append(" from " + strTempTable + " TT inner join ");
                s1.Append(" ORDER_RULE_SET_MSTR ORS ON ORS.RULE_SET_NAME =TT.RULE_SET_NAME  WHERE ORS.ORDER_ID =TT.PROJECT_ID ;");

                lstSql.Add(s1.ToString()); s1.Clear();

                // The rule is matched by its description within the resolved set, so this
                // statement needs RULE_SET_ID from the one before; the list runs in order in one
                // ExecuteSQL call.
                s1.Append(" UPDATE TT set TT.RULE_ID =OWT.RULE_ID ");
                s1.Append(" from " + strTempTable + " TT inner join ORDER_RULE OWT ON OWT.RULE_SET_ID =TT.RULE_SET_ID ");
                s1.Append(" LEFT JOIN ORDER_RULE_SET_MSTR ORS ON ORS.RULE_SET_ID = OWT.RULE_SET_ID ");

                s1.Append(" WHERE ORS.ORDER_ID =TT.PROJECT_ID  AND TT.RULE_NAME =OWT.RULE_DESCRIPTION ;");

                lstSql.Add(s1.ToString()); s1.Clear();

                // Matched rules take the order rule's SL_NO and description, and MANUAL_PLAN_STAGE
                // 0.
                s1.Append(" UPDATE TT set TT.SL_NO =OWT.SL_NO,");
                s1.Append(" TT.MANUAL_PLAN_STAGE =0, TT.DESCRIPTION =OWT.RULE_DESCRIPTION ");
                s1.Append(" from " + strTempTable + " TT inner join ORDER_RULE OWT ON OWT.RULE_ID =TT.RULE_ID  ");
                s1.Append(" LEFT JOIN ORDER_RULE_SET_MSTR ORS ON ORS.RULE_SET_ID = TT.RULE_SET_ID");
                s1.Append(" WHERE ORS.ORDER_ID =TT.PROJECT_ID  AND TT.RULE_NAME =OWT.RULE_DESCRIPTION ;");
                lstSql.Add(s1.ToString()); s1.Clear();

                // TASK_REVNO comes from the task's current revision in WBS_DETAILS.
                lstSql.Add(" UPDATE TT SET TT.TASK_REVNO =WD.TASK_REVNO FROM " + strTempTable + " TT INNER JOIN WBS_DETAILS WD ON WD.TASK_ID =TT.TASK_ID ");


                string strTasks = string.Empty;
                // Task ids of rows already marked O in the incoming rule table are gathered once
                // each; e.g. ids 12, 7, 12 give 12,7, since ,12,7, already contains ,12,.
                DataRow[] drRules = oDtRuleOfCredits.Select("ROW_STATUS='O'");
                for (int rules = 0; rules < drRules.Length; rules++)
                {
                    string sTaskId = FormatTaskId(drRules[rules]["TASK_ID"]);
                    if (sTaskId == null) continue;
                    if (strTasks.Length == 0) strTasks = sTaskId;
                    else if (!("," + strTasks + ",").Contains("," + sTaskId + ",")) strTasks += "," + sTaskId;
                }
                if (strTasks.Length > 0)
                {
                    // For those tasks, a temp row whose rule the task already holds in
                    // WBS_TASK_RULES is marked O. Every row still without a status becomes A, and
                    // so do all rows when no task was gathered.
                    s1.Append(" UPDATE TEMP SET TEMP.ROW_STATUS='O' FROM  " + strTempTable + "  TEMP");
                    s1.Append(" INNER JOIN WBS_TASK_RULES WR  ON WR.RULE_ID=TEMP.RULE_ID AND WR.TASK_ID=TEMP.TASK_ID");
                    s1.Append(" WHERE TEMP.TASK_ID IN (" + strTasks + "); ");
                    s1.Append(" UPDATE " + strTempTable + " SET ROW_STATUS='A' WHERE (ROW_STATUS IS NULL) OR (ROW_STATUS=''); ");
                }
                else
                {
                    s1.Append(" UPDATE " + strTempTable + " SET ROW_STATUS='A' WHERE (ROW_STATUS IS NULL) OR (ROW_STATUS='') ;");
                }
                lstSql.Add(s1.ToString());

                strSql = new string[lstSql.Count];
                paramvlaue = new string[lstSql.Count];

                lstSql.CopyTo(strSql);
                Ret_Val = oTools.ExecuteSQL(oTools.Native, strSql, ref paramvlaue, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));

                strSql = new string[1];
                // PLAN_ID numbers the rules within each task and rule set from 1 by RULE_ID. FINAL
                // adds the task's highest RULE_ID among WBS_TASK_RULES of RULE_TYPE 1, or 0 when
                // there is none; e.g. rules 5 and 9 with a highest such RULE_ID of 3 give FINAL 4
                // and 5.
                strSql[0] = "*,SELECT DISTINCT " +
                            " CAST(DENSE_RANK() OVER (PARTITION BY TASK_ID,RULE_SET_ID ORDER BY RULE_ID )AS INT )AS PLAN_ID , " +
                            "ISNULL((select MAX(RULE_ID )PLAN_id FROM WBS_TASK_RULES WF WHERE WF.TASK_ID = TMP.TASK_ID AND WF.RULE_TYPE =1),0) MAX_MANUAL, " +
                            "CAST(DENSE_RANK() OVER (PARTITION BY TASK_ID,RULE_SET_ID ORDER BY RULE_ID )AS INT ) + ISNULL((select MAX(RULE_ID )PLAN_id FROM WBS_TASK_RULES WF WHERE WF.TASK_ID = TMP.TASK_ID AND WF.RULE_TYPE =1),0) FINAL " +
                              " ,* FROM " + strTempTable + " TMP ";
                Ret_Val = oTools.GetData(oTools.Native, strSql, ref dscustomerstaff, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));

                // The temp table is dropped before the result is applied, and this DROP's result
                // is what the method returns.
                strSql[0] = "DROP table " + strTempTable + ";";

                Ret_Val = oTools.ExecuteSQL(oTools.Native, strSql, ref paramvlaue, ref sErr);
                if (Ret_Val <= 0) throw (new Exception(sErr));

                if (dscustomerstaff != null && dscustomerstaff.Tables.Count > 0 && dscustomerstaff.Tables[0].Rows.Count > 0)
                {
                    // FINAL takes the name PLAN_ID. Clear empties the caller's original table
                    // object before the reference is pointed at the copy; when no rows came back,
                    // the caller's table is left as it was.
                    dscustomerstaff.Tables[0].Columns.Remove("PLAN_ID");
                    dscustomerstaff.Tables[0].Columns.Remove("MAX_MANUAL"); dscustomerstaff.Tables[0].Columns["FINAL"].ColumnName = "PLAN_ID";
                    oDtRuleOfCredits.Clear();

                    oDtRuleOfCredits = dscustomerstaff.Tables[0].Copy();
                }
                return Ret_Val;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                strSql = new string[1];
                // On any failure, including a failed CREATE, the drop is tried too; its result is
                // discarded and -1 returned.
                strSql[0] = "DROP table " + strTempTable + ";";
                Ret_Val = oTools.ExecuteSQL(oTools.Native, strSql, ref paramvlaue, ref sErr);
                Ret_Val = -1;
                return Ret_Val;
            }
            finally
            {
                // The finally only releases references and runs after every return above, the
                // early returns of 1 included.
                dscustomerstaff = null;
                dsExcel = null;
                strSql = null;
                paramvlaue = null;
                lstSql = null;
            }
        }


        /// <summary>
        /// Turns a task id cell into SQL number text for the IN list. It returns null for null,
        /// DBNull, text that does not parse as a number, NaN and infinity, and the caller then
        /// skips that row.
        /// </summary>
        private static string FormatTaskId(object oTaskId)
        {
            double dTaskId;
            if (oTaskId == null || oTaskId == DBNull.Value) return null;
            // Invariant culture on both conversions keeps the decimal point as '.', whatever the
            // machine's culture.
            if (!double.TryParse(Convert.ToString(oTaskId, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out dTaskId)) return null;
            if (double.IsNaN(dTaskId) || double.IsInfinity(dTaskId)) return null;
            // The round-trip format gives the shortest exact text; e.g. 12.0 gives 12 and 3.5
            // gives 3.5.
            return dTaskId.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Moves dtDate to the start time that the order's calendar gives for that day: START_TIME
        /// when it has text, else DAY_START_TIME. With no row, a failed lookup or any exception,
        /// dtDate keeps its value. A time text that TryParse cannot read sets dtDate to
        /// DateTime.MinValue, since TryParse leaves dt at its default.
        /// </summary>
        private void ValidateDateWithProjectStartDate(ref DateTime dtDate, DateTime dtStarttDate)
        {

            cUtilities cUtil = new cUtilities(ref oTools);
            // ReturnCode starts as an error, so only an explicit success from the calendar lookup
            // lets dtDate change.
            NucleusEnumerators.ReturnCode_Nucleus ReturnCode = NucleusEnumerators.ReturnCode_Nucleus.GeneralError;
            DataSet dsreturn = new DataSet();
            string sReturn = string.Empty;
            try
            {
                ReturnCode = cUtil.GetCalendarDetailsOfTheDay(dtDate, iOrderID, ref dsreturn, ref sReturn);
                if (ReturnCode == NucleusEnumerators.ReturnCode_Nucleus.SUCESSFULLY_COMPLETED)
                {
                    if ((dsreturn != null) && (dsreturn.Tables.Count > 0) && (dsreturn.Tables[0].Rows.Count > 0))
                    {
                        DateTime dt;
                        if (dsreturn.Tables[0].Rows[0]["START_TIME"].ToString().Length > 0)
                        {
                            DateTime.TryParse(dsreturn.Tables[0].Rows[0]["START_TIME"].ToString(), out dt);
                            dtDate = dt;
                        }
                        else if (dsreturn.Tables[0].Rows[0]["DAY_START_TIME"].ToString().Length > 0)
                        {
                            DateTime.TryParse(dsreturn.Tables[0].Rows[0]["DAY_START_TIME"].ToString(), out dt);
                            dtDate = dt;
                        }

                    }

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The end-of-day counterpart, using END_TIME, else DAY_END_TIME. It reads row 0 without
        /// first checking the table, so an empty result lands in the catch and dtDate keeps its
        /// value.
        /// </summary>
        private void ValidateDateWithProjectEndDate(ref DateTime dtDate, DateTime dtEndtDate)
        {
            cUtilities cUtil = new cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus ReturnCode = NucleusEnumerators.ReturnCode_Nucleus.GeneralError;
            DataSet dsreturn = new DataSet();
            string sReturn = string.Empty;
            try
            {
                ReturnCode = cUtil.GetCalendarDetailsOfTheDay(dtDate, iOrderID, ref dsreturn, ref sReturn);
                if (ReturnCode == NucleusEnumerators.ReturnCode_Nucleus.SUCESSFULLY_COMPLETED)
                {
                    DateTime dt;
                    if (dsreturn.Tables[0].Rows[0]["END_TIME"].ToString().Length > 0)
                    {
                        DateTime.TryParse(dsreturn.Tables[0].Rows[0]["END_TIME"].ToString(), out dt);
                        dtDate = dt;
                    }
                    else if (dsreturn.Tables[0].Rows[0]["DAY_END_TIME"].ToString().Length > 0)
                    {
                        DateTime.TryParse(dsreturn.Tables[0].Rows[0]["DAY_END_TIME"].ToString(), out dt);
                        dtDate = dt;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion End Of Bulk Update

    }
}
