using System;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities;
using System.ServiceModel.Web;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for confirming a cloud-storage check-in; the client sends CRC and size but no
    /// content.
    /// </summary>
    public class ConfirmS3CheckinProjectFileRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
        public string Comment { get; set; }
    }

    //For the new content acquisition flow, ProjectItemS3Content is used to pass content, which requires the S3Content to be uploaded to S3 prior to sending the confirm.
    //Combining the entity and call together gives us atomicity of operations as well as a return IP, so we can return a result or whole entity if necessary.
    public class StudioOperationConfirmS3CheckinProjectFile : AStudioOperation<ConfirmS3CheckinProjectFileRequest>
    {
        ProjectPermissionType[] projectPermissions;

        public StudioOperationConfirmS3CheckinProjectFile(StudioOperationParams<ConfirmS3CheckinProjectFileRequest> opParams, ProjectPermissionType[] projectPermissions)
            : base(opParams)
        {
            this.projectPermissions = projectPermissions;
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // This call always throws NotSupportedException, so the null return is never reached.
            puddle_CheckInProjectItem();
            return null;
        }

        /*This operation is currently not supported.*/

        private void puddle_CheckInProjectItem()
        {
            // The permission set stored by the constructor is never read while this throws.
            throw new System.NotSupportedException();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
