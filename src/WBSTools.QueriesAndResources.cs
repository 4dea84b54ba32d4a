/*
 * Looks up the current user's open import header, reads the server date, checks table schemas and
 * gathers task resources for an import wizard that works on WBS data, all through the shared
 * oTools object. One helper returns the server date with a local-clock fallback. Two helpers work
 * on table schemas: one checks or rebuilds an empty working table shaped like a main table plus a
 * LOGIN_ID column, and one builds an UPDATE statement that copies every same-named column from a
 * source table into a destination. The last two methods collect a task's resources from a workflow
 * team, share the lead-time budget among them, and emit either SQL statements or rows in a
 * caller's DataSet.
 */
using System;
using System.Data;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using Shared;
using WMsg;
using Workflow;

namespace ImportWizard
{
    public partial class WBSTools
    {
        /// <summary>
        /// Returns 1 with both ids set when exactly one open header (STATUS 0) exists for this WBS
        /// and the logged-in user. Returns 0 with both ids at 0 when none exists, and -1 after
        /// showing a message box on any failure. More than one open header counts as a failure
        /// rather than a choice of the first.
        /// </summary>
        public int GetOpenImportScript(int viWBSid, ref int riImportID, ref int riFileID)
        {
            int iRet = -1;
            string sErr = "";
            string[] sSqls;
            DataSet oDS = null;
            // Both ids are reset before the query so the 0 result and failures before the parse
            // leave them at 0.
            riImportID = 0;
            riFileID = 0;

            sSqls = new string[1] { "*, SELECT IMPORT_ID,FILE_ID FROM " +
                                               "WBS_IMPORT_HDR " +
                                               "WHERE WBS_ID = " + viWBSid +
                                               " AND STATUS = 0 AND CREATED_BY =N'" + oTools.CompileSQL(oTools.LoginName) + "'" };
            try
            {
                iRet = oTools.GetData(oTools.Native, sSqls, ref oDS, ref sErr);
                // A failed fetch, a missing result table and several open headers all reach the
                // same error path through the catch below.
                if (iRet == -1 || oDS == null || oDS.Tables.Count <= 0 || oDS.Tables[0].Rows.Count > 1)
                {
                    throw new Exception(oTools.GetMessage("Inconsistant Import Data found.", 
                                       2100136, true));
                }

                if (oDS.Tables[0].Rows.Count == 0)
                {
                    iRet = 0;
                    return (iRet);
                }

                // int.Parse throws on a null or non-numeric value, which lands in the catch and
                // gives -1; if only the second parse fails, riImportID keeps the value set here.
                riImportID = int.Parse(oDS.Tables[0].Rows[0]["IMPORT_ID"].ToString());
                riFileID = int.Parse(oDS.Tables[0].Rows[0]["FILE_ID"].ToString());
                iRet = 1;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user here instead of being passed on, so callers see
                // only the -1.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1827"),
                                2100136, true) + "\n\n"
                                + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                iRet = -1;
            }
            return (iRet);
        }

        /// <summary>
        /// Prefers the server's date string from oTools.GetDate. Any result other than 1, or any
        /// exception, falls back to the local clock in the fixed form yyyy/MM/dd HH:mm with en-US
        /// formatting, so the fallback text does not depend on the user's culture.
        /// </summary>
        public string GetDate()
        {
            int iRet = 0;
            string sErr = "";
            string sDate = "";

            try
            {
                iRet = oTools.GetDate(ref sDate, ref sErr);
                if (iRet != 1) throw new Exception("Failed to get server date.");
                return sDate;
            }
            catch
            {
                sDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                return sDate;
            }
        }

