using System.Collections.Generic;

using Mirilix.Fonts;

namespace DradeZa.Fonts.Type0.CMap
{
    /// <summary>
    /// Implementation for a special CMAP file called Identity H
    /// which is an IdentityMap and its not really a CMap
    /// </summary>
    class CMapIdentityH : ACMap
    {
        /// <summary>
        /// the default ctor for this singleton
        /// </summary>
        public CMapIdentityH()
        {
            // The code equals the CID and the Unicode value, so every character is written as two
            // bytes.
            m_eWritingMode = WritingModeEnum.Horizontal;
        }
        
        /// <summary>
        /// for identityh and v return the proper type for this cmap
        /// </summary>
        public override CMAPTypeEnum CMAPType
        {
            get { return CMAPTypeEnum.Identity; }
        }

        /// <summary>
        /// for identityh and v the code is the cid
        /// </summary>
        /// <param name="pCode">the already converted cid</param>
        /// <returns>the cid</returns>
        public override int LookupCID(int pCode)
        {
            return pCode;
        }

        /// <summary>
        /// for identityh and v the code is the cid
        /// </summary>
        /// <param name="pCode">the cid</param>
        /// <returns>the cid for the code passed in</returns>
        public override int LookupCharFromCID(int pCode)
        {
            return pCode;
        }

        /// <summary>
        /// for identityh and v the code is the textual char passing in
        /// </summary>
        /// <param name="pCode">the char</param>
        /// <returns>the string textual representation of the code</returns>
        public override string LookupChar(int pCode)
        {
            // The cast to char keeps only the low 16 bits of the code.
            return new string((char)pCode, 1);
        }

        /// <summary>
        /// do a reverse lookup from unicode to code
        /// </summary>
        /// <param name="pUnicodeChar">the char to lookup</param>
        /// <param name="pUnicode">the unicode to return</param>
        /// <returns>true</returns>
        public override bool TryLookupUnicode(char pUnicodeChar, out int pUnicode)
        {
            // Always succeeds; characters outside the font still return a code.
            pUnicode = pUnicodeChar;
            return true;
        }

        public override List<int> LookupUnicodeCollisions(char pChar)
        {
            //not supported for this mapping
            return null;
        }

        /// <summary>
        /// get the PDFFont.FontByteStyleEnu of this font for this CMAP
        /// </summary>
        public override PDFFont.FontByteStyleEnu ByteStyle
        {
            get 
            {
                return PDFFont.FontByteStyleEnu.Two; 
            }
        }

        /// <summary>
        /// take a passed in system.string that is to be placed into a TJ
        /// and format it with our specific implementation
        /// </summary>
        /// <param name="pText">the string to replace</param>
        /// <returns>a string with the CMAP implementation of the PDFFont.FontByteStyleEnu.</returns>
        public override string FormatForContentStream(string pText)
        {
            System.Text.StringBuilder oSBResult = new System.Text.StringBuilder();
            string oText = pText;
            for (int i = 0; i < oText.Length; i++)
            {
                char cCurChar = oText[i];
                // Each UTF-16 unit becomes two chars, high byte first: 'A' (0x0041) becomes 0x00
                // followed by 0x41. Surrogate pairs come out as two separate codes.
                byte nLow = (byte)(cCurChar);
                byte nHigh = (byte)((cCurChar) >> 8);
                oSBResult.Append((char)nHigh);
                oSBResult.Append((char)nLow);
            }
            return oSBResult.ToString();
        }
    }
}
