/*
 * Declares the contract for one file in a studio project: its info, owning project and connection,
 * CRC checks against a CRC value or a stream, check-in and checkout (online, offline or into a
 * session), uploads and downloads, move, rename and copy, and local paths for the project copy,
 * working copy, backup, deleted copy and conflict recovery file. The CRC checks and the project
 * and working copy paths come in both task-returning and NonAsync forms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IStudioProjectFile
	{
		IStudioProject Project { get; }

		/// <summary>
		/// Gets or sets the info.
		/// </summary>
		/// <value>The info.</value>
		StudioProjectFileInfo Info { get; set; }

		/// <summary>
		/// True if the project file was properly created. False if the properties were uninitialized.
		/// </summary>
		bool IsSet { get; }

		IStudioProjectConnection Connection { get; set; }

		event EventHandler InfoChanged;
	
		/// <summary>
		/// The NonAsync check against a StudioCRC also takes a local path, which the task form of
		/// that check does not.
		/// </summary>
		bool CheckCRCNonAsync(StudioCRC crc, string pLocalPath);
		bool CheckCRCNonAsync(Stream data);
		Task<bool> CheckCRC(StudioCRC crc);
		Task<bool> CheckCRC(Stream data);
		Task Checkin(bool isMajorRevision, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null);
		/// <summary>
		/// Unlike the other Checkin overload, this one takes the working copy as a stream and
		/// yields a success flag; transfer methods take a cancel token, a timeout and an optional
		/// progress handler that defaults to null.
		/// </summary>
		Task<bool> Checkin(bool isMajorRevision, Stream workingCopyStream, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null);
		Task<IStudioProjectFile> Checkout(bool saveProjectCopy);
		Task<IStudioProjectFile> CheckoutOffline();
		Task CheckoutToSession(StudioSession session);
		Task CheckoutToSession(string pSessionId);
		Task<StudioProjectFileInfo> Copy();
		Task DiscardChanges();
		Task<bool> Download(Stream stream, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null);
		/// <summary>
		/// Unlike Download, this takes a version number and a StudioCRC for that version.
		/// </summary>
		Task<bool> DownloadVersion(Stream stream, CancellationToken cancelToken, TimeSpan timeout, int version, StudioCRC crc, EventHandler<TransferEventArgs> progressHandler = null);
		Task<string> GetProjectCopyPath();
		string GetProjectCopyPathNonAsync();
		Task<string> GetWorkingCopyPath();
		string GetWorkingCopyPathNonAsync();
		Task<string> GetProjectBackupPath();
		Task BackupWorkingCopy();
		Task Move(StudioProjectItemId destFolderId);
		Task Rename(string name, bool renameCachedCopy);
		Task SaveLocalCopy(Stream stream);
		Task UndoCheckout(bool pNoFileTransition);
		Task RevokeCheckout();
		Task UpdateServerCopy();
		Task<HistoryIDResponseDto> RestoreVersion(int revisionID);
		Task<bool> Upload(Stream stream, CommentDto comment, CancellationToken cancellationToken, TimeSpan timeout, EventHandler<TransferEventArgs> progressHandler = null);

		Task<bool> FileHasBeenSavedLocally();
		Task<bool> IsDownloadRequired();
		Task<bool> TryUpdateLocalInfoFromServer();
		void BackupDeletedCopy();
		void BackupToConflictRecovery();
		string GetDeletedCopyPath();
		string GetConflictRecoveryFilePath();
	}
}
