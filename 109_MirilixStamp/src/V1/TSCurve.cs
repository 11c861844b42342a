using System;
using System.Drawing;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSCurve - a Bezier curve from Point1 through Control1 and Control2 to Point2.</summary>
    public class TSCurve : TSObject
    {
        private enum Command
        {
            SetPenWidth = 0,
            SetColorStroke = 1,
            DrawMoveTo = 2,
            DrawCurveTo = 3,
            Stroke = 4
        }

        private TSCommand[] m_aCommands;

        public TSCurve(int pIndex)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] {
                new TSCommand("SetPenWidth", "1", (int)Command.SetPenWidth),
                new TSCommand("SetColorStroke", "0.0000 0.0000 0.0000", (int)Command.SetColorStroke),
                new TSCommand("DrawMoveTo", "0.0000 0.0000", (int)Command.DrawMoveTo),
                new TSCommand("DrawCurveTo", "0.0000 0.0000 0.0000 0.0000 0.0000 0.0000", (int)Command.DrawCurveTo),
                new TSCommand("Stroke", "False", (int)Command.Stroke) };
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

        public PointF Point1
        {
            get { return m_aCommands[(int)Command.DrawMoveTo].GetPoint(0); }
            set { m_aCommands[(int)Command.DrawMoveTo].SetPoint(0, value); }
        }

        public PointF Control1
        {
            get { return m_aCommands[(int)Command.DrawCurveTo].GetPoint(0); }
            set { m_aCommands[(int)Command.DrawCurveTo].SetPoint(0, value); }
        }

        public PointF Control2
        {
            get { return m_aCommands[(int)Command.DrawCurveTo].GetPoint(2); }
            set { m_aCommands[(int)Command.DrawCurveTo].SetPoint(2, value); }
        }

        public PointF Point2
        {
            get { return m_aCommands[(int)Command.DrawCurveTo].GetPoint(4); }
            set { m_aCommands[(int)Command.DrawCurveTo].SetPoint(4, value); }
        }

        public override string Description
        {
            get { return "(" + Point1.X.ToString("00") + ", " + Point1.Y.ToString("00") + ") - (" + Point2.X.ToString("00") + ", " + Point2.Y.ToString("00") + ")"; }
        }

        public override string TSType
        {
            get { return HL_CURVE; }
        }

        public override void IncX(int pInc)
        {
            Point1 = new PointF(Point1.X + pInc, Point1.Y);
            Control1 = new PointF(Control1.X + pInc, Control1.Y);
            Control2 = new PointF(Control2.X + pInc, Control2.Y);
            Point2 = new PointF(Point2.X + pInc, Point2.Y);
        }

        public override void IncY(int pInc)
        {
            Point1 = new PointF(Point1.X, Point1.Y + pInc);
            Control1 = new PointF(Control1.X, Control1.Y + pInc);
            Control2 = new PointF(Control2.X, Control2.Y + pInc);
            Point2 = new PointF(Point2.X, Point2.Y + pInc);
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_CURVE);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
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
            for (int i = 0; i < (int)Command.Stroke; i++) m_aCommands[i].TSChannelWrite(pChannel, pCommandState);
            // Highlighting applies only to the stroke and is reset afterwards.
            pCommandState.HighLighted = this.HighLighted;
            m_aCommands[(int)Command.Stroke].TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            return true;
        }
    }
}
