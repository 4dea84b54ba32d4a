/*
 * Finalizes a bulk task import by turning the imported TASKS rows into request tables of a DataSet
 * passed by reference, and supplies smaller helpers for the same wizard.
 * UpdateBulkImportFinalizeforNucleus walks oDsImportFromExcel's TASKS table and settles each added
 * or updated task's structure, area and team ids. It then gathers resources and budget into the
 * task row and into INPUT_TASK_RESOURCES_CREATE and INPUT_MAIN, and marks finished rows with
 * ROW_STATUS "U". MakeDataforRuleSet reads the order's rules and adds one INPUT_RULE_CREATE row
 * per rule of each task's rule set, taking dates and completion values from sheet columns when
 * present. Both key their request rows by PROCESS_ID set to the task's TASK_ID, and both read
 * form-wide state such as iOrderId and oTools; the remaining members build an error table, load
 * workflow stage templates for WbsId, and handle link, browse, close and text-change events.
 */
using System;
using System.Data;
using System.Windows.Forms;

using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using WBSTools = WorkBreakdown.Tools;

using SpreadsheetGear;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.XtraTreeList;

using System.Diagnostics;
using DevExpress.Utils;
using Workflow; using Utilities;
namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns without changing anything when WbsId is not positive or TASKS has no rows.
        /// Otherwise it edits TASKS in place and appends to oDsNucleusInfo. Any exception, such as
        /// a non-numeric id or percentage, stops the whole pass partway through, and rows already
        /// handled keep their changes.
        /// </summary>
        void UpdateBulkImportFinalizeforNucleus(DataSet oDsWBSDetails, ref DataSet oDsNucleusInfo)
        {
            int iResult = -1;
            int iTaskID = -1; int iWfTeamId = 0, iStructureId = 0, iAreaCodeId = 0, iDocWfTeamId = 0;
            int iValidRows = 0; decimal dBudgetedQty = 0, dHrPerUnit = 0, dBudgetedCost = 0;
            string sErrMsg = string.Empty, sPartNo = string.Empty;
            string sDate = oWBSTools.GetDate();
            string[] gArrsSql = new string[1];
            Boolean bStructureCol = false, bAreaCodeCol = false;
            WorkBreakdown.Tools oTool = null;
            Workflow.cWorkFlow workflow;
            Utilities.OrderTools orderTools;
            DataRow oDrNewRow = null, oDrTaskDetails = null, oResRow = null;
            DataRow[] oDrSel = null;
            DataTable oDtExists = null;
            DataTable oDtTaskResources = null;
            DataSet oDsStructureInfo = null, oDsHelpInfo = null;
            string[] arrCols = null;
            Boolean bIsCompleted = false;
            try
            {
                // The wait cursor and status message go up before the early-return checks; the
                // finally block puts both back on every exit, including those returns and a thrown
                // error.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                oTools.Msg("Approving, please wait...");
                if (WbsId <= 0) return;
              
                // TASKS must be present in oDsImportFromExcel; the method reads and writes it by
                // name throughout.
                if (!(oDsImportFromExcel.Tables["TASKS"].Rows.Count > 0)) return;
                
                workflow = new Workflow.cWorkFlow(ref oTools);
                // orderTools supplies the order's man-hour rate, which turns a budgeted quantity
                // into a cost further down.
                orderTools = new Utilities.OrderTools(ref oTools);
                // bStructureCol remembers whether the sheet itself carried STRUCTURE_ID. When it
                // didn't, an empty int column is added so every later read of that name succeeds
                // and yields an empty value; the flag, not the column, decides whether the order
                // filter lookup runs.
                if (oDsImportFromExcel.Tables["TASKS"].Columns.Contains("STRUCTURE_ID"))
                {
                    bStructureCol = true;
                }
                else
                    oDsImportFromExcel.Tables["TASKS"].Columns.Add("STRUCTURE_ID", typeof(int));
                // As with STRUCTURE_ID, bAreaCodeCol records whether AREACODE_ID came from the
                // sheet before an empty column may be added.
                if (oDsImportFromExcel.Tables["TASKS"].Columns.Contains("AREACODE_ID"))
                {
                    bAreaCodeCol = true;
                }
                else
                    oDsImportFromExcel.Tables["TASKS"].Columns.Add("AREACODE_ID", typeof(int));
                // int.TryParse leaves 0 for empty, DBNull or non-numeric WF_TEAM_ID text, so all
                // of these count as no team.
                Int32 iRowWfTeamId = 0;
                
                for (int iCnt = 0; iCnt < oDsImportFromExcel.Tables["TASKS"].Rows.Count; iCnt++)
                {
                    int.TryParse(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WF_TEAM_ID"].ToString(), out iRowWfTeamId);
                    if (iRowWfTeamId == 0)
                    {
                        // For a task with no team, a percentage strictly between 0 and 100 marks
                        // it with STATUS "1" and IS_CUST_SCH "1". For example, 40 sets both, while
                        // 0, 100 or an empty cell leaves the row as it was; text that isn't a
                        // number makes Convert.ToDecimal throw and ends the method.
                        if (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["PERCENT_COMPLETED"] != null &&
                            oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["PERCENT_COMPLETED"].ToString() != string.Empty)
                        {
                            if ((System.Convert.ToDecimal(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["PERCENT_COMPLETED"].ToString()) > 0) &&
                                (System.Convert.ToDecimal(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["PERCENT_COMPLETED"].ToString()) < 100))
                            {

                                (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STATUS"]) = "1";
                                (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["IS_CUST_SCH"]) = "1";
                                // AcceptChanges commits these edits as the row's original values,
                                // so the row no longer reports itself as modified.
                                oDsImportFromExcel.Tables["TASKS"].Rows[iCnt].AcceptChanges();
                            }
                        }
                    }
                    // Only rows whose ROW_STATUS is "A" or "U" go further; a row already at "O",
                    // or holding any other value, is passed over.
                    if (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"].ToString() == "A" ||
                        oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"].ToString() == "U")
                    {
                        // Each added or updated row, summary or not, gets one help-grid entry
                        // through FillHelpGrid before its own processing; TASK_ID must convert to
                        // an int here.
                        FillHelpGrid(System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_ID"]),
                            oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_NAME"].ToString(), "", "", "",
                            "", "", "", "", "TASK", "Task successfully added.");

                        // An added row is turned to "O", while an updated row keeps "U". A row
                        // that came in as "A" becomes "U" again below only when its resources
                        // complete or when team 1 finds at least one user, and only "U" rows count
                        // at the end.
                        if (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"].ToString() == "A")
                            oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"] = "O";
                        oDsImportFromExcel.Tables["TASKS"].Rows[iCnt].AcceptChanges();
                        // Summary tasks (IS_SUMMARY 1) get no resources or budget; an empty
                        // IS_SUMMARY makes Convert.ToInt32 throw.
                        if (System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["IS_SUMMARY"].ToString()) == 1)
                        {
                        }
                        else
                        {

                            iTaskID = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_ID"]);
                            sPartNo = oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["PART_NO"].ToString();
                            // These three ids are reset for each row so a previous task's values
                            // can't be passed on to AddResourcesFromWorkflowBasedOnNuclues.
                            iAreaCodeId = 0; iStructureId = 0; iWfTeamId = 0;

                            // A sheet structure id reaches the resource step only when the sheet
                            // supplied the column, the value is above 0, and the order's
                            // ORDER_SYSTEM row for it has FILTER_TASK_RES_SYSTEM equal to 1; in
                            // every other case iStructureId stays 0.
                            if (bStructureCol && oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"] != System.DBNull.Value
                                && System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"].ToString()) > 0)
                            {
                                oDsStructureInfo = new DataSet();
                                gArrsSql[0] = "*,SELECT FILTER_TASK_RES_SYSTEM FROM ORDER_SYSTEM WHERE ORDER_ID =" + iOrderId +
                                    " AND ORD_SYS_ID =" + System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"].ToString());
                                // A result other than 1, or no matching row, leaves iStructureId
                                // at 0 without any message.
                                if (oTools.GetData(oTools.Native, gArrsSql, ref oDsStructureInfo, ref sErrMsg) == 1)
                                {
                                    if (oDsStructureInfo != null && oDsStructureInfo.Tables.Count > 0 && oDsStructureInfo.Tables[0].Rows.Count > 0)
                                    {
                                        if (System.Convert.ToInt32(oDsStructureInfo.Tables[0].Rows[0]["FILTER_TASK_RES_SYSTEM"].ToString()) == 1)
                                        {
                                            iStructureId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"].ToString());
                                        }
                                    }
                                }
                            }
                            // The area code follows the same rule against ORDER_AREA: the sheet
                            // value is kept only when FILTER_TASK_RES_AREA is 1 for that order and
                            // area, otherwise iAreaCodeId stays 0.
                            if (bAreaCodeCol && oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"] != System.DBNull.Value
                                 && System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"].ToString()) > 0)
                            {
                                gArrsSql[0] = "*,SELECT FILTER_TASK_RES_AREA FROM ORDER_AREA WHERE ORDER_ID =" + iOrderId +
                                    " AND AREACODE_ID =" + System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"].ToString());
                                if (oTools.GetData(oTools.Native, gArrsSql, ref oDsStructureInfo, ref sErrMsg) == 1)
                                {
                                    if (oDsStructureInfo != null && oDsStructureInfo.Tables.Count > 0 && oDsStructureInfo.Tables[0].Rows.Count > 0)
                                    {
                                        if (System.Convert.ToInt32(oDsStructureInfo.Tables[0].Rows[0]["FILTER_TASK_RES_AREA"].ToString()) == 1)
                                        {
                                            iAreaCodeId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"].ToString());
                                        }
                                    }
                                }
                            }

                            // iAreaCodeId and iStructureId keep what the filter lookups above set; a
                            // column the sheet did not supply was added empty above, so these lines
                            // never replace them.
                            if (!bAreaCodeCol && oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"].ToString() != string.Empty)
                                iAreaCodeId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["AREACODE_ID"].ToString());
                            if (!bStructureCol && oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"].ToString() != string.Empty)
                                iStructureId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["STRUCTURE_ID"].ToString());
                            // Unlike the TryParse above, a non-empty but non-numeric WF_TEAM_ID
                            // throws here.
                            if (oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WF_TEAM_ID"].ToString() != string.Empty)
                                iWfTeamId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WF_TEAM_ID"].ToString());
                            // DOC_WF_TEAM_ID is optional, so the column is checked before it is
                            // read.
                            if (oDsImportFromExcel.Tables["TASKS"].Columns.Contains("DOC_WF_TEAM_ID") &&
                                oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["DOC_WF_TEAM_ID"].ToString() != string.Empty)
                                iDocWfTeamId = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["DOC_WF_TEAM_ID"].ToString());

                            //save resources of the tasks
                            bIsCompleted = false;
                            // bIsCompleted is cleared just before this call, so only this task's
                            // outcome is seen. The call receives the settled ids and the whole
                            // task row, and through its ref parameters hands back the budgeted
                            // quantity and whether resources were completed; it also receives
                            // oDsNucleusInfo by reference.
                            oWBSTools.AddResourcesFromWorkflowBasedOnNuclues(iTaskID, iOrderId, iWfTeamId, iStructureId, iAreaCodeId, oDsImportFromExcel.Tables["TASKS"].Rows[iCnt], ref dBudgetedQty, ref bIsCompleted,
                                ref oDsNucleusInfo);

                            //Update budgeted quantity and cost of task 
                            if (bIsCompleted == true)
                            {
                                // A result of -1 skips CONTRIBUTION_TO_PROJECT and BUDGETED_COST,
                                // which keep their old values, yet the row is still marked "U".
                                // Otherwise cost is quantity times rate, for example 12.5 × 80 =
                                // 1000.
                                if (orderTools.Get_ManHourRate(iOrderId, ref dHrPerUnit, ref sErrMsg) != -1)
                                {
                                    oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["CONTRIBUTION_TO_PROJECT"] = dBudgetedQty;//save in new value in wbs
                                    dBudgetedCost = dBudgetedQty * dHrPerUnit;
                                    oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["BUDGETED_COST"] = dBudgetedCost;
                                }
                                // "U" is what the INPUT_MAIN copy and the final count look for.
                                oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"] = "U";
                            }
                            // For team 1, WF_TEAM_ID is cleared to DBNull in the task row and
                            // resources come from the groups of the login in WORKSPACE_USER
                            // instead of from a team.
                            if (iWfTeamId == 1)//workspace team id is user
                            {
                                oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WF_TEAM_ID"] = DBNull.Value;//set bcoz taskdefn has integer value
                                arrCols = new string[1];
                                // The first half finds the user's groups for this order in
                                // ORDER_RES_GROUP. The second half adds the user's general groups
                                // from USERS_IN_GROUP only when the user has no ORDER_RES_GROUP
                                // row for the order, so order-level groups take precedence. Single
                                // quotes in the login are doubled, and the N prefix keeps the
                                // literal Unicode.
                                arrCols[0] = "*,SELECT OG.LOGIN_NAME,OG.USER_GROUP_ID as GROUP_CODE,UGM.GROUP_DESC " +
                                   "FROM ORDER_RES_GROUP OG " +
                                   "INNER JOIN USER_GROUP_MSTR UGM ON OG.USER_GROUP_ID=UGM.GROUP_CODE " +
                                   "WHERE OG.LOGIN_NAME =N'" + oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WORKSPACE_USER"].ToString().Replace("'", "''") + "' AND ORDER_ID = " + iOrderId + " " +
                                   "UNION " +
                                   "SELECT UG.LOGIN_NAME,UG.GROUP_CODE,UGM.GROUP_DESC " +
                                   "FROM USERS_IN_GROUP UG " +
                                   "INNER JOIN USER_GROUP_MSTR UGM ON UG.GROUP_CODE=UGM.GROUP_CODE " +
                                   "WHERE UG.LOGIN_NAME =N'" + oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["WORKSPACE_USER"].ToString().Replace("'", "''") + "' AND " +
                                   "NOT EXISTS (SELECT OG.LOGIN_NAME FROM ORDER_RES_GROUP OG WHERE OG.LOGIN_NAME=UG.LOGIN_NAME AND ORDER_ID =" + iOrderId + " ) ";
                                DataSet resourceDataSet = new DataSet();
                                iResult = oTools.GetData(oTools.Native, arrCols, ref resourceDataSet, ref sErrMsg);
                                // A fresh table is built for each task and keyed on LOGIN_NAME, so
                                // a user listed in several groups appears once. UNION drops only
                                // identical rows, so a user in groups 5 and 9 comes back twice,
                                // and the first row returned decides GROUP_CODE.
                                oDtTaskResources = new DataTable();
                                oTool = new WorkBreakdown.Tools(ref oTools);
                                oDtTaskResources.Columns.Add("TASK_ID", typeof(int));
                                oDtTaskResources.Columns.Add("TASK_REVNO", typeof(int));
                                oDtTaskResources.Columns.Add("LOGIN_NAME", typeof(string));
                                oDtTaskResources.Columns.Add("USER_NAME", typeof(string));
                                oDtTaskResources.Columns.Add("DURATION", typeof(decimal));
                                oDtTaskResources.Columns.Add("LAST_EDITED_BY", typeof(string));
                                oDtTaskResources.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
                                oDtTaskResources.Columns.Add("ROW_STATUS", typeof(string));
                                oDtTaskResources.Columns.Add("GROUP_CODE", typeof(int));
                                oDtTaskResources.AcceptChanges();
                                // The primary key is what lets Rows.Find below look a row up by
                                // login name.
                                oDtTaskResources.PrimaryKey = new DataColumn[] { oDtTaskResources.Columns["LOGIN_NAME"] };
                                // With no rows from the query, this branch adds no resources and
                                // doesn't set ROW_STATUS to "U", though WF_TEAM_ID has already
                                // been cleared.
                                if (resourceDataSet != null && resourceDataSet.Tables.Count > 0 && resourceDataSet.Tables[0].Rows.Count > 0)
                                {
                                    for (int cnt = 0; cnt < resourceDataSet.Tables[0].Rows.Count; cnt++)
                                    {
                                        oResRow = resourceDataSet.Tables[0].Rows[cnt];

                                        oDrNewRow = oDtTaskResources.Rows.Find(oResRow["LOGIN_NAME"].ToString());
                                        if (oDrNewRow == null)
                                        {
                                            oDrTaskDetails = oDtTaskResources.NewRow();
                                            oDrTaskDetails["TASK_ID"]
                                                = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_ID"].ToString());
                                            // TASK_REVNO must hold an integer or Convert.ToInt32
                                            // throws.
                                            oDrTaskDetails["TASK_REVNO"] = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_REVNO"].ToString());
                                            oDrTaskDetails["LOGIN_NAME"] = oResRow["LOGIN_NAME"];
                                            // New users start with zero duration, and that 0 is
                                            // what goes into the request below.
                                            oDrTaskDetails["DURATION"] = 0;
                                            oDrTaskDetails["LAST_EDITED_BY"] = oTools.LoginName;
                                            oDrTaskDetails["LAST_EDITED_ON"] = oTool.GetDate();
                                            oDrTaskDetails["GROUP_CODE"] = oResRow["GROUP_CODE"];
                                            oDrTaskDetails["ROW_STATUS"] = "A";
                                            oDtTaskResources.Rows.Add(oDrTaskDetails);
                                        }
                                        oDtTaskResources.AcceptChanges();
                                    }

                                    DataRow dr = null;
                                    for (int iUserRowcnt = 0; iUserRowcnt < oDtTaskResources.Rows.Count; iUserRowcnt++)
                                    {
                                        // Each distinct login becomes one
                                        // INPUT_TASK_RESOURCES_CREATE row with PROCESS_ID set to
                                        // TASK_ID, the same key used by MakeDataforRuleSet and
                                        // INPUT_MAIN; the table must already exist in
                                        // oDsNucleusInfo.
                                        dr = oDsNucleusInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                        dr["PROCESS_ID"] = System.Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["TASK_ID"].ToString());
                                        dr["LOGIN_NAME"] = oDtTaskResources.Rows[iUserRowcnt]["LOGIN_NAME"];
                                        dr["DURATION"] = oDtTaskResources.Rows[iUserRowcnt]["DURATION"];
                                        oDsNucleusInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(dr);
                                    }
                                    // The budget here uses whatever dBudgetedQty the resource step
                                    // left for this task, priced the same way as above.
                                    if (orderTools.Get_ManHourRate(iOrderId, ref dHrPerUnit, ref sErrMsg) != -1)
                                    {
                                        oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["CONTRIBUTION_TO_PROJECT"] = dBudgetedQty;//save in new value in wbs
                                        dBudgetedCost = dBudgetedQty * dHrPerUnit;
                                        oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["BUDGETED_COST"] = dBudgetedCost;
                                    }
                                    oDsImportFromExcel.Tables["TASKS"].Rows[iCnt]["ROW_STATUS"] = "U";
                                }
                            }
                        }
                    }
                }
               
                // The request's rows were merged from the tasks before this method ran, so the
                // budget, cost and cleared team worked out above are written into them, by
                // PROCESS_ID (the task's provisional id).
                foreach (DataRow oDrMain in oDsNucleusInfo.Tables["INPUT_MAIN"].Rows)
                {
                    // TASK_ID is appended straight into the filter, so PROCESS_ID must be numeric.
                    // With no "U" match, the INPUT_MAIN row keeps its values, and with several
                    // matches only the first is used.
                    oDrSel = oDsImportFromExcel.Tables["TASKS"].Select("ROW_STATUS='U' AND TASK_ID=" + oDrMain["PROCESS_ID"]);
                    if (oDrSel.Length == 0) continue;
                    oDrMain["CONTRIBUTION_TO_PROJECT"] = oDrSel[0]["CONTRIBUTION_TO_PROJECT"];
                    oDrMain["BUDGETED_COST"] = oDrSel[0]["BUDGETED_COST"];
                    oDrMain["WF_TEAM_ID"] = oDrSel[0]["WF_TEAM_ID"];
                }
                // The count covers every "U" row in TASKS, including rows that arrived as "U" and
                // were not changed by this pass.
                oDrSel = oDsImportFromExcel.Tables["TASKS"].Select("ROW_STATUS='U'");
                iValidRows += oDrSel.Length;

                // With nothing marked "U", the method ends here. When bIsWarning is set, the user
                // is first asked whether to view the help entries, with No as the default button.
                if (iValidRows <= 0)
                {
                    if (bIsWarning)
                    {
                        DialogResult rsltTemp = MessageBox.Show(WMsg.MsgManager.GetMessage("M_4465"), oTools.ApplicationName,
                                                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (rsltTemp == DialogResult.Yes)
                        {
                          
                            oDsHelpInfo = new DataSet();

                            // Copy gives a table that belongs to no DataSet, so it can be added to
                            // oDsHelpInfo without an ownership error, and oDtHelps stays where it
                            // is.
                            oDtExists = oDtHelps.Copy();
                            oDsHelpInfo.Tables.Add(oDtExists);
                            // The help form opens modally, keyed on TASK_ID, and is disposed once
                            // closed.
                            using (Utilities.frmHelpGrid frmNew = new Utilities.frmHelpGrid("Bulk created details", oDsHelpInfo, "TASK_ID"))
                                frmNew.ShowDialog();
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                // The error goes on to the caller, whose catch stops the import and shows it.
                sErrMsg = ex.Message;
                // throw; keeps the original stack trace for that caller.
                throw;
            }
            finally
            {
                oDsStructureInfo = null; gArrsSql = null; sErrMsg = null;
                sPartNo = null; arrCols = null;
                oDrSel = null;
                oDsHelpInfo = null;
                sDate = null;
                // Runs on every exit path, so the wait cursor and the status message never outlive
                // the method.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                oTools.Msg();
            }
        }


        /// <summary>
        /// Returns 1 when it finishes, including when the order has no rules or oDtTasks has no
        /// RULE_SET_ID column, in which case nothing is added. It returns -1 with sErr set when the
        /// rule query or any other outer step fails. Rows are appended to oDsNuclues's
        /// INPUT_RULE_CREATE table, which must already exist.
        /// </summary>
        private int MakeDataforRuleSet(ref DataSet oDsNuclues, ref string sErr)
        {
            string[] gArrsSql = new string[1];
            // These "NULL" starting values are overwritten with an empty string for each rule
            // before they are ever read.
            object oForecastDate = "NULL";
            object oPlanDate = "NULL";

            string strEarlyDate = string.Empty;
            decimal dRulePctCompletion, dRuleWeightage, dRuleQty;
            string strLateDate = string.Empty;
            string sScheduleCode = string.Empty;

            DataSet oDsRuleSet = null;
            DataRow[] oDrRuleSet;
            DataRow oDrRow = null;
            sErr = "";

            //common variables
            int iResult, iRuleSetId, iItemIndex, iSlNo;
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            try
            {

                // Loads every rule of every rule set of order iOrderId. RULE_SET_DESCRIPTION is
                // the set name, a hyphen, then the rule description, and it is the stem of the
                // sheet column names looked up below.
                gArrsSql[0] = "*,SELECT RULE_ID,ORDER_RULE.RULE_SET_ID,SL_NO,RULE_DESCRIPTION," +
                    "COMPLETION_PERCENTAGE_RULE PCNT_COMPLETION,FORECAST_FINISH_DATE,PLAN_FINISH_DATE," +
                    " ORSM.RULE_SET_NAME + '-'+ORDER_RULE.RULE_DESCRIPTION RULE_SET_DESCRIPTION," +
                    "ORSM.PROGRESS_VALUE_TYPE,COMPLETION_CUST_PERCENTAGE_RULE " +
                     "FROM ORDER_RULE INNER JOIN ORDER_RULE_SET_MSTR ORSM ON ORDER_RULE.RULE_SET_ID = ORSM.RULE_SET_ID " +
                     " WHERE ORSM.ORDER_ID =" + iOrderId;
                iResult = oTools.GetData(oTools.Native, gArrsSql, ref oDsRuleSet, ref sErr);
                // A -1 result becomes an exception, so the outer catch returns -1 with that
                // message.
                if (iResult == -1) throw new Exception(sErr);
                if (oDsRuleSet.Tables[0] != null && oDsRuleSet.Tables[0].Rows.Count > 0)
                {
                    sErr = string.Empty;
                    if (oDtTasks.Columns.Contains("RULE_SET_ID"))
                    {
                        for (int iCnt = 0; iCnt < oDtTasks.Rows.Count; iCnt++)
                        {
                            strEarlyDate = string.Empty;
                            strLateDate = string.Empty;
                            // Empty, null and DBNull rule set ids are skipped, and so, just below,
                            // is any id of 0 or less.
                            if ((oDtTasks.Rows[iCnt]["RULE_SET_ID"] != null && !oDtTasks.Rows[iCnt]["RULE_SET_ID"].ToString().Equals(""))
                                && oDtTasks.Rows[iCnt]["RULE_SET_ID"] != System.DBNull.Value)
                            {
                                iRuleSetId = System.Convert.ToInt32(oDtTasks.Rows[iCnt]["RULE_SET_ID"]);
                                if (iRuleSetId > 0)
                                {
                                    // Every rule of the task's set gets its own INPUT_RULE_CREATE
                                    // row.
                                    oDrRuleSet = oDsRuleSet.Tables[0].Select("RULE_SET_ID=" + iRuleSetId);

                                    // TASK_ID becomes PROCESS_ID, tying each rule row to the
                                    // task's other request rows.
                                    iItemIndex = System.Convert.ToInt32(oDtTasks.Rows[iCnt]["TASK_ID"]);
                                    int.TryParse(oDtTasks.Rows[iCnt]["TASK_REVNO\\W"].ToString(), out iSlNo);

                                    for (int iSetCount = 0; iSetCount < oDrRuleSet.Length; iSetCount++)
                                    {

                                        // These are reset for each rule so a value read for one
                                        // rule can't carry into the next when that rule's columns
                                        // are missing or empty.
                                        oForecastDate = string.Empty;
                                        oPlanDate = string.Empty;
                                        strEarlyDate = string.Empty;
                                        strLateDate = string.Empty;
                                        sScheduleCode = string.Empty;
                                        dRulePctCompletion = 0;
                                        dRuleWeightage = 0;
                                        dRuleQty = 0;
                                        // A failure inside one rule, such as date text that can't
                                        // be converted, drops only that rule's row; the loop goes
                                        // on with the next rule and task.
                                        try
                                        {
                                            // Each sheet value lives in a column named by
                                            // RULE_SET_DESCRIPTION plus a suffix, for example
                                            // "Design-Issue" followed by "(Forecasted)\W". A
                                            // missing column or empty cell leaves the value from
                                            // the reset above.
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Forecasted)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Forecasted)\\W"].ToString() != string.Empty)
                                                {
                                                    oForecastDate = oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Forecasted)\\W"].ToString();
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Planned)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Planned)\\W"].ToString() != string.Empty)
                                                {
                                                    oPlanDate = oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Planned)\\W"].ToString();
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Schedule_Code)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Schedule_Code)\\W"].ToString() != string.Empty)
                                                {
                                                    sScheduleCode = oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Schedule_Code)\\W"].ToString();
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Late)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Late)\\W"].ToString() != string.Empty)
                                                {
                                                    strLateDate = oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Late)\\W"].ToString();
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Early)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Early)\\W"].ToString() != string.Empty)
                                                {
                                                    strEarlyDate = oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Early)\\W"].ToString();
                                                }
                                            }
                                            // TryParse leaves 0 for text that isn't a number, so
                                            // bad percentage, weightage or quantity text counts as
                                            // absent rather than failing the rule.
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Percentage)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Percentage)\\W"].ToString().Length > 0)
                                                {
                                                    decimal.TryParse(
                                                    oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Percentage)\\W"].ToString(), out dRulePctCompletion);
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Weightage)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Weightage)\\W"].ToString().Length > 0)
                                                {
                                                    decimal.TryParse(
                                                    oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Weightage)\\W"].ToString(), out dRuleWeightage);
                                                }
                                            }
                                            if (oDtTasks.Columns.Contains(oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Estimated_Quantity)\\W"))
                                            {
                                                if (oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Estimated_Quantity)\\W"].ToString().Length > 0)
                                                {
                                                    decimal.TryParse(
                                                    oDtTasks.Rows[iCnt][oDrRuleSet[iSetCount]["RULE_SET_DESCRIPTION"].ToString() + "(Estimated_Quantity)\\W"].ToString(), out dRuleQty);
                                                }
                                            }

                                            // The row is filled while detached and only added at
                                            // the end, so a rule that fails midway leaves no
                                            // partial row.
                                            oDrRow = oDsNuclues.Tables["INPUT_RULE_CREATE"].NewRow();
                                            oDrRow["PROCESS_ID"] = iItemIndex;
                                            oDrRow["RULE_ID"] = oDrRuleSet[iSetCount]["RULE_ID"];
                                            oDrRow["SL_NO"] = oDrRuleSet[iSetCount]["SL_NO"];
                                            oDrRow["RULE_TYPE"] = 0;
                                            oDrRow["RULE_DESCRIPTION"] = oDrRuleSet[iSetCount]["RULE_DESCRIPTION"];
                                            // CUST_PLANNED_VALUE always comes from the rule
                                            // definition, never from the sheet.
                                            oDrRow["CUST_PLANNED_VALUE"] = oDrRuleSet[iSetCount]["COMPLETION_CUST_PERCENTAGE_RULE"];
                                            DateTime dtTemp = default(DateTime);
                                            // A sheet forecast date wins; without one, the rule's
                                            // own FORECAST_FINISH_DATE is used.
                                            if (oForecastDate.ToString().Length > 0)
                                            {
                                                // When SetTimeToEndOfDay returns true, its dtTemp
                                                // result is stored. Otherwise the raw text goes
                                                // through Convert.ToDateTime, which throws on
                                                // unreadable text and so drops the rule.
                                                if (oDocTools.SetTimeToEndOfDay(oForecastDate, ref dtTemp))
                                                {
                                                    oDrRow["FORECAST_FINISH_DATE"] = dtTemp;
                                                }
                                                else
                                                {
                                                    oDrRow["FORECAST_FINISH_DATE"] = System.Convert.ToDateTime(oForecastDate.ToString());
                                                }
                                            }
                                            else
                                            {
                                                oDrRow["FORECAST_FINISH_DATE"] = oDrRuleSet[iSetCount]["FORECAST_FINISH_DATE"];
                                            }
                                            // Early and late dates have no rule default, so
                                            // without sheet values these columns stay at the new
                                            // row's default.
                                            if (strEarlyDate.Length > 0)
                                            {
                                                if (oDocTools.SetTimeToEndOfDay(strEarlyDate, ref dtTemp))
                                                {
                                                    oDrRow["EARLY_FINISH_DATE"] = dtTemp;
                                                }
                                                else
                                                {
                                                    oDrRow["EARLY_FINISH_DATE"] = System.Convert.ToDateTime(strEarlyDate.ToString());
                                                }
                                            }
                                            if (strLateDate.Length > 0)
                                            {
                                                if (oDocTools.SetTimeToEndOfDay(strLateDate, ref dtTemp))
                                                {
                                                    oDrRow["LATE_FINISH_DATE"] = dtTemp;
                                                }
                                                else
                                                {
                                                    oDrRow["LATE_FINISH_DATE"] = System.Convert.ToDateTime(strLateDate.ToString());
                                                }
                                            }
                                            // The plan date follows the same order as the forecast
                                            // date: the sheet value first, then the rule's
                                            // PLAN_FINISH_DATE.
                                            if (oPlanDate.ToString().Length > 0)
                                            {
                                                if (oDocTools.SetTimeToEndOfDay(oPlanDate, ref dtTemp))
                                                {
                                                    oDrRow["PLAN_FINISH_DATE"] = dtTemp;
                                                }
                                                else
                                                {
                                                    oDrRow["PLAN_FINISH_DATE"] = System.Convert.ToDateTime(oPlanDate.ToString());
                                                }
                                            }
                                            else
                                            {
                                                oDrRow["PLAN_FINISH_DATE"] = oDrRuleSet[iSetCount]["PLAN_FINISH_DATE"];
                                            }
                                            if (sScheduleCode.Length > 0) oDrRow["SCHEDULE_CODE"] = sScheduleCode.ToString();
                                            // The first positive value wins: percentage, then
                                            // weightage, then quantity, then the rule's
                                            // PCNT_COMPLETION. For example, percentage 0,
                                            // weightage 30 and quantity 5 give 30; a zero or
                                            // negative value counts as not given.
                                            if (dRulePctCompletion > 0) oDrRow["COMPLETION_PERCENTAGE"] = dRulePctCompletion;
                                            else if (dRuleWeightage > 0) oDrRow["COMPLETION_PERCENTAGE"] = dRuleWeightage;
                                            else if (dRuleQty > 0) oDrRow["COMPLETION_PERCENTAGE"] = dRuleQty;
                                            else oDrRow["COMPLETION_PERCENTAGE"] = oDrRuleSet[iSetCount]["PCNT_COMPLETION"];
                                            oDsNuclues.Tables["INPUT_RULE_CREATE"].Rows.Add(oDrRow);
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex) { sErr = ex.Message; return -1; }
            finally
            {
                gArrsSql = null;
                oForecastDate = null;
                oPlanDate = null;
                sScheduleCode = string.Empty;
                oDsRuleSet = null; oDrRow = null; oDrRuleSet = null;
                oDocTools = null;
            }

        }
        /// <summary>
        /// Appends one reason row for a task to oDtReason. When the caller passes null, the table
        /// is created with TASK_ID, TASK_NAME, STATUS and DESCRIPTION columns, and because the
        /// parameter is by reference, the caller's variable then holds that table for later calls.
        /// </summary>
        void DefineErrors(ref DataTable oDtReason, DataRow oDrSelRow, string sStatus, string sErr)
        {
            if (oDtReason == null)
            {
                oDtReason = new System.Data.DataTable();
                // Columns added without a type default to string.
                oDtReason.Columns.Add("TASK_ID");
                oDtReason.Columns.Add("TASK_NAME");
                oDtReason.Columns.Add("STATUS");
                oDtReason.Columns.Add("DESCRIPTION");
                oDtReason.AcceptChanges();
            }
            // oDrSelRow must carry TASK_ID and TASK_NAME columns; their values are copied as they
            // are.
            DataRow oDrRow = oDtReason.NewRow();
            oDrRow["TASK_ID"] = oDrSelRow["TASK_ID"];
            oDrRow["TASK_NAME"] = oDrSelRow["TASK_NAME"];
            oDrRow["STATUS"] = sStatus;
            oDrRow["DESCRIPTION"] = sErr;
            oDtReason.Rows.Add(oDrRow);
            // Committing after each add leaves every reason row in the Unchanged state.
            oDtReason.AcceptChanges();
        }

        /// <summary>
        /// Fills oDsWFStages with two tables for the order behind WbsId: table 0 holds its workflow
        /// stage templates, and table 1 holds its plan template criteria. Returns 1 when stages
        /// exist, 0 when table 0 is empty, and -1 with sErr set on failure.
        /// </summary>
        private int GetWFStageFromProject(ref DataSet oDsWFStages, ref string sErr)
        {
            string[] gArrsSql = new string[2];
            int iResult = -1, iCnt = 1;
            try
            {

                // The placeholder values -1 PLAN_ID, -1 TASK_ID and ROW_STATUS 'A' present each
                // template stage as a new row not yet tied to a task. SL_NO_ORIGINAL is kept as
                // ORD_PLN_SL_NO because SL_NO is renumbered below.
                gArrsSql[0] = "*, SELECT DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, STAGE_NAME, OT.DESCRIPTION, 'A' ROW_STATUS," +
                              "WF_TEAM_ID, PLAN_DATE,PLAN_COMP_DATE,PCNT_COMPLETION AS COMPLETION_PERCENTAGE , OT.STATUS_CODE," +
                            "OT.APP_STAT_CODE,SL_NO_ORIGINAL AS ORD_PLN_SL_NO, RULE_ID,  OT.RULE_SET_ID, WF_TEAM_ID, USER_REV_NO, INT_APPR_STATUS_CODE," +
                                " RS.RULE_SET_NAME + '-'+OT.DESCRIPTION RULE_SET_DESCRIPTION " +
                                " FROM ORDER_WFPLAN_TEMPLATE OT " +
                                " INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID " +
                                " INNER JOIN ORDER_RULE_SET RS ON RS.RULE_SET_ID = OT.RULE_SET_ID " +
                                " WHERE WH.WBS_ID = " + WbsId + " ORDER BY SL_NO ";
                // Criteria rows carry the same -1 TASK_ID and 'A' status, and they are not
                // renumbered.
                gArrsSql[1] = "*,SELECT -1 TASK_ID, SL_NO, CRITERIA_TYPE, CRITERIA_CODE,RULE_ID,RULE_SET_ID, 'A' ROW_STATUS " +
                    "FROM ORDER_PLAN_TEMPLATE_DTL PT " +
                    " INNER JOIN WBS_HEADER WD ON WD.ORDER_ID = PT.PROJECT_ID WHERE WBS_ID =" + WbsId;

                iResult = oTools.GetData(oTools.Native, gArrsSql, ref oDsWFStages, ref sErr);
                if (iResult != 1) throw new Exception(sErr);
                if (oDsWFStages != null && oDsWFStages.Tables.Count > 0 && oDsWFStages.Tables[0].Rows.Count > 0)
                {
                    // Renumbers stages 1, 2, 3 in the query's SL_NO order; for example, template
                    // numbers 10, 20, 40 become 1, 2, 3, while ORD_PLN_SL_NO keeps 10, 20, 40.
                    foreach (DataRow oRow in oDsWFStages.Tables[0].Rows)
                    {
                        oRow["SL_NO"] = iCnt;
                        iCnt += 1;
                    }
                    // AcceptChanges makes the renumbered rows read as unchanged, so the new
                    // numbers become their original values.
                    oDsWFStages.AcceptChanges();
                }
                else
                {
                    // 0 means no stages, even when table 1 returned criteria rows.
                    return 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
        }
        /// <summary>
        /// Starts a process on the path shown in the link label, in a maximized window; an empty
        /// text, or a path with no existing file, does nothing.
        /// </summary>
        private void lnlFilepath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string sPath = string.Empty;
            try
            {
                if (lnlFilepath.Text.Length > 0)
                {

                    sPath = lnlFilepath.Text;

                    if (File.Exists(sPath) == true)
                    {
                        ProcessStartInfo oInfo = new ProcessStartInfo();
                        oInfo.FileName = sPath;
                        oInfo.WindowStyle = ProcessWindowStyle.Maximized;
                        Process p = Process.Start(oInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is logged, and a failure of the logging itself is swallowed, so the
                // click handler never lets an exception escape.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "lnlFilepath_LinkClicked");
                }
                catch
                {
                    // ignore the exception
                }
            }
            finally
            {

            }
        }

        /// <summary>
        /// Hands the work to SelectImportFile and logs any error it raises instead of letting it
        /// escape the handler.
        /// </summary>
        private void btnBrowseFile3_Click(object sender, EventArgs e)
        {
            try
            {
                SelectImportFile();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch
                {
                    // ignore the exception
                }
            }
        }

        /// <summary>
        /// Clears oDsCustCommon, suspends the validation and import-result threads if they are
        /// still alive, and drops the reference to the import-result thread; an error on the way is
        /// logged.
        /// </summary>
        private void frmImportWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                oDsCustCommon = null;
                if (oValidateThread != null && oValidateThread.IsAlive)
                    oValidateThread.Suspend();

                
                if (oTHProcessImportResult != null)
                {
                    if (oTHProcessImportResult.IsAlive)
                        oTHProcessImportResult.Suspend();
                }
                
                oTHProcessImportResult = null;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "frmImportWizard_FormClosed", this.Name, "ImportWizard");
            }
            finally
            {

            }
        }

        /// <summary>
        /// Next on the current wizard page is allowed only while the text box is not empty; any
        /// character, including a space, counts.
        /// </summary>
        private void txtProjectID7_TextChanged(object sender, EventArgs e)
        {
            if (txtProjectID7.Text != string.Empty)
            {
                wizardControl.SelectedPage.AllowNext = true;
            }
            else
            {
                wizardControl.SelectedPage.AllowNext = false;
            }
        }
    }
}
