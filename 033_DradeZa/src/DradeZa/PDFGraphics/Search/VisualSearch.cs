/*
 * Finds where a rendered region of a PDF page appears again in a rendered page image, by matching
 * templates from coarse to fine over image pyramids. Pages and templates are rasterised and turned
 * into two-level byte grids indexed [x, y], then halved again and again until the template would
 * drop below 4 pixels on a side. Matching starts at the smallest level with a loose
 * sum-of-absolute-differences limit over the whole allowed area. Each surviving candidate is then
 * re-checked in a small window at every finer level with a tighter limit, and alternate templates
 * stand in when the main one finds nothing. GridMatch buckets hits so that close hits collapse
 * into the best one, and ReduceDictionary and ReduceLevel merge and prune candidates between
 * levels. On the first pass at higher sensitivity, each final match is also checked by searching
 * for every isolated ink blob of the template inside the matched area, through a nested
 * non-first-pass call of the same search.
 */
namespace DradeZa.PDFGraphics.Search
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// All grids are indexed [x, y] and treat values below 254 (0xfe) as ink; rendering, shrinking,
    /// matching and blob finding all rely on that single cut.
    /// </summary>
    public class VisualSearch : VisualSearchBase
    {
        /// <summary>
        /// Rasterises a whole page at pDPI and returns it as the two-level grid the search works
        /// on. PDF units are 1/72 inch, so scale = pDPI / 72; at 144 DPI a 612 x 792 page becomes a
        /// 1224 x 1584 bitmap. The bitmap is disposed here and only the byte grid is returned.
        /// </summary>
        public byte[,] RenderPage(Document pDoc, int pPageNum, int pDPI)
        {
            float scale = ((float)pDPI) / 72f;
            Page page = pDoc.DocCatalog.Pages[pPageNum];
            int width = (int)(page.Width * scale);
            int height = (int)(page.Height * scale);
            Bitmap pBitmap = new Bitmap(width, height);
            DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(pBitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Print);
            // Color.Transparent has white colour channels, so pixels left undrawn convert to
            // background in Convert rather than to ink.
            pPDFGraphics.Clear(Color.Transparent);
            // Antialiasing and interpolation are off so edges render as hard pixels; any gray edge
            // pixel would become ink in Convert. RenderTemplate uses the same settings, so page
            // and template pixels line up.
            pPDFGraphics.SmoothingMode = SmoothingMode.None;
            pPDFGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            pPDFGraphics.PixelOffsetMode = PixelOffsetMode.None;
            page.Draw(pPDFGraphics, RectangleF.Empty, -1, 0, scale, 1f, true, false, false, false, true);
            pPDFGraphics.Dispose();
            byte[,] array = Convert(pBitmap);
            pBitmap.Dispose();
            return array;
        }

        /// <summary>
        /// Renders only the page area pRect into a bitmap sized to that area at pDPI, by shifting
        /// the page drawing so that the area's corner lands at the bitmap origin. pRect is in page
        /// units and is first made relative to the crop box origin. The caller owns the returned
        /// bitmap and must dispose it.
        /// </summary>
        public override Bitmap RenderTemplate(Document pDoc, int pPageNum, RectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, ref RectangleF templateRectangle)
        {
            templateRectangle = default(RectangleF);
            float scale = ((float)pDPI) / 72f;
            Page page = pDoc.DocCatalog.Pages[pPageNum];
            int width = (int)(pRect.Width * scale);
            int height = (int)(pRect.Height * scale);
            float x = pRect.X;
            float y = pRect.Y;
            PointF location = page.CropBox.Location;
            x -= location.X;
            y -= location.Y;
            int bitmapWidth = width;
            int bitmapHeight = height;
            // A quarter-turn rotation turns the drawn output, so the bitmap's width and height
            // swap; a 200 x 100 area at scale 1 on a page with Rotate 90 yields a 100 x 200
            // bitmap.
            if (((page.Rotate % 360) == 90) || ((page.Rotate % 360) == 270))
            {
                int swap = bitmapWidth;
                bitmapWidth = bitmapHeight;
                bitmapHeight = swap;
            }
            Bitmap pBitmap = new Bitmap(bitmapWidth, bitmapHeight);
            DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(pBitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Print);
            pPDFGraphics.Clear(Color.Transparent);
            // The optional half-pixel shifts move the drawing by half a device pixel in x or y,
            // which can change which pixel an edge falls into.
            float offsetX = pOffsetX ? 0.5f : 0f;
            float offsetY = pOffsetY ? 0.5f : 0f;
            // Each case moves the page so that the area's corner maps to bitmap (0, 0) under that
            // rotation. For Rotate 0 at scale 1 on a page 792 units high, an area at X 50, Y 692
            // with height 100 gives a vertical shift of (692 - 792) + 100 = 0 and a horizontal
            // shift of -50. Rotate values whose remainder matches none of the four cases get no
            // shift.
            switch ((page.Rotate % 360))
            {
                case 0:
                    pPDFGraphics.TranslateTransform(((-x * scale) + offsetX), ((((y - page.Height) * scale) + bitmapHeight) + offsetY));
                    break;

                case 90:
                    pPDFGraphics.TranslateTransform(((-y * scale) + offsetX), ((-x * scale) + offsetY));
                    break;

                case 180:
                    pPDFGraphics.TranslateTransform((((x - page.Width) * scale) + bitmapWidth) + offsetX, ((-y * scale) + offsetY));
                    break;

                case 270:
                    pPDFGraphics.TranslateTransform((((y - page.Width) * scale) + bitmapWidth) + offsetX, (((x - page.Height) * scale) + bitmapHeight) + offsetY);
                    break;
            }
            pPDFGraphics.SmoothingMode = SmoothingMode.None;
            pPDFGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            pPDFGraphics.PixelOffsetMode = PixelOffsetMode.None;
            // pNoClipping goes into the last Draw argument, where RenderPage passes true.
            page.Draw(pPDFGraphics, RectangleF.Empty, -1, 0, scale, 1f, true, false, false, false, pNoClipping);
            pPDFGraphics.Dispose();
            return pBitmap;
        }

        /// <summary>
        /// Converts the template and any alternates to grids, reports 0.2 progress, then runs the
        /// core search over every top-left position where the template fits inside pImage. pImage
        /// must already be a grid from Convert or RenderPage. Returns rectangles in pImage pixel
        /// coordinates, or an empty list when cancelled.
        /// </summary>
        public List<RectangleF> Search(StringBuilder pReport, int pSensitivity, byte[,] pImage, Bitmap pTemplate, List<Bitmap> pAlternateTemplates, HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker)
        {
            float progress = 0f;
            DateTime now = DateTime.Now;
            byte[,] searchImage = pImage;
            TimeSpan span = (TimeSpan)(DateTime.Now - now);
            pReport.AppendLine("ConvertImage: " + span.TotalSeconds);
            byte[,] template = Convert(pTemplate);
            progress += 0.2f;
            pProgressHandler(progress);
            if (pCancelChecker())
            {
                return new List<RectangleF>();
            }
            List<byte[,]> alternates = new List<byte[,]>();
            // A null alternate list becomes an empty one, because the core search iterates the
            // list without a null check.
            if (pAlternateTemplates != null)
            {
                foreach (Bitmap bitmap in pAlternateTemplates)
                {
                    alternates.Add(Convert(bitmap));
                }
            }
            int templateWidth = template.GetUpperBound(0) + 1;
            int templateHeight = template.GetUpperBound(1) + 1;
            int searchWidth = searchImage.GetUpperBound(0) + 1;
            int searchHeight = searchImage.GetUpperBound(1) + 1;
            // Width and height here are the last valid top-left offsets, and Correlate treats
            // Right and Bottom as inclusive: with a 1000-wide page and a 100-wide template, x runs
            // from 0 to 900.
            Rectangle pRect = new Rectangle(0, 0, searchWidth - templateWidth, searchHeight - templateHeight);
            return this.Search(pReport, pRect, pSensitivity, searchImage, template, alternates, true, pProgressHandler, progress, pCancelChecker);
        }

        /// <summary>
        /// Core coarse-to-fine search; pRect limits the top-left positions tried at full
        /// resolution. With pFirstPass true it reports progress and timings and may verify
        /// features. The nested feature checks pass false, which uses a smaller threshold divisor
        /// (so it allows more difference), skips reporting and never verifies features again, so
        /// nesting goes one call deep.
        /// </summary>
        public List<RectangleF> Search(StringBuilder pReport, Rectangle pRect, int pSensitivity, byte[,] pSearch, byte[,] pTemplate, List<byte[,]> pAlternateTemplates, bool pFirstPass, HandlerFloat pProgressHandler, float pProgress, HandlerRetBool pCancelChecker)
        {
            int templateWidth = pTemplate.GetUpperBound(0) + 1;
            int templateHeight = pTemplate.GetUpperBound(1) + 1;
            List<byte[,]> templateLevels = new List<byte[,]>();
            templateLevels.Add(pTemplate);
            byte[,] current = pTemplate;
            // Builds the template pyramid by halving until a side would drop below 4 pixels, and
            // the level that is too small is discarded. A 40 x 24 template gives 40x24, 20x12 and
            // 10x6; 5x3 is dropped, so count is 3.
            while (true)
            {
                byte[,] shrunk = Shrink(current);
                int shrunkWidth = shrunk.GetUpperBound(0) + 1;
                int shrunkHeight = shrunk.GetUpperBound(1) + 1;
                if ((shrunkWidth < 4) || (shrunkHeight < 4))
                {
                    break;
                }
                templateLevels.Add(shrunk);
                current = shrunk;
            }
            int count = templateLevels.Count;
            List<byte[,]> searchLevels = new List<byte[,]>();
            searchLevels.Add(pSearch);
            List<List<byte[,]>> alternateLevels = new List<List<byte[,]>>();
            alternateLevels.Add(pAlternateTemplates);
            SaveTestImage(pTemplate, "T");
            foreach (byte[,] alternate in pAlternateTemplates)
            {
                SaveTestImage(alternate, "A");
            }
            DateTime now = DateTime.Now;
            // The search image and every alternate are halved the same number of times, so index i
            // in all three lists has the same scale; alternateLevels[0] is the caller's list
            // itself.
            for (int i = 1; i < count; i++)
            {
                pSearch = Shrink(pSearch);
                searchLevels.Add(pSearch);
                List<byte[,]> shrunkAlternates = new List<byte[,]>();
                foreach (byte[,] alternate in pAlternateTemplates)
                {
                    shrunkAlternates.Add(Shrink(alternate));
                }
                alternateLevels.Add(shrunkAlternates);
                pAlternateTemplates = shrunkAlternates;
            }
            if (pFirstPass)
            {
                pProgress += 0.2f;
                pProgressHandler(pProgress);
                TimeSpan downsampling = (TimeSpan)(DateTime.Now - now);
                pReport.AppendLine("Downsampling: " + downsampling.TotalSeconds);
            }
            if (pCancelChecker())
            {
                return new List<RectangleF>();
            }
            // Matching starts at the coarsest level, where template and page are smallest.
            int level = count - 1;
            pTemplate = templateLevels[level];
            pSearch = searchLevels[level];
            int levelWidth = pTemplate.GetUpperBound(0) + 1;
            int levelHeight = pTemplate.GetUpperBound(1) + 1;
            int searchWidth = pSearch.GetUpperBound(0) + 1;
            int searchHeight = pSearch.GetUpperBound(1) + 1;
            // coverage is the share of ink pixels in the full-size template and is the base for
            // every threshold.
            float coverage = ((float)SignificantPixelCount(templateLevels[0])) / ((float)(templateWidth * templateHeight));
            float maxSensitivity = 10f;
            // tolerance runs opposite to pSensitivity, clamped to 0..10: sensitivity 10 gives
            // tolerance 0, and sensitivity 0 or less gives 10.
            float tolerance = maxSensitivity - pSensitivity;
            if (tolerance < 0f)
            {
                tolerance = 0f;
            }
            if (tolerance > maxSensitivity)
            {
                tolerance = maxSensitivity;
            }
            // Coverage is folded so that mostly-ink templates are treated like mostly-blank ones.
            // It is then floored at 0.08 to 0.18 depending on tolerance, so a template with very
            // little ink still gets a usable threshold.
            float minimumCoverage = 0.08f + (0.01f * tolerance);
            if (coverage > 0.5f)
            {
                coverage = 1f - coverage;
            }
            if (coverage < minimumCoverage)
            {
                coverage = minimumCoverage;
            }
            // The finest threshold is coverage divided by a factor that grows with sensitivity. On
            // the first pass, tolerance 5 gives 2 + 2 * 0.5 * 3 = 5, tolerance 0 gives 8 and
            // tolerance 10 gives 2. Feature checks start from 1.6 instead.
            float divisor = pFirstPass ? 2f : 1.6f;
            divisor += divisor * ((maxSensitivity - tolerance) / maxSensitivity) * 3f;
            float finestThreshold = coverage / divisor;
            float threshold = finestThreshold;
            float thresholdStep = 0f;
            // With more than one level, the threshold starts at coverage on the coarsest level and
            // falls linearly to the finest value at level 0. Coverage 0.4, finest 0.08 and level 2
            // give 0.4, 0.24 and 0.08.
            if (level > 0)
            {
                threshold = coverage;
                thresholdStep = (threshold - finestThreshold) / level;
            }
            // The fraction becomes a sum-of-absolute-differences limit. Full-size pixels are near
            // 0 or 255, so each mismatched pixel adds about 255, and the limit is roughly the
            // number of mismatches allowed times 255. A 10 x 6 template at 0.4 gives round(24) *
            // 255 = 6120.
            int thresholdValue = (int)(Math.Round((double)(levelWidth * levelHeight * threshold)) * 255.0);
            Dictionary<uint, MatchItem> items = new Dictionary<uint, MatchItem>();
            now = DateTime.Now;
            // Positions in pRect are divided by 2^(count - 1) to reach coarsest-level coordinates
            // and clipped to where the coarse template fits; for count 3, pRect (0, 0, 900, 700)
            // becomes (0, 0, 225, 175) before clipping.
            int factor = (int)Math.Round(Math.Pow(2.0, (double)(count - 1)));
            Rectangle searchRect = new Rectangle(pRect.X / factor, pRect.Y / factor, pRect.Width / factor, pRect.Height / factor);
            Rectangle bounds = new Rectangle(0, 0, searchWidth - levelWidth, searchHeight - levelHeight);
            searchRect.Intersect(bounds);
            GridMatch correlations = Correlate(pSearch, pTemplate, thresholdValue, searchRect, pCancelChecker);
            // Coarse hits are keyed by position; when more than 100 survive, only about the best
            // quarter go on to refinement.
            ReduceDictionary(items, correlations);
            if (level > 0)
            {
                ReduceLevel(items);
            }
            if (pFirstPass)
            {
                pReport.AppendLine("Round: " + level + ", " + correlations.Count + " matches");
            }
            // The progress left up to 1 is split evenly over the refinement levels.
            float progressStep = 1f - pProgress;
            if (level > 0)
            {
                progressStep /= (float)level;
            }
            // Each pass moves one level finer, lowers the threshold by one step and re-searches
            // each candidate only in a small window around its doubled position. On cancellation
            // the loop stops, and the final step produces no results while cancellation is still
            // reported.
            while ((level > 0) && !pCancelChecker())
            {
                level--;
                threshold -= thresholdStep;
                pTemplate = templateLevels[level];
                pSearch = searchLevels[level];
                levelWidth = pTemplate.GetUpperBound(0) + 1;
                levelHeight = pTemplate.GetUpperBound(1) + 1;
                thresholdValue = (int)(Math.Round((double)(levelWidth * levelHeight * threshold)) * 255.0);
                Dictionary<uint, MatchItem> refined = new Dictionary<uint, MatchItem>();
                foreach (uint key in items.Keys)
                {
                    MatchItem item = items[key];
                    // The window is at least 4 positions per axis, or a sixteenth of the template
                    // side if larger. It is centred on twice the coarser point, since each level
                    // halves coordinates. Point (30, 20) with a 40 x 24 template gives a 4 x 4
                    // window starting at (58, 38), and Correlate's inclusive edges try x 58..62.
                    int rangeWidth = (int)Math.Max(4.0, Math.Ceiling((double)(((double)levelWidth) / 16.0)));
                    int rangeHeight = (int)Math.Max(4.0, Math.Ceiling((double)(((double)levelHeight) / 16.0)));
                    Rectangle area = new Rectangle(item.Point.X * 2 - (rangeWidth / 2), item.Point.Y * 2 - (rangeHeight / 2), rangeWidth, rangeHeight);
                    correlations = Correlate(pSearch, pTemplate, thresholdValue, area, pCancelChecker);
                    // Alternates are tried only when the main template finds nothing in the
                    // window, and the first alternate with any hit supplies the candidates.
                    if (correlations.Count == 0)
                    {
                        List<byte[,]> alternates = alternateLevels[level];
                        foreach (byte[,] alternate in alternates)
                        {
                            correlations = Correlate(pSearch, alternate, thresholdValue, area, pCancelChecker);
                            if (correlations.Count > 0)
                            {
                                break;
                            }
                        }
                    }
                    // Windows of neighbouring candidates can overlap, so the same position may be
                    // hit twice; ReduceDictionary keeps one entry with the lower value.
                    ReduceDictionary(refined, correlations);
                }
                if (pFirstPass)
                {
                    pProgress += progressStep;
                    pProgressHandler(pProgress);
                    pReport.AppendLine("Round: " + level + ", " + refined.Count + " matches");
                }
                items = refined;
                if (level > 0)
                {
                    ReduceLevel(items);
                }
            }
            if (pFirstPass)
            {
                TimeSpan searchTime = (TimeSpan)(DateTime.Now - now);
                pReport.AppendLine("Search Time: " + searchTime.TotalSeconds);
            }
            List<RectangleF> results = new List<RectangleF>();
            if ((items.Count > 0) && !pCancelChecker())
            {
                List<FeatureItem> features = null;
                List<List<FeatureItem>> alternateFeatures = null;
                // Feature verification runs only on the outer call and when tolerance is below 8,
                // that is, when pSensitivity is above 2.
                if (pFirstPass && (tolerance < 8f))
                {
                    // Find overwrites the ink pixels of the array it is given with 0xff, so after
                    // these calls templateLevels[0] and the level-0 alternates no longer hold
                    // their ink; they are not read again in this call.
                    features = Find(templateLevels[0]);
                    if (features.Count > 0)
                    {
                        alternateFeatures = new List<List<FeatureItem>>();
                        foreach (byte[,] alternate in alternateLevels[0])
                        {
                            List<FeatureItem> found = Find(alternate);
                            alternateFeatures.Add(found);
                        }
                    }
                    foreach (FeatureItem feature in features)
                    {
                        SaveTestImage(feature.Image, "FTR");
                    }
                }
                foreach (uint key in items.Keys)
                {
                    MatchItem match = items[key];
                    // Each result has the full template size placed at the match point, which at
                    // level 0 is in the pixels of the original search grid.
                    Rectangle matchRect = new Rectangle(match.Point, new Size(templateWidth, templateHeight));
                    bool rejected = false;
                    if ((features != null) && (features.Count > 0))
                    {
                        // pSearch now holds the level-0 grid, so the crop is the full-resolution
                        // area under the match.
                        byte[,] matchImage = Crop(pSearch, matchRect);
                        SaveTestImage(matchImage, "M");
                        for (int k = 0; k < features.Count; k++)
                        {
                            // Each feature gets a slack of a quarter of its larger side plus one;
                            // a 12 x 8 feature gets margin 4.
                            int margin = Math.Max(features[k].Rect.Width, features[k].Rect.Height) / 4;
                            margin++;
                            byte[,] featureImage = features[k].Image;
                            Rectangle featureRect = features[k].Rect;
                            List<byte[,]> featureAlternates = new List<byte[,]>();
                            // Alternate features are paired with feature k by list position only,
                            // and kept when their box is within the margin of feature k's box in
                            // both position and size.
                            foreach (List<FeatureItem> featureList in alternateFeatures)
                            {
                                if (k < featureList.Count)
                                {
                                    FeatureItem alternate = featureList[k];
                                    Rectangle rect = alternate.Rect;
                                    if (((Math.Abs((int)(featureRect.X - rect.X)) <= margin) && (Math.Abs((int)(featureRect.Y - rect.Y)) <= margin)) && ((Math.Abs((int)(featureRect.Width - rect.Width)) <= margin) && (Math.Abs((int)(featureRect.Height - rect.Height)) <= margin)))
                                    {
                                        featureAlternates.Add(alternate.Image);
                                    }
                                }
                            }
                            // The top-left positions tried for the feature run from margin before
                            // to margin after its place in the template, clipped to the cropped
                            // match area; Correlate clips further so the feature stays inside the
                            // crop.
                            Rectangle featureArea = new Rectangle(featureRect.X - margin, featureRect.Y - margin, margin * 2, margin * 2);
                            Rectangle matchBounds = new Rectangle(0, 0, matchRect.Width, matchRect.Height);
                            featureArea.Intersect(matchBounds);
                            // The nested search passes pFirstPass false, so it adds no progress or
                            // report lines and runs no further feature checks. One missing feature
                            // rejects the whole match.
                            List<RectangleF> featureMatches = this.Search(pReport, featureArea, pSensitivity, matchImage, featureImage, featureAlternates, false, pProgressHandler, pProgress, pCancelChecker);
                            if (featureMatches.Count == 0)
                            {
                                rejected = true;
                                break;
                            }
                        }
                    }
                    if (!rejected)
                    {
                        results.Add(matchRect);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Merges a GridMatch into pItems keyed by PositionCode. For a repeated position only the
        /// lower difference is kept, written onto the item already present; new entries store the
        /// MatchItem object itself.
        /// </summary>
        private void ReduceDictionary(Dictionary<uint, MatchItem> pItems, GridMatch pCorrelations)
        {
            if (pCorrelations.Count != 0)
            {
                foreach (MatchItem item in pCorrelations)
                {
                    uint key = item.PositionCode;
                    MatchItem existing = null;
                    if (pItems.TryGetValue(key, out existing))
                    {
                        if (item.Value < existing.Value)
                        {
                            existing.Value = item.Value;
                        }
                    }
                    else
                    {
                        pItems.Add(key, item);
                    }
                }
            }
        }

        /// <summary>
        /// When more than 100 candidates exist, drops every item whose value is above the value at
        /// the quarter position of the sorted list. With 200 items the cutoff is the 51st lowest
        /// value, so at least 51 remain and ties with the cutoff stay. The keys are copied first
        /// because removing from a Dictionary while enumerating its Keys throws.
        /// </summary>
        private void ReduceLevel(Dictionary<uint, MatchItem> pItems)
        {
            if (pItems.Count > 100)
            {
                List<int> values = new List<int>();
                foreach (uint key in pItems.Keys)
                {
                    values.Add(pItems[key].Value);
                }
                values.Sort();
                int cutoffIndex = (int)(pItems.Count * 0.25f);
                int cutoff = values[cutoffIndex];
                List<uint> keys = new List<uint>(pItems.Keys);
                foreach (uint key in keys)
                {
                    MatchItem item = pItems[key];
                    if (item.Value > cutoff)
                    {
                        pItems.Remove(key);
                    }
                }
            }
        }

        private void SaveTestImage(byte[,] pImg, string pSuffix)
        {
        }

        /// <summary>
        /// Copies pRect out of pImage into a new grid without clipping; the rectangle must lie
        /// inside pImage or indexing throws.
        /// </summary>
        private byte[,] Crop(byte[,] pImage, Rectangle pRect)
        {
            byte[,] result = new byte[pRect.Width, pRect.Height];
            for (int i = 0; i < pRect.Width; i++)
            {
                for (int j = 0; j < pRect.Height; j++)
                {
                    result[i, j] = pImage[pRect.X + i, pRect.Y + j];
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a bitmap into a two-level grid indexed [x, y]: weighted gray values of 254 or 255
        /// are kept, and anything darker becomes 0. LockBits in 32bpp ARGB gives 4 bytes per pixel
        /// stored blue, green, red, alpha, with alpha unused here. Each row starts at Scan0 plus y
        /// times Stride.
        /// </summary>
        private unsafe byte[,] Convert(Bitmap pBitmap)
        {
            int width = pBitmap.Width;
            int height = pBitmap.Height;
            BitmapData bitmapdata = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[,] result = new byte[width, height];
            for (int y = 0; y < height; y++)
            {
                int index = 0;
                byte* row = ((byte*)bitmapdata.Scan0.ToPointer()) + (y * bitmapdata.Stride);
                for (int x = 0; x < width; x++)
                {
                    // Weights are 0.3 on byte 2 (red), 0.59 on byte 1 and 0.11 on byte 0. They sum to 1,
                    // so pure white gives about 255.
                    byte gray = (byte)(((row[index + 2] * 0.3f) + (row[index + 1] * 0.59f)) + (row[index] * 0.11f));
                    // The cut is 254 rather than 255, so near-white results such as 254 still
                    // count as background.
                    if (gray < 0xfe)
                    {
                        gray = 0;
                    }
                    result[x, y] = gray;
                    index += 4;
                }
            }
            // UnlockBits must follow the last read; the row pointers are not valid afterwards.
            pBitmap.UnlockBits(bitmapdata);
            return result;
        }

        /// <summary>
        /// Halves a grid by averaging each 2 x 2 block, rounding odd sizes up; blocks at an odd
        /// edge average only the pixels that exist. A 5 x 3 grid becomes 3 x 2, and in its last
        /// column the top cell averages 2 pixels and the corner 1. Averaging brings back gray
        /// values at coarser levels.
        /// </summary>
        private byte[,] Shrink(byte[,] pIn)
        {
            int width = pIn.GetUpperBound(0) + 1;
            int height = pIn.GetUpperBound(1) + 1;
            int newWidth = (width / 2) + (((width % 2) == 0) ? 0 : 1);
            int newHeight = (height / 2) + (((height % 2) == 0) ? 0 : 1);
            byte[,] result = new byte[newWidth, newHeight];
            for (int i = 0; i < newWidth; i++)
            {
                for (int j = 0; j < newHeight; j++)
                {
                    int sum = 0;
                    int total = 0;
                    int x0 = i * 2;
                    int y0 = j * 2;
                    int x1 = x0 + 1;
                    int y1 = y0 + 1;
                    this.PixelSummary(pIn, (float)width, (float)height, x0, y0, ref sum, ref total);
                    this.PixelSummary(pIn, (float)width, (float)height, x1, y0, ref sum, ref total);
                    this.PixelSummary(pIn, (float)width, (float)height, x0, y1, ref sum, ref total);
                    this.PixelSummary(pIn, (float)width, (float)height, x1, y1, ref sum, ref total);
                    // total is at least 1 because each block's top-left pixel always lies inside
                    // the grid.
                    if (total > 0)
                    {
                        result[i, j] = (byte)(sum / total);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one pixel to the running sum and count only when it lies inside the grid, so Shrink
        /// handles odd edges without separate cases.
        /// </summary>
        private void PixelSummary(byte[,] pIn, float pWidth, float pHeight, int pX, int pY, ref int pSum, ref int pTotal)
        {
            if ((((pX >= 0) && (pX < pWidth)) && (pY >= 0)) && (pY < pHeight))
            {
                pSum += pIn[pX, pY];
                pTotal++;
            }
        }

        /// <summary>
        /// For each top-left position in pInRect, clipped to where the template fits with Right and
        /// Bottom inclusive, computes the sum of absolute differences against the template. It then
        /// keeps about one hit per neighbourhood of half the template size, the one with the lowest
        /// sum. It returns an empty GridMatch when cancelled, checking on every eighth column.
        /// </summary>
        private GridMatch Correlate(byte[,] pFullSize, byte[,] pTemplate, int pThresholdValue, Rectangle pInRect, HandlerRetBool pCancelChecker)
        {
            int fullWidth = pFullSize.GetUpperBound(0) + 1;
            int fullHeight = pFullSize.GetUpperBound(1) + 1;
            int templateWidth = pTemplate.GetUpperBound(0) + 1;
            int templateHeight = pTemplate.GetUpperBound(1) + 1;
            int left = Math.Max(0, pInRect.X);
            int top = Math.Max(0, pInRect.Y);
            int right = Math.Min(pInRect.Right, fullWidth - templateWidth);
            int bottom = Math.Min(pInRect.Bottom, fullHeight - templateHeight);
            int[,] differences = new int[(right - left) + 1, (bottom - top) + 1];
            // whiteLimit is the sum reached when every search pixel under the template is at least
            // 254, that is, when the window holds no ink.
            int whiteLimit = (0xfe * templateWidth) * templateHeight;
            int rangeWidth = templateWidth / 2;
            int rangeHeight = templateHeight / 2;
            // Grid cells are four times the suppression range, about twice the template size, so a
            // hit only needs to look in its own cell and its nearest neighbours.
            int gridWidth = rangeWidth * 4;
            int gridHeight = rangeHeight * 4;
            for (int x = left; x <= right; x++)
            {
                if (((x % 8) == 0) && pCancelChecker())
                {
                    return new GridMatch(pInRect, gridWidth, gridHeight);
                }
                for (int y = top; y <= bottom; y++)
                {
                    int difference = 0;
                    int brightness = 0;
                    bool within = true;
                    for (int k = 0; within && (k < templateWidth); k++)
                    {
                        for (int m = 0; within && (m < templateHeight); m++)
                        {
                            int fullX = x + k;
                            int fullY = y + m;
                            byte fullPixel = pFullSize[fullX, fullY];
                            byte templatePixel = pTemplate[k, m];
                            brightness += fullPixel;
                            int pixelDifference = Math.Abs(fullPixel - templatePixel);
                            difference += pixelDifference;
                            // Once the running sum passes the threshold the inner loops stop, so
                            // sums stored for rejected positions are partial but already over the
                            // limit.
                            if (difference > pThresholdValue)
                            {
                                within = false;
                            }
                        }
                    }
                    // Blank windows get int.MaxValue so they never pass; otherwise a mostly blank
                    // template would match every empty area of the page.
                    if (brightness >= whiteLimit)
                    {
                        differences[x - left, y - top] = 0x7fffffff;
                    }
                    else
                    {
                        differences[x - left, y - top] = difference;
                    }
                }
            }
            GridMatch match = new GridMatch(pInRect, gridWidth, gridHeight);
            for (int x = left; x <= right; x++)
            {
                if (((x % 8) == 0) && pCancelChecker())
                {
                    return new GridMatch(pInRect, gridWidth, gridHeight);
                }
                for (int y = top; y <= bottom; y++)
                {
                    int value = differences[x - left, y - top];
                    // Only sums strictly below the threshold become candidates.
                    if (value >= pThresholdValue)
                    {
                        continue;
                    }
                    // If a kept hit lies within half the template size in both axes, the better of
                    // the two wins: the kept hit moves to this position when this sum is lower.
                    // Otherwise a new hit starts. A run of adjacent good positions therefore
                    // collapses into its lowest sum.
                    MatchItem item = match.FindCurrentMatch(x, y, rangeWidth, rangeHeight);
                    if (item != null)
                    {
                        if (value >= item.Value)
                        {
                            continue;
                        }
                        item.Point = new Point(x, y);
                        item.Value = value;
                        continue;
                    }
                    match.AddMatchItem(new MatchItem(new Point(x, y), value));
                }
            }
            return match;
        }

        /// <summary>
        /// Counts ink pixels, those below 254.
        /// </summary>
        private int SignificantPixelCount(byte[,] pImg)
        {
            int width = pImg.GetUpperBound(0) + 1;
            int height = pImg.GetUpperBound(1) + 1;
            int count = 0;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    int value = pImg[i, j];
                    if (value < 0xfe)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Splits a template into 4-connected ink blobs and returns each as a small image with its
        /// box in template coordinates. Each round resets the stencil and visited flags, seeds at
        /// the first ink pixel in column-major order, floods the blob out of pInImage and crops the
        /// matching area from an untouched copy. The loop ends when no ink remains, since each
        /// flood erases at least its seed.
        /// </summary>
        private List<FeatureItem> Find(byte[,] pInImage)
        {
            int width = pInImage.GetUpperBound(0) + 1;
            int height = pInImage.GetUpperBound(1) + 1;
            // A copy is kept because the flood fill erases ink in pInImage; crops come from this
            // copy, so they still show other blobs' ink that falls inside the box.
            byte[,] original = new byte[width, height];
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    original[i, j] = pInImage[i, j];
                }
            }
            int area = width * height;
            bool[,] visited = new bool[width, height];
            List<FeatureItem> list = new List<FeatureItem>();
            while (true)
            {
                byte[,] stencil = new byte[width, height];
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        stencil[x, y] = 0xfe;
                        visited[x, y] = false;
                    }
                }
                int seedX = -1;
                int seedY = -1;
                bool searching = true;
                for (int i = 0; searching && (i < width); i++)
                {
                    for (int j = 0; searching && (j < height); j++)
                    {
                        byte value = pInImage[i, j];
                        if (value < 0xfe)
                        {
                            searching = false;
                            seedX = i;
                            seedY = j;
                        }
                    }
                }
                if ((seedX < 0) && (seedY < 0))
                {
                    break;
                }
                this.StentilFromSeed(pInImage, stencil, visited, seedX, seedY);
                Rectangle featureRect;
                // Inset 1 pads the blob's box by one pixel on each side, clipped to the template.
                byte[,] feature = Crop(stencil, original, 1, out featureRect);
                int featureWidth = feature.GetUpperBound(0) + 1;
                int featureHeight = feature.GetUpperBound(1) + 1;
                // Ink on the crop's border means the blob reaches the template edge, where the
                // padding is clipped away, or that another blob's ink lies right beside it; such
                // blobs are skipped.
                bool touchesEdge = false;
                for (int k = 0; k < featureWidth; k++)
                {
                    if ((feature[k, 0] < 0xfe) || (feature[k, featureHeight - 1] < 0xfe))
                    {
                        touchesEdge = true;
                        break;
                    }
                }
                if (!touchesEdge)
                {
                    for (int m = 0; m < featureHeight; m++)
                    {
                        if ((feature[0, m] < 0xfe) || (feature[featureWidth - 1, m] < 0xfe))
                        {
                            touchesEdge = true;
                            break;
                        }
                    }
                }
                int featureArea = featureWidth * featureHeight;
                // A blob is kept only if its padded area is above 25 and below a third of the
                // template: a 6 x 5 crop, area 30, passes, and in a 40 x 24 template the upper
                // bound is 960 / 3 = 320.
                if (!touchesEdge && ((featureArea > 0x19) && (featureArea < (area / 3))))
                {
                    list.Add(new FeatureItem(feature, featureRect));
                }
            }
            return list;
        }

        /// <summary>
        /// Flood-fills the 4-connected ink region containing the seed using an explicit stack
        /// rather than recursion, so blob size does not affect call depth. Each ink pixel is copied
        /// into the stencil and set to 0xff in pInImage, which removes it from later seed scans.
        /// Pixels of 254 or more are marked visited but not spread from.
        /// </summary>
        private void StentilFromSeed(byte[,] pInImage, byte[,] pStenImage, bool[,] pVisited, int pX, int pY)
        {
            int maxX = pInImage.GetUpperBound(0);
            int maxY = pInImage.GetUpperBound(1);
            Stack<Point> stack = new Stack<Point>();
            stack.Push(new Point(pX, pY));
            while (stack.Count > 0)
            {
                Point point = stack.Pop();
                int x = point.X;
                int y = point.Y;
                if (!pVisited[x, y])
                {
                    pVisited[x, y] = true;
                    byte value = pInImage[x, y];
                    if (value < 0xfe)
                    {
                        pStenImage[x, y] = value;
                        pInImage[x, y] = 0xff;
                        if (x > 0)
                        {
                            stack.Push(new Point(x - 1, y));
                        }
                        if (y > 0)
                        {
                            stack.Push(new Point(x, y - 1));
                        }
                        if (x < maxX)
                        {
                            stack.Push(new Point(x + 1, y));
                        }
                        if (y < maxY)
                        {
                            stack.Push(new Point(x, y + 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the bounding box of the stencil's ink, grows it by pInset clipped to the grid, and
        /// copies that area from pSource; pCroppedRectangle receives the area in grid coordinates.
        /// Ink in stencil columns 5..9 and rows 3..4 with inset 1 gives the rectangle (4, 2, 7, 4).
        /// </summary>
        private byte[,] Crop(byte[,] pStencil, byte[,] pSource, int pInset, out Rectangle pCroppedRectangle)
        {
            int width = pStencil.GetUpperBound(0) + 1;
            int height = pStencil.GetUpperBound(1) + 1;
            int minX = 0x7fffffff;
            int minY = 0x7fffffff;
            int maxX = -2147483648;
            int maxY = -2147483648;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    float value = pStencil[i, j];
                    if (value < 254f)
                    {
                        if (i < minX)
                        {
                            minX = i;
                        }
                        if (j < minY)
                        {
                            minY = j;
                        }
                        if (i > maxX)
                        {
                            maxX = i;
                        }
                        if (j > maxY)
                        {
                            maxY = j;
                        }
                    }
                }
            }
            // When the stencil holds no ink, or its ink already spans the whole grid, pSource
            // itself is returned with the full rectangle, so the caller shares that array instead
            // of receiving a copy.
            if (((((minX == 0) && (minY == 0)) && ((maxX == (width - 1)) && (maxY == (height - 1)))) || (((minX == 0x7fffffff) && (minY == 0x7fffffff)) && ((maxX == -2147483648) && (maxY == -2147483648)))))
            {
                pCroppedRectangle = new Rectangle(0, 0, width, height);
                return pSource;
            }
            minX = Math.Max(0, minX - pInset);
            minY = Math.Max(0, minY - pInset);
            maxX = Math.Min(width - 1, maxX + pInset);
            maxY = Math.Min(height - 1, maxY + pInset);
            int croppedWidth = (maxX - minX) + 1;
            int croppedHeight = (maxY - minY) + 1;
            pCroppedRectangle = new Rectangle(minX, minY, croppedWidth, croppedHeight);
            byte[,] result = new byte[croppedWidth, croppedHeight];
            for (int k = 0; k < croppedWidth; k++)
            {
                for (int m = 0; m < croppedHeight; m++)
                {
                    result[k, m] = pSource[k + minX, m + minY];
                }
            }
            return result;
        }

        /// <summary>
        /// One ink blob from Find: its padded image and the place where that image sits in the
        /// template.
        /// </summary>
        private class FeatureItem
        {
            private byte[,] mImage;
            private Rectangle mRect;

            public FeatureItem(byte[,] pImage, Rectangle pRect)
            {
                this.mImage = pImage;
                this.mRect = pRect;
            }

            public byte[,] Image
            {
                get
                {
                    return this.mImage;
                }
            }

            public Rectangle Rect
            {
                get
                {
                    return this.mRect;
                }
            }
        }

        /// <summary>
        /// Spatial buckets for Correlate's hits over the input rectangle. Cells have a fixed size,
        /// so lookups near a point scan only a few lists. Enumeration and Count walk every cell.
        /// </summary>
        private class GridMatch : IEnumerable<VisualSearch.MatchItem>, IEnumerable
        {
            private Rectangle mInRectangle;
            private List<VisualSearch.MatchItem>[,] mItems;
            private int mMatchRangeHeight;
            private int mMatchRangeWidth;
            private int mSectionColumns;
            private int mSectionRows;

            public GridMatch(Rectangle pRectangle, int pGridWidth, int pGridHeight)
            {
                this.mInRectangle = pRectangle;
                this.mMatchRangeWidth = pGridWidth;
                this.mMatchRangeHeight = pGridHeight;
                // The extra column and row hold positions on the inclusive Right and Bottom edge:
                // width 100 with cell 40 gives columns for offsets 0..39, 40..79 and 80..100.
                this.mSectionColumns = (pRectangle.Width / this.mMatchRangeWidth) + 1;
                this.mSectionRows = (pRectangle.Height / this.mMatchRangeHeight) + 1;
                this.mItems = new List<VisualSearch.MatchItem>[this.mSectionColumns, this.mSectionRows];
                for (int i = 0; i < this.mSectionColumns; i++)
                {
                    for (int j = 0; j < this.mSectionRows; j++)
                    {
                        this.mItems[i, j] = new List<VisualSearch.MatchItem>();
                    }
                }
            }

            /// <summary>
            /// The cell index is the item's offset from the rectangle's corner divided by the cell
            /// size; Correlate adds only points at or to the right of and below that corner.
            /// </summary>
            public void AddMatchItem(VisualSearch.MatchItem pMatchItem)
            {
                int x = pMatchItem.Point.X - this.mInRectangle.X;
                int y = pMatchItem.Point.Y - this.mInRectangle.Y;
                x /= this.mMatchRangeWidth;
                y /= this.mMatchRangeHeight;
                this.mItems[x, y].Add(pMatchItem);
            }

            /// <summary>
            /// Returns the lowest-value item within pMatchRangeWidth and pMatchRangeHeight of (pX,
            /// pY), or null. It scans the point's own cell, then the horizontal, vertical and
            /// diagonal neighbour on whichever side has an edge within range. Cells are four ranges
            /// wide, so a point is near at most one side per axis: with cell 40 and range 10, cellX
            /// 5 looks left, cellX 32 looks right and cellX 20 stays in its own cell.
            /// </summary>
            public VisualSearch.MatchItem FindCurrentMatch(int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight)
            {
                int offsetX = pX - this.mInRectangle.X;
                int offsetY = pY - this.mInRectangle.Y;
                int column = offsetX / this.mMatchRangeWidth;
                int row = offsetY / this.mMatchRangeHeight;
                VisualSearch.MatchItem current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, null);
                int cellX = offsetX % this.mMatchRangeWidth;
                int cellY = offsetY % this.mMatchRangeHeight;
                if ((((cellX <= pMatchRangeWidth) || (cellY <= pMatchRangeHeight)) || ((this.mMatchRangeWidth - cellX) <= pMatchRangeWidth)) || ((this.mMatchRangeHeight - cellY) <= pMatchRangeHeight))
                {
                    if (cellX <= pMatchRangeWidth)
                    {
                        if (column > 0)
                        {
                            current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column - 1, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                            if (cellY <= pMatchRangeHeight)
                            {
                                if (row > 0)
                                {
                                    current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column - 1, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                                }
                            }
                            else if (((this.mMatchRangeHeight - cellY) <= pMatchRangeHeight) && (row < (this.mSectionRows - 1)))
                            {
                                current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column - 1, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                            }
                        }
                    }
                    else if ((this.mMatchRangeWidth - cellX) <= pMatchRangeWidth)
                    {
                        if (column < (this.mSectionColumns - 1))
                        {
                            current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column + 1, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                            if (cellY < pMatchRangeHeight)
                            {
                                if (row > 0)
                                {
                                    current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column + 1, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                                }
                            }
                            else if (((this.mMatchRangeHeight - cellY) <= pMatchRangeHeight) && (row < (this.mSectionRows - 1)))
                            {
                                current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column + 1, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                            }
                        }
                    }

                    if (cellY <= pMatchRangeHeight)
                    {
                        if (row > 0)
                        {
                            current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                        }
                    }
                    else if (((this.mMatchRangeHeight - cellY) <= pMatchRangeHeight) && (row < (this.mSectionRows - 1)))
                    {
                        current = VisualSearch.GridMatch.AddToMatchItem(this.mItems[column, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, current);
                    }
                }
                return current;
            }

            /// <summary>
            /// Scans one cell's list for items within range of (pX, pY) on both axes and returns
            /// whichever of them and pCurrent has the lowest value; on equal values the earlier one
            /// stays. Nothing is added to the list.
            /// </summary>
            private static VisualSearch.MatchItem AddToMatchItem(List<VisualSearch.MatchItem> pExisting, int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight, VisualSearch.MatchItem pCurrent)
            {
                foreach (VisualSearch.MatchItem item in pExisting)
                {
                    if (Math.Abs((int)(pX - item.Point.X)) <= pMatchRangeWidth)
                    {
                        if (Math.Abs((int)(pY - item.Point.Y)) <= pMatchRangeHeight)
                        {
                            if (pCurrent == null)
                            {
                                pCurrent = item;
                            }
                            else if (item.Value < pCurrent.Value)
                            {
                                pCurrent = item;
                            }
                        }
                    }
                }
                return pCurrent;
            }

            /// <summary>
            /// Yields items cell by cell, columns outer and rows inner.
            /// </summary>
            public IEnumerator<VisualSearch.MatchItem> GetEnumerator()
            {
                for (int i = 0; i < this.mSectionColumns; i++)
                {
                    for (int j = 0; j < this.mSectionRows; j++)
                    {
                        foreach (VisualSearch.MatchItem mItem in this.mItems[i, j])
                        {
                            yield return mItem;
                        }
                    }
                }
                yield break;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                for (int i = 0; i < this.mSectionColumns; i++)
                {
                    for (int j = 0; j < this.mSectionRows; j++)
                    {
                        foreach (VisualSearch.MatchItem mItem in this.mItems[i, j])
                        {
                            yield return mItem;
                        }
                    }
                }
                yield break;
            }

            /// <summary>
            /// Sums the list sizes of all cells on every call.
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < this.mSectionColumns; i++)
                    {
                        for (int j = 0; j < this.mSectionRows; j++)
                        {
                            count += this.mItems[i, j].Count;
                        }
                    }
                    return count;
                }
            }
        }

        /// <summary>
        /// A candidate's top-left position in one pyramid level and its sum of absolute
        /// differences; lower values are better matches.
        /// </summary>
        private class MatchItem
        {
            private Point mPoint;
            private int mValue;

            public MatchItem(Point pPoint, int pValue)
            {
                this.Point = pPoint;
                this.Value = pValue;
            }

            public override string ToString()
            {
                return ("X:" + this.Point.X + "  Y:" + this.Point.Y + " Value:" + this.Value);
            }

            public Point Point
            {
                get
                {
                    return this.mPoint;
                }
                set
                {
                    this.mPoint = value;
                }
            }

            /// <summary>
            /// Packs the position into one key, X shifted left by 16 bits plus Y: (3, 5) gives 3 *
            /// 65536 + 5 = 196613. Keys stay distinct while Y is below 65536 and X fits in 16 bits.
            /// </summary>
            public uint PositionCode
            {
                get
                {
                    Point point = this.Point;
                    return (uint)((point.X << 0x10) + this.Point.Y);
                }
            }

            public int Value
            {
                get
                {
                    return this.mValue;
                }
                set
                {
                    this.mValue = value;
                }
            }
        }
    }
}
