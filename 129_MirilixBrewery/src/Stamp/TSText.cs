/*
 * Holds one text stamp item as four indexed commands (colour, font with position, text line, end
 * of line) whose string data arrays are the real storage behind every property. The properties
 * convert between those strings and typed values, URL-encoding the font name and text, while
 * m_sText keeps a decoded copy of the text for Description and PDFWriter. XmlWrite and XmlRead
 * persist the four commands under one element, and GDIWrite replays them unchanged. PDFWriter also
 * breaks multi-line text into one text command per line, moving Y down by the font size for each
 * line, and then restores the shared commands.
 */
#region using
using System;
using System.Xml;
using System.Drawing;
using System.Web;

using Mirilix.Brewery.PDFMark;

#endregion

namespace Mirilix.Brewery.Stamp
{
    public class TSText:TSObject
    {
        #region private members
        /// <summary>
        /// Indices 0 to 3 given to these commands are the values XmlRead switches on to route each
        /// child node back to the same field.
        /// </summary>
        private TSCommand m_cmdColor;
        private TSCommand m_cmdFont;
        private TSCommand m_cmdText;
        private TSCommand m_cmdEOL;
        /// <summary>
        /// Decoded copy of the text, updated by the Text setter, the full constructor and XmlRead
        /// case 2, but not by direct edits to m_cmdText.Data.
        /// </summary>
        private string m_sText;
        #endregion

        #region constructor
        /// <summary>
        /// Leaves m_sText empty, so Description returns an empty string until Text is set or
        /// XmlRead runs.
        /// </summary>
        public TSText(int pIndex)
            : base(pIndex)
        {
            m_sText=string.Empty;
            m_cmdColor = new TSCommand(0);
            m_cmdFont = new TSCommand(1);
            m_cmdText = new TSCommand(2);
            m_cmdEOL = new TSCommand(3);
        }

        /// <summary>
        /// The colour components are expected in 0..1, because StampColor multiplies by 255 and
        /// Color.FromArgb throws ArgumentException above 255. The font data is space-separated,
        /// with X, Y, name and size read back as Data[0] to Data[3], so the name is URL-encoded to
        /// stay one token: "Times New Roman" becomes "Times+New+Roman".
        /// </summary>
        public TSText(int pIndex, PointF pLocation, String pFontName, double pFontSize, String pText, double red, double green, double blue)
            : base(pIndex)
        {
            m_sText = pText;

            m_cmdColor = new TSCommand("SetColor", red.ToString("0.000000", TSAnnotation.NFI) + " " + green.ToString("0.000000", TSAnnotation.NFI) + " " + blue.ToString("0.000000", TSAnnotation.NFI), 0);
            m_cmdFont = new TSCommand("SetFont", pLocation.X.ToString("0.000000", TSAnnotation.NFI) + " " + pLocation.Y.ToString("0.000000", TSAnnotation.NFI) + " " + HttpUtility.UrlEncode(pFontName) + " " + pFontSize.ToString("0.000000", TSAnnotation.NFI), 1);
            m_cmdText = new TSCommand("TextLine", HttpUtility.UrlEncode(pText), 2);
            m_cmdEOL = new TSCommand("SetEOL", string.Empty, 3);
        }
        #endregion

        #region public properties
        public Color StampColor
        {
            get
            {
                // Components are stored as 0..1 strings. Multiplying by 255 and rounding undoes
                // the setter. For example 0.501961 * 255 = 128.000055 gives 128.
                int red = (int)Math.Round(double.Parse(m_cmdColor.Data[0], TSAnnotation.NFI) * 255);
                int green = (int)Math.Round(double.Parse(m_cmdColor.Data[1], TSAnnotation.NFI) * 255);
                int blue = (int)Math.Round(double.Parse(m_cmdColor.Data[2], TSAnnotation.NFI) * 255);

                return Color.FromArgb(red, green, blue);
            }

            set
            {
                Color res = value;

                // Six decimals keep enough precision that the getter's rounding gets the same
                // byte back.
                double r = (double)res.R / 255;
                double g = (double)res.G / 255;
                double b = (double)res.B / 255;

                m_cmdColor.Data[0] = r.ToString("0.000000", TSAnnotation.NFI);
                m_cmdColor.Data[1] = g.ToString("0.000000", TSAnnotation.NFI);
                m_cmdColor.Data[2] = b.ToString("0.000000", TSAnnotation.NFI);
            }
        }

