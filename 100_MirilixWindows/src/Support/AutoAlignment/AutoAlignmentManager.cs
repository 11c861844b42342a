/*
 * Aligns several page-range document layers to one another and stitches two drawings along
 * matchlines, both through a wrapped AutoAlignmentGenerator. PerformAutoAlignment stores the
 * layers and gives the lone layer identity matrices when only one is supplied. Otherwise it sizes
 * a ProgressState, opens a progress dialog and runs AutoAlignment as the dialog's process
 * callback. That callback turns each layer's pages into line segments and text rectangles, hands
 * them to the generator with progress and cancel callbacks, and writes each returned matrix list
 * back to its layer. _resultCode is shared by the run, Cancel, isCanceled and the exception
 * handlers, and is returned as the outcome.
 */
#region Using directives

using Mirilix.Autoalignment;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Windows.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.Fonts.TextData;
using DradeZa.Measurement.Vector;

#endregion Using Directives

namespace Mirilix.Windows.Support.AutoAlignment
{
    using SplitItem = Mirilix.Framework.Redline.SplitItem;

    /// <summary>
    ///     Encapsulate all of the steps for progress bar
    /// </summary>
    internal struct ProgressState
    {
        /// <summary>
        /// Preprocess steps count layers converted; process steps count callbacks from the native
        /// alignment run.
        /// </summary>
        int _totalSteps;
        int _preprocessStep;
        int _processStep;

        public ProgressState(int total)
        {
            _totalSteps = total;
            _preprocessStep = 0;
            _processStep = 0;
        }

        public int TotalSteps => _totalSteps;

        /// <summary>
        /// Both counters share one denominator, e.g. a total of 7 with 3 preprocess and 2 process
        /// steps gives 5 / 7.0 ≈ 0.714.
        /// </summary>
        public float PercentComplete => (_preprocessStep + _processStep) / (float)_totalSteps;

        public void IncrementPreprocessStep() { _preprocessStep++; }
        public void IncrementProcessStep() { _processStep++; }
    }

    public class AutoAlignmentManager
    {
        #region Member Variables

        private readonly AutoAlignmentGenerator _autoAlignmentGen;

        /// <summary>
        /// A mutable struct kept in a non-readonly field, so the Increment calls change this field
        /// in place; copying it to a local first would lose the increments.
        /// </summary>
        ProgressState _progressState;
        List<IPageRangeAlignedDocItem> _layers;
        DialogProgressViewModel _dialogProgress;
        /// <summary>
        /// Reset to Success at the start of each run, set to Canceled by the dialog and to an error
        /// code by the exception handlers.
        /// </summary>
        ErrorCode _resultCode;
        #endregion Member Variables

        public AutoAlignmentManager(AutoAlignmentGenerator autoAlignmentGen)
        {
            _autoAlignmentGen = autoAlignmentGen;
        }

        public string NativeLibVerison => _autoAlignmentGen.Version;

        /// <summary>
        /// One preprocess step per layer plus the generator's estimate from the layer count and the
        /// first layer's page count, e.g. 3 layers of 4 pages with an estimate of 12 gives 15.
        /// First() throws on an empty list, so callers check the count first.
        /// </summary>
        private int GetNumProgressSteps(List<IPageRangeAlignedDocItem> inp)
        {
            var numLayers = inp.Count;
            int numPages = inp.First().Pages.Count;
            var calculatorHintMult = _autoAlignmentGen.NumProgressSteps(numLayers, numPages);
            return numLayers + calculatorHintMult;
        }

        /// <summary>
        /// Called once per converted layer, updating the dialog with the combined fraction.
        /// </summary>
        private void IncrementPreprocessProgress()
        {
            _progressState.IncrementPreprocessStep();
            _dialogProgress.Progress = _progressState.PercentComplete;
        }

        /// <summary>
        /// Passed to the native alignment as its progress callback.
        /// </summary>
        private void IncrementProcessProgress()
        {
            _progressState.IncrementProcessStep();
            _dialogProgress.Progress = _progressState.PercentComplete;
        }

        private List<AutoalignDocInfo> AutoalignmentInputDocs(List<IPageRangeAlignedDocItem> layers)
        {
            // Layers are converted in order, so the result lines up with _layers for the later
            // Zip, and each conversion advances preprocess progress.
            return layers.Select(layer => LayerToNativeInputDoc(layer)).ToList();
        }

        private LineSegment[] ConvertArray(IReadOnlyList<PDFLineSegment> pData)
        {
            int i = 0;
            LineSegment[] ret = new LineSegment[pData.Count];

            // Copies each segment's endpoints into an array sized to the input count.
            foreach (var item in pData)
            {
                ret[i++] = new LineSegment(item.X1, item.Y1, item.X2, item.Y2);
            }
            return ret;
        }

