/*
 * Sends a project invitation to each given address with one message, then refreshes the project
 * info. AllInvitationsSentSuccessfully reports whether every send returned true.
 */
using System.Collections.Generic;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectInviteModel : AbstractBusyTask
    {
        public ProjectInviteModel(IProjectContext projectContext, IEnumerable<string> emailAddresses, string message)
        {
            ProjectContext = projectContext;
            EmailAddresses = emailAddresses;
            Message = message;
        }

        public override string DefaultMessage => Resources.StrSendingInvitations;

        protected IEnumerable<string> EmailAddresses { get; private set; }
        protected string Message { get; private set; }
        protected IProjectContext ProjectContext { get; private set; }

        public bool AllInvitationsSentSuccessfully { get; private set; }

        public override void Task()
        {
            // Starts true, so an empty address list reports success.
            AllInvitationsSentSuccessfully = true;
            foreach (var emailAddress in EmailAddresses)
            {
                // The send is called for every address even after a failure; one false result
                // keeps the flag false.
                AllInvitationsSentSuccessfully &= ProjectContext.SendProjectInvite(emailAddress, Message);
            }
            // Runs after all sends, whatever their results.
            ProjectContext.UpdateProjectInfo();
        }
    }
}
