/*
 * Builds a new one-page stamp PDF in the stamp folder and makes it the active document.
 * CreateStamp picks a Letter or A4 page from the metric-units preference and resizes it when the
 * requested stamp plus its margin will not fit. It inserts the page inside a transaction and hands
 * it to the nested StampTemplateItem, which adds square, polygon and free-text annotations for the
 * chosen template. Title, author, blend mode, opacity and rotation go into the document info under
 * the same keys PDFStampServiceAPI later edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core
{
    public class PDFStampCreator : IStampCreator
    {
        /// <summary>
        /// Page sizes in PDF points, at 72 points per inch.
        /// </summary>
        private static float US_LETTER_WIDTH_PTS = 612;
        private static float US_LETTER_HEIGHT_PTS = 792;
        private static float A4_WIDTH_PTS = 595;
        private static float A4_HEIGHT_PTS = 842;

        private string _stampDir;
        private Documents _docs;

        public PDFStampCreator(Documents pDocs, string pStampDir)
        {
            _docs = pDocs;
            _stampDir = pStampDir;
        }

        public void CreateStamp(string pSubject, string pAuthor, float pWPts, float pHPts, int pOpacity, int pRotation, StampTemplateEnum pTemplate,
            string pBlendMode, BBColor pTextColor, BBColor pLineColor)
        {
            // Splitting on invalid file-name characters and joining with "_" turns each such
            // character into an underscore, so "A/B" becomes "A_B.pdf".
            string path = Path.Combine(_stampDir, string.Join("_", pSubject.Split(Path.GetInvalidFileNameChars())) + ".pdf");
            Document doc = _docs.CreateNewDocument(path, true);
            doc.IsStamp = true;

            bool metric = APreferences.UnitsAreMetric(APreferences.Keg.ApplicationUnits);
            float w = metric ? A4_WIDTH_PTS : US_LETTER_WIDTH_PTS;
            float h = metric ? A4_HEIGHT_PTS : US_LETTER_HEIGHT_PTS;
            // The stamp starts with a 72-point (one inch) offset from the left and top edges.
            float x = 72;
            float y = 72;
            // If the stamp plus the offset is wider than the page, the page width becomes the
            // stamp width and the offset drops to 0. For example, on Letter a 600-point stamp
            // gives 672 > 612, so w = 600 and x = 0. Height is handled the same way below.
            if (pWPts + x > w)
            {
                w = pWPts;
                x = 0;
            }
            if (pHPts + y > h)
            {
                h = pHPts;
                y = 0;
            }
            float newX = x;
            // The lower edge is placed at h - y - pHPts, so the top edge sits y points below the
            // page top when y grows upward. For Letter, with a 100-point stamp, newY = 792 - 72 -
            // 100 = 620.
            float newY = h - y - pHPts;

            // Page insertion, template annotations and info changes all happen between this call
            // and TransactionEnd.
            doc.TransactionStart("*", DocTransRebuildEnum.DocTransRebuildPages);
            // Insert takes the page size in inches, hence the division by 72. The new page goes at
            // index 0, which the next line reads back.
            doc.DocCatalog.Pages.Insert(0, w / 72f, h / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.Bitmap_ZIP);
            StampTemplateItem stampTemplateItem = new StampTemplateItem(pTemplate);

            Page page = doc.DocCatalog.Pages[0];
            // Keeps the existing media, crop, trim and bleed boxes and passes the stamp rectangle
            // as the extra box.
            page.UpdatePageSetup(page.MediaBox, page.CropBox, page.TrimBox, page.BleedBox,
                new BBRectangleF(newX, newY, pWPts, pHPts), 1, 0, BBPointF.Empty, false);

            // Annotations are loaded before ApplyTemplate adds new ones to the page.
            page.Annotations.Load(false, true);
            stampTemplateItem.ApplyTemplate(page, pSubject, newX, newY, pWPts, pHPts, pTextColor, pLineColor);
            doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, pSubject);
            doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, pAuthor);
            doc.DocumentInfo.SetInfo("BlendMode", pBlendMode);
            // Opacity arrives as a percentage and is stored as a fraction, so 75 is written as
            // "0.75" using PDFUtil.NFI formatting.
            doc.DocumentInfo.SetInfo("Opacity", decimal.ToSingle(pOpacity / (decimal)100.0).ToString(PDFUtil.NFI));
            doc.DocumentInfo.SetInfo("Rotation", decimal.ToSingle(pRotation).ToString(PDFUtil.NFI));
            StampWrapper.EmbedStampName(pSubject, page);
            doc.TransactionEnd();
            // The document is activated only after its transaction has ended.
            _docs.ActivateNewDocument(doc);
        }

        /// <summary>
        /// Holds one template choice and draws its annotations onto a page, inside the rectangle
        /// that CreateStamp computed.
        /// </summary>
        class StampTemplateItem
        {
            private StampTemplateEnum m_eType;

            public StampTemplateItem(StampTemplateEnum pType)
            {
                m_eType = pType;
            }

            internal void ApplyTemplate(Page pPage, string pText, float pX, float pY, float pWidth, float pHeight, BBColor pTextColor, BBColor pLineColor)
            {
                // Text boxes are shrunk by 4.5 points at each vertical edge. A 64-point stamp gets
                // a 55-point text band starting at pY + 4.5.
                float padding = 4.5f;
                switch (m_eType)
                {
                    // A blank template adds no annotations, not even text.
                    case StampTemplateEnum.blank:
                        return;
                    case StampTemplateEnum.text:
                        BBRectangleF newsRect = new BBRectangleF(pX, pY + padding, pWidth, pHeight - (padding * 2));
                        AddText(pPage, newsRect, pText, true, pTextColor);
                        break;
                    case StampTemplateEnum.textWithBorder:
                        // The square annotation covers the whole stamp rectangle. Its stroke width
                        // comes from GetBestBorderWidth.
                        AnnotationSquare official = pPage.Annotations.Add(AnnotationTypeEnu.Square) as AnnotationSquare;
                        official.Color = pLineColor;
                        official.BorderWidth = GetBestBorderWidth(pHeight);
                        official.RectangleF = new BBRectangleF(pX, pY, pWidth, pHeight);
                        official.Rebuild();
                        BBRectangleF newRect = new BBRectangleF(pX, pY + padding, pWidth, pHeight - (padding * 2));
                        AddText(pPage, newRect, pText, true, pTextColor);
                        break;
                    case StampTemplateEnum.textWithRoundedBorder:
                        float borderWidth = GetBestBorderWidth(pHeight);
                        float bHalfWidth = borderWidth / 2f;
                        // The polygon rectangle is inset by half the stroke width on every side so
                        // the stroke stays within the stamp. A 64-point height gives a 2-point
                        // border, inset by 1 on each side.
                        BBRectangleF bRect = new BBRectangleF(pX + bHalfWidth, pY + bHalfWidth, pWidth - borderWidth, pHeight - borderWidth);
                        AnnotationPolygon round = pPage.Annotations.Add(AnnotationTypeEnu.Polygon) as AnnotationPolygon;
                        round.Color = pLineColor;
                        round.BorderWidth = borderWidth;
                        // Corner size uses the full stamp height, not the inset one, so a 64-point
                        // stamp gets 16-point corners. k is that size scaled by GraphicUtil.KAPPA
                        // and sets how far each control point sits from its corner point.
                        float cornerSide = pHeight / 4;
                        float k = GraphicUtil.KAPPA * cornerSide;

                        // Eight points, two per corner, run along the Y edge from X to Right, up
                        // the Right edge, back along the far edge and down the X edge. Each point
                        // gets one control point on itself and one offset by k along its edge
                        // toward the nearest corner.
                        List<PolyPointItem> polyPoints = new List<PolyPointItem>();
                        PolyPointItem point = new PolyPointItem(bRect.X + cornerSide, bRect.Y);
                        point.SetControlPoints(new BBPointF(bRect.X + cornerSide - k, bRect.Y), new BBPointF(bRect.X + cornerSide, bRect.Y));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.Right - cornerSide, bRect.Y);
                        point.SetControlPoints(new BBPointF(bRect.Right - cornerSide, bRect.Y), new BBPointF(bRect.Right - cornerSide + k, bRect.Y));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.Right, bRect.Y + cornerSide);
                        point.SetControlPoints(new BBPointF(bRect.Right, bRect.Y + cornerSide - k), new BBPointF(bRect.Right, bRect.Y + cornerSide));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.Right, bRect.Y + bRect.Height - cornerSide);
                        point.SetControlPoints(new BBPointF(bRect.Right, bRect.Y + bRect.Height - cornerSide),
                            new BBPointF(bRect.Right, bRect.Y + bRect.Height - cornerSide + k));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.Right - cornerSide, bRect.Y + bRect.Height);
                        point.SetControlPoints(new BBPointF(bRect.Right - cornerSide + k, bRect.Y + bRect.Height), new BBPointF(bRect.Right - cornerSide, bRect.Y + bRect.Height));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.X + cornerSide, bRect.Y + bRect.Height);
                        point.SetControlPoints(new BBPointF(bRect.X + cornerSide, bRect.Y + bRect.Height), new BBPointF(bRect.X + cornerSide - k, bRect.Y + bRect.Height));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.X, bRect.Y + bRect.Height - cornerSide);
                        point.SetControlPoints(new BBPointF(bRect.X, bRect.Y + bRect.Height - cornerSide + k), new BBPointF(bRect.X, bRect.Y + bRect.Height - cornerSide));
                        polyPoints.Add(point);
                        point = new PolyPointItem(bRect.X, bRect.Y + cornerSide);
                        point.SetControlPoints(new BBPointF(bRect.X, bRect.Y + cornerSide), new BBPointF(bRect.X, bRect.Y + cornerSide - k));
                        polyPoints.Add(point);

                        // Rebuild is called after Points is assigned, as with the square
                        // annotations after their rectangle is set.
                        round.Points = polyPoints;
                        round.Rebuild();
                        BBRectangleF roundRect = new BBRectangleF(pX, pY + padding, pWidth, pHeight - (padding * 2));
                        AddText(pPage, roundRect, pText, true, pTextColor);
                        break;
                    case StampTemplateEnum.textWithDateAndBorder:
                        AnnotationSquare witness = pPage.Annotations.Add(AnnotationTypeEnu.Square) as AnnotationSquare;
                        witness.Color = pLineColor;
                        witness.BorderWidth = GetBestBorderWidth(pHeight);
                        witness.RectangleF = new BBRectangleF(pX, pY, pWidth, pHeight);
                        witness.Rebuild();
                        // The padded band is split so the date line takes 33% of it, with the
                        // subject in the rest. With pHeight 64 the band is 55 tall. topRect starts
                        // at pY + 4.5 and is 18.15 tall, so with Bottom at Y + Height its edge is
                        // at pY + 22.65. tRect then starts there and is 55 - 22.65 = 32.35 tall.
                        float tHeight = pHeight - (padding * 2);
                        BBRectangleF topRect = new BBRectangleF(pX, pY + padding, pWidth, tHeight * 0.33f);
                        BBRectangleF tRect = new BBRectangleF(pX, pY + (topRect.Bottom - pY), pWidth, tHeight - (topRect.Bottom - pY));
                        AddText(pPage, tRect, pText, true, pTextColor);
                        // The date/time string is passed verbatim as the text content and is not
                        // bold.
                        AddText(pPage, topRect, "&[Date] &[Time]", false, pTextColor);
                        break;
                    // Any other template value adds nothing, like blank.
                    default:
                        break;
                }
            }

            /// <summary>
            /// Adds a borderless, transparent-filled Helvetica free-text annotation whose font size
            /// is the smaller of a width-based and a height-based size. The annotation rectangle is
            /// centred vertically in the box with a height equal to that size.
            /// </summary>
            private void AddText(Page pPage, BBRectangleF pBoundingRectangleF, string pText, bool pBold, BBColor pColor)
            {
                AnnotationFreeText textAnnot = pPage.Annotations.Add(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
                textAnnot.Color = BBColor.Transparent;
                textAnnot.BorderWidth = 0f;
                textAnnot.Contents = pText;
                textAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, PDFFactory.Worker.GetFontCache().Helvetica);
                if (pBold)
                {
                    textAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, DradeZa.Fonts.Type1.Standard14.Standard14.FontStyleEnu.Bold);
                }
                textAnnot.RichText.LoadFlatText(pText);
                DradeZa.Fonts.Cache.FontItem.AFontItem fontItem = textAnnot.RichText.GetDefaultFontItem(false);
                // The box width divided by the measured text width is snapped by GetBestTextSize.
                // For a positive box width, a measured width of 0 makes the ratio positive
                // infinity, which maps to 72.
                float bestByWidth = GetBestTextSize(pBoundingRectangleF.Width / FontRenderer.MeasureStringWidth(fontItem.Font, pText, 0));
                float bestByHeight = GetBestTextSize(pBoundingRectangleF.Height);
                float bestSize = Math.Min(bestByWidth, bestByHeight);
                textAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, bestSize);
                textAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
                textAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
                // With a zero body margin, the rectangle below, which is exactly one font size
                // tall, holds the text.
                textAnnot.RichText.Body.Margin = 0;
                float textSize = bestSize;
                // Vertical centring example: for a box at y 10, 91 tall, with size 72, the
                // rectangle starts at 10 + (91 - 72) / 2 = 19.5 and is 72 tall.
                textAnnot.RectangleF = new BBRectangleF(pBoundingRectangleF.X, pBoundingRectangleF.Y + (pBoundingRectangleF.Height - textSize) / 2f,
                    pBoundingRectangleF.Width, textSize);
                textAnnot.Rebuild();
            }

            /// <summary>
            /// Snaps a size down to the nearest fixed step between 72 and 4. The top three steps
            /// compare with &gt;= and the rest with &gt;, so 48 gives 48, but exactly 24 gives 20
            /// and 30 gives 24. Anything 6 or below, or NaN, gives 4.
            /// </summary>
            private float GetBestTextSize(float pSize)
            {
                if (pSize >= 72)
                {
                    return 72;
                }
                else if (pSize >= 48)
                {
                    return 48;
                }
                else if (pSize >= 32)
                {
                    return 32;
                }
                else if (pSize > 24)
                {
                    return 24;
                }
                else if (pSize > 20)
                {
                    return 20;
                }
                else if (pSize > 18)
                {
                    return 18;
                }
                else if (pSize > 16)
                {
                    return 16;
                }
                else if (pSize > 14)
                {
                    return 14;
                }
                else if (pSize > 12)
                {
                    return 12;
                }
                else if (pSize > 10)
                {
                    return 10;
                }
                else if (pSize > 8)
                {
                    return 8;
                }
                else if (pSize > 6)
                {
                    return 6;
                }
                return 4;
            }

            private float GetBestBorderWidth(float pHeight)
            {
                // Math.Round rounds halves to even. Height 48 gives 1.5, which rounds to 2, while
                // 80 gives 2.5, which also rounds to 2. Any height below 16 gives a width of 0.
                return (float)Math.Round(pHeight / 32);
            }
        }
    }
}
