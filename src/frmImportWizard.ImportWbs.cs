/*
 * Writes a work-breakdown DataTable (oDtExportData) out to a spreadsheet, along one of two routes.
 * When eFrom is 1, an AppLink.ExcelInterface writes the table straight to the file named in
 * txtFilePath9, either as tab-delimited text or as a workbook. Otherwise the rows are staged in a
 * temporary tab-delimited file. The live Excel sheet held by oExcel is then prepared with a WBS_ID
 * property, header formats, hidden master-data lists and validation rules, and the staged text is
 * pasted in through the clipboard. SetLovForCustom builds the custom-attribute lists that
 * ImportWBS reads back through the LOV column of oDsCustom.Tables[2]. The file also holds an empty
 * wizard click handler and a picker that loads a Microsoft Project (.mpp) file into
 * oDsMsProjectTask.
 */
#region NameSpaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;
using Shared;
using WMsg;
using Image = System.Drawing.Image;
#endregion

namespace ImportWizard
{
	#region Auto Generated
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
		#region Export to Excel WBS
		/// <summary>
		/// Returns 1 on success and -1 on failure, with the message left in sErr. Each entry of
		/// oArrCustom has the form "name#..." and names one custom-attribute column. Those columns
		/// are expected to be the last oArrCustom.Count columns of oDtExportData.
		/// </summary>
		private int ImportWBS(ArrayList oArrCustom, ref string sErr)
		{
			int functionReturnValue = -1;
			int r, c;
			string sLine = string.Empty;
			string sPath;
			string strTemp = string.Empty;
			string[] aDataType = null;
			DateTime Datevalue;
			string sResult = string.Empty;
			bool bForceImport = false;

			AppLink.WrenchExcelLink.BorderStyle oStyle = new AppLink.WrenchExcelLink.BorderStyle();
			AppLink.WrenchExcelLink.Validation oValidation = new AppLink.WrenchExcelLink.Validation();

			try
			{
				// bForceImport is passed only to the SpreadsheetGear workbook writer; the
				// clipboard route below does not use it.
				if (rbAll.Checked)
					bForceImport = true;

				// A null table returns -1 before anything touches sErr.
				if (oDtExportData == null)
					return functionReturnValue;

				// This branch writes the file directly and returns, so none of the oExcel sheet
				// work below runs for it.
				if (eFrom == 1)
				{
					AppLink.ExcelInterface oExcelIntf = new AppLink.ExcelInterface(ref oTools);
					oExcelIntf.bFromWBSExport = true;

					// Removing the handler before adding it keeps UpdateExportProgress subscribed
					// only once.
					oExcelIntf.OnProgess -= new AppLink.ExcelInterface.DisplayProgress(UpdateExportProgress);
					oExcelIntf.OnProgess += new AppLink.ExcelInterface.DisplayProgress(UpdateExportProgress);
					oTools.DiagStart();

					DataSet dsArchiveExcel = new DataSet();

					// 255 columns is the most this route accepts, so a wider table has to be
					// trimmed or the export abandoned.
					if (oDtExportData != null && oDtExportData.Rows.Count > 0
						&& oDtExportData.Columns.Count > 255)
					{
						// TASK_ID and GENO_KEY are moved to ordinals 0 and 1 so that trimming from
						// the right keeps them.
						if (oDtExportData.Columns.Contains("TASK_ID"))
						{
							oDtExportData.Columns["TASK_ID"].SetOrdinal(0);
						}
						if (oDtExportData.Columns.Contains("GENO_KEY"))
						{
							oDtExportData.Columns["GENO_KEY"].SetOrdinal(1);
						}
						DialogResult oRes = MessageBox.Show(
							MsgManager.GetMessage("M_17225"), oTools.ApplicationName,
							MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
						if (oRes == DialogResult.Yes)
						{
							// The loop removes from the end down to index 255, keeping the first
							// 255 columns; a 300-column table loses indices 299 to 255, which is
							// 45 columns.
							for (int i = oDtExportData.Columns.Count - 1; i >= 255; i--)
							{
								oDtExportData.Columns.RemoveAt(i);
							}
							oDtExportData.AcceptChanges();
						}
						else if (oRes == DialogResult.No)
						{
							// Declining sends the user back to the welcome page with "selected
							// columns" chosen and returns -1 without setting sErr.
							wizardControl.SelectedPage = wpWelcome;
							rbSelectedColumns.Checked = true;
							return -1;
						}
					}
					// bCsvFormat picks tab-delimited text output instead of a workbook.
					if (bCsvFormat)
					{
						if (
							!(oExcelIntf.ExportToTabDelimitedTextSpreadsheetGear(txtFilePath9.Text, oDtExportData,
							                                                     oDsCustomNew, dsArchiveExcel,
							                                                     oDtExportData, ref sErr) == 1))
						{
							if (sErr.Length > 0)
							{
								// A file-lock error from the writer is swapped for the
								// application's own message before it is rethrown to the outer
								// catch.
								if (sErr.Contains("The process cannot access the file"))
									sErr = MsgManager.GetMessage("M_7094");
								throw new Exception(sErr);
							}
						}
						else
						{
							// The export is logged against WbsId only when the text route
							// succeeds.
							oTools.WriteLog(Enumerators.LogOperations.EXPORT, Enumerators.Objects.WORKBREAKDOWN, WbsId, 0, 0,
											"ExportWbs From Excel", 1, ref sErr);
						}
					}
					else
					{
						if (
							!(oExcelIntf.WriteToExcelBasedonTextFileUsingSpreadsheetgear(txtFilePath9.Text, oDtExportData,
							                                                             oDsCustomNew,
							                                                             oDtExportData, oDsMasters,
							                                                             null, bForceImport, ref sErr) == 1))
						{
							if (sErr.Length > 0)
							{
								if (sErr.Contains("The process cannot access the file"))
									sErr = MsgManager.GetMessage("M_7094");
								throw new Exception(sErr);
							}
						}
					}
					// The direct-file route ends here with 1.
					return 1;
				}
				// The staging file is WBS.txt in the temp folder, and the code adds a separator
				// only when the path lacks a trailing backslash.
				sPath = System.IO.Path.GetTempPath();

				if (!sPath[sPath.Length - 1].ToString().Equals("\\"))
					sPath = sPath + "\\WBS.txt";
				else
					sPath = sPath + "WBS.txt";

				//check if the files exists or not
				if (System.IO.File.Exists(sPath))
				{
					// The old file is deleted because every write below appends, and stale lines
					// would otherwise be pasted too.
					System.IO.File.Delete(sPath);
				}

				// aDataType records one tag per column: DATE for DateTime, INT for Int32 and TEXT
				// for every other type, decimal included. The header formatting later uses these
				// tags.
				aDataType = new string[oDtExportData.Columns.Count];

				for (c = 0; c < oDtExportData.Columns.Count; c++)
				{
					sLine = sLine + oDtExportData.Columns[c].Caption + "\t";
					if (oDtExportData.Columns[c].DataType == Type.GetType("System.DateTime"))
						aDataType[c] = "DATE";
					else if (oDtExportData.Columns[c].DataType == Type.GetType("System.Int32"))
						aDataType[c] = "INT";
					else
						aDataType[c] = "TEXT";
				}
				// Each caption is followed by a tab, so the header line ends with a trailing tab
				// before its CRLF.
				System.IO.File.AppendAllText(sPath, sLine + "\r\n");
				sLine = string.Empty;

				for (r = 0; r < oDtExportData.Rows.Count; r++)
				{
					for (c = 0; c < oDtExportData.Columns.Count; c++)
					{
						if (oDtExportData.Columns[c].DataType == Type.GetType("System.DateTime"))
						{
							// Date cells are turned into text and parsed back; a value that fails
							// to parse, such as DBNull, becomes an empty tab-separated cell.
							// Parsed dates are written with en-US month abbreviations,
							// day-month-year and 24-hour time.
							if (DateTime.TryParse(oDtExportData.Rows[r][c].ToString(), out Datevalue))
							{
								sLine = sLine + Datevalue.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "\t";
							}
							else
							{
								sLine = sLine + "\t";
							}
						}
						else
							sLine = sLine + oTools.CompileSpecialCharacter(oDtExportData.Rows[r][c].ToString()) + "\t";
					}
					// Each row is appended as soon as it is built, so the file is reopened once
					// per row.
					System.IO.File.AppendAllText(sPath, sLine + "\r\n");
					sLine = string.Empty;
				}

				// An open active sheet is required; without one the method stops with M_6085.
				if (oExcel.moActiveSheet == null)
				{
					sErr = MsgManager.GetMessage("M_6085");
					return -1;
				}
				if (oExcel.moActiveBook == null)
				{
					if (oExcel.AddNewWorkBook(ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
					{
						sErr = MsgManager.GetMessage("M_6182");
						return -1;
					}
				}
				if (oExcel.moActiveSheet == null)
				{
					if (oExcel.AddNewWorkSheet(1, ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
					{
						sErr = MsgManager.GetMessage("M_6183");
						return -1;
					}
				}

				//UPLOAD
				if (oExcel.moExcelApp != null && oExcel.moActiveBook != null && oExcel.moActiveSheet != null)
				{

					object moCellVals = null;
					object[] oProperty = null;
					object[] oInstanceArgs = null;

					// The sheet is driven by late-bound reflection calls (GetProperty,
					// SetProperty, InvokeMember) on its CustomProperties collection.
					moCellVals = oExcel.moActiveSheet.GetType().InvokeMember("CustomProperties",
																			 System.Reflection.BindingFlags.GetProperty, null,
																			 oExcel.moActiveSheet, null);


					oProperty = new object[2];
					oProperty[0] = "WBS_ID";
					oProperty[1] = WbsId;
					bool bNameExists = false;
					string strResult = "";
					object obCustomProperty = null;
					object objResult = null;
					object[] oInstanceArgsValue = new object[1];
					oInstanceArgsValue[0] = WbsId;
					// If Count does not parse, iCount stays 0 and the search is skipped, which
					// leads to an Add.
					objResult = moCellVals.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, moCellVals,
																  null);
					int iCount = 0;
					int.TryParse(objResult.ToString(), out iCount);
					oInstanceArgs = null;
					if (iCount > 0)
					{
						try
						{
							oInstanceArgs = new object[1];
							// The collection's Item index is 1-based, so the loop runs from 1 to
							// iCount.
							for (int i = 1; i <= iCount; i++)
							{
								obCustomProperty = null;
								oInstanceArgs[0] = i;

								object oItem = moCellVals.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty,
																			   null,
																			   moCellVals, oInstanceArgs);

								obCustomProperty = oItem.GetType().InvokeMember("Name",
																					 System.Reflection.BindingFlags.GetProperty,
																					 null, oItem, null);

								// The first property named WBS_ID gets WbsId as its new value, and
								// the search stops there.
								if (obCustomProperty.ToString() == "WBS_ID")
								{
									obCustomProperty = oItem.GetType().InvokeMember("Value",
																						 System.Reflection.BindingFlags.SetProperty,
																						 null, oItem, oInstanceArgsValue);
									bNameExists = true;
									break;
								}
							}
						}
						catch (Exception exResult)
						{
							// Any reflection failure while searching aborts with M_6178.
							sErr = MsgManager.GetMessage("M_6178");
							return -1;
						}
					}
					// When no WBS_ID property exists, one is added with WbsId as its value.
					if (!bNameExists)
					{
						try
						{
							moCellVals = null;

							oInstanceArgs = new object[2];
							oInstanceArgs[0] = "WBS_ID";
							oInstanceArgs[1] = WbsId;

							moCellVals = oExcel.moActiveSheet.GetType().InvokeMember("CustomProperties",
																					 System.Reflection.BindingFlags.GetProperty,
																					 null, oExcel.moActiveSheet, null);

							moCellVals.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, moCellVals,
															  oInstanceArgs);
						}
						catch (Exception exResult)
						{
							sErr = MsgManager.GetMessage("M_6177");
							return -1;
						}
					}

					//clear validations
					object objCellContent = null;
					objCellContent = null;

					// All cells are selected so that every validation on the sheet can be deleted
					// and all contents cleared, removing any earlier export.
					objCellContent = oExcel.moActiveSheet.GetType().InvokeMember("Cells",
																				 System.Reflection.BindingFlags.GetProperty,
																				 null, oExcel.moActiveSheet, null);

					objCellContent.GetType().InvokeMember("Select",
														  System.Reflection.BindingFlags.InvokeMethod, null, objCellContent, null);

					object objValidation = null;

					objValidation = objCellContent.GetType().InvokeMember("Validation",
																		  System.Reflection.BindingFlags.GetProperty,
																		  null, objCellContent, null);
					objValidation.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null,
														 objValidation, null);

					objCellContent.GetType().InvokeMember("Select",
														  System.Reflection.BindingFlags.InvokeMethod, null, objCellContent, null);
					objValidation = objCellContent.GetType().InvokeMember("ClearContents",
																		  System.Reflection.BindingFlags.InvokeMethod, null,
																		  objCellContent, null);

					//enter header
					for (int h = 0; h < aDataType.Length; h++)
					{
						// Every header cell in row 1 is given a black fill, white bold font and a
						// border.
						oStyle.InteriorColourIndex = AppLink.WrenchExcelLink.FontColorIndex.Black;
						oStyle.FontColorIndex = AppLink.WrenchExcelLink.FontColorIndex.White;
						oStyle.FontBold = true;

						oExcel.AssignBorder(1, h + 1, oStyle, ref strTemp);

						// The number format covers rows 1 to 50000 of the column: a date format
						// for DATE, "@" (text) for TEXT and General for INT.
						if (aDataType[h] != null)
						{
							if (aDataType[h] == "DATE")
							{
								oExcel.SetNumberFormat(1, h + 1, 50000,
							                           h + 1, "dd-mmm-yyyy hh:mm", ref strTemp);
							}
							else if (aDataType[h] == "TEXT")
							{
								oExcel.SetNumberFormat(1, h + 1, 50000,
							                           h + 1, "@", ref strTemp);
							}
							else
							{
								if(aDataType[h]!=null)
									oExcel.SetNumberFormat(1, h + 1, 50000,
							                           h + 1, "General", ref strTemp);
							}
						}
					}

					//Set the validations for the Master Data
					if (oDsMasters == null || oDsMasters.Tables.Count == 0)
						throw (new Exception("Master details are not available."));

					// TCols indexes StrValidation in table order. The master lists are written
					// starting at column 250 and move one column left per table.
					int TCols = 0;
					int iCols = 250;
					int iRows = 0;
					string sLovName = string.Empty;

					string[] StrValidation = new string[oDsMasters.Tables.Count];

					foreach (DataTable dt in oDsMasters.Tables)
					{
						StrValidation[TCols] = "";

						// Each list fills its column upward from row 65536, the last row of the
						// 65536-row, 256-column .xls grid.
						iRows = 65536;

						if (dt.Rows.Count > 0)
						{
							oValidation.NumberFormat = "@";
							oValidation.Formula1 = "";

							// Only the tables named ID, HZ and IM get a text format applied over
							// their list range before the values are written.
							if (dt.TableName == "ID")
							{
								oExcel.ValidateData(iRows, iCols, 65536 - dt.Rows.Count, iCols, oValidation,
													 ref sErr);
							}
							if (dt.TableName == "HZ")
							{
								oExcel.ValidateData(iRows, iCols, 65536 - dt.Rows.Count, iCols, oValidation,
													 ref sErr);
							}
							if (dt.TableName == "IM")
							{
								oExcel.ValidateData(iRows, iCols, 65536 - dt.Rows.Count, iCols, oValidation,
													 ref sErr);
							}

							// If any value cannot be written, the exception reaches the outer
							// catch and the method returns -1.
							foreach (DataRow dr in dt.Rows)
							{
								if (oExcel.SetCellValue(iRows, iCols, dr[0].ToString(), ref sErr) !=
									AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS)
									throw (new Exception("Failed to set value. ERROR : " + sErr));

								iRows = iRows - 1;
							}
							// The list formula runs from the last row written up to 65536. For
							// example, a table with 3 rows fills rows 65536, 65535 and 65534,
							// leaves iRows at 65533, and gives rows 65534 to 65536. The formula
							// refers to the column the values went to (IP for table 0), whose
							// letters the table names match only up to table 15.
							string sLovColumn = ((char)('A' + (iCols - 1) / 26 - 1)).ToString() + (char)('A' + (iCols - 1) % 26);
							StrValidation[TCols] = "=$" + sLovColumn + "$" +
													Convert.ToInt32(iRows + 1) + ":$" + sLovColumn + "$" + 65536;
						}
						else
						{
							// "Empty" marks a master table with no rows, and the header step
							// treats that marker as a plain text column.
							StrValidation[TCols] = "Empty";
						}
						
						// The column moves left even for empty tables, so StrValidation[i] always
						// refers to column 250 minus i.
						iCols = iCols - 1;
						TCols = TCols + 1;
					}

					#region Set Header Validation
					// iCols becomes the 1-based sheet column of each export column.
					iCols = 0;
					foreach (DataColumn dc in oDtExportData.Columns)
					{
						iCols++;
						sLovName = "";
						strResult = "";
						// The suffix checks run before the caption switch, so any suffixed caption
						// gets a decimal rule from 0 to 100 (or 0 to 10000000 for quantities).
						if (dc.Caption.EndsWith("(Percentage)"))
							strResult = "Rulepercentage";
						else if (dc.Caption.EndsWith("(Weightage)"))
							strResult = "RuleWeightage";
						else if (dc.Caption.EndsWith("(Estimated Quantity)"))
							strResult = "RuleQuantity";
						else
						{
							// Each index used with StrValidation is a table position in
							// oDsMasters. A caption such as "Task UOM" (index 19) needs at least
							// 20 master tables; with fewer, the resulting exception reaches the
							// outer catch and the method returns -1.
							switch (dc.Caption)
							{
								case "Task Genealogy":
									sLovName = StrValidation[0];
									break;
								case "Document Genealogy":
									sLovName = StrValidation[5];
									break;
								case "Origin Name":
									sLovName = StrValidation[7];
									break;
								case "Approval Requirement Code":
									sLovName = StrValidation[8];
									break;
								case "Workflow Team Name":
									sLovName = StrValidation[10];
									break;
								// Area Code sets both a list and "AC". The list branch is tested
								// first, so the list rule applies.
								case "Area Code":
									sLovName = StrValidation[12];
									strResult = "AC";
									break;
								case "Area Description":
									sLovName = StrValidation[18];
									break;
								case "Part Genealogy":
									sLovName = StrValidation[14];
									break;
								case "Task Priority":
									sLovName = "Low,Medium,High";
									break;
								case "Task Status":
									sLovName = "Unscheduled,Scheduled,WIP,Issued,Completed";
									break;
								case "Milestone Task":
									sLovName = "Yes,No";
									break;
								case "Progress Contribution to Project":
									strResult = "BD";
									break;
								case "Percentage Completed":
									strResult = "PC";
									break;
								case "Work Completed":
									strResult = "PC";
									break;
								case "System Code":
									sLovName = StrValidation[3];
									break;
								case "System Description":
									sLovName = StrValidation[17];
									break;
								// These captions break without choosing a rule, which leaves both
								// values empty and gives the column only a text format below.
								case "Task Level":
									break;
								case "Predecessors":
									break;
								case "Successors":
									break;
								case "Resource Names":
									break;
								case "Baseline Duration":
									break;
								case "Task UOM":
									sLovName = StrValidation[19];
									break;
								case "Progress Contribution Towards":
									sLovName = "Planned,Actual,Planned and Actual";
									break;
								case "Progress Captured As":
									sLovName = "Date,Percentage,Quantity,Hybrid";
									break;
								case "Weightage":
									strResult = "PC";
									break;
								case "Budgeted Quantity":
									strResult = "RuleQuantity";
									break;
								case "As Built Quantity":
									strResult = "ABQ";
									break;
								case "Conversion Factor":
									strResult = "CF";
									break;
								case "Alpha":
									strResult = "AV";
									break;
								case "Beta":
									strResult = "BV";
									break;
								case "Interval":
									sLovName = "Weekly,Monthly";
									break;
								case "Distribution Type":
									sLovName = "Cumulative,Periodic";
									break;
								// Any other caption skips validation entirely and keeps the format
								// set in the header step.
								default:
									continue;
							}
						}
						// Columns with no rule, or whose master table was empty, get text format
						// over rows 2 to 65536. A failure here shows a message and the loop moves
						// on.
						if ((sLovName == "" && strResult == "") || sLovName == "Empty")
						{
							oValidation.NumberFormat = "@";
							oValidation.Formula1 = "";
							if (oExcel.ValidateData(2, iCols, 65536, iCols, oValidation, ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
								MessageBox.Show(MsgManager.GetMessage("M_6181") + sErr, oTools.ApplicationName,
								                MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}
						// A list takes precedence over any numeric rule. Formula1 is either a
						// sheet range formula or a literal comma-separated list.
						if (sLovName != "")
						{
							oValidation.NumberFormat = "@";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INList;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = sLovName;
							oValidation.Formula2 = Type.Missing;
						}
						else if (strResult == "PC")
						{
							// PC is used by Percentage Completed, Work Completed and Weightage and
							// allows whole numbers from 0 to 100.
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "0";
							oValidation.Formula2 = 100;
						}
						else if (strResult == "BD")
						{
							// BD (Progress Contribution to Project) allows whole numbers from 0 to
							// 9999999.
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "0";
							oValidation.Formula2 = 9999999;
						}
						else if (strResult == "AV")
						{
							// Alpha and Beta both allow whole numbers from 1 to 99.
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "1";
							oValidation.Formula2 = 99;
						}
						else if (strResult == "BV")
						{
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "1";
							oValidation.Formula2 = 99;
						}
						else if (strResult == "CWF")
						{
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INTEGER;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "1";
							oValidation.Formula2 = 9999;
						}
						else if (strResult == "RuleQuantity")
						{
							// RuleQuantity covers "(Estimated Quantity)" columns and Budgeted
							// Quantity and allows decimals from 0 to 10000000.
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "0";
							oValidation.Formula2 = 10000000;
						}
						else if (strResult == "ABQ")
						{
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							// As Built Quantity and Conversion Factor only require a decimal
							// greater than 0, so only Formula1 is set.
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.GREATER_THEN;
							oValidation.Formula1 = "0";
						}
						else if (strResult == "CF")
						{
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.GREATER_THEN;
							oValidation.Formula1 = "0";
						}
						else if (strResult == "Rulepercentage")
						{
							// Percentage and weightage suffix columns allow decimals from 0 to
							// 100.
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "0";
							oValidation.Formula2 = 100;
						}
						else if (strResult == "RuleWeightage")
						{
							oValidation.NumberFormat = "General";
							oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
							oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
							oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
							oValidation.Formula1 = "0";
							oValidation.Formula2 = 100;
						}

						// oValidation is one shared object, so these settings and the error text
						// chosen next overwrite whatever the previous column left.
						oValidation.IgnoreBlank = true;
						oValidation.InCellDropdown = true;
						oValidation.InputTitle = "";
						oValidation.InputMessage = "";
						oValidation.ErrorTitle = "Wrench Enterprise";
						// The error text follows the same precedence as the rule chosen above, so
						// each message matches its range.
						if (sLovName != "")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please select an item from the list.";
						}
						else if (strResult == "PC")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 0 and 100.";
						}
						else if (strResult == "CWF")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 1 and 9999.";
						}
						else if (strResult == "BD")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 0 and 9999999.";
						}
						else if (strResult == "AV")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 1 and 99.";
						}
						else if (strResult == "BV")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 1 and 99.";
						}
						else if (strResult == "RuleQuantity")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 0 and 10000000.";
						}
						else if (strResult == "Rulepercentage")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 0 and 100.";
						}
						else if (strResult == "RuleWeightage")
						{
							oValidation.ErrorMessage = "Invalid data specified, Please specify value between 0 and 100.";
						}
						else if (strResult == "ABQ" || strResult == "CF")
						{
							oValidation.ErrorMessage = "Invalid data specified.";
						}

