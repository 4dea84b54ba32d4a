using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Shared
{
    /// <summary>
    /// Writes the SQL that stores the rows of a DataTable in a table of the database.
    /// </summary>
    public static class SqlTools
    {
        private const string ROW_STATUS = "ROW_STATUS";

        /// <summary>
        /// One statement for each row of voRows whose ROW_STATUS asks for one: "A" (added) an
        /// INSERT into vsTable, "U" (updated) an UPDATE of the row whose key columns vsKeys hold
        /// its values; other rows ("O" and the like) are already stored and get none. Every column
        /// is written under its own name except ROW_STATUS and the columns of vsSkipColumns
        /// (columns the table lacks, such as USER_NAME, frmImportWizard.UpdateBulkImportFinalize.cs:398). A key is
        /// compared as the type vsKeyTypes names ("System.Int32", "System.String"), under the
        /// table's column vsKeyAliases names, or its own name where that is empty, and is not
        /// set by the UPDATE. The statements go into rsSql from index 0, which grows only when it
        /// has too few slots; riCount gets their number. Texts are N'' literals quoted as
        /// Tools.CompileSQL quotes them, dates 'yyyy-MM-dd HH:mm:ss', numbers invariant, DBNull
        /// NULL. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public static int MakeSql(DataTable voRows, string vsTable, ref string[] rsSql, ref int riCount, string[] vsKeys,
            string[] vsKeyTypes, string[] vsKeyAliases, string[] vsSkipColumns, ref string rsErr)
        {
            try
            {
                if (!voRows.Columns.Contains(ROW_STATUS))
                    throw new ArgumentException("The rows of " + vsTable + " have no " + ROW_STATUS + " column.");
                HashSet<string> oSkip = new HashSet<string>(vsSkipColumns ?? new string[0], StringComparer.OrdinalIgnoreCase);
                oSkip.Add(ROW_STATUS);
                HashSet<string> oKeys = new HashSet<string>(vsKeys, StringComparer.OrdinalIgnoreCase);
                List<DataColumn> oColumns = voRows.Columns.Cast<DataColumn>().Where(c => !oSkip.Contains(c.ColumnName)).ToList();

                List<string> oSql = new List<string>();
                foreach (DataRow oRow in voRows.Rows)
                {
                    if (oRow.RowState == DataRowState.Deleted) continue;
                    string sStatus = oRow[ROW_STATUS].ToString().Trim().ToUpperInvariant();
                    if (sStatus == "A")
                    {
                        oSql.Add("INSERT INTO " + vsTable + " (" + string.Join(", ", oColumns.Select(c => "[" + c.ColumnName + "]")) +
                            ") VALUES (" + string.Join(", ", oColumns.Select(c => Literal(oRow[c]))) + ")");
                    }
                    else if (sStatus == "U")
                    {
                        List<string> oSet = oColumns.Where(c => !oKeys.Contains(c.ColumnName)).Select(c => "[" + c.ColumnName + "] = " + Literal(oRow[c])).ToList();
                        if (oSet.Count == 0) continue;
                        List<string> oWhere = new List<string>();
                        for (int i = 0; i < vsKeys.Length; i++)
                        {
                            string sColumn = vsKeyAliases != null && i < vsKeyAliases.Length && !string.IsNullOrEmpty(vsKeyAliases[i]) ? vsKeyAliases[i] : vsKeys[i];
                            object oValue = oRow[vsKeys[i]];
                            if (oValue != DBNull.Value) oValue = Convert.ChangeType(oValue, Type.GetType(vsKeyTypes[i], true), CultureInfo.InvariantCulture);
                            oWhere.Add("[" + sColumn + "]" + (oValue == DBNull.Value ? " IS NULL" : " = " + Literal(oValue)));
                        }
                        oSql.Add("UPDATE " + vsTable + " SET " + string.Join(", ", oSet) + " WHERE " + string.Join(" AND ", oWhere));
                    }
                }

                if (rsSql == null || rsSql.Length < oSql.Count) Array.Resize(ref rsSql, oSql.Count);
                oSql.CopyTo(rsSql, 0);
                riCount = oSql.Count;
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
        /// A value as a SQL literal.
        /// </summary>
        private static string Literal(object voValue)
        {
            if (voValue == null || voValue == DBNull.Value) return "NULL";
            if (voValue is DateTime) return "'" + ((DateTime)voValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (voValue is bool) return (bool)voValue ? "1" : "0";
            if (voValue is byte || voValue is sbyte || voValue is short || voValue is ushort || voValue is int || voValue is uint
                || voValue is long || voValue is ulong || voValue is float || voValue is double || voValue is decimal)
                return Convert.ToString(voValue, CultureInfo.InvariantCulture);
            // Quoted as Tools.CompileSQL quotes texts: the quotes are doubled.
            return "N'" + Convert.ToString(voValue, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }
    }
}
