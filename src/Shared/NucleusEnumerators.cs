namespace Shared
{
    /// <summary>
    /// Enumerations of the program's gateway (its business layer). A class rather than a
    /// namespace: the module writes NucleusEnumerators.X where only "using Shared;" supplies it
    /// (frmImportWizard.ExportPageEvents.cs:278), and imports its types with "using static".
    /// </summary>
    public static class NucleusEnumerators
    {
        /// <summary>
        /// What a gateway call returns. The module compares the result of one call with names
        /// spelt differently (GetTaskList with Normal and SUCCESS, frmImportWizard.UpdateBulkImport.cs:86 and
        /// frmImportWizard.ExportTaskSelection.cs:649; GetProjectDetails with Succeess and Normal,
        /// frmImportWizard.BulkUpdateTaskToNucleus.cs:100 and frmImportWizard.UpdateBulkImport.cs:616; CreateCache with Success and
        /// Done, frmImportWizard.ProcessImportResult.cs:632 and frmImportWizard.ImportData.cs:491; GetCalendarDetailsOfTheDay
        /// with SUCCESS and SUCESSFULLY_COMPLETED), so every success name is 1. Every failure
        /// name is -1, the value the module also casts for "not yet set" (frmImportWizard.MsProjectTaskList.cs:79).
        /// </summary>
        public enum ReturnCode_Nucleus
        {
            Success = 1,
            SUCCESS = Success,
            Succeess = Success,
            SUCESSFULLY_COMPLETED = Success,
            Done = Success,
            Normal = Success,
            Failure = -1,
            ERROR = Failure,
            GeneralError = Failure,
            ArgumentException = Failure,
            System = Failure,
            UNINTIALIZED = Failure
        }

        /// <summary>
        /// Plain success or failure of a function, cast to the module's 1 / -1 return codes.
        /// </summary>
        public enum ReturnCode
        {
            Success = 1,
            Failure = -1
        }

        /// <summary>
        /// The objects the security checks are made on. Digital_Doc is a document (GENEALOGY.OBJECT
        /// and WBS_OBJECTS.OBJECT_TYPE 0, frmExportToWBS.ValidateMapping.cs:421,451); TASK, PROJECT_TASK and
        /// Project are all given task ids or task genealogies (frmImportWizard.ExportColumns.cs:253,
        /// frmExportToWBS.GetNullDataFromDB.cs:185, frmExportToWBS.ValidateMapping.cs:657,705), the project's tasks, object 1.
        /// </summary>
        public enum Nucleus_Objects
        {
            Digital_Doc = 0,
            TASK = 1,
            PROJECT_TASK = TASK,
            Project = TASK
        }

        /// <summary>
        /// Enumerations of projects.
        /// </summary>
        public static class Project
        {
            /// <summary>
            /// The properties of a project that GetProjectDetails is asked for: project_properties
            /// its general properties, EnableScheduleModule whether its schedule module is on.
            /// </summary>
            public enum ProjectProperties
            {
                project_properties = 0,
                EnableScheduleModule = 1
            }
        }

        /// <summary>
        /// Enumerations of documents.
        /// </summary>
        public static class Document
        {
            /// <summary>
            /// The kinds of file a document holds. MSPROJECT_FILE and MSP_FILE are both the MS
            /// Project file an import came from (frmImportWizard.SubtaskImport.cs:321, frmImportWizard.UpdateBulkImport.cs:882).
            /// </summary>
            public enum DocumentType
            {
                MSPROJECT_FILE = 1,
                MSP_FILE = MSPROJECT_FILE
            }
        }

        /// <summary>
        /// Enumerations of tasks.
        /// </summary>
        public static class Task
        {
            /// <summary>
            /// The operations the gateway's task calls carry out.
            /// </summary>
            public enum Operations
            {
                BulkUpdate = 1
            }
        }

        /// <summary>
        /// Enumerations of the program's Utilities menu.
        /// </summary>
        public static class Utilities
        {
            /// <summary>
            /// The items of the Utilities menu whose settings the program's cache keeps.
            /// </summary>
            public enum eUtilities
            {
                WBS_ExportBatchWiseCopy = 1
            }

            /// <summary>
            /// What happens with a file once it is written, as the cached setting names it
            /// (frmImportWizard.ExportPageEvents.cs:311-322, WBSTools.ExportAndTemplate.cs:631-650): ask the user, open the
            /// file, open its folder, or nothing. The batch settings read through this type
            /// carry a batch size instead (frmImportWizard.Navigation.cs:810, frmImportWizard.MsProjectTaskList.cs:101).
            /// </summary>
            public enum WBS_ExportCopyOption
            {
                AskUser = 0,
                OpenFile = 1,
                OpenFolder = 2,
                DoNothing = 3
            }
        }

        /// <summary>
        /// Levels of the program's cached settings. USER_LEVEL is 10: frmImportWizard.ExportPageEvents.cs:284
        /// reads the file option after an export at (USER_LEVEL, 0, "") and WBSTools.ExportAndTemplate.cs:606-608
        /// reads the same setting at (10, 0, "").
        /// </summary>
        public enum ApplicationLevels
        {
            USER_LEVEL = 10
        }

        /// <summary>
        /// Kinds of entry in the program's cache. BULK_IMPORT is 54: frmImportWizard.ImportData.cs:482
        /// writes the same batch size entry as frmImportWizard.ProcessImportResult.cs:620 with the literal 54.
        /// </summary>
        public enum CACHE_TYPE
        {
            BULK_IMPORT = 54
        }

        /// <summary>
        /// Items of a cache entry. ROW_COUNT is 4: frmImportWizard.ImportData.cs:483 writes the batch size
        /// item that frmImportWizard.ProcessImportResult.cs:621 writes as ROW_COUNT with the literal 4.
        /// </summary>
        public enum CACHE_ITEM_TYPE
        {
            ROW_COUNT = 4
        }

        /// <summary>
        /// Types of the program's cached settings: the copy option of batch uploads.
        /// </summary>
        public enum TypeMaster
        {
            Batch_Upload_Copy_Status = 20
        }

        /// <summary>
        /// Values of the batch upload copy setting: the batch size of a WBS update.
        /// </summary>
        public enum BatchUploadCopyValue
        {
            WBS_Batch_Copy_Option = 1
        }

        /// <summary>
        /// The program's menus whose settings the cache keeps.
        /// </summary>
        public enum eApplicationMenu
        {
            Utilities = 30
        }

        /// <summary>
        /// Enumerations of the search page's converters.
        /// </summary>
        public static class SearchPage_Converter_Entity
        {
            /// <summary>
            /// Whether a record exists: 1 yes, 0 no (WBSTools.ExportAndTemplate.cs:711).
            /// </summary>
            public enum ExistsUpdatePrv
            {
                No = 0,
                Yes = 1
            }
        }
    }
}
