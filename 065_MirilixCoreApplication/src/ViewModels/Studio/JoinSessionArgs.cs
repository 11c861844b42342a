using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A session of the project to join from the project view (StudioProjectViewModel's join-session command).
    /// </summary>
    public class JoinSessionArgs {
        public JoinSessionArgs(StudioSessionId pSessionID) {
            SessionID = pSessionID;
        }

        public StudioSessionId SessionID { get; }
    }
}
