/*
 * Supplies a default, configurable IStudioBehaviors: settings are plain settable properties whose
 * initial values are default providers, handlers that ignore events, or delegates returning fixed
 * answers. Several read-only members just mirror settable ones, such as ProjectsDisabled over
 * DisableProjects. The broadcast handler, follow handler, pending-change check and user-code
 * mapping create their default on first get whenever their backing field is null. JoinProject,
 * LeaveProject and RefreshProjectAfterFinalization only invoke the delegate currently assigned,
 * and JoinProjectFunction starts null, so it must be set before JoinProject is called.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Utilities.Authenticators;
using System.Threading.Tasks;
using System.Threading;

namespace Mirilix.Studio.Client.SDK
{
	public class DefaultStudioBehaviors : IStudioBehaviors
	{
		/// <summary>
		/// Discards every broadcast message, because its handler body is empty.
		/// </summary>
		private class ConsoleWritingBroadcastMessageHandler : IBroadcastMessageReceiver
		{
			public void ReceivedBroadcastMessage (string message)
			{
			}
		}

		/// <summary>
		/// Never calls YesAction, so no follow request is ever accepted.
		/// </summary>
		private class FollowRequestDenier : IFollowRequestHandler
		{
			public void ReceivedFollowRequest (string attendeeName, Action YesAction, Mirilix.Core.Utilities.Analytics.AnalyticsEventAccumulator events = null)
			{
			}
		}

		public bool AutomaticallyOpenDocuments { get; set; }

        /// <summary>
        /// Starts at int.MaxValue, so NumberOfDocumentsToDownload reports the largest int until
        /// this is lowered.
        /// </summary>
        public int DocumentsToDownloadNumber { get; set; } = int.MaxValue;

		public bool DisableProjects { get; set; }

		public Func<StudioEndpoint, StudioUser, string, Task<bool>> JoinProjectFunction { get; set; }
		public bool WaitForRestrictedAttendeeAccessAllow => true;

		public virtual ISessionAccessGrantedWaiter SessionAccessWaiter => new DefaultSessionAccessGrantedWaiter();

		/// <summary>
		/// Invokes JoinProjectFunction directly; with no function assigned this throws
		/// NullReferenceException instead of returning a task.
		/// </summary>
		public Task<bool> JoinProject (StudioEndpoint endPoint, StudioUser studioUser, string projectID)
		{
			return JoinProjectFunction.Invoke (endPoint, studioUser, projectID);
		}

		/// <summary>
		/// Always confirms, so modified documents are deleted without asking unless a subclass
		/// overrides this.
		/// </summary>
		public virtual bool AskDeleteModifiedDocumentConfirmation (string pDocumentName)
		{
			return true;
		}

		public bool SessionFollowingEnabled { get; set; }

		/// <summary>
		/// Fixed at 400 ms and not settable.
		/// </summary>
		public TimeSpan FollowingInterval { get { return TimeSpan.FromMilliseconds (400); } }

		/// <summary>
		/// Read-only view of DisableProjects; OpenDocumentsAutomatically and
		/// NumberOfDocumentsToDownload mirror their settable twins the same way.
		/// </summary>
		public bool ProjectsDisabled { get { return DisableProjects; } }

		/// <summary>
		/// Builds a new provider on each call and passes this instance, so the provider works from
		/// these behavior settings.
		/// </summary>
		public ProjectPathsProvider GetProjectPathsProviderForUser (StudioUserId userId)
		{
			return new ProjectPathsProvider (userId, this);
		}

		public bool OpenDocumentsAutomatically { get { return AutomaticallyOpenDocuments; } }

		public int NumberOfDocumentsToDownload { get { return DocumentsToDownloadNumber; } }

        public ISessionAttendeeAlternateNameProvider AlternateNameProvider { get; set; } = new SuffixAppendingSessionAttendeeAlternateNameProvider();

        /// <summary>
        /// Hands back the input stream unchanged and ignores path and password; subclasses override
        /// this to transform it.
        /// </summary>
        public virtual System.IO.Stream ApplyProfileStatemodels(System.IO.Stream inputStream, string path, string password)
        {
            return inputStream;
        }

		/// <summary>
		/// Drops the message unless overridden.
		/// </summary>
		public virtual void PresentMessage(string pMessage)
		{
		}

		public ICacheRootPathProvider SessionCacheRootPathProvider { get; set; } = new DefaultSessionCacheRootPathProvider();
		public ICacheRootPathProvider ProjectCacheRootPathProvider { get; set; } = new DefaultProjectCacheRootPathProvider();
		public ITileCachePathProvider TileCachePathProvider { get; set; } = new DefaultTileCachePathProvider();
		public ICacheRootPathProvider CacheRootPathProvider { get; set; } = new DefaultCacheRootPathProvider();

		/// <summary>
		/// A separate DefaultCacheRootPathProvider instance from CacheRootPathProvider, so
		/// replacing one leaves the other unchanged.
		/// </summary>
		public ICacheRootPathProvider LegacyCacheRootPathProvider { get; set; } = new DefaultCacheRootPathProvider();

		public IFailedUploadHandler FailedUploadHandler { get; set; } = new DefaultFailedUploadHandler();


		/// <summary>
		/// These three connection-override delegates have no default and stay null until assigned.
		/// </summary>
		public Func<StudioEndpoint, bool> CanOverrideConnection { get; set; }
		public Func<StudioEndpoint, bool> EndpointHasOverriddenConnection { get; set; }
		public Func<Task<IAuthenticatedStudioConnection>> OverriddenConnectionProvider { get; set; }
		/// <summary>
		/// By default the legacy cache path is never chosen, whatever the two strings are.
		/// </summary>
		public Func<String, String, bool> UseLegacyCachePath { get; set; } = (a, b) => false;

		/// <summary>
		/// Both repository factories are null until assigned.
		/// </summary>
		public Func<StudioUserId, StudioProject, IStudioProjectFileRepository> GetProjectFileRepository { get; set; }
		public Func<StudioUserId, StudioProject, IStudioProjectFolderRepository> GetProjectFolderRepository { get; set; }
		public Func<bool> UseSessionMigrator { get; set; } = () => false;

		/// <summary>
		/// Slow locks and permission loss are ignored by default.
		/// </summary>
		public ISlowLockHandler SlowLockHandler { get; set; } = new SlowLockIgnorer ();
		public ILostPermissionHandler PermissionLostHandler { get; set; } = new PermissionLossIgnorer ();

		/// <summary>
		/// Lazily defaults to a check that reports no pending changes; assigning null restores that
		/// default on the next get.
		/// </summary>
		public Func<StudioProjectFileInfo, bool> ContainsPendingChangesFor
		{
			get
			{
				if (_containsPendingChangesFor == null)
				{
					_containsPendingChangesFor = (StudioProjectFileInfo info) => { return false; };
				}
				return _containsPendingChangesFor;
			}
			set
			{
				_containsPendingChangesFor = value;
			}
		}

		/// <summary>
		/// Lazily defaults to using the id's Value as the user code; assigning null restores this
		/// default.
		/// </summary>
		public Func<StudioUserId, string> GetUserCodeFromUserId
		{
			get
			{
				if (_getUserCodeFromUserId == null)
				{
					_getUserCodeFromUserId = (StudioUserId id) => { return id.Value; };
				}
				return _getUserCodeFromUserId;
			}
			set
			{
				_getUserCodeFromUserId = value;
			}
		}

        /// <summary>
        /// The default RefreshProjectAction does nothing, and the default LeaveProjectFunction
        /// returns true; setting either delegate to null makes these calls throw.
        /// </summary>
        public void RefreshProjectAfterFinalization() => RefreshProjectAction.Invoke();

        public bool LeaveProject() => LeaveProjectFunction.Invoke();

        public bool HasInputValidation { get; set; }

        public bool UseHierarchicalPathFix { get; set; }

        public Func<bool> LeaveProjectFunction { get; set; } = () => true;

        public Action RefreshProjectAction { get; set; } = () => { };

        /// <summary>
        /// The implicit credentials and every named authenticator start null and are never created
        /// here.
        /// </summary>
        public IAlternateAuthenticator ImplicitCredentials { get; set; }

        public Mirilix.Core.Utilities.Authenticators.IOpenIdAuthenticator GoogleOpenIDAuthenticator { get; set; }

        public Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator ADFSAuthenticator { get; set; }

        public Mirilix.Core.Utilities.Authenticators.IOpenIdAuthenticator BBAuthenticator { get; set; }

        public Mirilix.Core.Utilities.Authenticators.IOpenIdAuthenticator AzureOpenIdConnectV1 { get; set; }

        /// <summary>
        /// Lazily falls back to the discarding handler, so a getter never returns null even after
        /// null is assigned.
        /// </summary>
        public IBroadcastMessageReceiver BroadcastHandler
        {
            get
            {
                if (_broadcastMessageReceiver == null)
                {
                    _broadcastMessageReceiver = new ConsoleWritingBroadcastMessageHandler();
                }
                return _broadcastMessageReceiver;
            }

            set
            {
                _broadcastMessageReceiver = value;
            }
        }

        /// <summary>
        /// Lazily falls back to the handler that ignores follow requests.
        /// </summary>
        public IFollowRequestHandler FollowRequestHandler
        {
            get
            {
                if (_followRequestHandler == null)
                {
                    _followRequestHandler = new FollowRequestDenier();
                }
                return _followRequestHandler;
            }

            set
            {
                _followRequestHandler = value;
            }
        }

        public IStudioConnection ConnectionOverride { get; set; }

        public IAuthenticatedStudioConnection AuthenticatedConnectionOverride { get; set; }
        public bool UsesStudioGo => false;
        /// <summary>
        /// Any read throws NotSupportedException, matching UsesStudioGo being false.
        /// </summary>
        public StudioGo.ITilingService TilingService { get => throw new NotSupportedException(); }
        public Mirilix.Types.Core.Interfaces.IStudioSettings StudioSettings { get; set; }

        public bool UseJsonProjectItemCaching { get; set; } = true;

        /// <summary>
        /// Backing fields for the lazily defaulted properties; null means a default is created on
        /// the next get.
        /// </summary>
        IBroadcastMessageReceiver _broadcastMessageReceiver;

		Func<StudioProjectFileInfo, bool> _containsPendingChangesFor;

		IFollowRequestHandler _followRequestHandler;

		Func<StudioUserId, string> _getUserCodeFromUserId;

		public class DefaultSessionAccessGrantedWaiter : ISessionAccessGrantedWaiter
		{
			/// <summary>
			/// Returns a result with Cancelled false once the semaphore is entered; if the token is
			/// cancelled, WaitAsync throws OperationCanceledException, so Cancelled is never set
			/// true here.
			/// </summary>
			public async Task<SessionAccessGrantedWaitResult> Wait(SemaphoreSlim AccessGranted, CancellationToken LinkedCancelToken)
			{
				var result = new SessionAccessGrantedWaitResult
				{
					Cancelled = false,
				};
				// Takes one count from the semaphore and does not release it.
				await AccessGranted.WaitAsync(LinkedCancelToken);
				return result;
			}
		}
	}
}
