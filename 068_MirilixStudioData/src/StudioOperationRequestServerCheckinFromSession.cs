/*
 * Handles a client's request to have the server check in a document that is checked out in a
 * collaboration session. After the version 1-and-2 client check, it requires the server check-in
 * feature to be enabled, the document to belong to the named session, and the caller to own that
 * session or have full control. The session needs a project that is not deleted, and the document
 * needs a lock; permissions are then checked against the locked item's project. Unless a recent
 * request is still pending, it takes a server lock on the document and publishes a check-in
 * notification, and Execute returns null.
 */
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;

using System;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    public class StudioOperationRequestServerCheckinFromSession : AStudioOperation<RequestServerCheckinRequest>
    {
        public StudioOperationRequestServerCheckinFromSession(StudioOperationParams<RequestServerCheckinRequest> opParams)
            : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            RequestCheckinFromSession();            

            return null;
        }

        private void RequestCheckinFromSession()
        {
            if (!GlobalSettings.FeatureSettings.ServerCheckinFromSessionEnabled) throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            var document = StudioUtilities.GetSessionDocument(DbContext, Request.DocumentID);

            if (document.Session.PublicID != session.PublicID || !StudioUtilities.UserIsSessionOwnerOrHasFullControl(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (document.Session.Project == null || document.Session.Project.Deleted != null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            // Only the first lock is used; a document with no lock cannot be checked in and gets
            // the not-lock-owner error.
            var projectItemLock = document.ProjectItemLock.FirstOrDefault();
            if (projectItemLock == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);
            }

            var projectItem = projectItemLock.ProjectItem;

            var permissions = new[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl };
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, projectItem.Project, permissions))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, projectItem.Project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            var notification = new CheckinDocumentFromSessionNotification
            {
                UserID = user.UserID,
                UserName = user.Email,
                DocumentID = document.DocumentID,
                ProjectItemID = projectItem.ProjectItemID,
                SessionPublicID = session.PublicID,
                ProjectPublicID = projectItem.Project.PublicID,
                Comment = Request.Comment
            };


            // A missing request time becomes DateTime.MinValue, so its five-minute window lies far
            // in the past and a pending flag alone never blocks the request.
            var expirationTimeBuffer = document.CheckinRequestTime.HasValue ? document.CheckinRequestTime.Value : DateTime.MinValue;
            var expirationTime = expirationTimeBuffer.AddMinutes(5);

            // Make sure a request is not pending.
            if (document.PendingServerCheckin && expirationTime > DateTime.UtcNow)
            {
                // Reached when a pending request was made less than five minutes ago by UTC: if it
                // was requested at 10:00, a retry at 10:03 fails here, while one at 10:06
                // proceeds.
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
            }

            // If taking the server lock throws, nothing is published.
            StudioUtilities.AquireCheckedOutDocumentServerLock(DbContext, document);

            NotificationPublisher.Publish(notification);

        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
