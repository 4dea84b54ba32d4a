/*
 * Helpers of the import wizard form that prepare imported spreadsheet data held in DataSets. One
 * copies an incoming DataSet into the form's oDsUpdateErrors field. One turns selected
 * document-number columns into strings through ColumnToString. One checks TASK_ID values, marking
 * blank, non-numeric or repeated identifiers in the EWI and TYPE1 columns. One uploads the
 * distinct task IDs, each tagged with the current login, to WBS_BULK_UPDATE_TASKIDS.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Data;
using System.Data;

namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
        /// <summary>
        /// Copies the whole DataSet, schema and rows, into oDsUpdateErrors; a failure is shown in a
        /// message box, and CallGarbageCollector runs in finally whether or not the copy succeeds.
        /// </summary>
        private void FetchWBSFromExcel(ref DataSet oDsTemp)
        {
            try
            {
                oDsUpdateErrors = new DataSet();
                oDsUpdateErrors = oDsTemp.Copy();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                CallGarbageCollector();
            }
        }
        /// <summary>
        /// Each of the four columns is converted only when Tables[0] has it and its type is not
        /// already string; any exception is logged rather than thrown, so the caller keeps whatever
        /// conversions finished before the failure.
        /// </summary>
        private void ConvertColumnToString(ref DataSet oDsString)
        {
            try
            {
                if (oDsString.Tables[0].Columns.Contains("DOC_NO") && oDsString.Tables[0].Columns["DOC_NO"].DataType != Type.GetType("System.String"))
                    ColumnToString(ref oDsString, "DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("VENDOR_DOC_NO") && oDsString.Tables[0].Columns["VENDOR_DOC_NO"].DataType != Type.GetType("System.String"))
                    ColumnToString(ref oDsString, "VENDOR_DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("CLIENT_DOC_NO") && oDsString.Tables[0].Columns["CLIENT_DOC_NO"].DataType != Type.GetType("System.String"))
                    ColumnToString(ref oDsString, "CLIENT_DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("SHEET_NO") && oDsString.Tables[0].Columns["SHEET_NO"].DataType != Type.GetType("System.String"))
                    ColumnToString(ref oDsString, "SHEET_NO");
            }
            catch (Exception e)
            {
                oTools.ErrorLog(e.ToString(), e.Message, "ConvertColumnToString", this.Name, " frmExportToWBS");
            }
        }
        /// <summary>
        /// Returns the number of flagged rows, 0 when none or the table is empty, or -1 with the
        /// message in sEror if anything throws. Flagged rows get their EWI text set and TYPE1 set
        /// to 2; EWI must already exist, TYPE1 is added where the sheet has none (a spreadsheet).
        /// </summary>
        private int FindDuplicateTaskId(ref DataSet oDs, ref string sEror)
        {
            int iErrors = 0;
            DataRow[] oRowsFound = null;
            try
            {
                // TYPE1 is added as an int column when absent, but EWI is not, so a table without
                // EWI throws on the first flagged row and the method returns -1.
                if (!oDs.Tables[0].Columns.Contains("TYPE1")) oDs.Tables[0].Columns.Add("TYPE1", typeof(int));
                for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                {
                    // The blank test runs first, so empty or whitespace-only IDs never reach
                    // IsNumeric; each message overwrites any earlier EWI text on that row.
                    if (oDs.Tables[0].Rows[i]["TASK_ID"].ToString().Trim().Equals(string.Empty))
                    {
                        oDs.Tables[0].Rows[i]["EWI"] = "Task Identifier cannot be left as blank";
                        oDs.Tables[0].Rows[i]["TYPE1"] = 2;
                        iErrors = iErrors + 1;
                    }
                    else
                    {
                        if (!Shared.Tools.IsNumeric(oDs.Tables[0].Rows[i]["TASK_ID"].ToString().Trim()))
                        {
                            oDs.Tables[0].Rows[i]["EWI"] = "Task Identifier must be a number ; ";
                            oDs.Tables[0].Rows[i]["TYPE1"] = 2;
                            iErrors = iErrors + 1;
                        }
                        else
                        {
                            // The filter matches the row's TASK_ID text against the whole table,
                            // so every copy of a repeated ID is flagged: two rows holding 5 give
                            // two errors, not one.
                            oRowsFound = oDs.Tables[0].Select("TASK_ID='" + oDs.Tables[0].Rows[i]["TASK_ID"].ToString() + "'");
                            if (oRowsFound.Length > 1)
                            {
                                oDs.Tables[0].Rows[i]["EWI"] = "Task Identifier cannot be duplicated";
                                oDs.Tables[0].Rows[i]["TYPE1"] = 2;
                                iErrors = iErrors + 1;
                            }
                        }
                    }
                }
                return iErrors;
            }
            catch (Exception exp)
            {
                sEror = exp.Message;
                return -1;
            }
            finally
            {
                oRowsFound = null;
            }
        }
        private void GetTaskIDsString(DataSet oDsLoc)
        {
            oDsTaskIds = new DataSet();
            oDsTaskIds = oDsLoc.Copy();
            string sErrorLoc = string.Empty;
            string[] sSQLs = new string[1];
            string[] sSQLErrors = new string[1];
            DataTable mDataTable = new DataTable();
            DataColumn oDC = null;
            try
            {
                // ToTable(true, ...) keeps one row per distinct TASK_ID, so an ID that appears on
                // several sheet rows is uploaded once.
                mDataTable = new DataView(oDsLoc.Tables[0]).ToTable(true, new string[] { "TASK_ID" });
                oDsTaskIds = new DataSet();
                oDsTaskIds.Tables.Add(mDataTable);
                oDsTaskIds.AcceptChanges();
                if (!oDsTaskIds.Tables[0].Columns.Contains("LOGIN_ID"))
                {
                    oDC = new DataColumn();
                    oDC.ColumnName = "LOGIN_ID";
                    oDC.DataType = typeof(string);
                    // DefaultValue makes every task ID row carry the current login, which is what
                    // the DELETE below filters on.
                    oDC.DefaultValue = sLoginId;
                    oDsTaskIds.Tables[0].Columns.Add(oDC);
                    oDsTaskIds.Tables[0].AcceptChanges();
                }
                // The login passes through CompileSQL before it is embedded in the DELETE, which
                // clears only this login's earlier rows.
                sSQLs[0] = "DELETE FROM WBS_BULK_UPDATE_TASKIDS WHERE LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "'";
                // BulkCopy signals success with 1; any other result is raised with the error text
                // it wrote into sErrorLoc.
                if (oTools.BulkCopy(oDsTaskIds, sSQLs, sSQLErrors, "WBS_BULK_UPDATE_TASKIDS", ref sErrorLoc) != 1)
                    throw new Exception(sErrorLoc);
            }
            catch (Exception exp)
            {
                // Every failure reaches the caller as a new Exception carrying only the original
                // message.
                throw new Exception(exp.Message);
            }
            finally
            {
                sErrorLoc = null;
                sSQLs = null;
                oDC = null;
            }
        }
    }
}
