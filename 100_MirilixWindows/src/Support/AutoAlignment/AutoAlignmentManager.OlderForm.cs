/*
 * Aligns several document layers to one another: it turns each layer's chosen pages into vector
 * line segments, text boxes and page sizes, and passes them to the AutoAlignmentGenerator inside a
 * cancellable progress dialog. The matrices it returns are written back onto each layer.
 * PerformAutoAlignment resets the shared _resultCode, sets up the progress state and dialog, then
 * lets the dialog run AutoAlignment. Progress is bumped once per extracted layer and once per
 * callback from the generator. Cancel and exception handlers write _resultCode, the generator
 * polls it through isCanceled, and it is returned once RunProgressTask returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Fonts.TextData;
using DradeZa.Measurement.Vector;
using Mirilix.Windows.Dialogs;
using System.Collections.Concurrent;
using Mirilix.Autoalignment;
using Mirilix.Core.Logger;
using Size = Mirilix.Autoalignment.Size;
using System.IO;

namespace Mirilix.Windows.Support.AutoAlignment
{
    /// <summary>
    /// Extracts the data for all pages in a document, runs auto-alignment
    /// and shows the Auto-align Progress Dialog.
    /// </summary>
    public class AutoAlignmentManager
    {
        private ProgressState _progressState;
        private List<IPageRangeAlignedDocItem> _layers;
        private DialogProgressViewModel _dialogProgress;

        private readonly AutoAlignmentGenerator _autoAlignmentGen;
        
        // this is the one error per call of autoalignment and if it is ever set to something other that success it should supercede any other
        // result code.
        private ErrorCode _resultCode;

        public AutoAlignmentManager(AutoAlignmentGenerator autoAlignmentGen)
        {
            _autoAlignmentGen = autoAlignmentGen;
        }
        public string NativeLibVerison { get { return _autoAlignmentGen.Version; } }

        /// <summary>
        /// The total is one preprocessing step per layer plus the generator's own count, which is
        /// based on the first layer's page count. For example, 3 layers with a generator count of
        /// 12 give 15 steps.
        /// </summary>
        private int GetNumProgressSteps(List<IPageRangeAlignedDocItem> inp)
        {
            var overlaysTotal = inp.Count;
            int autoAlignStepsTotal = _autoAlignmentGen.NumProgressSteps(inp.Count, inp.First().Pages.Count);
            var total = overlaysTotal + autoAlignStepsTotal;

            return total;
        }

        /// <summary>
        /// ProgressState is a struct held in a non-readonly field, so this call changes the field
        /// in place. Making the field readonly would make each increment act on a temporary copy.
        /// </summary>
        private void IncrementPreprocessProgress()
        {
            _progressState.IncrementPreprocessStep();
            _dialogProgress.Progress = _progressState.PercentComplete;
        }

        private void IncrementProcessProgress()
        {
            _progressState.IncrementProcessStep();
            _dialogProgress.Progress = _progressState.PercentComplete;
        }

        private List<AutoalignDocInfo> AutoalignmentInputDocs(List<IPageRangeAlignedDocItem> layers)
        {
            List<AutoalignDocInfo> ret =
                layers.Select(layer => LayerToNativeInputDoc(layer)).ToList();
            return ret;
        }

        private LineSegment[] ConvertArray(IReadOnlyList<PDFLineSegment> pData)
        {
            int idx = 0;
            // The array is sized from the input count and filled by a running index, so it holds
            // exactly one LineSegment per source segment, in order.
            LineSegment[] pMem = new LineSegment[pData.Count];
            foreach (PDFLineSegment segment in pData)
            {
                pMem[idx++] = new LineSegment(segment.X1, segment.Y1, segment.X2, segment.Y2);
            }

            return pMem;
        }

        private List<TextRect> ConvertToTextRect(IReadOnlyList<PDFTextSegment> pDFTextSegments)
        {
            List<TextRect> result = new List<TextRect>();
            foreach (PDFTextSegment segment in pDFTextSegments)
            {
                BBRectangleF bbox = segment.GetBBox();
                // TextRect takes the text followed by the box edges in left, top, right, bottom
                // order.
                result.Add(new TextRect(segment.Text, bbox.Left, bbox.Top, bbox.Right, bbox.Bottom));
            }

            return result;
        }

        private List<AutoalignPageInfo> ExtractLineSegmentsAndText(Document doc, List<int> pages)
        {
            int numPages = pages.Count;
            var extractedMemory = new List<AutoalignPageInfo>(numPages);

            for (int i = 0; i < numPages; i++)
            {
                // The pages list holds indexes into doc.Pages, not page numbers to be offset.
                Page pDFPage = doc.Pages[pages[i]];
                // The same auto-align transform is applied to both the line segments and the text,
                // so both are in one coordinate space. The dimensions below use the page's own
                // width and height.
                BBMatrix pageTransform = pDFPage.GetPageTransform(autoAlign: true);

                AutoalignPageInfo extractionForPage = new AutoalignPageInfo();
                extractionForPage.lines = ConvertArray(pDFPage.GetVectorLineSegments(pageTransform).Segments);
                extractionForPage.text = ConvertToTextRect(pDFPage.TextData.GetTextSegments(pageTransform));
                extractionForPage.dimensions = new Size(pDFPage.Width, pDFPage.Height);

                extractedMemory.Add(extractionForPage);
            }

            return extractedMemory;
        }

        private AutoalignDocInfo LayerToNativeInputDoc(IPageRangeAlignedDocItem layer)
        {
            AutoalignDocInfo result = new AutoalignDocInfo();
            // Only the base file name without its extension is passed as the document name.
            result.docName = System.IO.Path.GetFileNameWithoutExtension(layer.Document.BaseFileName);
            result.pages = ExtractLineSegmentsAndText(layer.Document, layer.Pages);
            // Each layer counts as one preprocessing step, matching the per-layer term in
            // GetNumProgressSteps.
            IncrementPreprocessProgress();

            return result;
        }

        private void AutoAlignment(DialogProgressViewModel pDialogProgress)
        {
            var numPages = _layers.First().Pages.Count();
            try
            {
                List<AutoalignDocInfo> docsIn = AutoalignmentInputDocs(_layers);

                // The generator receives IncrementProcessProgress as its progress callback and
                // isCanceled as its cancel check, so both act on this instance's shared state
                // while it runs.
                var mats = _autoAlignmentGen.DoAutoalignment(docsIn,
                    IncrementProcessProgress, isCanceled);

                // Zip pairs the matrices with the layers in order and stops at the shorter
                // sequence, so any surplus layers or matrices are left unchanged.
                foreach (var (layer, mat) in _layers.Zip(mats, (layer, mat) => (layer, mat)))
                {
                    layer.AutoAlignMatrices = mat;
                }
            }
            catch (AutoalignmentException e)
            {
                // Any other exception type is collapsed into kOtherFailure below.
                _resultCode = e.errorCode;
            }
            catch (Exception)
            {
                _resultCode = ErrorCode.kOtherFailure;
            }
        }

        /// <summary>
        /// By definition, assume that the first layer is never autoaligned.
        /// </summary>
        private void InitializeFirstLayerAutoAlignment()
        {
            if (_layers.Count > 0)
            {
                // One identity matrix is added for each page of the first layer, so that layer's
                // matrix count matches its page count.
                var mats = new List<BBMatrix>(_layers[0].Pages.Count);
                foreach (var page in _layers[0].Pages)
                {
                    mats.Add(BBMatrix.Identity);
                }
                _layers[0].AutoAlignMatrices = mats;
            }
        }

        internal ErrorCode PerformAutoAlignment(List<IPageRangeAlignedDocItem> layers)
        {
            _resultCode = ErrorCode.kSuccess;
            _layers = layers;
            // A null or empty list is treated as success with nothing to do.
            if ((_layers?.Count ?? 0) == 0)
            {
                return ErrorCode.kSuccess;
            }
            // A single layer needs no alignment: it gets identity matrices, and no dialog is
            // shown.
            if (_layers.Count == 1)
            {
                InitializeFirstLayerAutoAlignment();
                return ErrorCode.kSuccess;
            }

            _progressState = new ProgressState(GetNumProgressSteps(_layers));
            _dialogProgress = new DialogProgressViewModel(
                CoreLoc.Translated.StrAutoAlign, canCancel: true, min: 0, max: _progressState.TotalSteps);

            // The dialog drives the work: RunProgressTask calls AutoAlignment, and a cancel
            // request from the dialog calls Cancel.
            _dialogProgress.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(AutoAlignment);
            _dialogProgress.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(Cancel);
            _dialogProgress.RunProgressTask(indeterminate: false);

            return _resultCode;
        }

        /// <summary>
        /// The generator polls this check; it only becomes true after Cancel has set _resultCode to
        /// kCanceled.
        /// </summary>
        private bool isCanceled()
        {
            return _resultCode == ErrorCode.kCanceled;
        }

        private void Cancel(DialogProgressViewModel pDialogProgress)
        {
            _resultCode = ErrorCode.kCanceled;
        }

        private void ExtractPages(string outputPath, Document doc, List<int> pages)
        {
            var outputNames = new List<string>();
            outputNames.Add(outputPath);

            List<SplitItem> infos = new List<SplitItem>();
            infos.Add(new SplitItem(
                inputDoc: doc,
                dmsFolder: null,
                exportPath: outputPath,
                pages: pages));

            var isTempCancel = false;
            // The pages are extracted into the single output path without annotations, watermarks
            // or stamp history. A false result is turned into an exception.
            var ok = Mirilix.Windows.Revu.Application.ExtractPages(doc,
                pageNums: pages,
                dmsFolder: null,
                outFileList: outputNames,
                isDMS: false, version: 0, isCancel: ref isTempCancel,
                infos: infos,
                addDocsToRecents: false,
                keepDMSFileOpen: false,
                keepAnnotations: false,
                keepWatermarks: false,
                keepStampHistory: false,
                tryUpgradeFormFields: false);
            
            if (!ok)
            {
                throw new Exception("failure extracting pages");

            }
        }
    }
}
