/*
 * Opens a copy of the project from the selected items. The selection is fetched fresh for the
 * enable check and for the action, and every decision is left to the project view model; the item
 * has no icon.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class OpenProjectCopyMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public OpenProjectCopyMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrOpenProjectCopy;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrOpenCurrentProjectCopy;

        protected override bool OnCanExecute(object obj)
        {
            var projectItemNodes = GetSelectedProjectItems();
            return Project.CanOpenProjectCopy(projectItemNodes);
        }

        /// <summary>
        /// The selection is read again rather than cached, so it reflects what is selected at the
        /// moment of execution.
        /// </summary>
        protected override void OnExecute(object obj)
        {
            var projectItemNodes = GetSelectedProjectItems();
            Project.OpenProjectCopy(projectItemNodes);
        }
    }
}
