/*
 * Turns JPEG (DCT) data into raw pixel rows and turns bitmaps back into JPEG. To decode, the
 * nested stream copies the compressed bytes into unmanaged memory, finds the first 0xFF byte, and
 * opens a native decoder context in its constructor. It then hands out decoded rows one at a time
 * through ReadByte, Read or ReadRow. To encode, a bitmap is converted to gray or RGB sample data
 * and passed to the abstract ExecuteEncodeJpeg. Output bytes reach the caller only through
 * ExecuteDataAvailable, which appends to a static stream that Encode sets up. Both directions go
 * through the one SYNC_ROOT monitor, so native decoding and encoding never overlap.
 */
using System;
using System.Threading;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;
using System.Runtime.InteropServices;
using System.IO;
using PDFPixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;
namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// Holds the color transform and quality settings, the shared lock, the native entry points and
    /// the copying helper. Subclasses supply ExecuteEncodeJpeg, and the concrete decode stream is
    /// obtained from the factory in Decode.
    /// </summary>
    unsafe public abstract class AFilterDCT : APDFFilter
    {
        #region ADCTDecodeStream

        /// <summary>
        /// Forward-only stream over decoded JPEG rows. The constructor does the whole setup, so an
        /// instance either has a native context ready or has thrown. Subclasses implement LoadRow
        /// to fill a row and End to finish decoding.
        /// </summary>
        internal abstract class ADCTDecodeStream : AImageStream
        {
            /// <summary>
            /// Total decoded size in bytes, set in Begin as row size times row count; it stays 0
            /// when no context was opened.
            /// </summary>
            private long m_lLength;
            /// <summary>
            /// Unmanaged copy of the whole compressed input, allocated in LoadData; this pointer is
            /// what the native decoder reads from.
            /// </summary>
            protected IntPtr m_iData;
            private int m_iDataLength;
            /// <summary>
            /// Index of the first 0xFF byte in m_iData; Begin passes it so that bytes before the
            /// first marker are skipped.
            /// </summary>
            private int m_iDataOffset;

            protected IntPtr m_iContext;
            /// <summary>
            /// Row size and row count are filled in by the native decoder in Begin and are fixed
            /// from then on.
            /// </summary>
            private int m_iRowSize;
            protected int m_iRowCount;

            /// <summary>
            /// Internal row buffer used by ReadByte and Read; ReadRow bypasses it and decodes
            /// straight into the caller's array.
            /// </summary>
            protected byte[] m_oRow;
            protected int m_iRowCurrent;
            /// <summary>
            /// Read cursor inside m_oRow. A value equal to m_iRowSize means the current row is used
            /// up and the next read must load a new one.
            /// </summary>
            private int m_iRowBytePosition;

            protected bool m_bEOF;
            /// <summary>
            /// Set in Begin once SYNC_ROOT has been entered, so it records that this instance holds
            /// the monitor.
            /// </summary>
            protected bool m_bSynchronized;

            public ADCTDecodeStream(Stream pStream)
            {
                m_lLength = 0;
                m_iRowCurrent = -1;
                m_iRowBytePosition = 0;
                m_bEOF = false;
                m_bSynchronized = false;

                // LoadData must run first, because Begin hands m_iData, m_iDataLength and
                // m_iDataOffset to the native decoder.
                LoadData(pStream);

                Begin();
            }
            public override int RowSize
            {
                get { return m_iRowSize; }
            }

            private void LoadData(Stream pStream)
            {
                byte[] buffer = null;
                int bufferLength = 0;
                // A block stream is copied wholesale into unmanaged memory. Only the marker scan
                // reads it byte by byte through its indexer.
                if (pStream is PDFBlockStream)
                {
                    PDFBlockStream stream = pStream as PDFBlockStream;
                    m_iDataOffset = 0;
                    m_iDataLength = stream.Count;

                    if (m_iDataLength > 0)
                    {
                        // Post-increment scan: the loop stops one past the first 0xFF, and the
                        // decrement steps back onto it. For bytes 0x0A 0xFF 0xD8 the offset ends
                        // at 1. With no 0xFF at all, it ends at the last index.
                        do
                        {
                        } while (stream[m_iDataOffset++] != 0xff && m_iDataOffset < m_iDataLength);

                        m_iDataOffset--;
                    }
                    // The full data, including any bytes before the marker, is copied; the offset
                    // alone tells the decoder where to start.
                    m_iData = Marshal.AllocHGlobal(m_iDataLength);
                    stream.ToMemory(m_iData);
                    return;
                }

                if (pStream is MemoryStream)
                {
                    try
                    {
                        // GetBuffer returns the whole internal array, which can be longer than the
                        // data, so the length comes from Length. When the buffer is not exposable
                        // the call throws, buffer stays null, and the copy loop below runs
                        // instead.
                        buffer = (pStream as MemoryStream).GetBuffer();
                        bufferLength = (int)pStream.Length;
                    }
                    catch
                    {
                    }
                }

                if (buffer == null)
                {

                    // Fallback for any other stream: it is read in 4096-byte chunks until Read
                    // returns 0, starting at the stream's current position.
                    MemoryStream tempStream = new MemoryStream();
                    int count = 1;

                    byte[] tempBuffer = new byte[4096];
                    while (count > 0)
                    {
                        count = pStream.Read(tempBuffer, 0, 4096);
                        tempStream.Write(tempBuffer, 0, count);
                    }
                    tempStream.Position = 0;
                    buffer = tempStream.GetBuffer();
                    bufferLength = (int)tempStream.Length;
                }
                m_iDataLength = bufferLength;

                m_iDataOffset = 0;

                if (m_iDataLength > 0)
                {
                    // Same first-0xFF scan as the block stream path, run over the managed buffer.
                    do
                    {
                    } while (buffer[m_iDataOffset++] != 0xff && m_iDataOffset < m_iDataLength);

                    m_iDataOffset--;
                }
                m_iData = Marshal.AllocHGlobal(m_iDataLength);
                Marshal.Copy(buffer, 0, m_iData, m_iDataLength);
            }

            private void Begin()
            {

                // The monitor is entered here and not left in this method. m_bSynchronized marks
                // that it is held, and the lock stays taken after the constructor returns.
                Monitor.Enter(SYNC_ROOT);
                m_bSynchronized = true;
                try
                {
                    // A zero context leaves m_oRow null. The first read then calls LoadRow, which
                    // in DCTDecodeStream sets m_bEOF at once.
                    m_iContext = BeginDecodeJpeg(m_iData, m_iDataLength, m_iDataOffset, ref m_iRowSize, ref m_iRowCount);
                    if (m_iContext != IntPtr.Zero)
                    {
                        // A row count of 0 is accepted and gives a length of 0. A row size of 0 or
                        // less cannot hold a row and is rejected.
                        if (m_iRowSize <= 0 || m_iRowCount < 0)
                        {
                            throw new InvalidDataException("Invalid JPEG image dimensions");
                        }

                        m_oRow = new byte[m_iRowSize];
                        // Putting the cursor at the row end makes the first ReadByte, Read or
                        // ReadRow decode row 0. ReadRow also requires this alignment.
                        m_iRowBytePosition = m_iRowSize;
                        // Widened to long before multiplying: a 30000-byte row times 80000 rows is
                        // 2.4e9, which overflows int.
                        m_lLength = (long)m_iRowSize * m_iRowCount;
                    }
                }
                catch
                {
                    // Any failure, including the dimension check, runs End before rethrowing, so
                    // the subclass can close the native context.
                    End();
                    throw;
                }
            }

            public override int ReadByte()
            {
                // Rows are decoded lazily. The EOF test comes after the load because LoadRow is
                // what sets m_bEOF.
                if (m_iRowBytePosition >= m_iRowSize)
                {
                    LoadRow(m_oRow);
                    m_iRowBytePosition = 0;
                }

                if (m_bEOF)
                    return -1;

                m_lPosition++;
                return m_oRow[m_iRowBytePosition++];
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (m_iRowBytePosition >= m_iRowSize)
                {
                    LoadRow(m_oRow);
                    m_iRowBytePosition = 0;
                }

                if (m_bEOF)
                    return 0;

                // A single call never crosses a row boundary. With a 300-byte row, the cursor at
                // 200 and count 512, only 100 bytes are copied, so callers must loop.
                int end = offset + count;
                int bytes_remaining_in_row = this.m_iRowSize - m_iRowBytePosition;
                int bytes_remaining_in_buffer = end - offset;
                int copycount = Math.Min(bytes_remaining_in_row, bytes_remaining_in_buffer);

                Buffer.BlockCopy(m_oRow, m_iRowBytePosition, buffer, offset, copycount);

                m_lPosition += copycount;
                m_iRowBytePosition += copycount;
                return copycount;
            }

            public override bool ReadRow(byte[] pBuffer)
            {
                if (m_bEOF)
                    return false;

                // Only legal at a row boundary, such as after Begin or after a row has been fully
                // read. Because the cursor stays at m_iRowSize, repeated ReadRow calls keep
                // working.
                if (m_iRowBytePosition == m_iRowSize)
                {
                    if (pBuffer == null || pBuffer.Length < m_iRowSize)
                    {
                        throw new ArgumentException("Buffer is smaller than the row size", nameof(pBuffer));
                    }
                    // Position counts the row before it is decoded, so it advances even when
                    // LoadRow then hits the end.
                    m_lPosition += m_iRowSize;
                    LoadRow(pBuffer);
                    // Returns the EOF flag as it stands after loading, not a success flag.
                    return m_bEOF;
                }
                else
                {
                    throw new Exception("Must be row aligned to read row");
                }
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                // End runs after base disposal so the subclass can release decoder state even when
                // no data was read.
                End();
            }

            public override long Length
            {
                get
                {
                    return m_lLength;
                }
            }

            public override void SetLength(long value)
            {
                // Setting the length to 0 finishes decoding early through End; any other value is
                // refused.
                if (value == 0)
                {
                    End();
                }
                else
                {
                    throw new Exception("Cannot set length");
                }
            }

            /// <summary>
            /// End finishes decoding; LoadRow decodes the next row into the given array and sets
            /// m_bEOF when there is no context or decoding fails.
            /// </summary>
            protected abstract void End();
            protected abstract void LoadRow(byte[] pRow);

        }
        #endregion

        #region Filter methods

        private const string KEY_COLORTRANSFORM = "ColorTransform";
        /// <summary>
        /// Shared by decode setup and Encode. Encode also needs it because s_oEncodeStream is a
        /// single static field.
        /// </summary>
        internal static object SYNC_ROOT = new object();
        public const int NO_TRANSFORM = 0;  // Don't use a color transform
        public const int YUV_TO_RGB = 1;    // Default for 3 color image, no transform for 4 color image

        protected const string MIRILIX_JPEG_LIB_DLL = "Mirilix Jpeg Library.dll";

        private int m_iColorTransform;
        /// <summary>
        /// JPEG quality passed to ExecuteEncodeJpeg; 75 unless a constructor sets another value.
        /// </summary>
        private int m_iQuality;

        #region Dll Imports
        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BeginDecodeJpeg(IntPtr inputBuffer, int inputBufferSize, int inputBufferOffset, ref int rowSize, ref int rowCount);

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DecodeRow(IntPtr context, IntPtr rowBuffer);

        [DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int EndDecodeJpeg(IntPtr context);
        #endregion

        public AFilterDCT()
        {
            m_iColorTransform = YUV_TO_RGB;
            m_iQuality = 75;
        }

        public AFilterDCT(int pColorTransform)
        {
            m_iColorTransform = pColorTransform;
            m_iQuality = 75;
        }

        /// <summary>
        /// A missing parameter dictionary, or a ColorTransform entry that is not a number, leaves
        /// YUV_TO_RGB in place.
        /// </summary>
        public AFilterDCT(PDFDictionary pParams, int pQuality = 75)
        {
            m_iColorTransform = YUV_TO_RGB;
            if (pParams != null)
            {
                PDFNumber oColorTransform = pParams[KEY_COLORTRANSFORM] as PDFNumber;
                m_iColorTransform = (oColorTransform != null) ? oColorTransform.ValueInt : YUV_TO_RGB;
            }

            m_iQuality = pQuality;
            // -1 selects the default quality of 75; any other value is kept as given.
            if (m_iQuality == -1)
            {
                m_iQuality = 75;
            }
        }

        #region Encode

        /// <summary>
        /// Target of ExecuteDataAvailable. It is non-null only inside Encode's lock, between
        /// creation and hand-off.
        /// </summary>
        private static Stream s_oEncodeStream;

        protected abstract int ExecuteEncodeJpeg(IntPtr inputBuffer, int inputBufferSize,
            int image_width, int image_height, int image_stride, int image_components,
            int quality);

        // Cannot be a Delegate type as C++ requires these be free functions
        /// <summary>
        /// Called by C library to write encoded bytes
        /// </summary>
        /// <param name="pBuffer">Pointer to byte buffer</param>
        /// <param name="pSize">Size of buffer</param>
        public static void ExecuteDataAvailable(IntPtr pBuffer, int pSize)
        {
            // The native bytes are copied into a managed array before writing, because the pointer
            // is only read here and never stored.
            byte[] bytes = new byte[pSize];
            Marshal.Copy(pBuffer, bytes, 0, pSize);
            s_oEncodeStream.Write(bytes, 0, pSize);
        }

        public override System.IO.Stream Encode(PDFBitmap pPDFBitmap)
        {
            IColorspaceFactory colorspaceFactory = PDFFactory.Internal.GetColorSpaceFactory();
            byte[] data = null;
            int imageWidth = 0;
            int imageHeight = 0;
            int lineLength = 0;
            int imageComponents = 3;

            // Only an 8bpp indexed bitmap that is gray scale is encoded with one component. Its
            // stride is computed for 8bpp, so each row is padded as that format requires.
            if (pPDFBitmap.PDFPixelFormat == PDFPixelFormat.Format8bppIndexed && pPDFBitmap.IsGrayScale())
            {
                data = colorspaceFactory.CreateDeviceGray().GetData(pPDFBitmap, true);
                imageWidth = pPDFBitmap.Width;
                imageHeight = pPDFBitmap.Height;
                imageComponents = 1;
                lineLength = PDFBitmap.StrideSize(imageWidth, PDFPixelFormat.Format8bppIndexed);
            }
            else
            {
                // Every other format goes through DeviceRGB as 3 components with a 24bpp stride.
                // Formats other than 24bpp and 32bpp also produce a report message.
                if (pPDFBitmap.PDFPixelFormat != PDFPixelFormat.Format24bppRgb && pPDFBitmap.PDFPixelFormat != PDFPixelFormat.Format32bppArgb)
                {
                    PDFUtil.Report.Msg($"DCT encoding called on image with pixel format {pPDFBitmap.PDFPixelFormat}. Will try to inflate to 24bpp.");
                }
                data = colorspaceFactory.CreateDeviceRGB().GetData(pPDFBitmap, true);
                imageWidth = pPDFBitmap.Width;
                imageHeight = pPDFBitmap.Height;
                imageComponents = 3;
                lineLength = PDFBitmap.StrideSize(imageWidth, PDFPixelFormat.Format24bppRgb);
            }

            // The static stream is created, filled and detached under the lock, so concurrent
            // Encode calls cannot mix their output.
            lock (SYNC_ROOT)
            {
                s_oEncodeStream = new MemoryStream();
                // The pixel array is pinned only for the duration of the native call.
                fixed (byte* p = data)
                {
                    ExecuteEncodeJpeg((IntPtr)(p), data.Length, imageWidth, imageHeight, lineLength, imageComponents, m_iQuality);
                }
                // Detaching the stream before returning leaves s_oEncodeStream null, so later data
                // arriving outside Encode has no target.
                Stream oEncodeStream = s_oEncodeStream;
                s_oEncodeStream = null;
                return oEncodeStream;
            }
        }

        #endregion

        #region Decode

        public override System.IO.Stream Decode(System.IO.Stream pStream, bool pGetRaw)
        {
            // Non-seekable streams are passed on from wherever they currently stand.
            if (pStream.CanSeek)
                pStream.Position = 0;

            return PDFFactory.Internal.CreateDCTDecodeStream(pStream);
        }

        #endregion

        #endregion

        /// <summary>
        /// Uses the same copying strategy as LoadData, without the marker scan. For a MemoryStream,
        /// buffer is its whole internal array and bufLength counts only the written data.
        /// </summary>
        internal static void StreamToBuffer(Stream pStream, out byte[] buffer, out int bufLength)
        {
            buffer = null;
            bufLength = 0;
            // A block stream is turned into an exact-size array, so its length is the array
            // length.
            if (pStream is PDFBlockStream)
            {
                buffer = (pStream as PDFBlockStream).ToByteArray();
                bufLength = buffer.Length;
            }

            else
            if (pStream is MemoryStream)
            {
                try
                {
                    // If GetBuffer throws, buffer stays null and the copy fallback below is used.
                    buffer = (pStream as MemoryStream).GetBuffer();
                    bufLength = (int)pStream.Length;
                }
                catch
                {
                }
            }

            if (buffer == null)
            {
                // Copies the stream from its current position in 4096-byte chunks until Read
                // returns 0.
                MemoryStream tempStream = new MemoryStream();
                int count = 1;

                byte[] tempBuffer = new byte[4096];
                while (count > 0)
                {
                    count = pStream.Read(tempBuffer, 0, 4096);
                    tempStream.Write(tempBuffer, 0, count);
                }
                tempStream.Position = 0;
                buffer = tempStream.GetBuffer();
                bufLength = (int)tempStream.Length;
            }
        }
    }
}
