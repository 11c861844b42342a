/*
 * Turns a pair of bold and italic switches into one OutlineItemFlagEnu value.
 */
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core
{
    public static class OutlineItemFlagEnuHelper
    {
        /// <summary>
        /// Maps the two style booleans onto flags; both false gives Regular.
        /// </summary>
        public static OutlineItemFlagEnu BuildFlags(bool pIsBold, bool pIsItalic)
        {
            OutlineItemFlagEnu uFlags = OutlineItemFlagEnu.Regular;

            // The combined case is tested first, since the single-flag branches would otherwise
            // catch it and drop the other flag.
            if (pIsBold && pIsItalic)
            {
                uFlags = OutlineItemFlagEnu.Bold | OutlineItemFlagEnu.Italic;
            }
            else if (pIsBold)
            {
                uFlags = OutlineItemFlagEnu.Bold;
            }
            else if (pIsItalic)
            {
                uFlags = OutlineItemFlagEnu.Italic;
            }
            return uFlags;
        }
    }
}
