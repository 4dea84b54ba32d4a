/*
 * Stand-in for Microsoft SQL Server, which can't be had here. One connection of the program's
 * data layer: it runs the program's T-SQL, unchanged, on PostgreSQL 15 through Npgsql.
 * TSqlRewriter turns what PostgreSQL can't take into PostgreSQL's own form, compat.sql creates
 * SQL Server's functions and views in the database, and results come back with their column
 * names spelled as SQL Server gives them. Inside a transaction every statement runs under a
 * savepoint, so a failing statement rolls back alone and the transaction goes on, as on SQL Server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Npgsql;

namespace SqlServer
{
    public class SqlServerConnection : IDisposable
    {
        private readonly NpgsqlConnection oConnection;
        private NpgsqlTransaction oTransaction;
        private Dictionary<string, string> oSpellings;

        /// <summary>
        /// Opens the connection; the connection string is Npgsql's (Host, Port, Database, Username).
        /// </summary>
        public SqlServerConnection(string vsConnectionString)
        {
            oConnection = new NpgsqlConnection(vsConnectionString);
            oConnection.Open();
        }

        /// <summary>
        /// True between BeginTransaction and Commit or Rollback.
        /// </summary>
        public bool InTransaction
        {
            get { return oTransaction != null; }
        }

        /// <summary>
        /// Runs a T-SQL batch and returns the first result set it gives.
        /// </summary>
        public DataTable Query(string vsTSql)
        {
            DataTable oTable = null;
            Run(TSqlRewriter.Tokenize(vsTSql), true, ref oTable);
            return oTable ?? new DataTable();
        }

        /// <summary>
        /// Runs a T-SQL batch and returns the number of rows its statements changed.
        /// </summary>
        public int Execute(string vsTSql)
        {
            DataTable oTable = null;
            return Run(TSqlRewriter.Tokenize(vsTSql), false, ref oTable);
        }

        /// <summary>
        /// Runs the statements of a batch one by one. An IF runs its condition as a query and then
        /// the branch that it chooses. For a query, roTable gets the first result set; otherwise
        /// the rows changed are counted.
        /// </summary>
        private int Run(List<TSqlRewriter.Token> voBatch, bool vbQuery, ref DataTable roTable)
        {
            int iRows = 0;
            foreach (List<TSqlRewriter.Token> oStatement in TSqlRewriter.SplitStatements(voBatch))
            {
                List<TSqlRewriter.Token> oCondition, oThen, oElse;
                if (TSqlRewriter.SplitIf(oStatement, out oCondition, out oThen, out oElse))
                {
                    DataTable oResult = Fill("SELECT CASE WHEN " + TSqlRewriter.RewriteCondition(oCondition) + " THEN 1 ELSE 0 END");
                    iRows += Run(System.Convert.ToInt32(oResult.Rows[0][0]) == 1 ? oThen : oElse, vbQuery, ref roTable);
                }
                else if (vbQuery)
                {
                    DataTable oResult = Fill(TSqlRewriter.Rewrite(oStatement, true));
                    if (roTable == null && oResult.Columns.Count > 0)
                    {
                        TSqlRewriter.RestoreColumnNames(oResult, oStatement, Spellings());
                        roTable = oResult;
                    }
                }
                else
                    Statement(TSqlRewriter.Rewrite(oStatement, false), oCommand => iRows += Math.Max(0, oCommand.ExecuteNonQuery()));
            }
            return iRows;
        }

        private DataTable Fill(string vsSql)
        {
            DataTable oTable = new DataTable();
            Statement(vsSql, oCommand =>
            {
                using (NpgsqlDataAdapter oAdapter = new NpgsqlDataAdapter(oCommand))
                    oAdapter.Fill(oTable);
            });
            return oTable;
        }

        /// <summary>
        /// The original spelling of the column names that are not all upper case, by their
        /// lower-case form, from sys.spellings (compat.sql).
        /// </summary>
        private Dictionary<string, string> Spellings()
        {
            if (oSpellings == null)
            {
                oSpellings = new Dictionary<string, string>();
                foreach (DataRow oRow in Fill("SELECT name FROM sys.spellings").Rows)
                    oSpellings[oRow[0].ToString().ToLowerInvariant()] = oRow[0].ToString();
            }
            return oSpellings;
        }

        public void BeginTransaction()
        {
            oTransaction = oConnection.BeginTransaction();
        }

        public void Commit()
        {
            oTransaction.Commit();
            oTransaction = null;
        }

        public void Rollback()
        {
            oTransaction.Rollback();
            oTransaction = null;
        }

        /// <summary>
        /// Copies the rows of voTable into the table vsTable, as SqlBulkCopy does: each column
        /// into the table's column of the same name, in any case; columns that the table lacks
        /// are left out. The server converts the values, given as text, to the columns' types.
        /// </summary>
        public void BulkCopy(DataTable voTable, string vsTable)
        {
            string sTable = TSqlRewriter.Text(TSqlRewriter.Tokenize(vsTable));
            Guarded(() =>
            {
                HashSet<string> oTableColumns = new HashSet<string>();
                using (NpgsqlCommand oCommand = new NpgsqlCommand("SELECT attname FROM pg_attribute WHERE attrelid = to_regclass(@table) AND attnum > 0 AND NOT attisdropped", oConnection, oTransaction))
                {
                    oCommand.Parameters.AddWithValue("table", sTable);
                    using (NpgsqlDataReader oReader = oCommand.ExecuteReader())
                        while (oReader.Read()) oTableColumns.Add(oReader.GetString(0));
                }
                if (oTableColumns.Count == 0) throw new InvalidOperationException("Cannot access destination table '" + vsTable + "'.");
                List<DataColumn> oColumns = voTable.Columns.Cast<DataColumn>().Where(c => oTableColumns.Contains(c.ColumnName.ToLowerInvariant())).ToList();
                string sColumns = string.Join(", ", oColumns.Select(c => "\"" + c.ColumnName.ToLowerInvariant().Replace("\"", "\"\"") + "\""));
                using (TextWriter oWriter = oConnection.BeginTextImport("COPY " + sTable + " (" + sColumns + ") FROM STDIN"))
                {
                    foreach (DataRow oRow in voTable.Rows)
                    {
                        if (oRow.RowState == DataRowState.Deleted) continue;
                        oWriter.Write(string.Join("\t", oColumns.Select(c => CopyText(oRow[c]))));
                        oWriter.Write("\n");
                    }
                }
            });
        }

        /// <summary>
        /// A value in COPY's text format.
        /// </summary>
        private static string CopyText(object voValue)
        {
            if (voValue == null || voValue is DBNull) return "\\N";
            string sText = voValue is DateTime ? ((DateTime)voValue).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture)
                : voValue is bool ? ((bool)voValue ? "1" : "0")
                : System.Convert.ToString(voValue, CultureInfo.InvariantCulture);
            return sText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        /// <summary>
        /// Runs one statement. SQL Server reads an empty string compared with a number as 0,
        /// where PostgreSQL refuses it: each literal refused so becomes 0 and the statement runs
        /// again.
        /// </summary>
        private void Statement(string vsSql, Action<NpgsqlCommand> voAction)
        {
            while (true)
            {
                try
                {
                    Run(vsSql, voAction);
                    return;
                }
                catch (PostgresException ex) when (ex.SqlState == "22P02" && ex.MessageText.EndsWith(": \"\"") && ex.Position > 0
                    && string.CompareOrdinal(vsSql, ex.Position - 1, "''", 0, 2) == 0)
                {
                    vsSql = vsSql.Substring(0, ex.Position - 1) + "0" + vsSql.Substring(ex.Position + 1);
                }
            }
        }

        /// <summary>
        /// Runs one command, under a savepoint when a transaction is open.
        /// </summary>
        private void Run(string vsSql, Action<NpgsqlCommand> voAction)
        {
            using (NpgsqlCommand oCommand = new NpgsqlCommand(vsSql, oConnection, oTransaction))
                Guarded(() => voAction(oCommand));
        }

        /// <summary>
        /// Runs voAction; inside a transaction under a savepoint, so that a failure undoes
        /// only what voAction did and the transaction goes on, as on SQL Server.
        /// </summary>
        private void Guarded(Action voAction)
        {
            if (oTransaction == null)
            {
                voAction();
                return;
            }
            oTransaction.Save("statement");
            try
            {
                voAction();
                oTransaction.Release("statement");
            }
            catch
            {
                oTransaction.Rollback("statement");
                throw;
            }
        }

        public void Dispose()
        {
            oConnection.Dispose();
        }
    }
}
