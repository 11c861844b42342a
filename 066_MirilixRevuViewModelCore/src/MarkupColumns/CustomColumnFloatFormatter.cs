/*
 * Parses custom-column number text into a float in three stages. First any whitespace is rejected.
 * Then text that float.TryParse accepts is checked against the allowed number of digits after '.'.
 * Any other text succeeds only if it consists of an optional leading '-' and at most one '.'. The
 * configured default becomes the value for rejected or non-numeric text, but a precision failure
 * keeps the parsed number; Format is inherited.
 */
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Input;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// Provides fault-tolerant parsing of strings (and applying precision) to numeric value for Custom Columns.
    /// </summary>
    public class CustomColumnFloatFormatter : NumericFormatter<float>
    {
        /// <summary>
        /// The value to use in situations where we cannot parse the value into a number.
        /// </summary>
        private readonly float _defaultValue;

        /// <summary>
        /// Variable storing the precision to use. 
        /// </summary>
        private readonly int _precision;

        public CustomColumnFloatFormatter(float pDefaultValue, int pPrecision,
                                          string pFormatString = null) : base(pFormatString)
        {
            _defaultValue = pDefaultValue;
            _precision = pPrecision;
        }

        public override bool TryParse(string pText, out float pValue, out string pError)
        {
            // Whitespace anywhere, even a trailing space as in "1.5 ", fails at once with the
            // default value; pText must not be null here.
            if (pText.Cast<char>().Any(char.IsWhiteSpace))
            {
                pValue = _defaultValue;
                pError = $"{pText} is not a valid numeric value.";
                return false;
            }

            if (float.TryParse(pText, out pValue))
            {
                int decimalIdx = pText.IndexOf('.');
                // Only text containing '.' is checked: with precision 2, "1.234" has 5 - 1 - 1 = 3
                // fractional digits and fails while pValue keeps 1.234; "1234" passes.
                if (decimalIdx != -1 && pText.Length - decimalIdx - 1 > _precision)
                {
                    pError = $"{pText} does not match the given precision.";
                    return false;
                }

                pError = null;
                return true;
            }

            // Reached only when float.TryParse failed; the scan accepts '-' only at index 0 and a
            // single '.', and stops at the first violation.
            bool result = true;
            int negCount = 0;
            int decimalCount = 0;

            if (pText.Length > 0)
            {
                for (int iChar = 0; iChar < pText.Length; iChar++)
                {
                    if (result == false)
                        break;
                    
                    switch (pText[iChar])
                    {
                        case '-':
                            if (iChar != 0)
                            {
                                result = false;
                            }
                            else
                            {
                                negCount++;
                            }
                            break;
                        case '.':
                            if (decimalCount != 0)
                            {
                                result = false;
                            }
                            else
                            {
                                decimalCount++;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }

            // Every character must be a counted '-' or '.', so "", "-", "." and "-." succeed with
            // the default value, while "1-" and "-x" fail.
            if (negCount + decimalCount != pText.Length)
            {
                result = false;
            }

            pValue = _defaultValue;
            pError = result ? null : $"{pText} is not a valid numeric value.";

            return result;
        }
    }
}
