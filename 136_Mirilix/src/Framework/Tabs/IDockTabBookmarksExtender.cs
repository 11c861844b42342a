namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// An extender of the bookmarks tab that edits the document's bookmarks (the program's
    /// DockTabBookmarksEx): the tab hands it the bookmarks to add.
    /// </summary>
    public interface IDockTabBookmarksExtender
    {
        /// <summary>
        /// Adds a bookmark to the current view, titled pText (the active page's label when null),
        /// after the selected bookmark.
        /// </summary>
        void AddBookmark(string pText);
    }
}
