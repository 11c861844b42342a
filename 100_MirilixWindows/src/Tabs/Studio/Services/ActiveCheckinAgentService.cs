/*
 * Takes the Revu documents open for a project file through a check-in, and hands the check-in
 * itself to ProjectContext. UpdateActiveDocument asks the transition which documents are open as
 * project copy and as working copy, then picks one of four paths. On each path the marshalling
 * service prepares the project copy and removes the working copy. Each open document is released
 * around those steps and then rebound to the project copy path, or closed when both documents
 * share one local file. Marshal and Transition are built from the constructor's context (and
 * file), RevuIntegration without arguments, each on first read unless injected earlier.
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
	public class ActiveCheckinAgentService : ICheckinAgentService
	{
		private readonly ProjectContext mProjectContext;

		private readonly ProjectFile mProjectFile;

		private IRevuIntegrationService mRevuIntegrationService;

		private ICheckinFileMarshallingService mFileMarshallingService;

		private ITransition mTransition;

		/// <summary>
		/// The three service properties share one rule. The getter builds a default on first read.
		/// The setter accepts one non-null value only while the field is still empty, so a
		/// replacement must be set before anything reads the property, or the setter throws
		/// InvalidOperationException.
		/// </summary>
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

		public ICheckinFileMarshallingService Marshal
		{
			get
			{
				if (mFileMarshallingService == null)
				{
					mFileMarshallingService = new CheckinFileMarshallingService(mProjectContext);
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
					mTransition = new CheckinTransition(mProjectContext, mProjectFile);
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

		public ActiveCheckinAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			mProjectContext = pProjectContext;
			mProjectFile = pProjectFile;
		}

		public void CheckinWithComment(string comment)
		{
			// No open document is updated here; UpdateActiveDocument does that separately.
			mProjectContext.CheckIn(mProjectFile, comment);
		}

		public void UpdateActiveDocument()
		{
			// Called from another thread, the method re-runs itself on the thread that owns
			// Revu.Application through Invoke, so the document calls below happen there.
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(UpdateActiveDocument));
			}
			else
			{
				DMSStudioProjectDocument dMSStudioProjectDocument = Transition.SourceProjectCopy();
				DMSStudioProjectDocument dMSStudioProjectDocument2 = Transition.SourceWorkingCopy();
				// Example: a project copy document open alone takes the second branch; both open
				// takes the first, where a shared local file folds into the working-copy path.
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
			// When both documents point at the same local file, the project copy document is
			// closed and only the working copy document is released and rebound.
			if (pSourceWorkingCopyDocument.LocalFileName == pSourceProjectCopyDocument.LocalFileName)
			{
				Revu.Application.CloseDocument(pSourceProjectCopyDocument.Document, true);
				AutoReleaseWorkingCopyAgainstRevu(pSourceWorkingCopyDocument);
			}
			else
			{
				try
				{
					if (pSourceProjectCopyDocument != null)
					{
						pSourceProjectCopyDocument.ReleaseLocalFile();
					}
					// If the release or PrepareProjectCopy throws, the finally still rebinds the
					// document; the exception then leaves the method and the working-copy stage
					// below never runs.
					Marshal.PrepareProjectCopy(mProjectFile);
				}
				finally
				{
					if (pSourceProjectCopyDocument != null)
					{
						// A rebind that fails for any reason is absorbed by closing the document
						// through CloseBrokenDMSDocument.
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
					Marshal.RemoveWorkingCopy(mProjectFile);
				}
				finally
				{
					if (pSourceWorkingCopyDocument != null)
					{
						try
						{
							// The working copy document is rebound to the project copy path, not a
							// working copy path, and unlike the project copy document it also
							// takes the transition's target state; SetDefaultInteraction runs
							// whether or not the rebind worked.
							string localFilename = mProjectContext.GetProjectCopyPathFor(mProjectFile);
							pSourceWorkingCopyDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
							pSourceWorkingCopyDocument.DocumentState = Transition.TargetDocumentState;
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
				// Both file steps run here; unlike the working-copy path, the document keeps its
				// state and SetDefaultInteraction is not called.
				Marshal.PrepareProjectCopy(mProjectFile);
				Marshal.RemoveWorkingCopy(mProjectFile);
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
		}

		private void AutoReleaseWorkingCopyAgainstRevu(DMSStudioProjectDocument pSourceDocument)
		{
			try
			{
				if (pSourceDocument != null)
				{
					pSourceDocument.ReleaseLocalFile();
				}
				Marshal.PrepareProjectCopy(mProjectFile);
				Marshal.RemoveWorkingCopy(mProjectFile);
			}
			finally
			{
				if (pSourceDocument != null)
				{
					try
					{
						// After the file steps, the document points at the project copy path and
						// takes the transition's target state; SetDefaultInteraction runs even
						// when the rebind fails.
						string localFilename = mProjectContext.GetProjectCopyPathFor(mProjectFile);
						pSourceDocument.UpdateLocalFile(localFilename, mProjectFile.GetADMSState());
						pSourceDocument.DocumentState = Transition.TargetDocumentState;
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
			// With no document open, only the file steps run, in the same order as on the other
			// paths.
			Marshal.PrepareProjectCopy(mProjectFile);
			Marshal.RemoveWorkingCopy(mProjectFile);
		}
	}
}
