/*
 * Opens a project file for the user, in Revu or in its native program, and may check it out on the
 * way. DownloadIfNecessary decides whether the file counts as checked out by this user and
 * refreshes the file info. When a specification calls for it, it also downloads the file to the
 * marshalling service's temp path. UpdateActiveDocument reads that decision from
 * mCurrentlyCheckedOutByMe, so without a prior DownloadIfNecessary the flag stays false and no
 * working copy is prepared. Marshal, Transition and RevuIntegration are created on first read
 * unless injected beforehand.
 */
using DradeZa;
using DradeZa.DocumentManagementSystems;
using Mirilix.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using System;
using System.Diagnostics;
using System.IO;
namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveOpenFileAgentService : IOpenFileAgentService
	{
		private readonly ProjectContext mProjectContext;

		private readonly ProjectFile mProjectFile;

		private readonly bool mCheckoutOnOpen;

		private IOpenFileMarshallingService mFileMarshallingService;

		private ITransition mTransition;

		private IRevuIntegrationService mRevuIntegrationService;

		/// <summary>
		/// Written only by DownloadIfNecessary, and only when no working copy document is open. The
		/// open paths read it to decide on PrepareWorkingCopy and on the working-copy copy in
		/// OpenNativeDocument.
		/// </summary>
		private bool mCurrentlyCheckedOutByMe;

		public IOpenFileMarshallingService Marshal
		{
			get
			{
				if (mFileMarshallingService == null)
				{
					mFileMarshallingService = new OpenFileMarshallingService(mProjectContext);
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
					mTransition = new OpenFileTransition(mProjectContext, mProjectFile);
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

		public ActiveOpenFileAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile, bool pCheckoutOnOpen)
		{
			mProjectContext = pProjectContext;
			mProjectFile = pProjectFile;
			mCheckoutOnOpen = pCheckoutOnOpen;
		}

		public void DownloadIfNecessary()
		{
			// The flag is worked out from State before UpdateProjectFileInfo refreshes the file.
			// Example: State Current with checkout on open, not a PDF and no pending change gives
			// true; the same with a pending change gives false, and any state other than
			// CheckedOutByMe or Current gives false.
			bool currentlyCheckedOutByMe = false;
			if (mProjectFile.State == ProjectFileState.CheckedOutByMe)
			{
				currentlyCheckedOutByMe = !mProjectContext.HasPendingChange(mProjectFile);
			}
			else if (mProjectFile.State == ProjectFileState.Current)
			{
				currentlyCheckedOutByMe = (mCheckoutOnOpen && !mProjectFile.IsPDF && !mProjectContext.HasPendingChange(mProjectFile));
			}
			mProjectContext.UpdateProjectFileInfo(mProjectFile);
			DMSStudioProjectDocument dMSStudioProjectDocument = Transition.SourceWorkingCopy();
			// An open working copy document skips the download and leaves mCurrentlyCheckedOutByMe
			// unchanged.
			if (dMSStudioProjectDocument == null)
			{
				ProjectFileDownloadSpecification projectFileDownloadSpecification = new ProjectFileDownloadSpecification(mProjectContext);
				if (projectFileDownloadSpecification.IsSpecifiedBy(mProjectFile))
				{
					Marshal.UpdateRequired = true;
					mProjectContext.DownloadProjectFileTo(Marshal.TempFilePath, mProjectFile);
				}
				mCurrentlyCheckedOutByMe = currentlyCheckedOutByMe;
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
				// Both open, or only the working copy open, just activates the working copy
				// document. Only the project copy open swaps its file and opens a document.
				// Nothing open opens the file fresh.
				if (dMSStudioProjectDocument != null && dMSStudioProjectDocument2 != null)
				{
					AutoSwapDocuments(dMSStudioProjectDocument, dMSStudioProjectDocument2);
				}
				else if (dMSStudioProjectDocument != null)
				{
					AutoSwapOutFile(dMSStudioProjectDocument);
				}
				else if (dMSStudioProjectDocument2 != null)
				{
					AutoActivateDocument(dMSStudioProjectDocument2);
				}
				else
				{
					AutoOpenDocument();
				}
			}
		}

		private void AutoSwapDocuments(DMSStudioProjectDocument pSourceProjectCopyDocument, DMSStudioProjectDocument pSourceWorkingCopyDocument)
		{
			// The project copy document is left as it is.
			Mirilix.Framework.Redline.Core.ActivateDocument(pSourceWorkingCopyDocument.Document);
		}

		private void AutoSwapOutFile(DMSStudioProjectDocument pSourceDocument)
		{
			try
			{
				// The document's local file is released before the marshalling service moves
				// files. The finally rebinds it to the project copy path even if those steps
				// throw, and a failed rebind closes the document as broken.
				if (pSourceDocument != null)
				{
					pSourceDocument.ReleaseLocalFile();
				}
				Marshal.UpdateProjectCopyFileReference(mProjectFile);
				if (mCurrentlyCheckedOutByMe)
				{
					Marshal.PrepareWorkingCopy(mProjectFile);
				}
			}
			finally
			{
				if (pSourceDocument != null)
				{
					try
					{
						string localFilename = mProjectContext.GetProjectCopyPathFor(mProjectFile);
						pSourceDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
						RevuIntegration.RefreshCheckedOutFlag(pSourceDocument);
						RevuIntegration.RefreshDMSStatus(pSourceDocument);
					}
					catch
					{
						RevuIntegration.CloseBrokenDMSDocument(pSourceDocument);
					}
				}
			}
			// Runs after the swap for every file type, without checking IsPDF.
			OpenPDFDocument();
		}

		private void AutoActivateDocument(DMSStudioProjectDocument pSourceDocument)
		{
			Mirilix.Framework.Redline.Core.ActivateDocument(pSourceDocument.Document);
		}

		private void AutoOpenDocument()
		{
			Marshal.UpdateProjectCopyFileReference(mProjectFile);
			// The working copy is prepared only for a file that DownloadIfNecessary found checked
			// out by this user.
			if (mCurrentlyCheckedOutByMe)
			{
				Marshal.PrepareWorkingCopy(mProjectFile);
			}
			if (mProjectFile.IsPDF)
			{
				OpenPDFDocument();
			}
			else
			{
				OpenNativeDocument();
			}
		}

		public void OpenPDFDocument()
		{
			// The document handed to Open carries the file and the transition's target state; only
			// a non-null result marks the file open in ProjectContext and is activated.
			DMSStudioProjectDocument pMockADMSDocument = DMSStudioProjectDocument.FromProjectFile(mProjectFile, Transition.TargetDocumentState);
			DradeZa.Documents.DocumentOpenResultEnu pOpenResult;
			string activeCopyPathFor = mProjectContext.GetActiveCopyPathFor(mProjectFile);
			Document document = Mirilix.Framework.Redline.Core.Documents.Open(activeCopyPathFor, false, out pOpenResult, true, pMockADMSDocument);
			if (document != null)
			{
				mProjectContext.Open(mProjectFile);
				Mirilix.Framework.Redline.Core.ActivateDocument(document, true);
			}
		}

		private void OpenNativeDocument()
		{
			if (mCheckoutOnOpen && !mProjectFile.IsPDF)
			{
				ProjectFileCheckoutReadySpecification projectFileCheckoutReadySpecification = new ProjectFileCheckoutReadySpecification(mProjectContext);
				if (projectFileCheckoutReadySpecification.IsSpecifiedBy(mProjectFile))
				{
					string localFilename = mProjectContext.GetProjectCopyPathFor(mProjectFile);
					// The CRC of the project copy is taken before any copying and passed to
					// CheckOut.
					int localCrc = CRC32.CalculateCRC(localFilename);
					if (mCurrentlyCheckedOutByMe)
					{
						string workingFilename = mProjectContext.GetWorkingCopyPathFor(mProjectFile);
						if (File.Exists(workingFilename))
						{
							// The read-only flag is cleared first because File.Delete throws on
							// read-only files, and the old file must go because this File.Copy
							// call does not overwrite.
							File.SetAttributes(workingFilename, FileAttributes.Normal);
							File.Delete(workingFilename);
						}
						File.Copy(localFilename, workingFilename);
						// File.Copy carries over the source's attributes, so this clears a
						// read-only flag inherited from the project copy.
						File.SetAttributes(workingFilename, FileAttributes.Normal);
					}
					mProjectContext.CheckOut(mProjectFile, localCrc);
				}
			}
			// The file is marked open in the context whether or not a checkout happened. It is
			// then handed to the shell, which starts the program associated with its extension.
			mProjectContext.Open(mProjectFile);
			string activeFilename = mProjectContext.GetActiveCopyPathFor(mProjectFile);
			Process.Start(activeFilename);
		}
	}
}
