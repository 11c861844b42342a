    /*
     * Downloads the contents of markup resources in batches of at most 100 ids, after a
     * caller-supplied filter picks which of the known resources need fetching. Each batch goes to
     * the injected download function and its results go to the caller's Save function. Ids that
     * came back are removed from the pending list, while the rest are requested again.
     * DownloadProgressEvent reports counts per batch. The result is false when a batch returns
     * nothing or Save rejects it, and true when the list empties or the server reports a missing
     * markup or resource.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities.Studio.Log;
    using Mirilix.Studio.API.Client.Model;
    using Mirilix.Studio.API.Client.Model.SessionMarkupResources;

    namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
    {
        class BatchMarkupResourceDownloadOperation : ISessionMarkupResourceDownloadOperation
        {
            private readonly Func<List<SessionMarkupResourceId>, Task<List<SessionMarkupResourceContentsDto>>> DownloadFunc;
            private readonly IStudioLogger logger;
            private readonly List<SessionMarkupResourceInfo> resources;

            /// <summary>action(resources downloaded in this update, total resources downloaded, total resources to download)</summary>
            public event EventHandler<TransferEventArgs> DownloadProgressEvent;

            public BatchMarkupResourceDownloadOperation(IStudioLogger logger, IEnumerable<SessionMarkupResourceInfo> resources, Func<List<SessionMarkupResourceId>, Task<List<SessionMarkupResourceContentsDto>>> downloadfunc)
            {
                this.logger = logger;
                // The sequence is copied once, so the filter later sees a list independent of the
                // caller's collection.
                this.resources = new List<SessionMarkupResourceInfo>(resources);
                this.DownloadFunc = downloadfunc;
            }

            public async Task<bool> Download(
                Func<IEnumerable<SessionMarkupResourceInfo>, Task<IEnumerable<SessionMarkupResourceInfo>>> DownloadRequired,
                Func<List<SessionMarkupResourceContentsDto>, Task<bool>> Save)
            {
                if (DownloadRequired == null)
                {
                    throw new ArgumentNullException("DownloadRequired");
                }

                if (Save == null)
                {
                    throw new ArgumentNullException("Save");
                }

                // The filter receives the full resource list; only the ids of what it returns are
                // kept, in a new list that the private overload drains.
                return await this.Download(Save, (await DownloadRequired(resources))
                                                                        .Select(resource => resource.id)
                                                                        .ToList());
            }

            private async Task<bool> Download(
                Func<List<SessionMarkupResourceContentsDto>, Task<bool>> Save,
                List<SessionMarkupResourceId> resourcesToDownload)
            {
                // The total is fixed here, so progress reports are relative to the filtered count
                // even as the list shrinks.
                int toDownloadCount = resourcesToDownload.Count;
                int downloadedCount = 0;

                while (resourcesToDownload.Any())
                {
                    // Batches are taken from the front; since only returned ids are removed, an id
                    // the server left out moves to the front of the next batch.
                    List<SessionMarkupResourceId> requestedResources = resourcesToDownload.Take(100).ToList();
                    this.logger.Debug("Downloading " + requestedResources.Count + " markup resources");

                    List<SessionMarkupResourceContentsDto> results;
                    try
                    {
                        results = await this.DownloadFunc(requestedResources);
                        // An empty reply ends the whole download as a failure, even if earlier
                        // batches were saved.
                        if (!results.Any())
                        {
                            logger.Error("Didn't get any resources when attempting to download " + requestedResources.Count + " resources");
                            return false;
                        }

                        // Save runs before the completion bookkeeping. A false result ends the
                        // download as a failure.
                        if (!await Save(results))
                        {
                            logger.Error("Failed to save " + results.Count + " markup resources");
                            return false;
                        }

                        // Ids start as not downloaded and are cleared when any result has a
                        // MarkupResourceID equal to the id's value. Example: requesting a, b and c
                        // and receiving a and c leaves b, so two are counted and b is requested
                        // again next round.
                        HashSet<SessionMarkupResourceId> notDownloaded = new HashSet<SessionMarkupResourceId>(requestedResources);
                        foreach (SessionMarkupResourceId toDownload in requestedResources)
                        {
                            if (results.Any(result => result.MarkupResourceID == toDownload.value))
                            {
                                notDownloaded.Remove(toDownload);
                            }
                        }

                        // Except yields each downloaded id once, so a duplicated id in the batch
                        // counts once; RemoveAll then drops every copy of it.
                        IEnumerable<SessionMarkupResourceId> downloaded = requestedResources.Except(notDownloaded);
                        int downloadedThisAttempt = downloaded.Count();
                        downloadedCount += downloadedThisAttempt;
                        if (DownloadProgressEvent != null)
                        {
                            DownloadProgressEvent(this, new TransferEventArgs(downloadedThisAttempt, downloadedCount, toDownloadCount));
                        }

                        resourcesToDownload.RemoveAll(item => downloaded.Contains(item));
                    }
                    catch (MarkupDoesNotExistException ex)
                    {
                        // A missing markup or resource ends the download early as a success,
                        // leaving any remaining batches unrequested; other exceptions propagate to
                        // the caller.
                        logger.WarnException("Received markup does not exist while attempting to download markup resources", ex);
                        return true;
                    }
                    catch (MarkupResourceDoesNotExistException ex)
                    {
                        logger.WarnException("Received markup resource does not exist while attempting to download markup resources", ex);
                        return true;
                    }
                }
                return true;
            }
        }
    }
