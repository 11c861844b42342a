using System;
using System.Text;
using System.IO;

using DradeZa;
using DradeZa.FDF;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Placeholder for the PDF objects that are places holders until they are replaced with real
    /// PDF objects.
    /// </summary>
    internal class PDFPlaceHolder : PDFObject
    {
        private int m_iPosition;
        private int m_iLength;

        /// <summary>
        /// Constructor 
        /// </summary>
        public PDFPlaceHolder(int pLength)
        {
            // A position of -1 means the slot has not been written to a stream yet.
            m_iPosition = -1;
            m_iLength = pLength;
        }

        /// <summary>
        /// Makes an exact copy of the object.
        /// </summary>
        /// <returns>An exact copy of the object</returns>
        public override PDFObject Clone()
        {
            // The copy keeps the width, but its position starts again at -1 until it is written.
            return new PDFPlaceHolder(m_iLength);
        }

        /// <summary>
        /// File position of placeholder.
        /// </summary>
        public int Position
        {
            get { return m_iPosition; }
        }

        /// <summary>
        /// Length of placeholder.
        /// </summary>
        public int Length
        {
            get { return m_iLength; }
        }

        /// <summary>
        /// Serializes the object to a string for writing to a PDF file.
        /// </summary>
        /// <returns>A string representation of the PDF object, suitable for writing to a PDF file</returns>
        public override String ToPDFString()
        {
            StringBuilder sb = new StringBuilder(m_iLength);
            // The format "{0,N}" right-aligns a single space in a field N wide; for a length of 5
            // this yields five spaces.
            sb.AppendFormat("{0," + m_iLength.ToString() + "}", " ");
            return sb.ToString();
        }

        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            // Records the offset of the first reserved byte before writing, so later content can
            // be written back over exactly this span of Length bytes.
            m_iPosition = (int)pStream.Position;
            if (pStream != null && pStream.CanWrite)
            {
                for (int i = 0; i < m_iLength; i++)
                {
                    pStream.WriteByte((byte)(' '));
                }
            }
        }

        /// <summary>
        /// Compares PDF objects of the same class
        /// </summary>
        /// <param name="pData">The object to compare</param>
        /// <returns>True if the object to compare is exactly equal to this object</returns>
        public override Boolean CompareData(PDFObject pData)
        {
            // Always false, even when compared with itself, so no two placeholders ever count as
            // equal.
            return false;
        }

        /// <summary>
        /// String representation of the PDFObject
        /// </summary>
        public override string ToString()
        {
            return ToPDFString();
        }
    }
}
