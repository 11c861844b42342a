/*
 * Measures rich text for XFA text and textInput fields. Each call builds a temporary
 * PDFXFAPrimitiveText on the document's first page and lays out its rich text with a
 * DeviceRTRenderer in form-field mode with normal wrapping. GetRichTextSize measures with no width
 * limit, GetRichTextHeight measures at a given width, and FindSplitPoint asks the renderer where
 * the text can be cut at a given height. For textInput fields, the width and offsets are adjusted
 * for insets, caption reserve and vertical alignment, and any other field type gives false or
 * zero.
 */
using Mirilix.XFA;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;

using Mirilix.Core.Graphics;

using DradeZa.Forms.XFA;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.Fonts.RichText.Renderers;

namespace DradeZa.Fonts.RichText
{
    public class XFARichTextMetrics : IXFARichTextMetrics
    {
        /// <summary>
        /// Both references are kept for every later measurement; the document must have at least
        /// one page, because each measurement builds its field on Pages[0].
        /// </summary>
        public XFARichTextMetrics(Document pDoc, PDFXFAForm pXFAForm)
        {
            _doc = pDoc;
            _xfaForm = pXFAForm;
        }

        #region IXFARichTextMetrics Members

        public bool GetRichTextSize(IXFAFormField pXFAInfo, out float pWidth, out float pHeight)
        {
            PDFXFAPrimitiveText lDynamicField = null;
            BBRectangleF lBoundsRich;
            // Only text and textInput fields are measured, and each type passes its own
            // combination of flags to the field constructor; every other type reports a size of
            // zero and returns false.
            switch (pXFAInfo.FieldType)
            {
                case FieldType.text:
                    lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, true, false, false);
                    // A width of float.MaxValue with a height of 0 gives the renderer no width
                    // limit to wrap against; unlike the other two methods, textInput widths here
                    // are not reduced by insets or caption.
                    lBoundsRich = new BBRectangleF(0, 0, float.MaxValue, 0);
                    break;
                case FieldType.textInput:
                    lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, false, false, true);
                    lBoundsRich = new BBRectangleF(0, 0, float.MaxValue, 0);
                    break;
                default:
                    pWidth = 0;
                    pHeight = 0;
                    return false;
            }

            DeviceRTRenderer lRenderer = new DeviceRTRenderer(lDynamicField.richText, lBoundsRich, ARTRenderer.DisplayModeEnu.FormField, ARTRenderer.WordWrapModeEnu.Normal);
            // The preferred size from the renderer becomes the out width and height unchanged.
            BBSizeF lPreferredSize = lRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
            pWidth = lPreferredSize.Width;
            pHeight = lPreferredSize.Height;

