using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.RichText.Renderers
{
    /// <summary>
    /// This class is used to render rich text for the device context. It uses an <see cref="APDFGraphics"/> to show the text.
    /// </summary>
    public class DeviceRTRenderer : ARTRenderer
    {
        /// <summary>
        /// The graphics object used
        /// </summary>
        private APDFGraphics m_oAPDFGraphics;
        /// <summary>
        /// The font item in use
        /// </summary>
        private AFontItem m_oFontItem;
        /// <summary>
        /// The current font size
        /// </summary>
        private float m_fFontSize;
        /// <summary>
        /// The currently displayed font color (needed to set the pen).
        /// </summary>
        private BBColor m_oBrushColor;
        /// <summary>
        /// The currently displayed line color (needed to set the pen).
        /// </summary>
        private BBColor m_oPenColor;
        /// <summary>
        /// The currently displayed line width (needed to set the pen).
        /// </summary>
        private float m_fPenWidth;
        /// <summary>
        /// The rise of the text
        /// </summary>
        private float m_fTextRise;
        /// <summary>
        /// Indicates whether text gets forced bold
        /// </summary>
        private bool m_bForceBold;
        /// <summary>
        /// Indicates whether text gets forced italic
        /// </summary>
        private bool m_bForceItalic;
        /// <summary>
        /// The current render mode
        /// </summary>
        private RenderModeEnu m_eRenderMode;
        /// <summary>
        /// Draw param holding current session color override settings.
        /// </summary>
        private DrawParams m_oDrawParams;

        /// <summary>
        /// Constructor of a device rich text renderer
        /// </summary>
        /// <param name="pPDFRichText">The rich text to be rendered.</param>
        /// <param name="pTextArea">The text area rectangle.</param>
        /// <param name="pDisplayMode">How the text be rendered.</param>
        /// <param name="pWordWrapMode">Word Wrap Rules.</param>
        public DeviceRTRenderer(PDFRichText pPDFRichText, BBRectangleF pTextArea, DisplayModeEnu pDisplayMode, WordWrapModeEnu pWordWrapMode)
            : base(pPDFRichText, pTextArea, pDisplayMode)
        {
            // The word wrap mode is kept only by this constructor; the other constructors leave
            // the base class value as it stands.
            m_oAPDFGraphics = null;
            m_eWordWrapMode = pWordWrapMode;
            m_oFontItem = null;
            m_fFontSize = 12;
            m_fTextRise = 0;
            m_bForceBold = false;
            m_bForceItalic = false;
            m_eRenderMode = RenderModeEnu.Normal;
            m_oBrushColor = BBColor.Black;
            m_oPenColor = BBColor.Black;
            m_fPenWidth = 1f;
            m_oDrawParams = null;
        }

        /// <summary>
        /// Constructor of a device rich text renderer
        /// </summary>
        /// <param name="pPDFRichText">The rich text to be rendered.</param>
        /// <param name="pDisplayMode">How the text be rendered.</param>
        public DeviceRTRenderer(PDFRichText pPDFRichText, DisplayModeEnu pDisplayMode)
            : base(pPDFRichText, pDisplayMode)
        {
            m_oAPDFGraphics = null;
            m_oFontItem = null;
            m_fFontSize = 12;
            m_fTextRise = 0;
            m_bForceBold = false;
            m_bForceItalic = false;
            m_eRenderMode = RenderModeEnu.Normal;
            m_oBrushColor = BBColor.Black;
            m_oPenColor = BBColor.Black;
            m_fPenWidth = 1f;
            m_oDrawParams = null;
        }

        /// <summary>
        /// Constructor of a device rich text renderer
        /// </summary>
        /// <param name="pPDFRichText">The rich text to be rendered.</param>
        /// <param name="pTextArea">The text area rectangle.</param>
        /// <param name="pDisplayMode">How the text be rendered.</param>
        /// <param name="pGraphics">The graphics object on which the text is shown.</param>
        internal DeviceRTRenderer(PDFRichText pPDFRichText, BBRectangleF pTextArea, DisplayModeEnu pDisplayMode, APDFGraphics pGraphics)
            : base(pPDFRichText, pTextArea, pDisplayMode)
        {
            // Unlike the other constructors, this one leaves text rise, forced styles and render
            // mode at their field defaults (0, false and the enum default), which here match the
            // values set elsewhere.
            m_oAPDFGraphics = pGraphics;
            m_oFontItem = null;
            m_fFontSize = 12;
            m_oBrushColor = BBColor.Black;
            m_oPenColor = BBColor.Black;
            m_fPenWidth = 1f;
            m_oDrawParams = null;
        }

        /// <summary>
        /// Get if you need to invert Y axis during conversion
        /// </summary>
        protected override bool InvertYAxis
        {
            get { return true; }
        }

        /// <summary>
        /// The draw parameters to special case color handling for this session
        /// </summary>
        public DrawParams DrawParams
        {
            get { return m_oDrawParams; }
            set { m_oDrawParams = value; }
        }

        /// <summary>
        /// Updates the current graphics selection.
        /// </summary>
        /// <param name="pGraphics">The graphics to refresh to.</param>
        public void UpdateGraphics(APDFGraphics pGraphics)
        {
            m_oAPDFGraphics = pGraphics;
            m_fTextRise = 0;
        }

        /// <summary>
        /// Clears any defined graphics object.  Useful for prepping to drop offscreen afterwards.
        /// </summary>
        public void ClearGraphics()
        {
            m_oAPDFGraphics = null;
        }

        /// <summary>
        /// Renders to the provided graphics session, with the specified mode.
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pRenderMode"></param>
        public void Render(APDFGraphics pGraphics, RenderModeEnu pRenderMode)
        {
            // Binds the graphics only for this call and clears it afterwards, so a later
            // Render(pRenderMode) without a new UpdateGraphics throws.
            UpdateGraphics(pGraphics);
            Render(pRenderMode);
            ClearGraphics();
        }

        /// <summary>
        /// Renders the rich text.
        /// </summary>
        /// <param name="pRenderMode">Determines how to render, eg normal, disabled, etc</param>
        public override void Render(RenderModeEnu pRenderMode)
        {
            // Every drawing method dereferences the graphics without a check, so this is the
            // single guard against a missing target.
            if (null == m_oAPDFGraphics)
            {
                throw new InvalidOperationException("No Graphics Object");
            }

            // Must run before base.Render, because the colour setters below pick their colour by
            // the mode stored here.
            SetRenderMode(pRenderMode);

            // base.Render may leave extra transforms on the graphics; the saved matrix is put back
            // afterwards. An exception in base.Render skips the restore.
            BBMatrix oOldMatrix = m_oAPDFGraphics.Transform;

            base.Render(pRenderMode);

            m_oAPDFGraphics.Transform = oOldMatrix;
        }

        /// <summary>
        /// Setup text and color/lines to reflect render mode
        /// </summary>
        /// <param name="pRenderMode">The rendering mode to set.</param>
        private void SetRenderMode(RenderModeEnu pRenderMode)
        {
            // Resets both colours to the mode's default; colours set during the previous render do
            // not carry over. Any other mode keeps the previous colours.
            m_eRenderMode = pRenderMode;

            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oBrushColor = BBColor.Black;
                    m_oPenColor = BBColor.Black;

                    break;
                case RenderModeEnu.Disabled:
                    m_oBrushColor = BBColor.SystemColorGrayText;
                    m_oPenColor = BBColor.SystemColorGrayText;
                    break;
                case RenderModeEnu.Selected:
                    m_oBrushColor = BBColor.White;
                    m_oPenColor = BBColor.White;

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Begins a text input block
        /// </summary>
        protected override void BeginText()
        {
        }

        /// <summary>
        /// Ends a text input block
        /// </summary>
        protected override void EndText()
        {

        }


        protected override AFontItem ProcessLoadFontItem(AFontItem pFontItem)
        {
            // A Type0 font is replaced by its matching font item for screen drawing; every other
            // font item, and anything that is not a PDFFontItem, is used as given.
            var pdfFontItem = pFontItem as PDFFontItem;
            if (pdfFontItem != null && pdfFontItem.PDFFont.FontType == PDFFont.FontTypeEnu.Type0)
            {
                return pdfFontItem.PDFFont.MatchingFontItem;
            }
            return pFontItem;
        }

        /// <summary>
        /// Sets the font and the font size to use
        /// </summary>
        /// <param name="pFontItem">The font item to set</param>
        /// <param name="pFontSize">The font size to set</param>
        /// <param name="pForceBold">Force the text bold</param>
        /// <param name="pForceItalic">Force the text italic</param>
        internal override void SetFont(AFontItem pFontItem, float pFontSize, bool pForceBold, bool pForceItalic)
        {
            // The font item is stored before the size check, so a rejected size still changes the
            // font while size and style flags stay as they were.
            m_oFontItem = pFontItem;
            // Zero and negative sizes are rejected; ShowText scales the glyphs by this size and
            // casts it to int.
            if (pFontSize <= 0)
            {
                throw new ArgumentException("font size must be a positive value", "pFontSize");
            }
            m_fFontSize = pFontSize;
            m_bForceBold = pForceBold;
            m_bForceItalic = pForceItalic;
        }

        /// <summary>
        /// Simulates bold effect & applies italics at slant of 10 degrees
        /// </summary>
        /// <param name="pText">Text to display</param>
        /// <param name="pX">X position to display</param>
        /// <param name="pY">Y position to display</param>
        protected override void ShowText(String pText, float pX, float pY, bool pRightToLeft)
        {
            // Saved so that the three MultiplyTransform calls below are undone at the end,
            // whichever branch runs.
            var transform = m_oAPDFGraphics.Transform;
            var oMatrix = BBMatrix.Identity;
            if (m_bForceItalic)
            {
                const float italicSlant = 10.0F;
                // A shear of tan(-10°), about -0.176, slants glyphs by 10 degrees. The sign is the
                // opposite of the content stream renderer because this class inverts the Y axis.
                oMatrix = new BBMatrix(1, 0, (float)Math.Tan((Math.PI * -italicSlant) / 180.0), 1, 0, 0);
            }

            string sText;

            // Symbol fonts need their text passed through the symbol encoding before drawing;
            // other fonts draw the text unchanged.
            if (m_oFontItem.IsSymbol)
            {
                sText = Mirilix.Fonts.CharCatalog.EncodeSymbolicText(pText);
            }
            else
            {
                sText = pText;
            }

            IPDFBrush oBrush = m_oAPDFGraphics.CreateBrush(m_oBrushColor);
            if (m_bForceBold)
            {
                // Fake bold strokes the glyph outlines with a pen in the fill colour. Its width
                // scales with StemV in glyph space, before the font size scale; StemV 100 gives
                // 0.05.
                var pen = m_oAPDFGraphics.CreatePen(m_oBrushColor, .05f * (m_oFontItem.StemV / 100.0f));
                // Order matters: move to the origin, then slant, then scale by the font size and
                // shift down by the rise, so the slant and the rise apply in font units.
                m_oAPDFGraphics.MultiplyTransform(new BBMatrix(1, 0, 0, 1, pX, pY));
                m_oAPDFGraphics.MultiplyTransform(oMatrix);
                // The rise is negated because this renderer works with an inverted Y axis.
                m_oAPDFGraphics.MultiplyTransform(new BBMatrix(m_fFontSize, 0, 0, m_fFontSize, 0, -m_fTextRise));
                // The font size is truncated to int for the draw call, so 11.7 becomes 11.
                try
                {
                    FontRenderer.DrawString(m_oAPDFGraphics, m_oFontItem.Font, oBrush, pen, sText, (int)m_fFontSize, pResetMatrix: false, pRightToLeft: pRightToLeft);
                }
                catch
                {
                    oBrush.Dispose();
                    m_oAPDFGraphics.Transform = transform;
                    throw;
                }
                finally
                {
                    pen.Dispose();
                }
            }
            else
            {
                m_oAPDFGraphics.MultiplyTransform(new BBMatrix(1, 0, 0, 1, pX, pY));
                m_oAPDFGraphics.MultiplyTransform(oMatrix);
                m_oAPDFGraphics.MultiplyTransform(new BBMatrix(m_fFontSize, 0, 0, m_fFontSize, 0, -m_fTextRise));
                // Only this branch catches drawing errors and reports them; the bold branch passes
                // them on after disposing the pen and brush and restoring the transform.
                try
                {
                    FontRenderer.DrawString(m_oAPDFGraphics, m_oFontItem.Font, oBrush, sText, (int)m_fFontSize, pResetMatrix: false, pRightToLeft: pRightToLeft);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }
            oBrush.Dispose();
            m_oAPDFGraphics.Transform = transform;
        }

        /// <summary>
        /// Sets the text rise.
        /// </summary>
        /// <param name="pRise">The rise value to set.</param>
        protected override void SetTextRise(float pRise)
        {
            m_fTextRise = pRise;
        }

        /// <summary>
        /// Sets the fill Color (for text only)
        /// </summary>
        /// <param name="pColor">The color to set</param>
        protected override void SetFillColor(BBColor pColor)
        {
            // In Normal mode the colour passes through the session DrawParams override if one is
            // set; Disabled always uses gray text; Selected inverts the RGB channels, so (0, 0,
            // 128) becomes (255, 255, 127). Other modes keep the current colour.
            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oBrushColor = (m_oDrawParams != null ? m_oDrawParams.GetColor(pColor) : pColor);
                    break;

                case RenderModeEnu.Disabled:
                    m_oBrushColor = BBColor.SystemColorGrayText;
                    break;

                case RenderModeEnu.Selected:
                    // FromArgb with three arguments gives a fully opaque colour, so the alpha of
                    // pColor is dropped.
                    m_oBrushColor = BBColor.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the stroke Color (for text only)
        /// </summary>
        /// <param name="pColor">The color to set</param>
        protected override void SetStrokeColor(BBColor pColor)
        {
            // Uses the same rules as SetFillColor, applied to the line colour.
            switch (m_eRenderMode)
            {
                case RenderModeEnu.Normal:
                    m_oPenColor = (m_oDrawParams != null ? m_oDrawParams.GetColor(pColor) : pColor);
                    break;

                case RenderModeEnu.Disabled:
                    m_oPenColor = BBColor.SystemColorGrayText;
                    break;

                case RenderModeEnu.Selected:
                    m_oPenColor = BBColor.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the Line Width
        /// </summary>
        /// <param name="pLineWidth">The width to set</param>
        protected override void SetLineWidth(float pLineWidth)
        {
            m_fPenWidth = pLineWidth;
        }

        /// <summary>
        /// Draws a line between two points
        /// </summary>
        /// <param name="p1">The first point.</param>
        /// <param name="p2">the second point.</param>
        protected override void DrawLine(BBPointF p1, BBPointF p2)
        {
            // The graphics stroke settings are saved and put back so that drawing decoration lines
            // does not change the stroke state for other drawing.
            var penColor = m_oAPDFGraphics.StrokeColor;
            var lineWidth = m_oAPDFGraphics.StrokeWidth;
            m_oAPDFGraphics.StrokeColor = m_oPenColor;
            m_oAPDFGraphics.StrokeWidth = m_fPenWidth;
            m_oAPDFGraphics.DrawLine(p1, p2);
            m_oAPDFGraphics.StrokeColor = penColor;
            m_oAPDFGraphics.StrokeWidth = lineWidth;
        }
    }
}
