/*
 * Lazily walks a ProjectFolder tree already in memory and yields every folder and file below the
 * root, but not the root itself, as plain objects. An explicit stack orders the output: within any
 * folder, each subfolder comes first followed by its whole contents, and the folder's files come
 * last, in listed order. For example, a root with folders A and B and file f, where A holds file
 * a, yields A, a, B, f.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Iterators
{
    public class ProjectItemIterator : IEnumerable<object>
    {
        protected ProjectFolder Root { get; private set; }

        public ProjectItemIterator(ProjectFolder root)
        {
            Root = root;
        }

        public IEnumerator<object> GetEnumerator()
        {
            var projectFiles = Root.ProjectFiles.ToList();
            projectFiles.Reverse();
            var stack =  new Stack<object>();

            foreach (var projectFile in projectFiles)
            {
                stack.Push(projectFile);
            }

            var projectFolders = Root.ProjectFolders.ToList();
            projectFolders.Reverse();

            foreach (var projectFolder in projectFolders)
            {
                stack.Push(projectFolder);
            }

            while (stack.Any())
            {
                var item = stack.Pop();
                // A folder's children are pushed from copied lists before the folder is yielded,
                // so later changes to its collections do not alter this walk.
                if (item is ProjectFolder)
                {
                    var projFolder = item as ProjectFolder;
                    var pFiles = projFolder.ProjectFiles.ToList();
                    pFiles.Reverse();

                    foreach (var projectFile in pFiles)
                    {
                        stack.Push(projectFile);
                    }

                    var pFolders = projFolder.ProjectFolders.ToList();
                    pFolders.Reverse();

                    foreach (var projectFolder in pFolders)
                    {
                        stack.Push(projectFolder);
                    }
                }

                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
