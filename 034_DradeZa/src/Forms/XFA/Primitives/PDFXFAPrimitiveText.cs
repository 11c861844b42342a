/*
 * Draws a block of XFA text inside a rectangle on a page, with an optional border. The text comes
 * either from a draw element or from a caption. Each constructor loads every font resource of the
 * form into a list that the rich-text engine reads through the host properties. Rebuild then
 * parses the source into rich text, margins and a text size, and creates the device renderer over
 * that text. Draw rotates and flips the graphics about the rectangle's centre, derives an inner
 * text rectangle from the margins, renders, and restores the transform. The layout side measures
 * through GetSplitHeight and GetPreferredSize, and UpdateSplit limits rendering to one character
 * range.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Annotations;

namespace DradeZa.Forms.XFA.Primitives
{
    public class PDFXFAPrimitiveText : PDFXFAPrimitive,IPDFRichTextHost
    {
        /// <summary>
        /// Extra width, in points, added in Draw when the text is wider than the box.
        /// </summary>
        private const int WIDTH_ALLOWANCE_PTS = 4;
        /// <summary>
        /// Small width, in points, added in Draw when the text fits the box.
        /// </summary>
        private const float WIDTH_ADJUST = 0.3f;

        /// <summary>
        /// Draw source. When it is non-null, Rebuild uses it ahead of _xfaCaption.
        /// </summary>
        private IXFAFieldDraw _xfaTextInfo;
        /// <summary>
        /// Caption source, set only by the caption constructor.
        /// </summary>
        private ICaption _xfaCaption;
        public PDFXFARichText richText;
        private List<PDFFont> fonts;
        private bool deprecatedForceHelvectica;
        private PDFXFAForm xfaForm;
        private System.Collections.Generic.IReadOnlyDictionary<string, DradeZa.PDFTypes.PDFObject> fontResourceList;
        private bool isRichText = false;
        private PDFXFAPrimitiveRectangle _border = null;


        /// <summary>
        /// Margins in points. They start from the source margins and gain the paragraph's space and
        /// margins. UpdateSplit may later zero the top or bottom value.
        /// </summary>
        private float _topMargin      = 0f;
        private float _bottomMargin   = 0f;
        private float _rightMargin    = 0f;
        private float _leftMargin     = 0f;
        /// <summary>
        /// Text size. It starts as the rect size and is replaced by TextWPts/TextHPts when these
        /// are positive. Draw compares _textW with the rect width to choose its layout branch.
        /// </summary>
        private float _textW          = 0f;
        private float _textH          = 0f;

        private ARTRenderer.WordWrapModeEnu _wordWrapMode = ARTRenderer.WordWrapModeEnu.Normal;
        /// <summary>
        /// Rotation of the element in degrees. Draw adds it to the page rotation, and SetBorder
        /// swaps the border's sides when it is 90 or 270.
        /// </summary>
        private int _rotation         = 0;

        /// <summary>
        /// Renderer bound to richText. Rebuild replaces it so that it always draws the rich text
        /// most recently built.
        /// </summary>
        private DeviceRTRenderer gdiRenderer;
        private IFont _Font;
        private IPara _Para;

        internal PDFXFAPrimitiveText(Document pDoc, Page pPage, PDFXFAForm pXFAForm, IXFAFieldDraw pXfaInfo) :
            base(pDoc, pPage)
        {
            xfaForm = pXFAForm;
            isRichText = false;

            _xfaTextInfo = pXfaInfo;
            fontResourceList = xfaForm.GetAllFontResources();
            fonts = new List<PDFFont>();
            
            foreach (KeyValuePair<string, DradeZa.PDFTypes.PDFObject> pair in fontResourceList)
            {
                // Each resource is loaded from its reference under its key name. The list order
                // follows the dictionary's enumeration.
                PDFFont currFont = Document.FontCatalog.Load(doc.DocCatalog, null, pair.Value.PDFXRefPtr, pair.Key, false, false);
                fonts.Add(currFont);
            }
           
            deprecatedForceHelvectica = false;
            _wordWrapMode = ARTRenderer.WordWrapModeEnu.Normal;


            // Rebuild builds richText and the renderer that draws it.
            Rebuild();

        }

        internal PDFXFAPrimitiveText(Document pDoc, Page pPage, BBRectangleF pRect, PDFXFAForm pXFAForm, ICaption pCaption) :
            base(pDoc, pPage)
        {
            
            // The caption constructor stores the rect before parsing, so ParseCaption can size
            // _textW and _textH from it.
            _xfaCaption = pCaption;
            xfaForm = pXFAForm;
            isRichText = false;
            
            fontResourceList = xfaForm.GetAllFontResources();
            fonts = new List<PDFFont>();
            foreach (KeyValuePair<string, DradeZa.PDFTypes.PDFObject> pair in fontResourceList)
            {
                PDFFont currFont = Document.FontCatalog.Load(doc.DocCatalog, null, pair.Value.PDFXRefPtr, pair.Key, false, false);
                fonts.Add(currFont);
            }

            deprecatedForceHelvectica = false;
            _wordWrapMode = ARTRenderer.WordWrapModeEnu.Normal;


            Rebuild(pRect);
        }

        public override IXFAContent XFAContent { get { return _xfaTextInfo; } }
        /// <summary>
        /// Moves the caption to a new page and rect and resets the text size to the rect size. It
        /// does not reparse the text, so richText and the renderer stay as they were.
        /// </summary>
        public void SetCaptionRect(Page pPage, BBRectangleF pRect) {
            page = pPage;
            rect = pRect;
            _textW = rect.Width; 
            _textH = rect.Height;
        }

        /// <summary>
        /// Recomputes the rect for a new page and reapplies the size overrides. It needs a
        /// draw-backed instance, since TextWPts is read from _xfaTextInfo. The border is rebuilt so
        /// it follows the new rect and page.
        /// </summary>
        public void RecalcDrawRect(Page pPage)
        {
            page = pPage;
            rect = GetDrawRectangle(_xfaTextInfo, page);


            _textW = rect.Width; 
            _textH = rect.Height;
            if (_xfaTextInfo.TextWPts > 0)
            {
                _textW = _xfaTextInfo.TextWPts;
            }
            if (_xfaTextInfo.TextHPts > 0)
            {
                _textH = _xfaTextInfo.TextHPts;
            }
            if (_xfaTextInfo != null && _xfaTextInfo.Border != null)
            {
                SetBorder();
            }
        }

        public void Rebuild(BBRectangleF pRect)
        {
            rect = pRect;
            Rebuild();
        }

        public override void Rebuild()
        {
            if (_xfaTextInfo != null)
            {
                // Without a page, rect keeps whatever value it already holds.
                if (page != null) {
                    rect = GetDrawRectangle(_xfaTextInfo, page);
                }
                ParseDraw();
            }
            else if (_xfaCaption != null)
            {
                ParseCaption();
            }
            // The renderer is made for the rich text just built.
            gdiRenderer = new DradeZa.Fonts.RichText.Renderers.DeviceRTRenderer(richText, ARTRenderer.DisplayModeEnu.LeaderLine);
        }

        /// <summary>
        /// For 90 or 270 degrees the border keeps the rect's centre but swaps width and height. A
        /// 100x20 rect at (0,0) has its centre at (50,10), which gives a border at (40,-40) sized
        /// 20x100.
        /// </summary>
        private void SetBorder()
        {
            BBRectangleF borderRect;
            if (_rotation == 90 || _rotation == 270)
            {
                BBPointF center = GraphicUtil.FindCenter(rect);
                borderRect = new BBRectangleF(center.X - rect.Height / 2f, center.Y - rect.Width / 2f, rect.Height, rect.Width);
            }
            else
            {
                borderRect = rect;
            }
            _border = new PDFXFAPrimitiveRectangle(doc, page, borderRect, _xfaTextInfo.Border);
        }

        private void ParseDraw()
        {
            _Font = _xfaTextInfo.Font;
            _Para = _xfaTextInfo.Para;
            string defaultStyle = PDFXFAFormFieldsHelper.BuildTextDefaultStyle(_Font, _Para);
            richText = new PDFXFARichText(this, defaultStyle, true, true);
            // _rotation is set before SetBorder runs below, because SetBorder reads it.
            _rotation = _xfaTextInfo.Rotation;

            if (page != null)
            {
                // The border is built only once a page is known, because the rectangle primitive
                // is created on that page.
                if (_xfaTextInfo.Border != null)
                {
                    SetBorder();
                }
            }
			
            _topMargin       = _xfaTextInfo.MarginTopPts;
            _bottomMargin    = _xfaTextInfo.MarginBottomPts;
            _rightMargin     = _xfaTextInfo.MarginRightPts;
            _leftMargin      = _xfaTextInfo.MarginLeftPts;

            _textW           = rect.Width; 
            _textH           = rect.Height;


            if (_xfaTextInfo.TextWPts > 0)
            {
                _textW = _xfaTextInfo.TextWPts;
            }
            if (_xfaTextInfo.TextHPts > 0)
            {
                _textH = _xfaTextInfo.TextHPts;
            }

            string txt = "";
            txt = _xfaTextInfo.DefaultValueFlatText ?? "";
            isRichText = _xfaTextInfo.IsRichText;
            //Normalize line breaks
            System.Text.RegularExpressions.Regex x = (new System.Text.RegularExpressions.Regex("(\r\n)|[\n\x0B\x0C\x85\x2028\x2029]"));
            // Every CRLF pair and each remaining single line or paragraph break character becomes
            // one \r, so both text paths see one break form.
            txt = x.Replace(txt, "\r");

            // Rich text loads its raw markup, so the flat text normalised above is used only in
            // the else branch.
            if (isRichText)
            {
                if (String.IsNullOrEmpty(_xfaTextInfo.DefaultValueRawRichText))
                    richText.LoadFlatText(String.Empty);
                else
                    richText.LoadXML(_xfaTextInfo.DefaultValueRawRichText);
            }
            else
            {
                richText.LoadFlatText(txt);
            }

            if (_xfaTextInfo.Para != null)
            {
                // Paragraph spacing and indents add onto the margins set above.
                _topMargin += _xfaTextInfo.Para.SpaceAbove;
                _bottomMargin += _xfaTextInfo.Para.SpaceBelow;
                _rightMargin += _xfaTextInfo.Para.MarginRight;
                _leftMargin += _xfaTextInfo.Para.MarginLeft;
                if (_xfaTextInfo.Para.LineHeight > 0 && _Font != null)
                {
                    // Line height is passed on as a ratio of the font size. A 12 pt line with a 10
                    // pt font gives 1.2. Without a font it is left out.
                    richText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, _xfaTextInfo.Para.LineHeight / _Font.SizePts);
                }
            }
            // UpdateSplit runs last so that it can zero margins set earlier in this method.
            UpdateSplit();
        }

        /// <summary>
        /// Applies only to text edit draws. The rich text renders just the characters from
        /// SplitCharStart to SplitCharStop. A start of 0 is tested first, so a split that covers
        /// both the start and the end drops only the bottom margin. With 100 characters, a piece
        /// stopping at 99 or later and starting later than 0 drops its top margin. Nothing here
        /// restores margins, so repeated calls only zero them; only ParseDraw resets them.
        /// </summary>
        void UpdateSplit()
        {
            if (_xfaTextInfo is IXFATextEditDraw)
            {
                var editDraw = _xfaTextInfo as IXFATextEditDraw;
                richText.SetPartialRender(editDraw.SplitCharStart, editDraw.SplitCharStop);

                if(editDraw.IsSplit)
                {
                    if(editDraw.SplitCharStart == 0)
                    {
                        //this is part two of a split, so shift down by removing the bottom margin
                        _bottomMargin = 0f;
                    }
                    else if (editDraw.SplitCharStop >= richText.Count - 1)
                    {
                        //This segment runs to the end of the text so remove any margin above
                        _topMargin = 0f;
                    }
                    else
                    {
                        //This is a middle split so remove the top and bottom margins
                        _bottomMargin = 0f;
                        _topMargin = 0f;
                    }

                }
            }
        }

        /// <summary>
        /// Builds caption text like ParseDraw, except that it has no text size override, rotation,
        /// border or split range.
        /// </summary>
        private void ParseCaption()
        {
            _Font = _xfaCaption.Font;
            _Para = _xfaCaption.Para;
            string defaultStyle = PDFXFAFormFieldsHelper.BuildTextDefaultStyle(_Font, _Para);
            richText = new PDFXFARichText(this, defaultStyle, true, true);

            _topMargin      = _xfaCaption.MarginTop;
            _bottomMargin   = _xfaCaption.MarginBottom;
            _rightMargin    = _xfaCaption.MarginRight;
            _leftMargin     = _xfaCaption.MarginLeft;

            _textW          = rect.Width;
            _textH          = rect.Height;

            string txt = _xfaCaption.DefaultValueFlatText ?? "";
            isRichText = _xfaCaption.IsRichText;
            //Normalize line breaks
            System.Text.RegularExpressions.Regex x = (new System.Text.RegularExpressions.Regex("(\r\n)|[\n\x0B\x0C\x85\x2028\x2029]"));
            txt = x.Replace(txt, "\r");
            if (isRichText)
            {
                // As in the field path, rich text with no markup loads as empty text.
                if (String.IsNullOrEmpty(_xfaCaption.DefaultValueRawRichText))
                    richText.LoadFlatText(String.Empty);
                else
                    richText.LoadXML(_xfaCaption.DefaultValueRawRichText);
            }
            else
            {
                // Trailing spaces are dropped only from left-aligned flat text. Other alignments,
                // or a null paragraph, keep the text as it is.
                if (_Para?.HAlign == HAlign.left)
                {
                    richText.LoadFlatText(txt.TrimEnd(' '));
                }
                else
                {
                    richText.LoadFlatText(txt);
                }
            }

            if (_xfaCaption.Para != null)
            {
                _topMargin += _xfaCaption.Para.SpaceAbove;
                _bottomMargin += _xfaCaption.Para.SpaceBelow;
                _rightMargin += _xfaCaption.Para.MarginRight;
                _leftMargin += _xfaCaption.Para.MarginLeft;
                if (_xfaCaption.Para.LineHeight > 0 && _Font != null)
                {
                   // Same ratio of line height to font size as the draw path. A 12 pt line with a
                   // 10 pt font gives 1.2.
                   richText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, _xfaCaption.Para.LineHeight / _Font.SizePts);
                }
            }
            
        }


        /// <summary>
        /// Draw XFA Text annotation.
        /// </summary>
        /// <param name="g"              >The graphics object onto which to draw.</param>
        /// <param name="pRectangle"     >The rectangle bounding the current draw invalidate. (page units)</param>
        /// <param name="pRotation"      >The effective rotation to apply for drawing.</param>
        /// <param name="pScale"         >The current zoom level. (pixels/10 points)!!!</param>
        /// <param name="pBaseScale"     >The zoom level of this annotation. (pixels/10 points)!!!</param>
        /// <param name="pPaintActiveBorder">If an active XFA border should be drawn. Used to suppress borders on non-active XFA buttons.</param>
        /// <param name="pDim">If dimmed rendering should be used.</param>
        /// <returns>True if draw is supported, false otherwise.</returns>
        public override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            // Nothing can be positioned without a page, so Draw reports that it did not draw.
            if (page == null)
            {
                return false;
            }

            // The border is drawn first, under the text, with the caller's transform still in
            // place.
            if ((_border != null) && (_border.presence == Presence.visible))
            {
                _border.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
            }


            // The transform is saved here and restored before base.Draw, so the rotation and flip
            // affect only the text.
            var grfxStateStored = g.Transform;
            BBPointF center = GraphicUtil.FindCenter(rect);

            var Flip = BBMatrix.Identity;
            // FlipVert mirrors y about the centre: y' = 2*cy - y. The rotation adds page and
            // element rotation, and the +360 keeps the modulo non-negative. For example, a page at
            // 270 with an element at 180 gives 90.
            var FlipVert = new BBMatrix(1, 0, 0, -1, 0, 2 * center.Y);
            Flip.RotateAt((page.Rotate + _rotation + 360) % 360, center);
            Flip.MultiplyPrepend(FlipVert);
            g.MultiplyTransform(Flip);
   
            float width = rect.Width;
            float height = rect.Height;
            float leftOffset = 0;
            float topOffset = 0;
			

            // Offsets are measured from the centre. Take a width of 100 with left and right
            // margins of 3 and 2. The left offset is -50+3-0.15 = -47.15, and the width becomes
            // 100-3-2+0.3 = 95.3.
            if (_textW <= width)
            {
                leftOffset = (-width / 2f + _leftMargin) - .15f;    //need a small leftmargin adjustment because textbox springs judt too far to right margin
                width = width - _leftMargin - _rightMargin + WIDTH_ADJUST;
            }else
            {
                // Overrun case, with the same margins and _textW of 120. The left offset is
                // -50+3-2 = -49, and the width is 120+4-3-2 = 119, so the text box is wider than
                // rect.
                leftOffset = (-width / 2f + _leftMargin) - 2; //if we overrun textboxh width then leftmargin must be adjusted heavyweight
                width = _textW + WIDTH_ALLOWANCE_PTS - _leftMargin - _rightMargin;
            }
			
            // With a height of 40 and margins of 2 on top and 1 below, the top offset is -18 and
            // the text height is 37.
            topOffset = (-height / 2f + _topMargin);
            height = height - _topMargin - _bottomMargin;

            float leftflip = 0f;
            float topflip = 0f;
            
            BBRectangleF TextRect;

            // Same total rotation as the matrix above. For quarter turns, the left and top margins
            // are subtracted once more from the position.
            int rot = (page.Rotate + _rotation + 360) % 360;
            if (rot == 90 || rot == 270)//if text is allready flipped we do not need this funny adjustment on left
			{
                leftflip = _leftMargin - .15f;
                topflip = _topMargin;
            }
            // The rect is placed at the centre plus its offsets. In the fitting example, its left
            // edge lies 47.15 points left of the centre.
            TextRect = new BBRectangleF(center.X + leftOffset - leftflip, center.Y + topOffset - topflip, width, height);
            
            // The rectangle and wrap mode are set on every draw, because the measuring methods
            // leave their own rectangle on the same renderer.
            gdiRenderer.RectangleF = TextRect;
            gdiRenderer.WordWrapMode = _wordWrapMode;
            gdiRenderer.Render(g, ARTRenderer.RenderModeEnu.Normal);
     
            g.Transform = grfxStateStored;
      
            return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
        }

        // IPDFRichText 
        public bool DeprecatedForceHelvetica
        {
            get { return deprecatedForceHelvectica; }
            set { deprecatedForceHelvectica = value; }
        }

        public bool RichTextForceCenterJustify
        {
            // Host settings that are fixed for XFA text: no forced centring, no border width, no
            // margin migration and no flag.
            get { return false; }
        }

        public List<PDFFont> Fonts
        {
            get { return fonts; }
        }

        public Document Document { get { return doc; } }

        public override Page Page { get { return page; } }

        public float BorderWidth
        {
            get { return 0; }
        }

        public bool CheckForMarginMigration { get { return false; } }

        public bool IsFlag
        {
            get { return false; }
        }

        /// <summary>
        /// The result is 1.0 when the caption's or the draw's paragraph has a positive line height,
        /// because Parse then sets that height as a style. Otherwise it is 1.15. The caption is
        /// checked first.
        /// </summary>
        public float LineLeadingRatio
        {
            get
            {
                if (_xfaCaption != null)
                {
                    if (_xfaCaption.Para != null)
                    {
                        if (_xfaCaption.Para.LineHeight > 0)
                        {
                            return 1.0f;
                        }
                    }
                }

                if (_xfaTextInfo != null)
                {
                    if (_xfaTextInfo.Para != null)
                    {
                        if (_xfaTextInfo.Para.LineHeight > 0)
                        {
                            return 1.0f;
                        }
                    }
                }

                return 1.15f;
            }
        }
		
        /// <summary>
        /// Gets the required height to see the givewn height.
        /// </summary>
        /// <param name="pRect">rectangle to fit the np height to.</param>
        /// <param name="pStartHeight"> Height to start calculation at.</param>
        /// <param name="pSplitChar">out number of the character that is first char for this split (inclusive).</param>
        public float GetSplitHeight(BBRectangleF pRect, float pStartHeight, out int pSplitChar)
        {
            // UpdateSplit runs first so that measuring uses the current character range. The
            // renderer is created with normal wrap if it is missing; otherwise it is reused with
            // pRect.
            UpdateSplit();
            if (gdiRenderer == null)
            {
                gdiRenderer = new DradeZa.Fonts.RichText.Renderers.DeviceRTRenderer(richText,pRect, ARTRenderer.DisplayModeEnu.LeaderLine, ARTRenderer.WordWrapModeEnu.Normal);
            }
            else
            {
                gdiRenderer.RectangleF = pRect;
            }
            return gdiRenderer.GetSplitHeight(pStartHeight, ARTRenderer.WordWrapModeEnu.Normal, out pSplitChar);
        }

        /// <summary>
        /// Gets the preferred width and height of this XFA element if it were rendered as a single block of
        /// text in the given rectangle with the existing text and style.
        /// </summary>
        /// <param name="pRect">Rectangle to fit the preferred size to.</param>
        public BBSizeF GetPreferredSize(BBRectangleF pRect)
        {
            // Same pattern as GetSplitHeight: refresh the split range, then measure with normal
            // wrap inside pRect on the shared renderer.
            UpdateSplit();
            if (gdiRenderer == null)
            {
                gdiRenderer = new DradeZa.Fonts.RichText.Renderers.DeviceRTRenderer(richText,
                    pRect, ARTRenderer.DisplayModeEnu.LeaderLine, ARTRenderer.WordWrapModeEnu.Normal);
            }
            else
            {
                gdiRenderer.RectangleF = pRect;
            }
            return gdiRenderer.GetPreferredSizeForXFA(ARTRenderer.WordWrapModeEnu.Normal);
        }
    }
}
