using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Drawing;
using System;
using System.Threading;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Stamp;

namespace Mirilix.Stamp
{
    /// <summary>
    /// This is used to watch the user Stamp folder for any changes.
    /// This is useful for the thumbnail view so we can update when a file is renamed for instance.
    /// </summary>
    public class StampWatcher
    {

        /// <summary>
        /// The watcher starts disabled. No file events are raised and the cache is not built until
        /// Enabled is set to true.
        /// </summary>
        public StampWatcher()
        {
            StampUtil.OnStampDirectoryChange += new StampUtil.StampHandler(UpdateStampFolder);

            mStampFolderWatcher = new FileSystemWatcher();
            mStampFolderWatcher.Changed += new FileSystemEventHandler(OnFileSystemEvent);
            mStampFolderWatcher.Created += new FileSystemEventHandler(OnFileSystemEvent);
            mStampFolderWatcher.Deleted += new FileSystemEventHandler(OnFileSystemEvent);
            mStampFolderWatcher.Renamed += new RenamedEventHandler(OnFileRenamedEvent);

            mTimer = new System.Timers.Timer();
            // Delete events that arrive within 250 ms of each other are gathered and reported as
            // one batch.
            mTimer.Interval = 250;
            mTimer.Elapsed += new ElapsedEventHandler(OnDeleteTimer);
            mDeletedList = new List<string>();
            mCachedMap = new Dictionary<string, Image>();
            mCopyLock = new Object();
            mStampFolderPath = StampUtil.GetStampFolder();
            mStampFolderWatcher.Path = mStampFolderPath;
            mIsImageCacheLoading = false;
        }

        /// <summary>
        /// Thumbnail size in device pixels, scaled for high DPI. Every cached image is rendered at
        /// this size.
        /// </summary>
        public static readonly int PREVIEW_WIDTH = FormsUtil.ScaleUIHiRes(48);
        public static readonly int PREVIEW_HEIGHT = FormsUtil.ScaleUIHiRes(24);

        /// <summary>
        /// Callback fired when the stamp folder has changed because of a user or 
        /// machine operation. ie Firm Decides Stamp Path changes ET_FIRMSTAMPFOLDER
        /// </summary>
        public event StampUtil.StampHandler OnStampDirectoryChange;

        /// <summary>
        /// Callback fired when a stamp has changed. ie Something appended or Metadata changed
        /// </summary>
        public event StampUtil.StampHandler OnStampChanged;

        /// <summary>
        /// Callback fired when a stamp was deleted.
        /// </summary>
        public event StampUtil.StampHandler OnStampDeleted;

        /// <summary>
        /// Callback fired when a stamp has been renamed.
        /// </summary>
        public event StampRenamedHandler OnStampRenamed;

        /// <summary>
        /// Callback fired when a image cach has been updated
        /// </summary>
        public event StampImageChacheHanlder OnImageCacheUpdate;

        public delegate void StampRenamedHandler(string pOldPath, string pNewPath);
        public delegate void StampImageChacheHanlder(string pPath, Image pImage);

        public string StampFolder
        {
            get
            {
                return mStampFolderPath;
            }
        }

