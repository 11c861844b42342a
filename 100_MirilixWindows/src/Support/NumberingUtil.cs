/*
 * Finds the rightmost integer in a label and either splits the label around it or returns the
 * label with that integer increased by one. Both public methods tokenize the trimmed text at
 * space, hyphen, period and colon, keeping each separator as a token of its own. They then scan
 * the tokens from the end and stop at the first one int.TryParse accepts. Results are rebuilt by
 * joining the tokens in order, so the separators come through unchanged.
 */
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Windows.Support
{
    public static class NumberingUtil
    {
        #region Members

        /// <summary>
        /// Separator characters; each one ends the current token and is kept as a one-character
        /// token of its own.
        /// </summary>
        private static readonly HashSet<char> SEPARATORS = new HashSet<char>{' ', '-', '.', ':'};

        #endregion // Members

        #region Methods

        /// <summary>
        /// Returns true with the text before and after the rightmost numeric token, e.g. "Rev 3.A"
        /// gives prefix "Rev ", number 3 and suffix ".A"; leading zeros are lost in pNumber.
        /// </summary>
        public static bool TryDecompose(string pValue, out string pPrefix, out string pSuffix, out int pNumber)
        {
            pPrefix = null;
            pSuffix = null;
            pNumber = -1;

            if (string.IsNullOrEmpty(pValue))
            {
                return false;
            }

            var tokens = Tokenize(pValue);
            var buffer = new StringBuilder();

            for (var i = tokens.Count - 1; i >= 0; i--)
            {
                var token = tokens[i];
                int num;

                if (int.TryParse(token, out num))
                {
                    pNumber = num;

                    buffer.Length = 0;
                    for (var j = 0; j < i; j++)
                    {
                        buffer.Append(tokens[j]);
                    }

                    pPrefix = buffer.ToString();

                    buffer.Length = 0;
                    for (var j = i + 1; j < tokens.Count; j++)
                    {
                        buffer.Append(tokens[j]);
                    }

                    pSuffix = buffer.ToString();

                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Returns pDefault when pValue is null, empty or has no numeric token.
        /// </summary>
        public static string Increment(string pValue, string pDefault)
        {
            var result = pDefault;

            if (!string.IsNullOrEmpty(pValue))
            {
                var tokens = Tokenize(pValue);
                var buffer = new StringBuilder();

                for (var i = tokens.Count - 1; i >= 0; i--)
                {
                    var token = tokens[i];
                    int num;

                    if (int.TryParse(token, out num))
                    {
                        result = (num + 1).ToString();

                        var zeroCount = token.Length;
                        // Keeps the token's zero padding: "007" becomes "8" and is padded back to
                        // "008", while "09" gives "10" and "99" grows to "100" with no padding.
                        if ((result.Length < zeroCount) && token.StartsWith("0"))
                        {
                            buffer.Length = 0;
                            for (var j = zeroCount - result.Length; j > 0; j--)
                            {
                                buffer.Append("0");
                            }

                            result = buffer.ToString() + result;
                        }

                        buffer.Length = 0;

                        // Splices the new number between the untouched tokens before and after it,
                        // e.g. "Sheet A-01" becomes "Sheet A-02".
                        for (var j = 0; j < i; j++)
                        {
                            buffer.Append(tokens[j]);
                        }

                        buffer.Append(result);

                        for (var j = i + 1; j < tokens.Count; j++)
                        {
                            buffer.Append(tokens[j]);
                        }

                        result = buffer.ToString();

                        break;
                    }
                }
            }

            return result;
        }

        private static List<string> Tokenize(string pValue)
        {
            var source = pValue.Trim();
            var tokens = new List<string>();
            var buffer = new StringBuilder();

            foreach (var chr in source)
            {
                if (SEPARATORS.Contains(chr))
                {
                    // The text before a separator is added even when empty, so two adjacent
                    // separators yield an empty token, which int.TryParse rejects.
                    tokens.Add(buffer.ToString());
                    tokens.Add(new string(chr, 1));
                    buffer.Length = 0;
                }
                else
                {
                    buffer.Append(chr);
                }
            }

            // Only a non-empty tail is added; a trailing separator leaves no empty last token.
            if (buffer.Length > 0)
            {
                tokens.Add(buffer.ToString());
            }

            return tokens;
        }

        #endregion // Methods
    }
}
