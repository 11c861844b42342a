using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Tokenizer;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing;
namespace DradeZa.Fonts
{
    /// <summary>
    /// Base font abstract class for all supported fonts.
    /// </summary>
    public abstract class AFont
    {
        /// <summary>
        /// Returns the width, in 1000 units, of a glyf at the passed in pCode.
        /// </summary>
        /// <param name="pCode">The glyph code (usually a character) to get the width of.</param>
        /// <returns>The width, in 1000 units, of a glyf at the passed in pCode. This value is always a whole number between 0 and 1000.</returns>
        public abstract float GetWidth(int pCode);

        internal abstract float GetWidth(AEncoding pEncoding, int pCode);

        /// <summary>
        /// Closes the font, releasing any system resources that are associated with it.
        /// </summary>
        public abstract void Close();

        internal abstract AEncoding BuildEncoding(Document pDoc, PDFFont pPDFFont);

        /// <summary>
        /// Applies a series of adjustments that are designed to keep the width of the glyph as precise as possible.
        /// </summary>
        /// <param name="pWidth">The raw width of the glyph.</param>
        /// <returns>An adjusted width.</returns>
        public abstract float AdjustWidth(float pWidth);

        internal abstract FontItem.AFontItem GetFontMatchItem(string pFileName, DateTime pTimeStamp);

