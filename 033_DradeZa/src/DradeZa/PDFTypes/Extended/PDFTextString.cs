using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.Util;
using Mirilix.Fonts;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// This class takes in a PDF Char array of a text string and supplys methods to return the string.
    /// NOTE: This should not be write back out to a PDF.
    /// </summary>
    internal class PDFTextString
    {
        #region Constants
        public const char LINE_RETURN_CHAR = '\n';
        public const char NEWLINE_CHAR = '\r';
        public const char TAB_CHAR = '\t';
        #endregion //Constants

        #region Constructors
        /// <summary>
        /// Creates a text string
        /// </summary>
        /// <param name="pValue">Value of a string may contain unicode chars</param>
        /// <param name="pUnicode">Should this string be encoded as Unicode text, or PdfDocEncoding</param>
        public PDFTextString(String pValue, bool pUnicode)
        {
            m_Value = pValue;
            m_UnicodeFlag = pUnicode;
            bool flag = false;

            //validation check
            if (pValue != null)
            {
                foreach (char c in pValue)
                {
                    if (c > 255)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            if (flag)
                m_UnicodeFlag = true;

            m_StrLanguage = null;
            m_strCountry = null;
        } //PDFTextString(string,bool)
        /// <summary>
        /// Creates a new PDFTextString from a string value.
        /// This should handle characters that are especially odd (i.e. MacRoman encoded characters from the 160-255 range).
        /// </summary>
        /// <param name="pValue">The string.</param>
        public PDFTextString(string pValue)
        {
            m_UnicodeFlag = false;

            if(null != pValue)
            {
                //if not a unicode string, do a MacRoman check first to make sure that this string is 1 to 1
                foreach (char _char in pValue)
                {
                    var code = (int)_char;  //this is equivalent to a conversion _from_ MacRoman _to_ Unicode
                    //lookup corresponding (MacRoman) pdfcode in the "print" table
                    String charName;
                    if (CharCatalog.TryLookupGlyph(code, out charName))
                    {
                        if (CharCatalog.GetPdfCode(charName) == 0)
                        {
                            //if mac code for this unicode character is 0, use a unicode string
                            m_UnicodeFlag = true;
                            break;
                        }
                        
                    }
                    else
                    {
                        //this char is not found in the "print" table.
                        //Check to see if this character is a common equivalent, such as the dash
                        var glyphCollisions = CharCatalog.LookupGlyphCollisions(code);
                        //if no glyph collisions are recorded
                        //or, if none of the glyph collisions have a corresponding MacRoman code
                        if (null == glyphCollisions)
                        {
                            //use a unicode string
                            m_UnicodeFlag = true;
                            break;
                        }
                        else
                        {
                            var macRomanCodeFound = false;
                            foreach (var glyphName in glyphCollisions)
                            {
                                if (CharCatalog.GetPdfCode(glyphName) > 0)
                                {
                                    macRomanCodeFound = true;
                                    break;
                                }
                            }
                            if (!macRomanCodeFound)
                            {
                                //there was no corresponding MacRoman code for this char - use a unicode string
                                m_UnicodeFlag = true;
                                break;
                            }
                        }
                    }
                }
            }
            
            m_Value = pValue;
            m_StrLanguage = null;
            m_strCountry = null;
        }
        /// <summary>
        /// Creates a PDF Text string from an array of bytes given
        /// </summary>
        /// <param name="pBytes">pBytes array of a PDFString</param>
        public PDFTextString(byte[] pBytes)
        {
            m_UnicodeFlag = false;
            m_StrLanguage = null;
            m_strCountry = null;
            init(pBytes);
        } // PDFTextString(byte[])

        /// <summary>
        /// Creates a PDF Textstring from a PDF String
        /// </summary>
        /// <param name="pPDFString">pPDFString object</param>
        public PDFTextString(PDFString pPDFString)
        {
            m_UnicodeFlag = false;
            m_StrLanguage = null;
            m_strCountry = null;

            //Convert the string to an array of bytes
            byte[] arrValue = PDFUtil.StrToByte(pPDFString.Value);
            init(arrValue);
        } //PDFTextString(PDFString)
        #endregion //Constructors

        #region Public Methods
        public static bool IsEncodedUnicode(String pStr)
        {
            return pStr.Length > 1 && (
                (pStr[0] == 254 && pStr[1] == 255) ||
                (pStr[0] == 255 && pStr[1] == 254)
                );
        }

        /// <summary>
        /// Encodes the internal string into PDFString
        /// </summary>
        /// <returns>A PDFString</returns>
        public PDFString Encode()
        {
            return Encode(PDFStringEncodeEnum.ENG_UTF_16);
        } // Encode()

        /// <summary>
        /// Encodes the internal string into PDFString of the specified unicode format
        /// </summary>
        /// <returns>A PDFString</returns>
        public PDFString Encode(PDFStringEncodeEnum pUnicodeFormat)
        {
            if (m_UnicodeFlag)
            {
                StringBuilder str = new StringBuilder();
                str.Append((char)254);
                str.Append((char)255);

                if (!string.IsNullOrEmpty(m_Value))
                {
                    // .NET String uses UTF-16, we need UTF-16 big endian
                    var bytes = Encoding.Unicode.GetBytes(m_Value);
                    var bigEndianBytes = Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
                    foreach (byte b in bigEndianBytes)
                        str.Append((char)b);
                }
                return new PDFString(str.ToString(), PDFStringEncodeEnum.PDFDOCENCODING)
                    {
                        EncodeEnum = pUnicodeFormat
                    };
            }
            StringBuilder str1 = new StringBuilder();
            
            foreach (char s in m_Value ?? string.Empty)
            {
                switch (s)
                {
                    case TAB_CHAR:
                    case LINE_RETURN_CHAR:
                    case NEWLINE_CHAR:
                        str1.Append(s);
                        continue;
                    default:
                        {
                            var code = (Int32)s; //this is equivalent to converting the unicode string into macroman
                            // get the corresponding MacRoman character code
                            var mrCode = CharCatalog.GetPdfCode(code);
                            var pdfchr = (char)mrCode;
                            str1.Append(pdfchr);
                        } break;
                }
            }

            var res = new PDFString(str1.ToString(), PDFStringEncodeEnum.PDFDOCENCODING);
            return res;
        } // Encode(PDFStringEncodeEnum)
        #endregion //Public Methods

        #region Properties
        public bool Unicode
        {
            get { return m_UnicodeFlag; }
        } // Unicode [R]

        public String Value
        {
            get { return m_Value; }
        } // Value [R]

        public String Language
        {
            get { return m_StrLanguage; }
        } // Language [R]

        public String Country
        {
            get { return m_strCountry; }
        } // Country [R]
        #endregion //Properties

        #region Helper Methods
        /// <summary>
        /// Just an array of characters given determine the type of string and its language and country if the string is of one.
        /// </summary>
        /// <param name="chrs">PDF characters</param>
        private void init(byte[] chrs)
        {
            if (chrs.Length > 1 &&
                ((chrs[0] == 254 && chrs[1] == 255)
                    || (chrs[0] == 255 && chrs[1] == 254)))
            {
                //Unicode
                m_UnicodeFlag = true;

                //Handle the internal switch in the string
                if (chrs[0] == 254)
                {
                    //we already have the original bytes ordered in Big Endian
                    //we just need to prepare them to create a .NET String accordingly
                    m_Value = Encoding.BigEndianUnicode.GetString(chrs, 2, chrs.Length - 2);
                }
                else
                {
                    m_Value = Encoding.Unicode.GetString(chrs, 2, chrs.Length - 2);
                }

                //Here determine language format, if \esc is found then language and country are together directly after.

                int iLangIndex = m_Value.IndexOf('\x1b'); //This returns -1 if not present

                //Ensure that the \esc (x1b), "and " is present and not just the start of the string.
                if ((iLangIndex > -1) && m_Value.Length > (iLangIndex + 5)
                    && (m_Value[iLangIndex + 5] == '\x1b'))
                {
                    PDFUtil.Report.MsgSilent("PDFTextString", "Unicode String with Country Specified");

                    m_StrLanguage = m_Value.Substring(iLangIndex + 1, 2);
                    m_strCountry = m_Value.Substring(iLangIndex + 3, 2);

                    m_Value = m_Value.Remove(iLangIndex, 6);
                } // If
            }
            else
            {
                //PDFDocEncode
                m_UnicodeFlag = false;
                var sb = new StringBuilder();
                foreach (var b in chrs)
                {
                    char c = (char) b;
                    switch (c)
                    {
                        case TAB_CHAR:
                        case LINE_RETURN_CHAR:
                        case NEWLINE_CHAR:
                            sb.Append(c);
                            continue;
                        default:
                            {
                                // get the corresponding character name
                                // the "b" byte is actually the mac code here,
                                // even if it's in a .NET 'byte' (holding the 8 lower bits)
                                // and not a .NET 'char' (holding the 16 bits of a UTF-16 code)
                                var charName = CharCatalog.GetPdfCharName(b);
                                
                                //lookup corresponding unicode char
                                var code = CharCatalog.LookupGlyph(charName);
                                if (code > 0)
                                    sb.Append((char)code);
                                //if no unicode, skip this character
                            }
                            break;
                    }
                }
                m_Value = sb.ToString();
            }
        }
        #endregion //Helper Methods

        #region Private Members

        private bool m_UnicodeFlag;
        private String m_Value;
        private String m_StrLanguage;
        private String m_strCountry;

        #endregion //Private Members

        #region Statics
        /// <summary>
        /// Reads in the given string and replaces any control chars found with spaces
        /// </summary>
        /// <param name="pString">String to be filtered</param>
        /// <returns>Filtered String</returns>
        public static String FilterCtrlChars(String pString)
        {
            if (!String.IsNullOrEmpty(pString))
            {
                StringBuilder sb = new StringBuilder();
                foreach (char _char in pString)
                {
                    if (_char < ' ')
                    {
                        sb.Append(' ');
                    }
                    else
                    {
                        sb.Append(_char);
                    }
                }
                return sb.ToString();
            }
            else
            {
                return pString;
            }
        } //FilterCtrlChars(String)
        #endregion //Statics
    } // PDFTextString
}
