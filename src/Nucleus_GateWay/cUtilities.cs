using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The program's business layer for settings and calendars: the settings each user keeps
    /// (USER_CACHE) and the working hours of a project's days (ORDER_CALENDAR).
    /// </summary>
    public class cUtilities
    {
        private const string CLASS_NAME = "cUtilities";
        private const string NAMESPACE_NAME = "Nucleus_GateWay";

        private Tools oTools;

        /// <summary>
        /// Works on the program's database through roTools, as its user.
        /// </summary>
        public cUtilities(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The user's setting of the kind viCacheType, item viCacheItemType and code vsCacheCode
        /// (callers pass "" for none): table 0 of a new roDs with CACHE_TYPE, CACHE_ITEM_TYPE,
        /// CACHE_CODE and CACHE_VALUE, no row when the user has not kept it
        /// (frmImportWizard.ExportPageEvents.cs:289-300, WBSTools.ExportAndTemplate.cs:606-618). Returns Success, or Failure
        /// with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetCacheDetails(ref DataSet roDs, int viCacheType, int viCacheItemType, string vsCacheCode, ref string rsErr)
        {
            try
            {
                string[] sSql = { "CACHE,SELECT CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_CODE, CACHE_VALUE FROM USER_CACHE WHERE LOGIN_NAME = " + Text(oTools.LoginName) +
                    " AND " + CacheKey(viCacheType, viCacheItemType, vsCacheCode) };
                DataSet oDs = null;
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                roDs = oDs;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetCacheDetails");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The empty request of CreateCache: table INPUT_MAIN with PROCESS_ID, CACHE_TYPE,
        /// CACHE_ITEM_TYPE, CACHE_CODE (empty for none) and CACHE_VALUE
        /// (frmImportWizard.ProcessImportResult.cs:618-625). Returns Success, or Failure with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaCreateCache(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataSet oDs = new DataSet();
                DataTable oDt = oDs.Tables.Add("INPUT_MAIN");
                oDt.Columns.Add("PROCESS_ID", typeof(int));
                oDt.Columns.Add("CACHE_TYPE", typeof(int));
                oDt.Columns.Add("CACHE_ITEM_TYPE", typeof(int));
                oDt.Columns.Add("CACHE_CODE", typeof(string));
                oDt.Columns.Add("CACHE_VALUE", typeof(string));
                roDs = oDs;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetSchemaCreateCache");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// Keeps the settings of the request roDs (GetSchemaCreateCache) for the user, each
        /// replacing the value the user had under its kind, item and code; all or none. Returns
        /// Success (which frmImportWizard.ImportData.cs:491 compares as Done), or Failure with the error
        /// in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus CreateCache(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                string sLogin = Text(oTools.LoginName);
                List<string> oSql = new List<string>();
                foreach (DataRow oRow in roDs.Tables["INPUT_MAIN"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                {
                    int iType = Convert.ToInt32(oRow["CACHE_TYPE"]);
                    int iItem = Convert.ToInt32(oRow["CACHE_ITEM_TYPE"]);
                    string sCode = oRow.Table.Columns.Contains("CACHE_CODE") ? oRow["CACHE_CODE"].ToString() : string.Empty;
                    string sValue = oRow["CACHE_VALUE"] == DBNull.Value ? "NULL" : Text(Convert.ToString(oRow["CACHE_VALUE"], CultureInfo.InvariantCulture));
                    oSql.Add("DELETE FROM USER_CACHE WHERE LOGIN_NAME = " + sLogin + " AND " + CacheKey(iType, iItem, sCode));
                    oSql.Add("INSERT INTO USER_CACHE (LOGIN_NAME, CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_CODE, CACHE_VALUE) VALUES (" + sLogin + ", " +
                        iType.ToString(CultureInfo.InvariantCulture) + ", " + iItem.ToString(CultureInfo.InvariantCulture) + ", " + Text(sCode) + ", " + sValue + ")");
                }
                string[] sResults = null;
                if (oSql.Count > 0 && oTools.ExecuteSQL(oTools.Native, oSql.ToArray(), ref sResults, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "CreateCache");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The working hours of the day vdtDate in the project viOrderId: table 0 of a new roDs
        /// with one row, START_TIME and END_TIME that day's own hours and DAY_START_TIME and
        /// DAY_END_TIME the project's usual day, each as the date vdtDate at that time and empty
        /// where the calendar has none; no row when the project has no calendar
        /// (frmImportWizard.ExportPageEvents.cs:366-430, WBSTools.BulkDatasets.cs:611-660). Returns Success (also
        /// compared as SUCESSFULLY_COMPLETED), or Failure with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetCalendarDetailsOfTheDay(DateTime vdtDate, int viOrderId, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                string[] sSql = { "*,SELECT CALENDAR_DATE, START_TIME, END_TIME FROM ORDER_CALENDAR WHERE ORDER_ID = " + viOrderId.ToString(CultureInfo.InvariantCulture) +
                    " AND (CALENDAR_DATE IS NULL OR CALENDAR_DATE = '" + vdtDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')" };
                DataSet oDsCalendar = null;
                if (oTools.GetData(oTools.Native, sSql, ref oDsCalendar, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;

                DataSet oDs = new DataSet();
                DataTable oDt = oDs.Tables.Add("CALENDAR");
                foreach (string sColumn in new[] { "START_TIME", "END_TIME", "DAY_START_TIME", "DAY_END_TIME" })
                    oDt.Columns.Add(sColumn, typeof(DateTime));
                DataRow[] oRows = oDsCalendar.Tables[0].Select();
                if (oRows.Length > 0)
                {
                    DataRow oResult = oDt.NewRow();
                    foreach (DataRow oRow in oRows)
                    {
                        string sPrefix = oRow["CALENDAR_DATE"] == DBNull.Value ? "DAY_" : string.Empty;
                        if (oRow["START_TIME"] != DBNull.Value) oResult[sPrefix + "START_TIME"] = vdtDate.Date + (TimeSpan)oRow["START_TIME"];
                        if (oRow["END_TIME"] != DBNull.Value) oResult[sPrefix + "END_TIME"] = vdtDate.Date + (TimeSpan)oRow["END_TIME"];
                    }
                    oDt.Rows.Add(oResult);
                }
                oDs.AcceptChanges();
                roDs = oDs;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetCalendarDetailsOfTheDay");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// The SQL condition on a setting's kind, item and code.
        /// </summary>
        private string CacheKey(int viCacheType, int viCacheItemType, string vsCacheCode)
        {
            return "CACHE_TYPE = " + viCacheType.ToString(CultureInfo.InvariantCulture) + " AND CACHE_ITEM_TYPE = " + viCacheItemType.ToString(CultureInfo.InvariantCulture) +
                " AND CACHE_CODE = " + Text(vsCacheCode ?? string.Empty);
        }

        /// <summary>
        /// A text as a SQL literal, N'...', its quotes doubled by CompileSQL.
        /// </summary>
        private string Text(string vsText)
        {
            return "N'" + oTools.CompileSQL(vsText) + "'";
        }

        /// <summary>
        /// Writes an error of a procedure of this class to the program's error log.
        /// </summary>
        private void LogError(Exception voEx, string vsProcedure)
        {
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, CLASS_NAME, NAMESPACE_NAME);
            }
            catch
            {
            }
        }
    }
}
