/*
 * Part of the SQL Server stand-in (see SqlServerConnection.cs). Rewrites T-SQL into PostgreSQL
 * where PostgreSQL can't take it as written, working on tokens so that string literals are never
 * touched, and gives result columns back the spelling SQL Server would give them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace SqlServer
{
    public static class TSqlRewriter
    {
        public enum TokenKind { Space, Comment, Word, Number, String, QuotedName, Symbol }

        public class Token
        {
            public TokenKind Kind;
            public string Text;
            /// <summary>
            /// For a string literal or a quoted name: what stands inside the quotes, as written.
            /// </summary>
            public string Name;

            public Token(TokenKind veKind, string vsText, string vsName = null)
            {
                Kind = veKind;
                Text = vsText;
                Name = vsName;
            }
        }

        /// <summary>
        /// Splits T-SQL into tokens. N'..' becomes a plain string literal and [name] a quoted
        /// name "name" in lower case, so that it meets PostgreSQL's folding of unquoted names.
        /// </summary>
        public static List<Token> Tokenize(string vsSql)
        {
            List<Token> oTokens = new List<Token>();
            int i = 0;
            while (i < vsSql.Length)
            {
                char c = vsSql[i];
                int iStart = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < vsSql.Length && char.IsWhiteSpace(vsSql[i])) i++;
                    oTokens.Add(new Token(TokenKind.Space, vsSql.Substring(iStart, i - iStart)));
                }
                else if (c == '-' && At(vsSql, i + 1) == '-')
                {
                    while (i < vsSql.Length && vsSql[i] != '\n') i++;
                    oTokens.Add(new Token(TokenKind.Comment, vsSql.Substring(iStart, i - iStart)));
                }
                else if (c == '/' && At(vsSql, i + 1) == '*')
                {
                    int iEnd = vsSql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = iEnd < 0 ? vsSql.Length : iEnd + 2;
                    oTokens.Add(new Token(TokenKind.Comment, vsSql.Substring(iStart, i - iStart)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(vsSql, i + 1) == '\''))
                {
                    if (c != '\'') iStart = ++i;
                    i = Closing(vsSql, i, '\'');
                    oTokens.Add(new Token(TokenKind.String, vsSql.Substring(iStart, i - iStart), Inside(vsSql, iStart, i).Replace("''", "'")));
                }
                else if (c == '"')
                {
                    i = Closing(vsSql, i, '"');
                    oTokens.Add(new Token(TokenKind.QuotedName, vsSql.Substring(iStart, i - iStart), Inside(vsSql, iStart, i).Replace("\"\"", "\"")));
                }
                else if (c == '[')
                {
                    i = Closing(vsSql, i, ']');
                    string sName = Inside(vsSql, iStart, i).Replace("]]", "]");
                    oTokens.Add(new Token(TokenKind.QuotedName, "\"" + sName.ToLowerInvariant().Replace("\"", "\"\"") + "\"", sName));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(vsSql, i + 1))))
                {
                    while (i < vsSql.Length && (char.IsDigit(vsSql[i]) || vsSql[i] == '.')) i++;
                    oTokens.Add(new Token(TokenKind.Number, vsSql.Substring(iStart, i - iStart)));
                }
                else if (IsWordChar(c))
                {
                    while (i < vsSql.Length && (IsWordChar(vsSql[i]) || char.IsDigit(vsSql[i]))) i++;
                    oTokens.Add(new Token(TokenKind.Word, vsSql.Substring(iStart, i - iStart)));
                }
                else
                {
                    i++;
                    oTokens.Add(new Token(TokenKind.Symbol, c.ToString()));
                }
            }
            return oTokens;
        }

        /// <summary>
        /// Turns T-SQL into SQL that PostgreSQL runs with SQL Server's meaning.
        /// </summary>
        public static string Rewrite(string vsTSql)
        {
            StringBuilder oSql = new StringBuilder();
            foreach (Token oToken in Tokenize(vsTSql))
                oSql.Append(oToken.Text);
            return oSql.ToString();
        }

        /// <summary>
        /// PostgreSQL folds unquoted names to lower case, SQL Server keeps them as written: a
        /// folded column name takes its spelling from the statement, else upper case, which is how
        /// the tables were named; a column without a name is called ColumnN, as SqlClient calls it.
        /// </summary>
        public static void RestoreColumnNames(DataTable roTable, string vsTSql)
        {
            Dictionary<string, string> oSpellings = new Dictionary<string, string>();
            Token oPrevious = null;
            foreach (Token oToken in Tokenize(vsTSql))
            {
                if (oToken.Kind == TokenKind.Space || oToken.Kind == TokenKind.Comment) continue;
                // A string literal names something only as an alias: AS 'name'.
                bool bAlias = oPrevious != null && oPrevious.Text.Equals("AS", StringComparison.OrdinalIgnoreCase);
                string sName = oToken.Kind == TokenKind.Word ? oToken.Text
                    : oToken.Kind == TokenKind.QuotedName || bAlias ? oToken.Name : null;
                if (sName != null && !oSpellings.ContainsKey(sName.ToLowerInvariant()))
                    oSpellings[sName.ToLowerInvariant()] = sName;
                oPrevious = oToken;
            }
            int iUnnamed = 0;
            foreach (DataColumn oColumn in roTable.Columns)
            {
                string sName = oColumn.ColumnName;
                if (sName != sName.ToLowerInvariant()) continue;
                string sSpelling;
                if (sName.StartsWith("?column?", StringComparison.Ordinal))
                    sSpelling = "Column" + (++iUnnamed);
                else if (!oSpellings.TryGetValue(sName, out sSpelling))
                    sSpelling = sName.ToUpperInvariant();
                if (!roTable.Columns.Contains(sSpelling) || roTable.Columns[sSpelling] == oColumn)
                    oColumn.ColumnName = sSpelling;
            }
        }

        /// <summary>
        /// What stands between the opening quote at viStart and the closing one before viEnd.
        /// </summary>
        private static string Inside(string vsText, int viStart, int viEnd)
        {
            return vsText.Substring(viStart + 1, Math.Max(0, viEnd - viStart - 2));
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        private static char At(string vsText, int viIndex)
        {
            return viIndex < vsText.Length ? vsText[viIndex] : '\0';
        }

        /// <summary>
        /// Index just past the closing quote of a literal opened at viStart; a doubled quote stays
        /// inside the literal.
        /// </summary>
        private static int Closing(string vsText, int viStart, char vcQuote)
        {
            int i = viStart + 1;
            while (i < vsText.Length)
            {
                if (vsText[i] == vcQuote)
                {
                    if (At(vsText, i + 1) != vcQuote) return i + 1;
                    i++;
                }
                i++;
            }
            return vsText.Length;
        }
    }
}
