/*
 * Stand-in for Microsoft Excel as an automation server: the application, its workbooks and
 * worksheets, and the custom properties of a worksheet, as far as the module drives them. A
 * workbook lives in an EPPlus 4.5.3.3 package and is saved as .xlsx. Collections count from 1,
 * as Excel's do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using OfficeOpenXml;

namespace Excel
{
    /// <summary>
    /// The running Excel. It starts as Excel starts for its user, with one blank workbook open.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// The open workbooks.
        /// </summary>
        public Workbooks Workbooks { get; private set; }

        /// <summary>
        /// The workbook the user works in: the one opened last.
        /// </summary>
        public Workbook ActiveWorkbook { get; internal set; }

        public Application()
        {
            Workbooks = new Workbooks(this);
            Workbooks.Add();
        }
    }

    /// <summary>
    /// The open workbooks of the application.
    /// </summary>
    public class Workbooks
    {
        private readonly Application oApplication;

        internal Workbooks(Application voApplication)
        {
            oApplication = voApplication;
        }

        /// <summary>
        /// Opens a new workbook with one blank sheet and makes it the active workbook.
        /// </summary>
        public Workbook Add()
        {
            Workbook oBook = new Workbook();
            oApplication.ActiveWorkbook = oBook;
            return oBook;
        }
    }

    /// <summary>
    /// A workbook, kept in an EPPlus package.
    /// </summary>
    public class Workbook
    {
        internal readonly ExcelPackage oPackage = new ExcelPackage();

        /// <summary>
        /// The sheets of the workbook.
        /// </summary>
        public Sheets Worksheets { get; private set; }

        /// <summary>
        /// The sheet the user works in: the one added last.
        /// </summary>
        public Worksheet ActiveSheet { get; internal set; }

        internal Workbook()
        {
            Worksheets = new Sheets(this);
            Worksheets.Add();
        }

        /// <summary>
        /// Saves the workbook as an .xlsx file, as the user does from Excel. The custom properties
        /// of the sheets are not written: EPPlus has no place for them.
        /// </summary>
        public void SaveAs(string Filename)
        {
            oPackage.SaveAs(new FileInfo(Filename));
        }
    }

    /// <summary>
    /// The sheets of a workbook.
    /// </summary>
    public class Sheets
    {
        private readonly Workbook oBook;

        internal Sheets(Workbook voBook)
        {
            oBook = voBook;
        }

        /// <summary>
        /// Adds a blank sheet, named Sheet1, Sheet2, ... in turn, and makes it the active sheet.
        /// </summary>
        public Worksheet Add()
        {
            ExcelWorksheets oSheets = oBook.oPackage.Workbook.Worksheets;
            int iNo = oSheets.Count + 1;
            while (oSheets["Sheet" + iNo] != null) iNo++;
            Worksheet oSheet = new Worksheet(oSheets.Add("Sheet" + iNo));
            oBook.ActiveSheet = oSheet;
            return oSheet;
        }
    }

    /// <summary>
    /// A worksheet.
    /// </summary>
    public class Worksheet
    {
        internal readonly ExcelWorksheet oSheet;

        /// <summary>
        /// The named values the program tags the sheet with; kept while Excel runs.
        /// </summary>
        public CustomProperties CustomProperties { get; private set; }

        internal Worksheet(ExcelWorksheet voSheet)
        {
            oSheet = voSheet;
            CustomProperties = new CustomProperties();
        }

        /// <summary>
        /// Every cell of the sheet.
        /// </summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, ExcelPackage.MaxRows, ExcelPackage.MaxColumns); }
        }

        /// <summary>
        /// The block of cells between two corners, each an address such as "A1" or a Range; with
        /// no second corner, the first alone. The corners may be given in any order.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            ExcelCellAddress oFirst = Corner(Cell1);
            ExcelCellAddress oSecond = Cell2 == null || Cell2 is System.Reflection.Missing ? oFirst : Corner(Cell2);
            return new Range(this, Math.Min(oFirst.Row, oSecond.Row), Math.Min(oFirst.Column, oSecond.Column),
                Math.Max(oFirst.Row, oSecond.Row), Math.Max(oFirst.Column, oSecond.Column));
        }

        private static ExcelCellAddress Corner(object voCell)
        {
            Range oRange = voCell as Range;
            return oRange != null ? new ExcelCellAddress(oRange.iRow1, oRange.iCol1) : new ExcelCellAddress(voCell.ToString());
        }

        /// <summary>
        /// Pastes the text on the clipboard from the top left cell of Destination on: one row a
        /// line, one cell a tab-separated field, each field entered as if typed into its cell.
        /// </summary>
        public void Paste(object Destination)
        {
            Range oDestination = (Range)Destination;
            string[] saLines = Clipboard.GetText().Replace("\r\n", "\n").Split('\n');
            // The text ends with a line break, which starts no further row.
            int iLines = saLines.Length > 0 && saLines[saLines.Length - 1].Length == 0 ? saLines.Length - 1 : saLines.Length;
            for (int iLine = 0; iLine < iLines; iLine++)
            {
                string[] saFields = saLines[iLine].Split('\t');
                for (int iField = 0; iField < saFields.Length; iField++)
                    Range.Enter(oSheet.Cells[oDestination.iRow1 + iLine, oDestination.iCol1 + iField], saFields[iField]);
            }
        }
    }

    /// <summary>
    /// The custom properties of a worksheet.
    /// </summary>
    public class CustomProperties
    {
        private readonly List<CustomProperty> oProperties = new List<CustomProperty>();

        /// <summary>
        /// How many properties the sheet has.
        /// </summary>
        public int Count
        {
            get { return oProperties.Count; }
        }

        /// <summary>
        /// The Index-th property, counted from 1.
        /// </summary>
        public CustomProperty this[int Index]
        {
            get { return oProperties[Index - 1]; }
        }

        /// <summary>
        /// Adds a property.
        /// </summary>
        public CustomProperty Add(string Name, object Value)
        {
            CustomProperty oProperty = new CustomProperty(Name) { Value = Value };
            oProperties.Add(oProperty);
            return oProperty;
        }
    }

    /// <summary>
    /// A named value on a worksheet.
    /// </summary>
    public class CustomProperty
    {
        /// <summary>
        /// The property's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The property's value.
        /// </summary>
        public object Value { get; set; }

        internal CustomProperty(string vsName)
        {
            Name = vsName;
        }
    }
}
