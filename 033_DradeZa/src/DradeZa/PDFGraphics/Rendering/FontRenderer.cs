/*
 * Draws text by filling each character's glyph outline path and can build those outlines into a
 * single path or sum their widths. Every drawing overload flips the y-axis once before the loop,
 * then moves the transform horizontally by each character's width so the next glyph lands beside
 * the previous one. Afterwards the caller's transform is either restored or kept with the
 * accumulated advance.
 */
using System;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;

using Drawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering
{
    public class FontRenderer
    {
        /// <summary>
        /// Calls the full overload with the transform restored afterwards and left-to-right
        /// advance.
        /// </summary>
        public static void DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, String pString, int pSize)
        {
            DrawString(g, pFont, pBrush, pString, pSize, true, false);
        }

        /// <summary>
        /// With pRightToLeft, the move by a character's width happens before that glyph is drawn,
        /// so the text runs leftward from the starting point; otherwise it happens after drawing.
        /// </summary>
        public static void DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, String pString, int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Drawing2D.Matrix cOriginalMatrix = null;
            // Glyph outlines are drawn through this y-flip, so their y-axis is opposite to the
            // device's.
            Drawing2D.Matrix cFontMatrix = new Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            if (pResetMatrix)
                cOriginalMatrix = g.Transform;
            g.MultiplyTransform(cFontMatrix);

            foreach (var c in pString)
            {
                // The current transform is read fresh for each character so the advance builds on
                // all earlier ones.
                Drawing2D.Matrix cCharMatrix = g.Transform;
                if (pRightToLeft)
                {
                    cCharMatrix.Translate(-pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                GPGlyph cGlyf = (GPGlyph)pFont.GetGlyfFromWindows(c);
                g.FillPath(pBrush, cGlyf.GraphicsPath);
                if(!pRightToLeft)
                {
                    cCharMatrix.Translate(pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                cCharMatrix.Dispose();
            }

            // Without a reset, applying the flip a second time cancels the first because the
            // advances are horizontal only, so the transform keeps the string's total advance and
            // can serve as the start point for following text.
            if (pResetMatrix)
                g.Transform = cOriginalMatrix;
            else
                g.MultiplyTransform(cFontMatrix);
            cFontMatrix.Dispose();

        }

        /// <summary>
        /// Follows the same steps as the APDFGraphics overload, but draws on a
        /// System.Drawing.Graphics with a System.Drawing brush, and casts each glyph path to the
        /// GDI path type before filling it.
        /// </summary>
        public static void DrawString(Drawing.Graphics g, AFont pFont, Drawing.Brush pBrush, String pString, int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Drawing2D.Matrix cOriginalMatrix = null;
            Drawing2D.Matrix cFontMatrix = new Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            if (pResetMatrix)
                cOriginalMatrix = g.Transform;
            g.MultiplyTransform(cFontMatrix);

            foreach (var c in pString)
            {
                Drawing2D.Matrix cCharMatrix = g.Transform;
                if (pRightToLeft)
                {
                    cCharMatrix.Translate(-pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                GPGlyph cGlyf = (GPGlyph)pFont.GetGlyfFromWindows(c);
                g.FillPath(pBrush, (cGlyf.GraphicsPath as PDFGraphicsPathGDI));

                if(!pRightToLeft)
                {
                    cCharMatrix.Translate(pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                cCharMatrix.Dispose();
            }

            if (pResetMatrix)
                g.Transform = cOriginalMatrix;
            else
                g.MultiplyTransform(cFontMatrix);
            cFontMatrix.Dispose();

        }

        /// <summary>
        /// Each glyph is filled first and then outlined with pPen, so the outline is painted over
        /// the fill.
        /// </summary>
        public static void DrawString(APDFGraphics g, AFont pFont, IPDFBrush pBrush, IPDFPen pPen, String pString, int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Drawing2D.Matrix cOriginalMatrix = null;
            Drawing2D.Matrix cFontMatrix = new Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            if (pResetMatrix)
                cOriginalMatrix = g.Transform;
            g.MultiplyTransform(cFontMatrix);

            foreach (var c in pString)
            {
                Drawing2D.Matrix cCharMatrix = g.Transform;
                if (pRightToLeft)
                {
                    cCharMatrix.Translate(-pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                GPGlyph cGlyf = (GPGlyph)pFont.GetGlyfFromWindows(c);
                g.FillPath(pBrush, cGlyf.GraphicsPath);
                g.DrawPath(pPen, cGlyf.GraphicsPath);
                if (!pRightToLeft)
                {
                    cCharMatrix.Translate(pFont.GetWidthFromWindows(c), 0);
                    g.Transform = cCharMatrix;
                }
                cCharMatrix.Dispose();
            }

            if (pResetMatrix)
                g.Transform = cOriginalMatrix;
            else
                g.MultiplyTransform(cFontMatrix);
            cFontMatrix.Dispose();

        }

        /// <summary>
        /// Offsets are built into the path instead of a transform. For widths 10 and 12, "AB"
        /// places A at x 0 and B at x 10.
        /// </summary>
        public static IPDFGraphicsPath GetGraphicsPath(APDFGraphics pPDFGraphics, AFont pFont, String pString)
        {
            // With no graphics object, a GDI path is created directly.
            IPDFGraphicsPath cPath = (pPDFGraphics == null) ? new PDFGraphicsPathGDI() : pPDFGraphics.CreateGraphicsPath();
            float cWidth = 0;
            foreach (var c in pString)
            {
                GPGlyph cGlyf = (GPGlyph)pFont.GetGlyfFromWindows(c);
                // The glyph's path is cloned so the shared glyph outline stays untransformed.
                IPDFGraphicsPath cCharPath = cGlyf.GraphicsPath.Clone();
                // Glyphs with no points, such as a space, add nothing to the path, but their width
                // still moves the next character along.
                if (cCharPath.PointCount > 0)
                {
                    cCharPath.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, cWidth, 0));
                    cPath.AddPath(cCharPath, false);
                }
                
                float cCharWidth = pFont.GetWidthFromWindows(c);
                cWidth += cCharWidth;
            }
            return cPath;
        }

        /// <summary>
        /// Sums the per-character widths, so an empty string measures 0.
        /// </summary>
        public static float MeasureStringWidth(AFont pFont, String pString, int pPixelSize)
        {
            float cWidth = 0;
            foreach (var c in pString)
            {
                cWidth += pFont.GetWidthFromWindows(c);
            }
            return cWidth;
        }
        
    }
}
