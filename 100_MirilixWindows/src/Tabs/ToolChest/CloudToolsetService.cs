/*
 * Coordinates sending local shared toolsets to a cloud service through CloudToolsetClient and
 * reflects the results in the Tool Chest tab. Initialize must run first: it creates the client,
 * reads the user profile and, depending on the profile's sync and opt-in values, asks for consent,
 * shows the opt-in menu item or starts a background upload. EnsureToolsetsUploaded compares the
 * tab's toolsets with those the service already holds, saves each missing one to a temporary file
 * and uploads it in batches of ten. Every upload requests a staging URL, PUTs the file and then
 * confirms it. The whole run ends with one success or failure dialog.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Util;
using Mirilix.Revu;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs.ToolSet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

    /// <summary>
    /// Service to coordinate toolset upload between CloudToolsetClient and ToolChestView
    /// </summary>
    public class CloudToolsetService
    {
        /// <summary>
        /// Pairs a queued toolset view with the temporary file saved from it, so the upload reads
        /// that copy and the copy can be deleted afterwards.
        /// </summary>
        private struct ToolsetUpload
        {
            public ToolChestViewToolSet toolset;
            public string tempFileName;
        }

        /// <summary>
        /// Backs Instance, so the shared service is only constructed the first time Instance is
        /// read.
        /// </summary>
        private static readonly Lazy<CloudToolsetService> Lazy = new Lazy<CloudToolsetService>(() => new CloudToolsetService());

        /// <summary>
        /// Stays null until Initialize is given a non-blank endpoint; every other method calls
        /// through it.
        /// </summary>
        private CloudToolsetClient _client;

        /// <summary>
        /// Mirilix cloud root URI.
        /// </summary>
        private string _mirilixCloudUri;

        public static CloudToolsetService Instance
        {
            get { return Lazy.Value; }
        }
        /// <summary>
        /// Raised by SetShowOptInMenuItem with the new value of ShowOptInMenuItem.
        /// </summary>
        public event Action<bool> OptInChanged;

        public bool ShowOptInMenuItem { get; private set; }

        public CloudToolsetService()
        {
        }


        /// <summary>
        /// Start the initialization process for the Cloud Toolset Service.
        /// This function will do nothing if cloudToolsetEndpoint is empty or null.
        /// </summary>
        /// <param name="cloudToolsetEndpoint">Cloud endpoint for toolsets</param>
        /// <param name="mirilixCloudUri">Mirilix cloud root URI</param>
        /// <param name="GetToken">Function that refreshes Cloud token</param>
        /// <returns></returns>
        public async Task Initialize(string cloudToolsetEndpoint, string mirilixCloudUri, Func<Task<string>> GetToken)
        {
            try
            {
                // A blank endpoint means cloud toolsets are off: the method returns before any
                // client, request or dialog exists.
                if (string.IsNullOrWhiteSpace(cloudToolsetEndpoint))
                {
                    return;
                }
                _client = new CloudToolsetClient(cloudToolsetEndpoint, GetToken);
                _mirilixCloudUri = mirilixCloudUri ?? "https://cloud.example/";
                CloudToolsetClient.GetUserProfileResponse response = await _client.GetUserProfile();
                // Server-supplied text is shown modally before the profile is acted on.
                if (response.DisplayMessage)
                {
                    DisplayMessage(response.DisplayText);
                }
                CloudToolsetClient.UserProfile userProfile = response.Profile;
                // Only a sync-enabled profile leads anywhere: an unset OptIn opens the consent
                // dialog, false exposes the opt-in menu item, and true queues an upload.
                if (userProfile.SyncEnabled)
                {
                    if (!userProfile.OptIn.HasValue)
                    {
                        // No choice made yet: ask the user to confirm
                        await ShowToolsetUploadConfirmation();
                    }
                    else if (userProfile.OptIn == false)
                    {
                        // User has opted out
                        SetShowOptInMenuItem(true);
                    }
                    else
                    {
                        // Fire and forget
                        Redline.Core.GetInvoker().BeginInvoke(new Action(async () =>
                        {
                            // Queued through the invoker so Initialize returns without waiting;
                            // passing false applies the per-session limit on repeat uploads.
                            await EnsureToolsetsUploaded(false);
                        }));
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the profile request or the consent dialog end up here, so Initialize
                // never throws.
                PDFUtil.Report.Err(e);
            }
        }

        private void SetShowOptInMenuItem(bool value)
        {
            // The property is set before the event fires, so handlers that read ShowOptInMenuItem
            // see the new value.
            ShowOptInMenuItem = value;
            OptInChanged?.Invoke(value);
        }


        /// <summary>
        /// A dialog for accepting Cloud Sync.
        /// </summary>
        /// <returns></returns>
        public async Task ShowToolsetUploadConfirmation()
        {
            ToolsetUploadConfirmationViewModel vm = new ToolsetUploadConfirmationViewModel();
            // Only a Yes result counts as opting in; any other result sends an opt-out.
            if (await vm.DialogService.ShowModalAsync(vm, Redline.Core.ParentWindow) == BBDialogResult.Yes)
            {
                PDFUtil.Report.Debug("CloudToolsetService", "Opted in for toolset upload");

                // Ensure a Cloud ID for any local shared toolsets which do not already have one 
                var toolChestData = (Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).ToolChestViews.ToList();
                // EnsureToolsetsUploaded skips views whose CloudGuid is empty, so giving local
                // shared toolsets a new GUID here is what makes them eligible for this first
                // upload. Views on non-local paths keep an empty GUID and stay excluded.
                foreach (var item in toolChestData.OfType<ToolChestViewToolSet>().Where(tcv => !tcv.IsMyToolsOrRecents && tcv.CloudGuid == Guid.Empty).ToList())
                {
                    var fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(item.FullPath, false);
                    if (fileSource.IsPathLocal())
                    {
                        await item.SetCloudGuid(Guid.NewGuid());
                    }
                }

                // Ok = opt in, so PATCH
                // This could throw
                await _client.PatchUserProfile(true);

                // Hide 'Resend' Menu Option
                SetShowOptInMenuItem(false);

                // Passing true bypasses the check on UploadToCloudCount and resets that count to 1
                // afterwards.
                await EnsureToolsetsUploaded(true);
            }
            else
            {
                // Declining still PATCHes the profile, with optIn false, and then shows the opt-in
                // menu item.
                await SetToOptOut();
            }
        }

        /// <summary>
        /// Get a list all toolsets in the cloud.
        /// Determine which toolsets in the Mirilix client are not in the cloud.
        /// Upload toolsets to the cloud based on that difference.
        /// </summary>
        /// <returns></returns>
        private async Task EnsureToolsetsUploaded(bool isFirstUpload)
        {
            var dttc = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;

            List<ToolChestView> toolChestViewsWithErrors = new List<ToolChestView>();
            List<ToolsetUpload> toolsetUploads = new List<ToolsetUpload>();
            try
            {
                // After two runs in a session, any later non-first run returns here. It also skips
                // the counter update at the end of the method.
                if (!isFirstUpload)
                {
                    // Ensuring BTX has been uploaded no more than two times this session
                    if (dttc?.UploadToCloudCount >= 2)
                    {
                        return;
                    }
                }

                var views = dttc.ToolChestViews.ToList();

                CloudToolsetClient.GetToolsetResponse getToolsetsResponse = await _client.GetToolsets();
                if (getToolsetsResponse.displayMessage)
                {
                    DisplayMessage(getToolsetsResponse.displayText);
                }
                // Candidates are shared, non-lockable toolsets that already have a cloud GUID.
                foreach (ToolChestViewToolSet tcv in views.OfType<ToolChestViewToolSet>().Where(tcv => !tcv.IsMyToolsOrRecents && tcv.CloudGuid != Guid.Empty && !tcv.Lockable).ToList())
                {
                    // A toolset needs uploading when no cloud record has a cloudId equal to its
                    // GUID string.
                    if (getToolsetsResponse.toolsets.All(a => a.cloudId != tcv.CloudGuid.ToString()))
                    {
                        var fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(tcv.FullPath, false);
                        if (fileSource.IsPathLocal())
                        {
                            // Uploads read this temporary copy rather than the toolset file, and
                            // the copy is deleted once its upload is over.
                            var tempFilename = tcv.SaveToTempFile();
                            toolsetUploads.Add(new ToolsetUpload { toolset = tcv, tempFileName = tempFilename });
                        }
                    }
                }
                if (toolsetUploads.Any())
                {
                    // Each batch makes its own staging-URL request. For example, 23 queued
                    // toolsets give batches of 10, 10 and 3.
                    foreach (var thisBatch in Batch(toolsetUploads, 10))
                    {                        
                        // Only the file name goes to the service, and the staging entries returned
                        // are matched back by that same name.
                        var getUploadUrlsResponse = await _client.GetStagingUploadBtxUrl(thisBatch.Select(a => Path.GetFileName(a.toolset.FilePath)));
                        if (getUploadUrlsResponse.displayMessage)
                        {
                            DisplayMessage(getUploadUrlsResponse.displayText);
                        }
                        // Reset for each batch, because staging IDs come from that batch's own
                        // response.
                        var usedStagingIds = new List<string>();
                        foreach (ToolsetUpload toolsetUpload in thisBatch)
                        {
                            var toolset = toolsetUpload.toolset;
                            // The view is looked up again by path, so the spinner and failure
                            // state go to the view shown now, or to the queued one when none is.
                            var tcv = GetCurrentToolchestview(toolset) as ToolChestViewToolSet;                            
                            tcv = tcv ?? toolset;
                            tcv.ShowUploadSpinner();
                            try
                            {
                                // This takes the first staging entry with the same file name as
                                // the toolset that no earlier toolset in this batch has taken.
                                var upload = getUploadUrlsResponse.stagingBtxUploads.FirstOrDefault(a => a.btxfilename == Path.GetFileName(tcv.FilePath) && !usedStagingIds.Contains(a.stagingId));
                                usedStagingIds.Add(upload.stagingId);

                                // Confirmation is sent only after a successful PUT; a failed PUT
                                // marks the view instead of confirming.
                                if (await _client.UploadToStagingUrl(toolsetUpload.tempFileName, upload.btxfilename, upload.url))
                                {
                                    await _client.ConfirmUploadComplete(upload.stagingId);
                                }
                                else
                                {
                                    toolChestViewsWithErrors.Add(tcv);
                                    tcv.ShowUploadFailure();
                                }
                            }
                            catch (Exception e)
                            {
                                // A throw from the staging lookup, upload or confirmation fails
                                // only this toolset, and the batch carries on.
                                toolChestViewsWithErrors.Add(tcv);
                                PDFUtil.Report.Err(e);
                                tcv.ShowUploadFailure();
                            }
                            tcv.HideUploadSpinner();
                            if (!string.IsNullOrEmpty(toolsetUpload.tempFileName))
                            {
                                // This delete sits outside the per-item try, so a failure here
                                // goes to the outer catch and ends the run.
                                File.Delete(toolsetUpload.tempFileName);
                            }
                        }
                    }
                    if (toolChestViewsWithErrors.Any())
                    {
                        // The argument is true when any failed view is visible, which switches the
                        // message to asking the user to check their toolsets.
                        ShowUploadFailureDialog(toolChestViewsWithErrors.Any(tcv => !tcv.Hidden));
                        foreach (var tcv in toolChestViewsWithErrors)
                        {
                            var errorString = "Error uploading btx file to the cloud: " + tcv.FilePath;
                            PDFUtil.Report.Err(errorString);
                        }
                    }
                    else
                    {
                        // Reached only when something was queued and nothing failed; a run with
                        // nothing to upload shows no dialog.
                        ShowUploadSuccessDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                // Deletion is tried for every queued temporary file, including those the loop
                // already removed, and each delete failure is reported without stopping the rest.
                foreach (var pending in toolsetUploads)
                {
                    if (!string.IsNullOrEmpty(pending.tempFileName))
                    {
                        try
                        {
                            File.Delete(pending.tempFileName);
                        }
                        catch (Exception deleteEx)
                        {
                            PDFUtil.Report.Err(deleteEx);
                        }
                    }
                }
                // When the exception came before any per-item failure, the list is empty, so the
                // generic unknown-error message is shown.
                ShowUploadFailureDialog(toolChestViewsWithErrors.Any(tcv => !tcv.Hidden));
            }
            // A first upload sets the session count to 1, and every other run that gets this far
            // adds one, including runs that hit the outer catch.
            if (isFirstUpload)
            {
                dttc.UploadToCloudCount = 1;
            }
            else
            {
                dttc.UploadToCloudCount++;
            }
        }

        /// <summary>
        /// Splits source into consecutive chunks of at most size items while it is being
        /// enumerated.
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> Batch<TSource>(IEnumerable<TSource> source, int size)
        {
            TSource[] bucket = null;
            var count = 0;

            foreach (var item in source)
            {
                if (bucket == null)
                    bucket = new TSource[size];

                bucket[count++] = item;
                if (count != size)
                    continue;

                // A full bucket is handed out as is and a new array is started, so no chunk
                // yielded earlier is overwritten.
                yield return bucket;

                bucket = null;
                count = 0;
            }

            // Leftover items are copied into an array of exactly their count, so the last chunk
            // has no default-filled slots.
            if (bucket != null && count > 0)
                yield return bucket.Take(count).ToArray();
        }


        /// <summary>
        /// Finds the tool chest view currently shown for the path of source.
        /// </summary>
        /// <param name="source">tool chest view whose path is looked up</param>
        /// <returns></returns>
        private ToolChestView GetCurrentToolchestview(ToolChestView source)
        {
            // Looks the path up in the Tool Chest tab, passing false as its second argument. The
            // result may be null when no view currently has that path.
            ToolChestView tool_chest_view = (Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).FindToolChestViewByPath(source.FullPath, false);

            return tool_chest_view;
        }

        public void ShowUploadSuccessDialog()
        {
            // Has two labelled buttons, and opening the cloud is the default choice.
            MessageBoxViewModel vm = new MessageBoxViewModel(
                    pTitle: CoreLoc.Translated.StrToolChestReadyInCloud,
                    pMessageHeader: null,
                    pMessage: CoreLoc.Translated.StrSignIntoMirilixCloud,
                    pAlertType: Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.None,
                    pButtonText: new string[] { CoreLoc.Translated.StrOpenMirilixCloud, CoreLoc.Translated.StrDismiss },
                    pDefaultResultText: CoreLoc.Translated.StrOpenMirilixCloud);
            vm.DialogService.ShowModal(vm);
            // The choice is recognised by comparing the result text with the button label; a null
            // result, such as a dialog closed without a choice, does nothing.
            if (vm.ResultText != null && vm.ResultText.Equals(CoreLoc.Translated.StrOpenMirilixCloud))
            {
                // Process.Start on the URI string opens it with the system's default handler.
                Process.Start($"{_mirilixCloudUri}");
            }
        }

        public void ShowUploadFailureDialog(bool errorsVisibleInToolsets)
        {
            // The wording depends on errorsVisibleInToolsets: it points to the toolsets when the
            // failures are visible there, and otherwise reports an unknown error.
            MessageBoxViewModel vm = new MessageBoxViewModel(
                pTitle: CoreLoc.Translated.StrUnableToSendYourToolSets,
                pMessageHeader: null,
                pMessage: errorsVisibleInToolsets? CoreLoc.Translated.StrCheckYourToolSets : CoreLoc.Translated.ErrStrAnUnknownErrorHasOccured,
                pButtons: Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.Ok,
                pIcon: Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Error,
                pDefaultResult: BBDialogResult.Yes
                );
            vm.DialogService.ShowModal(vm);
        }

        public async Task SetToOptOut()
        {
            // If the PATCH throws, the menu item is not shown.
            await _client.PatchUserProfile(false);
            SetShowOptInMenuItem(true);
        }

        private void DisplayMessage(string message)
        {
            // Shows service-supplied text in a modal box with a single OK button; it blocks until
            // the box is dismissed.
            MessageBoxViewModel vm = new MessageBoxViewModel(
                pTitle: CoreLoc.Translated.StrMirilixRevu,
                pMessageHeader: null,
                pMessage: message,
                pAlertType: Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.None,
                pButtonText: new string[] { CoreLoc.Translated.StrOK1 },
                pDefaultResultText: CoreLoc.Translated.StrOK1);
            vm.DialogService.ShowModal(vm);
        }
    }

}
