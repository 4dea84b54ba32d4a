/*
 * Copies each task row prepared from an imported sheet into the TASKS table of a dataset, turning
 * sheet text into the values the TASKS columns expect. For every new task, a fresh TASKS row is
 * filled by walking each TASKS column and choosing a rule in a switch. Ids are copied as they are,
 * and mapped sheet values are read from columns whose names end in "\W". Codes and Y/N text become
 * numbers, and level, summary flag and document count are derived; the WBS id, login name and
 * current date are stamped on. The serial number passed by reference is handed out one per task,
 * and each row is added and committed before the next; if any row fails, rows added by this call
 * are removed, the serial number is reset, a message is shown and the exception is rethrown.
 */
using System;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;
using WMsg;
using DevExpress.XtraGrid.Columns;

using MsgMgr = WMsg.MsgManager;
using Shared;
using Utilities;
using SpreadsheetGear;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region Import to WBS Prepare Data Structure According DB
        /// <summary>
        /// Function to MapData from Sheet to WBS Template as per the Column Mapped
        /// In Iteration of Data Rows
        /// </summary>
        /// <param name="oDsSource"></param>
        /// <param name="oDtNewTasks"></param>
        /// <param name="oDtNewDocs"></param>
        /// <param name="iSerialNo"></param>
        private void MappingDataintoNucleus(ref DataSet oDsSource, DataTable oDtNewTasks, DataTable oDtNewDocs, ref int iSerialNo)
        {
            // iTasklevel and iParntId hold the length of the task serial text with and without its
            // dots; their difference is the task depth (see TASK_LEVEL).
            int iTasklevel = 0, iParntId = 0;
            // Both start values exist only for the rollback in the catch block; -1 means the TASKS
            // count was never read, so the catch removes nothing in that case.
            int iStartSerialNo = iSerialNo, iStartRowCount = -1;
            string strTemp = "";
            DataRow rTasksDR;
            DataRow[] rTasks = null;
            string[] strVals; string strTemp1;
            try
            {
                // Counted before any row is added, so the catch block can trim TASKS back to
                // exactly this many rows.
                iStartRowCount = oDsSource.Tables["TASKS"].Rows.Count;
                //update the task sheet        
                for (int i = 0; i < oDtNewTasks.Rows.Count; i++)
                {
                    // NewRow starts the row with the table's column defaults; any column that no
                    // case below writes keeps that default.
                    rTasksDR = oDsSource.Tables["TASKS"].NewRow();
                    // Columns are handled in table order, and the WF_TEAM_NAME case reads
                    // WF_TEAM_ID from this same new row, so it sees a value only if WF_TEAM_ID
                    // comes earlier in TASKS.
                    for (int j = 0; j < oDsSource.Tables["TASKS"].Columns.Count; j++)
                    {
                        string strColumn = oDsSource.Tables["TASKS"].Columns[j].ColumnName;

                        // The RULE_SET_ID case below indexes the source column directly, and a
                        // DataRow indexer throws ArgumentException for an unknown column, so the
                        // column is skipped and keeps its default when the source lacks it.
                        if (strColumn == "RULE_SET_ID" && !(oDtNewTasks.Columns.Contains(strColumn)))
                            continue;

                        switch (strColumn)
                        {
                            // Key and lookup ids come from source columns with the plain name, not
                            // the "\W" sheet columns, and are copied without conversion.
                            case "TASK_ID":
                            case "PARENT_ID":
                            case "TASK_CAT_ID":
                            case "WF_TEAM_ID":
                            case "DOC_WF_TEAM_ID":
                            case "AREACODE_ID":
                            case "STRUCTURE_ID":
                            case "RULE_SET_ID":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn];
                                break;
                            case "WBS_ID":
                                rTasksDR[strColumn] = WbsId;
                                break;
                            // Post-increment: with iSerialNo at 10 and three tasks, the rows get
                            // 10, 11 and 12 and the caller is left holding 13.
                            case "SLNO":
                                rTasksDR[strColumn] = iSerialNo++;
                                break;
                            case "STATUS":
                                //Task Status Should Get From Task Status Internal
                                strTemp = oDtNewTasks.Rows[i]["TASK_STATUS_INTERNAL"].ToString().ToUpper().Trim();
                                if (strTemp == "CR")
                                { rTasksDR["STATUS"] = (int)Status.CR; }
                                else if (strTemp == "AP")
                                { rTasksDR["STATUS"] = (int)Status.AP; }
                                else if (strTemp == "WI")
                                { rTasksDR["STATUS"] = (int)Status.WI; }
                                else if (strTemp == "RE")
                                { rTasksDR["STATUS"] = (int)Status.RE; }
                                else if (strTemp == "CO")
                                { rTasksDR["STATUS"] = (int)Status.CO; }
                                else
                                { rTasksDR["STATUS"] = (int)Status.CR; }
                                break;
                            case "IS_SUMMARY":
                                //By Default Is_summary tick at the time of import All Parent Task with sub task
                                rTasks = oDtNewTasks.Select("PARENT_ID=" + oDtNewTasks.Rows[i]["TASK_ID"].ToString());
                                rTasksDR["IS_SUMMARY"] = rTasks.Length == 0 ? 0 : 1;
                                break;
                            case "TASK_REVNO":
                            case "TASK_NAME":
                            case "TASK_CODE":
                            case "REMARKS":
                            case "APR_REQ_CODE":
                            case "CLIENT_REF":
                            case "WORKSPACE_USER":
                                // These text fields are copied unchanged from the sheet column of
                                // the same name plus "\W".
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn + "\\W"];
                                break;
                            case "PERCENT_COMPLETED":
                                // DBNull.Value.ToString() is "", so the first test already sends
                                // both empty text and a null cell to DBNull.
                                if (oDtNewTasks.Rows[i]["PERCENT_COMPLETED\\W"].ToString().Equals("") || oDtNewTasks.Rows[i]["PERCENT_COMPLETED\\W"] == DBNull.Value)
                                    rTasksDR[strColumn] = DBNull.Value;
                                else
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn + "\\W"];
                                break;
                            case "SCH_START_DATE":
                            case "SCH_FINISH_DATE":
                            case "ACT_START_DATE":
                            case "INTR_START_DATE":
                            case "INTR_FINISH_DATE":
                            case "PLAN_START_DATE":
                            case "PLAN_FINISH_DATE":
                                // Null or blank cells become DBNull; anything else is parsed as a
                                // date.
                                if (oDtNewTasks.Rows[i][strColumn + "\\W"] != DBNull.Value && oDtNewTasks.Rows[i][strColumn + "\\W"].ToString().Trim() != "")
                                {
                                    // Convert.ToDateTime parses with the current culture; text it
                                    // cannot read throws FormatException, which the catch block
                                    // turns into a full rollback of this call.
                                    rTasksDR[strColumn] = Convert.ToDateTime(oDtNewTasks.Rows[i][strColumn + "\\W"].ToString());
                                }
                                else
                                {
                                    rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;
                            case "CATE_CODE":
                                // The sheet names differ from the table here: DOC_CAT feeds
                                // CATE_CODE and DOC_TYPE feeds DOC_TYPE_CODE below.
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["DOC_CAT\\W"];
                                break;
                            case "DOC_TYPE_CODE":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["DOC_TYPE\\W"];
                                break;
                            case "CUST_WEIGHTAGE":
                                // An empty or null weight becomes 1; any other value is copied as
                                // is.
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn + "\\W"].ToString() != "" ? oDtNewTasks.Rows[i][strColumn + "\\W"] : 1;
                                break;
                            case "PRIORITY":
                                if (oDtNewTasks.Rows[i]["PRIORITY\\W"].ToString() != "")
                                {
                                    // Only the first character counts, upper-cased: "low" or "0"
                                    // gives 0, "High" or "2" gives 2, and anything else, such as
                                    // "Medium", gives 1.
                                    strTemp = oDtNewTasks.Rows[i]["PRIORITY\\W"].ToString().Substring(0, 1).ToUpper().Trim();
                                    if (strTemp == "L" || strTemp == "0")
                                    { rTasksDR["PRIORITY"] = 0; }
                                    else if (strTemp == "H" || strTemp == "2")
                                    { rTasksDR["PRIORITY"] = 2; }
                                    else
                                    { rTasksDR["PRIORITY"] = 1; }
                                }
                                else
                                {
                                    // An empty priority cell takes the LOW enum value instead of
                                    // going through the letter rules.
                                    rTasksDR["PRIORITY"] = (int)PriorityValue.LOW;
                                }
                                break;
                            case "STATUS_UPDATE_METHOD":
                                // The method is derived from the team id, not from a sheet column:
                                // empty or "1" gives 0, any other id gives 1.
                                strTemp = oDtNewTasks.Rows[i]["WF_TEAM_ID"].ToString().ToUpper().Trim();
                                if (strTemp == "" || strTemp == "1")
                                    rTasksDR["STATUS_UPDATE_METHOD"] = 0;
                                else
                                    rTasksDR["STATUS_UPDATE_METHOD"] = 1;
                                break;
                            case "IS_MILESTONE":
                                if (oDtNewTasks.Rows[i]["IS_MILESTONE\\W"].ToString() != "")
                                {
                                    // First character only, upper-cased: "yes" gives 1, "No" or
                                    // "x" gives 0, and an empty cell gives 0 below.
                                    rTasksDR["IS_MILESTONE"] = oDtNewTasks.Rows[i]["IS_MILESTONE\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0;
                                }
                                else
                                {
                                    rTasksDR["IS_MILESTONE"] = 0;
                                }
                                break;
                            case "IS_CUST_SCH":
                                // formatting tha Values as per the DB Structure
                                if (oDtNewTasks.Rows[i]["IS_CUST_SCH\\W"].ToString() != "")
                                {
                                    // Same first-letter Y rule as IS_MILESTONE.
                                    rTasksDR["IS_CUST_SCH"] = oDtNewTasks.Rows[i]["IS_CUST_SCH\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0;
                                }
                                else
                                {
                                    rTasksDR["IS_CUST_SCH"] = 0;
                                }
                                break;
                            case "IS_DOCUMENTTASK":
                                // formatting tha Values as per the DB Structure
                                if (oDtNewTasks.Rows[i]["IS_DOCUMENTTASK\\W"].ToString() != "")
                                {
                                    // Same first-letter Y rule as IS_MILESTONE.
                                    rTasksDR["IS_DOCUMENTTASK"] = oDtNewTasks.Rows[i]["IS_DOCUMENTTASK\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0;
                                }
                                else
                                {
                                    rTasksDR["IS_DOCUMENTTASK"] = 0;
                                }
                                break;
                            case "IS_EXPORTABLE":
                                // Imported tasks are always marked not exportable, whatever the
                                // sheet says.
                                rTasksDR["IS_EXPORTABLE"] = 0;
                                break;
                            case "APP_STATUS_CODE":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["APR_STAT_CODE\\W"];
                                break;
                            case "RECIVE_BACK_ON":
                                // A null cell or non-blank text is copied as is, with no date
                                // parsing, so the TASKS column type does the conversion; only
                                // whitespace-only text is replaced by DBNull.
                                if (oDtNewTasks.Rows[i]["RECV_BACK_DATE\\W"] == DBNull.Value || oDtNewTasks.Rows[i]["RECV_BACK_DATE\\W"].ToString().Trim() != "")
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["RECV_BACK_DATE\\W"];
                                }
                                else
                                {
                                    rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;
                            case "DOC_ORGIN_CODE":
                                if (oDtNewTasks.Rows[i]["DOC_ORGIN_NAME\\W"].ToString() != "")
                                {
                                    // The code is the first letter of the origin name,
                                    // upper-cased, so "internal" gives "I"; an empty name stores
                                    // "" rather than DBNull.
                                    strTemp = oDtNewTasks.Rows[i]["DOC_ORGIN_NAME\\W"].ToString().Substring(0, 1).ToUpper();
                                    rTasksDR["DOC_ORGIN_CODE"] = strTemp != "" ? (object)strTemp : DBNull.Value;
                                }
                                else
                                {
                                    rTasksDR["DOC_ORGIN_CODE"] = "";
                                }
                                break;
                            case "ORGIN_NAME_CODE":
                                // The value is cut at the first "(": "Client (C)" stores "Client "
                                // with its trailing space. Text that starts with "(" gives an
                                // empty part and stores DBNull. An empty cell writes nothing, so
                                // the column keeps its default.
                                if (oDtNewTasks.Rows[i]["DOC_ORGIN_CODE\\W"].ToString() != string.Empty)
                                {
                                    strTemp1 = oDtNewTasks.Rows[i]["DOC_ORGIN_CODE\\W"].ToString();
                                    strVals = oDtNewTasks.Rows[i]["DOC_ORGIN_CODE\\W"].ToString().Split('(');
                                    rTasksDR[strColumn] = strVals[0] != "" ? (object)strVals[0] : DBNull.Value;
                                }
                                break;
                            case "CLOSED_ON":
                            case "ACT_FINISH_DATE":
                                // Both CLOSED_ON and ACT_FINISH_DATE come from COMPLETED_ON, with
                                // the same null-or-non-blank copy rule as RECIVE_BACK_ON.
                                if (oDtNewTasks.Rows[i]["COMPLETED_ON\\W"] == DBNull.Value || oDtNewTasks.Rows[i]["COMPLETED_ON\\W"].ToString().Trim() != "")
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["COMPLETED_ON\\W"];
                                }
                                else
                                {
                                    rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;
                            case "CLOSED_BY":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["COMPLETED_BY\\W"];
                                break;
                            case "CONTRIBUTION_TO_PROJECT":
                                if (oDtNewTasks.Rows[i]["CONTRIBUTION_TO_PROJECT\\W"].ToString().Equals("") || oDtNewTasks.Rows[i]["CONTRIBUTION_TO_PROJECT\\W"] == DBNull.Value)
                                    rTasksDR[strColumn] = DBNull.Value;
                                else
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["CONTRIBUTION_TO_PROJECT\\W"];
                                break;
                            case "BUDGETED_COST":
                            case "KEY_TASK_ID":
                            case "BASELINE_START_DATE":
                            case "BASELINE_FINISH_DATE":
                            case "BASELINE_DURATION":
                            case "CHECKLIST_ID":
                            case "REV_REQ":
                            case "IS_DELAYED":
                                // These fields are never taken from the sheet; each import starts
                                // them as null.
                                rTasksDR[strColumn] = DBNull.Value;
                                break;
                            case "DOC_NO":
                                rTasksDR["DOC_NO"] = oDtNewTasks.Rows[i]["DOC_NO\\W"];
                                break;
                            case "HAS_DOCUMENT":
                                // Stores the number of new document rows for this task, not a 0/1
                                // flag; the same numeric-filter rule as IS_SUMMARY applies.
                                rTasks = oDtNewDocs.Select("TASK_ID=" + oDtNewTasks.Rows[i]["TASK_ID"].ToString());
                                rTasksDR["HAS_DOCUMENT"] = rTasks.Length;
                                break;
                            case "TASK_LEVEL":
                                strTemp = oDtNewTasks.Rows[i]["TASK_SL_NO\\W"].ToString();
                                // Depth is the number of dots in the serial text: "1.2.3" has
                                // length 5, and "123" has length 3, so the level is 2.
                                iTasklevel = strTemp.Length;
                                strTemp = strTemp.Replace(".", "");
                                iParntId = strTemp.Length;
                                // checking whether the task is inserting under master or not 
                                if (iParentTaskIdForSubTasks > 0 && (iParentTaskLevel >= 0))
                                    rTasksDR["TASK_LEVEL"] = iTasklevel - iParntId + iParentTaskLevel + 1;
                                else
                                    rTasksDR["TASK_LEVEL"] = iTasklevel - iParntId;
                                break;
                            case "LAST_EDITED_BY":
                                // Every imported row is stamped with the current login name and
                                // the date from oWBSTools.
                                rTasksDR[strColumn] = oTools.LoginName;
                                break;
                            case "LAST_EDITED_ON":
                                rTasksDR[strColumn] = oWBSTools.GetDate();
                                break;
                            case "ROW_STATUS":
                                // Row Status Change To A
                                rTasksDR[strColumn] = "A";
                                break;
                            case "WF_TEAM_NAME":
                                // The team name is copied only when the team id on this row is set
                                // and above the manual update method value; otherwise the column
                                // keeps its default.
                                if (rTasksDR["WF_TEAM_ID"].ToString() != string.Empty && Convert.ToInt32(rTasksDR["WF_TEAM_ID"].ToString()) > (int)StatusUpdationMethod.STATUSUPDATE_MANUAL)
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["WF_TEAM_NAME\\W"];
                                break;
                            case "APR_REQ_DESC":
                                // The description columns reuse the code columns' sheet text:
                                // APR_REQ_CODE for APR_REQ_DESC and DOC_ORGIN_CODE for
                                // DOC_ORG_DESC.
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["APR_REQ_CODE\\W"];
                                break;
                            case "DOC_ORG_DESC":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["DOC_ORGIN_CODE\\W"];
                                break;
                            case "GENO_KEY":
                                // GENO_KEY and DOC_GENO_KEY are read from plain-named source
                                // columns, while the genealogy strings come from the "\W" sheet
                                // columns.
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["GENO_KEY"];
                                break;
                            case "GENEALOGY_STRING":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["TASK_GENEALOGY\\W"];
                                break;
                            case "DOC_GENEALOGY":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["DOC_GENO_KEY"];
                                break;
                            case "DOC_GENEALOGY_STRING":
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["DOCUMENT_GENEALOGY\\W"];
                                break;
                            case "APPROVED_BY": //Approved on and By 
                                // Approval fields come from the sheet's SCHEDULED_BY and
                                // SCHEDULED_ON columns, and release fields from Issued_BY and
                                // Issued_ON, using the same null-or-non-blank rule for dates.
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["SCHEDULED_BY\\W"];
                                break;
                            case "APPROVED_ON":
                                if (oDtNewTasks.Rows[i]["SCHEDULED_ON\\W"] == DBNull.Value || oDtNewTasks.Rows[i]["SCHEDULED_ON\\W"].ToString().Trim() != "")
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["SCHEDULED_ON\\W"];
                                }
                                else
                                {
                                    rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;
                            case "RELEASED_BY": //Released on and By
                                rTasksDR[strColumn] = oDtNewTasks.Rows[i]["Issued_BY\\W"];
                                break;
                            case "RELEASED_ON":
                                if (oDtNewTasks.Rows[i]["Issued_ON\\W"] == DBNull.Value || oDtNewTasks.Rows[i]["Issued_ON\\W"].ToString().Trim() != "")
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i]["Issued_ON\\W"];
                                }
                                else
                                {
                                    rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;

                            default:
                                // Columns with no explicit case look first for a source column of
                                // the same name, then for the "\W" sheet column.
                                if (oDtNewTasks.Columns.Contains(strColumn))
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn];
                                }
                                else if (oDtNewTasks.Columns.Contains(strColumn + "\\W")) //Replacing Columns Name with Col\W
                                {
                                    rTasksDR[strColumn] = oDtNewTasks.Rows[i][strColumn + "\\W"];
                                }
                                else
                                {
                                    // With no source at all, int and decimal columns get 0 and
                                    // string or DateTime columns get DBNull; columns of any other
                                    // type keep the NewRow default.
                                    if (oDsSource.Tables["TASKS"].Columns[j].DataType == typeof(int) || oDsSource.Tables["TASKS"].Columns[j].DataType == typeof(decimal))
                                        rTasksDR[strColumn] = 0;
                                    else if (oDsSource.Tables["TASKS"].Columns[j].DataType == typeof(string) || oDsSource.Tables["TASKS"].Columns[j].DataType == typeof(DateTime))
                                        rTasksDR[strColumn] = DBNull.Value;
                                }
                                break;
                        }
                    }
                    // Each row is added as soon as it is built, so a later failure leaves earlier
                    // rows in TASKS until the catch removes them.
                    oDsSource.Tables["TASKS"].Rows.Add(rTasksDR);
                    // AcceptChanges marks every row in the dataset as unchanged, not only this
                    // one, so rows added here are not seen as Added by later change tracking; this
                    // is why the catch removes rows by count instead of rejecting changes.
                    oDsSource.AcceptChanges();
                    // The form is repainted after each row while the loop runs.
                    this.Refresh();
                }
            }
            catch (Exception exp)
            {
                // One failure stops the loop. Rows already added to TASKS are removed, the serial
                // number is restored, the user sees the message and the exception is passed on.
                if (iStartRowCount >= 0)
                {
                    // Rows are removed from the end until TASKS is back to its count from before
                    // the loop, which undoes every row this call added.
                    while (oDsSource.Tables["TASKS"].Rows.Count > iStartRowCount)
                        oDsSource.Tables["TASKS"].Rows.RemoveAt(oDsSource.Tables["TASKS"].Rows.Count - 1);
                }
                iSerialNo = iStartSerialNo;
                // The text shows the looked-up message, a blank line, and the exception's own
                // message.
                MessageBox.Show(oTools.GetMessage(MsgMgr.GetMessage("M_6022"), 2100149, true) + "\n\n" + exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                throw;
            }
            finally
            {
                // Only the local references are cleared here; rows already in TASKS are not
                // touched.
                rTasksDR = null;
                rTasks = null;
                strTemp1 = null;
                strVals = null;
            }
        }

        #endregion
    }
}
