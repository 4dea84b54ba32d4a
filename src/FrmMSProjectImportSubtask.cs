/*
 * Shows the first table of oDsDetails as a task tree and hands the edited table back to the
 * caller. The caller fills oDsDetails and shows the form. Load renames spreadsheet-sourced columns
 * to the names the tree binds to, then binds the table and expands every node. The import button
 * commits edits and clears WORK_PERCENT on every task that has children. It then renames the
 * columns back to their spreadsheet names, sets iRestartImport to 1 and closes. Close only closes
 * the form.
 */
#region " Library Imports "

using System.Data;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Shared;

#endregion " End Library Imports "

#region " Namespace WRENCH "

namespace ImportWizard
{
	#region " class FrmMSProjectImportSubtask "
	public class FrmMSProjectImportSubtask : System.Windows.Forms.Form
	{
		#region Initialisation
		/// <summary>
		/// Dataset to pass the data.
		/// </summary>
		public System.Data.DataSet oDsDetails = new System.Data.DataSet( );

		/// <summary>
		/// Stays 0 unless the import button completes every step; the caller reads it after the
		/// form closes to tell import from cancel.
		/// </summary>
		public int iRestartImport=0;

		/// <summary>
		/// Held from the constructor; it supplies the application name for message boxes and is
		/// passed on to CWEIManager.
		/// </summary>
		private Tools oTools;

		private DevExpress.XtraTreeList.TreeList xtlMsProjectTask;
		private DevExpress.XtraTreeList.Columns.TreeListColumn WBS_ID;
		private DevExpress.XtraTreeList.Columns.TreeListColumn TASK_REVNO;
		private DevExpress.XtraTreeList.Columns.TreeListColumn SLNO;
		private DevExpress.XtraTreeList.Columns.TreeListColumn TASK_NAME;
		private DevExpress.XtraTreeList.Columns.TreeListColumn SCH_START_DATE;
		private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit ripScheduleStartDate;
		private DevExpress.XtraTreeList.Columns.TreeListColumn SCH_FINISH_DATE;
		private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit ripScheduleEndDate;
		private DevExpress.XtraTreeList.Columns.TreeListColumn BUDGETED_DURATION;
		private DevExpress.XtraTreeList.Columns.TreeListColumn PERCENT_COMPLETED;
		private DevExpress.XtraTreeList.Columns.TreeListColumn TASK_CODE;
		private DevExpress.XtraTreeList.Columns.TreeListColumn CUST_WEIGHTAGE;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlError;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlWarning;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlExternalID;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRemarks;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton tsbImportToWBS;
		private System.Windows.Forms.ToolStripButton tsbClose;
		private DevExpress.XtraTreeList.Columns.TreeListColumn CUST_WTFACT;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor for the class
		/// </summary>
		public FrmMSProjectImportSubtask(ref Tools roTools)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			oTools=roTools;
		}

		#endregion

		#region " Form Events "

