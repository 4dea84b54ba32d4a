/*
 * Finishes a spreadsheet import after validation for the import wizard form. It first shortens
 * over-long text cells in the first table of oDsWrenchVsExcel so each fits a fixed length. Then it
 * hands the rows to UpdateBulkImportBasedOnNucleus, either in one call or in numbered batches.
 * Batch mode registers the batch size with a back-end cache and tags each sheet row with a 1-based
 * RecordCount. It also carries forward the rows returned by earlier batches, so later rows can
 * have their parent reference swapped for a returned TASK_ID. lProcessStatus, set by the last
 * back-end call or left at -1 when errors stop the import, picks the fail or success wizard page,
 * and a finally block runs one of the closing page routines. SelectedPageMainFailBulkImportFinally
 * moves the wizard to the completion page, marshalling itself onto the control's thread when
 * needed.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using Shared;
using Nucleus_GateWay;
using Utilities;
using System.Data.OleDb;
using System.Data.SqlClient;
using WMsg;
using SpreadsheetGear;
using System.Xml.Serialization;
using DevExpress.XtraTreeList;
using System.Linq;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {

        #region Main Sucess

        /// <summary>
        /// vbErrorFreeValidation, together with the skip-errors checkbox, decides whether any rows
        /// reach the back end. iWarnCount is passed on to ValidatingStatus.
        /// </summary>
        public void ProcessImportResult(bool vbErrorFreeValidation, Int64 vlErrorCount, int iWarnCount)
        {
            // Stays -1 when errors stop the import. Only a value of 1 from the back end leads to
            // the success page, so any other code counts as failure.
            int lProcessStatus = -1;
            DataRow[] drDoc = null;
            DataRow[] drRow = null;
            DataRow[] drLov = null;

            // Filled by reference from UpdateBulkImportBasedOnNucleus. Batch mode reads its
            // INPUT_MAIN table after each call.
            DataSet dsInbound = new DataSet();
            bool bIsThreadAborted = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                string sPathStr = string.Empty;
                ValidatingStatus(iWarnCount);
                oProgressManager.ClearAll();

                // Drops the references to the three validation threads before the import starts.
                oValidateThread = oValidateDocumentCustomThread = oValidateTaskCustomThread = null;
                // WBSTools is created once and reused on later runs; it receives oTools by
                // reference.
                if (oWBSTools == null)
                    oWBSTools = new WBSTools(ref oTools);

                // The custom LOV table is attached only when it has more than five columns and at
                // least one row; otherwise oDsWrenchVsExcel keeps whatever CHAR_LOV table it
                // already holds.
                if (oDtCustomLov != null && oDtCustomLov.Columns.Count > 5 && oDtCustomLov.Rows.Count > 0)
                {

                    // Any earlier CHAR_LOV table is taken out first, so two tables of that name
                    // never end up in the set, which DataSet rejects.
                    if (oDsWrenchVsExcel.Tables.Contains("CHAR_LOV"))
                        oDsWrenchVsExcel.Tables.Remove("CHAR_LOV");
                    // A copy is added because a DataTable can belong to only one DataSet. The copy
                    // also keeps edits made here from reaching oDtCustomLov. It is appended after
                    // the existing tables.
                    oDsWrenchVsExcel.Tables.Add(oDtCustomLov.Copy());
                    oDsWrenchVsExcel.AcceptChanges();


                }
                // Receives error text by reference from the back-end calls below.
                string sErrMsg = string.Empty;
                #region " Text Length Validation"

                // Each block below follows one pattern for one column whose name ends in \W, and a
                // sheet without that column skips the block. A temporary expression column flags
                // values longer than the limit with 1. The flagged values are cut to the limit
                // minus three characters plus "...", so the result is exactly at the limit. Here
                // the limit is 255: a 300-character task name keeps its first 252 characters and
                // ends at 255.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_NAME"+"\\"+"W"))
                {

                    // The flag is computed for every row by the DataTable expression. A value of
                    // exactly 255 characters gives 0 and is left alone, since the test is strictly
                    // greater.
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_TASK_NAME", typeof(string), "IIF((LEN([TASK_NAME\\W]) > 255 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_TASK_NAME = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["TASK_NAME\\W"].ToString();
                            // Substring cannot overrun here, because only values longer than 255
                            // characters were selected.
                            sPathStr = sPathStr.Substring(0, 252);
                            sPathStr = sPathStr + "...";
                            drRow[axx]["TASK_NAME\\W"] = sPathStr;
                        }
                        // Commits the shortened values so the rows do not show as modified.
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    // The helper column must go before the next block adds its own and before the
                    // table is sent; otherwise the expression column would travel with the data.
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_TASK_NAME");
                }

                // DOC_NO\W is held to 100 characters: a 140-character value keeps its first 97
                // characters and gains the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("DOC_NO"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_DOC_NO", typeof(string), "IIF((LEN([DOC_NO\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_DOC_NO = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["DOC_NO\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["DOC_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_DOC_NO");
                }

                // TASK_CODE\W uses the same 100-character limit, cutting to 97 characters plus
                // "...".
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_CODE"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_TASK_CODE", typeof(string), "IIF((LEN([TASK_CODE\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_TASK_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["TASK_CODE\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["TASK_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_TASK_CODE");
                }

                // TASK_SL_NO\W is limited to 50 characters: a 60-character value becomes its first
                // 47 characters plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_SL_NO"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_TASK_SL_NO", typeof(string), "IIF((LEN([TASK_SL_NO\\W]) > 50 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_TASK_SL_NO = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["TASK_SL_NO\\W"].ToString().Substring(0, 47) + "...";
                            drRow[axx]["TASK_SL_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_TASK_SL_NO");
                }

                // PRIORITY\W follows the 50-character rule, keeping 47 characters when longer.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("PRIORITY"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_PRIORITY", typeof(string), "IIF((LEN([PRIORITY\\W]) > 50 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_PRIORITY = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["PRIORITY\\W"].ToString().Substring(0, 47) + "...";
                            drRow[axx]["PRIORITY\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_PRIORITY");
                }

                // CREATED_BY\W is limited to 16 characters: a 20-character name becomes its first
                // 13 characters plus "...", 16 in all.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("CREATED_BY"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_CREATED_BY", typeof(string), "IIF((LEN([CREATED_BY\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_CREATED_BY = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["CREATED_BY\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["CREATED_BY\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_CREATED_BY");

                }

                // SCHEDULED_BY\W uses the same 16-character limit as CREATED_BY\W.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("SCHEDULED_BY"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_SCHEDULED_BY", typeof(string), "IIF((LEN([SCHEDULED_BY\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_SCHEDULED_BY = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["SCHEDULED_BY\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["SCHEDULED_BY\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_SCHEDULED_BY");
                }

                // Issued_BY\W is limited to 16 characters, keeping 13 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("Issued_BY"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_Issued_BY", typeof(string), "IIF((LEN([Issued_BY\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_Issued_BY = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["Issued_BY\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["Issued_BY\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_Issued_BY");
                }

                // COMPLETED_BY\W is limited to 16 characters, keeping 13 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("COMPLETED_BY"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_COMPLETED_BY", typeof(string), "IIF((LEN([COMPLETED_BY\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_COMPLETED_BY = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["COMPLETED_BY\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["COMPLETED_BY\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_COMPLETED_BY");
                }

                // TASK_STATUS\W is limited to 50 characters; a 51-character status already
                // triggers the cut to 47 plus "...".
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_STATUS"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_TASK_STATUS", typeof(string), "IIF((LEN([TASK_STATUS\\W]) > 50 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_TASK_STATUS = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["TASK_STATUS\\W"].ToString().Substring(0, 47) + "...";
                            drRow[axx]["TASK_STATUS\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_TASK_STATUS");
                }

                // AREA_CODE\W is limited to 16 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("AREA_CODE"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_AREA_CODE", typeof(string), "IIF((LEN([AREA_CODE\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_AREA_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["AREA_CODE\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["AREA_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_AREA_CODE");
                }

                // PART_GROUP_CODE\W is limited to 16 characters, keeping 13 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("PART_GROUP_CODE"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_PART_GROUP_CODE", typeof(string), "IIF((LEN([PART_GROUP_CODE\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_PART_GROUP_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["PART_GROUP_CODE\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["PART_GROUP_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_PART_GROUP_CODE");
                }

                // PART_NO\W is limited to 100 characters, keeping 97 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("PART_NO"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_PART_NO", typeof(string), "IIF((LEN([PART_NO\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_PART_NO = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["PART_NO\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["PART_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_PART_NO");
                }

                // CLIENT_DOC_NO\W is limited to 100 characters, like DOC_NO\W.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("CLIENT_DOC_NO"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_CLIENT_DOC_NO", typeof(string), "IIF((LEN([CLIENT_DOC_NO\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_CLIENT_DOC_NO = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["CLIENT_DOC_NO\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["CLIENT_DOC_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_CLIENT_DOC_NO");
                }

                // VENDOR_DOC_NO\W is limited to 100 characters, like DOC_NO\W.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("VENDOR_DOC_NO"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_VENDOR_DOC_NO", typeof(string), "IIF((LEN([VENDOR_DOC_NO\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_VENDOR_DOC_NO = 1");

                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["VENDOR_DOC_NO\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["VENDOR_DOC_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_VENDOR_DOC_NO");
                }

                // SHEET_NO\W is limited to 16 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("SHEET_NO"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_SHEET_NO", typeof(string), "IIF((LEN([SHEET_NO\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_SHEET_NO = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["SHEET_NO\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["SHEET_NO\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_SHEET_NO");
                }

                // DOC_ORGIN_CODE\W is limited to 64 characters: a 70-character code keeps 61
                // characters plus "...".
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("DOC_ORGIN_CODE"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_DOC_ORGIN_CODE", typeof(string), "IIF((LEN([DOC_ORGIN_CODE\\W]) > 64 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_DOC_ORGIN_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["DOC_ORGIN_CODE\\W"].ToString().Substring(0, 61) + "...";
                            drRow[axx]["DOC_ORGIN_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_DOC_ORGIN_CODE");
                }

                // APR_REQ_CODE\W is limited to 16 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("APR_REQ_CODE"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_APR_REQ_CODE", typeof(string), "IIF((LEN([APR_REQ_CODE\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_APR_REQ_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["APR_REQ_CODE\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["APR_REQ_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_APR_REQ_CODE");
                }

                // APR_STAT_CODE\W is limited to 16 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("APR_STAT_CODE"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_APR_STAT_CODE", typeof(string), "IIF((LEN([APR_STAT_CODE\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_APR_STAT_CODE = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["APR_STAT_CODE\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["APR_STAT_CODE\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_APR_STAT_CODE");
                }

                // CLIENT_REF\W is limited to 128 characters: a 200-character reference keeps its
                // first 125 characters plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("CLIENT_REF"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_CLIENT_REF", typeof(string), "IIF((LEN([CLIENT_REF\\W]) > 128 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_CLIENT_REF = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["CLIENT_REF\\W"].ToString().Substring(0, 125) + "...";
                            drRow[axx]["CLIENT_REF\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_CLIENT_REF");
                }

                // WORKSPACE_USER\W is limited to 16 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("WORKSPACE_USER"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_WORKSPACE_USER", typeof(string), "IIF((LEN([WORKSPACE_USER\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_WORKSPACE_USER = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["WORKSPACE_USER\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["WORKSPACE_USER\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_WORKSPACE_USER");
                }


                // WF_TEAM_NAME\W is limited to 100 characters, keeping 97 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("WF_TEAM_NAME"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_WF_TEAM_NAME", typeof(string), "IIF((LEN([WF_TEAM_NAME\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_WF_TEAM_NAME = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["WF_TEAM_NAME\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["WF_TEAM_NAME\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_WF_TEAM_NAME");
                }

                // DOC_WF_TEAM_NAME\W shares the 100-character limit of WF_TEAM_NAME\W.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("DOC_WF_TEAM_NAME"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_DOC_WF_TEAM_NAME", typeof(string), "IIF((LEN([DOC_WF_TEAM_NAME\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_DOC_WF_TEAM_NAME = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["DOC_WF_TEAM_NAME\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["DOC_WF_TEAM_NAME\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_DOC_WF_TEAM_NAME");
                }

                // RULE_SET_NAME\W is limited to 128 characters, keeping 125 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("RULE_SET_NAME"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_RULE_SET_NAME", typeof(string), "IIF((LEN([RULE_SET_NAME\\W]) > 128 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_RULE_SET_NAME = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["RULE_SET_NAME\\W"].ToString().Substring(0, 125) + "...";
                            drRow[axx]["RULE_SET_NAME\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_RULE_SET_NAME");
                }

                // PROJECT_ID\W is limited to 100 characters.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("PROJECT_ID"+"\\"+"W"))
                {
                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_PROJECT_ID", typeof(string), "IIF((LEN([PROJECT_ID\\W]) > 100 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_PROJECT_ID = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["PROJECT_ID\\W"].ToString().Substring(0, 97) + "...";
                            drRow[axx]["PROJECT_ID\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_PROJECT_ID");
                }

                // WBS_ID\W is limited to 50 characters, keeping 47 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("WBS_ID"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_WBS_ID", typeof(string), "IIF((LEN([WBS_ID\\W]) > 50 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_WBS_ID = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {
                            sPathStr = drRow[axx]["WBS_ID\\W"].ToString().Substring(0, 47) + "...";
                            drRow[axx]["WBS_ID\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_WBS_ID");
                }

                // LOGIN_NAME\W is limited to 16 characters, keeping 13 plus the ellipsis.
                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("LOGIN_NAME"+"\\"+"W"))
                {

                    oDsWrenchVsExcel.Tables[0].Columns.Add("TRIM_LOGIN_NAME", typeof(string), "IIF((LEN([LOGIN_NAME\\W]) > 16 ),1,0)");

                    drRow = oDsWrenchVsExcel.Tables[0].Select("TRIM_LOGIN_NAME = 1");
                    if (drRow.Length > 0)
                    {
                        for (int axx = 0; axx < drRow.Length; axx++)
                        {

                            sPathStr = drRow[axx]["LOGIN_NAME\\W"].ToString().Substring(0, 13) + "...";
                            drRow[axx]["LOGIN_NAME\\W"] = sPathStr;
                        }
                        oDsWrenchVsExcel.AcceptChanges();
                    }
                    oDsWrenchVsExcel.Tables[0].Columns.Remove("TRIM_LOGIN_NAME");
                }


                #endregion " Text Length Validation"

                #region " Invoke Back End"
                // Shortening is finished before the branch below, so the batch path and the
                // single-call path both send the same trimmed values.
                vProgressChange(20);
                // Rows with errors stop the whole import unless the user chose to import by
                // skipping them; the failure page then offers the errors for correction.
                if (!vbErrorFreeValidation && !chkImportBySkippingErrors.Checked)
                    lProcessStatus = -1;
                else if (chkBatchWiseImport.CheckState == System.Windows.Forms.CheckState.Checked)
                {
                    #region " Batch Wise Import "

                    // In batch mode the rows are split into groups of nudBatchesImport.Value rows,
                    // and each group is sent in its own back-end call.
                    Nucleus_GateWay.cUtilities oNucUtilities = new Nucleus_GateWay.cUtilities(ref oTools);

                    DataSet dsCache = null;
                    // The cache schema must be fetched first. On failure the method returns before
                    // any rows are sent, but the finally block below still runs.
                    if (oNucUtilities.GetSchemaCreateCache(ref dsCache, ref sErrMsg) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
                    {
                        MessageBox.Show(sErrMsg, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }

                    // One INPUT_MAIN row tells the back end that bulk-import cache entries carry a
                    // row count equal to the batch size.
                    DataRow _drCache = dsCache.Tables["INPUT_MAIN"].NewRow();
                    _drCache["PROCESS_ID"] = 1;
                    _drCache["CACHE_TYPE"] = (int)Shared.NucleusEnumerators.CACHE_TYPE.BULK_IMPORT;
                    _drCache["CACHE_ITEM_TYPE"] = (int)Shared.NucleusEnumerators.CACHE_ITEM_TYPE.ROW_COUNT;
                    _drCache["CACHE_VALUE"] = nudBatchesImport.Value;
                    dsCache.Tables["INPUT_MAIN"].Rows.Add(_drCache);
                    dsCache.AcceptChanges();



                    if (dsCache.Tables["INPUT_MAIN"].Rows.Count > 0)
                    {
                        // A failed CreateCache only shows a warning; the import carries on with
                        // the batches.
                        if (oNucUtilities.CreateCache(ref dsCache, ref sErrMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_1171"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                        }
                    }

                    int iNoOfRecords = 0;
                    decimal dNoOfRecords = 0;
                    int iPendingCount = 0;
                    int iIterationCount = 0;
                    int iClosingCount = 0;
                    DataRow[] drRowDocRow = null;
                    DataRow[] drRowTask = null;
                    DataRow[] drRowActualTask = null;
                    DataSet dsMergTask = new DataSet();


                    // RecordCount numbers the sheet rows from 1 to n in their current order, so
                    // each batch can be picked by a range filter. An existing column is reused and
                    // renumbered.
                    if (!oDsWrenchVsExcel.Tables[0].Columns.Contains("RecordCount"))
                    {
                        oDsWrenchVsExcel.Tables[0].Columns.Add("RecordCount", typeof(int));

                    }
                    for (int iR = 0; iR < oDsWrenchVsExcel.Tables[0].Rows.Count; iR++)
                    {
                        oDsWrenchVsExcel.Tables[0].Rows[iR]["RecordCount"] = iR + 1;
                    }
                    iPendingCount = oDsWrenchVsExcel.Tables[0].Rows.Count;
                    // The decimal and integer quotients are compared to round the batch count up.
                    // With 250 rows and a batch size of 100, 2.5 differs from 2, so three batches
                    // run; with 200 rows both are 2 and two batches run.
                    dNoOfRecords = iPendingCount / (decimal)(int)nudBatchesImport.Value;
                    iNoOfRecords = iPendingCount / (int)nudBatchesImport.Value;
                    if (iNoOfRecords != dNoOfRecords)
                    {
                        iNoOfRecords = iNoOfRecords + 1;
                    }

                    // iClosingCount and iIterationCount are the lower and upper RecordCount bounds
                    // of the current batch, starting at 1 and at the batch size.
                    iClosingCount = 1;
                    iIterationCount = (int)nudBatchesImport.Value;
                    int iProgressCount = 0;

                    // Takes the schema of oDsUpdateErrors and gathers its rows after every batch.
                    DataSet dsMerge = oDsUpdateErrors.Clone();

                    {
                        for (int i = 1; i <= iNoOfRecords; i++)
                        {
                            // Clone gives the schema without rows, so each batch starts empty and
                            // receives only the rows inside the current RecordCount range.
                            DataSet dsImport = oDsWrenchVsExcel.Clone();
                            // With a batch size of 100, the second batch selects RecordCount 101
                            // to 200. The last range may run past the row count, which simply
                            // selects fewer rows.
                            foreach (DataRow row in oDsWrenchVsExcel.Tables[0].Select("RecordCount>=" + iClosingCount + " and RecordCount<= " + iIterationCount))
                            {
                                dsImport.Tables[0].ImportRow(row);


                            }

                            // From the second batch on, dsMergTask holds the INPUT_MAIN rows the
                            // back end returned for earlier batches. It is empty during the first
                            // batch, so this step is skipped then.
                            if (dsMergTask != null && dsMergTask.Tables.Count > 0 && dsMergTask.Tables[0].Rows.Count > 0)
                            {

                                drRowActualTask = dsImport.Tables[0].Select("PARENT_TASK_SLNO IS NOT NULL");
                                if (drRowActualTask != null && drRowActualTask.Length > 0)
                                {
                                    for (int iM = 0; iM < drRowActualTask.Length; iM++)
                                    {
                                        // The parent is first looked up by SL_NO in the whole
                                        // sheet table. The returned data is searched only when no
                                        // such row is found.
                                        drRowTask = oDsWrenchVsExcel.Tables[0].Select("SL_NO=" + drRowActualTask[iM]["PARENT_TASK_SLNO"]);
                                        if (drRowTask == null || drRowTask.Length == 0)
                                        {
                                            // The request rows keep the sheet's SL_NO as PROCESS_ID.
                                            drRowDocRow = dsMergTask.Tables[0].Select("PROCESS_ID=" + drRowActualTask[iM]["PARENT_TASK_SLNO"] + " AND _PROCESS_STATUS_<>-1");
                                            // Returned rows whose _PROCESS_STATUS_ is -1 are
                                            // excluded, so a failed earlier row never supplies an
                                            // ID. Example: a task with PARENT_TASK_SLNO 12, no
                                            // sheet row with SL_NO 12, and an earlier returned row
                                            // with PROCESS_ID 12 and TASK_ID 5040 is sent with
                                            // parent 5040.
                                            if (drRowDocRow != null && drRowDocRow.Length > 0)
                                            {
                                                // Changes only the row in the batch copy;
                                                // oDsWrenchVsExcel keeps the original value. If
                                                // several returned rows match, the first one wins.
                                                drRowActualTask[iM]["PARENT_TASK_SLNO"] = drRowDocRow[0]["TASK_ID"];

                                            }

                                        }
                                    }

                                }
                            }
                            // Commits the imported and remapped rows before the batch is sent.
                            dsImport.AcceptChanges();
                            // Blocks the calling thread for two seconds before each back-end call;
                            // another two-second pause follows the call.
                            System.Threading.Thread.Sleep(2000);
                            // Overwritten by every batch, so the page chosen afterwards reflects
                            // the last batch that ran.
                            lProcessStatus = UpdateBulkImportBasedOnNucleus(dsImport, ref dsInbound, ref sErrMsg);
                            #region " Handle error"
                            // Adds the errors left in oDsUpdateErrors by this batch's call to
                            // dsMerge.
                            dsMerge.Merge(oDsUpdateErrors);

                            // On the first batch dsMergTask takes the schema of the returned data
                            // set; later batches reuse it.
                            if (dsMergTask == null || dsMergTask.Tables.Count == 0 || dsMergTask.Tables[0].Rows.Count == 0)
                            {
                                dsMergTask = dsInbound.Clone();
                            }

                            // Merge appends this batch's returned INPUT_MAIN rows, or updates
                            // existing rows where a primary key matches. That lets the parent
                            // lookup above see every earlier batch.
                            dsMergTask.Tables[0].Merge(dsInbound.Tables["INPUT_MAIN"]);
                            #endregion " Handle error"

                            iProgressCount = (int)((decimal)i / (decimal)iNoOfRecords * 100);
                            // Commits pending changes on the whole sheet data set after each
                            // batch.
                            oDsWrenchVsExcel.AcceptChanges();
                            System.Threading.Thread.Sleep(2000);
                            // iPendingCount is the total row count and does not shrink, so this
                            // holds while the current upper bound is below it. With 250 rows and
                            // batches of 100, the prompt shows 100/250 and then 200/250, and no
                            // prompt follows the third batch.
                            if (iPendingCount > iIterationCount)
                            {
                                AutoClosingMessageBox oMessageBox = new AutoClosingMessageBox(iIterationCount + "/" + iPendingCount + " tasks has been processed. Continuing with further updates.\n Click cancel to stop the process.", "Wrench Enterprise", 10000);
                                System.Threading.Thread.Sleep(500);
                                // An iBatchstatus of -1 ends the loop, leaving later ranges
                                // unsent; lProcessStatus then holds the result of the batch just
                                // run.
                                if (oMessageBox.iBatchstatus == -1)
                                {

                                    break;
                                }


                                // Advances the range, so after 1 to 100 the next batch covers 101
                                // to 200.
                                iClosingCount = iIterationCount + 1;
                                iIterationCount = iIterationCount + (int)nudBatchesImport.Value;
                            }

                        }

                    }


                    #endregion " Batch Wise Import "
                }
                else
                {

                    // Single-call mode sends the whole trimmed sheet data set at once.
                    lProcessStatus = UpdateBulkImportBasedOnNucleus(oDsWrenchVsExcel, ref dsInbound, ref sErrMsg);

                }

                #endregion " Invoke Back End"

                // Only 1 counts as success. The -1 left by the error stop, or any other back-end
                // code, takes the failure page.
                if (lProcessStatus != 1)
                {
                    SelectedPageMainFailBulkImport(bIsThreadAborted);

                }
                else
                {
                    SelectedPageMainSucessBulkImport();
                }

            }
            catch (Exception exp)
            {
                // Any exception shows its message. The wizard page is not switched here, but the
                // finally block still runs.
                MessageBox.Show(exp.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                // Logging has its own try so a logging failure cannot escape the catch block.
                try { oTools.ErrorLog(exp.ToString(), exp.Message, "btnImport", this.Name, "WorkBreakDown"); }
                catch (Exception) { }
            }
            finally
            {
                // Runs after the page switch, after an exception, and after the early return when
                // the cache schema cannot be fetched, so one of the closing page routines runs in
                // each case.
                if (bIsThreadAborted)
                {
                    SelectedPageMainFailBulkImportFinally();

                }
                else
                {
                    SelectedPageMainSucessBulkImportFinally();
                }

                drDoc = null;
                drLov = null;
                drRow = null;
            }
        }

        #endregion " Main Sucess"

        /// <summary>
        /// Moves the wizard to the completion page and stops the user from going further. Any
        /// exception is swallowed.
        /// </summary>
        public void SelectedPageMainFailBulkImportFinally()
        {
            try
            {
                // Called off the UI thread, the method calls itself again through Invoke on the
                // control's thread and waits for it to finish. On the UI thread it switches the
                // page directly.
                if (wizardControl.InvokeRequired)
                    wizardControl.Invoke(new DelSelectedPageMainFailBulkImportFinally(SelectedPageMainFailBulkImportFinally), new object[] { });
                else
                {
                    // SelectedPage is set first so that AllowNext applies to the completion page.
                    wizardControl.SelectedPage = wpComplition;
                    wizardControl.SelectedPage.AllowNext = false;
                }

            }
            catch (Exception) { }
        }
    }
}
