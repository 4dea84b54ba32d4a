/*
 * Builds one multi-table request from the first table of an imported spreadsheet, sends it through
 * a single ManageTask call on the work-breakdown gateway, and reconciles the results with error
 * datasets kept on the form. Before the row loop it loads staged task data by passing SQL text to
 * oTools.GetData, reads project rule sets through GetProjectDetails, and gets empty request tables
 * from GetSchema_Task. Each spreadsheet row then adds rows to task-detail, rule, user, resource
 * and custom-property tables that share one PROCESS_ID. Afterwards the INPUT_MAIN status columns
 * decide EWI text, form flags and the return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ImportWizard
{

    public partial class frmImportWizard : Form
    {

        /// <summary>
        /// Turns every spreadsheet row into one bulk-update request for the back-end, sends it, and
        /// writes each row's outcome into an "EWI" column. Returns 1 on success or partial success
        /// and -1 on failure, with the message in sErr. Every table in oInputMainDs is linked back
        /// to its spreadsheet row by PROCESS_ID, which is the row index plus one.
        /// </summary>
        private int BulkUpdateTaskToNucleus(ref DataSet oDsExcelData, ref string sErr)
        {
            // Set to true, per custom property, when the project has its own list values for that
            // property. That switches the list lookup further down from class-level values to
            // project-level ones. It is reset to false at the start of each property definition,
            // so one property's answer never carries over to the next.
            bool bIsDb = false;
            // TASK_ID of the current spreadsheet row, parsed with oTools.ConvertToInt. It becomes
            // OBJECT_ID on every TASK_CUSTOM_PROPERTY row. The other request tables carry the task
            // only through INPUT_MAIN and the shared PROCESS_ID.
            int iTaskId = -1;
            // Shared by three lookups: task genealogy, document genealogy and the Genealogy
            // Identifier column. Each use overwrites it, so its value means something only right
            // after the lookup that set it. -1 marks a name that was not found, and a found key
            // that fails int.TryParse turns it into 0.
            int iGenoKey = -1;
            // iParentId, iTeamId, iSysCodeId and iAreaCodeId hold IDs resolved from master tables.
            // Each becomes -1 when the name has no match, so the request carries an invalid ID for
            // that field instead of skipping it, and the failure is reported for that row.
            int iParentId = -1;
            int iTeamId = -1;
            int iSysCodeId = -1;
            int iAreaCodeId = -1;
            // Serial number of the intermediate-percentage rule built for a row: the task's
            // existing manual-rule count plus one, or 1 when the task has none. The same number
            // also ends the rule's description text.
            int iSlno = -1;
            // iOrdTagId and iCategoryId hold CLASS_ID and CHAR_ID of the custom property being
            // processed. Both go into the list-value filters, and only a positive iOrdTagId lets a
            // list value be added to the request. Both are reset to -1 for each property
            // definition.
            int iOrdTagId = -1;
            int iCategoryId = -1;
            // PROGRESS_VALUE_TYPE of the rule set named in the spreadsheet row, read from the
            // project's rule-set table. Only the value 3 changes behavior: it makes "(Actual)"
            // handling depend on the "(New Quantity)" column. It starts at -1 and is assigned only
            // when a RuleSet Name cell is filled.
            int iPrjRuleSet = -1;
            // sRuleSetName holds the set named in the spreadsheet and sRuleSet the set the task
            // already has. Comparing the two chooses one of four outcomes: update the same set,
            // create a set, replace one set with another, or remove the current set.
            string sRuleSetName = string.Empty;
            // Text of the Origin Name cell before its first "(", trimmed. It is sent as
            // ORGIN_NAME_CODE only when it is not empty.
            string sCntryCode = string.Empty;
            // Trimmed text of a custom-property cell. For date properties that parse only as
            // en-US, it is replaced by the reformatted date before being sent.
            string sFieldFormat = string.Empty;
            // Used for two unrelated purposes: the raw text of a date cell passed to
            // oFormatter.ForceFormat, and the FIELD_NAME of a custom-property definition. Each use
            // assigns it right before reading it, so the two uses never see each other's value.
            string sFieldName = string.Empty;
            // Reused for the UOM_CODE found in the unit master and for each single value of a
            // comma-separated custom-property list.
            string sPerValue = string.Empty;
            // Column-name prefix "<set>-<rule>" for the rule being processed. Suffixes such as
            // "(Planned)", "(Actual)" or "(New Quantity)" are appended to it to find the matching
            // spreadsheet cells.
            string sRuleFieldName = string.Empty;
            string sRuleSet = string.Empty;
            // Receives CUST_WEIGHTAGE parsed as a decimal in the current culture. A failed parse
            // leaves 0, which is then sent.
            decimal iConfactor;
            // Shared receiver for EARLY_PERCENT, LATE_PERCENT and Percentage Completed. Each
            // decimal.TryParse overwrites it, so a failed parse sends 0 rather than the previous
            // field's value.
            decimal iEarlyPerValue;
            string[] oValues = null;
            // Single-element argument for oTools.GetData. Element 0 holds the query text and is
            // overwritten for each of the four lookup queries, so each query is run before the
            // next assignment replaces it.
            string[] param1 = new string[1];
            // Holds the comma-split values of a list-type custom property. It is set to null right
            // before each split so that an earlier split is never reused.
            string[] param = new string[2];
            // Comma-split names from either the PRIVILEGED TASK RESOURCES or the RESOURCE NAMES
            // cell. When the task already has entries, the loop upper-cases the array in place, so
            // names sent for creation are upper case in that branch only.
            string[] oPrivTaskUserValues = null;
            // Output of oFormatter.ForceFormat. Every rule date copies it only right after a true
            // return, so a value left from an earlier parse is never written for a cell that
            // failed to parse.
            DateTime dNewValue = System.DateTime.Now;
            // Receives the parsed date of a custom property. Only the en-US fallback uses it, to
            // rewrite the text in a fixed pattern.
            DateTime dUpdatedDate = System.DateTime.Now;
            // Reused for rows of INPUT_MAIN, INPUT_TASK_DETAILS, INPUT_RULE_SET_REMOVE and
            // TASK_CUSTOM_PROPERTY. Reassigning it is safe only after the previous row was added.
            // In particular the task-details row is added before any rule-set removal row reuses
            // this variable.
            DataRow oRuleSetRow = null;
            // Scratch result arrays for DataTable.Select lookups. Blocks set them to null before a
            // lookup, so a lookup skipped because a master table is missing leaves null and leads
            // to -1 rather than reusing an older match.
            DataRow[] rows = null;
            DataRow[] rows1 = null;
            // oRuleUpdateRow builds INPUT_RULE_UPDATE rows. oRuleCreateRows builds
            // INPUT_RULE_CREATE rows for intermediate rules, rule-set rules and child quantity
            // rules alike.
            DataRow oRuleUpdateRow = null;
            DataRow oRuleCreateRows = null;
            // Matching row from the manual-rule count query for the current task, or null when the
            // task has no type-1 rules. It is reset at the start of every spreadsheet row, so one
            // task's count is never used for another.
            DataRow oTaskRow = null;
            // Builds rows for the four user and resource create and remove tables, which all share
            // the PROCESS_ID and LOGIN_NAME columns.
            DataRow oTaskAccessAddRow = null;
            // The request dataset. GetSchema_Task fills it with empty INPUT_* and
            // TASK_CUSTOM_PROPERTY tables, the loop adds rows, and ManageTask receives it by ref.
            // Afterwards its INPUT_MAIN rows carry the _PROCESS_STATUS_ and
            // _NUCLEUS_ERROR_MESSAGE_ values read by the result loop.
            DataSet oInputMainDs = new DataSet();
            // Existing rule rows of each staged task, loaded only when the RuleSet Name column is
            // present. It is used to find each task's current rule-set name.
            DataSet dsRuleSet = new DataSet();
            DataSet dsTaskRuleDetails = new DataSet();
            // Existing privileged users of each staged task. They are compared with the PRIVILEGED
            // TASK RESOURCES list to decide what to add and remove.
            DataSet dsTaskUsers = new DataSet();
            // Distinct resource login names of each staged task. They are compared with the
            // RESOURCE NAMES list.
            DataSet dsTaskResources = new DataSet();
            // Result of GetProjectDetails. Tables[0] supplies per-rule rows with RULE_ID, SL_NO,
            // RULE_DESCRIPTION, RULE_SET_ID, default dates and percentages. Tables[3] supplies
            // rule-set rows with RULE_SET_NAME and PROGRESS_VALUE_TYPE.
            DataSet dsProjectDetails = new DataSet();
            // Per-task count of existing manual (type 1) rules. It is used to number new
            // intermediate rules.
            DataSet dsTaskRuleProgressVal = new DataSet();
            // Rows of dsTaskUsers and dsTaskResources for the current task only, so name lookups
            // and removal loops work on that one task. Both tables are recreated for every
            // spreadsheet row.
            DataTable dtAccessUsers = new DataTable();
            DataTable dtResources = new DataTable();

            // The formatter is a form-level field that is replaced on each call. Every rule date
            // and the intermediate date go through its ForceFormat before being written as text.
            oFormatter = new Shared.CDateTimeFormatter();
            Nucleus_GateWay.cWorkBreakdownStructure oNucleus_Task = null;
            // The outcome after ManageTask is judged from INPUT_MAIN's status columns, not from
            // this code. Only GetSchema_Task's value is tested, and only for ArgumentException.
            Shared.NucleusEnumerators.ReturnCode_Nucleus iReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.ArgumentException; // initializing the variable to resolve the warning
            // Every failure inside, including thrown lookups and missing columns, ends in the
            // catch below, which copies the message to sErr and returns -1. The finally block
            // writes the End log line on every exit, including the early returns.
            try
            {
                // Cancel is turned off before anything is sent, so the wizard cannot be closed in
                // the middle of the update.
                wpComplition.AllowCancel = false;
                // Appends a Start marker with a timestamp to BulkUpdateErrorLog.txt in the
                // application folder. AppendAllText creates the file on first use, and the
                // matching End line comes from the finally block.
                System.IO.File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskToNucleus() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // Cleared so that the later "sErr.Length > 0" tests reflect only the lookups made
                // here, not a message the caller passed in.
                sErr = string.Empty;
                // Counts each task's existing manual (type 1) rules. The result numbers the
                // intermediate-percentage rule added per row. Tasks are limited to those staged
                // for this login in WBS_BULK_UPDATE_TASKIDS.
                param1[0] = string.Format(" *, SELECT WD.TASK_ID,COUNT(WFSD.RULE_ID) as CNT\r\n                            FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID\r\n                            INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO                                                                             \r\n                            AND  WD.WBS_ID = {0} INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID AND WBUTS.LOGIN_ID=N'{1}'\r\n                            WHERE WH.ORDER_ID= {2} and WFSD.RULE_TYPE = 1 GROUP BY WD.TASK_ID", WbsId, oTools.CompileSQL(sLoginId), iOrderId);
                // A negative return with an empty sErr is treated as "no data", not as an error.
                if (oTools.GetData(oTools.Native, param1, ref dsTaskRuleProgressVal, ref sErr) < 0)
                {
                    // Only a non-empty message aborts. The throw lands in the catch, which returns
                    // -1 before anything has been sent.
                    if (sErr.Length > 0)
                        throw new Exception(sErr);
                }
                // bUpdateTaskName stays true once set. Later calls do not clear it when the box is
                // unchecked.
                if (chkUpdTaskName4.Checked)
                    bUpdateTaskName = true;
                if (oNucleus_Task == null)
                    oNucleus_Task = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                // Receives the error text from GetProjectDetails, which becomes sErr when that
                // call fails.
                string ParamString = string.Empty;
                string sOutMessage = string.Empty;
  
                // Get the settings of the Project to check the Rule based Module for task progress update is enabled or not
                List<Shared.NucleusEnumerators.Project.ProjectProperties> GetProps = new List<Shared.NucleusEnumerators.Project.ProjectProperties>();
                // The project gateway is given the same oTools object used for the SQL queries and
                // by the task gateway.
                Nucleus_GateWay.cProject oNucleus_Project = new Nucleus_GateWay.cProject(ref oTools);
                // Only this property is requested, yet dsProjectDetails is later read at Tables[0]
                // and Tables[3] for rule definitions, and no other call fills that dataset.
                GetProps.Add(Shared.NucleusEnumerators.Project.ProjectProperties.EnableScheduleModule);
                // The project's rule-set definitions are needed to build rule rows, so the import
                // stops if they cannot be read.
                if (oNucleus_Project.GetProjectDetails(iOrderId, oTools.LoginName, ref dsProjectDetails, GetProps, ref ParamString) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Succeess)
                {
                    // ParamString carries the gateway's error text. Copying it to sErr before
                    // throwing makes the catch report it unchanged.
                    sErr = ParamString;
                    throw new Exception(sErr);
                }
                // The schema supplies the empty INPUT_* tables that the loop fills in. Only
                // ArgumentException is treated as fatal here.
                iReturnCode = oNucleus_Task.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.BulkUpdate, ref oInputMainDs, ref sErr);
                // Other non-success codes let the import continue. The loop indexes the INPUT_*
                // tables by name, so a schema without one of them fails there with a null
                // reference and ends in the catch.
                if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.ArgumentException)
                    throw new Exception(sErr);
                // With no spreadsheet, no table or no rows, this whole block is skipped and the
                // method returns 1 without calling the back-end.
                if (oDsExcelData != null && oDsExcelData.Tables.Count > 0 && oDsExcelData.Tables[0].Rows.Count > 0)
                {
                    // The existing rule sets, users and resources are loaded only when the
                    // matching column is present, so imports that skip those columns avoid the
                    // queries.
                    if (oDsExcelData.Tables[0].Columns.Contains("RuleSet Name"))
                    {
                        // Lists every rule of each staged task together with its rule-set name.
                        // Only TASK_ID and RULE_SET_NAME are read later, to learn the task's
                        // current set. WbsId, the login (passed through oTools.CompileSQL) and
                        // iOrderId are formatted into the text.
                        param1[0] = string.Format("*, SELECT DISTINCT 0 PLAN_ID, WD.TASK_ID,WFSD.STAGE_NAME,WFSD.SL_NO,\r\n                                     WFSD.RULE_DESCRIPTION AS RULE_NAME,WFSD.FORECAST_FINISH_DATE,\r\n                                     WFSD.EARLY_FINISH_DATE,\r\n                                     WFSD.LATE_FINISH_DATE\r\n                                     AS PLAN_DATE,WFSD.ACT_FINISH_DATE AS COMP_DATE,COMPLETION_PERCENTAGE,\r\n                                     WFSD.APP_STAT_CODE,WFSD.LCS_CODE, WFSD.PLAN_FINISH_DATE AS PLAN_COMP_DATE,WD.TASK_REVNO,\r\n                                     WFSD.RULE_TYPE AS MANUAL_PLAN_STAGE,ORDER_RULE.RULE_SET_ID,WFSD.RULE_ID, \r\n                                    WFSD.WF_TEAM_ID,WFSD.USER_REV_NO_VALUE,WFSD.INTR_STAT_CODE, ORS.RULE_SET_NAME,\r\n                                    ORS.RULE_SET_NAME+'-'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION,ORS.PROGRESS_VALUE_TYPE \r\n                                    FROM WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID\r\n                                    INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO \r\n                                    INNER JOIN ORDER_RULE_SET_MSTR ORS ON WH.ORDER_ID= ORS.ORDER_ID \r\n                                    INNER JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = WFSD.RULE_ID AND ORS.RULE_SET_ID = ORDER_RULE.RULE_SET_ID                                   \r\n                                    AND WD.WBS_ID =  {0} INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID AND WBUTS.LOGIN_ID=N'{1}'\r\n                                    WHERE WH.ORDER_ID= {2} ORDER BY ORDER_RULE.RULE_SET_ID,SL_NO ", WbsId, oTools.CompileSQL(sLoginId), iOrderId);
                        // As with the first query, a negative result with an empty sErr is taken
                        // as "no rows", and the import continues.
                        if (oTools.GetData(oTools.Native, param1, ref dsRuleSet, ref sErr) < 0)
                        {
                            if (sErr.Length > 0)
                                throw new Exception(sErr);
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("PRIVILEGED TASK RESOURCES"))
                    {
                        // Loads all users of each staged task in the current WBS. The loop uses
                        // only their TASK_ID and LOGIN_NAME.
                        param1[0] = string.Format("*,SELECT WTU.* FROM WBS_TASK_USERS WTU INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=WTU.TASK_ID \r\n                                            INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID  \r\n                                            AND WBUTS.LOGIN_ID=N'{0}' WHERE WD.WBS_ID={1}", oTools.CompileSQL(sLoginId), WbsId);
                        if (oTools.GetData(oTools.Native, param1, ref dsTaskUsers, ref sErr) < 0)
                        {
                            if (sErr.Length > 0)
                                throw new Exception(sErr);
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("RESOURCE NAMES"))
                    {
                        // DISTINCT keeps one row per task and login, so a resource with several
                        // duration rows is compared, and if needed removed, only once.
                        param1[0] = string.Format("*, SELECT DISTINCT WTRD.TASK_ID,WTRD.LOGIN_NAME FROM WBS_TASK_RESOURCE_DUR WTRD INNER JOIN WBS_DETAILS WD ON WTRD.TASK_ID=WD.TASK_ID \r\n                                    INNER JOIN WBS_BULK_UPDATE_TASKIDS WBUTS ON WBUTS.TASK_ID= WD.TASK_ID  AND WBUTS.LOGIN_ID=N'{0}' \r\n                                    WHERE WD.WBS_ID={1}", oTools.CompileSQL(sLoginId), WbsId);
                        if (oTools.GetData(oTools.Native, param1, ref dsTaskResources, ref sErr) < 0)
                        {
                            if (sErr.Length > 0)
                                throw new Exception(sErr);
                        }
                    }

                    // One pass per spreadsheet row. Each field below is applied only when its
                    // column exists. A blank cell clears the field only when "accept all" is
                    // checked; otherwise the field stays as it is.
                    for (int iRow = 0; iRow < oDsExcelData.Tables[0].Rows.Count; iRow++)
                    {
                        // rows may still hold a match from the previous spreadsheet row. Clearing
                        // it keeps a stale lookup out of this row.
                        rows = null;
                        // A task's rule count, users and resources are its own.
                        oTaskRow = null; dtAccessUsers = new DataTable(); dtResources = new DataTable();
                        // TASK_ID is read without a Columns.Contains check, so the spreadsheet
                        // must have that column. A missing column throws and ends the import in
                        // the catch.
                        iTaskId = oTools.ConvertToInt(oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString());
                        // Both names are cleared for each row. Otherwise a blank RuleSet Name cell
                        // would inherit the previous row's names and trigger an update or removal
                        // on the wrong task.
                        sRuleSetName = string.Empty;
                        sRuleSet = string.Empty;

                        //Initializing INPUT_MAIN table
                        oRuleSetRow = oInputMainDs.Tables["INPUT_MAIN"].NewRow();
                        // PROCESS_ID links the request rows to each other. The result loop later
                        // matches tasks by TASK_ID through oDsUpdateErrors, not by this number.
                        oRuleSetRow["PROCESS_ID"] = iRow + 1;
                        oRuleSetRow["TASK_ID"] = iTaskId;
                        // INPUT_MAIN gets exactly one row per spreadsheet row, even when no other
                        // field is set, so an all-blank row still becomes a task entry in the
                        // request.
                        oInputMainDs.Tables["INPUT_MAIN"].Rows.Add(oRuleSetRow);
                        // AcceptChanges is called after each insert so that these rows are sent as
                        // data and not as pending changes.
                        oInputMainDs.AcceptChanges();

                        // Initializing INPUT_TASK_DETAILS
                        oRuleSetRow = oInputMainDs.Tables["INPUT_TASK_DETAILS"].NewRow();
                        // The task-details row is built here but added only after every column has
                        // been checked, so all of its fields are in place before it joins the
                        // table.
                        oRuleSetRow["PROCESS_ID"] = iRow + 1;
                        // Task names are written only when bUpdateTaskName is true, so having the
                        // TASK_NAME column is not enough on its own.
                        if (bUpdateTaskName && oDsExcelData.Tables[0].Columns.Contains("TASK_NAME"))
                        {
                            // Unlike most fields, a blank name here is sent as empty text whether
                            // or not "accept all" is checked.
                            if (oDsExcelData.Tables[0].Rows[iRow]["TASK_NAME"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["TASK_NAME"].ToString().Trim().Equals(string.Empty))
                                oRuleSetRow["TASK_NAME"] = oDsExcelData.Tables[0].Rows[iRow]["TASK_NAME"].ToString();
                            else if (oDsExcelData.Tables[0].Rows[iRow]["TASK_NAME"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["TASK_NAME"].ToString().Trim().Equals(string.Empty))
                                oRuleSetRow["TASK_NAME"] = string.Empty;
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("TASK_GENO_KEY"))
                        {
                            rows = null;
                            // Blank handling shared by most fields: with "accept all" checked the
                            // field is cleared with empty text, otherwise it stays unset and the
                            // stored value is kept.
                            if (oDsExcelData.Tables[0].Rows[iRow]["TASK_GENO_KEY"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["TASK_GENO_KEY"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["GENO_KEY"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["TASK_GENO_KEY"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["TASK_GENO_KEY"].ToString().Trim().Equals(string.Empty))
                            {
                                // Names are resolved to IDs through the master tables. An unknown
                                // name is sent as -1, so the back-end reports it for that row.
                                rows = oDsMastersClone.Tables["TaskGeno"].Select("GENEALOGY_STRING='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["TASK_GENO_KEY"].ToString()) + "'");
                                // This lookup has no guard, so oDsMastersClone must contain a
                                // TaskGeno table whenever the TASK_GENO_KEY column is present. The
                                // first match supplies GENO_KEY.
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["GENO_KEY"].ToString(), out iGenoKey);
                                else
                                    iGenoKey = -1;
                                // Sends -1 for an unknown genealogy string, or the parsed key
                                // otherwise.
                                oRuleSetRow["GENO_KEY"] = iGenoKey;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("PARENT_WBS_CODE"))
                        {
                            // Cleared before the guarded lookup, so a missing WBSCode master table
                            // leaves rows null and the parent ID becomes -1.
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["PARENT_WBS_CODE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PARENT_WBS_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["PARENT_ID"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PARENT_WBS_CODE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PARENT_WBS_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("WBSCode") && oDsMastersClone.Tables["WBSCode"].Rows.Count > 0)
                                {
                                    // The parent is found by its WBS code, and the TASK_ID of the
                                    // matching master row becomes PARENT_ID.
                                    rows = oDsMastersClone.Tables["WBSCode"].Select("WBS_CODE ='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["PARENT_WBS_CODE"].ToString()) + "'");
                                }
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["TASK_ID"].ToString(), out iParentId);
                                else
                                    iParentId = -1;
                                // Example: a code with no match in WBSCode sends PARENT_ID -1.
                                oRuleSetRow["PARENT_ID"] = iParentId;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("TASK_CODE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["TASK_CODE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["TASK_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["TASK_CODE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["TASK_CODE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["TASK_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                // TASK_CODE is copied as the untrimmed cell text, with no lookup
                                // or check.
                                oRuleSetRow["TASK_CODE"] = oDsExcelData.Tables[0].Rows[iRow]["TASK_CODE"].ToString();
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Task Revision Number"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Task Revision Number"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Task Revision Number"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["TASK_REVNO"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Task Revision Number"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Task Revision Number"].ToString().Trim().Equals(string.Empty))
                            {
                                // The revision number is sent as text. It is not parsed or
                                // validated here.
                                oRuleSetRow["TASK_REVNO"] = oDsExcelData.Tables[0].Rows[iRow]["Task Revision Number"].ToString();
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("REMARKS"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["REMARKS"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["REMARKS"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["REMARKS"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["REMARKS"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["REMARKS"].ToString().Trim().Equals(string.Empty))
                            {
                                // REMARKS is the one plain-text field passed through
                                // oTools.CompileSQL before being stored. The other text fields are
                                // copied directly.
                                oRuleSetRow["REMARKS"] = oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["REMARKS"].ToString());
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                        {
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["WF_TEAM_NAME"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["WF_TEAM_NAME"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["WF_TEAM_ID"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["WF_TEAM_NAME"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["WF_TEAM_NAME"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("WF_TEAM_MST") && oDsMastersClone.Tables["WF_TEAM_MST"].Rows.Count > 0)
                                {
                                    // The team name selects a WF_TEAM_MST row, and its WF_TEAM_ID
                                    // is sent.
                                    rows = oDsMastersClone.Tables["WF_TEAM_MST"].Select("WF_TEAM_NAME='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["WF_TEAM_NAME"].ToString()) + "'");
                                }
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["WF_TEAM_ID"].ToString(), out iTeamId);
                                else
                                    iTeamId = -1;
                                oRuleSetRow["WF_TEAM_ID"] = iTeamId;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("SYSTEM_CODE"))
                        {
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["SYSTEM_CODE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["SYSTEM_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["SYSTEM_ID"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["SYSTEM_CODE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["SYSTEM_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("OrderSystem") && oDsMastersClone.Tables["OrderSystem"].Rows.Count > 0)
                                {
                                    // The system code is matched in OrderSystem, and the matching
                                    // ORD_SYS_ID is sent as SYSTEM_ID.
                                    rows = oDsMastersClone.Tables["OrderSystem"].Select("SYSTEM_CODE='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["SYSTEM_CODE"].ToString()) + "'");
                                }
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["ORD_SYS_ID"].ToString(), out iSysCodeId);
                                else
                                    iSysCodeId = -1;
                                oRuleSetRow["SYSTEM_ID"] = iSysCodeId;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                        {
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["AREA_DESCRIPTION(AREA_CODE)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["AREA_DESCRIPTION(AREA_CODE)"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["AREACODE_ID"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["AREA_DESCRIPTION(AREA_CODE)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["AREA_DESCRIPTION(AREA_CODE)"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("ORDER_AREA") && oDsMastersClone.Tables["ORDER_AREA"].Rows.Count > 0)
                                {
                                    // The column name contains parentheses, so the filter wraps it
                                    // in brackets, as DataTable expressions require for such
                                    // names.
                                    rows = oDsMastersClone.Tables["ORDER_AREA"].Select("[AREA_DESCRIPTION(AREA_CODE)] ='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["AREA_DESCRIPTION(AREA_CODE)"].ToString()) + "'");
                                }
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["ORD_AREA_ID"].ToString(), out iAreaCodeId);
                                else
                                    iAreaCodeId = -1;
                                // ORD_AREA_ID of the matched area, or -1, becomes AREACODE_ID.
                                oRuleSetRow["AREACODE_ID"] = iAreaCodeId;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Task Priority"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Task Priority"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Task Priority"].ToString().Trim() == string.Empty)
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    // Blank priority is reset to 0, which is Low. Values other
                                    // than LOW, MEDIUM or HIGH leave the field unset.
                                    oRuleSetRow["PRIORITY"] = 0;//Priority is 0 update it to low priority
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Task Priority"] != DBNull.Value && oDsExcelData.Tables[0].Rows[iRow]["Task Priority"].ToString().Trim() != string.Empty)
                            {
                                // Comparison is on the trimmed, upper-cased text, so "medium" or "
                                // High " are accepted. LOW, MEDIUM and HIGH map to 0, 1 and 2.
                                if (oDsExcelData.Tables[0].Rows[iRow]["Task Priority"].ToString().Trim().ToUpper() == "LOW")
                                    oRuleSetRow["PRIORITY"] = 0;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["Task Priority"].ToString().Trim().ToUpper() == "MEDIUM")
                                    oRuleSetRow["PRIORITY"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["Task Priority"].ToString().Trim().ToUpper() == "HIGH")
                                    oRuleSetRow["PRIORITY"] = 2;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("IS_MILESTONE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"].ToString().Trim() == string.Empty)
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    // A blank cell with "accept all" sends 0, the same value as an
                                    // explicit non-milestone.
                                    oRuleSetRow["IS_MILESTONE"] = 0;
                                }
                            }
                            // This check is not chained with "else", but it excludes blank cells
                            // on its own. Any value other than YES or 1 marks the task as not a
                            // milestone.
                            if (oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"].ToString().Equals(string.Empty))
                            {
                                // Example: "yes" or "1" give 1, while "No", "0" or "Y" give 0.
                                if (oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("YES") || oDsExcelData.Tables[0].Rows[iRow]["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("1"))
                                {
                                    oRuleSetRow["IS_MILESTONE"] = 1;
                                }
                                else
                                {
                                    oRuleSetRow["IS_MILESTONE"] = 0;
                                }
                            }
                        }
                        // YES sends 1 and NO sends 0. Any other text leaves IS_CUST_SCH unset,
                        // unlike IS_MILESTONE, which maps unknown text to 0.
                        if (oDsExcelData.Tables[0].Columns.Contains("IS_CUST_SCH"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["IS_CUST_SCH"] = 0;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"].ToString().Trim().ToUpper() == "YES")
                                    oRuleSetRow["IS_CUST_SCH"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["IS_CUST_SCH"].ToString().Trim().ToUpper() == "NO")
                                    oRuleSetRow["IS_CUST_SCH"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("CUST_WEIGHTAGE"))
                        {
                            // This blank test does not trim, so a cell holding only spaces takes
                            // the parse branch, fails to parse and sends 0.
                            if (oDsExcelData.Tables[0].Rows[iRow]["CUST_WEIGHTAGE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["CUST_WEIGHTAGE"].ToString().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["CUST_WEIGHTAGE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["CUST_WEIGHTAGE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["CUST_WEIGHTAGE"].ToString().Equals(string.Empty))
                            {
                                // Text that does not parse is sent as 0, because TryParse leaves
                                // the out value at zero.
                                decimal.TryParse(oDsExcelData.Tables[0].Rows[iRow]["CUST_WEIGHTAGE"].ToString(), out iConfactor);
                                // Example: "12.5" sends 12.5 when the current culture uses a
                                // period as the decimal separator.
                                oRuleSetRow["CUST_WEIGHTAGE"] = iConfactor;
                            }
                        }
                        // Schedule, internal, plan, early, late, constraint and actual dates in
                        // this section are assigned as the raw cell object. They are not passed
                        // through oFormatter.ForceFormat like the rule dates further on.
                        if (oDsExcelData.Tables[0].Columns.Contains("SCH_START_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["SCH_START_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["FORECAST_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["SCH_START_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                // The cell object is assigned directly, so the type of the request
                                // column decides how the value is converted.
                                oRuleSetRow["FORECAST_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["SCH_START_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["SCH_FINISH_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["FORECAST_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["SCH_FINISH_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["FORECAST_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["SCH_FINISH_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Internal Start"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Internal Start"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Internal Start"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["INTR_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Internal Start"] != DBNull.Value || !oDsExcelData.Tables[0].Rows[iRow]["Internal Start"].ToString().Trim().Equals(string.Empty))
                            {
                                // Reached only after the blank test failed, so the cell is filled
                                // and this branch runs in every case that gets here.
                                oRuleSetRow["INTR_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["Internal Start"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Internal Finish"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Internal Finish"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Internal Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["INTR_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Internal Finish"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Internal Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["INTR_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["Internal Finish"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("PLAN_START_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["PLAN_START_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PLAN_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["PLAN_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PLAN_START_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PLAN_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["PLAN_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["PLAN_START_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("EARLY_START_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_START_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["EARLY_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["EARLY_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_START_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["EARLY_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["EARLY_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["EARLY_START_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("EARLY_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_FINISH_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["EARLY_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["EARLY_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_FINISH_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["EARLY_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["EARLY_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["EARLY_FINISH_DATE"];
                            }
                        }
                        // Early and late percentages are parsed as decimals in the current
                        // culture. Text that does not parse is sent as 0.
                        if (oDsExcelData.Tables[0].Columns.Contains("EARLY_PERCENT"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_PERCENT"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["EARLY_PERCENT"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["EARLY_PERCENT"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["EARLY_PERCENT"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["EARLY_PERCENT"].ToString().Trim().Equals(string.Empty))
                            {
                                decimal.TryParse(oDsExcelData.Tables[0].Rows[iRow]["EARLY_PERCENT"].ToString(), out iEarlyPerValue);
                                oRuleSetRow["EARLY_PERCENT"] = iEarlyPerValue;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("LATE_START_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["LATE_START_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["LATE_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["LATE_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["LATE_START_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["LATE_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["LATE_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["LATE_START_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("LATE_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["LATE_FINISH_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["LATE_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["LATE_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["LATE_FINISH_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["LATE_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["LATE_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["LATE_FINISH_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("LATE_PERCENT"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["LATE_PERCENT"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["LATE_PERCENT"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["LATE_PERCENT"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["LATE_PERCENT"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["LATE_PERCENT"].ToString().Trim().Equals(string.Empty))
                            {
                                // Reuses iEarlyPerValue. TryParse always overwrites it, so the
                                // early percentage cannot leak into LATE_PERCENT.
                                decimal.TryParse(oDsExcelData.Tables[0].Rows[iRow]["LATE_PERCENT"].ToString(), out iEarlyPerValue);
                                oRuleSetRow["LATE_PERCENT"] = iEarlyPerValue;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("PLAN_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["PLAN_FINISH_DATE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["PLAN_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PLAN_FINISH_DATE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["PLAN_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["PLAN_FINISH_DATE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Constraint Start"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Constraint Start"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Constraint Start"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["CONSTRAINT_START"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Constraint Start"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Constraint Start"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["CONSTRAINT_START"] = oDsExcelData.Tables[0].Rows[iRow]["Constraint Start"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Constraint Finish"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Constraint Finish"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Constraint Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["CONSTRAINT_FINISH"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Constraint Finish"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Constraint Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["CONSTRAINT_FINISH"] = oDsExcelData.Tables[0].Rows[iRow]["Constraint Finish"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Actual Start"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Actual Start"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Actual Start"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["ACT_START_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Actual Start"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Actual Start"].ToString().Trim().Equals(string.Empty))
                            {
                                // Task-level actual dates go into ACT_START_DATE and
                                // ACT_FINISH_DATE here. The rule-level actual dates later in the
                                // loop are separate fields on rule rows.
                                oRuleSetRow["ACT_START_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["Actual Start"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Actual Finish"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Actual Finish"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Actual Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["ACT_FINISH_DATE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Actual Finish"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Actual Finish"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["ACT_FINISH_DATE"] = oDsExcelData.Tables[0].Rows[iRow]["Actual Finish"];
                            }
                        }
                        // Document genealogy is matched on GENEALOGY_STRING in the
                        // DocumentGenealogy master, a different table from the task genealogy
                        // above, though both reuse iGenoKey.
                        if (oDsExcelData.Tables[0].Columns.Contains("Document Genealogy"))
                        {
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["Document Genealogy"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Document Genealogy"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["DOC_GENO_KEY"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Document Genealogy"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Document Genealogy"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("DocumentGenealogy") && oDsMastersClone.Tables["DocumentGenealogy"].Rows.Count > 0)
                                {
                                    rows = oDsMastersClone.Tables["DocumentGenealogy"].Select("GENEALOGY_STRING ='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["Document Genealogy"].ToString()) + "'");
                                }
                                if (rows != null && rows.Length > 0)
                                    int.TryParse(rows[0]["GENO_KEY"].ToString(), out iGenoKey);
                                else
                                    iGenoKey = -1;
                                // Example: an unmatched genealogy string sends DOC_GENO_KEY -1.
                                oRuleSetRow["DOC_GENO_KEY"] = iGenoKey;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("DOC_NO"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["DOC_NO"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["DOC_NO"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["DOC_NO"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                // Document, sheet, vendor and client numbers are copied as raw
                                // cell values, without trimming.
                                oRuleSetRow["DOC_NO"] = oDsExcelData.Tables[0].Rows[iRow]["DOC_NO"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("SHEET_NO"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["SHEET_NO"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["SHEET_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["SHEET_NO"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["SHEET_NO"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["SHEET_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["SHEET_NO"] = oDsExcelData.Tables[0].Rows[iRow]["SHEET_NO"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["VENDOR_DOC_NO"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["VENDOR_DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["VENDOR_DOC_NO"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["VENDOR_DOC_NO"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["VENDOR_DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["VENDOR_DOC_NO"] = oDsExcelData.Tables[0].Rows[iRow]["VENDOR_DOC_NO"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("CLIENT_DOC_NO"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["CLIENT_DOC_NO"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["CLIENT_DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["CLIENT_DOC_NO"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["CLIENT_DOC_NO"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["CLIENT_DOC_NO"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["CLIENT_DOC_NO"] = oDsExcelData.Tables[0].Rows[iRow]["CLIENT_DOC_NO"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("DOC_CREATED_ON"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["DOC_CREATED_ON"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["DOC_CREATED_ON"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["DOC_CREATED_ON"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["DOC_CREATED_ON"] != DBNull.Value || !oDsExcelData.Tables[0].Rows[iRow]["DOC_CREATED_ON"].ToString().Trim().Equals(string.Empty))
                            {
                                // As with Internal Start, this point is reached only with a filled
                                // cell.
                                oRuleSetRow["DOC_CREATED_ON"] = oDsExcelData.Tables[0].Rows[iRow]["DOC_CREATED_ON"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Origin Type"))
                        {
                            rows = null;
                            // A blank Origin Type clears DOC_ORGIN_CODE only with "accept all"
                            // checked.
                            if (oDsExcelData.Tables[0].Rows[iRow]["Origin Type"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Origin Type"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["DOC_ORGIN_CODE"] = string.Empty;
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Origin Type"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Origin Type"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0
                                    && oDsMastersClone.Tables.Contains("DOC_ORG_MSTR")
                                    && oDsMastersClone.Tables["DOC_ORG_MSTR"].Rows.Count > 0)
                                {
                                    // LIKE with no wildcard acts as an exact match, apart from the
                                    // escaping rules of DataTable filters.
                                    rows = oDsMastersClone.Tables["DOC_ORG_MSTR"].Select("DESCR LIKE'" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["Origin Type"].ToString().Trim()) + "'");
                                }
                                // sOriginCode is not declared in this method and is overwritten
                                // here for every row that has an Origin Type. A missing master
                                // table or an unmatched description gives "-1".
                                if (rows != null && rows.Length > 0)
                                    sOriginCode = rows[0]["CODE"].ToString();
                                else
                                    sOriginCode = "-1";
                                // A matched row with an empty CODE leaves DOC_ORGIN_CODE unset.
                                // "-1" passes this test and reaches the default case.
                                if (sOriginCode.Length > 0)
                                {
                                    // Origin codes are mapped to the numbers the back-end expects:
                                    // C 0, V 1, O 2, I 3. Anything else, including a name that was
                                    // not found, becomes -1.
                                    switch (sOriginCode)
                                    {
                                        // Matching is case-sensitive, so a lower-case code such as
                                        // "c" falls to the default case and sends -1.
                                        case "C":
                                            oRuleSetRow["DOC_ORGIN_CODE"] = 0;
                                            break;
                                        case "I":
                                            oRuleSetRow["DOC_ORGIN_CODE"] = 3;
                                            break;
                                        case "O":
                                            oRuleSetRow["DOC_ORGIN_CODE"] = 2;
                                            break;
                                        case "V":
                                            oRuleSetRow["DOC_ORGIN_CODE"] = 1;
                                            break;
                                        default:
                                            oRuleSetRow["DOC_ORGIN_CODE"] = -1;
                                            break;
                                    }
                                }
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Origin Name"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Origin Name"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Origin Name"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                    oRuleSetRow["ORGIN_NAME_CODE"] = string.Empty;
                            }
                            // This test is separate from the blank test above, but it cannot be
                            // true for a blank cell, so at most one of the two branches writes the
                            // field.
                            if (oDsExcelData.Tables[0].Rows[iRow]["Origin Name"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Origin Name"].ToString().Trim().Equals(""))
                            {
                                oValues = null;
                                sCntryCode = string.Empty;
                                // Only the text before the first "(" is sent. Example: "India
                                // (IN)" is sent as "India".
                                oValues = oDsExcelData.Tables[0].Rows[iRow]["Origin Name"].ToString().Split('(');
                                // A value without "(" is kept whole after trimming. A value that
                                // starts with "(" leaves an empty first part, and the field stays
                                // unset.
                                sCntryCode = oValues[0].Trim().ToString();
                                if (sCntryCode.ToString().Length > 0)
                                {
                                    oRuleSetRow["ORGIN_NAME_CODE"] = sCntryCode.Trim().ToString();
                                }
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Approval Requirement Code"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Approval Requirement Code"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Approval Requirement Code"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["APR_REQ_CODE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Approval Requirement Code"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Approval Requirement Code"].ToString().Trim().Equals(string.Empty))
                            {
                                // The approval code, WBS code, durations, quantities and costs
                                // that follow are copied as raw cell values, with no lookup or
                                // parse.
                                oRuleSetRow["APR_REQ_CODE"] = oDsExcelData.Tables[0].Rows[iRow]["Approval Requirement Code"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("WBS_CODE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["WBS_CODE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["WBS_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["WBS_CODE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["WBS_CODE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["WBS_CODE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["WBS_CODE"] = oDsExcelData.Tables[0].Rows[iRow]["WBS_CODE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("FORECAST_DURATION"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_DURATION"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["FORECAST_DURATION"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["FORECAST_DURATION"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_DURATION"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["FORECAST_DURATION"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["FORECAST_DURATION"] = oDsExcelData.Tables[0].Rows[iRow]["FORECAST_DURATION"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("FORECAST_QUANTITY"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_QUANTITY"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["FORECAST_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["FORECAST_QUANTITY"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_QUANTITY"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["FORECAST_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["FORECAST_QUANTITY"] = oDsExcelData.Tables[0].Rows[iRow]["FORECAST_QUANTITY"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("FORECAST_COST"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_COST"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["FORECAST_COST"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["FORECAST_COST"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["FORECAST_COST"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["FORECAST_COST"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["FORECAST_COST"] = oDsExcelData.Tables[0].Rows[iRow]["FORECAST_COST"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("ACTUAL_COST"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_COST"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_COST"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["ACTUAL_COST"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_COST"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_COST"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["ACTUAL_COST"] = oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_COST"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("ACTUAL_QUANTITY"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_QUANTITY"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["ACTUAL_QUANTITY"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_QUANTITY"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["ACTUAL_QUANTITY"] = oDsExcelData.Tables[0].Rows[iRow]["ACTUAL_QUANTITY"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("BUDGETED_DURATION"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_DURATION"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_DURATION"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["BUDGETED_DURATION"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_DURATION"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_DURATION"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["BUDGETED_DURATION"] = oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_DURATION"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("PLANNING_MODE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    // A blank cell with "accept all" sends 0, the same as NO. Text
                                    // other than YES or NO leaves PLANNING_MODE unset.
                                    oRuleSetRow["PLANNING_MODE"] = 0;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"].ToString().Trim().ToUpper() == "YES")
                                    oRuleSetRow["PLANNING_MODE"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["PLANNING_MODE"].ToString().Trim().ToUpper() == "NO")
                                    oRuleSetRow["PLANNING_MODE"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("EDIT_ACTUAL"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["EDIT_ACTUAL"] = 0;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"].ToString().Trim().Equals(string.Empty))
                            {
                                // Same rule as planning mode: YES sends 1, NO sends 0, and other
                                // text sends nothing.
                                if (oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"].ToString().Trim().ToUpper() == "YES")
                                    oRuleSetRow["EDIT_ACTUAL"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["EDIT_ACTUAL"].ToString().Trim().ToUpper() == "NO")
                                    oRuleSetRow["EDIT_ACTUAL"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("CONTRIBUTION_TOWARDS_STRING"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["CONTRIBUTION_TOWARDS"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                // ACTUAL sends 2, PLANNED 1 and PLANNED AND ACTUAL 0. A blank cell
                                // with "accept all" sends empty text rather than a number, and
                                // unknown text leaves the field unset.
                                if (oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"].ToString().Trim().ToUpper() == "ACTUAL")
                                    oRuleSetRow["CONTRIBUTION_TOWARDS"] = 2;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"].ToString().Trim().ToUpper() == "PLANNED")
                                    oRuleSetRow["CONTRIBUTION_TOWARDS"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["CONTRIBUTION_TOWARDS_STRING"].ToString().Trim().ToUpper() == "PLANNED AND ACTUAL")
                                    oRuleSetRow["CONTRIBUTION_TOWARDS"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("PROGRESS_VALUE_TYPE_STRING"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["PROGRESS_VALUE_TYPE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                // DATE, PERCENTAGE, QUANTITY and HYBRID send 0 to 3. This sets the
                                // task's own field only. The rule-set type that drives the "(New
                                // Quantity)" handling comes from project data, not from this cell.
                                if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().ToUpper() == "DATE")
                                    oRuleSetRow["PROGRESS_VALUE_TYPE"] = 0;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().ToUpper() == "PERCENTAGE")
                                    oRuleSetRow["PROGRESS_VALUE_TYPE"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().ToUpper() == "QUANTITY")
                                    oRuleSetRow["PROGRESS_VALUE_TYPE"] = 2;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["PROGRESS_VALUE_TYPE_STRING"].ToString().Trim().ToUpper() == "HYBRID")
                                    oRuleSetRow["PROGRESS_VALUE_TYPE"] = 3;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("BETA_DISTRIBUTION_TYPE_STRING"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["BETA_DISTRIBUTION_TYPE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                // CUMULATIVE sends 1 and PERIODIC sends 0. Other text leaves the
                                // field unset.
                                if (oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"].ToString().Trim().ToUpper() == "CUMULATIVE")
                                    oRuleSetRow["BETA_DISTRIBUTION_TYPE"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["BETA_DISTRIBUTION_TYPE_STRING"].ToString().Trim().ToUpper() == "PERIODIC")
                                    oRuleSetRow["BETA_DISTRIBUTION_TYPE"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("BETA_INTERVAL_STRING"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["BETA_INTERVAL"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                // WEEKLY sends 1 and MONTHLY sends 0. Other text leaves the field
                                // unset.
                                if (oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"].ToString().Trim().ToUpper() == "WEEKLY")
                                    oRuleSetRow["BETA_INTERVAL"] = 1;
                                else if (oDsExcelData.Tables[0].Rows[iRow]["BETA_INTERVAL_STRING"].ToString().Trim().ToUpper() == "MONTHLY")
                                    oRuleSetRow["BETA_INTERVAL"] = 0;
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("UOM_STRING"))
                        {
                            // Unit text is matched against UOM_MST, and its UOM_CODE is sent.
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["UOM_STRING"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["UOM_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["UOM"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["UOM_STRING"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["UOM_STRING"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables.Contains("UOM_MST") && oDsMastersClone.Tables["UOM_MST"].Rows.Count > 0)
                                {
                                    rows = oDsMastersClone.Tables["UOM_MST"].Select("UOM ='" + oTools.CompileSQL(oDsExcelData.Tables[0].Rows[iRow]["UOM_STRING"].ToString()) + "'");
                                }
                                // An unknown unit leaves UOM unset, instead of sending -1 as the
                                // ID lookups above do.
                                if (rows != null && rows.Length > 0)
                                {
                                    sPerValue = rows[0]["UOM_CODE"].ToString();
                                    oRuleSetRow["UOM"] = sPerValue;
                                }
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("BUDGETED_QUANTITY"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_QUANTITY"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["BUDGETED_QUANTITY"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_QUANTITY"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["BUDGETED_QUANTITY"] = oDsExcelData.Tables[0].Rows[iRow]["BUDGETED_QUANTITY"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("WEIGHTAGE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["WEIGHTAGE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["WEIGHTAGE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["WEIGHTAGE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["WEIGHTAGE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["WEIGHTAGE"].ToString().Trim().Equals(string.Empty))
                            {
                                // Weightage, alpha, beta, conversion factor and as-built quantity
                                // are copied as raw cell values.
                                oRuleSetRow["WEIGHTAGE"] = oDsExcelData.Tables[0].Rows[iRow]["WEIGHTAGE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("ALPHA_VALUE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["ALPHA_VALUE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["ALPHA_VALUE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["ALPHA_VALUE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["ALPHA_VALUE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["ALPHA_VALUE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["ALPHA_VALUE"] = oDsExcelData.Tables[0].Rows[iRow]["ALPHA_VALUE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("BETA_VALUE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["BETA_VALUE"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["BETA_VALUE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["BETA_VALUE"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["BETA_VALUE"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["BETA_VALUE"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["BETA_VALUE"] = oDsExcelData.Tables[0].Rows[iRow]["BETA_VALUE"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("CONVERSION_FACTOR"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["CONVERSION_FACTOR"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["CONVERSION_FACTOR"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["CONVERSION_FACTOR"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["CONVERSION_FACTOR"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["CONVERSION_FACTOR"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["CONVERSION_FACTOR"] = oDsExcelData.Tables[0].Rows[iRow]["CONVERSION_FACTOR"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("AS_BUILT_QUANTITY"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["AS_BUILT_QUANTITY"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["AS_BUILT_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["AS_BUILT_QUANTITY"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["AS_BUILT_QUANTITY"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["AS_BUILT_QUANTITY"].ToString().Trim().Equals(string.Empty))
                            {
                                oRuleSetRow["AS_BUILT_QUANTITY"] = oDsExcelData.Tables[0].Rows[iRow]["AS_BUILT_QUANTITY"];
                            }
                        }
                        if (oDsExcelData.Tables[0].Columns.Contains("Percentage Completed"))
                        {
                            if (oDsExcelData.Tables[0].Rows[iRow]["Percentage Completed"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["Percentage Completed"].ToString().Trim().Equals(string.Empty))
                            {
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    oRuleSetRow["PERCENT_COMPLETED"] = string.Empty;
                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["Percentage Completed"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["Percentage Completed"].ToString().Trim().Equals(string.Empty))
                            {
                                // Parsed in the current culture. An unparsable percentage sends 0.
                                decimal.TryParse(oDsExcelData.Tables[0].Rows[iRow]["Percentage Completed"].ToString(), out iEarlyPerValue);
                                oRuleSetRow["PERCENT_COMPLETED"] = iEarlyPerValue;

                            }
                        }
                        // The task-details row is added only after all fields are set. The rule,
                        // user and resource rows that follow share its PROCESS_ID.
                        oInputMainDs.Tables["INPUT_TASK_DETAILS"].Rows.Add(oRuleSetRow);
                        // This dataset-wide AcceptChanges also commits anything added for earlier
                        // rows that was not yet committed.
                        oInputMainDs.AcceptChanges();

                        // Both columns must exist. A filled date without a percentage column, or
                        // the reverse, adds no intermediate rule.
                        if ((oDsExcelData.Tables[0].Columns.Contains("Intermin_Date")) && (oDsExcelData.Tables[0].Columns.Contains("Intermin_Percentage")))
                        {
                            // A DBNull cell converts to empty text and is skipped. The test does
                            // not trim, so a cell with only spaces counts as filled.
                            if (oDsExcelData.Tables[0].Rows[iRow]["Intermin_Percentage"].ToString() != "" && oDsExcelData.Tables[0].Rows[iRow]["Intermin_Date"].ToString() != "")
                            {
                                // Looks up the number of manual (type 1) rules this task already
                                // has. The new intermediate rule's SL_NO comes after them.
                                // Example: CNT 2 gives SL_NO 3 and the description "Intermediate
                                // Percentage 3". With no match, SL_NO is 1.
                                if (dsTaskRuleProgressVal != null && dsTaskRuleProgressVal.Tables.Count > 0 && dsTaskRuleProgressVal.Tables[0].Select("TASK_ID = " + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"]).Length > 0 && dsTaskRuleProgressVal.Tables[0].Rows.Count > 0)
                                    oTaskRow = dsTaskRuleProgressVal.Tables[0].Select("TASK_ID = " + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"])[0];

                                // The intermediate rule goes into INPUT_RULE_CREATE whether or not
                                // a rule set is named in the same row.
                                oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                // RULE_ID 0 is used for this rule, while the rule-set rows further
                                // on copy RULE_ID from project data.
                                oRuleCreateRows["RULE_ID"] = 0;
                                if (oTaskRow != null && oTaskRow["CNT"].ToString() != null)
                                {
                                    // The counts are loaded once per import, so two spreadsheet
                                    // rows for the same task get the same SL_NO and description.
                                    // Example: CNT 4 for both rows gives SL_NO 5 twice.
                                    iSlno = Convert.ToInt32(oTaskRow["CNT"].ToString()) + 1;
                                    oRuleCreateRows["SL_NO"] = iSlno;
                                }
                                else
                                {
                                    iSlno = 1;
                                    oRuleCreateRows["SL_NO"] = iSlno;
                                }
                                // Type 1 matches the rules counted by the query, so a later import
                                // counts this rule too and the numbering continues.
                                oRuleCreateRows["RULE_TYPE"] = 1;
                                oRuleCreateRows["RULE_DESCRIPTION"] = "Intermediate Percentage " + iSlno.ToString();
                                if (oDsExcelData.Tables[0].Rows[iRow]["Intermin_Percentage"] != DBNull.Value)
                                {
                                    // The percentage is sent as the raw cell value, without
                                    // parsing.
                                    oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow]["Intermin_Percentage"];
                                }
                                if (oDsExcelData.Tables[0].Rows[iRow]["Intermin_Date"] != DBNull.Value)
                                {
                                    // Convert.ToDateTime parses in the current culture. Text that
                                    // is not a date throws, and the catch fails the whole import
                                    // with -1.
                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow]["Intermin_Date"].ToString();
                                    // The spreadsheet date has no time part. The current time of
                                    // day is added, so that several intermediate entries on the
                                    // same day still have distinct, ordered finish times.
                                    DateTime oDate_4 = Convert.ToDateTime(sFieldName);
                                    // Example: a cell holding a date at midnight, imported at
                                    // 14:05:30, becomes that date at 14:05:30.
                                    TimeSpan currentTime = DateTime.Now.TimeOfDay;
                                    DateTime finalDate = oDate_4 + currentTime;
                                    // The combined value is turned back into current-culture text
                                    // because ForceFormat takes a string.
                                    sFieldName = Convert.ToString(finalDate);
                                    // If ForceFormat returns false, ACT_FINISH_DATE stays unset,
                                    // but the rule is still added with its percentage.
                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                    {
                                        // The en-US culture fixes English month abbreviations
                                        // whatever the machine culture is. The pattern keeps hours
                                        // and minutes only, so the seconds of the added time are
                                        // dropped.
                                        oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                                oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                            }
                        }
                        // if dsTaskRuleSet's RuleSet Name populated consider it as ADD or UPDATE else delete the RuleSet from Nucleus
                        if (oDsExcelData.Tables[0].Columns.Contains("RuleSet Name"))
                        {
                            rows = null;
                            // Only a filled cell names a target set. A blank cell leaves
                            // sRuleSetName empty, which can lead only to removal further down.
                            if (oDsExcelData.Tables[0].Rows[iRow]["RuleSet Name"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["RuleSet Name"].ToString().Trim().Equals(string.Empty))
                            {
                                // The name is used untrimmed in the filters below, so it must
                                // match RULE_SET_NAME exactly, spaces included.
                                sRuleSetName = oDsExcelData.Tables[0].Rows[iRow]["RuleSet Name"].ToString();
                                // The PROGRESS_VALUE_TYPE of the chosen rule set decides how
                                // "(Actual)" is handled later. A value of 3 means a filled "(New
                                // Quantity)" cell becomes a child rule instead of setting the
                                // actual date directly.
                                if (dsProjectDetails != null && dsProjectDetails.Tables.Count > 3 && dsProjectDetails.Tables[3].Rows.Count > 0)
                                {
                                    // The chosen name must exist in Tables[3], or indexing [0]
                                    // throws and the catch fails the import. A PROGRESS_VALUE_TYPE
                                    // that does not parse sets iPrjRuleSet to 0.
                                    int.TryParse(dsProjectDetails.Tables[3].Select("RULE_SET_NAME='" + sRuleSetName + "'")[0]["PROGRESS_VALUE_TYPE"].ToString(), out iPrjRuleSet);
                                }
                            }
                            // When the task has no rows in dsRuleSet, sRuleSet stays empty and the
                            // task is treated as having no set.
                            if (dsRuleSet != null && dsRuleSet.Tables.Count > 0 && dsRuleSet.Tables[0].Rows.Count > 0)
                            {
                                // Only the first rule row found for the task is used to find its
                                // current rule-set name. The query sorts by RULE_SET_ID and SL_NO.
                                rows1 = dsRuleSet.Tables[0].Select("TASK_ID = '" + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString() + "'");
                                if (rows1 != null && rows1.Length > 0)
                                {
                                    if (dsProjectDetails != null && dsProjectDetails.Tables.Count > 3 && dsProjectDetails.Tables[3].Rows.Count > 0)
                                    {
                                        // The task's current set name must also appear in
                                        // Tables[3], or the [0] index throws. sRuleSet takes the
                                        // name as stored there.
                                        sRuleSet = dsProjectDetails.Tables[3].Select("RULE_SET_NAME='" + rows1[0]["RULE_SET_NAME"].ToString() + "'")[0]["RULE_SET_NAME"].ToString();
                                    }
                                }
                            }
                            // With a named set, the name comparison below picks update, create or
                            // replace.
                            if (sRuleSetName != string.Empty)
                            {
                                // Same set as before: the existing rules are updated in place.
                                // Only update rows, plus any child quantity rules, are sent, and
                                // nothing is removed.
                                if (sRuleSetName == sRuleSet)
                                {
                                    // One INPUT_RULE_UPDATE row is added for each rule of the set.
                                    // Spreadsheet columns are found by name as
                                    // "<set>-<rule>(<kind>)". Example: "Design-Review(Planned)".
                                    rows1 = dsProjectDetails.Tables[0].Select("RULE_SET_NAME='" + sRuleSetName + "'");

                                    // If the project defines no rules for the set, no update rows
                                    // are added, though the task-details row is still sent.
                                    if (rows1 != null && rows1.Length > 0)
                                    {   //update rules if any rules exists for this taskid


                                        // One pass per project rule of the set, in the order
                                        // Tables[0] returns them.
                                        for (int jRow = 0; jRow < rows1.Length; jRow++)
                                        {
                                            oRuleUpdateRow = oInputMainDs.Tables["INPUT_RULE_UPDATE"].NewRow();
                                            oRuleUpdateRow["PROCESS_ID"] = iRow + 1;
                                            // RULE_ID and SL_NO come from the project rule, not
                                            // from the task's own rule rows in dsRuleSet.
                                            oRuleUpdateRow["RULE_ID"] = rows1[jRow]["RULE_ID"];
                                            oRuleUpdateRow["SL_NO"] = rows1[jRow]["SL_NO"];
                                            // RULE_TYPE 0 is used for rules that come from a rule
                                            // set, while intermediate and child rules use 1.
                                            oRuleUpdateRow["RULE_TYPE"] = 0;
                                            oRuleUpdateRow["RULE_DESCRIPTION"] = rows1[jRow]["RULE_DESCRIPTION"];
                                            sRuleFieldName = sRuleSetName + "-" + rows1[jRow]["RULE_DESCRIPTION"];
                                            // Only one of Percentage, Weightage or Estimated
                                            // Quantity is read, in that order of precedence. All
                                            // three are written into COMPLETION_PERCENTAGE.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Percentage)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    // Percentage, weightage and estimated quantity
                                                    // follow the usual blank rule: cleared with "accept
                                                    // all", otherwise left unchanged.
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["COMPLETION_PERCENTAGE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    // The cell text is sent without parsing, so any
                                                    // number format check is left to the receiver.
                                                    oRuleUpdateRow["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString();
                                                }
                                            }
                                            else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Weightage)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["COMPLETION_PERCENTAGE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleUpdateRow["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString();
                                                }
                                            }
                                            else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Estimated Quantity)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["COMPLETION_PERCENTAGE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleUpdateRow["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString();
                                                }
                                            }
                                            // Rule dates are parsed with oFormatter.ForceFormat
                                            // and written back as text in one fixed en-US pattern.
                                            // The task-level dates above skip this step.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Planned)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["PLAN_FINISH_DATE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                    // A value that ForceFormat rejects leaves
                                                    // PLAN_FINISH_DATE unset, and nothing here records
                                                    // an error for that cell.
                                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                    {
                                                        oRuleUpdateRow["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                    }
                                                }
                                            }
                                            // The forecast date goes through the same
                                            // parse-and-format steps into FORECAST_FINISH_DATE.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Forecasted)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["FORECAST_FINISH_DATE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                    {
                                                        oRuleUpdateRow["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                                    }
                                                }
                                            }
                                            // Three cases follow: type 3 with a "(New Quantity)"
                                            // column, type 3 without one, and every other type.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Actual)"))
                                            {
                                                // Type-3 sets: when "(New Quantity)" is filled,
                                                // ACT_FINISH_DATE is not set on the parent rule. The
                                                // actual date then goes only onto the child rule
                                                // created below.
                                                if (iPrjRuleSet == 3)
                                                {

                                                    if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                                    {
                                                        // A blank quantity means no child rule is created,
                                                        // so the actual date is applied to this rule itself.
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                            {
                                                                // The usual "accept all" clearing applies only in
                                                                // this blank-quantity case. With a filled quantity,
                                                                // the parent's ACT_FINISH_DATE is neither set nor
                                                                // cleared.
                                                                if (chkAcceptalldatefromExcel.Checked)
                                                                    oRuleUpdateRow["ACT_FINISH_DATE"] = string.Empty;
                                                            }
                                                            else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                            {
                                                                sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                                if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                                {
                                                                    oRuleUpdateRow["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Type 3 without a "(New Quantity)" column behaves
                                                        // like any other type.
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            if (chkAcceptalldatefromExcel.Checked)
                                                                oRuleUpdateRow["ACT_FINISH_DATE"] = string.Empty;
                                                        }
                                                        else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleUpdateRow["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    // For other types the actual date always goes on the
                                                    // rule itself, even when a quantity column exists; a
                                                    // filled quantity still creates a child rule below.
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        if (chkAcceptalldatefromExcel.Checked)
                                                            oRuleUpdateRow["ACT_FINISH_DATE"] = string.Empty;
                                                    }
                                                    else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleUpdateRow["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                            }
                                            // Late and early finish dates follow the same parse
                                            // and blank rules as the planned date.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Late)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["LATE_FINISH_DATE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                    {
                                                        oRuleUpdateRow["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                    }
                                                }
                                            }

                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Early)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    if (chkAcceptalldatefromExcel.Checked)
                                                        oRuleUpdateRow["EARLY_FINISH_DATE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                    {
                                                        oRuleUpdateRow["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                    }
                                                }
                                            }
                                            // With "accept all" checked, the customer planned
                                            // value is cleared even though it comes from project
                                            // data and not from the spreadsheet.
                                            if (rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"] != DBNull.Value && !rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString().Trim().Equals(string.Empty))
                                            {
                                                // Without "accept all", the project value is sent
                                                // back as text, and nothing from the spreadsheet
                                                // changes it.
                                                if (chkAcceptalldatefromExcel.Checked)
                                                    oRuleUpdateRow["CUST_PLANNED_VALUE"] = string.Empty;
                                                else
                                                    oRuleUpdateRow["CUST_PLANNED_VALUE"] = rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString();
                                            }

                                            // Unlike the other fields, a blank Schedule Code
                                            // always clears the value, whether or not "accept all"
                                            // is checked.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Schedule Code)"))
                                            {
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Schedule Code)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Schedule Code)"].ToString().Trim().Equals(string.Empty))
                                                {

                                                    oRuleUpdateRow["SCHEDULE_CODE"] = string.Empty;
                                                }
                                                else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Schedule Code)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Schedule Code)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    // The schedule code is sent as the cell text,
                                                    // without trimming.
                                                    oRuleUpdateRow["SCHEDULE_CODE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Schedule Code)"].ToString();
                                                }
                                            }
                                            // The update row is added once all its fields are set.
                                            // Any child rule for the same rule goes into
                                            // INPUT_RULE_CREATE after it.
                                            oInputMainDs.Tables["INPUT_RULE_UPDATE"].Rows.Add(oRuleUpdateRow);
                                            // A filled "(New Quantity)" adds a child rule
                                            // (RULE_TYPE 1, SL_NO 1) under the rule just
                                            // processed. It carries the quantity as EARNED_VALUE,
                                            // together with that row's dates. This child rule is
                                            // added after its parent row.
                                            if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                            {
                                                // Only a filled quantity creates the child. A blank
                                                // one adds nothing and clears nothing.
                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                                    oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                                    // PARENT_RULE_ID ties the child to the project rule
                                                    // just updated.
                                                    oRuleCreateRows["PARENT_RULE_ID"] = rows1[jRow]["RULE_ID"];
                                                    oRuleCreateRows["RULE_TYPE"] = 1;
                                                    // Every child gets SL_NO 1, so children under
                                                    // different rules share that number and are told
                                                    // apart by PARENT_RULE_ID.
                                                    oRuleCreateRows["SL_NO"] = 1;



                                                    // These cells are read without a Columns.Contains
                                                    // check. The block therefore expects the
                                                    // "(Planned)", "(Forecasted)" and "(Actual)" columns
                                                    // to be present whenever "(New Quantity)" is.
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }

                                                    }

                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }

                                                    // The quantity text is sent as EARNED_VALUE without
                                                    // trimming or parsing.
                                                    oRuleCreateRows["EARNED_VALUE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString();

                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    // Late and early dates are copied to the child only
                                                    // when their columns exist.
                                                    if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Late)"))
                                                    {
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }

                                                    if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Early)"))
                                                    {
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                    // The child goes into INPUT_RULE_CREATE, a different
                                                    // table from its parent's update row. The two are
                                                    // linked only by PROCESS_ID and PARENT_RULE_ID.
                                                    oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (sRuleSet != sRuleSetName)
                                {
                                    // An empty sRuleSet together with a named set means the task
                                    // has no set yet.
                                    if (sRuleSet == string.Empty)
                                    {
                                        // The task has no rule set yet, so the whole set is
                                        // created. Spreadsheet cells take priority; where a cell
                                        // is missing, the value defined on the project rule falls
                                        // back in.
                                        rows1 = dsProjectDetails.Tables[0].Select("RULE_SET_NAME='" + sRuleSetName + "'");

                                        // The create path differs from the update path in two
                                        // ways: blank cells never clear a value, since the rules
                                        // are new, and project defaults fill fields that the
                                        // spreadsheet leaves empty.
                                        if (rows1 != null && rows1.Length > 0)
                                        {   //insert rules if there is no rules exists for this taskid
                                            for (int jRow = 0; jRow < rows1.Length; jRow++)
                                            {
                                                oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                                oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                                // RULE_ID, SL_NO and the description come from the
                                                // project rule, so the new task rules mirror the
                                                // set's definition.
                                                oRuleCreateRows["RULE_ID"] = rows1[jRow]["RULE_ID"];
                                                oRuleCreateRows["SL_NO"] = rows1[jRow]["SL_NO"];
                                                oRuleCreateRows["RULE_TYPE"] = 0;
                                                oRuleCreateRows["RULE_DESCRIPTION"] = rows1[jRow]["RULE_DESCRIPTION"];
                                                sRuleFieldName = sRuleSetName + "-" + rows1[jRow]["RULE_DESCRIPTION"];
                                                // Precedence is Percentage, then Weightage, then
                                                // Estimated Quantity, then the project default.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Percentage)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString();
                                                    }
                                                }
                                                else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Weightage)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString();
                                                    }
                                                }
                                                else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Estimated Quantity)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString();
                                                    }
                                                }
                                                else if (rows1[jRow]["COMPLETION_PERCENTAGE"] != DBNull.Value && !rows1[jRow]["COMPLETION_PERCENTAGE"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    // The project's percentage is used only when none of
                                                    // the three columns exists. If a column exists but
                                                    // its cell is blank, no percentage is sent.
                                                    oRuleCreateRows["COMPLETION_PERCENTAGE"] = rows1[jRow]["COMPLETION_PERCENTAGE"];
                                                }
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Planned)"))
                                                {
                                                    // A filled planned cell wins. A blank one falls back
                                                    // to the project rule's PLAN_FINISH_DATE, which is
                                                    // also passed through ForceFormat.
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else if (rows1[jRow]["PLAN_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["PLAN_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Without a planned column, the project date is
                                                    // always used.
                                                    if (rows1[jRow]["PLAN_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["PLAN_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }

                                                // Forecast dates use the same cell-then-project
                                                // fallback as planned dates.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Forecasted)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else if (rows1[jRow]["FORECAST_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["FORECAST_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["FORECAST_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (rows1[jRow]["FORECAST_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["FORECAST_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["FORECAST_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // Actual dates have no project fallback. Only a
                                                // filled "(Actual)" cell sets ACT_FINISH_DATE.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Actual)"))
                                                {
                                                    if (iPrjRuleSet == 3)
                                                    {
                                                        if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                                        {
                                                            // Without braces this "if" only guards the nested
                                                            // "if" that follows. The actual date is set only
                                                            // when "(New Quantity)" is blank and "(Actual)" is
                                                            // filled.
                                                            if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                            {
                                                                sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                                if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                                {
                                                                    oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                                }
                                                            }
                                                        }
                                                        else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            // Type 3 without a quantity column: a filled actual
                                                            // cell sets the date on the new rule.
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                    else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        // For other types, a filled actual date always goes
                                                        // on the new rule.
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // In this path, early and late dates come only from
                                                // the spreadsheet, with no project fallback. The
                                                // replace path below does fall back for both.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Early)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }

                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Late)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // The customer planned value always comes from the
                                                // project rule here. Unlike the update path, "accept
                                                // all" does not clear it.
                                                if (rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"] != DBNull.Value && !rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleCreateRows["CUST_PLANNED_VALUE"] = rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString();
                                                }
                                                // The parent is added before its child, so the child
                                                // row follows it within INPUT_RULE_CREATE.
                                                oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                                        oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                                        oRuleCreateRows["PARENT_RULE_ID"] = rows1[jRow]["RULE_ID"];
                                                        oRuleCreateRows["RULE_TYPE"] = 1;
                                                        oRuleCreateRows["SL_NO"] = 1;

                                                        // As in the update path, the child reads "(Planned)"
                                                        // and "(Forecasted)" without a Contains check.
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }

                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        // Here "(Late)" and "(Early)" are also read without
                                                        // a Contains check, so this path expects those
                                                        // columns as well whenever a quantity is filled. A
                                                        // missing column throws and fails the import.
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        // EARNED_VALUE carries the quantity text. The
                                                        // child's actual date comes from the same "(Actual)"
                                                        // cell that is withheld from a type-3 parent.
                                                        oRuleCreateRows["EARNED_VALUE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString();
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (sRuleSet != string.Empty && sRuleSetName != string.Empty)
                                    {
                                        // The task's current set is removed before the new set's
                                        // rules are added. Both go in the same request, linked by
                                        // PROCESS_ID.
                                        rows1 = null;
                                        // The current set's RULE_SET_ID comes from the first
                                        // project rule row with that name. If the project has no
                                        // rules under it, no removal row is added, but the new set
                                        // is still created.
                                        rows1 = dsProjectDetails.Tables[0].Select("RULE_SET_NAME='" + sRuleSet + "'");
                                        if (rows1 != null && rows1.Length > 0)
                                        {
                                            // Only one removal row is built per spreadsheet row,
                                            // however many rules the old set had.
                                            oRuleSetRow = oInputMainDs.Tables["INPUT_RULE_SET_REMOVE"].NewRow();
                                            oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                            oRuleSetRow["RULE_SET_ID"] = rows1[0]["RULE_SET_ID"];
                                            oInputMainDs.Tables["INPUT_RULE_SET_REMOVE"].Rows.Add(oRuleSetRow);
                                        }
                                        // The new set's rules are then built as in the create
                                        // path, with an added project fallback for early and late
                                        // dates.
                                        rows1 = dsProjectDetails.Tables[0].Select("RULE_SET_NAME='" + sRuleSetName + "'");
                                        if (rows1 != null && rows1.Length > 0)
                                        {   //insert rules if there is no rules exists for this taskid


                                            for (int jRow = 0; jRow < rows1.Length; jRow++)
                                            {
                                                oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                                oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                                oRuleCreateRows["RULE_ID"] = rows1[jRow]["RULE_ID"];
                                                oRuleCreateRows["SL_NO"] = rows1[jRow]["SL_NO"];
                                                oRuleCreateRows["RULE_TYPE"] = 0;
                                                oRuleCreateRows["RULE_DESCRIPTION"] = rows1[jRow]["RULE_DESCRIPTION"];
                                                sRuleFieldName = sRuleSetName + "-" + rows1[jRow]["RULE_DESCRIPTION"];
                                                // Same precedence as the create path: a filled
                                                // percentage, weightage or estimated quantity, or
                                                // the project value when none of those columns
                                                // exists.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Percentage)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Percentage)"].ToString();
                                                    }
                                                }
                                                else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Weightage)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Weightage)"].ToString();
                                                    }
                                                }
                                                else if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Estimated Quantity)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows["COMPLETION_PERCENTAGE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Estimated Quantity)"].ToString();
                                                    }
                                                }
                                                else if (rows1[jRow]["COMPLETION_PERCENTAGE"] != DBNull.Value && !rows1[jRow]["COMPLETION_PERCENTAGE"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleCreateRows["COMPLETION_PERCENTAGE"] = rows1[jRow]["COMPLETION_PERCENTAGE"];
                                                }

                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Planned)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A blank planned cell falls back to the project
                                                        // date.
                                                        if (rows1[jRow]["PLAN_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = rows1[jRow]["PLAN_FINISH_DATE"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    if (rows1[jRow]["PLAN_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["PLAN_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }

                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Forecasted)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (rows1[jRow]["FORECAST_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["FORECAST_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = rows1[jRow]["FORECAST_FINISH_DATE"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (rows1[jRow]["FORECAST_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["FORECAST_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["FORECAST_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // Actual-date handling, including the type-3 case,
                                                // matches the create path.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Actual)"))
                                                {
                                                    if (iPrjRuleSet == 3)
                                                    {
                                                        if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                                        {
                                                            // The braceless test guards only the next if. The
                                                            // date is set only when the quantity is blank and
                                                            // the actual cell is filled.
                                                            if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                                if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                                {
                                                                    sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                                    if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                                    {
                                                                        oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                                    }
                                                                }
                                                        }
                                                        else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                    else if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // Early finish: a filled cell wins, otherwise the
                                                // project rule's EARLY_FINISH_DATE is used, whether
                                                // or not the column exists.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Early)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (rows1[jRow]["EARLY_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["EARLY_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = rows1[jRow]["EARLY_FINISH_DATE"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (rows1[jRow]["EARLY_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["EARLY_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["EARLY_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }

                                                // Late finish uses the same cell-then-project
                                                // fallback.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(Late)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (rows1[jRow]["LATE_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["LATE_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = rows1[jRow]["LATE_FINISH_DATE"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (rows1[jRow]["LATE_FINISH_DATE"] != DBNull.Value && !rows1[jRow]["LATE_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        sFieldName = rows1[jRow]["LATE_FINISH_DATE"].ToString();
                                                        if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                        {
                                                            oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                        }
                                                    }
                                                }
                                                // The customer planned value is copied from the
                                                // project rule, as in the create path.
                                                if (rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"] != DBNull.Value && !rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString().Trim().Equals(string.Empty))
                                                {
                                                    oRuleCreateRows["CUST_PLANNED_VALUE"] = rows1[jRow]["COMPLETION_CUST_PERCENTAGE_RULE"].ToString();
                                                }
                                                oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                                                // A filled quantity adds a child rule as in the
                                                // create path, reading "(Planned)", "(Forecasted)",
                                                // "(Late)" and "(Early)" without Contains checks.
                                                if (oDsExcelData.Tables[0].Columns.Contains(sRuleFieldName + "(New Quantity)"))
                                                {
                                                    if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString().Trim().Equals(string.Empty))
                                                    {
                                                        oRuleCreateRows = oInputMainDs.Tables["INPUT_RULE_CREATE"].NewRow();
                                                        oRuleCreateRows["PROCESS_ID"] = iRow + 1;
                                                        oRuleCreateRows["PARENT_RULE_ID"] = rows1[jRow]["RULE_ID"];
                                                        oRuleCreateRows["RULE_TYPE"] = 1;
                                                        oRuleCreateRows["SL_NO"] = 1;

                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Planned)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["PLAN_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }

                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Forecasted)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["FORECAST_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Late)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["LATE_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Early)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["EARLY_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        // The quantity text becomes EARNED_VALUE on the
                                                        // child.
                                                        oRuleCreateRows["EARNED_VALUE"] = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(New Quantity)"].ToString();
                                                        if (oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString().Trim().Equals(string.Empty))
                                                        {
                                                            sFieldName = oDsExcelData.Tables[0].Rows[iRow][sRuleFieldName + "(Actual)"].ToString();
                                                            if (oFormatter.ForceFormat(sFieldName, ref dNewValue, ref sErr))
                                                            {
                                                                oRuleCreateRows["ACT_FINISH_DATE"] = dNewValue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                            }
                                                        }
                                                        oInputMainDs.Tables["INPUT_RULE_CREATE"].Rows.Add(oRuleCreateRows);
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                            else if (sRuleSet != string.Empty && sRuleSetName == string.Empty && chkAcceptalldatefromExcel.Checked)
                            {
                                // Blank name, existing set and "accept all": the set is removed
                                // and no rules are created. Without "accept all", a blank cell
                                // keeps the current set.
                                rows1 = dsProjectDetails.Tables[0].Select("RULE_SET_NAME='" + sRuleSet + "'");
                                if (rows1 != null && rows1.Length > 0)
                                {
                                    // RULE_SET_ID is taken from the first project rule of the
                                    // current set.
                                    oRuleSetRow = oInputMainDs.Tables["INPUT_RULE_SET_REMOVE"].NewRow();
                                    oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                    oRuleSetRow["RULE_SET_ID"] = rows1[0]["RULE_SET_ID"];
                                    oInputMainDs.Tables["INPUT_RULE_SET_REMOVE"].Rows.Add(oRuleSetRow);
                                }

                            }

                        }
                        // Syncs privileged users so that they match the comma-separated list.
                        // Names in the list but not on the task are created. Names on the task but
                        // not in the list are removed. Names are compared after Trim and ToUpper.
                        // Example: the list "a, B" against the existing names "B, C" creates A and
                        // removes C.
                        if (oDsExcelData.Tables[0].Columns.Contains("PRIVILEGED TASK RESOURCES"))// for activity user update
                        {
                            // rows1 is cleared so the removal lookup starts without a previous
                            // match.
                            rows1 = null;
                            //***to remove privileged user's
                            if (oDsExcelData.Tables[0].Rows[iRow]["PRIVILEGED TASK RESOURCES"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["PRIVILEGED TASK RESOURCES"].ToString().Trim().Equals(string.Empty))
                            {
                                // With "accept all", a blank list removes every existing
                                // privileged user of the task. Without it, a blank cell changes
                                // nothing.
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    if (dsTaskUsers != null && dsTaskUsers.Tables.Count > 0 && dsTaskUsers.Tables[0].Rows.Count > 0)
                                    {
                                        // Only this task's users are selected from the rows loaded
                                        // for all staged tasks.
                                        rows1 = dsTaskUsers.Tables[0].Select("TASK_ID = '" + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString() + "'");
                                        if (rows1 != null && rows1.Length > 0)
                                        {
                                            for (int jRow = 0; jRow < rows1.Length; jRow++)
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                // Names are trimmed before being sent for removal.
                                                oTaskAccessAddRow["LOGIN_NAME"] = rows1[jRow]["LOGIN_NAME"].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }
                                }

                            }
                            //***to add privileged user's
                            else if (oDsExcelData.Tables[0].Rows[iRow]["PRIVILEGED TASK RESOURCES"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["PRIVILEGED TASK RESOURCES"].ToString().Trim().Equals(string.Empty))
                            {
                                // RemoveEmptyEntries drops empty pieces such as the middle of
                                // "a,,b". Pieces made only of spaces are kept and trimmed later.
                                oPrivTaskUserValues = oDsExcelData.Tables[0].Rows[iRow]["PRIVILEGED TASK RESOURCES"].ToString().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                                rows1 = dsTaskUsers.Tables[0].Select("TASK_ID = '" + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString() + "'");
                                // CopyToDataTable runs only when rows exist, since it throws on an
                                // empty sequence. With no rows, dtAccessUsers stays the empty
                                // table made at the start of the row.
                                if (rows1 != null && rows1.Length > 0)
                                    dtAccessUsers = rows1.CopyToDataTable();
                                // A task with existing users goes through compare-and-sync. A task
                                // with none takes the create-all branch.
                                if (dtAccessUsers != null && dtAccessUsers.Rows.Count > 0)
                                {
                                    if (oPrivTaskUserValues.Length > 0)
                                    {
                                        for (int jRow = 0; jRow < oPrivTaskUserValues.Length; jRow++)
                                        {
                                            rows = null;
                                            // Entries are upper-cased in place so that the later
                                            // Contains check compares both sides in upper case.
                                            oPrivTaskUserValues[jRow] = oPrivTaskUserValues[jRow].ToString().Trim().ToUpper();
                                            // Each listed name is looked up among the task's
                                            // current users, and a name with no match is created.
                                            rows = dtAccessUsers.Select("LOGIN_NAME='" + oPrivTaskUserValues[jRow].ToString().Trim() + "'");
                                            if (rows != null && rows.Length == 0)
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                // The created name is the trimmed, upper-cased form
                                                // of the list entry.
                                                oTaskAccessAddRow["LOGIN_NAME"] = oPrivTaskUserValues[jRow].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }
                                    // Second pass: each current user missing from the upper-cased
                                    // list is removed, using the name as stored, trimmed.
                                    for (int jRow = 0; jRow < dtAccessUsers.Rows.Count; jRow++)
                                    {
                                        if (oPrivTaskUserValues.Length > 0)
                                        {
                                            if (!oPrivTaskUserValues.Contains(dtAccessUsers.Rows[jRow]["LOGIN_NAME"].ToString().Trim().ToUpper()))
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                oTaskAccessAddRow["LOGIN_NAME"] = dtAccessUsers.Rows[jRow]["LOGIN_NAME"].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_REMOVE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The task has no existing users, so every listed name is
                                    // created.
                                    if (oPrivTaskUserValues.Length > 0)
                                    {
                                        // Names are trimmed but not upper-cased in this branch,
                                        // since there is nothing to compare them with.
                                        for (int jRow = 0; jRow < oPrivTaskUserValues.Length; jRow++)
                                        {
                                            oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].NewRow();
                                            oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                            oTaskAccessAddRow["LOGIN_NAME"] = oPrivTaskUserValues[jRow].ToString().Trim();
                                            oInputMainDs.Tables["INPUT_TASK_ACCESS_RESOURCES_CREATE"].Rows.Add(oTaskAccessAddRow);
                                        }
                                    }
                                }
                            }
                        }
                        // Same add/remove logic as privileged users, applied to resource
                        // assignments.
                        if (oDsExcelData.Tables[0].Columns.Contains("RESOURCE NAMES")) // for resource assignments
                        {
                            rows = null;
                            if (oDsExcelData.Tables[0].Rows[iRow]["RESOURCE NAMES"] == DBNull.Value || oDsExcelData.Tables[0].Rows[iRow]["RESOURCE NAMES"].ToString().Trim().Equals(string.Empty))
                            {
                                // With "accept all", a blank RESOURCE NAMES cell removes every
                                // resource of the task.
                                if (chkAcceptalldatefromExcel.Checked)
                                {
                                    if (dsTaskResources != null && dsTaskResources.Tables.Count > 0 && dsTaskResources.Tables[0].Rows.Count > 0)
                                    {
                                        rows = dsTaskResources.Tables[0].Select("TASK_ID = '" + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString() + "'");
                                        if (rows != null && rows.Length > 0)
                                        {
                                            for (int jRow = 0; jRow < rows.Length; jRow++)
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_RESOURCES_REMOVE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                oTaskAccessAddRow["LOGIN_NAME"] = rows[jRow]["LOGIN_NAME"].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_RESOURCES_REMOVE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }

                                }
                            }
                            else if (oDsExcelData.Tables[0].Rows[iRow]["RESOURCE NAMES"] != DBNull.Value && !oDsExcelData.Tables[0].Rows[iRow]["RESOURCE NAMES"].ToString().Trim().Equals(string.Empty))
                            {
                                // Reuses oPrivTaskUserValues for resource names, replacing
                                // whatever the user list left there.
                                oPrivTaskUserValues = oDsExcelData.Tables[0].Rows[iRow]["RESOURCE NAMES"].ToString().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                                rows = dsTaskResources.Tables[0].Select("TASK_ID = '" + oDsExcelData.Tables[0].Rows[iRow]["TASK_ID"].ToString() + "'");
                                // Same guard as for users: CopyToDataTable runs only with at least
                                // one row.
                                if (rows != null && rows.Length > 0)
                                    dtResources = rows.CopyToDataTable();
                                if (dtResources != null && dtResources.Rows.Count > 0)
                                {
                                    if (oPrivTaskUserValues.Length > 0)
                                    {
                                        for (int jRow = 0; jRow < oPrivTaskUserValues.Length; jRow++)
                                        {
                                            rows1 = null;
                                            // Upper-cased in place so that the removal pass can
                                            // compare with Contains.
                                            oPrivTaskUserValues[jRow] = oPrivTaskUserValues[jRow].ToString().Trim().ToUpper();
                                            rows1 = dtResources.Select("LOGIN_NAME='" + oPrivTaskUserValues[jRow].ToString().Trim() + "'");
                                            // A listed resource not yet on the task is created,
                                            // upper-cased and trimmed.
                                            if (rows1 != null && rows1.Length == 0)
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                oTaskAccessAddRow["LOGIN_NAME"] = oPrivTaskUserValues[jRow].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }
                                    for (int jRow = 0; jRow < dtResources.Rows.Count; jRow++)
                                    {
                                        if (oPrivTaskUserValues.Length > 0)
                                        {
                                            // A current resource missing from the list is removed.
                                            // Example: the list "X" against current resources "X,
                                            // Y" removes Y only.
                                            if (!oPrivTaskUserValues.Contains(dtResources.Rows[jRow]["LOGIN_NAME"].ToString().Trim().ToUpper()))
                                            {
                                                oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_RESOURCES_REMOVE"].NewRow();
                                                oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                                oTaskAccessAddRow["LOGIN_NAME"] = dtResources.Rows[jRow]["LOGIN_NAME"].ToString().Trim();
                                                oInputMainDs.Tables["INPUT_TASK_RESOURCES_REMOVE"].Rows.Add(oTaskAccessAddRow);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (oPrivTaskUserValues.Length > 0)
                                    {
                                        for (int jRow = 0; jRow < oPrivTaskUserValues.Length; jRow++)
                                        {
                                            oTaskAccessAddRow = oInputMainDs.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                            oTaskAccessAddRow["PROCESS_ID"] = iRow + 1;
                                            // This path does not trim the names before creating
                                            // them, unlike the path above.
                                            oTaskAccessAddRow["LOGIN_NAME"] = oPrivTaskUserValues[jRow].ToString();
                                            oInputMainDs.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(oTaskAccessAddRow);
                                        }
                                    }
                                }
                            }
                        }

                        // populate TASK_CUSTOM_PROPERTY if available in oDsExcelData and database
                        if (oDsTaskCustom != null && oDsTaskCustom.Tables.Count > 0 && oDsTaskCustom.Tables[0].Rows.Count > 0)
                        {
                            // Custom properties are handled only when property definitions are
                            // loaded in oDsTaskCustom and the spreadsheet has a Genealogy
                            // Identifier column.
                            if (oDsExcelData.Tables[0].Columns.Contains("Genealogy Identifier"))
                            {
                                // A row without a Genealogy Identifier skips its custom
                                // properties. The "continue" also skips the AcceptChanges at the
                                // end of this loop body.
                                if (oDsExcelData.Tables[0].Rows[iRow]["Genealogy Identifier"].ToString().Length <= 0) continue;
                                rows = null;
                                iGenoKey = -1;
                                // A non-numeric identifier parses to 0 and is looked up as 0.
                                int.TryParse(oDsExcelData.Tables[0].Rows[iRow]["Genealogy Identifier"].ToString(), out iGenoKey);
                                // Property definitions are selected by the genealogy key. Each
                                // definition describes one spreadsheet column.
                                rows = oDsTaskCustom.Tables[0].Select("OBJ_TYPE_ID='" + iGenoKey + "'");
                                if (rows != null && rows.Length > 0)
                                {
                                    // One pass per property definition, with all per-property
                                    // values reset first.
                                    for (int iCol = 0; iCol < rows.Length; iCol++)
                                    {
                                        sFieldFormat = string.Empty;
                                        sFieldName = string.Empty;
                                        iOrdTagId = -1;
                                        iCategoryId = -1;
                                        rows1 = null;
                                        bIsDb = false;
                                        // FIELD_NAME is the name sent as CHAR_FIELD. CHAR_NAME is
                                        // the spreadsheet column that supplies the value.
                                        sFieldName = rows[iCol]["FIELD_NAME"].ToString().Trim();
                                        int.TryParse(rows[iCol]["CHAR_ID"].ToString(), out iCategoryId);
                                        int.TryParse(rows[iCol]["CLASS_ID"].ToString(), out iOrdTagId);
                                        // A definition whose column is absent from the spreadsheet
                                        // sends nothing, even with "accept all".
                                        if (oDsExcelData.Tables[0].Columns.Contains(rows[iCol]["CHAR_NAME"].ToString()))
                                        {
                                            sFieldFormat = oDsExcelData.Tables[0].Rows[iRow][rows[iCol]["CHAR_NAME"].ToString()].ToString().Trim();
                                            // Date, list and plain-text properties are handled
                                            // separately. A blank cell goes to the clearing branch
                                            // below.
                                            if (sFieldFormat != "" && sFieldFormat.Length > 0)
                                            {
                                                // DATA_TYPE "3" marks date properties. A value that
                                                // parses in the current culture is sent unchanged.
                                                // Otherwise it is parsed as en-US and sent as
                                                // "yyyy/MM/dd HH:mm:ss". A value that parses in
                                                // neither is dropped without an error.
                                                if (rows[iCol]["DATA_TYPE"].ToString() == "3")  //Set the default Date format yyyy/mm/dd 'dd/yyyy/mm'
                                                {
                                                    // The empty catch means a date that parses in
                                                    // neither culture adds no row and leaves the other
                                                    // properties unaffected.
                                                    try
                                                    {
                                                        if (DateTime.TryParse(sFieldFormat, out dUpdatedDate))
                                                        {

                                                        }
                                                        else
                                                        {
                                                            // Convert.ToDateTime with en-US format info throws
                                                            // on text it cannot parse, which sends control to
                                                            // the empty catch.
                                                            dUpdatedDate = Convert.ToDateTime(sFieldFormat, System.Globalization.CultureInfo.GetCultureInfo("en-US").DateTimeFormat);
                                                            // The rewritten text puts a four-digit year first,
                                                            // then month and day, then 24-hour time with
                                                            // seconds.
                                                            sFieldFormat = dUpdatedDate.ToString("yyyy/MM/dd HH:mm:ss");
                                                        }
                                                        oRuleSetRow = oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                        oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                                        oRuleSetRow["OBJECT_ID"] = iTaskId;
                                                        oRuleSetRow["OBJECT_TYPE"] = 1;
                                                        oRuleSetRow["CHAR_FIELD"] = sFieldName;
                                                        oRuleSetRow["CHAR_VALUE"] = sFieldFormat;
                                                        oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(oRuleSetRow);
                                                        // Each custom-property row is committed as soon as
                                                        // it is added.
                                                        oInputMainDs.AcceptChanges();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else if (rows[iCol]["LOV_TYPE"].ToString().Trim().Equals("1"))
                                                {
                                                    // param is cleared so that a list property without a
                                                    // list table does not reuse an earlier split.
                                                    param = null;
                                                    // List values are read from Tables[1]. Without any
                                                    // rows there, list properties send nothing.
                                                    if (oDsTaskCustom != null && oDsTaskCustom.Tables.Count > 0 && oDsTaskCustom.Tables[1].Rows.Count > 0)
                                                    {
                                                        // Project-specific list values (matched on ORDER_ID)
                                                        // are preferred when any exist for this property.
                                                        // Otherwise the class-level values are used.
                                                        if (iOrderId > 0)
                                                        {
                                                            // Checks whether this project has its own values for
                                                            // the property. A match sets bIsDb.
                                                            rows1 = oDsTaskCustom.Tables[1].Select("ORDER_ID=" + iOrderId + " AND CHAR_ID='" + iCategoryId + "' AND CLASS_ID='" + iOrdTagId + "'");
                                                            if (rows1 != null && rows1.Length > 0)
                                                                bIsDb = true;
                                                        }
                                                        // A cell may hold several values separated by
                                                        // commas, and each becomes its own property row.
                                                        // Example: "Red, Blue" builds two rows.
                                                        param = sFieldFormat.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                        if (param.Length > 0)
                                                        {
                                                            sPerValue = string.Empty;
                                                            for (int vals = 0; vals < param.Length; vals++)
                                                            {
                                                                sPerValue = param[vals].Trim();
                                                                oRuleSetRow = oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                                oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                                                oRuleSetRow["OBJECT_ID"] = iTaskId;
                                                                oRuleSetRow["OBJECT_TYPE"] = 1;
                                                                oRuleSetRow["CHAR_FIELD"] = sFieldName;
                                                                if (bIsDb)
                                                                {
                                                                    // Project-level lookup by ORDER_ID, display text,
                                                                    // CHAR_ID and CLASS_ID.
                                                                    rows1 = oDsTaskCustom.Tables[1].Select("ORDER_ID=" + iOrderId + " AND LOV_DISPLAY='" + oTools.CompileSQL(sPerValue) + "' AND CHAR_ID='" + iCategoryId + "' AND CLASS_ID=" + iOrdTagId);
                                                                }
                                                                else
                                                                {
                                                                    // Class-level lookup without ORDER_ID, used when the
                                                                    // project has no values of its own.
                                                                    rows1 = oDsTaskCustom.Tables[1].Select("CLASS_ID=" + iOrdTagId + " AND CHAR_ID='" + iCategoryId + "' AND LOV_DISPLAY='" + oTools.CompileSQL(sPerValue) + "'");
                                                                }
                                                                // A value that is not in the list is still sent as
                                                                // free text, without LOV_ID.
                                                                if (rows1.Length > 0)
                                                                {
                                                                    // A match sends the list's own display text together
                                                                    // with its LOV_ID.
                                                                    oRuleSetRow["CHAR_VALUE"] = rows1[0]["LOV_DISPLAY"].ToString();
                                                                    oRuleSetRow["LOV_ID"] = rows1[0]["LOV_ID"].ToString();
                                                                }
                                                                else
                                                                    oRuleSetRow["CHAR_VALUE"] = sPerValue;
                                                                // Values are sent only for properties with a
                                                                // positive CLASS_ID. The row is built either way and
                                                                // simply not added.
                                                                if (iOrdTagId > 0)  //Add only the values of associated OrderTag
                                                                    oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(oRuleSetRow);
                                                                // The commit runs even when the row was not added
                                                                // because iOrdTagId is not positive.
                                                                oInputMainDs.AcceptChanges();
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Properties that are neither dates nor lists send
                                                    // the trimmed cell text.
                                                    oRuleSetRow = oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                    oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                                    oRuleSetRow["OBJECT_ID"] = iTaskId;
                                                    oRuleSetRow["OBJECT_TYPE"] = 1;
                                                    oRuleSetRow["CHAR_FIELD"] = sFieldName;
                                                    oRuleSetRow["CHAR_VALUE"] = sFieldFormat;
                                                    oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(oRuleSetRow);
                                                    oInputMainDs.AcceptChanges();
                                                }

                                            }
                                            else if (sFieldFormat == "" && sFieldFormat.Length == 0)
                                            {
                                                // A blank cell clears the property only with "accept
                                                // all". Otherwise no row is added.
                                                if (chkAcceptalldatefromExcel.Checked)
                                                {
                                                    oRuleSetRow = oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                    oRuleSetRow["PROCESS_ID"] = iRow + 1;
                                                    oRuleSetRow["OBJECT_ID"] = iTaskId;
                                                    oRuleSetRow["OBJECT_TYPE"] = 1;
                                                    oRuleSetRow["CHAR_FIELD"] = sFieldName;
                                                    oRuleSetRow["CHAR_VALUE"] = string.Empty;
                                                    oInputMainDs.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(oRuleSetRow);
                                                    oInputMainDs.AcceptChanges();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Commits the rows added for this spreadsheet row before the next one
                        // starts.
                        oInputMainDs.AcceptChanges();
                    }
                    // The request is sent only when INPUT_MAIN has at least one row.
                    if (oInputMainDs != null && oInputMainDs.Tables.Count > 0 && oInputMainDs.Tables["INPUT_MAIN"].Rows.Count > 0)
                    {
                        // Start and end markers bracket the back-end call in the log, so its
                        // duration can be read from the timestamps.
                        File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oNucleus_Task.BulkUpdate() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                        // This is the only call that sends data. Everything before it only builds
                        // oInputMainDs, so an exception before this point leaves the back-end
                        // unchanged.
                        iReturnCode = oNucleus_Task.ManageTask(Shared.NucleusEnumerators.Task.Operations.BulkUpdate, ref oInputMainDs, ref sErr);
                        // Written after ManageTask returns. If the call throws, the catch writes
                        // an Error line instead.
                        File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oNucleus_Task.BulkUpdate() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                        // With more than one row, the per-row status columns replace the single
                        // error text. sErr is cleared so that one task's message is not shown as
                        // if the whole import had failed.
                        if (oInputMainDs.Tables["INPUT_MAIN"].Rows.Count > 1)
                            sErr = string.Empty;
                        string sErrorText_1 = string.Empty;
                        DataRow[] DError = null;
                        DataRow[] DDsErr = null;
                        // The EWI column is added to the spreadsheet table if it is missing. The
                        // status texts below are written into rows of oDsUpdateErrors.Tables[0],
                        // selected by TASK_ID.
                        if (!oDsExcelData.Tables[0].Columns.Contains("EWI"))
                            oDsExcelData.Tables[0].Columns.Add("EWI", typeof(string));
                        // bHasErrors_1 and bHasWarings collect the outcome over all rows and
                        // decide the return value after the loop.
                        bool bHasErrors_1 = false;
                        bool bHasWarings = false;
                        string sErrorText3 = string.Empty;
                        // Update the EWI Column with process status Error or Warning if not null
                        DataRow[] DProcessSchemaSuccess = oInputMainDs.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_<> 1");
                        // No row with a status other than 1 means every task succeeded, and both
                        // flags are cleared.
                        if (DProcessSchemaSuccess == null || DProcessSchemaSuccess.Length == 0)
                        {
                            bSuccessWithFailure = false;
                            bAnyoftheTaskUpdated = false;
                        }
                        else
                        {
                            // Example: 5 rows with 2 failures gives 2 != 5, so both flags become
                            // true. With all 5 failed, bSuccessWithFailure is false and
                            // bAnyoftheTaskUpdated keeps its earlier value.
                            if (DProcessSchemaSuccess.Length != oInputMainDs.Tables["INPUT_MAIN"].Rows.Count)
                            {
                                bSuccessWithFailure = true;
                                bAnyoftheTaskUpdated = true;
                            }
                            else
                                bSuccessWithFailure = false;
                        }
                        DataRow[] DRGlobalError = null;
                        // Walks INPUT_MAIN as returned by ManageTask, one row per spreadsheet row.
                        for (int iRow = 0; iRow < oInputMainDs.Tables["INPUT_MAIN"].Rows.Count; iRow++)
                        {
                            // Failed row: the back-end message is written into the row's EWI cell.
                            // It is joined with "; " to any interim error already recorded for the
                            // same task. Example: "Invalid date; Missing team".
                            if (Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["_PROCESS_STATUS_"].ToString()) != 1)
                            {
                                // The back-end message for this failed task.
                                sErrorText_1 = oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                                // The task's entry in oDsUpdateErrors is found by TASK_ID. A
                                // failed task without such an entry gets no EWI text and does not
                                // set bHasErrors_1.
                                DError = oDsUpdateErrors.Tables[0].Select("TASK_ID ='" + Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["TASK_ID"].ToString()) + "'");
                                if (DError != null && DError.Length > 0)
                                {
                                    if (oDsInterimError != null && oDsInterimError.Tables.Count > 0 && oDsInterimError.Tables[0].Rows.Count > 0)
                                    {
                                        // Interim errors are looked up by the same task ID.
                                        DataRow[] drs = oDsInterimError.Tables[0].Select("TASK_ID=" + Convert.ToInt32(DError[0]["TASK_ID"].ToString()));
                                        if (drs != null && drs.Length > 0)
                                        {
                                            DError[0]["EWI"] = sErrorText_1 + "; " + drs[0]["Error"].ToString();
                                            bHasErrors_1 = true;
                                        }
                                        else
                                        {
                                            // Interim errors exist for other tasks but not for
                                            // this one, so only the back-end message is written.
                                            DError[0]["EWI"] = sErrorText_1;
                                            bHasErrors_1 = true;
                                        }
                                    }
                                    else
                                    {
                                        DError[0]["EWI"] = sErrorText_1;
                                        bHasErrors_1 = true;
                                    }
                                }
                            }
                            else
                            {
                                // Successful row: a row with no interim error is removed from
                                // oDsUpdateErrors so it is not reported. A row with an interim
                                // error keeps it as its EWI text.
                                if (oDsUpdateErrors != null && oDsUpdateErrors.Tables.Count > 0 && oDsUpdateErrors.Tables[0].Rows.Count > 0)
                                {
                                    DDsErr = null;
                                    // Without any interim errors, a successful task's entry is
                                    // simply removed.
                                    if (oDsInterimError != null && oDsInterimError.Tables.Count > 0 && oDsInterimError.Tables[0].Rows.Count > 0)
                                    {

                                        DError = oDsUpdateErrors.Tables[0].Select("TASK_ID=" + Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["TASK_ID"].ToString()));
                                        if (DError != null && DError.Length > 0)
                                        {
                                            DataRow[] drs = oDsInterimError.Tables[0].Select("TASK_ID=" + Convert.ToInt32(DError[0]["TASK_ID"].ToString()));
                                            if (drs != null && drs.Length > 0)
                                            {
                                                // A successful task with an interim error shows only
                                                // that error, and it still counts as an error
                                                // overall.
                                                DError[0]["EWI"] = drs[0]["Error"].ToString();
                                                bHasErrors_1 = true;
                                            }
                                        }
                                        // This lookup decides whether this task has any interim
                                        // error left.
                                        DRGlobalError = oDsInterimError.Tables[0].Select("TASK_ID =" + Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["TASK_ID"].ToString()));
                                        // With no interim error for the task, its entry is removed
                                        // from oDsUpdateErrors.
                                        if (DRGlobalError.Length == 0)
                                        {
                                            DDsErr = oDsUpdateErrors.Tables[0].Select("TASK_ID =" + Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["TASK_ID"].ToString()));
                                            if (DDsErr != null && DDsErr.Length > 0)
                                            {
                                                // Rows.Remove takes the row out of the table at
                                                // once. The AcceptChanges that follows commits the
                                                // table's other pending changes, such as EWI edits.
                                                oDsUpdateErrors.Tables[0].Rows.Remove(DDsErr[0]);
                                                oDsUpdateErrors.AcceptChanges();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No interim-error table at all: the successful task's
                                        // entry is removed.
                                        DDsErr = oDsUpdateErrors.Tables[0].Select("TASK_ID =" + Convert.ToInt32(oInputMainDs.Tables["INPUT_MAIN"].Rows[iRow]["TASK_ID"].ToString()));
                                        if (DDsErr != null && DDsErr.Length > 0)
                                        {
                                            oDsUpdateErrors.Tables[0].Rows.Remove(DDsErr[0]);
                                            oDsUpdateErrors.AcceptChanges();
                                        }
                                    }
                                }
                                // Any remaining EWI text, even on a successful row, counts as an
                                // error for the final result.
                                DataRow[] DWarings = oDsUpdateErrors.Tables[0].Select("EWI is not null and EWI<>''");
                                // The check covers the whole table, so an EWI left by any earlier
                                // task is enough to set the flag.
                                if (DWarings != null && DWarings.Length > 0)
                                {
                                    bHasErrors_1 = true;
                                }
                            }
                            // This warning check also scans the whole table and runs on every pass
                            // of the loop.
                            if (oDsUpdateErrors != null && oDsUpdateErrors.Tables.Count > 0 && oDsUpdateErrors.Tables[0].Rows.Count > 0)
                            {
                                if (oDsUpdateErrors.Tables[0].Columns.Contains("WARNINGS"))
                                {
                                    // A row with a warning text sets the warning flag.
                                    if (oDsUpdateErrors.Tables[0].Select("WARNINGS is not null and WARNINGS<>''").Length > 0)
                                    {
                                        bHasWarings = true;
                                    }
                                }
                            }
                        }
                        // When tasks are being deleted, a single successful row is enough to
                        // return success. The errors and warnings checks below are then skipped.
                        if (chkDelTask.Checked)
                        {
                            // bImportWithError is set whenever deletion is checked, before the
                            // success test.
                            bImportWithError = true;
                            // With deletion checked, one row with status 1 returns 1 at once.
                            // Otherwise the checks below run as usual.
                            if (oInputMainDs.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = 1").Length > 0)
                            {
                                // The finally block still writes the End log line after this
                                // return.
                                return 1;

                            }
                        }
                        // Errors with no warnings fail the whole import with the standard message.
                        // Warnings with no errors only set iHasWarning, and the method goes on.
                        if (bHasErrors_1 && !bHasWarings)
                        {
                            // sErr is replaced by this message, including when it was cleared
                            // earlier because several rows were sent.
                            sErr = WMsg.MsgManager.GetMessage("M_5800");
                            return -1;
                        }
                        // With both errors and warnings, neither of the two branches runs, and
                        // only the -1 test below can still fail the import.
                        if (!bHasErrors_1 & bHasWarings)
                        {
                            iHasWarning = 1;
                        }
                        // A status of -1 on any row turns the overall result into a failure, even
                        // if no EWI text was set.
                        if (oInputMainDs.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = -1").Length > 0)
                            return -1;

                    }
                    else
                    {
                        // Reaching this point means no INPUT_MAIN row was built, so there was
                        // nothing to send.
                        throw new Exception("Bulk update operation failed.");
                    }
                }
                // Also reached when the spreadsheet had no rows, so 1 is returned although nothing
                // was sent.
                return 1;
            }
            catch (Exception exc)
            {
                // The Error line holds only the timestamp. The exception text goes to sErr.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskToNucleus() --> Error \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // The message of any exception, including the lookups and parses above, is what
                // the caller sees.
                sErr = exc.Message;
                return -1;
            }
            finally
            {
                // Runs on every exit, so each call leaves Start and End lines in the log even when
                // it fails.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskToNucleus() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            }
        }

    }
}
