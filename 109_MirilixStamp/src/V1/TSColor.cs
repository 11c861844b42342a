/*
 * Keeps up to two color commands, stroke with command index 0 and fill with command index 1, each
 * holding three space-separated components. Either one may be absent: an absent one is skipped in
 * XML and channel output. Reading matches commands by their Index attribute rather than their
 * order. Loading creates any missing command on demand.
 */
using System;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSColor class.
    /// </summary>
    public class TSColor : TSObject
    {
        /// <summary>
        /// Both start null until a setter or XmlRead fills them.
        /// </summary>
        private TSCommand m_oColorStrokeCommand;
        private TSCommand m_oColorFillCommand;

        /// <summary>Constructor.
        /// </summary>
        ///
        /// <param name="pIndex">Index for color object.</param>
        public TSColor(int pIndex)
            :
            base(pIndex)
        {
            m_oColorStrokeCommand = null;
            m_oColorFillCommand = null;
        }

        /// <summary>
        /// Replaces any earlier stroke command and returns this, so calls chain: SetColorStroke(0,
        /// 0, 0).SetColorFill(1, 0.5, 0) stores fill data "1.0000 0.5000 0.0000".
        /// </summary>
        public TSColor SetColorStroke(double red, double green, double blue)
        {
            m_oColorStrokeCommand = new TSCommand("SetColorStroke", red.ToString("0.0000", StampData.NFI) + " " + 
                                                                    green.ToString("0.0000", StampData.NFI) + " " + 
                                                                    blue.ToString("0.0000", StampData.NFI), 0); // SetColorStroke
            return this;
        }

        public TSColor SetColorFill(double red, double green, double blue)
        {
            // Same as stroke but with command index 1, which XmlRead uses to route it back here.
            m_oColorFillCommand = new TSCommand("SetColorFill", red.ToString("0.0000", StampData.NFI) + " " + 
                                                                green.ToString("0.0000", StampData.NFI) + " " + 
                                                                blue.ToString("0.0000", StampData.NFI), 1); // SetColorFill
            return this;
        }

        #region TSObject Members

        public override string Description
        {
            get { return ""; }
        }

        public override string TSType
        {
            get { return HL_COLOR; }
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
                pXml.WriteStartElement(HL_COLOR);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));

                // Stroke is written before fill; with neither set the element holds only the Index
                // attribute.
                if (m_oColorStrokeCommand != null) m_oColorStrokeCommand.XmlWrite(pXml);
                if (m_oColorFillCommand != null) m_oColorFillCommand.XmlWrite(pXml);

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

                // Commands are not cleared first: one missing from the XML keeps its earlier value
                // on this object.
                XmlNodeList oList = pNode.SelectNodes("Command");
                foreach (XmlNode n in oList)
                {
                    // A Command without an Index attribute throws and the whole read returns
                    // false.
                    int idx = int.Parse(n.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                    // Indexes other than 0 and 1 are silently skipped.
                    switch (idx)
                    {
                        case 0:
                            // Created lazily so a color that only has a fill stays without a
                            // stroke command.
                            if (m_oColorStrokeCommand == null) m_oColorStrokeCommand = new TSCommand(0);
                            m_oColorStrokeCommand.XmlRead(n);  // 0: SetColorStroke
                            break;
                        case 1:
                            if (m_oColorFillCommand == null) m_oColorFillCommand = new TSCommand(1);
                            m_oColorFillCommand.XmlRead(n);    // 1: SetColorFill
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

        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            // Stroke goes out before fill; the commands' results are not checked, so this always
            // returns true unless a call throws.
            if (m_oColorStrokeCommand != null) m_oColorStrokeCommand.TSChannelWrite(pChannel, pCommandState);
            if (m_oColorFillCommand != null) m_oColorFillCommand.TSChannelWrite(pChannel, pCommandState);

            return true;
        }

        #endregion
    }
}
