/*
 * Defines data-only carriers for notifications raised by the client. Each class is a set of
 * read-write properties over private fields, with no constructors, validation or behaviour. A
 * producer creates an instance, fills in the properties it knows and passes the object to whatever
 * handles the notification. Members left unset keep their defaults: 0 for numbers, null for
 * strings and the dictionary, false for the flag, and DateTime.MinValue for the timestamp. The
 * classes derive from nothing but object, so they share no state and require no order of calls.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Carries a single integer code. The setter stores any value unchecked, so the meaning and
    /// valid range of BootType are left to the code that raises and handles it.
    /// </summary>
    public class AttendeeBootEventArgs
    {
        private int _bootType;
        public int BootType
        {
            get { return _bootType; }
            set { _bootType = value; }
        }
    }

    /// <summary>
    /// Has no members, so an instance carries no data; the type alone tells a handler what
    /// happened.
    /// </summary>
    public class ServerShutdownEventArgs
    {
    }

    public class BroadcastMessageEventArgs
    {
        /// <summary>
        /// Declared without an access modifier, so it is private by the C# default like the other
        /// fields. Message stays null until it is set.
        /// </summary>
        string _message;
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }

    /// <summary>
    /// Describes one markup change. Document, page, markup and user IDs say where it belongs, and
    /// the other fields describe the markup itself. Every value is stored exactly as given, so a
    /// handler cannot tell an unset ID from a real 0.
    /// </summary>
    public class SocketMarkupNotificationEventArgs
    {
        private int _markupNotifyType;
        private int _markupID;
        private int _documentID;
        private int _pageNumber;
        private int _markupSize;
        private string _cRC;
        /// <summary>
        /// Left unset, this holds default(DateTime), which is DateTime.MinValue with Kind
        /// Unspecified.
        /// </summary>
        private DateTime _timestamp;
        private int _userID;
        private string _markupType;
        private int _resourceCount;
        /// <summary>
        /// Stored as a double, so fractional keys such as 1.5 are kept exactly as set; unset it is
        /// 0.0.
        /// </summary>
        private double _sortKey;

        public int MarkupNotifyType
        {
            get { return _markupNotifyType; }
            set { _markupNotifyType = value; }
        }

        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        public int MarkupSize
        {
            get { return _markupSize; }
            set { _markupSize = value; }
        }

        public string CRC
        {
            get { return _cRC; }
            set { _cRC = value; }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        public string MarkupType
        {
            get { return _markupType; }
            set { _markupType = value; }
        }

        public int ResourceCount
        {
            get { return _resourceCount; }
            set { _resourceCount = value; }
        }

        public double SortKey
        {
            get { return _sortKey; }
            set { _sortKey = value; }
        }
    }

    /// <summary>
    /// Holds only a notify code and which document and user a batch concerns, with no per-markup
    /// detail, unlike the single-markup class above.
    /// </summary>
    public class SocketMarkupBatchNotificationEventArgs
    {
        private int _batchNotifyType;
        private int _documentID;
        private int _userID;

        public int BatchNotifyType
        {
            get { return _batchNotifyType; }
            set { _batchNotifyType = value; }
        }

        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }
    
    public class SocketMarkupOrderUpdateNotificationEventArgs
    {
        //DocumentID
        private int _documentID;
        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Maps int keys to double values. The property returns and accepts the same Dictionary
        /// reference, so a handler that adds or removes entries changes the object every other
        /// holder sees. It is null until assigned, so readers must check before enumerating.
        /// </summary>
        private Dictionary<int, double> _orderCache;
        public Dictionary<int, double> OrderCache
        {
            get { return _orderCache; }
            set { _orderCache = value; }
        }
    }

    public class SocketPopupUpdateNotificationEventArgs
    {
        //DocumentID
        private int _documentID;
        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _markupID;
        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        private int _userID;
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Kept as an opaque string; nothing here parses or checks its format, and it is null until
        /// set.
        /// </summary>
        private string _popupData;
        public string PopupData
        {
            get{ return _popupData; }
            set{ _popupData = value; }
        }
    }

    /// <summary>
    /// Carries only a document ID, which is 0 if the sender never sets it.
    /// </summary>
    public class SequenceNotificationEventArgs
    {
        private int _documentID;
        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
    }

    public class FollowRequestEventArgs
    {
        private int _userID;
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }

    /// <summary>
    /// Mixes int identifiers with a string SessionID; the setter accepts null or an empty string
    /// for the latter.
    /// </summary>
    public class ViewNotificationEventArgs
    {
        private int _userID;
        private string _sessionID;
        private int _documentID;
        private int _pageIndex;
        private int _annotationID;
        private int _viewID;
        /// <summary>
        /// A plain int with no unit or range enforced here; negative values are stored as they are.
        /// </summary>
        private int _size;

        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }
        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
        public int AnnotationID
        {
            get { return _annotationID; }
            set { _annotationID = value; }
        }
        public int ViewID
        {
            get { return _viewID; }
            set { _viewID = value; }
        }
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }

    /// <summary>
    /// Repeats the identifiers of ViewNotificationEventArgs and adds position data, but does not
    /// inherit from it, so code written against one type cannot take the other.
    /// </summary>
    public class View2DUpdate2DEventArgs
    {
        private int _userID;
        private string _sessionID;
        private int _documentID;
        private int _pageIndex;
        private int _annotationID;
        private int _xref;
        private int _viewRemoteID;
        /// <summary>
        /// The three position fields are strings, not numeric types, so their coordinate format is
        /// whatever the producer writes; nothing here parses them.
        /// </summary>
        private string _pagePosition;
        private string _threeDPosition;
        private string _cursorPosition;
        /// <summary>
        /// Defaults to false when not set, so a sender that omits it reports the mode as off.
        /// </summary>
        private bool _show2DMarkupMode;


        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        public int AnnotationID
        {
            get { return _annotationID; }
            set { _annotationID = value; }
        }

        public int XRef
        {
            get { return _xref; }
            set { _xref = value; }
        }

        public int ViewRemoteID
        {
            get { return _viewRemoteID; }
            set { _viewRemoteID = value; }
        }

        public string PagePosition
        {
            get { return _pagePosition; }
            set { _pagePosition = value; }
        }

        public string ThreeDPosition
        {
            get { return _threeDPosition; }
            set { _threeDPosition = value; }
        }

        public string CursorPosition
        {
            get { return _cursorPosition; }
            set { _cursorPosition = value; }
        }

        public bool Show2DMarkupMode
        {
            get { return _show2DMarkupMode; }
            set { _show2DMarkupMode = value; }
        }
    }

}
