/*
 * Creates the concrete folder and file objects for a project. It builds a folder from its info,
 * and a file from the same file info as a project copy, a working copy or a rogue edit. Each call
 * returns a new object, and nothing is cached.
 */
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectItemFactory : IStudioProjectItemFactory
    {
        public IStudioProjectFolder GetProjectFolder(IStudioProject project, IStudioProjectConnection connection, StudioProjectFolderInfo folderInfo)
        {
            // The folder class takes its info first, unlike the three file classes.
            return new StudioProjectFolder(folderInfo, project, connection);
        }

        public IStudioProjectFile GetProjectCopy(IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo)
        {
            return new StudioProjectFile(project, connection, fileInfo);
        }

        public IStudioProjectFile GetWorkingCopy(IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo)
        {
            return new StudioProjectFileWorkingCopy(project, connection, fileInfo);
        }

        public IStudioProjectFile GetRogueEdit(IStudioProject project, IStudioProjectConnection connection, StudioProjectFileInfo fileInfo)
        {
            return new StudioProjectFileRogueEdit(project, connection, fileInfo);
        }
    }
}
