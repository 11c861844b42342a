using Mirilix.Brewery.V1;
using System;
using System.Drawing;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// A rectangle: commands PenWidth (0), StrokeColor (1), FillColor (2), Gradient (3) and
    /// Rect x y width height (4). Fill, Outline and Gradient are attributes of its XML element.
    /// </summary>
    public class TSRectangle : TSObject
    {
        private TSCommand[] m_Commands;
        private bool m_bFill;
        private bool m_bOutline;
        private bool m_bGradient;

        public TSRectangle(int pIndex)
            : base(pIndex)
        {
            m_Commands = new TSCommand[] {
                new TSCommand("PenWidth", "1", 0),
                new TSCommand("StrokeColor", "0.0000 0.0000 0.0000", 1),
                new TSCommand("FillColor", "0.0000 0.0000 0.0000", 2),
                new TSCommand("Gradient", "0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 1.0000 1.0000 1.0000 True", 3),
                new TSCommand("Rect", "0.0000 0.0000 0.0000 0.0000", 4) };
            m_bFill = false;
            m_bOutline = true;
            m_bGradient = false;
        }

        /// <summary>
        /// A rectangle drawn with the given pen, filled with pFillColor when pFill is set.
        /// </summary>
        public TSRectangle(int pIndex, RectangleF pRect, int pPenWidth, Color pStrokeColor, Color pFillColor, bool pFill)
            : this(pIndex)
        {
            m_Commands[0] = new TSCommand("PenWidth", pPenWidth.ToString(TSAnnotation.NFI), 0);
            m_Commands[1] = new TSCommand("StrokeColor", Rgb(pStrokeColor), 1);
            m_Commands[2] = new TSCommand("FillColor", Rgb(pFillColor), 2);
            m_Commands[4] = new TSCommand("Rect", pRect.X.ToString("0.0000", TSAnnotation.NFI) + " " + pRect.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                  pRect.Width.ToString("0.0000", TSAnnotation.NFI) + " " + pRect.Height.ToString("0.0000", TSAnnotation.NFI), 4);
            m_bFill = pFill;
        }

        public Color FillColor
        {
            set { m_Commands[2] = new TSCommand("FillColor", Rgb(value), 2); }
        }

        public bool Outline
        {
            get { return m_bOutline; }
            set { m_bOutline = value; }
        }

        /// <summary>
        /// A gradient from c1 at p1 to c2 at p2, written in the Gradient command's order (the two
        /// points, the two colours, the outline flag); turns the gradient on.
        /// </summary>
        public void SetGradient(PointF p1, PointF p2, Color c1, Color c2)
        {
            m_Commands[3] = new TSCommand("Gradient", p1.X.ToString("0.0000", TSAnnotation.NFI) + " " + p1.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                      p2.X.ToString("0.0000", TSAnnotation.NFI) + " " + p2.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                      Rgb(c1) + " " + Rgb(c2) + " " + m_bOutline, 3);
            m_bGradient = true;
        }

        private static string Rgb(Color pColor)
        {
            return (pColor.R / 255.0).ToString("0.0000", TSAnnotation.NFI) + " " + (pColor.G / 255.0).ToString("0.0000", TSAnnotation.NFI) + " " + (pColor.B / 255.0).ToString("0.0000", TSAnnotation.NFI);
        }

        private TSCommand RectCommand
        {
            get { return m_Commands[4]; }
        }

        public override string Description
        {
            get { return "Location (" + RectCommand.Data[0] + ", " + RectCommand.Data[1] + ") Width:" + RectCommand.Data[2] + " Height:" + RectCommand.Data[3]; }
        }

        public override string TSType
        {
            get { return HL_RECTANGLE; }
        }

        public override void IncX(int pInc)
        {
            RectCommand.Data[0] = (double.Parse(RectCommand.Data[0], TSAnnotation.NFI) + pInc).ToString("0.0000", TSAnnotation.NFI);
        }

        public override void IncY(int pInc)
        {
            RectCommand.Data[1] = (double.Parse(RectCommand.Data[1], TSAnnotation.NFI) + pInc).ToString("0.0000", TSAnnotation.NFI);
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_RECTANGLE);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                pXml.WriteAttributeString("Fill", m_bFill.ToString());
                pXml.WriteAttributeString("Outline", m_bOutline.ToString());
                pXml.WriteAttributeString("Gradient", m_bGradient.ToString());
                foreach (TSCommand command in m_Commands) command.XmlWrite(pXml);
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                m_bFill = bool.Parse(pNode.Attributes.GetNamedItem("Fill").Value);
                m_bOutline = bool.Parse(pNode.Attributes.GetNamedItem("Outline").Value);
                m_bGradient = bool.Parse(pNode.Attributes.GetNamedItem("Gradient").Value);
                foreach (XmlNode node in pNode.SelectNodes("Command"))
                {
                    int index = int.Parse(node.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                    if (index >= 0 && index < m_Commands.Length) m_Commands[index].XmlRead(node);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            m_Commands[0].TSChannelWrite(pChannel, pCommandState);
            m_Commands[1].TSChannelWrite(pChannel, pCommandState);
            m_Commands[2].TSChannelWrite(pChannel, pCommandState);
            if (m_bGradient)
                m_Commands[3].TSChannelWrite(pChannel, pCommandState);
            RectCommand.TSChannelWrite(pChannel, pCommandState);
            // Highlighting applies only to the closing fill or stroke and is reset afterwards.
            pCommandState.HighLighted = HighLighted;
            new TSCommand(m_bFill ? "Fill" : "Stroke", m_bFill ? m_bOutline.ToString() : "True", 5).TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            return true;
        }
    }
}
