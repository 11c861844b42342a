/*
 * Declares a store of project folders looked up by item id or path, with metadata listing,
 * connection updates and content loading; AddOrUpdate optionally takes the folder's previous
 * relative path.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IStudioProjectFolderRepository
	{
		void AddOrUpdate(IStudioProjectFolder folder, string oldRelativePath = null);
		void Remove(IStudioProjectFolder folder);
		IStudioProjectFolder GetById(StudioProjectItemId itemId);
		IStudioProjectFolder GetByPath(string path);
		List<StudioProjectFolderInfo> GetMetadata();
		void UpdateConnection(IStudioProjectConnection pConnection);
		void LoadContents(IStudioProjectFolder folder);
	}
}
