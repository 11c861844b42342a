/*
 * Exposes a menu command that opens one selected document for offline editing. It uses the same
 * single-item guard as the download command and passes that item to the project with a fixed true
 * flag.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class EditOfflineMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public EditOfflineMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext) : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrEditOffline;

        /// <summary>
        /// The icon is a literal resource key, not a CoreLoc constant.
        /// </summary>
        public override string Icon => "StudioRogueImage";

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            var items = GetSelectedProjectItems();
            // A null selection, or any selection count other than 1, disables the command.
            if (items == null || items.Count != 1)
                return false;
            return Project.CanEditOffline(items[0]);
        }

        protected override void OnExecute(object obj)
        {
            var items = GetSelectedProjectItems();
            // The guard repeats here, so a bad selection makes execution return silently rather
            // than fail on items[0].
            if (items == null || items.Count != 1)
                return;
            Project.EditOffline(items[0], true);
        }
    }
}
