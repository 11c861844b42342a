using System;
using System.IO;
using System.Runtime.InteropServices;
using DradeZa.Util;
namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// The .NET stream for decoding DCT encoded data, "DCTDecode"
    /// </summary>
    internal partial class DCTDecodeStream : AFilterDCT.ADCTDecodeStream
    {
        private const string MIRILIX_JPEG_LIB_DLL = "Mirilix Jpeg Library.dll";

        /// <summary>
        /// Matches the (IntPtr, int) signature of AFilterDCT.ExecuteDataAvailable, the callback
        /// that EncodeJpeg takes.
        /// </summary>
        public delegate void DataAvailableHandler(IntPtr pBuffer, int pSize);

        /// <summary>
        /// Constructor, provides the stream to read from
        /// </summary>
        /// <param name="pStream">The stream containing DCT encoded data</param>
        public DCTDecodeStream(Stream pStream) : base(pStream)
        {
        }

        /// <summary>
        /// Load the row at the current file position into the buffer
        /// Calling this function will advance the position of the stream by the size of the 
        /// row, but will not update the m_lPosition field
        /// </summary>
        /// <param name="pRow">The buffer that receives the row</param>
        protected override unsafe void LoadRow(byte[] pRow)
        {
            if (m_iContext != IntPtr.Zero)
            {
                try
                {
                    // Pins pRow so the native decoder writes into a fixed address. The buffer must
                    // hold at least RowSize bytes.
                    fixed (byte* p = pRow)
                    {
                        DecodeRow(m_iContext, (IntPtr)p);
                    }
                    m_iRowCurrent++;

                    if (m_iRowCurrent == m_iRowCount - 1)
                    {
                        End();
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure, including a missing native library, is reported silently and
                    // treated as end of data. Readers then see a short image instead of an
                    // exception.
                    PDFUtil.Report.ErrSilent(ex);
                    m_bEOF = true;
                }
            }
            else
            {
                // Without a decoder context, every read reports end of data.
                m_bEOF = true;
            }
        }

        #region Dll Imports

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int EncodeJpeg(IntPtr inputBuffer, int inputBufferSize,
            int image_width, int image_height, int image_stride, int image_components,
            int quality, DataAvailableHandler pDataAvailable);

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BeginDecodeJpeg(IntPtr inputBuffer, int inputBufferSize, int inputBufferOffset, ref int rowSize, ref int rowCount);

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DecodeRow(IntPtr context, IntPtr rowBuffer);

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int EndDecodeJpeg(IntPtr context);
        #endregion
    }
}
