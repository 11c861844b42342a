/*
 * Declares two contracts for the studio container. IStudioContainerExternal gives outside code
 * host-side services: strings, dialogs, cursor control, a main-thread invoker and logging, plus
 * session, position, alert and migration helpers. IStudioContainerInternal holds the client's own
 * services, each as a Resolve method paired with a Release method. A caller that resolves a
 * service from either contract has a matching Release call to make when it is done. The exceptions
 * are the markup alert manager, the invoker and the pending panel, which have no Release call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using DradeZa;
using PDF = DradeZa;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Client
{
    //Code that wants to access Revu's methods has to have a biased reference
    //to IStudioContainerExternal
    public interface IStudioContainerExternal
    {
        bool Reader { get; }
        IStudioStrings Strings { get; }
        IStudioDialogs Dialogs { get; }
        bool CurrentInteractionKeyIsStudioFollow { get; }

        [Refactor(Note = "Only used by the StudioSessionDocument constructor. Refactor towards using constructor injection rather than an ambient context")]
        Documents Documents { get; }

        IUserAgentProvider ResolveUserAgentProvider();
        void ReleaseUserAgentProvider();

        ISessionMarkupAlertManager ResolveMarkupAlertManager();

        IMainThreadInvoker GetInvoker();

        /// <summary>
        /// Subscribers attach with the Handler delegate type, not EventHandler, so their method
        /// must match Handler's signature.
        /// </summary>
        event Handler OnRedlineShutdown;

        [MoveToRevu]
        void WaitCursor();
        [MoveToRevu]
        void ResetCursorToDefault();

        IPendingPanel GetPendingPanel();
        [DoesntBelongInStudioContainer]
        ChatArgs BuildChatArgs(CCommands.ChatTypeEnum pChatType, IStudioSession ActiveSession, string pDocumentID, string pMessage,
                               HashSet<PDF.Annotations.Annotation> pMarkups);

        /// <summary>
        /// The refreshed position is not returned; it is passed to SendFunc as a string-to-string
        /// dictionary, and Force is handed through together with the active session.
        /// </summary>
        [RequiresAsync(Note = "break down into two methods, one will request data from revu and the other will process that data (i.e. reply)")]
        void DoRefreshPosition(bool Force, Action<Dictionary<string, string>> SendFunc, IStudioSession ActiveSession);
        void ClearPositionCache();

        [DoesntBelongInStudioContainer]
        List<AlertSubject> GetAlertSubjects(IStudioSession ActiveSession, out IStudioSessionDocument sd);

        [DoesntBelongInStudioContainer]
		SessionPersistentDocumentState GetPersistentSessionDocumentState(List<IStudioSessionDocument> SessionDocumentList);
        [DoesntBelongInStudioContainer]
        IEnumerable<Studio.Client.Sessions.IARecordItem> GetRecordItems(bool includeFilteredReportItems);
        
        [DoesntBelongInStudioContainer]
        void InitializeStudioManager();
        [DoesntBelongInStudioContainer]
        void ChangeServers(string pNewServerUrl, bool pLogin, bool pForce = false);
        [DoesntBelongInStudioContainer]
        bool Disconnect();
        void SetDefaultInteraction();

        /// <summary>
        /// Takes the concrete StudioSession class rather than IStudioSession.
        /// </summary>
        IStudioSessionMarkupOrderManager BuildMarkupOrderManager(StudioSession studioSession);

        [Refactor(Note = "Belongs is specialized service")]
        int GetPageIndexFromPagePosition(string pPagePosition);

        IProjectContext BuildProjectContext(ICredentialsProvider credentials, IStudioProject sourceProject, IStudioWebService webService);
        [RequiresAsync]
        void DoMigrationWorkflow();
        /// <summary>
        /// Takes the session's document collection and one added document, and returns the
        /// resulting session documents as a list.
        /// </summary>
        [HasValidationLogic]
        List<IStudioSessionDocument> HandleAddFiles(SessionDocuments sessionDocuments, Document pDocument);
        [DoesntBelongInStudioContainer]
        IPendingChangesService CreatePendingChangesService(IProjectContext projectContext);
	    void DoEvents();
		void Log(Exception e);
        void Log(string message);
    }

	//Code that wants to access Rivet code will have to perform injection
    //of this interface into the code that wants to consume it.
    //The only user of this interface is StudioContainer
    //since every new outside caller/consumer would have to then inject this in an unbiased way.
    public interface IStudioContainerInternal
    {
        /// <summary>
        /// AddChat holds a Task with a public setter, so a caller can replace the stored task.
        /// </summary>
        Task AddChat { get; set; }
        bool ResourceProgressEnabled { get; set; }
        bool IsClientLoaded { get; }
        Cache.IPendingChangesCacheService ResolvePendingChangesCacheService();
        void ReleasePendingChangesCacheService();

        Discovery.IDiscoveryClient ResolveDiscoveryClient();
        void ReleaseDiscoveryClient();

        ICredentialsProvider ResolveCredentialsProvider();
        void ReleaseCredentialsProvider();

        IServersProvider ResolveServerProvider();
        void ReleaseServerProvider();

        IStudioWebService ResolveWebServiceReference();
        void ReleaseWebServiceReference();

        /// <summary>
        /// Declared beside the studio client's resolve and release pair; it uses plain EventArgs
        /// and carries no data about the change.
        /// </summary>
        event EventHandler<EventArgs> ClientChangedEvent;
        Client.IStudioClient ResolveStudioClient();
        /// <summary>
        /// Unlike the other Release methods, this one returns a bool.
        /// </summary>
        bool ReleaseStudioClient();

        Studio.Client.Cache.IStudioCacheService ResolveStudioCacheService();
        void ReleaseStudioCacheService();

        Cache.IHostnameProvider ResolveHostnameProvider();
        void ReleaseHostnameProvider();

        Cache.IUserCodeProvider ResolveUserCodeProvider();
        void ReleaseUserCodeProvider();

        ISidToEmailMappingService ResolveEmailMappingService();
        /// <summary>
        /// Pairs with ResolveEmailMappingService despite the shorter name.
        /// </summary>
        void ReleaseMappingService();
    }
}
