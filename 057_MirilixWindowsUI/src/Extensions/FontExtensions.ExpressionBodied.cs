/*
 * Extension helpers for WPF font types: substring matching on a family's names, building a plain
 * typeface, and checking whether a typeface resolves to glyph data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Mirilix.Windows.UI.Extensions
{
    public static class FontExtensions
    {
        public static bool ContainsFontName(this FontFamily fontFamily, string fontName)
        {
            // Case-sensitive substring test over every localized family name; one match is enough.
            return fontFamily.FamilyNames.Values.Any(n => n.Contains(fontName));
        }

        public static Typeface GetNormalTypeface(this FontFamily fontFamily)
            => new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        public static bool IsGlyphTypeface(this Typeface typeFace)
        {
            // The glyph typeface itself is discarded; only whether it resolved is returned.
            return typeFace.TryGetGlyphTypeface(out var _);
        }
    }
}
