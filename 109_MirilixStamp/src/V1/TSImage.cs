using System;
using System.IO;
using System.Xml;
using Mirilix.Core.Utilities;

namespace Mirilix.Stamp.V1
{
    /// <summary>TSImage - an image file placed at (X, Y). The stamp file packs the image beside
    /// Stamp.xml; XML keeps only its file name, read back from the folder the stamp was unpacked to.</summary>
    public class TSImage : TSObject
    {
        private enum Command
        {
            DrawMoveTo = 0,
            PutImage = 1
        }

        private TSCommand m_oMoveToCommand;
        private TSCommand m_oImageCommand;
        private string m_sPath;
        private string m_sImage;

        public TSImage(int pIndex, string pPath)
            : base(pIndex)
        {
            m_sPath = pPath ?? "";
            m_sImage = "";
            m_oMoveToCommand = new TSCommand("DrawMoveTo", "0 0", (int)Command.DrawMoveTo);
            m_oImageCommand = new TSCommand("PutImage", "", (int)Command.PutImage);
        }

        /// <summary>
        /// The full path of the image file.
        /// </summary>
        public string Image
        {
            get { return m_sImage; }
            set
            {
                m_sImage = value;
                m_oImageCommand.Data[0] = WebUtil.BBUrlEncode(value);
            }
        }

        public int X
        {
            get { return (int)double.Parse(m_oMoveToCommand.Data[0], StampData.NFI); }
            set { m_oMoveToCommand.Data[0] = value.ToString(StampData.NFI); }
        }

        public int Y
        {
            get { return (int)double.Parse(m_oMoveToCommand.Data[1], StampData.NFI); }
            set { m_oMoveToCommand.Data[1] = value.ToString(StampData.NFI); }
        }

        public override string Description
        {
            get { return Path.GetFileName(m_sImage); }
        }

        public override string TSType
        {
            get { return HL_IMAGE; }
        }

        public override void IncX(int pInc)
        {
            X = X + pInc;
        }

        public override void IncY(int pInc)
        {
            Y = Y + pInc;
        }

        public override bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement(HL_IMAGE);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
                m_oMoveToCommand.XmlWrite(pXml);
                new TSCommand("PutImage", WebUtil.BBUrlEncode(Path.GetFileName(m_sImage)), (int)Command.PutImage).XmlWrite(pXml);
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
                    int idx = int.Parse(n.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                    if (idx == (int)Command.DrawMoveTo)
                    {
                        m_oMoveToCommand.XmlRead(n);
                    }
                    else if (idx == (int)Command.PutImage)
                    {
                        m_oImageCommand.XmlRead(n);
                        Image = Path.Combine(m_sPath, WebUtil.BBUrlDecode(m_oImageCommand.Data[0]));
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
            if (pChannel.ImageRequiresMoveTo)
                m_oMoveToCommand.TSChannelWrite(pChannel, pCommandState);
            return m_oImageCommand.TSChannelWrite(pChannel, pCommandState);
        }
    }
}
