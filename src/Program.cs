using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace ImportWizard
{
    /// <summary>
    /// The module's start, standing where the larger program's menu stood: it connects to the
    /// database as the user of App.config and opens the form of the job named on the command line.
    /// </summary>
    public static class Program
    {
        private const string USAGE = "Usage: ImportWizard.exe template <wbsId>\n" +
            "       ImportWizard.exe import excel|mpp [<wbsId> [<file>]]\n" +
            "       ImportWizard.exe update excel|mpp [<wbsId>]\n" +
            "       ImportWizard.exe export [<wbsId>]\n" +
            "       ImportWizard.exe export-tasks [<wbsId> [<file>]]\n" +
            "       ImportWizard.exe subtasks import|update <wbsId> <taskId>\n" +
            "       ImportWizard.exe link <wbsId> [xlsx|mpp]";

        [STAThread]
        public static int Main(string[] vsArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (vsArgs.Length == 0)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            Shared.Tools oTools;
            try
            {
                oTools = CreateTools();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot connect to the database: " + ex.Message);
                return 1;
            }
            switch (vsArgs[0].ToLowerInvariant())
            {
                case "template":
                    return GenerateTemplate(oTools, vsArgs);
                case "import":
                case "update":
                case "export":
                case "export-tasks":
                case "subtasks":
                    return Wizard(oTools, vsArgs);
                case "link":
                    return TaskLinking(oTools, vsArgs);
                default:
                    Console.Error.WriteLine(USAGE);
                    return 2;
            }
        }

        /// <summary>
        /// "link &lt;wbsId&gt; [xlsx|mpp]": task linking of a work breakdown with an Excel file exported
        /// from the program (xlsx, the default) or an MS Project file (mpp), in frmExportToWBS, handed
        /// what the program hands it: the project's dates (PROJECT), the WBS's tasks (WBS), its order
        /// (HEADER) and the tasks' workflow teams (TASKS). Prints "Imported" when the form updated
        /// the tasks, "Not imported" otherwise.
        /// </summary>
        public static int TaskLinking(Shared.Tools oTools, string[] vsArgs)
        {
            int iWbsId;
            if (vsArgs.Length < 2 || !int.TryParse(vsArgs[1], out iWbsId) || (vsArgs.Length > 2 && vsArgs[2] != "xlsx" && vsArgs[2] != "mpp"))
            {
                Console.Error.WriteLine("Usage: ImportWizard.exe link <wbsId> [xlsx|mpp]");
                return 2;
            }
            string sErr = string.Empty;
            DataSet oDsTasks = new DataSet();
            if (GetWbsTasks(oTools, iWbsId, ref oDsTasks, ref sErr) != 1)
            {
                Console.Error.WriteLine(sErr);
                return 1;
            }
            if (oDsTasks.Tables["HEADER"].Rows.Count == 0)
            {
                Console.Error.WriteLine("There is no work breakdown " + iWbsId + ".");
                return 1;
            }
            object oOrderId = oDsTasks.Tables["HEADER"].Rows[0]["ORDER_ID"];
            frmExportToWBS oForm = new frmExportToWBS(ref oDsTasks, iWbsId, oOrderId == DBNull.Value ? -1 : Convert.ToInt32(oOrderId), ref oTools);
            oForm.oImportFileType = vsArgs.Length > 2 && vsArgs[2] == "mpp" ? frmExportToWBS.ImportFileTypes.MsProject : frmExportToWBS.ImportFileTypes.MsExcel;
            oForm.ShowDialog();
            Console.WriteLine(oForm.bImportSucceeded ? "Imported" : "Not imported");
            return 0;
        }

        /// <summary>
        /// The tasks of the work breakdown viWbsId as the program hands them to task linking and
        /// to the bulk update wizard: the project's dates (PROJECT), the WBS's tasks with their
        /// links (WBS), its order (HEADER) and the tasks' workflow teams (TASKS). Returns 1, or
        /// -1 with rsErr.
        /// </summary>
        public static int GetWbsTasks(Shared.Tools oTools, int iWbsId, ref DataSet roDsTasks, ref string rsErr)
        {
            string[] sSql = new string[]
            {
                "PROJECT, SELECT OM.START_DATE, OM.END_DATE FROM ORDER_MASTER OM INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OM.ORDER_ID WHERE WH.WBS_ID = " + iWbsId,
                "WBS, SELECT WD.*, WD.TASK_LEVEL AS [Task Level Number], G.GENEALOGY_STRING, DG.GENEALOGY_STRING AS DOC_GENEALOGY_STRING, " +
                    "TL.PRE_TASKS AS PR_TASK, TL.SUC_TASKS AS SUC_TASK, TL.PRE_TASKS AS PRED_TASK_IDS, OS.GROUP_CODE, PG.GROUP_DESC, " +
                    "OA.AREA_CODE, OM.DESCR AS DOC_ORG_DESC, WT.WF_TEAM_NAME " +
                    "FROM WBS_DETAILS WD LEFT JOIN GENEALOGY G ON G.GENO_KEY = WD.GENO_KEY LEFT JOIN GENEALOGY DG ON DG.GENO_KEY = WD.DOC_GENO_KEY " +
                    "LEFT JOIN TASK_LINKED_WBS TL ON TL.TASK_ID = WD.TASK_ID LEFT JOIN ORDER_STRUCTURE OS ON OS.STRUCTURE_ID = WD.STRUCTURE_ID " +
                    "LEFT JOIN PART_GROUP_MSTR PG ON PG.GROUP_CODE = OS.GROUP_CODE LEFT JOIN ORDER_AREA OA ON OA.ORD_AREA_ID = WD.AREACODE_ID " +
                    "LEFT JOIN DOC_ORG_MSTR OM ON OM.CODE = WD.DOC_ORGIN_CODE LEFT JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = WD.WF_TEAM_ID " +
                    "WHERE WD.WBS_ID = " + iWbsId + " AND ISNULL(WD.IS_DELETED, 0) = 0 ORDER BY WD.SLNO",
                "HEADER, SELECT ORDER_ID FROM WBS_HEADER WHERE WBS_ID = " + iWbsId,
                "TASKS, SELECT WD.TASK_ID, WD.IS_DOCUMENTTASK, WD.STATUS, WT.WF_TEAM_NAME, WD.WF_TEAM_ID FROM WBS_DETAILS WD " +
                    "LEFT JOIN WF_TEAM_MST WT ON WT.WF_TEAM_ID = WD.WF_TEAM_ID WHERE WD.WBS_ID = " + iWbsId + " AND ISNULL(WD.IS_DELETED, 0) = 0"
            };
            return oTools.GetData(oTools.Native, sSql, ref roDsTasks, ref rsErr) == 1 ? 1 : -1;
        }

        /// <summary>
        /// Creates the program's Tools from App.config, for a login session numbered by the
        /// process; the environment's PGPORT, where set, names the port of the database.
        /// </summary>
        public static Shared.Tools CreateTools()
        {
            DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
            oBuilder.ConnectionString = ConfigurationManager.ConnectionStrings["Database"].ConnectionString;
            string sPort = Environment.GetEnvironmentVariable("PGPORT");
            if (!string.IsNullOrEmpty(sPort)) oBuilder["Port"] = sPort;
            return new Shared.Tools(oBuilder.ConnectionString, ConfigurationManager.AppSettings["LoginName"],
                System.Diagnostics.Process.GetCurrentProcess().Id, ConfigurationManager.AppSettings["ApplicationName"],
                ConfigurationManager.AppSettings["ErrorLogFile"], Convert.ToInt32(ConfigurationManager.AppSettings["TaskSecurity"]),
                Convert.ToInt32(ConfigurationManager.AppSettings["IntegratePart"]), ConfigurationManager.AppSettings["DateTimeFormat"]);
        }

        /// <summary>
        /// "template &lt;wbsId&gt;": the template layout dialog of a work breakdown; prints the
        /// choice and the chosen template's mapping fields.
        /// </summary>
        private static int GenerateTemplate(Shared.Tools oTools, string[] vsArgs)
        {
            int iWbsId;
            if (vsArgs.Length < 2 || !int.TryParse(vsArgs[1], out iWbsId))
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            bool bSpreadSheetGear = false, bFail = false, bCancel = false;
            DataSet oDsTemplateInfo = new DataSet();
            if (oTools.oIShowObj.WBSGenerateTemplate(ref oTools, iWbsId, ref bSpreadSheetGear, ref bFail, ref bCancel, ref oDsTemplateInfo) != 1)
                return 1;
            if (!bFail)
            {
                Console.WriteLine("Cancelled");
                return 0;
            }
            Console.WriteLine(bSpreadSheetGear ? "Template" : bCancel ? "Basic" : "Advanced");
            foreach (DataTable oTable in oDsTemplateInfo.Tables)
                foreach (DataRow oRow in oTable.Rows)
                    Console.WriteLine(string.Join("\t", oRow.ItemArray));
            return 0;
        }

        /// <summary>
        /// The wizard, set up for its job as the larger program set it up before showing it:
        /// "import" and "update" (eOperation 0 and 2, from an Excel or MS Project file), "export"
        /// (eOperation 1, columns chosen on the wizard's pages) and "export-tasks" (eOperation 1,
        /// tasks picked on the wizard's page), for the work breakdown given or, without one, for
        /// the project the user picks; an import given a file takes it as handed in by the caller
        /// (eFrom 0), whose columns the user links on the wizard's page;
        /// "subtasks import|update" (eOperation 4 and 3) under one task
        /// of a work breakdown, from MS Project.
        /// </summary>
        public static int Wizard(Shared.Tools oTools, string[] vsArgs)
        {
            string sErr = string.Empty;
            frmImportWizard oWizard = CreateWizard(oTools, vsArgs, ref sErr);
            if (oWizard == null)
            {
                Console.Error.WriteLine(sErr);
                return sErr == USAGE ? 2 : 1;
            }
            DevExpress.XtraWizard.WizardControl oControl = (DevExpress.XtraWizard.WizardControl)oWizard.Controls["wizardControl"];
            Application.Run(oWizard);
            // The picked tasks go to the running Excel (eFrom 0), where the user saves them; here
            // the start does Excel's part once they are exported.
            if (vsArgs[0].ToLowerInvariant() == "export-tasks" && oControl.SelectedPage.Text == "Bulk Exported Successfully.")
            {
                string sFile = System.IO.Path.GetFullPath(vsArgs.Length > 2 ? vsArgs[2] : "Tasks.xlsx");
                oWizard.oExcel.moActiveBook.SaveAs(sFile);
                Console.WriteLine("Saved " + sFile);
            }
            return 0;
        }

        /// <summary>
        /// The wizard of the job vsArgs names, set up as Wizard describes; null, with the usage or
        /// the reason in rsErr, when the arguments name no job or no such work breakdown or task.
        /// </summary>
        public static frmImportWizard CreateWizard(Shared.Tools oTools, string[] vsArgs, ref string rsErr)
        {
            string sJob = vsArgs[0].ToLowerInvariant();
            string sKind = vsArgs.Length > 1 ? vsArgs[1].ToLowerInvariant() : string.Empty;
            bool bExport = sJob.StartsWith("export");
            int iArg = bExport ? 1 : 2;
            int iWbsId = 0, iTaskId = 0, iOrderId = 0;
            if (!bExport && sKind != (sJob == "subtasks" ? "import" : "excel") && sKind != (sJob == "subtasks" ? "update" : "mpp")
                || vsArgs.Length > iArg && !int.TryParse(vsArgs[iArg], out iWbsId)
                || sJob == "subtasks" && (vsArgs.Length < 4 || !int.TryParse(vsArgs[3], out iTaskId)))
            {
                rsErr = USAGE;
                return null;
            }
            DataSet oDs = null;
            string[] sSql = { "*,SELECT WH.ORDER_ID, OM.ORDER_NO FROM WBS_HEADER WH INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID = WH.ORDER_ID WHERE WH.WBS_ID = " + iWbsId,
                              "*,SELECT * FROM WBS_DETAILS WHERE WBS_ID = " + iWbsId + " AND TASK_ID = " + iTaskId,
                              "*,SELECT ISNULL(MAX(EXTERNAL_APPLINK_ID), 0) AS EXTERNAL_APPLINK_ID FROM WBS_DETAILS WHERE WBS_ID = " + iWbsId +
                                  " AND PARENT_ID = " + iTaskId + " AND ISNULL(IS_DELETED, 0) = 0" };
            if (iWbsId > 0 && (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1 || oDs.Tables[0].Rows.Count == 0
                || sJob == "subtasks" && oDs.Tables[1].Rows.Count == 0))
            {
                if (rsErr == string.Empty) rsErr = "No such work breakdown or task.";
                return null;
            }
            if (iWbsId > 0) iOrderId = Convert.ToInt32(oDs.Tables[0].Rows[0]["ORDER_ID"]);
            // An update of a work breakdown is handed its tasks, as task linking is: the checks
            // of an MS Project file read them (frmImportWizard.BulkUpdateValidation.cs:477, frmImportWizard.MsProjectUpdateMapping.cs:329).
            DataSet oDsTasks = new DataSet();
            if (sJob == "update" && iWbsId > 0 && GetWbsTasks(oTools, iWbsId, ref oDsTasks, ref rsErr) != 1)
                return null;
            frmImportWizard oWizard = sJob == "subtasks" ? new frmImportWizard(iWbsId, iOrderId, iTaskId, oDs, ref oTools)
                : sJob == "update" && iWbsId > 0 ? new frmImportWizard(ref oDsTasks, iWbsId, iOrderId, ref oTools)
                : sJob == "update" ? new frmImportWizard(ref oTools, iWbsId, iOrderId, 0, 0, 1)
                : new frmImportWizard(ref oTools, iWbsId, iOrderId);
            oWizard.eOperation = sJob == "import" ? (int)frmImportWizard.EOperation.TaskInitial
                : sJob == "update" ? (int)frmImportWizard.EOperation.BulkUpdateContents
                : bExport ? (int)frmImportWizard.EOperation.TasksExportFromWrench
                : sKind == "import" ? (int)frmImportWizard.EOperation.BulkImportingTasks : (int)frmImportWizard.EOperation.BulkUpdateStructure;
            oWizard.eFrom = sJob == "export-tasks" || sJob == "import" && vsArgs.Length > 3 ? 0 : 1;
            if (sJob == "import" && vsArgs.Length > 3) oWizard.sExcelFile = vsArgs[3];
            if (sKind == "mpp" || sJob == "subtasks") oWizard.oImportFileType = frmImportWizard.ImportFileTypes.MsProject;
            if (iWbsId > 0) oWizard.sOrderNoForImport = oDs.Tables[0].Rows[0]["ORDER_NO"].ToString();
            // The MS Project file linked to the task is the one its subtasks were imported from:
            // they, not the task, carry the file's link (frmImportWizard.SubtaskImport.cs:348); an update
            // takes only a file of that name (frmImportWizard.MsProjectBulkImport.cs:641-661).
            // An update changes the subtasks of that file in place (MsProject_Interface.UpdateWrenchWBS).
            if (sJob == "subtasks" && sKind == "update")
            {
                int.TryParse(oDs.Tables[2].Rows[0]["EXTERNAL_APPLINK_ID"].ToString(), out oWizard.iMPPID);
                oWizard.CallForUpdate = 1;
                oWizard.ExtApplinkID = oWizard.iMPPID;
            }
            if (sJob == "export" && iWbsId > 0 && WbsTasks(oTools, iWbsId, ref oWizard.oDtSubTaskInfo, ref rsErr) != 1)
                return null;
            return oWizard;
        }

        /// <summary>
        /// The tasks of a work breakdown as the program's WBS screen hands them to the export
        /// wizard, which exports them when all tasks are exported (frmImportWizard.ExportToExcel.cs:714):
        /// every column of the export's layout (WBSTools.GetWBSExportColumnsDetails) that the
        /// task list gives, the coded ones (STATUS, PRIORITY, IS_MILESTONE, IS_CUST_SCH) as
        /// stored, without those the wizard adds itself (frmImportWizard.Designer.cs:330-339).
        /// Returns 1, or -1 with the reason in rsErr.
        /// </summary>
        private static int WbsTasks(Shared.Tools oTools, int viWbsId, ref DataTable roDtTasks, ref string rsErr)
        {
            DataTable oDtLayout = null;
            string[] sAddedByWizard = { "ORIGIN_TYPE", "TASK_RES", "RES_NAME", "Intermin_Percentage", "Intermin_Date", "PR_TASK", "SUC_TASK" };
            new WBSTools(ref oTools).GetWBSExportColumnsDetails(ref oDtLayout, new DataSet(), -1);
            string[] sColumns = oDtLayout.Columns.Cast<DataColumn>().Select(c => c.ColumnName)
                .Where(s => System.Text.RegularExpressions.Regex.IsMatch(s, "^[A-Za-z_][A-Za-z0-9_]*$") && !sAddedByWizard.Contains(s)).ToArray();
            Nucleus_GateWay.cWorkBreakdownStructure oWbs = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
            DataSet oDsFilter = null, oDsTasks = null;
            if (oWbs.GetSchemaWBSFilter(ref oDsFilter, ref rsErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS
                || oWbs.GetTaskList(viWbsId, sColumns, false, ref oDsTasks, ref oDsFilter, ref rsErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                return -1;
            roDtTasks = oDsTasks.Tables[0];
            // The area column is shown as its list shows it, "description(code)" (WBSTools.MastersAndFieldMapping.cs:99,
            // read back by WBSTools.BulkValidations.cs:1165); the task list gives code and description apart.
            DataTable oDtArea = null;
            if (oWbs.GetTaskList(viWbsId, new[] { "TASK_ID", "AREA_CODE", "AREA_DESCRIPTION" }, false, ref oDsTasks, ref oDsFilter, ref rsErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                return -1;
            oDtArea = oDsTasks.Tables[0];
            roDtTasks.Columns.Add("AREA_DESCRIPTION(AREA_CODE)", typeof(string));
            foreach (DataRow oArea in oDtArea.Select("AREA_CODE IS NOT NULL"))
                foreach (DataRow oTask in roDtTasks.Select("TASK_ID = " + oArea["TASK_ID"]))
                    oTask["AREA_DESCRIPTION(AREA_CODE)"] = oArea["AREA_DESCRIPTION"] + "(" + oArea["AREA_CODE"] + ")";
            return 1;
        }
    }
}
