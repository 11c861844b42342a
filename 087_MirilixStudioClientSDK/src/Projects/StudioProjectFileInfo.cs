/*
 * Turns a server item response into a client-side snapshot of one project file. The response
 * constructor wraps raw ids into project-scoped ids, derives the file state for a given user, and
 * groups S3 access data into a transfer-info object. The other two constructors set at most the
 * path and leave every other property at its default. All properties stay settable, so other code
 * can update a snapshot in place, for example its status after a checkin.
 */
using System;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.API.Model;
using Mirilix.FeatureFlags.Core;

namespace Mirilix.Studio.Client.SDK.Projects
{
  public class StudioProjectFileInfo
  {
    public StudioProjectFileInfo() { }

    public StudioProjectFileInfo( string destinationPath )
    {
      Path = destinationPath;
    }

    /// <summary>
    /// Both the file id and the parent folder id are scoped by projectId, so the same raw id in two
    /// projects gives two distinct item ids.
    /// </summary>
    public StudioProjectFileInfo( StudioProjectId projectId, StudioUserId userId, ProjectItemResponseDto responseDto )
    {
      var name = responseDto.Name;
      var size = responseDto.Size;
      var crc = new StudioCRC( responseDto.CRC );

      var fileStatus = new ProjectFileStateCalculator();
      // The state comes from the response together with userId, the user this snapshot is built
      // for.
      var state = fileStatus.ComputeFileState( responseDto, userId );
      var projectFileInfoID = new StudioProjectItemId( projectId, responseDto.ID );
      var parentFolderID = new StudioProjectItemId( projectId, responseDto.ParentFolderID );
      // A session id is created only when the response carries a non-empty SessionID, and it takes
      // its endpoint from userId. Otherwise SessionId stays null.
      StudioSessionId sessionID = null;
      if( !String.IsNullOrEmpty( responseDto.SessionID ) )
        sessionID = new StudioSessionId( userId.Endpoint, responseDto.SessionID );
      Id = projectFileInfoID;
      ParentFolderId = parentFolderID;
      CRC = crc;
      Created = responseDto.Created;
      SessionId = sessionID;
      LockOwner = responseDto.LockOwnerEmail;
      SessionOwnerEmail = responseDto.LockOwnerEmail;
      Name = name;
      Size = size;
      Status = state;
      Path = responseDto.Path;
      SessionName = responseDto.SessionName;
      StorageLocation = responseDto.ContentLocation;
      // The transfer-info object is created on every call, even when the response carries no S3
      // data.
      S3TransferInfo = new ProjectFileS3TransferInfo()
      {
        AccessKey = responseDto.AccessKey,
        S3Object = responseDto.S3Object,
        S3TiledObject = responseDto.S3TiledObject
      };
      Permission = responseDto.Permission;
      // RevisionID is nullable in the response, and a missing value becomes 0.
      RevisionID = responseDto.RevisionID.GetValueOrDefault();
      Guid = responseDto.Guid;
      // ScanResult is copied only while the ThreatManagement flag is on in the current flag
      // collection. Otherwise it keeps its default value.
      if ( FeatureFlagsCollection.Current[FeatureFlagDefinition.ThreatManagement] )
      {
        ScanResult = responseDto.ScanResult;
      }
    }

    public StudioProjectItemId Id { get; set; }

    public StudioCRC CRC { get; set; }

    public String Name { get; set; }

    public String Path { get; set; }

    /// <summary>
    /// No constructor here sets LocalPath.
    /// </summary>
    public String LocalPath { get; set; }

    public string StorageLocation { get; set; }

    public long Size { get; set; }

    public DateTime Created { get; set; }

    public String LockOwner { get; set; }

    public String SessionName { get; set; }

    public StudioSessionId SessionId { get; set; }

    public String SessionOwnerEmail { get; set; }

    public ProjectFileS3TransferInfo S3TransferInfo { get; set; }

    public ProjectFileState Status { get; set; }

    public StudioProjectItemId ParentFolderId { get; set; }

    public int? Permission { get; set; }

    public int RevisionID { get; set; }

    public Guid Guid { get; set; }

    public StudioThreatDetectionDto.ScanResult ScanResult { get; set; }
  }
}
