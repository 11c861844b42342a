/*
 * Keeps one block of text as four TSCommands: a fill colour, TextBegin holding x, y, encoded font
 * name and font size, TextWrite holding the encoded text, and TextEnd. m_oText holds the decoded
 * text and drives Description, the empty check in XmlWrite and multi-line output. XmlRead fills
 * the commands by Index, making sure TextWrite and TextEnd end up with data. TSChannelWrite either
 * sends the four commands as stored or, for several lines, splits on CRLF and sends a
 * Begin/Write/End triple per non-empty line. Each line is moved down by 1.15 times the font size,
 * and the stored TextBegin and TextEnd state is reset afterwards.
 */
using System;
using System.Xml;
using System.Drawing;
using Mirilix.Core.Utilities;

namespace Mirilix.Stamp.V1 {
    /// <summary>
    /// Text is derived from TSObject.
    /// </summary>
    public class TSText : TSObject {
        #region Private Members

        /// <summary>
        /// TextNewLine has the same value as TextWrite and is the starting index for the extra
        /// commands numbered in multi-line output; the XmlRead switch uses only the other four
        /// names.
        /// </summary>
        private enum Command {
            SetColorFill = 0,
            TextBegin = 1,
            TextWrite = 2,
            TextEnd = 3,
            TextNewLine = 2
        }
    
        private TSCommand m_oColorFillCommand;
        private TSCommand m_oTextBeginCommand;
        private TSCommand m_oTextWriteCommand;
        private TSCommand m_oTextEndCommand;
        /// <summary>
        /// Decoded copy of the text, beside the encoded form kept in TextWrite.
        /// </summary>
        private string m_oText;
        #endregion Private Members

        #region Constructors
        /// <summary>
        /// Constructs a new member of TSText.
        /// </summary>
        /// <param name="pIndex">The commands index into the stamp.</param>
        public TSText(int pIndex)
            : base(pIndex) {

            // With empty text, XmlWrite writes nothing until text is set or read.
            m_oText = "";
            m_oColorFillCommand = new TSCommand((int)Command.SetColorFill);
            m_oTextBeginCommand = new TSCommand((int)Command.TextBegin);
            m_oTextWriteCommand = new TSCommand((int)Command.TextWrite);
            m_oTextEndCommand = new TSCommand((int)Command.TextEnd);
        }

        /// <summary>
        /// Constructs a new member of TSText with specified parameters.
        /// </summary>
        /// <param name="pIndex">The commands index into the stamp.</param>
        /// <param name="pFontSize">The text font size.</param>
        /// <param name="pText">The text string.</param>
        public TSText(int pIndex, PointF pLocation, String pFontName, double pFontSize, String pText, double red, double green, double blue)
            : base(pIndex) {
            this.m_oText = pText;
            // The colour components are formatted as given; StampColor writes fractions of 255
            // into the same three slots.
            m_oColorFillCommand = new TSCommand("SetColorFill", red.ToString("0.0000", StampData.NFI) + " " + green.ToString("0.0000", StampData.NFI) + " " + blue.ToString("0.0000", StampData.NFI), (int)Command.SetColorFill);
            // TextBegin Data slots: 0 is x, 1 is y, 2 the BBUrlEncoded font name and 3 the font
            // size, matching X, Y, FontName and FontSize.
            m_oTextBeginCommand = new TSCommand("TextBegin", pLocation.X.ToString("0.0000", StampData.NFI) + " " + pLocation.Y.ToString("0.0000", StampData.NFI) + " " + WebUtil.BBUrlEncode(pFontName) + " " + pFontSize.ToString("0.0000", StampData.NFI), (int)Command.TextBegin);
            m_oTextWriteCommand = new TSCommand("TextWrite", WebUtil.BBUrlEncode(pText), (int)Command.TextWrite);
            // TextEnd is given an empty data string, the same form XmlRead falls back to.
            m_oTextEndCommand = new TSCommand("TextEnd", "", (int)Command.TextEnd);
        }

        #endregion Constructors

        #region Public Properties

        public Color StampColor {

            get {
                return m_oColorFillCommand.GetColor(0);
            }

            set {
                Color lColor = value;
                // Channels become fractions of 255, for example 51 gives "0.2000"; alpha is not
                // stored.
                double red = ((double)lColor.R / 255);
                double green = ((double)lColor.G / 255);
                double blue = ((double)lColor.B / 255);
                m_oColorFillCommand.Data[0] = red.ToString("0.0000", StampData.NFI);
                m_oColorFillCommand.Data[1] = green.ToString("0.0000", StampData.NFI);
                m_oColorFillCommand.Data[2] = blue.ToString("0.0000", StampData.NFI);

            }
        }

