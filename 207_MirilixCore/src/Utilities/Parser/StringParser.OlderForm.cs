/*
 * Tries to match a fixed string against the token stream character by character, consuming it on a
 * full match and rewinding otherwise.
 */
namespace Mirilix.Core.Utilities.Parser
{
    public class StringParser : Parser
    {
        private string m_str;
        /// <summary>
        /// True when the input ended during the last Parse, even after a full match.
        /// </summary>
        public bool CanContinue { get; set; }
        public StringParser(string str)
        {
            m_str = str;
        }
        public virtual bool Parse(ParseState toks, out object output)
        {
            int inputPos = toks.Position;
            int index = 0;
            string partialstr = string.Empty;
            CanContinue = false;
            // Stops at end of input, end of the pattern, or the first mismatching token.
            while (!toks.IsComplete && index < m_str.Length && toks.Token == m_str[index])
            {
                index++;
                partialstr += toks.Token.ToString();
                toks.IncrementPosition();
            }
            if (toks.IsComplete)
            {
                CanContinue = true;
            }
            if (partialstr == m_str)
            {
                output = partialstr;
                return true;
            }
            else
            {
                // Rewinds so a failed attempt consumes nothing; for pattern "abc" and input "abx",
                // "ab" is read and then undone.
                toks.Position = inputPos;
                output = null;
                return false;
            }
        }
    }
}
