/*
 * Supplies candidate font names: defaults, names per Unicode range, names per language with serif
 * and fixed-width options, or names for the current locale.
 */
namespace Mirilix
{
    using Mirilix.Fonts;
    using System.Collections.Generic;

    public interface IFontNameProvider
    {
        IEnumerable<string> DefaultFontNames { get; }

        IEnumerable<string> GetFontsForUnicodeRange(UnicodeRangeEnu pRange, bool pSerif = false);

        bool TryGetDefaultsForLanguage(FontLanguageEnu pLang, bool pSerif, bool pFixedWidth, out string[] pFonts);

        bool TryGetFontsForCurrentLocale(bool pSerif, out string[] pFontNames);
    }
}
