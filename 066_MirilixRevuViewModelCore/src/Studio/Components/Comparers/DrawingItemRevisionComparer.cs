/*
 * Orders drawing items by their revision string with AlphanumericComparer. Both items must be
 * drawing items that carry version info, or the member access throws a NullReferenceException.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    internal class DrawingItemRevisionComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            var xDrawing = x as IDrawingItemViewModel;
            var yDrawing = y as IDrawingItemViewModel;

            return _comparer.Compare(xDrawing.VersionInfo.Revision, yDrawing.VersionInfo.Revision);
        }

        private readonly AlphanumericComparer _comparer = new AlphanumericComparer();
    }
}
