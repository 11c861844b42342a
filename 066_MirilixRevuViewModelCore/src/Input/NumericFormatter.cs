/*
 * Base for the numeric formatters: Format calls IFormattable.ToString with the stored format
 * string and a null provider, so the current culture applies, and the two-argument TryParse
 * delegates to the abstract three-argument overload.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public abstract class NumericFormatter<T> : IFormatter<T> where T : struct, IFormattable
    {
        public NumericFormatter(string pFormatString = null)
        {
            FormatString = pFormatString;
        }

        public string FormatString { get; }

        public virtual bool TryParse(string pText, out T pValue)
        {
            return TryParse(pText, out pValue, out string _);
        }

        public virtual string Format(T pValue) => 
            pValue.ToString(FormatString, /* formatProvider */ null);

        public abstract bool TryParse(string pText, out T pValue, out string pError);
    }
}
