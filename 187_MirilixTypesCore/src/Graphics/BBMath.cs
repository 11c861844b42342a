using System;

namespace Mirilix.Core.Graphics
{
    /// <summary>
    /// Written here because it stands nowhere in the tree: the callers name
    /// Mirilix.Core.Graphics.BBMath (part 227), which has no such class yet. Only the members this
    /// part calls. Internal, so it gives way to 227's class once that part has one (then drop this file).
    /// </summary>
    internal static class BBMath
    {
        /// <summary>The greatest common divisor of two whole numbers held as doubles (Euclid).</summary>
        public static double Gcd(double a, double b)
        {
            a = Math.Abs(a);
            b = Math.Abs(b);
            while (b != 0)
            {
                double t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        /// <summary>True when the two values differ by no more than epsilon.</summary>
        public static bool Equals(double a, double b, double epsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }
    }
}
