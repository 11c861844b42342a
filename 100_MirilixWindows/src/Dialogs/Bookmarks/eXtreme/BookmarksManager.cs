using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Bookmarks;

namespace Mirilix.Windows.Dialogs.Bookmarks.eXtreme
{
    /// <summary>
    /// Holds the bookmark structure templates of the bookmarks tab: the template manager streams
    /// them through the user settings and opens the dialog that manages them, and follows the
    /// active profile once the bookmarks tab is loaded.
    /// </summary>
    public class BookmarksManager
    {
        private readonly BookmarkTemplateManager _templateManager;
        private bool _registered;

        /// <summary>
        /// The last instance constructed; the bookmarks tab reads the templates through it.
        /// </summary>
        public static BookmarksManager Module { get; private set; }

        public BookmarkTemplateManager TemplateManager => _templateManager;

        public BookmarksManager(DockTabs pDockTabs, IShowMessage messageManager)
        {
            BookmarksManager.Module = this;
            // Registers itself with the preference manager, so the saved templates are streamed
            // in from here on.
            _templateManager = new BookmarkTemplateManager();

            pDockTabs.OnDockTabLoaded += DockTabs_OnDockTabLoaded;
        }

        private void DockTabs_OnDockTabLoaded(DockTab pDockTab)
        {
            // The profile manager takes one registration per key, so the templates are tied to
            // the profile on the first load of the bookmarks tab only. A profile that brings other
            // templates refreshes the tab.
            if (!_registered && pDockTab is DockTabBookmarks bookmarks)
            {
                _registered = true;
                _templateManager.OnTemplatesUpdate += bookmarks.RefreshDisplay;
                _templateManager.Register();
            }
        }
    }
}
