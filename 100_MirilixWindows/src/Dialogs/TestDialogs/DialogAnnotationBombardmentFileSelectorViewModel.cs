using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// The files a markup bombardment run works on. The list starts empty; OK needs at least one file
    /// and no file without pages.
    /// </summary>
    public class DialogAnnotationBombardmentFileSelectorViewModel : WindowViewModel
    {
        public DialogAnnotationBombardmentFileSelectorViewModel(IWinDMSManager dmsManager)
        {
            FilesViewModel = new FileSelectorViewModel(null, 0, null, RangeGroups.Default, BatchOperationEnu.NotUsed, dmsManager, Title);
            FilesViewModel.DocItems.CollectionChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();
        }

        public FileSelectorViewModel FilesViewModel { get; }

        public override string Title => CoreLoc.Translated.StrFiles;

        protected override bool OnOkCanExecute(object arg)
        {
            return FilesViewModel.DocItems.Any();
        }

        protected override void OnOkExecute(object arg)
        {
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }
            base.OnOkExecute(arg);
        }
    }
}
