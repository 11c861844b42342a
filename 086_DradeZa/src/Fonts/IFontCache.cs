using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;

namespace DradeZa.Fonts
{
    /// <summary>
    /// Contains the a cache of fonts installed in Revu and those used throughout the app. 
    /// </summary>
    public interface IFontCache
    {
        /// <summary>
        /// Finds a font item based on the specified postscript name and font flags.
        /// </summary>
        /// <param name="pFontName">The core PostScript name of the font.</param>
        /// <param name="pAverageWidth">The average width of glyphs in the font.</param>
        /// <param name="pBBoxLowerLeftX">The lower left X coordinate of the font's BBox.</param>
        /// <param name="pBBoxLowerLeftY">The lower left Y coordinate of the font's BBox.</param>
        /// <param name="pBBoxUpperRightX">The upper right X coordinate of the font's BBox.</param>
        /// <param name="pBBoxUpperRightY">The upper right Y coordinate of the font's BBox.</param>
        /// <returns>A found font, otherwise Helvetica</returns>
        AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY);
        
        /// <summary>
        /// Finds a font item based on the specified postscript name and font flags.
        /// </summary>
        /// <param name="pFontName">The core PostScript name of the font.</param>
        /// <param name="pAverageWidth">The average width of glyphs in the font.</param>
        /// <param name="pBBoxLowerLeftX">The lower left X coordinate of the font's BBox.</param>
        /// <param name="pBBoxLowerLeftY">The lower left Y coordinate of the font's BBox.</param>
        /// <param name="pBBoxUpperRightX">The upper right X coordinate of the font's BBox.</param>
        /// <param name="pBBoxUpperRightY">The upper right Y coordinate of the font's BBox.</param>
        /// <param name="pUseStandard">Pass true if a Standard14 font will suffice, otherwise false.</param>
        /// <returns>A found font, otherwise Helvetica</returns>
        /// <remarks>
        /// This method is used when only a few pieces of information about a font are known such as its name and flags.
        /// It is a fuzzy search so the the returned font might not be the exact font specified by the input pFontName.
        /// </remarks>
        AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY, bool pUseStandard);
        
        /// <summary>
        /// Finds a font item based on the specified postscript name, font flags, and font style or weight.
        /// </summary>
        /// <param name="pFonts">The IEnumerable of font items to search in.</param>
        /// <param name="pStyle">The font style (normal, italic, or oblique).</param>
        /// <param name="pWeight">The font weight (normal, bold).</param>
        /// <param name="pFamily">The font family name.</param>
        /// <param name="pForceStyle">Out -Whether or not the style was best matched as requested.</param>
        /// <param name="pForceWeight">Out - Whether or not the weight was best matched as requested.</param>
        /// <param name="pGoodMatch">Out - If exact weight/style not found, and doesn't exist in match style, return this a
        ///                             good match based on given styles. Used to determine if need to apply pseudo styles or not.</param>
        /// <remarks>
        /// There are no standard font styles or weights, but most PDF generating applications will use styles like
        /// Light, Bold, Oblique, Italic and weights like Condensed, Narrow, Wide, BoldItalic, Roman, and Italic.
        /// </remarks>
        AFontItem MatchFont(IEnumerable<AFontItem> pFonts, string pStyle, string pWeight, string pFamily, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch);
        
        /// <summary>
        /// Finds a system font based on a family name.
        /// </summary>
        /// <param name="bold">Indicates Bold or Non-Bold Style.</param>
        /// <param name="italic">Indicates Italic or Non-Italic Style.</param>
        /// <param name="family">The family name to match.</param>
        /// <returns>The font item</returns>
        SystemFontItem MatchSystemFont(bool bold, bool italic, string family);
        
        /// <summary>
        /// Finds a standard14 font based on a family name.
        /// </summary>
        /// <param name="bold">Indicates Bold or Non-Bold Style.</param>
        /// <param name="italic">Indicates Italic or Non-Italic Style.</param>
        /// <param name="family">The family name to match.</param>
        /// <returns>The font item</returns>
        AFontItem MatchFont(bool bold, bool italic, string family);

        /// <summary>
        /// Return a Standard14Font based on a standard font enum
        /// </summary>
        /// <param name="pStandard">thestandard font enum</param>
        /// <returns>The standard font item</returns>
        StandardFontItem FindStandard(Standard14.Standard14Enu pStandard);

        /// <summary>
        /// Returns a Font item based on a standard 14 font resource key. This looks up the new resource names (from legacy resource names).
        /// Used to ensure we upgrade old font resources even if documents don't have a font dictionary defined.
        /// </summary>
        AFontItem GetStandard14FromDeprecatedResourceName(string pResourceName);

        /// <summary>
        /// Get the Helvetica font object.
        /// </summary>
        AFontItem Helvetica { get; }

        IEnumerable<SystemFontItem> AllSystemFonts { get; }
        /// <summary>
        /// This is keyed by string. The indexer throws KeyNotFoundException for a missing key, so
        /// use TryGetValue when the key may be absent.
        /// </summary>
        IReadOnlyDictionary<string, SystemFontItem> SystemFonts { get; }
        /// <summary>
        /// Holds StandardFontItem values, the same type that FindStandard returns.
        /// </summary>
        IReadOnlyDictionary<string, StandardFontItem> Standard14Fonts { get; }
        IReadOnlyDictionary<string, SystemFontItemCollection> SystemFontCollections { get; }
        string FontPreviewPath { get; }
        string FontLocationPath { get; }

        IEnumerable<SystemFontItem> GetSystemFontCollections();

        /// <summary>
        /// Uses the Try pattern: read pBetterFont only after this returns true. This overload
        /// checks a whole set of characters, and the HashSet holds each character once.
        /// </summary>
        bool TryFindBestFont(AFontItem pFontItem, HashSet<char> pChars, out AFontItem pBetterFont);
        /// <summary>
        /// Same Try pattern, but the search is driven by a language instead of by characters.
        /// </summary>
        bool TryFindFont(AFontItem pFontItem, FontLanguageEnu pLanguage, out AFontItem pBetterFont);
        /// <summary>
        /// Same Try pattern for a single character.
        /// </summary>
        bool TryFindBetterFont(AFontItem pFontItem, char pChar, out AFontItem pBetterFont);

        AFontItem MatchFontByNameExactly(IEnumerable<AFontItem> pLookup, AFontItem pFontItem, HashSet<char> pCharSet, bool pAllowArialFallback, bool pAllowType0);
        /// <summary>
        /// As in the documented overload, pUseStandard says whether a Standard14 font will suffice.
        /// pMatchFactor is returned alongside the match.
        /// </summary>
        AFontItem MatchFont(IFontMatchable pFont, bool pUseStandard, out float pMatchFactor);

        /// <summary>
        /// The three inputs line up with GetFontLanguage, Serif and FixedPitch on IFontMatchable.
        /// </summary>
        AFontItem GetDefaultFontForLanguage(FontLanguageEnu pLanguage, bool pSerif, bool pFixedPitch);

        /// <summary>
        /// Refreshes the system font data exposed by the members above.
        /// </summary>
        void ReloadSystemFonts();
    }
}
