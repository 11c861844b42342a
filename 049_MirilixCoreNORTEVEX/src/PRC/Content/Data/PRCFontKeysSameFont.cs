/*
 * Reads and writes a font name, a character set and a list of font keys, each key pairing a size
 * with attribute flags. Read and Write handle the fields in the same order: name, character set,
 * key count, then a size and an attribute for each key. They shift each size by one in opposite
 * directions, so reading and then writing reproduces the stream values.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## FontKeysSameFont  class represents a set of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCFontKeysSameFont
    {
        /// <summary>
        ///     Character sets of a font key.
        /// </summary>
        public enum CharacterSetEnum
        {
            /// <summary>
            /// Values are implicit and run from 0 for Roman to 31 for ExtendedArabic in declaration
            /// order, matching the unsigned integer that Read casts and Write stores.
            /// </summary>
            Roman,
            Japanese,
            TraditionalChinese,
            Korean,
            Arabic,
            Hebrew,
            Greek,
            Cyrillic,
            RightLeft,
            Devanagari,
            Gurmukhi,
            Gujarati,
            Oriya,
            Bengali,
            Tamil,
            Telugu,
            Kannada,
            Malayalam,
            Sinhalese,
            Burmese,
            Khmer,
            Thai,
            Laotian,
            Georgian,
            Armenian,
            SimplifiedChinese,
            Tibetan,
            Mongolian,
            Geez,
            EastEuropeanRoman,
            Vietnamese,
            ExtendedArabic
        }

        /// <summary>
        ///     Font attributes of a font key.  Stretchability flag is deprecated.
        /// </summary>
        public enum FontAttributeEnum
        {
            /// <summary>
            /// Values are single bits, so one attribute character can combine several, such as 0x06
            /// for Bold with Italic.
            /// </summary>
            Bold = 0x02,
            Italic = 0x04,
            Underlined = 0x08,
            StrikeOut = 0x10,
            Overlined = 0x20,
            Stretch = 0x40,
            Wire = 0x80
        }

        /// <summary>
        ///     Create a new FontKeysSameFont
        /// </summary>
        public PRCFontKeysSameFont()
        {
            FontName = null;
            CharacterSet = CharacterSetEnum.Roman;
            FontKeyCount = 0;
            FontSizes = null;
            FontAttributes = null;
        }

        public string FontName { get; private set; }
        public CharacterSetEnum CharacterSet { get; private set; }
        public uint FontKeyCount { get; private set; }
        public uint[] FontSizes { get; private set; }
        public FontAttributeEnum[] FontAttributes { get; private set; }

        /// <summary>
        ///     Read the FontKeysSameFont from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new FontKeysSameFont</returns>
        public static PRCFontKeysSameFont Read(PRCReader prcReader)
        {
            PRCFontKeysSameFont fontKeysSameFont = new PRCFontKeysSameFont();
            fontKeysSameFont.FontName = prcReader.ReadString();
            fontKeysSameFont.CharacterSet = (CharacterSetEnum) prcReader.ReadUnsignedInteger();
            fontKeysSameFont.FontKeyCount = prcReader.ReadUnsignedInteger();

            // A count of zero skips the key loop entirely and leaves FontSizes and FontAttributes
            // null, and Write then loops zero times over them.
            if (fontKeysSameFont.FontKeyCount > 0)
            {
                List<uint> fontSizes = new List<uint>();
                List<FontAttributeEnum> fontAttributes = new List<FontAttributeEnum>();
                for (uint i = 0; i < fontKeysSameFont.FontKeyCount; i++)
                {
                    // The stored size is one less than the stream value, so 11 is kept as 10 and
                    // Write adds the 1 back. A stream value of 0 would wrap to uint.MaxValue in an
                    // unchecked context, and Write's +1 wraps it back to 0.
                    fontSizes.Add(prcReader.ReadUnsignedInteger() - 1);
                    // The attribute character is cast straight to FontAttributeEnum, so combined
                    // or unnamed bit patterns are kept as read.
                    fontAttributes.Add((FontAttributeEnum) prcReader.ReadCharacter());
                }

                fontKeysSameFont.FontSizes = fontSizes.ToArray();
                fontKeysSameFont.FontAttributes = fontAttributes.ToArray();
            }

            return fontKeysSameFont;
        }

        /// <summary>
        ///     Write the FontKeysSameFont to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteString(FontName);
            pWriter.WriteUnsignedInteger((uint) CharacterSet);
            pWriter.WriteUnsignedInteger(FontKeyCount);

            // Indexes FontSizes and FontAttributes up to FontKeyCount; Read is the only place that
            // fills them, always with exactly that many entries.
            for (uint i = 0; i < FontKeyCount; i++)
            {
                pWriter.WriteUnsignedInteger(FontSizes[i] + 1);
                pWriter.WriteCharacter((char) FontAttributes[i]);
            }
        }
    }
}
