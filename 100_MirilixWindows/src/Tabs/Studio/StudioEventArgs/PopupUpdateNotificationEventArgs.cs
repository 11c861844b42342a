/*
 * Immutable event data for a popup update on one markup: document, markup and user IDs, the page
 * index and the popup content as a string, all fixed at construction.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class PopupUpdateNotificationEventArgs : EventArgs
    {
        private readonly int _documentID;
        private readonly int _markupID;
        private readonly int _userID;
        private readonly int _pageIndex;
        /// <summary>
        /// The popup string is passed through unchanged; null or empty values reach handlers as
        /// given.
        /// </summary>
        private readonly string _popup;

        public PopupUpdateNotificationEventArgs(int pDocumentID, int pMarkupID, int pUserID, int pPageIndex, string pPopup)
        {
            _documentID = pDocumentID;
            _markupID = pMarkupID;
            _userID = pUserID;
            _pageIndex = pPageIndex;
            _popup = pPopup;
        }

        public int DocumentID { get { return _documentID; } }
        public int MarkupID { get { return _markupID; } }
        public int UserID { get { return _userID; } }
        public int PageIndex { get { return _pageIndex; } }
        public string Popup { get { return _popup; } }
    }
}
