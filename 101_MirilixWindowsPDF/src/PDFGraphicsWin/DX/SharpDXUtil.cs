/*
 * Converts Direct2D raw rectangles and matrices, and packed ARGB integers, into the rectangle,
 * array and color types the drawing code uses, and computes the bounding rectangle of a point
 * array.
 */
using System;

using SharpDX.Mathematics.Interop;
using SharpDX;

using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    public static class SharpDXUtil
    {
        /// <summary>
        /// Bounds as Direct2D returns them (left, top, right, bottom) as a rectangle of position and size.
        /// </summary>
        public static RectangleF ToRectangleF(this RawRectangleF pRect)
        {
            // Width and height are differences of the edges, for example left 10 and right 30 give
            // width 20; reversed edges give a negative size.
            return new RectangleF(pRect.Left, pRect.Top, pRect.Right - pRect.Left, pRect.Bottom - pRect.Top);
        }

        /// <summary>
        /// The six elements of a Direct2D transform in the order M11, M12, M21, M22, M31, M32.
        /// </summary>
        public static float[] ToArray(this RawMatrix3x2 pMatrix)
        {
            return new float[] { pMatrix.M11, pMatrix.M12, pMatrix.M21, pMatrix.M22, pMatrix.M31, pMatrix.M32 };
        }

        /// <summary>
        /// Starts min and max at the first point and widens them over the rest. One point gives a
        /// zero-size rectangle at that point, and null or empty input gives RectangleF.Empty.
        /// Example: (1,5) and (4,2) give x 1, y 2, width 3, height 3.
        /// </summary>
        public static RectangleF GetBoundingRect(BBPointF[] points)
        {
            if (points == null || points.Length == 0)
            {
                return RectangleF.Empty;
            }

            Single minX = points[0].X;
            Single minY = points[0].Y;
            Single maxX = points[0].X;
            Single maxY = points[0].Y;

            for(int i= 1; i< points.Length; i++)
            {
                BBPointF point = points[i];
                if (minX > point.X)
                {
                    minX = point.X;
                }

                if (maxX < point.X)
                {
                    maxX = point.X;
                }

                if (minY > point.Y)
                {
                    minY = point.Y;
                }

                if (maxY < point.Y)
                {
                    maxY = point.Y;
                }
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);

        }
        
        internal static Color4 ColorFromInt32(Int32 argb)
        {
            // Each byte is masked with 0xFF and divided by 255, with alpha read from the top byte;
            // 0xFF00FF00 gives red 0, green 1, blue 0, alpha 1.
            return new Color4(((float)((argb >> 16) & 0xFF)) / 255.0f, ((float)((argb >> 8) & 0xFF)) / 255.0f, ((float)((argb >> 0) & 0xFF)) / 255.0f, ((float)((argb >> 24) & 0xFF)) / 255.0f);
        }
    }

}