        public String Text
        {
            // Decodes on read, so callers see the plain text while the command keeps the encoded
            // form.
            get { return System.Web.HttpUtility.UrlDecode(m_cmdText.Data[0]);}
            set { m_cmdText.Data[0] = System.Web.HttpUtility.UrlEncode(value);
                m_sText = value;
            }
        }

        public String FontName
        {
            get { return System.Web.HttpUtility.UrlDecode(m_cmdFont.Data[2]); }
            set { m_cmdFont.Data[2] = System.Web.HttpUtility.UrlEncode(value); }
        }

        /// <summary>
        /// Kept as the raw string and never checked here. PDFWriter parses it as a double for line
        /// spacing, so a non-numeric value makes it throw for multi-line text.
        /// </summary>
        public String FontSize
        {
            get { return m_cmdFont.Data[3]; }
            set { m_cmdFont.Data[3] = value; }
        }

        /// <summary>
        /// The getter truncates toward zero ("12.750000" gives 12), and the setter writes a plain
        /// integer without the six decimals the constructor uses.
        /// </summary>
        public int X
        {
            get { return (int)double.Parse(m_cmdFont.Data[0], TSAnnotation.NFI); }
            set { m_cmdFont.Data[0] = value.ToString(TSAnnotation.NFI); }
        }

        public int Y
        {
            get { return (int)double.Parse(m_cmdFont.Data[1], TSAnnotation.NFI); }
            set { m_cmdFont.Data[1] = value.ToString(TSAnnotation.NFI); }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Truncation drops any fraction before adding: a stored 10.6 moved by 5 becomes 15.
        /// </summary>
        public override void IncX(int pInc)
        {
            int x = (int)double.Parse(m_cmdFont.Data[0], TSAnnotation.NFI);

            x += pInc;

            m_cmdFont.Data[0] = x.ToString(TSAnnotation.NFI);
        }

        public override void IncY(int pInc)
        {
            int y = (int)double.Parse(m_cmdFont.Data[1], TSAnnotation.NFI);

            y += pInc;

            m_cmdFont.Data[1] = y.ToString(TSAnnotation.NFI);
        }

        /// <summary>
        /// Splitting on both '\n' and '\r' means "a\r\nb" yields "a", "" and "b", so any line break
        /// gives the first line followed by "...".
        /// </summary>
        public override String Description
        {
            get
            {
                string[] arrayMulti;
                string sDesc = string.Empty;

                arrayMulti = m_sText.Split(new char[] { '\n', '\r' });

                if (arrayMulti.Length == 1)
                {
                    sDesc = arrayMulti[0];
                }
                else if (arrayMulti.Length > 1)
                {
                    sDesc = arrayMulti[0] + "...";
                }

                return sDesc;
            }
        }

        public override String TSType
        {
            get
            {
                return SecureSupportedFunctions.sttText;
            }
        }

        /// <summary>
        /// Children are written in index order 0 to 3. Any exception returns false, possibly
        /// leaving the start element open on the writer.
        /// </summary>
        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(SecureSupportedFunctions.sttText);

                pXml.WriteAttributeString(SecureSupportedFunctions.sCommandIndex, m_iIndex.ToString(TSAnnotation.NFI));

                m_cmdColor.XmlWrite(pXml);
                m_cmdFont.XmlWrite(pXml);
                m_cmdText.XmlWrite(pXml);
                m_cmdEOL.XmlWrite(pXml);

                pXml.WriteEndElement();

                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Children are matched by their index attribute rather than by position, and unknown
        /// indices are ignored. A missing attribute throws and returns false, keeping whatever
        /// commands were already read.
        /// </summary>
        public override bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem(SecureSupportedFunctions.sCommandIndex).Value, TSAnnotation.NFI);

