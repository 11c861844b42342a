/*
 * Immutable event data for an attendee's position update: the user ID, the document ID and three
 * positions kept as strings, all set once in the constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class AttendeePositionUpdateEventArgs : EventArgs
    {
        private readonly int _userID;
        private readonly string _documentID;
        /// <summary>
        /// Page, 3D and cursor positions are passed on exactly as given; this class neither parses
        /// nor validates them, so null or empty values reach handlers unchanged.
        /// </summary>
        private readonly string _pagePosition;
        private readonly string _position3D;
        private readonly string _cursorPosition;

        public AttendeePositionUpdateEventArgs(int pUserID, string pDocumentID, string pPagePosition, string pPosition3D, string pCursorPosition)
        {
            _userID = pUserID;
            _documentID = pDocumentID;
            _pagePosition = pPagePosition;
            _position3D = pPosition3D;
            _cursorPosition = pCursorPosition;
        }

        public int UserID { get { return _userID; } }
        public string DocumentID { get { return _documentID; } }
        public string PagePosition { get { return _pagePosition; } }
        public string Position3D { get { return _position3D; } }
        public string CursorPosition { get { return _cursorPosition; } }
    }
}
