/*
 * Lists the checked-out files of one project folder and offers two commands: undo the checkout of
 * chosen file nodes, and refresh. Both commands delegate to the owning project view model. Refresh
 * reloads the project and then re-reads the folder's checked-out files into Files, and the Files
 * setter keeps the undo button disabled whenever that list is empty. Undo asks for confirmation,
 * undoes each node in turn and then runs the refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class CheckoutReviewViewModel : AStudioBaseViewModel
    {
        private List<IStudioProjectFile> _files;
        private bool _undoCheckoutButtonEnabled;

        /// <summary>
        /// The file list is loaded from the folder once here, and after that only by the refresh
        /// command. The undo button starts disabled, and no code shown here enables it.
        /// </summary>
        public CheckoutReviewViewModel(StudioProjectViewModel pViewModel, ProjectFolderNode pCurrentNode) :
            base(pViewModel.StudioViewModel)
        {
            ProjectViewModel = pViewModel;
            CurrentFolderNode = pCurrentNode;
            _undoCheckoutButtonEnabled = false;
            Files = pCurrentNode.ProjectFolder.GetCheckedOutFiles();
            UndoCheckoutCommand = new RelayCommandAsync<object>(UndoCheckoutCommandExecute,
                UndoCheckoutCommandCanExecute);
            RefreshCommand = new RelayCommandAsync<object>(RefreshCommandExecute,
                RefreshCommandCanExecute);
        }

        public IAsyncCommand UndoCheckoutCommand { get; private set; }
        public IAsyncCommand RefreshCommand { get; private set; }
        public StudioProjectViewModel ProjectViewModel { get; set; }

        public List<IStudioProjectFile> Files
        {
            get => _files;
            // The setter can only disable the button: an empty list turns it off, and a non-empty
            // list leaves it as it was.
            set
            {
                _files = value;
                if (_files.Count == 0)
                {
                    UndoCheckoutButtonEnabled = false;
                }
                NotifyPropertyChanged("Files");
            }
        }

        public bool UndoCheckoutButtonEnabled
        {
            get => _undoCheckoutButtonEnabled;
            set
            {
                _undoCheckoutButtonEnabled = value;
                NotifyPropertyChanged("UndoCheckoutButtonEnabled");
            }
        }

        public ProjectFolderNode CurrentFolderNode { get; }

        /// <summary>
        /// Works only when the parameter is a sequence of file nodes; anything else returns without
        /// prompting the user.
        /// </summary>
        private async Task UndoCheckoutCommandExecute(object pObject)
        {
            if (!(pObject is IEnumerable<IProjectFileNode> args))
            {
                return;
            }

            // Nothing is undone unless the user confirms the warning that modifications will be
            // lost.
            if (!await ProjectViewModel.DialogService.PresentShowAgainDialog(
                CoreLoc.Translated.StrUndoCheckout,
                CoreLoc.Translated.StrWarnModificationsWillBeLost, DialogMessageEnum.None))
            {
                return;
            }

            var fileNodes = pObject as IEnumerable<IProjectFileNode>;

            foreach (var fNode in fileNodes)
            {
                // Nodes are undone one after another, each awaited before the next one starts.
                await ProjectViewModel.UndoCheckoutFileCommand.ExecuteAsync(fNode, false);
            }

            //we do not want a UI refresh after performing UndoCheckout, because it is an asynchronous call that has the potential to be performed after the window closes.
            await RefreshCommand.ExecuteAsync(null, false);
            UndoCheckoutButtonEnabled = false;
        }

        /// <summary>
        /// Enabled only while the folder has checked-out files.
        /// </summary>
        private bool UndoCheckoutCommandCanExecute(object pObject)
        {
            return Files.Count > 0;
        }

        public bool ContainsFilesLockedByOthers(List<IStudioProjectFile> pFiles)
        {
            // Returns true when at least one file's lock owner differs from the current studio
            // user's id. An empty list gives false.
            return pFiles.Count(a => !a.Info.LockOwner.Equals(StudioViewModel.StudioUser.Info.Id!.Value)) > 0;
        }

        /// <summary>
        /// Files is reassigned after the project refresh so that the list, and through its setter
        /// the undo button, follow the folder's current state.
        /// </summary>
        private async Task RefreshCommandExecute(object pObject)
        {
            await ProjectViewModel.RefreshProjectCommand.ExecuteAsync(null, false);
            //Because we have told it to NOT SYNC, we need to refresh UI manually after refreshing the project;
            Files = CurrentFolderNode.ProjectFolder.GetCheckedOutFiles();
        }

        private bool RefreshCommandCanExecute(object pObject)
        {
            return true; //Always can execute
        }
    }
}
