/*
 * Base for handlers of studio links, holding the studio ID and view model that subclasses use to
 * join that studio once the link is handled.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities;
using IdentityModel;
using Newtonsoft.Json;
using Mirilix.Core.Application.ViewModels;
using DradeZa.Actions;

namespace Mirilix.Core.Application
{
    public abstract class StudioUrlHandler
    {
        protected StudioUrlHandler(string pStudioID, StudioViewModel pViewModel)
        {
            StudioID = pStudioID;
            ViewModel = pViewModel;
        }

        protected string StudioID { get; private set; }
        protected StudioViewModel ViewModel { get; private set; }

        /// <summary>
        /// Joins through a fresh JoinByIDViewModel set to this handler's studio ID, and completes
        /// when that join completes.
        /// </summary>
        protected async Task JoinByID()
        {
            JoinByIDViewModel joinByIdVM = new JoinByIDViewModel(ViewModel);
            joinByIdVM.StudioID = StudioID;
            await joinByIdVM.JoinByID();
        }

        /// <summary>
        /// Does nothing unless logged in; when offline, it goes online before joining.
        /// </summary>
        protected async Task GoOnlineAndJoinByID()
        {
            if (ViewModel.IsLoggedIn)
            {
                if (!ViewModel.Online)
                {
                    await ViewModel.GoOnlineCommand.ExecuteAsync(null);
                }
                await JoinByID();
            }
        }

        public abstract void HandleUrl();
        public abstract Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction);
    }
}