        public string Text {
            // The getter decodes the TextWrite data rather than returning m_oText; the setter
            // keeps both in step.
            get { return WebUtil.BBUrlDecode(m_oTextWriteCommand.Data[0]); }

            set {
                m_oTextWriteCommand.Data[0] = WebUtil.BBUrlEncode(value);
                m_oText = value;
			}
        }

        public String FontName {
            // Slot 2 holds the name in BBUrlEncode form, so both directions go through the WebUtil
            // encoder.
            get { return WebUtil.BBUrlDecode(m_oTextBeginCommand.Data[2]); }

            set {
                m_oTextBeginCommand.Data[2] = WebUtil.BBUrlEncode(value);
            }
        }

        public String FontSize {
            // Stored and returned unchanged, so the caller picks the format; multi-line output
            // parses it as a double and truncates it.
            get { return m_oTextBeginCommand.Data[3]; }

            set {
                m_oTextBeginCommand.Data[3] = value;
            }
        }


        public int X {
            // The getter truncates toward zero, so "12.7500" reads as 12, and the setter writes a
            // whole number with no decimals.
            get { return (int)double.Parse(m_oTextBeginCommand.Data[0], StampData.NFI); }

            set { m_oTextBeginCommand.Data[0] = value.ToString(StampData.NFI); }
        }

        public int Y {
            // Same truncation and whole-number format as X, applied to slot 1.
            get { return (int)double.Parse(m_oTextBeginCommand.Data[1], StampData.NFI); }

            set { m_oTextBeginCommand.Data[1] = value.ToString(StampData.NFI); }
        }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Increments the command.
        /// </summary>
        /// <param name="pInc">The amount to increment.</param>
        public override void IncX(int pInc) {
            // The fraction is dropped, so "10.7500" moved by 5 becomes "15".
            int x = (int)double.Parse(m_oTextBeginCommand.Data[0], StampData.NFI);
            x += pInc;
            m_oTextBeginCommand.Data[0] = x.ToString(StampData.NFI);
        }
        /// <summary>
        /// Increments the command.
        /// </summary>
        /// <param name="pInc">The amount to increment.</param>
        public override void IncY(int pInc) {
            // Same truncation as IncX, applied to the y slot.
            int y = (int)double.Parse(m_oTextBeginCommand.Data[1], StampData.NFI);
            y += pInc;
            m_oTextBeginCommand.Data[1] = y.ToString(StampData.NFI);
        }

        /// <summary>
        /// Gets the string representation of the command.
        /// </summary>
        public override string Description {
            get {
                // Splitting on either '\n' or '\r' means "a\r\nb" gives three parts and shows as
                // "a...", while empty text gives one empty part and shows as "".
                string[] result = m_oText.Split(new char[2] { '\n', '\r' });
                string desc = "";
                if (result.Length == 1) {
                    desc = result[0];
                }
                else if (result.Length > 1) {
                    desc = result[0] + "...";
                }
                return desc;
            }
        }

        /// <summary>
        /// Gets the commands TSType.
        /// </summary>
        public override String TSType {
            // The same constant names the XML element in XmlWrite.
            get { return HL_TEXT; }
        }

        /// <summary>
        /// Writes the Command Tag.
        /// </summary>
        /// <param name="pXml">The XmlTextWriter object.</param>
        public override Boolean XmlWrite(XmlTextWriter pXml) {
            try {
                // Null or empty text writes no element at all and still returns true.
                if (!String.IsNullOrEmpty(m_oText)) {
                    pXml.WriteStartElement(HL_TEXT);
                    pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
                    m_oColorFillCommand.XmlWrite(pXml);
                    m_oTextBeginCommand.XmlWrite(pXml);
                    m_oTextWriteCommand.XmlWrite(pXml);
                    m_oTextEndCommand.XmlWrite(pXml);
                    pXml.WriteEndElement();
                }
                return true;
            }

            catch (Exception) {
                return false;
            }

        }

