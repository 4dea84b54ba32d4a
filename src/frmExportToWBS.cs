/*
 * Drives a wizard form that reads a task list from an Excel workbook through WbsExport or from a
 * project file. It copies the rows into oDsExcel and links the file's columns to the rows of
 * oDsWrenchFields by rebuilding and filling their LINK column. ValidateStage relies on that state,
 * on oDSExelClone and on sExcelFile. It requires links for TASK_ID, PARENT_ID and GENO_KEY, then
 * sorts the selected non-standard columns into workflow stages known for the order and leftover
 * custom names. FillMasterClones loads reference tables for the WBS and order once and caches them
 * in oDsMastersClone.
 */
namespace ImportWizard
{
    public partial class frmExportToWBS : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared tools object passed in by reference; used here for localization, messages, the
        /// server date, data queries and error logging.
        /// </summary>
        private Shared.Tools oTools;
        private WbsExport oWbsExport;
        private frmTaskLinking ofrmTaskLinking;
        /// <summary>
        /// Passed by reference to WbsExport.FetchFromExcel on every Excel read, so its contents
        /// come from the most recent read.
        /// </summary>
        private string[] sSheets;
        /// <summary>
        /// Set by ValidateStage to the file column names whose stage part matched a workflow stage,
        /// index-aligned with the stages it returns in sValidStages.
        /// </summary>
        private string[] sExelColumnNames;
        private string[] sCustomProperty;
        /// <summary>
        /// Row limit handed to FetchFromExcel; backed by iMaxRowNumber, which starts at 0.
        /// </summary>
        public int IMaxRowNumber
        {
            get { return iMaxRowNumber; }
            set { iMaxRowNumber = value; }
        }
        private CustomProperties.Custom oCustom = null;
        /// <summary>
        /// System field list whose first table carries ORGINAL field codes and a LINK column
        /// rebuilt on each file selection; a null LINK on the TASK_ID, PARENT_ID or GENO_KEY row
        /// makes ValidateStage fail.
        /// </summary>
        public System.Data.DataSet oDsWrenchFields;

        /// <summary>
        /// Private copy of the caller's task dataset; ValidateStage reads ORDER_ID from the first
        /// row of its HEADER table, so that table needs at least one row.
        /// </summary>
        public System.Data.DataSet oDsShared = new System.Data.DataSet();
        /// <summary>
        /// Source of project-file rows; the selection handler copies it into oDsExcel only when its
        /// first table has rows.
        /// </summary>
        private System.Data.DataSet oDsMsProjectTask = new System.Data.DataSet();
        public System.Data.DataSet oDsUpdate;
        private System.Data.DataSet oDsStage;
        private System.Data.DataSet oDsWFSTAGEDETAILS;
        private System.Data.DataSet oDsCustomDetails;
        /// <summary>
        /// Cache for FillMasterClones: null means not loaded yet or the last load failed.
        /// </summary>
        private System.Data.DataSet oDsMastersClone;
        private Shared.CDateTimeFormatter oFormatter;
        private System.Data.DataSet oDsTaskIds;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn15;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn26;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn27;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiEWI;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn28;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar rpiProgress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.ProgressBar pgrsBar1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnShowHide;
        private System.Windows.Forms.CheckBox chkLevels;
        private System.Windows.Forms.CheckBox chkTaskNames;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnLinkLoad;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnSelectXLSfile;
        private System.Windows.Forms.TextBox txtExcelFilePath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbAdvanced;
        private System.Windows.Forms.ToolStripButton tsbClear;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn25;
        private System.Windows.Forms.CheckBox chkDelTask;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn14;
        private System.Data.OleDb.OleDbConnection oOledbExcelConnection = null;
        private System.Data.OleDb.OleDbDataAdapter oOledbExelAdapter = null;
        private System.Windows.Forms.OpenFileDialog oSelectExcel;
        private System.Windows.Forms.Panel pnlShowHide;

