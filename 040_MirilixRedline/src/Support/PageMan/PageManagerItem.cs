/*
 * Tracks one page's load state, its last access time and a timeout for the caller to compare
 * against. A shared static count rises when an item is created or reloaded and falls when it is
 * unloaded, or finalized while still loaded. Interlocked keeps the count consistent because the
 * finalizer runs on its own thread.
 */
using System;

using DradeZa;

namespace Mirilix.Redline.Support.PageMan
{
	internal class PageManagerItem
	{
		/// <summary>
		/// A count of loaded items across all instances, shared and updated atomically.
		/// </summary>
		public static int LOADED_PAGES = 0;

		private PDF.Page page;

		private DateTime lastAccessTime;

		private TimeSpan timeOut;

		private bool loaded;

		#region Constructors

		internal PageManagerItem(DradeZa.Page pPage, TimeSpan pTimeSpan)
		{
			page = pPage;
			// Items start loaded and freshly accessed, so a new item adds one to the count.
			lastAccessTime = DateTime.Now;
			timeOut = pTimeSpan;
			loaded = true;

			System.Threading.Interlocked.Increment(ref PageManagerItem.LOADED_PAGES);
		}

		~PageManagerItem()
		{
			// This doesn't handle if the page is locked, but will be caught on next check.
			if (loaded)
			{
				loaded = false;
				System.Threading.Interlocked.Decrement(ref PageManagerItem.LOADED_PAGES);
			}
		}

		#endregion

		#region Internal Properties

		internal bool IsLoaded
		{
			get { return loaded; }
		}
		internal DradeZa.Page Page
		{
			get { return page; }
		}
		internal DateTime LastAccessTime
		{
			get { return lastAccessTime; }
		}
		internal TimeSpan TimeOut
		{
			get { return timeOut; }
		}

		#endregion

		#region Internal Methods
		
		/// <summary>
		/// Unload and Reload change the shared count on every call without checking the flag; the
		/// caller keeps them paired.
		/// </summary>
		internal void Unload()
		{
			loaded = false;
			System.Threading.Interlocked.Decrement(ref PageManagerItem.LOADED_PAGES);
		}
		internal void Reload()
		{
			System.Threading.Interlocked.Increment(ref PageManagerItem.LOADED_PAGES);
			loaded = true;
		}
		/// <summary>
		/// Refreshes LastAccessTime to now.
		/// </summary>
		internal void Touch()
		{
			lastAccessTime = System.DateTime.Now;
		}
		internal void Lock()
		{
		}

		#endregion
	}
}
