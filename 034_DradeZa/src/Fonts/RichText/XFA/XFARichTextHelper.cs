/*
 * Measures XFA rich text for layout: the size of a field's or draw's content within width and
 * height limits, the natural size of a caption, and the point where content must split when it is
 * taller than the space it has. SizeRichTextContent drives the flow: it gets a natural or
 * width-bound height from GetRichTextSize or GetRichTextHeight, then calls FindSplitPoint when
 * that height is over the limit. Caption and draw sizers are made on first use and kept in two
 * dictionaries keyed by the XFA node, so later calls reuse them. Text field sizers are built anew
 * on each call. Every sizer is made against the document's first page.
 */
namespace DradeZa.Fonts.RichText.XFA
{
    using System;
    using Forms.XFA;
    using Forms.XFA.Primitives;
    using System.Collections.Generic;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.XFA;
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.DOMLayout.Interfaces;
    using Mirilix.Core.XFA.Interfaces;

    public class XFARichTextHelper : IXFARichTextMetrics
    {
        /// <summary>
        /// Added to each bounded width handed to a sizer, so a 200 limit is measured at 200.01,
        /// leaving a little slack where lines wrap.
        /// </summary>
        private const float XFA_WIDTH_EPSILON = 0.01f;

        private Document _doc;
        private PDFXFAForm _xfaForm;

        /// <summary>
        /// Entries are added on first use and never removed, so a sizer lasts as long as this
        /// helper.
        /// </summary>
        private Dictionary<ICaption, PDFXFAPrimitiveText> CaptionMap = new Dictionary<ICaption, PDFXFAPrimitiveText>();
        private Dictionary<IXFADraw, PDFXFAPrimitiveText> DrawMap = new Dictionary<IXFADraw, PDFXFAPrimitiveText>();

        public XFARichTextHelper(Document pDoc, PDFXFAForm pXFAForm)
        {
            _doc = pDoc;
            _xfaForm = pXFAForm;
        }

        /// <summary>
        /// Width is settled first and height second; the height is measured at the final width so
        /// that wrapping matches the width reported.
        /// </summary>
        public void SizeRichTextContent(IXFAFieldDraw pXFAInfo, float pMaxW, float pMaxH, out float pWidth, out float pHeight, out int pSplitCharIndex)
        {
            float lastResortheight = pMaxH;

            // -1 means no split; it is overwritten only when FindSplitPoint runs.
            pSplitCharIndex = -1;

            if (pXFAInfo.IsWGrowable)
            {
                this.GetRichTextSize(pXFAInfo, out pWidth, out lastResortheight);
                // For example, a natural width of 300 with pMaxW 200 gives a width of 200 and a
                // height measured again at 200.01; a pMaxW of 0 leaves the natural width
                // unbounded.
                if (pMaxW > 0 && pWidth > pMaxW)
                {
                    pWidth = pMaxW;
                    lastResortheight = this.GetRichTextHeight(pXFAInfo, pWidth + XFA_WIDTH_EPSILON);
                }
            }
            else
            {
                lastResortheight = this.GetRichTextHeight(pXFAInfo, pMaxW + XFA_WIDTH_EPSILON);
                pWidth = pMaxW;
            }

            // A fixed-height item splits whenever its height exceeds pMaxH, even if pMaxH is 0. A
            // growable one splits only when pMaxH is positive. In both cases the reported height
            // is clamped to pMaxH.
            if (!pXFAInfo.IsHGrowable)
            {
                if (lastResortheight > pMaxH)
                {
                    this.FindSplitPoint(pXFAInfo, pWidth, pMaxH, pMaxH, out pSplitCharIndex);
                    lastResortheight = pMaxH;
                }
            }
            else if (pMaxH > 0 && lastResortheight > pMaxH)
            {
                this.FindSplitPoint(pXFAInfo, pWidth, pMaxH, pMaxH, out pSplitCharIndex);
                lastResortheight = pMaxH;
            }

            pHeight = lastResortheight;
        }

        public PDFXFAPrimitiveText GetCaptionPrimitive(ICaption pCaption)
        {
            if (CaptionMap.ContainsKey(pCaption))
                return CaptionMap[pCaption];
            return null;
        }

        /// <summary>
        /// Measures with unbounded width and zero height, which gives the caption's unwrapped size;
        /// it always returns true.
        /// </summary>
        public bool GetCaptionSize(ICaption pCaption, out float pWidth, out float pHeight)
        {
            pWidth = 0;
            pHeight = 0;

            PDFXFAPrimitiveText pdfxfa;
            if ((pdfxfa = GetCaptionPrimitive(pCaption)) == null)
            {
                pdfxfa = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pCaption);
                CaptionMap.Add(pCaption, pdfxfa);
            }

            BBRectangleF sz = new BBRectangleF(0, 0, float.MaxValue, 0);

            BBSizeF size = pdfxfa.GetPreferredSize(sz);

            pWidth = size.Width;
            pHeight = size.Height;
            return true;
        }

        public PDFXFAPrimitiveText GetDrawPrimitive(IXFADraw pDraw)
        {
            if (DrawMap.ContainsKey(pDraw))
                return DrawMap[pDraw];
            return null;
        }

