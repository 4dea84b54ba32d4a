/*
 * Shows the rows of an Excel bulk import with the errors and warnings their validation found,
 * lets the user correct the sheet's cells or drop tasks, and hands the edited rows back for the
 * import to be validated again. The wizard opens it from its failure page
 * (frmImportWizard.UpdateMastersAndErrorLinks.cs:374-395). The form works on a copy of the rows, so closing it leaves the
 * wizard's rows as they were; "Import Again" sets iRestartImport to 1 and leaves the edited rows
 * in oDsWrenchVsExcel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Shared;

namespace ImportWizard
{
    /// <summary>
    /// The review of the task rows (WRENCH_EXCEL_TASK) and document rows (WRENCH_EXCEL_DOCS) of
    /// an Excel bulk import: the sheet's columns, under the sheet's captions, can be edited; the
    /// error and warning texts are shown beside them, read only.
    /// </summary>
    public class frmExcelTaskEdit : System.Windows.Forms.Form
    {
        #region "Class Level Variable"
        /// <summary>
        /// 1 once the user has asked to import the edited rows again; it stays 0 when the form is
        /// closed, and the caller then keeps its own rows.
        /// </summary>
        public int iRestartImport = 0;

        /// <summary>
        /// The rows under review, a copy of the caller's; after a restart, the edited rows with
        /// every change accepted.
        /// </summary>
        public DataSet oDsWrenchVsExcel;

        /// <summary>
        /// Logging target and the data layer for the project's areas.
        /// </summary>
        private Tools oTools;

        /// <summary>
        /// WBS imported into; its project's areas turn the area labels back into codes.
        /// </summary>
        private int iWbsId;

        /// <summary>
        /// True when some row carries a warning; the warning column is shown only then.
        /// </summary>
        private bool bIsWarning;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip tplExcelTaskEdit;
        private System.Windows.Forms.ToolStripButton tsbImportToWBS;
        private System.Windows.Forms.ToolStripButton tsbDeleteTask;
        private System.Windows.Forms.ToolStripButton tsbClose;
        private System.Windows.Forms.SplitContainer scTasksDocs;
        private DevExpress.XtraGrid.GridControl grdTasks;
        private DevExpress.XtraGrid.Views.Grid.GridView gvTasks;
        private DevExpress.XtraGrid.GridControl grdDocs;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDocs;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemoExEdit;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Takes a copy of the rows to review (WRENCH_EXCEL_TASK and, when present,
        /// WRENCH_EXCEL_DOCS), the WBS they are imported into and whether any row has a warning.
        /// </summary>
        public frmExcelTaskEdit(ref Tools roTools, DataSet voDsWrenchVsExcel, int viWbsId, bool vbIsWarning)
        {
            InitializeComponent();
            oTools = roTools;
            oDsWrenchVsExcel = voDsWrenchVsExcel.Copy();
            iWbsId = viWbsId;
            bIsWarning = vbIsWarning;
        }
        #endregion

        #region "Events"
        /// <summary>
        /// Binds the task rows, and the document rows when there are any, to their grids and
        /// shows only the sheet's columns and the error texts.
        /// </summary>
        private void frmExcelTaskEdit_Load(object sender, System.EventArgs e)
        {
            CWEIManager oCWEIManager = null;
            object oFormObject = null;
            string sMessage = string.Empty;
            try
            {
                grdTasks.DataSource = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView;
                ShowSheetColumns(gvTasks);

                // The document grid is left out when the sheet brought no documents.
                if (oDsWrenchVsExcel.Tables.Contains("WRENCH_EXCEL_DOCS") && oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Rows.Count > 0)
                {
                    grdDocs.DataSource = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView;
                    ShowSheetColumns(gvDocs);
                }
                else
                    scTasksDocs.Panel2Collapsed = true;

                oCWEIManager = new CWEIManager(ref oTools);
                oFormObject = this;
                if (oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oFormObject, ref sMessage) != (int)CWEIManager.enumCWEI_RETVALUE.CWEI_SUCCESS)
                {
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "frmExcelTaskEdit_Load", this.Name, "ImportWizard"); }
                catch { }
            }
        }

        /// <summary>
        /// Takes the edits, gives the area column back the name and the codes the validation
        /// reads, accepts every change, sets iRestartImport to 1 and closes. On a failure the
        /// message is shown and the form stays open.
        /// </summary>
        private void tsbImportToWBS_Click(object sender, System.EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // A value still being typed is written into its row first.
                gvTasks.PostEditor();
                gvDocs.PostEditor();

                if (RestoreAreaCodes(ref sErr) != 1)
                    throw new Exception(sErr);

                oDsWrenchVsExcel.AcceptChanges();
                iRestartImport = 1;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbImportToWBS_Click", this.Name, "ImportWizard"); }
                catch { }
            }
        }

        /// <summary>
        /// Drops the selected tasks, with their document rows, from the rows to import; the
        /// wizard finishes when none are left (frmImportWizard.UpdateMastersAndErrorLinks.cs:380-383).
        /// </summary>
        private void tsbDeleteTask_Click(object sender, System.EventArgs e)
        {
            List<DataRow> oTaskRows = new List<DataRow>();
            try
            {
                foreach (int iHandle in gvTasks.GetSelectedRows())
                    oTaskRows.Add(gvTasks.GetDataRow(iHandle));

                foreach (DataRow oTaskRow in oTaskRows)
                {
                    if (oDsWrenchVsExcel.Tables.Contains("WRENCH_EXCEL_DOCS"))
                    {
                        foreach (DataRow oDocRow in oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].Select("PARENT_TASK_SLNO = " + Convert.ToInt32(oTaskRow["SL_NO"])))
                            oDocRow.Delete();
                    }
                    oTaskRow.Delete();
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbDeleteTask_Click", this.Name, "ImportWizard"); }
                catch { }
            }
        }

        /// <summary>
        /// Closes without touching iRestartImport, so the caller keeps its rows.
        /// </summary>
        private void tsbClose_Click(object sender, System.EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbClose_Click", this.Name, "ImportWizard"); }
                catch { }
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Shows the sheet's columns ("\W" fields and "\C" custom properties) for editing and the
        /// error column, read only, in front; the warning column likewise when bIsWarning. The
        /// columns the wizard fills itself (serial and parent numbers, ids) are hidden.
        /// </summary>
        private void ShowSheetColumns(GridView voView)
        {
            foreach (GridColumn oColumn in voView.Columns)
            {
                if (oColumn.FieldName == "IS_ERROR" || oColumn.FieldName == "IS_WARNING")
                {
                    oColumn.ColumnEdit = rpiMemoExEdit;
                    oColumn.OptionsColumn.AllowEdit = false;
                    oColumn.Visible = oColumn.FieldName == "IS_ERROR" || bIsWarning;
                }
                else if (!(oColumn.FieldName.EndsWith("\\W") || oColumn.FieldName.EndsWith("\\C")))
                    oColumn.Visible = false;
            }
        }

        /// <summary>
        /// The wizard shows the area as the sheet gave it, "description(code)", in the column
        /// AREA_DESCRIPTION(AREA_CODE)\W (frmImportWizard.UpdateMastersAndErrorLinks.cs:344-369). As FillTaskList does,
        /// each label of an area of the WBS's project becomes the area's code, any other text is
        /// kept as the code, and the column is AREA_CODE\W again. Returns 1, or -1 with rsErr.
        /// </summary>
        private int RestoreAreaCodes(ref string rsErr)
        {
            DataTable oDtTasks;
            DataSet oDsAreas = null;
            DataRow[] oAreaRows;
            string sLabel;
            try
            {
                oDtTasks = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"];
                if (!oDtTasks.Columns.Contains("AREA_DESCRIPTION(AREA_CODE)\\W"))
                    return 1;

                if (oTools.GetData(oTools.Native, new string[] { "*,SELECT OA.AREA_DESCRIPTION+'('+OA.AREA_CODE+')' AS [AREA_DESCRIPTION(AREA_CODE)],OA.AREA_CODE FROM ORDER_AREA OA " +
                                                                 " INNER JOIN WBS_HEADER WH ON WH.ORDER_ID=OA.ORDER_ID WHERE WH.WBS_ID=" + iWbsId }, ref oDsAreas, ref rsErr) != 1)
                    return -1;

                foreach (DataRow oRow in oDtTasks.Rows)
                {
                    if (oRow.RowState == DataRowState.Deleted)
                        continue;
                    sLabel = oRow["AREA_DESCRIPTION(AREA_CODE)\\W"].ToString();
                    if (sLabel.Contains("(") && sLabel.Contains(")"))
                    {
                        oAreaRows = oDsAreas.Tables[0].Select("[AREA_DESCRIPTION(AREA_CODE)]='" + oTools.CompileSQL(sLabel) + "'");
                        if (oAreaRows.Length != 0)
                            oRow["AREA_DESCRIPTION(AREA_CODE)\\W"] = oAreaRows[0]["AREA_CODE"];
                    }
                }
                oDtTasks.Columns["AREA_DESCRIPTION(AREA_CODE)\\W"].ColumnName = "AREA_CODE\\W";
                oDtTasks.Columns["AREA_CODE\\W"].Caption = "Area Code";
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "RestoreAreaCodes", this.Name, "ImportWizard"); }
                catch { }
                return -1;
            }
        }
        #endregion

        #region "Dispose"
        /// <summary>
        /// Releases the form's components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tplExcelTaskEdit = new System.Windows.Forms.ToolStrip();
            this.tsbImportToWBS = new System.Windows.Forms.ToolStripButton();
            this.tsbDeleteTask = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.scTasksDocs = new System.Windows.Forms.SplitContainer();
            this.grdTasks = new DevExpress.XtraGrid.GridControl();
            this.gvTasks = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdDocs = new DevExpress.XtraGrid.GridControl();
            this.gvDocs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.rpiMemoExEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.tplExcelTaskEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scTasksDocs)).BeginInit();
            this.scTasksDocs.Panel1.SuspendLayout();
            this.scTasksDocs.Panel2.SuspendLayout();
            this.scTasksDocs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoExEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // tplExcelTaskEdit
            // 
            this.tplExcelTaskEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbImportToWBS,
            this.tsbDeleteTask,
            this.tsbClose});
            this.tplExcelTaskEdit.Location = new System.Drawing.Point(0, 0);
            this.tplExcelTaskEdit.Name = "tplExcelTaskEdit";
            this.tplExcelTaskEdit.Size = new System.Drawing.Size(900, 25);
            this.tplExcelTaskEdit.TabIndex = 1;
            // 
            // tsbImportToWBS
            // 
            this.tsbImportToWBS.Image = global::ImportWizard.Properties.Resources.nbiImpExcelFile_SmallImage;
            this.tsbImportToWBS.Name = "tsbImportToWBS";
            this.tsbImportToWBS.Text = "Import Again";
            this.tsbImportToWBS.ToolTipText = "Validate and import the corrected rows";
            this.tsbImportToWBS.Click += new System.EventHandler(this.tsbImportToWBS_Click);
            // 
            // tsbDeleteTask
            // 
            this.tsbDeleteTask.Image = global::ImportWizard.Properties.Resources.clear;
            this.tsbDeleteTask.Name = "tsbDeleteTask";
            this.tsbDeleteTask.Text = "Delete Task";
            this.tsbDeleteTask.ToolTipText = "Leave the selected tasks and their documents out of the import";
            this.tsbDeleteTask.Click += new System.EventHandler(this.tsbDeleteTask_Click);
            // 
            // tsbClose
            // 
            this.tsbClose.Image = global::ImportWizard.Properties.Resources.tsbClose_Image;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Text = "Close";
            this.tsbClose.ToolTipText = "Close without importing";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // scTasksDocs
            // 
            this.scTasksDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scTasksDocs.Location = new System.Drawing.Point(0, 25);
            this.scTasksDocs.Name = "scTasksDocs";
            this.scTasksDocs.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scTasksDocs.Panel1.Controls.Add(this.grdTasks);
            this.scTasksDocs.Panel2.Controls.Add(this.grdDocs);
            this.scTasksDocs.Size = new System.Drawing.Size(900, 455);
            this.scTasksDocs.SplitterDistance = 300;
            this.scTasksDocs.TabIndex = 0;
            // 
            // grdTasks
            // 
            this.grdTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTasks.MainView = this.gvTasks;
            this.grdTasks.Name = "grdTasks";
            this.grdTasks.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiMemoExEdit});
            this.grdTasks.TabIndex = 0;
            // 
            // gvTasks
            // 
            this.gvTasks.GridControl = this.grdTasks;
            this.gvTasks.Name = "gvTasks";
            this.gvTasks.OptionsSelection.MultiSelect = true;
            this.gvTasks.OptionsView.ColumnAutoWidth = false;
            this.gvTasks.OptionsView.ShowGroupPanel = false;
            // 
            // grdDocs
            // 
            this.grdDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDocs.MainView = this.gvDocs;
            this.grdDocs.Name = "grdDocs";
            this.grdDocs.TabIndex = 0;
            // 
            // gvDocs
            // 
            this.gvDocs.GridControl = this.grdDocs;
            this.gvDocs.Name = "gvDocs";
            this.gvDocs.OptionsView.ColumnAutoWidth = false;
            this.gvDocs.OptionsView.ShowGroupPanel = false;
            // 
            // rpiMemoExEdit
            // 
            this.rpiMemoExEdit.AutoHeight = false;
            this.rpiMemoExEdit.Name = "rpiMemoExEdit";
            this.rpiMemoExEdit.ReadOnly = true;
            // 
            // frmExcelTaskEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 480);
            this.Controls.Add(this.scTasksDocs);
            this.Controls.Add(this.tplExcelTaskEdit);
            this.MinimizeBox = false;
            this.Name = "frmExcelTaskEdit";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bulk Import Errors";
            this.Load += new System.EventHandler(this.frmExcelTaskEdit_Load);
            this.tplExcelTaskEdit.ResumeLayout(false);
            this.tplExcelTaskEdit.PerformLayout();
            this.scTasksDocs.Panel1.ResumeLayout(false);
            this.scTasksDocs.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scTasksDocs)).EndInit();
            this.scTasksDocs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoExEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
