/*
 * Menu entry that sends the currently selected document items to a new session. The project view
 * model both decides whether this is allowed and performs it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class AddToNewSessionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public AddToNewSessionMenuItemViewModel(IStudioProjectViewModel pProject,
            IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        /// <summary>
        /// The label joins a translated phrase with a region-specific ellipsis, so both parts
        /// follow the active localization.
        /// </summary>
        public override string Text => CoreLoc.Translated.StrAddToNewSession + CoreLoc.Regional.StrEllipsis;
        public override string Icon => CoreLoc.Const.StrStudioSessionCreateImage;

        public override string ToolTip => CoreLoc.Translated.StrAddCurrentFileToNewSession;

        /// <summary>
        /// The selection is fetched on each call, so the enabled state follows the current
        /// selection.
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            return Project.CanAddFilesToNewSession(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            // Reads the selection again instead of reusing the one passed to the check in
            // OnCanExecute.
            Project.AddFilesToNewSession(GetSelectedProjectItems());
        }
    }
}
