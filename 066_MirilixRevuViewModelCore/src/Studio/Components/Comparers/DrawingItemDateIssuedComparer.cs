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
            // Dated items sort after undated ones; ties between two undated items or two equal
            // dates fall to the drawing number.
            if (xIssued != null && yIssued != null)
            {
                // The one with a more recent date is ordered last
                var dateResult = _dateComparer.Compare(xIssued.Value, yIssued.Value);
                if (dateResult != 0)
                {
                    return dateResult;
                }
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

            // Reached when neither item has an issued date or both items have equal dates.
            return _drawingNumberComparer.Compare(xVersion.DrawingNumber, yVersion.DrawingNumber);
        }

        private readonly IComparer<DateTimeOffset> _dateComparer = Comparer<DateTimeOffset>.Default;
        private readonly AlphanumericComparer _drawingNumberComparer = new AlphanumericComparer();
    }
}