		private void FrmMSProjectImportSubtask_Load ( object sender, System.EventArgs e )
		{
			try 
			{
				// Only a table named WRENCH_EXCEL_TASK is renamed; other sources must already
				// carry TASK_ID, PARENT_ID and the column FieldNames below. If a listed column is
				// absent, the indexer yields null, the rename throws, and the catch shows the
				// message without binding the tree.
				if (oDsDetails.Tables[0].TableName == "WRENCH_EXCEL_TASK")
				{
					oDsDetails.Tables[0].Columns["SL_NO"].ColumnName = "TASK_ID";
					oDsDetails.Tables[0].Columns["PARENT_TASK_SLNO"].ColumnName = "PARENT_ID";
					oDsDetails.Tables[0].Columns["TASK_REVNO\\W"].ColumnName = "TASK_REVNO";
					oDsDetails.Tables[0].Columns["TASK_SL_NO\\W"].ColumnName = "SLNO";
					oDsDetails.Tables[0].Columns["TASK_NAME\\W"].ColumnName = "TASK_NAME";
					oDsDetails.Tables[0].Columns["SCH_START_DATE\\W"].ColumnName = "SCH_START_DATE";
					oDsDetails.Tables[0].Columns["SCH_FINISH_DATE\\W"].ColumnName = "SCH_FINISH_DATE";
					oDsDetails.Tables[0].Columns["CONTRIBUTION_TO_PROJECT\\W"].ColumnName = "CONTRIBUTION_TO_PROJECT";
					oDsDetails.Tables[0].Columns["BUDGETED_DURATION\\W"].ColumnName = "BUDGETED_DURATION";
					oDsDetails.Tables[0].Columns["PERCENT_COMPLETED\\W"].ColumnName = "WORK_PERCENT";
					oDsDetails.Tables[0].Columns["TASK_CODE\\W"].ColumnName = "TASK_CODE";
					oDsDetails.Tables[0].Columns["CUST_WEIGHTAGE\\W"].ColumnName = "CUST_WEIGHTAGE";
					oDsDetails.Tables[0].Columns["IS_ERROR"].ColumnName = "ERROR";
					oDsDetails.Tables[0].Columns["IS_WARNING"].ColumnName = "WARNING";
					// Commits the rows so the tree starts with no pending changes.
					oDsDetails.AcceptChanges();
				}

				// The tree builds its hierarchy from KeyFieldName TASK_ID and ParentFieldName
				// PARENT_ID set in InitializeComponent, so both must exist by this point.
				xtlMsProjectTask.DataSource = oDsDetails.Tables[0].DefaultView;
				xtlMsProjectTask.ExpandAll();

				#region [ Apply CWEIManager ]
				Shared.CWEIManager oCWEIManager = null;
				object poForm = null;
				string pcMessage = string.Empty;

				oCWEIManager = new CWEIManager(ref oTools);
				poForm = this;
				if (oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref poForm, ref pcMessage) != 1)
				{
				}

				#endregion

			} 
			catch ( System.Exception ex ) 
			{ 
				System.Windows.Forms.MessageBox.Show(ex.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Warning); 
			}
		}

		private void tsbImportToWBS_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Data.DataRow[] drRows=null,drOutputRow=null;

				// Pushes a date still open in a cell editor into its row; without it the last edit
				// would be dropped.
				xtlMsProjectTask.PostEditor();
				oDsDetails.AcceptChanges();
				// Collects every row with a parent, so each parent is found once per child.
				drOutputRow=oDsDetails.Tables[0].Select("PARENT_ID IS NOT NULL");

				for (int iMajorIndex=0;iMajorIndex<drOutputRow.Length;iMajorIndex++)
				{
					// The filter value is concatenated unquoted, so PARENT_ID values must read as
					// literals that Select can compare with TASK_ID. Example: rows 1 (no parent),
					// 2 (parent 1) and 3 (parent 2) leave rows 1 and 2 with a null WORK_PERCENT,
					// while row 3 keeps its value.
					drRows=oDsDetails.Tables[0].Select("TASK_ID = "+ drOutputRow[iMajorIndex]["PARENT_ID"].ToString());
					if(drRows.Length!=0)drRows[0]["WORK_PERCENT"]=System.DBNull.Value;	
				}

				// The renames change the same DataTable object the caller holds, so the caller
				// sees the spreadsheet names again.
				if (oDsDetails.Tables[0].TableName == "WRENCH_EXCEL_TASK")
				{
					oDsDetails.Tables[0].Columns["TASK_ID"].ColumnName = "SL_NO";
					oDsDetails.Tables[0].Columns["PARENT_ID"].ColumnName = "PARENT_TASK_SLNO";
					oDsDetails.Tables[0].Columns["TASK_REVNO"].ColumnName = "TASK_REVNO\\W";
					oDsDetails.Tables[0].Columns["SLNO"].ColumnName = "TASK_SL_NO\\W";
					oDsDetails.Tables[0].Columns["TASK_NAME"].ColumnName = "TASK_NAME\\W";
					oDsDetails.Tables[0].Columns["SCH_START_DATE"].ColumnName = "SCH_START_DATE\\W";
					oDsDetails.Tables[0].Columns["SCH_FINISH_DATE"].ColumnName = "SCH_FINISH_DATE\\W";
					oDsDetails.Tables[0].Columns["BUDGETED_DURATION"].ColumnName = "BUDGETED_DURATION\\W";
					oDsDetails.Tables[0].Columns["CONTRIBUTION_TO_PROJECT"].ColumnName = "CONTRIBUTION_TO_PROJECT\\W";
					oDsDetails.Tables[0].Columns["WORK_PERCENT"].ColumnName = "PERCENT_COMPLETED\\W";
					oDsDetails.Tables[0].Columns["TASK_CODE"].ColumnName = "TASK_CODE\\W";
					oDsDetails.Tables[0].Columns["CUST_WEIGHTAGE"].ColumnName = "CUST_WEIGHTAGE\\W";
					oDsDetails.Tables[0].Columns["ERROR"].ColumnName = "IS_ERROR";
					oDsDetails.Tables[0].Columns["WARNING"].ColumnName = "IS_WARNING";
				}
	
				oDsDetails.AcceptChanges();
						
				// Any exception above jumps to the catch, which shows the message and skips this
				// line and Close, so the form stays open and the flag stays 0.
				iRestartImport=1;
				this.Close();
			}		
			catch ( System.Exception ex )
			{
				System.Windows.Forms.MessageBox.Show(ex.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Leaves iRestartImport unchanged, which tells the caller nothing is to be imported.
		/// </summary>
		private void tsbClose_Click( object sender, System.EventArgs e ) 
		{ 
			this.Close();
		}
		
		#endregion

		#region " Dispose the objects used in the Form. "
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit dispose, not from the finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region " Windows Form Designer generated code "
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMSProjectImportSubtask));
            this.xtlMsProjectTask = new DevExpress.XtraTreeList.TreeList();
            this.WBS_ID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TASK_REVNO = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.SLNO = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TASK_NAME = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.SCH_START_DATE = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ripScheduleStartDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.SCH_FINISH_DATE = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ripScheduleEndDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.BUDGETED_DURATION = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.PERCENT_COMPLETED = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TASK_CODE = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.CUST_WTFACT = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlError = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlWarning = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlExternalID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcRemarks = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbImportToWBS = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.xtlMsProjectTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleStartDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleStartDate.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleEndDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleEndDate.VistaTimeProperties)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtlMsProjectTask
            // 
            this.xtlMsProjectTask.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.WBS_ID,
            this.TASK_REVNO,
            this.SLNO,
            this.TASK_NAME,
            this.SCH_START_DATE,
            this.SCH_FINISH_DATE,
            this.BUDGETED_DURATION,
            this.PERCENT_COMPLETED,
            this.TASK_CODE,
            this.CUST_WTFACT,
            this.tlError,
            this.tlWarning,
            this.tlExternalID,
            this.tlcRemarks});
            resources.ApplyResources(this.xtlMsProjectTask, "xtlMsProjectTask");
            this.xtlMsProjectTask.KeyFieldName = "TASK_ID";
            this.xtlMsProjectTask.Name = "xtlMsProjectTask";
            this.xtlMsProjectTask.OptionsBehavior.AutoFocusNewNode = true;
            this.xtlMsProjectTask.OptionsBehavior.AutoMoveRowFocus = true;
            this.xtlMsProjectTask.OptionsMenu.EnableColumnMenu = false;
            this.xtlMsProjectTask.OptionsMenu.EnableFooterMenu = false;
            this.xtlMsProjectTask.OptionsView.AutoWidth = false;
            this.xtlMsProjectTask.OptionsView.ShowRoot = false;
            this.xtlMsProjectTask.ParentFieldName = "PARENT_ID";
            this.xtlMsProjectTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ripScheduleStartDate,
            this.ripScheduleEndDate});
            // 
            // WBS_ID
            // 
            resources.ApplyResources(this.WBS_ID, "WBS_ID");
            this.WBS_ID.FieldName = "WBS_ID";
            this.WBS_ID.Name = "WBS_ID";
            // 
            // TASK_REVNO
            // 
            resources.ApplyResources(this.TASK_REVNO, "TASK_REVNO");
            this.TASK_REVNO.FieldName = "TASK_REVNO";
            this.TASK_REVNO.Name = "TASK_REVNO";
            // 
            // SLNO
            // 
            resources.ApplyResources(this.SLNO, "SLNO");
            this.SLNO.FieldName = "SLNO";
            this.SLNO.Name = "SLNO";
            // 
            // TASK_NAME
            // 
            resources.ApplyResources(this.TASK_NAME, "TASK_NAME");
            this.TASK_NAME.FieldName = "TASK_NAME";
            this.TASK_NAME.Name = "TASK_NAME";
            this.TASK_NAME.OptionsColumn.AllowEdit = false;
            // 
            // SCH_START_DATE
            // 
            resources.ApplyResources(this.SCH_START_DATE, "SCH_START_DATE");
            this.SCH_START_DATE.ColumnEdit = this.ripScheduleStartDate;
            this.SCH_START_DATE.FieldName = "SCH_START_DATE";
            this.SCH_START_DATE.Name = "SCH_START_DATE";
            // 
            // ripScheduleStartDate
            // 
            resources.ApplyResources(this.ripScheduleStartDate, "ripScheduleStartDate");
            this.ripScheduleStartDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ripScheduleStartDate.Buttons"))))});
            this.ripScheduleStartDate.Name = "ripScheduleStartDate";
            this.ripScheduleStartDate.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // SCH_FINISH_DATE
            // 
            resources.ApplyResources(this.SCH_FINISH_DATE, "SCH_FINISH_DATE");
            this.SCH_FINISH_DATE.ColumnEdit = this.ripScheduleEndDate;
            this.SCH_FINISH_DATE.FieldName = "SCH_FINISH_DATE";
            this.SCH_FINISH_DATE.Name = "SCH_FINISH_DATE";
            // 
            // ripScheduleEndDate
            // 
            resources.ApplyResources(this.ripScheduleEndDate, "ripScheduleEndDate");
            this.ripScheduleEndDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ripScheduleEndDate.Buttons"))))});
            this.ripScheduleEndDate.Name = "ripScheduleEndDate";
            this.ripScheduleEndDate.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // BUDGETED_DURATION
            // 
            resources.ApplyResources(this.BUDGETED_DURATION, "BUDGETED_DURATION");
            this.BUDGETED_DURATION.FieldName = "BUDGETED_DURATION";
            this.BUDGETED_DURATION.Name = "BUDGETED_DURATION";
            this.BUDGETED_DURATION.OptionsColumn.AllowEdit = false;
            // 
            // PERCENT_COMPLETED
            // 
            resources.ApplyResources(this.PERCENT_COMPLETED, "PERCENT_COMPLETED");
            this.PERCENT_COMPLETED.FieldName = "WORK_PERCENT";
            this.PERCENT_COMPLETED.Name = "PERCENT_COMPLETED";
            this.PERCENT_COMPLETED.OptionsColumn.AllowEdit = false;
            // 
            // TASK_CODE
            // 
            resources.ApplyResources(this.TASK_CODE, "TASK_CODE");
            this.TASK_CODE.FieldName = "TASK_CODE";
            this.TASK_CODE.Name = "TASK_CODE";
            this.TASK_CODE.OptionsColumn.AllowEdit = false;
            // 
            // CUST_WTFACT
            // 
            resources.ApplyResources(this.CUST_WTFACT, "CUST_WTFACT");
            this.CUST_WTFACT.FieldName = "CUST_WEIGHTAGE";
            this.CUST_WTFACT.Name = "CUST_WTFACT";
            this.CUST_WTFACT.OptionsColumn.AllowEdit = false;
            // 
            // tlError
            // 
            resources.ApplyResources(this.tlError, "tlError");
            this.tlError.FieldName = "ERROR";
            this.tlError.Name = "tlError";
            this.tlError.OptionsColumn.AllowEdit = false;
            // 
            // tlWarning
            // 
            resources.ApplyResources(this.tlWarning, "tlWarning");
            this.tlWarning.FieldName = "WARNING";
            this.tlWarning.Name = "tlWarning";
            this.tlWarning.OptionsColumn.AllowEdit = false;
            // 
            // tlExternalID
            // 
            resources.ApplyResources(this.tlExternalID, "tlExternalID");
            this.tlExternalID.FieldName = "EXTERNAL_APLNIK_ID";
            this.tlExternalID.Name = "tlExternalID";
            this.tlExternalID.OptionsColumn.AllowEdit = false;
            // 
            // tlcRemarks
            // 
            resources.ApplyResources(this.tlcRemarks, "tlcRemarks");
            this.tlcRemarks.FieldName = "REMARKS";
            this.tlcRemarks.Name = "tlcRemarks";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbImportToWBS,
            this.tsbClose});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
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
            this.tsbClose.Image = global::ImportWizard.Properties.Resources.tsbClose_Image;
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // FrmMSProjectImportSubtask
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtlMsProjectTask);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMSProjectImportSubtask";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FrmMSProjectImportSubtask_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlMsProjectTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleStartDate.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleStartDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleEndDate.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripScheduleEndDate)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion       
    }
    #endregion
}
#endregion
