/*
 * Begins a chunked download of a project file revision, and the response is the transfer's key
 * rather than the file's bytes. After the cloud server check and the Version2 client gateway pass,
 * it resolves the user from the token and requires the revision to be the item's newest history
 * entry. It then loads that revision's blob for the user, project and item and wraps it in a
 * DownloadChunkTransfer, whose TransferKey is returned.
 */
using System.Linq;
using Mirilix.Studio;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionStartRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int RevisionID { get; set; }
    }

    public partial class StudioOperationDownloadProjectFileVersionStart : AStudioOperation<DownloadProjectFileVersionStartRequest>
    {
        public StudioOperationDownloadProjectFileVersionStart(StudioOperationParams<DownloadProjectFileVersionStartRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(base.UserAgent))
            {
                throw new StudioException(99995);
            }
            return new BasicStudioResponse<string>(GetPublicPath());
        }
        
        /// <summary>
        /// Starts a chunked download of the revision; only the transfer's key leaves the server.
        /// </summary>
        private string GetPublicPath()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            ValidateRequest();
            // The blob is read only after the latest-revision check has passed, so a stale
            // revision never reaches the transfer.
            var blob = StudioUtilities.GetProjectFileRevisionBlob(DbContext, user, Request.PublicProjectID, Request.ProjectItemID, Request.RevisionID);
            return new Mirilix.Studio.Data.Core.DownloadChunkTransfer(blob).TransferKey;
        }

        private void ValidateRequest()
        {
            // Reads only the first flag of the item's histories taken newest first, so only the
            // latest revision passes. For revisions 3 and 7, RevisionID 7 succeeds, while 3 throws
            // 22002, as does an item with no history.
            if (!DbContext.ProjectItemHistories.OrderByDescending(h => h.ProjectItemHistoryID).Select(h => new { history = h, latest = h.ProjectItemID == Request.ProjectItemID && h.ProjectItemHistoryID == Request.RevisionID }).Where(x => x.history.ProjectItemID == Request.ProjectItemID).Select(h => h.latest).FirstOrDefault())
            {
                throw new StudioException(22002);
            }
        }
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return ValidateCloudServerCompatibility() && BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
