// Mirilix.FormCalc.Lexer (Lexer.NonPartial.cs) reads its token maps from here (ReservedWords, Operators, Constants,
// Functions, Statements, Separators, Conversions) and runs UnicodeCategories.Interpret to get the number of the
// rule that matched (0-17, the cases of its switch). Instead of fslex's state tables, UnicodeCategories is given
// MatchRule below, a longest-match scanner for FormCalc's lexical rules (XFA spec): keywords, operators,
// separators, "strings" ("" for a quote), integers, numbers (1.5, 2e3), identifiers ($, ! and letters), comments
// (; and //). Keywords are matched in lower case only.
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Text.Lexing;
using Mirilix.FormCalc;
using T = Mirilix.FormCalc.Parser.token;

namespace Mirilix.FormCalc.StartupCode
{
    internal static class Lexer
    {
        /// <summary>
        /// MapModule.OfArray builds an immutable F# map whose string keys compare ordinally. If a
        /// key appears twice, the later entry wins.
        /// </summary>
        private static FSharpMap<string, T> Map(params Tuple<string, T>[] entries)
        {
            return MapModule.OfArray(entries);
        }

        /// <summary>
        /// This pairs the lexeme text with the token that T.Of produces from a tag in T.Tags.
        /// </summary>
        private static Tuple<string, T> E(string text, int tag)
        {
            return Tuple.Create(text, T.Of(tag));
        }

        /// <summary>Rule 14: binary operators (symbols and their word forms).</summary>
        internal static readonly FSharpMap<string, T> ReservedWords = Map(
            E("+", T.Tags.PLUS), E("-", T.Tags.MINUS), E("*", T.Tags.TIMES), E("/", T.Tags.DIVIDE), E("=", T.Tags.ASSIGN),
            E("==", T.Tags.EQ), E("eq", T.Tags.EQ), E("<>", T.Tags.NE), E("ne", T.Tags.NE),
            E("<", T.Tags.LT), E("lt", T.Tags.LT), E("<=", T.Tags.LE), E("le", T.Tags.LE),
            E(">", T.Tags.GT), E("gt", T.Tags.GT), E(">=", T.Tags.GE), E("ge", T.Tags.GE),
            E("&", T.Tags.AND), E("&&", T.Tags.AND), E("and", T.Tags.AND), E("|", T.Tags.OR), E("||", T.Tags.OR), E("or", T.Tags.OR));

        /// <summary>Rule 13: the operator that is only unary.</summary>
        internal static readonly FSharpMap<string, T> Operators = Map(E("not", T.Tags.NOT));

        /// <summary>Rule 5: separators.</summary>
        internal static readonly FSharpMap<string, T> Constants = Map(
            E("(", T.Tags.LPAREN), E(")", T.Tags.RPAREN), E("[", T.Tags.LBRACKET), E("]", T.Tags.RBRACKET), E(",", T.Tags.COMMA),
            E(".", T.Tags.DOT), E("..", T.Tags.DOTDOT), E(".#", T.Tags.DOTSHARP));

        /// <summary>Rule 3: keywords that neither open nor close a block.</summary>
        internal static readonly FSharpMap<string, T> Functions = Map(
            E("if", T.Tags.IF), E("while", T.Tags.WHILE), E("for", T.Tags.FOR), E("foreach", T.Tags.FOREACH), E("func", T.Tags.FUNC),
            E("var", T.Tags.VAR), E("upto", T.Tags.UPTO), E("downto", T.Tags.DOWNTO), E("step", T.Tags.STEP), E("in", T.Tags.IN),
            E("break", T.Tags.BREAK), E("continue", T.Tags.CONTINUE));

        /// <summary>Rule 0: keywords that open a block.</summary>
        internal static readonly FSharpMap<string, T> Statements = Map(E("then", T.Tags.THEN), E("do", T.Tags.DO));

        /// <summary>Rule 1: keywords that close a block.</summary>
        internal static readonly FSharpMap<string, T> Separators = Map(
            E("endif", T.Tags.ENDIF), E("endwhile", T.Tags.ENDWHILE), E("endfor", T.Tags.ENDFOR), E("endfunc", T.Tags.ENDFUNC));

        /// <summary>Rule 2: keywords that close one block and open the next.</summary>
        internal static readonly FSharpMap<string, T> Conversions = Map(E("else", T.Tags.ELSE), E("elseif", T.Tags.ELSEIF));

        /// <summary>fslex's state tables: MatchRule scans without them, so they are empty.</summary>
        internal static readonly ushort[][] StateTransitions = new ushort[0][];
        internal static readonly ushort[] StateActions = new ushort[0];

        internal static readonly UnicodeTables UnicodeCategories = new UnicodeTables(MatchRule);

        /// <summary>
        /// Two-character operators come before one-character ones, so the first match in the scan
        /// below is the longest. For example, "&lt;=" is matched before "&lt;".
        /// </summary>
        private static readonly string[] SymbolOperators = { "==", "<>", "<=", ">=", "&&", "||", "+", "-", "*", "/", "=", "<", ">", "&", "|" };

