using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// ViewModel of the change-protection window: applies one of the sensitivity labels the
    /// protected-documents service offers to the chosen files (the active one, or a batch).
    /// </summary>
    public class DialogChangeProtectionViewModel : WindowViewModel
    {
        private const string KEY_PROTECTION_MULTI_MOD_MSG = "ProtectionMultiModMsg";
        private readonly string CATEGORY_NAME = "Change Protection";

        private string _selectedLabel;

        public FileSelectorViewModel FilesViewModel { get; private set; }

        public DialogChangeProtectionViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default
                , BatchOperationEnu.NotUsed, dmsManager, Title, null, new ChangeProtectionFileValidator(), true, false, true);
            FilesViewModel.DocItems.CollectionChanged += (sender, e) => OkCommand.RaiseCanExecuteChanged();

            Labels = new ObservableCollection<string>();
        }

        /// <summary>
        /// The sensitivity labels the protected-documents service offers.
        /// </summary>
        public ObservableCollection<string> Labels { get; }

        public string SelectedLabel
        {
            get => _selectedLabel;
            set
            {
                if (_selectedLabel != value)
                {
                    _selectedLabel = value;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Reads the labels the service offers. With none there is nothing to apply and the window
        /// is not shown; without a document it goes on only in batch mode.
        /// </summary>
        public bool Init(Document pDoc, bool pBatch)
        {
            Labels.Clear();
            foreach (string label in Revu.Application.ProtectedDocuments.GetLabels())
            {
                Labels.Add(label);
            }

            if (Labels.Count == 0)
            {
                return false;
            }

            SelectedLabel = Labels[0];
            return pDoc != null || pBatch;
        }

        /// <summary>
        /// Whether the protection of a document may be changed: the service must grant the right.
        /// </summary>
        public static bool CanChangeProtection(Document pDocument, IShowMessage messageManager)
        {
            if (Redline.Core == null || pDocument == null)
            {
                return false;
            }

            var fileValidator = new ChangeProtectionFileValidator();
            if (!fileValidator.Validate(pDocument))
            {
                messageManager.DoWarningMessage(fileValidator.ErrorMessage);
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        protected override bool OnOkCanExecute(object arg)
        {
            return !string.IsNullOrEmpty(SelectedLabel) && FilesViewModel.DocItems.Count > 0;
        }

        /// <inheritdoc />
        protected override void OnOkExecute(object arg)
        {
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }

            if (!FilesViewModel.PromptForSaveMultipleFiles(KEY_PROTECTION_MULTI_MOD_MSG))
            {
                return;
            }

            var checkInToken = FilesViewModel.PromptForCheckInMessage();

            // A failure is reported per file and the loop goes on with the rest.
            foreach (IPageRangeDocItem docItem in FilesViewModel.DocItems)
            {
                Document doc = docItem.Document;
                if (!Revu.Application.ProtectedDocuments.SetLabel(doc, SelectedLabel))
                {
                    PDFUtil.Report.Err(CATEGORY_NAME, string.Format(CoreLoc.Translated.ErrChangeSecurityErrorFmt, doc.BaseFileName));
                }
            }

            FilesViewModel.Close(true, checkInToken, APreferences.Keg.DocumentSaveMode);
            base.OnOkExecute(arg);
        }

        /// <inheritdoc/>
        protected override void OnCancelExecute(object arg)
        {
            FilesViewModel.Close(false, null, Document.SaveTypeEnum.FinalizedCopy);
            base.OnCancelExecute(arg);
        }

        public override string Title => CoreLoc.Const.StrMIP;
    }

    /// <summary>
    /// Takes only files whose protection the protected-documents service lets the user change.
    /// </summary>
    internal class ChangeProtectionFileValidator : IFileValidator
    {
        public string ErrorMessage { get; protected set; }

        /// <inheritdoc />
        public bool Validate(Document pDoc)
        {
            if (pDoc is null)
            {
                return false;
            }

            if (!Revu.Application.ProtectedDocuments.CanChangeProtection(pDoc))
            {
                ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                return false;
            }

            return true;
        }
    }
}
