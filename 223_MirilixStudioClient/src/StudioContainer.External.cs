using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Sessions;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The host program's side of the container (IStudioContainerExternal). The host derives from
    /// StudioContainer and overrides these members with its documents, dialogs, strings and views;
    /// the container on its own has no host, and the members that only a host can answer say so.
    /// </summary>
    public partial class StudioContainer
    {
        /// <summary>
        /// The separator of an attendee's cursor position ("x|y") and of the status list kept in the cache.
        /// </summary>
        public const char PIPE_CHAR = '|';

        public virtual bool Reader
        {
            get { return false; }
        }

        public virtual IStudioStrings Strings
        {
            get { throw HostRequired(nameof(Strings)); }
        }

        public virtual IStudioDialogs Dialogs
        {
            get { throw HostRequired(nameof(Dialogs)); }
        }

        public virtual bool CurrentInteractionKeyIsStudioFollow
        {
            get { return false; }
        }

        public virtual Documents Documents
        {
            get { throw HostRequired(nameof(Documents)); }
        }

        public virtual IUserAgentProvider ResolveUserAgentProvider()
        {
            throw HostRequired(nameof(ResolveUserAgentProvider));
        }

        public virtual void ReleaseUserAgentProvider()
        {
        }

        public virtual ISessionMarkupAlertManager ResolveMarkupAlertManager()
        {
            throw HostRequired(nameof(ResolveMarkupAlertManager));
        }

        public virtual IMainThreadInvoker GetInvoker()
        {
            throw HostRequired(nameof(GetInvoker));
        }

        public virtual void WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public virtual void ResetCursorToDefault()
        {
            Cursor.Current = Cursors.Default;
        }

        public virtual IPendingPanel GetPendingPanel()
        {
            throw HostRequired(nameof(GetPendingPanel));
        }

        public virtual ChatArgs BuildChatArgs(CCommands.ChatTypeEnum pChatType, IStudioSession ActiveSession, string pDocumentID, string pMessage, HashSet<DradeZa.Annotations.Annotation> pMarkups)
        {
            throw HostRequired(nameof(BuildChatArgs));
        }

        public virtual void DoRefreshPosition(bool Force, Action<Dictionary<string, string>> SendFunc, IStudioSession ActiveSession)
        {
            throw HostRequired(nameof(DoRefreshPosition));
        }

        public virtual void ClearPositionCache()
        {
        }

        /// <summary>
        /// Redraws the host's view of the active session; a host without one has nothing to redraw.
        /// </summary>
        public virtual void InvalidateSessionView()
        {
        }

        public virtual List<AlertSubject> GetAlertSubjects(IStudioSession ActiveSession, out IStudioSessionDocument sd)
        {
            throw HostRequired(nameof(GetAlertSubjects));
        }

        public virtual SessionPersistentDocumentState GetPersistentSessionDocumentState(List<IStudioSessionDocument> SessionDocumentList)
        {
            throw HostRequired(nameof(GetPersistentSessionDocumentState));
        }

        public virtual IEnumerable<IARecordItem> GetRecordItems(bool includeFilteredReportItems)
        {
            throw HostRequired(nameof(GetRecordItems));
        }

        public virtual void InitializeStudioManager()
        {
            throw HostRequired(nameof(InitializeStudioManager));
        }

        public virtual void ChangeServers(string pNewServerUrl, bool pLogin, bool pForce = false)
        {
            throw HostRequired(nameof(ChangeServers));
        }

        public virtual bool Disconnect()
        {
            throw HostRequired(nameof(Disconnect));
        }

        public virtual void SetDefaultInteraction()
        {
        }

        public virtual IStudioSessionMarkupOrderManager BuildMarkupOrderManager(StudioSession studioSession)
        {
            throw HostRequired(nameof(BuildMarkupOrderManager));
        }

        public virtual int GetPageIndexFromPagePosition(string pPagePosition)
        {
            throw HostRequired(nameof(GetPageIndexFromPagePosition));
        }

        public virtual IProjectContext BuildProjectContext(ICredentialsProvider credentials, IStudioProject sourceProject, IStudioWebService webService)
        {
            throw HostRequired(nameof(BuildProjectContext));
        }

        public virtual void DoMigrationWorkflow()
        {
        }

        public virtual List<IStudioSessionDocument> HandleAddFiles(SessionDocuments sessionDocuments, Document pDocument)
        {
            throw HostRequired(nameof(HandleAddFiles));
        }

        public virtual IPendingChangesService CreatePendingChangesService(IProjectContext projectContext)
        {
            throw HostRequired(nameof(CreatePendingChangesService));
        }

        public virtual void DoEvents()
        {
            Application.DoEvents();
        }

        public virtual void Log(Exception e)
        {
            Trace.WriteLine(e.ToString());
        }

        public virtual void Log(string message)
        {
            Trace.WriteLine(message);
        }

        private static NotSupportedException HostRequired(string member)
        {
            return new NotSupportedException(member + " is answered by the host program's container, which derives from StudioContainer");
        }
    }
}
