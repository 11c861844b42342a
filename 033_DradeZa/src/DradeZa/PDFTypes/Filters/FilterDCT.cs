/*
 * Converts images to JPEG data and JPEG data back to rows of bytes through a native library
 * reached by P/Invoke. Encode flattens an image into 8-bit gray or 24-bit RGB bytes. The native
 * EncodeJpeg call then pushes the compressed output back in chunks through the DataAvailable
 * callback, which appends them to a memory stream held in a field for the length of the call.
 * Decode returns a stream that copies the JPEG bytes to unmanaged memory, starts the native
 * decoder, and then decodes one row at a time as Read, ReadByte or ReadRow need data. Encoding and
 * decoding both take the same static lock.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

using DradeZa.Util;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// PDF DCT (JPEG) filter
    /// </summary>
    internal partial class FilterDCT : APDFFilter
    {
        #region CONSTRUCTOR
        /// <summary>
        /// Defaults to ColorTransform 1 (YUV_TO_RGB) and quality 75; the encode buffer stays null
        /// until Encode creates it.
        /// </summary>
        public FilterDCT()
        {
            _colorTransformValue = YUV_TO_RGB;
            _memStreamEncoded = null;
            _nQuality = 75;
        }

        /// <summary>
        /// The ColorTransform value is stored as given, with no range check; quality is fixed at
        /// 75.
        /// </summary>
        public FilterDCT(int pColorTransform)
        {
            _colorTransformValue = pColorTransform;
            _memStreamEncoded = null;
            _nQuality = 75;
        }

        public FilterDCT(PDFDictionary pParams, int pQuality = 75)
        {
            _colorTransformValue = YUV_TO_RGB;
            
            if (pParams != null)
            {
                // A missing entry, or one that is not a PDFNumber, leaves the default YUV_TO_RGB
                // in place.
                PDFNumber colorTransform = pParams["ColorTransform"] as PDFNumber;
                _colorTransformValue = colorTransform != null ? colorTransform.ValueInt : YUV_TO_RGB;
            }

            _memStreamEncoded = null;
            _nQuality = pQuality;
            // -1 stands for the default and becomes 75; any other value is passed to the native
            // encoder unchanged.
            if (_nQuality == -1)
            {
                _nQuality = 75;
            }
       }
        #endregion

        #region METHODS
        /// <summary>
        /// Called from c++ the required amount of memory is allocated
        /// this method writes to it.
        /// </summary>
        /// <param name="pBuffer">buffer containing data</param>
        /// <param name="pSize">size of buffer containing data</param>
        public void DataAvailable(IntPtr pBuffer, int pSize)
        {
            // Copies pSize bytes out of the native buffer into a managed array and then appends
            // them, so successive callbacks concatenate in the order they arrive.
            byte[] buffer = new byte[pSize];
            System.Runtime.InteropServices.Marshal.Copy(pBuffer, buffer, 0, pSize);
            // _memStreamEncoded is non-null only inside the locked section of Encode, so this
            // callback can only be used while EncodeJpeg is running.
            _memStreamEncoded.Write(buffer, 0, pSize);
        }

        /// <summary>
        /// The 8-bit gray path needs both an indexed 8bpp format and MakeBWLookup returning true;
        /// every other image, including indexed ones whose lookup fails, is encoded as 3-component
        /// RGB.
        /// </summary>
        public override Stream Encode(ADrawImage pDrawImage)
        {
            byte[] byRawData = null;
            int nWidth = 0;
            int nHeight = 0;
            int nStride = 0;
            int nColorComp = 3;

            // if 8bpp gray image, encode to 8 bit image
            if (pDrawImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed 
                && pDrawImage.MakeBWLookup())
            {
                DeviceGray deviceGray = new DeviceGray(8);
                byRawData = deviceGray.GetData(pDrawImage, true);

                nWidth = pDrawImage.Width;
                nHeight = pDrawImage.Height;
                nColorComp = 1;
                // The stride comes from the width and the target pixel format and is passed to the
                // encoder as pDestStride, the row pitch of byRawData.
                nStride = ADrawImage.StrideSize(pDrawImage.Width, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            }
            else
            {
                DeviceRGB deviceRGB = new DeviceRGB();
                byRawData = deviceRGB.GetData(pDrawImage, true);

                nWidth = pDrawImage.Width;
                nHeight = pDrawImage.Height;
                nColorComp = 3;
                nStride = ADrawImage.StrideSize(pDrawImage.Width, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }

            // syncRoot is static, so this serialises JPEG encodes across all instances and also
            // waits while any DCTDecodeStream on another thread holds the monitor.
            lock (syncRoot)
            {
                _memStreamEncoded = new MemoryStream();

                unsafe
                {
                    // Pinning keeps byRawData at a fixed address while the native encoder reads
                    // it.
                    fixed (byte* pbyRawData = byRawData)
                    {
                           // The compressed output arrives through DataAvailable callbacks made
                           // during this call, not through the return value.
                           EncodeJpeg(
                                new IntPtr(pbyRawData),
                                byRawData.Length,
                                nWidth,
                                nHeight,
                                nStride,
                                nColorComp,
                                _nQuality,
                                new DataAvailableHandler(this.DataAvailable));
                    }
                }
                // The finished stream is handed to the caller and the field is cleared before the
                // lock is released, leaving it free for the next Encode.
                Stream retStream =  _memStreamEncoded;
                _memStreamEncoded = null;
                      
                return retStream;
            }
        }

        /// <summary>
        /// All native entry points use one library and the cdecl convention; BeginDecodeJpeg
        /// returns a decoder handle that DecodeRow takes one row at a time.
        /// </summary>
        [DllImport("Mirilix Jpeg Library.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EncodeJpeg(
            IntPtr pRawData,
            int pBufferSize,
            int pWidth,
            int pHeight,
            int pDestStride,
            int pColorComp,
            int pnQuality,
            DataAvailableHandler DataEncoded);
        [DllImport("Mirilix Jpeg Library.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BeginDecodeJpeg(
            IntPtr pSourceData, 
            int pBufferSize,
            int pSkipChar,
            ref int nWidth,
            ref int nHeight);
        [DllImport("Mirilix Jpeg Library.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DecodeRow(IntPtr pDecoderData, IntPtr pDestData);
        [DllImport("Mirilix Jpeg Library.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EndDecodeJpeg(IntPtr pDestData);

        /// <summary>
        /// Seekable input is rewound so decoding starts at its first byte; a non-seekable stream is
        /// read from its current position.
        /// </summary>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            if (pStream.CanSeek)
            {
                pStream.Position = 0;
            }
            return new DCTDecodeStream(pStream);
        }

        private partial class DCTDecodeStream : AImageStream
        {
            /// <summary>
            /// Becomes width times height once the decoder starts, and stays 0 if BeginDecodeJpeg
            /// returns a null handle.
            /// </summary>
            long _size;
          
            IntPtr _jpegData;           // The source data
            int _dataLength;            // number of bytes in source data

            int _jpegSkipIndex;         // the number of characters to skip in the data buffer to get the jpeg data
            IntPtr _jpegDecoderData;

            int _width;     // Number of pixels
            int _height;    // Number of lines
     
            byte[] _lineData;       // Buffer where data is decompressed
            /// <summary>
            /// Starts at -1 so that it equals the index of the last decoded row; reaching _height -
            /// 1 means the final row has been produced.
            /// </summary>
            int _curLine;       // number of current line
            int _curCharInLine; // current char index in current line
            
            bool _noMoreData;
            /// <summary>
            /// Set once InitialiseStream has entered the static monitor.
            /// </summary>
            bool _locked;

            /// <summary>
            /// Order matters: the JPEG bytes must be in unmanaged memory and the skip index known
            /// before InitialiseStream calls BeginDecodeJpeg.
            /// </summary>
            public DCTDecodeStream(Stream pStream)
            {
                _size = 0;
                _curLine = -1;
                _curCharInLine = 0;
                _noMoreData = false;
                _locked = false;

                ConstructFromRawValues(pStream);
 
                InitialiseStream();
            }

          
            /// <summary>
            /// One row is _width bytes, the size of _lineData.
            /// </summary>
            public override int RowSize
            {
                get { return _width; }
            }


            private void ConstructFromRawValues(Stream pStream)
            {
                byte[] rawData = null;

                // A PDFBlock is scanned in place and copied straight to unmanaged memory; any
                // other stream is first turned into a managed array.
                if (pStream is PDFBlock)
                {
                    PDFBlock pdfBlock = pStream as PDFBlock;
                    _jpegSkipIndex = 0;
                    _dataLength = pdfBlock.Count;

                    // calculate the jpg skip characters
                    do
                    {
                        // The loop stops one past the first 0xFF byte, and the decrement below
                        // moves back onto it: for bytes 0A FF D8 the index goes 1, 2 and ends at
                        // 1. With no 0xFF anywhere it ends at _dataLength - 1.
                        _jpegSkipIndex++;
                    }
                    while ((pdfBlock.GetByte(_jpegSkipIndex - 1) != 0xff) && (_jpegSkipIndex < _dataLength));
                    _jpegSkipIndex--;

                    // now copy to unmanaged memory
                    _jpegData = Marshal.AllocHGlobal(_dataLength);
                    pdfBlock.ToMemory(_jpegData);
                }
                else 
                {
                    // _dataLength comes from GetBytesFromStream, so for a MemoryStream only the
                    // written bytes are used even when rawData is longer.
                    GetBytesFromStream(pStream, out rawData, out _dataLength);
                    
                    // calculate the jpg skip characters
                    _jpegSkipIndex = 0;
                    do
                    {
                        _jpegSkipIndex++;
                    }
                    while ((_jpegSkipIndex < _dataLength) && (rawData[_jpegSkipIndex - 1] != 0xff));
                    // Same scan as in the PDFBlock branch, but the bounds test runs before the
                    // array is read.
                    _jpegSkipIndex--;

                    // now copy to unmanaged memory
                    _jpegData = Marshal.AllocHGlobal(_dataLength);
                    Marshal.Copy(rawData, 0, _jpegData, _dataLength);
                }

            }

            private void InitialiseStream()
            {
                // The monitor on the shared syncRoot is entered here and not exited in this
                // method, so the thread still holds it after the constructor returns; Monitor is
                // re-entrant, so the same thread can still run Encode.
                Monitor.Enter(syncRoot);
                _locked = true;
                // The native call fills _width and _height through the ref arguments and is told
                // to skip _jpegSkipIndex bytes before the JPEG data.
                _jpegDecoderData = BeginDecodeJpeg(_jpegData, _dataLength, _jpegSkipIndex, ref _width, ref _height);
              
                if (_jpegDecoderData != IntPtr.Zero)
                {
                    _lineData = new byte[_width];
                    // Putting the cursor at _width makes the first Read or ReadByte decode a row
                    // before copying, and lets ReadRow pass its row-alignment check straight away.
                    _curCharInLine = _width;
                    // For example, 640 by 480 gives a Length of 307200 bytes.
                    _size = _width * _height;
                }
            }

            private unsafe void GetNextTwoDLine(byte[] pDestData)
            {
                if (_jpegDecoderData != IntPtr.Zero)
                {
                    // Decoded rows are _width bytes, so a shorter buffer is rejected before the
                    // native call writes into it.
                    if (pDestData == null || pDestData.Length < _width)
                    {
                        throw new ArgumentException("Buffer is smaller than a decoded row", "pDestData");
                    }
                    fixed (byte* pbyDestData = pDestData)
                    {
                        DecodeRow(_jpegDecoderData, new IntPtr(pbyDestData));
                    }
                    _curLine++;
                    // _curLine runs -1, 0, ..., _height - 1; after the _height-th row EndDecode is
                    // called.
                    if (_curLine == _height - 1)
                    {
                        EndDecode();
                    }
                }
                else
                {
                    // A decoder that never started makes every later read report end of stream.
                    _noMoreData = true;
                }
            }

            public override int ReadByte()
            {
                // A new row is decoded only when the current one has been fully consumed.
                if (_curCharInLine >= _width)
                {
                    GetNextTwoDLine(_lineData);
                    _curCharInLine = 0;
                }

                if (_noMoreData)
                {
                    return -1;  
                }

                // m_lPosition counts the bytes handed out to the caller.
                m_lPosition++;
                return _lineData[_curCharInLine++];
            }

            /// <summary>
            /// Reads decoded bytes from the DCTDecodeStream
            /// </summary>
            /// <param name="buffer">buffer to read into</param>
            /// <param name="offset">index at which copying begins</param>
            /// <param name="count">max number of bytes to read</param>
            /// <returns>number of bytes read</returns>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (_curCharInLine >= _width)
                {
                    GetNextTwoDLine(_lineData);

                    _curCharInLine = 0;
                }

                if (_noMoreData)
                {
                    return 0;
                }

                // At most the rest of the current row is copied, so one call never crosses a row
                // boundary: with _width 100, _curCharInLine 90 and count 50, 10 bytes are returned
                // and the next call decodes a fresh row.
                int maxく = offset + count;
                int remainingOnLine = _width - _curCharInLine;
                int remainingHere = maxく - offset;
                int lEftover = Math.Min(
                        remainingOnLine,
                        remainingHere);
                Buffer.BlockCopy(
                    _lineData,
                    _curCharInLine,
                    buffer,
                    offset, 
                    lEftover);

                m_lPosition += lEftover;
                _curCharInLine += lEftover;

                return lEftover;
            }

            public override bool ReadRow(byte[] pBuffer)
            {
                if (_noMoreData)
                {
                    return false;
                }
                // Whole-row reads need the cursor at the end of a row; after a partial Read or
                // ReadByte it sits mid-row and an exception is thrown. The cursor is left at
                // _width, so consecutive ReadRow calls stay aligned and rows go straight into
                // pBuffer without passing through _lineData.
                if (_curCharInLine == _width)
                {
                    m_lPosition += _width;
                    GetNextTwoDLine(pBuffer);
                    return _noMoreData;
                }
                else
                {
                    throw new Exception("Must be row aligned to read row");
                }
            }

            public override void Close()
            {
                base.Close();
                EndDecode();
            }

            public override long Length
            {
                get
                {
                    return _size;
                }
            }

            /// <summary>
            /// Only a length of 0 is accepted, and it ends decoding; any other value throws.
            /// </summary>
            public override void SetLength(long value)
            {
                if (value == 0)
                {
                    EndDecode();
                }
                else
                {
                    throw new Exception("Cannot set length");
                }
            }
        }

        /// <summary>
        /// For a MemoryStream, array is the whole underlying buffer, so it can be longer than
        /// length, which counts only the written data. The fallback copy reads from the current position.
        /// </summary>
        internal static void GetBytesFromStream(Stream stream, out byte[] array, out int length)
        {
            array = null;
            length = 0;
            if (stream is PDFBlock)
            {
                // A PDFBlock's array has exactly the block's bytes, so length equals the array
                // length.
                array = (stream as PDFBlock).ToByteArray();
                length = array.Length;
            }
            else if (stream is MemoryStream)
            {
                try
                {
                    // GetBuffer throws for a MemoryStream whose buffer is not exposable; the empty
                    // catch leaves array null so the copy below is used instead.
                    array = (stream as MemoryStream).GetBuffer();
                    length = (int)stream.Length;
                }
                catch
                {
                }
            }
            if (array == null)
            {
                MemoryStream memStream = new MemoryStream();
                // aRead starts at 1 only to enter the loop; a final Read of 0 writes nothing and
                // ends it.
                int aRead = 1;
                byte[] buffer = new byte[4096];
                while (aRead > 0)
                {
                    aRead = stream.Read(buffer, 0, 4096);
                    memStream.Write(buffer, 0, aRead);
                }
                memStream.Position = 0;
                array = memStream.GetBuffer();
                length = (int)memStream.Length;
            }
        }
#endregion METHODS

#region DATA
        /// <summary>
        /// Values for the ColorTransform entry of the DCT decode parameters.
        /// </summary>
        public const int NO_TRANSFORM = 0;
        public const int YUV_TO_RGB = 1;
        /// <summary>
        /// Static lock shared by every FilterDCT encode and every DCTDecodeStream.
        /// </summary>
        internal static object syncRoot = new object();
       
        /// <summary>
        /// Signature of the callback the native encoder calls with each chunk of JPEG output.
        /// </summary>
        public delegate void DataAvailableHandler(IntPtr pBuffer, int pSize);

        /// <summary>
        /// Non-null only while Encode holds syncRoot; DataAvailable writes into it.
        /// </summary>
        Stream _memStreamEncoded;

        int _colorTransformValue;
        /// <summary>
        /// Passed to the native encoder as pnQuality.
        /// </summary>
        int _nQuality;
#endregion DATA
    }
}
