using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// A relative path is the repository's key. It must be supplied here or already be set on the
	/// file.
	/// </summary>
	public interface IStudioProjectFileRepository
	{
		// You should provide a relative path or have created
		// the file already with a proper relative path
		void AddOrUpdate(IStudioProjectFile file, string relativePath = null);

		// You should provide a relative path or have created
		// the file already with a proper relative path
		void AddOrUpdate(IEnumerable<IStudioProjectFile> projectFiles);
		void Remove(IStudioProjectFile file);
		/// <summary>
		/// This overload identifies the file by its old path and ids, so it can be removed after a
		/// rename or move.
		/// </summary>
		void Remove(string oldFilePath, int fileId, int parentFolderId);
		IStudioProjectFile GetById(StudioProjectItemId itemId);
		/// <summary>
		/// Lookups may return null when nothing matches.
		/// </summary>
		IStudioProjectFile GetByPath(string path);
		IStudioProjectFile GetByName(string name);
		List<StudioProjectFileInfo> GetMetadata();
		/// <summary>
		/// The connection is replaced on every stored file so that later calls use the new
		/// connection.
		/// </summary>
		void UpdateConnection(IStudioProjectConnection pConnection);
	}
}
