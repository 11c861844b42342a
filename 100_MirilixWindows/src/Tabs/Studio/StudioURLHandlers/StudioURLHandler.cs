using System;
using System.Linq;
using System.Text.RegularExpressions;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.Studio.StudioURLHandlers
{
    /// <summary>
    /// Handles a Studio link (studio://server/...) as soon as it is made: the link's server must be
    /// allowed (listed, when the servers are limited to a list), the user is asked to switch when
    /// the link is to another server, and a link to a session joins it. A link to a project item
    /// is left to the document management opener (Result stays false).
    /// </summary>
    public class StudioURLHandler
    {
        /// <summary>
        /// The server, then the path after it; for example studio://studio.example/123-456-789.
        /// </summary>
        private static readonly Regex UrlExpression = new Regex(@"^studio://([^/]+)(/.*)?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// A session or project ID: three groups of three digits joined by hyphens.
        /// </summary>
        private static readonly Regex StudioIdExpression = new Regex("[0-9]{3}-[0-9]{3}-[0-9]{3}");

        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        public StudioURLHandler(string pStudioURL, IShowMessage pMessageManager, IWinDMSManager pDMSManager)
        {
            _messageManager = pMessageManager;
            _dmsManager = pDMSManager;
            Handle(pStudioURL);
        }

        /// <summary>
        /// True once the link was opened here, that is its session joined.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// True when the user declined to switch to the link's server.
        /// </summary>
        public bool UserCancelled { get; private set; }

        /// <summary>
        /// True when the link is a Studio link whose server may be used.
        /// </summary>
        public bool ServerAllowed { get; private set; }

        /// <summary>
        /// The link's server, null for a link that is not a Studio link.
        /// </summary>
        public string Server { get; private set; }

        /// <summary>
        /// The session the link names, null for a link to a project item.
        /// </summary>
        public string SessionID { get; private set; }

        private void Handle(string pStudioURL)
        {
            Match match = UrlExpression.Match(pStudioURL ?? string.Empty);
            if (!match.Success)
            {
                return;
            }

            Server = match.Groups[1].Value;
            SessionID = GetSessionID(match.Groups[2].Value);

            StudioViewModel viewModel = StudioManager.Instance.StudioViewModel;
            var serverManager = viewModel.ServerListManager;
            ServerAllowed = !(serverManager is ServerWhiteListManager)
                            || serverManager.Servers.Any(server => string.Equals(Server, server.ServerUrl, StringComparison.CurrentCultureIgnoreCase));
            if (!ServerAllowed)
            {
                _messageManager?.DoErrorMessage(string.Format(CoreLoc.Translated.StrYouDoNotHavePermissionToAccessX, Server), _dmsManager?.ParentForm);
                return;
            }

            // The switch command asks the user first; the active server tells whether they agreed.
            if (!IsActiveServer(viewModel))
            {
                StudioManager.WaitToFinishAsyncTask(viewModel.SwitchServerCommand.ExecuteAsync(Server, false));
                if (!IsActiveServer(viewModel))
                {
                    UserCancelled = true;
                    return;
                }
            }

            if (SessionID == null)
            {
                return;
            }

            if (!viewModel.IsLoggedIn)
            {
                StudioManager.Instance.Login();
                if (!viewModel.IsLoggedIn)
                {
                    return;
                }
            }

            if (!viewModel.Online)
            {
                StudioManager.WaitToFinishAsyncTask(viewModel.GoOnlineCommand.ExecuteAsync(null));
            }

            var joinTask = new JoinByIDViewModel(viewModel) { StudioID = SessionID }.JoinByID();
            StudioManager.WaitToFinishAsyncTask(joinTask);
            Result = joinTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && joinTask.Result;
        }

        private bool IsActiveServer(StudioViewModel pViewModel)
        {
            return string.Equals(Server, pViewModel.ActiveServer, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// A path of the studio ID alone, or one with a sessions segment, names a session; an
        /// alerts segment names a session's alert, so the session too. Any other path (a project
        /// and a path in it) names a project item.
        /// </summary>
        private static string GetSessionID(string pPath)
        {
            string path = (pPath ?? string.Empty).Trim('/');
            string[] segments = path.Split('/');
            string studioId = segments.FirstOrDefault(segment => StudioIdExpression.IsMatch(segment));
            if (studioId == null)
            {
                return null;
            }

            bool namesSession = segments.Length == 1
                                || segments.Contains("sessions")
                                || segments.Contains("alerts");
            return namesSession ? StudioIdExpression.Match(studioId).Value : null;
        }
    }
}
