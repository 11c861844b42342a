/*
 * Reads a greedy run of digits and accepts it only if it has 1 to maxDigits digits and its value
 * is below maxValue. The output is either the int or its digit string, and any failure rewinds to
 * the starting position.
 */
namespace Mirilix.Core.Utilities.Parser
{
    using System;

    public class PositiveIntegerParser : Parser
    {
        private int m_maxDigits;
        private bool m_outputString;
        private int m_maxValue;

        #region IParser Members

        public bool CanContinue
        {
            get { return false; }
        }

        public PositiveIntegerParser(int maxDigits, bool outputString, int maxValue = Int32.MaxValue)
        {
            m_maxDigits = maxDigits;
            m_outputString = outputString;
            m_maxValue = maxValue;
        }

        public virtual bool Parse(ParseState toks, out Object output)
        {
            String result = "";

            int position = toks.Position;

            while (!toks.IsComplete && Char.IsDigit(toks.Token))
            {
                result += toks.Token;
                toks.IncrementPosition();
            }

            // Too many digits fail outright rather than taking a prefix: with maxDigits 2, "123"
            // fails and is not read as 12.
            if (result.Length > 0 && result.Length <= m_maxDigits)
            {
                var success = true;
                var value = 0;

                // Char.IsDigit also accepts non-ASCII decimal digits that Int32.TryParse rejects.
                // Char.GetNumericValue maps each one to 0-9, and the converted string is parsed
                // instead, so Arabic-Indic one-two becomes "12".
                if (!Int32.TryParse(result, out value))
                {
                    var result2 = "";

                    foreach (Char c in result)
                    {
                        int d = (int)Char.GetNumericValue(c);
                        if(d == -1)
                        {
                            break;
                        }
                        result2 += d.ToString();
                    }

                    // Equal lengths show that every character was converted; a value too large for
                    // Int32 still fails.
                    if (result2.Length == result.Length && Int32.TryParse(result2, out value))
                    {
                        result = result2;
                    }
                    else
                    {
                        success = false;
                    }
                }

                // The bound is strict, so maxValue itself is rejected. String output keeps leading
                // zeros, as in "007".
                if (success && value < m_maxValue)
                {
                    if (m_outputString)
                    {
                        output = result;
                    }
                    else
                    {
                        output = value;
                    }
                    return true;
                }
            }

            toks.Position = position;
            output = null;
            return false;
        }

        #endregion
    }
}
