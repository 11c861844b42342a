using System;

namespace ElementOutline
{
    /// <summary>
    /// Number comparisons with a tolerance.
    /// </summary>
    public static class Util
    {
        private const double Eps = 1.0e-9;

        public static bool IsEqual(double a, double b, double tolerance = Eps)
        {
            return Math.Abs(b - a) < tolerance;
        }
    }
}
