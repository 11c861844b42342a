/*
 * Holds one bitmap that can be moved out of memory into a file and brought back on demand. Save
 * runs a background task that writes the bitmap with the given SaveAction, then disposes the
 * in-memory copy. An UncachedBitmap scope calls LoadBegin, which rebuilds the bitmap with a
 * LoadFunc when it is absent. It then calls LoadEnd, which frees the bitmap again once no scope is
 * open and a saved copy exists. A mutex keeps load scopes and save work from overlapping,
 * _syncRoot guards the fields, and a reference count lets several owners share the instance until
 * the last Dispose removes the bitmap and the file.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Threading.Tasks;
using System.Threading;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.Threading;

namespace DradeZa.PDFGraphics.Rendering
{
    public class DiskCachedRenderable<TRenderable>
    where TRenderable : class, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap
    {
        private TRenderable _bitmap;
        private int _loadCount;
        private IFileSource _cachedFileSource;
        private bool _isDisposed;
        /// <summary>
        /// Starts at one for the creating owner; each clone adds one through
        /// IncrementReferenceCount.
        /// </summary>
        private int _referenceCount = 1;

        protected Task _saveTask;
        protected object _taskSync = new object();
        private bool _isSaved;
        private object _syncRoot = new object();
        private SaveAction _saveAction;
        /// <summary>
        /// A Mutex belongs to the thread that took it, so LoadBegin and LoadEnd must run on the
        /// same thread; that thread may take it again, which lets scopes nest.
        /// </summary>
        private Mutex _mutex = new Mutex();

        public DiskCachedRenderable(TRenderable drawImage, IFileSource cachingFileSource, SaveAction saveAction)
        {
            _bitmap = drawImage;
            _cachedFileSource = cachingFileSource;
            _saveAction = saveAction;
        }
		
		public TRenderable LoadedBitmap
		{
			get { return _bitmap; }
		}

        public bool IsSaved
        {
            get { return _isSaved; }
        }

        public Task SaveTask
        {
            get
            {
                lock (_taskSync)
                {
                    // Reports a completed task when no save was ever started, so callers can
                    // always await it.
                    return _saveTask ?? TaskUtil.CompletedTask;
                }
            }
        }

        public void IncrementReferenceCount()
        {
            lock (_syncRoot)
            {
                _referenceCount++;
            }
        }
        
        public IFileSource FileSource
        {
            get
            {
                return _cachedFileSource;
            }
        }
        
        public void Dispose()
        {
            // The nested DeleteCachedFile gets past its TryEnter because Monitor locks are
            // re-entrant for the thread already holding them.
            lock (_syncRoot)
            {
                _referenceCount--;
                if (_referenceCount == 0)
                {
                    _bitmap?.Dispose();
                    _bitmap = null;

                    _isDisposed = true;
                    DeleteCachedFile();
                }
            }
        }
        
        /// <summary>
        /// Makes the next Save write the bitmap again and stops LoadEnd from freeing it.
        /// </summary>
        public void InvalidateSave()
        {
            _isSaved = false;
        }

        public UncachedBitmap UncacheBitmap(BBPointF[] drawPoints, LoadFunc loadFunc)
        {
            return new UncachedBitmap(this, drawPoints, loadFunc);
        }

        public void LoadBegin(BBPointF[] drawPoints, LoadFunc loadFunc)
        {
            // Blocks while a save, or another thread's scope, holds the mutex. If the bitmap is
            // missing and there is no file, or the owner is disposed, Bitmap stays null for the
            // scope.
            _mutex.WaitOne();
            lock (_syncRoot)
            {
                if (_bitmap == null && _cachedFileSource != null && !_isDisposed)
                {
                    _bitmap = loadFunc(_cachedFileSource, drawPoints);
                }

                _loadCount++;
            }
        }

        public void LoadEnd()
        {
            lock (_syncRoot)
            {
                _loadCount--;
                // Frees memory only after the outermost scope ends and a saved file exists; an
                // unsaved bitmap stays loaded so its pixels are not lost.
                if (_bitmap != null && _loadCount == 0 && _isSaved)
                {
                    var factory = _bitmap.PDFGraphicsFactory;
                    _bitmap.Dispose();
                    _bitmap = null;

                    factory.CollectBitmapBytes();
                }
            }

            _mutex.ReleaseMutex();
        }

        /// <summary>
        /// A save started while another is still running is chained after it, so writes happen one
        /// at a time.
        /// </summary>
        public void Save()
        {
            if (_saveTask != null && !_saveTask.IsCompleted)
            {
                _saveTask = _saveTask.ContinueWith(task => Save_Thread());
            }
            else
            {
                _saveTask = Task.Run(() => Save_Thread());
            }
        }

        private void Save_Thread()
        {
            _mutex.WaitOne();

            try
            {
                lock (_syncRoot)
                {
                    // An already-saved bitmap is not written again, but the in-memory copy is
                    // freed either way.
                    if (_bitmap != null)
                    {
                        if (!_isSaved)
                        {
                            _saveAction(_bitmap, _cachedFileSource);
                            _isSaved = true;
                        }

                        var factory = _bitmap.PDFGraphicsFactory;
                        _bitmap.Dispose();
                        _bitmap = null;

                        factory.CollectBitmapBytes();
                    }

                    // If every owner disposed while the save was pending, the file just written is
                    // removed.
                    if (_isDisposed)
                    {
                        DeleteCachedFile();
                    }
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public void DeleteCachedFile()
        {
            // Gives up without deleting when another thread holds _syncRoot. From Dispose and
            // Save_Thread the lock is already held by this thread, so it succeeds there.
            var shouldLock = Monitor.TryEnter(_syncRoot);
            if (!shouldLock)
            {
                return;
            }
            
            try
            {
                if (_cachedFileSource != null && _cachedFileSource.FileExists())
                {
                    _cachedFileSource.DeleteFile();
                }

                // Clearing the source stops later loads, since LoadBegin needs a file source.
                _isSaved = false;
                _cachedFileSource = null;
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        /// <summary>
        /// Scope object: construction takes the mutex and makes sure the bitmap is loaded, and
        /// Dispose releases both, so use it in a using block on one thread.
        /// </summary>
        public class UncachedBitmap : IDisposable
        {
            private readonly DiskCachedRenderable<TRenderable> _parent;

            public TRenderable Bitmap
            {
                get { return _parent._bitmap; }
            }

            public UncachedBitmap(DiskCachedRenderable<TRenderable> parent, BBPointF[] drawPoints, LoadFunc loadFunc)
            {
                _parent = parent;
                _parent.LoadBegin(drawPoints, loadFunc);
            }

            public void Dispose()
            {
                _parent.LoadEnd();
            }
        }

        public delegate TRenderable LoadFunc(IFileSource fileSource, BBPointF[] drawPoints);
        public delegate void SaveAction(TRenderable bitmap, IFileSource fileSource);
    }
}
