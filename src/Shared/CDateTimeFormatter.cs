using System;
using System.Configuration;
using System.Globalization;

namespace Shared
{
    /// <summary>
    /// Turns the date texts of sheets and grids into dates: texts in the user's date format
    /// (appSettings DateTimeFormat, the format of Tools.sLocalDateTimeFormat), texts as the
    /// machine's culture writes dates (the Excel readers, frmImportWizard.Navigation.cs:857, and dates
    /// turned into text, frmImportWizard.DateBasedData.cs:101), the formats the module writes itself
    /// ("dd-MMM-yyyy HH:mm", frmImportWizard.DateBasedData.cs:114), ISO, and whatever Tools.ValidateDate,
    /// which the validations ask first (WBSTools.BulkValidations.cs:498-501), takes for a date.
    /// </summary>
    public class CDateTimeFormatter
    {
        private static readonly string[] sProgramFormats =
        {
            "dd-MMM-yyyy HH:mm", "dd-MMM-yyyy HH:mm:ss", "dd-MMM-yyyy",
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF"
        };

        private readonly string sUserFormat;

        /// <summary>
        /// A formatter that reads the user's date format of App.config first.
        /// </summary>
        public CDateTimeFormatter()
        {
            sUserFormat = ConfigurationManager.AppSettings["DateTimeFormat"];
        }

        /// <summary>
        /// Reads vsText as a date into rdtValue: in the user's format exactly, else as the
        /// machine's culture reads it, else in one of the program's formats, else as the
        /// invariant culture reads it. Returns true with rsErr empty for a date; false with rsErr
        /// telling why for a text that is no date, leaving rdtValue as it was.
        /// </summary>
        public bool ForceFormat(string vsText, ref DateTime rdtValue, ref string rsErr)
        {
            DateTime dtValue;
            string sText = (vsText ?? string.Empty).Trim();
            if (sText.Length == 0)
            {
                rsErr = "No date given.";
                return false;
            }
            if (!string.IsNullOrEmpty(sUserFormat) && DateTime.TryParseExact(sText, sUserFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue)
                || DateTime.TryParse(sText, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtValue)
                || DateTime.TryParseExact(sText, sProgramFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue)
                || DateTime.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
            {
                rdtValue = dtValue;
                rsErr = string.Empty;
                return true;
            }
            rsErr = "'" + sText + "' is not a valid date.";
            return false;
        }
    }
}
