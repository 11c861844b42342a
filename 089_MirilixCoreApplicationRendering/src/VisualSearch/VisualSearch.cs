using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering;
using Mirilix;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    /// <summary>
    /// A visual search implementation
    /// </summary>
    public class VisualSearch : VisualSearchBase
    {
        #region Fields

        private const byte WHITE = 254;

        #endregion
        #region VisualSearchBase Methods

        /// <summary>
        /// Render the specified Page and turn it into a byte array
        /// </summary>
        /// <param name="pDoc">The document to render</param>
        /// <param name="pPageNum">The page number to render</param>
        /// <param name="pDPI">The DPI to render at</param>
        /// <param name="pAnnotationDimInfo">The dimension info for rendering annotations</param>
        /// <returns>The resulting two-dimensional byte array of the page</returns>
        public byte[,] RenderPage(Document pDoc, int pPageNum, int pDPI, DradeZa.PDFGraphics.IAnnotationDimInfo pAnnotationDimInfo)
        {
            // PDF units are 1/72 inch, so the DPI divided by 72 gives pixels per unit; for example
            // 144 DPI gives a scale of 2.
            float oScale = pDPI / 72.0f;
            Page oPage = pDoc.DocCatalog.Pages[pPageNum];
            int iWidth = (int)(oPage.Width * oScale);
            int iHeight = (int)(oPage.Height * oScale);

            PDFBitmap bitmap = new PDFBitmap(iWidth, iHeight, PDFPixelFormat.Format32bppArgb);
            bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (APDFGraphics g) =>
            {
                g.Clear(BBColor.Transparent);
                g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PDFPixelOffsetMode.Half;

                DrawParams oDrawParams = new DrawParams();
                oDrawParams.NoSmoothing = true;
                oDrawParams.AnnotationDimInfo = pAnnotationDimInfo;

                var request = new RenderServices.RenderServiceRequest(oPage)
                {
                    Graphics = g,
                    ClipRect = BBRectangleF.Empty,
                    DrawParams = oDrawParams,
                    Scale = oScale,
                    BaseScale = 1.0f,
                };

                RenderService.ProcessRenderRequest(request);
            });

            byte[,] result = ConvertImage(bitmap);
            bitmap.Dispose();
            return result;
        }

        /// <summary>
        /// Capture the rendered bitmap of the specified document page with offsets if
        /// necessary to keep the same result as Mirilix.Core.Application.Rendering.Renderer.RenderServices.CreateImageRequest
        /// </summary>
        /// <param name="pDoc">The document to render</param>
        /// <param name="pPageNum">The page number to render</param>
        /// <param name="pRect">The bounds of the rendered image</param>
        /// <param name="pDPI">The DPI to render at</param>
        /// <param name="pOffsetX">A flag telling whether or not to offset the X coord</param>
        /// <param name="pOffsetY">A flag telling whether or not to offset the Y coord</param>
        /// <param name="pNoClipping">A flag telling whether or not to clip the page</param>
        /// <param name="pAnnotationDimInfo">The dimension info for rendering annotations</param>
        /// <param name="templateRectangle"> (out) The rectangle stored in the page template.</param>
        /// <returns>The PDFBitmap of the rendered image</returns>
        public override PDFBitmap RenderTemplate(Document pDoc, int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, DradeZa.PDFGraphics.IAnnotationDimInfo pAnnotationDimInfo, ref BBRectangleF templateRectangle)
        {
            templateRectangle = new BBRectangleF();
            float oScale = pDPI / 72.0f;
            Page oPage = pDoc.DocCatalog.Pages[pPageNum];
            int iWidth = (int)(pRect.Width * oScale);
            int iHeight = (int)(pRect.Height * oScale);

            float fRectX = pRect.X;
            float fRectY = pRect.Y;

            BBPointF oCropLoc = oPage.CropBox.Location;
            fRectX -= oCropLoc.X;
            fRectY -= oCropLoc.Y;

            int imWidth = iWidth;
            int imHeight = iHeight;

            // A page turned a quarter turn swaps width and height, so the bitmap is sized to the
            // turned result.
            int rot = oPage.Rotate % 360;
            if (rot == 90 || rot == 270)
            {
                int t = imWidth;
                imWidth = imHeight;
                imHeight = t;
            }

            PDFBitmap bitmap = new PDFBitmap(imWidth, imHeight, PDFPixelFormat.Format32bppArgb);
            bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (APDFGraphics g) =>
            {
                g.Clear(BBColor.Transparent);
                // Optional half-pixel shift applied to line up with the other image request path.
                float fOffsetX = pOffsetX ? 0.5f : 0;
                float fOffsetY = pOffsetY ? 0.5f : 0;

                switch (oPage.Rotate % 360)
                {
                    case 0:
                        // The translate for each rotation moves the requested rectangle, taken
                        // relative to the crop box, into the bitmap origin; rotations other than
                        // 0, 90, 180 and 270 get no translate.
                        g.TranslateTransform(-fRectX * oScale + fOffsetX, (fRectY - oPage.Height) * oScale + imHeight + fOffsetY);
                        break;
                    case 90:
                        g.TranslateTransform(-fRectY * oScale + fOffsetX, -fRectX * oScale + fOffsetY);
                        break;
                    case 180:
                        g.TranslateTransform((fRectX - oPage.Width) * oScale + imWidth + fOffsetX, -fRectY * oScale + fOffsetY);
                        break;
                    case 270:
                        g.TranslateTransform((fRectY - oPage.Width) * oScale + imWidth + fOffsetX, (fRectX - oPage.Height) * oScale + imHeight + fOffsetY);
                        break;
                    default:
                        break;
                }

                g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PDFPixelOffsetMode.Half;

                DrawParams oDrawParams = new DrawParams();
                oDrawParams.NoSmoothing = pNoClipping;
                oDrawParams.AnnotationDimInfo = pAnnotationDimInfo;

                var request = new RenderServices.RenderServiceRequest(oPage)
                {
                    Graphics = g,
                    ClipRect = BBRectangleF.Empty,
                    DrawParams = oDrawParams,
                    Scale = oScale,
                    BaseScale = 1.0f,
                };

                RenderService.ProcessRenderRequest(request);
            });

            return bitmap;
        }

        /// <summary>
        /// Compares a search byte array against the supplied template to find matches
        /// </summary>
        /// <param name="pReport">The stringbuilder where the report will be written</param>
        /// <param name="pSensitivity">A number between 0 and 10 for search sensitivity from low to high</param>
        /// <param name="pImage">The byte array of the image being searched through</param>
        /// <param name="pTemplate">The byte array of the template to search for</param>
        /// <param name="pAlternateTemplates">Bitmaps with alternate scales of the original template</param>
        /// <param name="pProgressHandler">A callback for sending back the search progress</param>
        /// <param name="pCancelChecker">A callback to check searching is supposed to be canceled</param>
        /// <returns>A list of matching rectangles</returns>
        public List<BBRectangleF> Search(StringBuilder pReport, int pSensitivity, byte[,] pImage, PDFBitmap pTemplate, List<Bitmap> pAlternateTemplates, HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker)
        {
            float oProgress = 0;
            DateTime oStartTime = DateTime.Now;

            // The page is passed in already converted, so the first timing entry measures almost
            // nothing.
            byte[,] pSearch = pImage;
            pReport.AppendLine("ConvertImage: " + (DateTime.Now - oStartTime).TotalSeconds.ToString());

            byte[,] pTemplateArr = ConvertImage(pTemplate);


            oProgress += 0.2f;
            pProgressHandler(oProgress);
            if (pCancelChecker())
                return new List<BBRectangleF>();

            List<byte[,]> pAlternates = new List<byte[,]>();
            if (pAlternateTemplates != null)
            {
                foreach (Bitmap alternate in pAlternateTemplates)
                {
                    pAlternates.Add(ConvertImage(alternate));
                }
            }

            int tWidth = pTemplateArr.GetUpperBound(0) + 1;
            int tHeight = pTemplateArr.GetUpperBound(1) + 1;
            int sWidth = pSearch.GetUpperBound(0) + 1;
            int sHeight = pSearch.GetUpperBound(1) + 1;

            // Valid top-left positions on the full page, where the template still fits inside it.
            BBRectangle oRectangle = new BBRectangle(0, 0, sWidth - tWidth, sHeight - tHeight);

            return Search(pReport, oRectangle, pSensitivity, pSearch, pTemplateArr, pAlternates, true, pProgressHandler, oProgress, pCancelChecker);
        }

        /// <summary>
        /// Search using a search rectangle in the source image
        /// </summary>
        /// <param name="pReport">The stringbuilder where the report will be written</param>
        /// <param name="pRect">The rectangle of where to search in the source image</param>
        /// <param name="pSensitivity">A number between 0 and 10 for search sensitivity from low to high</param>
        /// <param name="pSearch">The byte array of the image being searched through</param>
        /// <param name="pTemplate">The byte array of the template to search for</param>
        /// <param name="pAlternateTemplates">Alternate scales of the template to expand search scope</param>
        /// <param name="pFirstPass">A flag denoting this is the first pass the search is running</param>
        /// <param name="pProgressHandler">A callback for sending back the search progress</param>
        /// <param name="pProgress">We track progress between searches so when we search separate areas to hone in on a match we know where we are in the process</param>
        /// <param name="pCancelChecker">A callback to check searching is supposed to be canceled</param>
        /// <returns>A list of matching rectangles</returns>
        public List<BBRectangleF> Search(StringBuilder pReport, BBRectangle pRect, int pSensitivity, byte[,] pSearch, byte[,] pTemplate, List<byte[,]> pAlternateTemplates, bool pFirstPass, HandlerFloat pProgressHandler, float pProgress, HandlerRetBool pCancelChecker)
        {
            int iStaticWidth = pTemplate.GetUpperBound(0) + 1;
            int iStaticHeight = pTemplate.GetUpperBound(1) + 1;

            List<byte[,]> pTemplates = new List<byte[,]>();
            pTemplates.Add(pTemplate);

            int oMinDim = 4;        // dont downsample smaller than this
            byte[,] pCurrent = pTemplate;
            byte[,] pDown = null;

            // Keeps halving until the next level would be narrower or shorter than oMinDim; the
            // level that fails is dropped, so every kept template is at least 4 by 4 unless the
            // original already is smaller.
            for(;;)
            {
                pDown = Downsample(pCurrent);

                int poWidth = pDown.GetUpperBound(0) + 1;
                int poHeight = pDown.GetUpperBound(1) + 1;
                if (poWidth < oMinDim || poHeight < oMinDim)
                {
                    break;
                }

                pTemplates.Add(pDown);
                pCurrent = pDown;
            }

            int iDownsampleCount = pTemplates.Count;

            List<byte[,]> pSearches = new List<byte[,]>();
            pSearches.Add(pSearch);
            List<List<byte[,]>> pAllAlternates = new List<List<byte[,]>>();
            pAllAlternates.Add(pAlternateTemplates);

            DumpImage(pTemplate, "T");
            foreach (byte[,] a in pAlternateTemplates)
            {
                DumpImage(a, "A");
            }

            DateTime oStartTime = DateTime.Now;

            // The search image and the alternates are halved the same number of times as the
            // template, so index i always pairs images at the same scale.
            for (int i = 1; i < iDownsampleCount; i++)
            {
                pSearch = Downsample(pSearch);
                pSearches.Add(pSearch);

                List<byte[,]> lalts = new List<byte[,]>();
                foreach (byte[,] a in pAlternateTemplates)
                {
                    lalts.Add(Downsample(a));
                }

                pAllAlternates.Add(lalts);
                pAlternateTemplates = lalts;
            }

            if (pFirstPass)
            {
                pProgress += 0.2f;
                pProgressHandler(pProgress);
                TimeSpan tsTime = DateTime.Now - oStartTime;
                pReport.AppendLine("Downsampling: " + tsTime.TotalSeconds.ToString());
            }

            if (pCancelChecker())
                return new List<BBRectangleF>();

            int iMaxIndex = iDownsampleCount - 1;
            pTemplate = pTemplates[iMaxIndex];
            pSearch = pSearches[iMaxIndex];

            int tWidth = pTemplate.GetUpperBound(0) + 1;
            int tHeight = pTemplate.GetUpperBound(1) + 1;
            int sWidth = pSearch.GetUpperBound(0) + 1;
            int sHeight = pSearch.GetUpperBound(1) + 1;

            // Share of template pixels darker than WHITE, measured on the full-size template; for
            // example 300 dark pixels in a 40 by 30 template gives 0.25.
            float fDetailCount = (float)DetailCount(pTemplates[0]) / (iStaticWidth * iStaticHeight);

            float LOOSEST = 10.0f;

            // Maps sensitivity 0..10 to looseness 10..0; the clamp keeps values outside that range
            // from pushing the thresholds past their ends.
            float iLoose = (LOOSEST - pSensitivity);        // sensitivity is inversed, high sensitivity two will have first one 8 and low sensitivty 0 will have 10
            if (iLoose < 0.0f) iLoose = 0.0f;
            if (iLoose > LOOSEST) iLoose = LOOSEST;

            // Floor on the detail share, from 0.08 at looseness 0 up to 0.18 at looseness 10, so
            // sparse templates still get a usable tolerance.
            float fAdjust = 0.08f + 0.01f*iLoose;            // 0.08 to 0.18 -- the closer it is to 0.18 the more the total detail is left in the downsampled sections

            // On white backgrounds, we found it is the amount of lines without detail rather than lines with detail
            // so we normalize back to the smaller number
            if (fDetailCount > 0.5f)
                fDetailCount = 1 - fDetailCount;

            if (fDetailCount < fAdjust)
            {
                fDetailCount = fAdjust;
            }

            // The nested feature searches, which pass pFirstPass false, start from a smaller
            // divider and so get a larger, looser threshold than the page search.
            float fDivider = pFirstPass ? 2.0f : 1.6f;
            // The divider grows with sensitivity; for example on the first pass with looseness 2
            // it is 2 + 2 * 0.8 * 3 = 6.8, and with looseness 10 it stays at 2.
            fDivider += fDivider * ((LOOSEST - iLoose)/LOOSEST)*3;

            float fThreshold = fDetailCount / fDivider;

            // The coarsest level uses the full detail share and each finer level moves down by
            // fDownChange, so that the finest level ends at fThreshold; for example with share
            // 0.3, threshold 0.05 and 5 steps, each step lowers it by 0.05.
            float fDownward = fThreshold;
            float fDownChange = 0;
            if (iMaxIndex > 0)
            {
                fDownward = fDetailCount;
                fDownChange = (fDownward - fThreshold) / iMaxIndex;
            }

            // Tolerance is the allowed share of differing pixels times the pixel count times full
            // contrast of 255; for example an 8 by 6 template with fDownward 0.25 gives round(12)
            // * 255 = 3060.
            int iTolerance = (int)(Math.Round((double)(tWidth * tHeight * fDownward))*255);

            // The collection of matched points we are collecting
            Dictionary<uint, MatchItem> pMatches = new Dictionary<uint, MatchItem>();

            DateTime oSearchTime = DateTime.Now;

            // Each downsample halves the size, rounding up, so dividing by 2 to the power of the
            // level count minus one maps the full-size rectangle to the coarsest level.
            int iDivisor = (int)Math.Round(Math.Pow(2, iDownsampleCount-1));
            BBRectangle pDownRectangle = new BBRectangle(pRect.X/iDivisor, pRect.Y/iDivisor, pRect.Width/iDivisor, pRect.Height/iDivisor);
            BBRectangle pDownSourceRectangle = new BBRectangle(0, 0, sWidth - tWidth, sHeight - tHeight);

            // Clips the scaled rectangle to the valid top-left positions at the coarsest level,
            // where the template still fits.
            pDownRectangle.Intersect(pDownSourceRectangle);

            GridMatch pNewMatches = Search(pSearch, pTemplate, iTolerance, pDownRectangle, pCancelChecker);
            RemoveDuplicates(pMatches, pNewMatches);

            if (iMaxIndex > 0)
                ReduceMatchSet(pMatches);

            if (pFirstPass)
                pReport.AppendLine("Round: " + iMaxIndex.ToString() + ", " + pNewMatches.Count.ToString() + " matches");

            {
                // Splits the remaining progress evenly across the refinement rounds; progress is
                // only reported on the first pass.
                float fStep = 1.0f - pProgress;
                if (iMaxIndex > 0)
                    fStep /= iMaxIndex;

                while (iMaxIndex > 0 && !pCancelChecker())
                {
                    iMaxIndex--;
                    fDownward -= fDownChange;

                    pTemplate = pTemplates[iMaxIndex];
                    pSearch = pSearches[iMaxIndex];

                    tWidth = pTemplate.GetUpperBound(0) + 1;
                    tHeight = pTemplate.GetUpperBound(1) + 1;
                    iTolerance = (int)(Math.Round((double)(tWidth * tHeight * fDownward)) * 255);

                    Dictionary<uint, MatchItem> pCandidates = new Dictionary<uint, MatchItem>();

                    foreach (uint iKey in pMatches.Keys)
                    {
                        MatchItem p = pMatches[iKey];
                        
                        // Each refinement probes a small window around the doubled coarse point,
                        // at least 4 pixels wide and high and otherwise one sixteenth of the
                        // template, to absorb the rounding of the halving.
                        int iSearchWidth = (int)Math.Max(4, Math.Ceiling((double)(tWidth / 16.0f)));
                        int iSearchHeight = (int)Math.Max(4, Math.Ceiling((double)(tHeight / 16.0f)));

                        // Coordinates double when moving one level finer, so the coarse point is
                        // scaled by 2 and the window is centred on it.
                        BBRectangle rectangle = new BBRectangle(p.Point.X * 2 - iSearchWidth/2, p.Point.Y * 2 - iSearchHeight/2, iSearchWidth, iSearchHeight);

                        pNewMatches = Search(pSearch, pTemplate, iTolerance, rectangle, pCancelChecker);

                        // If we didnt find anything, try alternate scales (we mainly hope for a different match although it can help us narrow the area a touch)
                        if (pNewMatches.Count == 0)
                        {
                            // Alternates are only tried when the main template finds nothing here,
                            // and the first alternate that does find something wins.
                            foreach (byte[,] alt in pAllAlternates[iMaxIndex])
                            {
                                pNewMatches = Search(pSearch, alt, iTolerance, rectangle, pCancelChecker);
                                if (pNewMatches.Count > 0)
                                {
                                    break;
                                }
                            }
                        }

                        RemoveDuplicates(pCandidates, pNewMatches);
                    }

                    if (pFirstPass)
                    {
                        pProgress += fStep;
                        pProgressHandler(pProgress);
                        pReport.AppendLine("Round: " + iMaxIndex.ToString() + ", " + pCandidates.Count.ToString() + " matches");
                    }

                    // Matches that find nothing at the finer level are dropped here, because only
                    // positions confirmed at this level carry over.
                    pMatches = pCandidates;

                    if (iMaxIndex > 0)
                        ReduceMatchSet(pMatches);
                }
            }

            if (pFirstPass)
            {
                TimeSpan tsSearchtime = DateTime.Now - oSearchTime;
                pReport.AppendLine("Search Time: " + tsSearchtime.TotalSeconds.ToString());
            }

            List<BBRectangleF> pResults = new List<BBRectangleF>();
            if (pMatches.Count > 0 && !pCancelChecker())
            {
                List<FeatureItem> pCandidateFeatures = null;
                List<List<FeatureItem>> pContextFeatures = null;
                // Feature checks run only on the outer pass and only at looseness below 8, that is
                // sensitivity above 2; the nested feature searches pass pFirstPass false, so they
                // never recurse into another feature check.
                if (pFirstPass && iLoose < 8)
                {
                    pCandidateFeatures = ExtractFeatures(pTemplates[0]);

                    if (pCandidateFeatures.Count > 0)
                    {
                        pContextFeatures = new List<List<FeatureItem>>();
                        foreach (byte[,] a in pAllAlternates[0])
                        {
                            List<FeatureItem> ctxFeatures = ExtractFeatures(a);
                            pContextFeatures.Add(ctxFeatures);
                        }
                    }

                    foreach (FeatureItem feature in pCandidateFeatures)
                    {
                        DumpImage(feature.Image, "FTR");
                    }
                }

                foreach (uint iKey in pMatches.Keys)
                {
                    MatchItem p = pMatches[iKey];
                    BBRectangle pTestRectangle = new BBRectangle(p.Point, new BBSize(iStaticWidth, iStaticHeight));

                    bool bKeep = false;

                    if (pCandidateFeatures != null && pCandidateFeatures.Count > 0)
                    {
                        // pSearch now holds the full-resolution image, since the loop above ends
                        // at level 0, so the slice lines up with the full-size template.
                        byte[,] pTestImage = SubImage(pSearch, pTestRectangle);
                        DumpImage(pTestImage, "M");

                        // Loop through the features in the candidate, finding any instances
                        // of these features in the search buffer within a small range of where they are in the
                        // candidate.  If any of these fails then the candidate has probably been
                        // reduced too much and we invalidate it
                        for (int iPos = 0; iPos < pCandidateFeatures.Count; iPos++)
                        {
                            // Each feature may shift by a quarter of its larger side plus one
                            // pixel; for example a 20 by 12 feature gets a range of 6.
                            int range = Math.Max(pCandidateFeatures[iPos].Rect.Width, pCandidateFeatures[iPos].Rect.Height) / 4 + 1;
                            byte[,] pCandidateFeature = pCandidateFeatures[iPos].Image;
                            BBRectangle pCandidateRect = pCandidateFeatures[iPos].Rect;
                            List<byte[,]> pCorrespondingContext = new List<byte[,]>();

                            foreach (List<FeatureItem> list in pContextFeatures)
                            {
                                if (iPos < list.Count)
                                {
                                    FeatureItem contextItem = list[iPos];
                                    BBRectangle rContextRect = contextItem.Rect;

                                    // Alternate features are paired by list position, and one is
                                    // only used when its box lies within range of the main
                                    // feature's box.
                                    if (Math.Abs(pCandidateRect.X - rContextRect.X) <= range &&
                                        Math.Abs(pCandidateRect.Y - rContextRect.Y) <= range &&
                                        Math.Abs(pCandidateRect.Width - rContextRect.Width) <= range &&
                                        Math.Abs(pCandidateRect.Height - rContextRect.Height) <= range)
                                    {
                                        pCorrespondingContext.Add(contextItem.Image);
                                    }
                                }
                            }

                            BBRectangle pContextSearchRect = new BBRectangle(pCandidateRect.X - range, pCandidateRect.Y - range, range*2, range*2);
                            BBRectangle pRectBounds =  new BBRectangle(0, 0, pTestRectangle.Width, pTestRectangle.Height);

                            pContextSearchRect.Intersect(pRectBounds);

                            // A hit is kept as a result only when every feature is found again
                            // near its place; one missing feature sets bKeep, which here means
                            // reject.
                            if (Search(pReport, pContextSearchRect, pSensitivity, pTestImage, pCandidateFeature, pCorrespondingContext, false, pProgressHandler, pProgress, pCancelChecker).Count == 0)
                            {
                                bKeep = true;
                                break;
                            }
                        }
                    }

                    if (!bKeep)
                    {
                        pResults.Add((BBRectangleF)pTestRectangle);
                    }
                }
            }

            return pResults;
        }

        /// <summary>
        /// Merges the new matches into the older matches dictionary, keeping only the
        /// lowest values for the same position
        /// </summary>
        /// <param name="pMatches">The match collection being filtered through the new matches</param>
        /// <param name="pNewMatches">The new match collection</param>
        private void RemoveDuplicates(Dictionary<uint, MatchItem> pMatches, GridMatch pNewMatches)
        {
            // Merges by position code; when a key is already present, only its stored value is
            // lowered and the point stays as it was.
            if (pNewMatches.Count == 0)
                return;

            foreach (MatchItem p in pNewMatches)
            {
                uint iKey = p.PositionCode;

                MatchItem pOther;
                if (!pMatches.TryGetValue(iKey, out pOther))
                {
                    pMatches.Add(iKey, p);
                }
                else
                {
                    if (p.Value < pOther.Value)
                    {
                        pOther.Value = p.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Reduces the number of matches in a collection when there are more than 100 to try to
        /// keep searches faster by not overloading the next search set
        /// </summary>
        /// <param name="pMatches">The collection of search matches to reduce</param>
        private void ReduceMatchSet(Dictionary<uint, MatchItem> pMatches)
        {
            // Drop matches with high tolerance values (lots of differences with the template),
            // keeping roughly the best quarter
            if (pMatches.Count > 100)
            {
                // Sorts the values in rising order and keeps those at or below the value at the
                // 25% index; ties at that value are all kept, so slightly more than a quarter can
                // remain.
                List<int> oTopSet = new List<int>();
                foreach (uint iKey in pMatches.Keys)
                    oTopSet.Add(pMatches[iKey].Value);

                oTopSet.Sort();

                int iCrop = (int)(pMatches.Count * 0.25f);
                int hValue = oTopSet[iCrop];

                List<uint> pFinalSet = new List<uint>(pMatches.Keys);
                foreach (uint iKey in pFinalSet)
                {                   
                    if (pMatches[iKey].Value > hValue)
                        pMatches.Remove(iKey);
                }
            }
        }

        private void DumpImage(byte[,] pImage, string pKey)
        {
        }

        private byte[,] SubImage(byte[,] pImage, BBRectangle pRect)
        {
            byte[,] pResult = new byte[pRect.Width, pRect.Height];

            for (int x = 0; x < pRect.Width; x++)
            {
                for (int y = 0; y < pRect.Height; y++)
                {
                    pResult[x, y] = pImage[pRect.X + x, pRect.Y + y];
                }
            }

            return pResult;
        }

        /// <summary>
        /// Convert a rendered page bitmap into a byte array, through a GDI copy of it
        /// </summary>
        private byte[,] ConvertImage(PDFBitmap pBitmap)
        {
            using (Bitmap oBitmap = pBitmap.CopyToBitmap())
            {
                return ConvertImage(oBitmap);
            }
        }

        /// <summary>
        /// Convert a bitmap file into a byte array
        /// </summary>
        /// <param name="pBitmap">The bitmap containing the data to convert</param>
        /// <returns>A byte array where all pixels above 254 AARRGGBB are 255 and those below reduced to 0</returns>
        private byte[,] ConvertImage(Bitmap pBitmap)
        {
            int iWidth = pBitmap.Width;
            int iHeight = pBitmap.Height;

            BitmapData pData = pBitmap.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            byte[,] pOut = new byte[iWidth, iHeight];

            unsafe
            {                    
                for (int y = 0; y < iHeight; y++)
                {
                    int index = 0;
                    byte* currentScan0 = (byte*)(void*)pData.Scan0 + (y * pData.Stride);

                    for (int x = 0; x < iWidth; x++, index += 4)
                    {
                        // Weights are applied to the stored bytes in memory order B, G, R as 0.11,
                        // 0.59 and 0.30, and alpha is ignored, so transparent pixels read as their
                        // stored colour.
                        byte b = (byte)(currentScan0[index + 2] * 0.30f + currentScan0[index + 1] * 0.59f + currentScan0[index] * 0.11f);

                        // Only near-white pixels keep their grey value; everything darker than
                        // WHITE becomes pure black, so later matching compares shapes, not shades.
                        if (b < WHITE)
                        {
                            b = 0;
                        }

                        pOut[x, y] = b;
                    }
                }
            }

            pBitmap.UnlockBits(pData);

            return pOut;
        }

        private byte[,] Downsample(byte[,] pImage)
        {
            int width = pImage.GetUpperBound(0) + 1;
            int height = pImage.GetUpperBound(1) + 1;

            // Odd sizes round up, and the lone edge pixel is averaged over only the neighbours
            // that exist, so edges are not darkened by padding.
            int downW = width / 2 + (width % 2 != 0 ? 1 : 0);
            int downH = height / 2 + (height % 2 != 0 ? 1 : 0);
            byte[,] p = new byte[downW, downH];

            for (int ox = 0; ox < downW; ox++)
            {
                for (int oy = 0; oy < downH; oy++)
                {
                    int sum = 0;

                    int x = ox * 2;
                    int y = oy * 2;

                    int x2 = x + 1;
                    int y2 = y + 1;

                    int denom = 0;

                    ProcessDownsamplePixel(pImage, width, height, x, y, ref sum, ref denom);
                    ProcessDownsamplePixel(pImage, width, height, x2, y, ref sum, ref denom);
                    ProcessDownsamplePixel(pImage, width, height, x, y2, ref sum, ref denom);
                    ProcessDownsamplePixel(pImage, width, height, x2, y2, ref sum, ref denom);

                    if (denom > 0)
                    {
                        p[ox, oy] = (byte)(sum / denom);
                    }
                }
            }

            return p;
        }

        /// <summary>
        /// Sizes are taken as floats but compared to ints, which gives the same result for normal
        /// image sizes.
        /// </summary>
        private void ProcessDownsamplePixel(byte[,] pImage, float pWidth, float pHeight, int pX, int pY, ref int pSum, ref int pDenom)
        {
            if (pX >= 0 && pX < pWidth && pY >= 0 && pY < pHeight)
            {
                pSum += pImage[pX, pY];
                pDenom++;
            }
        }

        /// <summary>
        /// Search for matching areas using a rectangle definition in the source data
        /// </summary>
        /// <param name="pSearch">The search target</param>
        /// <param name="pTemplate">The template being searched for</param>
        /// <param name="pTolerance">The total tolerance for matching</param>
        /// <param name="pRectangle">The rectangle definition of search bounds in the source</param>
        /// <returns>A GridMatch collection matching the paramters</returns>
        private GridMatch Search(byte[,] pSearch, byte[,] pTemplate, int pTolerance, BBRectangle pRectangle, HandlerRetBool pCancelChecker)
        {
            int sWidth = pSearch.GetUpperBound(0) + 1;
            int sHeight = pSearch.GetUpperBound(1) + 1;

            int tWidth = pTemplate.GetUpperBound(0) + 1;
            int tHeight = pTemplate.GetUpperBound(1) + 1;

            int left = Math.Max(0, pRectangle.X);
            int top = Math.Max(0, pRectangle.Y);
            // The last valid top-left position is the search size minus the template size, so the
            // template window never runs past the image; when the template is larger than the
            // image, right or bottom end below left or top and the array size below becomes zero
            // or negative.
            int right = Math.Min(pRectangle.Right, sWidth - tWidth);
            int bottom = Math.Min(pRectangle.Bottom, sHeight - tHeight);

            int[,] p = new int[right - left + 1, bottom - top + 1];

            // Sum the window would reach if every pixel were at the white level; a sum at or above
            // this means the window holds no dark pixels.
            int iTempDetail = WHITE * tWidth * tHeight;

            int width = tWidth / 2;
            int height = tHeight / 2;

            // The grid cells are four times the half-template size, about two template widths, so
            // a proximity query of one half-template only ever needs the cell it falls in and its
            // neighbours.
            int wDetail = width * 4;
            int hDetail = height * 4;

            for (int sx = left; sx <= right; sx++)
            {
                // Cancellation is checked every eighth column to keep the cost of the callback
                // low; a cancelled search returns an empty grid rather than partial results.
                if (sx % 8 == 0 && pCancelChecker())
                    return new GridMatch(pRectangle, wDetail, hDetail);

                for (int sy = top; sy <= bottom; sy++)
                {
                    int total = 0;
                    int detail = 0;

                    bool keepGoing = true;
                    // The outer loop walks template columns with oy and the inner loop walks rows
                    // with ox, so oy is bounded by tWidth and ox by tHeight; the names are swapped
                    // but the indexing matches the [x, y] layout of both arrays.
                    for (int oy = 0; keepGoing && oy < tWidth; oy++)
                    {
                        for (int ox = 0; keepGoing && ox < tHeight; ox++)
                        {
                            int searchX = sx + oy;
                            int searchY = sy + ox;

                            byte searchPixel = pSearch[searchX, searchY];
                            byte templatePixel = pTemplate[oy, ox];

                            detail += searchPixel;

                            int dif = Math.Abs(searchPixel - templatePixel);

                            total += dif;
                            // Stops summing as soon as the running difference passes the
                            // tolerance, so a rejected position costs only part of the template;
                            // the stored total is then only a lower bound and is above pTolerance,
                            // which is enough for the later test.
                            if (total > pTolerance)
                            {
                                keepGoing = false;
                                break;
                            }
                        }
                    }

                    // Only pixels seen before the early exit are added to detail, so this
                    // blank-area test applies fully only to positions that ran to the end; a
                    // window that is all at or above WHITE is given int.MaxValue so empty paper
                    // never counts as a match.
                    if (detail >= iTempDetail)
                        p[sx - left, sy - top] = int.MaxValue;
                    else
                        p[sx - left, sy - top] = total;
                }
            }

            GridMatch matches = new GridMatch(pRectangle, wDetail, hDetail);

            for (int sx = left; sx <= right; sx++)
            {
                if (sx % 8 == 0 && pCancelChecker())
                    return new GridMatch(pRectangle, wDetail, hDetail);

                for (int sy = top; sy <= bottom; sy++)
                {
                    int total = p[sx - left, sy - top];
                    if (total < pTolerance)
                    {
                        // Nearby hits within half a template of each other collapse into one item
                        // that keeps the lowest total, so one occurrence does not turn into many
                        // shifted matches.
                        MatchItem mCurrent = matches.FindCurrentMatch(sx, sy, width, height);
                        if (mCurrent != null)
                        {
                            if (total < mCurrent.Value)
                            {
                                mCurrent.Point = new BBPoint(sx, sy);
                                mCurrent.Value = total;
                            }
                        }
                        else
                        {
                            matches.AddMatchItem(new MatchItem(new BBPoint(sx, sy), total));
                        }
                    }
                }
            }

            return matches;
        }

        /// <summary>
        /// Return the combined total detail of an image byte array
        /// </summary>
        /// <param name="pImage">The image byte array</param>
        /// <returns>The total amount of detail in the image</returns>
        private int DetailCount(byte[,] pImage)
        {
            int iWidth = pImage.GetUpperBound(0) + 1;
            int iHeight = pImage.GetUpperBound(1) + 1;

            int iDetailCount = 0;
            for (int x = 0; x < iWidth; x++)
            {
                for (int y = 0; y < iHeight; y++)
                {
                    if (pImage[x, y] < WHITE)
                        iDetailCount++;
                }
            }

            return iDetailCount;
        }

        /// <summary>
        /// Extract sub images that can be considered a single feature inside the template image.  Extract
        /// as many as possible as long as they are distinct parts of the image and the overall detail is less
        /// than a third of the image.  This helps us invalidate candidates that dont contain certain aspects
        /// </summary>
        /// <param name="pImage">The image from which to extract features</param>
        /// <returns>A list of features in the image</returns>
        private List<FeatureItem> ExtractFeatures(byte[,] pImage)
        {
            int width = pImage.GetUpperBound(0) + 1;
            int height = pImage.GetUpperBound(1) + 1;

            byte[,] pCopy = new byte[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    pCopy[x, y] = pImage[x, y];
                }
            }

            // The one-third limit is taken against the template area, not its dark pixel count.
            int totalDetail = width * height;
            int featureDetail = 0;
            bool[,] isTraversed = new bool[width, height];

            List<FeatureItem> pFeatures = new List<FeatureItem>();

            // Each round flood-fills one dark region; ProcessTraverse writes 255 over the pixels
            // it visits in pImage, so the scan finds a new start every time and the loop ends once
            // no dark pixel remains; the caller's template array is changed by this.
            for(;;)
            {
                byte[,] pDest = new byte[width, height];

                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        pDest[x, y] = WHITE;
                        isTraversed[x, y] = false;
                    }
                }

                int aX = -1;
                int aY = -1;

                bool bStop = true;
                for (int x = 0; bStop && x < width; x++)
                {
                    for (int y = 0; bStop && y < height; y++)
                    {
                        if (pImage[x, y] < WHITE)
                        {
                            bStop = false;
                            aX = x;
                            aY = y;
                        }
                    }
                }

                if (aX < 0 && aY < 0)
                {
                    break;
                }

                ProcessTraverse(pImage, pDest, isTraversed, aX, aY);

                BBRectangle pRect;
                // Trimming uses the region mask for bounds but copies from the untouched copy, so
                // nearby strokes of other regions inside the box stay in the feature image.
                pDest = Trim(pDest, pCopy, 1, out pRect);

                int w = pDest.GetUpperBound(0) + 1;
                int h = pDest.GetUpperBound(1) + 1;

                bool bStrayDetail = false;

                // Check the outside 1 grid-width strip to see if detail has touched it.  If so
                // the image is fragmented and we will ignore
                for (int x = 0; x < w; x++)
                {
                    // With a one-pixel border added, dark pixels on the edge mean the box hit the
                    // image side or took in other strokes, and such a feature is skipped.
                    if (pDest[x, 0] < WHITE || pDest[x, h-1] < WHITE)
                    {
                        bStrayDetail = true;
                        break;
                    }
                }

                if (!bStrayDetail)
                {
                    for (int y = 0; y < h; y++)
                    {
                        if (pDest[0, y] < WHITE || pDest[w-1, y] < WHITE)
                        {
                            bStrayDetail = true;
                            break;
                        }
                    }
                }

                int featureNewDetail = w * h;
                
                if (!bStrayDetail)
                {
                    // Features of 25 pixels or fewer by bounding box are too small to be useful,
                    // and those of a third of the template or more are too big to tell anything.
                    if (featureNewDetail > 25)
                    {
                        if (featureNewDetail < (totalDetail/3))
                        {
                            featureDetail += featureNewDetail;

                            pFeatures.Add(new FeatureItem(pDest, pRect));
                        }
                    }
                }
            }

            return pFeatures;
        }
        private void ProcessTraverse(byte[,] pSource, byte[,] pDest, bool[,] pTraversed, int pX, int pY)
        {
            // An explicit stack is used so that large regions cannot overflow the call stack;
            // visited flags stop pixels being pushed again through repeated neighbours.
            Stack<BBPoint> pStack = new Stack<BBPoint>();
            int iMaxX = pSource.GetUpperBound(0);
            int iMaxY = pSource.GetUpperBound(1);

            pStack.Push(new BBPoint(pX, pY));

            while (pStack.Count > 0)
            {
                BBPoint oStackPoint = pStack.Pop();
                int x = oStackPoint.X;
                int y = oStackPoint.Y;

                if (!pTraversed[x, y])
                {
                    pTraversed[x, y] = true;
                    byte iStep = pSource[x, y];
                    if (iStep < WHITE)
                    {
                        // add data to destination
                        pDest[x, y] = iStep;

                        // poison the source so we don't double-traverse
                        pSource[x, y] = 255;

                        // Determine next steps
                        if (x > 0) pStack.Push(new BBPoint(x - 1, y));
                        if (y > 0) pStack.Push(new BBPoint(x, y - 1));
                        if (x < iMaxX) pStack.Push(new BBPoint(x + 1, y));
                        if (y < iMaxY) pStack.Push(new BBPoint(x, y + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Trims down the target image, copying from the source
        /// </summary>
        /// <param name="pImage">The destintation to receive the trimmed version</param>
        /// <param name="pCopyFrom">The source being trimmed</param>
        /// <param name="pBuffer">The number of units to add to each side of the trimmed result</param>
        /// <param name="pRect">The rectangle of the trimmed result</param>
        /// <returns></returns>
        private byte[,] Trim(byte[,] pImage, byte[,] pCopyFrom, int pBuffer, out BBRectangle pRect)
        {
            int iWidth = pImage.GetUpperBound(0) + 1;
            int iHeight = pImage.GetUpperBound(1) + 1;

            int iMinX = int.MaxValue;
            int iMinY = int.MaxValue;
            int iMaxX = int.MinValue;
            int iMaxY = int.MinValue;

            for (int x = 0; x < iWidth; x++)
            {
                for (int y = 0; y < iHeight; y++)
                {
                    if (pImage[x, y] < WHITE)
                    {
                        if (x < iMinX)
                            iMinX = x;

                        if (y < iMinY)
                            iMinY = y;

                        if (x > iMaxX)
                            iMaxX = x;

                        if (y > iMaxY)
                            iMaxY = y;
                    }
                }
            }

            // When the region fills the whole image or is empty, the full copy is returned as it
            // is, with its whole rectangle.
            if ((iMinX == 0 && iMinY == 0 && iMaxX == iWidth - 1 && iMaxY == iHeight - 1) ||
                (iMinX == int.MaxValue && iMinY == int.MaxValue && iMaxX == int.MinValue && iMaxY == int.MinValue))
            {
                pRect = new BBRectangle(0, 0, iWidth, iHeight);
                return pCopyFrom;
            }

            iMinX = Math.Max(0, iMinX - pBuffer);
            iMinY = Math.Max(0, iMinY - pBuffer);
            iMaxX = Math.Min(iWidth - 1, iMaxX + pBuffer);
            iMaxY = Math.Min(iHeight - 1, iMaxY + pBuffer);

            int oWidth = iMaxX - iMinX + 1;
            int oHeight = iMaxY - iMinY + 1;

            pRect = new BBRectangle(iMinX, iMinY, oWidth, oHeight);

            byte[,] pResult = new byte[oWidth, oHeight];

            for (int x = 0; x < oWidth; x++)
            {
                for (int y = 0; y < oHeight; y++)
                {
                    pResult[x, y] = pCopyFrom[x + iMinX, y + iMinY];
                }
            }

            return pResult;
        }

        #endregion
        #region Class FeatureItem

        /// <summary>
        /// Container for lightweight feature storage
        /// </summary>
        private class FeatureItem
        {
            private byte[,] m_oImage;
            private BBRectangle m_rRect;

            public FeatureItem(byte[,] pImage, BBRectangle pRect)
            {
                m_oImage = pImage;
                m_rRect = pRect;
            }
            /// <summary>
            /// The image of the extracted feature
            /// </summary>
            public byte[,] Image
            {
                get { return m_oImage; }
            }

            /// <summary>
            /// Bounding rectangle of the feature in the original image
            /// </summary>
            public BBRectangle Rect
            {
                get { return m_rRect; }
            }
        }

        #endregion

        #region Class GridMatch

        private class GridMatch : IEnumerable<MatchItem>
        {
            private BBRectangle m_rSourceRectangle;
            private List<MatchItem>[,] m_oGridArray;
            private int m_iGridWidth;
            private int m_iGridHeight;
            private int m_iWidth;
            private int m_iHeight;

            /// <summary>
            /// A class that helps track matching points by positioning them within a grid
            /// so they can quickly be sifted through by position and proximity in lieu of
            /// keeping them all in an unorganized collection
            /// </summary>
            /// <param name="pRectangle">The bounding rectangle in the source image of the match collection</param>
            /// <param name="pGridWidth">The width of the grid element</param>
            /// <param name="pGridHeight">The height of the grid element</param>
            public GridMatch(BBRectangle pRectangle, int pGridWidth, int pGridHeight)
            {
                m_rSourceRectangle = pRectangle;
                m_iGridWidth = pGridWidth;
                m_iGridHeight = pGridHeight;
                // Adding one cell covers the far edge, so points at Right or Bottom still get an
                // index.
                m_iWidth = pRectangle.Width / m_iGridWidth + 1;
                m_iHeight = pRectangle.Height / m_iGridHeight + 1;

                m_oGridArray = new List<MatchItem>[m_iWidth, m_iHeight];

                for (int i = 0; i < m_iWidth; i++)
                {
                    for (int j = 0; j < m_iHeight; j++)
                    {
                        m_oGridArray[i, j] = new List<MatchItem>();
                    }
                }
            }

            /// <summary>
            /// Returns the number of MatchItems contained in the grid
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < m_iWidth; i++)
                    {
                        for (int j = 0; j < m_iHeight; j++)
                        {
                            count += m_oGridArray[i, j].Count;
                        }
                    }

                    return count;
                }
            }

            /// <summary>
            /// Adds a match item to the proper grid position depending on its coords relative to
            /// the rectangle provided on constructor
            /// </summary>
            /// <param name="pMatchItem">The match item to add to the grid</param>
            public void AddMatchItem(MatchItem pMatchItem)
            {
                int x = pMatchItem.Point.X - m_rSourceRectangle.X;
                int y = pMatchItem.Point.Y - m_rSourceRectangle.Y;

                x /= m_iGridWidth;
                y /= m_iGridHeight;
                m_oGridArray[x, y].Add(pMatchItem);
            }

            /// <summary>
            /// Finds a match item at a position and proximity from the points in this match collection
            /// </summary>
            /// <param name="pX">The X coord to match</param>
            /// <param name="pY">The Y coord to match</param>
            /// <param name="pMatchRangeWidth">The proximity width of a match</param>
            /// <param name="pMatchRangeHeight">The proximity height of a match</param>
            /// <returns>The most accurate match item near xy, or null if none found</returns>
            public MatchItem FindCurrentMatch(int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight)
            {
                int x = pX - m_rSourceRectangle.X;
                int y = pY - m_rSourceRectangle.Y;

                int iWidthIndex = x / m_iGridWidth;
                int iHeightIndex = y / m_iGridHeight;

                MatchItem pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex, iHeightIndex], pX, pY, pMatchRangeWidth, pMatchRangeHeight, null);

                int iModRightX = x % m_iGridWidth;
                int iModTopY = y % m_iGridHeight;

                // A point far from every cell edge can only match inside its own cell, so the
                // neighbour lookups are skipped.
                if (iModRightX > pMatchRangeWidth && iModTopY > pMatchRangeHeight &&
                    (m_iGridWidth - iModRightX) > pMatchRangeWidth && (m_iGridHeight - iModTopY) > pMatchRangeHeight)
                {
                    return pCurrentMatch;
                }

                if (iModRightX <= pMatchRangeWidth)
                {
                    if (iWidthIndex > 0)
                    {
                        pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex - 1, iHeightIndex], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);

                        if (iModTopY <= pMatchRangeHeight)
                        {
                            if (iHeightIndex > 0)
                                pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex - 1, iHeightIndex - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);

                        }
                        else if ((m_iGridHeight - iModTopY) <= pMatchRangeHeight)
                        {
                            if (iHeightIndex < m_iHeight - 1)
                                pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex - 1, iHeightIndex + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);
                        }
                    }
                }
                else if ((m_iGridWidth - iModRightX) <= pMatchRangeWidth)
                {
                    if (iWidthIndex < m_iWidth - 1)
                    {
                        pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex + 1, iHeightIndex], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);

                        // This uses strict less-than where the left branch uses less-or-equal, so
                        // a point exactly at the range from the top edge skips the upper-right
                        // diagonal.
                        if (iModTopY < pMatchRangeHeight)
                        {
                            if (iHeightIndex > 0)
                                pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex + 1, iHeightIndex - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);
                        }
                        else if ((m_iGridHeight - iModTopY) <= pMatchRangeHeight)
                        {
                            if (iHeightIndex < m_iHeight - 1)
                                pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex + 1, iHeightIndex + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);

                        }
                    }
                }

                if (iModTopY <= pMatchRangeHeight)
                {
                    if (iHeightIndex > 0)
                        pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex, iHeightIndex - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);
                }
                else if ((m_iGridHeight - iModTopY) <= pMatchRangeHeight)
                {
                    if (iHeightIndex < m_iHeight - 1)
                        pCurrentMatch = FindCurrentMatch(m_oGridArray[iWidthIndex, iHeightIndex + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, pCurrentMatch);
                }

                return pCurrentMatch;
            }

            private MatchItem FindCurrentMatch(List<MatchItem> pMatchList, int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight, MatchItem pCurrentMatch)
            {
                foreach (MatchItem pMatch in pMatchList)
                {
                    if (Math.Abs(pX - pMatch.Point.X) <= pMatchRangeWidth && Math.Abs(pY - pMatch.Point.Y) <= pMatchRangeHeight)
                    {
                        if (pCurrentMatch == null)
                        {
                            pCurrentMatch = pMatch;
                        }
                        else
                        {
                            if (pMatch.Value < pCurrentMatch.Value)
                            {
                                pCurrentMatch = pMatch;
                            }
                        }
                    }
                }

                return pCurrentMatch;
            }

            /// <summary>
            /// Returns the GetEnumerator() list in the matches
            /// </summary>
            /// <returns>An IEnumerator</returns>
            public IEnumerator<MatchItem> GetEnumerator()
            {
                for (int x = 0; x < m_iWidth; x++)
                {
                    for (int y = 0; y < m_iHeight; y++)
                    {
                        List<MatchItem> pTop = m_oGridArray[x, y];
                        foreach (MatchItem p in pTop)
                        {
                            yield return p;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the generic IEnumerator value
            /// </summary>
            /// <returns>An IEnumerator</returns>
            IEnumerator IEnumerable.GetEnumerator()
            {
                for (int x = 0; x < m_iWidth; x++)
                {
                    for (int y = 0; y < m_iHeight; y++)
                    {
                        List<MatchItem> pTop = m_oGridArray[x, y];
                        foreach (MatchItem p in pTop)
                        {
                            yield return p;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Represents an instance of a matching piece of data in the search compared to the template
        /// and the relative strength of the match
        /// </summary>
        private class MatchItem
        {
            public MatchItem(BBPoint pPoint, int pValue)
            {
                this.Point = pPoint;
                this.Value = pValue;
            }

            public BBPoint Point
            {
                get;
                set;
            }

            public int Value
            {
                get;
                set;
            }

            public uint PositionCode
            {
                get
                {
                    // Packs X into the high 16 bits and Y into the low 16 bits, so keys stay
                    // distinct only while both coordinates fit in 16 bits; for example (3, 5)
                    // gives 3*65536 + 5 = 196613.
                    return (uint)(Point.X << 16) + (uint)(Point.Y);
                }
            }

            public override string ToString()
            {
                return "X:" + Point.X.ToString() + "  Y:" + Point.Y.ToString() + " Value:" + Value.ToString();
            }
        }
        #endregion
    }
}
