using System;
using System.Text;
using DradeZa.FDF;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// A PDF Name Data Type.
    /// <p>
    /// This class implements the PDF data type PDFName.
    /// <p>
    /// All coppies of name objects made from the same string 
    /// will be equal ie
    /// <p>
    /// PDFName one = new PDFName("test");<br>
    /// PDFName two = new PDFName("test");<br><br>
    /// one.Equals(two) -> true
    /// </p>
    /// </summary>
    public class PDFName : PDFObject
    {
        private string m_sName;

        /******
        * Builds an Object from raw PDF Data
        *
        * @param pData is a blockStream, that holds just the Name Object.
        * @param pMarker is the location in the blockstream marking
        * the begining of the Name Object. The marker will be moved to the
        * end of the data object.
        *
        * @return returns the new Object.
        ******/
        public static PDFName ParseData( PDFBlockStream pData,
            ref int pMarker )
        {
            var mName = new PDFName();
            mName.m_sName = mName.DecodeName( pData, ref pMarker );

            return mName;
        }
        /// <summary>
        /// With pEncoded false the raw bytes up to the next delimiter are used as is, without
        /// decoding "#xx" escapes.
        /// </summary>
        public static PDFName ParseData(PDFBlockStream pData,
            ref int pMarker, bool pEncoded)
        {
            var mName = new PDFName();

            if (pEncoded)
                mName.m_sName = mName.DecodeName(pData, ref pMarker);
            else
                mName.m_sName = mName.GetData(pData, ref pMarker);

            return mName;
        }

        /// <param name="isRandAccessed">False for names the engine builds itself (font dictionaries and
        /// the like) rather than reads from a randomly accessed file; the name is the same either way.</param>
        public PDFName( string pVal, bool pEncoded = false, bool isRandAccessed = true )
        {
            if ( pEncoded )
            {
                EncodeValue = pVal;
            }
            else
            {
                // Interned, because the same names repeat often and equal values then share one
                // string.
                m_sName = string.Intern(pVal);
            }
        }

        public PDFName(string pVal) : this(pVal, false)
        {
        }

        public PDFName()
        {
            m_sName = string.Empty;
        }

        public override PDFObject Clone()
        {
            return new PDFName( m_sName, false );
        }

        #region Encoding / Decoding Data

        private string GetData(PDFBlockStream pBlock, ref int pMarker)
        {
            //place the beginning;
            var mX = pBlock.IndexOfAny(WHITE_SPACE_DELIMITER, pMarker + 1);
            // The search starts one byte past the marker, so the leading "/" is never taken as the
            // delimiter.
            PDFBlockStream mName;
            if (mX > -1) //in case of the last object;
            {
                mName = pBlock.SubBlock(pMarker, mX - pMarker);

                //set the marker to the next delimiter
                pMarker = mX;
            }
            else //in case of the last object;
            {
                mName = pBlock.SubBlock(pMarker);

                //set the marker to the next delimiter
                pMarker = pBlock.Count;
            }

            return mName.ToString();
        }


        private string DecodeName(PDFBlockStream pBlock,
            ref int pMarker)
        {
            return pBlock.DecodeName(ref pMarker);
        }

        private string EncodeName( string pStr )
        {
            StringBuilder mTmpStr = new StringBuilder();

            mTmpStr.Append( '/' );

            string myStr = pStr;

            for ( int i = 0; i < myStr.Length; i++ )
            {
                char c = myStr[i];

                // Whitespace, control characters, non-ASCII, '#' and the PDF delimiters are
                // written as "#" plus two hex digits. A space gives "#20".
                if ( c <= ' ' || c >= 127 || c == '#' || c == '%' || c == '<' || c == '>' || c == '(' || c == ')' || c == '{' || c == '}' || c == '[' || c == ']' || c == '/' )
                {
                    // Characters above 0xFF are written as their UTF-8 bytes, each as "#" plus
                    // two hex digits.
                    if ( c > 0xFF )
                    {
                        int n = char.IsHighSurrogate( c ) && i + 1 < myStr.Length && char.IsLowSurrogate( myStr[i + 1] ) ? 2 : 1;
                        foreach ( byte b in Encoding.UTF8.GetBytes( myStr.Substring( i, n ) ) )
                            mTmpStr.Append( '#' ).Append( b.ToString( "x2" ) );
                        i += n - 1;
                        continue;
                    }
                    string s = Convert.ToString( c, 16 );
                    mTmpStr.Append( '#' );
                    mTmpStr.Append( s.PadLeft( 2, '0' ) );
                }
                else
                {
                    mTmpStr.Append( c );
                }
            }

            return mTmpStr.ToString();
        }
        #endregion

        #region Data Access
        /// <summary>
        /// The value of the name
        /// </summary>
        public string Value => m_sName;

        /// <summary>
        /// accesses value wtih PDF encoding, sets value from PDF encoded data.
        /// </summary>
        public string EncodeValue
        {
            get => //prepend the PDF required slash, and format.
                EncodeName( m_sName );
            set
            {
                int pos = 0;
                m_sName = DecodeName( new PDFBlockStream(value), ref pos );
            }
        }

        #endregion

        /******
        * return raw PDF data
        *
        * @result returns a string representing the raw form of
        * the PDF Name Data
        *
        ******/
        public override string ToPDFString()
        {
            return EncodeValue;
        }

        public override void ToPDFStream( Document pDoc, System.IO.Stream pStream )
        {
            //write raw data to a stream
            PDFObject.Write( pStream, EncodeValue );
        }

        public override int GetHashCode()
        {
            // A null name hashes like an empty one, to match Equals.
            return m_sName != null ? m_sName.GetHashCode() : string.Empty.GetHashCode();
        }

        public override bool Equals( object obj )
        {
            if ( obj is PDFName mName )
            {
                return (Value ?? string.Empty).Equals(mName.Value ?? string.Empty);
            }
            return false;
        }

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFName mOther ) )
                return false;

            return this.m_sName == mOther.m_sName;
        }

        public override String ToString()
        {
            return EncodeValue;
        }
    }
}
