/*
 * Draws rich text on an APDFGraphics surface for ARTRenderer. base.Render drives the work and
 * calls back into the overrides here for fonts, colors, text rise, text runs and lines.
 * Render(APDFGraphics, RenderModeEnu) attaches the graphics, renders, and detaches them in a
 * finally block. The one-argument Render throws if no graphics are attached. The render mode sets
 * the starting fill and stroke colors and also rewrites every later color request. Each text run
 * builds an offset, an optional italic shear and a font-size scale onto the current transform,
 * then restores that transform, so runs never stack transforms.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DradeZa.PDFGraphics;
using System.Windows.Forms;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.Fonts.RichText.Renderers
{
    public class GDIRTRenderer : ARTRenderer
    {
        /// <summary>
        /// Null unless set by UpdateGraphics or the internal constructor; Render(RenderModeEnu)
        /// throws while it is null.
        /// </summary>
        APDFGraphics _Graphics = null;
        SolidBrush _FillBrush;
        Pen _StrokeBrush;

        /// <summary>
        /// Set by SetFont and read by ShowText, which dereferences it, so SetFont must run before
        /// any text is shown.
        /// </summary>
        AFontItem _FontItem;
        float _FontSize;
        bool _ForceBold;
        bool _ForceItalic;

        /// <summary>
        /// The rise is subtracted as the vertical translation of the per-run scale matrix, and
        /// UpdateGraphics resets it to zero.
        /// </summary>
        float _TextRise;

        RenderModeEnu _RenderMode;

        DrawParams _DrawParams = null;
        
        /// <summary>
        /// Both brushes start black and the word wrap mode is taken from the caller.
        /// </summary>
        public GDIRTRenderer(PDFRichText pPDFRichText, RectangleF pTextArea, DisplayModeEnu pDisplayMode, WordWrapModeEnu pWordWrapMode)
            : base(pPDFRichText, pTextArea, pDisplayMode)
        {
            m_eWordWrapMode = pWordWrapMode;

            _FontItem = null;
            _FontSize = 0;
            _TextRise = 0;
            _ForceBold = false;
            _ForceItalic = false;

            _RenderMode = RenderModeEnu.Normal;
            _FillBrush = new SolidBrush(Color.Black);
            _StrokeBrush = new Pen(Color.Black);

            _DrawParams = null;
        }

        /// <summary>
        /// No text area or word wrap mode is given here, so those keep whatever the base
        /// constructor sets.
        /// </summary>
        public GDIRTRenderer(PDFRichText pPDFRichText, DisplayModeEnu pDisplayMode)
            : base(pPDFRichText, pDisplayMode)
        {
            _FontItem = null;
            _FontSize = 0;
            _TextRise = 0;
            _ForceBold = false;
            _ForceItalic = false;

            _RenderMode = RenderModeEnu.Normal;
            _FillBrush = new SolidBrush(Color.Black);
            _StrokeBrush = new Pen(Color.Black);

            _DrawParams = null;
        }

        /// <summary>
        /// Attaches graphics at once; _TextRise, the force flags and _RenderMode are not assigned
        /// here and keep their type defaults.
        /// </summary>
        internal GDIRTRenderer(PDFRichText pPDFRichText, RectangleF pTextArea,
                                    DisplayModeEnu pDisplayMode, APDFGraphics pGraphics)
            : base(pPDFRichText, pTextArea, pDisplayMode)
        {
            _Graphics = pGraphics;
           
            _FontItem = null;
            _FontSize = 0;
            _FillBrush = new SolidBrush(Color.Black);
            _StrokeBrush = new Pen(Color.Black);

            _DrawParams = null;
        }

        protected override bool InvertYAxis
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When set, Normal-mode fill and stroke requests are mapped through GetColor; when null,
        /// requested colors are used as given.
        /// </summary>
        public DrawParams DrawParams
        {
            get
            {
                return _DrawParams;
            }
            set
            {
                _DrawParams = value;
            }
        }

        public void UpdateGraphics(APDFGraphics pGraphics)
        {
            _Graphics = pGraphics;
            _TextRise = 0;
        }

        public void ClearGraphics()
        {
            _Graphics = null;
        }

        /// <summary>
        /// The finally block detaches the graphics even if rendering throws, so the renderer keeps
        /// no reference to a surface it was lent.
        /// </summary>
        public void Render(APDFGraphics pGraphics, RenderModeEnu pRenderMode)
        {
            UpdateGraphics(pGraphics);
            try
            {
                Render(pRenderMode);
            }
            finally
            {
                ClearGraphics();
            }
        }

        public override void Render(RenderModeEnu pRenderMode)
        {
            if (_Graphics == null)
            {
                throw new InvalidOperationException("No Graphics Object");
            }

            UpdateRenderMode(pRenderMode);

            // The caller's transform is saved before base rendering and reassigned after it
            // returns.
            Matrix tPreRenderTransform = _Graphics.Transform;
            
            base.Render(pRenderMode);

            _Graphics.Transform = tPreRenderTransform;
        }

        /// <summary>
        /// Modes other than the three listed return early and leave the brush colors as they were.
        /// </summary>
        private void UpdateRenderMode(RenderModeEnu a_eNewRenderMode)
        {
            _RenderMode = a_eNewRenderMode;

            switch (_RenderMode)
            {
                default: return;
                case RenderModeEnu.Normal:
                    _FillBrush.Color = Color.Black;
                    _StrokeBrush.Color = Color.Black;
                    break;
                case RenderModeEnu.Disabled:
                    _FillBrush.Color = SystemColors.GrayText;
                    _StrokeBrush.Color = SystemColors.GrayText;
                    break;
                case RenderModeEnu.Selected:
                    _FillBrush.Color = Color.White;
                    _StrokeBrush.Color = Color.White;
                    break;
            }
        }

        protected override void BeginText()
        {
            // no-op for GDI+
        }

        protected override void EndText()
        {
            // no-op for GDI+
        }

        /// <summary>
        /// For a Type0 PDF font the drawing uses its MatchingFontItem instead; every other font
        /// item passes through unchanged.
        /// </summary>
        protected override AFontItem ProcessLoadFontItem(AFontItem pFontItem)
        {
            PDF.Fonts.Cache.FontItem.PDFFontItem tPDFFontItem = pFontItem as PDF.Fonts.Cache.FontItem.PDFFontItem;
            if (tPDFFontItem != null &&
                tPDFFontItem.PDFFontObject.FontType == PDFFont.FontTypeEnu.Type0)
            {
                return tPDFFontItem.PDFFontObject.MatchingFontItem;
            }
            else
            {
                return pFontItem;
            }
        }

        internal override void SetFont(AFontItem pFontItem, float pFontSize, bool pForceBold, bool pForceItalic)
        {
            _FontItem = pFontItem;
            _FontSize = pFontSize;
            _ForceBold = pForceBold;
            _ForceItalic = pForceItalic;
        }

        protected override void ShowText(string pText, float pX, float pY, bool pRightToLeft)
        {
            Matrix tPreRenderTransform = _Graphics.Transform;

            // Synthetic italic shears the current transformation matrix by 10 degrees.
            //
            Matrix tItalicShearMatrix = new Matrix();
            // Without italic the shear stays the identity, so both branches below can run the same
            // multiply sequence.
            if (_ForceItalic == true)
            {
                // -10 degrees is about -0.1745 radians, and its tangent, about -0.176, becomes the
                // m21 term, so x' = x - 0.176·y.
                float tItalicDegree = -10f * (float)(Math.PI / 180f);
                tItalicShearMatrix.Dispose();
                tItalicShearMatrix = new Matrix(1f, 0f, (float)Math.Tan((double)tItalicDegree), 1f, 0f, 0f);
            }

            // Encode the string for symbolic fonts.
            //
            string tShowInCharacters;
            // Symbolic fonts get their text re-encoded through CharCatalog before drawing; other
            // text is drawn as given.
            if (_FontItem.Symbol == true)
            {
                tShowInCharacters = Fonts.CharCatalog.EncodeSymbolicText(pText);
            }
            else
            {
                tShowInCharacters = pText;
            }

            // Synthetic bold strokes the glyphs with a pen scaled to the font size in addition to filling them.
            //
            if (_ForceBold == true)
            {
                // Width is 0.05 × PDFSize / 100, e.g. PDFSize 1000 gives 0.5. The pen is used
                // under the font-size scale applied below, so the stroke grows with the text.
                Pen tForceBoldPen = new Pen(_FillBrush.Color, 0.05f * (((float)(_FontItem.PDFSize)) / 100f));
                try
                {
                    // Translates to the run origin (pX, pY), applies the shear, then scales
                    // uniformly by _FontSize with a vertical translation of -_TextRise.
                    using (Matrix tOffsetMatrix = new Matrix(1f,0f,0f,1f,pX,pY)) _Graphics.MultiplyTransform(tOffsetMatrix);
                    _Graphics.MultiplyTransform(tItalicShearMatrix);
                    using (Matrix tScaleMatrix = new Matrix(_FontSize, 0f, 0f, _FontSize, 0f, -_TextRise)) _Graphics.MultiplyTransform(tScaleMatrix);

                    // The font size is passed truncated to an int, so 11.5 becomes 11.
                    _FontItem.Font.DrawString(_Graphics, _FillBrush, tForceBoldPen, tShowInCharacters, (int)_FontSize, false, pRightToLeft);
                }
                finally
                {
                    tForceBoldPen.Dispose();
                    // Restoring in finally puts the transform back even when DrawString throws;
                    // here the exception still reaches the caller.
                    _Graphics.Transform = tPreRenderTransform;
                }
            }
            else
            {
                using (Matrix tOffsetMatrix = new Matrix(1f, 0f, 0f, 1f, pX, pY)) _Graphics.MultiplyTransform(tOffsetMatrix);
                _Graphics.MultiplyTransform(tItalicShearMatrix);
                using (Matrix tScaleMatrix = new Matrix(_FontSize, 0f, 0f, _FontSize, 0f, -_TextRise)) _Graphics.MultiplyTransform(tScaleMatrix);

                try
                {
                    // Unlike the bold branch, a drawing error here is reported and swallowed, so
                    // base rendering goes on to the next run.
                    _FontItem.Font.DrawString(_Graphics, _FillBrush, tShowInCharacters, (int)_FontSize, false, pRightToLeft);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }

            // Cleanup
            //
            tItalicShearMatrix.Dispose();
            // Puts back the pre-run transform, which in the bold branch was already restored, and
            // then disposes the saved copy.
            _Graphics.Transform = tPreRenderTransform;
            tPreRenderTransform.Dispose();
        }

        /// <summary>
        /// Takes effect on the next ShowText call through the scale matrix's vertical translation.
        /// </summary>
        protected override void SetTextRise(float pRise)
        {
            _TextRise = pRise;
        }

        /// <summary>
        /// Normal uses the requested color, mapped through DrawParams if set. Disabled ignores it.
        /// Selected inverts each channel with full alpha, so (255, 0, 0) becomes (0, 255, 255).
        /// </summary>
        protected override void SetFillColor(Color pColor)
        {
            switch (_RenderMode)
            {
                default: return;
                case RenderModeEnu.Normal:
                    _FillBrush.Color = _DrawParams != null ? _DrawParams.GetColor(pColor) : pColor;
                    break;
                case RenderModeEnu.Disabled:
                    _FillBrush.Color = SystemColors.GrayText;
                    break;
                case RenderModeEnu.Selected:
                    _FillBrush.Color = Color.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    break;
            }
        }

        /// <summary>
        /// Applies the same mode rules as SetFillColor to the pen used by DrawLine.
        /// </summary>
        protected override void SetStrokeColor(Color pColor)
        {
            switch (_RenderMode)
            {
                default: return;
                case RenderModeEnu.Normal:
                    _StrokeBrush.Color = _DrawParams != null ? _DrawParams.GetColor(pColor) : pColor;
                    break;
                case RenderModeEnu.Disabled:
                    _StrokeBrush.Color = SystemColors.GrayText;
                    break;
                case RenderModeEnu.Selected:
                    _StrokeBrush.Color = Color.FromArgb(255 - pColor.R, 255 - pColor.G, 255 - pColor.B);
                    break;
            }
        }

        /// <summary>
        /// Only affects DrawLine; the synthetic-bold pen in ShowText has its own width.
        /// </summary>
        protected override void SetLineWidth(float pLineWidth)
        {
            _StrokeBrush.Width = pLineWidth;
        }

        /// <summary>
        /// The line is drawn with the stroke pen under whatever transform the graphics hold at that
        /// moment.
        /// </summary>
        protected override void DrawLine(PointF p1, PointF p2)
        {
            _Graphics.DrawLine(_StrokeBrush, p1, p2);
        }
    }
}
