using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    #region Event Args Classes

    #region Realtime Attendee Access Changed

    /// <summary>
    /// Handles informing the client that their access or another attendee’s access changed
    /// </summary>
    public class RealtimeAttendeeAccessChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Session ID
        /// </summary>
        public string SessionID
        {
            // Holds whatever string the sender assigned; null until set.
            get { return _SessionID; }
            set { _SessionID = value; }
        }
        private string _SessionID;

        /// <summary>
        /// Current access for the user or another attendee
        /// </summary>
        public int Access
        {
            get { return _Access; }
            set { _Access = value; }
        }
        private int _Access;
    }

    #endregion Realtime Attendee Access Changed

    #region Realtime Attendee Boot

    /// <summary>
    /// Handles informing the client that they have been booted
    /// </summary>
    public class RealtimeAttendeeBootEventArgs : EventArgs
    {
        /// <summary>
        /// Boot Type
        /// </summary>
        public int BootType
        {
            get { return _BootType; }
            set { _BootType = value; }
        }
        private int _BootType;
    }

    #endregion Realtime Attendee Boot

    #region Realtime Attendee Pending

    /// <summary>
    /// Handles informing the client that an attendee is pending
    /// </summary>
    public class RealtimeAttendeePendingEventArgs : EventArgs
    {
    }

    #endregion Realtime Attendee Pending

    #region Realtime Attendee Position Update

    /// <summary>
    /// Handles informing the client that an attendee position has been updated
    /// </summary>
    public class RealtimeAttendeePositionUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Page Position
        /// </summary>
        public string PagePosition {
            get { return _PagePosition; }
            set { _PagePosition = value; }
        }
        private string _PagePosition;

        /// <summary>
        /// Three D Position
        /// </summary>
        public string ThreeDPosition
        {
            get { return _ThreeDPosition; }
            set { _ThreeDPosition = value; }
        }
        private string _ThreeDPosition;

        /// <summary>
        /// Cursor Position
        /// </summary>
        public string CursorPosition
        {
            get { return _CursorPosition; }
            set { _CursorPosition = value; }
        }
        private string _CursorPosition;
    }

    #endregion Realtime Attendee Position Update

    #region Realtime Attendee Update

    /// <summary>
    /// Handles informing the client that an attendee has been updated
    /// </summary>
    public class RealtimeAttendeeUpdateEventArgs : EventArgs
    {
    }

    #endregion Realtime Attendee Update

    #region Realtime Broadcast Message

    /// <summary>
    /// Handles informing the client that a broadcast message has been received
    /// </summary>
    public class RealtimeBroadcastMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Broadcast message (e.g. popup, ect)
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private string _Message;
    }

    #endregion Realtime Broadcast Message

    #region Realtime Chat

    /// <summary>
    /// Handles informing the client that a chat has been received
    /// </summary>
    public class RealtimeChatEventArgs : EventArgs
    {
        /// <summary>
        /// Chat Type
        /// </summary>
        public int ChatType
        {
            get { return _ChatType; }
            set { _ChatType = value; }
        }
        private int _ChatType;

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Timestamp
        {
            get { return _Timestamp; }
            set { _Timestamp = value; }
        }
        private DateTime _Timestamp;

        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Chat ID
        /// </summary>
        public int ChatID
        {
            get { return _ChatID; }
            set { _ChatID = value; }
        }
        private int _ChatID;

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private string _Message;

        /// <summary>
        /// Document ID
        /// </summary>
        public string DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private string _DocumentID;

        /// <summary>
        /// Page Position
        /// </summary>
        public string PagePosition
        {
            get { return _PagePosition; }
            set { _PagePosition = value; }
        }
        private string _PagePosition;

        /// <summary>
        /// Three D Position
        /// </summary>
        public string ThreeDPosition
        {
            get { return _ThreeDPosition; }
            set { _ThreeDPosition = value; }
        }
        private string _ThreeDPosition;

        /// <summary>
        /// Markup IDs
        /// </summary>
        public int[] MarkupIDs
        {
            get { return _MarkupIDs; }
            set { _MarkupIDs = value; }
        }
        private int[] _MarkupIDs;
    }

    #endregion Realtime Chat

    #region Realtime Document Update

    /// <summary>
    /// Handles informing the client that a document has been updated
    /// </summary>
    public class RealtimeDocumentUpdateEventArgs : EventArgs
    {
    }

    #endregion Realtime Document Update

    #region Realtime Follow Request

    /// <summary>
    /// Handles informing the client that a follow request has been received
    /// </summary>
    public class RealtimeFollowRequestEventArgs : EventArgs
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;
    }

    #endregion Realtime Follow Request

    #region Realtime Follow Subject Update

    /// <summary>
    /// Handles informing the client that a follow subject has been updated
    /// </summary>
    public class RealtimeFollowSubjectUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;


        /// <summary>
        /// Follow Subject User ID
        /// </summary>
        public int FollowSubjectUserID
        {
            get { return _FollowSubjectUserID; }
            set { _FollowSubjectUserID = value; }
        }
        private int _FollowSubjectUserID;
    }

    #endregion Realtime Follow Subject Update

    #region Realtime Markup Batch Notification

    /// <summary>
    /// Handles informing the client that markup batch notification has been requested
    /// </summary>
    public class RealtimeMarkupBatchNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Batch Notify Type
        /// </summary>
        public int BatchNotifyType
        {
            get { return _BatchNotifyType; }
            set { _BatchNotifyType = value; }
        }
        private int _BatchNotifyType;

        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;
    }

    #endregion Realtime Markup Batch Notification

    #region Realtime Markup Notification

    /// <summary>
    /// Handles informing the client that a markup has been updated
    /// </summary>
    public class RealtimeMarkupNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Markup Notify Type
        /// </summary>
        public int MarkupNotifyType
        {
            get { return _MarkupNotifyType; }
            set { _MarkupNotifyType = value; }
        }
        private int _MarkupNotifyType;

        /// <summary>
        /// Markup ID
        /// </summary>
        public int MarkupID
        {
            get { return _MarkupID; }
            set { _MarkupID = value; }
        }
        private int _MarkupID;

        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Page Number
        /// </summary>
        public int PageNumber
        {
            get { return _PageNumber; }
            set { _PageNumber = value; }
        }
        private int _PageNumber; 

        /// <summary>
        /// Markup Size
        /// </summary>
        public int MarkupSize
        {
            get { return _MarkupSize; }
            set { _MarkupSize = value; }
        }
        private int _MarkupSize;

        /// <summary>
        /// CRC
        /// </summary>
        public string CRC
        {
            get { return _CRC; }
            set { _CRC = value; }
        }
        private string _CRC;

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Timestamp
        {
            get { return _Timestamp; }
            set { _Timestamp = value; }
        }
        private DateTime _Timestamp;

        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Markup Type
        /// </summary>
        public string MarkupType
        {
            get { return _MarkupType; }
            set { _MarkupType = value; }
        }
        private string _MarkupType;

        /// <summary>
        /// Resource Count
        /// </summary>
        public int ResourceCount
        {
            get { return _ResourceCount; }
            set { _ResourceCount = value; }
        }
        private int _ResourceCount;

        /// <summary>
        /// Sort Key
        /// </summary>
        public double SortKey
        {
            get { return _SortKey; }
            set { _SortKey = value; }
        }
        private double _SortKey;
    }

    #endregion Realtime Markup Notification

    #region Realtime Markup Order Update

    /// <summary>
    /// Handles informing the client that a markup order has been updated
    /// </summary>
    public class RealtimeMarkupOrderUpdateNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Page Index
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private int _PageIndex;

        /// <summary>
        /// Order Cache
        /// </summary>
        public Dictionary<int, double> OrderCache
        {
            get { return _OrderCache; }
            set { _OrderCache = value; }
        }
        private Dictionary<int, double> _OrderCache;
    }

    #endregion Realtime Markup Order Update

    #region Realtime Popup Update

    /// <summary>
    /// Handles informing the client that a popup has been updated
    /// </summary>
    public class RealtimePopupUpdateNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Markup ID
        /// </summary>
        public int MarkupID
        {
            get { return _MarkupID; }
            set { _MarkupID = value; }
        }
        private int _MarkupID;

        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Page Index
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private int _PageIndex;

        /// <summary>
        /// Popup Data
        /// </summary>
        public string PopupData
        {
            get { return _PopupData; }
            set { _PopupData = value; }
        }
        private string _PopupData;
    }

    #endregion Realtime Popup Update

    #region Realtime Sequence Notification

    /// <summary>
    /// Handles informing the client that the markup sequence number has been updated
    /// </summary>
    public class RealtimeSequenceNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;
    }

    #endregion Realtime Sequence Notification

    #region Realtime Server Shutdown

    /// <summary>
    /// Handles informing the client that the server is shutting down
    /// </summary>
    public class RealtimeServerShutdownEventArgs : EventArgs
    {
    }

    #endregion Realtime Server Shutdown

    #region Realtime Session Update

    /// <summary>
    /// Handles informing the client that a session has been updated
    /// </summary>
    public class RealtimeSessionUpdateEventArgs : EventArgs
    {

        /// <summary>
        /// Session Name
        /// </summary>
        public string SessionName
        {
            get { return _SessionName; }
            set { _SessionName = value; }
        }
        private string _SessionName;

        /// <summary>
        /// Permissions
        /// </summary>
        public int Permissions
        {
            get { return _Permissions; }
            set { _Permissions = value; }
        }
        private int _Permissions;

        /// <summary>
        /// Restricted Attendees
        /// </summary>
        public bool RestrictedAttendees
        {
            get { return _RestrictedAttendees; }
            set { _RestrictedAttendees = value; }
        }
        private bool _RestrictedAttendees;

        /// <summary>
        /// Email Notifications
        /// </summary>
        public bool EmailNotifications
        {
            get { return _EmailNotifications; }
            set { _EmailNotifications = value; }
        }
        private bool _EmailNotifications;
    }

    #endregion Realtime Session Update

    #region Realtime Update 2D Context In 3D View

    /// <summary>
    /// Handles informing the client that an attendee context for 2D in 3D view
    /// </summary>
    public class RealtimeUpdate2DContextIn3DViewEventArgs : EventArgs
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Session ID
        /// </summary>
        public string SessionID
        {
            get { return _SessionID; }
            set { _SessionID = value; }
        }
        private string _SessionID;


        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Page Index
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private int _PageIndex;

        /// <summary>
        /// Annotation ID
        /// </summary>
        public int AnnotationID
        {
            get { return _AnnotationID; }
            set { _AnnotationID = value; }
        }
        private int _AnnotationID;

        /// <summary>
        /// Xref
        /// </summary>
        public int XRef
        {
            get { return _XRef; }
            set { _XRef = value; }
        }
        private int _XRef;

        /// <summary>
        /// View RemoteID
        /// </summary>
        public int ViewRemoteID
        {
            get { return _ViewRemoteID; }
            set { _ViewRemoteID = value; }
        }
        private int _ViewRemoteID;

        /// <summary>
        /// Page Position
        /// </summary>
        public string PagePosition
        {
            get { return _PagePosition; }
            set { _PagePosition = value; }
        }
        private string _PagePosition;

        /// <summary>
        /// Three D Position
        /// </summary>
        public string ThreeDPosition
        {
            get { return _ThreeDPosition; }
            set { _ThreeDPosition = value; }
        }
        private string _ThreeDPosition;

        /// <summary>
        /// Cursor Position
        /// </summary>
        public string CursorPosition
        {
            get { return _CursorPosition; }
            set { _CursorPosition = value; }
        }
        private string _CursorPosition;

        /// <summary>
        /// Show 2D Markup Mode
        /// </summary>
        public bool Show2DMarkupMode
        {
            get { return _Show2DMarkupMode; }
            set { _Show2DMarkupMode = value; }
        }
        private bool _Show2DMarkupMode;

    }

    #endregion Realtime Update 2D Context In 3D View

    #region Realtime View Notification

    /// <summary>
    /// Handles informing the client that a document has been viewed
    /// </summary>
    public class RealtimeViewNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private int _UserID;

        /// <summary>
        /// Session ID
        /// </summary>
        public string SessionID
        {
            get { return _SessionID; }
            set { _SessionID = value; }
        }
        private string _SessionID;


        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { _DocumentID = value; }
        }
        private int _DocumentID;

        /// <summary>
        /// Page Index
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private int _PageIndex;

        /// <summary>
        /// Annotation ID
        /// </summary>
        public int AnnotationID
        {
            get { return _AnnotationID; }
            set { _AnnotationID = value; }
        }
        private int _AnnotationID;

        /// <summary>
        /// View ID
        /// </summary>
        public int ViewID
        {
            get { return _ViewID; }
            set { _ViewID = value; }
        }
        private int _ViewID;

        /// <summary>
        /// Size
        /// </summary>
        public int Size
        {
            get { return _Size; }
            set { _Size = value; }
        }
        private int _Size;
    }
    #endregion Realtime View Notification


    #endregion Event Args Classes
}
