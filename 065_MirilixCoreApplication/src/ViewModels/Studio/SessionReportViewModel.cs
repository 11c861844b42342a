using Mirilix.Core.Application.StudioRemote.Reporting;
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
            Options = SessionReportOptions.FromPreferences(pSession.Id.Value);
            Options.SavedSessionID = pSession.Id.Value;
        }

        /// <summary>
        /// The session the report is made of.
        /// </summary>
        public StudioSession Session { get; }

        /// <summary>
        /// The report settings the dialog edits: the ones saved for this session, else the defaults. Saving them
        /// (SessionReportOptions.SaveToPreferences) keeps them for this session.
        /// </summary>
        public SessionReportOptions Options { get; }
    }
}
