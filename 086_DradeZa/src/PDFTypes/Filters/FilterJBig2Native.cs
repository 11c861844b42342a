using System;
using System.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Filters.JBig2;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// The JBIG2Decode filter as PDFStream uses it: decoding goes through the native monochrome
    /// filter library (MonochromeFiltersAPI) with the document's shared JBIG2Globals context
    /// (GlobalContext, cached by the document), encoding through the native JBIG2 encoder.
    /// </summary>
    internal class FilterJBig2 : APDFFilter
    {
        private const string KEY_JBIG2GLOBALS = "JBIG2Globals";

        private readonly GlobalContext m_oGlobals;
        private readonly int m_iDPI;

        /// <summary>
        /// pDPI is the resolution written into an encoded page (0 when only decoding). A
        /// JBIG2Globals entry is used only when it is an indirect reference, as the PDF
        /// format requires.
        /// </summary>
        public FilterJBig2(IXRefPtrResolver pPtrResolver, PDFDictionary pParams, int pDPI) : base()
        {
            m_iDPI = pDPI;
            if (pParams != null && pPtrResolver != null)
            {
                PDFXRefPtr oGlobalsPtr = pParams[KEY_JBIG2GLOBALS] as PDFXRefPtr;
                if (oGlobalsPtr != null)
                {
                    m_oGlobals = pPtrResolver.GetJBIG2Global(oGlobalsPtr);
                }
            }
        }

        /// <summary>
        /// Decodes the embedded JBIG2 page into 1 bpp rows of (Width + 7) / 8 bytes each, the row
        /// padding of the native image (its Stride) left out.
        /// </summary>
        public override unsafe Stream Decode(Stream pStream, bool pIsIndexed)
        {
            MonochromeFilters.Buffer oInput = MonochromeFilters.StreamToBuffer(pStream);
            BBMemoryStream oDecoded = new BBMemoryStream();

            MonochromeFiltersAPI.JBig2.ImageDimensions oDimensions;
            JBig2.Image.Handle oData;
            MonochromeFiltersAPI.JBig2.Status eStatus;
            fixed (byte* p = oInput.Data)
            {
                eStatus = MonochromeFiltersAPI.JBig2.DecodeImage((IntPtr)p, oInput.Position, oInput.Count,
                    m_oGlobals != null ? m_oGlobals.NativeHandle : null, out oDimensions, out oData);
            }

            using (JBig2.Image oImage = new JBig2.Image(oDimensions, oData, eStatus))
            {
                if (oImage.Status == MonochromeFiltersAPI.JBig2.Status.Failed || oImage.Data == null || oImage.Data.IsInvalid)
                {
                    throw new InvalidDataException("JBIG2 decoding failed: " + oImage.Status.ToString());
                }

                int iRowBytes = (int)((oImage.Width + 7) / 8);
                IntPtr pPixels = oImage.Data.DangerousGetHandle();
                for (uint iRow = 0; iRow < oImage.Height; iRow++)
                {
                    oDecoded.AppendRawBytes(pPixels, (int)(iRow * oImage.Stride), iRowBytes);
                }
            }

            oDecoded.Seek(0, SeekOrigin.Begin);
            return oDecoded;
        }

        /// <summary>Encodes the bitmap as a JBIG2 stream for a PDF (no globals).</summary>
        public override Stream Encode(PDFBitmap pPDFBitmap)
        {
            return new Encoder(pPDFBitmap, m_iDPI).OutStream;
        }
    }
}
