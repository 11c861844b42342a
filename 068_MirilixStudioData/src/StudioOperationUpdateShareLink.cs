/*
 * Changes the enabled, hidden and flatten settings of an existing shared item and returns a
 * snapshot of its link. Execute resolves the caller from the request token and passes it to
 * UpdateLink, which is public and static, so it can also be called directly with any context and
 * user. UpdateLink loads the shared item with its project and project item, then takes one of two
 * write paths: the studio service account writes straight away, while any other user must pass
 * permission checks first. Both paths save before the response is built.
 */
using System;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateShareLink : AStudioOperation<UpdateShareLinkRequest>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StudioOperationUpdateShareLink(StudioOperationParams<UpdateShareLinkRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the studio operation, returning a StudioResponse.
        /// </summary>
        public override StudioResponse Execute()
        {
            // Any StudioException thrown by the lookup or the permission checks leaves Execute
            // without producing a response.
            return new BasicStudioResponse<ShareLinkResponse>(UpdateShareLink());
        }

        /// <summary>
        /// Updates the requested share link for the calling user.
        /// </summary>
        private ShareLinkResponse UpdateShareLink()
        {
            // This user chooses the write path in UpdateLink and becomes SharingUserID in the
            // response.
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var link = UpdateLink(DbContext, user, Request.SharedItemID, Request.Enabled, Request.Hidden, Request.FlattenState);
            return link;
        }

        /// <summary>
        /// Update a shared item link
        /// </summary>
        public static ShareLinkResponse UpdateLink(StudioDbContext context, User user, int sharedItemID, bool enabled, bool hidden, int flattenState)
        {
            // Include eager-loads Project and ProjectItem with the shared item, so the navigation
            // properties checked below come from the same query.
            var sharedItem = context.SharedItems.Include(i => i.Project)
                .Include(i => i.ProjectItem)
                .FirstOrDefault(i => i.SharedItemID == sharedItemID);
            if (sharedItem == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM); // not found for update
            }

            Project project = sharedItem.Project;
            if (project == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            // A missing project item gives the same error code as a missing shared item, so the
            // two cases cannot be told apart by code.
            ProjectItem projectItem = sharedItem.ProjectItem;
            if (projectItem == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            }

            // The service account path skips every permission check and the project activity note.
            // EnableShareLink throws before changing anything if one of its checks fails.
            if (StudioUtilities.IsStudioServiceAccount(user)) // server generating link
            {
                EnableShareLinkNoPermissionsCheck(context, sharedItem, enabled, hidden, flattenState);
            }
            else // asking the server to generate a link -- need user permission check
            {
                EnableShareLink(context, sharedItem, user, enabled, hidden, flattenState, project);
            }

            // Built after SaveChanges, so Enabled and Hidden echo the values just written. Expired
            // is true only when Expires has a value earlier than the current UTC time: a link that
            // expired an hour ago gives true, and a null Expires gives false.
            var returnResponse = new ShareLinkResponse
            {
                SharedItemID = sharedItem.SharedItemID,
                ProjectItemID = projectItem.ProjectItemID,
                PublicProjectID = project.PublicID,
                SharingUserID = user.UserID,
                SharingUserName = user.DefaultName,
                ShareLink = ShareUtilities.GetAbsoluteShareLink(sharedItem.ShareLink),
                Filename = projectItem.Name,
                Enabled = sharedItem.Enabled,
                Hidden = sharedItem.Hidden,
                Expired = sharedItem.Expires.HasValue && sharedItem.Expires < DateTime.UtcNow,
                PasswordProtected = sharedItem.PasswordProtected,
                ClickCount = sharedItem.ClickCount,
                DownloadCount = sharedItem.DownloadCount,
                LastClicked = sharedItem.LastClicked,
                LastDownloaded = sharedItem.LastDownloaded,
                Expires = sharedItem.Expires,
                Created = sharedItem.Created
            };
            return returnResponse;
        }

        /// <summary>
        /// The three settings are written onto the entity loaded above, and flattenState is stored
        /// exactly as given.
        /// </summary>
        private static void EnableShareLinkNoPermissionsCheck(StudioDbContext context, SharedItem sharedItem, bool enabled, 
            bool hidden, int flattenState)
        {
            sharedItem.Enabled = enabled;
            sharedItem.Hidden = hidden;
            sharedItem.FlattenState = flattenState;
            context.SaveChanges();
        }

        /// <summary>
        /// Three checks run in order, and each throws ERROR_C_PERMISSION_DENIED: access to the
        /// project, the ShareItems project permission, and Read on the folder holding the item. The
        /// folder check runs only when the shared item has a ProjectItemID, so the ?? 0 fallback is
        /// never reached. Project activity is noted only after all three checks pass.
        /// </summary>
        private static void EnableShareLink(StudioDbContext context, SharedItem sharedItem, User user, bool enabled, bool hidden, int flattenState, Project project)
        {
            if (!StudioUtilities.UserHasAccessToProject(context, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(context, user, project,
                ProjectPermissionType.ShareItems, ProjectPermissionType.ShareItems))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (sharedItem.ProjectItemID != null &&
                !StudioUtilities.UserMeetsProjectFolderPermissions(context, user, project, sharedItem.ProjectItemID ?? 0, ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            StudioUtilities.NoteProjectActivity(context, project);
            sharedItem.Enabled = enabled;
            sharedItem.Hidden = hidden;
            sharedItem.FlattenState = flattenState;
            context.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
