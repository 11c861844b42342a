using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Lib;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.RichText.Renderers
{
    ///<summary>
    ///This class is used to render rich text on a graphics device.
    ///</summary>
    public class DeviceRTRenderer
        : ARTRenderer
    {
        private APDFGraphics m_oGraphics;
        private Color m_oFillColor;
        private Color m_oStrokeColor;
        private float m_fLineWidth;
        private AFontItem m_oFontItem;
        private float m_fSize;
        private float m_fRise;
        private bool m_bBold;
        private bool m_bItalic;

        private RenderModeEnu m_eRenderMode;

        private DrawParams m_oDrawParams;

        ///<summary>
        /// Initializes a new instance of the <see cref="DeviceRTRenderer"/> class.
        ///</summary>
        ///<param name="pPDFRichText">The rich text object to render</param>
        ///<param name="pTextArea">The text area where the text will be rendered.  
        /// This is the only area that can be drawn to.</param>
        ///<param name="pDisplayMode">The display mode for the rich text area.</param>
        ///<param name="pWordWrapMode">The way that the rich text will handle word wrap.</param>
        public DeviceRTRenderer(PDFRichText pPDFRichText, RectangleF pTextArea, DisplayModeEnu pDisplayMode,
                                WordWrapModeEnu pWordWrapMode) :
                                    base(pPDFRichText, pTextArea, pDisplayMode)
        {
            m_oGraphics = null;
            m_eWordWrapMode = pWordWrapMode;

            m_oFontItem = null;
            m_fSize = 0;
            m_fRise = 0;
            m_bItalic = false;
            m_bBold = false;
            m_eRenderMode = RenderModeEnu.Normal;

            m_oFillColor = Color.Black;
            m_oStrokeColor = Color.Black;
            m_fLineWidth = 1;

            m_oDrawParams = null;
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="DeviceRTRenderer"/> class.
        ///</summary>
        ///<param name="pPDFRichText">The rich text object to render</param>
        ///<param name="pDisplayMode">The display mode for the rich text area.</param>
        public DeviceRTRenderer(PDFRichText pPDFRichText, DisplayModeEnu pDisplayMode) :
            base(pPDFRichText, pDisplayMode)
        {
            m_oGraphics = null;

            m_oFontItem = null;
            m_fSize = 0;
            m_fRise = 0;
            m_bItalic = false;
            m_bBold = false;
            m_eRenderMode = RenderModeEnu.Normal;

            m_oFillColor = Color.Black;
            m_oStrokeColor = Color.Black;
            m_fLineWidth = 1;

            m_oDrawParams = null;
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="DeviceRTRenderer"/> class.
        ///</summary>
        ///<param name="pPDFRichText">The rich text object to render</param>
        ///<param name="pTextArea">The text area where the text will be rendered.  
        /// This is the only area that can be drawn to.</param>
        ///<param name="pDisplayMode">The display mode for the rich text area.</param>
        ///<param name="pGraphics">The graphics objects used to render.  Setting this to 
        ///<c>null</c> keeps it from being rendered.</param>
        internal DeviceRTRenderer(PDFRichText pPDFRichText, RectangleF pTextArea, DisplayModeEnu pDisplayMode,
            APDFGraphics pGraphics) :
            base(pPDFRichText, pTextArea, pDisplayMode)
        {
            // Unlike the other constructors, this one leaves rise, bold, italic and render mode at
            // their field defaults (zero, false and the enum's zero value) and keeps the base word
            // wrap mode.
            m_oGraphics = pGraphics;
            m_oFontItem = null;
            m_fSize = 0;
            m_oFillColor = Color.Black;
            m_oStrokeColor = Color.Black;
            m_fLineWidth = 1;

            m_oDrawParams = null;
        }

        /// <summary>
        /// Gets a value indicating whether the rich text process needs to invert the Y-Axis.
        /// </summary>
        protected override bool InvertYAxis
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the draw parameters.
        /// </summary>
        /// <value>
        /// The draw parameters.
        /// </value>
        public DrawParams DrawParams
        {
            get
            {
                return m_oDrawParams;
            }
            set
            {
                m_oDrawParams = value;
            }
        }

        /// <summary>
        /// Updates the graphics object.
        /// </summary>
        /// <param name="pGraphics">The new graphics object</param>
        public void UpdateGraphics(APDFGraphics pGraphics)
        {
            m_oGraphics = pGraphics;
            m_fRise = 0;
        }

        /// <summary>
        /// Clears the graphics object.
        /// </summary>
        public void ClearGraphics()
        {
            m_oGraphics = null;
        }

        /// <summary>
        /// Renders the specified p_graphics.
        /// </summary>
        /// <param name="pGraphics">The p_graphics.</param>
        /// <param name="pRenderMode">The p_render mode.</param>
        public void Render(APDFGraphics pGraphics, RenderModeEnu pRenderMode)
        {
            // The graphics object is held only for this call and cleared afterwards, so the
            // renderer keeps no reference to a surface the caller may dispose. The text rise is
            // also reset to zero.
            UpdateGraphics(pGraphics);
            Render(pRenderMode);
            ClearGraphics();
        }

        /// <summary>
        /// Renders the rich text object on the graphics object.
        /// </summary>
        /// <param name="pRenderMode">The render mode to use.</param>
        public override void Render(RenderModeEnu pRenderMode)
        {
            // Render needs a graphics object from the internal constructor or from UpdateGraphics;
            // the public constructors leave it null, so calling this before one is supplied always
            // throws.
            if (m_oGraphics == null)
            {
                throw (new InvalidOperationException("No Graphics Object"));
            }

            // The render mode is set before base rendering so the SetFillColor and SetStrokeColor
            // calls made during it map colors for that mode; this also resets both colors to the
            // mode's default.
            ProcessRenderMode(pRenderMode);

            // Base rendering changes the transform, so it is saved here and put back afterwards to
            // leave the caller's graphics state as it was.
            Matrix lTempMatrix = m_oGraphics.Transform;
            base.Render(pRenderMode);
            m_oGraphics.Transform = lTempMatrix;
        }

        /// <summary>
        /// Processes the render mode.
        /// </summary>
        /// <param name="pRenderMode">The render mode.</param>
        private void ProcessRenderMode(RenderModeEnu pRenderMode)
        {
            m_eRenderMode = pRenderMode;

            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oFillColor = Color.Black;
                    m_oStrokeColor = Color.Black;
                    break;

                case RenderModeEnu.Disabled:
                    m_oFillColor = SystemColors.GrayText;
                    m_oStrokeColor = SystemColors.GrayText;
                    break;

                case RenderModeEnu.Selected:
                    m_oFillColor = Color.White;
                    m_oStrokeColor = Color.White;
                    break;
            }
        }

        /// <summary>
        /// Begins a text section.
        /// Used to fully delimit a section of text in the content stream.
        /// </summary>
        protected override void BeginText()
        {
            //we don't need to do anything with this function here
        }

        /// <summary>
        /// Ends a text section and finalizes the rendering process.
        /// Used to end a group of strings in the content stream.
        /// </summary>
        protected override void EndText()
        {
            //we don't need to do anything with this function here
        }

        /// <summary>
        /// Processes the load font item.
        /// </summary>
        /// <param name="pFontItem">The font item.</param>
        /// <returns></returns>
        protected override AFontItem ProcessLoadFontItem(AFontItem pFontItem)
        {
            // A Type0 font is drawn through its matching font item instead of itself; any other
            // font item, or one that is not a PDFFontItem, is returned unchanged.
            PDFFontItem lFont = pFontItem as PDFFontItem;
            if (lFont != null && lFont.PDFFont.FontType == PDFFont.FontTypeEnu.Type0)
            {
                return lFont.PDFFont.MatchingFontItem;
            }
            return pFontItem;
        }

        /// <summary>
        /// Sets the font.
        /// </summary>
        /// <param name="pFontItem">Font to use.</param>
        /// <param name="pFontSize">Size of the font.</param>
        /// <param name="pForceBold">if set to <c>true</c> [force bold].</param>
        /// <param name="pForceItalic">if set to <c>true</c> [force italic].</param>
        internal override void SetFont(AFontItem pFontItem, float pFontSize, bool pForceBold, bool pForceItalic)
        {
            m_oFontItem = pFontItem;
            m_fSize = pFontSize;
            m_bBold = pForceBold;
            m_bItalic = pForceItalic;
        }

        /// <summary>
        /// Renders a single string at these locations.
        /// </summary>
        /// <param name="pText">The string to display.</param>
        /// <param name="pX">The X position of the string.</param>
        /// <param name="pY">The Y position of the string.</param>
        /// <param name="pRightToLeft">if set to <c>true</c> the string is right to left.</param>
        protected override void ShowText(string pText, float pX, float pY, bool pRightToLeft)
        {
            Matrix lSaveMatrix = m_oGraphics.Transform;

            // Without italic this stays an identity matrix, so both draw paths can multiply by it
            // whatever the style.
            var lItalianMatrix = new Matrix();
            if (m_bItalic)
            {
                // Simulated italic shears x by tan(-10°), about -0.176, per unit of y. Because the
                // device Y axis is inverted, this slants glyph tops to the right.
                float lTheta = -10 * (((float)Math.PI) / 180);
                lItalianMatrix.Dispose();
                lItalianMatrix = new Matrix(1, 0, (float)Math.Tan(lTheta), 1, 0, 0);
            }

            //Since many fonts are symbolic (don't use Unicode), we need to check whether this 
            //font is symbolic or not.  If it is, then we need to replace the unicode characters.
            string lMostlyUnicode; //This string may have some unicode characters in it
            // Symbolic fonts do not map Unicode, so the text is re-encoded through the character
            // catalog before drawing.
            if (m_oFontItem.Symbol)
            {
                //If the font item is symbolic then we need to encode the string before drawing it
                lMostlyUnicode = CharCatalog.EncodeSymbolicText(pText);
            }
            else
            {
                lMostlyUnicode = pText;
            }

            IPDFBrush lBrush = m_oGraphics.CreateBrush(m_oFillColor);
            Matrix lMoveMatrix = new Matrix(1, 0, 0, 1, pX, pY);
            Matrix lSizeMatrix = new Matrix(m_fSize, 0, 0, m_fSize, 0, -m_fRise);
            //if the text is to be rendered bold, draw the font with a pen of the same color
            //slightly larger than the text:
            if (m_bBold)
            {
                // Simulated bold outlines the glyphs with a pen in the fill color, scaled by the
                // font's stem width. For example, StemV 100 gives a width of 0.05 in the glyph
                // space of a 1-unit font, which is later scaled by the font size.
                IPDFPen lPen = m_oGraphics.CreatePen(m_oFillColor, 0.05f * (m_oFontItem.StemV/100f));

                try
                {
                    // The transforms apply in this order: move to the string origin, shear for italic,
                    // then scale by font size with the rise applied in the scaled space. Changing the
                    // order moves or distorts the text.
                    m_oGraphics.MultiplyTransform(lMoveMatrix);
                    m_oGraphics.MultiplyTransform(lItalianMatrix); //italian
                    m_oGraphics.MultiplyTransform(lSizeMatrix);

                    // The bold path does not swallow drawing errors; they are passed on to the caller
                    // after the brush, pen and matrices are released and the transform is restored.
                    // The font size is truncated to an int here.
                    FontRenderer.DrawString(m_oGraphics, m_oFontItem.Font, lBrush, lPen, lMostlyUnicode, (int)m_fSize, false, pRightToLeft);
                }
                catch
                {
                    lBrush.Dispose();
                    lItalianMatrix.Dispose();
                    lMoveMatrix.Dispose();
                    lSizeMatrix.Dispose();
                    m_oGraphics.Transform = lSaveMatrix;
                    throw;
                }
                finally
                {
                    lPen.Dispose();
                }
            }
            else
            {
                m_oGraphics.MultiplyTransform(lMoveMatrix);
                m_oGraphics.MultiplyTransform(lItalianMatrix); //italian
                m_oGraphics.MultiplyTransform(lSizeMatrix);

                // Drawing errors in the normal path are reported and swallowed, so one bad string
                // does not stop the rest of the text from rendering.
                try
                {
                    FontRenderer.DrawString(m_oGraphics, m_oFontItem.Font, lBrush, lMostlyUnicode, (int)m_fSize, false, pRightToLeft);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }

                
            }

            lBrush.Dispose();

            lItalianMatrix.Dispose();
            lMoveMatrix.Dispose();
            lSizeMatrix.Dispose();
            // The transform saved on entry is restored so each string starts from the same base
            // transform.
            m_oGraphics.Transform = lSaveMatrix;
        }

        /// <summary>
        /// Sets the text rise.
        /// </summary>
        /// <param name="pRise">The rise.</param>
        protected override void SetTextRise(float pRise)
        {
            m_fRise = pRise;
        }

        /// <summary>
        /// Sets the fill color.
        /// </summary>
        /// <param name="pColor">Color to set to.</param>
        protected override void SetFillColor(Color pColor)
        {
            // Incoming colors are mapped by render mode. Normal mode passes the color through
            // DrawParams when it is set. Disabled mode ignores the color. Selected mode inverts
            // RGB, for example (255,0,0) becomes (0,255,255), and the alpha channel becomes
            // opaque.
            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oFillColor = m_oDrawParams != null ? m_oDrawParams.Color(pColor) : pColor;
                    return;
                case RenderModeEnu.Disabled:
                    m_oFillColor = SystemColors.GrayText;
                    return;
                case RenderModeEnu.Selected:
                    m_oFillColor = Color.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    return;
            }
        }

        /// <summary>
        /// Sets the draw color.
        /// </summary>
        /// <param name="pColor">Color to set to.</param>
        protected override void SetStrokeColor(Color pColor)
        {
            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oStrokeColor = m_oDrawParams != null ? m_oDrawParams.Color(pColor) : pColor;
                    return;
                case RenderModeEnu.Disabled:
                    m_oStrokeColor = SystemColors.GrayText;
                    return;
                case RenderModeEnu.Selected:
                    m_oStrokeColor = Color.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    return;
            }
        }

        /// <summary>
        /// Sets the line width.
        /// </summary>
        /// <param name="pLineWidth">Width to set it to.</param>
        protected override void SetLineWidth(float pLineWidth)
        {
            m_fLineWidth = pLineWidth;
        }

        /// <summary>
        /// Draw a line given two points.
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">The second point</param>
        protected override void DrawLine(PointF p1, PointF p2)
        {
            // The graphics object's stroke color and line width are swapped in only for this line
            // and then restored, so other drawing on the shared surface is not affected.
            Color lcolor = m_oGraphics.StrokeColor;
            float lLineWidth = m_oGraphics.LineWidth;
            m_oGraphics.StrokeColor = m_oStrokeColor;
            m_oGraphics.LineWidth = m_fLineWidth;
            m_oGraphics.DrawLine(p1, p2);
            m_oGraphics.StrokeColor = lcolor;
            m_oGraphics.LineWidth = lLineWidth;
        }
    }
}