        /// <summary>The rule (0-17) that matches at <paramref name="start"/>, and the length of its lexeme.</summary>
        internal static Tuple<int, int> MatchRule(int state, char[] text, int start)
        {
            // The state argument is not read: the result depends only on the text from start
            // onward.
            int n = text.Length;
            // At or past the end of the text the result is rule 17 with a zero-length lexeme.
            if (start >= n)
                return Tuple.Create(17, 0);
            char c = text[start];
            int i = start;
            // A run of spaces, tabs, form feeds and vertical tabs becomes one rule 6 lexeme, so "
            // \tx" gives (6, 3).
            if (c == ' ' || c == '\t' || c == '\f' || c == '\v')
            {
                while (i < n && (text[i] == ' ' || text[i] == '\t' || text[i] == '\f' || text[i] == '\v')) i++;
                return Tuple.Create(6, i - start);
            }
            // Carriage returns and line feeds are grouped together, so "\r\n\n" is one rule 7
            // lexeme of length 3.
            if (c == '\r' || c == '\n')
            {
                while (i < n && (text[i] == '\r' || text[i] == '\n')) i++;
                return Tuple.Create(7, i - start);
            }
            // A comment runs up to, but not including, the next line break, which is then scanned
            // as rule 7. With no break it runs to the end of the text. A lone '/' falls through to
            // the operator scan.
            if (c == ';' || (c == '/' && start + 1 < n && text[start + 1] == '/'))
            {
                while (i < n && text[i] != '\n' && text[i] != '\r') i++;
                return Tuple.Create(8, i - start);
            }
            // The rule 9 length includes both quotes, so the text "a""b" wrapped in quotes is 6
            // characters long. Reaching the end before a closing quote throws FormatException with
            // the offset of the opening quote.
            if (c == '"')
            {
                i++;
                while (true)
                {
                    if (i >= n)
                        throw new FormatException("FormCalc: unterminated string starting at offset " + start);
                    if (text[i] == '"')
                    {
                        // Two quotes in a row are kept inside the string and do not end it.
                        if (i + 1 < n && text[i + 1] == '"') { i += 2; continue; }
                        i++;
                        break;
                    }
                    i++;
                }
                return Tuple.Create(9, i - start);
            }
            // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0-9.
            if (char.IsDigit(c))
            {
                while (i < n && char.IsDigit(text[i])) i++;
                bool isNumber = false;
                // A dot counts as a fraction only when a digit follows it. So "1.5" gives (12, 3),
                // while "1." gives (10, 1) and leaves the dot for rule 5.
                if (i + 1 < n && text[i] == '.' && char.IsDigit(text[i + 1]))
                {
                    isNumber = true;
                    i++;
                    while (i < n && char.IsDigit(text[i])) i++;
                }
                // An exponent is taken only if at least one digit follows the e and its optional
                // sign. "2e3" and "2E-3" give rule 12. In "2e+", only "2" is taken as (10, 1), and
                // the e is scanned next as the start of an identifier.
                if (i < n && (text[i] == 'e' || text[i] == 'E'))
                {
                    int j = i + 1;
                    if (j < n && (text[j] == '+' || text[j] == '-')) j++;
                    if (j < n && char.IsDigit(text[j]))
                    {
                        isNumber = true;
                        i = j;
                        while (i < n && char.IsDigit(text[i])) i++;
                    }
                }
                // The result is rule 12 if a fraction or an exponent was consumed, otherwise rule
                // 10.
                return Tuple.Create(isNumber ? 12 : 10, i - start);
            }
            // The '!' character may only start a word, while '$', '_' and digits may also appear
            // after the first character.
            if (char.IsLetter(c) || c == '_' || c == '$' || c == '!')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$')) i++;
                string word = new string(text, start, i - start);
                int length = i - start;
                // The order of these checks fixes the rule number for each word. The lookups are
                // case-sensitive, so "IF" or "Then" falls through to rule 15. Word operators such
                // as "eq" and "and" reach rule 14, "not" gives 13, and "true"/"false" give 4.
                if (Statements.ContainsKey(word)) return Tuple.Create(0, length);
                if (Separators.ContainsKey(word)) return Tuple.Create(1, length);
                if (Conversions.ContainsKey(word)) return Tuple.Create(2, length);
                if (Functions.ContainsKey(word)) return Tuple.Create(3, length);
                if (word == "true" || word == "false") return Tuple.Create(4, length);
                if (word == "null") return Tuple.Create(11, length);
                if (Operators.ContainsKey(word)) return Tuple.Create(13, length);
                if (ReservedWords.ContainsKey(word)) return Tuple.Create(14, length);
                return Tuple.Create(15, length);
            }
            // ".." and ".#" are taken as two-character rule 5 lexemes ahead of a lone dot. A dot
            // never starts a number, so ".5" is scanned as "." and then "5".
            if (c == '.')
            {
                if (start + 1 < n && (text[start + 1] == '.' || text[start + 1] == '#'))
                    return Tuple.Create(5, 2);
                return Tuple.Create(5, 1);
            }
            // Each parenthesis, bracket and comma is a one-character rule 5 lexeme.
            if ("()[],".IndexOf(c) >= 0)
                return Tuple.Create(5, 1);
            // Math.Min keeps the substring inside the text. A substring cut short at the end
            // cannot equal a longer operator, so the scan moves on to shorter ones. "<=" gives
            // (14, 2) and "<5" gives (14, 1).
            foreach (string op in SymbolOperators)
                if (string.CompareOrdinal(new string(text, start, Math.Min(op.Length, n - start)), op) == 0)
                    return Tuple.Create(14, op.Length);
            // Any character not handled above, such as '#' or '@' at the start of a lexeme, throws
            // FormatException.
            throw new FormatException(string.Format("FormCalc: unexpected character '{0}' at offset {1}", c, start));
        }
    }
}
