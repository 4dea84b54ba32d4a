/*
 * Lets the user manage the columns chosen for a spreadsheet import, report import progress, and
 * apply calendar times to dates. The available columns live in oDscolumnNames and the chosen ones
 * in oDsSelcolumnNames; the select, deselect and move handlers change these tables, and the LINK
 * value sets the order of the chosen columns. The radio handlers enable the template box only for
 * the template option. OpenFile_FolderOptions reads a user-level cached setting to decide what
 * happens after an export. The two date helpers replace a date with the start or end time from the
 * calendar for that day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;

using Shared;
using Search;
using LevelManager;
using WMsg;
using Workflow;
using WSecurity;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows a message and clears the box when it is checked while bTaskNameNotInExcel is set.
        /// Clearing it raises this event again, but the state is then Unchecked, so the handler
        /// does not loop. Any exception is ignored.
        /// </summary>
        void chkUpdTaskName4_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkUpdTaskName4.CheckState == CheckState.Checked && bTaskNameNotInExcel)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9507"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    chkUpdTaskName4.Checked = false;
                }
            }
            catch (Exception)
            { }
        }

        private void label15_Click(object sender, EventArgs e)
        {

        }

        #region cSelect and DeSelect Columns

        /// <summary>
        /// Copies every row of the available-columns table into the selected-columns table, with
        /// the same seven fields.
        /// </summary>
        private void btnSelectAll8_Click(object sender, EventArgs e)
        {
            DataRow[] drCurRows = null;

            try
            {
                if (oDscolumnNames != null && oDscolumnNames.Tables.Count > 0 && oDscolumnNames.Tables[0].Rows.Count > 0)
                {
                    drCurRows = oDscolumnNames.Tables[0].Select();

                    foreach (DataRow drCurRow in drCurRows)
                    {
                        // Skips a row when the selected table already has one with the same FIELD,
                        // LINK, COL_NAME and IS_CUSTOM, so clicking again adds no duplicates.
                        // FIELD and COL_NAME go through CompileSQL before they are put into the
                        // filter text.
                        if (oDsSelcolumnNames.Tables[0].Select("FIELD='" + oTools.CompileSQL(drCurRow["FIELD"].ToString()) + "' AND LINK='" + drCurRow["LINK"].ToString() + "' AND COL_NAME='" + oTools.CompileSQL(drCurRow["COL_NAME"].ToString()) + "' AND IS_CUSTOM=" + drCurRow["IS_CUSTOM"]).Length > 0)
                            continue;
                        else
                        {
                            DataRow drNewRow = null;
                            drNewRow = oDsSelcolumnNames.Tables[0].NewRow();
                            drNewRow["LINK"] = drCurRow["LINK"];
                            drNewRow["FIELD"] = drCurRow["FIELD"];
                            drNewRow["MANDATORY"] = drCurRow["MANDATORY"];
                            drNewRow["COL_NAME"] = drCurRow["COL_NAME"];
                            drNewRow["IS_CUSTOM"] = drCurRow["IS_CUSTOM"];
                            drNewRow["SHOW_COLUMN"] = drCurRow["SHOW_COLUMN"];
                            drNewRow["DEFAULT_COLUMN"] = drCurRow["DEFAULT_COLUMN"];
                            oDsSelcolumnNames.Tables[0].Rows.Add(drNewRow);
                        }
                    }
                    // Commits both tables so the added rows no longer count as pending changes.
                    oDsSelcolumnNames.Tables[0].AcceptChanges();
                    oDscolumnNames.Tables[0].AcceptChanges();
                }
            }
            catch (Exception oException)
            {
                // Errors are shown to the user and logged. A failure while logging is ignored so
                // that it cannot hide the first error.
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "ImportWizard"); }
                catch { };
            }
            finally
            { drCurRows = null; }
        }

        /// <summary>
        /// Removes every non-mandatory row from the selected-columns table.
        /// </summary>
        private void btnDeSelectAll8_Click(object sender, EventArgs e)
        {
            DataRow[] drCurRows = null;

            try
            {
                if (oDsSelcolumnNames != null && oDsSelcolumnNames.Tables.Count > 0 && oDsSelcolumnNames.Tables[0].Rows.Count > 0)
                {
                    // The filter keeps rows with MANDATORY = 1, so mandatory columns stay selected
                    // however often this is clicked.
                    drCurRows = oDsSelcolumnNames.Tables[0].Select("MANDATORY <> 1");
                    DataRow drNewRow = null;
                    // The loop runs over the array that Select returned and not over the Rows
                    // collection, so removing rows inside the loop does not break the enumeration.
                    foreach (DataRow drCurRow in drCurRows)
                    {
                        drNewRow = oDscolumnNames.Tables[0].NewRow();
                        drNewRow["LINK"] = drCurRow["LINK"];
                        drNewRow["FIELD"] = drCurRow["FIELD"];
                        drNewRow["MANDATORY"] = drCurRow["MANDATORY"];
                        drNewRow["COL_NAME"] = drCurRow["COL_NAME"];
                        drNewRow["IS_CUSTOM"] = drCurRow["IS_CUSTOM"];
                        drNewRow["SHOW_COLUMN"] = drCurRow["SHOW_COLUMN"];
                        drNewRow["DEFAULT_COLUMN"] = drCurRow["DEFAULT_COLUMN"];
                        oDsSelcolumnNames.Tables[0].Rows.Remove(drCurRow);
                    }
                    oDsSelcolumnNames.Tables[0].AcceptChanges();
                    oDscolumnNames.Tables[0].AcceptChanges();
                }
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "ImportWizard"); }
                catch { };
            }
            finally
            { drCurRows = null; }
        }

        #endregion

        #region MoveUpOrDown

        private void btnUp_Click(object sender, EventArgs e)
        {
            MoveUpOrDown("UP");
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveUpOrDown("DOWN");
        }

        /// <summary>
        /// Moves the single selected column one place by swapping its LINK value with the adjacent
        /// visible row's LINK value. The view is then sorted on LINK. Example: the selected row has
        /// LINK 3 and the next row has LINK 4. After DOWN the selected row has 4 and the other has
        /// 3, so the selected row now sorts after it.
        /// </summary>
        void MoveUpOrDown(string sOperation)
        {
            int iUpDownDataRow = -1;
            int iNextOrPreviousDataRow = -2;
            DataRow drNextDataRow = null;
            DataRow drPreviousDataRow = null;
            DataRow drSelectedRow = null;
            int iCurCol = -1;
            bool bMandatory = false;

            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView gv = this.gvSelCols;

                // Works only when exactly one row is selected; otherwise it does nothing.
                if (gv.SelectedRowsCount != 1) return;

                drSelectedRow = gv.GetDataRow(gv.GetSelectedRows()[0]);

                if (sOperation == "DOWN")
                {
                    iUpDownDataRow = gv.GetNextVisibleRow(gv.GetSelectedRows()[0]);
                    drNextDataRow = gv.GetDataRow(iUpDownDataRow);
                    // When no data row exists in that direction, such as past the end of the list,
                    // nothing is swapped.
                    if (drNextDataRow != null)
                    {
                        // If LINK does not parse, TryParse sets iCurCol to 0, and the neighbour
                        // then gets LINK 0.
                        Int32.TryParse(drSelectedRow["LINK"].ToString(), out iCurCol);
                        drSelectedRow["LINK"] = drNextDataRow["LINK"];
                        drNextDataRow["LINK"] = iCurCol;
                    }
                }
                else if (sOperation == "UP")
                {
                    iNextOrPreviousDataRow = gv.GetPrevVisibleRow(gv.GetSelectedRows()[0]);
                    drPreviousDataRow = gv.GetDataRow(iNextOrPreviousDataRow);
                    if (drPreviousDataRow != null)
                    {
                        Int32.TryParse(drSelectedRow["LINK"].ToString(), out iCurCol);
                        drSelectedRow["LINK"] = drPreviousDataRow["LINK"];
                        drPreviousDataRow["LINK"] = iCurCol;
                    }
                }
                oDsSelcolumnNames.Tables[0].AcceptChanges();
                gv.RefreshData();
                // Sorting the default view on LINK makes the grid show the columns in their new
                // order.
                oDsSelcolumnNames.Tables[0].DefaultView.Sort = "LINK";
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(oException.ToString(), oException.Message, "MoveUpOrDown", this.Name, "ImportWizard"); }
                catch { };
            }
        }
        #endregion

        #region rb_CheckedChanged

        /// <summary>
        /// The template box can be used only while the template option is chosen. Choosing either
        /// of the other two options disables it and clears its text.
        /// </summary>
        private void rbAll_CheckedChanged(object sender, EventArgs e)
        {
            cbTemplate.Enabled = false;
            cbTemplate.Text = null;
        }

        private void rbSelectedColumns_CheckedChanged(object sender, EventArgs e)
        {
            cbTemplate.Enabled = false;
            cbTemplate.Text = null;
        }

        private void rbTemplate_CheckedChanged(object sender, EventArgs e)
        {
            cbTemplate.Enabled = true;
        }
        #endregion


        #region IE-447 To handle Settings related to open folder or document after excel export
        /// <summary>
        /// Picks what happens after an export from the user-level cached setting. 0 shows the
        /// copy-complete dialog in its export-option mode, 1 opens the exported file, 2 opens its
        /// folder, 3 does nothing, and any other number shows the plain dialog.
        /// </summary>
        public void OpenFile_FolderOptions(string sTargetPath)
        {
            DataSet dsCacheDetails = new DataSet();
            int iExportCopyOpt = 0, iUserResponse = 0;
            int parseOutValue = -1;
            string sExportCopyOptValue = "";
            string[] sWTitle = new string[1];
            string[] sWMsg = new string[1];
            string sErrorString = string.Empty;
            string sCacheValue = string.Empty;
            Nucleus_GateWay.cUtilities ooUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iRetCode = NucleusEnumerators.ReturnCode_Nucleus.UNINTIALIZED;
            int levelid = -1;
            int sectionid = -1;
            string type = string.Empty;
            try
            {
                levelid = (int)NucleusEnumerators.ApplicationLevels.USER_LEVEL;
                sectionid = 0;

                // Level USER_LEVEL, section 0 and an empty type select the user's cached setting.
                // If the call fails or returns no row, option 0 is used.
                iRetCode = ooUtilities.GetCacheDetails(ref dsCacheDetails, levelid, sectionid, type, ref sErrorString);
                if (iRetCode == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    if (dsCacheDetails != null && dsCacheDetails.Tables.Count > 0 && dsCacheDetails.Tables[0].Rows.Count > 0)
                    {
                        sCacheValue = dsCacheDetails.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        // CACHE_VALUE must be a name or number that Enum.Parse accepts for
                        // WBS_ExportCopyOption. Other text throws, and the catch below shows the
                        // error, so no file, folder or dialog is opened.
                        iExportCopyOpt = (int)(NucleusEnumerators.Utilities.WBS_ExportCopyOption)Enum.Parse(typeof(NucleusEnumerators.Utilities.WBS_ExportCopyOption), sCacheValue);
                    }
                    else
                    {
                        iExportCopyOpt = 0;
                    }
                }
                else
                {
                    iExportCopyOpt = 0;
                }
                Utilities.DocumentTools oDocTool = new Utilities.DocumentTools(ref oTools);

                switch (iExportCopyOpt)
                {
                    // iUserResponse is always 0 here. Only this branch sets IsExportCopyOpt on the
                    // dialog.
                    case 0: Utilities.frmCopyComplete frmCopyComplete = new Utilities.frmCopyComplete(ref oTools, iUserResponse, sTargetPath); frmCopyComplete.IsExportCopyOpt = true; frmCopyComplete.ShowDialog(); frmCopyComplete.Dispose();
                        break;
                    case 1: oDocTool.OpenFile(sTargetPath, ref sErrorString);
                        break;
                    case 2: oDocTool.OpenFolder(sTargetPath);
                        break;
                    case 3: //Nothing to do in this case
                        break;
                    default: frmCopyComplete = new Utilities.frmCopyComplete(ref oTools, iUserResponse, sTargetPath); frmCopyComplete.ShowDialog(); frmCopyComplete.Dispose();
                        break;
                }
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(oException.ToString(), oException.Message, "OpenFile_FolderOptions", this.Name, "ImportWizard"); }
                catch { };
            }
        }
        #endregion

        #region SSV17028
        /// <summary>
        /// Keeps the progress bar in step with the percentage label. Example: "45.6 %" becomes
        /// 45.6, and Convert.ToInt32 gives 46. Values outside 0 to 100 leave the bar unchanged.
        /// Text that does not parse becomes 0 and resets the bar.
        /// </summary>
        private void lblPercnt10_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Int32 iValue = 0;
                string sValue = string.Empty;
                sValue = lblPercnt10.Text.Replace("%", "").Trim();
                double dValue = 0;
                double.TryParse(sValue, out dValue);
                iValue = System.Convert.ToInt32(dValue);
                dValue = Math.Round(dValue, 0);
                if (iValue >= 0 && iValue <= 100)
                {
                    pbrProgressBar.Value = iValue;
                }

            }
            catch { }
        }
        /// <summary>
        /// Replaces dtDate with START_TIME from the calendar details for that day and iOrderID, or
        /// with DAY_START_TIME when START_TIME is empty. The date stays as passed in when the
        /// lookup fails, returns no rows, or throws.
        /// </summary>
        private void ValidateDateWithProjectStartDate(ref DateTime dtDate, DateTime dtStarttDate, Int32 iOrderID)
        {
            Nucleus_GateWay.cUtilities ooUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iRetCode = NucleusEnumerators.ReturnCode_Nucleus.UNINTIALIZED;
            DataSet dsCalendarDetails = new DataSet();
            string sErrorString = string.Empty;
            try
            {
                iRetCode = ooUtilities.GetCalendarDetailsOfTheDay(dtDate, iOrderID, ref dsCalendarDetails, ref sErrorString);
                if (iRetCode == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    if (dsCalendarDetails != null && dsCalendarDetails.Tables.Count > 0 && dsCalendarDetails.Tables[0].Rows.Count > 0)
                    {
                        DateTime parseOutValue = DateTime.Now;
                        if (dsCalendarDetails.Tables[0].Rows[0]["START_TIME"].ToString().Length > 0)
                        {
                            // DateTime.TryParse always overwrites parseOutValue, so the
                            // DateTime.Now default is never used. Text that does not parse sets
                            // dtDate to DateTime.MinValue.
                            DateTime.TryParse(dsCalendarDetails.Tables[0].Rows[0]["START_TIME"].ToString(), out parseOutValue);
                            dtDate = parseOutValue;
                        }
                        else if (dsCalendarDetails.Tables[0].Rows[0]["DAY_START_TIME"].ToString().Length > 0)
                        {
                            DateTime.TryParse(dsCalendarDetails.Tables[0].Rows[0]["DAY_START_TIME"].ToString(), out parseOutValue);
                            dtDate = parseOutValue;
                        }
                    }
                }
            }
            catch (Exception)
            { }

        }
        /// <summary>
        /// Does the same as the start-date helper, but takes END_TIME, or DAY_END_TIME when
        /// END_TIME is empty. There is no row check here, so an empty result throws inside the try.
        /// The exception is swallowed and dtDate stays as passed in.
        /// </summary>
        private void ValidateDateWithProjectEndDate(ref DateTime dtDate, DateTime dtEndtDate, Int32 iOrderID)
        {
            Nucleus_GateWay.cUtilities ooUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iRetCode = NucleusEnumerators.ReturnCode_Nucleus.UNINTIALIZED;
            DataSet dsCalendarDetails = new DataSet();
            string sErrorString = string.Empty;
            try
            {
                iRetCode = ooUtilities.GetCalendarDetailsOfTheDay(dtDate, iOrderID, ref dsCalendarDetails, ref sErrorString);
                if (iRetCode == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    DateTime parseOutValue = DateTime.Now;
                    if (dsCalendarDetails.Tables[0].Rows[0]["END_TIME"].ToString().Length > 0)
                    {
                        DateTime.TryParse(dsCalendarDetails.Tables[0].Rows[0]["END_TIME"].ToString(), out parseOutValue);
                        dtDate = parseOutValue;
                    }
                    else if (dsCalendarDetails.Tables[0].Rows[0]["DAY_END_TIME"].ToString().Length > 0)
                    {
                        DateTime.TryParse(dsCalendarDetails.Tables[0].Rows[0]["DAY_END_TIME"].ToString(), out parseOutValue);
                        dtDate = parseOutValue;
                    }

                }
            }
            catch (Exception)
            { }
        }
        #endregion // SSV17028


        /// <summary>
        /// Only a call with disposing set to true frees the designer's component container. The
        /// base Form disposal always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
