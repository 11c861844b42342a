/*
 * Creates a public share link for one project item and returns its details. CreateShareLink
 * resolves the user, project and item. It then checks project access, FullControl or Invite
 * permission, Read folder permission and the file extension, throwing StudioException at the first
 * failure. The new SharedItem is saved twice: first to get its database ID, then after that ID is
 * encoded into the link code.
 */
namespace Mirilix.Studio.Data
{
    using System;
    using System.DirectoryServices;
    using System.Linq;
    using System.IO;
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data.EntityModel;

    public class StudioOperationCreateShareLink : AStudioOperation<CreateShareLinkRequest>
    {
        /// <summary>
        /// Compared against the lower-cased result of Path.GetExtension, so entries must be lower
        /// case and include the leading dot.
        /// </summary>
        private readonly string[] ForbiddenDriveFileExtensions = { ".vbs", ".js" };

        public StudioOperationCreateShareLink(StudioOperationParams<CreateShareLinkRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            return new BasicStudioResponse<ShareLinkResponse>(this.CreateShareLink());
        }

        private ShareLinkResponse CreateShareLink()
        {
            User user = StudioUtilities.GetUser(
                this.DbContext,
                this.Request.UserToken,
                this.Identity,
                this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // We only want file or project items in projects
            ProjectItem projectItem = StudioUtilities.GetProjectItem(
                this.DbContext,
                project,
                this.Request.ProjectItemID);

            // In order to create a share link, the user must have access and a project administrator permission...
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // ... OR Allowed to Invite Others, and visible permission on the particular folder
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext,
                user,
                project,
                ProjectPermissionType.FullControl,
                ProjectPermissionType.Invite))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(
                this.DbContext,
                user,
                project,
                projectItem.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Disallow sharing links of certain file types
            if (!this.IsFileAllowedToBeShared(projectItem))
            {
                // A blocked extension is reported as a general operation failure, not as a
                // permission error.
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            // Called only after every check has passed, so a rejected request reaches neither this
            // call nor the insert.
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            var sharedItem = new SharedItem
            {
                SharingUser = user,
                Project = project,
                ProjectItem = projectItem,
                Enabled = true,
                Expires = this.Request.Expires,
                FlattenState = this.Request.Flatten ? (int)FlattenState.WaitingForMetadataExtraction : (int)FlattenState.DoNotFlatten
            };

            // A password without the flag, or the flag with an empty password, both leave the link
            // unprotected.
            if (this.Request.PasswordProtected && !string.IsNullOrEmpty(this.Request.Password))
            {
                ShareUtilities.EnablePasswordProtection(sharedItem, this.Request.Password);
            }

            this.DbContext.SharedItems.Add(sharedItem);
            // This first save assigns SharedItemID, which the link code is derived from, so the
            // code can only be set after it.
            this.DbContext.SaveChanges();

            sharedItem.ShareLink = Base34Encoder.Encode(sharedItem.SharedItemID);
            // Persists the encoded ShareLink set just above.
            this.DbContext.SaveChanges();

            // Expired is computed here rather than read from storage; with no Expires date the
            // lifted comparison is false. ShareLink is made absolute for the response, while the
            // stored value stays the bare code.
            return new ShareLinkResponse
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
                Expired = sharedItem.Expires < DateTime.UtcNow,
                PasswordProtected = sharedItem.PasswordProtected,
                ClickCount = sharedItem.ClickCount,
                DownloadCount = sharedItem.DownloadCount,
                LastClicked = sharedItem.LastClicked,
                LastDownloaded = sharedItem.LastDownloaded,
                Expires = sharedItem.Expires,
                Created = sharedItem.Created,
                Flattened = sharedItem.Flattened
            };
        }

        private bool IsFileAllowedToBeShared(ProjectItem projectItem)
        {
            // Path.GetExtension returns an empty string for a name without a dot and null only for
            // a null name; both cases are allowed to be shared.
            string extension = Path.GetExtension(projectItem.Name);

            if (extension != null)
            {
                extension = extension.ToLower();

                // For example, "Run.JS" becomes ".js" and is refused, while "notes.txt" passes.
                return !(this.ForbiddenDriveFileExtensions.Contains(extension));
            }

            return true;
        }

        /// <summary>
        /// Accepts version 1 and version 2 clients, unlike the download operations, which accept
        /// only version 2 and also require cloud server compatibility.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
