/*
 * Holds one font name and character set together with a run of size-and-attribute keys, and reads
 * and writes them through PRCReader and PRCWriter in the same field order. Read stores each size
 * one below the value in the stream, and write adds the one back, so sizes round-trip unchanged.
 * FontSizes and FontAttributes are parallel arrays indexed by the same key position, and
 * FontKeyCount gives their shared length.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCFontKeysSameFont
    {
        public enum CharacterSetEnum : int
        {
            Roman = 0,
            Japanese = 1,
            TraditionalChinese = 2,
            Korean = 3,
            Arabic = 4,
            Hebrew = 5,
            Greek = 6,
            Cyrillic = 7,
            RightLeft = 8,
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
            SimplifiedChinese = 25,
            Tibetan = 26,
            Mongolian = 27,
            Geez = 28,
            EastEuropeanRoman = 29,
            Vietnamese = 30,
            ExtendedArabic = 31
        }

        /// <summary>
        /// The values are distinct powers of two starting at 2, so the single character read per
        /// key can hold several at once, e.g. 6 for Bold together with Italic; such combined values
        /// are kept as they are read.
        /// </summary>
        public enum FontAttributeEnum : int
        {
            Bold = 2,
            Italic = 4,
            Underlined = 8,
            StrikeOut = 16,
            Overlined = 32,
            Stretch = 64,
            Wire = 128
        }

        public string FontName { get; private set; }
        public CharacterSetEnum CharacterSet { get; private set; }
        public uint FontKeyCount { get; private set; }
        public uint[] FontSizes { get; private set; }
        public FontAttributeEnum[] FontAttributes { get; private set; }

        public PRCFontKeysSameFont()
        {
            FontName = null;
            CharacterSet = CharacterSetEnum.Roman;
            FontKeyCount = 0;
            FontSizes = null;
            FontAttributes = null;
        }

        public static PRCFontKeysSameFont Read(PRCReader prcReader)
        {
            PRCFontKeysSameFont result = new PRCFontKeysSameFont();
            result.FontName = prcReader.ReadString(null);
            // The raw number is cast without a range check, so a value outside 0 to 31 is kept as
            // an unnamed enum value.
            result.CharacterSet = (CharacterSetEnum)prcReader.ReadUnsignedInteger(null);
            result.FontKeyCount = prcReader.ReadUnsignedInteger(null);
            // When the count is zero both arrays stay null rather than empty, matching the
            // constructor's defaults.
            if (result.FontKeyCount > 0)
            {
                List<uint> fontSizes = new List<uint>();
                List<FontAttributeEnum> fontAttributes = new List<FontAttributeEnum>();
                for (uint i = 0; i < result.FontKeyCount; i++)
                {
                    // The stream value is stored minus one: a stored 13 becomes size 12, and write
                    // turns 12 back into 13.
                    fontSizes.Add(prcReader.ReadUnsignedInteger(null) - 1);
                    fontAttributes.Add((FontAttributeEnum)prcReader.ReadCharacter(null));
                }
                result.FontSizes = fontSizes.ToArray();
                result.FontAttributes = fontAttributes.ToArray();
            }
            return result;
        }

        internal void write(PRCWriter writer)
        {
            writer.WriteString(FontName);
            writer.WriteUnsignedInteger((uint)CharacterSet);
            writer.WriteUnsignedInteger(FontKeyCount);
            // Both arrays are indexed up to FontKeyCount, so each needs at least that many
            // entries; after a Read with count zero they are null, but the loop body never runs.
            for (int i = 0; i < FontKeyCount; i++)
            {
                writer.WriteUnsignedInteger(FontSizes[i] + 1);
                writer.WriteCharacter((char)FontAttributes[i]);
            }
        }
    }
}
