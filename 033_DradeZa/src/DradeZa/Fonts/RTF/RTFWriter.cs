#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using DradeZa.Fonts.RichText.Elements;

#endregion

namespace DradeZa.Fonts.RTF
{
    /// <summary>
    /// Builds rich text in memory and writes a control word only when a setting differs from the
    /// last one written.
    /// </summary>
    public class RTFWriter
    {
        private StringBuilder m_Builder;
        private Dictionary<string, int> m_FontIndexDictionary;
        private Dictionary<string, int> m_ColorIndexDictionary;
        /// <summary>
        /// Set after a control word so the next printable character gets a space, keeping a digit
        /// from joining the word's number.
        /// </summary>
        private bool m_LastAppendedWasControlWord;
        private int m_Font;
        private int m_FontSize;
        private int m_Color;
        private bool m_Bold;
        private bool m_Italic;
        private bool m_Underline;
        private bool m_StrikeThrough;
        private string m_HorizontalAlign;
        private string m_VerticalAlign;

        public RTFWriter()
        {
            m_Builder = new StringBuilder();
            m_FontIndexDictionary = new Dictionary<string, int>();
            m_ColorIndexDictionary = new Dictionary<string, int>();
            m_LastAppendedWasControlWord = false;
            Reset();
        }

        public void Reset()
        {
            m_Font = 0;
            m_FontSize = 24;
            // -1 matches no colour index, so the first SetColor always writes \cf.
            m_Color = -1;
            m_Bold = false;
            m_Italic = false;
            m_Underline = false;
            m_StrikeThrough = false;
            m_HorizontalAlign = "ql";
            m_VerticalAlign = "nosupersub";
        }

        /// <summary>
        /// Call order is Begin, AddFonts, AddColors, then formatting and text, then End; the font
        /// and colour setters only find entries added before them.
        /// </summary>
        public void Begin()
        {
            AppendRawData("{");
            AppendControlWord("rtf", 1);
            AppendControlWord("ansi", null);
            AppendControlWord("deff", 0);
            AppendControlWord("uc", 1);
        }

        public void AddFonts(HashSet<string> pFonts)
        {
            AppendRawData("{");
            AppendControlWord("fonttbl", null);
            int i = 0;
            foreach (string font in pFonts)
            {
                AppendRawData("{");
                AppendControlWord("f", i);
                Append(font + ";");
                AppendRawData("}");
                // A font's number is its position in the set, and the header's \deff0 points at
                // the first one.
                m_FontIndexDictionary[font] = i;
                i++;
            }
            AppendRawData("}");
        }

        public void AddColors(HashSet<string> pColors)
        {
            AppendRawData("{");
            AppendControlWord("colortbl", null);
            int i = 0;
            // Unlike the reader, no leading empty entry is written, so the first colour becomes
            // index 0.
            foreach (string colorStr in pColors)
            {
                Color color = AElement.ParseColor(colorStr);
                AppendControlWord("red", color.R);
                AppendControlWord("green", color.G);
                AppendControlWord("blue", color.B);
                Append(";");

                m_ColorIndexDictionary[colorStr] = i;
                i++;
            }
            AppendRawData("}");
        }

        public void SetFont(string pFont)
        {
            int font;
            if (!m_FontIndexDictionary.TryGetValue(pFont, out font))
            {
                // Unknown fonts fall back to index 0, the document default, with no error.
                font = 0;
            }

            if (m_Font != font)
            {
                AppendControlWord("f", font);
                m_Font = font;
            }
        }

        public void SetFontSize(int pFontSize)
        {
            if (m_FontSize != pFontSize)
            {
                AppendControlWord("fs", pFontSize);
                m_FontSize = pFontSize;
            }
        }

        public void SetColor(string pColor)
        {
            int color;
            if (!m_ColorIndexDictionary.TryGetValue(pColor, out color))
            {
                // Unknown colours fall back to index 0, the first colour written.
                color = 0;
            }

            if (m_Color != color)
            {
                AppendControlWord("cf", color);
                m_Color = color;
            }
        }

        public void SetBold(bool pVal)
        {
            if (m_Bold != pVal)
            {
                if (pVal)
                {
                    AppendControlWord("b", null);
                }
                else
                {
                    AppendControlWord("b", 0);
                }
                m_Bold = pVal;
            }
        }

        public void SetItalic(bool pVal)
        {
            if (m_Italic != pVal)
            {
                if (pVal)
                {
                    AppendControlWord("i", null);
                }
                else
                {
                    AppendControlWord("i", 0);
                }
                m_Italic = pVal;
            }
        }

        public void SetUnderline(bool pVal)
        {
            if (m_Underline != pVal)
            {
                if (pVal)
                {
                    AppendControlWord("ul", null);
                }
                else
                {
                    AppendControlWord("ulnone", null);
                }
                m_Underline = pVal;
            }
        }

