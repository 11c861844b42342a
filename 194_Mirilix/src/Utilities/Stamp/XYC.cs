using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// One point of a TSLinePath after its start point: a "LineTo" command with data x y. In XML
    /// each point is a SubDictionary/SubDictionaryEntry holding that command as Index 0.
    /// </summary>
    public class XYC
    {
        public TSCommand m_Specifier;
        private int m_iIndex;

        public XYC(int pIndex)
        {
            m_iIndex = pIndex;
            m_Specifier = new TSCommand(0);
        }

        public XYC(float pX, float pY, int pIndex)
        {
            m_iIndex = pIndex;
            m_Specifier = new TSCommand("LineTo", pX.ToString(TSAnnotation.NFI) + " " + pY.ToString(TSAnnotation.NFI), 0);
        }

        public bool XmlWrite(XmlTextWriter pXml)
        {
            pXml.WriteStartElement("SubDictionary");
            pXml.WriteStartElement("SubDictionaryEntry");
            pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
            m_Specifier.XmlWrite(pXml);
            pXml.WriteEndElement();
            pXml.WriteEndElement();
            return true;
        }

        public bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            return m_Specifier.TSChannelWrite(pChannel, pCommandState);
        }
    }
}
