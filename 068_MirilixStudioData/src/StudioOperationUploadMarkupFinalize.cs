/*
 * Completes a chunked markup upload. After the client-version gate, it reads the bytes collected
 * under the upload key and the start request stored with them as metadata. It resolves the user,
 * session and document from that stored request, then hands a rebuilt full upload request to the
 * shared markup upload worker. The stored markup's ID and sort key are returned, and the
 * transfer's cache is wiped in a finally block whether or not any step throws.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupFinalizeRequest
    {
        public string UploadKey { get; set; }
    }

    public class UploadMarkupFinalizeResponse : StudioResponse
    {
        /// <summary>
        /// Both values are copied from the Markup the worker returns, not from the values stashed
        /// when the upload started.
        /// </summary>
        public int MarkupID { get; set; }
        public double SortKey { get; set; }
    }

    public class StudioOperationUploadMarkupFinalize : AStudioOperation<UploadMarkupFinalizeRequest>
    {
        public StudioOperationUploadMarkupFinalize( StudioOperationParams<UploadMarkupFinalizeRequest> opParams )
            : base( opParams )
        {
        }

        public override StudioResponse Execute()
        {
            if (!(ValidateClientCompatibility(UserAgent)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // Unlike the chunk and cancel operations, which return null, this one wraps its result
            // in a BasicStudioResponse.
            return new BasicStudioResponse<UploadMarkupFinalizeResponse>( FinalizeMarkupUpload() );
        }

        private UploadMarkupFinalizeResponse FinalizeMarkupUpload()
        {
            // Creating this instance of UploadChunkTransfer verifies the validity of the UploadKey thereby proving they are not 
            // passing some malicious path that may give them access to other random files
            UploadChunkTransfer uploadTransfer = new UploadChunkTransfer( Request.UploadKey );

            try
            {
                // The bytes come from the transfer's stored content, since the finalize request
                // carries only the key.
                byte[] markupBlob = uploadTransfer.GetContent();

                // Every field except Blob is taken from this stashed start request, so user,
                // session and document are those given when the upload began.
                UploadMarkupStartRequest stashedMarkupRequest = uploadTransfer.GetMetadata<UploadMarkupStartRequest>();

                // These lookups sit inside the try, so a failure here still reaches the finally
                // and wipes the cache.
                User user = StudioUtilities.GetUser( DbContext, stashedMarkupRequest.UserToken, Identity, ClientStudioVersion );
                Session session = StudioUtilities.GetSession( DbContext, stashedMarkupRequest.PublicSessionID );
                Document document = StudioUtilities.GetSessionDocument( DbContext, session, stashedMarkupRequest.DocumentID );
                UploadMarkupRequest request = new UploadMarkupRequest
                                              {
                                                  UserToken = stashedMarkupRequest.UserToken,
                                                  PublicSessionID = stashedMarkupRequest.PublicSessionID,
                                                  DocumentID = stashedMarkupRequest.DocumentID,
                                                  Blob = markupBlob,
                                                  PageNumber = stashedMarkupRequest.PageNumber,
                                                  Size = stashedMarkupRequest.Size,
                                                  CRC = stashedMarkupRequest.CRC,
                                                  Type = stashedMarkupRequest.Type,
                                                  MarkupID = stashedMarkupRequest.MarkupID,
                                                  SortKey = stashedMarkupRequest.SortKey,
                                                  IconType = stashedMarkupRequest.IconType,
                                              };

                // Rebuilding an UploadMarkupRequest lets the chunked path reuse the worker from
                // StudioOperationUploadMarkup.
                Markup markup = StudioOperationUploadMarkup.UploadMarkupWorker( request, user, session, document, DbContext, NotificationPublisher );

                UploadMarkupFinalizeResponse response = new UploadMarkupFinalizeResponse();
                response.MarkupID = markup.MarkupID;
                response.SortKey = markup.SortKey;

                return response;
            }
            finally
            {
                // Regardless of the result, always wipe out any temporary cached state no matter what happens
                uploadTransfer.WipeCache();
            }
        }

        /// <summary>
        /// Uses the same version 1 and 2 gateway as the chunk and cancel operations, and Execute
        /// throws ERROR_C_INCOMPATIBLE_CLIENT when it fails.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
