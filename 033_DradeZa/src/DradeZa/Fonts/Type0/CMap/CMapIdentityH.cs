using System;
using System.Text;

namespace DradeZa.Fonts.Type0.CMap
{
    /// <summary>
    /// A Type 0 identity CMap with horizontal writing mode
    /// </summary>
    class CMapIdentityH : ACMap
    {
        public CMapIdentityH()
        {
            this.m_eWritingMode = WritingModeEnum.Horizontal;
        }

        public override ACMap.CMAPTypeEnum CMAPType
        {
            get { return CMAPTypeEnum.Identity; }
        }

        /// <summary>
        /// returns the CID (identity, so returns raw character code)
        /// </summary>
        public override int LookupCID(int pCode)
        {
            return pCode;
        }

        /// <summary>
        /// Reverse lookup of CID to character code
        /// </summary>
        public override int LookupCharFromCID(int pCode)
        {
            return pCode;
        }

        /// <summary>
        /// Reverse lookup of character code to string
        /// </summary>
        public override string LookupChar(int pCode)
        {
            return new string((char)pCode, 1);
        }

        /// <summary>
        /// Reverse lookup for a string to a unicode character
        /// </summary>
        public override int LookupUnicode(char pChar)
        {
            return pChar;
        }

        public override PDFFont.FontByteStyleEnu ByteStyle
        {
            get { return PDFFont.FontByteStyleEnu.Two; }
        }

        public override string Encode(string pText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in pText)
            {
                int iCode = (int)c;
                byte iLower = (byte)iCode;
                byte iUpper = (byte)(iCode >> 8);
                sb.Append((char)iUpper);
                sb.Append((char)iLower);
            }

            return sb.ToString();
        }
    }
}
