/*
 * Web counterpart of the account update: after the version 1-and-2 user-agent check it resolves
 * the user from the request token, identity and client version, overwrites the default name and
 * email flag, saves, and has Execute return null.
 */
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateAccountWeb : AStudioOperation<UpdateAccountWebRequest>
    {
        public StudioOperationUpdateAccountWeb(StudioOperationParams<UpdateAccountWebRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            UpdateAccount();

            return null;
        }

        private void UpdateAccount()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // DefaultName is copied as given, with no check on its content; ShowEmail becomes 1 or
            // 0.
            user.DefaultName = Request.DefaultName;
            user.ShowEmail = Request.ShowEmail ? 1 : 0;
            DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
