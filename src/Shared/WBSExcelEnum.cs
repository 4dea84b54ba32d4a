namespace Shared
{
    /// <summary>
    /// Enumerations of the work breakdown's Excel sheets.
    /// </summary>
    public static class WBSExcelEnum
    {
        /// <summary>
        /// A task status as a sheet names it, valued as the status the program stores
        /// (frmImportWizard.MasterValidation.cs:204-226): 0 CR unscheduled, 1 AP scheduled, 2 WI work in
        /// progress, 3 RE issued, 4 CO completed. NONE, no or an unknown status, is outside 0..4,
        /// so that the row is flagged as invalid.
        /// </summary>
        public enum cGridTaskStatus
        {
            NONE = -1,
            UNSCHEDULED = 0,
            SCHEDULED = 1,
            WIP = 2,
            ISSUED = 3,
            COMPLETED = 4
        }
    }
}
