/*
 * Adds one chunk of content to a chunked markup resource upload, identified by the key returned
 * when the upload was started. The request carries only that key and the bytes, with no chunk
 * index or offset. As with cancel, no user or session lookup is made and the response is null.
 */
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupResourceChunkRequest
    {
        public string UploadKey { get; set; }
        public byte[] Blob { get; set; }
    }

    public class StudioOperationUploadMarkupResourceChunk : AStudioOperation<UploadMarkupResourceChunkRequest>
    {
        public StudioOperationUploadMarkupResourceChunk(StudioOperationParams<UploadMarkupResourceChunkRequest> opParams) : base(opParams) { } 

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            _Execute();

            return null;
        }

        private void _Execute()
        {
            // A new UploadChunkTransfer object is made on each request; the key is the only thing
            // tying this chunk to the earlier start request.
            var transfer = new UploadChunkTransfer(Request.UploadKey);
            transfer.AppendChunk(Request.Blob);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
