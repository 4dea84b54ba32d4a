namespace Shared
{
    /// <summary>
    /// The program's common enumerations. A class rather than a namespace, as the module writes
    /// Enumerators.X where only "using Shared;" supplies it (frmImportWizard.ImportWbs.cs:115).
    /// </summary>
    public static class Enumerators
    {
        /// <summary>
        /// The forms whose texts Tools.Localize puts into the user's language.
        /// </summary>
        public enum FormID
        {
            RDPVForm = 1,
            RsExcelImportExport = 2,
            frmExportToWBS = 3
        }

        /// <summary>
        /// The kinds of object the program keeps, with the numbers GENEALOGY.OBJECT and the
        /// custom property tables hold for them (0: documents, 1: tasks). TASK and Task are the
        /// same object; so are WBS and WORKBREAKDOWN.
        /// </summary>
        public enum Objects
        {
            Doc = 0,
            Task = 1,
            TASK = Task,
            WBS = 3,
            WORKBREAKDOWN = WBS
        }

        /// <summary>
        /// Enumerations of the work breakdown screens.
        /// </summary>
        public static class WorkBreakdown
        {
            /// <summary>
            /// What is selected under a task: its documents (WBS_OBJECTS.OBJECT_TYPE 0) or the
            /// task itself.
            /// </summary>
            public enum SelectedItem
            {
                Documents = 0,
                TASK = 1
            }
        }

        /// <summary>
        /// The operations Tools.WriteLog records.
        /// </summary>
        public enum LogOperations
        {
            EXPORT = 1,
            Update = 2
        }

        /// <summary>
        /// Return codes of the program's gateway calls. Failed is the gateway's own failure code:
        /// the same call, cUtilities.GetSchemaCreateCache, is compared with Failed
        /// (frmImportWizard.ImportData.cs:473) and with NucleusEnumerators.ReturnCode_Nucleus.Failure
        /// (frmImportWizard.ProcessImportResult.cs:612), so both must be one value of one type.
        /// </summary>
        public static class ReturnCode
        {
            /// <summary>
            /// The call failed.
            /// </summary>
            public const NucleusEnumerators.ReturnCode_Nucleus Failed = NucleusEnumerators.ReturnCode_Nucleus.Failure;
        }
    }
}
