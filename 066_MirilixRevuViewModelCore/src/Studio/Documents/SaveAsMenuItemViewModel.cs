/*
 * Save As command that passes the current selection, of any size, to the project view model. The
 * project decides whether saving is possible and carries it out.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class SaveAsMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public SaveAsMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrSaveAsEllipsis1;

        public override string Icon => CoreLoc.Const.StrFileSaveAsImage;

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            var projectItemNodes = GetSelectedProjectItems();
            return Project.CanSaveAs(projectItemNodes);
        }

        protected override void OnExecute(object obj)
        {
            // The selection is fetched again here, so the items saved are those selected when the
            // command runs, not when it was last enabled.
            var projectItemNodes = GetSelectedProjectItems();
            Project.SaveAs(projectItemNodes);
        }
    }
}
