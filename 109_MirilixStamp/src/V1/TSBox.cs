/*
 * Keeps a stamp's outer bounding box as a single SetAPBox command whose data holds X, Y, width and
 * height. XML and channel output both pass through that command: the box's own XML element only
 * wraps it with an Index attribute. Channel output is handed straight to the command. Offsets
 * through IncX and IncY have no effect.
 */
using System;
using System.Xml;
using System.Drawing;

using ICSharpCode.SharpZipLib.Zip;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSBox - Specfies the outside bounding box of a stamp.
    /// </summary>
    public class TSBox : TSObject
    {
        /// <summary>
        /// Only state: data slots 0 to 3 hold X, Y, width and height as NFI-formatted strings, the
        /// same slots TSAnnotation's Size and Location read and write.
        /// </summary>
        private TSCommand m_oCommand;

        /// <summary>Constructor.
        /// </summary>
        ///
        /// <param name="pIndex">Index for stamp box.</param>
        public TSBox(int pIndex)
            :
            base(pIndex)
        {
            // Command index 0 with no data yet; its data comes from XmlRead, which is how boxes
            // other than the default one are loaded.
            m_oCommand = new TSCommand(0); // SetAPBox
        }

        /// <summary>Default constructor.
        /// </summary>
        ///
        /// <param name="pIndex">Index for stamp box.</param>
        /// <param name="pRectangle">Rectangle containing the initial stamp box.</param>
        public TSBox(int pIndex, RectangleF pRectangle)
            :
            base(pIndex)
        {
            // Four decimals per value, e.g. a rectangle at (10, 20) sized 100 by 50 gives "10.0000
            // 20.0000 100.0000 50.0000".
            m_oCommand = new TSCommand("SetAPBox", pRectangle.Location.X.ToString("0.0000", StampData.NFI) + " " +
                                                   pRectangle.Location.Y.ToString("0.0000", StampData.NFI) + " " +
                                                   pRectangle.Size.Width.ToString("0.0000", StampData.NFI) + " " +
                                                   pRectangle.Size.Height.ToString("0.0000", StampData.NFI), 0); // SetAPBox
        }

        /// <summary>Gets command object, used for TSChanelWrite.
        /// </summary>
        ///
        /// <value>Command object.</value>
        public TSCommand Command
        {
            get { return m_oCommand; }
        }

        public int Width
        {
            // Whole numbers are stored without decimals, e.g. 120 becomes "120".
            set { m_oCommand.Data[2] = value.ToString(StampData.NFI); }
            // Parsed as double, then truncated toward zero, so "12.7500" yields 12.
            get { return (int)Double.Parse(m_oCommand.Data[2], StampData.NFI); }
        }

        public int Height
        {
            set { m_oCommand.Data[3] = value.ToString(StampData.NFI); }
            get { return (int)Double.Parse(m_oCommand.Data[3], StampData.NFI); }
        }

        #region TSObject Members

        public override string Description
        {
            get { return ""; }
        }

        public override string TSType
        {
            get { return HL_BOX; }
        }

        /// <summary>
        /// The box keeps its position under offsets.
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

                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));

                m_oCommand.XmlWrite(pXml);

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
                // A missing Index attribute or Command child throws here or in the command, and
                // the catch turns it into false; the index is already updated by then.
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                m_oCommand.XmlRead(pNode.SelectSingleNode("Command"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            // Returns the command's own result unchanged.
            return m_oCommand.TSChannelWrite(pChannel, pCommandState);
        }

        #endregion
    }
}
