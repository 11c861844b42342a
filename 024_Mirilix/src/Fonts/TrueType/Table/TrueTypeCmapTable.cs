/*
 * Names the platform and encoding ID values that a TrueType cmap subtable header uses to say which
 * character set its mapping serves. All the constants are internal UInt16 values, so they compare
 * directly with IDs read from the table.
 */
using System;

namespace Mirilix.Fonts.TrueType.Table
{
    /// <summary>
    /// An encoding ID only means something together with its platform ID. For example, 1 is
    /// Japanese under Macintosh but UnicodeBMP under Windows, so always check the platform before
    /// reading the encoding.
    /// </summary>
    static class CmapPlatformID
    {
        internal const UInt16 
            Unicode = 0,
            Macintosh = 1,
            ISO = 2,
            Windows = 3,
            Custom = 4;
    }

    /// <summary>
    /// Macintosh script codes run without gaps from Roman at 0 to Uninterpreted at 32.
    /// </summary>
    static class MacEncodingID
    {
        internal const UInt16
            Roman = 0,
            Japanese = 1,
            ChineseTraditional = 2,
            Korean = 3,
            Arabic = 4,
            Hebrew = 5,
            Greek = 6,
            Russian = 7,
            RSymbol = 8,
            Devanagari = 9,
            Gurmukhi = 10,
            Gujarati = 11,
            Oriya = 12,
            Bengali = 13,
            Tamil = 14,
            Telugu = 15,
            Kannada = 16,
            Malayalam = 17,
            Sinhalese = 18,
            Burmese = 19,
            Khmer = 20,
            Thai = 21,
            Laotian = 22,
            Georgian = 23,
            Armenian = 24,
            ChineseSimplified = 25,
            Tibetan = 26,
            Mongolian = 27,
            Geez = 28,
            Slavic = 29,
            Vietnamese = 30,
            Sindhi = 31,
            Uninterpreted = 32;
    }

    /// <summary>
    /// IDs 7 to 9 are kept as reserved entries, so the list runs unbroken up to
    /// UnicodeFullRepertoire at 10.
    /// </summary>
    static class WindowsEncodingID
    {
        internal const UInt16
            Symbol = 0,
            UnicodeBMP = 1,
            ShiftJIS = 2,
            PRC = 3,
            Big5 = 4,
            Wansung = 5,
            Johab = 6,
            Reserved7 = 7,
            Reserved8 = 8,
            Reserved9 = 9,
            UnicodeFullRepertoire = 10;
    }
}
