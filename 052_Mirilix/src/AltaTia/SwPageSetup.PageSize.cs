using System;

using Mirilix.Interop.sldworks;

namespace Mirilix.AltaTia
{
    public partial class SwPageSetup
    {
        /// <summary>
        /// The page size of a sheet in points, from the page setup's paper width and height; the
        /// longer side across makes it landscape.
        /// </summary>
        private Boolean GetPageSize(SwNativeDoc pSwNativeDoc, String pSheetName, out Double pWidth, out Double pHeight, out Int32 pOrientation)
        {
            pWidth = GetDouble(PAPER_WIDTH);
            pHeight = GetDouble(PAPER_HEIGHT);
            pOrientation = pWidth > pHeight ? (int)swPageOrientation_e.swLandscape : (int)swPageOrientation_e.swVertical;
            return pWidth > 0 && pHeight > 0;
        }
    }
}
