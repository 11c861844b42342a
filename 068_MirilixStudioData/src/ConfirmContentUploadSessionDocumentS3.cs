using System;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    //For the new content acquisition flow, SessionDocumentS3Content is used to pass content, which requires the S3Content to be uploaded to S3 prior to sending the confirm.
    //Combining the entity and call together gives us atomicity of operations as well as a return IP, so we can return a result or whole entity if necessary.
    public class ConfirmS3AddSessionDocumentRequest
    {
        /// <summary>
        /// Request for confirming that a session document was uploaded to cloud storage.
        /// </summary>
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }
    }

    public class StudioOperationConfirmS3AddSessionDocument : AStudioOperation<ConfirmS3AddSessionDocumentRequest>
    {
        /*This operation is currently not supported.*/

        public StudioOperationConfirmS3AddSessionDocument(StudioOperationParams<ConfirmS3AddSessionDocumentRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // This call always throws NotSupportedException after the compatibility check.
            puddle_AddSessionDocument();
            return null;
        }

        private void puddle_AddSessionDocument()
        {
            throw new System.NotSupportedException();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        //Return the session gateway for the create session operation
        public ISessionGateway CreateSessionGateway()
        {
            // The composite holds one gateway that requires the content host to be the
            // cloud-storage location, the same one set on documents created from cloud-storage
            // content.
            return new SessionGatewayComposite(
                new ISessionGateway[]
                {
                    new SessionGatewayRequiredContentHost(DocumentUtils.LOCATION_CS_AWS)
                }
            );
        }
    }
}
