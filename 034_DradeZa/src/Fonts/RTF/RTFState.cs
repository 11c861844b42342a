/*
 * Holds the character formatting in effect while the reader walks one group: font index, color
 * index, font size in half-points and four style flags. The reader gives each nested group a
 * Clone, so changes made inside a group are dropped when it ends. GetCodePage picks the code page
 * for decoding text, starting from the reader's document code page and replacing it with a fixed
 * mapping when the current font declares a charset.
 */
namespace DradeZa.Fonts.RTF
{
    public class RTFState
    {
        /// <summary>
        /// Used only by GetCodePage, to look up fonts and the document code page; clones share the
        /// same reader.
        /// </summary>
        private RTFReader m_oReader;

        public RTFState(RTFReader pReader)
        {
            m_oReader = pReader;
            // A null Font or Color means no \f or \cf has been seen yet; the reader fills them in
            // just before the first text.
            Font = null;
            Color = null;
            // 24 half-points, which is 12 pt.
            FontSize = 24;
            Bold = false;
            Italic = false;
            Underline = false;
            StrikeThrough = false;
        }

        /// <summary>
        /// Backs Clone. Every copied value is an int, a nullable int or a bool, so later changes to
        /// either state do not affect the other.
        /// </summary>
        private RTFState(RTFReader pReader, RTFState pState)
        {
            m_oReader = pReader;
            Font = pState.Font;
            Color = pState.Color;
            FontSize = pState.FontSize;
            Bold = pState.Bold;
            Italic = pState.Italic;
            Underline = pState.Underline;
            StrikeThrough = pState.StrikeThrough;
        }

        public int? Font { get; set; }

        public int? Color { get; set; }

        public int FontSize { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool StrikeThrough { get; set; }

        public RTFState Clone()
        {
            return new RTFState(m_oReader, this);
        }

        /// <summary>
        /// Starts from the document's \ansicpg value, 1252 by default. That value is replaced only
        /// when Font is set, that font is in the table and it has a charset; a charset with no case
        /// below keeps the document code page. Example: \fcharset204 gives 1251, and \fcharset0
        /// gives 1252 even under \ansicpg1250.
        /// </summary>
        public int GetCodePage()
        {
            var iResult = m_oReader.CodePage;
            if(this.Font != null)
            {
                var oFont = m_oReader.GetFont(this.Font.Value);
                if(oFont != null && oFont.CharSet != null)
                {
                    switch(oFont.CharSet.Value)
                    {
                        case 0: // Ansi
                            iResult = 1252;
                            break;
                        case 1: // Mac
                            iResult = 0; // 'other' doesn't convert to a numeric value
                            break;
                        case 2: // PC
                            iResult = 42;
                            break;

                        // These are stupid. Probably should never show up
                        case 77:
                            iResult = 10000;
                            break;
                        case 78:
                            iResult = 10001;
                            break;
                        case 79:
                            iResult = 10003;
                            break;
                        case 80:
                            iResult = 10008;
                            break;
                        case 81:
                            iResult = 10002;
                            break;
                        case 83:
                            iResult = 10005;
                            break;
                        case 84:
                            iResult = 10004;
                            break;
                        case 85:
                            iResult = 10006;
                            break;
                        case 86:
                            iResult = 10081;
                            break;
                        case 87:
                            iResult = 10021;
                            break;
                        case 88:
                            iResult = 10029;
                            break;
                        case 89:
                            iResult = 10007;
                            break;

                        // I have no idea if these next two are correct for these charsets
                        case 128:
                            iResult = 932;
                            break;
                        case 129:
                            iResult = 949;
                            break;
                        case 130:
                            iResult = 1361;
                            break;
                        case 134:
                            iResult = 936;
                            break;
                        case 136:
                            iResult = 950;
                            break;
                        // More real encoding matches
                        case 161:
                            iResult = 1253;
                            break;
                        case 162:
                            iResult = 1254;
                            break;
                        case 163:
                            iResult = 1258;
                            break;
                        case 177:
                            iResult = 1255;
                            break;
                        case 178:
                            iResult = 1256;
                            break;
                        case 186:
                            iResult = 1257;
                            break;
                        case 204:
                            iResult = 1251;
                            break;
                        case 222:
                            iResult = 874;
                            break;
                        case 238:
                            iResult = 1250;
                            break;
                        case 254:
                            iResult = 437;
                            break;
                        case 255:
                            iResult = 850;
                            break;
                    }
                }
            }

            return iResult;
        }
    }
}
