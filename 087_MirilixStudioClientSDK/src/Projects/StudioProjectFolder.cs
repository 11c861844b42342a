using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// A folder of a joined project. It keeps the ids (or, for files added offline, the paths) of its
	/// children; the children themselves stand in the project's file and folder repositories. Changes
	/// go to the server through the connection first and are mirrored in the repositories after.
	/// </summary>
	public class StudioProjectFolder : IStudioProjectFolder
	{
		private readonly HashSet<StudioProjectItemId> _folderIds = new HashSet<StudioProjectItemId>();
		private readonly HashSet<StudioProjectItemId> _fileIds = new HashSet<StudioProjectItemId>();
		private readonly HashSet<string> _filePaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private StudioProjectFolderInfo _info;

		public StudioProjectFolder(StudioProjectFolderInfo folderInfo, IStudioProject project, IStudioProjectConnection connection)
		{
			_info = folderInfo ?? throw new ArgumentNullException(nameof(folderInfo));
			Project = project ?? throw new ArgumentNullException(nameof(project));
			Connection = connection;
		}

		public IStudioProject Project { get; }

		public StudioProjectFolderInfo Info
		{
			get => _info;
			set
			{
				_info = value;
				InfoChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public IStudioProjectConnection Connection { get; set; }

		public event EventHandler InfoChanged;

		public List<IProjectFileUpload> Uploads { get; } = new List<IProjectFileUpload>();

		private IStudioProjectConnection OnlineConnection
		{
			get
			{
				if (Connection == null)
				{
					throw new NotSupportedException("connection cannot be null");
				}
				return Connection;
			}
		}

		private string ChildPath(string name)
		{
			return (Info.Path ?? string.Empty).TrimEnd('/') + "/" + name;
		}

		/// <summary>
		/// Copies this folder into the project folder at the given project path.
		/// </summary>
		public Task Copy(string path)
		{
			var destination = Project.FolderRepository.GetByPath(path) ?? throw new DirectoryNotFoundException(path);
			return Copy(Info.Id, new RenameProjectFileDto { DestinationFolderID = destination.Info.Id.Value, NewFileName = Info.Name });
		}

		/// <summary>
		/// Moves this folder into the project folder at the given project path.
		/// </summary>
		public Task Move(string path)
		{
			var destination = Project.FolderRepository.GetByPath(path) ?? throw new DirectoryNotFoundException(path);
			return Move(Info.Id, new MoveProjectSubtreeDto { DestinationFolderID = destination.Info.Id.Value, NewItemName = Info.Name });
		}

		public async Task Move(StudioProjectItemId pId, MoveProjectSubtreeDto pDto)
		{
			await OnlineConnection.MoveProjectItem(pId, pDto);
			await Project.UpdateCache();
		}

		public async Task Copy(StudioProjectItemId pId, RenameProjectFileDto pDto)
		{
			await OnlineConnection.CopyProjectItem(pId, pDto);
			await Project.UpdateCache();
		}

		/// <summary>
		/// Copies a project file into this folder under fileName and adds the copy.
		/// </summary>
		public async Task Paste(string fileName, StudioProjectFileInfo copiedFileInfo, CancellationToken cancelToken, bool copyIfLocal)
		{
			var copyId = await OnlineConnection.CopyProjectItem(copiedFileInfo.Id, new RenameProjectFileDto { DestinationFolderID = Info.Id.Value, NewFileName = fileName });
			cancelToken.ThrowIfCancellationRequested();
			var itemInfo = await Connection.GetProjectItemInfo(copyId);
			var copy = Project.ProjectItemFactory.GetProjectCopy(Project, Connection, new StudioProjectFileInfo(Project.Info.Id, Connection.UserInfo.Id, itemInfo.Item));
			AddFile(copy);
		}

		public async Task Rename(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentNullException(nameof(name));
			}

			await OnlineConnection.RenameProjectItem(Info.Id, new NameChangeDto { newName = name });
			var oldPath = Info.Path;
			var parentPath = oldPath == null || oldPath.LastIndexOf('/') < 0 ? string.Empty : oldPath.Substring(0, oldPath.LastIndexOf('/'));
			Info.Name = name;
			Info.Path = parentPath + "/" + name;
			Project.FolderRepository.AddOrUpdate(this, oldPath);
			InfoChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Reads the folder's children from the server; with recursive set, the whole subtree.
		/// </summary>
		public async Task GetContents(bool recursive = false)
		{
			var contents = await OnlineConnection.GetFolderContents(Info.Id, recursive);
			AddContents(this, contents, recursive);
		}

		private void AddContents(IStudioProjectFolder folder, ProjectFolderResponseDto contents, bool recursive)
		{
			var projectId = Project.Info.Id;
			var files = (contents.ProjectFiles ?? new List<ProjectItemResponseDto>())
				.Select(dto => Project.ProjectItemFactory.GetProjectCopy(Project, Connection, new StudioProjectFileInfo(projectId, Connection.UserInfo.Id, dto)))
				.ToList();
			folder.AddFiles(files);

			foreach (var folderDto in contents.ProjectFolders ?? new List<ProjectFolderResponseDto>())
			{
				var subFolder = Project.ProjectItemFactory.GetProjectFolder(Project, Connection, new StudioProjectFolderInfo(projectId, folder.Info, folderDto));
				folder.AddFolder(subFolder);
				if (recursive)
				{
					AddContents(subFolder, folderDto, true);
				}
			}
		}

		public Task<bool> ContainsFile(IStudioProjectFile file)
		{
			return Task.FromResult(_fileIds.Contains(file.Info.Id) || _filePaths.Contains(file.Info.Path));
		}

		public Task<bool> ContainsFolder(IStudioProjectFolder folder)
		{
			return Task.FromResult(_folderIds.Contains(folder.Info.Id));
		}

		public void AddFile(IStudioProjectFile projectFile)
		{
			_fileIds.Add(projectFile.Info.Id);
			Project.FileRepository.AddOrUpdate(projectFile);
		}

		public void AddFiles(IEnumerable<IStudioProjectFile> projectFile)
		{
			var files = projectFile.ToList();
			foreach (var file in files)
			{
				_fileIds.Add(file.Info.Id);
			}
			Project.FileRepository.AddOrUpdate(files);
		}

		public void AddFolder(IStudioProjectFolder projectFolder)
		{
			_folderIds.Add(projectFolder.Info.Id);
			Project.FolderRepository.AddOrUpdate(projectFolder);
		}

		public void AddFileOffline(StudioProjectItemId pFileId)
		{
			_fileIds.Add(pFileId);
		}

		public void AddFileOffline(string pPath)
		{
			_filePaths.Add(pPath);
		}

		public void AddFolderOffline(StudioProjectItemId pFolderId)
		{
			_folderIds.Add(pFolderId);
		}

		public async Task DeleteFile(IStudioProjectFile projectFile)
		{
			await OnlineConnection.DeleteProjectItem(projectFile.Info.Id);
			RemoveFile(projectFile);
		}

		public async Task DeleteFolder(IStudioProjectFolder projectFolder)
		{
			await OnlineConnection.DeleteProjectItem(projectFolder.Info.Id);
			RemoveFolder(projectFolder);
		}

		public void RemoveFile(IStudioProjectFile projectFile)
		{
			_fileIds.Remove(projectFile.Info.Id);
			_filePaths.Remove(projectFile.Info.Path);
			Project.FileRepository.Remove(projectFile);
		}

		public void RemoveFile(string oldFilePath, int fileId, int parentFolderId)
		{
			_fileIds.Remove(new StudioProjectItemId(Info.Id.ProjectId, fileId));
			_filePaths.Remove(oldFilePath);
			Project.FileRepository.Remove(oldFilePath, fileId, parentFolderId);
		}

		public void RemoveFolder(IStudioProjectFolder projectFolder)
		{
			_folderIds.Remove(projectFolder.Info.Id);
			Project.FolderRepository.Remove(projectFolder);
		}

		public void RemoveUpload(IProjectFileUpload upload)
		{
			Uploads.Remove(upload);
		}

		/// <summary>
		/// In a project whose files the server keeps in its database, the file is sent in one upload
		/// that creates the item. Otherwise the item is created on the server, its bytes uploaded to
		/// S3 and the item confirmed (or aborted when the upload fails). The new file is added to this
		/// folder.
		/// </summary>
		public async Task<IStudioProjectFile> AddFile(string fileName, Stream stream, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout, EventHandler<TransferEventArgs> pProgressHandler)
		{
			var start = stream.Position;
			var crc = await new CrcCalculator().Calculate(stream);
			stream.Position = start;

			if (Project.Info.StorageLocation == StorageLocationType.StudioServerDB)
			{
				var itemId = await OnlineConnection.UploadStudioDBProjectFile(Project.Info.Id, Info.Id.Value, stream, fileName, crc.AsInt, timeout, pProgressHandler);
				var itemInfo = await Connection.GetProjectItemInfo(new StudioProjectItemId(Project.Info.Id, itemId));
				var dbFile = Project.ProjectItemFactory.GetProjectCopy(Project, Connection, new StudioProjectFileInfo(Project.Info.Id, Connection.UserInfo.Id, itemInfo.Item));
				AddFile(dbFile);
				return dbFile;
			}

			var createDto = new ProjectItemCreateDto
			{
				DestinationFolderID = Info.Id.Value,
				FileName = fileName,
				CRC = crc.AsInt,
				Size = stream.Length - start
			};
			var response = await OnlineConnection.CreateProjectItemBegin(Project.Info.Id, createDto);
			var fileInfo = new StudioProjectFileInfo(Project.Info.Id, Connection.UserInfo.Id, response);
			fileInfo.CRC = crc;
			var file = Project.ProjectItemFactory.GetProjectCopy(Project, Connection, fileInfo);

			bool uploaded;
			try
			{
				uploaded = await file.Upload(stream, comment, cancelToken, timeout, pProgressHandler);
			}
			catch
			{
				await Connection.CreateProjectItemAbort(fileInfo.Id);
				throw;
			}

			if (!uploaded)
			{
				await Connection.CreateProjectItemAbort(fileInfo.Id);
				throw new FileUploadFailedException($"Failed to upload project item {fileName}.");
			}

			await Connection.CreateProjectItemConfirm(fileInfo.Id, comment);
			AddFile(file);
			return file;
		}

		public async Task<IStudioProjectFolder> AddFolder(string folderName)
		{
			var response = await OnlineConnection.CreateProjectFolder(Project.Info.Id, new ProjectFolderCreateDto { ParentFolderID = Info.Id.Value, FolderName = folderName });
			var folderInfo = new StudioProjectFolderInfo(new StudioProjectItemId(Project.Info.Id, response.ProjectItemID), Info.Id, folderName, ChildPath(folderName))
			{
				Permission = Info.Permission,
				Created = DateTime.UtcNow
			};
			var folder = Project.ProjectItemFactory.GetProjectFolder(Project, Connection, folderInfo);
			AddFolder(folder);
			return folder;
		}

		public bool IsEmpty()
		{
			return _fileIds.Count == 0 && _filePaths.Count == 0 && _folderIds.Count == 0;
		}

		public IEnumerable<IStudioProjectFile> GetFiles()
		{
			return _fileIds.Select(id => Project.FileRepository.GetById(id))
				.Concat(_filePaths.Select(path => Project.FileRepository.GetByPath(path)))
				.Where(file => file != null)
				.Distinct()
				.ToList();
		}

		public IEnumerable<IStudioProjectFolder> GetFolders()
		{
			return _folderIds.Select(id => Project.FolderRepository.GetById(id))
				.Where(folder => folder != null)
				.ToList();
		}

		public List<IStudioProjectFile> GetCheckedOutFiles()
		{
			return GetFiles().Where(file => file.Info.Status == ProjectFileState.CheckedOutByMe).ToList();
		}

		public IProjectFileUpload CreateUploadFile(string fileName, string sourcePath, SynchronizationContext synchronizationContext)
		{
			var upload = new StudioProjectFileUpload(Project, fileName, sourcePath, synchronizationContext);
			Uploads.Add(upload);
			return upload;
		}

		/// <summary>
		/// Uploads a queued upload's source file into this folder; the upload's state follows.
		/// </summary>
		public async Task<IStudioProjectFile> UploadFile(IProjectFileUpload upload, CommentDto comment, CancellationToken cancelToken, TimeSpan timeout)
		{
			upload.UploadState = ProjectUploadState.Uploading;
			try
			{
				using (var stream = File.OpenRead(upload.SourcePath))
				{
					var file = await AddFile(upload.FileName, stream, comment, cancelToken, timeout, null);
					upload.UploadState = ProjectUploadState.Complete;
					RemoveUpload(upload);
					return file;
				}
			}
			catch (Exception e)
			{
				upload.UploadState = ProjectUploadState.Failed;
				upload.UploadError = e.Message;
				throw;
			}
		}
	}
}
