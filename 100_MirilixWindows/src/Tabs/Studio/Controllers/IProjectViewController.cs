/*
 * Controller for the project view over IProjectViewModel. It covers folder creation, info updates
 * for the project, a file or a folder, renames, single and batch deletes, and refreshes of one
 * folder or the root.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    public interface IProjectViewController : IController<IProjectViewModel>
    {
        void AddFolderToFolder(string newFolderName, IStudioProjectFolder parent);
        void UpdateProjectInfo();
        void UpdateProjectFileInfo(IStudioProjectFile targetFile);
        void UpdateProjectFolderInfo(IStudioProjectFolder targetFolder);

        void RenameFolder(IStudioProjectFolder targetFolder, string newFolderName);
        void RenameFile(IStudioProjectFile targetFile, string newFileName);

        void DeleteFile(IStudioProjectFile targetFile);
        void DeleteFiles(IEnumerable<IStudioProjectFile> targetFile);
        void DeleteFolder(IStudioProjectFolder targetFolder);
        void DeleteFolders(IEnumerable<IStudioProjectFolder> targetFolders);

        /// <summary>
        /// Takes the general IStudioProjectItem type instead of the file-typed or folder-typed
        /// parameters of the delete methods above.
        /// </summary>
        void DeleteProjectItems(IEnumerable<IStudioProjectItem> targetItems);

        void RefreshFolder(IStudioProjectFolder targetFolder);
        void RefreshRoot();
    }
}
