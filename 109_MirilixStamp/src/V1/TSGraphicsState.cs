using System;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSGraphicsState - blend mode, stroke and fill alpha and text knockout.</summary>
    public class TSGraphicsState : TSObject
    {
        private TSCommand[] m_aCommands;

        public TSGraphicsState(int pIndex)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] { new TSCommand("SetGraphicsState", "0 1.0000 1.0000 False", 0) };
        }

        /// <summary>
        /// Data is "blend strokeAlpha fillAlpha knockout", e.g. "0 1.0000 1.0000 False".
        /// </summary>
        public TSGraphicsState(int pIndex, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout)
            : base(pIndex)
        {
            m_aCommands = new TSCommand[] { new TSCommand("SetGraphicsState", pBlendMode.ToString(StampData.NFI) + " " +
                                                                              pAlphaStroke.ToString("0.0000", StampData.NFI) + " " +
                                                                              pAlphaFill.ToString("0.0000", StampData.NFI) + " " +
                                                                              pTextKnockout.ToString(), 0) };
        }

        public string[] Data
        {
            get { return m_aCommands[0].Data; }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string TSType
        {
            get { return HL_GRAPHICSSTATE; }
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
                pXml.WriteStartElement(HL_GRAPHICSSTATE);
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
            foreach (TSCommand oCommand in m_aCommands) oCommand.TSChannelWrite(pChannel, pCommandState);
            return true;
        }
    }
}
