/*
 * Exposes a font's descriptive traits for comparison against cached font items: pitch, cleaned
 * PostScript name, average width, bounding box, weight, stretch, serif, symbolic flag, italic
 * angle, ascent, descent, language, Unicode ranges and whether it is Unicode.
 */
using System.Collections.Generic;
using Mirilix.Fonts;

namespace DradeZa.Fonts
{
    /// <summary>
    /// Used to help match a Shelper font to an AFontItem
    /// </summary>
    public interface IFontMatchable
    {
        bool FixedPitch { get; }
        string PostscriptNameClean { get; }
        float AverageWidth { get; }
        float BBoxLowerLeftX { get; }
        float BBoxLowerLeftY { get; }
        float BBoxUpperRightX { get; }
        float BBoxUpperRightY { get; }
        bool SymbolicFlag { get; }
        int FontStretch { get; }
        int FontWeight { get; }
        bool Serif { get; }
        float ItalicAngle { get; }
        float Ascent { get; }
        float Descent { get; }
        FontLanguageEnu GetFontLanguage();
        /// <summary>
        /// IFontCache.MatchFont accepts an instance of this and reports how well the chosen font
        /// matched through its out match factor.
        /// </summary>
        HashSet<UnicodeRangeEnu> GetUnicodeRanges();
        bool IsUnicode { get; }
    }
}
