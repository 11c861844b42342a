using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.PageRange;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.CompareDocuments;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using ICompareDocumentsViewModel = Mirilix.Revu.ViewModel.Core.Interfaces.ICompareDocumentsViewModel;
using LocResources = Mirilix.Core.Localization.Properties.Resources;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// View model for the compare documents dialog: two open or browsed documents with their page
    /// ranges, the comparison settings of the manager and an optional manual alignment (a window
    /// or three picked points on each document). OK runs the compare engine over the choices.
    /// </summary>
    public class CompareDocumentsViewModel : WindowViewModel, ICompareDocumentsViewModel
    {
        private const int ALIGN_POINT_COUNT = 3;

        private readonly Redline _redline;
        private readonly CompareDocsServiceAPI _serviceApi;
        private ICompareDocsPageRangeViewModel _docA;
        private ICompareDocsPageRangeViewModel _docB;
        private bool _doSplitScreen;
        private bool _useDimmer;
        private DropDownItem<MarkupApplyMode> _outputSelected;
        private BBRectangleF? _region;
        private BBPointF[] _pointsA;
        private BBPointF[] _pointsB;

        /// <summary>
        /// Shows the dialog over the open documents of pRedline and, on OK, compares them.
        /// </summary>
        public static void Show(Redline pRedline)
        {
            using (var serviceApi = new CompareDocsServiceAPI(pRedline.Documents, null, PDFFactory.Worker.GetActiveGraphicsFactory(),
                                                              pRedline.GetInvoker(), pRedline.DocumentsOnPromptPassword, null, null))
            {
                var viewModel = new CompareDocumentsViewModel(pRedline, serviceApi);
                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
                {
                    viewModel.Compare();
                }
            }
        }

        /// <summary>
        /// Shows the dialog with document A on the given active page or, when several pages are
        /// selected, on those pages as its custom range; on OK it compares them.
        /// </summary>
        public static void Show(Redline pRedline, int pActivePageIndex, List<int> pSelectedPages)
        {
            using (var serviceApi = new CompareDocsServiceAPI(pRedline.Documents, null, PDFFactory.Worker.GetActiveGraphicsFactory(),
                                                              pRedline.GetInvoker(), pRedline.DocumentsOnPromptPassword, null, null))
            {
                var viewModel = new CompareDocumentsViewModel(pRedline, serviceApi);
                viewModel.SelectPagesOfA(pActivePageIndex, pSelectedPages);
                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
                {
                    viewModel.Compare();
                }
            }
        }

        public CompareDocumentsViewModel(Redline pRedline, CompareDocsServiceAPI pServiceApi)
        {
            _redline = pRedline;
            _serviceApi = pServiceApi;

            string activeName = _redline.ActiveDocument?.FileName;
            int activePageIndex = _redline.ActiveDocumentView?.DocumentContext?.ActivePageIndex ?? 0;

            DocumentNames = new ObservableCollection<string>(_serviceApi.GetOpenDocumentNames());
            OutputOptions = new[]
            {
                new DropDownItem<MarkupApplyMode>(MarkupApplyMode.NewCopyOfA, CoreLoc.Translated.StrNewCopyOfDocumentA),
                new DropDownItem<MarkupApplyMode>(MarkupApplyMode.NewCopyOfB, CoreLoc.Translated.StrNewCopyOfDocumentB)
            };
            OutputSelected = OutputOptions.FirstOrDefault(o => (MarkupApplyEnu)o.Value == SettingsManager.Active.MarkupApply) ?? OutputOptions.First();

            // A starts on the active document and B on the next open one, when there is one.
            _docA = new CompareDocsPageRangeViewModel(_serviceApi, activePageIndex, activeName) { FileName = activeName };
            _docB = new CompareDocsPageRangeViewModel(_serviceApi, activePageIndex, activeName) { FileName = DocumentNames.FirstOrDefault(n => n != activeName) };

            BrowseInputFileACommand = new RelayCommand<object>(o => BrowseInputFile(DocA));
            BrowseInputFileBCommand = new RelayCommand<object>(o => BrowseInputFile(DocB));
            BrowseOutputFolderCommand = new RelayCommand<object>(BrowseOutputFolder);
            SelectWindowCommand = new RelayCommand<object>(SelectWindow);
            PickPointsCommand = new RelayCommand<object>(PickPoints);
            ClearCommand = new RelayCommand<object>(o => ClearAlignment(), o => IsAligned);
            AdvancedCommand = new RelayCommand<object>(ShowAdvanced);
        }

        #region Properties

        public override string Title => CoreLoc.Translated.StrCompareDocuments;

        public ICompareDocsPageRangeViewModel DocA
        {
            get { return _docA; }
            set
            {
                if (_docA != value)
                {
                    _docA = value;
                    RaisePropertyChanged(nameof(DocA));
                }
            }
        }

        public ICompareDocsPageRangeViewModel DocB
        {
            get { return _docB; }
            set
            {
                if (_docB != value)
                {
                    _docB = value;
                    RaisePropertyChanged(nameof(DocB));
                }
            }
        }

        public bool DoSplitScreen
        {
            get { return _doSplitScreen; }
            set
            {
                if (_doSplitScreen != value)
                {
                    _doSplitScreen = value;
                    RaisePropertyChanged(nameof(DoSplitScreen));
                }
            }
        }

        public bool UseDimmer
        {
            get { return _useDimmer; }
            set
            {
                if (_useDimmer != value)
                {
                    _useDimmer = value;
                    RaisePropertyChanged(nameof(UseDimmer));
                }
            }
        }

        public ObservableCollection<string> DocumentNames { get; }

        public IEnumerable<DropDownItem<MarkupApplyMode>> OutputOptions { get; }

        /// <summary>
        /// The output choice is written through to the active settings, which the engine reads.
        /// </summary>
        public DropDownItem<MarkupApplyMode> OutputSelected
        {
            get { return _outputSelected; }
            set
            {
                if (value != null && _outputSelected != value)
                {
                    _outputSelected = value;
                    SettingsManager.Active.MarkupApply = (MarkupApplyEnu)value.Value;
                    RaisePropertyChanged(nameof(OutputSelected));
                }
            }
        }

        public IComparisonSettingsManager SettingsManager => Revu.Application.ComparisonSettingsManager;

        /// <summary>
        /// True when a window or points were chosen for the manual alignment.
        /// </summary>
        public bool IsAligned => _region.HasValue || _pointsA != null;

        #endregion Properties

        #region Commands

        public IBBCommand BrowseInputFileACommand { get; }
        public IBBCommand BrowseInputFileBCommand { get; }
        public IBBCommand BrowseOutputFolderCommand { get; }
        public IBBCommand SelectWindowCommand { get; }
        public IBBCommand PickPointsCommand { get; }
        public IBBCommand ClearCommand { get; }
        public IBBCommand AdvancedCommand { get; }

        #endregion Commands

        #region Labels

        public string LabelDocument => CoreLoc.Translated.StrDocumentColon;
        public string LabelDocumentA => CoreLoc.Translated.StrCompareDocumentA;
        public string LabelDocumentB => CoreLoc.Translated.StrCompareDocumentB;
        public string LabelOutput => CoreLoc.Translated.StrOutput;
        public string LabelApplyTo => CoreLoc.Translated.StrApplyToColon;
        public string LabelManualAlign => CoreLoc.Translated.StrManualAlignmentColon;
        public string LabelSelectWindow => CoreLoc.Translated.StrSelectWindow;
        public string LabelPickPoints => LocResources.StrPickPoints;
        public string LabelClear => CoreLoc.Translated.StrClear;
        public string LabelRemeberSelection => CoreLoc.Translated.StrRememberSelection;
        public string LabelOtherOptions => CoreLoc.Translated.StrOtherOptionsColon;
        public string LabelSplitScreen => LocResources.StrSplitscreenViewsynchronize;
        public string LabelTurnOnDim => LocResources.StrTurnOnDimmer;
        public string LabelComparisonType => CoreLoc.Translated.StrComparisonTypeColon;
        public string LabelAdvanced => CoreLoc.Translated.StrAdvancedEllipses;

        #endregion Labels

        protected override bool OnOkCanExecute(object arg)
        {
            return !string.IsNullOrEmpty(DocA?.FileName) && !string.IsNullOrEmpty(DocB?.FileName);
        }

        private void BrowseInputFile(ICompareDocsPageRangeViewModel pDoc)
        {
            var result = DialogService.ShowOpenFile(null, Path.GetDirectoryName(pDoc.FileName), new[] { new FileDialogFilter("PDF", "pdf") });
            if (result.Result == BBDialogResult.OK && result.Paths != null && result.Paths.Length > 0)
            {
                pDoc.FileName = result.Paths[0];
                ClearAlignment();
            }
        }

        private void BrowseOutputFolder(object pArg)
        {
            var result = DialogService.ShowOpenFolder(CoreLoc.Translated.StrSelectFolder, SettingsManager.Active.CustomSavePath);
            if (result.Result == BBDialogResult.OK && result.Paths != null && result.Paths.Length > 0)
            {
                SettingsManager.Active.CustomSavePath = result.Paths[0];
            }
        }

        /// <summary>
        /// The window is drawn on the active document; the compare applies it to both documents.
        /// </summary>
        private void SelectWindow(object pArg)
        {
            if (_redline.GetRectangle(false, out Page page, out BBRectangleF rectangle) && page != null)
            {
                _pointsA = null;
                _pointsB = null;
                _region = rectangle;
                RaisePropertyChanged(nameof(IsAligned));
            }
        }

        /// <summary>
        /// Three points are picked on document A, then the same three on document B.
        /// </summary>
        private void PickPoints(object pArg)
        {
            if (_serviceApi.ActivateDocument(DocA.FileName) && _redline.GetPoints(ALIGN_POINT_COUNT, true, out Page pageA, out BBPointF[] pointsA) && pageA != null &&
                _serviceApi.ActivateDocument(DocB.FileName) && _redline.GetPoints(ALIGN_POINT_COUNT, true, out Page pageB, out BBPointF[] pointsB) && pageB != null)
            {
                _region = null;
                _pointsA = pointsA;
                _pointsB = pointsB;
                RaisePropertyChanged(nameof(IsAligned));
            }
        }

        /// <summary>
        /// Starts document A on the zero-based active page; two or more zero-based selected pages
        /// become its custom range, written one-based.
        /// </summary>
        private void SelectPagesOfA(int pActivePageIndex, List<int> pSelectedPages)
        {
            if (pActivePageIndex >= 0)
            {
                DocA.SetCurrentPageByIndex(pActivePageIndex);
            }
            if (pSelectedPages != null && pSelectedPages.Count > 1)
            {
                DocA.PageRangeSelected = DocA.PageRangeOptions.ElementAtOrDefault(2);
                DocA.CustomLabel = string.Join(",", pSelectedPages.Select(p => (p + 1).ToString()));
            }
        }

        private void ClearAlignment()
        {
            _region = null;
            _pointsA = null;
            _pointsB = null;
            RaisePropertyChanged(nameof(IsAligned));
        }

        private void ShowAdvanced(object pArg)
        {
            DialogService.ShowModal(new CompareDocumentsSettingsViewModel());
        }

        /// <summary>
        /// The page ranges follow each side's choice: all pages, the current page or the custom
        /// one-based text.
        /// </summary>
        private static List<int> GetPageRange(ICompareDocsPageRangeViewModel pDoc)
        {
            var options = pDoc.PageRangeOptions.ToArray();
            if (pDoc.PageRangeSelected == options.ElementAtOrDefault(1))
            {
                return new List<int> { pDoc.CurrentPage - 1 };
            }
            if (pDoc.PageRangeSelected == options.ElementAtOrDefault(2))
            {
                return CompareDocsParsePageRange.GetListFromPageRange(pDoc.CustomLabel);
            }
            return Enumerable.Range(0, pDoc.PageCount).ToList();
        }

        private void Compare()
        {
            var engine = new CompareDocumentsEngine(_serviceApi, new PageRasterizer(_serviceApi), new HistogramClouder(new RightHug(), new IslandChecker()),
                                                    new CompareDocsExternalFeatureProvider(_redline), _redline.UnitsManager);
            try
            {
                engine.CompareDocuments(DocA.FileName, GetPageRange(DocA), DocB.FileName, GetPageRange(DocB), SettingsManager.Active, System.Threading.CancellationToken.None,
                                        _region, _region.HasValue, _pointsA, _pointsB, DoSplitScreen, UseDimmer);
            }
            catch (Exception ex) when (ex is CompareDocumentsException || ex is InvalidOperationException)
            {
                DialogService.ShowAlert(CoreLoc.Translated.StrCompareDocuments, ex.Message, AlertButtons.Ok, AlertIcons.Error);
            }
        }
    }
}
