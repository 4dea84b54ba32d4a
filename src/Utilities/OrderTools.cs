using System;
using System.Data;
using System.Globalization;

namespace Utilities
{
    /// <summary>
    /// Reads the values of a project (ORDER_MASTER) that the import needs: its dates and its
    /// man-hour rate.
    /// </summary>
    public class OrderTools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// Project reads through the program's Tools.
        /// </summary>
        public OrderTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The end and start date of the project viOrderId, in that order of the arguments
        /// (frmImportWizard.ResultPagesAndTaskValidation.cs:951), as "yyyy-MM-dd HH:mm:ss"; a date the project lacks comes
        /// back empty. Returns 1, or -1 with rsErr for a project that does not exist or a failed
        /// query.
        /// </summary>
        public int Get_Order_Dates(int viOrderId, ref string rsEndDate, ref string rsStartDate, ref string rsErr)
        {
            DataSet oDs = null;
            try
            {
                DataRow oDr = ReadOrder("START_DATE, END_DATE", viOrderId, ref oDs);
                rsStartDate = FormatDate(oDr["START_DATE"]);
                rsEndDate = FormatDate(oDr["END_DATE"]);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "Get_Order_Dates");
                return -1;
            }
        }

        /// <summary>
        /// The cost of one man-hour on the project viOrderId (ORDER_MASTER.MAN_HOUR_RATE), by
        /// which the import multiplies a task's budgeted hours into its budgeted cost
        /// (frmImportWizard.UpdateBulkImportFinalize.cs:307-315); a project without a rate costs 0. Returns 1, or -1
        /// with rsErr for a project that does not exist or a failed query, leaving rdRate as it
        /// was.
        /// </summary>
        public int Get_ManHourRate(int viOrderId, ref decimal rdRate, ref string rsErr)
        {
            DataSet oDs = null;
            try
            {
                DataRow oDr = ReadOrder("MAN_HOUR_RATE", viOrderId, ref oDs);
                rdRate = oDr["MAN_HOUR_RATE"] == DBNull.Value ? 0 : Convert.ToDecimal(oDr["MAN_HOUR_RATE"], CultureInfo.InvariantCulture);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "Get_ManHourRate");
                return -1;
            }
        }

        /// <summary>
        /// The columns vsColumns of the project viOrderId; throws when the query fails or the
        /// project does not exist.
        /// </summary>
        private DataRow ReadOrder(string vsColumns, int viOrderId, ref DataSet roDs)
        {
            string sErr = string.Empty;
            string[] sSql = { "*,SELECT " + vsColumns + " FROM ORDER_MASTER WHERE ORDER_ID = " + viOrderId.ToString(CultureInfo.InvariantCulture) };
            if (oTools.GetData(oTools.Native, sSql, ref roDs, ref sErr) != 1)
                throw new Exception(sErr);
            if (roDs.Tables[0].Rows.Count == 0)
                throw new Exception("Project " + viOrderId.ToString(CultureInfo.InvariantCulture) + " does not exist.");
            return roDs.Tables[0].Rows[0];
        }

        private static string FormatDate(object voValue)
        {
            return voValue == DBNull.Value ? string.Empty : Convert.ToDateTime(voValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private void LogError(Exception voEx, string vsProcedure)
        {
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "OrderTools", "Utilities");
            }
            catch
            {
            }
        }
    }
}
