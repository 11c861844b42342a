using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Entity;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Object containing the data required to invite someone to a project.
    /// </summary>
    public class InviteToProjectRequest
    {
        /// <summary>
        /// Gets or sets the user token.
        /// </summary>
        public String UserToken { get; set; }

        /// <summary>
        /// Gets or sets the public id of the project.
        /// </summary>
        public String PublicProjectID { get; set; }

        /// <summary>
        /// Gets or sets the email of the person to invite.
        /// </summary>
        public String InviteeEmail { get; set; }

        /// <summary>
        /// Gets or sets the invite message.
        /// </summary>
        public String InviteMessage { get; set; }
    }

    /// <summary>
    /// Object for invitation.
    /// </summary>
    public class StudioOperationInviteToProject : AStudioOperation<InviteToProjectRequest>
    {
        public StudioOperationInviteToProject(StudioOperationParams<InviteToProjectRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute method that implements this class's behavior.
        /// </summary>
        /// <exception cref="StudioException"></exception>
        /// <returns>The studio response.</returns>
        public override StudioResponse Execute()
        {
            // ensure that there is client compatibility
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            ProcessRequest();

            // A successful invite returns no response object; failures come back as
            // StudioException.
            return null;
        }

        private void ProcessRequest()
        {
            // validate that the user has permissions to invite people to this project
            EntityModel.User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            EntityModel.Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // make sure the inviter has access to the project
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(16000);
            }

            // Either one of the listed permissions is enough.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext, user, project,
                // In order to invite someone, I must be:
                ProjectPermissionType.FullControl,    // A project Admin
                ProjectPermissionType.Invite))       // Have invite rights
            {
                throw new StudioException(16000);
            }

            // note that the user has done something in this project
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // The invitee is recorded as Pending before the email is queued.
            StudioUtilities.UpdateProjectUserAccess(this.DbContext, project,
                this.Request.InviteeEmail, RestrictedUserStatus.Pending);

            // send out the notification to the recipient.
            this.Request.InviteMessage = (HttpUtility.HtmlEncode(this.Request.InviteMessage) ?? String.Empty).Replace("\r\n", "<br />");

            String notificationType = Mirilix.Studio.Data.Consts.NotificationName.PROJECT_INVITE_UNKNOWN;
            String recipientEmail = this.Request.InviteeEmail;
            // -1 means the email refers to no entity and no triggering user.
            Int32 referenceEntityId = -1;
            Int32 triggeringUserId = -1;

            Dictionary<String, String> notificationParms = new Dictionary<String, String>();
            notificationParms.Add(Consts.StudioVariable.MESSAGE_SENDER, user.DefaultName);
            notificationParms.Add(Consts.StudioVariable.INVITE_EMAIL, user.Email);
            notificationParms.Add(Consts.StudioVariable.PROJECT_NAME, project.Name);
            notificationParms.Add(Consts.StudioVariable.PROJECT_ID, project.PublicID);
            notificationParms.Add(Consts.StudioVariable.MESSAGE, this.Request.InviteMessage);

            EmailDispatcher.QueueEmail(notificationType, recipientEmail, referenceEntityId, triggeringUserId, notificationParms, this.ClientIP);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Only version 2 clients may invite.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