        private System.Data.DataSet oDsTaskUpdate = new System.Data.DataSet();
        private System.Data.DataSet oDsCustProperty = new System.Data.DataSet();
        private System.Data.DataTable oDtWBS_DETAILS = new System.Data.DataTable();
        private System.Data.DataTable oDtTASK_LINKED_WBS = new System.Data.DataTable();
        private System.Data.DataTable oDtWBS_WFSTAGEDETAILS = new System.Data.DataTable();
        private System.Data.DataTable oDtWBS_TASK_ACCESS_RES = new System.Data.DataTable();
        private System.Data.DataTable oDtWBS_TASK_RESOURCE_DUR = new System.Data.DataTable();
        private System.Data.DataTable oDsNewDetails = new System.Data.DataTable();
        private System.Data.DataTable oDsNewUpadateDetails = new System.Data.DataTable();
        private System.Data.DataSet oDsMasters = new System.Data.DataSet();
        private System.Data.DataTable oDtCustomLov = null;
        /// <summary>
        /// Cleared before each project-file read; the handler then copies it as the imported data.
        /// </summary>
        private System.Data.DataSet oDsWrenchVsExcel = null;
        private System.Data.DataRow oNewRow = null;
        private int iTaskId = 0;
        private int iTasRevNo = 0;
        private bool bImportWithError = false;
        private int iMaxRowNumber = 0;
        private string connString = "";
        /// <summary>
        /// Working copy of the imported rows, widened by the selection handler with the extra TYPE,
        /// EWI, WARNING and date columns.
        /// </summary>
        public System.Data.DataSet oDsExcel = new System.Data.DataSet();
        /// <summary>
        /// Column list built by FillExcelColumn; ValidateStage reads its FIELD and SSELECT columns
        /// and needs at least one row.
        /// </summary>
        public System.Data.DataSet oDSExelClone = new System.Data.DataSet();
        /// <summary>
        /// ValidateStage rejects an empty value for both file types.
        /// </summary>
        public string sExcelFile = string.Empty;
        public bool bUpdateTaskName = false;
        private string sFilePath = string.Empty;
        private string[] sStageNames = null;
        private string[] sCLovs = null;
        private string sOriginCode = string.Empty;
        /// <summary>
        /// Recreated by each ValidateStage call; afterwards it holds either the full selected
        /// column names (no order, or no stages found) or only the bracket-stripped names that
        /// matched no stage.
        /// </summary>
        private System.Collections.ArrayList oArrCustomNames = new System.Collections.ArrayList(0);

        public int iHasWarning = 0;
        public int iSharedWbsId = 0;
        /// <summary>
        /// Stays -1 unless the constructor that takes an order id is used.
        /// </summary>
        public int iOrderID = -1;
        public int iIsFromOutSideWrn = 0;

        public int iBulkCopy = 0;
        public bool bImportSucceeded = false;
        /// <summary>
        /// Order id used in FillMasterClones' area code, structure and resource queries; the
        /// constructor that takes an order id sets it, the other leaves it 0.
        /// </summary>
        public int iSharedOrderId = 0;
        /// <summary>
        /// Chooses the project or Excel branch in the selection handler and the wording of
        /// ValidateStage's messages.
        /// </summary>
        public ImportFileTypes oImportFileType = ImportFileTypes.MsExcel;
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn16;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpiImage;
        private System.Windows.Forms.ImageList imlTasks;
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
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn10;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn11;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn13;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn12;
        private System.Windows.Forms.ToolTip ttpMsg;
        private DevExpress.XtraTreeList.TreeList xtlTasks;

        /// <summary>
        /// Captions that ValidateStage treats as fixed task fields and skips. Matching is exact and
        /// case-sensitive, so "Task Name" is skipped while "Design Review(Plan)" or "task name"
        /// goes on to the stage check.
        /// </summary>
        private static readonly string[] sStandardExcelFields = new string[]
        {
            "Task Code", "Task Name", "Forecasted Start", "Forecasted Finish", "Percentage Completed",
            "Actual Start", "Actual Finish", "Work Completed", "Task Genealogy", "Document Genealogy",
            "Document Number", "Sheet Number", "Vendor Document Number", "Client Document Number",
            "System Code", "System Description", "Area Code", "Area Description", "Origin Name",
            "Budgeted Duration", "Internal Start", "Internal Finish", "Forecast Date", "Meeting Date",
            "Task Priority", "Milestone Task", "Task Remarks", "Approval Requirement Code",
            "Task Identifier", "WBS Identifier", "Task Status", "Task Level Number",
            "Parent Task Identifier", "Predecessors", "Successors", "Resource Names",
            "Workflow Team Name", "TYPE1", "TYPE2", "TYPE3", "TYPE4", "TYPE5", "TYPE6", "TYPE7",
            "TYPE8", "TYPE31", "TYPE61", "EWI", "PGS", "Genealogy Identifier", "Sl_No", "Sl No",
            "Constraint Finish", "Constraint Start", "Baseline Duration", "Customer Weightage Factor",
            "Planned Start", "Planned Finish", "Document Created On", "Scheduled By", "Completed By",
            "Scheduled On", "IS_SUMMARY", "Completed On", "PredecessorValue", "Part Genealogy",
            "Privileged Task Resources", "Origin Type"
        };

