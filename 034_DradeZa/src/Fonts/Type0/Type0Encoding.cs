using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Util;

namespace DradeZa.Fonts.Type0
{
	internal class Type0Encoding : AEncoding
	{
		internal Type0Encoding(Document pDoc, PDFFont pPDFFont) : base(pDoc, pPDFFont.Encoding)
		{
			m_oCMap = ACMap.FromObject(pDoc, pPDFFont.Encoding);

			// this is only needed if we have an Identity-H coding and we don't find that the char exists
			// we can fall back to the to unicode via the interal unicode cmap
			m_oTTDescendent = pPDFFont.MatchingFontItem?.Font as TTFont;
            // A Type0 font wrapping a TrueType descendant also qualifies for the Unicode fallback.
            if (m_oTTDescendent == null) {
                Type0Font item = pPDFFont.MatchingFontItem?.Font as Type0Font;
                if (item != null)
                    m_oTTDescendent = item.DescendantFont as TTFont;
            }
        }

		public override void Dispose()
		{
			// Dispose of references to CMap's to make sure none hang around
			// This is done to ensure deleted pages still dispose resources
			m_oCMap = null;
		}

		public override WritingModeEnum WritingMode => m_oCMap.WritingMode;

        public override DradeZa.Fonts.PDFFont.FontByteStyleEnu GetByteStyle()
		{
			return m_oCMap.ByteStyle;
		}

		public override bool TestVariableByteCode(int pCode, int pLength)
		{
			return m_oCMap.InRange(pCode, pLength);
		}

		public ACMap CMap => m_oCMap;

        internal override string GetUnicode(int pCode)
		{
			// For an Identity CMap the code is the glyph index, so the TrueType cmap is searched
			// in reverse to recover the character.
			if (CMap.CMAPType == ACMap.CMAPTypeEnum.Identity && m_oTTDescendent != null) {
				int cid = pCode;
				return new string(m_oTTDescendent.CmapTable.GetUnicodeFromIndex(cid), 1);
			}
			// Otherwise the code itself is treated as the character, truncated to 16 bits.
			return new string((char) pCode, 1);
		}

		public override string FormatForContentStream(string pString)
		{
			return m_oCMap.FormatForContentStream(pString);
		}

		internal override bool TryEncodeUnicode(char pChar, out int pEncoded)
		{
			// Always succeeds; without an Identity CMap and TrueType descendant the character
			// value is used as the code.
			pEncoded = pChar;
			if (CMap.CMAPType == ACMap.CMAPTypeEnum.Identity && m_oTTDescendent != null) {
				pEncoded = m_oTTDescendent.CmapTable.GetIndexFromUnicode(pChar);
			}
			return true;
		}

		private ACMap m_oCMap;
		private TTFont m_oTTDescendent; //for identity-h we can fall back to the internal unicode cmap if a glyf is missing
	}
}
