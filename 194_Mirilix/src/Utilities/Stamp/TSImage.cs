using Mirilix.Brewery.V1;
using Mirilix.Core.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// An image file placed at a point: commands MoveTo x y (0) and PutImage (1). The stamp file
    /// packs the image beside its XML, which keeps only the file name; a loaded image is read
    /// from the folder the stamp was unpacked to. RealImageName is the name the user imported.
    /// </summary>
    public class TSImage : TSObject
    {
        private TSCommand m_MoveTo;
        private TSCommand m_PutImage;
        private string m_sPath;
        private string m_sImage;
        private string m_sRealImageName;

        public TSImage(int pIndex, string pPath)
            : base(pIndex)
        {
            m_sPath = pPath ?? "";
            m_sImage = "";
            m_sRealImageName = "";
            m_MoveTo = new TSCommand("MoveTo", "0 0", 0);
            m_PutImage = new TSCommand("PutImage", "", 1);
        }

        public TSImage(int pIndex, PointF pLocation, string pImage)
            : this(pIndex, Path.GetDirectoryName(pImage))
        {
            m_MoveTo = new TSCommand("MoveTo", pLocation.X.ToString("0.0000", TSAnnotation.NFI) + " " + pLocation.Y.ToString("0.0000", TSAnnotation.NFI), 0);
            Image = pImage;
            m_sRealImageName = Path.GetFileName(pImage);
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
                m_PutImage = new TSCommand("PutImage", WebUtil.BBUrlEncode(value), 1);
            }
        }

        public string RealImageName
        {
            get { return m_sRealImageName; }
            set { m_sRealImageName = value; }
        }

        public int X
        {
            get { return (int)double.Parse(m_MoveTo.Data[0], TSAnnotation.NFI); }
            set { m_MoveTo.Data[0] = value.ToString(TSAnnotation.NFI); }
        }

        public int Y
        {
            get { return (int)double.Parse(m_MoveTo.Data[1], TSAnnotation.NFI); }
            set { m_MoveTo.Data[1] = value.ToString(TSAnnotation.NFI); }
        }

        public override string Description
        {
            get { return m_sRealImageName; }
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
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                pXml.WriteAttributeString("RealImageName", m_sRealImageName);
                m_MoveTo.XmlWrite(pXml);
                new TSCommand("PutImage", WebUtil.BBUrlEncode(Path.GetFileName(m_sImage)), 1).XmlWrite(pXml);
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
                XmlNode oReal = pNode.Attributes.GetNamedItem("RealImageName");
                m_sRealImageName = oReal == null ? "" : oReal.Value;
                foreach (XmlNode node in pNode.SelectNodes("Command"))
                {
                    int index = int.Parse(node.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                    if (index == 0)
                    {
                        m_MoveTo.XmlRead(node);
                    }
                    else if (index == 1)
                    {
                        TSCommand oImage = new TSCommand(1);
                        oImage.XmlRead(node);
                        Image = Path.Combine(m_sPath, WebUtil.BBUrlDecode(oImage.Data[0]));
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
                m_MoveTo.TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = HighLighted;
            m_PutImage.TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            return true;
        }
    }
}