        /// <summary>
        /// Builds an UPDATE ... FROM statement that sets each destination column from the
        /// same-named column of the source alias. Returns 1 with rsUpdateQuery set, or -1 with
        /// rsErr set: M_6049 when the column fetch fails, and M_6413 when the result is incomplete
        /// or any source column other than LOGIN_ID has no match. Destination columns absent from
        /// the source are simply left out.
        /// </summary>
        public int GenerateUpdateQuery(string vsSourceTable, string vsSourceAliasName, string vsDestinationTable, string vsCondition, ref string rsUpdateQuery, ref string rsErr)
        {
            int iRet = -1;
            string[] sSqls = new string[2];
            DataSet oDS = new DataSet();
            StringBuilder sbFieldList = null;
            DataRow oDRSrc = null;
            DataRow oDRDestn = null;
            bool bIsEligible = true;

            try
            {
                // Column lists come from SYS.COLUMNS for each object with the given name, in
                // COLUMN_ID order, so the SET list follows the source table's column order.
                sSqls[0] = "*,SELECT NAME AS COLUMN_NAME FROM SYS.COLUMNS WHERE OBJECT_ID IN " +
                                "(SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'" + oTools.CompileSQL(vsSourceTable) + "') " +
                                "ORDER BY COLUMN_ID";

                sSqls[1] = "*,SELECT NAME AS COLUMN_NAME FROM SYS.COLUMNS WHERE OBJECT_ID IN " +
                                "(SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'" + oTools.CompileSQL(vsDestinationTable) + "') " +
                                "ORDER BY COLUMN_ID";

                if (oTools.GetData(oTools.Native, sSqls, ref oDS, ref rsErr) == 1)
                {
                    if (oDS != null && oDS.Tables.Count == 2)
                    {
                        //remove guid column
                        DataRow[] DRsGUID = oDS.Tables[0].Select("COLUMN_NAME ='rowguid'");
                        // Only the first rowguid row is removed from each list; removing it from
                        // both keeps that column out of the SET list and out of the match check.
                        if (DRsGUID.Length != 0) oDS.Tables[0].Rows.Remove(DRsGUID[0]);
                        DRsGUID = null;
                        DRsGUID = oDS.Tables[1].Select("COLUMN_NAME ='rowguid'");
                        if (DRsGUID.Length != 0) oDS.Tables[1].Rows.Remove(DRsGUID[0]);

                        // The tables are renamed so the steps below refer to them by role rather
                        // than by index.
                        oDS.Tables[0].TableName = "SOURCE_TABLE";
                        oDS.Tables[1].TableName = "DESTINATION_TABLE";

                        //add primary key
                        oDS.Tables["DESTINATION_TABLE"].PrimaryKey = new DataColumn[] { oDS.Tables["DESTINATION_TABLE"].Columns["COLUMN_NAME"] };
                        // The primary key on COLUMN_NAME, set just above, is what lets Rows.Find
                        // look up a destination column by name. Setting it throws if the
                        // destination list holds the same name twice, and with no catch here that
                        // exception reaches the caller.
                        oDS.Tables["DESTINATION_TABLE"].AcceptChanges();

                        sbFieldList = new StringBuilder();

                        for (int i = 0; i < oDS.Tables["SOURCE_TABLE"].Rows.Count; i++)
                        {
                            oDRSrc = oDS.Tables["SOURCE_TABLE"].Rows[i];
                            // LOGIN_ID is skipped before the match check, so a source that carries
                            // this extra column can still update a destination that lacks it.
                            if (oDRSrc["COLUMN_NAME"].ToString().Equals("LOGIN_ID"))
                            {
                                //skip login id
                                continue;
                            }

                            // The lookup key is the column name after oTools.CompileSQL, while the
                            // SET text below uses the raw names.
                            oDRDestn = oDS.Tables["DESTINATION_TABLE"].Rows.Find(oTools.CompileSQL(oDRSrc["COLUMN_NAME"].ToString()));

                            // One unmatched source column rejects the whole statement, and the
                            // loop stops at the first one.
                            if (oDRDestn == null)
                            {
                                bIsEligible = false;
                                break;
                            }

                            // Example: alias T, source columns ID, NAME, LOGIN_ID and destination
                            // columns ID, NAME, CODE give the list ID = T.ID,NAME = T.NAME, with
                            // the trailing comma removed below.
                            sbFieldList.Append(oDRDestn["COLUMN_NAME"].ToString() + " = " + vsSourceAliasName + "." + oDRSrc["COLUMN_NAME"].ToString() + ",");
                        }

                        if (bIsEligible)
                        {
                            string sFieldList = sbFieldList.ToString();
                            if (sFieldList.Length > 0)
                            {
                                // Drops the final comma; the length check keeps Substring from
                                // getting a negative length when no column was added.
                                sFieldList = sFieldList.Substring(0, sFieldList.Length - 1);
                            }

                            // Continuing the example with destination D, source S and condition
                            // T.ID = D.ID: UPDATE D SET ID = T.ID,NAME = T.NAME FROM S AS T WHERE
                            // T.ID = D.ID. Table names, alias and condition are inserted exactly
                            // as given.
                            rsUpdateQuery = "UPDATE " + vsDestinationTable + " SET " + sFieldList +
                                                    " FROM " + vsSourceTable + " AS " + vsSourceAliasName;

                            // An empty condition adds no WHERE clause; vsCondition must not be
                            // null, since its Length is read.
                            if (vsCondition.Length > 0)
                            {
                                rsUpdateQuery = rsUpdateQuery + 
                                " WHERE " + vsCondition;
                            }

                            iRet = 1;
                        }
                        else
                        {
                            rsErr = WMsg.MsgManager.GetMessage("M_6413");
                        }
                    }
                    else
                    {
                        rsErr = WMsg.MsgManager.GetMessage("M_6413");
                    }
                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6049");
                }
            }
            finally
            {
                sSqls = null;
                oDS = null;
                sbFieldList = null;
                oDRSrc = null;
                oDRDestn = null;
            }

            return iRet;
        }

