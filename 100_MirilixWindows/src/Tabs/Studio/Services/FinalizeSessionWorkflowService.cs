/*
 * Carries out the stages of finalizing a collaboration session, all using the same client,
 * session, web service and config fixed at construction. One stage clears the session by stopping
 * downloads, closing its markup documents and telling the server to finalize. A finalize task run
 * in a dialog produces the baked documents, and its dialog result is turned into exceptions for
 * the caller. Further stages remove the session locally and on the server, flush the active
 * project's finalization queue, and request a rollback when a global flag allows it.
 */
using System;
using System.Linq;
using DradeZa;
using DradeZa.DocComponents;
using DradeZa.MeasurementEngine.Types;
using DradeZa.PDFTypes;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class FinalizeSessionWorkflowService : IFinalizeSessionWorkflowService
	{
		private readonly IStudioClient m_oClient;
		private readonly ISession m_oSession;
		private readonly IStudioWebService m_oWebService;
		private readonly FinalizeSessionConfig m_oConfig;

		public FinalizeSessionWorkflowService(
			IStudioClient pStudioClient,
			ISession pSession,
			IStudioWebService pStudioWebService,
			FinalizeSessionConfig pConfig
			)
		{
			m_oClient = pStudioClient;
			m_oSession = pSession;
			m_oWebService = pStudioWebService;
			m_oConfig = pConfig;
		}

		public void KickUsers()
		{
			//Stop other download tasks (i.e. opening a file) that are still in progress
			m_oSession.CancelDownload();

			//Close all markups
			var markups = m_oSession.SessionDocuments.ToList();
			foreach (ISessionDocument sessionDocument in markups)
			{
				sessionDocument.Close();
			}

			//Tell the server to get our friends off the line
			m_oClient.FinalizeSession();
		}

		public void BakeDocuments()
		{
			var oTask = new FinalizeSessionModel(m_oSession, m_oClient, m_oWebService, m_oConfig);
			using (var oView = new LoggableTaskView(oTask))
			{
				var dr = oView.ShowDialog(Revu.Application);
				// Cancel becomes OperationCanceledException, and Abort lets the task rethrow its
				// own failure through ThrowIfFailed. Any other result, such as OK, returns
				// normally.
				switch (dr)
				{
					case System.Windows.Forms.DialogResult.Cancel:
						throw new OperationCanceledException();
					case System.Windows.Forms.DialogResult.Abort:
						oTask.ThrowIfFailed();
						break;
				}
			}
		}

		public void DeleteSession()
		{
			// The client leaves the session first, and then the server record is deleted by
			// session ID.
			m_oClient.LeaveSession(true);
			m_oWebService.DeleteSession(m_oSession.SessionID);
		}

		public void RefreshProjectDocuments()
		{
			// Without an active project there is no queue to flush, so nothing happens.
			if (m_oClient.InProject)
			{
				IProjectContext _project = m_oClient.ActiveProject;

				_project.FlushSessionFinalizationQueue();
			}
		}
		
		public void FinalizeRollback()
		{
			// The rollback request is sent only when the global flag is set; otherwise the call
			// does nothing.
			if (StudioClientUtil.FinalizeRollbackEnabled)
			{
				m_oWebService.FinalizeRollback(m_oSession.SessionID);
			}
		}
	}
}
