/*
 * Declares plain data-holder classes for collaboration commands, with no methods, validation or
 * shared state. Each class is tagged with a StudioCommand code, and each value is tagged with a
 * StudioCommandParam key, so a command's shape is set entirely by these attributes. The properties
 * only store and return a backing field: unset ints stay 0, strings and the dictionary stay null,
 * and the DateTime stays DateTime.MinValue. Every Notify class carries a UserToken under "UT" and
 * a SessionID under "MID", and each has an Event counterpart that repeats most of its other keys.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Collaboration
{
    #region Follow Event Commands

    /// <summary>
    /// Carries a pair of user identifiers under the "EFU" code. UserID is always expected, while
    /// FolloweeID is the one flagged optional.
    /// </summary>
    [StudioCommand("EFU")]
    public class EventFolloweeUpdateCommand
    {
        int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        int _followeeID;
        /// <summary>
        /// This is the only parameter in the file marked Optional. If nothing assigns it,
        /// FolloweeID keeps the int default of 0, so 0 cannot be told apart from an explicit 0.
        /// </summary>
        [StudioCommandParam("FID", Optional = true)]
        public int FolloweeID
        {
            get { return _followeeID; }
            set { _followeeID = value; }
        }
    }

    /// <summary>
    /// Holds only the "UI" user identifier. The follow request carries no target identifier of its
    /// own.
    /// </summary>
    [StudioCommand("EFQ")]
    public class EventFollowRequestCommand
    {
        int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }

    #endregion

    #region Attendee Event Command

    /// <summary>
    /// Holds a single enum value under "ABT". No user, session or document identifier travels with
    /// it, so whatever handles it must know the attendee from context.
    /// </summary>
    [StudioCommand("EAB")]
    public class EventAttendeeBootCommand
    {
        /// <summary>
        /// The value range is whatever CCommands.AttendeeBootTypeEnum defines. Because an enum
        /// field can hold any integer cast to it, this class does not restrict it to named members.
        /// </summary>
        private CCommands.AttendeeBootTypeEnum _bootType;
        [StudioCommandParam("ABT")]
        public CCommands.AttendeeBootTypeEnum BootType
        {
            get { return _bootType; }
            set { _bootType = value; }
        }
    }

    #endregion

    #region Markup Event Commands

    /// <summary>
    /// The richest markup message, holding eleven keys. It matches NotifyMarkupCommand key for key,
    /// except that "MOD" and "UI" here take the place of "UT" and "MID" there. A key added to one
    /// of the two is not added to the other automatically.
    /// </summary>
    [StudioCommand("EMA")]
    public class EventMarkupNotifyCommand
    {
        private CCommands.MarkupNotifyTypeEnum _markupNotifyType;
        [StudioCommandParam("MNT")]
        public CCommands.MarkupNotifyTypeEnum MarkupNotifyType
        {
            get { return _markupNotifyType; }
            set { _markupNotifyType = value; }
        }

        private int _markupID;
        [StudioCommandParam("MKID")]
        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        /// <summary>
        /// The page number is kept as text, so its format passes through unchanged and nothing here
        /// parses or range-checks it.
        /// </summary>
        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        /// <summary>
        /// MarkupSize is a plain int with no check, so zero or negative values are stored as given.
        /// </summary>
        private int _markupSize;
        [StudioCommandParam("MS")]
        public int MarkupSize
        {
            get { return _markupSize; }
            set { _markupSize = value; }
        }

        /// <summary>
        /// The CRC is held as a string. This class neither computes it nor compares it against the
        /// markup.
        /// </summary>
        private string _crc;
        [StudioCommandParam("CRC")]
        public string CRC
        {
            get { return _crc; }
            set { _crc = value; }
        }

        /// <summary>
        /// "MOD" appears only in this class. When unassigned, Modified stays DateTime.MinValue
        /// rather than null, because DateTime is a value type.
        /// </summary>
        private DateTime _modified;
        [StudioCommandParam("MOD")]
        public DateTime Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        private int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        private string _markupType;
        [StudioCommandParam("MT")]
        public string MarkupType
        {
            get { return _markupType; }
            set { _markupType = value; }
        }

        /// <summary>
        /// This is a bare count with no range check. For example, a count of 0 and an unset field
        /// both read back as 0.
        /// </summary>
        private int _markupResourceCount;
        [StudioCommandParam("MRC")]
        public int MarkupResourceCount
        {
            get { return _markupResourceCount; }
            set { _markupResourceCount = value; }
        }

        /// <summary>
        /// The sort key is a string, so values order as text rather than as numbers. For example,
        /// "10" sorts before "9".
        /// </summary>
        private string _markupSortKey;
        [StudioCommandParam("MSK")]
        public string MarkupSortKey
        {
            get { return _markupSortKey; }
            set { _markupSortKey = value; }
        }
    }

    /// <summary>
    /// This is the batch form of the markup notice. It names a document and a user but no markup or
    /// page, so the batch type alone describes what happened.
    /// </summary>
    [StudioCommand("EMNB")]
    public class EventMarkupNotifyBatchCommand
    {
        /// <summary>
        /// BatchNotifyType is a public field, not a property like its neighbours. Code that gathers
        /// parameters through reflection has to scan fields as well as properties to pick up its
        /// "MNBT" key.
        /// </summary>
        [StudioCommandParam("MNBT")]
        public CCommands.MarkupNotifyBatchTypeEnum BatchNotifyType;

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }

    /// <summary>
    /// Carries a page's markup ordering for one document. No user identifier is included, unlike
    /// most Event markup commands.
    /// </summary>
    [StudioCommand("EMOUN")]
    public class EventMarkupOrderUpdateNotifyCommand
    {
        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        /// <summary>
        /// The map is keyed by int and holds double values. The setter stores the caller's
        /// dictionary instance itself, so later changes made through either reference are seen by
        /// both.
        /// </summary>
        private Dictionary<int, double> _markupOrderCache;
        [StudioCommandParam("MOC")]
        public Dictionary<int, double> MarkupOrderCache
        {
            get { return _markupOrderCache; }
            set { _markupOrderCache = value; }
        }
    }

    /// <summary>
    /// Shares "DID", "MKID", "PN" and "POP" with NotifyPopupCommand, with "UI" in place of that
    /// class's "UT" and "MID".
    /// </summary>
    [StudioCommand("EPUN")]
    public class EventPopupUpdateNotifyCommand
    {
        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _markupID;
        [StudioCommandParam("MKID")]
        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        private int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        /// <summary>
        /// The popup content is a single opaque string. This class applies no structure, length
        /// limit or encoding to it.
        /// </summary>
        private string _popupData;
        [StudioCommandParam("POP")]
        public string PopupData
        {
            get { return _popupData; }
            set { _popupData = value; }
        }
    }

    #endregion

    #region Chat Commands

    /// <summary>
    /// Has no parameters, so the "ESS" code on the class is the whole message.
    /// </summary>
    [StudioCommand("ESS")]
    public class EventServerShutdownCommand
    {
    }

    /// <summary>
    /// Carries one free-text message under "CM". Null or empty strings are stored without
    /// complaint.
    /// </summary>
    [StudioCommand("EBM")]
    public class EventBroadcastMessageCommand
    {
        private string _chatMessage;
        [StudioCommandParam("CM")]
        public string ChatMessage
        {
            get { return _chatMessage; }
            set { _chatMessage = value; }
        }
    }

    #endregion

    #region Sequence Commands

    /// <summary>
    /// Identifies only a document by "DID", with no user or session attached.
    /// </summary>
    [StudioCommand("ESN")]
    public class EventSequencesNotifyCommand
    {
        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
    }

    #endregion

    #region 3D View Commands

    /// <summary>
    /// Unlike the other Event classes, this one carries both "UI" and "MID". It omits the "PN" page
    /// key that Notify3DViewCommand includes.
    /// </summary>
    [StudioCommand("E3DVN")]
    public class Event3DViewNotifyCommand
    {
        private int _userID;
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        /// <summary>
        /// The property is named SessionID, but its key is "MID". Every class in the file that has
        /// a SessionID uses this same key, so a key change must be made in all of them together.
        /// </summary>
        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _annotationID;
        [StudioCommandParam("AID")]
        public int AnnotationID
        {
            get { return _annotationID; }
            set { _annotationID = value; }
        }

        private int _viewID;
        /// <summary>
        /// The key "3DVID" begins with a digit. It is shared with Notify3DViewCommand, where it
        /// likewise tags ViewID.
        /// </summary>
        [StudioCommandParam("3DVID")]
        public int ViewID
        {
            get { return _viewID; }
            set { _viewID = value; }
        }
    }

    #endregion

    #region Core Commands

    /// <summary>
    /// Another parameterless command. Only its "IS" code distinguishes it from
    /// EventServerShutdownCommand.
    /// </summary>
    [StudioCommand("IS")]
    public class InitializeServerCommand
    {
    }

    #endregion

    #region Markup Commands

    /// <summary>
    /// This is the markup notice keyed by "UT" and "MID" rather than "UI". It has no "MOD"
    /// timestamp, so Modified exists only on the Event counterpart.
    /// </summary>
    [StudioCommand("NM")]
    public class NotifyMarkupCommand
    {
        /// <summary>
        /// UserToken is an int held under "UT", a different key from the "UI" used for UserID
        /// elsewhere, so the two are never read interchangeably by key.
        /// </summary>
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private CCommands.MarkupNotifyTypeEnum _markupNotifyType;
        [StudioCommandParam("MNT")]
        public CCommands.MarkupNotifyTypeEnum MarkupNotifyType
        {
            get { return _markupNotifyType; }
            set { _markupNotifyType = value; }
        }

        private int _markupID;
        [StudioCommandParam("MKID")]
        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        private int _markupSize;
        [StudioCommandParam("MS")]
        public int MarkupSize
        {
            get { return _markupSize; }
            set { _markupSize = value; }
        }

        private string _crc;
        [StudioCommandParam("CRC")]
        public string CRC
        {
            get { return _crc; }
            set { _crc = value; }
        }

        private string _markupType;
        [StudioCommandParam("MT")]
        public string MarkupType
        {
            get { return _markupType; }
            set { _markupType = value; }
        }

        private int _markupResourceCount;
        [StudioCommandParam("MRC")]
        public int MarkupResourceCount
        {
            get { return _markupResourceCount; }
            set { _markupResourceCount = value; }
        }

        private string _markupSortKey;
        [StudioCommandParam("MSK")]
        public string MarkupSortKey
        {
            get { return _markupSortKey; }
            set { _markupSortKey = value; }
        }
    }

    /// <summary>
    /// Mirrors EventMarkupNotifyBatchCommand, swapping "UI" for "UT" plus "MID".
    /// </summary>
    [StudioCommand("NMB")]
    public class NotifyMarkupBatchCommand
    {
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        /// <summary>
        /// This is also a public field rather than a property, like BatchNotifyType in
        /// EventMarkupNotifyBatchCommand. Both carry the same "MNBT" key.
        /// </summary>
        [StudioCommandParam("MNBT")]
        public CCommands.MarkupNotifyBatchTypeEnum BatchNotifyType;

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
    }

    /// <summary>
    /// Adds "UT" and "MID" to the three keys of EventMarkupOrderUpdateNotifyCommand.
    /// </summary>
    [StudioCommand("NMOU")]
    public class NotifyMarkupOrderUpdateCommand
    {
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        /// <summary>
        /// As in the Event form, the setter keeps the given dictionary reference. An unassigned
        /// value stays null instead of becoming an empty map.
        /// </summary>
        private Dictionary<int, double> _markupOrderCache;
        [StudioCommandParam("MOC")]
        public Dictionary<int, double> MarkupOrderCache
        {
            get { return _markupOrderCache; }
            set { _markupOrderCache = value; }
        }
    }

    #endregion

    #region 3D View Commands

    /// <summary>
    /// The only 3D command here that carries a page key. Its AnnotationID and ViewID keys match
    /// Event3DViewNotifyCommand.
    /// </summary>
    [StudioCommand("N3DV")]
    public class Notify3DViewCommand
    {
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }

        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        /// <summary>
        /// Named PageIndex but tagged "PN", the key every other class uses for PageNumber. The
        /// value is a string, so no numeric base is applied here.
        /// </summary>
        private string _pageIndex;
        [StudioCommandParam("PN")]
        public string PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        private int _annotationID;
        [StudioCommandParam("AID")]
        public int AnnotationID
        {
            get { return _annotationID; }
            set { _annotationID = value; }
        }

        private int _viewID;
        [StudioCommandParam("3DVID")]
        public int ViewID
        {
            get { return _viewID; }
            set { _viewID = value; }
        }
    }

    #endregion

    #region Popup Commands

    /// <summary>
    /// Holds the same popup keys as EventPopupUpdateNotifyCommand, identified by token and session
    /// instead of user.
    /// </summary>
    [StudioCommand("NP")]
    public class NotifyPopupCommand
    {
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private int _markupID;
        [StudioCommandParam("MKID")]
        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        private string _pageNumber;
        [StudioCommandParam("PN")]
        public string PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        private string _popupData;
        [StudioCommandParam("POP")]
        public string PopupData
        {
            get { return _popupData; }
            set { _popupData = value; }
        }
    }

    #endregion

    #region Sequence Commands

    /// <summary>
    /// Adds "UT" and "MID" to the single "DID" key of EventSequencesNotifyCommand.
    /// </summary>
    [StudioCommand("NS")]
    public class NotifySequencesCommand
    {
        private int _userToken;
        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        private string _sessionID;
        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        private string _documentID;
        [StudioCommandParam("DID")]
        public string DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
    }

    #endregion
}
