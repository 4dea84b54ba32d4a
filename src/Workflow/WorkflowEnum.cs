namespace Workflow
{
    /// <summary>
    /// Enumerations of the workflow functions.
    /// </summary>
    public static class WorkflowEnum
    {
        /// <summary>
        /// How a task's workflow resources are handed back by GetTaskWorkflowResources. REPORT:
        /// as data sets, for the caller to apply (AddResourcesToTask). It is 1: the same call
        /// passes 1 in its place at frmExportToWBS.ModifyWbsBulkCopy.cs:485 and REPORT at frmImportWizard.DocumentsAndResources.cs:183.
        /// </summary>
        public enum DataType
        {
            REPORT = 1
        }
    }
}
