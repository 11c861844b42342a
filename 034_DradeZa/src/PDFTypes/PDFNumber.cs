using System;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// A PDF Number Data Type.
    /// <p>
    /// This class implements the PDF data type PDFNumber.
    /// </p>
    /// </summary>
    internal abstract class PDFNumber : PDFObject
    {
        /// <summary>
        /// Tolerance for comparing numbers of different kinds. For example 1 and 1.002 are equal,
        /// and 1 and 1.004 are not.
        /// </summary>
        public const float COMPARE_EPSILON_LARGE = 3e-3f;
        /// <summary>
        /// Below this size a non-zero float is treated as tiny, and it is written as "0" by
        /// ToString(float).
        /// </summary>
        public const float COMPARE_EPSILON = 1e-4f;           // 0.0001f;
        public const float COMPARE_EPSILON_ROUND_ZERO = 1e-7f; // 0.000 0001f;

        /// <summary>
        /// quick access to number type
        /// </summary>
        public abstract bool IsInteger { get; }

        public abstract int ValueInt { get; }

        public abstract float ValueFloat { get; }

        /// <summary>
        /// gets the number as a .net decimal
        /// </summary>
        /// <returns></returns>
        public abstract decimal ToDecimal();

        internal static PDFNumber Create( long pValue )
        {
            // Values that fit in 32 bits always stay PDFNumberInt, and only larger ones become
            // long.
            if ( pValue >= int.MinValue && pValue <= int.MaxValue )
            {
                return new PDFNumberInt( (int)pValue );
            }
            PDFUtil.Report.Msg("PDFNumberLong", "Created");
            return new PDFNumberLong( pValue );
        }

        internal static PDFNumber Create( float pValue )
        {
            // Non-zero values below 1e-4 get their own type so they are not written out as 0.
            if ( Math.Abs( pValue ) < COMPARE_EPSILON && pValue != 0 )
            {
                return new PDFNumberTiny( pValue );
            }

            return new PDFNumberFloat( pValue );
        }        

        /******
        * Factory Method, builds a PDFNumber from raw PDF
        *
        * @param pData is a blockStream, that holds just the Number Object.
        * @param pMarker is the location in the blockstream marking
        * the begining of the Number Object. The marker will be moved to the
        * end of the data object.
        *
        * @return returns the Number or a PDFRefPtr
        ******/
        public static PDFObject ParseData( PDFBlockStream pData,
            ref int pMarker )
        {
            // Find position of next delimiter
            int mEnd = pData.IndexOfAny( WHITE_SPACE_DELIMITER, pMarker );

            // A number at the very end of the data cannot be followed by an object number and "R",
            // so it skips the reference check.
            bool isLastItem = mEnd == -1;

            if ( mEnd == -1 )
                mEnd = pData.Count;

            //get the Number Block
            var mData = pData.SubBlock( pMarker, mEnd - pMarker );

            // Determine teh contents of the full data block
            bool hasPoint = mData.IndexOf( (byte)'.' ) > -1;

            //Shortcut, lets avoid the exception throwing from the parse method
            //statically out from under us

            // Shortcut, determined < value. or <=
            // .123 will skip all the other mess
            if ( isLastItem || hasPoint )
            {
                pMarker = mEnd;
                
                // Any '.' means a float, even a bare ".5".
                if (hasPoint)
                {
                    return Create(mData.ToFloat());
                }

                if ( pData.LongCheck )
                {
                    return Create( mData.ToLong() );
                }

                return new PDFNumberInt( mData.ToInt() );
            }


            // Nothing found that we know at this point; come back to position
            byte b = pData[mEnd];
            if ( ( b == (byte)' ' ) || ( b == (byte)'\n' ) || ( b == (byte)'\r' ) )
            {
                try
                {
                    int skipSpace = mEnd + 1;
                    int pLDataLen = (int)pData.Length;
                    while ( skipSpace < pLDataLen && pData[skipSpace] == (byte)' ' )
                        skipSpace++;

                    // Finds the whitespace after the generation number within five bytes. If there
                    // is none, the value is a plain number.
                    int nextSpace = pData.IndexOfAny( WHITE_SPACE, skipSpace + 1, 5 );

                    if ( nextSpace > -1 )
                    {
                        //if the next char is our REF char so we know it is good!
                        // We will go max of 5 chars looking for this!

                        int pLCount = pData.Count;
                        // Loop over all characters of the next group;
                        int i = 0;

                        while ( ( pLCount - nextSpace ) > i )
                        {
                            switch ( (char)pData[nextSpace + i] )
                            {
                                case '\n':
                                case '\r':
                                case ' ':
                                    //OK skip the space
                                    break;
                                // "R" after the generation number makes this a reference, and the
                                // marker moves past the "R". If the generation is not a number,
                                // the value is a plain integer.
                                case 'R':
                                    var subRefData = pData.SubBlock(mEnd + 1, nextSpace - mEnd - 1);
                                    int refNum = subRefData.ToIntNOE();
                                    if (refNum > -1)
                                    {
                                        pMarker = nextSpace + i + 1;
                                        return new PDFXRefPtr(mData.ToInt(), (ushort)refNum);
                                    }

                                    pMarker = mEnd;
                                    return new PDFNumberInt(mData.ToInt());
                                default:
                                    pMarker = mEnd;
                                    return new PDFNumberInt(mData.ToInt());
                            }
                            i++;
                        }
                    }
                }
                catch
                {
                }
            }

            // Nothing found that we know about, so hope we have a number !
            pMarker = mEnd; //  End;

            //Shortcut, lets avoid the exception throwing from the parse method
            //statically out from under us
            if ( pData.LongCheck )
            {
                return Create( mData.ToLong() );
            }

            return new PDFNumberInt( mData.ToInt() );
        }

        /******
        * returns the PDF form of the data.
        *
        * @return returns a string suitable for saving to pdf data.
        ******/

        #region - Formating Data -
        public static string ToString( int pNum )
        {
            return pNum.ToString(PDFUtil.NFI);
        }

        public static string ToString( float pNum )
        {
            // Values below 1e-4 are written as "0", so for example 0.00005 comes out as "0".
            if ( Math.Abs( pNum ) < COMPARE_EPSILON )
                return "0";

            return pNum.ToString(PDFUtil.NFI);
        }
        #endregion
    }
}
