namespace ImportWizard
{
    public partial class frmExportToWBS
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportToWBS));
            this.treeListColumn15 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn26 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn27 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiEWI = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.treeListColumn28 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.treeListColumn8 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.pgrsBar1 = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnShowHide = new System.Windows.Forms.Button();
            this.chkLevels = new System.Windows.Forms.CheckBox();
            this.chkTaskNames = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnLinkLoad = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.btnSelectXLSfile = new System.Windows.Forms.Button();
            this.txtExcelFilePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbAdvanced = new System.Windows.Forms.ToolStripButton();
            this.tsbClear = new System.Windows.Forms.ToolStripButton();
            this.treeListColumn25 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.chkDelTask = new System.Windows.Forms.CheckBox();
            this.treeListColumn14 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.oSelectExcel = new System.Windows.Forms.OpenFileDialog();
            this.pnlShowHide = new System.Windows.Forms.Panel();
            this.xtlTasks = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn16 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiImage = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imlTasks = new System.Windows.Forms.ImageList(this.components);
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
            this.ttpMsg = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.rpiEWI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiProgress)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.pnlShowHide.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiImage)).BeginInit();
            this.SuspendLayout();
            // 
            // treeListColumn15
            // 
            this.treeListColumn15.Caption = "Resource Names";
            this.treeListColumn15.FieldName = "RES_NAME";
            this.treeListColumn15.Name = "treeListColumn15";
            this.treeListColumn15.OptionsColumn.AllowEdit = false;
            this.treeListColumn15.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn15.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn26
            // 
            this.treeListColumn26.Caption = "Successors";
            this.treeListColumn26.FieldName = "SUC_TASK";
            this.treeListColumn26.Name = "treeListColumn26";
            this.treeListColumn26.OptionsColumn.AllowEdit = false;
            this.treeListColumn26.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn26.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn26.Visible = true;
            this.treeListColumn26.VisibleIndex = 18;
            // 
            // treeListColumn27
            // 
            this.treeListColumn27.Caption = "Errors/Information";
            this.treeListColumn27.ColumnEdit = this.rpiEWI;
            this.treeListColumn27.FieldName = "EWI";
            this.treeListColumn27.Name = "treeListColumn27";
            this.treeListColumn27.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn27.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn27.Visible = true;
            this.treeListColumn27.VisibleIndex = 11;
            // 
            // rpiEWI
            // 
            this.rpiEWI.AutoHeight = false;
            this.rpiEWI.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiEWI.Name = "rpiEWI";
            this.rpiEWI.ReadOnly = true;
            this.rpiEWI.ShowIcon = false;
            // 
            // treeListColumn28
            // 
            this.treeListColumn28.Caption = "Progress:";
            this.treeListColumn28.ColumnEdit = this.rpiProgress;
            this.treeListColumn28.FieldName = "PGS";
            this.treeListColumn28.Name = "treeListColumn28";
            this.treeListColumn28.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn28.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn28.Visible = true;
            this.treeListColumn28.VisibleIndex = 7;
            // 
            // rpiProgress
            // 
            this.rpiProgress.Name = "rpiProgress";
            // 
            // treeListColumn8
            // 
            this.treeListColumn8.Caption = "Warnings";
            this.treeListColumn8.FieldName = "WARNING";
            this.treeListColumn8.Name = "treeListColumn8";
            this.treeListColumn8.Visible = true;
            this.treeListColumn8.VisibleIndex = 12;
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(126, 19);
            this.label4.TabIndex = 76;
            this.label4.Text = "WBS Details :";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pnlControls);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.btnSelectXLSfile);
            this.groupBox1.Controls.Add(this.txtExcelFilePath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(8, 29);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(705, 113);
            this.groupBox1.TabIndex = 94;
            this.groupBox1.TabStop = false;
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(this.pgrsBar1);
            this.pnlControls.Controls.Add(this.lblStatus);
            this.pnlControls.Controls.Add(this.btnShowHide);
            this.pnlControls.Controls.Add(this.chkLevels);
            this.pnlControls.Controls.Add(this.chkTaskNames);
            this.pnlControls.Controls.Add(this.button3);
            this.pnlControls.Controls.Add(this.btnImport);
            this.pnlControls.Controls.Add(this.btnLinkLoad);
            this.pnlControls.Location = new System.Drawing.Point(3, 48);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(701, 56);
            this.pnlControls.TabIndex = 90;
            // 
            // pgrsBar1
            // 
            this.pgrsBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pgrsBar1.Location = new System.Drawing.Point(500, 1);
            this.pgrsBar1.Name = "pgrsBar1";
            this.pgrsBar1.Size = new System.Drawing.Size(157, 15);
            this.pgrsBar1.TabIndex = 93;
            this.pgrsBar1.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStatus.Location = new System.Drawing.Point(420, 1);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 13);
            this.lblStatus.TabIndex = 91;
            // 
            // btnShowHide
            // 
            this.btnShowHide.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnShowHide.Location = new System.Drawing.Point(7, 29);
            this.btnShowHide.Name = "btnShowHide";
            this.btnShowHide.Size = new System.Drawing.Size(113, 23);
            this.btnShowHide.TabIndex = 89;
            this.btnShowHide.Text = "Show &Details >>";
            // 
            // chkLevels
            // 
            this.chkLevels.AutoSize = true;
            this.chkLevels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkLevels.Location = new System.Drawing.Point(9, 29);
            this.chkLevels.Name = "chkLevels";
            this.chkLevels.Size = new System.Drawing.Size(423, 17);
            this.chkLevels.TabIndex = 88;
            this.chkLevels.Text = "Update Task indentation level in wrench with the indentation level from the Excel " +
    "file";
            this.chkLevels.UseVisualStyleBackColor = true;
            this.chkLevels.Visible = false;
            // 
            // chkTaskNames
            // 
            this.chkTaskNames.AutoSize = true;
            this.chkTaskNames.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkTaskNames.Location = new System.Drawing.Point(9, 10);
            this.chkTaskNames.Name = "chkTaskNames";
            this.chkTaskNames.Size = new System.Drawing.Size(347, 17);
            this.chkTaskNames.TabIndex = 84;
            this.chkTaskNames.Text = "Update Task name in Wrench with the task name from the Excel file";
            this.chkTaskNames.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button3.Location = new System.Drawing.Point(581, 25);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 87;
            this.button3.Text = "&Cancel";
            // 
            // btnImport
            // 
            this.btnImport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnImport.Location = new System.Drawing.Point(499, 25);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 86;
            this.btnImport.Text = "&Import ";
            // 
            // btnLinkLoad
            // 
            this.btnLinkLoad.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnLinkLoad.Location = new System.Drawing.Point(416, 25);
            this.btnLinkLoad.Name = "btnLinkLoad";
            this.btnLinkLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLinkLoad.TabIndex = 85;
            this.btnLinkLoad.Text = "&Fetch";
            this.btnLinkLoad.Visible = false;
            // 
            // label10
            // 
            this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label10.Location = new System.Drawing.Point(416, 16);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(216, 38);
            this.label10.TabIndex = 11;
            this.label10.Text = "Please select an Excel file generated from Wrench";
            // 
            // btnSelectXLSfile
            // 
            this.btnSelectXLSfile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSelectXLSfile.Location = new System.Drawing.Point(376, 19);
            this.btnSelectXLSfile.Name = "btnSelectXLSfile";
            this.btnSelectXLSfile.Size = new System.Drawing.Size(27, 23);
            this.btnSelectXLSfile.TabIndex = 0;
            this.btnSelectXLSfile.Text = "...";
            // 
            // txtExcelFilePath
            // 
            this.txtExcelFilePath.Location = new System.Drawing.Point(76, 21);
            this.txtExcelFilePath.Name = "txtExcelFilePath";
            this.txtExcelFilePath.ReadOnly = true;
            this.txtExcelFilePath.Size = new System.Drawing.Size(294, 20);
            this.txtExcelFilePath.TabIndex = 2;
            this.txtExcelFilePath.TabStop = false;
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "File Path:*";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAdvanced,
            this.tsbClear});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(722, 25);
            this.toolStrip1.TabIndex = 96;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbAdvanced
            // 
            this.tsbAdvanced.Image = global::ImportWizard.Properties.Resources.nbiImpExcelFile_SmallImage;
            this.tsbAdvanced.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAdvanced.Name = "tsbAdvanced";
            this.tsbAdvanced.Size = new System.Drawing.Size(115, 22);
            this.tsbAdvanced.Text = "&Advanced Options";
            // 
            // tsbClear
            // 
            this.tsbClear.Image = global::ImportWizard.Properties.Resources.clear;
            this.tsbClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClear.Name = "tsbClear";
            this.tsbClear.Size = new System.Drawing.Size(52, 22);
            this.tsbClear.Text = "C&lear";
            // 
            // treeListColumn25
            // 
            this.treeListColumn25.Caption = "Predecessors";
            this.treeListColumn25.FieldName = "PR_TASK";
            this.treeListColumn25.Name = "treeListColumn25";
            this.treeListColumn25.OptionsColumn.AllowEdit = false;
            this.treeListColumn25.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn25.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn25.Visible = true;
            this.treeListColumn25.VisibleIndex = 17;
            // 
            // chkDelTask
            // 
            this.chkDelTask.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkDelTask.Location = new System.Drawing.Point(15, 395);
            this.chkDelTask.Name = "chkDelTask";
            this.chkDelTask.Size = new System.Drawing.Size(289, 17);
            this.chkDelTask.TabIndex = 97;
            this.chkDelTask.Text = "Import by skipping the errors.";
            // 
            // treeListColumn14
            // 
            this.treeListColumn14.Caption = "Finish Date Constraints";
            this.treeListColumn14.FieldName = "FINISH_DATE_CONSTRAINT";
            this.treeListColumn14.Name = "treeListColumn14";
            this.treeListColumn14.OptionsColumn.AllowEdit = false;
            this.treeListColumn14.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn14.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // oSelectExcel
            // 
            this.oSelectExcel.Filter = "Excel Files(*.xlsx*)|*.xlsx*";
            // 
            // pnlShowHide
            // 
            this.pnlShowHide.Controls.Add(this.xtlTasks);
            this.pnlShowHide.Controls.Add(this.label4);
            this.pnlShowHide.Location = new System.Drawing.Point(9, 150);
            this.pnlShowHide.Name = "pnlShowHide";
            this.pnlShowHide.Size = new System.Drawing.Size(705, 240);
            this.pnlShowHide.TabIndex = 95;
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
            this.xtlTasks.Location = new System.Drawing.Point(5, 18);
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
            this.xtlTasks.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowOnlyInEditor;
            this.xtlTasks.Size = new System.Drawing.Size(698, 222);
            this.xtlTasks.TabIndex = 77;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Task Identifier";
            this.treeListColumn1.FieldName = "TASK_ID";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn1.Width = 124;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "WBS Identifier";
            this.treeListColumn2.FieldName = "WBS_ID";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn2.Width = 103;
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "Parent Task Identifier";
            this.treeListColumn3.FieldName = "PARENT_ID";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowEdit = false;
            this.treeListColumn3.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn3.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn3.Width = 120;
            // 
            // treeListColumn4
            // 
            this.treeListColumn4.Caption = "Task Name";
            this.treeListColumn4.FieldName = "TASK_NAME";
            this.treeListColumn4.Name = "treeListColumn4";
            this.treeListColumn4.OptionsColumn.AllowEdit = false;
            this.treeListColumn4.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn4.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn4.Visible = true;
            this.treeListColumn4.VisibleIndex = 0;
            this.treeListColumn4.Width = 180;
            // 
            // treeListColumn16
            // 
            this.treeListColumn16.Caption = "Mismatch in Task Identifier";
            this.treeListColumn16.ColumnEdit = this.rpiImage;
            this.treeListColumn16.FieldName = "TYPE1";
            this.treeListColumn16.Name = "treeListColumn16";
            this.treeListColumn16.OptionsColumn.AllowEdit = false;
            this.treeListColumn16.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn16.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn16.Visible = true;
            this.treeListColumn16.VisibleIndex = 1;
            this.treeListColumn16.Width = 50;
            // 
            // rpiImage
            // 
            this.rpiImage.AutoHeight = false;
            this.rpiImage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiImage.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 0, 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 2, 2)});
            this.rpiImage.Name = "rpiImage";
            this.rpiImage.SmallImages = this.imlTasks;
            // 
            // imlTasks
            // 
            this.imlTasks.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTasks.ImageStream")));
            this.imlTasks.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTasks.Images.SetKeyName(0, "");
            this.imlTasks.Images.SetKeyName(1, "warning.ico");
            this.imlTasks.Images.SetKeyName(2, "");
            // 
            // treeListColumn17
            // 
            this.treeListColumn17.Caption = "Mismatch in WBS Identifier";
            this.treeListColumn17.ColumnEdit = this.rpiImage;
            this.treeListColumn17.FieldName = "TYPE2";
            this.treeListColumn17.Name = "treeListColumn17";
            this.treeListColumn17.OptionsColumn.AllowEdit = false;
            this.treeListColumn17.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn17.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn17.Visible = true;
            this.treeListColumn17.VisibleIndex = 2;
            this.treeListColumn17.Width = 50;
            // 
            // treeListColumn18
            // 
            this.treeListColumn18.Caption = "Mismatch in Forecasted Start Date";
            this.treeListColumn18.ColumnEdit = this.rpiImage;
            this.treeListColumn18.FieldName = "TYPE3";
            this.treeListColumn18.Name = "treeListColumn18";
            this.treeListColumn18.OptionsColumn.AllowEdit = false;
            this.treeListColumn18.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn18.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn18.Visible = true;
            this.treeListColumn18.VisibleIndex = 3;
            this.treeListColumn18.Width = 50;
            // 
            // treeListColumn23
            // 
            this.treeListColumn23.Caption = "Mismatch in Forecasted Finish Date";
            this.treeListColumn23.ColumnEdit = this.rpiImage;
            this.treeListColumn23.FieldName = "TYPE31";
            this.treeListColumn23.Name = "treeListColumn23";
            this.treeListColumn23.OptionsColumn.AllowEdit = false;
            this.treeListColumn23.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn23.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn23.Visible = true;
            this.treeListColumn23.VisibleIndex = 4;
            this.treeListColumn23.Width = 50;
            // 
            // treeListColumn19
            // 
            this.treeListColumn19.Caption = "Mismatch in Task Name";
            this.treeListColumn19.ColumnEdit = this.rpiImage;
            this.treeListColumn19.FieldName = "TYPE4";
            this.treeListColumn19.Name = "treeListColumn19";
            this.treeListColumn19.OptionsColumn.AllowEdit = false;
            this.treeListColumn19.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn19.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn19.Visible = true;
            this.treeListColumn19.VisibleIndex = 5;
            this.treeListColumn19.Width = 50;
            // 
            // treeListColumn20
            // 
            this.treeListColumn20.Caption = "Mismatch in Task Indentation Level";
            this.treeListColumn20.ColumnEdit = this.rpiImage;
            this.treeListColumn20.FieldName = "TYPE5";
            this.treeListColumn20.Name = "treeListColumn20";
            this.treeListColumn20.OptionsColumn.AllowEdit = false;
            this.treeListColumn20.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn20.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn20.Width = 23;
            // 
            // treeListColumn21
            // 
            this.treeListColumn21.Caption = "Mismatch in Predecessor Task";
            this.treeListColumn21.ColumnEdit = this.rpiImage;
            this.treeListColumn21.FieldName = "TYPE6";
            this.treeListColumn21.Name = "treeListColumn21";
            this.treeListColumn21.OptionsColumn.AllowEdit = false;
            this.treeListColumn21.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn21.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn21.Visible = true;
            this.treeListColumn21.VisibleIndex = 10;
            this.treeListColumn21.Width = 50;
            // 
            // treeListColumn24
            // 
            this.treeListColumn24.Caption = "Mismatch in Successor Task";
            this.treeListColumn24.ColumnEdit = this.rpiImage;
            this.treeListColumn24.FieldName = "TYPE61";
            this.treeListColumn24.Name = "treeListColumn24";
            this.treeListColumn24.OptionsColumn.AllowEdit = false;
            this.treeListColumn24.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn24.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn24.Visible = true;
            this.treeListColumn24.VisibleIndex = 6;
            this.treeListColumn24.Width = 50;
            // 
            // treeListColumn7
            // 
            this.treeListColumn7.Caption = "Mismatch in Interim Dates";
            this.treeListColumn7.ColumnEdit = this.rpiImage;
            this.treeListColumn7.FieldName = "TYPE8";
            this.treeListColumn7.Name = "treeListColumn7";
            this.treeListColumn7.OptionsColumn.AllowEdit = false;
            this.treeListColumn7.OptionsColumn.AllowMove = false;
            this.treeListColumn7.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn7.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn7.Visible = true;
            this.treeListColumn7.VisibleIndex = 8;
            this.treeListColumn7.Width = 50;
            // 
            // treeListColumn22
            // 
            this.treeListColumn22.Caption = "Mismatch in Parent Task Identifier";
            this.treeListColumn22.ColumnEdit = this.rpiImage;
            this.treeListColumn22.FieldName = "TYPE7";
            this.treeListColumn22.Name = "treeListColumn22";
            this.treeListColumn22.OptionsColumn.AllowEdit = false;
            this.treeListColumn22.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn22.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn22.Visible = true;
            this.treeListColumn22.VisibleIndex = 9;
            this.treeListColumn22.Width = 50;
            // 
            // treeListColumn5
            // 
            this.treeListColumn5.Caption = "Forecasted Start Date";
            this.treeListColumn5.FieldName = "SCH_START_DATE";
            this.treeListColumn5.Name = "treeListColumn5";
            this.treeListColumn5.OptionsColumn.AllowEdit = false;
            this.treeListColumn5.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn5.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn5.Visible = true;
            this.treeListColumn5.VisibleIndex = 13;
            this.treeListColumn5.Width = 132;
            // 
            // treeListColumn13
            // 
            this.treeListColumn13.Caption = "Start Date Constraints";
            this.treeListColumn13.FieldName = "START_DATE_CONSTRAINT";
            this.treeListColumn13.Name = "treeListColumn13";
            this.treeListColumn13.OptionsColumn.AllowEdit = false;
            this.treeListColumn13.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn13.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn6
            // 
            this.treeListColumn6.Caption = "Forecasted Finish Date";
            this.treeListColumn6.FieldName = "SCH_FINISH_DATE";
            this.treeListColumn6.Name = "treeListColumn6";
            this.treeListColumn6.OptionsColumn.AllowEdit = false;
            this.treeListColumn6.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn6.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn6.Visible = true;
            this.treeListColumn6.VisibleIndex = 14;
            this.treeListColumn6.Width = 104;
            // 
            // treeListColumn10
            // 
            this.treeListColumn10.Caption = "Remarks";
            this.treeListColumn10.FieldName = "REMARKS";
            this.treeListColumn10.Name = "treeListColumn10";
            this.treeListColumn10.OptionsColumn.AllowEdit = false;
            this.treeListColumn10.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn10.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn10.Visible = true;
            this.treeListColumn10.VisibleIndex = 15;
            // 
            // treeListColumn11
            // 
            this.treeListColumn11.Caption = "Is MileStone Task";
            this.treeListColumn11.FieldName = "IS_MILESTONE";
            this.treeListColumn11.Name = "treeListColumn11";
            this.treeListColumn11.OptionsColumn.AllowEdit = false;
            this.treeListColumn11.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn11.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn11.Width = 98;
            // 
            // treeListColumn12
            // 
            this.treeListColumn12.Caption = "Task Level";
            this.treeListColumn12.FieldName = "Task Level";
            this.treeListColumn12.Name = "treeListColumn12";
            this.treeListColumn12.OptionsColumn.AllowEdit = false;
            this.treeListColumn12.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn12.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumn12.Visible = true;
            this.treeListColumn12.VisibleIndex = 16;
            // 
            // frmExportToWBS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(722, 418);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.chkDelTask);
            this.Controls.Add(this.pnlShowHide);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportToWBS";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmExportToWBS_Load);
            this.VisibleChanged += new System.EventHandler(this.frmExportToWBS_VisibleChanged);
            this.btnSelectXLSfile.Click += new System.EventHandler(this.btnSelectXLSfile_Click);
            this.btnShowHide.Click += new System.EventHandler(this.btnShowHide_Click);
            this.tsbAdvanced.Click += new System.EventHandler(this.tsbAdvanced_Click);
            this.tsbClear.Click += new System.EventHandler(this.tsbClear_Click);
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            ((System.ComponentModel.ISupportInitialize)(this.rpiEWI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiProgress)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.pnlControls.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnlShowHide.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtlTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
