using Mirilix.Brewery.V1;
using System;
using System.Drawing;
using System.Xml;
using Mirilix.Core.Utilities;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// One drawing command of a stamp element: a name, its arguments (Data) and its index among
    /// the element's commands. In XML it is &lt;Command Index=".." Name=".." Data=".."/&gt;; the
    /// data values are separated by spaces or commas. TSChannelWrite hands the command to the
    /// channel member its name stands for.
    /// </summary>
    public class TSCommand : ITSStream
    {
        private static readonly char[] SEPARATORS = new char[] { ' ', ',', '[', ']' };

        private string m_sName;
        private string[] m_aData;
        private int m_iIndex;

        public TSCommand(int pIndex)
        {
            m_sName = "";
            m_aData = new string[0];
            m_iIndex = pIndex;
        }

        public TSCommand(string pName, string pData, int pIndex)
        {
            m_sName = pName;
            m_aData = Split(pData);
            m_iIndex = pIndex;
        }

        private static string[] Split(string pData)
        {
            return pData == null ? new string[0] : pData.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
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

        public bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                pXml.WriteStartElement("Command");
                pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
                pXml.WriteAttributeString("Name", m_sName);
                pXml.WriteAttributeString("Data", string.Join(" ", m_aData));
                pXml.WriteEndElement();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool XmlRead(XmlNode pNode)
        {
            try
            {
                m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
                m_sName = pNode.Attributes.GetNamedItem("Name").Value;
                XmlNode oData = pNode.Attributes.GetNamedItem("Data");
                m_aData = Split(oData == null ? null : oData.Value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private double D(int i)
        {
            return double.Parse(m_aData[i], TSAnnotation.NFI);
        }

        /// <summary>
        /// A missing or non-boolean value (such as "#") counts as false.
        /// </summary>
        private bool B(int i)
        {
            bool b;
            return m_aData.Length > i && bool.TryParse(m_aData[i], out b) && b;
        }

        private Color C(int i)
        {
            return Color.FromArgb((int)(D(i) * 255), (int)(D(i + 1) * 255), (int)(D(i + 2) * 255));
        }

        public bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            try
            {
                switch (m_sName)
                {
                    case "re": pChannel.SetAPBox(pCommandState, D(0), D(1), D(2), D(3)); break;
                    case "Matrix": pChannel.SetAPMatrix(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "matrix": pChannel.SetCM(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "RG":
                    case "SetRGBStrokeColor":
                    case "LineColor":
                    case "StrokeColor": pChannel.SetColorStroke(pCommandState, D(0), D(1), D(2)); break;
                    case "rg":
                    case "FillColor": pChannel.SetColorFill(pCommandState, D(0), D(1), D(2)); break;
                    case "GrayStroke": pChannel.SetGrayStroke(pCommandState, D(0)); break;
                    case "GrayFill": pChannel.SetGrayFill(pCommandState, D(0)); break;
                    case "PenWidth":
                    case "SetLineWidth": pChannel.SetPenWidth(pCommandState, D(0)); break;
                    case "LineCap":
                    case "SetLineCap": pChannel.SetLineCap(pCommandState, (int)D(0)); break;
                    case "LineJoin": pChannel.SetLineJoin(pCommandState, (int)D(0)); break;
                    case "BlendMode": pChannel.SetGraphicsState(pCommandState, (int)D(0), D(1), D(2), B(3)); break;
                    case "Gradient":
                        pChannel.SetAxialGradient(pCommandState, new PointF((float)D(0), (float)D(1)), new PointF((float)D(2), (float)D(3)), C(4), C(7), B(10));
                        break;
                    case "MoveTo":
                    case "StartPoint":
                    case "Point1": pChannel.DrawMoveTo(pCommandState, D(0), D(1)); break;
                    case "LineTo":
                    case "Point2": pChannel.DrawLineTo(pCommandState, D(0), D(1)); break;
                    case "CurveTo": pChannel.DrawCurveTo(pCommandState, D(0), D(1), D(2), D(3), D(4), D(5)); break;
                    case "ClosePath": pChannel.DrawClosePath(pCommandState); break;
                    case "Rect": pChannel.DrawRect(pCommandState, D(0), D(1), D(2), D(3)); break;
                    // Data: whether the path is closed before it is stroked.
                    case "Stroke": pChannel.Stroke(pCommandState, B(0)); break;
                    // Data: the operation, "Stroke".
                    case "Op": pChannel.Stroke(pCommandState, false); break;
                    // Data: whether the filled path is also stroked (its outline).
                    case "Fill":
                    case "Filled": pChannel.Fill(pCommandState, B(0), true); break;
                    case "TextBegin": pChannel.TextBegin(pCommandState, D(0), D(1), WebUtil.BBUrlDecode(m_aData[2]), D(3)); break;
                    case "TextWrite": pChannel.TextWrite(pCommandState, m_aData.Length > 0 ? WebUtil.BBUrlDecode(m_aData[0]) : ""); break;
                    case "TextEnd": pChannel.TextEnd(pCommandState); break;
                    case "PutImage": pChannel.PutImage(pCommandState, WebUtil.BBUrlDecode(m_aData[0])); break;
                    default: pChannel.UserCommand(pCommandState, m_sName + " " + string.Join(" ", m_aData)); break;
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
