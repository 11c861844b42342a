/*
 * Wraps one blend-mode command as a stamp object, so saving to XML, loading and writing to a
 * channel each hand off to that command. The command packs blend mode, pen alpha, brush alpha and
 * text knockout into one comma-joined string.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    #region TSGraphicsState

    public class TSGraphicsState : TSObject
    {
        TSCommand m_oBlendModeCommand;

        public TSGraphicsState(int pIndex)
            : base(pIndex)
        {
            // XmlRead fills this existing command rather than creating one, so the command must
            // exist before loading.
            m_oBlendModeCommand = new TSCommand(0);
        }

        public TSGraphicsState(int pIndex, int pBlendMode, double pPenAlpha, double pBrushAlpha, bool pTextKnockout)
            : base(pIndex)
        {
            // Example: blend mode 1, pen alpha 0.5, brush alpha 1 and knockout true give four
            // fields: 1, then 0.5 and 1 each to nine decimals, then True. The blend mode is
            // formatted without NFI.
            m_oBlendModeCommand = new TSCommand("BlendMode",
                    pBlendMode.ToString() + "," + pPenAlpha.ToString("0.000000000", NFI) + "," + pBrushAlpha.ToString("0.000000000", NFI)
                    + "," + pTextKnockout.ToString(),
                    0);
        }

        public String[] Data
        {
            get { return m_oBlendModeCommand.Data; }
        }

        public override String Description
        {
            get { return ""; }
        }

        public override String TSType
        {
            get { return "GraphicsState"; }
        }

        /// <summary>
        /// A graphics state has no coordinates, so horizontal and vertical shifts leave it
        /// unchanged.
        /// </summary>
        public override void IncX(int pInc) { }

        public override void IncY(int pInc) { }

        public override Boolean XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("GraphicsState");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                if (m_oBlendModeCommand != null)
                {
                    m_oBlendModeCommand.XmlWrite(pXml);
                }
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
                // The index is assigned before the command is read, so a false return can still
                // leave the new index set.
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                m_oBlendModeCommand.XmlRead(pNode.SelectSingleNode("Command"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Boolean TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            return m_oBlendModeCommand.TSChannelWrite(pChannel, pCommandState);
        }
    }

    #endregion TSGraphicsState
}
