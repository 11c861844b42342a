/*
 * Replaces the popup of a single markup on behalf of the calling user. Execute first checks the
 * client version, then UpdateMarkup loads the user and the markup and refuses when the markup is
 * missing, belongs to someone else or lies in a session the user cannot access. Only then is the
 * request's popup assigned and saved. Success returns null, and each refusal is raised as a
 * StudioException carrying its own error code.
 */
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateMarkupPopup : AStudioOperation<UpdateMarkupPopupRequest>
    {
        public StudioOperationUpdateMarkupPopup(StudioOperationParams<UpdateMarkupPopupRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // The client check runs before any database work, so an incompatible client is turned
            // away without loading the user or the markup.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UpdateMarkup();
            return null;
        }

        /// <summary>
        /// Update popup of given markup
        /// </summary>
        private void UpdateMarkup() {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            // FirstOrDefault yields null when no markup has the requested ID, and the check below
            // turns that into ERROR_C_NOMARKUP.
            var markup = DbContext.Markups.Where(m => m.MarkupID == Request.MarkupID).FirstOrDefault();

            if (markup == null) {
                throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);
            }

            // Ownership is tested before session access, so a non-owner always gets
            // PERMISSION_DENIED even if they could reach the session.
            if (markup.User.UserID != user.UserID) {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            } else if (!StudioUtilities.UserHasAccessToSession(DbContext, user, markup.Session)) {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            markup.Popup = Request.MarkupPopup;
            DbContext.SaveChanges();
        }

        #region Compatibility
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Delegates to the shared Version1And2Compatible gateway, unlike the project
            // permission operation, which uses Version2Compatible.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion Compatibility
    }
}
