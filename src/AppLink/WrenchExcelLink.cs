using System;

namespace AppLink
{
    /// <summary>
    /// Drives the running Excel for the module: the user's active workbook and sheet, and the
    /// formats, borders, validations, values and pasted text the module puts on that sheet. Rows
    /// and columns count from 1. Every method returns FUNCTION_SUCCESS, or FUNCTION_FAIL with
    /// the error in its ref string.
    /// </summary>
    public class WrenchExcelLink
    {
        /// <summary>
        /// What the methods return.
        /// </summary>
        public enum ReturnCodes
        {
            FUNCTION_FAIL = -1,
            FUNCTION_SUCCESS = 1
        }

        /// <summary>
        /// Excel's colour indexes for fills and text; None is no fill or the automatic text colour.
        /// </summary>
        public enum FontColorIndex
        {
            None = -4142,
            Black = 1,
            White = 2
        }

        /// <summary>
        /// Excel's kinds of data validation.
        /// </summary>
        public enum XlDVType
        {
            INTEGER = 1,
            DECIMAL = 2,
            INList = 3
        }

        /// <summary>
        /// Excel's reaction to an entry that breaks a validation: STOP refuses it.
        /// </summary>
        public enum XlDVAlertStyle
        {
            STOP = 1
        }

        /// <summary>
        /// Excel's comparisons of a numeric validation: between Formula1 and Formula2, or greater
        /// than Formula1.
        /// </summary>
        public enum XlFormatConditionOperator
        {
            BETWEEN = 1,
            GREATER_THEN = 5
        }

        /// <summary>
        /// Look of a block of cells for AssignBorder, which also draws a thin border round each
        /// cell.
        /// </summary>
        public class BorderStyle
        {
            /// <summary>Colour of the fill.</summary>
            public FontColorIndex InteriorColourIndex = FontColorIndex.None;
            /// <summary>Colour of the text.</summary>
            public FontColorIndex FontColorIndex = FontColorIndex.None;
            /// <summary>Whether the text is bold.</summary>
            public bool FontBold = false;
        }

        /// <summary>
        /// Number format and validation rule for ValidateData. With Formula1 empty only the
        /// number format is applied. Formula1 of a list is either "=" and a range or the items
        /// separated by commas; Formula2 is the upper bound of BETWEEN.
        /// </summary>
        public class Validation
        {
            /// <summary>Number format of the cells, such as "@" for text.</summary>
            public string NumberFormat = "General";
            /// <summary>Kind of rule.</summary>
            public XlDVType DataValidateType = XlDVType.INList;
            /// <summary>Reaction to an entry that breaks the rule.</summary>
            public XlDVAlertStyle DataValidateAlertStyle = XlDVAlertStyle.STOP;
            /// <summary>Comparison of a numeric rule.</summary>
            public XlFormatConditionOperator FormatConditionOperator = XlFormatConditionOperator.BETWEEN;
            /// <summary>The list, or the (lower) bound of a numeric rule; empty for no rule.</summary>
            public string Formula1 = string.Empty;
            /// <summary>Upper bound of BETWEEN.</summary>
            public object Formula2 = Type.Missing;
            /// <summary>Whether a blank cell passes.</summary>
            public bool IgnoreBlank = true;
            /// <summary>Whether a list shows its drop-down.</summary>
            public bool InCellDropdown = true;
            /// <summary>Title of the note shown on a selected cell.</summary>
            public string InputTitle = string.Empty;
            /// <summary>Text of the note shown on a selected cell.</summary>
            public string InputMessage = string.Empty;
            /// <summary>Title of the message on a refused entry.</summary>
            public string ErrorTitle = string.Empty;
            /// <summary>Text of the message on a refused entry.</summary>
            public string ErrorMessage = string.Empty;
            /// <summary>Whether an entry that breaks the rule is refused.</summary>
            public bool ShowError = true;
        }

        /// <summary>
        /// The running Excel; null when it could not be reached.
        /// </summary>
        public Excel.Application moExcelApp;

        /// <summary>
        /// The workbook the user works in.
        /// </summary>
        public Excel.Workbook moActiveBook;

        /// <summary>
        /// The sheet the user works in, which the methods write to.
        /// </summary>
        public Excel.Worksheet moActiveSheet;

        /// <summary>
        /// Reaches Excel and takes the user's active workbook and sheet. When Excel can't be
        /// reached the three stay null, which the callers check before they write.
        /// </summary>
        public WrenchExcelLink()
        {
            try
            {
                moExcelApp = new Excel.Application();
                moActiveBook = moExcelApp.ActiveWorkbook;
                moActiveSheet = moActiveBook == null ? null : moActiveBook.ActiveSheet;
            }
            catch (Exception)
            {
                moExcelApp = null;
                moActiveBook = null;
                moActiveSheet = null;
            }
        }

