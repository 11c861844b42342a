/*
 * Enumerates every file and folder below the root, but not the root itself, in depth-first
 * preorder with an explicit stack. Each folder is yielded before its contents, and within a folder
 * its subfolders, in order, come before its files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models.Iterators
{
    public class ProjectItemIterator : IEnumerable<IProjectItem>
    {
        protected readonly ProjectFolder m_oRoot;

        public ProjectItemIterator(ProjectFolder pRoot)
        {
            m_oRoot = pRoot;
        }

        public IEnumerator<IProjectItem> GetEnumerator()
        {
            var oStack = new Stack<IProjectItem>();

            var oFiles = m_oRoot.Files.ToList();
            oFiles.Reverse();
            foreach (var oFile in oFiles)
            {
                oStack.Push(oFile);
            }

            // Folders are pushed after files so they sit on top; for root files f1, f2 and folders
            // d1 (holding file g) and d2, the order is d1, g, d2, f1, f2.
            var oFolders = m_oRoot.Folders.ToList();
            oFolders.Reverse();
            foreach (var oFolder in oFolders)
            {
                oStack.Push(oFolder);
            }

            while(oStack.Any())
            {
                var oResult = oStack.Pop();
                
                // A folder's children are read and pushed before the folder is yielded, so they
                // come out right after it.
                if (oResult is ProjectFolder)
                {
                    var oResultFolder = oResult as ProjectFolder;
                    
                    var oResultFiles = oResultFolder.Files.ToList();
                        oResultFiles.Reverse();
                    foreach (var oFile in oResultFiles)
                    {
                        oStack.Push(oFile);
                    }

                    var oResultFolders = oResultFolder.Folders.ToList();
                        oResultFolders.Reverse();
                    foreach (var oResultSubFolder in oResultFolders)
                    {
                        oStack.Push(oResultSubFolder);
                    }
                }

                yield return oResult;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
