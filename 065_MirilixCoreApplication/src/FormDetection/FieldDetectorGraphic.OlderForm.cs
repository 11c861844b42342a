/*
 * Finds form-field candidates on a PDF page by rendering it to a bitmap and scanning the pixels.
 * FindPageElements loads an external imaging assembly once per process and calls its rectangle,
 * square and line finders by reflection, all with one shared parameter array. The raw pixel
 * rectangles are then merged into rows by CombineAdjacentRectangles and FlushCurrentRow, and
 * filtered by blank-pixel tests built on MeasureBlankRegion. Survivors are converted back to page
 * coordinates as RectangleElement and SpaceElement results. Text is blacked out in the bitmap, and
 * the byte array is re-read, before any blank test that must treat text as occupied.
 */
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.BaseRequestTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;

namespace Mirilix.Core.Application.FormDetection
{
    public class FieldDetectorGraphic
    {
        /// <summary>
        /// Shared by every instance and loaded at most once, under _imagingAssemblyLock; it stays
        /// null after a failed load, so each later call retries the load.
        /// </summary>
        static Assembly _imagingAssembly = null;
        /// <summary>
        /// Page-unit inset applied to each text rectangle before it is blacked out, so the filled
        /// box is 2 units smaller on every side than the text bounds.
        /// </summary>
        private const int SAMPLE_DENSITY = 2;
        /// <summary>
        /// Upper width/height ratio for a square that may be merged into its left neighbour; for
        /// example, 30x20 gives 1.5 and is not merged.
        /// </summary>
        private const float ADJACENT_SQUARE_RATIO = 1.5f;

        private FormDetectionOptions _options;
        private RenderService _renderService;

        public FieldDetectorGraphic(FormDetectionOptions options, RenderService renderService)
        {
            _options = options;
            _renderService = renderService;
        }

        /// <summary>
        /// Returns rectangles in page units with a bottom-up Y axis, or an empty list when the
        /// imaging assembly cannot be loaded.
        /// </summary>
        public List<PageElement> FindPageElements(
            Page page,
            List<TextElement> docText,
            float medianTextHeight,
            IProgress<Tuple<int, string>> progress,
            CancellationToken ct)
        {
            // Reports a percentage with five steps per page; for example, page index 1 of 4 gives
            // (5+3)*100/20 = 40.
            progress.Report(
                new Tuple<int, string>(
                    Math.Min(100, (page.Index * 5 + 3) * 100 / (page.Document.Pages.Count * 5)), 
                    string.Format(Localization.CoreLoc.Translated.StrAutoFormsScanningTables, page.Index + 1)));

            var elements = new List<PageElement>();
            float ph = page.Height;

            // The check and the load run inside one lock, so concurrent callers cannot load the
            // assembly twice.
            lock (_imagingAssemblyLock)
            {
                if (_imagingAssembly == null)
                {
                    try
                    {
                        // The DLL is looked up beside the entry assembly, with a separate x86
                        // subfolder for 32-bit processes.
                        string imagingPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "AdvancedFeatures");
                        if (Environment.Is64BitProcess)
                        {
                            imagingPath = Path.Combine(imagingPath, "Mirilix.Windows.Imaging.dll");
                        }
                        else
                        {
                            imagingPath = Path.Combine(imagingPath, "x86", "Mirilix.Windows.Imaging.dll");
                        }
                        _imagingAssembly = Assembly.LoadFrom(imagingPath);
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex, "Failed to load Mirilix.Windows.Imaging.dll");
                    }
                    // Leaving here returns the still-empty list and also releases the lock.
                    if (_imagingAssembly == null)
                    {
                        return elements;
                    }
                }
            }

