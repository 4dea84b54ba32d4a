namespace Shared
{
    /// <summary>
    /// A task's PRIORITY: 0 low, 1 medium, 2 high (frmImportWizard.MappingDataIntoNucleus.cs:155-161).
    /// </summary>
    public enum PriorityValue
    {
        LOW = 0
    }
}
