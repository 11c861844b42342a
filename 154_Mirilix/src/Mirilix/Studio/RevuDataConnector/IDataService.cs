/*
 * Declares the WCF service contract for a remote studio data service, covering alerts, markups,
 * sequences, session files, groups, projects, 3D views, accounts, sessions and share links. Most
 * operations take a userToken string and return an out int errorCode, which WCF sends back in the
 * reply alongside any result. Large transfers come both as one whole-payload call and as a
 * multi-call form: a Start call returns a string key, and later Chunk and Finalize calls (plus
 * Cancel on uploads) pass that key back. S3 uploads split instead into Begin, Confirm and Abort
 * calls. WCF builds message element names from operation and parameter names, so renaming either
 * changes what existing clients must send.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mirilix.Studio.Data;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.RevuDataConnector
{
    /// <summary>
    /// The Namespace set here becomes the XML namespace of the contract and its messages, so
    /// changing it stops existing clients and generated proxies from matching the service. It names
    /// the contract and is not an endpoint address.
    /// </summary>
    [ServiceContract(Namespace = "https://studio.mirilix.com")]
    public interface IDataService
    {
        /// <summary>
        /// Addresses one alert both to individual recipients by int ID and to groups by name. The
        /// List&lt;T&gt; parameters travel as repeated XML elements, so a generated client proxy
        /// may expose them as arrays instead.
        /// </summary>
        [OperationContract]
        void SendAlert(string userToken, List<int> recipients, List<string> groupNames, List<AlertSubject> subjects, string displayValue, string pagePosition, string publicSessionID, out int errorCode);
        [OperationContract]
        List<AlertResponse> GetAlerts(string userToken, out int errorCode);
        /// <summary>
        /// Dismiss, MarkAlertRead and MarkAlertUnread each take a list of alert IDs, so one call
        /// acts on a whole batch, and an empty list is still a well-formed message.
        /// </summary>
        [OperationContract]
        void DismissAlert(string userToken, List<int> alertIDs, out int errorCode);
        [OperationContract]
        void MarkAlertRead(string userToken, List<int> alertIDs, out int errorCode);
        [OperationContract]
        void MarkAlertUnread(string userToken, List<int> alertIDs, out int errorCode);
        /// <summary>
        /// Sequences for a document come back as a single string the caller must parse.
        /// UploadSequence sends one back as an xml string together with a sequenceID and returns an
        /// int.
        /// </summary>
        [OperationContract]
        string GetDocumentSequences(string userToken, int documentID, out int errorCode);
        [OperationContract]
        void DeleteSequence(string userToken, int sequenceID, out int errorCode);
        [OperationContract]
        int UploadSequence(string userToken, string publicSessionID, int documentID, string xml, int sequenceID, out int errorCode);
        /// <summary>
        /// Takes an email and password rather than a token, as do LostPassword, ChangePassword and
        /// CreateAccount further down, so these can be called before any userToken is held.
        /// </summary>
        [OperationContract]
        string GetUserToken(string userEmail, string userPassword, out int errorCode);
        [OperationContract]
        GetIdentityResponse GetIdentity(string userToken, out int errorCode);
        [OperationContract]
        bool AccountExists(string userToken, string userEmail, out int errorCode);
        [OperationContract]
        string GetStudioConfiguration(string userToken, out int errorCode);
        /// <summary>
        /// UploadMarkupResource sends the whole blob in one message. The Start, Chunk, Finalize and
        /// Cancel calls below spread the same upload over several messages. Only Start carries the
        /// token, document, markup, size, CRC and name, so the string key it returns is the sole
        /// link the later calls have to that upload. Finalize returns an int just as the
        /// single-call form does.
        /// </summary>
        [OperationContract]
        void DeleteMarkupResource(string userToken, int markupResourceID, out int errorCode);
        [OperationContract]
        int UploadMarkupResource(string userToken, string publicSessionID, int documentID, int markupID, byte[] blob, int size, string CRC, string name, int markupResourceID, out int errorCode);
        [OperationContract]
        string UploadMarkupResourceStart(string userToken, string publicSessionID, int documentID, int markupID, int size, string CRC, string name, int markupResourceID, out int errorCode);
        [OperationContract]
        void UploadMarkupResourceChunk(byte[] blob, string key, out int errorCode);
        [OperationContract]
        int UploadMarkupResourceFinalize(string key, out int errorCode);
        [OperationContract]
        void UploadMarkupResourceCancel(string key, out int errorCode);
        /// <summary>
        /// DownloadMarkupResourceChunk takes position by ref, so WCF sends the value in the request
        /// and returns the service's updated value in the reply. A client loops, passing the
        /// returned position back in with the same key and a chunkSize, and ends the download with
        /// Finalize.
        /// </summary>
        [OperationContract]
        byte[] DownloadMarkupResource(string userToken, string publicSessionID, int markupID, int markupResourceID, out int errorCode);
        [OperationContract]
        string DownloadMarkupResourceStart(string userToken, string publicSessionID, int markupID, int markupResourceID, out int errorCode);
        [OperationContract]
        byte[] DownloadMarkupResourceChunk(string key, int chunkSize, ref int position, out int errorCode);
        [OperationContract]
        void DownloadMarkupResourceFinalize(string key, out int errorCode);
        [OperationContract]
        void UpdateMarkupPopup(string userToken, int markupID, string markupPopup, out int errorCode);
        /// <summary>
        /// MoveMarkup takes no userToken, while MoveMarkupWeb takes the same two markup IDs plus a
        /// token. Both return a string.
        /// </summary>
        [OperationContract]
        string MoveMarkup(int markupID, int afterMarkupID, out int errorCode);
        [OperationContract]
        string MoveMarkupWeb(string userToken, int markupID, int afterMarkupID, out int errorCode);
        [OperationContract]
        string GetMarkupResources(string userToken, int markupID, out int errorCode);
        [OperationContract]
        void DeleteMarkup(string userToken, int markupID, out int errorCode);
        /// <summary>
        /// Besides the int markup ID, the single-call upload returns a sortKey out value, and
        /// UploadMarkupFinalize returns one for the chunked form. providedSortKey is nullable, so a
        /// caller may send no sort key at all.
        /// </summary>
        [OperationContract]
        int UploadMarkup(string userToken, string publicSessionID, int documentID, byte[] blob, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType, out double sortKey, out int errorCode);
        [OperationContract]
        string UploadMarkupStart(string userToken, string publicSessionID, int documentID, int pageNumber, int size, string CRC, string type, int markupID, double? providedSortKey, string iconType, out int errorCode);
        [OperationContract]
        void UploadMarkupChunk(byte[] blob, string key, out int errorCode);
        [OperationContract]
        int UploadMarkupFinalize(string key, out double sortKey, out int errorCode);
        [OperationContract]
        void UploadMarkupCancel(string key, out int errorCode);
        [OperationContract]
        byte[] DownloadMarkup(string userToken, string publicSessionID, int documentID, int markupID, out int errorCode);
        /// <summary>
        /// Pages through a document's markups starting at fromID. count is nullable, so the request
        /// may leave it out.
        /// </summary>
        [OperationContract]
        string DownloadMarkupPage(string userToken, string publicSessionID, int documentID, int fromID, int? count, out int errorCode);
        [OperationContract]
        string DownloadMarkupStart(string userToken, string publicSessionID, int documentID, int markupID, out int errorCode);
        [OperationContract]
        byte[] DownloadMarkupChunk(string key, int chunkSize, ref int position, out int errorCode);
        [OperationContract]
        void DownloadMarkupFinalize(string key, out int errorCode);
        [OperationContract]
        string GetDocumentMarkups(string userToken, int documentID, out int errorCode);
        /// <summary>
        /// DeleteSession and the session listing, chat and attendee calls identify a session by
        /// meetingID, whereas ForgetSession and most other session calls take publicSessionID; the
        /// two are separate parameters and should not be swapped.
        /// </summary>
        [OperationContract]
        string GetUserSessions(string userToken, out int errorCode);
        [OperationContract]
        int DeleteSession(string userToken, string meetingID, out int errorCode);
        [OperationContract]
        void ForgetSession(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        void ForgetProject(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        string GetSessionDocuments(string userToken, string meetingID, out int errorCode);
        [OperationContract]
        string GetSessionDocumentInfo(string userToken, string publicSessionID, int documentID, out int errorCode);
        [OperationContract]
        string GetSessionChatHistory(string userToken, string meetingID, out int errorCode);
        /// <summary>
        /// fromID, count and desc are all nullable, so a caller can send any subset of the paging
        /// options.
        /// </summary>
        [OperationContract]
        string GetSessionChatHistoryPage(string userToken, string meetingID, int? fromID, int? count, bool? desc, out int errorCode);
        [OperationContract]
        string GetSessionAttendees(string userToken, string meetingID, out int errorCode);
        [OperationContract]
        string GetSessionGroups(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        string GetSessionUserPrivileges(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        string GetSessionPermissions(string userToken, string publicSessionID, out int errorCode);
        /// <summary>
        /// Session permissions can be updated at three levels: the whole session, one user by
        /// email, and one group by name. Each level takes the same pair of int values, and the
        /// project permission calls further down mirror this shape.
        /// </summary>
        [OperationContract]
        void UpdateSessionPermission(string userToken, string publicSessionID, int permissionType, int permissionSetting, out int errorCode);
        [OperationContract]
        void UpdateSessionUserPermission(string userToken, string userEmail, string publicSessionID, int permissionType, int permissionSetting, out int errorCode);
        [OperationContract]
        void UpdateSessionGroupPermission(string userToken, string groupName, string publicSessionID, int permissionType, int permissionSetting, out int errorCode);
        [OperationContract]
        void DeleteFileByName(string userToken, string publicSessionID, string fileName, out int errorCode);
        [OperationContract]
        void DeleteFileByID(string userToken, string publicSessionID, int documentID, out int errorCode);
        /// <summary>
        /// size is an int here, so this upload path caps a file at int.MaxValue bytes, while the S3
        /// upload calls take a long size. The CRC travels as a string, as it does for markup
        /// uploads.
        /// </summary>
        [OperationContract]
        string UploadFileStart(string userToken, string publicSessionID, string fileName, string source, int size, string CRC, DateTime created, out int errorCode);
        [OperationContract]
        void UploadFileChunk(byte[] blob, string key, out int errorCode);
        [OperationContract]
        string UploadFileFinalize(string key, out int errorCode);
        [OperationContract]
        void UploadFileCancel(string key, out int errorCode);
        /// <summary>
        /// Unlike the markup and project single-call uploads, which return an int, this one returns
        /// a string. The chunked form's Finalize returns a string too.
        /// </summary>
        [OperationContract]
        string UploadFile(string userToken, string publicSessionID, byte[] blob, string fileName, string source, int size, string CRC, DateTime created, out int errorCode);
        [OperationContract]
        byte[] DownloadFile(string userToken, int documentID, out int errorCode);
        [OperationContract]
        string DownloadFileStart(string userToken, int documentID, out int errorCode);
        [OperationContract]
        byte[] DownloadFileChunk(string key, int chunkSize, ref int position, out int errorCode);
        [OperationContract]
        void DownloadFileFinalize(string key, out int errorCode);
        [OperationContract]
        string GetFileProperties(string userToken, int documentID, out int errorCode);
        [OperationContract]
        string GetSessionRestrictedUsers(string userToken, string publicSessionID, out int errorCode);
        /// <summary>
        /// The only operation with no parameters and no errorCode, so it needs neither a token nor
        /// an account.
        /// </summary>
        [OperationContract]
        string GetVersion();
        /// <summary>
        /// Groups are addressed by name throughout. RenameGroup takes the old and new names, and
        /// UpdateGroupMembership adds or removes one member by email according to the isGroupMember
        /// flag.
        /// </summary>
        [OperationContract]
        void CreateGroup(string userToken, string groupName, out int errorCode);
        [OperationContract]
        void UpdateGroupMembership(string userToken, string groupName, string memberEmail, bool isGroupMember, out int errorCode);
        [OperationContract]
        void RenameGroup(string userToken, string oldName, string newName, out int errorCode);
        [OperationContract]
        void DeleteGroup(string userToken, string groupname, out int errorCode);
        [OperationContract]
        string GetGroupMembers(string userToken, string groupName, out int errorCode);
        [OperationContract]
        string GetProjectGroupMembers(string userToken, string publicProjectID, string groupName, out int errorCode);
        [OperationContract]
        string GetSessionGroupMembers(string userToken, string publicSessionID, string groupName, out int errorCode);
        [OperationContract]
        string GetGroups(string userToken, out int errorCode);
        /// <summary>
        /// Takes the access-control mode and version as plain ints and returns a string.
        /// UpdateProjectSettings later changes the mode and notifications flag.
        /// </summary>
        [OperationContract]
        string CreateProject(string userToken, string projectName, int accessControlMode, bool notifications, int version, out int errorCode);
        [OperationContract]
        int CreateProjectFolder(string userToken, string publicProjectID, int parentFolderID, string folderName, string comment, out int errorCode);
        /// <summary>
        /// Project uploads take the CRC as an int, not a string, and take no size. Their Chunk,
        /// Cancel and Finalize calls also carry the token and publicProjectID alongside the upload
        /// key, unlike the session file chunk calls.
        /// </summary>
        [OperationContract]
        int UploadProjectFile(string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment, out int errorCode);
        [OperationContract]
        string UploadProjectFileStart(string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment, out int errorCode);
        [OperationContract]
        void UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey, out int errorCode);
        [OperationContract]
        void UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey, out int errorCode);
        [OperationContract]
        int UploadProjectFileFinalize(string userToken, string publicProjectID, string uploadKey, out int errorCode);
        /// <summary>
        /// Checkout, UndoProjectItemCheckout and Checkin all act on one projectItemID inside a
        /// project.
        /// </summary>
        [OperationContract]
        void CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        void UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        void CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment, out int errorCode);
        /// <summary>
        /// The chunked check-in repeats the token, project and item on every call alongside the
        /// upload key. Its Finalize returns nothing, whereas UploadProjectFileFinalize returns an
        /// int.
        /// </summary>
        [OperationContract]
        string CheckinProjectItemStart(string userToken, string publicProjectID, int projectItemID, int crc, string comment, out int errorCode);
        [OperationContract]
        void CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey, out int errorCode);
        [OperationContract]
        void CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey, out int errorCode);
        [OperationContract]
        void CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey, out int errorCode);
        /// <summary>
        /// Takes exactly the same parameters as CheckinProjectItem.
        /// </summary>
        [OperationContract]
        void CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment, out int errorCode);
        /// <summary>
        /// folderItemID picks the folder to list, and recursive decides whether nested folders are
        /// included; the result is a string.
        /// </summary>
        [OperationContract]
        string ListProjectFolderContents(string userToken, string publicProjectID, int folderItemID, bool recursive, out int errorCode);
        [OperationContract]
        string GetProjectsOwned(string userToken, out int errorCode);
        [OperationContract]
        string GetProjectItemInfo(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        string GetProjectInfo(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        string GetProjectStatistics(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        byte[] DownloadProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        string DownloadProjectFileStart(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        /// <summary>
        /// chunkPosition is passed by ref, so the value the service sets returns in the reply and
        /// can be fed into the next chunk call for the same downloadKey.
        /// </summary>
        [OperationContract]
        byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        [OperationContract]
        void DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey, out int errorCode);
        /// <summary>
        /// The version variants add a revisionID to every call but otherwise follow the same
        /// single-call and Start, Chunk, Finalize shape as the current-file download.
        /// </summary>
        [OperationContract]
        byte[] DownloadProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode);
        [OperationContract]
        string DownloadProjectFileVersionStart(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode);
        [OperationContract]
        byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        [OperationContract]
        void DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, out int errorCode);
        [OperationContract]
        void RenameProject(string userToken, string publicProjectID, string newName, out int errorCode);
        [OperationContract]
        void RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName, out int errorCode);
        [OperationContract]
        void DeleteProject(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        void DeleteProjectItem(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        void JoinProject(string userToken, string publicProjectID, out int errorCode);
        /// <summary>
        /// For an S3 add, Begin carries the file name, int CRC and long size and returns a string.
        /// Confirm, which supplies the comment, and Abort identify the upload by projectItemID
        /// rather than by that returned string.
        /// </summary>
        [OperationContract]
        string BeginS3AddProjectFile(string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size, out int errorCode);
        [OperationContract]
        void ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment, out int errorCode);
        [OperationContract]
        void AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        /// <summary>
        /// For an S3 check-in the split is reversed. Begin takes only the item and returns a
        /// string, and Confirm supplies the CRC, the long size and the comment.
        /// </summary>
        [OperationContract]
        string BeginS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        void ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment, out int errorCode);
        [OperationContract]
        void AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        /// <summary>
        /// The S3 download calls return a string instead of the byte[] that the other download
        /// operations return.
        /// </summary>
        [OperationContract]
        string DownloadS3ProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        string DownloadS3ProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode);
        [OperationContract]
        int RestoreProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode);
        [OperationContract]
        string GetProjectsJoined(string userToken, out int errorCode);
        [OperationContract]
        string GetProjectItemHistory(string userToken, string publicProjectID, int projectItemID, out int errorCode);
        [OperationContract]
        void LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID, out int errorCode);
        [OperationContract]
        string GetProjectSessions(string userToken, string publicProjectID, out int errorCode);
        /// <summary>
        /// Takes a project item and a publicSessionID and returns a string. LinkSessionToProject
        /// and GetProjectSessions relate the same two kinds of ID.
        /// </summary>
        [OperationContract]
        string CheckoutProjectFileToSession(string userToken, string publicProjectID, int projectItemID, string publicSessionID, out int errorCode);
        [OperationContract]
        string DownloadS3SessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode);
        [OperationContract]
        int GetProjectItemIDFromPath(string userToken, string publicProjectID, string projectItemPath, out int errorCode);
        [OperationContract]
        string GetProjectGroups(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        string GetProjectUserPrivileges(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        string GetProjectPermissions(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        void UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting, out int errorCode);
        [OperationContract]
        void UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting, out int errorCode);
        [OperationContract]
        void UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting, out int errorCode);
        /// <summary>
        /// A session document S3 upload takes a long size and an int CRC at Begin. Confirm and
        /// Abort identify it by documentID.
        /// </summary>
        [OperationContract]
        string BeginS3AddSessionDocument(string userToken, string publicSessionID, string fileName, string source, long size, int crc, out int errorCode);
        [OperationContract]
        void ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode);
        [OperationContract]
        void AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode);
        [OperationContract]
        string GetProjectMembers(string userToken, string publicProjectID, out int errorCode);
        /// <summary>
        /// Sets one user's access to a project by email, with status as a plain int.
        /// </summary>
        [OperationContract]
        void UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status, out int errorCode);
        [OperationContract]
        string GetProjectUserAccessSettings(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        void UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications, out int errorCode);
        /// <summary>
        /// The existence checks return a bool and still fill errorCode, so a caller has two outputs
        /// to read.
        /// </summary>
        [OperationContract]
        bool ProjectExists(string userToken, string publicProjectID, out int errorCode);
        [OperationContract]
        bool SessionExists(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        string CleansePublicID(string userToken, string publicID, out int errorCode);
        [OperationContract]
        void InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage, out int errorCode);
        /// <summary>
        /// InviteToSession takes all addresses in a single emailList string, whereas
        /// InviteToProject takes one inviteeEmail per call.
        /// </summary>
        [OperationContract]
        void InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage, out int errorCode);
        /// <summary>
        /// With AsyncPattern set, WCF pairs this Begin method with EndCopyProjectFile as one
        /// operation named CopyProjectFile. The End method carries no attribute of its own, and its
        /// return value and out errorCode form the reply. WCF needs the IAsyncResult to be the End
        /// method's last parameter, and the AsyncCallback and state object to be Begin's last two.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCopyProjectFile(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName, AsyncCallback asyncCallback, object asyncState);
        int EndCopyProjectFile(out int errorCode, IAsyncResult asyncResult);
        /// <summary>
        /// Moves an item and everything under it to destinationFolderID and gives it newItemName.
        /// </summary>
        [OperationContract]
        void MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName, out int errorCode);
        [OperationContract]
        string GetDocument3DViews(string userToken, string publicSessionID, int documentID, out int errorCode);
        /// <summary>
        /// 3D views are listed per document, or per annotation through annotationXRef. Upload3DView
        /// takes the document, annotationXRef, page index and view name, and returns an int view ID
        /// that Download3DView and the download calls take.
        /// </summary>
        [OperationContract]
        string GetDocumentAnnotation3DViews(string userToken, string publicSessionID, int documentID, int annotationXRef, out int errorCode);
        [OperationContract]
        int Upload3DView(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob, out int errorCode);
        [OperationContract]
        byte[] Download3DView(string userToken, string publicSessionID, int viewID, out int errorCode);
        /// <summary>
        /// Unlike the markup chunk calls, every 3D view Chunk, Finalize and Cancel call also
        /// carries the token and publicSessionID alongside the upload key.
        /// </summary>
        [OperationContract]
        string Upload3DViewStart(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, out int errorCode);
        [OperationContract]
        void Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey, out int errorCode);
        [OperationContract]
        int Upload3DViewFinalize(string userToken, string publicSessionID, string uploadKey, out int errorCode);
        [OperationContract]
        void Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey, out int errorCode);
        [OperationContract]
        string Download3DViewStart(string userToken, string publicSessionID, int viewID, out int errorCode);
        [OperationContract]
        byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode);
        [OperationContract]
        void Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey, out int errorCode);
        [OperationContract]
        string GetAccountInfo(string userToken, out int errorCode);
        /// <summary>
        /// Takes the code to translate as errorCodeToTranslate and still returns its own errorCode,
        /// so the two values are separate.
        /// </summary>
        [OperationContract]
        string GetErrorMessage(string userToken, int errorCodeToTranslate, out int errorCode);
        [OperationContract]
        void FinalizeRollback(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        void LostPassword(string userEmail, out int errorCode);
        [OperationContract]
        void ChangePassword(string userEmail, string passwordOld, string passwordNew, out int errorCode);
        [OperationContract]
        void UpdateAccount(string userToken, string defaultName, bool showEmail, out int errorCode);
        [OperationContract]
        void CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language, out int errorCode);
        /// <summary>
        /// CreateSession takes its notification and restriction settings as ints, while
        /// UpdateSession takes them as nullable bools and a nullable v1Permissions, so the contract
        /// lets each one be sent as null. Both return SessionData.
        /// </summary>
        [OperationContract]
        SessionData CreateSession(string userToken, string sessionName, int emailNotifications, int restrictAttendees, int sessionVersion, int? sessionPermissions, out int errorCode);
        [OperationContract]
        SessionData UpdateSession(string userToken, string publicSessionID, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions, out int errorCode);
        [OperationContract]
        void ExitSession(string userToken, string publicSessionID, out int errorCode);
        /// <summary>
        /// Names the attendee by email and by a nullable user ID, so a request can carry either or
        /// both.
        /// </summary>
        [OperationContract]
        void UpdateAttendeeAccess(string userToken, string publicSessionID, string attendeeEmail, int? attendeeUserID, int attendeeAccess, out int errorCode);
        [OperationContract]
        void FinalizeSession(string userToken, string publicSessionID, out int errorCode);
        [OperationContract]
        void SetStatus(string userToken, string publicSessionID, string statusMessage, out int errorCode);
        /// <summary>
        /// chatType is an enum, so the serializer on each side must know every value it receives.
        /// DocumentID is a string here, although documentID is an int elsewhere in this contract.
        /// </summary>
        [OperationContract]
        void Chat(string userToken, string publicSessionID, CCommands.ChatTypeEnum chatType, string chatMessage, string DocumentID, string PagePosition, string ThreeDPosition, int[] markupIDs, out int errorCode);
        [OperationContract]
        void FollowMe(string userToken, string publicSessionID, out int errorCode);
        /// <summary>
        /// The share link operations carry their inputs in a single request object each and have no
        /// separate userToken parameter. Adding fields to those request types keeps these
        /// signatures unchanged.
        /// </summary>
        [OperationContract]
        ShareLinkResponse CreateShareLink(CreateShareLinkRequest requst, out int errorCode);
        [OperationContract]
        List<ShareLinkResponse> GetShareLinks(GetShareLinksRequests request, out int errorCode);
        [OperationContract]
        PublicShareLinkResponse GetShareLinkPublic(GetShareLinkPublicRequest request, out int errorCode);
        [OperationContract]
        ShareLinkResponse UpdateShareLink(UpdateShareLinkRequest request, out int errorCode);
    }
}
