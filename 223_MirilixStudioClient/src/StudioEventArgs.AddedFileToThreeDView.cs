/*
 * Event argument classes that carry project-hierarchy changes, check-in and check-out, log
 * messages, and collaboration notifications such as chat, markup, popup, position, follow, session
 * and 3D view updates. Each class stores its constructor arguments in readonly fields and exposes
 * them through get-only properties, so the fields can't be reassigned after construction.
 * Collections and arrays are stored by reference, not copied. LogEventArgs alone does work in its
 * constructor, where it formats its message once. SessionUpdatedEventArgs alone derives a property
 * value, turning its nullable expired flag into a plain bool.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Carries one file added to the project hierarchy. ShowByForce is only stored here; what it
    /// changes is up to the handler.
    /// </summary>
    public class AddedFileToHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;
        private readonly bool m_bShowByForce;

        public AddedFileToHierarchyEventArgs( IStudioProjectFile pProjectFile,bool pShowByForce)
        {
            m_oProjectFile = pProjectFile;
            m_bShowByForce = pShowByForce;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }

        public bool ShowByForce
        {
            get { return m_bShowByForce; }
        }
    }

    /// <summary>
    /// Folder counterpart of AddedFileToHierarchyEventArgs, with the same pass-through ShowByForce
    /// flag.
    /// </summary>
    public class AddedFolderToHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFolder m_oProjectFolder;
        private readonly bool m_bShowByForce;

        public AddedFolderToHierarchyEventArgs(IStudioProjectFolder pProjectFolder, bool pShowByForce)
        {
            m_oProjectFolder = pProjectFolder;
            m_bShowByForce = pShowByForce;
        }

        public IStudioProjectFolder ProjectFolder
        {
            get { return m_oProjectFolder; }
        }

        public bool ShowByForce
        {
            get { return m_bShowByForce; }
        }
    }

    /// <summary>
    /// Carries an attendee status as a plain string. Nothing here parses or checks it, so null or
    /// empty values reach handlers as given.
    /// </summary>
    public class SessionAttendeeStatusUpdatedEventArgs : EventArgs
    {
        private readonly string status;

        public string Status
        {
            get { return this.status; }
        }

        public SessionAttendeeStatusUpdatedEventArgs(string status)
        {
            this.status = status;
        }
    }

    /// <summary>
    /// Groups the files added under one parent folder into a single notification. The sequence is
    /// stored as given, so a lazy or mutable enumerable is evaluated, and may differ, each time a
    /// handler enumerates it.
    /// </summary>
    public class BatchAddedFileToHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFolder m_oParent;
        private readonly IEnumerable<IStudioProjectFile> m_oAddedProjectFiles;
        private readonly bool m_oShowByForce;

        public BatchAddedFileToHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pAddedProjectFiles, bool pShowByForce)
        {
            m_oParent = pParent;
            m_oAddedProjectFiles = pAddedProjectFiles;
            m_oShowByForce = pShowByForce;
        }

        public IStudioProjectFolder Parent
        {
            get { return m_oParent; }
        }

        public IEnumerable<IStudioProjectFile> AddedProjectFiles
        {
            get { return m_oAddedProjectFiles; }
        }

        public bool ShowByForce
        {
            get { return m_oShowByForce; }
        }
    }

    /// <summary>
    /// Carries the files removed from one parent folder as one sequence. Like the other batch args,
    /// it holds the caller's enumerable rather than a snapshot.
    /// </summary>
    public class BatchRemovedFileFromHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFolder m_oParent;
        private readonly IEnumerable<IStudioProjectFile> m_oDeletedProjectFiles;

        public BatchRemovedFileFromHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pDeletedProjectFiles)
        {
            m_oParent = pParent;
            m_oDeletedProjectFiles = pDeletedProjectFiles;
        }

        public IStudioProjectFolder Parent
        {
            get { return m_oParent; }
        }

        public IEnumerable<IStudioProjectFile> DeletedProjectFiles
        {
            get { return m_oDeletedProjectFiles; }
        }
    }

    /// <summary>
    /// Folder counterpart of BatchRemovedFileFromHierarchyEventArgs. The removed folders and their
    /// parent are both IStudioProjectFolder values.
    /// </summary>
    public class BatchRemovedFolderFromHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFolder m_oParent;
        private readonly IEnumerable<IStudioProjectFolder> m_oDeletedProjectFolders;

        public BatchRemovedFolderFromHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFolder> pDeletedProjectFolders)
        {
            m_oParent = pParent;
            m_oDeletedProjectFolders = pDeletedProjectFolders;
        }

        public IStudioProjectFolder Parent
        {
            get { return m_oParent; }
        }

        public IEnumerable<IStudioProjectFolder> DeletedProjectFolders
        {
            get { return m_oDeletedProjectFolders; }
        }
    }

    /// <summary>
    /// Carries the files updated under one parent folder. The sequence is stored by reference, so
    /// an empty or null value is passed on unchanged.
    /// </summary>
    public class BatchUpdatedProjectFileEventArgs : EventArgs
    {
        private readonly IStudioProjectFolder m_oParent;
        private readonly IEnumerable<IStudioProjectFile> m_oUpdatedProjectFiles;

        public BatchUpdatedProjectFileEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pUpdatedProjectFiles)
        {
            m_oParent = pParent;
            m_oUpdatedProjectFiles = pUpdatedProjectFiles;
        }

        public IStudioProjectFolder Parent
        {
            get { return m_oParent; }
        }
        
        public IEnumerable<IStudioProjectFile> UpdatedProjectFiles
        {
            get { return m_oUpdatedProjectFiles; }
        }
    }

    /// <summary>
    /// The only class here that computes a value in its constructor rather than storing arguments
    /// as given.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        private readonly string m_sMessage;

        /// <summary>
        /// The message is formatted once, at construction: "Saved {0} of {1}" with 3 and 7 gives
        /// "Saved 3 of 7". A null format or a null args array throws ArgumentNullException, and a
        /// placeholder index beyond the arguments throws FormatException. Any construction with
        /// braces goes through Format, so literal braces must be doubled even when no arguments are
        /// passed.
        /// </summary>
        public LogEventArgs(String pFormat, params object[] pArgs)
        {
            m_sMessage = String.Format(pFormat, pArgs);
        }

        public string Message
        {
            get { return m_sMessage; }
        }
    }

    /// <summary>
    /// Carries the file that was checked in, with no other data.
    /// </summary>
    public class CheckedInFileEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;

        public CheckedInFileEventArgs(IStudioProjectFile pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }
    }

    /// <summary>
    /// Carries a checked-out file together with an int CRC override. This class gives no meaning to
    /// any particular override value and passes it through unchanged.
    /// </summary>
    public class CheckedOutFileEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;
        private readonly int m_iCRCOverride;
        
        public CheckedOutFileEventArgs(IStudioProjectFile pProjectFile, int pCRCOverride)
        {
            m_oProjectFile = pProjectFile;
            m_iCRCOverride = pCRCOverride;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }

        public int CRCOverride
        {
            get { return m_iCRCOverride; }
        }
    }

    /// <summary>
    /// Identifies the deleted group by its name string only, not by an ID.
    /// </summary>
    public class DeletedGroupEventArgs : EventArgs
    {
        private readonly String groupName;
        
        public string GroupName
        {
            get { return this.groupName; }
        }

        public DeletedGroupEventArgs(string groupName)
        {
            this.groupName = groupName;
        }
    }

    /// <summary>
    /// Carries the file for which a missing pending change was detected.
    /// </summary>
    public class DetectedMissingPendingChangeEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;

        public DetectedMissingPendingChangeEventArgs(IStudioProjectFile pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }
    }

    /// <summary>
    /// Carries the file whose changes a discard was requested for.
    /// </summary>
    public class DiscardChangesRequestedEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;

        public DiscardChangesRequestedEventArgs(IStudioProjectFile pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }
    }

    /// <summary>
    /// Carries the file for which offline editing was requested.
    /// </summary>
    public class EditOfflineRequestedEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_oProjectFile;

        public EditOfflineRequestedEventArgs(IStudioProjectFile pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return m_oProjectFile; }
        }

    }

    /// <summary>
    /// Pairs a string session ID with an int access value. The access value is stored as a raw int,
    /// so its meaning is up to the handler.
    /// </summary>
    public class AttendeeAccessChangedEventArgs : EventArgs
    {
        private readonly String m_sSessionId;
        private readonly int m_iAccess;
        
        
        public AttendeeAccessChangedEventArgs(string pSessionId, int pAccess)
        {
            m_sSessionId = pSessionId;
            m_iAccess = pAccess;
        }

        public string SessionId
        {
            get { return m_sSessionId; }
        }

        public int Access
        {
            get { return m_iAccess; }
        }
    }

    /// <summary>
    /// Carries one chat message with its context. Document ID and positions are strings, while
    /// user, chat and sequence IDs are ints.
    /// </summary>
    public class ChatReceivedEventArgs : EventArgs
    {
        private readonly Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum m_oChatType;
        private readonly DateTime m_oTimeStamp;
        private readonly int m_iUserID;
        private readonly int m_iChatID;
        private readonly String m_sMessage;
        private readonly String m_sDocumentID;
        private readonly String m_sPagePosition;
        private readonly String m_sPosition3D;
        /// <summary>
        /// The caller's array is kept, not copied, so changes made through MarkupIDs by one handler
        /// are seen by the caller and by later handlers.
        /// </summary>
        private readonly int[] m_oMarkupIDs;
        private readonly String m_sIconType;
        private readonly int m_iSequenceID;

        public ChatReceivedEventArgs(Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, String pMessage, String pDocumentID, string pPagePosition, string pPosition3D, int[] pMarkupIDs, string pIconType, int pSequenceID)
        {
            m_oChatType = pChatType;
            m_oTimeStamp = pTimeStamp;
            m_iUserID = pUserID;
            m_iChatID = pChatID;
            m_sMessage = pMessage;
            m_sDocumentID = pDocumentID;
            m_sPagePosition = pPagePosition;
            m_sPosition3D = pPosition3D;
            m_oMarkupIDs = pMarkupIDs;
            m_sIconType = pIconType;
            m_iSequenceID = pSequenceID;
        }

        public Mirilix.Core.Utilities.Collaboration.CCommands.ChatTypeEnum ChatType
        {
            get { return m_oChatType; }
        }

        public DateTime TimeStamp
        {
            get { return m_oTimeStamp; }
        }

        public int UserID
        {
            get { return m_iUserID; }
        }

        public int ChatID
        {
            get { return m_iChatID; }
        }

        public String Message
        {
            get { return m_sMessage; }
        }

        public String DocumentID
        {
            get { return m_sDocumentID; }
        }

        public String PagePosition
        {
            get { return m_sPagePosition; }
        }

        public String Position3D
        {
            get { return m_sPosition3D; }
        }

        public int[] MarkupIDs
        {
            get { return m_oMarkupIDs; }
        }

        public String IconType
        {
            get { return m_sIconType; }
        }

        public int SequenceID
        {
            get { return m_iSequenceID; }
        }
    }

    /// <summary>
    /// Pairs a user ID with the ID of the user it now follows, both as ints.
    /// </summary>
    public class FolloweeUpdatedEventArgs : EventArgs
    {
        private readonly int m_iUserID;
        private readonly int m_iFolloweeID;

        public FolloweeUpdatedEventArgs(int pUserID, int pFolloweeID)
        {
            m_iUserID = pUserID;
            m_iFolloweeID = pFolloweeID;
        }

        public int UserID
        {
            get { return m_iUserID; }
        }

        public int FolloweeID
        {
            get { return m_iFolloweeID; }
        }
    }

    /// <summary>
    /// Carries only the ID of the user the follow request concerns.
    /// </summary>
    public class FollowRequestedEventArgs : EventArgs
    {
        private readonly int m_iUserID;

        public FollowRequestedEventArgs(int pUserID)
        {
            m_iUserID = pUserID;
        }

        public int UserID
        {
            get { return m_iUserID; }
        }
    }

    /// <summary>
    /// Carries a batch markup notification type with the document and user IDs it applies to. Here
    /// the document ID is an int.
    /// </summary>
    public class MarkupBatchedEventArgs : EventArgs
    {
        private readonly Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum m_oNotifyType;
        private readonly int m_iDocumentID;
        private readonly int m_iUserID;

        public MarkupBatchedEventArgs(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum pNotifyType, int pDocumentID, int pUserID)
        {
            m_oNotifyType = pNotifyType;
            m_iDocumentID = pDocumentID;
            m_iUserID = pUserID;
        }

        public Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum NotifyType
        {
            get { return m_oNotifyType; }
        }

        public int DocumentID
        { 
            get { return m_iDocumentID; }
        }

        public int UserID
        {
            get { return m_iUserID; }
        }
    }

    /// <summary>
    /// Carries one markup change notification, storing all eleven values unchanged. CRC and Type
    /// are strings, Modified is a DateTime and SortKey is a double.
    /// </summary>
    public class MarkupUpdatedEventArgs : EventArgs
    {
        private readonly Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum m_oNotifyType;
        private readonly int m_iMarkupID;
        private readonly int m_iDocumentID;
        private readonly int m_iPageNumber;
        private readonly int m_iMarkupSize;
        private readonly String m_sCRC;
        private readonly DateTime m_oModified;
        private readonly int m_iUserID;
        private readonly String m_sType;
        private readonly int m_iResCount;
        private readonly double m_dSortKey;

        public MarkupUpdatedEventArgs(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber, int pMarkupSize, String pCRC, DateTime pModified, int pUserID, String pType, int pResCount, double pSortKey)
        {
            m_oNotifyType = pNotifyType;
            m_iMarkupID = pMarkupID;
            m_iDocumentID = pDocumentID;
            m_iPageNumber = pPageNumber;
            m_iMarkupSize = pMarkupSize;
            m_sCRC = pCRC;
            m_oModified = pModified;
            m_iUserID = pUserID;
            m_sType = pType;
            m_iResCount = pResCount;
            m_dSortKey = pSortKey;
        }

        public Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum NotifyType
        {
            get { return m_oNotifyType; }
        }
        
        public int MarkupID
        {
            get { return m_iMarkupID; }
        }

        public int DocumentID
        {
            get { return m_iDocumentID; }
        }

        public int PageNumber
        {
            get { return m_iPageNumber; }
        }

        public int MarkupSize
        {
            get { return m_iMarkupSize; }
        }

        public String CRC
        {
            get { return m_sCRC; }
        }

        public DateTime Modified
        {
            get { return m_oModified; }
        }

        public int UserID
        {
            get { return m_iUserID; }
        }

        public String Type
        {
            get { return m_sType; }
        }

        public int ResCount
        {
            get { return m_iResCount; }
        }

        public double SortKey
        {
            get { return m_dSortKey; }
        }

    }

    /// <summary>
    /// Carries updated popup text for one markup on one page. DocumentID is an int here, while the
    /// chat and position args carry it as a string.
    /// </summary>
    public class PopupUpdatedEventArgs : EventArgs
    {
        private readonly int m_iDocumentID;
        private readonly int m_iMarkupID;
        private readonly int m_iUserID;
        private readonly int m_iPageIndex;
        private readonly String m_sPopup;

        public PopupUpdatedEventArgs(int pDocumentID, int pMarkupID, int pUserID, int pPageIndex, String pPopup)
        {
            m_iDocumentID = pDocumentID;
            m_iMarkupID = pMarkupID;
            m_iUserID = pUserID;
            m_iPageIndex = pPageIndex;
            m_sPopup = pPopup;
        }

        public int DocumentID
        {
            get { return m_iDocumentID; }
        }

        public int MarkupID
        {
            get { return m_iMarkupID; }
        }

        public int UserID
        {
            get { return m_iUserID; }
        }

        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        public String Popup
        {
            get { return m_sPopup; }
        }

    }

    /// <summary>
    /// Carries one user's document, page, 3D and cursor positions, each as an unparsed string.
    /// </summary>
    public class PositionUpdatedEventArgs : EventArgs
    {
        private readonly int m_iUserID;
        private readonly String m_sDocumentID;
        private readonly String m_sPagePosition;
        private readonly String m_sPosition3D;
        private readonly String m_sCursorPosition;

        public PositionUpdatedEventArgs(int pUserID, String pDocumentID, String pPagePosition, String pPosition3D, String pCursorPosition)
        {
            m_iUserID = pUserID;
            m_sDocumentID = pDocumentID;
            m_sPagePosition = pPagePosition;
            m_sPosition3D = pPosition3D;
            m_sCursorPosition = pCursorPosition;
        }

        public int UserID
        {
            get { return m_iUserID; }
        }

        public String DocumentID
        {
            get { return m_sDocumentID; }
        }

        public String PagePosition
        {
            get { return m_sPagePosition; }
        }

        public String Position3D
        {
            get { return m_sPosition3D; }
        }

        public String CursorPosition
        {
            get { return m_sCursorPosition; }
        }
    }

    /// <summary>
    /// Carries only the int ID of the document whose sequences changed.
    /// </summary>
    public class SequencesUpdatedEventArgs : EventArgs
    {
        private readonly int m_iDocumentID;

        public SequencesUpdatedEventArgs(int pDocumentID)
        {
            m_iDocumentID = pDocumentID;
        }

        public int DocumentID
        {
            get { return m_iDocumentID; }
        }
    }

    /// <summary>
    /// Carries the ID of the project linked to the session that was left, as a string.
    /// </summary>
    public class SessionLeftEventArgs : EventArgs
    {
        private readonly String m_sProjectIDLinkedToSession;

        public SessionLeftEventArgs(String pProjectIDLinkedToSession)
        {
            m_sProjectIDLinkedToSession = pProjectIDLinkedToSession;
        }

        public String ProjectIDLinkedToSession
        {
            get { return m_sProjectIDLinkedToSession; }
        }
    }

    /// <summary>
    /// Carries a session's settings. The expiration time and expired flag may be null, while the
    /// other values are always set.
    /// </summary>
    public class SessionUpdatedEventArgs : EventArgs
    {
        private readonly String m_sSessionName;
        private readonly int m_iPermissions;
        private readonly bool m_bRestrictAttendees;
        private readonly bool m_bSessionNotifications;
        private readonly DateTime? m_oExpiration;
        private readonly bool? m_bExpired;

        /// <summary>
        /// The pEmailNotifications argument is stored in m_bSessionNotifications and read back
        /// through EmailNotifications.
        /// </summary>
        public SessionUpdatedEventArgs(String pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications, DateTime? pExpirationTime, bool? pExpired)
        {
            m_sSessionName = pSessionName;
            m_iPermissions = pPermissions;
            m_bRestrictAttendees = pRestrictAttendees;
            m_bSessionNotifications = pEmailNotifications;
            m_oExpiration = pExpirationTime;
            m_bExpired = pExpired;
        }

        public String SessionName
        {
            get { return m_sSessionName; }
        }

        public int Permissions
        {
            get { return m_iPermissions; }
        }

        public bool RestrictAttendees
        {
            get { return m_bRestrictAttendees; }
        }

        public bool EmailNotifications
        {
            get { return m_bSessionNotifications; }
        }

        /// <summary>
        /// Keeps the null when no expiration was given, unlike Expired.
        /// </summary>
        public DateTime? ExpirationDate
        {
            get { return m_oExpiration; }
        }

        /// <summary>
        /// A null flag reads as false, so this property can't tell unknown from not expired: null
        /// gives false, true gives true, false gives false.
        /// </summary>
        public bool Expired
        {
            get { return m_bExpired != null && (bool) m_bExpired; }
        }
    }

    /// <summary>
    /// Carries a 3D view update for one annotation on one page. The session ID is a string, while
    /// the user, document, page, annotation, view and size values are ints.
    /// </summary>
    public class ThreeDViewUpdatedEventArgs : EventArgs
    {
        private readonly int m_oUserID;
        private readonly String m_oSessionID;
        private readonly int m_oDocumentID;
        private readonly int m_oPageIndex;
        private readonly int m_oAnnotationID;
        private readonly int m_oViewID;
        private readonly int m_oSize;

        public ThreeDViewUpdatedEventArgs(int pUserID, String pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
        {
            m_oUserID = pUserID;
            m_oSessionID = pSessionID;
            m_oDocumentID = pDocumentID;
            m_oPageIndex = pPageIndex;
            m_oAnnotationID = pAnnotationID;
            m_oViewID = pViewID;
            m_oSize = pSize;
        }

        public int UserID
        {
            get { return m_oUserID; }
        }

        public String SessionID
        {
            get { return m_oSessionID; }
        }

        public int DocumentID
        {
            get { return m_oDocumentID; }
        }

        public int PageIndex
        {
            get { return m_oPageIndex; }
        }

        public int AnnotationID
        {
            get { return m_oAnnotationID; }
        }

        public int ViewID
        {
            get { return m_oViewID; }
        }

        public int Size
        {
            get { return m_oSize; }
        }
    }
}
