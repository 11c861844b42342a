/*
 * Matches exactly one input character, either equal to a fixed character or accepted by a
 * predicate. The match is output as a one-character string and the position advances by one.
 */
using System;

namespace Mirilix.Core.Utilities.Parser
{
    public class CharParser : Parser
    {
        protected Char m_char;
        private Func<Char, bool> m_funcPredicate;

        #region IParser Members

        public bool CanContinue
        {
            get { return false; }
        }

        /// <summary>
        /// With no argument, this matches only '\0'.
        /// </summary>
        public CharParser(Char ch = '\0')
        {
            m_char = ch;
            m_funcPredicate = null;
        }

        public CharParser(Func<Char, bool> predicate)
        {
            m_char = '\0';
            m_funcPredicate = predicate;
        }

        /// <summary>
        /// When a predicate is given, it takes the place of the fixed character.
        /// </summary>
        private bool IsAcceptableChar(Char character)
        {
            if (m_funcPredicate != null)
            {
                return m_funcPredicate(character);
            }

            return character == m_char;
        }

        public bool Parse(ParseState toks, out Object output)
        {
            // Fails without moving when the input is used up or the character is rejected.
            if (toks.IsComplete || !IsAcceptableChar(toks.Token))
            {
                output = null;
                return false;
            }

            output = toks.Token.ToString();
            toks.IncrementPosition();

            return true;
        }
        #endregion
    }
}
