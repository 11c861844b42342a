/*
 * Splits FormCalc source into parser tokens with a table-driven scanner. Interpret runs the state
 * machine in the lexer tables over the buffer and returns an action number for the lexeme it
 * matched. _fslex_tokenize then maps that number to a token in one of three ways: it looks the
 * lexeme up in one of the string-to-token maps exposed here, it parses the lexeme as a literal, or
 * it wraps the raw text. Some actions produce no token, and scanning simply continues. Each call
 * returns exactly one token, so the parser calls it repeatedly until EOF.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using FSharp.Text.Lexing;

namespace Mirilix.FormCalc
{
    public static partial class Lexer
    {
        public static FSharpMap<String, Parser.token> operators
        {
            get { return operatorTable; }
        }

        public static FSharpMap<String, Parser.token> unaryOperators
        {
            get { return unaryOperatorTable; }
        }

        public static FSharpMap<String, Parser.token> separator
        {
            get { return separatorTable; }
        }

        public static FSharpMap<String, Parser.token> keywords
        {
            get { return keywordTable; }
        }

        public static FSharpMap<String, Parser.token> scopeCommencingKeywords
        {
            get { return scopeCommencingKeywordTable; }
        }

        public static FSharpMap<String, Parser.token> scopeEndingKeywords
        {
            get { return scopeEndingKeywordTable; }
        }

        public static FSharpMap<String, Parser.token> scopeEndingCommencingKeywords
        {
            get { return scopeEndingCommencingKeywordTable; }
        }

        public static UInt16[][] trans
        {
            get { return transitionTable; }
        }

        public static UInt16[] actions
        {
            get { return actionTable; }
        }

        public static UnicodeTables _fslex_tables
        {
            get { return lexerTables; }
        }

        public static T _fslex_dummy<T>()
        {
            while (true)
            {
            }
        }

        /// <summary>
        /// Scanning for every token always starts in state 0.
        /// </summary>
        public static Parser.token tokenize(LexBuffer<Char> lexbuf)
        {
            return _fslex_tokenize(0, lexbuf);
        }

        public static Parser.token _fslex_tokenize(int _fslex_state, LexBuffer<Char> lexbuf)
        {
            for (;;)
            {
                // The return value selects the case below, and the lexeme it matched is then read
                // with LexemeString.
                int action = _fslex_tables.Interpret(_fslex_state, lexbuf);

                switch (action)
                {
                    case 0:
                        // The FSharpMap indexer throws KeyNotFoundException for a lexeme absent
                        // from the map, so each map must hold every lexeme that the tables route
                        // to its action.
                        return scopeCommencingKeywords[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 1:
                        return scopeEndingKeywords[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 2:
                        return scopeEndingCommencingKeywords[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 3:
                        return keywords[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 4:
                        // Boolean.Parse accepts "true" or "false" in any letter case and throws
                        // FormatException for other text.
                        return Parser.token.NewBOOLEAN(Boolean.Parse(LexBuffer<Char>.LexemeString(lexbuf)));
                    case 5:
                        return separator[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 6:
                    case 7:
                    case 8:
                    case 16:
                        // These actions return nothing, so the loop discards the matched text and
                        // scans the next lexeme from state 0 within the same call.
                        _fslex_state = 0;
                        break;
                    case 9:
                        // The lexeme text is passed on unchanged.
                        return Parser.token.NewSTRINGLITERAL(LexBuffer<Char>.LexemeString(lexbuf));
                    case 10:
                        // Int32.Parse uses the current culture and throws OverflowException
                        // outside the Int32 range, e.g. for "3000000000".
                        return Parser.token.NewINTEGER(Int32.Parse(LexBuffer<Char>.LexemeString(lexbuf)));
                    case 11:
                        return Parser.token.NULLLITERAL;
                    case 12:
                        // Double.Parse uses the invariant culture, so the decimal separator
                        // is always a period regardless of the thread's settings.
                        return Parser.token.NewNUMBERLITERAL(Double.Parse(LexBuffer<Char>.LexemeString(lexbuf), CultureInfo.InvariantCulture));
                    case 13:
                        return unaryOperators[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 14:
                        return operators[LexBuffer<Char>.LexemeString(lexbuf)];
                    case 15:
                        return Parser.token.NewIDENTIFIER(LexBuffer<Char>.LexemeString(lexbuf));
                    case 17:
                        return Parser.token.EOF;
                    default:
                        // An action number with no case here means the tables and this switch
                        // disagree, and an exception is thrown.
                        throw new Exception("tokenize");
                }
            }
        }
    }
}