        /// <summary>
        /// The base font cannot be embedded; it reports Failure and returns null unless a subclass
        /// overrides this.
        /// </summary>
        internal virtual PDFFont BuildFont(Document pDoc, DocObject pDocObject,  bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
        {
            pStatus = PDFFont.FontEmbedStatusEnu.Failure;
            return null;
        }

        /// <summary>
        /// Returns the width, in 1000 units, of a glyf at the passed in pCode. 
        /// This function always uses the code page 65001 for glyph mapping. 
        /// If the glyph at the passed in code does not exist in code page 65001
        /// this function will return the value specified in the notdef glyph.
        /// </summary>
        /// <param name="pCode">The glyph code (usually a character) to get the width of.</param>
        /// <returns>The width, in 1000 units, of a glyf at the passed in pCode. This value is always a whole number between 0 and 1000.</returns>
        public virtual float GetWidthFromWindows(int pCode)
        {
            // The base version does no code page mapping and defers to GetWidth; subclasses
            // override it to map through Windows glyph lookup.
            return GetWidth(pCode);
        }

        /// <summary>
        /// False means the base font cannot map CIDs directly to glyph indices.
        /// </summary>
        internal virtual bool SupportsCIDToGID { get { return false; } }

        /// <summary>
        /// The base font has no outlines; every GetGlyf overload ends here or in the encoding
        /// version and returns null unless overridden.
        /// </summary>
        internal virtual IGlyph GetGlyf(int pCode, bool pCID)
        {
            return null;
        }

        internal virtual IGlyph GetGlyf(int pCode)
        {
            return GetGlyf(pCode, false);
        }

        /// <summary>
        /// The desired width is ignored in the base class.
        /// </summary>
        internal virtual IGlyph GetGlyf(int pCode, float pDesiredWidth)
        {
            return GetGlyf(pCode, false);
        }

        internal virtual IGlyph GetGlyf(AEncoding pEncoding, int pCode, bool pCID)
        {
            return null;
        }

        internal virtual IGlyph GetGlyf(AEncoding pEncoding, int pCode)
        {
            return GetGlyf(pEncoding, pCode, false);
        }

        /// <summary>
        /// The desired width is ignored in the base class.
        /// </summary>
        internal virtual IGlyph GetGlyf(AEncoding pEncoding, int pCode, float pDesiredWidth)
        {
            return GetGlyf(pEncoding, pCode, false);
        }

        internal virtual IGlyph GetGlyfFromWindows(int pCode)
        {
            return GetGlyf(pCode);
        }

        /// <summary>
        /// This function can be used to determine if the font has sufficient permissions to allow it to be re-embedded in another PDF.
        /// </summary>
        /// <returns>
        /// True if the font can be re-embedded. False otherwise.
        /// </returns>
        public virtual bool CanEditableEmbed { get { return false; } }

        /// <summary>
        /// This function returns the vertical location from the base line, as a percentage of the line height,
        /// that an underline should be drawn at.
        /// </summary>
        /// <returns>Vertical location as a percentage of the height. Usually a negative value.</returns>
        public virtual float UnderlinePosition { get { return -0.15f; } }

        internal virtual PDFFont.FontByteStyleEnu GetByteStyle(AEncoding pEncoding)
        {
            // By default every code is treated as a single byte.
            return PDFFont.FontByteStyleEnu.One;
        }

        internal virtual bool TestVariableByteCode(AEncoding pEncoding, int pCode, int pLength)
        {
            // The base font accepts any code of any length as valid.
            return true;
        }

        /// <summary>
        /// Disposes any memory that is associated with this font.
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// This function is used to update a particular PDF Object with the system font
        /// used for a match. 
        /// </summary>
        /// <param name="pDocObject">The PDF object that will be updated.</param>
        public virtual void UpdateDocObject(DocObject pDocObject)
        {

        }

        #region GDI Wrapper Functions

        /// <summary>
        /// Draws the specified text at the specified location with the specified Brush and Font objects.
        /// Please note, the passed in Graphics object will use a inverted Y axis.
        /// </summary>
        /// <param name="g">Graphics object used for rendering.</param>
        /// <param name="pBrush">Brush that determines the color of the string.</param>
        /// <param name="pString">	String to draw. </param>
        public void DrawString(DradeZa.PDFGraphics.Rendering.APDFGraphics g, Brush pBrush, string pString,int pSize)
        {
            DrawString(g, pBrush, pString,pSize,true,false);
        }

        /// <summary>
        /// Draws the specified text at the specified location with the specified Brush and Font objects.
        /// Please note, the passed in Graphics object will use a inverted Y axis.
        /// </summary>
        /// <param name="g">Graphics object used for rendering.</param>
        /// <param name="pBrush">The brush to use to fill in the specified text.</param>
        /// <param name="pString">The text to render using this font.</param>
        /// <param name="pSize">The size of the text.</param>
        /// <param name="pResetMatrix">True if Graphics is should only be adjusted at the start and end of the function. False otherwise.</param>
        /// <param name="pRightToLeft">True if rendering text that should be drawn from right to left. (pResetMatrix true only)</param>
        public void DrawString(APDFGraphics g, Brush pBrush, string pString,int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Matrix prior = null;
            // The flip matrix negates Y so glyph outlines, which are built with Y pointing up,
            // render upright on a device whose Y points down.
            Matrix flip = new Matrix(1, 0, 0, -1, 0, 0);

            if (pResetMatrix == true)
            {
                 prior = g.Transform;
            }
            g.MultiplyTransform(flip);
            foreach (char code in pString)
            {
                // Graphics.Transform returns a copy, so the translated matrix must be assigned
                // back to take effect; each glyph advances from the transform left by the previous
                // one.
                Matrix start = g.Transform;
                if (pRightToLeft == true)
                {
                    // Right-to-left moves back by the glyph width before filling, so each glyph
                    // occupies the space to the left of the current pen position.
                    start.Translate(-GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                // The cast assumes GetGlyfFromWindows returns a GPGlyph; the base GetGlyf returns
                // null, so a subclass must override it or this line throws.
                GPGlyph a =(GPGlyph) GetGlyfFromWindows(code);
                // pSize is not applied here; the path is filled in the glyph's own units, so any
                // scaling must already be in the graphics transform.
                g.FillPath(pBrush, a.GraphicsPath);
                if (pRightToLeft == false)
                {
                    start.Translate(GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                start.Dispose();
            }
            if (pResetMatrix == true)
            {
                // Restoring the saved transform discards both the flip and every glyph advance, so
                // the caller's origin is unchanged.
                g.Transform = prior;
                prior.Dispose();
            }
            else
            {
                // Without a saved matrix, multiplying by the flip a second time cancels the first
                // flip, since the flip is its own inverse, leaving the accumulated glyph advances
                // applied to the caller's transform.
                g.MultiplyTransform(flip);
            }
            flip.Dispose();
        }

        /// <summary>
        /// Draws the specified text at the specified location with the specified Brush and Font objects.
        /// Please note, the passed in Graphics object will use a inverted Y axis.
        /// </summary>
        /// <param name="g">Graphics object used for rendering.</param>
        /// <param name="pBrush">The brush to use to fill in the specified text.</param>
        /// <param name="pString">The text to render using this font.</param>
        /// <param name="pSize">The size of the text.</param>
        /// <param name="pResetMatrix">True if Graphics is should only be adjusted at the start and end of the function. False otherwise.</param>
        /// <param name="pRightToLeft">True if rendering text that should be drawn from right to left. (pResetMatrix true only)</param>
        public void DrawString(Graphics g, Brush pBrush, string pString, int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Matrix prior = null;
            Matrix flip = new Matrix(1, 0, 0, -1, 0, 0);

            if (pResetMatrix == true)
            {
                prior = g.Transform;
            }
            g.MultiplyTransform(flip);
            foreach (char code in pString)
            {
                Matrix start = g.Transform;
                if (pRightToLeft == true)
                {
                    // Same right-to-left step as the APDFGraphics overload: move left by the
                    // width, then fill at the new origin.
                    start.Translate(-GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                GPGlyph a = (GPGlyph)GetGlyfFromWindows(code);
                g.FillPath(pBrush, a.GraphicsPath);
                if (pRightToLeft == false)
                {
                    start.Translate(GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                start.Dispose();
            }
            if (pResetMatrix == true)
            {
                g.Transform = prior;
                prior.Dispose();
            }
            else
            {
                // Flipping again undoes the first flip and keeps the advances, so successive calls
                // continue where this text ended.
                g.MultiplyTransform(flip);
            }
            flip.Dispose();
        }

        /// <summary>
        /// Draws the specified text at the specified location with the specified Brush, Pen and Font objects.
        /// Please note, the passed in Graphics object will use a inverted Y axis.
        /// </summary>
        /// <param name="g">Graphics object used for rendering.</param>
        /// <param name="pBrush">The brush to use to fill in the text string.</param>
        /// <param name="pPen">Pen the Pen to use to stroke in the text string. Use null if the text string do not need to be stroked.</param>
        /// <param name="pString">The text to render using this font.</param>
        /// <param name="pSize">	The size of the text.</param>
        /// <param name="pResetMatrix">True if Graphics is should only be adjusted at the start and end of the function. False otherwise.</param>
        /// <param name="pRightToLeft">True if rendering text that should be drawn from right to left. (pResetMatrix true only)</param>
        public void DrawString(APDFGraphics g, Brush pBrush, Pen pPen, string pString, int pSize, bool pResetMatrix, bool pRightToLeft)
        {
            Matrix prior = null;
            Matrix flip = new Matrix(1, 0, 0, -1, 0, 0);

            if (pResetMatrix == true)
            {
                prior = g.Transform;
            }
            g.MultiplyTransform(flip);
            foreach (char code in pString)
            {
                Matrix start = g.Transform;
                if (pRightToLeft == true)
                {
                    start.Translate(-GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                GPGlyph a = (GPGlyph)GetGlyfFromWindows(code);
                g.FillPath(pBrush, a.GraphicsPath);
                // The outline is stroked after the fill so it lies on top of the filled glyph.
                g.DrawPath(pPen, a.GraphicsPath);
                if (pRightToLeft == false)
                {
                    start.Translate(GetWidthFromWindows(code), 0);
                    g.Transform = start;
                }
                start.Dispose();
            }

            if (pResetMatrix == true)
            {
                g.Transform = prior;
                prior.Dispose();
            }
            else
            {
                // Second flip cancels the first; the caller's transform keeps the horizontal
                // advance of the drawn text.
                g.MultiplyTransform(flip);
            }
            flip.Dispose();
        }

        /// <summary>
        /// This function gets the graphics path for the specified string. The path returned has the Y axis inverted.
        /// </summary>
        /// <param name="pString">The string fo rwhich to return a GraphicsPath for.</param>
        /// <returns>GraphicsPath instance which can be used to create clipping regions or just draw a non-editable text.</returns>
        public GraphicsPath GetGraphicsPath(string pString)
        {
            GraphicsPath graph = new GraphicsPath();
            float x = 0;
            foreach (char code in pString)
            {
                GPGlyph a =(GPGlyph) GetGlyfFromWindows(code);
                // The glyph path is cloned because Transform changes a path in place, and the
                // glyph's own path must stay untransformed for later use.
                GraphicsPath path = a.GraphicsPath.Clone() as GraphicsPath;
                // Glyphs with no outline, such as a space, add no figure but still advance x
                // below.
                if (path.PointCount > 0)
                {
                    // Negates Y and shifts by the running advance; for widths 500 then 600, the
                    // third glyph starts at x = 1100.
                    using (Matrix m = new Matrix(1, 0, 0, -1, x, 0))
                    {
                        path.Transform(m);
                    }
                    // Passing false keeps each glyph as its own figure instead of joining it to
                    // the previous one.
                    graph.AddPath(path, false);
                }
                float width = GetWidthFromWindows(code);
                x += width;
                path.Dispose();
            }
            return graph;
        }

        /// <summary>
        /// Measures the width of the specified strings. The measured width is a summation of all the glyph widths used for text.
        /// </summary>
        /// <param name="pString">The string to measure the width of.</param>
        /// <param name="pPixelSize">The Pixel size at which to measure this string at.</param>
        /// <returns>Returns the width of a string.</returns>
        public float MeasureStringWidth(string pString, int pPixelSize)
        {
            float x = 0;
            foreach (char code in pString)
            {
                // pPixelSize is not used; the result is the plain sum of glyph widths in font
                // units, so "AB" with widths 600 and 700 measures 1300.
                x += GetWidthFromWindows(code);
            }
            return x;
        }

        #endregion
    }
}
