using System;
using System.Linq;
using System.Text;
using System.IO;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Holds one PDF text string in decoded form and remembers whether it is written back as a
    /// literal string, a hex string or raw text.
    /// </summary>
    internal class PDFString : PDFObject
    {
        private const string LINE_FEED = "\\n";
        private const string CARRIAGE_RETURN = "\\r";
        private const string HORIZONTAL_TAB = "\\t";
        private const string BACK_SPACE = "\\b";
        private const string FORM_FEED = "\\f";
        private const string LEFT_PAREN = "\\(";
        private const string RIGHT_PAREN = "\\)";
        private const string BACK_SLASH = "\\\\";
        private const string ENCODING_PREFIX = "\\";
        private const string ESCAPED_NEW_LINE = "\\\n";
        internal const char BEGIN_STRING = '(';
        internal const char END_STRING = ')';
        internal const char BEGIN_HEX_STRING = '<';
        internal const char END_HEX_STRING = '>';

        private PDFStringEncodeEnum m_ePDFStringEncode;

        private string m_sValue;

        #region Init Methods
        /// <summary>
        /// Parses a string starting at pMarker and leaves pMarker just past its closing delimiter;
        /// returns null without moving pMarker when the byte there opens neither kind of string.
        /// </summary>
        public static PDFString ParseData(PDFBlockStream pData, ref int pMarker)
        {
            PDFString oPDFData = null;

            //If the data is a hex string
            if (pData[pMarker] == (int)PDFString.BEGIN_HEX_STRING)
            {
                oPDFData = new PDFString();
                oPDFData.m_sValue = oPDFData.DecodeHexString(pData, ref pMarker);
            }
            //If it is a literal string
            else if (pData[pMarker] == (int)PDFString.BEGIN_STRING)
            {
                oPDFData = new PDFString();
                oPDFData.m_sValue = oPDFData.DecodeString(pData, ref pMarker);
            }

            return oPDFData;
        }

        /// <summary>
        /// An empty input gives null; text that starts with neither delimiter is kept as raw text
        /// and later written out escaped as a literal string.
        /// </summary>
        public static PDFString ParseData(string pData)
        {
            if (pData.Length > 0)
            {
                if (pData[0] == PDFString.BEGIN_HEX_STRING)
                {
                    return new PDFString(pData, PDFStringEncodeEnum.HEX);
                }
                else if (pData[0] == PDFString.BEGIN_STRING)
                {
                    return new PDFString(pData, PDFStringEncodeEnum.NORMAL);
                }
                else
                {
                    return new PDFString(pData, PDFStringEncodeEnum.NONE);
                }
            }
            return null;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new Pdf String
        /// </summary>
        /// <param name="pVal">the string value</param>
        /// <param name="pEncoded">If the string passed as pVal is encoded or not,
        /// indicating wheather it should be written back as a encoded or raw sting to the output
        /// </param>
        public PDFString(string pVal, PDFStringEncodeEnum pEncoded = PDFStringEncodeEnum.NONE)
        {
            // Covers an enum value outside the three cases, which leaves the value null and the
            // string written out raw.
            m_ePDFStringEncode = PDFStringEncodeEnum.NONE;
            switch (pEncoded)
            {
                case PDFStringEncodeEnum.NONE:
                    m_sValue = pVal;
                    // Raw text passed in is stored as is but marked NORMAL, so output escapes it
                    // into a parenthesised literal string.
                    m_ePDFStringEncode = PDFStringEncodeEnum.NORMAL;
                    break;
                case PDFStringEncodeEnum.HEX:
                    this.EncodeHexValue = pVal;
                    break;
                case PDFStringEncodeEnum.NORMAL:
                    this.EncodeValue = pVal;
                    break;
            }
        }

        public PDFString(string pVal) : this(pVal, PDFStringEncodeEnum.NONE)
        {
        }

        public PDFString()
        {
            m_ePDFStringEncode = PDFStringEncodeEnum.NONE;
            m_sValue = string.Empty;
        }

        #endregion

        /// <summary>
        /// Clone the element without attaching to any document or factory
        /// </summary>
        /// <returns>Independent copy of this element</returns>
        public override PDFObject Clone()
        {
            return new PDFString() { m_sValue = m_sValue, m_ePDFStringEncode = m_ePDFStringEncode };
        }

        /// <summary>
        /// Determin if this string is written back out as a normal or hex string
        /// </summary>
        public PDFStringEncodeEnum EncodeEnum
        {
            get { return m_ePDFStringEncode; }
            set { m_ePDFStringEncode = value; }
        }

        /// <summary>
        /// Decodes the string from the block
        /// </summary> 
        private string DecodeString(PDFBlockStream pData, ref int pMarker)
        {
            m_ePDFStringEncode = PDFStringEncodeEnum.NORMAL;
            int cnt = pData.Count;
            int nParenLevel = 0;
            bool bEscapeChar = false;
            bool bEscapeSeq = false;
            string strSeq = null;

            StringBuilder sbDecodedString = new StringBuilder();

            while (pMarker < cnt)
            {
                char cCurrChar = (char)pData[pMarker];
                if (bEscapeChar)
                {
                    switch (cCurrChar)
                    {
                        // Upper-case escape letters are accepted as well as the lower-case ones.
                        case 'n':
                        case 'N':
                            sbDecodedString.Append('\n');
                            break;
                        case 'r':
                        case 'R':
                            sbDecodedString.Append('\r');
                            break;
                        case 't':
                        case 'T':
                            sbDecodedString.Append('\t');
                            break;
                        case 'b':
                        case 'B':
                            sbDecodedString.Append('\b');
                            break;
                        case 'f':
                        case 'F':
                            sbDecodedString.Append('\f');
                            break;
                        case '(':
                            sbDecodedString.Append('(');
                            break;
                        case ')':
                            sbDecodedString.Append(')');
                            break;
                        case '\\':
                            sbDecodedString.Append('\\');
                            break;
                        //The sequence "\" followed by a line break means nothing
                        case '\n':
                            break;
                        case '\r':
                            if (pMarker + 1 < cnt && (char)pData[pMarker + 1] == '\n')
                                pMarker++;
                            break;
                        default:
                            if (cCurrChar >= '0' && cCurrChar <= '7')
                            {
                                bEscapeSeq = true;
                                strSeq = new String(cCurrChar, 1);
                            }
                            else
                            {
                                // An unknown escape drops the backslash and keeps the character,
                                // so "\q" decodes to "q".
                                sbDecodedString.Append(cCurrChar);
                            }
                            break;
                    }
                    bEscapeChar = false;
                }
                else
                {
                    // Parsing Escape Sequenece
                    if (bEscapeSeq)
                    {
                        // An octal escape takes at most three digits; a fourth digit is ordinary
                        // text, so "\1234" decodes to char 83 followed by "4".
                        bEscapeSeq = cCurrChar >= '0' &&
                                      cCurrChar <= '7' &&
                                      strSeq.Length < 3;

                        if (bEscapeSeq)
                        {
                            strSeq = strSeq + cCurrChar;
                            pMarker++;
                            continue;
                        }
                        else
                        {
                            //Calculate the character code parsed from escape sequence
                            int nVal = Convert.ToInt32(strSeq, 8) % 256;
                            sbDecodedString.Append((char)nVal);

                            strSeq = null;
                        }
                    }
                    // The character that ended the octal escape still goes through the normal
                    // handling below, so a ')' or '\' right after digits keeps its meaning.
                    switch (cCurrChar)
                    {
                        case '(':

                            nParenLevel++;

                            //this part of the string is a representation of a balanced paren item
                            //do not include the outer parens
                            if (nParenLevel == 1)
                            {
                                pMarker++;
                                continue;
                            }
                            break;
                        case ')':
                            nParenLevel--;
                            break;
                        case '\\':
                            bEscapeChar = true;
                            pMarker++;
                            continue;
                    }
                    if (nParenLevel > 0)
                    {
                        sbDecodedString.Append(cCurrChar);
                    }
                    else
                    {
                        break;
                    }
                }
                pMarker++;
            }
            // Steps past the closing parenthesis, or one past the end of the data when it was
            // never closed.
            ++pMarker;

            return sbDecodedString.ToString();
        }

        /// <summary>
        /// Encodes a string to a PDF Std parentheses wrapped string 
        /// </summary>
        private string EncodeString(string pStr)
        {
            StringBuilder sbEncoded = new StringBuilder();

            sbEncoded.Append(PDFString.BEGIN_STRING);

            foreach (char cVal in pStr)
            {
                switch (cVal)
                {
                    case '\b':
                        sbEncoded.Append(PDFString.BACK_SPACE);
                        continue;
                    case '\t':
                        sbEncoded.Append(PDFString.HORIZONTAL_TAB);
                        continue;
                    case '\n':
                        sbEncoded.Append(PDFString.LINE_FEED);
                        continue;
                    case '\f':
                        sbEncoded.Append(PDFString.FORM_FEED);
                        continue;
                    case '\r':
                        sbEncoded.Append(PDFString.CARRIAGE_RETURN);
                        continue;
                    case '(':
                        sbEncoded.Append(PDFString.LEFT_PAREN);
                        continue;
                    case ')':
                        sbEncoded.Append(PDFString.RIGHT_PAREN);
                        continue;
                    case '\\':
                        sbEncoded.Append(PDFString.BACK_SLASH);
                        continue;
                    default:
                        //Printable ASCII characters are encoded as the literal characters except:
                        //	(,),\ turn into \(,\),  \\
                        //
                        //including  common white space characters: LF, CR, tab, 
                        //	FORMFEED and BACKSPACE appear as an escape sequence
                        //
                        //characters that are not printable ASCII are encoded using the three 
                        //digit octal escape sequence
                        if (cVal < 32 || (cVal) >= 127)
                        {
                            string strOct = Convert.ToString((byte)cVal, 8);
                            sbEncoded.Append(PDFString.ENCODING_PREFIX);
                            sbEncoded.Append(strOct.PadLeft(3, '0')); //Pad with 0s if needed
                            continue;
                        }
                        break;
                }
                sbEncoded.Append(cVal);
            }
            sbEncoded.Append(PDFString.END_STRING);

            return sbEncoded.ToString();
        }
        /// <summary>
        /// Decodes a HexString PdfString to a regular string
        /// </summary>
        private string DecodeHexString(PDFBlockStream pData, ref int pMarker)
        {
            m_ePDFStringEncode = PDFStringEncodeEnum.HEX;
            StringBuilder sbDecodedBuf = new StringBuilder();
            bool bInHexString = false;
            bool bReadRight = false;
            byte bVal = 0;
            byte bAssember = 0;

            int nBufLen = pData.Count;

            while(pMarker < nBufLen)
            {
                switch ((char)pData[pMarker])
                {
                    //Hex chars
                    case '0':
                        bVal = 0;
                        break;
                    case '1':
                        bVal = 1;
                        break;
                    case '2':
                        bVal = 2;
                        break;
                    case '3':
                        bVal = 3;
                        break;
                    case '4':
                        bVal = 4;
                        break;
                    case '5':
                        bVal = 5;
                        break;
                    case '6':
                        bVal = 6;
                        break;
                    case '7':
                        bVal = 7;
                        break;
                    case '8':
                        bVal = 8;
                        break;
                    case '9':
                        bVal = 9;
                        break;
                    case 'A':
                    case 'a':
                        bVal = 10;
                        break;
                    case 'B':
                    case 'b':
                        bVal = 11;
                        break;
                    case 'C':
                    case 'c':
                        bVal = 12;
                        break;
                    case 'D':
                    case 'd':
                        bVal = 13;
                        break;
                    case 'E':
                    case 'e':
                        bVal = 14;
                        break;
                    case 'F':
                    case 'f':
                        bVal = 15;
                        break;
                    //Start Hex String
                    case PDFString.BEGIN_HEX_STRING:
                        // Hex digits read before the '<' are still seen with bInHexString false
                        // and stop parsing, so the data must open with '<'.
                        bInHexString = true;
                        bReadRight = false;
                        pMarker++;
                        continue;
                    //Hex string terminator
                    case PDFString.END_HEX_STRING:
                        bInHexString = false;
                        break;
                    //Any other character, such as white space, is skipped
                    default:
                        pMarker++;
                        continue;
                }

                //Outside of the hex string, parsing is done
                if (!bInHexString)
                {
                    break;
                }

                //If on left hex value
                if (!bReadRight)
                {
                    //Store left hex value, which is multiplied by 16 (15 + 1)
                    bAssember = bVal;
                }
                else
                {
                    //Assemble char
                    sbDecodedBuf.Append((char)(bVal + (bAssember * 16)));
                }

                //Toggle what hex char we're reading
                bReadRight = !bReadRight;

                pMarker++;
            }

            pMarker++;
            //If the string ended on a left hex value, add it as the high nibble followed by zero
            if (bReadRight)
            {
                sbDecodedBuf.Append((char)(bAssember * 16));
            }

            return (sbDecodedBuf.ToString());
        }

        /// <summary>
        /// Encodes a string to a HexString
        /// </summary>
        private string EncodeHexString(string pStr)
        {
            StringBuilder sbEncoded = new StringBuilder();

            sbEncoded.Append(PDFString.BEGIN_HEX_STRING);

            //Output values are two hex characters, e.g. A = 41, B = 42
            //First convert to string with base of 16 (Hex)
            foreach (var cVal in pStr)
            {
                string strHexVal = Convert.ToString((byte)cVal, 16);
                //Make sure we have the two chars to represent the byte
                if (strHexVal.Length == 1)
                    strHexVal = "0" + strHexVal;
                sbEncoded.Append(strHexVal[0]);
                sbEncoded.Append(strHexVal[1]);
            }

            sbEncoded.Append(PDFString.END_HEX_STRING);

            return sbEncoded.ToString();
        }

        /// <summary>
        /// The underlying C# string value of the PdfString
        /// This is the human friendly value for this PdfString
        /// </summary>
        public string Value
        {
            get { return m_sValue; }
            set { m_sValue = value; }
        }
        /// <summary>
        /// The underlying C# string, encoded into PdfString format
        /// </summary>
        public string EncodeValue
        {
            get { return this.EncodeString(m_sValue); }
            set
            {
                int marker = 0;
                m_sValue = DecodeString(new PDFBlockStream(value), ref marker);
            }
        }
        /// <summary>
        /// The underlying C# string, encoded into a Hex PDFString
        /// </summary>
        public string EncodeHexValue
        {
            get { return this.EncodeHexString(m_sValue); }
            set
            {
                int marker = 0;
                m_sValue = DecodeHexString(new PDFBlockStream(value), ref marker);
            }
        }

        #region Interface Methods

        /// <summary>
        /// Returns a string represetation of the Object
        /// </summary>
        public override string ToPDFString()
        {
            // Anything other than HEX or NORMAL writes the stored value unescaped, so it must
            // already be valid PDF syntax.
            switch (m_ePDFStringEncode)
            {
                case PDFStringEncodeEnum.HEX:
                    return this.EncodeHexValue;
                case PDFStringEncodeEnum.NORMAL:
                    return this.EncodeValue;
                default:
                    return m_sValue;
            }
        }

        /// <summary>
        /// Writes the character array version to the specified stream
        /// </summary>
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            switch (m_ePDFStringEncode)
            {
                case PDFStringEncodeEnum.HEX:
                    PDFObject.Write(pStream, this.EncodeHexValue);
                    break;
                case PDFStringEncodeEnum.NORMAL:
                    PDFObject.Write(pStream, this.EncodeValue);
                    break;
                default:
                    PDFObject.Write(pStream, m_sValue);
                    break;
            }
        }

        /// <summary>
        /// Compares this and another objects internal Data
        /// </summary>
        public override bool CompareData(PDFObject pData)
        {
            PDFString ostr = pData as PDFString;
            if (ostr == null)
                return false;
            return (ostr.m_sValue == this.m_sValue);
        }
        #endregion

        /// <summary>
        /// Returns a human friendly string representation of this object
        /// </summary>
        public override string ToString()
        {
            return this.EncodeValue;
        }
    }
}
