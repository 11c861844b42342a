/*
 * Restores a project file to a chosen revision, and separately reopens that revision. The restore
 * runs as a busy task in a dialog: any document open as the file's working copy is asked to close
 * on the main thread, and then the project context restores the revision. The reopen runs in a
 * progress dialog and applies the user's checkout-on-open preference.
 */
using System;
using DradeZa;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class RestoreRevisionWorkflowService : IRestoreRevisionWorkflowService
	{
		private readonly IProjectContext m_oProjectContext;
		private readonly IProjectFileRevision m_oRevision;

		public RestoreRevisionWorkflowService(IProjectContext pProjectContext, IProjectFileRevision pRevision)
		{
			m_oProjectContext = pProjectContext;
			m_oRevision = pRevision;
		}

		public void ResetHeadRevision()
		{
			var oTask = new GenericBusyTask(Resources.StrPleaseWaitWhileWeRestoreTheRevision, new Action(RestoreRevision));
			using (var oView = new BusyTaskView(oTask))
			{
				oView.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
			}
		}

		public void OpenHeadRevision()
		{
			// The checkout-on-open preference is read at the moment of the call, so a change made
			// just before still takes effect.
			var oModel = new OpenProjectFileModel(m_oProjectContext, m_oRevision, PreferenceKeg.DMSProjectsCheckoutOnOpen, true);
			using (var oView = new ProgressTaskView(oModel))
			{
				oView.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
			}
		}

		private void RestoreRevision()
		{
			ITransition oTransition = new OpenFileTransition(m_oProjectContext, m_oRevision);
			DMSStudioProjectDocument dmsDocument = oTransition.SourceWorkingCopy();
			// When no working copy of the file is open, the restore goes straight ahead.
			if (dmsDocument != null)
			{
				//close the open working copy on the main thread before restoring
				Revu.Application.Invoke(new Action(() => Revu.Application.CloseDocument(dmsDocument.Document, true)));
			}
			// The close is requested before this call, so the document holding the working copy is
			// not left open while the context restores the revision.
			m_oProjectContext.RestoreRevision(m_oRevision);
		}
	}
}
