/*
 * Extends IStudioConnection with the project calls. These join, delete and read projects; create,
 * copy, rename, move, delete, check in and check out project items; move file bytes through S3
 * transfers or StudioDB streams; and read or update invitations, user access, groups and
 * permissions. Most calls take a StudioProjectId or StudioProjectItemId, while several StudioDB,
 * session-checkout and linking calls take string or int ids. Transfers use a caller-supplied
 * Stream and report through an EventHandler of TransferEventArgs, which is optional on the S3 and
 * StudioDB download calls.
 */
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionPermissions;
using Mirilix.Studio.API.Client.Model.Share;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.ProjectPermissions;
// CS0104: both 218 (Mirilix.Studio.API.Model) and the client model name these; the file imports the client model's namespaces for them
using UserPermissionDto = Mirilix.Studio.API.Client.Model.SessionPermissions.UserPermissionDto;
using CreateShareLinkDto = Mirilix.Studio.API.Client.Model.Share.CreateShareLinkDto;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IStudioProjectConnection : IStudioConnection
	{
		StudioUserInfo UserInfo { get; }

		Task JoinProject( StudioProjectId id );

		Task DeleteProject( StudioProjectId id );

		Task<StudioProjectInfo> GetProjectInfo( StudioProjectId id );

		/// <summary>
		/// The three check-in members share one StudioProjectItemId: Begin returns a
		/// ProjectFileS3TransferInfo, Confirm also takes a CheckinProjectItemDto, and Abort takes
		/// nothing more.
		/// </summary>
		Task<ProjectFileS3TransferInfo> CheckinProjectFileBegin( StudioProjectItemId itemId );

		Task CheckinProjectFileConfirm( StudioProjectItemId itemId, CheckinProjectItemDto dto );

		Task CheckinProjectFileAbort( StudioProjectItemId itemId );

		Task CheckoutProjectFile( StudioProjectItemId itemId );

		Task UndoCheckoutProjectFile( StudioProjectItemId itemId );

		/// <summary>
		/// Matches AbortS3ProjectFileUpload further down, which takes the same kind of file id but
		/// no comment.
		/// </summary>
		Task ConfirmS3ProjectFileUpload( StudioProjectItemId fileId, CommentDto comment );

		Task<StudioProjectItemId> CopyProjectItem( StudioProjectItemId fileId, RenameProjectFileDto renameDto );
		Task<StudioProjectInfo> CreateProject(ProjectCreateDto dto);

		Task<CreateProjectItemResponseDto> CreateProjectFolder( StudioProjectId projectId, ProjectFolderCreateDto dto );

		/// <summary>
		/// Begin takes the project id and a ProjectItemCreateDto and returns a
		/// ProjectItemResponseDto, while Confirm and Abort take a StudioProjectItemId instead of
		/// the project id.
		/// </summary>
		Task<ProjectItemResponseDto> CreateProjectItemBegin( StudioProjectId projectId, ProjectItemCreateDto dto );

		Task CreateProjectItemConfirm( StudioProjectItemId projectItemId, CommentDto dto );

		Task CreateProjectItemAbort( StudioProjectItemId projectItemId );

		Task DeleteProjectItem( StudioProjectItemId projectItemId );

		/// <summary>
		/// Writes into the caller's outputStream and returns a bool, taking the cancellation token
		/// before the stream; progressHandler defaults to null.
		/// </summary>
		Task<bool> DownloadS3ProjectFile( StudioProjectFileInfo projectFileInfo, CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null );

		Task<ProjectFolderResponseDto> GetFolderContents( StudioProjectItemId folderId, bool recursive );

		Task<GetProjectItemInfoResponseDto> GetProjectItemInfo( StudioProjectItemId itemId );

		Task<List<GetProjectItemHistoryResponseDto>> GetProjectItemHistory( StudioProjectItemId itemId );

		Task<HistoryIDResponseDto> RestoreProjectFileVersion( StudioProjectId projectId, StudioProjectItemId itemId, int revisionId );

		Task<ProjectItemIDResponseDto> GetProjectItemIdFromPath(StudioProjectId projectId, string path);

		Task<DownloadFileCredentialsResponseDto> GetS3ProjectFileDowloadCredentials( StudioProjectItemId itemId );

		Task<DownloadFileCredentialsResponseDto> GetS3ProjectFileVersionDownloadCredentials( StudioProjectItemId itemId, int versionId );

		Task AbortS3ProjectFileUpload( StudioProjectItemId fileId );

		Task RenameProjectItem( StudioProjectItemId fileId, NameChangeDto nameChangeDto );

		/// <summary>
		/// The invitation overloads take the message before the emails, but
		/// SendProjectInviteReminder takes the emails first, so positional arguments must follow
		/// each signature.
		/// </summary>
		Task SendProjectInvitation( StudioProjectId projectId, string message, List<string> emails );

		Task SendProjectInvitation( StudioProjectId projectId, string message, string email );
		Task SendProjectInviteReminder(StudioProjectId projectId, List<string> emails, string message);

		/// <summary>
		/// Takes the input stream before the cancellation token, the reverse of
		/// DownloadS3ProjectFile; the Checkin variant has the same parameters.
		/// </summary>
		Task<bool> UploadS3ProjectFile( StudioProjectFileInfo fileInfo, Stream inputStream, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null );

		Task<bool> UploadS3ProjectFileCheckin( StudioProjectFileInfo fileInfo, Stream inputStream, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null );

		/// <summary>
		/// Permission and group reads keyed by StudioProjectId; GetProjectPrivileges returns the
		/// aliased client UserPermissionDto, and getCounts defaults to false.
		/// </summary>
		Task<ProjectPermissionDto> GetProjectPermissions( StudioProjectId id );

		Task<ProjectFolderPermissionDto> GetProjectFolderPermissions( StudioProjectId id );

		Task<UserPermissionDto> GetProjectPrivileges( StudioProjectId id );

		Task<StudioGroup> GetProjectGroup( StudioProjectId id, string name );

		Task<IEnumerable<StudioGroup>> GetProjectGroups( StudioProjectId id, bool getCounts = false );
		Task<string> CreateShareLink(CreateShareLinkDto dto);
		Task UpdateProjectName(StudioProjectId id, string projectName);
		Task<string> GetManageNotificationsUrl(StudioProjectId id);
		/// <summary>
		/// Restricted-user calls read restricted and not-joined users and update one email's access
		/// by SessionRestrictedStatus. They also include a bulk update that returns RapiStatus and
		/// the project's access mode.
		/// </summary>
		Task<IEnumerable<SessionRestrictedUser>> GetProjectRestrictedUsers(StudioProjectId projectId);
		Task<IEnumerable<string>> GetProjectNotJoinedUsers(StudioProjectId projectId);
		Task UpdateProjectUserAccess(StudioProjectId sessionId, string email, SessionRestrictedStatus value);
		Task<RapiStatus> UpdateProjectUsersAccess(StudioProjectId pProjectId, ProjectMembersUpdateDto pDto);
		Task UpdateProjectsUserAccessMode( StudioProjectId projectId, UserAccessControlModeEnum pUserAccess );
		Task<StatisticsDto> GetProjectStatistics(StudioProjectId projectId);
		/// <summary>
		/// Permission updates come at project level, user level by email and group level by name,
		/// and each has a folder-permission counterpart below.
		/// </summary>
		Task UpdateProjectPermissions(StudioProjectId id, UpdateProjectPermissionDto pUpdate);
		Task UpdateUserProjectPermission(StudioProjectId id, string email, UpdateProjectPermissionDto update);
		Task UpdateGroupProjectPermission(StudioProjectId id, string groupName, UpdateGroupPermissionsDto update);
		Task UpdateProjectFolderPermissions(StudioProjectId id, UpdateProjectFolderPermissionDto update);
		Task UpdateProjectGroupFolderPermissions(StudioProjectId id, string groupName, UpdateProjectFolderPermissionDto update);
		Task UpdateProjectUserFolderPermissions(StudioProjectId id, string email, UpdateProjectFolderPermissionDto update);
		Task<string> GetSharedLinksUrl();
		/// <summary>
		/// StudioDB downloads take the project id beside the file info; the version form adds an
		/// int revisionId, and both leave the progress handler optional.
		/// </summary>
		Task<bool> DownloadStudioDBProjectFile(StudioProjectId projectId, StudioProjectFileInfo projectFileInfo,
			CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null);
		Task<bool> DownloadStudioDBProjectFileVersion( StudioProjectId projectId, StudioProjectFileInfo projectFileInfo, int revisionId,
			CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null );
		/// <summary>
		/// Uploads into an int folder id with the caller's int CRC and returns an int. Unlike the
		/// S3 upload, it takes no cancellation token and its progress handler is required.
		/// </summary>
		Task<int> UploadStudioDBProjectFile(StudioProjectId pProjectId, int pFolderId, Stream pFileContents, string pFileName, int pCrc, TimeSpan pTimeout,
			EventHandler<TransferEventArgs> uploadProgressEvent);
		/// <summary>
		/// pIsMajor is a nullable bool, and the cancellation token comes last, after the progress
		/// handler.
		/// </summary>
		Task<bool> CheckInStudioDBProjectItem(StudioProjectId pProjectId, int pItemId, int pCRC, string pComment, bool? pIsMajor, Stream pStream,
			EventHandler<TransferEventArgs> UploadProgressEvent, CancellationToken cancelToken);
		/// <summary>
		/// These stream getters take the project id as a string, not as a StudioProjectId.
		/// </summary>
		Task<Stream> GetStudioDBDownloadStream( string projectId, int pItemId );
		Task<Stream> GetStudioDBDownloadVersionStream( string projectId, int pItemId, int pRevisionId );
		Task MoveProjectItem(StudioProjectItemId pId, MoveProjectSubtreeDto pDto);
		/// <summary>
		/// Session checkout and linking take string ids, and LinkToProject takes the session id
		/// first.
		/// </summary>
		Task<CheckoutProjectFileToSessionResponseDto> CheckoutFileToSession( string pProjectId, int pItemId, string pSessionId );
		Task LinkToProject(string pSessionId, string pProjectId);
		Task ForgetProject( StudioProjectId projectId );
		/// <summary>
		/// Renames the Current user default name
		/// </summary>
		/// <param name="newDefaultName">new default name</param>
		/// <returns>True if the default name update sucessfully else false</returns>
		Task<bool> ChangeDefaultName(string newDefaultName);
	}
}
