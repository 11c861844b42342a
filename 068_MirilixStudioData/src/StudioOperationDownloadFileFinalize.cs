/*
 * Ends a chunked file download: after the client-version gate passes, a DownloadChunkTransfer is
 * built from the client's download key and its cache is wiped. Execute returns null, so no
 * response body is produced.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Finish download file transfer and clean up cache.
    /// </summary>
    public class StudioOperationDownloadFileFinalize : AStudioOperation<DownloadFileFinalizeRequest>
    {
        public StudioOperationDownloadFileFinalize(StudioOperationParams<DownloadFileFinalizeRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            FinalizeFileDownload();
            return null;
        }

        private void FinalizeFileDownload()
        {
            // The key is the TransferKey handed out by the start operation, so this reaches the
            // content that start call cached.
            DownloadChunkTransfer transfer = new DownloadChunkTransfer(Request.DownloadKey);
            transfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
