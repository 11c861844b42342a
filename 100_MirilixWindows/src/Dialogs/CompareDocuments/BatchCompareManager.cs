using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Support.CompareDocuments;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Runs the compare engine over every matched pair of a batch match: page A is the current
    /// revision page and page B the new one. Each pair gets its own difference document; the
    /// number of difference markups the engine placed and the path of that document are kept on
    /// the pair for the summary and the report.
    /// </summary>
    public class BatchCompareManager
    {
        private readonly BatchMatchManager _batchMatchManager;
        private readonly bool _singleCompare;
        private bool _userCancel;
        private CancellationTokenSource _cancelSource;

        /// <summary>
        /// In batch mode the settings' batch markup choice applies and the difference documents are
        /// saved to the output folder; a single compare (one pair from the sets) follows the plain
        /// markup choice and leaves its difference document open in Revu, as the compare documents
        /// dialog does.
        /// </summary>
        public BatchCompareManager(BatchMatchManager pBatchMatchManager, bool pBatchMode, bool pSingleCompare)
        {
            _batchMatchManager = pBatchMatchManager;
            IsBatchMode = pBatchMode;
            _singleCompare = pSingleCompare;
            CurrentSettings = Revu.Application.ComparisonSettingsManager.Active;
        }

        public bool IsBatchMode { get; }

        /// <summary>
        /// The comparison settings the run uses; the active preset of the settings manager at first.
        /// </summary>
        public IComparisonSettingsModel CurrentSettings { get; set; }

        /// <summary>
        /// Checks out the documents the markups go into, by the markup choice of the settings.
        /// </summary>
        public bool PrepareDMSDocs()
        {
            return _batchMatchManager.PrepareDMSDocs(_batchMatchManager.IsCheckoutCurrentFiles, _batchMatchManager.IsCheckoutRevisedFiles, IsBatchMode);
        }

        /// <summary>
        /// Compares every matched pair under a progress dialog. Returns false only when the user
        /// cancelled; pairs that failed carry their error.
        /// </summary>
        public bool DoBatchCompare(BatchMatchStepTwoViewModel pOwner)
        {
            if (CurrentSettings == null)
                return false;

            _userCancel = false;
            _batchMatchManager.TotalBatchCompareMarkups = 0;
            using (_cancelSource = new CancellationTokenSource())
            {
                var dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrComparingDocuments, true, 0.0, 100.0);
                dialogProgress.OnProgressProcess += ProcessCompare;
                dialogProgress.OnProgressCancel += ProgressCancel;
                dialogProgress.RunProgressTask(true);
                dialogProgress.OnProgressProcess -= ProcessCompare;
                dialogProgress.OnProgressCancel -= ProgressCancel;
            }
            _cancelSource = null;

            // A single compare reports its failure at once; a batch reports it in the summary.
            if (_singleCompare && !_userCancel && _batchMatchManager.PageMatchList.Count == 1)
            {
                BatchPageMatchItem matchItem = _batchMatchManager.PageMatchList[0];
                if (!matchItem.ProcessSucceeded && !string.IsNullOrEmpty(matchItem.ProcessFailErrorString))
                {
                    pOwner.DialogService.ShowAlert(CoreLoc.Translated.StrCompareDocuments, matchItem.ProcessFailErrorString, AlertButtons.Ok, AlertIcons.Error);
                }
                else if (matchItem.ProcessSucceeded && matchItem.CompareDocumentsItem.TotalMarkups == 0)
                {
                    pOwner.DialogService.ShowAlert(CoreLoc.Translated.StrCompareDocuments, CoreLoc.Translated.StrCompareDocumentsNoDifferences, AlertButtons.Ok, AlertIcons.Information);
                }
            }

            return !_userCancel;
        }

        private void ProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            _userCancel = true;
            _cancelSource?.Cancel();
        }

        private void ProcessCompare(DialogProgressViewModel pDialogProgress)
        {
            // The difference documents of a batch are made among the manager's temporary
            // documents and saved to the output folder; a single compare makes it among Revu's.
            Documents documents = IsBatchMode ? _batchMatchManager.TempDocuments : Redline.Core.Documents;
            List<BatchPageMatchItem> matchList = _batchMatchManager.PageMatchList;
            int matchCount = matchList.Count;

            for (int i = 0; i < matchCount; i++)
            {
                BatchPageMatchItem matchItem = matchList[i];
                if (_userCancel)
                {
                    matchItem.SetProcessResult(false, CoreLoc.Translated.StrCompareCANCELLED);
                    continue;
                }

                pDialogProgress.Message = string.Format("{0} ({1}/{2})", CoreLoc.Translated.StrComparingDocuments, i + 1, matchCount);
                pDialogProgress.SecondaryMessage = matchItem.NewRevPageItem.ShortFileName;
                try
                {
                    ComparePair(matchItem, documents, pDialogProgress, i, matchCount);
                }
                catch (Exception ex) when (ex is CompareDocumentsException || ex is InvalidOperationException)
                {
                    matchItem.SetProcessResult(false, ex.Message);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrExceptionOccuredCheckLog);
                }

                pDialogProgress.Progress = (double)(i + 1) / matchCount;
            }
        }

        /// <summary>
        /// Compares one pair with the engine and keeps on the pair what the engine produced: the
        /// difference document and the number of difference markups placed in it.
        /// </summary>
        private void ComparePair(BatchPageMatchItem pMatchItem, Documents pDocuments, DialogProgressViewModel pDialogProgress, int pIndex, int pCount)
        {
            BatchSinglePageItem itemA = pMatchItem.CurrentRevPageItem;
            BatchSinglePageItem itemB = pMatchItem.NewRevPageItem;
            IComparisonSettingsModel settings = GetPairSettings(pMatchItem);

            using (var serviceApi = new CountingServiceAPI(new CompareDocsServiceAPI(pDocuments, null, PDFFactory.Worker.GetActiveGraphicsFactory(),
                                                                                       Redline.Core.GetInvoker(), Redline.Core.DocumentsOnPromptPassword, null, null)))
            {
                var engine = new CompareDocumentsEngine(serviceApi, new PageRasterizer(serviceApi), new HistogramClouder(new RightHug(), new IslandChecker()),
                                                        new CompareDocsExternalFeatureProvider(Redline.Core), Redline.Core.UnitsManager);
                engine.ProgressUpdated += (pProgress, pMessage) =>
                {
                    pDialogProgress.Progress = (pIndex + pProgress / 100.0) / pCount;
                };

                var rangeA = new List<int> { itemA.PageIndex };
                var rangeB = new List<int> { itemB.PageIndex };
                bool foundDifferences = engine.CompareDocuments(itemA.Doc.FullFileName, rangeA, itemB.Doc.FullFileName, rangeB, settings, _cancelSource.Token,
                                                                null, false, null, null, false, false);
                if (_cancelSource.IsCancellationRequested)
                {
                    pMatchItem.SetProcessResult(false, CoreLoc.Translated.StrCompareCANCELLED);
                    return;
                }

                var compareItem = new BatchCompareDocsItem
                {
                    TotalMarkups = serviceApi.PolygonCount,
                    DocsToAnnotate = new List<Document> { settings.MarkupApply == MarkupApplyEnu.NewCopyDocA ? itemA.Doc : itemB.Doc }
                };
                pMatchItem.CompareDocumentsItem = compareItem;

                if (foundDifferences && !string.IsNullOrEmpty(serviceApi.ExtractedDocument))
                {
                    Document diffDoc = pDocuments.GetActiveAndInactiveDocument(serviceApi.ExtractedDocument);
                    compareItem.DifferenceDoc = diffDoc;
                    // The difference document holds only the compared page.
                    pMatchItem.CompareDocumentTargetPage = 0;
                    pMatchItem.OverlayCompareOutputDocPathFull = serviceApi.ExtractedDocument;
                    pMatchItem.OverlayCompareOutputDocShortFilename = Path.GetFileName(serviceApi.ExtractedDocument);

                    if (IsBatchMode && diffDoc != null &&
                        !_batchMatchManager.SaveNewOutputDocument(diffDoc, true, CoreLoc.Translated.ErrStrBatchCompareFileSave, _batchMatchManager.OutputDMSFolder))
                    {
                        pMatchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrFailedSaveOutputFile);
                        return;
                    }
                }

                _batchMatchManager.TotalBatchCompareMarkups += compareItem.TotalMarkups;
                pMatchItem.SetProcessResult(true, null);
            }
        }

        /// <summary>
        /// The settings of one pair: in batch mode the batch markup choice, the output folder
        /// (or, without one, the folder of the document the markups go to) and the page number in
        /// the file suffix, so pairs from the same document do not write over each other.
        /// </summary>
        private IComparisonSettingsModel GetPairSettings(BatchPageMatchItem pMatchItem)
        {
            if (!IsBatchMode)
                return CurrentSettings;

            IComparisonSettingsModel settings = CurrentSettings.Clone();
            settings.MarkupApply = CurrentSettings.BatchMarkupApply;
            BatchSinglePageItem targetItem = settings.MarkupApply == MarkupApplyEnu.NewCopyDocA ? pMatchItem.CurrentRevPageItem : pMatchItem.NewRevPageItem;
            string outputFolder = _batchMatchManager.OutputFolder;
            if (string.IsNullOrEmpty(outputFolder))
                outputFolder = Path.GetDirectoryName(targetItem.Doc.FullFileName);
            settings.UseCustomSavePath = true;
            settings.CustomSavePath = outputFolder;
            settings.FileSuffix = "_p" + (targetItem.PageIndex + 1) + CurrentSettings.FileSuffix;
            return settings;
        }

        /// <summary>
        /// The result of one compared pair.
        /// </summary>
        private class BatchCompareDocsItem : ICompareDocsItem
        {
            public List<BBPointF> ManualAlignPointsA { get; set; }
            public List<BBPointF> ManualAlignPointsB { get; set; }
            public IPageRangeDocItem SubDocItemA { get; set; }
            public IPageRangeDocItem SubDocItemB { get; set; }
            public bool AbortedCompare { get; set; }
            public int TotalMarkups { get; set; }
            public Document DifferenceDoc { get; set; }
            public List<Document> DocsToAnnotate { get; set; }
        }

        /// <summary>
        /// Hands every call on to the compare service and notes what the engine made through it:
        /// the extracted difference document and the number of difference polygons added.
        /// </summary>
        private class CountingServiceAPI : ICompareDocsServiceAPI
        {
            private readonly ICompareDocsServiceAPI _inner;

            public CountingServiceAPI(ICompareDocsServiceAPI pInner)
            {
                _inner = pInner;
            }

            public int PolygonCount { get; private set; }

            public string ExtractedDocument { get; private set; }

            public IGraphics CreateGraphicsContext(int pWidth, int pHeight, float pScale) => _inner.CreateGraphicsContext(pWidth, pHeight, pScale);

            public IDrawable[] GetDrawables(string pFileName) => _inner.GetDrawables(pFileName);

            public IAnnotatable[] GetAnnotatables(string pFileName)
            {
                IAnnotatable[] annotatables = _inner.GetAnnotatables(pFileName);
                if (annotatables == null)
                    return null;

                var counting = new IAnnotatable[annotatables.Length];
                for (int i = 0; i < annotatables.Length; i++)
                {
                    counting[i] = new CountingAnnotatable(annotatables[i], this);
                }
                return counting;
            }

            public int GetPageCount(string pFileName) => _inner.GetPageCount(pFileName);

            public string[] GetOpenDocumentNames() => _inner.GetOpenDocumentNames();

            public IFileSource GetFileSource(string pFileName) => _inner.GetFileSource(pFileName);

            public bool CanOpen(string pFileName) => _inner.CanOpen(pFileName);

            public bool IsDirty(string pFileName) => _inner.IsDirty(pFileName);

            public bool IsNew(string pFileName) => _inner.IsNew(pFileName);

            public bool SaveFile(string pFileName) => _inner.SaveFile(pFileName);

            public bool SaveFileAs(string pFileName, string pTarget) => _inner.SaveFileAs(pFileName, pTarget);

            public bool OpenDocument(string pFileName) => _inner.OpenDocument(pFileName);

            public bool ActivateDocument(string pFileName) => _inner.ActivateDocument(pFileName);

            public string TryExtractPages(string pSource, string pDesiredDest, List<int> pIndicies)
            {
                ExtractedDocument = _inner.TryExtractPages(pSource, pDesiredDest, pIndicies);
                return ExtractedDocument;
            }

            public bool GetCanCommentNoDMS(string pFileName) => _inner.GetCanCommentNoDMS(pFileName);

            public bool DocumentHasStudioRemoteDocument(string pFileName) => _inner.DocumentHasStudioRemoteDocument(pFileName);

            public void Dispose()
            {
                _inner.Dispose();
            }

            private class CountingAnnotatable : IAnnotatable
            {
                private readonly IAnnotatable _inner;
                private readonly CountingServiceAPI _owner;

                public CountingAnnotatable(IAnnotatable pInner, CountingServiceAPI pOwner)
                {
                    _inner = pInner;
                    _owner = pOwner;
                }

                public BBPointF Offset => _inner.Offset;

                public float Height => _inner.Height;

                public float Width => _inner.Width;

                public int Rotation => _inner.Rotation;

                public BBPointF Normalize(float pX, float pY) => _inner.Normalize(pX, pY);

                public void AddPolygon(List<BBPointF> pPoints, Mirilix.Types.Core.Enums.AnnotationType pType, BBColor pFillColor, float pFillOpacity, string pSubject, bool pLocked)
                {
                    _inner.AddPolygon(pPoints, pType, pFillColor, pFillOpacity, pSubject, pLocked);
                    _owner.PolygonCount++;
                }
            }
        }
    }
}
