namespace Mirilix.Core.NORTEVEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Equality with a relative tolerance, and an absolute tolerance as the fallback. Precision is
    /// the divisor, not the tolerance, so 1e6 means 1e-6.
    /// </summary>
    public class FloatComparer : EqualityComparer<Single>
    {
        /// <summary>
        /// Default precision, 1e6 (a tolerance of 1e-6). Each instance keeps its own.
        /// </summary>
        public static Single Precision = 1e6f;

        /// <summary>
        /// Precision used to compute equality, kept from the constructor.
        /// </summary>
        private Single m_fPrecision;

        #region Constructors

        public FloatComparer (Single pPrecision = 1e6f)
        {
            m_fPrecision = pPrecision;
        }

        public static bool Equals (Single x, Single y, Single pPrecision)
        {
            if(x != y)
            {
                // The relative test is skipped when either value is zero. In that case only the
                // absolute tolerance 1/pPrecision applies.
                if(x == 0 || y == 0 || !(Math.Abs(x - y) < Math.Abs(x)/pPrecision))
                {
                    return Math.Abs(x - y) < 1 / pPrecision;
                }
            }
            return true;
        }

        public static bool LessThan(Single x, Single y, Single pPrecision = 100000)
        {
            // This is true only when x is below y by more than |x|/pPrecision. When x is 0 it is
            // plain x < y.
            return x - y < -Math.Abs(x)/ pPrecision;
        }
        #endregion Constructors

        #region Inherited methods

        public override bool Equals (Single x, Single y)
        {
            return Equals (x, y, m_fPrecision);
        }

        public override Int32 GetHashCode (Single obj)
        {
            // Equality uses a tolerance, so values that compare equal may differ in any digit;
            // every value therefore gets the same hash code.
            return 0;
        }
        #endregion Inherited methods

        /// <summary>
        /// Denoise float.
        /// </summary>
        /// <returns>denoise</returns>
        /// <param name="x">float.</param>
        public static float Denoise (float x)
        {
            if (x == 0)
            {
                return 0f;
            }
            var pow = Math.Pow (10, Math.Floor (Math.Log10 (Math.Abs(x))) + 1 - 6d);
            return (float)(pow * Math.Truncate (x / (float)pow));
        }
    }      
}
