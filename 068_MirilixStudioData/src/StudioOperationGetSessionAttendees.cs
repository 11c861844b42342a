using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Dynamic;
using System.ServiceModel.Web;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request body: the caller's token and the session whose attendees are wanted.
    /// </summary>
    public class GetSessionAttendeesRequest
    {
        public String UserToken { get; set; }
        public string SessionID { get; set; }
    }

    public partial class StudioOperationGetSessionAttendees : AStudioOperation<GetSessionAttendeesRequest>
    {
        public StudioOperationGetSessionAttendees(StudioOperationParams<GetSessionAttendeesRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());
        }

        /// <summary>
        /// Unlike the project operations, this one also accepts Version1 clients.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
