using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Utilities
{
    /// <summary>
    /// The program's file and document routines: files in and out of the file store (the folder
    /// of appSettings "FileStore", each file kept as "&lt;FILE_ID&gt;_&lt;its name&gt;" as
    /// Shared.cFileManager stores it), the document fields of DOC_INFO, opening files and
    /// folders for the user, and the end of a day for due dates.
    /// </summary>
    public class DocumentTools
    {
        private Shared.Tools oTools;

        /// <summary>
        /// File and document routines run through the program's Tools.
        /// </summary>
        public DocumentTools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Copies the file viFileId of the file store to rsFilePath, replacing a file there, and
        /// gives back in rsFilePath the full path of the copy. Returns 1, or -1 with rsErr when
        /// the store holds no such file or the copy fails.
        /// </summary>
        public int Copy_File(int viFileId, ref string rsFilePath, ref string rsErr)
        {
            try
            {
                string sPrefix = viFileId.ToString(CultureInfo.InvariantCulture) + "_";
                string sStored = Directory.Exists(FileStoreFolder())
                    ? Directory.GetFiles(FileStoreFolder()).FirstOrDefault(f => Path.GetFileName(f).StartsWith(sPrefix, StringComparison.Ordinal))
                    : null;
                if (sStored == null)
                    throw new FileNotFoundException("The file store holds no file " + viFileId.ToString(CultureInfo.InvariantCulture) + ".");
                string sTarget = Path.GetFullPath(rsFilePath);
                File.Copy(sStored, sTarget, true);
                rsFilePath = sTarget;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "Copy_File");
                return -1;
            }
        }

        /// <summary>
        /// Keeps the file vsFilePath as a new document of the kind veDocumentType: the file goes
        /// into the file store (Shared.cFileManager.UploadFile) and a DOC_INFO row, numbered one
        /// above the highest IDOC_ID, names it (DOC_NO: the file's name without extension) and
        /// points to it (FILE_ID, DOC_TYPE). riDocId gets the new IDOC_ID. Returns 1, or -1 with
        /// rsErr, in which case the store keeps no copy.
        /// </summary>
        public int Add_File(ref int riDocId, string vsFilePath, ref string rsErr, Shared.NucleusEnumerators.Document.DocumentType veDocumentType)
        {
            string sStored = string.Empty;
            string sDocId = string.Empty;
            string sErr = string.Empty;
            string[] sResults = null;
            int iFileId = 0;
            try
            {
                Shared.cFileManager oFileManager = new Shared.cFileManager(ref oTools);
                if (oFileManager.UploadFile(vsFilePath, ref sStored, ref iFileId, ref sErr, -1, null) != 1)
                    throw new Exception(sErr);
                try
                {
                    oTools.GetFieldValue("SELECT ISNULL(MAX(IDOC_ID),0)+1 FROM DOC_INFO", ref sDocId, ref sErr);
                    if (sErr.Length > 0)
                        throw new Exception(sErr);
                    int iDocId = int.Parse(sDocId, CultureInfo.InvariantCulture);
                    string sDocNo = Path.GetFileNameWithoutExtension(vsFilePath);
                    if (sDocNo.Length > 100) sDocNo = sDocNo.Substring(0, 100);
                    string[] sSql = { "INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, DOC_TYPE) VALUES (" + iDocId.ToString(CultureInfo.InvariantCulture) +
                                      ", N'" + oTools.CompileSQL(sDocNo) + "', N'', " + iFileId.ToString(CultureInfo.InvariantCulture) + ", " +
                                      ((int)veDocumentType).ToString(CultureInfo.InvariantCulture) + ")" };
                    if (oTools.ExecuteSQL(oTools.Native, sSql, ref sResults, ref sErr) != 1)
                        throw new Exception(sErr);
                    riDocId = iDocId;
                }
                catch
                {
                    File.Delete(sStored);
                    throw;
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "Add_File");
                return -1;
            }
        }

        /// <summary>
        /// Writes the given fields into the documents (DOC_INFO) whose IDOC_IDs vsIdocIdList
        /// lists, comma-separated: DOC_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, SHEET_NO and APR_REQ_CODE
        /// where the text is not empty, GENO_KEY where viDocGenoKey is above 0; the others stay
        /// (frmExportToWBS.ModifyWbsBulkCopy.cs:398-404). Returns 1, also when there is nothing to write, or -1
        /// with rsErr (e.g. for an id that is no number).
        /// </summary>
        public int UpdateDocumentDetails(string vsIdocIdList, int viDocGenoKey, string vsDocNo, string vsClientDocNo, string vsVendorDocNo,
            string vsSheetNo, string vsAppReqCode, ref string rsErr)
        {
            string[] sResults = null;
            try
            {
                string[] sIds = vsIdocIdList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)).ToArray();
                StringBuilder oSet = new StringBuilder();
                AddField(oSet, "DOC_NO", vsDocNo);
                AddField(oSet, "CLIENT_DOC_NO", vsClientDocNo);
                AddField(oSet, "VENDOR_DOC_NO", vsVendorDocNo);
                AddField(oSet, "SHEET_NO", vsSheetNo);
                AddField(oSet, "APR_REQ_CODE", vsAppReqCode);
                if (viDocGenoKey > 0)
                    oSet.Append(oSet.Length > 0 ? ", " : string.Empty).Append("GENO_KEY = ").Append(viDocGenoKey.ToString(CultureInfo.InvariantCulture));
                if (sIds.Length > 0 && oSet.Length > 0)
                {
                    string[] sSql = { "UPDATE DOC_INFO SET " + oSet + " WHERE IDOC_ID IN (" + string.Join(",", sIds) + ")" };
                    if (oTools.ExecuteSQL(oTools.Native, sSql, ref sResults, ref rsErr) != 1)
                        throw new Exception(rsErr);
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "UpdateDocumentDetails");
                return -1;
            }
        }

        private void AddField(StringBuilder roSet, string vsColumn, string vsValue)
        {
            if (string.IsNullOrEmpty(vsValue)) return;
            roSet.Append(roSet.Length > 0 ? ", " : string.Empty).Append(vsColumn).Append(" = N'").Append(oTools.CompileSQL(vsValue)).Append("'");
        }

        /// <summary>
        /// Opens the file vsFilePath in the program the desktop gives its kind (xdg-open). Returns
        /// 1, or -1 with rsErr, also shown as status text, when the file does not exist or no
        /// xdg-open is installed.
        /// </summary>
        public int OpenFile(string vsFilePath, ref string rsErr)
        {
            try
            {
                if (!File.Exists(vsFilePath))
                    throw new FileNotFoundException("The file " + vsFilePath + " does not exist.");
                Open(vsFilePath);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.Msg(ex.Message);
                LogError(ex, "OpenFile");
                return -1;
            }
        }

        /// <summary>
        /// Opens for the user the folder vsPath, or the folder holding the file vsPath, in the
        /// desktop's file manager (xdg-open). When that cannot be done the status text says why.
        /// </summary>
        public void OpenFolder(string vsPath)
        {
            try
            {
                Open(Directory.Exists(vsPath) ? vsPath : Path.GetDirectoryName(Path.GetFullPath(vsPath)));
            }
            catch (Exception ex)
            {
                oTools.Msg(ex.Message);
                LogError(ex, "OpenFolder");
            }
        }

        /// <summary>
        /// Hands vsPath to xdg-open; throws when xdg-open is not on the PATH.
        /// </summary>
        private static void Open(string vsPath)
        {
            string sOpener = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
                .Split(Path.PathSeparator)
                .Where(d => d.Length > 0)
                .Select(d => Path.Combine(d, "xdg-open"))
                .FirstOrDefault(File.Exists);
            if (sOpener == null)
                throw new FileNotFoundException("No xdg-open is installed to open " + vsPath + "; it was not opened.");
            Process.Start(new ProcessStartInfo(sOpener, "\"" + vsPath.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
        }

        /// <summary>
        /// True when the file vsFilePath exists and cannot be opened for writing alone, i.e. it is
        /// held open elsewhere or may not be written, so that it cannot be replaced
        /// (frmImportWizard.PageChanging.cs:65); false for a free or missing file.
        /// </summary>
        public bool FileInUse(string vsFilePath)
        {
            if (!File.Exists(vsFilePath)) return false;
            try
            {
                using (new FileStream(vsFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>
        /// Splits vsFilePath into its folder, its file name without extension and its extension
        /// (with the dot). A file of the file store loses the "&lt;FILE_ID&gt;_" the store put
        /// before its name, so the name is the one it was taken in under.
        /// </summary>
        public void GetOriginalFileName(string vsFilePath, out string rsFolder, out string rsFileName, out string rsExtension)
        {
            rsFolder = Path.GetDirectoryName(vsFilePath) ?? string.Empty;
            rsFileName = Path.GetFileNameWithoutExtension(vsFilePath);
            rsExtension = Path.GetExtension(vsFilePath);
            string sStore = ConfigurationManager.AppSettings["FileStore"];
            if (!string.IsNullOrEmpty(sStore) && rsFolder.Length > 0
                && string.Equals(Path.GetFullPath(rsFolder).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(sStore).TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal))
                rsFileName = Regex.Replace(rsFileName, @"^\d+_", string.Empty);
        }

        /// <summary>
        /// For a date without a time of day (midnight) gives in rdtEndOfDay 23:59:59 of that day
        /// and true, so that a date-only due date is not due at its very start
        /// (frmImportWizard.ValidateMapping.cs:569-576). A value that carries a time of day keeps it: false,
        /// and the caller uses the value as it is.
        /// </summary>
        public bool SetTimeToEndOfDay(DateTime vdtValue, ref DateTime rdtEndOfDay)
        {
            if (vdtValue.TimeOfDay != TimeSpan.Zero) return false;
            rdtEndOfDay = vdtValue.Date.AddDays(1).AddSeconds(-1);
            return true;
        }

        /// <summary>
        /// As SetTimeToEndOfDay(DateTime, ...) for a value that is a date or a date text; false
        /// for null, DBNull and anything that is no date (frmImportWizard.RuleSetsAndFormClosed.cs:496-506).
        /// </summary>
        public bool SetTimeToEndOfDay(object voValue, ref DateTime rdtEndOfDay)
        {
            if (voValue is DateTime) return SetTimeToEndOfDay((DateTime)voValue, ref rdtEndOfDay);
            return voValue != null && voValue != DBNull.Value && SetTimeToEndOfDay(voValue.ToString(), ref rdtEndOfDay);
        }

        /// <summary>
        /// As SetTimeToEndOfDay(DateTime, ...) for a date text, read in the user's culture or else
        /// the invariant one; false for a text that is no date.
        /// </summary>
        public bool SetTimeToEndOfDay(string vsValue, ref DateTime rdtEndOfDay)
        {
            DateTime dtValue;
            if (!DateTime.TryParse(vsValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtValue)
                && !DateTime.TryParse(vsValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
                return false;
            return SetTimeToEndOfDay(dtValue, ref rdtEndOfDay);
        }

        /// <summary>
        /// The full path of the file store's folder; throws when App.config names none.
        /// </summary>
        private static string FileStoreFolder()
        {
            string sStore = ConfigurationManager.AppSettings["FileStore"];
            if (string.IsNullOrEmpty(sStore))
                throw new ConfigurationErrorsException("No file store is set: App.config has no appSettings key FileStore.");
            return Path.GetFullPath(sStore);
        }

        private void LogError(Exception voEx, string vsProcedure)
        {
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "DocumentTools", "Utilities");
            }
            catch
            {
            }
        }
    }
}
