/*
 * Holds one line segment as two end points in four floats, built from raw coordinates or from two
 * BBPointF values, and printed as both points joined by " : ".
 */
using Mirilix.Core.Graphics;
using System.Runtime.InteropServices;

namespace DradeZa.Measurement.Vector
{
    /// <summary>
    /// Explicit offsets pin the four floats at 0, 4, 8 and 12 with no padding, so the struct is 16
    /// bytes laid out X1, Y1, X2, Y2.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct PDFLineSegment
    {
        /* Public */
        #region Public Fields

        [FieldOffset(0)]
        public float X1;
        [FieldOffset(4)]
        public float Y1;
        [FieldOffset(8)]
        public float X2;
        [FieldOffset(12)]
        public float Y2;

        #endregion Public Fields

        /* Public */
        #region Public Constructors

        public PDFLineSegment(float x1, float y1, float x2, float y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public PDFLineSegment (BBPointF p1, BBPointF p2)
        {
            X1 = p1.X;
            Y1 = p1.Y;
            X2 = p2.X;
            Y2 = p2.Y;
        }

        #endregion Public Constructors

        #region Public Methods

        public override string ToString()
        {
            BBPointF p1 = new BBPointF(X1, Y1);
            BBPointF p2 = new BBPointF(X2, Y2);

            return p1.ToString() + " : " + p2.ToString();
        }

        #endregion Public Methods
    }
}
