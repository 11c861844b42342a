using Mirilix.Studio.Client.SDK.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Iterators
{
    /// <summary>
    /// This class iterates over a project folder tree and returns all the folders.
    /// </summary>
    public class ProjectFolderIterator : IEnumerable<ProjectFolder>
    {
        protected ProjectFolder Root
        {
            get;
            private set;
        }

        /// <summary>
        /// Create an iterator class over the specified root folder
        /// </summary>
        /// <param name="root"></param>
        public ProjectFolderIterator(ProjectFolder root)
        {
            Root = root;
        }

        /// <summary>
        /// Obtains an enumerator that iterates through all of the project folders in an ordered way.  Ordering is preserved.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<ProjectFolder> GetEnumerator()
        {
            // This is a pre-order, depth-first walk. Root itself is never yielded, only its
            // descendants.
            var stack = new Stack<ProjectFolder>();
            var temp = Root.ProjectFolders.ToList();
            temp.Reverse();
            foreach (var projFolder in temp)
            {
                stack.Push(projFolder);
            }

            while (stack.Any())
            {
                var folder = stack.Pop();

                // Children are pushed before the parent is yielded, but the parent still comes out
                // first. For example, with A containing A1 followed by B, the order is A, A1, B.
                var childFolders = folder.ProjectFolders.ToList();
                childFolders.Reverse();
                foreach (var projFolder in childFolders)
                {
                    stack.Push(projFolder);
                }
                yield return (folder as ProjectFolder);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
