/*
 * Holds an input string and a cursor into it, so parsers can read the current character through
 * Token and rewind by setting Position.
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

        public bool IsComplete
        {
            get
            {
                // The comparison is >= so a position moved past the end still counts as complete,
                // and Token returns '\0' instead of indexing out of range.
                return m_pos >= m_toks.Length;
            }
        }

        public int Position
        {
            get
            {
                return m_pos;
            }

            set
            {
                m_pos = value;
            }
        }

        // returns '\0' (null value) if at the end
        public char Token
        {
            get
            {
                return IsComplete ? '\0' : m_toks[m_pos];
            }
        }

        public void IncrementPosition()
        {
            m_pos++;
        }

        public void DecrementPosition()
        {
            m_pos--;
        }
    }
}
