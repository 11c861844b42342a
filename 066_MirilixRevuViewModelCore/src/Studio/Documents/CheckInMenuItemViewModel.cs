/*
 * Menu entry that checks in the selected document items. The project view model decides whether
 * check-in is allowed and performs it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class CheckInMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public CheckInMenuItemViewModel(IStudioProjectViewModel pProject,
            IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrCheckin;
        public override string Icon => CoreLoc.Const.StrDmsCheckinImage;

        /// <summary>
        /// The tooltip reuses the label's translated string, so both show identical text.
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrCheckin;

        protected override bool OnCanExecute(object obj)
        {
            // The result of the project's check on the current selection is the only thing that
            // enables this entry.
            return Project.CanCheckIn(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            Project.CheckIn(GetSelectedProjectItems());
        }
    }
}
