/*
 * Reply bodies for the studio HTTP calls, each a DataContract type in the empty XML namespace
 * whose public fields are all DataMembers. Every reply but GetVersionResponse derives from
 * StudioHttpResponse and so carries its int ErrorCode, which DataContractSerializer writes before
 * the derived type's own members. Many replies add nothing beyond that code. The rest add one or
 * two result values: either a string named MirilixCollaborationResponseXml or Xml, or a typed
 * value such as an int ID, a bool flag or a single string. The types hold no logic, so their
 * member names and types alone define the wire shape.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices {
  /// <summary>
  /// Base of the replies. A derived type that declares no members of its own serializes as just
  /// this ErrorCode element inside its own root element.
  /// </summary>
  [DataContract(Namespace = "")]
  public class StudioHttpResponse {
    /// <summary>
    /// No Name is set, so the field name is the element name, and renaming this or any other
    /// DataMember here changes what is read and written. Because it is not IsRequired, a reply
    /// without the element leaves the field at 0.
    /// </summary>
    [DataMember]
    public int ErrorCode;
  }
  /// <summary>
  /// The Abort, Begin and Confirm replies for the S3 add and check-in steps share a name stem. Only
  /// the Begin replies add a result string; the Abort and Confirm replies carry only ErrorCode.
  /// </summary>
  [DataContract(Namespace = "")]
  public class AbortS3AddProjectFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class AbortS3AddSessionDocumentResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class AbortS3CheckinProjectFileResponse : StudioHttpResponse { }

  /// <summary>
  /// Exists is a bool, so a reply that lacks the element reads as false, the same value as an
  /// explicit negative answer.
  /// </summary>
  [DataContract(Namespace = "")]
  public class AccountExistsResponse : StudioHttpResponse {
    [DataMember]
    public bool Exists;
  }

  /// <summary>
  /// The Begin and End copy replies both carry only ErrorCode; neither returns any value that ties
  /// the two calls together.
  /// </summary>
  [DataContract(Namespace = "")]
  public class BeginCopyProjectFileResponse : StudioHttpResponse { }

  /// <summary>
  /// The string is kept as plain text; nothing in these types parses or checks it.
  /// </summary>
  [DataContract(Namespace = "")]
  public class BeginS3AddProjectFileResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class BeginS3AddSessionDocumentResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class BeginS3CheckinProjectFileResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class CheckinProjectItemFromSessionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class CheckinProjectItemResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class CheckoutProjectFileToSessionResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class CheckoutProjectItemResponse : StudioHttpResponse { }

  /// <summary>
  /// CleansedID is a string, so it is null after deserialization if the reply omits it.
  /// </summary>
  [DataContract(Namespace = "")]
  public class CleansePublicIDResponse : StudioHttpResponse {
    [DataMember]
    public string CleansedID;
  }

  [DataContract(Namespace = "")]
  public class ConfirmS3AddProjectFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class ConfirmS3AddSessionDocumentResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class ConfirmS3CheckinProjectFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class CreateGroupResponse : StudioHttpResponse { }

  /// <summary>
  /// ProjectFolderID stays 0 when the element is missing, so this type alone cannot tell a zero ID
  /// from an absent one.
  /// </summary>
  [DataContract(Namespace = "")]
  public class CreateProjectFolderResponse : StudioHttpResponse {
    [DataMember]
    public int ProjectFolderID;
  }

  /// <summary>
  /// PublicProjectID comes back as a string, the same type that
  /// CreateShareLinkRequest.PublicProjectID takes, while folder and item IDs in these replies are
  /// ints.
  /// </summary>
  [DataContract(Namespace = "")]
  public class CreateProjectResponse : StudioHttpResponse {
    [DataMember]
    public string PublicProjectID;
  }

  [DataContract(Namespace = "")]
  public class DeleteFileByIDResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteFileByNameResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteGroupResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteMarkupResourceResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteMarkupResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteProjectItemResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteSequenceResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DeleteSessionResponse : StudioHttpResponse { }

  /// <summary>
  /// Unlike DownloadS3ProjectFileResponse, this reply declares no member of its own, so its only
  /// data is ErrorCode.
  /// </summary>
  [DataContract(Namespace = "")]
  public class DownloadProjectFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class DownloadS3ProjectFileResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }
  /// <summary>
  /// Same shape as DownloadS3ProjectFileResponse. Only the type name differs, and with it the root
  /// element name the serializer uses.
  /// </summary>
  [DataContract(Namespace = "")]
  public class DownloadS3ProjectFileVersionResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  /// <summary>
  /// RevisionID is an int that reads as 0 if the reply omits it.
  /// </summary>
  [DataContract(Namespace = "")]
  public class RestoreProjectFileVersionResponse : StudioHttpResponse {
    [DataMember]
    public int RevisionID;
  }

  [DataContract(Namespace = "")]
  public class DownloadS3SessionDocumentResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class EndCopyProjectFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class ForgetSessionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class FinalizeRollbackResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class ForgetProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class GetAccountInfoResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetDocument3DViewsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetDocumentAnnotation3DViewsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  /// <summary>
  /// Markup, sequence, file property and session replies use a member named Xml instead of
  /// MirilixCollaborationResponseXml; both are plain strings on the wire.
  /// </summary>
  [DataContract(Namespace = "")]
  public class GetDocumentMarkupsResponse : StudioHttpResponse {
    /// <summary>
    /// Like every reference-typed result here, Xml is null after deserialization when the reply
    /// omits it.
    /// </summary>
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class DownloadMarkupPageResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }
  [DataContract(Namespace = "")]
  public class GetDocumentSequencesResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  /// <summary>
  /// ErrorMessage is a separate string next to the inherited int ErrorCode; nothing in the type
  /// links the two values.
  /// </summary>
  [DataContract(Namespace = "")]
  public class GetErrorMessageResponse : StudioHttpResponse {
    [DataMember]
    public string ErrorMessage;
  }

  [DataContract(Namespace = "")]
  public class GetFilePropertiesResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class GetGroupMembersResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetGroupsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetMarkupResourcesResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectGroupMembersResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectGroupsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectInfoResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectItemHistoryResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  /// <summary>
  /// Same name and int type as UploadProjectFileResponse.ProjectItemID and
  /// CreateShareLinkRequest.ProjectItemID, so the value can be passed between them without
  /// conversion.
  /// </summary>
  [DataContract(Namespace = "")]
  public class GetProjectItemIDFromPathResponse : StudioHttpResponse {
    [DataMember]
    public int ProjectItemID;
  }

  [DataContract(Namespace = "")]
  public class GetProjectItemInfoResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectMembersResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectPermissionsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectSessionsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectStatisticsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectUserAccessSettingsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectUserPrivilegesResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectsJoinedResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetProjectsOwnedResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionAttendeesResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }
  [DataContract(Namespace = "")]
  public class GetSessionChatHistoryResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionDocumentInfoResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionDocumentsResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionGroupsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionGroupMembersResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionPermissionsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionRestrictedUsersResponse : StudioHttpResponse {
    [DataMember]
    public string Xml;
  }

  [DataContract(Namespace = "")]
  public class GetSessionUserPrivilegesResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetStudioConfigurationResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  [DataContract(Namespace = "")]
  public class GetUserSessionsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  /// <summary>
  /// UserToken is a string, the same type as the UserToken property of CreateShareLinkRequest and
  /// UpdateShareLinkRequest.
  /// </summary>
  [DataContract(Namespace = "")]
  public class GetUserTokenResponse : StudioHttpResponse {
    [DataMember]
    public string UserToken;
  }

  /// <summary>
  /// This reply does not derive from StudioHttpResponse, so it carries no ErrorCode, and its wire
  /// form holds only Version.
  /// </summary>
  [DataContract(Namespace = "")]
  public class GetVersionResponse {
    [DataMember]
    public string Version;
  }

  [DataContract(Namespace = "")]
  public class InviteToProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class JoinProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class LinkSessionToProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class ListProjectFolderContentsResponse : StudioHttpResponse {
    [DataMember]
    public string MirilixCollaborationResponseXml;
  }

  /// <summary>
  /// SortKey is a string here, while UploadMarkupResponse.SortKey is a double, so the two members
  /// do not deserialize from the same text the same way.
  /// </summary>
  [DataContract(Namespace = "")]
  public class MoveMarkupResponse : StudioHttpResponse {
    [DataMember]
    public string SortKey;
  }

  [DataContract(Namespace = "")]
  public class MoveProjectSubtreeResponse : StudioHttpResponse { }

  /// <summary>
  /// ProjectExistsResponse and SessionExistsResponse have the same shape as AccountExistsResponse:
  /// a bool Exists that reads as false when the element is missing.
  /// </summary>
  [DataContract(Namespace = "")]
  public class ProjectExistsResponse : StudioHttpResponse {
    [DataMember]
    public bool Exists;
  }

  [DataContract(Namespace = "")]
  public class RenameGroupResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class RenameProjectItemResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class RenameProjectResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class SessionExistsResponse : StudioHttpResponse {
    [DataMember]
    public bool Exists;
  }

  [DataContract(Namespace = "")]
  public class UndoProjectItemCheckoutResponse : StudioHttpResponse { }

  /// <summary>
  /// Every Update reply from here through UpdateSessionUserPermissionResponse declares no members,
  /// so the inherited ErrorCode is its only data.
  /// </summary>
  [DataContract(Namespace = "")]
  public class UpdateGroupMembershipResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateMarkupPopupResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateProjectGroupPermissionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateProjectPermissionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateProjectSettingsResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateProjectUserAccessResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateProjectUserPermissionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateSessionGroupPermissionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateSessionPermissionResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UpdateSessionUserPermissionResponse : StudioHttpResponse { }

  /// <summary>
  /// ViewID is an int that defaults to 0 when absent.
  /// </summary>
  [DataContract(Namespace = "")]
  public class Upload3DViewResponse : StudioHttpResponse {
    [DataMember]
    public int ViewID;
  }

  [DataContract(Namespace = "")]
  public class UploadFileResponse : StudioHttpResponse { }

  [DataContract(Namespace = "")]
  public class UploadMarkupResourceResponse : StudioHttpResponse {
    [DataMember]
    public int MarkupResourceID;
  }

  /// <summary>
  /// This is the only reply with two members of its own. The serializer writes ErrorCode first,
  /// then MarkupID and SortKey in alphabetical order, because no Order is set.
  /// </summary>
  [DataContract(Namespace = "")]
  public class UploadMarkupResponse : StudioHttpResponse {
    [DataMember]
    public int MarkupID;
    [DataMember]
    public double SortKey;
  }

  [DataContract(Namespace = "")]
  public class UploadProjectFileResponse : StudioHttpResponse {
    [DataMember]
    public int ProjectItemID;
  }

  /// <summary>
  /// SequenceID is an int that stays 0 if the reply omits it.
  /// </summary>
  [DataContract(Namespace = "")]
  public class UploadSequenceResponse : StudioHttpResponse {
    [DataMember]
    public int SequenceID;
  }
}