                XmlNodeList nl = pNode.SelectNodes(SecureSupportedFunctions.sttCommandNode);
                int index;

                foreach (XmlNode n in nl)
                {
                    index = int.Parse(n.Attributes.GetNamedItem(SecureSupportedFunctions.sCommandIndex).Value, TSAnnotation.NFI);
                    switch (index)
                    {
                        case 0:
                            m_cmdColor.XmlRead(n);
                            break;

                        case 1:
                            m_cmdFont.XmlRead(n);
                            break;

                        case 2:
                            m_cmdText.XmlRead(n);

                            // Refreshes the decoded copy so Description and PDFWriter match the
                            // loaded text.
                            m_sText = HttpUtility.UrlDecode(m_cmdText.Data[0]);
                            break;

                        case 3:
                            m_cmdEOL.XmlRead(n);
                            break;
                        default:
                            break;
                    }
                }

                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// All four commands share one CommandState, in the same order used for XML. The result is
        /// true whatever the commands do.
        /// </summary>
        public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
        {
            m_cmdColor.GDIWrite(pGraphics, pCommandState);
            m_cmdFont.GDIWrite(pGraphics, pCommandState);
            m_cmdText.GDIWrite(pGraphics, pCommandState);
            m_cmdEOL.GDIWrite(pGraphics, pCommandState);

            return true;
        }

        /// <summary>
        /// Single-line text goes straight through the stored commands. Otherwise, for "A\nB" at Y
        /// 700 with size 12 it emits TextLine A (index 2), EOL (3), font at Y 688 (4), TextLine B
        /// (5), EOL (6). The first line uses the font already written at index 1.
        /// </summary>
        public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
        {
            m_cmdColor.PDFWriter(pApStream, pCommandState);
            m_cmdFont.PDFWriter(pApStream, pCommandState);

            string[] arrayText = m_sText.Split(new char[] { '\n', '\r' });

            if (arrayText.Length == 1)
            {
                m_cmdText.PDFWriter(pApStream, pCommandState);
                m_cmdEOL.PDFWriter(pApStream, pCommandState);

                return true;
            }

            // Y and the line step are truncated to integers (size 10.5 steps by 10), so sOrigY
            // keeps the exact string for the restore.
            int y = (int)double.Parse(m_cmdFont.Data[1], TSAnnotation.NFI);
            string sOrigY = m_cmdFont.Data[1];
            int decY = (int)double.Parse(m_cmdFont.Data[3], TSAnnotation.NFI);
            int iCount = 2;

            for (int i = 0; i < arrayText.Length; i++)
            {
                // Empty pieces are skipped, so "A\r\nB" produces the same output as "A\nB". A
                // trailing break in "A\n" still emits one font command after A.
                if (arrayText[i] != string.Empty)
                {
                    TSCommand t = new TSCommand("TextLine", HttpUtility.UrlEncode(arrayText[i]), iCount);
                    t.PDFWriter(pApStream, pCommandState);
                    iCount++;

                    // The shared EOL command is re-indexed for each line and reset after the
                    // loop.
                    m_cmdEOL.Index = iCount;
                    m_cmdEOL.PDFWriter(pApStream, pCommandState);
                    iCount++;

                    // The last line needs no font command after it because nothing follows it.
                    if (i != arrayText.Length - 1)
                    {
                        y -= decY;

                        // This overwrites the stored Y for each line; the original is put back
                        // after the loop.
                        m_cmdFont.Data[1] = y.ToString(TSAnnotation.NFI);
                        m_cmdFont.Index = iCount;
                        m_cmdFont.PDFWriter(pApStream, pCommandState);
                        iCount++;
                    }
                }
            }

            m_cmdFont.Data[1] = sOrigY;
            // Indices go back to the constructor values 1 and 3 so later XmlWrite output still
            // maps to the right XmlRead cases.
            m_cmdFont.Index = 1;
            m_cmdEOL.Index = 3;

            return true;
        }
        #endregion
    }
}
