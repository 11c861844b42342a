/*
 * Closes a chunked markup download. Once the client-version gate passes, the transfer named by the
 * download key has its cache wiped, ending the start, chunk, finalize sequence. Execute returns
 * null, so no response body is produced.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Finish download markup transfer and clean up cache.
    /// </summary>
    public class DownloadMarkupFinalizeRequest
    {
        public string DownloadKey { get; set; }
    }

    public class StudioOperationDownloadMarkupFinalize : AStudioOperation<DownloadMarkupFinalizeRequest>
    {
        public StudioOperationDownloadMarkupFinalize(StudioOperationParams<DownloadMarkupFinalizeRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            FinalizeMarkupDownload();
            return null;
        }

        private void FinalizeMarkupDownload()
        {
            // Rebuilding the transfer from the key reaches the content cached by the start call,
            // the same way each chunk request does.
            DownloadChunkTransfer transfer = new DownloadChunkTransfer(Request.DownloadKey);
            transfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
