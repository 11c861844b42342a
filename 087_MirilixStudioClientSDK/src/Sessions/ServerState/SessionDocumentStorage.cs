using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Where a session's documents and their markups, markup resources and views are kept on
    /// disk, and whether what is kept there is up to date with the server.
    /// </summary>
    public class SessionDocumentStorage
    {
        public enum DocumentCacheState
        {
            DownloadRequired,
            Ready
        }

        private readonly IStudioLogger logger;
        private readonly SessionPathsProvider pathsProvider;
        private readonly Func<SessionDocumentInfo, Task<IEnumerable<SessionMarkupInfo>>> getMarkups;
        private readonly Func<SessionDocumentInfo, Task<IEnumerable<SessionMarkupResourceInfo>>> getMarkupResources;
        private readonly Func<SessionDocumentInfo, Task<IEnumerable<SessionViewInfo>>> getViews;

        /// <summary>
        /// The three functions give a document's current markups, markup resources and views, as
        /// the session's state knows them.
        /// </summary>
        public SessionDocumentStorage(IStudioLogger logger, StudioSessionId sessionId, SessionPathsProvider pathsProvider,
                                      Func<SessionDocumentInfo, Task<IEnumerable<SessionMarkupInfo>>> getMarkups,
                                      Func<SessionDocumentInfo, Task<IEnumerable<SessionMarkupResourceInfo>>> getMarkupResources,
                                      Func<SessionDocumentInfo, Task<IEnumerable<SessionViewInfo>>> getViews)
        {
            this.logger = logger.GetSubsystemLogger("DocumentStorage " + sessionId.Value);
            this.pathsProvider = pathsProvider;
            this.getMarkups = getMarkups;
            this.getMarkupResources = getMarkupResources;
            this.getViews = getViews;

            MarkupStorage = new SessionMarkupStorage(this.logger, pathsProvider.DocumentMarkupsPath.GetPath);
            MarkupResourceStorage = new SessionMarkupResourceStorage(this.logger, pathsProvider.DocumentMarkupsPath.GetPath);
            ViewStorage = new SessionViewStorage(this.logger, pathsProvider);
        }

        public SessionMarkupStorage MarkupStorage { get; }

        public SessionMarkupResourceStorage MarkupResourceStorage { get; }

        public SessionViewStorage ViewStorage { get; }

        /// <summary>
        /// The document's markups, markup resources and views as the session's state knows them.
        /// </summary>
        internal Task<IEnumerable<SessionMarkupInfo>> GetMarkups(SessionDocumentInfo info) => getMarkups(info);

        internal Task<IEnumerable<SessionMarkupResourceInfo>> GetMarkupResources(SessionDocumentInfo info) => getMarkupResources(info);

        internal Task<IEnumerable<SessionViewInfo>> GetViews(SessionDocumentInfo info) => getViews(info);

        /// <summary>
        /// The path the document's file is downloaded to.
        /// </summary>
        public string GetFilePath(StudioSessionDocumentId id)
        {
            return pathsProvider.DocumentsFileContentPath.GetPath(id);
        }

        /// <summary>
        /// The file is ready when it is there and its CRC is the one the server gives (the CRC
        /// compared as eight lowercase hex digits).
        /// </summary>
        public Task<DocumentCacheState> GetFileCacheState(SessionDocumentInfo info)
        {
            return Task.Run(() =>
            {
                var path = GetFilePath(info.id);
                if (!File.Exists(path))
                {
                    return DocumentCacheState.DownloadRequired;
                }

                try
                {
                    var crc = CRC32.CRCString(path);
                    return string.Equals(crc, info.data.CRC, StringComparison.OrdinalIgnoreCase)
                        ? DocumentCacheState.Ready
                        : DocumentCacheState.DownloadRequired;
                }
                catch (IOException e)
                {
                    logger.WarnException("Could not read the cached file of document " + info.id.value, e);
                    return DocumentCacheState.DownloadRequired;
                }
            });
        }

        /// <summary>
        /// A document is ready when its file, markups, markup resources and views all are; the
        /// checks stop at the first part that needs a download.
        /// </summary>
        public async Task<DocumentCacheState> GetCacheState(SessionDocumentInfo info)
        {
            if (await GetFileCacheState(info) == DocumentCacheState.DownloadRequired)
            {
                return DocumentCacheState.DownloadRequired;
            }

            if (await MarkupStorage.GetCacheState(info, (await GetMarkups(info)).ToList()) == DocumentCacheState.DownloadRequired)
            {
                return DocumentCacheState.DownloadRequired;
            }

            if (await MarkupResourceStorage.GetCacheState((await GetMarkupResources(info)).ToList()) == DocumentCacheState.DownloadRequired)
            {
                return DocumentCacheState.DownloadRequired;
            }

            return await ViewStorage.GetCacheState((await GetViews(info)).ToList());
        }
    }
}
