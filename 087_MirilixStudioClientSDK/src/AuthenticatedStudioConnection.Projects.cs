using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CreateShareLinkDto = Mirilix.Studio.API.Client.Model.Share.CreateShareLinkDto;
using UserPermissionDto = Mirilix.Studio.API.Client.Model.SessionPermissions.UserPermissionDto;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The signed-in user's project calls, at the routes of the server's Projects, Items, ProjectPermissions,
    /// Members, Share and Account controllers. Files of a project stored in the server's database travel in
    /// the REST calls themselves; files of a project stored in S3 go to S3 with the transfer credentials
    /// the server hands out.
    /// </summary>
    public partial class AuthenticatedStudioConnection : IStudioProjectConnection
    {
        /// <summary>
        /// Until the host sets its own, messages go nowhere.
        /// </summary>
        public IStudioLogger Logger { get; set; } = new StudioLogger(nameof(AuthenticatedStudioConnection));

        public IStudioBehaviors Behaviors { get; set; }

        /// <summary>
        /// The server's settings (S3 region and the like) as last read; the defaults until then.
        /// </summary>
        public ServerConfiguration ServerConfiguration { get; set; } = new ServerConfiguration(new StudioLogger());

        /// <summary>
        /// The signed-in user (set once the sign-in has answered who it is).
        /// </summary>
        public StudioUserInfo UserInfo { get; set; }

        public ConnectionState State => this.IsAuthenticated() ? ConnectionState.SignedInOnline : ConnectionState.SignedOut;

        /// <summary>
        /// Two connections are the same when they reach the same server for the same user.
        /// </summary>
        public bool Equals(IStudioConnection other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other == null || !this.Endpoint.Equals(other.Endpoint)) return false;
            return Equals(this.UserInfo?.Id, (other as IStudioProjectConnection)?.UserInfo?.Id);
        }

        private static string ItemRoute(StudioProjectItemId itemId)
        {
            return $"projects/{itemId.ProjectId.Value}/items/{itemId.Value}";
        }

        /// <summary>
        /// A query parameter's value; emails and group names in a route take the server's REST string encoding.
        /// </summary>
        private static string Escaped(string value)
        {
            return Uri.EscapeDataString(value);
        }

        // Account

        public async Task<int> CreateAccount(StudioCredentials credentials, StudioUserInfo account)
        {
            var response = await this.PostAsync<AccountCreateDto, AccountCreateResponseDto>("Account", new AccountCreateDto
            {
                UserName = credentials.Email,
                DefaultName = account?.DefaultSessionAttendeeName,
                Password = credentials.Password,
                ConfirmPassword = credentials.Password
            }).ConfigureAwait(false);
            return response.UserID;
        }

        /// <summary>
        /// The signed-in account as the server knows it: its e-mail address and default attendee name.
        /// </summary>
        public Task<IdentityDto> GetIdentity()
        {
            return this.GetAsync<IdentityDto>("Account/Identity");
        }

        public Task LostPassword(string email)
        {
            return this.PostAsync("Account/LostPassword?email=" + Escaped(email));
        }

        /// <summary>
        /// The new default attendee name is saved with the account; false when the server refuses it.
        /// </summary>
        public async Task<bool> ChangeDefaultName(string newDefaultName)
        {
            try
            {
                await this.PutAsync("Account", new AccountUpdateDto { DefaultName = newDefaultName }).ConfigureAwait(false);
                return true;
            }
            catch (StudioException e)
            {
                Logger?.Error($"Changing the default name failed: {e.Message}");
                return false;
            }
        }

        public Task<bool> SessionExists(string id)
        {
            return this.PostAsync<bool>($"sessions/{id}/exists");
        }

        public Task<bool> ProjectExists(string id)
        {
            return this.PostAsync<bool>($"projects/{id}/exists");
        }

        public Task<IEnumerable<ChatDto>> GetChatHistory(string pID, int pFromID, int pCount, bool pDescending)
        {
            return this.GetAsync<IEnumerable<ChatDto>>($"sessions/{pID}/history" + GetParamString(pFromID, pCount, pDescending));
        }

        // Projects

        public Task JoinProject(StudioProjectId id)
        {
            return this.PostAsync($"projects/{id.Value}/join");
        }

        public Task DeleteProject(StudioProjectId id)
        {
            return this.DeleteAsync("projects/" + id.Value);
        }

        public Task ForgetProject(StudioProjectId projectId)
        {
            return this.PostAsync($"projects/{projectId.Value}/forget");
        }

        public async Task<StudioProjectInfo> CreateProject(ProjectCreateDto dto)
        {
            var response = await this.PostAsync<ProjectCreateDto, ProjectCreateResponseDto>("projects", dto).ConfigureAwait(false);
            return new StudioProjectInfo(this.Endpoint, response, dto.ProjectName);
        }

        public Task UpdateProjectName(StudioProjectId id, string projectName)
        {
            return this.PutAsync($"projects/{id.Value}/rename", new NameChangeDto { newName = projectName });
        }

        public Task<StatisticsDto> GetProjectStatistics(StudioProjectId projectId)
        {
            return this.GetAsync<StatisticsDto>($"projects/{projectId.Value}/statistics");
        }

        /// <summary>
        /// The project's settings are sent whole, so its e-mail notification setting goes back as the server has it.
        /// </summary>
        public async Task UpdateProjectsUserAccessMode(StudioProjectId projectId, UserAccessControlModeEnum pUserAccess)
        {
            var project = await this.GetAsync<ProjectResponseDto>("projects/" + projectId.Value).ConfigureAwait(false);
            await this.PutAsync($"projects/{projectId.Value}/put-settings", new ProjectSettingsDto
            {
                AccessControlMode = (int)pUserAccess,
                Notifications = project.Notifications
            }).ConfigureAwait(false);
        }

        public Task SendProjectInvitation(StudioProjectId projectId, string message, string email)
        {
            return this.PostAsync($"projects/{projectId.Value}/members", new InviteToProjectDto { InviteeEmail = email, InviteMessage = message });
        }

        public async Task SendProjectInvitation(StudioProjectId projectId, string message, List<string> emails)
        {
            foreach (var email in emails)
            {
                await this.SendProjectInvitation(projectId, message, email).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A reminder is the invitation sent again.
        /// </summary>
        public Task SendProjectInviteReminder(StudioProjectId projectId, List<string> emails, string message)
        {
            return this.SendProjectInvitation(projectId, message, emails);
        }

        public Task LinkToProject(string pSessionId, string pProjectId)
        {
            return this.PostAsync($"sessions/{pSessionId}/link-to-project?projectID=" + Escaped(pProjectId));
        }

        public async Task<string> CreateShareLink(CreateShareLinkDto dto)
        {
            var link = await this.PostAsync<CreateShareLinkDto, ShareLinkDto>("share", dto).ConfigureAwait(false);
            return link.ShareLink;
        }

        /// <summary>
        /// The web pages for notifications and shared links are the ones the server's discovery names.
        /// </summary>
        public Task<string> GetManageNotificationsUrl(StudioProjectId id)
        {
            return Task.FromResult(this.HostnameProvider.WebtabProjectNotificationsHostname);
        }

        public Task<string> GetSharedLinksUrl()
        {
            return Task.FromResult(this.HostnameProvider.WebtabSharedLinksHostname);
        }

        // Members and access

        public async Task<IEnumerable<SessionRestrictedUser>> GetProjectRestrictedUsers(StudioProjectId projectId)
        {
            var access = await this.GetAsync<List<ProjectAccessResponseDto>>($"projects/{projectId.Value}/permissions/access").ConfigureAwait(false);
            return access.Select(a => new SessionRestrictedUser
            {
                Email = a.UserEmail,
                RestrictedStatus = (SessionRestrictedStatus)(int)a.Status
            }).ToList();
        }

        /// <summary>
        /// Users with an access entry that are not among the project's members.
        /// </summary>
        public async Task<IEnumerable<string>> GetProjectNotJoinedUsers(StudioProjectId projectId)
        {
            var access = await this.GetAsync<List<ProjectAccessResponseDto>>($"projects/{projectId.Value}/permissions/access").ConfigureAwait(false);
            var members = await this.GetAsync<ProjectMemberResponseDto>($"projects/{projectId.Value}/members").ConfigureAwait(false);
            var joined = new HashSet<string>((members.ProjectMembers ?? new List<UserDto>()).Select(m => m.Email), StringComparer.OrdinalIgnoreCase);
            return access.Select(a => a.UserEmail).Where(email => !joined.Contains(email)).ToList();
        }

        public Task UpdateProjectUserAccess(StudioProjectId sessionId, string email, SessionRestrictedStatus value)
        {
            return this.PutAsync($"projects/{sessionId.Value}/permissions/user/{RestStringEncoding.RestStringEncode(email)}/access", new UpdateProjectUserAccessDto { Status = (int)value });
        }

        /// <summary>
        /// Each member's access is sent on its own; the first refusal ends the update and is handed back.
        /// </summary>
        public async Task<RapiStatus> UpdateProjectUsersAccess(StudioProjectId pProjectId, ProjectMembersUpdateDto pDto)
        {
            try
            {
                foreach (var member in pDto.Members)
                {
                    await this.UpdateProjectUserAccess(pProjectId, member.Email, (SessionRestrictedStatus)member.RestrictedStatus).ConfigureAwait(false);
                }
                return new RapiStatus(true, null);
            }
            catch (StudioException e)
            {
                return new RapiStatus(false, false, e, e.ErrorCode);
            }
        }

        // Permissions

        public Task<ProjectPermissionDto> GetProjectPermissions(StudioProjectId id)
        {
            return this.GetAsync<ProjectPermissionDto>($"projects/{id.Value}/permissions");
        }

        public Task<ProjectFolderPermissionDto> GetProjectFolderPermissions(StudioProjectId id)
        {
            return this.GetAsync<ProjectFolderPermissionDto>($"projects/{id.Value}/permissions/folder");
        }

        public Task<UserPermissionDto> GetProjectPrivileges(StudioProjectId id)
        {
            return this.GetAsync<UserPermissionDto>($"projects/{id.Value}/permissions/privileges");
        }

        public Task UpdateProjectPermissions(StudioProjectId id, UpdateProjectPermissionDto pUpdate)
        {
            return this.PutAsync($"projects/{id.Value}/permissions", pUpdate);
        }

        public Task UpdateUserProjectPermission(StudioProjectId id, string email, UpdateProjectPermissionDto update)
        {
            return this.PutAsync($"projects/{id.Value}/permissions/user/{RestStringEncoding.RestStringEncode(email)}", update);
        }

        public Task UpdateGroupProjectPermission(StudioProjectId id, string groupName, UpdateGroupPermissionsDto update)
        {
            return this.PutAsync($"projects/{id.Value}/permissions/group/{RestStringEncoding.RestStringEncode(groupName)}", update);
        }

        public Task UpdateProjectFolderPermissions(StudioProjectId id, UpdateProjectFolderPermissionDto update)
        {
            return this.PutAsync($"projects/{id.Value}/permissions/folder", update);
        }

        public Task UpdateProjectGroupFolderPermissions(StudioProjectId id, string groupName, UpdateProjectFolderPermissionDto update)
        {
            return this.PutAsync($"projects/{id.Value}/permissions/folder/group/{RestStringEncoding.RestStringEncode(groupName)}", update);
        }

        public Task UpdateProjectUserFolderPermissions(StudioProjectId id, string email, UpdateProjectFolderPermissionDto update)
        {
            return this.PutAsync($"projects/{id.Value}/permissions/folder/user/{RestStringEncoding.RestStringEncode(email)}", update);
        }

        // Items

        public Task<ProjectFolderResponseDto> GetFolderContents(StudioProjectItemId folderId, bool recursive)
        {
            return this.GetAsync<ProjectFolderResponseDto>(ItemRoute(folderId) + "/folder-contents?recursive=" + (recursive ? "true" : "false"));
        }

        public Task<GetProjectItemInfoResponseDto> GetProjectItemInfo(StudioProjectItemId itemId)
        {
            return this.GetAsync<GetProjectItemInfoResponseDto>(ItemRoute(itemId));
        }

        public Task<List<GetProjectItemHistoryResponseDto>> GetProjectItemHistory(StudioProjectItemId itemId)
        {
            return this.GetAsync<List<GetProjectItemHistoryResponseDto>>(ItemRoute(itemId) + "/history");
        }

        public Task<ProjectItemIDResponseDto> GetProjectItemIdFromPath(StudioProjectId projectId, string path)
        {
            return this.GetAsync<ProjectItemIDResponseDto>($"projects/{projectId.Value}/items?path=" + Escaped(path));
        }

        public Task<HistoryIDResponseDto> RestoreProjectFileVersion(StudioProjectId projectId, StudioProjectItemId itemId, int revisionId)
        {
            return this.PostAsync<HistoryIDResponseDto>($"projects/{projectId.Value}/items/{itemId.Value}/restore?revisionID={revisionId}");
        }

        public Task<CreateProjectItemResponseDto> CreateProjectFolder(StudioProjectId projectId, ProjectFolderCreateDto dto)
        {
            return this.PostAsync<ProjectFolderCreateDto, CreateProjectItemResponseDto>($"projects/{projectId.Value}/items/create-folder", dto);
        }

        public Task<ProjectItemResponseDto> CreateProjectItemBegin(StudioProjectId projectId, ProjectItemCreateDto dto)
        {
            return this.PostAsync<ProjectItemCreateDto, ProjectItemResponseDto>($"projects/{projectId.Value}/items/begin-add", dto);
        }

        public Task CreateProjectItemConfirm(StudioProjectItemId projectItemId, CommentDto dto)
        {
            return this.PostAsync(ItemRoute(projectItemId) + "/confirm-add", dto);
        }

        public Task CreateProjectItemAbort(StudioProjectItemId projectItemId)
        {
            return this.PostAsync(ItemRoute(projectItemId) + "/abort-add");
        }

        public Task ConfirmS3ProjectFileUpload(StudioProjectItemId fileId, CommentDto comment)
        {
            return this.CreateProjectItemConfirm(fileId, comment);
        }

        public Task AbortS3ProjectFileUpload(StudioProjectItemId fileId)
        {
            return this.CreateProjectItemAbort(fileId);
        }

        public Task DeleteProjectItem(StudioProjectItemId projectItemId)
        {
            return this.DeleteAsync(ItemRoute(projectItemId));
        }

        public Task RenameProjectItem(StudioProjectItemId fileId, NameChangeDto nameChangeDto)
        {
            return this.PutAsync(ItemRoute(fileId) + "/rename", nameChangeDto);
        }

        public Task MoveProjectItem(StudioProjectItemId pId, MoveProjectSubtreeDto pDto)
        {
            return this.PostAsync(ItemRoute(pId) + "/move", pDto);
        }

        public async Task<StudioProjectItemId> CopyProjectItem(StudioProjectItemId fileId, RenameProjectFileDto renameDto)
        {
            var response = await this.PostAsync<RenameProjectFileDto, ProjectItemIDResponseDto>(ItemRoute(fileId) + "/copy", renameDto).ConfigureAwait(false);
            return new StudioProjectItemId(fileId.ProjectId, response.ProjectItemID);
        }

        public Task CheckoutProjectFile(StudioProjectItemId itemId)
        {
            return this.PostAsync(ItemRoute(itemId) + "/checkout");
        }

        public Task UndoCheckoutProjectFile(StudioProjectItemId itemId)
        {
            return this.PostAsync(ItemRoute(itemId) + "/undo-checkout");
        }

        public Task<CheckoutProjectFileToSessionResponseDto> CheckoutFileToSession(string pProjectId, int pItemId, string pSessionId)
        {
            return this.PostAsync<CheckoutProjectFileToSessionResponseDto>($"projects/{pProjectId}/items/{pItemId}/checkout-to-session?sessionID=" + Escaped(pSessionId));
        }

        public async Task<ProjectFileS3TransferInfo> CheckinProjectFileBegin(StudioProjectItemId itemId)
        {
            var response = await this.PostAsync<CheckinProjectItemResponseDto>(ItemRoute(itemId) + "/begin-checkin").ConfigureAwait(false);
            return new ProjectFileS3TransferInfo { AccessKey = response.AccessKey, S3Object = response.S3Object };
        }

        public Task CheckinProjectFileConfirm(StudioProjectItemId itemId, CheckinProjectItemDto dto)
        {
            return this.PostAsync(ItemRoute(itemId) + "/confirm-checkin", dto);
        }

        public Task CheckinProjectFileAbort(StudioProjectItemId itemId)
        {
            return this.PostAsync(ItemRoute(itemId) + "/abort-checkin");
        }

        // Files kept in S3

        public Task<DownloadFileCredentialsResponseDto> GetS3ProjectFileDowloadCredentials(StudioProjectItemId itemId)
        {
            return this.GetAsync<DownloadFileCredentialsResponseDto>(ItemRoute(itemId) + "/s3-content");
        }

        public Task<DownloadFileCredentialsResponseDto> GetS3ProjectFileVersionDownloadCredentials(StudioProjectItemId itemId, int versionId)
        {
            return this.GetAsync<DownloadFileCredentialsResponseDto>(ItemRoute(itemId) + $"/history/{versionId}/content");
        }

        public async Task<bool> DownloadS3ProjectFile(StudioProjectFileInfo projectFileInfo, CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            var operation = new AmazonS3ProjectFileDownloadOperation(async () =>
            {
                var credentials = await this.GetS3ProjectFileDowloadCredentials(projectFileInfo.Id).ConfigureAwait(false);
                projectFileInfo.S3TransferInfo = new ProjectFileS3TransferInfo { AccessKey = credentials.AccessKey, S3Object = credentials.S3Object };
                return projectFileInfo;
            }, cancelToken, timeout, this.Logger, this.ServerConfiguration);
            if (progressHandler != null)
            {
                operation.DownloadProgressEvent += progressHandler;
            }
            return await operation.Download(outputStream).ConfigureAwait(false);
        }

        /// <summary>
        /// The file info carries the S3 location its begin call was given; the caller confirms or aborts.
        /// </summary>
        public async Task<bool> UploadS3ProjectFile(StudioProjectFileInfo fileInfo, Stream inputStream, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            var operation = new AmazonS3ProjectFileUploadOperation(() => Task.FromResult(fileInfo), () => Task.FromResult(true), () => Task.FromResult(true),
                cancelToken, timeout, this.Logger, this.ServerConfiguration);
            if (progressHandler != null)
            {
                operation.UploadProgressEvent += progressHandler;
            }
            var result = await operation.Upload(inputStream).ConfigureAwait(false);
            return result.Success;
        }

        public Task<bool> UploadS3ProjectFileCheckin(StudioProjectFileInfo fileInfo, Stream inputStream, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            return this.UploadS3ProjectFile(fileInfo, inputStream, cancelToken, timeout, progressHandler);
        }

        // Files kept in the server's database

        public Task<Stream> GetStudioDBDownloadStream(string projectId, int pItemId)
        {
            return this.GetStreamAsync($"projects/{projectId}/items/{pItemId}/content?stream=true");
        }

        public Task<Stream> GetStudioDBDownloadVersionStream(string projectId, int pItemId, int pRevisionId)
        {
            return this.GetStreamAsync($"projects/{projectId}/items/{pItemId}/version/{pRevisionId}/content?stream=true");
        }

        public Task<bool> DownloadStudioDBProjectFile(StudioProjectId projectId, StudioProjectFileInfo projectFileInfo, CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            return this.CopyDownload(this.GetStudioDBDownloadStream(projectId.Value, projectFileInfo.Id.Value), projectFileInfo, cancelToken, outputStream, progressHandler);
        }

        public Task<bool> DownloadStudioDBProjectFileVersion(StudioProjectId projectId, StudioProjectFileInfo projectFileInfo, int revisionId, CancellationToken cancelToken, Stream outputStream, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null)
        {
            return this.CopyDownload(this.GetStudioDBDownloadVersionStream(projectId.Value, projectFileInfo.Id.Value, revisionId), projectFileInfo, cancelToken, outputStream, progressHandler);
        }

        private async Task<bool> CopyDownload(Task<Stream> content, StudioProjectFileInfo fileInfo, CancellationToken cancelToken, Stream outputStream, EventHandler<TransferEventArgs> progressHandler)
        {
            using (var input = await content.ConfigureAwait(false))
            {
                var buffer = new byte[81920];
                long done = 0;
                int read;
                while ((read = await input.ReadAsync(buffer, 0, buffer.Length, cancelToken).ConfigureAwait(false)) > 0)
                {
                    await outputStream.WriteAsync(buffer, 0, read, cancelToken).ConfigureAwait(false);
                    done += read;
                    progressHandler?.Invoke(this, new TransferEventArgs(read, done, fileInfo.Size));
                }
            }
            return true;
        }

        /// <summary>
        /// The new file's data and its bytes go in one multipart request; the answer is the new item's id.
        /// </summary>
        public async Task<int> UploadStudioDBProjectFile(StudioProjectId pProjectId, int pFolderId, Stream pFileContents, string pFileName, int pCrc, TimeSpan pTimeout, EventHandler<TransferEventArgs> uploadProgressEvent)
        {
            var dto = new UploadProjectFileDto { DestinationFolderID = pFolderId, FileName = pFileName, CRC = pCrc, Comment = string.Empty };
            var result = await this.PostDataAsync<UploadProjectFileDto, UploadProjectFileResponseDto>($"projects/{pProjectId.Value}/items/upload", dto, pFileContents, CancellationToken.None).ConfigureAwait(false);
            uploadProgressEvent?.Invoke(this, new TransferEventArgs(pFileContents.Length, pFileContents.Length, pFileContents.Length));
            return result.ProjectItemID;
        }

        public async Task<bool> CheckInStudioDBProjectItem(StudioProjectId pProjectId, int pItemId, int pCRC, string pComment, bool? pIsMajor, Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent, CancellationToken cancelToken)
        {
            var dto = new CheckinProjectFileDto { CRC = pCRC.ToString("x8"), Comment = pComment, IsMajor = pIsMajor };
            await this.PostDataAsync<CheckinProjectFileDto, object>($"projects/{pProjectId.Value}/items/{pItemId}/checkin", dto, pStream, cancelToken).ConfigureAwait(false);
            UploadProgressEvent?.Invoke(this, new TransferEventArgs(pStream.Length, pStream.Length, pStream.Length));
            return true;
        }
    }
}
