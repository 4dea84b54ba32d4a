using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.DataValidation.Contracts;

namespace AppLink
{
    /// <summary>
    /// Writes the module's Excel files through EPPlus 4.5.3.3: task templates, exports of tasks and
    /// files of validation errors. The first sheet, Sheet1, holds one header row and the rows
    /// under it. A column that has a lookup list gets an Excel list validation on rows 2 to
    /// 65536, fed from a column of the hidden sheet WrenchLov, which holds the list under its
    /// caption. Lists come from the master tables of WBSTools.GetWBSMasterDetails (by table
    /// name), from the fixed choices of the task fields, and from the list values of custom
    /// properties. The writers return 1, or -1 with the error in their ref string.
    /// </summary>
    public class ExcelInterface
    {
        /// <summary>
        /// The handler of OnProgess.
        /// </summary>
        public delegate void DisplayProgress();

        /// <summary>
        /// Raised once for each row written.
        /// </summary>
        public event DisplayProgress OnProgess;

        /// <summary>
        /// Path of the file written last.
        /// </summary>
        public string sFileName = string.Empty;

        /// <summary>
        /// Set by the wizard while it exports tasks; the files written do not depend on it.
        /// </summary>
        public bool bFromWBSExport = false;

        /// <summary>
        /// Set by the wizard while it writes validation errors: the template file is then named
        /// "WBS Errors.xlsx" instead of "WBS Template.xlsx".
        /// </summary>
        public bool bCalFrmWriteErrs = false;

        private const string LOV_SHEET = "WrenchLov";
        private const int LAST_ROW = 65536;
        private const string DATE_FORMAT = "dd-mmm-yyyy hh:mm";

        private Shared.Tools oTools;

        /// <summary>
        /// Captions of the task fields in the order the import maps them
        /// (WBSTools.LoadWrenchFields), the area code under the caption the mapping links it by
        /// (WBSTools.AutoLinkFields).
        /// </summary>
        private static readonly string[] saTaskFields = {
            "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Task Code", "Task Revision Number", "Is Latest",
            "Task Priority", "Forecasted Start", "Forecasted Finish", "Planned Start", "Planned Finish",
            "Actual Start", "Internal Start", "Internal Finish", "Early Start Date", "Early Finish Date",
            "Early Percentage", "Late Start Date", "Late Finish Date", "Late Percentage", "Created By",
            "Created On", "Scheduled By", "Scheduled On", "Issued By", "Issued On", "Completed By",
            "Completed On", "Task Status", "Percentage Completed", "Customer Weightage Factor",
            "Progress Contribution to Project", "Area Description(Area Code)", "System Code", "Part Number",
            "Document Task", "Document Genealogy", "Document Number", "Sheet Number", "Client Document Number",
            "Vendor Document Number", "Origin Type", "Origin Name", "Approval Requirement Code",
            "Approval Status Code", "Received Back Date", "Client Reference", "Workspace User",
            "Task Workflow Team", "Document workflow Team", "Rule Set Name", "Milestone Task",
            "Customer Schedule", "Task Remarks", "Part Genealogy", "Weightage", "Budgeted Quantity", "Task UOM",
            "Progress Contribution Towards", "Conversion Factor", "As Built Quantity", "Progress Captured As",
            "Alpha", "Beta", "Interval", "Distribution Type", "Parent WBS Level Code", "WBS Level Code",
            "Is WBS Level", "Forecasted Quantity", "Forecasted Duration", "Forecasted Cost", "Actual Quantity",
            "Actual Cost", "Budgeted Duration", "Edit Schedule Dates", "Edit Actual Dates" };

        /// <summary>
        /// The basic layout: the required fields, the forecast dates and the WBS level fields.
        /// </summary>
        private static readonly string[] saBasicFields = {
            "Sl. No:*", "Task Genealogy:*", "Task Name:*", "Forecasted Start", "Forecasted Finish",
            "Parent WBS Level Code", "WBS Level Code", "Is WBS Level" };

        /// <summary>
        /// Fields that exist only when progress is not package based.
        /// </summary>
        private static readonly string[] saWbsLevelFields = { "Parent WBS Level Code", "WBS Level Code", "Is WBS Level" };

        /// <summary>
        /// Caption (without ":*") and the master table holding its list.
        /// </summary>
        private static readonly string[,] saMasterLists = {
            { "Task Genealogy", "IP" }, { "System Code", "IM" }, { "Document Genealogy", "IK" },
            { "Origin Name", "II" }, { "Approval Requirement Code", "IH" }, { "Workflow Team Name", "IF" },
            { "Task Workflow Team", "IF" }, { "Area Code", "ID" }, { "Area Description(Area Code)", "ID" },
            { "Part Genealogy", "IB" }, { "Rule Set Name", "IA" }, { "Task UOM", "UOM" },
            { "Parent WBS Level Code", "WBSCode" } };

