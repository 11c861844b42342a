/*
 * Orders items with directories first, then by CleanName through AlphanumericComparer. The generic
 * variant delegates to its own StudioItemNameComparer, so collections typed by a narrower item
 * type can use the same order.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemNameComparer : IComparer<IStudioItemViewModel>
    {
        private readonly AlphanumericComparer _comparer = new AlphanumericComparer();

        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            // Kind decides only when a directory is paired with a file. Two items of the same
            // kind, or an item that is neither, fall through to the name comparison.
            if (x is IDirectoryViewModel && y is IFileViewModel)
            {
                return -1;
            }
            else if (x is IFileViewModel && y is IDirectoryViewModel)
            {
                return 1;
            }

		var lxname = x?.CleanName;
		var lyname = y?.CleanName;
            return this._comparer.Compare(lxname,lyname);
        }
    }

    public class StudioItemNameComparer<T> : IComparer<T>
        where T : IStudioItemViewModel
    {
        private readonly StudioItemNameComparer _comparer = new StudioItemNameComparer();

        public int Compare(T x, T y)
        {
            return this._comparer.Compare(x, y);
        }
    }
}
