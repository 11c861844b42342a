/*
 * Compares two documents page by page. Each page pair is rasterized and diffed through a
 * Histogram, and pages with enough difference get red polygon markups, built by the clouder, in an
 * output document. CompareDocuments drives the loop, while SetupPages, CreateOutputDoc and
 * Annotate rasterize the pages, create the copy and draw the markups. A nested struct splits
 * progress into draw, histogram, cloud and annotation shares, reported through ProgressUpdated.
 * The output copy is created on the first differing page and reused for later ones; after the loop
 * it can be shown split beside the other document with sync, and is then activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Properties;
using Mirilix.Types.Core.Enums;
namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public class CompareDocumentsEngine : ICompareDocumentsEngine, IDisposable
    {
        /// <summary>
        /// Page units per inch; dividing the chosen DPI by it gives the raster scale, so 144 DPI
        /// draws at 2.0.
        /// </summary>
        private const float PDF_DOTS_PER_INCH = 72.0f;

        private readonly ICompareDocsServiceAPI _serviceApi;
        private readonly ICompareDocsExternalFeatureProvider _featureProvider;
        private readonly IPageRasterizer _rasterizer;
        private readonly HistogramClouder _clouder;
        private IAppUnitConverter _unitConverter;

        /// <summary>
        /// Splits a 0 to 100 progress bar into shares of 30 for drawing, 50 for the histogram, 10
        /// for clouds and 10 for annotation, each divided evenly across the compared pages. Cloud
        /// and annotation shares are added only for pages with a difference, so a run with
        /// unchanged pages can finish below 100.
        /// </summary>
        private struct CompareDocsEngineProgressModel
        {
            public const double PageDrawTotalProgress = 30;
            public const double HistogramCreationTotalProgress = 50;
            public const double ClouderTotalProgress = 10;
            public const double AnnotationCreationTotalProgress = 10;

            /// <summary>
            /// Each page draws two rasters, so each raster gets half of a page's share: with 3
            /// pages, 1 / 6 * 30 = 5 per raster.
            /// </summary>
            public static double SinglePageDrawTotalProgressPercentage( double pPageCountToCompare )
            {
                return 1.0 / ( pPageCountToCompare * 2.0 ) * PageDrawTotalProgress;
            }

            /// <summary>
            /// Scales a page's histogram share by the increment the histogram reports; with 4 pages
            /// and an increment of 0.5 this adds 1 / 4 * 50 * 0.5 = 6.25.
            /// </summary>
            public static double SinglePageHistogramTotalProgressPercentage( double pPageCountToCompare, double pHistogramProgressIncrement )
            {
                return 1.0 / pPageCountToCompare * HistogramCreationTotalProgress * pHistogramProgressIncrement;
            }

            /// <summary>
            /// Works like the histogram share but out of 10, driven by the clouder's increments.
            /// </summary>
            public static double SinglePageClouderTotalProgressPercentage( double pPageCountToCompare, double pClouderProgressIncrement )
            {
                return 1.0 / pPageCountToCompare * ClouderTotalProgress * pClouderProgressIncrement;
            }

            /// <summary>
            /// Added once per annotated page: 10 divided by the page count, so 2.5 with 4 pages.
            /// </summary>
            public static double SinglePageAnnotatorTotalProgressPercentage( double pPageCountToCompare )
            {

                return 1.0 / pPageCountToCompare * AnnotationCreationTotalProgress;
            }
        }

        public CompareDocumentsEngine( ICompareDocsServiceAPI pServiceAPI, IPageRasterizer pRasterizer, HistogramClouder pClouder,
                                       ICompareDocsExternalFeatureProvider pFeatureProvider, IAppUnitConverter pUnitConverter )
        {
            _serviceApi = pServiceAPI;
            _rasterizer = pRasterizer;
            _clouder = pClouder;
            _featureProvider = pFeatureProvider;
            _unitConverter = pUnitConverter;
        }

        public event Action<double, string> ProgressUpdated;

        /// <summary>
        /// Returns true only when at least one page pair differs and the run was not cancelled;
        /// cancellation at any checkpoint returns false without throwing. pRangeA and pRangeB are
        /// paired by position, so pRangeB needs at least as many entries as pRangeA. When both
        /// point sets are given they align B to A, and pRegion crops the comparison.
        /// </summary>
        public bool CompareDocuments( string pDocA, List<int> pRangeA, string pDocB, List<int> pRangeB, IComparisonSettingsModel pSettings, CancellationToken pCancelToken,
                                      BBRectangleF? pRegion, bool pApplyRegionToBoth, BBPointF[] pPointsA , BBPointF[] pPointsB , bool pSplitAndSync = false, bool pUseDimmer = false )
        {
            // The loop count comes from range A alone; an empty range A skips the loop and returns
            // false.
            int pageCountToCompare = pRangeA.Count;
            float dpi = pSettings.Dpi;
            float scale = dpi / PDF_DOTS_PER_INCH;

            bool foundPageWithDifference = false;
            string diffDoc = null;
            bool renderingDocB = false;
            IAnnotatable[] diffAnnotatables = null;

            /* Get drawables */
            IDrawable[] drawablesA = _serviceApi.GetDrawables( pDocA );
            IDrawable[] drawablesB = _serviceApi.GetDrawables( pDocB );

            var markupApplyMode = ( MarkupApplyMode ) pSettings.MarkupApply;
            // NewCopyOfA puts the markups on a copy of A with A's page indices; every other mode
            // uses B.
            string diffTargetDoc = markupApplyMode == MarkupApplyMode.NewCopyOfA ? pDocA : pDocB;
            List<int> rangeTargetDoc = markupApplyMode == MarkupApplyMode.NewCopyOfA ? pRangeA : pRangeB;
            BBMatrix transformA = BBMatrix.Identity;
            // Only B's rasters are moved, so A stays the reference frame; unless both point sets
            // are given, neither page is transformed.
            BBMatrix transformB = pPointsA != null && pPointsB != null ? CreateScalingTransformBtoA( pPointsA, pPointsB ) : BBMatrix.Identity;
            double totalProgress = 0.0;
            DoProgressUpdated( totalProgress );

            for (int i = 0; i < pageCountToCompare; i++)
            {
                int indexA = pRangeA[i];
                int indexB = pRangeB[i];

                // ElementAtOrDefault gives null for an index past the end or below zero, which the
                // checks below turn into an InvalidOperationException naming the document.
                IDrawable drawableA = drawablesA.ElementAtOrDefault( indexA );
                IDrawable drawableB = drawablesB.ElementAtOrDefault( indexB );

                if (drawableA == null)
                {
                    throw new InvalidOperationException( $"Page index {indexA} not found in document \"{pDocA}\"." );
                }

                if (drawableB == null)
                {
                    throw new InvalidOperationException( $"Page index {indexB} not found in document \"{pDocB}\"." );
                }
                /* Rasterize drawables */
                var imageContainers = SetupPages( pRegion, pApplyRegionToBoth, scale, transformA, transformB, drawableA, drawableB, pCancelToken, () =>
                {
                    totalProgress += CompareDocsEngineProgressModel.SinglePageDrawTotalProgressPercentage( pageCountToCompare );
                    DoProgressUpdated( totalProgress );
                });
                // Null means cancellation was requested after one of the two rasters.
                if (imageContainers == null)
                {
                    return false;
                }
                
                // The histogram works on the two rasters and reports its own fractional progress
                // through the callback.
                var histo = new Histogram(imageContainers.Item1, imageContainers.Item2, pSettings, _unitConverter, pCancelToken, ( double histoProgress ) =>
                {
                    totalProgress += CompareDocsEngineProgressModel.SinglePageHistogramTotalProgressPercentage( pageCountToCompare, histoProgress );
                    DoProgressUpdated( totalProgress );
                });
                // Cancellation is checked before the difference test, so a cancelled run never
                // goes on to create an output document.
                if (pCancelToken.IsCancellationRequested)
                {
                    return false;
                }

                // Pages below the density threshold add nothing and get no markup.
                if (histo.HasADifference(pSettings.DensityThreshold))
                {
                    foundPageWithDifference = true;

                    var clouds = _clouder.Run( histo, pSettings, ( double clouderProgress ) =>
                    {
                        totalProgress += CompareDocsEngineProgressModel.SinglePageClouderTotalProgressPercentage( pageCountToCompare, clouderProgress );
                        DoProgressUpdated( totalProgress ); ;
                    });

                    // The output copy is made once, on the first differing page, so a run with no
                    // difference never writes a file.
                    if (diffDoc == null || diffAnnotatables == null)
                    {

                        // Create a new document containing the markups
                        diffDoc = CreateOutputDoc( diffTargetDoc, pSettings.CustomSavePath, rangeTargetDoc, pSettings.FileSuffix );

                        // A null path from the page extraction becomes a CompareDocumentsException
                        // with a localized message.
                        if (diffDoc == null)
                        {
                            throw new CompareDocumentsException( Resources.StrUnableToSaveCheckLoc );
                        }
                        if (pCancelToken.IsCancellationRequested)
                        {
                            return false;
                        }

                        // Only list the pages we care about
                        diffAnnotatables = _serviceApi.GetAnnotatables( diffDoc );

                        // Keep track if we're rendering the second document
                        // (because the new document doesn't have extra pages from Document A)
                        renderingDocB = diffDoc != diffTargetDoc;
                    }
                    if (pCancelToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    // The crop region goes to Annotate only when it was applied to both pages; a
                    // region on A alone leaves the markup untranslated, since A was then drawn at
                    // B's page size.
                    BBRectangleF regionForAnnotation = pRegion.HasValue ? pRegion.Value : BBRectangleF.Empty;
                    if (!regionForAnnotation.IsEmpty && !pApplyRegionToBoth)
                    {
                        regionForAnnotation = BBRectangleF.Empty;
                    }
                    // When the output is a distinct file it holds only the extracted pages, so the
                    // loop position i picks the page; otherwise the target's own page index is
                    // used. With a target range of 3, 5, 7 and i = 1, that is page 1 versus page
                    // 5.
                    Annotate( diffAnnotatables[renderingDocB ? i : rangeTargetDoc[i]], regionForAnnotation, clouds, AnnotationType.Polygon, BBColor.Red, 0.4f, Resources.StrDifference, true );
                    totalProgress += CompareDocsEngineProgressModel.SinglePageAnnotatorTotalProgressPercentage( pageCountToCompare );
                    DoProgressUpdated( totalProgress );
                }
            }

            // No output is activated when nothing differed or when cancellation came after the
            // last page.
            if (!foundPageWithDifference || pCancelToken.IsCancellationRequested)
            {
                return false;
            }


            // Splitting runs before the output is activated, so the output ends up as the active
            // document.
            if (pSplitAndSync)
            {
                SplitAndSynchronize( pDocA, pDocB, diffDoc, (MarkupApplyMode)pSettings.MarkupApply );
            }
            _serviceApi.ActivateDocument( diffDoc );

            if (pUseDimmer)
            {
                _featureProvider.EnableDimmer();
            }
            return true;
        }

        #region Subprocess functions

        /// <summary>
        /// Rasterizes A, then B, returning them as a pair and calling pProgressAction after each
        /// raster; null means cancellation was requested after either one. Without a region, both
        /// pages are drawn whole at the DPI scale.
        /// </summary>
        private Tuple<InputImageContainer, InputImageContainer> SetupPages
            ( BBRectangleF? pRegion, bool pApplyRegionToBoth, float scale, BBMatrix transformA, BBMatrix transformB, IDrawable drawableA, IDrawable drawableB, CancellationToken pCancelToken, Action pProgressAction = null )
        {
            BBRectangleF regionA = BBRectangleF.Empty;
            BBRectangleF regionB = BBRectangleF.Empty;

            float widthA = drawableA.Width;
            float heightA = drawableA.Height;

            float widthB = drawableB.Width;
            float heightB = drawableB.Height;

            float scaleD1 = scale;
            float scaleD2 = scale;

            if (pRegion.HasValue)
            {
                BBRectangleF region = pRegion.Value;
                regionA = region;
                // With the region on both pages, both rasters are cropped to it and sized to it;
                // for pages rotated 90 or 270 degrees width and height swap, so a 200 by 100
                // region becomes 100 by 200.
                if (pApplyRegionToBoth)
                {
                    regionB = region;
                    widthA = drawableA.Rotation == 0 || drawableA.Rotation == 180 ? region.Width : region.Height;
                    heightA = drawableA.Rotation == 0 || drawableA.Rotation == 180 ? region.Height : region.Width;
                    widthB = drawableB.Rotation == 0 || drawableB.Rotation == 180 ? region.Width : region.Height;
                    heightB = drawableB.Rotation == 0 || drawableB.Rotation == 180 ? region.Height : region.Width;
                }
                else // Make comparison of B fit A's selection
                {
                    // Otherwise only A is cropped, but it is drawn at B's full page size, and B is
                    // drawn whole. The larger of the two fit ratios replaces the DPI scale for A:
                    // with B at 612 by 792 and a 306 by 198 region the ratios are 2 and 4, so A is
                    // drawn at scale 4.
                    widthA = widthB;
                    heightA = heightB;
                    var widthRatio = widthB / regionA.Width;
                    var heightRatio = heightB / regionA.Height;
                    scaleD1 = widthRatio > heightRatio ? widthRatio : heightRatio;
                }
            }

            RawImage raster1 = _rasterizer.Rasterize( drawableA, regionA, transformA, widthA, heightA, scaleD1, true );
            var docIC1 = new InputImageContainer( raster1 );
            pProgressAction?.Invoke();
            if (pCancelToken.IsCancellationRequested)
            {
                return null;
            }
            
            // B keeps the DPI scale and takes the alignment transform.
            RawImage raster2 = _rasterizer.Rasterize( drawableB, regionB, transformB, widthB, heightB, scaleD2, true );
            var docIC2 = new InputImageContainer( raster2 );
            pProgressAction?.Invoke();
            if (pCancelToken.IsCancellationRequested)
            {
                return null;
            }
            return new Tuple<InputImageContainer, InputImageContainer>( docIC1, docIC2 );
        }

        /// <summary>
        /// Extracts pRange of pOriginal into pSavePath under the original name with pSuffix placed
        /// before the extension, returning whatever TryExtractPages returns; the caller treats null
        /// as a failure to save.
        /// </summary>
        private string CreateOutputDoc(string pOriginal, string pSavePath, List<int> pRange, string pSuffix)
        {
            IFileSource file = _serviceApi.GetFileSource( pOriginal );
            string origName = file.GetFileNameWithoutExtension();
            string origExtension = file.GetFileExtension();

            string destinationFileName = System.IO.Path.Combine(pSavePath, origName + pSuffix + origExtension);
            string outputFile = _serviceApi.TryExtractPages( pOriginal, destinationFileName, pRange );

            return outputFile;
        }

        /// <summary>
        /// Adds one polygon per cloud to the page, after shifting each cloud point by the region
        /// origin and normalizing it through the annotatable.
        /// </summary>
        private void Annotate( IAnnotatable pAnnotatable, BBRectangleF pRegion, List<ICloudInfo> pControlPoints, AnnotationType pType, BBColor pFillColor, float pFillOpacity, string pSubject, bool pLocked)
        {
            IAnnotatable annotatable = pAnnotatable;

            var translationMatrix = BBMatrix.Identity;
            // An empty region leaves the identity matrix, so cloud points are normalized as they
            // stand.
            if (!pRegion.IsEmpty)
            {
                // The shift depends on page rotation, and any rotation other than 90, 180 or 270,
                // including 0, takes the default case. At rotation 0 with region left 100, top 50
                // and zero offset, a point at 10, 20 moves to 110, 70.
                switch (annotatable.Rotation)
                {
                    default:
                        translationMatrix = new BBMatrix( 1, 0, 0, 1, pRegion.Left - annotatable.Offset.X, pRegion.Top - annotatable.Offset.Y );
                        break;
                    case 90:
                        translationMatrix = new BBMatrix( 1, 0, 0, 1, pRegion.Top - annotatable.Offset.X, (annotatable.Height) - pRegion.Right + annotatable.Offset.Y );
                        break;
                    case 180:
                        translationMatrix = new BBMatrix( 1, 0, 0, 1, ( annotatable.Width ) - pRegion.Right + annotatable.Offset.X, ( annotatable.Height ) - pRegion.Bottom + annotatable.Offset.Y );
                        break;
                    case 270:
                        translationMatrix = new BBMatrix( 1, 0, 0, 1, ( annotatable.Width ) - pRegion.Bottom + annotatable.Offset.X, pRegion.Left - annotatable.Offset.Y );
                        break;
                }
            }

            // An empty cloud list adds nothing to the page.
            foreach (ICloudInfo info in pControlPoints)
            {
                List<BBPointF> points = info.GetCloud().Select( p =>
                {
                    BBPointF tp = BBMatrix.TransformPoint( translationMatrix, p );
                    return annotatable.Normalize( tp.X, tp.Y );
                } ).ToList();

                annotatable.AddPolygon( points, pType, pFillColor, pFillOpacity, pSubject, pLocked );
            }
        }
        #endregion

        // for current users that don't expect split and sync
        public bool CompareDocuments( string pDocA, List<int> pRangeA, string pDocB, List<int> pRangeB, IComparisonSettingsModel pSettings, BBRectangleF? pRegion, bool pApplyRegionToBoth, BBPointF[] pPointsA, BBPointF[] pPointsB, bool pSplitAndSync )
        {
            // Passes CancellationToken.None, so this call can't be cancelled, and leaves the
            // dimmer off.
            return CompareDocuments( pDocA, pRangeA, pDocB, pRangeB, pSettings, CancellationToken.None, pRegion, pApplyRegionToBoth, pPointsA , pPointsB , pSplitAndSync );
        }

        /// <summary>
        /// Every report carries the same localized text; with no subscriber, nothing happens.
        /// </summary>
        private void DoProgressUpdated( double pProgress )
        {
            ProgressUpdated?.Invoke( pProgress, Resources.StrComparingDocuments );
        }

        public void Dispose()
        {
            ((IDisposable)_serviceApi)?.Dispose();
        }

        /// <summary>
        /// The document opposite the markup copy goes on the left and the copy on the right; any
        /// mode other than the two copy modes throws NotImplementedException.
        /// </summary>
        private void SplitAndSynchronize( string pDocA, string pDocB, string pDiffDoc, MarkupApplyMode pMode )
        {
            switch (pMode)
            {
                case MarkupApplyMode.NewCopyOfA:
                    SplitAndCompareTwoDifferentDocs( pDocB, pDiffDoc );
                    break;
                case MarkupApplyMode.NewCopyOfB:
                    SplitAndCompareTwoDifferentDocs( pDocA, pDiffDoc );
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The right document is made active first, and opened if activation fails, because the
        /// split and sync act on the active document; the left one is then activated and set to one
        /// full page view.
        /// </summary>
        private void SplitAndCompareTwoDifferentDocs( string pLeftDocName, string pRightDocName)
        {
            if ((_serviceApi.ActivateDocument( pRightDocName )) == false)
            {
                _serviceApi.OpenDocument( pRightDocName );
                _serviceApi.ActivateDocument( pRightDocName );
            }
            
            _featureProvider.SplitActiveDocument();
            _featureProvider.EnableSync();
            _serviceApi.ActivateDocument( pLeftDocName );
            _featureProvider.ViewOneFullPage();
        }

        /// <summary>
        /// Builds a matrix from the unit square to each point set, inverts B's and appends A's, so
        /// a point on B passes through the unit square into A's frame and B's reference points land
        /// on A's.
        /// </summary>
        private static BBMatrix CreateScalingTransformBtoA( BBPointF[] pPointsA, BBPointF[] pPointsB )
        {
            var xy1scale = new BBRectangleF( 0, 0, 1, 1 );
            var matrixA = new BBMatrix( xy1scale, pPointsA );
            var matrixB = new BBMatrix( xy1scale, pPointsB );
            matrixB.Invert();
            matrixB.MultiplyAppend( matrixA );
            return matrixB;
        }

        /// <summary>
        /// Returns three corners in the order top-left, top-right, bottom-right.
        /// </summary>
        private BBPointF[] GetBoundingPointsFromRegion( BBRectangleF region )
        {
            BBPointF[] results = new BBPointF[3];
            results[0] = new BBPointF(region.Left, region.Top);
            results[1] = new BBPointF(region.Right, region.Top);
            results[2] = new BBPointF(region.Right, region.Bottom);
            return results;
        }
    }
}
