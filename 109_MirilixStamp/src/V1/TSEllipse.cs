using System;
using System.Drawing;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSEllipse - an ellipse around the centre (X, Y), drawn as four Bezier curves.</summary>
    public class TSEllipse : TSObject
    {
        /// <summary>
        /// Each value is the Index attribute a command carries in XML.
        /// </summary>
        private enum Command
        {
            SetPenWidth = 0,
            SetColorStroke = 1,
            SetColorFill = 2,
            SetAxialGradient = 3,
            Stroke = 4,
            Fill = 5
        }

        // Bezier control distance for a quarter ellipse: 4/3 * (sqrt(2) - 1).
        private const double KAPPA = 0.5522847498;

        private TSCommand[] m_aCommands;
        private RectangleF m_oBounds;
        private bool m_bFill;
        private bool m_bOutline;
        private bool m_bGradient;

        public TSEllipse(int pIndex)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] {
                new TSCommand("SetPenWidth", "1", (int)Command.SetPenWidth),
                new TSCommand("SetColorStroke", "0.0000 0.0000 0.0000", (int)Command.SetColorStroke),
                new TSCommand("SetColorFill", "0.0000 0.0000 0.0000", (int)Command.SetColorFill),
                new TSCommand("SetAxialGradient", "0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 1.0000 1.0000 1.0000 True", (int)Command.SetAxialGradient),
                new TSCommand("Stroke", "True", (int)Command.Stroke),
                new TSCommand("Fill", "True False", (int)Command.Fill) };
            m_oBounds = new RectangleF(0, 0, 0, 0);
            m_bFill = false;
            m_bOutline = true;
            m_bGradient = false;
        }

        public float X
        {
            get { return m_oBounds.X + m_oBounds.Width / 2; }
            set { m_oBounds.X = value - m_oBounds.Width / 2; }
        }

        public float Y
        {
            get { return m_oBounds.Y + m_oBounds.Height / 2; }
            set { m_oBounds.Y = value - m_oBounds.Height / 2; }
        }

        /// <summary>
        /// Changing the size keeps the centre in place.
        /// </summary>
        public float Width
        {
            get { return m_oBounds.Width; }
            set { m_oBounds.X += (m_oBounds.Width - value) / 2; m_oBounds.Width = value; }
        }

        public float Height
        {
            get { return m_oBounds.Height; }
            set { m_oBounds.Y += (m_oBounds.Height - value) / 2; m_oBounds.Height = value; }
        }

        public bool Fill
        {
            get { return m_bFill; }
            set { m_bFill = value; }
        }

        public bool Outline
        {
            get { return m_bOutline; }
            set
            {
                m_bOutline = value;
                m_aCommands[(int)Command.Fill].Data[0] = value.ToString();
                m_aCommands[(int)Command.SetAxialGradient].Data[10] = value.ToString();
            }
        }

        public int PenWidth
        {
            get { return (int)double.Parse(m_aCommands[(int)Command.SetPenWidth].Data[0], StampData.NFI); }
            set { m_aCommands[(int)Command.SetPenWidth].Data[0] = value.ToString(StampData.NFI); }
        }

        public Color StrokeColor
        {
            get { return m_aCommands[(int)Command.SetColorStroke].GetColor(0); }
            set { m_aCommands[(int)Command.SetColorStroke].SetColor(0, value); }
        }

        public Color FillColor
        {
            get { return m_aCommands[(int)Command.SetColorFill].GetColor(0); }
            set { m_aCommands[(int)Command.SetColorFill].SetColor(0, value); }
        }

        /// <summary>
        /// Returns false when the gradient is off or a stored value fails to parse.
        /// </summary>
        public bool TryGetGradient(out PointF p1, out PointF p2, out Color c1, out Color c2)
        {
            p1 = p2 = new PointF();
            c1 = c2 = new Color();
            if (!m_bGradient)
                return false;
            try
            {
                TSCommand oGradient = m_aCommands[(int)Command.SetAxialGradient];
                p1 = oGradient.GetPoint(0);
                p2 = oGradient.GetPoint(2);
                c1 = oGradient.GetColor(4);
                c2 = oGradient.GetColor(7);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string Description
        {
            get { return "Center (" + X.ToString("00") + ", " + Y.ToString("00") + ") Width:" + Width.ToString("00") + " Height:" + Height.ToString("00"); }
        }

        public override string TSType
        {
            get { return HL_ELLIPSE; }
        }

        public override void IncX(int pInc)
        {
            m_oBounds.X += pInc;
        }

        public override void IncY(int pInc)
        {
            m_oBounds.Y += pInc;
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_ELLIPSE);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
                pXml.WriteAttributeString("Fill", m_bFill.ToString());
                pXml.WriteAttributeString("Outline", m_bOutline.ToString());
                pXml.WriteAttributeString("Gradient", m_bGradient.ToString());
                pXml.WriteAttributeString("Bounds", m_oBounds.X.ToString("0.0000", StampData.NFI) + " " +
                                                    m_oBounds.Y.ToString("0.0000", StampData.NFI) + " " +
                                                    m_oBounds.Width.ToString("0.0000", StampData.NFI) + " " +
                                                    m_oBounds.Height.ToString("0.0000", StampData.NFI));
                foreach (TSCommand oCommand in m_aCommands) oCommand.XmlWrite(pXml);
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
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                m_bFill = bool.Parse(pNode.Attributes.GetNamedItem("Fill").Value);
                m_bOutline = bool.Parse(pNode.Attributes.GetNamedItem("Outline").Value);
                m_bGradient = bool.Parse(pNode.Attributes.GetNamedItem("Gradient").Value);
                string[] aBounds = pNode.Attributes.GetNamedItem("Bounds").Value.Split(' ');
                m_oBounds = new RectangleF(float.Parse(aBounds[0], StampData.NFI), float.Parse(aBounds[1], StampData.NFI),
                                           float.Parse(aBounds[2], StampData.NFI), float.Parse(aBounds[3], StampData.NFI));
                foreach (XmlNode n in pNode.SelectNodes("Command"))
                {
                    int idx = int.Parse(n.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                    if (idx >= 0 && idx < m_aCommands.Length) m_aCommands[idx].XmlRead(n);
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
            m_aCommands[(int)Command.SetPenWidth].TSChannelWrite(pChannel, pCommandState);
            m_aCommands[(int)Command.SetColorStroke].TSChannelWrite(pChannel, pCommandState);
            m_aCommands[(int)Command.SetColorFill].TSChannelWrite(pChannel, pCommandState);
            if (m_bGradient)
                m_aCommands[(int)Command.SetAxialGradient].TSChannelWrite(pChannel, pCommandState);

            double cx = X, cy = Y, rx = Width / 2, ry = Height / 2;
            double kx = rx * KAPPA, ky = ry * KAPPA;
            pChannel.DrawMoveTo(pCommandState, cx + rx, cy);
            pChannel.DrawCurveTo(pCommandState, cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry);
            pChannel.DrawCurveTo(pCommandState, cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy);
            pChannel.DrawCurveTo(pCommandState, cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry);
            pChannel.DrawCurveTo(pCommandState, cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);

            // Highlighting applies only to the closing fill or stroke and is reset afterwards.
            pCommandState.HighLighted = this.HighLighted;
            if (m_bFill)
                m_aCommands[(int)Command.Fill].TSChannelWrite(pChannel, pCommandState);
            else
                m_aCommands[(int)Command.Stroke].TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            return true;
        }
    }
}