            return true;
        }

        public float GetRichTextHeight(IXFAFormField pXFAInfo, float pWidth)
        {
            PDFXFAPrimitiveText lDynamicField = null;
            BBRectangleF lBoundsRich;
            switch (pXFAInfo.FieldType)
            {
                case FieldType.text:
                    lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, true, false, false);
                    lBoundsRich = new BBRectangleF(0, 0, pWidth, 0);
                    break;
                case FieldType.textInput:
                    // Only horizontal space is removed: the left and right insets, plus the
                    // caption reserve when the caption sits left or inline; top, bottom and right
                    // captions take none of the width.
                    Measurement lFieldMargin = new Measurement(0);
                    if (pXFAInfo.Field.Margin != null)
                    {
                        lFieldMargin += pXFAInfo.Field.Margin.LeftInset + pXFAInfo.Field.Margin.RightInset;
                    }
                    if (pXFAInfo.Field.Caption != null)
                    {
                        if (pXFAInfo.Field.Caption.Placement == Placement.left || pXFAInfo.Field.Caption.Placement == Placement.inline)
                        {
                            lFieldMargin += pXFAInfo.Field.Caption.Reserve;
                        }
                    }
                    lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, false, false, true);
                    // For example, insets of 2pt each and a 50pt left caption leave 146pt of a
                    // 200pt width for the text.
                    lBoundsRich = new BBRectangleF(0, 0, pWidth - lFieldMargin.ValueInPoints, 0);
                    break;
                default:
                    return 0;
            }

            DeviceRTRenderer lRenderer = new DeviceRTRenderer(lDynamicField.richText, lBoundsRich, ARTRenderer.DisplayModeEnu.FormField, ARTRenderer.WordWrapModeEnu.Normal);
            BBSizeF lPreferredSize = lRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
            return lPreferredSize.Height;
        }

        /// <summary>
        /// Returns the height at which the field's text can be cut, measured from the field's top,
        /// and sets pSplitCharIndex; a return of zero means no usable split.
        /// </summary>
        public float FindSplitPoint(IXFAFormField pXFAInfo, float pWidth, float pContainerHeight, float pStartHeight, out int pSplitCharIndex)
        {
            PDFXFAPrimitiveText lDynamicField = null;
            BBRectangleF lBoundsRich;
            switch (pXFAInfo.FieldType)
            {
                case FieldType.text:
                    lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, true, false, false);
                    lBoundsRich = new BBRectangleF(0, 0, pWidth, 0);
                    DeviceRTRenderer lRendererText = new DeviceRTRenderer(lDynamicField.richText, lBoundsRich, ARTRenderer.DisplayModeEnu.FormField, ARTRenderer.WordWrapModeEnu.Normal);
                    // Text fields pass pStartHeight to the renderer unchanged, with no margin or
                    // alignment offset.
                    return lRendererText.GetSplitHeight(pStartHeight, ARTRenderer.WordWrapModeEnu.Normal, out pSplitCharIndex);

                case FieldType.textInput:
                    // A null Field ends the case and falls through to a return of zero with a
                    // split index of 0.
                    if (pXFAInfo.Field != null)
                    {
                        // Margin may be absent, as in GetRichTextHeight; insets then count as zero.
                        Measurement lTopMargin = new Measurement(0);
                        Measurement lFieldMargin = new Measurement(0);
                        if (pXFAInfo.Field.Margin != null)
                        {
                            lTopMargin = pXFAInfo.Field.Margin.TopInset;
                            lFieldMargin = pXFAInfo.Field.Margin.LeftInset + pXFAInfo.Field.Margin.RightInset;
                        }

                        // Labels on top need to be accounted for in the location metrics
                        if (pXFAInfo.Field.Caption != null && pXFAInfo.Field.Caption.Placement == Placement.top)
                        {
                            // A top caption pushes the text down, so its reserve counts toward the
                            // offset from the field's top.
                            lTopMargin += pXFAInfo.Field.Caption.Reserve;
                        }
                        if (pXFAInfo.Field.Caption != null)
                        {
                            if (pXFAInfo.Field.Caption.Placement == Placement.left || pXFAInfo.Field.Caption.Placement == Placement.inline)
                            {
                                lFieldMargin += pXFAInfo.Field.Caption.Reserve;
                            }
                        }

                        lDynamicField = new PDFXFAPrimitiveText(_doc, _doc.DocCatalog.Pages[0], new BBRectangleF(), _xfaForm, pXFAInfo, false, false, true);
                        lBoundsRich = new BBRectangleF(0, 0, pWidth - lFieldMargin.ValueInPoints, 0);
                        DeviceRTRenderer lRenderer = new DeviceRTRenderer(lDynamicField.richText, lBoundsRich, ARTRenderer.DisplayModeEnu.FormField, ARTRenderer.WordWrapModeEnu.Normal);
                        BBSizeF lPreferredSize = lRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
                        float lVertOffset = 0f;
                        // Alignment shifts the text only when it is shorter than the container;
                        // for example, 40pt of text in a 100pt container is offset by 60pt for
                        // bottom alignment and by 30pt for middle.
                        if (lPreferredSize.Height < pContainerHeight)
                        {
                            if (pXFAInfo.Field.Para != null && pXFAInfo.Field.Para.VAlign == VAlign.bottom)
                            {
                                lVertOffset = pContainerHeight - lPreferredSize.Height;
                            }
                            else if (pXFAInfo.Field.Para != null && pXFAInfo.Field.Para.VAlign == VAlign.middle)
                            {
                                lVertOffset = (pContainerHeight - lPreferredSize.Height) / 2;
                            }
                        }
                        // If the requested height falls at or above the point where the text
                        // starts, no text fits before it, so the split is at char 0.
                        if (pStartHeight - lTopMargin.ValueInPoints - lVertOffset <= 0)
                        {
                            pSplitCharIndex = 0;
                            return 0;
                        }
                        // The renderer works in text coordinates, so the top margin and alignment
                        // offset are removed before the call.
                        float lSplitHeight = lRenderer.GetSplitHeight(pStartHeight - lTopMargin.ValueInPoints - lVertOffset, ARTRenderer.WordWrapModeEnu.Normal, out pSplitCharIndex);

                        // A zero from the renderer is passed on as zero, without the offsets, and
                        // the index is whatever the renderer set.
                        if (lSplitHeight == 0)
                        {
                            return 0;
                        }
                        // The offsets are added back so that the result is measured from the
                        // field's top again; for example, a 50pt split with a 10pt margin and a
                        // 30pt offset returns 90.
                        return lSplitHeight + lTopMargin.ValueInPoints + lVertOffset;
                    }
                   break;
            }
            pSplitCharIndex = 0;
            return 0;
        }
        #endregion

        /// <summary>
        /// Set once in the constructor and used by every measurement.
        /// </summary>
        private Document _doc;
        private PDFXFAForm _xfaForm;
    }
}
