/*
 * Reads a markup tessellation record. After an optional check for type code 176 and the shared
 * APRCTessBase header, it reads a list of code numbers, a list of text strings, a label and a
 * behavior byte. Writing is not implemented and throws NotSupportedException.
 */
using System;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    public class PRCTessMarkup : APRCTessBase
    {
        public uint CodeCount { get; private set; }
        public uint[] CodeNumbers { get; private set; }
        public uint TextStringCount { get; private set; }
        public string[] TextStrings { get; private set; }
        public string TessellationLabel { get; private set; }

        //> behavior bits
        public byte Behavior { get; private set; }
        /// <summary>
        /// 32-bit masks: IsMatrixMask selects bit 27, IsExtraDataMask bit 26, IntegerMask bits 0 to
        /// 19 and ExtraDataTypeMask bits 21 to 25.
        /// </summary>
        public static uint IsMatrixMask = 0x08000000;
        public static uint IsExtraDataMask = 0x04000000;
        public static uint IntegerMask = 0x000fffff;
        public static uint ExtraDataTypeMask = 0x03e00000;

        public PRCTessMarkup() : base(176) {
        }

        /// <summary>
        /// With pReadType true, a leading code other than 176 returns null; pass false when the
        /// caller has already consumed the code. Each array is sized from the count read just
        /// before it, so a count of 0 gives an empty array.
        /// </summary>
        internal static new PRCTessMarkup Read(PRCReader prcReader, bool pReadType = true) {
            if (pReadType && prcReader.ReadUnsignedInteger("TessMarkupType(176)") != 176) {
                return null;
            }
            prcReader.Indent("TessMarkup");
            PRCTessMarkup tessMarkup = new PRCTessMarkup();

            tessMarkup.ReadBase(prcReader);
            tessMarkup.CodeCount = prcReader.ReadUnsignedInteger("CodeCount");
            tessMarkup.CodeNumbers = new uint[tessMarkup.CodeCount];
            for (int i = 0; i < tessMarkup.CodeCount; i++) {
                tessMarkup.CodeNumbers[i] = prcReader.ReadUnsignedInteger("CodeNumber[" + i + "]");
            }
            tessMarkup.TextStringCount = prcReader.ReadUnsignedInteger("TextStringCount");
            tessMarkup.TextStrings = new string[tessMarkup.TextStringCount];
            for (int i = 0; i < tessMarkup.TextStringCount; i++) {
                tessMarkup.TextStrings[i] = prcReader.ReadString("TextStrings["+i+"]");
            }
            tessMarkup.TessellationLabel = prcReader.ReadString("TessellationLabel");
            tessMarkup.Behavior = prcReader.ReadCharacter("Behavior");

            prcReader.Dedent("TessMarkup");
            return tessMarkup;
        }

        internal override void Write(PRCWriter pWriter) {
            throw new NotSupportedException();
        }
    }
}
