/*
 * Returns a project file revision as a stream in the response, rather than as a byte array or a
 * transfer key. After the cloud server and Version2 client checks, it resolves the user from the
 * token and loads the revision blob for that user, project, item and revision. It wraps the blob
 * in a DownloadChunkTransfer and takes its content stream. Both the transfer and the stream are
 * registered with CleanupOnRequestCompleted before the stream is returned.
 */
using System.IO;
using System.Web;
using Mirilix.Studio;
using Mirilix.Studio.Data.EntityModel;
using System.Data.SqlClient;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionStreamRequest
    {
        public string UserToken;
        public string PublicProjectID;
        public int ProjectItemID;
        public int RevisionID;
    }

    public partial class StudioOperationDownloadProjectFileVersionStream : AStudioOperation<DownloadProjectFileVersionStreamRequest>
    {
        public StudioOperationDownloadProjectFileVersionStream(StudioOperationParams<DownloadProjectFileVersionStreamRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Runs before any user or blob lookup, and failure is reported as 99995.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }
            return new BasicStudioResponse<Stream>(PerformOperation());
        }

        /// <summary>
        /// Same rule as the start and fetch operations: the cloud server check must pass, and the
        /// client must pass the Version2 gateway.
        /// </summary>
        /// <summary>
        /// The revision as a stream, its transfer cleaned up when the request completes.
        /// </summary>
        private Stream PerformOperation()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var blob = StudioUtilities.GetProjectFileRevisionBlob(DbContext, user, Request.PublicProjectID, Request.ProjectItemID, Request.RevisionID);
            var transfer = new Mirilix.Studio.Data.Core.DownloadChunkTransfer(blob);
            Stream contentStream = transfer.GetContentStream();
            // The stream must stay open for the response to read it, so the transfer and stream
            // are handed to cleanup at request completion instead of being disposed here, which
            // would cut off the read.
            CleanupOnRequestCompleted(transfer, contentStream);
            return contentStream;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return ValidateCloudServerCompatibility() && BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
