/*
 * Loads the lookup data the import wizard checks spreadsheet rows against, and checks task rows
 * from the sheet. FillMasterClones pairs 27 column lists with 27 FROM clauses, which are scoped by
 * iOrderId or WbsId. It runs them in one batch through SelectGeneric and caches the result in
 * oDsMastersClone under fixed table names. The validation methods filter those cached tables and
 * the oDsWrenchVsExcel tables through their DefaultView, so each call replaces the RowFilter left
 * by the one before. Problems found are appended to the row's IS_ERROR text as semicolon-ended
 * messages rather than thrown, so one row can gather several messages.
 */
#region NameSpaces

using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using WSecurity;
using Shared;
using CustomProperties;
using Utilities;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using System.Data.SqlClient;
using WMsg;
#endregion NameSpaces

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        #region Common

        /// <summary>
        /// Fills oDsMastersClone once and reuses it on later calls. It returns true when the data
        /// is loaded, and false after showing a message box when the query batch fails or throws.
        /// </summary>
        private bool FillMasterClones()
        {
            Boolean blResult;
            int iTable;
            string sErr = string.Empty;
            string[][] psFields = null;
            string[] psTables = null;

            try
            {
                // Cache guard: a failed load sets the field back to null, so the next call tries
                // again.
                if (oDsMastersClone != null)
                    return true;

                // Each entry is the column list for the FROM clause at the same index in psTables.
                // The two arrays must stay the same length and in the same order, because
                // SelectGeneric rejects a length mismatch and the tables are renamed by index
                // below.
                psFields = new string[][]{
                #region Collect & Ensure uniqueness

                	new string[]{"AREA_DESCRIPTION +'('+ AREA_CODE +')' AS 'AREA_DESCRIPTION(AREA_CODE)',AREA_CODE,AREA_DESCRIPTION,ORD_AREA_ID " },
                    new string[] {@"  DISTINCT ORS.RULE_SET_NAME+'_'+ CONVERT(varchar(20),WFSD.SL_NO)+ '_'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION,
                                -1 PLAN_ID, -1 TASK_ID,WFSD.SL_NO,ORDER_RULE.RULE_SET_ID, ORS.RULE_SET_NAME,WFSD.RULE_ID,WFSD.RULE_DESCRIPTION AS RULE_NAME,'A' ROW_STATUS,WD.WF_TEAM_ID,ORS.PROGRESS_VALUE_TYPE " },
                    new string[] {"  TASK_ID,CLIENT_DOC_NO,VENDOR_DOC_NO " },
                    new string[] {" GENEALOGY.GENO_KEY,DP_LEVEL_TASK.DOC_NO_REQ_SCHE,GENEALOGY.GENEALOGY_STRING " },
                    new string[] {" ORDER_SYSTEM.ORD_SYS_ID,PART_GROUP_MSTR.GROUP_DESC,ORDER_SYSTEM.SYSTEM_CODE " },
                    new string[] {" WBS_TASK_USERS.TASK_ID,WBS_TASK_USERS.LOGIN_NAME " },
                    new string[] {" DISTINCT LOGIN_NAME,EDIT_WBS AS WBS_PERMISSION " },
                    new string[] {" DISTINCT ORD_SYS_ID,SYSTEM_CODE " },
                    new string[] {" DISTINCT CODE,DESCR " },
                    new string[] {"WF_TEAM_ID,WF_TEAM_NAME"},
                    new string[] {"RUN_ID,STATUS,OBJECT_ID,OBJECT_TYPE"},
                    new string[] {"OBJECT_ID,OBJECT_TYPE,TASK_ID,LINK_TYPE"},
                    new string[] {"WR.OBJECT_ID,WR.OBJECT_TYPE,WO.TASK_ID"},
                    new string[] {"MODULE_ID,WF_TEAM_ID"},
                    new string[] {"WF_TEAM_ID,STAGE_TYPE"},
                    new string[] {"DISPLN_CODE"},
                    new string[] {"VENDOR_CODE"},
                    new string[] {"OTHER_UNIT_CODE"},
                    new string[] {"CUSTOMER_CODE"},
                    new string[] {"ORDER_MASTER.START_DATE,ORDER_MASTER.END_DATE"},
                    new string[] {@" DISTINCT WFSD.SL_NO,
                                    WFSD.RULE_DESCRIPTION AS RULE_NAME,WFSD.FORECAST_FINISH_DATE, WFSD.PLAN_FINISH_DATE,
                                    WFSD.RULE_SET_ID,WFSD.RULE_ID,WFSD.COMPLETION_PERCENTAGE_RULE AS PCNT_COMPLETION,              
                                    ORS.RULE_SET_NAME,ORS.RULE_SET_NAME+'-'+ WFSD.RULE_DESCRIPTION AS DESCRIPTION"},
                    new string[] {"WBS_TASK_RULES.*"},
                    new string[] {"GENO_KEY,GENEALOGY_STRING"},
                    new string[] {"WBS_CODE,TASK_ID"},
                    new string[] {"ORIGIN_CODE+'('+ORIGIN_NAME+')' AS ORIGIN_NAME,ORIGIN_TYPE,ORIGIN_CODE"},
                    new string[] {"DISTINCT RULE_SET_NAME"},
                    new string[] {"UOM_CODE,UOM"}
                #endregion
                };

                // The WHERE and ORDER BY parts are written into these FROM clauses, with iOrderId
                // and WbsId concatenated in. The constraints argument to SelectGeneric is
                // therefore passed as null.
                psTables = new string[]{
                #region Collect & Ensure uniqueness

                "ORDER_AREA WHERE ORDER_ID="+ iOrderId
                
                , @" WBS_HEADER WH INNER JOIN WBS_DETAILS WD ON WH.WBS_ID=WD.WBS_ID
                                INNER JOIN WBS_TASK_RULES WFSD ON WD.TASK_ID= WFSD.TASK_ID AND WD.TASK_REVNO= WFSD.TASK_REV_NO 
                                INNER JOIN ORDER_RULE ON ORDER_RULE.RULE_ID = WFSD.RULE_ID 
                                INNER JOIN ORDER_RULE_SET_MSTR ORS ON WH.ORDER_ID= ORS.ORDER_ID AND ORDER_RULE.RULE_SET_ID= ORS.RULE_SET_ID
                                WHERE WD.WBS_ID=  " + this.WbsId + @" ORDER BY ORDER_RULE.RULE_SET_ID,SL_NO "

                , @" WBS_DETAILS WHERE WBS_ID = "+this.WbsId+@" AND ((CLIENT_DOC_NO IS NOT NULL AND CLIENT_DOC_NO !='') OR( VENDOR_DOC_NO IS NOT NULL AND VENDOR_DOC_NO!='' )) "

                , "GENEALOGY INNER JOIN DP_LEVEL_TASK ON GENEALOGY.GENO_KEY=DP_LEVEL_TASK.GENO_KEY "

                , "ORDER_SYSTEM INNER JOIN PART_GROUP_MSTR ON ORDER_SYSTEM.SYSTEM_CODE=PART_GROUP_MSTR.GROUP_CODE WHERE ORDER_SYSTEM.ORDER_ID="+iOrderId

                , "WBS_TASK_USERS INNER JOIN WBS_DETAILS ON WBS_TASK_USERS.TASK_ID=WBS_DETAILS.TASK_ID WHERE WBS_DETAILS.WBS_ID="+WbsId+" and WBS_DETAILS.TASK_REVNO=WBS_TASK_USERS.TASK_REVNO"

                , "ORDER_RESOURCES WHERE ORDER_ID=" + iOrderId

                , "ORDER_SYSTEM WHERE ORDER_ID =" + iOrderId 

                , @"DOC_ORG_MSTR"

                , @"WF_TEAM_MST"

                , @"WF_RUN WHERE OBJECT_ID IN(SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID =" + WbsId + ")"

                , @"WBS_OBJECTS WHERE TASK_ID IN (SELECT TASK_ID FROM WBS_DETAILS WHERE WBS_ID =" + WbsId + ")"

                , @"WF_RUN WR  
                              INNER JOIN WBS_OBJECTS WO ON WO.OBJECT_TYPE=0 and WR.OBJECT_ID= WO.OBJECT_ID 
                              WHERE WR.OBJECT_TYPE = 'DOC'
                              AND LINK_TYPE = 0 AND  TASK_ID IN (SELECT TASK_ID 
                              FROM WBS_DETAILS WHERE WBS_ID =" + WbsId + ")"

                , @"WF_MODULE_MANGER"

                ,@"WF_TEAM_STAGE_DET"

                , "DISCIPLINE_MSTR"

                , "VENDOR_HDR_MST"

                , @"OTHUNIT_HDR_MSTR"

                , "CUSTOMER_MSTR"

                , @"ORDER_MASTER inner join WBS_HEADER on WBS_HEADER.ORDER_ID=ORDER_MASTER.ORDER_ID and WBS_HEADER.WBS_ID="+WbsId


                , @"ORDER_RULE_SET_MSTR ORS INNER JOIN ORDER_RULE WFSD ON ORS.RULE_SET_ID =WFSD.RULE_SET_ID WHERE ORS.ORDER_ID =" + iOrderId

                , @"WBS_TASK_RULES INNER JOIN ORDER_RULE ORS ON ORS.RULE_ID = WBS_TASK_RULES.RULE_ID INNER JOIN  ORDER_RULE_SET_MSTR ORSM ON ORSM.RULE_SET_ID =  ORS.RULE_SET_ID WHERE ORSM.ORDER_ID = " + iOrderId

                , @"GENEALOGY WHERE LEVEL_NUMBER>=0 AND OBJECT=" + 0 + @""

                , @"WBS_DETAILS WHERE WBS_ID=" + WbsId + @" AND ISNULL(WBS_CODE,'')<>''"

                , "Origin" 

                , @"ORDER_RULE_SET_MSTR WHERE ORDER_ID=" + iOrderId 

                , @"UOM_MSTR"

                #endregion
                };

                // The table order in the returned DataSet is taken to match the order of psTables,
                // because the names are assigned by position in the loop below.
                blResult = SelectGeneric(psFields, psTables, null, ref oDsMastersClone, ref sErr);

                if (!blResult)
                {
                    // Drops any partial result so the cache guard above does not treat a failed
                    // load as done.
                    oDsMastersClone = null;
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1946"), 2100052, true) + "\n\n" + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    #region Setting Table Names

                    // Gives each result table the name the validators look it up by, for example
                    // index 9 becomes "WF_TEAM_MST". Adding a query here means adding a case with
                    // the same index, or the default names the table after its raw FROM clause
                    // text.
                    for (iTable = 0; iTable < psTables.Length; iTable++)
                    {

                        switch (iTable)
                        {
                            case 0:
                                oDsMastersClone.Tables[iTable].TableName = "ORDER_AREA";
                                break;
                            case 1:
                                oDsMastersClone.Tables[iTable].TableName = "ORDER_WFPLAN_STAGES";
                                break;
                            case 2:
                                oDsMastersClone.Tables[iTable].TableName = "CLIENT_VENDOR_DOC_NOS";
                                break;
                            case 3:
                                oDsMastersClone.Tables[iTable].TableName = "TaskGeno";
                                break;
                            case 4:
                                oDsMastersClone.Tables[iTable].TableName = "OrderSystem";
                                break;
                            case 5:
                                oDsMastersClone.Tables[iTable].TableName = "AccessUsers";
                                break;
                            case 6:
                                oDsMastersClone.Tables[iTable].TableName = "OrderRes";
                                break;
                            case 7:
                                oDsMastersClone.Tables[iTable].TableName = "ORDER_SYSTEM";
                                break;
                            case 8:
                                oDsMastersClone.Tables[iTable].TableName = "DOC_ORG_MSTR";
                                break;
                            case 9:
                                oDsMastersClone.Tables[iTable].TableName = "WF_TEAM_MST";
                                break;
                            case 10:
                                oDsMastersClone.Tables[iTable].TableName = "WF_RUN";
                                break;
                            case 11:
                                oDsMastersClone.Tables[iTable].TableName = "WBS_OBJECTS";
                                break;
                            case 12:
                                // Index 12 is the WF_RUN join filtered to OBJECT_TYPE 'DOC' and
                                // LINK_TYPE 0, so it is named for that meaning rather than after a
                                // source table.
                                oDsMastersClone.Tables[iTable].TableName = "DOC_HAVE_WORKFLOW";
                                break;
                            case 13:
                                oDsMastersClone.Tables[iTable].TableName = "WF_MODULE_MANGER";
                                break;
                            case 14:
                                oDsMastersClone.Tables[iTable].TableName = "WF_TEAM_STAGE_DET";
                                break;
                            case 15:
                                oDsMastersClone.Tables[iTable].TableName = "DISCIPLINE_MSTR";
                                break;
                            case 16:
                                oDsMastersClone.Tables[iTable].TableName = "VENDOR_HDR_MST";
                                break;
                            case 17:
                                oDsMastersClone.Tables[iTable].TableName = "OTHUNIT_HDR_MSTR";
                                break;
                            case 18:
                                oDsMastersClone.Tables[iTable].TableName = "CUSTOMER_MSTR";
                                break;
                            case 19:
                                oDsMastersClone.Tables[iTable].TableName = "ProjectDates";
                                break;
                            case 20:
                                oDsMastersClone.Tables[iTable].TableName = "RuleSetNames";
                                break;
                            case 21:
                                oDsMastersClone.Tables[iTable].TableName = "WBS_WFSTAGEDETAILSINDB";
                                break;
                            case 22:
                                oDsMastersClone.Tables[iTable].TableName = "DocumentGenealogy";
                                break;
                            case 23:
                                oDsMastersClone.Tables[iTable].TableName = "WBSCode";
                                break;
                            case 24:
                                oDsMastersClone.Tables[iTable].TableName = "OriginDetails";
                                break;
                            case 25:
                                oDsMastersClone.Tables[iTable].TableName = "RuleNames";
                                break;
                            case 26:
                                oDsMastersClone.Tables[iTable].TableName = "UOM_MST";
                                break;
                            default:
                                oDsMastersClone.Tables[iTable].TableName = psTables[iTable];
                                break;
                        }
                    }
                    #endregion

                }
                return blResult;
            }
            catch (Exception ex)
            {
                blResult = false;
                MessageBox.Show(ex.Message);
                return blResult;
            }
            finally
            {
                // Clears the local references on every exit path. It has no effect on the returned
                // value.
                sErr = null;
                psFields = null;
                psTables = null;
            }
        }

        /// <summary>
        /// Builds one SQL string per table from the matching field array and runs them all through
        /// oTools.GetData in one call. It returns true only when GetData returns a positive value.
        /// roDs and rsErr are reset on entry, so callers never see stale output.
        /// </summary>
        private Boolean SelectGeneric(string[][] vsFieldNames, string[] vsTableNames, string[] vsConstraints, ref DataSet roDs, ref string rsErr)
        {
            roDs = null;
            rsErr = string.Empty;

            int e;
            try
            {
                // Input checks return before the wait cursor and status message are set, so
                // nothing needs restoring on these early returns.
                if (vsTableNames == null || vsTableNames.Length == 0 || vsFieldNames == null)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6285"), 2100050, true);
                    return false;
                }
                if (vsFieldNames.Length != vsTableNames.Length)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6337"), 2100051, true);
                    return false;
                }


                oTools.Msg("Collecting data...");
                Cursor.Current = Cursors.WaitCursor;

                Int32 i;
                string[] psSql = new string[vsFieldNames.Length];
                for (i = 0; i < vsFieldNames.Length; i++)
                {
                    // Each statement starts with the fixed prefix "*,SELECT ". For example, fields
                    // {"WF_TEAM_ID,WF_TEAM_NAME"} with table "WF_TEAM_MST" give "*,SELECT
                    // WF_TEAM_ID,WF_TEAM_NAME FROM WF_TEAM_MST".
                    psSql[i] = "*,SELECT ";
                    foreach (string sFld in vsFieldNames[i])
                        psSql[i] += sFld + ",";
                    // Each string in the inner array is followed by a comma, so the last comma is
                    // trimmed before FROM is appended.
                    if (psSql[i].Substring(psSql[i].Length - 1) == ",")
                        psSql[i] = psSql[i].Substring(0, psSql[i].Length - 1);

                    psSql[i] += " FROM " + vsTableNames[i];

                    // A constraint is used only if the array reaches index i and the trimmed text
                    // is not empty. It is appended as a separate WHERE, so it must not be combined
                    // with a FROM clause that already has one.
                    if (vsConstraints != null && vsConstraints.Length > i && vsConstraints[i].Trim() != string.Empty)
                        psSql[i] += " WHERE " + vsConstraints[i].Trim();
                }
                e = oTools.GetData(oTools.Native, psSql, ref roDs, ref rsErr);
            }
            catch (Exception ex)
            {
                // Exceptions become a failed result (-1) with the message appended to rsErr.
                // Logging is wrapped so a failure in the error log cannot escape this method.
                rsErr += "\n\nError:" + ex.Message;
                e = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " " , "", "ImportWizard");
                }
                catch { }
            }
            // Runs after both the try and the catch, so the status text and cursor are reset
            // whether or not the query threw.
            oTools.Msg();
            Cursor.Current = Cursors.Default;

            return e>0;
        }


        #endregion

        /// <summary>
        /// Creates a new, empty CHAR_LOV table with six integer or string key columns and stores it
        /// in oDtCustomLov, replacing any earlier instance. It returns 1 on success, or -1 with
        /// sErr set.
        /// </summary>
        public int CreateDataStructure(ref string sErr)
        {
            try
            {

                oDtCustomLov = new System.Data.DataTable("CHAR_LOV");
                oDtCustomLov.Columns.Add("OBJECT_TYPE", typeof(int));
                oDtCustomLov.Columns.Add("OD_ID", typeof(string));
                oDtCustomLov.Columns.Add("OBJECT_ID", typeof(int));
                oDtCustomLov.Columns.Add("OBJECT_REV_NO", typeof(int));
                oDtCustomLov.Columns.Add("CHAR_ID", typeof(int));
                oDtCustomLov.Columns.Add("LOV_ID", typeof(int));
                // The table has no rows yet, so AcceptChanges only leaves it in an unchanged
                // state.
                oDtCustomLov.AcceptChanges();
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " CreateDataStructure ", "", "ImportWizard");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// Flags the row when its APR_REQ_CODE\W value matches no APR_REQ_CODE in
        /// DOC_APR_REQ_CODES_MSTR. The comparison trims both sides. An empty value, or that table
        /// not being in oDsMastersClone, leaves the row unflagged.
        /// </summary>
        private void ValidateApprReqCode(DataRow roRow)
        {
            DataTable dt = null;
            if (!FieldValueNull(roRow, @"APR_REQ_CODE\W"))
            {
                dt = oDsMastersClone.Tables["DOC_APR_REQ_CODES_MSTR"];
                if (dt == null)
                    return;
                // Single quotes in the value are doubled so the value cannot end the filter's
                // string literal early.
                dt.DefaultView.RowFilter = "TRIM(APR_REQ_CODE) = '" + roRow[@"APR_REQ_CODE\W"].ToString().Trim().Replace("'", "''") + "'";
                DataView dv = dt.DefaultView;
                if (!(dv.Count > 0))
                {
                    roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Invalid Approval Requirement Code;";
                }
            }
        }

        /// <summary>
        /// Checks one task row against the task and document rows already in oDsWrenchVsExcel,
        /// whose children are linked by PARENT_TASK_SLNO matching this row's SL_NO. Document tasks
        /// may have no subtasks and have their approval and origin fields checked. Non-document
        /// tasks that carry documents must be the latest version and may have no subtasks. Both
        /// kinds then have their workflow team resolved.
        /// </summary>
        private void ValidateTaskUsingTaskType(ref DataRow roRow,bool vbIsDocumentTask)
        {
            if (roRow == null)
                return;
            DataTable dtb; DataView dvw;

            bool approvb = false;
            if (vbIsDocumentTask)
            {
                // A document task is a leaf: any WRENCH_EXCEL_TASK row that names this row as its
                // parent is an error.
                dtb = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
                dtb.DefaultView.RowFilter = "PARENT_TASK_SLNO = " + roRow["SL_NO"];
                dvw = dtb.DefaultView;
                if (dvw.Count > 0)
                {
                    roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Document task cannot have subtasks;";
                }
                if (!FieldValueNull(roRow, @"APR_REQ_CODE\W"))
                {
                    ValidateApprReqCode(roRow);
                    approvb = true;
                }

                // Receives the task table and its view still filtered to this row's children.
                ValidateDocOriginCode_Name(dtb, dvw, vbIsDocumentTask, roRow);
            }
            else
            {
                // For non-document tasks the document sheet is checked first. The subtask and
                // latest-version rules only apply when at least one document points at this task.
                dtb = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"];
                dtb.DefaultView.RowFilter = "PARENT_TASK_SLNO = "+ roRow["SL_NO"];
                dvw = dtb.DefaultView;
                if (dvw.Count > 0)
                {
                    // The task counts as latest only when IS_LATEST\W is present and passes
                    // PartiallyMatches against "Y".
                    if(FieldValueNull(roRow, @"IS_LATEST\W") || !PartiallyMatches(roRow, @"IS_LATEST\W", "Y") )
                        roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Only latest task can have documents;";

                    dtb = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
                    dtb.DefaultView.RowFilter = "PARENT_TASK_SLNO = " + roRow["SL_NO"];
                    dvw = dtb.DefaultView;
                    if (dvw.Count > 0)
                    {
                        roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Cannot have subtask(s), since task(Non Document) have an attachment;";
                    }
                }
            }

          

            // An empty team name is accepted with no check, and WF_TEAM_ID is left as it was.
            if (!FieldValueNull(roRow, @"WF_TEAM_NAME\W"))
            {
                dtb = oDsMastersClone.Tables["WF_TEAM_MST"];

                // The name is passed through oTools.CompileSQL before it is placed inside the
                // quoted filter literal.
                string cond = "WF_TEAM_NAME = '" + oTools.CompileSQL(roRow[@"WF_TEAM_NAME\W"].ToString().Trim()) + "'";

                if (!vbIsDocumentTask)
                {
                    // Non-document tasks may only use teams whose REL column is not 'REL'. A
                    // document task may use any team with the given name.
                    cond += " AND REL <> 'REL'";
                }

                dtb.DefaultView.RowFilter = cond;
                dvw = dtb.DefaultView;
                if (!(dvw.Count > 0))
                {
                    roRow["IS_ERROR"] = roRow["IS_ERROR"] + "Invalid work flow team name or workflows with Client Comment stage is assigned to non document task;";
                }
                else
                {
                    // When several teams share the name, the first row of the filtered view
                    // supplies the ID.
                    roRow["WF_TEAM_ID"] = dvw[0]["WF_TEAM_ID"];
                }

            }

        }
        /// <summary>
        /// Checks the hierarchical Sl.No of one row, such as "2.3.4", against the other rows in
        /// roTable, sets PARENT_TASK_SLNO and checks the task revision number. Problems are
        /// appended to IS_ERROR. The return value is false for some of them, but not all. An empty
        /// Sl.No throws instead.
        /// </summary>
        private Boolean SetLevelAndParent(ref DataRow roNewRow, ref DataTable roTable,string vsLevelMappedField,string vsIsLatestMappedField,string vsTaskRevNoMappedField)
        {            
            
            bool blResult = true;
            bool bIntParse = true;            
            int i;
            int iTaskRevNo = -1;

            string sSlno = roNewRow[vsLevelMappedField].ToString().Trim();
            if (sSlno.ToString().Equals("") || sSlno.ToString().Equals(DBNull.Value))
                throw new Exception("Please provide a valid Sl.No; ");

            string sOrgSlno;
            string sParentSlno;
            // A leading or trailing dot would give an empty first or last level, so it is rejected
            // before splitting.
            if (sSlno.Substring(0, 1).Equals(".") || sSlno.Substring(sSlno.Length - 1, 1).Equals("."))
            {
                roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Invalid Task Sl.No specified;";
                return false;
            }
            string[] psLevel = sSlno.Split(Convert.ToChar("."));
            if (psLevel.Length == 0)
            {
                roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Task Sl.No not specified;";
                return false;
            }
            Int32[] piLevel = new Int32[psLevel.Length];
            // Every level must be a positive integer. "2..3" fails here because the empty middle
            // part does not parse, and "2.0" fails because levels start at 1.
            for (i = 0; i < psLevel.Length; i++)
                if (!int.TryParse(psLevel[i], out piLevel[i]) || piLevel[i] <= 0)
                {
                    roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Invalid Task Sl.No;";
                    return false;
                }
            if (roNewRow[vsIsLatestMappedField].ToString().Trim() == String.Empty)
            {
                roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Type of task unspecified;";
                return false;
            }
            else
            {
                // Rows sharing this Sl.No whose trimmed IS_LATEST value starts with 'Y'. Only the
                // first character is compared, so values such as "Yes" also count as latest.
                roTable.DefaultView.RowFilter = "TRIM([" + vsLevelMappedField + "])='" + sSlno + "' AND SUBSTRING(TRIM([" + vsIsLatestMappedField + "]),1,1) = 'Y'";
                DataView dvLvlCount = roTable.DefaultView;
                // The substring cannot fail, because the empty case returned above. The comparison
                // ignores case.
                if (roNewRow[vsIsLatestMappedField].ToString().Trim().Substring(0, 1).ToUpper().Equals("Y"))
                {
                    // A latest row may share its Sl.No with no other latest row. More than one
                    // match rejects the row.
                    if (dvLvlCount.Count > 1)
                    {
                        roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Given value for Sl No is invalid;";
                        return false;
                    }
                }
                else
                {
                    // A non-latest revision needs exactly one latest row with the same Sl.No. This
                    // error does not stop the parent and revision checks that follow.
                    if (dvLvlCount.Count != 1)
                    {
                        roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Latest version not specified;";
                    }
                }
            }

            // A one-level Sl.No such as "5" is a top-level task with no parent.
            if (piLevel.Length == 1)
            {
                roNewRow["PARENT_TASK_SLNO"] = DBNull.Value;
            }
            else
            {
                sOrgSlno = sParentSlno = string.Empty;
                // For "2.3.4" the loop builds sParentSlno "2.3" and sOrgSlno "2.3.". Both are
                // rebuilt from the parsed numbers, so "02.1" looks for parent "2", not "02".
                for (i = 0; i < piLevel.Length - 1; i++)
                {
                    sParentSlno = sParentSlno + piLevel[i].ToString().Trim() + (i < piLevel.Length - 2 ? "." : string.Empty);
                    sOrgSlno = sOrgSlno + piLevel[i].ToString().Trim() + ".";
                }
                // The parent must exist as exactly one latest row. No match and more than one
                // match both stop the check here.
                roTable.DefaultView.RowFilter = "TRIM([" + vsLevelMappedField + "])='" + sParentSlno + "' AND SUBSTRING(TRIM([" + vsIsLatestMappedField + "]),1,1) = 'Y'";
                DataView dvPcount = roTable.DefaultView;
                if (!(dvPcount.Count > 0))
                {
                    roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "No Parent specified;";
                    blResult = false;
                }
                else if (dvPcount.Count > 1)
                {
                    roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Multiple parents specified;";
                    blResult = false;
                }

                if (!blResult)
                    return blResult;

                // Copies the parent row's SL_NO, not the built string, into PARENT_TASK_SLNO.
                roNewRow["PARENT_TASK_SLNO"] = dvPcount[0]["SL_NO"];

                // A task numbered above 1 needs its previous sibling. For "2.3.4" that is "2.3.3",
                // and it must exist exactly once as a latest row. The first child, "2.3.1", skips
                // this check.
                if (piLevel[piLevel.Length - 1] > 1)
                {
                    roTable.DefaultView.RowFilter = "TRIM([" + vsLevelMappedField + "])='" + sOrgSlno + (piLevel[piLevel.Length - 1] - 1).ToString().Trim() + "' AND SUBSTRING(TRIM([" + vsIsLatestMappedField + "]),1,1) = 'Y'";
                    dvPcount = roTable.DefaultView;
                    if (!(dvPcount.Count > 0))
                    {
                        roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Immediate previous task Sl.No missing;";
                        // Sets the result to false but does not return, so the revision checks
                        // below still run and can add more messages.
                        blResult = false;
                    }
                    else if (dvPcount.Count > 1)
                    {
                        roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Immediate previous task Sl.No used multiple times;";
                        blResult = false;
                    }
                }
            }

            #region Task Rev No
            // A blank revision number is stored back into the row as 0 before it is parsed.
            if ((roNewRow[vsTaskRevNoMappedField] == DBNull.Value) || roNewRow[vsTaskRevNoMappedField].ToString().Equals(""))
            {
                roNewRow[vsTaskRevNoMappedField] = 0;
            }

            bIntParse = int.TryParse(roNewRow[vsTaskRevNoMappedField].ToString(), out iTaskRevNo);

            if (!bIntParse || iTaskRevNo < 0)
            {
                roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Invalid Task Rev.No;";
            }
            else
            {
                try
                {
                    // Counts rows with the same Sl.No and revision. A count of 2 or more means
                    // this revision number is repeated.
                    roTable.DefaultView.RowFilter = "TRIM([" + vsLevelMappedField + "])='" + sSlno + "' AND [" + vsTaskRevNoMappedField + "]=" + iTaskRevNo + "";
                    DataView dvRev = roTable.DefaultView;

                    if (dvRev.Count > 1)
                    {
                        roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Task Rev.No already used;";
                        blResult = false;
                    }
                    else
                    {
                        // For the latest row, any other row with the same Sl.No and an equal or
                        // higher revision fails. For example, a latest row at revision 1 next to
                        // revision 2 gives a count of 2.
                        if (roNewRow[vsIsLatestMappedField].ToString().Trim().Substring(0, 1).ToUpper().Equals("Y"))
                        {
                            roTable.DefaultView.RowFilter = "TRIM([" + vsLevelMappedField + "])='" + sSlno + "' AND [" + vsTaskRevNoMappedField + "]>=" + iTaskRevNo + "";
                            dvRev = roTable.DefaultView;

                            if (dvRev.Count > 1)
                            {
                                roNewRow["IS_ERROR"] = roNewRow["IS_ERROR"] + "Task Rev.No of latest task must be the maximum;";
                                return false;
                            }
                        }

                    }
                }
                catch { }

            }
            #endregion

            return blResult;
        }
 }
}
