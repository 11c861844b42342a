using System;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Threading.Tasks;
using DradeZa.Actions;

namespace Mirilix.Core.Application
{
    public class SessionUrlHandler : StudioUrlHandler
    {
        public SessionUrlHandler(string pStudioID, StudioViewModel pViewModel) : base(pStudioID, pViewModel)
        {
        }

        public override void HandleUrl()
        {
            ViewModel.LoginCheckCredentials(async () =>
            {
                // Runs a second credential check inside the callback before reading the login
                // state.
                await ViewModel.LoginCheckCredentials(); // Called first so that parts of login credentials are checked (e.g. DefaultServer is set)
                
                if (ViewModel.IsLoggedIn)
                {
                    await JoinByID();
                }
            }, false, false);
        }

        public override async Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction)
        {
            await ViewModel.LoginCheckCredentials(); // Called first so that parts of login credentials are checked (e.g. DefaultServer is set)

            if (ViewModel.IsLoggedIn)
            {
                await JoinByID();
            }
        }
    }
}
