/*
 * Provides a menu item that uploads files into the folder currently selected in a project's
 * document view. The item is enabled only when the selection context's current folder is a
 * DirectoryViewModel and the project allows uploads to that folder's node. Executing it passes
 * that node to the project's upload routine.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class UploadFilesActionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UploadFilesActionMenuItemViewModel(IStudioProjectViewModel pProject,
                                                  IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
            AddProjectIsOnlineChangedHandler();
            AddProjectRefreshExecutedHandler();
        }

        /// <summary>
        /// The menu text ends in the regional ellipsis, but the tooltip does not.
        /// </summary>
        public override string Text => CoreLoc.Translated.StrUploadFiles + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrStudioUploadFileImage;

        public override string ToolTip => CoreLoc.Translated.StrUploadFiles;

        public override bool IsVisibleWhenDisabled => true;

        protected override bool OnCanExecute(object obj)
        {
            // This returns false when there is no context, no current folder, or a folder of
            // another type. The project is asked only after those checks pass.
            return SelectionContext?.CurrentFolder is DirectoryViewModel
                   folder && Project.CanUploadFiles(folder
                       .FolderNode);
        }

        protected override void OnExecute(object obj)
        {
            // This repeats the type check from OnCanExecute, so a missing or non-directory folder
            // ends quietly.
            if (!(SelectionContext?.CurrentFolder is DirectoryViewModel folder))
                return;
            Project.UploadFiles(folder.FolderNode);
        }
    }
}
