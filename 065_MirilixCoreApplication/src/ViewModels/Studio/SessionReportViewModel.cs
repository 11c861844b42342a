using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the session report settings dialog (IStudioDialogService).
    /// </summary>
    public class SessionReportViewModel : AStudioBaseViewModel
    {
        public SessionReportViewModel(StudioViewModel pViewModel, StudioSession pSession) : base(pViewModel)
        {
            Session = pSession;
        }

        /// <summary>
        /// The session the report is made of.
        /// </summary>
        public StudioSession Session { get; }
    }
}
