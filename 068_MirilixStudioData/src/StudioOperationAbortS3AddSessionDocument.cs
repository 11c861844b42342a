/*
 * Operation for aborting an S3 add of a session document; Execute first checks the caller's user
 * agent against the version 2.0 gateway and throws StudioException 99995 when that check fails,
 * before calling Abort.
 */
using System;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Abort an S3 file add to a session.
    /// </summary>
    public class StudioOperationAbortS3AddSessionDocument : AStudioOperation<AbortS3AddSessionDocumentRequest>
    {
        public StudioOperationAbortS3AddSessionDocument(StudioOperationParams<AbortS3AddSessionDocumentRequest> opParams) : base(opParams)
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

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Builds a composite holding a single gateway, a SessionGatewayRequiredContentHost
        /// constructed with "FS", so validating through the composite runs just that one gateway.
        /// </summary>
        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayComposite(new ISessionGateway[] {
                new SessionGatewayRequiredContentHost("FS")
                });
        }
    }
}
