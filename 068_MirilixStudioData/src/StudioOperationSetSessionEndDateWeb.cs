/*
 * Sets or clears a session's expiration date for a web client. Execute checks the user agent
 * against the server version, then SetSessionEndDate checks the license, resolves the user from
 * the token and finds the session by its public ID, throwing a StudioException at the first
 * failure. Only the owner or a user with full control changes the date; other users get the same
 * result with nothing saved.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class StudioOperationSetSessionEndDateWeb : AStudioOperation<SetSessionEndDateWebRequest>
    {
        public StudioOperationSetSessionEndDateWeb(StudioOperationParams<SetSessionEndDateWebRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            // The response always carries 0, whether or not the date changed.
            return new BasicStudioResponse<int>(SetSessionEndDate(Request));
        }

        private int SetSessionEndDate(SetSessionEndDateWebRequest request)
        {
            if (!License.Validated)
                throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);

            var user = StudioUtilities.GetUser(DbContext, request.UserToken, Identity, ClientStudioVersion);
            if (user == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);

            var session = DbContext.Sessions.FirstOrDefault(s => s.PublicID == request.PublicSessionID);
            if (session == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOSESSION);

            bool isUserOwnerOrFull = StudioUtilities.UserIsSessionOwnerOrHasFullControl(DbContext, user, session);

            if (isUserOwnerOrFull)
            {
                if (request.ExpirationDate != null)
                {
                    // The value is read as a DateTime tick count; one outside DateTime's range
                    // makes the constructor throw.
                    var expirationDateTime = new System.DateTime((long)request.ExpirationDate);
                    session.ExpirationDate = expirationDateTime;
                }
                else
                {
                    // A null value clears the expiration.
                    session.ExpirationDate = null;
                }
                DbContext.SaveChanges();
            }

            return 0;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // A 1.0 server uses the version 1-and-2 gateway, a 2.0 server uses the version 2
            // gateway, and any other version rejects every client.
            switch (ClientStudioVersion)
            {
                case StudioServerVersions.Version1_0:
                    return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
                case StudioServerVersions.Version2_0:
                    return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
                default:
                    return false;
            }
        }
    }
}
