/*
 * Holds an optional stroke colour (an RG command at command index 0) and an optional fill colour
 * (an rg command at command index 1), each with three components formatted to four decimals.
 * Either command may stay null; XML writing and channel writing skip a null command, and reading
 * creates a command only when a matching Command child appears.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    public class TSColor : TSObject
    {
        TSCommand m_CommandStroke, m_CommandFill;
        public TSColor(int pIndex)
            : base(pIndex)
        {
            m_CommandStroke = null;
            m_CommandFill = null;
        }

        //Add Color
        public TSColor SetColorStroke(double red, double green, double blue)
        {
            // Red 1, green 0.5, blue 0 give the data "1.0000 0.5000 0.0000".
            this.m_CommandStroke = new TSCommand("RG", 
                                                red.ToString("0.0000", TSAnnotation.NFI) + " " + 
                                                green.ToString("0.0000", TSAnnotation.NFI) + " " + 
                                                blue.ToString("0.0000", TSAnnotation.NFI), 0);//Set Cmd Idx to 0 Stroke
            return this;
        }
        public TSColor SetColorFill(double red, double green, double blue)
        {
            this.m_CommandFill = new TSCommand("rg",
                                                red.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                green.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                blue.ToString("0.0000", TSAnnotation.NFI), 1);//Set Cmd Idx to 1 Fill
            return this;
        }

        #region Implemented methods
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
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                // Stroke is written before fill, and an unset command writes no element at all.
                if (m_CommandStroke != null) m_CommandStroke.XmlWrite(pXml);
                if (m_CommandFill != null) m_CommandFill.XmlWrite(pXml);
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
                // Each Command child is routed by its own Index attribute: 0 is stroke, 1 is fill,
                // and any other value is ignored.
                XmlNodeList nodeList = pNode.SelectNodes("Command");
                foreach (XmlNode node in nodeList)
                {
                    int index = int.Parse(node.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                    switch (index)
                    {
                        case 0: //stroke color
                            // An existing command is reloaded in place, so a node with only a fill
                            // command leaves an earlier stroke command unchanged.
                            if (m_CommandStroke == null) m_CommandStroke = new TSCommand(0);
                            m_CommandStroke.XmlRead(node);
                            break;
                        case 1: //fill color
                            if (m_CommandFill == null) m_CommandFill = new TSCommand(1);
                            m_CommandFill.XmlRead(node);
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
            // Stroke is sent before fill, and the result is true whatever the commands return.
            if (m_CommandStroke != null) m_CommandStroke.TSChannelWrite(pChannel, pCommandState);
            if (m_CommandFill != null) m_CommandFill.TSChannelWrite(pChannel, pCommandState);
            return true;
        }
        #endregion
    }
}
