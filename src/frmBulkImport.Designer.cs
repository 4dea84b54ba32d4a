namespace ImportWizard
{
	partial class frmBulkImport
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtExcelFilePath;
		public System.Windows.Forms.Button btnExit;
		public System.Windows.Forms.Button btnClose;
		public System.Windows.Forms.Button btnImportToWrench;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnSelectXLSfile;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.OpenFileDialog ofdExcel;
		private DevExpress.XtraTreeList.TreeList xtlCustProperty;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchSlno;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchProperties;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchLink;
		private DevExpress.XtraTreeList.TreeList xtlExcelClone;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcSerialNo;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcExcelColumns;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrchField;
		private System.Windows.Forms.TabControl tabImport;
		private System.Windows.Forms.TabPage tpTasks;
		private System.Windows.Forms.TabPage tpDocs;
		private DevExpress.XtraTreeList.TreeList xtlDocumentPropeties;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSlNo;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWrenchDocProperties;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocLink;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocField;
		private DevExpress.XtraTreeList.TreeList xtlDocExcelClone;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn11;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn12;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
		private System.Windows.Forms.Button btnSaveLink;
		private System.Windows.Forms.TextBox txtLinkName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cboExcelColumns;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private DevExpress.XtraTreeList.TreeList xtlTaskCustProperty;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchCustomSlno;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchCustomCaption;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchCustomLink;
		private DevExpress.XtraTreeList.Columns.TreeListColumn xtlcWrnchCustomField;
		private System.Windows.Forms.Label label9;
		private DevExpress.XtraTreeList.TreeList xtlDocumentCustomPropeties;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWrenchDocCustomSlno;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWrenchDocCustomCaption;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWrenchDocCustomLink;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWrenchDocCustomField;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpoWrenchLinkTaskCombo;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpoWrenchCustomLinkTaskCombo;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpoWrenchLinkDocCombo;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpoWrenchCustomLinkDocCombo;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox cboLinksSaved;
		private System.Windows.Forms.Button btnLinkDelete;
		private System.Windows.Forms.Button btnAutoLink;
		private System.Windows.Forms.ToolTip tlpAutoLink;
		private System.Windows.Forms.Button btnLinkLoad;

		/// <summary>
		/// Clean up any resources being used.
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBulkImport));
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnAutoLink = new System.Windows.Forms.Button();
			this.btnLinkDelete = new System.Windows.Forms.Button();
			this.btnLinkLoad = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.cboLinksSaved = new System.Windows.Forms.ComboBox();
			this.cboExcelColumns = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtLinkName = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.btnSelectXLSfile = new System.Windows.Forms.Button();
			this.txtExcelFilePath = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnImportToWrench = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.ofdExcel = new System.Windows.Forms.OpenFileDialog();
			this.xtlCustProperty = new DevExpress.XtraTreeList.TreeList();
			this.xtlcWrnchSlno = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlcWrnchProperties = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlcWrnchLink = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.rpoWrenchLinkTaskCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.xtlcWrchField = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlExcelClone = new DevExpress.XtraTreeList.TreeList();
			this.xtlcSerialNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlcExcelColumns = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tabImport = new System.Windows.Forms.TabControl();
			this.tpTasks = new System.Windows.Forms.TabPage();
			this.xtlTaskCustProperty = new DevExpress.XtraTreeList.TreeList();
			this.xtlcWrnchCustomSlno = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlcWrnchCustomCaption = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlcWrnchCustomLink = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.rpoWrenchCustomLinkTaskCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.xtlcWrnchCustomField = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.label8 = new System.Windows.Forms.Label();
			this.tpDocs = new System.Windows.Forms.TabPage();
			this.xtlDocumentCustomPropeties = new DevExpress.XtraTreeList.TreeList();
			this.tlcWrenchDocCustomSlno = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcWrenchDocCustomCaption = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcWrenchDocCustomLink = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.rpoWrenchCustomLinkDocCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.tlcWrenchDocCustomField = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.label9 = new System.Windows.Forms.Label();
			this.xtlDocumentPropeties = new DevExpress.XtraTreeList.TreeList();
			this.tlcSlNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcWrenchDocProperties = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcDocLink = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.rpoWrenchLinkDocCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.tlcDocField = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.xtlDocExcelClone = new DevExpress.XtraTreeList.TreeList();
			this.treeListColumn11 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn12 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.btnSaveLink = new System.Windows.Forms.Button();
			this.components = new System.ComponentModel.Container();
			this.tlpAutoLink = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlCustProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchLinkTaskCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlExcelClone)).BeginInit();
			this.tabImport.SuspendLayout();
			this.tpTasks.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlTaskCustProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchCustomLinkTaskCombo)).BeginInit();
			this.tpDocs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlDocumentCustomPropeties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchCustomLinkDocCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlDocumentPropeties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchLinkDocCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlDocExcelClone)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnAutoLink);
			this.groupBox1.Controls.Add(this.btnLinkDelete);
			this.groupBox1.Controls.Add(this.btnLinkLoad);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.cboLinksSaved);
			this.groupBox1.Controls.Add(this.cboExcelColumns);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.txtLinkName);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.btnSelectXLSfile);
			this.groupBox1.Controls.Add(this.txtExcelFilePath);
			this.groupBox1.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnAutoLink
			// 
			resources.ApplyResources(this.btnAutoLink, "btnAutoLink");
			this.btnAutoLink.Name = "btnAutoLink";
			this.tlpAutoLink.SetToolTip(this.btnAutoLink, resources.GetString("btnAutoLink.ToolTip"));
			this.btnAutoLink.Click += new System.EventHandler(this.btnAutoLink_Click);
			// 
			// btnLinkDelete
			// 
			resources.ApplyResources(this.btnLinkDelete, "btnLinkDelete");
			this.btnLinkDelete.Name = "btnLinkDelete";
			this.btnLinkDelete.Click += new System.EventHandler(this.btnLinkDelete_Click);
			// 
			// btnLinkLoad
			// 
			resources.ApplyResources(this.btnLinkLoad, "btnLinkLoad");
			this.btnLinkLoad.Name = "btnLinkLoad";
			this.btnLinkLoad.Click += new System.EventHandler(this.btnLinkLoad_Click);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// cboLinksSaved
			// 
			this.cboLinksSaved.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLinksSaved.FormattingEnabled = true;
			resources.ApplyResources(this.cboLinksSaved, "cboLinksSaved");
			this.cboLinksSaved.Name = "cboLinksSaved";
			this.cboLinksSaved.SelectedIndexChanged += new System.EventHandler(this.cboLinksSaved_SelectedIndexChanged);
			// 
			// cboExcelColumns
			// 
			this.cboExcelColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboExcelColumns.FormattingEnabled = true;
			resources.ApplyResources(this.cboExcelColumns, "cboExcelColumns");
			this.cboExcelColumns.Name = "cboExcelColumns";
			this.cboExcelColumns.SelectedIndexChanged += new System.EventHandler(this.cboExcelColumns_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// txtLinkName
			// 
			resources.ApplyResources(this.txtLinkName, "txtLinkName");
			this.txtLinkName.Name = "txtLinkName";
			this.txtLinkName.TextChanged += new System.EventHandler(this.txtLinkName_TextChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// btnSelectXLSfile
			// 
			resources.ApplyResources(this.btnSelectXLSfile, "btnSelectXLSfile");
			this.btnSelectXLSfile.Name = "btnSelectXLSfile";
			this.btnSelectXLSfile.Click += new System.EventHandler(this.btnSelectXLSfile_Click);
			// 
			// txtExcelFilePath
			// 
			resources.ApplyResources(this.txtExcelFilePath, "txtExcelFilePath");
			this.txtExcelFilePath.Name = "txtExcelFilePath";
			this.txtExcelFilePath.ReadOnly = true;
			this.txtExcelFilePath.TextChanged += new System.EventHandler(this.txtExcelFilePath_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnImportToWrench
			// 
			this.btnImportToWrench.BackColor = System.Drawing.SystemColors.Control;
			this.btnImportToWrench.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnImportToWrench, "btnImportToWrench");
			this.btnImportToWrench.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnImportToWrench.Name = "btnImportToWrench";
			this.btnImportToWrench.UseVisualStyleBackColor = false;
			this.btnImportToWrench.Click += new System.EventHandler(this.btnImportToWrench_Click);
			// 
			// btnExit
			// 
			this.btnExit.BackColor = System.Drawing.SystemColors.Control;
			this.btnExit.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnExit, "btnExit");
			this.btnExit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnExit.Name = "btnExit";
			this.btnExit.UseVisualStyleBackColor = false;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.SystemColors.Control;
			this.btnClose.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = false;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// xtlCustProperty
			// 
			this.xtlCustProperty.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.xtlcWrnchSlno,
			this.xtlcWrnchProperties,
			this.xtlcWrnchLink,
			this.xtlcWrchField});
			resources.ApplyResources(this.xtlCustProperty, "xtlCustProperty");
			this.xtlCustProperty.Name = "xtlCustProperty";
			this.xtlCustProperty.OptionsBehavior.AutoMoveRowFocus = true;
			this.xtlCustProperty.OptionsMenu.EnableColumnMenu = false;
			this.xtlCustProperty.OptionsMenu.EnableFooterMenu = false;
			this.xtlCustProperty.OptionsSelection.MultiSelect = true;
			this.xtlCustProperty.OptionsView.ShowRoot = false;
			this.xtlCustProperty.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.rpoWrenchLinkTaskCombo});
			this.xtlCustProperty.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.xtlCustProperty_CellValueChanged);
			this.xtlCustProperty.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Linkable_TreeList_KeyDown);
			// 
			// xtlcWrnchSlno
			// 
			resources.ApplyResources(this.xtlcWrnchSlno, "xtlcWrnchSlno");
			this.xtlcWrnchSlno.FieldName = "SL_NO";
			this.xtlcWrnchSlno.Name = "xtlcWrnchSlno";
			this.xtlcWrnchSlno.OptionsColumn.AllowEdit = false;
			this.xtlcWrnchSlno.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlcWrnchProperties
			// 
			resources.ApplyResources(this.xtlcWrnchProperties, "xtlcWrnchProperties");
			this.xtlcWrnchProperties.FieldName = "CAPTION";
			this.xtlcWrnchProperties.Name = "xtlcWrnchProperties";
			this.xtlcWrnchProperties.OptionsColumn.AllowEdit = false;
			this.xtlcWrnchProperties.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlcWrnchLink
			// 
			resources.ApplyResources(this.xtlcWrnchLink, "xtlcWrnchLink");
			this.xtlcWrnchLink.ColumnEdit = this.rpoWrenchLinkTaskCombo;
			this.xtlcWrnchLink.FieldName = "LINK";
			this.xtlcWrnchLink.Name = "xtlcWrnchLink";
			this.xtlcWrnchLink.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// rpoWrenchLinkTaskCombo
			// 
			resources.ApplyResources(this.rpoWrenchLinkTaskCombo, "rpoWrenchLinkTaskCombo");
			this.rpoWrenchLinkTaskCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpoWrenchLinkTaskCombo.Buttons"))))});
			this.rpoWrenchLinkTaskCombo.HideSelection = false;
			this.rpoWrenchLinkTaskCombo.ImmediatePopup = true;
			this.rpoWrenchLinkTaskCombo.Name = "rpoWrenchLinkTaskCombo";
			this.rpoWrenchLinkTaskCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.rpoWrenchLinkTaskCombo.Enter += new System.EventHandler(this.RepositaryCombo_Focused);
			// 
			// xtlcWrchField
			// 
			resources.ApplyResources(this.xtlcWrchField, "xtlcWrchField");
			this.xtlcWrchField.FieldName = "FIELD_NAME";
			this.xtlcWrchField.Name = "xtlcWrchField";
			this.xtlcWrchField.OptionsColumn.AllowEdit = false;
			this.xtlcWrchField.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlExcelClone
			// 
			this.xtlExcelClone.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.xtlcSerialNo,
			this.xtlcExcelColumns});
			resources.ApplyResources(this.xtlExcelClone, "xtlExcelClone");
			this.xtlExcelClone.Name = "xtlExcelClone";
			this.xtlExcelClone.OptionsBehavior.AutoFocusNewNode = true;
			this.xtlExcelClone.OptionsBehavior.AutoMoveRowFocus = true;
			this.xtlExcelClone.OptionsMenu.EnableColumnMenu = false;
			this.xtlExcelClone.OptionsMenu.EnableFooterMenu = false;
			this.xtlExcelClone.OptionsView.ShowRoot = false;
			// 
			// xtlcSerialNo
			// 
			resources.ApplyResources(this.xtlcSerialNo, "xtlcSerialNo");
			this.xtlcSerialNo.FieldName = "SL_NO";
			this.xtlcSerialNo.Name = "xtlcSerialNo";
			this.xtlcSerialNo.OptionsColumn.AllowEdit = false;
			this.xtlcSerialNo.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlcExcelColumns
			// 
			resources.ApplyResources(this.xtlcExcelColumns, "xtlcExcelColumns");
			this.xtlcExcelColumns.FieldName = "EXCEL_COLUMN_CAPTION";
			this.xtlcExcelColumns.Name = "xtlcExcelColumns";
			this.xtlcExcelColumns.OptionsColumn.AllowEdit = false;
			this.xtlcExcelColumns.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// tabImport
			// 
			this.tabImport.Controls.Add(this.tpTasks);
			this.tabImport.Controls.Add(this.tpDocs);
			resources.ApplyResources(this.tabImport, "tabImport");
			this.tabImport.Name = "tabImport";
			this.tabImport.SelectedIndex = 0;
			this.tabImport.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			// 
			// tpTasks
			// 
			this.tpTasks.Controls.Add(this.xtlTaskCustProperty);
			this.tpTasks.Controls.Add(this.label8);
			this.tpTasks.Controls.Add(this.xtlCustProperty);
			this.tpTasks.Controls.Add(this.xtlExcelClone);
			this.tpTasks.Controls.Add(this.label3);
			this.tpTasks.Controls.Add(this.label2);
			resources.ApplyResources(this.tpTasks, "tpTasks");
			this.tpTasks.Name = "tpTasks";
			// 
			// xtlTaskCustProperty
			// 
			this.xtlTaskCustProperty.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.xtlcWrnchCustomSlno,
			this.xtlcWrnchCustomCaption,
			this.xtlcWrnchCustomLink,
			this.xtlcWrnchCustomField});
			resources.ApplyResources(this.xtlTaskCustProperty, "xtlTaskCustProperty");
			this.xtlTaskCustProperty.Name = "xtlTaskCustProperty";
			this.xtlTaskCustProperty.OptionsMenu.EnableColumnMenu = false;
			this.xtlTaskCustProperty.OptionsMenu.EnableFooterMenu = false;
			this.xtlTaskCustProperty.OptionsSelection.MultiSelect = true;
			this.xtlTaskCustProperty.OptionsView.ShowRoot = false;
			this.xtlTaskCustProperty.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.rpoWrenchCustomLinkTaskCombo});
			this.xtlTaskCustProperty.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.xtlCustProperty_CellValueChanged);
			this.xtlTaskCustProperty.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Linkable_TreeList_KeyDown);
			// 
			// xtlcWrnchCustomSlno
			// 
			resources.ApplyResources(this.xtlcWrnchCustomSlno, "xtlcWrnchCustomSlno");
			this.xtlcWrnchCustomSlno.FieldName = "SL_NO";
			this.xtlcWrnchCustomSlno.Name = "xtlcWrnchCustomSlno";
			this.xtlcWrnchCustomSlno.OptionsColumn.AllowEdit = false;
			this.xtlcWrnchCustomSlno.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlcWrnchCustomCaption
			// 
			resources.ApplyResources(this.xtlcWrnchCustomCaption, "xtlcWrnchCustomCaption");
			this.xtlcWrnchCustomCaption.FieldName = "CAPTION";
			this.xtlcWrnchCustomCaption.Name = "xtlcWrnchCustomCaption";
			this.xtlcWrnchCustomCaption.OptionsColumn.AllowEdit = false;
			this.xtlcWrnchCustomCaption.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlcWrnchCustomLink
			// 
			resources.ApplyResources(this.xtlcWrnchCustomLink, "xtlcWrnchCustomLink");
			this.xtlcWrnchCustomLink.ColumnEdit = this.rpoWrenchCustomLinkTaskCombo;
			this.xtlcWrnchCustomLink.FieldName = "LINK";
			this.xtlcWrnchCustomLink.Name = "xtlcWrnchCustomLink";
			this.xtlcWrnchCustomLink.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// rpoWrenchCustomLinkTaskCombo
			// 
			resources.ApplyResources(this.rpoWrenchCustomLinkTaskCombo, "rpoWrenchCustomLinkTaskCombo");
			this.rpoWrenchCustomLinkTaskCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpoWrenchCustomLinkTaskCombo.Buttons"))))});
			this.rpoWrenchCustomLinkTaskCombo.Name = "rpoWrenchCustomLinkTaskCombo";
			this.rpoWrenchCustomLinkTaskCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.rpoWrenchCustomLinkTaskCombo.Enter += new System.EventHandler(this.RepositaryCombo_Focused);
			// 
			// xtlcWrnchCustomField
			// 
			resources.ApplyResources(this.xtlcWrnchCustomField, "xtlcWrnchCustomField");
			this.xtlcWrnchCustomField.FieldName = "FIELD_NAME";
			this.xtlcWrnchCustomField.Name = "xtlcWrnchCustomField";
			this.xtlcWrnchCustomField.OptionsColumn.AllowEdit = false;
			this.xtlcWrnchCustomField.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// label8
			// 
			this.label8.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// tpDocs
			// 
			this.tpDocs.Controls.Add(this.xtlDocumentCustomPropeties);
			this.tpDocs.Controls.Add(this.label9);
			this.tpDocs.Controls.Add(this.xtlDocumentPropeties);
			this.tpDocs.Controls.Add(this.xtlDocExcelClone);
			this.tpDocs.Controls.Add(this.label4);
			this.tpDocs.Controls.Add(this.label5);
			resources.ApplyResources(this.tpDocs, "tpDocs");
			this.tpDocs.Name = "tpDocs";
			// 
			// xtlDocumentCustomPropeties
			// 
			this.xtlDocumentCustomPropeties.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.tlcWrenchDocCustomSlno,
			this.tlcWrenchDocCustomCaption,
			this.tlcWrenchDocCustomLink,
			this.tlcWrenchDocCustomField});
			resources.ApplyResources(this.xtlDocumentCustomPropeties, "xtlDocumentCustomPropeties");
			this.xtlDocumentCustomPropeties.Name = "xtlDocumentCustomPropeties";
			this.xtlDocumentCustomPropeties.OptionsMenu.EnableColumnMenu = false;
			this.xtlDocumentCustomPropeties.OptionsMenu.EnableFooterMenu = false;
			this.xtlDocumentCustomPropeties.OptionsSelection.MultiSelect = true;
			this.xtlDocumentCustomPropeties.OptionsView.ShowRoot = false;
			this.xtlDocumentCustomPropeties.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.rpoWrenchCustomLinkDocCombo});
			this.xtlDocumentCustomPropeties.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.xtlDocumentPropeties_CellValueChanged);
			this.xtlDocumentCustomPropeties.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Linkable_TreeList_KeyDown);
			// 
			// tlcWrenchDocCustomSlno
			// 
			resources.ApplyResources(this.tlcWrenchDocCustomSlno, "tlcWrenchDocCustomSlno");
			this.tlcWrenchDocCustomSlno.FieldName = "SL_NO";
			this.tlcWrenchDocCustomSlno.Name = "tlcWrenchDocCustomSlno";
			this.tlcWrenchDocCustomSlno.OptionsColumn.AllowEdit = false;
			this.tlcWrenchDocCustomSlno.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// tlcWrenchDocCustomCaption
			// 
			resources.ApplyResources(this.tlcWrenchDocCustomCaption, "tlcWrenchDocCustomCaption");
			this.tlcWrenchDocCustomCaption.FieldName = "CAPTION";
			this.tlcWrenchDocCustomCaption.Name = "tlcWrenchDocCustomCaption";
			this.tlcWrenchDocCustomCaption.OptionsColumn.AllowEdit = false;
			this.tlcWrenchDocCustomCaption.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// tlcWrenchDocCustomLink
			// 
			resources.ApplyResources(this.tlcWrenchDocCustomLink, "tlcWrenchDocCustomLink");
			this.tlcWrenchDocCustomLink.ColumnEdit = this.rpoWrenchCustomLinkDocCombo;
			this.tlcWrenchDocCustomLink.FieldName = "LINK";
			this.tlcWrenchDocCustomLink.Name = "tlcWrenchDocCustomLink";
			this.tlcWrenchDocCustomLink.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// rpoWrenchCustomLinkDocCombo
			// 
			resources.ApplyResources(this.rpoWrenchCustomLinkDocCombo, "rpoWrenchCustomLinkDocCombo");
			this.rpoWrenchCustomLinkDocCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpoWrenchCustomLinkDocCombo.Buttons"))))});
			this.rpoWrenchCustomLinkDocCombo.Name = "rpoWrenchCustomLinkDocCombo";
			this.rpoWrenchCustomLinkDocCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.rpoWrenchCustomLinkDocCombo.Enter += new System.EventHandler(this.RepositaryCombo_Focused);
			// 
			// tlcWrenchDocCustomField
			// 
			resources.ApplyResources(this.tlcWrenchDocCustomField, "tlcWrenchDocCustomField");
			this.tlcWrenchDocCustomField.FieldName = "FIELD_NAME";
			this.tlcWrenchDocCustomField.Name = "tlcWrenchDocCustomField";
			this.tlcWrenchDocCustomField.OptionsColumn.AllowEdit = false;
			this.tlcWrenchDocCustomField.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// label9
			// 
			this.label9.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// xtlDocumentPropeties
			// 
			this.xtlDocumentPropeties.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.tlcSlNo,
			this.tlcWrenchDocProperties,
			this.tlcDocLink,
			this.tlcDocField});
			resources.ApplyResources(this.xtlDocumentPropeties, "xtlDocumentPropeties");
			this.xtlDocumentPropeties.Name = "xtlDocumentPropeties";
			this.xtlDocumentPropeties.OptionsMenu.EnableColumnMenu = false;
			this.xtlDocumentPropeties.OptionsMenu.EnableFooterMenu = false;
			this.xtlDocumentPropeties.OptionsSelection.MultiSelect = true;
			this.xtlDocumentPropeties.OptionsView.ShowRoot = false;
			this.xtlDocumentPropeties.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.rpoWrenchLinkDocCombo});
			this.xtlDocumentPropeties.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.xtlDocumentPropeties_CellValueChanged);
			this.xtlDocumentPropeties.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Linkable_TreeList_KeyDown);
			// 
			// tlcSlNo
			// 
			resources.ApplyResources(this.tlcSlNo, "tlcSlNo");
			this.tlcSlNo.FieldName = "SL_NO";
			this.tlcSlNo.Name = "tlcSlNo";
			this.tlcSlNo.OptionsColumn.AllowEdit = false;
			this.tlcSlNo.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// tlcWrenchDocProperties
			// 
			resources.ApplyResources(this.tlcWrenchDocProperties, "tlcWrenchDocProperties");
			this.tlcWrenchDocProperties.FieldName = "CAPTION";
			this.tlcWrenchDocProperties.Name = "tlcWrenchDocProperties";
			this.tlcWrenchDocProperties.OptionsColumn.AllowEdit = false;
			this.tlcWrenchDocProperties.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// tlcDocLink
			// 
			resources.ApplyResources(this.tlcDocLink, "tlcDocLink");
			this.tlcDocLink.ColumnEdit = this.rpoWrenchLinkDocCombo;
			this.tlcDocLink.FieldName = "LINK";
			this.tlcDocLink.Name = "tlcDocLink";
			this.tlcDocLink.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// rpoWrenchLinkDocCombo
			// 
			resources.ApplyResources(this.rpoWrenchLinkDocCombo, "rpoWrenchLinkDocCombo");
			this.rpoWrenchLinkDocCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpoWrenchLinkDocCombo.Buttons"))))});
			this.rpoWrenchLinkDocCombo.Name = "rpoWrenchLinkDocCombo";
			this.rpoWrenchLinkDocCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.rpoWrenchLinkDocCombo.Enter += new System.EventHandler(this.RepositaryCombo_Focused);
			// 
			// tlcDocField
			// 
			resources.ApplyResources(this.tlcDocField, "tlcDocField");
			this.tlcDocField.FieldName = "FIELD_NAME";
			this.tlcDocField.Name = "tlcDocField";
			this.tlcDocField.OptionsColumn.AllowEdit = false;
			this.tlcDocField.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// xtlDocExcelClone
			// 
			this.xtlDocExcelClone.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.treeListColumn11,
			this.treeListColumn12});
			resources.ApplyResources(this.xtlDocExcelClone, "xtlDocExcelClone");
			this.xtlDocExcelClone.Name = "xtlDocExcelClone";
			this.xtlDocExcelClone.OptionsBehavior.AutoFocusNewNode = true;
			this.xtlDocExcelClone.OptionsBehavior.AutoMoveRowFocus = true;
			this.xtlDocExcelClone.OptionsMenu.EnableColumnMenu = false;
			this.xtlDocExcelClone.OptionsMenu.EnableFooterMenu = false;
			this.xtlDocExcelClone.OptionsView.ShowRoot = false;
			// 
			// treeListColumn11
			// 
			resources.ApplyResources(this.treeListColumn11, "treeListColumn11");
			this.treeListColumn11.FieldName = "SL_NO";
			this.treeListColumn11.Name = "treeListColumn11";
			this.treeListColumn11.OptionsColumn.AllowEdit = false;
			this.treeListColumn11.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn12
			// 
			resources.ApplyResources(this.treeListColumn12, "treeListColumn12");
			this.treeListColumn12.FieldName = "EXCEL_COLUMN_CAPTION";
			this.treeListColumn12.Name = "treeListColumn12";
			this.treeListColumn12.OptionsColumn.AllowEdit = false;
			this.treeListColumn12.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// treeListColumn1
			// 
			resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
			this.treeListColumn1.FieldName = "SL_NO";
			this.treeListColumn1.Name = "treeListColumn1";
			this.treeListColumn1.OptionsColumn.AllowEdit = false;
			this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn2
			// 
			resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
			this.treeListColumn2.FieldName = "CAPTION";
			this.treeListColumn2.Name = "treeListColumn2";
			this.treeListColumn2.OptionsColumn.AllowEdit = false;
			this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn3
			// 
			resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
			this.treeListColumn3.FieldName = "LINK";
			this.treeListColumn3.Name = "treeListColumn3";
			this.treeListColumn3.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn4
			// 
			resources.ApplyResources(this.treeListColumn4, "treeListColumn4");
			this.treeListColumn4.FieldName = "FIELD_NAME";
			this.treeListColumn4.Name = "treeListColumn4";
			this.treeListColumn4.OptionsColumn.AllowEdit = false;
			this.treeListColumn4.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn5
			// 
			resources.ApplyResources(this.treeListColumn5, "treeListColumn5");
			this.treeListColumn5.FieldName = "SL_NO";
			this.treeListColumn5.Name = "treeListColumn5";
			this.treeListColumn5.OptionsColumn.AllowEdit = false;
			this.treeListColumn5.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// treeListColumn6
			// 
			resources.ApplyResources(this.treeListColumn6, "treeListColumn6");
			this.treeListColumn6.FieldName = "EXCEL_COLUMN_NAME";
			this.treeListColumn6.Name = "treeListColumn6";
			this.treeListColumn6.OptionsColumn.AllowEdit = false;
			this.treeListColumn6.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// btnSaveLink
			// 
			this.btnSaveLink.BackColor = System.Drawing.SystemColors.Control;
			this.btnSaveLink.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnSaveLink, "btnSaveLink");
			this.btnSaveLink.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnSaveLink.Name = "btnSaveLink";
			this.btnSaveLink.UseVisualStyleBackColor = false;
			this.btnSaveLink.Click += new System.EventHandler(this.btnSaveLink_Click);
			// 
			// frmBulkImport
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnSaveLink);
			this.Controls.Add(this.tabImport);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnImportToWrench);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBulkImport";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmBulkImport_Load);
			this.VisibleChanged += new System.EventHandler(this.frmBulkImport_VisibleChanged);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlCustProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchLinkTaskCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlExcelClone)).EndInit();
			this.tabImport.ResumeLayout(false);
			this.tpTasks.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.xtlTaskCustProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchCustomLinkTaskCombo)).EndInit();
			this.tpDocs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.xtlDocumentCustomPropeties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchCustomLinkDocCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlDocumentPropeties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rpoWrenchLinkDocCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xtlDocExcelClone)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
