/*
 * Validates a mapped spreadsheet import before a bulk task update, working on copies of the form's
 * shared datasets. ValidateMapping keeps only the rows that carry a Task Identifier and copies
 * them into oDsLoc. It sets bracketed columns aside, renames mapped columns to their field names,
 * and enforces a unique TASK_ID and a single WBS_ID. It then loads task, document and genealogy
 * data, runs the WBSTools validations, checks genealogy keys, normalizes date cells in oDsExcel
 * and maps rule sets. On success it publishes the result through oDsUpdatedLoc and oDsUpdate and
 * returns 1; on failure it returns -1 with a message in sErr, and each stage is timed in
 * BulkUpdateErrorLog.txt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Data.OleDb;
using System.Globalization;
using System.Data.SqlClient;
using DevExpress.XtraWizard;
using DevExpress.XtraTreeList.Nodes;
using Utilities;
using DevExpress.XtraEditors;
using LevelManager;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using Shared;
using WSecurity;

namespace ImportWizard
{
     public partial class frmImportWizard : System.Windows.Forms.Form
     {


        /// <summary>
        /// Returns 1 on success or -1 with a user-facing message in sErr; no other value is
        /// returned. The ref oDsLoc is always replaced: a new DataSet at entry, then a copy of
        /// oDsExcel, so whatever the caller passed in is discarded. It reads form state filled
        /// earlier (oDsExcel, oDsShared, oDsWrenchFields, oDsMastersClone, oDtRuleofCreditDetails,
        /// sStageNames, WbsId) and writes iHasWarning, bImportWithError, oDsUpdateErrors,
        /// oDsUpdatedLoc and oDsUpdate.
        /// </summary>
        private int ValidateMapping(ref DataSet oDsLoc, ref string sErr)
        {
            // This log write sits before the try block, so an IO failure here reaches the caller
            // as an exception instead of becoming -1. Every later stage appends a Start/End pair
            // to the same file under the application's startup folder, with a timestamp.
            File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateMapping() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            int iResult = 0;
            int iIsChanged = 0;
            int iWbsId = 0;
            int iIssueTag = 0;
            int iGenoKey = 0;
            int iDocGenoKeyList = 0;
            int iDocGenoKey = 0;
            char[] sDecimals;
            string sProtocol = string.Empty;
            string sExelValue = string.Empty;
            string sDocNo = string.Empty;
            string sSheetNo = string.Empty;
            string sPlanned = string.Empty;
            string sActual = string.Empty;
            string sPercentage, sWeightage, sErrorMsg;
            string[] sSQL;
            string[] sReportColumns = new string[1];
            string[] sExcelColumns, sReplace, sColumns;
            bool bOverride = false;
            DateTime dtLocal, dtTmp, dtPlanned, dtActual;
            DataRow dr, dr1, drTasks = null, drGeno = null;
            DataRow[] drTasksProject = null, drTasksTaskID, drTaskGenoList, drTasksDeleted = null, drTemp, drTasksExcel;
            DataView dvView = new DataView();
            DataTable dtDecimals = new DataTable(), dtErrorsCopy = new DataTable();
            oDsLoc = new DataSet();
            DataSet dsDecimals, dsTemp;
            DataSet dsProject = new DataSet();
            DataSet dsTasks = new DataSet();
            ArrayList alCellColor = new ArrayList();
            ArrayList alEngineeringDocProgress = new ArrayList();
            DocumentTools oDoc = new DocumentTools(ref oTools);
            CSecurity oSecurity = new CSecurity(ref oTools);
            Workflow.cWorkFlow oWorkflow = new Workflow.cWorkFlow(ref oTools);
            CustomProperties.Custom oCustom = new CustomProperties.Custom(ref oTools);
            try
            {
                string sDate = string.Empty;
                // The server date only seeds the DateTime locals. If the date cannot be fetched,
                // the throw lands in the outer catch and the method returns -1 with this message.
                if (oTools.GetDate(ref sDate, ref sErr) != 1) throw new Exception("Failed to get server date.");
                dtLocal = Convert.ToDateTime(sDate);
                dtTmp = Convert.ToDateTime(sDate);
                dtPlanned = Convert.ToDateTime(sDate);
                dtActual = Convert.ToDateTime(sDate);

                oTools.Msg("Validating details...");
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                oDsLoc = new DataSet();
                // Resets the form's warning and import-with-error flags so that results from an
                // earlier run do not carry over into this validation.
                iHasWarning = 0;
                bImportWithError = false;
                iIsChanged = 0;
                if (oDsShared != null && oDsShared.Tables.Count > 0 && oDsShared.Tables[0].Rows.Count > 0)
                    drTasks = oDsShared.Tables[0].Rows[0];

                // Keeps only rows whose Task Identifier is set. Merging the selected rows into a
                // fresh DataSet rebuilds table 0 with the same schema. If no row has an
                // identifier, oDsExcel is left as it was.
                if (oDsExcel != null && oDsExcel.Tables.Count > 0 && oDsExcel.Tables[0].Rows.Count > 0 && oDsExcel.Tables[0].Columns.Contains("Task Identifier"))
                {
                    try
                    {
                        DataRow[] drIdentifiedRows = oDsExcel.Tables[0].Select("[Task Identifier] IS NOT NULL");
                        if (drIdentifiedRows != null && drIdentifiedRows.Length != 0)
                        {
                            oDsExcel.Dispose();
                            oDsExcel = new DataSet();
                            oDsExcel.Merge(drIdentifiedRows);
                            drIdentifiedRows = null;
                        }
                    }
                    catch
                    {
                    }
                }
                // oDsLoc is a deep copy, so column renames and row removals below do not touch
                // oDsExcel. The date normalization further down edits oDsExcel, not oDsLoc.
                oDsLoc = oDsExcel.Copy();

                // dsDTTest temporarily holds every column whose name contains "[". DateTime
                // columns keep their type and all others become strings; the columns are merged
                // back after validation.
                DataSet dsDTTest = new DataSet();
                dsDTTest.Tables.Add();

                string strOldCol = string.Empty;
                for (int Col = 0; Col < oDsLoc.Tables[0].Columns.Count; Col++)
                {
                    if (oDsLoc.Tables[0].Columns[Col].ColumnName.Contains("["))
                    {
                        strOldCol = oDsLoc.Tables[0].Columns[Col].ColumnName.ToString();
                        if (oDsLoc.Tables[0].Columns[Col].DataType == typeof(System.DateTime))
                            dsDTTest.Tables[0].Columns.Add(strOldCol, typeof(System.DateTime));
                        else
                            dsDTTest.Tables[0].Columns.Add(strOldCol, typeof(System.String));

                        // Removing a column shifts the later columns left, so Col is stepped back
                        // to look at the same index again. With columns A, [B], [C], removing [B]
                        // at index 1 resets Col to 0, and the loop then visits [C], now at index
                        // 1.
                        oDsLoc.Tables[0].Columns.Remove(oDsLoc.Tables[0].Columns[Col].ColumnName);
                        Col--;
                    }
                }
                // Task Identifier is the key used to rejoin these rows to oDsLoc, after it is
                // renamed TASK_ID.
                dsDTTest.Tables[0].Columns.Add("Task Identifier", typeof(System.Double));

                // With MissingSchemaAction.Ignore, only the columns already defined in dsDTTest
                // (the bracketed ones and Task Identifier) are copied from the spreadsheet rows.
                // The other columns are dropped.
                dsDTTest.Tables[0].Merge(oDsExcel.Tables[0], true, MissingSchemaAction.Ignore);
                // If only one of Document Number and Sheet Number was mapped, the other is added
                // as an empty string column, so later steps always find both or neither.
                if ((oDsLoc.Tables[0].Columns.Contains("Document Number") && !oDsLoc.Tables[0].Columns.Contains("Sheet Number")) ||
                    (oDsLoc.Tables[0].Columns.Contains("Sheet Number") && !oDsLoc.Tables[0].Columns.Contains("Document Number")))
                {
                    if (oDsLoc.Tables[0].Columns.Contains("Document Number"))
                        oDsLoc.Tables[0].Columns.Add("Sheet Number", typeof(System.String));
                    else
                        oDsLoc.Tables[0].Columns.Add("Document Number", typeof(System.String));
                    oDsLoc.AcceptChanges();
                }

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "FillMasterClones() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // FillMasterClones must run first: it provides oDSExelClone. The LINK primary key
                // set next is what makes Rows.Find work in the rename loop.
                FillMasterClones();

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "FillMasterClones() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                oDSExelClone.Tables[0].PrimaryKey = new DataColumn[] { oDSExelClone.Tables[0].Columns["LINK"] };

                // For each wrench field, the clone row with the same LINK gives the spreadsheet
                // column name (FIELD) and the target name (ORGINAL). A matching column in oDsLoc
                // is renamed to ORGINAL.
                for (int iRows = 0; iRows < oDsWrenchFields.Tables[0].Rows.Count; iRows++)
                {
                    dr = oDSExelClone.Tables[0].Rows.Find(oDsWrenchFields.Tables[0].Rows[iRows]["LINK"]);
                    if (dr != null)
                    {
                        if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Columns.Count > 0)
                        {
                            if (oDsLoc.Tables[0].Columns.Contains(dr["FIELD"].ToString()))
                            {
                                // sErrorMsg is used here only to hold the current column name for
                                // the comparison.
                                sErrorMsg = string.Empty;
                                sErrorMsg = oDsLoc.Tables[0].Columns[dr["FIELD"].ToString()].ColumnName.ToString();

                                // Columns whose names carry an Actual, Planned, Forecasted,
                                // Percentage, Weightage, Estimated Quantity or New Quantity suffix
                                // keep their spreadsheet names. If ORGINAL already names another
                                // column, the rename throws and the method returns -1.
                                if (!sErrorMsg.Equals(oDsWrenchFields.Tables[0].Rows[iRows]["ORGINAL"].ToString()) && !sErrorMsg.Contains("(Actual)") && !sErrorMsg.Contains("(Planned)")
                                        && !sErrorMsg.Contains("(Forecasted)") && !sErrorMsg.Contains("(Percentage)") && !sErrorMsg.Contains("(Weightage)")
                                        && !sErrorMsg.Contains("(Estimated Quantity)") && !sErrorMsg.Contains("(New Quantity)"))
                                {

                                    oDsLoc.Tables[0].Columns[dr["FIELD"].ToString()].ColumnName = oDsWrenchFields.Tables[0].Rows[iRows]["ORGINAL"].ToString();
                                }
                            }
                        }
                    }
                }

                // After the renames, the task identifier column must exist as TASK_ID; otherwise
                // validation stops here.
                if (!oDsLoc.Tables[0].Columns.Contains("TASK_ID"))
                    throw new Exception(oTools.GetMessage("Please map Task identifier.", 1800044, true));

                iResult = 0;
                ConvertColumnToString(ref oDsLoc);
                // Setting TASK_ID as the primary key fails when any TASK_ID is null or repeated.
                // The catch below handles both cases.
                try
                {
                    oDsLoc.Relations.Clear();
                    oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
                }
                catch (Exception ex)
                {
                    try
                    {
                        iResult = 0;
                        // Rows with no TASK_ID are removed first. If every row lacks one, the
                        // sheet is treated as empty.
                        DataRow[] drEmptyRows = oDsLoc.Tables[0].Select("TASK_ID IS NULL ");

                        if (drEmptyRows.Length != 0)
                        {
                            if (drEmptyRows.Length == oDsLoc.Tables[0].Rows.Count)
                            {
                                throw new Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true));
                            }

                            iResult = 0;
                            for (; iResult < drEmptyRows.Length; iResult++)
                                oDsLoc.Tables[0].Rows.Remove(drEmptyRows[iResult]);
                            // The key is retried once the null rows are gone. If it still fails,
                            // the cause must be repeated IDs, and FindDuplicateTaskId is used to
                            // report them.
                            try
                            {
                                oDsLoc.Relations.Clear();
                                oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
                                iResult = 0;

                            }
                            catch (Exception ex1)
                            {
                                iResult = FindDuplicateTaskId(ref oDsLoc, ref sErr);
                            }
                        }
                        else
                        {
                            iResult = FindDuplicateTaskId(ref oDsLoc, ref sErr);
                        }

                        // A negative result from FindDuplicateTaskId is an error passed on in
                        // sErr. A positive result means duplicates were found: oDsUpdateErrors
                        // receives a copy of the rows before the user is told to fix them in the
                        // wrench screen.
                        if (iResult < 0)
                            throw new Exception(oTools.GetMessage(sErr, 1800045, true));
                        else if (iResult > 0)
                        {
                            oDsUpdateErrors = oDsLoc.Copy();
                            throw new Exception(oTools.GetMessage("Errors in validation, Please remove the errors by selecting the ‘Display in Wrench Screen’ option and try again.", 1800052, true));
                        }


                    }
                    catch (Exception exc)
                    {
                        // Logging is best effort: a failure to write the error log is ignored, so
                        // the user still sees the original message.
                        try { oTools.ErrorLog(exc.ToString(), exc.Message, "ValidateMapping", this.Name, " frmExportToWBS"); }
                        catch { }

                        // For MS Project imports, any failure in this block is replaced by one
                        // generic invalid-template message. Other file types get the original
                        // message through GetMessage.
                        if (oImportFileType == ImportFileTypes.MsProject)
                            throw new Exception("The selected project template contains invalid data. Please select a template with valid data.");
                        throw new Exception(oTools.GetMessage(exc.Message, 1800045, true));
                    }

                }
                // This also catches the case where no rows remain after the empty rows were
                // removed.
                if (oDsLoc.Tables[0].Rows.Count < 1)
                    throw new Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true));

                if (oDsLoc.Tables[0].Columns.Contains("WBS_ID"))
                {
                    try
                    {
                        // Every row must share the first row's WBS_ID. If the first value does not
                        // parse as an integer, iWbsId stays 0 and the count check below fails. For
                        // rows with 12, 12 and 15, the Select matches 2 of 3 rows and the message
                        // 1800049 is raised.
                        if (oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == string.Empty || oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == "")
                            throw new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", 1800049, true));

                        if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Rows.Count > 0 && oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() != string.Empty)
                        {
                            int.TryParse(oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString(), out iWbsId);
                        }
                        drTemp = oDsLoc.Tables[0].Select("WBS_ID=" + iWbsId);
                        if (drTemp.Length != oDsLoc.Tables[0].Rows.Count)
                            throw new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", 1800049, true));
                        drTemp = null;
                    }
                    catch (Exception ex)
                    {
                        // Rethrowing with only the message passes the text on to the outer catch,
                        // which copies it into sErr.
                        throw new Exception(ex.Message);
                    }
                }

                // The formatter is created lazily and then reused for every date cell parsed
                // below.
                if (oFormatter == null) oFormatter = new CDateTimeFormatter();

                sSQL = new string[8];
                // For bulk copy, the bar's maximum is the row count plus 200. The later steps add
                // 1, then 1 per DOC_GENO_KEY row, then 50, and finally jump to the maximum. For
                // 100 rows the maximum is 300, and at most 151 is reached before that jump.
                if (iBulkCopy == 1)
                {
                    pgrsBar1.Visible = true;
                    pgrsBar1.Minimum = 0;
                    pgrsBar1.Value = 0;
                    pgrsBar1.Maximum = oDsLoc.Tables[0].Rows.Count + 200;
                }

                // iIssueTag encodes the mapped issue columns as bits: 1 for DOC_NO and 2 for
                // SHEET_NO, so both together give 3.
                if (oDsLoc.Tables[0].Columns.Contains("DOC_NO"))
                {
                    iIssueTag = 1;
                }
                if (oDsLoc.Tables[0].Columns.Contains("SHEET_NO"))
                {
                    iIssueTag += 2;
                }

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetTaskIDsString() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                GetTaskIDsString(oDsLoc);


                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetTaskIDsString() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                // Table 0 lists documents linked to tasks of the form's WbsId (object and link
                // type 0). This is the form field, not the iWbsId parsed from the sheet.
                sSQL[0] = "*,SELECT  DISTINCT D.IDOC_ID,D.DOC_NO,D.SHEET_NO,W.TASK_ID FROM DOC_INFO D "
                                   + " INNER JOIN WBS_OBJECTS W ON W.OBJECT_ID = D.IDOC_ID " +
                                   " inner join WBS_DETAILS WD ON WD.TASK_ID=W.TASK_ID " +
                                   " AND W.OBJECT_TYPE = " + 0 + " AND W.LINK_TYPE = 0 WHERE WD.WBS_ID=" + WbsId + " ORDER BY DOC_NO";
                // Table 1 holds task details, a count of linked objects and DOC_GENO_KEY, limited
                // to the task IDs stored in WBS_BULK_UPDATE_TASKIDS for this login. The genealogy
                // check below reads DOC_GENO_KEY from this table.
                sSQL[1] = " *,SELECT  WD.DOC_NO, WD.VENDOR_DOC_NO,WD.CLIENT_DOC_NO, WD.TASK_ID,  WD.TASK_NAME,WD.DOC_NO,WD.SHEET_NO,OBJECTS_COUNT.COUNT,WD.STATUS_UPDATE_METHOD,  WD.APR_REQ_CODE,DOC_GENO_KEY,IS_DOCUMENTTASK "
                                  + " FROM WBS_DETAILS WD "
                                  + " left JOIN (SELECT COUNT(OBJECT_ID) COUNT ,TASK_ID from WBS_OBJECTS "
                                  + " WHERE EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_OBJECTS.TASK_ID) and LINK_TYPE = 0 and OBJECT_TYPE ="
                                  + 0 + " GROUP BY TASK_ID ) as   OBJECTS_COUNT ON OBJECTS_COUNT.TASK_ID = WD.TASK_ID "
                                  + " WHERE   EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WD.TASK_ID) ";

                // Table 2 holds genealogy keys with LEVEL_NUMBER of 0 or more. It is used to
                // resolve DOC_GENO_KEY values typed in the sheet.
                sSQL[2] = " *,SELECT GENO_KEY,GENEALOGY_STRING FROM GENEALOGY WHERE LEVEL_NUMBER>=0 AND OBJECT=" + 0;

                // GetData must return 1 and produce at least one table; anything else stops
                // validation with sErr or a fixed message.
                iResult = oTools.GetData(oTools.Native, sSQL, ref dsTasks, ref sErr);

                if (!(iResult == 1))
                    throw new Exception(sErr);
                if (dsTasks == null || dsTasks.Tables.Count == 0)
                {
                    throw new Exception("Failed to retrive task details.");
                }

                sErr = string.Empty;
                pgrsBar1.Value = pgrsBar1.Value + 1;
                // BulkUpdateValidations works on oDsLoc by reference, using the wrench field
                // mapping and the form's WbsId, and must return 1 for validation to continue.
                oWBSTools = new WBSTools(ref oTools);

                oWBSTools.iOrderID = iOrderId;
                oWBSTools.sLogid = sLoginId;
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oWBSTools.BulkUpdateValidations() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                iResult = oWBSTools.BulkUpdateValidations(ref oDsLoc, oDsWrenchFields, ref sErr, WbsId);

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oWBSTools.BulkUpdateValidations() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);


                if (!(iResult == 1))
                    throw new Exception(sErr);

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetNullDataFromDB() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                // GetNullDataFromDBMSP can set iIsChanged through its ref parameter and must
                // return 1.
                iResult = GetNullDataFromDBMSP(ref oDsLoc, ref dsTasks, ref sErr, ref iIsChanged);
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetNullDataFromDB() --> End " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);

                if (iResult != 1)
                    throw new Exception(sErr);

                // Any row with a non-empty EWI marks the import as changed. The Select throws if
                // oDsLoc has no EWI column, which ends in -1.
                if (oDsLoc.Tables[0].Select("EWI IS NOT NULL AND EWI <> '' ").Length != 0)
                    iIsChanged = 1;

                // The set-aside bracketed columns are joined back by TASK_ID. With both tables
                // keyed, Merge matches rows by key and adds the missing columns to oDsLoc.
                dsDTTest.Tables[0].Columns["Task Identifier"].ColumnName = "TASK_ID";
                oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
                dsDTTest.Tables[0].PrimaryKey = null;
                dsDTTest.Tables[0].PrimaryKey = new DataColumn[] { dsDTTest.Tables[0].Columns["TASK_ID"] };
                oDsLoc.Tables[0].Merge(dsDTTest.Tables[0]);

                if (oDsLoc.Tables[0].Columns.Contains("Genealogy Identifier"))
                {
                    // A genealogy identifier not found among TaskGeno GENO_KEY values appends a
                    // message to EWI and sets TO_DROP to 1 for that row. Adding a string to a
                    // DBNull EWI yields just the message, because DBNull converts to an empty
                    // string.
                    DataRow[] drGenoTasks = oDsLoc.Tables[0].Select("[Genealogy Identifier] is not null ");
                    for (int i = 0; i < drGenoTasks.Length; ++i)
                    {
                        if (drGenoTasks[i]["Genealogy Identifier"].ToString() != string.Empty)
                        {
                            iResult = -1;
                            iGenoKey = -1;
                            sErr = string.Empty;
                            drTaskGenoList = oDsMastersClone.Tables["TaskGeno"].Select("GENO_KEY='" + oTools.CompileSQL(drGenoTasks[i]["Genealogy Identifier"].ToString()) + "'");
                            if (drTaskGenoList != null && drTaskGenoList.Length > 0)
                                int.TryParse(drTaskGenoList[0]["GENO_KEY"].ToString(), out iGenoKey);
                            else
                            {
                                DataRow drTodrop = drGenoTasks[i];
                                drTodrop["EWI"] += "Given Task Genealogy is not found;";
                                drGenoTasks[i]["TO_DROP"] = 1;
                                iIsChanged = 1;
                            }
                        }
                    }
                }

                // Only tasks that exist in oDsShared TASKS are checked; the others are skipped
                // without change.
                if (oDsLoc.Tables[0].Columns.Contains("DOC_GENO_KEY"))
                {
                    drTasksExcel = oDsLoc.Tables[0].Select("DOC_GENO_KEY IS NOT NULL");
                    for (int i = 0; i < drTasksExcel.Length; ++i)
                    {
                        pgrsBar1.Value = pgrsBar1.Value + 1;
                        drGeno = null;
                        iDocGenoKeyList = 0;
                        drTasksProject = oDsShared.Tables["TASKS"].Select("TASK_ID=" + drTasksExcel[i]["TASK_ID"]);
                        if (drTasksProject != null && drTasksProject.Length > 0)
                            drGeno = drTasksProject[0];
                        else
                            continue;
                        // Resolve the sheet's genealogy key against table 2. iDocGenoKeyList is
                        // reset to 0 for each row, so it stays 0 if lookup fails or is skipped.
                        if (dsTasks.Tables.Count > 2)
                        {
                            // A table 2 lookup runs only when the sheet's key differs from the
                            // project's. A key missing from table 2 makes the indexer throw, the
                            // catch swallows it, and the value stays 0.
                            if (drTasksExcel[i]["DOC_GENO_KEY"] != DBNull.Value && drTasksExcel[i]["DOC_GENO_KEY"].ToString().Length > 0)
                            {
                                if (drTasksExcel[i]["DOC_GENO_KEY"].ToString() != drGeno["DOC_GENO_KEY"].ToString())
                                {
                                    try
                                    {
                                        int.TryParse(dsTasks.Tables[2].Select("GENO_KEY='" + oTools.CompileSQL(drTasksExcel[i]["DOC_GENO_KEY"].ToString()) + "'")[0]["GENO_KEY"].ToString(), out iDocGenoKeyList);
                                    }
                                    catch
                                    {

                                    }
                                }

                            }
                            else
                                iDocGenoKeyList = 0;
                        }

                        // iDocGenoKey is not reset for each row. If table 1 has no row for this
                        // task, it keeps the value from an earlier row.
                        if (dsTasks.Tables[1].Select("TASK_ID=" + drTasksExcel[i]["TASK_ID"].ToString()).Length > 0)
                            int.TryParse(dsTasks.Tables[1].Select("TASK_ID=" + drTasksExcel[i]["TASK_ID"].ToString())[0]["DOC_GENO_KEY"].ToString(), out iDocGenoKey);
                        // The cell is rewritten only with a key found in table 2 that differs from
                        // the one stored for the task. For example, sheet 45, project 30, table 2
                        // containing 45 and table 1 holding 30 give 45 ≠ 30, so the cell becomes
                        // "45".
                        if (iDocGenoKeyList > 0 && iDocGenoKeyList != iDocGenoKey)
                        {
                            if (iDocGenoKeyList > 0)
                                drTasksExcel[i]["DOC_GENO_KEY"] = iDocGenoKeyList.ToString();
                        }
                    }
                }

                sDate = string.Empty;
                // A fresh server date seeds dtCell. A cell is only written after ForceFormat
                // succeeds, so this seed is never written out directly.
                if (oTools.GetDate(ref sDate, ref sErr) != 1) throw new Exception("Failed to get server date.");
                DateTime dtCell = Convert.ToDateTime(sDate);
                string sCellValue = string.Empty;
                dsTemp = new DataSet();
                string[] sSummarySQL = new string[1];
                DataSet dsSummary = new DataSet();
                int iIsSummary = 0;

                // This pass edits oDsExcel in place, not oDsLoc. An empty or non-integer Task
                // Identifier makes Convert.ToInt32 throw a format error, which the outer catch
                // turns into the invalid-data message.
                for (int iRow = 0; iRow < oDsExcel.Tables[0].Rows.Count; iRow++)
                {
                    DataRow drExcelRow = oDsExcel.Tables[0].Rows[iRow];
                    int iTaskId = Convert.ToInt32(drExcelRow["Task Identifier"].ToString());
                    iIsSummary = 0;
                    if (iTaskId > 0)
                    {
                        // One IS_SUMMARY query runs per row with a positive task ID, reusing
                        // dsSummary and overwriting iResult.
                        sSummarySQL[0] = "*,SELECT IS_SUMMARY FROM WBS_DETAILS WHERE TASK_ID=" + iTaskId;
                        iResult = oTools.GetData(oTools.Native, sSummarySQL, ref dsSummary, ref sErr);
                        if (iResult == 1 && dsSummary != null && dsSummary.Tables.Count > 0 && dsSummary.Tables[0].Rows.Count > 0)
                        {
                            // iIsSummary is reset for each row. If the lookup fails, the row is
                            // treated as not a summary task.
                            iIsSummary = Convert.ToInt32(dsSummary.Tables[0].Rows[0]["IS_SUMMARY"].ToString());
                        }
                    }

                    for (int iCol = 0; iCol < oDsExcel.Tables[0].Columns.Count; iCol++)
                    {
                        string sColumnName = oDsExcel.Tables[0].Columns[iCol].ColumnName;

                        // Column roles are found by case-sensitive substring match, and each check
                        // is independent, so one column can match several. Summary tasks get
                        // DBNull in Actual, Planned and Forecasted cells whatever they contain.
                        if (sColumnName.Contains("(Actual)"))
                        {
                            if (iIsSummary == 0)
                            {
                                sCellValue = drExcelRow[iCol].ToString();
                                if (sCellValue != string.Empty)
                                {
                                    // A parsed value is written back as text in the "yyyy-MMM-dd
                                    // HH:mm" pattern with en-US month names. A value that fails to
                                    // parse is left unchanged, and an empty cell becomes DBNull.
                                    if (oFormatter.ForceFormat(sCellValue, ref dtCell, ref sErr))
                                        drExcelRow[iCol] = dtCell.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                }
                                else
                                    drExcelRow[iCol] = DBNull.Value;
                            }
                            else
                                drExcelRow[iCol] = DBNull.Value;
                        }

                        // Intermin_Date cells are normalized even on summary tasks, with no
                        // end-of-day adjustment.
                        if (sColumnName.Contains("Intermin_Date"))
                        {
                            sCellValue = drExcelRow[iCol].ToString();
                            if (sCellValue != string.Empty)
                            {
                                if (oFormatter.ForceFormat(sCellValue, ref dtCell, ref sErr))
                                    drExcelRow[iCol] = dtCell.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            else
                                drExcelRow[iCol] = DBNull.Value;
                        }

                        // Intermin_Percentage cells are not parsed; only empty ones are turned
                        // into DBNull.
                        if (sColumnName.Contains("Intermin_Percentage"))
                        {
                            sCellValue = drExcelRow[iCol].ToString();
                            if (sCellValue == string.Empty)
                                drExcelRow[iCol] = DBNull.Value;
                        }

                        DateTime dtEndOfDay = default(DateTime);

                        if (sColumnName.Contains("(Planned)"))
                        {
                            if (iIsSummary == 0)
                            {
                                sCellValue = drExcelRow[iCol].ToString();
                                if (sCellValue != string.Empty)
                                {
                                    if (oFormatter.ForceFormat(sCellValue, ref dtCell, ref sErr))
                                    {
                                        // Planned and Forecasted dates are moved to end of day
                                        // when SetTimeToEndOfDay reports success; otherwise the
                                        // parsed time is kept as is.
                                        if (oDoc.SetTimeToEndOfDay(dtCell, ref dtEndOfDay))
                                            drExcelRow[iCol] = dtEndOfDay.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                        else
                                            drExcelRow[iCol] = dtCell.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                                else
                                    drExcelRow[iCol] = DBNull.Value;
                            }
                            else
                                drExcelRow[iCol] = DBNull.Value;
                        }

                        if (sColumnName.Contains("(Forecasted)"))
                        {
                            if (iIsSummary == 0)
                            {
                                sCellValue = drExcelRow[iCol].ToString();
                                if (sCellValue != string.Empty)
                                {
                                    if (oFormatter.ForceFormat(sCellValue, ref dtCell, ref sErr))
                                    {
                                        if (oDoc.SetTimeToEndOfDay(dtCell, ref dtEndOfDay))
                                            drExcelRow[iCol] = dtEndOfDay.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                        else
                                            drExcelRow[iCol] = dtCell.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                }
                                else
                                    drExcelRow[iCol] = DBNull.Value;
                            }
                            else
                                drExcelRow[iCol] = DBNull.Value;
                        }
                    }
                }

                // This pass runs only when at least one row names a rule set and stage names are
                // loaded. It works on dsTemp, a copy, so nothing here changes oDsExcel or oDsLoc.
                if (oDsExcel.Tables[0].Columns.Contains("RuleSet Name"))
                {
                    try
                    {
                        drTasksExcel = oDsExcel.Tables[0].Select("[RuleSet Name] IS NOT NULL AND [RuleSet Name]<>''");
                        if (drTasksExcel.Length > 0)
                        {
                            if (sStageNames != null && sStageNames.Length > 0)
                            {

                                dsTemp = oDsExcel.Copy();

                                if (!dsTemp.Tables[0].Columns.Contains("IS_ERROR2"))
                                    dsTemp.Tables[0].Columns.Add("IS_ERROR2", typeof(System.String));
                                if (!dsTemp.Tables[0].Columns.Contains("LOGIN_ID"))
                                    dsTemp.Tables[0].Columns.Add("LOGIN_ID", typeof(System.String), "'" + sLoginId + "'");
                                if (!dsTemp.Tables[0].Columns.Contains("PROJECT_ID"))
                                    dsTemp.Tables[0].Columns.Add("PROJECT_ID", typeof(System.Int32), iOrderId.ToString());

                                DateTime dtFormatter = new DateTime();
                                for (int i = 0; i < dsTemp.Tables[0].Rows.Count; ++i)
                                {
                                    for (int j = 0; j < dsTemp.Tables[0].Columns.Count; ++j)
                                    {
                                        // Unlike the earlier pass, empty or summary cells are not
                                        // cleared here: a cell is rewritten only when ForceFormat
                                        // succeeds.
                                        if (dsTemp.Tables[0].Columns[j].ColumnName.Contains("(Actual)"))
                                        {
                                            sDate = dsTemp.Tables[0].Rows[i][j].ToString();

                                            if (oFormatter.ForceFormat(sDate, ref dtLocal, ref sErr))
                                            {
                                                dsTemp.Tables[0].Rows[i][j] = dtLocal.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                            }
                                        }
                                        if (dsTemp.Tables[0].Columns[j].ColumnName.Contains("(Planned)"))
                                        {
                                            sDate = dsTemp.Tables[0].Rows[i][j].ToString();

                                            if (oFormatter.ForceFormat(sDate, ref dtLocal, ref sErr))
                                            {
                                                if (oDoc.SetTimeToEndOfDay(dtLocal, ref dtFormatter))
                                                {
                                                    dsTemp.Tables[0].Rows[i][j] = dtFormatter.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                                else
                                                {
                                                    dsTemp.Tables[0].Rows[i][j] = dtLocal.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                            }
                                        }
                                        if (dsTemp.Tables[0].Columns[j].ColumnName.Contains("(Forecasted)"))
                                        {
                                            sDate = dsTemp.Tables[0].Rows[i][j].ToString();

                                            if (oFormatter.ForceFormat(sDate, ref dtLocal, ref sErr))
                                            {
                                                if (oDoc.SetTimeToEndOfDay(dtLocal, ref dtFormatter))
                                                {
                                                    dsTemp.Tables[0].Rows[i][j] = dtFormatter.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                                else
                                                {
                                                    dsTemp.Tables[0].Rows[i][j] = dtLocal.ToString("yyyy-MMM-dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                try
                {
                    // The composite key of task, rule set and rule name makes any duplicate rule
                    // within a task fail here. That failure falls into the catch below and
                    // produces the rule-name message.
                    if (oDtRuleofCreditDetails != null && oDtRuleofCreditDetails.Rows.Count > 0)
                    {
                        oDtRuleofCreditDetails.PrimaryKey = new DataColumn[] { oDtRuleofCreditDetails.Columns["TASK_ID"], oDtRuleofCreditDetails.Columns["RULE_SET_NAME"], oDtRuleofCreditDetails.Columns["RULE_NAME"] };
                    }

                    // A new WBSTools is built using oTools' login ID for sLogid, and the form's
                    // sLogId is refreshed. MappingRuleSet must return a positive value.
                    oWBSTools = new WBSTools(ref oTools);
                    oWBSTools.sLogid = oTools.sLogin_ID;
                    sLogId = oTools.SloginID.ToString();
                    File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oWBSTools.MappingRuleSet() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                    iResult = oWBSTools.MappingRuleSet(sStageNames, sMappingStages, oDsExcel, ref oDtRuleofCreditDetails, iOrderId, ref sErr);
                    File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "oWBSTools.MappingRuleSet() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                    if (!(iResult > 0))
                        throw new Exception(sErr);
                }
                catch
                {
                    // sErr is not cleared before this block, so it may still hold text from an
                    // earlier step. Any failure other than a format error becomes the rule-name
                    // message, replacing whatever MappingRuleSet reported.
                    if (sErr.Contains("Input string was not in a correct format"))
                    {
                        sErr = "Data in the file from which you are trying to update, seems invalid.";
                        throw new Exception(sErr);
                    }
                    else
                        throw new Exception("Rule name is not unique ,Refresh WBS from project and try.");
                }


                ShowValidation(ref oDsLoc);

                if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Value + 50;
                // oDsUpdatedLoc shares the same DataSet as oDsLoc and the caller's variable.
                // oDsUpdate is a deep copy, so later edits to oDsLoc do not reach it.
                oDsUpdatedLoc = oDsLoc;
                oDsUpdate = oDsLoc.Copy();

                if (iBulkCopy == 1)
                    pgrsBar1.Value = pgrsBar1.Maximum;
                return 1;

            }
            catch (Exception exc)
            {
                // Format errors from integer conversions become a friendly invalid-data message;
                // any other exception passes its own message to the caller.
                if (exc.Message.Contains("Input string was not in a correct format"))
                    sErr = "Data in the file from which you are trying to update, seems invalid.";
                else
                    sErr = exc.Message;
                return -1;
            }
            finally
            {
                // The END log line is written on every exit, whether the method returned 1 or -1.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateMapping() --> END " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                dvView = null;
                dr = null;
                drTasks = null;
                drGeno = null;
                drTasksProject = null;
                dsTasks = null;
                dtDecimals = null;
                dtErrorsCopy = null;
                sSQL = null;
                sExelValue = null;
                sDocNo = null;
                sSheetNo = null;
                sPlanned = null;
                sActual = null;
                sProtocol = null;
                oSecurity = null;
                // The parameterless Msg call pairs with the "Validating details..." message set at
                // the start.
                oTools.Msg();
                dsProject = null;
                sReportColumns = null;
                oWorkflow = null;
                oCustom = null;
                // oDrFilter is a form field, not a local, so code that runs after this method sees
                // it as null.
                oDrFilter = null;
                dsDecimals = null;
                drTasksTaskID = null;
                dr1 = null;
                dsTemp = null;
                alCellColor = null;
                alEngineeringDocProgress = null;
                sExcelColumns = null;
                sReplace = null;
                sPercentage = null;
                sDecimals = null;
                sWeightage = null;
                drTaskGenoList = null;
                drTasksDeleted = null;
                sColumns = null;
                drTemp = null;
                sErrorMsg = null;
            }

        }
     }
}
