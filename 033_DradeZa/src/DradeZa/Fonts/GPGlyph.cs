using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.Util;
using DradeZa.PDFTypes;
using Mirilix.Fonts;

namespace DradeZa.Fonts
{
    /// <summary>
    /// Implements a glyph for graphics rendering purpose.
    /// This version does not contain font information for clear separation
    /// </summary>
    internal class GPGlyph : IGlyphDrawable, IGlyph
    {
        /// <summary>
        /// An empty glyph
        /// </summary>
        public static readonly GPGlyph EMPTY_GLYPH;

        /// <summary>
        /// An empty glyph with an outline around it
        /// </summary>
        public static readonly GPGlyph EMPTY_GLYPH_BOX;

        /// <summary>
        /// Path for drawing the glyph
        /// </summary>
        private IPDFGraphicsPath m_GraphicsPath;
        
        /// <summary>
        /// Set to true when the GPGlyph has been disposed
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// For simulation italics
        /// </summary>
        private float iItalicAngle;

        /// <summary>
        /// static constructor. creates an empty glyph and an empty glyph box
        /// </summary>
        static GPGlyph()
        {
            // Both shared glyphs are built once for the whole process, and IsEmpty recognises them
            // by reference, so a clone of either is not treated as empty.
            EMPTY_GLYPH = new GPGlyph(new PDFGraphicsPathGDIDynamic());
            IPDFGraphicsPath path = new PDFGraphicsPathGDIDynamic();
            // The box is half a unit wide and one unit tall, starting at y = 1, in glyph space
            // before any text matrix is applied.
            path.AddRectangle(new RectangleF(0, 1, 0.5f, 1));
            EMPTY_GLYPH_BOX = new GPGlyph(path);
        }

