/*
 * Holds the import wizard's validation steps: a background thread procedure, a check that parent
 * tasks leave non-allowed columns empty, and loaders for security users and master lookup tables.
 * ValidateThread runs the steps in a fixed order: ClearErrors, ValidateLevel, then
 * ValidateTasksUsingMasters or ValidateTasks depending on the file type, then PopulateErrors. It
 * checks bStopThread between steps so a stop request ends the run early. If it reaches the end, it
 * starts a new thread for ProcessImportResult. The methods share form fields: moParentPropList is
 * filled once and read during parent checks, oDsSecurity is loaded once and cached, and
 * oDsMastersClone receives all master tables from one SelectGeneric call and has them renamed by
 * position.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using WMsg;
using DevExpress.XtraWizard;
using Shared;
using WSecurity;
using System.Linq;
using DevExpress.XtraEditors;
using System.Data;
using Utilities;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region methods
        /// <summary>
        /// Checks allow properties for the parent tasks.
        /// </summary>
        /// <param name="voTaskRow">Task Row</param>
        /// <param name="voTaskTable">Task Table.</param>
        private void ValidateAllowdedTaskProperties(DataRow voTaskRow, DataTable voTaskTable)
        {
            // loRow stays null here, so CanSkipTaskField only decides whether to skip the column
            // and never clears a cell in this check.
            DataRow loRow = null;
            // A task whose child lookup returns null or nothing counts as a leaf, and leaf tasks
            // are not checked against the parent column list.
            DataRow[] laTaskChild = GetTaskChild(voTaskRow, voTaskTable);
            if (laTaskChild == null || laTaskChild.Length == 0)
                return;
            // A column is flagged only if every test below passes: it is not IS_ERROR, it is not
            // skipped, it is not a custom property, it is not in moParentPropList, and it holds a
            // value. moParentPropList must already be filled, because ContainsKey on a null
            // dictionary throws.
            foreach (DataColumn loCol in voTaskTable.Columns)
            {
                if (loCol.ColumnName != "IS_ERROR")
                {
                    if (!CanSkipTaskField(loCol, ref loRow))
                    {
                        if (!IsCustomProperty(loCol))
                        {
                            if (!moParentPropList.ContainsKey(loCol.ColumnName))
                            {
                                if (!FieldValueNull(voTaskRow, loCol.ColumnName))
                                {
                                    // Messages are appended, each ending in a semicolon, so one
                                    // IS_ERROR cell can collect several. For example, two
                                    // offending columns give "Value must be empty for column 'A'
                                    // for non-leaf task;Value must be empty for column 'B' for
                                    // non-leaf task;". A DBNull cell converts to an empty string
                                    // in the concatenation, so the first message starts clean.
                                    voTaskRow["IS_ERROR"] = voTaskRow["IS_ERROR"] + "Value must be empty for column '" + loCol.Caption + "' for non-leaf task;";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if input column is a custom property.
        /// </summary>
        /// <param name="voCol">column</param>
        bool IsCustomProperty(DataColumn voCol)
        {
            // Custom property columns are recognised by the last two characters of the name being
            // a backslash followed by C, so "X\C" is custom and "X\W" is not. The name must be at
            // least two characters long, or Substring throws.
            if (voCol.ColumnName.Substring(voCol.ColumnName.Length - 2, 2) == @"\C")
                return true;
            return false;
        }

        /// <summary>
        /// Determines if a column is going to be skipped from validation or not.
        /// </summary>
        public bool CanSkipTaskField(DataColumn roCol, ref DataRow roRow)
        {
            // There are three outcomes. Identity and hierarchy columns are skipped with no change.
            // The second group is skipped and, when a row is passed, that row's cell is cleared.
            // Any other column is not skipped and goes on to validation. The ref parameter itself
            // is never reassigned; only a cell of the row it points to changes.
            switch (roCol.ColumnName)
            {
                case "SL_NO":
                case "PARENT_TASK_SLNO":
                case @"IS_LATEST\W":
                // IS_SUMMARY\W is written by the validation itself (frmImportWizard.MasterValidation.cs), so a task checked
                // again after its review carries it.
                case @"IS_SUMMARY\W":
                    return true;
                case "TASK_TYPE_ID":
                case "TASK_CAT_ID":
                case "TASK_CHAR_GROUP_ID":
                case "WF_TEAM_ID":
                case "STRUCTURE_ID":
                case "TASK_STATUS_INTERNAL":
                case "DOC_GENO_KEY":
                case "AREACODE_ID":
                case @"PREDECESSORS\W":
                case "GENO_KEY":
                case @"BUDGETED_DURATION\W":
                case "RULE_SET_ID":
                    // When a row is supplied, its value in this column is replaced with DBNull.
                    // When the row is null, as in the parent-task check, only the skip answer is
                    // returned.
                    if (roRow != null)
                        roRow[roCol] = DBNull.Value;
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Loads the users authorized on the WBS.
        /// </summary>
        public bool FillAuthorizedUsers()
        {
            int liRetVal;
            string lsErrMsg = string.Empty;
            WSecurity.Tools loSecurViewer = new WSecurity.Tools(ref oTools);
            try
            {
                // oDsSecurity works as a cache: once it is loaded, later calls return true without
                // querying again.
                if (oDsSecurity != null)
                    return true;
                // GetWBSAccessUsers fills oDsSecurity through the ref argument for the current
                // WbsId. A return of -1 is turned into an exception carrying lsErrMsg, so the
                // catch block handles it like any other failure.
                liRetVal = loSecurViewer.GetWBSAccessUsers(WbsId, ref oDsSecurity, ref lsErrMsg);
                if (liRetVal == -1)
                    throw new Exception(lsErrMsg);
                // The first two result tables are renamed by position. At least two tables must
                // come back; otherwise the indexer throws into the catch.
                oDsSecurity.Tables[0].TableName = "WBS_MANAGE";
                oDsSecurity.Tables[1].TableName = "WBS_APPROVE";
            }
            catch (Exception loEx)
            {
                // Resetting to null on failure means the next call queries again instead of
                // treating a partly loaded dataset as cached.
                oDsSecurity = null;
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1797"), 2100055, true) + "\n\n" + loEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    // A failure while logging is swallowed so it cannot hide the original error or
                    // stop the false return.
                    oTools.ErrorLog(loEx.ToString(), loEx.Message, " ", "", "ImportWizard");
                }
                catch { }
                return false;
            }
            finally
            {
                loSecurViewer = null;
            }
            return true;
        }

        /// <summary>
        /// Fills the column list that can be imported for parent task.
        /// </summary>
        public void FillParentTaskAllowableColumnsList()
        {
            // The dictionary is built only once; later calls keep the existing instance. Only the
            // keys matter, and every value is empty. Keys are compared exactly with column names,
            // so a column must carry the same \W suffix to be allowed on a non-leaf task.
            if (moParentPropList == null)
            {
                moParentPropList = new Dictionary<string, string>();
                moParentPropList.Add(@"TASK_SL_NO\W", string.Empty);
                moParentPropList.Add(@"TASK_GENEALOGY\W", string.Empty);
                moParentPropList.Add(@"TASK_NAME\W", string.Empty);
                moParentPropList.Add(@"TASK_CHAR_GROUP\W", string.Empty);
                moParentPropList.Add(@"TASK_REVNO\W", string.Empty);
                moParentPropList.Add(@"IS_LATEST\W", string.Empty);
                moParentPropList.Add(@"PRIORITY\W", string.Empty);
                moParentPropList.Add(@"CREATED_BY\W", string.Empty);
                moParentPropList.Add(@"CREATED_ON\W", string.Empty);
                moParentPropList.Add(@"IS_MILESTONE\W", string.Empty);
                moParentPropList.Add(@"IS_EXPORTABLE\W", string.Empty);
                moParentPropList.Add(@"IS_CUST_SCH\W", string.Empty);
                moParentPropList.Add(@"REMARKS\W", string.Empty);
                moParentPropList.Add(@"PART_GROUP_CODE\W", string.Empty);
                moParentPropList.Add(@"PART_NO\W", string.Empty);
                moParentPropList.Add(@"CUST_WEIGHTAGE\W", string.Empty);
                moParentPropList.Add(@"DOCUMENT_GENEALOGY\W", string.Empty);
                moParentPropList.Add(@"APR_REQ_CODE\W", string.Empty);
                moParentPropList.Add(@"DOC_ORGIN_CODE\W", string.Empty);
                moParentPropList.Add(@"DOC_ORGIN_NAME\W", string.Empty);
                moParentPropList.Add(@"TASK_CODE\W", string.Empty);
                moParentPropList.Add(@"PART_GENEALOGY\W", string.Empty);
                moParentPropList.Add(@"WBS_CODE\W", string.Empty);
            }
        }


        /// <summary>
        /// This is the thread function that performs the task of reading-in the excel sheet,
        /// arranging the datasets as per the requirement and performing the error checking. In
        /// the end it should populate the various grids.
        /// </summary>
        /// <param name="oCurrentDate">
        ///         Date on the client machine at the time of starting the import.
        ///         This forms the basis for validations such as start-date cannot be less
        ///         than current date etc.
        /// </param>
        private void ValidateThread(object oCurrentDate)
        {
            try
            {
                // Each early return skips the rest of the run, including clearing oValidateThread
                // and starting the result thread, so ProcessImportResult never runs for a stopped
                // validation.
                if (bStopThread) return;
                int iWarnCount = 0;
                // The thread argument must be a boxed DateTime. Anything else throws
                // InvalidCastException, which the catch below reports.
                DateTime ldCurrentDate = (DateTime)oCurrentDate;

                // The parent level is set to two steps. Each later level is sized from the
                // WRENCH_EXCEL_TASK row count, and Level6 adds two extra steps on top of that
                // count.
                oProgressManager.SetLevel(CProgressBarManager.ELevels.Parent, 2);
                if (bStopThread) return;

                //clear all errors
                ClearErrors();
                if (bStopThread) return;

                oProgressManager.Increment(true);
                if (bStopThread) return;

                oProgressManager.SetLevel(CProgressBarManager.ELevels.Level1, oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count);

                ValidateLevel();
                if (bStopThread) return;

                oProgressManager.Increment(true);

                oProgressManager.SetLevel(CProgressBarManager.ELevels.Level2, oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count);

                string sErrMsg = string.Empty;
                // MS Project imports are validated against the masters using the captured client
                // date. Other file types go through ValidateTasks, whose negative return is
                // rethrown with sErrMsg so the catch shows the text to the user.
                if (oImportFileType == ImportFileTypes.MsProject)
                {
                    ValidateTasksUsingMasters(ldCurrentDate);
                }
                else
                {
                    if (ValidateTasks(ref sErrMsg) < 0)
                        throw new Exception(sErrMsg);
                }
                if (bStopThread) return;
                oProgressManager.Increment(true);

                oProgressManager.SetLevel(CProgressBarManager.ELevels.Level4, oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count);

                //move on to populating the error tables
                if (bStopThread) return;
                oProgressManager.Increment(true);

                oProgressManager.SetLevel(CProgressBarManager.ELevels.Level6, 2 + oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count);

                // PopulateErrors returns the error count and sets the warning count through the
                // ref argument. The run counts as error-free only when there are zero errors;
                // warnings do not affect bErrorFreeValidation.
                long lErrCnt = PopulateErrors(ref iWarnCount);
                bErrorFreeValidation = lErrCnt == 0;
                oProgressManager.Increment(true);

                // The form's reference to this validation thread is cleared before result
                // processing is handed off.
                oValidateThread = null;

                // Result processing runs on its own new thread. The lambda reads the field
                // bErrorFreeValidation when it runs. lErrCnt and iWarnCount are locals that are
                // not changed after this point, so it sees the counts computed above.
                ThreadStart work = () => { ProcessImportResult(bErrorFreeValidation, lErrCnt, iWarnCount); };
                oTHProcessImportResult = new Thread(work);
                oTHProcessImportResult.Start();
            }
            catch (Exception loEx)
            {
                // Any exception in the steps shows its message and is logged. No result thread is
                // started in that case.
                MessageBox.Show(loEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(loEx.ToString(), loEx.Message, "btnImport", this.Name, "WorkBreakDown");
                }
                catch (Exception) { }
            }
        }

        
        /// <summary>
        /// Fills the clones of masters from database.
        /// </summary>
        public bool FillMasterClonesForBulkImport()
        {
            bool llRet;
            int liSetIndx;
            string sErrMsg = string.Empty;
            string[][] laColumnNames = null;
            string[] laTables = null;
            try
            {
                // Each inner array is the select list for the laTables entry at the same index.
                // Both arrays have 28 entries, and the renaming loop below relies on that pairing
                // and on the order of the returned tables. Some entries put several columns,
                // aliases or a DISTINCT keyword into one string.
                laColumnNames = new string[][] { new string[] { "GL.GENO_KEY", 
                                                                "GL.GENEALOGY_STRING AS TASK_GENEALOGY",
                                                                "DLT.WORK_FLOW_TEAM_ID", "WTM.WF_TEAM_NAME",
                                                                "DLT.DEF_DOC_GENO_KEY",
                                                                "DLT.DOC_NO_REQ_SCHE,DLT.IS_DOCUMENT_TASK"},
                                                    new string[] {"TASK_CHAR_GROUP_ID","TASK_CHAR_GROUP"},
                                                    new string[] {"GL.GENO_KEY", 
                                                                  "GL.GENEALOGY_STRING AS DOCUMENT_GENEALOGY",
                                                                  "DLD.WORK_FLOW_TEAM_ID",
                                                                  " WTM.WF_TEAM_NAME"},
                                                    new string[]{"GENO_KEY","GENEALOGY_STRING"},
                                                    new string[]{"APR_REQ_CODE"},
                                                    new string[]{"VENDOR_CODE"},
                                                    new string[]{"CUSTOMER_CODE"},
                                                    new string[]{"OTHER_UNIT_CODE"},
                                                    new string[]{"DISPLN_CODE"},
                                                    new string[] { "WF_TEAM_MST.WF_TEAM_ID", "WF_TEAM_NAME", "REL"},
                                                    new string[] { "ORD_SYS_ID AS STRUCTURE_ID",
                                                                   "SYSTEM_CODE AS GROUP_CODE"
                                    },
                                    new string[] { "SHT_SIZE",
                                                    "SHT_DESC"},
                                    new string[]{"LOGIN_NAME"},
                                    new string[]{"APP_STAT_CODE"},
                                    new string[]{"TASK_CODE"},
                                    new string[]{"AREA_CODE,ORD_AREA_ID AS AREACODE_ID"},
                                    new string[]{"RS.RULE_SET_NAME +'-'+ OWF.RULE_DESCRIPTION DESCRIPTION "},
                                    new string[]{@" DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, RULE_DESCRIPTION, 'A' ROW_STATUS,OT.RULE_ID,
                                        OT.RULE_SET_ID, ORSM.RULE_SET_NAME  +'-'+ OT.RULE_DESCRIPTION RULE_SET_DESCRIPTION,ORSM.PROGRESS_VALUE_TYPE 
                                        PROGRESS_VALUE_TYPE "},
                                    new string[]{"WD.TASK_ID, WD.TASK_NAME, WD.DOC_NO,WD.SHEET_NO, WBS_NAME"},
                                    new string[]{"TASK_ID,D.DOC_NO,D.SHEET_NO"},
                                    new string[] {" DISTINCT COT.FIELD_NAME,CM.CHAR_NAME, CM.CHAR_ID, CM.DATA_TYPE, " +
                                                   " CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, "+
                                                   " CM.DEFAULT_VALUE, CL.OBJ_TYPE, CL.OBJ_TYPE_ID,CM.TABLE_ID,CL.CLASS_ID,CLC.IS_OBSOLETE  "},
                                    new string[] {" CHAR_ID,LOV_VALUE,CLASS_ID,LOV_ID "},
                                    new string[] {"  ORDER_MASTER.DOC_REV_SERIES_ID, REV_SERIES_DTL_MSTR.INTERNAL_REV_NO, " +
                                                  " REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO,REV_SERIES_HDR_MST.DESCR"},
                                    new string[] {"  CLIENT_DOC_NO,VENDOR_DOC_NO "},
                                    new string[] {" GL.GENO_KEY,GL.GENEALOGY_STRING AS PART_GENEALOGY "},
                                    new string[] {" RULE_SET_ID,RULE_SET_NAME RULE_SET_NAME  "},
                                    new string[] {" WBS_CODE,TASK_ID  "},
                                    new string[] { "WF_TEAM_MST.WF_TEAM_ID DOC_WF_TEAM_ID", "WF_TEAM_NAME DOC_WF_TEAM_NAME", "REL"}
                                    
                };
                // Filters are written into the table strings, and iOrderId, WbsId and the document
                // object type are joined in as text. Entries 9 and 27 read the same active teams
                // (STATUS 1). Each team is tagged 'REL' if it has a stage of type 2 or 3 and
                // 'NREL' otherwise, and rows are ordered by that tag. The two entries differ only
                // in the aliases of the id and name columns. Entry 3 keeps only genealogy rows at
                // the highest level number defined for object 0.
                laTables = new string[] { "GENEALOGY GL LEFT OUTER JOIN DP_LEVEL_TASK DLT ON DLT.GENO_KEY=GL.GENO_KEY " +
                                          " LEFT OUTER JOIN WF_TEAM_MST WTM ON DLT.WORK_FLOW_TEAM_ID = WTM.WF_TEAM_ID " +
                                          " WHERE GL.OBJECT=1 AND GL.LEVEL_NUMBER >= 0",
                                         "WBS_TASK_CHAR_GROUP",
                                         "GENEALOGY GL LEFT OUTER JOIN DP_LEVEL_DOC DLD ON DLD.GENO_KEY=GL.GENO_KEY " +
                                         " LEFT OUTER JOIN WF_TEAM_MST WTM ON DLD.WORK_FLOW_TEAM_ID = WTM.WF_TEAM_ID " +
                                         " WHERE GL.OBJECT=0 AND GL.LEVEL_NUMBER >= 0 ",
                                         "GENEALOGY WHERE LEVEL_NUMBER= " +
                                         "( SELECT MAX(LEVEL_NUMBER) FROM LEVEL_MASTER WHERE OBJECT = 0) " +
                                         "and GENEALOGY.OBJECT = 0",
                                  "DOC_APR_REQ_CODES_MSTR",
                                  "VENDOR_HDR_MST",
                                  "CUSTOMER_MSTR",
                                  "OTHUNIT_HDR_MSTR",
                                    "DISCIPLINE_MSTR",
                                    "WF_TEAM_MST,((SELECT DISTINCT (WF_TEAM_ID) WF_TEAM_ID,'REL' AS REL FROM WF_TEAM_STAGE_DET WHERE" +
                                            " (STAGE_TYPE = 2 OR STAGE_TYPE =3)) UNION " +
                                            "(SELECT DISTINCT (WF_TEAM_ID) WF_TEAM_ID,'NREL' AS REL FROM WF_TEAM_STAGE_DET WHERE " +
                                            "WF_TEAM_ID NOT IN (SELECT DISTINCT (WF_TEAM_ID) FROM WF_TEAM_STAGE_DET WHERE (STAGE_TYPE = 2 OR STAGE_TYPE =3))))A " +
                                            "WHERE A.WF_TEAM_ID = WF_TEAM_MST.WF_TEAM_ID AND STATUS = 1 ORDER BY REL",
                                    "ORDER_SYSTEM WHERE ORDER_ID = " + iOrderId,
                                    "DOC_SIZE_MSTR",
                                    "USER_MSTR WHERE USERDISABLED<>1 ",
                                    "ORDER_APP_STATUS_CODES WHERE ORDER_ID = " + iOrderId,
                                    "WBS_DETAILS WHERE TASK_CODE IS NOT NULL AND WBS_ID = " + WbsId,
                                  "ORDER_AREA WHERE ORDER_ID=" + iOrderId,
                                  "ORDER_RULE OWF INNER JOIN ORDER_RULE_SET_MSTR RS " +
                                "ON RS.RULE_SET_ID = OWF.RULE_SET_ID " +
                                "WHERE RS.ORDER_ID =" + iOrderId,
                                "ORDER_RULE OT "+ 
                                " INNER JOIN ORDER_RULE_SET_MSTR ORSM "+
                                " ON OT.RULE_SET_ID = ORSM.RULE_SET_ID "+
                                " INNER JOIN  WBS_HEADER WH ON WH.ORDER_ID = ORSM.ORDER_ID "+
                                " WHERE WH.WBS_ID ="+ WbsId +" ORDER BY SL_NO",
                                " WBS_DETAILS WD INNER JOIN WBS_HEADER WH "+ 
                                " ON WH.WBS_ID = WD.WBS_ID WHERE WD.DOC_NO <>'' ",
                                " DOC_INFO D "+  
                                " INNER JOIN WBS_OBJECTS W ON W.OBJECT_ID = D.IDOC_ID " + 
                                " AND W.OBJECT_TYPE = "+(int)WBS_OBJECTS_ENUM.Document +
                                " AND W.LINK_TYPE = 0 ORDER BY DOC_NO",
                                " CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT OUTER JOIN "+
                                " CUSTOM_CLASS_CHAR_MSTR CLC "+
                                " ON  CL.CLASS_ID = CLC.CLASS_ID LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM "+
                                " ON  CLC.CHAR_ID = CM.CHAR_ID LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT "+
                                " ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE "+
                                " WHERE (CL.OBJ_TYPE = 1 OR CL.OBJ_TYPE = 0 ) AND (CM.FIELD_NAME IS NOT NULL)",
                                " CUSTOM_LOV_MSTR WHERE CHAR_ID IN "+
                                "(SELECT DISTINCT CM.CHAR_ID  FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC "+
                                " ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM "+
                                " ON CLC.CHAR_ID=CM.CHAR_ID WHERE (CL.OBJ_TYPE=0 OR CL.OBJ_TYPE=1 ) "+
                                " AND CM.FIELD_NAME IS NOT NULL )",
                                " ORDER_MASTER INNER JOIN REV_SERIES_DTL_MSTR ON "+
                                " ORDER_MASTER.DOC_REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID INNER JOIN "+
                                " REV_SERIES_HDR_MST ON REV_SERIES_DTL_MSTR.REV_SERIES_ID = REV_SERIES_HDR_MST.REV_SERIES_ID "+
                                " WHERE ORDER_MASTER.ORDER_ID =" + iOrderId ,
                                " WBS_DETAILS WHERE WBS_ID = " + WbsId + 
                                 " AND ((CLIENT_DOC_NO IS NOT NULL AND CLIENT_DOC_NO !='') OR"+
                                 "( VENDOR_DOC_NO IS NOT NULL AND VENDOR_DOC_NO!='' )) ",
                                  "GENEALOGY GL LEFT OUTER JOIN DP_LEVEL_PART DLP ON DLP.GENO_KEY=GL.GENO_KEY "+
                                " WHERE GL.OBJECT=2 " +
                                "AND GL.LEVEL_NUMBER >= 0 ",
                                    "ORDER_RULE_SET_MSTR WHERE ORDER_ID =" + iOrderId,
                                " WBS_DETAILS WHERE IS_SUMMARY = 1 AND  WBS_ID = " + WbsId,
                                 "WF_TEAM_MST,((SELECT DISTINCT (WF_TEAM_ID) WF_TEAM_ID,'REL' AS REL FROM WF_TEAM_STAGE_DET WHERE" +
                                            " (STAGE_TYPE = 2 OR STAGE_TYPE =3)) UNION " +
                                            "(SELECT DISTINCT (WF_TEAM_ID) WF_TEAM_ID,'NREL' AS REL FROM WF_TEAM_STAGE_DET WHERE " +
                                            "WF_TEAM_ID NOT IN (SELECT DISTINCT (WF_TEAM_ID) FROM WF_TEAM_STAGE_DET WHERE (STAGE_TYPE = 2 OR STAGE_TYPE =3))))A " +
                                            "WHERE A.WF_TEAM_ID = WF_TEAM_MST.WF_TEAM_ID AND STATUS = 1 ORDER BY REL"
                                     };

                // SelectGeneric fills oDsMastersClone through the ref argument. On a false return
                // the dataset is dropped and the method returns false without renaming anything.
                llRet = this.SelectGeneric(laColumnNames, laTables, null, ref oDsMastersClone, ref sErrMsg);
                if (!llRet)
                {
                    oDsMastersClone = null;
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1946"), 2100052, true) + "\n\n", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                // Tables are renamed by index so other code can find them by name. Indexes without
                // a case keep their raw FROM text as the name. Index 1 becomes
                // "WBS_TASK_CHAR_GROUP", while index 3 keeps its whole GENEALOGY WHERE clause as
                // its name. Index 0 is named WBS_TASK_TYPE_MSTR even though it reads from
                // GENEALOGY. Indexes 16 and 17, which read the order rule tables, are named
                // ORDER_WFPLAN_TEMPLATE and ORDER_WFPLAN_STAGES.
                for (liSetIndx = 0; liSetIndx < laTables.Length; liSetIndx++)
                {
                    switch (liSetIndx)
                    {
                        case 0:
                            oDsMastersClone.Tables[liSetIndx].TableName = "WBS_TASK_TYPE_MSTR";
                            break;
                        case 2:
                            oDsMastersClone.Tables[liSetIndx].TableName = "DOC_GENEALOGY";
                            break;
                        case 9:
                            oDsMastersClone.Tables[liSetIndx].TableName = "WF_TEAM_MST";
                            break;
                        case 10:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_SYSTEM";
                            break;
                        case 12:
                            oDsMastersClone.Tables[liSetIndx].TableName = "USER_MSTR";
                            break;
                        case 13:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_APP_STATUS_CODES";
                            break;
                        case 14:
                            oDsMastersClone.Tables[liSetIndx].TableName = "WBS_DETAILS";
                            break;
                        case 15:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_AREA";
                            break;
                        case 16:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_WFPLAN_TEMPLATE";
                            break;
                        case 17:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_WFPLAN_STAGES";
                            break;
                        case 18:
                            oDsMastersClone.Tables[liSetIndx].TableName = "TASK_DOC_DETAILS";
                            break;
                        case 19:
                            oDsMastersClone.Tables[liSetIndx].TableName = "DOC_NO_DETAILS";
                            break;
                        case 20:
                            oDsMastersClone.Tables[liSetIndx].TableName = "CHAR_DETAILS";
                            break;
                        case 21:
                            oDsMastersClone.Tables[liSetIndx].TableName = "LOV_DETAILS";
                            break;
                        case 22:
                            oDsMastersClone.Tables[liSetIndx].TableName = "REV_SERIES";
                            break;
                        case 23:
                            oDsMastersClone.Tables[liSetIndx].TableName = "CLIENT_VENDOR_DOC_NOS";
                            break;
                        case 24:
                            oDsMastersClone.Tables[liSetIndx].TableName = "PART_GENEALOGY";
                            break;
                        case 25:
                            oDsMastersClone.Tables[liSetIndx].TableName = "ORDER_RULE_SET";
                            break;
                        case 26:
                            oDsMastersClone.Tables[liSetIndx].TableName = "PARENT_WBS_CODE";
                            break;
                        case 27:
                            oDsMastersClone.Tables[liSetIndx].TableName = "DOC_WF_TEAM_MST";
                            break;
                        default:
                            oDsMastersClone.Tables[liSetIndx].TableName = laTables[liSetIndx];
                            break;
                    }
                }



                return true;
            }
            catch (Exception loEx)
            {
                // Exceptions from building or renaming the tables end up here, for example when
                // fewer tables come back than laTables has entries. The message is shown, logging
                // errors are swallowed, and llRet is set to false.
                MessageBox.Show(loEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(loEx.ToString(), loEx.Message, "btnImport", "", "WorkBreakDown");
                }
                catch (Exception) { }
                llRet = false;
            }
            finally
            {
                laColumnNames = null;
                laTables = null;
            }
            // This line is reached only after the catch block, so it returns false. The success
            // path has already returned true inside the try block.
            return llRet;
        }
        #endregion
    }
}
