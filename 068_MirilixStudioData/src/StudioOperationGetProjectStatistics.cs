using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using System.Dynamic;
using System.ServiceModel.Web;
using System.Web;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request body: the caller's token and the public ID of the project to report on.
    /// </summary>
    public class GetProjectStatisticsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    public partial class StudioOperationGetProjectStatistics : AStudioOperation<GetProjectStatisticsRequest>
    {
        public StudioOperationGetProjectStatistics(StudioOperationParams<GetProjectStatisticsRequest> opParams) : base(opParams) { }

        /// <summary>
        /// Rejects unsupported clients before the response is built.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());

        }

        /// <summary>
        /// Only clients passing the Version2 gateway are accepted.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