						oValidation.ShowError = true;
						// The rule covers rows 2 to 65536 and leaves header row 1 untouched. A
						// failure only shows a message box.
						if (oExcel.ValidateData(2,
												 iCols, 65536, iCols, oValidation, ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
							MessageBox.Show(MsgManager.GetMessage("M_6181") + sErr, oTools.ApplicationName,
							                MessageBoxButtons.OK, MessageBoxIcon.Error);
					} 
					#endregion

					#region Set The Doc Name Validation

					// This pass gives only the Customer Weightage Factor column a rule. Other
					// columns get just a number format set on oValidation here.
					iCols = 0;
					iRows = 1;
					strResult = string.Empty;
					foreach (DataColumn dc in oDtExportData.Columns)
					{
						iCols++;

						// This format choice follows the column type directly: string gives text,
						// DateTime gives date, and everything else gives General.
						if (dc.DataType == typeof(DateTime))
						{
							oValidation.NumberFormat = "dd-mmm-yyyy hh:mm";
						}
						else if (dc.DataType == typeof(string))
						{
							oValidation.NumberFormat = "@";
						}
						else
						{
							oValidation.NumberFormat = "General";
						}

						sLovName = string.Empty;
						strResult = string.Empty;
						switch (dc.Caption)
						{
							case "Customer Weightage Factor":
								strResult = "CWF";

								if (strResult == "CWF")
								{
									oValidation.NumberFormat = "General";
									oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.DECIMAL;
									oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
									oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
									oValidation.Formula1 = "1";
									oValidation.Formula2 = 99999;
								}

								oValidation.IgnoreBlank = true;
								oValidation.InCellDropdown = true;
								oValidation.InputTitle = "";
								oValidation.InputMessage = "";
								oValidation.ErrorTitle = "Wrench Enterprise";
								if (strResult == "CWF")
								{
									oValidation.ErrorMessage = "Invalid data specified, Please specify value between 1 and 99999.";
								}
								oValidation.ShowError = true;
								// The four-argument overload targets the single cell at row 1 of
								// the column. A failure only records a message in sErr, and the
								// export goes on.
								if (oExcel.ValidateData(iRows, iCols, oValidation, ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
									sErr = MsgManager.GetMessage("M_6179") + sErr;
								break;
						}
					}
					#endregion

					#region Set The Custom Attr. Validation

					// The test reads the list's Capacity, not its Count; when Count is 0 the
					// foreach simply does nothing.
					if (oArrCustom.Capacity > 0)
					{
						try
						{
							int j = 0, iChknDot = 0, iLov = 0, iSetNow = 0;
							string strCharName = string.Empty;
							DataRow[] drsLOV = null;
							// The array has one more slot than table 2 has rows because slot 0
							// stands for "no list".
							string[] strLovValues = new string[oDsCustom.Tables[2].Rows.Count + 1];
							iSetNow = SetLovForCustom(oDsCustom, ref strLovValues);
							int iLastRow = oDtExportData.Rows.Count;
							// j starts just before the custom block: with 20 columns and 3 custom
							// entries it starts at 17, so the first custom column is sheet column
							// 18.
							j = oDtExportData.Columns.Count - oArrCustom.Count;

							foreach (string arrCol in oArrCustom)
							{
								j++;
								// The attribute name is everything before the last '#'. An entry
								// with no '#' makes Substring throw, which ends in M_6021.
								iChknDot = arrCol.LastIndexOf("#");
								strCharName = arrCol.Substring(0, iChknDot);

								// CompileSQL is applied to the name before it goes into the filter
								// string.
								drsLOV = oDsCustom.Tables[2].Select("CHAR_NAME='" + oTools.CompileSQL(strCharName) + "'");

								// If no row matches, drsLOV[0] throws, and the whole custom block
								// fails with M_6021. An LOV of 0 means the attribute has no list
								// and the column is skipped.
								int.TryParse(drsLOV[0]["LOV"].ToString(), out iLov);
								if (iLov == 0)
								{
									continue;
								}
								else
								{
									sLovName = strLovValues[iLov];
								}
								if (sLovName == "")
								{
									oValidation.NumberFormat = "@";
									oValidation.Formula1 = "";
									// Custom rules cover only the data rows, 2 to iLastRow + 1;
									// with 10 rows that is rows 2 to 11.
									if (oExcel.ValidateData(2, j, iLastRow + 1, j, oValidation, ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
										MessageBox.Show(MsgManager.GetMessage("M_6181") + sErr, oTools.ApplicationName,
										                MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								else
								{
									// DATA_TYPE "3" is given the date format, and any other type
									// is treated as text.
									if (drsLOV[0]["DATA_TYPE"].ToString().Trim() == "3")
										oValidation.NumberFormat = "dd-mmm-yyyy hh:mm";
									else
										oValidation.NumberFormat = "@";
									oValidation.DataValidateType = AppLink.WrenchExcelLink.XlDVType.INList;
									oValidation.DataValidateAlertStyle = AppLink.WrenchExcelLink.XlDVAlertStyle.STOP;
									oValidation.FormatConditionOperator = AppLink.WrenchExcelLink.XlFormatConditionOperator.BETWEEN;
									oValidation.Formula1 = sLovName;
									oValidation.Formula2 = Type.Missing;
									oValidation.IgnoreBlank = true;
									oValidation.InCellDropdown = true;
									oValidation.InputTitle = "";
									oValidation.InputMessage = "";
									oValidation.ErrorTitle = "Wrench Enterprise";
									oValidation.ErrorMessage = "Invalid data specified, Please select an item from the list.";
									oValidation.ShowError = true;
									// The result of this call is not checked.
									oExcel.ValidateData(2, j, iLastRow + 1, j, oValidation, ref sErr);
								}
							}
						}
						catch
						{
							// Any failure in the custom-attribute block aborts with M_6021.
							sErr = MsgManager.GetMessage("M_6021");
							return -1;
						}
					}
					#endregion

					#region Assign Border

					// The body border uses no fill, no font color and no bold, unlike the header.
					oStyle.InteriorColourIndex = AppLink.WrenchExcelLink.FontColorIndex.None;
					oStyle.FontColorIndex = AppLink.WrenchExcelLink.FontColorIndex.None;
					oStyle.FontBold = false;

					try
					{
						// The border spans rows 2 to Rows.Count + 1 across all columns and is
						// skipped when the table has no rows.
						if (oDtExportData.Rows.Count > 0)
							if (
								oExcel.AssignBorder(2, 1, oDtExportData.Rows.Count + 1, oDtExportData.Columns.Count,
													 oStyle,
													 ref sErr) != AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_SUCCESS)
								throw (new Exception("Failed to assign border. Error :   " + sErr));
					}
					catch (Exception exc)
					{
						sErr = exc.Message;
						return -1;
					}

					#endregion
				}
				else
				{
					return functionReturnValue;
				}

				#region Using Scripting and Paste
				try
				{
					// sPath was built above, so it is never empty at this point.
					if(sPath.Length > 0)
					{
					string sData = string.Empty;

					sData = System.IO.File.ReadAllText(sPath);
					
					if (sData.Length > 0)
					{
						// The staged text replaces whatever the clipboard held and is pasted into
						// the sheet through oExcel.PasteSpecial.
						Clipboard.Clear();
						Clipboard.SetText(sData);

						if (oExcel.PasteSpecial(ref strTemp) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
							throw (new Exception("Failed to paste operation to Excel. ERROR : " + sErr));
					}
				}
				}
				catch (Exception excpte)
				{
					sErr = excpte.Message;
					return -1;
				}
				#endregion

				// The range A1 to IV1 spans the 256 columns of an .xls sheet.
				if (oExcel.AutoFit("A1", "IV1", ref sErr) == AppLink.WrenchExcelLink.ReturnCodes.FUNCTION_FAIL)
					throw (new Exception("Failed to autofit the columns. Error : " + sErr));

				// This is the only place the clipboard route sets the success value; a throw
				// anywhere before it returns -1.
				functionReturnValue = 1; //success
				sErr = string.Empty;

				return (functionReturnValue);

			}
			catch (Exception exp)
			{
				// Any exception thrown in the method ends here and returns -1 with the exception's
				// message.
				sErr = exp.Message;

				return functionReturnValue;
			}
			finally
			{
				// These assignments only clear local references; the caller's ArrayList is not
				// changed.
				oArrCustom = null;
				oStyle = null;
				oValidation = null;
			}
		}
		#endregion

		#region Set the LOV of Custom
		/// <summary>
		/// Fills sLovValues and the LOV column of oDsCustom.Tables[2]. For the k-th row (1-based)
		/// with LOV_TYPE "1" and matching rows in Tables[3], slot k gets a comma-joined list and
		/// LOV is set to k; every other row gets LOV 0. Returns 1, or -1 if anything throws.
		/// </summary>
		private int SetLovForCustom(DataSet oDsCustom, ref string[] sLovValues)
		{
			int functionReturnValue = 0;
			ArrayList arrLov = new ArrayList(0);
			try
			{
				// Slot 0 is the empty list that LOV 0 points to.
				sLovValues[0] = "";
				DataRow[] drsLOV;
				foreach (DataRow drCustomAttr in oDsCustom.Tables[2].Rows)
				{
					// The counter advances for every row, so slot numbers match row positions, and
					// sLovValues needs at least rows + 1 slots.
					functionReturnValue++;
					if (drCustomAttr["LOV_TYPE"].ToString().Equals("1"))
					{
						// CHAR_ID is placed into the filter unquoted, so it has to be numeric.
						drsLOV = oDsCustom.Tables[3].Select("CHAR_ID=" + drCustomAttr["CHAR_ID"]);
						if (drsLOV.Length > 0)
						{
							foreach (DataRow dr in drsLOV)
							{
								// The slot starts as null, and concatenating onto null gives just
								// the new text, so values "A" and "B" build "A,B,".
								sLovValues[functionReturnValue] = sLovValues[functionReturnValue] + dr["LOV_VALUE"].ToString() + ",";
							}
							// The trailing comma is dropped, so "A,B," becomes "A,B".
							sLovValues[functionReturnValue] = sLovValues[functionReturnValue].Remove(sLovValues[functionReturnValue].Length - 1, 1);
							// ImportWBS reads this index back from the LOV column to find the list
							// for each custom column.
							drCustomAttr["LOV"] = functionReturnValue;
						}
						else
							drCustomAttr["LOV"] = 0;
					}
					else
					{
						drCustomAttr["LOV"] = 0;
					}
				}
			}
			catch (Exception exp)
			{
				// On an exception, rows already processed keep the LOV values written so far.
				return -1;
			}
			return 1;
		}
		#endregion

		#region Misc Events

		/// <summary>
		/// The handler is wired to the wizard's Click event but does nothing.
		/// </summary>
		private void wizardControl_Click(object sender, EventArgs e)
		{

		}

		#endregion

		#region Multiple Files selection Changes

		/// <summary>
		/// Lets the user pick an .mpp file and loads its task details into oDsMsProjectTask.
		/// Returns 1 when loaded, 0 on cancel or on an invalid file, and -1 on any other error,
		/// with the message in sErr.
		/// </summary>
		private int SelectProjectFileForMSProjectBulkImport(ref string sFile, ref string sErr)
		{
			int functionReturnValue = 0;
			try
			{
				System.Windows.Forms.OpenFileDialog dlgObj = new System.Windows.Forms.OpenFileDialog();

				dlgObj.Filter = "Microsoft Project File (*.mpp)|*.mpp";
				dlgObj.RestoreDirectory = true;

				// Cancelling returns 0 and leaves txtFilePath2 and sFilePath as they were.
				if (!(dlgObj.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel))
				{
					txtFilePath2.Text = dlgObj.FileName.Trim();

					AppLink.MsProject_Interface oMsParser = new AppLink.MsProject_Interface();
					sFilePath = txtFilePath2.Text;
					// Any return code other than 1 is turned into an exception that carries the
					// parser's sErr.
					functionReturnValue = oMsParser.Get_MsProjectDetails(txtFilePath2.Text, ref oDsMsProjectTask, ref sErr);

					if (!(functionReturnValue == 1))
						throw (new Exception(sErr));

					sFilePath = txtFilePath2.Text;
					return 1;
				}

				return 0;
			}
			catch (Exception exp)
			{
				// An "Invalid file selected." failure is shown to the user and returns 0, the same
				// value as a cancel.
				if (exp.Message.ToString().Contains("Invalid file selected."))
				{
					MessageBox.Show("Failed to collect Ms Project details." + "\n" + exp.Message, oTools.ApplicationName,
					                MessageBoxButtons.OK, MessageBoxIcon.Error);
					return 0;
				}
				// Errors raised by the logger itself are swallowed so that the original error can
				// still be returned.
				try
				{
					oTools.ErrorLog(exp.ToString(), exp.Message, " ", this.Name, " WorkBreakdown");
				}
				catch { }
				// Every other failure is logged and returned as -1 with its message.
				sErr = exp.Message;
				return -1;
			}
		}
		#endregion
	} 
	#endregion
}
