using System;
using System.Threading;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

namespace DradeZa.PDFGraphics
{
    // Collect statistics that may be used to make descisions about how to cleanse a PDFContent.
    public class PDFContentAnalytics
    {
        // Images can be responsible for a lot of the work done by a PDF renderer.
        // ImageCoverage is total area of images as a fraction of page area (may be greater than 1).
        // Count is number of images and image pixels is the sum of the count of pixels in all
        // the images in the content.
        public float ImageCoverage;
        public int ImageCount;
        public int ImagePixelCount;
        // Count of clip paths that seem to be going to be used as masks of the next image or line art.
        public int LargeMaskCount;
        // Inline images are exceptionally expensive to render because they are reinterpreted everytime
        // they are drawn.
        public int InlineImageCount;
        public int InlineImagePixelCount;
        // Images that are drawn repeatedly in a different scales might trigger rendering a lot of
        // pixels of the original image, currently for jpeg we have a disk caching implementaion
        // to minimize the damage.
        public int DiskCachedImageCount;
        // Striped images are serialized to disk so that the image can be composited in stripes so
        // as not to use a lot of memory at any given time.
        public int StripedImageCount;

        // Vector commands are all commands that are not image draws or subform draws.
        public int VectorCommandCount;
        // Largest number of points in any path that is stroked or filled.
        public int MaxPathSize;
        /// <summary> Number of clip commands. </summary>
        public int ClipCommandCount;
        /// <summary> Number of push command (and implicitly part of a pop command). </summary>
        public int PushPopCount;

        /// <summary> Number of subforms or separate regions in the content.  </summary>
        public int SubformCount;
        /// <summary> Deepest level into nested subforms. </summary>
        public int MaxSubformDepth;

        // contains all the image types as strings, ie: "JPG" "Fax" "TIFF"
        public System.Collections.Generic.HashSet<string> ImageTypes = new System.Collections.Generic.HashSet<string>();

        // contains all the pattern types as strings, ie: "TilingColor" "Shading" "TextMask" "NotFound"
        public System.Collections.Generic.HashSet<string> PatternTypes = new System.Collections.Generic.HashSet<string>();

