/*
 * Opens one revision of a project file in a progress dialog, choosing between three open tasks.
 * The revision's info is first refreshed through the project context, so the choice is made on
 * current latest-revision and CRC values. ThrowIfNotReady is a separate guard that rejects
 * revisions marked unavailable.
 */
using System;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class OpenRevisionWorkflowService : IOpenRevisionWorkflowService
	{
		private readonly IProjectContext m_oProjectContext;

		public OpenRevisionWorkflowService(IProjectContext pProjectContext)
		{
			m_oProjectContext = pProjectContext;
		}

		public void ThrowIfNotReady(IProjectFileRevision pRevision)
		{
			if (!pRevision.RevisionAvailable)
			{
				throw new InvalidOperationException(Resources.ErrTheRevisionIsNotAvailable);
			}
		}

		/// <summary>
		/// Both conditions must hold: a latest revision whose local CRC equals its revision CRC
		/// counts as the project copy. If either CRC differs, or a newer revision exists, it does
		/// not.
		/// </summary>
		private bool IsProjectCopy(IProjectFileRevision pRevision)
		{
			//if this revision is the latest AND it's local CRC matches revision CRC
			bool retVal = true;
			retVal = retVal && pRevision.IsLatestRevision;
			retVal = retVal && pRevision.CRC == pRevision.RevisionCRC;

			return retVal;
		}

		public void OpenRevision(IProjectFileRevision pRevision)
		{
			AbstractSingleProgressTask _task = null;

			// The refresh must come before IsProjectCopy, which reads IsLatestRevision and the
			// CRCs.
			m_oProjectContext.UpdateProjectFileInfo(pRevision);

			// Three cases: a matching latest revision opens the existing project copy, any other
			// non-Pending revision opens that revision, and a Pending revision is opened with
			// openAsProjectCopy set to false.
			if (IsProjectCopy(pRevision))
			{
				_task = new UIModels.OpenProjectCopyModel(m_oProjectContext, pRevision);
			}
			else if (pRevision.Type != DradeZa.MeasurementEngine.Types.ProjectItemHistoryRecordType.Pending)
			{
				_task = new UIModels.OpenRevisionModel(m_oProjectContext, pRevision);
			}
			else
			{
				//open the Pending revision.  It becomes the worikng Copy and we don't need to save it as a Project Copy.
				_task = new Mirilix.Windows.Tabs.Studio.UIModels.OpenProjectFileModel(m_oProjectContext, pRevision, openAsProjectCopy: false);
			}
			using (var view = new ProgressTaskView(_task))
			{
				view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
			}
		}
	}
}
