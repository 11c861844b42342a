/*
 * Defines the request that names one revision of a project item and the operation that handles it.
 * Execute first checks the caller's user agent against a gateway that admits only version 2
 * clients, then wraps the result of DoExecute in a BasicStudioResponse.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    public class DownloadS3ProjectFileVersionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int RevisionID { get; set; }
    }
    public class StudioOperationDownloadS3ProjectFileVersion : AStudioOperation<DownloadS3ProjectFileVersionRequest>
    {
        public StudioOperationDownloadS3ProjectFileVersion(StudioOperationParams<DownloadS3ProjectFileVersionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // The compatibility check comes before any other work, so an incompatible client gets
            // ERROR_C_INCOMPATIBLE_CLIENT and DoExecute is never reached.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<MirilixCollaborationResponse>(DoExecute());
        }

        private MirilixCollaborationResponse DoExecute()
        {
            throw new System.NotSupportedException();
        }
        

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Uses Version2Compatible, which is narrower than the Version1And2Compatible gateway
            // that the other operations here use.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
