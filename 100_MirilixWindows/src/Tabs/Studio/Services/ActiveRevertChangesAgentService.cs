/*
 * Reverts a project file's local changes and brings the Revu documents open for it in line.
 * DownloadIfNecessary refreshes the file info and, when a specification asks for it, sets
 * UpdateRequired and downloads the file to the marshalling service's temp path.
 * UpdateActiveDocument releases each open document's local file and runs
 * UpdateProjectCopyFileReference and RevertChanges. It then rebinds project copy documents to the
 * project copy path and working copy documents to the working copy path. Marshal, RevuIntegration
 * and Transition are built on first read and take one injected value only before that.
 */
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using System;
using System.Windows.Forms;
namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveRevertChangesAgentService : IRevertChangesAgentService
	{
		private readonly ProjectContext mProjectContext;

		private readonly ProjectFile mProjectFile;

		private IRevuIntegrationService mRevuIntegrationService;

		private IRevertChangesFileMarshallingService mFileMarshallingService;

		private ITransition mTransition;

		public IRevertChangesFileMarshallingService Marshal
		{
			get
			{
				if (mFileMarshallingService == null)
				{
					mFileMarshallingService = new RevertChangesFileMarshallingService(mProjectContext);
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

		public ITransition Transition
		{
			get
			{
				if (mTransition == null)
				{
					mTransition = new RevertChangesTransition(mProjectContext, mProjectFile);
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

		public ActiveRevertChangesAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			mProjectContext = pProjectContext;
			mProjectFile = pProjectFile;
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
				// Four cases, chosen by which documents the transition reports open; the file
				// steps stay the same, and only the documents touched around them differ.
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
					AutoWriteWorkingCopyAgainstRevu(dMSStudioProjectDocument2);
				}
				else
				{
					NoCustomRevuReleaseDocuments();
				}
			}
		}

		private void AutoRevuReleaseDocumentsFromLocalFile(DMSStudioProjectDocument pSourceProjectCopyDocument, DMSStudioProjectDocument pSourceWorkingCopyDocument)
		{
			// When both documents share one local file, the project copy document is closed and
			// the working-copy path runs both file steps.
			if (pSourceWorkingCopyDocument.LocalFileName == pSourceProjectCopyDocument.LocalFileName)
			{
				Revu.Application.CloseDocument(pSourceProjectCopyDocument.Document, true);
				AutoWriteWorkingCopyAgainstRevu(pSourceWorkingCopyDocument);
			}
			else
			{
				try
				{
					if (pSourceProjectCopyDocument != null)
					{
						pSourceProjectCopyDocument.ReleaseLocalFile();
					}
					// With two separate documents the steps are split. The project copy document
					// is released only around UpdateProjectCopyFileReference, and the working copy
					// document only around RevertChanges.
					Marshal.UpdateProjectCopyFileReference(mProjectFile);
				}
				finally
				{
					// The finally rebinds the document even if the step throws; the exception then
					// leaves the method and the working-copy stage does not run.
					if (pSourceProjectCopyDocument != null)
					{
						try
						{
							string localFilename = mProjectContext.GetProjectCopyPathFor(mProjectFile);
							pSourceProjectCopyDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
							RevuIntegration.RefreshCheckedOutFlag(pSourceProjectCopyDocument);
							RevuIntegration.RefreshDMSStatus(pSourceProjectCopyDocument);
						}
						catch
						{
							RevuIntegration.CloseBrokenDMSDocument(pSourceProjectCopyDocument);
						}
					}
				}
				try
				{
					if (pSourceWorkingCopyDocument != null)
					{
						pSourceWorkingCopyDocument.ReleaseLocalFile();
					}
					Marshal.RevertChanges(mProjectFile);
				}
				finally
				{
					if (pSourceWorkingCopyDocument != null)
					{
						try
						{
							// The working copy document is pointed back at the working copy path.
							// A failed rebind closes it as broken, and SetDefaultInteraction runs
							// in every case.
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
			try
			{
				if (pSourceDocument != null)
				{
					pSourceDocument.ReleaseLocalFile();
				}
				// Project copy reference first, then the revert, the order every path here keeps.
				Marshal.UpdateProjectCopyFileReference(mProjectFile);
				Marshal.RevertChanges(mProjectFile);
			}
			finally
			{
				if (pSourceDocument != null)
				{
					try
					{
						// Rebound to the project copy path; SetDefaultInteraction is not called on
						// this path.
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
		}

		private void AutoWriteWorkingCopyAgainstRevu(DMSStudioProjectDocument pSourceDocument)
		{
			try
			{
				if (pSourceDocument != null)
				{
					pSourceDocument.ReleaseLocalFile();
				}
				Marshal.UpdateProjectCopyFileReference(mProjectFile);
				Marshal.RevertChanges(mProjectFile);
			}
			finally
			{
				if (pSourceDocument != null)
				{
					try
					{
						// Rebound to the working copy path, unlike the project-copy-only path.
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
			// With no document open, only the two file steps run.
			Marshal.UpdateProjectCopyFileReference(mProjectFile);
			Marshal.RevertChanges(mProjectFile);
		}

		public void DownloadIfNecessary()
		{
			// File info is refreshed before the specification judges whether a download is needed.
			// Unlike the open-file service, this runs whether or not a working copy document is
			// open.
			mProjectContext.UpdateProjectFileInfo(mProjectFile);
			ProjectFileDownloadSpecification projectFileDownloadSpecification = new ProjectFileDownloadSpecification(mProjectContext);
			if (projectFileDownloadSpecification.IsSpecifiedBy(mProjectFile))
			{
				Marshal.UpdateRequired = true;
				mProjectContext.DownloadProjectFileTo(Marshal.TempFilePath, mProjectFile);
			}
		}
	}
}
