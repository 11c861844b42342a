/*
 * Holds one measured piece of a line, its length and its points, which DashComponent reads as one
 * point for a line or three for a curve.
 */
using System.Drawing;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Components
{
    internal class LineRunLengthItem
    {
        private float mLength; 
        private PointF[] mPoints; 

        public LineRunLengthItem(float pLength, PointF[] pPoints)
        {
            this.Length = pLength;
            this.Points = pPoints;
        }

        public float Length
        {
            get { return mLength; }
            private set { mLength = value; }
        }

        public PointF[] Points
        {
            get { return mPoints; }
            private set { mPoints = value; }
        }

        public PointF LastPoint
        {
            // Needs at least one point; an empty array throws here.
            get { return Points[Points.Length - 1]; }
        }
    }
}