        /// <summary>
        /// Makes sure the working table vsTempTableName exists with every column of vsMainTableName
        /// under the same name, data type, length, precision and scale. Returns 1 when the table
        /// already matches or was created or rebuilt, and -1 otherwise. rsErr is set to M_6052 when
        /// the schema fetch returns too few tables; otherwise it is left to GetData or ExecuteSQL.
        /// </summary>
        public int ValidateTemporaryTables(string vsMainTableName, string vsTempTableName, ref string rsErr)
        {
            int iRet = -1;
            string[] sSqls = null;
            string[] sChkQry = null;
            string[] sRetArr = new string[1];
            DataSet oDS = new DataSet();
            DataRow oDRMainTable = null;
            DataRow oDRTempTable = null;
            bool bIsEligible = true;
            try
            {
                sSqls = new string[3];
                // Three lookups go out in one call: whether the working table exists, then the
                // column definitions of the main and working tables from
                // INFORMATION_SCHEMA.COLUMNS.
                sSqls[0] = "*,SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'" + oTools.CompileSQL(vsTempTableName) + "'";
                sSqls[1] = "*,SELECT COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME =N'" + oTools.CompileSQL(vsMainTableName) + "'";
                sSqls[2] = "*,SELECT COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME =N'" + oTools.CompileSQL(vsTempTableName) + "'";

                if (oTools.GetData(oTools.Native, sSqls, ref oDS, ref rsErr) == 1)
                {
                    if (oDS == null || oDS.Tables.Count < 3)
                    {
                        rsErr = WMsg.MsgManager.GetMessage("M_6052");
                        return iRet;
                    }

                    // No object carries the working table's name, so it is created from scratch.
                    if (oDS.Tables[0].Rows.Count == 0)
                    {
                        sChkQry = new string[3];
                        // SELECT * INTO with WHERE 1=-1 copies no rows, so the new table is an
                        // empty copy of the main table's columns plus a LOGIN_ID column typed from
                        // the string literal. The IF NOT EXISTS repeats the existence check on the
                        // server in case the table appeared after the lookup.
                        sChkQry[0] = "IF NOT EXISTS(SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'" + oTools.CompileSQL(vsTempTableName) + "')" 
                                            + "\tSELECT * ,'99999' as LOGIN_ID INTO " + oTools.CompileSQL(vsTempTableName) + " FROM " + oTools.CompileSQL(vsMainTableName) 
                                            + " WHERE 1=-1";
                        sChkQry[1] = "";
                        sChkQry[2] = "";
                        // A failed create falls through to the final return of -1.
                        if (oTools.ExecuteSQL(oTools.Native, sChkQry, ref sRetArr, ref rsErr) == 1)
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        oDS.Tables[1].TableName = "MAIN_TABLE";
                        oDS.Tables[2].TableName = "TEMP_TABLE";

                        // Keying the working table's columns by name lets Rows.Find pair each main
                        // column with its counterpart.
                        oDS.Tables["TEMP_TABLE"].PrimaryKey = new DataColumn[] { oDS.Tables["TEMP_TABLE"].Columns["COLUMN_NAME"] };
                        oDS.Tables["TEMP_TABLE"].AcceptChanges();

                        // Only main-table columns are checked, so extra working columns such as
                        // LOGIN_ID never cause a rebuild. A missing column or any difference in
                        // the four attributes stops the loop at the first mismatch.
                        for (int i = 0; i < oDS.Tables["MAIN_TABLE"].Rows.Count; i++)
                        {
                            oDRMainTable = oDS.Tables["MAIN_TABLE"].Rows[i];
                            oDRTempTable = oDS.Tables["TEMP_TABLE"].Rows.Find(oTools.CompileSQL(oDRMainTable["COLUMN_NAME"].ToString()));

                            if (oDRTempTable == null)
                            {
                                bIsEligible = false;
                                break;
                            }

                            // Attributes are compared as strings. A DBNull on both sides becomes
                            // an empty string each time and therefore matches, as with the NULL
                            // character length of an int column.
                            if (!oDRMainTable["DATA_TYPE"].ToString().Equals(oDRTempTable["DATA_TYPE"].ToString()))
                            {
                                bIsEligible = false;
                                break;
                            }

                            if (!oDRMainTable["CHARACTER_MAXIMUM_LENGTH"].ToString().Equals(oDRTempTable["CHARACTER_MAXIMUM_LENGTH"].ToString()))
                            {
                                bIsEligible = false;
                                break;
                            }

                            // Example: decimal(18,2) in the main table against decimal(18,4) in
                            // the working table passes the precision check here and fails at the
                            // scale check below.
                            if (!oDRMainTable["NUMERIC_PRECISION"].ToString().Equals(oDRTempTable["NUMERIC_PRECISION"].ToString()))
                            {
                                bIsEligible = false;
                                break;
                            }

                            if (!oDRMainTable["NUMERIC_SCALE"].ToString().Equals(oDRTempTable["NUMERIC_SCALE"].ToString()))
                            {
                                bIsEligible = false;
                                break;
                            }
                        }

                        // A mismatched working table is dropped and recreated empty, so any rows
                        // it held are lost.
                        if (!bIsEligible)
                        {
                            sSqls = new string[1];
                            sSqls[0] = "IF EXISTS(SELECT OBJECT_ID FROM SYS.OBJECTS WHERE NAME =N'" + oTools.CompileSQL(vsTempTableName) + "')" 
                                            + "\tDROP TABLE " + oTools.CompileSQL(vsTempTableName) + "; SELECT *,'99999' as LOGIN_ID INTO "
                                            + oTools.CompileSQL(vsTempTableName) + " FROM " + oTools.CompileSQL(vsMainTableName)
                                            + " WHERE 1=-1";

                            if (oTools.ExecuteSQL(oTools.Native, sSqls, ref sRetArr, ref rsErr) == 1)
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            // With a matching schema the table is kept as it is, rows included.
                            return 1;
                        }
                    }
                }
            }
            finally
            {
                sSqls = null;
                sChkQry = null;
                sRetArr = null;
                oDS = null;
                oDRMainTable = null;
                oDRTempTable = null;
            }

            return iRet;
        }

