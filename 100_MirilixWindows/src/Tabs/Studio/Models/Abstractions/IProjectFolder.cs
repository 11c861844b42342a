namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Studio.Data.ResponseObjects;
    using System.Collections.Generic;

    /// <summary>
    /// Child folders and files are held as ID sets, not object references, so lookups go through
    /// the repository.
    /// </summary>
    public interface IProjectFolder : IProjectItem
    {
        void SetName(string pNewName);

        HashSet<int> FolderIds { get; }

        HashSet<int> FileIds { get; }

        IProject Project { get; }

        void UpdatePropertiesFrom(ProjectFolder source);

        /// <summary>
        /// The ID may refer to either a file or a folder, since the two share one ID space here.
        /// </summary>
        bool IsParentOf(int pFileOrFolderID);

        bool IsEmpty();
    }
}
