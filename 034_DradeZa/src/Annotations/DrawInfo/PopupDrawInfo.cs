/*
 * Draws an open popup note for a markup annotation. The note has a coloured header with the
 * parent's subject, title and optionally its creation date, a white body with the parent's rich
 * text, and a folded-corner mark when that text does not fit. The constructor copies the parent's
 * values once, so later changes to the parent are not seen here. Draw turns Rect into a scaled,
 * rotation-adjusted box with GetRect and keeps it inside the crop box. It then flips and unrotates
 * the space and paints fills, outlines, header text and body text in that order. Preferences set
 * the header height, whether author and date show, and the fill opacity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.Annotations.DrawInfo
{
    public class PopupDrawInfo : AnnotationDrawInfo
    {
        private const int PRINT_MARGIN = 36;

        public string ParentSubject;
        public string ParentTitle;
        public DateTime ParentCreationDate;
        public BBColor ParentFilterColor;
        public PDFRichText ParentRichText;
        /// <summary>
        /// Draw checks only this flag; when it is false, Draw returns true without touching the
        /// graphics state.
        /// </summary>
        public bool Open;

        public PopupDrawInfo(AnnotationPopup annotation, global::DradeZa.PageDrawInfo pageInfo, IAnnotationRenderer renderer)
          : base(annotation, pageInfo, renderer)
        {
            AnnotationMarkup annotationMarkup = annotation.PopupParent;
            // A popup whose parent markup is missing is not drawn.
            this.Open = annotation.Open && annotationMarkup != null;
            if (annotationMarkup == null)
                return;
            // These are copies taken at construction; with no parent they keep their default
            // values.
            this.ParentSubject = annotationMarkup.Subject;
            this.ParentTitle = annotationMarkup.Title;
            this.ParentCreationDate = annotationMarkup.CreationDate;
            this.ParentFilterColor = annotationMarkup.FilterColor;
            this.ParentRichText = annotationMarkup.RichText;
        }

        /// <summary>
        /// Shrinks the rectangle by pScale / pBaseScale and moves its corner according to the
        /// combined page and document rotation. At 0 degrees the far y edge stays put. With Y = 10,
        /// height 100 and a ratio of 2, the height becomes 50 and Y becomes 10 + 100 - 50 = 60, so
        /// Y + height is still 110. The 90 and 270 cases also swap width and height.
        /// </summary>
        private BBRectangleF GetRect(BBRectangleF pRect, int pDocRotation, float pScale, float pBaseScale)
        {
            BBRectangleF bbRectangleF = pRect;
            float scaleRatio = pScale / pBaseScale;
            bbRectangleF.Height /= scaleRatio;
            bbRectangleF.Width /= scaleRatio;
            // The % operator keeps the sign, so a sum of -90 stays -90 and takes the default
            // branch, while a sum of 450 gives 90.
            switch ((this.PageInfo.Rotation + pDocRotation) % 360)
            {
                case 90:
                    bbRectangleF.Y += bbRectangleF.Height * scaleRatio;
                    bbRectangleF = new BBRectangleF(bbRectangleF.X, bbRectangleF.Y, bbRectangleF.Height, bbRectangleF.Width);
                    break;
                case 180:
                    bbRectangleF.X -= bbRectangleF.Width;
                    bbRectangleF.Y += bbRectangleF.Height * scaleRatio;
                    break;
                case 270:
                    bbRectangleF.X -= bbRectangleF.Height;
                    bbRectangleF.Y += bbRectangleF.Height * scaleRatio - bbRectangleF.Width;
                    bbRectangleF = new BBRectangleF(bbRectangleF.X, bbRectangleF.Y, bbRectangleF.Height, bbRectangleF.Width);
                    break;
                default:
                    bbRectangleF.Y += bbRectangleF.Height * scaleRatio - bbRectangleF.Height;
                    break;
            }
            return bbRectangleF;
        }

        public override bool Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, DrawParams pDrawParams = null, global::Mirilix.Core.PDF.IRenderServicePrioritySync pauseEvent = null)
        {
            if (this.Open)
            {
                try
                {
                    g.InitializeGS(pScale);
                    BBRectangleF bbRectangleF1 = this.GetRect(this.Rect, pRotation, pScale, pBaseScale);
                    BBRectangleF cropBox = this.PageInfo.CropBox;
                    // Keeps the box 36 units inside the crop box, testing one side per axis. With
                    // a crop right edge of 612 and a box right edge of 600, the box moves by 612 -
                    // 36 - 600 = -24, so its right edge lands at 576. When the box is too wide for
                    // both margins, the right-edge test wins and the left margin is not applied.
                    if ((double)bbRectangleF1.Right > (double)cropBox.Right - 36.0)
                        bbRectangleF1.Offset(cropBox.Right - 36f - bbRectangleF1.Right, 0.0f);
                    else if ((double)bbRectangleF1.Left < (double)cropBox.Left + 36.0)
                        bbRectangleF1.Offset(cropBox.Left + 36f - bbRectangleF1.Left, 0.0f);
                    // The same rule applies vertically, with Bottom tested before Top.
                    if ((double)bbRectangleF1.Bottom > (double)cropBox.Bottom - 36.0)
                        bbRectangleF1.Offset(0.0f, cropBox.Bottom - 36f - bbRectangleF1.Bottom);
                    else if ((double)bbRectangleF1.Top < (double)cropBox.Top + 36.0)
                        bbRectangleF1.Offset(0.0f, cropBox.Top + 36f - bbRectangleF1.Top);
                    // The header is 15.8 units tall, or 31.6 when author and date are shown, which
                    // leaves room for a second text line.
                    float headerHeight = 15.8f;
                    if (APreferences.Keg.ShowAuthorAndDateInPopups)
                        headerHeight *= 2f;
                    float centerY = bbRectangleF1.Top + bbRectangleF1.Height / 2f;
                    // Flips the y axis about the box's vertical centre, so y = centerY + d maps to
                    // centerY - d and the box stays in place while text draws upright. The page
                    // rotation is then undone about the box centre.
                    var pMatrix = new BBMatrix(1f, 0.0f, 0.0f, -1f, 0.0f, 2f * centerY);
                    var pPoint = GraphicUtil.FindCenter(bbRectangleF1);
                    pMatrix.RotateAt(-this.PageInfo.Rotation, pPoint);
                    // For a page rotation of 90 or 270 degrees, the box is rebuilt around its
                    // centre with width and height swapped, so it fits the unrotated space.
                    if (this.PageInfo.Rotation % 180 == 90)
                        bbRectangleF1 = new BBRectangleF(pPoint.X - bbRectangleF1.Height / 2f, pPoint.Y - bbRectangleF1.Width / 2f, bbRectangleF1.Height, bbRectangleF1.Width);
                    g.MultiplyTransform(pMatrix);
                    // Converts a percentage to a 0–255 alpha and truncates it: 50 gives 127.5,
                    // which is stored as 127. The value is not clamped to 0–100 before the byte
                    // cast.
                    int opacity = (int)((double)APreferences.Keg.PrintPopupsOpacity / 100.0 * (double)byte.MaxValue);
                    g.FillOpacity = (byte)opacity;
                    g.DoTransparencyChange();
                    var fillColor = this.ParentFilterColor;
                    g.FillColor = fillColor;
                    BBRectangleF pRectangle1 = new BBRectangleF(bbRectangleF1.X, bbRectangleF1.Top, bbRectangleF1.Width, headerHeight);
                    g.FillRectangle(pRectangle1);
                    g.FillColor = BBColor.White;
                    BBRectangleF pRectangle2 = new BBRectangleF(bbRectangleF1.X, bbRectangleF1.Top + headerHeight, bbRectangleF1.Width, bbRectangleF1.Height - headerHeight);
                    g.FillRectangle(pRectangle2);
                    // Opacity returns to full before outlines and text are drawn, so only the
                    // header and body fills are translucent.
                    g.FillOpacity = byte.MaxValue;
                    g.DoTransparencyChange();
                    IPDFPen pen = g.CreatePen(PDFColors.Black);
                    g.DrawRectangle(pen, bbRectangleF1);
                    g.DrawLine(pen, bbRectangleF1.X, bbRectangleF1.Top + headerHeight, bbRectangleF1.X + bbRectangleF1.Width, bbRectangleF1.Top + headerHeight);
                    pen.Dispose();
                    // Header text is white on a dark header colour and black otherwise.
                    bool isDarkFill = BBColor.IsDark(fillColor);
                    var brush = g.CreateBrush(isDarkFill ? BBColor.White : BBColor.Black);
                    string parentSubject = this.ParentSubject;
                    string parentTitle = this.ParentTitle;
                    var stringBuilder = new StringBuilder();
                    if (!string.IsNullOrEmpty(parentSubject))
                        stringBuilder.Append(parentSubject);
                    if (!string.IsNullOrEmpty(parentTitle))
                        stringBuilder.Append(parentTitle);
                    // Starts from Helvetica and lets each distinct character of subject plus title
                    // swap in a better font. Later characters are checked against the font already
                    // chosen, so one font serves every header string. The set skips characters
                    // that were already looked up.
                    DradeZa.Fonts.Cache.FontItem.AFontItem source = PDFFactory.Worker.GetFontCache().Helvetica;
                    var checkedChars = new HashSet<char>();
                    foreach (char pCharacter in stringBuilder.ToString())
                    {
                        if (!checkedChars.Contains(pCharacter))
                        {
                            checkedChars.Add(pCharacter);
                            if (PDFFactory.Worker.GetFontCache().TryFindBetterFont(source, pCharacter, out var pFontItem))
                                source = pFontItem;
                        }
                    }

                    var font = source.Font;
                    // The transform is saved here and restored after each string, so each
                    // translate and scale starts again from the flipped popup space.
                    var transform = g.Transform;
                    if (!string.IsNullOrEmpty(parentSubject))
                    {
                        // The subject sits at the left of the first header line, 2 units in and 12
                        // down. The 12x scale matches the size passed to DrawString and the width
                        // measurements.
                        g.TranslateTransform(bbRectangleF1.X + 2f, bbRectangleF1.Y + 12f);
                        g.ScaleTransform(12f, 12f);
                        FontRenderer.DrawString(g, font, brush, this.ParentSubject, 12);
                        g.Transform = transform;
                    }
                    if (!string.IsNullOrEmpty(parentTitle))
                    {
                        // The width is measured at size 12 and multiplied by 12 to match the
                        // scale. It is used only to right-align the title when there is no date
                        // line.
                        float titleWidth = FontRenderer.MeasureStringWidth(font, parentTitle, 12) * 12f;
                        if (APreferences.Keg.ShowAuthorAndDateInPopups)
                        {
                            // With author and date on, the title goes at the left and the date at
                            // the right of the second line, which starts at half the doubled
                            // header height.
                            g.TranslateTransform(bbRectangleF1.X + 2f, bbRectangleF1.Y + headerHeight / 2f + 12f);
                            g.ScaleTransform(12f, 12f);
                            FontRenderer.DrawString(g, font, brush, parentTitle, 12);
                            g.Transform = transform;
                            // The standard "g" format gives the current culture's short date and
                            // short time.
                            string str = this.ParentCreationDate.ToString("g");
                            float dateWidth = FontRenderer.MeasureStringWidth(font, str, 12) * 12f;
                            g.TranslateTransform(bbRectangleF1.Right - dateWidth - 2f, bbRectangleF1.Y + headerHeight / 2f + 12f);
                            g.ScaleTransform(12f, 12f);
                            FontRenderer.DrawString(g, font, brush, str, 12);
                        }
                        else
                        {
                            // Without the date line, the title is right-aligned on the single
                            // header line, opposite the subject.
                            g.TranslateTransform(bbRectangleF1.Right - titleWidth - 2f, bbRectangleF1.Y + 12f);
                            g.ScaleTransform(12f, 12f);
                            FontRenderer.DrawString(g, font, brush, parentTitle, 12);
                        }
                        g.Transform = transform;
                    }
                    brush.Dispose();
                    var parentRichText = this.ParentRichText;
                    var smoothingMode = g.SmoothingMode;
                    var deviceRtRenderer = new DeviceRTRenderer(parentRichText, pRectangle2, ARTRenderer.DisplayModeEnu.Editor, g);
                    // The preferred height under normal word wrap is compared with the body height
                    // before rendering; a taller result marks the text as overflowing.
                    bool isOverflowing = (double)deviceRtRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal).Height > (double)pRectangle2.Height;
                    // This clip is not removed before the corner mark, so the mark is limited to
                    // the body area as well.
                    g.IntersectClip(pRectangle2);
                    deviceRtRenderer.Render(ARTRenderer.RenderModeEnu.Normal);
                    if (isOverflowing)
                    {
                        // The overflow mark is an 18-unit square at the body's bottom-right
                        // corner. Two light gray triangles split along its diagonal fill the
                        // square, and a gray line traces its left and top edges.
                        float cornerSize = 18f;
                        var path1 = g.CreateGraphicsPath();
                        path1.AddLines(new BBPointF[3]
                        {
              new BBPointF(bbRectangleF1.Right - cornerSize, bbRectangleF1.Bottom - cornerSize),
              new BBPointF(bbRectangleF1.Right, bbRectangleF1.Bottom - cornerSize),
              new BBPointF(bbRectangleF1.Right - cornerSize, bbRectangleF1.Bottom)
                        });
                        using (var brush1 = g.CreateBrush(PDFColors.LightGray))
                            g.FillPath(brush1, path1);
                        path1.Dispose();
                        var path2 = g.CreateGraphicsPath();
                        path2.AddLines(new BBPointF[3]
                        {
              new BBPointF(bbRectangleF1.Right - cornerSize, bbRectangleF1.Bottom),
              new BBPointF(bbRectangleF1.Right, bbRectangleF1.Bottom - cornerSize),
              new BBPointF(bbRectangleF1.Right, bbRectangleF1.Bottom)
                        });
                        using (var brush2 = g.CreateBrush(PDFColors.LightGray))
                            g.FillPath(brush2, path2);
                        path2.Dispose();
                        var path3 = g.CreateGraphicsPath();
                        path3.AddLines(new BBPointF[3]
                        {
              new BBPointF(bbRectangleF1.Right - cornerSize, bbRectangleF1.Bottom),
              new BBPointF(bbRectangleF1.Right - cornerSize, bbRectangleF1.Bottom - cornerSize),
              new BBPointF(bbRectangleF1.Right, bbRectangleF1.Bottom - cornerSize)
                        });
                        var pen1 = g.CreatePen(PDFColors.Gray);
                        g.DrawPath(pen1, path3);
                        pen1.Dispose();
                        path3.Dispose();
                    }
                    g.SmoothingMode = smoothingMode;
                }
                finally
                {
                    g.FinalizeGS();
                }
            }
            // Returns true whether or not anything was drawn.
            return true;
        }
    }
}
