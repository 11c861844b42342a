/*
 * Declares the message types of a collaboration protocol. Each class is tagged with a short
 * StudioCommand code, and each of its parameters with a StudioCommandParam key that may be flagged
 * Optional or Error. The classes hold plain data with no behaviour, and because attributes are
 * metadata, these codes and flags matter only to code that reads them through reflection. Most
 * requests pair with a response class whose code adds R, such as UM with UMR. Each such response
 * carries only an error code and message, except SFR, which also carries a followee ID. Most
 * requests identify the caller and session through the UT and MID keys, while the Event classes,
 * whose codes all start with E, carry no user token.
 */
using System;
using System.Drawing;

namespace Mirilix.Utilities.Collaboration
{
    #region Session commands

    /// <summary>
    /// Carries a session's new name, its permission value and two flags, together with the caller's
    /// UT token and the MID session identifier. None of its parameters is marked Optional, and its
    /// counterpart with the added R is UpdateSessionResponseCommand.
    /// </summary>
    [StudioCommand("UM")] // Update Meeting
    public class UpdateSessionCommand
    {
        /// <summary>
        /// Value-type fields start at 0 or false and the string fields at null, so any parameter
        /// that is never assigned reads as that default.
        /// </summary>
        int userToken = 0;
        string meetingID;
        string meetingName;
        int permissions = 0;
        bool restrictAttendees = false;
        bool emailNotifications = false;

        /// <summary>
        /// UT is the caller's int token, which reads as 0 until set. Every non-response, non-event
        /// class except LostPasswordCommand carries it under this key.
        /// </summary>
        [StudioCommandParam("UT")]
        public int UserToken { 
            get { return userToken; }
            set { userToken = value; }
        }

        /// <summary>
        /// The MID key and the meetingID field back the SessionID property, and the same pairing
        /// recurs in every request below that takes MID.
        /// </summary>
        [StudioCommandParam("MID")]
        public string SessionID {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("MN")]
        public string SessionName
        {
            get { return meetingName; }
            set { meetingName = value; }
        }

        /// <summary>
        /// Permissions is a plain Int32 whose values are not defined here. The same MP key
        /// reappears in EventSessionUpdateCommand.
        /// </summary>
        [StudioCommandParam("MP")]
        public Int32 Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        [StudioCommandParam("MRA")]
        public bool RestrictAttendees
        {
            get { return restrictAttendees; }
            set { restrictAttendees = value; }
        }

        [StudioCommandParam("MEN")]
        public bool EmailNotifications
        {
            get { return emailNotifications; }
            set { emailNotifications = value; }
        }
    }

    /// <summary>
    /// Response classes mark both of their parameters with Error = true. ErrorCode starts at 0 and
    /// ErrorMessage at null when no value has been assigned.
    /// </summary>
    [StudioCommand("UMR")] // Update meeting reply
    public class UpdateSessionResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode { 
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// Names the session to finish by its MID identifier together with the caller's UT token, and
    /// has no other parameters.
    /// </summary>
    [StudioCommand("FM")] // Finish Meeting
    public class FinishSessionCommand
    {
        int userToken = 0;
        string meetingID;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }
    }

