using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// An 32 bit integer object
    /// </summary>
    internal class PDFNumberInt : PDFNumber
    {
        private readonly int m_iValue;

        /******
        * Constructor.
        *
        * @param pVal initial constructor integer
        ******/
        internal PDFNumberInt( int pVal )
        {
            m_iValue = pVal;
        }

        /******
        * clones this object
        *
        * @return returns a copy of this object.
        ******/
        public override PDFObject Clone()
        {
            return new PDFNumberInt( m_iValue );
        }

        public override bool IsInteger => true;

        public override int ValueInt => m_iValue;

        public override float ValueFloat => m_iValue;

        public override decimal ToDecimal()
        {
            return new decimal( this.ValueInt );
        }

        /******
        * @return raw PDF data
        *
        * @result returns a string representing the raw form of
        * the PDF Number Data
        *
        ******/
        public override string ToPDFString()
        {
            return m_iValue.ToString(PDFUtil.NFI);
        }

        /******
        * puts raw PDF data into the stream
        *
        ******/
        public override void ToPDFStream( Document pDoc, Stream pStream )
        {
            PDFObject.Write( pStream, m_iValue.ToString(PDFUtil.NFI) );
        }

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFNumber mOther ) )
                return false;

            // Against integers the values must be exactly equal. Against floats they must be
            // within 3e-3.
            if ( mOther.IsInteger )
                return m_iValue == mOther.ToDecimal();

            // The int is turned into a float first, so above about 16,777,216 precision is lost.
            return Math.Abs( m_iValue - mOther.ValueFloat ) <= COMPARE_EPSILON_LARGE;
        }

        public override String ToString()
        {
            return m_iValue.ToString(PDFUtil.NFI);
        }
    }
}
