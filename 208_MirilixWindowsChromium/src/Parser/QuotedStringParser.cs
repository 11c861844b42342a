using System.Collections.Generic;
using System.Text;

namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// Reads a string in single or double quotes, as a script writes one: a backslash before the
    /// quote or another backslash stands for that character. The output is the list of the opening
    /// quote, the text between the quotes and the closing quote.
    /// </summary>
    public class QuotedStringParser : Parser
    {
        private static readonly char[] s_quoteChars = { '"', '\'' };

        public bool CanContinue { get; set; }

        public bool Parse(ParseState toks, out object output)
        {
            int startPosition = toks.Position;
            CanContinue = false;
            output = null;

            char quote = toks.Token;
            if (toks.IsComplete || System.Array.IndexOf(s_quoteChars, quote) < 0)
            {
                return false;
            }
            toks.IncrementPosition();

            StringBuilder text = new StringBuilder();
            while (!toks.IsComplete)
            {
                char ch = toks.Token;
                toks.IncrementPosition();

                if (ch == quote)
                {
                    output = new List<object> { quote.ToString(), text.ToString(), quote.ToString() };
                    return true;
                }

                if (ch == '\\' && !toks.IsComplete && (toks.Token == quote || toks.Token == '\\'))
                {
                    ch = toks.Token;
                    toks.IncrementPosition();
                }
                text.Append(ch);
            }

            // No closing quote yet: more input could still complete the string.
            CanContinue = true;
            toks.Position = startPosition;
            return false;
        }
    }
}
