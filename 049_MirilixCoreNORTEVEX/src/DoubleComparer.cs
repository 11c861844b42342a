namespace Mirilix.Core.NORTEVEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Double version of FloatComparer. Each instance keeps its own precision, so changing the
    /// static Precision later does not affect instances already built.
    /// </summary>
    public class DoubleComparer : EqualityComparer<Double>
    {
        /// <summary>
        /// The default precision 32.
        /// </summary>
        private const double DEFAULT_PRECISION_32 = 1e6;
        /// <summary>
        /// The default precision 64.
        /// </summary>
        private const double DEFAULT_PRECISION_64 = 1e11;

        /// <summary>
        /// Precision used to compute equality. IntPtr.Size == 4 ? 1e6 : 1e11
        /// </summary>
        public static Double Precision = IntPtr.Size == 4 ? 1e6 : 1e11;

        /// <summary>
        /// The precision to compare double value.
        /// </summary>
        private double m_dPrecision;

        #region Methods
        /// <summary>
        /// Equals the specified x, y and pPrecision.
        /// </summary>
        /// <returns>from double to double</returns>
        /// <param name="x">double value.</param>
        /// <param name="y">double value.</param>
        /// <param name="pPrecision">double value.</param>
        public static bool Equals (Double x, Double y, double pPrecision)
        {
            if (x != y)
            {
                // Values that are equal to within |x|/pPrecision return true. Otherwise, or when
                // either value is zero, the absolute bound decides. For example, with pPrecision
                // 1e6, 1000 and 1000.0005 are equal.
                if (x == 0 || y == 0 || !(Math.Abs (x - y) < Math.Abs (x) / pPrecision))
                {
                    return Math.Abs (x - y) < 1 / pPrecision;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether there is less than number.
        /// </summary>
        /// <returns><c>true</c> if this instance is less than the specified x y pPrecision; otherwise, <c>false</c>.</returns>
        /// <param name="x">double value.</param>
        /// <param name="y">double value.</param>
        public static bool LessThan(double x, double y)
        {
            // This overload uses the static Precision, not an instance precision.
            return x - y < -Math.Abs(x) / Precision;
        }

        /// <summary>
        /// Checks whether x is less than y with the specified pPrecision.
        /// </summary>
        /// <returns><c>true</c> if x is less than y; otherwise, <c>false</c>.</returns>
        /// <param name="x">double value.</param>
        /// <param name="y">double value.</param>
        /// <param name="pPrecision">double value.</param>
        public static bool LessThan(double x, double y, double pPrecision)
        {
            return x - y < -Math.Abs(x) / pPrecision;
        }

        /// <summary>
        /// Determines whether the specified x has y.
        /// </summary>
        /// <returns><c>true</c> if the specified x has y; otherwise, <c>false</c>.</returns>
        /// <param name="x">double value.</param>
        /// <param name="y">double value.</param>
        public override bool Equals (Double x, Double y)
        {
            return Equals (x, y, m_dPrecision);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        /// <param name="obj">double value.</param>
        public override Int32 GetHashCode (Double obj)
        {
            // Equals uses a tolerance that is not transitive, so every value hashes the same to
            // guarantee that equal values always hash the same.
            return 0;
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
        #endregion

        /// <summary>
        /// Copies the static Precision as it stands when the instance is built.
        /// </summary>
        public DoubleComparer()
        {
            m_dPrecision = Precision;
        }

        public DoubleComparer(double pPrecision)
        {
            m_dPrecision = pPrecision;
        }
    }
}
