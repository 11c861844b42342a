using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;


namespace Mirilix.Studio.Data
{
    public class UploadMarkupChunkRequest
    {
        public string UploadKey { get; set; }
        public byte[] Blob { get; set; }
    }

    public class StudioOperationUploadMarkupChunk : AStudioOperation<UploadMarkupChunkRequest>
    {
        public StudioOperationUploadMarkupChunk( StudioOperationParams<UploadMarkupChunkRequest> opParams )
            : base( opParams )
        {
        }

        public override StudioResponse Execute()
        {
            if (!(ValidateClientCompatibility(UserAgent)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UploadMarkupChunk();
            return null;
        }

        private void UploadMarkupChunk()
        {
            // Creating this instance of UploadChunkTransfer verifies the validity of the UploadKey thereby proving they are not 
            // passing some malicious path that may give them access to other random files
            UploadChunkTransfer uploadTransfer = new UploadChunkTransfer( Request.UploadKey );

            uploadTransfer.AppendChunk(Request.Blob);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
