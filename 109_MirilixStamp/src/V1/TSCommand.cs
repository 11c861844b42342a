using System;
using System.Drawing;
using System.Xml;
using Mirilix.Core.Utilities;

namespace Mirilix.Stamp.V1
{
    /// <summary>
    /// One drawing command of a stamp element. Name is the ATSChannel member that draws it,
    /// Data its arguments (separated by spaces in XML; text and font names URL-encoded), and
    /// Index tells the commands of one element apart in XML.
    /// </summary>
    public class TSCommand : ITSStream
    {
        private string m_sName;
        private string[] m_aData;
        private int m_iIndex;

        public TSCommand(int pIndex)
        {
            m_sName = "";
            m_aData = null;
            m_iIndex = pIndex;
        }

        public TSCommand(string pName, string pData, int pIndex)
        {
            m_sName = pName;
            m_aData = pData == null ? null : pData.Split(' ');
            m_iIndex = pIndex;
        }

        public string Name
        {
            get { return m_sName; }
        }

        public string[] Data
        {
            get { return m_aData; }
        }

        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        /// <summary>
        /// Writes &lt;Command Index=".." Name=".." Data=".."/&gt;.
        /// </summary>
        public bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("Command");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
                pXml.WriteAttributeString("Name", m_sName);
                if (m_aData != null)
                    pXml.WriteAttributeString("Data", string.Join(" ", m_aData));
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A command element without Data leaves Data null.
        /// </summary>
        public bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, StampData.NFI);
                m_sName = pNode.Attributes.GetNamedItem("Name").Value;
                XmlNode oData = pNode.Attributes.GetNamedItem("Data");
                m_aData = oData == null ? null : oData.Value.Split(' ');
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads three 0..1 channel values from Data[i..i+2] as a colour.
        /// </summary>
        internal Color GetColor(int i)
        {
            return C(i);
        }

        /// <summary>
        /// Writes a colour as three 0..1 channel values with four decimals into Data[i..i+2].
        /// </summary>
        internal void SetColor(int i, Color pColor)
        {
            m_aData[i] = (pColor.R / 255.0).ToString("0.0000", StampData.NFI);
            m_aData[i + 1] = (pColor.G / 255.0).ToString("0.0000", StampData.NFI);
            m_aData[i + 2] = (pColor.B / 255.0).ToString("0.0000", StampData.NFI);
        }

        internal PointF GetPoint(int i)
        {
            return new PointF((float)D(i), (float)D(i + 1));
        }

        internal void SetPoint(int i, PointF pPoint)
        {
            m_aData[i] = pPoint.X.ToString("0.0000", StampData.NFI);
            m_aData[i + 1] = pPoint.Y.ToString("0.0000", StampData.NFI);
        }

        private double D(int i)
        {
            return double.Parse(m_aData[i], StampData.NFI);
        }

        private bool B(int i)
        {
            return m_aData.Length > i && bool.Parse(m_aData[i]);
        }

        private Color C(int i)
        {
            return Color.FromArgb((int)Math.Round(D(i) * 255), (int)Math.Round(D(i + 1) * 255), (int)Math.Round(D(i + 2) * 255));
        }

        /// <summary>
        /// Hands the command to the channel member it is named after. Unknown names are
        /// drawn as a user command.
        /// </summary>
        public bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            try
            {
                switch (m_sName)
                {
                    case "SetAPBox": pChannel.SetAPBox(pCommandState, D(0), D(1), D(2), D(3)); break;
                    case "SetAPMatrix": pChannel.SetAPMatrix(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "SetCM": pChannel.SetCM(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "SetColorStroke": pChannel.SetColorStroke(pCommandState, D(0), D(1), D(2)); break;
                    case "SetColorFill": pChannel.SetColorFill(pCommandState, D(0), D(1), D(2)); break;
                    case "SetGrayStroke": pChannel.SetGrayStroke(pCommandState, D(0)); break;
                    case "SetGrayFill": pChannel.SetGrayFill(pCommandState, D(0)); break;
                    case "SetPenWidth": pChannel.SetPenWidth(pCommandState, D(0)); break;
                    case "SetLineCap": pChannel.SetLineCap(pCommandState, (int)D(0)); break;
                    case "SetLineJoin": pChannel.SetLineJoin(pCommandState, (int)D(0)); break;
                    case "SetGraphicsState": pChannel.SetGraphicsState(pCommandState, (int)D(0), D(1), D(2), B(3)); break;
                    case "SetAxialGradient":
                        pChannel.SetAxialGradient(pCommandState, new PointF((float)D(0), (float)D(1)), new PointF((float)D(2), (float)D(3)), C(4), C(7), B(10));
                        break;
                    case "DrawMoveTo": pChannel.DrawMoveTo(pCommandState, D(0), D(1)); break;
                    case "DrawLineTo": pChannel.DrawLineTo(pCommandState, D(0), D(1)); break;
                    case "DrawCurveTo": pChannel.DrawCurveTo(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "DrawClosePath": pChannel.DrawClosePath(pCommandState); break;
                    case "DrawRect": pChannel.DrawRect(pCommandState, D(0), D(1), D(2), D(3)); break;
                    case "Stroke": pChannel.Stroke(pCommandState, B(0)); break;
                    case "Fill": pChannel.Fill(pCommandState, B(0), B(1)); break;
                    case "TextBegin": pChannel.TextBegin(pCommandState, D(0), D(1), WebUtil.BBUrlDecode(m_aData[2]), D(3)); break;
                    case "TextWrite": pChannel.TextWrite(pCommandState, WebUtil.BBUrlDecode(m_aData[0])); break;
                    case "TextEnd": pChannel.TextEnd(pCommandState); break;
                    case "PutImage": pChannel.PutImage(pCommandState, WebUtil.BBUrlDecode(m_aData[0])); break;
                    case "Push": pChannel.Push(pCommandState); break;
                    case "Pop": pChannel.Pop(pCommandState); break;
                    default: pChannel.UserCommand(pCommandState, m_sName + " " + (m_aData == null ? "" : string.Join(" ", m_aData))); break;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
