/*
 * Holds the formatting in effect while RTFReader walks one group: font number, color index, font
 * size and four style flags. The reader mutates it for control words and hands a Clone to each
 * nested group, so changes inside a group are discarded when the group ends. Font and Color are
 * null until set, and the reader fills them lazily before the first text. GetCodePage works out
 * which code page decodes text under the current font, using the reader's font table and document
 * code page.
 */
using System;

namespace DradeZa.Fonts.RTF
{
    public class RTFState : ICloneable
    {
        /// <summary>
        /// The same reader object is passed to every clone, so all states look up one font table
        /// and code page.
        /// </summary>
        private RTFReader m_Reader;
        /// <summary>
        /// Null until \f appears, or until text forces the \deff default.
        /// </summary>
        private int? m_Font;
        /// <summary>
        /// Null until \cf appears, or until text forces index 0.
        /// </summary>
        private int? m_Color;
        /// <summary>
        /// Kept in the \fs parameter's unit; the reader halves it only when reporting to the
        /// handler.
        /// </summary>
        private int m_FontSize;
        private bool m_Bold;
        private bool m_Italic;
        private bool m_Underline;
        private bool m_StrikeThrough;

        public RTFState(RTFReader pReader)
        {
            m_Reader = pReader;

            Font = null;
            Color = null;
            FontSize = 24;
            Bold = false;
            Italic = false;
            Underline = false;
            StrikeThrough = false;
        }

        /// <summary>
        /// Private copy constructor used only by Clone; it copies every formatting value.
        /// </summary>
        private RTFState(RTFReader pReader, RTFState pState)
        {
            m_Reader = pReader;

            Font = pState.Font;
            Color = pState.Color;
            FontSize = pState.FontSize;
            Bold = pState.Bold;
            Italic = pState.Italic;
            Underline = pState.Underline;
            StrikeThrough = pState.StrikeThrough;
        }

        public int? Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int? Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public int FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public bool Bold
        {
            get { return m_Bold; }
            set { m_Bold = value; }
        }

        public bool Italic
        {
            get { return m_Italic; }
            set { m_Italic = value; }
        }

        public bool Underline
        {
            get { return m_Underline; }
            set { m_Underline = value; }
        }

        public bool StrikeThrough
        {
            get { return m_StrikeThrough; }
            set { m_StrikeThrough = value; }
        }

        #region ICloneable

        public object Clone()
        {
            return new RTFState(m_Reader, this);
        }

        #endregion

        /// <summary>
        /// Starts with the reader's \ansicpg value. When the current font exists and has a charset,
        /// a matched charset number replaces it. Example: a font with \fcharset0 gives 1252
        /// whatever \ansicpg says. An unmatched charset, a missing font or a null Font keeps the
        /// document code page.
        /// </summary>
        public int GetCodePage()
        {
            int codePage = m_Reader.CodePage;
            if (Font != null)
            {
                RTFFont font = m_Reader.GetFont(Font.Value);
                if (font != null)
                {
                    if (font.CharSet != null)
                    {
                        switch (font.CharSet.Value)
                        {
                            case 0x00:
                                codePage = 1252;
                                break;
                            case 0x01:
                                codePage = 0;
                                break;
                            case 0x02:
                                codePage = 42;
                                break;
                            case 0x4d:
                                codePage = 10000;
                                break;
                            case 0x4e:
                                codePage = 10001;
                                break;
                            case 0x4F:
                                codePage = 10003;
                                break;
                            case 0x50:
                                codePage = 10008;
                                break;
                            case 0x51:
                                codePage = 10002;
                                break;
                            case 0x53:
                                codePage = 10005;
                                break;
                            case 0x54:
                                codePage = 10004;
                                break;
                            case 0x55:
                                codePage = 10006;
                                break;
                            case 0x56:
                                codePage = 10081;
                                break;
                            case 0x57:
                                codePage = 10021;
                                break;
                            case 0x58:
                                codePage = 10029;
                                break;
                            case 0x59:
                                codePage = 10007;
                                break;
                            case 0x80:
                                codePage = 932;
                                break;
                            case 0x81:
                                codePage = 949;
                                break;
                            case 0x82:
                                codePage = 1361;
                                break;
                            case 0x86:
                                codePage = 936;
                                break;
                            case 0x88:
                                codePage = 950;
                                break;
                            case 0xA1:
                                codePage = 1253;
                                break;
                            case 0xA2:
                                codePage = 1254;
                                break;
                            case 0xA3:
                                codePage = 1258;
                                break;
                            case 0xB1:
                                codePage = 1255;
                                break;
                            case 0xB2:
                                codePage = 1256;
                                break;
                            case 0xBA:
                                codePage = 1257;
                                break;
                            case 0xCC:
                                codePage = 1251;
                                break;
                            case 0xDE:
                                codePage = 874;
                                break;
                            case 0xEE:
                                codePage = 1250;
                                break;
                            case 0xFE:
                                codePage = 437;
                                break;
                            case 0xFF:
                                codePage = 850;
                                break;
                        }
                    }
                }
            }

            return codePage;
        }
    }
}
