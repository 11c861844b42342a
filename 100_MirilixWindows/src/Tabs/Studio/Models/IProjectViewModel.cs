/*
 * Model for the project view. It finds a folder by ID or the parent of a project item by ID,
 * refreshes folder contents, creates folders, renames and deletes single files and folders, and
 * updates info for the project, a file or a folder.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public interface IProjectViewModel : IModel
    {
        IStudioProjectFolder FindFolderByID(int p);   
        IStudioProjectFolder FindParentOf(int projectItemID);

        void RefreshFolderContents(IStudioProjectFolder parentFolder);
        /// <summary>
        /// This overload adds the showForced and recursive flags, while the one-argument form above
        /// takes only the folder.
        /// </summary>
        void RefreshFolderContents(IStudioProjectFolder targetFolder, bool showForced, bool recursive);

        void AddFolderToFolder(string newFolderName, IStudioProjectFolder parent);

        void RenameFolder(IStudioProjectFolder folder, string newFolderName);
        void RenameFile(IStudioProjectFile file, string newFileName);

        void DeleteFolder(IStudioProjectFolder folder);
        void DeleteFile(IStudioProjectFile file);

        void UpdateProjectFileInfo(IStudioProjectFile targetFile);
        void UpdateProjectInfo();
        void UpdateProjectFolderInfo(IStudioProjectFolder targetFolder);
    }
}