        public bool Enabled
        {
            get
            {
                return mIsEnabled;
            }
            set
            {
                if (mIsEnabled != value)
                {
                    this.mIsEnabled = value;
                    mStampFolderWatcher.EnableRaisingEvents = mIsEnabled;
                    if (mIsEnabled == true)
                    {
                        // reload cache if file system watcher is dirty
                        UpdateImageCache();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the map under its own lock, not mCopyLock, so it does not wait for a loader pass.
        /// </summary>
        public Image GetCachedImage(string pPath)
        {
            lock (mCachedMap)
            {
                if (mCachedMap.ContainsKey(pPath))
                {
                    return mCachedMap[pPath];
                }
                return null;
            }
        }

        #region Cache Image
        private void UpdateImageCache()
        {
            // The flag is set before the loader starts, under the map's lock, so two calls close
            // together start only one loader.
            lock (mCachedMap)
            {
                if (mIsEnabled && !mIsImageCacheLoading)
                {
                    Thread mLoadingImageThread = new Thread(new ThreadStart(LoadImagesFromStampFolder));
                    mLoadingImageThread.IsBackground = true;
                    mLoadingImageThread.Name = "ProcessStampImageCache";
                    mLoadingImageThread.Priority = ThreadPriority.Lowest;
                    // Stamp rendering is done on an STA thread.
                    mLoadingImageThread.SetApartmentState(ApartmentState.STA);
                    mIsImageCacheLoading = true;
                    mLoadingImageThread.Start();
                }
            }
        }

        private void LoadImagesFromStampFolder()
        {
            try
            {
                lock (mCopyLock)
                {
                    try
                    {
                        var pngPaths = StampUtil.GetStampList(mStampFolderPath);
                        if (pngPaths.Count > 0)
                        {
                            foreach (var path in pngPaths)
                            {
                                // Only missing entries are rendered. Changed files are removed from
                                // the map first so that they get rebuilt here.
                                if (!mCachedMap.ContainsKey(path))
                                {
                                    StampWrapper stampFile = new StampWrapper(path);
                                    Bitmap image = null;
                                    bool opened = false;
                                    try
                                    {
                                        opened = stampFile.Open();
                                        if (opened)
                                            image = stampFile.GetBitmap(PREVIEW_WIDTH, PREVIEW_HEIGHT, 0, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        // a stamp that cannot be drawn gets no preview; the rest still do
                                        System.Diagnostics.Trace.WriteLine("Stamp preview not built for " + path + ": " + ex.Message);
                                        opened = false;
                                    }
                                    finally
                                    {
                                        stampFile.Close();
                                    }
                                    if (opened)
                                    {
                                        lock (mCachedMap)
                                        {
                                            mCachedMap[path] = image;
                                        }

                                        if (OnImageCacheUpdate != null)
                                        {
                                            // Raised on the loader thread, while mCopyLock is held, so
                                            // handlers must not call back into members that take that
                                            // lock.
                                            OnImageCacheUpdate(path, image);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Reset before mCopyLock is released, so a removal waiting for the lock
                        // starts a new pass.
                        mIsImageCacheLoading = false;
                    }
                }
            }
            catch
            {
                // Nothing we can really do here
            }
        }

        private void RemoveImageFromCacheAndUpdate(string pPngFilePath)
        {
            try
            {
                // Copy on write so we dont block stamp threads from pulling art
                lock (mCopyLock)
                {
                    if (mCachedMap.ContainsKey(pPngFilePath))
                    {
                        lock (mCachedMap)
                        {
                            mCachedMap.Remove(pPngFilePath);
                        }
                    }
                }
                // The cache is rebuilt after the lock is released, because the loader takes the
                // same lock.
                UpdateImageCache();
            }
            catch
            {
                // Nothing we can really do here
            }
        }

        private void EmptyImageCacheAndUpdate()
        {
            try
            {
                lock (mCopyLock)
                {
                    lock (mCachedMap)
                    {
                        mCachedMap.Clear();
                    }
                }
                UpdateImageCache();
            }
            catch
            {
                // Nothing we can really do here
            }
        }
        #endregion //Cache Image

        #region FileSystemEvent delegate Handlers

        /// <summary>
        /// This method is necessary because theres an event that fires when you select a new Stamp Folder path
        /// when you disassociate from Studio. This means we want to recreate watchers
        /// </summary>
        private void UpdateStampFolder(string pStampFilePath)
        {
            try
            {
                // Repoints the existing watcher, clears every thumbnail and reloads from the new
                // folder. A folder the watcher cannot take leaves the old folder and its cache.
                mStampFolderWatcher.Path = pStampFilePath;
                mStampFolderPath = pStampFilePath;
                if (OnStampDirectoryChange != null)
                {
                    OnStampDirectoryChange(mStampFolderPath);
                }
                EmptyImageCacheAndUpdate();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Stamp folder change to " + pStampFilePath + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Fired Change / Create / Delete
        /// </summary>
        private void OnFileSystemEvent(object sender, FileSystemEventArgs e)
        {
            try
            {
                // A delete is reported only after the timer fires and File.Exists confirms the
                // file is still gone. This keeps a save that deletes and then recreates a file
                // from being reported as a deletion.
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    // If we don't stop the timer then we will fire multiple times.
                    mTimer.Stop();
                    // The lock is static, so delete lists are guarded across every StampWatcher
                    // instance.
                    lock (mDeleteCopyLock)
                    {
                        mDeletedList.Add(e.FullPath);
                    }
                    mTimer.Start();
                }
                else // Changed / Created
                {
                    // Make sure the file is fully there. There is a bug where our custom memory marshalling code can cause a file
                    // to get fired twice. Once we marshall the data and the second time we unmarshall.
                    // Wait up to 5 seconds for the file to fully materialize.
                    TimestampFailSafe(e.FullPath);

                    // Notify all clients that a stamp has changed
                    if (OnStampChanged != null)
                    {
                        OnStampChanged(e.FullPath);
                    }

                    // update cache
                    RemoveImageFromCacheAndUpdate(e.FullPath);
                }
            }
            catch
            {
                // Nothing we can really do here
            }
        }

        /// <summary>
        /// Polls every 500 ms, up to 10 times (about 5 s), until the file has gone 500 ms without a
        /// write. After that it returns either way, even if the file is still being written.
        /// </summary>
        private void TimestampFailSafe(string pPath)
        {
            // wait until file writing is finished
            int count = 0;
            while (count++ < 10)
            {
                Thread.Sleep(500);

                FileInfo fileInfo = new FileInfo(pPath);
                DateTime lastModTime = fileInfo.LastWriteTime;
                DateTime now = DateTime.Now;
                double diffInMS = (now - lastModTime).TotalMilliseconds;
                if (diffInMS > 500)
                {
                    return;
                }
            }
        }

        private void OnDeleteTimer(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The timer restarts on every delete event, so one pass handles the whole batch.
                mTimer.Stop();
                lock (mDeleteCopyLock)
                {
                    foreach (var deletedItem in mDeletedList)
                    {
                        if (!File.Exists(deletedItem))
                        {
                            if (OnStampDeleted != null)
                            {
                                OnStampDeleted(deletedItem);
                            }
                        }
                    }
                    mDeletedList.Clear();
                }
            }
            catch
            {
                // Nothing we can really do here
            }
        }

        private void OnFileRenamedEvent(object sender, RenamedEventArgs e)
        {
            try
            {
                if (OnStampRenamed != null)
                {
                    // A rename does not touch the cache, so the thumbnail stays under the old path
                    // until the next rebuild.
                    OnStampRenamed(e.OldFullPath, e.FullPath);
                }
            }
            catch
            {
                // Nothing we can really do here
            }
        }
        #endregion FileSystemEvent delegate Handlers

        private static object mDeleteCopyLock = new object();
        private string mStampFolderPath;
        private bool mIsEnabled;
        private FileSystemWatcher mStampFolderWatcher;
        private System.Timers.Timer mTimer;
        private List<string> mDeletedList;
        private Dictionary<string, Image> mCachedMap;
        private Object mCopyLock;

        private bool mIsImageCacheLoading;
    }
}
