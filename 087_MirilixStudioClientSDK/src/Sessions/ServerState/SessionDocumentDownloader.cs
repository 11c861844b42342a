using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Brings a session's documents, markups, markup resources and views from the server into
    /// the session's document storage. Each part is fetched only where the storage says it is
    /// missing or out of date, and saved through the storage.
    /// </summary>
    public class SessionDocumentDownloader
    {
        private readonly SessionDocumentStorage storage;
        private readonly ISessionDownloadOperationFactory operations;
        private readonly IStudioLogger logger;

        public SessionDocumentDownloader(StudioSession session, SessionDocumentStorage storage, ISessionDownloadOperationFactory operations)
        {
            this.storage = storage ?? throw new ArgumentNullException(nameof(storage));
            this.operations = operations ?? throw new ArgumentNullException(nameof(operations));
            logger = session.Logger.GetSubsystemLogger("Downloader");
        }

        public Task StartDownloading(List<StudioSessionDocument> documents)
        {
            return StartDownloading(documents.Select(document => document.Info).ToList());
        }

        /// <summary>
        /// Downloads each document in turn: its file, then its markups, markup resources and
        /// views. The document's transfer name says which part is under way, and DownloadFailed
        /// when a part failed (the other documents still go on).
        /// </summary>
        public async Task StartDownloading(List<SessionDocumentInfo> documents)
        {
            foreach (var document in documents)
            {
                try
                {
                    document.SetTransferName(DocumentTransferNameEnum.Downloading);
                    var downloaded = await DownloadFile(document);

                    document.SetTransferName(DocumentTransferNameEnum.DownloadingMarkups);
                    downloaded &= await DownloadAllMarkupsOnDocument(document);

                    document.SetTransferName(DocumentTransferNameEnum.DownloadingMarkupResources);
                    downloaded &= await DownloadAllMarkupResourcesOnDocument(document);

                    downloaded &= await DownloadAllViewsOnDocument(document);

                    document.SetTransferName(downloaded ? DocumentTransferNameEnum.None : DocumentTransferNameEnum.DownloadFailed);
                }
                catch (Exception e) when (!(e is TaskCanceledException))
                {
                    logger.WarnException("Download of document " + document.id.value + " failed", e);
                    document.SetTransferName(DocumentTransferNameEnum.DownloadFailed);
                }
            }
        }

        /// <summary>
        /// Writes the document's file where the storage keeps it, unless the copy there is
        /// current. A failed download leaves no partial file behind.
        /// </summary>
        public async Task<bool> DownloadFile(SessionDocumentInfo document)
        {
            if (await storage.GetFileCacheState(document) == SessionDocumentStorage.DocumentCacheState.Ready)
            {
                return true;
            }

            var path = storage.GetFilePath(document.id);
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var operation = await operations.DocumentDownload(document.id);
            bool downloaded;
            using (var output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                downloaded = await operation.Download(output);
            }

            if (!downloaded)
            {
                File.Delete(path);
            }

            return downloaded;
        }

        /// <summary>
        /// Downloads the markups that are missing or changed, document by document; the handler,
        /// if given, hears each operation's progress.
        /// </summary>
        public async Task<bool> DownloadMarkups(EventHandler<TransferEventArgs> progressHandler, IEnumerable<SessionMarkupInfo> markups)
        {
            var downloaded = true;
            foreach (var documentMarkups in markups.GroupBy(markup => markup.id.document))
            {
                var operation = await operations.MarkupDownload(documentMarkups.Key, documentMarkups.ToList());
                if (progressHandler != null)
                {
                    operation.DownloadProgressEvent += progressHandler;
                }

                downloaded &= await operation.Download(storage.MarkupStorage.DownloadRequired,
                                                       dtos => storage.MarkupStorage.SaveAsync(documentMarkups.Key, dtos));
            }

            return downloaded;
        }

        /// <summary>
        /// Downloads the markup resources that are missing or changed, document by document.
        /// </summary>
        public async Task<bool> DownloadMarkupResources(EventHandler<TransferEventArgs> progressHandler, IEnumerable<SessionMarkupResourceInfo> resources)
        {
            var downloaded = true;
            foreach (var documentResources in resources.GroupBy(resource => resource.id.markup.document))
            {
                var operation = await operations.MarkupResourceDownload(documentResources.ToList());
                if (progressHandler != null)
                {
                    operation.DownloadProgressEvent += progressHandler;
                }

                downloaded &= await operation.Download(required => storage.MarkupResourceStorage.BatchDownloadRequired(documentResources.Key, required),
                                                       contents => storage.MarkupResourceStorage.BatchSave(documentResources.Key, contents));
            }

            return downloaded;
        }

        public async Task<bool> DownloadViews(StudioSessionDocumentId document, List<SessionViewInfo> views)
        {
            var operation = await operations.ViewsDownload(document, views);
            return await operation.Download(storage.ViewStorage.DownloadRequired, storage.ViewStorage.SaveAsync);
        }

        public async Task<bool> DownloadAllMarkupsAndResourcesOnDocument(SessionDocumentInfo document)
        {
            var downloaded = await DownloadAllMarkupsOnDocument(document);
            return await DownloadAllMarkupResourcesOnDocument(document) && downloaded;
        }

        public async Task<bool> DownloadAllViewsOnDocument(SessionDocumentInfo document)
        {
            return await DownloadViews(document.id, (await storage.GetViews(document)).ToList());
        }

        private async Task<bool> DownloadAllMarkupsOnDocument(SessionDocumentInfo document)
        {
            return await DownloadMarkups(null, await storage.GetMarkups(document));
        }

        private async Task<bool> DownloadAllMarkupResourcesOnDocument(SessionDocumentInfo document)
        {
            return await DownloadMarkupResources(null, await storage.GetMarkupResources(document));
        }
    }
}
