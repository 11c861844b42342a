/*
 * Handles three actions on a Studio project: creating a session and checking files out into it,
 * opening the session settings dialog, and opening a chosen revision of a project file.
 * CreateSession asks for a name, sets up the session, checks out each file, refreshes the affected
 * folders and adds the session to Project.Info.Sessions, with analytics finalized on every exit.
 * EditProjectSettings fetches statistics and permissions before showing the dialog and holds
 * IsBusy meanwhile. LoadProjectFile either passes the newest version to the open commands or
 * downloads the revision to a versioned path, checks its CRC and opens it.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Fonts;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model.Projects;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Accepts either a list of CheckoutProjectFileToSessionArgs or a single one; any other
        /// argument ends the method quietly.
        /// </summary>
        public async Task CreateSession(object pObject)
        {
            // Created outside both try blocks so the finally can finalize it on every path,
            // including the early returns for a wrong argument or a cancelled name prompt.
            AnalyticsEventAccumulator analytics = new AnalyticsEventAccumulator(AnalyticsCategory.StudioSessions, "create_new");

            try
            {
                try
                {
                    analytics.Add("create_from", "project_session_new");

                    // The as cast gives null for anything but a list, so a single argument is
                    // wrapped in a one-item list below.
                    List<CheckoutProjectFileToSessionArgs> checkoutArgsList = pObject as List<CheckoutProjectFileToSessionArgs>;

                    if (checkoutArgsList == null)
                    {
                        if (!(pObject is CheckoutProjectFileToSessionArgs checkoutArgs))
                            return;

                        checkoutArgsList = new List<CheckoutProjectFileToSessionArgs>();
                        checkoutArgsList.Add(checkoutArgs);
                    }

                    string sessionName = null;
                    bool nameIsInvalid = true;
                    while (nameIsInvalid)
                    {
                        // The name arrives only through the callback, so sessionName stays null
                        // unless the dialog hands back a value, and null is treated as
                        // cancellation.
                        DialogService.PresentInputDialog(CoreLoc.Translated.StrSessionName, res => sessionName = res, CoreLoc.Translated.StrName, String.Empty, DialogInputValidation.SessionName);
                        if (sessionName == null)
                        {
                            return;
                        }
                        else if ((nameIsInvalid = !StudioSessionInfo.validSessionName(sessionName)))
                        {
                            await DialogService.PresentMessage(CoreLoc.Translated.StrInvalidServerName, DialogMessageEnum.Warn);
                            // Resetting to null means a later prompt that assigns nothing is read
                            // as cancellation rather than reusing the rejected name.
                            sessionName = null;
                        }
                    }

                    // Started only after naming, so the time spent typing in the dialog is not
                    // counted in the duration.
                    analytics.TimerStart(AnalyticsMetrics.ProcessDurationMs);

                    await UpdateProjectSessionsInfo().ConfigureAwait(true);
                    StudioSession studioSession = await SetupSessionForProject(sessionName, Project, analytics).ConfigureAwait(true);

                    // A null session returns without a Status attribute, and the finally still
                    // finalizes the analytics.
                    if (studioSession == null)
                        return;

                    // The set removes duplicate folders, so three checked-out files in one folder
                    // cause one refresh of that folder, not three.
                    var parentFolders = new HashSet<IProjectFolderNode>();

                    foreach (var arg in checkoutArgsList)
                    {
                        // Checkouts run one after another; an exception from any of them skips the
                        // rest, the folder refresh and the session list update, and lands in the
                        // catch blocks below.
                        await arg.FileNode.ProjectFile.CheckoutToSession(studioSession).ConfigureAwait(true);
                        if (arg.FileNode.Parent is IProjectFolderNode folder)
                            parentFolders.Add(folder);
                    }

                    foreach (var parentFolder in parentFolders)
                    {
                        // Contents are fetched from the folder before the node updates, so the
                        // node works from freshly fetched contents.
                        await parentFolder.ProjectFolder.GetContents().ConfigureAwait(true);
                        await parentFolder.UpdateContents().ConfigureAwait(true);
                    }

                    Project.Info.Sessions.Add(new ProjectSessionsResponseDto()
                        {
                            Name = sessionName,
                            Created = studioSession.Info.Created,
                            LastConnected = studioSession.Info.LastConnected,
                            PublicID = studioSession.Info.Id.Value
                        }
                    );

                    studioSession.Refresh();

                    // Success attributes are added only after every step above has completed
                    // without throwing.
                    analytics.Add(AnalyticsAttributes.Status, AnalyticsStatus.Success);
                    analytics.Add(AnalyticsAttributes.NameLength, sessionName?.Length.ToString());
                    analytics.Add("docs_count", checkoutArgsList.Count.ToString());
                }
                catch (StudioException ex)
                {
                    analytics.AddOrAppend(AnalyticsAttributes.Exception, ex.GetType().Name);
                    await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
                catch (Exception ex)
                {
                    analytics.AddOrAppend(AnalyticsAttributes.Exception, ex.GetType().Name);
                    Project?.Logger?.ErrorException(
                        "Exception checking out studio project file to session.", ex);
                }
            } 
            finally
            {
                // Runs after returns and exceptions alike; a null Project or Logger passes null to
                // Finalize.
                analytics.Finalize(Project?.Logger?.Analytics);
            }
        }

        public async Task EditProjectSettings()
        {
            try
            {
                // Cleared in the finally, so the busy state also ends on the early return and on
                // exceptions.
                IsBusy = true;

                var projStats = await Project.GetProjectStatistics();
                // Null statistics end the method with no dialog and no message.
                if (projStats is null)
                    return;

                // Permissions are refreshed before the Online check and before the dialog is
                // built.
                await Project.GetUpdatedProjectPermissions();
                // When the project is offline, nothing is shown.
                if (Project.Online())
                {
                    StudioViewModel.Descriptor.DialogService.PresentSessionSettingsDialog(
                        new SessionSettingsViewModel(StudioViewModel, new ProjectModel(Project, projStats)));
                }
            }
            catch (Exception ex)
            {
                switch (ex)
                {
                    case PermissionDeniedException _: 
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(
                            CoreLoc.Translated.StrPermissionDenied, DialogMessageEnum.Err);
                        break;
                    case VerifiedEmailRequiredException _: 
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(
                            CoreLoc.Translated.StrPleaseVerifyYourEmailBeforeAddingPeople, DialogMessageEnum.Err);
                        break;
                    // Only a NullReferenceException raised while Project is null at catch time
                    // lands here; other null references fall to the default case.
                    case NullReferenceException _ when Project == null:
                        StudioViewModel?.StudioLogger?.ErrorException("Project property was null, likely due to a disconnection.", ex);
                        break;
                    default:
                        StudioViewModel?.StudioLogger?.ErrorException("Studio Error", ex);
                        break;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Presents the user with options to either open or download the project file given at the specified version id.
        /// Works as the entry point for studio-specific file opening, where studio will keep checkouts in mind
        /// and use new working copies or update existing, checked out files. Handles progress UI for downloading
        /// from studio as well as which version is opened and loaded in document tab.
        /// </summary>
        /// <param name="pProjectNode">Project node of the studio project file we are actioning upon</param>
        /// <param name="pRevisionId">The version of the project file we would like to download</param>
        /// <param name="pIsNewestServerVersion">Determines if you want to update the project file to be donwloaded with studio</param>
        /// <param name="pDisplayNumber">Determines what the document tab version indicator is</param>
        /// <param name="pRestoringVersion">Determines if we are currently restoring to a previous version of project file.</param>
        /// <param name="pRevisionCRC">The crc of the project file to be downloaded</param>
        public async Task LoadProjectFile(IProjectFileNode pProjectNode, int pRevisionId, bool pIsNewestServerVersion, int pDisplayNumber, bool pRestoringVersion, StudioCRC pRevisionCRC)
        {
            // A null node or a negative revision ID is ignored; revision 0 passes.
            if (pProjectNode == null || pRevisionId < 0)
                return;

            // Recorded before ProjectFile may be replaced below, so a working copy can be put back
            // after the document opens.
            var isWorkingCopy = pProjectNode.ProjectFile is StudioProjectFileWorkingCopy;
            if (!(pProjectNode.ProjectFile is StudioProjectFile))
                pProjectNode.ProjectFile = _project.ProjectItemFactory.GetProjectCopy(_project, _project.Connection, pProjectNode.ProjectFile.Info);

            // For the newest version, a file checked out by the current user opens as the project
            // copy, and any other file opens as the project file.
            if (pIsNewestServerVersion)
            {
                if (pProjectNode.IsCheckedOutByMe)
                    await OpenProjectCopyCommandExecute(pProjectNode).ConfigureAwait(true);
                else
                    await OpenProjectFileCommandExecute(pProjectNode).ConfigureAwait(true);
            }
            else
            {
                string projectCopyPath = await pProjectNode.ProjectFile.GetProjectCopyPath().ConfigureAwait(true);
                string workingCopyPath = await pProjectNode.ProjectFile.GetWorkingCopyPath().ConfigureAwait(true);
                // The path starts as the working copy path and gains the version indicator, so
                // each displayed version gets its own file and tab.
                string fileName = workingCopyPath;
                var versionString = ResolveVersionIndicatorText(pDisplayNumber, pIsNewestServerVersion);
                // Whether the indicator is shown decides below whether a separate revision node is
                // opened.
                var showVersionString = versionString != string.Empty;
                fileName = ResolveFileNameWithVersionIndicator(fileName, versionString);

                // When restoring, the existing document for this path is closed and its file
                // deleted, so the revision is always downloaded fresh.
                if (pRestoringVersion)
                {
                    // close the original and then opening the old file from the restore,
                    // so if not opening the original after open a restore,
                    // it will be the 2ndly lived tab like _v32 after _v35, etc
                    if (StudioViewModel.Descriptor.DoBeforeRestoringVersion != null)
                    {
                        StudioViewModel.Descriptor.DoBeforeRestoringVersion(pProjectNode);
                    }
                    // Failing to close is somewhat inconsequential based on the original preconditions of the if statement,
                    // so failing to close will not prevent rest of logic.
                    else if(Documents[fileName] != null)
                    {
                        Documents.Close(fileName);
                    }

                    // delete the downloaded file
                    FileDelete(fileName);
                }

                var isSuccess = true;
                var needsDownload = true;

                // An existing file is reused only if its CRC equals pRevisionCRC; for example, a
                // matching CRC skips the download and opens the file on disk.
                if (File.Exists(fileName))
                {
                    try
                    {
                        StudioCRC CRC = await new CrcCalculator().Calculate(fileName);
                        needsDownload = !pRevisionCRC.Equals(CRC);
                    }
                    catch
                    {
                        needsDownload = true; // We didn't know what this file is and therefore we will overwrite the file and create a new one.
                    }
                }

                // Any failure to compute the CRC leaves needsDownload true, so the file is
                // overwritten.
                if (needsDownload)
                {
                    var downloadArgs = new DownloadFileVersionArgs(pRevisionId, pRevisionCRC, fileName);
                    isSuccess = await DownloadAndShowProgress(pProjectNode, downloadArgs).ConfigureAwait(true);

                    // A zero-byte file after download is treated as a failure unless the expected
                    // CRC's AsInt is 0; it is logged and deleted, and nothing opens.
                    if (File.Exists(fileName) && new FileInfo(fileName).Length == 0 &&
                        pRevisionCRC.AsInt != 0)
                    {
                        pProjectNode.ProjectFile.Project?.Logger.Error("Unexpected empty file after download");
                        isSuccess = false;
                        FileDelete(fileName);
                    }
                }

                if (isSuccess)
                {
                    ProjectFileRevisionNode newFileNode = null;
                    // A revision node carrying the display number is built only when the indicator
                    // is shown; otherwise the original node is opened.
                    if (showVersionString)
                        newFileNode = new ProjectFileRevisionNode(pProjectNode.Parent, pProjectNode.ProjectFile, pProjectNode.ViewModel, fileName, pDisplayNumber);

                    await OpenOrUpdateDocument(newFileNode ?? pProjectNode, fileName, showVersionString, pDisplayNumber).ConfigureAwait(true);

                    // Puts back a working copy object for files that started as working copies,
                    // replacing the project copy made above.
                    if (isWorkingCopy)
                            pProjectNode.ProjectFile = _project.ProjectItemFactory.GetWorkingCopy(_project, _project.Connection, pProjectNode.ProjectFile.Info);
                } 
            }
        }
    }
}
