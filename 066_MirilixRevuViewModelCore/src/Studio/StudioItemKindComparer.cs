/*
 * Orders explorer items by kind: directories before files, and files by Extension. Directories are
 * ordered among themselves by Name through AlphanumericComparer. Any item that is not an
 * IFileViewModel is treated as a directory.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemKindComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<string> _stringComparer = System.Collections.Generic.Comparer<string>.Default;
        
        private readonly AlphanumericComparer _alphanumericComparer = new AlphanumericComparer();
        
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            IFileViewModel xAsFile = x as IFileViewModel;
            IFileViewModel yAsFile = y as IFileViewModel;

            if (xAsFile != null && yAsFile != null)
            {
                // Extensions are compared with the culture-sensitive default string comparer. A
                // null extension sorts before any other. Files that share an extension compare
                // equal, which leaves their relative order to the sort.
                return this._stringComparer.Compare(xAsFile.Extension, yAsFile.Extension);
            }
            else if (xAsFile != null)
            {
                return 1; // Directories come before Files.
            }
            else if (yAsFile != null)
            {
                return -1; // Directories come before Files.
            }
            else
            {
                // Both directories. Compare names.
                return this._alphanumericComparer.Compare(x.Name, y.Name);
            }
        }
    }
}
