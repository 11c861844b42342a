/*
 * View model for a file-selection dialog used by a header-and-footer batch operation. It wraps a
 * FileSelectorViewModel built from the active document, page and selected pages, and follows its
 * DocItems collection. OK is enabled only while at least one document is listed, and pressing it
 * first runs the zero-page check.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class DialogHeaderFooterFileSelectorViewModel : WindowViewModel
    {
        public FileSelectorViewModel FilesViewModel { get; }

        public DialogHeaderFooterFileSelectorViewModel(Document activeDocument, int activePage,
            List<int> selectedPages, PageRangeFlags allowedPageRanges, IWinDMSManager dmsManager)
        {
            // Title is read here, so the overridden Title getter supplies the localized text
            // passed to the file selector.
            FilesViewModel = new FileSelectorViewModel(activeDocument, activePage, 
                selectedPages, allowedPageRanges, BatchOperationEnu.CropPageSetup, dmsManager, Title, 
                null, null, true, false, true);
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;
        }

        private void DocItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ((Core.Utilities.Eventing.RelayCommand<object>)OkCommand).RaiseCanExecuteChanged();
        }

        public override string Title => CoreLoc.Translated.StrBatchColonHeaderAndFooter;

        protected override bool OnOkCanExecute(object arg)
        {
            return this.FilesViewModel.DocItems.Any();
        }

        protected override void OnOkExecute(object arg)
        {
            // When the check returns false, the base OK handling is skipped.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }

            base.OnOkExecute(arg);
        }
    }
}
