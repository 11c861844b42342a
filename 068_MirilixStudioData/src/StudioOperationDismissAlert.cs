/*
 * Marks the requesting user's received alerts whose IDs appear in the request as dismissed, after
 * the client version check. The user is resolved from the token, and only alerts already in that
 * user's received list are touched. The alerts stay stored and are only flagged, and the method
 * returns null instead of a response object.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Soft delete notifications.
    /// </summary>
    public class StudioOperationDismissAlert : AStudioOperation<DismissAlertRequest>
    {
        public StudioOperationDismissAlert(StudioOperationParams<DismissAlertRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            User u = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // Matching runs over the user's own alerts, so IDs that match none of them change
            // nothing, and repeated IDs select the same alert only once.
            var alertsDismissing = u.ReceivedAlerts.Where(a => Request.AlertIDs.Contains(a.AlertID)).ToList();

            foreach (var alert in alertsDismissing)
            {
                alert.Dismissed = true;
            }
            // One save writes every flag set in the loop.
            DbContext.SaveChanges();

            return null;
        }

        //Allow all clients to dismiss alert
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Both version 1 and version 2 clients pass this gate.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
