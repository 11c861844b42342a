namespace Mirilix.Windows.Tabs.Studio
{
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

    /// <summary>
    /// The file transitions run over the nodes of the active project's file tree: a project file
    /// of the client stands for the node with the same ID.
    /// </summary>
    public static class StudioProjectFileNodeExtensions
    {
        /// <summary>
        /// The tree node of the file, or null when no project tree is open or it holds no node
        /// with the file's ID.
        /// </summary>
        public static IProjectFileNode FileNode(this Mirilix.Studio.Client.IStudioProjectFile pFile)
        {
            IProjectFileTree fileTree = StudioManager.Instance.StudioViewModel.ProjectViewModel?.FileTree;
            return fileTree?.GetFileNodeForId(pFile.ID, fileTree.RootNode);
        }
    }
}