        private List<TextRect> ConvertToTextRect(IReadOnlyList<PDFTextSegment> pDFTextSegments)
        {

            var ret = new List<TextRect>();
            foreach (var item in pDFTextSegments)
            {
                // Each text segment becomes a rectangle from its bounding box, keeping the
                // segment's text.
                var tempBbox = item.GetBBox();
                ret.Add(new TextRect(item.Text, tempBbox.Left, tempBbox.Top, tempBbox.Right, tempBbox.Bottom));
            }
            return ret;
        }

        private List<AutoalignPageInfo> ExtractLineSegmentsAndText(Document doc, List<int> pages, BBPointF[] pRegion)
        {
            var pageCount = pages.Count;
            List<AutoalignPageInfo> pageList = new List<AutoalignPageInfo>(pageCount);
            // The pages list holds indices into doc.Pages; the output has one entry per index, in
            // the same order.
            for (int i = 0; i < pageCount; ++i)
            {
                var page = doc.Pages[pages[i]];
                var pageTransform = page.GetPageTransform(true);
                AutoalignPageInfo ap = new AutoalignPageInfo();
                // Stays Empty unless a region with three or more points is supplied.
                BBRectangleF region = BBRectangleF.Empty;
                if (pRegion != null && pRegion.Length > 2)
                {
                    // Note: need to make a copy since TransformPoints modifies
                    // the array in place.
                    var transRegion = new BBPointF[pRegion.Length];
                    Array.Copy(pRegion, transRegion, pRegion.Length);
                    pageTransform.TransformPoints(transRegion);
                    // The region polygon is brought into page space and reduced to its
                    // axis-aligned bounding box.
                    region = BBRectangleF.FindBoundingBox(transRegion);
                }
                // Segments shorter than this preference value are dropped during extraction.
                float minSegLength = APreferences.Keg.AutoAlignMinItemSize;
                var lines = page.GetVectorLineSegments(pageTransform, region, minSegLength);
                ap.lines = ConvertArray(lines.Segments);
                // Text is taken from the whole page; only the line segments are limited by the
                // region.
                ap.text = ConvertToTextRect(page.TextData.GetTextSegments(pageTransform));
                ap.dimensions = new Size(page.Width, page.Height);
                pageList.Add(ap);
            }

            return pageList;
        }


        /// <summary>
        /// Converts a series of pages to the structures
        /// expected by the native autoalignment code.
        /// </summary>
        /// <param name="layer">Layer to convert</param>
        /// <returns>Struct that can be passed to native code</returns>
        private AutoalignDocInfo LayerToNativeInputDoc(IPageRangeAlignedDocItem layer)
        {
            AutoalignDocInfo ret = new AutoalignDocInfo();
            ret.docName = Path.GetFileNameWithoutExtension(layer.Document.BaseFileName);
            // The file name without extension and the listed pages make up the native input for
            // this layer.
            ret.pages = ExtractLineSegmentsAndText(layer.Document, layer.Pages, layer.Region);

            // We're done with this layer now
            IncrementPreprocessProgress();

            return ret;
        }

