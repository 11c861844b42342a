/*
 * Provides one shared entry point for sending a summary file to the cloud and telling the user
 * when that fails. Initialize has to run with a non-blank endpoint before Upload can work; without
 * it Upload only shows an error and returns false. Upload runs the client's three steps in order
 * and turns any failure, whether a thrown exception or a false result, into the same modal error
 * message.
 */
using Mirilix.Core.Localization;
using DradeZa.Util;
using System;
using System.Threading.Tasks;

namespace Mirilix.Windows.Tabs.Markup.Summary
{
    /// <summary>
    /// This class is used to Upload a Quantities Summary to the Cloud.
    /// </summary>    
    public class CloudSummaryService
    {
        private CloudSummaryClient _client;

        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first access to Instance, and its default
        /// mode is thread-safe.
        /// </summary>
        private static readonly Lazy<CloudSummaryService> Lazy = new Lazy<CloudSummaryService>(() => new CloudSummaryService());
        public static CloudSummaryService Instance => Lazy.Value;

        public void Initialize(string cloudSummaryEndpoint, Func<Task<Tuple<string, string>>> getUserIdTokenAndAccessToken)
        {
            try
            {
                // A blank endpoint leaves _client as it was, so cloud upload stays off when it was
                // never set.
                if (string.IsNullOrWhiteSpace(cloudSummaryEndpoint))
                {
                    return;
                }

                _client = new CloudSummaryClient(cloudSummaryEndpoint, getUserIdTokenAndAccessToken);
            }
            catch (Exception e)
            {
                // Construction errors, such as an endpoint that is not a valid URI, are logged and
                // not thrown, and _client keeps its earlier value.
                PDFUtil.Report.Err(e);
            }
        }

        private void ShowUploadError(string fileName)
        {
            string message = string.Format(CoreLoc.Translated.StrErrorUploadingFileToMirilixCloud, fileName);
            ShowAlert(Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Error, message);
        }

        /// <summary>
        /// Method uploads the specified file to the specified cloud storage service
        /// and messages the cloud storage service indicating upload complete.
        /// </summary>
        public async Task<bool> Upload(string fileName)
        {
            bool success = true;
            try
            {
                if (_client != null)
                {
                    var response = await _client.GetQuantitiesRevuNew();
                    if (await _client.Upload(fileName, response))
                    {
                        // The service is notified only after the PUT succeeded. If this call
                        // throws, the catch below still shows the error and returns false even
                        // though the file was uploaded.
                        await _client.ConfirmUploadComplete(response.id);
                    }
                    else
                    {
                        ShowUploadError(fileName);
                        success = false;
                    }
                }
                else
                {
                    ShowUploadError(fileName);
                    success = false;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                ShowUploadError(fileName);
                success = false;
            }

            return success;
        }

        private void ShowAlert(Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons pAlertType, string pMessage)
        {
            Mirilix.Revu.ViewModel.Core.MessageBoxViewModel oMessageBoxViewModel = new Mirilix.Revu.ViewModel.Core.MessageBoxViewModel(
                CoreLoc.Translated.StrMarkupSummary,
                pMessage,
                Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.Ok,
                pAlertType,
                false,
                null,
                Core.Utilities.GUI.BBDialogResult.OK);
            // Shown modally with a single OK button, so the caller of Upload waits until the user
            // closes the message.
            oMessageBoxViewModel.DialogService.ShowModal(oMessageBoxViewModel, null);
        }
    }
}
