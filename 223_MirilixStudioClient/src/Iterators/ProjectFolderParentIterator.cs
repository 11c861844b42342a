using Mirilix.Studio.Client.SDK.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Iterators
{
    /// <summary>
    /// This class iterates over a project folder tree and returns all the folders from the item up to the base
    /// of the tree that contain it (reverse iterator).
    /// </summary>
    public class ProjectFolderParentIterator : IEnumerable<ProjectFolder>
    {
        protected ProjectFolder Root
        {
            get;
            private set;
        }

        protected int ItemID
        {
            get;
            private set;
        }

        /// <summary>
        /// Create an iterator class over the specified folder and item.  The item is expected to exist somewhere inside root.
        /// </summary>
        /// <param name="root">The starting folder</param>
        /// <param name="itemID">The item that we are trying to find</param>
        public ProjectFolderParentIterator(ProjectFolder root, int itemID)
        {
            Root = root;
            ItemID = itemID;
        }

        /// <summary>
        /// Obtains an enumerator that iterates based on the constructor arguments.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<ProjectFolder> GetEnumerator()
        {
            // resultStack tracks the chain of folders from Root to the folder currently being
            // visited in a depth-first walk. If ItemID equals Root.ID, nothing is yielded.
            var stack = new Stack<ProjectFolder>();
            var resultStack = new Stack<ProjectFolder>();

            if (Root.ID != ItemID)
            {
                stack.Push(Root);

                while (stack.Any())
                {
                    var currentFolder = stack.Pop();

                    var files = currentFolder.ProjectFiles.ToList();
                    var folders = currentFolder.ProjectFolders.ToList();
                    // Each visited folder is tentatively added to the path. It is removed again
                    // when the walk backtracks out of it.
                    resultStack.Push(currentFolder);

                    // Once the item is found among this folder's files, resultStack holds the full
                    // containing chain.
                    if (files.Any(proj => proj.ID == ItemID))
                    {
                        break;
                    }
                    else if (currentFolder.ID == ItemID)
                    {
                        resultStack.Pop();
                        break;
                    }
                    else
                    {
                        // At a leaf, entries are popped until the top of the path is the parent of
                        // the next folder to visit. This way the path stays a single ancestor
                        // chain.
                        if (!folders.Any())
                        {
                            while (resultStack.Any() && stack.Any() && resultStack.Peek().ID != stack.Peek().ParentFolderID)
                            {
                                resultStack.Pop();
                            }
                        }
                    }

                    folders.Reverse();
                    foreach (var projFolder in folders)
                    {
                        stack.Push(projFolder);
                    }
                }

                // Popping yields the innermost folder first and Root last. If the item is never
                // found, whatever path remains is still yielded.
                while (resultStack.Any())
                {
                    yield return resultStack.Pop();
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
