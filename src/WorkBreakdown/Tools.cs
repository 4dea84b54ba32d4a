using System;

namespace WorkBreakdown
{
    /// <summary>
    /// Helpers of the work breakdown screens.
    /// </summary>
    public class Tools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// Works with the database of roTools.
        /// </summary>
        public Tools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The server's date and time as "yyyy-MM-dd HH:mm:ss", for the LAST_EDITED_ON of rows
        /// (frmImportWizard.RuleSetsAndFormClosed.cs:259); the local clock's when the server cannot be asked, as the
        /// module's own WBSTools.GetDate does (WBSTools.QueriesAndResources.cs:64-82).
        /// </summary>
        public string GetDate()
        {
            string sDate = string.Empty;
            string sErr = string.Empty;
            try
            {
                if (oTools.GetDate(ref sDate, ref sErr) != 1)
                    throw new Exception(sErr);
                return sDate;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetDate", "Tools", "WorkBreakdown");
                }
                catch
                {
                }
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
    }
}
