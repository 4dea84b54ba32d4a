/*
 * Part of the SQL Server stand-in (see SqlServerConnection.cs). Rewrites T-SQL into PostgreSQL
 * where PostgreSQL can't take it as written, working on tokens so that string literals are never
 * touched, and gives result columns the names SQL Server would give them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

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

            public bool Is(string vsWord)
            {
                return Kind == TokenKind.Word && Text.Equals(vsWord, StringComparison.OrdinalIgnoreCase)
                    || Kind == TokenKind.Symbol && Text == vsWord;
            }

            public bool IsName
            {
                get { return Kind == TokenKind.Word || Kind == TokenKind.QuotedName; }
            }
        }

        /// <summary>
        /// Words that start a statement; any other word at the start names a procedure to call.
        /// </summary>
        private static readonly HashSet<string> oStatementWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "CREATE", "DROP", "ALTER", "TRUNCATE", "IF", "EXEC",
            "EXECUTE", "DECLARE", "SET", "BEGIN", "COMMIT", "ROLLBACK", "MERGE", "CALL", "VALUES"
        };

        /// <summary>
        /// Words that can follow a table in FROM and so are never its alias.
        /// </summary>
        private static readonly HashSet<string> oClauseWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "ON", "WHERE", "GROUP", "ORDER", "HAVING",
            "UNION", "WITH", "FOR", "SET", "FROM", "SELECT", "AS"
        };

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
                    oTokens.Add(QuotedName(Inside(vsSql, iStart, i).Replace("]]", "]")));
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
        /// The statements of a batch, split at the semicolons outside parentheses; empty ones
        /// are left out.
        /// </summary>
        public static List<List<Token>> SplitStatements(List<Token> voTokens)
        {
            List<List<Token>> oStatements = new List<List<Token>>();
            List<Token> oCurrent = new List<Token>();
            int iDepth = 0;
            foreach (Token oToken in voTokens)
            {
                if (oToken.Is("(")) iDepth++;
                if (oToken.Is(")")) iDepth--;
                if (iDepth == 0 && oToken.Is(";"))
                {
                    oStatements.Add(oCurrent);
                    oCurrent = new List<Token>();
                }
                else
                    oCurrent.Add(oToken);
            }
            oStatements.Add(oCurrent);
            return oStatements.Where(s => s.Any(t => t.Kind != TokenKind.Space && t.Kind != TokenKind.Comment)).ToList();
        }

        /// <summary>
        /// Splits "IF condition statement [ELSE statement]" into its parts; false when the
        /// statement is no IF. The condition ends where a statement word stands outside
        /// parentheses, the first branch at an ELSE outside parentheses and CASE ... END.
        /// </summary>
        public static bool SplitIf(List<Token> voStatement, out List<Token> roCondition, out List<Token> roThen, out List<Token> roElse)
        {
            roCondition = roThen = roElse = null;
            List<int> oIndexes = Significant(voStatement);
            if (oIndexes.Count == 0 || !voStatement[oIndexes[0]].Is("IF")) return false;
            int iDepth = 0, iCase = 0, iThen = -1, iElse = -1;
            for (int k = 1; k < oIndexes.Count; k++)
            {
                Token oToken = voStatement[oIndexes[k]];
                if (oToken.Is("(")) iDepth++;
                else if (oToken.Is(")")) iDepth--;
                else if (iDepth > 0) continue;
                else if (iThen < 0 && oToken.Kind == TokenKind.Word && oStatementWords.Contains(oToken.Text)) iThen = oIndexes[k];
                else if (iThen >= 0 && oToken.Is("CASE")) iCase++;
                else if (iThen >= 0 && oToken.Is("END")) iCase--;
                else if (iThen >= 0 && iCase == 0 && oToken.Is("ELSE"))
                {
                    iElse = oIndexes[k];
                    break;
                }
            }
            if (iThen < 0) return false;
            roCondition = voStatement.GetRange(oIndexes[0] + 1, iThen - oIndexes[0] - 1);
            roThen = voStatement.GetRange(iThen, (iElse < 0 ? voStatement.Count : iElse) - iThen);
            roElse = iElse < 0 ? new List<Token>() : voStatement.GetRange(iElse + 1, voStatement.Count - iElse - 1);
            return true;
        }

        /// <summary>
        /// Turns one T-SQL statement (no IF) into PostgreSQL with SQL Server's meaning.
        /// vbQuery tells a procedure call whose rows are read from one that is only run.
        /// </summary>
        public static string Rewrite(List<Token> voStatement, bool vbQuery)
        {
            return Text(StatementForm(Expression(voStatement), vbQuery));
        }

        /// <summary>
        /// Turns a T-SQL condition, such as the one of an IF, into PostgreSQL.
        /// </summary>
        public static string RewriteCondition(List<Token> voCondition)
        {
            return Text(Expression(voCondition));
        }

        private static List<Token> Expression(List<Token> voTokens)
        {
            return UnionOrderBy(Top(Apply(ForXmlPath(Convert(Simple(voTokens))))));
        }

        /// <summary>
        /// The rewrites of single tokens: AS 'alias', national types, a number glued to a word,
        /// WITH (NOLOCK), a date literal that gives a 24-hour time with PM, and LIKE, which on
        /// SQL Server ignores case (columns that do so carry the nondeterministic collation ci,
        /// which LIKE can't use) and has no escape character.
        /// </summary>
        private static List<Token> Simple(List<Token> voTokens)
        {
            List<Token> oOut = new List<Token>();
            for (int i = 0; i < voTokens.Count; i++)
            {
                Token oToken = voTokens[i];
                Token oPrevious = LastSignificant(oOut);
                int iNext = NextSignificant(voTokens, i);
                if (oToken.Kind == TokenKind.String && oPrevious != null && oPrevious.Is("AS"))
                    oToken = new Token(TokenKind.QuotedName, "\"" + oToken.Name.Replace("\"", "\"\"") + "\"", oToken.Name);
                else if (oToken.Kind == TokenKind.String && Regex.IsMatch(oToken.Name, @"^\d{4}/\d{1,2}/\d{1,2} (1[3-9]|2[0-3]):\d{2}(:\d{2})? PM$"))
                    oToken = new Token(TokenKind.String, "'" + oToken.Name.Substring(0, oToken.Name.Length - 3) + "'", oToken.Name);
                else if (oToken.Is("LIKE"))
                {
                    int iNot = oOut.LastIndexOf(oPrevious);
                    oOut.InsertRange(oPrevious != null && oPrevious.Is("NOT") ? iNot : oOut.Count, Tokenize(" COLLATE \"default\" "));
                    oToken = new Token(TokenKind.Word, "ILIKE");
                }
                else if (oToken.Is("nvarchar") || oToken.Is("nchar") || oToken.Is("ntext"))
                    oToken = new Token(TokenKind.Word, oToken.Text.Substring(1));
                else if (oToken.Is("WITH") && iNext >= 0 && voTokens[iNext].Is("("))
                {
                    int iWord = NextSignificant(voTokens, iNext);
                    int iClose = iWord < 0 ? -1 : NextSignificant(voTokens, iWord);
                    if (iClose >= 0 && voTokens[iWord].Is("NOLOCK") && voTokens[iClose].Is(")"))
                    {
                        i = iClose;
                        continue;
                    }
                }
                oOut.Add(oToken);
                if (oToken.Kind == TokenKind.Number && i + 1 < voTokens.Count && voTokens[i + 1].Kind == TokenKind.Word)
                    oOut.Add(new Token(TokenKind.Space, " "));
                if (oToken.Kind == TokenKind.String && oPrevious != null && oPrevious.Is("ILIKE"))
                    oOut.AddRange(Tokenize(" ESCAPE ''"));
            }
            return oOut;
        }

        /// <summary>
        /// CONVERT(type, value) becomes CAST(value AS type).
        /// </summary>
        private static List<Token> Convert(List<Token> voTokens)
        {
            for (int i = 0; i < voTokens.Count; i++)
            {
                int iOpen = NextSignificant(voTokens, i);
                if (!voTokens[i].Is("CONVERT") || iOpen < 0 || !voTokens[iOpen].Is("(")) continue;
                int iClose = Matching(voTokens, iOpen);
                int iComma = TopLevel(voTokens, iOpen + 1, iClose, ",");
                if (iComma < 0) continue;
                List<Token> oCast = Tokenize("CAST(");
                oCast.AddRange(voTokens.GetRange(iComma + 1, iClose - iComma - 1));
                oCast.AddRange(Tokenize(" AS "));
                oCast.AddRange(voTokens.GetRange(iOpen + 1, iComma - iOpen - 1));
                oCast.Add(new Token(TokenKind.Symbol, ")"));
                voTokens = Replace(voTokens, i, iClose, oCast);
            }
            return voTokens;
        }

        /// <summary>
        /// (SELECT value FROM ... FOR XML PATH('') [, ROOT('r')] [, TYPE])[.value('...', '...')]
        /// concatenates the values of the rows: it becomes (SELECT string_agg(value, '') FROM ...).
        /// </summary>
        private static List<Token> ForXmlPath(List<Token> voTokens)
        {
            for (int i = 0; i < voTokens.Count; i++)
            {
                int iXml = NextSignificant(voTokens, i);
                if (!voTokens[i].Is("FOR") || iXml < 0 || !voTokens[iXml].Is("XML")) continue;
                int iOpen = Enclosing(voTokens, i);
                int iSelect = NextSignificant(voTokens, iOpen);
                int iFrom = TopLevel(voTokens, iSelect + 1, i, "FROM");
                if (iOpen < 0 || iFrom < 0 || !voTokens[iSelect].Is("SELECT")) continue;
                int iClose = Matching(voTokens, iOpen);
                int iEnd = iClose;
                int iDot = NextSignificant(voTokens, iClose);
                if (iDot >= 0 && voTokens[iDot].Is("."))
                {
                    int iValue = NextSignificant(voTokens, iDot);
                    int iValueOpen = NextSignificant(voTokens, iValue);
                    if (voTokens[iValue].Is("value") && iValueOpen >= 0 && voTokens[iValueOpen].Is("("))
                        iEnd = Matching(voTokens, iValueOpen);
                }
                List<Token> oSelect = Tokenize("(SELECT string_agg(CAST((");
                oSelect.AddRange(voTokens.GetRange(iSelect + 1, iFrom - iSelect - 1));
                oSelect.AddRange(Tokenize(") AS text), '') "));
                oSelect.AddRange(voTokens.GetRange(iFrom, i - iFrom));
                oSelect.Add(new Token(TokenKind.Symbol, ")"));
                voTokens = Replace(voTokens, iOpen, iEnd, oSelect);
            }
            return voTokens;
        }

        /// <summary>
        /// OUTER APPLY (...) alias becomes LEFT JOIN LATERAL (...) alias ON true, CROSS APPLY
        /// CROSS JOIN LATERAL.
        /// </summary>
        private static List<Token> Apply(List<Token> voTokens)
        {
            for (int i = 0; i < voTokens.Count; i++)
            {
                int iApply = NextSignificant(voTokens, i);
                if (!(voTokens[i].Is("OUTER") || voTokens[i].Is("CROSS")) || iApply < 0 || !voTokens[iApply].Is("APPLY")) continue;
                bool bOuter = voTokens[i].Is("OUTER");
                int iOpen = NextSignificant(voTokens, iApply);
                int iAlias = NextSignificant(voTokens, Matching(voTokens, iOpen));
                if (iAlias >= 0 && voTokens[iAlias].Is("AS")) iAlias = NextSignificant(voTokens, iAlias);
                if (bOuter && iAlias >= 0)
                    voTokens.InsertRange(iAlias + 1, Tokenize(" ON true"));
                voTokens = Replace(voTokens, i, iApply, Tokenize(bOuter ? "LEFT JOIN LATERAL" : "CROSS JOIN LATERAL"));
            }
            return voTokens;
        }

        /// <summary>
        /// SELECT TOP n ... becomes SELECT ... LIMIT n, the LIMIT closing the query that TOP
        /// stands in.
        /// </summary>
        private static List<Token> Top(List<Token> voTokens)
        {
            for (int i = 0; i < voTokens.Count; i++)
            {
                int iCount = NextSignificant(voTokens, i);
                if (!voTokens[i].Is("TOP") || iCount < 0 || voTokens[iCount].Kind != TokenKind.Number) continue;
                int iOpen = Enclosing(voTokens, i);
                int iEnd = iOpen < 0 ? voTokens.Count : Matching(voTokens, iOpen);
                voTokens.InsertRange(iEnd, Tokenize(" LIMIT " + voTokens[iCount].Text + " "));
                voTokens = Replace(voTokens, i, iCount, new List<Token>());
            }
            return voTokens;
        }

        /// <summary>
        /// The ORDER BY of a UNION may name the column that an item of the first select list
        /// renames: it becomes that item's name.
        /// </summary>
        private static List<Token> UnionOrderBy(List<Token> voTokens)
        {
            int iUnion = TopLevel(voTokens, 0, voTokens.Count, "UNION");
            int iOrder = iUnion < 0 ? -1 : TopLevel(voTokens, iUnion, voTokens.Count, "ORDER");
            if (iOrder < 0) return voTokens;
            int iSelect = TopLevel(voTokens, 0, iUnion, "SELECT");
            int iFrom = TopLevel(voTokens, iSelect + 1, iUnion, "FROM");
            Dictionary<string, Token> oRenamed = new Dictionary<string, Token>();
            foreach (List<Token> oItem in SplitTopLevel(voTokens.GetRange(iSelect + 1, (iFrom < 0 ? iUnion : iFrom) - iSelect - 1), ","))
            {
                List<Token> oNames = oItem.Where(t => t.Kind != TokenKind.Space && t.Kind != TokenKind.Comment && !t.Is("AS") && !t.Is("DISTINCT")).ToList();
                if (oNames.Count >= 2 && oNames.All(t => t.IsName || t.Is(".")) && !oNames[oNames.Count - 2].Is("."))
                    oRenamed[NameOf(oNames[oNames.Count - 2])] = oNames[oNames.Count - 1];
            }
            for (int i = iOrder; i < voTokens.Count; i++)
            {
                Token oAlias;
                if (voTokens[i].IsName && !voTokens[i - 1].Is(".") && oRenamed.TryGetValue(NameOf(voTokens[i]), out oAlias))
                    voTokens[i] = oAlias;
            }
            return voTokens;
        }

        /// <summary>
        /// The rewrites of a whole statement: WITH becomes WITH RECURSIVE, a procedure call a
        /// CALL or, for a query, a SELECT from the function, and UPDATE ... FROM gets SQL
        /// Server's meaning.
        /// </summary>
        private static List<Token> StatementForm(List<Token> voTokens, bool vbQuery)
        {
            List<int> oIndexes = Significant(voTokens);
            if (oIndexes.Count == 0) return voTokens;
            Token oFirst = voTokens[oIndexes[0]];
            if (oFirst.Is("WITH") && oIndexes.Count > 1 && !voTokens[oIndexes[1]].Is("RECURSIVE"))
                voTokens.InsertRange(oIndexes[0] + 1, Tokenize(" RECURSIVE"));
            else if (oFirst.Is("UPDATE"))
                return UpdateFrom(voTokens);
            else if (oFirst.Is("EXEC") || oFirst.Is("EXECUTE") || (oFirst.Kind == TokenKind.Word && !oStatementWords.Contains(oFirst.Text)))
            {
                int iName = oFirst.Is("EXEC") || oFirst.Is("EXECUTE") ? oIndexes[1] : oIndexes[0];
                List<Token> oCall = Tokenize(vbQuery ? "SELECT * FROM " : "CALL ");
                oCall.Add(voTokens[iName]);
                oCall.Add(new Token(TokenKind.Symbol, "("));
                oCall.AddRange(voTokens.GetRange(iName + 1, voTokens.Count - iName - 1));
                oCall.Add(new Token(TokenKind.Symbol, ")"));
                return oCall;
            }
            return voTokens;
        }

        /// <summary>
        /// In T-SQL "UPDATE t SET c = v FROM ... WHERE ..." updates the rows of the FROM's
        /// instance of t (named there by t or by its alias): the FROM and WHERE become a subquery
        /// that picks those rows by ctid, with the values worked out in the FROM's own scope.
        /// A plain literal value stays in SET, so that it takes the column's type.
        /// </summary>
        private static List<Token> UpdateFrom(List<Token> voTokens)
        {
            List<int> oIndexes = Significant(voTokens);
            int iSet = TopLevel(voTokens, 0, voTokens.Count, "SET");
            int iFrom = TopLevel(voTokens, iSet + 1, voTokens.Count, "FROM");
            if (iSet < 0 || iFrom < 0) return voTokens;
            int iWhere = TopLevel(voTokens, iFrom + 1, voTokens.Count, "WHERE");
            string sTarget = NameOf(voTokens[oIndexes[1]]);
            string sTable = null, sInstance = null;
            foreach (KeyValuePair<Token, Token> oRef in TableReferences(voTokens, iFrom + 1, iWhere < 0 ? voTokens.Count : iWhere))
            {
                if (oRef.Value != null && NameOf(oRef.Value) == sTarget || oRef.Value == null && NameOf(oRef.Key) == sTarget)
                {
                    sTable = oRef.Key.Text;
                    sInstance = (oRef.Value ?? oRef.Key).Text;
                    break;
                }
                if (NameOf(oRef.Key) == sTarget && sTable == null)
                {
                    sTable = oRef.Key.Text;
                    sInstance = oRef.Value.Text;
                }
            }
            if (sTable == null) return voTokens;
            StringBuilder oSet = new StringBuilder();
            StringBuilder oValues = new StringBuilder();
            int iValue = 0;
            foreach (List<Token> oAssignment in SplitTopLevel(voTokens.GetRange(iSet + 1, iFrom - iSet - 1), ","))
            {
                int iEquals = TopLevel(oAssignment, 0, oAssignment.Count, "=");
                List<Token> oColumn = oAssignment.GetRange(0, iEquals).Where(t => t.Kind != TokenKind.Space).ToList();
                List<Token> oExpression = oAssignment.GetRange(iEquals + 1, oAssignment.Count - iEquals - 1);
                List<Token> oSignificant = oExpression.Where(t => t.Kind != TokenKind.Space && t.Kind != TokenKind.Comment).ToList();
                bool bLiteral = oSignificant.Count == 1 && (oSignificant[0].Kind == TokenKind.String || oSignificant[0].Kind == TokenKind.Number || oSignificant[0].Is("NULL"))
                    || oSignificant.Count == 2 && oSignificant[0].Is("-") && oSignificant[1].Kind == TokenKind.Number;
                oSet.Append(oSet.Length == 0 ? "" : ", ").Append(oColumn[oColumn.Count - 1].Text).Append(" = ");
                if (bLiteral)
                    oSet.Append(Text(oSignificant));
                else
                {
                    oSet.Append("__s.__v").Append(++iValue);
                    oValues.Append(", (").Append(Text(oExpression)).Append(") AS __v").Append(iValue);
                }
            }
            return Tokenize("UPDATE " + sTable + " AS __t SET " + oSet + " FROM (SELECT " + sInstance + ".ctid AS __ctid" + oValues + " "
                + Text(voTokens.GetRange(iFrom, voTokens.Count - iFrom)) + ") AS __s WHERE __t.ctid = __s.__ctid");
        }

        /// <summary>
        /// The tables named in a FROM clause between viStart and viEnd, each with its alias or null.
        /// </summary>
        private static List<KeyValuePair<Token, Token>> TableReferences(List<Token> voTokens, int viStart, int viEnd)
        {
            List<KeyValuePair<Token, Token>> oRefs = new List<KeyValuePair<Token, Token>>();
            bool bTableNext = true;
            for (int i = viStart; i < viEnd; i++)
            {
                Token oToken = voTokens[i];
                if (oToken.Kind == TokenKind.Space || oToken.Kind == TokenKind.Comment) continue;
                if (oToken.Is("("))
                {
                    i = Matching(voTokens, i);
                    bTableNext = false;
                    continue;
                }
                if (oToken.Is(",") || oToken.Is("JOIN"))
                {
                    bTableNext = true;
                    continue;
                }
                if (!bTableNext || !oToken.IsName) continue;
                bTableNext = false;
                int iAlias = NextSignificant(voTokens, i);
                if (iAlias >= 0 && iAlias < viEnd && voTokens[iAlias].Is("AS")) iAlias = NextSignificant(voTokens, iAlias);
                bool bAlias = iAlias >= 0 && iAlias < viEnd && voTokens[iAlias].IsName && !oClauseWords.Contains(voTokens[iAlias].Text);
                oRefs.Add(new KeyValuePair<Token, Token>(oToken, bAlias ? voTokens[iAlias] : null));
                if (bAlias) i = iAlias;
            }
            return oRefs;
        }

        /// <summary>
        /// Names the columns of roTable as SQL Server names them: an alias or a column written in
        /// the select list keeps its spelling there, a column of * or t.* the spelling of the
        /// table (voSpellings, else upper case), and a column without a name is ColumnN as
        /// SqlClient calls it; a repeated name gets a number, as SqlClient's adapter gives it.
        /// </summary>
        public static void RestoreColumnNames(DataTable roTable, List<Token> voStatement, IDictionary<string, string> voSpellings)
        {
            List<string> oNames = SelectListNames(voStatement);
            int iStar = oNames == null ? -1 : oNames.IndexOf("*");
            int iAfterStar = iStar < 0 ? 0 : oNames.Count - iStar - 1;
            if (oNames != null && iStar < 0 && oNames.Count != roTable.Columns.Count) oNames = null;
            if (oNames != null && iStar >= 0 && oNames.Count - 1 > roTable.Columns.Count) oNames = null;
            string[] sNames = new string[roTable.Columns.Count];
            int iUnnamed = 0;
            for (int i = 0; i < sNames.Length; i++)
            {
                string sName;
                string sOwn = roTable.Columns[i].ColumnName;
                if (oNames != null && (iStar < 0 || i < iStar))
                    sName = oNames[i];
                else if (oNames != null && i >= sNames.Length - iAfterStar)
                    sName = oNames[oNames.Count - (sNames.Length - i)];
                else if (sOwn.StartsWith("?column?", StringComparison.Ordinal))
                    sName = "";
                else if (sOwn != sOwn.ToLowerInvariant())
                    sName = sOwn;
                else if (!voSpellings.TryGetValue(sOwn, out sName))
                    sName = sOwn.ToUpperInvariant();
                if (sName.Length == 0) sName = "Column" + (++iUnnamed);
                string sUnique = sName;
                for (int iNumber = 1; sNames.Take(i).Contains(sUnique, StringComparer.OrdinalIgnoreCase); iNumber++)
                    sUnique = sName + iNumber;
                sNames[i] = sUnique;
            }
            for (int i = 0; i < sNames.Length; i++) roTable.Columns[i].ColumnName = "\u0001" + i;
            for (int i = 0; i < sNames.Length; i++) roTable.Columns[i].ColumnName = sNames[i];
        }

        /// <summary>
        /// The result name of each item of the statement's first select list outside
        /// parentheses: the alias, the column's name as written, "" for an expression without a
        /// name, and "*" standing for * and t.*; null where there is no select list.
        /// </summary>
        private static List<string> SelectListNames(List<Token> voStatement)
        {
            int iSelect = TopLevel(voStatement, 0, voStatement.Count, "SELECT");
            if (iSelect < 0) return null;
            int iEnd = voStatement.Count;
            foreach (string sWord in new[] { "FROM", "INTO", "UNION", "WHERE", "ORDER", "GROUP" })
            {
                int iWord = TopLevel(voStatement, iSelect + 1, voStatement.Count, sWord);
                if (iWord >= 0 && iWord < iEnd) iEnd = iWord;
            }
            List<Token> oList = voStatement.GetRange(iSelect + 1, iEnd - iSelect - 1).Where(t => t.Kind != TokenKind.Space && t.Kind != TokenKind.Comment).ToList();
            while (oList.Count > 0 && (oList[0].Is("DISTINCT") || oList[0].Is("ALL"))) oList.RemoveAt(0);
            if (oList.Count > 1 && oList[0].Is("TOP")) oList.RemoveRange(0, 2);
            List<string> oNames = new List<string>();
            foreach (List<Token> oItem in SplitTopLevel(oList, ","))
            {
                Token oLast = oItem.Count == 0 ? null : oItem[oItem.Count - 1];
                Token oBefore = oItem.Count < 2 ? null : oItem[oItem.Count - 2];
                if (oLast != null && oLast.Is("*"))
                    oNames.Add("*");
                else if (oLast != null && oLast.Kind == TokenKind.String && oBefore != null && oBefore.Is("AS"))
                    oNames.Add(oLast.Name);
                else if (oLast != null && oLast.IsName && (oItem.Count == 1 || oBefore.Is(".") || oBefore.Is("AS") || oBefore.Is(")") || oBefore.IsName
                    || oBefore.Kind == TokenKind.Number || oBefore.Kind == TokenKind.String))
                    oNames.Add(NameOf(oLast, false));
                else
                    oNames.Add("");
            }
            return oNames;
        }

        /// <summary>
        /// The name a token gives: a quoted name's inside, a word itself; folded to lower case
        /// for comparing unless vbFold is false.
        /// </summary>
        private static string NameOf(Token voToken, bool vbFold = true)
        {
            string sName = voToken.Kind == TokenKind.QuotedName ? voToken.Name : voToken.Text;
            return vbFold ? sName.ToLowerInvariant() : sName;
        }

        private static Token QuotedName(string vsName)
        {
            return new Token(TokenKind.QuotedName, "\"" + vsName.ToLowerInvariant().Replace("\"", "\"\"") + "\"", vsName);
        }

        public static string Text(IEnumerable<Token> voTokens)
        {
            StringBuilder oSql = new StringBuilder();
            foreach (Token oToken in voTokens) oSql.Append(oToken.Text);
            return oSql.ToString();
        }

        private static List<int> Significant(List<Token> voTokens)
        {
            List<int> oIndexes = new List<int>();
            for (int i = 0; i < voTokens.Count; i++)
                if (voTokens[i].Kind != TokenKind.Space && voTokens[i].Kind != TokenKind.Comment) oIndexes.Add(i);
            return oIndexes;
        }

        private static int NextSignificant(List<Token> voTokens, int viFrom)
        {
            for (int i = viFrom + 1; i < voTokens.Count; i++)
                if (voTokens[i].Kind != TokenKind.Space && voTokens[i].Kind != TokenKind.Comment) return i;
            return -1;
        }

        private static Token LastSignificant(List<Token> voTokens)
        {
            return voTokens.LastOrDefault(t => t.Kind != TokenKind.Space && t.Kind != TokenKind.Comment);
        }

        /// <summary>
        /// Index of the parenthesis that closes the one at viOpen.
        /// </summary>
        private static int Matching(List<Token> voTokens, int viOpen)
        {
            int iDepth = 0;
            for (int i = viOpen; i < voTokens.Count; i++)
            {
                if (voTokens[i].Is("(")) iDepth++;
                if (voTokens[i].Is(")") && --iDepth == 0) return i;
            }
            return voTokens.Count - 1;
        }

        /// <summary>
        /// Index of the opening parenthesis around viIndex, or -1 at the top level.
        /// </summary>
        private static int Enclosing(List<Token> voTokens, int viIndex)
        {
            int iDepth = 0;
            for (int i = viIndex - 1; i >= 0; i--)
            {
                if (voTokens[i].Is(")")) iDepth++;
                if (voTokens[i].Is("(") && iDepth-- == 0) return i;
            }
            return -1;
        }

        /// <summary>
        /// Index of the first vsWord between viStart and viEnd outside parentheses, or -1.
        /// </summary>
        private static int TopLevel(List<Token> voTokens, int viStart, int viEnd, string vsWord)
        {
            int iDepth = 0;
            for (int i = Math.Max(0, viStart); i < viEnd; i++)
            {
                if (voTokens[i].Is("(")) iDepth++;
                else if (voTokens[i].Is(")")) iDepth--;
                else if (iDepth == 0 && voTokens[i].Is(vsWord)) return i;
            }
            return -1;
        }

        private static List<List<Token>> SplitTopLevel(List<Token> voTokens, string vsSymbol)
        {
            List<List<Token>> oParts = new List<List<Token>>();
            int iStart = 0;
            int iAt;
            while ((iAt = TopLevel(voTokens, iStart, voTokens.Count, vsSymbol)) >= 0)
            {
                oParts.Add(voTokens.GetRange(iStart, iAt - iStart));
                iStart = iAt + 1;
            }
            oParts.Add(voTokens.GetRange(iStart, voTokens.Count - iStart));
            return oParts;
        }

        private static List<Token> Replace(List<Token> voTokens, int viFirst, int viLast, List<Token> voWith)
        {
            List<Token> oOut = voTokens.GetRange(0, viFirst);
            oOut.AddRange(voWith);
            oOut.AddRange(voTokens.GetRange(viLast + 1, voTokens.Count - viLast - 1));
            return oOut;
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
