/*
 * Keeps one bitmap that can be written to a file source on a background task, dropped from memory,
 * and loaded again on demand. Callers bracket pixel access with LoadBegin and LoadEnd, normally
 * through an UncachedBitmap in a using block. The mutex taken there also keeps saves from running
 * during a load. Sharing owners raise the reference count, and the last Dispose frees the bitmap
 * and deletes the file.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering
{
	public class DiskCachedRenderable<TRenderable> where TRenderable : class, IRenderableBitmap
	{
		public delegate TRenderable LoadFunc( IFileSource fileSource, BBPointF[] drawPoints );
		public delegate void SaveAction( TRenderable bitmap, IFileSource fileSource );

		private TRenderable _bitmap;
		/// <summary>
		/// Starts at one for the creating owner.
		/// </summary>
		private int _referenceCount = 1;
		/// <summary>
		/// Counts outstanding LoadBegin calls; the bitmap is only dropped when this reaches zero.
		/// </summary>
		private int _loadCount = 0;
		private IFileSource _cachedFileSource;
		private bool _isDisposed;

		protected Task _saveTask;
		protected object _taskSync = new object();
		private object _syncRoot = new object();

		private Mutex _mutex = new Mutex();

		public DiskCachedRenderable( TRenderable drawImage, IFileSource cachingFileSource, SaveAction saveAction )
		{
			_bitmap = drawImage;
			_cachedFileSource = cachingFileSource;
			_saveAction = saveAction;
		}

		/// <summary>
		/// Only use this in a using block, else it might not be loaded when you think it is.
		/// Use it as a way of getting in between the load and save.
		/// </summary>
		public TRenderable LoadedBitmap { get { return _bitmap; } }
		private bool _isSaved;

		public bool IsSaved { get { return _isSaved; } }
		/// <summary>
		/// Use IsSaved to check if the save is complete.
		/// </summary>
		public Task SaveTask { get { lock ( _taskSync ) { return _saveTask ?? TaskUtil.CompletedTask; } } }

		public void IncrementReferenceCount()
		{
			lock ( _syncRoot )
			{
				_referenceCount++;
			}
		}

		public IFileSource FileSource { get { return _cachedFileSource; } }

		public void Dispose()
		{
			lock ( _syncRoot )
			{
				_referenceCount--;

				if ( _referenceCount != 0 )
					return;

				_bitmap?.Dispose();
				_bitmap = null;
				_isDisposed = true;
				DeleteCachedFile();
			}
		}

		private SaveAction _saveAction;

		/// <summary>
		/// After this, LoadEnd keeps the bitmap in memory and the next Save writes it again.
		/// </summary>
		public void InvalidateSave()
		{
			_isSaved = false;
		}

		public UncachedBitmap UncacheBitmap( BBPointF[] drawPoints, LoadFunc loadFunc )
		{
			return new UncachedBitmap( this, drawPoints, loadFunc );
		}

		public class UncachedBitmap : IDisposable
		{
			public TRenderable Bitmap { get { return _parent._bitmap; } }

			private readonly DiskCachedRenderable<TRenderable> _parent;

			public UncachedBitmap( DiskCachedRenderable<TRenderable> parent, BBPointF[] drawPoints, LoadFunc loadFunc )
			{
				_parent = parent;
				_parent.LoadBegin( drawPoints, loadFunc );
			}

			public void Dispose()
			{
				_parent.LoadEnd();
			}
		}

		/// <summary>
		/// Mutex ownership is per thread, so LoadEnd must run on the thread that called LoadBegin.
		/// Reloading happens only when the bitmap is gone, a file source is set and the cache is
		/// not disposed.
		/// </summary>
		public void LoadBegin( BBPointF[] drawPoints, LoadFunc loadFunc )
		{
			_mutex.WaitOne();

			lock ( _syncRoot )
			{
				if ( _bitmap == null
						 && _cachedFileSource != null
						 && !_isDisposed )
				{
					_bitmap = loadFunc( _cachedFileSource,
															 drawPoints );
				}
				_loadCount++;
			}
		}

		/// <summary>
		/// An unsaved bitmap stays in memory after the last load ends, since the file does not hold
		/// its pixels yet.
		/// </summary>
		public void LoadEnd()
		{
			lock ( _syncRoot )
			{
				_loadCount--;

				if ( _bitmap != null
						 && _loadCount == 0
						 && _isSaved )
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
		/// A call made while a save is still running is chained to run after it.
		/// </summary>
		public void Save()
		{
			if ( _saveTask != null
					 && !_saveTask.IsCompleted )
			{
				// Keep the next task going in this mutex
				_saveTask = _saveTask.ContinueWith( task => Save_Thread() );
				return;
			}
			_saveTask = Task.Run( Save_Thread );
		}

		private void Save_Thread()
		{
			_mutex.WaitOne();

			try
			{
				lock ( _syncRoot )
				{
					// Once saved, the in-memory bitmap is released, even if it had already been
					// saved earlier.
					if ( _bitmap != null )
					{
						if ( !_isSaved )
						{
							_saveAction( _bitmap, _cachedFileSource );
							_isSaved = true;
						}

						var factory = _bitmap.PDFGraphicsFactory;

						_bitmap.Dispose();
						_bitmap = null;

						factory.CollectBitmapBytes();
					}

					if ( _isDisposed )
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

		/// <summary>
		/// TryEnter succeeds when called from Dispose, which already holds the lock, because
		/// Monitor is reentrant; if another thread holds the lock, the delete is skipped. Clearing
		/// the file source stops later loads from reading it.
		/// </summary>
		public void DeleteCachedFile()
		{
			if ( Monitor.TryEnter( _syncRoot ) )
			{
				try
				{
					if ( _cachedFileSource != null && _cachedFileSource.FileExists() )
					{
						_cachedFileSource.DeleteFile();
					}

					_isSaved = false;
					_cachedFileSource = null;
				}
				finally
				{
					Monitor.Exit( _syncRoot );
				}
			}
		}
	}
}
