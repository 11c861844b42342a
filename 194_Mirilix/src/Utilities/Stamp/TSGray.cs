/*
 * Holds optional gray stroke and gray fill levels, each as a command whose index (0 for stroke, 1
 * for fill) ties it to its slot. The chaining setters create these commands, and XmlRead creates
 * them as matching Command elements appear. Empty slots are skipped when saving to XML or writing
 * to a channel. When both slots are set, stroke is written before fill.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    #region TSGray

    public class TSGray : TSObject
    {
        private TSCommand m_oGrayStrokeCommand;
        private TSCommand m_oGrayFillCommand;

        public TSGray(int pIndex)
            : base(pIndex)
        {
            // Both slots start empty, so a gray object with neither level set writes an element
            // holding only its Index and sends nothing to the channel.
            m_oGrayStrokeCommand = null;
            m_oGrayFillCommand = null;
        }

        /// <summary>
        /// Replaces any earlier stroke command and returns this object so calls can chain. For
        /// example, new TSGray(3).SetGrayStroke(0.25).SetGrayFill(1) sets both levels, each
        /// formatted to nine decimals.
        /// </summary>
        public TSGray SetGrayStroke(double gray)
        {
            m_oGrayStrokeCommand = new TSCommand("GrayStroke", gray.ToString("0.000000000", NFI), 0);
            return this;
        }

        public TSGray SetGrayFill(double gray)
        {
            m_oGrayFillCommand = new TSCommand("GrayFill", gray.ToString("0.000000000", NFI), 1);
            return this;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string TSType
        {
            get { return "Gray"; }
        }

        public override void IncX(int pInc) { }

        public override void IncY(int pInc) { }

        public override Boolean XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("Gray");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                if (m_oGrayStrokeCommand != null)
                {
                    m_oGrayStrokeCommand.XmlWrite(pXml);
                }
                if (m_oGrayFillCommand != null)
                {
                    m_oGrayFillCommand.XmlWrite(pXml);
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
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                XmlNodeList cmdNodeL = pNode.SelectNodes("Command");

                foreach (XmlNode cmdNode in cmdNodeL)
                {
                    // The command index picks the slot. Indices other than 0 and 1 are skipped,
                    // and a repeated index reads into the same command again. Unlike the element
                    // Index, this parse uses the default number format rather than NFI.
                    Int32 cmdIndex = int.Parse(cmdNode.Attributes.GetNamedItem("Index").Value);
                    switch (cmdIndex)
                    {
                        case 0:
                            // A slot is created only when an element for it is present, so a
                            // stored element lacking one of the two commands leaves that slot as
                            // it was.
                            if (m_oGrayStrokeCommand == null)
                            {
                                m_oGrayStrokeCommand = new TSCommand(0);
                            }
                            m_oGrayStrokeCommand.XmlRead(cmdNode);
                            break;
                        case 1:
                            if (m_oGrayFillCommand == null)
                            {
                                m_oGrayFillCommand = new TSCommand(1);
                            }
                            m_oGrayFillCommand.XmlRead(cmdNode);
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
            // The command results are not checked, so the method returns true whenever no
            // exception is thrown.
            if (m_oGrayStrokeCommand != null)
            {
                m_oGrayStrokeCommand.TSChannelWrite(pChannel, pCommandState);
            }
            if (m_oGrayFillCommand != null)
            {
                m_oGrayFillCommand.TSChannelWrite(pChannel, pCommandState);
            }
            return true;
        }
    }

    #endregion TSGray
}
