using Mirilix.Brewery.V1;
using Mirilix.Core.Utilities;
using System;
using System.Drawing;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// A line of text at (X, Y) in a standard font: commands fill colour (0), TextBegin x y font
    /// size (1), TextWrite (2) and TextEnd (3). Font name and text are URL-encoded in the data.
    /// </summary>
    public class TSText : TSObject
    {
        private TSCommand m_ColorFill;
        private TSCommand m_TextBegin;
        private TSCommand m_TextWrite;
        private TSCommand m_TextEnd;

        public TSText(int pIndex)
            : base(pIndex)
        {
            m_ColorFill = new TSCommand("FillColor", "0.0000 0.0000 0.0000", 0);
            m_TextBegin = new TSCommand("TextBegin", "0 0 Helvetica 12", 1);
            m_TextWrite = new TSCommand("TextWrite", "", 2);
            m_TextEnd = new TSCommand("TextEnd", "", 3);
        }

        /// <summary>
        /// A line of text at pLocation in the given font and size, filled with the colour r g b
        /// (each from 0 to 1).
        /// </summary>
        public TSText(int pIndex, PointF pLocation, string pFontName, double pFontSize, string pText, double pR, double pG, double pB)
            : this(pIndex)
        {
            m_ColorFill = new TSCommand("FillColor", pR.ToString("0.0000", TSAnnotation.NFI) + " " + pG.ToString("0.0000", TSAnnotation.NFI) + " " + pB.ToString("0.0000", TSAnnotation.NFI), 0);
            m_TextBegin = new TSCommand("TextBegin", pLocation.X.ToString("0.0000", TSAnnotation.NFI) + " " + pLocation.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                                                     WebUtil.BBUrlEncode(pFontName) + " " + pFontSize.ToString(TSAnnotation.NFI), 1);
            Text = pText;
        }

        public string Text
        {
            get { return m_TextWrite.Data.Length > 0 ? WebUtil.BBUrlDecode(m_TextWrite.Data[0]) : ""; }
            set { m_TextWrite = new TSCommand("TextWrite", WebUtil.BBUrlEncode(value), 2); }
        }

        public string FontName
        {
            get { return WebUtil.BBUrlDecode(m_TextBegin.Data[2]); }
            set { m_TextBegin.Data[2] = WebUtil.BBUrlEncode(value); }
        }

        public string FontSize
        {
            get { return m_TextBegin.Data[3]; }
            set { m_TextBegin.Data[3] = value; }
        }

        public int X
        {
            get { return (int)double.Parse(m_TextBegin.Data[0], TSAnnotation.NFI); }
            set { m_TextBegin.Data[0] = value.ToString(TSAnnotation.NFI); }
        }

        public int Y
        {
            get { return (int)double.Parse(m_TextBegin.Data[1], TSAnnotation.NFI); }
            set { m_TextBegin.Data[1] = value.ToString(TSAnnotation.NFI); }
        }

        public Color StampColor
        {
            get
            {
                return Color.FromArgb((int)Math.Round(double.Parse(m_ColorFill.Data[0], TSAnnotation.NFI) * 255),
                                      (int)Math.Round(double.Parse(m_ColorFill.Data[1], TSAnnotation.NFI) * 255),
                                      (int)Math.Round(double.Parse(m_ColorFill.Data[2], TSAnnotation.NFI) * 255));
            }
            set
            {
                m_ColorFill.Data[0] = (value.R / 255.0).ToString("0.0000", TSAnnotation.NFI);
                m_ColorFill.Data[1] = (value.G / 255.0).ToString("0.0000", TSAnnotation.NFI);
                m_ColorFill.Data[2] = (value.B / 255.0).ToString("0.0000", TSAnnotation.NFI);
            }
        }

        public override string Description
        {
            get { return Text; }
        }

        public override string TSType
        {
            get { return HL_TEXT; }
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
                pXml.WriteStartElement(HL_TEXT);
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                m_ColorFill.XmlWrite(pXml);
                m_TextBegin.XmlWrite(pXml);
                m_TextWrite.XmlWrite(pXml);
                m_TextEnd.XmlWrite(pXml);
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
                foreach (XmlNode node in pNode.SelectNodes("Command"))
                {
                    switch (int.Parse(node.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI))
                    {
                        case 0: m_ColorFill.XmlRead(node); break;
                        case 1: m_TextBegin.XmlRead(node); break;
                        case 2: m_TextWrite.XmlRead(node); break;
                        case 3: m_TextEnd.XmlRead(node); break;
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
            m_ColorFill.TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = HighLighted;
            m_TextBegin.TSChannelWrite(pChannel, pCommandState);
            m_TextWrite.TSChannelWrite(pChannel, pCommandState);
            m_TextEnd.TSChannelWrite(pChannel, pCommandState);
            pCommandState.HighLighted = false;
            return true;
        }
    }
}
