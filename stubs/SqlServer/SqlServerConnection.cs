/*
 * Stand-in for Microsoft SQL Server, which can't be had here. One connection of the program's
 * data layer: it runs the program's T-SQL, unchanged, on PostgreSQL 15 through Npgsql.
 * TSqlRewriter turns what PostgreSQL can't take into PostgreSQL's own form, compat.sql creates
 * SQL Server's functions and views in the database, and results come back with their column
 * names spelled as SQL Server gives them. Inside a transaction every statement runs under a
 * savepoint, so a failing statement rolls back alone and the transaction goes on, as on SQL Server.
 */
using System;
using System.Data;
using Npgsql;

namespace SqlServer
{
    public class SqlServerConnection : IDisposable
    {
        private readonly NpgsqlConnection oConnection;
        private NpgsqlTransaction oTransaction;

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
        /// Runs a T-SQL query and returns its first result set.
        /// </summary>
        public DataTable Query(string vsTSql)
        {
            DataTable oTable = new DataTable();
            Run(TSqlRewriter.Rewrite(vsTSql), oCommand =>
            {
                using (NpgsqlDataAdapter oAdapter = new NpgsqlDataAdapter(oCommand))
                    oAdapter.Fill(oTable);
            });
            TSqlRewriter.RestoreColumnNames(oTable, vsTSql);
            return oTable;
        }

        /// <summary>
        /// Runs T-SQL statements and returns the number of rows they changed.
        /// </summary>
        public int Execute(string vsTSql)
        {
            int iRows = 0;
            Run(TSqlRewriter.Rewrite(vsTSql), oCommand => iRows = oCommand.ExecuteNonQuery());
            return iRows;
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
        /// Runs one command, under a savepoint when a transaction is open.
        /// </summary>
        private void Run(string vsSql, Action<NpgsqlCommand> voAction)
        {
            using (NpgsqlCommand oCommand = new NpgsqlCommand(vsSql, oConnection, oTransaction))
            {
                if (oTransaction == null)
                {
                    voAction(oCommand);
                    return;
                }
                oTransaction.Save("statement");
                try
                {
                    voAction(oCommand);
                    oTransaction.Release("statement");
                }
                catch
                {
                    oTransaction.Rollback("statement");
                    throw;
                }
            }
        }

        public void Dispose()
        {
            oConnection.Dispose();
        }
    }
}
