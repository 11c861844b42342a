/*
 * Orders explorer items with directories first and files by Size. Directories are ordered among
 * themselves by Name through AlphanumericComparer. Every item that is not an IFileViewModel counts
 * as a directory.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemSizeComparer : IComparer<IStudioItemViewModel>
    {
        private readonly AlphanumericComparer _alphanumericComparer = new AlphanumericComparer();
        
        private readonly IComparer<long> _sizeComparer = System.Collections.Generic.Comparer<long>.Default;
        
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            IFileViewModel xAsFile = x as IFileViewModel;
            IFileViewModel yAsFile = y as IFileViewModel;

            if (xAsFile != null && yAsFile != null)
            {
                // Sizes are compared numerically as long values. For example, a Size of 900 sorts
                // before 1024 in ascending order, and equal sizes compare as 0.
                return this._sizeComparer.Compare(xAsFile.Size, yAsFile.Size);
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