        public static PDFContentAnalytics AnalyzeContent(PDFContent content, CancellationToken cancel)
        {
            var data = new PDFContentAnalytics(content, cancel);
            // When cancellation was requested, the partly filled statistics are discarded and null
            // is returned, so callers never act on a partial walk.
            return cancel.IsCancellationRequested ? null : data;
        }
        private PDFContentAnalytics(PDFContent content, CancellationToken cancel)
        {
            // Every level of nesting writes into this same instance; the top-level content starts
            // at depth 0.
            CollectContentAnalyticsData(content, this, 0, cancel);
            // The image areas were summed in page space; over the page's area they give the fraction.
            ImageCoverage /= content.CropBox.Width * content.CropBox.Height;
        }
        private void CollectContentAnalyticsData(PDFContent content, PDFContentAnalytics data, int subformDepth, CancellationToken cancel)
        {
            // Depth is recorded on entry, so a page with one level of nested subform reports 1
            // even if that subform has no commands.
            data.MaxSubformDepth = Math.Max(data.MaxSubformDepth, subformDepth);

            for (int cmdIdx = 0; cmdIdx < content.CommandList.Count; ++cmdIdx)
            {
                // Cancellation is checked before each command. The break only leaves this nesting
                // level, and each enclosing level stops at its own next check.
                if (cancel.IsCancellationRequested)
                {
                    break;
                }

                var comd = content.CommandList[cmdIdx];
                switch (comd.CommandEnum)
                {

                    case GCommandEnum.PutADrawImage:
                        {
                            // For image draws, CommandData holds the bitmap at index 0, the
                            // destination rectangle at 1 and the image analytics at 2.
                            var draw = (PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap)comd.CommandData[0];
                            // A striped image adds one to StripedImageCount, plus one
                            // DiskCachedImageCount for every stripe whose bitmap is a caching
                            // type. With 4 stripes of which 3 cache, that is 1 striped and 3
                            // disk-cached.
                            if (draw is PDFGraphicsWin.DrawImage.StripedBitmapGDI || draw is PDFGraphicsWin.Skia.StripedBitmapSk)
                            {
                                data.StripedImageCount++;

                                if (draw is PDFGraphicsWin.DrawImage.StripedBitmapGDI gdiStripes)
                                {
                                    foreach (Rendering.Stripe<PDFGraphicsWin.IRenderableBitmapGDI> stripe in gdiStripes.Stripes)
                                    {
                                        if (stripe.Bitmap is PDFGraphicsWin.DrawImage.CachingDrawImage)
                                        {
                                            data.DiskCachedImageCount++;
                                        }
                                    }
                                }
                                if (draw is PDFGraphicsWin.Skia.StripedBitmapSk skiaStripes)
                                {
                                    foreach (Rendering.Stripe<PDFGraphicsWin.Skia.IRenderableBitmapSk> stripe in skiaStripes.Stripes)
                                    {
                                        if (stripe.Bitmap is PDFGraphicsWin.Skia.CachingBitmapSk)
                                        {
                                            data.DiskCachedImageCount++;
                                        }
                                    }
                                }
                            }
                            // A draw that is itself a caching bitmap counts once here, separately
                            // from any per-stripe counts above.
                            if (draw is PDFGraphicsWin.Skia.CachingBitmapSk || draw is PDFGraphicsWin.DrawImage.CachingDrawImage)
                            {
                                data.DiskCachedImageCount++;
                            }
                            var dstRect = (Mirilix.Core.Graphics.BBRectangleF)comd.CommandData[1];
                            // This adds the destination width times height, in page space. A 200
                            // by 100 rectangle adds 20000, a fraction of the page once the walk ends.
                            data.ImageCoverage += dstRect.Width * dstRect.Height;
                            var analytics = (ImageCommandAnalytics)comd.CommandData[2];
                            data.ImageTypes.Add(analytics.ImageType);

                            // Inline and regular images go to separate count and pixel totals, so
                            // ImageCount and ImagePixelCount exclude inline images.
                            if (analytics.InlineImage)
                            {
                                ++data.InlineImageCount;
                                // Pixels come from the bitmap's own size, not the destination
                                // size, so a 1000 by 1000 image drawn small still adds 1000000.
                                data.InlineImagePixelCount += draw.Width * draw.Height;
                            }
                            else
                            {
                                ++data.ImageCount;
                                data.ImagePixelCount += draw.Width * draw.Height;
                            }
                            if (analytics.LargeMask)
                            {
                                ++data.LargeMaskCount;
                            }
                        }
                        break;
                    case GCommandEnum.PageContentDraw:
                        // Subform draws are counted as subforms, not vector commands. Their
                        // contents are then walked one level deeper and add to the same totals.
                        ++data.SubformCount;
                        PDFContent subform = (PDFContent)comd.CommandData[0];
                        CollectContentAnalyticsData(subform, data, subformDepth + 1, cancel);
                        break;

                    // These commands all involve evaluating some path.
                    case GCommandEnum.Stroke:
                    case GCommandEnum.Fill:
                    case GCommandEnum.FillStroke:
                        {
                            ++data.VectorCommandCount;
                            var path = comd.CommandData[0] as PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath;
                            // MaxPathSize keeps only the largest point count seen across all
                            // nesting levels, not a sum.
                            data.MaxPathSize = Math.Max(data.MaxPathSize, path.PointCount);
                        }
                        break;
                    case GCommandEnum.FillPattern:
                    case GCommandEnum.FillStrokePattern:
                        {
                            ++data.VectorCommandCount;
                            var path = comd.CommandData[0] as PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath;
                            data.MaxPathSize = Math.Max(data.MaxPathSize, path.PointCount);

                            // For pattern path fills, the path is at CommandData index 0 and the
                            // pattern at index 1.
                            var patternData = comd.CommandData[1] as ColorSpace.Patterns.APattern;
                            data.PatternTypes.Add(patternData.GetTypeForAnalytics());
                        }
                        break;
                    case GCommandEnum.FillPatternRect:
                    case GCommandEnum.FillStrokePatternRect:
                        {
                            ++data.VectorCommandCount;
                            // Rectangle pattern fills carry no path, so MaxPathSize is not updated
                            // for them.
                            var patternData = comd.CommandData[1] as ColorSpace.Patterns.APattern;
                            data.PatternTypes.Add(patternData.GetTypeForAnalytics());
                        }
                        break;

                    // The rest of these commands represent the entire area being painted (and are not subject to path complexity).

                    case GCommandEnum.Shade:
                        {
                            ++data.VectorCommandCount;
                            var patternData = comd.CommandData[0] as ColorSpace.Patterns.APattern;
                            data.PatternTypes.Add(patternData.GetTypeForAnalytics());
                        }
                        break;
                    case GCommandEnum.PutADrawImagePattern:
                        {
                            ++data.VectorCommandCount;
                            // For pattern image draws, the pattern sits at CommandData index 2.
                            // These are counted as vector commands and do not touch the image
                            // counts or ImageTypes.
                            var patternData = comd.CommandData[2] as ColorSpace.Patterns.APattern;
                            data.PatternTypes.Add(patternData.GetTypeForAnalytics());
                        }
                        break;

                    case GCommandEnum.ShowTextH:
                    case GCommandEnum.ShowTextV:
                        {
                            // Text commands carry an optional pattern at index 6. Text never adds
                            // to VectorCommandCount; only its pattern type is recorded.
                            var patternData = comd.CommandData[6] as ColorSpace.Patterns.APattern;
                            // Nothing follows the switch inside the loop, so continue here moves
                            // to the next command just as break would.
                            if (patternData == null)
                                continue;
                            data.PatternTypes.Add(patternData.GetTypeForAnalytics());
                        }
                        break;


                    // Clip counts and PushPop counts as a vector command because it will take some amount of either work to
                    // calculate the clip path our use it via a mask.

                    case GCommandEnum.ClipNonZeroWinding:
                    case GCommandEnum.ClipOddEven:
                        {
                            ++data.VectorCommandCount;
                            ++data.ClipCommandCount;
                        }
                        break;
                    case GCommandEnum.PushGS:
                        {
                            ++data.VectorCommandCount;
                            // Only pushes are counted. Pops fall to the default case and count as
                            // plain vector commands.
                            ++data.PushPopCount;
                        }
                        break;

                    default:
                        // Every command not handled above, pops included, counts as one vector
                        // command.
                        ++data.VectorCommandCount;
                        break;
                }
            }
        }
    }
}
