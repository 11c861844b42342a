using System;
using System.Data.Entity;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Utilities;
using System.ServiceModel.Web;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for confirming that a new project file was uploaded to cloud storage.
    /// </summary>
    public class ConfirmS3AddProjectFileRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }

        public string Comment { get; set; }
    }

    //For the new content acquisition flow, ProjectItemS3Content is used to pass content, which requires the S3Content to be uploaded to S3 prior to sending the confirm.
    //Combining the entity and call together gives us atomicity of operations as well as a return IP, so we can return a result or whole entity if necessary.
    public class StudioOperationConfirmS3AddProjectFile : AStudioOperation<ConfirmS3AddProjectFileRequest>
    {
        public StudioOperationConfirmS3AddProjectFile(StudioOperationParams<ConfirmS3AddProjectFileRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // This call always throws NotSupportedException, so the null return is never reached.
            puddle_AddProjectFile();
            return null;
        }

        /*This operation is currently not supported.*/

        private void puddle_AddProjectFile()
        {
            // The compatibility check still runs first, so old clients get CLIENT_INCOMPATIBLE,
            // not this error.
            throw new System.NotSupportedException();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
