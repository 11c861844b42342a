/*
 * Inclusive range check for any comparable value type, and the base of the per-type validators
 * here. The bounds are fixed at construction; if MinValue exceeds MaxValue, every value fails.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class NumericValidator<T> : IValidator<T> where T : struct, IComparable<T>
    {
        public NumericValidator(T pMinValue, T pMaxValue)
        {
            this.MinValue = pMinValue;
            this.MaxValue = pMaxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        public virtual bool TryValidate(T pValue, out string pError)
        {
            // Both ends are inclusive: with bounds 1 and 10, the values 1 and 10 pass, while 0 and
            // 11 fail.
            if ((pValue.CompareTo(this.MinValue) < 0) || (pValue.CompareTo(this.MaxValue) > 0))
            {
                pError = string.Format("A value between {0} and {1} is required.", this.MinValue, this.MaxValue);
                return false;
            }

            pError = null;
            return true;
        }
    }
}
