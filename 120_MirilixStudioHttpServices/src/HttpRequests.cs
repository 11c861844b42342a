/*
 * Declares the request bodies for the studio's service calls as plain data-contract classes, one
 * class for each request shape and none with any behaviour. The data-contract serializer builds
 * them from an incoming payload and hands them to whatever receives the call. Most classes carry a
 * UserToken string next to a session or project identifier, and the rest of their members are the
 * call's arguments. A few classes carry no UserToken and name the caller by email and password, an
 * upload key or a link ID instead. No class holds shared state or relies on any call order.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Utilities;

namespace Mirilix.Studio.HttpServices
{
    /// <summary>
    /// Namespace = "" puts every element in the empty XML namespace, and no DataMember sets a Name,
    /// so each wire name is exactly the member name, case included. The lowercase fromID, count and
    /// desc must be sent in lowercase. The serializer creates instances without running a
    /// constructor, so an initializer added to any member here would not apply to deserialized
    /// requests.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionChatHistoryRequest
    {
        /// <summary>
        /// With no Order set, members are serialized in ordinal name order, where capitals sort
        /// before lowercase. This class therefore goes out as MeetingID, UserToken, count, desc,
        /// fromID, whatever the declaration order. In the XML form, elements that arrive out of
        /// that order are not read into their members.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        /// <summary>
        /// This request and GetSessionDocumentsRequest name the session with an element called
        /// MeetingID, while the other session requests use PublicSessionID. A client that sends
        /// PublicSessionID here leaves MeetingID null.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string MeetingID;
        /// <summary>
        /// The three paging members are nullable auto-properties, so an omitted element leaves null
        /// rather than 0 or false, and an omitted value stays distinguishable from a sent zero. A
        /// DataMember property needs both accessors, and the serializer rejects the contract if the
        /// setter is removed.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int? fromID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int? count { get; set; }
        [System.Runtime.Serialization.DataMember]
        public bool? desc { get; set; }
    }


    /// <summary>
    /// DocumentID is a plain int, so a request that omits it arrives with 0. That 0 cannot be told
    /// apart from a client that sent 0.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionDocumentInfoRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int DocumentID;
    }


    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionDocumentsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string MeetingID;
    }

    /// <summary>
    /// The group requests name a group by its text, GroupName, and carry no numeric group ID.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionGroupsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionGroupMembersRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public string GroupName;
    }


    /// <summary>
    /// This class, GetSessionRestrictedUsersRequest and GetSessionUserPrivilegesRequest have the
    /// same two members as GetSessionGroupsRequest. They are still separate contracts, so a member
    /// added to one does not appear in the others.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionPermissionsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionRestrictedUsersRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetSessionUserPrivilegesRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }


    /// <summary>
    /// Only the caller's token is carried. An omitted UserToken deserializes to null, not to an
    /// empty string.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetStudioConfigurationRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetUserSessionsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
    }

    /// <summary>
    /// Carries no UserToken, since the email and password stand in its place. Both are sent as
    /// ordinary string elements.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetUserTokenRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;
        [System.Runtime.Serialization.DataMember]
        public string UserPassword;
    }

    /// <summary>
    /// InviteeEmail holds one address. InviteToSessionRequest instead packs its addresses into the
    /// single string EmailList.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class InviteToProjectRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public string InviteeEmail;
        [System.Runtime.Serialization.DataMember]
        public string InviteMessage;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class JoinProjectRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class LinkSessionToProjectRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
    }

    /// <summary>
    /// Recursive is a non-nullable bool, so an omitted element reads as false and the request then
    /// asks for one level only. FolderItemID likewise reads as 0 when absent.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ListProjectFolderContentsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int FolderItemID;
        [System.Runtime.Serialization.DataMember]
        public bool Recursive;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class MoveMarkupRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public int MarkupID;
        /// <summary>
        /// Both IDs are non-nullable, so a request that omits AfterMarkupID carries 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int AfterMarkupID;
    }

    /// <summary>
    /// Besides moving ProjectItemID under DestinationFolderID, the request can carry a NewItemName,
    /// which is null when the element is omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class MoveProjectSubtreeRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int ProjectItemID;
        [System.Runtime.Serialization.DataMember]
        public int DestinationFolderID;
        [System.Runtime.Serialization.DataMember]
        public string NewItemName;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ProjectExistsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
    }

    /// <summary>
    /// The group is picked by OldName alone, with no session or project identifier beside it.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class RenameGroupRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string OldName;
        [System.Runtime.Serialization.DataMember]
        public string NewName;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class RenameProjectRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public string NewName;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class RenameProjectItemRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int ProjectItemID;
        [System.Runtime.Serialization.DataMember]
        public string NewName;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class SessionExistsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UndoProjectItemCheckoutRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// Adding and removing a member both ride the single IsGroupMember flag. Because it is a
    /// non-nullable bool, a request that leaves it out deserializes as false.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateGroupMembershipRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string GroupName;
        [System.Runtime.Serialization.DataMember]
        public string MemberEmail;
        [System.Runtime.Serialization.DataMember]
        public bool IsGroupMember;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateMarkupPopupRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public int MarkupID;
        [System.Runtime.Serialization.DataMember]
        public string MarkupPopup;
    }

    /// <summary>
    /// PermissionType and PermissionSetting are raw ints, and the serializer does no enum or range
    /// check on them. Any value from -2,147,483,648 to 2,147,483,647 is accepted as sent, and an
    /// omitted one becomes 0. The same pair appears in six classes, for project or session and for
    /// group, user or the whole item.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateProjectGroupPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string GroupName;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateProjectPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    /// <summary>
    /// AccessControlMode is another raw int and Notifications a non-nullable bool. A request that
    /// omits both therefore sets mode 0 and false, not "unchanged".
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateProjectSettingsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int AccessControlMode;
        [System.Runtime.Serialization.DataMember]
        public bool Notifications;
    }

    /// <summary>
    /// Status is an unchecked int, so an omitted Status deserializes as 0.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateProjectUserAccessRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int Status;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateProjectUserPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;
        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateSessionGroupPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string GroupName;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateSessionPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateSessionUserPermissionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int PermissionType;
        [System.Runtime.Serialization.DataMember]
        public int PermissionSetting;
    }

    /// <summary>
    /// Unlike UploadFileCancelRequest and the two markup cancel requests, which send only Key, this
    /// cancel carries a token and a session. Its key element is also named UploadKey rather than
    /// Key.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class Upload3DViewCancelRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public string UploadKey;
    }

    /// <summary>
    /// Each int here (DocumentID, AnnotationXRef, PageIndex) falls back to 0 when omitted, so page
    /// index 0 and a missing PageIndex look the same.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class Upload3DViewStartRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int DocumentID;
        [System.Runtime.Serialization.DataMember]
        public int AnnotationXRef;
        [System.Runtime.Serialization.DataMember]
        public int PageIndex;
        [System.Runtime.Serialization.DataMember]
        public string ViewName;
    }

    /// <summary>
    /// The cancel request is identified by Key alone, with no UserToken or session member.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadFileCancelRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string Key;
    }

    /// <summary>
    /// Size is an int, so it cannot describe a value above 2,147,483,647. A larger number in the
    /// payload fails to deserialize rather than wrapping. CRC travels as a string, so its format is
    /// not checked at this layer.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadFileStartRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public string FileName;
        [System.Runtime.Serialization.DataMember]
        public string Source;
        [System.Runtime.Serialization.DataMember]
        public int Size;
        [System.Runtime.Serialization.DataMember]
        public string CRC;
        /// <summary>
        /// The lowercase name is the wire name. An omitted created element leaves
        /// DateTime.MinValue, since DateTime is not nullable here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime created;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadMarkupCancelRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string Key;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadMarkupResourceCancelRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string Key;
    }

    /// <summary>
    /// Size has the same int limit as in UploadFileStartRequest. DocumentID, MarkupID and
    /// MarkupResourceID each read as 0 when omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadMarkupResourceStartRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int DocumentID;
        [System.Runtime.Serialization.DataMember]
        public int MarkupID;
        [System.Runtime.Serialization.DataMember]
        public int Size;
        [System.Runtime.Serialization.DataMember]
        public string CRC;
        [System.Runtime.Serialization.DataMember]
        public string Name;
        [System.Runtime.Serialization.DataMember]
        public int MarkupResourceID;
    }

    /// <summary>
    /// Type is free text, and PageNumber and MarkupID default to 0 when absent. A request without
    /// MarkupID is indistinguishable from one that sends 0.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadMarkupStartRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int DocumentID;
        [System.Runtime.Serialization.DataMember]
        public int PageNumber;
        [System.Runtime.Serialization.DataMember]
        public int Size;
        [System.Runtime.Serialization.DataMember]
        public string CRC;
        [System.Runtime.Serialization.DataMember]
        public string Type;
        [System.Runtime.Serialization.DataMember]
        public int MarkupID;
    }

    /// <summary>
    /// Xml is an ordinary string member. In the XML form the serializer escapes its markup as
    /// character data inside the Xml element, so it is never parsed as nested elements during
    /// deserialization.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UploadSequenceRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public int DocumentID;
        [System.Runtime.Serialization.DataMember]
        public string Xml;
        [System.Runtime.Serialization.DataMember]
        public int SequenceID;
    }

    /// <summary>
    /// The three lists stay null, not empty, when their elements are omitted, so anything reading
    /// Recipients, GroupNames or Subjects must handle null. In ordinal order this class is written
    /// as DisplayValue, GroupNames, PagePosition, PublicSessionID, Recipients, Subjects, UserToken.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class SendAlertRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        
        [System.Runtime.Serialization.DataMember]
        public List<int> Recipients;

        [System.Runtime.Serialization.DataMember]
        public List<string> GroupNames;

        /// <summary>
        /// Data.AlertSubject resolves against the enclosing namespaces, and its type must itself be
        /// serializable by the data-contract serializer for this list to round-trip.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<Data.AlertSubject> Subjects;

        [System.Runtime.Serialization.DataMember]
        public string DisplayValue;
        [System.Runtime.Serialization.DataMember]
        public string PagePosition;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetAlertsRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
    }

    /// <summary>
    /// This class and the two mark-read requests below share the token-plus-AlertIDs shape. An
    /// omitted AlertIDs yields a null list rather than an empty one.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class DismissAlertRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public List<int> AlertIDs;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class MarkAlertReadRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public List<int> AlertIDs;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class MarkAlertUnreadRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public List<int> AlertIDs;
    }

    /// <summary>
    /// EmailList carries all invitees in one string, so any splitting into addresses happens
    /// wherever it is read.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class InviteToSessionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;
        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
        [System.Runtime.Serialization.DataMember]
        public string EmailList;
        [System.Runtime.Serialization.DataMember]
        public string InviteMessage;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class LostPasswordRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;
    }

    /// <summary>
    /// Identifies the account by UserEmail and OldPassword rather than by a UserToken.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ChangePasswordRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserEmail;

        [System.Runtime.Serialization.DataMember]
        public string OldPassword;

        [System.Runtime.Serialization.DataMember]
        public string NewPassword;
    }

    /// <summary>
    /// ShowEmail is a non-nullable bool, so a request that sends only DefaultName also sets
    /// ShowEmail to false.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateAccountRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string DefaultName;

        [System.Runtime.Serialization.DataMember]
        public bool ShowEmail;
    }
    
    /// <summary>
    /// Another request without a UserToken, carrying the new account's email and password directly.
    /// ShowEmail defaults to false and Language to null when omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class CreateAccountRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string Email;

        [System.Runtime.Serialization.DataMember]
        public string Password;

        [System.Runtime.Serialization.DataMember]
        public string DefaultName;

        [System.Runtime.Serialization.DataMember]
        public bool ShowEmail;

        [System.Runtime.Serialization.DataMember]
        public string Language;
    }

    /// <summary>
    /// Notification and RestrictAttendees are plain ints that become 0 when absent. Permission is
    /// nullable and so stays null.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class CreateSessionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string Name;

        [System.Runtime.Serialization.DataMember]
        public int Notification;

        [System.Runtime.Serialization.DataMember]
        public int RestrictAttendees;

        [System.Runtime.Serialization.DataMember]
        public int Version;

        [System.Runtime.Serialization.DataMember]
        public int? Permission;
    };

    /// <summary>
    /// Every member after the identifiers is nullable, so a client can send only the fields it
    /// wants changed and the rest arrive as null. RestrictAttendees is a bool? here but an int in
    /// CreateSessionRequest, so the same setting has different wire types in the two requests.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateSessionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;

        [System.Runtime.Serialization.DataMember]
        public bool? RestrictAttendees;

        [System.Runtime.Serialization.DataMember]
        public string SessionName;

        [System.Runtime.Serialization.DataMember]
        public int? SessionPermissions;

        [System.Runtime.Serialization.DataMember]
        public bool? EmailNotifications;
    };

    /// <summary>
    /// This class, FinalizeSessionRequest and FollowMeRequest all have just the token and
    /// PublicSessionID. They are separate contracts with identical members.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ExitSessionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    };

    /// <summary>
    /// The attendee can be named by AttendeeEmail, by the nullable AttendeeUserID, or by both.
    /// AttendeeAccess is a plain int, so leaving it out sends 0.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class UpdateAttendeeAccessRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;

        [System.Runtime.Serialization.DataMember]
        public string AttendeeEmail;

        [System.Runtime.Serialization.DataMember]
        public int? AttendeeUserID;

        [System.Runtime.Serialization.DataMember]
        public int AttendeeAccess;
    }
    
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class FinalizeSessionRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    };

    /// <summary>
    /// StatusMessage is free text and is null when omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class SetStatusRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;

        [System.Runtime.Serialization.DataMember]
        public string StatusMessage;
    };

    /// <summary>
    /// DocumentID is a string in this class, while the other requests use int, so no numeric
    /// parsing happens when it is read. markupIDs is an array whose element name is lowercase, and
    /// it is null when omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ChatRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;

        [System.Runtime.Serialization.DataMember]
        public string ChatType;

        [System.Runtime.Serialization.DataMember]
        public string ChatMessage;

        [System.Runtime.Serialization.DataMember]
        public string DocumentID;

        [System.Runtime.Serialization.DataMember]
        public string PagePosition;

        [System.Runtime.Serialization.DataMember]
        public string ThreeDPosition;

        [System.Runtime.Serialization.DataMember]
        public int[] markupIDs;
    };

    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class FollowMeRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken;

        [System.Runtime.Serialization.DataMember]
        public string PublicSessionID;
    };

    /// <summary>
    /// Uses auto-properties rather than fields. The wire names stay UserToken and PublicProjectID,
    /// and each property keeps its setter for deserialization.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetShareLinksRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string UserToken { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string PublicProjectID { get; set; }
    }

    /// <summary>
    /// Carries no UserToken. The request is keyed only by LinkID, with an optional Password that is
    /// null when omitted.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GetShareLinkPublicRequest
    {
        [System.Runtime.Serialization.DataMember]
        public string LinkID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Password { get; set; }
    }
}
