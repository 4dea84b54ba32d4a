/*
 * Prepares task rows for export in a partial class of the wizard form. It adds selected
 * custom-property columns to a task table and fills them from property rows, marks custom
 * properties as selected, drops and reorders export columns against the chosen column list,
 * advances the export progress bar, and checks copy permission on the tasks' genealogy keys. The
 * methods share form-level state: oDtExportData, the selected-column set oDsSelcolumnNames, the
 * custom-property sets oDsCustom and oDsCustomNew, oTools and the progress controls. The int
 * methods return 1 for success and -1 for failure or refusal, while the void methods show errors
 * in a message box and go on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Shared;
using Utilities;
using WSecurity;
using CustomProperties;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using WMsg;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {

        #region  CODE FOR MOVED FILES

        #region " Move To InitializeGeneologyData.cs - InitializeGeneologyData()"


        /// <summary>
        /// Adds one column to oDtSourceData for each selected custom property not yet listed in
        /// oArrCustom, then copies non-empty values from each row's task property row in table 1
        /// into those columns. The new column is DateTime when LOV_TYPE is "0" and DATA_TYPE is
        /// "3", and string otherwise. oArrCustom is both input and output: its
        /// "CHAR_NAME#FIELD_NAME" entries stop a later call from adding the same column again.
        /// Returns 1 on success and when the guard finds nothing to do; on any exception it returns
        /// -1 and puts the message in sErr.
        /// </summary>
        public int AddingCustomPropertyToTask(ref System.Data.DataTable oDtSourceData, System.Data.DataSet oDsCustomProperties, ref ArrayList oArrCustom, ref string sErr)
        {
            string sClass = string.Empty;
            string sFieldName = string.Empty;
            string sDataType = string.Empty;
            int iCharClass;
            int iZero = 1;
            int iOne = 1;
            int iTwo = 2;
            int iColCount = 0;
            int I;
            bool IsDate = false;
            bool bIsExistGenoKey = false;

            System.Data.DataRow[] oRowsTask = null;
            System.Data.DataRow[] oRowsSRelationship = null;
            System.Data.DataRow[] oRowsPropVSLov = null;
            System.Data.DataRow oRow = null;
            System.Data.DataRow oRowClone = null;
            System.Data.DataRow oRowPropVSLov = null;
            try
            {
                // Only table 0's row count and table 1's column count are checked. Tables 1 and 2
                // are indexed directly after this, so the set must hold at least three tables or
                // the outer catch returns -1.
                if (oDsCustomProperties != null && oDsCustomProperties.Tables.Count > 0 && oDsCustomProperties.Tables[0].Rows.Count > 0 && oDsCustomProperties.Tables[1].Columns.Count > 1)
                {
                    iColCount = oDtSourceData.Columns.Count;
                    try
                    {
                        for (int J = 0; J < oDsCustomProperties.Tables[2].Rows.Count; J++)
                        {
                            oRowClone = oDsCustomProperties.Tables[2].Rows[J];
                            // Entries are keyed as character name and field name joined by '#'.
                            // For example, CHAR_NAME "A" and FIELD_NAME "F1" give "A#F1", and that
                            // pair is skipped once it is listed.
                            if (!oArrCustom.Contains(oRowClone["CHAR_NAME"].ToString() + "#" + oRowClone["FIELD_NAME"].ToString()))
                            {
                                // IS_SELECTED is parsed with ToInt32, so an empty or non-numeric
                                // value throws and ends the whole method with -1.
                                if (System.Convert.ToInt32(oRowClone["IS_SELECTED"].ToString()) == 1)//Check checkbox
                                {
                                    sDataType = oRowClone["DATA_TYPE"].ToString().Trim();
                                    // Only plain (LOV_TYPE "0") properties of data type "3" get a
                                    // DateTime column, so the task values copied into them later
                                    // must convert to DateTime.
                                    IsDate = (oRowClone["LOV_TYPE"].ToString().Trim().Equals("0") && sDataType != string.Empty && sDataType.Equals("3")) ? IsDate = true : IsDate = false;
                                    oArrCustom.Capacity = oArrCustom.Capacity + 1;
                                    oArrCustom.Add(oRowClone["CHAR_NAME"].ToString() + "#" + oRowClone["FIELD_NAME"].ToString());
                                    // Columns.Add throws DuplicateNameException if the table
                                    // already has a column with this field name but oArrCustom did
                                    // not list it.
                                    if (IsDate) oDtSourceData.Columns.Add(oRowClone["FIELD_NAME"].ToString(), typeof(System.DateTime));
                                    else
                                        oDtSourceData.Columns.Add(oRowClone["FIELD_NAME"].ToString(), typeof(string));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the message is kept; the outer catch turns it into sErr and a -1
                        // result.
                        throw new Exception(ex.Message);
                    }

                    //To set values in Task tables for template added properties.

                    if (oArrCustom.Capacity > 0)
                    {
                        // With GENO_KEY present, each row gets only the selected properties tied
                        // to its own genealogy key. Without it, every field listed in oArrCustom
                        // is copied.
                        if (oDtSourceData.Columns.Contains("GENO_KEY")) bIsExistGenoKey = true;
                        for (int ii = 0; ii < oDtSourceData.Rows.Count; ii++)
                        {
                            oRowClone = oDtSourceData.Rows[ii];
                            try
                            {
                                // Finds the task's property row (OBJECT_TYPE 1) by TASK_ID and
                                // TASK_REVNO, both placed in the filter unquoted, so they must be
                                // numeric. Only the first match is used.
                                oRowsTask = oDsCustomProperties.Tables[1].Select("OBJECT_ID=" + oRowClone["TASK_ID"] + "AND OBJECT_TYPE = 1 and OBJECT_REV_NO=" + oRowClone["TASK_REVNO"]);
                                if (oRowsTask.Length > 0)
                                {
                                    if (bIsExistGenoKey) //update properties to all childs
                                    {
                                        // Picks from table 2 the selected properties whose
                                        // OBJ_TYPE_ID equals this row's GENO_KEY, inserted
                                        // unquoted into the filter.
                                        oRowsPropVSLov = oDsCustomProperties.Tables[2].Select("OBJ_TYPE_ID=" + oRowClone["GENO_KEY"].ToString() + " AND IS_SELECTED=1");
                                        if (oRowsPropVSLov != null && oRowsPropVSLov.Length > 0)
                                        {
                                            oRowPropVSLov = null;
                                            for (int J = 0; J < oRowsPropVSLov.Length; J++)
                                            {
                                                oRowPropVSLov = oRowsPropVSLov[J];
                                                sFieldName = oRowPropVSLov["FIELD_NAME"].ToString().Trim();
                                                // DBNull and empty task values are skipped, so the
                                                // row keeps its current value. A FIELD_NAME that is
                                                // not a column of table 1 makes the indexer throw
                                                // ArgumentException, which ends the method with -1.
                                                if (oRowsTask[0][sFieldName] != System.DBNull.Value && !oRowsTask[0][sFieldName].ToString().Equals(string.Empty))
                                                {
                                                    // sClass is read from the same FIELD_NAME as
                                                    // sFieldName, so the value goes into the source
                                                    // column of the same name, and that column must
                                                    // exist in oDtSourceData.
                                                    sClass = oRowPropVSLov["FIELD_NAME"].ToString().Trim();
                                                    oRowClone[sClass] = oRowsTask[0][sFieldName];
                                                }
                                            }
                                        }
                                    }
                                    else //update properties to only tasklevel
                                    {
                                        foreach (string sCol in oArrCustom)
                                        {
                                            // Splits at the first '#'; for "A#F1", iCharClass is 1
                                            // and sFieldName becomes "F1".
                                            iCharClass = sCol.IndexOf("#");
                                            sFieldName = sCol.Substring(iCharClass + 1, sCol.Length - iCharClass - 1);
                                            if (oRowsTask[0][sFieldName] != System.DBNull.Value && !oRowsTask[0][sFieldName].ToString().Equals(string.Empty))
                                            {
                                                // oArrCustom can hold entries from earlier calls as
                                                // well, and each of their fields must be a column of
                                                // both tables or the assignment throws.
                                                oRowClone[sFieldName] = oRowsTask[0][sFieldName];
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(ex.Message);
                            }
                        }
                    }

                }
                // Also reached when the guard above fails, so an empty custom-property set counts
                // as success.
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                oRowsTask = null;
                oRowsSRelationship = null;
                oRowsPropVSLov = null;
                oRow = null;
                oRowClone = null;
                oRowPropVSLov = null;
            }
        }


        #endregion

        #region " Generic Functions"

        /// <summary>
        /// Moves the columns of oDtExportData into the order of the selected-column list sorted by
        /// LINK: the column named by sorted row II gets ordinal II. For example, sorted names "B"
        /// then "A" put B at 0 and A at 1. Positions at or beyond the table's column count are
        /// skipped, and names the table lacks are ignored. Those positions keep whatever column
        /// SetOrdinal shifts into them. A table with no rows is left as it is.
        /// </summary>
        private void positionColumns(ref System.Data.DataTable oDtExportData)
        {
            System.Data.DataTable oDtSortedColumns;
            try
            {
                if (oDtExportData == null || oDtExportData.Rows.Count == 0) return;
                if (oDsSelcolumnNames == null || oDsSelcolumnNames.Tables.Count == 0 || oDsSelcolumnNames.Tables[0].Rows.Count == 0) return;
                // Setting Sort changes the shared table's DefaultView, and ToTable returns a copy
                // in that order.
                oDsSelcolumnNames.Tables[0].DefaultView.Sort = "LINK";
                oDtSortedColumns = oDsSelcolumnNames.Tables[0].DefaultView.ToTable();
                if (oDtSortedColumns == null) return;
                for (int II = 0; II < oDtSortedColumns.Rows.Count; II++)
                {
                    if (II < oDtExportData.Columns.Count)
                    {
                        if (oDtExportData.Columns.Contains(oDtSortedColumns.Rows[II]["COL_NAME"].ToString()))
                            oDtExportData.Columns[oDtSortedColumns.Rows[II]["COL_NAME"].ToString()].SetOrdinal(II);
                    }
                }
                oDtExportData.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Errors are shown as a message and not rethrown, so the caller goes on with the
                // columns only partly reordered.
                MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                oDtSortedColumns = null;
            }
        }
        /// <summary>
        /// Each call moves the bar one step and shows the percentage with two decimals. For
        /// example, Value 3 of Maximum 8 shows "37.50 %". Once Value reaches Maximum, calls do
        /// nothing, and a Maximum of 0 fails the guard before any division. All errors are
        /// swallowed, so a progress update never stops the caller.
        /// </summary>
        private void UpdateExportProgress()
        {
            try
            {
                if (pgbrExport.Value < pgbrExport.Maximum)
                {
                    pgbrExport.Value = pgbrExport.Value + 1;
                    lblPercnt10.Text = string.Empty;
                    // Value is converted to double before dividing; integer division would show 0
                    // until the bar is full.
                    lblPercnt10.Text = (System.Convert.ToDouble(pgbrExport.Value) / pgbrExport.Maximum * 100).ToString("N2") + " %";
                    // Refresh repaints the label and bar at once instead of waiting for the
                    // message loop.
                    lblPercnt10.Refresh();
                    pgbrExport.Refresh();
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks copy permission for the distinct genealogy keys in oDtExportData. It returns 1
        /// when SM_CheckGenealogySecurity returns true, or when no key comes back with
        /// OBJECT_PERMISSION 0. When keys are denied and the call returns false, it returns -1
        /// whatever the user answers; Yes only adds a grid that lists the denied tasks. Exceptions
        /// show a message and return -1.
        /// </summary>
        private int CheckTaskSecurity()
        {
            bool bIsProject = false;
            string sErrorMsg = string.Empty;
            DataSet oDsInput = new DataSet();
            DataSet oDsGeneSelect = new DataSet();
            string sGenoKey = string.Empty;
            DataTable dtChecksum = new DataTable();
            WSecurity.CSecurity oSecurity;
            System.Data.DataRow[] dr = null;
            try
            {
                // ToTable(true, ...) keeps one row per distinct GENO_KEY; keys 5, 5, 7 give two
                // rows. A missing GENO_KEY column throws and gives -1.
                dtChecksum = new DataView(oDtExportData).ToTable(true, new string[] { "GENO_KEY" });
                oDsInput.Tables.Add(dtChecksum);
                oSecurity = new WSecurity.CSecurity(ref oTools);
                // oDsInput is passed by ref, and its first table is read for OBJECT_PERMISSION
                // right after this call.
                bIsProject = oSecurity.SM_CheckGenealogySecurity(Shared.NucleusEnumerators.Nucleus_Objects.TASK, ref oDsInput, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.copy);
                if (oDsInput != null && oDsInput.Tables.Count > 0 && oDsInput.Tables[0].Rows.Count > 0)
                {
                    dr = oDsInput.Tables[0].Select("OBJECT_PERMISSION=0");

                }
                if (dr != null && dr.Length > 0)
                {
                    oDsGeneSelect = new DataSet();
                    foreach (System.Data.DataRow d in dr)
                    {
                        if (sGenoKey.Length > 0)
                            sGenoKey += ",";
                        // Builds a comma list such as "5,7" that is later used unquoted inside an
                        // IN filter, so the keys must be numeric.
                        sGenoKey += d["GENO_KEY"].ToString();
                    }
                }

                // Works on a copy, so the RowFilter below leaves oDtExportData's own DefaultView
                // alone.
                oDsInput = new DataSet();
                oDsInput.Tables.Add(oDtExportData.Copy());
                if (!bIsProject)
                {
                    if (sGenoKey != string.Empty)
                    {
                        // No is the default button. Both answers lead to -1.
                        DialogResult oRes = MessageBox.Show(WMsg.MsgManager.GetMessage("M_4679"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (oRes == DialogResult.Yes)
                        {
                            oDsInput.Tables[0].DefaultView.RowFilter = "GENO_KEY in(" + sGenoKey + ")";
                            oDsGeneSelect = new DataSet();
                            oDsGeneSelect.Tables.Add(oDsInput.Tables[0].DefaultView.ToTable());
                            if (oDsGeneSelect != null && oDsGeneSelect.Tables.Count > 0)
                            {
                                // Strips every column of the grid table except TASK_ID, TASK_NAME
                                // and GENEALOGY_STRING. The loop walks oDsInput's columns while
                                // removing from a different table, so the enumeration is not
                                // disturbed.
                                foreach (DataColumn c in oDsInput.Tables[0].Columns)
                                {
                                    if (c.ColumnName == "TASK_ID" || c.ColumnName == "TASK_NAME" || c.ColumnName == "GENEALOGY_STRING")
                                    {
                                        continue;
                                    }
                                    else if (oDsGeneSelect.Tables[0].Columns.Contains(c.ToString()))
                                        oDsGeneSelect.Tables[0].Columns.Remove(c.ToString());
                                }
                                foreach (DataColumn dc in oDsGeneSelect.Tables[0].Columns)
                                {
                                    if (dc.ColumnName == "TASK_NAME") dc.Caption = "Task Name";
                                    else if (dc.ColumnName == "GENEALOGY_STRING") dc.Caption = "Task Genealogy";
                                    else if (dc.ColumnName == "SEC_MESSAGE") dc.Caption = "Error Description";
                                }
                                string sMessage;
                                frmHelpGrid objfrmGrid;
                                sMessage = "You do not have Copy security permission in these task(s) genealogy.";
                                objfrmGrid = new Utilities.frmHelpGrid(sMessage, oDsGeneSelect, "TASK_ID");
                                // The grid is shown modally and disposed once it closes, before
                                // the method returns -1.
                                objfrmGrid.ShowDialog(this);
                                objfrmGrid.Dispose();
                            }
                            return -1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }

                // Reached when the security call returned true or no key was denied.
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
            }
            finally
            {
                sErrorMsg = string.Empty;
                oDsInput = null;
                oDsGeneSelect = null;
                sGenoKey = string.Empty;
                dtChecksum = null;
                oSecurity = null;
                dr = null;
            }
        }

        #endregion
        #endregion


        #region " DeselUnWantCustColoumns()"

        /// <summary>
        /// Copies the form's oDsCustom into oDsCustomNew and sets IS_SELECTED to 1 on each row of
        /// the copy's table 2 whose FIELD_NAME matches a selected column flagged IS_CUSTOM=1. The
        /// parameter shadows the form field of the same name inside this method. Flags are only set
        /// here, never cleared, and oDsCustom itself is not changed.
        /// </summary>
        private void DeselUnWantCustColoumns(ref DataSet oDsSelcolumnNames)
        {
            DataRow[] oDrOne = null;
            DataRow[] oDrTwo = null;

            try
            {
                oDsCustomNew = new DataSet();
                // Copy duplicates both schema and data, so the flag changes below stay out of
                // oDsCustom.
                oDsCustomNew = oDsCustom.Copy();
                if (oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count > 0 && oDsSelcolumnNames.Tables[0].Rows.Count > 0)
                {
                    oDrOne = oDsSelcolumnNames.Tables[0].Select("IS_CUSTOM=1");
                    if (oDrOne.Length > 0)
                    {
                        oDrTwo = null;
                        for (int ii = 0; ii < oDrOne.Length; ii++)
                        {
                            oDrTwo = oDsCustomNew.Tables[2].Select("FIELD_NAME='" + oDrOne[ii]["COL_NAME"].ToString() + "'");
                            for (int jj = 0; jj < oDrTwo.Length; jj++)
                            {
                                oDrTwo[jj]["IS_SELECTED"] = 1;
                            }

                        }
                        // AcceptChanges makes the new flags the rows' original values, so the rows
                        // no longer show as Modified.
                        oDsCustomNew.Tables[2].AcceptChanges();
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                oDrOne = null;
                oDrTwo = null;
            }
        }
        #endregion

        /// <summary>
        /// Removes from oDtExportData every column that is not named as a COL_NAME in the form's
        /// selected-column table. It then drops CANT_VIEW_ALL_CHILD and WF_TEAM_ID, and also
        /// PART_GENEALOGY_STRING when IntegratePart is 0. Errors outside the per-column step are
        /// shown as a message and the method returns normally.
        /// </summary>
        private void RemoveUnWantedColoumns(ref string sSelColumns, ref string sSelCustomColumns)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // The loop runs over a copy because removing columns from the collection being
                // enumerated would throw InvalidOperationException.
                dtTemp = oDtExportData.Copy();
                foreach (DataColumn c in dtTemp.Columns)
                {
                    // Each column has its own try, so a failed lookup or removal leaves that
                    // column in place and the loop goes on to the next one.
                    try
                    {
                        // The column name is passed through oTools.CompileSQL before it is quoted
                        // into the Select filter.
                        if (oDsSelcolumnNames.Tables[0].Select("COL_NAME='" + oTools.CompileSQL(c.ColumnName.ToString()) + "'").Length > 0)
                        {
                            continue;
                        }
                        if (oDtExportData.Columns.Contains(c.ColumnName.ToString()))
                            oDtExportData.Columns.Remove(c.ColumnName.ToString());
                    }
                    catch
                    { }
                }
                //Finally remove child related filed caption and part
                if (oDtExportData.Columns.Contains("CANT_VIEW_ALL_CHILD")) oDtExportData.Columns.Remove("CANT_VIEW_ALL_CHILD");
                // The part genealogy column is kept only when IntegratePart is non-zero.
                if (oTools.IntegratePart == 0)
                {
                    if (oDtExportData.Columns.Contains("PART_GENEALOGY_STRING"))
                    {
                        oDtExportData.Columns.Remove("PART_GENEALOGY_STRING");
                    }
                }
                if (oDtExportData.Columns.Contains("WF_TEAM_ID")) oDtExportData.Columns.Remove("WF_TEAM_ID");
                
                oDtExportData.AcceptChanges();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                dtTemp = null;
            }
        }
    }
}
