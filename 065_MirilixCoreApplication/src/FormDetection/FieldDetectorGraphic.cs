/*
 * Finds likely form fields on a PDF page by rendering the page to a bitmap without its text and
 * analysing the pixels. FindPageElements loads an external imaging assembly once per process and
 * calls three of its methods by reflection to get large rectangles, small squares and horizontal
 * lines. It then filters and merges these with pixel blankness checks, and converts the results
 * from image pixels back to page units. CombineAdjacentRectangles and FlushCurrentRow group
 * neighbouring boxes or line pieces row by row, and MeasureBlankRegion underlies every blank test.
 * Image y runs downward while page y runs upward, so each conversion flips against the page
 * height.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace Mirilix.Core.Application.FormDetection
{
    public class FieldDetectorGraphic
    {
        /// <summary>
        /// Static, so one load of _imagingAssembly is shared by every instance and guarded across
        /// threads processing different pages.
        /// </summary>
        private static object _imagingAssemblyLock = new object();
        /// <summary>
        /// Stays null until a load succeeds, so after a failed load the next FindPageElements call
        /// tries again.
        /// </summary>
        private static Assembly _imagingAssembly;

        private const int SAMPLE_DENSITY = 2;
        private const float ADJACENT_SQUARE_RATIO = 1.5f; // adjacent squares that are stretched to this size will be combined
        private FormDetectionOptions _options;
        private RenderService _renderService;

        /// <summary>
        /// Subfolder under AdvancedFeatures for 64-bit processes; the 32-bit branch uses x86 and
        /// does not read this.
        /// </summary>
        private string Platform
        {
            get
            {
                if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                    return "ARM64";
                return "x64";
            }
        }

        public FieldDetectorGraphic(FormDetectionOptions options, RenderService renderService)
        {
            _options = options;
            _renderService = renderService;
        }

        /// <summary>
        /// Returns merged squares, empty large boxes and blank bands above lines, in page units.
        /// Returns an empty list if the imaging assembly cannot be loaded. The page's document must
        /// have at least one page, because the progress percentage divides by the page count.
        /// </summary>
        public List<PageElement> FindPageElements(Page page, List<TextElement> docText, float medianTextHeight, IProgress<Tuple<int, string>> progress, CancellationToken ct)
        {
            // Percent is (index*5+3)*100/(pages*5), capped at 100; for example, the first of two
            // pages reports 30 and the second reports 80.
            progress.Report(new Tuple<int, string>(Math.Min(100, (page.Index * 5 + 3) * 100 / (page.Document.Pages.Count * 5)), string.Format(CoreLoc.Translated.StrAutoFormsScanningTables, page.Index + 1)));
            var fieldObjects = new List<PageElement>();
            var pageHeight = page.Height;

            lock (_imagingAssemblyLock)
            {
                if (_imagingAssembly == null)
                {
                    try
                    {
                        var fullPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "AdvancedFeatures");
                        if (Environment.Is64BitProcess)
                        {
                            var alt = Path.Combine(fullPath, "Mirilix.Windows.Imaging.dll");
                            // Prefers the per-architecture subfolder and falls back to the DLL
                            // directly under AdvancedFeatures when only that copy exists.
                            fullPath = Path.Combine(fullPath, Platform, "Mirilix.Windows.Imaging.dll");
                            if (!File.Exists(fullPath) && File.Exists(alt))
                                fullPath = alt;
                        }
                        else
                        {
                            fullPath = Path.Combine(fullPath, "x86", "Mirilix.Windows.Imaging.dll");
                        }

                        _imagingAssembly = Assembly.LoadFrom(fullPath);
                    }
                    catch (Exception e)
                    {
                        // The error is logged and not rethrown, so the null check below decides
                        // the outcome.
                        PDFUtil.Report.Err(e, "Failed to load Mirilix.Windows.Imaging.dll");
                    }

                    // Returning inside the lock is fine, because leaving the block releases it.
                    if (_imagingAssembly == null)
                        return fieldObjects;
                }
            }

            // Text is not drawn and text blocks are not painted, so the bitmap holds only vector
            // graphics and images and the colour argument has no effect here; the using block
            // disposes the bitmap.
            using (var img = RenderPage(page, docText, false, false, BBColor.FromArgb(0, 0, 0)))
            {
                // Image pixels per page unit; for example, a 1584-pixel-wide image of a 612-wide
                // page gives about 2.59.
                var scale = (float)img.Width / page.Width;
                var largeRects = new List<BBRectangle>();
                var squareRects = new List<BBRectangle>();
                var tablePieces = new List<BBRectangle>();

                // These params (sampleDensity & rowWidth) need to be in sync with Mirilix.Windows.Imaging.dll
                var sampleDensity = 4;
                // rowWidth counts bytes, and sampleDensity is the bytes per pixel used in every
                // offset computed as row*rowWidth + x*sampleDensity.
                var rowWidth = img.Width * sampleDensity; // *4 makes for 4 channel rgb(a)
                var numberOfRows = img.Height;
                var imageBits = img.GetBytes(); //must get bits now, after the drawparams have rendered

                // Get references to the static "methods" that will be called.
                var FormsImaging = _imagingAssembly.GetType("BBImaging.FormsImaging");
                // Each call in this method gets the same args array.
                var largeRecInterop = FormsImaging.GetMethod("FindLargeRectangles");
                var squareInterop = FormsImaging.GetMethod("FindSmallSquares");
                var horzLineInterop = FormsImaging.GetMethod("FindHorizontalLines");

                // FormsImaging is NOT a static class, but both functions do not mutate internal state (so are thread-safe), 
                // and are almost 2x faster than creating a new instance (we can re-use the one instance to save overhead), so 
                // we always create one instance.
                var instance = _imagingAssembly.CreateInstance("BBImaging.FormsImaging");

                // The parameter exchange with mirilix.windows.imaging.dll is in alphabetical order by parameter definition, not in args list.
                // That means it can not have anything like Func, Actions, etc, however var/dynamic will work, since it casts to 
                // whatever the args are anyway. This makes the code look a little more clean, while allowing us to swap out the 
                // Interop function for something else later. It's also re-used in all three function calls. Use additional variable
                // if you must change the values for a specific call.

                var args = new object[]
                {
                    imageBits, //byte[] ... aka a raw jpeg/png/bitmap
                    img.Height, //row height.
                    img.Width, //row width.
                    _options.BoundingLineThicknessPx,
                    _options.MinSquareRatio,
                    _options.MaxSquareRatio,
                    _options.JointMarginPx,
                    _options.CVStructuringElementScale,     //morph erode/dilate this much.
                    _options.CVHoughLinesPThreshold, 
                    _options.CVMinLineWidth, 
                    _options.CVMaxLineGap, 
                    _options.CVBlackThreshold, 
                    (float)(medianTextHeight * _options.MaxSquareRatio * scale)
                };

                // Each detector call has its own try, so a failure leaves only that list empty and
                // the later stages still run.
                try
                {
                    // Each returned tuple is read as x, y, width and height in image pixels.
                    largeRects =
                        ((List<Tuple<int, int, int, int>>)largeRecInterop.Invoke(instance, args))
                        .Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3, i.Item4)).ToList();
                }
                catch (Exception excp)
                {
                    PDFUtil.Report.Err(excp, "FindLargeRectangles failed in Mirilix.Windows.Imaging.dll");
                }

                try
                {
                    squareRects =
                        ((List<Tuple<int, int, int, int>>)squareInterop.Invoke(instance, args))
                        .Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3, i.Item4)).ToList();
                }
                catch (Exception excp)
                {
                    PDFUtil.Report.Err(excp, "FindSmallSquares failed in Mirilix.Windows.Imaging.dll");
                }

                var horzLines = new List<BBRectangle>();
                try
                {
                    // Index 7 holds CVStructuringElementScale; the default 30 becomes 39 here. The
                    // array keeps this value, but no later call uses it.
                    args[7] = (int)(_options.CVStructuringElementScale * 1.333); //longer morph and dilate, for longer lines, avoid chopping it up.
                    horzLines =
                        ((List<Tuple<int, int, int, int>>)horzLineInterop.Invoke(instance, args))
                        .Select(i => new BBRectangle(i.Item1, i.Item2, i.Item3 - i.Item1, 1)).ToList(); //X, Y, top-left to top-right width, thickness.
                }
                catch (Exception excp)
                {
                    PDFUtil.Report.Err(excp, "FindHorizontalLines failed in Mirilix.Windows.Imaging.dll");
                }

                // Horizontal pieces are joined when they overlap or their gap is under twice the
                // median text height, truncated first (10.7 gives 10*2 = 20 px). Any height of at
                // least 1 px is accepted, and no interior test is made.
                tablePieces = CombineAdjacentRectangles(horzLines, imageBits, sampleDensity, rowWidth, (int)medianTextHeight * 2, 1, false);

                // BB-26747 Clear textboxes from the rendering. 
                foreach (var textElement in docText)
                {
                    if (!string.IsNullOrWhiteSpace(textElement.Text))
                    {
                        // Each non-blank text box, shrunk by 2 page units per side, is painted
                        // black, so the refreshed bits below show ink wherever text was and any
                        // box holding text fails its blank test.
                        var shrunkRect = textElement.Rect;
                        shrunkRect.Inflate(-2, -2); //shrink by two points.
                        // The page y is flipped to image y; for example, a box at y 700 with
                        // height 10 on a 792-high page starts at (792-710)*scale.
                        img.FillRectangle(BBColor.Black, new BBRectangle((int)(shrunkRect.X * scale), (int)((pageHeight - (shrunkRect.Y + shrunkRect.Height)) * scale), (int)(shrunkRect.Width * scale), (int)(shrunkRect.Height * scale)));
                    }
                }

                // The three detector calls above saw the bits from before the fill; only the
                // checks below see the painted text.
                imageBits = img.GetBytes(); //get bits again, after if there are fillrects.

                // We exclude with large rects harder than the others because they are easiest- they have four boundaries instead of two.
                foreach (var rect in CombineAdjacentRectangles(squareRects, imageBits, sampleDensity, rowWidth, (int)medianTextHeight, _options.BoundingLineThicknessPx, true))
                {
                    // Squares come from CombineAdjacentRectangles in square mode: the minimum
                    // height is the line thickness, the join gap is the median text height, and
                    // each interior must be blank in the filled bits.
                    var fieldObject = new RectangleElement();
                    // Back to page units; for example, a bottom edge at 500 px with scale 2.5
                    // becomes 792 - 200 = 592 on a 792-high page.
                    fieldObject.Rect = new BBRectangleF(rect.Left / scale, pageHeight - (rect.Bottom / scale), rect.Width / scale, rect.Height / scale);
                    fieldObjects.Add(fieldObject);
                }

                foreach (var rect in largeRects)
                {
                    // Test with shorter delimiters requirement for center text vs full bounding box.
                    var testRect = new BBRectangle(rect.X, rect.Y + (int)(rect.Height * 0.50), rect.Width, rect.Height - (int)(rect.Height * 0.50));  //test bounding box with 50% top removed.

                    // A large rect is kept only if it intersects no field already added (squares
                    // and earlier large rects), encloses no other large rect, and its lower half
                    // is blank.
                    if (!fieldObjects.Any(n => n.Rect.IntersectsWith(new BBRectangleF(rect.Left / scale, pageHeight - (rect.Bottom / scale), rect.Width / scale, rect.Height / scale))) &&
                        !largeRects.Any(i => !rect.Equals(i) && rect.Contains(i)) &&
                        IsRegionBlank(imageBits, sampleDensity, rowWidth, testRect)) //Only blank spaces inside the large rect box, leaving room for text, will qualify as empty.
                    {
                        var fieldObject = new RectangleElement();
                        fieldObject.Rect = new BBRectangleF(rect.Left / scale, pageHeight - (rect.Bottom / scale), rect.Width / scale, rect.Height / scale);
                        fieldObjects.Add(fieldObject);
                    }
                }

                var lineObjects = new List<LineElement>();
                foreach (var rect in tablePieces)
                {
                    // The band starts FieldMarginPx below the line's top and has its height grown
                    // by twice that margin, so it reaches well under the line.
                    var testRect = new BBRectangle(rect.X, rect.Y + _options.FieldMarginPx, rect.Width, rect.Height + 2 * _options.FieldMarginPx);
                    // A line is dropped when a large rect crosses its band without fully
                    // containing it; lines lying wholly inside a box, or touching none, are kept.
                    if (!largeRects.Any(i => i.IntersectsWith(testRect) && !i.Contains(testRect)))
                    {
                        var fieldObject = new LineElement();
                        fieldObject.Rect = new BBRectangleF(rect.Left / scale, pageHeight - (rect.Bottom / scale), rect.Width / scale, rect.Height / scale);
                        lineObjects.Add(fieldObject);
                    }
                }

                // Only the spaces found above the lines go into the result; the line elements
                // themselves are not added.
                fieldObjects.AddRange(FindSpacesAboveLines(page, docText, medianTextHeight, fieldObjects, lineObjects, imageBits, scale, sampleDensity, rowWidth));
            }
            return fieldObjects;
        }

        #region Post Processing

        /// <summary>
        /// Sorts by Y and discards rects narrower than the line thickness or lower than minHeight.
        /// In square mode it also discards rects whose interior is not blank. The rest are grouped
        /// into rows and handed to FlushCurrentRow, which merges them horizontally into the
        /// returned list.
        /// </summary>
        private List<BBRectangle> CombineAdjacentRectangles(List<BBRectangle> rects, byte[] imageBits, int bpp, int rowWidth, int minGap, int minHeight, bool testForSquares)
        {
            var combinedRects = new List<BBRectangle>();
            var rectRow = new List<BBRectangle>();
            // Holds the Y of the rect that opened the current row; -1 means no row has started
            // yet.
            var currentRowBottom = -1;

            foreach (var rect in rects.OrderBy(i => i.Y))
            {
                if (rect.Width >= _options.BoundingLineThicknessPx && rect.Height >= minHeight)
                {
                    if (testForSquares)
                    {
                        // Only check for black pixels in the interior of the rect, not its rim.
                        var testRect = rect;
                        // The rect is inset by the line thickness on each side, so its own dark
                        // border does not count as content.
                        testRect.Inflate(-_options.BoundingLineThicknessPx, -_options.BoundingLineThicknessPx);
                        if (!IsRegionBlank(imageBits, bpp, rowWidth, testRect))
                            continue;
                    }

                    // The rect joins the current row when its Y lies within 4 line thicknesses of
                    // the row's first Y; with thickness 4 that is under 16 px.
                    if (currentRowBottom >= 0 && Math.Abs(rect.Y - currentRowBottom) < 4 * _options.BoundingLineThicknessPx)
                    {
                        // A rect overlapping one already in the row is skipped, which keeps nested
                        // or duplicate detections out of the merge.
                        if (!rectRow.Any(i => i.IntersectsWith(rect)))
                        {
                            rectRow.Add(rect);
                        }
                    }
                    else
                    {
                        if (rectRow.Count > 0)
                            FlushCurrentRow(rectRow, combinedRects, minGap, testForSquares);

                        currentRowBottom = rect.Y;
                        rectRow = new List<BBRectangle>();
                        rectRow.Add(rect);
                    }
                }
            }
            // The last row is flushed here; flushing an empty row adds nothing, because
            // combinedRect stays Empty.
            FlushCurrentRow(rectRow, combinedRects, minGap, testForSquares);

            return combinedRects;
        }

        /// <summary>
        /// Walks the row from left to right and keeps extending one running union, which it appends
        /// and restarts whenever the next rect does not qualify for merging.
        /// </summary>
        private void FlushCurrentRow(List<BBRectangle> row, List<BBRectangle> combined, int minGap, bool testForSquares)
        {
            var combinedRect = BBRectangle.Empty;

            foreach (var rect in row.OrderBy(i => i.X))
            {

                if (combinedRect.IsEmpty)
                {
                    combinedRect = rect;
                }
                else if (testForSquares)
                {
                    // For example, a running group of height 40 with its right edge at 140,
                    // followed by a 40x40 square at x 150: the ratio is 1 < 1.5, the gap of 10 is
                    // under 13.3, and the heights match, so the two are unioned.
                    if (((float)rect.Width / (float)rect.Height) < ADJACENT_SQUARE_RATIO && Math.Abs(rect.X - combinedRect.Right) < (rect.Width * 0.333) && Math.Abs(rect.Height - combinedRect.Height) < (combinedRect.Height * 0.25))
                    {
                        combinedRect = BBRectangle.Union(combinedRect, rect);
                    }
                    else
                    {
                        combined.Add(combinedRect);
                        combinedRect = rect;
                    }
                }
                else if (rect.X < combinedRect.Right || Math.Abs(rect.X - combinedRect.Right) < minGap)
                {
                    // For example, with minGap 20, a piece ending at 300 and the next starting at
                    // 315 are merged; a start at 330 closes the group.
                    combinedRect = BBRectangle.Union(combinedRect, rect);
                }
                else
                {
                    combined.Add(combinedRect);
                    combinedRect = rect;
                }
            }

            // Appends the last open group, if any.
            if (!combinedRect.IsEmpty)
            {
                combined.Add(combinedRect);
            }
        }

        /// <summary>
        /// For each line, tests a band of two-thirds of the median text height, ending about 2 page
        /// units above the line. If both pixel checks find it blank across its full width, a
        /// SpaceElement one median text height tall is added, sitting on the line.
        /// </summary>
        private List<PageElement> FindSpacesAboveLines(Page page, List<TextElement> docText, float medianTextHeight, List<PageElement> elements, List<LineElement> lines, byte[] imageBits, float scale, int bpp, int rowWidth)
        {
            var spaces = new List<PageElement>();
            // The number of image rows, because rowWidth counts bytes per row.
            var rowHeight = imageBits.Length / rowWidth;

            foreach (var textLine in lines)
            {
                // For example, with median text height 10, scale 2.5 and a line at y 100 on a
                // 792-high page, top = (792 - 108.66) * 2.5, which gives 1708 px, and the band
                // height is 16 px.
                var top = (int)((page.Height - (textLine.Rect.Y + (medianTextHeight * 0.666) + 2)) * scale);
                var left = (int)(textLine.Rect.X * scale);
                var right = (int)(left + (textLine.Rect.Width * scale));

                var testRect = new BBRectangle(left, top, right - left, (int)(medianTextHeight * 0.666 * scale));

                // Only bands whose coordinates pass these bounds are measured, which keeps pixel
                // reads inside the array.
                if (testRect.X >= 0 && testRect.Right < rowWidth &&
                    testRect.Y >= 0 && testRect.Bottom < rowHeight)
                {
                    // The first check scans the whole band; the second scans a 4-pixel strip
                    // starting 2 px below its top.
                    var top2 = MeasureBlankRegion(imageBits, bpp, rowWidth, testRect);
                    var testRect2 = new BBRectangle(left, top + 2, right - left, 4);
                    var top4 = MeasureBlankRegion(imageBits, bpp, rowWidth, testRect2);

                    if (top2 >= right && top4 >= right)
                    {
                        var spaceRect = new BBRectangleF(textLine.Rect.X, textLine.Rect.Y, textLine.Rect.Width, medianTextHeight);
                        spaces.Add(new SpaceElement() { Rect = spaceRect, AdjacentToLine = true });
                    }
                }
            }

            return spaces;
        }

        /// <summary>
        /// Looks for blank room to the right of isolated text lines that are away from the page
        /// margins. It measures from FieldMarginPx past the text to PageMarginPx before the right
        /// edge, and keeps the space if it is wider than the text height times MinTextFieldWidth.
        /// </summary>
        private List<PageElement> FindSpacesNextToText(Page page, List<TextElement> docText, float medianTextHeight, List<PageElement> elements, byte[] imageBits, float scale, int bpp, int rowWidth)
        {
            var spaces = new List<PageElement>();

            foreach (var text in docText)
            {
                if (string.IsNullOrWhiteSpace(text.Text))
                    continue;

                // For example, on a 612x792 page with 10-high text and the default options, the
                // limit is 612 - (20 + 39.6), truncated to 552, and text ending further right is
                // skipped.
                if (text.Rect.Right > (int)(page.Width - ((text.Rect.Height * _options.MinTextFieldWidth) + (page.Height * _options.PageMargin))))
                    continue;

                if (text.Rect.Y < page.Height * _options.PageMargin)
                    continue;

                // With a PageMargin of 0.05, text is skipped below y 39.6 and above y 712.8 on a
                // 792-high page.
                if (text.Rect.Y > page.Height - (page.Height * (_options.PageMargin * 2)))
                    continue;

                // Is there a slim chance text element with the same height is above or below?
                var textHeight = text.Rect.Height;
                var rightMargin = (int)(text.Rect.Height * _options.MinTextFieldWidth * scale);

                // Finds another text of nearly equal height that spans this text's centre X and
                // lies within 1.25 heights vertically, meaning the text belongs to a column or
                // paragraph and is skipped.
                var testTextElement = docText.FirstOrDefault(i =>
                {
                    if (i != text
                        && Math.Abs(i.Rect.Height - text.Rect.Height) < 1f
                        && text.Rect.CenterPoint.X > i.Rect.X
                        && text.Rect.CenterPoint.X < i.Rect.Right
                        && Math.Abs(i.Rect.Y - text.Rect.Y) < text.Rect.Height * 1.25)
                        return true;
                    else
                        return false;
                });

                if (testTextElement != null)
                    continue;

                var top = (int)((page.Height - (text.Rect.Y + text.Rect.Height)) * scale);
                var left = (int)(text.Rect.Right * scale) + _options.FieldMarginPx;

                var right = (int)(page.Width * scale - _options.PageMarginPx);
                var testRect = new BBRectangle(left, top, right - left, (int)(text.Rect.Height * scale));
                // The returned X is where ink was first found, or at least the band's right edge
                // when the band is blank; the field margin is then taken off it.
                right = MeasureBlankRegion(imageBits, bpp, rowWidth, testRect);
                right -= _options.FieldMarginPx;

                // Is there enough space to type text?
                if (right > left + rightMargin)
                {
                    // The measured band is converted back to page units, keeping the text's own
                    // height.
                    var xPos = left / scale;
                    var width = (right / scale) - xPos;
                    var yPos = page.Height - ((top / scale) + text.Rect.Height);
                    var spaceRect = new BBRectangleF(xPos, yPos, width, textHeight);
                    spaces.Add(new SpaceElement() { Rect = spaceRect, AdjacentText = text });
                }
            }
            
            return spaces;
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// Returns a 32-bit ARGB bitmap that the caller must dispose. Its size comes from fitting
        /// an ImageSizePx square against the page bounds, with the origin reset to zero. Text
        /// drawing depends on drawText, and smoothing is off unless AntiAliasImage is set.
        /// </summary>
        public PDFBitmap RenderPage(Page page, List<TextElement> docText, bool drawText, bool renderTextBlocks, BBColor textFillColor)
        {
            var pageBounds = new BBRectangleF(0, 0, page.Width, page.Height);
            var imageBounds = PDFRectangle.FitRectangleInRectangle(new BBRectangleF(0, 0, _options.ImageSizePx, _options.ImageSizePx), pageBounds);
            imageBounds.X = 0;
            imageBounds.Y = 0;

            var f = PDFFactory.Worker.GetActiveGraphicsFactory();

            var pixBitmap = new PDFBitmap((int)imageBounds.Width, (int)imageBounds.Height, PDFPixelFormat.Format32bppArgb);

            pixBitmap.AsPDFGraphics(f, g =>
                {
                    var scaleX = (float)imageBounds.Width / page.Width;
                    var scaleY = (float)imageBounds.Height / page.Height;
                    // The smaller axis scale is used, so the whole page fits in the bitmap without
                    // distortion.
                    var minPageScale = (scaleX < scaleY) ? scaleX : scaleY;

                    var drawParams = new DrawParams
                    {
                        DrawText = drawText,
                        NoSmoothing = !_options.AntiAliasImage
                    };
                    var r = new RenderServiceRequest(page)
                    {
                        Graphics = g,
                        Scale = minPageScale,
                        BaseScale = 1,
                        DrawParams = drawParams
                    };
                    _renderService.ProcessRenderRequest(r);

                    // Any text blocks are painted after the page render, so they cover what was
                    // drawn.
                    if (renderTextBlocks)
                    {
                        PaintTextBlocks(page, g, imageBounds, docText, textFillColor);
                    }
                }
                , APDFGraphicsType.Image
                , 1f
            );

            return pixBitmap;
        }

        /// <summary>
        /// Paint black boxes over all the text on the page. 
        /// Make sure aa is turned off when rendering, otherwise the text is faint and written over unwanted areas.
        /// </summary>
        private void PaintTextBlocks(Page page, APDFGraphics g, BBRectangleF imageBounds, List<TextElement> docText, BBColor textFillColor)
        {
            // The scale is taken from the MediaBox width rather than Page.Width.
            var ratio = imageBounds.Width / page.MediaBox.Width;
            var brush = g.CreateBrush(textFillColor);

            foreach (var textElement in docText)
            {
                if (!string.IsNullOrWhiteSpace(textElement.Text))
                {
                    var r = textElement.Rect;
                    // The PDF bottom-up y is flipped to top-down bitmap y using the MediaBox
                    // height.
                    g.FillRectangle(brush, r.X * ratio, (page.MediaBox.Height - (r.Y + r.Height)) * ratio, textElement.Rect.Width * ratio, r.Height * ratio);
                }
            }
        }

        /// <summary>
        /// A region counts as blank when no ink is found before its right edge.
        /// </summary>
        private bool IsRegionBlank(byte[] b, int bpp, int rowWidth, BBRectangle region)
        {
            return MeasureBlankRegion(b, bpp, rowWidth, region) >= region.Right;
        }

        /// <summary>
        /// Returns the leftmost X where a non-blank pixel was found, or a value at or past
        /// region.Right when none was found. It scans the middle row pixel by pixel, then every
        /// second row and every second column starting 2 px in.
        /// </summary>
        private int MeasureBlankRegion(byte[] b, int bpp, int rowWidth, BBRectangle region)
        {
            var leftFoundPoint = region.X;
            var currentRow = region.Y + (region.Height / 2);
            while (IsBlankARGBPixel(b, (currentRow * rowWidth) + (leftFoundPoint * bpp)) && leftFoundPoint < region.Right)
                leftFoundPoint++;

            var testRowLeftPoint = region.X + 2; // skip first two.
            currentRow = region.Y + 2;
            while (currentRow < region.Y + region.Height)
            {
                // testRowLeftPoint is not reset between rows, so each row resumes from the column
                // where the previous row stopped.
                while (IsBlankARGBPixel(b, (currentRow * rowWidth) + (testRowLeftPoint * bpp))
                    && testRowLeftPoint < region.Right)
                    testRowLeftPoint += 2;

                currentRow = currentRow + 2;
            }

            // For example, in a region spanning x 100 to 150 whose middle row is blank but whose
            // grid hits ink at x 120, the result is 120 and IsRegionBlank reports false.
            return Math.Min(leftFoundPoint, testRowLeftPoint);
        }

        /// <summary>
        /// The pixel is blank when each of the three bytes after the offset exceeds
        /// BlankPixelThreshold; the first byte of the four is not checked.
        /// </summary>
        private bool IsBlankARGBPixel(byte[] b, int offset)
        {
            return  b[offset + 1] > _options.BlankPixelThreshold &&
                    b[offset + 2] > _options.BlankPixelThreshold &&
                    b[offset + 3] > _options.BlankPixelThreshold;
        }
        #endregion
    }
}
