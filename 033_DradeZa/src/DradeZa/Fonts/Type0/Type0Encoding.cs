/*
 * Encoding for Type 0 fonts. It builds its CMap from the font's Encoding entry and delegates
 * writing mode, byte style, code-length tests and text encoding to it. Unicode conversions here
 * are identities: a code becomes the character with the same value, and a character encodes to its
 * own value.
 */
using System.Text;
using DradeZa.Util;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.PDFTypes;
using DradeZa.Fonts.Type0.CIDFont;
using Mirilix.Fonts;

namespace DradeZa.Fonts.Type0
{
    internal class Type0Encoding : AEncoding
    {
        private ACMap cmap;

        internal Type0Encoding(Document pDoc, PDFFont pPDFFont)
            : base(pDoc, pPDFFont)
        {
            this.cmap = ACMap.FromObject(pDoc, this.m_oPDFFont.Encoding);
        }

        public override void Dispose()
        {
            // After this, every member that calls into the CMap throws a NullReferenceException,
            // and the CMap property returns null.
            cmap = null;
        }

        public override WritingModeEnum WritingMode
        {
            get { return this.cmap.WritingMode; }
        }

        /// <summary>
        /// Returns whether the font encoding is fixed length 16 bit, fixed length 8 bit, or variable length
        /// </summary>
        public override PDFFont.FontByteStyleEnu GetByteStyle()
        {
            return this.cmap.ByteStyle;
        }

        /// <summary>
        /// Tests if character code is in the cmap range
        /// </summary>
        public override bool TestVariableByteCode(int pCode, int pLength)
        {
            // A code of pLength bytes is accepted only when the CMap places it in a code space
            // range of that same length.
            return this.cmap.InRange(pCode, pLength);
        }

        public ACMap CMap
        {
            get { return this.cmap; }
        }

        internal override string GetUnicode(int pCode)
        {
            return new string((char)pCode, 1);
        }

        public override string Encode(string pString)
        {
            return this.cmap.Encode(pString);
        }

        internal override int EncodeUnicode(char pChar)
        {
            return pChar;
        }
    }
}
