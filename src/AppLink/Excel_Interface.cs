using System;
using System.Data;
using System.Globalization;
using System.IO;
using ExcelDataReader;

namespace AppLink
{
    /// <summary>
    /// Reads the sheet of an Excel workbook (.xlsx or .xls) the user picked for an import.
    /// </summary>
    public class Excel_Interface
    {
        /// <summary>
        /// Set by the wizard while it writes validation errors to Excel; reading does not depend
        /// on it.
        /// </summary>
        public bool bCalFrmWriteErrs = false;

        private Shared.Tools oTools;

        /// <summary>
        /// A reader that logs no errors.
        /// </summary>
        public Excel_Interface()
        {
        }

        /// <summary>
        /// A reader that logs its errors through roTools.
        /// </summary>
        public Excel_Interface(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Reads the first sheet of vsFile into the table EXCEL_SHEET of roDs, in place of the one
        /// it held; the other tables of roDs stay. The columns are F1, F2, ... and every row of
        /// the sheet is a row of the table, the header row first, each value as text. With
        /// vbHeader the first row gives the column names instead and is not a row of the table.
        /// Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public int ReadExcel(ref DataSet roDs, string vsFile, bool vbHeader, ref string rsErr)
        {
            try
            {
                DataTable oDtSheet = new DataTable("EXCEL_SHEET");
                using (FileStream oStream = File.Open(vsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (IExcelDataReader oReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    bool bFirst = true;
                    while (oReader.Read())
                    {
                        // An empty cell is DBNull, as the OLE DB driver the callers used gave it.
                        object[] oValues = new object[oReader.FieldCount];
                        for (int i = 0; i < oReader.FieldCount; i++)
                            oValues[i] = oReader.IsDBNull(i) ? (object)DBNull.Value : Convert.ToString(oReader.GetValue(i), CultureInfo.CurrentCulture);
                        if (bFirst)
                        {
                            for (int i = 0; i < oValues.Length; i++)
                            {
                                string sName = vbHeader && oValues[i].ToString().Trim().Length > 0 ? oValues[i].ToString().Trim() : "F" + (i + 1);
                                oDtSheet.Columns.Add(oDtSheet.Columns.Contains(sName) ? "F" + (i + 1) : sName, typeof(string));
                            }
                            bFirst = false;
                            if (vbHeader) continue;
                        }
                        oDtSheet.Rows.Add(oValues);
                    }
                }
                if (roDs == null) roDs = new DataSet();
                if (roDs.Tables.Contains("EXCEL_SHEET")) roDs.Tables.Remove("EXCEL_SHEET");
                roDs.Tables.Add(oDtSheet);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                if (oTools != null) oTools.ErrorLog(ex.ToString(), ex.Message, "ReadExcel", "Excel_Interface", "AppLink");
                return -1;
            }
        }
    }
}
