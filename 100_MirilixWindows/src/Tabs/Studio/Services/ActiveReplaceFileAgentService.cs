/*
 * Replaces a project file's contents with a file the user picks. PromptUserToSpecifyFile shows an
 * open-file dialog and stores either the chosen path or a cancel flag.
 * ThrowIfPromptUserToSpecifyFileCanceled turns that flag into an OperationCanceledException.
 * UpdateActiveDocument has the marshalling service replace the file from the stored path and
 * rebinds an open working copy document to the working copy path. Marshal, Transition and
 * RevuIntegration build defaults on first read and take one injected value only before that.
 */
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System;
using System.Windows.Forms;
namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveReplaceFileAgentService : IReplaceFileAgentService
	{
		private readonly ProjectContext mProjectContext;

		private readonly ProjectFile mProjectFile;

		/// <summary>
		/// Both fields are written only by PromptUserToSpecifyFile; without an OK result there,
		/// mFilePath is still null when it reaches ReplaceFile.
		/// </summary>
		private bool mUserCanceledFilePrompt;

		private string mFilePath;

		private IReplaceFileMarshallingService mFileMarshallingService;

		private IRevuIntegrationService mRevuIntegrationService;

		private ITransition mTransition;

		public IRevuIntegrationService RevuIntegration
		{
			get
			{
				if (mRevuIntegrationService == null)
				{
					mRevuIntegrationService = new RevuIntegrationService();
				}
				return mRevuIntegrationService;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				if (mRevuIntegrationService != null)
				{
					throw new InvalidOperationException();
				}
				mRevuIntegrationService = value;
			}
		}

		public IReplaceFileMarshallingService Marshal
		{
			get
			{
				if (mFileMarshallingService == null)
				{
					mFileMarshallingService = new ReplaceFileMarshallingService(mProjectContext);
				}
				return mFileMarshallingService;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				if (mFileMarshallingService != null)
				{
					throw new InvalidOperationException();
				}
				mFileMarshallingService = value;
			}
		}

		public ITransition Transition
		{
			get
			{
				if (mTransition == null)
				{
					mTransition = new ReplaceFileTransition(mProjectContext, mProjectFile);
				}
				return mTransition;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				if (mTransition != null)
				{
					throw new InvalidOperationException();
				}
				mTransition = value;
			}
		}

		public ActiveReplaceFileAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			mProjectContext = pProjectContext;
			mProjectFile = pProjectFile;
		}

		public void PromptUserToSpecifyFile()
		{
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(PromptUserToSpecifyFile));
			}
			else
			{
				using (OpenFileDialog openFileDialog = new OpenFileDialog())
				{
					// Several files can be selected, but FileName holds only the first of them.
					openFileDialog.Multiselect = true;
					openFileDialog.RestoreDirectory = true;
					openFileDialog.CheckFileExists = true;
					openFileDialog.CheckPathExists = true;
					ProjectFileFilterFactory projectFileFilterFactory = new ProjectFileFilterFactory(mProjectFile);
					openFileDialog.Filter = projectFileFilterFactory.GetFilter();
					DialogResult dialogResult = openFileDialog.ShowDialog(Revu.Application);
					// A result other than OK or Cancel changes neither field.
					switch (dialogResult)
					{
					case DialogResult.OK:
						mFilePath = openFileDialog.FileName;
						break;
					case DialogResult.Cancel:
						mUserCanceledFilePrompt = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Throws only after the dialog returned Cancel; the flag is never reset, so later calls on
		/// this instance keep throwing.
		/// </summary>
		public void ThrowIfPromptUserToSpecifyFileCanceled()
		{
			if (mUserCanceledFilePrompt)
			{
				throw new OperationCanceledException();
			}
		}

		public void UpdateActiveDocument()
		{
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(UpdateActiveDocument));
			}
			else
			{
				DMSStudioProjectDocument dMSStudioProjectDocument = Transition.SourceProjectCopy();
				DMSStudioProjectDocument dMSStudioProjectDocument2 = Transition.SourceWorkingCopy();
				// Only an open working copy document is released and rebound. An open project copy
				// document is closed when it shares the working copy's local file, and otherwise
				// left alone.
				if (dMSStudioProjectDocument != null && dMSStudioProjectDocument2 != null)
				{
					AutoRevuReleaseDocumentsFromLocalFile(dMSStudioProjectDocument, dMSStudioProjectDocument2);
				}
				else if (dMSStudioProjectDocument != null)
				{
					AutoReleaseProjectCopyAgainstProjectContext(dMSStudioProjectDocument);
				}
				else if (dMSStudioProjectDocument2 != null)
				{
					AutoReleaseWorkingCopyAgainstRevu(dMSStudioProjectDocument2);
				}
				else
				{
					NoCustomRevuReleaseDocuments();
				}
			}
		}

		private void AutoRevuReleaseDocumentsFromLocalFile(DMSStudioProjectDocument pSourceProjectCopyDocument, DMSStudioProjectDocument pSourceWorkingCopyDocument)
		{
			// Same local file: the project copy document is closed and the working-copy path
			// handles the rest.
			if (pSourceWorkingCopyDocument.LocalFileName == pSourceProjectCopyDocument.LocalFileName)
			{
				Revu.Application.CloseDocument(pSourceProjectCopyDocument.Document, true);
				AutoReleaseWorkingCopyAgainstRevu(pSourceWorkingCopyDocument);
			}
			else
			{
				try
				{
					if (pSourceWorkingCopyDocument != null)
					{
						pSourceWorkingCopyDocument.ReleaseLocalFile();
					}
					// If ReplaceFile throws, the finally still rebinds the document before the
					// exception moves on.
					Marshal.ReplaceFile(mFilePath, mProjectFile);
				}
				finally
				{
					if (pSourceWorkingCopyDocument != null)
					{
						try
						{
							// Rebinding goes to the working copy path; a failed rebind closes the
							// document as broken, and SetDefaultInteraction runs either way.
							string localFilename = mProjectContext.GetWorkingCopyPathFor(mProjectFile);
							pSourceWorkingCopyDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
							RevuIntegration.RefreshCheckedOutFlag(pSourceWorkingCopyDocument);
							RevuIntegration.RefreshDMSStatus(pSourceWorkingCopyDocument);
						}
						catch
						{
							RevuIntegration.CloseBrokenDMSDocument(pSourceWorkingCopyDocument);
						}
						finally
						{
							RevuIntegration.SetDefaultInteraction();
						}
					}
				}
			}
		}

		private void AutoReleaseProjectCopyAgainstProjectContext(DMSStudioProjectDocument pSourceDocument)
		{
			// The open project copy document is neither released nor rebound here; only the file
			// is replaced.
			Marshal.ReplaceFile(mFilePath, mProjectFile);
		}

		private void AutoReleaseWorkingCopyAgainstRevu(DMSStudioProjectDocument pSourceDocument)
		{
			try
			{
				if (pSourceDocument != null)
				{
					pSourceDocument.ReleaseLocalFile();
				}
				Marshal.ReplaceFile(mFilePath, mProjectFile);
			}
			finally
			{
				if (pSourceDocument != null)
				{
					try
					{
						string localFilename = mProjectContext.GetWorkingCopyPathFor(mProjectFile);
						pSourceDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
						RevuIntegration.RefreshCheckedOutFlag(pSourceDocument);
						RevuIntegration.RefreshDMSStatus(pSourceDocument);
					}
					catch
					{
						RevuIntegration.CloseBrokenDMSDocument(pSourceDocument);
					}
					finally
					{
						RevuIntegration.SetDefaultInteraction();
					}
				}
			}
		}

		private void NoCustomRevuReleaseDocuments()
		{
			// With no document open, only the file is replaced.
			Marshal.ReplaceFile(mFilePath, mProjectFile);
		}
	}
}
