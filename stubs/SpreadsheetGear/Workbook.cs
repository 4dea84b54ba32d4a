/*
 * Stand-in for the SpreadsheetGear workbook library: the members the module calls, reading
 * .xlsx and .xls workbooks through ExcelDataReader. GetDataSet turns a range into a table whose
 * columns are named by the range's first row and whose values are the cells' text as Excel shows
 * it through their number formats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace SpreadsheetGear.Data
{
    [Flags]
    public enum GetDataFlags
    {
        None = 0,
        /// <summary>
        /// Cells give their text as shown, through their number formats, instead of their values.
        /// </summary>
        FormattedText = 1
    }
}

namespace SpreadsheetGear
{
    /// <summary>
    /// In this stub IRange has no members, unlike SpreadsheetGear's, which gives a range's values,
    /// text and address. Here a range is read only through Range.ToString, which gives the address
    /// in the form that GetDataSet parses.
    /// </summary>
    public interface IRange { }

    public interface IWorksheet
    {
        /// <summary>
        /// The range from the first cell to the last cell that holds a value.
        /// </summary>
        IRange UsedRange { get; }
    }

    public interface IWorksheets : IEnumerable
    {
        IWorksheet this[int viIndex] { get; }
    }

    public interface ISheets
    {
        int Count { get; }
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        ISheets Sheets { get; }

        /// <summary>
        /// A table of the range vsRange ("Sheet!$A$1:$D$9"), its first row giving the column names.
        /// </summary>
        DataSet GetDataSet(string vsRange, Data.GetDataFlags veFlags);
    }

    public static class Factory
    {
        public static IWorkbook GetWorkbook(string vsFile)
        {
            return GetWorkbook(vsFile, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Opens a workbook; voCulture formats the cells' text.
        /// </summary>
        public static IWorkbook GetWorkbook(string vsFile, CultureInfo voCulture)
        {
            return new Workbook(vsFile, voCulture);
        }
    }

    internal class Cell
    {
        public object Value;
        public string Format;
    }

    internal class Worksheet : IWorksheet
    {
        public readonly string Name;
        public readonly List<Cell[]> Rows = new List<Cell[]>();

        public Worksheet(string vsName)
        {
            Name = vsName;
        }

        public IRange UsedRange
        {
            get
            {
                int iRows = Rows.FindLastIndex(r => r.Any(c => c.Value != null)) + 1;
                int iColumns = Rows.Count == 0 ? 0 : Rows.Max(r => Array.FindLastIndex(r, c => c.Value != null) + 1);
                return new Range(this, 1, 1, Math.Max(1, iRows), Math.Max(1, iColumns));
            }
        }
    }

    internal class Range : IRange
    {
        public readonly Worksheet Sheet;
        public readonly int FirstRow, FirstColumn, LastRow, LastColumn;

        public Range(Worksheet voSheet, int viFirstRow, int viFirstColumn, int viLastRow, int viLastColumn)
        {
            Sheet = voSheet;
            FirstRow = viFirstRow;
            FirstColumn = viFirstColumn;
            LastRow = viLastRow;
            LastColumn = viLastColumn;
        }

        /// <summary>
        /// The range's address with its sheet: 'Sheet 1'!$A$1:$D$9.
        /// </summary>
        public override string ToString()
        {
            return "'" + Sheet.Name.Replace("'", "''") + "'!$" + Letters(FirstColumn) + "$" + FirstRow + ":$" + Letters(LastColumn) + "$" + LastRow;
        }

        private static string Letters(int viColumn)
        {
            string sLetters = string.Empty;
            for (; viColumn > 0; viColumn = (viColumn - 1) / 26) sLetters = (char)('A' + (viColumn - 1) % 26) + sLetters;
            return sLetters;
        }
    }

    internal class Workbook : IWorkbook, IWorksheets, ISheets
    {
        private readonly List<Worksheet> oSheets = new List<Worksheet>();
        private readonly CultureInfo oCulture;

        public Workbook(string vsFile, CultureInfo voCulture)
        {
            oCulture = voCulture;
            using (FileStream oStream = File.Open(vsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader oReader = ExcelReaderFactory.CreateReader(oStream))
            {
                do
                {
                    Worksheet oSheet = new Worksheet(oReader.Name);
                    while (oReader.Read())
                    {
                        Cell[] oRow = new Cell[oReader.FieldCount];
                        for (int i = 0; i < oRow.Length; i++)
                        {
                            object oValue = oReader.GetValue(i);
                            oRow[i] = new Cell { Value = oValue == null || oValue.ToString().Length == 0 ? null : oValue, Format = oReader.GetNumberFormatString(i) };
                        }
                        oSheet.Rows.Add(oRow);
                    }
                    oSheets.Add(oSheet);
                } while (oReader.NextResult());
            }
        }

        public IWorksheets Worksheets
        {
            get { return this; }
        }

        public ISheets Sheets
        {
            get { return this; }
        }

        public int Count
        {
            get { return oSheets.Count; }
        }

        public IWorksheet this[int viIndex]
        {
            get { return oSheets[viIndex]; }
        }

        public IEnumerator GetEnumerator()
        {
            return oSheets.GetEnumerator();
        }

        public DataSet GetDataSet(string vsRange, Data.GetDataFlags veFlags)
        {
            Match oMatch = Regex.Match(vsRange, @"^'?(.*?)'?!\$?([A-Z]+)\$?(\d+):\$?([A-Z]+)\$?(\d+)$", RegexOptions.IgnoreCase);
            if (!oMatch.Success) throw new ArgumentException("Invalid range reference '" + vsRange + "'.");
            Worksheet oSheet = oSheets.First(s => s.Name.Equals(oMatch.Groups[1].Value.Replace("''", "'"), StringComparison.OrdinalIgnoreCase));
            int iFirstColumn = Number(oMatch.Groups[2].Value), iFirstRow = int.Parse(oMatch.Groups[3].Value);
            int iLastColumn = Number(oMatch.Groups[4].Value), iLastRow = int.Parse(oMatch.Groups[5].Value);
            bool bText = (veFlags & Data.GetDataFlags.FormattedText) != 0;
            Func<int, int, Cell> CellAt = (r, c) => r <= oSheet.Rows.Count && c <= oSheet.Rows[r - 1].Length ? oSheet.Rows[r - 1][c - 1] : new Cell();
            DataTable oTable = new DataTable(oSheet.Name);
            for (int c = iFirstColumn; c <= iLastColumn; c++)
                oTable.Columns.Add(Text(CellAt(iFirstRow, c)) ?? string.Empty, bText ? typeof(string) : typeof(object));
            for (int r = iFirstRow + 1; r <= iLastRow; r++)
                oTable.Rows.Add(Enumerable.Range(iFirstColumn, iLastColumn - iFirstColumn + 1).Select(c => (bText ? Text(CellAt(r, c)) : CellAt(r, c).Value) ?? (object)DBNull.Value).ToArray());
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oTable);
            return oDs;
        }

        private static int Number(string vsLetters)
        {
            return vsLetters.ToUpperInvariant().Aggregate(0, (n, c) => n * 26 + c - 'A' + 1);
        }

        /// <summary>
        /// The text Excel shows for a cell: its value through its number format.
        /// </summary>
        private string Text(Cell voCell)
        {
            object oValue = voCell.Value;
            // Bracketed parts such as [Red] or conditions are dropped and only the first section
            // is kept. A negative number therefore shows through the positive section with a minus
            // sign, whereas Excel and SpreadsheetGear use the second section: with
            // "#,##0;(#,##0)", -5 gives "-5" here, not "(5)".
            string sFormat = Regex.Replace(voCell.Format ?? "General", @"\[[^\]]*\]", string.Empty).Split(';')[0];
            bool bGeneral = sFormat.Length == 0 || sFormat.Equals("General", StringComparison.OrdinalIgnoreCase) || sFormat == "@";
            if (oValue == null) return null;
            if (oValue is bool) return (bool)oValue ? "TRUE" : "FALSE";
            if (oValue is DateTime)
            {
                DateTime dtValue = (DateTime)oValue;
                if (bGeneral) return dtValue.TimeOfDay.Ticks == 0 ? dtValue.ToString("d", oCulture) : dtValue.ToString("g", oCulture);
                return dtValue.ToString(DateFormat(sFormat), oCulture);
            }
            if (oValue is double)
                return bGeneral ? ((double)oValue).ToString("0.##########", oCulture) : ((double)oValue).ToString(sFormat, oCulture);
            return Convert.ToString(oValue, oCulture);
        }

        /// <summary>
        /// An Excel date format as a .NET one: m is the minute next to h or s, else the month;
        /// AM/PM turns the hours to a 12-hour clock.
        /// </summary>
        private static string DateFormat(string vsExcel)
        {
            bool bTwelve = Regex.IsMatch(vsExcel, "AM/PM|A/P", RegexOptions.IgnoreCase);
            StringBuilder oFormat = new StringBuilder();
            MatchCollection oTokens = Regex.Matches(vsExcel, "\"[^\"]*\"|\\\\.|AM/PM|A/P|y+|m+|d+|h+|s+|.", RegexOptions.IgnoreCase);
            for (int i = 0; i < oTokens.Count; i++)
            {
                string sToken = oTokens[i].Value, sLower = sToken.ToLowerInvariant();
                if (sLower[0] == 'm' && sToken.Length <= 2)
                {
                    bool bMinute = oTokens.Cast<Match>().Take(i).Reverse().Select(t => t.Value.ToLowerInvariant()).FirstOrDefault(t => char.IsLetter(t[0]))?.StartsWith("h") == true
                        || oTokens.Cast<Match>().Skip(i + 1).Select(t => t.Value.ToLowerInvariant()).FirstOrDefault(t => char.IsLetter(t[0]))?.StartsWith("s") == true;
                    oFormat.Append(bMinute ? sLower : sToken.ToUpperInvariant());
                }
                else if (sLower[0] == 'm') oFormat.Append(sToken.ToUpperInvariant());
                else if (sLower[0] == 'h') oFormat.Append(bTwelve ? sLower : sToken.ToUpperInvariant());
                else if (sLower == "am/pm" || sLower == "a/p") oFormat.Append("tt");
                else if (sLower[0] == 'y' || sLower[0] == 'd' || sLower[0] == 's') oFormat.Append(sLower);
                else if (sToken[0] == '"') oFormat.Append("'").Append(sToken.Trim('"')).Append("'");
                else oFormat.Append(sToken[0] == '\\' ? sToken : "\\" + sToken);
            }
            return oFormat.ToString();
        }
    }
}
