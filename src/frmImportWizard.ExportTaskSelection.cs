/*
 * Runs the project, column and task selection pages of the export wizard. Picking a project
 * resolves its WBS, and that WBS fills two things: the lists of available and selected export
 * columns, and the trees of available and selected tasks. GetSelectedTaskDetails later reads the
 * chosen tasks into oDtExportData. It relies on FillColumns having already built that table's
 * columns, so FillColumns must run first. The methods share form fields such as iOrderId, WbsId,
 * oDtExportData, oDscolumnNames, oDsSelcolumnNames and oDsSelTasks. Most failures are written
 * through oTools.ErrorLog, and a failure of the logging itself is swallowed; a data call returning
 * 2, or an expired session, closes the form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Nucleus_GateWay;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Handles the project picker button. It records the chosen order on the text box and then
        /// loads that order's WBS, column lists and task tree through IsProjectValid.
        /// </summary>
        private void btnProjectID7_Click(object sender, EventArgs e)
        {
            try
            {
                // iOrderId and sOrderNo are passed by ref, so whatever SelectProject leaves in
                // them is what the Tag, the text box and IsProjectValid see next.
                SelectProject(ref iOrderId, ref sOrderNo);
                this.txtProjectID7.Tag = iOrderId;
                this.txtProjectID7.Text = sOrderNo.ToString();
                // The returned code is not used here; an order id of 0 simply means nothing is
                // loaded.
                IsProjectValid();
            }
            catch (Exception oException)
            {
                // A failure while logging is swallowed so that the click handler never lets an
                // exception escape to the message loop.
                try
                {
                    this.oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "ImportWizard");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns -1 when no order is chosen (iOrderId is 0) or when FillDetails throws, and 1
        /// once FillDetails has run. FillDetails catches its own errors, so 1 does not prove that
        /// anything was loaded.
        /// </summary>
        private int IsProjectValid()
        {
            try
            {
                if (iOrderId == 0)
                {
                    return -1;
                }
                else
                    FillDetails();
                return 1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Looks up the WBS header of the current order and stores its id in WbsId and its order
        /// number in sWBSName. When a WBS exists it fills the column lists and, on the task page
        /// path, the task tree. Failures surface as message boxes or log entries, never as
        /// exceptions to the caller.
        /// </summary>
        private void FillDetails()
        {
            DataSet oDsTemp = new DataSet();
            string[] sInput = new string[1];
            string sErrDesc = string.Empty;
            try
            {
                // Get WBS details
                sInput[0] = "*,SELECT WH.WBS_ID, OM.ORDER_NO AS WBS_REF_NO \r\n" +
                                "                                FROM WBS_HEADER WH \r\n" +
                                "                                INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=WH.ORDER_ID\r\n" +
                              "                              WHERE WH.ORDER_ID=" + iOrderId;

                // A return of 2 closes the whole form without a message. Any value other than 1
                // shows warning M_1398 and stops. Only 1 goes on to read the result.
                int iReturnCode = GetWrenchData(oTools.Native, sInput, ref oDsTemp, ref sErrDesc);
                if (iReturnCode == 2)
                {
                    this.Close();
                    return;
                }
                else if (iReturnCode != 1)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1398"),
                                        oTools.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    // A result set with no table at all ends silently. Only the first returned row
                    // is used, even if the join yields several.
                    if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                    {
                        if (oDsTemp.Tables[0].Rows.Count > 0)
                        {
                            // If WBS_ID does not parse, TryParse writes 0 into WbsId, and the
                            // WbsId > 0 test below then treats the order as having no WBS.
                            int.TryParse(oDsTemp.Tables[0].Rows[0]["WBS_ID"].ToString(), out this.WbsId);
                            sWBSName = (oDsTemp.Tables[0].Rows[0]["WBS_REF_NO"]).ToString();
                            if (WbsId > 0)
                            {
                                FillColumns();

                                // When eFrom is not 0, only the column lists are prepared and the
                                // task tree is left as it was.
                                if (eFrom == 0)
                                    FillWBSTasks(); //Select Task page
                            }
                        }
                        else
                        {
                            // The query succeeded but the order has no WBS header row, so
                            // information message M_4468 is shown and nothing is filled.
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_4468"),
                                        oTools.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                            return;
                        }
                    }

                }
            }
            catch (Exception oException)
            {
                try
                {
                    this.oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "ImportWizard");
                }
                catch
                {
                }
            }
            finally
            {
                // Drops the references to the query input and result; every exit path above passes
                // through here.
                sInput = null;
                oDsTemp = null;
            }
        }

        /// <summary>
        /// Builds the export column layout for WbsId in oDtExportData, keeps a copy of it in
        /// oDtColumnsOrg, and then turns its columns plus the custom task properties into a column
        /// table. That table drives the available and selected column grids, according to the radio
        /// button chosen. Errors are shown, logged and not passed back to FillDetails.
        /// </summary>
        private void FillColumns()
        {
            string sErrorDescription = string.Empty;
            int iReturnCode = -1;
            // Both lists are matched with string.Contains against these comma-joined strings, so a
            // caption matches when it occurs anywhere in the text. A caption of just "Task" would
            // match, for example, because it is part of "Task Name".
            string sMandatoryCols = "Task Name,Task Genealogy,Document Number,Document Genealogy,Sl No";
            string sDefaultCols = "Task Identifier,Parent Task Identifier,Genealogy Identifier,WBS Identifier";
            try
            {
                string[] sInputs = new string[1];
                DataSet oDsTaskLevel = new DataSet();
                int iMaxTaskLevel = -1;

                // ISNULL makes a WBS with no detail rows report level 0. If the call brings back
                // no row at all, iMaxTaskLevel stays -1. The return code of GetData is not
                // checked.
                sInputs[0] = "*,SELECT ISNULL(MAX(TASK_LEVEL),0) AS MAX_TASK_LEVEL FROM WBS_DETAILS WHERE WBS_ID=" + this.WbsId + "";

                iReturnCode = oTools.GetData(oTools.Native, sInputs, ref oDsTaskLevel, ref sErrorDescription);
                if (oDsTaskLevel != null && oDsTaskLevel.Tables.Count > 0 && oDsTaskLevel.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsTaskLevel.Tables[0].Rows[0]["MAX_TASK_LEVEL"].ToString(), out iMaxTaskLevel);
                }

                // oWBSTools is created on first use and then reused by later calls, with its
                // settings overwritten just below.
                if (oWBSTools == null)
                    oWBSTools = new WBSTools(ref oTools);

                oWBSTools.bGenerateTemplate = false;
                oWBSTools.iWbsID = this.WbsId;

                oWBSTools.GetWBSMasterDetails(this.iOrderId, ref oDsMasters, false, ref sErrorDescription);
                // Each call starts from a new export table. Any task rows added earlier by
                // GetSelectedTaskDetails are therefore dropped, along with the old column layout.
                oDtExportData = new DataTable();

                //Added at 06 Feb-'15 as package based progree related to tasks rowise
                oWBSTools.iPackageBasedProgress = iPackageBasedProgress;
                oWBSTools.GetWBSExportColumnsDetails(ref oDtExportData, oDsMasters, iMaxTaskLevel); 
                oDtExportData.AcceptChanges();
                // oDtColumnsOrg holds the column layout without task data; the picked tasks are
                // added by ExportToExcel once the user has chosen them.
                oDtColumnsOrg = oDtExportData.Copy();

                // The session check is made before the return code, so an expired session closes
                // the form even when the call also failed.
                iReturnCode = GetTaskCustomProperty(ref oDsCustom, false, ref sErrorDescription);

                if (oTools.miLoginSessionExpired == 1)
                {
                    this.Close();
                    return;
                }
                else if (iReturnCode != 1)
                    throw (new Exception(sErrorDescription));

                // Holds one row per offered column: the caption (FIELD), an ordinal (LINK), the
                // real column name (COL_NAME) and the flags MANDATORY, IS_CUSTOM, SHOW_COLUMN and
                // DEFAULT_COLUMN.
                DataTable oDtAllCol=new DataTable();
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    DataRow oRo;
                    int iSlNo = 1;
                    oDscolumnNames = new DataSet();
                    oDsSelcolumnNames = new DataSet();

                    // The local variable names do not match the columns they create: oLink is the
                    // FIELD caption column, and SLNo is the integer LINK ordinal.
                    DataColumn oLink = new DataColumn("FIELD", typeof(string));
                    DataColumn SLNo = new DataColumn("LINK", typeof(int));
                    DataColumn MandtCol = new DataColumn("MANDATORY", typeof(int));
                    MandtCol.DefaultValue = 0;
                    DataColumn ActColm = new DataColumn("COL_NAME", typeof(string));
                    DataColumn IsCustom = new DataColumn("IS_CUSTOM", typeof(int));
                    DataColumn IsHidden = new DataColumn("SHOW_COLUMN", typeof(int));
                    // Rows that never set these flags get their defaults: SHOW_COLUMN 1 (shown),
                    // DEFAULT_COLUMN 0, and MANDATORY 0 from the earlier default.
                    IsHidden.DefaultValue = 1;
                    DataColumn IsDefault = new DataColumn("DEFAULT_COLUMN", typeof(int));
                    IsDefault.DefaultValue = 0;
                    oDtAllCol.Columns.Add(oLink);
                    oDtAllCol.Columns.Add(SLNo);
                    oDtAllCol.Columns.Add(MandtCol);
                    oDtAllCol.Columns.Add(ActColm);
                    oDtAllCol.Columns.Add(IsCustom);
                    oDtAllCol.Columns.Add(IsHidden);
                    oDtAllCol.Columns.Add(IsDefault);

                    // Turns each export column into one row, in the table's column order. Skipped
                    // columns do not use up a LINK number.
                    for (int i = 0; i < oDtExportData.Columns.Count; i++)
                    {
                        if (oDtExportData.Columns[i].ColumnName != null)
                        {
                            // CANT_VIEW_ALL_CHILD is never offered, and PART_GENEALOGY_STRING is
                            // offered only when oTools.IntegratePart is not 0.
                            if (oDtExportData.Columns[i].ColumnName == "CANT_VIEW_ALL_CHILD")
                                continue;
                            //remove part columns
                            if (oDtExportData.Columns[i].ColumnName == "PART_GENEALOGY_STRING" && oTools.IntegratePart == 0)
                            {
                                continue;
                            }

                            oRo = oDtAllCol.NewRow();
                            // LINK counts up from 1, so it keeps the export table's column order;
                            // the selected grid is later sorted by it.
                            oRo["LINK"] = iSlNo++;
                            oRo["COL_NAME"] = oDtExportData.Columns[i].ColumnName;
                            oRo["FIELD"] = oDtExportData.Columns[i].Caption;
                            // A column captioned "Document Number" is in the mandatory list, so it
                            // gets DEFAULT_COLUMN 1 but keeps MANDATORY 0 and SHOW_COLUMN 1. A
                            // caption found in neither list gets DEFAULT_COLUMN 0.
                            if (sMandatoryCols.Contains(oDtExportData.Columns[i].Caption.ToString()) || sDefaultCols.Contains(oDtExportData.Columns[i].Caption.ToString()))
                            { 
                                //default flag marked to re-arrange these columns first
                                oRo["DEFAULT_COLUMN"] = 1;                                
                            }
                            else
                            {
                                oRo["DEFAULT_COLUMN"] = 0;                                
                            }
                            // Identifier columns such as "WBS Identifier" become mandatory and
                            // hidden. They are always part of the selection but never appear in
                            // either grid, because of the SHOW_COLUMN=1 filters below.
                            if (sDefaultCols.Contains(oDtExportData.Columns[i].Caption.ToString()))
                            {
                                //oTaskInfo access flag stays as hide for these 
                                oRo["MANDATORY"] = 1;
                                oRo["SHOW_COLUMN"] = 0;
                            }
                            oRo["IS_CUSTOM"] = 0;
                            oDtAllCol.Rows.Add(oRo);
                        }
                    }

                    string sCol = string.Empty;
                    // Adds one row per custom field from the third table of oDsCustom. Only a
                    // change from the previous row's FIELD_NAME starts a new row, so the names A,
                    // A, B give two rows. A repeat of A after B would be added again.
                    for (int i = 0; i < oDsCustom.Tables[2].Rows.Count; i++)
                    {
                        if (sCol != oDsCustom.Tables[2].Rows[i]["FIELD_NAME"].ToString())
                        {
                            // sCol keeps the raw FIELD_NAME, the same form the comparison above
                            // uses.
                            sCol = oDsCustom.Tables[2].Rows[i]["FIELD_NAME"].ToString();
                            oRo = oDtAllCol.NewRow();
                            // Custom columns go on with the same counter, so they sort after all
                            // the built-in columns in the selected grid.
                            oRo["LINK"] = iSlNo++;
                            oRo["COL_NAME"] = oDsCustom.Tables[2].Rows[i]["FIELD_NAME"];
                            oRo["MANDATORY"] = 0;
                            oRo["FIELD"] = oDsCustom.Tables[2].Rows[i]["CHAR_NAME"].ToString();
                            oRo["IS_CUSTOM"] = 1;
                            oDtAllCol.Rows.Add(oRo);
                        }
                    }

                    DataSet oDsSel = new DataSet();
                    DataRow[] sel = null; 

                    oDsSel = new DataSet();
                    sel = null;
                    // Select() with no filter returns every row. Merging them gives a separate
                    // DataSet, and oDscolumnNames receives a copy of the full column list.
                    sel = oDtAllCol.Select();
                    oDsSel.Merge(sel);
                    oDscolumnNames = oDsSel.Copy();
                    
                    if (rbSelectedColumns.Checked)
                    { 
                        oDsSel = null;
                        oDsSel = new DataSet();
                        // This filter amounts to MANDATORY=1 OR DEFAULT_COLUMN=1. It selects the
                        // columns whose captions matched either preset list, including the hidden
                        // identifier columns.
                        sel = oDtAllCol.Select("MANDATORY=1 OR  (MANDATORY=0 AND DEFAULT_COLUMN=1)");
                        oDsSel.Merge(sel);
                        oDsSelcolumnNames = oDsSel.Copy();
                        oDsSelcolumnNames.AcceptChanges();
                        oDscolumnNames.AcceptChanges();
                        //update
                        this.grdSelCols8.DataSource = null;
                        this.grdSelCols8.Visible = true;
                        // If the selection set has no table, the full column table is used as the
                        // selection instead.
                        if (oDsSelcolumnNames == null || oDsSelcolumnNames.Tables.Count < 1)
                        {
                            oDsSelcolumnNames = new DataSet();
                            oDsSelcolumnNames.Tables.Add(oDtAllCol);
                        }
                        // The selected grid follows LINK order and hides SHOW_COLUMN=0 rows. Those
                        // rows stay in oDsSelcolumnNames even though they are not displayed.
                        oDsSelcolumnNames.Tables[0].DefaultView.Sort = "LINK";
                        oDsSelcolumnNames.Tables[0].DefaultView.RowFilter = "SHOW_COLUMN=1";
                        this.grdSelCols8.DataSource = oDsSelcolumnNames.Tables[0].DefaultView;
                        DataTable oDtAllTem = oDsSelcolumnNames.Tables[0].DefaultView.ToTable();
                        this.grdAvaCols8.DataSource = null;
                        this.grdAvaCols8.Visible = true;
                        if (oDscolumnNames == null || oDscolumnNames.Tables.Count < 1)
                        {
                            oDscolumnNames = new DataSet();
                            oDscolumnNames.Tables.Add(oDtAllCol);
                        }
                        // The available grid lists every visible column, including the ones
                        // already selected, sorted alphabetically by caption.
                        oDscolumnNames.Tables[0].DefaultView.Sort = "FIELD";
                        oDscolumnNames.Tables[0].DefaultView.RowFilter = "SHOW_COLUMN=1";
                        this.grdAvaCols8.DataSource = oDscolumnNames.Tables[0].DefaultView;
                    }
                    else if (rbAll.Checked)
                    {
                        // oDsSelcolumnNames was replaced with an empty DataSet above, so this test
                        // always passes here. All columns become the selection, and the grids are
                        // not rebound.
                        if (oDsSelcolumnNames == null || oDsSelcolumnNames.Tables.Count < 1)
                        {
                            oDsSelcolumnNames = new DataSet();
                            oDsSelcolumnNames.Tables.Add(oDtAllCol);
                        }
                    }
                    else if (rbTemplate.Checked)
                    {
                        // The template branch takes the column table itself and replaces
                        // oDsSelcolumnNames inside LoadColumnsFromTemplate.
                        LoadColumnsFromTemplate(oDtAllCol);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in this block is shown and logged here. It is then rethrown to the
                    // outer handler, which shows and logs it a second time.
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    try
                    {
                        this.oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "WorkBreakdown");
                    }
                    catch
                    {
                    }
                    throw (new Exception(ex.Message));
                }
                finally
                {
                    oDtAllCol = null;
                }
            }
            catch (Exception exp)
            {
                // Any failure ends with a warning box and a log entry. FillDetails carries on as
                // if the columns had been filled.
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    this.oTools.ErrorLog(exp.ToString(), exp.Message, "FillColumns", this.Name, "ImportWizard");
                }
                catch
                {
                }
            }
            finally
            {
                sMandatoryCols = null;
                sDefaultCols = null;
            }
        }
        
        /// <summary>
        /// Makes the selection follow the export template chosen in cbTemplate. Columns the
        /// template does not map are removed, and each kept column takes its order (LINK) and
        /// visibility from the template. When no template is chosen, or the template maps no
        /// fields, every column stays selected with its original order and flags.
        /// </summary>
        private void LoadColumnsFromTemplate(DataTable oDtAllCol)
        {
            int iTempID = -1;
            int iIsHidden = 0;
            string[] sInput = new string[1];
            string sErrMsg = string.Empty;
            DataSet oDsTempMap = new DataSet();
            oDsSelcolumnNames = new DataSet();
            try
            {
                // The table itself is added, not a copy, so the edits below change the rows of the
                // table that FillColumns built.
                oDsSelcolumnNames.Tables.Add(oDtAllCol);
                if (this.cbTemplate.SelectedIndex != -1 && oDsTemplate != null && oDsTemplate.Tables.Count > 0 && oDsTemplate.Tables[0].Rows.Count > 0)
                {
                    int iTemplateId;
                    int.TryParse(this.cbTemplate.SelectedValue.ToString(), out iTemplateId);
                    sInput[0] = "*, SELECT FIELD_NAME,FIELD_DESC,SL_NO,IS_RULE_CUSTOM,IS_HIDDEN FROM EXPORT_TEMPLATE_MAPPING_FIELDS WHERE TEMPLATE_ID=" + iTemplateId + "";
                    // Only a return of -1 is treated as failure. The exception is caught below and
                    // shown as an information message, without logging.
                    iTempID = oTools.GetData(oTools.Native, sInput, ref oDsTempMap, ref sErrMsg);
                    if (iTempID == -1) throw (new Exception(sErrMsg));
                    if (oDsTempMap != null && oDsTempMap.Tables.Count > 0 && oDsTempMap.Tables[0].Rows.Count > 0)
                    {
                        DataRow[] oRow;
                        for (int j = 0; j < oDsSelcolumnNames.Tables[0].Rows.Count; j++)
                        {
                            // The column name goes through oTools.CompileSQL before being quoted
                            // into the filter expression. If several mapping rows match, only the
                            // first is used.
                            oRow = oDsTempMap.Tables[0].Select("FIELD_NAME='" + oTools.CompileSQL(oDsSelcolumnNames.Tables[0].Rows[j]["COL_NAME"].ToString()) + "'");
                            if (oRow.Length == 0)
                            {
                                // These rows were added and never accepted, so Delete removes each
                                // one from the collection at once. The j-- makes the next pass
                                // look at the row that moved into slot j.
                                oDsSelcolumnNames.Tables[0].Rows[j].Delete();
                                j--;
                            }
                            else
                            {
                                // LINK takes the template's SL_NO, so the template sets the
                                // display order. IS_HIDDEN 0, or a value that does not parse,
                                // shows the column; for example IS_HIDDEN 1 sets SHOW_COLUMN to 0.
                                oDsSelcolumnNames.Tables[0].Rows[j]["LINK"] = oRow[0]["SL_NO"];
                                int.TryParse(oRow[0]["IS_HIDDEN"].ToString(), out iIsHidden);
                                if (iIsHidden == 0)
                                    oDsSelcolumnNames.Tables[0].Rows[j]["SHOW_COLUMN"] = 1;
                                else
                                    oDsSelcolumnNames.Tables[0].Rows[j]["SHOW_COLUMN"] = 0;
                            }
                        }
                        oDsSelcolumnNames.AcceptChanges();
                    }
                }
            }
            catch (Exception exp)
            {
                // This handler only shows the message. Nothing is logged or rethrown, and the
                // selection is left as it was when the failure happened.
                MessageBox.Show(exp.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Loads every task of WbsId that the current login may see. It binds all viewable tasks to
        /// the available tree and binds an empty copy with the same columns to the selected tree.
        /// Both trees nest rows by TASK_ID and PARENT_ID.
        /// </summary>
        private void FillWBSTasks()
        {
            string[] sMultilineSqlText = new string[1];

            try
            {
                oDsTasks = new DataSet();

                string sErrorDescription = string.Empty;
                int iReturnCode = 0;

                // The login name is placed inside an N'...' literal with each quote doubled, so a
                // name like ab'c is sent as ab''c. WbsId and oTools.TaskSecurity are concatenated
                // directly into the call text.
                sMultilineSqlText[0] = "*, SELECT_WBS " + WbsId + ",N'" + (oTools.LoginName ?? "").Replace("'", "''") + "','','',"+oTools.TaskSecurity+",0,'',0,0";
                // The return codes are handled as in FillDetails: 2 closes the form, and any other
                // value besides 1 shows M_1398 and stops.
                iReturnCode = GetWrenchData(oTools.Native, sMultilineSqlText, ref oDsTasks, ref sErrorDescription);

                if (iReturnCode == 2)
                {
                    this.Close();
                    return;
                }
                else if (iReturnCode != 1)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1398"),
                                        oTools.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    return;
                }
                if (oDsTasks != null && oDsTasks.Tables.Count > 0 && oDsTasks.Tables[0].Rows.Count > 0)
                {
                    // Setting the key throws if TASK_ID holds duplicates or nulls. That happens
                    // outside the inner try, so the outer handler logs it and rethrows.
                    oDsTasks.Tables[0].PrimaryKey = new DataColumn[] { oDsTasks.Tables[0].Columns["TASK_ID"] };
                    try
                    {
	                        // The new SEL column is null in every row. If the result already has a
	                        // SEL column, this Add throws, and the inner handler only logs,
	                        // leaving both trees unbound.
	                        oDsTasks.Tables[0].Columns.Add("SEL", typeof(int));
	                        oDsTasks.Tables[0].AcceptChanges();
	                        DataTable oDtUnselTasks = new DataTable();
	                        // Because SEL is still null everywhere, this filter keeps every task
	                        // with CAN_VIEW greater than 0. ToTable takes a separate snapshot of
	                        // those rows.
	                        oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and (SEL=0 or SEL is Null)";
	                        oDtUnselTasks = oDsTasks.Tables[0].DefaultView.ToTable();
	                        oDsUnselTasks = new DataSet();
	                        oDsUnselTasks.Tables.Add(oDtUnselTasks);
	                        oDsUnselTasks.Tables[0].DefaultView.Sort = "SLNO";
	                        // oDsUpdateErrors starts as a full copy of the available tasks.
	                        oDsUpdateErrors = oDsUnselTasks.Copy();
	                        this.xtlAvaTasks7.KeyFieldName = "TASK_ID";
	                        this.xtlAvaTasks7.ParentFieldName = "PARENT_ID";
	                        this.xtlAvaTasks7.DataSource = oDsUnselTasks.Tables[0].DefaultView;

	                        //work on to be selected task
	                        oDsSelTasks = new DataSet();
	                        oDtUnselTasks = new DataTable();
	                        oDsSelTasks.AcceptChanges();
	                        oDsUnselTasks.AcceptChanges();
	                        // No row has SEL=1 yet, so the selected table starts with the full
	                        // column layout and no rows. The view of oDsTasks is left with this
	                        // filter applied.
	                        oDsTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and SEL=1";
	                        oDtUnselTasks = oDsTasks.Tables[0].DefaultView.ToTable();
	                        oDsSelTasks.Tables.Add(oDtUnselTasks);
	                        oDsSelTasks.Tables[0].DefaultView.RowFilter = "CAN_VIEW>0 and SEL=1";
	                        oDsSelTasks.Tables[0].DefaultView.Sort = "SLNO";
	                        this.xtlSelTasks7.KeyFieldName = "TASK_ID";
	                        this.xtlSelTasks7.ParentFieldName = "PARENT_ID";
	                        this.xtlSelTasks7.DataSource = oDsSelTasks.Tables[0].DefaultView;
                    }
                    catch (Exception exp)
                    {
                        // Failures while building the trees are only logged, and the method
                        // returns normally.
                        try
                        {
                            this.oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "ImportWizard");
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                try
                {
                    this.oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "WorkBreakdown");
                }
                catch
                {
                }
                // Only the message is passed on. FillDetails catches it and logs it again.
                throw (new Exception(exp.Message));
            }
        }

        /// <summary>
        /// Collects the chosen task ids, fetches those tasks with a fixed column list, adjusts
        /// their parent tasks, and appends each one to oDtExportData. That table must already have
        /// the columns built by FillColumns. The local oDsTasks hides the form field of the same
        /// name, so within this method oDsTasks means the fresh local set, not the tree data.
        /// </summary>
        private void GetSelectedTaskDetails()
        {
            string[] sMLstmt = new string[1];
            DataSet oDsTasks = new DataSet();
            DataSet odsResources = new DataSet();
            DataSet oDsTemplateInfo = new DataSet();
            int iReturnCode=0;
            string sErrMsg = string.Empty;
            WBSTools oWBSLocalTools = new WBSTools(ref oTools);
            cWorkBreakdownStructure oWbs;

            bool bIfForCurrentVersion = false;
            string sTaskIdsInLevelMode = string.Empty;
            DataSet oDsTemp1 = new DataSet();

            try
            {
                sTaskIdsInLevelMode = string.Empty;
                // In sub-task mode the ids come from oDtSubTaskInfo; otherwise they come from the
                // rows of the selected task tree.
                if (bforSubTaskExport)
                {
                    if (oDtSubTaskInfo != null && oDtSubTaskInfo.Rows.Count > 0)
                    {
                        for (int i = 0; i < oDtSubTaskInfo.Rows.Count; i++)
                        {
                            // The ids are joined with commas and no spaces; tasks 11, 12 and 15
                            // give "11,12,15".
                            if (sTaskIdsInLevelMode.Length > 0) sTaskIdsInLevelMode += ",";
                            sTaskIdsInLevelMode += oDtSubTaskInfo.Rows[i]["TASK_ID"].ToString();
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.oDsSelTasks.Tables[0].Rows.Count; i++)
                    {
                        if (sTaskIdsInLevelMode.Length > 0) sTaskIdsInLevelMode += ",";
                        sTaskIdsInLevelMode += oDsSelTasks.Tables[0].Rows[i]["TASK_ID"].ToString();
                    }
                }

                if (oTools.miLoginSessionExpired == 1)
                {
                    this.Close();
                    return;
                }

                oWbs = new cWorkBreakdownStructure(ref oTools);

                // GetSchemaWBSFilter supplies the filter DataSet, including its INPUT_MAIN table,
                // which GetTaskList later receives by ref.
                if (oWbs.GetSchemaWBSFilter(ref oDsTemp1, ref sErrMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    throw (new Exception(sErrMsg));
                }

                if (sTaskIdsInLevelMode.Length > 0)
                {
                    // The id list is added as one INPUT_MAIN row with CONDITION 4. When there are
                    // no ids, no row is added.
                    DataRow oDr = oDsTemp1.Tables["INPUT_MAIN"].NewRow();
                    oDr["CONDITION"] = 4;
                    oDr["VALUE"] = sTaskIdsInLevelMode;
                    oDsTemp1.Tables["INPUT_MAIN"].Rows.Add(oDr);
                    oDsTemp1.AcceptChanges();
                }

                if (bforSubTaskExport)
                {
                    // In sub-task mode with no ids, GetTaskList is not called, so the local
                    // oDsTasks stays empty and no rows are exported.
                    if (sTaskIdsInLevelMode.Length > 0)
                    {
                        // The list is split on commas without trimming, so names keep their
                        // surrounding spaces and line breaks. APPROVED_BY appears twice. This list
                        // and the one in the else branch name the same columns and need to change
                        // together.
                        string sStr="IS_CHECKEDOUT, TASK_ID, WBS_ID, TASK_REVNO, SLNO, PARENT_ID, TASK_NAME, STATUS, FORECAST_START_DATE,      \r\n" +
                                    "                            FORECAST_FINISH_DATE, ACT_START_DATE,CLIENT_REF, ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE,PLAN_START_DATE,PLAN_FINISH_DATE, DOC_CREATED_ON,     \r\n" +
                                    "                            FORCAST_DATE,  MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY, ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL,\r\n" +
                                    "                            EARLY_START_DATE, EARLY_FINISH_DATE, EARLY_PERCENT,\t\t\r\n"+
                                    "                            LATE_START_DATE, LATE_FINISH_DATE, LATE_PERCENT,      \r\n" +
                                    "                            STATUS_UPDATE_METHOD,  IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE, IS_DOCUMENTTASK, IS_SUMMARY,   \r\n" +
                                    "                            CUST_WEIGHTAGE,  CONTRIBUTION_TO_PROJECT, BUDGETED_COST, KEY_TASK_ID, BASELINE_START_DATE,  DOC_TASK,     \r\n" +
                                    "                            BASELINE_FINISH_DATE, BASELINE_DURATION,CHECKLIST_ID, CHECK_LIST_DESC, DOC_ORGIN_CODE,     \r\n" +
                                    "                            ORGIN_NAME_CODE, ORIGIN_NAME , APR_REQ_CODE,  CONSTRAINT_START, CONSTRAINT_FINISH, CONSTRAINT_CREATED_BY,      \r\n" +
                                    "                            DOC_NO, SHEET_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, TASK_CHAR_GROUP_ID,  SYSTEM_ID, APP_STATUS_CODE,\r\n" +
                                    "                            EXTERNAL_APPLINK_ID, LAST_EDITED_BY, LAST_EDITED_ON, RECIVE_BACK_ON, APPROVED_BY,  APPROVED_BY    \r\n" +
                                    "                            ,APPROVED_ON, CLOSED_BY, CLOSED_ON, TASK_LEVEL, TASK_CODE, WORK_PERCENT,    \r\n" +
                                    "                            PLANNED_PERCENT, FORECAST_PERCENT, SI_NO, GROUP_CODE,  UOM, QTY, PART_NO, GROUP_DESC, PART_DESCR,    \r\n" +
                                    "                            SYS_PART_GENEALOGY_STRING, HAS_DOCUMENT, WF_TEAM_NAME, APR_REQ_DESC,  \r\n" +
                                    "                            DOC_ORG_DESC,  GENO_KEY, GENEALOGY_STRING, DOC_GENO_KEY,  DOC_GENEALOGY_STRING,     \r\n" +
                                    "                            PART_GENO_KEY,PART_GENEALOGY_STRING, AREACODE_ID, AREA_CODE, AREA_DESCRIPTION, NEXT_MAND_DATE,  \r\n" +
                                    "                            HAS_LINKED_TASK, PREDECESSORS, PRED_TASK_IDS, PRED_DETAILS,CAN_VIEW,CAN_EDIT,CANT_VIEW_ALL_CHILD,CLIENT_CODE,RULE_SET_NAME,PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY,ALPHA_VALUE,BETA_VALUE,BETA_INTERVAL,BETA_DISTRIBUTION_TYPE,WEIGHTAGE,CONVERSION_FACTOR,AS_BUILT_QUANTITY,TASK_UOM,CONTRIBUTION_TOWARDS,SCH_START_DATE,SCH_FINISH_DATE,CONTRIBUTION_TO_PARENT";
                    //' edit 06 feb' 15 asd PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY based progress 
                    if (oWbs.GetTaskList(WbsId, sStr.Split(",".ToCharArray()), bIfForCurrentVersion, ref oDsTasks, ref oDsTemp1, ref sErrMsg) !=  Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                            throw (new Exception(sErrMsg));
                    }
                }
                else
                {
                    // Without sub-task mode, GetTaskList is called even when no id filter row was
                    // added. This list differs from the sub-task one only in where
                    // BUDGETED_QUANTITY sits.
                    string sStr="IS_CHECKEDOUT, TASK_ID, WBS_ID, TASK_REVNO, SLNO, PARENT_ID, TASK_NAME, STATUS, FORECAST_START_DATE,      \r\n" +
                        "                            FORECAST_FINISH_DATE, ACT_START_DATE,CLIENT_REF, ACT_FINISH_DATE, INTR_START_DATE, INTR_FINISH_DATE,PLAN_START_DATE,PLAN_FINISH_DATE, DOC_CREATED_ON,     \r\n" +
                        "                            FORCAST_DATE,  MEETING_DATE, PERCENT_COMPLETED, REMARKS, WF_TEAM_ID, PRIORITY, ACT_START_DATE_MANUAL, ACT_FINISH_DATE_MANUAL, \r\n"+
                        "                            EARLY_START_DATE, EARLY_FINISH_DATE, EARLY_PERCENT,\t\t\r\n" +
                                    "                            LATE_START_DATE, LATE_FINISH_DATE, LATE_PERCENT,     \r\n" +
                                    "                            STATUS_UPDATE_METHOD,  IS_MILESTONE, IS_CUST_SCH, IS_EXPORTABLE, IS_DOCUMENTTASK, IS_SUMMARY,   \r\n" +
                                    "                            CUST_WEIGHTAGE,  CONTRIBUTION_TO_PROJECT, BUDGETED_COST, KEY_TASK_ID, BASELINE_START_DATE,  DOC_TASK,     \r\n"+
                                    "                            BASELINE_FINISH_DATE, BASELINE_DURATION,CHECKLIST_ID, CHECK_LIST_DESC, DOC_ORGIN_CODE,     \r\n" +
                                    "                            ORGIN_NAME_CODE, ORIGIN_NAME , APR_REQ_CODE,  CONSTRAINT_START, CONSTRAINT_FINISH, CONSTRAINT_CREATED_BY,      \r\n"+
                                    "                            DOC_NO, SHEET_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, TASK_CHAR_GROUP_ID,  SYSTEM_ID, APP_STATUS_CODE,\r\n"+
                                    "                            EXTERNAL_APPLINK_ID, LAST_EDITED_BY, LAST_EDITED_ON, RECIVE_BACK_ON, APPROVED_BY,  APPROVED_BY    \r\n" +
                                    "                            ,APPROVED_ON, CLOSED_BY, CLOSED_ON, TASK_LEVEL, TASK_CODE, WORK_PERCENT,    \r\n" +
                                    "                            PLANNED_PERCENT, FORECAST_PERCENT, SI_NO, GROUP_CODE,  UOM, QTY, PART_NO, GROUP_DESC, PART_DESCR,    \r\n"+
                                    "                            SYS_PART_GENEALOGY_STRING, HAS_DOCUMENT, WF_TEAM_NAME, APR_REQ_DESC,  \r\n"+
                                    "                            DOC_ORG_DESC,  GENO_KEY, GENEALOGY_STRING, DOC_GENO_KEY,  DOC_GENEALOGY_STRING,     \r\n"+
                                    "                            PART_GENO_KEY,PART_GENEALOGY_STRING, AREACODE_ID, AREA_CODE, AREA_DESCRIPTION, NEXT_MAND_DATE,  \r\n"+
                                  "                            HAS_LINKED_TASK, PREDECESSORS, PRED_TASK_IDS, PRED_DETAILS,CAN_VIEW,CAN_EDIT,CANT_VIEW_ALL_CHILD,CLIENT_CODE,RULE_SET_NAME,PROGRESS_VALUE_TYPE,ALPHA_VALUE,BETA_VALUE,BETA_INTERVAL,BETA_DISTRIBUTION_TYPE,BUDGETED_QUANTITY,WEIGHTAGE,CONVERSION_FACTOR,AS_BUILT_QUANTITY,TASK_UOM,CONTRIBUTION_TOWARDS,SCH_START_DATE,SCH_FINISH_DATE,CONTRIBUTION_TO_PARENT";
                    //' edit 06 feb' 15 asd PROGRESS_VALUE_TYPE,BUDGETED_QUANTITY based progress 

                    if (oWbs.GetTaskList(WbsId, sStr.Split(",".ToCharArray()), bIfForCurrentVersion, ref oDsTasks, ref oDsTemp1, ref sErrMsg) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        throw (new Exception(sErrMsg));
                }
                if (iReturnCode == 2)
                {
                    this.Close();
                    return;
                }
                // The return code of GetPlanTemplateDetails is ignored. Its rows are matched to
                // tasks by TASK_ID below.
                oWBSLocalTools.GetPlanTemplateDetails(this.iOrderId, ref oDsTemplateInfo, ref sErrMsg);
                iReturnCode = oWBSLocalTools.GetTaskResourcess_Pre_Succ_Tasks(this.WbsId, ref odsResources, ref sErrMsg);
                if (oTools.miLoginSessionExpired == 1)
                {
                    this.Close();
                    return;
                }
                // rearrange all parent tasks

                if (oDsTasks != null && oDsTasks.Tables.Count > 0 && oDsTasks.Tables[0].Rows.Count > 0)
                {
                    // Parent task details are updated before any row is appended, so the exported
                    // parent rows carry the updated values.
                    UpdateParentTaskDetails(ref oDsTasks);
                    DataRow[] odRows = null;
                    foreach (DataRow od in oDsTasks.Tables[0].Rows)
                    {
                        odRows = null;
                        if (oDsTemplateInfo != null && oDsTemplateInfo.Tables.Count > 0 && oDsTemplateInfo.Tables[0].Rows.Count > 0)
                        {
                            // When the plan template result is empty, odRows stays null for every
                            // task.
                            odRows = oDsTemplateInfo.Tables[0].Select("TASK_ID=" + od["TASK_ID"].ToString());
                        }
                        // Each task is appended to the shared export table, and the same resources
                        // set is passed for every row.
                        oWBSLocalTools.AddItemToExport(ref oDtExportData, od, odRows, true, odsResources);
                    }
                }
                oDtExportData.AcceptChanges();
	                } 
	                catch (Exception exp)
                    {
                        try
                        {
	                    this.oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "ImportWizard");
                        }
                        catch
                        {
                        }    	        
	                    // A bare throw passes the original exception and its stack to the caller
	                    // after logging.
	                    throw;
	                }
	                finally
	                {
                    // Releases the local data sets and helper; this runs on every exit, including
                    // the early returns.
                    sMLstmt = null;
                    oWBSLocalTools = null;
                    oDsTasks = null;
                    odsResources = null;
                    oDsTemplateInfo = null;
	                }
    	    
        }
    }
}
