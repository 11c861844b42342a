using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    /// <summary>
    /// Sends e-mail invitations to all the specified email addresses.
    /// </summary>
    public class ProjectInviteModel : AbstractBusyTask
    {
        private IEnumerable<string> _mEmailAddresses;
        private string _mMessage;
        private IProjectContext _mProjectContext;

        private bool _mAllInvitationsSentSuccessfully;

        public ProjectInviteModel(IProjectContext projectContext, IEnumerable<string> emailAddresses, string message)
        {
            ProjectContext = projectContext;
            EmailAddresses = emailAddresses;
            Message = message;
        }

        public override string DefaultMessage
        {
            get { return Properties.Resources.StrSendingInvitations; }
        }

        /// <summary>
        /// The addresses to invite to the project.
        /// </summary>
        protected IEnumerable<string> EmailAddresses
        {
            get { return _mEmailAddresses; }
            private set { _mEmailAddresses = value; }
        }

        /// <summary>
        /// The body of the email to send (same body for all).
        /// </summary>
        protected string Message
        {
            get { return _mMessage; }
            private set { _mMessage = value; }
        }

        /// <summary>
        /// The project context initialized from the ProjectListing.
        /// </summary>
        protected IProjectContext ProjectContext
        {
            get { return _mProjectContext; }
            private set { _mProjectContext = value; }
        }

        /// <summary>
        /// Used to test if all invitations contained in the EmailAddress collection
        /// were sent without any problems.
        /// </summary>
        public bool AllInvitationsSentSuccessfully
        {
            get { return _mAllInvitationsSentSuccessfully; }
            private set { _mAllInvitationsSentSuccessfully = value; }
        }

        #region AbstractBusyTask Members

        /// <summary>
        /// Sends e-mail invitations.
        /// </summary>
        public override void Task()
        {
            this.AllInvitationsSentSuccessfully = true;
            foreach (var email in this.EmailAddresses)
            {
                this.AllInvitationsSentSuccessfully &= this.ProjectContext.SendProjectInvite(email, this.Message);
            }

            this.ProjectContext.UpdateProjectInfo();
        }

        #endregion
    }
}
