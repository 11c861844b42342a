/*
 * Gives the project tree its action rules: each Can method decides whether an action applies to
 * the selected nodes, and its partner method carries the action out. Most checks require an online
 * project and an entitlement flag, then combine the node's own capability flags, a project
 * permission and a minimum folder permission level from CheckFolderPermissions. Most actions hand
 * the node or list to a command or dialog presenter, so the rules here only guard entry; the
 * commands do the work. Downloading a copy can first warn about scanned threats when a feature
 * flag is on, and lifecycle events are raised by name through _eventManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.FeatureFlags.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Projects;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
	public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
	{
		#region Actions

		/// <summary>
		/// The project online state and entitlement come from this view model's Project, but the
		/// add-item permission is read from the folder's own view model's project. The folder must
		/// then grant at least Contributor level; any failed check returns false.
		/// </summary>
		public bool CanUploadFiles(IProjectFolderNode pParentFolderNode)
		{
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            return pParentFolderNode.CanWrite && pParentFolderNode.CanUpload && pParentFolderNode.ViewModel.Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolderNode, RESTProjectFolderPermissionLevel.Contributor);
		}

		public void UploadFiles(IProjectFolderNode pParentFolderNode)
		{
			// A null folder does nothing, so no dialog opens without a target.
			if (pParentFolderNode == null)
				return;

			DialogService.PresentUploadProjectFilesDialog(this, pParentFolderNode);
		}

		/// <summary>
		/// Null or empty paths return a completed task, so callers can always await the result. The
		/// paths are copied with ToList, so the command gets a fixed list even if the source
		/// sequence changes later.
		/// </summary>
		public Task UploadFiles(IProjectFolderNode pParent, IEnumerable<string> pPaths)
		{
			if (pParent != null && pPaths != null && pPaths.Any())
			{
                AddProjectFilesArgs args = new AddProjectFilesArgs(pParent, pPaths.ToList());
				return UploadFileCommand.ExecuteAsync(args);
			}
			return Task.CompletedTask;
        }

		/// <summary>
		/// Same gate as CanUploadFiles, except the add-item permission comes from this view model's
		/// Project instead of the folder's view model.
		/// </summary>
		public bool CanAddNewFolder(IProjectFolderNode pParentFolder)
		{
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            return pParentFolder.CanWrite && pParentFolder.CanUpload && Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolder, RESTProjectFolderPermissionLevel.Contributor);
		}

		public void AddNewFolder(IProjectFolderNode pParentFolder)
		{
			PresentAddFolderDialogCommand.Execute(pParentFolder);
        }

        /// <summary>
        /// Adds a second online check against the folder's own project, on top of the check against
        /// this view model's Project.
        /// </summary>
        public bool CanUploadFolder(IProjectFolderNode pParentFolder)
        {
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            return pParentFolder.ViewModel.Project.Online() && pParentFolder.CanWrite && pParentFolder.CanUpload && pParentFolder.ViewModel.Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolder, RESTProjectFolderPermissionLevel.Contributor);
        }

        public void UploadFolder(IProjectFolderNode pParentFolder)
        {
            PresentUploadFolderDialogCommand.Execute(pParentFolder);
        }

		/// <summary>
		/// Availability is whatever the dialog command accepts, so the menu state and the command
		/// can never disagree.
		/// </summary>
		public bool CanShowRevisionHistory(IProjectItemNode pNode)
		{
			return PresentFileRevisionHistoryDialogCommand.CanExecute(pNode);
        }

        public void ShowRevisionHistory(IProjectItemNode pNode)
		{
			PresentFileRevisionHistoryDialogCommand.ExecuteAsync(pNode);
        }

		public bool CanShareLink(IProjectItemNode pNode)
		{
			return PresentShareLinkDialogCommand.CanExecute(pNode);
		}

		public void ShareLink(IProjectItemNode pNode)
		{
			PresentShareLinkDialogCommand.ExecuteAsync(pNode);
		}

		/// <summary>
		/// One blocking node rejects the whole selection. A file that is open in this app stops
		/// deletion, and so does any non-upload node the delete dialog command refuses. Upload
		/// nodes skip only the command check. For example, an unopened file plus an upload node
		/// gives true when the command accepts the file.
		/// </summary>
		public bool CanDelete(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return false;

			foreach (IProjectItemNode node in pList)
			{
				if (node is ProjectFileNode fileNode)
				{
					if (IsFileOpenNonAsync(fileNode))
						return false;
				}
				if (node is ProjectUploadNode)
					continue;
				if (!PresentDeleteItemsDialogCommand.CanExecute(node))
					return false;
			}

			return true;
        }

        public void Delete(IList<IProjectItemNode> pList)
        {
			if (pList == null || pList.Count == 0)
				return;

			// The whole list goes to the dialog command in a single call, not node by node.
			PresentDeleteItemsDialogCommand.Execute(pList);
        }

		public bool CanAddFilesToNewSession(IList<IProjectItemNode> pList)
		{
#pragma warning disable CS0618
            // Starting a new session needs its own entitlement on top of the per-file rules used
            // for existing sessions.
            if (!EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions"))
                return false;
#pragma warning restore CS0618

            return CanAddFilesToExistingSession(pList);
		}

		public bool CanAddFilesToExistingSession(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return false;

			// Every node must be a file that passes CanAddNodeToSession. A single folder or one
			// unfit file makes the whole selection ineligible.
			foreach(IProjectItemNode node in pList)
			{
				// Don't add folders!
				if (node is not IProjectFileNode fileNode)
					return false;
				if (!CanAddNodeToSession(fileNode))
					return false;
			}
			return true;
		}

		public bool CanJoinSession(IList<IProjectItemNode> pList)
		{
			// Joining is offered only for a selection of exactly one file that is already in a
			// session.
			if (pList == null || pList.Count == 0 || pList.Count > 1)
				return false;

			// Only for one file
			if (pList[0] is not IProjectFileNode fileNode)
				return false;

			if (fileNode.InSession)
				return true;

			return false;
		}

		/// <summary>
		/// Non-file nodes are skipped without error. Each file becomes one argument object, and the
		/// whole batch goes to the checkout command in one call, so an empty selection sends an
		/// empty list.
		/// </summary>
		public async Task AddFilesToNewSession(IList<IProjectItemNode> pList)
		{
			List<CheckoutProjectFileToSessionArgs> list = [];
			foreach(IProjectItemNode node in pList)
			{
				if (node is IProjectFileNode)
				{
					CheckoutProjectFileToSessionArgs args = new CheckoutProjectFileToSessionArgs(node as IProjectFileNode);
					list.Add(args);
				}
			}
			await CheckoutProjectFileToSession.ExecuteAsync(list);
		}

		/// <summary>
		/// Every argument object carries the same chosen session DTO, so all selected files go to
		/// that one session.
		/// </summary>
		public async Task AddFilesToExistingSession(IList<IProjectItemNode> pList, ProjectSessionsResponseDto pSessionDto)
		{
			List<AddToExistingSessionArgs> list = [];
			foreach (IProjectItemNode node in pList)
			{
				if (node is IProjectFileNode)
				{
					AddToExistingSessionArgs args = new AddToExistingSessionArgs(node as IProjectFileNode, pSessionDto);
					list.Add(args);
				}
			}
			await AddToExistingSession.ExecuteAsync(list);
		}

		public async Task JoinFileSession(IList<IProjectItemNode> pList)
		{
			// The accumulator starts timing before any join, so process_duration_ms covers every
			// join and session refresh in the loop.
			var analytics = new AnalyticsEventAccumulator(AnalyticsCategory.StudioSessions, "join");
			analytics.Add("event_source", "project_session_join", pReplace: true);
			analytics.TimerStart("process_duration_ms");

			try
			{

				foreach (IProjectItemNode node in pList)
				{
					// Only ProjectFileNode instances are joined. Joins run one after another, and
					// the session is refreshed after each one.
					if (node is ProjectFileNode fileNode)
					{
						await StudioViewModel.JoinStudioSession(fileNode.SessionId, StudioViewModel.StudioUser, false, analytics);
						StudioViewModel.SessionViewModel.Session.Refresh();
					}
				}
			}
			// Exceptions already handled, but catching so the analytics event can still be logged. 
			catch (StudioException e)
			{
				// A StudioException is shown to the user and its type name is recorded in the
				// event. Other exceptions still propagate, but the finally block runs first.
				await DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);
				analytics.AddOrAppend("exception", e.GetType().Name);
			}

			finally
			{
				// Finalize runs on success and on every failure, so the event is always emitted. A
				// null Project or Logger passes null as the analytics sink.
				analytics.Finalize(Project?.Logger?.Analytics);
			}
		}

		public bool CanRenameItem(IProjectItemNode pNode)
		{
			// The choice depends on the concrete node type; any node type other than file or
			// folder is never renamable.
			if (pNode is ProjectFileNode fileNode && CanRenameFile(fileNode))
				return true;
			if (pNode is ProjectFolderNode folderNode && CanRenameFolder(folderNode))
				return true;
			return false;
		}

		public bool CanRenameFolder(IProjectFolderNode pFolderNode)
		{
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            // The root folder is never renamable. A folder needs both its rename and delete flags,
            // plus ReadWrite level, which is stricter than the Contributor level used for adding
            // items.
            return !pFolderNode.IsRootNode && pFolderNode.CanRename && pFolderNode.CanDelete && Project.Permissions.CanRenameItems() && CheckFolderPermissions.Check(pFolderNode, RESTProjectFolderPermissionLevel.ReadWrite);
		}

		public bool CanRenameFile(IProjectFileNode pFileNode)
		{
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            // Can't rename any file that's a rogue edit or in session or checked out or being uploaded to the server.
            if (pFileNode.IsRogueEdit || pFileNode.InSession || pFileNode.IsInConflict || pFileNode.IsCheckedOut() || !pFileNode.IsAvailable)
				return false;

			// The file's parent must be a ProjectFolderNode that itself allows renaming.
			if (pFileNode.Parent is not ProjectFolderNode parent || !parent.CanRename)
				return false;

			if (IsFileOpenNonAsync(pFileNode))
				return false;

			// A file with pending local changes can't be renamed; the rename permission and
			// ReadWrite folder level are also required.
			return !PendingChanges.Contains(pFileNode) && Project.Permissions.CanRenameItems() && CheckFolderPermissions.Check(pFileNode, RESTProjectFolderPermissionLevel.ReadWrite);
		}

        public void RenameItem(IProjectItemNode pNode)
		{
			PresentRenameDialogCommand.Execute(pNode);
		}

        public bool CanDownloadCopy(IProjectItemNode pNode)
        {
#pragma warning disable CS0618
            // The result ignores pNode and depends only on the project being online and the save
            // entitlement.
            return Project.Online() && EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
#pragma warning restore CS0618
        }

        public void DownloadCopy(IProjectItemNode pNode)
        {
            // Starts true, so the download goes ahead when the scan flag is off, no threat is
            // found, or the check throws. Only a cancel answer in the warning dialog stops it.
            bool showDialog = true;

            // Check for infected or suspicious files to warn the user.
            if (FeatureFlagsCollection.Current[FeatureFlags.Core.FeatureFlagDefinition.UploadDownloadSuspiciousFileScan])
            {
                try
                {
                    var fileNode = pNode as ProjectFileNode;
                    var folderNode = pNode as ProjectFolderNode;

                    if (fileNode != null)
                    {
                        // Comparing with true treats any missing part of the scan chain as no
                        // threat.
                        if(fileNode.ProjectFile?.Info?.ScanResult?.IsThreatDetected == true)
                        {
                            // File is found to be an infected file, so prompt the user if they want
                            // to continue.
                            showDialog = this.ShowDownloadWarningDialog(false);
                        }
                    }
                    else if(folderNode != null)
                    {
                        // For folders the whole subtree is searched, and the warning text changes
                        // to the folder wording.
                        if(this.FolderHasSuspiciousFile(folderNode))
                        {
                            // A folder with a suspicious file is selected, so prompt the user if they want to continue.
                            showDialog = this.ShowDownloadWarningDialog(true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors during the check are logged and swallowed, and showDialog keeps
                    // whatever value it had.
                    this.Project?.Logger?.ErrorException("Exception checking for suspicious files while downloading a copy.", ex);
                }
            }

            if (showDialog)
				PresentDownloadCopyDialogCommand.Execute(pNode);
        }

        /// <summary>
        /// Check if the provided folder node's child files or their children have a suspecious file attached.
        /// </summary>
        /// <param name="folderNode">Folder node to check.</param>
        /// <returns>If suspicious file is found inside the folder node, return true, else false.</returns>
        private bool FolderHasSuspiciousFile(IProjectFolderNode folderNode)
        {
            // First, check files within this folder.
            if (folderNode.ChildFiles.Any(x => x.ProjectFile?.Info?.ScanResult?.IsThreatDetected ?? false))
            {
                return true;
            }

            // Otherwise, recurse and go through subfolders.
            foreach(var subfolder in folderNode.ChildFolders)
            {
                // Depth-first search that returns at the first hit. A threat in the top folder's
                // files returns before any subfolder is visited.
                if(this.FolderHasSuspiciousFile(subfolder))
                {
                    return true;
                }
            }

            // If the code made it this far, there are no suspcious files inside the folder or subfolders.
            return false;
        }

        /// <summary>
        /// Shows the warning modal dialog box for downloading a copy of a file or folder with a suspicious file
        /// inside. Display message specific to the type of file or folder selected.
        /// </summary>
        /// <param name="isFolder">True if the parent node is a folder</param>
        /// <returns>Return true if the user wants the download to continue, or false if they want to cancel the operation.</returns>
        private bool ShowDownloadWarningDialog(bool isFolder)
        {
            // The button order fixes ResultIndex: 0 is Nevermind and 1 is Download Anyway. The
            // default button is buttons[0], so the default choice cancels.
            string[] buttons = { CoreLoc.Translated.StrNevermind, CoreLoc.Translated.StrDownloadAnyway };
            string title = isFolder ? CoreLoc.Translated.StrWarningFilesMayBeUnsafe : CoreLoc.Translated.StrWarningThisFileMayBeUnsafe;
            string message = (isFolder ? CoreLoc.Translated.StrFolderMayBeUnsafeWarningMessage : CoreLoc.Translated.StrFileMayBeUnsafeWarningMessage) + Environment.NewLine + Environment.NewLine + CoreLoc.Translated.StrAreYouSureYouWantToDownloadIt;

            MessageBoxViewModel msg = new MessageBoxViewModel(title, null, message, AlertIcons.Warning, false, buttons, null, buttons[0]);
            msg.DialogService.ShowModal(msg);
            // The result is read once the modal call returns. Any index other than 1 is treated as
            // a cancel.
            int result = msg.ResultIndex;

            bool isConfirmed = false;

            // 0 is cancel, 1 is confirmed
            if (result == 1)
            {
                isConfirmed = true;
            }

            return isConfirmed;
        }

        public bool CanUndoCheckout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
                return false;

            // The whole list is handed to the command, which decides eligibility for the set.
            return UndoCheckoutFileCommand.CanExecute(pList);
        }

        public async Task UndoCheckout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
                return;

            await UndoCheckoutFileCommand.ExecuteAsync(pList);
        }

        public bool CanRevokeCheckout(IList<IProjectItemNode> pList)
        {
            // Revoking works on exactly one node; larger selections are refused, not processed one
            // by one.
            if (pList == null || pList.Count != 1)
                return false;

            return RevokeCheckoutCommand.CanExecute(pList[0]);
        }

        public async Task RevokeCheckout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count != 1)
                return;

            await RevokeCheckoutCommand.ExecuteAsync(pList[0]);
        }

        public bool CanShowCheckoutReview(IProjectFolderNode pNode)
        {
			// pNode is not consulted; the review needs an online project with revoke-checkout
			// permission.
			return Project.Online() && Project.Permissions.CanRevokeCheckout();
        }

        public void ShowCheckoutReview(IProjectFolderNode pNode)
		{
			PresentCheckoutReviewDialogCommand.Execute(pNode);
		}

        public bool CanRevertChanges(IProjectItemNode pNode)
        {
            return RevertChangesCommand.CanExecute(pNode);
        }

        public async Task RevertChanges(IProjectItemNode pNode)
        {
            await RevertChangesCommand.ExecuteAsync(pNode);
        }

        public bool CanReplaceFile(IProjectItemNode pItem)
        {
#pragma warning disable CS0618
            if (Project == null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
                return false;
#pragma warning restore CS0618

            // File nodes are decided here. The file must be checked out by the current user,
            // writable and already in PendingChanges, with revise permission and Contributor
            // level. Any other node falls back to the dialog command's own check.
            if (pItem is IProjectFileNode fileNode)
                return fileNode.IsCheckedOutByMe && fileNode.CanWrite && Project.Permissions.CanReviseFiles() && PendingChanges.Contains(fileNode) && CheckFolderPermissions.Check(fileNode, RESTProjectFolderPermissionLevel.Contributor);

            return PresentReplaceFileDialogCommand.CanExecute(pItem);
        }

        public void ReplaceFile(IProjectItemNode pItem)
        {
            PresentReplaceFileDialogCommand.Execute(pItem);
        }

        public bool CanUpdateServerCopy(IProjectItemNode pItem)
        {
            return UpdateServerCopyCommand.CanExecute(pItem);
        }

        public async Task UpdateServerCopy(IProjectItemNode pItem)
        {
            await UpdateServerCopyCommand.ExecuteAsync(pItem);
        }

        public bool CanOpenProjectCopy(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
                return false;

            return OpenProjectCopyCommand.CanExecute(pList);
        }

        public async Task OpenProjectCopy(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
                return;

            await OpenProjectCopyCommand.ExecuteAsync(pList);
        }

        /// <summary>
        /// Each node is paired with its parent as the paste source. A parent that is not a
        /// ProjectFolderNode becomes null in the arguments. Every call builds a fresh list.
        /// </summary>
        private IList<PasteArgs> ConvertToPasteArgsList(IList<IProjectItemNode> pList)
		{
			List<PasteArgs> pasteList = [];
			foreach (IProjectItemNode node in pList)
				pasteList.Add(new PasteArgs(node.Parent as ProjectFolderNode, node));
			return pasteList;
		}

        public bool CanCut(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return false;
			// Cut and Copy build the same argument shape for both the check and the execution, so
			// what was checked is what runs.
			return CutItemCommandCanExecute(ConvertToPasteArgsList(pList));
		}

		public void Cut(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return;

			CutItemCommand.Execute(ConvertToPasteArgsList(pList));
		}

		public bool CanCopy(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return false;

			return CopyItemCommandCanExecute(ConvertToPasteArgsList(pList));
		}

		public void Copy(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return;

			CopyItemCommand.Execute(ConvertToPasteArgsList(pList));
		}

		public bool CanPaste(IProjectFolderNode pNode)
		{
			return PasteCommandCanExecute(pNode);
		}

		public void Paste(IProjectFolderNode pNode)
		{
			PasteCommand.Execute(pNode);
		}

		public bool CanEditOffline(IProjectItemNode pNode)
		{
			// The "as" cast turns a non-file node into null, and the predicate receives that null.
			return EditOfflineCommandCanExecute(pNode as ProjectFileNode);
		}

		public void EditOffline(IProjectItemNode pNode, bool pShowDialog)
		{
			// pShowDialog chooses the confirming variant of the same offline-edit action.
			if (pShowDialog)
				EditOfflineWithConfirmationCommand.Execute(pNode as ProjectFileNode);
			else
				EditOfflineCommand.Execute(pNode as ProjectFileNode);
		}

		public bool CanDiscardChanges(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return false;
			return DiscardChangesCommandCanExecute(pList);
		}

		public void DiscardChanges(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count == 0)
				return;
			DiscardChangesCommand.Execute(pList);
		}

		/// <summary>
		/// Save As needs a single file and the save entitlement; folders and multi-selections are
		/// refused.
		/// </summary>
		public bool CanSaveAs(IList<IProjectItemNode> pList)
		{
			if (pList == null || pList.Count != 1)
				return false;
			if (pList[0] is not IProjectFileNode)
				return false;
#pragma warning disable CS0618
            if (!EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles"))
				return false;
#pragma warning restore CS0618
            return true;
		}

		public void SaveAs(IList<IProjectItemNode> pList)
		{
			// The count and type checks are repeated, so a direct call with an invalid selection
			// does nothing.
			if (pList == null || pList.Count != 1)
				return;
			if (pList[0] is not IProjectFileNode)
				return;
			PresentSaveFileAsDialogCommand.Execute(pList[0]);
		}

		public void IncrementTabCount()
		{
            // Tab counts are kept per project Id in the studio view model; each increment needs a
            // matching DecrementTabCount to keep the count balanced.
            this.StudioViewModel.AddTabCount(this.Project.Id.Value);
		}

        public void DecrementTabCount()
        {
            this.StudioViewModel.RemoveTabCount(this.Project.Id.Value);
        }

        public List<ProjectSessionsResponseDto> GetSessionResponseDto()
		{
			// A new list is returned, so callers can change it without touching
			// Project.Info.Sessions; with no project it is empty.
			return Project == null ? new List<ProjectSessionsResponseDto>() : new List<ProjectSessionsResponseDto>(Project.Info.Sessions);
		}

        public Task<byte[]> GetPreview(string pLocalFileName, CancellationToken pCancelToken)
        {
            // Preview work is queued on the shared previewer, and the cancellation token is passed
            // through to it.
            return StudioViewModel.Descriptor.PdfPreviewer.Enqueue(pLocalFileName, pCancelToken);
        }
        #endregion

        #region Eventing
        protected void RaiseNameChanged()
		{
			// Events are looked up by string name, so these names must match the ones subscribers
			// registered under.
			_eventManager.InvokeEvent("NameChanged", this, EventArgs.Empty);
		}

		protected void RaiseRefreshExecuted()
		{
			_eventManager.InvokeEvent("RefreshExecuted", this, EventArgs.Empty);
		}

		protected void RaiseActivityStarted(string? action = null)
		{
			// Activity events carry the optional action text, which is null when the caller omits
			// it.
			_eventManager.InvokeEvent("ActivityStarted", this, new ActivityEventArgs(action));
		}

		protected void RaiseActivityEnded(string? action = null)
		{
			_eventManager.InvokeEvent("ActivityEnded", this, new ActivityEventArgs(action));
		}

		#endregion

		#region IStudioProjectViewModel Members

        /// <summary>
        /// Explicit implementation exposes the checkout and check-in commands as plain ICommand,
        /// only through the interface.
        /// </summary>
        ICommand IStudioProjectViewModel.CheckoutFileCommand => this.CheckoutFileCommand;

        ICommand IStudioProjectViewModel.CheckinFileCommand => this.CheckinFileCommand;
        #endregion
    }
}
