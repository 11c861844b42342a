/*
 * Answers the client's web-service interface from a local cache service, keyed by the account
 * email that credentials reports at call time. Each supported read asks the cache for an XML
 * string, turns it into a MirilixCollaborationResponse or one of its lists through Serializer, and
 * translates typed cache exceptions into LegacyStudioException codes, with a bare catch turning
 * anything else into UnknownError. IsProject and IsSession probe the same cache and turn any
 * failure into false. GetUserToken signs in through a SignInService built from all three injected
 * dependencies, which is the only place emailMap is used. There is no shared mutable state, so
 * calls need no particular order.
 */
using System;
using System.Linq;
using System.Threading;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Client.Utilities;
using static Mirilix.Studio.Client.Projects.ProjectFolderPermissions;
using static Mirilix.Studio.Client.StudioRestService;
using SessionData = Mirilix.Studio.Data.SessionData;
using GetIdentityResponse = Mirilix.Studio.Data.GetIdentityResponse;
using Chat = Mirilix.Studio.Client.Chat;
using Mirilix.Studio.Client.Serialization;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Feature = Mirilix.Studio.Client.Feature;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// This class answers IStudioWebService calls from the local cache for the user given by
    /// credentials.Email. Read operations deserialize cached XML into a
    /// MirilixCollaborationResponse, and cache exceptions are mapped to LegacyError codes.
    /// Operations with no cached data throw ServerError, while a few of them return null or do
    /// nothing instead.
    /// </summary>
    public class StudioWebServiceCacheReader : IStudioWebService
    {
        /// <summary>
        /// Source of every cached answer; each call passes credentials.Email as its first argument,
        /// so lookups always target the current account's data.
        /// </summary>
        private readonly IStudioCacheService cache;
        /// <summary>
        /// Read on every call rather than captured in the constructor, so the Email, UserName or
        /// TempPassword the provider reports at call time is what gets used.
        /// </summary>
        private readonly ICredentialsProvider credentials;
        /// <summary>
        /// Only handed to the SignInService created in GetUserToken; no read method consults it.
        /// </summary>
        private readonly ISidToEmailMappingService emailMap;

        /// <summary>
        /// The seven features this reader reports as supported; any other Feature gives false from
        /// IsFeatureSupported. The field is typed as IEnumerable but holds a HashSet, and LINQ's
        /// Contains uses a collection's own Contains when it has one, so the check is a set lookup.
        /// </summary>
        private readonly IEnumerable<Feature> Features = new HashSet<Feature>()
        {
            Feature.EditOffline,
            Feature.JoinProject,
            Feature.ListProjectItems,
            Feature.OpenProjectFile,
            Feature.ViewProjectItemProperties,
            Feature.ViewRecentProjects,
            Feature.ReplaceFile,
        };

        /// <summary>
        /// Stores the dependencies without null checks. A null cache or credentials only shows up
        /// when a method first uses it, and in most reads that NullReferenceException falls into
        /// the bare catch and becomes UnknownError.
        /// </summary>
        public StudioWebServiceCacheReader(IStudioCacheService cache,
        ICredentialsProvider credentials, ISidToEmailMappingService emailMap)
        {
            this.cache = cache;
            this.credentials = credentials;
            this.emailMap = emailMap;
        }

        /// <summary>
        /// Both token properties return empty strings, and GetUserToken stores nothing, so they
        /// stay empty even after a successful sign-in.
        /// </summary>
        public string AuthenticationHeader
        {
            get { return string.Empty; }
        }

        public string UserToken
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Declared only to satisfy the interface; nothing in this class raises it, so subscribers
        /// never receive a disconnect from this reader.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> DisconnectedEvent;

        /// <summary>
        /// Uploads, check-ins and downloads to remote storage are not served from the cache: this
        /// and the similar methods below throw ServerError at once, before touching the cache or
        /// credentials.
        /// </summary>
        public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Checking a file out into a session would change data, so it fails with ServerError like
        /// every other write.
        /// </summary>
        public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Calls GetProjectItems with recursive set to true, so it shares that method's cache call
        /// and error mapping.
        /// </summary>
        public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
        {
            return GetProjectItems(pPublicProjectID, pProjectFolderID, true);
        }

        /// <summary>
        /// Returns null with no error, unlike the ServerError methods, so callers get neither a
        /// response nor an exception and must handle the null themselves.
        /// </summary>
        public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
        {
            return null;
        }

        /// <summary>
        /// Group and group-membership queries are not cached and all fail with ServerError.
        /// </summary>
        public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetGroups()
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Reads cached project info. The two typed catches turn a missing account or project into
        /// specific codes; the final bare catch turns everything else, including XML that fails to
        /// deserialize, into UnknownError. The same pattern repeats in the read methods below.
        /// </summary>
        public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
        {
            try
            {
                // The cache reports a missing account or project through the exception types
                // caught below.
                var xmlContents = cache.GetProjectInfo(credentials.Email, pPublicProjectID);
                // A deserialization failure has no catch of its own and reaches the bare catch, so
                // it surfaces as UnknownError.
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlContents);
            }
            catch (UserNotFoundException ex)
            {
                // A missing account becomes InvalidSID in every cache read that maps it, so
                // callers can test for that one code.
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch
            {
                // The original exception is dropped here; callers see only the error code.
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Same mapping as GetProjectInfo. The item ID goes to the cache with no range check, so an
        /// unknown ID yields whatever the cache reports, and any exception other than the two typed
        /// ones becomes UnknownError.
        /// </summary>
        public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
        {
            try
            {
                string xmlresponse = cache.GetProjectItemInfo(credentials.Email, pPublicProjectID, pProjectFileID);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlresponse);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        /// <summary>
        /// Lists a folder's cached contents. recursive is passed to the cache unchanged;
        /// GetAllProjectItems calls this with true.
        /// </summary>
        public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
        {
            try
            {
                var xmlcontents = cache.ListProjectFolderContents(credentials.Email, pPublicProjectID, pProjectFolderID, recursive);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlcontents);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        /// <summary>
        /// Reads the cached member list. Besides the account and project cases, a project cached
        /// without its members has its own mapping below.
        /// </summary>
        public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
        {
            try
            {
                var xmlcontents = cache.GetProjectMembers(credentials.Email, pPublicProjectID);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlcontents);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (ProjectUsersNotFoundException ex)
            {
                // Missing members map to InvalidUser, the same code GetProjectSessions and
                // GetProjectUserAccessSettings use for their missing data, so the code alone
                // cannot tell those three cases apart.
                throw new LegacyStudioException(LegacyError.InvalidUser);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Reads the current account's cached privileges for the project.
        /// </summary>
        public MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID)
        {
            try
            {
                var xmlResponse = cache.GetProjectUserPrivileges(credentials.Email, pPublicProjectID);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlResponse);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (ProjectPrivilegesNotFoundException ex)
            {
                // Missing privileges give InvalidAccessRightsSettings, the same code GetUserToken
                // uses when account credentials are absent.
                throw new LegacyStudioException(LegacyError.InvalidAccessRightsSettings);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        /// <summary>
        /// Reads the project's cached session list with the usual account and project mapping.
        /// </summary>
        public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
        {
            try
            {
                var xmlResponse = cache.GetProjectSessions(credentials.Email, pPublicProjectID);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlResponse);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (ProjectSessionsNotFoundException ex)
            {
                // A project with no cached sessions reports InvalidUser rather than a
                // session-specific code.
                throw new LegacyStudioException(LegacyError.InvalidUser);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Reads cached user access settings for the project.
        /// </summary>
        public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
        {
            try
            {
                var xmlResponse = cache.GetProjectUserAccessSettings(credentials.Email, pPublicProjectID);
                return Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlResponse);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (ProjectRestrictedUsersNotFoundException ex)
            {
                // Missing restricted-user data also becomes InvalidUser.
                throw new LegacyStudioException(LegacyError.InvalidUser);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        /// <summary>
        /// Unlike the other reads, only UserNotFoundException is mapped here.
        /// ProjectNotFoundException, deserialization errors and any other failure leave the method
        /// as the original exception instead of becoming a LegacyStudioException.
        /// </summary>
        public MirilixCollaborationResponse GetProjectsJoined()
        {
            try
            {
                var xmlData = cache.GetProjectsJoined(credentials.Email);
                var response = Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlData);
                return response;
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
        }

        public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetSessionPrivileges(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Returns null with no error, like GetSessionAttendees and GetSessionDocumentsNew below,
        /// so callers must check for a missing response.
        /// </summary>
        public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
        {
            return null;
        }

        public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse GetMarkupResources(int pMarkupID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// No cached attendee data is read; the result is always null.
        /// </summary>
        public MirilixCollaborationResponse GetSessionAttendees(string pSessionID)
        {
            return null;
        }

        /// <summary>
        /// Session documents are not read from the cache; the result is always null.
        /// </summary>
        public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
        {
            return null;
        }

        public void RequestServerCheckinFromSession(string pPublicSessionID, int pDocumentID, string pComment, bool pIsMajor, bool pForceRequest)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Null, not an empty sequence, so enumerating the result without a null check throws
        /// NullReferenceException in the caller.
        /// </summary>
        public IEnumerable<Chat> GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
        {
            return null;
        }

        public IEnumerable<RestrictedUser> GetSessionRestrictedUsers(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Returns only the Configurations list from the cached response, copied into a new List.
        /// </summary>
        public IEnumerable<Configuration> GetStudioConfiguration()
        {
            try
            {
                var xmlData = cache.GetStudioConfiguration(credentials.Email);
                var response = Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlData);
                // If the deserialized response has no Configurations, ToList throws
                // ArgumentNullException, which the bare catch turns into UnknownError.
                return response.Configurations.ToList();
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (AccountConfigurationsNotFoundException ex)
            {
                // A missing cached configuration is reported as UnknownError, with no specific
                // code.
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        /// <summary>
        /// Reads the account's cached sessions and returns only the SessionNodes part of the
        /// response.
        /// </summary>
        public IEnumerable<SessionNode> GetUserSessions()
        {
            try
            {
                var xmlData = cache.GetUserSessions(credentials.Email);
                var response = Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(xmlData);
                // Returned as deserialized with no null check, so the caller gets whatever value
                // the XML produced for this property.
                return response.SessionNodes;
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public IEnumerable<Markup> DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Account lookups are not cached, so even this yes-or-no check throws ServerError rather
        /// than returning false.
        /// </summary>
        public bool AccountExists(string pEmail)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Answers from the fixed Features set: for example ViewRecentProjects gives true, while
        /// any feature left out of the set, such as one needing an upload, gives false.
        /// </summary>
        public bool IsFeatureSupported(Feature feature)
        {
            return Features.Contains(feature);
        }

        /// <summary>
        /// Probes the cache for project info and discards the XML. Nothing is deserialized, so a
        /// call that returns without throwing means true even if the content is null or unparsable.
        /// </summary>
        public bool IsProject(string pStudioID)
        {
            try
            {
                cache.GetProjectInfo(credentials.Email, pStudioID);
                return true;
            }
            catch
            {
                // Any exception gives false, whatever its cause: a missing account, a missing
                // project or a failing cache all look the same to the caller.
                return false;
            }
        }

        /// <summary>
        /// This follows the same rule as IsProject, but for sessions. Any failure while reading the
        /// cached session info, or a session the account has not cached, gives false.
        /// </summary>
        public bool IsSession(string pStudioID)
        {
            try
            {
                // The result is compared to null, so a null return counts as not a session, a
                // stricter test than IsProject, which only needs the call not to throw.
                return cache.GetSessionInfo(credentials.Email, pStudioID) != null;
            }
            catch
            {
                return false;
            }
        }

        public byte[] Download3DView(string pPublicSessionID, int pDocumentID, int pViewID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public Stream DownloadFile(string pSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public Stream DownloadProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public Stream DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Resolves a project path to an item ID through the cache, which signals an unknown path
        /// by returning -1 rather than throwing.
        /// </summary>
        public int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath)
        {
            try
            {
                var projectItemID = cache.GetProjectItemIDFromPath(credentials.Email, pPublicProjectID, pProjectPath);

                // Example: a path with no cached item gives -1, so InvalidProjectItem is thrown
                // here and the LegacyStudioException catch below rethrows it unchanged.
                if (projectItemID == -1)
                {
                    throw new LegacyStudioException(LegacyError.InvalidProjectItem);
                }

                return projectItemID;
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (LegacyStudioException ex)
            {
                // Needed because the bare catch below would otherwise replace InvalidProjectItem
                // with UnknownError; the bare throw keeps the original stack trace.
                throw;
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int UploadProjectFile(string pPublicProjectID, int pFolderId, Stream pFileContents, string pFileName, int pCRC, EventHandler<TransferEventArgs> pHandler)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Returns the input unchanged, null included, with no normalization.
        /// </summary>
        public string CleansePublicID(string pPublicID)
        {
            return pPublicID;
        }

        public string CreateProject(string pProjectName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public string DownloadFileStart(int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Even error-message lookup throws ServerError, so a caller turning a LegacyError into
        /// text through this method gets another exception instead.
        /// </summary>
        public string GetErrorMessage(int pErrorCode)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Group edits are not served from the cache and fail with ServerError.
        /// </summary>
        public void AddMemberToGroup(string pUserEmail, string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void CheckInProjectItem(string pPublicProjectID, int pItemID, int pCRC, string pComment, bool? pIsMajor, Stream pStream, EventHandler<TransferEventArgs> UploadProgressEvent)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment, bool? pIsMajor)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void CreateGroup(string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteGroup(string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteProject(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteProjectItem(string pPublicProjectID, int pFileID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteSession(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void FinalizeRollback(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ForgetSession(string pPublicSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ForgetProject(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Connection-state changes have no effect here: GoOffline and GoOnline return without
        /// doing anything and raise no event.
        /// </summary>
        public void GoOffline()
        {
        }

        public void GoOnline()
        {
        }

        public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Records a join in the account's cache. A false return becomes InvalidUser, and a missing
        /// project or account maps to InvalidProject or InvalidSID.
        /// </summary>
        public void Join(string pPublicProjectID)
        {
            try
            {
                if (cache.JoinProject(credentials.Email, pPublicProjectID))
                {
                    return;
                }
                else
                {
                    // Thrown inside the try, so it must pass the LegacyStudioException catch below
                    // before the bare catch can see it.
                    throw new LegacyStudioException(LegacyError.InvalidUser);
                }
            }
            catch (ProjectNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidProject);
            }
            catch (UserNotFoundException ex)
            {
                throw new LegacyStudioException(LegacyError.InvalidSID);
            }
            catch (LegacyStudioException)
            {
                // Keeps the InvalidUser thrown above from being rewrapped as UnknownError by the
                // bare catch.
                throw;
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Signs in against the cache with a new SignInService on each call. Nothing is returned or
        /// stored, so success is only the absence of an exception.
        /// </summary>
        public void GetUserToken()
        {
            try
            {
                var signInService = new SignInService(emailMap, credentials, cache);
                // Uses UserName and TempPassword, not Email, although every read uses Email as its
                // cache key.
                var result = signInService.SignIn(credentials.UserName, credentials.TempPassword);
                // Compared with == true, so any result other than true ends in InvalidCredentials.
                if (result == true)
                    return;

                throw new LegacyStudioException(LegacyError.InvalidCredentials);
            }
            catch (LegacyStudioException)
            {
                // Must come before the bare catch: without it the InvalidCredentials thrown above,
                // and any LegacyStudioException from the sign-in service, would become
                // UnknownError.
                throw;
            }
            catch (AccountCredentialsNotFoundException ex)
            {
                // Missing cached account credentials give InvalidAccessRightsSettings, not
                // InvalidCredentials.
                throw new LegacyStudioException(LegacyError.InvalidAccessRightsSettings);
            }
            catch
            {
                throw new LegacyStudioException(LegacyError.UnknownError);
            }
        }

        public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void RenameGroup(string pGroupName, string pGroupNewName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void RenameProject(string pPublicProjectID, string pNewName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Permission updates for projects and sessions all fail with ServerError; nothing in the
        /// cache is changed.
        /// </summary>
        public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Alert operations, reads included, are not served and throw ServerError.
        /// </summary>
        public void DismissAlert(int[] alertIDs)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void MarkAlertRead(int[] alertIDs)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void MarkAlertUnread(int[] alertIDs)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public AlertResponse[] GetAlerts()
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Creating or updating a session is not served from the cache and throws ServerError.
        /// </summary>
        public SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions, DateTime? pExpirationDate)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, DateTime? pExpirationDate)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public GetIdentityResponse GetIdentity()
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// No method in this class keeps work running after it returns, so Abort has nothing to
        /// stop and does nothing.
        /// </summary>
        public void Abort()
        {
        }

        public bool GetSessionAttendeesRestricted(string pSessionID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void FinalizeSession(string pSessionPublicID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Password and account management calls all throw ServerError.
        /// </summary>
        public void LostPassword(string userEmail)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void ChangePassword(string userEmail, string oldPassword, string newPassword)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateAccount(string defaultName, bool showEmail)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int Chat(PendingChat pChat)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void SendAlert(AlertArgs alertArgs)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void SetStatus(string pPublicSessionID, string statusMessage)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Throws before touching pPosition, so the caller's ref value is left as it was.
        /// </summary>
        public byte[] DownloadFileChunk(string pKey, int pSize, ref int pPosition)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteFileByID(string pSessionID, int pDocumentID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteMarkup(int pDocumentID, int pMarkupID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DeleteMarkupResource(int pMarkupID, int pMarkupResourceID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void DownloadFileFinalize(string pKey)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateMarkupPopup(int pDocumentID, int pMarkupID, string pMarkupPopup)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Throwing meets C#'s definite-assignment rule for the out parameter, so pSortKey is never
        /// assigned here.
        /// </summary>
        public int UploadMarkup(UploadMarkupParams uploadMarkupParams, out double pSortKey)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public int UploadFile(string pSessionID, Stream pStream, string pFileName, string pSourcePath, string pCRC, Action<object, TransferEventArgs> UploadProgressEvent, CancellationToken CancelToken)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public string CreateShareLink(string pPublicProjectID, int pProjectItemID, DateTime? pExpires, string pPassword, bool pFlatten)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public IEnumerable<SessionUploadBatchMarkupItemResponseDto> UploadBatchMarkup(List<UploadMarkupParams> toUpload, string ChatMessage, string PagePosition, string ThreeDPosition)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Folder-permission reads and updates are not served and throw ServerError.
        /// </summary>
        public SDK.Data.ProjectFolderPermissions GetProjectFolderPermissions(string pPublicProjectID)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectFolderPermission(string pPublicProjectID, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectGroupFolderPermission(string pPublicProjectID, string pGroupName, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public void UpdateProjectUserFolderPermission(string pPublicProjectID, string pUserEmail, Dictionary<int, FolderPermissionSettings> pPermissions)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        public List<MarkupResourceBatchItemResult> DownloadMarkupResourceBatch(int pDocumentID, List<long> resourceIDs)
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }

        /// <summary>
        /// Throws ServerError instead of returning an empty token, unlike the UserToken property,
        /// which returns an empty string.
        /// </summary>
        public string GetStudioUserTokenForWebtabLogin()
        {
            throw new LegacyStudioException(LegacyError.ServerError);
        }
    }
}
