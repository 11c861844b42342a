namespace DradeZa.PDFTypes.Filters
{
    #region Using Directives

    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;

    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    #endregion Using Directives

    /// <summary>
    /// A class that encodes and decodes JPEG 2000 images
    /// </summary>
    internal partial class FilterJPX : APDFFilter
    {
        /// <summary>
        /// Encoding Results
        /// </summary>
        private enum EncodeResult
        {
            /// <summary>
            /// No error in encoding
            /// </summary>
            EncodeSuccess,

            /// <summary>
            /// error writing a component
            /// </summary>
            WriteComponentError,

            /// <summary>
            /// file being encoded is not implemented
            /// </summary>
            FormatNotImplemented,

            /// <summary>
            /// encoding error
            /// </summary>
            ErrorEncoding,

            /// <summary>
            /// a memory allocation error
            /// </summary>
            NotEnoughMemory
        }

        /// <summary>
        /// Dictionary containing the params for filter
        /// </summary>
        private PDFDictionary decodeParameters;

        /// <summary>
        /// Result codes of the native JPEG 2000 decoder; the calls below ignore them.
        /// </summary>
        private enum DecodeResult
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterJPX"/> class.
        /// </summary>
        /// <param name="decodeParams">The decode params.</param>
        public FilterJPX(PDFDictionary decodeParams)
        {
            this.decodeParameters = decodeParams;
        }

        /// <summary>
        /// Decodes the JPEG 2000 stream
        /// </summary>
        /// <param name="pStream">Stream to decode</param>
        /// <param name="pGetRaw">if set to true getthe raw stream</param>
        /// <returns>a stream of data</returns>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            byte[] inBuf;
            int inBufLength;
            using (MemoryStream oAll = new MemoryStream()) { pStream.CopyTo(oAll); inBuf = oAll.ToArray(); } inBufLength = inBuf.Length;
            int outBufLength = 0;

            lock (FilterJPX2.SYNC_ROOT)
            {
                unsafe
                {
                    fixed (byte* pInBuf = inBuf)
                    {
                        JPX_DecodeBegin(new IntPtr(pInBuf), inBufLength, pGetRaw ? 1 : 0, ref outBufLength);

                        if (outBufLength > 0)
                        {
                            byte[] outBuf;

                            try
                            {
                                outBuf = new byte[outBufLength];
                            }
                            catch (OutOfMemoryException)
                            {
                                GC.Collect();
                                outBuf = new byte[outBufLength];
                            }

                            fixed (byte* pOutBuf = outBuf)
                            {
                                JPX_DecodeEnd(pGetRaw ? 1 : 0, new IntPtr(pOutBuf), outBuf.Length);
                            }

                            return new MemoryStream(outBuf);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Encodes the specified draw image.
        /// </summary>
        /// <param name="pDrawImage">The p draw image.</param>
        /// <returns>a stream encoded</returns>
        public override Stream Encode(PDFBitmap pDrawImage)
        {
            //// Size of output should be less than input
            int outBufLength = (pDrawImage.Width * pDrawImage.Height * 3);

            if (outBufLength > 1000000)
            {
                outBufLength /= 2;
            }

            byte[] outBuf;

            lock (FilterJPX2.SYNC_ROOT)
            {
                unsafe
                {
                    try
                    {
                        byte[] data = null;
                        int pixelSize = 3;

                        PDFPixelFormat pixelFormat = pDrawImage.PDFPixelFormat;

                        if (pixelFormat == PDFPixelFormat.Format8bppIndexed)
                        {
                            data = pDrawImage.GetBytes(PDFPixelFormat.Format8bppIndexed);
                            pixelSize = 1;
                        }
                        else
                        {
                            data = pDrawImage.GetBytes(PDFPixelFormat.Format24bppRgb);
                            pixelSize = 3;
                        }

                        outBuf = new byte[outBufLength];

                        fixed (byte* pData = data)
                        {
                            fixed (byte* pOutBuf = outBuf)
                            {
                                EncodeResult result = JPX_Encode(
                                    new IntPtr(pData),
                                    pDrawImage.Width,
                                    pDrawImage.Height,
                                    pDrawImage.Stride,
                                    pixelSize,
                                   new IntPtr(pOutBuf),
                                   outBuf.Length,
                                   out outBufLength);
                                if (result != EncodeResult.EncodeSuccess)
                                {
                                    throw new Exception("JPX Error (Encode): " + result);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // GetBytes hands out the bitmap's own array: nothing to unlock
                    }
                }
            }

            Array.Resize(ref outBuf, outBufLength);

            return new MemoryStream(outBuf);
        }

        /// <summary>
        /// Encode the image data as a JPEG 2000 stream
        /// </summary>
        /// <param name="pDataIn">the input data pointer</param>
        /// <param name="pWidth">width of the data</param>
        /// <param name="pHeight">heidth of the data</param>
        /// <param name="pStride">the length of on line in bits</param>
        /// <param name="pPixelSize">the bit length</param>
        /// <param name="pDataOut">the outptut data</param>
        /// <param name="pDataOutSize">the length of the input data</param>
        /// <param name="pDataOutRet">The edited size of the output</param>
        /// <returns>result code</returns>
        [DllImport("Mirilix Jpeg Library.dll", EntryPoint = "EncodeJP2K", CallingConvention = CallingConvention.Cdecl)]
        private static extern EncodeResult JPX_Encode(
                                                    IntPtr pDataIn,
                                                    int pWidth,
                                                    int pHeight,
                                                    int pStride,
                                                    int pPixelSize,
                                                    IntPtr pDataOut,
                                                    int pDataOutSize,
                                                    out int pDataOutRet);

        /// <summary>
        /// Decode the JPX Stream
        /// </summary>
        /// <param name="pInBuff">Incoming stream</param>
        /// <param name="pDataLength">Incoming data length</param>
        /// <param name="pGetRaw">if set to true get raw data from the stream</param>
        /// <param name="pOutBuffLengthRet">Data length of the out buffer </param>
        /// <returns>sucess code</returns>
        [DllImport("Mirilix Jpeg Library.dll", EntryPoint = "DecodeJP2K_Begin", CallingConvention = CallingConvention.Cdecl)]
        private static extern DecodeResult JPX_DecodeBegin(IntPtr pInBuff, int pDataLength, int pGetRaw, ref int pOutBuffLengthRet);

        /// <summary>
        /// End the JPEG Decoding
        /// </summary>
        /// <param name="pGetRaw">if set to true get raw data from the stream</param>
        /// <param name="pOutBuffer">The data out buffer</param>
        /// <param name="pOutBuffLength">Length of the data out buffer</param>
        /// <returns>sucess code</returns>
        [DllImport("Mirilix Jpeg Library.dll", EntryPoint = "DecodeJP2K_End", CallingConvention = CallingConvention.Cdecl)]
        private static extern DecodeResult JPX_DecodeEnd(int pGetRaw, IntPtr pOutBuffer, int pOutBuffLength);
    }
}
