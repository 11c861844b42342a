using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Studio.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// A joined project with its repositories, connection, permissions and local cache state.
	/// </summary>
	public interface IStudioProject
	{
		event EventHandler Updated;
		event EventHandler OnlineChanged;//connect/disconnect
		/// <summary>
		/// Handlers return tasks, so subscribers can await their work when the connection state
		/// changes.
		/// </summary>
		event Func<Task> ConnectionStateChanged;

		ProjectPathsProvider PathsProvider { get; }
		IStudioLogger Logger { get; }
		StudioProjectInfo Info { get; }
		StudioProjectId Id { get; }
		IStudioProjectFolderRepository FolderRepository { get; }
		IStudioProjectFileRepository FileRepository { get; }
		IStudioProjectConnection Connection { get; }
		IStudioProjectItemFactory ProjectItemFactory { get; }
		ConnectionState ConnectionState { get; }
		StudioUserId UserId { get; }
		PendingChangesRepository PendingChanges { get; }
		ProjectPermissions Permissions { get; set; }
		/// <summary>
		/// Maps project item ids to whether they take part in sync; change values through
		/// SetSyncMapValue.
		/// </summary>
		Dictionary<int, bool> SyncIncludeMap { get; }
		/// <summary>
		/// Marks folders whose descendants include synced items.
		/// </summary>
		Dictionary<int, bool> HasSyncedDescendantMap { get; }
		IProjectSettings Settings { get; }
		/// <summary>
		/// The project's clients of the Studio web services; null when the project was opened
		/// without them, as are the services below.
		/// </summary>
		IServicesClientFactory ServicesClientFactory { get; }
		IProjectModulePermissionsProvider ProjectModulePermissionsProvider { get; }
		IFilingCabinetProvider FilingCabinetProvider { get; }
		/// <summary>
		/// The project's drawing sheets as PDFs and thumbnails from the local drawing cache,
		/// downloaded when missing, and its uploads of new drawings.
		/// </summary>
		IDrawingProvider DrawingProvider { get; }
		/// <summary>
		/// Exports the project's drawing sheets as one PDF and its drawing log as CSV.
		/// </summary>
		IDrawingExporter DrawingsExporter { get; }
		IIssueCache IssueCache { get; }
		IMarkupCache MarkupCache { get; }
		/// <summary>
		/// Refreshes the project's permissions first, then its drawings, issues and markups.
		/// </summary>
		IServicesUpdater ServicesUpdater { get; }

		/// <summary>
		/// Is the project in online mode?
		/// </summary>
		/// <returns>true if project object is in online state (can interact with server.)</returns>
		bool Online();

		/// <summary>
		/// Go online with this project
		/// </summary>
		Task JoinOnline();

		/// <summary>
		/// Go offline with this project.
		/// </summary>
		Task JoinOffline();

		/// <summary>
		/// Leave the current project.
		/// </summary>
		Task Leave();

		/// <summary>
		/// Invite a new user.
		/// </summary>
		/// <param name="message">Message to be send in the invitation.</param>
		/// <param name="emails">List of emails</param>
		Task Invite( string message, List<string> emails );

		/// <summary>
		/// Invite a new user.
		/// </summary>
		/// <param name="message">Message to be sent in the invitation.</param>
		/// <param name="emails">Project participant email</param>
		Task Invite( string message, string emails );

		/// <summary>
		/// Send a reminder to project participants.
		/// </summary>
		/// <param name="emails"></param>
		Task SendReminder( List<string> emails, string message );

		/// <summary>
		/// Get the project root folder.
		/// </summary>
		/// <returns>project root folder.</returns>
		Task<IStudioProjectFolder> GetRootFolder();

		/// <summary>
		/// Get a project folder by its project folder id.
		/// </summary>
		/// <param name="projectFolderInfo">Id and name of the folder.</param>
		/// <returns>project folder corresponding to folder id.</returns>
		Task<IStudioProjectFolder> GetProjectFolder( StudioProjectFolderInfo projectFolderInfo );

		/// <summary>
		/// Synchronous, unlike the async folder lookups around it.
		/// </summary>
		List<IStudioProjectFolder> GetProjectFolders();
		/// <summary>
		/// Given a project file, return project file project copy.
		/// </summary>
		/// <param name="projectFileInfo">Item id and name of the file.</param>
		/// <returns>project file project copy.</returns>
		Task<IStudioProjectFile> GetProjectCopy( StudioProjectFileInfo projectFileInfo );

		/// <summary>
		/// Given a project file, return project file working copy.
		/// </summary>
		/// <param name="projectFileInfo">Item id and name of the file.</param>
		/// <returns>project file working copy.</returns>
		Task<IStudioProjectFile> GetWorkingCopy( StudioProjectFileInfo projectFileInfo );

		/// <summary>
		/// Given a project file, return project file rogue edit.
		/// </summary>
		/// <param name="projectFileInfo">Item id and name of the file.</param>
		/// <returns>project file rogue edit.</returns>
		Task<IStudioProjectFile> GetRogueEdit( StudioProjectFileInfo projectFileInfo );

		/// <summary>
		/// Get the file id corresponding to a project file local path.
		/// </summary>
		/// <param name="path">Project file absolute local path.</param>
		/// <returns>Project file id</returns>
		Task<StudioProjectItemId> GetItemIdFromPath( string path );

		/// <summary>
		/// Get the file info from its project file id.
		/// </summary>
		/// <param name="fileId">project file id.</param>
		/// <returns>File info.</returns>
		Task<StudioProjectFileInfo> GetFileInfo( StudioProjectItemId fileId );

		/// <summary>
		/// Updates local project cache, download folders/files as needed.
		/// </summary>
		Task UpdateCache();
		PendingChangeItem CreatePendingChangeItem(IStudioProjectFile pFile, PendingChangeState pState);
		Task LinkSessionToProject(StudioSession pSession);
		/// <summary>
		/// expirationTime null means the link does not expire; flatten chooses a flattened output.
		/// </summary>
		Task<string> CreateShareLink(int projectItemId, DateTime? expirationTime, string password, bool flatten);
		Task UpdateSyncMap();
		Task UpdateHasSyncedDescendantMap();
		Task UpdatePendingChangeConflicts();
		Task UpdateProjectInfo();
		Task UpdateRootFolderPermission();
		void SetSyncMapValue( int pKey, bool pValue );
		void SetHasSyncedDescendantMapValue( int pKey, bool pValue );
		Task<StatisticsDto> GetProjectStatistics();
		Task<ProjectPermissions> GetUpdatedProjectPermissions();
		Task UpdateConnection(IStudioProjectConnection pConnection);
		Task ChangeName(string newName);
		Task<string> GetManageNotificationsUrl();
		IUwaFactory GetUwaFactory();
		Task<ProjectsRestrictedUsers> GetProjectRestrictedUsers();
		Task UpdateRestrictedAttendees(bool value);
		Task<ProjectFolderPermissions> GetUpdatedProjectFolderPermissions();
		string GetInvitationStr();
	}
}
