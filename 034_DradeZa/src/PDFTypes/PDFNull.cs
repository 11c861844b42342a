/*
 * Represents the PDF null object through one shared instance, which parsing, cloning and
 * comparison all return.
 */
using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    internal class PDFNull : PDFObject
    {
        public static PDFNull PDF_NULL = new PDFNull( );
        private const string NULL_STRING = "null";
        private static byte[] NULL_BYTE = new byte[] { (byte)'n', (byte)'u', (byte)'l', (byte)'l' };

        public static PDFNull ParseData(PDFBlockStream pData, ref int pMarker)
        {
            // The marker moves past the four bytes only when "null" is found in the window
            // starting at pMarker. Otherwise it stays, and the shared instance is returned either
            // way.
            if (pData.IndexOf(NULL_BYTE, pMarker, NULL_STRING.Length) > -1)
                pMarker = pMarker + NULL_STRING.Length;

            return PDF_NULL;
        }

        private PDFNull()
        {
        }

        public override PDFObject Clone()
        {
            return PDFNull.PDF_NULL;
        }

        public override String ToPDFString()
        {
            return NULL_STRING;
        }

        public override void ToPDFStream( Document pDoc, Stream pStream )
        {
            pStream.Write( NULL_BYTE, 0, NULL_BYTE.Length );
        }

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFNull mOther ) )
                return false;

            // The constructor is private, so PDF_NULL is the only instance this class creates and
            // any PDFNull argument equals it.
            return mOther == this;
        }

        public override String ToString()
        {
            return PDFNull.NULL_STRING;
        }

    }
}
