/*
 * Ends a chunked markup resource download. After the user agent passes the version 1 and 2 gate, a
 * transfer is rebuilt from the client's download key and its cache is wiped. The operation answers
 * with null instead of a response object.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Finish download file transfer for markup resource and clean up cache.
    /// </summary>
    public class DownloadMarkupResourceFinalizeRequest
    {
        public string DownloadKey { get; set; }
    }

    public class StudioOperationDownloadMarkupResourceFinalize : AStudioOperation<DownloadMarkupResourceFinalizeRequest>
    {
        public StudioOperationDownloadMarkupResourceFinalize(StudioOperationParams<DownloadMarkupResourceFinalizeRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            FinalizeMarkupResourceDownload();
            return null;
        }

        private void FinalizeMarkupResourceDownload()
        {
            // The key should be the TransferKey from the resource start operation, and the chunk
            // reads for it are expected to be done before this wipe.
            DownloadChunkTransfer transfer = new DownloadChunkTransfer(Request.DownloadKey);
            transfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
