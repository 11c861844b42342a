/*
 * Matches a fixed string character by character, outputs it on a full match, and rewinds
 * otherwise.
 */
using System;

namespace Mirilix.Core.Utilities.Parser
{
    public class StringParser : Parser
    {
        private string m_str;

        public StringParser(string str)
        {
            m_str = str;
        }

        #region IParser members

        /// <summary>
        /// After each Parse, true means the input ran out while matching, as with "fe" at the end
        /// of input against "feet", so more input could complete the match. It is also true when a
        /// full match ends the input.
        /// </summary>
        public bool CanContinue { get; set; }

        public virtual bool Parse(ParseState toks, out object output)
        {
            int position = toks.Position;
            var i = 0;
            String result = String.Empty;
            CanContinue = false;
            while (!toks.IsComplete && i < m_str.Length && toks.Token == m_str[i])
            {
                i++;
                result += toks.Token;
                toks.IncrementPosition();
            }

            if (toks.IsComplete)
            {
                CanContinue = true;
            }

            if (result == m_str)
            {
                output = result;
                return true;
            }

            toks.Position = position;
            output = null;
            return false;
        }

        #endregion
    }
}
