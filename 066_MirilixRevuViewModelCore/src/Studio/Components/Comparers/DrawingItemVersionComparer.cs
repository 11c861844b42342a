/*
 * Orders drawing items by publish version with the default long comparer. Both items must be
 * drawings with version info and a publish version that holds a value, or the access throws.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    internal class DrawingItemVersionComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            return _sizeComparer.Compare(
                (x as IDrawingItemViewModel).VersionInfo.PublishVersion.Value,
                (y as IDrawingItemViewModel).VersionInfo.PublishVersion.Value);
        }

        private readonly IComparer<long> _sizeComparer = Comparer<long>.Default;
    }
}
