using System;
using System.Data;
using System.IO;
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
        private readonly SqlServerConnection oConnection;
        private readonly string sErrorLogFile;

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
        /// The program's dialogs that the module opens.
        /// </summary>
        public CShowObj oIShowObj { get; private set; }

        /// <summary>
        /// Connects to the database and logs in as vsLoginName.
        /// </summary>
        public Tools(string vsConnectionString, string vsLoginName, string vsApplicationName, string vsErrorLogFile)
        {
            oConnection = new SqlServerConnection(vsConnectionString);
            LoginName = vsLoginName;
            ApplicationName = vsApplicationName;
            sErrorLogFile = vsErrorLogFile;
            oIShowObj = new CShowObj();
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
        /// Runs the statements of vsSql as one unit: outside an explicit transaction they are
        /// committed together or not at all. rsResults gets the rows each element changed.
        /// </summary>
        public int ExecuteSQL(string vsTarget, string[] vsSql, ref string[] rsResults, ref string rsErr)
        {
            bool bOwnTransaction = !oConnection.InTransaction;
            rsResults = new string[vsSql.Length];
            try
            {
                if (bOwnTransaction) oConnection.BeginTransaction();
                for (int i = 0; i < vsSql.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(vsSql[i]))
                        rsResults[i] = oConnection.Execute(vsSql[i]).ToString();
                }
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
        /// Appends an error, with where it happened, to the error log file.
        /// </summary>
        public void ErrorLog(string vsDetail, string vsMessage, string vsProcedure, string vsForm, string vsModule)
        {
            File.AppendAllText(sErrorLogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}.{3}.{4}: {5}{6}{7}{6}",
                DateTime.Now, LoginName, vsModule.Trim(), vsForm.Trim(), vsProcedure.Trim(), vsMessage, Environment.NewLine, vsDetail));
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
