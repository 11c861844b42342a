using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// An 64 bit integer object
    /// <p>
    /// This is great for large numbers, or representing time ticks ( DateTime.Now.Ticks )
    /// </p>
    /// </summary>
    internal class PDFNumberLong : PDFNumber
    {
        private readonly long m_iValue;

        /******
        * Constructor.
        *
        * @param pVal initial constructor long 
        ******/
        internal PDFNumberLong( long pVal )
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
            return new PDFNumberLong( m_iValue );
        }

        public override bool IsInteger => true;

        /// <summary>
        /// A long may not fit in 32 bits, so ValueInt throws. Use ValueLong instead.
        /// </summary>
        public override int ValueInt => throw new NotSupportedException( );

        public long ValueLong => m_iValue;

        public override float ValueFloat => m_iValue;


        public override decimal ToDecimal()
        {
            return new decimal( this.ValueLong );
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
            // Checked first, because ValueInt on the other long would throw.
            if ( pData is PDFNumberLong mOtherLong )
                return m_iValue == mOtherLong.m_iValue;

            if ( !( pData is PDFNumber mOther ) )
                return false;

            // For a non-long integer, ValueInt is an exact comparison.
            if ( mOther.IsInteger )
                return m_iValue == mOther.ValueInt;

            return Math.Abs( m_iValue - mOther.ValueFloat ) <= COMPARE_EPSILON_LARGE;
        }

        public override String ToString()
        {
            return m_iValue.ToString(PDFUtil.NFI);
        }
    }
}
