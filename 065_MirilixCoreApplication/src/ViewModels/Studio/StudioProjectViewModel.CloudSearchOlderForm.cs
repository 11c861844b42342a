/*
 * Provides project-level Studio actions: opening a browser-based cloud search with fresh tokens,
 * downloading copies of project files with progress, pasting tree items into a folder, and
 * checking files out into an existing session. Downloads share the _filesWithDownloadErrors set,
 * which collects the names of failed files, and the progress view model's Finished flag, which
 * marks the operation as done. Adding files to a session checks every file out before refreshing
 * the project, and it joins the session only when that session is not already the open one. Errors
 * are reported to Project.Logger, and some are also shown in dialogs.
 */
namespace Mirilix.Core.Application.ViewModels.Studio
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Mirilix.Fonts;
    using Mirilix.Revu.Model.Core;
    using Mirilix.Revu.Model.PDF.Core;
    using Mirilix.Revu.ViewModel.Core;
    using Mirilix.Revu.ViewModel.Core.Studio;
    using Mirilix.Studio.Client.SDK;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Studio.Client.SDK.Sessions;
    using Mirilix.Studio.API.Client;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Analytics;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.Studio;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Core.Utilities.Authenticators;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Log = Mirilix.Core.Utilities.Studio.Log;

    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Because the method is async void, callers cannot await it or observe its exceptions. A
        /// failure to get tokens is logged and ends the call without opening anything.
        /// </summary>
        public async void OpenCloudSearch(string pTerm)
        {
            var studioConnection = this.StudioViewModel.StudioUser.AuthenticatedConnection;

            bool forceTokenRefresh = false;
            // A refresh is forced only for an AAuthenticator whose token expires within 15 minutes
            // (15 * 60 seconds ahead of the NTP clock), so the tokens put in the URL are not about
            // to lapse. Other authenticators never force a refresh.
            if (studioConnection.ExpiringAuthenticator is AAuthenticator authenticator && authenticator.TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(15 * 60))
            {
                forceTokenRefresh = true;
            }

            string userToken;
            string accessToken;
            try
            {
                (userToken, accessToken) = await studioConnection.ExpiringAuthenticator.GetUserIdTokenAndAccessToken(studioConnection.HostnameProvider, forceTokenRefresh);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception retrieving tokens for cloud search.", ex);
                return;
            }

            string mirilixCloudEndpoint = this.StudioViewModel.StudioClient.MirilixCloudUri();

            // When no cloud endpoint is configured, the method returns without any message.
            if (string.IsNullOrEmpty(mirilixCloudEndpoint))
            {
                return;
            }

            // Only the search term is URL-encoded. The tokens are appended as they are.
            string query = WebUtil.BBUrlEncode(pTerm);
            // The tokens and query go after '#', in the URL fragment, which browsers do not send
            // to the server with the page request. The result has the form
            // {endpoint}/labs/search/project/{projectId}#accessToken=…&idToken=…&q={term}.
            string url = mirilixCloudEndpoint + "/labs/search/project/" + Project.Id.Value + "#accessToken=" + accessToken + "&idToken=" + userToken + "&q=" + query;

            StudioViewModel.Descriptor.LaunchWebTab(url);
        }

        public bool CanCloudSearch()
        {
            // Enterprise servers never offer cloud search, whatever the entitlement says.
            if (StudioViewModel.ServerConfiguration.IsEnterprise)
            {
                return false;
            }
            return EntitlementService.IsCloudFeatureEnabled("labs-advanced-search");
        }

        public void OpenWebPageInExternalBrowser(string pUrl)
        {
            Process.Start(pUrl);
        }

        public async Task DownloadCopyWithProgress(DownloadCopyArgs pDownloadCopyArgs, StudioProgressViewModel progressViewModel)
        {
            // The overwrite dialog calls this once for each file to download. If DownloadFile
            // returns false, the download is retried once. A second false adds the file name to
            // the error set.
            async Task downloadProjectFile(IStudioProjectFile projectFile, string downloadPath)
            {
                try
                {
                    if (!await DownloadFile(downloadPath, projectFile, progressViewModel))
                    {
                        Project?.Logger?.Log(Log.StudioLogLevels.Warn, nameof(DownloadCopyWithProgress), $"Retrying download for :{projectFile.Info.Path}");
                        if (!await DownloadFile(downloadPath, projectFile, progressViewModel))
                        {
                            _ = _filesWithDownloadErrors.Add(projectFile.Info.Name);
                            Project?.Logger?.Log(Log.StudioLogLevels.Error, nameof(DownloadFile), $"Error downloading file {projectFile.Info.Name}");
                        }
                    }

                    // Runs whether or not the download succeeded, as long as no exception was
                    // thrown.
                    SetFileToNormal(downloadPath);

                    // A cancellation seen after this file marks the progress as finished.
                    if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        progressViewModel.Finished = true;
                    }
                }
                catch (StudioException ex)
                {
                    _ = _filesWithDownloadErrors.Add(projectFile.Info.Name);
                    Project?.Logger?.Log(Log.StudioLogLevels.Error, nameof(DownloadCopyWithProgress), $"Error downloading file {projectFile.Info.Path}");
                    await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                    progressViewModel.Finished = true;
                }
                catch (Exception ex)
                {
                    // Only a disk-full error is recorded and rethrown. Any other exception is
                    // swallowed here without logging.
                    if (IsDiskFull(ex))
                    {
                        _ = _filesWithDownloadErrors.Add(projectFile.Info.Name);
                        Project?.Logger?.ErrorException("exception while downloading file: " + projectFile.Info.Path, ex);
                        progressViewModel.Finished = true;
                        throw;
                    }
                }
            }

            async Task downloadCopyAction()
            {
                await DialogService.PresentFileOverwriteDialog(
                    CoreLoc.Translated.StrProjectFileExists, CoreLoc.Translated.StrOverwriteFile, pDownloadCopyArgs,
                    downloadProjectFile, progressViewModel.CancellationTokenSource);

                // Set after the dialog returns, whether or not a file handler already set it.
                progressViewModel.Finished = true;
            }

            await downloadCopyAction();
        }

        private async Task TreePaste(ProjectFolderNode dest, StudioProgressViewModel progress)
        {
            // After the paste, the callback refreshes the destination folder and expands it.
            Func<Task> copyAction = async () =>
                await _fileTreeEditor.Paste(dest, () => RefreshAndExpand(dest), progress);

            await copyAction.Invoke();
        }

        /// <summary>
        /// Records a "join" analytics event timed by process_duration_ms. The event is finalized in
        /// the finally block on every exit, including the early return.
        /// </summary>
        private async Task AddFilesToExistingSession(object pObject)
        {
            var analytics = new AnalyticsEventAccumulator(AnalyticsCategory.Studio, "join");
            analytics.Add("event_source", "project_session_add");
            analytics.TimerStart("process_duration_ms");

            try
            {
                // The argument may be a list of AddToExistingSessionArgs or a single one. Anything
                // else ends the call.
                List<AddToExistingSessionArgs> selectedFiles = pObject as List<AddToExistingSessionArgs>;
                if (selectedFiles == null)
                {
                    AddToExistingSessionArgs projFileForSession = pObject as AddToExistingSessionArgs;
                    if (projFileForSession == null)
                    {
                        return;
                    }

                    selectedFiles = new List<AddToExistingSessionArgs> { projFileForSession };
                }

                StudioSessionViewModel sessionViewModel = StudioViewModel.SessionViewModel;
                // The session ID comes from the first entry, and every file is checked out to that
                // one session. An empty list makes First() throw, and the general catch below logs
                // that exception.
                string sessionId = selectedFiles.First().SessionsResponseDto.PublicID;

                List<Task> taskList = new List<Task>();
                foreach (AddToExistingSessionArgs o in selectedFiles)
                {
                    // Checkouts are started together and awaited as a group. Task.WhenAll rethrows
                    // the first failure after all of them complete.
                    taskList.Add(o.FileNode.ProjectFile.CheckoutToSession(sessionId));
                }

                await Task.WhenAll(taskList);
                await RefreshProjectCommandExecute(null);

                // If the session is already open, its document list is refreshed. Otherwise the
                // session is joined first and then refreshed, provided a session is present
                // afterwards.
                if (sessionViewModel.Session != null && sessionViewModel.Session.Id.Value == sessionId)
                {
                    sessionViewModel.Session.Data.Documents.SendRefresh();
                }
                else
                {
                    _ = await StudioViewModel.JoinStudioSession(new StudioSessionId(StudioViewModel.Endpoint, sessionId),
                        StudioViewModel.StudioUser, false, null);
                    sessionViewModel.Session?.Data.Documents.SendRefresh();
                }
            }
            catch (StudioException statExc)
            {
                await DialogService.PresentMessage(statExc.Message, DialogMessageEnum.Err);
                analytics.AddOrAppend("exception", statExc.GetType().Name);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception adding studio project file to existing session.", exception);
                analytics.AddOrAppend("exception", exception.GetType().Name);
            }
            finally
            {
                analytics.Finalize(Project?.Logger?.Analytics);
            }
        }
    }
}
