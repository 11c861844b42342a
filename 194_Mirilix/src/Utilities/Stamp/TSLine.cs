/*
 * Describes a stroked line between two points as six commands with fixed indices 0 to 5: pen
 * width, line cap, color, first point, second point and a Stroke operation. Every value is kept as
 * text in each command's Data. The properties and move methods therefore parse and reformat that
 * text on each access instead of caching numbers. XmlWrite and TSChannelWrite emit the commands in
 * index order, and XmlRead routes each stored Command back to its slot by that index.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;
using System.Drawing;

namespace Mirilix.Utilities.Stamp
{
    #region TSLine

    public class TSLine : TSObject
    {
        private TSCommand m_oPenWidthCommand;
        private TSCommand m_oLineCapCommand;
        private TSCommand m_oLineColorCommand;
        private TSCommand m_oPoint1Command;
        private TSCommand m_oPoint2Command;
        private TSCommand m_oDrawCommand;

        public TSLine(int pIndex)
            : base(pIndex)
        {
            // These indices must match the cases in XmlRead, which uses them to route stored
            // commands. This form leaves the values to be loaded from XML.
            m_oPenWidthCommand = new TSCommand(0);
            m_oLineCapCommand = new TSCommand(1);
            m_oLineColorCommand = new TSCommand(2);
            m_oPoint1Command = new TSCommand(3);
            m_oPoint2Command = new TSCommand(4);
            m_oDrawCommand = new TSCommand(5);
        }

        public TSLine(int pIndex, PointF p1, PointF p2, int pPenWidth,
            double r, double g, double b, int pLineCap)
            : base(pIndex)
        {
            m_oPenWidthCommand = new TSCommand("PenWidth", pPenWidth.ToString(NFI), 0);
            m_oLineCapCommand = new TSCommand("LineCap", pLineCap.ToString(NFI), 1);
            // Color components are 0..1 fractions, the same scale LineColor converts to and from.
            // For example, r = 1, g = 0.5, b = 0 is stored as three nine-decimal fields.
            m_oLineColorCommand = new TSCommand("LineColor", r.ToString("0.000000000", NFI) + "," +
                g.ToString("0.000000000", NFI) + "," + b.ToString("0.000000000", NFI), 2);
            m_oPoint1Command = new TSCommand("Point1", p1.X.ToString("0.000000000", NFI) + "," +
                p1.Y.ToString("0.000000000", NFI), 3);
            m_oPoint2Command = new TSCommand("Point2", p2.X.ToString("0.000000000", NFI) + "," +
                p2.Y.ToString("0.000000000", NFI), 4);
            // The drawing operation is fixed to Stroke and is written last, so the pen, cap, color
            // and points all precede it.
            m_oDrawCommand = new TSCommand("Op", "Stroke", 5);
        }

        public Int32 LineCap
        {
            // Pen width and cap are stored as whole numbers, so they are read back with
            // Int32.Parse using NFI.
            get { return Int32.Parse(m_oLineCapCommand.Data[0], NFI); }
            set { m_oLineCapCommand.Data[0] = value.ToString(NFI); }
        }

        public Int32 PenWidth
        {
            get { return Int32.Parse(m_oPenWidthCommand.Data[0], NFI); }
            set { m_oPenWidthCommand.Data[0] = value.ToString(NFI); }
        }

        /// <summary>
        /// Data[0] holds X and Data[1] holds Y, and the setter writes both back to nine decimals. A
        /// coordinate smaller in magnitude than 0.0000000005 therefore comes back as 0.
        /// </summary>
        public PointF Point1
        {
            get
            {
                float x = (float)float.Parse(m_oPoint1Command.Data[0], NFI);
                float y = (float)float.Parse(m_oPoint1Command.Data[1], NFI);
                return new PointF(x, y);
            }
            set
            {
                PointF p1 = (PointF)value;
                m_oPoint1Command.Data[0] = p1.X.ToString("0.000000000", NFI);
                m_oPoint1Command.Data[1] = p1.Y.ToString("0.000000000", NFI);
            }
        }


        public PointF Point2
        {
            get
            {
                float x = (float)float.Parse(m_oPoint2Command.Data[0], NFI);
                float y = (float)float.Parse(m_oPoint2Command.Data[1], NFI);
                return new PointF(x, y);
            }
            set
            {
                PointF p2 = (PointF)value;
                m_oPoint2Command.Data[0] = p2.X.ToString("0.000000000", NFI);
                m_oPoint2Command.Data[1] = p2.Y.ToString("0.000000000", NFI);
            }
        }

        /// <summary>
        /// Converts between 0..1 fractions and 0..255 bytes, rounding on the way back: 128 is
        /// stored as 0.501960784, which reads back as 127.99999992 and gives 128.
        /// </summary>
        public Color LineColor
        {
            get
            {
                // Math.Round brings each product back to the nearest whole byte. A stored fraction
                // above 1 or below 0 would give a value outside 0..255, which Color.FromArgb
                // rejects with an exception.
                int R = (int)Math.Round(double.Parse(m_oLineColorCommand.Data[0], NFI) * 255);
                int G = (int)Math.Round(double.Parse(m_oLineColorCommand.Data[1], NFI) * 255);
                int B = (int)Math.Round(double.Parse(m_oLineColorCommand.Data[2], NFI) * 255);
                return Color.FromArgb(R, G, B);
            }
            set
            {
                Color color = (Color)value;
                // Alpha is dropped because only R, G and B are stored, so a read always returns an
                // opaque color.
                double R = (double)color.R / 255;
                double G = (double)color.G / 255;
                double B = (double)color.B / 255;
                m_oLineColorCommand.Data[0] = R.ToString("0.000000000", NFI);
                m_oLineColorCommand.Data[1] = G.ToString("0.000000000", NFI);
                m_oLineColorCommand.Data[2] = B.ToString("0.000000000", NFI);
            }
        }

        public override String Description
        {
            get
            {
                // Casting to Int32 drops the fraction toward zero. For example, points (10.7,
                // 20.2) and (-3.9, 5) give "(10,20) - (-3,5)".
                string l1 = "(" + ((Int32)Point1.X).ToString() + "," + ((Int32)Point1.Y).ToString() + ")";
                string l2 = "(" + ((Int32)Point2.X).ToString() + "," + ((Int32)Point2.Y).ToString() + ")";
                return l1 + " - " + l2;
            }
        }

        public override String TSType
        {
            get { return "Line"; }
        }

        public override void IncX(int pInc)
        {
            // Both endpoints move by the same amount, so the line shifts without changing its
            // length or slope. For example, X values 10 and 50 with pInc -4 become 6 and 46, and Y
            // is left alone.
            float p1x = (float)float.Parse(m_oPoint1Command.Data[0], NFI);
            float p2x = (float)float.Parse(m_oPoint2Command.Data[0], NFI);
            p1x += pInc;
            p2x += pInc;
            m_oPoint1Command.Data[0] = p1x.ToString("0.000000000", NFI);
            m_oPoint2Command.Data[0] = p2x.ToString("0.000000000", NFI);
        }

        public override void IncY(int pInc)
        {
            // Same steps as IncX but on Data[1], the Y fields of both points.
            float p1y = (float)float.Parse(m_oPoint1Command.Data[1], NFI);
            float p2y = (float)float.Parse(m_oPoint2Command.Data[1], NFI);
            p1y += pInc;
            p2y += pInc;
            m_oPoint1Command.Data[1] = p1y.ToString("0.000000000", NFI);
            m_oPoint2Command.Data[1] = p2y.ToString("0.000000000", NFI);
        }

        public override Boolean XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("Line");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                // Commands are written in index order 0 to 5. XmlRead does not depend on this
                // order, since it routes each command by its Index attribute.
                m_oPenWidthCommand.XmlWrite(pXml);
                m_oLineCapCommand.XmlWrite(pXml);
                m_oLineColorCommand.XmlWrite(pXml);
                m_oPoint1Command.XmlWrite(pXml);
                m_oPoint2Command.XmlWrite(pXml);
                m_oDrawCommand.XmlWrite(pXml);
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Boolean XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                XmlNodeList cmdNodeL = pNode.SelectNodes("Command");

                foreach (XmlNode cmdNode in cmdNodeL)
                {
                    // Indices outside 0..5 are skipped. A missing command leaves its slot with
                    // whatever it held before, such as the empty command from the index-only
                    // constructor.
                    Int32 cmdIndex = int.Parse(cmdNode.Attributes.GetNamedItem("Index").Value, NFI);
                    switch (cmdIndex)
                    {
                        case 0:
                            m_oPenWidthCommand.XmlRead(cmdNode);
                            break;
                        case 1:
                            m_oLineCapCommand.XmlRead(cmdNode);
                            break;
                        case 2:
                            m_oLineColorCommand.XmlRead(cmdNode);
                            break;
                        case 3:
                            m_oPoint1Command.XmlRead(cmdNode);
                            break;
                        case 4:
                            m_oPoint2Command.XmlRead(cmdNode);
                            break;
                        case 5:
                            m_oDrawCommand.XmlRead(cmdNode);
                            break;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Boolean TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            m_oPenWidthCommand.TSChannelWrite(pChannel, pCommandState);
            m_oLineCapCommand.TSChannelWrite(pChannel, pCommandState);
            m_oLineColorCommand.TSChannelWrite(pChannel, pCommandState);
            m_oPoint1Command.TSChannelWrite(pChannel, pCommandState);
            m_oPoint2Command.TSChannelWrite(pChannel, pCommandState);
            // HighLighted is set only around the draw command, so only the Stroke operation
            // carries this line's highlight. It is then forced to false rather than restored, so a
            // caller's earlier true value is cleared.
            pCommandState.HighLighted = HighLighted;
            m_oDrawCommand.TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            // Results of the individual writes are ignored, so the method returns true whenever no
            // exception is thrown.
            return true;
        }
    }

    #endregion TSLine
}
