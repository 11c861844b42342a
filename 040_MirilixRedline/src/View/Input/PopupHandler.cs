/*
 * Paints open annotation popups on a PDF page and chooses the mouse cursor while the pointer is
 * over them. GetPopupMetrics is the single layout routine: it converts a popup's PDF rectangle to
 * screen space and derives the text, close-button and icon areas, so CheckMouse's hit areas match
 * what DrawPopup paints. Draw walks a page's open popups, holds back the one belonging to the
 * active annotation and paints it last, with a pointer toward its annotation. DrawPopup layers the
 * shadow, the coloured frame, the white text area, the rich text, the header image and text, then
 * the pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.View;
using Mirilix.Redline.View.Controls;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.Input
{
    public class PopupHandler
    {
        /// <summary>
        /// Height in screen pixels of the header band that holds the icon, subject and close image.
        /// The close size is the strip width reserved at the right of the text area.
        /// </summary>
        private const int POPUP_HEADER = 20;
        private const int POPUP_CLOSE_SIZE = 20;

        private Redline m_Redline;

        public PopupHandler(Redline pRedline)
        {
            m_Redline = pRedline;
        }

        /// <summary>
        /// Returns true when the mouse is inside the popup, or when pOverride forces the popup to
        /// be treated as hit, so the caller knows the popup owns this mouse event. The cursor is
        /// only assigned when it differs from the current one.
        /// </summary>
        internal bool CheckMouse(DocumentView pDocumentView, MouseEventArgs pMouseEventArgs, AnnotationPopup pPopup, bool pOverride)
        {
            Rectangle popupRectanlge;
            Rectangle richTextRectangle;
            Rectangle closeRectangle;
            Rectangle annotationRectangle;

            GetPopupMetrics(pDocumentView, pPopup, 0, 0, out popupRectanlge, out richTextRectangle, out closeRectangle, out annotationRectangle);
            // The move and size handles are 12x12 squares centred on the popup's bottom-left and
            // bottom-right corners. For a popup at (100,200) sized 150x80, they are (94,274) and
            // (244,274).
            Rectangle moveRect = new Rectangle(popupRectanlge.X - 6, popupRectanlge.Y + popupRectanlge.Height - 6, 12, 12);
            Rectangle sizeRect = new Rectangle(popupRectanlge.X + popupRectanlge.Width - 6, popupRectanlge.Y + popupRectanlge.Height - 6, 12, 12);

            if (pOverride || popupRectanlge.Contains(pMouseEventArgs.Location))
            {
                // Checks run in priority order. Without comment permission, only the default
                // cursor is shown. Otherwise the handles come first, then the text area, then the
                // annotation icon.
                if (!pPopup.Doc.DocSecurityFlags.CanComment)
                {
                    if (pDocumentView.Cursor != Cursors.Default)
                    {
                        pDocumentView.Cursor = Cursors.Default;
                    }
                }
                else if (moveRect.Contains(pMouseEventArgs.Location) || sizeRect.Contains(pMouseEventArgs.Location))
                {
                    // The move cursor is also stored as the annotation cursor in the preference
                    // manager.
                    Cursor cursor = m_Redline.ActivePreferenceManager.UIManager.MovePointAllCursor;
                    m_Redline.ActivePreferenceManager.AnnotationCursor = cursor;
                    if (pDocumentView.Cursor != cursor)
                    {
                        pDocumentView.Cursor = cursor;
                    }
                }
                else if (richTextRectangle.Contains(pMouseEventArgs.Location))
                {
                    Cursor cursor = m_Redline.ActivePreferenceManager.UIManager.IBeamCursor;
                    if (pDocumentView.Cursor != cursor)
                    {
                        pDocumentView.Cursor = cursor;
                    }
                }
                else if (annotationRectangle.Contains(pMouseEventArgs.Location))
                {
                    if (pDocumentView.Cursor != Cursors.Hand)
                    {
                        pDocumentView.Cursor = Cursors.Hand;
                    }
                }
                else if (pDocumentView.Cursor != Cursors.Default)
                {
                    pDocumentView.Cursor = Cursors.Default;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The active annotation is read from the application's active document view, not from
        /// pDocumentView. If that view does not hold a PDF tab, nothing is drawn.
        /// </summary>
        public void Draw(DocumentView pDocumentView, RectangleF pClipRect, APDFGraphics pGraphics, Page pPage)
        {
            DocumentView activeDocumentView = m_Redline.ActiveViewManager.DocumentView;
            PDFDocumentTab activePDFDocumentTab = activeDocumentView.DocumentTab as PDFDocumentTab;
            if (activePDFDocumentTab == null)
            {
                return;
            }
            // Found active  popup parent
            Annotation popupParent = activePDFDocumentTab.SelectionManager.ActiveAnnotation;

            //start the drawing
            List<AnnotationPopup> popups = pPage.AnnotationPopups;

            AnnotationPopup activePopup = null;

            foreach (AnnotationPopup popup in popups)
            {
                // Popups that are being moved are skipped here.
                if ((popup.Open) && !popup.Moving)
                {
                    if (popup.PopupParent == popupParent)
                    {
                        activePopup = popup;
                    }
                    else
                    {
                        DrawPopup(pGraphics, pClipRect, pDocumentView, popup, 0, 0, false);
                    }
                }
            }

            // Painted after the others so the active popup and its pointer end up on top.
            if (activePopup != null)
            {
                DrawPopup(pGraphics, pClipRect, pDocumentView, activePopup, 0, 0, true);
            }
        }

        /// <summary>
        /// The screen origin is PDFToScreen of the popup's corner at (X, Y + Height). Width and
        /// height are multiplied only by Redline.BaseScaleX/Y, not converted through PDFToScreen.
        /// The offsets shift the whole layout in screen pixels.
        /// </summary>
        public void GetPopupMetrics(DocumentView pDocumentView, AnnotationPopup pPopup, int pOffsetX, int pOffsetY, out System.Drawing.Rectangle pPopupRectangle, out System.Drawing.Rectangle pRichTextRectangle, out System.Drawing.Rectangle pCloseRecangle, out System.Drawing.Rectangle pIconRectangle)
        {
            RectangleF rect = pPopup.Rect;
            PointF pt = new PointF(rect.X, rect.Y + rect.Height);
            PointF delta = pDocumentView.PDFToScreen(pt);
            delta.X += pOffsetX;
            delta.Y += pOffsetY;

            float width = (pPopup.Rect.Width) * Redline.BaseScaleX;
            float height = (pPopup.Rect.Height) * Redline.BaseScaleY;

            pPopupRectangle = Rectangle.Round(new System.Drawing.RectangleF(delta.X, delta.Y, width, height));

            // The text area starts below one 20-pixel header band, or two bands (40) when author
            // and date are shown. Example: a 150x80 popup at (100,200) with author and date gets
            // text rectangle (103,240,144,37).
            int yOffset = POPUP_HEADER;
            if (PreferenceKeg.ShowAuthorAndDateInPopups)
            {
                yOffset *= 2;
            }
            pRichTextRectangle = new System.Drawing.Rectangle(3 + pPopupRectangle.X, yOffset + pPopupRectangle.Y, pPopupRectangle.Width - 6, pPopupRectangle.Height - (yOffset + 3));

            Size closeSize = Properties.Resources.ClosePopup.Size;
            // The close image is right-aligned 3 pixels from the edge and centred vertically in
            // the header. A 16x16 image on that popup sits at (231,202).
            pCloseRecangle = new System.Drawing.Rectangle(pPopupRectangle.Right - 3 - closeSize.Width, pPopupRectangle.Y + (POPUP_HEADER - closeSize.Height) / 2, closeSize.Width, closeSize.Height);

            Image image = m_Redline.GetAnnotationImage(pPopup.PopupParent);
            Size imageSize = image.Size;

            // The annotation icon sits 3 pixels from the left and is centred in the header the
            // same way; its size comes from the image.
            pIconRectangle = new System.Drawing.Rectangle(pPopupRectangle.X + 3, pPopupRectangle.Y + (POPUP_HEADER - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
        }

        public void DrawPopup(APDFGraphics pGraphics, RectangleF pClipRect, DocumentView pDocumentView, AnnotationPopup pPopup, int pOffsetX, int pOffsetY, bool pActive)
        {
            Rectangle popupRectanlge;
            Rectangle richTextRectangle;
            Rectangle closeRectangle;
            Rectangle iconRectangle;
            GetPopupMetrics(pDocumentView, pPopup, pOffsetX, pOffsetY, out popupRectanlge, out richTextRectangle, out closeRectangle, out iconRectangle);

            // An empty clip rectangle means the whole popup is drawn; otherwise popups outside the
            // clip are skipped.
            if (!pClipRect.IsEmpty && !pClipRect.IntersectsWith(popupRectanlge))
            {
                return;
            }

            GraphicsPath path = GraphicUtil.BuildRoundedRectangle(popupRectanlge, 3f);
            // An infinite region XORed with the rounded outline leaves everything except the
            // popup, so the shadow only lands outside it.
            Region region = new Region();
            region.MakeInfinite();
            region.Xor(path);
            pGraphics.Clip = region;


            Boolean isActive = pPopup.PopupParent.ActivationState == Annotation.ActivationStateEnu.Active;
            int alpha = (isActive) ? 255 : 224;

            //paint the shadow

            GraphicsPath shadowPath = GraphicUtil.BuildRoundedRectangle(new RectangleF(popupRectanlge.X - 0.5f, popupRectanlge.Y - 0.5f, popupRectanlge.Width + 2.5f, popupRectanlge.Height + 2.5f), 4.5f);
            PathGradientBrush pathBrush = new PathGradientBrush(shadowPath);
            pathBrush.CenterColor = Color.Black;
            pathBrush.SurroundColors = new Color[] { Color.FromArgb(32, 192, 192, 192) };
            // FocusScales keep the black centre colour over all but about 10 pixels of each
            // dimension, so only the fading rim shows beyond the popup. Width 150 gives focusX =
            // 140 / 150 ≈ 0.933.
            float focusX = (((popupRectanlge.Width - 10f) / popupRectanlge.Width));
            float focusY = (((popupRectanlge.Height - 10f) / popupRectanlge.Height));
            pathBrush.FocusScales = new PointF(focusX, focusY);

            pGraphics.FillPath(pathBrush, shadowPath);

            shadowPath.Dispose();
            pathBrush.Dispose();

            pGraphics.ResetClip();
            region.Dispose();
            // The clip now excludes only the text area, so the next fill paints the frame and
            // header in the annotation's filter colour. The alpha is 255 for an active annotation
            // and 224 otherwise.
            region = new Region();
            region.MakeInfinite();
            region.Xor(richTextRectangle);
            pGraphics.Clip = region;

            Color bgCloseColor = Color.FromArgb(alpha, pPopup.PopupParent.FilterColor);
            SmoothingMode oldSmoothningMode = pGraphics.SmoothingMode;
            // Smoothing is turned off for the frame fill and restored right after.
            pGraphics.SmoothingMode = SmoothingMode.None;
            SolidBrush closeBrush = new SolidBrush(bgCloseColor);
            pGraphics.FillPath(closeBrush, path);
            pGraphics.SmoothingMode = oldSmoothningMode;


            //SetClip Text
            Region textRegion = new Region(richTextRectangle);
            // From here the text area itself is the clip. Its width is then reduced by the close
            // strip to leave a column on the right.
            pGraphics.Clip = textRegion;

            //Adjust the rectangle (close button on right)
            richTextRectangle.Width -= POPUP_CLOSE_SIZE;

            float scaleX = Redline.BaseScaleX;
            float scaleY = Redline.BaseScaleY;

            pGraphics.ScaleTransform(scaleX, scaleY);

            // Coordinates are divided by the scale so that, after ScaleTransform, they land back
            // on the same pixels. With scale 1.5, x = 103 becomes about 68.67 and is drawn at 103.
            // The rich text is laid out in these unscaled units.
            float width = (richTextRectangle.Width) / scaleX;
            float height = (richTextRectangle.Height) / scaleY;
            float x = richTextRectangle.X / scaleX;
            float y = richTextRectangle.Y / scaleY;

            RectangleF fRect = new RectangleF(x, y, width, height);

            Color bgTextColor = Color.FromArgb(alpha, Color.White);
            SolidBrush textBrush = new SolidBrush(bgTextColor);
            pGraphics.FillRectangle(textBrush, fRect);
            textBrush.Dispose();


            // Rich text is rendered only when the popup is not being edited: Normal mode when its
            // annotation is active, Trace mode otherwise.
            if (!pPopup.Editing)
            {
                oldSmoothningMode = pGraphics.SmoothingMode;
                pGraphics.SmoothingMode = SmoothingMode.HighQuality;

                ARTRenderer.RenderModeEnu renderMode;
                renderMode = isActive ? ARTRenderer.RenderModeEnu.Normal : ARTRenderer.RenderModeEnu.Trace;

                pPopup.PopupParent.RichText.Render(pGraphics, fRect, renderMode, ARTRenderer.DisplayModeEnu.LogicalLinesOnly);

                pGraphics.SmoothingMode = oldSmoothningMode;
            }

            pGraphics.ResetClip();
            // The transform is reset before the following screen-pixel drawing, which uses the
            // unscaled rectangles.
            pGraphics.ResetTransform();
            region.Dispose();
            textRegion.Dispose();

            //Need to paint over behind scroll bar
            if (!pPopup.Editing)
            {
                // The strip cut from the text width is filled with a disabled scroll bar image
                // when the popup is not being edited.
                Rectangle scrollRect = new Rectangle(richTextRectangle.X + richTextRectangle.Width, richTextRectangle.Y, POPUP_CLOSE_SIZE, richTextRectangle.Height);
                DocumentViewVScrollBar.PaintDisabled(pGraphics, scrollRect);
            }

            //draw the close button
            Boolean tooDark = DarkColorTest(bgCloseColor);

            // A header colour judged dark gets the white close image and white header text;
            // otherwise both are black.
            Bitmap closeImage = tooDark ? Properties.Resources.ClosePopupWhite : Properties.Resources.ClosePopup;

            pGraphics.DrawImage(closeImage, closeRectangle.X, closeRectangle.Y, closeRectangle.Width, closeRectangle.Height);

            //draw the Annotation Icon
            Image annotationImage = m_Redline.GetAnnotationImage(pPopup.PopupParent);

            pGraphics.DrawImage(annotationImage, iconRectangle.X, iconRectangle.Y, iconRectangle.Width, iconRectangle.Height);

            //draw the Subject text
            Color bgSubjectColor = tooDark ? Color.White : Color.Black;
            bgSubjectColor = Color.FromArgb(alpha, bgSubjectColor);

            TextFormatFlags textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            // The height of a single "t" in the view's font sets the text line height used for the
            // header rows.
            Size textsize = TextRenderer.MeasureText(pGraphics.RawGraphics, "t", pDocumentView.Font, Size.Empty, textFlags);

            // The subject runs from 6 pixels right of the icon up to the close image's left edge,
            // centred in the header. Long text is cut with an ellipsis.
            int splx = iconRectangle.X + iconRectangle.Width + 6;
            int sply = popupRectanlge.Y + (POPUP_HEADER - textsize.Height) / 2;
            int splw = (closeRectangle.X - splx);
            int splh = textsize.Height;
            Rectangle subjectTextRect = new Rectangle(splx, sply, splw, splh);

            TextRenderingHint oldTextRenderHint = pGraphics.RawGraphics.TextRenderingHint;
            pGraphics.RawGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            TextRenderer.DrawText(pGraphics.RawGraphics, pPopup.PopupParent.Subject, pDocumentView.Font, subjectTextRect, bgSubjectColor, Color.Transparent, textFlags);

            if (PreferenceKeg.ShowAuthorAndDateInPopups)
            {

                //draw the Author text
                splw = (popupRectanlge.Right - 3 - splx);
                // The author/date row is 20 pixels lower and runs to 3 pixels from the right edge.
                // It is split in half: author left-aligned on the left, date right-aligned on the
                // right.
                int halfw = splw / 2;
                Rectangle authorTextRect = new Rectangle(splx, sply + 20, halfw, splh);
                TextRenderer.DrawText(pGraphics.RawGraphics, pPopup.PopupParent.Title, pDocumentView.Font, authorTextRect, bgSubjectColor, Color.Transparent, textFlags);

                //draw the date text
                textFlags = textFlags;
                textFlags |= TextFormatFlags.Right;

                Rectangle dateTextRect = new Rectangle(splx + halfw, sply + 20, halfw, splh);
                DateTime date = pPopup.PopupParent.ModDate;
                // The modification date is shown with the current culture's short date and short
                // time.
                String dateText = date.ToShortDateString() + " " + date.ToShortTimeString();
                TextRenderer.DrawText(pGraphics.RawGraphics, dateText, pDocumentView.Font, dateTextRect, bgSubjectColor, Color.Transparent, textFlags);
            }

            pGraphics.RawGraphics.TextRenderingHint = oldTextRenderHint;

            path.Dispose();
            closeBrush.Dispose();


            // Only the active popup gets a pointer. Its annotation's bounding points are converted
            // to screen space first.
            if (pActive)
            {
                PDFDocumentTab tab = pDocumentView.DocumentTab as PDFDocumentTab;
                PointF[] anArrayOfPoints = tab.GetAnnotationBoundingPts(pPopup.PopupParent);
                int i;
                for (i = 0; i < anArrayOfPoints.Length; i++)
                {
                    anArrayOfPoints[i] = pDocumentView.PDFToScreen(anArrayOfPoints[i]);
                }

                RectangleF annotationRect = GraphicUtil.FindBoundingBoxPoints(anArrayOfPoints);

                // No pointer is drawn when the annotation's screen bounding box overlaps the
                // popup.
                if (annotationRect.IntersectsWith(popupRectanlge))
                {
                    return;
                }

                // XORing the infinite region with both the annotation polygon and the popup
                // rectangle clips out both shapes, since they do not overlap here. The triangle
                // then shows only in the gap between them.
                region = new Region();
                region.MakeInfinite();
                GraphicsPath anntPath = new GraphicsPath();
                anntPath.AddLines(anArrayOfPoints);
                anntPath.CloseFigure();
                region.Xor(anntPath);
                anntPath.Dispose();
                region.Xor(popupRectanlge);
                pGraphics.Clip = region;

                PointF center = GraphicUtil.FindCenter(annotationRect);
                PointF popupCenter = GraphicUtil.FindCenter(popupRectanlge);
                Single raidus = 8.0f;
                // The triangle's apex is the annotation centre. Its other two corners come from
                // GetNormalFromLine on the popup-to-annotation line with offsets +8 and -8.
                PointF lineNormal = GraphicUtil.GetNormalFromLine(popupCenter, center, raidus);
                PointF lineNormal2 = GraphicUtil.GetNormalFromLine(popupCenter, center, -raidus);

                GraphicsPath triangle = new GraphicsPath();
                triangle.AddLine(center, lineNormal);
                triangle.AddLine(lineNormal, lineNormal2);
                triangle.CloseFigure();
                // The pointer uses the filter colour at full opacity, whatever the active alpha.
                SolidBrush triangleBrush = new SolidBrush(pPopup.PopupParent.FilterColor);
                pGraphics.FillPath(triangleBrush, triangle);
                triangleBrush.Dispose();
                triangle.Dispose();

                pGraphics.ResetClip();
                region.Dispose();

            }

        }




        /// <summary>
        /// Alpha is ignored. Example: (100,120,140) has average 120 and counts as dark;
        /// (200,200,40) has total 440 and average 146 and does not.
        /// </summary>
        internal static Boolean DarkColorTest(Color pColor)
        {
            Int32 r = pColor.R;
            Int32 g = pColor.G;
            Int32 b = pColor.B;
            Int32 total = r + g + b;
            Int32 average = (r + g + b) / 3;
            return ((total < 256) || (average < 128));
        }
    }
}
