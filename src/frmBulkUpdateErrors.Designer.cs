namespace ImportWizard
{
    partial class frmBulkUpdateErrors
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBulkUpdateErrors));
            DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
            this.xtlTasks = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn16 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiImage = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.treeListColumn17 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn18 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn23 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn19 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn20 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn21 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn24 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn7 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn22 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn13 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn10 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn11 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn12 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn14 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn15 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn25 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn26 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn27 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiEWI = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.treeListColumn28 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.treeListColumn8 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tplBulkUpdate = new System.Windows.Forms.ToolStrip();
            this.tsbImportToWBS = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.grdTasks = new DevExpress.XtraGrid.GridControl();
            this.gvTasks = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.rpiMemoExEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiEWI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiProgress)).BeginInit();
            this.tplBulkUpdate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoExEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // xtlTasks
            // 
            this.xtlTasks.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3,
            this.treeListColumn4,
            this.treeListColumn16,
            this.treeListColumn17,
            this.treeListColumn18,
            this.treeListColumn23,
            this.treeListColumn19,
            this.treeListColumn20,
            this.treeListColumn21,
            this.treeListColumn24,
            this.treeListColumn7,
            this.treeListColumn22,
            this.treeListColumn5,
            this.treeListColumn13,
            this.treeListColumn6,
            this.treeListColumn10,
            this.treeListColumn11,
            this.treeListColumn12,
            this.treeListColumn14,
            this.treeListColumn15,
            this.treeListColumn25,
            this.treeListColumn26,
            this.treeListColumn27,
            this.treeListColumn28,
            this.treeListColumn8});
            this.xtlTasks.ImageIndexFieldName = "";
            this.xtlTasks.KeyFieldName = "";
            resources.ApplyResources(this.xtlTasks, "xtlTasks");
            this.xtlTasks.Name = "xtlTasks";
            this.xtlTasks.OptionsBehavior.AutoChangeParent = false;
            this.xtlTasks.OptionsMenu.EnableColumnMenu = false;
            this.xtlTasks.OptionsMenu.EnableFooterMenu = false;
            this.xtlTasks.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlTasks.OptionsSelection.MultiSelect = true;
            this.xtlTasks.OptionsView.AutoWidth = false;
            this.xtlTasks.ParentFieldName = "";
            this.xtlTasks.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiImage,
            this.rpiEWI,
            this.rpiProgress});
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "TASK_ID";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "WBS_ID";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn3
            // 
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            this.treeListColumn3.FieldName = "PARENT_ID";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowEdit = false;
            this.treeListColumn3.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn3.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn4
            // 
            resources.ApplyResources(this.treeListColumn4, "treeListColumn4");
            this.treeListColumn4.FieldName = "TASK_NAME";
            this.treeListColumn4.Name = "treeListColumn4";
            this.treeListColumn4.OptionsColumn.AllowEdit = false;
            this.treeListColumn4.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn4.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn16
            // 
            resources.ApplyResources(this.treeListColumn16, "treeListColumn16");
            this.treeListColumn16.ColumnEdit = this.rpiImage;
            this.treeListColumn16.FieldName = "TYPE1";
            this.treeListColumn16.Name = "treeListColumn16";
            this.treeListColumn16.OptionsColumn.AllowEdit = false;
            this.treeListColumn16.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn16.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiImage
            // 
            resources.ApplyResources(this.rpiImage, "rpiImage");
            this.rpiImage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiImage.Buttons"))))});
            this.rpiImage.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiImage.Items"), resources.GetObject("rpiImage.Items1"), ((int)(resources.GetObject("rpiImage.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiImage.Items3"), resources.GetObject("rpiImage.Items4"), ((int)(resources.GetObject("rpiImage.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("rpiImage.Items6"), resources.GetObject("rpiImage.Items7"), ((int)(resources.GetObject("rpiImage.Items8"))))});
            this.rpiImage.Name = "rpiImage";
            // 
            // treeListColumn17
            // 
            resources.ApplyResources(this.treeListColumn17, "treeListColumn17");
            this.treeListColumn17.ColumnEdit = this.rpiImage;
            this.treeListColumn17.FieldName = "TYPE2";
            this.treeListColumn17.Name = "treeListColumn17";
            this.treeListColumn17.OptionsColumn.AllowEdit = false;
            this.treeListColumn17.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn17.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn18
            // 
            resources.ApplyResources(this.treeListColumn18, "treeListColumn18");
            this.treeListColumn18.ColumnEdit = this.rpiImage;
            this.treeListColumn18.FieldName = "TYPE3";
            this.treeListColumn18.Name = "treeListColumn18";
            this.treeListColumn18.OptionsColumn.AllowEdit = false;
            this.treeListColumn18.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn18.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn23
            // 
            resources.ApplyResources(this.treeListColumn23, "treeListColumn23");
            this.treeListColumn23.ColumnEdit = this.rpiImage;
            this.treeListColumn23.FieldName = "TYPE31";
            this.treeListColumn23.Name = "treeListColumn23";
            this.treeListColumn23.OptionsColumn.AllowEdit = false;
            this.treeListColumn23.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn23.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn19
            // 
            resources.ApplyResources(this.treeListColumn19, "treeListColumn19");
            this.treeListColumn19.ColumnEdit = this.rpiImage;
            this.treeListColumn19.FieldName = "TYPE4";
            this.treeListColumn19.Name = "treeListColumn19";
            this.treeListColumn19.OptionsColumn.AllowEdit = false;
            this.treeListColumn19.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn19.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn20
            // 
            resources.ApplyResources(this.treeListColumn20, "treeListColumn20");
            this.treeListColumn20.ColumnEdit = this.rpiImage;
            this.treeListColumn20.FieldName = "TYPE5";
            this.treeListColumn20.Name = "treeListColumn20";
            this.treeListColumn20.OptionsColumn.AllowEdit = false;
            this.treeListColumn20.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn20.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn21
            // 
            resources.ApplyResources(this.treeListColumn21, "treeListColumn21");
            this.treeListColumn21.ColumnEdit = this.rpiImage;
            this.treeListColumn21.FieldName = "TYPE6";
            this.treeListColumn21.Name = "treeListColumn21";
            this.treeListColumn21.OptionsColumn.AllowEdit = false;
            this.treeListColumn21.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn21.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn24
            // 
            resources.ApplyResources(this.treeListColumn24, "treeListColumn24");
            this.treeListColumn24.ColumnEdit = this.rpiImage;
            this.treeListColumn24.FieldName = "TYPE61";
            this.treeListColumn24.Name = "treeListColumn24";
            this.treeListColumn24.OptionsColumn.AllowEdit = false;
            this.treeListColumn24.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn24.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn7
            // 
            resources.ApplyResources(this.treeListColumn7, "treeListColumn7");
            this.treeListColumn7.ColumnEdit = this.rpiImage;
            this.treeListColumn7.FieldName = "TYPE8";
            this.treeListColumn7.Name = "treeListColumn7";
            this.treeListColumn7.OptionsColumn.AllowEdit = false;
            this.treeListColumn7.OptionsColumn.AllowMove = false;
            this.treeListColumn7.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn7.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn22
            // 
            resources.ApplyResources(this.treeListColumn22, "treeListColumn22");
            this.treeListColumn22.ColumnEdit = this.rpiImage;
            this.treeListColumn22.FieldName = "TYPE7";
            this.treeListColumn22.Name = "treeListColumn22";
            this.treeListColumn22.OptionsColumn.AllowEdit = false;
            this.treeListColumn22.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn22.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn5
            // 
            resources.ApplyResources(this.treeListColumn5, "treeListColumn5");
            this.treeListColumn5.FieldName = "SCH_START_DATE";
            this.treeListColumn5.Name = "treeListColumn5";
            this.treeListColumn5.OptionsColumn.AllowEdit = false;
            this.treeListColumn5.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn5.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn13
            // 
            resources.ApplyResources(this.treeListColumn13, "treeListColumn13");
            this.treeListColumn13.FieldName = "START_DATE_CONSTRAINT";
            this.treeListColumn13.Name = "treeListColumn13";
            this.treeListColumn13.OptionsColumn.AllowEdit = false;
            this.treeListColumn13.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn13.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn6
            // 
            resources.ApplyResources(this.treeListColumn6, "treeListColumn6");
            this.treeListColumn6.FieldName = "SCH_FINISH_DATE";
            this.treeListColumn6.Name = "treeListColumn6";
            this.treeListColumn6.OptionsColumn.AllowEdit = false;
            this.treeListColumn6.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn6.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn10
            // 
            resources.ApplyResources(this.treeListColumn10, "treeListColumn10");
            this.treeListColumn10.FieldName = "REMARKS";
            this.treeListColumn10.Name = "treeListColumn10";
            this.treeListColumn10.OptionsColumn.AllowEdit = false;
            this.treeListColumn10.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn10.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn11
            // 
            resources.ApplyResources(this.treeListColumn11, "treeListColumn11");
            this.treeListColumn11.FieldName = "IS_MILESTONE";
            this.treeListColumn11.Name = "treeListColumn11";
            this.treeListColumn11.OptionsColumn.AllowEdit = false;
            this.treeListColumn11.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn11.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn12
            // 
            resources.ApplyResources(this.treeListColumn12, "treeListColumn12");
            this.treeListColumn12.FieldName = "Task Level";
            this.treeListColumn12.Name = "treeListColumn12";
            this.treeListColumn12.OptionsColumn.AllowEdit = false;
            this.treeListColumn12.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn12.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn14
            // 
            resources.ApplyResources(this.treeListColumn14, "treeListColumn14");
            this.treeListColumn14.FieldName = "FINISH_DATE_CONSTRAINT";
            this.treeListColumn14.Name = "treeListColumn14";
            this.treeListColumn14.OptionsColumn.AllowEdit = false;
            this.treeListColumn14.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn14.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn15
            // 
            resources.ApplyResources(this.treeListColumn15, "treeListColumn15");
            this.treeListColumn15.FieldName = "RES_NAME";
            this.treeListColumn15.Name = "treeListColumn15";
            this.treeListColumn15.OptionsColumn.AllowEdit = false;
            this.treeListColumn15.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn15.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn25
            // 
            resources.ApplyResources(this.treeListColumn25, "treeListColumn25");
            this.treeListColumn25.FieldName = "PR_TASK";
            this.treeListColumn25.Name = "treeListColumn25";
            this.treeListColumn25.OptionsColumn.AllowEdit = false;
            this.treeListColumn25.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn25.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn26
            // 
            resources.ApplyResources(this.treeListColumn26, "treeListColumn26");
            this.treeListColumn26.FieldName = "SUC_TASK";
            this.treeListColumn26.Name = "treeListColumn26";
            this.treeListColumn26.OptionsColumn.AllowEdit = false;
            this.treeListColumn26.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn26.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn27
            // 
            resources.ApplyResources(this.treeListColumn27, "treeListColumn27");
            this.treeListColumn27.ColumnEdit = this.rpiEWI;
            this.treeListColumn27.FieldName = "EWI";
            this.treeListColumn27.Name = "treeListColumn27";
            this.treeListColumn27.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn27.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiEWI
            // 
            resources.ApplyResources(this.rpiEWI, "rpiEWI");
            this.rpiEWI.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiEWI.Buttons"))))});
            this.rpiEWI.Name = "rpiEWI";
            this.rpiEWI.ReadOnly = true;
            this.rpiEWI.ShowIcon = false;
            // 
            // treeListColumn28
            // 
            resources.ApplyResources(this.treeListColumn28, "treeListColumn28");
            this.treeListColumn28.ColumnEdit = this.rpiProgress;
            this.treeListColumn28.FieldName = "PGS";
            this.treeListColumn28.Name = "treeListColumn28";
            this.treeListColumn28.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn28.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiProgress
            // 
            this.rpiProgress.Name = "rpiProgress";
            // 
            // treeListColumn8
            // 
            resources.ApplyResources(this.treeListColumn8, "treeListColumn8");
            this.treeListColumn8.FieldName = "WARNING";
            this.treeListColumn8.Name = "treeListColumn8";
            // 
            // tplBulkUpdate
            // 
            this.tplBulkUpdate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbImportToWBS,
            this.tsbClose});
            resources.ApplyResources(this.tplBulkUpdate, "tplBulkUpdate");
            this.tplBulkUpdate.Name = "tplBulkUpdate";
            // 
            // tsbImportToWBS
            // 
            this.tsbImportToWBS.Image = global::ImportWizard.Properties.Resources.nbiImpExcelFile_SmallImage;
            resources.ApplyResources(this.tsbImportToWBS, "tsbImportToWBS");
            this.tsbImportToWBS.Name = "tsbImportToWBS";
            this.tsbImportToWBS.Click += new System.EventHandler(this.tsbImportToWBS_Click);
            // 
            // tsbClose
            // 
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // grdTasks
            // 
            resources.ApplyResources(this.grdTasks, "grdTasks");
            this.grdTasks.MainView = this.gvTasks;
            this.grdTasks.Name = "grdTasks";
            this.grdTasks.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiMemoExEdit});
            this.grdTasks.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvTasks});
            // 
            // gvTasks
            // 
            this.gvTasks.CustomizationFormBounds = new System.Drawing.Rectangle(727, 420, 208, 156);
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.White;
            styleFormatCondition1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
            styleFormatCondition1.Appearance.ForeColor = System.Drawing.Color.Gray;
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.Appearance.Options.UseFont = true;
            styleFormatCondition1.Appearance.Options.UseForeColor = true;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = "Not Applicable";
            this.gvTasks.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            styleFormatCondition1});
            this.gvTasks.GridControl = this.grdTasks;
            this.gvTasks.Name = "gvTasks";
            this.gvTasks.OptionsMenu.EnableColumnMenu = false;
            this.gvTasks.OptionsSelection.MultiSelect = true;
            this.gvTasks.OptionsView.ColumnAutoWidth = false;
            this.gvTasks.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvTasks_CellValueChanged);
            // 
            // rpiMemoExEdit
            // 
            resources.ApplyResources(this.rpiMemoExEdit, "rpiMemoExEdit");
            this.rpiMemoExEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiMemoExEdit.Buttons"))))});
            this.rpiMemoExEdit.MaxLength = 255;
            this.rpiMemoExEdit.Name = "rpiMemoExEdit";
            this.rpiMemoExEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            this.rpiMemoExEdit.ShowIcon = false;
            // 
            // frmBulkUpdateErrors
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdTasks);
            this.Controls.Add(this.tplBulkUpdate);
            this.Controls.Add(this.xtlTasks);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBulkUpdateErrors";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmBulkUpdateErrors_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiEWI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiProgress)).EndInit();
            this.tplBulkUpdate.ResumeLayout(false);
            this.tplBulkUpdate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemoExEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList xtlTasks;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn16;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpiImage;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn17;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn18;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn23;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn19;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn20;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn21;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn24;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn22;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn13;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn10;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn11;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn12;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn14;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn15;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn25;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn26;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn27;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiEWI;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn28;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar rpiProgress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn8;
        private System.Windows.Forms.ToolStrip tplBulkUpdate;
        private System.Windows.Forms.ToolStripButton tsbImportToWBS;
        private System.Windows.Forms.ToolStripButton tsbClose;
        private DevExpress.XtraGrid.GridControl grdTasks;
        private DevExpress.XtraGrid.Views.Grid.GridView gvTasks;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemoExEdit;
    }
}
