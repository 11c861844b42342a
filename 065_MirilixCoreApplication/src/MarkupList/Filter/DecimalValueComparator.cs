using System;

namespace Mirilix.Core.Application.MarkupList.Filter
{
    /// <summary>
    /// Compares two decimal values as numbers rounded to the finer of their two precisions, so float noise
    /// beyond the shown digits does not decide a filter test.
    /// </summary>
    public static class DecimalValueComparator
    {
        public static bool Equals(DecimalValue pLeft, DecimalValue pRight)
        {
            return Compare(pLeft, pRight) == 0;
        }

        public static bool GreaterThan(DecimalValue pLeft, DecimalValue pRight)
        {
            return Compare(pLeft, pRight) > 0;
        }

        public static bool GreaterThanOrEqual(DecimalValue pLeft, DecimalValue pRight)
        {
            return Compare(pLeft, pRight) >= 0;
        }

        public static bool LessThan(DecimalValue pLeft, DecimalValue pRight)
        {
            return Compare(pLeft, pRight) < 0;
        }

        public static bool LessThanOrEqual(DecimalValue pLeft, DecimalValue pRight)
        {
            return Compare(pLeft, pRight) <= 0;
        }

        private static int Compare(DecimalValue pLeft, DecimalValue pRight)
        {
            int precision = Math.Min(Math.Max(pLeft.DecimalPrecision, pRight.DecimalPrecision), 28);
            decimal left = Math.Round((decimal)pLeft.NumericValue, precision);
            decimal right = Math.Round((decimal)pRight.NumericValue, precision);
            return left.CompareTo(right);
        }
    }
}
