/*
 * Holds working copies of the batch summary options, seeded from the manager's Configuration in
 * the constructor and written back to it only when OK executes, so cancelling leaves the
 * configuration untouched. Page size is shown as a list of localized names whose positions stand
 * for the integer PageSize value: the constructor turns the stored index into a name, and
 * OnOkExecute turns the selected name back into an index. Whether page size and hyperlinks can be
 * edited is decided once, at construction, from the export-as-print and template flags. Each
 * option setter raises a change notification only when the value actually changes.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    internal class BatchSummaryOptionsPageViewModel : WindowViewModel
    {
        #region Private Fields

        private readonly BatchSummaryManager _batchSummaryManager;
        private string _selectedPageSizeItem;
        private bool _isPortrait;
        private bool _includeTotals;
        private bool _includeReplies;
        private bool _includeHyperlinks;
        private bool _captureMediaAddendum;
        private bool _attachMediaAsLinkedFiles;
        private bool _isPageSizeEnabled;

        #endregion
        #region Constructor

        public BatchSummaryOptionsPageViewModel(BatchSummaryManager pBatchSummaryManager, bool pIsExportAsPrint, bool pIsTemplateSelected, bool pIsIncludeHyperlinksEnabled)
        {
            _batchSummaryManager = pBatchSummaryManager;

            // Page size is editable when exporting as print or when no template is selected. For
            // example, print false with a template selected gives false || false, so the page size
            // control is disabled.
            _isPageSizeEnabled = pIsExportAsPrint || !pIsTemplateSelected;

            // This must run after _batchSummaryManager is assigned, because InitPageSizes reads
            // Configuration.PageSize through it.
            InitPageSizes();

            _isPortrait = pBatchSummaryManager.Configuration.Orientation == BatchSummaryConstants.PaperOrientation.Portrait;
            _includeTotals = pBatchSummaryManager.Configuration.IncludeTotals;
            _includeReplies = pBatchSummaryManager.Configuration.IncludeReplies;
            // When exporting as print, the hyperlink option is disabled even if the caller allowed
            // it.
            IsIncludeHyperlinksEnabled = pIsIncludeHyperlinksEnabled && !pIsExportAsPrint;
            // In print mode the saved CreateHyperlinks value is overridden to false. OnOkExecute
            // then writes that false back to the configuration.
            _includeHyperlinks = pBatchSummaryManager.Configuration.CreateHyperlinks && !pIsExportAsPrint;
            _captureMediaAddendum = pBatchSummaryManager.Configuration.IncludeMedia;
            _attachMediaAsLinkedFiles = pBatchSummaryManager.Configuration.AttachMedia;
        }

        private void InitPageSizes()
        {
            // The order of these Add calls defines how stored PageSize indexes map to names. Index
            // 0 is Letter and index 4 is A4, so reordering the list changes which size a saved
            // index selects.
            PageSizeItems = new List<string>();
            PageSizeItems.Add(CoreLoc.Regional.StrLetter);
            PageSizeItems.Add(CoreLoc.Regional.StrTabloid);
            PageSizeItems.Add(CoreLoc.Regional.StrLegal);
            PageSizeItems.Add(CoreLoc.Regional.StrExecutive);
            PageSizeItems.Add(CoreLoc.Regional.StrA4);
            PageSizeItems.Add(CoreLoc.Regional.StrA3);

            // A stored PageSize outside 0 to 5 makes the List indexer throw
            // ArgumentOutOfRangeException during construction.
            _selectedPageSizeItem = PageSizeItems[_batchSummaryManager.Configuration.PageSize];
        }


        #endregion

        #region Public Interface

        public override string Title => CoreLoc.Translated.StrSummaryOptions;

        protected override void OnOkExecute(object arg)
        {
            // IndexOf returns -1 when the selected name is not in the list, for example when it is
            // null, and that -1 is stored as the PageSize.
            _batchSummaryManager.Configuration.PageSize = PageSizeItems.IndexOf(SelectedPageSizeItem);
            // The boolean is mapped back to the orientation enum, so any value other than Portrait
            // becomes Landscape.
            _batchSummaryManager.Configuration.Orientation = IsPortrait ? BatchSummaryConstants.PaperOrientation.Portrait : BatchSummaryConstants.PaperOrientation.Landscape;
            _batchSummaryManager.Configuration.IncludeTotals = IncludeTotals;
            _batchSummaryManager.Configuration.IncludeReplies = IncludeReplies;
            _batchSummaryManager.Configuration.CreateHyperlinks = IncludeHyperlinks;
            _batchSummaryManager.Configuration.IncludeMedia = CaptureMediaAddendum;
            _batchSummaryManager.Configuration.AttachMedia = AttachMediaAsLinkedFiles;

            // All configuration fields are updated before the base OK handling runs.
            base.OnOkExecute(arg);
        }
        #endregion

        #region Public Properties  
        /// <summary>
        /// The setter is public. Replacing the list after construction changes the name-to-index
        /// mapping that OnOkExecute uses.
        /// </summary>
        public List<string> PageSizeItems { get; set; }

        public string SelectedPageSizeItem
        {
            get { return _selectedPageSizeItem; }
            set
            {
                // The equality check suppresses redundant PropertyChanged events. The other option
                // setters follow the same pattern.
                if (_selectedPageSizeItem != value)
                {
                    _selectedPageSizeItem = value;
                    RaisePropertyChanged(nameof(SelectedPageSizeItem));
                }
            }
        }

        public bool IsPortrait
        {
            get { return _isPortrait; }
            set
            {
                if (_isPortrait != value)
                {
                    _isPortrait = value;
                    RaisePropertyChanged(nameof(IsPortrait));
                }
            }
        }

        public bool IncludeTotals
        {
            get { return _includeTotals; }
            set
            {
                if (_includeTotals != value)
                {
                    _includeTotals = value;
                    RaisePropertyChanged(nameof(IncludeTotals));
                }
            }
        }

        public bool IncludeReplies
        {
            get { return _includeReplies; }
            set
            {
                if (_includeReplies != value)
                {
                    _includeReplies = value;
                    RaisePropertyChanged(nameof(IncludeReplies));
                }
            }
        }

        /// <summary>
        /// This is get-only and fixed in the constructor, so it cannot change while the dialog is
        /// open.
        /// </summary>
        public bool IsIncludeHyperlinksEnabled { get; }

        public bool IncludeHyperlinks
        {
            get { return _includeHyperlinks; }
            set
            {
                if (_includeHyperlinks != value)
                {
                    _includeHyperlinks = value;
                    RaisePropertyChanged(nameof(IncludeHyperlinks));
                }
            }
        }

        public bool CaptureMediaAddendum
        {
            get { return _captureMediaAddendum; }
            set
            {
                if (_captureMediaAddendum != value)
                {
                    _captureMediaAddendum = value;
                    RaisePropertyChanged(nameof(CaptureMediaAddendum));
                }
            }
        }

        public bool AttachMediaAsLinkedFiles
        {
            get { return _attachMediaAsLinkedFiles; }
            set
            {
                if (_attachMediaAsLinkedFiles != value)
                {
                    _attachMediaAsLinkedFiles = value;
                    RaisePropertyChanged(nameof(AttachMediaAsLinkedFiles));
                }
            }
        }

        /// <summary>
        /// Unlike the option properties, this flag is never written to the configuration. It only
        /// controls whether the page size UI can be used.
        /// </summary>
        public bool IsPageSizeEnabled
        {
            get { return _isPageSizeEnabled; }
            set
            {
                if (_isPageSizeEnabled != value)
                {
                    _isPageSizeEnabled = value;
                    RaisePropertyChanged(nameof(IsPageSizeEnabled));
                }
            }
        }
        #endregion
    }
}
