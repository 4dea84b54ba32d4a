/*
 * Checks a DataSet read from an Excel sheet before a bulk task update, returning 1 on success or
 * -1 with the message in sErr. It renames mapped columns back to their original names using
 * oDsWrenchFields and the LINK-keyed clone that FillMasterClones prepares, then requires a TASK_ID
 * column and makes it the primary key. When the key cannot be set, rows with a null TASK_ID are
 * dropped and FindDuplicateTaskId reports duplicates. It then requires every row to carry the
 * first row's WBS_ID before handing the data to BulkUpdateTaskValidations. Each stage is
 * timestamped into BulkUpdateErrorLog.txt in the startup folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.IO;

using WSecurity;
using Nucleus_GateWay;
using CustomProperties;
using Workflow;
//Let Shared.Tools have Tools
using Tools = Shared.Tools;

namespace ImportWizard
{
    using WMsg = Shared.MessageHandling;
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// The DataSet is passed by ref because columns are renamed and added and rows removed in
        /// place. The form-level flags iHasWarning and bImportWithError are reset here before any
        /// checks run.
        /// </summary>
        private int ValidateDataFromExcel(ref DataSet oDsExcelData, ref string sErr)
        {
            // Each log entry is a label, a tab and a timestamp in dd-MMM-yyyy HH:mm:ss form,
            // appended to the same file throughout the method.
            File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataFromExcel() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            string sFields = string.Empty;
            string sColumnName = string.Empty;
            int r = 0;
            DateTime dtServerDate;
            DateTime dtMarkstartDate;
            DateTime dtMarkFinishDate;
            DateTime dtStartDate;
            DataSet oDsExcelTemp = new DataSet();
            DataRow _rw = null;
            DataRow[] _arws = null;
            int iWbsId = -1;
            try
            {
                string sDate = string.Empty;
                // GetDate must return exactly 1; any other result raises an error, which the outer
                // catch turns into a -1 return.
                if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    throw (new Exception("Failed to get server date."));

                // All four date values start from the server date; a string that
                // Convert.ToDateTime cannot parse throws here and ends in the outer catch.
                dtServerDate = Convert.ToDateTime(sDate);
                dtStartDate = Convert.ToDateTime(sDate);
                dtMarkstartDate = Convert.ToDateTime(sDate);
                dtMarkFinishDate = Convert.ToDateTime(sDate);

                oTools.Msg("Validating details...");
                Cursor.Current = Cursors.WaitCursor;
                iHasWarning = 0;
                bImportWithError = false;
                oDsExcelTemp.Tables.Add();
                // Copies into the temp table only the sheet columns whose names contain "[", typed
                // DateTime where the source column is, otherwise given the default column type.
                for (int i = 0; i < oDsExcelData.Tables[0].Columns.Count; i++)
                {
                    if (oDsExcelData.Tables[0].Columns[i].ColumnName.Contains("["))
                    {
                        sColumnName = oDsExcelData.Tables[0].Columns[i].ColumnName.ToString();
                        if (oDsExcelData.Tables[0].Columns[i].DataType == typeof(DateTime))
                            oDsExcelTemp.Tables[0].Columns.Add(sColumnName, typeof(DateTime));
                        else
                            oDsExcelTemp.Tables[0].Columns.Add(sColumnName);
                    }
                }
                oDsExcelTemp.Tables[0].Columns.Add("Task Identifier", typeof(double));

                oDsExcelTemp.Tables[0].Merge(oDsExcel.Tables[0], true, MissingSchemaAction.Ignore);
                // When exactly one of Document Number and Sheet Number is present, the missing one
                // is added as an empty string column. For example, a sheet with only Document
                // Number gains an empty Sheet Number column, so both names exist afterwards.
                if ((oDsExcelData.Tables[0].Columns.Contains("Document Number") &&
                    !oDsExcelData.Tables[0].Columns.Contains("Sheet Number")) ||
                    (oDsExcelData.Tables[0].Columns.Contains("Sheet Number") &&
                    !oDsExcelData.Tables[0].Columns.Contains("Document Number")))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("Document Number"))
                        oDsExcelData.Tables[0].Columns.Add("Sheet Number", typeof(string));
                    else
                        oDsExcelData.Tables[0].Columns.Add("Document Number", typeof(string));
                    oDsExcelData.AcceptChanges();
                }

                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "FillMasterClones() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                FillMasterClones();
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "FillMasterClones() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // LINK becomes the clone's primary key so that Rows.Find below can look rows up by
                // LINK; Find needs a primary key to work.
                oDSExelClone.Tables[0].PrimaryKey = new DataColumn[] { oDSExelClone.Tables[0].Columns["LINK"] };

                // For each wrench field, the clone row with the same LINK gives the FIELD name. If
                // the sheet has a column by that name, it is renamed to the ORGINAL value. No
                // rename happens when the name already matches, when it carries one of the
                // bracketed suffixes listed, or when a column with the original name already
                // exists, since two columns cannot share a name.
                for (int i = 0; (i < oDsWrenchFields.Tables[0].Rows.Count); i++)
                {
                    _rw = oDSExelClone.Tables[0].Rows.Find(oDsWrenchFields.Tables[0].Rows[i]["LINK"]);
                    if (_rw != null)
                    {
                        if (oDsExcelData != null && oDsExcelData.Tables.Count > 0 &&
                            oDsExcelData.Tables[0].Columns.Count > 0 &&
                            oDsExcelData.Tables[0].Columns.Contains(_rw["FIELD"].ToString()))
                        {
                            sFields = string.Empty;
                            sFields = oDsExcelData.Tables[0].Columns[_rw["FIELD"].ToString()].ColumnName.ToString();

                            if (!sFields.Equals(oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString())
                            && !sFields.Contains("(Actual)")
                            && !sFields.Contains("(Planned)")
                            && !sFields.Contains("(Forecasted)")
                            && !sFields.Contains("(Percentage)")
                            && !sFields.Contains("(Weightage)")
                            && !sFields.Contains("(Estimated Quantity)")
                            && !sFields.Contains("(New Quantity)")
                                // JIRA#828: do not rename the 'Schedule Code (Actual)' columns!
                            && !sFields.Contains("(Schedule Code)")
                            )
                                if (!oDsExcelData.Tables[0].Columns.Contains(oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString()))
                                    oDsExcelData.Tables[0].Columns[_rw["FIELD"].ToString()].ColumnName = oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString();

                        }
                    }
                }

                // TASK_ID can only be present after the renaming above, so its absence means the
                // task identifier was not mapped.
                if (!oDsExcelData.Tables[0].Columns.Contains("TASK_ID"))
                    throw (new Exception(oTools.GetMessage("Please map Task identifier.", (int)WMsg.CCMESSAGES_NEW.XL_MAPPING, true)));
                
				r = 0;
                //CONVERT THE COLUMN TO STRING, COZ EXCELRECO MAKES THE COLUMN DATATYPE AS TEXT WHEN NUMBERICAL OR DATE VALUES ARE FOUND
                ConvertColumnToString(ref oDsExcelData);
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetTaskIDsString() --> Start \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                GetTaskIDsString(oDsExcelData);
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "GetTaskIDsString() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                try
                {
                    //SOMETIMES, ONE OR MORE TASK IDENTIFIER DOES NOT GET CONVERTED
                    //IN THIS CASE RELATIONS CLEARING OR ADDING PRIMARY KEY FAILS
                    oDsExcelData.Relations.Clear();
                    // Assigning the primary key throws when TASK_ID holds nulls or duplicate
                    // values; the catch below works out which case applies.
                    oDsExcelData.Tables[0].PrimaryKey = new DataColumn[] { oDsExcelData.Tables[0].Columns["TASK_ID"] };
                }
                catch (Exception e1)
                {
                    try
                    {
                        r = 0;
                        DataRow[] _rowsDup;
                        // If every row has a null TASK_ID, the sheet is treated as having no data
                        // at all.
                        _rowsDup = oDsExcelData.Tables[0].Select("TASK_ID IS NULL ");
                        if (_rowsDup.Length > 0)
                        {
                            if (_rowsDup.Length == oDsExcelData.Tables[0].Rows.Count)
                            {
                                throw new Exception(
                                    oTools.GetMessage(
                                    "Please select a sheet which having data (Task identifier is mandatory)",
                                    (int)WMsg.CCMESSAGES_NEW.XL_IMPORT_INVALID_WORKSHEET,
                                    true));
                            }

                            // The null-identifier rows are removed and the key is tried again. A
                            // second failure means duplicates remain, so FindDuplicateTaskId sets
                            // r.
                            for (r = 0; r < _rowsDup.Length; r++)
                            {
                                oDsExcelData.Tables[0].Rows.Remove(_rowsDup[r]);
                            }
                            try
                            {
                                oDsExcelData.Relations.Clear();
                                oDsExcelData.Tables[0].PrimaryKey = new DataColumn[] { oDsExcelData.Tables[0].Columns["TASK_ID"] };
                                r = 0;
                            }
                            catch (Exception)
                            {
                                r = FindDuplicateTaskId(ref oDsExcelData, ref sErr);
                            }
                        }
                        else
                        {
                            r = FindDuplicateTaskId(ref oDsExcelData, ref sErr);
                        }

                        // A negative r means the duplicate check itself failed and sErr holds its
                        // message. A positive r means duplicates were found, and zero lets
                        // validation continue.
                        if (r < 0)
                            throw (new Exception(oTools.GetMessage(sErr, (int)WMsg.CCMESSAGES_NEW.XL_IMPORT, true)));


                        if (r > 0)
                        {
                            // A copy of the data is kept in oDsUpdateErrors before raising the
                            // error, so the rows can still be displayed to the user.
                            oDsUpdateErrors = oDsExcelData.Copy();
                            throw (new Exception(oTools.GetMessage("Errors in validation, Please remove the errors by selecting the ‘Display in Wrench Screen’ option and try again.",(int)WMsg.CCMESSAGES_NEW.XL_FIX_ERRORS,true)));
                        }
                    }
                    catch (Exception e2)
                    {
                        try
                        {
                            // Any failure in this cleanup is logged with the original key error
                            // e1; the message shown to the user is the one thrown above (no data,
                            // errors to fix, or the duplicate check's failure).
                            oTools.ErrorLog(e1.ToString(), e1.Message, "ValidateMapping", this.Name, " frmExportToWBS");
                        }
                        catch { }
                        // MS Project imports always get this fixed message. Other import types get
                        // the message from e2 run through GetMessage.
                        if (oImportFileType == ImportFileTypes.MsProject)
                            throw (new Exception("The selected project template contains invalid data. Please select a template with valid data."));
                        else
                            throw (new Exception(oTools.GetMessage(e2.Message, (int)WMsg.CCMESSAGES_NEW.XL_IMPORT, true)));
                    }
                }

                // Removing null-identifier rows can leave the table empty, and an empty table is
                // rejected here.
                if (oDsExcelData.Tables[0].Rows.Count < 1)
                    throw (new Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", (int)WMsg.CCMESSAGES_NEW.XL_IMPORT_INVALID_WORKSHEET, true)));

                if (oDsExcelData.Tables[0].Columns.Contains("WBS_ID"))
                {
                    try
                    {
                        // The first row's WBS_ID is the reference value, so an empty value there
                        // is rejected at once.
                        if (oDsExcelData.Tables[0].Rows[0]["WBS_ID"].ToString() == string.Empty || oDsExcelData.Tables[0].Rows[0]["WBS_ID"].ToString() == "")
                            throw new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", (int)WMsg.CCMESSAGES_NEW.XL_REC_INVALID_WBS, true));

                        if (oDsExcelData != null && oDsExcelData.Tables.Count > 0 && oDsExcelData.Tables[0].Rows.Count > 0 && oDsExcelData.Tables[0].Rows[0]["WBS_ID"].ToString() != string.Empty)
                        {
                            int.TryParse(oDsExcelData.Tables[0].Rows[0]["WBS_ID"].ToString(), out iWbsId);
                        }

                        // Counts the rows whose WBS_ID equals the reference value; any mismatch
                        // fails. For example, with 10 rows of which 9 have WBS_ID 5, the count is
                        // 9, not 10, so an error is raised.
                        _arws = oDsExcelData.Tables[0].Select("WBS_ID=" + iWbsId);
                        if (_arws.Length != oDsExcelData.Tables[0].Rows.Count)
                            throw new Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", (int)WMsg.CCMESSAGES_NEW.XL_REC_INVALID_WBS, true));
                        _arws = null;
                    }
                    catch (Exception e)
                    {
                        // Only the message is passed outward, and the outer catch places it in
                        // sErr.
                        throw new Exception(e.Message);
                    }
                }
                
                if (this.iBulkCopy == 1)
                {
                    pgrsBar1.Visible = true;
                    pgrsBar1.Minimum = 0;
                    pgrsBar1.Value = 0;
                    // The maximum is the row count plus 200. For example, 50 rows give a maximum
                    // of 250.
                    pgrsBar1.Maximum = oDsExcelData.Tables[0].Rows.Count + 200;
                }
                // sErr is cleared so that only text written by BulkUpdateTaskValidations is
                // reported as its failure.
                sErr = string.Empty;
                pgrsBar1.Value = pgrsBar1.Value + 1;
                // The form's WbsId and iOrderId are passed through, and any result other than 1 is
                // treated as a failure carrying sErr.
                r = BulkUpdateTaskValidations(ref oDsExcelData, oDsWrenchFields, ref sErr, this.WbsId, this.iOrderId);
                if (r != 1)
                    throw (new Exception(sErr));
                return 1;
            }
            catch (Exception e)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataFromExcel() --> Error \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // Every exception raised in the try block ends here, so the caller always gets -1
                // with the message and never an exception.
                sErr = e.Message;
                return -1;
            }
            finally
            {
                // The END marker is written on both paths. On failure it follows the Error marker,
                // so each run is bracketed in the log.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "ValidateDataFromExcel() --> END \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                oDsExcelTemp = null;
                _rw = null;
                _arws = null;
            }
        }
    }
}
