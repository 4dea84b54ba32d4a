/*
 * Most tests build DataTables and DataSets with the Table and Set helpers, hand them to an AppLink
 * Excel class, and then reopen the file it wrote. Rows and Header read cell values back with
 * ExcelDataReader, which returns numbers as doubles and blank cells as null. List opens the same
 * file with EPPlus, finds the list validation on a column and resolves the range it points to.
 * Every test uses the static oTools and the sErr field, and passes sErr by ref. Files go to the
 * temp folder, either directly or into the AppLinkExcelTests subfolder that the constructor
 * creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExcelDataReader;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation.Contracts;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The program's Excel classes (AppLink) as the module calls them: the template, the exports,
    /// the errors file and the reading of a picked workbook. What they write is read back with
    /// ExcelDataReader, and the lookup lists through the Excel data validation of each column.
    /// </summary>
    public class AppLinkExcelTests
    {
        /// <summary>
        /// One Tools instance from Program.CreateTools serves every test in the class. It cannot be
        /// readonly, because the ExcelInterface constructors take it by ref.
        /// </summary>
        private static Shared.Tools oTools = Program.CreateTools();
        /// <summary>
        /// Starts as non-empty text, so a later Assert.Equal("", sErr) shows that the call reset
        /// the message rather than leaving it untouched.
        /// </summary>
        private string sErr = "text of an earlier error";
        private readonly string sDir = Path.Combine(Path.GetTempPath(), "AppLinkExcelTests");

        public AppLinkExcelTests()
        {
            // xUnit makes a new instance for each test, so this runs before every test. It does
            // nothing when the folder already exists.
            Directory.CreateDirectory(sDir);
        }

        /// <summary>
        /// Columns added by name only are string columns, so numbers given in the rows are stored
        /// as their text. Each row array must follow the column order.
        /// </summary>
        private static DataTable Table(string vsName, string[] vsColumns, params object[][] voRows)
        {
            DataTable oDt = new DataTable(vsName);
            foreach (string sColumn in vsColumns) oDt.Columns.Add(sColumn);
            foreach (object[] oRow in voRows) oDt.Rows.Add(oRow);
            return oDt;
        }

        /// <summary>
        /// A DataSet of the tables, such as the master tables named as WBSTools.GetWBSMasterDetails
        /// names them.
        /// </summary>
        private static DataSet Set(params DataTable[] voTables)
        {
            // Tables keep their own names, because the helpers read them by name. With no
            // arguments the result is an empty DataSet.
            DataSet oDs = new DataSet();
            foreach (DataTable oDt in voTables) oDs.Tables.Add(oDt);
            return oDs;
        }

        /// <summary>
        /// Custom properties as WBSTools.GetCustomProperty gives them: the list property Colour of
        /// tasks (object type 1) with the values Red and Blue.
        /// </summary>
        private static DataSet Custom()
        {
            string[] saChar = { "CHAR_NAME", "CHAR_ID", "LOV_TYPE" };
            // Table3 pairs CHAR_ID 5 with its display values in row order, which is why the Colour
            // column's list is expected as Red then Blue.
            return Set(Table("Table", saChar), Table("Table1", saChar, new object[] { "Colour", 5, 1 }),
                Table("Table2", saChar, new object[] { "Colour", 5, 1 }),
                Table("Table3", new[] { "CHAR_ID", "LOV_DISPLAY" }, new object[] { 5, "Red" }, new object[] { 5, "Blue" }));
        }

        /// <summary>
        /// The first viMax rows of the first sheet, as ExcelDataReader reads them.
        /// </summary>
        private static List<object[]> Rows(string vsFile, int viMax = 10)
        {
            // Only the first sheet is read, because the reader is never moved on with NextResult.
            using (FileStream oStream = File.OpenRead(vsFile))
            using (IExcelDataReader oReader = ExcelReaderFactory.CreateReader(oStream))
            {
                List<object[]> oRows = new List<object[]>();
                // Stops at viMax rows or at the end of the sheet, whichever comes first. Each row
                // holds FieldCount values, so blank cells inside the used width come back as null.
                while (oRows.Count < viMax && oReader.Read())
                {
                    oRows.Add(Enumerable.Range(0, oReader.FieldCount).Select(oReader.GetValue).ToArray());
                }
                return oRows;
            }
        }

        private static string[] Header(string vsFile)
        {
            // Null header cells become "", so Array.IndexOf can compare plain strings. An empty
            // file makes the [0] index throw.
            return Rows(vsFile, 1)[0].Select(v => v == null ? "" : v.ToString()).ToArray();
        }

        /// <summary>
        /// The items of the list validation on rows 2 to 65536 of the first sheet's column headed
        /// vsCaption, read from the range the validation points to; null when the column has none.
        /// </summary>
        private static string[] List(string vsFile, string vsCaption)
        {
            // IndexOf gives -1 for a missing caption, so iCol becomes 0 and the assertion below
            // fails with the column name. Otherwise the +1 turns the index into EPPlus's 1-based
            // column.
            int iCol = Array.IndexOf(Header(vsFile), vsCaption) + 1;
            Assert.True(iCol > 0, "No column " + vsCaption);
            using (ExcelPackage oPackage = new ExcelPackage(new FileInfo(vsFile)))
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.First();
                // Only a rule whose address is exactly rows 2 to 65536 of that column counts. A
                // list rule on any other range is treated as no list.
                IExcelDataValidationList oRule = oSheet.DataValidations.OfType<IExcelDataValidationList>()
                    .FirstOrDefault(v => v.Address.Address == oSheet.Cells[2, iCol, 65536, iCol].Address);
                if (oRule == null) return null;
                // A formula with no '!' refers to the same sheet. Otherwise the part before '!'
                // names the sheet, with its surrounding apostrophes trimmed.
                string[] saParts = oRule.Formula.ExcelFormula.Split('!');
                ExcelWorksheet oListSheet = saParts.Length == 1 ? oSheet : oPackage.Workbook.Worksheets[saParts[0].Trim('\'')];
                // Cells are read top to bottom. For example, "=$IP$65535:$IP$65536" in the Excel
                // test yields the row-65535 value first, giving 008 then 007.
                return oListSheet.Cells[saParts.Last()].Select(c => c.Text).ToArray();
            }
        }

        [Fact]
        public void TheAdvancedTemplateHasTheTaskFieldsRuleAndCustomColumnsAndTheirLists()
        {
            // IM has a SYSTEM_CODE column but no rows, and no WBSCode table is given. Both
            // omissions are checked below as columns without a list.
            DataSet oDsMasters = Set(Table("IP", new[] { "TASK_GENEALOGY" }, new object[] { "CIVIL" }, new object[] { "CIVIL/PIPING" }),
                Table("IM", new[] { "SYSTEM_CODE" }),
                Table("RULE_NAMES", new[] { "DESCRIPTION", "PROGRESS_VALUE_TYPE" }, new object[] { "RS1-Design", 1 }));
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);

            // The arguments are Custom(), the masters, a null table, false for the layout flag, 5
            // and 0. A return of 1 means success.
            Assert.Equal(1, oExcel.GenerateExcelTemplateSpreadSheetGear(Custom(), oDsMasters, (DataTable)null, false, 5, 0, ref sErr));
            Assert.Equal("", sErr);

            // The template always lands under this fixed name in the temp folder, so a later call
            // overwrites it.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "WBS Template.xlsx"), oExcel.sFileName);
            string[] saHeader = Header(oExcel.sFileName);
            Assert.Equal(new[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Task Code" }, saHeader.Take(4));
            Assert.Contains("Area Description(Area Code)", saHeader);
            Assert.Contains("Parent WBS Level Code", saHeader);
            Assert.DoesNotContain("Part Number", saHeader);
            // The single rule RS1-Design expands into six columns, one per suffix, and the Colour
            // custom property comes after them as the last column.
            Assert.Equal(new[] { "RS1-Design(Planned)", "RS1-Design(Forecasted)", "RS1-Design(Late)", "RS1-Design(Early)",
                "RS1-Design(Schedule Code)", "RS1-Design(Weightage)", "Colour" }, saHeader.Skip(saHeader.Length - 7));
            // Only the header row is written, with no data rows.
            Assert.Single(Rows(oExcel.sFileName));

            Assert.Equal(new[] { "CIVIL", "CIVIL/PIPING" }, List(oExcel.sFileName, "Task Genealogy:*"));
            Assert.Equal(new[] { "Unscheduled", "Scheduled", "WIP", "Issued", "Completed" }, List(oExcel.sFileName, "Task Status"));
            Assert.Equal(new[] { "Red", "Blue" }, List(oExcel.sFileName, "Colour"));
            Assert.Null(List(oExcel.sFileName, "System Code"));
            Assert.Null(List(oExcel.sFileName, "Parent WBS Level Code"));
        }

        [Fact]
        public void TheBasicLayoutAndPackageBasedProgressLeaveFieldsOut()
        {
            // WBSCode supplies the rows that become the Parent WBS Level Code list, unlike the
            // previous test, where it was absent and that column had no list.
            DataSet oDsMasters = Set(Table("IP", new[] { "TASK_GENEALOGY" }, new object[] { "CIVIL" }),
                Table("WBSCode", new[] { "WBS_CODE" }, new object[] { "W1" }, new object[] { "W2" }));
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);

            // With the flag set to true, the layout drops to these nine columns, keeping the
            // custom Colour column last.
            Assert.Equal(1, oExcel.GenerateExcelTemplateSpreadSheetGear(Custom(), oDsMasters, (DataTable)null, true, 5, 0, ref sErr));
            Assert.Equal(new[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Forecasted Start", "Forecasted Finish",
                "Parent WBS Level Code", "WBS Level Code", "Is WBS Level", "Colour" }, Header(oExcel.sFileName));
            Assert.Equal(new[] { "W1", "W2" }, List(oExcel.sFileName, "Parent WBS Level Code"));

            // Changing only the last argument from 0 to 1 removes the three WBS level columns,
            // while Colour stays last.
            Assert.Equal(1, oExcel.GenerateExcelTemplateSpreadSheetGear(Custom(), oDsMasters, (DataTable)null, true, 5, 1, ref sErr));
            Assert.Equal(new[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Forecasted Start", "Forecasted Finish", "Colour" },
                Header(oExcel.sFileName));
        }

        [Fact]
        public void ASavedTemplateLaysOutItsFieldsInOrderAndHidesTheHiddenOnes()
        {
            // The rows are deliberately out of order. SL_NO gives the column order Task Name (1),
            // Remarks (2), Task Status (3), and IS_HIDDEN 1 marks Remarks.
            DataSet oDsTemplateInfo = Set(Table("Table", new[] { "FIELD_NAME", "FIELD_DESC", "SL_NO", "IS_RULE_CUSTOM", "IS_HIDDEN" },
                new object[] { "REMARKS", "Remarks", 2, 0, 1 }, new object[] { "TASK_NAME", "Task Name", 1, 0, 0 },
                new object[] { "STATUS", "Task Status", 3, 0, 0 }));
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);

            // This overload takes template info, custom properties, empty masters, 77 and null.
            // Its return value is not checked, only sErr.
            oExcel.GenerateExcelTemplateSpreadSheetGear(oDsTemplateInfo, Custom(), Set(), 77, null, ref sErr);
            Assert.Equal("", sErr);

            Assert.Equal(new[] { "Task Name", "Remarks", "Task Status" }, Header(oExcel.sFileName));
            using (ExcelPackage oPackage = new ExcelPackage(new FileInfo(oExcel.sFileName)))
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.First();
                // EPPlus columns are 1-based, so only column 2, Remarks, is hidden.
                Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => oSheet.Column(i).Hidden));
            }
            // Task Status still gets its five-item list with an empty masters set, so that list
            // does not come from the masters.
            Assert.Equal(5, List(oExcel.sFileName, "Task Status").Length);
        }

        [Fact]
        public void TheExportWritesTheCaptionsValuesAndListsAndReportsEachRow()
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("TASK_ID", typeof(int)).Caption = "Task Identifier";
            oDt.Columns.Add("TASK_NAME", typeof(string)).Caption = "Task Name";
            oDt.Columns.Add("FORECAST_START_DATE", typeof(DateTime)).Caption = "Forecasted Start";
            oDt.Columns.Add("STATUS", typeof(string)).Caption = "Task Status";
            // Each column's caption, not its name, becomes the header. The bracketed caption is
            // expected to pick up the Colour list from Custom().
            oDt.Columns.Add("CF_1", typeof(string)).Caption = "[Colour]";
            oDt.Rows.Add(11, "Lay pipes", new DateTime(2024, 3, 5, 14, 30, 0), "WIP", "Red");
            oDt.Rows.Add(12, "Weld joints", DBNull.Value, "Scheduled", DBNull.Value);
            string sFile = Path.Combine(sDir, "Export.xlsx");
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);
            int iProgress = 0;
            // The handler counts the progress events. With two data rows, two calls are expected.
            oExcel.OnProgess += new AppLink.ExcelInterface.DisplayProgress(() => iProgress++);

            Assert.Equal(1, oExcel.WriteToExcelBasedonTextFileUsingSpreadsheetgear(sFile, oDt, Custom(), oDt, Set(), null, true, ref sErr));
            Assert.Equal("", sErr);

            Assert.Equal(2, iProgress);
            List<object[]> oRows = Rows(sFile);
            Assert.Equal(new object[] { "Task Identifier", "Task Name", "Forecasted Start", "Task Status", "[Colour]" }, oRows[0]);
            // The int 11 reads back as 11.0, because ExcelDataReader gives numbers as doubles. The
            // date keeps its time of day.
            Assert.Equal(new object[] { 11.0, "Lay pipes", new DateTime(2024, 3, 5, 14, 30, 0), "WIP", "Red" }, oRows[1]);
            // DBNull cells are written as blanks, which read back as null.
            Assert.Equal(new object[] { 12.0, "Weld joints", null, "Scheduled", null }, oRows[2]);
            Assert.Equal(new[] { "Red", "Blue" }, List(sFile, "[Colour]"));
            Assert.Equal(5, List(sFile, "Task Status").Length);
            Assert.Null(List(sFile, "Task Name"));
        }

        [Fact]
        public void TheTextExportWritesTabSeparatedLinesWithEnglishDates()
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("TASK_NAME", typeof(string)).Caption = "Task Name";
            oDt.Columns.Add("FORECAST_START_DATE", typeof(DateTime)).Caption = "Forecasted Start";
            // The value carries a tab and a CR LF pair inside it.
            oDt.Rows.Add("Lay\tpipes\r\nfast", new DateTime(2024, 3, 5, 14, 30, 0));
            string sFile = Path.Combine(sDir, "Export.txt");
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);

            Assert.Equal(1, oExcel.ExportToTabDelimitedTextSpreadsheetGear(sFile, oDt, Custom(), new DataSet(), oDt, ref sErr));
            // The tab becomes one space and the CR LF pair another, so "Lay\tpipes\r\nfast"
            // becomes "Lay pipes fast". Dates use dd-MMM-yyyy HH:mm, and every line, including the
            // last, ends in CR LF.
            Assert.Equal("Task Name\tForecasted Start\r\nLay pipes fast\t05-Mar-2024 14:30\r\n", File.ReadAllText(sFile));
        }

        [Fact]
        public void TheErrorsFileHoldsTheGivenColumnsAndRows()
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("Sl. No:*", typeof(int));
            oDt.Columns.Add("TASK ERRORS");
            oDt.Columns.Add("TASK WARNINGS");
            oDt.Columns.Add("Task Genealogy:*");
            oDt.Columns.Add("Task Name:*");
            oDt.Rows.Add(1, "Invalid genealogy", "", "CIVIL/X", "Lay pipes");
            string[] saHeaders = oDt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);
            // This flag switches the generator to the errors file shown below instead of the
            // template.
            oExcel.bCalFrmWriteErrs = true;

            Assert.Equal(1, oExcel.GenerateExcelTemplate(Custom(), Set(Table("IP", new[] { "TASK_GENEALOGY" }, new object[] { "CIVIL" })),
                oDt, true, 5, 0, saHeaders, ref sErr));

            Assert.Equal(Path.Combine(Path.GetTempPath(), "WBS Errors.xlsx"), oExcel.sFileName);
            List<object[]> oRows = Rows(oExcel.sFileName);
            Assert.Equal(saHeaders, oRows[0]);
            // The empty warning string is written as a blank cell and reads back as null.
            Assert.Equal(new object[] { 1.0, "Invalid genealogy", null, "CIVIL/X", "Lay pipes" }, oRows[1]);
            Assert.Equal(new[] { "CIVIL" }, List(oExcel.sFileName, "Task Genealogy:*"));
        }

        [Fact]
        public void CustomPropertiesAreAddedWithTheValuesOfTheTasksCurrentRevisionAndClass()
        {
            DataTable oDtData = new DataTable();
            oDtData.Columns.Add("TASK_ID", typeof(int));
            oDtData.Columns.Add("GENO_KEY", typeof(int));
            oDtData.Rows.Add(1, 40);
            oDtData.Rows.Add(2, 41);
            // Task 1 is at revision 2 and task 2 at revision 0. Only values stored for that exact
            // revision are copied.
            DataTable oDtTasks = Table("Table", new[] { "TASK_ID", "TASK_REVNO" }, new object[] { 1, 2 }, new object[] { 2, 0 });
            string[] saChar = { "CHAR_NAME", "CHAR_ID", "OBJ_TYPE_ID", "LOV_TYPE", "FIELD_NAME", "DATA_TYPE", "IS_SELECTED" };
            // Task 1 has values at revision 1 ("old") and revision 2 ("Red"), and only revision 2
            // is expected to be used.
            DataSet oDsCustom = Set(Table("Table", new[] { "MAX_TABLE_ID" }, new object[] { 2 }),
                Table("Table1", new[] { "OBJECT_ID", "OBJECT_REV_NO", "CF_1", "CF_2" },
                    new object[] { 1, 1, "old", "2020-01-01" }, new object[] { 1, 2, "Red", "2024-03-05" }, new object[] { 2, 0, "Blue", "2024-04-01" }),
                Table("Table2", saChar, new object[] { "Colour", 5, 40, 1, "CF_1", 1, 1 }, new object[] { "Colour", 5, 41, 1, "CF_1", 1, 1 },
                    new object[] { "Due", 6, 40, 0, "CF_2", 3, 1 }, new object[] { "Unused", 7, 40, 0, "CF_3", 1, 0 }));
            ArrayList oArrCustom = new ArrayList();
            AppLink.ExcelInterface oExcel = new AppLink.ExcelInterface(ref oTools);

            Assert.Equal(1, oExcel.AddingCustomPropertyToTask(ref oDtData, oDsCustom, oDtTasks, ref oArrCustom, ref sErr));

            // Each selected property is listed once as name#field, even though Colour appears for
            // both classes 40 and 41. Unused has IS_SELECTED 0 and is left out.
            Assert.Equal(new[] { "Colour#CF_1", "Due#CF_2" }, oArrCustom.Cast<string>());
            // DATA_TYPE 3 on Due gives a DateTime column, into which the text "2024-03-05" is
            // parsed.
            Assert.Equal(typeof(DateTime), oDtData.Columns["CF_2"].DataType);
            Assert.False(oDtData.Columns.Contains("CF_3"));
            Assert.Equal("Red", oDtData.Rows[0]["CF_1"]);
            Assert.Equal(new DateTime(2024, 3, 5), oDtData.Rows[0]["CF_2"]);
            Assert.Equal("Blue", oDtData.Rows[1]["CF_1"]);
            // Task 2 is in class 41, which has no Due entry, so CF_2 stays DBNull even though its
            // revision row holds "2024-04-01".
            Assert.Equal(DBNull.Value, oDtData.Rows[1]["CF_2"]);
        }

        [Fact]
        public void ReadExcelReadsTheFirstSheetOfXlsxAndXlsWithTheHeaderAsFirstRow()
        {
            string sXlsx = Path.Combine(sDir, "Picked.xlsx");
            using (ExcelPackage oPackage = new ExcelPackage())
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.Add("Tasks");
                oSheet.Cells["A1"].Value = "Sl. No:*";
                oSheet.Cells["B1"].Value = "Task Name:*";
                oSheet.Cells["A2"].Value = 1;
                oSheet.Cells["B2"].Value = "Lay pipes";
                // A second sheet is added so the test can show that only the first sheet, Tasks,
                // is read.
                oPackage.Workbook.Worksheets.Add("Other").Cells["A1"].Value = "not read";
                oPackage.SaveAs(new FileInfo(sXlsx));
            }
            // The EXCEL_SHEET table with column OLD exists beforehand. It is expected to be
            // replaced, while WRENCH_TASK_TABLE stays.
            DataSet oDs = Set(Table("WRENCH_TASK_TABLE", new[] { "CAPTION" }), Table("EXCEL_SHEET", new[] { "OLD" }));
            AppLink.Excel_Interface oReader = new AppLink.Excel_Interface();

            Assert.Equal(1, oReader.ReadExcel(ref oDs, sXlsx, false, ref sErr));
            Assert.Equal("", sErr);
            Assert.True(oDs.Tables.Contains("WRENCH_TASK_TABLE"));
            DataTable oSheetRead = oDs.Tables["EXCEL_SHEET"];
            // Columns are named F1, F2 and so on, and the header comes back as the first data row
            // rather than as column names.
            Assert.Equal(new[] { "F1", "F2" }, oSheetRead.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Sl. No:*", "Task Name:*" }, oSheetRead.Rows[0].ItemArray);
            // The number 1 comes back as the text "1".
            Assert.Equal(new object[] { "1", "Lay pipes" }, oSheetRead.Rows[1].ItemArray);

            string sXls = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "AppLinkTasks.xls");
            Assert.Equal(1, new AppLink.Excel_Interface(ref oTools).ReadExcel(ref oDs, sXls, false, ref sErr));
            oSheetRead = oDs.Tables["EXCEL_SHEET"];
            Assert.Equal(3, oSheetRead.Rows.Count);
            Assert.Equal(new object[] { "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Task Code" }, oSheetRead.Rows[0].ItemArray);
            // The leading zeros of "007" are kept.
            Assert.Equal(new object[] { "1", "CIVIL/PIPING", "Lay pipes", "007" }, oSheetRead.Rows[1].ItemArray);
            Assert.Equal(DBNull.Value, oSheetRead.Rows[2]["F4"]);
        }

        [Fact]
        public void ReadExcelOfAMissingFileHandsBackTheErrorText()
        {
            DataSet oDs = Set(Table("WRENCH_TASK_TABLE", new[] { "CAPTION" }));
            string sMissing = Path.Combine(sDir, "No such file.xlsx");

            // A missing file returns -1 with the path in sErr and does not create EXCEL_SHEET.
            Assert.Equal(-1, new AppLink.Excel_Interface().ReadExcel(ref oDs, sMissing, false, ref sErr));
            Assert.Contains("No such file.xlsx", sErr);
            Assert.False(oDs.Tables.Contains("EXCEL_SHEET"));
        }

        /// <summary>
        /// The export through the running Excel (frmImportWizard.ImportWbs.cs with eFrom 0), step by step
        /// as the wizard drives it; the user then saves the workbook.
        /// </summary>
        [Fact]
        public void TheExportThroughExcelPastesTheTextUnderTheFormatsAndLists()
        {
            AppLink.WrenchExcelLink oExcel = new AppLink.WrenchExcelLink();
            // The calls below need an open active sheet, which the constructor must provide.
            Assert.NotNull(oExcel.moActiveSheet);
            object oSheet = oExcel.moActiveSheet;
            string strTemp = string.Empty;

            // The sheet is typed as object, so its members are reached by late binding through
            // InvokeMember.
            object oProperties = oSheet.GetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, oSheet, null);
            oProperties.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, oProperties, new object[] { "WBS_ID", 77 });
            // The Excel collection is 1-based, so Item 1 is the property just added.
            object oProperty = oProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oProperties, new object[] { 1 });
            Assert.Equal("WBS_ID", oProperty.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, oProperty, null));
            object oCells = oSheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, oSheet, null);
            // All cells are selected, their validation deleted and their contents cleared, so
            // nothing left in the workbook affects the assertions.
            oCells.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, oCells, null);
            object oValidation = oCells.GetType().InvokeMember("Validation", BindingFlags.GetProperty, null, oCells, null);
            oValidation.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, oValidation, null);
            oCells.GetType().InvokeMember("ClearContents", BindingFlags.InvokeMethod, null, oCells, null);

            // Header style and formats: a number, a text, a date column.
            AppLink.WrenchExcelLink.BorderStyle oStyle = new AppLink.WrenchExcelLink.BorderStyle
            {
                InteriorColourIndex = AppLink.WrenchExcelLink.FontColorIndex.Black,
                FontColorIndex = AppLink.WrenchExcelLink.FontColorIndex.White,
                FontBold = true
            };
            // The "@" text format on column 2 is what keeps "007" as text when the clipboard is
            // pasted.
            string[] saFormats = { "General", "@", "dd-mmm-yyyy hh:mm" };
            for (int h = 0; h < 3; h++)
            {
                // Columns 1 to 3 each get the header style in row 1 and their format on rows 1 to
                // 50000.
                oExcel.AssignBorder(1, h + 1, oStyle, ref strTemp);
                oExcel.SetNumberFormat(1, h + 1, 50000, h + 1, saFormats[h], ref strTemp);
            }

            // A master list parked in column 250 from row 65536 upwards, bound to column 2.
            AppLink.WrenchExcelLink.Validation oRule = new AppLink.WrenchExcelLink.Validation { NumberFormat = "@", Formula1 = "" };
            // Column 250 is IP, the column named in the list formula below. With an empty
            // Formula1, only the "@" format is applied to the two cells.
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.ValidateData(65536, 250, 65535, 250, oRule, ref sErr));
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.SetCellValue(65536, 250, "007", ref sErr));
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.SetCellValue(65535, 250, "008", ref sErr));
            oRule.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INList;
            oRule.Formula1 = "=$IP$65535:$IP$65536";
            oRule.Formula2 = Type.Missing;
            oRule.ErrorMessage = "Invalid data specified, Please select an item from the list.";
            // Binds the IP values as a list to rows 2 to 65536 of column 2, the range the List
            // helper looks for.
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.ValidateData(2, 2, 65536, 2, oRule, ref sErr));
            // The object is reused: with no Formula1 only the format is applied.
            oRule.NumberFormat = "General";
            oRule.Formula1 = "";
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.ValidateData(2, 1, 65536, 1, oRule, ref sErr));
            oRule.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
            oRule.Formula1 = "0";
            oRule.Formula2 = 100;
            // Column 4 gets a whole-number rule from 0 to 100. It is the only integer rule checked
            // in the saved file.
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.ValidateData(2, 4, 65536, 4, oRule, ref sErr));

            Clipboard.Clear();
            // The trailing tab on each line adds an empty fourth field. Row 3 leaves its date
            // empty.
            Clipboard.SetText("Sl No\tTask Code\tForecasted Start\t\r\n1\t007\t05-Mar-2024 14:30\t\r\n2\t008\t\t\r\n");
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.PasteSpecial(ref strTemp));
            // A1 to IV1 covers columns 1 to 256.
            Assert.Equal(AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS, oExcel.AutoFit("A1", "IV1", ref sErr));

            string sFile = Path.Combine(sDir, "Excel.xlsx");
            oExcel.moActiveBook.SaveAs(sFile);
            List<object[]> oRows = Rows(sFile);
            Assert.Equal(new object[] { "Sl No", "Task Code", "Forecasted Start" }, oRows[0].Take(3));
            // Column 1 pastes as a number and column 3 as a date, while the text format keeps
            // "007".
            Assert.Equal(new object[] { 1.0, "007", new DateTime(2024, 3, 5, 14, 30, 0) }, oRows[1].Take(3));
            Assert.Equal(new object[] { 2.0, "008", null }, oRows[2].Take(3));
            Assert.Equal(new[] { "008", "007" }, List(sFile, "Task Code"));
            // The format-only call on column 1 left no list validation there.
            Assert.Null(List(sFile, "Sl No"));
            using (ExcelPackage oPackage = new ExcelPackage(new FileInfo(sFile)))
            {
                ExcelWorksheet oSaved = oPackage.Workbook.Worksheets.First();
                Assert.True(oSaved.Cells["A1"].Style.Font.Bold);
                IExcelDataValidationInt oWhole = oSaved.DataValidations.OfType<IExcelDataValidationInt>().Single();
                Assert.Equal("D2:D65536", oWhole.Address.Address);
                Assert.Equal(new int?[] { 0, 100 }, new[] { oWhole.Formula.Value, oWhole.Formula2.Value });
            }
        }
    }
}
