/*
 * Holds the annotation's bounding box as one re command at command index 0, with its values stored
 * as text in the order x, y, width, height. Size and location are read and changed through the
 * command's Data slots, and the box writes and reads its XML as a Box element with an Index
 * attribute and one Command child.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;
using System.Drawing;

namespace Mirilix.Utilities.Stamp
{
    public class TSBox : TSObject
    {
        private TSCommand m_Command;
        public TSBox(int pIndex)
            : base(pIndex)
        {
            m_Command = new TSCommand(0);
        }
        public TSBox(int pIndex, RectangleF pRectangle)
            : base(pIndex)
        {
            // Each value gets four decimals: a rectangle of (10, 20, 100.5, 50) becomes "10.0000
            // 20.0000 100.5000 50.0000".
            m_Command = new TSCommand("re", pRectangle.Location.X.ToString("0.0000", TSAnnotation.NFI) + " " +
                                      pRectangle.Location.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                                      pRectangle.Size.Width.ToString("0.0000", TSAnnotation.NFI) + " " +
                                      pRectangle.Size.Height.ToString("0.0000", TSAnnotation.NFI), 0);
        }
        public TSCommand Command { get { return m_Command; } }
        /// <summary>
        /// Width is slot 2 and Height is slot 3; the getters truncate, so "100.5000" reads as 100,
        /// and the setters write plain integers.
        /// </summary>
        public int Width { get { return (int)double.Parse(m_Command.Data[2], TSAnnotation.NFI); } set { m_Command.Data[2] = value.ToString(TSAnnotation.NFI); } }
        public int Height { get { return (int)double.Parse(m_Command.Data[3], TSAnnotation.NFI); } set { m_Command.Data[3] = value.ToString(TSAnnotation.NFI); } }

        #region Implemented methods
        public override string Description
        {
            get { return ""; }
        }
        public override string TSType
        {
            get { return HL_BOX; }
        }
        /// <summary>
        /// Moving does nothing here; the box is changed only through its command data.
        /// </summary>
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
                pXml.WriteStartElement(HL_BOX);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                m_Command.XmlWrite(pXml);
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
                // A missing Index attribute or Command child throws inside the try, and the method
                // returns false.
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                m_Command.XmlRead(pNode.SelectSingleNode("Command"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            return m_Command.TSChannelWrite(pChannel, pCommandState);
        }
        #endregion

    }
}
