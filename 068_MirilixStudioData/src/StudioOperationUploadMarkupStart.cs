/*
 * Begins a chunked markup upload: after the user has access to the session, it stores every
 * request parameter in a new UploadChunkTransfer and returns that transfer's key as a string.
 * Later chunk calls are expected to present that key. Unlike the stream operations, this one also
 * accepts Version1 clients.
 */
#region

using System;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

#endregion

namespace Mirilix.Studio.Data {
    public class UploadMarkupStartRequest {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int PageNumber { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }

        public string Type { get; set; }

        public int MarkupID { get; set; }

        public double? SortKey { get; set; }

        public string IconType { get; set; }
    }

    public class StudioOperationUploadMarkupStart : AStudioOperation<UploadMarkupStartRequest> {
        public StudioOperationUploadMarkupStart(StudioOperationParams<UploadMarkupStartRequest> opParams) : base(opParams) {
        }

        public override StudioResponse Execute() {
            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The response body is the transfer key string produced by the worker.
            return new BasicStudioResponse<string>(remarkerAndUploadStart());
        }

        private String remarkerAndUploadStart() {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // The transfer is created only after the permission check, so no key is issued to a
            // user without access to the session.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session)) {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            //Store all of the request parameters into a UploadChunkTransfer
            //Return the transferkey
            UploadChunkTransfer xfer = new UploadChunkTransfer(Request);

            return xfer.TransferKey;
        }

        public override Boolean ValidateClientCompatibility(String userAgent) {
            // Version1 clients are allowed here, whereas the single-request stream operations
            // accept only Version2.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    } //End of Class
}
