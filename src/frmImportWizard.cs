/*
 * Holds the state and entry points of a DevExpress wizard form that imports task data from Excel
 * into a WBS, exports it, or bulk-updates existing items. The mode is kept as a plain int in
 * eOperation and the kind of caller in eFrom. Several constructors each fill a different subset of
 * the shared fields, such as the tools object, the WBS and order ids, and caller-supplied data
 * sets. The Load handler reads eOperation and eFrom to pick the window title, the welcome text and
 * its setup calls, so both must be set before the form is shown. Several enums give the same
 * integers under other names, so code using either naming compares equal against those ints.
 * Cancelling pauses the result-processing thread while the user confirms, then resumes it or drops
 * it.
 */
namespace ImportWizard
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraWizard;
    using Shared;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Reflection;
    using System.Windows.Forms;
    using WMsg;
    using SpreadsheetGear;
    using System.Windows.Forms.VisualStyles;

    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Plain wrapper over iMaxRowNumber with no range check, so negative values are stored as
        /// given; it starts at 0.
        /// </summary>
        public int IMaxRowNumber
        {
            get
            {
                return iMaxRowNumber;
            }
            set
            {
                iMaxRowNumber = value;
            }
        }

        /// <summary>
        /// Exposes iCallForUpdate without any check; the field has no initializer, so it reads 0
        /// until a caller assigns it.
        /// </summary>
        public int CallForUpdate
        {
            get
            {
                return iCallForUpdate;
            }
            set
            {
                iCallForUpdate = value;
            }
        }

        /// <summary>
        /// Exposes iExtAppLinkID without any check; it reads 0 until a caller assigns it.
        /// </summary>
        public int ExtApplinkID
        {
            get
            {
                return iExtAppLinkID;
            }
            set
            {
                iExtAppLinkID = value;
            }
        }

        private string sPath = string.Empty;
        private string sPathOnly = string.Empty;
        private string sExtensionOnly = string.Empty;
        private string sWBSRefNo = string.Empty;
        private string sFullpath = string.Empty;
        private int iBrowsed = 0;
        private bool bTaskNameNotInExcel = false;
        public int iRuleSetNameAddedDirectly = 0;
        private int iImportStatus = 0;
        private DataSet oDsUpdatedLoc = new DataSet();

        public  bool bStopThread = false;
        public System.Threading.Thread oValidateThread;
        public System.Threading.Thread oValidateTaskCustomThread;
        public System.Threading.Thread oValidateDocumentCustomThread;
        /// <summary>
        /// Reference to the result-processing thread that the cancel handler suspends, resumes or
        /// clears; it starts null and is set back to null after any cancel that is not refused
        /// while that thread was suspended.
        /// </summary>
        public System.Threading.Thread oTHProcessImportResult;
        public bool bOrderStartValid = false;
        public bool bOrderEndValid = false;
        public bool bErrorFreeValidation;

        public int iRuleSetItems;
        public DataSet oDsWrenchVsExcel = null;
        public DataSet oDsExcel = null;
        public DataSet oDsMastersClone = null;
        public DataSet oDsSecurity = null;

        public string[] sExcelColums = null;
        private string[] sMappingStages;
        public bool bAddSubTaskSucceded = false;
        public DataTable oDtWBSDetails = new DataTable();
        public int iWbsRevNo = 0;
        private DevExpress.XtraWizard.WizardPage WPSelectedPage;
        private DevExpress.XtraWizard.WizardPage WPPrevPage;
        private Dictionary<string, string> moParentPropList = null;
        private DataTable oDtOriginDetails = null;
        private DataSet oDsTaskCustom = new DataSet();
        /// <summary>
        /// Integer codes of the wizard's modes; eOperation stores one of these as an int, so
        /// comparisons cast the member to int. Because each alias below shares its value with an
        /// earlier member, EOperation.Import equals EOperation.TaskInitial, and Enum.ToString on
        /// such a value may return either name.
        /// </summary>
        public enum EOperation
        {
            TaskInitial = 0,
            TasksExportFromWrench = 1,
            BulkUpdateContents = 2,
            BulkUpdateStructure = 3,
            BulkImportingTasks = 4,
            BulkUpdateTasks = 5,
            Documents = 6,
            // The names the page router gives the same modes (frmImportWizard.PageChanging.cs).
            Import = TaskInitial,
            Export = TasksExportFromWrench,
            Iupdate = BulkUpdateContents,
            Iupdate3 = BulkUpdateStructure,
            ImportSubTask = BulkImportingTasks
        }

        /// <summary>
        /// The modes of eOperation under the names the page loader (frmImportWizard.Navigation.cs) and the
        /// error review (frmImportWizard.UpdateMastersAndErrorLinks.cs) give them.
        /// </summary>
        private enum ImportExportTypes
        {
            /// <summary>
            /// Each member is cast from EOperation, so the numbers follow EOperation if its values
            /// change; there is no member here for BulkUpdateTasks (5) or Documents (6).
            /// </summary>
            ImportWithCustomField = (int)EOperation.TaskInitial,
            ExportWithCustomField = (int)EOperation.TasksExportFromWrench,
            UpdateWithCustomField = (int)EOperation.BulkUpdateContents,
            MsProjectBulkUpdate = (int)EOperation.BulkUpdateStructure,
            MsProjectBulkImport = (int)EOperation.BulkImportingTasks
        }

        /// <summary>
        /// Another naming of the eOperation values: CheckList carries the value 3 of
        /// BulkUpdateStructure, and there is no member for the export value 1.
        /// </summary>
        private enum ImportTypes
        {
            ImportExcel = (int)EOperation.TaskInitial,
            UpdateExcel = (int)EOperation.BulkUpdateContents,
            CheckList = (int)EOperation.BulkUpdateStructure,
            SubTaskImport = (int)EOperation.BulkImportingTasks
        }

        /// <summary>
        /// Current mode as an int rather than the enum, so any of the enums above can be compared
        /// with it after a cast. It defaults to 0, the initial task import, and Load reads it, so
        /// callers set it before showing the form.
        /// </summary>
        public int eOperation = (int)EOperation.TaskInitial;

        /// <summary>
        /// Where the wizard was opened from; eFrom holds one of these values as an int.
        /// </summary>
        private enum EOrderOfInvoking
        {
            HomeWFNode = 0,
            HomeProject = 1,
            ExcelAppLink = 2,
            MSProject = 3
        }
        /// <summary>
        /// Defaults to 1, HomeProject; Load runs FillWrenchDefaultFields only when this is 1 and
        /// eOperation is 2.
        /// </summary>
        public int eFrom = (int)EOrderOfInvoking.HomeProject;

        /// <summary>
        /// eFrom under the names of the page router: Manual, the caller hands in the file or the
        /// tasks (HomeWFNode); Browse, the user picks them in the wizard (HomeProject).
        /// </summary>
        private enum EFrom
        {
            Manual = (int)EOrderOfInvoking.HomeWFNode,
            Browse = (int)EOrderOfInvoking.HomeProject
        }

        /// <summary>
        /// Names eFrom values by data source: Wrench shares 1 with HomeProject and Excel shares 2
        /// with ExcelAppLink; MSProject (3) has no name here.
        /// </summary>
        private enum ImportFrom
        {
            Wrench = (int)EOrderOfInvoking.HomeProject,
            Excel = (int)EOrderOfInvoking.ExcelAppLink
        }

        /// <summary>
        /// Where the import reads the WBS's current tasks from (frmImportWizard.UpdateBulkImport.cs): from the
        /// server when the user browsed for the file, from the tasks already loaded when the
        /// caller handed the file in.
        /// </summary>
        private static class WBSEnumerators
        {
            /// <summary>
            /// Constants rather than enum members, so they compare with the int eFrom without a
            /// cast: NUCLEUS is 1 (Browse) and MICROSOFTEXCEL is 0 (Manual).
            /// </summary>
            public static class WorkBreakDownDetailsFrom
            {
                public const int NUCLEUS = (int)EFrom.Browse;
                public const int MICROSOFTEXCEL = (int)EFrom.Manual;
            }
        }

        /// <summary>
        /// Kind of object the wizard works on; eObject stores one of these values as an int.
        /// </summary>
        private enum EObject
        {
            WBS = 0,
            Task = 1,
            TaskAccessability = 2
        }
        /// <summary>
        /// Holds 0 (WBS) until a caller changes it.
        /// </summary>
        public int eObject = (int)EObject.WBS;

        /// <summary>
        /// Names the Task value (1) for code that uses this naming of eObject.
        /// </summary>
        private enum ImportExportObjects
        {
            Tasks = (int)EObject.Task
        }

        /// <summary>
        /// WBS the wizard works on. Five of the eight constructors set it; the one taking a task id
        /// and a data set sets miWbsID instead and leaves this at 0.
        /// </summary>
        public int WbsId = 0;
        public int iParentTaskIdForSubTasks = 0;
        public int iParentTaskLevel = 0;
        /// <summary>
        /// Stays -1 until a constructor that takes an order id, or the caller, sets it.
        /// </summary>
        public int iOrderId = -1;
        private int iCallForUpdate;
        private int iIsTemplate = 0;
        private string sWBSName = string.Empty;
        private DataRow[] oDrFilter = null;
        private bool bPredSucRes = false;
        private bool bOriginType = false;
        private bool bTaskResource = false;
        private bool bRuleset = false;

        private int iExtAppLinkID;


        private DataSet oDscolumnNames;
        private DataSet oDsSelcolumnNames;
        private DataTable oDtTasks;
        private DataTable oDtExcelTaskDetails;
        private DataSet oDsImportFromExcel;
        private DataSet oDsPercentage_Task;
        private CDateTimeFormatter oFormatter;
        public CProgressBarManager oProgressManager;
        private Tools oTools;
        private WSecurity.Tools oSecurity;
        private SaveFileDialog sfdExcel;
        private WbsExport oWbsExport;
        public DataSet oDsWrenchFields;
        public string[] sSheets;
        private DataSet oDsStage;
        public string sLogId;
        private string[] sExelColumnNames;
        public string[] sStageName;
        public string[] sStageFieldName;
        public string[] sStageFieldsInTable;
        private string[] sCustomProperty;
        private DataSet oDsWFSTAGEDETAILS;
        private DataSet oDsCustomDetails;
        private int iSelectedIndex = -1;
        private DataSet oDsTaskIds;
        public DataSet oDsUpdate;
        private DateTime dtmOrderStartDate;
        private DateTime dtmOrderEndDate;
        private AppLink.MsProject_Interface oMsProject_Interface;
        private int iFileID;
        public int iPackageBasedProgress = 0;

        private DataSet oDsTemplate;
        private DataSet oDsInterimError;

        private DevExpress.XtraWizard.WizardControl wizardControl;
        private DevExpress.XtraWizard.WelcomeWizardPage wpWelcome;
        private DevExpress.XtraWizard.WizardPage wpPage2;
        private DevExpress.XtraWizard.CompletionWizardPage wpComplition;
        private Label label2;
        private TextBox txtProject2;
        private Label label1;
        private TextBox txtFilePath2;
        private Button btnBrowseFile2;
        private Button btnProject2;
        private Label label4;
        private Label label3;
        private LinkLabel lnlGenerateTemp2;
        private LinkLabel lnlAdvance2;
        private WizardPage wpPage3;
        private Label label5;
        private Label label6;
        private Label label7;
        private LinkLabel lnlAdvance3;
        private Button btnBrowseFile3;
        private TextBox txtFilePath3;
        private Button btnProject3;
        private TextBox txtProject3;
        private WizardPage wpPage4;
        private Label label10;
        private LinkLabel lnlAdvance4;
        private Button btnBrowseFile4;
        private TextBox txtFilePath4;
        private Label label9;
        private Button btnProject4;
        private TextBox txtProject4;
        private Label label8;
        private CheckBox chkUpdTaskName4;
        private string sOrderNo = string.Empty;
        public string sOrderNoForImport = string.Empty;

        private bool bForward = true;
        private WizardPage wpPage5;
        private DataSet oDsUnselTasks = new DataSet();
        private DataSet oDsSelTasks = new DataSet();
        private DataSet oDsTasks = new DataSet();
        private DataTable oDtHelps = null;

        public bool bSuccessWithFailure = false;
        public bool bFailure = false;
        public bool bWarning = false;

        private Label label11;
        private DataSet oDsExcelClone = new DataSet();
        private DataTable oDtExportData = new DataTable();
        /// <summary>
        /// Defaults to Excel; callers can change this public field before showing the form.
        /// </summary>
        public ImportFileTypes oImportFileType = ImportFileTypes.MsExcel;
        public DataTable oDtCustomLov = new DataTable();
        private string sExportFile = string.Empty;
        private string sTaskIDsforUpdate = string.Empty;
        public Panel pnlProgress;
        public CheckBox chkConclude;
        private Label lblStaticText;
        public Label lblTotalProgress;
        public CheckBox chkDocumentsCustom;
        public CheckBox chkTaskCustom;
        public CheckBox chkDocuments;
        public CheckBox chkInitial;
        public CheckBox chkTasks;
        public CheckBox chkLevel;
        public ProgressBar pbrProgressBar;
        private WizardPage wpPage6;
        private WizardPage wpPage7;
        private Button btnProjectID7;
        private TextBox txtProjectID7;
        private Label label13;
        private Button btnDeSelect7;
        private Button btnSelect7;
        private WizardPage wpPage8;
        private Button btnDeSelect8;
        private Button btnSelect8;
        private LinkLabel lnlDisplayWreScr;
        private Label label14;
        private Label label15;
        private Panel panel1;
        private CheckBox checkBox1;
        private Label label16;
        private Label label17;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private ProgressBar progressBar1;
        private DevExpress.XtraTreeList.TreeList xtlSelTasks7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn61;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn62;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn63;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn64;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn65;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn66;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn67;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn68;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn69;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn70;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn71;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn72;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn73;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn74;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn75;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn76;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn77;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn78;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn79;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn80;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn81;
        private DevExpress.XtraGrid.GridControl grdSelCols8;
        private DevExpress.XtraGrid.Views.Grid.GridView gvSelCols;
        private DevExpress.XtraGrid.Columns.GridColumn grdField2;
        private DevExpress.XtraGrid.Columns.GridColumn grdMandatory2;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit repositoryItemMemoExEdit3;
        private DevExpress.XtraGrid.GridControl grdAvaCols8;
        private DevExpress.XtraGrid.Views.Grid.GridView gvTaskCols;
        private DevExpress.XtraGrid.Columns.GridColumn grdField1;
        private DevExpress.XtraGrid.Columns.GridColumn grdMandatory1;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit repositoryItemMemoExEdit2;
        private ProgressBar pgrsBar1;
        private Label lblValidationMessage;
        private Label label18;
        private Label lblStatus;
        private Label lblStatusTemp;
        private Label lblErrorMessage;
        private CheckBox chkImportBySkippingErrors;
        private DevExpress.XtraTreeList.TreeList xtlAvaTasks7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSlNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTaskID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWBS_ID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TaskSelectColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiSelect;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTaskName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTaskCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSchStartDate;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSchFinishDate;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcActStartDate;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcActFinishDate;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPercentage;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcGenoString;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcTaskRevNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocGeno;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDocGenoString;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcBudgettedDur;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSystemGroupDesc;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcAREA_DESCRIPTION;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSummary;
        private WizardPage wpPage9;
        private Button btnBrowseFile9;
        private TextBox txtFilePath9;
        private GroupBox grpBrowseFile9;
        private CheckBox chkOpenfile;
        private CheckBox chkDelTask;
        private LinkLabel lnlFilepath;
        private LinkLabel lnlWriteExcel;
        private Label lblValidation;
        private DataSet oDsMasters = new DataSet();
        private Button btnDeSelectAll8;
        private Button btnSelectAll8;
        private WizardPage wpPage10ExportPgrs;
        private Panel ExportPanel;
        private Label lblPercnt10;
        private Label label19;
        private Label label12;
        public ProgressBar pgbrExport;
        private CheckBox chkWriting10;
        private CheckBox chkcbSecurity10;
        private CheckBox chkTaskDtls10;
        private DataSet oDsUpdateErrors = new DataSet();
        private bool bUpdateWithErrors = false;
        private bool bBulkUpdateonGrid = false;
        private DataTable oDtColumnsOrg = new DataTable();
        private CheckBox chkAcceptalldatefromExcel;
        private ComboBox cbTemplate;
        private RadioButton rbTemplate;
        private RadioButton rbSelectedColumns;
        private RadioButton rbAll;
        private Button btnDown;
        private Button btnUp;
        private DataSet oDsCustom = new DataSet();
        public DataSet oDsTask_Pred_Succ = new DataSet();
        public DataSet oDsPlanTemplate = new DataSet();

        private ProgressBar prgsBarUpdateTask;
        private NumericUpDown nudBatchesUpdate;
        private CheckBox chkBatchWiseUpdate;
        private Label lblBatchUpdate;
        private Label lblBatchImport;
        private NumericUpDown nudBatchesImport;
        private CheckBox chkBatchWiseImport;
        public DataSet oDsCustomNew = new DataSet();
        private Label lblPropNotUpdate;
        /// <summary>
        /// Created with every form instance, whichever constructor runs.
        /// </summary>
        public AppLink.WrenchExcelLink oExcel = new AppLink.WrenchExcelLink();
        /// <summary>
        /// Full path of TimeList.txt in the directory of the running executable, fixed when the
        /// form is built.
        /// </summary>
        private string sFilePath111 = System.Windows.Forms.Application.StartupPath.ToString() + "\\TimeList.txt";
        private DataTable oDtRemove_Task_Access_Resourse = null;
        private DataTable oDtRemove_Task_Resourse = null;
        private DataTable oDtRemove_Rule_Set_info = null;
        /// <summary>
        /// Set only by the constructor that takes a task id; miTaskID stays 0 unless that id is
        /// positive.
        /// </summary>
        private int miWbsID = 0;
        private int miTaskID = 0;
        private DataSet mdsWBS = new DataSet();
        private DataSet dsMSP = new DataSet();
        private DataSet dsIMPORT = null;
        public int iMPPID = 0;
        private int iMaxRowNumber = 0;
        private string sGenealogy = string.Empty;
        private int iDefGenealogy = -1;
        private string sProjectStartDate = string.Empty;
        private string sProjectEndDate = string.Empty;

        private string sFilePath = string.Empty;
        private bool bAnyoftheTaskUpdated = false;
        public int iBulkCopy = 0;
        private DataSet oDsMsProjectTask = new DataSet();
        public DataSet oDSExelClone = new DataSet();
        private ArrayList oArrCustomNames = new ArrayList(0);
        public int iHasSuccess = 0;
        private int iLinkValidated = 0;
        private int iTaskGeneology = -1;
        private string[] sStageNames = null;
        private string[] sCLovs = null;
        private string sExcelFilePath = string.Empty;
        private string sLoginId = string.Empty;
        public int iHasWarning = 0;

        private bool bImportWithError = false;
        private DataSet oDsTaskUpdate = new DataSet();
        private DataSet oDsCustProperty = new DataSet();
        private DataTable oDtWBS_DETAILS = new DataTable();
        private DataTable oDtTASK_LINKED_WBS = new DataTable();
        private DataTable oDtWBS_WFSTAGEDETAILS = new DataTable();
        private DataTable oDtWBS_TASK_ACCESS_RES = new DataTable();
        private DataTable oDtWBS_TASK_RESOURCE_DUR = new DataTable();
        private DataTable oDtRuleofCreditDetails = new DataTable();
        private string sOriginCode = string.Empty;
        private DataSet oDsCustCommon = null;
        public bool bUpdateTaskName = false;
        private int iTaskId = 0;
        private int iTasRevNo = 0;
        public int iProjectRevisionId = 0;
        private DataRow oNewRow = null;
        public string sExcelFile = string.Empty;
        public bool bImportSucceeded = false;
        private bool bImportOperationSuccessWithAnyTask = false;

        public bool bIsSuccess = false;
        public bool bCsvFormat = false;
        public bool bforSubTaskExport = false;
        public string sforSubtaskExportTaskids = string.Empty;
        private bool bIsWarning = false;
        public DataTable oDtSubTaskInfo = new DataTable();
        private WBSTools oWBSTools = null;

        private double lDirectorySize = 0;
        private OleDbConnection oOledbExcelConnection = null;
        private OleDbCommand oOledbExcelCommand = null;

        private DataSet oDsImportSuccess = null;
        public DataSet oDsShared = new DataSet();

        private System.ComponentModel.IContainer components = null;

        #region Constructors

        /// <summary>
        /// Builds only the controls and leaves every field at its initializer, so oTools stays null
        /// here.
        /// </summary>
        public frmImportWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the caller's data sets by reference, so the form and the caller work on the same
        /// objects. sFilePath goes to sExcelFilePath, not to the sFilePath field. The progress
        /// manager made here is replaced by a new one in Load.
        /// </summary>
        public frmImportWizard(ref Tools roTools, string sFilePath, DataSet oDsExcelCl, DataSet oDsWrenchFlds, DataSet oDsTAskLin, DataSet oDsEx, int iOrderID)
        {
            InitializeComponent();
            oTools = roTools;
            oDSExelClone = oDsExcelCl;
            sExcelFilePath = sFilePath;
            iOrderId = iOrderID;
            oDsWrenchFields = oDsWrenchFlds;
            oDsShared = oDsTAskLin;
            oDsExcel = oDsEx;
            oProgressManager = new CProgressBarManager(this, roTools);
        }
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="roTools"></param>
        public frmImportWizard(ref Tools roTools)
        {
            // Leaves WbsId at 0 and iOrderId at -1 unless the caller sets those public fields
            // afterwards.
            InitializeComponent();
            oTools = roTools;
            oProgressManager = new CProgressBarManager(this, roTools);
        }
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="roTools"></param>
        public frmImportWizard(ref Tools roTools, int viWbsID, int iOrder_id)
        {
            // This constructor and the ones after it create no progress manager; Load builds one
            // after ChangeMainPage returns.
            InitializeComponent();
            oTools = roTools;
            iOrderId = iOrder_id;
            WbsId = viWbsID;
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="roTools"></param>
        /// <param name="roDsExcel"></param>
        public frmImportWizard(ref Tools roTools, ref DataSet roDsExcel, int viWbsID, int viOrderId)
        {
            // roDsExcel is passed by ref, but only its reference is stored, so the form and the
            // caller share that DataSet.
            InitializeComponent();
            oDsExcel = roDsExcel;
            WbsId = viWbsID;
            iOrderId = viOrderId;
            oTools = roTools;
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="roTools"></param>
        public frmImportWizard(ref Tools roTools, int viWbsID, int viOrderId, int viIsTemplate, int viIsImportPending)
        {
            // Stores the template flag in iIsTemplate alongside the WBS and order ids.
            InitializeComponent();
            WbsId = viWbsID;
            iOrderId = viOrderId;
            iIsTemplate = viIsTemplate;
            iOrderId = viOrderId;
            oTools = roTools;
        }

        public frmImportWizard(ref Tools roTools, int viWbsID, int viOrderId, int viIsTemplate, int viIsImportPending, int iCaption)
        {
            InitializeComponent();
            WbsId = viWbsID;
            iOrderId = viOrderId;
            iIsTemplate = viIsTemplate;
            oTools = roTools;
            // An iCaption of 0 replaces label10's text with the prompt to pick a WRENCH-generated
            // Excel file; any other value keeps the designer text.
            if (iCaption == 0)
            {
                label10.Text = "Please select an Excel file generated from WRENCH";
            }
        }

        public frmImportWizard(ref DataSet oDsTasks, int iWbs_Id, int iOrder_Id, ref Tools roTools)
        {
            // DataSet.Copy copies both structure and rows, so later edits by the caller do not
            // reach oDsShared. Every exception is swallowed: a null oDsTasks throws at the copy
            // and leaves oTools, WbsId and iOrderId unset.
            try
            {
                InitializeComponent();
                oDsShared = oDsTasks.Copy();
                oTools = roTools;
                WbsId = iWbs_Id;
                iOrderId = iOrder_Id;
            }
            catch { }
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="roTools"></param>
        public frmImportWizard(int viWbsID, int iOrder_Id, int viTaskId, DataSet vdsTasks, ref Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            miWbsID = viWbsID;
            // A zero or negative task id leaves miTaskID at 0.
            if (viTaskId > 0) miTaskID = viTaskId;
            // Keeps the caller's data set itself, replacing the empty one made when the field was
            // initialized.
            mdsWBS = vdsTasks;
            iOrderId = iOrder_Id;
        }

        #endregion

        /// <summary>
        /// Loading the resources
        /// </summary>
        private void frmImportWizard_Load(object sender, EventArgs e)
        {
            try
            {
                // cbTemplate starts disabled whatever the mode.
                label11.Text = string.Empty;
                cbTemplate.Enabled = false;
                // Title by mode: 2 and 3 give the update title, 1 and 5 the export title, and 0, 4
                // and 6 keep the designer's title.
                if (eOperation == (int)EOperation.BulkUpdateContents || eOperation == (int)EOperation.BulkUpdateStructure)
                    this.Text = "Bulk Update Wizard";
                else if (eOperation == (int)EOperation.TasksExportFromWrench || eOperation == (int)EOperation.BulkUpdateTasks)
                    this.Text = "Bulk Export Wizard";
                // WBSTools is built from oTools, so the constructor must already have set it.
                oWBSTools = new WBSTools(ref oTools);
                // The session's number keys this wizard's rows in WBS_BULK_UPDATE_TASKIDS.
                sLoginId = oTools.sLogin_ID;
                // ChangeMainPage runs before this handler builds its progress manager, so with the
                // constructors that create none, oProgressManager is still null during that call.
                ChangeMainPage();
                // Replaces any manager a constructor created, so a form that gets this far ends
                // Load with one tied to the current oTools.
                oProgressManager = new CProgressBarManager(this, oTools);
                
                // Only eFrom 1 together with eOperation 2 loads the default fields up front; every
                // other combination skips this.
                if (eFrom == (int)EOrderOfInvoking.HomeProject && eOperation == (int)EOperation.BulkUpdateContents)
                {
                    FillWrenchDefaultFields();
                }
                if (eOperation == (int)EOperation.BulkImportingTasks)
                {
                    try
                    {
                        // Fills sProjectStartDate and sProjectEndDate by reference for the
                        // sub-task import. The return code and message are not checked, and an
                        // exception leaves whatever the two fields hold, which is empty by
                        // default.
                        int iRetval = -1;
                        string sMessage = string.Empty;
                        iRetval = GetProjectStartDate(ref sProjectStartDate, ref sProjectEndDate, ref sMessage);
                    }
                    catch
                    {
                    }
                }

                // Welcome text: 0 and 4 get the import text, 2 and 3 the update text, 1 the export
                // text. Modes 5 and 6 keep the designer's text, so BulkUpdateTasks shows the
                // export title with the default welcome.
                if (eOperation == (int)EOperation.BulkImportingTasks || eOperation == (int)EOperation.TaskInitial)
                {
                    this.wpWelcome.Text = "Welcome to Wrench Bulk Import Wizard";
                    this.wpWelcome.IntroductionText = "This facility will guide you through the operations by which you can bulk import data into Wrench.";
                }
                else if (eOperation == (int)EOperation.BulkUpdateContents || eOperation == (int)EOperation.BulkUpdateStructure)
                {
                    this.wpWelcome.Text = "Welcome to Wrench Bulk Update Wizard";
                    this.wpWelcome.IntroductionText = "This facility will guide you through the operations by which you can bulk update details of existing items in Wrench.";
                }
                else if (eOperation == (int)EOperation.TasksExportFromWrench)
                {
                    this.wpWelcome.Text = "Welcome to Wrench Bulk Export Wizard";
                    this.wpWelcome.IntroductionText = "This facility will guide you through the operations by which you can bulk Export data from Wrench to MS Excel file.";
                }
                // The initial import hides the advanced link and its label; every other mode
                // leaves them as designed.
                if (eOperation == (int)EOperation.TaskInitial)
                {
                    this.lnlAdvance2.Visible = false;
                    this.label3.Visible = false;
                }
                // Registers this form with CWEIManager under the executing assembly's module file
                // name and the form's Name. The form is passed as an object by reference, and the
                // message returned is not read.
                CWEIManager oMngr = null;
                object oApp = null;
                string sMessage111 = string.Empty;
                oMngr = new CWEIManager(ref oTools);
                oApp = this;
                oMngr.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oApp, ref sMessage111);
            }
            catch (Exception objEx)
            {
                // Logging runs in its own try, so an error while logging, such as with oTools
                // null, cannot escape Load.
                try
                {
                    oTools.ErrorLog(objEx.ToString(), objEx.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }

        }
        /// <summary>
        /// Cancelling the resources
        /// </summary>
        private void wizardControl_CancelClick(object sender, CancelEventArgs e)
        {
            // The import-result thread is suspended, not aborted, while the user confirms; it is
            // resumed if the user answers No, otherwise the reference is dropped and that thread
            // can no longer be resumed from this form. Thread.Suspend is obsolete and can stop the
            // thread while it holds a lock.
            bool bImportSuspended = false;
            if (oTHProcessImportResult != null)
                if (oTHProcessImportResult.IsAlive) { oTHProcessImportResult.Suspend(); bImportSuspended = true; }
            // On the completion page no question is asked and e.Cancel keeps the value it arrived
            // with.
            if (wizardControl.SelectedPage != wpComplition)
            {

                // The message depends on the mode: M_732 for updates (2, 3), M_730 for imports (0,
                // 4), and M_729 for every other value, export included. Answering No sets
                // e.Cancel, which refuses the cancel.
                if (eOperation == (int)EOperation.BulkUpdateContents || eOperation == (int)EOperation.BulkUpdateStructure)
                {
                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_732"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) e.Cancel = true;
                }
                else if (eOperation == (int)EOperation.TaskInitial || eOperation == (int)EOperation.BulkImportingTasks)
                {
                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_730"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) e.Cancel = true;
                }
                else
                {


                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_729"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) e.Cancel = true;
                }
            }
            // The thread is resumed only if it was suspended here and the cancel was refused. In
            // every other case, even when no thread was running, the reference is cleared, so a
            // later cancel has nothing to suspend.
            if (e.Cancel && bImportSuspended)
                oTHProcessImportResult.Resume();
            else
                oTHProcessImportResult = null;
        }

        /// <summary>
        /// Frees the memory of the large data sets a validation step has let go.
        /// </summary>
        private void CallGarbageCollector()
        {
            // Collects, then waits, so the finalizers of released objects have run before the
            // method returns. Objects those finalizers release are left for a later collection,
            // and the calling thread blocks for the whole pass.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

   }
}
