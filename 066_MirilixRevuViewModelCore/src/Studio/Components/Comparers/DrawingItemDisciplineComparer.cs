/*
 * Orders drawing items by discipline position, then by discipline display name with
 * AlphanumericComparer, then by drawing number through DrawingNumberComparer. A pair in which
 * either item is not a drawing item compares as equal.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    internal class DrawingItemDisciplineComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            if (x is IDrawingItemViewModel xDrawing &&
                y is IDrawingItemViewModel yDrawing)
            {
                int result;
                // Each step runs only when the one before it ties. For example, positions 2 and 5
                // give -3, so x sorts first and the names are never compared.
                if ((result = xDrawing.DisciplineInfo.Position - yDrawing.DisciplineInfo.Position) == 0 &&
                    (result = _alphaComparer.Compare(xDrawing.DisciplineDisplay, yDrawing.DisciplineDisplay)) == 0)
                {
                    result = _comparer.Compare(x, y);
                }

                return result;
            }

            return 0;
        }

        private readonly DrawingNumberComparer _comparer = new DrawingNumberComparer();
        private readonly AlphanumericComparer _alphaComparer = new AlphanumericComparer();
    }
}
