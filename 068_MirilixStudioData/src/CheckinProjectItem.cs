using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using System.Web;
using System.Security.Cryptography;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for checking a locked project file back in with its content, CRC and a comment.
    /// </summary>
    public class CheckinProjectItemRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
        public byte[] Blob { get; set; }
        public int CRC { get; set; }
        public string Comment { get; set; }
    }

    public partial class StudioOperationCheckinProjectItem : AStudioOperation<CheckinProjectItemRequest>
    {
        /// <summary>
        /// Permission set handed in by the caller; this partial class does not read it itself.
        /// </summary>
        ProjectPermissionType[] projectPermissions;

        public StudioOperationCheckinProjectItem(StudioOperationParams<CheckinProjectItemRequest> opParams, ProjectPermissionType[] projectPermissions)
            : base(opParams)
        {
            this.projectPermissions = projectPermissions;
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // The check-in work is done by the other half of this partial class; callers get a
            // null response.
            puddle_CheckInProjectItem();
            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
