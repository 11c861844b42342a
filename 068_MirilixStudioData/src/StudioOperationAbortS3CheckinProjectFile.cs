/*
 * Operation for aborting an S3 check-in of a project file, built with an array of project
 * permission types. Execute first checks the caller's user agent against the version 2.0 gateway
 * and throws StudioException 99995 when that check fails, before calling Abort.
 */
using System;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Abort an S3 file check in.
    /// </summary>
    public class StudioOperationAbortS3CheckinProjectFile : AStudioOperation<AbortS3CheckinProjectFileRequest>
    {
        /// <summary>
        /// Permission types passed in by whoever creates the operation; the array reference is
        /// stored as given.
        /// </summary>
        private ProjectPermissionType[] projectPermissions;

        public StudioOperationAbortS3CheckinProjectFile(StudioOperationParams<AbortS3CheckinProjectFileRequest> opParams, ProjectPermissionType[] projectPermissions)
            : base(opParams)
        {
            this.projectPermissions = projectPermissions;
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(99995);
            }

            Abort();
            return null;
        }

        private void Abort()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delegates to the shared Version2Compatible instance rather than building a gateway per
        /// call.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
