// Stand-in for the FsLexYacc runtime's Microsoft.FSharp.Text.Lexing namespace (LexBuffer<char>, Position,
// UnicodeTables). The runtime is not served by any registry here; this holds only what Mirilix.FormCalc's
// Lexer.NonPartial.cs and FormCalcParser.EvaluateOverloads.cs call. Unlike the real runtime, UnicodeTables does not walk fslex's
// generated state tables: it is given the matcher that stands in for them (a.g.FormCalc.Lexer), which returns
// the rule number and the length of the longest match; Interpret then moves the buffer past that lexeme.
using System;

namespace Microsoft.FSharp.Text.Lexing
{
    /// <summary>Position of a lexeme in the input (line numbers start at 1, columns at 0).</summary>
    [Serializable]
    public struct Position
    {
        public string FileName;
        public int Line;
        public int StartOfLineAbsoluteOffset;
        public int AbsoluteOffset;
        public int Column { get { return AbsoluteOffset - StartOfLineAbsoluteOffset; } }

        public static Position FirstLine(string fileName)
        {
            return new Position { FileName = fileName, Line = 1, StartOfLineAbsoluteOffset = 0, AbsoluteOffset = 0 };
        }

        public override string ToString()
        {
            return "(" + Line + "," + Column + ")";
        }
    }

    /// <summary>Input buffer a lexer reads from; holds the current lexeme's bounds.</summary>
    public class LexBuffer<T>
    {
        private readonly T[] buffer;
        private int lexemeStart;
        private int lexemeLength;

        private LexBuffer(T[] chars)
        {
            buffer = chars;
            StartPos = Position.FirstLine("");
            EndPos = StartPos;
        }

        public static LexBuffer<T> FromChars(T[] chars)
        {
            return new LexBuffer<T>(chars);
        }

        public static LexBuffer<char> FromString(string text)
        {
            return LexBuffer<char>.FromChars(text.ToCharArray());
        }

        public Position StartPos { get; set; }
        public Position EndPos { get; set; }
        public bool IsPastEndOfStream { get { return lexemeStart + lexemeLength >= buffer.Length; } }
        public T[] Lexeme
        {
            get
            {
                T[] lexeme = new T[lexemeLength];
                Array.Copy(buffer, lexemeStart, lexeme, 0, lexemeLength);
                return lexeme;
            }
        }

        public static string LexemeString(LexBuffer<char> lexbuf)
        {
            return new string(lexbuf.buffer, lexbuf.lexemeStart, lexbuf.lexemeLength);
        }

        internal T[] Buffer { get { return buffer; } }
        internal int ScanStart { get { return lexemeStart + lexemeLength; } }

        /// <summary>Takes the next <paramref name="length"/> items as the current lexeme and moves the positions past it.</summary>
        internal void TakeLexeme(int length)
        {
            Position start = EndPos;
            int begin = lexemeStart + lexemeLength;
            for (int i = begin; i < begin + length; i++)
            {
                if (buffer[i] is char c && c == '\n')
                {
                    start.Line++;
                    start.StartOfLineAbsoluteOffset = i + 1;
                }
            }
            StartPos = EndPos;
            lexemeStart = begin;
            lexemeLength = length;
            EndPos = new Position { FileName = start.FileName, Line = start.Line, StartOfLineAbsoluteOffset = start.StartOfLineAbsoluteOffset, AbsoluteOffset = begin + length };
        }
    }

    /// <summary>
    /// The lexer's rule table. Interpret matches from the current buffer position and returns the number
    /// of the rule that matched (the action index the generated lexer switches on).
    /// </summary>
    public sealed class UnicodeTables
    {
        /// <summary>(start state, input, scan start) to (rule number, length of the match).</summary>
        private readonly Func<int, char[], int, Tuple<int, int>> matcher;

        public UnicodeTables(Func<int, char[], int, Tuple<int, int>> matcher)
        {
            this.matcher = matcher;
        }

        public int Interpret(int initialState, LexBuffer<char> lexBuffer)
        {
            Tuple<int, int> match = matcher(initialState, lexBuffer.Buffer, lexBuffer.ScanStart);
            lexBuffer.TakeLexeme(match.Item2);
            return match.Item1;
        }
    }
}