        public void SetStrikeThrough(bool pVal)
        {
            if (m_StrikeThrough != pVal)
            {
                if (pVal)
                {
                    AppendControlWord("strike", null);
                }
                else
                {
                    AppendControlWord("strike", 0);
                }
                m_StrikeThrough = pVal;
            }
        }

        /// <summary>
        /// Supported Values: left, center, right
        /// </summary>
        /// <param name="pVal"></param>
        public void SetTextAlignment(string pVal)
        {
            string val;
            switch (pVal)
            {
                default:
                    val = "ql";
                    break;
                case "center":
                    val = "qc";
                    break;
                case "right":
                    val = "qr";
                    break;
            }
            if (m_HorizontalAlign != val)
            {
                AppendControlWord(val, null);
                m_HorizontalAlign = val;
            }
        }

        /// <summary>
        /// Supported Values: +(\d)pt, -(\d)pt
        /// </summary>
        /// <param name="pVal"></param>
        public void SetVerticalAlignment(string pVal)
        {
            string val;
            switch (pVal)
            {
                default:
                    val = "nosupersub";
                    break;
                case "+0.0pt":
                    val = "super";
                    break;
                case "-0.0pt":
                    val = "sub";
                    break;
            }
            if (m_VerticalAlign != val)
            {
                AppendControlWord(val, null);
                m_VerticalAlign = val;
            }
        }

        /// <summary>
        /// Append unicode text to this context
        /// </summary>
        /// <param name="pText"></param>
        public void Append(string pText)
        {
            foreach (char c in pText)
            {
                switch (c)
                {
                    case '\r':
                        // treat a \r as a new paragraph, typically \n will also exist in a string. A single \n should be ignored by RTF and only \r should start a new line
                        AppendControlWord("par", null);
                        // \n is written as an ordinary character, which rich text ignores, so
                        // "\r\n" gives one paragraph break.
                        break;
                    case '{':
                    case '}':
                    case '\\':
                        AppendControlSymbol(c);
                        break;
                    default:
                        int i = c;
                        if (i < 0x20)
                        {
                            // control characters can only be escaped
                            AppendControlSymbol(c);
                        }
                        else if (i < 0x80)
                        {
                            // if we are in the middle of a control word and list of numbers then we need to append a space to mark the end of this control number (and parameters).
                            // this is usually not needed because the next character will be whitespace, control character, or alpha character but if we are appending a number it will be a problem.
                            if (m_LastAppendedWasControlWord)
                            {
                                m_Builder.Append(' ');
                                m_LastAppendedWasControlWord = false;
                            }

                            // append regular character
                            m_Builder.Append(c);
                        }
                        else if (i < 0xFF)
                        {
                            // In ANSI rich text format, Unicode characters in the range of 128 to 255 are represented by escaped decimal values by default.
                            // This is to maintain backwards compatibility with older RTF readers. This also means that these characters will be interpreted
                            // first as ANSI characters as defined by the current code page, and if there is extended Unicode information following, as Unicode characters. 
                            // Valid RTF readers understand the presence of Unicode character representations and will favor the extended Unicode characters over the ANSI representation.
                            AppendControlSymbol(c);
                        }
                        else
                        {
                            AppendControlWord("u", i > 32767 ? i - 65536 : i);

                            // replacement character
                            m_Builder.Append('?');
                            m_LastAppendedWasControlWord = false;
                        }
                        break;
                }
            }
        }

        private void AppendControlSymbol(char pChar)
        {
            // The cast keeps only the low byte, so it is correct only for characters below 0x100.
            string hex = Convert.ToString((byte)pChar, 16);
            // ensure expected hex format, \'XX
            if (hex.Length == 1)
            {
                hex = "0" + hex;
            }

            m_Builder.Append(@"\'");
            m_Builder.Append(hex[0]);
            m_Builder.Append(hex[1]);
            m_LastAppendedWasControlWord = false;
        }

        private void AppendControlWord(string pName, int? pParameter)
        {
            m_Builder.Append('\\');
            m_Builder.Append(pName);
            if (pParameter != null)
            {
                m_Builder.Append(pParameter.Value.ToString());
            }

            // the next character will be a newline, whitespace, or control character, or the parameter is fully resolved as an integer, in this case we do not need a space to mark the end of this control word
            m_LastAppendedWasControlWord = true;
        }

        private void AppendRawData(string pData)
        {
            // Since there was special formatting taken into account above for m_LastAppendedWasControlWord we don't need to do anything special here
            m_Builder.Append(pData);
            m_LastAppendedWasControlWord = false;
        }

        public string End()
        {
            AppendRawData("}");

            string result = m_Builder.ToString();

            // The writer is cleared after End, so it can build another document from Begin onward.
            m_Builder.Length = 0;
            m_FontIndexDictionary.Clear();
            m_ColorIndexDictionary.Clear();

            Reset();

            return result;
        }
    }
}
