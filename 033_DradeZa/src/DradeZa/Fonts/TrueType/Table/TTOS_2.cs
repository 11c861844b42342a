// TrueType 'OS/2' table reader: 033's TTFont (compiled in the core) reads the weight, width, fsType/fsSelection
// flags and the Unicode / code page range bits from it. Layout as in the TrueType/OpenType specification ('OS/2';
// the code page ranges exist from version 1).
namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTOS_2 : ATTTable
    {
        private ushort m_usVersion;
        private short m_sXAvgCharWidth;
        private ushort m_usWeightClass;
        private ushort m_usWidthClass;
        private short m_sFsType;
        private uint m_ulUnicodeRange1;
        private uint m_ulUnicodeRange2;
        private uint m_ulUnicodeRange3;
        private uint m_ulUnicodeRange4;
        private ushort m_usFsSelection;
        private uint m_ulCodePageRange1;
        private uint m_ulCodePageRange2;

        internal TTOS_2(TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.ReadTable();
        }

        public ushort Version { get { return m_usVersion; } }
        public short XAvgCharWidth { get { return m_sXAvgCharWidth; } }
        public ushort UsWeightClass { get { return m_usWeightClass; } }
        public ushort UsWidthClass { get { return m_usWidthClass; } }
        public short FsType { get { return m_sFsType; } }
        public uint UlUnicodeRange1 { get { return m_ulUnicodeRange1; } }
        public uint UlUnicodeRange2 { get { return m_ulUnicodeRange2; } }
        public uint UlUnicodeRange3 { get { return m_ulUnicodeRange3; } }
        public uint UlUnicodeRange4 { get { return m_ulUnicodeRange4; } }
        public ushort FsSelection { get { return m_usFsSelection; } }
        public uint UlCodePageRange1 { get { return m_ulCodePageRange1; } }
        public uint UlCodePageRange2 { get { return m_ulCodePageRange2; } }

        // Whether the font claims the Unicode block: the bit of ulUnicodeRange1..4 that the OpenType 'OS/2'
        // specification assigns to the block (bit 0 = Basic Latin ... bit 122; several blocks share one bit).
        // Blocks the specification gives no bit (and OutOfRange) are not claimed.
        public bool IsRangeSupported(Mirilix.Fonts.UnicodeRangeEnu pRange)
        {
            int bit = UnicodeRangeBit(pRange);
            if (bit < 0)
                return false;
            uint word = bit < 32 ? m_ulUnicodeRange1 : bit < 64 ? m_ulUnicodeRange2 : bit < 96 ? m_ulUnicodeRange3 : m_ulUnicodeRange4;
            return (word & (1u << (bit % 32))) != 0;
        }

        private static int UnicodeRangeBit(Mirilix.Fonts.UnicodeRangeEnu pRange)
        {
            switch (pRange)
            {
                case Mirilix.Fonts.UnicodeRangeEnu.BasicLatin:
                    return 0;
                case Mirilix.Fonts.UnicodeRangeEnu.Latin1Supplement:
                    return 1;
                case Mirilix.Fonts.UnicodeRangeEnu.LatinExtendedA:
                    return 2;
                case Mirilix.Fonts.UnicodeRangeEnu.LatinExtendedB:
                    return 3;
                case Mirilix.Fonts.UnicodeRangeEnu.IPAExtensions:
                case Mirilix.Fonts.UnicodeRangeEnu.PhoneticExtensions:
                case Mirilix.Fonts.UnicodeRangeEnu.PhoneticExtensionsSupplement:
                    return 4;
                case Mirilix.Fonts.UnicodeRangeEnu.SpacingModifierLetters:
                case Mirilix.Fonts.UnicodeRangeEnu.ModifierToneLetters:
                    return 5;
                case Mirilix.Fonts.UnicodeRangeEnu.CombiningDiacriticalMarks:
                case Mirilix.Fonts.UnicodeRangeEnu.CombiningDiacriticalMarksSupplement:
                    return 6;
                case Mirilix.Fonts.UnicodeRangeEnu.GreekAndCoptic:
                    return 7;
                case Mirilix.Fonts.UnicodeRangeEnu.Coptic:
                    return 8;
                case Mirilix.Fonts.UnicodeRangeEnu.Cyrillic:
                case Mirilix.Fonts.UnicodeRangeEnu.CyrillicSupplement:
                case Mirilix.Fonts.UnicodeRangeEnu.CyrillicExtendedA:
                case Mirilix.Fonts.UnicodeRangeEnu.CyrillicExtendedB:
                    return 9;
                case Mirilix.Fonts.UnicodeRangeEnu.Armenian:
                    return 10;
                case Mirilix.Fonts.UnicodeRangeEnu.Hebrew:
                    return 11;
                case Mirilix.Fonts.UnicodeRangeEnu.Vai:
                    return 12;
                case Mirilix.Fonts.UnicodeRangeEnu.Arabic:
                case Mirilix.Fonts.UnicodeRangeEnu.ArabicSupplement:
                    return 13;
                case Mirilix.Fonts.UnicodeRangeEnu.NKo:
                    return 14;
                case Mirilix.Fonts.UnicodeRangeEnu.Devanagari:
                    return 15;
                case Mirilix.Fonts.UnicodeRangeEnu.Bengali:
                    return 16;
                case Mirilix.Fonts.UnicodeRangeEnu.Gurmukhi:
                    return 17;
                case Mirilix.Fonts.UnicodeRangeEnu.Gujarati:
                    return 18;
                case Mirilix.Fonts.UnicodeRangeEnu.Oriya:
                    return 19;
                case Mirilix.Fonts.UnicodeRangeEnu.Tamil:
                    return 20;
                case Mirilix.Fonts.UnicodeRangeEnu.Telugu:
                    return 21;
                case Mirilix.Fonts.UnicodeRangeEnu.Kannada:
                    return 22;
                case Mirilix.Fonts.UnicodeRangeEnu.Malayalam:
                    return 23;
                case Mirilix.Fonts.UnicodeRangeEnu.Thai:
                    return 24;
                case Mirilix.Fonts.UnicodeRangeEnu.Lao:
                    return 25;
                case Mirilix.Fonts.UnicodeRangeEnu.Georgian:
                case Mirilix.Fonts.UnicodeRangeEnu.GeorgianSupplement:
                    return 26;
                case Mirilix.Fonts.UnicodeRangeEnu.Balinese:
                    return 27;
                case Mirilix.Fonts.UnicodeRangeEnu.HangulJamo:
                    return 28;
                case Mirilix.Fonts.UnicodeRangeEnu.LatinExtendedAdditional:
                case Mirilix.Fonts.UnicodeRangeEnu.LatinExtendedC:
                case Mirilix.Fonts.UnicodeRangeEnu.LatinExtendedD:
                    return 29;
                case Mirilix.Fonts.UnicodeRangeEnu.GreekExtended:
                    return 30;
                case Mirilix.Fonts.UnicodeRangeEnu.GeneralPunctuation:
                case Mirilix.Fonts.UnicodeRangeEnu.SupplementalPunctuation:
                    return 31;
                case Mirilix.Fonts.UnicodeRangeEnu.SuperscriptsAndSubscripts:
                    return 32;
                case Mirilix.Fonts.UnicodeRangeEnu.CurrencySymbols:
                    return 33;
                case Mirilix.Fonts.UnicodeRangeEnu.CombiningDiacriticalMarksForSymbols:
                    return 34;
                case Mirilix.Fonts.UnicodeRangeEnu.LetterlikeSymbols:
                    return 35;
                case Mirilix.Fonts.UnicodeRangeEnu.NumberForms:
                    return 36;
                case Mirilix.Fonts.UnicodeRangeEnu.Arrows:
                case Mirilix.Fonts.UnicodeRangeEnu.SupplementalArrowsA:
                case Mirilix.Fonts.UnicodeRangeEnu.SupplementalArrowsB:
                case Mirilix.Fonts.UnicodeRangeEnu.MiscellaneousSymbolsAndArrows:
                    return 37;
                case Mirilix.Fonts.UnicodeRangeEnu.MathematicalOperators:
                case Mirilix.Fonts.UnicodeRangeEnu.SupplementalMathematicalOperators:
                case Mirilix.Fonts.UnicodeRangeEnu.MiscellaneousMathematicalSymbolsA:
                case Mirilix.Fonts.UnicodeRangeEnu.MiscellaneousMathematicalSymbolsB:
                    return 38;
                case Mirilix.Fonts.UnicodeRangeEnu.MiscellaneousTechnical:
                    return 39;
                case Mirilix.Fonts.UnicodeRangeEnu.ControlPictures:
                    return 40;
                case Mirilix.Fonts.UnicodeRangeEnu.OpticalCharacterRecognition:
                    return 41;
                case Mirilix.Fonts.UnicodeRangeEnu.EnclosedAlphanumerics:
                    return 42;
                case Mirilix.Fonts.UnicodeRangeEnu.BoxDrawing:
                    return 43;
                case Mirilix.Fonts.UnicodeRangeEnu.BlockElements:
                    return 44;
                case Mirilix.Fonts.UnicodeRangeEnu.GeometricShapes:
                    return 45;
                case Mirilix.Fonts.UnicodeRangeEnu.MiscellaneousSymbols:
                    return 46;
                case Mirilix.Fonts.UnicodeRangeEnu.Dingbats:
                    return 47;
                case Mirilix.Fonts.UnicodeRangeEnu.CJKSymbolsAndPunctuation:
                    return 48;
                case Mirilix.Fonts.UnicodeRangeEnu.Hiragana:
                    return 49;
                case Mirilix.Fonts.UnicodeRangeEnu.Katakana:
                case Mirilix.Fonts.UnicodeRangeEnu.KatakanaPhoneticExtensions:
                    return 50;
                case Mirilix.Fonts.UnicodeRangeEnu.Bopomofo:
                case Mirilix.Fonts.UnicodeRangeEnu.BopomofoExtended:
                    return 51;
                case Mirilix.Fonts.UnicodeRangeEnu.HangulCompatibilityJamo:
                    return 52;
                case Mirilix.Fonts.UnicodeRangeEnu.Phagspa:
                    return 53;
                case Mirilix.Fonts.UnicodeRangeEnu.EnclosedCJKLettersAndMonths:
                    return 54;
                case Mirilix.Fonts.UnicodeRangeEnu.CJKCompatibility:
                    return 55;
                case Mirilix.Fonts.UnicodeRangeEnu.HangulSyllables:
                    return 56;
                case Mirilix.Fonts.UnicodeRangeEnu.HighSurrogates:
                case Mirilix.Fonts.UnicodeRangeEnu.HighPrivateUseSurrogates:
                case Mirilix.Fonts.UnicodeRangeEnu.LowSurrogates:
                    return 57;
                case Mirilix.Fonts.UnicodeRangeEnu.CJKUnifiedIdeographs:
                case Mirilix.Fonts.UnicodeRangeEnu.CJKRadicalsSupplement:
                case Mirilix.Fonts.UnicodeRangeEnu.KangxiRadicals:
                case Mirilix.Fonts.UnicodeRangeEnu.IdeographicDescriptionCharacters:
                case Mirilix.Fonts.UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA:
                case Mirilix.Fonts.UnicodeRangeEnu.Kanbun:
                    return 59;
                case Mirilix.Fonts.UnicodeRangeEnu.PrivateUseArea:
                    return 60;
                case Mirilix.Fonts.UnicodeRangeEnu.CJKStrokes:
                case Mirilix.Fonts.UnicodeRangeEnu.CJKCompatibilityIdeographs:
                    return 61;
                case Mirilix.Fonts.UnicodeRangeEnu.AlphabeticPresentationForms:
                    return 62;
                case Mirilix.Fonts.UnicodeRangeEnu.ArabicPresentationFormsA:
                    return 63;
                case Mirilix.Fonts.UnicodeRangeEnu.CombiningHalfMarks:
                    return 64;
                case Mirilix.Fonts.UnicodeRangeEnu.VerticalForms:
                case Mirilix.Fonts.UnicodeRangeEnu.CJKCompatibilityForms:
                    return 65;
                case Mirilix.Fonts.UnicodeRangeEnu.SmallFormVariants:
                    return 66;
                case Mirilix.Fonts.UnicodeRangeEnu.ArabicPresentationFormsB:
                    return 67;
                case Mirilix.Fonts.UnicodeRangeEnu.HalfwidthAndFullwidthForms:
                    return 68;
                case Mirilix.Fonts.UnicodeRangeEnu.Specials:
                    return 69;
                case Mirilix.Fonts.UnicodeRangeEnu.Tibetan:
                    return 70;
                case Mirilix.Fonts.UnicodeRangeEnu.Syriac:
                    return 71;
                case Mirilix.Fonts.UnicodeRangeEnu.Thaana:
                    return 72;
                case Mirilix.Fonts.UnicodeRangeEnu.Sinhala:
                    return 73;
                case Mirilix.Fonts.UnicodeRangeEnu.Myanmar:
                    return 74;
                case Mirilix.Fonts.UnicodeRangeEnu.Ethiopic:
                case Mirilix.Fonts.UnicodeRangeEnu.EthiopicSupplement:
                case Mirilix.Fonts.UnicodeRangeEnu.EthiopicExtended:
                    return 75;
                case Mirilix.Fonts.UnicodeRangeEnu.Cherokee:
                    return 76;
                case Mirilix.Fonts.UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabics:
                    return 77;
                case Mirilix.Fonts.UnicodeRangeEnu.Ogham:
                    return 78;
                case Mirilix.Fonts.UnicodeRangeEnu.Runic:
                    return 79;
                case Mirilix.Fonts.UnicodeRangeEnu.Khmer:
                case Mirilix.Fonts.UnicodeRangeEnu.KhmerSymbols:
                    return 80;
                case Mirilix.Fonts.UnicodeRangeEnu.Mongolian:
                    return 81;
                case Mirilix.Fonts.UnicodeRangeEnu.BraillePatterns:
                    return 82;
                case Mirilix.Fonts.UnicodeRangeEnu.YiSyllables:
                case Mirilix.Fonts.UnicodeRangeEnu.YiRadicals:
                    return 83;
                case Mirilix.Fonts.UnicodeRangeEnu.Tagalog:
                case Mirilix.Fonts.UnicodeRangeEnu.Hanunoo:
                case Mirilix.Fonts.UnicodeRangeEnu.Buhid:
                case Mirilix.Fonts.UnicodeRangeEnu.Tagbanwa:
                    return 84;
                case Mirilix.Fonts.UnicodeRangeEnu.VariationSelectors:
                    return 91;
                case Mirilix.Fonts.UnicodeRangeEnu.Limbu:
                    return 93;
                case Mirilix.Fonts.UnicodeRangeEnu.TaiLe:
                    return 94;
                case Mirilix.Fonts.UnicodeRangeEnu.NewTaiLue:
                    return 95;
                case Mirilix.Fonts.UnicodeRangeEnu.Buginese:
                    return 96;
                case Mirilix.Fonts.UnicodeRangeEnu.Glagolitic:
                    return 97;
                case Mirilix.Fonts.UnicodeRangeEnu.Tifinagh:
                    return 98;
                case Mirilix.Fonts.UnicodeRangeEnu.YijingHexagramSymbols:
                    return 99;
                case Mirilix.Fonts.UnicodeRangeEnu.SylotiNagri:
                    return 100;
                case Mirilix.Fonts.UnicodeRangeEnu.Sundanese:
                    return 112;
                case Mirilix.Fonts.UnicodeRangeEnu.Lepcha:
                    return 113;
                case Mirilix.Fonts.UnicodeRangeEnu.OlChiki:
                    return 114;
                case Mirilix.Fonts.UnicodeRangeEnu.Saurashtra:
                    return 115;
                case Mirilix.Fonts.UnicodeRangeEnu.KayahLi:
                    return 116;
                case Mirilix.Fonts.UnicodeRangeEnu.Rejang:
                    return 117;
                case Mirilix.Fonts.UnicodeRangeEnu.Cham:
                    return 118;
                default:
                    return -1;
            }
        }

        private void ReadTable()
        {
            m_oTTStream.Position = (long)m_oTde.Offset;
            m_usVersion = m_oTTStream.ReadUShort();
            m_sXAvgCharWidth = m_oTTStream.ReadShort();
            m_usWeightClass = m_oTTStream.ReadUShort();
            m_usWidthClass = m_oTTStream.ReadUShort();
            m_sFsType = m_oTTStream.ReadShort();
            // ySubscriptXSize .. yStrikeoutPosition (10 shorts), sFamilyClass, panose (10 bytes)
            for (int i = 0; i < 11; i++)
                m_oTTStream.ReadShort();
            m_oTTStream.ReadBytes(10);
            m_ulUnicodeRange1 = m_oTTStream.ReadULong();
            m_ulUnicodeRange2 = m_oTTStream.ReadULong();
            m_ulUnicodeRange3 = m_oTTStream.ReadULong();
            m_ulUnicodeRange4 = m_oTTStream.ReadULong();
            m_oTTStream.ReadBytes(4);   // achVendID
            m_usFsSelection = m_oTTStream.ReadUShort();
            // usFirstCharIndex, usLastCharIndex, sTypoAscender, sTypoDescender, sTypoLineGap, usWinAscent, usWinDescent
            for (int i = 0; i < 7; i++)
                m_oTTStream.ReadUShort();
            if (m_usVersion >= 1 && m_oTde.Length >= 86)
            {
                m_ulCodePageRange1 = m_oTTStream.ReadULong();
                m_ulCodePageRange2 = m_oTTStream.ReadULong();
            }
        }
    }
}
