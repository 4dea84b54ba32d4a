/*
 * Validates imported task rows against the tasks already stored for the selected WBS, and marks
 * each row instead of stopping at the first problem. ValidateMapping copies the mapped import
 * table, restores the original column names, keys it by TASK_ID and loads reference tables from
 * the database in one batch. It then walks every row and compares each cell with the stored shared
 * row for the same task. Errors are appended to the EWI column, set TO_DROP to 1 and raise
 * iInvalidRows; warnings go to the WARNING column and raise iHasWarning. The pass depends on form
 * fields filled earlier, such as oDsShared, oDsExcel, oDsMastersClone and sStageNames, and it
 * hands the marked copy to the grid and to oDsUpdate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using WSecurity;
using Shared;
using static Shared.NucleusEnumerators;
using Utilities;
using Workflow;
using CustomProperties;

namespace ImportWizard
{
    public partial class frmExportToWBS : Form
    {
        #region "validation"


        /// <summary>
        /// Returns 1 when every row passes, or when invalid rows may be dropped and at least one
        /// row survives. Every other outcome throws inside the try and comes back as -1 with the
        /// message in sErr. Because oDsLoc is passed by ref and reassigned, the caller's variable
        /// ends up pointing at the marked working copy. Form fields iHasWarning, bImportWithError,
        /// iTaskId, iTasRevNo and oDsUpdate are written here, so callers read them only after this
        /// returns.
        /// </summary>
        private int ValidateMapping(ref DataSet oDsLoc, ref string sErr)
        {
            DataView oExport;

            DataRow oDrLink;
            // Stays null when oDsShared has no project row in its first table. The scheduled and
            // planned date range checks test for null before they compare with the project
            // START_DATE and END_DATE.
            DataRow oDrProject = null;                                              // Project level shared row
            // Reassigned for every imported row from oDsShared.Tables[1]. A row with no stored
            // match is rejected and skipped before any later check reads this row.
            DataRow oDrShared = null;                                               // Task level shared row
            DataRow[] oDrSerials;
            // Holds the rows from the shared TASKS table for the current task. The workflow and
            // stage checks read IS_DOCUMENTTASK, STATUS, WF_TEAM_NAME and WF_TEAM_ID from its
            // first element.
            DataRow[] oDrsTemps = null;
            // Scratch array reused by several lookups: a one-element wrapper around oDrShared, and
            // later the resource matches from OrderRes.
            DataRow[] oDrTemps = null;
            DataRow[] oDrSTask = null;
            DataRow[] oDrSystem;
            DataRow[] oDrOrigin;
            DataRow[] oDREmail;


            oExport = new DataView();
            oDsLoc = new DataSet();

            DataSet oDsDocs = new DataSet();										// Documents
            DataSet oDsDocsLinked = new DataSet();								// Linked Documents
            DataTable oDTExcel = new DataTable();
            DataTable oDtDB = new DataTable();
            DataTable dtDBDocs;


            // General return code, reused for the batch query, the duplicate search, the document
            // reservation check and the origin checks. Each use reads it straight after the call
            // that set it.
            int iAns = 0;
            int iDocId = 0;
            int irowcount = 0;


            string[] spltExcel_Columns; char[] ch = new char[1];
            string[] sLinkQuery = new string[1];
            string[] sWFQuery;
            string sd = string.Empty;
            string sUniqIdsCount = string.Empty;

            string strPreTask = String.Empty;

            // Both flags are decided once from the mapped columns. When either DOC_NO or SHEET_NO
            // is mapped, the document and sheet number checks run for every row.
            bool bWF_DR_TRAN = false;
            bool bWF_WSDN_TRAN = false;
            bool blIsDateStart = false;
            bool blIsDateEnd = false;
            bool hasCustProps = false;
            bool bTaskLock = false;

            string[] sSplitStr;
            string[] sMasters;
            string sTemp1 = "";
            string[] sSelectedStages = null;
            string sTemp = "";

            string sCurrentDate = string.Empty;

            int iCount = 0;
            int iLevelValue = 0;
            // These hold the parsed forecasted and planned dates of the current row. They are
            // compared with each other and with the project dates.
            DateTime dtStart, dtEnd, dtPlStart, dtPlFinish;
            DateTime dtselectedstage;

            int iStatusId = 0;
            int iCount1 = 0;
            // Index into the compacted stage arrays while the stage loop runs. The interim date
            // check reads it as left by the previous row's stage loop, or 0 on the first row.
            int iValidated = 0;
            int iTmpCnt = 0;
            int iTmpCnt1 = 0;
            // Used as a flag and only ever set to 0 or 1; any error on any row sets it to 1.
            int iInvalidRows = 0;
            int iWbsId = 0;

            decimal decWeightage = 0;
            decimal decDuration = 0;

            string sLevelMsg = string.Empty;								 			// Error msg
            string sDrNo = string.Empty;
            string strCheckDesc = string.Empty;
            string sOriginName = string.Empty;

            WBSPublicTools oPT = null;
            WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
            cWorkFlow oWF = new cWorkFlow(ref oTools);
            Custom oCustom = new Custom(ref oTools);

            DataSet oDsWFTeam = null;
            DataSet oDsWFModule = null;

            try
            {
                // Shows a status message and the wait cursor for the whole pass. The finally block
                // clears the message whether validation passes or fails.
                oTools.Msg("Validating details...");
                Cursor.Current = Cursors.WaitCursor;

                #region "Prepare Validation Table (strip of errors, invalids"

                // The server date is fetched first, and validation stops at once if it cannot be
                // read. No row is touched before this succeeds.
                int iCacheGetDate = oTools.GetDate(ref sd, ref sErr);			// Get Date
                if (iCacheGetDate != 1) throw (new Exception("Failed to get server date."));

                // Seeding the four dates meets C#'s definite-assignment rule for the ref arguments
                // later passed to ParseDateObject. Each value is overwritten whenever a cell
                // parses.
                dtStart = Convert.ToDateTime(sd);
                dtEnd = Convert.ToDateTime(sd);
                dtPlStart = Convert.ToDateTime(sd);
                dtPlFinish = Convert.ToDateTime(sd);


                // Resets the run-level state, so warnings, invalid marks and the import-with-error
                // choice from an earlier run do not carry into this one.
                oDsLoc = new DataSet();												// Initialise
                iHasWarning = 0;
                bImportWithError = false;
                iInvalidRows = 0;

                // The first row of the shared first table is taken as the project row. Its
                // START_DATE and END_DATE bound the forecasted, planned and interim dates.
                if (oDsShared != null &&
                    oDsShared.Tables.Count > 0 &&
                    oDsShared.Tables[0].Rows.Count > 0) oDrProject = oDsShared.Tables[0].Rows[0];


                // The import data is validated on a copy. Marks, renamed columns and added columns
                // such as TO_DROP therefore never change oDsExcel.
                oDsLoc = oDsExcel.Copy();											// Copy to new dataset
                xtlTasks.ClearNodes();												// Clear Grid Nodes
                FillMasterClones();													// Fill Cloned Datasets

                // Keying the clone by LINK lets Rows.Find below locate a mapping row in one call.
                // Setting the key throws if LINK holds duplicate or null values.
                oDSExelClone.Tables[0].PrimaryKey = new DataColumn[] { oDSExelClone.Tables[0].Columns["LINK"] };

                // For each field-mapping row, this finds the clone row with the same LINK. If the
                // working table has a column named after that row's FIELD, the column is renamed
                // back to the ORGINAL name.
                foreach (DataRow oDrTemp in oDsWrenchFields.Tables[0].Rows)
                {
                    oDrLink = oDSExelClone.Tables[0].Rows.Find(oDrTemp["LINK"]);

                    if (oDrLink != null)
                    {
                        if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Columns.Count > 0)
                        {
                            if (oDsLoc.Tables[0].Columns.Contains(oDrLink["FIELD"].ToString()))
                            {
                                //Defect_2372
                                //Setting the excel column name back to the original
                                string strColumn = string.Empty;
                                strColumn = oDsLoc.Tables[0].Columns[oDrLink["FIELD"].ToString()].ColumnName.ToString();
                                // Columns that already carry their original name are left alone.
                                // So are columns whose name contains (Actual), (Planned) or
                                // (Forecasted), which keep the name they were mapped under.
                                if (!strColumn.Equals(oDrTemp["ORGINAL"].ToString())
                                    && !strColumn.Contains("(Actual)")
                                    && !strColumn.Contains("(Planned)")
                                    && !strColumn.Contains("(Forecasted)"))
                                {
                                    oDsLoc.Tables[0].Columns[oDrLink["FIELD"].ToString()].ColumnName = oDrTemp["ORGINAL"].ToString();
                                }
                            }

                        }
                    }
                }

                // TASK_ID and PARENT_ID are the two columns that must be mapped. Without them the
                // method fails before any row is examined.
                if (!oDsLoc.Tables[0].Columns.Contains("TASK_ID")) throw (new Exception(oTools.GetMessage("Please map Task identifier.", 1800044, true)));
                if (!oDsLoc.Tables[0].Columns.Contains("PARENT_ID")) throw (new Exception(oTools.GetMessage("Please map parent task identifier.", 1800050, true)));

                iAns = 0;

                ConvertColumnToString(ref oDsLoc);
                // Setting TASK_ID as the primary key throws when the column holds nulls or
                // duplicate values, and that exception drives the recovery branch below. With a
                // clean key, execution goes straight to the row count check.
                try
                {
                    // Datatable.Relations - Gets a collection that allows navigation of parent-child relationships between rows in a dataset.
                    oDsLoc.Relations.Clear();
                    // Gets a collection of all DataColumn objects that represent the primary key for the DataTable.
                    oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
                }
                catch (Exception)
                {
                    try
                    {
                        // For error case 1780, if dataset does not have any other columns, 
                        // then no need to check for the dulicate taskids and if done, gives error in xtratreelist
                        iAns = 0;
                        // First recovery step: rows with a null TASK_ID are found. If every row is
                        // null, the sheet is treated as having no data; otherwise only the null
                        // rows are removed and the key is tried again.
                        DataRow[] drsTemp = oDsLoc.Tables[0].Select("TASK_ID IS NULL ");
                        if (drsTemp.Length > 0)
                        {
                            if (drsTemp.Length == oDsLoc.Tables[0].Rows.Count)
                            {
                                throw (new Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true)));
                            }
                            else
                            {
                                // Each row in the selection is removed from the table. iAns is
                                // only a loop counter here and is reset to 0 when the retried key
                                // succeeds.
                                for (iAns = 0; iAns < drsTemp.Length; iAns++) oDsLoc.Tables[0].Rows.Remove(drsTemp[iAns]);
                                try
                                {
                                    oDsLoc.Relations.Clear();
                                    oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
                                    iAns = 0;
                                }
                                catch (Exception)
                                {
                                    // The key still failed after the nulls were removed, so
                                    // duplicates remain. The code treats a negative result from
                                    // FindDuplicateTaskId as a failure reported in sErr, and a
                                    // positive one as duplicates found.
                                    iAns = FindDuplicateTaskId(ref oDsLoc, ref sErr);
                                }
                            }
                        }
                        else
                        {
                            iAns = FindDuplicateTaskId(ref oDsLoc, ref sErr);
                        }
                        // Example: with two rows sharing TASK_ID 15, a positive result binds the
                        // grid to the working table so the marked rows can be seen, and then fails
                        // validation.
                        if (iAns < 0) throw (new Exception(oTools.GetMessage(sErr, 1800045, true)));
                        if (iAns > 0)
                        {
                            xtlTasks.DataSource = oDsLoc.Tables[0].DefaultView;
                            throw (new Exception(oTools.GetMessage("Error in Validation, For details see the WBS details grid.", 1800052, true)));
                        }
                    }
                    catch (Exception exc) { 
                        try { 
                            oTools.ErrorLog(exc.ToString(), exc.Message, "ValidateMapping", this.Name, " frmExportToWBS");             // Log to error file
                        } 
                        catch { }
                        if (oImportFileType == ImportFileTypes.MsProject)
                             throw (new Exception("The selected project template contains invalid data. Please select a template with valid data."));
                        throw (new Exception(oTools.GetMessage(exc.Message, 1800045, true)));
                    }
                }

                // Checked again after the recovery path, because removing null-keyed rows could
                // leave the table empty.
                if (oDsLoc.Tables[0].Rows.Count < 1) throw (new Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true)));

                // If WBS Id is there,it should be having a valid only one wbs id, which is the current wbs id (For template validation)
                if (oDsLoc.Tables[0].Columns.Contains("WBS_ID"))
                {
                    // When a WBS_ID column is mapped, every row must carry the same value as the
                    // first row. A blank value in the first row fails at once.
                    try
                    {
                        // If no values for WBS Id, exception
                        if ((oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == string.Empty) ||
                            (oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == ""))
                            throw(new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.",1800049,true)));

                        // Get the first task's wbs
                        if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Rows.Count > 0 && oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() != string.Empty)
                        {
                            // The first row's WBS_ID is the reference that every other row is
                            // compared with.
                            iWbsId = Convert.ToInt32(oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString());
                            
                        }
                        // Check if atleast one task row is having a different wbs (not of the first row's wbs), exception
                        DataRow[] dr1 = oDsLoc.Tables[0].Select("WBS_ID=" + iWbsId);
                        // Example: with WBS_ID values 12, 12 and 13, the filter for 12 returns 2
                        // rows against a row count of 3, so the import fails. A blank WBS_ID in a
                        // later row also fails to match.
                        if (!(dr1.Length == oDsLoc.Tables[0].Rows.Count)) throw(new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.",1800049,true)));
                    }
                    catch(Exception ex) { 
                        // Rethrowing only the message lets the outer catch report it through sErr
                        // without the stack trace.
                        throw (new Exception(ex.Message)); 
                    }
                }

                // Iitialise Formatter
                if (oFormatter == null) oFormatter = new CDateTimeFormatter();


                // Eight queries run as one batch. Their results come back as oDsDocs tables in the
                // same order as this array, and the row checks refer to them by that position.
                sMasters = new string[8];											// External Tables
                // Custom properties are validated at the end of each row only when custom names
                // exist and oDsCustomDetails has more than three tables with rows in its third
                // table.
                if (oArrCustomNames.Capacity > 0 && oDsCustomDetails!= null && oDsCustomDetails.Tables.Count > 3 && oDsCustomDetails.Tables[2].Rows.Count > 0) 
                    hasCustProps = true;
                else
                    hasCustProps = false;

                
                //RelationStructure level
                if (oDsLoc.Tables[0].Columns.Contains("TASK_GENO_KEY") && !oDsLoc.Tables[0].Columns.Contains("Genealogy Identifier"))
                {
                    // Receives the resolved GENO_KEY when a row's task genealogy changes.
                    // ValidateCustomProperties runs only when this column exists.
                    oDsLoc.Tables[0].Columns.Add("Genealogy Identifier", typeof(string));
                }

                //Doc Genealogy.
                if (!oDsLoc.Tables[0].Columns.Contains("DOC_GENO_KEY"))
                {
                    // Receives the resolved document genealogy key for rows whose document
                    // genealogy changes. It is added when not mapped, so the assignment in the
                    // document genealogy check always has a column to write to.
                    oDsLoc.Tables[0].Columns.Add("DOC_GENO_KEY", typeof(string));
                }

                if (iBulkCopy == 1)
                {
                    pgrsBar1.Visible = true;
                    pgrsBar1.Minimum = 0;
                    pgrsBar1.Value = 0;
                    // The bar gets 200 extra steps on top of one step per row. Example: 100 rows
                    // give a maximum of 300; the loop reaches 100, the grid step adds 50, and
                    // success jumps to 300.
                    pgrsBar1.Maximum = oDsLoc.Tables[0].Rows.Count + 200;
                }



                // A mapped DOC_NO column turns on the document number checks for every row.
                if (oDsLoc.Tables[0].Columns.Contains("DOC_NO"))
                {
                    bWF_DR_TRAN = true;
                }
                // A mapped SHEET_NO column turns on the same check block, so sheet numbers are
                // checked even without DOC_NO.
                if (oDsLoc.Tables[0].Columns.Contains("SHEET_NO"))
                {
                    bWF_WSDN_TRAN = true;
                }
          
                //RelationStructure level
                GetTaskIDsString(oDsLoc);                                     // Get all Task Ids



                // Result table 0: tasks in any WBS that have a document number, leaving out tasks
                // listed in WBS_BULK_UPDATE_TASKIDS for this WBS.
                sMasters[0] = "*,SELECT TASK_ID, TASK_NAME, DOC_NO,SHEET_NO,WBS_NAME " +
                    "FROM WBS_DETAILS WD " +
                    "INNER JOIN WBS_HEADER WH " +
                    " ON WH.WBS_ID = WD.WBS_ID " +
                    " WHERE DOC_NO <>''" +
                    "  and NOT EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS WHERE WBS_ID = " + iSharedWbsId +
                    " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WD.TASK_ID)";

                // Result table 1: digital documents linked to tasks through WBS_OBJECTS with link
                // type 0. The document genealogy check uses it to collect a task's document ids
                // for the permission check.
                sMasters[1] = "*,SELECT  DISTINCT D.IDOC_ID,D.DOC_NO,D.SHEET_NO,TASK_ID " +
                    "FROM DOC_INFO D " +
                    " INNER JOIN WBS_OBJECTS W ON W.OBJECT_ID = D.IDOC_ID " +
                    " AND W.OBJECT_TYPE = " + (int)Nucleus_Objects.Digital_Doc +
                    " AND W.LINK_TYPE = 0 " +
                    "ORDER BY DOC_NO";

                //Defect_2372.  OBJECTS_COUNT.DOC_ID when deleted
                sMasters[2] = " *,SELECT  WD.DOC_NO, WD.VENDOR_DOC_NO,WD.CLIENT_DOC_NO, WD.TASK_ID, " +
                    " WD.TASK_NAME,WD.DOC_NO,WD.SHEET_NO,OBJECTS_COUNT.COUNT,WD.STATUS_UPDATE_METHOD, " +
                    " WD.APR_REQ_CODE,DOC_GENO_KEY,IS_DOCUMENTTASK " +
                    " FROM WBS_DETAILS WD " +
                    " left JOIN " +
                    "(SELECT COUNT(OBJECT_ID) COUNT ,TASK_ID from WBS_OBJECTS " +
                    " WHERE EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " + iSharedWbsId +
                    " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_OBJECTS.TASK_ID) and LINK_TYPE = 0 and OBJECT_TYPE =" + (int)Nucleus_Objects.Digital_Doc +
                    " GROUP BY TASK_ID " +
                    " ) as " +
                    "  OBJECTS_COUNT ON OBJECTS_COUNT.TASK_ID = WD.TASK_ID " +
                    " WHERE EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " + iSharedWbsId +
                    " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WD.TASK_ID) ";

                sMasters[3] = " *,SELECT * FROM WBS_OBJECTS WHERE OBJECT_ID IN " +
                "( SELECT OBJECT_ID FROM WBS_OBJECTS WHERE OBJECT_TYPE=" +
                (int)Nucleus_Objects.Digital_Doc + " AND LINK_TYPE=0 " +
                "AND EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " + iSharedWbsId +
                " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_OBJECTS.TASK_ID) " +
                "AND NOT EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " + iSharedWbsId + " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_OBJECTS.TASK_ID))";
                // Result table 4: the approval requirement codes that an imported code must match.
                sMasters[4] = " *,SELECT APR_REQ_CODE,APR_REQ_DESC FROM DOC_APR_REQ_CODES_MSTR";

                // Result table 5: document genealogy strings and their GENO_KEY, used to turn an
                // imported Document Genealogy string into a key.
                sMasters[5] = " *,SELECT GENO_KEY,GENEALOGY_STRING FROM GENEALOGY WHERE LEVEL_NUMBER>=0 AND OBJECT=" + (int)Nucleus_Objects.Digital_Doc;

                // Result table 6: the correspondence flag of each document genealogy. ISNULL turns
                // a missing flag into 0 so Convert.ToInt32 can read it.
                sMasters[6] = " *,SELECT L.GENO_KEY,ISNULL(L.GENO_CORRES,0) AS GENO_CORRES FROM DP_LEVEL_DOC L INNER JOIN GENEALOGY G ON L.GENO_KEY=G.GENO_KEY WHERE G.LEVEL_NUMBER>=0 AND G.OBJECT=" + (int)Nucleus_Objects.Digital_Doc;

                // Result table 7: serial numbers of the tasks in this WBS that are not part of
                // this import, used for the serial number clash check.
                sMasters[7] = "*,SELECT TASK_ID, SLNO FROM WBS_DETAILS " +
                    " WHERE NOT EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where WBS_ID = " + iSharedWbsId +
                    " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_DETAILS.TASK_ID )" +
                    "  AND WBS_ID=" + iSharedWbsId;

                // The code treats 1 as success. Any other result, or a batch with no tables, stops
                // validation before the row loop.
                iAns = oTools.GetData(oTools.Native, sMasters, ref oDsDocs, ref sErr);

                if (iAns != 1) throw (new Exception(sErr));
                if (oDsDocs == null || oDsDocs.Tables.Count == 0)
                {
                    throw (new Exception("Failed to retrive task details."));
                }

                // Cleared so that text left by the batch call does not prefix messages from the
                // security calls later on.
                sErr = string.Empty;

                // TO_DROP is dropped and added again with a default of 0, so every run starts with
                // all rows kept and only this pass's errors set it to 1.
                if (oDsLoc.Tables[0].Columns.Contains("TO_DROP"))
                {
                    oDsLoc.Tables[0].Columns.Remove("TO_DROP");
                }
                DataColumn dcCol = new DataColumn("TO_DROP", typeof(int));
                dcCol.DefaultValue = 0;

                oDsLoc.Tables[0].Columns.Add(dcCol);

                // Added untyped, so it holds strings. The workflow checks store the resolved team
                // id in it.
                if (!oDsLoc.Tables[0].Columns.Contains("WF_TEAM_ID"))
                {
                    oDsLoc.Tables[0].Columns.Add("WF_TEAM_ID");
                }

                // Accepts the added columns and removed rows as the baseline before the per-row
                // marks are written.
                oDsLoc.Tables[0].AcceptChanges();

                iAns = GetNullDataFromDB(ref oDsLoc, ref oDsDocs, ref sErr);
                if (iAns != 1) throw (new Exception(sErr));

                oDrTemps = null;
                // Iterate thru dataset from excel irrespective of sheets
                foreach (DataRow oDr in oDsLoc.Tables[0].Rows)
                {
                    try
                    {
                        oTools.PrintDiagResult("Start Of Loop");
                        //Defect_2596 On Import Task, progress Bar stops at around 99% complete once the X of Y counter reaches 
                        //3000 of 4745 and the application crashes.
                        pgrsBar1.Value = pgrsBar1.Value + 1;

                        // The task id is checked first because later filters splice it unquoted
                        // into DataTable.Select strings. Here EWI is assigned rather than
                        // appended, so this message replaces any earlier text.
                        if (Shared.Tools.IsNumeric(oDr["TASK_ID"].ToString().Trim()) == false)
                        {
                            oDr["EWI"] = "Task Identifier must be a number ";
                            oDr["TYPE1"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                            // Continue while in placed in try block
                            continue;
                        }

                        #region "Document Number Validation"

                        // Cleared for each row, because the completed-task resource check builds
                        // its comparison list in it.
                        sUniqIdsCount = string.Empty;

                        //Find the shared row for the task
                        oDrShared = null;

                        // Finds the stored shared row for this task by TASK_ID. Example: an
                        // imported TASK_ID of 42 selects the row with TASK_ID=42, and the first
                        // match becomes oDrShared.
                        oDrSerials = oDsShared.Tables[1].Select("TASK_ID=" + oDr["TASK_ID"]);
                        if (oDrSerials != null && oDrSerials.Length > 0) oDrShared = oDrSerials[0];


                        //Find the wbs data from shared data
                        //if wbs data is missing, mark the row as error
                        oDrsTemps = oDsShared.Tables["TASKS"].Select("TASK_ID=" + oDr["TASK_ID"].ToString());

                        // A task missing from either the shared table or the TASKS table cannot be
                        // compared, so the row is rejected and left.
                        if (oDrShared == null || oDrsTemps == null || oDrsTemps.Length <= 0)
                        {
                            oDr["TYPE1"] = 2;
                            oDr["EWI"] += "Error in Task Identifier";
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;

                            continue;
                        }

                        // These form fields carry the current task for the reservation and
                        // workflow calls further down.
                        int.TryParse(oDr["TASK_ID"].ToString(), out iTaskId);
                        int.TryParse(oDrShared["TASK_REVNO"].ToString(), out iTasRevNo);



                        // The row's WBS_ID must equal iSharedWbsId. TYPE2 marks the cell, and it
                        // is cleared when the row matches.
                        if (oDsLoc.Tables[0].Columns.Contains("WBS_ID") &&
                            !((Convert.ToInt32(oDr["WBS_ID"].ToString())) == iSharedWbsId))
                        {
                            oDr["EWI"] += "WBS Identifier not match with the selected WBS's  identifier code.";
                            oDr["TYPE2"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                        }
                        else
                            oDr["TYPE2"] = 0;

                        //Task Name cannot be null
                        if (oDsLoc.Tables[0].Columns.Contains("TASK_NAME") && oDr["TASK_NAME"].ToString().Trim().Equals(""))
                        {
                            oDr["EWI"] += "Task name cannot be empty";
                            oDr["TYPE4"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                        }
                        else
                            oDr["TYPE4"] = 0;

                        // The three branches cover a mapped but empty genealogy, a mapped
                        // changed one, and an unchanged or unmapped one.
                        if (oDsLoc.Tables[0].Columns.Contains("TASK_GENO_KEY") && oDr["TASK_GENO_KEY"].ToString().Trim().Equals(""))
                        {
                            oDr["EWI"] += "Task Genealogy cannot be empty";
                            oDr["TYPE4"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                        }
                        else if (oDsLoc.Tables[0].Columns.Contains("TASK_GENO_KEY") && oDr["TASK_GENO_KEY"].ToString().Trim().Length > 0 && oDr["TASK_GENO_KEY"].ToString() != oDrShared["GENEALOGY_STRING"].ToString())
                        {
                            // An unchanged genealogy takes the last branch.
                            if (oDr["TASK_GENO_KEY"].ToString() != oDrShared["GENEALOGY_STRING"].ToString())
                            {
                                
                                iAns = -1;
                                iCount1 = -1;
                                sErr = string.Empty;
                                // The string is turned into a GENO_KEY through the TaskGeno
                                // master. iCount1 stays at -1 when no row matches, which leads to
                                // the not-found message below.
                                DataRow[] drRelationStructure = oDsMastersClone.Tables["TaskGeno"].Select("GENEALOGY_STRING='" + oDr["TASK_GENO_KEY"].ToString() + "'");
                                if (drRelationStructure.Length > 0)
                                    int.TryParse(drRelationStructure[0]["GENO_KEY"].ToString(), out iCount1);
                                if (iCount1 > 0)
                                {
                                    // The status and summary rules apply only when the resolved
                                    // key differs from the stored GENO_KEY.
                                    if (oDrShared != null &&
                                     Convert.ToInt32(oDrShared["GENO_KEY"].ToString()) != iCount1)
                                    {
                                        // Only statuses 0, 1 and 2 allow the genealogy to change.
                                        // Example: a task with status 3 is rejected and the rest
                                        // of its checks are skipped.
                                        if (Convert.ToInt32(oDrShared["STATUS"].ToString()) != 0 &&
                                        Convert.ToInt32(oDrShared["STATUS"].ToString()) != 1 &&
                                        Convert.ToInt32(oDrShared["STATUS"].ToString()) != 2)
                                        {
                                            oDr["EWI"] += "Task genealogy cannot be changed when task is not in created/scheduled/WIP status. ";
                                            oDr["TYPE4"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                            continue;
                                        }

                                        // A summary task, meaning IS_SUMMARY is non-zero, with
                                        // status 1 cannot move to another genealogy.
                                        if (Int32.TryParse(oDrShared["IS_SUMMARY"].ToString(), out iStatusId) && iStatusId != 0 &&
                                            Convert.ToInt32(oDrShared["STATUS"].ToString()) == 1)
                                        {
                                            oDr["EWI"] += "Cannot update the document genealogy of a summary task. ";
                                            oDr["TYPE4"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                            continue;
                                        }
                                    }

                                    if (oDrShared != null)
                                    {
                                        bTaskLock = false;
                                        try
                                        {
                                            // Edit permission on the task itself is required. A
                                            // false result or an exception both reject the row,
                                            // with sErr or the exception text as the message.
                                            bTaskLock = oSecurity.SM_CheckSecurity(Nucleus_Objects.Project,
                                               Convert.ToInt32(oDr["TASK_ID"].ToString()), oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Edit, ref sErr);

                                            if (!bTaskLock)
                                            {
                                                oDr["EWI"] += sErr + " ;   ";
                                                oDr["TYPE4"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                                continue;
                                            }
                                            else
                                            {
                                                oDr["TYPE4"] = 0;
                                                // On success the resolved key is recorded for the
                                                // import. The custom property check at the end of
                                                // the row relies on this column.
                                                oDr["Genealogy Identifier"] = iCount1;
                                            }
                                        }
                                        catch (Exception exTask)
                                        {
                                            oDr["EWI"] += exTask.Message;
                                            oDr["TYPE4"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                            continue;
                                        }

                                        // The one-element wrapper only reads the stored GENO_KEY
                                        // of oDrShared into iTaskGenoKey.
                                        int iTaskGenoKey = -1;
                                        oDrTemps = new DataRow[1];
                                        oDrTemps[0] = oDrShared;
                                        if (oDrTemps.Length > 0)
                                        {
                                            int.TryParse(oDrTemps[0]["GENO_KEY"].ToString(), out iTaskGenoKey);
                                        }

                                        // Moving the task into another genealogy also needs Add
                                        // permission on the target genealogy iCount1. The check is
                                        // skipped when the key is unchanged.
                                        if (iTaskGenoKey != iCount1) //Different WU.   Check Do We Have Security
                                        {
                                            sErr = "";

                                            try
                                            {
                                                bTaskLock = oSecurity.SM_CheckGenealogySecurity(Nucleus_Objects.Project,
                                                   iCount1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Add, ref sErr);
                                                if (!bTaskLock)
                                                {
                                                    oDr["EWI"] += sErr + " ;   ";
                                                    oDr["TYPE4"] = 2;
                                                    oDr["TO_DROP"] = 1;
                                                    iInvalidRows = 1;
                                                    continue;
                                                }
                                            }
                                            catch (Exception exWu)
                                            {
                                                oDr["EWI"] += exWu.Message;
                                                oDr["TYPE4"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                                continue;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No TaskGeno row matched the string, so iCount1 is still -1.
                                    // This branch marks the row but does not skip its remaining
                                    // checks.
                                    oDr["EWI"] += "Given Task Genealogy is not Found. ";
                                    oDr["TYPE4"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }
                            }
                        }
                        else
                        {
                            // When the genealogy column is not mapped or unchanged, the stored key
                            // is used as iCount1. The document number check later reads it to test
                            // DOC_NO_REQ_SCHE; edit permission on the task is still required.
                            iCount1 = Convert.ToInt32(oDrShared["GENO_KEY"].ToString());
                            bTaskLock = oSecurity.SM_CheckSecurity(Nucleus_Objects.Project,
                                               Convert.ToInt32(oDr["TASK_ID"].ToString()), oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Edit, ref sErr);

                            if (!bTaskLock)
                            {
                                oDr["EWI"] += sErr + " ;   ";
                                oDr["TYPE4"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                                continue;
                            }
                        }


                        // The approval code is checked only when a non-empty value differs from
                        // the stored APR_REQ_CODE.
                        if (oDsLoc.Tables[0].Columns.Contains("Approval Requirement Code") && oDr["Approval Requirement Code"] != DBNull.Value
                            && oDr["Approval Requirement Code"].ToString() != string.Empty)
                        {
                            if (oDr["Approval Requirement Code"].ToString() != oDrShared["APR_REQ_CODE"].ToString())
                            {
                                // If result table 2 already has this code for the task, the code
                                // counts as unchanged and none of the rules below apply.
                                if (oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select("TASK_ID=" +
                                    oDr["TASK_ID"].ToString() + " AND APR_REQ_CODE='" +
                                    oDr["Approval Requirement Code"].ToString() + "'").Length == 0)
                                {
                                    // Only statuses 0, 1 and 2 allow the approval code to change.
                                    if (Convert.ToInt32(oDrShared["STATUS"].ToString()) != 0 &&
                                    Convert.ToInt32(oDrShared["STATUS"].ToString()) != 1 &&
                                    Convert.ToInt32(oDrShared["STATUS"].ToString()) != 2)
                                    {
                                        oDr["EWI"] += "Approval Requirement Code cannot be changed when task is not in unscheduled/scheduled/unscheduled status. ";
                                        oDr["TYPE4"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        continue;
                                    }

                                    // A task with linked documents (COUNT>0) gets a warning,
                                    // because the change reaches every linked document.
                                    if (oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select("TASK_ID=" +
                                    oDr["TASK_ID"].ToString() + " AND COUNT>0").Length > 0)
                                    {
                                        oDr["WARNING"] += "Changing the document properties will update the document properties of all the documents linked to the task.";
                                        iHasWarning = 1;
                                    }

                                    // Any row in result table 3 rejects the change. The test is on
                                    // the whole table, not filtered by this task.
                                    if (oDsDocs.Tables.Count > 3 && oDsDocs.Tables[3].Rows.Count > 0)
                                    {
                                        oDr["EWI"] += "Document properties cannot be updated since the document is linked to other tasks.";
                                        oDr["TYPE4"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        continue;
                                    }

                                    // The code must exist in the approval code master. When the
                                    // master came back empty, this test is skipped.
                                    if (oDsDocs.Tables.Count > 4 && oDsDocs.Tables[4].Rows.Count > 0 &&
                                        oDsDocs.Tables[4].Select("APR_REQ_CODE='" + oDr["Approval Requirement Code"].ToString() + "'").Length == 0)
                                    {
                                        oDr["EWI"] += "The selected approval requirement code is not valid.";
                                        oDr["TYPE4"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        continue;
                                    }
                                }
                            }
                        }

                        if (oDsLoc.Tables[0].Columns.Contains("Document Genealogy"))
                        {
                            // Document tasks (IS_DOCUMENTTASK 1 in result table 2) must carry a
                            // document genealogy.
                            if ((oDr["Document Genealogy"] == DBNull.Value || oDr["Document Genealogy"].ToString() == string.Empty) &&
                                Convert.ToInt32(oDsDocs.Tables[2].Select("TASK_ID=" + oDr["TASK_ID"].ToString())[0]["IS_DOCUMENTTASK"].ToString()) == 1)
                            {
                                oDr["EWI"] += "Document genealogy is mandatory. ";
                                oDr["TYPE4"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                                continue;
                            }

                            if (oDsDocs.Tables.Count > 5)
                            {
                                if (oDr["Document Genealogy"] != DBNull.Value && oDr["Document Genealogy"].ToString().Length > 0)
                                {
                                    // The string is resolved to a key only when it differs from
                                    // the stored DOC_GENEALOGY_STRING. An empty cell or an
                                    // unchanged string sets iDocId to 0, meaning no change.
                                    iDocId = 0;
                                    if (oDr["Document Genealogy"].ToString() != oDrShared["DOC_GENEALOGY_STRING"].ToString())
                                    {
                                        try
                                        {
                                            // When no genealogy string matches, indexing the empty
                                            // result throws inside the empty catch, so iDocId stays 0.
                                            int.TryParse(oDsDocs.Tables[5].Select("GENEALOGY_STRING='" + oDr["Document Genealogy"].ToString() + "'")[0]["GENO_KEY"].ToString(), out iDocId);
                                        }
                                        catch
                                        {
                                        }
                                        if (iDocId == 0)
                                        {
                                            oDr["EWI"] += "The selected document genealogy is not valid. ";
                                            oDr["TYPE4"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                            continue;
                                        }
                                    }
                                }
                                else
                                    iDocId = 0;
                            }

                            // iTmpCnt takes the task's current DOC_GENO_KEY from result table 2,
                            // so the change can be detected by comparing keys.
                            if (oDsDocs.Tables[2].Select("TASK_ID=" + oDr["TASK_ID"].ToString()).Length > 0)
                                int.TryParse(oDsDocs.Tables[2].Select("TASK_ID=" + oDr["TASK_ID"].ToString())[0]["DOC_GENO_KEY"].ToString(), out iTmpCnt);

                            // Example: a stored key of 7 and a resolved key of 9 means the
                            // document genealogy changes, and all of the following rules apply.
                            if (iDocId > 0 && iDocId != iTmpCnt)
                            {
                                // A summary task cannot take another document genealogy, whatever
                                // its status.
                                if (Int32.TryParse(oDrShared["IS_SUMMARY"].ToString(), out iStatusId) && iStatusId != 0)
                                {
                                    oDr["EWI"] += "Cannot update the document genealogy of a summary task. ";
                                    oDr["TYPE4"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                    continue;
                                }

                                // As with the task genealogy, only statuses 0, 1 and 2 allow the
                                // change.
                                if (Convert.ToInt32(oDrShared["STATUS"].ToString()) != 0 &&
                                    Convert.ToInt32(oDrShared["STATUS"].ToString()) != 1 &&
                                    Convert.ToInt32(oDrShared["STATUS"].ToString()) != 2)
                                {
                                    oDr["EWI"] += "Document genealogy cannot be changed when task is not in unscheduled/scheduled/unscheduled status. ";
                                    oDr["TYPE4"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                    continue;
                                }

                                if (oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select("TASK_ID=" +
                                    oDr["TASK_ID"].ToString() + " AND COUNT>0").Length > 0)
                                {
                                    oDr["WARNING"] += "Changing the document properties will update the document properties of all the documents linked to the task.";
                                    iHasWarning = 1;
                                }

                                int.TryParse(oDr["TASK_ID"].ToString(), out iTmpCnt1);

                                // Asks for objects linked to this task that are also linked to any
                                // other task. Example: for task 42, a document linked to 42 and to
                                // 57 returns its row for 57, and that blocks the change.
                                sLinkQuery[0] = "*,SELECT * FROM WBS_OBJECTS WHERE OBJECT_ID IN " +
                                "( SELECT OBJECT_ID FROM WBS_OBJECTS WHERE OBJECT_TYPE=" +
                                (int)Nucleus_Objects.Digital_Doc + " AND LINK_TYPE=0 " +
                                "AND TASK_ID IN ( " + iTmpCnt1 +
                                ")) " + "AND TASK_ID NOT IN  (" + iTmpCnt1 + ") ";

                                iAns = oTools.GetData(oTools.Native, sLinkQuery, ref oDsDocsLinked, ref sErr);

                                if (iAns > 0)
                                {
                                    if (oDsDocsLinked != null && oDsDocsLinked.Tables.Count > 0 && oDsDocsLinked.Tables[0].Rows.Count > 0)
                                    {
                                        oDr["EWI"] += "Document properties cannot be updated since the document is linked to other tasks.";
                                        oDr["TYPE4"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        continue;
                                    }
                                }

                                // The correspondence flag of the new and current genealogy are
                                // compared. A change of type is refused once documents are linked.
                                if (iDocId > 0 && iTmpCnt > 0 && oDsDocs.Tables.Count > 6)
                                {
                                    if (Convert.ToInt32(oDsDocs.Tables[6].Select("GENO_KEY=" + iDocId)[0]["GENO_CORRES"].ToString()) != Convert.ToInt32(oDsDocs.Tables[6].Select("GENO_KEY=" + iTmpCnt)[0]["GENO_CORRES"].ToString()))
                                    {
                                        if (oDsDocs.Tables[2].Select("TASK_ID=" +
                                            oDr["TASK_ID"].ToString() + " AND COUNT>0").Length > 0)
                                        {
                                            // The message follows the new genealogy's flag: a new
                                            // flag of 0 means moving from correspondence to
                                            // non-correspondence, and any other value the reverse.
                                            if (Convert.ToInt32(oDsDocs.Tables[6].Select("GENO_KEY=" + iDocId)[0]["GENO_CORRES"].ToString()) == 0)
                                            {
                                                oDr["EWI"] += "Cannot change the document genealogy from a correspondence type to non correspondence type since documents are already linked to the task.";
                                                oDr["TYPE4"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                                continue;
                                            }
                                            else
                                            {
                                                oDr["EWI"] += "Cannot change the document genealogy from a non correspondence type to correspondence type since documents are already linked to the task.";
                                                oDr["TYPE4"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                                continue;
                                            }
                                        }
                                    }
                                }

                                // Stays empty unless documents are linked. In that case it is
                                // filled with their ids so permission can be checked on every
                                // linked document at once.
                                DataSet oDsDocObjects = new DataSet();
                                if (oDsDocs.Tables[2].Select("TASK_ID=" +
                                    oDr["TASK_ID"].ToString() + " AND COUNT>0").Length > 0)
                                {
                                    oDsDocObjects.Tables.Add();
                                    oDsDocObjects.Tables[0].Columns.Add("OBJECT_ID", typeof(int));
                                    DataRow[] oDRtemp = oDsDocs.Tables[1].Select("TASK_ID=" + oDr["TASK_ID"].ToString());
                                    DataRow dr = null;

                                    foreach (DataRow drtemp in oDRtemp)
                                    {
                                        dr = oDsDocObjects.Tables[0].NewRow();
                                        dr["OBJECT_ID"] = drtemp["IDOC_ID"];
                                        oDsDocObjects.Tables[0].Rows.Add(dr);

                                    }
                                    oDRtemp = null;
                                    dr = null;

                                    bTaskLock = false;

                                    // Edit permission is checked on the whole set of linked
                                    // documents; a false result rejects the row.
                                    bTaskLock = oSecurity.SM_CheckSecurity(Nucleus_Objects.Digital_Doc, ref oDsDocObjects, oTools.LoginName,
                                                           WSecurity.CSecurity.SecurityAccess.Edit);

                                    if (!bTaskLock)
                                    {
                                        oDr["EWI"] += "You do not have Edit permission on the selected Document genealogy. Please contact your Administrator.";
                                        oDr["TYPE4"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        continue;
                                    }
                                }

                                DataSet oDs = new DataSet();
                                // Custom characteristic values are loaded for the new genealogy
                                // without a dialog, and only when documents are linked. Missing
                                // mandatory values give a warning, not an error.
                                oCustom.OpenShowDialogue = false;
                                if (oDsDocObjects != null && oDsDocObjects.Tables.Count > 0 && oDsDocObjects.Tables[0].Rows.Count > 0)
                                {
                                    if (oCustom.ShowCustomCharValues(iDocId, -1, 0, ref oDs, 1, 1, true, ref sErr) == 1)
                                    {
                                        if (oCustom.CheckMandatoryEntered(oDs, ref sErr) == 0)
                                        {
                                            oDr["WARNING"] += "Mandatory values defined in the " + oDr["Document Genealogy"].ToString() +
                                                " are not entered for document custom characteristics. You can enter it from Document Details.";
                                            iHasWarning = 1;
                                        }
                                    }
                                }
                                oDsDocObjects = null;
                                oDs = null;
                                // The resolved key is written back only for a positive key, so an
                                // unchanged or empty genealogy leaves DOC_GENO_KEY as it was.
                                if (iDocId > 0)
                                    oDr["DOC_GENO_KEY"] = iDocId.ToString();
                            }
                        }
                        #endregion

                        #region "Task Level Validations Contd."
                        //Task.SL No Should Be A Number
                        try
                        {

                            // Serial numbers, when mapped, must be present, numeric and unique.
                            // The whole block sits inside an empty catch.
                            if (oDsLoc.Tables[0].Columns.Contains("SLNO"))
                            {
                                if (oDr["SLNO"].ToString().Trim().Equals(""))
                                {
                                    oDr["EWI"] += "Serial Number cannot be empty.";
                                    oDr["TYPE2"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }
                                else if (Shared.Tools.IsNumeric(oDr["SLNO"].ToString().Trim()) == false)
                                {
                                    oDr["EWI"] += "Serial Number must be a number.";
                                    oDr["TYPE2"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;

                                }

                                oDrSTask = null;
                                // Finds other imported rows with the same serial number. Example:
                                // tasks 10 and 11 both with SLNO 5 mark each other as duplicates.
                                oDrSTask = oDsLoc.Tables[0].Select("TASK_ID <> " + oDr["TASK_ID"].ToString().Trim() + " and SLNO=" + oDr["SLNO"].ToString().Trim());
                                if (oDrSTask.Length > 0)
                                {
                                    oDr["EWI"] += "Serial Number cannot be duplicate.";
                                    oDr["TYPE2"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }

                                oDrSTask = null;
                                // Serial numbers are also checked against result table 7, the
                                // tasks of this WBS that are not being imported.
                                if (oDsDocs != null && oDsDocs.Tables.Count > 7 && oDsDocs.Tables[7].Rows.Count > 0)
                                {
                                    oDrSTask = oDsDocs.Tables[7].Select("TASK_ID <> " + oDr["TASK_ID"].ToString().Trim() + " and  SLNO=" +
                                        oDr["SLNO"].ToString().Trim() + " AND WBS_ID=" + oDr["WBS_ID"].ToString().Trim());

                                    if (oDrSTask.Length > 0)
                                    {
                                        oDr["EWI"] += "Same Serial Number is existing in the WBS.";
                                        oDr["TYPE2"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        //Task.Predecessors and Task.Successors Should Be A Number if exists
                        if (oDsLoc.Tables[0].Columns.Contains("PR_TASK") && oDr["PR_TASK"] != DBNull.Value &&
                            oDr["PR_TASK"].ToString() != string.Empty && (Shared.Tools.IsNumeric(oDr["PR_TASK"].ToString().Trim()) == false))
                        {
                            oDr["EWI"] += "Predecessors must be a number ";
                            oDr["TYPE6"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                            continue;
                        }

                        if (oDsLoc.Tables[0].Columns.Contains("SUC_TASK") && oDr["SUC_TASK"] != DBNull.Value &&
                          oDr["SUC_TASK"].ToString() != string.Empty && (Shared.Tools.IsNumeric(oDr["SUC_TASK"].ToString().Trim()) == false))
                        {
                            oDr["EWI"] += "Successors must be a number ";
                            oDr["TYPE61"] = 2;
                            oDr["TO_DROP"] = 1;
                            iInvalidRows = 1;
                            continue;
                        }

                        //Task.Parent Task Should Exist - if not root
                        if (oDr["PARENT_ID"] != DBNull.Value && !oDr["PARENT_ID"].ToString().Trim().Equals(""))
                        {
                            if (oDr["PARENT_ID"].ToString() != oDrShared["PARENT_ID"].ToString())
                            {
                                // Here EWI is assigned rather than appended, so this message
                                // replaces the row's earlier messages.
                                if (Shared.Tools.IsNumeric(oDr["PARENT_ID"].ToString().Trim()) == false)
                                {
                                    oDr["EWI"] = "Parent Task Identifier must be a number ";
                                    oDr["TYPE1"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }
                                else
                                {
                                    // The value must appear as the PARENT_ID of some stored task
                                    // in the shared table; otherwise it is reported as an error.
                                    oDrSerials = oDsShared.Tables[1].Select("PARENT_ID=" + oDr["PARENT_ID"]);
                                    if (oDrSerials.Length == 0)
                                    {
                                        oDr["TYPE7"] = 2;
                                        oDr["EWI"] += "Error in Parent Task Identifier";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                    else
                                    {
                                        if (oDrShared["PARENT_ID"] != DBNull.Value || !oDrShared["PARENT_ID"].ToString().Trim().Equals(""))
                                        {
                                            // Rows that get this far pass only when both values
                                            // convert to the same number. Example: an imported 07
                                            // against a stored 7 passes, while 8 against 7 is an
                                            // error.
                                            if (Convert.ToInt32(oDr["PARENT_ID"]) != (Convert.ToInt32(oDrShared["PARENT_ID"])))
                                            {
                                                oDr["TYPE7"] = 2;
                                                oDr["EWI"] += "Difference in Parent Task Identifier";
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                            }

                                        }
                                        else
                                        {
                                            oDr["TYPE7"] = 2;
                                            oDr["EWI"] += "Difference in Parent Task Identifier";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }
                                }
                            }
                        }
                        else
                            oDr["TYPE7"] = 0;

                        //SYSTEM_CODE,SYSTEM_DESC
                        if (oDsLoc.Tables[0].Columns.Contains("SYSTEM_CODE") && oDsLoc.Tables[0].Columns.Contains("SYSTEM_DESC"))
                        {

                            //Empty system code,System_Desc has Value
                            sErr = string.Empty;
                            iCount = -1;
                            // A description given without a code is an error.
                            if (oDr["SYSTEM_CODE"].ToString().Length <= 0 && oDr["SYSTEM_DESC"].ToString().Length > 0)
                            {
                                oDr["EWI"] += "Please provide a valid System Code, given value is empty.";
                                oDr["TYPE3"] = 2;
                                oDr["TYPE31"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }

                            //System_Desc empty, System_Code has value,  code  is not empty
                            if (oDr["SYSTEM_CODE"].ToString().Length > 0 && !(oDr["SYSTEM_DESC"].ToString().Length > 0))
                            {
                                //System_Code SHOULD EXIST
                                if (oDr["SYSTEM_CODE"].ToString() != oDrShared["GROUP_CODE"].ToString())
                                {
                                    oDrSystem = null;
                                    oDrSystem = oDsMastersClone.Tables["OrderSystem"].Select("GROUP_CODE='" + oDr["SYSTEM_CODE"].ToString().Trim() + "'");
                                    if (oDrSystem.Length < 1)
                                    {
                                        oDr["EWI"] += "Specified system code does not exist in project.";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }
                            }

                            if (oDr["SYSTEM_CODE"] != DBNull.Value && !oDr["SYSTEM_CODE"].ToString().Trim().Equals("")
                                && oDr["SYSTEM_DESC"] != DBNull.Value && !oDr["SYSTEM_DESC"].ToString().Trim().Equals(""))
                            {
                                // With both given, the pair must match one master row. This check
                                // is skipped when either the code or the description equals its
                                // stored value.
                                if ((oDr["SYSTEM_CODE"].ToString() != oDrShared["GROUP_CODE"].ToString()) &&
                                    (oDr["SYSTEM_DESC"].ToString() != oDrShared["GROUP_DESC"].ToString()))
                                {
                                    sErr = string.Empty;
                                    oDrSystem = null;
                                    oDrSystem = oDsMastersClone.Tables["OrderSystem"].Select("GROUP_CODE='" +
                                        oDr["SYSTEM_CODE"].ToString().Trim() + "' AND GROUP_DESC='" +
                                        oDr["SYSTEM_DESC"].ToString().Trim() + "'");
                                    if (oDrSystem.Length < 1)
                                    {
                                        oDr["EWI"] += "Specified system code and description does not match the definition in project.";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }
                            }
                        }

                        //Task.Scheduled Start Date / Scheduled End Date Validation
                        blIsDateStart = blIsDateEnd = false;

                        // The scheduled dates are reported as Forecasted in messages. They are
                        // checked only when both columns are mapped.
                        if (oDsLoc.Tables[0].Columns.Contains("SCH_START_DATE") && oDsLoc.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
                        {
                            if (!oDr["SCH_START_DATE"].ToString().Trim().Equals(string.Empty) && !oDr["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                // Parsing happens when start or finish differs from the stored
                                // value as a string; if both are unchanged, neither is checked here.
                                if (oDr["SCH_START_DATE"].ToString() != oDrShared["SCH_START_DATE"].ToString() || oDr["SCH_FINISH_DATE"].ToString() != oDrShared["SCH_FINISH_DATE"].ToString())
                                {
                                    //date validations for forecasted start date
                                    ParseDateObject(oDr, "SCH_START_DATE", ref blIsDateStart, ref dtStart, "Forecasted Start");
                                    //date validations for forecasted finish date
                                    ParseDateObject(oDr, "SCH_FINISH_DATE", ref blIsDateEnd, ref dtEnd, "Forecasted Finish Date");

                                    if (!blIsDateStart)
                                    {
                                        oDr["EWI"] += "Please provide a valid Forecasted Start date; ";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }


                                    if (!blIsDateEnd)
                                    {
                                        oDr["EWI"] += "Please provide a valid Forecasted Finish date; ";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                    // Example: a finish one day before the start gives the
                                    // ordering error, and both dates are still rewritten below.
                                    if (blIsDateStart & blIsDateEnd)
                                    {
                                        if (dtEnd < dtStart)
                                        {
                                            oDr["EWI"] += "Forecasted Start date must be less than Forecasted finish; ";
                                            oDr["TYPE3"] = 2;
                                            oDr["TYPE31"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }
                                    if (blIsDateStart)
                                    {
                                        // A parsed date is rewritten in a fixed en-US form with
                                        // year, month, day, hour and minute, so later steps see a
                                        // single format.
                                        oDr["SCH_START_DATE"] = dtStart.ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }

                                    if (blIsDateEnd)
                                    {
                                        oDr["SCH_FINISH_DATE"] = dtEnd.ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    }

                                    // The project start bounds the start date. The project end is
                                    // tested only when set, so an empty END_DATE leaves the finish
                                    // unbounded.
                                    if (oDrProject != null)
                                    {

                                        if (blIsDateStart && Convert.ToDateTime(oDrProject["START_DATE"].ToString()) > dtStart)
                                        {
                                            oDr["EWI"] += "Forecasted Start date must be greater than project start date; ";
                                            oDr["TYPE3"] = 2;
                                            oDr["TYPE31"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }

                                        if (oDrProject["END_DATE"].ToString() != "")
                                        {
                                            if (blIsDateEnd && Convert.ToDateTime(oDrProject["END_DATE"].ToString()) < dtEnd)
                                            {
                                                oDr["EWI"] += "Forecasted end date should be less than project end date; ";
                                                oDr["TYPE3"] = 2;
                                                oDr["TYPE31"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!oDr["SCH_START_DATE"].ToString().Trim().Equals(string.Empty)
                                || !oDr["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDr["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
                                {
                                    oDr["EWI"] += "Forecasted Start Date must be specified; ";
                                }
                                else if (oDr["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                                {
                                    oDr["EWI"] += "Forecasted Finish Date must be specified; ";
                                }
                                oDr["TYPE3"] = 2;
                                oDr["TYPE31"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }

                        }

                        //Task.Planned Start/ Planned  End Date

                        blIsDateStart = blIsDateEnd = false;
                        // iLevelValue becomes 1 when a planned date fails to parse or reformat,
                        // and that stops the interim date check below.
                        iLevelValue = 0;

                        if (oDsLoc.Tables[0].Columns.Contains("PLAN_START_DATE"))
                        {
                            if (!oDr["PLAN_START_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                // A planned date is parsed only when it differs from the stored
                                // value as a string, so an unchanged date keeps its stored text.
                                if (oDr["PLAN_START_DATE"].ToString() != oDrShared["PLAN_START_DATE"].ToString())
                                {
                                    //date validations for planstart date
                                    ParseDateObject(oDr, "PLAN_START_DATE", ref blIsDateStart, ref dtPlStart, "Planned Start");

                                    if (!blIsDateStart)
                                    {
                                        oDr["EWI"] += "Please provide a valid Planned Start date; ";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        iLevelValue = 1;
                                    }                                   
                                }
                            }
                        }

                        
                        if (oDsLoc.Tables[0].Columns.Contains("PLAN_FINISH_DATE"))
                        {
                            if (!oDr["PLAN_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
                            {
                                if (oDr["PLAN_FINISH_DATE"].ToString() != oDrShared["PLAN_FINISH_DATE"].ToString())
                                {
                                    //date validations for planfinish date
                                    ParseDateObject(oDr, "PLAN_FINISH_DATE", ref blIsDateEnd, ref dtPlFinish, "Planned Finish");

                                    if (!blIsDateEnd)
                                    {
                                        oDr["EWI"] += "Please provide a valid Planned Finish date; ";
                                        oDr["TYPE3"] = 2;
                                        oDr["TYPE31"] = 2;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                        iLevelValue = 1;
                                        
                                    }
                                }
                            }
                        }

                        if (blIsDateStart)
                        {
                            try
                            {
                                // The planned dates use an abbreviated month name, and HH with tt
                                // gives a 24-hour hour followed by AM or PM.
                                oDr["PLAN_START_DATE"] = Convert.ToDateTime(dtPlStart.ToString()).ToString("yyyy/MMM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            catch
                            {
                                oDr["EWI"] += "Invalid Planned start date format; ";
                                oDr["TYPE3"] = 2;
                                oDr["TYPE31"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                                iLevelValue = 1;
                            }
                        }

                        if (blIsDateEnd)
                        {
                            try
                            {
                                oDr["PLAN_FINISH_DATE"] = Convert.ToDateTime(dtPlFinish.ToString()).ToString("yyyy/MMM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            catch
                            {
                                oDr["EWI"] += "Invalid Planned Finish date format; ";
                                oDr["TYPE3"] = 2;
                                oDr["TYPE31"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                                iLevelValue = 1;
                            }
                        }

                        // The interim check reads one column, chosen by iValidated from
                        // sExelColumnNames. If it parses, it must lie within the project dates;
                        // any exception here is swallowed.
                        if (iLevelValue != 1)
                        {
                            try
                            {
                                if (sExelColumnNames != null)
                                {
                                    DateTime dtInterim;
                                    if (DateTime.TryParse(oDr[sExelColumnNames[iValidated]].ToString(), out dtInterim))
                                    {
                                        if (Convert.ToDateTime(oDrProject["START_DATE"].ToString()) > dtInterim)
                                        {
                                            oDr["EWI"] += "Interim Dates should be with in the project start and end date; " + Environment.NewLine;
                                            oDr["TYPE8"] = 2;
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }

                                        if (oDrProject["END_DATE"].ToString() != "")
                                        {
                                            if (Convert.ToDateTime(oDrProject["END_DATE"].ToString()) < dtInterim)
                                            {
                                                oDr["EWI"] += "Interim Dates should be with in the project start and end date; " + Environment.NewLine;
                                                oDr["TYPE8"] = 2;
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }

                        // Planned dates are ordered against each other and bounded by the project.
                        // Each bound is tested only when the matching project date is set.
                        if (oDrProject != null)
                        {
                            // Example: a planned start after the planned finish gives the ordering
                            // error whenever both dates parsed in this row.
                            if (blIsDateStart & blIsDateEnd && dtPlStart > dtPlFinish)
                            {
                                oDr["EWI"] += "Planned start Date must be less than Planned Finish Date; ";
                                oDr["TYPE3"] = 2;
                                oDr["TYPE31"] = 2;
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }

                            if (oDrProject["START_DATE"].ToString() != "")
                            {
                                if (blIsDateStart && Convert.ToDateTime(oDrProject["START_DATE"].ToString()) > dtPlStart)
                                {
                                    oDr["EWI"] += "Planned start date must be greater than project start date; ";
                                    oDr["TYPE3"] = 2;
                                    oDr["TYPE31"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }

                                if (blIsDateEnd && Convert.ToDateTime(oDrProject["START_DATE"].ToString()) > dtPlFinish)
                                {
                                    oDr["EWI"] += "Planned end date must be greater than project start date; ";
                                    oDr["TYPE3"] = 2;
                                    oDr["TYPE31"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }
                            }

                            if (oDrProject["END_DATE"].ToString() != "")
                            {
                                if (blIsDateEnd && Convert.ToDateTime(oDrProject["END_DATE"].ToString()) < dtPlFinish)
                                {
                                    oDr["EWI"] += "Planned end date must be less than project end date; ";
                                    oDr["TYPE3"] = 2;
                                    oDr["TYPE31"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }

                                if (blIsDateStart && Convert.ToDateTime(oDrProject["END_DATE"].ToString()) < dtPlStart)
                                {
                                    oDr["EWI"] += "Planned start date must be less than project end date; ";
                                    oDr["TYPE3"] = 2;
                                    oDr["TYPE31"] = 2;
                                    oDr["TO_DROP"] = 1;
                                    iInvalidRows = 1;
                                }
                            }
                        }


                        // Cleared for each row before the document number checks, so values from
                        // the previous task are not reused.
                        iLevelValue = 0;
                        sDrNo = string.Empty;
                        strPreTask = string.Empty;

                        if (bWF_DR_TRAN || bWF_WSDN_TRAN)
                        {
                            // sDrNo and strPreTask are the imported cells where mapped, else the
                            // stored shared row's, and only when that table has the column.
                            oDrTemps = new DataRow[1];
                            oDrTemps[0] = oDrShared;
                            if (oDrTemps.Length > 0)
                            {
                                if (oDsShared.Tables[1].Columns.Contains("DOC_NO"))
                                {
                                    sDrNo = (oDsLoc.Tables[0].Columns.Contains("DOC_NO") ? oDr : oDrTemps[0])["DOC_NO"].ToString();
                                }

                                if (oDsShared.Tables[1].Columns.Contains("SHEET_NO"))
                                {
                                    strPreTask = (oDsLoc.Tables[0].Columns.Contains("SHEET_NO") ? oDr : oDrTemps[0])["SHEET_NO"].ToString();
                                }
                            }
                            if (bWF_DR_TRAN || bWF_WSDN_TRAN)
                            {
                                // A blank document number on a document task with status 1,
                                // 2 or 3 is an error when the task's genealogy has DOC_NO_REQ_SCHE
                                // set to 1.
                                if (sDrNo == string.Empty || !(sDrNo.Length > 0))
                                {
                                    if (oDrsTemps.Length > 0 && oDrsTemps[0]["IS_DOCUMENTTASK"].ToString().Equals("1") &&
                                        Convert.ToInt32(oDrsTemps[0]["STATUS"].ToString()) > 0 && Convert.ToInt32(oDrsTemps[0]["STATUS"].ToString()) < 4)
                                    {
                                        if (oPT == null) oPT = new WBSPublicTools(ref oTools);
                                        if ((iCount1 > 0) && oDsMastersClone.Tables["TaskGeno"].Select("GENO_KEY=" + iCount1 + " AND " + " DOC_NO_REQ_SCHE=1").Length > 0)
                                        {
                                            oDr["EWI"] += "The setting in the task genealogy does not permit you to leave the document number blank.; ";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                        sLevelMsg = string.Empty;

                                    }
                                }

                                // If either number is present, ValidateDoc_Sheet_No_Reservation
                                // checks it for the task. Any result other than 1 appends its
                                // message and rejects the row.
                                if (sDrNo.Trim().Length > 0 || strPreTask.Trim().Length > 0)
                                {
                                    iAns = ValidateDoc_Sheet_No_Reservation(sDrNo, strPreTask, iTaskId, oDsShared.Tables[1], oDsDocs, ref sLevelMsg);

                                    if (iAns != 1)
                                    {
                                        oDr["EWI"] += sLevelMsg;
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }

                                //Task.Document Number

                                if (sDrNo != null && oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ").Length > 0)
                                {
                                    if (!(sDrNo.Equals(oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ")[0]["DOC_NO"].ToString())))
                                    {
                                        oDr["EWI"] += "Cannot change Document Number for this task; ";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }

                                if (oDsShared.Tables[1].Columns.Contains("SHEET_NO"))
                                {
                                    //Task.Sheet No
                                    if (strPreTask != null && oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ").Length > 0)
                                    {
                                        // The sheet number follows the same rule, and is checked
                                        // only when the shared table has a SHEET_NO column.
                                        if (!(strPreTask.Equals(oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ")[0]["SHEET_NO"].ToString())))
                                        {
                                            oDr["EWI"] += "Cannot change sheet number for this task; ";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }
                                }
                            }
                        }

                        if (oDsLoc.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
                        {
                            strCheckDesc = string.Empty;
                            // The compared value comes from CompileSQL, and an empty result counts
                            // as no vendor number.
                            if (oDr["VENDOR_DOC_NO"] != DBNull.Value && oTools.CompileSQL(oDr["VENDOR_DOC_NO"].ToString()) != string.Empty)
                            {
                                strCheckDesc = oTools.CompileSQL(oDr["VENDOR_DOC_NO"].ToString());
                            }

                            // A non-document task (IS_DOCUMENTTASK 0) cannot take a vendor
                            // document number.
                            if (strCheckDesc != string.Empty && oDrsTemps.Length > 0 && oDrsTemps[0]["IS_DOCUMENTTASK"].ToString().Equals("0"))
                            {
                                oDr["EWI"] += "Cannot assign Vendor Document Number for a non document task; ";
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }
                            else
                            {
                                if (oDr["VENDOR_DOC_NO"].ToString().Trim().Length > 0)
                                {
                                    //Defect 2821
                                    //should show warnings if the doc number is duplicated 
                                    if (oDr["VENDOR_DOC_NO"].ToString() != oDrShared["VENDOR_DOC_NO"].ToString())
                                    {
                                        // Duplicates are scored as bits: 1 for another imported
                                        // row and 2 for another stored task. Example: a clash in
                                        // both gives 3 and the combined warning.
                                        irowcount = 0;
                                        oDTExcel = oDsLoc.Tables[0].Copy();
                                        oDtDB = oDsMastersClone.Tables["CLIENT_VENDOR_DOC_NOS"].Copy();
                                        oDREmail = oDTExcel.Select(" VENDOR_DOC_NO ='"
                                                + oTools.CompileSQL(oDr["VENDOR_DOC_NO"].ToString().Trim()) + "'"
                                                + " AND TASK_ID <> " +
                                                oDr["TASK_ID"].ToString().Trim());
                                        // The same value on another task inside the import sets
                                        // the import bit.
                                        if (oDREmail != null
                                            && oDREmail.Length > 0)
                                        {
                                            irowcount = 1;
                                        }

                                        oDREmail = oDtDB.Select("VENDOR_DOC_NO ='"
                                                + oTools.CompileSQL(oDr["VENDOR_DOC_NO"].ToString().Trim()) +
                                                "'" + " AND TASK_ID <> " + oDr["TASK_ID"].ToString().Trim());
                                        // The same value on another stored task in
                                        // CLIENT_VENDOR_DOC_NOS adds the database bit.
                                        if (oDREmail != null && oDREmail.Length > 0)
                                        {
                                            irowcount += 2;
                                        }

                                        if (irowcount == 1)
                                        {
                                            oDr["WARNING"]
                                                += "Vendor Document Number is duplicated within the import values (in excel);";
                                            iHasWarning = 1;
                                        }
                                        else if (irowcount == 2)
                                        {
                                            oDr["WARNING"]
                                                += "Vendor Document Number is duplicated with the exisitng task in WBS;";
                                            iHasWarning = 1;
                                        }
                                        else if (irowcount == 3)
                                        {
                                            oDr["WARNING"]
                                                += "Vendor Document Number is duplicated with the exisitng task in WBS and the import values (in excel);";
                                            iHasWarning = 1;
                                        }
                                    }
                                }
                                // With linked documents, the vendor number must equal the value in
                                // result table 2, so a change rejects the row.
                                if (oDsDocs != null &&
                                    oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ").Length > 0)
                                {
                                    if (!(strCheckDesc.Equals(oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ")[0]["VENDOR_DOC_NO"].ToString())))
                                    {
                                        oDr["EWI"] += "Cannot change Vendor Document Number for this task; ";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }
                            }
                        }
                        // Client document numbers follow the same rules as vendor numbers:
                        // document tasks only, a warning on duplicates and no change once
                        // documents are linked.
                        if (oDsLoc.Tables[0].Columns.Contains("CLIENT_DOC_NO"))
                        {
                            strCheckDesc = string.Empty;
                            if (oDr["CLIENT_DOC_NO"] != DBNull.Value && oTools.CompileSQL(oDr["CLIENT_DOC_NO"].ToString()) != string.Empty)
                            {
                                strCheckDesc = oTools.CompileSQL(oDr["CLIENT_DOC_NO"].ToString());
                            }

                            if (strCheckDesc != string.Empty && oDrsTemps.Length > 0 && oDrsTemps[0]["IS_DOCUMENTTASK"].ToString().Equals("0"))
                            {
                                oDr["EWI"] += "Cannot assign Client Document Number for a non document task; ";
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }
                            else
                            {
                                if (oDr["CLIENT_DOC_NO"].ToString().Trim().Length > 0)
                                {
                                    //Defect 2821
                                    //should show warnings if the doc number is duplicated 
                                    if (oDr["CLIENT_DOC_NO"].ToString() != oDrShared["CLIENT_DOC_NO"].ToString())
                                    {
                                        // The same bit scoring is used: 1 for the import, 2 for
                                        // stored tasks, 3 for both.
                                        irowcount = 0;
                                        oDTExcel = oDsLoc.Tables[0].Copy();
                                        oDtDB = oDsMastersClone.Tables["CLIENT_VENDOR_DOC_NOS"].Copy();
                                        oDREmail = oDTExcel.Select("CLIENT_DOC_NO='"
                                                + oTools.CompileSQL(oDr["CLIENT_DOC_NO"].ToString().Trim()) +
                                                "'" + " AND TASK_ID <> " +
                                                oDr["TASK_ID"].ToString().Trim());
                                        if (oDREmail != null
                                            && oDREmail.Length > 0)
                                        {
                                            irowcount = 1;
                                        }

                                        oDREmail = oDtDB.Select("CLIENT_DOC_NO ='"
                                                + oTools.CompileSQL(oDr["CLIENT_DOC_NO"].ToString().Trim()) + "'" +
                                                "AND TASK_ID <> " + oDr["TASK_ID"].ToString().Trim());
                                        if (oDREmail != null && oDREmail.Length > 0)
                                        {
                                            irowcount += 2;
                                        }

                                        if (irowcount == 1)
                                        {
                                            oDr["WARNING"]
                                                += "Client Document Number is duplicated within the import values (in excel);";
                                            iHasWarning = 1;
                                        }
                                        else if (irowcount == 2)
                                        {
                                            oDr["WARNING"]
                                                += "Client Document Number is duplicated with other task in WBS(existing task);";
                                            iHasWarning = 1;
                                        }
                                        else if (irowcount == 3)
                                        {
                                            oDr["WARNING"]
                                                += "Client Document Number is duplicated with other task in WBS(existing task) and the import values (in excel);";
                                            iHasWarning = 1;
                                        }
                                    }
                                }
                                // As for vendor numbers, a client number that differs from result
                                // table 2 is rejected when documents are linked.
                                if (strCheckDesc != null &&
                                    oDsDocs.Tables.Count > 2 && oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ").Length > 0)
                                {
                                    if (!(strCheckDesc.Equals(oDsDocs.Tables[2].Select(" TASK_ID=" + oDr["TASK_ID"].ToString() + " AND COUNT > 0 ")[0]["CLIENT_DOC_NO"].ToString())))
                                    {
                                        oDr["EWI"] += "Cannot change Client Document Number for this task; ";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                }
                            }
                        }

                        oDr["TYPE8"] = 0;

                        //Not disabled in wbs export, so validations goes
                        if (oDsLoc.Tables[0].Columns.Contains("BUDGETED_DURATION"))
                        {
                            if (Int32.TryParse(oDrShared["IS_SUMMARY"].ToString(), out iStatusId) && iStatusId != 0)
                            {
                                oDr["BUDGETED_DURATION"] = 0;
                            }
                            else if ((oDr["BUDGETED_DURATION"].ToString().Length > 0 &&
                                    !decimal.TryParse(oDr["BUDGETED_DURATION"].ToString().Trim(), out decDuration)) || decDuration < 0 || decDuration > 9999999)
                            {
                                oDr["EWI"] += "Budgeted Duration must be a number between 0-9999999; ";
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }
                            else
                            {
                                // B_DUR records whether the duration changed: 0 when the text
                                // equals the stored value, 1 otherwise.
                                if (oDr["BUDGETED_DURATION"].ToString().Trim().Equals(oDrShared["BUDGETED_DURATION"].ToString().Trim()))
                                {
                                    oDr["B_DUR"] = 0;
                                }
                                else
                                {
                                    oDr["B_DUR"] = 1;
                                }
                            }
                        }

                        // Workflow team changes are checked only when the name is non-empty and
                        // differs from the stored shared name.
                        if (oDsLoc.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                        {
                            oDsWFTeam = new DataSet();
                            Int32 iTmp = 0;
                            int iWorkflowtemp = -1;
                            if (oDr["WF_TEAM_NAME"].ToString().Length > 0)
                            {
                                if (oDr["WF_TEAM_NAME"].ToString() != oDrShared["WF_TEAM_NAME"].ToString())
                                {
                                    //Check if workflow id has been changed by the user.
                                    //If yes, check the status of the task before changing it
                                    if (oDrsTemps.Length > 0)
                                    {
                                        // This branch runs when the name also differs from the
                                        // TASKS row. The current team id is looked up first so it
                                        // can be kept when the change is refused.
                                        if (oDr["WF_TEAM_NAME"].ToString() != oDrsTemps[0]["WF_TEAM_NAME"].ToString())
                                        {
                                            //Get the WF Team Id
                                            sWFQuery = new string[1];
                                            sWFQuery[0] = "*,SELECT WF_TEAM_ID FROM WF_TEAM_MST where WF_TEAM_NAME=N'" +
                                                oTools.CompileSQL(oDrsTemps[0]["WF_TEAM_NAME"].ToString()) + "'";
                                            iCacheGetDate = oTools.GetData(oTools.Native, sWFQuery, ref oDsWFTeam, ref sErr);
                                            if (iCacheGetDate != 1) throw (new Exception(sErr));
                                            if (oDsWFTeam != null && oDsWFTeam.Tables.Count > 0 && oDsWFTeam.Tables[0].Rows.Count > 0)
                                            {
                                                int.TryParse(oDsWFTeam.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iWorkflowtemp);
                                            }


                                            //Task Status
                                            Int32 iTaskStatuss = Convert.ToInt32(oDrsTemps[0]["STATUS"].ToString());
                                            // Only a task with status 0, which the message calls
                                            // Unscheduled, may change workflow. Any other status
                                            // gives a warning and resets the name and id to the
                                            // current team.
                                            if (iTaskStatuss != 0)
                                            {
                                                //Since Task Status is not unscheduled, 
                                                //any changes in Workflow is not allowed
                                                if (oDr["WF_TEAM_NAME"].ToString() != "")
                                                {
                                                    oDr["WARNING"] += "Cannot update workflow since the task " +
                                                        " is not in Unscheduled status";
                                                    iHasWarning = 1;
                                                }
                                                oDr["WF_TEAM_NAME"] = oDrsTemps[0]["WF_TEAM_NAME"].ToString();

                                                if (iWorkflowtemp > 0)
                                                {
                                                    oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                }
                                            }
                                            else if (iTaskStatuss == 0)
                                            {
                                                //Check if TaskID is involved in any other instances
                                                Int32 iInstanceId = 0;
                                                Boolean blIsActive = false;

                                                oDsWFModule = new DataSet();

                                                try
                                                {
                                                    // For status 0, HasWorkFlow reports whether the task
                                                    // is active in a workflow instance. An active task
                                                    // keeps its current team with a warning.
                                                    iAns = oWF.HasWorkFlow(iTaskId, "TSK",
                                                        ref blIsActive, ref iInstanceId, ref sErr);


                                                    if (blIsActive)
                                                    {
                                                        oDr["WARNING"] += "Task is currently active in a workflow. " +
                                                            "Cannot change the workflow of the task";
                                                        if (iWorkflowtemp > 0)
                                                        {
                                                            oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                        }
                                                        iHasWarning = 1;
                                                    }
                                                    else
                                                    {
                                                        bool blIsAvailable = true;

                                                        // A summary task cannot take a workflow: the team
                                                        // name and id are cleared, with a warning when a
                                                        // name was given.
                                                        if (oDrsTemps[0]["IS_SUMMARY"].ToString() == "1")
                                                        {
                                                            if (oDr["WF_TEAM_NAME"].ToString() != "")
                                                            {
                                                                oDr["WARNING"] += "Cannot update workflow of the summary task.";
                                                                iHasWarning = 1;
                                                                blIsAvailable = false;
                                                            }

                                                            oDr["WF_TEAM_ID"] = string.Empty;
                                                            oDr["WF_TEAM_NAME"] = string.Empty;
                                                        }
                                                        else if (Task_Has_Objects(iTaskId, Nucleus_Objects.Digital_Doc) == 1)
                                                        {
                                                            if (Documents_Has_WF(iTaskId) == 1)
                                                            {
                                                                oDr["WARNING"] += "Task is linked to a document having workflow. " +
                                                                    "Cannot change the workflow of the task";
                                                                iHasWarning = 1;
                                                                blIsAvailable = false;

                                                                if (iWorkflowtemp > 0)
                                                                {
                                                                    oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                blIsAvailable = true;
                                                            }
                                                        }

                                                        if (blIsAvailable)
                                                        {
                                                            //Get the WF Team Id
                                                            sWFQuery = new string[2];
                                                            // The new team's id is looked up by name. The second
                                                            // query is added below, once the id is known.
                                                            sWFQuery[0] = "*,SELECT WF_TEAM_ID FROM WF_TEAM_MST where WF_TEAM_NAME=N'" +
                                                                oTools.CompileSQL(oDr["WF_TEAM_NAME"].ToString()) + "'";
                                                            iCacheGetDate = oTools.GetData(oTools.Native, sWFQuery, ref oDsWFTeam, ref sErr);
                                                            if (iCacheGetDate == 1)
                                                            {
                                                                if (oDsWFTeam != null && oDsWFTeam.Tables.Count > 0 &&
                                                                    oDsWFTeam.Tables[0].Rows.Count > 0)
                                                                {
                                                                    Int32.TryParse(oDsWFTeam.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iTmp);

                                                                    // The first query counts teams registered for module
                                                                    // 1, and the second asks whether this team is one of
                                                                    // them.
                                                                    sWFQuery[0] = "*,SELECT COUNT(1) CNT FROM WF_MODULE_MANGER where MODULE_ID=1";
                                                                    sWFQuery[1] = "*,SELECT 1 FROM WF_MODULE_MANGER where WF_TEAM_ID=" + iTmp + " and MODULE_ID=1";

                                                                    iCacheGetDate = oTools.GetData(oTools.Native, sWFQuery, ref oDsWFModule, ref sErr);

                                                                    if (oDsWFModule != null &&
                                                                        oDsWFModule.Tables.Count > 0 &&
                                                                        oDsWFModule.Tables[0].Rows.Count > 0)
                                                                    {
                                                                        // Example: three teams registered for module 1 but
                                                                        // not this one gives a count above 0 and an empty
                                                                        // second table, so the warning is given and the
                                                                        // current team is kept.
                                                                        if (Int32.Parse(oDsWFModule.Tables[0].Rows[0]["CNT"].ToString()) > 0 &&
                                                                            oDsWFModule.Tables[1].Rows.Count == 0)
                                                                        {
                                                                            oDr["WARNING"] += "Cannot update workflow since the selected " +
                                                                                "workflow is not assigned for tasks";
                                                                            iHasWarning = 1;

                                                                            if (iWorkflowtemp > 0)
                                                                            {
                                                                                oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (oDrsTemps[0]["IS_DOCUMENTTASK"].ToString() == "0")
                                                                            {
                                                                                // A non-document task cannot take a workflow that
                                                                                // has a transmittal stage.
                                                                                if (oWF.IsWF_HavingTransmittalStage(iTaskId, "TSK", iTmp))
                                                                                {
                                                                                    oDr["WARNING"] += "Cannot update workflow since workflows with Client Comment stage is assigned to non document task.";
                                                                                    iHasWarning = 1;

                                                                                    if (iWorkflowtemp > 0)
                                                                                    {
                                                                                        oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    // The new id is written to both the import row and
                                                                                    // the TASKS row. The stage check later reads the
                                                                                    // team from the TASKS row.
                                                                                    oDr["WF_TEAM_ID"] = iTmp.ToString();
                                                                                    oDrsTemps[0]["WF_TEAM_ID"] = iTmp.ToString();
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                oDr["WF_TEAM_ID"] = iTmp.ToString();
                                                                                oDrsTemps[0]["WF_TEAM_ID"] = iTmp.ToString();
                                                                            }


                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        oDr["WARNING"] += "Cannot update workflow since the selected " +
                                                                            "workflow is not assigned for tasks";
                                                                        iHasWarning = 1;

                                                                        if (iWorkflowtemp > 0)
                                                                        {
                                                                            oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The name equals the TASKS row but not the shared
                                            // row, so for status 0 to 3 only the team id is filled
                                            // in from the name.
                                            int iStatus = Convert.ToInt32(oDrsTemps[0]["STATUS"].ToString());
                                            switch (iStatus)
                                            {
                                                case 0:
                                                case 1:
                                                case 2:
                                                case 3:
                                                    //Get the WF Team Id
                                                    sWFQuery = new string[1];
                                                    sWFQuery[0] = "*,SELECT WF_TEAM_ID FROM WF_TEAM_MST where WF_TEAM_NAME=N'" +
                                                        oTools.CompileSQL(oDr["WF_TEAM_NAME"].ToString()) + "'";
                                                    iCacheGetDate = oTools.GetData(oTools.Native, sWFQuery, ref oDsWFTeam, ref sErr);
                                                    if (iCacheGetDate != 1) throw (new Exception(sErr));

                                                    if (oDsWFTeam != null && oDsWFTeam.Tables.Count > 0 && oDsWFTeam.Tables[0].Rows.Count > 0)
                                                    {
                                                        int.TryParse(oDsWFTeam.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iWorkflowtemp);
                                                    }
                                                    if (iWorkflowtemp > 0)
                                                    {
                                                        oDr["WF_TEAM_ID"] = iWorkflowtemp.ToString();
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //Task.Area Code Should Either Be Empty Or From Master
                        if (oDsLoc.Tables[0].Columns.Contains("AREA_CODE"))
                        {
                            // AREACODE_ID is added to the table on the first row that needs it,
                            // and it receives the master id of a changed area code.
                            if (!oDsLoc.Tables[0].Columns.Contains("AREACODE_ID"))
                                    oDsLoc.Tables[0].Columns.Add("AREACODE_ID", typeof(Int32));

                            if (oDr["AREA_CODE"].ToString().Length > 0)
                            {
                                if (oDr["AREA_CODE"].ToString() != oDrShared["AREA_CODE"].ToString())
                                {
                                    // A changed area code must exist in the ORDER_AREACODES
                                    // master. These area messages raise iInvalidRows but do not
                                    // set TO_DROP.
                                    oDrSTask = oDsMastersClone.Tables["ORDER_AREACODES"].Select("AREA_CODE= '" +
                                        oTools.CompileSQL(oDr["AREA_CODE"].ToString().Trim()) + "'");
                                    if (oDrSTask.Length > 0)
                                    {
                                        oDr["AREACODE_ID"] = oDrSTask[0]["AREACODE_ID"];
                                    }
                                    else
                                    {
                                        oDr["EWI"] += "Please provide a valid Area Code.";
                                        iInvalidRows = 1;
                                    }
                                }
                            }

                            if (oDsLoc.Tables[0].Columns.Contains("AREA_CODE")
                                && oDsLoc.Tables[0].Columns.Contains("AREA_DESC"))
                            {

                                // A description given without an area code is reported the same
                                // way.
                                if (oDr["AREA_CODE"].ToString().Length <= 0
                                    && oDr["AREA_DESC"].ToString().Length > 0)
                                {
                                    oDr["EWI"] += "Please provide a valid Area Code, given value is empty.";
                                    iInvalidRows = 1;
                                }


                            }
                        }


                        if (oDsLoc.Tables[0].Columns.Contains("CUST_WEIGHTAGE"))
                        {
                            // The customer weightage must parse as a decimal from 0 to 99999; a
                            // row outside that range is rejected.
                            if ((oDr["CUST_WEIGHTAGE"].ToString().Length > 0 &&
                                    !decimal.TryParse(oDr["CUST_WEIGHTAGE"].ToString().Trim(),
                                        out decWeightage)) || decWeightage < 0 || decWeightage > 99999)
                            {
                                oDr["EWI"] += "Customer weightage factor must be a number between 0-99999; ";
                                oDr["TO_DROP"] = 1;
                                iInvalidRows = 1;
                            }
                        }


                        // Stage date checks run only when stage names were chosen, and only for
                        // tasks whose TASKS row has a workflow team.
                        if (sStageNames != null && sStageNames.Length > 0)
                        {
                            sSelectedStages = null;
                            sSelectedStages = new string[sStageNames.Length];


                            if (oDrsTemps.Length > 0 && oDrsTemps[0]["WF_TEAM_ID"].ToString().Trim() != string.Empty)
                            {
                                sStageNames.CopyTo(sSelectedStages, 0);
                                sTemp1 = "";

                                // Descriptions of the team's planned stages are collected from
                                // ORDER_WFPLAN_STAGES, and only when iSharedOrderId is positive.
                                if (oDsStage != null && oDsStage.Tables.Count > 1 && oDsStage.Tables[1].Rows.Count > 0)
                                {
                                    dtDBDocs = new DataTable();
                                    DataColumn dtDocColumn = new DataColumn("FIELD", typeof(String));
                                    dtDBDocs.Columns.Add(dtDocColumn);
                                    Int32 iLoop = 0;
                                    if (iSharedOrderId > 0)
                                    {

                                        oDrOrigin = oDsMastersClone.Tables["ORDER_WFPLAN_STAGES"].Select("WF_TEAM_ID=" +
                                            oDrsTemps[0]["WF_TEAM_ID"].ToString().Trim());
                                        foreach (DataRow dr in oDrOrigin)
                                        {
                                            try
                                            {
                                                DataRow oDrow = dtDBDocs.NewRow();
                                                oDrow["FIELD"] = dr["DESCRIPTION"].ToString();
                                                dtDBDocs.Rows.Add(oDrow);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }

                                    dtDBDocs.AcceptChanges();

                                    if (dtDBDocs.Rows.Count == 0)
                                    {
                                        // With no planned stages for the team, continue ends this
                                        // row's checks and moves to the next imported row.
                                        continue;
                                    }

                                    string[] sSelectedStagesTemp = new string[sSelectedStages.Length];
                                    string[] sExclCols = new string[sSelectedStages.Length];
                                    iLoop = 0;
                                    // The chosen stages are compacted to those the team actually
                                    // plans, with each stage kept paired with its import column
                                    // name.
                                    for (int ix = 0; ix < sSelectedStages.Length; ix++)
                                    {
                                        if (sSelectedStages[ix] != string.Empty)
                                        {
                                            strCheckDesc = sSelectedStages[ix].ToString().Trim();

                                            DataRow[] drsTemp = dtDBDocs.Select("FIELD='" + strCheckDesc + "'");

                                            if (drsTemp.Length > 0)
                                            {
                                                sSelectedStagesTemp[iLoop] = sSelectedStages[ix].ToString();
                                                sExclCols[iLoop] = sExelColumnNames[ix].ToString();
                                                iLoop++;
                                            }
                                        }

                                    }
                                    // For each stage row in oDsStage, the compacted list is walked
                                    // in step with iValidated, and only the matching description
                                    // is checked.
                                    foreach (DataRow drw in oDsStage.Tables[1].Rows)
                                    {
                                        iValidated = 0;

                                        if (sStageNames.Length > 0)
                                        {
                                            foreach (string s1 in sSelectedStagesTemp)
                                            {
                                                // The compacted arrays are padded with nulls after
                                                // the last kept stage, so the first null ends the
                                                // walk.
                                                if (s1 == null || s1.ToString() == string.Empty)
                                                {
                                                    break;
                                                }

                                                if (!sExclCols[iValidated].ToString().ToUpper().EndsWith("(Actual)"))
                                                {
                                                    if (drw["DESCRIPTION"].ToString().ToUpper() == sSelectedStagesTemp[iValidated].ToString().ToUpper())
                                                    {
                                                        if (oDr[sExclCols[iValidated]].ToString().Trim() != "")
                                                        {
                                                            dtselectedstage = default(DateTime);
                                                            blIsDateEnd = false;
                                                            // The stage date must parse and is then rewritten in
                                                            // the abbreviated-month form used for the planned
                                                            // dates.
                                                            ParseDateObject(oDr, sExclCols[iValidated].ToString(), ref blIsDateEnd, ref dtselectedstage, "Planned Finish");

                                                            if (!blIsDateEnd)
                                                            {
                                                                oDr["EWI"] += sExclCols[iValidated].ToString() + ":Must be a valid date;";
                                                                oDr["TO_DROP"] = 1;
                                                                iInvalidRows = 1;
                                                                iLevelValue = 1;
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    oDr[sExclCols[iValidated].ToString()] = Convert.ToDateTime(dtselectedstage.ToString()).ToString("yyyy/MMM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                                                                }
                                                                catch
                                                                {
                                                                    oDr["EWI"] += sExclCols[iValidated].ToString() + ":Invalid date format;";
                                                                    oDr["TO_DROP"] = 1;
                                                                    iInvalidRows = 1;
                                                                    iLevelValue = 1;
                                                                }
                                                            }


                                                            //check for start and end date range of task.
                                                            if (iLevelValue != 1)
                                                                if (oDrProject["START_DATE"].ToString() != string.Empty &&
                                                                    oDrProject["END_DATE"].ToString() != string.Empty)
                                                                {
                                                                    if (Convert.ToDateTime(oDrProject["START_DATE"].ToString()) >
                                                                        Convert.ToDateTime(oDr[sExclCols[iValidated]].ToString()) ||
                                                                        Convert.ToDateTime(oDrProject["END_DATE"].ToString()) <
                                                                        Convert.ToDateTime(oDr[sExclCols[iValidated]].ToString()))
                                                                    {
                                                                        oDr["EWI"] += sExclCols[iValidated].ToString() +
                                                                            " :Interim Dates should be with in the project start and end date; ";
                                                                        oDr["TYPE8"] = 2;
                                                                        oDr["TO_DROP"] = 1;
                                                                        iInvalidRows = 1;
                                                                    }
                                                                }

                                                            try
                                                            {
                                                                if (iLevelValue != 1 && sExclCols[iValidated] != null)
                                                                    sTemp1 = oDr[sExclCols[iValidated]].ToString();


                                                                if (sTemp1.ToString().Trim() != "")
                                                                {
                                                                    sCurrentDate = string.Empty;

                                                                    // The next planned date is searched in steps of
                                                                    // three columns. Example: for index 0 it reads
                                                                    // column 3, then 6, until one parses.
                                                                    iCount = 3;

                                                                    for (int i = iValidated; i <= sExclCols.Length; i++)
                                                                    {
                                                                        // Reading past the end of the array throws, and the
                                                                        // empty catch below ends the search.
                                                                        if (sExclCols[iValidated + iCount] != null &&
                                                                            oDr[sExclCols[iValidated + iCount]].ToString() != string.Empty)
                                                                        {
                                                                            if (!sExclCols[iValidated + iCount].ToString().Contains("(Actual)"))
                                                                            {
                                                                                ParseDateObject(oDr, sExclCols[iValidated + iCount].ToString(), ref blIsDateEnd, ref dtselectedstage, "Planned Finish");
                                                                                if (blIsDateEnd)
                                                                                {
                                                                                    sCurrentDate = Convert.ToDateTime(dtselectedstage.ToString()).ToString("yyyy/MMM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }

                                                                        iCount += 3;
                                                                    }

                                                                    if (sCurrentDate != string.Empty)
                                                                    {
                                                                        // A stage date later than the next found date gives
                                                                        // a warning, not an error, so the row is kept.
                                                                        if (Convert.ToDateTime(sTemp1.ToString()) >
                                                                            Convert.ToDateTime(sCurrentDate.ToString()))
                                                                        {
                                                                            oDr["WARNING"] += sExclCols[iValidated].ToString() +
                                                                                " : The dates specified in the planning template stages are not incremental according to the serial number's specified ; ";
                                                                            oDr["TYPE8"] = 2;
                                                                            iHasWarning = 1;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {

                                                            }
                                                        }


                                                        if (iLevelValue != 1)
                                                            sTemp1 = oDr[sExclCols[iValidated]].ToString();
                                                        else
                                                            iLevelValue = 0;

                                                        sSelectedStages[iValidated] = "";
                                                    }
                                                }
                                                else
                                                {
                                                    // This branch only parses and rewrites the stage
                                                    // date, with no range or order check.
                                                    if (drw["DESCRIPTION"].ToString().ToUpper() == sSelectedStagesTemp[iValidated].ToString().ToUpper())
                                                    {
                                                        if (oDr[sExclCols[iValidated]].ToString().Trim() != "")
                                                        {
                                                            dtselectedstage = default(DateTime);
                                                            blIsDateEnd = false;
                                                            ParseDateObject(oDr, sExclCols[iValidated].ToString(), ref blIsDateEnd, ref dtselectedstage, "Planned Finish");

                                                            if (!blIsDateEnd)
                                                            {
                                                                oDr["EWI"] += sExclCols[iValidated].ToString() + ":Must be a valid date;";
                                                                oDr["TO_DROP"] = 1;
                                                                iInvalidRows = 1;
                                                                iLevelValue = 1;
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    oDr[sExclCols[iValidated].ToString()] = Convert.ToDateTime(dtselectedstage.ToString()).ToString("yyyy/MMM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                                                                }
                                                                catch
                                                                {
                                                                    oDr["EWI"] += sExclCols[iValidated].ToString() + ":Invalid date format;";
                                                                    oDr["TO_DROP"] = 1;
                                                                    iInvalidRows = 1;
                                                                    iLevelValue = 1;
                                                                }
                                                            }
                                                            blIsDateEnd = false;
                                                        }
                                                    }
                                                }
                                                iValidated += 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        #endregion

                        #region "Privileged Task Resources Validation"
                        //Task.Privileged Task Resources check

                        if (oDsLoc.Tables[0].Columns.Contains("PRIVILEGED TASK RESOURCES"))
                        {
                            // The cell holds comma-separated login names, and each name is trimmed
                            // and looked up in the OrderRes master.
                            if (!(oDr["PRIVILEGED TASK RESOURCES"].ToString() == string.Empty))
                            {
                                sTemp = oDr["PRIVILEGED TASK RESOURCES"].ToString();
                                ch[0] = ',';
                                spltExcel_Columns = sTemp.Split(ch);
                                for (int i = 0; i < spltExcel_Columns.Length; i++)
                                {
                                    sTemp = spltExcel_Columns[i].Trim().ToString();
                                    oDrTemps = oDsMastersClone.Tables["OrderRes"].Select("LOGIN_NAME='" + sTemp + "'");
                                    if (oDrTemps.Length > 0)
                                    {
                                        // A listed project resource must have a WBS_PERMISSION of
                                        // 1.
                                        if (!(Convert.ToInt32(oDrTemps[0]["WBS_PERMISSION"].ToString()) == 1))
                                        {
                                            oDr["EWI"] += ":The  project resource you have entered in the excel sheet is not having the 'Wbs Edit permission' ";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }
                                    else if (oDrTemps.Length == 0)
                                    {
                                        oDr["EWI"] += ":The resource you have entered in the excel sheet is not a project resource.";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }

                                    // Validating resource same as privileged task resources
                                    // Getting access users based on task id
                                    if (Convert.ToInt32(oDrShared["STATUS"].ToString()) == 4)
                                    {
                                        if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables["AccessUsers"].Rows.Count > 0)
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            // Example: stored users a and b join to a,b. A cell of
                                            // b,a does not match and is rejected.
                                            foreach (DataRow dr in oDsMastersClone.Tables["AccessUsers"].Select("TASK_ID=" + oDr["TASK_ID"]))
                                            {
                                                sb.Append(dr["LOGIN_NAME"].ToString() + ",");
                                            }

                                            sUniqIdsCount = sb.ToString();

                                            if (sUniqIdsCount.Length > 0)
                                            {
                                                // The trailing comma left by the join is removed.
                                                sUniqIdsCount = sUniqIdsCount.Substring(0, (sUniqIdsCount.Length - 1));
                                            }

                                        }

                                        // This test sits inside the per-name loop, so a mismatch
                                        // appends its message once for every listed name.
                                        if (oDr["PRIVILEGED TASK RESOURCES"].ToString().Trim() != sUniqIdsCount.ToString())
                                        {
                                            oDr["EWI"] += ":The task is in completed status.You cannot update the Task Access  Resources.";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }

                                }
                            }
                        }
                        #endregion Privileged Task Resources

                        #region"Origin Details Validation"

                        if (oDsLoc.Tables[0].Columns.Contains("Origin Type"))
                        {
                            // Origin type is checked only when it is non-empty and differs from
                            // the stored DOC_ORG_DESC.
                            if (oDr["Origin type"].ToString().Trim() != string.Empty)
                            {
                                if (oDr["Origin type"].ToString() != oDrShared["DOC_ORG_DESC"].ToString())
                                {
                                    //checkin whether the origin Type in the excel sheet is present in wrench or not
                                    iAns = CheckOriginTypeExisting(oDr["Origin type"].ToString(), ref sErr);

                                    if (iAns != 1)
                                    {
                                        oDr["EWI"] += ":The origin type you have entered in the excel sheet is not available in WRENCH";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }

                                    //checking whether the task is in completed status. if yes u cannot change origin type
                                    if (Convert.ToInt32(oDrShared["STATUS"].ToString()) == 4)
                                    {
                                        // For a completed task (status 4), the code found by
                                        // GetOriginCode is compared through the sOriginCode field
                                        // with the stored DOC_ORGIN_CODE.
                                        iAns = GetOriginCode(oDr["Origin type"].ToString().Trim(), ref sErr);

                                        if (sOriginCode.ToString() != oDrShared["DOC_ORGIN_CODE"].ToString())
                                        {
                                            oDr["EWI"] += ":The task is in completed status.You cannot update the Origin Type.";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }
                                    }
                                }
                            }
                        }

                        if (oDsLoc.Tables[0].Columns.Contains("Origin Name"))
                        {
                            if (oDr["Origin Name"].ToString().Trim() != string.Empty)
                            {
                                if (oDr["Origin Name"].ToString() != oDrShared["ORGIN_NAME_CODE"].ToString())
                                {
                                    // An origin name requires the origin type column and a value
                                    // in it.
                                    if ((!oDsLoc.Tables[0].Columns.Contains("Origin Type")
                                        || oDr["Origin type"].ToString() == string.Empty))
                                    {
                                        oDr["EWI"] += ":For entering the orgin name first you need to enter the origin Type.";
                                        oDr["TO_DROP"] = 1;
                                        iInvalidRows = 1;
                                    }
                                    else
                                    {
                                        iAns = CheckOriginNameExisting(oDr["Origin Name"].ToString(),
                                            oDr["Origin type"].ToString(), ref sErr);

                                        if (iAns != 1)
                                        {
                                            oDr["EWI"] += ":The origin Name you have entered in the excel sheet is not available in WRENCH";
                                            oDr["TO_DROP"] = 1;
                                            iInvalidRows = 1;
                                        }

                                        sSplitStr = null;
                                        // Only the text before the first open bracket is compared
                                        // with the stored name. Example: X (Y) is compared as X.
                                        sSplitStr = oDr["Origin Name"].ToString().Split('(');
                                        sOriginName = string.Empty;
                                        sOriginName = sSplitStr[0].Trim().ToString();

                                        //checking whether the task is in completed status. if yes u cannot change origin Name
                                        if (Convert.ToInt32(oDrShared["STATUS"].ToString()) == 4)
                                        {
                                            if (sOriginName.ToString() != oDrShared["ORGIN_NAME_CODE"].ToString())
                                            {
                                                oDr["EWI"] += ":The task is in completed status.You cannot update the Origin Type.";
                                                oDr["TO_DROP"] = 1;
                                                iInvalidRows = 1;
                                            }
                                        }

                                        sSplitStr = null;
                                        sOriginName = null;

                                    }
                                }
                            }
                        }
                        #endregion"Origin Details Validation"

                        try
                        {
                            // Custom properties are validated last, through a local alias, because
                            // the foreach variable cannot be passed by ref.
                            if (hasCustProps && oDsLoc.Tables[0].Columns.Contains("Genealogy Identifier"))
                            {
                                DataRow ditemDr = oDr;
                                ValidateCustomProperties(ref ditemDr, oArrCustomNames, ref iInvalidRows);
                            }
                        }
                        catch (Exception exCust)
                        {
                            throw (new Exception(exCust.Message));
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception in a row stops the whole loop. The outer catch turns it
                        // into -1 with the message.
                        throw (new Exception(ex.Message));
                    }
                }



                #endregion

                // The marked table is shown in the grid before the outcome is decided.
                ShowValidation(ref oDsLoc);														// Show Validation table in grid
                if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Value + 50;
                if (iInvalidRows == 1)										// If invalids
                {
                    // With the drop option checked, invalid rows are accepted as dropped, and
                    // validation fails only when every row is marked TO_DROP.
                    if (chkDelTask.Checked)
                    {
                        bImportWithError = true;
                        if (oDsLoc.Tables[0].Select("TO_DROP=1").Length == oDsLoc.Tables[0].Rows.Count)
                        {
                            FetchWBSFromExcel(ref oDsLoc);
                            throw (new Exception(oTools.GetMessage("Error in Validation, For details see the WBS details grid.", 1800052, true)));
                        }

                    }
                    else
                    {

                        // Without the drop option, any invalid row fails validation after the rows
                        // are loaded for display.
                        FetchWBSFromExcel(ref oDsLoc);
                        throw (new Exception(oTools.GetMessage("Error in Validation, For details see the WBS details grid.", 1800052, true)));
                    }
                }

                


                if (iHasWarning == 1)
                {
                   
                }
                else
                {
                    // The warnings column is hidden when no row raised a warning.
                    treeListColumn8.VisibleIndex = -1;										// Hide Warnings column
                }

                FetchWBSFromExcel(ref oDsLoc);

                // The marked copy is handed on as oDsUpdate, with TO_DROP and any rewritten dates,
                // ids and keys.
                oDsUpdate = oDsLoc.Copy();									// Copy Master to new LComplete
                if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Maximum;
                return 1;
            }
            catch (Exception ex) { sErr = ex.Message; return -1; }
            finally
            {
                // Every path goes through here, and the status message is cleared whether
                // validation passed or failed.
                oExport = null;
                oDrLink = null;
                oDrProject = null;
                oDrShared = null;
                oDrSerials = null;
                oDrsTemps = null;

                oDsDocs = null;
                oDTExcel = null;
                oDtDB = null;

                sMasters = null;
                sTemp1 = "";
                sSelectedStages = null;

                sDrNo = string.Empty;
                strCheckDesc = string.Empty;
                strPreTask = string.Empty;
                sLevelMsg = string.Empty;
                sUniqIdsCount = string.Empty;

                oPT = null;

                oSecurity = null;
                oWF = null;

                oTools.Msg();
            }

        }
        #endregion "validation"

    }
      

}
