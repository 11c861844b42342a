/*
 * Draws and measures text one glyph at a time by moving the graphics transform. Each DrawString
 * variant flips the y axis. For every character it fetches the font's glyph, draws it and shifts
 * the transform by the character's advance width: to the right after drawing, or for right-to-left
 * text, to the left before drawing. Afterwards the transform is either restored or left at the end
 * of the text. The font-run variant chains these calls for text split over several fonts, and the
 * measuring and truncation helpers add up the same per-character widths without drawing.
 */
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
    public class FontRenderer
    {
        public static BBRectangleF DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, string pString, int pSize)
        {
            // Draws left to right and leaves the transform as it was.
            return DrawString(g, pFont, pBrush, pString, pSize, true, false);
        }

        public static BBRectangleF DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, string pString, int pSize,
            bool pResetMatrix, bool pRightToLeft)
        {
            var originalMatrix = g.Transform;
            // Negates y. Applying it a second time gives the identity, so the non-reset branch at
            // the end undoes the flip while keeping the accumulated advance.
            var flippedMatrix = new BBMatrix(1, 0, 0, -1, 0, 0);
            g.MultiplyTransform(flippedMatrix);

            // The returned box is built from transform offsets: x spans from the start offset to
            // the pen position after the last glyph, and y starts at OffsetY - pSize with a height
            // of pSize.
            float minX = g.Transform.OffsetX, maxX = g.Transform.OffsetX;
            float minY = g.Transform.OffsetY - pSize;

            foreach (var chr in pString)
            {
                var matrix = g.Transform;

                // For right-to-left text the pen moves left before the glyph is drawn, so each
                // glyph lands left of the previous one, and maxX tracks the leftmost position
                // reached.
                if (pRightToLeft)
                {
                    matrix.Translate(-pFont.GetWidthFromWindows(chr), 0);
                    g.Transform = matrix;

                    maxX = matrix.OffsetX;
                }

                var glyf = (PDFGlyph) pFont.GetGlyfFromWindows(chr, false);
                glyf.Draw(g, pBrush);

                // For left-to-right text the advance comes after drawing, and minX tracks the
                // pen's final position.
                if (!pRightToLeft)
                {
                    matrix.Translate(pFont.GetWidthFromWindows(chr), 0);
                    g.Transform = matrix;

                    minX = matrix.OffsetX;
                }
            }

            if (pResetMatrix)
                g.Transform = originalMatrix;
            else
                g.MultiplyTransform(flippedMatrix);

            // In both directions the smaller x comes first and the width is positive. For two
            // left-to-right glyphs of advance 5 from offset 0 under an unscaled transform, maxX
            // stays 0 and minX ends at 10, giving (0, -size, 10, size).
            return new BBRectangleF(maxX, minY, minX - maxX, pSize);
        }

        public static void DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, IPDFPen pPen, string pString,
            int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            var originalMatrix = g.Transform;
            var flippedMatrix = new BBMatrix(1, 0, 0, -1, 0, 0);
            g.MultiplyTransform(flippedMatrix);

            foreach (var chr in pString)
            {
                var matrix = g.Transform;

                if (pRightToLeft)
                {
                    matrix.Translate(-pFont.GetWidthFromWindows(chr), 0);
                    g.Transform = matrix;
                }

                var glyf = (PDFGlyph) pFont.GetGlyfFromWindows(chr, false);
                glyf.Draw(g, pBrush, pPen);

                if (!pRightToLeft)
                {
                    matrix.Translate(pFont.GetWidthFromWindows(chr), 0);
                    g.Transform = matrix;
                }
            }

            if (pResetMatrix)
                g.Transform = originalMatrix;
            else
                g.MultiplyTransform(flippedMatrix);
        }

        /// <summary>
        /// Draws each font run with a reset transform, then moves the transform by the run's
        /// measured width so the next run starts where this one ended; the original transform is
        /// put back at the end.
        /// </summary>
        public static void DrawString(APDFGraphics g, IPDFBrush brush, FontMappedString stringWithFonts, int size)
        {
            var originalMatrix = g.Transform;

            foreach (var fontRun in stringWithFonts.FontRuns)
            {
                DrawString(g, fontRun.Font.Font, brush, fontRun.Text, size, true, false);
                var w = stringWithFonts.Substring(fontRun.Index, fontRun.Text.Length).MeasureWidth();
                var m = g.Transform;
                m.Translate(w, 0);
                g.Transform = m;
            }

            g.Transform = originalMatrix;
        }

        /// <summary>
        /// Sums unscaled advance widths; callers multiply by the font size, as the truncation
        /// method does.
        /// </summary>
        public static float MeasureStringWidth(AFont pFont, string pString, int pPixelSize)
        {
            float width = 0;

            foreach (var chr in pString)
            {
                width += pFont.GetWidthFromWindows(chr);
            }

            return width;
        }

        /// <summary>
        /// Truncates the string in the middle using ellipses.
        /// This will typically be faster than measuring the width of strings of increasing size
        /// (algorithm is O(n))
        /// </summary>
        /// <param name="pFont">The font.</param>
        /// <param name="pFontSize">Size of the font.</param>
        /// <param name="pString">The string.</param>
        /// <param name="pMaxWidth">Width of the maximum.</param>
        /// <param name="pNewStringWidth">The new width of the output string, scaled by the font size.</param>
        public static string TruncateStringMiddleBasedOnMaxWidth(AFont pFont, float pFontSize, string pString,
            float pMaxWidth, out float pNewStringWidth)
        {
            // Widths from the font are scaled by pFontSize here and below, so they are compared
            // with pMaxWidth in the same scaled units.
            float width = MeasureStringWidth(pFont, pString, (int) pFontSize) * pFontSize;
            if (pString.Length == 0 || width <= pMaxWidth)
            {
                pNewStringWidth = width;
                return pString;
            }
            width = 0;

            int fromLeft = 0;
            int fromRight = pString.Length;
            width += pFont.GetWidthFromWindows(0x2e) * pFontSize * 3; // account for the ellipses width
            // Takes characters alternately from the left and right ends until the next one would
            // reach pMaxWidth. With every character and the period 1 wide, size 1 and a maximum of
            // 8, "abcdefghij" starts at 3 and takes a, j, b and i to reach 7. It stops at c and
            // returns "ab...ij" with a width of 7.
            while (fromLeft < fromRight)
            {
                if (width >= pMaxWidth)
                {
                    break;
                }
                var leftWidth = pFont.GetWidthFromWindows((int) pString[fromLeft])*pFontSize;
                var rightWidth = pFont.GetWidthFromWindows((int) pString[fromRight - 1])*pFontSize;
                // Each check uses >=, so the result stays narrower than pMaxWidth. If the ellipsis
                // alone reaches the limit, the loop exits at once and the result is just "..."
                // with the ellipsis width.
                if (width + leftWidth >= pMaxWidth)
                    break;
                width += leftWidth;
                fromLeft++;

                if (width + rightWidth >= pMaxWidth)
                    break;
                width += rightWidth;
                fromRight--;
            }

            var sb = new StringBuilder();
            sb.Append(pString.Substring(0, fromLeft));
            sb.Append("...");
            sb.Append(pString.Substring(fromRight, pString.Length - fromRight));
            pNewStringWidth = width;
            return sb.ToString();
        }
    }
}
