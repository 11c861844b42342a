/*
 * Abandons a chunked markup resource upload by taking the key returned when the upload started and
 * asking the transfer for that key to wipe its cache. After the client-compatibility check, no
 * user or session lookup is made, and the response is null.
 */
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupResourceCancelRequest
    {
        public string UploadKey { get; set; }
    }

    public class StudioOperationUploadMarkupResourceCancel : AStudioOperation<UploadMarkupResourceCancelRequest>
    {
        public StudioOperationUploadMarkupResourceCancel(StudioOperationParams<UploadMarkupResourceCancelRequest> opParams) : base(opParams) { } 

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            _Execute();

            return null;
        }

        private void _Execute()
        {
            // The transfer is located by the key alone.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            transfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