        /// <summary>
        /// Returns the height of the content that fits in pStartHeight and sets the index of the
        /// first char that does not fit; other field types give 0 for both.
        /// </summary>
        public float FindSplitPoint(IXFAFieldDraw pXFAInfo, float pWidth, float pHeight, float pStartHeight, out int pSplitCharIndex)
        {
            pSplitCharIndex = 0;

            switch (pXFAInfo.FieldType)
            {
                case FieldType.Text:
                    var textFieldRichTextSizer = new PDFXFATextFieldRichTextSizer(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
	                BBRectangleF sz = new BBRectangleF(0, 0, pWidth + XFA_WIDTH_EPSILON, 0);

                    BBSizeF size = textFieldRichTextSizer.GetPreferredSize(sz);
                    float extratextfieldYOffset = 0;
                    // When content is shorter than the box, bottom or middle alignment pushes it
                    // down by all or half of the gap. For example, a box of 100 with content of 60
                    // aligned to the bottom gives an offset of 40. A start height of 70 then
                    // searches only 30 and adds the 40 back to the result.
                    if (size.Height < pHeight)
                    {
                        if (pXFAInfo.Para != null && pXFAInfo.Para.VAlign == VAlign.bottom)
                            extratextfieldYOffset = pHeight - size.Height;
                        else if (pXFAInfo.Para != null && pXFAInfo.Para.VAlign == VAlign.middle)
                            extratextfieldYOffset = (pHeight - size.Height) / 2.0f;
                    }
                    // If the offset uses up all of the start height, nothing fits, so the split is
                    // at char 0.
                    if (pStartHeight - extratextfieldYOffset <= 0)
                    {
                        pSplitCharIndex = 0;
                        return 0;
                    }
                    float height = textFieldRichTextSizer.GetSplitHeight(sz, pStartHeight - extratextfieldYOffset, out pSplitCharIndex);
                    // A zero height is returned without the offset, so "nothing fits" always comes
                    // back as 0.
                    if (height == 0)
                        return 0;
                    return height + extratextfieldYOffset;


                case FieldType.PrimitiveText: // an XFA draw (static text) element
                    PDFXFAPrimitiveText preferredDrawSizer;
                    if ((preferredDrawSizer = this.GetDrawPrimitive(pXFAInfo as IXFADraw)) == null)
                    {
                        preferredDrawSizer = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
                        DrawMap.Add(pXFAInfo as IXFADraw, preferredDrawSizer);
                    }

                    BBRectangleF bounds = new BBRectangleF(0, 0, pWidth + XFA_WIDTH_EPSILON, 0);
                    // Draws apply no alignment offset; the search runs directly against
                    // pStartHeight.
                    return preferredDrawSizer.GetSplitHeight(bounds, pStartHeight, out pSplitCharIndex);

                default:
                    pSplitCharIndex = 0;
                    return 0;
            }
        }

        /// <summary>
        /// Measures with unbounded width, so the result is the unwrapped size. Draws reuse the
        /// cached sizer and fields get a new one. Any other kind of node throws ArgumentException.
        /// </summary>
        private bool GetRichTextSize(IXFAFieldDraw pXFAInfo, out float pWidth, out float pHeight)
        {
            pWidth = 0;
            pHeight = 0;

            BBSizeF size;
            BBRectangleF sz = new BBRectangleF(0, 0, float.MaxValue, 0);

            if (pXFAInfo is IXFADraw)
            {
                PDFXFAPrimitiveText sizer;
                PDFRichText richText;

                if ((sizer = this.GetDrawPrimitive(pXFAInfo as IXFADraw)) == null)
                {
                    sizer = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
                    DrawMap.Add(pXFAInfo as IXFADraw, sizer);
                }

                richText = sizer.richText;
                size = sizer.GetPreferredSize(sz);
            }
            else if (pXFAInfo is IXFAField)
            {
                var fieldRichTextSizer = new PDFXFATextFieldRichTextSizer(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
                PDFRichText richText = fieldRichTextSizer.richText;
                size = fieldRichTextSizer.GetPreferredSize(sz);
            }
            else
            {
                throw new ArgumentException();
            }

            pWidth = size.Width;
            pHeight = size.Height;
            return true;
        }

        /// <summary>
        /// Dispatches the same way as GetRichTextSize, but bounds the width so text wraps, and
        /// returns only the resulting height.
        /// </summary>
        private float GetRichTextHeight(IXFAFieldDraw pXFAInfo, float pWidth)
        {
            BBSizeF size;
            BBRectangleF sz = new BBRectangleF(0, 0, pWidth, 0);

            if (pXFAInfo is IXFADraw)
            {
                PDFXFAPrimitiveText sizer;

                if ((sizer = this.GetDrawPrimitive(pXFAInfo as IXFADraw)) == null)
                {
                    sizer = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
                    DrawMap.Add(pXFAInfo as IXFADraw, sizer);
                }
                size = sizer.GetPreferredSize(sz);
            }
            else if (pXFAInfo is IXFAField)
            {
                var fieldRichTextSizer = new PDFXFATextFieldRichTextSizer(_doc, _doc.DocCatalog.Pages[0], _xfaForm, pXFAInfo);
                size = fieldRichTextSizer.GetPreferredSize(sz);
            }
            else
            {
                throw new ArgumentException();
            }

            return size.Height;
        }
    }
}