    /// <summary>
    /// Uses the same two Error-flagged parameters, EC and E, as UMR, but under the FMR code.
    /// </summary>
    [StudioCommand("FMR")] // Finish meeting reply
    public class FinishSessionResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }
    #endregion

    #region Chat commands
    /// <summary>
    /// Sends a chat message of a given ChatTypeEnum type into a session. UT, MID, CT and CM are
    /// required, while the four Optional keys carry a document ID, page and 3D positions as
    /// strings, and a list of markup IDs.
    /// </summary>
    [StudioCommand("C")]
    public class ChatCommand
    {
        int userToken = 0;
        string meetingID;
        /// <summary>
        /// ChatTypeEnum is declared in CCommands. As an enum field, chatType starts at the value 0
        /// until it is set.
        /// </summary>
        CCommands.ChatTypeEnum chatType;
        string chatMessage;
        string documentID;
        string pagePosition;
        string threeDPosition;
        /// <summary>
        /// markupIDs stays null unless it is assigned, so a reader of MarkupIDs must handle null as
        /// well as an empty array.
        /// </summary>
        int[] markupIDs;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("CT")]
        public CCommands.ChatTypeEnum ChatType {
            get { return chatType; }
            set { chatType = value; }
        }

        [StudioCommandParam("CM")]
        public string ChatMessage { 
            get { return chatMessage; }
            set { chatMessage = value; }
        }

        /// <summary>
        /// DID, PP and DP are the three Optional location keys that are also used by
        /// RefreshPositionCommand, EventChatCommand and EventAttendeePositionUpdateCommand.
        /// </summary>
        [StudioCommandParam("DID", Optional = true)]
        public string DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        [StudioCommandParam("PP", Optional = true)]
        public string PagePosition
        {
            get { return pagePosition; }
            set { pagePosition = value; }
        }

        [StudioCommandParam("DP", Optional = true)]
        public string ThreeDPosition
        {
            get { return threeDPosition; }
            set { threeDPosition = value; }
        }

        [StudioCommandParam("ML", Optional = true)]
        public int[] MarkupIDs
        {
            get { return markupIDs; }
            set { markupIDs = value; }
        }

    }
    #endregion

    #region Document commands
    /// <summary>
    /// Carries only the caller token and the session ID, with no other parameters.
    /// </summary>
    [StudioCommand("RD")]
    public class RefreshDocumentsCommand
    {
        int userToken = 0;
        string meetingID;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }
    }
    #endregion

    #region Locate commands
    /// <summary>
    /// Reports the caller's cursor position and, optionally, where in a document it is.
    /// EventAttendeePositionUpdateCommand carries the same CURP, DID, PP and DP keys but identifies
    /// the user by UI instead of UT and MID.
    /// </summary>
    [StudioCommand("RP")] // Refresh Pointer
    public class RefreshPositionCommand
    {
        int userToken = 0;
        string meetingID;
        /// <summary>
        /// CursorPosition is a public field rather than a property, so reflection that lists only
        /// properties would not see its CURP attribute. Because it is a System.Drawing.Point
        /// struct, it defaults to (0, 0) rather than null.
        /// </summary>
        [StudioCommandParam("CURP")]
        public Point CursorPosition;
        string documentID;
        string pagePosition;
        string threeDPosition;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("DID", Optional = true)]
        public string DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        [StudioCommandParam("PP", Optional = true)]
        public string PagePosition
        {
            get { return pagePosition; }
            set { pagePosition = value; }
        }

        [StudioCommandParam("DP", Optional = true)]
        public string ThreeDPosition
        {
            get { return threeDPosition; }
            set { threeDPosition = value; }
        }
    }
    #endregion

    #region Follow commands
    /// <summary>
    /// Sets a followee, named by the int FolloweeID under the FID key, for the caller in one
    /// session. followeeID has no initializer and so starts at 0.
    /// </summary>
    [StudioCommand("SF")] // Set Follow
    public class SetFolloweeCommand
    {
        int userToken = 0;
        string meetingID;
        int followeeID;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("FID")]
        public int FolloweeID
        {
            get { return followeeID; }
            set { followeeID = value; }
        }
    }

    /// <summary>
    /// Unlike the other responses, SFR also carries an FID value alongside the error pair, and that
    /// value is not flagged Error.
    /// </summary>
    [StudioCommand("SFR")] // Set Follow Reply
    public class SetFolloweeResponseCommand
    {
        int followeeID = 0;
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("FID")]
        public int FolloweeID {
            get { return followeeID; }
            set { followeeID = value; }
        }

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode { 
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// The SFM code carries only the token and the session ID, with no followee parameter.
    /// </summary>
    [StudioCommand("SFM")] // Follow Me
    public class FollowMeCommand
    {
        int userToken = 0;
        string meetingID;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }
    }
    #endregion

    #region Invite commands
    /// <summary>
    /// EML holds every address in a single string, so any separator convention rests with whatever
    /// builds or splits that string. M holds the accompanying message, and both keys are required.
    /// </summary>
    [StudioCommand("I")]
    public class InviteCommand
    {
        int userToken = 0;
        string meetingID;
        string emailList;
        string message;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("EML")]
        public string EmailList
        {
            get { return emailList; }
            set { emailList = value; }
        }

        [StudioCommandParam("M")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }

    [StudioCommand("IR")]
    public class InviteResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// LostPasswordCommand is the only request here without UT or MID, and it carries just the EM
    /// email string.
    /// </summary>
    [StudioCommand("LP")] //Lost Password
    public class LostPasswordCommand
    {
        string email;

        [StudioCommandParam("EM")]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
    }

    [StudioCommand("LPR")] //Lost Password Response
    public class LostPasswordResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }
    #endregion

    #region Permission commands
    /// <summary>
    /// Changes an attendee access value, AA, within a session, and AA itself is required. The
    /// target is named by the EM email or the UI user ID, and both of those are Optional.
    /// </summary>
    [StudioCommand("UAA")]
    public class UpdateAttendeeAccessCommand
    {
        int userToken = 0;
        string meetingID;
        string email;
        /// <summary>
        /// userID starts at 0, which is also what UserID reads when only Email is supplied.
        /// </summary>
        int userID = 0;
        int attendeeAccess = 0;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("EM", Optional = true)]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        [StudioCommandParam("UI", Optional = true)]
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        [StudioCommandParam("AA")]
        public int AttendeeAccess
        {
            get { return attendeeAccess; }
            set { attendeeAccess = value; }
        }
    }

    [StudioCommand("UAAR")]
    public class UpdateAttendeeAccessResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// Sets the caller's status text under the AS key for one session. Its counterpart with the
    /// added R is SASR.
    /// </summary>
    [StudioCommand("SAS")] //Set Attendee Status Message
    public class SetAttendeeStatusMessageCommand
    {
        int userToken = 0;
        string meetingID;
        string statusMessage;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return meetingID; }
            set { meetingID = value; }
        }

        [StudioCommandParam("AS")]
        public string StatusMessage  
        {
            get { return statusMessage; }
            set { statusMessage = value; }
        }
    }

    [StudioCommand("SASR")] // Set Attendee Status Response
    public class SetAttendeeStatusMessageResponseCommand
    {
        int errorCode = 0;
        string errorMessage;

        [StudioCommandParam("EC", Error = true)]
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        [StudioCommandParam("E", Error = true)]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }


    /// <summary>
    /// Reuses the CM key and the ChatMessage property name of ChatCommand. Its backing field,
    /// however, is messageBoardMessage, and it carries UT without any MID session ID.
    /// </summary>
    [StudioCommand("BM")]
    public class BroadcastMessageCommand
    {
        int userToken = 0;
        string messageBoardMessage;

        [StudioCommandParam("UT")]
        public int UserToken
        {
            get { return userToken; }
            set { userToken = value; }
        }

        [StudioCommandParam("CM")]
        public string ChatMessage
        {
            get { return messageBoardMessage; }
            set { messageBoardMessage = value; }
        }
    }


    #endregion

    #region Events

    /// <summary>
    /// Mirrors the chat parameters of ChatCommand but replaces UT and MID with a TS timestamp, a UI
    /// user ID and a CID chat ID. EC is also the ErrorCode parameter key in the response classes,
    /// but here it is the code of an event class.
    /// </summary>
    [StudioCommand("EC")]
    public class EventChatCommand
    {
        CCommands.ChatTypeEnum chatType;
        /// <summary>
        /// timestamp is a DateTime struct, so an unset TS reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        DateTime timestamp;
        int userID;
        int chatID;
        string chatMessage;
        string documentID;
        string pagePosition;
        string threeDPosition;
        int[] markupIDs;

        [StudioCommandParam("CT")]
        public CCommands.ChatTypeEnum ChatType
        {
            get { return chatType; }
            set { chatType = value; }
        }

        [StudioCommandParam("TS")]
        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        [StudioCommandParam("CID")]
        public int ChatID
        {
            get { return chatID; }
            set { chatID = value; }
        }

        [StudioCommandParam("CM")]
        public string ChatMessage
        {
            get { return chatMessage; }
            set { chatMessage = value; }
        }

        [StudioCommandParam("DID", Optional = true)]
        public string DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        [StudioCommandParam("PP", Optional = true)]
        public string PagePosition
        {
            get { return pagePosition; }
            set { pagePosition = value; }
        }

        [StudioCommandParam("DP", Optional = true)]
        public string ThreeDPosition
        {
            get { return threeDPosition; }
            set { threeDPosition = value; }
        }

        [StudioCommandParam("ML", Optional = true)]
        public int[] MarkupIDs
        {
            get { return markupIDs; }
            set { markupIDs = value; }
        }
    }

    /// <summary>
    /// Declares no parameters, so an instance conveys only its EAU code. EDU and EAP below are
    /// built the same way.
    /// </summary>
    [StudioCommand("EAU")]
    public class EventAttendeeUpdateCommand
    {
    }

    [StudioCommand("EDU")]
    public class EventDocumentUpdateCommand
    {
    }

    /// <summary>
    /// Carries the same MN, MP, MRA and MEN keys as UpdateSessionCommand, without UT or MID. Its
    /// fields have no initializers, yet they start at the same defaults.
    /// </summary>
    [StudioCommand("EMU")]
    public class EventSessionUpdateCommand
    {
        string sessionName;
        int permissions;
        bool restrictAttendees;
        bool emailNotifications;

        [StudioCommandParam("MN")]
        public string SessionName
        {
            get { return sessionName; }
            set { sessionName = value; }
        }

        [StudioCommandParam("MP")]
        public Int32 Permissions   
        {
            get { return permissions; }
            set { permissions = value; }
        }

        [StudioCommandParam("MRA")]
        public bool RestrictAttendees
        {
            get { return restrictAttendees; }
            set { restrictAttendees = value; }
        }

        [StudioCommandParam("MEN")]
        public bool EmailNotifications 
        {
            get { return emailNotifications; }
            set { emailNotifications = value; }
        }
    }

    [StudioCommand("EAP")]
    public class EventAttendeePendingCommand
    {
    }

    /// <summary>
    /// Holds a session ID and an access value under the same MID and AA keys that
    /// UpdateAttendeeAccessCommand uses, here backed by a field named sessionID.
    /// </summary>
    [StudioCommand("EAAC")]
    public class EventAttendeeAccessChangedCommand
    {
        string sessionID;
        Int32 attendeeAccess;

        [StudioCommandParam("MID")]
        public string SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        [StudioCommandParam("AA")]
        public Int32 AttendeeAccess
        {
            get { return attendeeAccess; }
            set { attendeeAccess = value; }
        }
    }

    [StudioCommand("EAPU")]
    public class EventAttendeePositionUpdateCommand
    {
        int userID;
        /// <summary>
        /// As in RefreshPositionCommand, CursorPosition is a public field, not a property, and its
        /// Point value defaults to (0, 0).
        /// </summary>
        [StudioCommandParam("CURP")]
        public Point CursorPosition;
        string documentID;
        string pagePosition;
        string threeDPosition;

        /// <summary>
        /// UI gives the user ID in place of the UT and MID pair that the position request carries.
        /// </summary>
        [StudioCommandParam("UI")]
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        [StudioCommandParam("DID", Optional = true)]
        public string DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        [StudioCommandParam("PP", Optional = true)]
        public string PagePosition
        {
            get { return pagePosition; }
            set { pagePosition = value; }
        }

        [StudioCommandParam("DP", Optional = true)]
        public string ThreeDPosition
        {
            get { return threeDPosition; }
            set { threeDPosition = value; }
        }
    }

    #endregion

}
