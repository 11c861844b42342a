using System;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Operation that begins a cloud add of a new project file. Like its confirm and abort steps,
    /// this server does not support the cloud add: every begin is answered with
    /// NotSupportedException.
    /// </summary>
    public class StudioOperationBeginS3AddProjectFile : AStudioOperation<BeginS3AddProjectFileRequest>
    {
        public StudioOperationBeginS3AddProjectFile(StudioOperationParams<BeginS3AddProjectFileRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Incompatible clients get CLIENT_INCOMPATIBLE before the unsupported answer.
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BeginAddProjectFile());
        }

        private ResponseObjects.MirilixCollaborationResponse BeginAddProjectFile()
        {
            throw new NotSupportedException();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
