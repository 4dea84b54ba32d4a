/*
 * Reads the first worksheet of an Excel file into a DataSet and maps its columns to a list of
 * fields. It reads through OLE DB (Jet first, then ACE if anything throws) or through
 * SpreadsheetGear. FetchFromExcel opens the connection, lists sheets with GetExcelSheetNames and
 * loads the first name with one of the GetExcelData overloads; failures come back as -1 with text
 * in the ref error string. FillExcelColumn turns the loaded columns into a FIELD/LINK/SSELECT
 * table, skipping and removing auto-named "F<n>" columns, and uses then resets the shared
 * iColDeleted offset. LinkExcelColumnsWithWrenchFields copies LINK numbers into the field list by
 * exact name and drops rows it marks -1.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using MsgMgr = WMsg.MsgManager;
using Shared;
using SpreadsheetGear;
using SpreadsheetGear.Data;

namespace ImportWizard
{
    public class WbsExport
    {
        /// <summary>
        /// Kept from the constructor and used for ErrorLog and for CompileSQL, which escapes values
        /// placed inside DataTable filter strings.
        /// </summary>
        private Tools oTools;
        public int iColDeleted = 0;

        public WbsExport(ref Tools voTools)
        {
            oTools = voTools;
        }

        /// <summary>
        /// Fills the excel data from the specified file name into a dataset
        /// </summary>
        /// <param name="FileName">File Name to be opened excel .</param>
        /// <param name="IMaxRowNumber"></param>
        /// <param name="oDsCommon">Filled excel data in dataset</param>
        /// <param name="srSheets">All sheet names from the excel file</param>
        /// <param name="sErr">Error Message pointer</param>
        /// <returns>Returns 1 if Succeeds.</returns>
        public int FetchFromExcel(string FileName, int IMaxRowNumber, ref DataSet oDsCommon, ref string[] srSheets, ref string sErr)
        {
            string sConn = string.Empty;
            string[] sSheetNames;
            int nRetValue = -1;
            try
            {
                // Jet reads .xls files; HDR=No treats row 1 as data, so columns are named F1, F2,
                // ..., and IMEX=1 reads mixed-type columns as text. Any exception in this block,
                // including Open failing on a file Jet cannot read, drops into the ACE retry
                // below.
                sConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileName + ";Extended Properties=\"Excel 8.0;HDR=No;IMEX=1;\"";
                using (OleDbConnection objConn1 = new OleDbConnection(sConn))
                {
                    objConn1.Open();
                    // GetExcelSheetNames writes sErr on failure, so a non-empty sErr here means
                    // failure; sErr is read with Length and is expected to be non-null on entry.
                    sSheetNames = GetExcelSheetNames(objConn1, FileName, ref sErr);
                    srSheets = sSheetNames;
                    if (sErr.Length > 0)
                    {
                        return -1;
                    }
                    if ((sSheetNames != null))
                    {
                        if (sSheetNames.Length > 0)
                        {
                            // A positive IMaxRowNumber selects the range-limited overload; zero or
                            // a negative value reads the whole sheet.
                            if (IMaxRowNumber > 0)
                            {
                                // Only the first name in the schema list is loaded.
                                nRetValue = GetExcelData(objConn1, ref oDsCommon, sSheetNames[0].ToString(), FileName, IMaxRowNumber, ref sErr);
                            }
                            else
                            {
                                nRetValue = GetExcelData(objConn1, ref oDsCommon, sSheetNames[0].ToString(), FileName, ref sErr);
                            }
                            if (nRetValue < 1) return -1;
                        }
                    }
                }
                // Also reached when no sheet names are found, in which case oDsCommon is left as
                // the caller passed it.
                return 1;
            }
            catch
            {
                try
                {
                    // The retry uses the ACE provider, which reads .xlsx. This string leaves HDR
                    // at the provider default, so column names can come from row 1 instead of F1,
                    // F2, ....
                    sConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + FileName + ";Extended Properties=Excel 12.0;";
                    using (OleDbConnection objConn1 = new OleDbConnection(sConn))
                    {
                        objConn1.Open();
                        sSheetNames = GetExcelSheetNames(objConn1, FileName, ref sErr);
                        srSheets = sSheetNames;
                        if (sErr.Length > 0)
                        {
                            return -1;
                        }
                        if ((sSheetNames != null))
                        {
                            if (sSheetNames.Length > 0)
                            {
                                if (IMaxRowNumber > 0)
                                {
                                    nRetValue = GetExcelData(objConn1, ref oDsCommon, sSheetNames[0].ToString(), FileName, IMaxRowNumber, ref sErr);
                                }
                                else
                                {
                                    nRetValue = GetExcelData(objConn1, ref oDsCommon, sSheetNames[0].ToString(), FileName, ref sErr);
                                }
                                if (nRetValue < 1) return -1;
                            }
                        }
                    }
                    return 1;
                }
                catch (Exception ex)
                {
                    // Only the retry's exception is reported; the exception from the Jet attempt
                    // is discarded.
                    sErr = ex.Message;
                    return -1;
                }
            }
        }

        /// <summary>
        /// Reads the used range of the first worksheet with SpreadsheetGear and appends the result
        /// to oDsCommon. It returns 1 when both required identifier columns are present, -1 when
        /// one is missing and 0 on an exception.
        /// </summary>
        public int FetchFromExcelUsingSpreadSheetGear(string FileName, int IMaxRowNumber, ref DataSet oDsCommon, ref string[] srSheets, ref string sErr)
        {
            DataTable dtTemp;
            // The workbook is opened outside the try block, so a file that cannot be opened throws
            // to the caller instead of returning 0.
            IWorkbook workbook = SpreadsheetGear.Factory.GetWorkbook(FileName);
            IRange range = workbook.Worksheets[0].UsedRange;
            DataSet ds = new DataSet();
            try
            {
                // FormattedText returns cell values as displayed text; column names come from the
                // header row, which the "Task Identifier" filter below relies on.
                ds = workbook.GetDataSet(range.ToString(), GetDataFlags.FormattedText);
                // Rows whose Task Identifier is an empty string are filtered out, and ToTable
                // copies only the visible rows into a new table.
                if (ds.Tables[0].Columns.Contains("Task Identifier")) ds.Tables[0].DefaultView.RowFilter = "[Task Identifier]<>''";

                dtTemp = ds.Tables[0].DefaultView.ToTable();
                // Cells that are empty or whitespace only become DBNull, so "  " and "" both end
                // up as null.
                foreach (DataRow drTemp in dtTemp.Rows)
                {
                    foreach (DataColumn dcTemp in dtTemp.Columns)
                        if (drTemp[dcTemp.ColumnName].ToString().Trim().Length == 0) drTemp[dcTemp.ColumnName] = DBNull.Value;
                }
                // Commits the DBNull edits so the rows carry no pending modifications.
                dtTemp.AcceptChanges();
                // Appended rather than replacing; the check below reads Tables[0], so it tests
                // dtTemp only when oDsCommon arrives empty.
                oDsCommon.Tables.Add(dtTemp);
                // Both "Task Identifier" and "Genealogy Identifier" are required; when either is
                // missing the table stays in oDsCommon but the call returns -1 with message
                // M_6689.
                if (!(oDsCommon.Tables[0].Columns.Contains("Task Identifier") && oDsCommon.Tables[0].Columns.Contains("Genealogy Identifier")))
                {
                    sErr = MsgMgr.GetMessage("M_6689");
                    return -1;
                }
                return 1;
            }
            catch (Exception)
            {
                // Returning 0 here separates an exception from the -1 of a failed column check.
                sErr = "Failed to retrieve data from Excel.";
                return 0;
            }
            finally
            {
                dtTemp = null;
                workbook = null;
                range = null;
                ds = null;
            }
        }

        /// <summary>
        /// Function returns the excel sheet names
        /// </summary>
        /// <param name="objConn1">external data connection object</param>
        /// <param name="excelFile">excel file name</param>
        /// <param name="sErr">Error Message pointer</param>
        /// <returns>Excel sheet names</returns>
        public string[] GetExcelSheetNames(OleDbConnection objConn1, string excelFile, ref string sErr)
        {
            // The connection must already be open; it is neither opened nor closed here.
            OleDbConnection objConn = objConn1;
            DataTable dt = null;
            try
            {
                // Get the data table containing the schema 
                dt = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt == null)
                {
                    return null;
                }

                int i = 0;
                // Entries starting with "WrenchLov" are dropped, and the array is sized from the
                // filtered view count, so it holds only the remaining names.
                dt.DefaultView.RowFilter = "TABLE_NAME NOT LIKE 'WrenchLov%'";
                DataView dvTemp = dt.DefaultView;
                string[] sSheetNames = new string[dvTemp.Count];
                for (int ict = 0; ict < dvTemp.Count; ict++)
                {
                    sSheetNames[i] = dvTemp[ict]["TABLE_NAME"].ToString();
                    i++;
                }

                return sSheetNames;
            }
            catch (Exception)
            {
                // Any exception gives null plus message M_5806, which FetchFromExcel treats as
                // failure because sErr is non-empty.
                sErr = MsgMgr.GetMessage("M_5806");
                return null;
            }
            finally
            {
                // Disposed on every path; the names have already been copied into the returned
                // array.
                if ((dt != null))
                {
                    dt.Dispose();
                }
            }
        }

        /// <summary>
        /// Function returns excel data from the specified Sheet
        /// </summary>
        /// <param name="objConn">external data connection object</param>
        /// <param name="oDsCommon">Excel data in dataset</param>
        /// <param name="sSheet">Sheet name from which excel data needs to be fetched</param>
        /// <param name="sExcelFile">Excel file name</param>
        /// <param name="sErr">Error Message pointer</param>
        /// <returns>Excel sheet data in dataset</returns>
        public int GetExcelData(OleDbConnection objConn, ref DataSet oDsCommon, string sSheet, string sExcelFile, ref string sErr)
        {
            // The caller's DataSet is replaced, so anything it held before is lost even if the
            // fill fails.
            oDsCommon = new DataSet();
            OleDbConnection objConn1 = objConn;
            sErr = string.Empty;
            try
            {
                // The sheet name comes from the schema, e.g. "Sheet1$", and is bracketed so names
                // with spaces still parse.
                OleDbDataAdapter oda = new OleDbDataAdapter("Select * from [" + sSheet + "]", objConn1);
                oda.Fill(oDsCommon);
                if (oDsCommon.Tables.Count == 0)
                    throw new Exception("There is no data in the selected sheet. Please select a different sheet");
                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    // A failure while logging is swallowed so the original message and -1 still
                    // reach the caller.
                    oTools.ErrorLog(e.ToString(), e.Message, "", "WbsExport", "Task Linking and Sequencing");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Function returns excel data from the specified Sheet
        /// </summary>
        /// <param name="objConn">external data connection object</param>
        /// <param name="oDsCommon">Excel data in dataset</param>
        /// <param name="sSheet">Sheet name from which excel data needs to be fetched</param>
        /// <param name="sExcelFile">Excel file name</param>
        /// <param name="iRowCount">Number of rows to be opened during import</param>
        /// <param name="sErr">Error Message pointer</param>
        /// <returns>Excel sheet data in dataset</returns>
        public int GetExcelData(OleDbConnection objConn, ref DataSet oDsCommon, string sSheet, string sExcelFile, int iRowCount, ref string sErr)
        {
            oDsCommon = new DataSet();
            OleDbConnection objConn1 = objConn;
            sErr = string.Empty;
            try
            {
                // One extra row covers the header line. For example, 100 becomes 101, giving the
                // range A1:IP101.
                iRowCount++; //As a row will be considered as header itself
                //Rows not able to add beyond 65536
                iRowCount = iRowCount > 65536 ? 65536 : iRowCount;
                OleDbDataAdapter oda;
                // Column 250 converts to "IP", which bounds the query width.
                string sColumn = ConvertColumnNumToLetter(250);
                // The range is appended directly to the sheet name, e.g. "Sheet1$A1:IP101".
                string sQuery = "Select * from [" + sSheet + "A1:" + sColumn + iRowCount + "]";
                oda = new OleDbDataAdapter(sQuery, objConn1);
                oda.Fill(oDsCommon);
                if (oDsCommon.Tables.Count == 0)
                    throw new Exception("There is no data in the selected sheet. Please select a different sheet");
                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "WbsExport", "Task Linking and Sequencing");
                }
                catch
                {
                }
                return -1;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Converts a 1-based column number to Excel letters in bijective base 26 (26 letters,
        /// starting at 'A'). For 27, p becomes 26, giving 'A' with p=1; then p becomes 0, giving
        /// 'A'; the result is "AA". For 250 the result is "IP", and zero or negative input gives
        /// "".
        /// </summary>
        private static string ConvertColumnNumToLetter(int p)
        {
            StringBuilder builder = new StringBuilder();
            while (p > 0)
            {
                // p is decremented before the modulo so 26 maps to 'Z' rather than to a carry.
                int num = ((p = p - 1) % 0x1a) + 0x41;
                p /= 0x1a;
                builder.Insert(0, (char)num);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Function to fill the two column dataset( F - and FIELD ) from the excel data
        /// </summary>
        /// <param name="oDsExelClone">Dataset column with MSProjExcel,Field and Link columns</param>
        /// <param name="oDsTemp">Context of Dataset</param>
        public void FillExcelColumn(ref DataSet oDsExelClone, DataSet oDsTemp)
        {
            DataTable dt = new DataTable();
            DataColumn colWbsExcelkeyName = new DataColumn("FIELD", typeof(string));
            DataColumn colLink = new DataColumn("LINK", typeof(int));
            DataColumn ssel = new DataColumn("SSELECT", typeof(int));

            DataRow r;

            // Starting at iColDeleted keeps position numbers aligned with the sheet when earlier
            // columns were already removed.
            int i = iColDeleted;
            try
            {
                dt.Columns.Add(colWbsExcelkeyName);
                dt.Columns.Add(colLink);
                dt.Columns.Add(ssel);
                foreach (DataColumn thisCol in oDsTemp.Tables[0].Columns)
                {
                    if (thisCol == null) continue;
                    // A column whose name differs from "F<position>" is taken as a real header and
                    // listed with its 1-based position as LINK. For example, with columns Task,
                    // F2, Cost and iColDeleted 0, the rows are Task/1 and Cost/3.
                    if (thisCol.ColumnName != "F" + Convert.ToString(i + 1))
                    {
                        r = dt.NewRow();
                        r["FIELD"] = thisCol.ColumnName;
                        r["LINK"] = (i + 1);
                        r["SSELECT"] = 1;
                        dt.Rows.Add(r);
                    }
                    i++;
                }
                // Walking backwards keeps the indexes of columns not yet checked from shifting on
                // removal. In the example above F2 is removed, leaving Task and Cost.
                for (int j = oDsTemp.Tables[0].Columns.Count - 1; j >= 0; j--)
                {
                    //THis is to remove the F missed columns                                       
                    if (oDsTemp.Tables[0].Columns[j].ColumnName == "F" + Convert.ToString(j + 1 + iColDeleted))
                        oDsTemp.Tables[0].Columns.Remove(oDsTemp.Tables[0].Columns[j].ColumnName);
                }
                oDsTemp.AcceptChanges();
                // The caller's clone is replaced only after the table is built; if an exception
                // comes first, the error is logged and the clone is left as passed.
                oDsExelClone = new DataSet();
                oDsExelClone.Tables.Add(dt);
                oDsExelClone.AcceptChanges();
            }
            catch (Exception e)
            {
                try
                {
                    this.oTools.ErrorLog(e.ToString(), e.Message, "", "WbsExport", "Task Linking and Sequencing");
                }
                catch { }
            }
            finally { iColDeleted = 0; }
        }// end of FillExcelColumn

        /// <summary>
        /// Function to fill the link column of WbsKeyListDataSet from the excelclone by matching the values with WbsKeyListDataSet.
        /// </summary>
        /// <param name="oDsWrenchFields">WRENCH project fields</param>
        /// <param name="oDSExelClone">Excel column collection</param>
        /// <param name="sErr">Errro message pointer</param>
        /// <returns>Intger value with 1, means fill operation success, otherwise -1</returns>
        public int LinkExcelColumnsWithWrenchFields(ref DataSet oDsWrenchFields, DataSet oDSExelClone, ref string sErr)
        {
            try
            {
                // Both the field list and the Excel column table must contain rows; otherwise the
                // matching exception text is returned in sErr with -1.
                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                    if (oDSExelClone != null && oDSExelClone.Tables.Count > 0 && oDSExelClone.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow r in oDsWrenchFields.Tables[0].Rows)
                        {
                            // The field name is escaped with CompileSQL before it goes into the
                            // Select filter.
                            foreach (DataRow rTemp in oDSExelClone.Tables[0].Select("FIELD='" + oTools.CompileSQL(r["FIELD"].ToString()) + "'"))
                            {
                                // An exact string comparison guards the match, since
                                // DataTable.Select compares without regard to case by default.
                                if (r["FIELD"].ToString().Equals(rTemp["FIELD"].ToString()))
                                {
                                    // If any field row already holds this LINK with the same name,
                                    // including r from an earlier assignment, r is marked -1 as a
                                    // duplicate; otherwise it takes the column's LINK.
                                    if (oDsWrenchFields.Tables[0].Select("LINK = '" + rTemp["LINK"].ToString() + "' AND FIELD = '" + oTools.CompileSQL(rTemp["FIELD"].ToString()) + "'").Length == 0)
                                    {
                                        r["LINK"] = rTemp["LINK"];
                                    }
                                    else
                                    {
                                        r["LINK"] = -1;
                                    }
                                    break;
                                }
                                // Reached only when a Select hit differs from the field name in
                                // case, which clears LINK; fields with no hit at all keep their
                                // existing LINK.
                                r["LINK"] = DBNull.Value;
                            }
                        }
                        oDsWrenchFields.AcceptChanges();
                        DataRow[] drLinkRows = null;
                        // The Select result is a separate array, so rows can be removed from the
                        // table while iterating over it.
                        drLinkRows = oDsWrenchFields.Tables[0].Select("LINK = -1");
                        if (drLinkRows.Length > 0)
                        {
                            for (int iIdx = 0; iIdx < drLinkRows.Length; iIdx++)
                            {
                                oDsWrenchFields.Tables[0].Rows.Remove(drLinkRows[iIdx]);
                            }
                        }
                        drLinkRows = null;
                        oDsWrenchFields.AcceptChanges();
                    }
                    else
                        throw new Exception("There is no data in the selected excel sheet ");
                else
                    throw new Exception("Failed to collect Wrench fields");
                return 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "WbsExport", "Task Linking and Sequencing");
                }
                catch
                {
                }
                return -1;
            }
        }// end of LinkExcelColumnsWithWrenchFields
    }
}
