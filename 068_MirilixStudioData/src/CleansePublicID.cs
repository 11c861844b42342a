/*
 * Exposes StudioUtilities.CleansePublicID as an operation. Execute accepts both Version1 and
 * Version2 clients and requires a user token that GetUser can resolve. It returns the cleansed
 * form of the request's PublicID wrapped in a BasicStudioResponse<string>.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Studio.Data
{
    public class CleansePublicIDRequest
    {
        public string UserToken { get; set; }
        public string PublicID { get; set; }
    }

    public class StudioOperationCleansePublicID : AStudioOperation<CleansePublicIDRequest>
    {
        public StudioOperationCleansePublicID(StudioOperationParams<CleansePublicIDRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            //We don't actually use the user right now, but we want to require a user to call this API.  THink of emitters.
            StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            return new BasicStudioResponse<string>(StudioUtilities.CleansePublicID(this.Request.PublicID));
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Accepts both client generations, unlike the check-in and checkout operations, which
            // accept only Version2.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }



}
