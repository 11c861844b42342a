namespace Mirilix.Framework.Support.PageMan
{
    #region

    using System;
    using System.Threading;

    using DradeZa;

    #endregion

    /// <summary>
    /// Tracks one page's loaded state and when it was last activated. LOADED_PAGES is a
    /// process-wide count of items marked loaded, and it is updated atomically.
    /// </summary>
    internal class PageManagerItem
    {
        public static int LOADED_PAGES;


        /// <summary>
        /// Page currently being watched
        /// </summary>
        private Page page;

        /// <summary>
        /// The last time that this page was activated
        /// </summary>
        private DateTime activatedTime;

        /// <summary>
        /// length of time this page was viewed
        /// </summary>
        private TimeSpan viewTime;

        /// <summary>
        /// Whether the page is loaded or not
        /// </summary>
        private bool loaded;

        internal PageManagerItem(Page pPage, TimeSpan pTimeSpan)
        {
            page = pPage;
            activatedTime = DateTime.Now;
            viewTime = pTimeSpan;
            loaded = true;
            Interlocked.Increment(ref LOADED_PAGES);
        }

        /// <summary>
        /// The finalizer undoes the count for an item that was dropped while still marked loaded,
        /// for example when its document closes.
        /// </summary>
        ~PageManagerItem()
        {
            if (loaded)
            {
                loaded = false;  Interlocked.Decrement(ref LOADED_PAGES);
            }
        }

        internal bool IsLoaded
        {
            get { return loaded; }
        }
        internal Page CurrentValue
        {
            get { return page; }
        }
        internal DateTime LoadDateTime
        {
            get { return activatedTime; }
        }
        internal TimeSpan ViewTime
        {
            get { return viewTime; }
        }


        /// <summary>
        /// Both methods do nothing if the item is already in that state, so the count is never
        /// changed twice.
        /// </summary>
        internal void MarkUnloaded() { if (!loaded) return; loaded = false; Interlocked.Decrement(ref LOADED_PAGES); }
        internal void MarkLoaded() { if (loaded) return; Interlocked.Increment(ref LOADED_PAGES); loaded = true; }
        internal void Activate()
        {
            activatedTime = DateTime.Now;
        }

        internal void Release()
        {
        }
   }
}
