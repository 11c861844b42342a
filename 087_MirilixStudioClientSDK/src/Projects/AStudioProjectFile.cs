/*
 * Represents one file of a studio project on the client. Derived classes implement checkin,
 * checkout, transfer and revision operations, and this base supplies the shared helpers. Info
 * holds the server-side metadata and feeds path lookup through PathProvider, CRC checks through
 * CrcCalculator, and the status exposed as FileState. Local copies move between the working copy
 * and the backup, deleted and conflict-recovery paths by deleting and then copying, and each copy
 * is left read-only. Server calls need Connection and throw NotSupportedException without it;
 * TryUpdateLocalInfoFromServer replaces Info and UndoLogic resets its status.
 */
using System;
using System.IO;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Properties;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public abstract class AStudioProjectFile : IStudioProjectFile
	{
		ICrcCalculator _crcCalculator;

		IProjectItemPathProvider _pathProvider;

		protected AStudioProjectFile(IStudioProject project,
			                  IStudioProjectConnection connection,
			                  StudioProjectFileInfo fileInfo)
		{
			Project = project ?? throw new ArgumentNullException("project");
			Info = fileInfo ?? throw new ArgumentNullException("fileInfo");
			Connection = connection;
			ProjectCopiesDirectory = ".projectCopies";
		}

		/// <summary>
		/// On first read this is taken from the project's hierarchical provider. The setter only
		/// works while nothing is stored, so a custom provider must be assigned before anything
		/// reads PathProvider.
		/// </summary>
		public IProjectItemPathProvider PathProvider
		{
			get
			{
				if(_pathProvider == null)
				{
					_pathProvider = Project.PathsProvider.HierarchicalPathProvider;
				}

				return _pathProvider;
			}
			set
			{
				if(_pathProvider == null)
				{
					_pathProvider = value;
				}
			}
		}

		/// <summary>
		/// Created lazily as the default CrcCalculator, with the same set-once rule as
		/// PathProvider: an assignment after the first read is ignored.
		/// </summary>
		public ICrcCalculator CrcCalculator
		{
			get
			{
				if(_crcCalculator == null)
				{
					_crcCalculator = new CrcCalculator();
				}

				return _crcCalculator;
			}

			set
			{
				if(_crcCalculator == null)
				{
					_crcCalculator = value;
				}
			}
		}

		/// <summary>
		/// This is a view onto Info.Status, so replacing Info changes what it returns.
		/// </summary>
		public ProjectFileState FileState
		{
			get { return Info.Status; }
			set { Info.Status = value; }
		}

		public StorageLocationType StorageLocation { get; set; }

		public string ProjectCopiesDirectory { get; set; }

		public bool IsSet
		{
			get
			{
				// A null name is treated as empty and gives false. The extension is lowercased
				// before comparing, so "Plan.BEX" gives ".bex" and true.
				var correctedName = Info.Name ?? string.Empty;
				return Path.GetExtension(correctedName).ToLower() == ".bex";
			}
		}

		public IStudioProject Project { get; }

		public StudioProjectFileInfo Info { get; set; }

		public event EventHandler InfoChanged;

        public IStudioProjectConnection Connection { get; set; }

		public abstract Task<bool> CheckCRC(StudioCRC crc);
		
		/// <summary>
		/// Compares against the server-side Info.CRC. The default calculator rewinds the stream to
		/// position 0 before and after hashing, so the stream must be seekable.
		/// </summary>
		public async Task<bool> CheckCRC(Stream data)
		{
			StudioCRC localCRC = await CrcCalculator.Calculate(data);
			return Info.CRC.Equals(localCRC);
		}

		public bool CheckCRCNonAsync(Stream pData)
		{
			var localCRC = CrcCalculator.CalculateNonAsync(pData);
			return Info.CRC.Equals(localCRC);
		}

		/// <summary>
		/// Compares with the CRC passed in, not Info.CRC. A missing file gives false; other IO
		/// errors still propagate.
		/// </summary>
		public bool CheckCRCNonAsync(StudioCRC crc, string pLocalPath)
		{
			try
			{
				var localCRC = CrcCalculator.CalculateNonAsync(pLocalPath);
				return crc.Equals(localCRC);
			}
			catch(FileNotFoundException ex)
			{
				return false;
			}
		}

		public abstract Task<bool> Checkin(bool isMajorRevision,
			                        Stream workingCopyStream,
			                        CommentDto comment,
			                        CancellationToken cancelToken,
			                        TimeSpan timeout,
			                        EventHandler<TransferEventArgs> progressHandler = null);

		public abstract Task Checkin(bool isMajorRevision,
			                  CommentDto comment,
			                  CancellationToken cancelToken,
			                  TimeSpan timeout,
			                  EventHandler<TransferEventArgs> progressHandler = null);

		public abstract Task<IStudioProjectFile> Checkout(bool saveProjectCopy);

		public abstract Task<IStudioProjectFile> CheckoutOffline();

		public abstract Task CheckoutToSession(StudioSession session);

		public abstract Task CheckoutToSession(string pSessionId);

		public abstract Task<StudioProjectFileInfo> Copy();

		public abstract Task DiscardChanges();

		public abstract Task<bool> Download(Stream stream,
			                                CancellationToken cancelToken,
			                                TimeSpan timeout,
			                                EventHandler<TransferEventArgs> progressHandler = null);

		public abstract Task<bool> DownloadVersion(Stream stream,
			                                CancellationToken cancelToken,
			                                TimeSpan timeout,
			                                int version,
			                                StudioCRC crc,
			                                EventHandler<TransferEventArgs> progressHandler = null);

		public abstract Task<string> GetProjectCopyPath();

		public abstract Task<string> GetWorkingCopyPath();

		public abstract Task<string> GetProjectBackupPath();

		/// <summary>
		/// These synchronous path helpers pass Project.UserId and the current Info to PathProvider,
		/// so the paths follow whatever Info holds at call time.
		/// </summary>
		public string GetProjectCopyPathNonAsync()
		{
			return PathProvider.GetProjectCopyPathForNonAsync(Project.UserId, Info);
		}

		public string GetWorkingCopyPathNonAsync()
		{
			return PathProvider.GetWorkingCopyPathForNonAsync(Project.UserId, Info);
		}

		public string GetDeletedCopyPath()
		{
			return PathProvider.GetDeletedCopyPath(Project.UserId, Info);
		}

		public string GetConflictRecoveryFilePath()
		{
			return PathProvider.GetConflictRecoveryFilePath(Project.UserId, Info);
		}

		/// <summary>
		/// True only when both the working copy and the backup exist and the working copy was
		/// written later. For example, a working copy written at 10:05 against a backup from 10:00
		/// gives true; equal times give false.
		/// </summary>
		public async Task<bool> FileHasBeenSavedLocally()
		{
			string localPath = await GetWorkingCopyPath();
			string projectCopyPath = await GetProjectBackupPath();
			var fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
			var localFile = fileSourceFactory.Create(localPath);
			var copyFile = fileSourceFactory.Create(projectCopyPath);
			if(!localFile.FileExists() || !copyFile.FileExists())
			{
				return false;
			}

			return localFile.GetLastWriteTime() > copyFile.GetLastWriteTime();
		}

		/// <summary>
		/// Replaces the backup with a fresh copy of the working copy. The old backup is set to
		/// Normal first because it is kept read-only and the delete must succeed. It is removed
		/// even when no working copy exists.
		/// </summary>
		public async Task BackupWorkingCopy()
		{
			var projectCopy = await GetProjectBackupPath();
			string path = await GetWorkingCopyPath();
		    var fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
		    var origFile = fileFactory.Create(path);
		    var projectFile = fileFactory.Create(projectCopy);
            if (projectFile.FileExists())
			{
				projectFile.SetAttributes(BBFileAttributes.Normal);
				projectFile.DeleteFile();
			}

			if(origFile.FileExists())
			{
				// After the copy, the backup is locked read-only and the working copy is made
				// writable for editing.
				origFile.CopyFile(projectFile, false);
				projectFile.SetAttributes(BBFileAttributes.Readonly);
				origFile.SetAttributes(BBFileAttributes.Normal);
			}
		}

        /// <summary>
        /// These files arent checked in or back, but just in case the user still wants a copy of the file
        /// This is useful for restoring the file to the server at a later date
        /// </summary>
        public void BackupDeletedCopy()
        {
            var projectCopy = GetDeletedCopyPath();
            var path = GetWorkingCopyPathNonAsync();
            var fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            var origFile = fileFactory.Create(path);
            var deletedFile = fileFactory.Create(projectCopy);
            // Unlike BackupWorkingCopy, an existing deleted copy is left untouched when there is
            // no working copy to save.
            if (origFile.FileExists())
            {
                if (deletedFile.FileExists())
                {
                    deletedFile.SetAttributes(BBFileAttributes.Normal);
                    deletedFile.DeleteFile();
                }

                origFile.CopyFile(deletedFile, false);
                deletedFile.SetAttributes(BBFileAttributes.Readonly);
            }
        }

        public abstract Task Move(StudioProjectItemId destFolderId);

	    public abstract Task Rename(string name, bool renameCachedCopy);

        /// <summary>
        /// Same pattern as BackupDeletedCopy, aimed at the conflict-recovery path: the file is
        /// overwritten only when a working copy exists, and the result is read-only.
        /// </summary>
        public void BackupToConflictRecovery()
        {
            var conflictFile = GetConflictRecoveryFilePath();
            var path = GetWorkingCopyPathNonAsync();
            var fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            var origFile = fileSourceFactory.Create(path);
            var crFile = fileSourceFactory.Create(conflictFile);
            if (origFile.FileExists())
            {
                if (crFile.FileExists())
                {
                    crFile.SetAttributes(BBFileAttributes.Normal);
                    crFile.DeleteFile();
                }

                origFile.CopyFile(crFile, false);
                crFile.SetAttributes(BBFileAttributes.Readonly);
            }
        }

        public abstract Task SaveLocalCopy(Stream stream);

		public abstract Task<bool> Upload(Stream stream,
			                       CommentDto comment,
			                       CancellationToken cancellationToken,
			                       TimeSpan timeout,
			                       EventHandler<TransferEventArgs> progressHandler = null);

		public abstract Task UpdateServerCopy();

		public abstract Task<bool> IsDownloadRequired();

		public abstract Task<HistoryIDResponseDto> RestoreVersion(int revisionID);

		public abstract Task UndoCheckout(bool pNoFileTransition = true);

		public abstract Task RevokeCheckout();

		/// <summary>
		/// The handler is copied to a local first, so a subscriber removed between the null check
		/// and the call cannot cause a null invocation.
		/// </summary>
		protected virtual void OnInfoChanged(EventArgs pEventArgs)
		{
			var handler = InfoChanged;
			if(handler != null)
			{
				handler(this, pEventArgs);
			}
		}

		/// <summary>
		/// Returns false and leaves Info unchanged when the server returns nothing. Otherwise Info
		/// is replaced by a new object built from the server item. InfoChanged is not raised.
		/// </summary>
		public async Task<bool> TryUpdateLocalInfoFromServer()
		{
			if(Connection == null)
			{
				throw new NotSupportedException("connection cannot be null");
			}

			var infoResponse = await Connection.GetProjectItemInfo(Info.Id);
			// LocalPath is captured before the replacement and copied onto the new Info, because
			// the new object is built only from the server item and the project and user ids.
			var localPath = Info.LocalPath;
			if(infoResponse != null)
			{
				Info=new StudioProjectFileInfo(Project.Info.Id, Project.UserId, infoResponse.Item);
				Info.LocalPath = localPath;
			}

			return infoResponse != null;
		}

		/// <summary>
		/// The reverse of BackupWorkingCopy. The working copy is deleted after its read-only flag
		/// is cleared, then restored from the backup if one exists and left read-only. With no
		/// backup, the working copy is simply gone.
		/// </summary>
		protected async Task ResetWorkingCopyFromProjectCopy()
		{
			var projectCopy = await GetProjectBackupPath();
			string path = await GetWorkingCopyPath();
		    var fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
		    var workingFile = fileFactory.Create(path);
		    var projectFile = fileFactory.Create(projectCopy);
		    if (workingFile.FileExists())
			{
				workingFile.SetAttributes(BBFileAttributes.Normal);
				workingFile.DeleteFile();
			}

			if(projectFile.FileExists())
			{
				projectFile.CopyFile(workingFile, false);
				workingFile.SetAttributes(BBFileAttributes.Readonly);
			}
		}

		/// <summary>
		/// The server undo runs first. Only if it completes without throwing are the local status,
		/// the file repository and the pending changes updated. InfoChanged is raised last, so
		/// listeners see the final state.
		/// </summary>
		protected async Task UndoLogic()
		{
			if(Connection == null)
			{
				throw new NotSupportedException("connection cannot be null");
			}

			await Connection.UndoCheckoutProjectFile(Info.Id);
			Info.Status = ProjectFileState.Available;
			Project.FileRepository.AddOrUpdate(this);
			Project.PendingChanges.RemoveById(Info.Id.Value);
			OnInfoChanged(new EventArgs());
		}

		/// <summary>
		/// Returns false without transferring when CheckDownloadRequirements reports that no
		/// download is needed, or when cancellation is already requested. Otherwise the transfer
		/// route is chosen by Info.StorageLocation, compared in lowercase.
		/// </summary>
		protected async Task<bool> DownloadFile(Stream stream,
			                                    CancellationToken cancellationToken,
			                                    TimeSpan timeout,
			                                    EventHandler<TransferEventArgs> progressHandler = null)
		{
			if(Connection == null)
			{
				throw new NotSupportedException("connection cannot be null");
			}

			var isDownloaded = await CheckDownloadRequirements(stream, cancellationToken);
			if(isDownloaded)
			{
				return false;
			}

			if(cancellationToken.IsCancellationRequested)
			{
				return false;
			}

			switch(Info.StorageLocation.ToLower())
			{
				// The S3 route first stores fresh credentials on Info.S3TransferInfo, which
				// DownloadS3ProjectFile then receives as part of Info.
				case "s3":
					Info.S3TransferInfo =
						await GetS3DownloadToken();
					if(Info.S3TransferInfo!=null)
					{
						var result =
							await Connection.DownloadS3ProjectFile(Info,
							                                       cancellationToken,
							                                       stream,
							                                       timeout,
							                                       progressHandler);
						return result;

					}

					break;
				// The database route also needs the project id, which is passed alongside Info.
				case "db":
					return await Connection.DownloadStudioDBProjectFile(Project.Info.Id,
						Info,
						cancellationToken,
						stream,
						timeout,
						progressHandler);
			    // Any other storage location gives false with no transfer.
			    default:
			        return false;
			}
            return false;
        }

		/// <summary>
		/// True means the transfer can be skipped, because it inverts the derived DownloadRequired.
		/// Before that it throws on a null or non-writable stream, and throws
		/// NotSupportedInOfflineModeException when the project is offline.
		/// </summary>
		protected async Task<bool> CheckDownloadRequirements(Stream stream,
			                                          CancellationToken cancellationToken)
		{
			if(stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if(!stream.CanWrite)
			{
				throw new ArgumentException("The stream must support write operations.",
					"stream");
			}

			if(!Project.Online())
			{
				throw new NotSupportedInOfflineModeException(
					"Cannot download project file while offline.");
			}

			var downloadRequired = await DownloadRequired(stream);
			return !downloadRequired;
		}

		/// <summary>
		/// Runs the same checks, but returns true when the CRC of the stream's current content
		/// equals revisionCrc. With the default calculator the stream must also be readable and
		/// seekable.
		/// </summary>
		protected async Task<bool> CheckDownloadRequirements(Stream stream,
			                                   CancellationToken cancellationToken, StudioCRC revisionCrc)
		{
			if(stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if(!stream.CanWrite)
			{
				throw new ArgumentException("The stream must support write operations.",
					"stream");
			}

			if(!Project.Online())
			{
				throw new NotSupportedInOfflineModeException(
					"Cannot download project file while offline.");
			}

			StudioCRC localCRC = await CrcCalculator.Calculate(stream);
			return localCRC.Equals(revisionCrc);
		}

		protected abstract Task<bool> DownloadRequired(Stream stream);

		/// <summary>
		/// Maps the credentials response into a new transfer info that carries only the access key
		/// and the object, and needs a connection like the other server calls.
		/// </summary>
		protected async Task<ProjectFileS3TransferInfo> GetS3DownloadToken()
		{
			if(Connection == null)
			{
				throw new NotSupportedException("connection cannot be null");
			}

			var response =
				await Connection.GetS3ProjectFileDowloadCredentials(Info.Id);
			return new ProjectFileS3TransferInfo() {
				AccessKey = response.AccessKey,
				S3Object = response.S3Object
			};
		}
	}
}
