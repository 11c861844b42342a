using System;

using SharpDX.Mathematics.Interop;
using SharpDX;

using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    public static class SharpDXUtil
    {
        public static RectangleF GetBoundingRect(BBPointF[] points)
        {
            // Null or empty input yields an empty rectangle instead of throwing.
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

            // A single point, or collinear points, give zero width or height. For example (1,5),
            // (4,2) gives x 1, y 2, width 3, height 3.
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);

        }
        
        internal static Color4 ColorFromInt32(Int32 argb)
        {
            // Same channel layout as the pen's conversion, but masked and divided by 255; for
            // example 0xFF0000FF becomes opaque blue (0, 0, 1, 1).
            return new Color4(((float)((argb >> 16) & 0xFF)) / 255.0f, ((float)((argb >> 8) & 0xFF)) / 255.0f, ((float)((argb >> 0) & 0xFF)) / 255.0f, ((float)((argb >> 24) & 0xFF)) / 255.0f);
        }
    }

}
