/*
 * Carries out the separate steps of finalizing a studio session against the client, the session
 * and the web service given to the constructor. The steps are: ending user access, producing the
 * final documents through a modal task dialog, deleting the session, flushing the project's
 * finalization queue, and an optional server rollback. Each public method is one step, and the
 * caller decides their order. The config and report options are used only to build the model in
 * BakeDocuments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class FinalizeSessionWorkflowService : IFinalizeSessionWorkflowService
    {
        private readonly IStudioClient client;
        private readonly IStudioSession session;
        private readonly IStudioWebService webservice;
        private readonly FinalizeSessionConfig simpleConfig;
        private readonly SessionReportOptions reportOptions;

        public FinalizeSessionWorkflowService( IStudioClient pStudioClient,
                                               IStudioSession pSession,
                                               IStudioWebService pStudioWebService,
                                               FinalizeSessionConfig pConfig,
                                               SessionReportOptions pReportOptions )
        {
            client = pStudioClient;
            session = pSession;
            webservice = pStudioWebService;
            simpleConfig = pConfig;
            reportOptions = pReportOptions;
        }

        /// <summary>
        /// Cancels any running download first, then closes every open session document, then tells
        /// the client to finalize.
        /// </summary>
        public void KickUsers()
        {
            session.CancelDownload();
            // Closes documents from a copied list, in case closing a document changes
            // SessionDocuments while it is being enumerated.
            List<IStudioSessionDocument> docs = session.SessionDocuments.ToList();
            foreach( IStudioSessionDocument doc in docs )
                doc.Close();
            client.FinalizeSession();
        }

        public void BakeDocuments()
        {
            var model = new FinalizeSessionModel( session, client, webservice, simpleConfig, reportOptions );
            // The view runs the model's task as a modal dialog owned by the DMS parent form, so
            // this call blocks until the dialog closes.
            using( var view = new LoggableTaskView( model ) )
            {
                DialogResult result = view.ShowDialog( Redline.Core.DMSManager.ParentForm );
                // Cancel becomes OperationCanceledException. Abort defers to ThrowIfFailed, which
                // surfaces the model's own failure. Any other result, such as OK, returns
                // normally.
                switch( result )
                {
                    case DialogResult.Cancel:
                        throw new System.OperationCanceledException();
                    case DialogResult.Abort:
                        model.ThrowIfFailed();
                        break;
                }
            }
        }

        public void DeleteSession()
        {
            // The client leaves the session before it is deleted on the server.
            client.LeaveSession( true );
            webservice.DeleteSession( session.SessionID );
        }

        public void RefreshProjectDocuments()
        {
            // Does nothing outside a project, because only an active project holds a finalization
            // queue to flush.
            if( client.InProject )
            {
                IProjectContext project = client.ActiveProject;
                project.FlushSessionFinalizationQueue();
            }
        }

        public void FinalizeRollback()
        {
            // Calls the server rollback only when the client-wide flag allows it; otherwise the
            // method does nothing.
            if( StudioClientUtil.FinalizeRollbackEnabled )
            {
                webservice.FinalizeRollback( this.session.SessionID );
            }
        }
    }
}
