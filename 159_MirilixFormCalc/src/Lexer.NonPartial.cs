/*
 * Turns the characters in a LexBuffer into Parser tokens, one token per call. ParseFormCalc hands
 * tokenize to Parser.start, which calls it repeatedly. Each call starts _fslex_tokenize in state
 * 0; the Unicode tables then match the next lexeme and return an action number. Some actions look
 * the matched text up in one of the token maps exposed by the static properties. Others build a
 * token by parsing the text, and a few discard the match and scan again from state 0.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;

using System;
using System.Globalization;

namespace Mirilix.FormCalc
{
    public static class Lexer
    {
        public static FSharpMap<string, Parser.token> operators
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.ReservedWords;
            }
        }

        public static FSharpMap<string, Parser.token> unaryOperators
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Operators;
            }
        }

        public static FSharpMap<string, Parser.token> separator
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Constants;
            }
        }

        public static FSharpMap<string, Parser.token> keywords
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Functions;
            }
        }

        public static FSharpMap<string, Parser.token> scopeCommencingKeywords
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Statements;
            }
        }

        public static FSharpMap<string, Parser.token> scopeEndingKeywords
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Separators;
            }
        }

        public static FSharpMap<string, Parser.token> scopeEndingCommencingKeywords
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.Conversions;
            }
        }

        public static ushort[][] trans
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.StateTransitions;
            }
        }

        public static ushort[] actions
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.StateActions;
            }
        }

        public static UnicodeTables _fslex_tables
        {
            get
            {
                return global::Mirilix.FormCalc.StartupCode.Lexer.UnicodeCategories;
            }
        }

        public static A _fslex_dummy<A>()
        {
            while (true)
            {
            }
        }

        /// <summary>
        /// Always starts from state 0, so no state is carried between tokens; all position
        /// information lives in lexbuf.
        /// </summary>
        public static Parser.token tokenize(LexBuffer<char> lexbuf)
        {
            return _fslex_tokenize(0, lexbuf);
        }

        [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
        {
            1,
            1
        })]
        public static Parser.token _fslex_tokenize(int _fslex_state, LexBuffer<char> lexbuf)
        {
            while (true)
            {
                // Interpret consumes the matched characters from lexbuf, so LexemeString below
                // reads exactly the text of this match.
                int _fslex_value = _fslex_tables.Interpret(_fslex_state, lexbuf);
                switch (_fslex_value)
                {
                    case 0:
                        // The FSharpMap indexer throws KeyNotFoundException when the matched text
                        // is not a key, and keys compare case-sensitively.
                        return scopeCommencingKeywords[LexBuffer<char>.LexemeString(lexbuf)];
                    case 1:
                        return scopeEndingKeywords[LexBuffer<char>.LexemeString(lexbuf)];
                    case 2:
                        return scopeEndingCommencingKeywords[LexBuffer<char>.LexemeString(lexbuf)];
                    case 3:
                        return keywords[LexBuffer<char>.LexemeString(lexbuf)];
                    case 4:
                        // bool.Parse ignores case, so "TRUE" yields true, and it throws
                        // FormatException for any other text.
                        return Parser.token.NewBOOLEAN(bool.Parse(LexBuffer<char>.LexemeString(lexbuf)));
                    case 5:
                        return separator[LexBuffer<char>.LexemeString(lexbuf)];
                    case 6:
                        // Actions 6, 7, 8 and 16 return no token; the loop rescans from state 0,
                        // so the matched text is skipped.
                        _fslex_state = 0;
                        continue;
                    case 7:
                        _fslex_state = 0;
                        continue;
                    case 8:
                        _fslex_state = 0;
                        continue;
                    case 9:
                        // The token carries the whole matched text, so any delimiter characters
                        // the rule matched stay in the value.
                        return Parser.token.NewSTRINGLITERAL(LexBuffer<char>.LexemeString(lexbuf));
                    case 10:
                        // int.Parse uses the current culture and throws OverflowException beyond
                        // Int32, e.g. for "3000000000".
                        return Parser.token.NewINTEGER(int.Parse(LexBuffer<char>.LexemeString(lexbuf)));
                    case 11:
                        return Parser.token.NULLLITERAL;
                    case 12:
                        // The invariant culture makes "1.5" parse as 1.5 even on machines whose
                        // decimal separator is a comma.
                        return Parser.token.NewNUMBERLITERAL(double.Parse(LexBuffer<char>.LexemeString(lexbuf), CultureInfo.InvariantCulture));
                    case 13:
                        return unaryOperators[LexBuffer<char>.LexemeString(lexbuf)];
                    case 14:
                        return operators[LexBuffer<char>.LexemeString(lexbuf)];
                    case 15:
                        return Parser.token.NewIDENTIFIER(LexBuffer<char>.LexemeString(lexbuf));
                    case 16:
                        _fslex_state = 0;
                        continue;
                    case 17:
                        // Action 17 ends the token stream; the parser stops requesting tokens at
                        // EOF.
                        return Parser.token.EOF;
                    default:
                        // Any action number other than 0 to 17 aborts lexing with this exception.
                        throw new Exception("tokenize");
                }
            }
        }
    }
}
