/*
 * Gives static tolerance-based equality for floats and doubles through two comparers that the
 * static constructor builds once. It also gives Denoise helpers that cut a value to 6 (float) or
 * 15 (double) significant digits by truncating toward zero.
 */
namespace Mirilix.Core.NORTEVEX
{
    using System;

    public static class FloatUtil
    {
        private static FloatComparer m_oFloatComparer;
        private static DoubleComparer m_oDoubleComparer;

        static FloatUtil()
        {
            m_oFloatComparer = new FloatComparer (1e6f);
            // The parameterless DoubleComparer copies DoubleComparer.Precision once at this point,
            // so later changes to that static field do not change how FloatUtil.Equals(double,
            // double) behaves.
            m_oDoubleComparer = new DoubleComparer ();
        }

        public static bool Equals (Single x, Single y)
        {
            return m_oFloatComparer.Equals (x, y);
        }


        public static bool Equals (Double x, Double y)
        {
            return m_oDoubleComparer.Equals (x, y);
        }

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
            // Example: x = 123.456789 gives floor(log10) = 2, so pow = 10^(2+1-6) = 0.001, and
            // truncating x/pow = 123456.789 gives 123.456.
            var pow = Math.Pow (10, Math.Floor (Math.Log10 (Math.Abs(x))) + 1 - 6d);
            return (float)(pow * Math.Truncate (x / (float)pow));
        }

        /// <summary>
        /// Denoise double.
        /// </summary>
        /// <returns>denoise</returns>
        /// <param name="x">double.</param>
        public static double Denoise (double x)
        {
            if (x == 0)
            {
                return 0f;
            }
            var pow = Math.Pow (10, Math.Floor (Math.Log10 (Math.Abs(x))) + 1 - 15d);
            return pow * Math.Truncate (x / pow);
        }
    }   
}
