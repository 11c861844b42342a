using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to begin downloading a document file, returns a token is requried to perform the
    /// chunked download.
    /// </summary>
    public class DownloadFileStartRequest
    {
        /// <summary>
        /// provided by the auth service to pipe download file requests through
        /// </summary>
        public string UserToken { get; set; }  
        public int DocumentID { get; set; }
    }


    /// <summary>
    /// This is the first step of a chunked document download: validate, then hand back a transfer
    /// key for the chunk and finalize operations.
    /// </summary>
    public class StudioOperationDownloadFileStart : AStudioOperation<DownloadFileStartRequest>
    {
        public StudioOperationDownloadFileStart(StudioOperationParams<DownloadFileStartRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }
            return new BasicStudioResponse<string>(StartFileDownload());
        }

        /// <summary>
        /// Begin file download.
        /// </summary>
        /// <returns>Returns a transfer key to use for chunk file transfer operations</returns>
        private string StartFileDownload()
        {
            // validate
            User actingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // The Session include is needed because the access check below reads doc.Session.
            // FirstOrDefault turns an unknown ID into null rather than an exception.
            Document doc = DbContext.Documents.Include("Session").Include("Type.Type")
                .Where(d => d.DocumentID == Request.DocumentID).FirstOrDefault();
            if (doc == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);
            }

            // Access is granted per session, not per document. Any user with access to the
            // document's session may start a download.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, actingUser, doc.Session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // create download transfer
            DownloadChunkTransfer dct = new DownloadChunkTransfer(doc.Blob);
            // Only the key leaves the server. The blob stays with the transfer, and later chunk
            // requests name it by this key.
            return dct.TransferKey;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