        /// <summary>
        /// Checks to determine whether a glyph is to be considered empty.
        /// </summary>
        /// <param name="pGlyph">Glyph to be checked</param>
        /// <returns>True if the glyph is empty or null otherwise false.</returns>
        public static bool IsEmpty(IGlyph pGlyph)
        {
            if (pGlyph == null) return true;
            // Compares references only; a fresh glyph whose path has no points still counts as
            // non-empty here.
            if (pGlyph == EMPTY_GLYPH) return true;
            if (pGlyph == EMPTY_GLYPH_BOX) return true;
            return false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pGraphicsPath">Glyph drawing path</param>
        public GPGlyph(IPDFGraphicsPath pGraphicsPath)
        {
            m_GraphicsPath = pGraphicsPath;
            iItalicAngle = 0;
            disposed = false;
            CenterGlyph = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pGraphicsPath"></param>
        /// <param name="pItalicAngle"></param>
        public GPGlyph(IPDFGraphicsPath pGraphicsPath, float pItalicAngle)
        {
            m_GraphicsPath = pGraphicsPath;
            iItalicAngle = pItalicAngle;
            // Skews the path in place, so a path passed to this constructor is changed for every
            // other holder of that same path object.
            SetupItalics();
            disposed = false;
            CenterGlyph = false;
        }

        /// <summary>
        /// Get the glyph path
        /// </summary>
        public IPDFGraphicsPath GraphicsPath
        {
            get { return m_GraphicsPath; }
        }

        /// <summary>
        /// Setup the graphic paths for italic simulation
        /// </summary>
        private void SetupItalics()
        {
            // italic simulation
            if (iItalicAngle != 0f)
            {
                // The matrix shears x by y: for 12 degrees, tan(-12°) is about -0.2126, so a point
                // at height 1 moves about 0.21 units sideways.
                float angle = (float) (-iItalicAngle*System.Math.PI/180);
                var im = new Matrix(1, 0, (float) System.Math.Tan(angle), 1, 0, 0);
                m_GraphicsPath.Transform(im);
                im.Dispose();
            }
        }


        /// <summary>
        /// Get a scaling factors for converting points to pixels
        /// </summary>
        /// <param name="pGraphics">Graphics</param>
        /// <param name="pTextMatrix">Current text matrix</param>
        /// <returns></returns>
        private float getScale(APDFGraphics pGraphics, Matrix pTextMatrix)
        {
            // The stroke divisor combines the scale of the caller's matrix and of the text state
            // matrix, so line width stays the same in page units whatever the font size.
            Matrix tm = pGraphics.CurrentTextState.TextTransformationMatrix;

            float axisScale = GraphicUtil.GetScale(pTextMatrix);
            float textScale = GraphicUtil.GetScale(tm);

            var finalScale = axisScale * textScale;
            // A zero product would make the line width infinite when divided, so it falls back to
            // 1, which leaves the width unscaled.
            if (PDFNumber.Compare(finalScale, 0f) == 0)
                finalScale = 1;
            return finalScale;
        }

        /// <summary>
        /// Draw the glyph on the graphics pages
        /// </summary>
        /// <param name="pGraphics">Graphics</param>
        /// <param name="pTMOffset">Text matrix translation offset</param>
        /// <param name="pTextMatrix">Current text matrix</param>
        /// <param name="pMode">Text rendering mode</param>
        /// <param name="pDim">Set to true to dim each pixel in the glyph when clipping/clipped mode is used.
        /// This is for "Unindexed PDF files"</param>
        public void Draw(APDFGraphics pGraphics, float pTMOffset, Matrix pTextMatrix, int pMode, bool pDim)
        {
            APDFGraphics graphics = pGraphics; // Rename to lower case we can access directly
            if (disposed)
            {
                System.Windows.Forms.MessageBox.Show(
                    Mirilix.Properties.Resources.ErrMsgAttemptingToUseGlyphThatwasDisposed);
                return;
            }
            // Locks on the path object itself because Clone can share paths between threads that
            // draw the same glyph.
            lock (m_GraphicsPath)
            {
                // Modes 3 (invisible) and any value above 7 match no case and draw nothing.
                switch (pMode)
                {
                    case 0: // Fill text
                        graphics.FillPath(m_GraphicsPath);
                        break;

                    case 1: // Stroke text
                        {
                            // The original width is saved and restored after drawing so the scaled
                            // width does not carry over to later graphics operations.
                            float linewidth = graphics.LineWidth;
                            float scale = getScale(graphics, pTextMatrix);
                            // For example, a width of 1 with a combined scale of 12 gives 1/12,
                            // which becomes 1 again after the text transform enlarges it by 12.
                            graphics.LineWidth = linewidth/scale;
                            graphics.DrawPath(m_GraphicsPath);
                            graphics.LineWidth = linewidth;
                        }
                        break;

                    case 2: // Both Fill/Stroke text
                        {
                            float linewidth = graphics.LineWidth;
                            float scale = getScale(graphics, pTextMatrix);
                            graphics.LineWidth = linewidth/scale;
                            graphics.FillPath(m_GraphicsPath);
                            graphics.DrawPath(m_GraphicsPath);
                            graphics.LineWidth = linewidth;
                        }
                        break;

                    // Modes 4 to 6 paint the glyph first and then add it to the clip path; mode 7
                    // only clips.
                    case 4: // Add true outlines to clip mode
                        graphics.FillPath(m_GraphicsPath);
                        addClipPath(graphics, pTMOffset, pTextMatrix);
                        break;

                    case 5: // Add stroke outlines to clip mode
                        {
                            float linewidth = graphics.LineWidth;
                            float scale = getScale(graphics, pTextMatrix);
                            graphics.LineWidth = linewidth/scale;
                            graphics.DrawPath(m_GraphicsPath);
                            graphics.LineWidth = linewidth;
                            addClipPath(graphics, pTMOffset, pTextMatrix);
                        }
                        break;

                    case 6: // Add 'true outline + stroke outline' to clip mode
                        {
                            float linewidth = graphics.LineWidth;
                            float scale = getScale(graphics, pTextMatrix);
                            graphics.LineWidth = linewidth/scale;
                            graphics.FillPath(m_GraphicsPath);
                            graphics.DrawPath(m_GraphicsPath);
                            graphics.LineWidth = linewidth;
                            addClipPath(graphics, pTMOffset, pTextMatrix);
                        }
                        break;
                    case 7: // Just add path to clip mode
                        addClipPath(graphics, pTMOffset, pTextMatrix);
                        break;
                }
                
            }
        }

        /// <summary>
        /// Add glyph path to the clipping path
        /// </summary>
        /// <param name="graphics">Graphics object</param>
        /// <param name="tmOffset">Horizontal translation offset</param>
        /// <param name="textMatrix">Current text matrix</param>
        private void addClipPath(APDFGraphics graphics, float tmOffset, Matrix textMatrix)
        {
            // create clipping path if none is yet created for this text
            if (graphics.CurrentTextState.ClippingPath == null)
            {
                // The clip path gathers every glyph of the current text object, so it is created
                // once and then added to.
                graphics.CurrentTextState.ClippingPath = graphics.CreateGraphicsPath();
            }
            // A path with no points adds nothing, which leaves a created but empty clipping path
            // for blank glyphs.
            if (m_GraphicsPath.PointCount > 0)
            {
                // create a clone of the current glyph path
                IPDFGraphicsPath textPath = m_GraphicsPath.Clone();
                // the clipping path will need text transformation
                Matrix clipMatrix = graphics.CurrentTextState.TextTransformationMatrix.Clone();
                // The offset is applied in text space before the matrix, so it moves the glyph
                // along the text baseline.
                clipMatrix.Translate(tmOffset, 0);  // add kerning offset
                textPath.Transform(clipMatrix);     // convert text to user space
                // The order matters: the text state matrix comes first, then the caller's matrix,
                // which matches how the glyph is placed when drawn.
                textPath.Transform(textMatrix);     // convert user space to page space
                graphics.CurrentTextState.ClippingPath.AddPath(textPath, false);
                clipMatrix.Dispose();
                textPath.Dispose();
            }
        }

        #region IGlyph Implementation

        /// <summary>
        /// Create a copy of the glyph
        /// </summary>
        /// <returns></returns>
        public IGlyph Clone()
        {
            // The clone has italic angle 0 and CenterGlyph false; the path is already skewed, so
            // the slant is kept without being applied twice.
            return new GPGlyph(m_GraphicsPath.Clone());
        }

        /// <summary>
        /// Dispose the glpyh
        /// </summary>
        public void Dispose()
        {
            // Disposing one of the shared empty glyphs would break it for all later users, since
            // Draw then shows an error and returns.
            m_GraphicsPath.Dispose();
            disposed = true;
        }

        /// <summary>
        /// CenterGlyph flag
        /// </summary>
        public bool CenterGlyph { get; set; }

        #endregion
    }
}
