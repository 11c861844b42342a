/*
 * Helpers for the web view that recognise PDF links and downloads, fetch remote files to disk
 * behind a progress dialog, and hand the result to the application to open. DownloadPdf is the
 * main path: it first probes the URL with GetRemoteFileResponse, and a SharePoint server that asks
 * for authentication is opened through the DMS manager instead of being downloaded. Any other URL
 * gets a unique name in the temporary documents folder, is fetched by DownloadFile and is opened
 * with PrepareOpenOrCreateFile. Opening steps are marshalled to the main thread through the core
 * invoker, and a successful open can switch the workspace split view and record how long that
 * took.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities.GUI;
using System.Net;
using Mirilix.Core.Utilities.Web;
using Mirilix.Windows.View;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Core.Framework;
using System.Diagnostics;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.Web
{
    using Redline = Mirilix.Framework.Redline;

    internal static class Util
    {
        /// <summary>
        /// Uri's constructor throws UriFormatException for relative or malformed input, so callers
        /// must pass an absolute URL.
        /// </summary>
        internal static String GetHostNameFromUrl(string url)
        {
            Uri uri = new Uri(url);
            return uri.Host;
        }

        internal static String GetFilenameFromUrl(string url)
        {
            Uri uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);
        }

        private static readonly string MIME_APPLICATION = @"application";
        private static readonly string MIME_TYPE_PDF = @"application/pdf";

        private static readonly string PDF_EXTENSION = @".pdf";

        public static bool IsPdfPath(string path)
        {
            return Path.GetExtension(path) == PDF_EXTENSION;
        }

        /// <summary>
        /// Any one of the three checks is enough; a null name or path makes Path.GetExtension
        /// return null, so that check is simply false.
        /// </summary>
        internal static bool IsPdfDownloadRequest(DownloadRequest request)
        {
            return request.MimeType == MIME_TYPE_PDF ||
                IsPdfPath(request.SuggestedName) ||
                IsPdfPath(request.FullPath);
        }

        /// <summary>
        /// A null or empty name from the save dialog means the user cancelled, so nothing is
        /// fetched and the result carries an empty path.
        /// </summary>
        internal static DownloadResult QueryUserAndDownloadFile(string url, string suggestedFilename, string mimeType, NetworkCredential creds)
        {
            string fullFilename = GetFilenameFromUser(suggestedFilename, mimeType);
            if (string.IsNullOrEmpty(fullFilename))
            {
                return new DownloadResult(DownloadResultType.Canceled, string.Empty);
            }

            return DownloadFile(url, fullFilename, creds);
        }

        internal static DownloadResult DownloadPdf(string url, IWinDMSManager dmsManager, string suggestedFilename = null, NetworkCredential creds = null)
        {
            // Both branches below overwrite this, so the Canceled value is only a starting value.
            DownloadResult result = new DownloadResult(DownloadResultType.Canceled, string.Empty);
            // The probe response is read twice: once for the SharePoint header and once for the
            // status codes and headers that signal authentication.
            WebUtil.Response response = GetRemoteFileResponse(url);
            bool isSharePointFile = RemoteFileIsSharePoint(response);
            bool remoteFileRequiresAuth = RemoteFileRequiresAuth(response);

            // If authentication is required and the location is a SharePoint server, we will defer to Redline to handle opening it.
            if (isSharePointFile && remoteFileRequiresAuth)
            {
                // This branch downloads nothing, so the result's LocalFile stays empty; the
                // isSharePointFile check further down lets the split-view switch still run.
                if (PrepareOpenSharePointFile(url, dmsManager))
                {
                    result = new DownloadResult(DownloadResultType.Success, string.Empty);
                }
                else
                {
                    result = new DownloadResult(DownloadResultType.Failure, string.Empty);
                }
            }
            else
            {
                if (suggestedFilename == null)
                {
                    suggestedFilename = GetFilenameFromUrl(url);
                }

                // GetFileName drops any directory part of the suggested name, so the file always
                // lands directly in the temporary documents folder.
                string fullFilename = Path.Combine(Redline.Core.Documents.TempPath, Path.GetFileName(suggestedFilename));

                if (File.Exists(fullFilename))
                {
                    // If a file already exists with this name, recurse to make a unique name
                    int number = 2;
                    do
                    {
                        // The numbered name always ends in ".pdf", whatever the suggested
                        // extension was; for "report.pdf" the tries are "report - (2).pdf", then
                        // "report - (3).pdf", until a name is free.
                        string newfilename = String.Format("{0} - ({1}).pdf",
                            Path.GetFileNameWithoutExtension(suggestedFilename),
                            number++);

                        fullFilename = Path.Combine(
                            Redline.Core.Documents.TempPath,
                            newfilename);
                    } while (File.Exists(fullFilename));
                }

                result = DownloadFile(url, fullFilename, creds);

                if (result.Result == DownloadResultType.Success && !string.IsNullOrEmpty(result.LocalFile))
                {
                    // Only a successful download with a real path is opened; DownloadFile returns
                    // the path even on failure, which is why Result is checked too.
                    PrepareOpenOrCreateFile(result.LocalFile);
                }
            }

            if (result.Result == DownloadResultType.Success)
            {
                if (isSharePointFile || !string.IsNullOrEmpty(result.LocalFile))
                {
                    // The split view is switched only when the preference is on and the active tab
                    // is not the Chromium web tab.
                    if (APreferences.Keg.WebOpenPDFSplitView && !(Revu.Application.ActiveWorkspaceControl.ActiveTabHeader is ChromiumWebTabHeaderControl))
                    {
                        #region REVU-73416 Analytics
                        Stopwatch stopwatchOpentPdfSplitSwitch = new Stopwatch();
                        stopwatchOpentPdfSplitSwitch.Start();
                        bool wasSplit, wasUnsplit;
                        Revu.Application.MainWorkspaceContainerControl.Switch(out wasSplit, out wasUnsplit);
                        stopwatchOpentPdfSplitSwitch.Stop();


                        #region Analytics
                        // Timing is reported only when a PDF tab is active after the switch,
                        // because its document is sent with the event.
                        if (Revu.Application.ActiveWorkspaceControl.ActiveTabHeader is PDFTabHeaderControl)
                        {
                            // The label records which of the two out flags Switch set; both true
                            // gives the combined label, and neither true keeps this default.
                            string sourcePdfTab = "UtilityWithNoSplitNorUnsplit";
                            if (wasSplit && wasUnsplit)
                            {
                                sourcePdfTab = "UtilityWithSplitAndUnsplit";
                            }
                            else if (wasSplit)
                            {
                                sourcePdfTab = "UtilityWithSplit";
                            }
                            else if (wasUnsplit)
                            {
                                sourcePdfTab = "UtilityWithUnSplit";
                            }

                            ViewAnalyticsHelper.TrackSplitEventPerformance(
                              "Switch",
                              sourcePdfTab,
                              ((PDFTabHeaderControl)Revu.Application.ActiveWorkspaceControl.ActiveTabHeader).Document,
                              stopwatchOpentPdfSplitSwitch.ElapsedMilliseconds);
                        }
                        #endregion
                        #endregion

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens a file that is already on disk, repeating DownloadPdf's split-view step; the URL
        /// is still probed so a SharePoint source can trigger the switch even when fullFilename is
        /// empty.
        /// </summary>
        public static void OpenDownloadedPdf(string url, string fullFilename, string suggestedFilename = null)
        {
            WebUtil.Response response = GetRemoteFileResponse(url);
            bool isSharePointFile = RemoteFileIsSharePoint(response);

            PrepareOpenOrCreateFile(fullFilename);


            if (isSharePointFile || !string.IsNullOrEmpty(fullFilename))
            {
                if (APreferences.Keg.WebOpenPDFSplitView && !(Revu.Application.ActiveWorkspaceControl.ActiveTabHeader is ChromiumWebTabHeaderControl))
                {
                    #region REVU-73416 Analytics
                    Stopwatch stopwatchOpentPdfSplitSwitch = new Stopwatch();
                    stopwatchOpentPdfSplitSwitch.Start();
                    bool wasSplit, wasUnsplit;
                    Revu.Application.MainWorkspaceContainerControl.Switch(out wasSplit, out wasUnsplit);
                    stopwatchOpentPdfSplitSwitch.Stop();

                    #region Analytics
                    if (Revu.Application.ActiveWorkspaceControl.ActiveTabHeader is PDFTabHeaderControl)
                    {
                        string sourcePdfTab = "UtilityWithNoSplitNorUnsplit";
                        if (wasSplit && wasUnsplit)
                        {
                            sourcePdfTab = "UtilityWithSplitAndUnsplit";
                        }
                        else if (wasSplit)
                        {
                            sourcePdfTab = "UtilityWithSplit";
                        }
                        else if (wasUnsplit)
                        {
                            sourcePdfTab = "UtilityWithUnSplit";
                        }

                        ViewAnalyticsHelper.TrackSplitEventPerformance(
                          "Switch",
                          sourcePdfTab,
                          ((PDFTabHeaderControl)Revu.Application.ActiveWorkspaceControl.ActiveTabHeader).Document,
                          stopwatchOpentPdfSplitSwitch.ElapsedMilliseconds);
                    }
                    #endregion
                    #endregion
                }
            }
        }

        /// <summary>
        /// Calls from a background thread re-enter this method on the main thread through the
        /// invoker; on the main thread a null or empty path is ignored.
        /// </summary>
        private static void PrepareOpenOrCreateFile(string pFile)
        {
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            if (!invoker.InvokeRequired)
            {
                if (!string.IsNullOrEmpty(pFile))
                {
                    String[] pFiles = new String[] { pFile };

                    // Opened on this (the main) thread, neither printed nor as a command line,
                    // with no callback to signal.
                    Revu.Application.ProcessOpenOrCreateFiles(pFiles, false, null, null, false);
                }
            }
            else
            {
                invoker.Invoke(new HandlerString(PrepareOpenOrCreateFile), pFile);
            }
        }

        private static WebUtil.Response GetRemoteFileResponse(string url)
        {
            try
            {
                WebUtil.Response response;
                // The three header names asked for here are the ones RemoteFileIsSharePoint and
                // RemoteFileRequiresAuth look up in RequestedHeaders.
                WebUtil.TryReadURL(url, 10000, 2, false, null, new List<string>() { "MicrosoftSharePointTeamServices", "X-MSDAVEXT_Error", "X-FORMS_BASED_AUTH_REQUIRED" }, out response);

                return response;
            }
            catch
            {
                // noop
            }

            // Any exception from the probe is swallowed and turned into an unsuccessful response,
            // so DownloadPdf goes on to a plain download.
            return new WebUtil.Response() { Success = false };
        }

        private static bool RemoteFileIsSharePoint(WebUtil.Response response)
        {
            // A null response counts as not SharePoint.
            return response?.RequestedHeaders.ContainsKey("MicrosoftSharePointTeamServices") ?? false;
        }

        private static bool RemoteFileRequiresAuth(WebUtil.Response response)
        {
            // One of the following two values in the header indicates some level of authentication is required before the file can be downloaded.
            return response.Code == HttpStatusCode.Unauthorized ||
                response.Code == HttpStatusCode.Forbidden ||
                response.RequestedHeaders.ContainsKey("X-FORMS_BASED_AUTH_REQUIRED") ||
                response.RequestedHeaders.ContainsKey("X-MSDAVEXT_Error");
        }

        /// <summary>
        /// Like PrepareOpenOrCreateFile, this is marshalled to the main thread. The "SP:" prefix
        /// plus the decoded URL is the path handed to the DMS manager, and only
        /// DocumentOpenResultEnu.Success counts as success.
        /// </summary>
        private static bool PrepareOpenSharePointFile(string url, IWinDMSManager dmsManager)
        {
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            if (!invoker.InvokeRequired)
            {
                string file = "SP:" + WebUtil.BBUrlDecode(url);

                DradeZa.Documents.DocumentOpenResultEnu result;
                dmsManager.Open(file, true, true, out result);

                if (result == DradeZa.Documents.DocumentOpenResultEnu.Success)
                {
                    return true;
                }

                PDFUtil.Report.Err($"Problem opening SharePoint file: {file}");
                return false;
            }

            // From a background thread the same method is run on the main thread and the invoker's
            // returned object is cast back to bool.
            return (bool)invoker.Invoke(new Func<string, IWinDMSManager, bool>(PrepareOpenSharePointFile), url, dmsManager);
        }

        internal static DownloadResult DownloadFile(
            string url, string pathLocalfile, NetworkCredential credentials)
        {
            // Failure stays in place unless DownloadFileCompleted runs and sets another value.
            DownloadResultType result = DownloadResultType.Failure;

            DialogProgressViewModel progressbar =
                new DialogProgressViewModel(CoreLoc.Translated.StrDownloading, true, 0, 100);
            progressbar.Message = Path.GetFileName(pathLocalfile);
            WebClient wc = CreateWebClient(url, credentials);
            // The progress dialog runs this handler as its work: it wires percentage updates and
            // blocks on the async download until it finishes, fails or is cancelled.
            progressbar.OnProgressProcess += (DialogProgressViewModel pDialogProgressProcess) =>
            {
                wc.DownloadProgressChanged +=
                    (sender, e) => { progressbar.Progress = e.ProgressPercentage / 100.0; };

                try
                {
                    wc.DownloadFileTaskAsync(new Uri(url), pathLocalfile).Wait();
                }
                catch (Exception ex)
                {
                    // Wait wraps failures in an AggregateException, so the inner message is
                    // preferred when there is one.
                    if (ex.InnerException?.Message != null)
                    {
                        PDFUtil.Report.Err(ex.InnerException.Message);
                    }
                    else if (ex.Message != null)
                    {
                        PDFUtil.Report.Err(ex.Message);
                    }
                    else
                    {
                        PDFUtil.Report.Err(ex);
                    }
                }

            };

            wc.DownloadFileCompleted +=
                (sender, completedEventArgs) =>
                {
                    // Cancellation takes priority over an error; only a completion with neither
                    // counts as success.
                    result = (completedEventArgs.Cancelled
                        ? DownloadResultType.Canceled
                        : (completedEventArgs.Error == null
                            ? DownloadResultType.Success
                            : DownloadResultType.Failure));

                    // Closing the dialog here ends RunProgressTask once the download has
                    // completed.
                    progressbar.RequestCloseAsync(BBDialogResult.OK);
                };

            // When the user cancels progress, then any currently running download is aborted.

            // OnCompleted will be called right after that, to notify the
            // progress dialog container that it's done.
            progressbar.OnProgressCancel += (DialogProgressViewModel pDialogProgressProcess) => wc.CancelAsync();

            // This blocks until the dialog closes, so the client is disposed and result read only
            // after the completed handler has run.
            progressbar.RunProgressTask(false);
            wc.Dispose();
            if (result != DownloadResultType.Success)
            {
                // If resulting file exists but download failed for some reason, delete the 
                // downloaded file.
                if (File.Exists(pathLocalfile))
                {
                    // A partial or failed file is removed, but the returned result still names the
                    // path.
                    File.Delete(pathLocalfile);
                }
            }

            return new DownloadResult(result, pathLocalfile);
        }

        private static WebClient CreateWebClient(string url, NetworkCredential credentials)
        {
            WebClient wc = new WebClient();

            // If this is a HTTP address, then read from the system wide credentials.
            // This is ok for HTTP. For credentials outside the domain (say other
            // FTP or other servers), then we require the user sessuion to have set
            // up some static credential exchange mechanism within our application.
            Uri uri = new Uri(url);
            // Passed credentials always win; without them a non-FTP URL uses the default
            // credentials and an FTP URL gets none.
            if (uri.Scheme != "ftp" && credentials == null)
            {
                wc.UseDefaultCredentials = true;
            }
            else if (credentials != null)
            {
                wc.Credentials = credentials;
            }
            return wc;
        }

        // Ask the user for a filename. Return full path to the filename given or null if 
        // the dialog was canceled.
        private static string GetFilenameFromUser(string suggestedFIlename, string mimeType)
        {

            SaveFileDialog sfd = new SaveFileDialog();
            var mimeTypeUnpacked = UnpackMimeType(mimeType, suggestedFIlename);
            sfd.FileName = suggestedFIlename;

            // For "application/pdf" and "a.pdf" the filter is "pdf|*.pdf" and the title names
            // "pdf".
            sfd.Filter = $@"{mimeTypeUnpacked.Name}|*{mimeTypeUnpacked.Extension}";
            sfd.Title = string.Format(CoreLoc.Translated.StrSaveFileAs, mimeTypeUnpacked.Name);

            using (sfd)
            {
                // Only Cancel is treated as no choice; any other dialog result returns the chosen
                // name.
                if (sfd.ShowDialog() == DialogResult.Cancel)
                {
                    return null;
                }

                return sfd.FileName;
            }
        }

        /// <summary>
        /// Holds the display name and extension that GetFilenameFromUser puts into the dialog
        /// filter and title.
        /// </summary>
        private struct MimeTypeStruct
        {
            public string Name;
            public string Extension;

            public MimeTypeStruct(string name, string ext)
            {
                this.Name = name;
                this.Extension = ext;
            }
        }

        // Take a mimetype in the form "application/vnd.oasis.opendocument.spreadsheet" and
        // extract what's appropriate for UI display
        static Util.MimeTypeStruct UnpackMimeType(string mimetype, string filename)
        {
            string[] parts = mimetype.Split(@"/".ToCharArray());
            string type = @"", subtype = @"";

            // A value without a slash uses the localized file label for both parts; any part after
            // the second is ignored.
            if (parts.Length >= 2)
            {
                type = parts[0];
                subtype = parts[1];
            }
            else
            {
                type = CoreLoc.Translated.StrFile;
                subtype = CoreLoc.Translated.StrFile;
            }

            // For application types, use the subtype as the display name.
            if (type == MIME_APPLICATION)
            {
                type = subtype;
            }

            // Path.GetExtension returns null only for a null filename, so ".*" is used only then;
            // a name with no extension gives an empty string.
            string ext = Path.GetExtension(filename) ?? @".*";

            return new MimeTypeStruct(type, ext);
        }

        /// <summary>
        /// Works on the text of a path or URL; any exception, such as from a null argument, yields
        /// false.
        /// </summary>
        internal static bool IsPDF(string pFile)
        {
            try
            {
                // This suffix is excluded before the general ".pdf" tests, which would otherwise
                // accept it.
                if (pFile.EndsWith("&ie=/sdarticle.pdf"))
                {
                    // #REVU-33273
                    return false;
                }
                if (pFile.EndsWith(".pdf"))
                {
                    return true;
                }

                if (pFile.Contains(".pdf?"))
                {
                    return true;
                }

                // Also accepts an "xpdf" ending or a space before "pdf": "file.xpdf" becomes
                // "file.x", then "file.", and "file. pdf" trims to "file.", both true, while
                // "mypdf" leaves "my" and is false.
                if (pFile.EndsWith("pdf"))
                {
                    string f = pFile.Substring(0, pFile.Length - 3);

                    if (f.EndsWith("x"))
                    {
                        f = f.Substring(0, f.Length - 1);
                    }

                    f = f.Trim();

                    if (f.EndsWith("."))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
