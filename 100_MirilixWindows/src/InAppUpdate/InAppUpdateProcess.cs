/*
 * Checks a server for a newer installer, downloads it, verifies it against a multipart MD5 hash
 * and runs it when the application shuts down. CheckForUpdatesAsync, and GetOcrMsiAsync for a
 * fixed OCR package, first try VerifyAndInstallUpdateAsync on a file already on disk. Only if that
 * fails do they call DownloadVerifyAndInstallUpdateAsync, which resumes an existing BITS job or
 * partial custom download, or else shows release notes and starts a fresh BITS download with the
 * streaming downloader as fallback. A failed or unverified download leads to a retry prompt, which
 * cleans the update folder and retries with the custom downloader first. One ProgressViewModel is
 * shared across the check, download and verify phases, and _downloadInProgress lets a repeated
 * call reattach to a running download.
 */
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Windows.Dialogs.InAppUpdates;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Windows.InAppUpdate
{
    using Redline = Mirilix.Framework.Redline;

    public class InAppUpdateProcess
    {
        /// <summary>
        /// Says what started the update. Startup stays quiet unless a download must start, Menu
        /// ignores the remind-me-later delay, and Ocr skips the release-notes dialog.
        /// </summary>
        public enum UPDATE_INVOKER
        {
            Startup,
            Menu,
            Ocr
        }

        private readonly IUpdateClientFactory _updateClientFactory;
        /// <summary>
        /// Sent to the server in every UpdateRequest built by CheckNewUpdateExistsAsync.
        /// </summary>
        private readonly int _serial;
        private readonly ILogger _logger;
        private readonly IAnalytics? _analytics;
        private readonly VersionHelper _versionHelper;

        /// <summary>
        /// A non-Menu check is skipped until this many hours have passed since the user chose to be
        /// reminded later.
        /// </summary>
        private const double REMIND_LATER_MAX_HOURS = 24.0;
        private const string UPDATE_FOLDER = "Update";
        /// <summary>
        /// The main installer is named by the server version followed by this suffix, and
        /// CleanupDownloads deletes any top-level file that ends with it.
        /// </summary>
        private const string INSTALLER_DEFAULT_FILENAME = "_RevuInstaller.exe";
        /// <summary>
        /// Fixed name of the OCR package in the update folder. It does not match the installer
        /// suffix pattern, so CleanupDownloads deletes it separately.
        /// </summary>
        private const string MSI_INSTALLER_FILENAME = "ZenneTra x64 21.msi";

        /// <summary>
        /// Created lazily on the first download and kept, so later calls can ask whether a BITS job
        /// exists for an installer path.
        /// </summary>
        private BitsDownloader? _bitsDownloader;
        /// <summary>
        /// Replaced by a new instance for every custom download, bound to the DownloadInfo and
        /// progress dialog current at that moment.
        /// </summary>
        private ResumableStreamingDownloader? _customDownloader;

        /// <summary>
        /// True only while a BITS or custom download is being awaited. A re-entrant
        /// CheckForUpdatesAsync reads it to reopen the running download's dialog instead of
        /// starting a second check.
        /// </summary>
        private bool _downloadInProgress = false;
        /// <summary>
        /// Shared by every phase. The Set/Show helpers replace it with a new instance once it has
        /// closed, so code must read the field afresh rather than keep an old reference, and
        /// downloads observe its CancellationToken for user cancellation.
        /// </summary>
        private ProgressViewModel _progress;

        public InAppUpdateProcess(IUpdateClientFactory updateClientFactory, IBrandManager brand, int serial,
            ILogger? logger = null, IAnalytics? analytics = null)
        {
            // Only the client factory is required; the logger and analytics may be null and are
            // called through ?. in this class.
            _updateClientFactory = updateClientFactory ?? throw new ArgumentNullException(nameof(updateClientFactory));
            _serial = serial;
            _analytics = analytics;
            _logger = logger;
            _versionHelper = new VersionHelper(brand);
            _progress = new ProgressViewModel(CoreLoc.Translated.StrUpdateRevu, true, false)
            {
                CanMinimize = true,
                ApplicationSetsProgressMessage = true
            };
        }

        public async Task GetOcrMsiAsync()
        {
            // The same registry switch that blocks update checks also blocks this OCR download;
            // only an analytics event is recorded.
            if (GenericRegistryValues.IsInAppUpdatesDisabled)
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "InAppUpdatesDisabled");
                return;
            }
            try
            {
                // The package is described by fixed values instead of a server response. The
                // file's length must equal fileSize exactly, or VerifyAndInstallUpdateAsync skips
                // hashing and reports false.
                var version = "21.0.30";
                var url = "https://downloads.example/OCRMSI";
                var fileSize = 985800704;
                var hashInfo = "03daf9f646e43011486626129f8d172d-118"; //OCR MSI md5 hash info
                var productDisplayName = CoreLoc.Const.StrOcrUpdaterDisplayName;

                var updateInfo = new UpdateInfo(version, url, fileSize, hashInfo, productDisplayName);
                var ocrDownloadInfo = new DownloadInfo(updateInfo, Path.Combine(GetUpdateFolder(), MSI_INSTALLER_FILENAME));

                //Check state first to see if already downloaded and/or ready to install.
                var done = await VerifyAndInstallUpdateAsync(ocrDownloadInfo, true);
                // VerifyAndInstallUpdateAsync also returns false when a complete-sized file fails
                // its hash check, so a corrupt file falls through to the download path as well.
                if (!done) //Download and verify & install - Pass in type of Update, as it can be different for the Update Info UX
                    await DownloadVerifyAndInstallUpdateAsync(ocrDownloadInfo, UPDATE_INVOKER.Ocr);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed OCR fetch never reaches the caller.
                _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Error Updating Mirilix OCR", e);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: reattach to a running download, the disabled switch, the
        /// mutex, the remind-later delay, the server query, the version comparison, the on-disk
        /// installer, and finally the download.
        /// </summary>
        public async Task CheckForUpdatesAsync(UPDATE_INVOKER invoker)
        {
            //Needed for updates progress
            var showProgress = invoker != UPDATE_INVOKER.Startup;

            //If another thread of BB is already downloading an update, resume the download and don't run the rest of this logic
            if (_downloadInProgress)
            {
                // Reactivates the existing dialog so the user sees the download that is already
                // running.
                if (!_progress.Activated)
                    _progress.Activated = true;

                // Because _downloadInProgress is true, this keeps the current _progress instance,
                // which the running downloader still reports to.
                SetProgressToDownloading(showProgress);
                return;
            }

            if (GenericRegistryValues.IsInAppUpdatesDisabled)
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "InAppUpdatesDisabled");
                return;
            }

            // Declared outside the try so the finally block can see whether this call actually
            // took the lock.
            BBMutex multipleInstanceMutex = null;
            MutexState multipleInstanceMutexLockState = MutexState.Uninitialized;

            try
            {
                //Mutex check to see if another InAppUpdate Process for any BB app is running
                multipleInstanceMutex = new BBMutex(BBMutex.InAppUpdateMutexKey, true);
                // Any result other than Locked ends the check without a message, even when the
                // user clicked the menu item.
                multipleInstanceMutexLockState = multipleInstanceMutex.WaitOneTimed();
                if (multipleInstanceMutexLockState != MutexState.Locked)
                    return;

                // Only Menu bypasses the postponement; Startup and Ocr both wait for the
                // remind-later period to expire.
                if (invoker != UPDATE_INVOKER.Menu)
                {
                    if (!GetIsRemindMeLaterTimeExpired())
                        return;
                }

                //Check for new dowload Info
                var updateInfo = await CheckNewUpdateExistsAsync(showProgress);
                // Null covers a cancelled check, a declined retry prompt and any silent failure
                // during a startup check.
                if (updateInfo == null)
                    return;

                //Check if new version
                var isNewVersion = _versionHelper.IsNewVersion(updateInfo.Version, showProgress);
                if (!isNewVersion)
                {
                    //Users first click always needs to show this response if update fails due to no connection or no new version.
                    if (showProgress)
                        await ShowUpdateToDate();
                    // A quiet startup check that finds no newer version ends with no UI at all.
                    return;
                }

                //Check state first to see if already downloaded and/or ready to install.
                var done = await VerifyAndInstallUpdateAsync(updateInfo, showProgress);
                // A ready installer that fails only the size or hash check falls through to a new
                // download here.
                if (!done)
                    await DownloadVerifyAndInstallUpdateAsync(updateInfo, invoker);
            }
            catch (Exception e)
            {
                // Exceptions from any step are logged and swallowed, and the finally block still
                // releases the mutex.
                _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Error Checking updates", e);
            }
            finally
            {
                // The mutex is released only when this call acquired it; releasing a mutex the
                // thread does not own throws.
                if (multipleInstanceMutexLockState == MutexState.Locked)
                {
                    multipleInstanceMutex?.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Closes the dialog whatever the hash result is; CloseProgress does nothing when no dialog
        /// was shown.
        /// </summary>
        private async Task<bool> VerifyDownloadAsync(DownloadInfo info, bool showProgress)
        {
            SetProgressToVerifyDownload(showProgress, info.ProductName);

            // Checks the whole file against info.Hash using multipart MD5, not a single plain MD5
            // digest.
            var verifyObj = new MultiPartMD5(_logger);
            var isVerified = await verifyObj.VerifyMd5Hash(info.InstallerFilePath, info.Hash, _analytics);

            CloseProgress();
            return isVerified;
        }

        /// <summary>
        /// Calls both CloseProgress and RequestClose, but only while the dialog is open, so
        /// repeated calls after it closes do nothing.
        /// </summary>
        private void CloseProgress()
        {
            if (_progress.IsOpen)
            {
                _progress.CloseProgress();
                _progress.RequestClose(BBDialogResult.None);
            }
        }

        /// <summary>
        /// The stored value is DateTime.ToBinary of local time, written by ShowInstallUpdateNow.
        /// For example, with a postponement at 09:00, a check at 08:59 the next day gives 23.98
        /// hours and returns false, while 09:00 returns true and clears the stamp.
        /// </summary>
        private bool GetIsRemindMeLaterTimeExpired()
        {
            //Test if time remind me later has elapse and notification of the update should show.
            //24 hours have to elapse before the later timestamp is deleted.
            var remindLaterDate = GenericRegistryValues.PostponedUpdateTimeStamp;
            // Zero means no postponement is stored, so the check may proceed.
            if (remindLaterDate == 0)
                return true;

            var dateFromBinary = DateTime.FromBinary(remindLaterDate);
            var now = DateTime.Now;
            var diff = now.Subtract(dateFromBinary);

            var isTimeExpired = false;
            if (diff.TotalHours >= REMIND_LATER_MAX_HOURS)
            {
                isTimeExpired = true;
                // Clearing the stamp lets later checks return at the zero test without doing date
                // arithmetic.
                GenericRegistryValues.PostponedUpdateTimeStamp = 0;
            }

            return isTimeExpired;
        }
        
        /// <summary>
        /// Loops until a response arrives. With UI shown, each failure offers a retry; otherwise it
        /// returns null. The result points into the update folder as version plus installer suffix.
        /// </summary>
        private async Task<DownloadInfo?> CheckNewUpdateExistsAsync(bool showProgress)
        {
            // Stays None when no UI is shown, so a quiet startup request cannot be cancelled.
            CancellationToken ctsg = CancellationToken.None;
            UpdateResponse response = null;

            while (response == null)
            {
                try
                {
                    if (showProgress)
                    {
                        ShowCheckUpdateProgress();
                        // The token is read after ShowCheckUpdateProgress because that call may
                        // have replaced _progress.
                        ctsg = _progress.CancellationToken;
                    }

                    // The third argument is true on a 32-bit operating system, and the UI language
                    // short code is sent along with it.
                    var request = new UpdateRequest(_versionHelper.GetCurrentVersion(), _serial, !Environment.Is64BitOperatingSystem,
                        LocalizationUtil.CurrentLanguage.ShortCode);

                    // A new client is created and disposed on each pass through the loop, so each
                    // retry starts with a fresh client.
                    using (var client = await _updateClientFactory.CreateClient())
                    {
                        response = await client.PostRequest(request, ctsg);
                    }
                }
                catch (Exception e)
                {
                    // A user cancellation ends the check with null and no retry prompt.
                    if (ctsg.IsCancellationRequested)
                        return null;

                    _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Client Error", e);
                    if (showProgress)
                    {
                        // The checking dialog must close before the modal retry prompt appears.
                        CloseProgress();

                        // Retry loops back and shows the checking dialog again; Close falls
                        // through to return null.
                        if (await ShowRetryCheckUpdates())
                            continue;
                    }

                    return null;
                }
                finally
                {
                    // This also runs on success, so the checking dialog is closed before the
                    // version comparison and the release notes.
                    if (showProgress)
                        CloseProgress();
                }
            }

            //Generate Download Info from received info.
            return new DownloadInfo(response.Update, Path.Combine(GetUpdateFolder(), response.Update.Version + INSTALLER_DEFAULT_FILENAME));
        }

        /// <summary>
        /// Reached only for user-invoked checks whose server version is not newer.
        /// </summary>
        private async Task ShowUpdateToDate()
        {
            var messageBoxViewModel = new MessageBoxViewModel(
                CoreLoc.Translated.StrUpdateRevu,
                CoreLoc.Translated.StrRevuUpToDate,
                CoreLoc.Translated.StrRevuUpToDateMsg,
                AlertButtons.Ok, AlertIcons.Mirilix,
                false);
            await messageBoxViewModel.DialogService.ShowModalAsync(messageBoxViewModel);
        }

        /// <summary>
        /// Returns true only when Retry is chosen; any other result counts as Close.
        /// </summary>
        private async Task<bool> ShowRetryCheckUpdates()
        {
            var messageBox = new MessageBoxViewModel(
                CoreLoc.Translated.StrUpdateRevu,
                CoreLoc.Translated.StrUnableToConnect,
                CoreLoc.Translated.StrUnableToConnectMsg,
                AlertIcons.Error, false,
                new[] { CoreLoc.Translated.StrRetry, CoreLoc.Translated.StrClose },
                pDefaultResultText: CoreLoc.Translated.StrRetry);

            await messageBox.DialogService.ShowModalAsync(messageBox);

            return messageBox.ResultText == CoreLoc.Translated.StrRetry;
        }

        /// <summary>
        /// The same Retry/Close contract as ShowRetryCheckUpdates, but worded for a failed or
        /// unverified download.
        /// </summary>
        private async Task<bool> ShowRetryFailedUpdate()
        {
            var errMsg = new MessageBoxViewModel(
                CoreLoc.Translated.StrUpdateRevu,
                CoreLoc.Translated.StrErrDownloadingUpdate,
                CoreLoc.Translated.StrErrDownloadingUpdateMsg,
                AlertIcons.Error, false,
                new[] { CoreLoc.Translated.StrRetry, CoreLoc.Translated.StrClose },
                pDefaultResultText: CoreLoc.Translated.StrRetry);

            await errMsg.DialogService.ShowModalAsync(errMsg);

            return errMsg.ResultText == CoreLoc.Translated.StrRetry;
        }

        /// <summary>
        /// Install proceeds only if the disk check passes. Any other choice stores the postponement
        /// that GetIsRemindMeLaterTimeExpired reads.
        /// </summary>
        private async Task<bool> ShowInstallUpdateNow(string path, long requiredFileSize)
        {
            var shouldInstall = false;
            var installMsgbox = new MessageBoxViewModel(
                CoreLoc.Translated.StrUpdateRevu,
                CoreLoc.Translated.StrUpdateReady,
                CoreLoc.Translated.StrUpdateReadyMsg,
                AlertIcons.Mirilix, false,
                new[] { CoreLoc.Translated.StrUpdateInstall, CoreLoc.Translated.StrRemindMeLater },
                pDefaultResultText: CoreLoc.Translated.StrUpdateInstall);

            await installMsgbox.DialogService.ShowModalAsync(installMsgbox);
            if (installMsgbox.ResultText == CoreLoc.Translated.StrUpdateInstall)
            {
                // When space is short the helper shows its own message, and neither install nor
                // postponement happens.
                if (await CheckDiskSpaceDisplayMsgAsync(path, requiredFileSize))
                    shouldInstall = true;
            }
            else
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "RemindMeLater");
                // Stored with ToBinary and read back with FromBinary, then compared with
                // DateTime.Now.
                GenericRegistryValues.PostponedUpdateTimeStamp = DateTime.Now.ToBinary();
            }

            return shouldInstall;
        }

        /// <summary>
        /// An existing BITS job for the path takes precedence. Otherwise a partial file together
        /// with saved offsets resumes through the custom downloader, and with neither present it
        /// returns false.
        /// </summary>
        private async Task<bool> ResumeExistingJob(DownloadInfo info)
        {
            //Restart job and download to complete from existing file
            var downloadedAndVerified = false;
            // _bitsDownloader is set by DownloadVerifyAndInstallUpdateAsync before this method is
            // reached.
            if (_bitsDownloader.DoesJobExist(info.InstallerFilePath))
            {
                // Raised around the resume and lowered in finally, so an exception cannot leave it
                // set.
                _downloadInProgress = true;
                try
                {
                    downloadedAndVerified = await _bitsDownloader.ResumeJobAsync(info.ProductName, _progress);
                }
                finally
                {
                    _downloadInProgress = false;
                }
            }
            else if (File.Exists(info.InstallerFilePath) && !string.IsNullOrEmpty(GenericRegistryValues.InAppUpdtResumingFileOffsets))
            {
                // The custom path raises and lowers _downloadInProgress itself.
                downloadedAndVerified = await DownloadUpdatesUsingCustomAsync(info);
            }

            return downloadedAndVerified;
        }

        /// <summary>
        /// BITS is tried first. The custom downloader runs only when BITS failed without a user
        /// cancel, so a cancel does not start a second download.
        /// </summary>
        private async Task<bool> DownloadUpdate(DownloadInfo info)
        {
            var downloadedAndVerified = await StartNewDownloadUsingBITSAsync(info);

            //try the custom httpWebrequest download
            if (!downloadedAndVerified)
            {
                if (!_progress.CancellationToken.IsCancellationRequested)
                {
                    //if this fails, retry without resuming check if there are any files in the Folder to attempt to cleanup.
                    CleanupDownloads();
                    downloadedAndVerified = await DownloadUpdatesUsingCustomAsync(info);
                }
            }

            return downloadedAndVerified;
        }

        /// <summary>
        /// A fresh dialog is built only when the current one is closed and no download is running,
        /// so a live downloader never loses its dialog.
        /// </summary>
        private void SetProgressToDownloading(bool showProgress)
        {
            if (!_progress.IsOpen && !_downloadInProgress)
            {
                _progress = new ProgressViewModel(CoreLoc.Translated.StrUpdateRevu, true, false);
            }

            _progress.IsIndeterminate = false;
            _progress.CanCancel = true;
            _progress.Message = CoreLoc.Translated.StrDownloadingUpdate;
            _progress.ProgressBarMessage = CoreLoc.Translated.StrInitializing;
            _progress.CanMinimize = true;
            _progress.ApplicationSetsProgressMessage = true;
            _progress.CancelConfirmationRequired = true;

            // ShowAsync is not awaited, so the download starts while the dialog stays up and
            // reports progress.
            if (showProgress && !_progress.IsOpen)
                _progress.DialogService.ShowAsync(_progress);
        }

        /// <summary>
        /// Unlike the downloading setup, this returns early when showProgress is false, so a quiet
        /// verification changes no dialog state.
        /// </summary>
        private void SetProgressToVerifyDownload(bool showProgress, string productName)
        {
            if (!showProgress)
                return;

            if (!_progress.IsOpen)
            {
                _progress = new ProgressViewModel(CoreLoc.Translated.StrUpdateRevu, false, false);
            }

            // Verification cannot be cancelled, so cancellation and its confirmation are turned
            // off.
            _progress.IsIndeterminate = true;
            _progress.CanCancel =  false;
            _progress.Message = string.Format(CoreLoc.Translated.StrVerifyingDot3X, productName);
            _progress.ProgressBarMessage = "";
            _progress.SecondaryMessage = "";
            _progress.CustomCancelMessageHeader = "";
            _progress.CancelConfirmationRequired = false;
            if (!_progress.IsOpen)
                _progress.DialogService.ShowAsync(_progress);
        }

        /// <summary>
        /// Same layout as the verify dialog; because CanCancel is false, the token handed to the
        /// request is cancelled only by the dialog's own means.
        /// </summary>
        private void ShowCheckUpdateProgress()
        {
            if (!_progress.IsOpen)
            {
                _progress = new ProgressViewModel(CoreLoc.Translated.StrUpdateRevu, false, false);
            }

            _progress.IsIndeterminate = true;
            _progress.CanCancel =  false;
            _progress.Message = CoreLoc.Translated.StrCheckingForUpdates;
            _progress.ProgressBarMessage = "";
            _progress.SecondaryMessage = "";
            _progress.CustomCancelMessageHeader = "";
            _progress.CancelConfirmationRequired = false;
            if (!_progress.IsOpen)
                _progress.DialogService.ShowAsync(_progress);
        }

        /// <summary>
        /// tryCustomFirst is true only when RetryDownloadAsync calls this after a failed attempt.
        /// </summary>
        private async Task DownloadVerifyAndInstallUpdateAsync(DownloadInfo info, UPDATE_INVOKER invoker, bool tryCustomFirst = false)
        {
            GenericRegistryValues.InAppUpdateVersionToSkip = "";
            // Created here so the DoesJobExist check below always has an instance.
            _bitsDownloader ??= new BitsDownloader(_logger);

            //Show progress if the user initiated the update or no job needs to resume.
            var existingBitsJobFound = _bitsDownloader.DoesJobExist(info.InstallerFilePath) || 
                (File.Exists(info.InstallerFilePath) && !string.IsNullOrEmpty(GenericRegistryValues.InAppUpdtResumingFileOffsets));
            // Startup with a resumable job resumes quietly; any other combination shows progress.
            // For example, Startup with a job gives false, Menu with a job gives true and Startup
            // with no job gives true.
            var showProgress = !existingBitsJobFound || invoker != UPDATE_INVOKER.Startup;
            bool downloadedAndVerified;

            //Check for existing bits job
            //BITS download takes precedence if the user updated normally.  If they never updated normally, BITS job doesn't exist, try custom.
            if (existingBitsJobFound)
            {
                SetProgressToDownloading(showProgress);
                downloadedAndVerified = await ResumeExistingJob(info);
            }
            else if (tryCustomFirst)
            {
                //Try the custom download first if the download+install already failed with normal method.
                SetProgressToDownloading(true);
                // The custom downloader runs alone here, with no BITS fallback.
                downloadedAndVerified = await DownloadUpdatesUsingCustomAsync(info);
            }
            else
            {
                //Start a new update download
                var appUpdateNotesVM = new AppUpdateNotesViewModel(info, _logger, _analytics);

                // Any leftover checking dialog is closed before the modal release notes appear.
                CloseProgress();

                BBDialogResult dlgResult = BBDialogResult.OK;
                // OCR skips the release notes, so dlgResult stays OK and the download starts
                // directly.
                if (invoker != UPDATE_INVOKER.Ocr)
                    dlgResult = await appUpdateNotesVM.DialogService.ShowModalAsync(appUpdateNotesVM, Redline.Core.ParentWindow);
                if (dlgResult == BBDialogResult.OK)
                {
                    //If user agrees to update, start download
                    SetProgressToDownloading(true);
                    downloadedAndVerified = await DownloadUpdate(info);
                }
                else
                {
                    // Declining the notes ends the flow with no retry prompt and no postponement
                    // stamp.
                    return;
                }
            }

            if (_progress is null)
            {
                return; //canceled
            }

            // A cancelled download returns silently instead of offering a retry.
            if ((_progress != null) && _progress.CancellationToken.IsCancellationRequested)
                return; //canceled

            //If the download failed for any reason, prompt user to try again.
            if (!downloadedAndVerified)
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadFailedNotCancelled");
                // The retry path may call this method again recursively with tryCustomFirst set.
                await RetryDownloadAsync(info, invoker);
                return;
            }
            

            //Verify the Installer
            if (!await VerifyAndInstallUpdateAsync(info, showProgress))
            {
                // False means a size mismatch or a failed hash. True means the install prompt was
                // shown, even if the user postponed it.
                await RetryDownloadAsync(info, invoker);
                return;
            }
        }

        /// <summary>
        /// Hashing runs only when the file exists and its length equals FileSize exactly. The
        /// result reflects verification only, not whether the user then agreed to install.
        /// </summary>
        private async Task<bool> VerifyAndInstallUpdateAsync(DownloadInfo info, bool showProgress)
        {
            if (!File.Exists(info.InstallerFilePath) || new FileInfo(info.InstallerFilePath).Length != info.FileSize)
                return false;

            //Verify the Installer
            var downloadedAndVerified = await VerifyDownloadAsync(info, showProgress);


            if (downloadedAndVerified)
            {
                await StartInstallAsync(info);
            }

            return downloadedAndVerified;
        }

        /// <summary>
        /// Retry deletes the installer files and offsets, then re-enters the download flow with the
        /// custom downloader first. Each further failure prompts again, so the chain ends only on
        /// success, cancellation or the user declining.
        /// </summary>
        private async Task RetryDownloadAsync(DownloadInfo info, UPDATE_INVOKER invoker)
        {
            _logger?.Debug("InAppUpdateProcess." + GetCallerName(), "Download either failed or could not be verified.");
            CloseProgress();
            if (await ShowRetryFailedUpdate())
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadRetryYes");
                CleanupDownloads();
                await DownloadVerifyAndInstallUpdateAsync(info, invoker, true);
            }
            else
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadRetryNo");
            }
        }

        private async Task<bool> DownloadUpdatesUsingCustomAsync(DownloadInfo info)
        {
            // The custom downloader is created for each download, with the current info and
            // progress.
            _customDownloader = new ResumableStreamingDownloader(_logger, info, _progress);

            _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadCustom");
            var downloadStart = DateTime.UtcNow;
            _downloadInProgress = true;
            var downloadedAndVerified = await _customDownloader.DownloadFileAsync();
            _downloadInProgress = false;
            if (downloadedAndVerified)
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadTimeCustom",
                    (int)DateTime.UtcNow.Subtract(downloadStart).TotalSeconds);

            return downloadedAndVerified;
        }

        private async Task<bool> StartNewDownloadUsingBITSAsync(DownloadInfo info)
        {
            // Old installers, the OCR file and the saved offsets are removed so the BITS job
            // writes a fresh file.
            CleanupDownloads();
            _bitsDownloader ??= new BitsDownloader(_logger);

            _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadBITS");
            var downloadStart = DateTime.UtcNow;
            _downloadInProgress = true;
            bool downloadedAndVerified;
            try
            {
                downloadedAndVerified = 
                    await _bitsDownloader.DownloadFileAsync(info.Url, info.InstallerFilePath, info.ProductName, _progress);
            }
            finally
            {
                // Cleared in finally so a throwing BITS download cannot block later checks.
                _downloadInProgress = false;
            }
            if (downloadedAndVerified)
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "DownloadTimeBITS",
                    (int)DateTime.UtcNow.Subtract(downloadStart).TotalSeconds); 

            return downloadedAndVerified;
        }

        private async Task StartInstallAsync(DownloadInfo info)
        {
            // Requires free space of twice the installer size on its drive; a 500 MB installer
            // needs 1000 MB free.
            if (await ShowInstallUpdateNow(info.InstallerFilePath, info.FileSize * 2))
            {
                // The handler is added only when OnRedlineShutdownIsEmpty reports true, which
                // keeps repeated install calls from queuing more launches.
                if (Revu.Application.OnRedlineShutdownIsEmpty())
                {
                    Revu.Application.OnRedlineShutdown += () =>
                    {
                        // The analytics event and the launch run inside the shutdown handler,
                        // after Close has begun, using the captured info.
                        _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, new[]
                        {
                            new KeyValuePair<string, string>("evName", "InstallationStarted"),
                            new KeyValuePair<string, string>("update_version", info.Version),
                            new KeyValuePair<string, string>("update_hash", info.Hash),
                            new KeyValuePair<string, string>("update_size", info.FileSize.ToString(CultureInfo.InvariantCulture))
                        });

                        // The installer is started by its path alone; a .exe or .msi file goes
                        // through the same call.
                        Process.Start(new ProcessStartInfo(info.InstallerFilePath));
                    };
                }

                // Close runs even when the handler was not added, so the application still shuts
                // down.
                Revu.Application.Close();
            }
        }

        //setup a logging method that gets the calling method name automatically
        private static string GetCallerName([CallerMemberName] string caller = null)
        {
            // The compiler fills in the caller's member name, so in CleanupDownloads the log
            // source reads "InAppUpdateProcess.CleanupDownloads".
            return caller;
        }

        /// <summary>
        /// Each deletion has its own try, so one locked file does not stop the rest. The resume
        /// offsets are cleared at the end, so no later resume is tried against a deleted file.
        /// </summary>
        private void CleanupDownloads()
        {
            var updateFolder = GetUpdateFolder();
            // The empty default lets the loop run with nothing to do if enumeration throws.
            IEnumerable<string> downloadCandidates = new List<string>();
            try
            {
                // Matches installers of every version in the top folder, not just the current one.
                downloadCandidates = Directory.EnumerateFiles(updateFolder, "*" + INSTALLER_DEFAULT_FILENAME,
                    SearchOption.TopDirectoryOnly);
            }
            catch (Exception e)
            {
                _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Error enumerating files.", e);
            }

            foreach (var downloadCandidate in downloadCandidates)
            {
                try
                {
                    File.Delete(downloadCandidate);
                }
                catch (Exception e)
                {
                    _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Error deleting files", e);
                }
            }

            try
            {
                //Empty Msi OCR folder
                var ocrMsiFullName = Path.Combine(updateFolder, MSI_INSTALLER_FILENAME);
                
                // Removing the OCR package here means OCR must be downloaded again after any
                // cleanup.
                if (File.Exists(ocrMsiFullName))
                    File.Delete(ocrMsiFullName);
            }
            catch (Exception e)
            {
                _logger?.Err("InAppUpdateProcess." + GetCallerName(), "Error deleting OCR file", e);
            }
            
            //Clear registry entries.
            GenericRegistryValues.InAppUpdtResumingFileOffsets = "";
        }

        /// <summary>
        /// Resolved under the application-data folder and created on demand, so callers always get
        /// a directory that exists.
        /// </summary>
        private static string GetUpdateFolder()
        {
            var folder = Path.Combine(
                LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData), UPDATE_FOLDER);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            return folder;
        }

        /// <summary>
        /// This function returns a success/fail result and displays an error message if 
        /// the available disk space is less than the required disk space
        /// </summary>
        /// <param name="path">a file path for checking the drive's disk space</param>
        /// <param name="requiredDiskSpace">in bytes</param>
        /// <returns>True if there is enough space.  False if there is not.</returns>
        public static async Task<bool> CheckDiskSpaceDisplayMsgAsync(string path, long requiredDiskSpace)
        {
            var suceeded = true;

            // A path with no root returns false without showing any message.
            if (string.IsNullOrEmpty(Path.GetPathRoot(path)))
                return false;

            // DriveInfo accepts the full file path and measures the drive that holds it.
            var drive = new DriveInfo(path);
            var availableFreeSpace = drive.AvailableFreeSpace;
            
            if (availableFreeSpace < requiredDiskSpace)
            {
                // This method is static, so it gets analytics from the factory instead of the
                // instance field.
                Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics()?.EventTrack(
                    Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.InAppUpdates, "NotEnoughDiskSpace");
                suceeded = false;
                // Values are shown in binary gigabytes; 2147483648 bytes required and 1073741824
                // available display as 2.0 and 1.0.
                const float BYTES_PER_GB = 1073741824f;
                float requiredGb = requiredDiskSpace / BYTES_PER_GB;
                float availableGb = availableFreeSpace / BYTES_PER_GB;
                
                var messageBoxViewModel = new MessageBoxViewModel(
                    CoreLoc.Translated.StrUpdateRevu,
                    CoreLoc.Translated.StrUpdateInsufficientDiskSpace,
                    string.Format(CoreLoc.Translated.StrUpdateInsufficientDiskSpaceSize, requiredGb, availableGb),
                    AlertButtons.Ok, AlertIcons.Error, false);
                await messageBoxViewModel.DialogService.ShowModalAsync(messageBoxViewModel);
            }

            return suceeded;
        }
    }
}
