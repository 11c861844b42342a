/*
 * Maps strings to and from text so that null becomes an empty string in both directions, and
 * parsing always succeeds with no error. StringTrimFormatter overrides only the three-argument
 * TryParse; because the two-argument overload delegates to it, both overloads trim.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class StringFormatter : IFormatter<string>
    {
        public static readonly StringFormatter Default = new StringFormatter();

        public virtual bool TryParse(string pText, out string pValue) =>
            TryParse(pText, out pValue, out string _);

        public virtual bool TryParse(string pText, out string pValue, out string pError)
        {
            pValue = pText ?? string.Empty;
            pError = null;
            return true;
        }

        public virtual string Format(string pValue) => pValue ?? string.Empty;
    }

    public class StringTrimFormatter : StringFormatter
    {
        public static readonly StringTrimFormatter Default = new StringTrimFormatter();

        /// <summary>
        /// For example "  ab " parses to "ab", and null parses to an empty string.
        /// </summary>
        public override bool TryParse(string pText, out string pValue, out string pError)
        {
            pValue = pText?.Trim() ?? string.Empty;
            pError = null;
            return true;
        }
    }
}
