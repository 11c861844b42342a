/*
 * A per-page record kept by PageManager: the page, its last draw time and a loaded flag. A static
 * count of loaded pages is updated atomically. It rises on construction and OpenedAgain, and falls
 * on PageUnloaded and in the finalizer for items still loaded. PageShown compares it with 40.
 */
using System;
using DradeZa;

namespace Mirilix.Framework.Support.PageMan
{
	internal class PageManagerItem
	{
		// Static counters
		public static int LOADED_PAGES = 0;
	
		Page page;
		DateTime lastDraw;
		TimeSpan extraOpenTime;
		bool loaded;

		internal PageManagerItem(Page pPage, TimeSpan pTimeSpan)
		{
			page = pPage;

			// Creation counts as a draw, so a new record sorts as the newest unload candidate.
			lastDraw = DateTime.Now;
			extraOpenTime = pTimeSpan;
			loaded = true;

			System.Threading.Interlocked.Increment(ref LOADED_PAGES);
		}

		~PageManagerItem()
		{
			if (loaded)
			{
				loaded = false;
				System.Threading.Interlocked.Decrement(ref LOADED_PAGES);
			}
		}

		internal bool Loaded
		{
			get
			{
				return loaded;
			}
		}

		internal Page Page
		{
			get
			{
				return page;
			}
		}

		internal DateTime Opened
		{
			get
			{
				return lastDraw;
			}
		}

		internal TimeSpan ExtraOpenTime
		{
			get
			{
				return extraOpenTime;
			}
		}

		internal void PageUnloaded()
		{
			loaded = false;
			System.Threading.Interlocked.Decrement(ref LOADED_PAGES);
		}

		internal void OpenedAgain()
		{
			System.Threading.Interlocked.Increment(ref LOADED_PAGES);
			loaded = true;
		}

		internal void DrawnNow()
		{
			lastDraw = DateTime.Now;
		}

		internal void DocumentClosed()
		{
		}
	}
}
