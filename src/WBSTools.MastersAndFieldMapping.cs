/*
 * The partial class backs the Import Wizard's WBS steps. It loads lookup lists from the database
 * into one DataSet under short table names, and splits an Excel sheet's columns into task and
 * document mapping lists. It links Wrench fields to those columns by caption, checks that the
 * mandatory task fields are linked, and builds the column layout used for WBS export. The class
 * fields iPackageBasedProgress, iWbsID and oTools are shared across methods.
 * InitializeFieldMapping fills the SL_NO values that AutoLinkFields writes into LINK, and
 * ValidateTaskFields reads LINK; the RULE_NAMES master table feeds the per-rule export columns.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Data;
using WMsg;
using SpreadsheetGear;

using Shared;
using ImportWizard;

#endregion

namespace ImportWizard
{
    /// <summary>
    /// This class performs all WBS based methods
    /// This class is used for getting data into Import Wizard.
    /// </summary>
    
    public partial class WBSTools
    {
        #region  /// Method which retrieves all the master tables 

        /// <summary>
        /// Retrieves all the master tables which are required by the Import Wizard Utility.
        /// </summary>
        /// <param name="iOrderId">iOrderId - order id against which import operation is being performed</param>
        /// <param name="oDsMasters">DataSet object in which data retrieved is populated into specific tables</param>
        /// <returns>1 if no error occurred while retrieving data and -1 for failure</returns>
        public int GetWBSMasterDetails(int iOrderId, ref DataSet oDsMasters, bool bBasic, ref string rsErr, int iGeno_key = 0)
        {
            // Receives the status from oTools.GetData; the method itself returns 1 or -1 directly,
            // so this value only decides whether the query step failed.
            int iRetVal = -1;
            // Local and set to 1, so the test before slot 13 picks the query that reads the
            // revision series attached to the order.
            int iDefRevId = 1;
            string sSql = String.Empty;          
            // Replaced below; the final length must equal the number of queries filled in, because
            // each slot becomes one result table that is renamed by index.
            string[] sSelect = new string[1];

            // Basic mode needs the task genealogy query plus, when iPackageBasedProgress is 0, the
            // summary WBS code query, giving 2 slots, otherwise 1.
            if (bBasic)
            {
                if (iPackageBasedProgress == 0)
                    sSelect = new string[2];
                else
                    sSelect = new string[1];
            }
            else if (!bBasic)
            {
                // Full mode has 21 fixed queries (slots 0 to 20) plus the same optional WBS code
                // query, giving 22 slots when iPackageBasedProgress is 0, otherwise 21.
                if (iPackageBasedProgress == 0)
                    sSelect = new string[22];
                else
                    sSelect = new string[21];
            }

            try
            {
                // The caller's DataSet reference is replaced before any query runs, so after a
                // failure the ref argument points at this new, possibly partly filled set, not the
                // one passed in.
                oDsMasters = new DataSet();

                // Slot 0 is used by both modes: task genealogy strings (OBJECT=1) in ascending
                // order, later renamed "IP".
                sSelect[0] = @" *, SELECT GENEALOGY_STRING  AS TASK_GENEALOGY FROM GENEALOGY WHERE OBJECT=1  AND LEVEL_NUMBER >= 0 ORDER BY GENEALOGY_STRING ASC ";

                if (!bBasic)
                {
                    // Slots 1 to 20 are filled only in full mode; each slot index has to stay in
                    // step with the Tables index used when renaming after the query.
                    sSelect[1] = "*, SELECT TASK_CHAR_GROUP FROM WBS_TASK_CHAR_GROUP";
                    sSelect[2] = "*, SELECT LOGIN_NAME FROM USER_MSTR WHERE USERDISABLED<>1 ORDER BY LOGIN_NAME ASC";
                    // Slots 3 and 4 are limited to the order passed in, as are the area, approval
                    // status, rule set and system group queries below.
                    sSelect[3] = "*, SELECT SYSTEM_CODE FROM ORDER_SYSTEM WHERE ORDER_ID=" + iOrderId + " ORDER BY DESCRIPTION ASC";
                    sSelect[4] = "*, SELECT PART_ID FROM ORDER_SYSTEM WHERE ORDER_ID=" + iOrderId ;

                    // A positive iGeno_key narrows the document genealogy list to one branch; zero
                    // or negative lists all of it.
                    if (!(iGeno_key > 0))
                    {
                        // Without a key: every OBJECT=0 node that is not the parent of another
                        // OBJECT=0 node and has a DP_LEVEL_DOC row whose CORR_SOURCE is not 1 and
                        // GENO_CORRES is 0, with NULL counted as 0 for both.
                        sSelect[5] = @"*,SELECT GENEALOGY_STRING AS DOCUMENT_GENEALOGY FROM GENEALOGY G INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY = G.GENO_KEY " +
                                     "  AND ISNULL(CORR_SOURCE,0)<>1 AND ISNULL(DP.GENO_CORRES,0)=0 WHERE G.GENO_KEY  NOT IN (SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=0) AND OBJECT=0  ORDER BY GENEALOGY_STRING ASC";
                    }         
                    else
                    {
                        // With a key, the recursive CTE starts at that node and follows
                        // PARENT_GENO_KEY downward to every descendant. It keeps those with a
                        // DP_LEVEL_DOC row that are not parents of an OBJECT=0 node. The
                        // CORR_SOURCE and GENO_CORRES conditions of the other branch are not part
                        // of this query.
                        sSelect[5] = @"*, ;WITH CTE AS (SELECT GENO_KEY,PARENT_GENO_KEY,GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=" + iGeno_key + @"
                                          UNION ALL 
                                          SELECT G.GENO_KEY,G.PARENT_GENO_KEY,G.GENEALOGY_STRING FROM GENEALOGY G
                                          INNER JOIN CTE C ON G.PARENT_GENO_KEY=C.GENO_KEY 
                                          )SELECT GENEALOGY_STRING FROM CTE INNER JOIN DP_LEVEL_DOC D ON CTE.GENO_KEY = D.GENO_KEY WHERE CTE.GENO_KEY NOT IN (SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=0) ORDER BY GENEALOGY_STRING ASC";
                    }

                    sSelect[6] = "*, SELECT DESCR FROM DOC_ORG_MSTR ORDER BY DESCR ASC";
                    // Customers, vendors, other units and disciplines are merged into one CODE
                    // column formatted as code(name); UNION drops identical entries across the
                    // four sources.
                    sSelect[7] = "*, SELECT CUSTOMER_CODE + '(' + NAME + ')' AS CODE FROM CUSTOMER_MSTR UNION SELECT VENDOR_CODE + '(' + VENDOR_NAME+ ')' AS CODE FROM VENDOR_HDR_MST UNION SELECT OTHER_UNIT_CODE + '(' + OTHER_UNIT_NAME + ')' AS CODE FROM OTHUNIT_HDR_MSTR UNION SELECT DISPLN_CODE + '(' + DISPLN_NAME + ')' AS CODE FROM DISCIPLINE_MSTR ORDER BY CODE ASC ";
                    sSelect[8] = "*, SELECT APR_REQ_CODE FROM DOC_APR_REQ_CODES_MSTR ORDER BY APR_REQ_CODE ASC";
                    // Only status codes mapped to the customer recorded on this order are listed.
                    sSelect[9] = "*, SELECT CUSTOMER_APPR_MAP.APP_STAT_CODE FROM ORDER_MASTER INNER JOIN CUSTOMER_APPR_MAP " +
                                 " ON ORDER_MASTER.CUSTOMER = CUSTOMER_APPR_MAP.CUSTOMER_CODE WHERE  ORDER_MASTER.ORDER_ID=" + iOrderId + " ORDER BY CUSTOMER_APPR_MAP.APP_STAT_CODE ASC";
                    // If any team is assigned to module 1 in WF_MODULE_MANGER, only active
                    // (STATUS=1) teams linked to module 1 are listed; otherwise all active teams.
                    // Teams with WF_ID 1 are left out either way.
                    sSelect[10] = "*, IF EXISTS (SELECT WF_TEAM_ID FROM WF_MODULE_MANGER WHERE MODULE_ID=1) SELECT WF_TEAM_NAME FROM WF_TEAM_MST WTM INNER JOIN WF_MODULE_MANGER WM ON "
                    + " WTM.WF_TEAM_ID=WM.WF_TEAM_ID WHERE  STATUS=1 AND WF_ID <>1 AND WM.MODULE_ID =1 ORDER BY WF_TEAM_NAME ASC "
                   + " ELSE SELECT WF_TEAM_NAME FROM WF_TEAM_MST "
                   + " WHERE  STATUS=1 AND WF_ID <>1 ORDER BY WF_TEAM_NAME ASC";
                    sSelect[11] = "*, SELECT SHT_DESC FROM DOC_SIZE_MSTR ORDER BY SHT_DESC ASC";
                    // Each area comes back as description followed by its code in parentheses,
                    // under the alias AREA DESCRIPTION(AREA CODE).
                    sSelect[12] = "*, SELECT AREA_DESCRIPTION +'('+ AREA_CODE +')' AS 'AREA DESCRIPTION(AREA CODE)' FROM ORDER_AREA WHERE ORDER_ID=" + iOrderId + " ORDER BY AREA_DESCRIPTION ASC";

                    // A positive iDefRevId lists the external revision numbers of the order's own
                    // revision series; otherwise the series comes from the REV_SERIES_ID in
                    // CONFIG_DOC, with NULL read as 0.
                    if (iDefRevId > 0)
                        sSelect[13] = "*, SELECT REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO FROM ORDER_MASTER INNER JOIN " +
                                                   "   REV_SERIES_DTL_MSTR ON ORDER_MASTER.REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID " +
                                                   "   INNER JOIN REV_SERIES_HDR_MST ON REV_SERIES_DTL_MSTR.REV_SERIES_ID = REV_SERIES_HDR_MST.REV_SERIES_ID" +
                                                   "  WHERE ORDER_MASTER.ORDER_ID =" + iOrderId;
                    else
                        sSelect[13] = "*, SELECT REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR,REV_SERIES_HDR_MST WHERE " +
                                      "REV_SERIES_DTL_MSTR.REV_SERIES_ID= (SELECT isnull(REV_SERIES_ID,0)  AS ICOUNT FROM CONFIG_DOC) AND  " +
                                      "REV_SERIES_HDR_MST.REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID";

                    // Part genealogy nodes (OBJECT=2) that are not the parent of another part
                    // node, in ascending order.
                    sSelect[14] = "*, SELECT GENEALOGY_STRING AS PART_GENEALOGY FROM GENEALOGY WHERE GENO_KEY NOT IN (SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=2) AND OBJECT=2 ORDER BY GENEALOGY_STRING ASC";
                    sSelect[15] = "*,SELECT DISTINCT RULE_SET_NAME AS RULE_SET_NAME FROM ORDER_RULE_SET_MSTR WHERE ORDER_ID=" + iOrderId;
                    // Slot 16 becomes RULE_NAMES. Its DESCRIPTION is rule set name, a dash, then
                    // rule description, and its PROGRESS_VALUE_TYPE drives the per-rule columns in
                    // GetWBSExportColumnsDetails. Rows are ordered by rule set and SL_NO, so those
                    // export columns follow that order.
                    sSelect[16] = "*,SELECT DISTINCT ORS.RULE_SET_NAME+'-'+ OWT.RULE_DESCRIPTION AS DESCRIPTION,"
                                 + @"SL_NO,OWT.RULE_SET_ID, ORS.RULE_SET_NAME,OWT.RULE_ID,OWT.RULE_DESCRIPTION AS RULE_NAME,ORS.PROGRESS_VALUE_TYPE 
                        FROM ORDER_RULE OWT 
                        INNER JOIN ORDER_RULE_SET_MSTR ORS  ON OWT.RULE_SET_ID = ORS.RULE_SET_ID
                        WHERE ORS.ORDER_ID= " + iOrderId + " ORDER BY OWT.RULE_SET_ID,SL_NO";
                    sSelect[17] = "*, SELECT DISTINCT GROUP_DESC FROM PART_GROUP_MSTR LEFT JOIN ORDER_SYSTEM ON PART_GROUP_MSTR.GROUP_CODE = ORDER_SYSTEM.SYSTEM_CODE WHERE ORDER_ID=" + iOrderId + "ORDER BY GROUP_DESC ASC";
                    // Same area list as slot 12 but without a column alias.
                    sSelect[18] = "*, SELECT AREA_DESCRIPTION +'('+ AREA_CODE +')'  FROM ORDER_AREA WHERE ORDER_ID=" + iOrderId + " ORDER BY AREA_DESCRIPTION ASC";
                    sSelect[19] = "*,SELECT UOM FROM UOM_MSTR ORDER BY UOM ASC";
                    // Same team logic as slot 10, applied to module 0 instead of module 1.
                    sSelect[20] = @"*, IF EXISTS (SELECT WF_TEAM_ID FROM WF_MODULE_MANGER WHERE MODULE_ID=0) SELECT WF_TEAM_NAME FROM WF_TEAM_MST DOC_WF_TEAM_MST INNER JOIN WF_MODULE_MANGER WM ON 
                               DOC_WF_TEAM_MST.WF_TEAM_ID=WM.WF_TEAM_ID WHERE  STATUS=1 AND WF_ID <>1 AND WM.MODULE_ID =0 ORDER BY WF_TEAM_NAME ASC 
                              ELSE SELECT WF_TEAM_NAME FROM WF_TEAM_MST  
                              WHERE  STATUS=1 AND WF_ID <>1 ORDER BY WF_TEAM_NAME ASC";
                    
                    // Codes of summary rows (IS_SUMMARY = 1) for the class field iWbsID; added
                    // only when iPackageBasedProgress is 0, which is why the full array has 22
                    // slots in that case.
                    if (iPackageBasedProgress == 0)
                        sSelect[21] = "*,SELECT WBS_CODE FROM WBS_DETAILS  with(nolock) WHERE WBS_ID = " + iWbsID + " AND IS_SUMMARY = 1 ORDER BY WBS_CODE ASC ";
                
                }
                if (bBasic)
                {
                    // Basic mode puts the same WBS code query in slot 1, the second slot of its
                    // 2-slot array.
                    if (iPackageBasedProgress == 0)
                        sSelect[1] = "*,SELECT WBS_CODE FROM WBS_DETAILS with(nolock) WHERE WBS_ID = " + iWbsID + " AND IS_SUMMARY = 1 ORDER BY WBS_CODE ASC";
                }
                

                // Runs every slot against oTools.Native and fills oDsMasters; as the check below
                // relies on, a status of 1 means success and rsErr carries the error text
                // otherwise.
                iRetVal = oTools.GetData(oTools.Native,  sSelect, ref oDsMasters, ref rsErr);

                // Any other status is turned into an exception, so the catch block reports it
                // through rsErr and the method returns -1.
                if (iRetVal != 1)
                    throw new Exception(rsErr);

                // Renaming assumes the tables come back in array order, so Tables[i] holds the
                // result of sSelect[i].
                if (bBasic)
                {
                    oDsMasters.Tables[0].TableName = "IP";
                    if (iPackageBasedProgress == 0)
                        oDsMasters.Tables[1].TableName = "WBSCode";
                     
                }

                if (!bBasic)
                {
                    // Callers look these tables up by the names set here; changing a name or a
                    // slot order has to be matched wherever the table is read.
                    oDsMasters.Tables[0].TableName = "IP";
                    oDsMasters.Tables[1].TableName = "IO";
                    oDsMasters.Tables[2].TableName = "IN";
                    oDsMasters.Tables[3].TableName = "IM";
                    oDsMasters.Tables[4].TableName = "IL";
                    oDsMasters.Tables[5].TableName = "IK";
                    oDsMasters.Tables[6].TableName = "IJ";
                    oDsMasters.Tables[7].TableName = "II";
                    oDsMasters.Tables[8].TableName = "IH";
                    oDsMasters.Tables[9].TableName = "IG";
                    oDsMasters.Tables[10].TableName = "IF";
                    oDsMasters.Tables[11].TableName = "IE";
                    oDsMasters.Tables[12].TableName = "ID";
                    oDsMasters.Tables[13].TableName = "IC";
                    oDsMasters.Tables[14].TableName = "IB";
                    oDsMasters.Tables[15].TableName = "IA";
                    // The rule list keeps a descriptive name because GetWBSExportColumnsDetails
                    // looks it up as RULE_NAMES.
                    oDsMasters.Tables[16].TableName = "RULE_NAMES";
                    oDsMasters.Tables[17].TableName = "HZ";
                    oDsMasters.Tables[18].TableName = "HY";
                    oDsMasters.Tables[19].TableName = "UOM";
                    oDsMasters.Tables[20].TableName = "IQ";

                    // A WBSCode table exists only when iPackageBasedProgress is 0, in both modes.
                    if (iPackageBasedProgress == 0)
                        oDsMasters.Tables[21].TableName = "WBSCode";
                   
                }
                return 1;
            }
            catch (Exception e)
            {
                // Holds whichever message ended the run: the query error rethrown from rsErr, or
                // an index error if fewer tables came back than are renamed above.
                rsErr = e.Message;
                return -1;
            }
            finally
            {
                sSelect = null;
            }
        }

        #endregion
        #region  /// Method which Initializes the new mappings table
        /// <summary>
        /// This method fills the task and document column tables of the Import Wizard Field Mapping with the Excel sheet columns,
        /// split at the passed start column index.
        /// </summary>
        /// <param name="oDsExcelClone">DataSet object in which imported Excel sheet is populated</param>
        /// <param name="iStartIndex">Column index from which the document columns start</param>
        /// <param name="iLastIndex">Filled with the number of columns of the Excel sheet</param>
        /// <param name="sErr">string which will be filled if any error occurred</param>
        /// <returns>1 if success else -1</returns>
        public int InitializeFieldMapping(ref DataSet oDsExcelClone, int iStartIndex, ref int iLastIndex, ref string sErr)
        {
            DataTable oDtWrench;
            DataTable oDtExcel;
            DataRow oDrNewRow;
            DataColumn oDc;

            try
            {
                // Both target tables must already exist in the DataSet; a missing name gives null
                // from the indexer, and the Rows.Clear call then throws, reported as -1.
                oDtWrench = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"];
                oDtExcel = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"];

                // Clearing first makes each call rebuild both lists instead of appending to
                // earlier ones.
                oDtWrench.Rows.Clear();
                oDtExcel.Rows.Clear();

                // A negative start index leaves both lists empty and returns 1 without setting
                // iLastIndex or calling AcceptChanges.
                if (iStartIndex < 0)
                    return 1;
                // The task list takes columns from ordinal 0 through iStartIndex inclusive; the
                // loop stops at the first column past it.
                for (int X = 0; X < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; X++)
                {
                    oDc = oDsExcelClone.Tables["EXCEL_SHEET"].Columns[X];
                    if (oDc.Ordinal > iStartIndex)
                        break;

                    oDrNewRow = oDtWrench.NewRow();

                    // SL_NO is the 1-based column position; AutoLinkFields copies it into LINK,
                    // and ValidateTaskFields treats any value above 0 as linked.
                    oDrNewRow["SL_NO"] = oDc.Ordinal + 1; 
                    oDrNewRow["EXCEL_COLUMN_NAME"] = oDc.ColumnName;
                    oDrNewRow["EXCEL_COLUMN_CAPTION"] = oDc.Caption;

                    oDtWrench.Rows.Add(oDrNewRow);
                }

                // The document list takes columns from iStartIndex to the last one. Example: 6
                // columns with iStartIndex 3 gives task SL_NO 1 to 4 and document SL_NO 4 to 6.
                for (int X = 0; X < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; X++)
                {
                    oDc = oDsExcelClone.Tables["EXCEL_SHEET"].Columns[X];
                    if (oDc.Ordinal < iStartIndex )
                        continue;

                    oDrNewRow = oDtExcel.NewRow();

                    oDrNewRow["SL_NO"] = oDc.Ordinal + 1;
                    oDrNewRow["EXCEL_COLUMN_NAME"] = oDc.ColumnName;
                    oDrNewRow["EXCEL_COLUMN_CAPTION"] = oDc.Caption;

                    oDtExcel.Rows.Add(oDrNewRow);
                }

                // Set to the column count, one past the last ordinal; with 6 columns this is 6.
                iLastIndex = oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count;
                // Commits the added rows so both lists start in the Unchanged state.
                oDsExcelClone.AcceptChanges();
                return 1;
            }
            catch (Exception oE)
            {
                // The message text from MsgManager is put before the exception's own message.
                sErr = MsgManager.GetMessage("M_6220") + oE.Message;
                return -1;
            }
            finally
            {
                oDrNewRow = null;
                oDtWrench = null;
                oDtExcel = null;
                oDc = null;
            }
        }
        #endregion
        #region /// Method for fixing which excel column should be linked with Wrench task columns.
        /// <summary>
        /// This method automatically links Excel fields with Wrench Task and Document fields if their captions match.
        /// </summary>
        /// <param name="oDsExcelClone">DataSet object in which already imported data is present</param>
        /// <param name="sErr">string which will be filled if any error occurred</param>
        /// <returns>1 if success else -1</returns>
        public int AutoLinkFields(ref DataSet oDsExcelClone, ref string sErr)
        {
            // Selects the pass: 1 uses the TASK tables and 2 the DOC tables; the do-while with
            // ++iTemp <= 2 runs exactly these two passes.
            int iTemp = 1;
            DataRow[] oDrResult;
            DataTable oDtExcelCaption;
            DataRow dr = null;
            try
            {
                do
                {
                    // A fresh copy is taken per pass so captions blanked after a match change only
                    // the copy, and the EXCEL_*_COLUMNS tables keep their captions; CaseSensitive
                    // false makes Select ignore case.
                    oDtExcelCaption = oDsExcelClone.Tables["EXCEL_" + (iTemp == 1 ? "TASK" : "DOC") + "_COLUMNS"].Copy();
                    oDtExcelCaption.CaseSensitive = false;

                    // Wrench rows are processed in table order, so an earlier row claims a
                    // matching Excel column before a later row can.
                    for (int X = 0; X < oDsExcelClone.Tables["WRENCH_" + (iTemp == 1 ? "TASK" : "DOC") + "_TABLE"].Rows.Count; X++)
                    {
                        dr = oDsExcelClone.Tables["WRENCH_" + (iTemp == 1 ? "TASK" : "DOC") + "_TABLE"].Rows[X];

                        try
                        {
                            // LINK is reset first, so a field with no match ends up unlinked even
                            // if an earlier run had linked it.
                            dr["LINK"] = DBNull.Value;

                            // The Wrench caption "Area Code" is matched against the Excel caption
                            // "Area Description(Area Code)"; every other caption is looked up as
                            // is. In both cases the caption first goes through oTools.CompileSQL.
                            if (oTools.CompileSQL(dr["CAPTION"].ToString().Trim()) == "Area Code")
                                oDrResult = oDtExcelCaption.Select("TRIM(EXCEL_COLUMN_CAPTION) = 'Area Description(Area Code)'");
                            else
                                oDrResult = oDtExcelCaption.Select("TRIM(EXCEL_COLUMN_CAPTION) = '" + oTools.CompileSQL(dr["CAPTION"].ToString().Trim()) + "'");

                            // The first match wins. LINK takes its SL_NO, and its caption is
                            // blanked so the same Excel column cannot link a second field in this
                            // pass. Example: Wrench rows "Remarks" and "REMARKS" with one Excel
                            // column "Remarks" at SL_NO 5 give LINK 5 to the first and leave the
                            // second null.
                            if (oDrResult.Length != 0)
                            {                              
                                dr["LINK"] = oDrResult[0]["SL_NO"];
                                oDrResult[0]["EXCEL_COLUMN_CAPTION"] = "";
                            }
                        }
                        catch (System.Exception oE)
                        {
                            // An error on any row ends the whole method; rows already processed
                            // keep their new LINK values, but AcceptChanges is skipped.
                            throw new Exception(oE.Message);
                        }
                    }
                }
                while (++iTemp <= 2);

                // Commits the LINK values written in both passes.
                oDsExcelClone.AcceptChanges();
                return 1;
            }
            catch (Exception oE)
            {
                sErr = oE.Message;
                return -1;
            }
            finally
            {
                oDrResult = null;
                oDtExcelCaption = null;
                dr = null;
            }
        }
        #endregion
        #region /// Method for validating linkages of mandatory Task columns.
        /// <summary>
        /// This method validates if all the mandatory fields of task are linked or not.
        /// </summary>
        /// <param name="oDsExcelClone">DataSet object in which already imported data is present</param>
        /// <param name="sErr">string which will be filled if any error occurred</param>
        /// <returns>true if success else false</returns>
        public bool ValidateTaskFields(DataSet oDsExcelClone, ref string sErr)
        {
            DataRow[] oDrResult;
            DataTable oDtFieldList;
            DataRow dr;

            try
            {
                // Rows.Find needs a primary key on WRENCH_TASK_TABLE; without one Find throws, and
                // the method returns false.
                oDtFieldList = oDsExcelClone.Tables["WRENCH_TASK_TABLE"];

                // The three mandatory fields are fetched by key value. A key not in the table
                // gives a null row, and reading LINK from it throws, which is reported as an
                // unassigned property.
                oDrResult = new DataRow[] {oDtFieldList.Rows.Find("TASK_SL_NO\\W")  , oDtFieldList.Rows.Find("TASK_NAME\\W")
                                            ,oDtFieldList.Rows.Find("TASK_GENEALOGY\\W")
                                            };

                for (int X = 0; X < oDrResult.Length; X++)
                {
                    dr = oDrResult[X];

                    try
                    {
                        // A field counts as linked only when LINK is not DBNull and parses to an
                        // integer above 0. LINK 4 passes, 0 fails, and non-numeric text makes
                        // int.Parse throw, which is reported the same way.
                        if (dr["LINK"] == DBNull.Value || !(int.Parse(dr["LINK"].ToString()) > 0))
                        {
                            // The caption of the failing field is added to the message so the user
                            // can see which column to link.
                            throw new Exception(oTools.GetMessage("Some mandatory fields of task are not linked.", 2100024, true) + "\n\nColumn Name : " + dr["CAPTION"].ToString());
                        }
                    }
                    catch (Exception eX)
                    {
                        // Wraps the inner message with a fixed prefix; checking stops at the first
                        // failing field, so later fields are not examined.
                        throw new Exception("Some Non Custom Wrench Task properties are unassigned.\nProperty : " + eX.Message);
                    }
                }
            }
            catch (Exception oE)
            {
                // sErr receives the MsgManager text for "M_7020" followed by the wrapped message.
                sErr = MsgManager.GetMessage("M_7020") + oE.Message;
                return false;
            }
            finally
            {
                oDrResult = null;
                oDtFieldList = null;
                dr = null;
            }

            // Reached only when all three mandatory fields passed the link check.
            return true;
        }
        #endregion
        /// <summary>
        /// Builds an empty export table schema with fixed columns, WBS level columns 0 to iLevel,
        /// and extra columns for each rule in RULE_NAMES. Errors are shown in a message box, not
        /// returned.
        /// </summary>
        public void GetWBSExportColumnsDetails(ref DataTable oDtData, DataSet oDsMasters,int iLevel)
        {
            try
            {
                // The caller's table is replaced at once, so after an error it receives the partly
                // built table.
                oDtData = new DataTable();
                oDtData.Columns.Add("TASK_CODE", typeof(string)).Caption = "Task Code";
                oDtData.Columns.Add("TASK_NAME", typeof(string)).Caption = "Task Name";

                // Only when iPackageBasedProgress is 0 does the layout carry the WBS code, parent
                // code and the two date-editing columns.
                if (iPackageBasedProgress == 0)
                {
                    oDtData.Columns.Add("WBS_CODE", typeof(string)).Caption = "WBS Level Code";
                    oDtData.Columns.Add("PARENT_WBS_CODE", typeof(string)).Caption = "Parent WBS Level Code";
                    oDtData.Columns.Add("PLANNING_MODE", typeof(string)).Caption = "Edit Schedule Dates";
                    oDtData.Columns.Add("EDIT_ACTUAL", typeof(string)).Caption = "Edit Actual Dates";
                }

                // Typed columns (DateTime here, decimal, double for TASK_ID, int for WF_TEAM_ID)
                // refuse values that cannot be converted to their type, while string columns take
                // any text.
                oDtData.Columns.Add("FORECAST_START_DATE", typeof(DateTime)).Caption = "Forecasted Start";
                oDtData.Columns.Add("FORECAST_FINISH_DATE", typeof(DateTime)).Caption = "Forecasted Finish";
                oDtData.Columns.Add("PLAN_START_DATE", typeof(DateTime)).Caption = "Planned Start";
                oDtData.Columns.Add("PLAN_FINISH_DATE", typeof(DateTime)).Caption = "Planned Finish";
                oDtData.Columns.Add("EARLY_START_DATE", typeof(DateTime)).Caption = "Early Start date";
                oDtData.Columns.Add("EARLY_FINISH_DATE", typeof(DateTime)).Caption = "Early Finish date";
                oDtData.Columns.Add("LATE_START_DATE", typeof(DateTime)).Caption = "Late Start date";
                oDtData.Columns.Add("LATE_FINISH_DATE", typeof(DateTime)).Caption = "Late Finish date";

                oDtData.Columns.Add("EARLY_PERCENT", typeof(decimal)).Caption = "Early Percentage";
                oDtData.Columns.Add("LATE_PERCENT", typeof(decimal)).Caption = "Late Percentage";
                oDtData.Columns.Add("PERCENT_COMPLETED", typeof(string)).Caption = "Percentage Completed";
                 oDtData.Columns.Add("WORK_PERCENT", typeof(string)).Caption = "Work Completed";

                 if (!oDtData.Columns.Contains("PLANNED_PERCENT"))       
                     oDtData.Columns.Add("PLANNED_PERCENT", typeof(string)).Caption = "Planned Percentage";
                
                oDtData.Columns.Add("GENEALOGY_STRING", typeof(string)).Caption = "Task Genealogy";
                oDtData.Columns.Add("DOC_GENEALOGY_STRING", typeof(string)).Caption = "Document Genealogy";
                oDtData.Columns.Add("PART_GENEALOGY_STRING", typeof(string)).Caption = "Part Genealogy";
                oDtData.Columns.Add("DOC_NO", typeof(string)).Caption = "Document Number";
                oDtData.Columns.Add("SHEET_NO", typeof(string)).Caption = "Sheet Number";
                oDtData.Columns.Add("VENDOR_DOC_NO", typeof(string)).Caption = "Vendor Document Number";
                oDtData.Columns.Add("CLIENT_DOC_NO", typeof(string)).Caption = "Client Document Number";
                oDtData.Columns.Add("GROUP_CODE", typeof(string)).Caption = "System Code";
                oDtData.Columns.Add("GROUP_DESC", typeof(string)).Caption = "System Description";
                // The column name itself contains parentheses and matches the caption that
                // AutoLinkFields pairs with the Wrench "Area Code" field.
                oDtData.Columns.Add("AREA_DESCRIPTION(AREA_CODE)", typeof(string)).Caption = "Area Description(Area Code)";
                oDtData.Columns.Add("ACT_START_DATE", typeof(DateTime)).Caption = "Actual Start";
                oDtData.Columns.Add("ACT_FINISH_DATE", typeof(DateTime)).Caption = "Actual Finish";
                oDtData.Columns.Add("DOC_CREATED_ON", typeof(DateTime)).Caption = "Document Created On";
                oDtData.Columns.Add("CONTRIBUTION_TO_PROJECT", typeof(string)).Caption = "Progress Contribution to Project";
                oDtData.Columns.Add("CONTRIBUTION_TO_PARENT", typeof(string)).Caption = "Progress Contribution to Parent";
                oDtData.Columns.Add("INTR_START_DATE", typeof(DateTime)).Caption = "Internal Start";
                oDtData.Columns.Add("INTR_FINISH_DATE", typeof(DateTime)).Caption = "Internal Finish";
                oDtData.Columns.Add("PRIORITY", typeof(string)).Caption = "Task Priority";
                oDtData.Columns.Add("IS_MILESTONE", typeof(string)).Caption = "Milestone Task";
                oDtData.Columns.Add("REMARKS", typeof(string)).Caption = "Task Remarks";
                oDtData.Columns.Add("APR_REQ_CODE", typeof(string)).Caption = "Approval Requirement Code";
                oDtData.Columns.Add("TASK_ID", typeof(double)).Caption = "Task Identifier";
                oDtData.Columns.Add("TASK_REVNO", typeof(string)).Caption = "Task Revision Number";
                oDtData.Columns.Add("WBS_ID", typeof(string)).Caption = "WBS Identifier";
                oDtData.Columns.Add("STATUS", typeof(string)).Caption = "Task Status";
                oDtData.Columns.Add("TASK_LEVEL", typeof(string)).Caption = "Task Level Number";
                oDtData.Columns.Add("PARENT_ID", typeof(string)).Caption = "Parent Task Identifier";
                oDtData.Columns.Add("RES_NAME", typeof(string)).Caption = "Resource Names";
                // The task's predecessors and successors, which AddItemToExport (WBSTools.ExportAndTemplate.cs:369-371)
                // and GetSelectedWBSTasks (frmImportWizard.SelectedTasksAndLinks.cs:213-215) write and
                // AddCaptionsToColumns captions (frmImportWizard.ColumnCaptions.cs:298-305).
                oDtData.Columns.Add("PR_TASK", typeof(string)).Caption = "Predecessors";
                oDtData.Columns.Add("SUC_TASK", typeof(string)).Caption = "Successors";
                
               
                
                oDtData.Columns.Add("SLNO", typeof(string)).Caption = "Sl. No";
                oDtData.Columns.Add("APP_STATUS_CODE", typeof(string)).Caption = "Approval Status Code(Internal)";
                oDtData.Columns.Add("CLIENT_CODE", typeof(string)).Caption = "Approval Status Code(Client)";
                oDtData.Columns.Add("CONSTRAINT_FINISH", typeof(DateTime)).Caption = "Constraint Finish";
                oDtData.Columns.Add("CONSTRAINT_START", typeof(DateTime)).Caption = "Constraint Start";
                oDtData.Columns.Add("BASELINE_DURATION", typeof(string)).Caption = "Baseline Duration";
                oDtData.Columns.Add("GENO_KEY", typeof(string)).Caption = "Genealogy Identifier";
                oDtData.Columns.Add("CANT_VIEW_ALL_CHILD", typeof(string)).Caption = "Can View";
                oDtData.Columns.Add("CUST_WEIGHTAGE", typeof(string)).Caption = "Customer Weightage Factor";
                oDtData.Columns.Add("WF_TEAM_NAME", typeof(string)).Caption = "Workflow Team Name";
                oDtData.Columns.Add("WF_TEAM_ID", typeof(int)).Caption = "Workflow Team identifier";
                oDtData.Columns.Add("TASK_RES", typeof(string)).Caption = "Privileged Task Resources";
                oDtData.Columns.Add("ORIGIN_TYPE", typeof(string)).Caption = "Origin Type";
                oDtData.Columns.Add("ORIGIN_NAME", typeof(string)).Caption = "Origin Name";
                oDtData.Columns.Add("IS_CUST_SCH", typeof(string)).Caption = "Customer Schedule";
                oDtData.Columns.Add("WEIGHTAGE", typeof(decimal)).Caption = "Weightage";
                oDtData.Columns.Add("WBS_LEVEL_STRING", typeof(string)).Caption = "Task Hierarchy";
            

                // 0 adds PROGRESS_TOWARDS, 1 adds CONTRIBUTION_TOWARDS_STRING, and any other value
                // adds neither.
                if (iPackageBasedProgress == 0)
                {
                    oDtData.Columns.Add("PROGRESS_TOWARDS", typeof(string)).Caption = "Progress Towards";
                }
                else if (iPackageBasedProgress == 1)
                {
                    oDtData.Columns.Add("CONTRIBUTION_TOWARDS_STRING", typeof(string)).Caption = "Progress Contribution Towards";
                }

                oDtData.Columns.Add("PROGRESS_VALUE_TYPE_STRING", typeof(string)).Caption = "Progress Captured As";
                oDtData.Columns.Add("UOM_STRING", typeof(string)).Caption = "Task UOM";
                oDtData.Columns.Add("BUDGETED_QUANTITY", typeof(decimal)).Caption = "Budgeted Quantity";
                oDtData.Columns.Add("AS_BUILT_QUANTITY", typeof(decimal)).Caption = "As Built Quantity";
                oDtData.Columns.Add("CONVERSION_FACTOR", typeof(decimal)).Caption = "Conversion Factor";
                oDtData.Columns.Add("Intermin_Percentage", typeof(decimal)).Caption = "Interim Percentage";
                oDtData.Columns.Add("Intermin_Date", typeof(DateTime)).Caption = "Interim Date";
                oDtData.Columns.Add("RULE_SET_NAME", typeof(string)).Caption = "RuleSet Name";
                oDtData.Columns.Add("ALPHA_VALUE", typeof(decimal)).Caption = "Alpha";
                oDtData.Columns.Add("BETA_VALUE", typeof(decimal)).Caption = "Beta";
                oDtData.Columns.Add("BETA_INTERVAL_STRING", typeof(string)).Caption = "Interval";
                oDtData.Columns.Add("BETA_DISTRIBUTION_TYPE_STRING", typeof(string)).Caption = "Distribution Type";

                oDtData.Columns.Add("FORECAST_DURATION", typeof(decimal)).Caption = "Forecasted Duration";
                oDtData.Columns.Add("FORECAST_COST", typeof(decimal)).Caption = "Forecasted Cost";
                oDtData.Columns.Add("FORECAST_QUANTITY", typeof(decimal)).Caption = "Forecasted Quantity";
                oDtData.Columns.Add("ACTUAL_COST", typeof(decimal)).Caption = "Actual Cost";
                oDtData.Columns.Add("ACTUAL_QUANTITY", typeof(decimal)).Caption = "Actual Quantity";
                oDtData.Columns.Add("BUDGETED_DURATION", typeof(decimal)).Caption = "Budgeted Duration";
                oDtData.Columns.Add("REMAINING_QUANTITY", typeof(decimal)).Caption = "Remaining Quantity";
                
                // Both loops include iLevel: iLevel 2 gives LEVEL_CODE_0 to LEVEL_CODE_2 and then
                // LEVEL_DESC_0 to LEVEL_DESC_2; a negative iLevel adds none. All code columns come
                // before all description columns.
                for (int iLevelCode = 0; iLevelCode <= iLevel; iLevelCode++)
                {
                    oDtData.Columns.Add("LEVEL_CODE_" + iLevelCode, typeof(string)).Caption = "WBS Level " + iLevelCode;
                }

                for (int iLevelDesc = 0; iLevelDesc <= iLevel; iLevelDesc++)
                {
                    oDtData.Columns.Add("LEVEL_DESC_" + iLevelDesc, typeof(string)).Caption = "Task Level " + iLevelDesc;
                }

                int iProgressType = 0;
                // RULE_NAMES exists only after a full master load; with a basic load the name
                // lookup returns null and no rule columns are added.
                if (oDsMasters.Tables["RULE_NAMES"] != null && oDsMasters.Tables["RULE_NAMES"].Rows.Count > 0)
                {
                    foreach (DataRow dr in oDsMasters.Tables["RULE_NAMES"].Rows)
                    {
                        // If two rules give the same DESCRIPTION, the first Add for the second one
                        // throws a duplicate-name error. The empty catch then skips the rest of
                        // that rule's columns, and the loop moves on.
                        try
                        {
                            // Every rule gets five date columns and a schedule code column named
                            // DESCRIPTION plus a suffix. Example: "RS1-Design" gives
                            // "RS1-Design(Planned)", "RS1-Design(Forecasted)" and so on; the
                            // schedule code caption differs from its name.
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Planned)", typeof(DateTime)).Caption = dr["DESCRIPTION"].ToString() + "(Planned)";
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Forecasted)", typeof(DateTime)).Caption = dr["DESCRIPTION"].ToString() + "(Forecasted)";
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Actual)", typeof(DateTime)).Caption = dr["DESCRIPTION"].ToString() + "(Actual)";
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Late)", typeof(DateTime)).Caption = dr["DESCRIPTION"].ToString() + "(Late)";
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Early)", typeof(DateTime)).Caption = dr["DESCRIPTION"].ToString() + "(Early)";
                            //Schedule Code
                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Schedule_Code)", typeof(string)).Caption = dr["DESCRIPTION"].ToString() + "(Schedule  Code)";

                            // A PROGRESS_VALUE_TYPE that does not parse as an integer, or falls
                            // outside 0 to 3, adds no value columns for that rule.
                            if (oDsMasters.Tables["RULE_NAMES"].Columns.Contains("PROGRESS_VALUE_TYPE"))
                            {
                                if (int.TryParse(dr["PROGRESS_VALUE_TYPE"].ToString(), out iProgressType))
                                {
                                    // 0 adds Percentage, 1 adds Weightage, 2 adds
                                    // Estimated_Quantity and New_Quantity, and 3 adds Percentage
                                    // and New_Quantity. Each Add is guarded by Contains, so a name
                                    // already present is not added twice.
                                    if (iProgressType == 0)
                                    {
                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(Percentage)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Percentage)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(Percentage)";
                                    }


                                    else if (iProgressType == 1)
                                    {
                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(Weightage)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Weightage)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(Weightage)";
                                    }

                                    else if (iProgressType == 2)
                                    {
                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(Estimated_Quantity)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Estimated_Quantity)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(Estimated Quantity)";

                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(New_Quantity)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(New_Quantity)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(New Quantity)";
                                    }

                                    else if (iProgressType == 3)
                                    {
                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(Percentage)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(Percentage)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(Percentage)";

                                        if (!oDtData.Columns.Contains(dr["DESCRIPTION"].ToString() + "(New_Quantity)"))
                                            oDtData.Columns.Add(dr["DESCRIPTION"].ToString() + "(New_Quantity)", typeof(decimal)).Caption = dr["DESCRIPTION"].ToString() + "(New Quantity)";

                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Commits the schema so the table starts with no pending changes.
                oDtData.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Errors only reach the user here; the method returns void, so the caller cannot
                // tell that the table is incomplete.
                MessageBox.Show(ex.Message   , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
