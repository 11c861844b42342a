using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers
{
    /// <summary>
    /// Orders drawings by issued date, undated first, then by drawing number. Both items must be
    /// drawing items.
    /// </summary>
    internal class DrawingItemDateIssuedComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            var xVersion = (x as IDrawingItemViewModel).VersionInfo;
            var yVersion = (y as IDrawingItemViewModel).VersionInfo;
            var xIssued = xVersion.IssuedUtc;
            var yIssued = yVersion.IssuedUtc;
            // Dated items sort after undated ones; ties between two undated items fall to the
            // drawing number.
            if (xIssued != null && yIssued != null)
            {
                // The one with a more recent date is ordered last
                return _dateComparer.Compare(xIssued.Value, yIssued.Value);
            }
            else if (xIssued != null)
            {
                // X has an issued date and is therefore in greater order than Y which does not
                return 1;
            }
            else if (yIssued != null)
            {
                // Y has an issued date and is therefore in greater order than X which does not
                return -1;
            }

            // Only reached when neither item has an issued date; two items with equal dates are
            // not compared by number.
            return _drawingNumberComparer.Compare(xVersion.DrawingNumber, yVersion.DrawingNumber);
        }

        private readonly IComparer<DateTimeOffset> _dateComparer = Comparer<DateTimeOffset>.Default;
        private readonly AlphanumericComparer _drawingNumberComparer = new AlphanumericComparer();
    }
}