        /// <summary>
        /// Copies the caller's dataset so later edits on this form do not reach it; the ref
        /// parameters are never reassigned.
        /// </summary>
        public frmExportToWBS(ref System.Data.DataSet oDsTasks, int iWbs_Id, int iOrder_Id, ref Shared.Tools roTools)
        {
            try
            {
                InitializeComponent();
                oDsShared = oDsTasks.Copy();
                oTools = roTools;
                iSharedWbsId = iWbs_Id;
                iSharedOrderId = iOrderID = iOrder_Id;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the other constructor but leaves iOrderID at its default of -1.
        /// </summary>
        public frmExportToWBS(ref System.Data.DataSet oDsTasks, int iWbs_Id, ref Shared.Tools roTools)
        {
            try
            {
                InitializeComponent();
                oDsShared = oDsTasks.Copy();
                oTools = roTools;
                iSharedWbsId = iWbs_Id;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Localizes the form, loads the default field list and sets up the show/hide panel state
        /// before the user can pick a file; the last step hands the module and form names to
        /// CWEIManager.Initialise.
        /// </summary>
        private void frmExportToWBS_Load(object sender, System.EventArgs e)
        {
            try
            {
                oTools.Localize(this, Shared.Enumerators.FormID.frmExportToWBS);
                FillWrenchDefaultFields();
                btnShowHide_Click(sender, e);
                Shared.CWEIManager oWEIManager = new Shared.CWEIManager(ref oTools);
                object oForm = this;
                string sErr = string.Empty;
                oWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oForm, ref sErr);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads the chosen file into oDsData, rebuilds column links and prepares oDsExcel; every
        /// failure is shown to the user and logged rather than thrown.
        /// </summary>
        private void btnSelectXLSfile_Click(object sender, System.EventArgs e)
        {
            string sErr = string.Empty;
            int iRet = -1;
            System.Data.DataSet oDsData = null;
            string sProjectFile = string.Empty;
            try
            {
                // The progress bar is hidden for the read; only the status label reports progress.
                pgrsBar1.Value = 0;
                pgrsBar1.Visible = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (oImportFileType == ImportFileTypes.MsProject)
                {
                    // SelectProjectFile returns -1 on failure, 0 when nothing was chosen (silent
                    // return) and any other value to continue.
                    iRet = SelectProjectFile(ref sProjectFile, ref sErr);
                    if (iRet == -1)
                        throw new System.Exception("Failed to collect Ms Project details\n" + sErr);
                    if (iRet == 0)
                        return;
                    if (oDsMsProjectTask.Tables[0].Rows.Count > 0)
                    {
                        oDsExcel = oDsMsProjectTask.Copy();
                        // Cleared first so the copy below can only come from this read by
                        // FillTaskListMsProject.
                        oDsWrenchVsExcel = null;
                        if (!FillTaskListMsProject())
                            return;
                        oDsData = oDsWrenchVsExcel.Copy();
                    }
                }
                else
                {
                    oSelectExcel.Filter = "Excel Files(*.xlsx*)|*.xlsx*";
                    if (oSelectExcel.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                    {
                        oDsData = new System.Data.DataSet();
                        if (oWbsExport == null)
                            oWbsExport = new WbsExport(ref oTools);
                        lblStatus.Text = "Reading Data from Excel file .....";
                        lblStatus.Refresh();
                        // Any return below 1 is a failed read and sErr carries the reason.
                        iRet = oWbsExport.FetchFromExcel(oSelectExcel.FileName, IMaxRowNumber, ref oDsData, ref sSheets, ref sErr);
                        if (iRet < 1)
                        {
                            System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            lblStatus.Text = "";
                            lblStatus.Refresh();
                            // This return skips the common reset after the catch, so the cursor
                            // and status are restored here.
                            return;
                        }
                        // The path box is updated only after a successful read.
                        txtExcelFilePath.Text = oSelectExcel.FileName;
                    }
                }

                // A cancelled dialog or an empty project task table leaves oDsData null, so
                // control reaches the no-data message below.
                if (oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0)
                {
                    if (oWbsExport == null)
                        oWbsExport = new WbsExport(ref oTools);
                    oWbsExport.FillExcelColumn(ref oDSExelClone, oDsData);
                    if (oDsWrenchFields.Tables.Count > 0)
                    {
                        // Dropping and re-adding LINK clears links from any earlier file; the new
                        // column is all null, so any field not relinked by the next call fails
                        // ValidateStage's checks.
                        if (oDsWrenchFields.Tables[0].Columns.Contains("LINK"))
                            oDsWrenchFields.Tables[0].Columns.Remove("LINK");
                        oDsWrenchFields.Tables[0].Columns.Add(new System.Data.DataColumn("LINK", typeof(int)));
                        oDsWrenchFields.AcceptChanges();
                    }
                    oWbsExport.LinkExcelColumnsWithWrenchFields(ref oDsWrenchFields, oDSExelClone, ref sErr);
                    xtlTasks.ClearNodes();
                    oDsExcel = oDsData.Copy();

                    // Columns the later import steps expect even when the file lacks them.
                    string[] sExtraColumns = new string[]
                    {
                        "TYPE1", "TYPE2", "TYPE3", "TYPE4", "TYPE5", "TYPE6", "TYPE7", "TYPE31", "TYPE61", "TYPE8",
                        "EWI", "WARNING", "PGS", "INTRSDATE", "INTRFDATE", "B_DUR", "C_WTFACT"
                    };
                    foreach (string sColumn in sExtraColumns)
                    {
                        if (!oDsExcel.Tables[0].Columns.Contains(sColumn))
                        {
                            // EWI and WARNING are text and the rest are integers; a column the
                            // file already has keeps its own type.
                            System.Type oType = (sColumn == "EWI" || sColumn == "WARNING") ? typeof(string) : typeof(int);
                            oDsExcel.Tables[0].Columns.Add(sColumn, oType);
                        }
                    }
                    oDsExcel.AcceptChanges();
                }
                else
                {
                    if (oImportFileType == ImportFileTypes.MsProject)
                        throw new System.Exception("There is no datas in the selected project file.\n Please select another project file.");
                    throw new System.Exception("There is no datas in the selected sheet.\n Please select Advanced option to select another excel sheet");
                }
                // The tree is emptied here and not refilled by this handler.
                xtlTasks.ClearNodes();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // Shows the message first, then logs; a failure while logging is ignored so it
                // cannot replace the original error.
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
            // Shared reset reached after success and after a caught exception.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            lblStatus.Text = "";
            lblStatus.Refresh();
        }

        /// <summary>
        /// Import: checks the loaded file against the tasks of the WBS (ValidateStage, the custom
        /// property columns, ValidateMapping, which shows the differences and errors in the tree)
        /// and, when it passes, writes the changes (ModifyWBS_BulkCopy, which commits the
        /// transaction ValidateMapping began). A failure is shown to the user and that transaction
        /// is rolled back; the status text is cleared either way.
        /// </summary>
        private void btnImport_Click(object sender, System.EventArgs e)
        {
            string sErr = string.Empty;
            string sRollbackErr = string.Empty;
            System.Data.DataSet oDsLoc = null;
            try
            {
                sExcelFile = txtExcelFilePath.Text;
                bUpdateTaskName = chkTaskNames.Checked;
                int iRet = ValidateStage(ref sStageNames, ref sErr);
                if (iRet == 2)
                    iRet = ValidateCustomProperties(oArrCustomNames, ref sErr);
                if (iRet == 1)
                    iRet = ValidateMapping(ref oDsLoc, ref sErr);
                if (iRet == 1)
                    iRet = ModifyWBS_BulkCopy(ref oDsLoc, sStageNames, ref sErr);
                if (iRet != 1)
                    throw new System.Exception(sErr);
                bImportSucceeded = true;
                System.Windows.Forms.MessageBox.Show("The tasks of the WBS were updated.", oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                oTools.DBTransaction("R", ref sRollbackErr);
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnImport_Click", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
            finally
            {
                lblStatus.Text = "";
                lblStatus.Refresh();
            }
        }

        /// <summary>
        /// Cancel: closes the form; nothing more is written.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fills oDsWrenchFields with the program's task fields a file column can be linked to
        /// (FIELD caption, ORGINAL column, LINK empty), through the wizard's list
        /// (frmImportWizard.FillWrenchDefaultFields) for the order: its spreadsheet list for both
        /// file types, as this form compares and writes the forecast dates as SCH_START_DATE and
        /// SCH_FINISH_DATE, with the project file's predecessors (PredecessorValue) as PREDECESSORS
        /// for an MS Project file.
        /// </summary>
        private void FillWrenchDefaultFields()
        {
            frmImportWizard oWizard = new frmImportWizard(ref oTools, iSharedWbsId, iSharedOrderId);
            try
            {
                oWizard.oImportFileType = frmImportWizard.ImportFileTypes.MsExcel;
                oWizard.FillWrenchDefaultFields();
                oDsWrenchFields = oWizard.oDsWrenchFields;
                if (oImportFileType == ImportFileTypes.MsProject && oDsWrenchFields.Tables.Count > 0)
                    oDsWrenchFields.Tables[0].Rows.Add("PredecessorValue", System.DBNull.Value, "PREDECESSORS");
            }
            finally
            {
                oWizard.Dispose();
            }
        }

        /// <summary>
        /// Returns -1 with sErr on failure, 1 when every selected non-standard column matched a
        /// workflow stage or there were none, and 2 when some names are left for custom properties
        /// in oArrCustomNames.
        /// </summary>
        private int ValidateStage(ref string[] sValidStages, ref string sErr)
        {
            int iRet = -1;
            int iIndex = 0;
            int iOrderId = 0;
            string[] sQuery = new string[3];
            string[] sStages;
            string[] sColumns;
            string sDate = string.Empty;
            string sStageList = string.Empty;
            string sColumnList = string.Empty;
            System.Collections.ArrayList oArrStages = new System.Collections.ArrayList(0);
            System.Collections.ArrayList oArrColumns = new System.Collections.ArrayList(0);
            // Reset so the custom names reflect only this call.
            oArrCustomNames = new System.Collections.ArrayList(0);
            sErr = string.Empty;
            oDsStage = new System.Data.DataSet();
            try
            {
                oTools.Msg("Validating details...");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The server date must be fetched successfully (return 1) before anything else is
                // checked.
                if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    throw new System.Exception(sErr);
                if (oImportFileType != ImportFileTypes.MsProject)
                {
                    if (sExcelFile.Equals(""))
                        throw new System.Exception(oTools.GetMessage("Please select an excel file.", 1800041, true));
                    if (!(oDSExelClone != null && oDSExelClone.Tables.Count >= 1) || oDSExelClone.Tables[0].Rows.Count < 1)
                        throw new System.Exception("Please select an excel file, with data in the sheets");
                }
                else
                {
                    if (sExcelFile.Equals(""))
                        throw new System.Exception(oTools.GetMessage("Please select a project file.", 1800041, true));
                    if (!(oDSExelClone != null && oDSExelClone.Tables.Count >= 1) || oDSExelClone.Tables[0].Rows.Count < 1)
                        throw new System.Exception("Please select a project file with data.");
                }
                iRet = 0;
                // Each filter finds a field row that was not linked to any file column; TASK_ID,
                // PARENT_ID and GENO_KEY are mandatory.
                if (oDsWrenchFields.Tables[0].Select("LINK IS NULL and ORGINAL='TASK_ID'").Length != 0)
                    throw new System.Exception("Task Id is not linked with wrench fields \n Please check this with advanced options");
                if (oDsWrenchFields.Tables[0].Select("LINK IS NULL and ORGINAL='PARENT_ID'").Length != 0)
                    throw new System.Exception("Parent Id is not linked with wrench fields \n Please check advance options");
                if (oDsWrenchFields.Tables[0].Select("LINK IS NULL and ORGINAL='GENO_KEY'").Length != 0)
                    throw new System.Exception("Geneology is not linked with wrench fields \n Please check this with advanced options");
            }
            catch (System.Exception ex)
            {
                // Failures in this first block return only the message, while the later blocks
                // return ex.ToString() with the stack trace.
                sErr = ex.Message;
                return -1;
            }

            try
            {
                // Only columns the user selected (SSELECT=1) are considered.
                foreach (System.Data.DataRow oRow in oDSExelClone.Tables[0].Select("SSELECT=1"))
                {
                    string sField = oRow["FIELD"].ToString();
                    if (System.Array.IndexOf(sStandardExcelFields, sField) >= 0)
                        continue;

                    oArrColumns.Capacity = oArrColumns.Capacity + 1;
                    oArrStages.Capacity = oArrStages.Capacity + 1;
                    // Text before the first bracket is taken as the stage name: "Design
                    // Review(Plan)" gives stage "Design Review" and keeps the full caption as its
                    // column. A bracket at position 0 is not split.
                    int iBracket = sField.IndexOf("(");
                    if (iBracket > 0)
                        oArrStages.Add(sField.Substring(0, iBracket));
                    else
                        oArrStages.Add(sField);
                    oArrColumns.Add(sField);
                }

                // Only standard fields were selected; sValidStages is left as passed in.
                if (oArrStages.Count == 0)
                    return 1;

                sStages = new string[oArrStages.Count];
                sColumns = new string[oArrStages.Count];
                oArrStages.CopyTo(sStages);
                oArrColumns.CopyTo(sColumns);
                try
                {
                    // Without an order there is nothing to match against, so every non-standard
                    // column becomes a custom name.
                    if (oDsShared.Tables["HEADER"].Rows[0]["ORDER_ID"] == System.DBNull.Value)
                    {
                        oArrCustomNames = oArrColumns;
                        return 2;
                    }
                    iOrderId = System.Convert.ToInt32(oDsShared.Tables["HEADER"].Rows[0]["ORDER_ID"].ToString().Trim());
                    // Both queries go to GetData together; only the first table, the order's
                    // workflow template rows, is searched below.
                    sQuery[0] = "*, SELECT * FROM ORDER_WFPLAN_TEMPLATE WHERE PROJECT_ID=" + iOrderId + " ORDER BY SL_NO";
                    sQuery[1] = "*, SELECT DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, WT.STAGE_NAME, DESCRIPTION, 'A' ROW_STATUS  FROM ORDER_WFPLAN_TEMPLATE OT  INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID  INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME  WHERE WH.WBS_ID = " + iSharedWbsId + " ORDER BY SL_NO ";
                    iRet = oTools.GetData(oTools.Native, sQuery, ref oDsStage, ref sErr);
                    if (iRet != 1)
                        return -1;

                    if (oDsStage.Tables.Count > 0 && oDsStage.Tables[0].Rows.Count > 0)
                    {
                        foreach (string sStage in sStages)
                        {
                            // Stages are matched against DESCRIPTION, with single quotes doubled
                            // for the filter syntax, e.g. O'Neil becomes O''Neil.
                            System.Data.DataRow[] oStageRows = oDsStage.Tables[0].Select("DESCRIPTION='" + sStage.Replace("'", "''") + "'");
                            if (oStageRows.Length > 0)
                            {
                                sStageList = sStageList + sStage + ",";
                                sColumnList = sColumnList + sColumns[iIndex] + ",";
                            }
                            // Advanced on every pass so sColumns[iIndex] stays paired with the
                            // current stage.
                            iIndex++;
                            if (oStageRows.Length == 0)
                            {
                                oArrCustomNames.Capacity = oArrCustomNames.Capacity + 1;
                                oArrCustomNames.Add(sStage);
                            }
                        }
                        // Trims the trailing comma before splitting; when nothing matched,
                        // sValidStages and sExelColumnNames keep their earlier values.
                        if (sStageList != string.Empty)
                        {
                            sStageList = sStageList.Substring(0, sStageList.Length - 1);
                            sColumnList = sColumnList.Substring(0, sColumnList.Length - 1);
                            sValidStages = sStageList.Split(new char[] { ',' });
                            sExelColumnNames = sColumnList.Split(new char[] { ',' });
                        }
                        // The list was recreated empty at the start and its capacity only grows in
                        // the unmatched branch above, so this returns 2 exactly when some stage
                        // was unmatched. Example: stages Design and Review with only Design in the
                        // template give sValidStages {Design}, custom names {Review} and a return
                        // of 2.
                        if (oArrCustomNames.Capacity > 0)
                            return 2;
                    }
                    else if (oArrColumns.Count > 0)
                    {
                        oArrCustomNames = oArrColumns;
                        return 2;
                    }
                    return 1;
                }
                catch (System.Exception ex)
                {
                    sErr = ex.ToString();
                    return -1;
                }
            }
            catch (System.Exception ex)
            {
                sErr = ex.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Loads eight reference tables for the current WBS and order in one SelectGeneric call and
        /// names them; returns true at once when they are already cached.
        /// </summary>
        private bool FillMasterClones()
        {
            bool bResult;
            string sErr = string.Empty;
            if (oDsMastersClone != null)
                return true;

            // Each entry is the select list for the table expression at the same index in sTables.
            string[][] sColumns = new string[][]
            {
                new string[] { "AREA_CODE,AREACODE_ID" },
                new string[] { "DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, WT.STAGE_NAME, DESCRIPTION, 'A' ROW_STATUS,WT.WF_TEAM_ID " },
                new string[] { "  TASK_ID,CLIENT_DOC_NO,VENDOR_DOC_NO " },
                new string[] { " GENEALOGY.GENO_KEY,DP_LEVEL_TASK.DOC_NO_REQ_SCHE,GENEALOGY.GENEALOGY_STRING " },
                new string[] { " OBJECT_ID,TASK_ID " },
                new string[] { " ORDER_STRUCTURE.STRUCTURE_ID,PART_GROUP_MSTR.GROUP_DESC,ORDER_STRUCTURE.GROUP_CODE " },
                new string[] { " WBS_TASK_USERS.TASK_ID,WBS_TASK_USERS.LOGIN_NAME " },
                new string[] { " DISTINCT LOGIN_NAME,WBS_PERMISSION " }
            };
            // Table and filter text per query; the filters use iSharedOrderId and iSharedWbsId, so
            // both must be set before the first call.
            string[] sTables = new string[]
            {
                "ORDER_AREACODES WHERE ORDER_ID=" + iSharedOrderId,
                "ORDER_WFPLAN_TEMPLATE OT  INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID  INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME  WHERE WH.WBS_ID = " + iSharedWbsId + " ORDER BY SL_NO",
                " WBS_DETAILS WHERE  IS_DELETED<>1 AND WBS_ID = " + iSharedWbsId + " AND ((CLIENT_DOC_NO IS NOT NULL AND CLIENT_DOC_NO !='') OR( VENDOR_DOC_NO IS NOT NULL AND VENDOR_DOC_NO!='' )) ",
                "GENEALOGY INNER JOIN DP_LEVEL_TASK ON GENEALOGY.GENO_KEY=DP_LEVEL_TASK.GENO_KEY ",
                "WBS_OBJECTS WHERE LINK_TYPE=0 AND OBJECT_TYPE=0",
                "ORDER_STRUCTURE INNER JOIN PART_GROUP_MSTR ON ORDER_STRUCTURE.GROUP_CODE=PART_GROUP_MSTR.GROUP_CODE WHERE ORDER_STRUCTURE.ORDER_ID=" + iSharedOrderId,
                "WBS_TASK_USERS INNER JOIN WBS_DETAILS ON WBS_TASK_USERS.TASK_ID=WBS_DETAILS.TASK_ID WHERE WBS_DETAILS.WBS_ID=" + iSharedWbsId + " and WBS_DETAILS.TASK_REVNO=WBS_TASK_USERS.TASK_REVNO",
                "ORDER_RES WHERE ORDER_ID=" + iSharedOrderId
            };

            bResult = SelectGeneric(sColumns, sTables, null, ref oDsMastersClone, ref sErr);
            if (!bResult)
            {
                // Reset to null so the next call tries the load again instead of using a partial
                // result.
                oDsMastersClone = null;
                System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1946"), 2100052, true) + "\n\n" + sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                string[] sTableNames = new string[]
                {
                    "ORDER_AREACODES", "ORDER_WFPLAN_STAGES", "CLIENT_VENDOR_DOC_NOS", "TaskGeno",
                    "LinkedDocs", "OrderSystem", "AccessUsers", "OrderRes"
                };
                // Names are given by position, so result table 1 becomes ORDER_WFPLAN_STAGES; this
                // relies on SelectGeneric returning one table per query in the same order.
                for (int iTable = 0; iTable < sTables.Length; iTable++)
                {
                    oDsMastersClone.Tables[iTable].TableName = sTableNames[iTable];
                }
            }
            return bResult;
        }
    }
}
