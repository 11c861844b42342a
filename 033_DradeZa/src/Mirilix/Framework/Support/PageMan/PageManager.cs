/*
 * Tracks which document pages are loaded and unloads old ones to keep memory bounded. Document
 * events (page loading, text loaded or unloaded, drawn, unloaded, document closed) update a
 * dictionary of PageManagerItem records keyed by page. Document views, the thumbnail panel, search
 * results and one protected text page register pages that PageCollection treats as in use. A
 * 60-second timer calls PageCollection, and so does PageShown once loaded pages exceed 40 or paged
 * memory exceeds 400,000,000 bytes. PageCollection unloads idle and then the oldest unprotected
 * pages, trims cached thumbnails and runs a garbage collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Timers;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Support.PageMan
{
	/// <summary>
	/// Handles unloading of old pages, and any other time-dependent app global tasks
	/// </summary>
	public class PageManager
	{
		/// <summary>
		/// A System.Timers.Timer with no synchronizing object raises Elapsed on a thread-pool
		/// thread while event handlers also run, so the shared lists are guarded by lockObject.
		/// </summary>
		Timer timer;
		Dictionary<DocumentView, List<Page>> visible;
		List<Page> thumbnails;
		List<Page> search;
		/// <summary>
		/// The one page whose text must stay loaded; PageCollection never unloads it, and closing
		/// its document clears it.
		/// </summary>
		Page protect;

		/// <summary>
		/// Load and draw state for every page seen by PageShown, removed only when its document
		/// closes.
		/// </summary>
		Dictionary<Page, PageManagerItem> pages;
		object lockObject = new object();

		bool closingApp;

		internal PageManager()
		{
			closingApp = false;
			visible = new Dictionary<DocumentView, List<Page>>();
			thumbnails = new List<Page>();
			search = new List<Page>();
			protect = null;
			pages = new Dictionary<Page, PageManagerItem>();

			timer = new Timer(60*1000);  // every 60 second, check Pages
			// The timer starts disabled; the first timer.Start() in any handler below begins the
			// 60-second cycle.
			timer.Enabled = false;									// off by default
			timer.Elapsed += new ElapsedEventHandler(TimerElapsedHandler);

            lastGCDate = DateTime.MinValue;

            PreferenceKeg.OnPreferencesUpdated += new Handler(PreferenceKeg_OnPreferencesUpdated);

            // -1 means no render engine has been seen yet, so the first preferences update only
            // records the value.
            renderEngine = -1;


			Redline.Core.OnRedlineClosing += new  Handler(PageManager_OnRedlineClosing);
			Redline.Core.Documents.OnDocClose  += new  HandlerDocument (PageManager_OnDocClose2);
			Redline.Core.Documents.OnDocUnactivatedClose  += new  HandlerDocument (PageManager_OnDocUnactivatedClose);
			Redline.Core.Documents.OnPageLoading  += new  HandlerPage (PageManager_OnPageLoading);
			Redline.Core.Documents.OnPageUnloaded  += new  HandlerPageBool (PageManager_OnPageUnloaded);
			Redline.Core.Documents.OnPageDraw += new HandlerPage(Documents_OnPageDraw);
			Redline.Core.Documents.OnPageTextDataLoaded += new HandlerPage(Documents_OnPageTextDataLoaded);
			Redline.Core.Documents.OnPageTextDataUnloaded += new HandlerPage(Documents_OnPageTextDataUnloaded);
			Redline.Core.Documents.OnPageTextProtect += new HandlerPage(Documents_OnPageTextProtect);
		}
        int renderEngine;
		/// <summary>
		/// A change of render engine unloads every tracked page and refreshes the document, so
		/// pages are redrawn with the new engine. Example: -1 then 2 only stores 2; a later update
		/// to 3 drops the pages.
		/// </summary>
		private void PreferenceKeg_OnPreferencesUpdated()
		{
            if (renderEngine == -1)
            {
                renderEngine = PreferenceKeg.RenderEngine;
            }
            else if (renderEngine != PreferenceKeg.RenderEngine)
            {
                renderEngine = PreferenceKeg.RenderEngine;
                DropPageCollection();
                Redline.Core.RefreshDocument(true);
            }
						
		}

		void PageManager_OnRedlineClosing()
		{
			closingApp = true;
		}

		/// <summary>
		/// pForceCollection unloads the oldest candidates even with 12 or fewer loaded.
		/// pMemoryUsageTooHigh lets the loop go below 12, but it is cleared after the first
		/// successful unload, so it buys at most one extra page.
		/// </summary>
		public void PageCollection(bool pForceCollection, bool pMemoryUsageTooHigh)
		{
			DateTime now;
			int loadedCount = 0;
			List<Page> pageList = new List<Page>();
			List<Page> totalPageList;
			lock (lockObject)
			{
				// The in-use set is the visible, search and protected pages; thumbnails are not
				// part of it.
				totalPageList = new List<Page>();
				foreach (List<Page> list in visible.Values)
				{
					totalPageList.AddRange(list);
				}
				totalPageList.AddRange(search);
				if (protect != null)
				{
					totalPageList.Add(protect);
				}

				// Keyed by draw time, so iteration runs oldest first. A page whose timestamp is
				// already taken is keyed one tick later, so every candidate is kept.
				SortedList<DateTime, Page> sorted = new SortedList<DateTime, Page>();
				foreach (PageManagerItem item in pages.Values)
				{
					if (item.Loaded)
					{
						// Opened returns the last draw time, so this measures time since the page
						// was last drawn or first registered.
						TimeSpan opened = DateTime.Now - item.Opened;
						// Pages idle over 30 minutes are unloaded even when they are on screen,
						// unless they are search results or the protected page. Pages that unload
						// this way are not counted as loaded.
						if (opened.TotalMilliseconds > 30 * 60 * 1000 && (search.Contains(item.Page) == false) && item.Page != protect)
						{
							if (item.Page.UnloadPage(false, false) == true)
							{
								totalPageList.Remove(item.Page);
							}
						}
						else
						{
							loadedCount++;
							pageList.Add(item.Page);
							// Only loaded pages outside the in-use set become candidates for the
							// size-based pass below.
							if (totalPageList.Contains(item.Page) == false)
							{
								DateTime key = item.Opened;
								while (sorted.ContainsKey(key))
								{
									key = key.AddTicks(1);
								}
								sorted[key] = item.Page;
							}
						}
					}
				}
				int unloaded = 0;
				if (loadedCount > 12 || pForceCollection)
				{
					foreach (Page page in sorted.Values)
					{
						PageManagerItem item = pages[page];

						if (item.Page.UnloadPage(false, false) == true)
						{
							pageList.Remove(item.Page);
							loadedCount--;
							unloaded++;
							// Example: 20 loaded with no memory flag unloads 8 candidates to reach
							// 12. 10 loaded, forced, with the memory flag unloads one page to 9,
							// clears the flag, then one more to 8 and stops. No pass unloads more
							// than 26 pages.
							if ((loadedCount <= 12 && pMemoryUsageTooHigh == false) || unloaded > 25)
							{
								break;
							}
							if (pMemoryUsageTooHigh && unloaded >= 1)
							{
								pMemoryUsageTooHigh = false;
							}
						}
					}
				}
			}

			// Thumbnail trimming works on its own copy of the thumbnail list, so it runs outside
			// the lock.
			CapThumbnails();

			now = DateTime.Now;
			// A garbage collection runs at most once every 500 ms, even when collections are
			// triggered back to back.
			if ((now - lastGCDate).TotalMilliseconds >= 500)
			{
				GC.Collect();
				lastGCDate = now;
			}

			// Near zero when the garbage collection was skipped.
			TimeSpan gcDuration = DateTime.Now - now;

			Redline.Core.Documents.SetRenderDebugText("PMC GC Time", gcDuration.TotalMilliseconds.ToString());
			Redline.Core.Documents.SetRenderDebugText("PMC TotalPages", pages.Keys.Count.ToString());
			Redline.Core.Documents.SetRenderDebugText("PMC LoadedPages", loadedCount.ToString() + ToStringPages(pageList));
			// The thumbnail and search lists can be swapped by their setters, so they are read
			// under the lock.
			lock (lockObject)
			{
				Redline.Core.Documents.SetRenderDebugText("PMC pro Thumb", thumbnails.Count.ToString() + ToStringPages(thumbnails));
				Redline.Core.Documents.SetRenderDebugText("PMC pro Search", search.Count.ToString() + ToStringPages(search));
			}

			Redline.Core.Documents.SetRenderDebugText("PMC HitCount", (++hitCount).ToString());
		}

		/// <summary>
		/// Estimates the memory of cached thumbnails outside the visible thumbnail list at width ×
		/// height × 4 bytes each. Above 24,000,000 bytes, it unloads thumbnails of unloaded pages,
		/// oldest ThumbnailDate first, until the total drops below 16,000,000. Example: a 200×260
		/// thumbnail is 208,000 bytes, so 116 of them exceed the cap.
		/// </summary>
		private void CapThumbnails()
		{
			try
			{
				int total = 0;
				List<Page> thumbs = new List<Page>();
				List<Page> shown;
				lock (lockObject)
				{
					shown = new List<Page>(thumbnails);
				}
				foreach (Document doc in Redline.Core.Documents)
				{
					if (doc.DocCatalog != null)
					{
						foreach (Page page in doc.DocCatalog.Pages)
						{
							if (page.HasCachedImage(PageCachedImageType.Thumb) && (shown.Contains(page) == false))
							{
								Size size = page.ThumbnailSize;
								total += size.Height * size.Width * 4;
								thumbs.Add(page);
							}
						}
					}
				}
				if (total > 24*1000*1000)
				{
					thumbs.Sort(delegate(Page p1, Page p2)
					{
						if (p1 == null)
						{
							return -1;
						}
						if (p2 == null)
						{
							return 1;
						}
						return p1.ThumbnailDate.CompareTo(p2.ThumbnailDate);
					});
					foreach (Page page in thumbs)
					{
						// Thumbnails of loaded pages are kept but still count toward the total.
						if (page.Loaded == false)
						{
							Size size = page.ThumbnailSize;
							total -= size.Height * size.Width * 4;
							page.UnloadThumbnail();
							if (total < 16 * 1000 * 1000)
							{
								break;
							}
						}
					}
				}
				Redline.Core.Documents.SetRenderDebugText("PMC Thumb after", ((float)total / (1000f * 1000f)).ToString());

				thumbs.Clear();
			}
			catch (Exception ex)
			{
				// The error is reported, not thrown, so a failed trim does not abort the
				// collection that called it.
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Formats 1-based page numbers; for example, indexes 0 and 4 give " [1, 5]".
		/// </summary>
		private string ToStringPages(List<Page> pPages)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" [");
			for (int i = 0; i < pPages.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				sb.Append(pPages[i].Index + 1);
			}
			sb.Append(']');
			return sb.ToString();
		}

		DateTime lastGCDate;

		int hitCount = 0;

		/// <summary>
		/// Resets the interval to 60 s, undoing the 2 s interval set after a document close. The
		/// timer stays stopped while collecting, so timer ticks cannot overlap. When the app is
		/// closing, the early return skips timer.Start(), so the timer stays off.
		/// </summary>
		void TimerElapsedInternal(bool pForceCollection, bool pMemoryUsageTooHigh)
		{
			timer.Stop();
			timer.Interval = 60 * 1000;

			try
			{
				if (closingApp)
				{
					return;
				}

				PageCollection(pForceCollection, pMemoryUsageTooHigh);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}

			timer.Start();
		}

		void TimerElapsedHandler(object pSender, ElapsedEventArgs pArgs)
		{
			TimerElapsedInternal(false, false);
		}

		void PageManager_OnPageLoading(Page pPage)
		{
			PageShown(pPage, new TimeSpan(0));
		}

		void Documents_OnPageTextDataLoaded(Page pPage)
		{
			PageShown(pPage, new TimeSpan(0));
		}

		/// <summary>
		/// Only a page that is no longer loaded at all is marked unloaded; unloading the text of a
		/// still-loaded page keeps it counted.
		/// </summary>
		void Documents_OnPageTextDataUnloaded(Page pPage)
		{
			timer.Stop();

			PageManagerItem item = null;
			if (pages.TryGetValue(pPage, out item))
			{
				if (pPage.Loaded == false)
				{
					item.PageUnloaded();
				}
			}

			timer.Start();
		}

		void Documents_OnPageTextProtect(Page pPage)
		{
			ProtectTextPage(pPage);
		}

		/// <summary>
		/// Registers a new page or marks a known one loaded again, then checks memory pressure.
		/// Example: 41 loaded pages force a collection, and memory over 400,000,000 bytes also sets
		/// the memory flag; the collection runs synchronously on the calling thread.
		/// </summary>
		private void PageShown(Page pPage, TimeSpan pTimeSpan)
		{
			timer.Stop();

			lock (lockObject)
			{
				PageManagerItem item = null;
				if (pages.TryGetValue(pPage, out item))
				{
					item.OpenedAgain();
				}
				else
				{
					item = new PageManagerItem(pPage, pTimeSpan);
					pages[pPage] = item;
				}

			}

			timer.Start();

			// The Process object is disposed right after reading PagedMemorySize64.
			Process me = Process.GetCurrentProcess();
			long mem = me.PagedMemorySize64;
			me.Dispose();

			if (PageManagerItem.LOADED_PAGES > 40 || mem > 400000000L)
			{
				TimerElapsedInternal(true, (mem > 400000000L));
			}
		}

		void PageManager_OnPageUnloaded(Page pPage, bool pForce)
		{
			timer.Stop();

			PageManagerItem item = null;
			if (pages.TryGetValue(pPage, out item))
			{
				item.PageUnloaded();
			}

			timer.Start();
		}

		/// <summary>
		/// The draw time set here orders the unload candidates and drives the 30-minute idle check.
		/// </summary>
		void Documents_OnPageDraw(Page pPage)
		{
			timer.Stop();

			PageManagerItem item = null;
			if (pages.TryGetValue(pPage, out item))
			{
				if (item != null)
				{
					item.DrawnNow();
				}
			}

			timer.Start();
		}

		/// <summary>
		/// Removes the document's pages from both the tracking dictionary and the given list.
		/// Matches are gathered first, deduplicated, because the list cannot change while it is
		/// enumerated. The lock is reentrant, so the nested call from PageManager_OnDocClose2 does
		/// not block.
		/// </summary>
		private void RemoveCollectedPages(Document pDocument, List<Page> pPageList)
		{
			List<Page> pageList;
			lock (lockObject)
			{
				pageList = new List<Page>();
				foreach (Page page in pPageList)
				{
					if (page != null && page.Document == pDocument)
					{
						if (pageList.Contains(page) == false)
						{
							pageList.Add(page);
						}
					}
				}

				foreach (Page page in pageList)
				{
					pages.Remove(page);
					pPageList.Remove(page);
				}
			}
		}

		void PageManager_OnDocUnactivatedClose(Document pDocument)
		{
			PageManager_OnDocClose2(pDocument);
		}

		/// <summary>
		/// Keys are collected before removal because a dictionary cannot be modified while its keys
		/// are enumerated. Afterwards the timer restarts at 2 s, so a collection soon follows the
		/// close.
		/// </summary>
		private void PageManager_OnDocClose2(Document pDocument)
		{
			timer.Stop();

			lock (lockObject)
			{
				List<Page> totalCollection = new List<Page>();

				foreach (Page page in pages.Keys)
				{
					if (page != null && page.Document == pDocument)
					{
						PageManagerItem item = pages[page];

						totalCollection.Add(page);
						item.DocumentClosed();
					}
				}

				foreach (Page page in totalCollection)
				{
					pages.Remove(page);
				}

				foreach (List<Page> visiblePages in visible.Values)
				{
					RemoveCollectedPages(pDocument, visiblePages);
				}

				RemoveCollectedPages(pDocument, thumbnails);

				RemoveCollectedPages(pDocument, search);

				if ((protect != null) && (pDocument == protect.Document))
				{
					protect = null;
				}
			}

			timer.Interval = 2*1000;
			timer.Start();
		}

		/// <summary>
		/// Unloads every tracked page that still has a document; the records stay in pages.
		/// </summary>
		private void DropPageCollection()
		{
			foreach (Page page in pages.Keys)
			{
				if (page != null)
				{
					if (page.Document != null)
					{
						page.UnloadPage(true);
					}
				}
			}
		}
		
		/// <summary>
		/// The view's list is cleared and refilled in place, and a null list leaves the view with
		/// no visible pages.
		/// </summary>
		internal void SetPagesVisible(DocumentView pView, List<PageView> pVisiblePages)
		{
			timer.Stop();

			List<Page> dict = null;
			lock (lockObject)
			{
				if (visible.TryGetValue(pView, out dict) == false)
				{
					dict = new List<Page>();
					visible[pView] = dict;
				}
				dict.Clear();

				if (pVisiblePages != null)
				{
					foreach (PageView page in pVisiblePages)
					{
						dict.Add(page.Page);
					}
				}
			}

			timer.Start();
		}

		/// <summary>
		/// Keeps the caller's list itself, not a copy, so later changes by the caller affect which
		/// thumbnails CapThumbnails spares; null empties the current list.
		/// </summary>
		internal void SetThumbnailsVisible(List<Page> pList)
		{
			timer.Stop();
			lock (lockObject)
			{
				if (pList != null)
				{
					thumbnails = pList;
				}
				else
				{
					thumbnails.Clear();
				}
			}
			timer.Start();
		}

		/// <summary>
		/// Like the thumbnail list, the caller's list is kept by reference; these pages are spared
		/// by both the idle check and the size-based pass.
		/// </summary>
		public void DoSearchResultsUpdated(List<Page> pPageList)
		{
			timer.Stop();

			lock (lockObject)
			{
				if (pPageList != null)
				{
					search = pPageList;
				}
				else
				{
					search.Clear();
				}
			}

			timer.Start();
		}

		/// <summary>
		/// Only one page is protected at a time; a new call replaces it, and null removes
		/// protection.
		/// </summary>
		public void ProtectTextPage(Page pPage)
		{
			timer.Stop();

			protect = pPage;

			timer.Start();
		}
	}
}
