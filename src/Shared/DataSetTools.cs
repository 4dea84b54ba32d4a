using System;
using System.Data;
using System.Globalization;

namespace Shared
{
    /// <summary>
    /// Aggregates over the rows of a DataTable.
    /// </summary>
    public static class DataSetTools
    {
        /// <summary>
        /// The aggregates ExecuteExpressions can take.
        /// </summary>
        public enum Expression
        {
            Max
        }

        /// <summary>
        /// The aggregate veExpression of the column vsColumn over the rows of voTable that the
        /// filter vsFilter keeps (all rows for an empty filter), as a whole number; 0 when no row
        /// has a value. An error, such as a missing column, is thrown to the caller.
        /// </summary>
        public static int ExecuteExpressions(DataTable voTable, string vsColumn, Expression veExpression, string vsFilter)
        {
            object oResult = voTable.Compute(veExpression + "([" + vsColumn + "])", vsFilter);
            return oResult == null || oResult == DBNull.Value ? 0 : Convert.ToInt32(oResult, CultureInfo.InvariantCulture);
        }
    }
}
