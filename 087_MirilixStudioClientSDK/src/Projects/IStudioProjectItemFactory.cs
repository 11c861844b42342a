/*
 * Declares a factory that builds a project folder and three kinds of project file (project copy,
 * working copy and rogue edit), each from the project, its connection and the item's info.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IStudioProjectItemFactory
	{
		IStudioProjectFolder GetProjectFolder(
			IStudioProject project, 
			IStudioProjectConnection connection, 
			StudioProjectFolderInfo folderInfo);

		IStudioProjectFile GetProjectCopy(
			IStudioProject project,
			IStudioProjectConnection connection,
			StudioProjectFileInfo projectFileInfo);

		IStudioProjectFile GetWorkingCopy(
			IStudioProject project,
			IStudioProjectConnection connection,
			StudioProjectFileInfo fileInfo);

		IStudioProjectFile GetRogueEdit(
			IStudioProject project,
			IStudioProjectConnection connection,
			StudioProjectFileInfo fileInfo);
	}
}