        /// <summary>
        /// Caption and its fixed choices.
        /// </summary>
        private static readonly string[,] saFixedLists = {
            { "Task Priority", "Low,Medium,High" }, { "Task Status", "Unscheduled,Scheduled,WIP,Issued,Completed" },
            { "Milestone Task", "Yes,No" }, { "Progress Contribution Towards", "Planned,Actual,Planned and Actual" },
            { "Progress Captured As", "Date,Percentage,Quantity,Hybrid" }, { "Interval", "Weekly,Monthly" },
            { "Distribution Type", "Cumulative,Periodic" } };

        /// <summary>
        /// A writer that logs its errors through roTools.
        /// </summary>
        public ExcelInterface(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Writes the task template of the basic or the advanced layout to sFileName; see
        /// GenerateExcelTemplate.
        /// </summary>
        public int GenerateExcelTemplateSpreadSheetGear(DataSet voDsCustom, DataSet voDsMasters, DataTable voDtData, bool vbBasic,
            int viOrderId, int viPackageBasedProgress, ref string rsErr)
        {
            return GenerateExcelTemplate(voDsCustom, voDsMasters, voDtData, vbBasic, viOrderId, viPackageBasedProgress, null, ref rsErr);
        }

        /// <summary>
        /// Writes the task template of a saved template layout to sFileName: one column for each
        /// field of voDsTemplateInfo's first table in SL_NO order, headed by FIELD_DESC and hidden
        /// where IS_HIDDEN is 1, with the rows of voDtData (by FIELD_NAME) when given. Failure
        /// shows only in rsErr, which is empty after success. viWbsId is not read.
        /// </summary>
        public int GenerateExcelTemplateSpreadSheetGear(DataSet voDsTemplateInfo, DataSet voDsCustom, DataSet voDsMasters, int viWbsId,
            DataTable voDtData, ref string rsErr)
        {
            try
            {
                DataRow[] oFields = voDsTemplateInfo.Tables[0].Select("", "SL_NO");
                WriteWorkbook(TemplateFile(), oFields.Select(r => r["FIELD_DESC"].ToString()).ToList(),
                    oFields.Select(r => r["FIELD_NAME"].ToString()).ToList(),
                    oFields.Select(r => r["IS_HIDDEN"] != DBNull.Value && Convert.ToInt32(r["IS_HIDDEN"]) == 1).ToList(),
                    voDtData, voDsMasters, voDsCustom);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GenerateExcelTemplateSpreadSheetGear", ref rsErr);
            }
        }

        /// <summary>
        /// Writes a task template, with the rows of voDtData under it when given, to the temporary
        /// folder as "WBS Template.xlsx" ("WBS Errors.xlsx" with bCalFrmWriteErrs) and keeps the
        /// path in sFileName. The columns are vsColumnHeaders when given; otherwise the basic
        /// layout, or the advanced one: every task field, then the progress fields of each rule
        /// of the RULE_NAMES master table. The WBS level fields are left out when progress is
        /// package based (viPackageBasedProgress not 0), the part number when parts are not in
        /// use. The task custom properties of voDsCustom (table 1) follow. viOrderId is not read:
        /// the master tables already hold the order's lists and rules.
        /// </summary>
        public int GenerateExcelTemplate(DataSet voDsCustom, DataSet voDsMasters, DataTable voDtData, bool vbBasic, int viOrderId,
            int viPackageBasedProgress, string[] vsColumnHeaders, ref string rsErr)
        {
            try
            {
                List<string> oCaptions = vsColumnHeaders != null ? vsColumnHeaders.ToList()
                    : TemplateCaptions(vbBasic, viPackageBasedProgress, voDsMasters, voDsCustom);
                WriteWorkbook(TemplateFile(), oCaptions, oCaptions, null, voDtData, voDsMasters, voDsCustom);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "GenerateExcelTemplate", ref rsErr);
            }
        }

        /// <summary>
        /// Exports voDtData to vsFileName, as WriteToExcelBasedonTextFile does.
        /// </summary>
        public int WriteToExcelBasedonTextFileUsingSpreadsheetgear(string vsFileName, DataTable voDtData, DataSet voDsCustom,
            DataTable voDtCaptions, DataSet voDsMasters, object voNotUsed, bool vbForceImport, ref string rsErr)
        {
            return WriteToExcelBasedonTextFile(vsFileName, voDtData, voDsCustom, voDtCaptions, voDsMasters, voNotUsed, vbForceImport, ref rsErr);
        }

