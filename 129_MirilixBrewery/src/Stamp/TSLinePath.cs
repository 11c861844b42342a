/*
 * Builds a stamp path out of seven header commands (pen width, line cap, line join, stroke colour,
 * fill colour, gradient data and start position) and a list of points, all held as text in
 * TSCommand data strings. Setters and IncX/IncY edit those strings in place, and colours are
 * stored as 0–1 fractions with six decimals that the getters turn back into 0–255 values. XmlWrite
 * and XmlRead save and restore the same headers and points. GDIWrite and PDFWriter replay them in
 * a fixed order: the headers, the gradient command only when the gradient flag is on, the points,
 * then a generated Fill or Close command.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace Mirilix.Brewery.Stamp {
    public class TSLinePath : Mirilix.Brewery.Stamp.TSObject {
        private TSCommand m_cPath0;
        private TSCommand m_cPath1;
        private TSCommand m_cPath2;
        private TSCommand m_cPath3;
        private TSCommand m_cPath4;
        private TSCommand m_cPath5;
        private TSCommand m_cPath6;
        /// <summary>
        /// Index for the next point; it starts at 7, one past the seven header commands. The
        /// closing Fill or Close command in the writers takes whatever value is left after the last
        /// point.
        /// </summary>
        private int m_iArrayIndex;
        /// <summary>
        /// TSPoint objects in the order added; both writers walk the list in this order, so it is
        /// also the drawing order.
        /// </summary>
        private ArrayList m_PathArray;
        /// <summary>
        /// These four flags are written as XML attributes. Fill picks the closing command, and
        /// gradient decides whether the Path5 command is emitted.
        /// </summary>
        private bool m_Fill;
        private bool m_bClosePath;
        private bool m_bOutlineColor;
        private bool m_bGradient;

        /// <summary>
        /// Creates each header command from its type alone, with no name or data given here, and
        /// sets the same flag defaults and starting index as the full constructor.
        /// </summary>
        public TSLinePath(int pIndex) : base(pIndex) {
            m_cPath0 = new TSCommand(CommandType.Path0);
            m_cPath1 = new TSCommand(CommandType.Path1);
            m_cPath2 = new TSCommand(CommandType.Path2);
            m_cPath3 = new TSCommand(CommandType.Path3);
            m_cPath4 = new TSCommand(CommandType.Path4);
            m_cPath5 = new TSCommand(CommandType.Path5);
            m_cPath6 = new TSCommand(CommandType.Path6);
            m_iArrayIndex = 7;
            m_PathArray = new ArrayList();
            m_Fill = false;
            m_bClosePath = false;
            m_bOutlineColor = true;
            m_bGradient = false;
        }

        public TSLinePath(int pIndex, int pPenWidth, int pLineCap, int pLineJoin, Color pStrokeColor, float pX, float pY) : base(pIndex) {
            m_cPath0 = new TSCommand("PenWidth", pPenWidth.ToString(NFI), CommandType.Path0);
            m_cPath1 = new TSCommand("LineCap", pLineCap.ToString(NFI), CommandType.Path1);
            m_cPath2 = new TSCommand("LineJoin", pLineJoin.ToString(NFI), CommandType.Path2);
            // Each channel becomes a fraction of 255, so R = 128 gives 0.50196… and is stored as
            // "0.501961".
            double red = (double)pStrokeColor.R / (double)255;
            double green = (double)pStrokeColor.G / (double)255;
            double blue = (double)pStrokeColor.B / (double)255;
            m_cPath3 = new TSCommand("StrokeColor", red.ToString("0.000000", NFI) + "," + green.ToString("0.000000", NFI) + "," + blue.ToString("0.000000", NFI), CommandType.Path3);
            m_cPath4 = new TSCommand("FillColor", "0.000000,0.000000,0.000000", CommandType.Path4);
            // Default gradient data: two endpoints and two colours, all zero, until SetGradient
            // fills them in, and the outline flag that Outline sets.
            m_cPath5 = new TSCommand("FillColor1", "0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,True", CommandType.Path5);
            // The position uses the default float format rather than six decimals, so 12.5 is
            // stored as "12.5".
            m_cPath6 = new TSCommand("Position", pX.ToString(NFI) + "," + pY.ToString(NFI), CommandType.Path6);
            // The first AddPoint call after this gets index 7.
            m_iArrayIndex = 7;
            m_Fill = false;
            m_bClosePath = false;
            m_bOutlineColor = true;
            m_bGradient = false;
            m_PathArray = new ArrayList();
        }

        /// <summary>
        /// Turns the gradient on while keeping whatever Path5 already holds; after the full
        /// constructor that is all zeros.
        /// </summary>
        public void SetGradient() {
            m_bGradient = true;
        }

        /// <summary>
        /// Slots 0–3 take the two endpoints and slots 4–9 take the two colours as fractions, so a
        /// white c1 gives "1.000000" three times. Slot 10, the outline flag, is left alone.
        /// </summary>
        public void SetGradient(PointF p1, PointF p2, Color c1, Color c2) {
            m_cPath5.Data[0] = p1.X.ToString("0.000000", NFI);
            m_cPath5.Data[1] = p1.Y.ToString("0.000000", NFI);
            m_cPath5.Data[2] = p2.X.ToString("0.000000", NFI);
            m_cPath5.Data[3] = p2.Y.ToString("0.000000", NFI);
			double red1 = (double)c1.R / (double)255;
			double green1 = (double)c1.G / (double)255;
			double blue1 = (double)c1.B / (double)255;
			double red2 = (double)c2.R / (double)255;
			double green2 = (double)c2.G / (double)255;
			double blue2 = (double)c2.B / (double)255;
            m_cPath5.Data[4] = red1.ToString("0.000000", NFI);
            m_cPath5.Data[5] = green1.ToString("0.000000", NFI);
            m_cPath5.Data[6] = blue1.ToString("0.000000", NFI);
            m_cPath5.Data[7] = red2.ToString("0.000000", NFI);
            m_cPath5.Data[8] = green2.ToString("0.000000", NFI);
            m_cPath5.Data[9] = blue2.ToString("0.000000", NFI);
            m_bGradient = true;
        }

        /// <summary>
        /// Only the flag is cleared; the Path5 data stays, so a later SetGradient() brings back the
        /// previous endpoints and colours.
        /// </summary>
        public void ClearGradient() {
            m_bGradient = false;
        }

        public bool Outline {
            get {
                return m_bOutlineColor;
            }

            // The flag is mirrored into Path5 slot 10 as "True" or "False". The writers also put
            // the same value into the generated Fill command.
            set {
                m_bOutlineColor = value;
                m_cPath5.Data[10] = m_bOutlineColor.ToString();
            }
        }

        /// <summary>
        /// Read only by the writers; when true, a Fill command replaces the Close command, so Close
        /// has no effect.
        /// </summary>
        public bool Fill {
            get {
                return m_Fill;
            }

            set {
                m_Fill = value;
            }
        }

        public bool Close {
            get {
                return m_bClosePath;
            }

            set {
                m_bClosePath = value;
            }
        }

        /// <summary>
        /// The point takes the current counter value, and the counter then moves on; the third
        /// point added after construction gets index 9.
        /// </summary>
        public void AddPoint(float pX, float pY) {
            TSPoint point = new TSPoint(pX, pY, m_iArrayIndex++);
            m_PathArray.Add(point);
        }

        /// <summary>
        /// Counts points through the counter: two AddPoint calls leave it at 9, so this reads "2
        /// Points".
        /// </summary>
        public override string Description {
            get {
                return (m_iArrayIndex - 7).ToString() + " Points";
            }
        }

        public override string TSType {
            get {
                return ("Path");
            }
        }

        /// <summary>
        /// Moves the position and every point by the same amount. Each value is parsed as a double
        /// and cast to int, which truncates toward zero first: "12.5" plus 3 becomes "15", and
        /// "-2.5" plus 0 becomes "-2".
        /// </summary>
        public override void IncX(int pInc) {
            int Pos;

            Pos = (int)double.Parse(m_cPath6.Data[0], NFI);
            Pos += pInc;
            m_cPath6.Data[0] = Pos.ToString(NFI);

            foreach (TSPoint point in m_PathArray) {
                Pos = (int)double.Parse(point.m_cPath.Data[0], NFI);
                Pos += pInc;
                point.m_cPath.Data[0] = Pos.ToString(NFI);
            }
        }

		/// <summary>
		/// Same as IncX, applied to slot 1 (Y) of the position and of each point.
		/// </summary>
		public override void IncY(int pInc) {
			int Pos;
			
			Pos = (int)double.Parse(m_cPath6.Data[1], NFI);
			Pos += pInc;
			m_cPath6.Data[1] = Pos.ToString(NFI);
			
			foreach(TSPoint point in m_PathArray) {
				Pos = (int)double.Parse(point.m_cPath.Data[1], NFI);
				Pos += pInc;
				point.m_cPath.Data[1] = Pos.ToString(NFI);
			}
		}

        /// <summary>
        /// int.Parse needs whole-number text in slot 0; the setter always writes that, but a read
        /// from XML could store other text.
        /// </summary>
        public int PenWidth {
            get {
                return int.Parse(m_cPath0.Data[0], NFI);
            }

            set {
                m_cPath0.Data[0] = value.ToString(NFI);
            }
        }

        public int LineCap {
            get {
                return int.Parse(m_cPath1.Data[0], NFI);
            }

            set {
                m_cPath1.Data[0] = value.ToString(NFI);
            }
        }

        public int LineJoin {
            get {
                return int.Parse(m_cPath2.Data[0], NFI);
            }

            set {
                m_cPath2.Data[0] = value.ToString(NFI);
            }
        }

        public Color StrokeColor {
            get {
				// Rounding undoes the setter: "0.007843" * 255 = 1.99997 becomes 2, so a colour
				// stored by the setter reads back unchanged.
				int red = (int)Math.Round(double.Parse(m_cPath3.Data[0], NFI) * 255);
				int green = (int)Math.Round(double.Parse(m_cPath3.Data[1], NFI) * 255);
				int blue = (int)Math.Round(double.Parse(m_cPath3.Data[2], NFI) * 255);
                return Color.FromArgb(red, green, blue);
            }

            // Only R, G and B are stored, and the getter builds the colour with Color.FromArgb(r,
            // g, b), which is opaque, so any alpha is lost.
            set {
                Color c = value;
                double red = (double)c.R / (double)255;
                double green = (double)c.G / (double)255;
                double blue = (double)c.B / (double)255;
                m_cPath3.Data[0] = red.ToString("0.000000", NFI);
                m_cPath3.Data[1] = green.ToString("0.000000", NFI);
                m_cPath3.Data[2] = blue.ToString("0.000000", NFI);
            }
        }

        /// <summary>
        /// Same fraction conversion as StrokeColor, applied to Path4; the full constructor starts
        /// it at black.
        /// </summary>
        public Color FillColor {
            get {
				int red = (int)Math.Round(double.Parse(m_cPath4.Data[0], NFI) * 255);
				int green = (int)Math.Round(double.Parse(m_cPath4.Data[1], NFI) * 255);
				int blue = (int)Math.Round(double.Parse(m_cPath4.Data[2], NFI) * 255);
                return Color.FromArgb(red, green, blue);
            }

            set {
                Color c = value;
                double red = (double)c.R / (double)255;
                double green = (double)c.G / (double)255;
                double blue = (double)c.B / (double)255;
                m_cPath4.Data[0] = red.ToString("0.000000", NFI);
                m_cPath4.Data[1] = green.ToString("0.000000", NFI);
                m_cPath4.Data[2] = blue.ToString("0.000000", NFI);
            }
        }

        /// <remarks>
        /// This function writes the element to the passed XML writer.
        /// </remarks>
        /// <param name="pXml">
        /// XmlTextWriter - The XML writer to write the
        /// element to.
        /// </param>
        /// <returns>
        /// Bool - True if successful, false if there is an error.
        /// </returns>
        public override bool XmlWrite(XmlTextWriter pXml) {
            // Bools go out as "True"/"False", which is what XmlRead's bool.Parse expects. All
            // seven headers are written whatever the gradient flag is, so gradient data survives
            // while the gradient is switched off.
            try {
                pXml.WriteStartElement("TSLinePath");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                pXml.WriteAttributeString("bClosePath", m_bClosePath.ToString());
                pXml.WriteAttributeString("bFill", m_Fill.ToString());
                pXml.WriteAttributeString("bGradient", m_bGradient.ToString());
                pXml.WriteAttributeString("bOutline", m_bOutlineColor.ToString());

                m_cPath0.XmlWrite(pXml);
                m_cPath1.XmlWrite(pXml);
                m_cPath2.XmlWrite(pXml);
                m_cPath3.XmlWrite(pXml);
                m_cPath4.XmlWrite(pXml);
                m_cPath5.XmlWrite(pXml);
                m_cPath6.XmlWrite(pXml);

                foreach (TSPoint point in m_PathArray) {
                    point.XmlWrite(pXml);
                }

                pXml.WriteEndElement();
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Restores the flags, the header commands and the points from a TSLinePath element written
        /// by XmlWrite.
        /// </summary>
        public override bool XmlRead(XmlNode pNode) {
            try {
                m_PathArray.Clear();
                // The counter is rebuilt by counting: one for each matched header command and one
                // for each command inside each point. Seven headers and two single-command points
                // give 9, the same value two AddPoint calls would leave.
                m_iArrayIndex = 0;
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                m_bClosePath = bool.Parse(pNode.Attributes.GetNamedItem("bClosePath").Value);
                m_Fill = bool.Parse(pNode.Attributes.GetNamedItem("bFill").Value);
                m_bGradient = bool.Parse(pNode.Attributes.GetNamedItem("bGradient").Value);
                m_bOutlineColor = bool.Parse(pNode.Attributes.GetNamedItem("bOutline").Value);

                // A relative XPath name selects only direct children, so the commands nested under
                // TSPoint elements are not matched here.
                XmlNodeList xnList = pNode.SelectNodes("TS_Command");

                foreach (XmlNode xlNode in xnList) {
                    int iCommand = int.Parse(xlNode.Attributes.GetNamedItem("Index").Value, NFI);

                    // A command whose Index matches none of the seven types is skipped and not
                    // counted.
                    switch (iCommand) {
                        case (int)CommandType.Path0:
                            m_cPath0.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path1:
                            m_cPath1.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path2:
                            m_cPath2.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path3:
                            m_cPath3.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path4:
                            m_cPath4.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path5:
                            m_cPath5.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                        case (int)CommandType.Path6:
                            m_cPath6.XmlRead(xlNode);
                            m_iArrayIndex++;
                            break;
                    }
                }

                xnList = pNode.SelectNodes("TSPoint");

                foreach (XmlNode xlNode in xnList) {
                    XmlNodeList xlCommands = xlNode.SelectNodes("TS_Command");
                    // The point keeps the index stored in the file, not the counter value; points
                    // added later with AddPoint continue from the rebuilt counter.
                    int iPoint = int.Parse(xlNode.Attributes.GetNamedItem("Index").Value, NFI);
                    TSPoint point = new TSPoint(iPoint);

                    foreach (XmlNode xlComNode in xlCommands) {
                        int iCommand = int.Parse(xlComNode.Attributes.GetNamedItem("Index").Value, NFI);
                        m_iArrayIndex++;

                        // Only the Point0 command is loaded into the point; any other command is
                        // still counted but ignored.
                        switch (iCommand) {
                            case (int)CommandType.Point0:
                                point.m_cPath.XmlRead(xlComNode);
                                break;
                        }
                    }

                    m_PathArray.Add(point);
                }

                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Draws in a fixed order: the headers, with Path5 only when the gradient flag is on, then
        /// the position and the points, then one closing command. It always returns true.
        /// </summary>
        public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState) {
            m_cPath0.GDIWrite(pGraphics, pCommandState);
            m_cPath1.GDIWrite(pGraphics, pCommandState);
            m_cPath2.GDIWrite(pGraphics, pCommandState);
            m_cPath3.GDIWrite(pGraphics, pCommandState);
            m_cPath4.GDIWrite(pGraphics, pCommandState);
            if (m_bGradient)
                m_cPath5.GDIWrite(pGraphics, pCommandState);
            m_cPath6.GDIWrite(pGraphics, pCommandState);

            foreach (TSPoint pt in m_PathArray) {
                pt.GDIWrite(pGraphics, pCommandState);
            }

            // Highlighting is switched on only around the closing command and then set to false,
            // not restored to its earlier value.
            pCommandState.HighLighted = HighLighted;

            if (m_Fill == true) {
                // The closing command is built on the spot from the current counter, one past the
                // last point. Its data is the outline flag followed by a fixed suffix.
                TSCommand close = new TSCommand("Fill", m_bOutlineColor.ToString() + ",0.000000,1", m_iArrayIndex);
                close.GDIWrite(pGraphics, pCommandState);
            }
            else {
                TSCommand close = new TSCommand("Close", m_bClosePath.ToString(), m_iArrayIndex);
                close.GDIWrite(pGraphics, pCommandState);
            }
            pCommandState.HighLighted = false;
            return true;
        }

        /// <summary>
        /// Emits the same sequence as GDIWrite into the PDF appearance stream, without the
        /// highlight handling, and always returns true.
        /// </summary>
        public override bool PDFWriter(PDFMark.AppearanceStream pApStream, CommandState pCommandState) {
            m_cPath0.PDFWriter(pApStream, pCommandState);
            m_cPath1.PDFWriter(pApStream, pCommandState);
            m_cPath2.PDFWriter(pApStream, pCommandState);
            m_cPath3.PDFWriter(pApStream, pCommandState);
            m_cPath4.PDFWriter(pApStream, pCommandState);
            if (m_bGradient)
                m_cPath5.PDFWriter(pApStream, pCommandState);
            m_cPath6.PDFWriter(pApStream, pCommandState);

            foreach (TSPoint pt in m_PathArray) {
                pt.PDFWriter(pApStream, pCommandState);
            }

            if (m_Fill == true) {
                TSCommand close = new TSCommand("Fill", m_bOutlineColor.ToString() + ",0.000000,1", m_iArrayIndex);
                close.PDFWriter(pApStream, pCommandState);
            }
            else {
                TSCommand close = new TSCommand("Close", m_bClosePath.ToString(), m_iArrayIndex);
                close.PDFWriter(pApStream, pCommandState);
            }
            return true;
        }
    }
}
