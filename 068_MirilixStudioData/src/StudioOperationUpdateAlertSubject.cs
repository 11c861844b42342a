/*
 * Lets a studio service account store render paths on an alert's markup subjects. Execute checks
 * the user agent and resolves the user; for a service account the alert must exist, else
 * ERROR_C_INVALID_ARGUMENT is thrown, and each requested entry is then matched to a subject and
 * saved. Null is returned in every outcome that does not throw.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateAlertSubject : AStudioOperation<UpdateAlertSubjectRequest>
    {
        public StudioOperationUpdateAlertSubject(StudioOperationParams<UpdateAlertSubjectRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            // Other accounts skip the update without an error.
            if (StudioUtilities.IsStudioServiceAccount(user))
            {
                var alert = DbContext.Alerts.Where(a => a.AlertID == Request.AlertID).FirstOrDefault();
                if (alert == null)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
                }

                foreach (var subjUpdate in Request.Subjects)
                {
                    // A subject matches when Subject is "Markup" and Value equals the entry's
                    // MarkupID; only the first match changes.
                    var matchedSubject = alert.AlertSubjects.Where(s => s.Value == subjUpdate.MarkupID && s.Subject == "Markup").FirstOrDefault();
                    if(matchedSubject == null)
                    {
                        Log.ErrorFormat("No markup subject found for alert {0}, markup ID {1} as requested by {2}",
                                        alert.AlertID, subjUpdate.MarkupID, user.UserID);
                        // Unmatched entries are logged and skipped, and the remaining entries
                        // still apply.
                        continue;
                    }

                    matchedSubject.RenderPath = subjUpdate.RenderPath;
                    DbContext.SaveChanges();
                }
            }

            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
