/*
 * WPF font helpers: substring matching on family names, a regular typeface for a family, and a
 * glyph-typeface availability test.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Extensions
{
    public static class FontExtensions
    {
        public static bool ContainsFontName(this FontFamily fontFamily, string fontName)
        {
            // Case-sensitive substring test over every localized name; an empty fontName matches
            // any named family.
            return fontFamily.FamilyNames.Values.Any(n => n.Contains(fontName));
        }

        public static Typeface GetNormalTypeface(this FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        }

        public static bool IsGlyphTypeface(this Typeface typeFace)
        {
            return typeFace.TryGetGlyphTypeface(out _);
        }
    }
}
