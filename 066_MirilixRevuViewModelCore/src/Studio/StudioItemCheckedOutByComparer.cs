/*
 * Orders explorer items with directories before files. Two files are compared by CheckedOutBy, and
 * two non-files by Name through AlphanumericComparer. Anything that is not an IFileViewModel
 * counts as a directory.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemCheckedOutByComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<string> _stringComparer = System.Collections.Generic.Comparer<string>.Default;
        
        private readonly AlphanumericComparer _alphanumericComparer = new AlphanumericComparer();
        
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            IFileViewModel xAsFile = x as IFileViewModel;
            IFileViewModel yAsFile = y as IFileViewModel;

            if (xAsFile != null && yAsFile != null)
            {
                // The default string comparer is culture-sensitive and places a null CheckedOutBy
                // before any name. Files with a null value therefore lead an ascending sort.
                return this._stringComparer.Compare(xAsFile.CheckedOutBy, yAsFile.CheckedOutBy);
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
