/*
 * Holds the input string and a cursor that parsers advance and rewind, setting Position directly
 * to backtrack.
 */
namespace Mirilix.Core.Utilities.Parser
{
    public class ParseState
    {
        private string m_toks;
        private int m_pos;

        public ParseState(string toks, int pos = 0)
        {
            m_toks = toks;
            m_pos = pos;
        }

        public bool IsComplete { get { return m_pos >= m_toks.Length; } }

        public int Position {
            get { return m_pos; }
            set { m_pos = value; }
        }

        public char Token
        {
            // Past the end this yields '\0' instead of throwing, so Token is readable without
            // checking IsComplete.
            get { return (IsComplete) ? '\0' : m_toks[m_pos]; }
        }

        public void IncrementPosition()
        {
            m_pos += 1;
        }

        public void DecrementPosition()
        {
            m_pos -= 1;
        }
    }
}
