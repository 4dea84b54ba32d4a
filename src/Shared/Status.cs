namespace Shared
{
    /// <summary>
    /// A task's STATUS in WBS_DETAILS by the two-letter code of its TASK_STATUS_INTERNAL: CR
    /// unscheduled, AP scheduled, WI work in progress, RE issued, CO completed
    /// (frmImportWizard.MasterValidation.cs:204-226), the numbers WBSExcelEnum.cGridTaskStatus gives them.
    /// </summary>
    public enum Status
    {
        CR = (int)WBSExcelEnum.cGridTaskStatus.UNSCHEDULED,
        AP = (int)WBSExcelEnum.cGridTaskStatus.SCHEDULED,
        WI = (int)WBSExcelEnum.cGridTaskStatus.WIP,
        RE = (int)WBSExcelEnum.cGridTaskStatus.ISSUED,
        CO = (int)WBSExcelEnum.cGridTaskStatus.COMPLETED
    }
}
