/*
 * Issues a short-lived serialized token for the user identified by a user token, after first
 * checking the caller's user agent against the version-2 compatibility gateway. The token records
 * the user's email, the caller's IP and user agent, and a creation time, and expires five minutes
 * later; the string comes back wrapped in a basic response.
 */
using Mirilix.Core.Utilities.Collaboration;
using System;

namespace Mirilix.Studio.Data {
    public class GetStudioTokenViaRestRequest {
        public string UserToken;
    }

    public class StudioOperationGetStudioTokenViaRest
        : AStudioOperation<GetStudioTokenViaRestRequest> {
        public StudioOperationGetStudioTokenViaRest(StudioOperationParams<GetStudioTokenViaRestRequest> opParams)
            : base(opParams) {
        }

        public override StudioResponse Execute() {
            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The compatibility check comes first, so an incompatible client is rejected before
            // any user lookup.
            var validUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            if (validUser == null) {
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);
            }

            // Created and Expiration each read DateTime.UtcNow separately, so Expiration is five
            // minutes after a moment slightly later than Created.
            var authTokenContent = new AuthTokenContent {
                UserEmail = validUser.Email,
                ClientIP = ClientIP,
                UserAgent = UserAgent,
                Created = DateTime.UtcNow,
                Expiration = DateTime.UtcNow.AddMinutes(5)
            };
            var authToken = new Token<AuthTokenContent>(authTokenContent).Serialize();

            return new BasicStudioResponse<string>(authToken);
        }


        public override bool ValidateClientCompatibility(string userAgent) {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
