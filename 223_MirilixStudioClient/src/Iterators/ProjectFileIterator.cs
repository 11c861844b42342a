using Mirilix.Studio.Client.SDK.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Iterators
{
    /// <summary>
    /// This class iterates over a project folder tree and returns all the files.
    /// </summary>
    public class ProjectFileIterator : IEnumerable<ProjectFile>
    {
        protected ProjectFolder Root
        {
            get;
            private set;
        }

        /// <summary>
        /// Create an iterator class over the specified reference folder
        /// </summary>
        /// <param name="root"></param>
        public ProjectFileIterator(ProjectFolder root)
        {
            Root = root;
        }

        /// <summary>
        /// Obtains an enumerator that iterates through all of the project files in an ordered way.
        /// The files inside the child folders of a folder are returned before the folder's own files.  The ordering within the folders
        /// is preserved.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<ProjectFile> GetEnumerator()
        {
            // The stack holds both folders and files, so each popped item is checked by type.
            // Root's own files are pushed first, so they come out after all of its subfolders'
            // contents.
            var stack = new Stack<object>();
            var temp = Root.ProjectFiles.ToList();
            // Pushing in reverse order makes items pop in their original order.
            temp.Reverse();
            foreach (var projFile in temp)
            {
                stack.Push(projFile);
            }

            var tempFolders = Root.ProjectFolders.ToList();
            tempFolders.Reverse();
            // Folders are pushed last so they are expanded before any file at the same level. With
            // root [A, B] and files [f], the output order is A's files, then B's files, then f.
            foreach (var projFolder in tempFolders)
            {
                stack.Push(projFolder);
            }

            while (stack.Any())
            {
                var item = stack.Pop();

                // Folders are never yielded; they are only expanded in place.
                if (item is ProjectFolder)
                {
                    var folder = item as ProjectFolder;

                    // A child folder's files are pushed beneath its subfolders, so deeper files
                    // are yielded before shallower ones.
                    var childFiles = folder.ProjectFiles.ToList();
                    childFiles.Reverse();
                    foreach (var projFile in childFiles)
                    {
                        stack.Push(projFile);
                    }

                    var childFolders = folder.ProjectFolders.ToList();
                    childFolders.Reverse();
                    foreach (var projFolder in childFolders)
                    {
                        stack.Push(projFolder);
                    }
                }
                else if (item is ProjectFile)
                {
                    yield return (item as ProjectFile);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