        /// <summary>
        /// Exports voDtData to the workbook vsFileName: one column for each column of voDtCaptions
        /// (voDtData itself when null), headed by its caption, with the values of voDtData's column
        /// of that name; dates in the format "dd-mmm-yyyy hh:mm". Custom property columns are
        /// captioned with the property's name in brackets, "[Name]" or "(Name)". voNotUsed and
        /// vbForceImport (every caller passes null, and false or whether all tasks are exported)
        /// change nothing in the file.
        /// </summary>
        public int WriteToExcelBasedonTextFile(string vsFileName, DataTable voDtData, DataSet voDsCustom, DataTable voDtCaptions,
            DataSet voDsMasters, object voNotUsed, bool vbForceImport, ref string rsErr)
        {
            try
            {
                List<DataColumn> oColumns = (voDtCaptions ?? voDtData).Columns.Cast<DataColumn>().ToList();
                WriteWorkbook(vsFileName, oColumns.Select(c => c.Caption).ToList(), oColumns.Select(c => c.ColumnName).ToList(),
                    null, voDtData, voDsMasters, voDsCustom);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "WriteToExcelBasedonTextFile", ref rsErr);
            }
        }

        /// <summary>
        /// Exports voDtData to vsFileName as tab-delimited text: the captions of voDtCaptions'
        /// columns (voDtData's when null), then one line per row; dates as "dd-MMM-yyyy HH:mm"
        /// with English month names, tabs and line breaks inside a value as blanks. A text file
        /// has no lists, so voDsCustom and voDsArchive are not read.
        /// </summary>
        public int ExportToTabDelimitedTextSpreadsheetGear(string vsFileName, DataTable voDtData, DataSet voDsCustom,
            DataSet voDsArchive, DataTable voDtCaptions, ref string rsErr)
        {
            try
            {
                CultureInfo oEnglish = CultureInfo.CreateSpecificCulture("en-US");
                StringBuilder oText = new StringBuilder();
                List<DataColumn> oColumns = (voDtCaptions ?? voDtData).Columns.Cast<DataColumn>().ToList();
                oText.Append(string.Join("\t", oColumns.Select(c => oTools.CompileSpecialCharacter(c.Caption)))).Append("\r\n");
                foreach (DataRow oRow in voDtData.Rows)
                {
                    oText.Append(string.Join("\t", oColumns.Select(c => oRow[c.ColumnName] is DateTime
                        ? ((DateTime)oRow[c.ColumnName]).ToString("dd-MMM-yyyy HH:mm", oEnglish)
                        : oTools.CompileSpecialCharacter(oRow[c.ColumnName].ToString())))).Append("\r\n");
                    if (OnProgess != null) OnProgess();
                }
                File.WriteAllText(vsFileName, oText.ToString());
                sFileName = vsFileName;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "ExportToTabDelimitedTextSpreadsheetGear", ref rsErr);
            }
        }

        /// <summary>
        /// Adds to roDtData a column, named by FIELD_NAME, for each custom property selected in
        /// voDsCustom's table 2 (IS_SELECTED 1) that roArrCustom does not list yet as
        /// "CHAR_NAME#FIELD_NAME", and lists it there; a date property (LOV_TYPE 0, DATA_TYPE 3)
        /// gets a date column. Then each task row takes its values from table 1, the row of the
        /// task (OBJECT_ID) at the revision voDtTasks gives the task (OBJECT_REV_NO); when
        /// roDtData has GENO_KEY, only the properties of the task's genealogy class
        /// (OBJ_TYPE_ID). Empty values are not copied.
        /// </summary>
        public int AddingCustomPropertyToTask(ref DataTable roDtData, DataSet voDsCustom, DataTable voDtTasks, ref ArrayList roArrCustom,
            ref string rsErr)
        {
            try
            {
                if (voDsCustom == null || voDsCustom.Tables.Count < 3) return 1;
                DataRow[] oSelected = voDsCustom.Tables[2].Select("IS_SELECTED=1");
                foreach (DataRow oChar in oSelected)
                {
                    string sKey = oChar["CHAR_NAME"] + "#" + oChar["FIELD_NAME"];
                    if (roArrCustom.Contains(sKey)) continue;
                    roArrCustom.Add(sKey);
                    bool bDate = oChar["LOV_TYPE"].ToString().Trim() == "0" && oChar["DATA_TYPE"].ToString().Trim() == "3";
                    if (!roDtData.Columns.Contains(oChar["FIELD_NAME"].ToString()))
                        roDtData.Columns.Add(oChar["FIELD_NAME"].ToString(), bDate ? typeof(DateTime) : typeof(string));
                }

                DataTable oDtValues = voDsCustom.Tables[1];
                // Without custom property tables the wizard's value query gives "SELECT 1"
                // (frmImportWizard.ColumnCaptions.cs): there are no values to copy.
                if (!oDtValues.Columns.Contains("OBJECT_ID")) return 1;
                foreach (DataRow oTask in roDtData.Rows)
                {
                    DataRow[] oTaskRows = voDtTasks.Select("TASK_ID=" + oTask["TASK_ID"]);
                    if (oTaskRows.Length == 0) continue;
                    DataRow[] oValues = oDtValues.Select("OBJECT_ID=" + oTask["TASK_ID"] + " AND OBJECT_REV_NO=" + oTaskRows[0]["TASK_REVNO"]);
                    if (oValues.Length == 0) continue;
                    foreach (DataRow oChar in oSelected)
                    {
                        string sField = oChar["FIELD_NAME"].ToString();
                        if (roDtData.Columns.Contains("GENO_KEY") && oChar["OBJ_TYPE_ID"].ToString() != oTask["GENO_KEY"].ToString()) continue;
                        if (oDtValues.Columns.Contains(sField) && oValues[0][sField].ToString().Length > 0)
                            oTask[sField] = oValues[0][sField];
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                return Fail(ex, "AddingCustomPropertyToTask", ref rsErr);
            }
        }

        /// <summary>
        /// Path of the template file, in the temporary folder.
        /// </summary>
        private string TemplateFile()
        {
            return Path.Combine(Path.GetTempPath(), bCalFrmWriteErrs ? "WBS Errors.xlsx" : "WBS Template.xlsx");
        }

        /// <summary>
        /// Column captions of the basic or the advanced template layout.
        /// </summary>
        private List<string> TemplateCaptions(bool vbBasic, int viPackageBasedProgress, DataSet voDsMasters, DataSet voDsCustom)
        {
            List<string> oCaptions = (vbBasic ? saBasicFields : saTaskFields)
                .Where(s => !(s == "Part Number" && oTools.IntegratePart == 0))
                .Where(s => viPackageBasedProgress == 0 || !saWbsLevelFields.Contains(s)).ToList();
            if (!vbBasic && voDsMasters != null && voDsMasters.Tables.Contains("RULE_NAMES"))
            {
                foreach (DataRow oRule in voDsMasters.Tables["RULE_NAMES"].Rows)
                {
                    List<string> oKinds = new List<string> { "Planned", "Forecasted", "Late", "Early", "Schedule Code" };
                    switch (oRule["PROGRESS_VALUE_TYPE"].ToString().Trim())
                    {
                        case "0": oKinds.Add("Percentage"); break;
                        case "1": oKinds.Add("Weightage"); break;
                        case "2": oKinds.AddRange(new[] { "Estimated Quantity", "New Quantity" }); break;
                        case "3": oKinds.AddRange(new[] { "Percentage", "New Quantity" }); break;
                    }
                    oCaptions.AddRange(oKinds.Select(s => oRule["DESCRIPTION"] + "(" + s + ")"));
                }
            }
            if (voDsCustom != null && voDsCustom.Tables.Count > 1)
                foreach (DataRow oChar in voDsCustom.Tables[1].Rows)
                    if (!oCaptions.Contains(oChar["CHAR_NAME"].ToString())) oCaptions.Add(oChar["CHAR_NAME"].ToString());
            return oCaptions;
        }

        /// <summary>
        /// The lookup list of a column by its caption, or null when it has none.
        /// </summary>
        private static string[] GetList(string vsCaption, DataSet voDsMasters, DataSet voDsCustom)
        {
            string sField = vsCaption.EndsWith(":*") ? vsCaption.Substring(0, vsCaption.Length - 2) : vsCaption;
            for (int i = 0; i < saFixedLists.GetLength(0); i++)
                if (saFixedLists[i, 0] == sField) return saFixedLists[i, 1].Split(',');
            for (int i = 0; i < saMasterLists.GetLength(0); i++)
                if (saMasterLists[i, 0] == sField && voDsMasters != null && voDsMasters.Tables.Contains(saMasterLists[i, 1]))
                    return voDsMasters.Tables[saMasterLists[i, 1]].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            if (voDsCustom == null || voDsCustom.Tables.Count < 4) return null;
            // A custom property column is captioned with the property's name, bare in a template and
            // in brackets in an export.
            if (sField.Length > 2 && (sField[0] == '[' && sField.EndsWith("]") || sField[0] == '(' && sField.EndsWith(")")))
                sField = sField.Substring(1, sField.Length - 2);
            foreach (DataRow oChar in voDsCustom.Tables[2].Rows)
                if (oChar["CHAR_NAME"].ToString() == sField && oChar["LOV_TYPE"].ToString().Trim() == "1")
                    return voDsCustom.Tables[3].Select("CHAR_ID=" + oChar["CHAR_ID"]).Select(r => r["LOV_DISPLAY"].ToString()).ToArray();
            return null;
        }

        /// <summary>
        /// Writes the workbook vsFile: the header row of voCaptions, the rows of voDtData (each
        /// column's values from voDtData's column named as in voNames), the hidden columns, and
        /// the lookup lists. Keeps the path in sFileName.
        /// </summary>
        private void WriteWorkbook(string vsFile, List<string> voCaptions, List<string> voNames, List<bool> voHidden, DataTable voDtData,
            DataSet voDsMasters, DataSet voDsCustom)
        {
            using (ExcelPackage oPackage = new ExcelPackage())
            {
                ExcelWorksheet oSheet = oPackage.Workbook.Worksheets.Add("Sheet1");
                ExcelWorksheet oLovSheet = null;
                for (int iCol = 1; iCol <= voCaptions.Count; iCol++)
                {
                    oSheet.Cells[1, iCol].Value = voCaptions[iCol - 1];
                    if (voHidden != null && voHidden[iCol - 1]) oSheet.Column(iCol).Hidden = true;
                    if (voDtData != null && voDtData.Columns.Contains(voNames[iCol - 1]) && voDtData.Columns[voNames[iCol - 1]].DataType == typeof(DateTime))
                        oSheet.Column(iCol).Style.Numberformat.Format = DATE_FORMAT;

                    string[] saList = GetList(voCaptions[iCol - 1], voDsMasters, voDsCustom);
                    // A column whose list is empty is left free, as the wizard leaves it (frmImportWizard.ImportWbs.cs).
                    if (saList == null || saList.Length == 0) continue;
                    if (oLovSheet == null)
                    {
                        oLovSheet = oPackage.Workbook.Worksheets.Add(LOV_SHEET);
                        oLovSheet.Hidden = eWorkSheetHidden.Hidden;
                    }
                    int iLovCol = oLovSheet.Dimension == null ? 1 : oLovSheet.Dimension.End.Column + 1;
                    oLovSheet.Cells[1, iLovCol].Value = voCaptions[iCol - 1];
                    for (int i = 0; i < saList.Length; i++) oLovSheet.Cells[i + 2, iLovCol].Value = saList[i];

                    IExcelDataValidationList oRule = oSheet.DataValidations.AddListValidation(oSheet.Cells[2, iCol, LAST_ROW, iCol].Address);
                    oRule.Formula.ExcelFormula = oLovSheet.Cells[2, iLovCol, saList.Length + 1, iLovCol].FullAddressAbsolute;
                    oRule.AllowBlank = true;
                    oRule.ShowErrorMessage = true;
                    oRule.ErrorStyle = ExcelDataValidationWarningStyle.stop;
                    oRule.ErrorTitle = oTools.ApplicationName;
                    oRule.Error = "Invalid data specified, Please select an item from the list.";
                }

                if (voDtData != null)
                {
                    int iRow = 2;
                    foreach (DataRow oRow in voDtData.Rows)
                    {
                        // Empty values leave the cell blank.
                        for (int iCol = 1; iCol <= voCaptions.Count; iCol++)
                            if (voDtData.Columns.Contains(voNames[iCol - 1]) && oRow[voNames[iCol - 1]].ToString().Length > 0)
                                oSheet.Cells[iRow, iCol].Value = oRow[voNames[iCol - 1]];
                        iRow++;
                        if (OnProgess != null) OnProgess();
                    }
                }
                oPackage.SaveAs(new FileInfo(vsFile));
            }
            sFileName = vsFile;
        }

        /// <summary>
        /// Logs ex and hands its message back for a failed writer.
        /// </summary>
        private int Fail(Exception ex, string vsProcedure, ref string rsErr)
        {
            rsErr = ex.Message;
            try
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, vsProcedure, "ExcelInterface", "AppLink");
            }
            catch
            {
            }
            return -1;
        }
    }
}
