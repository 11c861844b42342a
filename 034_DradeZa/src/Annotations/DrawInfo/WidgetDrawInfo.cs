/*
 * Draws a form-field widget in up to three layers. The first is its normal appearance stream,
 * drawn through the base class. The second is a selection-coloured fill while the linked field is
 * being edited. The last is the field's own drawing, clipped to the widget rectangle. Each layer
 * runs inside its own PushGS/PopGS pair, so transform changes do not pass from one layer to the
 * next.
 */
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Annotations.DrawInfo
{
    public class WidgetDrawInfo : AnnotationDrawInfo
    {
        /// <summary>
        /// This may be null; then only the appearance stream can be drawn, with no overlay and no
        /// field drawing.
        /// </summary>
        private AcroFormField m_oField;

        public WidgetDrawInfo(AnnotationWidget annotation, AcroFormField field, global::DradeZa.PageDrawInfo pageInfo, IAnnotationRenderer renderer)
          : base(annotation, pageInfo, renderer)
        {
            this.m_oField = field;
        }

        public override bool Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, DrawParams pDrawParams = null, global::Mirilix.Core.PDF.IRenderServicePrioritySync pauseEvents = null)
        {
            bool drawn = true;
            // A missing DrawParams is replaced, so the field's Dim setting can be read below.
            if (pDrawParams == null)
                pDrawParams = new DrawParams();
            bool isHighlighted = this.m_oField != null && this.m_oField.IsHighlight(g);
            bool isXFASignature = this.m_oField != null && this.m_oField.IsXFASignature;
            // The stored appearance is used only for an open document with no highlight. It also
            // requires that the form's NeedAppearances flag is off, unless the field is an XFA
            // signature; the non-short-circuit | reads NeedAppearances in either case.
            if (this.HasNormalAppearanceStream && !this.Annotation.Document.IsClosed && (!this.Annotation.Document.DocCatalog.AcroForm.NeedAppearances | isXFASignature) && !isHighlighted)
            {
                g.PushGS(GSCloneEnum.Matrix);
                drawn = base.Draw(g, cancel, pRectangle, pRotation, pScale, pBaseScale, pDrawParams, pauseEvents);
                g.PopGS();
            }
            // A false result from the appearance stream skips all further drawing and is returned.
            // When the stream was not drawn, drawn stays true.
            if (drawn)
            {
                g.PushGS(GSCloneEnum.Matrix);
                this.InitGraphics(g, null, pRectangle, pRotation, pScale, pBaseScale);
                if (this.m_oField != null && this.m_oField.EditMode && this.m_oField.AllowEditing)
                {
                    IPDFBrush brush = g.CreateBrush(AcroFormField.GetSelectColor());
                    g.FillRectangle(brush, 0.0f, 0.0f, this.Rect.Width, this.Rect.Height);
                    brush.Dispose();
                }
                g.PopGS();
                if (this.m_oField != null)
                {
                    try
                    {
                        g.PushGS(GSCloneEnum.Matrix);
                        g.IntersectClip(this.Rect);

                        // The field's result becomes the method's result, and the finally block
                        // still pops the state pushed above.
                        return this.m_oField.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDrawParams.Dim);
                    }
                    finally
                    {
                        g.PopGS();
                    }
                }
            }
            return drawn;
        }
    }
}
