/*
 * Shared base for numeric formatters. Subclasses supply the type-specific parse. Formatting
 * applies FormatString with a null provider, which means the current culture; a null FormatString
 * gives general formatting.
 */
using System;

namespace Mirilix.ComponentModel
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
            string e;
            return TryParse(pText, out pValue, out e);
        }

        public abstract bool TryParse(string pText, out T pValue, out string pError);

        public virtual string Format(T pValue)
        {
            return pValue.ToString(FormatString, null);
        }
    }
}
