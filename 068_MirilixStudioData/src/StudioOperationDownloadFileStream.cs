/*
 * Serves a whole document file as one stream, and only to version 2 clients. Execute checks the
 * user agent, then StartFileDownload resolves the acting user from the token, loads the document
 * with its session and checks the user's access to that session. It then wraps the blob in a
 * DownloadChunkTransfer whose content stream becomes the response. Unlike the chunked start, no
 * transfer key goes back to the client.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using System.IO;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to download a document file as a stream.
    /// </summary>
    public class DownloadFileStreamRequest
    {
        /// <summary>
        /// provided by the auth service to pipe download file requests through
        /// </summary>
        public string UserToken { get; set; }
        public int DocumentID { get; set; }
    }

    public class StudioOperationDownloadFileStream : AStudioOperationSession<DownloadFileStreamRequest>
    {
        public StudioOperationDownloadFileStream(StudioOperationParams<DownloadFileStreamRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<System.IO.Stream>(StartFileDownload());
        }

        /// <summary>
        /// Begin file download.
        /// </summary>
        /// <returns>Returns a stream with the document content</returns>
        private Stream StartFileDownload()
        {
            // validate
            User actingUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity,
                ClientStudioVersion);

            // Session is included because the access check below reads doc.Session; an unknown ID
            // gives null and the no-document error.
            Document doc = DbContext.Documents.Include("Session").Include("Type.Type")
                .Where(d => d.DocumentID == Request.DocumentID).FirstOrDefault();
            if (doc == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);
            }

            if (!StudioUtilities.UserHasAccessToSession(DbContext, actingUser, doc.Session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            return GetDocumentAsMemoryStream(doc.Blob);
        }

        private Stream GetDocumentAsMemoryStream(byte[] blob)
        {
            DownloadChunkTransfer transfer = new DownloadChunkTransfer(blob);
            Stream contentStream = transfer.GetContentStream();
            // The transfer and stream are registered for cleanup after the request completes
            // rather than disposed here, because the caller still reads the returned stream after
            // Execute ends.
            CleanupOnRequestCompleted(transfer, contentStream);
            return contentStream;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Only version 2 clients pass here, while the chunked operations also admit version 1.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
