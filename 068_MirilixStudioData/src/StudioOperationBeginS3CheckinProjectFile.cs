/*
 * Defines the request for beginning a check-in of a project file and the operation that serves it.
 * The constructor keeps the given project permissions in ProjectPermissions. Execute rejects
 * clients that are not version-2 compatible and otherwise wraps the result of
 * BeginCheckinProjectFile in a BasicStudioResponse.
 */
using System;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class BeginS3CheckinProjectFileRequest
    {
        /// <summary>
        /// UserToken and PublicProjectID may travel in message headers, while ProjectItemID has no
        /// such attribute.
        /// </summary>
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserToken { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
    }

    public class StudioOperationBeginS3CheckinProjectFile : AStudioOperation<BeginS3CheckinProjectFileRequest>
    {
        ProjectPermissionType[] ProjectPermissions { get; set; }

        public StudioOperationBeginS3CheckinProjectFile(StudioOperationParams<BeginS3CheckinProjectFileRequest> opParams, ProjectPermissionType[] projectPermissions)
            : base(opParams)
        {
            ProjectPermissions = projectPermissions;
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BeginCheckinProjectFile());
        }

        private ResponseObjects.MirilixCollaborationResponse BeginCheckinProjectFile()
        {
            throw new NotSupportedException();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Only version-2 clients pass here, unlike the password change operation, which also
            // accepts version 1.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