        /// <summary>
        /// Reads the Command Tag.
        /// </summary>
        /// <param name="pNode">An XmlNode object representing the command tag.</param>
        public override Boolean XmlRead(XmlNode pNode) {
            try {
                // A missing Index attribute throws inside the try, and the method returns false.
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                XmlNodeList oCommands = pNode.SelectNodes("Command");

                foreach (XmlNode oCommand in oCommands) {
                    int index = int.Parse(oCommand.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                    switch (index) {
                        case (int)Command.SetColorFill:
                            m_oColorFillCommand.XmlRead(oCommand);
                            break;
                        case (int)Command.TextBegin:
                            m_oTextBeginCommand.XmlRead(oCommand);
                            break;
                        case (int)Command.TextWrite:
                            m_oTextWriteCommand.XmlRead(oCommand);
                            // If the read leaves no data, a command holding an empty string takes
                            // its place, so Text and channel output have a slot 0.
                            if (m_oTextWriteCommand.Data != null) {
                                m_oText = WebUtil.BBUrlDecode(m_oTextWriteCommand.Data[0]);
                            } else {
                                m_oTextWriteCommand = new TSCommand("TextWrite", "", (int)Command.TextWrite);
                                m_oText = "";
                            }
                            break;
                        case (int)Command.TextEnd:
                            m_oTextEndCommand.XmlRead(oCommand);
                            break;
                    }

                }

                // Ensures a TextEnd with data exists even when the XML has none.
                if (m_oTextEndCommand.Data == null) {
                    m_oTextEndCommand = new TSCommand("TextEnd", "", (int)Command.TextEnd);
                }

                return true;
            }
            catch (Exception) {

                return false;
            }
        }

        /// <summary>
        /// Writes the command to the channel
        /// </summary>
        /// <param name="pChannel">The channel object.</param>
        /// <param name="pCommandState">The command state object.</param>
        public override Boolean TSChannelWrite(ATSChannel pChannel, CommandState pCommandState) {
            // In simple mode the stored commands go out unchanged, line breaks and all, inside the
            // encoded text.
            if (pChannel.UseSimpleText) {
                m_oColorFillCommand.TSChannelWrite(pChannel, pCommandState);
                m_oTextBeginCommand.TSChannelWrite(pChannel, pCommandState);
                m_oTextWriteCommand.TSChannelWrite(pChannel, pCommandState);
                m_oTextEndCommand.TSChannelWrite(pChannel, pCommandState);
            }
            else {
                m_oColorFillCommand.TSChannelWrite(pChannel, pCommandState);
                // Only "\r\n" splits lines here, so a lone '\n' stays inside a line even though
                // Description breaks on it.
                string[] result = m_oText.Split(new String[] { "\r\n" }, StringSplitOptions.None);
                if (result.Length == 1) {
                    m_oTextBeginCommand.TSChannelWrite(pChannel, pCommandState);
                    m_oTextWriteCommand.TSChannelWrite(pChannel, pCommandState);
                    m_oTextEndCommand.TSChannelWrite(pChannel, pCommandState);
                    return true;
                }
                // y and font size are truncated to integers before use. With y = 100 and size 12
                // the step is 13.8, so "A\r\n\r\nB" puts A at 100 and B at 72.4, because the empty
                // line also moves down one step.
                float ypos = (int)double.Parse(m_oTextBeginCommand.Data[1], StampData.NFI);
                float heightchangefor115 = (int)double.Parse(m_oTextBeginCommand.Data[3], StampData.NFI) * 1.15f;
                int newindex = (int)Command.TextNewLine;
                bool bOneIn = false;
                string sStartY = m_oTextBeginCommand.Data[1];

                // Write out the new lines
                for (int i = 0; i < result.Length; i++) {
                    string s = result[i];
                    if (!String.IsNullOrEmpty(s)) {
                        if (bOneIn) {
                            ypos = ypos - (heightchangefor115);
                            // This temporarily rewrites the start y and index of the TextBegin
                            // command; both are restored after the loop.
                            m_oTextBeginCommand.Data[1] = ypos.ToString(StampData.NFI);
                            m_oTextBeginCommand.Index = (int)newindex;
                            m_oTextBeginCommand.TSChannelWrite(pChannel, pCommandState);
                            newindex++;
                        } else {
                            // Leading empty lines already moved ypos, so "\r\nA" puts A at 86.2
                            // while keeping the TextBegin's own index of 1.
                            if (i > 0) {
                                m_oTextBeginCommand.Data[1] = ypos.ToString(StampData.NFI);
                            }
                            m_oTextBeginCommand.TSChannelWrite(pChannel, pCommandState);
                        }
                        // Each line gets a new TextWrite command with its own encoded text.
                        // Indices climb from TextNewLine, so the example with A and B numbers its
                        // commands 2, 3, then 4, 5, 6.
                        TSCommand tscwrite = new TSCommand("TextWrite", WebUtil.BBUrlEncode(s), (int)newindex);
                        tscwrite.TSChannelWrite(pChannel, pCommandState);
                        newindex++;
                        m_oTextEndCommand.Index = (int)newindex;
                        m_oTextEndCommand.TSChannelWrite(pChannel, pCommandState);
                        newindex++;
                        bOneIn = true;
                    } else {
                        ypos = ypos - (heightchangefor115);
                    }
                }
                m_oTextBeginCommand.Data[1] = sStartY;
                m_oTextBeginCommand.Index = (int)Command.TextBegin;
                m_oTextEndCommand.Index = (int)Command.TextEnd;
            }
            // The channel writes' results are not checked, so both paths report true.
            return true;
        }
        #endregion Methods
    }//End of Class: TSText
}//End of Namespace: Mirilix.Stamp.V1
