/*
 * Carries the sheet version info of a sheet cache update to event handlers; a null info throws
 * ArgumentNullException.
 */
using System;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public class SheetCacheUpdatedEventArgs : EventArgs
    {
        public SheetCacheUpdatedEventArgs(DrawingSheetVersionInfo info)
        {
            Info = info ?? throw new ArgumentNullException(nameof(info));
        }

        public DrawingSheetVersionInfo Info { get; }
    }
}
