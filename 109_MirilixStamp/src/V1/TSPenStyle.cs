using System;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSPenStyle - pen width, line cap and line join for the elements that follow.</summary>
    public class TSPenStyle : TSObject
    {
        private TSCommand[] m_aCommands;

        public TSPenStyle(int pIndex)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] { new TSCommand("SetPenWidth", "1", 0), new TSCommand("SetLineCap", "0", 1), new TSCommand("SetLineJoin", "0", 2) };
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string TSType
        {
            get { return HL_PENSTYLE; }
        }

        public override void IncX(int pInc)
        {
        }

        public override void IncY(int pInc)
        {
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_PENSTYLE);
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
                    // Command nodes with an unknown index are skipped.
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
            bool bRet = true;
            foreach (TSCommand oCommand in m_aCommands) bRet &= oCommand.TSChannelWrite(pChannel, pCommandState);
            return bRet;
        }
    }
}
