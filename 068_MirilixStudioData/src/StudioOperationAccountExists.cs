/*
 * Answers whether any user record has the email given in the request and returns the result as a
 * BasicStudioResponse<bool>. Clients must first pass the version 1.0-and-2.0 gateway check, or
 * StudioException 99995 is thrown.
 */
using System.Linq;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Get information about an existing account.
    /// </summary>
    public class StudioOperationAccountExists : AStudioOperation<AccountExistsRequest>
    {
        public StudioOperationAccountExists(StudioOperationParams<AccountExistsRequest> opParams) : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<bool>(AccountExists());
        }

        private bool AccountExists()
        {
            // Resolved before the email query runs, so any exception that GetUser raises for the
            // token aborts the check before any lookup.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            var systemUser = (from u in this.DbContext.Users where u.Email == this.Request.UserEmail select u).FirstOrDefault();

            return systemUser != null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
