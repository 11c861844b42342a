/*
 * Opens the selected project items. The selection is fetched on every enable check and again at
 * execution, and is handed unchanged to the project view model, which decides whether it can be
 * opened and opens it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class OpenFileMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public OpenFileMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrOpen;

        public override string Icon => CoreLoc.Const.StrFileOpenImage;

        public override string ToolTip => CoreLoc.Translated.StrOpenTheFile;

        protected override bool OnCanExecute(object obj)
        {
            var projectItemNodes = GetSelectedProjectItems();
            return Project.CanOpen(projectItemNodes);
        }

        protected override void OnExecute(object obj)
        {
            var projectItemNodes = GetSelectedProjectItems();
            // Execution goes to the project's OpenProjectFileFromOutside, not to a method named to
            // match the CanOpen check.
            Project.OpenProjectFileFromOutside(projectItemNodes);
        }
    }
}
