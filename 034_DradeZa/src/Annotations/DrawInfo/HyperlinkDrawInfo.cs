/*
 * Draws a link annotation as a selection-coloured highlight over its quadrilaterals, or over its
 * whole rectangle, followed by a border. Draw sets up the graphics state. It fills the highlight
 * when the global outline flag is on, or otherwise only while the annotation is pressed. It then
 * always calls DrawBorder, even for thumbnails. DrawBorder traces the same quadrilateral list, and
 * falls back to the base rectangle border when the list is empty. The graphics state is finalized
 * in a finally block, so it is undone even if drawing throws.
 */
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.Annotations.DrawInfo
{
    public class HyperlinkDrawInfo : AnnotationDrawInfoWithBorder
    {
        /// <summary>
        /// Each array is traced as one closed figure. The list must not be null, because Draw and
        /// DrawBorder both read its Count, and an empty list switches both of them to the plain
        /// rectangle.
        /// </summary>
        public System.Collections.Generic.List<BBPointF[]> QuadPointsNormalized;

        public HyperlinkDrawInfo(AnnotationHyperlink hyperlink, System.Collections.Generic.List<BBPointF[]> quadPointsNormalized, global::DradeZa.PageDrawInfo pageInfo, IAnnotationRenderer renderer)
          : base(hyperlink, pageInfo, renderer)
        {
            this.QuadPointsNormalized = quadPointsNormalized;
        }

        public override bool Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, DrawParams pDrawParams = null, global::Mirilix.Core.PDF.IRenderServicePrioritySync pauseEvent = null)
        {
            try
            {
                // The rectangle fills below start at 0,0 and span Rect's width and height, so they
                // rely on the coordinate space that InitGraphics sets up here.
                g.InitializeGS(pScale);
                this.InitGraphics(g, null, pRectangle, pRotation, pScale, pBaseScale);
                // Thumbnails get no highlight but still reach DrawBorder.
                if (!g.IsThumbnail)
                {
                    // This is a static flag; when it is set, every link is highlighted whatever
                    // its state.
                    if (AnnotationHyperlink.SHOW_OUTLINE_MODE)
                    {
                        if (this.QuadPointsNormalized.Count > 0)
                        {
                            var path1 = g.CreateGraphicsPath();
                            foreach (BBPointF[] bbPointFArray in this.QuadPointsNormalized)
                            {
                                path1.AddLines(bbPointFArray);
                                // Closing each figure ends it, so the next quadrilateral starts a
                                // separate polygon instead of being joined to this one by an edge.
                                path1.CloseFigure();
                            }
                            g.FillPath(g.CreateBrush(PDFColors.BB_SELECT), path1);
                            path1.Dispose();
                        }
                        else
                            g.FillRectangle(g.CreateBrush(PDFColors.BB_SELECT), 0.0f, 0.0f, this.Rect.Width, this.Rect.Height);
                    }
                    else
                    {
                        // Without the outline flag only the Down state gets a highlight; any other
                        // state matches no case and draws nothing here.
                        switch (this.Annotation.AnnotationState)
                        {
                            case global::DradeZa.Annotations.Annotation.AnnotationStateEnu.Down:
                                if (this.QuadPointsNormalized.Count > 0)
                                {
                                    var path1 = g.CreateGraphicsPath();
                                    foreach (BBPointF[] bbPointFArray in this.QuadPointsNormalized)
                                    {
                                        path1.AddLines(bbPointFArray);
                                        path1.CloseFigure();
                                    }
                                    g.FillPath(g.CreateBrush(PDFColors.BB_SELECT), path1);
                                    path1.Dispose();
                                    // This break leaves the switch, so the rectangle fill below
                                    // runs only when there are no quadrilaterals.
                                    break;
                                }
                                g.FillRectangle(g.CreateBrush(PDFColors.BB_SELECT), 0.0f, 0.0f, this.Rect.Width, this.Rect.Height);
                                break;
                        }
                    }
                }
                this.DrawBorder(g);
            }
            finally
            {
                g.FinalizeGS();
            }
            return true;
        }

        internal override void DrawBorder(APDFGraphics g)
        {
            // A dash pattern of exactly one zero entry, such as [0], means no border at all. This
            // runs before the quadrilateral check, so it also suppresses the base rectangle
            // border. Patterns such as [3] or [3, 0] pass.
            if (this.BorderPattern != null && this.BorderPattern.Length == 1 && BBMath.IsZero(this.BorderPattern[0]))
                return;
            g.StrokeColor = this.Color;
            if (this.QuadPointsNormalized.Count > 0)
            {
                // With quadrilaterals and a normal appearance stream nothing is stroked here,
                // although StrokeColor has already been changed.
                if (this.HasNormalAppearanceStream)
                    return;

                // A zero border width skips all drawing, the Fill style included.
                if (this.BorderWidth != 0.0)
                {
                    float strokeWidth = g.StrokeWidth;
                    g.StrokeWidth = this.BorderWidth;
                    var path1 = g.CreateGraphicsPath();
                    foreach (var quadPointsNormalized in this.QuadPointsNormalized)
                    {
                        // The Underline style adds only the segment from each quadrilateral's
                        // first point to its second. StartFigure keeps each segment apart from the
                        // next one.
                        if ((this.BorderMode == global::DradeZa.Annotations.Annotation.BorderModeEnu.Border
                             || this.BorderMode == global::DradeZa.Annotations.Annotation.BorderModeEnu.BS)
                          && this.BorderStyle == global::DradeZa.Annotations.Annotation.BorderStyleEnu.Underline)
                        {
                            path1.AddLine(quadPointsNormalized[0], quadPointsNormalized[1]);
                            path1.StartFigure();
                        }
                        else
                        {
                            path1.AddLines(quadPointsNormalized);
                            path1.CloseFigure();
                        }
                    }
                    // Border mode strokes with the optional dash pattern, and BS mode chooses by
                    // style. Any other mode builds the path but draws nothing.
                    switch (this.BorderMode)
                    {
                        case global::DradeZa.Annotations.Annotation.BorderModeEnu.Border:
                            if (this.BorderPattern != null)
                                g.StrokeDashPattern = this.BorderPattern;
                            g.DrawPath(path1);
                            break;
                        case global::DradeZa.Annotations.Annotation.BorderModeEnu.BS:
                            switch (this.BorderStyle)
                            {
                                case global::DradeZa.Annotations.Annotation.BorderStyleEnu.Solid:
                                    g.DrawPath(path1);
                                    break;
                                case global::DradeZa.Annotations.Annotation.BorderStyleEnu.Dashed:
                                    g.StrokeDashPattern = this.BorderPattern;
                                    g.DrawPath(path1);
                                    break;
                                case global::DradeZa.Annotations.Annotation.BorderStyleEnu.Underline:
                                    g.DrawPath(path1);
                                    break;
                                case global::DradeZa.Annotations.Annotation.BorderStyleEnu.Fill:
                                    // The blend mode is saved and put back around the multiply
                                    // fill, so it does not carry into later drawing.
                                    var blendMode = g.BlendMode;
                                    g.EnableBlendMode();
                                    g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
                                    g.FillPath(g.CreateBrush(this.Color), path1);
                                    g.BlendMode = blendMode;
                                    break;
                            }
                            break;
                    }
                    path1.Dispose();
                    g.StrokeWidth = strokeWidth;
                }
            }
            else
                base.DrawBorder(g);
        }
    }
}
