/*
 * Adds border settings copied from the annotation and overrides DrawBorder to draw them in the
 * annotation's local coordinates, with the origin at the rectangle's corner. BorderMode chooses
 * between a plain rectangle, optionally dashed by BorderPattern, and a style-driven look: solid,
 * dashed, an underline on one edge picked by page rotation, or a fill in Color blended by
 * multiply. Nothing is drawn when the annotation has a normal appearance stream or a zero width.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations.DrawInfo
{
    public class AnnotationDrawInfoWithBorder : AnnotationDrawInfo
    {
        internal Annotation.BorderModeEnu BorderMode;
        public Annotation.BorderStyleEnu BorderStyle;
        public float BorderWidth;
        public BBColor Color;
        public float[] BorderPattern;

        public AnnotationDrawInfoWithBorder(Annotation annotation, PageDrawInfo pageInfo, IAnnotationRenderer renderer) : base(annotation, pageInfo, renderer)
        {
            BorderMode = annotation.BorderMode;
            BorderStyle = annotation.BorderStyle;
            BorderWidth = annotation.BorderWidth;
            BorderPattern = annotation.BorderPattern;
            Color = annotation.Color;
        }

        internal override void DrawBorder(APDFGraphics g)
        {
            // Because this check comes first, a nonzero BorderWidth still draws nothing when a
            // normal appearance stream exists.
            if (HasNormalAppearanceStream) return;

            if (BorderWidth != 0)
            {
                // A stroke is centred on its path, so the rectangle is inset by half the width:
                // width 2 on a 100 by 50 rect gives (1, 1, 98, 48), and the stroke's outer edge
                // meets (0,0) and (100,50).
                BBRectangleF borderRect = new BBRectangleF(BorderWidth / 2, BorderWidth / 2,
                                                           Rect.Width - BorderWidth, Rect.Height - BorderWidth);
                // Saved so it can be put back once the border is drawn.
                float strokeWidth = g.StrokeWidth;
                g.StrokeWidth = BorderWidth;
                switch (BorderMode)
                {
                    case Annotation.BorderModeEnu.Border:
                    {
                        // With a null pattern, whatever dash pattern g already holds stays in
                        // effect.
                        if (BorderPattern != null)
                            g.StrokeDashPattern = BorderPattern;
                        g.DrawRectangle(borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height);
                    }
                        break;
                    case Annotation.BorderModeEnu.BS:
                        switch (BorderStyle)
                        {
                            case Annotation.BorderStyleEnu.Solid:
                                g.DrawRectangle(borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height);
                                break;
                            case Annotation.BorderStyleEnu.Dashed:
                                // Unlike Border mode, the pattern is assigned even when it is
                                // null.
                                g.StrokeDashPattern = BorderPattern;
                                g.DrawRectangle(borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height);
                                break;
                            case Annotation.BorderStyleEnu.Underline:
                                // Only the page rotation is used here, not the view rotation; each
                                // of 0, 90, 180 and 270 picks a different edge of borderRect, and
                                // any other value draws no line.
                                switch (PageInfo.Rotation % 360)
                                {
                                    case 0:
                                        g.DrawLine(borderRect.X, borderRect.Y, borderRect.X + borderRect.Width, borderRect.Y);
                                        break;
                                    case 90:
                                        g.DrawLine(borderRect.X + borderRect.Width, borderRect.Y, borderRect.X + borderRect.Width, borderRect.Y + borderRect.Height);
                                        break;
                                    case 180:
                                        g.DrawLine(borderRect.X + borderRect.Width, borderRect.Y + borderRect.Height, borderRect.X, borderRect.Y + borderRect.Height);
                                        break;
                                    case 270:
                                        g.DrawLine(borderRect.X, borderRect.Y + borderRect.Height, borderRect.X, borderRect.Y);
                                        break;
                                }
                                break;
                            case Annotation.BorderStyleEnu.Fill:
                                // Multiply blending darkens what is underneath instead of covering
                                // it; the fill covers borderRect, not the full Rect.
                                g.FillColor = Color;
                                g.EnableBlendMode();
                                g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
                                g.DoTransparencyChange();
                                g.FillRectangle(borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height);
                                break;
                        }
                        break;
                }
                // Later drawing on g gets its original stroke width back.
                g.StrokeWidth = strokeWidth;
            }
        }
    }
}
