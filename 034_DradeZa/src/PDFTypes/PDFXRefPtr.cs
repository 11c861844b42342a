using System;
using System.IO;
using System.Collections.Generic;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// PDFXRefPtr is a proxy object which points to a master XREF in the document.
    /// </summary>
    public class PDFXRefPtr : PDFObject, IComparable
    {
        // Points to the PdfXref that we link indirectly to
        private int m_iIndex;
        // The generation of the PdfXref that we link indirectly to.
        private ushort m_iGeneration;

        /// <summary>
        /// Creates a pointer to the xref with the given index and generation
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pGeneration"></param>
        public PDFXRefPtr(int pIndex, ushort pGeneration)
        {
            m_iIndex = pIndex;
            m_iGeneration = pGeneration;
        }

        /// <summary>
        /// Clone the proxies object without attaching to any document or factory
        /// </summary>
        /// <returns>Independent copy of this element</returns>
        public override PDFObject Clone()
        {
            return new PDFXRefPtr(m_iIndex, m_iGeneration);
        }

        /// <summary>
        /// get the xref index that this ptr refers to
        /// </summary>
        public int Index { get { return m_iIndex; } }

        /// <summary>
        /// get the generation of the referant.
        /// </summary>
        public ushort Generation { get { return m_iGeneration; } }

        /// <summary>
        /// Override this method to return the rendering of the object as a string as would be seen
        /// in a PDF in it's normal state, i.e. a Ptr object would return '1 0 R'
        /// </summary>
        public override string ToPDFString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(m_iIndex);
            sb.Append(' ');
            sb.Append(m_iGeneration);
            sb.Append(" R");
            return sb.ToString();
        }

        /// <summary>
        /// Same as ToPDFString, but with offset indent for identifying XRefPtrs in the Debug Panel
        /// </summary>
        /// <param name="pIndent"></param>
        /// <returns></returns>
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            // The hint form "*5_0_R*" is for display only and is not valid PDF syntax.
            if (pShowPointerHints)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(" *");
                sb.Append(m_iIndex);
                sb.Append('_');
                sb.Append(m_iGeneration);
                sb.Append("_R*");
                sb.Append(' ');
                
                return sb.ToString();
            }
            else
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(' ');
                sb.Append(m_iIndex);
                sb.Append(' ');
                sb.Append(m_iGeneration);
                sb.Append(" R");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Writes the character array version to the specified stream
        /// </summary>
        public override void ToPDFStream(Document pDoc, System.IO.Stream pStream)
        {
            PDFObject.Write(pStream, m_iIndex.ToString());
            pStream.WriteByte((byte)' ');
            PDFObject.Write(pStream, m_iGeneration.ToString());
            pStream.WriteByte((byte)' ');
            pStream.WriteByte((byte)'R');
        }

        /// <summary>
        /// Joins the parts of the XRefPtr, that being the object number and 
        /// the generation into one 64 bit int (long)
        /// 
        /// The purpose of this method being comparison operations that are faster
        /// with the long value
        /// </summary>
        public long HashCode
        {
            get
            {
                // Same packing as PDFXRef.HashCode, so CompareTo orders first by generation, then
                // by object number.
                return (long)(((long)Generation << 32) + Index); 
            }
        }

        public int CompareTo(object obj)
        {
            if (obj is PDFXRefPtr)
            {
                return this.HashCode.CompareTo((obj as PDFXRefPtr).HashCode);
            }
            else
            {
                // Comparing with anything other than a PDFXRefPtr, including null, throws.
                throw new ArgumentException();
            }
        }

        public override bool CompareData(PDFObject pData)
        {
            PDFXRefPtr oPtr = pData as PDFXRefPtr;
            if (oPtr == null)
                return false;

            return (oPtr.m_iIndex == m_iIndex);
        }

        /// <summary>
        /// Tracks the pairs already visited, so reference cycles count as equal and recursion
        /// stops. The pair is recorded before the object numbers are compared.
        /// </summary>
        public override bool DeepCompareData(Document pDoc, PDFObject pData, HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>> pComparisons)
    {
            PDFXRefPtr oPtr = pData as PDFXRefPtr;
            Tuple<PDFXRefPtr, PDFXRefPtr> t = Tuple.Create(this, oPtr);

            if (oPtr == null)
                return false;

            // A pair seen earlier in this comparison is treated as equal to break cycles between
            // objects.
            if (pComparisons.Contains(t))
                return true;

            pComparisons.Add(t);

            if (oPtr.m_iIndex == m_iIndex)
                return true;
            PDFObject mine = pDoc.GetXRefItem(this);
            PDFObject other = pDoc.GetXRefItem(oPtr);

            return mine != null && other != null && mine.DeepCompareData(pDoc, other, pComparisons);
        }

        /// <summary>
        /// Only the index is compared, and GetHashCode uses only the index, so equal pointers hash
        /// alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PDFXRefPtr && ((PDFXRefPtr)obj).m_iIndex == m_iIndex;
        }

        public override int GetHashCode()
        {
            return Index;
        }

        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append(m_iIndex);
            output.Append(' ');
            output.Append(m_iGeneration);
            output.Append(" R");
            return output.ToString();
        }
    }
}
