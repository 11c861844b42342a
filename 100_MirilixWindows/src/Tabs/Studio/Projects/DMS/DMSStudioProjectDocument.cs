/*
 * Wraps a project file node as a document-management document, so an open file can be checked out,
 * checked in, updated, released or uploaded from the document's own commands. Static factories
 * pick one of three private constructors: a live project file, a shell with a given local path, or
 * a fixed revision. The DocType held in DocumentState then decides the local path, the checkout
 * state and which operations are allowed. Operations run the project view model's commands or the
 * DMS project singleton and block until their tasks finish, then call RefreshCheckOutState.
 * Project copies and revision copies are read-only, and most operations return false for them at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.DMS
{
	using ProjectFileState = Mirilix.Studio.Client.SDK.Projects.ProjectFileState;
	public class DMSStudioProjectDocument : ADMSDocument, IStudioProjectDocumentSource
	{
		/// <summary>
		/// Describes what kind of local copy this document is. RefreshCheckOutState reassigns it
		/// from DocTypeCalculator, so it can change while the document is open; ProjectCopy and
		/// RevisionCopy documents skip that recalculation and keep their type.
		/// </summary>
		public enum DocType
		{
			OriginalCopy,
			ProjectCopy,
			WorkingCopy,
			ConflictedEdit,
			RogueEdit,
			RevisionCopy,
			NotADMS,
			VersionHistory,
			UploadedTemplate,
			RevisionShared,
			UpdatedLocalFile,
			SourceWorkingCopy,
			CURRENT_PUBLISHED_VERSION,
			Session,
			UndoCheckedOutFile
		}

		private readonly InputManager _inputManager;

		private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// The checkout state last derived from DocumentState. SetCachedCheckedOutState compares
		/// against it to decide whether the open document must be told that the state changed; each
		/// constructor seeds it as its final step.
		/// </summary>
		private ADMSCheckoutState _state;

		/// <summary>
		/// Set only by the revision constructor; every other document keeps the default of 0.
		/// </summary>
		private readonly int m_iRevision;

		/// <summary>
		/// A project copy gets a None checkout state without consulting StateMapper. Every other
		/// type maps the node's current state into the base class's checkout state.
		/// </summary>
		public static DMSStudioProjectDocument FromProjectFile(IProjectFileNode pProjectFile, DocType documentState, InputManager inputManager, IWinDMSManager dmsManager)
		{
			if (documentState == DocType.ProjectCopy)
			{
				return new DMSStudioProjectDocument(pProjectFile, DMSStudioProject.Instance, ADMSCheckoutState.None, documentState, pNewDocument: false, inputManager, dmsManager);
			}
			StateMapper stateMapper = new StateMapper();
			ADMSCheckoutState aDMSState = stateMapper.GetADMSState(pProjectFile);
			return new DMSStudioProjectDocument(pProjectFile, DMSStudioProject.Instance, aDMSState, documentState, pNewDocument: false, inputManager, dmsManager);
		}

		/// <summary>
		/// Used when the caller already knows the local path; the base starts with no checkout
		/// state and the shell constructor then derives one.
		/// </summary>
		public static DMSStudioProjectDocument FromProjectFileShell(ProjectFileNode pProjectFile, string pLocalPath, DocType pDocumentState, InputManager inputManager, IWinDMSManager dmsManager)
		{
			return new DMSStudioProjectDocument(pProjectFile, DMSStudioProject.Instance, pLocalPath, pDocumentState, inputManager, dmsManager);
		}

		/// <summary>
		/// Always produces a RevisionCopy, which is read-only and never refreshes its state.
		/// </summary>
		public static DMSStudioProjectDocument CreateRevision(IProjectFileNode pProjectFile, string pLocalPath, int pRevision, InputManager inputManager, IWinDMSManager dmsManager)
		{
			return new DMSStudioProjectDocument(pProjectFile, DMSStudioProject.Instance, pLocalPath, pRevision, inputManager, dmsManager);
		}

		/// <summary>
		/// DocumentState must be assigned before GetCheckoutState runs, because that method derives
		/// its answer from it.
		/// </summary>
		private DMSStudioProjectDocument(ProjectFileNode pProjectFile, ADMS pDMS, string pLocalPath, DocType pDocumentState, InputManager inputManager, IWinDMSManager dmsManager)
			: base(pDMS, ADMSCheckoutState.None, pLocalPath, pNewDocument: false)
		{
			_dmsManager = dmsManager;
			ProjectFile = pProjectFile;
			DocumentState = pDocumentState;
			_inputManager = inputManager;
			_state = GetCheckoutState();
		}

		private DMSStudioProjectDocument(IProjectFileNode pProjectFile, ADMS pDMS, string pLocalPath, int pRevision, InputManager inputManager, IWinDMSManager dmsManager)
			: base(pDMS, ADMSCheckoutState.None, pLocalPath, pNewDocument: false)
		{
			_dmsManager = dmsManager;
			ProjectFile = pProjectFile;
			DocumentState = DocType.RevisionCopy;
			m_iRevision = pRevision;
			_inputManager = inputManager;
			_state = GetCheckoutState();
		}

		/// <summary>
		/// The base receives a null local path here; the switch below fills m_sLocalPath from the
		/// node for the editable types and the original copy, which use the working-copy path, and
		/// for the project copy, which uses the project-copy path.
		/// </summary>
		private DMSStudioProjectDocument(IProjectFileNode pProjectFile, ADMS pDMS, ADMSCheckoutState pCheckedOutState, DocType pDocumentState, bool pNewDocument, InputManager inputManager, IWinDMSManager dmsManager)
			: base(pDMS, pCheckedOutState, null, pNewDocument)
		{
			_dmsManager = dmsManager;
			ProjectFile = pProjectFile;
			DocumentState = pDocumentState;
			_inputManager = inputManager;
			switch (DocumentState)
			{
			case DocType.RogueEdit:
				m_sLocalPath = pProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
				break;
			case DocType.WorkingCopy:
				m_sLocalPath = pProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
				break;
			case DocType.ProjectCopy:
				m_sLocalPath = pProjectFile.ProjectFile.GetProjectCopyPathNonAsync();
				break;
			case DocType.ConflictedEdit:
				m_sLocalPath = pProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
				break;
			case DocType.OriginalCopy:
				m_sLocalPath = pProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
				break;
			}
			// Runs after DocumentState and the path are set, so _state starts from the same value
			// that later change checks compare against.
			_state = GetCheckoutState();
		}

		/// <summary>
		/// Resolved again on every access rather than held in a field.
		/// </summary>
		private IEntitlementService EntitlementService => UtilitiesFactory.Worker.GetEntitlementService();

		public int Revision => m_iRevision;

		public DocType DocumentState { get; set; }

		public bool IsProjectCopy => DocumentState == DocType.ProjectCopy;

		public IProjectFileNode ProjectFile { get; private set; }

		/// <summary>
		/// Declared with new, so it hides the base member: code that reaches this object through a
		/// base-class reference reads the base property, not this one.
		/// </summary>
		public new bool SkipClose { get; set; }

		public override string RemoteFilePathUriString => RemoteFilePath;

		/// <summary>
		/// Project and revision copies are read-only whatever the base reports; every other type
		/// defers to the base.
		/// </summary>
		public override bool IsReadOnlyCopy
		{
			get
			{
				DocType documentState = DocumentState;
				if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
				{
					return true;
				}
				return base.IsReadOnlyCopy;
			}
		}

		/// <summary>
		/// Evaluated on each read through the entitlement service's feature check.
		/// </summary>
		public override bool CanSaveAs => EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");

		public override bool IsAvailable(bool pRefresh = false)
		{
			if (DocumentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (DocumentState == DocType.ProjectCopy)
			{
				return false;
			}
			return base.IsAvailable(pRefresh);
		}

		/// <summary>
		/// An optional refresh comes first and can change DocumentState. Only the three locally
		/// editable types (working copy, conflicted edit, rogue edit) return true.
		/// </summary>
		public override bool CanEdit(bool pRefersh = false)
		{
			if (pRefersh)
			{
				RefreshCheckOutState();
			}
			switch (DocumentState)
			{
			case DocType.WorkingCopy:
			case DocType.ConflictedEdit:
			case DocType.RogueEdit:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Fixed copies keep their state. For the rest, DocumentState is recalculated first, and
		/// then a conflict on the node takes precedence over the server status. An available file
		/// maps to Rogue or None depending on a local rogue edit, a file checked out by me maps to
		/// ToMe, and a server Conflict or CheckedOut status both fall through to NotMe. Any other
		/// status leaves the cached state unchanged.
		/// </summary>
		public override void RefreshCheckOutState()
		{
			if (DocumentState == DocType.RevisionCopy)
			{
				return;
			}
			if (IsProjectCopy)
			{
				return;
			}
			DocTypeCalculator docTypeCalculator = new DocTypeCalculator();
			DocumentState = docTypeCalculator.GetDocTypeFor(ProjectFile);
			if (ProjectFile.IsInConflict)
			{
				SetCachedCheckedOutState(ADMSCheckoutState.Conflict);
				return;
			}
			switch (ProjectFile.ProjectFile.Info.Status)
			{
			default:
				return;
			case ProjectFileState.Available:
				if (ProjectFile.IsRogueEdit)
				{
					SetCachedCheckedOutState(ADMSCheckoutState.Rogue);
				}
				else
				{
					SetCachedCheckedOutState(ADMSCheckoutState.None);
				}
				return;
			case ProjectFileState.CheckedOutByMe:
				SetCachedCheckedOutState(ADMSCheckoutState.ToMe);
				return;
			case ProjectFileState.Conflict:
			case ProjectFileState.CheckedOut:
				break;
			}
			SetCachedCheckedOutState(ADMSCheckoutState.NotMe);
		}

		/// <summary>
		/// The result comes from DocumentState, not from the cached base value. Example: after a
		/// refresh sets DocumentState to RogueEdit, this returns Rogue. Types not listed, such as
		/// NotADMS or Session, give None.
		/// </summary>
		public override ADMSCheckoutState GetCheckoutState(bool pRefresh = false)
		{
			if (IsProjectCopy)
			{
				return ADMSCheckoutState.None;
			}
			if (DocumentState == DocType.RevisionCopy)
			{
				return ADMSCheckoutState.None;
			}
			if (pRefresh)
			{
				RefreshCheckOutState();
			}
			switch (DocumentState)
			{
			case DocType.ConflictedEdit:
				return ADMSCheckoutState.Conflict;
			case DocType.OriginalCopy:
				return ADMSCheckoutState.None;
			case DocType.ProjectCopy:
				return ADMSCheckoutState.None;
			case DocType.RevisionCopy:
				return ADMSCheckoutState.None;
			case DocType.RogueEdit:
				return ADMSCheckoutState.Rogue;
			case DocType.WorkingCopy:
				return ADMSCheckoutState.ToMe;
			default:
				return ADMSCheckoutState.None;
			}
		}

		/// <summary>
		/// Project copies are always cached as None. For other types, the open document is notified
		/// only when the state derived from DocumentState differs from _state, so repeated calls
		/// with the same outcome send no notification.
		/// </summary>
		public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
		{
			if (IsProjectCopy)
			{
				base.SetCachedCheckedOutState(ADMSCheckoutState.None);
				return;
			}
			base.SetCachedCheckedOutState(pCheckoutState);
			if (_state != GetCheckoutState())
			{
				_state = GetCheckoutState();
				Document?.DoCheckoutStateSet(true, false);
			}
		}

		/// <summary>
		/// Revision copies report that they were not closed. SkipClose short-circuits to true
		/// before the online check. When offline, or when anything throws, the result is false;
		/// otherwise the node is marked closed if it is set, and the result is true.
		/// </summary>
		public override bool Closed()
		{
			if (DocumentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (SkipClose)
			{
				return true;
			}
			try
			{
				if (!StudioManager.Instance.StudioViewModel.Online)
				{
					return false;
				}
				if (ProjectFile.IsSet)
				{
					CloseDMSDocument();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public void ShareLink()
		{
			ProjectFile.ViewModel.ShareLink(ProjectFile);
		}

		/// <summary>
		/// These command properties pass through to the owning project view model on each read.
		/// </summary>
		public ICommand CheckOutFileCommand => ProjectFile.ViewModel.CheckoutFileCommand;

		public ICommand CheckInFileCommand => ProjectFile.ViewModel.CheckinFileCommand;

		public ICommand UndoCheckOutCommand => ProjectFile.ViewModel.UndoCheckoutFileCommand;

		public ICommand ReplaceFileCommand => ProjectFile.ViewModel.PresentReplaceFileDialogCommand;

		public ICommand RevertChangesCommand => ProjectFile.ViewModel.RevertChangesCommand;

		public ICommand UpdateServerCopyCommand => ProjectFile.ViewModel.UpdateServerCopyCommand;

		/// <summary>
		/// A file already checked out to me, after a forced refresh, counts as success without
		/// another checkout.
		/// </summary>
		public override bool CheckOut(bool pIsBatchOpen = false)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (GetCheckoutState(pRefresh: true) == ADMSCheckoutState.ToMe)
			{
				return true;
			}
			IStudioProjectViewModel viewModel = ProjectFile.ViewModel;
			if (viewModel.Project == null)
			{
				return false;
			}
			// When the server does not support lock-type checkout, no checkout is attempted:
			// success just means the file is already among the pending changes.
			if (!StudioManager.Instance.IsFeatureSupported(Feature.CheckoutLockType))
			{
				return viewModel.PendingChanges.Contains(ProjectFile);
			}
			bool checkedOut = DMSStudioProject.Instance.CheckOut(ProjectFile);
			// The refresh runs whether or not the checkout succeeded, so the cached state reflects
			// the server either way.
			RefreshCheckOutState();
			if (checkedOut)
			{
				// The manager is told about the updated local file only on success, and the batch
				// flag is recorded only then.
				_dmsManager.DoUpdatedLocalFile(this, false);
				IsBatchCheckout = pIsBatchOpen;
			}
			return checkedOut;
		}

		/// <summary>
		/// The progress id is not used here. The before-check-in hook runs ahead of the private
		/// CheckIn, which sends the given comment without showing a dialog.
		/// </summary>
		public override bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			_inputManager.SetDefaultInteraction();
			_dmsManager.DoBeforeCheckIn(this);
			IProjectFolderNode pProjectFolder = ProjectFile.Parent as IProjectFolderNode;
			bool result = CheckIn(Document, pProjectFolder, ProjectFile, LocalFileName, pShowCommentDialog: false, pComments, pIsMajor);
			RefreshCheckOutState();
			return result;
		}

		/// <summary>
		/// Same as CheckIn but asks the user for the comment through the dialog.
		/// </summary>
		public override bool CheckInCommentDlg(int pProgressID)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			_inputManager.SetDefaultInteraction();
			ProjectFolderNode pProjectFolder = ProjectFile.Parent as ProjectFolderNode;
			bool result = CheckIn(Document, pProjectFolder, ProjectFile, LocalFileName, pShowCommentDialog: true);
			RefreshCheckOutState();
			return result;
		}

		/// <summary>
		/// The before and after hooks bracket the undo whatever its result. The local-file update,
		/// with true, is raised only when the undo succeeded.
		/// </summary>
		public override bool UndoCheckOut()
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			_dmsManager.DoBeforeUndoCheckout(this);
			bool flag = DMSStudioProject.Instance.UndoCheckOut(ProjectFile);
			_dmsManager.DoAfterUndoCheckout(this);
			RefreshCheckOutState();
			if (flag)
			{
				_dmsManager.DoUpdatedLocalFile(this, true);
			}
			return flag;
		}

		/// <summary>
		/// Prompts for a comment and sends the current file to the server without releasing the
		/// checkout.
		/// </summary>
		public override bool UpdateCheckOut(int pProgressID)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			_inputManager.SetDefaultInteraction();
			_dmsManager.DoBeforeCheckIn(this);
			bool result = DMSStudioProject.Instance.UpdateCheckOut(ProjectFile, pShowCommentDialog: true, null, pIsMajor: false);
			RefreshCheckOutState();
			return result;
		}

		/// <summary>
		/// Same update as UpdateCheckOut, but takes the comment and major flag from the caller
		/// instead of prompting.
		/// </summary>
		public bool UpdateCheckOutNoPrompt(int pProgressID, string pComments, bool pIsMajor = false)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			_inputManager.SetDefaultInteraction();
			_dmsManager.DoBeforeCheckIn(this);
			bool result = DMSStudioProject.Instance.UpdateCheckOut(ProjectFile, pShowCommentDialog: false, pComments, pIsMajor);
			RefreshCheckOutState();
			return result;
		}

		/// <summary>
		/// A file that already exists on the server (Id greater than 0) is checked in if the
		/// document is dirty and the command allows it, then the result is whether the node is
		/// available. A file not yet on the server is uploaded from LocalFileName into its parent
		/// folder, and ProjectFile is replaced by the node that comes back.
		/// </summary>
		public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
		{
			if (ProjectFile.Id > 0)
			{
				if (Document != null && Document.IsDirty && ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel && studioProjectViewModel.CheckinFileCommand.CanExecute(ProjectFile))
				{
					StudioManager.WaitToFinishAsyncTask(studioProjectViewModel.CheckinFileCommand.ExecuteAsync(ProjectFile));
				}
				RefreshCheckOutState();
				return ProjectFile.IsAvailable;
			}
			if (!(ProjectFile.ViewModel is StudioProjectViewModel projectViewModel))
			{
				return false;
			}
			AddProjectFilesArgs args = new AddProjectFilesArgs(ProjectFile.Parent as ProjectFolderNode, new List<string> { LocalFileName });
			try
			{
				System.Threading.Tasks.Task<IProjectFileNode> task = projectViewModel.UploadNewDocument(args);
				StudioManager.WaitToFinishAsyncTask(task);
				// Reading Result after the wait yields the uploaded node; a faulted task throws
				// here and the catch turns that into false.
				ProjectFile = task.Result;
				ProjectFile.IsOpen = true;
				RefreshCheckOutState();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Shared by CheckIn and CheckInCommentDlg. An existing file must be checked out by me and
		/// pass the command's CanExecute, or the method returns false. A file with no server Id is
		/// uploaded instead. Success is reported as the file no longer being checked out by me.
		/// </summary>
		private bool CheckIn(DradeZa.Document doc, IProjectFolderNode pProjectFolder, IProjectFileNode pProjectFile, string pLocalFilePath, bool pShowCommentDialog, string pComment = null, bool pIsMajor = false)
		{
			if (!(pProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel) || studioProjectViewModel.Project == null)
			{
				return false;
			}
			if (pProjectFile.Id > 0)
			{
				if (!pProjectFile.IsCheckedOutByMe)
				{
					return false;
				}
				if (Document != null && Document.IsDirty)
				{
					_ = Document;
				}
				if (!studioProjectViewModel.CheckinFileCommand.CanExecute(pProjectFile))
				{
					return false;
				}
				// The folder cast yields null when the parent is not a ProjectFolderNode; the args
				// are built either way.
				CheckinFileArgs args = new CheckinFileArgs(pProjectFile.Parent as ProjectFolderNode, pProjectFile, null, pComment);
				StudioManager.WaitToFinishAsyncTask(studioProjectViewModel.CheckinFileCommand.ExecuteAsync(args));
			}
			else
			{
				AddProjectFilesArgs uploadArgs = new AddProjectFilesArgs(pProjectFile.Parent as ProjectFolderNode, new List<string> { LocalFileName });
				System.Threading.Tasks.Task<IProjectFileNode> task = studioProjectViewModel.UploadNewDocument(uploadArgs);
				StudioManager.WaitToFinishAsyncTask(task);
				ProjectFile = task.Result;
			}
			return !pProjectFile.IsCheckedOutByMe;
		}

		/// <summary>
		/// Editable copies and revision copies never pull from the server. For other types, the
		/// project copy is downloaded when FileNeedsDownload says so, and true then means new
		/// content was fetched.
		/// </summary>
		public override bool CheckForUpdate()
		{
			switch (DocumentState)
			{
			case DocType.WorkingCopy:
			case DocType.ConflictedEdit:
			case DocType.RogueEdit:
			case DocType.RevisionCopy:
				return false;
			default:
				if (ProjectFile.ViewModel.Project == null)
				{
					return false;
				}
				if (StudioProjectViewModel.FileNeedsDownload(ProjectFile.ProjectFile, ProjectFile.ProjectFile.GetProjectCopyPathNonAsync()))
				{
					StudioManager.WaitToFinishAsyncTask((ProjectFile.ViewModel as StudioProjectViewModel).DownloadAndShowProgress(ProjectFile));
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The order of checks matters: a pending, non-conflicted, non-rogue file is already
		/// editable, a rogue edit is accepted as it is, and a conflict refuses. Only after these
		/// does it start an edit-offline action, where lock-type checkout is not supported, or a
		/// real checkout.
		/// </summary>
		public override bool AutomatedCheckout(int pProgressID)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (!(ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel))
			{
				return false;
			}
			if (studioProjectViewModel.Project == null)
			{
				return false;
			}
			if (ProjectFile.ViewModel.PendingChanges.Contains(ProjectFile) && !ProjectFile.IsInConflict && !ProjectFile.IsRogueEdit)
			{
				return true;
			}
			if (ProjectFile.IsRogueEdit)
			{
				return true;
			}
			if (ProjectFile.IsInConflict)
			{
				return false;
			}
			System.Threading.Tasks.Task task = null;
			if (!StudioManager.Instance.IsFeatureSupported(Feature.CheckoutLockType))
			{
				EditOfflineArgs args = new EditOfflineArgs(ProjectFile);
				if (!studioProjectViewModel.EditOfflineCommand.CanExecute(ProjectFile))
				{
					return false;
				}
				task = studioProjectViewModel.EditOfflineCommand.ExecuteAsync(args);
			}
			else
			{
				if (!studioProjectViewModel.CheckoutFileCommand.CanExecute(ProjectFile))
				{
					return false;
				}
				task = studioProjectViewModel.CheckoutFileCommand.ExecuteAsync(ProjectFile);
			}
			if (task != null)
			{
				StudioManager.WaitToFinishAsyncTask(task);
			}
			RefreshCheckOutState();
			// Success means the file is among the pending changes, matched by Id, or its server
			// status is checked out by me.
			bool flag = studioProjectViewModel.PendingChanges.Any((IProjectFileNode p) => p.Id == ProjectFile.Id);
			if (!flag)
			{
				flag = ProjectFile.ProjectFile.Info.Status == ProjectFileState.CheckedOutByMe;
			}
			if (flag)
			{
				_dmsManager.DoUpdatedLocalFile(this, false);
			}
			return flag;
		}

		/// <summary>
		/// A null comment becomes empty. A dirty document is saved first, and a failed save aborts
		/// before anything reaches the server.
		/// </summary>
		public override bool AutomatedCheckin(int pProgressID, string pComments)
		{
			if (pComments == null)
			{
				pComments = string.Empty;
			}
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (!(ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel))
			{
				return false;
			}
			if (studioProjectViewModel.Project == null)
			{
				return false;
			}
			if (Document != null && Document.IsDirty && !Document.Save(APreferences.Keg.DocumentSaveMode))
			{
				return false;
			}
			// An existing file needs check-in support and must be pending, not conflicted, not
			// rogue and checked out by me. If the command then refuses, nothing is sent and the
			// result still comes from the refreshed state.
			if (ProjectFile.Id > 0)
			{
				if (!StudioManager.Instance.IsFeatureSupported(Feature.CheckIn))
				{
					return false;
				}
				if (!ProjectFile.ViewModel.PendingChanges.Contains(ProjectFile) || ProjectFile.IsInConflict || ProjectFile.IsRogueEdit)
				{
					return false;
				}
				if (!ProjectFile.IsCheckedOutByMe)
				{
					return false;
				}
				_inputManager.SetDefaultInteraction();
				_dmsManager.DoBeforeCheckIn(this);
				CheckinFileArgs args = new CheckinFileArgs(ProjectFile.Parent as ProjectFolderNode, ProjectFile, null, pComments);
				if (studioProjectViewModel.CheckinFileCommand.CanExecute(args))
				{
					StudioManager.WaitToFinishAsyncTask(studioProjectViewModel.CheckinFileCommand.ExecuteAsync(args));
				}
			}
			else
			{
				// A file not yet on the server is uploaded instead, which needs upload support;
				// ProjectFile is replaced only when the upload command allows the upload.
				if (!StudioManager.Instance.IsFeatureSupported(Feature.UploadFile))
				{
					return false;
				}
				_inputManager.SetDefaultInteraction();
				_dmsManager.DoBeforeCheckIn(this);
				AddProjectFilesArgs uploadArgs = new AddProjectFilesArgs(ProjectFile.Parent as ProjectFolderNode, new List<string> { LocalFileName });
				if (studioProjectViewModel.UploadFileCommand.CanExecute(uploadArgs))
				{
					System.Threading.Tasks.Task<IProjectFileNode> task = studioProjectViewModel.UploadNewDocument(uploadArgs);
					StudioManager.WaitToFinishAsyncTask(task);
					ProjectFile = task.Result;
				}
			}
			RefreshCheckOutState();
			// True means the file ended up not checked out by me, which covers both a completed
			// check-in and a new upload.
			return !ProjectFile.IsCheckedOutByMe;
		}

		/// <summary>
		/// Sends the saved local content to the server but keeps the checkout. It requires a
		/// pending, non-conflicted, non-rogue file and both check-in and lock-type checkout
		/// support.
		/// </summary>
		public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (!(ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel))
			{
				return false;
			}
			if (studioProjectViewModel.Project == null)
			{
				return false;
			}
			if (!ProjectFile.ViewModel.PendingChanges.Contains(ProjectFile) || ProjectFile.IsInConflict || ProjectFile.IsRogueEdit)
			{
				return false;
			}
			if (!StudioManager.Instance.IsFeatureSupported(Feature.CheckIn))
			{
				return false;
			}
			if (!StudioManager.Instance.IsFeatureSupported(Feature.CheckoutLockType))
			{
				return false;
			}
			// Document is null-checked here, as in AutomatedCheckin.
			if (Document != null && Document.IsDirty && !Document.Save(APreferences.Keg.DocumentSaveMode))
			{
				return false;
			}
			if (studioProjectViewModel.UpdateServerCopyCommand.CanExecute(ProjectFile))
			{
				studioProjectViewModel.UpdateServerCopyCommand.ExecuteAsync(ProjectFile);
			}
			RefreshCheckOutState();
			// Success here means the file is still checked out by me, the opposite of
			// AutomatedCheckin.
			return ProjectFile.IsCheckedOutByMe;
		}

		/// <summary>
		/// Releases a checkout only when the local file matches the server copy exactly; any
		/// difference keeps the checkout and returns false.
		/// </summary>
		public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
		{
			DocType documentState = DocumentState;
			if (documentState == DocType.ProjectCopy || documentState == DocType.RevisionCopy)
			{
				return false;
			}
			if (!(ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel))
			{
				return false;
			}
			if (studioProjectViewModel.Project == null)
			{
				return false;
			}
			// A rogue edit is discarded first, so the size and CRC compare against the file as it
			// stands after that command has finished.
			if (ProjectFile.IsRogueEdit && studioProjectViewModel.DiscardChangesCommand.CanExecute(ProjectFile))
			{
				StudioManager.WaitToFinishAsyncTask(studioProjectViewModel.DiscardChangesCommand.ExecuteAsync(ProjectFile));
			}
			// The size comparison comes first, so the CRC is computed only when the lengths match.
			// Example: a local file of 1,024 bytes against a server size of 2,048 returns false at
			// once.
			FileInfo fileInfo = new FileInfo(LocalFileName);
			if (fileInfo.Length != ProjectFile.ProjectFile.Info.Size)
			{
				return false;
			}
			int serverCrc = ProjectFile.ProjectFile.Info.CRC.AsInt;
			int localCrc = CRC32.CalculateCRC(LocalFileName);
			if (serverCrc != localCrc)
			{
				return false;
			}
			// Reached only when both size and CRC match. The result is whether the file is no
			// longer checked out by me after the refresh.
			if (studioProjectViewModel.UndoCheckoutFileCommand.CanExecute(ProjectFile))
			{
				StudioManager.WaitToFinishAsyncTask(studioProjectViewModel.UndoCheckoutFileCommand.ExecuteAsync(ProjectFile));
			}
			RefreshCheckOutState();
			return !ProjectFile.IsCheckedOutByMe;
		}

		/// <summary>
		/// Does nothing for revision copies or when the view model has no project.
		/// </summary>
		public override void ShowProperties()
		{
			if (DocumentState == DocType.RevisionCopy || !(ProjectFile.ViewModel is StudioProjectViewModel studioProjectViewModel) || studioProjectViewModel.Project == null)
			{
				return;
			}
			PropertiesArgs args = new PropertiesArgs(ProjectFile);
			studioProjectViewModel.PresentPropertiesCommand.Execute(args);
		}

		public override string RemoteFileName => ProjectFile.Label;

		public override string RemoteFilePath => ProjectFile.ViewModel.GetRemoteFilePath(ProjectFile);

		/// <summary>
		/// The path chosen by the constructor; the base class's own local path field backs it.
		/// </summary>
		public override string LocalFileName => m_sLocalPath;

		/// <summary>
		/// When the parent is not a folder node, null is passed to the explorer call.
		/// </summary>
		public override void ExploreFilePath()
		{
			if (ProjectFile.Parent is ProjectFolderNode projectFolderNode)
			{
				DMSStudioProject.Instance.ExploreFilePath(ProjectFile.ViewModel.GetRemoteFolderPath(projectFolderNode));
			}
			else
			{
				DMSStudioProject.Instance.ExploreFilePath(null);
			}
		}

		public override bool EnableVersionHistory => true;

		public override void ShowVersionHistory()
		{
			StudioProjectViewModel studioProjectViewModel = ProjectFile.ViewModel as StudioProjectViewModel;
			if (studioProjectViewModel.PresentFileRevisionHistoryDialogCommand.CanExecute(ProjectFile))
			{
				studioProjectViewModel.PresentFileRevisionHistoryDialogCommand.ExecuteAsync(ProjectFile);
			}
		}

		/// <summary>
		/// Builds a new folder wrapper on each call; null when the parent is not a folder node.
		/// </summary>
		public override ADMSFolder GetDMSFolder()
		{
			if (!(ProjectFile.Parent is ProjectFolderNode projectFolderNode))
			{
				return null;
			}
			string path = ProjectFile.ViewModel.GetRemoteFolderPath(projectFolderNode);
			return new DMSStudioProjectFolder(base.DMS, path, ProjectFile.ViewModel as StudioProjectViewModel, projectFolderNode, _dmsManager.MessageManager, _inputManager);
		}

		/// <summary>
		/// Project documents are never offered for session use.
		/// </summary>
		public override bool CanBeAddedToSession => false;

		public override void SilentOpenedDMSDocument()
		{
			(ProjectFile.ViewModel as StudioProjectViewModel).SetPageOpened(ProjectFile);
		}

		public override void NewUploadedDocumentOpened()
		{
			ProjectFile.IsOpen = true;
		}

		public override void CloseDMSDocument()
		{
			ProjectFile.IsOpen = false;
		}

		/// <summary>
		/// A shell node counts as invalid, so true means a real project file node.
		/// </summary>
		public override bool IsProjectFileAndValid()
		{
			return !(ProjectFile is StudioProjectFileShell);
		}

		public override IDocOpenInterceptor GetOpenInterceptor(DradeZa.Document d)
		{
			return new StudioProjectFileDocOpenInterceptor(d);
		}

		/// <summary>
		/// Revision copies get their own title builder; every other type shares the standard one.
		/// </summary>
		public override ITitleBuilder GetTitleBuilder(DradeZa.Document d)
		{
			if (DocumentState == DocType.RevisionCopy)
			{
				return new StudioProjectFileRevisionTitleBuilder(d);
			}
			return new StudioProjectFileTitleBuilder(d);
		}

		/// <summary>
		/// Chosen the same way as the title builder, with a separate menu for revision copies.
		/// </summary>
		public override IDocumentContextMenuBuilder GetContextMenuBuilder(DradeZa.Document d)
		{
			if (DocumentState == DocType.RevisionCopy)
			{
				return new StudioProjectFileRevisionContextMenuBuilder(d);
			}
			return new StudioProjectFileContextMenuBuilder(d);
		}

		/// <summary>
		/// These values come through the node's project info on each read.
		/// </summary>
		public string ProjectName => ProjectFile.ProjectFile.Project.Info.Name;

		public string ProjectId => ProjectFile.ProjectFile.Project.Info.Id.Value;

		/// <summary>
		/// Exposes the project file node as the source object for the interface.
		/// </summary>
		public object DocumentSource => ProjectFile;
	}
}
