/*
 * Finds the folders enclosing the file or folder with a given ID by a depth-first walk from the
 * root, keeping the current root-to-folder path on a second stack. The walk runs on the first
 * MoveNext, then the path is yielded innermost folder first and root last; a root carrying the ID
 * yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models.Iterators
{
    public class ProjectFolderParentIterator : IEnumerable<ProjectFolder>
    {
        protected readonly ProjectFolder m_oRoot;
        protected readonly int m_iItemID;

        public ProjectFolderParentIterator(ProjectFolder pRoot, int pItemID)
        {
            m_oRoot = pRoot;
            m_iItemID = pItemID;
        }

        public IEnumerator<ProjectFolder> GetEnumerator()
        {
            var oStack = new Stack<ProjectFolder>();
            var oResultStack = new Stack<ProjectFolder>();

            if (m_oRoot.ID != m_iItemID)
            {
                oStack.Push(m_oRoot);

                while (oStack.Any())
                {
                    var oFolder = oStack.Pop();
                    var oFiles = oFolder.Files.ToList();
                    var oFolders = oFolder.Folders.ToList();

                    oResultStack.Push(oFolder);

                    // A matching file ends the walk with its own folder still on the path, so that
                    // folder is yielded first.
                    if (oFiles.Any(a => a.ID == m_iItemID))
                    {
                        break;
                    }

                    // A matching folder is dropped from the path so that only its ancestors are
                    // yielded.
                    if (oFolder.ID == m_iItemID)
                    {
                        oResultStack.Pop();
                        break;
                    }
                    else if (!oFolders.Any())
                    {
                        // At a folder with no subfolders, backtrack by dropping path entries until
                        // the top is the parent of the next folder to visit.
                        while(oResultStack.Any() && oStack.Any() && 
                            oResultStack.Peek().ID != oStack.Peek().ParentFolderID)
                        {
                            oResultStack.Pop();
                        }
                    }

                    // Reversed so the first subfolder is popped first.
                    oFolders.Reverse();

                    foreach (var oSubFolder in oFolders)
                    {
                        oStack.Push(oSubFolder);
                    }
                }
            }

            while (oResultStack.Any())
            {
                yield return oResultStack.Pop();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
