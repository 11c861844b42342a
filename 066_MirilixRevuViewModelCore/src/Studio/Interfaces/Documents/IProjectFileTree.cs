/*
 * Declares the file tree of a project as a root folder node plus an observable collection of
 * folders for binding, with lookups of file and folder nodes by path or by numeric id.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the file tree of a project.
    /// </summary>
    public interface IProjectFileTree
    {
        IProjectFolderNode RootNode
        {
            get;
            set;
        }

        ObservableCollection<IProjectFolderNode> RootCollection
        {
            get;
            set;
        }

        bool IsEmpty
        {
            get;
        }

        bool HasChildren
        {
            get;
        }

        /// <summary>
        /// This is the only asynchronous lookup and it starts from a given parent folder, while the
        /// path-only overload below returns synchronously.
        /// </summary>
        Task<IProjectFileNode> GetFileNodeForPath(string pPath, IProjectFolderNode pParent);

        void ExpandPath(string pPath);

        IProjectFileNode GetFileNodeForPath(string pPath);

        IProjectFolderNode GetFolderNodeForPath(string pPath);

        /// <summary>
        /// Both id lookups need the parent folder to search under, unlike the path lookups that
        /// take the path alone.
        /// </summary>
        IProjectFileNode GetFileNodeForId(int pId, IProjectFolderNode pParent);

        IProjectFolderNode GetFolderNodeForId(int pId, IProjectFolderNode pParent);
    }
}
