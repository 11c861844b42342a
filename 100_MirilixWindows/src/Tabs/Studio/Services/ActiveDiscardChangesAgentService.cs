/*
 * Discards local changes to a project file. Any open working copy document is closed, the working
 * copy files are deleted, and ProjectContext is told to discard the change. Marshal and Transition
 * build defaults on first read and accept one non-null injected value only before that.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System;
using System.Windows.Forms;
namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveDiscardChangesAgentService : IDiscardChangesAgentService
	{
		private readonly ProjectContext mProjectContext;

		private readonly ProjectFile mProjectFile;

		private IDiscardChangesFileMarshallingService mFileMarshallingService;

		private ITransition mTransition;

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

		public IDiscardChangesFileMarshallingService Marshal
		{
			get
			{
				if (mFileMarshallingService == null)
				{
					mFileMarshallingService = new DiscardChangesFileMarshallingService(mProjectContext);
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

		public ActiveDiscardChangesAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			mProjectContext = pProjectContext;
			mProjectFile = pProjectFile;
		}

		public void UpdateActiveDocument()
		{
			// Called from another thread, the method re-runs itself on Revu.Application's thread.
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(UpdateActiveDocument));
			}
			else
			{
				DMSStudioProjectDocument dMSStudioProjectDocument = Transition.SourceWorkingCopy();
				if (dMSStudioProjectDocument != null)
				{
					// Only a working copy document is closed; an open project copy document stays
					// open.
					Mirilix.Framework.Redline.Core.Documents.Close(dMSStudioProjectDocument.Document, false);
				}
				// Files go first and the context second, so the context is updated only after
				// DiscardWorkingCopy returns, and that method swallows its own errors.
				Marshal.DiscardWorkingCopy(mProjectFile);
				mProjectContext.DiscardChanges(mProjectFile);
			}
		}
	}
}
