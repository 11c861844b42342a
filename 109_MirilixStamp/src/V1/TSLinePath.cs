using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSLinePath - a polyline (or a polygon when Close is set) from StartPoint through its points.</summary>
    public class TSLinePath : TSObject
    {
        /// <summary>
        /// Each value is the Index attribute a command carries in XML; the points follow from
        /// FirstPoint on, one DrawLineTo each.
        /// </summary>
        private enum Command
        {
            SetPenWidth = 0,
            SetColorStroke = 1,
            SetColorFill = 2,
            SetAxialGradient = 3,
            DrawMoveTo = 4,
            Stroke = 5,
            Fill = 6,
            FirstPoint = 7
        }

        private TSCommand[] m_aCommands;
        private List<TSCommand> m_aPoints;
        private bool m_bClose;
        private bool m_bFill;
        private bool m_bOutline;
        private bool m_bGradient;

        public TSLinePath(int pIndex)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] {
                new TSCommand("SetPenWidth", "1", (int)Command.SetPenWidth),
                new TSCommand("SetColorStroke", "0.0000 0.0000 0.0000", (int)Command.SetColorStroke),
                new TSCommand("SetColorFill", "0.0000 0.0000 0.0000", (int)Command.SetColorFill),
                new TSCommand("SetAxialGradient", "0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 1.0000 1.0000 1.0000 True", (int)Command.SetAxialGradient),
                new TSCommand("DrawMoveTo", "0.0000 0.0000", (int)Command.DrawMoveTo),
                new TSCommand("Stroke", "False", (int)Command.Stroke),
                new TSCommand("Fill", "True False", (int)Command.Fill) };
            m_aPoints = new List<TSCommand>();
            m_bClose = false;
            m_bFill = false;
            m_bOutline = true;
            m_bGradient = false;
        }

        /// <summary>
        /// A closed path is a polygon: the stroke closes it.
        /// </summary>
        public bool Close
        {
            get { return m_bClose; }
            set
            {
                m_bClose = value;
                m_aCommands[(int)Command.Stroke].Data[0] = value.ToString();
            }
        }

        public PointF StartPoint
        {
            get { return m_aCommands[(int)Command.DrawMoveTo].GetPoint(0); }
            set { m_aCommands[(int)Command.DrawMoveTo].SetPoint(0, value); }
        }

        public void AddPoint(PointF pPoint)
        {
            TSCommand oPoint = new TSCommand("DrawLineTo", "0 0", (int)Command.FirstPoint + m_aPoints.Count);
            oPoint.SetPoint(0, pPoint);
            m_aPoints.Add(oPoint);
        }

        /// <summary>
        /// The points after StartPoint, in drawing order.
        /// </summary>
        public List<PointF> GetPoints()
        {
            List<PointF> aPoints = new List<PointF>();
            foreach (TSCommand oPoint in m_aPoints) aPoints.Add(oPoint.GetPoint(0));
            return aPoints;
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
            get { return "Start (" + StartPoint.X.ToString("00") + ", " + StartPoint.Y.ToString("00") + ") Points:" + m_aPoints.Count; }
        }

        public override string TSType
        {
            get { return HL_LINEPATH; }
        }

        public override void IncX(int pInc)
        {
            StartPoint = new PointF(StartPoint.X + pInc, StartPoint.Y);
            foreach (TSCommand oPoint in m_aPoints) oPoint.SetPoint(0, new PointF(oPoint.GetPoint(0).X + pInc, oPoint.GetPoint(0).Y));
        }

        public override void IncY(int pInc)
        {
            StartPoint = new PointF(StartPoint.X, StartPoint.Y + pInc);
            foreach (TSCommand oPoint in m_aPoints) oPoint.SetPoint(0, new PointF(oPoint.GetPoint(0).X, oPoint.GetPoint(0).Y + pInc));
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_LINEPATH);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
                pXml.WriteAttributeString("Close", m_bClose.ToString());
                pXml.WriteAttributeString("Fill", m_bFill.ToString());
                pXml.WriteAttributeString("Outline", m_bOutline.ToString());
                pXml.WriteAttributeString("Gradient", m_bGradient.ToString());
                foreach (TSCommand oCommand in m_aCommands) oCommand.XmlWrite(pXml);
                foreach (TSCommand oPoint in m_aPoints) oPoint.XmlWrite(pXml);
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
                m_bClose = bool.Parse(pNode.Attributes.GetNamedItem("Close").Value);
                m_bFill = bool.Parse(pNode.Attributes.GetNamedItem("Fill").Value);
                m_bOutline = bool.Parse(pNode.Attributes.GetNamedItem("Outline").Value);
                m_bGradient = bool.Parse(pNode.Attributes.GetNamedItem("Gradient").Value);
                m_aPoints.Clear();
                foreach (XmlNode n in pNode.SelectNodes("Command"))
                {
                    int idx = int.Parse(n.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                    if (idx >= 0 && idx < m_aCommands.Length)
                    {
                        m_aCommands[idx].XmlRead(n);
                    }
                    else if (idx >= (int)Command.FirstPoint)
                    {
                        TSCommand oPoint = new TSCommand(idx);
                        oPoint.XmlRead(n);
                        m_aPoints.Add(oPoint);
                    }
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
            m_aCommands[(int)Command.DrawMoveTo].TSChannelWrite(pChannel, pCommandState);
            foreach (TSCommand oPoint in m_aPoints) oPoint.TSChannelWrite(pChannel, pCommandState);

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