        private void AutoAlignment(DialogProgressViewModel pDialogProgress)
        {
            var pageCount = _layers.First().Pages.Count;

            try
            {
                List<AutoalignDocInfo> layers = AutoalignmentInputDocs(_layers);
                // The generator reports progress through IncrementProcessProgress and polls
                // isCanceled; it returns one matrix list per input layer.
                List<List<BBMatrix>> autoAlignMatrices = _autoAlignmentGen.DoAutoalignment(layers, IncrementProcessProgress, isCanceled);
                // Zip pairs each layer with the matrix list at the same position, stopping at the
                // shorter of the two lists.
                foreach (var (layer, matrix) in _layers.Zip(autoAlignMatrices, (layer, mat) => (layer, mat)))
                {
                    layer.AutoAlignMatrices = matrix;
                }
            }
            catch (AutoalignmentException e)
            {
                // Errors are recorded in _resultCode instead of propagating, so
                // PerformAutoAlignment can return them after the dialog finishes.
                _resultCode = e.errorCode;
            }
            catch (Exception)
            {
                _resultCode = ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// The first layer is the reference, so each of its pages gets an identity matrix.
        /// </summary>
        private void InitializeFirstLayerAutoAlignment()
        {
            if (_layers.Count > 0)
            {
                var alignmentForEachPage = new List<BBMatrix>(_layers[0].Pages.Count);
                foreach (var pn in _layers[0].Pages)
                {
                    alignmentForEachPage.Add(BBMatrix.Identity);
                }
                _layers[0].AutoAlignMatrices = alignmentForEachPage;
            }
        }

        internal ErrorCode PerformAutoAlignment(List<IPageRangeAlignedDocItem> layers)
        {
            // Cleared before each run so a Canceled or error code from an earlier run is not
            // returned.
            _resultCode = ErrorCode.Success;

            _layers = layers;

            // A null or empty list is treated as success with no work done.
            if ((_layers?.Count ?? 0) == 0)
            {
                // No layers supplied, this should not happen
                return ErrorCode.Success;
            }

            if (_layers.Count == 1)
            {
                // With only the first layer, nothing to align
                InitializeFirstLayerAutoAlignment();
                return ErrorCode.Success;
            }

            // Progress is only set up when two or more layers need native alignment.
            _progressState = new ProgressState(GetNumProgressSteps(_layers));

            _dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrAutoAlign, 
                true, 0, _progressState.TotalSteps);
            _dialogProgress.OnProgressProcess += AutoAlignment;
            _dialogProgress.OnProgressCancel += Cancel;
            // AutoAlignment runs as the dialog's process handler; _resultCode is read once
            // RunProgressTask returns.
            _dialogProgress.RunProgressTask(false);

            return _resultCode;
        }

        /// <summary>
        /// Wrapper used by the alignment engine to determine if the
        /// UI has toggled the Cancel button.
        /// </summary>
        /// <returns>True if canceled</returns>
        private bool isCanceled()
        {
            // Polled by the alignment engine; it becomes true once Cancel has set _resultCode.
            return _resultCode == ErrorCode.Canceled;
        }

        private void Cancel(DialogProgressViewModel pDialogProgress)
        {
            // Only sets the shared flag; the running alignment notices it at its next isCanceled
            // poll.
            _resultCode = ErrorCode.Canceled;
        }

        /// <summary>
        /// Extract a series of pages to a new file.
        /// </summary>
        /// <param name="outputPath">Name of new file</param>
        /// <param name="doc">Doc being subclassed</param>
        /// <param name="pages">Pages to extract</param>
        private void ExtractPages(string outputPath, Document doc, List<int> pages)
        {
            List<string> filenames = new List<string>();
            filenames.Add(outputPath);
            List<SplitItem> splitItems = new List<SplitItem>();
            // A single split item writes all requested pages to the one output path.
            splitItems.Add(new SplitItem(doc, null, outputPath, pages));
            bool cancel = false;
            bool success = Revu.Application.ExtractPages(doc, pages, (Mirilix.Framework.DMS.ADMSFolder)null, filenames,
                false, 0, ref cancel, splitItems, false, false, false, false, false, false);
            // A false return from the application call becomes an exception.
            if (!success)
                throw new Exception("failure extracting pages");
        }

        /// <summary>
        /// Converts a matchline and segments into a native opaque structure.
        /// </summary>
        /// <param name="matchline">Matchline to construct</param>
        /// <param name="lines">List of line segments</param>
        /// <returns>Pointer to native matchline context</returns>
        private IntPtr ToMatchlineContext(PDFLineSegment matchline, PDFVectorLineSegments lines)
        {
            // Contexts are built in a fixed order: create from the matchline endpoints, insert
            // every segment, then finalize before use.
            IntPtr ret = _autoAlignmentGen.CreateMatchlineContext(matchline.X1, matchline.Y1,
                matchline.X2, matchline.Y2);
            foreach (var seg in lines.Segments)
            {
                _autoAlignmentGen.InsertSegIntoMatchlineContext(ret, seg.X1, seg.Y1,
                    seg.X2, seg.Y2, false);
            }
            _autoAlignmentGen.FinalizeMatchlineContext(ret);

            return ret;
        }

        internal BBMatrix PerformAutostitching(PDFLineSegment matchline1, PDFVectorLineSegments lines1,
            PDFLineSegment matchline2, PDFVectorLineSegments lines2, ref ErrorCode result)
        {
            IntPtr ctx1 = IntPtr.Zero;
            IntPtr ctx2 = IntPtr.Zero;
            BBMatrix ret = null;
            try
            {
                // Only line sets above 100000 segments are thinned, removing segments below 0.1
                // before the native contexts are built.
                if (lines1.Segments.Count > 100000)
                {
                    lines1.RemoveShortSegments(0.1f);
                }
                if (lines2.Segments.Count > 100000)
                {
                    lines2.RemoveShortSegments(0.1f);
                }
                ctx1 = ToMatchlineContext(matchline1, lines1);
                ctx2 = ToMatchlineContext(matchline2, lines2);
                ret = _autoAlignmentGen.Autostitch(ctx1, ctx2, ref result);
            }
            catch
            {
                result = ErrorCode.UnknownError;
                return null;
            }
            finally
            {
                // Each native context that was created is deleted, whether stitching succeeded,
                // failed or threw.
                if (ctx1 != IntPtr.Zero) _autoAlignmentGen.DeleteMatchlineContext(ctx1);
                if (ctx2 != IntPtr.Zero) _autoAlignmentGen.DeleteMatchlineContext(ctx2);
            }

            return ret;
        }
    }
}
