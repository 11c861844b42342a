/*
 * Creates a new folder from a context menu. Both the enable check and the action find the target
 * through GetContextFolder(true). The project view model then decides whether a folder may be
 * added there and adds it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class NewFolderMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public NewFolderMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrNewFolder + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrAddFolderImage;

        public override string ToolTip => CoreLoc.Translated.StrCreateANewFolderWithinTheCurrentFolder;

        /// <summary>
        /// The item is enabled only when a context folder resolves and the project accepts a new
        /// folder in it. A null folder short-circuits before the project is asked.
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            return folderNode != null &&
                Project.CanAddNewFolder(folderNode);
        }

        protected override void OnExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            if (folderNode != null)
            {
                Project.AddNewFolder(folderNode);
            }
        }
    }
}
