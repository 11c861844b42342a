/*
 * Holds a drawable polyline as TSCommand values kept as formatted strings: seven fixed commands
 * with indices 0 to 6 (pen width, line cap, line join, stroke color, fill color, gradient, start
 * point), then one XYC entry per added point, numbered from 7 upward through m_iCommand. The typed
 * properties convert between numbers or Color and those strings on each access, using NFI for the
 * numeric text. XmlWrite and XmlRead persist the same commands together with the Closed, Filled,
 * Gradient and OutLine flags. TSChannelWrite sends the commands to an ATSChannel in index order
 * and ends with one Filled or Stroke command, chosen by Fill.
 */
using System;
using Mirilix.Brewery.V1;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// Inherits m_iIndex, the NFI format provider and HighLighted from TSObject, and uses all three
    /// in its persistence and channel output.
    /// </summary>
    public class TSLinePath : TSObject
    {
        #region Public Functions


        /// <summary>
        /// Parses Data[0] and Data[1] of each point's m_Specifier back into a PointF, in the order
        /// the points were added. The start point is not included, so a path with no added points
        /// returns an empty list, and a value that fails to parse throws out of the method.
        /// </summary>
        public List<PointF> GetPoints()
        {
            List<PointF> pointList = new List<PointF>();
            foreach (XYC xyc in m_AL)
            {
                PointF pointXYC = new PointF(Single.Parse(xyc.m_Specifier.Data[0], NFI), Single.Parse(xyc.m_Specifier.Data[1], NFI));
                pointList.Add(pointXYC);
            }
            return pointList;
        }

        #endregion

        #region Private Members
        TSCommand m_PenWidth;
        TSCommand m_LineCap;
        TSCommand m_LineJoin;
        TSCommand m_StrokeColor;
        TSCommand m_FillColor;
        TSCommand m_StartPoint;
        TSCommand m_Gradient;

        

        /// <summary>
        /// Next command index to hand out. Indices 0 to 6 belong to the fixed commands, so it
        /// starts at 7 and AddPoint takes and increments it: after three AddPoint calls it is 10,
        /// Description reports 3 points, and TSChannelWrite gives its closing command index 10.
        /// </summary>
        int m_iCommand = 7;
        /// <summary>
        /// XYC point entries in insertion order; XmlRead clears and refills it.
        /// </summary>
        ArrayList m_AL;

        /// <summary>
        /// These flags are saved as XML attributes. m_fill picks the Filled or Stroke closing
        /// command, m_close is sent only in the Stroke case, m_gradient decides whether the
        /// gradient command is sent, and m_outLine goes into the Filled command's data.
        /// </summary>
        private bool m_fill = false;
        private bool m_close = false;
        private bool m_outLine = true;
        private bool m_gradient = false;
        #endregion


        #region Constructors
        /// <summary>
        /// Creates each fixed command from its index alone and starts with no points. XmlRead fills
        /// these commands by matching the Index attribute of each Command node against 0 to 6.
        /// </summary>
        public TSLinePath(int pIndex)
            : base(pIndex)
        {
            m_PenWidth = new TSCommand(0);
            m_LineCap = new TSCommand(1);
            m_LineJoin = new TSCommand(2);
            m_StrokeColor = new TSCommand(3);
            m_FillColor = new TSCommand(4);
            m_Gradient = new TSCommand(5);
            m_StartPoint = new TSCommand(6);
            m_iCommand = 7;
            m_AL = new ArrayList();
            m_fill = false;
            m_close = false;
            m_outLine = true;
            m_gradient = false;
        }

        /// <summary>
        /// Builds a path from the given pen settings, stroke color and start point. The fill color
        /// and all ten gradient values start at zero, and the gradient flag is off.
        /// </summary>
        public TSLinePath(int pIndex,int pPenWidth, int pLineCap, int pLineJoin, Color pStrokeColor,
            float pX, float pY)
            : base(pIndex)
        {
            m_PenWidth = new TSCommand("PenWidth", pPenWidth.ToString(NFI), 0);
            m_LineCap  = new TSCommand("LineCap", pLineCap.ToString(NFI), 1);
            m_LineJoin = new TSCommand("LineJoin", pLineJoin.ToString(NFI), 2);
            double temp;
            // Each channel byte becomes a fraction of 255 printed with six decimals, so R=255,
            // G=128, B=0 is stored as "1.000000,0.501961,0.000000"; alpha is not kept.
            temp = ((double)pStrokeColor.R) / 255.0;
            double temp2;
            temp2 = ((double)pStrokeColor.G) / 255.0;
            double temp3;
            temp3 = ((double)pStrokeColor.B) / 255.0;
            m_StrokeColor = new TSCommand("StrokeColor", temp.ToString("0.000000", NFI) + "," + temp2.ToString("0.000000", NFI) + "," + temp3.ToString("0.000000", NFI), 3);
            m_FillColor = new TSCommand("FillColor", "0.000000,0.000000,0.000000", 4);
            m_Gradient = new TSCommand("Gradient", "0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000,0.000000", 5);
            // pX and pY are formatted with NFI but no fixed pattern, so they keep the digits that
            // default float formatting gives rather than six decimals.
            m_StartPoint = new TSCommand("StartPoint", pX.ToString(NFI) + "," + pY.ToString(NFI), 6);
            m_iCommand = 7;
            m_fill = false;
            m_close = false;
            m_outLine = true;
            m_gradient = false;
            m_AL = new ArrayList();
        }

        /// <summary>
        /// Only turns the flag on. The stored gradient values stay as the constructor, XmlRead or
        /// an earlier SetGradient left them.
        /// </summary>
        public void SetGradient()
        {
            m_gradient = true;
        }

        /// <summary>
        /// Writes the gradient as ten values, each with six decimals: slots 0 to 3 hold p1.X, p1.Y,
        /// p2.X and p2.Y, and slots 4 to 9 hold the red, green and blue fractions of c1 and then
        /// c2. It then turns the flag on; the alpha of both colors is dropped.
        /// </summary>
        public void SetGradient(PointF p1, PointF p2, Color c1, Color c2)
        {
            m_Gradient.Data[0] = p1.X.ToString("0.000000", NFI);
            m_Gradient.Data[1] = p1.Y.ToString("0.000000", NFI);
            m_Gradient.Data[2] = p2.X.ToString("0.000000", NFI);
            m_Gradient.Data[3] = p2.Y.ToString("0.000000", NFI);

            double temp;
            temp = ((double)c1.R) / 255.0;
            double temp2;
            temp2 = ((double)c1.G) / 255.0;
            double temp3;
            temp3 = ((double)c1.B) / 255.0;

            m_Gradient.Data[4] = temp.ToString("0.000000", NFI);
            m_Gradient.Data[5] = temp2.ToString("0.000000", NFI);
            m_Gradient.Data[6] = temp3.ToString("0.000000", NFI);

            temp = ((double)c2.R) / 255.0;
            temp2 = ((double)c2.G) / 255.0;
            temp3 = ((double)c2.B) / 255.0;
            m_Gradient.Data[7] = temp.ToString("0.000000", NFI);
            m_Gradient.Data[8] = temp2.ToString("0.000000", NFI);
            m_Gradient.Data[9] = temp3.ToString("0.000000", NFI);

            m_gradient = true;
        }

        /// <summary>
        /// Sets the outputs to empty points and colors first, so they are assigned on every return,
        /// and returns false when the flag is off. Otherwise it parses the ten slots in the layout
        /// SetGradient writes, scaling each color fraction by 255 and casting the result to int.
        /// </summary>
        public bool TryGetGradient(out PointF p1, out PointF p2, out Color c1, out Color c2)
        {
            p1 = p2 = new PointF();
            c1 = c2 = new Color();

            if (!m_gradient)
            {
                return false;
            }
            
            // A parse failure, or a scaled component outside 0 to 255, lands in the catch and
            // returns false; for example, a stored 1.100000 gives 280, which Color.FromArgb
            // rejects. Outputs assigned before the failure keep their parsed values.
            try
            {
               p1.X = (float)Single.Parse(m_Gradient.Data[0], NFI);

                p1.Y = (float)Single.Parse(m_Gradient.Data[1], NFI);
                
                p2.X = (float)Single.Parse(m_Gradient.Data[2], NFI);

                p2.Y = (float)Single.Parse(m_Gradient.Data[3], NFI);

                int r, g, b;
                r = (int)(Double.Parse(m_Gradient.Data[4], NFI) * 255);
                g = (int)(Double.Parse(m_Gradient.Data[5], NFI) * 255);
                b = (int)(Double.Parse(m_Gradient.Data[6], NFI) * 255);
                c1 = Color.FromArgb(r, g, b);


                int r1, g1, b1;
                r1 = (int)(Double.Parse(m_Gradient.Data[7], NFI) * 255);
                g1 = (int)(Double.Parse(m_Gradient.Data[8], NFI) * 255);
                b1 = (int)(Double.Parse(m_Gradient.Data[9], NFI) * 255);
                c2 = Color.FromArgb(r1, g1, b1); 
                
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears only the flag and leaves the ten values in place, so a later SetGradient()
        /// without arguments sends them again.
        /// </summary>
        public void ClearGradient()
        {
            m_gradient = false;
        }

        /// <summary>
        /// Setting it also copies "True" or "False" into slot 10 of the gradient command's Data,
        /// which sits after the ten gradient values. XmlWrite saves the flag separately as the
        /// OutLine attribute.
        /// </summary>
        public bool Outline
        {
            get { return m_outLine; }
            set 
            { 
                m_outLine = value;
                m_Gradient.Data[10] = m_outLine.ToString();
            }
        }

        public bool Fill
        {
            get { return m_fill; }
            set { m_fill = value; }
        }

        /// <summary>
        /// Reaches the channel only when Fill is false, as the data of the Stroke command.
        /// </summary>
        public bool Close
        {
            get { return m_close; }
            set { m_close = value; }
        }

        /// <summary>
        /// Appends a point whose command index is the current m_iCommand and then bumps it. The
        /// first point added after construction gets index 7, and later points get rising indices
        /// in the order they are added.
        /// </summary>
        public void AddPoint(float pX, float pY)
        {
            float temp = pX;
            float temp2 = pY;

            XYC temp3 = new XYC(temp, temp2, m_iCommand++);
            m_AL.Add(temp3);
        }
        #endregion

        #region Override Functions

        /// <summary>
        /// The count comes from m_iCommand minus the seven fixed commands, not from m_AL.Count, so
        /// after XmlRead it follows the number of Command nodes that were read.
        /// </summary>
        public override string Description
        {
            get
            {
                return (m_iCommand - 7).ToString() + " Points ";
            }
        }
        public override string TSType
        {
            get
            {
                return "LinePath";
            }
        }
        /// <summary>
        /// Read-only. Outside the constructors, the start point changes only through IncX, IncY or
        /// XmlRead.
        /// </summary>
        public PointF StartPoint
        {
            get
            {
                float x = Single.Parse(m_StartPoint.Data[0], NFI);
                float y = Single.Parse(m_StartPoint.Data[1], NFI);
                return new PointF(x, y);
            }
        }
        
        /// <summary>
        /// Shifts the start point and every added point by pInc along X. Each value is parsed as a
        /// double and cast to Int32, which drops any fraction before the add, so 10.7 moved by 5 is
        /// stored as "15". The gradient points are not moved.
        /// </summary>
        public override void IncX(int pInc)
        {
            Int32 izzy = (Int32)Double.Parse(m_StartPoint.Data[0], NFI);
            izzy += pInc;
            m_StartPoint.Data[0] = izzy.ToString(NFI);

            foreach(XYC xyc in m_AL)
            {
                izzy = (Int32)Double.Parse(xyc.m_Specifier.Data[0], NFI);
                izzy += pInc;
                xyc.m_Specifier.Data[0] = izzy.ToString(NFI);
            }
        }

        /// <summary>
        /// Works like IncX, applied to the Y values in slot 1.
        /// </summary>
        public override void IncY(int pInc)
        {
            Int32 izzy = (Int32)Double.Parse(m_StartPoint.Data[1], NFI);
            izzy += pInc;
            m_StartPoint.Data[1] = izzy.ToString(NFI);
            foreach (XYC xyc in m_AL)
            {
                izzy = (Int32)Double.Parse(xyc.m_Specifier.Data[1], NFI);
                izzy += pInc;
                xyc.m_Specifier.Data[1] = izzy.ToString(NFI);
            }
        }
        /// <summary>
        /// Stored as integer text, so the getter throws if Data[0] holds a value such as "1.5" that
        /// int.Parse rejects.
        /// </summary>
        public int PenWidth
        {
            get
            {
                return int.Parse(m_PenWidth.Data[0], NFI);
            }
            set
            {
                m_PenWidth.Data[0] = value.ToString(NFI);
            }
        }
        /// <summary>
        /// No range check is made; any int is stored and later sent as it is.
        /// </summary>
        public int LineCap
        {
            get
            {
                return int.Parse(m_LineCap.Data[0], NFI);
            }
            set
            {
                m_LineCap.Data[0] = value.ToString(NFI);
            }
        }
        public int LineJoin
        {
            get
            {
                return int.Parse(m_LineJoin.Data[0], NFI);
            }
            set
            {
                m_LineJoin.Data[0] = value.ToString(NFI);
            }
        }

        /// <summary>
        /// The setter ignores alpha and the getter builds the color from red, green and blue only,
        /// so alpha always reads back as 255.
        /// </summary>
        public Color StrokeColor
        {
            get
            {
                // Reading rounds each scaled fraction back to the byte the setter stored.
                int r = (int)Math.Round(Double.Parse(m_StrokeColor.Data[0], NFI) * 255);
                int g = (int)Math.Round(Double.Parse(m_StrokeColor.Data[1], NFI) * 255);
                int b = (int)Math.Round(Double.Parse(m_StrokeColor.Data[2], NFI) * 255);
                return Color.FromArgb(r, g, b);
            }
            set
            {
                Color tempC = value;
                double r = ((double)tempC.R) / 255.0;
                double g = ((double)tempC.G) / 255.0;
                double b = ((double)tempC.B) / 255.0;
                m_StrokeColor.Data[0] = r.ToString("0.000000", NFI);
                m_StrokeColor.Data[1] = g.ToString("0.000000", NFI);
                m_StrokeColor.Data[2] = b.ToString("0.000000", NFI);

            }
        }

        /// <summary>
        /// Uses the same fraction encoding as StrokeColor: setting R=128 stores 0.501961, and
        /// reading it back gives 0.501961*255 = 128.000055, which rounds to 128.
        /// </summary>
        public Color FillColor
        {
            get
            {
                int r = (int)Math.Round(Double.Parse(m_FillColor.Data[0], NFI) * 255);
                int g = (int)Math.Round(Double.Parse(m_FillColor.Data[1], NFI) * 255);
                int b = (int)Math.Round(Double.Parse(m_FillColor.Data[2], NFI) * 255);
                return Color.FromArgb(r, g, b);
            }
            set
            {
                Color tempC = value;
                double r = ((double)tempC.R) / 255.0;
                double g = ((double)tempC.G) / 255.0;
                double b = ((double)tempC.B) / 255.0;
                m_FillColor.Data[0] = r.ToString("0.000000", NFI);
                m_FillColor.Data[1] = g.ToString("0.000000", NFI);
                m_FillColor.Data[2] = b.ToString("0.000000", NFI);

            }
        }

        /// <summary>
        /// Writes one LinePath element with Index and the four flags as attributes, the flags as
        /// "True" or "False". Its children are the seven fixed commands in index order, then the
        /// points in insertion order. Any exception makes it return false.
        /// </summary>
        public override bool XmlWrite(XmlTextWriter pXml)
        {
            bool fResult = true;
            try
            {
                pXml.WriteStartElement("LinePath");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                pXml.WriteAttributeString("Closed", m_close.ToString());
                pXml.WriteAttributeString("Filled", m_fill.ToString());
                pXml.WriteAttributeString("Gradient", m_gradient.ToString());
                pXml.WriteAttributeString("OutLine", m_outLine.ToString());
                m_PenWidth.XmlWrite(pXml);
                m_LineCap.XmlWrite(pXml);
                m_LineJoin.XmlWrite(pXml);
                m_StrokeColor.XmlWrite(pXml);
                m_FillColor.XmlWrite(pXml);
                m_Gradient.XmlWrite(pXml);
                m_StartPoint.XmlWrite(pXml);
                foreach (XYC xyc in m_AL)
                {
                    xyc.XmlWrite(pXml);
                }
               
                
                pXml.WriteEndElement();
            }
            catch (Exception)
            {

                fResult = false;
            }
            return fResult;
        }
        /// <summary>
        /// Clears the points and rebuilds m_iCommand from zero. It adds one for each recognized
        /// fixed Command and one for each Command inside every SubDictionaryEntry, so a node with
        /// all seven fixed commands and three single-command entries ends with m_iCommand at 10.
        /// </summary>
        public override bool XmlRead(XmlNode pNode)
        {
            bool fResult = true;
            try
            {
                m_AL.Clear();
                m_iCommand = 0;
                // Boolean.Parse accepts the "True"/"False" text that XmlWrite produces. A missing
                // attribute makes GetNamedItem return null, and reading its Value throws, so the
                // read returns false.
                m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                m_close = Boolean.Parse(pNode.Attributes.GetNamedItem("Closed").Value);
                m_fill = Boolean.Parse(pNode.Attributes.GetNamedItem("Filled").Value);
                m_gradient = Boolean.Parse(pNode.Attributes.GetNamedItem("Gradient").Value);
                m_outLine=  Boolean.Parse(pNode.Attributes.GetNamedItem("OutLine").Value);
                XmlNodeList xList = pNode.SelectNodes("Command");
                foreach (XmlNode node in xList)
                {
                    int id = Int32.Parse(node.Attributes.GetNamedItem("Index").Value, NFI);
                    // Command nodes whose Index falls outside 0 to 6 are skipped and not counted.
                    switch (id)
                    {
                        case 0:
                            m_PenWidth.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 1:
                            m_LineCap.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 2:
                            m_LineJoin.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 3:
                            m_StrokeColor.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 4:
                            m_FillColor.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 5:
                            m_Gradient.XmlRead(node);
                            m_iCommand++;
                            break;
                        case 6:
                            m_StartPoint.XmlRead(node);
                            m_iCommand++;
                            break;
                    }
                }

                // Each entry becomes one XYC built from the entry's Index. Only its Command with
                // Index 0 is loaded into m_Specifier, but every Command child increments
                // m_iCommand.
                xList = pNode.SelectNodes("SubDictionary/SubDictionaryEntry");
                foreach (XmlNode node in xList)
                {
                    XmlNodeList xList3 = node.SelectNodes("Command");
                    int zz = Int32.Parse(node.Attributes.GetNamedItem("Index").Value, NFI);
                    XYC tempXYC = new XYC(zz);
                    foreach (XmlNode node2 in xList3)
                    {                        
                        int zz2 = Int32.Parse(node2.Attributes.GetNamedItem("Index").Value, NFI);
                        m_iCommand++;
                        switch(zz2)
                        {
                            case 0:
                                tempXYC.m_Specifier.XmlRead(node2);
                                break;
                        }
                    }
                    // Points are appended in document order, and that order sets the output order
                    // for XmlWrite, GetPoints and TSChannelWrite.
                    m_AL.Add(tempXYC);

                }
            }
            catch (Exception)
            {

                // On failure, the fields and points read before the exception keep their new
                // values.
                fResult = false;
            }
            return fResult;
        }

        /// <summary>
        /// Sends the fixed commands in index order, skipping the gradient unless its flag is set,
        /// and then every point. The results of these writes are not checked, and the method
        /// returns true.
        /// </summary>
        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            m_PenWidth.TSChannelWrite(pChannel, pCommandState);
            m_LineCap.TSChannelWrite(pChannel, pCommandState);
            m_LineJoin.TSChannelWrite(pChannel, pCommandState);
            m_StrokeColor.TSChannelWrite(pChannel, pCommandState);
            m_FillColor.TSChannelWrite(pChannel, pCommandState);
            if (m_gradient)
            {
                m_Gradient.TSChannelWrite(pChannel, pCommandState);
            }
           
            m_StartPoint.TSChannelWrite(pChannel, pCommandState);

            foreach (XYC xyc in m_AL)
            {
                xyc.TSChannelWrite(pChannel, pCommandState);
            }


            // HighLighted applies only to the closing command. It is reset to false afterwards, so
            // the shared command state is left unhighlighted for whatever is written next.
            pCommandState.HighLighted = HighLighted;

            // The Filled command carries the outline flag followed by "Line", as in "True,Line",
            // and uses index m_iCommand, the index after the last point.
            if (m_fill)
            {
                //finish filling
                TSCommand tempCommand = new TSCommand("Filled", m_outLine.ToString()+",Line", m_iCommand);
                tempCommand.TSChannelWrite(pChannel, pCommandState);
            }
            else
            {
                // When Fill is false, a Stroke command with the same index carries only the closed
                // flag, such as "False" for an open line.
                TSCommand tempCommand = new TSCommand("Stroke", m_close.ToString(), m_iCommand);
                tempCommand.TSChannelWrite(pChannel, pCommandState);
            }


            pCommandState.HighLighted = false;
            return true;
        }


        #endregion
    }
}