            // The page is rendered without text; the using block disposes the bitmap once
            // detection finishes.
            using (PDFBitmap bitmap = this.RenderPage(page, docText, false, false, BBColor.FromArgb(0, 0, 0)))
            {
                // Pixels per page unit; for example, a bitmap 1582 pixels wide for a 612-unit page
                // gives about 2.585, so page x 100 maps to pixel 258.
                float rat = (float)bitmap.Width / (float)page.Width;

                List<BBRectangle> reclst = new List<BBRectangle>();
                List<BBRectangle> emptySquareList = new List<BBRectangle>();
                List<BBRectangle> horizontalLines = new List<BBRectangle>();

                // Four bytes per pixel matches the Format32bppArgb bitmap from RenderPage;
                // rowWidth assumes rows are packed with no padding.
                int bpp = 4;
                int rowWidth = bitmap.Width * bpp;
                byte[] bits = bitmap.GetBytes();

                // Each lookup is by name only, so a missing type or method makes the later Invoke
                // fail rather than this line.
                Type pdfImaging = _imagingAssembly.GetType("BBImaging.FormsImaging");
                MethodInfo jointsMethod = pdfImaging.GetMethod("FindLargeRectangles");
                MethodInfo squaresMethod = pdfImaging.GetMethod("FindSmallSquares");
                MethodInfo findLinesMethod = pdfImaging.GetMethod("FindHorizontalLines");
                object formsImaging = _imagingAssembly.CreateInstance("BBImaging.FormsImaging");

                // All three finders receive this same array by position, so its order must match
                // their signatures; the last entry converts the largest square size from text
                // heights into pixels.
                object[] methodParams = {
                    bits, bitmap.Height, bitmap.Width, 
                    _options.BoundingLineThicknessPx, 
                    _options.MinSquareRatio, _options.MaxSquareRatio,
                    _options.JointMarginPx,
                    _options.CVStructuringElementScale, 
                    _options.CVHoughLinesPThreshold, _options.CVMinLineWidth, 
                    _options.CVMaxLineGap, _options.CVBlackThreshold,
                    (float)((float)medianTextHeight * _options.MaxSquareRatio * rat),
                };

                // Each finder has its own guard, so one failure is logged and leaves its list
                // empty while detection goes on with the others.
                try
                {
                    reclst = ((List<System.Tuple<int, int, int, int>>)jointsMethod.Invoke(formsImaging, methodParams)).Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3, i.Item4)).ToList();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "FindLargeRectangles failed in Mirilix.Windows.Imaging.dll");
                }

                try
                {
                    emptySquareList = ((List<System.Tuple<int, int, int, int>>)squaresMethod.Invoke(formsImaging, methodParams)).Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3, i.Item4)).ToList();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "FindSmallSquares failed in Mirilix.Windows.Imaging.dll");
                }

                try
                {
                    // Slot 7 is CVStructuringElementScale; only the line finder gets it scaled by
                    // 1.333, for example 30 becomes 39, because this call comes after the other
                    // two.
                    methodParams[7] = (int)(_options.CVStructuringElementScale * 1.333);
                    // Each tuple's third item minus its first becomes the width, and every line is
                    // stored one pixel high.
                    horizontalLines = ((List<System.Tuple<int, int, int, int>>)findLinesMethod.Invoke(formsImaging, methodParams)).Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3 - i.Item1, 1)).ToList();
                }
                catch (Exception ex)
                {
					PDFUtil.Report.Err(ex, "FindHorizontalLines failed in Mirilix.Windows.Imaging.dll");
                }

                // Joins line segments on roughly the same row whose horizontal gap is under twice
                // the median text height; without the square test, the pixel data is not read
                // here.
                var combinedLines = this.CombineAdjacentRectangles(horizontalLines, bits, bpp, rowWidth, (int)medianTextHeight * 2, 1, false);

                // Blank out text elements before finding empty space
                foreach (var el in docText)
                {
                    if (!string.IsNullOrWhiteSpace(el.Text))
                    {
                        var r = el.Rect;
                        r.Inflate(-SAMPLE_DENSITY, -SAMPLE_DENSITY);
                        // The page Y axis runs bottom-up and the bitmap's runs top-down, so the
                        // top edge is flipped as ph minus the text's top before scaling.
                        bitmap.FillRectangle(BBColor.Black, new BBRectangle(
                            (int)(r.X * rat),
                            (int)((ph - (r.Y + r.Height)) * rat),
                            (int)(r.Width * rat),
                            (int)(r.Height * rat)));
                    }
                }
                // Re-read so that the blank tests below see the blacked-out text; the earlier copy
                // predates the fill.
                bits = bitmap.GetBytes();

                // Squares must have a blank interior and be at least one border thickness high;
                // neighbouring squares on a row, such as a segmented box, merge into one
                // rectangle.
                var combinedSquares = this.CombineAdjacentRectangles(emptySquareList, bits, bpp, rowWidth, (int)medianTextHeight, _options.BoundingLineThicknessPx, true);
                foreach (var empty in combinedSquares)
                {
                    var el = new RectangleElement();
                    // Converts from pixels back to page units, turning the pixel bottom edge into
                    // the bottom-up Y origin.
                    el.Rect = new BBRectangleF(
                        empty.Left / rat,
                        ph - empty.Bottom / rat,
                        empty.Width / rat,
                        empty.Height / rat);
                    elements.Add(el);
                }

                foreach (var rect in reclst)
                {
                    // Only the lower half is tested for blankness, which leaves room for a label
                    // printed inside the top of a box.
                    int removeFromTop = (int)(rect.Height * 0.5);
                    BBRectangle testRect = new BBRectangle(rect.X, rect.Y + removeFromTop, rect.Width, rect.Height - removeFromTop);
                    var elementRect = new BBRectangleF(
                        rect.Left / rat,
                        ph - rect.Bottom / rat,
                        rect.Width / rat,
                        rect.Height / rat);
                    // A large rectangle is kept only if it overlaps no element already found,
                    // contains no other detected rectangle, and its lower half is blank.
                    if (!elements.Any(n => n.Rect.IntersectsWith(elementRect)) &&
                        !reclst.Any(i => !rect.Equals(i) && rect.Contains(i)) &&
                        IsRegionBlank(bits, bpp, rowWidth, testRect))
                    {
                        var el = new RectangleElement();
                        el.Rect = elementRect;
                        elements.Add(el);
                    }
                }

                List<LineElement> lineElements = new List<LineElement>();
                foreach (var line in combinedLines)
                {
                    // Test band starting FieldMarginPx below the line in bitmap rows; it is taller
                    // than the line by two margins.
                    BBRectangle testRect = new BBRectangle(line.X, line.Y + _options.FieldMarginPx, line.Width, line.Height + 2 * _options.FieldMarginPx);
                    // A line is dropped only when a large rectangle partly overlaps its band;
                    // lines wholly inside one rectangle, or clear of all of them, are kept.
                    if (!reclst.Any(i => i.IntersectsWith(testRect) && !i.Contains(testRect)))
                    {
                        LineElement le = new LineElement();
                        le.Rect = new BBRectangleF(
                            line.Left / rat,
                            ph - line.Bottom / rat,
                            line.Width / rat,
                            line.Height / rat);
                        lineElements.Add(le);
                    }
                }
                // The line elements only select candidates; just the SpaceElements derived from
                // them are added to the result.
                elements.AddRange(FindSpacesAboveLines(page, docText, medianTextHeight, elements, lineElements, bits, rat, bpp, rowWidth));
            }

            return elements;
        }

        /// <summary>
        /// Sorts by Y, filters, and groups rectangles whose tops lie within four border thicknesses
        /// of the row's first rectangle (16 px with defaults), then merges each row horizontally.
        /// </summary>
        List<BBRectangle> CombineAdjacentRectangles(List<BBRectangle> rects, byte[] imageBits, int bpp, int rowWidth, int minGap, int minHeight, bool testForSquares)
        {
            var combinedRecs = new List<BBRectangle>();

            List<BBRectangle> currentRow = new List<BBRectangle>();
            int startY = -1;
            foreach (var rec in rects.OrderBy(i => i.Y))
            {
                // Drops slivers narrower than one border thickness or shorter than minHeight.
                if (rec.Width < _options.BoundingLineThicknessPx || rec.Height < minHeight)
                {
                    continue;
                }

                // For squares, the border is inset away and the inside must be blank, so filled or
                // text-bearing boxes are rejected.
                if (testForSquares)
                {
                    var innerRec = rec;
                    innerRec.Inflate(-_options.BoundingLineThicknessPx, -_options.BoundingLineThicknessPx);

                    if (!IsRegionBlank(imageBits, bpp, rowWidth, innerRec))
                    {
                        continue;
                    }
                }

                if (startY >= 0 && Math.Abs(rec.Y - startY) < 4 * _options.BoundingLineThicknessPx)
                {
                    // A rectangle overlapping one already in the row is treated as a duplicate and
                    // skipped.
                    if (!currentRow.Any(i => i.IntersectsWith(rec)))
                    {
                        currentRow.Add(rec);
                    }
                }
                else
                {
                    if (currentRow.Count > 0)
                    {
                        this.FlushCurrentRow(currentRow, combinedRecs, minGap, testForSquares);
                    }
                    startY = rec.Y;
                    currentRow = new List<BBRectangle>();
                    currentRow.Add(rec);
                }
            }
            // Flushes the last row; an empty row adds nothing because currentRect stays empty.
            this.FlushCurrentRow(currentRow, combinedRecs, minGap, testForSquares);

            return combinedRecs;
        }

        /// <summary>
        /// Walks one row left to right, growing a current rectangle by union and emitting it
        /// whenever the next rectangle does not qualify as a continuation.
        /// </summary>
        void FlushCurrentRow(List<BBRectangle> row, List<BBRectangle> combined, int minGap, bool testForSquares)
        {
            var currentRect = BBRectangle.Empty;
            foreach (var rec in row.OrderBy(i => i.X))
            {
                if (currentRect.IsEmpty)
                {
                    currentRect = rec;
                }
                else if (testForSquares)
                {
                    // For example, a current box of height 20 with its right edge at 40, and a
                    // next box at x=42 that is 18x18: the ratio is 1 < 1.5, the gap 2 < 6 and the
                    // height difference 2 < 5, so they merge.
                    if (rec.Width / (float)rec.Height < ADJACENT_SQUARE_RATIO &&
                        Math.Abs(rec.X - currentRect.Right) < rec.Width * 0.333 &&
                        Math.Abs(rec.Height - currentRect.Height) < currentRect.Height * 0.25)
                    {
                        currentRect = BBRectangle.Union(currentRect, rec);
                    }
                    else
                    {
                        combined.Add(currentRect);
                        currentRect = rec;
                    }
                }
                else if (rec.X < currentRect.Right || Math.Abs(rec.X - currentRect.Right) < minGap)
                {
                    currentRect = BBRectangle.Union(currentRect, rec);
                }
                else
                {
                    combined.Add(currentRect);
                    currentRect = rec;
                }
            }
            if (!currentRect.IsEmpty)
            {
                combined.Add(currentRect);
            }
        }

        /// <summary>
        /// Accepts a line as a fill-in field when a band about two thirds of the median text
        /// height, sitting just above it, is blank, and a 4-pixel strip just below that band's top
        /// edge is blank as well.
        /// </summary>
        List<PageElement> FindSpacesAboveLines(
            Page page,
            List<TextElement> docText,
            float medianTextHeight,
            List<PageElement> elements,
            List<LineElement> lines,
            byte[] imageBits, float scale,
            int bpp, int rowWidth)
        {
            var spaceElements = new List<PageElement>();
            // Number of pixel rows, derived from the byte count and the bytes per row.
            int rowHeight = imageBits.Length / rowWidth;

            foreach (var line in lines)
            {
                // Page Y of the band's top edge (line Y plus 0.666 text heights plus 2 units),
                // flipped and scaled to a bitmap row.
                int bottom = (int)((page.Height - (line.Rect.Y + (medianTextHeight * 0.666) + 2)) * scale);
                int start = (int)((line.Rect.X) * scale);
                int end = (int)(start + line.Rect.Width * scale);
                BBRectangle rect = new BBRectangle(start, bottom, end - start, (int)(medianTextHeight * 0.666 * scale));
                // Bands that would start above or run past the byte-array bounds are skipped, so
                // MeasureBlankRegion stays within the array.
                if (rect.X >= 0 && rect.Right < rowWidth && rect.Y >= 0 && rect.Bottom < rowHeight)
                {
                    var regionWidth = MeasureBlankRegion(imageBits, bpp, rowWidth, rect);

                    var lineRec = new BBRectangle(start, bottom + 2, end - start, 4);
                    var lineWidth = MeasureBlankRegion(imageBits, bpp, rowWidth, lineRec);

                    // MeasureBlankRegion returns region.Right when nothing blocks, so reaching end
                    // means both strips are fully blank.
                    if (regionWidth >= end && lineWidth >= end)
                    {
                        // The resulting field keeps the line's position and width but is one
                        // median text height tall.
                        var lineRect = new BBRectangleF(
                            line.Rect.X,
                            line.Rect.Y,
                            line.Rect.Width,
                            medianTextHeight);

                        var se = new SpaceElement();
                        se.Rect = lineRect;
                        se.AdjacentToLine = true;
                        spaceElements.Add(se);
                    }
                }
            }
            return spaceElements;
        }

        List<PageElement> FindSpacesNextToText(Page page, List<TextElement> docText, float medianTextHeight, List<PageElement> elements, byte[] imageBits, float scale, int bpp, int rowWidth)
        {
           var spaceElements = new List<PageElement>();

           foreach (var text in docText)
           {
               if (string.IsNullOrWhiteSpace(text.Text))
               {
                   continue;
               }
               if (text.Rect.Right > (int)(page.Width - (text.Rect.Height * _options.MinTextFieldWidth + page.Height * _options.PageMargin)) ||
                   text.Rect.Y < page.Height * _options.PageMargin ||
                   text.Rect.Y > (page.Height - page.Height * (_options.PageMargin * 2)))
               {
                   continue;
               }
               float maxHeight = text.Rect.Height;

               int minWidth = (int)(text.Rect.Height * _options.MinTextFieldWidth * scale);

               var prevText = docText.FirstOrDefault(i => i != text && Math.Abs(i.Rect.Height - text.Rect.Height) < 1 &&
                    text.Rect.CenterPoint.X > i.Rect.X && text.Rect.CenterPoint.X < i.Rect.Right &&
                   Math.Abs(i.Rect.Y - text.Rect.Y) < text.Rect.Height * 1.25);
               if (prevText != null)
               {
                   continue;
               }

               int bottom = (int)((page.Height - (text.Rect.Y + text.Rect.Height)) * scale);
               int start = ((int)((text.Rect.Right) * scale)) + _options.FieldMarginPx;
               int minX = (int)((page.Width * scale) - _options.PageMarginPx);
               BBRectangle regionRect = new BBRectangle(
                   start,
                   bottom,
                   minX - start,
                   (int)(text.Rect.Height * scale));
               minX = MeasureBlankRegion(imageBits, bpp, rowWidth, regionRect);
               minX -= _options.FieldMarginPx;
               if (minX > start + minWidth)
               {
                   float rightPoint = start / scale;
                   float width = minX / scale - rightPoint;
                   float minY = page.Height - (bottom / scale + text.Rect.Height);
                   var el = new SpaceElement();
                   el.Rect = new BBRectangleF(rightPoint, minY, width, maxHeight);
                   el.AdjacentText = text;
                   spaceElements.Add(el);
               }
           }
           return spaceElements;
       }
        /// <summary>
        /// The caller owns the returned bitmap and must dispose it; with drawText and
        /// renderTextBlocks false, only non-text page content is drawn.
        /// </summary>
        public PDFBitmap RenderPage(Page page, List<TextElement> docText, bool drawText, bool renderTextBlocks, BBColor textFillColor)
        {
           // Fit page into desired image size
            BBRectangleF pageBounds = new BBRectangleF(0, 0, page.Width, page.Height);
            // Fits the page into an ImageSizePx square; the origin is reset to 0 so drawing starts
            // at the bitmap's corner.
            var imageBounds = PDFRectangle.FitRectangleInRectangle(new BBRectangleF(0, 0, _options.ImageSizePx, _options.ImageSizePx), pageBounds);
            imageBounds.X = 0;
            imageBounds.Y = 0;

            // Now allocate image based on page size
            var pdfgf = PDFFactory.Worker.GetActiveGraphicsFactory();
            // The truncated fit size sets the bitmap dimensions, and rat in FindPageElements is
            // derived from this width.
            PDFBitmap pageImage = new PDFBitmap((int)imageBounds.Width, (int)imageBounds.Height, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);

            // Draw to image
            pageImage.AsPDFGraphics(pdfgf, g =>
            {
                float xScaleFactor = imageBounds.Width / page.Width;
                float yScaleFactor = imageBounds.Height / page.Height;
                // The smaller axis factor is used so the whole page fits inside the bitmap on both
                // axes.
                float totalScale = xScaleFactor < yScaleFactor ? xScaleFactor : yScaleFactor;

                // Smoothing is turned off unless AntiAliasImage is set, which keeps edges crisp
                // for the pixel thresholds.
                DrawParams drawParams = new DrawParams { DrawText = drawText, NoSmoothing = !_options.AntiAliasImage };
                var request = new RenderServiceRequest(page)
                {
                    Graphics = g,
                    Scale = totalScale,
                    BaseScale = 1,
                    DrawParams = drawParams
                };

                _renderService.ProcessRenderRequest(request);

                // Text boxes are painted after the page render so they cover whatever was drawn
                // beneath them.
                if (renderTextBlocks)
                {
                    PaintTextBlocks(page, g, imageBounds, docText, textFillColor);
                }
            }, APDFGraphicsType.Form, 1.0f);

            return pageImage;
        }

        /// <summary>
        /// Fills each non-blank text element's rectangle with the given color, scaled by MediaBox
        /// width and flipped from bottom-up page Y to top-down image Y.
        /// </summary>
        void PaintTextBlocks(Page page, APDFGraphics g, BBRectangleF imageBounds, List<TextElement> docText, BBColor textFillColor)
        {
            float scale = imageBounds.Width / page.MediaBox.Width;
            var brush = g.CreateBrush(textFillColor);
            foreach (var el in docText)
            {
                if (!string.IsNullOrWhiteSpace(el.Text))
                {
                    var rect = el.Rect;
                    g.FillRectangle(brush, rect.X * scale, (page.MediaBox.Height - (rect.Y + rect.Height)) * scale, el.Rect.Width * scale, rect.Height * scale);
                }
            }
        }

        /// <summary>
        /// A region counts as blank only when the scan reaches its right edge without meeting a
        /// dark pixel.
        /// </summary>
        bool IsRegionBlank(byte[] b, int bpp, int rowWidth, BBRectangle region)
        {
            return this.MeasureBlankRegion(b, bpp, rowWidth, region) >= region.Right;
        }

        /// <summary>
        /// Returns the leftmost x where a non-blank pixel was met, or region.Right if none was; it
        /// combines a full scan of the middle row with a sparse scan of every second row and
        /// column.
        /// </summary>
        int MeasureBlankRegion(byte[] b, int bpp, int rowWidth, BBRectangle region)
        {
            int minX = region.X;
            int y = region.Y + region.Height / 2;
            // The middle row is checked pixel by pixel; for example, in a region from 100 to 200,
            // a blank middle row gives 200.
            while (this.IsBlankARGBPixel(b, y * rowWidth + minX * bpp) && minX < region.Right)
            {
                minX++;
            }

            // The sampled column carries over from row to row, so each row only continues from
            // where the previous one stopped.
            int minXFromY = region.X + 2;
            y = region.Y + 2;
            while (y < region.Y + region.Height)
            {
                while (this.IsBlankARGBPixel(b, y * rowWidth + minXFromY * bpp) && minXFromY < region.Right)
                {
                    minXFromY += 2;
                }
                y += 2;
            }

            // The smaller result wins; for example, 200 from the middle row and 150 from the
            // sampled scan gives 150, so IsRegionBlank fails.
            return Math.Min(minX, minXFromY);
        }

        /// <summary>
        /// Tests the three bytes after the first one in the 4-byte pixel; each must exceed
        /// BlankPixelThreshold, 220 by default, for the pixel to count as blank.
        /// </summary>
        bool IsBlankARGBPixel(byte[] b, int offset)
        {
            return (b[offset + 1] > _options.BlankPixelThreshold && b[offset + 2] > _options.BlankPixelThreshold && b[offset + 3] > _options.BlankPixelThreshold);
        }

        /// <summary>
        /// Static, so it is initialized before any instance exists and guards the shared assembly
        /// across all instances.
        /// </summary>
        private static object _imagingAssemblyLock = new object();
    }
}
