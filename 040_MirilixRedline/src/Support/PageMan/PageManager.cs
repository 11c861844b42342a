namespace Mirilix.Redline.Support.PageMan
{
	using DradeZa;
	using DradeZa.Documents;
	using DradeZa.Util;
	using Mirilix.Redline;
	using Mirilix.Redline.View;
	using Mirilix.Redline.View.DocumentTab.PDFTab;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;

	/// <summary>
	/// Manager class for handling limited memory and system resources
	/// when lots of pages are loaded. Unloads pages 
	/// that haven't been touched in a while
	/// </summary>
	class PageManager
	{
		/// <summary>
		/// Redline instance
		/// </summary>
		private Redline				_redline;
		/// <summary>
		/// Collection timer
		/// </summary>
		private System.Timers.Timer	_timer;
		/// <summary>
		/// Users wanting the pages
		/// </summary>
		private Dictionary<ViewManager, List<Page>>	_userMap;
		/// <summary>
		/// Search users of the pages
		/// </summary>
		private List<Page>			_srchUserList;
		/// <summary>
		/// Thumb users of the pages
		/// </summary>
		private List<Page>			_thmbUserList;
		/// <summary>
		/// Page that's currently being queried
		/// </summary>
		private Page				_tempUserList;
		/// <summary>
		/// All active page objects
		/// </summary>
		private Dictionary<Page, PageManagerItem>	_pageHistory;

        private object _pageHistoryLock = new object();

		/// <summary>
		/// Number of collection runs
		/// </summary>
		private int _hitCount;

		/// <summary>
		/// Construct a new instance
		/// </summary>
		/// <param name="pRedline">Instance of Redline</param>
		internal PageManager(Redline pRedline)
		{
			_redline = pRedline;
			_userMap = new Dictionary<ViewManager,List<Page>>();
			_thmbUserList = new List<Page>();
			_srchUserList = new List<Page>();
			_tempUserList = null;
			_pageHistory = new Dictionary<Page,PageManagerItem>();

			// Runs every 60 s. Every event handler stops and restarts it, so a burst of page
			// activity pushes the next collection back.
			_timer = new System.Timers.Timer(60000);
			_timer.Enabled = false;

			_timer.Elapsed += 
				new System.Timers.ElapsedEventHandler(Timer_Elapsed);

			Application.ApplicationExit += 
				new System.EventHandler(AppExit);

			_redline.Documents.OnDocClose += 
				new DocumentHandler(Documents_OnDocClose);

			_redline.Documents.OnPageLoading += 
				new PageHandler(Documents_OnPageLoading);

			_redline.Documents.OnPageUnloaded += 
				new PageHandler(Documents_OnPageUnloaded);

			_redline.Documents.OnPageDraw += 
				new PageHandler(Documents_OnPageDraw);

			_redline.Documents.OnPageTextDataLoaded += 
				new PageHandler(Documents_OnPageTextDataLoaded);

			_redline.Documents.OnPageTextProtect += 
				Documents_OnPageTextProtect;

			_redline.OnDocumentViewRefresh += 
				new Redline.ViewManPageViewHandler(_redline_OnDocumentViewRefresh);

			_redline.OnThumbnailsUpdated +=
				new Redline.PageListHandler(_redline_OnThumbnailsUpdated);

			_redline.OnSearchResultsUpdated +=
				new Redline.PageListHandler(_redline_OnSearchResultsUpdated);
		}

		private void AppExit(object pSender, System.EventArgs pE)
		{
			_appExiting = true;
		}

		/// <summary>
		/// Manual call to drop new data
		/// </summary>
		public void PageCollection(bool pForceCollection)
		{
			//how many do we have?
			int		_pageCount = 0;
			lock ( _pageHistoryLock )
			{
				//populate a list of all the things to keep
				List<Page> _allUsers = new List<Page>();
				foreach ( List<Page> _usrList in _userMap.Values )
				{
					_allUsers.AddRange(_usrList);
				}
				_allUsers.AddRange(_thmbUserList);
				_allUsers.AddRange(_srchUserList);
				if ( _tempUserList != null )
					_allUsers.Add(_tempUserList);

				//lets do the purge.  sort by LRU then get rid of the oldest ones
				SortedList<System.DateTime, Page>	_tossList = new SortedList<System.DateTime,Page>();
				foreach ( PageManagerItem _item in _pageHistory.Values )
				{
					if ( _item.Valid )
					{
						System.TimeSpan _duration = System.DateTime.Now - _item.AccessTime;
						// A page idle for more than 5 min (300000 ms) is unloaded even if a view
						// or search still lists it. Only thumbnail pages and the marked page are
						// exempt.
						if ( _duration.TotalMilliseconds > (5 * 60000) && !_thmbUserList.Contains(_item.Page) && _item.Page != _tempUserList )
						{//kill it now
							_item.Page.UnloadPage();
							_allUsers.Remove(_item.Page);
						}
						else
						{//stash it for later pruning
							_pageCount++;
							if ( !_allUsers.Contains(_item.Page) )
							{
								System.DateTime _key = _item.AccessTime;
								while ( _tossList.ContainsKey(_key) )
									_key = _key.AddTicks(1);
								_tossList[_key] = _item.Page;
							}
						}
					}
				}

				//check to see if we need to do some pruning
				int		_maxPageCount = 0;

				if ( _pageCount > _maxPageCount || pForceCollection )
				{
					int		_loopCount = 0;

					foreach ( Page _pg in _tossList.Values )
					{
						PageManagerItem _item = _pageHistory[_pg];

						_item.Page.UnloadPage();

						_pageCount--;
						_loopCount++;

						// At most 26 pages are unloaded per run: the check follows the increment
						// and stops only once the count passes 25.
						if ( _pageCount <= _maxPageCount || _loopCount > 25 )
							break;
					}
				}
			}

			// These figures are read outside the lock, so they can be stale by the time they are
			// registered.
			Redline.Register("PMC TotalPages", _pageHistory.Keys.Count.ToString());
			Redline.Register("PMC LoadedPages", _pageCount.ToString());
			Redline.Register("PMC pro Thumb", _thmbUserList.Count.ToString());
			Redline.Register("PMC pro Search", _srchUserList.Count.ToString());
			Redline.Register("PMC HitCount", (++_hitCount).ToString());
		}

		/// <summary>
		/// Timer elapsed method
		/// </summary>
		/// <param name="pForceCollection">Force page collection</param>
		bool	_appExiting = false;

		private void Timer_Elapsed(bool pForceCollection)
		{
			// Stopped during collection so runs cannot overlap, and restarted afterwards even when
			// the collection fails.
			_timer.Stop();

			try
			{
				// After application exit no collection runs. Because of the early return, the
				// timer also stays stopped.
				if ( _appExiting )
					return;

				PageCollection(pForceCollection);
			}
			catch ( System.Exception _e )
			{
				PDFUtil.Report.Err(_e);
			}

			_timer.Start();
		}

		/// <summary>
		/// Timer elapsed method
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">Event parameters</param>
		private void Timer_Elapsed(object sender, 
			System.Timers.ElapsedEventArgs e)
		{
            Timer_Elapsed(false);
		}

		/// <summary>
		/// A page should be put into play
		/// </summary>
		/// <param name="pPage">Page</param>
		private void Documents_OnPageLoading(Page pPage)
		{
			// An empty TimeSpan is passed as the earlier timestamp for every page that is not
			// tracked yet.
			ManagePage(pPage, new System.TimeSpan());
		}

		/// <summary>
		/// Some updates on text high lights
		/// </summary>
		/// <param name="pPage">Page</param>
		private void Documents_OnPageTextDataLoaded(Page pPage)
		{
			ManagePage(pPage, new System.TimeSpan());
		}

		/// <summary>
		/// An attempt was made to edit the text in this page
		/// </summary>
		/// <param name="pPage">Page</param>
		private void Documents_OnPageTextProtect(Page pPage)
		{
			// The marked page is spared from the idle unload and kept out of the prune list. Only
			// one page is held this way, and a later call replaces it.
			MarkUnused(pPage);
		}

		/// <summary>
		/// Manages the loading of a specific page
		/// </summary>
		/// <param name="pPage">targeted page</param>
		/// <param name="pTimeSpan">earlier timestamp</param>
		private void ManagePage(Page pPage, System.TimeSpan pTimeSpan)
		{
			_timer.Stop();

			PageManagerItem _item;
			lock ( _pageHistoryLock )
			{
				//create the item if needed
				_item = null;
				// A page already tracked only has its use refreshed. The TimeSpan argument applies
				// only when the item is first created.
				if ( _pageHistory.TryGetValue(pPage, out _item) )
				{
					_item.MarkUsed();
				}	
				else
				{
					_item = new PageManagerItem(pPage, pTimeSpan);
					_pageHistory[pPage] = _item;
				}
			}

			_timer.Start();

			Process _process = Process.GetCurrentProcess();

			long _memory = _process.PagedMemorySize64;
			_process.Dispose();

			// Collection is forced when more than 40 pages are loaded or paged memory passes
			// 400000000 bytes. It then runs at once on the thread that raised the event.
			if ( PageManagerItem.LOADED_PAGES > 40 || _memory > 400000000 )
				Timer_Elapsed(true);
		}

		/// <summary>
		/// Allow a page to be totally unloaded from memory
		/// </summary>
		/// <param name="pPage">Page</param>
		private void Documents_OnPageUnloaded(Page pPage)
		{
			_timer.Stop();

			PageManagerItem _item = null;
			// This lookup runs under the lock, like collection and document close.
			lock ( _pageHistoryLock )
			{
				if ( _pageHistory.TryGetValue(pPage, out _item) )
				{
					_item.MarkUnloaded();
				}
			}

			_timer.Start();
		}

		/// <summary>
		/// Update the last touched time on this page so it hangs around a while longer
		/// </summary>
		/// <param name="pPage">Page</param>
		private void Documents_OnPageDraw(Page pPage)
		{
			_timer.Stop();

			PageManagerItem _item = null;
			lock ( _pageHistoryLock )
			{
				if ( _pageHistory.TryGetValue(pPage, out _item) )
				{
					if ( _item != null )
						_item.MarkDrawn();
				}
			}

			_timer.Start();
		}

		/// <summary>
		/// Deal with dumping things
		/// </summary>
		/// <param name="pDoc">Document</param>
		/// <param name="pList">List of pages</param>
		private void DocPageExiled(Document pDoc, List<Page> pList)
		{
			lock ( _pageHistoryLock )
			{
				List<Page>	_exiledList = new List<Page>();
				// make a list of pages to dump
				foreach ( Page _pg in pList )
				{
					// Duplicates are gathered once; List.Remove takes out only the first match, so
					// it is repeated below until every copy is gone.
					if ( _pg != null && _pg.Doc == pDoc && !_exiledList.Contains(_pg) )
						_exiledList.Add(_pg);
				}
				//purge them
				foreach ( Page _pg in _exiledList )
				{
					_pageHistory.Remove(_pg);
					while ( pList.Remove(_pg) ) { }
				}
			}
		}
		/// <summary>
		/// Manage the user closing the document
		/// </summary>
		/// <param name="pDoc">Document</param>
		private void Documents_OnDocClose(Document pDoc)
		{
			_timer.Stop();

			lock ( _pageHistoryLock )
			{
				List<Page>	_removeList = new List<Page>();
				//nifty way to purge pages
				foreach ( Page _pg in _pageHistory.Keys )
				{
					// Keys are collected first and removed afterwards, because removing from a
					// dictionary while enumerating it throws.
					if ( _pg != null && _pg.Doc == pDoc )
					{
						PageManagerItem	_item = _pageHistory[_pg];

						_removeList.Add(_pg);

						_item.PrepForRemoval();
					}
				}
				foreach ( Page _pg in _removeList )
				{
					_pageHistory.Remove(_pg);
				}

				//clean up custom lists
				foreach ( List<Page> _usrList in _userMap.Values )
				{
					DocPageExiled(pDoc, _usrList);
				}
				DocPageExiled(pDoc, _thmbUserList);
				DocPageExiled(pDoc, _srchUserList);
				// The marked page is released too, or it would keep a closed document's page out
				// of collection.
				if ( _tempUserList != null && pDoc == _tempUserList.Doc )
					_tempUserList = null;
			}
			_timer.Start();
		}

		/// <summary>
		/// Announce that a view is getting some pages
		/// </summary>
		/// <param name="pViewManager">View manager</param>
		/// <param name="pPageViews">PageViews</param>
		private void _redline_OnDocumentViewRefresh(ViewManager pViewManager, List<PageView> pPageViews)
		{
			_timer.Stop();

			List<Page>	_list = null;
			lock ( _pageHistoryLock )
			{
				if ( !_userMap.TryGetValue(pViewManager, out _list) )
				{
					_list = new List<Page>();
					_userMap[pViewManager] = _list;
				}
				// Each refresh replaces that view's page set. A null list clears it, so the view no
				// longer protects any pages.
				_list.Clear();
				if ( pPageViews != null )
					foreach ( PageView _view in pPageViews )
					{
						_list.Add(_view.Page);
					}
			}
			_timer.Start();
		}

		/// <summary>
		/// Announce a new thumbnail list
		/// </summary>
		/// <param name="pPageList">List of pages</param>
		private void _redline_OnThumbnailsUpdated(List<Page> pPageList)
		{
			_timer.Stop();

			lock ( _pageHistoryLock )
			{
				if ( pPageList != null )
					_thmbUserList = pPageList;
				else
					_thmbUserList.Clear();
			}

			_timer.Start();
		}

		/// <summary>
		/// Announce a new list of search results
		/// </summary>
		/// <param name="pPageList">List of pages</param>
		private void _redline_OnSearchResultsUpdated(List<Page> pPageList)
		{
			_timer.Stop();

			lock ( _pageHistoryLock )
			{
				if ( pPageList != null )
					_srchUserList = pPageList;
				else
					_srchUserList.Clear();
			}
			
			_timer.Start();
		}

		internal void MarkUnused(Page pPage)
		{
			_timer.Stop();
			
			// deemphasize this page
			_tempUserList = pPage;

			_timer.Start();
		}
	}
}
