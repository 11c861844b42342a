/*
 * Backs a dialog for a checked-out project file that offers three actions: check in with a comment
 * and a major-version flag, check in and then check out again, or undo the checkout. Each command
 * builds its arguments from the stored file node and passes them to the matching command on the
 * project view model found in the constructor. That project view model does the actual server
 * work.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A view model for <see cref="CloseCheckedOutFileWindow"/>
	/// </summary>
	public class CloseCheckedOutFileViewModel : AStudioBaseViewModel
	{
		private string _projectPath;
		private string _comment;

		private readonly IProjectFileNode _fileNode;

		/// <summary>
		/// Initializes a new instance of the <see cref="CloseCheckedOutFileViewModel"/> class.
		/// </summary>
		public CloseCheckedOutFileViewModel(StudioViewModel pStudioViewModel, IProjectFileNode pFileNode) : base(pStudioViewModel)
		{
			_fileNode = pFileNode;
			this._projectPath = GetProjectPath(_fileNode.ProjectFile.Info);
			// The project view model is looked up in the studio's active projects by the file's
			// project id. Every command depends on it, so the file's project must already be
			// active when this view model is built.
			this.ProjectViewModel = pStudioViewModel.ActiveProjects[_fileNode.ProjectFile.Info.Id.ProjectId.Value];

			MajorMinorVersionEnabled = pStudioViewModel.ServerConfiguration.MajorMinorVersionsEnabled;
			this.CheckinCommand = new RelayCommandAsync<object>(CheckinCommandExecute);
			// This is the only command with a can-execute check. It defers to the project view
			// model's own update-server-copy command for the same file node.
			this.UpdateServerCopyCommand = new RelayCommandAsync<object>(UpdateServerCopyCommandExecute, UpdateServerCopyCommandCanExecute);
			this.UndoCheckoutCommand = new RelayCommandAsync<object>(UndoCheckoutCommandExecute);
		}

		#region Commands

		public IAsyncCommand CheckinCommand { get; private set; }

		public IAsyncCommand UpdateServerCopyCommand { get; private set; }

		public IAsyncCommand UndoCheckoutCommand { get; private set; }
		#endregion


		public StudioProjectViewModel ProjectViewModel { get; private set; }


		public string ProjectPath
		{
			get => _projectPath;
			set
			{
				_projectPath = value;
				NotifyPropertyChanged(nameof(ProjectPath));
			}
		}

		public string Comment
		{
			get => _comment;
			set
			{
				_comment = value;
				NotifyPropertyChanged(nameof(Comment));
			}
		}

		public bool IsMajor { get; set; }

		public bool MajorMinorVersionEnabled { get; }

		private async Task CheckinCommandExecute(object pObject)
		{
			// The file node's parent must be a ProjectFolderNode, or the cast fails. The third
			// argument is passed as null.
			var checkinArgs = new CheckinFileArgs((ProjectFolderNode)_fileNode.Parent, _fileNode, null, Comment, IsMajor);
			await  ProjectViewModel.CheckinFileCommand.ExecuteAsync(checkinArgs);
		}

		private async Task UpdateServerCopyCommandExecute(object pObject)
		{
			// The check-in is awaited before the checkout starts, so the checkout begins only
			// after the check-in finishes. The check-in uses the current Comment and IsMajor
			// values.
			await CheckinCommandExecute(null);
			await ProjectViewModel.CheckoutFileCommand.ExecuteAsync(_fileNode);
			// keep the panel open.  There may be unsaved content that can be lost if the panel closes.
		}

		private bool UpdateServerCopyCommandCanExecute(object obj)
			=> ProjectViewModel.UpdateServerCopyCommand.CanExecute(_fileNode);

		private async Task UndoCheckoutCommandExecute(object pObject)
		{
			await ProjectViewModel.UndoCheckoutFileCommand.ExecuteAsync(_fileNode);
			// keep window open
		}

		private string GetProjectPath(StudioProjectFileInfo pInfo)
		{
			string namedFolderId = pInfo.ParentFolderId.ProjectId.ToString();

			string pathString = pInfo.Name;

			// Concatenates the parent folder's project id text and the file name with no
			// separator. For example, id text "12" and name "plan.pdf" give "12plan.pdf".
			return namedFolderId + pathString;
		}
	}
}
