/*
 * Carries up to three optional pen settings, width, line cap and line join, each as a TSCommand
 * that stays null until it is set. The Set and Clear methods return the same object so calls can
 * chain, as in new TSPenStyle(i).SetPenWidth(1.5).SetLineJoin(2). XmlWrite and TSChannelWrite emit
 * only the commands that are not null, using fixed indices 0, 1 and 2. XmlRead creates a command
 * for each index it finds.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// TSPenStyle class - pen width, line cap and line join
    /// </summary>
    public class TSPenStyle : TSObject
    {
        #region Private Members
        TSCommand m_PenWidth;
        TSCommand m_LineCap;
        TSCommand m_LineJoin;
        #endregion

        #region Constructors
        //Constructors
        public TSPenStyle(int pIndex)
            : base(pIndex)
        {
            // All three start null, so a new style writes an empty PenStyle element and sends
            // nothing to the channel.
            m_PenWidth = null;
            m_LineCap = null;
            m_LineJoin = null;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Width is a double written with six decimals, so 1.5 becomes "1.500000". Each call
        /// replaces the previous command rather than editing it.
        /// </summary>
        public TSPenStyle SetPenWidth(double width)
        {
            m_PenWidth = new TSCommand("PenWidth", width.ToString("0.000000", NFI), 0);
            return this;
        }

        /// <summary>
        /// Setting the command to null leaves it out of both XML and channel output until it is set
        /// again.
        /// </summary>
        public TSPenStyle ClearPenWidth()
        {
            m_PenWidth = null;
            return this;
        }

        public TSPenStyle SetLineCap(int lineStyle)
        {
            m_LineCap = new TSCommand("LineCap", lineStyle.ToString(NFI), 1);
            return this;
        }
        public TSPenStyle ClearLineCap()
        {
            m_LineCap = null;
            return this;
        }

        public TSPenStyle SetLineJoin(int lineJoin)
        {
            m_LineJoin = new TSCommand("LineJoin", lineJoin.ToString(NFI), 2);
            return this;
        }
        public TSPenStyle ClearLineJoin()
        {
            m_LineJoin = null;
            return this;
        }

        #endregion

        #region Override Functions
        public override string Description
        {
            get
            {
                return "";
            }
        }
        public override string TSType
        {
            get
            {
                return "PenStyle";
            }
        }

        public override void IncX(int pInc)
        {
            //nothing
        }

        public override void IncY(int pInc)
        {
            //nothing
        }
        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("PenStyle");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
                if (m_PenWidth != null)
                {
                    m_PenWidth.XmlWrite(pXml);
                }
                if (m_LineCap != null)
                {
                    m_LineCap.XmlWrite(pXml);
                }
                if (m_LineJoin != null)
                {
                    m_LineJoin.XmlWrite(pXml);
                }
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Commands absent from the node are not cleared, so settings made before the read stay in
        /// place. Index values other than 0 to 2 are ignored, and a repeated Index is read into the
        /// same command again.
        /// </summary>
        public override bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
                XmlNodeList xList = pNode.SelectNodes("Command");
                foreach (XmlNode node in xList)
                {
                    int id = Int32.Parse(node.Attributes.GetNamedItem("Index").Value, NFI);
                    switch (id)
                    {
                        case 0:
                            // A missing command is created from its index before reading, so a
                            // style loaded from XML can hold any subset of the three.
                            if (m_PenWidth == null)
                            {
                                m_PenWidth = new TSCommand(0);
                            }
                            m_PenWidth.XmlRead(node);
                            break;
                        case 1:
                            if (m_LineCap == null)
                            {
                                m_LineCap = new TSCommand(1);
                            }
                            m_LineCap.XmlRead(node);
                            break;
                        case 2:
                            if (m_LineJoin == null)
                            {
                                m_LineJoin = new TSCommand(2);
                            }
                            m_LineJoin.XmlRead(node);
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

        /// <summary>
        /// Uses &amp;= instead of a short-circuit test, so every present command is written even
        /// after one fails. The result is true only if all of them succeed, and it is also true
        /// when none are set.
        /// </summary>
        public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            bool bRet = true;
            if (m_PenWidth != null)
            {
                bRet &= m_PenWidth.TSChannelWrite(pChannel, pCommandState);
            }
            if (m_LineCap != null)
            {
                bRet &= m_LineCap.TSChannelWrite(pChannel, pCommandState);
            }
            if (m_LineJoin != null)
            {
                bRet &= m_LineJoin.TSChannelWrite(pChannel, pCommandState);
            }
            return bRet;
        }
        #endregion
    }
}
