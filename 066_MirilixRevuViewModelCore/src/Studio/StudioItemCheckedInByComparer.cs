/*
 * Orders explorer items with directories before files. Files are ordered by the name of whoever
 * last checked them in, and directories among themselves by Name through AlphanumericComparer. Any
 * item that is not an IFileViewModel is handled as a directory.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemCheckedInByComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<string> _stringComparer = System.Collections.Generic.Comparer<string>.Default;
        
        private readonly AlphanumericComparer _alphanumericComparer = new AlphanumericComparer();
        
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            IFileViewModel xAsFile = x as IFileViewModel;
            IFileViewModel yAsFile = y as IFileViewModel;

            if (xAsFile != null && yAsFile != null)
            {
                // A missing History or Result yields null. The default string comparer compares by
                // current culture and orders null before any name, so such files come first in
                // ascending order.
                string xName = xAsFile.History?.Result?.LastCheckedInBy;
                string yName = yAsFile.History?.Result?.LastCheckedInBy;
                return this._stringComparer.Compare(xName, yName);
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
