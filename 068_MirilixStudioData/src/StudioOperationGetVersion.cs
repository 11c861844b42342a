using System;
using System.Web;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;

using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The empty request object used for Get Version.
    /// </summary>
    public class GetVersionRequest
    {
    }

    /// <summary>
    /// The studio operation to get the current version of this product.
    /// </summary>
    public class StudioOperationGetVersion : AStudioOperation<GetVersionRequest>
    {
        public StudioOperationGetVersion(StudioOperationParams<GetVersionRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute method that implements this class's behavior.
        /// </summary>
        /// <exception cref="StudioException"></exception>
        /// <returns>The studio response.</returns>
        public override StudioResponse Execute()
        {
            // ensure that there is client compatibility
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<String>(ProcessRequest());
        }

        private string ProcessRequest()
        {
            // The version is fixed text and does not depend on the request or the database.
            return "2.9.34.52103";
        }

        /// <summary>
        /// Any version 1 or version 2 client may ask for the version.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
