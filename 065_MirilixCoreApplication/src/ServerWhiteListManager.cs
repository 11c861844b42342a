/*
 * Server list manager over a fixed whitelist that is adopted as given and never loaded from or
 * saved to preferences. Adding and removing are always refused with a message, and editing is
 * allowed only when the URL is unchanged. Move and order operations are not overridden here and
 * come from the base class. PromptChooseServer always reads false and ignores assignments, and
 * Save does nothing, so credential edits are not persisted by this class.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.ServerManagement;

namespace Mirilix.Core.Application
{
    public class ServerWhiteListManager : AServerListManager
    {
        public ServerWhiteListManager(IStudioDialogService pDialogService, Mirilix.Studio.Client.SDK.ServerManagement.ServerList pWhiteList) : base()
        {
            _dialogService = pDialogService;
            _serverList = pWhiteList;
        }

        public override Mirilix.Studio.Client.SDK.ServerManagement.ServerList ServerList => _serverList;

        public override bool PromptChooseServer
        {
            get => false;
            set
            {
            }
        }

        public override bool AddServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pAddServer)
        {
            _dialogService.PresentMessage("Adding a server is disabled in Whitelist mode.", DialogMessageEnum.Err);
            return false;
        }

        public override bool EditServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pSource, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pDest)
        {
            // you may only change the username/password of an existing server
            if (pSource.ServerUrl == pDest.ServerUrl)
            {
                // Forwards to the AServerListManager implementation, not to the ServerListManager
                // edit logic.
                return base.EditServer(pSource,pDest);
            }
            _dialogService.PresentMessage("Editing a server URL is disabled in Whitelist mode.", DialogMessageEnum.Err);
            return false;
        }

        public override bool RemoveServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pRemoveServer)
        {
            _dialogService.PresentMessage("Removing a server is disabled in Whitelist mode.", DialogMessageEnum.Err);
            return false;
        }

        public override void Save()
        {
            // no-op
        }
    }
}
