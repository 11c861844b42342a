/*
 * Exposes studio collaboration features as web operations by turning each incoming request into a
 * Mirilix.Studio.Data request and running it through one generic dispatcher. Each public method
 * follows the same path: copy the needed fields into the data-layer request, call ExecuteOperation
 * with the operation class as the first type argument, read the numeric studio code from its out
 * parameter, write that code to a response header with SetHttpErrorCode, and wrap any result in
 * the service's own response type. Results come back as a StudioResponse and are cast with as to
 * the BasicStudioResponse<T> the method expects. A missing or differently typed result therefore
 * becomes null, and the method puts a fallback in its place, such as null, -1, false, an empty
 * list or Stream.Null. The class keeps no instance state; its only shared setup is the log4net
 * configuration done once in the static constructor, and each header write relies on the current
 * WCF web operation context.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.ServiceModel.Web;
using log4net.Config;

using Mirilix.Studio.Data;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.HttpServices
{
    /// <summary> An Http Service class that inherits IHttpService. </summary>
    public class HttpService : IHttpService
    {
        /// <summary>
        /// The runtime runs a static constructor once per application domain, before the type is
        /// first used, so logging is configured before any operation below executes.
        /// </summary>
        static HttpService()
        {
            // Called with no arguments, log4net reads its settings from the application's own
            // configuration file rather than from a separately named file.
            XmlConfigurator.Configure();
        }
        #region Alerts
        /// <summary> Sends a new alert. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The response. </returns>
        public SendAlertResponse SendAlert(SendAlertRequest request)
        {
            // The 0 only gives the variable a starting value; the out parameter of
            // ExecuteOperation always overwrites it. Methods below treat 0 as success when they
            // choose between a result and a fallback.
            int studioCode = 0;


            // The service request's GroupNames property is sent as RecipientGroups, so a rename on
            // either side must keep this mapping. Recipients, subjects and position data are
            // forwarded as they stand, with no checking in this method.
            Mirilix.Studio.Data.SendAlertRequest dreq = new Mirilix.Studio.Data.SendAlertRequest()
            {
                UserToken = request.UserToken,
                Recipients = request.Recipients,
                RecipientGroups = request.GroupNames,
                Subjects = request.Subjects,
                DisplayValue = request.DisplayValue,
                PagePosition = request.PagePosition,
                PublicSessionID = request.PublicSessionID,
            };
            // The StudioResponse returned here is discarded; sending an alert yields nothing the
            // caller receives apart from the studio code.
            ExecuteOperation<StudioOperationSendAlert, Mirilix.Studio.Data.SendAlertRequest>(dreq, out studioCode);
            // The header is written before the body is built, so a client that ignores the body
            // can still read the outcome from the response header. The same order is kept in
            // nearly every method below.
            SetHttpErrorCode(studioCode);
            return new SendAlertResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Gets the alerts of a user. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The response. </returns>
        public GetAlertsResponse GetAlerts(GetAlertsRequest request)
        {
            int studioCode = 0;

            // Only the caller's token is needed; which alerts come back is decided by the
            // operation from that token.
            Mirilix.Studio.Data.GetAlertsRequest dreq = new Mirilix.Studio.Data.GetAlertsRequest()
            {
                UserToken = request.UserToken,
            };
            // The as cast gives null when the operation returns a null result or anything other
            // than a BasicStudioResponse that carries a List<AlertResponse>.
            BasicStudioResponse<List<AlertResponse>> alerts =
                ExecuteOperation<StudioOperationGetAlerts, Mirilix.Studio.Data.GetAlertsRequest>(dreq, out studioCode)
                as BasicStudioResponse<List<AlertResponse>>;
            SetHttpErrorCode(studioCode);
            // Both a success code and a non-null typed result are required to return real data.
            // Any other combination falls through to an empty list, so a failed call returns an
            // empty Alerts list instead of null. Example: code 0 with a result of another type
            // still returns an empty list with ErrorCode 0.
            if (studioCode == 0 && alerts != null)
            {
                return new GetAlertsResponse()
                {
                    ErrorCode = studioCode,
                    Alerts = alerts.Value,
                };
            }
            return new GetAlertsResponse()
            {
                ErrorCode = studioCode,
                Alerts = new List<AlertResponse>(),
            };
        }
        /// <summary> Dismisses the alert. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The response. </returns>
        public DismissAlertResponse DismissAlert(DismissAlertRequest request)
        {
            int studioCode = 0;

            // AlertIDs is forwarded as one collection, so a single call can name several alerts;
            // this method does not check the collection for empty or null before sending it on.
            Mirilix.Studio.Data.DismissAlertRequest dreq = new Mirilix.Studio.Data.DismissAlertRequest()
            {
                UserToken = request.UserToken,
                AlertIDs = request.AlertIDs,
            };
            // Only the studio code matters for a dismissal; any response object from the operation
            // is ignored.
            ExecuteOperation<StudioOperationDismissAlert, Mirilix.Studio.Data.DismissAlertRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new DismissAlertResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Marks an alert read. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The response. </returns>
        public MarkAlertReadResponse MarkAlertRead(MarkAlertReadRequest request)
        {
            int studioCode = 0;

            // Same mapping as DismissAlert: token plus the AlertIDs collection, forwarded without
            // changes.
            Mirilix.Studio.Data.MarkAlertReadRequest dreq = new Mirilix.Studio.Data.MarkAlertReadRequest()
            {
                UserToken = request.UserToken,
                AlertIDs = request.AlertIDs,
            };
            // Marking read produces no payload for the caller; success or failure travels only as
            // the studio code.
            ExecuteOperation<StudioOperationMarkAlertRead, Mirilix.Studio.Data.MarkAlertReadRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new MarkAlertReadResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Marks an alert unread. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The response. </returns>
        public MarkAlertUnreadResponse MarkAlertUnread(MarkAlertUnreadRequest request)
        {
            int studioCode = 0;

            // Mirrors MarkAlertRead field for field; the two methods differ only in the operation
            // class passed to ExecuteOperation.
            Mirilix.Studio.Data.MarkAlertUnreadRequest dreq = new Mirilix.Studio.Data.MarkAlertUnreadRequest()
            {
                UserToken = request.UserToken,
                AlertIDs = request.AlertIDs,
            };
            // As with marking read, the operation's response object is discarded and only the code
            // is returned.
            ExecuteOperation<StudioOperationMarkAlertUnread, Mirilix.Studio.Data.MarkAlertUnreadRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new MarkAlertUnreadResponse()
            {
                ErrorCode = studioCode,
            };
        }
        #endregion
        #region Sequence
        /// <summary>
        /// Gets document sequences.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetDocumentSequencesResponse GetDocumentSequences(GetDocumentSequencesRequest request)
        {
            int studioCode = 0;

            // DocumentID selects whose sequences are read; the token identifies the caller.
            Mirilix.Studio.Data.GetDocumentSequencesRequest dreq = new Mirilix.Studio.Data.GetDocumentSequencesRequest()
            {
                UserToken = request.UserToken,
                DocumentID = request.DocumentID,
            };
            // The sequences arrive as one string, which the response exposes as Xml.
            BasicStudioResponse<string> sequencesResponse =
                ExecuteOperation<StudioOperationGetDocumentSequences, Mirilix.Studio.Data.GetDocumentSequencesRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The success branch is chosen on the code alone, not on whether a result came back.
            if (studioCode == 0)
            {
                // A missing or mistyped result on success still yields ErrorCode 0 with Xml null,
                // so callers must not treat a null Xml by itself as an error.
                return new GetDocumentSequencesResponse()
                {
                    ErrorCode = studioCode,
                    Xml = sequencesResponse != null ? sequencesResponse.Value : null,
                };
            }
            else
            {
                // On a nonzero code, Xml holds the error XML from
                // StudioUtilities.CreateStudioErrorXml instead of null, so a client parsing Xml
                // gets an error document rather than sequence data. Example: a code of 5 produces
                // ErrorCode 5 and Xml built from 5.
                return new GetDocumentSequencesResponse()
                {
                    ErrorCode = studioCode,
                    Xml = StudioUtilities.CreateStudioErrorXml(studioCode),
                };
            }
        }
        /// <summary>
        /// Deletes a sequence.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSequenceResponse DeleteSequence(DeleteSequenceRequest request)
        {
            int studioCode = 0;

            // SequenceID is the only selector; no document or session ID is sent for a delete.
            Mirilix.Studio.Data.DeleteSequenceRequest dreq = new Mirilix.Studio.Data.DeleteSequenceRequest()
            {
                UserToken = request.UserToken,
                SequenceID = request.SequenceID,
            };
            // Deletion returns nothing beyond the studio code, so the result object is not
            // captured.
            ExecuteOperation<StudioOperationDeleteSequence, Mirilix.Studio.Data.DeleteSequenceRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);

            return new DeleteSequenceResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Uploads a new sequence or updates a sequence. If the sequence is new, set the Sequence ID to -1.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UploadSequenceResponse UploadSequence(UploadSequenceRequest request)
        {
            int studioCode = 0;

            // The same SequenceID field selects either create or update, so the operation, not
            // this method, decides which one happens; the XML body and session ID travel with it
            // unchanged.
            Mirilix.Studio.Data.UploadSequenceRequest dreq = new Mirilix.Studio.Data.UploadSequenceRequest()
            {
                UserToken = request.UserToken,
                DocumentID = request.DocumentID,
                PublicSessionID = request.PublicSessionID,
                SequenceID = request.SequenceID,
                Xml = request.Xml,
            };
            // The operation answers with the sequence's identifier as an int.
            BasicStudioResponse<int> basicres =
                ExecuteOperation<StudioOperationUploadSequence, Mirilix.Studio.Data.UploadSequenceRequest>(dreq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // -1 is both the failure fallback and the value that requests a new sequence, so only
            // ErrorCode tells success from failure. Example: a failed create returns SequenceID -1
            // with a nonzero ErrorCode.
            return new UploadSequenceResponse()
            {
                ErrorCode = studioCode,
                SequenceID = basicres != null ? basicres.Value : -1
            };
        }
        #endregion
        #region Users
        /// <summary>
        /// Gets a user token for further operation usage.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetUserTokenResponse GetUserToken(GetUserTokenRequest request)
        {
            int studioCode = 0;

            // No user token is sent, because this call is how one is obtained; the service field
            // UserPassword is sent as Password.
            Mirilix.Studio.Data.GetUserTokenRequest dreq = new Mirilix.Studio.Data.GetUserTokenRequest()
            {
                UserEmail = request.UserEmail,
                Password = request.UserPassword,
            };
            // The token comes back as a plain string.
            BasicStudioResponse<string> basicres =
                ExecuteOperation<StudioOperationGetUserToken, Mirilix.Studio.Data.GetUserTokenRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // UserToken is null whenever the typed result is missing, so callers must check it
            // along with ErrorCode before using it in later requests.
            return new GetUserTokenResponse()
            {
                ErrorCode = studioCode,
                UserToken = basicres != null ? basicres.Value : null,
            };
        }
        /// <summary>
        /// Unlike the other operations, this one takes and returns data-layer types directly, so no
        /// field mapping happens and the incoming request goes straight to the operation. The
        /// returned object has no ErrorCode of its own, so the studio code reaches the caller only
        /// through the response header.
        /// </summary>
        public Mirilix.Studio.Data.GetIdentityResponse GetIdentity(Mirilix.Studio.Data.GetIdentityRequest request)
        {
            int studioCode = 0;
            BasicStudioResponse<Mirilix.Studio.Data.GetIdentityResponse> getIdResponse =
                ExecuteOperation<StudioOperationGetIdentity, Mirilix.Studio.Data.GetIdentityRequest>(request, out studioCode)
                as BasicStudioResponse<Mirilix.Studio.Data.GetIdentityResponse>;
            SetHttpErrorCode(studioCode);
            // A null or differently typed result returns null even when the header reports 0.
            if (getIdResponse == null)
            {
                return null;
            }
            return getIdResponse.Value;
        }
        /// <summary> Checks if a user exists. </summary>
        /// <param name="request"> Parameters for this operation. </param>
        /// <returns> The result of the operation. </returns>
        public AccountExistsResponse AccountExists(AccountExistsRequest request)
        {
            int studioCode = 0;

            // Both the caller's token and the email to look up are sent; the method adds nothing
            // else.
            Mirilix.Studio.Data.AccountExistsRequest dreq = new Mirilix.Studio.Data.AccountExistsRequest()
            {
                UserToken = request.UserToken,
                UserEmail = request.UserEmail,
            };
            // The operation answers with a single boolean.
            BasicStudioResponse<bool> accountExistsResponse =
                ExecuteOperation<StudioOperationAccountExists, Mirilix.Studio.Data.AccountExistsRequest>(dreq, out studioCode)
                as BasicStudioResponse<bool>;
            SetHttpErrorCode(studioCode);
            // Exists falls back to false when no boolean result arrives, so false with a nonzero
            // ErrorCode means the check failed, not that the account is known to be missing.
            return new AccountExistsResponse()
            {
                ErrorCode = studioCode,
                Exists = accountExistsResponse != null ? accountExistsResponse.Value : false,
            };
        }
        #endregion
        /// <summary>
        /// Gets the configuration of studio (requires user token).
        /// </summary>
        /// <param name="request"> </param>
        /// <returns>
        /// The configuration response.
        /// </returns>
        public GetStudioConfigurationResponse GetStudioConfiguration(GetStudioConfigurationRequest request)
        {
            int studioCode = 0;
            // Only the token is needed; the operation derives everything else from it.
            Mirilix.Studio.Data.GetStudioConfigurationRequest gscRequest = new Mirilix.Studio.Data.GetStudioConfigurationRequest()
            {
                UserToken = request.UserToken,
            };
            // The configuration comes back as one string.
            BasicStudioResponse<string> studioConfiguration =
                ExecuteOperation<StudioOperationGetStudioConfiguration, Mirilix.Studio.Data.GetStudioConfigurationRequest>
                (gscRequest, out studioCode) as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The string is placed in MirilixCollaborationResponseXml, the same field that many
            // session, group and project queries below use for their XML payloads; it is null when
            // no typed result arrives.
            return new GetStudioConfigurationResponse { ErrorCode = studioCode, MirilixCollaborationResponseXml = studioConfiguration != null ? studioConfiguration.Value : null };
        }
        #region Markup Resources
        /// <summary>
        /// Deletes a mark-up resource.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// </returns>
        public DeleteMarkupResourceResponse DeleteMarkupResource(DeleteMarkupResourceRequest request)
        {
            int studioCode = 0;

            // MarkupResourceID alone selects the resource; no markup or document ID is sent.
            Mirilix.Studio.Data.DeleteMarkupResourceRequest dreq = new Mirilix.Studio.Data.DeleteMarkupResourceRequest()
            {
                UserToken = request.UserToken,
                MarkupResourceID = request.MarkupResourceID,
            };
            // Deleting returns only the studio code, so the response object is dropped.
            ExecuteOperation<StudioOperationDeleteMarkupResource, Mirilix.Studio.Data.DeleteMarkupResourceRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);

            return new DeleteMarkupResourceResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Uploads a mark-up resource.
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicSessionID"> Identifier for the public session. </param>
        /// <param name="documentID"> Identifier for the document. </param>
        /// <param name="markupID"> Identifier for the mark-up. </param>
        /// <param name="markupResourceID"> Identifier for the mark-up resource. </param>
        /// <param name="size"> Size of the file. </param>
        /// <param name="crc"> The CRC. </param>
        /// <param name="name"> The name of the resource. </param>
        /// <param name="inputStream"> The input stream. </param>
        /// <returns>
        /// The resource identifier.
        /// </returns>
        public UploadMarkupResourceResponse UploadMarkupResource(
            String userToken, String publicSessionID, int documentID, int markupID, int markupResourceID,
            int size, String crc, String name, System.IO.Stream inputStream)
        {
            // The separate arguments and the stream are gathered into one stream request so the
            // generic dispatcher can run it. This method never reads inputStream itself; reading
            // the data is left to the operation.
            int studioCode = 0;

            // size and crc are copied as given; nothing here compares them with the stream's
            // actual length or content.
            UploadMarkupResourceStreamRequest dreq = new UploadMarkupResourceStreamRequest
            {
                CRC = crc,
                DocumentID = documentID,
                InputStream = inputStream,
                MarkupID = markupID,
                MarkupResourceID = markupResourceID,
                Name = name,
                PublicSessionID = publicSessionID,
                Size = size,
                UserToken = userToken,
            };
            // The operation answers with the stored resource's identifier as an int.
            BasicStudioResponse<int> basicres =
                ExecuteOperation<StudioOperationUploadMarkupResourceStream, UploadMarkupResourceStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // MarkupResourceID is -1 on failure or when no typed result arrives, so -1 never names
            // a real resource in this response.
            return new UploadMarkupResourceResponse()
            {
                ErrorCode = studioCode,
                MarkupResourceID = basicres != null ? basicres.Value : -1,
            };	
        }
        /// <summary>
        /// Downloads the markup resource.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public System.IO.Stream DownloadMarkupResource(DownloadMarkupResourceRequest request)
        {
            int studioCode = 0;

            // The markup ID, resource ID, session ID and token together identify the resource to
            // stream back.
            DownloadMarkupResourceStreamRequest dreq = new DownloadMarkupResourceStreamRequest()
            {
                MarkupID = request.MarkupID,
                MarkupResourceID = request.MarkupResourceID,
                PublicSessionID = request.PublicSessionID,
                UserToken = request.UserToken,
            };
            // The stream inside the result is handed straight to the caller; this method neither
            // reads nor copies it.
            BasicStudioResponse<System.IO.Stream> basicres =
                ExecuteOperation<StudioOperationDownloadMarkupResourceStream, DownloadMarkupResourceStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // The code is checked before the result, so any operation error reaches the header
            // even if a stream object came back. In that case the caller gets Stream.Null, an
            // empty stream, rather than partial content.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // A zero code with no typed result is replaced by the fixed code 99997, so the header
            // never reports success for a download that has no stream.
            if (basicres == null)
            {
                SetHttpErrorCode(99997); //unknown error
                return Stream.Null;
            }
            // Here studioCode is known to be 0; the header is still written so every path through
            // the method sets it.
            SetHttpErrorCode(studioCode);
            return basicres.Value;
        }
        #endregion
        #region Mark-up
        /// <summary>
        /// Updates the mark-up popup.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateMarkupPopupResponse UpdateMarkupPopup(UpdateMarkupPopupRequest request)
        {
            int studioCode = 0;

            // MarkupPopup is forwarded as it stands for the markup named by MarkupID.
            Mirilix.Studio.Data.UpdateMarkupPopupRequest dreq = new Mirilix.Studio.Data.UpdateMarkupPopupRequest()
            {
                UserToken = request.UserToken,
                MarkupID = request.MarkupID,
                MarkupPopup = request.MarkupPopup,
            };
            // Updating the popup yields only a studio code.
            ExecuteOperation<StudioOperationUpdateMarkupPopup, Mirilix.Studio.Data.UpdateMarkupPopupRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateMarkupPopupResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Moves the markup.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public MoveMarkupResponse MoveMarkup(MoveMarkupRequest request)
        {
            int studioCode = 0;

            // AfterMarkupID is forwarded with MarkupID; the operation answers with the markup's
            // new sort key as a string.
            Mirilix.Studio.Data.MoveMarkupRequest dreq = new Mirilix.Studio.Data.MoveMarkupRequest()
            {
                UserToken = request.UserToken,
                MarkupID = request.MarkupID,
                AfterMarkupID = request.AfterMarkupID,
            };
            // The as cast gives null for a missing result or a result whose payload is not a
            // string.
            BasicStudioResponse<string> basicres =
                ExecuteOperation<StudioOperationMoveMarkup, Mirilix.Studio.Data.MoveMarkupRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // When no string arrives, SortKey gets the fixed string returned by
            // StringEncryptor.Decrypt on a constant, never null. Callers must read ErrorCode
            // rather than the sort key to detect failure.
            MoveMarkupResponse r = new MoveMarkupResponse()
            {
                ErrorCode = studioCode,
                SortKey = basicres != null ? basicres.Value : Demeanor.StringEncryptor.Decrypt("ᒙ"),
            };
            return r;	
        }
        /// <summary>
        /// Gets mark-up resources.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetMarkupResourcesResponse GetMarkupResources(GetMarkupResourcesRequest request)
        {
            int studioCode = 0;
            // MarkupID selects the markup whose resources are listed.
            Mirilix.Studio.Data.GetMarkupResourcesRequest dreq = new Mirilix.Studio.Data.GetMarkupResourcesRequest()
            {
                UserToken = request.UserToken,
                MarkupID = request.MarkupID,
            };
            // The resource list arrives as one XML string.
            BasicStudioResponse<string> resourcesResponse =
                ExecuteOperation<StudioOperationGetMarkupResources, Mirilix.Studio.Data.GetMarkupResourcesRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The branch depends only on the code; a success with no typed result still gives a
            // null Xml.
            if (studioCode == 0)
            {
                return new GetMarkupResourcesResponse()
                {
                    ErrorCode = studioCode,
                    Xml = resourcesResponse != null ? resourcesResponse.Value : null,
                };
            }
            // On failure, Xml carries the error XML built from the code, matching
            // GetDocumentSequences.
            return new GetMarkupResourcesResponse()
            {
                ErrorCode = studioCode,
                Xml = StudioUtilities.CreateStudioErrorXml(studioCode),
            };
        }
        /// <summary>
        /// Deletes a mark-up.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public DeleteMarkupResponse DeleteMarkup(DeleteMarkupRequest request)
        {
            int studioCode = 0;

            // MarkupID alone identifies the markup to delete.
            Mirilix.Studio.Data.DeleteMarkupRequest dreq = new Mirilix.Studio.Data.DeleteMarkupRequest()
            {
                UserToken = request.UserToken,
                MarkupID = request.MarkupID,
            };
            // Only the studio code of the deletion is kept.
            ExecuteOperation<StudioOperationDeleteMarkup, Mirilix.Studio.Data.DeleteMarkupRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new DeleteMarkupResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Uploads a mark-up.
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicSessionID"> Identifier for the public session. </param>
        /// <param name="documentID"> Identifier for the document. </param>
        /// <param name="markupID"> Identifier for the mark-up. </param>
        /// <param name="pageNumber"> The page number. </param>
        /// <param name="size"> Size of the data. </param>
        /// <param name="crc"> The CRC. </param>
        /// <param name="type"> The mark-up type. </param>
        /// <param name="inputStream"> The input stream. </param>
        /// <returns>
        /// The mark-up identifier and sort key.
        /// </returns>
        public UploadMarkupResponse UploadMarkup(
            String userToken, String publicSessionID, int documentID, int markupID, int pageNumber, 
            int size, String crc, string type, System.IO.Stream inputStream)
        {
            // Every argument goes into one stream request; the method does not read or check the
            // stream, the size or the CRC.
            int studioCode = 0;

            // Type is sent as a raw string and pageNumber as given; any mapping of these values
            // happens inside the operation.
            UploadMarkupStreamRequest dreq = new UploadMarkupStreamRequest()
            {
                CRC = crc,
                DocumentID = documentID,
                InputStream = inputStream,
                MarkupID = markupID,
                PageNumber = pageNumber,
                PublicSessionID = publicSessionID,
                Size = size,
                Type = type,
                UserToken = userToken,
            };
            // The result carries two values, a markup identifier and a sort key, both unwrapped
            // below from the same inner object.
            BasicStudioResponse<UploadMarkupStreamResponse> basicres =
                ExecuteOperation<StudioOperationUploadMarkupStream, UploadMarkupStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<UploadMarkupStreamResponse>;
            
            SetHttpErrorCode(studioCode);
            // The fallbacks differ: MarkupID becomes -1 but SortKey becomes 1 when no typed result
            // arrives. Example: a failed upload returns MarkupID -1, SortKey 1 and the nonzero
            // ErrorCode.
            UploadMarkupResponse r = new UploadMarkupResponse()
            {
                ErrorCode = studioCode,
                MarkupID = basicres != null ? basicres.Value.MarkupID : -1,
                SortKey = basicres != null ? basicres.Value.SortKey : 1,
            };
            return r;	
        }
        /// <summary>
        /// Downloads markup.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public System.IO.Stream DownloadMarkup(DownloadMarkupRequest request)
        {
            int studioCode = 0;

            // DocumentID is sent along with MarkupID and the session, whereas
            // DownloadMarkupResource identifies its target by markup and resource IDs.
            DownloadMarkupStreamRequest dreq = new DownloadMarkupStreamRequest()
            {
                DocumentID = request.DocumentID,
                MarkupID = request.MarkupID,
                PublicSessionID = request.PublicSessionID,
                UserToken = request.UserToken,
            };
            // The stream in the result is returned unread and uncopied.
            BasicStudioResponse<System.IO.Stream> basicres =
                ExecuteOperation<StudioOperationDownloadMarkupStream, DownloadMarkupStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // Same ordering as the other downloads: the operation's code first, then a missing
            // stream, then success.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // A success code with no stream result is reported as 99997 so that an empty body
            // never comes with a 0 header.
            if (basicres == null)
            {
                SetHttpErrorCode(99997); //unknown error
                return Stream.Null;
            }
            // studioCode is 0 here; the header is written on this path too so that it is always
            // set.
            SetHttpErrorCode(studioCode);
            return basicres.Value;
        }
        /// <summary>
        /// Gets the markups in a given pointer range
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DownloadMarkupPageResponse DownloadMarkupPage(DownloadMarkupPageRequest request)
        {
            int studioCode = 0;

            // FromID and count, which bound the requested range, are forwarded unchanged; any
            // limit on count is left to the operation.
            Mirilix.Studio.Data.DownloadMarkupPageRequest dreq = new Mirilix.Studio.Data.DownloadMarkupPageRequest()
            {
                DocumentID = request.DocumentID,
                PublicSessionID = request.PublicSessionID,
                UserToken = request.UserToken,
                FromID = request.FromID,
                count = request.count,
            };
            // The page of markups arrives as one XML string.
            BasicStudioResponse<string> basicres =
                ExecuteOperation<StudioOperationDownloadMarkupPage, Mirilix.Studio.Data.DownloadMarkupPageRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // Xml is null on any failure; unlike GetMarkupResources, no error XML takes its place.
            return new DownloadMarkupPageResponse()
            {
                ErrorCode = studioCode,
                Xml = basicres != null ? basicres.Value : null,
            };
        }
        /// <summary>
        /// Gets document mark-ups.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetDocumentMarkupsResponse GetDocumentMarkups(GetDocumentMarkupsRequest request)
        {
            int studioCode = 0;
            
            // DocumentID selects the document whose markups are returned.
            Mirilix.Studio.Data.GetDocumentMarkupsRequest dreq = new Mirilix.Studio.Data.GetDocumentMarkupsRequest()
            {
                UserToken = request.UserToken,
                DocumentID = request.DocumentID,
            };
            // All of the document's markups come back as one XML string.
            BasicStudioResponse<string> markupsResponse =
                ExecuteOperation<StudioOperationGetDocumentMarkups, Mirilix.Studio.Data.GetDocumentMarkupsRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // Xml is null when no typed result arrives, whatever the code.
            return new GetDocumentMarkupsResponse()
            {
                ErrorCode = studioCode,
                Xml = markupsResponse != null ? markupsResponse.Value : null,
            };
        }
        #endregion
        #region Session Management
        /// <summary>
        /// Gets the sessions to which a specified user belongs.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetUserSessionsResponse GetUserSessions(GetUserSessionsRequest request)
        {
            int studioCode = 0;
            // Only the token is sent; the operation finds the caller's sessions from it.
            Mirilix.Studio.Data.GetUserSessionsRequest gusRequest = new Mirilix.Studio.Data.GetUserSessionsRequest()
            {
                UserToken = request.UserToken,
            };

            // The session list arrives as an XML string.
            BasicStudioResponse<string> sessions =
                ExecuteOperation<StudioOperationGetUserSessions, Mirilix.Studio.Data.GetUserSessionsRequest>(gusRequest, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // MirilixCollaborationResponseXml is null on failure or when no typed result arrives.
            return new GetUserSessionsResponse 
            {
                ErrorCode = studioCode, 
                MirilixCollaborationResponseXml = sessions != null ? sessions.Value : null,
            };
        }
        /// <summary> Deletes a session. </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSessionResponse DeleteSession(DeleteSessionRequest request)
        {
            int studioCode = 0;

            // The service request calls the session MeetingID; it is sent as PublicSessionID, the
            // name other session calls use.
            Mirilix.Studio.Data.DeleteSessionRequest dsRequest = new Mirilix.Studio.Data.DeleteSessionRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.MeetingID,
            };
            // Deletion returns only the studio code.
            ExecuteOperation<StudioOperationDeleteSession, Mirilix.Studio.Data.DeleteSessionRequest>(dsRequest, out studioCode);
            SetHttpErrorCode(studioCode);

            return new DeleteSessionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Removes a session/project from your list.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ForgetSessionResponse ForgetSession(ForgetSessionRequest request)
        {
            int studioCode = 0;
            // PublicSessionID names the entry to drop from the caller's list.
            Mirilix.Studio.Data.ForgetSessionRequest fsRequest = new Mirilix.Studio.Data.ForgetSessionRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // Forgetting a session returns nothing but the code.
            ExecuteOperation<StudioOperationForgetSession, Mirilix.Studio.Data.ForgetSessionRequest>(fsRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ForgetSessionResponse { ErrorCode = studioCode };
        }

        /// <summary>
        /// Project counterpart of ForgetSession, keyed by PublicProjectID and run through
        /// StudioOperationForgetProject; like it, only the studio code is returned.
        /// </summary>
        public ForgetProjectResponse ForgetProject(ForgetProjectRequest request)
        {
            int studioCode = 0;
            // The variable name fsRequest is reused from ForgetSession, but it holds a
            // ForgetProjectRequest.
            Mirilix.Studio.Data.ForgetProjectRequest fsRequest = new Mirilix.Studio.Data.ForgetProjectRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
            };
            // The operation's response object is discarded.
            ExecuteOperation<StudioOperationForgetProject, Mirilix.Studio.Data.ForgetProjectRequest>(fsRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ForgetProjectResponse { ErrorCode = studioCode };
        }

        /// <summary>
        /// Gets the session's documents.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionDocumentsResponse GetSessionDocuments(GetSessionDocumentsRequest request)
        {
            int studioCode = 0;

            // MeetingID is sent as SessionID here, whereas DeleteSession sends the same service
            // field as PublicSessionID.
            Mirilix.Studio.Data.GetSessionDocumentsRequest sessRequest = new Mirilix.Studio.Data.GetSessionDocumentsRequest()
            {
                UserToken = request.UserToken,
                SessionID = request.MeetingID,
            };
            // The document list comes back as one XML string.
            BasicStudioResponse<string> resXmlRes =
                ExecuteOperation<StudioOperationGetSessionDocuments, Mirilix.Studio.Data.GetSessionDocumentsRequest>(sessRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // Xml is null whenever no typed result arrives.
            return new GetSessionDocumentsResponse { ErrorCode = studioCode, Xml = resXmlRes != null ? resXmlRes.Value : null };
        }
        /// <summary>
        /// Gets document information for short polling.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionDocumentInfoResponse GetSessionDocumentInfo(GetSessionDocumentInfoRequest request)
        {
            int studioCode = 0;

            // Session ID and DocumentID together select the document whose information is polled.
            Mirilix.Studio.Data.GetSessionDocumentInfoRequest gsdiRequest = new Mirilix.Studio.Data.GetSessionDocumentInfoRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // The document information is returned as a string of XML.
            BasicStudioResponse<string> docInfoResponse =
                ExecuteOperation<StudioOperationGetSessionDocumentInfo, Mirilix.Studio.Data.GetSessionDocumentInfoRequest>(gsdiRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The info string is placed in MirilixCollaborationResponseXml, or null when no typed
            // result arrives.
            return new GetSessionDocumentInfoResponse { ErrorCode = studioCode, MirilixCollaborationResponseXml = docInfoResponse != null ? docInfoResponse.Value : null }; 
        }
        /// <summary>
        /// Gets a session chat history.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionChatHistoryResponse GetSessionChatHistory(GetSessionChatHistoryRequest request)
        {
            int studioCode = 0;

            // MeetingID is sent as SessionID, and fromID, count and desc pass through with the
            // same lower-case names on both sides, so renaming one side means renaming the other.
            Mirilix.Studio.Data.GetSessionChatHistoryRequest gschRequest = new Mirilix.Studio.Data.GetSessionChatHistoryRequest()
            {
                UserToken = request.UserToken,
                SessionID = request.MeetingID,
                fromID = request.fromID,
                count = request.count,
                desc = request.desc,
            };
            // The chat history arrives as one XML string.
            BasicStudioResponse<string> chatResponse =
                ExecuteOperation<StudioOperationGetSessionChatHistory, Mirilix.Studio.Data.GetSessionChatHistoryRequest>(gschRequest, out studioCode)
                    as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // Xml is null on failure; no error XML is substituted here.
            return new GetSessionChatHistoryResponse { ErrorCode = studioCode, Xml = chatResponse != null ? chatResponse.Value : null };
        }
        /// <summary>
        /// Gets a session's attendees.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionAttendeesResponse GetSessionAttendees(GetSessionAttendeesRequest request)
        {
            int studioCode = 0;

            // As in GetSessionDocuments, MeetingID is sent as SessionID.
            Mirilix.Studio.Data.GetSessionAttendeesRequest sessRequest = new Mirilix.Studio.Data.GetSessionAttendeesRequest()
            {
                UserToken = request.UserToken,
                SessionID = request.MeetingID,
            };
            // Attendees arrive as an XML string.
            BasicStudioResponse<string> attendeesResXml =
                ExecuteOperation<StudioOperationGetSessionAttendees, Mirilix.Studio.Data.GetSessionAttendeesRequest>(sessRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The success branch depends only on the code.
            if (studioCode == 0)
            {
                return new GetSessionAttendeesResponse { ErrorCode = studioCode, Xml = attendeesResXml != null ? attendeesResXml.Value : null };
            }
            // On failure, Xml carries error XML built from the code, as in GetDocumentSequences.
            return new GetSessionAttendeesResponse { ErrorCode = studioCode, Xml = StudioUtilities.CreateStudioErrorXml(studioCode) };
        }
        /// <summary>
        /// Gets a session's Groups
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionGroupsResponse GetSessionGroups(GetSessionGroupsRequest request)
        {
            int studioCode = 0;

            // This request uses PublicSessionID directly; no MeetingID mapping is involved.
            Mirilix.Studio.Data.GetSessionGroupsRequest sessRequest = new Mirilix.Studio.Data.GetSessionGroupsRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // Groups come back as an XML string.
            BasicStudioResponse<string> resXmlRes =
                ExecuteOperation<StudioOperationGetSessionGroups, Mirilix.Studio.Data.GetSessionGroupsRequest>(sessRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The XML goes into MirilixCollaborationResponseXml, or null when no typed result
            // arrives.
            return new GetSessionGroupsResponse { ErrorCode = studioCode, MirilixCollaborationResponseXml = resXmlRes != null ? resXmlRes.Value : null };
        }
        /// <summary>
        /// Gets a session user's privileges.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionUserPrivilegesResponse GetSessionUserPrivileges(GetSessionUserPrivilegesRequest request)
        {
            int studioCode = 0;

            // The privileges are those of the caller identified by the token, in the given
            // session.
            Mirilix.Studio.Data.GetSessionUserPrivilegesRequest gsupRequest = new Mirilix.Studio.Data.GetSessionUserPrivilegesRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // The privilege set arrives as an XML string.
            BasicStudioResponse<string> userPrivs =
                ExecuteOperation<StudioOperationGetSessionUserPrivileges, Mirilix.Studio.Data.GetSessionUserPrivilegesRequest>(gsupRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The payload is null whenever the typed result is missing.
            return new GetSessionUserPrivilegesResponse
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = userPrivs != null ? userPrivs.Value : null,
            };
        }
        /// <summary>
        /// Gets a session's persmissions.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionPermissionsResponse GetSessionPermissions(GetSessionPermissionsRequest request)
        {
            int studioCode = 0;

            // Token and session ID are all the operation needs to list the session's permissions.
            Mirilix.Studio.Data.GetSessionPermissionsRequest gspRequest = new Mirilix.Studio.Data.GetSessionPermissionsRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // The permissions arrive as an XML string.
            BasicStudioResponse<string> sessPerms =
                ExecuteOperation<StudioOperationGetSessionPermissions, Mirilix.Studio.Data.GetSessionPermissionsRequest>(gspRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetSessionPermissionsResponse
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = sessPerms != null ? sessPerms.Value : null,
            };
        }
        /// <summary>
        /// Updates a session permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateSessionPermissionResponse UpdateSessionPermission(UpdateSessionPermissionRequest request)
        {
            int studioCode = 0;

            // PermissionType and PermissionSetting are assigned without casts, so the service and
            // data types match for sessions; the project methods below cast theirs instead.
            Mirilix.Studio.Data.UpdateSessionPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateSessionPermissionRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                PermissionType = request.PermissionType,
                PermissionSetting = request.PermissionSetting,
            };
            // The update yields only a studio code.
            ExecuteOperation<StudioOperationUpdateSessionPermission, Mirilix.Studio.Data.UpdateSessionPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateSessionPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Updates a session's user permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateSessionUserPermissionResponse UpdateSessionUserPermission(UpdateSessionUserPermissionRequest request)
        {
            int studioCode = 0;

            // UserEmail picks the user whose permission changes; the rest mirrors
            // UpdateSessionPermission.
            Mirilix.Studio.Data.UpdateSessionUserPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateSessionUserPermissionRequest()
            {
                UserToken = request.UserToken,
                UserEmail = request.UserEmail,
                PublicSessionID = request.PublicSessionID,
                PermissionType = request.PermissionType,
                PermissionSetting = request.PermissionSetting,
            };
            // Only the code of the update is returned.
            ExecuteOperation<StudioOperationUpdateSessionUserPermission, Mirilix.Studio.Data.UpdateSessionUserPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateSessionUserPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Updates a session group's permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateSessionGroupPermissionResponse UpdateSessionGroupPermission(UpdateSessionGroupPermissionRequest request)
        {
            int studioCode = 0;

            // GroupName picks the group whose permission changes; the other fields match the user
            // variant.
            Mirilix.Studio.Data.UpdateSessionGroupPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateSessionGroupPermissionRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.GroupName,
                PublicSessionID = request.PublicSessionID,
                PermissionType = request.PermissionType,
                PermissionSetting = request.PermissionSetting,
            };
            // The update returns only a studio code.
            ExecuteOperation<StudioOperationUpdateSessionGroupPermission, Mirilix.Studio.Data.UpdateSessionGroupPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateSessionGroupPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Deletes a session file by file name.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteFileByNameResponse DeleteFileByName(DeleteFileByNameRequest request)
        {
            int studioCode = 0;

            // The file is named by FileName within the session given by PublicSessionID.
            Mirilix.Studio.Data.DeleteFileByNameRequest dfbRequest = new Mirilix.Studio.Data.DeleteFileByNameRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                FileName = request.FileName,
            };
            // The deletion's response object is discarded.
            ExecuteOperation<StudioOperationDeleteFileByName, Mirilix.Studio.Data.DeleteFileByNameRequest>(dfbRequest, out studioCode);

            SetHttpErrorCode(studioCode);	
            return new DeleteFileByNameResponse { ErrorCode = studioCode };
        }

        /// <summary>
        /// Deletes a session file by ID.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteFileByIDResponse DeleteFileByID(DeleteFileByIDRequest request)
        {
            int studioCode = 0;

            // DocumentID selects the file, unlike DeleteFileByName, which selects it by name.
            Mirilix.Studio.Data.DeleteFileByIDRequest dfbRequest = new Mirilix.Studio.Data.DeleteFileByIDRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // Only the studio code of the deletion is kept.
            ExecuteOperation<StudioOperationDeleteFileByID, Mirilix.Studio.Data.DeleteFileByIDRequest>(dfbRequest, out studioCode);

            SetHttpErrorCode(studioCode);
            return new DeleteFileByIDResponse()
            {
                ErrorCode = studioCode,	
            };
        }
        /// <summary>
        /// Uploads a file
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicSessionID"> Identifier for the public session. </param>
        /// <param name="fileName"> Filename of the file. </param>
        /// <param name="source"> Local path of the file. </param>
        /// <param name="size"> Size of the file. </param>
        /// <param name="crc"> The CRC. </param>
        /// <param name="created"> DateTime that the file was created. </param>
        /// <param name="inputStream"> A stream containing the file data. </param>
        /// <returns></returns>
        public UploadFileResponse UploadFile(
            String userToken, String publicSessionID, String fileName, String source, int size,
            String crc, DateTime created, System.IO.Stream inputStream)	
        {
            // All arguments, the stream included, are copied into one stream request; this method
            // does not read the stream.
            int studioCode = 0;

            // created, source, size and crc are forwarded as given, with no check against the
            // stream data.
            UploadFileStreamRequest dreq = new UploadFileStreamRequest()
            {
                CRC = crc,
                Created = created,
                FileName = fileName,
                InputStream = inputStream,
                PublicSessionID = publicSessionID,
                Size = size,
                Source = source,
                UserToken = userToken,
            };
            // No value from the operation is used, so unlike UploadMarkup this upload returns no
            // identifier for the stored file.
            ExecuteOperation<StudioOperationUploadFileStream, UploadFileStreamRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UploadFileResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Gets a stream to download a session file.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public System.IO.Stream DownloadFile(DownloadFileRequest request)
        {
            int studioCode = 0;

            // Only the token and DocumentID identify the file; no session ID is sent, unlike
            // DownloadMarkup.
            DownloadFileStreamRequest dreq = new DownloadFileStreamRequest()
            {
                UserToken = request.UserToken,
                DocumentID = request.DocumentID,
            };
            // The stream inside the result is returned without being read or copied.
            BasicStudioResponse<System.IO.Stream> basicStreamResponse =
                ExecuteOperation<StudioOperationDownloadFileStream, DownloadFileStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // An operation error wins over any stream that came back; the caller then gets
            // Stream.Null.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // A success code without a stream result becomes 99997 in the header.
            if (basicStreamResponse == null)
            {
                SetHttpErrorCode(99997);  //unknown error
                return Stream.Null;
            }
            // The code is 0 at this point; writing it keeps the header set on every path.
            SetHttpErrorCode(studioCode);
            return basicStreamResponse.Value;
        }
        /// <summary>
        /// Reads a document's properties as XML. A nonzero code replaces the XML with the error XML
        /// from StudioUtilities, as in GetDocumentSequences; on success a missing result gives a
        /// null Xml.
        /// </summary>
        public GetFilePropertiesResponse GetFileProperties(GetFilePropertiesRequest request)
        {
            int studioCode = 0;

            Mirilix.Studio.Data.GetFilePropertiesRequest dreq = new Mirilix.Studio.Data.GetFilePropertiesRequest()
            {
                UserToken = request.UserToken,
                DocumentID = request.DocumentID,
            };
            // The properties arrive as one string.
            BasicStudioResponse<string> propsResponse =
                ExecuteOperation<StudioOperationGetFileProperties, Mirilix.Studio.Data.GetFilePropertiesRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            if (studioCode == 0)
            {
                return new GetFilePropertiesResponse()
                {
                    ErrorCode = studioCode,
                    Xml = propsResponse != null ? propsResponse.Value : null,
                };
            }
            else
            {
                // The error branch returns error XML instead of null, so a client parsing Xml
                // always gets a document on this path.
                return new GetFilePropertiesResponse()
                {
                    ErrorCode = studioCode,
                    Xml = StudioUtilities.CreateStudioErrorXml(studioCode),
                };
            }
        }
        /// <summary>
        /// Lists the session's restricted users as XML. It follows the same success and error split
        /// as GetFileProperties, with error XML returned on a nonzero code.
        /// </summary>
        public GetSessionRestrictedUsersResponse GetSessionRestrictedUsers(GetSessionRestrictedUsersRequest request)
        {
            int studioCode = 0;
            // The service field PublicSessionID is sent as SessionID on the data request.
            Mirilix.Studio.Data.GetSessionRestrictedUsersRequest grusRequest = new Mirilix.Studio.Data.GetSessionRestrictedUsersRequest()
            {
                UserToken = request.UserToken,
                SessionID = request.PublicSessionID,
            };
            // The user list arrives as one XML string.
            BasicStudioResponse<string> restUsersResponse =
                ExecuteOperation<StudioOperationGetSessionRestrictedUsers, Mirilix.Studio.Data.GetSessionRestrictedUsersRequest>(grusRequest, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            if (studioCode == 0)
            {
                return new GetSessionRestrictedUsersResponse
                {
                    ErrorCode = studioCode,
                    Xml = restUsersResponse != null ? restUsersResponse.Value : null,
                };
            }
            else
            {
                // On failure, Xml carries the error XML built from the code.
                return new GetSessionRestrictedUsersResponse
                {
                    ErrorCode = studioCode,
                    Xml = StudioUtilities.CreateStudioErrorXml(studioCode),
                };
            }
        }
        /// <summary>
        /// Gets the studio version.
        /// </summary>
        /// <returns></returns>
        public GetVersionResponse GetVersion()
        {
            // No operation runs, so the header is set to 0 directly and no user token is required.
            SetHttpErrorCode(0);
            // The version text is whatever StringEncryptor.Decrypt returns for a constant string,
            // computed anew on each call.
            return new GetVersionResponse{Version = Demeanor.StringEncryptor.Decrypt("ᒚᒗᒙᒗᒙ")};
        }
        #endregion		
        #region Groups
        /// <summary>
        /// Creates a group.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The result of creating the group.
        /// </returns>
        public CreateGroupResponse CreateGroup(CreateGroupRequest request)
        {
            int studioCode = 0;
            // A group is created from its name alone, owned by whoever the token identifies.
            Mirilix.Studio.Data.CreateGroupRequest dreq = new Mirilix.Studio.Data.CreateGroupRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.GroupName,
            };
            // Creation returns only a studio code, with no group identifier.
            ExecuteOperation<StudioOperationCreateGroup, Mirilix.Studio.Data.CreateGroupRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new CreateGroupResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Updates the group membership.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The result of updating the group membership.
        /// </returns>
        public UpdateGroupMembershipResponse UpdateGroupMembership(UpdateGroupMembershipRequest request)
        {
            int studioCode = 0;

            // GroupName, MemberEmail and the IsGroupMember flag are forwarded unchanged; applying
            // the flag is left to the operation.
            Mirilix.Studio.Data.UpdateGroupMembershipRequest dreq = new Mirilix.Studio.Data.UpdateGroupMembershipRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.GroupName,
                MemberEmail = request.MemberEmail,
                IsGroupMember = request.IsGroupMember,
            };
            // The membership change yields only the studio code.
            ExecuteOperation<StudioOperationUpdateGroupMembership, Mirilix.Studio.Data.UpdateGroupMembershipRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateGroupMembershipResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Renames the given group.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public RenameGroupResponse RenameGroup(RenameGroupRequest request)
        {
            int studioCode = 0;

            // OldName selects the group and NewName replaces it; neither is checked here.
            Mirilix.Studio.Data.RenameGroupRequest dreq = new Mirilix.Studio.Data.RenameGroupRequest()
            {
                UserToken = request.UserToken,
                OldName = request.OldName,
                NewName = request.NewName,
            };
            // Renaming returns only the code.
            ExecuteOperation<StudioOperationRenameGroup, Mirilix.Studio.Data.RenameGroupRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);

            return new RenameGroupResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Deletes a given group.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public DeleteGroupResponse DeleteGroup(DeleteGroupRequest request)
        {
            int studioCode = 0;

            // The service request spells its property Groupname; it is sent as GroupName here.
            Mirilix.Studio.Data.DeleteGroupRequest dreq = new Mirilix.Studio.Data.DeleteGroupRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.Groupname,
            };
            // The deletion's response object is not kept.
            ExecuteOperation<StudioOperationDeleteGroup, Mirilix.Studio.Data.DeleteGroupRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);

            return new DeleteGroupResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Gets the members of the group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetGroupMembersResponse GetGroupMembers(GetGroupMembersRequest request)
        {
            int studioCode = 0;
            // GroupName selects the group whose members are listed.
            Mirilix.Studio.Data.GetGroupMembersRequest dreq = new Mirilix.Studio.Data.GetGroupMembersRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.GroupName,
            };
            // Members arrive as one XML string.
            BasicStudioResponse<string> membersResponse =
                ExecuteOperation<StudioOperationGetGroupMembers, Mirilix.Studio.Data.GetGroupMembersRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new GetGroupMembersResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = membersResponse != null ? membersResponse.Value : null,
            };	
        }

        /// <summary>
        /// Gets the members of a project group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectGroupMembersResponse GetProjectGroupMembers(GetProjectGroupMembersRequest request)
        {
            int studioCode = 0;
            // The group is looked up within the project given by PublicProjectID.
            Mirilix.Studio.Data.GetProjectGroupMembersRequest dreq = new Mirilix.Studio.Data.GetProjectGroupMembersRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                GroupName = request.GroupName
            };
            // The member list arrives as an XML string.
            BasicStudioResponse<string> membersResponse =
                ExecuteOperation<StudioOperationGetProjectGroupMembers, Mirilix.Studio.Data.GetProjectGroupMembersRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectGroupMembersResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = membersResponse != null ? membersResponse.Value : null,
            };
        }

        /// <summary>
        /// Gets the members of a session group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetSessionGroupMembersResponse GetSessionGroupMembers(GetSessionGroupMembersRequest request)
        {
            int studioCode = 0;
            // Same as GetProjectGroupMembers, but the group is looked up within a session instead
            // of a project.
            Mirilix.Studio.Data.GetSessionGroupMembersRequest dreq = new Mirilix.Studio.Data.GetSessionGroupMembersRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                GroupName = request.GroupName
            };
            // The member list comes back as an XML string.
            BasicStudioResponse<string> membersResponse =
                ExecuteOperation<StudioOperationGetSessionGroupMembers, Mirilix.Studio.Data.GetSessionGroupMembersRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetSessionGroupMembersResponse
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = membersResponse != null ? membersResponse.Value : null,
            };
        }

        /// <summary>
        /// Gets the list of groups the user is a member of.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetGroupsResponse GetGroups(GetGroupsRequest request)
        {
            int studioCode = 0;
            // Only the token is sent; the operation finds the caller's groups from it.
            Mirilix.Studio.Data.GetGroupsRequest dreq = new Mirilix.Studio.Data.GetGroupsRequest()
            {
                UserToken = request.UserToken,
            };
            // The group list comes back as XML.
            BasicStudioResponse<string> groupsResponse =
                ExecuteOperation<StudioOperationGetGroups, Mirilix.Studio.Data.GetGroupsRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null whenever no typed result arrives.
            return new GetGroupsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = groupsResponse != null ? groupsResponse.Value : null,
            };	
        }
        #endregion
        #region Project Management
        /// <summary>
        /// Creates a project from its name, access control mode, notification setting and version,
        /// and returns the new project's public identifier as a string, or null when no typed
        /// result arrives.
        /// </summary>
        public CreateProjectResponse CreateProject(CreateProjectRequest request)
        {
            int studioCode = 0;
            Mirilix.Studio.Data.CreateProjectRequest dreq = new Mirilix.Studio.Data.CreateProjectRequest()
            {
                UserToken = request.UserToken,    
                ProjectName = request.ProjectName,    
                AccessControlMode = request.AccessControlMode,
                Notifications = request.Notifications,
                Version = request.Version,
            };
            // The public project ID arrives as a string, not an int.
            BasicStudioResponse<string> projectIdResponse =
                ExecuteOperation<StudioOperationCreateProject, Mirilix.Studio.Data.CreateProjectRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            return new CreateProjectResponse()
            {
                ErrorCode = studioCode,
                PublicProjectID = projectIdResponse != null ? projectIdResponse.Value : null,
            };
        }
        /// <summary>
        /// Creates a folder on the given project.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateProjectFolderResponse CreateProjectFolder(CreateProjectFolderRequest request)
        {
            int studioCode = 0;

            // ParentFolderID places the new folder within the project; the name and comment are
            // forwarded unchanged.
            Mirilix.Studio.Data.CreateProjectFolderRequest dreq = new Mirilix.Studio.Data.CreateProjectFolderRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                ParentFolderID = request.ParentFolderID,    
                FolderName = request.FolderName,    
                Comment = request.Comment
            };
            // The new folder's identifier comes back as an int.
            BasicStudioResponse<int> folderIdResponse =
                ExecuteOperation<StudioOperationCreateProjectFolder, Mirilix.Studio.Data.CreateProjectFolderRequest>(dreq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // ProjectFolderID is -1 on failure or when no typed result arrives.
            return new CreateProjectFolderResponse()
            {
                ErrorCode = studioCode,
                ProjectFolderID = folderIdResponse != null ? folderIdResponse.Value : -1,
            };	
        }
        /// <summary>
        /// Checks in a project file.
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicProjectID"> Identifier for the public project. </param>
        /// <param name="projectItemID"> Identifier for the project item. </param>
        /// <param name="crc"> The CRC. </param>
        /// <param name="comment"> The comment. </param>
        /// <param name="inputStream"> The input stream. </param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public CheckinProjectItemResponse CheckinProjectItem(String userToken, String publicProjectID, int projectItemID, String crc, String comment, System.IO.Stream inputStream)
        {
            // All arguments, the stream included, go into one check-in request that the operation
            // consumes; this method does not read the stream.
            int studioCode = 0;

            // A null comment becomes an empty string, so the operation never receives a null
            // Comment from this path.
            CheckinProjectFileStreamRequest dreq = new CheckinProjectFileStreamRequest()
            {
                UserToken = userToken,    
                PublicProjectID = publicProjectID,    
                ProjectItemID = projectItemID,    
                CRC = crc,    
                Comment = comment ?? String.Empty,    
                InputStream = inputStream,
            };
            // Check-in yields only a studio code.
            ExecuteOperation<StudioOperationCheckinProjectFileStream, CheckinProjectFileStreamRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new CheckinProjectItemResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Checks out a project file.
        /// </summary>
        /// <param name="request"> The request. </param>
        public CheckoutProjectItemResponse CheckoutProjectItem(CheckoutProjectItemRequest request)
        {
            int studioCode = 0;

            // The project and item IDs select the file to check out.
            Mirilix.Studio.Data.CheckoutProjectItemRequest dreq = new Mirilix.Studio.Data.CheckoutProjectItemRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                ProjectItemID = request.ProjectItemID, 
            };
            // Checking out returns only the code; no file data travels with this call.
            ExecuteOperation<StudioOperationCheckoutProjectItem, Mirilix.Studio.Data.CheckoutProjectItemRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new CheckoutProjectItemResponse()
            {
                ErrorCode = studioCode,	
            };
        }
        /// <summary>
        /// Cancels a check-out for a project file.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The result of the operation. </returns>
        public UndoProjectItemCheckoutResponse UndoProjectItemCheckout(UndoProjectItemCheckoutRequest request)
        {
            int studioCode = 0;

            // The same project and item IDs as CheckoutProjectItem select the checkout to cancel.
            Mirilix.Studio.Data.UndoProjectItemCheckoutRequest dreq = new Mirilix.Studio.Data.UndoProjectItemCheckoutRequest()
            {
                UserToken = request.UserToken,      
                PublicProjectID = request.PublicProjectID,    
                ProjectItemID = request.ProjectItemID, 
            };
            // The undo yields only a studio code.
            ExecuteOperation<StudioOperationUndoProjectItemCheckout, Mirilix.Studio.Data.UndoProjectItemCheckoutRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UndoProjectItemCheckoutResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Lists the contents of a project's folder.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The list project folder contents. </returns>
        public ListProjectFolderContentsResponse ListProjectFolderContents(ListProjectFolderContentsRequest request)
        {
            int studioCode = 0;

            // FolderItemID and the Recursive flag are forwarded unchanged; how deep the listing
            // goes is decided by the operation.
            Mirilix.Studio.Data.ListProjectFolderContentsRequest dreq = new Mirilix.Studio.Data.ListProjectFolderContentsRequest()
            {
                UserToken = request.UserToken,      
                PublicProjectID = request.PublicProjectID,    
                FolderItemID = request.FolderItemID,
                Recursive = request.Recursive,
            };
            // The folder contents arrive as one XML string.
            BasicStudioResponse<string> contentsResponse =
                ExecuteOperation<StudioOperationListProjectFolderContents, Mirilix.Studio.Data.ListProjectFolderContentsRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new ListProjectFolderContentsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = contentsResponse != null ? contentsResponse.Value : null,
            };	
        }
        /// <summary>
        /// Gets the projects owned by the specified user.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetProjectsOwnedResponse GetProjectsOwned(GetProjectsOwnedRequest request)
        {
            int studioCode = 0;

            // Only the token is sent; ownership is worked out by the operation.
            Mirilix.Studio.Data.GetProjectsOwnedRequest dreq = new Mirilix.Studio.Data.GetProjectsOwnedRequest()
            {
                UserToken = request.UserToken,
            };
            // The owned projects come back as XML.
            BasicStudioResponse<string> projectsResponse =
                ExecuteOperation<StudioOperationGetProjectsOwned, Mirilix.Studio.Data.GetProjectsOwnedRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectsOwnedResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = projectsResponse != null ? projectsResponse.Value : null,
            };
        }
        /// <summary>
        /// Gets the project item information.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetProjectItemInfoResponse GetProjectItemInfo(GetProjectItemInfoRequest request)
        {
            int studioCode = 0;

            // The project and item IDs select the item to describe.
            Mirilix.Studio.Data.GetProjectItemInfoRequest dreq = new Mirilix.Studio.Data.GetProjectItemInfoRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                ProjectItemID = request.ProjectItemID,
            };
            // The item information arrives as an XML string.
            BasicStudioResponse<string> infoResponse =
                ExecuteOperation<StudioOperationGetProjectItemInfo, Mirilix.Studio.Data.GetProjectItemInfoRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null whenever the typed result is missing.
            return new GetProjectItemInfoResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = infoResponse != null ? infoResponse.Value : null,
            };
        }
        /// <summary>
        /// Gets the project information.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The project information. </returns>
        public GetProjectInfoResponse GetProjectInfo(GetProjectInfoRequest request)
        {
            int studioCode = 0;

            // The project ID alone selects the project to describe.
            Mirilix.Studio.Data.GetProjectInfoRequest dreq = new Mirilix.Studio.Data.GetProjectInfoRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
            };
            // The project information comes back as XML.
            BasicStudioResponse<string> infoResponse =
                ExecuteOperation<StudioOperationGetProjectInfo, Mirilix.Studio.Data.GetProjectInfoRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectInfoResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = infoResponse != null ? infoResponse.Value : null,
            };	
        }
        /// <summary>
        /// Gets the project statistics.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectStatisticsResponse GetProjectStatistics(GetProjectStatisticsRequest request)
        {
            int studioCode = 0;

            // The statistics are requested for the project named by PublicProjectID.
            Mirilix.Studio.Data.GetProjectStatisticsRequest dreq = new Mirilix.Studio.Data.GetProjectStatisticsRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
            };
            // The statistics arrive as one XML string.
            BasicStudioResponse<string> statsResponse =
                ExecuteOperation<StudioOperationGetProjectStatistics, Mirilix.Studio.Data.GetProjectStatisticsRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new GetProjectStatisticsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = statsResponse != null ? statsResponse.Value : null,
            };
        }
        /// <summary>
        /// Gets the download project file.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public System.IO.Stream DownloadProjectFile(DownloadProjectFileRequest request)
        {
            int studioCode = 0;

            // The project and item IDs select the file; no revision is named, so the operation
            // decides which content to stream.
            DownloadProjectFileStreamRequest dreq = new DownloadProjectFileStreamRequest()
            {
                ProjectItemID = request.ProjectItemID,
                PublicProjectID = request.PublicProjectID,
                UserToken = request.UserToken,
            };
            // The stream inside the result goes to the caller unread.
            BasicStudioResponse<System.IO.Stream> basicres =
                ExecuteOperation<StudioOperationDownloadProjectFileStream, DownloadProjectFileStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // An operation error comes first: the header gets that code and the body is
            // Stream.Null.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // With a success code but no stream result, the header gets 99997.
            if (basicres == null)
            {
                SetHttpErrorCode(99997); //unknown error
                return Stream.Null;
            }
            // The code is 0 here; writing it keeps the header set on every path.
            SetHttpErrorCode(studioCode);
            return basicres.Value;
        }
        /// <summary>
        /// Gets the download project file version.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public System.IO.Stream DownloadProjectFileVersion(DownloadProjectFileVersionRequest request)
        {
            int studioCode = 0;

            // RevisionID is the only field added to DownloadProjectFile's request, and it picks
            // the stored version to stream.
            DownloadProjectFileVersionStreamRequest dreq = new DownloadProjectFileVersionStreamRequest()
            {
                ProjectItemID = request.ProjectItemID,
                PublicProjectID = request.PublicProjectID,
                UserToken = request.UserToken,
                RevisionID = request.RevisionID,
            };
            // The stream inside the result is returned without being read.
            BasicStudioResponse<System.IO.Stream> basicres =
                ExecuteOperation<StudioOperationDownloadProjectFileVersionStream, DownloadProjectFileVersionStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // Error ordering matches the other stream downloads: the operation's code first.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // A success code without a stream result is reported as 99997.
            if (basicres == null)
            {
                SetHttpErrorCode(99997); //unknown error
                return Stream.Null;
            }
            // The code is 0 here; it is still written so every path sets the header.
            SetHttpErrorCode(studioCode);
            return basicres.Value;
        }
        /// <summary>
        /// Renames a project item.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The result of the operation. </returns>
        public RenameProjectResponse RenameProject(RenameProjectRequest request)
        {
            int studioCode = 0;

            // The whole project is renamed; RenameProjectItem below handles single items.
            Mirilix.Studio.Data.RenameProjectRequest dreq = new Mirilix.Studio.Data.RenameProjectRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                NewName = request.NewName,
            };
            // Renaming yields only a studio code.
            ExecuteOperation<StudioOperationRenameProject, Mirilix.Studio.Data.RenameProjectRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new RenameProjectResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Rename project item. </summary>
        /// <param name="request"> The request. </param>
        public RenameProjectItemResponse RenameProjectItem(RenameProjectItemRequest request)
        {
            int studioCode = 0;

            // ProjectItemID picks the item within the project, and NewName replaces its name.
            Mirilix.Studio.Data.RenameProjectItemRequest dreq = new Mirilix.Studio.Data.RenameProjectItemRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,     
                ProjectItemID = request.ProjectItemID,  
                NewName = request.NewName,
            };
            // The item rename returns only the code.
            ExecuteOperation<StudioOperationRenameProjectItem, Mirilix.Studio.Data.RenameProjectItemRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new RenameProjectItemResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary> Deletes project. </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public DeleteProjectResponse DeleteProject(DeleteProjectRequest request)
        {
            int studioCode = 0;

            // The project ID alone selects what is deleted.
            Mirilix.Studio.Data.DeleteProjectRequest dreq = new Mirilix.Studio.Data.DeleteProjectRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,     
            };
            // The deletion yields only a studio code.
            ExecuteOperation<StudioOperationDeleteProject, Mirilix.Studio.Data.DeleteProjectRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new DeleteProjectResponse()
            {
                ErrorCode = studioCode,
            };	
        }
        /// <summary>
        /// Deletes one project item, named by project and item ID, and reports only the studio
        /// code; the whole-project delete is DeleteProject above.
        /// </summary>
        public DeleteProjectItemResponse DeleteProjectItem(DeleteProjectItemRequest request)
        {
            int studioCode = 0;

            Mirilix.Studio.Data.DeleteProjectItemRequest dreq = new Mirilix.Studio.Data.DeleteProjectItemRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,     
                ProjectItemID = request.ProjectItemID    
            };
            // The operation's response object is discarded.
            ExecuteOperation<StudioOperationDeleteProjectItem, Mirilix.Studio.Data.DeleteProjectItemRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new DeleteProjectItemResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Joins a project.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The result of the operation. </returns>
        public JoinProjectResponse JoinProject(JoinProjectRequest request)
        {
            int studioCode = 0;

            // The caller named by the token joins the project named by PublicProjectID.
            Mirilix.Studio.Data.JoinProjectRequest dreq = new Mirilix.Studio.Data.JoinProjectRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,     
            };
            // Joining returns only a studio code.
            ExecuteOperation<StudioOperationJoinProject, Mirilix.Studio.Data.JoinProjectRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new JoinProjectResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Begins s 3 add project file transaction. </summary>
        /// <param name="request"> The request. </param>
        /// <returns> Xml containing the operation's response. </returns>
        public BeginS3AddProjectFileResponse BeginS3AddProjectFile(BeginS3AddProjectFileRequest request)
        {
            int studioCode = 0;
            // The destination folder, file name, CRC and size describe the file before any data is
            // sent; no stream is involved in this call.
            Mirilix.Studio.Data.BeginS3AddProjectFileRequest dreq = new Mirilix.Studio.Data.BeginS3AddProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                DestinationFolderID = request.DestinationFolderID,
                FileName = request.FileName,
                CRC = request.CRC,
                Size = request.Size,
            };
            // The transaction details come back as an XML string.
            BasicStudioResponse<string> s3TransactionResponse =
                ExecuteOperation<StudioOperationBeginS3AddProjectFile, Mirilix.Studio.Data.BeginS3AddProjectFileRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The summaries describe Begin, Confirm and Abort as steps of one transaction. This
            // class keeps no state between those calls, so the client must carry whatever
            // identifies the transaction from this XML into the later call.
            return new BeginS3AddProjectFileResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = s3TransactionResponse != null ? s3TransactionResponse.Value : null,
            };	
        }
        /// <summary>
        /// Confirms the s3 transaction for adding a project file.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public ConfirmS3AddProjectFileResponse ConfirmS3AddProjectFile(ConfirmS3AddProjectFileRequest request)
        {
            int studioCode = 0;
            // ProjectItemID and Comment are forwarded as given; unlike
            // ConfirmS3CheckinProjectFile, the comment is not coalesced to an empty string here.
            Mirilix.Studio.Data.ConfirmS3AddProjectFileRequest dreq = new Mirilix.Studio.Data.ConfirmS3AddProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                Comment = request.Comment,
            };
            // Confirmation yields only a studio code.
            ExecuteOperation<StudioOperationConfirmS3AddProjectFile, Mirilix.Studio.Data.ConfirmS3AddProjectFileRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ConfirmS3AddProjectFileResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Aborts the s3 transaction for adding a project file.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public AbortS3AddProjectFileResponse AbortS3AddProjectFile(AbortS3AddProjectFileRequest request)
        {
            int studioCode = 0;
            // The project and item IDs identify the transaction to abort.
            Mirilix.Studio.Data.AbortS3AddProjectFileRequest dreq = new Mirilix.Studio.Data.AbortS3AddProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
            };
            // Aborting returns only the code.
            ExecuteOperation<StudioOperationAbortS3AddProjectFile, Mirilix.Studio.Data.AbortS3AddProjectFileRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new AbortS3AddProjectFileResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary> Begins s 3 checkin project file transaction. </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public BeginS3CheckinProjectFileResponse BeginS3CheckinProjectFile(BeginS3CheckinProjectFileRequest request)
        {
            // The permissions array goes through ExecuteOperation's params parameter. Because
            // ProjectPermissionType is an enum, the array cannot convert to object[] and arrives
            // as one element of optionalArgs rather than as several.
            ProjectPermissionType[] permissions = { ProjectPermissionType.AddItems, ProjectPermissionType.ReviseFiles, ProjectPermissionType.ReviseFiles };
            int studioCode = 0;
            Mirilix.Studio.Data.BeginS3CheckinProjectFileRequest dreq = new Mirilix.Studio.Data.BeginS3CheckinProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
            };
            // The check-in transaction details come back as an XML string.
            BasicStudioResponse<string> s3TransactionResponse =
                ExecuteOperation<StudioOperationBeginS3CheckinProjectFile, Mirilix.Studio.Data.BeginS3CheckinProjectFileRequest>(dreq, out studioCode, permissions)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new BeginS3CheckinProjectFileResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = s3TransactionResponse != null ? s3TransactionResponse.Value : null,
            };	
        }
        /// <summary>
        /// Confirms the s3 transaction for checking in a new project file version.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public ConfirmS3CheckinProjectFileResponse ConfirmS3CheckinProjectFile(ConfirmS3CheckinProjectFileRequest request)
        {
            // The same permissions array as in BeginS3CheckinProjectFile is passed, again as a
            // single params element.
            ProjectPermissionType[] permissions = { ProjectPermissionType.AddItems, ProjectPermissionType.ReviseFiles, ProjectPermissionType.ReviseFiles };
            int studioCode = 0;
            // A null comment becomes an empty string; CRC and size are forwarded as given.
            Mirilix.Studio.Data.ConfirmS3CheckinProjectFileRequest dreq = new Mirilix.Studio.Data.ConfirmS3CheckinProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                CRC = request.CRC,
                Size = request.Size,
                Comment = request.Comment ?? String.Empty,
            };
            // Confirmation returns only a studio code; the permissions array is forwarded with the
            // request.
            ExecuteOperation<StudioOperationConfirmS3CheckinProjectFile, Mirilix.Studio.Data.ConfirmS3CheckinProjectFileRequest>(dreq, out studioCode, permissions);
            SetHttpErrorCode(studioCode);
            return new ConfirmS3CheckinProjectFileResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Aborts the s3 transaction for checking in a new project file version.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public AbortS3CheckinProjectFileResponse AbortS3CheckinProjectFile(AbortS3CheckinProjectFileRequest request)
        {
            // The abort step passes the same permissions array as the begin and confirm steps.
            ProjectPermissionType[] permissions = { ProjectPermissionType.AddItems, ProjectPermissionType.ReviseFiles, ProjectPermissionType.ReviseFiles };
            int studioCode = 0;
            Mirilix.Studio.Data.AbortS3CheckinProjectFileRequest dreq = new Mirilix.Studio.Data.AbortS3CheckinProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
            };
            // Aborting yields only the studio code.
            ExecuteOperation<StudioOperationAbortS3CheckinProjectFile, Mirilix.Studio.Data.AbortS3CheckinProjectFileRequest>(dreq, out studioCode, permissions);
            SetHttpErrorCode(studioCode);
            return new AbortS3CheckinProjectFileResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Downloads a project file from s3 using the generated temporary URL.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The XML containing the s3 url. </returns>
        public DownloadS3ProjectFileResponse DownloadS3ProjectFile(DownloadS3ProjectFileRequest request)
        {
            int studioCode = 0;
            // The project and item IDs select the file whose download link is produced.
            Mirilix.Studio.Data.DownloadS3ProjectFileRequest dreq = new Mirilix.Studio.Data.DownloadS3ProjectFileRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
            };
            // The XML with the download location arrives as one string.
            BasicStudioResponse<string> downloadXmlRes =
                ExecuteOperation<StudioOperationDownloadS3ProjectFile, Mirilix.Studio.Data.DownloadS3ProjectFileRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new DownloadS3ProjectFileResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = downloadXmlRes != null ? downloadXmlRes.Value : null,
            };
        }
        /// <summary>
        /// Downloads a version of a project file from s3 using the generated temporary URL.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The XML containing the version history. </returns>
        public DownloadS3ProjectFileVersionResponse DownloadS3ProjectFileVersion(DownloadS3ProjectFileVersionRequest request)
        {
            int studioCode = 0;

            // RevisionID is the only field added to DownloadS3ProjectFile's request.
            Mirilix.Studio.Data.DownloadS3ProjectFileVersionRequest dreq = new Mirilix.Studio.Data.DownloadS3ProjectFileVersionRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                RevisionID = request.RevisionID,
            };

            // The version's download XML comes back as a string.
            BasicStudioResponse<string> downloadXmlRes =
                ExecuteOperation<StudioOperationDownloadS3ProjectFileVersion, Mirilix.Studio.Data.DownloadS3ProjectFileVersionRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new DownloadS3ProjectFileVersionResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = downloadXmlRes != null ? downloadXmlRes.Value : null,
            };	
        }
        /// <summary>
        /// Restores the project file version.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> New revisionID of file. </returns>
        public RestoreProjectFileVersionResponse RestoreProjectFileVersion(RestoreProjectFileVersionRequest request)
        {
            int studioCode = 0;

            // RevisionID names the stored version to restore for the item.
            Mirilix.Studio.Data.RestoreProjectFileVersionRequest dreq = new Mirilix.Studio.Data.RestoreProjectFileVersionRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                RevisionID = request.RevisionID,
            };
            // The operation answers with an int revision identifier.
            BasicStudioResponse<int> revisionID =
                ExecuteOperation<StudioOperationRestoreProjectFileVersion, Mirilix.Studio.Data.RestoreProjectFileVersionRequest>(dreq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // RevisionID is -1 on failure or when no typed result arrives, so -1 never names a
            // restored revision.
            return new RestoreProjectFileVersionResponse()
            {
                ErrorCode = studioCode,
                RevisionID = revisionID != null ? revisionID.Value : -1,
            };	
        }
        /// <summary>
        /// Gets the projects the specified user has joined.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The projects joined. </returns>
        public GetProjectsJoinedResponse GetProjectsJoined(GetProjectsJoinedRequest request)
        {
            int studioCode = 0;

            // Only the token is sent; the joined projects are found from it.
            Mirilix.Studio.Data.GetProjectsJoinedRequest dreq = new Mirilix.Studio.Data.GetProjectsJoinedRequest()
            {
                UserToken = request.UserToken,
            };

            // The joined projects arrive as XML.
            BasicStudioResponse<string> joinedResponse =
                ExecuteOperation<StudioOperationGetProjectsJoined, Mirilix.Studio.Data.GetProjectsJoinedRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null whenever no typed result arrives.
            return new GetProjectsJoinedResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = joinedResponse != null ? joinedResponse.Value : null,
            };
        }
        /// <summary>
        /// Gets a project item's file history.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>
        /// The project item file history.
        /// </returns>
        public GetProjectItemHistoryResponse GetProjectItemHistory(GetProjectItemHistoryRequest request)
        {
            int studioCode = 0;

            // The project and item IDs select the item whose history is read.
            Mirilix.Studio.Data.GetProjectItemHistoryRequest dreq = new Mirilix.Studio.Data.GetProjectItemHistoryRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                ProjectItemID = request.ProjectItemID,
            };
            // The history arrives as one XML string.
            BasicStudioResponse<string> historyResponse =
                ExecuteOperation<StudioOperationGetProjectItemHistory, Mirilix.Studio.Data.GetProjectItemHistoryRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectItemHistoryResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = historyResponse != null ? historyResponse.Value : null,
            };
        }
        /// <summary>
        /// Links an existing studio session to a studio project.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The operation result. </returns>
        public LinkSessionToProjectResponse LinkSessionToProject(LinkSessionToProjectRequest request)
        {
            int studioCode = 0;

            // Both public IDs are forwarded; nothing here checks that the session and the project
            // exist.
            Mirilix.Studio.Data.LinkSessionToProjectRequest dreq = new Mirilix.Studio.Data.LinkSessionToProjectRequest()
            {
                UserToken = request.UserToken,  
                PublicSessionID = request.PublicSessionID,   
                PublicProjectID = request.PublicProjectID,    
            };
            // Linking returns only a studio code.
            ExecuteOperation<StudioOperationLinkSessionToProject, Mirilix.Studio.Data.LinkSessionToProjectRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new LinkSessionToProjectResponse() { ErrorCode = studioCode };	
        }	
        /// <summary>
        /// Returns the sessions linked to a specific project
        /// </summary>
        /// <param name="request">Information describing the request.</param>
        /// <returns></returns>
        public GetProjectSessionsResponse GetProjectSessions(GetProjectSessionsRequest request)
        {
            int studioCode = 0;

            // The project ID alone selects whose linked sessions are listed.
            Mirilix.Studio.Data.GetProjectSessionsRequest dreq = new Mirilix.Studio.Data.GetProjectSessionsRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,   
            };

            // The sessions come back as an XML string.
            BasicStudioResponse<string> projectSessionsResponse =
                ExecuteOperation<StudioOperationGetProjectSessions, Mirilix.Studio.Data.GetProjectSessionsRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new GetProjectSessionsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = projectSessionsResponse != null ? projectSessionsResponse.Value : null,
            };	
        }
        /// <summary>
        /// Returns the project file metadata to open it globally in a session
        /// </summary>
        /// <param name="request">Information describing the request.</param>
        /// <returns></returns>
        public CheckoutProjectFileToSessionResponse CheckoutProjectFileToSession(CheckoutProjectFileToSessionRequest request)
        {
            int studioCode = 0;

            // Project, item and session IDs together pick the file and the session it is opened
            // in.
            Mirilix.Studio.Data.CheckoutProjectFileToSessionRequest dreq = new Mirilix.Studio.Data.CheckoutProjectFileToSessionRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                PublicSessionID = request.PublicSessionID,
            };

            // The file metadata comes back as XML.
            BasicStudioResponse<string> projectFileToSessionResponse =
                ExecuteOperation<StudioOperationCheckoutProjectFileToSession, Mirilix.Studio.Data.CheckoutProjectFileToSessionRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);

            // The payload falls back to null on failure.
            return new CheckoutProjectFileToSessionResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = projectFileToSessionResponse != null ? projectFileToSessionResponse.Value : null,
            };
        }
        /// <summary>
        /// Downloads a session file from s3 using the generated temporary URL.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The XML containing the s3 url. </returns>
        public DownloadS3SessionDocumentResponse DownloadS3SessionDocument(DownloadS3SessionDocumentRequest request)
        {
            int studioCode = 0;
            // The session and DocumentID select the session file whose download XML is produced.
            Mirilix.Studio.Data.DownloadS3SessionDocumentRequest dreq = new Mirilix.Studio.Data.DownloadS3SessionDocumentRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // The download XML arrives as one string.
            BasicStudioResponse<string> basicressss =
                ExecuteOperation<StudioOperationDownloadS3SessionDocument, Mirilix.Studio.Data.DownloadS3SessionDocumentRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload is null whenever no typed result arrives.
            return new DownloadS3SessionDocumentResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = basicressss != null ? basicressss.Value : null,
            };
        }

        /// <summary>
        /// Gets the project item identifier from path.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns> The project item identifier from path. </returns>
        public GetProjectItemIDFromPathResponse GetProjectItemIDFromPath(GetProjectItemIDFromPathRequest request)
        {
            int studioCode = 0;

            // ProjectItemPath is forwarded unchanged; resolving the path is left to the operation.
            Mirilix.Studio.Data.GetProjectItemIDFromPathRequest gpiidfpReq = new Mirilix.Studio.Data.GetProjectItemIDFromPathRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
                ProjectItemPath = request.ProjectItemPath,
            };

            // The resolved item identifier comes back as an int.
            BasicStudioResponse<int> projectItemIDRes =
                ExecuteOperation<StudioOperationGetProjectItemIDFromPath, Mirilix.Studio.Data.GetProjectItemIDFromPathRequest>(gpiidfpReq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // ProjectItemID is -1 when the call fails or no typed result arrives, so -1 with a
            // nonzero ErrorCode means the path was not resolved.
            return new GetProjectItemIDFromPathResponse()
            {
                ErrorCode = studioCode,
                ProjectItemID = projectItemIDRes != null ? projectItemIDRes.Value : -1,
            };	
        }

        /// <summary>
        /// Gets project Groups.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectGroupsResponse GetProjectGroups(GetProjectGroupsRequest request)
        {
            int studioCode = 0;

            // The project ID alone selects whose groups are listed.
            Mirilix.Studio.Data.GetProjectGroupsRequest gpgRequest = new Mirilix.Studio.Data.GetProjectGroupsRequest()
            {
                UserToken = request.UserToken,    
                PublicProjectID = request.PublicProjectID,    
            };

            // The groups arrive as an XML string.
            BasicStudioResponse<string> projGroupsRes =
                ExecuteOperation<StudioOperationGetProjectGroups, Mirilix.Studio.Data.GetProjectGroupsRequest>(gpgRequest, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectGroupsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = projGroupsRes != null ? projGroupsRes.Value : null,
            };	

        }

        
        /// <summary>
        /// Gets a project user's privileges.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectUserPrivilegesResponse GetProjectUserPrivileges(GetProjectUserPrivilegesRequest request)
        {
            int studioCode = 0;

            // The privileges are those of the token's user within the given project.
            Mirilix.Studio.Data.GetProjectUserPrivilegesRequest gsupRequest = new Mirilix.Studio.Data.GetProjectUserPrivilegesRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
            };
            // The privilege set comes back as XML.
            BasicStudioResponse<string> userPrivs =
                ExecuteOperation<StudioOperationGetProjectUserPrivileges, Mirilix.Studio.Data.GetProjectUserPrivilegesRequest>(gsupRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new GetProjectUserPrivilegesResponse
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = userPrivs != null ? userPrivs.Value : null,
            };

        }
        /// <summary>
        /// Gets a project's persmissions.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectPermissionsResponse GetProjectPermissions(GetProjectPermissionsRequest request)
        {
            int studioCode = 0;

            // The project ID selects whose permissions are listed; the variable name sessPerms is
            // kept from the session version.
            Mirilix.Studio.Data.GetProjectPermissionsRequest gspRequest = new Mirilix.Studio.Data.GetProjectPermissionsRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
            };
            // The permissions come back as an XML string.
            BasicStudioResponse<string> sessPerms =
                ExecuteOperation<StudioOperationGetProjectPermissions, Mirilix.Studio.Data.GetProjectPermissionsRequest>(gspRequest, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectPermissionsResponse
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = sessPerms != null ? sessPerms.Value : null,
            };
        }
        /// <summary>
        /// Updates a project permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateProjectPermissionResponse UpdateProjectPermission(UpdateProjectPermissionRequest request)
        {
            int studioCode = 0;

            // Unlike the session methods, the service values are cast to ProjectPermissionType and
            // PermissionSetting. An enum cast in C# does not check that a value is a defined
            // member, so any number passes through.
            Mirilix.Studio.Data.UpdateProjectPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateProjectPermissionRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                PermissionType = (ProjectPermissionType)request.PermissionType,
                PermissionSetting = (PermissionSetting)request.PermissionSetting,
            };
            // The update yields only a studio code.
            ExecuteOperation<StudioOperationUpdateProjectPermission, Mirilix.Studio.Data.UpdateProjectPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateProjectPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Updates a project's user permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateProjectUserPermissionResponse UpdateProjectUserPermission(UpdateProjectUserPermissionRequest request)
        {
            int studioCode = 0;

            // UserEmail picks the user; the casts follow the same rule as UpdateProjectPermission.
            Mirilix.Studio.Data.UpdateProjectUserPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateProjectUserPermissionRequest()
            {
                UserToken = request.UserToken,
                UserEmail = request.UserEmail,
                PublicProjectID = request.PublicProjectID,
                PermissionType = (ProjectPermissionType)request.PermissionType,
                PermissionSetting = (PermissionSetting)request.PermissionSetting,
            };
            // Only the code of the update is returned.
            ExecuteOperation<StudioOperationUpdateProjectUserPermission, Mirilix.Studio.Data.UpdateProjectUserPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateProjectUserPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary>
        /// Updates a project group's permission.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateProjectGroupPermissionResponse UpdateProjectGroupPermission(UpdateProjectGroupPermissionRequest request)
        {
            int studioCode = 0;

            // GroupName picks the group; the permission values are cast as in the other project
            // updates.
            Mirilix.Studio.Data.UpdateProjectGroupPermissionRequest uspRequest = new Mirilix.Studio.Data.UpdateProjectGroupPermissionRequest()
            {
                UserToken = request.UserToken,
                GroupName = request.GroupName,
                PublicProjectID = request.PublicProjectID,
                PermissionType = (ProjectPermissionType)request.PermissionType,
                PermissionSetting = (PermissionSetting)request.PermissionSetting,
            };
            // The update returns only the studio code.
            ExecuteOperation<StudioOperationUpdateProjectGroupPermission, Mirilix.Studio.Data.UpdateProjectGroupPermissionRequest>(uspRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateProjectGroupPermissionResponse { ErrorCode = studioCode };
        }
        /// <summary> Begins s 3 add session document transaction. </summary>
        /// <param name="request"> The request. </param>
        /// <returns> Xml containing the operation's response. </returns>
        public BeginS3AddSessionDocumentResponse BeginS3AddSessionDocument(BeginS3AddSessionDocumentRequest request)
        {
            int studioCode = 0;
            // The file is described by name, source, size and CRC before any data moves; no stream
            // is part of this call.
            Mirilix.Studio.Data.BeginS3AddSessionDocumentRequest dreq = new Mirilix.Studio.Data.BeginS3AddSessionDocumentRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                FileName = request.FileName,
                Source = request.Source,
                Size = request.Size,
                CRC = request.CRC,
            };
            // The transaction details arrive as an XML string.
            BasicStudioResponse<String> s3TransactionResponse =
                ExecuteOperation<StudioOperationBeginS3AddSessionDocument, Mirilix.Studio.Data.BeginS3AddSessionDocumentRequest>(dreq, out studioCode)
                as BasicStudioResponse<String>;
            SetHttpErrorCode(studioCode);
            // As with the project-file transaction, no state is kept here between begin, confirm
            // and abort; the client carries the details forward.
            return new BeginS3AddSessionDocumentResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = s3TransactionResponse != null ? s3TransactionResponse.Value : null,
            };	
        }
        /// <summary>
        /// Confirms the s3 transaction for adding a session document.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public ConfirmS3AddSessionDocumentResponse ConfirmS3AddSessionDocument(ConfirmS3AddSessionDocumentRequest request)
        {
            int studioCode = 0;
            // DocumentID and the session identify the pending upload to confirm.
            Mirilix.Studio.Data.ConfirmS3AddSessionDocumentRequest dreq = new Mirilix.Studio.Data.ConfirmS3AddSessionDocumentRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // Confirmation yields only a studio code.
            ExecuteOperation<StudioOperationConfirmS3AddSessionDocument, Mirilix.Studio.Data.ConfirmS3AddSessionDocumentRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ConfirmS3AddSessionDocumentResponse()
            {
                ErrorCode = studioCode,
            };
        }
        /// <summary>
        /// Aborts the s3 transaction for adding a session document.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The xml containing the operation's response. </returns>
        public AbortS3AddSessionDocumentResponse AbortS3AddSessionDocument(AbortS3AddSessionDocumentRequest request)
        {
            int studioCode = 0;
            // The same session and DocumentID pair identifies the upload to abort.
            Mirilix.Studio.Data.AbortS3AddSessionDocumentRequest dreq = new Mirilix.Studio.Data.AbortS3AddSessionDocumentRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // Aborting returns only the code.
            ExecuteOperation<StudioOperationAbortS3AddSessionDocument, Mirilix.Studio.Data.AbortS3AddSessionDocumentRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new AbortS3AddSessionDocumentResponse()
            {
                ErrorCode = studioCode,
            };
        }
	    #endregion
        #region Project Members

        /// <summary>
        /// Gets the members of the specified project.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectMembersResponse GetProjectMembers(GetProjectMembersRequest request)
        {
            int studioCode = 0;            
            // The project ID alone selects whose members are listed.
            Mirilix.Studio.Data.GetProjectMembersRequest dreq = new Mirilix.Studio.Data.GetProjectMembersRequest()
            {                
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID
            };

            // Members arrive as one XML string.
            BasicStudioResponse<string> projMembersRes =
                ExecuteOperation<StudioOperationGetProjectMembers, Mirilix.Studio.Data.GetProjectMembersRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;

            SetHttpErrorCode(studioCode);
            // The payload is null when no typed result arrives.
            return new GetProjectMembersResponse { ErrorCode = studioCode, MirilixCollaborationResponseXml = projMembersRes != null ? projMembersRes.Value : null };	
        }

        /// <summary>
        /// Updates a user's access status.	    
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateProjectUserAccessResponse UpdateProjectUserAccess(UpdateProjectUserAccessRequest request)
        {
            int studioCode = 0;            
            // UserEmail picks the member and Status is forwarded as given for the operation to
            // apply.
            Mirilix.Studio.Data.UpdateProjectUserAccessRequest dreq = new Mirilix.Studio.Data.UpdateProjectUserAccessRequest()
            {
                UserToken = request.UserToken,
                UserEmail = request.UserEmail,
                PublicProjectID = request.PublicProjectID,                
                Status = request.Status,
            };  

            // The access update yields only a studio code.
            ExecuteOperation<StudioOperationUpdateProjectUserAccess, Mirilix.Studio.Data.UpdateProjectUserAccessRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateProjectUserAccessResponse { ErrorCode = studioCode};	
        }

        /// <summary>
        /// Gets the settings for a user's access status.	    
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetProjectUserAccessSettingsResponse GetProjectUserAccessSettings(GetProjectUserAccessSettingsRequest request)
        {
            int studioCode = 0;
            // Only the token and project ID are sent.
            Mirilix.Studio.Data.GetProjectUserAccessSettingsRequest dreq = new Mirilix.Studio.Data.GetProjectUserAccessSettingsRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
            };

            // The settings come back as an XML string.
            BasicStudioResponse<String> userAccessSettingsRes =
                ExecuteOperation<StudioOperationGetProjectUserAccessSettings, Mirilix.Studio.Data.GetProjectUserAccessSettingsRequest>(dreq, out studioCode)
                as BasicStudioResponse<String>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetProjectUserAccessSettingsResponse { ErrorCode = studioCode, MirilixCollaborationResponseXml = userAccessSettingsRes != null ? userAccessSettingsRes.Value : null };	
        }

        /// <summary>
        /// Updates a project's settings.	    
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateProjectSettingsResponse UpdateProjectSettings(UpdateProjectSettingsRequest request)
        {
            int studioCode = 0;            
            // AccessControlMode and Notifications are the same settings CreateProject takes, here
            // applied to an existing project.
            Mirilix.Studio.Data.UpdateProjectSettingsRequest dreq = new Mirilix.Studio.Data.UpdateProjectSettingsRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,                
                AccessControlMode = request.AccessControlMode,
                Notifications = request.Notifications,
            };  

            // The settings update returns only the code.
            ExecuteOperation<StudioOperationUpdateProjectSettings, Mirilix.Studio.Data.UpdateProjectSettingsRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateProjectSettingsResponse { ErrorCode = studioCode};	
        }

        /// <summary>
        /// Asks whether a project with the given public ID exists. The answer falls back to false
        /// when no boolean result arrives, so false with a nonzero ErrorCode means the check
        /// failed.
        /// </summary>
        public ProjectExistsResponse ProjectExists(ProjectExistsRequest request)
        {
            int studioCode = 0;
            Mirilix.Studio.Data.ProjectExistsRequest dreq = new Mirilix.Studio.Data.ProjectExistsRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
            };
            // The as cast gives null unless the operation returns a boolean result.
            var exists = ExecuteOperation<StudioOperationProjectExists, Mirilix.Studio.Data.ProjectExistsRequest>(dreq, out studioCode)
                as BasicStudioResponse<bool>;
            SetHttpErrorCode(studioCode);
            return new ProjectExistsResponse()
            {
                ErrorCode = studioCode,
                Exists = exists != null ? exists.Value : false,
            };
        }

        /// <summary>
        /// Session counterpart of ProjectExists, keyed by PublicSessionID, with the same false
        /// fallback when no boolean result arrives.
        /// </summary>
        public SessionExistsResponse SessionExists(SessionExistsRequest request)
        {
            int studioCode = 0;

            Mirilix.Studio.Data.SessionExistsRequest dreq = new Mirilix.Studio.Data.SessionExistsRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // A missing or differently typed result becomes null here, and Exists becomes false
            // below.
            var exists = ExecuteOperation<StudioOperationSessionExists, Mirilix.Studio.Data.SessionExistsRequest>(dreq, out studioCode)
                as BasicStudioResponse<bool>;
            SetHttpErrorCode(studioCode);
            return new SessionExistsResponse()
            {
                ErrorCode = studioCode,
                Exists = exists != null ? exists.Value : false,
            };
        }
        #endregion
        /// <summary>
        /// Sends a public ID to the operation and returns the operation's string result as
        /// CleansedID, or null when no typed result arrives; the transformation itself happens
        /// inside the operation.
        /// </summary>
        public CleansePublicIDResponse CleansePublicID(CleansePublicIDRequest request)
        {
            int studioCode = 0;

            Mirilix.Studio.Data.CleansePublicIDRequest dreq = new Mirilix.Studio.Data.CleansePublicIDRequest()
            {
                UserToken = request.UserToken,
                PublicID = request.PublicID,
            };
            // The result is expected as a string payload.
            var cleansedIdResponse = ExecuteOperation<StudioOperationCleansePublicID, Mirilix.Studio.Data.CleansePublicIDRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            return new CleansePublicIDResponse()
            {
                ErrorCode = studioCode,
                CleansedID = cleansedIdResponse != null ? cleansedIdResponse.Value : null,
            };
        }
	    #region Miscellaneous Operations
        /// <summary>
        /// Emails a collaboration invite.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public InviteToProjectResponse InviteToProject(InviteToProjectRequest request)
        {
            int studioCode = 0;

            // The invitee's email and message are forwarded unchanged, and the project is named by
            // PublicProjectID.
            Mirilix.Studio.Data.InviteToProjectRequest iRequest = new Mirilix.Studio.Data.InviteToProjectRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                InviteeEmail = request.InviteeEmail,
                InviteMessage = request.InviteMessage,
            };
            // Inviting returns only a studio code.
            ExecuteOperation<StudioOperationInviteToProject, Mirilix.Studio.Data.InviteToProjectRequest>(iRequest, out studioCode);
            SetHttpErrorCode(studioCode);
            return new InviteToProjectResponse { ErrorCode = studioCode };
        }		

        /// <summary>
	    /// Moves a folder to a new parent.
	    /// </summary>
	    /// <param name="request"></param>
	    /// <returns></returns>
        public MoveProjectSubtreeResponse MoveProjectSubtree(MoveProjectSubtreeRequest request)
        {
            int studioCode = 0;

            // NewItemName is sent with the destination folder, so the move and the naming travel
            // in one request.
            Mirilix.Studio.Data.MoveProjectSubtreeRequest dreq = new Mirilix.Studio.Data.MoveProjectSubtreeRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                DestinationFolderID = request.DestinationFolderID,
                NewItemName = request.NewItemName,
            };

            // The move yields only the studio code.
            ExecuteOperation<StudioOperationMoveProjectSubtree, Mirilix.Studio.Data.MoveProjectSubtreeRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new MoveProjectSubtreeResponse { ErrorCode = studioCode};	
        }
        /// <summary>
        /// Reads the 3D views of a document in a session and returns them as XML in
        /// MirilixCollaborationResponseXml, or null when no typed result arrives.
        /// </summary>
        public GetDocument3DViewsResponse GetDocument3DViews(GetDocument3DViewsRequest request)
        {
            int studioCode = 0;
            Mirilix.Studio.Data.GetDocument3DViewsRequest dreq = new Mirilix.Studio.Data.GetDocument3DViewsRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
            };
            // The view list comes back as one string.
            BasicStudioResponse<String> progressiveDownloadRes =
                ExecuteOperation<StudioOperationGetDocument3DViews, Mirilix.Studio.Data.GetDocument3DViewsRequest>(dreq, out studioCode) as BasicStudioResponse < String >;
     
            SetHttpErrorCode(studioCode);

            return new GetDocument3DViewsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = progressiveDownloadRes!= null ? progressiveDownloadRes.Value : null,
            };	
        }
        /// <summary>
        /// Like GetDocument3DViews, but limited to one annotation through AnnotationXRef; the
        /// service request maps onto the data layer's GetAnnotation3DViewsRequest.
        /// </summary>
        public GetDocumentAnnotation3DViewsResponse GetDocumentAnnotation3DViews(GetDocumentAnnotation3DViewsRequest request)
        {
            int studioCode = 0;
            Mirilix.Studio.Data.GetAnnotation3DViewsRequest dreq = new Mirilix.Studio.Data.GetAnnotation3DViewsRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                DocumentID = request.DocumentID,
                AnnotationXRef = request.AnnotationXRef,
            };
            // The views arrive as an XML string.
            BasicStudioResponse<String> viewsResponse =
                ExecuteOperation<StudioOperationGetAnnotation3DViews, Mirilix.Studio.Data.GetAnnotation3DViewsRequest>(dreq, out studioCode) as BasicStudioResponse<String>;

            SetHttpErrorCode(studioCode);
            // The payload is null whenever no typed result arrives.
            return new GetDocumentAnnotation3DViewsResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = viewsResponse != null ? viewsResponse.Value : null
            };
        }
        /// <summary>
        /// Uploads a 3d view.
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicSessionID"> Identifier for the public session. </param>
        /// <param name="documentID"> Identifier for the document. </param>
        /// <param name="annotationXRef">XRef of the measurement that starts this view</param>
        /// <param name="pageIndex"> Zero-based index of the page. </param>
        /// <param name="viewName"> Name of the view. </param>
        /// <param name="inputStream"> The input stream. </param>
        /// <returns> The result of the operation. </returns>
        public Upload3DViewResponse Upload3DView(String userToken, String publicSessionID, int documentID,
                                           int annotationXRef, int pageIndex, String viewName,
                                           System.IO.Stream inputStream)
        {
            int studioCode = 0;

            // All arguments and the stream go into one request; this method does not read the view
            // data.
            Upload3DViewStreamRequest dreq = new Upload3DViewStreamRequest()
            {
                AnnotationXRef = annotationXRef,
                DocumentID = documentID,
                InputStream = inputStream,
                PageIndex = pageIndex,
                PublicSessionID = publicSessionID,
                UserToken = userToken,
                ViewName = viewName,
            };
            // The stored view's identifier comes back as an int.
            BasicStudioResponse<int> basicres =
                ExecuteOperation<StudioOperationUpload3DViewStream, Upload3DViewStreamRequest>(dreq, out studioCode) as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // ViewID is -1 on failure or when no typed result arrives.
            return new Upload3DViewResponse()
            {
                ErrorCode = studioCode,
                ViewID = basicres != null ? basicres.Value : -1,
            };
        }

        /// <summary>
        /// Downloads a 3d view.
        /// </summary>
        /// <param name="request"> Information describing the request. </param>
        /// <returns></returns>
        public System.IO.Stream Download3DView(Download3DViewRequest request)
        {
            int studioCode = 0;

            // ViewID and the session select the view to stream back.
            Download3DViewStreamRequest dreq = new Download3DViewStreamRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                ViewID = request.ViewID,
            };
            // The stream inside the result is handed on unread.
            BasicStudioResponse<System.IO.Stream> basicres =
                ExecuteOperation<StudioOperationDownload3DViewStream, Download3DViewStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<System.IO.Stream>;
            // The operation's error code is reported first, with Stream.Null as the body.
            if (studioCode != 0)
            {
                SetHttpErrorCode(studioCode);
                return Stream.Null;
            }
            // A success code with no stream result becomes 99997 in the header.
            if (basicres == null)
            {
                SetHttpErrorCode(99997); //unknown error
                return Stream.Null;
            }
            // The code is 0 here; it is still written so the header is always set.
            SetHttpErrorCode(studioCode);
            return basicres.Value;
        }
        /// <summary> Gets the account information for the user. </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The account information..
        /// </returns>
        public GetAccountInfoResponse GetAccountInfo(GetAccountInfoRequest request)
        {
            int studioCode = 0;
            // Only the token is sent; the account is found from it.
            Mirilix.Studio.Data.GetAccountInfoRequest dreq = new Mirilix.Studio.Data.GetAccountInfoRequest()
            {
                UserToken = request.UserToken,
            };
            // The account information arrives as one XML string.
            BasicStudioResponse<string> basicres =
                ExecuteOperation<StudioOperationGetAccountInfo, Mirilix.Studio.Data.GetAccountInfoRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // The payload falls back to null on failure.
            return new GetAccountInfoResponse()
            {
                ErrorCode = studioCode,
                MirilixCollaborationResponseXml = basicres != null ? basicres.Value : null,
            };
        }
        /// <summary>
        /// Translate a studio response code to an error.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The error message. </returns>
        public GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request)
        {
            int studioCode = 0;
            // Two codes are involved: ErrorCodeToTranslate is the value being explained and
            // travels as the request's ErrorCode, while studioCode reports whether the translation
            // itself worked.
            var dreq = new Mirilix.Studio.Data.GetErrorMessageRequest()
            {
                UserToken = request.UserToken,
                ErrorCode = request.ErrorCodeToTranslate,
            };
            // The message comes back as a plain string.
            BasicStudioResponse<string> basicres =
                ExecuteOperation<StudioOperationGetErrorMessage, Mirilix.Studio.Data.GetErrorMessageRequest>(dreq, out studioCode)
                as BasicStudioResponse<string>;
            SetHttpErrorCode(studioCode);
            // ErrorMessage is null when no typed result arrives; ErrorCode here is the outcome of
            // this call, not the translated code.
            return new GetErrorMessageResponse() { ErrorCode = studioCode, ErrorMessage = basicres != null ? basicres.Value : null };
        }
        /// <summary>
        /// Uploads the project file.
        /// </summary>
        /// <param name="userToken"> The user token. </param>
        /// <param name="publicProjectID"> Identifier for the public project. </param>
        /// <param name="destinationFolderID"> Identifier for the destination folder. </param>
        /// <param name="fileName"> Filename of the file. </param>
        /// <param name="CRC"> The CRC. </param>
        /// <param name="comment"> The comment. </param>
        /// <param name="inputStream"> The input stream. </param>
        /// <returns> The project item identifier. </returns>
        public UploadProjectFileResponse UploadProjectFile(String userToken, String publicProjectID, int destinationFolderID, String fileName, int CRC, String comment, System.IO.Stream inputStream)
        {
            int studioCode = 0;
            // CRC is an int here, while the other stream uploads take it as a string; comment is
            // forwarded as given, and the stream is not read by this method.
            Mirilix.Studio.Data.UploadProjectFileStreamRequest dreq = new Mirilix.Studio.Data.UploadProjectFileStreamRequest()
            {
                UserToken = userToken,    
                PublicProjectID = publicProjectID,
                DestinationFolderID = destinationFolderID,
                InputStream = inputStream,
                FileName = fileName,
                CRC = CRC,
                Comment = comment,
            };
            // The new project item's identifier comes back as an int.
            BasicStudioResponse<int> basicres =
                ExecuteOperation<StudioOperationUploadProjectFileStream, Mirilix.Studio.Data.UploadProjectFileStreamRequest>(dreq, out studioCode)
                as BasicStudioResponse<int>;
            SetHttpErrorCode(studioCode);
            // ProjectItemID is -1 on failure or when no typed result arrives.
            return new UploadProjectFileResponse() { ErrorCode = studioCode, ProjectItemID = basicres != null ? basicres.Value : -1 };	
        }
        /// <summary>
        /// Finalizes session rollbacks.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The operation response. </returns>
        public FinalizeRollbackResponse FinalizeRollback(FinalizeRollbackRequest request)
        {
            int studioCode = 0;
            // Only the token and session ID are sent.
            Mirilix.Studio.Data.FinalizeRollbackRequest dreq = new Mirilix.Studio.Data.FinalizeRollbackRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // Finalizing yields only a studio code.
            ExecuteOperation<StudioOperationFinalizeRollback, Mirilix.Studio.Data.FinalizeRollbackRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new FinalizeRollbackResponse() { ErrorCode = studioCode };	
        }
        /// <summary>
        /// Emails a session invite.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The operation response. </returns>
        public InviteToSessionResponse InviteToSession(InviteToSessionRequest request)
        {
            int studioCode = 0;
            // The service field InviteMessage is sent as Message, and EmailList is forwarded as
            // one value for the operation to split or use.
            Mirilix.Studio.Data.InviteToSessionRequest dreq = new Mirilix.Studio.Data.InviteToSessionRequest()
            {
                UserToken = request.UserToken,
                EmailList = request.EmailList,
                Message = request.InviteMessage,
                PublicSessionID = request.PublicSessionID,
            };
            // Inviting returns only the code.
            ExecuteOperation<StudioOperationInviteToSession, Mirilix.Studio.Data.InviteToSessionRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new InviteToSessionResponse { ErrorCode = studioCode };
        }
        #endregion
        #region Account (Non-Web) Functions
        /// <summary>
        /// Sends a lost password email to the user.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The operation's response. </returns>
        public LostPasswordResponse LostPassword(LostPasswordRequest request)
        {
            int studioCode = 0;

            // No user token is sent, since the email alone identifies the account; the service
            // field UserEmail becomes Email.
            Mirilix.Studio.Data.LostPasswordRequest dreq = new Mirilix.Studio.Data.LostPasswordRequest()
            {
                Email = request.UserEmail,
            };
            // The operation's response object is discarded; only the code reaches the caller.
            ExecuteOperation<StudioOperationLostPassword, Mirilix.Studio.Data.LostPasswordRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new LostPasswordResponse() { ErrorCode = studioCode };
        }
        /// <summary>
        /// Changes the user's password.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ChangePasswordResponse ChangePassword(ChangePasswordRequest request)
        {
            int studioCode = 0;

            // The account is identified by email and old password rather than a token.
            Mirilix.Studio.Data.ChangePasswordRequest dreq = new Mirilix.Studio.Data.ChangePasswordRequest()
            {
                UserEmail = request.UserEmail,
                NewPassword = request.NewPassword,
                OldPassword = request.OldPassword,
            };
            // The change yields only a studio code.
            ExecuteOperation<StudioOperationChangePassword, Mirilix.Studio.Data.ChangePasswordRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ChangePasswordResponse() { ErrorCode = studioCode };	
        }
        /// <summary> Updates the account. </summary>
        /// <param name="request"> The request. </param>
        /// <returns>
        /// The operation result.
        /// </returns>
        public UpdateAccountResponse UpdateAccount(UpdateAccountRequest request)
        {
            int studioCode = 0;
            // The request is mapped to the web variant of the update, carrying the display name
            // and the email visibility flag.
            Mirilix.Studio.Data.UpdateAccountWebRequest dreq = new Mirilix.Studio.Data.UpdateAccountWebRequest()
            {
                UserToken = request.UserToken,
                DefaultName = request.DefaultName,
                ShowEmail = request.ShowEmail,
            };
            // The update returns only the code.
            ExecuteOperation<StudioOperationUpdateAccountWeb, Mirilix.Studio.Data.UpdateAccountWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateAccountResponse() { ErrorCode = studioCode };
        }
        /// <summary>
        /// Creates a Mirilix Collaboration Account.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The operation response. </returns>
        public CreateAccountResponse CreateAccount(CreateAccountRequest request)
        {
            int studioCode = 0;

            // No token is sent, because the account does not exist yet; all five profile fields
            // are forwarded unchanged.
            Mirilix.Studio.Data.CreateAccountRequest dreq = new Mirilix.Studio.Data.CreateAccountRequest()
            {
                DefaultName = request.DefaultName,
                Email = request.Email,
                Language = request.Language,
                Password = request.Password,
                ShowEmail = request.ShowEmail,
            };
            // Creation yields only the studio code, with no token, so a new account needs
            // GetUserToken before making further calls.
            ExecuteOperation<StudioOperationCreateAccount, Mirilix.Studio.Data.CreateAccountRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new CreateAccountResponse() { ErrorCode = studioCode };	
        }
        #endregion
        #region Session Management
        /// <summary>
        /// Creates a session.
        /// </summary>
        /// <param name="request"> . </param>
        /// <returns>
        /// The session data.
        /// </returns>
        public CreateSessionResponse CreateSession(CreateSessionRequest request)
        {
            int studioCode = 0;

            // The service field RestrictAttendees is sent as Type, while the other fields keep
            // their names.
            Mirilix.Studio.Data.CreateSessionWebRequest dreq = new Mirilix.Studio.Data.CreateSessionWebRequest()
            {
                UserToken = request.UserToken,
                Name = request.Name,
                Permission = request.Permission,
                Notification = request.Notification,
                Type = request.RestrictAttendees,
                Version = request.Version,
            };
            // The result is kept as a plain StudioResponse and checked with is below, rather than
            // cast up front with as.
            StudioResponse studioRes =
                ExecuteOperation<StudioOperationCreateSessionWeb, Mirilix.Studio.Data.CreateSessionWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            Mirilix.Studio.Data.SessionData sess = null;
            // Session data is taken only when the code is 0 and the result has the expected type;
            // otherwise Session stays null. Example: a nonzero code with a typed result still
            // returns Session null.
            if (studioCode == 0 && studioRes is BasicStudioResponse<Mirilix.Studio.Data.SessionData>)
            {
                sess = (studioRes as BasicStudioResponse<Mirilix.Studio.Data.SessionData>).Value;
            }
            return new CreateSessionResponse() { ErrorCode = studioCode, Session = sess };
        }
        /// <summary>
        /// Updates a session's features.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateSessionResponse UpdateSession(UpdateSessionRequest request)
        {
            int studioCode = 0;

            // Session name, permissions, attendee restriction and notification setting are all
            // sent together for the session given by PublicSessionID.
            Mirilix.Studio.Data.UpdateSessionWebRequest dreq = new Mirilix.Studio.Data.UpdateSessionWebRequest()
            {
                UserToken = request.UserToken,
                SessionPermissions = request.SessionPermissions,
                SessionName = request.SessionName,
                RestrictAttendees = request.RestrictAttendees,
                PublicSessionID = request.PublicSessionID,
                EmailNotifications = request.EmailNotifications,
            };
            // As in CreateSession, the raw response is checked by type below.
            StudioResponse sessRes =
                ExecuteOperation<StudioOperationUpdateSessionWeb, Mirilix.Studio.Data.UpdateSessionWebRequest>(dreq, out studioCode);

            SetHttpErrorCode(studioCode);
            Mirilix.Studio.Data.SessionData sess = null;
            // Updated session data is returned only on a zero code with a typed result; otherwise
            // Session is null.
            if (studioCode == 0 && sessRes is BasicStudioResponse<Mirilix.Studio.Data.SessionData>)
            {
                sess = (sessRes as BasicStudioResponse<Mirilix.Studio.Data.SessionData>).Value;
            }
            return new UpdateSessionResponse() { ErrorCode = studioCode, Session = sess };	
        }
        /// <summary> Exits a session. </summary>
        /// <param name="request"> Information describing the session.</param>
        public ExitSessionResponse ExitSession(ExitSessionRequest request)
        {
            int studioCode = 0;
            // Only the token and session ID are needed to leave a session.
            Mirilix.Studio.Data.ExitSessionWebRequest dreq = new Mirilix.Studio.Data.ExitSessionWebRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // Exiting returns only the studio code.
            ExecuteOperation<StudioOperationExitSessionWeb, Mirilix.Studio.Data.ExitSessionWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new ExitSessionResponse() { ErrorCode = studioCode };
        }
        /// <summary> Updates the attendee access. Must be the host to update others. </summary>
        /// <param name="request"> Information about the request. </param>
        /// <returns>
        /// Information about the session.
        /// </returns>
        public UpdateAttendeeAccessResponse UpdateAttendeeAccess(UpdateAttendeeAccessRequest request)
        {
            int studioCode = 0;

            // The attendee may be named by both email and user ID, and the service value is cast
            // to RestrictedUserStatus without any range check.
            Mirilix.Studio.Data.UpdateAttendeeAccessWebRequest dreq = new Mirilix.Studio.Data.UpdateAttendeeAccessWebRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                AttendeeEmail = request.AttendeeEmail,
                AttendeeUserID = request.AttendeeUserID,
                AttendeeAccess = (RestrictedUserStatus)request.AttendeeAccess,
            };
            // The access update yields only a studio code.
            ExecuteOperation<StudioOperationUpdateAttendeeAccessWeb, Mirilix.Studio.Data.UpdateAttendeeAccessWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new UpdateAttendeeAccessResponse() { ErrorCode = studioCode };	
        }
        /// <summary>
        /// Closes a session.
        /// </summary>
        /// <param name="request"> Information about the request. </param>
        /// <returns> Information about the session. </returns>
        public FinalizeSessionResponse FinalizeSession(FinalizeSessionRequest request)
        {
            int studioCode = 0;

            // Token and session ID are all that is needed to close the session.
            Mirilix.Studio.Data.FinalizeSessionWebRequest dreq = new Mirilix.Studio.Data.FinalizeSessionWebRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // Finalizing returns only the code.
            ExecuteOperation<StudioOperationFinalizeSessionWeb, Mirilix.Studio.Data.FinalizeSessionWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new FinalizeSessionResponse() { ErrorCode = studioCode };	
        }
        /// <summary>
        /// Sets the user's current session status.
        /// </summary>
        /// <param name="request">Information about the request.</param>
        /// <returns></returns>
        public SetStatusResponse SetStatus(SetStatusRequest request)
        {
            int studioCode = 0;
            // The service field StatusMessage is sent as AttendeeStatusMessage.
            Mirilix.Studio.Data.SetAttendeeStatusMessageWebRequest dreq = new Mirilix.Studio.Data.SetAttendeeStatusMessageWebRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                AttendeeStatusMessage = request.StatusMessage,
            };
            // Setting the status yields only a studio code.
            ExecuteOperation<StudioOperationSetAttendeeStatusMessageWeb, Mirilix.Studio.Data.SetAttendeeStatusMessageWebRequest>(dreq, out studioCode);
            SetHttpErrorCode(studioCode);
            return new SetStatusResponse() { ErrorCode = studioCode };	
        }
        /// <summary>
        /// Sends a chat message.
        /// </summary>
        /// <param name="request"> The request. </param>
        /// <returns> The result of the operation. </returns>
        public ChatResponse Chat(ChatRequest request)
        {
            int studioCode = 0;
            // Enum.Parse with ignoreCase true accepts the ChatType name in any letter case, and
            // the parsed value is converted to the data-layer enum. A text that matches no name
            // makes Enum.Parse throw before any operation runs or any header is set.
            Mirilix.Studio.Data.ChatWebRequest dreq = new Mirilix.Studio.Data.ChatWebRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
                ChatMessage = request.ChatMessage,
                ChatType = (Mirilix.Studio.Data.ChatTypeEnum)Enum.Parse(typeof(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum), request.ChatType, true),
                DocumentID = request.DocumentID,
                MarkupIDs = request.markupIDs,
                PagePosition = request.PagePosition,
                ThreeDPosition = request.ThreeDPosition,
            };
            // The operation answers with a chat result that carries identifier, duplicate flag,
            // icon type and time stamp.
            BasicStudioResponse<Mirilix.Studio.Data.ChatResponse> basicres =
                ExecuteOperation<StudioOperationChatWeb, Mirilix.Studio.Data.ChatWebRequest>(dreq, out studioCode)
                as BasicStudioResponse<Mirilix.Studio.Data.ChatResponse>;
            SetHttpErrorCode(studioCode);
            // ErrorCode is set first; the chat fields are filled in only when a typed result
            // arrived.
            ChatResponse r = new ChatResponse()
            {
                ErrorCode = studioCode,
            };
            // Without a typed result, ChatID, Duplicate, IconType and TimeStamp keep their default
            // values.
            if (basicres != null)
            {
                r.ChatID = basicres.Value.ChatID;
                r.Duplicate = basicres.Value.Duplicate;
                r.IconType = basicres.Value.IconType;
                r.TimeStamp = basicres.Value.TimeStamp;
            }
            return r;
        }
        /// <summary>
        /// Follows the person who is presenting in the given session.
        /// </summary>
        /// <param name="request"> Description of the request. </param>
        /// <returns> The result of the operation. </returns>
        public FollowMeResponse FollowMe(FollowMeRequest request)
        {
            int studioCode = 0;

            // Token and session ID are copied into a fresh instance of the same request type
            // rather than passing the incoming object on.
            FollowMeRequest dreq = new FollowMeRequest()
            {
                UserToken = request.UserToken,
                PublicSessionID = request.PublicSessionID,
            };
            // The same request type is used for the service contract and the operation here,
            // unlike most methods, which map to a Mirilix.Studio.Data type.
            ExecuteOperation<StudioOperationFollowMeWeb, FollowMeRequest>(dreq, out studioCode);
            // Following yields only a studio code.
            SetHttpErrorCode(studioCode);
            return new FollowMeResponse() { ErrorCode = studioCode };	
        }
        #endregion
        #region HTML External Links / Publishing
        /// <summary>
        /// Gets share links.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetShareLinksResponse GetShareLinks(GetShareLinksRequest request)
        {
            int studioCode = 0;

            // The data-layer type name ends in Requests; it carries only the project ID and token.
            var req = new Mirilix.Studio.Data.GetShareLinksRequests() {
                PublicProjectID = request.PublicProjectID,
                UserToken = request.UserToken,
            };
            // The links are expected as a list of share-link results.
            var links = ExecuteOperation<StudioOperationGetShareLinks, Mirilix.Studio.Data.GetShareLinksRequests>(req, out studioCode)
                as BasicStudioResponse<List<Mirilix.Studio.Data.ShareLinkResponse>>;
            SetHttpErrorCode(studioCode);

            // Links is null, not an empty list, when no typed result arrives, which is unlike
            // GetAlerts.
            return new GetShareLinksResponse() { Links = links != null ? links.Value : null, ErrorCode = studioCode };
        }

        /// <summary>
        /// Gets public share link.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetPublicShareLinkResponse GetShareLinkPublic(GetShareLinkPublicRequest request)
        {
            int studioCode = 0;

            // No user token is sent; the link ID and password alone decide access.
            var req = new Mirilix.Studio.Data.GetShareLinkPublicRequest()
            {
                LinkID = request.LinkID,
                Password = request.Password,
            };
            // The result is a single public link description.
            var link = ExecuteOperation<StudioOperationGetShareLinkPublic, Mirilix.Studio.Data.GetShareLinkPublicRequest>(req, out studioCode)
                as BasicStudioResponse<Mirilix.Studio.Data.PublicShareLinkResponse>;
            SetHttpErrorCode(studioCode);

            // Link is null when access fails or no typed result arrives.
            return new GetPublicShareLinkResponse() { Link = link != null ? link.Value : null, ErrorCode = studioCode };
        }

        /// <summary>
        /// Creates share link.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CreateShareLinkResponse CreateShareLink(CreateShareLinkRequest request)
        {
            int studioCode = 0;

            // The password and its protected flag are forwarded separately, along with the expiry;
            // this method does not check them against each other.
            Mirilix.Studio.Data.CreateShareLinkRequest req = new Mirilix.Studio.Data.CreateShareLinkRequest()
            {
                UserToken = request.UserToken,
                PublicProjectID = request.PublicProjectID,
                ProjectItemID = request.ProjectItemID,
                PasswordProtected = request.PasswordProtected,
                Password = request.Password,
                Expires = request.Expires,
            };
            // The created link comes back as a share-link result.
            var link = ExecuteOperation<StudioOperationCreateShareLink, Mirilix.Studio.Data.CreateShareLinkRequest>(req, out studioCode)
                as BasicStudioResponse<Mirilix.Studio.Data.ShareLinkResponse>;
            SetHttpErrorCode(studioCode);

            // Link is null on failure or when no typed result arrives.
            return new CreateShareLinkResponse() { Link = link != null ? link.Value : null, ErrorCode = studioCode };
        }

        /// <summary>
        /// Updates share link.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public UpdateShareLinkResponse UpdateShareLink(UpdateShareLinkRequest request)
        {
            int studioCode = 0;

            // SharedItemID selects the link, and Enabled and Hidden are forwarded as given.
            Mirilix.Studio.Data.UpdateShareLinkRequest req = new Mirilix.Studio.Data.UpdateShareLinkRequest()
            {
                UserToken = request.UserToken,
                SharedItemID = request.SharedItemID,
                Enabled = request.Enabled,
                Hidden = request.Hidden,
            };
            // The updated link is returned by the operation.
            var link = ExecuteOperation<StudioOperationUpdateShareLink, Mirilix.Studio.Data.UpdateShareLinkRequest>(req, out studioCode)
                as BasicStudioResponse<Mirilix.Studio.Data.ShareLinkResponse>;
            SetHttpErrorCode(studioCode);

            // Link falls back to null when no typed result arrives.
            return new UpdateShareLinkResponse() { Link = link != null ? link.Value : null, ErrorCode = studioCode };
        }
        #endregion
        #region Private
        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <typeparam name="T">Type of the template.</typeparam>
        /// <typeparam name="V">Request type.</typeparam>
        /// <param name="request">The request.</param>
        /// <param name="studioCode">OUTPUT: The studio code.</param>
        /// <param name="optionalArgs">Optional, pass in arguments.</param>
        /// <returns></returns>
        static private StudioResponse ExecuteOperation<T, V>(V request, out int studioCode, params object[] optionalArgs)
            where T : class, IStudioOperation, IDisposable
        {
            // Forwards to StudioUtilities so every call site can use the short name. Because T is
            // passed on, these constraints must cover whatever StudioUtilities.ExecuteOperation
            // requires, and optionalArgs goes on as the same array.
            return StudioUtilities.ExecuteOperation<T, V>(request, out studioCode, optionalArgs);
        }        
        /// <summary>
        /// Sets the http error code.
        /// </summary>
        /// <param name="studioCode">The studio code to return.</param>        
        static private void SetHttpErrorCode(Int32 studioCode)
        {
            // WebOperationContext.Current is set only while a WCF web request is being processed,
            // so this method, and every public method that calls it, depends on running inside
            // one.
            NameValueCollection outgoingHeaders = WebOperationContext.Current.OutgoingResponse.Headers;
            // The code is written as decimal text under the header named by Headers.ErrorCode,
            // replacing any earlier value; for example 0 becomes "0" and the download fallback
            // becomes "99997".
            outgoingHeaders[Headers.ErrorCode] = studioCode.ToString();
        } 
        #endregion
    }
}
