/*
 * Finalizes a collaboration session. It closes the session for users and closes session documents,
 * optionally bakes documents and a report through a progress dialog, deletes the session on the
 * server, and flushes the active project's finalization queue. Execute runs these steps in order
 * inside a try block. Any exception, including a user cancel in the progress dialog, triggers a
 * server rollback when rollback is enabled and is then rethrown. The rollback setting is read
 * lazily from server configuration and cached, or injected once beforehand.
 */
using System;
using System.Linq;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Mirilix.Windows.Tabs.Studio.Views;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using SessionReportOptions = Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration.SessionReportOptions;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    internal class FinalizeSessionWorkflow : IFinalizeSessionWorkflow
    {
        private readonly IStudioClient studioClient;
        private readonly ISession session;
        private readonly IStudioWebService studioWebService;
        private readonly FinalizeSessionConfig config;
        private readonly SessionReportOptions reportOptions;
        /// <summary>
        /// Null until the first read or an explicit set; after that it holds the cached value.
        /// </summary>
        private bool? finalizeRollbackEnabled;

        public FinalizeSessionWorkflow(
            IStudioClient pStudioClient,
            ISession pSession,
            IStudioWebService pStudioWebService,
            FinalizeSessionConfig pConfig,
            SessionReportOptions pReportOptions
            )
        {
            if (pStudioClient == null)
                throw new ArgumentNullException("pStudioClient");

            if (pSession == null)
                throw new ArgumentNullException("pSession");

            if (pStudioWebService == null)
                throw new ArgumentNullException("pStudioWebService");

            if (pConfig == null)
                throw new ArgumentNullException("pConfig");

            if (pReportOptions == null)
                throw new ArgumentNullException("pReportOptions");

            this.studioClient = pStudioClient;
            this.session = pSession;
            this.studioWebService = pStudioWebService;
            this.config = pConfig;
            this.reportOptions = pReportOptions;
        }

        public bool FinalizeRollbackEnabled
        {
            get
            {
                if (!finalizeRollbackEnabled.HasValue)
                    finalizeRollbackEnabled = StudioClientUtil.FinalizeRollbackEnabled;

                return finalizeRollbackEnabled.Value;
            }

            set
            {
                // Can be set only while no value is cached. Once the getter has read the
                // configuration, a set throws.
                if (this.finalizeRollbackEnabled.HasValue)
                    throw new InvalidOperationException();

                this.finalizeRollbackEnabled = value;
            }
        }
        
        public virtual void KickUsers()
        {
            // Any download in progress is canceled before documents are closed.
            this.session.CancelDownload();

            var sessionDocuments = this.session.SessionDocuments;
            if (sessionDocuments != null)
            {
                // Iterates over a ToList copy, so the loop is not enumerating the live collection
                // while documents close.
                foreach (var sessionDocument in sessionDocuments.ToList())
                {
                    sessionDocument.Close();
                }
            }

            // The client finalizes the session only after each session document has been closed.
            this.studioClient.FinalizeSession();
        }
        
        public virtual void BakeDocuments()
        {
            var model = this.CreateFinalizeSessionModel();
            this.ShowProgressDialog(model);
        }

        public virtual void ShowProgressDialog(AbstractLoggableTask model)
        {
            // Off the UI thread, the method re-invokes itself through the invoker with the same
            // model and returns once that call finishes.
            var invoker = Revu.Application.GetInvoker();

            if (invoker.InvokeRequired)
            {
                invoker.Invoke(new Action<AbstractLoggableTask>(this.ShowProgressDialog), new object[] { model });
                return;
            }

            using (var view = new LoggableTaskView(model))
            {
                var dialogResult = view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);

                // Cancel becomes OperationCanceledException, which Execute's catch turns into a
                // rollback. Abort surfaces the task's failure through ThrowIfFailed. Any other
                // result returns normally.
                switch (dialogResult)
                {
                    case System.Windows.Forms.DialogResult.Cancel:
                        throw new OperationCanceledException();

                    case System.Windows.Forms.DialogResult.Abort:
                        {
                            model.ThrowIfFailed();
                            break;
                        }
                }
            }
        }

        public virtual AbstractLoggableTask CreateFinalizeSessionModel()
        {
            return new FinalizeSessionModel(this.session, this.studioClient, this.studioWebService, this.config, this.reportOptions);
        }
        
        public virtual void DeleteSession()
        {
            // The client leaves the session before the server deletes it by its ID.
            this.studioClient.LeaveSession(true);
            this.studioWebService.DeleteSession(this.session.SessionID);
        }
        
        public virtual void RefreshProjectDocuments()
        {
            // Skipped when the client is not in a project.
            if (this.studioClient.InProject)
            {
                var activeProject = this.studioClient.ActiveProject;
                activeProject.FlushSessionFinalizationQueue();
            }
        }
        
        public virtual void FinalizeRollback()
        {
            // Does nothing unless rollback is enabled; otherwise the session ID is sent to the web
            // service.
            if (!FinalizeRollbackEnabled)
                return;

            this.studioWebService.FinalizeRollback(this.session.SessionID);
        }

        public void Execute()
        {
            try
            {
                this.KickUsers();

                // Baking is skipped only when the config says not to save and the report is
                // disabled. For example, SaveOption DoNotSave with the report enabled leaves
                // skipBakeDocuments false, so documents are baked. Any other save option also
                // bakes.
                bool skipBakeDocuments = true;
                skipBakeDocuments &= this.config.SaveOption == SaveOption.DoNotSave;
                skipBakeDocuments &= !this.reportOptions.Enabled;

                if (!skipBakeDocuments)
                {
                    this.BakeDocuments();
                }

                // Delete and refresh run only if baking completed or was skipped. A throw from
                // baking goes straight to the rollback.
                this.DeleteSession();
                this.RefreshProjectDocuments();
            }
            catch
            {
                this.FinalizeRollback();
                throw;
            }
        }
    }   
}
