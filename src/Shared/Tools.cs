using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using SqlServer;

namespace Shared
{
    /// <summary>
    /// The program's data layer and common services, handed to every form and helper of the
    /// module. All SQL goes to the one database connection; every data call returns 1 on success
    /// and -1 on failure, with the error text in its ref string, cleared on success.
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// What the program's functions return on success.
        /// </summary>
        public const int FUNCTION_SUCCESS_RETURN_CODE = 1;

        private readonly SqlServerConnection oConnection;
        private readonly string sErrorLogFile;
        private readonly System.Diagnostics.Stopwatch oDiagWatch = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Name of the program's own database, the target of the data calls.
        /// </summary>
        public string Native
        {
            get { return "NATIVE"; }
        }

        /// <summary>
        /// Caption of every message box.
        /// </summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// Login name of the user the program runs for.
        /// </summary>
        public string LoginName { get; private set; }

        /// <summary>
        /// Number of this login session, which keeps the session's rows in the staging tables
        /// apart from those of other sessions.
        /// </summary>
        public int SloginID { get; private set; }

        /// <summary>
        /// SloginID as text, as the staging tables hold it.
        /// </summary>
        public string sLogin_ID
        {
            get { return SloginID.ToString(); }
        }

        /// <summary>
        /// 1 when the rights of the user on single tasks limit what the user sees of a WBS.
        /// </summary>
        public int TaskSecurity { get; private set; }

        /// <summary>
        /// 1 when the program works with parts, 0 when part fields are left out.
        /// </summary>
        public int IntegratePart { get; private set; }

        /// <summary>
        /// Format of dates and times as the user writes them.
        /// </summary>
        public string sLocalDateTimeFormat { get; private set; }

        /// <summary>
        /// 1 once the login session has expired; the session of this program lasts as long as
        /// the program runs.
        /// </summary>
        public int miLoginSessionExpired = 0;

        /// <summary>
        /// The program's dialogs that the module opens.
        /// </summary>
        public CShowObj oIShowObj { get; private set; }

        /// <summary>
        /// Connects to the database and logs in as vsLoginName, for the session viLoginId.
        /// </summary>
        public Tools(string vsConnectionString, string vsLoginName, int viLoginId, string vsApplicationName, string vsErrorLogFile,
            int viTaskSecurity, int viIntegratePart, string vsLocalDateTimeFormat)
        {
            oConnection = new SqlServerConnection(vsConnectionString);
            LoginName = vsLoginName;
            SloginID = viLoginId;
            ApplicationName = vsApplicationName;
            sErrorLogFile = vsErrorLogFile;
            TaskSecurity = viTaskSecurity;
            IntegratePart = viIntegratePart;
            sLocalDateTimeFormat = vsLocalDateTimeFormat;
            oIShowObj = new CShowObj(this);
        }

