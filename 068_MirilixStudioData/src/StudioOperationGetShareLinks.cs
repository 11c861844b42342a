using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Lists the share links of a project, either the live ones or the disabled and expired ones.
    /// </summary>
    public class StudioOperationGetShareLinks : AStudioOperation<GetShareLinksRequests>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StudioOperationGetShareLinks(StudioOperationParams<GetShareLinksRequests> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the studio operation, returning a StudioResponse.
        /// </summary>
        public override StudioResponse Execute()
        {
            return new BasicStudioResponse<List<ShareLinkResponse>>(GetShareLinks());
        }

        private List<ShareLinkResponse> GetShareLinks()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            return ShareLinkResponses(DbContext, user, Request.PublicProjectID, Request.Disabled, Request.Hidden);
        }

        /// <summary>
        /// The project's share links for the user: disabled or expired links when disabled is
        /// set, otherwise the enabled links that have not expired; hidden links only when hidden
        /// is set.
        /// </summary>
        public static List<ShareLinkResponse> ShareLinkResponses(StudioDbContext context, User user, string publicProjectID, bool disabled, bool hidden)
        {
            Project project = StudioUtilities.GetProject(context, publicProjectID);

            if (!StudioUtilities.IsStudioServiceAccount(user) && !StudioUtilities.UserHasAccessToProject(context, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            DateTime now = DateTime.UtcNow;
            var sharedItems = context.SharedItems.Include(i => i.ProjectItem)
                .Include(i => i.SharingUser)
                .Where(i => i.ProjectID == project.ProjectID)
                .ToList();

            return sharedItems
                .Where(i => hidden || !i.Hidden)
                .Where(i => disabled == (!i.Enabled || (i.Expires.HasValue && i.Expires < now)))
                .Select(i => new ShareLinkResponse
                {
                    SharedItemID = i.SharedItemID,
                    ProjectItemID = i.ProjectItemID,
                    PublicProjectID = project.PublicID,
                    SharingUserID = i.SharingUserID,
                    SharingUserName = i.SharingUser != null ? i.SharingUser.DefaultName : null,
                    ShareLink = ShareUtilities.GetAbsoluteShareLink(i.ShareLink),
                    Filename = i.ProjectItem != null ? i.ProjectItem.Name : null,
                    Enabled = i.Enabled,
                    Hidden = i.Hidden,
                    Expired = i.Expires.HasValue && i.Expires < now,
                    PasswordProtected = i.PasswordProtected,
                    ClickCount = i.ClickCount,
                    DownloadCount = i.DownloadCount,
                    LastClicked = i.LastClicked,
                    LastDownloaded = i.LastDownloaded,
                    Expires = i.Expires,
                    Created = i.Created
                })
                .ToList();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
