/*
 * Builds the wizard form: eleven DevExpress wizard pages, shown in the order given to
 * Pages.AddRange, with resource-loaded layout and wired event handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Layout and BeginInit stay suspended until every control is configured, then resume
        /// together at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImportWizard));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
            this.wizardControl = new DevExpress.XtraWizard.WizardControl();
            this.wpWelcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.cbTemplate = new System.Windows.Forms.ComboBox();
            this.rbTemplate = new System.Windows.Forms.RadioButton();
            this.rbSelectedColumns = new System.Windows.Forms.RadioButton();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.wpPage2 = new DevExpress.XtraWizard.WizardPage();
            this.lblBatchImport = new System.Windows.Forms.Label();
            this.nudBatchesImport = new System.Windows.Forms.NumericUpDown();
            this.chkBatchWiseImport = new System.Windows.Forms.CheckBox();
            this.chkImportBySkippingErrors = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lnlGenerateTemp2 = new System.Windows.Forms.LinkLabel();
            this.lnlAdvance2 = new System.Windows.Forms.LinkLabel();
            this.txtFilePath2 = new System.Windows.Forms.TextBox();
            this.btnBrowseFile2 = new System.Windows.Forms.Button();
            this.btnProject2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtProject2 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.wpComplition = new DevExpress.XtraWizard.CompletionWizardPage();
            this.chkOpenfile = new System.Windows.Forms.CheckBox();
            this.lblErrorMessage = new System.Windows.Forms.Label();
            this.lnlFilepath = new System.Windows.Forms.LinkLabel();
            this.wpPage3 = new DevExpress.XtraWizard.WizardPage();
            this.label7 = new System.Windows.Forms.Label();
            this.lnlAdvance3 = new System.Windows.Forms.LinkLabel();
            this.btnBrowseFile3 = new System.Windows.Forms.Button();
            this.txtFilePath3 = new System.Windows.Forms.TextBox();
            this.btnProject3 = new System.Windows.Forms.Button();
            this.txtProject3 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.wpPage4 = new DevExpress.XtraWizard.WizardPage();
            this.lblPropNotUpdate = new System.Windows.Forms.Label();
            this.lblBatchUpdate = new System.Windows.Forms.Label();
            this.nudBatchesUpdate = new System.Windows.Forms.NumericUpDown();
            this.chkBatchWiseUpdate = new System.Windows.Forms.CheckBox();
            this.chkAcceptalldatefromExcel = new System.Windows.Forms.CheckBox();
            this.lblStatusTemp = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.chkUpdTaskName4 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.lnlAdvance4 = new System.Windows.Forms.LinkLabel();
            this.btnBrowseFile4 = new System.Windows.Forms.Button();
            this.txtFilePath4 = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btnProject4 = new System.Windows.Forms.Button();
            this.txtProject4 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.wpPage5 = new DevExpress.XtraWizard.WizardPage();
            this.prgsBarUpdateTask = new System.Windows.Forms.ProgressBar();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.pbrProgressBar = new System.Windows.Forms.ProgressBar();
            this.chkConclude = new System.Windows.Forms.CheckBox();
            this.lblStaticText = new System.Windows.Forms.Label();
            this.lblTotalProgress = new System.Windows.Forms.Label();
            this.chkDocumentsCustom = new System.Windows.Forms.CheckBox();
            this.chkTaskCustom = new System.Windows.Forms.CheckBox();
            this.chkDocuments = new System.Windows.Forms.CheckBox();
            this.chkInitial = new System.Windows.Forms.CheckBox();
            this.chkTasks = new System.Windows.Forms.CheckBox();
            this.chkLevel = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.wpPage6 = new DevExpress.XtraWizard.WizardPage();
            this.chkDelTask = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblValidationMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pgrsBar1 = new System.Windows.Forms.ProgressBar();
            this.label15 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.lnlDisplayWreScr = new System.Windows.Forms.LinkLabel();
            this.label14 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.lnlWriteExcel = new System.Windows.Forms.LinkLabel();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblValidation = new System.Windows.Forms.Label();
            this.wpPage7 = new DevExpress.XtraWizard.WizardPage();
            this.xtlAvaTasks7 = new DevExpress.XtraTreeList.TreeList();
            this.tlcSlNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcTaskID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcParentID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWBS_ID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TaskSelectColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rpiSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.tlcTaskName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcTaskCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSchStartDate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSchFinishDate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcActStartDate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcActFinishDate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcPercentage = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcGenoString = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcTaskRevNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDocNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDocGeno = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDocGenoString = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcBudgettedDur = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSystemGroupDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcAREA_DESCRIPTION = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSummary = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlSelTasks7 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn61 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn62 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn63 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn64 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn65 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.treeListColumn66 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn67 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn68 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn69 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn70 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn71 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn72 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn73 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn74 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn75 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn76 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn77 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn78 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn79 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn80 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn81 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnDeSelect7 = new System.Windows.Forms.Button();
            this.btnSelect7 = new System.Windows.Forms.Button();
            this.btnProjectID7 = new System.Windows.Forms.Button();
            this.txtProjectID7 = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.wpPage8 = new DevExpress.XtraWizard.WizardPage();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.grdSelCols8 = new DevExpress.XtraGrid.GridControl();
            this.gvSelCols = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdField2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdMandatory2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemMemoExEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.grdAvaCols8 = new DevExpress.XtraGrid.GridControl();
            this.gvTaskCols = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grdField1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdMandatory1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemMemoExEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.btnDeSelect8 = new System.Windows.Forms.Button();
            this.btnSelect8 = new System.Windows.Forms.Button();
            this.btnDeSelectAll8 = new System.Windows.Forms.Button();
            this.btnSelectAll8 = new System.Windows.Forms.Button();
            this.wpPage9 = new DevExpress.XtraWizard.WizardPage();
            this.btnBrowseFile9 = new System.Windows.Forms.Button();
            this.txtFilePath9 = new System.Windows.Forms.TextBox();
            this.grpBrowseFile9 = new System.Windows.Forms.GroupBox();
            this.wpPage10ExportPgrs = new DevExpress.XtraWizard.WizardPage();
            this.ExportPanel = new System.Windows.Forms.Panel();
            this.lblPercnt10 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.pgbrExport = new System.Windows.Forms.ProgressBar();
            this.chkWriting10 = new System.Windows.Forms.CheckBox();
            this.chkcbSecurity10 = new System.Windows.Forms.CheckBox();
            this.chkTaskDtls10 = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.wpWelcome.SuspendLayout();
            this.wpPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatchesImport)).BeginInit();
            this.wpComplition.SuspendLayout();
            this.wpPage3.SuspendLayout();
            this.wpPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatchesUpdate)).BeginInit();
            this.wpPage5.SuspendLayout();
            this.pnlProgress.SuspendLayout();
            this.wpPage6.SuspendLayout();
            this.panel1.SuspendLayout();
            this.wpPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAvaTasks7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlSelTasks7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            this.wpPage8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSelCols8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSelCols)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAvaCols8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTaskCols)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit2)).BeginInit();
            this.wpPage9.SuspendLayout();
            this.wpPage10ExportPgrs.SuspendLayout();
            this.ExportPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Controls.Add(this.wpWelcome);
            this.wizardControl.Controls.Add(this.wpPage2);
            this.wizardControl.Controls.Add(this.wpComplition);
            this.wizardControl.Controls.Add(this.wpPage3);
            this.wizardControl.Controls.Add(this.wpPage4);
            this.wizardControl.Controls.Add(this.wpPage5);
            this.wizardControl.Controls.Add(this.wpPage6);
            this.wizardControl.Controls.Add(this.wpPage7);
            this.wizardControl.Controls.Add(this.wpPage8);
            this.wizardControl.Controls.Add(this.wpPage9);
            this.wizardControl.Controls.Add(this.wpPage10ExportPgrs);
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.wpWelcome,
            this.wpPage2,
            this.wpPage3,
            this.wpPage4,
            this.wpPage5,
            this.wpPage6,
            this.wpPage7,
            this.wpPage8,
            this.wpPage9,
            this.wpPage10ExportPgrs,
            this.wpComplition});
            this.wizardControl.UseCancelButton = false;
            this.wizardControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizardControl_SelectedPageChanged);
            this.wizardControl.SelectedPageChanging += new DevExpress.XtraWizard.WizardPageChangingEventHandler(this.wizardControl_SelectedPageChanging);
            this.wizardControl.CancelClick += new System.ComponentModel.CancelEventHandler(this.wizardControl_CancelClick);
            this.wizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizardControl_FinishClick);
            this.wizardControl.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizardControl_NextClick);
            this.wizardControl.PrevClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizardControl_PrevClick);
            this.wizardControl.Click += new System.EventHandler(this.wizardControl_Click);
            // 
            // wpWelcome
            // 
            this.wpWelcome.Controls.Add(this.cbTemplate);
            this.wpWelcome.Controls.Add(this.rbTemplate);
            this.wpWelcome.Controls.Add(this.rbSelectedColumns);
            this.wpWelcome.Controls.Add(this.rbAll);
            resources.ApplyResources(this.wpWelcome, "wpWelcome");
            this.wpWelcome.Name = "wpWelcome";
            // 
            // cbTemplate
            // 
            this.cbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplate.FormattingEnabled = true;
            resources.ApplyResources(this.cbTemplate, "cbTemplate");
            this.cbTemplate.Name = "cbTemplate";
            // 
            // rbTemplate
            // 
            resources.ApplyResources(this.rbTemplate, "rbTemplate");
            this.rbTemplate.BackColor = System.Drawing.SystemColors.Window;
            this.rbTemplate.Name = "rbTemplate";
            this.rbTemplate.UseVisualStyleBackColor = false;
            this.rbTemplate.CheckedChanged += new System.EventHandler(this.rbTemplate_CheckedChanged);
            // 
            // rbSelectedColumns
            // 
            resources.ApplyResources(this.rbSelectedColumns, "rbSelectedColumns");
            this.rbSelectedColumns.BackColor = System.Drawing.SystemColors.Window;
            this.rbSelectedColumns.Name = "rbSelectedColumns";
            this.rbSelectedColumns.UseVisualStyleBackColor = false;
            this.rbSelectedColumns.CheckedChanged += new System.EventHandler(this.rbSelectedColumns_CheckedChanged);
            // 
            // rbAll
            // 
            resources.ApplyResources(this.rbAll, "rbAll");
            this.rbAll.BackColor = System.Drawing.SystemColors.Window;
            this.rbAll.Checked = true;
            this.rbAll.Name = "rbAll";
            this.rbAll.TabStop = true;
            this.rbAll.UseVisualStyleBackColor = false;
            this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // wpPage2
            // 
            this.wpPage2.Controls.Add(this.lblBatchImport);
            this.wpPage2.Controls.Add(this.nudBatchesImport);
            this.wpPage2.Controls.Add(this.chkBatchWiseImport);
            this.wpPage2.Controls.Add(this.chkImportBySkippingErrors);
            this.wpPage2.Controls.Add(this.label4);
            this.wpPage2.Controls.Add(this.label3);
            this.wpPage2.Controls.Add(this.lnlGenerateTemp2);
            this.wpPage2.Controls.Add(this.lnlAdvance2);
            this.wpPage2.Controls.Add(this.txtFilePath2);
            this.wpPage2.Controls.Add(this.btnBrowseFile2);
            this.wpPage2.Controls.Add(this.btnProject2);
            this.wpPage2.Controls.Add(this.label2);
            this.wpPage2.Controls.Add(this.txtProject2);
            this.wpPage2.Controls.Add(this.label1);
            resources.ApplyResources(this.wpPage2, "wpPage2");
            this.wpPage2.Name = "wpPage2";
            // 
            // lblBatchImport
            // 
            resources.ApplyResources(this.lblBatchImport, "lblBatchImport");
            this.lblBatchImport.Name = "lblBatchImport";
            // 
            // nudBatchesImport
            // 
            resources.ApplyResources(this.nudBatchesImport, "nudBatchesImport");
            this.nudBatchesImport.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudBatchesImport.Name = "nudBatchesImport";
            // 
            // chkBatchWiseImport
            // 
            resources.ApplyResources(this.chkBatchWiseImport, "chkBatchWiseImport");
            this.chkBatchWiseImport.Name = "chkBatchWiseImport";
            this.chkBatchWiseImport.UseVisualStyleBackColor = true;
            // 
            // chkImportBySkippingErrors
            // 
            resources.ApplyResources(this.chkImportBySkippingErrors, "chkImportBySkippingErrors");
            this.chkImportBySkippingErrors.BackColor = System.Drawing.Color.Transparent;
            this.chkImportBySkippingErrors.Name = "chkImportBySkippingErrors";
            this.chkImportBySkippingErrors.UseVisualStyleBackColor = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lnlGenerateTemp2
            // 
            resources.ApplyResources(this.lnlGenerateTemp2, "lnlGenerateTemp2");
            this.lnlGenerateTemp2.Name = "lnlGenerateTemp2";
            this.lnlGenerateTemp2.TabStop = true;
            this.lnlGenerateTemp2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlGenerateTemp2_LinkClicked);
            // 
            // lnlAdvance2
            // 
            resources.ApplyResources(this.lnlAdvance2, "lnlAdvance2");
            this.lnlAdvance2.Name = "lnlAdvance2";
            this.lnlAdvance2.TabStop = true;
            this.lnlAdvance2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlAdvance2_LinkClicked);
            this.lnlAdvance2.Click += new System.EventHandler(this.lnlAdvance2_Click);
            // 
            // txtFilePath2
            // 
            resources.ApplyResources(this.txtFilePath2, "txtFilePath2");
            this.txtFilePath2.Name = "txtFilePath2";
            this.txtFilePath2.ReadOnly = true;
            this.txtFilePath2.TextChanged += new System.EventHandler(this.txtFilePath2_TextChanged);
            // 
            // btnBrowseFile2
            // 
            resources.ApplyResources(this.btnBrowseFile2, "btnBrowseFile2");
            this.btnBrowseFile2.Name = "btnBrowseFile2";
            this.btnBrowseFile2.UseVisualStyleBackColor = true;
            this.btnBrowseFile2.Click += new System.EventHandler(this.btnBrowseFile2_Click);
            // 
            // btnProject2
            // 
            resources.ApplyResources(this.btnProject2, "btnProject2");
            this.btnProject2.Name = "btnProject2";
            this.btnProject2.UseVisualStyleBackColor = true;
            this.btnProject2.Click += new System.EventHandler(this.btnProject2_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtProject2
            // 
            resources.ApplyResources(this.txtProject2, "txtProject2");
            this.txtProject2.Name = "txtProject2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // wpComplition
            // 
            this.wpComplition.Controls.Add(this.chkOpenfile);
            this.wpComplition.Controls.Add(this.lblErrorMessage);
            this.wpComplition.Controls.Add(this.lnlFilepath);
            resources.ApplyResources(this.wpComplition, "wpComplition");
            this.wpComplition.Name = "wpComplition";
            // 
            // chkOpenfile
            // 
            resources.ApplyResources(this.chkOpenfile, "chkOpenfile");
            this.chkOpenfile.BackColor = System.Drawing.Color.Transparent;
            this.chkOpenfile.Checked = true;
            this.chkOpenfile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOpenfile.Name = "chkOpenfile";
            this.chkOpenfile.UseVisualStyleBackColor = false;
            // 
            // lblErrorMessage
            // 
            this.lblErrorMessage.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblErrorMessage, "lblErrorMessage");
            this.lblErrorMessage.Name = "lblErrorMessage";
            // 
            // lnlFilepath
            // 
            this.lnlFilepath.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lnlFilepath, "lnlFilepath");
            this.lnlFilepath.Name = "lnlFilepath";
            this.lnlFilepath.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlFilepath_LinkClicked);
            // 
            // wpPage3
            // 
            this.wpPage3.Controls.Add(this.label7);
            this.wpPage3.Controls.Add(this.lnlAdvance3);
            this.wpPage3.Controls.Add(this.btnBrowseFile3);
            this.wpPage3.Controls.Add(this.txtFilePath3);
            this.wpPage3.Controls.Add(this.btnProject3);
            this.wpPage3.Controls.Add(this.txtProject3);
            this.wpPage3.Controls.Add(this.label6);
            this.wpPage3.Controls.Add(this.label5);
            resources.ApplyResources(this.wpPage3, "wpPage3");
            this.wpPage3.Name = "wpPage3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // lnlAdvance3
            // 
            resources.ApplyResources(this.lnlAdvance3, "lnlAdvance3");
            this.lnlAdvance3.Name = "lnlAdvance3";
            this.lnlAdvance3.TabStop = true;
            this.lnlAdvance3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlAdvance3_LinkClicked);
            this.lnlAdvance3.Click += new System.EventHandler(this.lnlAdvance3_Click);
            // 
            // btnBrowseFile3
            // 
            resources.ApplyResources(this.btnBrowseFile3, "btnBrowseFile3");
            this.btnBrowseFile3.Name = "btnBrowseFile3";
            this.btnBrowseFile3.UseVisualStyleBackColor = true;
            this.btnBrowseFile3.Click += new System.EventHandler(this.btnBrowseFile3_Click);
            // 
            // txtFilePath3
            // 
            resources.ApplyResources(this.txtFilePath3, "txtFilePath3");
            this.txtFilePath3.Name = "txtFilePath3";
            this.txtFilePath3.ReadOnly = true;
            // 
            // btnProject3
            // 
            resources.ApplyResources(this.btnProject3, "btnProject3");
            this.btnProject3.Name = "btnProject3";
            this.btnProject3.UseVisualStyleBackColor = true;
            this.btnProject3.Click += new System.EventHandler(this.btnProject3_Click);
            // 
            // txtProject3
            // 
            resources.ApplyResources(this.txtProject3, "txtProject3");
            this.txtProject3.Name = "txtProject3";
            this.txtProject3.ReadOnly = true;
            this.txtProject3.Click += new System.EventHandler(this.txtProject3_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // wpPage4
            // 
            this.wpPage4.Controls.Add(this.lblPropNotUpdate);
            this.wpPage4.Controls.Add(this.lblBatchUpdate);
            this.wpPage4.Controls.Add(this.nudBatchesUpdate);
            this.wpPage4.Controls.Add(this.chkBatchWiseUpdate);
            this.wpPage4.Controls.Add(this.chkAcceptalldatefromExcel);
            this.wpPage4.Controls.Add(this.lblStatusTemp);
            this.wpPage4.Controls.Add(this.label18);
            this.wpPage4.Controls.Add(this.chkUpdTaskName4);
            this.wpPage4.Controls.Add(this.label10);
            this.wpPage4.Controls.Add(this.lnlAdvance4);
            this.wpPage4.Controls.Add(this.btnBrowseFile4);
            this.wpPage4.Controls.Add(this.txtFilePath4);
            this.wpPage4.Controls.Add(this.label9);
            this.wpPage4.Controls.Add(this.btnProject4);
            this.wpPage4.Controls.Add(this.txtProject4);
            this.wpPage4.Controls.Add(this.label8);
            resources.ApplyResources(this.wpPage4, "wpPage4");
            this.wpPage4.Name = "wpPage4";
            this.wpPage4.Click += new System.EventHandler(this.wpPage4_Click);
            // 
            // lblPropNotUpdate
            // 
            resources.ApplyResources(this.lblPropNotUpdate, "lblPropNotUpdate");
            this.lblPropNotUpdate.Name = "lblPropNotUpdate";
            // 
            // lblBatchUpdate
            // 
            resources.ApplyResources(this.lblBatchUpdate, "lblBatchUpdate");
            this.lblBatchUpdate.Name = "lblBatchUpdate";
            // 
            // nudBatchesUpdate
            // 
            resources.ApplyResources(this.nudBatchesUpdate, "nudBatchesUpdate");
            this.nudBatchesUpdate.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudBatchesUpdate.Name = "nudBatchesUpdate";
            // 
            // chkBatchWiseUpdate
            // 
            resources.ApplyResources(this.chkBatchWiseUpdate, "chkBatchWiseUpdate");
            this.chkBatchWiseUpdate.Name = "chkBatchWiseUpdate";
            this.chkBatchWiseUpdate.UseVisualStyleBackColor = true;
            // 
            // chkAcceptalldatefromExcel
            // 
            resources.ApplyResources(this.chkAcceptalldatefromExcel, "chkAcceptalldatefromExcel");
            this.chkAcceptalldatefromExcel.Name = "chkAcceptalldatefromExcel";
            this.chkAcceptalldatefromExcel.UseVisualStyleBackColor = true;
            // 
            // lblStatusTemp
            // 
            resources.ApplyResources(this.lblStatusTemp, "lblStatusTemp");
            this.lblStatusTemp.Name = "lblStatusTemp";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // chkUpdTaskName4
            // 
            resources.ApplyResources(this.chkUpdTaskName4, "chkUpdTaskName4");
            this.chkUpdTaskName4.Name = "chkUpdTaskName4";
            this.chkUpdTaskName4.UseVisualStyleBackColor = true;
            this.chkUpdTaskName4.CheckStateChanged += new System.EventHandler(this.chkUpdTaskName4_CheckStateChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // lnlAdvance4
            // 
            resources.ApplyResources(this.lnlAdvance4, "lnlAdvance4");
            this.lnlAdvance4.Name = "lnlAdvance4";
            this.lnlAdvance4.TabStop = true;
            this.lnlAdvance4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlAdvance4_LinkClicked);
            // 
            // btnBrowseFile4
            // 
            resources.ApplyResources(this.btnBrowseFile4, "btnBrowseFile4");
            this.btnBrowseFile4.Name = "btnBrowseFile4";
            this.btnBrowseFile4.UseVisualStyleBackColor = true;
            this.btnBrowseFile4.Click += new System.EventHandler(this.btnBrowseFile4_Click);
            // 
            // txtFilePath4
            // 
            resources.ApplyResources(this.txtFilePath4, "txtFilePath4");
            this.txtFilePath4.Name = "txtFilePath4";
            this.txtFilePath4.ReadOnly = true;
            this.txtFilePath4.TextChanged += new System.EventHandler(this.txtFilePath4_TextChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // btnProject4
            // 
            resources.ApplyResources(this.btnProject4, "btnProject4");
            this.btnProject4.Name = "btnProject4";
            this.btnProject4.UseVisualStyleBackColor = true;
            this.btnProject4.Click += new System.EventHandler(this.btnProject4_Click);
            // 
            // txtProject4
            // 
            resources.ApplyResources(this.txtProject4, "txtProject4");
            this.txtProject4.Name = "txtProject4";
            this.txtProject4.Click += new System.EventHandler(this.txtProject4_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // wpPage5
            // 
            this.wpPage5.Controls.Add(this.prgsBarUpdateTask);
            this.wpPage5.Controls.Add(this.pnlProgress);
            this.wpPage5.Controls.Add(this.label11);
            resources.ApplyResources(this.wpPage5, "wpPage5");
            this.wpPage5.Name = "wpPage5";
            // 
            // prgsBarUpdateTask
            // 
            resources.ApplyResources(this.prgsBarUpdateTask, "prgsBarUpdateTask");
            this.prgsBarUpdateTask.Name = "prgsBarUpdateTask";
            this.prgsBarUpdateTask.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // pnlProgress
            // 
            this.pnlProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProgress.Controls.Add(this.pbrProgressBar);
            this.pnlProgress.Controls.Add(this.chkConclude);
            this.pnlProgress.Controls.Add(this.lblStaticText);
            this.pnlProgress.Controls.Add(this.lblTotalProgress);
            this.pnlProgress.Controls.Add(this.chkDocumentsCustom);
            this.pnlProgress.Controls.Add(this.chkTaskCustom);
            this.pnlProgress.Controls.Add(this.chkDocuments);
            this.pnlProgress.Controls.Add(this.chkInitial);
            this.pnlProgress.Controls.Add(this.chkTasks);
            this.pnlProgress.Controls.Add(this.chkLevel);
            resources.ApplyResources(this.pnlProgress, "pnlProgress");
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.UseWaitCursor = true;
            // 
            // pbrProgressBar
            // 
            resources.ApplyResources(this.pbrProgressBar, "pbrProgressBar");
            this.pbrProgressBar.Name = "pbrProgressBar";
            this.pbrProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbrProgressBar.UseWaitCursor = true;
            // 
            // chkConclude
            // 
            resources.ApplyResources(this.chkConclude, "chkConclude");
            this.chkConclude.Name = "chkConclude";
            this.chkConclude.UseWaitCursor = true;
            // 
            // lblStaticText
            // 
            resources.ApplyResources(this.lblStaticText, "lblStaticText");
            this.lblStaticText.Name = "lblStaticText";
            this.lblStaticText.UseWaitCursor = true;
            // 
            // lblTotalProgress
            // 
            resources.ApplyResources(this.lblTotalProgress, "lblTotalProgress");
            this.lblTotalProgress.Name = "lblTotalProgress";
            this.lblTotalProgress.UseWaitCursor = true;
            // 
            // chkDocumentsCustom
            // 
            resources.ApplyResources(this.chkDocumentsCustom, "chkDocumentsCustom");
            this.chkDocumentsCustom.Name = "chkDocumentsCustom";
            this.chkDocumentsCustom.UseWaitCursor = true;
            // 
            // chkTaskCustom
            // 
            resources.ApplyResources(this.chkTaskCustom, "chkTaskCustom");
            this.chkTaskCustom.Name = "chkTaskCustom";
            this.chkTaskCustom.UseWaitCursor = true;
            // 
            // chkDocuments
            // 
            resources.ApplyResources(this.chkDocuments, "chkDocuments");
            this.chkDocuments.Name = "chkDocuments";
            this.chkDocuments.UseWaitCursor = true;
            // 
            // chkInitial
            // 
            resources.ApplyResources(this.chkInitial, "chkInitial");
            this.chkInitial.Name = "chkInitial";
            this.chkInitial.UseWaitCursor = true;
            // 
            // chkTasks
            // 
            resources.ApplyResources(this.chkTasks, "chkTasks");
            this.chkTasks.Name = "chkTasks";
            this.chkTasks.UseWaitCursor = true;
            // 
            // chkLevel
            // 
            resources.ApplyResources(this.chkLevel, "chkLevel");
            this.chkLevel.Name = "chkLevel";
            this.chkLevel.UseWaitCursor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // wpPage6
            // 
            this.wpPage6.Controls.Add(this.chkDelTask);
            this.wpPage6.Controls.Add(this.lblStatus);
            this.wpPage6.Controls.Add(this.lblValidationMessage);
            this.wpPage6.Controls.Add(this.panel1);
            this.wpPage6.Controls.Add(this.lblValidation);
            resources.ApplyResources(this.wpPage6, "wpPage6");
            this.wpPage6.Name = "wpPage6";
            // 
            // chkDelTask
            // 
            resources.ApplyResources(this.chkDelTask, "chkDelTask");
            this.chkDelTask.BackColor = System.Drawing.Color.Transparent;
            this.chkDelTask.Name = "chkDelTask";
            this.chkDelTask.UseVisualStyleBackColor = false;
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // lblValidationMessage
            // 
            resources.ApplyResources(this.lblValidationMessage, "lblValidationMessage");
            this.lblValidationMessage.Name = "lblValidationMessage";
            this.lblValidationMessage.UseWaitCursor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pgrsBar1);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.lnlDisplayWreScr);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.label16);
            this.panel1.Controls.Add(this.label17);
            this.panel1.Controls.Add(this.checkBox2);
            this.panel1.Controls.Add(this.lnlWriteExcel);
            this.panel1.Controls.Add(this.checkBox3);
            this.panel1.Controls.Add(this.checkBox4);
            this.panel1.Controls.Add(this.checkBox5);
            this.panel1.Controls.Add(this.checkBox6);
            this.panel1.Controls.Add(this.checkBox7);
            this.panel1.Controls.Add(this.progressBar1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.UseWaitCursor = true;
            // 
            // pgrsBar1
            // 
            resources.ApplyResources(this.pgrsBar1, "pgrsBar1");
            this.pgrsBar1.Name = "pgrsBar1";
            this.pgrsBar1.UseWaitCursor = true;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            this.label15.UseWaitCursor = true;
            this.label15.Click += new System.EventHandler(this.label15_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseWaitCursor = true;
            // 
            // lnlDisplayWreScr
            // 
            resources.ApplyResources(this.lnlDisplayWreScr, "lnlDisplayWreScr");
            this.lnlDisplayWreScr.BackColor = System.Drawing.Color.Transparent;
            this.lnlDisplayWreScr.Name = "lnlDisplayWreScr";
            this.lnlDisplayWreScr.TabStop = true;
            this.lnlDisplayWreScr.UseWaitCursor = true;
            this.lnlDisplayWreScr.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlDisplayWreScr_LinkClicked);
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            this.label14.UseWaitCursor = true;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            this.label16.UseWaitCursor = true;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            this.label17.UseWaitCursor = true;
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseWaitCursor = true;
            // 
            // lnlWriteExcel
            // 
            resources.ApplyResources(this.lnlWriteExcel, "lnlWriteExcel");
            this.lnlWriteExcel.BackColor = System.Drawing.Color.Transparent;
            this.lnlWriteExcel.Name = "lnlWriteExcel";
            this.lnlWriteExcel.TabStop = true;
            this.lnlWriteExcel.UseWaitCursor = true;
            this.lnlWriteExcel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlWriteExcel_LinkClicked);
            // 
            // checkBox3
            // 
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.UseWaitCursor = true;
            // 
            // checkBox4
            // 
            resources.ApplyResources(this.checkBox4, "checkBox4");
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.UseWaitCursor = true;
            // 
            // checkBox5
            // 
            resources.ApplyResources(this.checkBox5, "checkBox5");
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.UseWaitCursor = true;
            // 
            // checkBox6
            // 
            resources.ApplyResources(this.checkBox6, "checkBox6");
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.UseWaitCursor = true;
            // 
            // checkBox7
            // 
            resources.ApplyResources(this.checkBox7, "checkBox7");
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.UseWaitCursor = true;
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.UseWaitCursor = true;
            // 
            // lblValidation
            // 
            resources.ApplyResources(this.lblValidation, "lblValidation");
            this.lblValidation.Name = "lblValidation";
            // 
            // wpPage7
            // 
            this.wpPage7.Controls.Add(this.xtlAvaTasks7);
            this.wpPage7.Controls.Add(this.xtlSelTasks7);
            this.wpPage7.Controls.Add(this.btnDeSelect7);
            this.wpPage7.Controls.Add(this.btnSelect7);
            this.wpPage7.Controls.Add(this.btnProjectID7);
            this.wpPage7.Controls.Add(this.txtProjectID7);
            this.wpPage7.Controls.Add(this.label13);
            resources.ApplyResources(this.wpPage7, "wpPage7");
            this.wpPage7.Name = "wpPage7";
            // 
            // xtlAvaTasks7
            // 
            this.xtlAvaTasks7.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcSlNo,
            this.tlcTaskID,
            this.tlcParentID,
            this.tlcWBS_ID,
            this.TaskSelectColumn,
            this.tlcTaskName,
            this.tlcTaskCode,
            this.tlcSchStartDate,
            this.tlcSchFinishDate,
            this.tlcActStartDate,
            this.tlcActFinishDate,
            this.tlcPercentage,
            this.tlcGenoString,
            this.tlcTaskRevNo,
            this.tlcDocNo,
            this.tlcDocGeno,
            this.tlcDocGenoString,
            this.tlcBudgettedDur,
            this.tlcSystemGroupDesc,
            this.tlcAREA_DESCRIPTION,
            this.tlcSummary});
            this.xtlAvaTasks7.ImageIndexFieldName = "";
            this.xtlAvaTasks7.KeyFieldName = "";
            resources.ApplyResources(this.xtlAvaTasks7, "xtlAvaTasks7");
            this.xtlAvaTasks7.Name = "xtlAvaTasks7";
            this.xtlAvaTasks7.OptionsBehavior.AutoChangeParent = false;
            this.xtlAvaTasks7.OptionsBehavior.PopulateServiceColumns = true;
            this.xtlAvaTasks7.OptionsMenu.EnableColumnMenu = false;
            this.xtlAvaTasks7.OptionsMenu.EnableFooterMenu = false;
            this.xtlAvaTasks7.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlAvaTasks7.OptionsSelection.MultiSelect = true;
            this.xtlAvaTasks7.OptionsView.AutoWidth = false;
            this.xtlAvaTasks7.ParentFieldName = "";
            this.xtlAvaTasks7.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiSelect});
            // 
            // tlcSlNo
            // 
            resources.ApplyResources(this.tlcSlNo, "tlcSlNo");
            this.tlcSlNo.FieldName = "SLNO";
            this.tlcSlNo.Name = "tlcSlNo";
            this.tlcSlNo.OptionsColumn.AllowEdit = false;
            this.tlcSlNo.OptionsColumn.AllowMove = false;
            this.tlcSlNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSlNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcTaskID
            // 
            resources.ApplyResources(this.tlcTaskID, "tlcTaskID");
            this.tlcTaskID.FieldName = "TASK_ID";
            this.tlcTaskID.Name = "tlcTaskID";
            this.tlcTaskID.OptionsColumn.AllowEdit = false;
            this.tlcTaskID.OptionsColumn.AllowMove = false;
            this.tlcTaskID.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTaskID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcParentID
            // 
            resources.ApplyResources(this.tlcParentID, "tlcParentID");
            this.tlcParentID.FieldName = "PARENT_ID";
            this.tlcParentID.Name = "tlcParentID";
            this.tlcParentID.OptionsColumn.AllowEdit = false;
            this.tlcParentID.OptionsColumn.AllowMove = false;
            this.tlcParentID.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcParentID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcWBS_ID
            // 
            resources.ApplyResources(this.tlcWBS_ID, "tlcWBS_ID");
            this.tlcWBS_ID.FieldName = "WBS_ID";
            this.tlcWBS_ID.Name = "tlcWBS_ID";
            this.tlcWBS_ID.OptionsColumn.AllowEdit = false;
            this.tlcWBS_ID.OptionsColumn.AllowMove = false;
            this.tlcWBS_ID.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcWBS_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // TaskSelectColumn
            // 
            resources.ApplyResources(this.TaskSelectColumn, "tlcSel");
            this.TaskSelectColumn.ColumnEdit = this.rpiSelect;
            this.TaskSelectColumn.FieldName = "SEL";
            this.TaskSelectColumn.Name = "tlcSel";
            this.TaskSelectColumn.OptionsColumn.AllowMove = false;
            this.TaskSelectColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.TaskSelectColumn.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // rpiSelect
            // 
            resources.ApplyResources(this.rpiSelect, "rpiSelect");
            this.rpiSelect.Name = "rpiSelect";
            this.rpiSelect.ValueChecked = 1;
            this.rpiSelect.ValueUnchecked = 0;
            // 
            // tlcTaskName
            // 
            resources.ApplyResources(this.tlcTaskName, "tlcTaskName");
            this.tlcTaskName.FieldName = "TASK_NAME";
            this.tlcTaskName.Name = "tlcTaskName";
            this.tlcTaskName.OptionsColumn.AllowEdit = false;
            this.tlcTaskName.OptionsColumn.AllowMove = false;
            this.tlcTaskName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTaskName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcTaskCode
            // 
            resources.ApplyResources(this.tlcTaskCode, "tlcTaskCode");
            this.tlcTaskCode.FieldName = "TASK_CODE";
            this.tlcTaskCode.Name = "tlcTaskCode";
            this.tlcTaskCode.OptionsColumn.AllowEdit = false;
            this.tlcTaskCode.OptionsColumn.AllowMove = false;
            this.tlcTaskCode.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTaskCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSchStartDate
            // 
            resources.ApplyResources(this.tlcSchStartDate, "tlcSchStartDate");
            this.tlcSchStartDate.FieldName = "SCH_START_DATE";
            this.tlcSchStartDate.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.tlcSchStartDate.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.tlcSchStartDate.Name = "tlcSchStartDate";
            this.tlcSchStartDate.OptionsColumn.AllowEdit = false;
            this.tlcSchStartDate.OptionsColumn.AllowMove = false;
            this.tlcSchStartDate.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSchStartDate.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSchFinishDate
            // 
            resources.ApplyResources(this.tlcSchFinishDate, "tlcSchFinishDate");
            this.tlcSchFinishDate.FieldName = "SCH_FINISH_DATE";
            this.tlcSchFinishDate.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.tlcSchFinishDate.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.tlcSchFinishDate.Name = "tlcSchFinishDate";
            this.tlcSchFinishDate.OptionsColumn.AllowEdit = false;
            this.tlcSchFinishDate.OptionsColumn.AllowMove = false;
            this.tlcSchFinishDate.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSchFinishDate.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcActStartDate
            // 
            resources.ApplyResources(this.tlcActStartDate, "tlcActStartDate");
            this.tlcActStartDate.FieldName = "ACT_START_DATE";
            this.tlcActStartDate.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.tlcActStartDate.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.tlcActStartDate.Name = "tlcActStartDate";
            this.tlcActStartDate.OptionsColumn.AllowEdit = false;
            this.tlcActStartDate.OptionsColumn.AllowMove = false;
            this.tlcActStartDate.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcActStartDate.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcActFinishDate
            // 
            resources.ApplyResources(this.tlcActFinishDate, "tlcActFinishDate");
            this.tlcActFinishDate.FieldName = "ACT_FINISH_DATE";
            this.tlcActFinishDate.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.tlcActFinishDate.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.tlcActFinishDate.Name = "tlcActFinishDate";
            this.tlcActFinishDate.OptionsColumn.AllowEdit = false;
            this.tlcActFinishDate.OptionsColumn.AllowMove = false;
            this.tlcActFinishDate.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcActFinishDate.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcPercentage
            // 
            resources.ApplyResources(this.tlcPercentage, "tlcPercentage");
            this.tlcPercentage.FieldName = "PERCENT_COMPLETED";
            this.tlcPercentage.Name = "tlcPercentage";
            this.tlcPercentage.OptionsColumn.AllowEdit = false;
            this.tlcPercentage.OptionsColumn.AllowMove = false;
            this.tlcPercentage.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcPercentage.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcGenoString
            // 
            resources.ApplyResources(this.tlcGenoString, "tlcGenoString");
            this.tlcGenoString.FieldName = "GENEALOGY_STRING";
            this.tlcGenoString.Name = "tlcGenoString";
            this.tlcGenoString.OptionsColumn.AllowEdit = false;
            // 
            // tlcTaskRevNo
            // 
            resources.ApplyResources(this.tlcTaskRevNo, "tlcTaskRevNo");
            this.tlcTaskRevNo.FieldName = "TASK_REVNO";
            this.tlcTaskRevNo.Name = "tlcTaskRevNo";
            this.tlcTaskRevNo.OptionsColumn.AllowEdit = false;
            this.tlcTaskRevNo.OptionsColumn.AllowMove = false;
            this.tlcTaskRevNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcTaskRevNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcDocNo
            // 
            resources.ApplyResources(this.tlcDocNo, "tlcDocNo");
            this.tlcDocNo.FieldName = "DOC_NO";
            this.tlcDocNo.Name = "tlcDocNo";
            this.tlcDocNo.OptionsColumn.AllowEdit = false;
            this.tlcDocNo.OptionsColumn.AllowMove = false;
            this.tlcDocNo.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDocNo.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcDocGeno
            // 
            resources.ApplyResources(this.tlcDocGeno, "tlcDocGeno");
            this.tlcDocGeno.FieldName = "DOC_GENO_KEY";
            this.tlcDocGeno.Name = "tlcDocGeno";
            this.tlcDocGeno.OptionsColumn.AllowEdit = false;
            this.tlcDocGeno.OptionsColumn.AllowMove = false;
            this.tlcDocGeno.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDocGeno.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcDocGenoString
            // 
            resources.ApplyResources(this.tlcDocGenoString, "tlcDocGenoString");
            this.tlcDocGenoString.FieldName = "DOC_GENEALOGY_STRING";
            this.tlcDocGenoString.Name = "tlcDocGenoString";
            this.tlcDocGenoString.OptionsColumn.AllowEdit = false;
            this.tlcDocGenoString.OptionsColumn.AllowMove = false;
            this.tlcDocGenoString.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcDocGenoString.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcBudgettedDur
            // 
            resources.ApplyResources(this.tlcBudgettedDur, "tlcBudgettedDur");
            this.tlcBudgettedDur.FieldName = "BUDGETED_DURATION";
            this.tlcBudgettedDur.Name = "tlcBudgettedDur";
            this.tlcBudgettedDur.OptionsColumn.AllowEdit = false;
            this.tlcBudgettedDur.OptionsColumn.AllowMove = false;
            this.tlcBudgettedDur.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcBudgettedDur.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcSystemGroupDesc
            // 
            resources.ApplyResources(this.tlcSystemGroupDesc, "tlcSystemGroupDesc");
            this.tlcSystemGroupDesc.FieldName = "GROUP_DESC";
            this.tlcSystemGroupDesc.Name = "tlcSystemGroupDesc";
            this.tlcSystemGroupDesc.OptionsColumn.AllowEdit = false;
            this.tlcSystemGroupDesc.OptionsColumn.AllowMove = false;
            this.tlcSystemGroupDesc.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSystemGroupDesc.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcAREA_DESCRIPTION
            // 
            resources.ApplyResources(this.tlcAREA_DESCRIPTION, "tlcAREA_DESCRIPTION");
            this.tlcAREA_DESCRIPTION.FieldName = "AREA_DESCRIPTION";
            this.tlcAREA_DESCRIPTION.Name = "tlcAREA_DESCRIPTION";
            // 
            // tlcSummary
            // 
            resources.ApplyResources(this.tlcSummary, "tlcSummary");
            this.tlcSummary.FieldName = "IS_SUMMARY";
            this.tlcSummary.Name = "tlcSummary";
            this.tlcSummary.OptionsColumn.AllowEdit = false;
            this.tlcSummary.OptionsColumn.AllowMove = false;
            this.tlcSummary.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcSummary.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // xtlSelTasks7
            // 
            this.xtlSelTasks7.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn61,
            this.treeListColumn62,
            this.treeListColumn63,
            this.treeListColumn64,
            this.treeListColumn65,
            this.treeListColumn66,
            this.treeListColumn67,
            this.treeListColumn68,
            this.treeListColumn69,
            this.treeListColumn70,
            this.treeListColumn71,
            this.treeListColumn72,
            this.treeListColumn73,
            this.treeListColumn74,
            this.treeListColumn75,
            this.treeListColumn76,
            this.treeListColumn77,
            this.treeListColumn78,
            this.treeListColumn79,
            this.treeListColumn80,
            this.treeListColumn81});
            this.xtlSelTasks7.ImageIndexFieldName = "";
            this.xtlSelTasks7.KeyFieldName = "";
            resources.ApplyResources(this.xtlSelTasks7, "xtlSelTasks7");
            this.xtlSelTasks7.Name = "xtlSelTasks7";
            this.xtlSelTasks7.OptionsBehavior.AutoChangeParent = false;
            this.xtlSelTasks7.OptionsBehavior.PopulateServiceColumns = true;
            this.xtlSelTasks7.OptionsMenu.EnableColumnMenu = false;
            this.xtlSelTasks7.OptionsMenu.EnableFooterMenu = false;
            this.xtlSelTasks7.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlSelTasks7.OptionsSelection.MultiSelect = true;
            this.xtlSelTasks7.OptionsView.AutoWidth = false;
            this.xtlSelTasks7.ParentFieldName = "";
            this.xtlSelTasks7.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit2});
            // 
            // treeListColumn61
            // 
            resources.ApplyResources(this.treeListColumn61, "treeListColumn61");
            this.treeListColumn61.FieldName = "SLNO";
            this.treeListColumn61.Name = "treeListColumn61";
            this.treeListColumn61.OptionsColumn.AllowEdit = false;
            this.treeListColumn61.OptionsColumn.AllowMove = false;
            this.treeListColumn61.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn61.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn62
            // 
            resources.ApplyResources(this.treeListColumn62, "treeListColumn62");
            this.treeListColumn62.FieldName = "TASK_ID";
            this.treeListColumn62.Name = "treeListColumn62";
            this.treeListColumn62.OptionsColumn.AllowEdit = false;
            this.treeListColumn62.OptionsColumn.AllowMove = false;
            this.treeListColumn62.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn62.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn63
            // 
            resources.ApplyResources(this.treeListColumn63, "treeListColumn63");
            this.treeListColumn63.FieldName = "PARENT_ID";
            this.treeListColumn63.Name = "treeListColumn63";
            this.treeListColumn63.OptionsColumn.AllowEdit = false;
            this.treeListColumn63.OptionsColumn.AllowMove = false;
            this.treeListColumn63.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn63.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn64
            // 
            resources.ApplyResources(this.treeListColumn64, "treeListColumn64");
            this.treeListColumn64.FieldName = "WBS_ID";
            this.treeListColumn64.Name = "treeListColumn64";
            this.treeListColumn64.OptionsColumn.AllowEdit = false;
            this.treeListColumn64.OptionsColumn.AllowMove = false;
            this.treeListColumn64.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn64.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn65
            // 
            resources.ApplyResources(this.treeListColumn65, "treeListColumn65");
            this.treeListColumn65.ColumnEdit = this.repositoryItemCheckEdit2;
            this.treeListColumn65.FieldName = "SEL";
            this.treeListColumn65.Name = "treeListColumn65";
            this.treeListColumn65.OptionsColumn.AllowMove = false;
            this.treeListColumn65.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn65.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // repositoryItemCheckEdit2
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit2, "repositoryItemCheckEdit2");
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            this.repositoryItemCheckEdit2.ValueChecked = 1;
            this.repositoryItemCheckEdit2.ValueUnchecked = 0;
            // 
            // treeListColumn66
            // 
            resources.ApplyResources(this.treeListColumn66, "treeListColumn66");
            this.treeListColumn66.FieldName = "TASK_NAME";
            this.treeListColumn66.Name = "treeListColumn66";
            this.treeListColumn66.OptionsColumn.AllowEdit = false;
            this.treeListColumn66.OptionsColumn.AllowMove = false;
            this.treeListColumn66.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn66.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn67
            // 
            resources.ApplyResources(this.treeListColumn67, "treeListColumn67");
            this.treeListColumn67.FieldName = "TASK_CODE";
            this.treeListColumn67.Name = "treeListColumn67";
            this.treeListColumn67.OptionsColumn.AllowEdit = false;
            this.treeListColumn67.OptionsColumn.AllowMove = false;
            this.treeListColumn67.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn67.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn68
            // 
            resources.ApplyResources(this.treeListColumn68, "treeListColumn68");
            this.treeListColumn68.FieldName = "SCH_START_DATE";
            this.treeListColumn68.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.treeListColumn68.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.treeListColumn68.Name = "treeListColumn68";
            this.treeListColumn68.OptionsColumn.AllowEdit = false;
            this.treeListColumn68.OptionsColumn.AllowMove = false;
            this.treeListColumn68.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn68.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn69
            // 
            resources.ApplyResources(this.treeListColumn69, "treeListColumn69");
            this.treeListColumn69.FieldName = "SCH_FINISH_DATE";
            this.treeListColumn69.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.treeListColumn69.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.treeListColumn69.Name = "treeListColumn69";
            this.treeListColumn69.OptionsColumn.AllowEdit = false;
            this.treeListColumn69.OptionsColumn.AllowMove = false;
            this.treeListColumn69.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn69.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn70
            // 
            resources.ApplyResources(this.treeListColumn70, "treeListColumn70");
            this.treeListColumn70.FieldName = "ACT_START_DATE";
            this.treeListColumn70.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.treeListColumn70.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.treeListColumn70.Name = "treeListColumn70";
            this.treeListColumn70.OptionsColumn.AllowEdit = false;
            this.treeListColumn70.OptionsColumn.AllowMove = false;
            this.treeListColumn70.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn70.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn71
            // 
            resources.ApplyResources(this.treeListColumn71, "treeListColumn71");
            this.treeListColumn71.FieldName = "ACT_FINISH_DATE";
            this.treeListColumn71.Format.FormatString = "dd-MMM-yyyy hh:mm tt";
            this.treeListColumn71.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.treeListColumn71.Name = "treeListColumn71";
            this.treeListColumn71.OptionsColumn.AllowEdit = false;
            this.treeListColumn71.OptionsColumn.AllowMove = false;
            this.treeListColumn71.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn71.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn72
            // 
            resources.ApplyResources(this.treeListColumn72, "treeListColumn72");
            this.treeListColumn72.FieldName = "PERCENT_COMPLETED";
            this.treeListColumn72.Name = "treeListColumn72";
            this.treeListColumn72.OptionsColumn.AllowEdit = false;
            this.treeListColumn72.OptionsColumn.AllowMove = false;
            this.treeListColumn72.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn72.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn73
            // 
            resources.ApplyResources(this.treeListColumn73, "treeListColumn73");
            this.treeListColumn73.FieldName = "GENEALOGY_STRING";
            this.treeListColumn73.Name = "treeListColumn73";
            this.treeListColumn73.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn74
            // 
            resources.ApplyResources(this.treeListColumn74, "treeListColumn74");
            this.treeListColumn74.FieldName = "TASK_REVNO";
            this.treeListColumn74.Name = "treeListColumn74";
            this.treeListColumn74.OptionsColumn.AllowEdit = false;
            this.treeListColumn74.OptionsColumn.AllowMove = false;
            this.treeListColumn74.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn74.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn75
            // 
            resources.ApplyResources(this.treeListColumn75, "treeListColumn75");
            this.treeListColumn75.FieldName = "DOC_NO";
            this.treeListColumn75.Name = "treeListColumn75";
            this.treeListColumn75.OptionsColumn.AllowEdit = false;
            this.treeListColumn75.OptionsColumn.AllowMove = false;
            this.treeListColumn75.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn75.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn76
            // 
            resources.ApplyResources(this.treeListColumn76, "treeListColumn76");
            this.treeListColumn76.FieldName = "DOC_GENO_KEY";
            this.treeListColumn76.Name = "treeListColumn76";
            this.treeListColumn76.OptionsColumn.AllowEdit = false;
            this.treeListColumn76.OptionsColumn.AllowMove = false;
            this.treeListColumn76.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn76.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn77
            // 
            resources.ApplyResources(this.treeListColumn77, "treeListColumn77");
            this.treeListColumn77.FieldName = "DOC_GENEALOGY_STRING";
            this.treeListColumn77.Name = "treeListColumn77";
            this.treeListColumn77.OptionsColumn.AllowEdit = false;
            this.treeListColumn77.OptionsColumn.AllowMove = false;
            this.treeListColumn77.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn77.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn78
            // 
            resources.ApplyResources(this.treeListColumn78, "treeListColumn78");
            this.treeListColumn78.FieldName = "BUDGETED_DURATION";
            this.treeListColumn78.Name = "treeListColumn78";
            this.treeListColumn78.OptionsColumn.AllowEdit = false;
            this.treeListColumn78.OptionsColumn.AllowMove = false;
            this.treeListColumn78.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn78.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn79
            // 
            resources.ApplyResources(this.treeListColumn79, "treeListColumn79");
            this.treeListColumn79.FieldName = "GROUP_DESC";
            this.treeListColumn79.Name = "treeListColumn79";
            this.treeListColumn79.OptionsColumn.AllowEdit = false;
            this.treeListColumn79.OptionsColumn.AllowMove = false;
            this.treeListColumn79.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn79.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn80
            // 
            resources.ApplyResources(this.treeListColumn80, "treeListColumn80");
            this.treeListColumn80.FieldName = "AREA_DESCRIPTION";
            this.treeListColumn80.Name = "treeListColumn80";
            // 
            // treeListColumn81
            // 
            resources.ApplyResources(this.treeListColumn81, "treeListColumn81");
            this.treeListColumn81.FieldName = "IS_SUMMARY";
            this.treeListColumn81.Name = "treeListColumn81";
            this.treeListColumn81.OptionsColumn.AllowEdit = false;
            this.treeListColumn81.OptionsColumn.AllowMove = false;
            this.treeListColumn81.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn81.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // btnDeSelect7
            // 
            resources.ApplyResources(this.btnDeSelect7, "btnDeSelect7");
            this.btnDeSelect7.Name = "btnDeSelect7";
            this.btnDeSelect7.UseVisualStyleBackColor = true;
            this.btnDeSelect7.Click += new System.EventHandler(this.btnDeSelect7_Click);
            // 
            // btnSelect7
            // 
            resources.ApplyResources(this.btnSelect7, "btnSelect7");
            this.btnSelect7.Name = "btnSelect7";
            this.btnSelect7.UseVisualStyleBackColor = true;
            this.btnSelect7.Click += new System.EventHandler(this.btnSelect7_Click);
            // 
            // btnProjectID7
            // 
            resources.ApplyResources(this.btnProjectID7, "btnProjectID7");
            this.btnProjectID7.Name = "btnProjectID7";
            this.btnProjectID7.UseVisualStyleBackColor = true;
            this.btnProjectID7.Click += new System.EventHandler(this.btnProjectID7_Click);
            // 
            // txtProjectID7
            // 
            resources.ApplyResources(this.txtProjectID7, "txtProjectID7");
            this.txtProjectID7.Name = "txtProjectID7";
            this.txtProjectID7.Click += new System.EventHandler(this.txtProjectID7_Click);
            this.txtProjectID7.TextChanged += new System.EventHandler(this.txtProjectID7_TextChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // wpPage8
            // 
            this.wpPage8.Controls.Add(this.btnDown);
            this.wpPage8.Controls.Add(this.btnUp);
            this.wpPage8.Controls.Add(this.grdSelCols8);
            this.wpPage8.Controls.Add(this.grdAvaCols8);
            this.wpPage8.Controls.Add(this.btnDeSelect8);
            this.wpPage8.Controls.Add(this.btnSelect8);
            this.wpPage8.Controls.Add(this.btnDeSelectAll8);
            this.wpPage8.Controls.Add(this.btnSelectAll8);
            resources.ApplyResources(this.wpPage8, "wpPage8");
            this.wpPage8.Name = "wpPage8";
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // grdSelCols8
            // 
            gridLevelNode1.RelationName = "Level1";
            this.grdSelCols8.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            resources.ApplyResources(this.grdSelCols8, "grdSelCols8");
            this.grdSelCols8.MainView = this.gvSelCols;
            this.grdSelCols8.Name = "grdSelCols8";
            this.grdSelCols8.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemMemoExEdit3});
            this.grdSelCols8.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSelCols});
            // 
            // gvSelCols
            // 
            this.gvSelCols.Appearance.GroupRow.BackColor = ((System.Drawing.Color)(resources.GetObject("gvSelCols.Appearance.GroupRow.BackColor")));
            this.gvSelCols.Appearance.GroupRow.Options.UseBackColor = true;
            this.gvSelCols.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdField2,
            this.grdMandatory2});
            this.gvSelCols.GridControl = this.grdSelCols8;
            resources.ApplyResources(this.gvSelCols, "gvSelCols");
            this.gvSelCols.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(((DevExpress.Data.SummaryItemType)(resources.GetObject("gvSelCols.GroupSummary"))), resources.GetString("gvSelCols.GroupSummary1"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvSelCols.GroupSummary2"))), resources.GetString("gvSelCols.GroupSummary3")),
            new DevExpress.XtraGrid.GridGroupSummaryItem(((DevExpress.Data.SummaryItemType)(resources.GetObject("gvSelCols.GroupSummary4"))), resources.GetString("gvSelCols.GroupSummary5"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvSelCols.GroupSummary6"))), resources.GetString("gvSelCols.GroupSummary7"))});
            this.gvSelCols.Name = "gvSelCols";
            this.gvSelCols.OptionsBehavior.Editable = false;
            this.gvSelCols.OptionsMenu.EnableFooterMenu = false;
            this.gvSelCols.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvSelCols.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvSelCols.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gvSelCols.OptionsSelection.MultiSelect = true;
            this.gvSelCols.OptionsView.ColumnAutoWidth = false;
            this.gvSelCols.OptionsView.ShowAutoFilterRow = true;
            this.gvSelCols.OptionsView.ShowGroupPanel = false;
            // 
            // grdField2
            // 
            resources.ApplyResources(this.grdField2, "grdField2");
            this.grdField2.FieldName = "FIELD";
            this.grdField2.Name = "grdField2";
            this.grdField2.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.grdField2.OptionsColumn.AllowMove = false;
            this.grdField2.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grdMandatory2
            // 
            this.grdMandatory2.FieldName = "MANDATORY";
            this.grdMandatory2.Name = "grdMandatory2";
            this.grdMandatory2.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.grdMandatory2.OptionsColumn.AllowMove = false;
            this.grdMandatory2.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // repositoryItemMemoExEdit3
            // 
            resources.ApplyResources(this.repositoryItemMemoExEdit3, "repositoryItemMemoExEdit3");
            this.repositoryItemMemoExEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemMemoExEdit3.Buttons"))))});
            this.repositoryItemMemoExEdit3.Name = "repositoryItemMemoExEdit3";
            this.repositoryItemMemoExEdit3.ReadOnly = true;
            this.repositoryItemMemoExEdit3.ShowIcon = false;
            // 
            // grdAvaCols8
            // 
            gridLevelNode2.RelationName = "Level1";
            this.grdAvaCols8.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode2});
            resources.ApplyResources(this.grdAvaCols8, "grdAvaCols8");
            this.grdAvaCols8.MainView = this.gvTaskCols;
            this.grdAvaCols8.Name = "grdAvaCols8";
            this.grdAvaCols8.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemMemoExEdit2});
            this.grdAvaCols8.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvTaskCols});
            // 
            // gvTaskCols
            // 
            this.gvTaskCols.Appearance.GroupRow.BackColor = ((System.Drawing.Color)(resources.GetObject("gvTaskCols.Appearance.GroupRow.BackColor")));
            this.gvTaskCols.Appearance.GroupRow.Options.UseBackColor = true;
            this.gvTaskCols.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grdField1,
            this.grdMandatory1});
            this.gvTaskCols.GridControl = this.grdAvaCols8;
            resources.ApplyResources(this.gvTaskCols, "gvTaskCols");
            this.gvTaskCols.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(((DevExpress.Data.SummaryItemType)(resources.GetObject("gvTaskCols.GroupSummary"))), resources.GetString("gvTaskCols.GroupSummary1"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvTaskCols.GroupSummary2"))), resources.GetString("gvTaskCols.GroupSummary3")),
            new DevExpress.XtraGrid.GridGroupSummaryItem(((DevExpress.Data.SummaryItemType)(resources.GetObject("gvTaskCols.GroupSummary4"))), resources.GetString("gvTaskCols.GroupSummary5"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvTaskCols.GroupSummary6"))), resources.GetString("gvTaskCols.GroupSummary7"))});
            this.gvTaskCols.Name = "gvTaskCols";
            this.gvTaskCols.OptionsBehavior.Editable = false;
            this.gvTaskCols.OptionsMenu.EnableFooterMenu = false;
            this.gvTaskCols.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvTaskCols.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvTaskCols.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gvTaskCols.OptionsSelection.MultiSelect = true;
            this.gvTaskCols.OptionsView.ColumnAutoWidth = false;
            this.gvTaskCols.OptionsView.ShowAutoFilterRow = true;
            this.gvTaskCols.OptionsView.ShowGroupPanel = false;
            // 
            // grdField1
            // 
            resources.ApplyResources(this.grdField1, "grdField1");
            this.grdField1.FieldName = "FIELD";
            this.grdField1.Name = "grdField1";
            this.grdField1.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.grdField1.OptionsColumn.AllowMove = false;
            this.grdField1.OptionsColumn.AllowShowHide = false;
            this.grdField1.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // grdMandatory1
            // 
            this.grdMandatory1.FieldName = "MANDATORY";
            this.grdMandatory1.Name = "grdMandatory1";
            this.grdMandatory1.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.grdMandatory1.OptionsColumn.AllowMove = false;
            this.grdMandatory1.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // repositoryItemMemoExEdit2
            // 
            resources.ApplyResources(this.repositoryItemMemoExEdit2, "repositoryItemMemoExEdit2");
            this.repositoryItemMemoExEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemMemoExEdit2.Buttons"))))});
            this.repositoryItemMemoExEdit2.Name = "repositoryItemMemoExEdit2";
            this.repositoryItemMemoExEdit2.ReadOnly = true;
            this.repositoryItemMemoExEdit2.ShowIcon = false;
            // 
            // btnDeSelect8
            // 
            resources.ApplyResources(this.btnDeSelect8, "btnDeSelect8");
            this.btnDeSelect8.Name = "btnDeSelect8";
            this.btnDeSelect8.UseVisualStyleBackColor = true;
            this.btnDeSelect8.Click += new System.EventHandler(this.btnDeSelect8_Click);
            // 
            // btnSelect8
            // 
            resources.ApplyResources(this.btnSelect8, "btnSelect8");
            this.btnSelect8.Name = "btnSelect8";
            this.btnSelect8.UseVisualStyleBackColor = true;
            this.btnSelect8.Click += new System.EventHandler(this.btnSelect8_Click);
            // 
            // btnDeSelectAll8
            // 
            resources.ApplyResources(this.btnDeSelectAll8, "btnDeSelectAll8");
            this.btnDeSelectAll8.Name = "btnDeSelectAll8";
            this.btnDeSelectAll8.UseVisualStyleBackColor = true;
            this.btnDeSelectAll8.Click += new System.EventHandler(this.btnDeSelectAll8_Click);
            // 
            // btnSelectAll8
            // 
            resources.ApplyResources(this.btnSelectAll8, "btnSelectAll8");
            this.btnSelectAll8.Name = "btnSelectAll8";
            this.btnSelectAll8.UseVisualStyleBackColor = true;
            this.btnSelectAll8.Click += new System.EventHandler(this.btnSelectAll8_Click);
            // 
            // wpPage9
            // 
            this.wpPage9.Controls.Add(this.btnBrowseFile9);
            this.wpPage9.Controls.Add(this.txtFilePath9);
            this.wpPage9.Controls.Add(this.grpBrowseFile9);
            resources.ApplyResources(this.wpPage9, "wpPage9");
            this.wpPage9.Name = "wpPage9";
            // 
            // btnBrowseFile9
            // 
            resources.ApplyResources(this.btnBrowseFile9, "btnBrowseFile9");
            this.btnBrowseFile9.Name = "btnBrowseFile9";
            this.btnBrowseFile9.UseVisualStyleBackColor = true;
            this.btnBrowseFile9.Click += new System.EventHandler(this.btnBrowseFile9_Click);
            // 
            // txtFilePath9
            // 
            resources.ApplyResources(this.txtFilePath9, "txtFilePath9");
            this.txtFilePath9.Name = "txtFilePath9";
            this.txtFilePath9.ReadOnly = true;
            // 
            // grpBrowseFile9
            // 
            resources.ApplyResources(this.grpBrowseFile9, "grpBrowseFile9");
            this.grpBrowseFile9.Name = "grpBrowseFile9";
            this.grpBrowseFile9.TabStop = false;
            // 
            // wpPage10ExportPgrs
            // 
            this.wpPage10ExportPgrs.Controls.Add(this.ExportPanel);
            resources.ApplyResources(this.wpPage10ExportPgrs, "wpPage10ExportPgrs");
            this.wpPage10ExportPgrs.Name = "wpPage10ExportPgrs";
            // 
            // ExportPanel
            // 
            this.ExportPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExportPanel.Controls.Add(this.lblPercnt10);
            this.ExportPanel.Controls.Add(this.label19);
            this.ExportPanel.Controls.Add(this.label12);
            this.ExportPanel.Controls.Add(this.pgbrExport);
            this.ExportPanel.Controls.Add(this.chkWriting10);
            this.ExportPanel.Controls.Add(this.chkcbSecurity10);
            this.ExportPanel.Controls.Add(this.chkTaskDtls10);
            resources.ApplyResources(this.ExportPanel, "pnl10");
            this.ExportPanel.Name = "pnl10";
            // 
            // lblPercnt10
            // 
            resources.ApplyResources(this.lblPercnt10, "lblPercnt10");
            this.lblPercnt10.Name = "lblPercnt10";
            this.lblPercnt10.TextChanged += new System.EventHandler(this.lblPercnt10_TextChanged);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // pgbrExport
            // 
            resources.ApplyResources(this.pgbrExport, "pgbrExport");
            this.pgbrExport.Name = "pgbrExport";
            this.pgbrExport.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgbrExport.UseWaitCursor = true;
            // 
            // chkWriting10
            // 
            resources.ApplyResources(this.chkWriting10, "chkWriting10");
            this.chkWriting10.Name = "chkWriting10";
            this.chkWriting10.UseVisualStyleBackColor = true;
            // 
            // chkcbSecurity10
            // 
            resources.ApplyResources(this.chkcbSecurity10, "chkcbSecurity10");
            this.chkcbSecurity10.Name = "chkcbSecurity10";
            this.chkcbSecurity10.UseVisualStyleBackColor = true;
            // 
            // chkTaskDtls10
            // 
            resources.ApplyResources(this.chkTaskDtls10, "chkTaskDtls10");
            this.chkTaskDtls10.Name = "chkTaskDtls10";
            this.chkTaskDtls10.UseVisualStyleBackColor = true;
            // 
            // frmImportWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImportWizard";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmImportWizard_FormClosed);
            this.Load += new System.EventHandler(this.frmImportWizard_Load);
            this.VisibleChanged += new System.EventHandler(this.frmImportWizard_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.wpWelcome.ResumeLayout(false);
            this.wpWelcome.PerformLayout();
            this.wpPage2.ResumeLayout(false);
            this.wpPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatchesImport)).EndInit();
            this.wpComplition.ResumeLayout(false);
            this.wpComplition.PerformLayout();
            this.wpPage3.ResumeLayout(false);
            this.wpPage3.PerformLayout();
            this.wpPage4.ResumeLayout(false);
            this.wpPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatchesUpdate)).EndInit();
            this.wpPage5.ResumeLayout(false);
            this.wpPage5.PerformLayout();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.wpPage6.ResumeLayout(false);
            this.wpPage6.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.wpPage7.ResumeLayout(false);
            this.wpPage7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAvaTasks7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlSelTasks7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            this.wpPage8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSelCols8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSelCols)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAvaCols8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTaskCols)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit2)).EndInit();
            this.wpPage9.ResumeLayout(false);
            this.wpPage9.PerformLayout();
            this.wpPage10ExportPgrs.ResumeLayout(false);
            this.ExportPanel.ResumeLayout(false);
            this.ExportPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
