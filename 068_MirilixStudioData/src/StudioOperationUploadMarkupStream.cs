/*
 * Receives a whole markup as a request stream, buffers it through an UploadChunkTransfer in chunks
 * of up to 4096 bytes, and then hands the assembled bytes to
 * StudioOperationUploadMarkup.UploadMarkupWorker, the shared markup upload logic. The user,
 * session and session document are resolved and access is checked before any reading starts. The
 * saved markup's id and sort key are returned, and the transfer cache is wiped in a finally block
 * whatever the outcome.
 */
#region

using System;
using System.IO;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

#endregion

namespace Mirilix.Studio.Data {
    public class UploadMarkupStreamRequest {

        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int PageNumber { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }

        public string Type { get; set; }

        public Stream InputStream { get; set; }
    }


    /// <summary>
    /// Metadata passed to UploadChunkTransfer; it keeps the client's token and public session id as
    /// strings rather than resolved numeric ids.
    /// </summary>
    public class UploadMarkupStreamRequestXml {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int PageNumber { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }

        public string Type { get; set; }
    }

    /// <summary>
    /// Carries the markup id and sort key of the markup saved by the shared upload worker back to
    /// the client.
    /// </summary>
    public class UploadMarkupStreamResponse : StudioResponse {
        public double SortKey { get; set; }

        public int MarkupID { get; set; }
    }

    public class StudioOperationUploadMarkupStream : AStudioOperation<UploadMarkupStreamRequest> {
        /// <summary>
        /// Size of the reusable read buffer and the largest chunk ever appended.
        /// </summary>
        public const int MaximumChunkSizeInBytes = 4096;

        public StudioOperationUploadMarkupStream(StudioOperationParams<UploadMarkupStreamRequest> opParams) : base(opParams) {
        }

        public override StudioResponse Execute() {
            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<UploadMarkupStreamResponse>(uploadMarkupStreamWorker());
        }

        private UploadMarkupStreamResponse uploadMarkupStreamWorker() {
            //Need the document, session, and user
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            // The document is looked up through the session before the access check, so a document
            // outside this session fails at this call.
            var document = StudioUtilities.GetSessionDocument(DbContext, session, Request.DocumentID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session)) {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }


            UploadMarkupStreamRequestXml requestXml = new UploadMarkupStreamRequestXml {
                CRC = Request.CRC,
                DocumentID = Request.DocumentID,
                MarkupID = Request.MarkupID,
                PageNumber = Request.PageNumber,
                PublicSessionID = Request.PublicSessionID,
                Size = Request.Size,
                Type = Request.Type,
                UserToken = Request.UserToken
            };

            UploadChunkTransfer utils = new UploadChunkTransfer(requestXml);

            try {
                byte[] buffer = new byte[MaximumChunkSizeInBytes];

                int bytesRead;
                // Read may return fewer than 4096 bytes and returns 0 only at end of stream; each
                // chunk is copied to an exactly sized array because the shared buffer is
                // overwritten on the next pass.
                while ((bytesRead = Request.InputStream.Read(buffer, 0, MaximumChunkSizeInBytes)) != 0) {
                    byte[] temp = new byte[bytesRead];
                    System.Buffer.BlockCopy(buffer, 0, temp, 0, bytesRead);

                    utils.AppendChunk(temp);
                }

                byte[] blob = utils.GetContent();

                // SortKey and IconType are passed as null, since this request type carries
                // neither.
                UploadMarkupRequest umr = new UploadMarkupRequest() {
                    UserToken = Request.UserToken,
                    PublicSessionID = Request.PublicSessionID,
                    DocumentID = Request.DocumentID,
                    Blob = blob,
                    PageNumber = Request.PageNumber,
                    Size = Request.Size,
                    CRC = Request.CRC,
                    Type = Request.Type,
                    MarkupID = Request.MarkupID,
                    SortKey = null,
                    IconType = null
                };
                // The already-resolved user, session and document are passed in, so the shared
                // worker does not repeat those lookups.
                Markup workingMarkup = StudioOperationUploadMarkup.UploadMarkupWorker(umr, user, session, document, DbContext, NotificationPublisher);

                UploadMarkupStreamResponse response = new UploadMarkupStreamResponse();
                response.MarkupID = workingMarkup.MarkupID;
                // The sort key comes from the saved markup, not the request.
                response.SortKey = workingMarkup.SortKey;

                return response;
            }
            finally {
                // Releases the cached chunks after a successful return or an exception.
                utils.WipeCache();
            }
        }

        public override Boolean ValidateClientCompatibility(String userAgent) {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    } //End of Class
}
