namespace Shared
{
    /// <summary>
    /// How a task's status is updated (WBS_DETAILS.STATUS_UPDATE_METHOD): by hand (0) or by its
    /// workflow (1) (frmImportWizard.MappingDataIntoNucleus.cs:169-176).
    /// </summary>
    public enum StatusUpdationMethod
    {
        STATUSUPDATE_MANUAL = 0
    }
}
