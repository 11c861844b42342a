/*
 * Exports drawings for one filing cabinet. The PDF export asks the drawings service to build a PDF
 * of the chosen sheet versions. The service then either reports that an email will be sent or
 * returns a link, which is downloaded through the shared DrawingDownloader to a path supplied by
 * the caller. The drawing log export fetches the log text and writes it as a UTF-8 file. Both
 * return a DrawingExportResponse rather than throwing. PDF exports are also counted, bracketed by
 * weakly held initiated/completed events, and recorded in analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    /// <summary>
    /// Destination is only filled in for Success results; other results leave it null.
    /// </summary>
    public class DrawingExportResponse
    {
        public DrawingExportResponse(DrawingExportResponseType type, string destination = null)
        {
            Type = type;
            Destination = destination;
        }
        public DrawingExportResponseType Type { get; }
        public string Destination { get; }
    }

    public class DrawingExporter : IDrawingExporter
    {
        /// <summary>
        /// The cabinet id sent with every service call this exporter makes.
        /// </summary>
        private readonly string _id;
        private readonly IServicesClientFactory _servicesClientFactory;
        private readonly DrawingDownloader _downloader;
        private readonly IStudioLogger _logger;
        private readonly IFileSourceFactory _factory;

        /// <summary>
        /// Subscribers are held weakly, so adding a handler does not keep its owner alive.
        /// </summary>
        private readonly WeakEventManager _weakEventManager = new WeakEventManager();

        /// <summary>
        /// Changed atomically, so the count stays exact when exports start and finish on different
        /// threads.
        /// </summary>
        private int _activeExports;

        public DrawingExporter(string cabinetId, IServicesClientFactory servicesClientFactory, DrawingDownloader drawingDownloader,
            IStudioLogger logger, IFileSourceFactory factory)
        {
            _activeExports = 0;
            _logger = logger;
            _id = cabinetId ?? throw new ArgumentNullException(nameof(cabinetId));
            _servicesClientFactory = servicesClientFactory ?? throw new ArgumentNullException(nameof(servicesClientFactory));
            _downloader = drawingDownloader ?? throw new ArgumentNullException(nameof(drawingDownloader));
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        /// <summary>
        /// The number of exports that are currently running
        /// </summary>
        public int ActiveExports => _activeExports;

        /// <summary>
        /// Signals when download of a file has been initiated
        /// </summary>
        public event EventHandler ExportInitiated
        {
            add => _weakEventManager.Subscribe<EventArgs>(nameof(ExportInitiated), value);
            remove => _weakEventManager.Unsubscribe<EventArgs>(nameof(ExportInitiated), value);
        }

        /// <summary>
        /// Signals when download of a file has completed
        /// </summary>
        public event EventHandler ExportCompleted
        {
            add => _weakEventManager.Subscribe<EventArgs>(nameof(ExportCompleted), value);
            remove => _weakEventManager.Unsubscribe<EventArgs>(nameof(ExportCompleted), value);
        }

        private void RaiseUpdateInitiated()
        {
            _weakEventManager.InvokeEvent<EventArgs>(nameof(ExportInitiated), this, EventArgs.Empty);
        }

        private void RaiseUpdateCompleted()
        {
            _weakEventManager.InvokeEvent<EventArgs>(nameof(ExportCompleted), this, EventArgs.Empty);
        }
        /// <summary>
        /// Every exit increments and then decrements ActiveExports and raises ExportInitiated then
        /// ExportCompleted, even when it returns early. Anything that does not end in
        /// EmailRequired, Cancelled or Success falls through to the Failed result.
        /// </summary>
        public async Task<DrawingExportResponse> ExportPDF(IEnumerable<string> versionIds, Func<string> getSaveDest)
        {
            // The count is raised before the initiated event, so handlers already see this export
            // in ActiveExports.
            System.Threading.Interlocked.Increment(ref _activeExports);
            RaiseUpdateInitiated();
            try
            {
                // An empty id list skips the service entirely and ends as Failed.
                if (versionIds.Any())
                {
                    var client = _servicesClientFactory.CreateDrawings();
                    if (client != null)
                    {
                        // The time is the local clock formatted with DateTime.ToString, which
                        // follows the current culture.
                        var request = new ExportDrawingPDFDto() { CurrentTime = DateTime.Now.ToString(), SheetVersionIds = versionIds };
                        var result = await client.ExportVerionsAsPDF(_id, request).ConfigureAwait(false);
                        // When the service chose to email the PDF, no download or save path is
                        // needed.
                        if (result.EmailSent)
                            return new DrawingExportResponse(DrawingExportResponseType.EmailRequired);

                        if (!string.IsNullOrEmpty(result.DownloadLink))
                        {
                            // After ConfigureAwait(false) this callback is not guaranteed to run
                            // on the caller's synchronization context. A null return means the
                            // user declined and gives Cancelled.
                            var saveDest = getSaveDest();
                            if (saveDest == null)
                            {
                                _logger?.Analytics.EventTrack(AnalyticsCategory.Drawings, "ExportPdfCancel", versionIds.Count());

                                return new DrawingExportResponse(DrawingExportResponseType.Cancelled);
                            }

                            if (saveDest != null)
                            {
                                var fileSource = _factory.Create(saveDest);

                                // Queued at Immediate priority with a default token, so this
                                // download cannot be cancelled through its request.
                                var req = new DownloadRequest(
                                    DownloadPriority.Immediate,
                                    $"Exporting to {saveDest}",
                                    new Uri(result.DownloadLink),
                                    fileSource,
                                    default(System.Threading.CancellationToken));

                                // Bypasses queue
                                var exportCompleted = await _downloader.EnqueueDownload(req).OnDownloadComplete.ConfigureAwait(false);

                                // A false result from the downloader is not returned here; it
                                // falls through to the Failed result below.
                                if (exportCompleted)
                                {
                                    _logger?.Analytics.EventTrack(AnalyticsCategory.Drawings, "ExportPdfSuccess", versionIds.Count());

                                    return new DrawingExportResponse(DrawingExportResponseType.Success, saveDest);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged; the method still returns a Failed response.
                _logger?.Debug("Exception while exporting sheets: " + e.Message);

                _logger?.Debug(e.ToString());
            }
            finally
            {
                // Runs before the failure analytics below, so ExportCompleted fires before
                // ExportPdfFail is tracked.
                System.Threading.Interlocked.Decrement(ref _activeExports);
                RaiseUpdateCompleted();
            }
            // Reached when the id list is empty, the client is null, there is neither an email nor
            // a link, the download returned false, or an exception was caught.
            _logger?.Analytics.EventTrack(AnalyticsCategory.Drawings, "ExportPdfFail", versionIds.Count());

            return new DrawingExportResponse(DrawingExportResponseType.Failed);
        }


        /// <summary>
        /// Returns the exported drawing log file location
        /// </summary>
        /// <param name="bShowOnlyLatestVersion"></param>
        /// <param name="getSaveDest"></param>
        public async Task<DrawingExportResponse> ExportDrawingLog(bool bShowOnlyLatestVersion, Func<string> getSaveDest)
        {
            // Unlike ExportPDF, this neither changes ActiveExports nor raises the export events.
            try
            {
                var client = _servicesClientFactory.CreateDrawings();
                // The service flag is the inverse of the parameter: asking for only the latest
                // version passes false.
                var content = await client.ExportDrawingLog(_id, !bShowOnlyLatestVersion);

                // Empty or null content is treated as failure before the user is asked for a
                // destination.
                if (string.IsNullOrEmpty(content))
                    return new DrawingExportResponse(DrawingExportResponseType.Failed);

                // Get user's destination
                var saveDest = getSaveDest();
                // Only null counts as cancellation; an empty string is passed on to the file
                // factory.
                if (saveDest == null)
                {
                    return new DrawingExportResponse(DrawingExportResponseType.Cancelled);
                }

                // Write to a file
                var fileSource = _factory.Create(saveDest);
                fileSource.WriteAllText(content, Encoding.UTF8);
                // Reports the path held by the created file source, which may differ from the raw
                // string getSaveDest returned.
                return new DrawingExportResponse(DrawingExportResponseType.Success, fileSource.FilePath);

            }
            catch (Exception e)
            {
                // Any failure, including one from writing the file, is logged and reported as
                // Failed.
                _logger?.Error($":Error getting drawing log for cabinet {_id} from the service: {e.Message}");
                _logger?.Error($"{e}");
                return new DrawingExportResponse(DrawingExportResponseType.Failed);
            }
        }

    }
}
