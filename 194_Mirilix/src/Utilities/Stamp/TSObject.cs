/*
 * Base type for every stamp object: it holds the object's index, a highlight flag, and the XML
 * element names that the annotation matches when it loads. Objects sort by Index through
 * CompareTo, which fixes the order they are saved and replayed in, and each subclass supplies its
 * own XML and channel writing.
 */
using Mirilix.Brewery.V1;
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Mirilix.Utilities.Stamp
{
    public abstract class TSObject : IComparable, ITSStream
    {
		/// <summary>
		/// These names are the element names that subclasses write and that TSAnnotation.XmlRead
		/// uses to pick which type to construct.
		/// </summary>
		public const string HL_MATRIX = "Matrix";
		public const string HL_BOX = "Box";
		public const string HL_GRAPHICSMATRIX = "GraphicsMatrix";
		public const string HL_COLOR = "Color";
		public const string HL_GRAY =	"Gray";
		public const string HL_PENSTYLE = "PenStyle";
		public const string HL_GRAPHICSSTATE = "GraphicsState";
		public const string HL_LINE = "Line";
		public const string HL_RECTANGLE = "Rectangle";
		public const string HL_ELLIPSE = "Ellipse";
		public const string HL_CURVE = "Curve";
		public const string HL_LINEPATH = "LinePath";
		public const string HL_TEXT = "Text";
		public const string HL_IMAGE = "Image";

        /// <summary>
        /// en-US number format: every number in the stamp's XML uses a dot for decimals.
        /// </summary>
        protected static readonly NumberFormatInfo NFI = TSAnnotation.NFI;

        /// <summary>
        /// Assigned when the object is constructed and overwritten by subclasses when they read
        /// XML, so a loaded object takes the index from the file.
        /// </summary>
        protected int m_iIndex;
        private bool m_Highlight;

        public TSObject(int pIndex)
        {
            m_iIndex = pIndex;
            m_Highlight = false;
        }
        public bool HighLighted
        {
            get { return m_Highlight; }
            set { m_Highlight = value; }
        }

        #region IComparable Members

		/// <summary>
		/// Compares by Index only; an argument that is not a TSObject throws InvalidCastException.
		/// </summary>
		public int CompareTo(object obj) { return Index.CompareTo(((TSObject)obj).Index); } 
        public int Index
        {
            get { return m_iIndex; }
            // Changing an index after the object is added changes its place the next time the
            // annotation sorts.
            set { m_iIndex = value; }
        }
        #endregion

        #region Implemented methods
        public abstract string Description { get; }
        public abstract string TSType { get; }
        public abstract void IncX(int pInc);
        public abstract void IncY(int pInc);
        public abstract bool XmlWrite(XmlTextWriter pXml);
        public abstract bool XmlRead(XmlNode pNode);
        public abstract bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState);
        #endregion
    }
}
