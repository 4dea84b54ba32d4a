namespace WSecurity
{
    /// <summary>
    /// The statuses of a task past Unscheduled (0), with the numbers WBS_DETAILS.STATUS holds for
    /// them: 1 Scheduled, 2 Work in progress, 3 Issued, 4 Completed (frmImportWizard.MasterValidation.cs:423-439).
    /// A task is planned once scheduled and ready to start once issued.
    /// </summary>
    public enum TaskStatus
    {
        Planned = 1,
        InProgress = 2,
        ReadyToStart = 3,
        Completed = 4
    }
}
