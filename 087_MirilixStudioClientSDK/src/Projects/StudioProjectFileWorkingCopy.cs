/*
 * Implements checkin for a file the user holds as a local working copy. It asks the server whether
 * the file is checked out by this user, then computes CRC and size from the working copy stream.
 * The upload then follows the item's storage location: S3 uses begin, upload and confirm calls,
 * while db uses one combined call. On success the file is marked Available in the project
 * repository and an analytics event is recorded. Checkout returns this same instance, download
 * delegates to the inherited DownloadFile, and undo can reset the working copy from the project
 * copy.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;

  using Mirilix.Studio.API.Client.Model;
  using Mirilix.Studio.API.Model;
  using Mirilix.Core.Utilities.Studio.Log;
  using Mirilix.Core.Utilities.Eventing.Weak;
  using Mirilix.Core.Utilities.Dependencies;

  /// <summary>
  /// Represents a working copy file.
  /// </summary>
  public class StudioProjectFileWorkingCopy : AStudioProjectFile
  {
    private readonly IStudioLogger _logger;

    public StudioProjectFileWorkingCopy( IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo ) : base( project, connection, fileInfo )
    {
      // Logger scoped to this class's subsystem. Its Analytics is used for the checkin events.
      this._logger = project.Logger.GetSubsystemLogger( nameof( StudioProjectFileWorkingCopy ) );
    }

    /// <summary>
    /// Opens the working copy at the provider's path and delegates to the stream overload,
    /// disposing the stream once the upload ends. FileMode.Open throws if the working copy does not
    /// exist.
    /// </summary>
    public override async Task Checkin( bool isMajorRevision, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      if( Connection == null )
        throw new NotSupportedException( "connection cannot be null" );

      if( !Project.Online() )
        throw new NotSupportedInOfflineModeException();

      var workingCopyFile = await PathProvider.GetWorkingCopyPathFor( Connection.UserInfo.Id, Info );
      using( Stream workingCopyStream = new FileStream( workingCopyFile, FileMode.Open ) )
      {
        await Checkin( isMajorRevision, workingCopyStream, comment, cancelToken, timeout, progressHandler );
      }
    }

    public override async Task<bool> Checkin(
      bool isMajorRevision,
      Stream workingCopyStream,
      CommentDto pComment,
      CancellationToken cancelToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      if( Connection == null )
        throw new NotSupportedException( "connection cannot be null" );

      if( !Project.Online() )
        throw new NotSupportedInOfflineModeException();

      // The state is re-read from the server instead of trusting Info.Status, so a checkout lost
      // since the snapshot was taken is caught before upload.
      var itemInfo = await Connection.GetProjectItemInfo( Info.Id );
      var fileStatusCalculator = new ProjectFileStateCalculator();
      var fileStatus = fileStatusCalculator.ComputeFileState( itemInfo.Item, Connection.UserInfo.Id );
      if( fileStatus != ProjectFileState.CheckedOutByMe )
      {
        // Records the rejected checkin before throwing. Project and document ids are hashed before
        // they are sent.
        var parameters = new List<KeyValuePair<String, String>>()
        {
          new KeyValuePair<String,String>( "check_in","not_checked_out_by_me" ),
          new KeyValuePair<string, string>("is_owner", this.Project.Permissions.IsOwner().ToString()),
          new KeyValuePair<String,String>( "storage",this.Info.StorageLocation.ToLower() ),
          new KeyValuePair<String,String>( "proj_id_hash",this._logger.Analytics.Hasher.GetHashedValue( this.Project.Id.Value ) ),
          new KeyValuePair<String,String>( "doc_id_hash",this._logger.Analytics.Hasher.GetHashedValue( this.Info.Id.ToString() ) ),
        };
        this._logger.Analytics.EventTrack( AnalyticsCategory.DocumentModified, parameters );

        throw new ProjectItemCheckedOutException();
      }

      // The stream is rewound before the CRC and again afterwards, because calculating the CRC
      // reads the stream and the upload must start at offset 0.
      workingCopyStream.Position = 0;
      var crc = await CrcCalculator.Calculate( workingCopyStream );
      // Comments longer than 255 characters are cut. For example, a 300-character comment sends
      // only characters 0 to 254.
      var comment = pComment.Comment.Length > 255 ? pComment.Comment.Substring( 0, 255 ) : pComment.Comment;
      var checkinDto = new CheckinProjectItemDto()
      {
        CRC = crc.AsInt,
        Comment = comment,
        IsMajor = isMajorRevision,
        Size = workingCopyStream.Length
      };
      workingCopyStream.Position = 0;

      var isCheckedInDb = false;

      // Storage location is matched case-insensitively.
      switch( Info.StorageLocation.ToLower() )
      {
        case "s3":

          // Begin returns fresh transfer data that is stored into Info for the upload. A failed
          // upload is aborted on the server and then thrown. A successful one is confirmed with
          // the CRC, comment, major flag and size.
          Info.S3TransferInfo = await Connection.CheckinProjectFileBegin( Info.Id );
          var success = await Connection.UploadS3ProjectFileCheckin( Info, workingCopyStream, cancelToken, timeout, progressHandler );

          if( !success )
          {
            await Connection.CheckinProjectFileAbort( Info.Id );
            var errString = $"Failed to upload revision for project item {Info.Id.Value}.";
            Project.Logger.Error( errString );
            throw new FileUploadFailedException( errString );
          }

          await Connection.CheckinProjectFileConfirm( Info.Id, checkinDto );
          break;

        case "db":
          // One call sends the CRC, comment, major flag and stream, and its result decides
          // success.
          isCheckedInDb = await Connection.CheckInStudioDBProjectItem( this.Project.Info.Id, this.Info.Id.Value,
            checkinDto.CRC, checkinDto.Comment, checkinDto.IsMajor, workingCopyStream, progressHandler, cancelToken );
          break;
      }

      // A failed db checkin still stores this instance in the repository but keeps its status,
      // records no analytics and returns false.
      if( Info.StorageLocation.ToLower() == "db" &&
        !isCheckedInDb )
      {
        Project.FileRepository.AddOrUpdate( this );
        return isCheckedInDb;
      }

      // Reached after a successful upload. S3 failures have already thrown above.
      Info.Status = ProjectFileState.Available;
      Project.FileRepository.AddOrUpdate( this );

      // custom_message carries only the comment's length, not its text.
      var uploadParameters = new List<KeyValuePair<String, String>>()
        {
          new KeyValuePair<String,String>( "check_in","completed" ),
          new KeyValuePair<string, string>("is_owner", this.Project.Permissions.IsOwner().ToString()),
          new KeyValuePair<String,String>( "storage",this.Info.StorageLocation.ToLower() ),
          new KeyValuePair<String,String>( "custom_message",comment.Length.ToString() ),
          new KeyValuePair<String,String>( "is_major",isMajorRevision.ToString() ),
          new KeyValuePair<String,String>( "proj_id_hash",this._logger.Analytics.Hasher.GetHashedValue( this.Project.Id.Value ) ),
          new KeyValuePair<String,String>( "doc_id_hash",this._logger.Analytics.Hasher.GetHashedValue( this.Info.Id.ToString() ) ),
        };
      this._logger.Analytics.EventTrack( AnalyticsCategory.DocumentModified, uploadParameters );
      return isCheckedInDb = true;
    }

    public override async Task<IStudioProjectFile> Checkout( bool dispose )
    {
      // Refuses when the status says the file is checked out, by this user or another; otherwise
      // returns this instance unchanged.
      if( FileState == ProjectFileState.CheckedOutByMe || FileState == ProjectFileState.CheckedOut )
        throw new ProjectItemCheckedOutException();

      return await Task.FromResult( this );
    }

    public override Task<IStudioProjectFile> CheckoutOffline()
    {
      throw new StudioException( "The file is already checked out." );
    }

    public override Task DiscardChanges()
    {
      throw new NotImplementedException();
    }

    public override async Task<bool> Download( Stream stream, CancellationToken cancellationToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      // Delegates to the inherited DownloadFile and passes its success flag through.
      var success = await DownloadFile( stream, cancellationToken, timeout, progressHandler );
      return success;
    }

    public override Task<bool> DownloadVersion( Stream stream, CancellationToken cancellationToken, TimeSpan timeout, int version, StudioCRC crc,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override Task UpdateServerCopy()
    {
      throw new NotImplementedException();
    }

    public override Task<StudioProjectFileInfo> Copy()
    {
      throw new NotImplementedException();
    }

    public override Task Move( StudioProjectItemId destFolderId )
    {
      throw new NotImplementedException();
    }

    public override Task Rename( String name, bool renameCachedCopy )
    {
      throw new NotImplementedException();
    }

    public override Task<bool> CheckCRC( StudioCRC crc )
    {
      throw new NotImplementedException();
    }

    public override Task SaveLocalCopy( Stream stream )
    {
      throw new NotImplementedException();
    }

    public override Task CheckoutToSession( Studio.Client.SDK.Sessions.StudioSession session )
    {
      throw new NotImplementedException();
    }

    public override Task CheckoutToSession( String pSessionId )
    {
      throw new NotImplementedException();
    }

    public override async Task<string> GetProjectCopyPath()
    {
      var path = await this.PathProvider.GetProjectCopyPathFor( this.Project.UserId, this.Info );
      return path;
    }

    public override async Task<string> GetWorkingCopyPath()
    {
      return await this.PathProvider.GetWorkingCopyPathFor( this.Project.UserId, this.Info );
    }

    /// <summary>
    /// Unlike the project copy path, this uses the provider's dedicated backup path.
    /// </summary>
    public override async Task<string> GetProjectBackupPath()
    {
      return await this.PathProvider.GetProjectBackupPath( this.Project.UserId, this.Info );
    }

    public override Task<bool> Upload( Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override Task<HistoryIDResponseDto> RestoreVersion( int revisionID )
    {
      throw new StudioException( "Cannot restore a file version of a currently checked out file." );
    }

    protected override Task<bool> DownloadRequired( Stream stream )
    {
      // The stream is not consulted; the answer depends only on whether the working copy exists.
      return IsDownloadRequired();
    }

    public override Task RevokeCheckout()
    {
      throw new NotImplementedException( "Cannot revoke checkout on working file" );
    }

    public override async Task UndoCheckout( bool pNoFileTransition = true )
    {
      // UndoLogic runs first. With pNoFileTransition true, the default, the working copy is then
      // reset from the project copy; false skips the reset.
      await UndoLogic();
      if( pNoFileTransition )
        await ResetWorkingCopyFromProjectCopy();
    }

    public override async Task<bool> IsDownloadRequired()
    {
      var localFile = await GetWorkingCopyPath();

      // A download is required exactly when no file exists at the resolved working copy path.
      return !File.Exists( localFile );
    }
  }
}