        /// <summary>
        /// Builds one row per distinct login in the workflow team's resource pool for the task in
        /// oDrTask and sets the task's budget. It then returns through sSql the statements
        /// SqlTools.MakeSql generates for WBS_TASK_RESOURCE_DUR. Nothing is built when iWFTeamId is
        /// 1 or less, when the pool is empty or cannot be fetched, or when oDrTask is null.
        /// </summary>
        public void AddResourcesFromWorkflow(int iTaskId, int iOrder_ID, int iWFTeamId, int iSystemID, int iAreaCodeID, DataRow oDrTask, ref decimal iBudgettedDuration, ref string[] sSql)
        {
            int iRet = -1;
            int iCount = 0;
            int iNoOfResources = 0;
            int iRecs = 0;
            decimal iTotalLeadDays = 0;
            decimal iSingleResourceLeadDays = 0;
            string sErr = "";
            string[] sFldsUpdAlias;
            string[] sDTypeUpd;
            string[] sFldsForWhere;
            string[] sFldsForUpd;
            DataRow oDr;
            DataRow oDrInner;
            DataRow[] oDrs=null;
            DataSet oDs = new DataSet();
            DataSet oDsTask = new DataSet();
            DataSet oDsTime = new DataSet();
            DataTable oDt = new DataTable();

            try
            {
                cWorkFlow oWF = new cWorkFlow(ref oTools);
                // The outputs are cleared first so that an early return leaves sSql null and the
                // budget at 0 rather than holding stale values. Any exception is passed on to the
                // caller, so the outputs may be partly set.
                sSql = null;
                iBudgettedDuration = 0;
                if (iWFTeamId > 1)
                {
                    iRet = oWF.GetResourcePool(iWFTeamId, iOrder_ID, iSystemID, iAreaCodeID, ref oDsTask, ref sErr);

                    // An empty or failed pool is not treated as an error: the method returns with
                    // sSql null, and the sErr text is discarded.
                    if (iRet == -1 || oDsTask == null || oDsTask.Tables.Count == 0 || oDsTask.Tables[0].Rows.Count == 0) return;

                    oDt.Columns.Add("TASK_ID", typeof(int));
                    oDt.Columns.Add("TASK_REVNO", typeof(int));
                    oDt.Columns.Add("LOGIN_NAME", typeof(string));
                    oDt.Columns.Add("USER_NAME", typeof(string));
                    oDt.Columns.Add("DURATION", typeof(decimal));
                    oDt.Columns.Add("LAST_EDITED_BY", typeof(string));
                    oDt.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
                    oDt.Columns.Add("ROW_STATUS", typeof(string));
                    oDt.Columns.Add("GROUP_CODE", typeof(int));
                    oDt.AcceptChanges();
                    // LOGIN_NAME is the key, so a login listed twice in the pool yields one row,
                    // taken from its first pool row.
                    oDt.PrimaryKey = new DataColumn[] { oDt.Columns["LOGIN_NAME"] };

                    if (oDrTask == null) return;

                    if (oDsTask != null && oDsTask.Tables.Count > 0 && oDsTask.Tables[0].Rows.Count > 0)
                    {
                        iTotalLeadDays = 0;
                        foreach (DataRow oDrInner1 in oDsTask.Tables[0].Rows)
                        {
                            oDrInner = oDt.Rows.Find(oDrInner1["LOGIN_NAME"].ToString());
                            if (oDrInner == null)
                            {
                                oDr = oDt.NewRow();
                                oDr["TASK_ID"] = oDrTask["TASK_ID"];
                                oDr["TASK_REVNO"] = oDrTask["TASK_REVNO"];
                                oDr["LOGIN_NAME"] = oDrInner1["LOGIN_NAME"];
                                oDr["USER_NAME"] = oDrInner1["USER_NAME"];
                                // iTotalLeadDays is still 0 here, so every row starts with a zero
                                // duration that the lead-time branch below may overwrite.
                                oDr["DURATION"] = iTotalLeadDays;
                                oDr["LAST_EDITED_BY"] = oTools.LoginName;
                                // GetDate returns text; the DataTable converts it into the
                                // DateTime column when the value is stored, and text it cannot
                                // parse throws.
                                oDr["LAST_EDITED_ON"] = GetDate();
                                oDr["GROUP_CODE"] = oDrInner1["GROUP_CODE"];
                                oDr["ROW_STATUS"] = "A";
                                oDt.Rows.Add(oDr);
                            }

                            oDt.AcceptChanges();
                        }
                    }

                    // DBNull.ToString() is an empty string, so the first test already covers a
                    // null contribution. Only in that case is the budget derived from the team's
                    // lead times.
                    if (oDrTask["CONTRIBUTION_TO_PROJECT"].ToString().Equals("") || oDrTask["CONTRIBUTION_TO_PROJECT"] == DBNull.Value)
                    {
                        iRet = oWF.GetLeadTime(iWFTeamId, ref oDsTime, ref sErr);
                        // Unlike an empty pool, a failed lead-time fetch is an error and is thrown
                        // with the workflow's message appended.
                        if (iRet == -1) throw new Exception(oTools.GetMessage("Failed to calculate budgetted duration.", 2100157, true) + "\n\n" + sErr);

                        foreach (DataRow oDrInner1 in oDsTime.Tables[0].Rows)
                        {
                            // Blank TIME_ALLOT values are skipped; the others go through
                            // Convert.ToDecimal with the current culture.
                            if (oDrInner1["TIME_ALLOT"].ToString() != "")
                                iTotalLeadDays = iTotalLeadDays + Convert.ToDecimal(oDrInner1["TIME_ALLOT"].ToString());
                        }

                        iSingleResourceLeadDays = 0;
                        iNoOfResources = oDsTask.Tables[0].Rows.Count;
                        // Example: TIME_ALLOT values 4, 6 and blank give a total of 10. With four
                        // pool rows each login gets 2.5, stored from the string 2.50, and the
                        // budget is 10.
                        if (iNoOfResources > 0) iSingleResourceLeadDays = iTotalLeadDays / iNoOfResources;
                        iBudgettedDuration = iTotalLeadDays;

                        foreach (DataRow oDrInner1 in oDsTask.Tables[0].Rows)
                        {
                            oDrInner = oDt.Rows.Find(oDrInner1["LOGIN_NAME"].ToString());
                            if (oDrInner != null)
                            {
                                // The share is rounded to two places as text and converted back
                                // into the decimal column. AcceptChanges leaves the row Unchanged
                                // after the edit.
                                oDrInner["DURATION"] = iSingleResourceLeadDays.ToString("0.00");
                                oDrInner.AcceptChanges();
                            }
                            oDt.AcceptChanges();
                        }
                    }
                    else
                    {
                        // A filled-in contribution becomes the budget directly, and every resource
                        // row keeps its zero duration.
                        iBudgettedDuration = Convert.ToDecimal(oDrTask["CONTRIBUTION_TO_PROJECT"]);
                    }

                    // TASK_ID and LOGIN_NAME are the where fields for MakeSql, typed by sDTypeUpd
                    // in the same order, and USER_NAME is the updated field.
                    sFldsForWhere = new string[2] { "TASK_ID", "LOGIN_NAME" };
                    sFldsUpdAlias = new string[2] { "", "" };
                    sDTypeUpd = new string[2] { "System.Int32", "System.String" };
                    sFldsForUpd = new string[1] { "USER_NAME" };
                    iRet = -1;
                    iRecs = iRecs + oDt.Rows.Count;
                    // sSql is sized to one slot per resource row before MakeSql fills it through
                    // the ref parameter.
                    sSql = new string[iRecs];
                    iRet = SqlTools.MakeSql(oDt, "WBS_TASK_RESOURCE_DUR", ref sSql, ref iCount, sFldsForWhere, 
                                            sDTypeUpd, 
                                            sFldsUpdAlias, 
                                            sFldsForUpd, 
                                            ref sErr);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same pool, row-building and budget steps as AddResourcesFromWorkflow, but
        /// appends one row per distinct login to the INPUT_TASK_RESOURCES_CREATE table of
        /// oDsNucluesInfo instead of producing SQL. That table must already exist in the caller's
        /// DataSet with PROCESS_ID, LOGIN_NAME and DURATION columns. bHaveResourse is only ever set
        /// to true here, so the caller must start it at false.
        /// </summary>
        public void AddResourcesFromWorkflowBasedOnNuclues(int iTaskId, int iOrder_ID, int iWFTeamId, int iSystemID, int iAreaCodeID, DataRow oDrTask, ref decimal iBudgettedDuration,ref bool bHaveResourse,ref DataSet oDsNucluesInfo)
        {
            int iRet = -1;
            int iCount = 0;
            int iNoOfResources = 0;
            int iRecs = 0;
            decimal iTotalLeadDays = 0;
            decimal iSingleResourceLeadDays = 0;
            string sErr = "";
            string[] sFldsUpdAlias;
            string[] sDTypeUpd;
            string[] sFldsForWhere;
            string[] sFldsForUpd;
            DataRow oDr;
            DataRow oDrInner;
            DataRow[] oDrs = null;
            DataSet oDs = new DataSet();
            DataSet oDsTask = new DataSet();
            DataSet oDsTime = new DataSet();
            DataTable oDt = new DataTable();

            try
            {
                cWorkFlow oWF = new cWorkFlow(ref oTools);
                iBudgettedDuration = 0;
                if (iWFTeamId > 1)
                {
                    iRet = oWF.GetResourcePool(iWFTeamId, iOrder_ID, iSystemID, iAreaCodeID, ref oDsTask, ref sErr);

                    // As in the SQL variant, an empty or failed pool returns quietly, leaving
                    // bHaveResourse and the DataSet untouched.
                    if (iRet == -1 || oDsTask == null || oDsTask.Tables.Count == 0 || oDsTask.Tables[0].Rows.Count == 0) return;

                    oDt.Columns.Add("TASK_ID", typeof(int));
                    oDt.Columns.Add("TASK_REVNO", typeof(int));
                    oDt.Columns.Add("LOGIN_NAME", typeof(string));
                    oDt.Columns.Add("USER_NAME", typeof(string));
                    oDt.Columns.Add("DURATION", typeof(decimal));
                    oDt.Columns.Add("LAST_EDITED_BY", typeof(string));
                    oDt.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
                    oDt.Columns.Add("ROW_STATUS", typeof(string));
                    oDt.Columns.Add("GROUP_CODE", typeof(int));
                    oDt.AcceptChanges();
                    oDt.PrimaryKey = new DataColumn[] { oDt.Columns["LOGIN_NAME"] };

                    if (oDrTask == null) return;

                    if (oDsTask != null && oDsTask.Tables.Count > 0 && oDsTask.Tables[0].Rows.Count > 0)
                    {
                        iTotalLeadDays = 0;
                        foreach (DataRow oDrInner1 in oDsTask.Tables[0].Rows)
                        {
                            oDrInner = oDt.Rows.Find(oDrInner1["LOGIN_NAME"].ToString());
                            if (oDrInner == null)
                            {
                                oDr = oDt.NewRow();
                                oDr["TASK_ID"] = oDrTask["TASK_ID"];
                                oDr["TASK_REVNO"] = oDrTask["TASK_REVNO"];
                                oDr["LOGIN_NAME"] = oDrInner1["LOGIN_NAME"];
                                oDr["USER_NAME"] = oDrInner1["USER_NAME"];
                                oDr["DURATION"] = iTotalLeadDays;
                                oDr["LAST_EDITED_BY"] = oTools.LoginName;
                                oDr["LAST_EDITED_ON"] = GetDate();
                                oDr["GROUP_CODE"] = oDrInner1["GROUP_CODE"];
                                oDr["ROW_STATUS"] = "A";
                                oDt.Rows.Add(oDr);
                            }
                            oDt.AcceptChanges();
                        }
                    }

                    // The budget rule is the same: a blank or DBNull contribution shares the
                    // team's summed lead time equally over the pool rows. Otherwise the
                    // contribution is the budget and every duration stays 0.
                    if (oDrTask["CONTRIBUTION_TO_PROJECT"].ToString().Equals("") || oDrTask["CONTRIBUTION_TO_PROJECT"] == DBNull.Value)
                    {
                        iRet = oWF.GetLeadTime(iWFTeamId, ref oDsTime, ref sErr);
                        if (iRet == -1) throw new Exception(oTools.GetMessage("Failed to calculate budgetted duration.", 2100157, true) + "\n\n" + sErr);
                        
                        foreach (DataRow oDrInner1 in oDsTime.Tables[0].Rows)
                        {
                            if (oDrInner1["TIME_ALLOT"].ToString() != "")
                                iTotalLeadDays = iTotalLeadDays + Convert.ToDecimal(oDrInner1["TIME_ALLOT"].ToString());
                        }

                        iSingleResourceLeadDays = 0;
                        iNoOfResources = oDsTask.Tables[0].Rows.Count;
                        if (iNoOfResources > 0) iSingleResourceLeadDays = iTotalLeadDays / iNoOfResources;
                        iBudgettedDuration = iTotalLeadDays;

                        foreach (DataRow oDrInner1 in oDsTask.Tables[0].Rows)
                        {
                            oDrInner = oDt.Rows.Find(oDrInner1["LOGIN_NAME"].ToString());
                            if (oDrInner != null)
                            {
                                oDrInner["DURATION"] = iSingleResourceLeadDays.ToString("0.00");
                                oDrInner.AcceptChanges();
                            }
                            oDt.AcceptChanges();
                        }
                    }
                    else
                    {
                        iBudgettedDuration = Convert.ToDecimal(oDrTask["CONTRIBUTION_TO_PROJECT"]);
                    }

                    DataRow item = null;
                    // Each distinct login becomes one output row, and DURATION carries its share
                    // or 0. PROCESS_ID is the task id parsed from its text, which throws if that
                    // text is not an integer.
                    for (int Index = 0; Index < oDt.Rows.Count; Index++)
                    {
                        bHaveResourse = true;
                        // Rows are added to the caller's table without a duplicate check, so
                        // calling this twice for one task adds each login twice.
                        item = oDsNucluesInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                        item["PROCESS_ID"] = Convert.ToInt32(oDrTask["TASK_ID"].ToString());
                        item["LOGIN_NAME"] = oDt.Rows[Index]["LOGIN_NAME"];
                        item["DURATION"] = oDt.Rows[Index]["DURATION"];
                        oDsNucluesInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
