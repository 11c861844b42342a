/*
 * Operation for aborting an S3 add of a project file; Execute first checks the caller's user agent
 * against the version 2.0 gateway and throws StudioException 99995 when that check fails, before
 * calling Abort.
 */
using System;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;


namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Abort an S3 file add to a project.
    /// </summary>
    public class StudioOperationAbortS3AddProjectFile : AStudioOperation<AbortS3AddProjectFileRequest>
    {
        public StudioOperationAbortS3AddProjectFile(StudioOperationParams<AbortS3AddProjectFileRequest> opParams) : base(opParams)
        { }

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
