/*
 * Gathers into one contract the host's settings, path providers, authenticators, handlers and
 * delegates, along with project join and leave calls and user prompts; each IStudioConnection
 * exposes this object as Behaviors. Get-only members are values the implementation decides.
 * Settable members let a caller swap a provider, authenticator, connection override or delegate
 * after the object exists. The Func members are delegates that callers invoke to get mappings,
 * repositories and decisions instead of fixed values.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.StudioGo;
using Mirilix.Types.Core.Interfaces;
using IExpiringAuthenticator = Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator;
using System;
using System.IO;

namespace Mirilix.Studio.Client.SDK
{
	public interface IStudioBehaviors
	{
		ISessionAttendeeAlternateNameProvider AlternateNameProvider { get; set; }
		/// <summary>
		/// Four root providers share ICacheRootPathProvider. The tile provider's
		/// ITileCachePathProvider extends that interface, so it can also stand in wherever a root
		/// provider is expected.
		/// </summary>
		ICacheRootPathProvider SessionCacheRootPathProvider { get; set; }
		ICacheRootPathProvider ProjectCacheRootPathProvider { get; set; }
		ITileCachePathProvider TileCachePathProvider { get; set; }
		ICacheRootPathProvider CacheRootPathProvider { get; set; }
		ICacheRootPathProvider LegacyCacheRootPathProvider { get; set; }
		/// <summary>
		/// Sits beside SessionAccessWaiter, an ISessionAccessGrantedWaiter whose Wait takes a
		/// SemaphoreSlim and a linked cancellation token.
		/// </summary>
		bool WaitForRestrictedAttendeeAccessAllow { get; }
		ISessionAccessGrantedWaiter SessionAccessWaiter { get; }
		TimeSpan FollowingInterval { get; }
		bool ProjectsDisabled { get; }
		bool OpenDocumentsAutomatically { get; }
		/// <summary>
		/// Maps a StudioUserId to a string user code; because it is a settable delegate, a host can
		/// replace the mapping.
		/// </summary>
		Func<StudioUserId, string> GetUserCodeFromUserId { get; set; }
		IAlternateAuthenticator ImplicitCredentials { get; set; }
		IOpenIdAuthenticator GoogleOpenIDAuthenticator { get; set; }
		Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator ADFSAuthenticator { get; set; }
		IBroadcastMessageReceiver BroadcastHandler { get; set; }
		IFollowRequestHandler FollowRequestHandler { get; set; }
		IStudioConnection ConnectionOverride { get; set; }
		IAuthenticatedStudioConnection AuthenticatedConnectionOverride { get; set; }
		int NumberOfDocumentsToDownload { get; }
		bool UsesStudioGo { get;}
		ITilingService TilingService { get;}
		/// <summary>
		/// Both repository factories take the user and the project, so repositories are obtained
		/// per user and project pair.
		/// </summary>
		Func<StudioUserId, StudioProject, IStudioProjectFileRepository> GetProjectFileRepository { get; set; }
		Func<StudioUserId, StudioProject, IStudioProjectFolderRepository> GetProjectFolderRepository { get; set; }
		bool UseJsonProjectItemCaching { get; }
		bool HasInputValidation { get; }
		bool UseHierarchicalPathFix { get; }
		Func<StudioProjectFileInfo, bool> ContainsPendingChangesFor { get; set; }
		/// <summary>
		/// Builds a ProjectPathsProvider for a given user, the same type that IStudioProject
		/// exposes as PathsProvider.
		/// </summary>
		ProjectPathsProvider GetProjectPathsProviderForUser( StudioUserId userId );
		void RefreshProjectAfterFinalization();
		/// <summary>
		/// Leave the current joined project (API + operation.)
		/// </summary>
		/// <returns>true if successfully left project, false if there was an error.</returns>
		bool LeaveProject();
		/// <summary>
		/// Join specified project and also go offline (Perform operation).
		/// </summary>
		/// <returns>true if succesfully joined project, false if there was an error.</returns>
		System.Threading.Tasks.Task<bool> JoinProject( StudioEndpoint endPoint, StudioUser studioUser, string projectID );
		Stream ApplyProfileStatemodels( Stream inputStream, string path, string password );
		void PresentMessage( string pMessage );
		IOpenIdAuthenticator BBAuthenticator { get; set; }
		IOpenIdAuthenticator AzureOpenIdConnectV1 { get; set; }
		bool AskDeleteModifiedDocumentConfirmation(string pDocumentName);
		IFailedUploadHandler FailedUploadHandler { get; set; }
		/// <summary>
		/// CanOverrideConnection can be set, but EndpointHasOverriddenConnection and
		/// OverriddenConnectionProvider are get-only. The provider yields a Task of
		/// IAuthenticatedStudioConnection, the same type as AuthenticatedConnectionOverride.
		/// </summary>
		Func<StudioEndpoint, bool> CanOverrideConnection { get; set; }
		Func<StudioEndpoint, bool> EndpointHasOverriddenConnection { get; }
		Func<System.Threading.Tasks.Task<IAuthenticatedStudioConnection>> OverriddenConnectionProvider { get; }
		Func<string, string, bool> UseLegacyCachePath { get; set; }
		Func<bool> UseSessionMigrator { get; set; }
		/// <summary>
		/// Holds the ISlowLockHandler whose WarnIfSlow takes a task and a name.
		/// </summary>
		ISlowLockHandler SlowLockHandler { get; set; }
		ILostPermissionHandler PermissionLostHandler { get; set; }
		bool SessionFollowingEnabled { get; set; }
		IStudioSettings StudioSettings { get; }
	}
}
