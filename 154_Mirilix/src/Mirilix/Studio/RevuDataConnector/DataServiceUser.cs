/*
 * Covers the account, password, session, attendee, chat and share link members of DataService,
 * each building its request and passing it to ExecuteOperation. LostPassword, ChangePassword and
 * CreateAccount take an email in place of a user token. CreateSession and UpdateSession return
 * SessionData only when the call reports ErrorCode.None. The share link members take a request
 * object from the caller and hand it on as they receive it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.RevuDataConnector
{
    public partial class DataService : IDataService
    {
        #region IDataService Members

        /// <summary>
        /// Returns the string from the response, or null without one.
        /// </summary>
        public string CleansePublicID(string userToken, string publicID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationCleansePublicID, CleansePublicIDRequest>(
                new CleansePublicIDRequest
                {
                    UserToken = userToken,
                    PublicID = publicID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        public string GetAccountInfo(string userToken, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetAccountInfo, GetAccountInfoRequest>(
                new GetAccountInfoRequest
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// errorCodeToTranslate is the code to look up and goes into the request, while errorCode
        /// reports the outcome of this lookup. The two must not be confused.
        /// </summary>
        public string GetErrorMessage(string userToken, int errorCodeToTranslate, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetErrorMessage, GetErrorMessageRequest>(
                new GetErrorMessageRequest
                {
                    UserToken = userToken,
                    ErrorCode = errorCodeToTranslate
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Only errorCode comes back.
        /// </summary>
        public void FinalizeRollback(string userToken, string publicSessionID, out int errorCode)
        {
            ExecuteOperation<StudioOperationFinalizeRollback, FinalizeRollbackRequest>(
                new FinalizeRollbackRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode);
        }

        /// <summary>
        /// Needs only the email; no token is sent.
        /// </summary>
        public void LostPassword(string userEmail, out int errorCode)
        {
            ExecuteOperation<StudioOperationLostPassword, LostPasswordRequest>(
                new LostPasswordRequest
                {
                    Email = userEmail,
                },
                out errorCode);
        }

        /// <summary>
        /// Authenticates by email and old password, not by token.
        /// </summary>
        public void ChangePassword(string userEmail, string passwordOld, string passwordNew, out int errorCode)
        {
            ExecuteOperation<StudioOperationChangePassword, ChangePasswordRequest>(
                new ChangePasswordRequest
                {
                    UserEmail = userEmail,
                    OldPassword = passwordOld,
                    NewPassword = passwordNew
                },
                out errorCode);
        }

        public void UpdateAccount(string userToken, string defaultName, bool showEmail, out int errorCode)
        {
            ExecuteOperation<StudioOperationUpdateAccountWeb, UpdateAccountWebRequest>(
                new UpdateAccountWebRequest
                {
                    UserToken = userToken,
                    DefaultName = defaultName,
                    ShowEmail = showEmail
                },
                out errorCode);
        }

        /// <summary>
        /// The request gets email, password, display name, email visibility and language exactly as
        /// passed.
        /// </summary>
        public void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language, out int errorCode)
        {
            ExecuteOperation<StudioOperationCreateAccount, CreateAccountRequest>(
                new CreateAccountRequest
                {
                    DefaultName = defaultName,
                    Email = userEmail,
                    Language = language,
                    Password = userPassword,
                    ShowEmail = showEmail
                },
                out errorCode);
        }

        /// <summary>
        /// Checks both conditions before casting: SessionData is returned only when errorCode is
        /// None and the response is a BasicStudioResponse&lt;SessionData&gt;. Otherwise the result
        /// is null, even on success. restrictAttendees goes into Type and emailNotifications into
        /// Notification, while sessionPermissions stays nullable.
        /// </summary>
        public SessionData CreateSession(string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, int? sessionPermissions, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCreateSessionWeb, CreateSessionWebRequest>(
                new CreateSessionWebRequest()
                {
                    UserToken = userToken,
                    Name = sessionName,
                    Notification = emailNotifications,
                    Type = restrictAttendees,
                    Version = sessionVersion,
                    Permission = sessionPermissions
                },
                out errorCode);

            if (errorCode == (int)ErrorCode.None && response is BasicStudioResponse<SessionData>)
                return (response as BasicStudioResponse<SessionData>).Value;
            return null;
        }

        /// <summary>
        /// The nullable bools and v1Permissions go through unchanged, so a caller can leave any of
        /// them null. The return rules match CreateSession's.
        /// </summary>
        public SessionData UpdateSession(string userToken, string publicSessionID, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(
                new UpdateSessionWebRequest()
                {
                    UserToken = userToken,
                    EmailNotifications = emailNotifications,
                    PublicSessionID = publicSessionID,
                    RestrictAttendees = restrictAttendees,
                    SessionName = sessionName,
                    SessionPermissions = v1Permissions
                },
                out errorCode);

            if (errorCode == (int)ErrorCode.None && response is BasicStudioResponse<SessionData>)
                return (response as BasicStudioResponse<SessionData>).Value;
            return null;
        }

        public void ExitSession(string userToken, string publicSessionID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationExitSessionWeb, ExitSessionWebRequest>(
                new ExitSessionWebRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode);
        }

        /// <summary>
        /// attendeeAccess is cast to RestrictedUserStatus without checking, and the attendee is
        /// named by email and the optional attendeeUserID together.
        /// </summary>
        public void UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, int? attendeeUserID, int attendeeAccess, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateAttendeeAccessWeb, UpdateAttendeeAccessWebRequest>(
                new UpdateAttendeeAccessWebRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    AttendeeEmail = attendeeEmail,
                    AttendeeUserID = attendeeUserID,
                    AttendeeAccess = (RestrictedUserStatus)attendeeAccess
                },
                out errorCode);
        }

        /// <summary>
        /// FinalizeSession, ExitSession and SetStatus report only through errorCode.
        /// </summary>
        public void FinalizeSession(string userToken, string publicSessionID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationFinalizeSessionWeb, FinalizeSessionWebRequest>(
                new FinalizeSessionWebRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode);
        }

        public void SetStatus(string userToken, string publicSessionID, string statusMessage, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationSetAttendeeStatusMessageWeb, SetAttendeeStatusMessageWebRequest>(
                new SetAttendeeStatusMessageWebRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    AttendeeStatusMessage = statusMessage
                },
                out errorCode);
        }

        /// <summary>
        /// chatType is cast from CCommands.ChatTypeEnum to ChatTypeEnum by numeric value, so the
        /// two enums must keep matching values for each chat type.
        /// </summary>
        public void Chat(string userToken, string publicSessionID, CCommands.ChatTypeEnum chatType, string chatMessage, string documentID, string pagePosition, string threeDPosition, int[] markupIDs, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationChatWeb, ChatWebRequest>(
                new ChatWebRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    ChatType = (ChatTypeEnum)chatType,
                    ChatMessage = chatMessage,
                    DocumentID = documentID,
                    PagePosition = pagePosition,
                    ThreeDPosition = threeDPosition,
                    MarkupIDs = markupIDs
                },
                out errorCode);
        }

        /// <summary>
        /// Sends token and session only, and the response is ignored.
        /// </summary>
        public void FollowMe(string userToken, string publicSessionID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationFollowMeWeb, FollowMeRequest>(
                new FollowMeRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode);
        }

        /// <summary>
        /// The caller's request goes to ExecuteOperation unchanged. Returns the ShareLinkResponse,
        /// or null without a matching response.
        /// </summary>
        public ShareLinkResponse CreateShareLink(CreateShareLinkRequest requst, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCreateShareLink, CreateShareLinkRequest>(requst, out errorCode) as BasicStudioResponse<ShareLinkResponse>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the list, or null when no
        /// BasicStudioResponse&lt;List&lt;ShareLinkResponse&gt;&gt; comes back.
        /// </summary>
        public List<ShareLinkResponse> GetShareLinks(GetShareLinksRequests request, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetShareLinks, GetShareLinksRequests>(request, out errorCode) as BasicStudioResponse<List<ShareLinkResponse>>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the PublicShareLinkResponse, or null. errorCode is not checked.
        /// </summary>
        public PublicShareLinkResponse GetShareLinkPublic(GetShareLinkPublicRequest request, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetShareLinkPublic, GetShareLinkPublicRequest>(request, out errorCode) as BasicStudioResponse<PublicShareLinkResponse>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the updated ShareLinkResponse, or null without one.
        /// </summary>
        public ShareLinkResponse UpdateShareLink(UpdateShareLinkRequest request, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUpdateShareLink, UpdateShareLinkRequest>(request, out errorCode) as BasicStudioResponse<ShareLinkResponse>;

            return response == null ? null : response.Value;
        }

        #endregion
    }
}
