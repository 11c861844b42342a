/*
 * Connects the Studio project client to the DMS bridge contract. It covers sign-in and sign-out,
 * opening project files, saving a document into a project by overwrite or upload, and check-out
 * and check-in. Most public entry points follow the same sequence: make sure the client is signed
 * in (calling Login only when it is not), join the project named by the path or refuse when a
 * different project is active, resolve the project file, then run a workflow wrapped in
 * SafeWorkflowContext. Success is read back afterwards from the file's state or from the open
 * documents, not from a workflow return value. Initialize must run before the event handlers do
 * anything: it subscribes to client events so that the DMS state follows sign-in, and so that each
 * loaded project's file-closing event offers check-in choices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using static DradeZa.Documents;
using DradeZa.Util;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Workflows.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Client;
using DocumentType = Mirilix.Framework.DocComponents.AStudioProjectDocComponent.DocType;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio
{
	using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
	using ProjectFileClosingEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosingEventArgs;
	using IWorkflow = Mirilix.Windows.Tabs.Studio.Workflows.IWorkflow;
	using static Mirilix.Framework.Redline;
	public class DMSBridgeStudio : ADMSBridge
	{
		/// <summary>
		/// Holds the one shared bridge; it is created lazily by Instance because the constructor is
		/// private.
		/// </summary>
		private static DMSBridgeStudio _singleton;

		/// <summary>
		/// Builds the instance on first access and returns the same object on every later call.
		/// </summary>
		public static DMSBridgeStudio Instance {
			get
			{
				if (_singleton == null) {
					_singleton = new DMSBridgeStudio ();
				}
				return _singleton;
			}
		}

		private DMSBridgeStudio()
		{
		}

		/// <summary>
		/// Looked up through the dock tab named "Studio" on every access rather than cached, so it
		/// reflects the tab's current panel.
		/// </summary>
		private StudioPanel StudioPanel {
			get {
				DockTabStudio studioTab = Core.DockTabs ["Studio"] as DockTabStudio;
				return studioTab.StudioPanel;
			}
		}

		/// <summary>
		/// Sign-in runs through the Studio panel; the result is whatever the client reports
		/// afterwards, so a cancelled or failed sign-in yields false.
		/// </summary>
		public override bool Login()
		{
			StudioPanel.SignInOnline ();
			return StudioManager.Client.SignedIn;
		}

		/// <summary>
		/// Reports success as the client no longer being signed in after Logout, not as a value
		/// returned by Logout.
		/// </summary>
		public override bool LogoutInternal()
		{
			StudioManager.Client.Logout ();
			return !StudioManager.Client.SignedIn;
		}

		/// <summary>
		/// The output list is never filled here. On OK it stays empty and the chosen files are
		/// opened through workflows instead; on cancel or on any failure while opening it is set to
		/// null.
		/// </summary>
		public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList)
		{
            pDMSDocumentList = new List<ADMSDocument>();
			DialogResult result = DialogResult.Retry;
			// Login is attempted only when the client is not already signed in; if it still fails,
			// Retry is returned before any dialog is built.
			if (!StudioManager.Client.SignedIn && !Login ()) {
				return DialogResult.Retry;
			}

			DialogOpenProjectFile dialog = null;
			// A non-empty initial directory names a project. If no project is active it is joined;
			// if a different one is active, the call stops with an error rather than leaving that
			// project.
			if (!string.IsNullOrEmpty(pInitialDirectory)) {
				StudioPathString pathString = StudioPathString.FromString(pInitialDirectory);
				if (!StudioManager.Client.InProject) {
					StudioManager.Client.JoinProject (pathString.ProjectID);
				} else if (!StudioManager.Client.ActivelyInProject (pathString.ProjectID)) {
					// Don't do anything at all. We don't want to leave the current project we are in
					Core.DoErrorMessage (Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
					return DialogResult.Retry;
				}

				// JoinProject may not succeed, so InProject is checked again. If there is still no
				// project, no folder dialog is built here and the fallback below opens a
				// client-only dialog.
				if (StudioManager.Client.InProject) {
					IProjectFolder projectFolder = null;
					try {
						projectFolder = StudioManager.Client.ActiveProject.LoadProjectFolderByPath(pathString.ProjectPartialPath);
						// A path that does not resolve to a folder falls back to folder ID 0, used
						// here as the project root.
						if (projectFolder == null) {
							// Default the root folder for the project
							projectFolder = StudioManager.Client.ActiveProject.FindFolderByID(0);
						}
					} catch (Exception e) {
						// Folder-loading errors are shown to the user and end the call with Abort
						// before any dialog appears.
						Core.DoErrorMessage(e.Message);
						return DialogResult.Abort;
					}

					dialog = new DialogOpenProjectFile(StudioManager.Client, projectFolder);
				}
			} else if (StudioManager.Client.InProject) {
				// Without an initial directory but inside a project, the dialog starts at the root
				// folder, ID 0.
				IProjectFolder projectFolder = StudioManager.Client.ActiveProject.FindFolderByID(0);
				dialog = new DialogOpenProjectFile(StudioManager.Client, projectFolder);
			}
			if (dialog == null) {
				dialog = new DialogOpenProjectFile (StudioManager.Client);
			}
					
			result = dialog.ShowDialog (Revu.Application);
			try {
				if (result == DialogResult.OK) {					
					// Files already open are skipped. Each of the others is opened in turn, with
					// check-out on open taken from the dialog's checkbox.
					foreach(IProjectFile projectFile in dialog.SelectedFiles) {
						// Assuming we don't need to reopen if the file is open 
						if (!projectFile.IsOpen) {
							var openFileWorkflow = new OpenFileWorkflow(StudioManager.Client.ActiveProject, projectFile, dialog.CheckOutOnOpen);
							IWorkflow workflow = new SafeWorkflowContext(openFileWorkflow);
							workflow.Execute();
						}
					}
				} else {
					pDMSDocumentList = null; // We cancelled
				}
			} catch {
				pDMSDocumentList = null;
                result = DialogResult.Retry;
			}
			dialog.Dispose ();
			return result;
		}

		/// <summary>
		/// pFileName only supplies the default file name shown in the dialog. Every failure path
		/// sets pDMSDocument to null before returning.
		/// </summary>
		public override DialogResult SaveAsDlg(DradeZa.Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument)
		{
			if (!StudioManager.Client.SignedIn && !Login ()) {
				pDMSDocument = null;
				return DialogResult.Retry;
			}
			try {
				IStudioClient client = StudioManager.Client;
				IProjectContext project = StudioManager.Client.ActiveProject;

				// Reader mode throws here; the general catch below turns that into an error
				// message and a Cancel result.
				if (Revu.Application.Reader) {
					throw new InvalidOperationException (Resources.StrStudioUpgradeRequired);
				}

				DialogSaveProjectFile dialog;
				if (StudioManager.Client.InProject) {
					dialog = new DialogSaveProjectFile (client, project.FindFolderByID (0), Path.GetFileName (pFileName));
				} else {
					dialog = new DialogSaveProjectFile (client);
				}

				using (dialog) {
					DialogResult result = dialog.ShowDialog(Revu.Application);
					// The save dialog can change the active project, so the project is re-read
					// before it is used.
					project = StudioManager.Client.ActiveProject; // updated to reflect change of project

					if (result == DialogResult.OK) {
						IProjectFolder projectFolder = dialog.ProjectFolder;
						string fileName = dialog.FileName;
                        // The folder URI and the chosen name are combined and parsed back, so the
                        // project-relative path can be used to look up an existing file. For
                        // example, a folder URI plus "a.pdf" yields the partial path of "a.pdf" in
                        // that folder.
                        string folderPath = StudioManager.Client.ActiveProject.GetURIFor(projectFolder);
						string fullPath = StudioPathString.Combine(folderPath, fileName);
                        StudioPathString pathString = StudioPathString.FromString(fullPath);

						IProjectFile existingFileForThisFilePath = StudioManager.Client.ActiveProject.LoadProjectFileByPath(pathString.ProjectPartialPath);
						// Saving over a file that is currently open is refused before the
						// overwrite or upload starts.
						if (existingFileForThisFilePath != null && existingFileForThisFilePath.IsOpen) {
							throw new InvalidOperationException(string.Format(Resources.ErrStrFileXIsAlreadyOpen, existingFileForThisFilePath.Name));
						}

						// The dialog's Overwrite flag selects between replacing an existing
						// project file and uploading a new one.
						if (dialog.Overwrite) {
							return OverwriteProjectFile(project, pathString, pDocument, out pDMSDocument);
						} else {
							return InsertProjectFile(project, projectFolder, pathString, pDocument, out pDMSDocument);
						}
					} else {
                        pDMSDocument = null;
						return result;
					}
                }
            } catch (OperationCanceledException) {
				pDMSDocument = null;
				return DialogResult.Cancel;
            } catch (Exception ex) {
				Core.DoErrorMessage (ex.Message);
				PDFUtil.Report.Err (ex);
				pDMSDocument = null;
				return DialogResult.Cancel;
			}
		}

        /// <summary>
        /// Replaces an existing project file in a fixed order: refuse if it has a pending change,
        /// refresh its info, ensure it is checked out by this user, write the document over the
        /// working copy, attach it as a Standard DMS document, then check it in with an empty
        /// comment. It returns Cancel with a null doc on its only return path; the association is
        /// made through SetDMSDocument instead.
        /// </summary>
        private DialogResult OverwriteProjectFile(IProjectContext project, StudioPathString studioPathString, DradeZa.Document pdfDoc, out ADMSDocument doc)
        {
			IProjectFile projectFile = project.LoadProjectFileByPath(studioPathString.ProjectPartialPath);
			if (project.HasPendingChange(projectFile)) {
				throw new InvalidOperationException(Resources.StrCannotOverwriteAFileThatHasAPendingChange);
			}
			project.UpdateProjectFileInfo(projectFile);

			// If the file is not already checked out by this user, a check-out workflow runs. Any
			// state other than CheckedOutByMe afterwards aborts the save as a cancellation.
			if (projectFile.State != ProjectFileState.CheckedOutByMe) {
				IWorkflow workflow = new CheckoutWorkflow(project, projectFile);
				workflow = new SafeWorkflowContext(workflow);
				workflow.Execute();

				if (projectFile.State != ProjectFileState.CheckedOutByMe) {
					// User canceled or there is some error.
					throw new OperationCanceledException();
				}
			}

			// The existing working copy is deleted first, so the save below writes a fresh file at
			// the same path.
			string filePath = project.GetWorkingCopyPathFor(projectFile);
			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}

			var context = Revu.Application.FindDocumentContext(pdfDoc);
			// -1 is passed when the document has no canvas, so no progress display is tied to the
			// save.
			int progressId = -1;
			if (context != null && context.DocumentCanvas != null) {
				progressId = context.DocumentCanvas.ProgressID;
			}
			bool isSaved = false;
			// Remote documents are saved with SaveAs, which reports progress; local ones are saved
			// with SaveAsTempFile. Both use the preferred save mode.
			if (pdfDoc.IsRemote) {
				isSaved = pdfDoc.SaveAs (filePath, DradeZa.APreferences.Keg.DocumentSaveMode, progressId);
			} else {
				isSaved = pdfDoc.SaveAsTempFile(filePath, DradeZa.APreferences.Keg.DocumentSaveMode);
			}
			if (!isSaved) {
				throw new InvalidOperationException(string.Format(Resources.StrCouldNotSaveFile, filePath));
			}
			DMSStudioProjectDocument projDocCreated = DMSStudioProjectDocument.FromProjectFile(projectFile, DocumentType.Standard);
			pdfDoc.SetDMSDocument(projDocCreated);

			// Check-in runs through a progress view, shown after the configured delay, with an
			// empty comment.
			CheckInProjectFileModel uiModel = new CheckInProjectFileModel(project, projectFile, String.Empty);
			using (var view = new ProgressTaskView(uiModel)) {
				view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
			}
			doc = null;
			return DialogResult.Cancel;
		}

		/// <summary>
		/// Uploads a new project file. The document is saved into its own temp folder under the
		/// target name, uploaded into the chosen folder, then looked up again by path. If that
		/// lookup finds nothing, the upload is treated as cancelled.
		/// </summary>
		private DialogResult InsertProjectFile(IProjectContext project, IProjectFolder projectFolder, StudioPathString studioPathString, DradeZa.Document pdfDoc, out ADMSDocument doc)
		{
            string sFileName = System.IO.Path.GetFileName(studioPathString.ToString());
            string sTempFolder = pdfDoc.GetTempFolder(true);
            string sWorkingCopyPath = System.IO.Path.Combine(sTempFolder, sFileName);

			var context = Revu.Application.FindDocumentContext(pdfDoc);
			int progressId = -1;
			if (context != null && context.DocumentCanvas != null) {
				progressId = context.DocumentCanvas.ProgressID;
			}
			bool isSaved = false;
			if (pdfDoc.IsRemote) {
				isSaved = pdfDoc.SaveAs (sWorkingCopyPath, DradeZa.APreferences.Keg.DocumentSaveMode, progressId);
			} else {
				isSaved = pdfDoc.SaveAsTempFile(sWorkingCopyPath, DradeZa.APreferences.Keg.DocumentSaveMode);
			}
			if (!isSaved) {
				throw new InvalidOperationException(string.Format(Resources.StrCouldNotSaveFile, sWorkingCopyPath));
			}

			UploadProjectFilesModel uiModel = new UploadProjectFilesModel(project, projectFolder, sWorkingCopyPath);
			using (var view = new ProgressTaskView(uiModel)) {
				view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
			}

			IProjectFile newProjectFile = project.LoadProjectFileByPath(studioPathString.ProjectPartialPath);
			if (newProjectFile == null) {
				throw new OperationCanceledException ();
			} else {
				// The new file is attached as a Temporary document. The finally block still points
				// its local file at the project copy, with check-out state None, even if releasing
				// the previous local file throws.
				DMSStudioProjectDocument projDocCreated = DMSStudioProjectDocument.FromProjectFile(newProjectFile, DocumentType.Temporary);
				pdfDoc.SetDMSDocument(projDocCreated);
				try {
					projDocCreated.ReleaseLocalFile();
				} finally
                {
					var projectCopyPath = project.GetProjectCopyPathFor(newProjectFile);
					projDocCreated.UpdateLocalFile(projectCopyPath, ADMSCheckoutState.None);
				}
				// Like the overwrite path, this returns Cancel with a null doc after associating
				// the document.
				doc = null;
				return DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Sign-in failure and a conflicting active project both report UnknownDMSType. A file
		/// missing from the project reports FileNotFound.
		/// </summary>
		public override DradeZa.Document OpenFile(string pFilePath, bool pCheckOut, out DocumentOpenResultEnu dore)
		{
			StudioPathString pathString = StudioPathString.FromString(pFilePath);
			if (!StudioManager.Client.SignedIn && !Login ()) {
				dore = DocumentOpenResultEnu.UnknownDMSType;
				return null;
			}
			if (!StudioManager.Client.InProject) {
                StudioManager.Client.JoinProject (pathString.ProjectID);
            }
            else if (!StudioManager.Client.ActivelyInProject (pathString.ProjectID)) {
                // Don't do anything at all. We don't want to leave the current project we are in
                Core.DoErrorMessage (Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                dore = DocumentOpenResultEnu.UnknownDMSType;
				return null;
			}

			DradeZa.Document returnDocument = null;
			if (StudioManager.Client.InProject) {
				IProjectFile projectFile = StudioManager.Client.ActiveProject.LoadProjectFileByPath(pathString.ProjectPartialPath);
				if (projectFile == null) {
					dore = DocumentOpenResultEnu.FileNotFound;
					return null;
				}

				var openFileWorkflow = new OpenFileWorkflow(StudioManager.Client.ActiveProject, projectFile, pCheckOut);
				// This workflow is not wrapped in SafeWorkflowContext and sits outside the try, so
				// its exceptions reach the caller.
				openFileWorkflow.Execute();
				try {
					// Open documents are searched by type in the order Temporary, Standard, Plan,
					// Drawing. If none is found, reading Document from null throws, and the catch
					// reports FileNotFound.
					DMSStudioProjectDocument studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Temporary);
					if (studioDocument == null) {
						studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Standard);
					} 
					if (studioDocument == null) {
						studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Plan);
					}
					if (studioDocument == null) {
						studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Drawing);
					}
					dore = DocumentOpenResultEnu.Success;
					returnDocument = studioDocument.Document;
				} catch {
					dore = DocumentOpenResultEnu.FileNotFound;
					returnDocument = null;
				}
			} else {
				dore = DocumentOpenResultEnu.FileNotFound;
				return null;
			}

            return returnDocument;
        }
        
		/// <summary>
		/// Answers by opening the file without check-out, so a DMS path also opens the document as
		/// a side effect.
		/// </summary>
		public override ADMSDocument IsDMSDocument(string pFilePath)
        {            
			DocumentOpenResultEnu openResult;
            DradeZa.Document document = OpenFile(pFilePath, false, out openResult);
			if (document != null) {
				return document.DMSDocument;
			}
            return null;
        }

		/// <summary>
		/// Opens the file with check-out requested and returns its DMS document, or null if opening
		/// failed.
		/// </summary>
		public override ADMSDocument CheckOut(string pDMSFilePath)
        {
			DocumentOpenResultEnu openResult;
            DradeZa.Document document = OpenFile(pDMSFilePath, true, out openResult);
            if (document != null)
            {
                return document.DMSDocument;
            }
            return null;
        }

		public override string SourcePath
		{
			get 
			{
				// This bridge exposes no source path; callers get an empty string.
				return string.Empty;
			}
		}

		// Initialization entry point
		public override void Initialize(ADMSItem pDMSItem)
		{
			// The state is marked Initialized before subscribing; the client-event handlers later
			// move it to Online or Offline.
			pDMSItem.DMS.DMSState = ADMSState.Initialized;

			StudioManager.Client.SignInEvent += StudioClient_SignedIn;
			StudioManager.Client.SignOutEvent += StudioClient_SignedOut;
			StudioManager.Client.LoadedActiveProjectEvent += StudioClient_LoadedProject;
			StudioManager.Client.UnloadingActiveProjectEvent += StudioClient_UnloadingProject;
		}

		/// <summary>
		/// Removes the same four handlers Initialize added, and is skipped when there is no client.
		/// </summary>
		public override void Uninitialize()
		{
			if (StudioManager.Client != null) {
				StudioManager.Client.SignInEvent -= StudioClient_SignedIn;
				StudioManager.Client.SignOutEvent -= StudioClient_SignedOut;
				StudioManager.Client.LoadedActiveProjectEvent -= StudioClient_LoadedProject;
				StudioManager.Client.UnloadingActiveProjectEvent -= StudioClient_UnloadingProject;
			}
		}

		/// <summary>
		/// Each loaded project gets its own file-closing handler; unloading removes it, so a
		/// project that is no longer active stops prompting.
		/// </summary>
		private void StudioClient_LoadedProject(IProjectContext proj)
		{
			proj.ProjectFileClosingEvent += ProjectContext_ProjectFileClosingEvent;
		}

		private void StudioClient_UnloadingProject(IProjectContext proj)
		{
			proj.ProjectFileClosingEvent -= ProjectContext_ProjectFileClosingEvent;
		}

		/// <summary>
		/// Only Standard documents that this user has checked out, while signed in, get the close
		/// prompt. Every other document type closes without one.
		/// </summary>
		private void ProjectContext_ProjectFileClosingEvent(ProjectFileClosingEventArgs args)
		{
			DocumentType docType = args.Document.GetComponent<AStudioProjectDocComponent>().DocumentType;
			switch (docType)
            {
                case DocumentType.Standard:
					if (args.ProjectFile.State == ProjectFileState.CheckedOutByMe && StudioManager.Client.SignedIn) {
						using (DialogCloseProjectFile dialog = new DialogCloseProjectFile ()) {
							dialog.ProjectFilePath = StudioManager.Client.ActiveProject.GetURIFor (args.ProjectFile);
							dialog.ShowDialog (Revu.Application);
							switch (dialog.CloseOption) {
							case CloseOptions.Ignore:
								break;
							case CloseOptions.Checkin:
								// The comment comes from the close dialog, so the check-in is told
								// not to show its own comment dialog.
								CheckIn (args.ProjectFile, false, dialog.Comment);
								break;
							case CloseOptions.UndoCheckout:
								UndoCheckOut (args.ProjectFile);
								break;
							case CloseOptions.UpdateServerCopy:
								UpdateCheckOut (args.ProjectFile, false, dialog.Comment);
								break;
							}
						}
					}
					break;
				default:
					break;
            }
		}

        /// <summary>
        /// Client events may arrive off the UI thread. The handler re-posts itself to the UI thread
        /// with BeginInvoke and returns, so the state is set only on that thread. Online mode maps
        /// to Online; every other mode maps to Offline.
        /// </summary>
        private void StudioClient_SignedIn(StudioClientMode mode)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action<StudioClientMode>(StudioClient_SignedIn), new object[] { mode });
                return;
            }

            switch (mode)
            {
                case StudioClientMode.OnlineMode:
                    DMSProxy.DMSProxyStudio.DMSState = ADMSState.Online;
                    break;
                default:
                    DMSProxy.DMSProxyStudio.DMSState = ADMSState.Offline;
                    break;
            }
        }

        /// <summary>
        /// Uses the same UI-thread marshalling as sign-in, then marks the DMS Offline.
        /// </summary>
        private void StudioClient_SignedOut()
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action(StudioClient_SignedOut));
                return;
            }
            DMSProxy.DMSProxyStudio.DMSState = ADMSState.Offline;
        }

		/// <summary>
		/// After sign-in, an empty path, an unresolved project or a missing file all return without
		/// a message. Only a conflicting active project shows an error.
		/// </summary>
		public override void OpenNonPDFFile (string pFilePath, bool pCheckout)
		{
			if (!StudioManager.Client.SignedIn && !Login ()) {
				return;
			}
			if (!string.IsNullOrEmpty(pFilePath)) {
				StudioPathString pathString = StudioPathString.FromString(pFilePath);
				if (!StudioManager.Client.InProject) {
					StudioManager.Client.JoinProject (pathString.ProjectID);
				} else if (!StudioManager.Client.ActivelyInProject (pathString.ProjectID)) {
					// Don't do anything at all. We don't want to leave the current project we are in
					Core.DoErrorMessage (Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
					return;
				}

				if (StudioManager.Client.InProject) {
					IProjectFile projectFile = StudioManager.Client.ActiveProject.LoadProjectFileByPath(pathString.ProjectPartialPath);
					if (projectFile != null) {
						var openFileWorkflow = new OpenFileWorkflow(StudioManager.Client.ActiveProject, projectFile, pCheckout);
						IWorkflow workflow = new SafeWorkflowContext(openFileWorkflow);
						workflow.Execute();
					}
				}
			}
		}

		/// <summary>
		/// Returns false when no project is active. With server-copy management, an existing
		/// conflict counts as success without running a workflow; otherwise success means the file
		/// ends up CheckedOutByMe. Without that feature, check-out means having a pending offline
		/// change: an existing change counts as success, and otherwise EditOfflineWorkflow runs and
		/// its result is judged the same way.
		/// </summary>
		public bool CheckOut(IProjectFile pProjectFile)
		{
			IProjectContext project = StudioManager.Client.ActiveProject;

			if (project == null)
				return false;

			if (project.IsFeatureSupported(Feature.ServerCopyManagement))
			{
				if(project.HasConflictFor(pProjectFile))
					return true;

				IWorkflow workflow = new CheckoutWorkflow(project, pProjectFile);
				workflow = new SafeWorkflowContext(workflow);
				workflow.Execute();
				return pProjectFile.State == ProjectFileState.CheckedOutByMe;
			}
			else
			{
				if(project.HasPendingChange(pProjectFile))
					return true;

				IWorkflow checkoutWorkflow = new EditOfflineWorkflow(project, pProjectFile);
				checkoutWorkflow = new SafeWorkflowContext(checkoutWorkflow);
				checkoutWorkflow.Execute();

				return project.HasPendingChange(pProjectFile);
			}
		}

        /// <summary>
        /// Success means the file is no longer CheckedOutByMe afterwards, so a file that was never
        /// checked out also yields true.
        /// </summary>
        public bool CheckIn(IProjectFile pProjectFile, bool pShowCommentDialog,string pComment = null)
        {
            IProjectContext project = StudioManager.Client.ActiveProject;
            if (project == null)
                return false;

            IWorkflow workflow = new CheckinWorkflow(project, pProjectFile, pShowCommentDialog, pComment);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();

            return pProjectFile.State != ProjectFileState.CheckedOutByMe;
        }

		/// <summary>
		/// Judged like CheckIn: true whenever the file is no longer CheckedOutByMe after the
		/// workflow.
		/// </summary>
		public bool UndoCheckOut(IProjectFile pProjectFile)
		{
            IProjectContext project = StudioManager.Client.ActiveProject;
            if (project == null)
                return false;
            
            IWorkflow workflow = new UndoCheckoutWorkflow(project, pProjectFile, false);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();

            return pProjectFile.State != ProjectFileState.CheckedOutByMe;
		}

        /// <summary>
        /// Unlike CheckIn, success here means the file is still CheckedOutByMe after the server
        /// copy is updated.
        /// </summary>
        public bool UpdateCheckOut(IProjectFile pProjectFile, bool pShowCommentDialog,string pComment = null)
		{
            IProjectContext project = StudioManager.Client.ActiveProject;
            if (project == null)
                return false;

			IWorkflow workflow = new UpdateServerCopyWorkflow(project, pProjectFile, pShowCommentDialog, pComment);
			workflow = new SafeWorkflowContext(workflow);
			workflow.Execute();

			return pProjectFile.State == ProjectFileState.CheckedOutByMe;
		}

		/// <summary>
		/// Opens the file dialog at the given folder; the result and the document list are
		/// discarded.
		/// </summary>
		public void ExploreFilePath(string pFolderName)
		{
			List<ADMSDocument> pDocumentList;
			this.OpenFilesDlg (pFolderName, true, true, DMSFileFilterType.All, out pDocumentList);
		}

		/// <summary>
		/// Returns the DMS document rather than the PDF document. Sign-in failure, a conflicting
		/// project, a missing file and a file that is already open all yield null; a lookup is made
		/// only for a file opened by this call.
		/// </summary>
		public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
		{
			StudioPathString pathString = StudioPathString.FromString(pFilePath);
			if (!StudioManager.Client.SignedIn && !Login ()) {
				return null;
			}
			if (!StudioManager.Client.InProject) {
				StudioManager.Client.JoinProject (pathString.ProjectID);
			}
			else if (!StudioManager.Client.ActivelyInProject (pathString.ProjectID)) {
				// Don't do anything at all. We don't want to leave the current project we are in
				Core.DoErrorMessage (Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
				return null;
			}

			if (StudioManager.Client.InProject) {
				IProjectFile projectFile = StudioManager.Client.ActiveProject.LoadProjectFileByPath(pathString.ProjectPartialPath);
				if (projectFile == null) {
					return null;
				}

				if (!projectFile.IsOpen) {
					var openFileWorkflow = new OpenFileWorkflow(StudioManager.Client.ActiveProject, projectFile, pCheckOut);
					IWorkflow workflow = new SafeWorkflowContext(openFileWorkflow);
					workflow.Execute();
					try {
						// Same type search order as OpenFile, but a failed lookup returns null
						// directly instead of throwing.
						DMSStudioProjectDocument studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Temporary);
						if (studioDocument == null) {
							studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Standard);
						} 
						if (studioDocument == null) {
							studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Plan);
						}
						if (studioDocument == null) {
							studioDocument = StudioManager.Client.ActiveProject.GetOpenDocumentFor (projectFile, DocumentType.Drawing);
						}
						return studioDocument;
					} catch {
						return null;
					}
				}
			}
			return null;
		}
	}
}
