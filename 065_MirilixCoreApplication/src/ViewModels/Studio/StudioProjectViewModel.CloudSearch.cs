/*
 * Adds web-page, cloud-search and session-file actions to the Studio project view model, and
 * exposes its existing commands through explicit IStudioProjectViewModel members. Cloud search
 * gets the user's ID and access tokens, forcing a refresh when the current token expires within
 * fifteen minutes. It then builds a search URL that carries the tokens and the encoded term, and
 * opens it in a web tab. Adding files to a session checks every file out to one session in
 * parallel, refreshes the project, then either signals the open session or joins the target one,
 * recording analytics throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// View model for the Studio Projects list.
    /// </summary>
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Navigates to the specified web page url.
        /// Public to be called from different partitions.
        /// </summary>
        public void OpenWebPage(string pUrl)
        {
            // Opens the URL inside a Studio web tab; OpenWebPageInExternalBrowser is the route to
            // the system browser instead.
            StudioViewModel.Descriptor.LaunchWebTab(pUrl);
        }

        /// <summary>
        /// Launches the search tab for the web.
        /// </summary>
        public async void OpenCloudSearch(string pTerm)
        {
            var user = StudioViewModel.StudioUser.AuthenticatedConnection;
            bool needsNewToken = false;
            // Only an AAuthenticator exposes token expiry here; with any other authenticator
            // needsNewToken stays false and the existing tokens are requested.
            if (user.ExpiringAuthenticator is AAuthenticator authenticator)
            {
                // Forces a refresh when the token expires at or before now plus 900 seconds: a
                // token expiring in 10 minutes is refreshed, one expiring in 20 minutes is reused.
                if (authenticator.TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(900)) // 15 min
                    needsNewToken = true;
            }
            Tuple<string, string> usertokens;
            try
            {
                // This method is async void, so the failure is caught here rather than left to
                // escape; on error the search is abandoned without opening a tab.
                usertokens = await user.ExpiringAuthenticator.GetUserIdTokenAndAccessToken(user.HostnameProvider, needsNewToken);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception retrieving tokens for cloud search.", ex);
                return;
            }
            // Item1 is used as the ID token and Item2 as the access token when building the URL
            // below.
            var idToken = usertokens.Item1;
            var accessToken = usertokens.Item2;
            var idpUrl = user.HostnameProvider.MirilixCloud;
            // With no cloud hostname configured, the search silently opens nothing.
            if (string.IsNullOrEmpty(idpUrl))
            {
                return;
            }
            // Encoding keeps spaces or '&' in the term from breaking the q parameter.
            var term = WebUtil.BBUrlEncode(pTerm);
            // The tokens ride in the fragment after '#', which browsers do not send to the server
            // in the HTTP request.
            var url = $"{idpUrl}/labs/search/project/{Project.Id.Value}" +
                $"#accessToken={accessToken}&idToken={idToken}&q={term}";
            StudioViewModel.Descriptor.LaunchWebTab(url);
        }

        public bool CanCloudSearch()
        {
            // Enterprise servers never offer cloud search, whatever the preference or entitlement
            // says.
            if (StudioViewModel.ServerConfiguration.IsEnterprise)
                return false;
            return APreferences.Keg.CanAdvancedProjectsSearch || EntitlementService.IsCloudFeatureEnabled("labs-advanced-search");
        }

        /// <summary>
        /// Launches the external web browser to the specified url.
        /// </summary>
        public void OpenWebPageInExternalBrowser(string pUrl)
        {
            // Hands the URL to Process.Start, so the operating system chooses the program that
            // opens it.
            System.Diagnostics.Process.Start(pUrl);
        }

        #region Interface methods

        /// <summary>
        /// These explicit members forward the class's own commands to callers that hold only the
        /// interface.
        /// </summary>
        ICommand IStudioProjectViewModel.UndoCheckoutFileCommand => UndoCheckoutFileCommand;

        ICommand IStudioProjectViewModel.PresentReplaceFileDialogCommand => PresentReplaceFileDialogCommand;

        ICommand IStudioProjectViewModel.RevertChangesCommand => RevertChangesCommand;

        ICommand IStudioProjectViewModel.UpdateServerCopyCommand => UpdateServerCopyCommand;

        ICommand IStudioProjectViewModel.LaunchSettingsCommand => LaunchSettingsCommand;

        ICommand IStudioProjectViewModel.SyncProjectFilesCommand => SyncProjectFilesCommand;

        ICommand IStudioProjectViewModel.SetSyncIncludeCommand => SetSyncIncludeCommand;

        ICommand IStudioProjectViewModel.RefreshProjectCommand => RefreshProjectCommand;

        ICommand IStudioProjectViewModel.InviteAttendeesCommand => InviteAttendeesCommand;

        ICommand IStudioProjectViewModel.PresentAvailableSessionsDialogCommand => PresentAvailableSessionsDialogCommand;

        ICommand IStudioProjectViewModel.RetryUploadFilesCommand => RetryUploadFilesCommand;


        #endregion
    }

    public partial class StudioProjectViewModel
    {
        private async Task CopyProjectFilesToDest(ProjectFolderNode dest, StudioProgressViewModel progress)
        {
            // Pastes the editor's copied files into dest, then refreshes and expands dest through
            // the callback so the pasted files show.
            await _fileTreeEditor.Paste(dest, () => RefreshAndExpand(dest),  progress);
        }
    }

    // Session method
    public partial class StudioProjectViewModel
    {
        private async Task AddFilesToNewSessionDocs(object pObject)
        {
            var analytics = new AnalyticsEventAccumulator(AnalyticsCategory.StudioSessions, "join");
            analytics.Add("event_source", "project_session_add");
            analytics.TimerStart("process_duration_ms");
            try
            {
                // Callers may pass either a list of arguments or a single one, which is wrapped
                // into a one-item list.
                var checkoutProjectFileToSession = pObject as List<AddToExistingSessionArgs>;
                if (checkoutProjectFileToSession == null)
                {
                    if (!(pObject is AddToExistingSessionArgs singleArgs))
                        return;
                    checkoutProjectFileToSession = new List<AddToExistingSessionArgs> { singleArgs };
                }

                // Do it async before refreshing the projects
                var session = StudioViewModel.SessionViewModel;
                // Every file goes to the first entry's session. An empty list makes First throw,
                // and the general catch logs it.
                var sessionId = checkoutProjectFileToSession.First().SessionsResponseDto.PublicID;
                var moveTasks = new List<Task>();
                foreach (var c in checkoutProjectFileToSession)
                {
                    // All checkouts start at once and are awaited together.
                    moveTasks.Add(c.FileNode.ProjectFile.CheckoutToSession(sessionId));
                }

                // If any checkout fails, the exception skips the refresh and session steps and
                // lands in a catch block.
                await Task.WhenAll(moveTasks);

                // The refresh must finish before the session is opened or signalled, so that the
                // session sees the checked-out files.
                await RefreshProjectCommandExecute(null);

                // Do it after the project are refreshed, we'll be able to open teh session
                if (session.Session != null && session.Session.Id.Value == sessionId)
                {
                    // Tell the session its data changed
                    session.Session.Data.Documents.SendRefresh();
                }
                else
                {
                    // if not, join the existing session, tell the session its data has changed, and then join.
                    await StudioViewModel.JoinStudioSession(new StudioSessionId(StudioViewModel.Endpoint, sessionId),
                        StudioViewModel.StudioUser);
                    // Null-conditional because joining may leave no open session.
                    session.Session?.Data.Documents.SendRefresh();
                }
            }
            catch (StudioException ex)
            {
                // Studio errors are shown to the user, while other exceptions are only logged.
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                analytics.AddOrAppend("exception", ex.GetType().Name);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception adding studio project file to existing session.", ex);
                analytics.AddOrAppend("exception", ex.GetType().Name);
            }
            finally
            {
                // Runs on success, on error and on early return, so every attempt reports its
                // duration and any exception type.
                analytics.Finalize(Project?.Logger?.Analytics);
            }
        }
    }
}
