using System;
using Autodesk.Revit.DB;

namespace CalvoNia.Utils
{
    /// <summary>
    /// Geometry helpers for the sheets' views.
    /// </summary>
    public static class GeomUtil
    {
        /// <summary>
        /// The turn of a viewport on its sheet as an angle about Z, counterclockwise positive: a quarter
        /// turn clockwise is -PI/2, counterclockwise +PI/2, none 0.
        /// </summary>
        public static double GetViewPortRotationAngleInRadians(ViewportRotation rotation)
        {
            switch (rotation)
            {
                case ViewportRotation.Clockwise:
                    return -Math.PI / 2;
                case ViewportRotation.Counterclockwise:
                    return Math.PI / 2;
                default:
                    return 0;
            }
        }
    }
}
