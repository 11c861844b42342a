/*
 * Holds one static HandlerString callback for font cache errors, which stays null until assigned.
 */
using static DradeZa.Fonts.PDFFont;
using DradeZa.Fonts.Cache;

namespace DradeZa.Fonts.Cache
{
    public static class FontCacheEvents
    {
        public static HandlerString OnError;
    }
}
