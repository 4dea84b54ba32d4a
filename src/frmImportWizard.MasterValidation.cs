/*
 * Validates imported task rows held in the WRENCH_EXCEL_TASK table against master tables (task and
 * document genealogies, users, schedule permissions, workflow teams, stage templates) before the
 * tasks are loaded into a work breakdown. ValidateTasksUsingMasters walks every row, fills
 * defaults, resolves genealogy keys and workflow teams, and checks status, numeric ranges, the Is
 * Latest flag and dates, while ValidateLevel checks the dotted serial-number hierarchy, parent
 * links and revision numbers. Problems are not thrown back to the caller; they are appended to
 * each row's IS_ERROR column as semicolon-terminated messages, so several problems can pile up on
 * one row. The genealogy lookup must run before AssignWorkFlow, and ValidateDatesInTask must
 * create oFormatter before either ParseDateObject overload uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Security.Cryptography;

using Shared;
using WSecurity;


namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {

        #region <Level Masters Validation>

        /// <summary>
        /// Validates every imported task row, writing defaults and derived keys back into the row
        /// and recording problems in IS_ERROR. It returns false only when stage captions cannot be
        /// built, the order number lookup fails, or an exception escapes the row loop. It returns
        /// true when bStopThread cancels the run, and true after a full pass. A failure inside one
        /// row is recorded on that row, and the loop then moves on to the next row.
        /// </summary>
        private bool ValidateTasksUsingMasters(DateTime vdtmCurrentDate)
        {
            bool bIsSummary;
            bool bIsDocumentTaskType = false;
            int iSlNoCounter = 1;
            int iTaskStatus = 0;
            int iMinValue = 0;
            decimal decValue;
            string sWbsToTaskSlNo = string.Empty, sParentSlNo = string.Empty, sCurrentSlNo, sParentCode = string.Empty;
            string sStageCaptions = string.Empty;

            DataRow drCurrentRow, drParentTaskRow;
            DataRow[] drTaskChild = null;
            DataView dvUser = null, dvGeno = null, dvDocGeno = null;
            DataTable dtValidateTasks = null;

            DataTable tblWrenchExceltask, tblTaskTypeMaster, tblDocGenealogy;         
            DataSet ds = new DataSet();

            

            try
            {
                            
                // A result below 1 means the stage captions could not be built. sStageCaptions
                // then holds the message to show, and validation stops before any row is touched.
                if (this.CreateStageFieldNames(this.oDsMastersClone.Tables["ORDER_WFPLAN_TEMPLATE"], ref sStageCaptions) < 1)
                {
                    MessageBox.Show(sStageCaptions, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                string strOrderNo = string.Empty;
                string strWBSCode = string.Empty;

                // All validation below reads from and writes into this table's rows, so the
                // changes are visible to whatever later reads oDsWrenchVsExcel.
                tblWrenchExceltask = this.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];

                // The column is added up front because every row is later stamped "Yes" or "No" in
                // it, and writing to a missing column would throw inside the row loop.
                if (!(this.oDsWrenchVsExcel.Tables[0].Columns.Contains("IS_SUMMARY\\W")))
                    this.oDsWrenchVsExcel.Tables[0].Columns.Add("IS_SUMMARY\\W", Type.GetType("System.String"));

                //Get WBS Code
                sParentCode = "SELECT OM.ORDER_NO AS WBS_REF_NO FROM WBS_HEADER WH   " +
                                         " INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=WH.ORDER_ID" +
                                         " WHERE WH.WBS_ID=" + WbsId;
                // The order number of the current WBS is fetched into strOrderNo; it becomes the
                // prefix of generated WBS codes for summary rows. sStageCaptions is reused here as
                // the error output.
                oTools.GetFieldValue(sParentCode, ref strOrderNo, ref sStageCaptions);

                // A non-empty error text is turned into an exception so the outer catch logs it
                // and the method returns false.
                if ((sStageCaptions != "") && (sStageCaptions.Length > 0))
                {
                    throw (new Exception(sStageCaptions));
                }

                DataRow rowCurrent = null;
                // Once this loop finishes, strWBSCode holds the WBS_CODE of the last row.
                for (int i = 0; i < tblWrenchExceltask.Rows.Count; i++)
                {
                    strWBSCode = tblWrenchExceltask.Rows[i]["WBS_CODE\\W"].ToString();
                }

                // Per-row validation; each row is wrapped in its own try so that one bad row only
                // marks itself.
                for (int iTasks = 0; iTasks < tblWrenchExceltask.Rows.Count; iTasks++)
                {

                    rowCurrent = tblWrenchExceltask.Rows[iTasks];
                    try
                    {
                        // Cancellation returns true immediately, so the warning scan at the end is
                        // skipped for a cancelled run.
                        if (bStopThread)
                            return true;

                        // Reset to 5 on every row as a value outside the 0 to 4 status codes.
                        // Summary rows skip status parsing and keep 5, which ValidateDatesInTask
                        // does not act on.
                        iTaskStatus = 5;

                        oProgressManager.Increment(false);

                        drParentTaskRow = GetTaskParent(rowCurrent, tblWrenchExceltask);

                        drTaskChild = GetTaskChild(rowCurrent, tblWrenchExceltask);

                        // A row is a summary exactly when GetTaskChild finds at least one child
                        // row in the same table.
                        if (drTaskChild == null || drTaskChild.Length == 0) 
                            bIsSummary = false;
                        else bIsSummary = true;


                        // Checked for every row, summary or not, before the master lookups below.
                        ValidateAllowdedTaskProperties(rowCurrent, tblWrenchExceltask);


                        if (bIsSummary)
                        {
                            rowCurrent["IS_SUMMARY\\W"] = "Yes";
                            if (rowCurrent["WBS_CODE\\W"].ToString() == "" || rowCurrent["WBS_CODE\\W"] == System.DBNull.Value)
                            {
                                // Gives a summary row with no WBS code a generated one.
                                // sParentSlNo stays empty in this method, so for order number A100
                                // the first such row gets "A100.1" and the next gets "A100.2". The
                                // counter only advances when a code is generated.
                                rowCurrent["WBS_CODE\\W"] = strOrderNo + sParentSlNo + "." + iSlNoCounter;
                                iSlNoCounter++;
                            }
                        }
                        else
                        {
                            rowCurrent["IS_SUMMARY\\W"] = "No";

                            
                        }

                        tblTaskTypeMaster = this.oDsMastersClone.Tables["WBS_TASK_TYPE_MSTR"];
                        // Sets the filter on the master table's shared DefaultView, so each row
                        // replaces the previous row's filter. The matched GENO_KEY is stored on
                        // the row for AssignWorkFlow to use later.
                        tblTaskTypeMaster.DefaultView.RowFilter = "TRIM(TASK_GENEALOGY) = '" + oTools.CompileSQL(rowCurrent["TASK_GENEALOGY\\W"].ToString().Trim()) + "'";
                        dvGeno = tblTaskTypeMaster.DefaultView;
                        if (!(dvGeno.Count > 0))
                            rowCurrent["IS_ERROR"] += "Invalid Task Genealogy;";
                        else rowCurrent["GENO_KEY"] = dvGeno[0]["GENO_KEY"];

                        // The document genealogy is optional: it is only looked up when the field
                        // is non-empty, and only then can DOC_GENO_KEY be set.
                        if (!(oTools.CompileSQL(rowCurrent["DOCUMENT_GENEALOGY\\W"].ToString().Trim()).Equals("")))
                        {
                            tblDocGenealogy = this.oDsMastersClone.Tables["DOC_GENEALOGY"];

                            tblDocGenealogy.DefaultView.RowFilter = "TRIM(DOCUMENT_GENEALOGY) = '" + oTools.CompileSQL(rowCurrent["DOCUMENT_GENEALOGY\\W"].ToString().Trim()) + "'";
                            dvDocGeno = tblDocGenealogy.DefaultView;
                            if (!(dvDocGeno.Count > 0))
                                rowCurrent["IS_ERROR"] += "Invalid Document Genealogy assigned in the task field;";
                            else rowCurrent["DOC_GENO_KEY"] = dvDocGeno[0]["GENO_KEY"];
                        }

                        // The first test flags a blank or whitespace-only task name. The else
                        // branch also flags a name whose CompileSQL result is empty, so each row
                        // records at most one "Invalid Task Name".
                        if (!(!rowCurrent["TASK_NAME\\W"].ToString().Trim().Equals(string.Empty)) &&   rowCurrent["TASK_NAME\\W"] != null )
                            rowCurrent["IS_ERROR"] += "Invalid Task Name;";

                        else
                        {
                            if(oTools.CompileSQL(rowCurrent["TASK_NAME\\W"].ToString().Trim()) == "")
                            rowCurrent["IS_ERROR"] += "Invalid Task Name;";
                        }


                        // FieldValueNull also returns true when the column is missing, so in that
                        // case the length check is skipped.
                        if (!this.FieldValueNull(rowCurrent, "TASK_CODE\\W"))
                        {
                            if (rowCurrent["TASK_CODE\\W"].ToString().Trim().Length > 100)
                                rowCurrent["IS_ERROR"] += "Task code length exceeded the maximum limit (100).;";
                        }


                        // An empty creator defaults to the current login before the user-list
                        // check, so the check at 154 always has a value to look up.
                        if (rowCurrent["CREATED_BY\\W"] == System.DBNull.Value || rowCurrent["CREATED_BY\\W"].ToString().Trim().Equals(""))
                            rowCurrent["CREATED_BY\\W"] = oTools.LoginName;
                        IsNameInUserList(rowCurrent, "CREATED_BY\\W", tblWrenchExceltask, false);

                        // Status, workflow and Scheduled-By rules apply only to leaf tasks;
                        // summary rows skip this block.
                        if (!bIsSummary)
                        {
                            #region Task status & workflow validation

                            // A missing or blank status is written back as UNSCHEDULED with
                            // internal code CR and status 0.
                            if (!(rowCurrent["TASK_STATUS\\W"] != null && rowCurrent["TASK_STATUS\\W"] != System.DBNull.Value) || rowCurrent["TASK_STATUS\\W"].ToString().Trim() == string.Empty)
                            {
                                rowCurrent["TASK_STATUS\\W"] = "UNSCHEDULED";
                                rowCurrent["TASK_STATUS_INTERNAL"] = "CR";
                                iTaskStatus = 0;
                            }
                            else
                            {
                                // WBSTools.GetTaskStatus maps the status text to a code. Codes 0
                                // to 4 map to an internal status, and any other code is stored as
                                // UNKNOWN and flagged as an error.
                                iTaskStatus = WBSTools.GetTaskStatus(rowCurrent["TASK_STATUS\\W"]);
                                switch (iTaskStatus)
                                {
                                    case 1:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "AP";
                                        break;
                                    case 4:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "CO";
                                        break;
                                    case 0:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "CR";
                                        break;
                                    case 3:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "RE";
                                        break;
                                    case 2:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "WI";
                                        break;
                                    default:
                                        rowCurrent["TASK_STATUS_INTERNAL"] = "UNKNOWN";
                                        rowCurrent["IS_ERROR"] += "Task status not specified/invalid;";
                                        break;
                                }

                            }
                   


                            // Document tasks are identified by IS_DOCUMENTTASK starting with Y.
                            // The flag decides which genealogy AssignWorkFlow reads the workflow
                            // team from.
                            if (!this.FieldValueNull(rowCurrent, "IS_DOCUMENTTASK\\W") &&
                                this.PartiallyMatches(rowCurrent, "IS_DOCUMENTTASK\\W", "Y"))
                            {
                                this.AssignWorkFlow(ref rowCurrent, true, iTaskStatus);
                                // The assignment inside the argument both updates
                                // bIsDocumentTaskType and passes its new value.
                                this.ValidateTaskUsingTaskType(ref rowCurrent, bIsDocumentTaskType = true);
                            }
                            else
                            {
                                this.AssignWorkFlow(ref rowCurrent, false, iTaskStatus);
                                this.ValidateTaskUsingTaskType(ref rowCurrent, bIsDocumentTaskType = false);
                            }

                            

                            //validating the 'Scheduled by' field
                            bool bScheduledBy = (!this.FieldValueNull(rowCurrent, "IS_LATEST\\W") && this.PartiallyMatches(rowCurrent, "IS_LATEST\\W", "Y"));  //validate 'Scheduled By' is not empty
                            // Scheduled By is required in any of these cases: the row is latest
                            // (IS_LATEST starts with Y) and already names a scheduler; the status
                            // is anything other than 0 or 5; or an actual start date is present.
                            // For example, a Completed task (4) always requires it, while an
                            // unscheduled task with no actual start and no scheduler does not.
                            bScheduledBy = (bScheduledBy && rowCurrent["SCHEDULED_BY\\W"] != System.DBNull.Value && !rowCurrent["SCHEDULED_BY\\W"].ToString().Trim().Equals(string.Empty));
                            bScheduledBy = bScheduledBy || (iTaskStatus != 0 && iTaskStatus != 5);
                            bScheduledBy = bScheduledBy || (!this.FieldValueNull(rowCurrent, "ACT_START_DATE\\W"));

                            if (bScheduledBy)
                            {
                                if (rowCurrent["SCHEDULED_BY\\W"] == System.DBNull.Value || rowCurrent["SCHEDULED_BY\\W"].ToString().Trim().Equals(string.Empty))
                                    rowCurrent["IS_ERROR"] += "Scheduled by field is empty;";
                                else
                                {
                                    // The scheduler must appear in WBS_APPROVE, the login list
                                    // with schedule permission. Single quotes are doubled so the
                                    // name can sit inside the filter expression.
                                    oDsSecurity.Tables["WBS_APPROVE"].DefaultView.RowFilter = "TRIM(LOGIN_NAME) = '" + rowCurrent["SCHEDULED_BY\\W"].ToString().Trim().Replace("'", "''") + "'";
                                    dvUser = (oDsSecurity.Tables["WBS_APPROVE"].DefaultView);
                                    if (!(dvUser.Count > 0))
                                        rowCurrent["IS_ERROR"] += "Scheduled by has no schedule permission;";
                                    else IsNameInUserList(rowCurrent, "SCHEDULED_BY\\W", tblWrenchExceltask, true);
                                }
                            }
                            else
                            {
                                // When no scheduler is required, percent completed is forced to
                                // iMinValue, which is 0. This branch is reached with status 0, or
                                // 5 or another code outside 1 to 4; with 0 the case-0 check passes
                                // because iMinValue is 0.
                                rowCurrent["PERCENT_COMPLETED\\W"] = iMinValue;
                                switch (iTaskStatus)
                                {
                                    case 0: //Unscheduled
                                        if (iMinValue != 0)
                                            rowCurrent["IS_ERROR"] += "Percentage-Completion must be 0 for a '" + GetStatusString(iTaskStatus) + "' task;";

                                        break;
                                    case 1: //Scheduled
                                    case 2: //WIP
                                    case 3: //Issued
                                        if (iMinValue < 0 || iMinValue >= 100)
                                            rowCurrent["IS_ERROR"] += "Percentage-Completion must be between 0 and 99, for a '" + GetStatusString(iTaskStatus) + "' task;";

                                        break;
                                    case 4: //Completed
                                        if (iMinValue != 100)
                                            rowCurrent["IS_ERROR"] += "Percentage-Completion must be 100 for a '" + GetStatusString(iTaskStatus) + "' task;";

                                        break;
                                }

                            }
                            #endregion
                        }

                        #region <Validation for Customer Weightage and Percent Completed>
                        // An empty weightage defaults to 1. A value that does not parse leaves
                        // decWeightage at 0, which fails the greater-than-zero test. Example:
                        // "100000" is rejected by the 99999 upper bound, and "250" is accepted.
                        if (rowCurrent["CUST_WEIGHTAGE\\W"] != System.DBNull.Value && !rowCurrent["CUST_WEIGHTAGE\\W"].ToString().Trim().Equals(string.Empty))
                        {
                            decimal decWeightage;
                            if (!(decimal.TryParse(rowCurrent["CUST_WEIGHTAGE\\W"].ToString(), out decWeightage) && decWeightage > 0) || decWeightage > 99999)
                                rowCurrent["IS_ERROR"] += "Customer Weightage factor must be between 1 - 99999;";
                        }
                        else rowCurrent["CUST_WEIGHTAGE\\W"] = 1;
                        #endregion

                        #region <Budgeted Quantity>
                        // Budgeted quantity is checked only when the import has that column. An
                        // empty value is left as it is.
                        if (rowCurrent.Table.Columns.Contains("BUDGETED_QUANTITY\\W"))
                        {
                            if (rowCurrent["BUDGETED_QUANTITY\\W"] != System.DBNull.Value && !rowCurrent["BUDGETED_QUANTITY\\W"].ToString().Trim().Equals(string.Empty))
                            {
                                double decVal = 0.00;
                                // The upper bound is turned into a double so it can be compared
                                // with the parsed quantity; negative or unparsable input is
                                // rejected.
                                if (!(double.TryParse(rowCurrent["BUDGETED_QUANTITY\\W"].ToString(), out decVal) && decVal >= 0) || decVal > Convert.ToDouble(decimal.Parse("99999999999999.9999")))
                                    rowCurrent["IS_ERROR"] += "Task Quantity must be between 0 - 99999999999999.9999;";
                            }
                        }
                        #endregion
                        

                        // A blank percent completed defaults to 0, so later steps always find a
                        // value.
                        if (rowCurrent["PERCENT_COMPLETED\\W"] == System.DBNull.Value || rowCurrent["PERCENT_COMPLETED\\W"].ToString().Trim().Equals(string.Empty))
                            rowCurrent["PERCENT_COMPLETED\\W"] = 0.00;
                        

                        #region contribution to project
                        if (rowCurrent["CONTRIBUTION_TO_PROJECT\\W"] != System.DBNull.Value && !rowCurrent["CONTRIBUTION_TO_PROJECT\\W"].ToString().Trim().Equals(string.Empty))
                        {
                            // Contribution to project is optional. When present it must parse as a
                            // decimal from 0 to 9999999.
                            if (!(decimal.TryParse(rowCurrent["CONTRIBUTION_TO_PROJECT\\W"].ToString(), out decValue) && decValue >= 0) || decValue > decimal.Parse("9999999"))
                                rowCurrent["IS_ERROR"] += "Contribution to Project must be between 0-9999999;";

                        }
                        #endregion

                        #region <Validating "IS_LATEST" field>
                        // The row counts as not latest when IS_LATEST is null, blank, or does not
                        // start with Y. Because the emptiness test comes first and short-circuits,
                        // Substring(0, 1) never runs on an empty string.
                        if (!(rowCurrent["IS_LATEST\\W"] != System.DBNull.Value && !rowCurrent["IS_LATEST\\W"].ToString().Trim().Equals(string.Empty)) || !rowCurrent["IS_LATEST\\W"].ToString().Trim().Substring(0, 1).ToUpper().Equals("Y"))
                        {

                            // A child must have the same latest flag as its parent: here the child
                            // is not latest, so a latest parent is an error.
                            if (drParentTaskRow != null)
                                if (!this.FieldValueNull(drParentTaskRow, "IS_LATEST\\W") &&
                                            this.PartiallyMatches(drParentTaskRow, "IS_LATEST\\W", "Y"))
                                    rowCurrent["IS_ERROR"] += "'Is Latest' field must have the same value as that of parent;";

                            // Dates are checked for every row, and the latest flag is passed
                            // along. The status passed is 5 for summary rows.
                            this.ValidateDatesInTask(ref rowCurrent, false, vdtmCurrentDate, iTaskStatus, tblWrenchExceltask);
                        }
                        else
                        {
                            // Mirror of the check above: a latest child under a parent that is not
                            // latest is an error.
                            if (drParentTaskRow != null)
                                if (this.FieldValueNull(drParentTaskRow, "IS_LATEST\\W") ||
                                            !this.PartiallyMatches(drParentTaskRow, "IS_LATEST\\W", "Y"))
                                    rowCurrent["IS_ERROR"] += "'Is Latest' field must have the same value as that of parent;";

                            this.ValidateDatesInTask(ref rowCurrent, true, vdtmCurrentDate, iTaskStatus, tblWrenchExceltask);
                        }
                        #endregion

                    }
                    catch (Exception ex)
                    {
                        // Any exception from this row's checks, such as a failed server-date
                        // lookup, becomes an error message on the row. The logging call is guarded
                        // so that a logging failure cannot stop the loop.
                        rowCurrent["IS_ERROR"] += "Error:" + ex.Message + ";";
                        try{oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " WorkBreakdown");}catch{}
                    }

                }

                // Rows with a null IS_WARNING count as having no warning through the ISNULL
                // default. Any row with a non-null IS_WARNING sets bIsWarning.
                if (tblWrenchExceltask.Select("ISNULL(IS_WARNING,'NOWARINGS')<>'NOWARINGS'").Length != 0)
                    bIsWarning = true;
                 
                return true;
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as the order number lookup, are logged and
                // turned into a false return.
                try{oTools.ErrorLog(ex.ToString(), ex.Message, "ValidateTasksUsingMasters ", this.Name, "ImportWizard");}catch{}
                return false;
            }
            finally
            {
                // Clears local references only; it has no effect on the value already being
                // returned.
                drTaskChild = null;
                tblWrenchExceltask = null;
                tblTaskTypeMaster = null;
                tblDocGenealogy = null;
                dvUser = null;
                dvDocGeno = null;
                drCurrentRow = null;
                drParentTaskRow = null;
                sCurrentSlNo = string.Empty;
                sParentSlNo = string.Empty;
                ds = null;
                dtValidateTasks = null;
                sStageCaptions = string.Empty;
                sWbsToTaskSlNo = string.Empty;
                sParentCode = string.Empty;
            }
        }

        /// <summary>
        /// Turns status codes 0 to 4 into display text for the percent-completion messages. Any
        /// other code gives an empty string.
        /// </summary>
        private string GetStatusString(int eTaskStatus)
        {
            string val = string.Empty;
            try
            {
                switch (eTaskStatus)
                {
                    case 0:
                    val = "Unscheduled";    break;
                    case 1:
                    val = "Scheduled";      break;
                    case 2:
                    val = "Work in progress";    break;
                    case 3:
                    val = "Issued";         break;
                    case 4:
                    val = "Completed";      break;
                }
            }
            catch { }
            return val;
        }

        /// <summary>
        /// Checks that the login in vsFieldName exists in USER_MSTR, and returns true only when a
        /// match is found or when the field is empty and vbOmitIfEmpty is set. Errors are appended
        /// to voRow's IS_ERROR using the column caption from voSrcTable, for example "Created By
        /// not specified;".
        /// </summary>
        private bool IsNameInUserList(DataRow voRow, string vsFieldName, DataTable voSrcTable, bool vbOmitIfEmpty)
        {
            // Without a row, a source table or a field name there is nothing to check or report
            // on, so it returns false without writing an error.
            if (voRow == null || voSrcTable == null || vsFieldName == string.Empty)
                return false;

            DataRow[] rowFilter;

            try
            {
                if (this.FieldValueNull(voRow, vsFieldName))
                {
                    if (vbOmitIfEmpty)
                        return true;

                    voRow["IS_ERROR"] += voSrcTable.Columns[vsFieldName].Caption + " not specified;";
                    return false;
                }

                // Setting CaseSensitive on the master table makes the Select below ignore case.
                // The setting stays on the shared table after this call.
                oDsMastersClone.Tables["USER_MSTR"].CaseSensitive = false;
                // Both sides are trimmed and single quotes are doubled so that names containing
                // apostrophes still form a valid filter expression.
                rowFilter = this.oDsMastersClone.Tables["USER_MSTR"].Select("TRIM(LOGIN_NAME) = '" + voRow[vsFieldName].ToString().Trim().Replace("'", "''") + "'");
                if (rowFilter != null && rowFilter.Length > 0) 
                    return true;

                voRow["IS_ERROR"] += voSrcTable.Columns[vsFieldName].Caption + " is not a valid User ;";
            }
            catch (Exception ex)
            {
                voRow["IS_ERROR"] += "Error:" + ex.Message + ";";
                try{oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " WorkBreakdown");}catch{}
            }

           
            return false;
        }

        /// <summary>
        /// Fills WF_TEAM_NAME from the genealogy master only when the row has no team yet and its
        /// status still allows a workflow. Statuses 0 and 1 always qualify; status 2 qualifies only
        /// without a workspace user; 3, 4 and other codes never do. It relies on GENO_KEY or
        /// DOC_GENO_KEY having been set earlier by ValidateTasksUsingMasters.
        /// </summary>
        private void AssignWorkFlow(ref DataRow roRow, bool vbIsDocumentTask, int eTaskStatus)
        {
            try
            {
                // A team given in the import file is kept and never overwritten.
                if (!this.FieldValueNull(roRow, "WF_TEAM_NAME\\W"))
                    return;

                switch (eTaskStatus)
                {
                    case 0: //Unscheduled
                    case 1: //Scheduled
                        break;

                    case 2: //WIP
                        if (!this.FieldValueNull(roRow, "WORKSPACE_USER\\W"))
                            return;
                        break;

                    case 3: //Issued
                    case 4: //Completed
                        return;


                    default: //Invalid status
                        return;
                }

                // oDrFilter is a field shared with other code in the form, so it is reset before
                // each lookup to avoid reusing rows from an earlier call.
                oDrFilter = null;
                if (vbIsDocumentTask)
                {
                    // A document task takes its team only from DOC_GENEALOGY. Without a document
                    // genealogy key, no team is assigned.
                    if (this.FieldValueNull(roRow, "DOC_GENO_KEY"))
                        return;

                    oDrFilter = this.oDsMastersClone.Tables["DOC_GENEALOGY"].Select("GENO_KEY=" + roRow["DOC_GENO_KEY"].ToString());
                }
                else
                {
                    // Other tasks take their team from WBS_TASK_TYPE_MSTR through the task
                    // genealogy key, when one was resolved.
                    if (!this.FieldValueNull(roRow, "GENO_KEY"))
                        oDrFilter = this.oDsMastersClone.Tables["WBS_TASK_TYPE_MSTR"].Select("GENO_KEY=" + roRow["GENO_KEY"].ToString());
                }


                if (oDrFilter == null || oDrFilter.Length == 0)
                    return;

                // The team comes from the first matching master row, and only when that row has a
                // non-empty team.
                if (this.FieldValueNull(oDrFilter[0], "WF_TEAM_NAME"))
                    return;

                roRow["WF_TEAM_NAME\\W"] = oDrFilter[0]["WF_TEAM_NAME"];
            }
            catch (Exception ex)
            {
                // Lookup failures, for example a key that breaks the Select expression, are
                // recorded on the row instead of being thrown.
                roRow["IS_ERROR"] += ex.Message + ";";
                try{oTools.ErrorLog(ex.ToString(), ex.Message, " ", "", " WorkBreakdown");}catch{}
            }
        }

        /// <summary>
        /// Fills the caller's arrays with two captions per stage template row, "(Planned)" then
        /// "(Forecasted)", in row order. For stages Design and Build the entries are
        /// Design(Planned), Design(Forecasted), Build(Planned), Build(Forecasted). The arrays must
        /// hold at least twice as many entries as there are rows; an out-of-range write is caught
        /// and returns -1 with the message in sErr. A null or empty table writes nothing and
        /// returns 1.
        /// </summary>
        public int CreateStageFieldNames(DataTable oDtProStages, ref string[] sTaskCaption, ref string[] sTaskField, ref string sErr)
        {
            string[] sTitle = new string[1];
            sErr = "";
            string strDes = "";
            int iResult = -1;
            DataTable tblStage = null;
            DataRow[] drStage = null;
            int iStageCount;
            int k = 0;

            try
            {
                if (oDtProStages != null && oDtProStages.Rows.Count > 0)
                {
                    // A copy is worked on so that matched rows can be removed without changing the
                    // caller's table or the collection being looped over.
                    tblStage = oDtProStages.Copy();

                    foreach (DataRow drStages in oDtProStages.Rows)
                    {
                        iStageCount = 0;
                        strDes = oTools.CompileSQL(drStages["DESCRIPTION"].ToString().Trim());
                        // All copy rows with the same trimmed description are handled together and
                        // then removed. A later row with a duplicate description therefore finds
                        // nothing, and each row still adds exactly two entries.
                        drStage = tblStage.Select("TRIM(DESCRIPTION)='" + strDes + "'");

                        foreach (DataRow drStg in drStage)
                        {
                            sTaskCaption[k] = drStg["DESCRIPTION"] + "(Planned)";
                            sTaskField[k] = drStg["DESCRIPTION"] + "(Planned)";
                            k++;
                            sTaskCaption[k] = drStg["DESCRIPTION"] + "(Forecasted)";
                            sTaskField[k] = drStg["DESCRIPTION"] + "(Forecasted)";
                            // AcceptChanges after Remove keeps the copy's row count accurate for
                            // the stop check below.
                            tblStage.Rows.Remove(drStg);
                            tblStage.AcceptChanges();
                            iStageCount++;
                            k++;
                        }
                        // Stops early once every stage has been consumed from the copy.
                        if (!(tblStage.Rows.Count > 0))
                        {
                            break;
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
        }


        #region <Validating Date Fields>

        /// <summary>
        /// Normalises the date fields of an unscheduled task (status 0) to "yyyy/MM/dd HH:mm" in
        /// en-US format; rows with any other status are left unchanged here. A missing CREATED_ON
        /// is filled with the server date. A failed server-date lookup throws, and
        /// ValidateTasksUsingMasters records it on the row.
        /// </summary>
        private void ValidateDatesInTask(ref DataRow roRow, bool vbIsLatest, DateTime vdtmCurrentDate, int veTaskStatus, DataTable voTaskTable)
        {
            string fMessage = string.Empty, strError=string.Empty;
            string strServerdt = string.Empty; 

            bool bDateIsFine = false;
                        

            if (!(oTools.GetDate(ref strServerdt, ref fMessage) == 1))  
                throw (new Exception("Failed to get server date."));

            // The server date seeds dtServerdt. The ParseDateObject calls below overwrite it by
            // reference, so after the first successful parse it no longer holds the server date.
            DateTime dtServerdt = System.Convert.ToDateTime(strServerdt);

            // A new formatter is created on each call, and both ParseDateObject overloads use this
            // field, so it must be set here before they run.
            oFormatter = new CDateTimeFormatter();
           

            if (veTaskStatus == 0) // Unscheduled ( New task, Other Statuses)
            {
                if (roRow["CREATED_ON\\W"].ToString().Trim().Equals("") || roRow["CREATED_ON\\W"].ToString().Trim().Equals(System.DBNull.Value))
                {                                        
                    if(this.oFormatter.ForceFormat(strServerdt, ref dtServerdt, ref fMessage))
                        roRow["CREATED_ON\\W"] = dtServerdt.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                else
                {

                  // Passing the row with ref binds to the public overload, which rewrites a valid
                  // date in normalised form and appends " ;" to IS_ERROR for an invalid one.
                  ParseDateObject(ref roRow, "CREATED_ON\\W", ref bDateIsFine, ref dtServerdt, " ");
                }

                this.ParseDateObject(ref roRow, "SCH_START_DATE\\W", ref bDateIsFine, ref dtServerdt, " ");
                this.ParseDateObject(ref roRow, "SCH_FINISH_DATE\\W", ref bDateIsFine, ref dtServerdt, " ");

                this.ParseDateObject(ref roRow, "SCHEDULED_ON\\W", ref bDateIsFine, ref dtServerdt, " ");

            }


        }
        
        /// <summary>
        /// Returns true whenever the field has text, whether it parsed or not, and false when it is
        /// empty. rbIsDateValid reports the parse result. A valid date is written back as
        /// "yyyy/MM/dd HH:mm"; an invalid one leaves the field as it is and appends vsErrorMsg plus
        /// ";" to IS_ERROR.
        /// </summary>
        public bool ParseDateObject(ref DataRow roRow, string vsDateField, ref bool rbIsDateValid,
                    ref DateTime rdtmDateParsed, string vsErrorMsg)
        {
            string sTemp;
            string fMessage = string.Empty;
            rbIsDateValid = false;
            sTemp = roRow[vsDateField].ToString().Trim();

            if (sTemp != string.Empty)
            {

                rbIsDateValid = this.oFormatter.ForceFormat(sTemp, ref rdtmDateParsed, ref fMessage);
             

                if (!rbIsDateValid)
                    roRow["IS_ERROR"] += vsErrorMsg + ";";
                else
                {
                    roRow[vsDateField] = rdtmDateParsed.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }

                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// This overload only reports validity and the parsed value through its ref parameters; it
        /// does not write to the row or to IS_ERROR. Calls that pass the row without ref resolve
        /// here.
        /// </summary>
        private void ParseDateObject(DataRow roRow, string vsDateField,
                    ref bool rbIsDateValid, ref DateTime rdtmDateParsed, string vsErrorMsg)
        {
            string sTemp;
            string fMessage = string.Empty;
            try
            {
                rbIsDateValid = false;
                sTemp = roRow[vsDateField].ToString().Trim();

                if (sTemp != string.Empty)
                {
                    rbIsDateValid = this.oFormatter.ForceFormat(sTemp, ref rdtmDateParsed, ref fMessage);                 
                    if (!rbIsDateValid)
                        vsErrorMsg = "Invalid date time in the field" + vsDateField;
                }
            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so the caller sees a plain Exception without the
                // original type.
                throw (new Exception(ex.Message));
            }
            finally
            {
                sTemp = null;
                fMessage = null;
            }
        }

        #endregion
        
       
        /// <summary>
        /// Treats DBNull, an empty string, whitespace-only text and any access failure such as an
        /// unknown column as empty. Callers can therefore test optional columns without checking
        /// that they exist.
        /// </summary>
        public bool FieldValueNull(DataRow roRow, string vsFieldName)
        {
            try
            {
                return roRow[vsFieldName].Equals(System.DBNull.Value) || roRow[vsFieldName].ToString().Trim().Equals(string.Empty);
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Checks the serial-number hierarchy in TASK_SL_NO, links rows to parent tasks through
        /// PARENT_TASK_SLNO, and checks revision numbers. It returns false at the first parent
        /// error or on any exception. Previous-sibling and revision errors only mark rows, and the
        /// method still returns true. It leaves the tasks table's DefaultView filtered by the last
        /// expression it set.
        /// </summary>
        private bool ValidateLevel()
        {
            DataTable dtTasks = this.oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
            DataRow[] rowTask, rowFilter, tblTasks;
            int iErrType = 0;

            string[] sTaskLevel;
            int[] arrTaskRef;
            int iLevelNo = 0;
            DataView dvLatest;
            DataTable dtLatestTask;
            DataRow[] rTaskLatest,dvParentCode;
            string strParentCode = string.Empty, strCode = string.Empty;
            bool blnWFExists = false;
            int WFExISTS=0;
            iErrType = 0;
            int i;

            try
            {
                //Get Task which don't have latest true
                rowTask = dtTasks.Select("[IS_LATEST\\W] is null");
                if (rowTask.Length > 0)
                {
                    for (i = 0; i < rowTask.Length; i++)
                    {
                        rowTask[i]["IS_ERROR"] += "Type of task unspecified;";
                        iErrType++;
                        break;
                    }
                }
                //Get latest task
                dtTasks.DefaultView.RowFilter = "TRIM([TASK_SL_NO\\W]) is not null AND SUBSTRING(TRIM([IS_LATEST\\W]),1,1) = 'Y'";
                dvLatest = dtTasks.DefaultView;

                // Only dotted serials such as "1.2" are checked for a parent; top-level serials
                // without a dot are not selected.
                rowTask = dtTasks.Select("[TASK_SL_NO\\W] like '%.%'");
                if (rowTask.Length > 0)
                {
                    iErrType = 0;
                    for (int j = 0; j < rowTask.Length; j++)
                    {
                        sTaskLevel = rowTask[j]["TASK_SL_NO\\W"].ToString().Split(new char[] { '.' });

                        if (sTaskLevel.Length == 0)
                        {
                            rowTask[j]["IS_ERROR"] += "Task Sl.No not specified;";
                        }
                        else
                        {
                            arrTaskRef = new int[sTaskLevel.Length];

                            for (i = 0; i < sTaskLevel.Length; i++)
                            {
                                // Each part must be a positive integer. For "1.0.3" the part "0"
                                // fails. The message replaces whatever IS_ERROR held before
                                // instead of being appended.
                                if (!(int.TryParse(sTaskLevel[i], out arrTaskRef[i])) || arrTaskRef[i] <= 0)
                                {
                                    rowTask[j]["IS_ERROR"] = "Invalid Task Sl.No;";
                                    iLevelNo++;

                                }
                                else continue;
                            }  

                            
                            if (iLevelNo == 0 && arrTaskRef.Length ==0 )
                            {
                               rowTask[j]["PARENT_TASK_SLNO"] = System.DBNull.Value;
                            }

                            if (arrTaskRef.Length != 0)
                            {
                                string sParentSlNo = string.Empty, sChildSlNo = string.Empty;
                                // Builds the parent serial from every part except the last, and
                                // the sibling prefix with a trailing dot. For "1.2.3" the parent
                                // is "1.2" and the prefix is "1.2.", so the previous sibling
                                // checked below is "1.2.2".
                                for (i = 0; i < arrTaskRef.Length - 1; i++)
                                {
                                    sParentSlNo = sParentSlNo + arrTaskRef[i].ToString().Trim() + (i < arrTaskRef.Length - 2 ? "." : string.Empty);
                                    sChildSlNo = sChildSlNo + arrTaskRef[i].ToString().Trim() + ".";
                                }

                                // The parent must be exactly one latest row. Zero matches is an
                                // error only when nothing has been imported successfully yet,
                                // since the parent may then already exist.
                                dtTasks.DefaultView.RowFilter = "TRIM([TASK_SL_NO\\W])='" + sParentSlNo + "' AND SUBSTRING(TRIM([IS_LATEST\\W]),1,1) = 'Y'";
                                dvLatest = dtTasks.DefaultView;
                                iErrType = 0;
                                if (dvLatest.Count == 0)
                                {
                                    if (oDsImportSuccess == null || oDsImportSuccess.Tables.Count == 0 || oDsImportSuccess.Tables[0].Rows.Count == 0)
                                    {
                                        rowTask[j]["IS_ERROR"] += "No Parent specified;";
                                        iErrType++;
                                    }
                                }
                                else if (dvLatest.Count > 1)
                                {
                                    rowTask[j]["IS_ERROR"] += "Multiple parents specified;";
                                    iErrType++;
                                }

                                // Any parent error stops validation of all remaining rows and
                                // returns false.
                                if (iErrType > 0)
                                    return false;

                                else
                                {
                                    if (dvLatest != null && dvLatest.Count>0)
                                    {
                                        // When progress is not package based, a document task may
                                        // still be a parent if the row names a PARENT_WBS_CODE;
                                        // with package-based progress a document-task parent is
                                        // always rejected. In both cases the parent's SL_NO
                                        // becomes PARENT_TASK_SLNO.
                                        if (iPackageBasedProgress == 0)
                                        {
                                            if (dvLatest.Table.Columns.Contains("IS_DOCUMENTTASK\\W") && dvLatest[0]["IS_DOCUMENTTASK\\W"].Equals("Yes") && (rowTask[j]["PARENT_WBS_CODE\\W"]).ToString() == "")
                                            {
                                                rowTask[j]["IS_ERROR"] += "Specified Parent Task is a Document Task;";
                                                iErrType++;
                                                return false;
                                            }
                                            rowTask[j]["PARENT_TASK_SLNO"] = dvLatest[0]["SL_NO"];

                                        }
                                        else
                                        {
                                            if (dvLatest.Table.Columns.Contains("IS_DOCUMENTTASK\\W") && dvLatest[0]["IS_DOCUMENTTASK\\W"].Equals("Yes"))
                                            {
                                                rowTask[j]["IS_ERROR"] += "Specified Parent Task is a Document Task;";
                                                iErrType++;
                                                return false;
                                            }
                                            rowTask[j]["PARENT_TASK_SLNO"] = dvLatest[0]["SL_NO"];
                                        }
                                    }
                                        

                                    iErrType = 0;
                                    // Serial numbers must be consecutive: a last part above 1
                                    // needs exactly one latest row with the previous number under
                                    // the same parent.
                                    if (arrTaskRef[arrTaskRef.Length - 1] > 1)
                                    {
                                        dtTasks.DefaultView.RowFilter = "TRIM([TASK_SL_NO\\W])='" + sChildSlNo + (arrTaskRef[arrTaskRef.Length - 1] - 1).ToString().Trim() + "' AND SUBSTRING(TRIM([IS_LATEST\\W]),1,1) = 'Y'";
                                        dvLatest = dtTasks.DefaultView;
                                        if (dvLatest.Count == 0)
                                        {
                                            rowTask[j]["IS_ERROR"] += "Immediate previous task Sl.No missing;";
                                            iErrType++;
                                        }
                                        else if (dvLatest.Count > 1)
                                        {
                                            rowTask[j]["IS_ERROR"] += "Immediate previous task Sl.No used multiple times;";
                                            iErrType++;
                                        }

                                    }
                                }

                            }

                        }
                    }//for
                }

                //to get parent task slno..for package based
                if (iPackageBasedProgress == 0)
                {
                    // When progress is not package based, rows that name a PARENT_WBS_CODE get
                    // PARENT_TASK_SLNO from the matching TASK_ID in the master table. This
                    // overwrites the link set from the serial number, and when several master rows
                    // match, the last one is used.
                    rowTask = dtTasks.Select("[PARENT_WBS_CODE\\W] is not null ");

                    rowFilter = null;

                    if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0)
                    {

                        if (oDsMastersClone.Tables["PARENT_WBS_CODE"].Rows.Count > 0)
                        {
                            if (rowTask != null && rowTask.Length > 0)
                            {
                                for (int i1 = 0; i1 < rowTask.Length; i1++)
                                {

                                    rowFilter = oDsMastersClone.Tables["PARENT_WBS_CODE"].Select("WBS_CODE ='" + oTools.CompileSQL(rowTask[i1]["PARENT_WBS_CODE\\W"].ToString()) + "'");

                                    if (rowFilter != null && rowFilter.Length > 0)
                                    {
                                        for (int j1 = 0; j1 < rowFilter.Length; j1++)
                                        {
                                            rowTask[i1]["PARENT_TASK_SLNO"] = rowFilter[j1]["TASK_ID"];
                                        }//for j1 Loops
                                    }
                                }//For i1 Loops
                            }//if(rowTask)
                        }//if (oDsMastersClone.Tables["PARENT_WBS_CODE"].Rows.Count > 0)

                    }//if oDsMastersClone Tables

                }//if (iPackageBasedProgress == 0)

                //Task rev.no validation
                tblTasks = dtTasks.Select("([TASK_REVNO\\W] <>0) or ([TASK_REVNO\\W] is null) ");

                if (tblTasks.Length > 0)
                {
                    for (int i2 = 0; i2 < tblTasks.Length; i2++)
                    {
                        // A missing revision number defaults to 0. Any other value must parse as a
                        // non-negative integer, or the row is flagged.
                        if (tblTasks[i2]["TASK_REVNO\\W"] == System.DBNull.Value || tblTasks[i2]["TASK_REVNO\\W"].ToString().Equals(string.Empty))
                        {
                            tblTasks[i2]["TASK_REVNO\\W"] = 0;
                        }

                        blnWFExists = Int32.TryParse(tblTasks[i2]["TASK_REVNO\\W"].ToString(), out WFExISTS);
                        if (blnWFExists == false || WFExISTS < 0)
                        {
                            tblTasks[i2]["IS_ERROR"] += "Invalid Task Rev.No;";
                            iErrType++;
                        }
                    }
                }

            }
            catch
            {
                // Any exception, such as a column missing from a filter expression, makes the
                // whole level check fail without marking a row.
                return false;
            }
            finally
            {
                dtTasks = null;
                tblTasks = null;
                rowTask = null;
                rowFilter = null;
                sTaskLevel = null;
                arrTaskRef = null;
                dvLatest = null;
                dtLatestTask = null;
                rTaskLatest = null;
                strParentCode = null;
                strCode = null;
                dvParentCode = null;
            }
            return true;
        }

        #endregion

    }
}
