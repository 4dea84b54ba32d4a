/*
 * Stand-in for Microsoft Excel's Range object and what hangs off it (its data validation,
 * interior, font and borders), as far as the module drives them, on the EPPlus 4.5.3.3 sheet of
 * the stand-in workbook. Numbers given for Excel's constants are Excel's own: colour indexes,
 * xlColorIndexNone (-4142), xlContinuous (1), the validation types xlValidateWholeNumber (1),
 * xlValidateDecimal (2) and xlValidateList (3), the alert style xlValidAlertStop (1) and the
 * operators xlBetween (1) and xlGreater (5).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.DataValidation.Contracts;
using OfficeOpenXml.Style;

namespace Excel
{
    /// <summary>
    /// A block of cells of a worksheet.
    /// </summary>
    public class Range
    {
        internal const int NONE = -4142;
        internal readonly Worksheet oSheet;
        internal readonly int iRow1, iCol1, iRow2, iCol2;

        internal Range(Worksheet voSheet, int viRow1, int viCol1, int viRow2, int viCol2)
        {
            oSheet = voSheet;
            iRow1 = viRow1;
            iCol1 = viCol1;
            iRow2 = viRow2;
            iCol2 = viCol2;
        }

        internal ExcelRange Block
        {
            get { return oSheet.oSheet.Cells[iRow1, iCol1, iRow2, iCol2]; }
        }

        internal string Address
        {
            get { return Block.Address; }
        }

        /// <summary>
        /// The cell at RowIndex, ColumnIndex, counted from 1 from the top left cell of the block.
        /// </summary>
        public Range this[int RowIndex, int ColumnIndex]
        {
            get
            {
                int iRow = iRow1 + RowIndex - 1, iCol = iCol1 + ColumnIndex - 1;
                return new Range(oSheet, iRow, iCol, iRow, iCol);
            }
        }

        /// <summary>
        /// The whole columns the block lies in.
        /// </summary>
        public Range EntireColumn
        {
            get { return new Range(oSheet, 1, iCol1, ExcelPackage.MaxRows, iCol2); }
        }

        /// <summary>
        /// The data validation of the block.
        /// </summary>
        public Validation Validation
        {
            get { return new Validation(this); }
        }

        /// <summary>
        /// The fill of the block.
        /// </summary>
        public Interior Interior
        {
            get { return new Interior(this); }
        }

        /// <summary>
        /// The font of the block.
        /// </summary>
        public Font Font
        {
            get { return new Font(this); }
        }

        /// <summary>
        /// The borders of the block's cells.
        /// </summary>
        public Borders Borders
        {
            get { return new Borders(this); }
        }

        /// <summary>
        /// The value of the block's top left cell. A text is entered as if typed into each cell.
        /// </summary>
        public object Value2
        {
            get { return oSheet.oSheet.Cells[iRow1, iCol1].Value; }
            set
            {
                for (int iRow = iRow1; iRow <= iRow2; iRow++)
                    for (int iCol = iCol1; iCol <= iCol2; iCol++)
                    {
                        if (value is string) Enter(oSheet.oSheet.Cells[iRow, iCol], (string)value);
                        else oSheet.oSheet.Cells[iRow, iCol].Value = value;
                    }
            }
        }

        /// <summary>
        /// The number format of the block's cells, such as "@" for text.
        /// </summary>
        public object NumberFormat
        {
            get { return oSheet.oSheet.Cells[iRow1, iCol1].Style.Numberformat.Format; }
            set { Block.Style.Numberformat.Format = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Makes the block the sheet's selection.
        /// </summary>
        public object Select()
        {
            oSheet.oSheet.Select(Address);
            return true;
        }

        /// <summary>
        /// Empties the block's cells; their formats and validation stay.
        /// </summary>
        public object ClearContents()
        {
            List<ExcelRangeBase> oCells = new List<ExcelRangeBase>();
            foreach (ExcelRangeBase oCell in Block) oCells.Add(oCell);
            foreach (ExcelRangeBase oCell in oCells) oCell.Value = null;
            return true;
        }

        /// <summary>
        /// Sets the width of the block's columns to fit what their cells show; only the cells that
        /// hold a value are measured (EPPlus measures every cell of the block, also those that are
        /// only formatted or validated, which are most of a whole column).
        /// </summary>
        public object AutoFit()
        {
            ExcelWorksheet oWorksheet = Block.Worksheet;
            ExcelAddressBase oUsed = oWorksheet.Dimension;
            if (oUsed == null) return true;
            int iToRow = Math.Min(Block.End.Row, oUsed.End.Row), iToColumn = Math.Min(Block.End.Column, oUsed.End.Column);
            for (int iColumn = Math.Max(Block.Start.Column, oUsed.Start.Column); iColumn <= iToColumn; iColumn++)
            {
                double dWidth = 0;
                for (int iRow = Math.Max(Block.Start.Row, oUsed.Start.Row); iRow <= iToRow; iRow++)
                {
                    if (oWorksheet.GetValue(iRow, iColumn) == null) continue;
                    oWorksheet.Cells[iRow, iColumn].AutoFitColumns();
                    dWidth = Math.Max(dWidth, oWorksheet.Column(iColumn).Width);
                }
                if (dWidth > 0) oWorksheet.Column(iColumn).Width = dWidth;
            }
            return true;
        }

        /// <summary>
        /// Enters vsText into a cell as Excel takes what is typed: kept as text in a cell formatted
        /// "@", otherwise a number or a date when it reads as one in the user's culture.
        /// </summary>
        internal static void Enter(ExcelRangeBase voCell, string vsText)
        {
            double dValue;
            DateTime dtValue;
            if (vsText.Length == 0)
                voCell.Value = null;
            else if (voCell.Style.Numberformat.Format == "@")
                voCell.Value = vsText;
            else if (double.TryParse(vsText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out dValue))
                voCell.Value = dValue;
            else if (DateTime.TryParse(vsText, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtValue))
                voCell.Value = dtValue;
            else
                voCell.Value = vsText;
        }

        /// <summary>
        /// True when the address voAddress shares a cell with the block.
        /// </summary>
        internal bool Overlaps(ExcelAddressBase voAddress)
        {
            return voAddress.Start.Row <= iRow2 && voAddress.End.Row >= iRow1
                && voAddress.Start.Column <= iCol2 && voAddress.End.Column >= iCol1;
        }
    }

    /// <summary>
    /// The data validation of a block of cells: a rule on what may be entered, and the messages
    /// shown.
    /// </summary>
    public class Validation
    {
        private readonly Range oRange;

        internal Validation(Range voRange)
        {
            oRange = voRange;
        }

        private ExcelDataValidationCollection Rules
        {
            get { return oRange.oSheet.oSheet.DataValidations; }
        }

        /// <summary>
        /// The rule on exactly this block, added by Add.
        /// </summary>
        private IExcelDataValidation Rule
        {
            get
            {
                string sAddress = oRange.Address;
                IExcelDataValidation oRule = Rules.Find(v => v.Address.Address == sAddress);
                if (oRule == null) throw new InvalidOperationException("The cells " + sAddress + " have no validation.");
                return oRule;
            }
        }

        /// <summary>
        /// Puts a rule on the block: a list (Formula1 either "=" and a range, or the items
        /// separated by commas), or a whole or decimal number between Formula1 and Formula2 or
        /// greater than Formula1.
        /// </summary>
        public void Add(int Type, object AlertStyle, object Operator, object Formula1, object Formula2)
        {
            string sAddress = oRange.Address;
            string sFormula1 = Convert.ToString(Formula1, CultureInfo.InvariantCulture);
            IExcelDataValidation oRule;
            switch (Type)
            {
                case 3:
                    IExcelDataValidationList oList = Rules.AddListValidation(sAddress);
                    if (sFormula1.StartsWith("="))
                        oList.Formula.ExcelFormula = sFormula1.Substring(1);
                    else
                        foreach (string sItem in sFormula1.Split(',')) oList.Formula.Values.Add(sItem);
                    oRule = oList;
                    break;
                case 1:
                    IExcelDataValidationInt oWhole = Rules.AddIntegerValidation(sAddress);
                    oWhole.Operator = Compare(Operator);
                    oWhole.Formula.Value = Convert.ToInt32(sFormula1, CultureInfo.InvariantCulture);
                    if (oWhole.Operator == ExcelDataValidationOperator.between)
                        oWhole.Formula2.Value = Convert.ToInt32(Formula2, CultureInfo.InvariantCulture);
                    oRule = oWhole;
                    break;
                case 2:
                    IExcelDataValidationDecimal oDecimal = Rules.AddDecimalValidation(sAddress);
                    oDecimal.Operator = Compare(Operator);
                    oDecimal.Formula.Value = Convert.ToDouble(sFormula1, CultureInfo.InvariantCulture);
                    if (oDecimal.Operator == ExcelDataValidationOperator.between)
                        oDecimal.Formula2.Value = Convert.ToDouble(Formula2, CultureInfo.InvariantCulture);
                    oRule = oDecimal;
                    break;
                default:
                    throw new ArgumentException("Validation type " + Type + " is not supported.");
            }
            if (Convert.ToInt32(AlertStyle) != 1) throw new ArgumentException("Alert style " + AlertStyle + " is not supported.");
            oRule.ErrorStyle = ExcelDataValidationWarningStyle.stop;
        }

        private static ExcelDataValidationOperator Compare(object voOperator)
        {
            switch (Convert.ToInt32(voOperator))
            {
                case 1: return ExcelDataValidationOperator.between;
                case 5: return ExcelDataValidationOperator.greaterThan;
                default: throw new ArgumentException("Operator " + voOperator + " is not supported.");
            }
        }

        /// <summary>
        /// Removes every rule that lies on a cell of the block.
        /// </summary>
        public void Delete()
        {
            Rules.RemoveAll(v => oRange.Overlaps(v.Address));
        }

        /// <summary>
        /// Whether a blank cell passes the rule.
        /// </summary>
        public bool IgnoreBlank
        {
            set { Rule.AllowBlank = value; }
        }

        /// <summary>
        /// Whether a list shows its drop-down; EPPlus always shows it.
        /// </summary>
        public bool InCellDropdown
        {
            set { if (!value) throw new NotSupportedException("A list without its drop-down is not supported."); }
        }

        /// <summary>
        /// Title of the note shown when a cell of the block is selected.
        /// </summary>
        public string InputTitle
        {
            set { Rule.PromptTitle = value; }
        }

        /// <summary>
        /// Text of the note shown when a cell of the block is selected.
        /// </summary>
        public string InputMessage
        {
            set { Rule.Prompt = value; }
        }

        /// <summary>
        /// Title of the message shown when an entry breaks the rule.
        /// </summary>
        public string ErrorTitle
        {
            set { Rule.ErrorTitle = value; }
        }

        /// <summary>
        /// Text of the message shown when an entry breaks the rule.
        /// </summary>
        public string ErrorMessage
        {
            set { Rule.Error = value; }
        }

        /// <summary>
        /// Whether an entry that breaks the rule is refused with the message.
        /// </summary>
        public bool ShowError
        {
            set { Rule.ShowErrorMessage = value; }
        }
    }

    /// <summary>
    /// The fill of a block of cells.
    /// </summary>
    public class Interior
    {
        private readonly Range oRange;

        internal Interior(Range voRange)
        {
            oRange = voRange;
        }

        /// <summary>
        /// Colour of the fill by Excel's colour index (1 black, 2 white, ...), or xlColorIndexNone
        /// for no fill.
        /// </summary>
        public object ColorIndex
        {
            set
            {
                ExcelFill oFill = oRange.Block.Style.Fill;
                int iIndex = Convert.ToInt32(value);
                if (iIndex == Range.NONE)
                {
                    oFill.PatternType = ExcelFillStyle.None;
                    return;
                }
                oFill.PatternType = ExcelFillStyle.Solid;
                // Excel's colour index n is entry n + 7 of the workbook's colour table.
                oFill.BackgroundColor.Indexed = iIndex + 7;
            }
        }
    }

    /// <summary>
    /// The font of a block of cells.
    /// </summary>
    public class Font
    {
        private readonly Range oRange;

        internal Font(Range voRange)
        {
            oRange = voRange;
        }

        /// <summary>
        /// Colour of the text by Excel's colour index, or xlColorIndexNone for the automatic
        /// colour.
        /// </summary>
        public object ColorIndex
        {
            set
            {
                int iIndex = Convert.ToInt32(value);
                // Entry 64 of the colour table is the automatic text colour.
                oRange.Block.Style.Font.Color.Indexed = iIndex == Range.NONE ? 64 : iIndex + 7;
            }
        }

        /// <summary>
        /// Whether the text is bold.
        /// </summary>
        public object Bold
        {
            set { oRange.Block.Style.Font.Bold = Convert.ToBoolean(value); }
        }
    }

    /// <summary>
    /// The borders of each cell of a block.
    /// </summary>
    public class Borders
    {
        private readonly Range oRange;

        internal Borders(Range voRange)
        {
            oRange = voRange;
        }

        /// <summary>
        /// xlContinuous draws a thin line round every cell; xlLineStyleNone (-4142) removes it.
        /// </summary>
        public object LineStyle
        {
            set
            {
                int iStyle = Convert.ToInt32(value);
                if (iStyle != 1 && iStyle != Range.NONE) throw new ArgumentException("Line style " + value + " is not supported.");
                ExcelBorderStyle eStyle = iStyle == 1 ? ExcelBorderStyle.Thin : ExcelBorderStyle.None;
                Border oBorder = oRange.Block.Style.Border;
                oBorder.Top.Style = eStyle;
                oBorder.Bottom.Style = eStyle;
                oBorder.Left.Style = eStyle;
                oBorder.Right.Style = eStyle;
            }
        }
    }
}
