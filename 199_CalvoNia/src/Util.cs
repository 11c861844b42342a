using System;

namespace CalvoNia
{
    /// <summary>
    /// Unit conversions of Revit's internal lengths, which are in feet.
    /// </summary>
    internal static class Util
    {
        private const double MillimetresPerFoot = 304.8;

        /// <summary>
        /// Feet to whole millimetres, rounded to the nearest.
        /// </summary>
        public static int ConvertFeetToMillimetres(double feet)
        {
            return (int)Math.Round(feet * MillimetresPerFoot, MidpointRounding.AwayFromZero);
        }
    }
}
