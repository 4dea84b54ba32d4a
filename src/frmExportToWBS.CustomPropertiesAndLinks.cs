/*
 * Supports importing spreadsheet and task data into a work breakdown structure. It reads workbook
 * sheet names and columns, loads custom property definitions and allowed values, and validates
 * each imported task row against them. FillExcelColumn fills the shared oDSExelClone column list.
 * The list-based ValidateCustomProperties must run next: it reloads oDsCustomDetails through
 * GetCustomProperties, prepares oDtCustomLov through CreateDataStructure and drops unknown columns
 * from oDSExelClone. The row-based overload then reads the allowed values from oDsCustomDetails,
 * appends error text to a row's EWI column, marks TO_DROP and records matched list values in
 * oDtCustomLov. Other helpers compute next IDs, load workflow stages, count task objects and turn
 * document number columns into text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.Globalization;

using Shared;
using WMsg;

namespace ImportWizard
{
    public partial class frmExportToWBS : System.Windows.Forms.Form
    {
        /// <summary>
        /// With bLoad true, one query lists the property names and field names in use for the WBS
        /// in iSharedWbsId. With bLoad false the method fetches twice. The first fetch reads the
        /// highest TABLE_ID and the field names linked to object type 0, and these are used to
        /// build the task value query. The second fetch replaces oDsCustomChar with tables for
        /// values, property definitions, allowed values and field names. Returns 1, or -1 with
        /// rsErr set.
        /// </summary>
        private int GetCustomProperties(ref DataSet oDsCustomChar, bool bLoad, ref string rsErr)
        {
            int iRet = -1;
            string[] sSql = null;
            try
            {
                oDsCustomChar = new DataSet();
                if (bLoad)
                {
                    sSql = new string[1];
                    // Only properties whose class is linked to the genealogy key of a task in this
                    // WBS with IS_DELETED 0 are listed. DISTINCT collapses properties shared by
                    // several classes.
                    sSql[0] = "*,SELECT DISTINCT CM.CHAR_NAME,COT.FIELD_NAME  FROM  CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE  WHERE   (CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) AND CL.OBJ_TYPE_ID IN (SELECT GENO_KEY AS OBJ_TYPE_ID FROM WBS_DETAILS WHERE IS_DELETED=0 AND WBS_ID=" + iSharedWbsId + ") ORDER BY CM.CHAR_NAME";
                }
                else
                {
                    sSql = new string[5];
                    // Slots 1 to 3 stay null for the first fetch and are filled below from its
                    // result; slot 4 keeps its query for the second fetch as well.
                    sSql[0] = "*,SELECT ISNULL(MAX(TABLE_ID),0) AS MAX_TABLE_ID FROM CUSTOM_CHAR_MSTR";

                    sSql[4] = "*,SELECT DISTINCT FIELD_NAME FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE OBJECT_TYPE = 0 ";


                    iRet = oTools.GetData(oTools.Native, sSql, ref oDsCustomChar, ref rsErr);
                    if (iRet != 1) throw new Exception(rsErr);

                    // The built query is used only when more than one value table exists; a
                    // highest TABLE_ID of 0 or 1 falls to the fixed query below.
                    if (oDsCustomChar != null && oDsCustomChar.Tables.Count > 0 && oDsCustomChar.Tables[0].Rows.Count > 0 && Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString()) > 1)
                    {
                        try
                        {
                            StringBuilder sbSql = null;
                            // Expects the first fetch to have produced exactly two tables, the
                            // second holding the field names that become selected columns.
                            if (oDsCustomChar != null && oDsCustomChar.Tables.Count == 2 && oDsCustomChar.Tables[1].Rows.Count > 0)
                            {
                                sbSql = new StringBuilder();

                                sbSql.Append("*,SELECT DISTINCT WD.TASK_ID as OBJECT_ID, WD.TASK_REVNO AS OBJECT_REV_NO ");
                                // Each field name is appended as a bare column, so names A and B
                                // give a select list of TASK_ID, TASK_REVNO, A, B.
                                for (int i = 0; i < oDsCustomChar.Tables[1].Rows.Count; i++)
                                {
                                    sbSql.Append(",");
                                    sbSql.Append(oDsCustomChar.Tables[1].Rows[i]["FIELD_NAME"].ToString());
                                }

                                sbSql.Append(" FROM WBS_DETAILS AS WD ");
                                int iMaxTableId = -1;
                                if (oDsCustomChar.Tables[0].Rows.Count > 0) iMaxTableId = Convert.ToInt32(oDsCustomChar.Tables[0].Rows[0][0].ToString());
                                string[] sJoin = null;
                                if (iMaxTableId > 1)
                                {
                                    sJoin = new string[iMaxTableId];

                                    string sCustomTable = string.Empty;
                                    // Joins one value table per TABLE_ID, matched on task ID,
                                    // revision and OBJECT = 1; a highest TABLE_ID of 3 joins
                                    // CUSTOM_TASK_CHAR_DETAILS1, 2 and 3 in that order.
                                    for (int i = 1; i <= iMaxTableId; i++)
                                    {
                                        sCustomTable = "CUSTOM_TASK_CHAR_DETAILS" + i.ToString();
                                        sJoin[i - 1] = " LEFT OUTER JOIN " + sCustomTable + " ON WD.TASK_ID = " + sCustomTable + ".OBJECT_ID AND WD.TASK_REVNO = " + sCustomTable + ".OBJECT_REV_NO AND " + sCustomTable + ".OBJECT = 1 ";
                                        sbSql.Append(sJoin[i - 1].ToString());
                                    }

                                    // The WHERE clause is added only inside this branch, which the
                                    // outer TABLE_ID check already guarantees is taken.
                                    sbSql.Append("WHERE(IS_DELETED=0 AND WD.WBS_ID = " + iSharedWbsId + ")");
                                }

                                sSql[1] = sbSql.ToString();
                            }
                            else
                            {
                                // The fixed query returns the detail rows of this WBS's tasks when
                                // any TABLE_ID is above zero, and a single constant row otherwise.
                                sSql[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0  SELECT * FROM CUSTOM_OBJECT_CHAR_DETAILS_1 WHERE OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + iSharedWbsId + ") ELSE SELECT 1";
                            }
                        }
                        catch
                        {
                            // Any failure while building the joined query falls back to the same
                            // fixed query.
                            sSql[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0  SELECT * FROM CUSTOM_OBJECT_CHAR_DETAILS_1 WHERE OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + iSharedWbsId + ") ELSE SELECT 1";
                        }

                    }
                    else
                    {
                        sSql[1] = "*, IF (SELECT MAX(TABLE_ID) FROM CUSTOM_CHAR_MSTR) >0  SELECT * FROM CUSTOM_OBJECT_CHAR_DETAILS_1 WHERE OBJECT_ID IN (SELECT TASK_ID FROM WBS_DETAILS  WHERE  WBS_ID=" + iSharedWbsId + ") ELSE SELECT 1";
                    }

                    // Property definitions: type, size, decimals, mandatory flag, list type, class
                    // and obsolete flag. The inner join keeps only properties with a field link
                    // for the class's object type, and genealogy keys are taken from the tasks of
                    // this WBS. The validators read this as table 2.
                    sSql[2] = "*, SELECT DISTINCT CM.CHAR_NAME, CM.CHAR_ID,CM.LOV_TYPE,0 AS LOV,COT.FIELD_NAME ,CM.TABLE_ID  ,CM.DATA_TYPE,CM.FIELD_SIZE,CM.DECIMAL_SIZE,CM.IS_MANDATORY,CL.OBJ_TYPE_ID,CL.CLASS_ID,CLC.IS_OBSOLETE     FROM  CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT OUTER JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID LEFT OUTER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE WHERE   (CL.OBJ_TYPE = 1) AND (CM.FIELD_NAME IS NOT NULL) AND CL.OBJ_TYPE_ID IN (SELECT GENO_KEY AS OBJ_TYPE_ID FROM WBS_DETAILS WHERE WBS_ID=" + iSharedWbsId + ") ORDER BY CM.CHAR_NAME";

                    // Allowed list values for every custom property of object type 1, read as
                    // table 3 when a list value is checked; each row carries the LOV_ID that is
                    // stored on a match.
                    sSql[3] = "*,SELECT CHAR_ID,LOV_VALUE,CLASS_ID,LOV_ID FROM CUSTOM_LOV_MSTR WHERE CHAR_ID IN  (SELECT DISTINCT CM.CHAR_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN  CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID WHERE (CL.OBJ_TYPE=1 ) AND CM.FIELD_NAME IS NOT NULL )";
                }

                // A new DataSet replaces the first fetch's result, so callers see only the tables
                // of this second fetch.
                oDsCustomChar = new DataSet();
                iRet = oTools.GetData(oTools.Native, sSql, ref oDsCustomChar, ref rsErr);
                if (iRet != 1) throw new Exception(rsErr);

                return 1;


            }
            catch (Exception Ex)
            {
                rsErr = Ex.Message;
                return -1;
            }
            finally
            {
                sSql = null;
            }
        }

        /// <summary>
        /// Builds the empty CHAR_LOV table that collects one row for each matched list value.
        /// ValidateCustomProperties rebuilds it only when it is missing or has fewer than six
        /// columns, so rows already collected survive later validations.
        /// </summary>
        private int CreateDataStructure(ref string sErr)
        {
            try
            {
                oDtCustomLov = new DataTable("CHAR_LOV");
                oDtCustomLov.Columns.Add("OBJECT", typeof(Int32));
                oDtCustomLov.Columns.Add("OD_ID", typeof(string));
                oDtCustomLov.Columns.Add("OBJECT_ID", typeof(Int32));
                oDtCustomLov.Columns.Add("OBJECT_REV_NO", typeof(Int32));
                oDtCustomLov.Columns.Add("CHAR_ID", typeof(Int32));
                oDtCustomLov.Columns.Add("LOV_ID", typeof(Int32));
                oDtCustomLov.AcceptChanges();

                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try { oTools.ErrorLog(e.ToString(), e.Message, " CreateDataStructure ", this.Name, " Wbs"); }
                catch { }
                return -1;
            }

        }

        /// <summary>
        /// Opens the workbook through the Jet provider and returns the TABLE_NAME of every table
        /// the provider reports, in schema order. It also stores the connection string in
        /// connString, where later reads of the same file can use it. Any failure, including an
        /// unreadable file, returns null rather than throwing.
        /// </summary>
        private string[] GetExcelSheetNames(string excelFile)
        {
            OleDbConnection objConn = null;
            System.Data.DataTable dt = null;
            try
            {
                // IMEX=1 makes the provider read columns of mixed content as text; Excel 8.0
                // selects the older binary workbook format.
                connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + excelFile + ";Extended Properties=\"Excel 8.0;IMEX=1;\"";

                // Create connection object by using the preceding connection string. 
                objConn = new OleDbConnection(connString);
                // Open connection with the database. 
                objConn.Open();
                // Get the data table containg the schema. 
                dt = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt == null)
                {
                    return null;
                }
                // The array is sized from the schema rows and filled in the same order, so it has
                // no empty slots.
                string[] excelSheets = new string[dt.Rows.Count];
                int i = 0;

                foreach (DataRow row in dt.Rows)
                {
                    excelSheets[i] = row["TABLE_NAME"].ToString();
                    i++;
                }

                return excelSheets;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Runs on every path, including the early null return and the catch.
                if (objConn != null)
                {
                    objConn.Close();
                    objConn.Dispose();
                }
                if (dt != null)
                {
                    dt.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds oDSExelClone as one table with a row per column of the first table in oDsTemp.
        /// FIELD holds the column name, LINK its 1-based position and SSELECT starts at 1, so
        /// columns TASK and DOC_NO give rows (TASK,1,1) and (DOC_NO,2,1). Errors are swallowed; an
        /// oDsTemp without tables leaves oDSExelClone with no table.
        /// </summary>
        private void FillExcelColumn(ref DataSet oDsTemp)
        {
            oDSExelClone = new DataSet();
            System.Data.DataTable oDTable = new DataTable();
            DataColumn oDCol = new DataColumn("FIELD", typeof(System.String));
            DataColumn oDCol1 = new DataColumn("LINK", typeof(Int32));
            DataColumn oDCol2 = new DataColumn("SSELECT", typeof(Int32));
            try
            {
                oDTable.Columns.Add(oDCol);
                oDTable.Columns.Add(oDCol1);
                oDTable.Columns.Add(oDCol2);

                String[] sColumn = new String[oDsTemp.Tables[0].Columns.Count];
                int i = 0;
                foreach (DataColumn oDc in oDsTemp.Tables[0].Columns)
                {
                    if (oDc != null)
                    {
                        sColumn[i] = oDc.ColumnName;
                        i++;
                    }
                }
                for (int iCol = 0; iCol < sColumn.Length; iCol++)
                {
                    DataRow oDr = oDTable.NewRow();
                    oDr["FIELD"] = sColumn[iCol];
                    oDr["LINK"] = iCol + 1;
                    oDr["SSELECT"] = 1;
                    oDTable.Rows.Add(oDr);
                }
                oDSExelClone.Tables.Add(oDTable);

            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads the sequence link names sorted by name; the result and the status stay in local
        /// variables, and any exception is discarded.
        /// </summary>
        private void FillLinkNames()
        {
            String[] sSql = new String[1];
            string sErr = "";
            DataSet oDsLinks = new DataSet();
            int iRet = 0;
            try
            {
                sSql[0] = "*,SELECT LINK_NAME FROM  TASK_SEQ_LINK_HDR ORDER BY LINK_NAME ";
                iRet = oTools.GetData(oTools.Native, sSql, ref oDsLinks, ref sErr);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets iMaxValue to the column's highest value plus one, so a MAX of 41 gives 42, and
        /// returns 1. When the query returns -1, the method adds one to the caller's iMaxValue and
        /// returns -1. An empty table gives a NULL MAX with empty text, so int.Parse throws. The
        /// catch then adds one to iMaxValue but returns whatever GetData returned.
        /// </summary>
        private int GetMaxID(string sColumName, string sTableName, string srErrMaxID, ref int iMaxValue)
        {
            string[] sSql = new string[1];
            string sErr1 = "";
            int iRet = -1;
            int iRetInit = -1;
            DataSet oDs = null;
            try
            {
                sSql[0] = "*,SELECT MAX(" + sColumName + ") FROM " + sTableName;

                iRet = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr1);
                if (iRet == -1)
                {
                    srErrMaxID = sErr1;
                    iRetInit = iRet;
                    iMaxValue = iMaxValue + 1;
                    return iRetInit;
                }
                else
                {

                    iMaxValue = int.Parse(oDs.Tables[0].Rows[0].ItemArray[0].ToString()) + 1;
                }
            }
            catch (Exception)
            {
                srErrMaxID = sErr1;
                iRetInit = iRet;
                iMaxValue = iMaxValue + 1;
                return iRetInit;
            }
            return 1;

        }

        /// <summary>
        /// Loads the workflow stages of the project that owns the WBS in iSharedWbsId, limited to
        /// the stages of team iWFTeamID and ordered by SL_NO. PLAN_ID and TASK_ID come back as -1
        /// and ROW_STATUS as 'A'. Returns 1 when stages exist, 0 when none match, and -1 with sErr
        /// set on failure.
        /// </summary>
        private int GetWFStageFromProject(int iWFTeamID, ref DataSet oDsWFStages, ref string sErr)
        {
            string[] sSql = new string[1];
            int iret = -1;
            int iCounter = 1;

            try
            {
                sSql[0] = "*, SELECT DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, WT.STAGE_NAME, DESCRIPTION, 'A' ROW_STATUS  FROM ORDER_WFPLAN_TEMPLATE OT  INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID  INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME  WHERE WH.WBS_ID = " + iSharedWbsId + " AND WT.WF_TEAM_ID = " + iWFTeamID + " ORDER BY SL_NO ";

                iret = oTools.GetData(oTools.Native, sSql, ref oDsWFStages, ref sErr);

                if (iret != 1) throw new Exception(sErr);

                if (oDsWFStages != null && oDsWFStages.Tables.Count > 0 && oDsWFStages.Tables[0].Rows.Count > 0)
                {
                    // PLAN_DATE and COMP_DATE are added empty so the caller can fill them per
                    // stage.
                    oDsWFStages.Tables[0].Columns.Add("PLAN_DATE", typeof(DateTime));
                    oDsWFStages.Tables[0].Columns.Add("COMP_DATE", typeof(DateTime));
                    // SL_NO is rewritten as 1, 2, 3 in query order, so template numbers such as
                    // 10, 20 and 40 become consecutive.
                    foreach (DataRow oDr in oDsWFStages.Tables[0].Rows)
                    {
                        oDr["SL_NO"] = iCounter;
                        iCounter++;
                    }
                    // Marks the added columns and renumbered rows as unchanged, so the renumbering
                    // carries no pending row changes.
                    oDsWFStages.AcceptChanges();

                }
                else
                {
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
        /// Runs GET_CUSTOM_CHAR_DETAILS for a genealogy key, with 1 and the login name, and fills
        /// oDs. A key of zero or less sets sErr to message M_6255 and leaves oDs untouched.
        /// Exceptions are logged and not passed on, so the caller must check oDs for tables.
        /// </summary>
        private void getCustomeCharsOfTASK(ref DataSet oDs, int iGnoKey, ref string sErr)
        {
            string[] sSql = null;
            int iret = -1;

            try
            {
                if (iGnoKey <= 0)
                {
                    sErr = MsgManager.GetMessage("M_6255");
                    return;
                }
                sSql = new string[1];
                // Single quotes in the login name are doubled because the name sits inside an N''
                // literal; a null login name is replaced by an empty string.
                sSql[0] = "*, GET_CUSTOM_CHAR_DETAILS " + iGnoKey + ",1,N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";

                iret = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
            }
            catch (Exception e)
            {
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "frmExportToWBS", "Task Linking and Sequencing"); }
                catch { }
            }
            finally
            {
                sSql = null;
            }


        }

        /// <summary>
        /// Reloads oDsCustomDetails through GetCustomProperties, then checks each selected custom
        /// column name in oArrCustom against the property names in the definitions table. Names not
        /// found are removed from oDSExelClone so they are not offered for import. If the
        /// definitions cannot be used, the method fails with a message listing every selected name.
        /// Returns 1, or -1 with sErr set.
        /// </summary>
        private int ValidateCustomProperties(ArrayList oArrCustom, ref string sErr)
        {
            bool IsExcelColumnFound = false;
            int iRet = -1;
            string sInvalidColumns = string.Empty;
            string MsgStart = string.Empty;
            string MsgEnd = string.Empty;

            try
            {
                oDsCustomDetails = null;
                iRet = GetCustomProperties(ref oDsCustomDetails, false, ref sErr);
                if (iRet != 1) throw new Exception(sErr);

                // Builds the CHAR_LOV table only on first use; the row-based overload adds rows to
                // it.
                if (oDtCustomLov == null || oDtCustomLov.Columns.Count < 6)
                    if (this.CreateDataStructure(ref sErr) != 1) throw new Exception("Failed to create custom table structure");


                MsgStart = "Failed to do Bulk update.\nSome of the column(s)  ' ";
                MsgEnd = " '   selected for bulk update does not belong to Wrench.\nGo to Advance option to uncheck the columns, and please try again.";

                // Needs all tables of the second fetch, at least one definition row, and a value
                // table with more than one column. The fixed query's constant-row result fails the
                // last test.
                if (oDsCustomDetails != null && oDsCustomDetails.Tables.Count > 3 && oDsCustomDetails.Tables[2].Rows.Count > 0 && oDsCustomDetails.Tables[1].Columns.Count > 1)
                {
                    foreach (string sCustColumn in oArrCustom)
                    {
                        IsExcelColumnFound = false;
                        foreach (DataRow oDr in oDsCustomDetails.Tables[2].Rows)
                        {
                            // The match is exact and case-sensitive on CHAR_NAME.
                            if (oDr["CHAR_NAME"].ToString() == sCustColumn)
                            {
                                IsExcelColumnFound = true;

                                break;
                            }
                        }
                        if (!IsExcelColumnFound)
                        {
                            sInvalidColumns = sInvalidColumns + sCustColumn + ",";
                            foreach (DataRow oDrInvalid in oDSExelClone.Tables[0].Select("FIELD='" + sCustColumn.Replace("'", "''") + "'")) oDSExelClone.Tables[0].Rows.Remove(oDrInvalid);
                        }
                    }

                    if (sInvalidColumns != string.Empty)
                    {
                        sInvalidColumns = sInvalidColumns.Substring(0, sInvalidColumns.Length - 1); //Remove last comma
                        DataRow[] oDrdelete = null;
                        // Quotes in the name are doubled for the Select filter, which matches
                        // FIELD exactly.
                        oDrdelete = oDSExelClone.Tables[0].Select("FIELD='" + sInvalidColumns.Replace("'", "''") + "'");

                        if (oDrdelete.Length > 0)
                        {
                            for (int iCnt = 0; iCnt < oDrdelete.Length; iCnt++)
                            {
                                oDSExelClone.Tables[0].Rows.Remove(oDrdelete[iCnt]);
                            }
                        }
                        oDrdelete = null;
                    }

                }
                else
                {
                    // Every selected name is listed, joined by commas, because no definition could
                    // be checked.
                    foreach (string sCustColumn in oArrCustom) sInvalidColumns = sInvalidColumns + sCustColumn + ",";
                    sInvalidColumns = sInvalidColumns.Substring(0, sInvalidColumns.Length - 1); //Remove last comma
                    throw new Exception(MsgStart + sInvalidColumns + MsgEnd);
                }

                return 1;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                return -1;
            }
            finally
            {

                sInvalidColumns = null;
                MsgStart = null;
                MsgEnd = null;
            }
        }

        /// <summary>
        /// Checks one imported task row against the custom properties of its genealogy key and
        /// records the outcome on the row. Each problem appends a message ending in ';' to EWI,
        /// sets TO_DROP to 1 and sets iHasError to 1, which is never reset here. Relies on table 3
        /// of oDsCustomDetails and on oDtCustomLov, both prepared by the list-based overload.
        /// </summary>
        private void ValidateCustomProperties(ref DataRow oDrTaskRow, ArrayList oArrCustom, ref int iHasError)
        {
            bool IsValid;
            bool IsInvalidValueFound = true;
            int iTaskid = -1;
            int iIsObsolete = 0;
            int iValueLength;
            int iParsedActual;
            int iIndex;
            int iBeforeDecimal;
            int iNegativehirt = 0;
            int iPrecision = 0;
            decimal dSelectedlovValue;
            decimal dTemplovValue;
            string sfractionalPart = string.Empty;
            string sIntegerPart = string.Empty;
            string sError = string.Empty;
            string sErr = string.Empty;
            ArrayList validateArr = new ArrayList(0);
            DateTime sSelectedDate = DateTime.Now;
            DateTime sPLMStoreDate = DateTime.Now;
            DataRow[] oDrCustomColumn = null;
            DataRow[] oDrCustomLovDetails = null;
            DataSet oDSLevel = null;
            try
            {
                // The first ref argument receives the date text and the second the error text;
                // both date variables start from that date.
                if (oTools.GetDate(ref sErr, ref sError) != 1) throw new Exception(sError);
                sSelectedDate = Convert.ToDateTime(sErr);
                sPLMStoreDate = Convert.ToDateTime(sErr);
                // A TASK_ID that is not a whole number leaves iTaskid at 0, and that 0 goes into
                // any list rows recorded.
                int.TryParse(oDrTaskRow["TASK_ID"].ToString().Trim(), out iTaskid);

                // Rows without a genealogy identifier are not checked at all, not even for
                // mandatory values.
                if (oDrTaskRow["Genealogy Identifier"] == System.DBNull.Value || oDrTaskRow["Genealogy Identifier"].ToString().Length <= 0)
                    return;
                oDSLevel = new DataSet();
                sError = string.Empty;
                getCustomeCharsOfTASK(ref oDSLevel, Convert.ToInt32(oDrTaskRow["Genealogy Identifier"].ToString()), ref sError);

                // No definitions for the key, or a key the helper rejected, also ends the method
                // without checking.
                if (!(oDSLevel != null && oDSLevel.Tables.Count > 0) || !(oDSLevel.Tables[0].Rows.Count > 0))
                    return;
                oDrCustomColumn = oDSLevel.Tables[0].Select("OBJ_TYPE_ID=" + oDrTaskRow["Genealogy Identifier"]);
                if (oDrCustomColumn == null || oDrCustomColumn.Length == 0)
                    return;
                foreach (DataRow oDrCustomCols in oDrCustomColumn)
                {
                    int.TryParse(oDrCustomCols["IS_OBSOLETE"].ToString().Trim(), out iIsObsolete);
                    if (iIsObsolete == 1)
                    {
                        continue;
                    }
                    // Obsolete properties and properties the user did not select are skipped, even
                    // when they are mandatory.
                    if (!oArrCustom.Contains(oDrCustomCols["CHAR_NAME"].ToString()))
                    {
                        continue;
                    }
                    string sCustomPropertName = oDrCustomCols["CHAR_NAME"].ToString();

                    string sValueProperty = string.Empty;
                    try
                    {
                        // A selected property with no column in the sheet is an error only when
                        // IS_MANDATORY is 1.
                        if (oDrTaskRow.Table.Columns.Contains(sCustomPropertName))
                        {
                            sValueProperty = oDrTaskRow[sCustomPropertName].ToString();
                        }
                        else
                        {
                            if (int.Parse(oDrCustomCols["IS_MANDATORY"].ToString()) == 1)
                            {
                                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + "Value is mandatory for " + sCustomPropertName + ";";
                                oDrTaskRow["TO_DROP"] = 1;
                                iHasError = 1;
                            }
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + ex.Message + ";";
                        oDrTaskRow["TO_DROP"] = 1;
                        iHasError = 1;
                        continue;
                    }


                    // An empty cell passes unless the property is mandatory; no type or list check
                    // runs on it.
                    if (sValueProperty.Equals(string.Empty))
                    {
                        if (int.Parse(oDrCustomCols["IS_MANDATORY"].ToString()) == 1)
                        {
                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + "Value is mandatory for " + sCustomPropertName + ";";
                            oDrTaskRow["TO_DROP"] = 1;
                            iHasError = 1;
                        }
                        continue;
                    }
                    // DATA_TYPE 1 is checked by length, 0 and 2 as numbers and 3 as a date; other
                    // codes pass unchecked.
                    int intDataType = int.Parse(oDrCustomCols["DATA_TYPE"].ToString());

                    if (int.Parse(oDrCustomCols["LOV_TYPE"].ToString()) == 1)
                    {
                        // Allowed values are looked up for the same property and class; CHAR_ID
                        // and CLASS_ID go into the filter as they are.
                        oDrCustomLovDetails = oDsCustomDetails.Tables[3].Select("CHAR_ID=" + oDrCustomCols["CHAR_ID"] + " AND CLASS_ID=" + oDrCustomCols["CLASS_ID"] + "");

                        // IsInvalidValueFound holds true once a value has matched. It starts
                        // false, so a property with no allowed values is reported as invalid.
                        IsInvalidValueFound = false;

                        if (oDrCustomLovDetails.Length > 0)
                        {
                            sCLovs = null;
                            validateArr.Clear();
                            // A cell may hold several list values separated by commas. Each must
                            // match, and the first one that fails stops the loop.
                            sCLovs = sValueProperty.Split(',');
                            foreach (string chkLovValue in sCLovs)
                            {
                                IsInvalidValueFound = false;

                                // A value repeated in the same cell stops the loop with the flag
                                // still false, so the row gets the invalid-value message.
                                if (validateArr.Contains(chkLovValue.Trim()))
                                {
                                    break;
                                }

                                validateArr.Add(chkLovValue.Trim());

                                // For dates, a value that cannot be parsed stops the loop as
                                // invalid before any comparison.
                                if (intDataType == 3 && DateTime.TryParse(chkLovValue, out sSelectedDate) == false)
                                {

                                    break;
                                }
                                foreach (DataRow oDrTemp in oDrCustomLovDetails)
                                {

                                    // Dates compare by calendar day in en-US dd-MMM-yyyy form, so
                                    // a time of day is ignored. Types 0 and 2 compare as decimals,
                                    // so 1.50 matches a stored 1.5. Other types need the trimmed
                                    // text to match exactly, including case.
                                    if (intDataType == 3)
                                    {
                                        DateTime.TryParse(oDrTemp["LOV_VALUE"].ToString(), out sPLMStoreDate);
                                        if (sSelectedDate.ToString("dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US")).Trim() == sPLMStoreDate.ToString("dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US")).Trim()) IsInvalidValueFound = true;
                                    }
                                    else if (intDataType == 0 || intDataType == 2)
                                    {
                                        if (decimal.TryParse(chkLovValue.Trim(), out dSelectedlovValue) && decimal.TryParse(oDrTemp["LOV_VALUE"].ToString().Trim(), out dTemplovValue) && dSelectedlovValue == dTemplovValue) IsInvalidValueFound = true;
                                    }
                                    else if (oDrTemp["LOV_VALUE"].ToString().Trim().Equals(chkLovValue.Trim()))
                                    {
                                        IsInvalidValueFound = true;
                                    }

                                    if (IsInvalidValueFound)
                                    {
                                        // Each matched value adds one CHAR_LOV row with the task
                                        // ID, the revision in iTasRevNo and the matched LOV_ID.
                                        // Rows added before a later value fails stay in the table.
                                        oNewRow = oDtCustomLov.NewRow();
                                        oNewRow["OBJECT"] = Enumerators.Objects.TASK;
                                        oNewRow["OBJECT_REV_NO"] = iTasRevNo;
                                        oNewRow["OBJECT_ID"] = iTaskid;
                                        oNewRow["CHAR_ID"] = oDrTemp["CHAR_ID"];
                                        oNewRow["LOV_ID"] = oDrTemp["LOV_ID"];
                                        oDtCustomLov.Rows.Add(oNewRow);
                                        break;
                                    }
                                }
                                if (!IsInvalidValueFound)
                                {
                                    break;
                                }

                            }

                            // Reported once per property, whichever of its values failed.
                            if (!IsInvalidValueFound)
                            {
                                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Char Value is LOV and has invalid  value;";
                                oDrTaskRow["TO_DROP"] = 1;
                                iHasError = 1;

                            }
                        }
                        else if (!IsInvalidValueFound)
                        {
                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Char Value is LOV and has invalid  value;";
                            oDrTaskRow["TO_DROP"] = 1;
                            iHasError = 1;
                        }
                    }
                    else
                    {

                        switch (intDataType)
                        {

                            case 1:


                                // Text is checked only by character count against FIELD_SIZE.
                                iValueLength = int.Parse(oDrCustomCols["FIELD_SIZE"].ToString());
                                if (sValueProperty.Length > iValueLength)
                                {
                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Text length is greater than the defined length [" + iValueLength + "];";
                                    oDrTaskRow["TO_DROP"] = 1;
                                    iHasError = 1;
                                }
                                break;
                            case 0:
                            case 2:
                                if (!Tools.IsNumeric(sValueProperty))
                                {
                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ": Must be numeric;";
                                    oDrTaskRow["TO_DROP"] = 1;
                                    iHasError = 1;
                                }
                                else
                                {
                                    iValueLength = int.Parse(oDrCustomCols["FIELD_SIZE"].ToString());

                                    // Only the first '.' splits the value into integer and
                                    // fraction parts.
                                    iIndex = sValueProperty.IndexOf('.');

                                    if (intDataType == 2 && iIndex >= 0)
                                        iNegativehirt = 1;
                                    else
                                        iNegativehirt = 0;
                                    if (iIndex >= 0)
                                    {
                                        sfractionalPart = sValueProperty.Substring(iIndex + 1, sValueProperty.Length - iIndex - 1);
                                        sIntegerPart = sValueProperty.Substring(0, iIndex);
                                    }
                                    if (iIndex >= 0)
                                    {
                                        // The digits allowed before the point are FIELD_SIZE minus
                                        // DECIMAL_SIZE. With 10 and 2, 123.456 fails on its three
                                        // fraction digits, and 123456789.5 fails because its nine
                                        // integer digits exceed eight.
                                        iPrecision = int.Parse(oDrCustomCols["DECIMAL_SIZE"].ToString());
                                        iBeforeDecimal = iValueLength - iPrecision;

                                        if (sfractionalPart.Length > iPrecision)
                                        {
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Number of digits after the decimal point is greater than the defined length [" + iPrecision + "];";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                        else if (intDataType == 2 && iBeforeDecimal < iIndex)
                                        {
                                            // When the integer part parses to zero, as in 00.5
                                            // with one place allowed, the cell is rewritten to the
                                            // fraction alone, .5, instead of being reported.
                                            if (int.TryParse(sIntegerPart, out iNegativehirt) && iNegativehirt == 0)
                                            {
                                                oDrTaskRow[sCustomPropertName] = "." + sfractionalPart;
                                            }
                                            else
                                            {
                                                // The sign is dropped before counting digits, so
                                                // with FIELD_SIZE 5 and DECIMAL_SIZE 2, -123.4
                                                // passes its limit of three.
                                                iNegativehirt = Math.Abs(iNegativehirt);
                                                if (sIntegerPart.Trim().TrimStart('-', '+').TrimStart('0').Length > iBeforeDecimal)
                                                {
                                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Number of digits before the decimal point is greater than the defined length [" + iBeforeDecimal + "];";
                                                    oDrTaskRow["TO_DROP"] = 1;
                                                    iHasError = 1;
                                                }
                                            }



                                        }
                                        else if (intDataType == 0)
                                        {

                                            // Type 0 rejects any value with a point once the
                                            // fraction fits DECIMAL_SIZE; a longer fraction gets
                                            // the fraction message instead.
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ": does not allow decimel values;";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (intDataType == 2)
                                        {

                                            // Without a point, type 2 counts every character, so a
                                            // leading minus sign uses one of the places before the
                                            // point.
                                            iPrecision = int.Parse(oDrCustomCols["DECIMAL_SIZE"].ToString());
                                            iBeforeDecimal = iValueLength - iPrecision;
                                            if (sValueProperty.Length > iBeforeDecimal)
                                            {
                                                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Number of digits before the decimal point is greater than the defined length [" + iBeforeDecimal + "];";
                                                oDrTaskRow["TO_DROP"] = 1;
                                                iHasError = 1;
                                            }

                                        }
                                        else if (sValueProperty.Length > iValueLength)
                                        {
                                            // Type 0 values longer than FIELD_SIZE are checked
                                            // again without their sign, so -1234 passes a size of
                                            // 4. A value that does not fit an int fails.
                                            IsValid = int.TryParse(sValueProperty.ToString(), out iParsedActual);
                                            iParsedActual = Math.Abs(iParsedActual);

                                            if (IsValid == false || iParsedActual.ToString().Length > iValueLength)
                                            {
                                                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Numeric Value length is greater than the defined length [" + iValueLength + "];";
                                                oDrTaskRow["TO_DROP"] = 1;
                                                iHasError = 1;
                                            }


                                        }
                                    }
                                }
                                break;
                            case 3:
                                // Only parsing in the current culture is checked; the cell's text
                                // is not reformatted.
                                if (!DateTime.TryParse(sValueProperty, out sSelectedDate))
                                {
                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCustomPropertName + ":Must be a valid date;";
                                    oDrTaskRow["TO_DROP"] = 1;
                                    iHasError = 1;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                return;

            }
            catch (Exception Ex)
            {
                // Any exception, such as an empty DATA_TYPE that int.Parse rejects, is recorded on
                // the row like a validation error.
                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + Ex.Message + ";";
                oDrTaskRow["TO_DROP"] = 1;
                iHasError = 1;
                return;
            }
            finally
            {
                sfractionalPart = null;
                sIntegerPart = null;
                sError = null;

                sErr = null;
                validateArr = null;

                oDrCustomColumn = null;
                oDrCustomLovDetails = null;
                oDSLevel = null;
            }
        }

        /// <summary>
        /// Converts the document and sheet number columns to text when the reader gave them another
        /// type, such as numeric for a column holding only numbers. DOC_NO, VENDOR_DOC_NO,
        /// CLIENT_DOC_NO and SHEET_NO are each converted only if present and not already strings.
        /// An error is logged and skips the remaining conversions.
        /// </summary>
        private void ConvertColumnToString(ref DataSet oDsString)
        {
            try
            {
                if (oDsString.Tables[0].Columns.Contains("DOC_NO") && oDsString.Tables[0].Columns["DOC_NO"].DataType != typeof(System.String)) ColumnToString(ref oDsString, "DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("VENDOR_DOC_NO") && oDsString.Tables[0].Columns["VENDOR_DOC_NO"].DataType != typeof(System.String)) ColumnToString(ref oDsString, "VENDOR_DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("CLIENT_DOC_NO") && oDsString.Tables[0].Columns["CLIENT_DOC_NO"].DataType != typeof(System.String)) ColumnToString(ref oDsString, "CLIENT_DOC_NO");
                if (oDsString.Tables[0].Columns.Contains("SHEET_NO") && oDsString.Tables[0].Columns["SHEET_NO"].DataType != typeof(System.String)) ColumnToString(ref oDsString, "SHEET_NO");
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ConvertColumnToString", this.Name, " frmExportToWBS");
            }

        }

        /// <summary>
        /// Copies sActCol into a new column, removes the original and gives the copy its name, so
        /// the column moves to the end of the table. The copy has the default string type, so a
        /// numeric 1001 becomes the text 1001. The temporary name is DOC_NO_DUMMY whichever column
        /// is converted, and AcceptChanges clears the row changes the copy made.
        /// </summary>
        private void ColumnToString(ref DataSet oDsString, string sActCol)
        {
            try
            {
                oDsString.Tables[0].Columns.Add("DOC_NO_DUMMY");
                foreach (DataRow oDR in oDsString.Tables[0].Rows)
                {
                    oDR["DOC_NO_DUMMY"] = oDR[sActCol];
                }
                oDsString.Tables[0].Columns.Remove(sActCol);
                oDsString.Tables[0].Columns["DOC_NO_DUMMY"].ColumnName = sActCol;
                oDsString.AcceptChanges();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ColumnToString", this.Name, " frmExportToWBS");
            }
        }

        // Function returns 1 if there are Tasks under eObjectType
        public int Task_Has_Objects(int viTaskID, Enumerators.WorkBreakdown.SelectedItem eObjectType)
        {
            int iRet = -1;
            string sErr1 = "";
            string[] sSql = new string[1];
            DataSet oDs1 = new DataSet();
            try
            {
                // For TASK, links of any object type count; for other items only links whose
                // OBJECT_TYPE equals the item's integer value. Only LINK_TYPE 0 rows are counted
                // in both cases.
                if (eObjectType == Enumerators.WorkBreakdown.SelectedItem.TASK)
                { sSql[0] = "*, SELECT count(*) FROM WBS_OBJECTS WHERE  TASK_ID = " + viTaskID + " AND LINK_TYPE = 0 "; }
                else sSql[0] = "*, SELECT count(*) FROM WBS_OBJECTS WHERE  TASK_ID = " + viTaskID + " AND OBJECT_TYPE = " + (int)eObjectType + " AND LINK_TYPE = 0 ";
                iRet = oTools.GetData(oTools.Native, sSql, ref oDs1, ref sErr1);
                // A failed query returns GetData's own status, so callers can receive values other
                // than 0 and 1.
                if (iRet != 1)
                {
                    return iRet;
                }
                if (oDs1 != null && oDs1.Tables.Count > 0 && oDs1.Tables[0].Rows.Count > 0)
                {
                    if (Convert.ToInt32(oDs1.Tables[0].Rows[0][0].ToString()) > 0)
                    {
                        iRet = 1;
                        return iRet;
                    }
                    // A count of zero gives 0, as does an empty result.
                    iRet = 0;
                }
                else
                {
                    iRet = 0;
                    return iRet;
                }
                return iRet;

            }

            catch (Exception Ex)
            {
                // An exception returns the status held at that moment, which is -1 if GetData was
                // not reached.
                sErr1 = Ex.Message;
                return iRet;
            }

        }
    }
}