        /// <summary>
        /// Runs each query of vsSql into a table of a new DataSet, one table per element, in order.
        /// An element starts with the table's name and a comma, "*" standing for the default name.
        /// </summary>
        public int GetData(string vsTarget, string[] vsSql, ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            try
            {
                foreach (string sElement in vsSql)
                {
                    DataTable oTable = new DataTable();
                    string sName = string.Empty;
                    if (!string.IsNullOrWhiteSpace(sElement))
                    {
                        int iComma = sElement.IndexOf(',');
                        sName = sElement.Substring(0, iComma).Trim();
                        oTable = oConnection.Query(sElement.Substring(iComma + 1));
                    }
                    oTable.TableName = sName.Length == 0 || sName == "*" ? "Table" + (roDs.Tables.Count == 0 ? "" : roDs.Tables.Count.ToString()) : sName;
                    roDs.Tables.Add(oTable);
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The first value that the query vsSql gives, as text; empty when it gives no row.
        /// </summary>
        public void GetFieldValue(string vsSql, ref string rsValue, ref string rsErr)
        {
            try
            {
                DataTable oTable = oConnection.Query(vsSql);
                rsValue = oTable.Rows.Count > 0 && oTable.Columns.Count > 0 ? oTable.Rows[0][0].ToString() : string.Empty;
                rsErr = string.Empty;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
            }
        }

        /// <summary>
        /// Runs the statements of vsSql as one unit: outside an explicit transaction they are
        /// committed together or not at all. rsResults gets the rows each element changed.
        /// </summary>
        public int ExecuteSQL(string vsTarget, string[] vsSql, ref string[] rsResults, ref string rsErr)
        {
            string[] sResults = new string[vsSql.Length];
            rsResults = sResults;
            return AsOneUnit(() =>
            {
                for (int i = 0; i < vsSql.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(vsSql[i]))
                        sResults[i] = oConnection.Execute(vsSql[i]).ToString();
                }
            }, ref rsErr);
        }

        /// <summary>
        /// Runs the statements of vsPreSql, then copies the one table of voDs into the table
        /// vsTable, each column into the column of the same name; all or nothing outside an
        /// explicit transaction. vsResults is not used.
        /// </summary>
        public int BulkCopy(DataSet voDs, string[] vsPreSql, string[] vsResults, string vsTable, ref string rsErr)
        {
            return AsOneUnit(() =>
            {
                foreach (string sSql in vsPreSql ?? new string[0])
                {
                    if (!string.IsNullOrWhiteSpace(sSql)) oConnection.Execute(sSql);
                }
                oConnection.BulkCopy(voDs.Tables[0], vsTable);
            }, ref rsErr);
        }

        /// <summary>
        /// Runs voWork as one unit: in a transaction of its own when none is open, committed when
        /// voWork succeeds and rolled back when it fails. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        private int AsOneUnit(Action voWork, ref string rsErr)
        {
            bool bOwnTransaction = !oConnection.InTransaction;
            try
            {
                if (bOwnTransaction) oConnection.BeginTransaction();
                voWork();
                if (bOwnTransaction) oConnection.Commit();
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                if (bOwnTransaction && oConnection.InTransaction) oConnection.Rollback();
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Begins ("B"), commits ("C") or rolls back ("R") the transaction that every data call
        /// then runs in.
        /// </summary>
        public int DBTransaction(string vsMode, ref string rsErr)
        {
            try
            {
                switch (vsMode)
                {
                    case "B": oConnection.BeginTransaction(); break;
                    case "C": oConnection.Commit(); break;
                    case "R": oConnection.Rollback(); break;
                    default: throw new ArgumentException("Unknown transaction mode: " + vsMode);
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The server's date and time as "yyyy-MM-dd HH:mm:ss", which reads back under any culture
        /// and goes into SQL literals as it is.
        /// </summary>
        public int GetDate(ref string rsDate, ref string rsErr)
        {
            try
            {
                DataTable oTable = oConnection.Query("SELECT GETDATE()");
                rsDate = Convert.ToDateTime(oTable.Rows[0][0]).ToString("yyyy-MM-dd HH:mm:ss");
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Makes a text safe inside a SQL string literal by doubling its quotes.
        /// </summary>
        public string CompileSQL(string vsText)
        {
            return vsText == null ? string.Empty : vsText.Replace("'", "''");
        }

        /// <summary>
        /// Makes a text safe inside a LIKE pattern of a DataTable filter: its wildcard and
        /// bracket characters stand for themselves.
        /// </summary>
        public string CompileRowFilter(string vsText)
        {
            StringBuilder oText = new StringBuilder();
            foreach (char c in vsText ?? string.Empty)
                oText.Append(c == '*' || c == '%' || c == '[' || c == ']' ? "[" + c + "]" : c.ToString());
            return oText.ToString();
        }

        /// <summary>
        /// Makes a value fit into one field of a tab-separated line: tabs and line breaks
        /// become blanks.
        /// </summary>
        public string CompileSpecialCharacter(string vsText)
        {
            return (vsText ?? string.Empty).Replace("\r\n", " ").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>
        /// Checks that rsInput, the value of the field vsField, is a date; trims it. Returns 1
        /// with rsErr empty for a date, else -1 with rsErr telling why.
        /// </summary>
        public int ValidateDate(ref string rsInput, string vsField, ref string rsErr)
        {
            DateTime dtValue;
            rsInput = (rsInput ?? string.Empty).Trim();
            if (DateTime.TryParse(rsInput, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtValue)
                || DateTime.TryParse(rsInput, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
            {
                rsErr = string.Empty;
                return 1;
            }
            rsErr = "Invalid date '" + rsInput + "'" + (string.IsNullOrEmpty(vsField) ? "" : " in " + vsField) + ".";
            return -1;
        }

        /// <summary>
        /// The whole number a text gives, rounded; 0 for a text that is no number.
        /// </summary>
        public int ConvertToInt(string vsText)
        {
            double dValue;
            return double.TryParse(vsText, NumberStyles.Any, CultureInfo.CurrentCulture, out dValue) ? System.Convert.ToInt32(dValue) : 0;
        }

        /// <summary>
        /// True when a text is a number.
        /// </summary>
        public static bool IsNumeric(string vsText)
        {
            double dValue;
            return double.TryParse(vsText, NumberStyles.Any, CultureInfo.CurrentCulture, out dValue);
        }

        /// <summary>
        /// Appends an error, with where it happened, to the error log file; it is called from
        /// the callers' catch blocks, so a failure to write the log is not reported.
        /// </summary>
        public void ErrorLog(string vsDetail, string vsMessage, string vsProcedure, string vsForm, string vsModule)
        {
            try
            {
                File.AppendAllText(sErrorLogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}.{3}.{4}: {5}{6}{7}{6}",
                    DateTime.Now, LoginName, vsModule.Trim(), vsForm.Trim(), vsProcedure.Trim(), vsMessage, Environment.NewLine, vsDetail));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The log of the operations done on the program's objects, beside the error log:
        /// "ImportWizard.log" gives "ImportWizard.operations.log". The database keeps no log table.
        /// </summary>
        private string OperationsLogFile
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(sErrorLogFile) ?? string.Empty,
                    Path.GetFileNameWithoutExtension(sErrorLogFile) + ".operations" + Path.GetExtension(sErrorLogFile));
            }
        }

        /// <summary>
        /// Records that the user did veOperation on the object veObject numbered viObjectId in
        /// its revision viRevNo, with vsDescription, and an object it touched besides
        /// (viRelatedObjectType, viRelatedObjectId; 0, 0 for none): one tab-separated line with
        /// the time and the user in the operations log. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public int WriteLog(Enumerators.LogOperations veOperation, Enumerators.Objects veObject, int viObjectId, int viRelatedObjectType,
            int viRelatedObjectId, string vsDescription, int viRevNo, ref string rsErr)
        {
            try
            {
                File.AppendAllText(OperationsLogFile, string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    LoginName, veOperation.ToString(), veObject.ToString(), viObjectId.ToString(CultureInfo.InvariantCulture),
                    viRevNo.ToString(CultureInfo.InvariantCulture), viRelatedObjectType.ToString(CultureInfo.InvariantCulture),
                    viRelatedObjectId.ToString(CultureInfo.InvariantCulture), CompileSpecialCharacter(vsDescription)) + Environment.NewLine);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    ErrorLog(ex.ToString(), ex.Message, "WriteLog", "Tools", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Puts the texts of voForm, the form veFormId, into the user's language. As with
        /// CGuiApi.CustomiseUI, the program keeps no translations for this module: the form keeps
        /// the texts of its own resources, which already follow the UI culture, so nothing is
        /// changed here.
        /// </summary>
        public void Localize(System.Windows.Forms.Form voForm, Enumerators.FormID veFormId)
        {
        }

        /// <summary>
        /// Starts timing a step: PrintDiagResult then tells the time from here.
        /// </summary>
        public void DiagStart()
        {
            oDiagWatch.Restart();
        }

        /// <summary>
        /// Writes vsText with the milliseconds since DiagStart (or since these Tools were made)
        /// to the operations log, as a timing diagnostic.
        /// </summary>
        public void PrintDiagResult(string vsText)
        {
            try
            {
                File.AppendAllText(OperationsLogFile, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss}\tDIAG\t{1}\t{2} ms{3}",
                    DateTime.Now, CompileSpecialCharacter(vsText), oDiagWatch.ElapsedMilliseconds, Environment.NewLine));
            }
            catch (Exception ex)
            {
                try
                {
                    ErrorLog(ex.ToString(), ex.Message, "PrintDiagResult", "Tools", "Shared");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// True when vsPath can be written: an existing file that is not read-only and that no
        /// one else holds open, or a new file or a folder in which a file can be made. Else
        /// false with rsErr telling why.
        /// </summary>
        public bool CanWrite(string vsPath, ref string rsErr)
        {
            try
            {
                if (File.Exists(vsPath))
                {
                    if ((File.GetAttributes(vsPath) & FileAttributes.ReadOnly) != 0)
                    {
                        rsErr = vsPath + " is read-only.";
                        return false;
                    }
                    using (new FileStream(vsPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
                else
                {
                    string sFolder = Directory.Exists(vsPath) ? vsPath : Path.GetDirectoryName(Path.GetFullPath(vsPath));
                    string sProbe = Path.Combine(sFolder, Guid.NewGuid().ToString("N") + ".tmp");
                    using (new FileStream(sProbe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                    {
                    }
                }
                rsErr = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// vsName without the characters a file name cannot hold (\ / : * ? " &lt; &gt; | and
        /// control characters, and whatever else this system forbids), e.g. "A/1:B" gives "A1B".
        /// </summary>
        public string RemoveIllegalCharacters_In_FileNames(string vsName)
        {
            StringBuilder oName = new StringBuilder();
            char[] cInvalid = Path.GetInvalidFileNameChars();
            foreach (char c in vsName ?? string.Empty)
            {
                if (c >= ' ' && "\\/:*?\"<>|".IndexOf(c) < 0 && Array.IndexOf(cInvalid, c) < 0) oName.Append(c);
            }
            return oName.ToString();
        }

        /// <summary>
        /// The text of a message; viMessageId and vbShowId are kept for the message catalog.
        /// </summary>
        public string GetMessage(string vsText, int viMessageId, bool vbShowId)
        {
            return vsText;
        }

        /// <summary>
        /// Shows a status text while a long job runs; without a text it clears it.
        /// </summary>
        public void Msg(string vsMessage = "")
        {
            if (vsMessage.Length > 0) Console.WriteLine(vsMessage);
        }
    }
}
