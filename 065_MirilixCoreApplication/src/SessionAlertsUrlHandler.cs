/*
 * Handles a studio link that targets a session alert: once the login check passes, it joins the
 * studio by ID and then selects the alert in the session view.
 */
using Mirilix.Core.Application.ViewModels;
using System;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Threading.Tasks;
using DradeZa.Actions;

namespace Mirilix.Core.Application
{
    public class SessionAlertsUrlHandler : SessionUrlHandler
    {
        private int _alertID;

        public SessionAlertsUrlHandler(string pStudioID, string pAlertID, StudioViewModel pViewModel) : base(pStudioID, pViewModel)
        {
            _alertID = -1;
            // TryParse sets the field to 0 when the text is null or not a number, so a missing
            // alert ID is sent as 0, not -1.
            int.TryParse(pAlertID, out _alertID);
        }

        /// <summary>
        /// Goes online first if needed before joining, whereas HandleUrlAsync joins directly.
        /// </summary>
        public override void HandleUrl()
        {
            ViewModel.LoginCheckCredentials(async () =>
            {
                await GoOnlineAndJoinByID();
                ViewModel.SessionViewModel.AlertSelectedCommand.Execute(_alertID);
            }, false, false);
        }

        public override async Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction)
        {
            await ViewModel.LoginCheckCredentials(null, false, false); // Called first so that parts of login credentials are checked (e.g. DefaultServer is set)
            if (ViewModel.IsLoggedIn)
            {
                await JoinByID();
                ViewModel.SessionViewModel.AlertSelectedCommand.Execute(_alertID);
            }
        }
    }
}
