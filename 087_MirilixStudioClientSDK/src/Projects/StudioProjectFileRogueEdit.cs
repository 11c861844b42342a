/*
 * Handles a project file through its local copies. It checks a CRC against the project copy,
 * checks the file out on the server and turns the refreshed server info into a working copy from
 * the project, and discards local changes. Discarding takes one of two paths. If the file is no
 * longer in the repository, its local copies are deleted. Otherwise the working copy is restored
 * from the backup path. All local paths come from the inherited PathProvider, keyed by the user
 * and this file's Info.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;

  using Mirilix.Studio.API.Client.Model;
  using Mirilix.Studio.API.Model;
  using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;

  /// <summary>
  /// Represents an item belonging to a project.
  /// </summary>
  public class StudioProjectFileRogueEdit : AStudioProjectFile
  {
    public StudioProjectFileRogueEdit( IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo ) : base( project, connection, fileInfo )
    {
    }

    /// <summary>
    /// Calculates the CRC of the project copy and compares it with the given one. A missing local
    /// file counts as a mismatch rather than an error.
    /// </summary>
    public override async Task<bool> CheckCRC( StudioCRC crc )
    {
      try
      {
        var localFile = await PathProvider.GetProjectCopyPathFor( Connection.UserInfo.Id, Info );
        var fileCRC = await this.CrcCalculator.Calculate( localFile );
        return crc.Equals( fileCRC );
      }
      catch( FileNotFoundException )
      {
        return false;
      }
    }

    public override Task<bool> Checkin(
      bool isMajorRevision,
      Stream workingCopyStream,
      CommentDto comment,
      CancellationToken cancelToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override Task Checkin( bool isMajorRevision, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override async Task<IStudioProjectFile> Checkout( bool ignoreThis )
    {
      // The guards run in order (offline, checked out, in session, no connection), and each throws
      // its own exception before any server call.
      if( !Project.Online() )
        throw new NotSupportedInOfflineModeException();
      if( FileState == ProjectFileState.CheckedOut )
        throw new ProjectItemCheckedOutException();

      if( FileState == ProjectFileState.InSession )
        throw new ProjectItemLockedException();

      if( Connection == null )
        throw new Exception( "connection cannot be null" );

      try
      {
        await this.Connection.CheckoutProjectFile( this.Info.Id );
      }
      catch( StudioException e )
      {
        // The server error is logged with its stack trace, then replaced by an exception built
        // from its error code.
        Project.Logger.Error( e.Message );
        Project.Logger.Error( e.StackTrace );
        var exceptionFactory = new StudioExceptionFactory();
        throw exceptionFactory.GetStudioException( e.ErrorCode );
      }

      // Item info is fetched again after checkout so the new snapshot reflects the checked-out
      // state. The project then supplies the working copy for that snapshot.
      var result = await Connection.GetProjectItemInfo( Info.Id );

      var fileInfo = new StudioProjectFileInfo( Project.Info.Id, Connection.UserInfo.Id, result.Item );
      var workingCopyFile = await Project.GetWorkingCopy( fileInfo );
      return workingCopyFile;
    }

    public override Task<IStudioProjectFile> CheckoutOffline()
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

    public override Task<StudioProjectFileInfo> Copy()
    {
      throw new NotImplementedException();
    }

    public override async Task DiscardChanges()
    {
      var workingCopyFilePath = await this.GetWorkingCopyPath();

      // Branches on whether the repository still holds this file's id.
      if( Project.FileRepository.GetById( new StudioProjectItemId( Project.Id, Info.Id.Value ) ) == null )
      {
        // For a file no longer in the repository, the deleted copy is removed. Its folder is then
        // removed too, but only if the folder is named after the item id. A non-recursive
        // Directory.Delete throws if that folder is not empty.
        var localPath =this.GetDeletedCopyPath();
        if( File.Exists( localPath ) )
        {
          // Read-only is cleared first, because File.Delete throws on a read-only file.
          File.SetAttributes( localPath, FileAttributes.Normal );
          File.Delete( localPath );
          var directoryInfo = new DirectoryInfo( Path.GetDirectoryName( localPath ) );
          if( directoryInfo.Name == this.Info.Id.Value.ToString() )
          {
            Directory.Delete( Path.GetDirectoryName( localPath ), false );
          }
        }

        // The working copy is deleted only when no repository entry holds this path.
        if( Project.FileRepository.GetByPath( Info.Path ) == null )
        {
          if( File.Exists( workingCopyFilePath ) )
          {
            File.SetAttributes( workingCopyFilePath, FileAttributes.Normal );
            File.Delete( workingCopyFilePath );
          }
        }
      }
      else
      {
        // For a file still in the repository, the working copy is replaced by the backup copy.
        // Nothing changes when no backup exists.
        var localPath = await this.GetProjectBackupPath();

        if( File.Exists( localPath ) )
        {
          if( File.Exists( workingCopyFilePath ) )
          {
            File.SetAttributes( workingCopyFilePath, FileAttributes.Normal );
            File.Delete( workingCopyFilePath );
          }

          if( !File.Exists( localPath ) )
          {
            return;
          }

          using( var sourceStream = new FileStream( localPath, FileMode.Open, FileAccess.Read ) )
          using( var destinationStream = new FileStream( workingCopyFilePath, FileMode.OpenOrCreate ) )
          {
            await sourceStream.CopyToAsync( destinationStream );
          }
          // The restored working copy is left read-only.
          File.SetAttributes( workingCopyFilePath, FileAttributes.ReadOnly );
        }
      }
    }

    public override Task<bool> Download( Stream stream, CancellationToken cancelToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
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

    public override Task SaveLocalCopy( Stream stream )
    {
      throw new NotImplementedException();
    }

    public override Task<bool> Upload( Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override Task UndoCheckout( bool pNoFileTransition = true )
    {
      throw new NotImplementedException();
    }

    public override Task UpdateServerCopy()
    {
      throw new NotImplementedException();
    }

    protected override Task<bool> DownloadRequired( Stream stream )
    {
      throw new NotImplementedException();
    }

    public override Task<bool> DownloadVersion( Stream stream, CancellationToken cancelToken, TimeSpan timeout, int version, StudioCRC crc,
      EventHandler<TransferEventArgs> progressHandler = null )
    {
      throw new NotImplementedException();
    }

    public override async Task<string> GetProjectCopyPath()
    {
      return await this.PathProvider.GetProjectCopyPathFor( Project.UserId, this.Info );
    }

    public override async Task<string> GetWorkingCopyPath()
    {
      return await this.PathProvider.GetWorkingCopyPathFor( Project.UserId, this.Info );
    }

    public override Task<bool> IsDownloadRequired()
    {
      throw new NotImplementedException();
    }

    public override Task<HistoryIDResponseDto> RestoreVersion( int revisionID )
    {
      throw new NotImplementedException();
    }

    public override Task RevokeCheckout()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Resolves to the same project-copy path as GetProjectCopyPath, so DiscardChanges restores the
    /// working copy from the project copy.
    /// </summary>
    public override async Task<string> GetProjectBackupPath()
    {
      return await this.PathProvider.GetProjectCopyPathFor(this.Project.UserId, this.Info);
    }
  }
}
