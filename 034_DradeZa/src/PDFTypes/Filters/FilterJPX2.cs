/*
 * Converts images to and from JPEG 2000 through the native JP2 library in JPXAPI, and falls back
 * to FilterJPX when that library reports an error or throws. Encoding is synchronous:
 * JPXEncodeStream compresses the whole bitmap in its constructor, and Encode returns its rewound
 * output stream. Decoding is streamed: JPXDecodeStream reads the header, then starts a background
 * thread that runs the native decompressor into a stripe buffer one tile height of rows at a time.
 * The reader and decoder threads take turns on one monitor, so each stripe is consumed before the
 * next one overwrites it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Filters.JPX;
using static DradeZa.PDFTypes.Filters.JPX.JPXAPI;
using DradeZa.Util;
using Mirilix.Core.Utilities.IO;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
namespace DradeZa.PDFTypes.Filters
{
    internal class FilterJPX2 : APDFFilter
    {
        /// <summary>
        /// Kept only so the FilterJPX fallback can be built with the same decode parameters.
        /// </summary>
        private PDFDictionary m_oDecodeParms;

        /// <summary>
        /// Stays 0 when the one-argument constructor is used; JPXEncodeStream replaces only -1 with
        /// its default.
        /// </summary>
        private int m_iQuality;

        /// <summary>
        /// Only streams returned by this filter's own Decode pass this test; other JPEG 2000
        /// streams, including FilterJPX output, return false.
        /// </summary>
        internal static bool IsJPX(Stream pStream)
        {
            return pStream is JPXDecodeStream;
        }

        public FilterJPX2(PDFDictionary pDecodeParms)
        {
            m_oDecodeParms = pDecodeParms;
        }

        public FilterJPX2(PDFDictionary pDecodeParms, int pQuality)
        {
            m_oDecodeParms = pDecodeParms;
            m_iQuality = pQuality;
        }

        /// <summary>
        /// Any exception from the native encoder is reported, and the same bitmap is then encoded
        /// again with FilterJPX.
        /// </summary>
        public override Stream Encode(PDFBitmap pPDFBitmap)
        {
            try
            {
                // The constructor runs the whole compression, and EncodeEnd has already rewound
                // m_oOutStream to 0, so callers read it from the start.
                return new JPXEncodeStream(pPDFBitmap, m_iQuality).m_oOutStream;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Msg(ex.ToString());
                return new FilterJPX(m_oDecodeParms).Encode(pPDFBitmap);
            }
        }

        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            // The native reader sets Position freely at any offset, so the decoder needs a
            // seekable source. The start position is kept so a failed attempt can rewind before
            // the fallback.
            long position = pStream.CanSeek ? pStream.Position : 0L;
            // Copies a forward-only stream fully into memory in 4 KB reads until Read returns 0;
            // the copy then starts at position 0.
            if (!pStream.CanSeek)
            {
                MemoryStream memoryStream = new MemoryStream();
                byte[] buffer = new byte[4096];
                int read = -1;
                while (read != 0)
                {
                    read = pStream.Read(buffer, 0, 4096);
                    if (read != 0)
                    {
                        memoryStream.Write(buffer, 0, read);
                    }
                }
                position = 0L;
                memoryStream.Position = position;
                pStream = memoryStream;
            }
            try
            {
                // The constructor reads the header and starts the decoder thread, so header and
                // setup errors surface here as exceptions.
                return new JPXDecodeStream(pStream, pGetRaw);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Msg(ex.ToString());
                // The native reader has moved the stream, so it is put back where decoding began
                // before FilterJPX reads it.
                pStream.Position = position;
                return new FilterJPX(m_oDecodeParms).Decode(pStream, pGetRaw);
            }
        }

        internal static object SYNC_ROOT = new object();

        /// <summary>
        /// Holds one native compression session; all work happens inside the constructor, and the
        /// encoded bytes end up in m_oOutStream.
        /// </summary>
        private class JPXEncodeStream
        {
            private PDFBitmap m_oPDFBitmap;

            private JPXEncodeData m_oEncodeData;

            /// <summary>
            /// Number of samples per pixel fed to the native encoder: 1 for grayscale indexed
            /// bitmaps, otherwise 3.
            /// </summary>
            private short m_iComponents;

            private int m_iQuality;

            private bool m_bIsGrayscale;

            /// <summary>
            /// Filled at whatever offsets the native writer asks for, then rewound once compression
            /// ends.
            /// </summary>
            public BBMemoryStream m_oOutStream = new BBMemoryStream();

            public JPXEncodeStream(PDFBitmap pPDFBitmap, int pQuality)
            {
                m_oPDFBitmap = pPDFBitmap;
                m_iQuality = pQuality;
                // -1 selects a default quality of 45; any other value is passed to the encoder
                // unchanged.
                if (m_iQuality == -1)
                {
                    m_iQuality = 45;
                }
                m_iComponents = 3;
                m_bIsGrayscale = m_oPDFBitmap.IsGrayScale();
                // An indexed bitmap is either encoded as one gray channel, or converted to 24bpp
                // RGB first, so InputReader can always index raw bytes as pixel times
                // m_iComponents.
                if (pPDFBitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed)
                {
                    if (m_bIsGrayscale)
                    {
                        m_iComponents = 1;
                    }
                    else
                    {
                        m_oPDFBitmap.ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
                    }
                }
                BeginEncode();
            }

            /// <summary>
            /// Each property is set in a fixed sequence and checked; a failure after the session
            /// starts ends the session through the catch block before the exception is rethrown.
            /// </summary>
            private void BeginEncode()
            {
                JP2_Error error = JPXAPI.JP2_Compress_Start(out m_oEncodeData, Malloc, IntPtr.Zero, Free, IntPtr.Zero, m_iComponents);
                if (error != 0)
                {
                    EncodeEnd();
                    throw new Exception("JPX Error: " + error);
                }
                try
                {
                // The delegate is registered with the session object so the garbage collector
                // keeps it alive while native code holds its function pointer.
                JP2_Input_Func inputFunc = InputReader;
                IntPtr functionPointer = Marshal.GetFunctionPointerForDelegate(inputFunc);
                m_oEncodeData.AddGCSafeObject(inputFunc);
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Input_Function, functionPointer, -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Input Function): " + error);
                }
                JP2_Write_Func writeFunc = OutputWriter;
                functionPointer = Marshal.GetFunctionPointerForDelegate(writeFunc);
                m_oEncodeData.AddGCSafeObject(writeFunc);
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Write_Function, functionPointer, -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Write Function): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Width, new IntPtr(m_oPDFBitmap.Width), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Width): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Height, new IntPtr(m_oPDFBitmap.Height), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Height): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Bits_Per_Sample, new IntPtr(8), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Bits Per Sample): " + error);
                }
                // The colour space follows the bitmap's grayscale test, which can differ from
                // m_iComponents when a non-indexed grayscale bitmap keeps 3 components.
                bool isGrayscale = m_oPDFBitmap.IsGrayScale();
                JP2_Colorspace colorspace;
                if (isGrayscale)
                {
                    colorspace = JP2_Colorspace.cJP2_Colorspace_Gray;
                }
                else
                {
                    colorspace = JP2_Colorspace.cJP2_Colorspace_RGBa;
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Extern_Colorspace, new IntPtr((int)colorspace), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Colorspace): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Rate_Quality, new IntPtr(m_iQuality), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Compression Quality): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Speed_Mode, new IntPtr(0L), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Compression Speed): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Wavelet_Filter, new IntPtr(0), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Wavelet Filter): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Wavelet_Levels, new IntPtr(6), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Wavelet Levels): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Layers, new IntPtr(20), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Layers): " + error);
                }
                error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JP2_Property_Tag.cJP2_Prop_Quality_Style, new IntPtr(5L), -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Quality Style): " + error);
                }
                }
                catch
                {
                    EncodeEnd();
                    throw;
                }
                Encode();
            }

            /// <summary>
            /// EncodeEnd runs before the error check, so the native session is closed and the
            /// output is rewound whether compression succeeded or not.
            /// </summary>
            private void Encode()
            {
                JP2_Error error = JPXAPI.JP2_Compress_Image(m_oEncodeData.Handle);
                EncodeEnd();
                if (error != 0)
                {
                    throw new Exception("JPX Error (Compress Image): " + error);
                }
            }

            /// <summary>
            /// The native encoder calls this once per row segment and component, asking for ulNum
            /// samples starting at pixel ulStart of row ulRow.
            /// </summary>
            private unsafe JP2_Error InputReader(IntPtr pucData, short sComponent, uint ulRow, uint ulStart, uint ulNum, IntPtr lInputParam)
            {
                byte* destination = (byte*)pucData.ToPointer();
                // Pins the bitmap bytes so the pointer stays valid while samples are copied out.
                fixed (byte* pixels = m_oPDFBitmap.GetBytes())
                {
                    for (int i = 0; i < ulNum; i++)
                    {
                        // Components are read in reverse order inside each pixel: with 3
                        // components, component 0 takes the pixel's byte 2 and component 2 takes
                        // byte 0.
                        byte value = pixels[m_oPDFBitmap.Stride * (int)ulRow + ((int)ulStart + i) * m_iComponents + m_iComponents - 1 - sComponent];
                        *(destination++) = value;
                    }
                }
                return JP2_Error.cJP2_Error_OK;
            }

            /// <summary>
            /// Seeks to ulPos before writing, so the native encoder can write out of order or
            /// overwrite bytes it wrote earlier.
            /// </summary>
            private unsafe JP2_Error OutputWriter(IntPtr pucData, uint ulPos, uint ulSize, IntPtr lWriteParam)
            {
                byte* source = (byte*)pucData.ToPointer();
                m_oOutStream.Seek(ulPos, SeekOrigin.Begin);
                for (int i = 0; i < ulSize; i++)
                {
                    m_oOutStream.WriteByte(*(source++));
                }
                return JP2_Error.cJP2_Error_OK;
            }

            /// <summary>
            /// Allocation callbacks handed to the native library; memory it gets here is released
            /// through Free.
            /// </summary>
            public IntPtr Malloc(int lSize, IntPtr lMallocParam)
            {
                return Marshal.AllocHGlobal(lSize);
            }

            public JP2_Error Free(IntPtr pMemory, IntPtr lFreeParam)
            {
                Marshal.FreeHGlobal(pMemory);
                return JP2_Error.cJP2_Error_OK;
            }

            private void EncodeEnd()
            {
                JPXAPI.JP2_Compress_End(m_oEncodeData.Handle);
                if (m_oEncodeData != null)
                {
                    m_oEncodeData.Close();
                }
                m_oOutStream.Seek(0L, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Presents the decoded image as a byte stream of packed rows, each m_iRowSize bytes,
        /// filled on demand from the decoder thread. The monitor on m_oSyncRoot is taken by the
        /// constructing thread and released only after the last row. Monitor ownership belongs to a
        /// thread, so every read must happen on the thread that built the stream.
        /// </summary>
        private class JPXDecodeStream : AImageStream
        {
            private Stream m_oInputStream;

            /// <summary>
            /// Reused between InputReader calls and replaced only when a request is larger than its
            /// current size.
            /// </summary>
            private byte[] m_iTempInputBuffer;

            private JPXDecodeData m_oDecodeData;

            private int m_iWidth;

            /// <summary>
            /// Bytes per output row, with samples packed at m_iBitsPerComponent bits and each row
            /// padded to a whole byte.
            /// </summary>
            private int m_iRowSize;

            private int m_iRowCount;

            private long m_lLength;

            private int m_iRowCurrent;

            /// <summary>
            /// Read offset into m_oRow. It starts at m_iRowSize so the first read loads a row, and
            /// ReadRow requires it to be at the row end.
            /// </summary>
            private int m_iRowBytePosition;

            private int m_iTileSize;

            /// <summary>
            /// Set after the last row is loaded or when the decoder thread fails; once set, reads
            /// return end of stream.
            /// </summary>
            private bool m_bEOF;

            private int m_iBitsPerComponent;

            private int m_iComponents;

            /// <summary>
            /// Bytes of output per pixel for 8-bit samples: equal to m_iComponents without a
            /// palette, or widened when a palette index expands into several channels.
            /// </summary>
            private int m_iActualComponents;

            private JP2_Colorspace m_iColorSpace;

            private bool m_bHasPalette;

            private JP2_Managed_Palette_Params m_oPaletteParams;

            private object m_oSyncRoot = new object();

            /// <summary>
            /// Used as the stripe height: the stripe buffer holds this many rows, and the threads
            /// hand over control at each multiple of it.
            /// </summary>
            private int m_iTileHeight;

            /// <summary>
            /// Holds one stripe, laid out as row, pixel, channel, with (bits + 7) / 8 bytes per
            /// sample, so sub-byte samples take a whole byte here until LoadRow packs them.
            /// </summary>
            private byte[] m_iStripeBuffer;

            private byte[] m_oRow;

            /// <summary>
            /// Row index one past the stripe the decoder may currently write. The reader treats
            /// rows before m_iStripeEnd minus m_iTileHeight as ready.
            /// </summary>
            private uint m_iStripeEnd;

            /// <summary>
            /// Result of JP2_Decompress_Image, set on the decoder thread and checked by LoadRow
            /// after each wait.
            /// </summary>
            private JP2_Error m_eDecodeError;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            public JPXDecodeStream(Stream pInputStream, bool pGetRaw)
            {
                m_oInputStream = pInputStream;
                m_iStripeEnd = 0u;
                BeginDecode();
            }

            private void BeginDecode()
            {
                // Starting decompression parses enough of the header for the GetProp calls below,
                // reading input through InputReader.
                JP2_Error error = JPXAPI.JP2_Decompress_Start(out m_oDecodeData, Malloc, IntPtr.Zero, Free, IntPtr.Zero, InputReader, IntPtr.Zero);
                if (error != 0)
                {
                    DecodeEnd();
                    throw new Exception("JPX Error: " + error);
                }
                try
                {
                IntPtr plProp = IntPtr.Zero;
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Width, ref plProp, 0, 0);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Width): " + error);
                }
                m_iWidth = plProp.ToInt32();
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Height, ref plProp, 0, 0);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Height): " + error);
                }
                m_iRowCount = plProp.ToInt32();
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Bits_Per_Sample, ref plProp, 0, 0);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Bits Per Sample): " + error);
                }
                m_iBitsPerComponent = plProp.ToInt32();
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Components, ref plProp, 0, 0);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Components): " + error);
                }
                m_iComponents = plProp.ToInt32();
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Extern_Colorspace, ref plProp, 0, 0);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Colorspace): " + error);
                }
                m_iColorSpace = (JP2_Colorspace)plProp.ToInt32();
                // The low bit of the returned colour space flags a palette image; it is cleared so
                // m_iColorSpace holds the plain colour space.
                if (((int)m_iColorSpace & 1) != 0)
                {
                    m_bHasPalette = true;
                    m_iColorSpace = (JP2_Colorspace)((int)m_iColorSpace & ~1);
                    m_oPaletteParams = GetPaletteParams();
                    try
                    {
                        // The index component is replaced by the palette's channels; for example,
                        // 1 component with a 3-channel palette gives 3. Overflow from a corrupt
                        // channel count becomes an invalid-palette error.
                        m_iActualComponents = checked(m_iComponents + (int)m_oPaletteParams.ulChannels - 1);
                    }
                    catch (OverflowException)
                    {
                        throw new Exception("JPX Error (Invalid Palette)");
                    }
                }
                else
                {
                    m_bHasPalette = false;
                    m_iActualComponents = m_iComponents;
                }
                error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Tile_Height, ref plProp, -1, -1);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Tile Height): " + error);
                }
                m_iTileHeight = plProp.ToInt32();
                m_iStripeEnd = (uint)m_iTileHeight;
                error = JPXAPI.JP2_Decompress_SetPropOutputFunction(m_oDecodeData, OutputWriter);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Set Output Function): " + error);
                }
                // Checked after all properties are read, so a zero or negative value is rejected
                // before any buffer size is derived from it.
                if (m_iWidth <= 0 || m_iRowCount <= 0 || m_iBitsPerComponent <= 0 || m_iActualComponents <= 0 || m_iTileHeight <= 0)
                {
                    throw new Exception("JPX Error (Invalid Image Dimensions)");
                }
                int stripeBufferSize;
                try
                {
                    // For example, 1 bit, 3 components and width 10 give (30 + 7) >> 3 = 4 bytes
                    // per row.
                    m_iRowSize = (int)(checked((long)m_iBitsPerComponent * m_iActualComponents * m_iWidth + 7) >> 3);
                    m_iTileSize = checked(m_iRowSize * m_iTileHeight);
                    m_lLength = checked((long)m_iRowSize * m_iRowCount);
                    // One byte per sample for depths up to 8 and two for 9 to 16, times every
                    // pixel of one stripe; any overflow is reported as invalid dimensions.
                    stripeBufferSize = checked(m_iTileHeight * m_iWidth * (m_iBitsPerComponent + 7 >> 3) * m_iActualComponents);
                }
                catch (OverflowException)
                {
                    throw new Exception("JPX Error (Invalid Image Dimensions)");
                }
                m_iRowBytePosition = m_iRowSize;
                m_iStripeBuffer = new byte[stripeBufferSize];
                m_oRow = new byte[m_iRowSize];
                }
                catch
                {
                    DecodeEnd();
                    throw;
                }
                // The constructing thread takes the monitor before starting the decoder. Decode
                // then blocks on Monitor.Enter until the first LoadRow waits and releases it.
                Thread thread = new Thread(Decode);
                thread.Priority = ThreadPriority.Normal;
                thread.IsBackground = true;
                thread.Name = "JPXDecoder";
                Monitor.Enter(m_oSyncRoot);
                thread.Start();
            }

            /// <summary>
            /// Copies the native palette into managed arrays: per-channel bit depths and
            /// signedness, and a channels-by-entries table of values read as 32-bit integers.
            /// </summary>
            private JP2_Managed_Palette_Params GetPaletteParams()
            {
                IntPtr palette = default(IntPtr);
                JP2_Error error = JPXAPI.JP2_Decompress_GetPalette(m_oDecodeData.Handle, ref palette);
                if (error != 0)
                {
                    throw new Exception("JPX Error (Get Palette): " + error);
                }
                JP2_Palette_Params nativeParams = (JP2_Palette_Params)Marshal.PtrToStructure(palette, typeof(JP2_Palette_Params));
                JP2_Managed_Palette_Params result = default(JP2_Managed_Palette_Params);
                result.ulEntries = nativeParams.ulEntries;
                result.ulChannels = nativeParams.ulChannels;
                result.pucBitsPerSample = new byte[result.ulChannels];
                for (int i = 0; i < result.ulChannels; i++)
                {
                    result.pucBitsPerSample[i] = Marshal.ReadByte(nativeParams.pucBitsPerSample, i);
                }
                result.pucSignedSample = new byte[result.ulChannels];
                for (int j = 0; j < result.ulChannels; j++)
                {
                    result.pucSignedSample[j] = Marshal.ReadByte(nativeParams.pucSignedSample, j);
                }
                result.ppulPalette = new uint[result.ulChannels, result.ulEntries];
                for (int k = 0; k < result.ulChannels; k++)
                {
                    // ppulPalette is an array of per-channel pointers, so each channel's entry
                    // table is found through its own pointer first.
                    IntPtr ptr = Marshal.ReadIntPtr(nativeParams.ppulPalette, k * Marshal.SizeOf(typeof(IntPtr)));
                    for (int l = 0; l < result.ulEntries; l++)
                    {
                        result.ppulPalette[k, l] = (uint)Marshal.ReadInt32(ptr, l * 4);
                    }
                }
                return result;
            }

            /// <summary>
            /// The native decoder calls this to read ulSize bytes at absolute offset ulPos. It
            /// returns the number of bytes copied, which is below ulSize near the end of the stream
            /// and 0 when ulPos is past the end.
            /// </summary>
            private uint InputReader(IntPtr pucData, uint ulPos, uint ulSize, IntPtr lReadParam)
            {
                if (ulPos > m_oInputStream.Length)
                {
                    return 0u;
                }
                m_oInputStream.Position = ulPos;
                if (m_iTempInputBuffer == null || ulSize > m_iTempInputBuffer.Length)
                {
                    m_iTempInputBuffer = new byte[ulSize];
                }
                uint total = 0u;
                int read = -1;
                // Loops because Stream.Read may return fewer bytes than asked; it stops at the
                // requested size or when Read returns 0.
                while (read != 0 && total < ulSize)
                {
                    read = m_oInputStream.Read(m_iTempInputBuffer, (int)total, (int)(ulSize - total));
                    total += (uint)read;
                }
                Marshal.Copy(m_iTempInputBuffer, 0, pucData, (int)total);
                return total;
            }

            public IntPtr Malloc(int lSize, IntPtr lMallocParam)
            {
                return Marshal.AllocHGlobal(lSize);
            }

            public JP2_Error Free(IntPtr pMemory, IntPtr lFreeParam)
            {
                Marshal.FreeHGlobal(pMemory);
                return JP2_Error.cJP2_Error_OK;
            }

            /// <summary>
            /// This attribute lets the catch below receive an AccessViolationException raised
            /// inside native code, on runtimes that honour it.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            [System.Security.SecurityCritical]
            private void Decode()
            {
                Monitor.Enter(m_oSyncRoot);
                try
                {
                    m_eDecodeError = JPXAPI.JP2_Decompress_Image(m_oDecodeData.Handle);
                    // After decompression returns, the final stripe is still only in the buffer.
                    // Advancing m_iStripeEnd marks it ready, and Pulse wakes the reader, which
                    // resumes once this thread exits the monitor.
                    m_iStripeEnd += (uint)m_iTileHeight;
                    Monitor.Pulse(m_oSyncRoot);
                    DecodeEnd();
                }
                catch (AccessViolationException ex)
                {
                    PDFUtil.Report.Err(ex, "Access violation decoding JPEG");
                    // Marks the stream as ended and wakes the reader so it is not left waiting on
                    // a decoder that will not pulse again.
                    m_bEOF = true;
                    Monitor.Pulse(m_oSyncRoot);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "Error decoding JPEG");
                    m_bEOF = true;
                    Monitor.Pulse(m_oSyncRoot);
                }
                Monitor.Exit(m_oSyncRoot);
            }

            private void DecodeEnd()
            {
                JPXAPI.JP2_Decompress_End(m_oDecodeData.Handle);
                if (m_oDecodeData != null)
                {
                    m_oDecodeData.Close();
                }
            }

            /// <summary>
            /// Called by the native decoder for each run of ulNum samples of one component. When a
            /// row past the current stripe arrives, it advances the stripe, wakes the reader and
            /// waits until the reader has used every row of the stripe.
            /// </summary>
            private unsafe JP2_Error OutputWriter(IntPtr pucData, short sComponent, uint ulRow, uint ulStart, uint ulNum, IntPtr lInputParam)
            {
                if (ulRow >= m_iStripeEnd)
                {
                    m_iStripeEnd += (uint)m_iTileHeight;
                    Monitor.Pulse(m_oSyncRoot);
                    Monitor.Wait(m_oSyncRoot);
                }
                // Makes the row stripe-relative: with a tile height of 16, row 20 arrives after
                // m_iStripeEnd became 32 and lands at buffer row 4.
                ulRow -= (uint)((ulong)m_iStripeEnd - (ulong)m_iTileHeight);
                int bytesPerComponent = m_iBitsPerComponent + 7 >> 3;
                int bytesPerPixel = m_iActualComponents * bytesPerComponent;
                int offset = m_iWidth * bytesPerPixel * (int)ulRow + (int)ulStart * bytesPerPixel + sComponent * bytesPerComponent;
                byte* source = (byte*)pucData.ToPointer();
                // The number of palette entries bounds the index, so an out-of-range index writes
                // zero channel bytes instead of reading past the table.
                int paletteEntries = m_bHasPalette ? m_oPaletteParams.ppulPalette.GetLength(1) : 0;
                for (int i = 0; i < ulNum; i++)
                {
                    if (m_bHasPalette)
                    {
                        int index = 0;
                        for (int j = 0; j < bytesPerComponent; j++)
                        {
                            // A palette index spans bytesPerComponent source bytes, combined least
                            // significant byte first.
                            index += (*(source++) << (j * 8));
                        }
                        for (int k = 0; k < m_oPaletteParams.ulChannels; k++)
                        {
                            if (index < paletteEntries)
                            {
                                m_iStripeBuffer[k + offset] = (byte)m_oPaletteParams.ppulPalette[k, index];
                            }
                            else
                            {
                                m_iStripeBuffer[k + offset] = 0;
                            }
                        }
                    }
                    else
                    {
                        for (int l = 0; l < bytesPerComponent; l++)
                        {
                            m_iStripeBuffer[l + offset] = *(source++);
                        }
                    }
                    offset += bytesPerPixel;
                }
                return JP2_Error.cJP2_Error_OK;
            }

            /// <summary>
            /// Fills pRow with row m_iRowCurrent. If that row's stripe is not ready yet, it waits
            /// for the decoder; on the last row it releases the monitor the constructing thread has
            /// held since BeginDecode.
            /// </summary>
            private void LoadRow(byte[] pRow)
            {
                if (m_bEOF)
                {
                    return;
                }
                // True when the next row is at or past the start of the stripe the decoder is
                // writing, meaning every ready row has been consumed.
                if (m_iRowCurrent >= (long)((ulong)m_iStripeEnd - (ulong)m_iTileHeight))
                {
                    // No byte has been read before the first load, and the decoder is then blocked
                    // on Monitor.Enter rather than on Wait, so no pulse is needed.
                    if (m_lPosition > 0)
                    {
                        Monitor.Pulse(m_oSyncRoot);
                    }
                    Monitor.Wait(m_oSyncRoot);
                    if (m_eDecodeError != 0)
                    {
                        m_bEOF = true;
                        Monitor.Exit(m_oSyncRoot);
                        throw new Exception("JPX Error (Decompress Image): " + m_eDecodeError);
                    }
                }
                // Row inside the stripe buffer; rows of the current stripe always start at buffer
                // row 0.
                int stripeRow = m_iRowCurrent % m_iTileHeight;
                int stripeOffset = 0;
                int rowSamples = m_iWidth * m_iActualComponents;
                int iBitsPerComponent = m_iBitsPerComponent;
                switch (iBitsPerComponent)
                {
                    // Packs eight one-byte samples per output byte, most significant bit first.
                    // Slots past the real sample count are zero, so 30 samples in a 4-byte row
                    // leave the last 2 bits clear.
                    case 1:
                        stripeOffset = stripeRow * rowSamples;
                        for (int m = 0; m < m_iRowSize * 8; m += 8)
                        {
                            int packed = 0;
                            for (int n = 0; n < 8; n++)
                            {
                                packed |= StripeSample(stripeOffset, m + n, rowSamples) << (7 - n);
                            }
                            pRow[m / 8] = (byte)packed;
                        }
                        break;
                    // Packs four 2-bit samples per byte, first sample in the top bits, padding
                    // with zeros past the row's samples.
                    case 2:
                        stripeOffset = stripeRow * rowSamples;
                        for (int k = 0; k < m_iRowSize * 4; k += 4)
                        {
                            pRow[k / 4] = (byte)((StripeSample(stripeOffset, k, rowSamples) << 6) | (StripeSample(stripeOffset, k + 1, rowSamples) << 4) | (StripeSample(stripeOffset, k + 2, rowSamples) << 2) | StripeSample(stripeOffset, k + 3, rowSamples));
                        }
                        break;
                    case 4:
                        stripeOffset = stripeRow * rowSamples;
                        for (int i = 0; i < m_iRowSize * 2; i += 2)
                        {
                            pRow[i / 2] = (byte)((StripeSample(stripeOffset, i, rowSamples) << 4) | StripeSample(stripeOffset, i + 1, rowSamples));
                        }
                        break;
                    // For 8 and 16 bits, the stripe layout already matches the packed row, so one
                    // row is copied as is.
                    default:
                        Buffer.BlockCopy(m_iStripeBuffer, stripeRow * m_iRowSize, pRow, 0, m_iRowSize);
                        break;
                }
                m_iRowCurrent++;
                // After the last row there are no more stripes to wait for, so the monitor is
                // released here for good.
                if (m_iRowCurrent == m_iRowCount)
                {
                    m_bEOF = true;
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            /// <summary>
            /// Returns the sample, or 0 once pIndex passes the row's real sample count, which pads
            /// the final byte of a packed row.
            /// </summary>
            private int StripeSample(int pOffset, int pIndex, int pCount)
            {
                return pIndex < pCount ? m_iStripeBuffer[pOffset + pIndex] : 0;
            }

            /// <summary>
            /// Serves bytes from the current row and loads the next row only when this one is used
            /// up; -1 marks the end.
            /// </summary>
            public override int ReadByte()
            {
                if (m_iRowBytePosition >= m_iRowSize)
                {
                    if (m_bEOF)
                    {
                        return -1;
                    }
                    LoadRow(m_oRow);
                    m_iRowBytePosition = 0;
                }
                m_lPosition++;
                return m_oRow[m_iRowBytePosition++];
            }

            /// <summary>
            /// Loads a whole row straight into pBuffer. This is allowed only on a row boundary, and
            /// m_iRowBytePosition stays at the row end, so row and byte reads can alternate. It
            /// returns true once the row just loaded was the last one.
            /// </summary>
            public override bool ReadRow(byte[] pBuffer)
            {
                if (!m_bEOF)
                {
                    if (m_iRowBytePosition == m_iRowSize)
                    {
                        LoadRow(pBuffer);
                        m_lPosition += m_iRowSize;
                        return m_bEOF;
                    }
                    throw new Exception("Must be row aligned to read row");
                }
                return false;
            }

            public override int RowSize => m_iRowSize;

            /// <summary>
            /// Never copies past the end of the current row, so it can return fewer bytes than
            /// count: with a 12-byte row at offset 8, asking for 100 bytes returns 4.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (m_iRowBytePosition >= m_iRowSize)
                {
                    if (m_bEOF)
                    {
                        return 0;
                    }
                    LoadRow(m_oRow);
                    m_iRowBytePosition = 0;
                }
                int end = offset + count;
                int remaining = m_iRowSize - m_iRowBytePosition;
                int requested = end - offset;
                int copied = Math.Min(remaining, requested);
                Buffer.BlockCopy(m_oRow, m_iRowBytePosition, buffer, offset, copied);
                m_lPosition += copied;
                m_iRowBytePosition += copied;
                return copied;
            }

            /// <summary>
            /// Computed with checked long arithmetic as row size times row count, and fixed before
            /// any decoding happens.
            /// </summary>
            public override long Length => m_lLength;
        }
    }
}
