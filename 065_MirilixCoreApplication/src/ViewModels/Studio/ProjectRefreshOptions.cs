/*
 * Wraps a single boolean, LoadRootFolderContents, supplied through the constructor and settable
 * afterwards.
 */
namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class ProjectRefreshOptions
    {
        public ProjectRefreshOptions(bool loadRootFolderContents)
        {
            LoadRootFolderContents = loadRootFolderContents;
        }

        public bool LoadRootFolderContents { get; set; }
    }
}
