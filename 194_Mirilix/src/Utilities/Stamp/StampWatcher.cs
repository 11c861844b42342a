using System;
using Mirilix.Brewery.V1;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Timers;
using System.Threading;
using System.Collections.Generic;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// Monitors changes to the Stamp Folder including creation, deletion, and modification of Stamp PDFs.
    /// </summary>
    public class StampWatcher
    {
        /// <summary>
        /// The image 'preview' requested will be sent in the callback event to this size.
        /// </summary>
        public const int PREVIEW_WIDTH = 48;

        /// <summary>
        /// The image 'preview' requested will be sent in the callback event to this size.
        /// </summary>
        public const int PREVIEW_HEIGHT = 24;

        /// <summary>
        /// Lock shared by all instances that guards access to the delete buffer.
        /// </summary>
        private static object sSingletonLock = new object();

        /// <summary>
        /// Event is raised when the Stamps folder changes - if a folder is set to a new folder
        /// If a Stamps folder moves in the file system this event will NOT fire
        /// </summary>
        public event StampUtil.StampHandler OnStampDirectoryChange;

        /// <summary>
        /// Event is raised when a Stamp is created or changed in the file system.
        /// </summary>
        public event StampUtil.StampHandler OnStampChanged;

        /// <summary>
        /// Event is raised when a Stamp has been removed from the file system.
        /// </summary>
        public event StampUtil.StampHandler OnStampDeleted;

        /// <summary>
        /// Event is raised when a Stamp is renamed in the file system.
        /// </summary>
        /// <param name="pOldPath">The previous path of the Stamp</param>
        /// <param name="pNewPath">The new path of the Stamp</param>
        public delegate void StampRenamedHandler(string pOldPath, string pNewPath);
        public event StampRenamedHandler OnStampRenamed;

        /// <summary>
        /// Event is raised anytime a preview image is added to the cached list of images.
        /// </summary>
        /// <param name="pPath">The path to the Stamp</param>
        /// <param name="pImage">The preview image of the Stamp</param>
        public delegate void StampImageChacheHanlder(string pPath, Image pImage);
        public event StampImageChacheHanlder OnImageCacheUpdate;

        /// <summary>
        /// The current stamp folder
        /// </summary>
        private string mStampFolder;

        /// <summary>
        /// Flag to enable the class to start and stop the file system watcher
        /// </summary>
        private bool mEnabled;

        /// <summary>
        /// The file system watcher that does the actual file system monitoring
        /// </summary>
        private FileSystemWatcher mWatcher;

        /// <summary>
        /// Time that is used to buffer the activity of delete events
        /// </summary>
        private System.Timers.Timer mDeleteTimer;

        /// <summary>
        /// List that keeps track of the path being deleted in the delete buffer
        /// </summary>
        private List<string> mDeleteBufferPaths;

        /// <summary>
        /// Dictionary that keeps track of stamp images for quick access
        /// </summary>
        private Dictionary<string, Image> mStampImages;

        /// <summary>
        /// Flag to tell wether or not the thumbnail cache refresh service is running.
        /// </summary>
        private bool mCachingThumbnail;

        /// <summary>
        /// var that caches the lock used to sync access to the cache.
        /// </summary>
        private Object mCacheLock;

        /// <summary>
        /// Default constructor that also hooks the file watcher.
        /// </summary>
        public StampWatcher()
        {
            // Attempt to hook to the system events
            StampUtil.OnStampDirectoryChange += new StampUtil.StampHandler(this.StampUtilStampDirectoryChange);
                        
            // The watcher does not raise events until Enabled is set to true.
            mWatcher = new FileSystemWatcher();
            mWatcher.Changed += new FileSystemEventHandler(this.StampFolderChange);
            mWatcher.Created += new FileSystemEventHandler(this.StampFolderChange);
            mWatcher.Deleted += new FileSystemEventHandler(this.StampFolderChange);
            mWatcher.Renamed += new RenamedEventHandler(this.StampFolderRename);

            // Buffer deletes because we have to wait until the file is actually removed from the 
            // file system, not just the event handler that this is coming from.
            mDeleteTimer = new System.Timers.Timer();
            // Each delete stops and restarts this timer. A burst of deletes is reported together,
            // 250 ms after the last one.
            mDeleteTimer.Interval = 250;
            // Elapsed runs on a thread-pool thread, so OnStampDeleted subscribers are not called
            // on the UI thread.
            mDeleteTimer.Elapsed += new ElapsedEventHandler(this.OnDeleteTimerElapsed);

            mDeleteBufferPaths = new List<string>();

            // create a dictionary of images
            mStampImages = new Dictionary<string, System.Drawing.Image>();
            mCacheLock = new object();

            // populate the initial stamp folder
            mStampFolder = StampUtil.GetStampFolder();
            // The Path is set here and on every folder change. The watcher only watches this one
            // folder, not the folder's own moves.
            mWatcher.Path = mStampFolder;

            // do not allow for more than one background thread to run
            mCachingThumbnail = false;
        }

        /// <summary>
        /// StampFolder is the current folder being monitored for Stamps
        /// This property is read only and cannot be set this way. To set the
        /// current stamp folder user the SetStampFolder function on StampUtil
        /// </summary>
        public string StampFolder
        {
            get { return mStampFolder; }
        }

        /// <summary>
        /// This flag will allow events to be fired, if it is false no stamps events
        /// will be raised as they are being monitored by this class.
        /// </summary>
        public bool Enabled
        {
            set
            {
                // Setting the same value again does nothing. In particular, enabling again does
                // not start another cache pass.
                if (mEnabled != value)
                {
                    mEnabled = value;
                    mWatcher.EnableRaisingEvents = mEnabled;

                    // Enabling starts a background fill so previews exist for stamps added while
                    // events were off.
                    if (mEnabled)
                        this.RefreshStampImageCache();
                }
            }
            get { return mEnabled; }
        }

        public Image GetCachedImage(string pPath)
        {
            // This returns null until the background pass has drawn this path. Callers can wait
            // for OnImageCacheUpdate instead. This read does not take mCacheLock.
            lock (mStampImages)
            {
                if (mStampImages.ContainsKey(pPath))
                {
                    return mStampImages[pPath];
                }
                else
                {
                    return null;
                }
            }
        }

        #region Private methods
        /// <summary>
        /// Simple function to update/reconstruct the stamp image cache
        /// that is used to store previews of the stamps.
        /// </summary>
        private void RefreshStampImageCache()
        {
            // Only one background thread can be running the cacheing cache
            lock (mStampImages)
            {
                if (mEnabled && !mCachingThumbnail)
                {
                    // The thumbnail thread is a low-priority background thread, so it never keeps the
                    // process alive on exit. Only one is started while mCachingThumbnail is set;
                    // nothing runs while the watcher is disabled.
                    Thread cacheHandler = new Thread(new ThreadStart(this.RefreshStampImageCacheHandler));
                    cacheHandler.IsBackground = true;
                    cacheHandler.Name = "Mirilix Cache thumb";
                    cacheHandler.Priority = ThreadPriority.Lowest;
                    mCachingThumbnail = true;
                    cacheHandler.Start();
                }
            }
        }

        /// <summary>
        /// The Background handler that will run in a separate thread.
        /// </summary>
        private void RefreshStampImageCacheHandler()
        {
            try
            {
                // The lock is held for the whole pass, so RemoveChachedImage and
                // ClearStampImageCache block until every missing preview is built.
                mCachingThumbnail = true;

                // Fill in missing cache entries
                lock (mCacheLock)
                {
                    try
                    {
                        // lets get all the files.
                        // we have to do this again because we may create files while running
                        String[] stampPaths = Directory.GetFiles(mStampFolder, "*.pdf");

                        // Only files missing from the cache are drawn, so a rerun after one removal
                        // redraws just that stamp. An empty folder leaves the cache untouched.
                        if (stampPaths != null && stampPaths.Length > 0)
                        {
                            foreach (String lPath in stampPaths)
                            {
                                // only create thumbnails if needed
                                if (!mStampImages.ContainsKey(lPath))
                                {
                                    // create an image to draw on
                                    Bitmap lBitmap = new Bitmap(PREVIEW_WIDTH, PREVIEW_HEIGHT);
                                    Graphics lGraphics = null;
                                    TSAnnotation lAnnot = null;

                                    try
                                    {
                                        // The bitmap stays transparent outside the rounded white card.
                                        lGraphics = Graphics.FromImage((Image)lBitmap);
                                        lGraphics.SmoothingMode = SmoothingMode.HighQuality;

                                        // build a wht bgOffet rounded rect path
                                        RectangleF lFormRect = new RectangleF(0.0f, 0.0f, PREVIEW_WIDTH - 1.0f, PREVIEW_HEIGHT - 1.0f);
                                        // The rectangle is one pixel smaller than the bitmap so the right
                                        // and bottom edges of the path fall on pixels inside the 48x24
                                        // image.
                                        GraphicsPath lRectPath = DrawingUtil.BuildRoundedRectangle(lFormRect, 3);

                                        // fill in with white bgOffet
                                        lGraphics.FillPath(Brushes.White, lRectPath);
                                        lRectPath.Dispose();

                                        lAnnot = TSAnnotation.LoadFromFile(lPath);

                                        // Calculate scaling to fit 48x24
                                        float lScaleX = PREVIEW_WIDTH / lAnnot.Size.Width;
                                        float lScaleY = PREVIEW_HEIGHT / lAnnot.Size.Height;
                                        // Taking the smaller factor keeps the aspect ratio and fits both
                                        // sides. For a 96x24 stamp, X gives 0.5 and Y gives 1, so the
                                        // scale is 0.5 and the stamp is drawn at 48x12.
                                        float lScale = Math.Min(lScaleX, lScaleY);
                                        // Translate to CENTER off annotation on img
                                        lGraphics.TranslateTransform((48.0f - lAnnot.Size.Width * lScale) / 2, (24.0f - lAnnot.Size.Height * lScale) / 2);
                                        // The scale is applied after the translation, so the offset stays
                                        // in bitmap pixels and is not scaled.
                                        lGraphics.ScaleTransform(lScale, lScale);

                                        // scale down in order to stay within 48 by 24 bounds.
                                        // write it out to the graphics 
                                        TSGDIChannel lGDIChannel = new TSGDIChannel(lGraphics);
                                        lAnnot.TSChannelWrite(lGDIChannel);
                                    }
                                    catch (Exception lEx)
                                    {
                                        System.Diagnostics.Trace.WriteLine("Stamp preview not built for " + lPath + ": " + lEx.Message);
                                        lBitmap.Dispose();
                                        lBitmap = null;
                                    }
                                    finally
                                    {
                                        // clean up
                                        if (lGraphics != null)
                                            lGraphics.Dispose();
                                        // The annotation is closed once drawing is done, before the bitmap
                                        // is stored.
                                        if (lAnnot != null)
                                            lAnnot.Close();
                                    }

                                    // a stamp that could not be drawn gets no preview; the rest still do
                                    if (lBitmap == null)
                                        continue;

                                    // save it out
                                    lock (mStampImages)
                                    {
                                        mStampImages[lPath] = (Image)lBitmap;
                                    }

                                    // raise the event to allow anyone who uses it
                                    if (OnImageCacheUpdate != null)
                                        OnImageCacheUpdate(lPath, lBitmap);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The flag is reset before the lock is released, even after an exception,
                        // so a change made once the pass is over starts a new pass.
                        mCachingThumbnail = false;
                    }
                }
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Simple function to remove a cachced image from the cache;
        /// </summary>
        /// <param name="path"></param>
        private void RemoveChachedImage(String path)
        {
            try
            {
                lock (mCacheLock)
                {
                    if (mStampImages.ContainsKey(path))
                    {
                        lock (mStampImages)
                        {
                            mStampImages.Remove(path);
                        }
                    }
                }
                // The refresh happens outside the lock. If a pass is already running, it is
                // skipped, not queued.
                this.RefreshStampImageCache();
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Simple function to clear cache.
        /// </summary>
        private void ClearStampImageCache()
        {
            try
            {
                lock (mCacheLock)
                {
                    lock (mStampImages)
                    {
                        mStampImages.Clear();
                    }
                }
                this.RefreshStampImageCache();
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Function that listens to the change of the stamp directory
        /// </summary>
        /// <param name="pFolder">The new stamp folder</param>
        private void StampUtilStampDirectoryChange(string pFolder)
        {
            try
            {
                // The folder is stored before the event is raised, so subscribers that read
                // StampFolder see the new folder. If assigning mWatcher.Path throws, the old
                // folder, its watcher and its previews are kept.
                mWatcher.Path = pFolder;
                mStampFolder = pFolder;
                if (OnStampDirectoryChange != null)
                    OnStampDirectoryChange(mStampFolder);

                // The old folder's previews are cleared after subscribers are notified, and a
                // rebuild for the new folder follows if the watcher is enabled.
                this.ClearStampImageCache();
            }
            catch (Exception lEx)
            {
                System.Diagnostics.Trace.WriteLine("Stamp folder change to " + pFolder + " failed: " + lEx.Message);
            }
        }

        /// <summary>
        /// Funciton that listens for any changes to the stamp folder
        /// Theses changes then a fired as events to the StampWatcher.
        /// </summary>
        /// <param name="SenderObject">The originator of the event</param>
        /// <param name="args">The event arguments send with the event</param>
        private void StampFolderChange(Object SenderObject, FileSystemEventArgs args)
        {
            try
            {
                switch (args.ChangeType)
                {
                    case WatcherChangeTypes.Deleted:
                        // Delete events are non deterministic
                        // two solutions to this:
                        // 1) Check for the errors that accure as InnerExceptions, most probably would be safer to check the error number and catch those errors
                        // 2) Buffer the events, by delaying deletion until the file as been for sure removed from the file system
                        // I believe (2) to be the safer of the two although it introduces a small delay

                        mDeleteTimer.Stop();

                        // lock the buffer for update
                        lock (sSingletonLock)
                        {
                            mDeleteBufferPaths.Add(args.FullPath);
                        }

                        // Stop followed by Start restarts the 250 ms wait from this delete.
                        mDeleteTimer.Start();
                        break;
                    default:
                        // Created and Changed both arrive here. The event comes first, then the
                        // stale preview is dropped and a rebuild is started.
                        if (OnStampChanged != null)
                            OnStampChanged(args.FullPath);
                        // Removing the entry makes the refresh pass redraw this file. For a new
                        // file, nothing is removed and the refresh just adds it.
                        this.RemoveChachedImage(args.FullPath);
                        break;
                }
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Event handler to dump the delete buffer after a specified amount of time.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pArgs"></param>
        private void OnDeleteTimerElapsed(Object pSender, ElapsedEventArgs pArgs)
        {
            try
            {
                mDeleteTimer.Stop();

                // lock the buffer
                lock (sSingletonLock)
                {
                    foreach (string x in mDeleteBufferPaths)
                    {
                        // A path that exists again when the timer fires is dropped without an
                        // event. A file deleted and then recreated within the window is left to
                        // the Created/Changed path. The same path buffered twice, and still gone,
                        // raises OnStampDeleted twice.
                        if (!File.Exists(x))
                        {
                            if (OnStampDeleted != null)
                                OnStampDeleted(x);
                        }
                    }
                    // Clearing happens under the same lock as the adds, so a delete arriving
                    // during the flush waits and lands in the next batch.
                    mDeleteBufferPaths.Clear();
                }
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Function that listens for any renames of stamps
        /// This function then fires an event for anyone else who needs to be notified.
        /// </summary>
        /// <param name="SenderObject">The originator of the event</param>
        /// <param name="args">The event arguments send with the event</param>
        private void StampFolderRename(Object SenderObject, RenamedEventArgs args)
        {
            try
            {
                // A rename is only forwarded; the cache is not touched here. Like every handler in
                // this class, it runs on a watcher thread.
                if (OnStampRenamed != null)
                    OnStampRenamed(args.OldFullPath, args.FullPath);
            }
            // We really shouldn't get any exceptions because the image cache will
            // just be empty or incomplete
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
