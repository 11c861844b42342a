using System;
using System.Runtime.InteropServices;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// Entry points of the product's native monochrome filter library (CCITT fax and JBIG2 coding,
    /// stubs/MirilixMonochromeFilters): the CCITT fax coder that FilterCCITT calls and the JBIG2
    /// decoding that FilterJBig2, the JBIG2 GlobalContext and Image call.
    /// </summary>
    internal static class MonochromeFiltersAPI
    {
        internal const string LIBRARY = "Mirilix Monochrome Filters Library.dll";

        /// <summary>Receives a block of coded or decoded bytes: pBuffer[pOffset .. pOffset + pCount).</summary>
        internal delegate void DataHandler(IntPtr pBuffer, int pOffset, int pCount);

        internal static class Ccitt
        {
            /// <summary>The CCITTFaxDecode parameters of a PDF stream, handed to the native coder.</summary>
            internal struct Params
            {
                public int K;
                public bool EndOfLine;
                public bool EncodedByteAlign;
                public bool BlackIs1;
                public int Columns;
                public int Rows;

                public Params(int pK, bool pEndOfLine, bool pEncodedByteAlign, bool pBlackIs1, int pColumns, int pRows)
                {
                    K = pK;
                    EndOfLine = pEndOfLine;
                    EncodedByteAlign = pEncodedByteAlign;
                    BlackIs1 = pBlackIs1;
                    Columns = pColumns;
                    Rows = pRows;
                }
            }

            /// <summary>Encodes a 1 bpp bitmap (rows pStride bytes apart) as CCITT fax data.</summary>
            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void FaxEncode(IntPtr pBitmap, uint pWidth, uint pHeight, uint pStride, DataHandler pOutput);

            /// <summary>Decodes rows until the coded data ends; rows are handed out as they are produced.</summary>
            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void FaxDecodeBuffered(IntPtr pData, int pPosition, int pCount, int pColumns, Params pParams, DataHandler pOutput);

            /// <summary>Decodes exactly pRows rows.</summary>
            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void FaxDecode(IntPtr pData, int pPosition, int pCount, int pColumns, int pRows, Params pParams, DataHandler pOutput);
        }

        internal static class JBig2
        {
            /// <summary>Outcome of a native JBIG2 call: OK for a decoded page, Ignored for a stream without a page (JBIG2Globals), Failed.</summary>
            internal enum Status
            {
                OK,
                Ignored,
                Failed,
            }

            /// <summary>Size of a decoded 1 bpp page; Stride is the byte distance between rows.</summary>
            internal struct ImageDimensions
            {
                public uint Width;
                public uint Height;
                public uint Stride;
            }

            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern Status CreateGlobalContext(IntPtr pData, int pPosition, int pCount, out global::DradeZa.PDFTypes.Filters.JBig2.GlobalContext.Handle pContext);

            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void DeleteContext(IntPtr pContext);

            /// <summary>Decodes the embedded JBIG2 page stream, with the JBIG2Globals context if there is one.</summary>
            internal static Status DecodeImage(IntPtr pData, int pPosition, int pCount, global::DradeZa.PDFTypes.Filters.JBig2.GlobalContext.Handle pGlobals,
                out ImageDimensions pDimensions, out global::DradeZa.PDFTypes.Filters.JBig2.Image.Handle pImage)
            {
                return DecodeImage(pData, pPosition, pCount, pGlobals != null ? pGlobals.DangerousGetHandle() : IntPtr.Zero, out pDimensions, out pImage);
            }

            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            private static extern Status DecodeImage(IntPtr pData, int pPosition, int pCount, IntPtr pGlobals,
                out ImageDimensions pDimensions, out global::DradeZa.PDFTypes.Filters.JBig2.Image.Handle pImage);

            [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void DeleteImageData(IntPtr pImage);
        }
    }
}
