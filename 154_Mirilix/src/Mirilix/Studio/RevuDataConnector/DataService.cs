/*
 * Implements the IDataService contract by copying each call's arguments into a request object and
 * passing it, with an operation type, to ExecuteOperation, which forwards to
 * StudioUtilities.ExecuteOperation and fills the caller's errorCode out parameter. Members that
 * return data narrow the returned StudioResponse with an as-cast to the BasicStudioResponse<T>
 * they expect, and a null or differently typed result becomes a fallback: null, -1, false, an
 * empty string, a fixed version literal or an error XML string, depending on the member. Markups,
 * markup resources and session files can also move in pieces through Start, Chunk, Finalize and
 * Cancel members. After Start, those members carry no user token and pass only a key string, plus
 * a blob or a position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.RevuDataConnector
{
    [ServiceBehavior(Namespace="https://studio.example")]
    public partial class DataService : IDataService
    {
        /// <summary>
        /// Runs once, before the first DataService instance is created or any static member is
        /// used, so log4net is configured from the application's configuration file before any
        /// operation can write to a logger.
        /// </summary>
        static DataService()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        #region IDataService Members

        /// <summary>
        /// Only the error code reaches the caller, and the response from ExecuteOperation is
        /// dropped. Group names go into RecipientGroups and numeric recipients into Recipients, so
        /// the two lists reach the request as separate fields and are not merged or deduplicated
        /// here.
        /// </summary>
        public void SendAlert(string userToken, List<int> recipients, List<string> groupNames, List<AlertSubject> subjects, string displayValue, string pagePosition, string publicSessionID, out int errorCode)
        {
            ExecuteOperation<StudioOperationSendAlert, SendAlertRequest>(
                 new SendAlertRequest
                 {
                     UserToken = userToken,

                     RecipientGroups = groupNames,

                     Recipients = recipients,

                     DisplayValue = displayValue,

                     PagePosition = pagePosition,

                     Subjects = subjects,

                     PublicSessionID = publicSessionID
                 },
                 out errorCode);
        }

        /// <summary>
        /// The alert list is returned only when errorCode equals ErrorCode.None. On any other code
        /// the result is null even if a response came back. On success, a missing or differently
        /// typed response also gives null, so only errorCode tells a failure apart from an absent
        /// result.
        /// </summary>
        public List<AlertResponse> GetAlerts(string userToken, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetAlerts, GetAlertsRequest>(
                 new GetAlertsRequest
                 {
                     UserToken = userToken
                 },
                 out errorCode) as BasicStudioResponse<List<AlertResponse>>;

            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return null;
        }

        /// <summary>
        /// DismissAlert, MarkAlertRead and MarkAlertUnread build the same token-plus-ID-list
        /// request and differ only in the operation type. The list goes through as given, with no
        /// check here for null, empty or repeated IDs.
        /// </summary>
        public void DismissAlert(string userToken, List<int> alertIDs, out int errorCode)
        {
            ExecuteOperation<StudioOperationDismissAlert, DismissAlertRequest>(
              new DismissAlertRequest
              {
                  UserToken = userToken,

                  AlertIDs = alertIDs
              },
              out errorCode);
        }

        public void MarkAlertRead(string userToken, List<int> alertIDs, out int errorCode)
        {
            ExecuteOperation<StudioOperationMarkAlertRead, MarkAlertReadRequest>(
              new MarkAlertReadRequest
              {
                  UserToken = userToken,

                  AlertIDs = alertIDs
              },
              out errorCode);
        }

        public void MarkAlertUnread(string userToken, List<int> alertIDs, out int errorCode)
        {
            ExecuteOperation<StudioOperationMarkAlertUnread, MarkAlertUnreadRequest>(
              new MarkAlertUnreadRequest
              {
                  UserToken = userToken,

                  AlertIDs = alertIDs
              },
              out errorCode);
        }

        /// <summary>
        /// Unlike most string getters in this class, a failure does not return null. Any code other
        /// than ErrorCode.None makes the method return the string that
        /// StudioUtilities.CreateStudioErrorXml builds from that code, so a caller parsing the
        /// result gets error text in place of data. On success, a null or mistyped response still
        /// yields null.
        /// </summary>
        public string GetDocumentSequences(string userToken, int documentID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetDocumentSequences, GetDocumentSequencesRequest>(
                new GetDocumentSequencesRequest
                {
                    UserToken = userToken,

                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;

            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return StudioUtilities.CreateStudioErrorXml(errorCode);
        }

        /// <summary>
        /// Only the error code comes back. Whatever the operation returns is not inspected.
        /// </summary>
        public void DeleteSequence(string userToken, int sequenceID, out int errorCode)
        {
            ExecuteOperation<StudioOperationDeleteSequence, DeleteSequenceRequest>(
                new DeleteSequenceRequest
                {
                    UserToken = userToken,

                    SequenceID = sequenceID
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the int inside a BasicStudioResponse&lt;int&gt;, or -1 when there is no such
        /// response. errorCode is not checked, so a failed call that still returns such a response
        /// passes its value through, and -1 is the only sign of a missing result.
        /// </summary>
        public int UploadSequence(string userToken, string publicSessionID, int documentID, string xml, int sequenceID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadSequence, UploadSequenceRequest>(
                new UploadSequenceRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    Xml = xml,

                    SequenceID = sequenceID
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// This is the one member in this group that takes an email and password instead of a
        /// token. It returns the token string, or null without a string response, and leaves any
        /// failure reason in errorCode.
        /// </summary>
        public string GetUserToken(string userEmail, string userPassword, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetUserToken, GetUserTokenRequest>(
                new GetUserTokenRequest
                {
                    UserEmail = userEmail,

                    Password = userPassword
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Copies the final errorCode into the returned GetIdentityResponse, so a caller holding
        /// only the returned object still sees the status of this call. With no matching response
        /// the result is null, and only the out parameter holds the code.
        /// </summary>
        public GetIdentityResponse GetIdentity(string userToken, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetIdentity, GetIdentityRequest>(
                new GetIdentityRequest
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<GetIdentityResponse>;
            // This runs after ExecuteOperation has assigned errorCode, so the stored value is this
            // call's own result code.
            if (response != null)
                response.Value.ErrorCode = errorCode;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// false covers both a missing response and an account reported as absent, so errorCode is
        /// what separates the two.
        /// </summary>
        public bool AccountExists(string userToken, string userEmail, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationAccountExists, AccountExistsRequest>(
                new AccountExistsRequest
                {
                    UserToken = userToken,

                    UserEmail = userEmail
                },
                out errorCode) as BasicStudioResponse<bool>;

            return response == null ? false : response.Value;
        }

        /// <summary>
        /// Returns the configuration string as the operation delivers it, or null without a string
        /// response. errorCode is not checked here.
        /// </summary>
        public string GetStudioConfiguration(string userToken, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetStudioConfiguration, GetStudioConfigurationRequest>(
                new GetStudioConfigurationRequest
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Result-free delete. The caller learns the outcome only from errorCode.
        /// </summary>
        public void DeleteMarkupResource(string userToken, int markupResourceID, out int errorCode)
        {
            ExecuteOperation<StudioOperationDeleteMarkupResource, DeleteMarkupResourceRequest>(
                new DeleteMarkupResourceRequest
                {
                    UserToken = userToken,

                    MarkupResourceID = markupResourceID
                },
                out errorCode);
        }

        /// <summary>
        /// Single-call upload: the whole blob goes in one request with its size, CRC, name and IDs.
        /// UploadMarkupResourceStart, UploadMarkupResourceChunk and UploadMarkupResourceFinalize
        /// split the same fields over several calls, with the blob sent in pieces. Returns the int
        /// from the response, or -1 without one.
        /// </summary>
        public int UploadMarkupResource(string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkupResource, UploadMarkupResourceRequest>(
                new UploadMarkupResourceRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    MarkupID = markupID,

                    Blob = blob,

                    Size = size,

                    CRC = CRC,

                    Name = name,

                    MarkupResourceID = markupResourceID
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Sends every field of UploadMarkupResource except the blob and returns a string, or null
        /// without a string response. The later Chunk, Finalize and Cancel calls carry no token,
        /// document or markup IDs, only a key string, so any link between them and this call rests
        /// entirely on that key.
        /// </summary>
        public string UploadMarkupResourceStart(string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkupResourceStart, UploadMarkupResourceStartRequest>(
                new UploadMarkupResourceStartRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    MarkupID = markupID,

                    Size = size,

                    CRC = CRC,

                    Name = name,

                    MarkupResourceID = markupResourceID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// One blob per call. No offset or sequence number goes into the request, so the order of
        /// the calls is the only ordering the chunks carry.
        /// </summary>
        public void UploadMarkupResourceChunk(byte[] blob, string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationUploadMarkupResourceChunk, UploadMarkupResourceChunkRequest>(
               new UploadMarkupResourceChunkRequest
               {
                   Blob = blob,

                   UploadKey = key
               },
               out errorCode);
        }

        /// <summary>
        /// Returns the int from the response, or -1 without one. errorCode is not consulted, so -1
        /// marks only a missing response.
        /// </summary>
        public int UploadMarkupResourceFinalize(string key, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkupResourceFinalize, UploadMarkupResourceFinalizeRequest>(
                 new UploadMarkupResourceFinalizeRequest
                 {
                     UploadKey = key
                 },
                 out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Sends just the key; the response is ignored and the outcome is left in errorCode.
        /// </summary>
        public void UploadMarkupResourceCancel(string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationUploadMarkupResourceCancel, UploadMarkupResourceCancelRequest>(
              new UploadMarkupResourceCancelRequest
              {
                  UploadKey = key
              },
              out errorCode);
        }

        /// <summary>
        /// Single-call download that returns the whole resource as bytes, or null without a
        /// BasicStudioResponse&lt;byte[]&gt;.
        /// </summary>
        public byte[] DownloadMarkupResource(string userToken, string publicSessionID, int markupID, int markupResourceID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupResource, DownloadMarkupResourceRequest>(
                new DownloadMarkupResourceRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    MarkupID = markupID,

                    MarkupResourceID = markupResourceID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Opens a piecewise download of the same resource that DownloadMarkupResource fetches in
        /// one call. It returns a string, or null without one, and DownloadMarkupResourceChunk and
        /// DownloadMarkupResourceFinalize take only a key string.
        /// </summary>
        public string DownloadMarkupResourceStart(string userToken, string publicSessionID, int markupID, int markupResourceID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupResourceStart, DownloadMarkupResourceStartRequest>(
                new DownloadMarkupResourceStartRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    MarkupID = markupID,

                    MarkupResourceID = markupResourceID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// position is both input and output. Its current value goes into the request, and on
        /// success it is replaced by the Position in the returned
        /// DownloadMarkupResourceChunkResponse, ready for the next call. When errorCode is not
        /// None, position is left as passed and null is returned. For example, a failed call with
        /// position 8192 leaves 8192 for a retry. When the call succeeds but no matching response
        /// arrives, position becomes -1 and the result is null.
        /// </summary>
        public byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupResourceChunk, DownloadMarkupResourceChunkRequest>(
                new DownloadMarkupResourceChunkRequest
                {
                    ChunkSize = chunkSize,
                    DownloadKey = key,
                    Position = position,
                },
                out errorCode) as BasicStudioResponse<DownloadMarkupResourceChunkResponse>;

            if (errorCode == (int)ErrorCode.None)
            {
                // The position must be written before returning because the next chunk request is
                // built from it. -1 here means success was reported without a usable response.
                position = response != null ? response.Value.Position : -1;
                return response == null ? null : response.Value.Blob;
            }
            return null;
        }

        /// <summary>
        /// Sends only the key. The response is discarded.
        /// </summary>
        public void DownloadMarkupResourceFinalize(string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationDownloadMarkupResourceFinalize, DownloadMarkupResourceFinalizeRequest>(
                new DownloadMarkupResourceFinalizeRequest
                {
                    DownloadKey = key
                },
                out errorCode);
        }


        /// <summary>
        /// The popup text goes through as given. Only errorCode reports the outcome.
        /// </summary>
        public void UpdateMarkupPopup(string userToken, int markupID, string markupPopup, out int errorCode)
        {
            ExecuteOperation<StudioOperationUpdateMarkupPopup, UpdateMarkupPopupRequest>(
                new UpdateMarkupPopupRequest
                {
                    UserToken = userToken,

                    MarkupID = markupID,

                    MarkupPopup = markupPopup
                },
                out errorCode);
        }

        /// <summary>
        /// Takes no user token, unlike MoveMarkupWeb, which sends the same two IDs plus a token.
        /// Without a string response it returns an empty string, not the null most string getters
        /// here return.
        /// </summary>
        public string MoveMarkup(int markupID, int afterMarkupID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationMoveMarkup, MoveMarkupRequest>(
                new MoveMarkupRequest
                {
                    MarkupID = markupID,

                    AfterMarkupID = afterMarkupID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? "" : response.Value;
        }

        /// <summary>
        /// Same request as MoveMarkup with a user token added. The fallback is likewise an empty
        /// string.
        /// </summary>
        public string MoveMarkupWeb(string userToken, int markupID, int afterMarkupID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationMoveMarkupWeb, MoveMarkupWebRequest>(
                new MoveMarkupWebRequest
                {
                    UserToken = userToken,

                    MarkupID = markupID,

                    AfterMarkupID = afterMarkupID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? "" : response.Value;
        }

        /// <summary>
        /// On any code other than ErrorCode.None it returns the
        /// StudioUtilities.CreateStudioErrorXml string, like GetDocumentSequences. On success it
        /// returns the response string, or null if none came back.
        /// </summary>
        public string GetMarkupResources(string userToken, int markupID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetMarkupResources, GetMarkupResourcesRequest>(
                new GetMarkupResourcesRequest
                {
                    UserToken = userToken,

                    MarkupID = markupID
                },
                out errorCode) as BasicStudioResponse<string>;

            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return StudioUtilities.CreateStudioErrorXml(errorCode);
        }

        /// <summary>
        /// Result-free delete of one markup. Only errorCode comes back.
        /// </summary>
        public void DeleteMarkup(string userToken, int markupID, out int errorCode)
        {
            ExecuteOperation<StudioOperationDeleteMarkup, DeleteMarkupRequest>(
               new DeleteMarkupRequest
               {
                   UserToken = userToken,

                   MarkupID = markupID
               },
               out errorCode);
        }

        /// <summary>
        /// Returns two values from one UploadMarkupResponse: the markup ID as the result and the
        /// sort key through sortKey. providedSortKey is nullable and goes straight into SortKey, so
        /// a caller can leave it null. Without a response both outputs are -1. When a response
        /// exists its values are used whatever errorCode says.
        /// </summary>
        public int UploadMarkup(string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType, out double sortKey, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkup, UploadMarkupRequest>(
                new UploadMarkupRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    Blob = blob,

                    PageNumber = pageNumber,

                    Size = size,

                    CRC = CRC,

                    Type = type,

                    MarkupID = markupID,

                    SortKey = providedSortKey,

                    IconType = iconType,
                },
                out errorCode) as BasicStudioResponse<UploadMarkupResponse>;

            // As an out parameter, sortKey must be assigned on every path, so it gets its own -1
            // fallback next to the ID's.
            sortKey = response != null ? response.Value.SortKey : -1;
            return response == null ? -1 : response.Value.MarkupID;
        }

        /// <summary>
        /// Carries the same metadata as UploadMarkup, including the optional sort key and icon
        /// type, but no blob. It returns a string, or null without one.
        /// </summary>
        public string UploadMarkupStart(string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkupStart, UploadMarkupStartRequest>(
                new UploadMarkupStartRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    PageNumber = pageNumber,

                    Size = size,

                    CRC = CRC,

                    Type = type,

                    MarkupID = markupID,

                    SortKey = providedSortKey,

                    IconType = iconType,
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Like UploadMarkupResourceChunk, only a blob and a key: nothing in the request orders or
        /// counts the pieces.
        /// </summary>
        public void UploadMarkupChunk(byte[] blob, string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationUploadMarkupChunk, UploadMarkupChunkRequest>(
               new UploadMarkupChunkRequest
               {
                   Blob = blob,

                   UploadKey = key
               },
               out errorCode);
        }

        /// <summary>
        /// Reads MarkupID and SortKey from UploadMarkupFinalizeResponse, so a piecewise markup
        /// upload learns its sort key only at this step. Both outputs fall back to -1 when no
        /// response comes back.
        /// </summary>
        public int UploadMarkupFinalize(string key, out double sortKey, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUploadMarkupFinalize, UploadMarkupFinalizeRequest>(
                 new UploadMarkupFinalizeRequest
                 {
                     UploadKey = key
                 },
                 out errorCode) as BasicStudioResponse<UploadMarkupFinalizeResponse>;

            sortKey = response != null ? response.Value.SortKey : -1;
            return response == null ? -1 : response.Value.MarkupID;
        }

        /// <summary>
        /// Cancels by key alone, with no token or markup ID in the request.
        /// </summary>
        public void UploadMarkupCancel(string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationUploadMarkupCancel, UploadMarkupCancelRequest>(
              new UploadMarkupCancelRequest
              {
                  UploadKey = key
              },
              out errorCode);
        }

        /// <summary>
        /// Single-call download of one markup's bytes, addressed by both document and markup ID.
        /// Returns null without a BasicStudioResponse&lt;byte[]&gt;.
        /// </summary>
        public byte[] DownloadMarkup(string userToken, string publicSessionID, int documentID, int markupID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkup, DownloadMarkupRequest>(
                new DownloadMarkupRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    MarkupID = markupID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Asks for a document's markups starting from fromID. count is nullable and goes through
        /// unchanged, so a null count is left to the operation to interpret. The result is a
        /// string, or null without one.
        /// </summary>
        public string DownloadMarkupPage(string userToken, string publicSessionID, int documentID, int fromID, int? count, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupPage, DownloadMarkupPageRequest>(
                new DownloadMarkupPageRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    FromID = fromID,

                    count = count
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Starts a piecewise markup download. DownloadMarkupChunk and DownloadMarkupFinalize
        /// afterwards take only a key string.
        /// </summary>
        public string DownloadMarkupStart(string userToken, string publicSessionID, int documentID, int markupID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupStart, DownloadMarkupStartRequest>(
                new DownloadMarkupStartRequest
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID,

                    MarkupID = markupID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Works like DownloadMarkupResourceChunk, but the position travels in ChunkPosition. On
        /// success, position becomes the returned ChunkPosition. For example, 0 in and 4096
        /// returned means the next call sends 4096. On failure position stays as passed and null is
        /// returned. On success without a matching response it becomes -1.
        /// </summary>
        public byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownloadMarkupChunk, DownloadMarkupChunkRequest>(
                new DownloadMarkupChunkRequest
                {
                    DownloadKey = key,

                    ChunkSize = chunkSize,

                    ChunkPosition = position
                },
                out errorCode) as BasicStudioResponse<DownloadMarkupChunkResponse>;

            if (errorCode == (int)ErrorCode.None)
            {
                position = response != null ? response.Value.ChunkPosition : -1;
                return response == null ? null : response.Value.Blob;
            }
            return null;
        }

        /// <summary>
        /// Sends only the key. The response is discarded.
        /// </summary>
        public void DownloadMarkupFinalize(string key, out int errorCode)
        {
            ExecuteOperation<StudioOperationDownloadMarkupFinalize, DownloadMarkupFinalizeRequest>(
                new DownloadMarkupFinalizeRequest
                {
                    DownloadKey = key
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the markup list string, or null without one. Unlike GetMarkupResources, a
        /// failure does not produce error XML.
        /// </summary>
        public string GetDocumentMarkups(string userToken, int documentID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetDocumentMarkups, GetDocumentMarkupsRequest>(
                new GetDocumentMarkupsRequest
                {
                    UserToken = userToken,

                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the sessions string, or null. The error is left in errorCode.
        /// </summary>
        public string GetUserSessions(string userToken, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetUserSessions, GetUserSessionsRequest>(
                new GetUserSessionsRequest
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the same code it writes to errorCode, so a caller can read it either way. The
        /// response itself is ignored. meetingID is sent as PublicSessionID.
        /// </summary>
        public int DeleteSession(string userToken, string meetingID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteSession, DeleteSessionRequest>(
                new DeleteSessionRequest
                {
                    UserToken = userToken,
                    PublicSessionID = meetingID
                },
                out errorCode);
            return errorCode;
        }

        /// <summary>
        /// ForgetSession and ForgetProject each send a token and one public ID and report only
        /// through errorCode.
        /// </summary>
        public void ForgetSession(string userToken, string publicSessionID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationForgetSession, ForgetSessionRequest>(
                new ForgetSessionRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode);
        }

        public void ForgetProject(string userToken, string publicProjectID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationForgetProject, ForgetProjectRequest>(
                new ForgetProjectRequest
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode);
        }

        /// <summary>
        /// meetingID is placed in SessionID, not PublicSessionID as in DeleteSession. Returns the
        /// documents string, or null.
        /// </summary>
        public string GetSessionDocuments(string userToken, string meetingID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionDocuments, GetSessionDocumentsRequest>(
                new GetSessionDocumentsRequest()
                {
                    UserToken = userToken,
                    SessionID = meetingID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Narrows the request to one document within the session. Returns a string, or null
        /// without one.
        /// </summary>
        public string GetSessionDocumentInfo(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionDocumentInfo, GetSessionDocumentInfoRequest>(
                new GetSessionDocumentInfoRequest()
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Full history is just the paged request with fromID, count and desc all null, so both
        /// members build identical requests apart from those three values.
        /// </summary>
        public string GetSessionChatHistory(string userToken, string meetingID, out int errorCode)
        {
            return this.GetSessionChatHistoryPage(userToken, meetingID, null, null, null, out errorCode);
        }

        /// <summary>
        /// fromID, count and desc are nullable and go through unchanged. Any of them left null is
        /// up to the operation to handle. Returns the history string, or null.
        /// </summary>
        public string GetSessionChatHistoryPage(string userToken, string meetingID, int? fromID, int? count, bool? desc, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionChatHistory, GetSessionChatHistoryRequest>(
                new GetSessionChatHistoryRequest()
                {
                    UserToken = userToken,
                    SessionID = meetingID,
                    fromID = fromID,
                    count = count,
                    desc = desc
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns StudioUtilities.CreateStudioErrorXml output when errorCode is not None.
        /// Otherwise it returns the attendee string, or null.
        /// </summary>
        public string GetSessionAttendees(string userToken, string meetingID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionAttendees, GetSessionAttendeesRequest>(
                new GetSessionAttendeesRequest()
                {
                    UserToken = userToken,
                    SessionID = meetingID
                },
                out errorCode) as BasicStudioResponse<string>;
            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return StudioUtilities.CreateStudioErrorXml(errorCode);
        }

        /// <summary>
        /// GetSessionGroups, GetSessionUserPrivileges and GetSessionPermissions each send a token
        /// and session ID and return a string, or null without one. None of them checks errorCode.
        /// </summary>
        public string GetSessionGroups(string userToken, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionGroups, GetSessionGroupsRequest>(
                new GetSessionGroupsRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetSessionUserPrivileges(string userToken, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionUserPrivileges, GetSessionUserPrivilegesRequest>(
                new GetSessionUserPrivilegesRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetSessionPermissions(string userToken, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionPermissions, GetSessionPermissionsRequest>(
                new GetSessionPermissionsRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// permissionType and permissionSetting travel as plain ints. The project permission
        /// updates cast the same two values to ProjectPermissionType and PermissionSetting before
        /// sending.
        /// </summary>
        public void UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateSessionPermission, UpdateSessionPermissionRequest>(
                new UpdateSessionPermissionRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    PermissionType = permissionType,
                    PermissionSetting = permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// Same permission update, targeted at one user by email.
        /// </summary>
        public void UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(
                new UpdateSessionUserPermissionRequest()
                {
                    UserToken = userToken,
                    UserEmail = userEmail,
                    PublicSessionID = publicSessionID,
                    PermissionType = permissionType,
                    PermissionSetting = permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// Same permission update, targeted at a named group.
        /// </summary>
        public void UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateSessionGroupPermission, UpdateSessionGroupPermissionRequest>(
                new UpdateSessionGroupPermissionRequest()
                {
                    UserToken = userToken,
                    GroupName = groupName,
                    PublicSessionID = publicSessionID,
                    PermissionType = permissionType,
                    PermissionSetting = permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// Deletes by file name within the session. DeleteFileByID does the same by document ID.
        /// Neither returns anything but errorCode.
        /// </summary>
        public void DeleteFileByName(string userToken, string publicSessionID, string fileName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteFileByName, DeleteFileByNameRequest>(
                new DeleteFileByNameRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    FileName = fileName
                },
                out errorCode);
        }

        public void DeleteFileByID(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteFileByID, DeleteFileByIDRequest>(
                new DeleteFileByIDRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID
                },
                out errorCode);
        }

        /// <summary>
        /// Sends the file's metadata, including its creation time, without any bytes, and returns a
        /// string, or null. CRC is a string here, while the project upload members take it as an
        /// int.
        /// </summary>
        public string UploadFileStart(string userToken, string publicSessionID, string fileName, string source, int size, string CRC, DateTime created, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadFileStart, UploadFileStartRequest>(
                new UploadFileStartRequest()
                {
                    CRC = CRC,
                    Created = created,
                    FileName = fileName,
                    PublicSessionID = publicSessionID,
                    Size = size,
                    Source = source,
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Follow-up calls identify the upload only by key; no token or session ID is sent.
        /// </summary>
        public void UploadFileChunk(byte[] blob, string key, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUploadFileChunk, UploadFileChunkRequest>(
                new UploadFileChunkRequest()
                {
                    Blob = blob,
                    UploadKey = key
                },
                out errorCode);
        }

        /// <summary>
        /// Unlike UploadMarkupFinalize and UploadMarkupResourceFinalize, the result is a string,
        /// not an int, and the fallback is null, not -1.
        /// </summary>
        public string UploadFileFinalize(string key, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadFileFinalize, UploadFileFinalizeRequest>(
                new UploadFileFinalizeRequest()
                {
                    UploadKey = key,
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Cancels by key alone.
        /// </summary>
        public void UploadFileCancel(string key, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUploadFileCancel, UploadFileCancelRequest>(
                new UploadFileCancelRequest()
                {
                    UploadKey = key,
                },
                out errorCode);
        }

        /// <summary>
        /// One-call counterpart of UploadFileStart plus chunks: the same metadata with the whole
        /// blob. Returns a string, or null.
        /// </summary>
        public string UploadFile(string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, DateTime created, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadFile, UploadFileRequest>(
                new UploadFileRequest()
                {
                    Blob = blob,
                    CRC = CRC,
                    Created = created,
                    FileName = fileName,
                    PublicSessionID = publicSessionID,
                    Size = size,
                    Source = source,
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Downloads by document ID and token only, without a session ID. Returns null without a
        /// BasicStudioResponse&lt;byte[]&gt;.
        /// </summary>
        public byte[] DownloadFile(string userToken, int documentID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadFile, DownloadFileRequest>(
                new DownloadFileRequest()
                {
                    UserToken = userToken,
                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Starts a piecewise download of the same document that DownloadFile fetches whole.
        /// </summary>
        public string DownloadFileStart(string userToken, int documentID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadFileStart, DownloadFileStartRequest>(
                new DownloadFileStartRequest()
                {
                    UserToken = userToken,
                    DocumentID = documentID,
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Same position rules as DownloadMarkupResourceChunk: success replaces position with the
        /// returned Position, failure leaves it unchanged and returns null, and success without a
        /// matching response sets -1.
        /// </summary>
        public byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadFileChunk, DownloadFileChunkRequest>(
                new DownloadFileChunkRequest()
                {
                    DownloadKey = key,
                    ChunkSize = chunkSize,
                    Position = position,
                },
                out errorCode) as BasicStudioResponse<DownloadFileChunkResponse>;

            if (errorCode == (int)ErrorCode.None)
            {
                position = response != null ? response.Value.Position : -1;
                return response == null ? null : response.Value.Blob;
            }
            return null;
        }

        /// <summary>
        /// Sends only the key and discards the response.
        /// </summary>
        public void DownloadFileFinalize(string key, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDownloadFileFinalize, DownloadFileFinalizeRequest>(
                new DownloadFileFinalizeRequest()
                {
                    DownloadKey = key,
                },
                out errorCode);
        }

        /// <summary>
        /// Like GetDocumentSequences, it returns error XML from
        /// StudioUtilities.CreateStudioErrorXml when errorCode is not None.
        /// </summary>
        public string GetFileProperties(string userToken, int documentID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetFileProperties, GetFilePropertiesRequest>(
                new GetFilePropertiesRequest()
                {
                    UserToken = userToken,
                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;
            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return StudioUtilities.CreateStudioErrorXml(errorCode);
        }

        /// <summary>
        /// publicSessionID is placed into SessionID. A failed call yields error XML, and a
        /// successful one yields the string or null.
        /// </summary>
        public string GetSessionRestrictedUsers(string userToken, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionRestrictedUsers, GetSessionRestrictedUsersRequest>(
                new GetSessionRestrictedUsersRequest()
                {
                    UserToken = userToken,
                    SessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<string>;
            if (errorCode == (int)ErrorCode.None)
                return response == null ? null : response.Value;
            return StudioUtilities.CreateStudioErrorXml(errorCode);
        }

        /// <summary>
        /// Needs no token and exposes no error code, so a caller cannot see whether the call
        /// failed. When no string response comes back it returns the fixed literal below, not null.
        /// </summary>
        public string GetVersion()
        {
            int errorCode = (int)ErrorCode.None;

            var response = ExecuteOperation<StudioOperationGetVersion, GetVersionRequest>(
                new GetVersionRequest(),
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? "1.4.0.79" : response.Value;
        }

        /// <summary>
        /// Group members CreateGroup, UpdateGroupMembership, RenameGroup and DeleteGroup return
        /// nothing but errorCode.
        /// </summary>
        public void CreateGroup(string userToken, string groupName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationCreateGroup, CreateGroupRequest>(
                new CreateGroupRequest()
                {
                    UserToken = userToken,

                    GroupName = groupName
                },
                out errorCode);
        }

        /// <summary>
        /// One member handles both directions of membership through isGroupMember, which is passed
        /// as given.
        /// </summary>
        public void UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateGroupMembership, UpdateGroupMembershipRequest>(
                new UpdateGroupMembershipRequest()
                {
                    UserToken = userToken,

                    GroupName = groupName,

                    MemberEmail = memberEmail,

                    IsGroupMember = isGroupMember
                },
                out errorCode);
        }

        /// <summary>
        /// The group is identified by its old name, so the name is the key for every group member
        /// here.
        /// </summary>
        public void RenameGroup(string userToken, string oldName, string newName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationRenameGroup, RenameGroupRequest>(
                new RenameGroupRequest()
                {
                    UserToken = userToken,

                    OldName = oldName,

                    NewName = newName
                },
                out errorCode);
        }

        public void DeleteGroup(string userToken, string groupname, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteGroup, DeleteGroupRequest>(
                new DeleteGroupRequest()
                {
                    UserToken = userToken,

                    GroupName = groupname
                },
                out errorCode);
        }

        /// <summary>
        /// GetGroupMembers, GetProjectGroupMembers and GetSessionGroupMembers ask for the same kind
        /// of list in account, project and session scope. Each returns a string, or null.
        /// </summary>
        public string GetGroupMembers(string userToken, string groupName, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetGroupMembers, GetGroupMembersRequest>(
                new GetGroupMembersRequest()
                {
                    UserToken = userToken,

                    GroupName = groupName
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetProjectGroupMembers(string userToken, string publicProjectID, string groupName, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectGroupMembers, GetProjectGroupMembersRequest>(
                new GetProjectGroupMembersRequest()
                {
                    UserToken = userToken,

                    PublicProjectID = publicProjectID,

                    GroupName = groupName
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetSessionGroupMembers(string userToken, string publicSessionID, string groupName, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetSessionGroupMembers, GetSessionGroupMembersRequest>(
                new GetSessionGroupMembersRequest()
                {
                    UserToken = userToken,

                    PublicSessionID = publicSessionID,

                    GroupName = groupName
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the groups string, or null without one.
        /// </summary>
        public string GetGroups(string userToken, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetGroups, GetGroupsRequest>(
                new GetGroupsRequest()
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Every member above ends up here. This method adds nothing and forwards request,
        /// errorCode and constructorArgs to StudioUtilities.ExecuteOperation. Being virtual, it is
        /// the single place a derived class can override to change how all calls run.
        /// constructorArgs is a params array, so most callers pass nothing; the project check-in
        /// members pass a permission array through it. TOperation must be a class implementing
        /// IStudioOperation and IDisposable, while TRequest has no constraint.
        /// </summary>
        public virtual StudioResponse ExecuteOperation<TOperation, TRequest>(TRequest request, out int errorCode, params object[] constructorArgs)
            where TOperation : class, IStudioOperation, IDisposable
        {
            return StudioUtilities.ExecuteOperation<TOperation, TRequest>(request, out errorCode, constructorArgs);
        }

        #endregion
    }
}
