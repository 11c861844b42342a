/*
 * Inclusive range check via CompareTo: with bounds 1 and 10, both 1 and 10 pass, while 0 and 11
 * fail with an error naming both bounds. Nothing checks that MinValue is not above MaxValue;
 * reversed bounds reject every value.
 */
using System;

namespace Mirilix.ComponentModel
{
    public class NumericValidator<T> : IValidator<T> where T : struct, IComparable<T>
    {
        public NumericValidator(T pMinValue, T pMaxValue)
        {
            MinValue = pMinValue;
            MaxValue = pMaxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        public virtual bool TryValidate(T pValue, out string pError)
        {
            if (pValue.CompareTo(MinValue) < 0 || pValue.CompareTo(MaxValue) > 0)
            {
                pError = string.Format("A value between {0} and {1} is required.", MinValue, MaxValue);
                return false;
            }

            pError = null;
            return true;
        }
    }
}
