namespace Shared.MessageHandling
{
    /// <summary>
    /// Ids of the Excel import messages, handed with the message text to Tools.GetMessage
    /// (frmImportWizard.ExcelDataValidation.cs:132-251), which keeps them for the message catalog.
    /// </summary>
    public enum CCMESSAGES_NEW
    {
        XL_MAPPING = 1,
        XL_IMPORT = 2,
        XL_IMPORT_INVALID_WORKSHEET = 3,
        XL_FIX_ERRORS = 4,
        XL_REC_INVALID_WBS = 5
    }
}
