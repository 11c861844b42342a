/*
 * Keeps session view content cached as files on disk, one file per view id, at paths supplied by
 * the session path provider. SaveAsync writes a downloaded blob. DownloadRequired and the two
 * GetCacheState overloads use file presence and size to decide whether a view must be fetched
 * again. GetBlob reads the cached bytes back and falls back to a second path. Each disk access
 * first takes the view's lock from the shared locker, in write mode for saves and in read mode
 * otherwise.
 */
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class SessionViewStorage
    {
        private readonly IStudioLogger logger;
        private readonly IPathProvider<SessionViewId> viewPathProvider;
        private readonly IPathProvider<SessionViewId> alternateViewPathProvider;
        /// <summary>
        /// Keyed by view id; every method gets the lock for its view from here before touching that
        /// view's file.
        /// </summary>
        private readonly StorageLocker<SessionViewId> locker = new StorageLocker<SessionViewId>();

        public SessionViewStorage(IStudioLogger logger, SessionPathsProvider pathsProvider)
        {
            this.logger = logger.GetSubsystemLogger("MarkupStorage");

            viewPathProvider = pathsProvider.ViewFileContentPath;
            alternateViewPathProvider = pathsProvider.AlternateViewFileContentPath;
        }

        internal async Task<bool> DownloadRequired(SessionViewInfo viewInfo)
        {
            var readerLock = await locker.GetLock(viewInfo.id);
            // The lock is entered before the try, so the finally only exits a lock that was
            // actually entered.
            readerLock.EnterReadLock();
            try
            {
                var path = viewPathProvider.GetPath(viewInfo.id);
                if (!File.Exists(path)) return true;

                long sizeOnDisk = 0;
                if (File.Exists(path))
                {
                    var fileInfo = new FileInfo(path);
                    sizeOnDisk = fileInfo.Length;
                }

                // Only the length is compared, not the content: a reported size of 2048 against a
                // 2048-byte file gives false, while a 2000-byte file gives true.
                return viewInfo.data.Size != sizeOnDisk;
            }
            finally
            {
                readerLock.ExitReadLock();
            }
        }

        internal async Task<bool> SaveAsync(SessionViewId viewId, byte[] blob)
        {
            // These checks run before any lock is requested, so null arguments throw to the caller
            // instead of returning false.
            if (viewId == null) throw new ArgumentNullException(nameof(viewId));
            if (blob == null) throw new ArgumentNullException(nameof(blob));

            var writerLock = await locker.GetLock(viewId);
            writerLock.EnterWriteLock();
            try
            {
                var path = viewPathProvider.GetPath(viewId);

                var directoryPath = Path.GetDirectoryName(path);
                // Missing parent folders are created so that WriteAllBytes does not fail when the
                // directory is absent.
                if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);

                File.WriteAllBytes(path, blob);

                return true; // success!
            }
            catch (Exception ex)
            {
                // A failed write is logged and reported as false rather than thrown, and the
                // finally still releases the write lock.
                logger.ErrorException("Error saving view with viewID " + viewId.value, ex);
                return false;
            }
            finally
            {
                writerLock.ExitWriteLock();
            }
        }

        public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionViewInfo viewInfo)
        {
            var downloadRequired = await DownloadRequired(viewInfo);

            return downloadRequired
                ? SessionDocumentStorage.DocumentCacheState.DownloadRequired
                : SessionDocumentStorage.DocumentCacheState.Ready;
        }

        public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(List<SessionViewInfo> viewInfos)
        {
            // Views are checked one at a time in list order, and the loop stops at the first view
            // that needs a download; an empty list yields Ready.
            foreach (var viewInfo in viewInfos)
            {
                var cacheState = await GetCacheState(viewInfo);
                if (cacheState == SessionDocumentStorage.DocumentCacheState.DownloadRequired)
                {
                    return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
                }
            }

            return SessionDocumentStorage.DocumentCacheState.Ready;
        }

        public async Task<byte[]> GetBlob(SessionViewId viewId)
        {
            var readerLock = await locker.GetLock(viewId);
            readerLock.EnterReadLock();
            try
            {
                var viewPath = viewPathProvider.GetPath(viewId);
                if (File.Exists(viewPath))
                {
                    return File.ReadAllBytes(viewPath);
                }

                // First try load local file, then try to load from root for backwards compatibility
                var alternateViewPath = alternateViewPathProvider.GetPath(viewId);
                if (File.Exists(alternateViewPath))
                {
                    return File.ReadAllBytes(alternateViewPath);
                }
                logger.Error("View blob missing with ID " + viewId.value);
                // Null means neither path has a file, which is the same result as a read error
                // below, so callers must handle a null blob.
                return null;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error reading markup data for a view with ID " + viewId.value, ex);
                return null;
            }
            finally
            {
                readerLock.ExitReadLock();
            }
        }
    }
}
