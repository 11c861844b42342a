using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Support.Batch;
using Mirilix.Framework.Support.ReduceFileSize;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The reduce file size dialog: the files picked in the file selector are reduced with one of
    /// the saved option sets, each saved in place; the summary of sizes is shown afterwards.
    /// </summary>
    public class DialogReduceFileSizeSimpleViewModel : WindowViewModel
    {
        private readonly ReduceFileSizeOptionsManager _optionsManager;
        private ReduceFileSizeController _controller;
        private List<BatchDocumentItem> _batchDocumentItems;
        private string _selectedOptionsName;

        public DialogReduceFileSizeSimpleViewModel(ReduceFileSizeOptionsManager pOptionsManager, Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
        {
            _optionsManager = pOptionsManager;
            OptionsNames = new ObservableCollection<string>(_optionsManager.OptionsNames);
            _selectedOptionsName = OptionsNames.FirstOrDefault();

            FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, BatchOperationEnu.ReduceFileSize, dmsManager, Title);
            FilesViewModel.DocItems.CollectionChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();

            CleanupClosingCommand = new RelayCommand<object>(e =>
            {
                FilesViewModel.Close(false);
                RequestClose(BBDialogResult.Cancel);
            });
        }

        public override string Title => CoreLoc.Translated.StrFeatureBatchReduceFileSize;

        public FileSelectorViewModel FilesViewModel { get; }

        /// <summary>The names of the saved option sets.</summary>
        public ObservableCollection<string> OptionsNames { get; }

        /// <summary>The option set the files are reduced with.</summary>
        public string SelectedOptionsName
        {
            get { return _selectedOptionsName; }
            set
            {
                if (_selectedOptionsName != value)
                {
                    _selectedOptionsName = value;
                    RaisePropertyChanged(nameof(SelectedOptionsName));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IBBCommand CleanupClosingCommand { get; }

        protected override bool OnOkCanExecute(object arg)
        {
            return FilesViewModel.DocItems.Count > 0 && !string.IsNullOrEmpty(SelectedOptionsName);
        }

        /// <summary>
        /// Reduces the listed files as one batch (no single document is given to the controller,
        /// so each file is analysed in turn before it is reduced and saved), then releases the
        /// files the selector opened.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
                return;

            _batchDocumentItems = FilesViewModel.DocItems.Select(item => new BatchDocumentItem(item.Document)).ToList();
            _controller = new ReduceFileSizeController(_optionsManager);
            _controller.InitSummaryCollections();

            bool ran = false;
            try
            {
                if (_controller.Init(FilesViewModel.TempDocuments, null, () => _batchDocumentItems))
                {
                    ReduceFileSizeOptions options = _optionsManager.GetOptions(SelectedOptionsName);
                    if (options != null)
                        _controller.SetOptions(options);

                    ran = _controller.DuplicatedBatchRunProcessInit() && _controller.SetupProgress(ProgressType.BatchReducing);
                }
            }
            finally
            {
                _controller.CleanUp();
                FilesViewModel.Close(false, _controller.CheckInToken);
            }

            if (ran)
                base.OnOkExecute(arg);
            else
                RequestClose(BBDialogResult.Cancel);
        }

        /// <summary>
        /// Shows the sizes before and after, and any message, of each file of the last run.
        /// </summary>
        public void ShowSummary(Control pParent)
        {
            if (_controller == null)
                return;

            using (var dialog = new DialogRichTextBox(Title, _controller.GetSummaryString(), true) { Size = new System.Drawing.Size(600, 400) })
            {
                dialog.ShowDialog(pParent);
            }
        }
    }
}
