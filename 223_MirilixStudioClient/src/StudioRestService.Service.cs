using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.Share;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.Serialization;
using Mirilix.Studio.Client.StudioServiceReference;
using CErrorCodes = Mirilix.Studio.Client.Utilities.CErrorCodes;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;
using SessionData = Mirilix.Studio.Data.SessionData;
using GetIdentityResponse = Mirilix.Studio.Data.GetIdentityResponse;
using FolderPermissionSettings = Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings;
using ChatCreateDto = Mirilix.Studio.API.Model.ChatCreateDto;
using SessionDocumentRequestCheckinDto = Mirilix.Studio.API.Model.SessionDocumentRequestCheckinDto;
using UpdateProjectFolderPermissionDto = Mirilix.Studio.API.Model.UpdateProjectFolderPermissionDto;
using RESTProjectFolderPermissionLevel = Mirilix.Studio.API.Model.RESTProjectFolderPermissionLevel;
using MarkupResourcesContentsRequest = Mirilix.Studio.API.Model.GetMarkupResourcesContentsBatchDto;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// The client's online web service: each call goes to the server's data service (WCF, at the server
	/// the credentials provider has active) with the signed-in user's token, and a call the data service
	/// has no operation for goes to the server's REST API at the same server. A server error code is
	/// raised as a StudioException; an answer in XML is read as a MirilixCollaborationResponse.
	/// </summary>
	public partial class StudioRestService : IStudioWebService
	{
		private delegate T Operation<T>(IStudioDataService pService, string pUserToken, out int pErrorCode);

		private delegate byte[] ChunkOperation(IStudioDataService pService, string pUserToken, string pKey, ref int pPosition, out int pErrorCode);

		private static readonly ConcurrentDictionary<Type, XmlSerializer> ElementSerializers = new ConcurrentDictionary<Type, XmlSerializer>();

		private readonly ICredentialsProvider credentialsProvider;
		private readonly IUserAgentProvider userAgentProvider;
		/// <summary>
		/// The data-service clients whose call is in flight, so Abort can cancel them.
		/// </summary>
		private readonly List<IStudioDataService> pendingServices = new List<IStudioDataService>();
		private string userToken;
		private RestClient restClient;

		public event EventHandler<DisconnectedEventArgs> DisconnectedEvent;

		public StudioRestService(ICredentialsProvider credentialsProvider, IUserAgentProvider userAgentProvider)
		{
			this.credentialsProvider = credentialsProvider;
			this.userAgentProvider = userAgentProvider;
		}

		/// <summary>
		/// Signs in with the credentials on first read; null while the credentials are incomplete.
		/// </summary>
		public string UserToken
		{
			get
			{
				if (this.userToken is null && this.credentialsProvider.IsValid())
				{
					this.GetUserToken();
				}

				return this.userToken;
			}
		}

		/// <summary>
		/// The REST API's authorization ("bearer" and the access token) for the signed-in user.
		/// </summary>
		public string AuthenticationHeader
		{
			get { return this.Rest(client => Task.FromResult(client.Authorization)); }
		}

		/// <summary>
		/// The server the credentials provider has active (its setting), as a host name.
		/// </summary>
		private string Hostname
		{
			get { return (this.credentialsProvider as IServersProvider)?.URL; }
		}

		#region Data service and REST calls

		/// <summary>
		/// Runs one data-service operation with the user token; an expired token is renewed once and
		/// the operation run again. A non-zero error code is thrown, a lost server raises DisconnectedEvent.
		/// </summary>
		private T Call<T>(Operation<T> pOperation)
		{
			return this.Call(pOperation, this.UserToken);
		}

		private T Call<T>(Operation<T> pOperation, string pUserToken)
		{
			IDataService client = new DefaultStudioServiceFactory().CreateDataService(this.Hostname, this.userAgentProvider.GetUserAgent());
			IStudioDataService service = new WCFServiceDecorator(client, null, this.credentialsProvider);
			lock (this.pendingServices)
			{
				this.pendingServices.Add(service);
			}

			try
			{
				int errorCode;
				T result = pOperation(service, pUserToken, out errorCode);
				if (errorCode == CErrorCodes.ERROR_C_USER_INVALID_TOKEN && pUserToken != null)
				{
					this.userToken = null;
					result = pOperation(service, this.UserToken, out errorCode);
				}

				if (errorCode != 0)
				{
					throw CErrorCodes.IsValidErrorCode(errorCode) ? new StudioException(errorCode) : new StudioException(errorCode, this.GetErrorMessage(errorCode));
				}

				return result;
			}
			catch (CommunicationException e) when (!(e is CommunicationObjectAbortedException) && !(e is FaultException))
			{
				this.DisconnectedEvent?.Invoke(this, new DisconnectedEventArgs(e));
				throw new DisconnectedException(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
			}
			finally
			{
				lock (this.pendingServices)
				{
					this.pendingServices.Remove(service);
				}

				Close((ICommunicationObject)client);
			}
		}

		/// <summary>
		/// A client whose call has ended gives up its connection; a faulted or aborted one is aborted.
		/// </summary>
		private static void Close(ICommunicationObject pClient)
		{
			try
			{
				if (pClient.State == CommunicationState.Opened || pClient.State == CommunicationState.Created)
				{
					pClient.Close();
				}
				else
				{
					pClient.Abort();
				}
			}
			catch (CommunicationException)
			{
				pClient.Abort();
			}
			catch (TimeoutException)
			{
				pClient.Abort();
			}
		}

		/// <summary>
		/// An operation that answers only its error code.
		/// </summary>
		private void Call(Func<IStudioDataService, string, int> pOperation)
		{
			this.Call((IStudioDataService s, string t, out int e) => e = pOperation(s, t));
		}

		/// <summary>
		/// An operation of an account that is not signed in, which takes no user token.
		/// </summary>
		private void CallSignedOut(Func<IStudioDataService, int> pOperation)
		{
			this.Call((IStudioDataService s, string t, out int e) => e = pOperation(s), null);
		}

		/// <summary>
		/// An operation that answers a MirilixCollaborationResponse in XML; an empty answer is null.
		/// </summary>
		private MirilixCollaborationResponse Response(Operation<string> pOperation)
		{
			string xml = this.Call(pOperation);
			return string.IsNullOrEmpty(xml) ? null : Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
		}

		/// <summary>
		/// The elements of an XML answer with the given name, each read as a T.
		/// </summary>
		private IEnumerable<T> Elements<T>(Operation<string> pOperation, string pElementName)
		{
			string xml = this.Call(pOperation);
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}

			XmlSerializer serializer = ElementSerializers.GetOrAdd(typeof(T), type => new XmlSerializer(type, new XmlRootAttribute(pElementName)));
			return XElement.Parse(xml).Elements(pElementName).Select(element => (T)serializer.Deserialize(element.CreateReader())).ToList();
		}

		/// <summary>
		/// Reads a file the data service hands out in chunks: start, the chunks until the position
		/// comes back negative, then finalize.
		/// </summary>
		private Stream Download(Operation<string> pStart, ChunkOperation pChunk, Func<IStudioDataService, string, string, int> pFinalize)
		{
			string key = this.Call(pStart);
			var stream = new MemoryStream();
			try
			{
				int position = 0;
				while (position > -1)
				{
					byte[] chunk = this.Call((IStudioDataService s, string t, out int e) => pChunk(s, t, key, ref position, out e));
					if (chunk != null)
					{
						stream.Write(chunk, 0, chunk.Length);
					}
				}
			}
			finally
			{
				this.Call((s, t) => pFinalize(s, t, key));
			}

			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// Sends a stream in chunks: start, the chunks with the progress after each (a progress handler
		/// that cancels ends the upload with cancel), then finalize.
		/// </summary>
		private T Upload<T>(Stream pStream, Operation<string> pStart, Func<IStudioDataService, string, byte[], string, int> pChunk,
			Func<IStudioDataService, string, string, int> pCancel, Func<string, Operation<T>> pFinalize, Func<TransferEventArgs, bool> pCancelled)
		{
			string key = this.Call(pStart);
			long expected = pStream.CanSeek ? pStream.Length - pStream.Position : 0;
			var buffer = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];
			long sent = 0;
			int read;
			while ((read = pStream.Read(buffer, 0, buffer.Length)) > 0)
			{
				byte[] chunk = buffer.Take(read).ToArray();
				this.Call((s, t) => pChunk(s, t, chunk, key));
				sent += read;
				if (pCancelled(new TransferEventArgs(read, sent, expected)))
				{
					this.Call((s, t) => pCancel(s, t, key));
					throw new OperationCanceledException();
				}
			}

			return this.Call(pFinalize(key));
		}

		/// <summary>
		/// Runs a REST API call, signed in with the user token; its error is raised as a StudioException.
		/// </summary>
		private T Rest<T>(Func<RestClient, Task<T>> pRequest)
		{
			try
			{
				if (this.restClient is null)
				{
					var host = "https://" + this.Hostname + "/api/";
					var client = new RestClient(host, this.userAgentProvider.GetUserAgent());
					client.Authenticate(this.UserToken).GetAwaiter().GetResult();
					this.restClient = client;
				}

				return pRequest(this.restClient).GetAwaiter().GetResult();
			}
			catch (RestApiException e)
			{
				throw new StudioException(e.ErrorCode, e.DisplayValue, e);
			}
			catch (HttpRequestException e)
			{
				this.DisconnectedEvent?.Invoke(this, new DisconnectedEventArgs(e));
				throw new DisconnectedException(StudioContainer.Instance.Strings.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
			}
		}

		private void Rest(Func<RestClient, Task> pRequest)
		{
			this.Rest(async client => { await pRequest(client).ConfigureAwait(false); return true; });
		}

		/// <summary>
		/// The server's REST API at the active server, for the routes the data service has no operation for.
		/// </summary>
		private sealed class RestClient : RestAPIClient
		{
			public RestClient(string host, string userAgent)
				: base(host, host, userAgent, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
			}

			public string Authorization
			{
				get { return this.client.DefaultRequestHeaders.Authorization?.ToString(); }
			}

			public Task<T> Get<T>(string query)
			{
				return this.GetAsync<T>(query);
			}

			public Task<TResponse> Post<T, TResponse>(string query, T value)
			{
				return this.PostAsync<T, TResponse>(query, value);
			}

			public Task Post<T>(string query, T value)
			{
				return this.PostAsync(query, value);
			}

			public Task Put<T>(string query, T value)
			{
				return this.PutAsync(query, value);
			}

			public async Task<TResponse> Put<TResponse>(string query, HttpContent content)
			{
				try
				{
					var response = await this.client.PutAsync(query, content).ConfigureAwait(false);
					response.EnsureSuccessStatusCode();
					return await response.Content.ReadAsAsync<TResponse>();
				}
				catch (Exception e)
				{
					this.RethrowIfStudioError(e);
					throw;
				}
			}
		}

		#endregion

		#region Connection

		public bool IsFeatureSupported(Feature feature)
		{
			return new WCFServiceDecorator(null, null, this.credentialsProvider).IsSupported(feature);
		}

		/// <summary>
		/// Signs in with the credentials; the token is kept for the calls that follow.
		/// </summary>
		public void GetUserToken()
		{
			string password = string.IsNullOrEmpty(this.credentialsProvider.TempPassword) ? this.credentialsProvider.Password : this.credentialsProvider.TempPassword;
			this.userToken = this.Call((IStudioDataService s, string t, out int e) => s.GetUserToken(out e, this.credentialsProvider.UserName, password), null);
		}

		public GetIdentityResponse GetIdentity()
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.GetIdentity(out e, t));
		}

		public string GetStudioUserTokenForWebtabLogin()
		{
			return this.Rest(client => client.Get<string>("Account/StudioUserToken"));
		}

		/// <summary>
		/// The next call signs in anew, at the server then active.
		/// </summary>
		public void GoOnline()
		{
			this.userToken = null;
			this.restClient = null;
		}

		public void GoOffline()
		{
			this.Abort();
		}

		public void Abort()
		{
			lock (this.pendingServices)
			{
				foreach (IStudioDataService service in this.pendingServices)
				{
					service.Abort();
				}
			}
		}

		/// <summary>
		/// The server's text for an error code, asked with the token held (a failed sign-in asks with none);
		/// a lookup that fails itself gives no text.
		/// </summary>
		public string GetErrorMessage(int pErrorCode)
		{
			return this.Call((IStudioDataService s, string t, out int e) =>
			{
				int lookupError;
				string message = s.GetErrorMessage(out lookupError, t, pErrorCode);
				e = 0;
				return lookupError == 0 ? message : null;
			}, this.userToken);
		}

		public IEnumerable<Configuration> GetStudioConfiguration()
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetStudioConfiguration(out e, t))?.Configurations;
		}

		public bool IsProject(string pStudioID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.ProjectExists(out e, t, pStudioID));
		}

		public bool IsSession(string pStudioID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.SessionExists(out e, t, pStudioID));
		}

		public string CleansePublicID(string pPublicID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.CleansePublicID(out e, t, pPublicID));
		}

		#endregion

		#region Accounts and groups

		public bool AccountExists(string pEmail)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.AccountExists(out e, t, pEmail));
		}

		public void LostPassword(string userEmail)
		{
			this.CallSignedOut(s => s.LostPassword(userEmail));
		}

		public void ChangePassword(string userEmail, string oldPassword, string newPassword)
		{
			this.CallSignedOut(s => s.ChangePassword(userEmail, oldPassword, newPassword));
		}

		public void UpdateAccount(string defaultName, bool showEmail)
		{
			this.Call((s, t) => s.UpdateAccount(t, defaultName, showEmail));
		}

		public void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
		{
			this.CallSignedOut(s => s.CreateAccount(userEmail, userPassword, defaultName, showEmail, language));
		}

		public MirilixCollaborationResponse GetGroups()
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetGroups(out e, t));
		}

		public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetGroupMembers(out e, t, pGroupName));
		}

		public void CreateGroup(string pGroupName)
		{
			this.Call((s, t) => s.CreateGroup(t, pGroupName));
		}

		public void RenameGroup(string pGroupName, string pGroupNewName)
		{
			this.Call((s, t) => s.RenameGroup(t, pGroupName, pGroupNewName));
		}

		public void DeleteGroup(string pGroupName)
		{
			this.Call((s, t) => s.DeleteGroup(t, pGroupName));
		}

		public void AddMemberToGroup(string pUserEmail, string pGroupName)
		{
			this.Call((s, t) => s.UpdateGroupMembership(t, pGroupName, pUserEmail, true));
		}

		public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
		{
			this.Call((s, t) => s.UpdateGroupMembership(t, pGroupName, pUserEmail, false));
		}

		#endregion

		#region Alerts

		public AlertResponse[] GetAlerts()
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.GetAlerts(out e, t));
		}

		public void SendAlert(AlertArgs alertArgs)
		{
			this.Call((s, t) => s.SendAlert(t, alertArgs.Recipients, alertArgs.Groups, alertArgs.Subjects, alertArgs.DisplayValue, alertArgs.PagePosition, alertArgs.SessionPublicId));
		}

		public void DismissAlert(int[] alertIDs)
		{
			this.Call((s, t) => s.DismissAlert(t, alertIDs));
		}

		public void MarkAlertRead(int[] alertIDs)
		{
			this.Call((s, t) => s.MarkAlertRead(t, alertIDs));
		}

		public void MarkAlertUnread(int[] alertIDs)
		{
			this.Call((s, t) => s.MarkAlertUnread(t, alertIDs));
		}

		#endregion

		#region Projects

		public MirilixCollaborationResponse GetProjectsJoined()
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectsJoined(out e, t));
		}

		public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectInfo(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectStatistics(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectMembers(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectGroups(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectGroupMembers(out e, t, pPublicProjectID, pGroupName));
		}

		public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectPermissions(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectUserPrivileges(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectSessions(out e, t, pPublicProjectID));
		}

		public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectUserAccessSettings(out e, t, pPublicProjectID));
		}

		/// <summary>
		/// A new project of the current version (2), open to its members (access control mode 0), with notifications.
		/// </summary>
		public string CreateProject(string pProjectName)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.CreateProject(out e, t, pProjectName, 0, true, 2));
		}

		public void RenameProject(string pPublicProjectID, string pNewName)
		{
			this.Call((s, t) => s.RenameProject(t, pPublicProjectID, pNewName));
		}

		public void DeleteProject(string pPublicProjectID)
		{
			this.Call((s, t) => s.DeleteProject(t, pPublicProjectID));
		}

		public void Join(string pPublicProjectID)
		{
			this.Call((s, t) => s.JoinProject(t, pPublicProjectID));
		}

		public void ForgetProject(string pPublicProjectID)
		{
			this.Call((s, t) => s.ForgetProject(t, pPublicProjectID));
		}

		public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
		{
			this.Call((s, t) => s.InviteToProject(t, pPublicProjectID, pInviteeEmail, pInviteMessage));
		}

		public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
		{
			this.Call((s, t) => s.UpdateProjectSettings(t, pPublicProjectID, pAccessControlMode, pNotifications));
		}

		public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
		{
			this.Call((s, t) => s.UpdateProjectUserAccess(t, pUserEmail, pPublicProjectID, pStatus));
		}

		public void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateProjectPermission(t, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateProjectGroupPermission(t, pGroupName, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateProjectUserPermission(t, pUserEmail, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public SDK.Data.ProjectFolderPermissions GetProjectFolderPermissions(string pPublicProjectID)
		{
			return this.Rest(client => client.Get<SDK.Data.ProjectFolderPermissions>($"projects/{pPublicProjectID}/permissions/folder"));
		}

		public void UpdateProjectFolderPermission(string pPublicProjectID, Dictionary<int, FolderPermissionSettings> pPermissions)
		{
			this.Rest(client => client.Put($"projects/{pPublicProjectID}/permissions/folder", FolderPermissionUpdate(pPermissions)));
		}

		public void UpdateProjectGroupFolderPermission(string pPublicProjectID, string pGroupName, Dictionary<int, FolderPermissionSettings> pPermissions)
		{
			this.Rest(client => client.Put($"projects/{pPublicProjectID}/permissions/folder/group/{Uri.EscapeDataString(pGroupName)}", FolderPermissionUpdate(pPermissions)));
		}

		public void UpdateProjectUserFolderPermission(string pPublicProjectID, string pUserEmail, Dictionary<int, FolderPermissionSettings> pPermissions)
		{
			this.Rest(client => client.Put($"projects/{pPublicProjectID}/permissions/folder/user/{Uri.EscapeDataString(pUserEmail)}", FolderPermissionUpdate(pPermissions)));
		}

		/// <summary>
		/// The folder settings as the REST API's levels, which have the same values.
		/// </summary>
		private static UpdateProjectFolderPermissionDto FolderPermissionUpdate(Dictionary<int, FolderPermissionSettings> pPermissions)
		{
			return new UpdateProjectFolderPermissionDto { Permissions = pPermissions.ToDictionary(p => p.Key, p => (RESTProjectFolderPermissionLevel)(int)p.Value) };
		}

		public string CreateShareLink(string pPublicProjectID, int pProjectItemID, DateTime? pExpires, string pPassword, bool pFlatten)
		{
			var link = new CreateShareLinkDto { PublicProjectID = pPublicProjectID, ProjectItemID = pProjectItemID, Expires = pExpires, Password = pPassword, PasswordProtected = !string.IsNullOrEmpty(pPassword), Flatten = pFlatten };
			return this.Rest(client => client.Post<CreateShareLinkDto, ShareLinkDto>("share", link)).ShareLink;
		}

		#endregion

		#region Project items

		public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.ListProjectFolderContents(out e, t, pPublicProjectID, pProjectFolderID, recursive));
		}

		public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
		{
			return this.GetProjectItems(pPublicProjectID, pProjectFolderID, true);
		}

		public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectItemInfo(out e, t, pPublicProjectID, pProjectFileID));
		}

		public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetProjectItemHistory(out e, t, pPublicProjectID, pFileID));
		}

		public int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.GetProjectItemIDFromPath(out e, t, pPublicProjectID, pProjectPath));
		}

		public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.CreateProjectFolder(out e, t, pPublicProjectID, pParentFolderID, pFolderName, string.Empty));
		}

		public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.CopyProjectFile(out e, t, pPublicProjectID, pProjectFileID, pProjectFolderID, pNewFileName));
		}

		public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName)
		{
			this.Call((s, t) => s.MoveProjectSubtree(t, pPublicProjectID, pFromProjectItemID, pToProjectItemID, pNewName));
		}

		public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
		{
			this.Call((s, t) => s.RenameProjectItem(t, pPublicProjectID, pItemID, pName));
		}

		public void DeleteProjectItem(string pPublicProjectID, int pFileID)
		{
			this.Call((s, t) => s.DeleteProjectItem(t, pPublicProjectID, pFileID));
		}

		public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.RestoreProjectFileVersion(out e, t, pPublicProjectID, pProjectItemID, pRevisionID));
		}

		public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
		{
			this.Call((s, t) => s.CheckoutProjectItem(t, pPublicProjectID, pItemID));
		}

		public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
		{
			this.Call((s, t) => s.UndoProjectItemCheckout(t, pPublicProjectID, pProjectItemID));
		}

		public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.CheckoutProjectFileToSession(out e, t, pPublicProjectID, pPublicProjectItemID, pPublicSessionID));
		}

		public Stream DownloadProjectFile(string pPublicProjectID, int pProjectItemID)
		{
			return this.Download((IStudioDataService s, string t, out int e) => s.DownloadProjectFileStart(out e, t, pPublicProjectID, pProjectItemID),
				(IStudioDataService s, string t, string key, ref int position, out int e) => s.DownloadProjectFileChunk(t, pPublicProjectID, pProjectItemID, key, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref position, out e),
				(s, t, key) => s.DownloadProjectFileFinalize(t, pPublicProjectID, pProjectItemID, key));
		}

		public Stream DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			return this.Download((IStudioDataService s, string t, out int e) => s.DownloadProjectFileVersionStart(out e, t, pPublicProjectID, pProjectItemID, pRevisionID),
				(IStudioDataService s, string t, string key, ref int position, out int e) => s.DownloadProjectFileVersionChunk(t, pPublicProjectID, pProjectItemID, pRevisionID, key, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref position, out e),
				(s, t, key) => s.DownloadProjectFileVersionFinalize(t, pPublicProjectID, pProjectItemID, pRevisionID, key));
		}

		/// <summary>
		/// Returns the new item's ID; eventHandler hears the progress and may cancel.
		/// </summary>
		public int UploadProjectFile(string pPublicProjectId, int parentFolderId, Stream pFileContents, string pFileName, int pCrc, EventHandler<TransferEventArgs> eventHandler)
		{
			return this.Upload<int>(pFileContents,
				(IStudioDataService s, string t, out int e) => s.UploadProjectFileStart(out e, t, pPublicProjectId, parentFolderId, pFileName, pCrc, string.Empty),
				(s, t, blob, key) => s.UploadProjectFileChunk(t, pPublicProjectId, blob, key),
				(s, t, key) => s.UploadProjectFileCancel(t, pPublicProjectId, key),
				key => (IStudioDataService s, string t, out int e) => s.UploadProjectFileFinalize(out e, t, pPublicProjectId, key),
				progress => { eventHandler?.Invoke(this, progress); return progress.Cancel; });
		}

		/// <summary>
		/// The data service keeps no major or minor flag for a check-in, so pIsMajor is not sent.
		/// </summary>
		public void CheckInProjectItem(string pPublicProjectID, int pItemID, int pCRC, string pComment, bool? pIsMajor, Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent)
		{
			this.Upload<int>(pStream,
				(IStudioDataService s, string t, out int e) => s.CheckinProjectItemStart(out e, t, pPublicProjectID, pItemID, pCRC, pComment),
				(s, t, blob, key) => s.CheckinProjectItemChunk(t, pPublicProjectID, pItemID, blob, key),
				(s, t, key) => s.CheckinProjectItemCancel(t, pPublicProjectID, pItemID, key),
				key => (IStudioDataService s, string t, out int e) => e = s.CheckinProjectItemFinalize(t, pPublicProjectID, pItemID, key),
				progress => { UploadProgressEvent?.Invoke(this, progress); return progress.Cancel; });
		}

		public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.BeginS3AddProjectFile(out e, t, pPublicProjectID, pParentFolder, pFileName, pCRC, pSize));
		}

		public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			this.Call((s, t) => s.ConfirmS3AddProjectFile(t, pPublicProjectID, pFileID, string.Empty));
		}

		public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			this.Call((s, t) => s.AbortS3AddProjectFile(t, pPublicProjectID, pFileID));
		}

		public MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.BeginS3CheckinProjectFile(out e, t, pPublicProjectID, pFileID));
		}

		/// <summary>
		/// The data service keeps no major or minor flag for a check-in, so pIsMajor is not sent.
		/// </summary>
		public void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment, bool? pIsMajor)
		{
			this.Call((s, t) => s.ConfirmS3CheckinProjectFile(t, pPublicProjectID, pFileID, pCRC, pSize, pComment));
		}

		public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
		{
			this.Call((s, t) => s.AbortS3CheckinProjectFile(t, pPublicProjectID, pProjectItemID));
		}

		public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.DownloadS3ProjectFile(out e, t, pPublicProjectID, pFileID));
		}

		public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.DownloadS3ProjectFileVersion(out e, t, pPublicProjectID, pProjectItemID, pRevisionID));
		}

		#endregion

		#region Sessions

		public IEnumerable<SessionNode> GetUserSessions()
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetUserSessions(out e, t))?.SessionNodes;
		}

		/// <summary>
		/// Each null argument leaves that setting unset; the expiration goes through the REST API, which
		/// alone keeps it.
		/// </summary>
		public SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions, DateTime? pExpirationDate)
		{
			SessionData session = this.Call((IStudioDataService s, string t, out int e) => s.CreateSession(out e, t, pSessionName, pEmailNotifications ? 1 : 0, pRestrictAttendees ? 1 : 0, pVersion, pPermissions));
			return this.Expire(session, pExpirationDate);
		}

		public SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, DateTime? pExpirationDate)
		{
			SessionData session = this.Call((IStudioDataService s, string t, out int e) => s.UpdateSession(out e, t, pPublicSessionId, sessionName, restrictAttendees, emailNotifications, v1Permissions));
			return this.Expire(session, pExpirationDate);
		}

		private SessionData Expire(SessionData pSession, DateTime? pExpirationDate)
		{
			if (pExpirationDate.HasValue)
			{
				this.Rest(client => client.Put($"sessions/{pSession.PublicID}", new SessionUpdateDto { ExpirationDate = pExpirationDate.Value.Ticks }));
				pSession.ExpirationDate = pExpirationDate;
			}

			return pSession;
		}

		/// <summary>
		/// The session's own setting, as an update that changes nothing answers it (its RestrictAttendees, read as Type).
		/// </summary>
		public bool GetSessionAttendeesRestricted(string pSessionID)
		{
			return this.UpdateSession(pSessionID, null, null, null, null, null).Type != 0;
		}

		public void DeleteSession(string pSessionID)
		{
			this.Call((IStudioDataService s, string t, out int e) => s.DeleteSession(out e, t, pSessionID));
		}

		public void ForgetSession(string pPublicSessionID)
		{
			this.Call((s, t) => s.ForgetSession(t, pPublicSessionID));
		}

		public void FinalizeSession(string pSessionPublicID)
		{
			this.Call((s, t) => s.FinalizeSession(t, pSessionPublicID));
		}

		public void FinalizeRollback(string pSessionID)
		{
			this.Call((s, t) => s.FinalizeRollback(t, pSessionID));
		}

		public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
		{
			this.Call((s, t) => s.LinkSessionToProject(t, pPublicSessionID, pPublicProjectID));
		}

		public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
		{
			this.Call((s, t) => s.InviteToSession(t, pPublicSessionID, pEmailList, pInviteMessage));
		}

		public void SetStatus(string pPublicSessionID, string statusMessage)
		{
			this.Call((s, t) => s.SetStatus(t, pPublicSessionID, statusMessage));
		}

		public MirilixCollaborationResponse GetSessionAttendees(string pSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionAttendees(out e, t, pSessionID));
		}

		public IEnumerable<RestrictedUser> GetSessionRestrictedUsers(string pSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionRestrictedUsers(out e, t, pSessionID))?.RestrictedUsers;
		}

		public void UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess)
		{
			this.Call((s, t) => s.UpdateAttendeeAccess(t, pPublicSessionId, pAttendeeEmail, pAttendeeUserId, pAttendeeAccess));
		}

		public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionGroups(out e, t, pSessionID));
		}

		public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionGroupMembers(out e, t, pPublicSessionID, pGroupName));
		}

		public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionPermissions(out e, t, pSessionID));
		}

		public MirilixCollaborationResponse GetSessionPrivileges(string pSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionUserPrivileges(out e, t, pSessionID));
		}

		public void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateSessionPermission(t, pSessionID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateSessionGroupPermission(t, pGroupName, pSessionID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			this.Call((s, t) => s.UpdateSessionUserPermission(t, pUserEmail, pSessionID, (int)pPermissionType, (int)pPermissionSetting));
		}

		public IEnumerable<Mirilix.Studio.Client.Chat> GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
		{
			return this.Elements<Mirilix.Studio.Client.Chat>((IStudioDataService s, string t, out int e) => s.GetSessionChatHistoryPage(out e, t, pSessionID, fromID, count, desc), "HN");
		}

		public int Chat(PendingChat pChat)
		{
			return this.Call((IStudioDataService s, string t, out int e) =>
			{
				e = 0;
				return s.Chat(t, pChat.SessionID, (CCommandsChatTypeEnum)(int)pChat.ChatType, pChat.Message, pChat.DocumentID, pChat.PagePosition, pChat.ThreeDPosition, pChat.MarkupIDs);
			});
		}

		#endregion

		#region Session documents

		public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionDocuments(out e, t, pPublicSessionID));
		}

		public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetSessionDocumentInfo(out e, t, pPublicSessionID, pDocumentID));
		}

		public MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.UploadFile(out e, t, pSessionID, pData, pFileName, pSourcePath, pData.Length, pCRC, DateTime.Now));
		}

		/// <summary>
		/// Returns the new document's ID; the upload stops at a cancelled token or a progress handler
		/// that cancels.
		/// </summary>
		public int UploadFile(string pSessionID, Stream pStream, string pFileName, string pSourcePath, string pCRC, Action<object, TransferEventArgs> UploadProgressEvent, CancellationToken CancelToken)
		{
			string finalized = this.Upload<string>(pStream,
				(IStudioDataService s, string t, out int e) => s.UploadFileStart(out e, t, pSessionID, pFileName, pSourcePath, (int)pStream.Length, pCRC, DateTime.Now),
				(s, t, blob, key) => s.UploadFileChunk(blob, key),
				(s, t, key) => s.UploadFileCancel(key),
				key => (IStudioDataService s, string t, out int e) => s.UploadFileFinalize(out e, key),
				progress => { UploadProgressEvent?.Invoke(this, progress); return progress.Cancel || CancelToken.IsCancellationRequested; });
			return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(finalized).SessionDocuments.First().DocumentID;
		}

		public Stream DownloadFile(string pSessionID, int pDocumentID)
		{
			return this.Download((IStudioDataService s, string t, out int e) => s.DownloadFileStart(out e, t, pDocumentID),
				(IStudioDataService s, string t, string key, ref int position, out int e) => s.DownloadFileChunk(key, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref position, out e),
				(s, t, key) => s.DownloadFileFinalize(key));
		}

		public void DeleteFileByID(string pSessionID, int pDocumentID)
		{
			this.Call((s, t) => s.DeleteFileByID(t, pSessionID, pDocumentID));
		}

		/// <summary>
		/// The REST route takes the comment and the major flag; a request is always made, so pForceRequest is not sent.
		/// </summary>
		public void RequestServerCheckinFromSession(string pPublicSessionID, int pDocumentID, string pComment, bool pIsMajor, bool pForceRequest)
		{
			this.Rest(client => client.Post($"sessions/{pPublicSessionID}/documents/{pDocumentID}/request-checkin", new SessionDocumentRequestCheckinDto { Comment = pComment, IsMajor = pIsMajor }));
		}

		public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.BeginS3AddSessionDocument(out e, t, pPublicSessionID, pFileName, pSource, pSize, pCRC));
		}

		public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
		{
			this.Call((s, t) => s.ConfirmS3AddSessionDocument(t, pPublicSessionID, pDocumentID));
		}

		public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
		{
			this.Call((s, t) => s.AbortS3AddSessionDocument(t, pPublicSessionID, pDocumentID));
		}

		public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.DownloadS3SessionDocument(out e, t, pSessionID, pDocumentID));
		}

		public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetDocument3DViews(out e, t, pPublicSessionID, pDocumentID));
		}

		public byte[] Download3DView(string pPublicSessionID, int pDocumentID, int pViewID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.Download3DView(out e, t, pPublicSessionID, pViewID));
		}

		public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.Upload3DView(out e, t, pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName, pBlob));
		}

		public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetDocumentSequences(out e, t, pDocumentID));
		}

		public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.UploadSequence(out e, t, pSessionID, pDocumentID, pSequenceData, pSequenceID));
		}

		#endregion

		#region Markups

		public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetDocumentMarkups(out e, t, pSessionDocumentID));
		}

		public IEnumerable<Markup> DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
		{
			return this.Elements<Markup>((IStudioDataService s, string t, out int e) => s.DownloadMarkupPage(out e, t, pSessionID, pDocumentID, pFromID, pCount), "MN");
		}

		public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.DownloadMarkup(out e, t, pSessionID, pDocumentID, pMarkupID));
		}

		public int UploadMarkup(UploadMarkupParams uploadMarkupParams, out double pSortKey)
		{
			double sortKey = 0;
			int markupID = this.Call((IStudioDataService s, string t, out int e) => s.UploadMarkup(out sortKey, out e, t, uploadMarkupParams.SessionID, uploadMarkupParams.DocumentID, uploadMarkupParams.Blob,
				uploadMarkupParams.PageNumber, uploadMarkupParams.Size, uploadMarkupParams.CRC, uploadMarkupParams.Type, (int)uploadMarkupParams.MarkupID, uploadMarkupParams.ProvidedSortKey, uploadMarkupParams.IconType));
			pSortKey = sortKey;
			return markupID;
		}

		/// <summary>
		/// One request for the document's markups, as the server reads a batch: the chat, then for each
		/// markup its data and its blob, then its resources.
		/// </summary>
		public IEnumerable<SessionUploadBatchMarkupItemResponseDto> UploadBatchMarkup(List<UploadMarkupParams> toUpload, string ChatMessage, string PagePosition, string ThreeDPosition)
		{
			var formatter = new JsonMediaTypeFormatter();
			var content = new MultipartContent("related") { new ObjectContent<ChatCreateDto>(new ChatCreateDto { ChatMessage = ChatMessage, PagePosition = PagePosition, ThreeDPosition = ThreeDPosition }, formatter) };
			foreach (UploadMarkupParams markup in toUpload)
			{
				var resources = markup.ResourcesToUpload ?? new List<Tuple<MarkupResourceRestDto, byte[]>>();
				content.Add(new ObjectContent<SessionMarkupUpdateDto>(new SessionMarkupUpdateDto { Popup = markup.Markup.Popup, PageNumber = markup.PageNumber, Size = markup.Size, CRC = markup.CRC, Type = markup.Type,
					SortKey = markup.ProvidedSortKey, IconType = markup.IconType, MarkupID = markup.MarkupID, ResourceCount = resources.Count }, formatter));
				content.Add(new ByteArrayContent(markup.Blob ?? new byte[0]));
				foreach (Tuple<MarkupResourceRestDto, byte[]> resource in resources)
				{
					content.Add(new ObjectContent<SessionMarkupResourceCreateDto>(new SessionMarkupResourceCreateDto { PublicSessionID = markup.SessionID, DocumentID = markup.DocumentID, Blob = resource.Item2,
						Size = resource.Item1.Size, CRC = resource.Item1.CRC, Name = resource.Item1.Name }, formatter));
				}
			}

			return this.Rest(client => client.Put<SessionUploadBatchMarkupResponseDto>($"documents/{toUpload.First().DocumentID}/markups", content)).Responses;
		}

		public void DeleteMarkup(int pDocumentID, int pMarkupID)
		{
			this.Call((s, t) => s.DeleteMarkup(t, pMarkupID));
		}

		public void UpdateMarkupPopup(int pDocumentID, int pMarkupID, string pMarkupPopup)
		{
			this.Call((s, t) => s.UpdateMarkupPopup(t, pMarkupID, pMarkupPopup));
		}

		public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
		{
			return double.Parse(this.Call((IStudioDataService s, string t, out int e) => s.MoveMarkupWeb(out e, t, pMarkupID, pAfterMarkupID)), CultureInfo.InvariantCulture);
		}

		public MirilixCollaborationResponse GetMarkupResources(int pMarkupID)
		{
			return this.Response((IStudioDataService s, string t, out int e) => s.GetMarkupResources(out e, t, pMarkupID));
		}

		public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.DownloadMarkupResource(out e, t, pSessionID, pMarkupID, pMarkupResourceID));
		}

		/// <summary>
		/// The resources' contents in one request, the IDs sent as the server's route reads them; each
		/// content comes back in base 64.
		/// </summary>
		public List<MarkupResourceBatchItemResult> DownloadMarkupResourceBatch(int pDocumentID, List<long> resourceIDs)
		{
			var request = new MarkupResourcesContentsRequest { MarkupResourceIDs = resourceIDs.Select(id => (int)id).ToList() };
			return this.Rest(client => client.Post<MarkupResourcesContentsRequest, List<SessionMarkupResourceContentsDto>>($"documents/{pDocumentID}/markupresources", request))
				.Select(r => new MarkupResourceBatchItemResult { MarkupResourceID = r.MarkupResourceID, data = r.Blob is null ? null : Convert.FromBase64String(r.Blob) }).ToList();
		}

		public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID)
		{
			return this.Call((IStudioDataService s, string t, out int e) => s.UploadMarkupResource(out e, t, pSessionID, pDocumentID, pMarkupID, pBlob, pSize, pCRC, pAnnotationName, pMarkupResourceID));
		}

		public void DeleteMarkupResource(int pMarkupID, int pMarkupResourceID)
		{
			this.Call((s, t) => s.DeleteMarkupResource(t, pMarkupResourceID));
		}

		#endregion
	}
}
