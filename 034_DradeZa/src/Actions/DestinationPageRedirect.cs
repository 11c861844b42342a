namespace DradeZa.Actions
{
    /// <summary>
    /// destination redirect specifying a new and old page
    /// </summary>
    public class DestinationPageRedirect
    {
        /// <summary>
        /// Both pages are stored exactly as given, with no null or same-document check.
        /// </summary>
        private Page _oldPage;
        private Page _newPage;

        /// <summary>
        /// creates a redirect object to redirect pages
        /// </summary>
        /// <param name="oldPage">page to replace</param>
        /// <param name="newPage">page to replace the old page with</param>
        public DestinationPageRedirect(Page oldPage, Page newPage)
        {
            _oldPage = oldPage;
            _newPage = newPage;
        }

        /// <summary>
        /// Gets the page to redirect from (currently the destination page)
        /// </summary>
        public Page OldPage
        {
            get { return _oldPage; }
        }

        /// <summary>
        /// Gets the new page to redirect to
        /// </summary>
        public Page NewPage
        {
            get { return _newPage; }
        }
    }
}
