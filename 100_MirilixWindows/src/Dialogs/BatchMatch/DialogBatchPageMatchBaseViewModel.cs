using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.DMS;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// First step of the batch compare, overlay and slip sheet wizard: the current and the revised
    /// files and how their pages are matched. OK matches the pages in the manager and closes only when
    /// the match succeeded; choosing a region closes the step with SelectingRegion set, so the wizard
    /// lets the user draw the region and shows the step again.
    /// </summary>
    public class DialogBatchPageMatchBaseViewModel : WindowViewModel
    {
        private readonly BatchOperationEnu _batchOperation;
        private readonly BatchMatchManager _batchMatchManager;
        private DropDownItem<BatchMatchTypeEnu> _selectedMatchType;
        private string _selectButtonText;

        public DialogBatchPageMatchBaseViewModel(BatchOperationEnu pBatchOperation, BatchMatchManager pBatchMatchManager, IWinDMSManager dmsManager)
        {
            _batchOperation = pBatchOperation;
            _batchMatchManager = pBatchMatchManager;

            CurrentFilesViewModel = new DualFileSelectorViewModel(RangeGroups.Default, pBatchOperation, dmsManager, Title);
            RevisedFilesViewModel = new DualFileSelectorViewModel(RangeGroups.Default, pBatchOperation, dmsManager, Title);
            CurrentFilesViewModel.SetSiblingViewModel(RevisedFilesViewModel);
            RevisedFilesViewModel.SetSiblingViewModel(CurrentFilesViewModel);
            CurrentFilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;
            RevisedFilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

            MatchTypes = new List<DropDownItem<BatchMatchTypeEnu>>
            {
                new DropDownItem<BatchMatchTypeEnu>(BatchMatchTypeEnu.FileName, CoreLoc.Translated.StrFileName),
                new DropDownItem<BatchMatchTypeEnu>(BatchMatchTypeEnu.PageLabel, CoreLoc.Translated.StrPageLabel),
                new DropDownItem<BatchMatchTypeEnu>(BatchMatchTypeEnu.PageRegion, CoreLoc.Translated.StrPageRegion),
                new DropDownItem<BatchMatchTypeEnu>(BatchMatchTypeEnu.ManualCorrelation, CoreLoc.Translated.StrManualCorrelation)
            };
            _selectedMatchType = MatchTypes[0];
            _selectButtonText = CoreLoc.Translated.StrSelectEllipsis;

            SelectRegionCommand = new RelayCommand<object>(e => SelectRegion(), e => IsRegionMatch);
        }

        public override string Title
        {
            get
            {
                switch (_batchOperation)
                {
                    case BatchOperationEnu.Compare:
                        return CoreLoc.Translated.StrBatchCompareDocuments;
                    case BatchOperationEnu.Overlay:
                        return CoreLoc.Translated.StrFeatureBatchOverlayPages;
                    default:
                        return CoreLoc.Translated.StrFeatureBatchSlipsheetPages;
                }
            }
        }

        public DualFileSelectorViewModel CurrentFilesViewModel { get; }

        public DualFileSelectorViewModel RevisedFilesViewModel { get; }

        public List<DropDownItem<BatchMatchTypeEnu>> MatchTypes { get; }

        public DropDownItem<BatchMatchTypeEnu> SelectedMatchType
        {
            get => _selectedMatchType;
            set
            {
                if (_selectedMatchType != value)
                {
                    _selectedMatchType = value;
                    RaisePropertyChanged(nameof(SelectedMatchType));
                    RaisePropertyChanged(nameof(IsRegionMatch));
                    SelectRegionCommand.RaiseCanExecuteChanged();
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Pages are matched by a region of the page text, which the user selects first
        /// </summary>
        public bool IsRegionMatch => _selectedMatchType?.Value == BatchMatchTypeEnu.PageRegion;

        public IBBCommand SelectRegionCommand { get; }

        /// <summary>
        /// The region button's text: select, or edit once a region is drawn
        /// </summary>
        public string SelectButtonText
        {
            get => _selectButtonText;
            set
            {
                if (_selectButtonText != value)
                {
                    _selectButtonText = value;
                    RaisePropertyChanged(nameof(SelectButtonText));
                }
            }
        }

        /// <summary>
        /// Set when the step closed to let the user draw the match region
        /// </summary>
        public bool SelectingRegion { get; set; }

        /// <summary>
        /// Set when the wizard must stop after this step, skipping the second one
        /// </summary>
        public bool ForceCancel { get; set; }

        /// <summary>
        /// The check-in token of the documents the manager checked out, handed back when the file lists close
        /// </summary>
        public DMSCheckInToken CheckinToken => _batchMatchManager.CheckInToken;

        protected override bool OnOkCanExecute(object arg)
        {
            return CurrentFilesViewModel.DocItems.Count > 0 && RevisedFilesViewModel.DocItems.Count > 0 && _selectedMatchType != null;
        }

        protected override void OnOkExecute(object arg)
        {
            _batchMatchManager.InitBatchMatchManager(CurrentFilesViewModel.DocItems.ToList(), RevisedFilesViewModel.DocItems.ToList(), _selectedMatchType.Value);

            if (!_batchMatchManager.ManageProgress())
                return;

            base.OnOkExecute(arg);
        }

        private void SelectRegion()
        {
            SelectingRegion = true;
            RequestClose(BBDialogResult.Cancel);
        }

        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