        /// <summary>
        /// Opens a new workbook and makes it and its sheet the active ones.
        /// </summary>
        public ReturnCodes AddNewWorkBook(ref string rsErr)
        {
            try
            {
                moActiveBook = moExcelApp.Workbooks.Add();
                moActiveSheet = moActiveBook.ActiveSheet;
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Adds viCount sheets to the active workbook; the last one added becomes the active sheet.
        /// </summary>
        public ReturnCodes AddNewWorkSheet(int viCount, ref string rsErr)
        {
            try
            {
                for (int i = 0; i < viCount; i++)
                    moActiveSheet = moActiveBook.Worksheets.Add();
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Block of the active sheet between two corner cells.
        /// </summary>
        private Excel.Range Block(int viRow1, int viCol1, int viRow2, int viCol2)
        {
            return moActiveSheet.get_Range(moActiveSheet.Cells[viRow1, viCol1], moActiveSheet.Cells[viRow2, viCol2]);
        }

        /// <summary>
        /// Gives one cell the look of voStyle.
        /// </summary>
        public ReturnCodes AssignBorder(int viRow, int viCol, BorderStyle voStyle, ref string rsErr)
        {
            return AssignBorder(viRow, viCol, viRow, viCol, voStyle, ref rsErr);
        }

        /// <summary>
        /// Gives a block the look of voStyle: fill and text colour, bold or not, and a thin border
        /// round each cell.
        /// </summary>
        public ReturnCodes AssignBorder(int viRow1, int viCol1, int viRow2, int viCol2, BorderStyle voStyle, ref string rsErr)
        {
            try
            {
                Excel.Range oRange = Block(viRow1, viCol1, viRow2, viCol2);
                oRange.Borders.LineStyle = 1;
                oRange.Interior.ColorIndex = (int)voStyle.InteriorColourIndex;
                oRange.Font.ColorIndex = (int)voStyle.FontColorIndex;
                oRange.Font.Bold = voStyle.FontBold;
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Sets the number format of a block, such as "@" for text.
        /// </summary>
        public ReturnCodes SetNumberFormat(int viRow1, int viCol1, int viRow2, int viCol2, string vsFormat, ref string rsErr)
        {
            try
            {
                Block(viRow1, viCol1, viRow2, viCol2).NumberFormat = vsFormat;
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Applies voValidation to one cell.
        /// </summary>
        public ReturnCodes ValidateData(int viRow, int viCol, Validation voValidation, ref string rsErr)
        {
            return ValidateData(viRow, viCol, viRow, viCol, voValidation, ref rsErr);
        }

        /// <summary>
        /// Applies voValidation to a block: its number format, and, when Formula1 is given, its
        /// rule in place of any rule the block had.
        /// </summary>
        public ReturnCodes ValidateData(int viRow1, int viCol1, int viRow2, int viCol2, Validation voValidation, ref string rsErr)
        {
            try
            {
                Excel.Range oRange = Block(viRow1, viCol1, viRow2, viCol2);
                oRange.NumberFormat = voValidation.NumberFormat;
                if (string.IsNullOrEmpty(voValidation.Formula1))
                    return ReturnCodes.FUNCTION_SUCCESS;

                Excel.Validation oRule = oRange.Validation;
                oRule.Delete();
                oRule.Add((int)voValidation.DataValidateType, (int)voValidation.DataValidateAlertStyle,
                    (int)voValidation.FormatConditionOperator, voValidation.Formula1, voValidation.Formula2);
                oRule.IgnoreBlank = voValidation.IgnoreBlank;
                oRule.InCellDropdown = voValidation.InCellDropdown;
                oRule.InputTitle = voValidation.InputTitle;
                oRule.InputMessage = voValidation.InputMessage;
                oRule.ErrorTitle = voValidation.ErrorTitle;
                oRule.ErrorMessage = voValidation.ErrorMessage;
                oRule.ShowError = voValidation.ShowError;
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Enters vsValue into a cell as if typed.
        /// </summary>
        public ReturnCodes SetCellValue(int viRow, int viCol, string vsValue, ref string rsErr)
        {
            try
            {
                moActiveSheet.Cells[viRow, viCol].Value2 = vsValue;
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Pastes the tab-separated text the caller put on the clipboard into the sheet from A1 on.
        /// </summary>
        public ReturnCodes PasteSpecial(ref string rsErr)
        {
            try
            {
                moActiveSheet.Paste(moActiveSheet.get_Range("A1"));
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }

        /// <summary>
        /// Fits the width of the columns from vsFrom to vsTo, such as "A1" to "IV1", to their
        /// contents.
        /// </summary>
        public ReturnCodes AutoFit(string vsFrom, string vsTo, ref string rsErr)
        {
            try
            {
                moActiveSheet.get_Range(vsFrom, vsTo).EntireColumn.AutoFit();
                return ReturnCodes.FUNCTION_SUCCESS;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return ReturnCodes.FUNCTION_FAIL;
            }
        }
    }
}
