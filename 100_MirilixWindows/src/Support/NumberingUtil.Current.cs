/*
 * Finds the rightmost integer-valued token in a string and either splits the string around it or
 * returns a copy with that number incremented. Both public methods use Tokenize, which trims the
 * input and breaks it into text runs and single separator tokens (space, hyphen, period, colon).
 * They then scan the tokens from the right, so the last number in the string wins. Because
 * separators survive as tokens of their own, joining the tokens rebuilds the trimmed input
 * exactly.
 */
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Windows.Support
{
    public static class NumberingUtil
    {
        /// <summary>
        /// Hyphen is a separator, so a token never carries a sign, and "A-5" yields 5, not -5.
        /// </summary>
        private static readonly HashSet<char> SEPARATORS = new HashSet<char> { ' ', '-', '.', ':' };

        /// <summary>
        /// Example: "Sheet A-12.pdf" tokenizes to Sheet, space, A, -, 12, ., pdf, and scanning from
        /// the right stops at 12. That gives prefix "Sheet A-", suffix ".pdf" and number 12. Null,
        /// empty or number-free input returns false with null prefix and suffix and number -1.
        /// Digit runs too large for int fail TryParse and are passed over.
        /// </summary>
        public static bool TryDecompose(string pValue, out string pPrefix, out string pSuffix, out int pNumber)
        {
            pPrefix = null;
            pSuffix = null;
            pNumber = -1;

            if (string.IsNullOrEmpty(pValue))
                return false;

            List<string> tokenList = Tokenize(pValue);
            StringBuilder sb = new StringBuilder();

            for (int index = tokenList.Count - 1; index >= 0; index--)
            {
                string token = tokenList[index];
                if (int.TryParse(token, out int number))
                {
                    pNumber = number;

                    sb.Length = 0;
                    for (int i = 0; i < index; i++)
                        sb.Append(tokenList[i]);

                    pPrefix = sb.ToString();

                    sb.Length = 0;
                    for (int i = index + 1; i < tokenList.Count; i++)
                        sb.Append(tokenList[i]);

                    pSuffix = sb.ToString();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns pDefault when pValue is null, empty or holds no int token. Otherwise the
        /// rightmost number is replaced by its successor and everything else is kept, apart from
        /// the trimming done by Tokenize.
        /// </summary>
        public static string Increment(string pValue, string pDefault)
        {
            string result = pDefault;

            if (!string.IsNullOrEmpty(pValue))
            {
                List<string> tokenList = Tokenize(pValue);
                StringBuilder sb = new StringBuilder();

                for (int index = tokenList.Count - 1; index >= 0; index--)
                {
                    string token = tokenList[index];
                    if (int.TryParse(token, out int number))
                    {
                        result = (number + 1).ToString();

                        int resultLength = result.Length;
                        int tokenLength = token.Length;
                        // Zero padding is kept only while the result still fits the token's width:
                        // "007" becomes "008", while "099" becomes "100".
                        if (resultLength < tokenLength && token.StartsWith("0"))
                        {
                            sb.Length = 0;
                            int missing = tokenLength - resultLength;
                            for (int i = 0; i < missing; i++)
                                sb.Append("0");

                            result = sb.ToString() + result;
                        }

                        // now reconstruct string
                        sb.Length = 0;
                        for (int i = 0; i < index; i++)
                            sb.Append(tokenList[i]);

                        sb.Append(result);

                        for (int i = index + 1; i < tokenList.Count; i++)
                            sb.Append(tokenList[i]);

                        result = sb.ToString();

                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A leading separator, or two separators in a row, adds an empty token before the
        /// separator. Empty tokens never parse as numbers and append nothing when joined, so
        /// reconstruction is unaffected.
        /// </summary>
        private static List<string> Tokenize(string pValue)
        {
            string value = pValue.Trim();
            List<string> tokenList = new List<string>();

            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (SEPARATORS.Contains(c))
                {
                    tokenList.Add(sb.ToString());
                    tokenList.Add(new string(c, 1));
                    sb.Length = 0;
                }
                else
                {
                    sb.Append(c);
                }
            }

            // A trailing text run has no separator after it to flush it, so it is added here; a
            // trailing separator leaves the builder empty and adds nothing.
            if (sb.Length > 0)
                tokenList.Add(sb.ToString());

            return tokenList;
        }
    }
}
