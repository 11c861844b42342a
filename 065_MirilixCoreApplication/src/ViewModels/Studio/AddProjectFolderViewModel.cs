/*
 * Backs a dialog that names a new folder under a fixed parent folder and delegates creation to the
 * project view model's AddFolderCommand with the name and parent bundled into
 * AddProjectFolderArgs. IsNameLegal is offered for validation; AddFolderCommandExecute does not
 * call it itself.
 */
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class AddProjectFolderViewModel : ApplicationViewModel
    {
        public AddProjectFolderViewModel(StudioProjectViewModel pViewModel, ProjectFolderNode pFolder) : base(pViewModel.StudioViewModel.Descriptor.MainThreadInvoker)
        {
            _projectViewModel = pViewModel;
            ParentFolder = pFolder;

            AddFolderCommand = new RelayCommandAsync<object>(AddFolderCommandExecute);

            IllegalCharacters = new char[] { '\"', '<', '>', '|', ':', '*', '?', '\\', '/' };
        }

        private string _folderName;
        private readonly StudioProjectViewModel _projectViewModel;

        public string FolderName
        {
            get { return _folderName; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _folderName = value;
                NotifyPropertyChanged(nameof(FolderName));
            }
        }

        public ProjectFolderNode ParentFolder { get; }

        public char[] IllegalCharacters { get; }

        public bool IsNameLegal(string pName)
        {
            if (pName == null || pName.Length == 0)
            {
                return false;
            }
            // IndexOfAny returns -1 when none of the characters occur; for example "a:b" gives 1
            // and is rejected, while "ab" gives -1 and passes.
            if (pName.IndexOfAny(IllegalCharacters) > -1)
            {
                return false;
            }

            return true;
        }

        public IAsyncCommand AddFolderCommand { get; }

        private async Task AddFolderCommandExecute(object pObject)
        {
            var lAddProjectFolderArgs = new AddProjectFolderArgs(FolderName, ParentFolder);
            await _projectViewModel.AddFolderCommand.ExecuteAsync(lAddProjectFolderArgs, false);
        }
    }
}
