/*
 * Stand-in for the Excel OLE DB providers (Microsoft Jet 4.0 and ACE 12.0) reached through
 * System.Data.OleDb, whose Mono implementation throws in every constructor. These classes are
 * compiled into the program, where they take the place of the framework's (warning CS0436).
 * They read workbooks through ExcelDataReader the way the providers serve them: each worksheet
 * is a table named "Sheet$", listed in name order; "SELECT * FROM [Sheet$]" or
 * "[Sheet$A1:IP100]" gives its used range or the range, with the first row as column names
 * (HDR=Yes, the default) or columns F1..Fn (HDR=No); Jet opens only .xls workbooks.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        /// <summary>
        /// The schema rowset of the tables: here the worksheets.
        /// </summary>
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection : IDisposable
    {
        private readonly Dictionary<string, List<object[]>> oSheets = new Dictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly string sFile, sProvider;

        internal bool bHeader = true;

        public string ConnectionString { get; private set; }
        public ConnectionState State { get; private set; }

        public OleDbConnection(string vsConnectionString)
        {
            ConnectionString = vsConnectionString;
            DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder { ConnectionString = vsConnectionString };
            sFile = oBuilder.ContainsKey("Data Source") ? oBuilder["Data Source"].ToString() : string.Empty;
            sProvider = oBuilder.ContainsKey("Provider") ? oBuilder["Provider"].ToString() : string.Empty;
            string sProperties = oBuilder.ContainsKey("Extended Properties") ? oBuilder["Extended Properties"].ToString() : string.Empty;
            bHeader = !Regex.IsMatch(sProperties, @"HDR\s*=\s*No", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Reads the workbook's sheets, each a list of rows of cell values.
        /// </summary>
        public void Open()
        {
            if (!File.Exists(sFile)) throw new FileNotFoundException("The Microsoft Office Access database engine could not find the object '" + sFile + "'.", sFile);
            using (FileStream oStream = File.Open(sFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                bool bXlsx = oStream.ReadByte() == 'P' && oStream.ReadByte() == 'K';
                oStream.Position = 0;
                if (bXlsx && sProvider.StartsWith("Microsoft.Jet", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("External table is not in the expected format.");
                using (IExcelDataReader oReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    do
                    {
                        List<object[]> oRows = new List<object[]>();
                        while (oReader.Read())
                        {
                            object[] oRow = new object[oReader.FieldCount];
                            for (int i = 0; i < oRow.Length; i++) oRow[i] = oReader.GetValue(i);
                            oRows.Add(oRow);
                        }
                        oSheets[oReader.Name] = oRows;
                    } while (oReader.NextResult());
                }
            }
            State = ConnectionState.Open;
        }

        public void Close()
        {
            oSheets.Clear();
            State = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The tables of the workbook: one row per worksheet, named "Sheet$" (quoted when the
        /// name holds blanks or signs), in name order, of TABLE_TYPE "TABLE".
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid voSchema, object[] voRestrictions)
        {
            if (voSchema != OleDbSchemaGuid.Tables) throw new ArgumentException("Only the tables schema is served.");
            DataTable oTables = new DataTable("Tables");
            foreach (string sColumn in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" }) oTables.Columns.Add(sColumn);
            foreach (string sSheet in oSheets.Keys.OrderBy(s => s, StringComparer.OrdinalIgnoreCase))
            {
                string sName = Regex.IsMatch(sSheet, @"^\w+$") ? sSheet + "$" : "'" + sSheet.Replace("'", "''") + "$'";
                oTables.Rows.Add(null, null, sName, "TABLE");
            }
            return oTables;
        }

        /// <summary>
        /// The rows of a sheet between the given cells (1-based, inclusive); without them the used
        /// range.
        /// </summary>
        internal List<object[]> Cells(string vsSheet, out int riFirstColumn, out int riLastColumn, out int riFirstRow, out int riLastRow)
        {
            List<object[]> oRows;
            if (!oSheets.TryGetValue(vsSheet, out oRows)) throw new InvalidOperationException("The Microsoft Office Access database engine could not find the object '" + vsSheet + "$'.");
            riFirstColumn = riFirstRow = 1;
            riLastRow = oRows.FindLastIndex(r => r.Any(c => !IsEmpty(c))) + 1;
            riLastColumn = oRows.Count == 0 ? 0 : oRows.Max(r => Array.FindLastIndex(r, c => !IsEmpty(c)) + 1);
            return oRows;
        }

        internal static bool IsEmpty(object voValue)
        {
            return voValue == null || voValue is DBNull || voValue.ToString().Length == 0;
        }
    }

    public sealed class OleDbParameter
    {
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter Add(string vsName, OleDbType veType)
        {
            OleDbParameter oParameter = new OleDbParameter();
            Add(oParameter);
            return oParameter;
        }
    }

    /// <summary>
    /// A statement for the workbook; the stand-in reads workbooks and writes none.
    /// </summary>
    public sealed class OleDbCommand
    {
        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            throw new NotSupportedException("The Excel provider stand-in does not write workbooks.");
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly string sSelect;
        private readonly OleDbConnection oConnection;

        public OleDbDataAdapter(string vsSelect, OleDbConnection voConnection)
        {
            sSelect = vsSelect;
            oConnection = voConnection;
        }

        public int Fill(DataSet roDs)
        {
            return Fill(roDs, "Table");
        }

        /// <summary>
        /// Runs "SELECT * FROM [Sheet$]" or "[Sheet$A1:IP100]" into the table vsTable of roDs.
        /// A column whose values are all numbers is a Double column, all dates a DateTime column,
        /// else text.
        /// </summary>
        public int Fill(DataSet roDs, string vsTable)
        {
            Match oMatch = Regex.Match(sSelect, @"^\s*SELECT\s+\*\s+FROM\s+\[\s*'?(.+?)'?\$([A-Z]+)?(\d+)?(?::([A-Z]+)(\d+))?'?\s*\]\s*$", RegexOptions.IgnoreCase);
            if (!oMatch.Success) throw new InvalidOperationException("Syntax error in FROM clause.");
            int iFirstColumn, iLastColumn, iFirstRow, iLastRow;
            List<object[]> oRows = oConnection.Cells(oMatch.Groups[1].Value.Replace("''", "'"), out iFirstColumn, out iLastColumn, out iFirstRow, out iLastRow);
            if (oMatch.Groups[4].Success)
            {
                iFirstColumn = ColumnNumber(oMatch.Groups[2].Value);
                iFirstRow = int.Parse(oMatch.Groups[3].Value);
                iLastColumn = ColumnNumber(oMatch.Groups[4].Value);
                iLastRow = Math.Min(int.Parse(oMatch.Groups[5].Value), iLastRow);
            }
            Func<int, int, object> Cell = (r, c) => r <= oRows.Count && c <= oRows[r - 1].Length ? oRows[r - 1][c - 1] : null;
            DataTable oTable = new DataTable(vsTable);
            int iFirstData = oConnection.bHeader ? iFirstRow + 1 : iFirstRow;
            for (int c = iFirstColumn; c <= iLastColumn; c++)
            {
                string sName = oConnection.bHeader && !OleDbConnection.IsEmpty(Cell(iFirstRow, c)) ? Cell(iFirstRow, c).ToString() : "F" + (c - iFirstColumn + 1);
                string sUnique = sName;
                for (int i = 1; oTable.Columns.Contains(sUnique); i++) sUnique = sName + i;
                List<object> oValues = Enumerable.Range(iFirstData, Math.Max(0, iLastRow - iFirstData + 1)).Select(r => Cell(r, c)).Where(v => !OleDbConnection.IsEmpty(v)).ToList();
                Type oType = oValues.Count > 0 && oValues.All(v => v is double) ? typeof(double) : oValues.Count > 0 && oValues.All(v => v is DateTime) ? typeof(DateTime) : typeof(string);
                oTable.Columns.Add(sUnique, oType);
            }
            for (int r = iFirstData; r <= iLastRow; r++)
            {
                DataRow oRow = oTable.NewRow();
                for (int c = iFirstColumn; c <= iLastColumn; c++)
                {
                    object oValue = Cell(r, c);
                    oRow[c - iFirstColumn] = OleDbConnection.IsEmpty(oValue) ? DBNull.Value : oTable.Columns[c - iFirstColumn].DataType == typeof(string) ? Convert.ToString(oValue) : oValue;
                }
                oTable.Rows.Add(oRow);
            }
            if (roDs.Tables.Contains(vsTable)) roDs.Tables.Remove(vsTable);
            roDs.Tables.Add(oTable);
            return oTable.Rows.Count;
        }

        /// <summary>
        /// The number of a column from its letters: A is 1, IP is 250.
        /// </summary>
        private static int ColumnNumber(string vsLetters)
        {
            return vsLetters.ToUpperInvariant().Aggregate(0, (n, c) => n * 26 + c - 'A' + 1);
        }
    }
}
