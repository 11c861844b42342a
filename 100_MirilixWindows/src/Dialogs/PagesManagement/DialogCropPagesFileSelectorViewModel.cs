/*
 * Wraps a file selector for the batch crop and page setup operation and keeps the dialog's OK
 * button enabled only while the selector's document list holds at least one item. The constructor
 * builds the selector and subscribes to changes in that list, so OK re-queries its state as files
 * are added or removed. When OK is pressed, files with zero pages are checked first, and the
 * dialog closes only if that check passes.
 */
using DradeZa;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using System.Linq;
using Mirilix.Types.Core.Enums;
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class DialogCropPagesFileSelectorViewModel : WindowViewModel
    {
        public FileSelectorViewModel FilesViewModel { get; }

        public DialogCropPagesFileSelectorViewModel(Document activeDocument, int activePage, List<int> selectedPages, PageRangeFlags allowedPageRanges, DMS.IWinDMSManager dmsManager)
        {
            FilesViewModel = new FileSelectorViewModel(activeDocument, activePage, selectedPages, allowedPageRanges, BatchOperationEnu.CropPageSetup, dmsManager, Title);
            // Without this subscription the OK button would keep its first enabled state after
            // files are added or removed.
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;
        }

        void DocItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        public override string Title
        {
            get
            {
                return CoreLoc.Translated.StrBatchCropAndPageSetup;
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return FilesViewModel.DocItems.Any();
        }

        protected override void OnOkExecute(object arg)
        {
            // A false result keeps the dialog open, because base OK is skipped.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }
            base.OnOkExecute(arg);
        }
    }
}
