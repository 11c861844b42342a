/*
 * Orders items by drawing title with AlphanumericComparer. A non-drawing item, missing version
 * info or a null title is compared as an empty string instead.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    internal class DrawingItemTitleComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            var xTitle = (x as IDrawingItemViewModel)?.VersionInfo?.Title ?? string.Empty;
            var yTitle = (y as IDrawingItemViewModel)?.VersionInfo?.Title ?? string.Empty;
            return _comparer.Compare(xTitle, yTitle);
        }

        private readonly AlphanumericComparer _comparer = new AlphanumericComparer();
    }
}
