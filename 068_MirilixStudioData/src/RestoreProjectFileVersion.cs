using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    public class RestoreProjectFileVersionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int RevisionID { get; set; }
    }

    public class StudioOperationRestoreProjectFileVersion : AStudioOperation<RestoreProjectFileVersionRequest>
    {
        public StudioOperationRestoreProjectFileVersion(StudioOperationParams<RestoreProjectFileVersionRequest> opParams) : base(opParams) { }
    
        public override StudioResponse Execute()
        {
            // Incompatible clients fail here before any restore is attempted.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(RestoreProjectFileVersion());
        }

        /// <summary>
        /// The restore is delegated entirely to the shared enterprise implementation, whose int
        /// result becomes the response value.
        /// </summary>
        private int RestoreProjectFileVersion()
        {

            // This is not a cloud operation so just use the code from enterprise. Do not overwrite this method.
            return RestoreProjectFileRevisionVersionInternalEnterprise();

        }

        /// <summary>
        /// Only version 2 clients are accepted here, which is stricter than operations accepting
        /// versions 1 and 2.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

    }
}
