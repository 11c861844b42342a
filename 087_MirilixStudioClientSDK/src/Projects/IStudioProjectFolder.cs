/*
 * Declares the contract for a folder in a studio project: loading its contents, optionally
 * recursively, testing for and listing child files and folders, adding and deleting them online or
 * recording them offline, copy, move, rename and paste, and tracking file uploads in Uploads. An
 * upload object comes from CreateUploadFile with a file name, source path and synchronization
 * context, and is then passed to UploadFile, which yields the created project file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IStudioProjectFolder
	{
		IStudioProject Project { get; }

		StudioProjectFolderInfo Info { get; set; }

		IStudioProjectConnection Connection { get; set; }

		event EventHandler InfoChanged;

		Task Copy(string path);
		Task Move(string path);
		Task Paste(string fileName, StudioProjectFileInfo copiedFileInfo, CancellationToken cancelToken, bool copyIfLocal);
		Task Rename(string name);
		Task GetContents(bool recursive = false);
		Task<bool> ContainsFile(IStudioProjectFile file);
		Task<bool> ContainsFolder(IStudioProjectFolder folder);
		void AddFile(IStudioProjectFile projectFile);
		void AddFiles(IEnumerable<IStudioProjectFile> projectFile);

		void AddFolder(IStudioProjectFolder projectFolder);
		/// <summary>
		/// The offline adds take only an id or a path, not a file or folder object.
		/// </summary>
		void AddFileOffline(StudioProjectItemId pFileId);
		void AddFileOffline(string pPath);
		void AddFolderOffline(StudioProjectItemId pFolderId);
		Task DeleteFile(IStudioProjectFile projectFile);
		Task DeleteFolder(IStudioProjectFolder projectFolder);
		void RemoveFile(IStudioProjectFile projectFile);
		/// <summary>
		/// This overload identifies the file by its former path, its id and its parent folder id,
		/// matching the file repository's Remove overload.
		/// </summary>
		void RemoveFile(string oldFilePath, int fileId, int parentFolderId);
		
		void RemoveFolder(IStudioProjectFolder projectFolder);
		void RemoveUpload(IProjectFileUpload upload);
		Task<IStudioProjectFile> AddFile(string fileName, Stream stream, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> pProgressHandler);
		Task<IStudioProjectFolder> AddFolder(string folderName);
		bool IsEmpty();
		IEnumerable<IStudioProjectFile> GetFiles();
		IEnumerable<IStudioProjectFolder> GetFolders();

		List<IProjectFileUpload> Uploads { get; }

		Task Move(StudioProjectItemId pId, MoveProjectSubtreeDto pDto);
		Task Copy(StudioProjectItemId pId, RenameProjectFileDto pDto);
		List<IStudioProjectFile> GetCheckedOutFiles();
		IProjectFileUpload CreateUploadFile(string fileName, string sourcePath, SynchronizationContext synchronizationContext);
		Task<IStudioProjectFile> UploadFile(IProjectFileUpload upload, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout);

	}
}
