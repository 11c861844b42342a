using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// A Floating Point Number for PDF
    /// <p>
    /// Decimal float points, should only be used when they are needed,
    /// we need to be careful when returning this as a PDF
    /// </p>
    /// </summary>
    internal class PDFNumberFloat : PDFNumber
    {
        private readonly float m_fValue;

        internal PDFNumberFloat( float pVal )
        {
            m_fValue = pVal;
        }

        internal PDFNumberFloat( double pVal )
        {
            m_fValue = (float)pVal;
        }

        public override PDFObject Clone()
        {
            return new PDFNumberFloat( m_fValue );
        }

        public override bool IsInteger => false;

        public override int ValueInt => (int) m_fValue;

        public override float ValueFloat => m_fValue;

        public override decimal ToDecimal()
        {
            return new decimal( m_fValue );
        }

        /******
        * return raw PDF data
        *
        * @result returns a string representing the raw form of
        * the PDF Number Data
        *
        ******/
        public override string ToPDFString()
        {
            if (Math.Abs(m_fValue) < COMPARE_EPSILON)
            {
                return "0";
            }

            // At 10,000,000 or above the fraction is cut off, because the float's default format
            // would otherwise give exponent notation, which PDF does not allow.
            if ( Math.Abs( m_fValue ) >= 10000000 )
            {
                return ( (long) m_fValue ).ToString( PDFUtil.NFI );
            }

             return m_fValue.ToString(PDFUtil.NFI);
        }

        /******
        * put raw PDF data into a Stream
        *
        * @param the stream to put the object into
        *
        ******/
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            if (Math.Abs(m_fValue) < COMPARE_EPSILON)
            {
                // Below 1e-7 the output is "0". Between 1e-7 and 1e-4 the value is written through
                // decimal, which never uses exponent notation, unlike ToPDFString, which gives
                // "0".
                if ( Math.Abs( m_fValue ) < COMPARE_EPSILON_ROUND_ZERO )
                {
                    PDFObject.Write( pStream, "0" );
                }
                else
                {
                    PDFObject.Write( pStream, new decimal( m_fValue ).ToString( PDFUtil.NFI ) );
                }
            }
            else if ( Math.Abs( m_fValue ) >= 10000000 )
            {
                PDFObject.Write( pStream, ( (long) m_fValue ).ToString( PDFUtil.NFI ) );
            }
            else
            {
                PDFObject.Write( pStream, m_fValue.ToString(PDFUtil.NFI) );
            }
        }

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFNumber mOther ) )
                return false;

            // Against an integer only the whole part is compared. For example 2.002 equals 2, and
            // 2.004 does not.
            if ( mOther.IsInteger )
                return Math.Abs( m_fValue - (double) mOther.ToDecimal() ) <= COMPARE_EPSILON_LARGE;
            // The tiny type compares in its own way, so the comparison is handed to it.
            if ( mOther is PDFNumberTiny )
                return mOther.CompareData( this );
            return Math.Abs( m_fValue - mOther.ValueFloat ) <= COMPARE_EPSILON_LARGE;
        }

        public override string ToString()
        {
            return m_fValue.ToString(PDFUtil.NFI);
        }
    }
}
