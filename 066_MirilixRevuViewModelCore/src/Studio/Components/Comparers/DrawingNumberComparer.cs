/*
 * Orders items by drawing number with AlphanumericComparer, treating a non-drawing item, missing
 * version info or a null number as an empty string. DrawingItemDisciplineComparer uses it as its
 * final tie-break.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    internal class DrawingNumberComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            var xDrawingNumber = (x as IDrawingItemViewModel)?.VersionInfo?.DrawingNumber ?? string.Empty;
            var yDrawingNumber = (y as IDrawingItemViewModel)?.VersionInfo?.DrawingNumber ?? string.Empty;
            return _comparer.Compare(xDrawingNumber, yDrawingNumber);
        }

        private readonly AlphanumericComparer _comparer = new AlphanumericComparer();
    }
}
