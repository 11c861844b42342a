using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using log4net;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class BeginServerCheckinRequest
    {
        public string UserToken
        {
            get;
            set;
        }

        public int CheckinUserID
        {
            get;
            set;
        }

        public string PublicProjectID
        {
            get;
            set;
        }

        public int ProjectItemID
        {
            get;
            set;
        }

        public int DocumentID
        {
            get;
            set;
        }
    }

    public partial class StudioOperationBeginServerCheckin : AStudioOperation<BeginServerCheckinRequest>
    {
        public StudioOperationBeginServerCheckin(StudioOperationParams<BeginServerCheckinRequest> opsParams)
            : base(opsParams)
        {
            // Holds the permissions Files_Check_In and Files_Edit for this check-in.
            _permissions_exclusive = new[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.ReviseFiles };
        }

        /// <summary>
        /// Incompatible clients fail with CLIENT_INCOMPATIBLE before the internal work starts, and
        /// success returns no response.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            ExecuteInternal();
            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }


        private ProjectPermissionType[] _permissions_exclusive;
    }
}
