/*
 * Drives a dialog where the user types a public ID to join a studio session or project. The join
 * command cleanses the ID and then branches on the user's state. When the user is offline, it
 * tries a local join through JoinOffline. When online, it asks the studio user whether a session,
 * then a project, exists under that ID and joins the first match. Every attempt past the null-user
 * check builds an analytics event whose category and status are filled in along the way and
 * finalized in the finally block. A false result makes the command re-run the studio view model's
 * join-by-ID command shortly afterwards.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using Mirilix.Core.Utilities.Analytics;
    using Mirilix.Core.Utilities.Dependencies;

    public class JoinByIDViewModel : AStudioBaseViewModel
    {
        /// <summary>
        /// Starts empty so the getter never returns null before the first assignment; afterwards it
        /// only holds trimmed text.
        /// </summary>
        private string _studioID;

        public JoinByIDViewModel(StudioViewModel pViewModel)
            : base(pViewModel)
        {
            JoinByIDCommand = new RelayCommandAsync<object>(JoinByIDCommandExecute);
            CancelCommand = new RelayCommandAsync<object>(CancelCommandExecute);
            _studioID = string.Empty;
        }

        public IAsyncCommand JoinByIDCommand
        {
            get;
        }

        public IAsyncCommand CancelCommand
        {
            get;
        }

        public string StudioID
        {
            get
            {
                return _studioID;
            }
            set
            {
                // Trimming here keeps pasted leading or trailing spaces out of the parser and the
                // error messages; a null value throws from Trim.
                _studioID = value.Trim();
                NotifyPropertyChanged(nameof(StudioID));
            }
        }

        private async Task JoinByIDCommandExecute(object pObject)
        {
            // Every false result triggers the retry, including an invalid ID, a missing user, not
            // found, a deleted session and an unexpected exception.
            if (!await JoinByID())
            {
                // Fire-and-forget on the thread pool with a 100 ms delay, so this command finishes
                // before the studio's join-by-ID command executes again.
                _ = Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    StudioViewModel.JoinByIdCommand.Execute(null);
                });
            }
        }
        /// <summary>
        /// Returns true only when a session or project join reports success. Caught exceptions
        /// leave success false.
        /// </summary>
        public async Task<bool> JoinByID()
        {
            bool success = false;
            System.Exception exception = null;

            // Exits before the busy flag or analytics are touched, so there is nothing to undo.
            if (StudioViewModel.StudioUser == null) { return false; }

            var accumulator = new AnalyticsEventAccumulator("join");
            accumulator.Add("event_source", "by_id", false);
            accumulator.TimerStart("process_duration_ms");

            try
            {
                StudioViewModel.IsBusy = true;

                string cleadsedId;
                // Lookups use the cleansed ID, while the error message shows the trimmed ID as the
                // user typed it.
                if (!StudioIdParser.CleansePublicId(StudioID, out cleadsedId))
                {
                    await StudioViewModel.Descriptor.DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrCannotFindSession, StudioID), DialogMessageEnum.Err);
                    return false;
                }

                // Returning from inside try still runs finally, so IsBusy is cleared and analytics
                // are sent, but no status or category is recorded for offline joins.
                if (!StudioViewModel.StudioUser.Online)
                {
                    if (await JoinOffline(cleadsedId))
                    {
                        return true;
                    }
                    else
                    {
                        StudioViewModel.Descriptor.DialogService.ShowMessageBox(
                                            CoreLoc.Translated.StrCannotJoinProjectOrSessionOfflineErrorBody,
                                            CoreLoc.Regional.StrMirilixStudio,
                                            CoreLoc.Translated.StrCannotJoinProjectOrSessionOfflineErrorTitle,
                                            AlertButtons.Ok,
                                            AlertIcons.Warning);

                        return false;
                    }
                }
                // Sessions are checked first, so an ID that matches both a session and a project
                // joins the session.
                if (await StudioViewModel.StudioUser.SessionExists(cleadsedId))
                {
                    accumulator.SetCategory(AnalyticsCategory.JoinSession);
                    var sessionId = new StudioSessionId(StudioViewModel.Endpoint, cleadsedId);
                    success = await StudioViewModel.JoinStudioSession(sessionId, StudioViewModel.StudioUser, false, accumulator);
                    accumulator.Add("status", success ? "success" : "failure", false);
                }
                else if (await StudioViewModel.StudioUser.ProjectExists(cleadsedId))
                {
                    accumulator.SetCategory(AnalyticsCategory.JoinProject);
                    success = await StudioViewModel.StudioUser.Behaviors.JoinProject(
                        StudioViewModel.Endpoint,
                        StudioViewModel.StudioUser,
                        cleadsedId);

                    // Project lists are refreshed only after a successful join.
                    if (success)
                    {
                        StudioViewModel.StudioUser.GetProjects(false);
                        StudioViewModel.StudioUser.GetProjectsNotJoined();
                    }
                    accumulator.Add("status", success ? "success" : "failure", false);
                }
                else
                {
                    accumulator.SetCategory(AnalyticsCategory.JoinFailed);
                    accumulator.Add("status", "not_found", false);
                    await StudioViewModel.Descriptor.DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrCannotFindSession, StudioID), DialogMessageEnum.Err);
                }
            }
            catch (Exception e)
            {
                // Treat session/project deleted like not found, instead of an exception
                if (e is SessionDeletedException)
                {
                    // A deleted session ends with a "deleted" status and no error dialog, and the
                    // method returns false.
                    StudioViewModel.OnSessionNoLongerExists(StudioID);
                    accumulator.Add("status", "deleted", false);
                }
                else
                {
                    // Other exceptions are kept and reported after finally, so the busy flag is
                    // cleared before the user sees the error.
                    exception = e;
                }
            }
            finally
            {
                StudioViewModel.IsBusy = false;
                if (exception != null)
                {
                    accumulator.AddOrAppend("exception", exception.GetType().Name);
                }
                // The null-conditional chain lets the event be finalized even when no logger is
                // available.
                accumulator.Finalize(StudioViewModel?.StudioLogger?.Analytics);
            }

            if (exception != null)
            {
                // The error is shown first, and then the user is taken offline.
                await StudioViewModel.Descriptor.DialogService.PresentMessage(exception.Message, DialogMessageEnum.Err);
                await StudioViewModel.StudioUser.GoOffline();
            }

            return success;
        }

        /// <summary>
        /// Returns true when the ID matches a project, or matches a session that is joined, and
        /// false when neither exists or the session join fails.
        /// </summary>
        private async Task<bool> JoinOffline(string pPublicId)
        {
            if (await StudioViewModel.StudioUser.SessionExists(pPublicId))
            {
                var sessionId = new StudioSessionId(StudioViewModel.Endpoint, pPublicId);

                // The result of JoinStudioSession decides whether the session counts as joined.
                return await StudioViewModel.JoinStudioSession(sessionId, StudioViewModel.StudioUser, false);
            }
            else if (await StudioViewModel.StudioUser.ProjectExists(pPublicId))
            {
                // The awaited call's result is not inspected here. Reaching this branch counts as
                // joined, unlike the session branch. No analytics accumulator is passed on either
                // offline path.
                var projectId = new StudioProjectId(StudioViewModel.Endpoint, pPublicId);

                await StudioViewModel.JoinAndOpenStudioProject(projectId, StudioViewModel.StudioUser);
                return true;
            }

            return false;
        }


        private Task CancelCommandExecute(object pObject)
        {
            // Cancelling only dismisses the dialog and leaves StudioID unchanged.
            StudioViewModel.Descriptor.DialogService.DismissJoinByIDDialog();
            return Task.CompletedTask;
        }
    }
}
