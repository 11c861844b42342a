using System;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>
    /// Base class for every stamp element. Elements are ordered by Index, which is also the
    /// order in which they are written to XML and drawn to a channel.
    /// </summary>
    public abstract class TSObject : IComparable, ITSStream
    {
        public const string HL_MATRIX = "Matrix";
        public const string HL_BOX = "Box";
        public const string HL_GRAPHICSMATRIX = "GraphicsMatrix";
        public const string HL_COLOR = "Color";
        public const string HL_GRAY = "Gray";
        public const string HL_PENSTYLE = "PenStyle";
        public const string HL_GRAPHICSSTATE = "GraphicsState";
        public const string HL_LINE = "Line";
        public const string HL_RECTANGLE = "Rectangle";
        public const string HL_ELLIPSE = "Ellipse";
        public const string HL_CURVE = "Curve";
        public const string HL_LINEPATH = "LinePath";
        public const string HL_TEXT = "Text";
        public const string HL_IMAGE = "Image";

        protected int m_iIndex;
        private bool m_bHighLighted;

        public TSObject(int pIndex)
        {
            m_iIndex = pIndex;
            m_bHighLighted = false;
        }

        /// <summary>
        /// Only for the user interface: a highlighted element is drawn highlighted by its channel.
        /// </summary>
        public bool HighLighted
        {
            get { return m_bHighLighted; }
            set { m_bHighLighted = value; }
        }

        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        public int CompareTo(object obj)
        {
            return Index.CompareTo(((TSObject)obj).Index);
        }

        public abstract string Description { get; }
        public abstract string TSType { get; }
        public abstract void IncX(int pInc);
        public abstract void IncY(int pInc);
        public abstract bool XmlWrite(XmlTextWriter pXml);
        public abstract bool XmlRead(XmlNode pNode);
        public abstract bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState);
    }
}
