/*
 * Holds a PDF boolean and converts it between raw PDF bytes, text and output streams. ParseData
 * reads one token from a block stream and returns one of two shared instances. The constructors
 * build separate values. Both serializers emit the literal "true" or "false".
 */
using System;
using System.IO;
using DradeZa.FDF;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    internal class PDFBool : PDFObject
    {
        public const string TRUE_STRING = "true";
        public const string FALSE_STRING = "false";
        /// <summary>
        /// These byte forms of the literals are written directly by ToPDFStream, and ParseData uses
        /// the "true" form to match the token.
        /// </summary>
        public static byte[] TRUE = PDFUtil.StrToByte(TRUE_STRING);
        public static byte[] FALSE = PDFUtil.StrToByte(FALSE_STRING);
        private static PDFBool TRUE_OBJ = new PDFBool(true);
        private static PDFBool FALSE_OBJ = new PDFBool(false);

        private bool m_bVal;

        public PDFBool( string pVal )
        {
            try
            {
                // bool.Parse accepts only "true" or "false", ignoring surrounding whitespace, so
                // any other text lands in the catch; a null argument fails on ToLower and lands
                // there too.
                m_bVal = bool.Parse( pVal.ToLower() );
            }
            catch ( Exception e )
            {
                PDFUtil.Report.Err( "PDFBool\\Format", "Invalid Bool Format : " + pVal, e, false );
                // Bad input is reported and falls back to false rather than throwing.
                m_bVal = false;
            }
        }

        public PDFBool( bool pVal )
        {
            m_bVal = pVal;
        }

        public PDFBool()
        {
            m_bVal = false;
        }

        /*******
        * parse the data form raw PDF
        ****/
        public static PDFBool ParseData( PDFBlockStream pData,
            ref int pMarker )
        {
            PDFBool mObj;

            // Scan for next delimiter
            int End = pData.IndexOfAny( WHITE_SPACE_DELIMITER, pMarker );

            if ( End == -1 )
                End = pData.Count;

            // The token counts as true only when "true" starts exactly at pMarker within the
            // token. Every other token, including an empty one, gives false, and the marker moves
            // to the delimiter either way.
            if ( pData.IndexOf( TRUE, pMarker, End - pMarker )
                == pMarker )
            {
                mObj = TRUE_OBJ;
            }
            else
            {
                mObj = FALSE_OBJ;
            }

            //change the offset
            pMarker = End;

            return mObj;
        }

        public override PDFObject Clone()
        {
            // Returns the same instance, since PDFBool has no setter and sharing cannot change its
            // value.
            return this;
        }

        public bool Value => m_bVal;

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFBool pBool ) )
                return false;

            return m_bVal == pBool.m_bVal;
        }

        public override string ToPDFString()
        {
            return m_bVal ? TRUE_STRING : FALSE_STRING;
        }

        public override void ToPDFStream( Document pDoc, Stream pStream )
        {
            if ( m_bVal )
            {
                pStream.Write( TRUE, 0, TRUE.Length );// "true";
            }
            else
            {
                pStream.Write( FALSE, 0, FALSE.Length );// "false";
            }
        }

        public override string ToString()
        {
            return m_bVal.ToString();
        }
    }
}
