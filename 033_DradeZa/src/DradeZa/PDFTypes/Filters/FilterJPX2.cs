/*
 * Encodes and decodes JPEG 2000 image data for PDF streams through the native JP2 functions in
 * JPXAPI, and falls back to FilterJPX whenever that path throws. Encode builds a JPXEncodeStream,
 * which sets up the native compressor, feeds it pixels through an input callback and collects the
 * codestream in memory through a write callback. Decode wraps a seekable input in JPXDecodeStream,
 * which reads the image properties up front and then runs the native decompressor on a background
 * thread. That thread and the reading thread pass one band of tile-height rows at a time through a
 * shared monitor lock: OutputCallback fills a tile buffer and ReadNextRow copies rows out of it.
 * ExpandBits widens 2- or 4-bit samples in place to fill a whole byte.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DradeZa.PDFTypes;
using System.Threading;

using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Util;
using DradeZa.PDFTypes.Filters.JPX;
using Mirilix.Utilities.IO;

namespace DradeZa.PDFTypes.Filters
{
#pragma warning disable 0165

    internal class FilterJPX2 : APDFFilter
    {
        /// <summary>
        /// Not read by the native path; it is only handed to the FilterJPX fallback in Encode and
        /// Decode.
        /// </summary>
        private PDFDictionary m_oDecodeParms;
        /// <summary>
        /// Passed to JPXEncodeStream, where -1 is replaced by 45; it stays 0 when the one-argument
        /// constructor is used.
        /// </summary>
        private int m_nQuality;

		/// <summary>
		/// Lets callers tell whether Decode took the native path, because the fallback returns
		/// whatever FilterJPX produces, and that cannot be this private nested type.
		/// </summary>
		internal static bool IsJPXDecodeStream(Stream pStream)
		{
			return pStream is JPXDecodeStream;
		}

		public FilterJPX2(PDFDictionary pDecodeParms)
		{
			this.m_oDecodeParms = pDecodeParms;
		}

		public FilterJPX2(PDFDictionary pDecodeParms, int pQuality)
		{
			this.m_oDecodeParms = pDecodeParms;
			this.m_nQuality = pQuality;
		}

		/// <summary>
		/// All compression happens inside the JPXEncodeStream constructor, so the stream returned
		/// here is already complete and rewound to 0; any exception is reported silently and the
		/// same image is encoded again with FilterJPX.
		/// </summary>
		public override Stream Encode(ADrawImage pDrawImage)
		{
			try
			{
				var jPXEncodeStream = new JPXEncodeStream(pDrawImage, m_nQuality);
				return jPXEncodeStream.m_oOutStream;
			}
			catch (Exception exc)
			{
				PDFUtil.Report.MsgSilent(exc.ToString());
                FilterJPX jPXFilter = new FilterJPX(m_oDecodeParms);
                return jPXFilter.Encode(pDrawImage);
			}
		}


		public override Stream Decode(Stream pStream, bool pGetRaw)
		{
			// The start position is kept so that the fallback can rewind to where the encoded data
			// began after the native reader has moved the stream.
			long position = pStream.CanSeek ? pStream.Position : 0L;
			// ReadCallback seeks to arbitrary offsets and compares them with Length, so
			// non-seekable input is first copied whole into a MemoryStream.
			if (!pStream.CanSeek)
			{
				MemoryStream memoryStream = new MemoryStream();
				byte[] array = new byte[4096];
				int num = -1;
				// num starts at -1 so the loop runs at least once; it stops when Read returns 0 at
				// end of stream.
				while (num != 0)
				{
					num = pStream.Read(array, 0, 4096);
					if (num != 0)
					{
						memoryStream.Write(array, 0, num);
					}
				}
				position = 0L;
				memoryStream.Position = position;
				pStream = memoryStream;
			}
			try
			{
				// The constructor reads the header properties and starts the decoder thread, so a
				// bad header throws here and sends control to the fallback.
				JPXDecodeStream jPXDecodeStream = new JPXDecodeStream(pStream, pGetRaw);
				return jPXDecodeStream;
			}
			catch (Exception exc)
			{
				PDFUtil.Report.MsgSilent(exc.ToString());
				pStream.Position = position;
                FilterJPX jPXFilter = new FilterJPX(m_oDecodeParms);
                return jPXFilter.Decode(pStream, pGetRaw);
			}
		}

		/// <summary>
		/// Replicates the low sample bits across the whole byte, so each byte must hold one sample
		/// in its low bits. For 4 bits, 0x0A becomes 0xA0 | 0x0A = 0xAA; for 2 bits, 1 becomes 0x40
		/// | 0x10 | 0x04 | 0x01 = 0x55 and 3 becomes 0xFF. Any other depth leaves the data
		/// unchanged.
		/// </summary>
		internal static void ExpandBits(byte[] pData, int pBitsPerComponent)
		{
			int num = pData.Length;

			switch (pBitsPerComponent)
			{ 
			case 2:
				for (int i = 0; i < num; i++)
				{
					pData[i] = (byte)(pData[i] << 6 | pData[i] << 4 | pData[i] << 2 | pData[i]);
				}
				break;
			case 4:
				for (int j = 0; j < num; j++)
				{
					pData[j] = (byte)((int)pData[j] << 4 | (int)pData[j]);
				}
				break;
			}
		}

		/// <summary>
		/// Pointer form of the same mapping over pLength bytes; the caller must make sure pLength
		/// bytes at pData are writable.
		/// </summary>
		internal unsafe static void ExpandBits(byte* pData, int pLength, int pBitsPerComponent)
		{
			int num2;
			int num = pBitsPerComponent;
			switch (num)
			{
			case 2:
				for (num2 = 0; num2 < pLength; num2++)
				{
					pData[num2] = (byte)(pData[num2] << 6 | pData[num2] << 4 | pData[num2] << 2 | pData[num2]);
				}
				break;
			case 4:
				for (num2 = 0; num2 < pLength; num2++)
				{
					pData[num2] = (byte)((int)pData[num2] << 4 | (int)pData[num2]);
				}
				break;
			}
    	}

        internal static object m_oSyncRoot = new object();

        /// <summary>
        /// Does all its work in the constructor: it configures the compressor, compresses, and
        /// leaves the result in m_oOutStream.
        /// </summary>
        private class JPXEncodeStream
        {
            /// <summary>
            /// Written at offsets chosen by the native library in WriteCallback and rewound to 0 by
            /// End.
            /// </summary>
            public BBMemoryStream m_oOutStream = new BBMemoryStream();
            private ADrawImage m_oDrawImage;
            private JPXAPI.JPXEncodeData m_oEncodeData;
            /// <summary>
            /// Bytes per pixel that InputCallback uses to index the locked bitmap; 3 unless a
            /// grayscale 8bpp indexed image keeps one byte per pixel.
            /// </summary>
            private short m_nComponents;
            private int m_nQuality;
            private bool m_bGrayscale;

            // -------------------------------------------------------------------
            public JPXEncodeStream(ADrawImage pDrawImage, int pQuality)
            {
                m_oDrawImage = pDrawImage;
                m_nQuality = pQuality;

                // -1 selects the default value 45, which is passed on as the rate quality
                // property.
                if (m_nQuality == -1)
                {
                    m_nQuality = 45;
                }

                m_nComponents = 3;
                m_bGrayscale = m_oDrawImage.ᐂ();

                // An 8bpp indexed image has one byte per pixel, so it keeps one component when the
                // m_bGrayscale flag is set and is otherwise converted to 24bpp RGB to match three
                // components. Other pixel formats are not changed and are read as three bytes per
                // pixel.
                if (pDrawImage.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    if (m_bGrayscale)
                    {
                        m_nComponents = 1;
                    }
                    else
                    {
                        m_oDrawImage.ConvertPixelFormat(PixelFormat.Format24bppRgb);
                    }
                }

                // Start sets the properties and then compresses, so construction returns only
                // after compression has finished or thrown.
                Start();
            }

            // -------------------------------------------------------------------
            private void Start()
            {
                JPXAPI.JP2_Malloc_Func lMalloc = Malloc;
                JPXAPI.JP2_Free_Func lFree = Free;
                // If starting fails, End still runs; it skips the native release when
                // m_oEncodeData is null.
                JPXAPI.JP2_Error jP2_Error = JPXAPI.JP2_Compress_Start(out m_oEncodeData, lMalloc, IntPtr.Zero, lFree, IntPtr.Zero, m_nComponents);
                if (jP2_Error != 0)
                {
                    End();
                    string message = "JPX Error: " + jP2_Error.ToString();
                    throw new Exception(message);
                }
                try
                {
                JPXAPI.JP2_Input_Func lFunc = InputCallback;
                // A function pointer from Marshal.GetFunctionPointerForDelegate does not by itself
                // keep the delegate alive, and the native side calls through it during Compress.
                IntPtr functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(lFunc);
                m_oEncodeData.ᐁ(lFunc);
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Input_Function, functionPointerForDelegate, -1, -1);
                if (jP2_Error != 0)
                {
                    string message2 = "JPX Error (Set Input Function): " + jP2_Error.ToString();
                    throw new Exception(message2);
                }
                JPXAPI.JP2_Write_Func lFunc2 = WriteCallback;
                functionPointerForDelegate = Marshal.GetFunctionPointerForDelegate(lFunc2);
                m_oEncodeData.ᐁ(lFunc2);
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Write_Function, functionPointerForDelegate, -1, -1);
                if (jP2_Error != 0)
                {
                    string message3 = "JPX Error (Set Write Function): " + jP2_Error.ToString();
                    throw new Exception(message3);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Width, (IntPtr)m_oDrawImage.Width, -1, -1);
                if (jP2_Error != 0)
                {
                    string message4 = "JPX Error (Set Width): " + jP2_Error.ToString();
                    throw new Exception(message4);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Height, (IntPtr)m_oDrawImage.Height, -1, -1);
                if (jP2_Error != 0)
                {
                    string message5 = "JPX Error (Set Height): " + jP2_Error.ToString();
                    throw new Exception(message5);
                }
                // Samples are always declared as 8 bits, which matches InputCallback copying one
                // byte per sample.
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Bits_Per_Sample, (IntPtr)8, -1, -1);
                if (jP2_Error != 0)
                {
                    string message6 = "JPX Error (Set Bits Per Sample): " + jP2_Error.ToString();
                    throw new Exception(message6);
                }
                // ᐂ is called again here, after any pixel format conversion; Gray is declared when
                // it returns true, otherwise RGBa.
                bool blackW = m_oDrawImage.ᐂ();
                JPXAPI.JP2_Colorspace colorspace;
                if (blackW)
                {
                    colorspace = JPXAPI.JP2_Colorspace.cJP2_Colorspace_Gray;
                }
                else
                {
                    colorspace = JPXAPI.JP2_Colorspace.cJP2_Colorspace_RGBa;
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Extern_Colorspace, (IntPtr)(int)colorspace, -1, -1);
                if (jP2_Error != 0)
                {
                    string message7 = "JPX Error (Set Colorspace): " + jP2_Error.ToString();
                    throw new Exception(message7);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Rate_Quality, (IntPtr)m_nQuality, -1, -1);
                if (jP2_Error != 0)
                {
                    string message8 = "JPX Error (Set Compression Quality): " + jP2_Error.ToString();
                    throw new Exception(message8);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Speed_Mode, (IntPtr)0, -1, -1);
                if (jP2_Error != 0)
                {
                    string message9 = "JPX Error (Set Compression Speed): " + jP2_Error.ToString();
                    throw new Exception(message9);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Wavelet_Filter, (IntPtr)0, -1, -1);
                if (jP2_Error != 0)
                {
                    string message10 = "JPX Error (Set Wavelet Filter): " + jP2_Error.ToString();
                    throw new Exception(message10);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Wavelet_Levels, (IntPtr)6, -1, -1);
                if (jP2_Error != 0)
                {
                    string message11 = "JPX Error (Set Wavelet Levels): " + jP2_Error.ToString();
                    throw new Exception(message11);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Layers, (IntPtr)20, -1, -1);
                if (jP2_Error != 0)
                {
                    string message12 = "JPX Error (Set Layers): " + jP2_Error.ToString();
                    throw new Exception(message12);
                }
                jP2_Error = JPXAPI.JP2_Compress_SetProp(m_oEncodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Quality_Style, (IntPtr)5, -1, -1);
                if (jP2_Error != 0)
                {
                    string message13 = "JPX Error (Set Quality Style): " + jP2_Error.ToString();
                    throw new Exception(message13);
                }
                }
                catch
                {
                    // A failure while setting any property releases the native compressor before
                    // rethrowing, so Compress is reached only when every property was accepted.
                    End();
                    throw;
                }
                Compress();
            }

            // -------------------------------------------------------------------
            private void Compress()
            {
                // The native call drives InputCallback and WriteCallback on this thread; End runs
                // on both success and failure and rewinds the output.
                JPXAPI.JP2_Error jP2_Error = JPXAPI.JP2_Compress_Image(m_oEncodeData.Handle);
                if (jP2_Error != 0)
                {
                    End();
                    string message = "JPX Error (Compress Image): " + jP2_Error.ToString();
                    throw new Exception(message);
                }
                End();
            }

            // -------------------------------------------------------------------
            unsafe private JPXAPI.JP2_Error InputCallback(IntPtr pBuffer, short pComponent, uint pRow, uint pStart, uint pCount, nint pParam)
            {
                // Copies pCount samples of component pComponent from row pRow, starting at pixel
                // pStart. The index counts components backwards within a pixel: with 3 components,
                // component 0 reads byte 2 of each pixel and component 2 reads byte 0.
                // System.Drawing stores 24bpp pixels blue first, so red comes out first. The bits
                // are locked and unlocked on every callback.
                byte* ptr = (byte*)pBuffer.ToPointer();
                fixed (byte* ptr2 = m_oDrawImage.LockBits())
                {
                    for (int i = 0; i < (long)pCount; i++)
                    {
                        *(ptr++) = ptr2[m_oDrawImage.Stride * (long)pRow + ((long)pStart + i) * m_nComponents + m_nComponents - 1L - pComponent];
                    }
                }
                m_oDrawImage.UnlockBits();
                return JPXAPI.JP2_Error.cJP2_Error_OK;
            }

            // -------------------------------------------------------------------
            unsafe private JPXAPI.JP2_Error WriteCallback(IntPtr pBuffer, uint pOffset, uint pSize, nint pParam)
            {
                byte* ptr = (byte*)pBuffer.ToPointer();
                // Each chunk is placed at the offset the library asks for, which may come before
                // chunks that were already written.
                m_oOutStream.Seek((long)((ulong)pOffset), SeekOrigin.Begin);
                for (int i = 0; (long)i < (long)(ulong)pSize; i++)
                {
                    m_oOutStream.WriteByte(*(ptr++));
                }
                return JPXAPI.JP2_Error.cJP2_Error_OK;
            }

            // -------------------------------------------------------------------
            public nint Malloc(int lSize, nint lMallocParam)
            {
                // Native allocations come from the process heap through AllocHGlobal and are
                // released by Free, which always reports success.
                return Marshal.AllocHGlobal(lSize);
            }

            // -------------------------------------------------------------------
            public JPXAPI.JP2_Error Free(nint pMemory, nint lFreeParam)
            {
                Marshal.FreeHGlobal(pMemory);
                return JPXAPI.JP2_Error.cJP2_Error_OK;
            }

            // -------------------------------------------------------------------
            private void End()
            {
                // Releases the compressor if it was created and rewinds the output so the caller
                // reads it from the start.
                if (m_oEncodeData != null)
                {
                    JPXAPI.JP2_Compress_End(m_oEncodeData.Handle);
                    m_oEncodeData.Close();
                }
                m_oOutStream.Seek(0L, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Presents the decoded pixels as a forward-only stream of rows, each m_nRowSize bytes
        /// long. The native decode runs on its own thread, and only one band of m_nTileHeight rows
        /// is held in memory at a time.
        /// </summary>
        private class JPXDecodeStream : AImageStream
        {
            /// <summary>
            /// Must be seekable and have a Length for ReadCallback; Decode makes sure of this.
            /// </summary>
            Stream m_oInputStream;
            byte[] m_aReadBuffer;
            JPXAPI.JPXDecodeData m_oDecodeData;
            int m_nWidth;
            /// <summary>
            /// Bytes per output row: bytes per sample times channels times width.
            /// </summary>
            int m_nRowSize;
            int m_nHeight;
            long m_lLength = 0L;
            /// <summary>
            /// Count of rows already handed out; it ends the stream when it reaches m_nHeight.
            /// </summary>
            int m_nRowsRead;
            /// <summary>
            /// Read position inside m_aRowBuffer; it starts equal to m_nRowSize so that the first
            /// read fetches a row.
            /// </summary>
            int m_nRowOffset;
            int m_nTileSize;
            bool m_bDone;
            int m_nBitsPerSample;
            int m_nComponents;
            /// <summary>
            /// Output samples per pixel, after any palette index has been expanded into its palette
            /// channels.
            /// </summary>
            int m_nChannels;
            /// <summary>
            /// Monitor shared by the reading thread and the decoder thread; between each Pulse and
            /// Wait only one of them runs.
            /// </summary>
            object m_oLock = new object();
            JPXAPI.JP2_Colorspace m_eColorspace;
            bool m_bPalette;
            JPXAPI.JP2_Managed_Palette_Params m_oPalette;
            int m_nTileHeight;
            /// <summary>
            /// Holds one band of decoded rows; OutputCallback writes it and ReadNextRow copies rows
            /// out of it.
            /// </summary>
            byte[] m_aTileBuffer;
            byte[] m_aRowBuffer;
            /// <summary>
            /// One past the last row of the band the decoder is filling; it moves forward by
            /// m_nTileHeight each time the decoder crosses into a new band.
            /// </summary>
            uint m_nDecodedRows;
            JPXAPI.JP2_Error m_eDecompressError;

            // -------------------------------------------------------------------
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            public JPXDecodeStream(Stream pInputStream, bool pGetRaw)
			{
				m_oInputStream = pInputStream;

				// Default to first tile. There does not appear to be a way in
				// the api to get this data per tile. 
				m_nDecodedRows = 0;

				Start();
			}

            // -------------------------------------------------------------------
            private void Start()
			{
				JPXAPI.JP2_Malloc_Func lMalloc = Malloc;
				JPXAPI.JP2_Free_Func lFree = Free;
				JPXAPI.JP2_Read_Func lRead = ReadCallback;
                JPXAPI.JP2_Error jP2_Error;
                // The library pulls encoded bytes through ReadCallback, so it can read any part of
                // the input at any time.
                jP2_Error = JPXAPI.JP2_Decompress_Start(out m_oDecodeData, lMalloc, IntPtr.Zero, lFree, IntPtr.Zero, lRead, IntPtr.Zero);
				if (jP2_Error != 0)
				{
					End();
					string message = "JPX Error: " + jP2_Error.ToString();
					throw new Exception(message);
				}
				try
				{
				IntPtr intPtr = IntPtr.Zero;
                jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Width, ref intPtr, 0, 0);
				if (jP2_Error != 0)
				{
					string message2 = "JPX Error (Get Width): " + jP2_Error.ToString();
					throw new Exception(message2);
				}
				m_nWidth = intPtr.ToInt32();
                jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Height, ref intPtr, 0, 0);
				if (jP2_Error != 0)
				{
					string message3 = "JPX Error (Get Height): " + jP2_Error.ToString();
					throw new Exception(message3);
				}
				m_nHeight = intPtr.ToInt32();
                jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Bits_Per_Sample, ref intPtr, 0, 0);
				if (jP2_Error != 0)
				{
					string message4 = "JPX Error (Get Bits Per Sample): " + jP2_Error.ToString();
					throw new Exception(message4);
				}
				m_nBitsPerSample = intPtr.ToInt32();

                jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Components, ref intPtr, 0, 0);
				if (jP2_Error != 0)
				{
					string message5 = "JPX Error (Get Components): " + jP2_Error.ToString();
					throw new Exception(message5);
				}
				m_nComponents = intPtr.ToInt32();

                jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Extern_Colorspace, ref intPtr, 0, 0);
				if (jP2_Error != 0)
				{
					string message6 = "JPX Error (Get Colorspace): " + jP2_Error.ToString();
					throw new Exception(message6);
				}
                m_eColorspace = (JPXAPI.JP2_Colorspace)intPtr.ToInt32();
				// The low bit of the colorspace value marks a palette image and is cleared to get
				// the base colorspace; a value of 5, for example, becomes 4 with m_bPalette set.
				if (((int)m_eColorspace & 1) > 0)
				{
					m_bPalette = true;
                    m_eColorspace = (JPXAPI.JP2_Colorspace)(int)((int)m_eColorspace & -2);
					m_oPalette = GetPalette();
                    // Each palette index component is replaced by ulChannels output channels; one
                    // component with a 3-channel palette gives 3 channels.
                    m_nChannels = m_nComponents + (int)m_oPalette.ulChannels - 1;
				}
				else
				{
					m_bPalette = false;
					m_nChannels = m_nComponents;
				}
				jP2_Error = JPXAPI.JP2_Decompress_GetProp(m_oDecodeData.Handle, JPXAPI.JP2_Property_Tag.cJP2_Prop_Tile_Height, ref intPtr, -1, -1);
				if (jP2_Error != 0)
				{
					string message8 = "JPX Error (Get Tile Height): " + jP2_Error.ToString();
					throw new Exception(message8);
				}
				m_nTileHeight = intPtr.ToInt32();
				// Starting at one tile height makes the first band cover rows 0 to m_nTileHeight -
				// 1.
				m_nDecodedRows = (uint)m_nTileHeight;
                jP2_Error = JPXAPI.JP2_Decompress_SetPropOutputFunction(m_oDecodeData, OutputCallback);
				if (jP2_Error != 0)
				{
					string message9 = "JPX Error (Set Output Function): " + jP2_Error.ToString();
					throw new Exception(message9);
				}

				// Non-positive values would make the buffer sizes below zero or negative, so such
				// headers are rejected before any sizes are computed.
				if (m_nWidth <= 0 || m_nHeight <= 0 || m_nTileHeight <= 0 || m_nChannels <= 0 || m_nBitsPerSample <= 0)
				{
					throw new Exception("JPX Error (Invalid Image Dimensions)");
				}

				int num;
				// checked makes oversized dimensions throw OverflowException, which the catch
				// turns into End plus a rethrow, so Decode falls back. For 8-bit samples, 3
				// channels and width 1000, a row is 3000 bytes, and a tile height of 256 gives
				// 768000 bytes.
				checked
				{
					m_nRowSize = ((m_nBitsPerSample + 7 >> 3) * m_nChannels) * m_nWidth;
					m_nRowOffset = m_nRowSize;
					m_nTileSize = m_nRowSize * m_nTileHeight;
					m_lLength = (long)m_nRowSize * m_nHeight;
					// The same value as m_nTileSize, multiplied in a different order.
					num = m_nTileHeight * m_nWidth * (m_nBitsPerSample + 7 >> 3) * m_nChannels;
				}
				m_aTileBuffer = new byte[num];
				m_aRowBuffer = new byte[m_nRowSize];
				}
				catch
				{
					End();
					throw;
				}

				// Create a new thread to do decompression work
				Thread thread = new Thread(DecompressThread);
				thread.Priority = ThreadPriority.Normal;
				// A background thread does not keep the process alive if the stream is abandoned.
				thread.IsBackground = true;
				thread.Name = "JPXDecoder";

				// Lock the decompress data lock here so there is not a race condition to read the decode data. This will
				// be unlocked once it has been used.
				Monitor.Enter(m_oLock);
				// The constructing thread still holds the lock after Start returns, so
				// DecompressThread blocks at its own Enter until the first ReadNextRow calls Wait.
				// Reads must therefore come from the thread that constructed the stream, because
				// Wait, Pulse and the final Exit require it to own the lock.
				thread.Start();
			}

            // -------------------------------------------------------------------
            private JPXAPI.JP2_Managed_Palette_Params GetPalette()
			{
				// Copies the native palette into managed arrays. The native table is an array of
				// per-channel pointers, each pointing to ulEntries 32-bit values; the copy is
				// indexed as [channel, entry].
				nint ptr = default(nint);
                JPXAPI.JP2_Error jP2_Error = JPXAPI.JP2_Decompress_GetPalette(m_oDecodeData.Handle, ref ptr);
				if (jP2_Error != 0)
				{
					string message = "JPX Error (Get Palette): " + jP2_Error.ToString();
					throw new Exception(message);
				}
				JPXAPI.JP2_Palette_Params jP2_Palette_Params = (JPXAPI.JP2_Palette_Params)Marshal.PtrToStructure(ptr, typeof(JPXAPI.JP2_Palette_Params));
                JPXAPI.JP2_Managed_Palette_Params result = default(JPXAPI.JP2_Managed_Palette_Params);
				result.ulEntries = jP2_Palette_Params.ulEntries;
				result.ulChannels = jP2_Palette_Params.ulChannels;
				result.pucBitsPerSample = new byte[(long)result.ulChannels];
				for (int i = 0; i < (long)(ulong)result.ulChannels; i++)
				{
					result.pucBitsPerSample[i] = Marshal.ReadByte(jP2_Palette_Params.pucBitsPerSample, i);
				}
				result.pucSignedSample = new byte[(long)result.ulChannels];
				for (int j = 0; j < (long)(ulong)result.ulChannels; j++)
				{
					result.pucSignedSample[j] = Marshal.ReadByte(jP2_Palette_Params.pucSignedSample, j);
				}
				result.ppulPalette = new uint[result.ulChannels, result.ulEntries];
				for (int k = 0; k < (long)(ulong)result.ulChannels; k++)
				{
					// The k-th channel pointer is read at k times the pointer size.
					nint ptr2 = Marshal.ReadIntPtr(jP2_Palette_Params.ppulPalette, k * Marshal.SizeOf(typeof(nint)));
					for (int l = 0; l < (long)(ulong)result.ulEntries; l++)
					{
						result.ppulPalette[k, l] = (uint)Marshal.ReadInt32(ptr2, l * 4);
					}
				}
				return result;
			}

            // -------------------------------------------------------------------
            private uint ReadCallback(nint pBuffer, uint pOffset, uint pSize, nint pParam)
			{
				// An offset past the end yields zero bytes instead of an exception.
				if((long)((ulong)pOffset) > m_oInputStream.Length)
				{
                    return 0;
				}
				m_oInputStream.Position = (long)((ulong)pOffset);
				// The buffer is reused and reallocated only when a larger request arrives.
				if (m_aReadBuffer == null || (long)((ulong)pSize) > m_aReadBuffer.Length)
				{
					m_aReadBuffer = new byte[(long)((ulong)pSize)];
				}
				uint num = 0;
				// i starts at -1 so the loop runs at least once; it gathers bytes until pSize is
				// reached or Read returns 0, so the returned count can be short near the end.
				for (int i = -1; i != 0; num += (uint)i)
				{
					if (num >= pSize)
					{
						break;
					}
					i = m_oInputStream.Read(m_aReadBuffer, (int)num, (int)(pSize - num));
				}
				Marshal.Copy(m_aReadBuffer, 0, pBuffer, (int)num);
				return num;
			}

            // -------------------------------------------------------------------
            public nint Malloc(int lSize, nint lMallocParam)
			{
				return Marshal.AllocHGlobal(lSize);
			}

            // -------------------------------------------------------------------
            public JPXAPI.JP2_Error Free(nint pMemory, nint lFreeParam){
				Marshal.FreeHGlobal(pMemory);
                return JPXAPI.JP2_Error.cJP2_Error_OK;
			}

            // -------------------------------------------------------------------
            private void DecompressThread()
			{
				// Blocks until the reader first releases the lock by waiting. JP2_Decompress_Image
				// calls OutputCallback on this thread and returns after the last band. The extra
				// m_nDecodedRows step stops ReadNextRow from waiting again while it reads that
				// band. With T = 64 and a last band at rows 128 to 191, the count goes from 192 to
				// 256, so the reader's check never reaches 192. The error code is stored for the
				// reader rather than thrown here; an exception is reported instead, and m_bDone
				// ends the stream.
				Monitor.Enter(m_oLock);
				try
				{
					JPXAPI.JP2_Error jP2_Error = JPXAPI.JP2_Decompress_Image(m_oDecodeData.Handle);
					m_eDecompressError = jP2_Error;
					m_nDecodedRows += (uint)m_nTileHeight;
					Monitor.Pulse(m_oLock);
					End();
				}
				catch (Exception exc)
				{
					PDFUtil.Report.MsgSilent(exc.ToString());
					m_bDone = true;
					Monitor.Pulse(m_oLock);
				}
				Monitor.Exit(m_oLock);
			}

            // -------------------------------------------------------------------
            private void End()
			{
                // Releases the native decoder and closes the handle wrapper once decoding is over.
                JPXAPI.JP2_Decompress_End(m_oDecodeData.Handle);
				if (m_oDecodeData != null)
				{
					m_oDecodeData.Close();
				}
			}

            //-------------------------------------------------------------------
            //typedef JP2_Error (__stdcall *JP2_Output_Func)(void *pBuffer, short, uint, uint, uint, void *pData);
            //Called from other thread, no direct callback from this thread.
            unsafe private JPXAPI.JP2_Error OutputCallback(nint pBuffer, short pComponent, uint pRow, uint pStart, uint pCount, nint pParam)
            {
                if (pRow >= m_nDecodedRows) //if row position is >= the current decompressed row:
                {
                    m_nDecodedRows += (uint)m_nTileHeight; //decompressed row will move forward a tile amount
                    Monitor.Pulse(m_oLock); //pulse to let other thread know they can keep moving forward
                    Monitor.Wait(m_oLock); //wait until other thread tells this thread other things are ready
                }
                pRow -= (uint)((long)m_nDecodedRows - m_nTileHeight); //row position is still referencing the decompressed row, so bump it back to tile offset

                // Bytes per sample, rounded up: 8 bits give 1 and 12 bits give 2.
                int num = m_nBitsPerSample + 7 >> 3;
                // Bytes per pixel in the tile buffer. With width 100, three 8-bit channels, tile
                // row 2, pStart 10 and component 1, the offset n below is 600 + 30 + 1 = 631.
                int num2 = m_nChannels * num;
                // the following number (n) is an offset to move into the tile buffer (the decompressed rows)
                // the tile buffer is a byte[], but will store numbers of bigger sizes that can span up to 4 array indexes
                int n = (int)(m_nWidth * num2 * (long)((ulong)pRow) + (long)((ulong)pStart) * num2 + (long)(pComponent * num));
                byte* ptr = (byte*)pBuffer.ToPointer();

                // Number of palette entries; an index at or beyond it stops the whole decode with
                // cJP2_Error_Invalid_Palette.
                int n2 = m_bPalette ? m_oPalette.ppulPalette.GetLength(1) : 0;
                for (int i = 0; i < (long)((ulong)pCount); i++)
                {
                    // Check for common case and optimize
                    if (m_bPalette)
                    {
                        // The palette index is assembled from num bytes, low byte first: bytes
                        // 0x34 and 0x12 give 0x1234.
                        int num3 = 0;
                        for (int j = 0; j < num; j++)
                        {
                            num3 += *(ptr++) << (j * 8);
                        }
                        // This is used to find the palette index from a value
                        for (int k = 0; k < (long)((ulong)m_oPalette.ulChannels); k++)
                        {
                            if (num3 < n2)
                            {
                                // Each palette channel value is truncated to one byte and written
                                // to consecutive bytes starting at n.
                                m_aTileBuffer[k + n] = (byte)m_oPalette.ppulPalette[k, num3];
                            }
                            else
                            {
                                PDFUtil.Report.Debug("Invalid Jpeg 2000 palette!");
                                return JPXAPI.JP2_Error.cJP2_Error_Invalid_Palette;
                            }
                        }
                    }
                    else
                    {
                        // Samples without a palette are copied byte for byte in the order the
                        // library delivers them.
                        for (int l = 0; l < num; l++)
                        {
                            m_aTileBuffer[l + n] = *(ptr++);
                        }
                    }
                    // Advances to the same component of the next pixel.
                    n += num2;
                }
                return JPXAPI.JP2_Error.cJP2_Error_OK;
            }

            //-------------------------------------------------------------------
            //Called from other thread, no direct callback from this thread.
            private void ReadNextRow(byte[] data)
            {
                if (m_bDone) //all the rows are done.
                {
                    return;
                }
                // While m_nRowsRead is below m_nDecodedRows - m_nTileHeight, the tile buffer still
                // holds the reader's band. With T = 64, once the decoder reaches row 128,
                // m_nDecodedRows is 192 and the buffer holds rows 64 to 127, so the reader waits
                // again at row 128.
                if (m_nRowsRead >= (long)((ulong)m_nDecodedRows) - (long)m_nTileHeight) //clear to process
                {
                    // On the first fetch nothing has been consumed yet, so only Wait is needed;
                    // Wait releases the lock and lets DecompressThread enter.
                    if (m_lPosition > 0L)
                    {
                        Monitor.Pulse(m_oLock); //pulse to let decompress thread know they can keep moving forward
                    }
                    Monitor.Wait(m_oLock); //wait until other thread tells this thread other things are ready
                    // After each wake the decoder's stored result is checked; on failure the
                    // reader gives up the lock it has held since construction and throws.
                    if (m_eDecompressError != 0)
                    {
                        m_bDone = true;
                        Monitor.Exit(m_oLock);
                        throw new Exception("JPX Error (Decompress Image): " + m_eDecompressError.ToString());
                    }
                }

                //process the row
                int i = m_nRowsRead % m_nTileHeight;
                // The row's place within the band is its index modulo the tile height: with T =
                // 64, row 130 is band row 2.
                Buffer.BlockCopy(m_aTileBuffer, i * m_nRowSize, data, 0, m_nRowSize);
                m_nRowsRead++;

                // if our current decompressed row is equal to the number of rows in strip, then we are done decompressing
                // we can back out now.
                if (m_nRowsRead == m_nHeight)
                {
                    m_bDone = true;
                    // This releases the lock the reading thread has held since the stream was
                    // constructed.
                    Monitor.Exit(m_oLock);
                }
            }

            //-------------------------------------------------------------------
            public override int ReadByte()
            {
                if (m_nRowOffset >= m_nRowSize)
                {
                    // m_bDone is checked before the fetch because the fetch that copies the last
                    // row also sets it, and that row must still be returned.
                    if (m_bDone)
                    {
                        return -1;
                    }
                    ReadNextRow(m_aRowBuffer);
                    m_nRowOffset = 0;
                }
                // Counts bytes consumed; ReadNextRow uses a nonzero value to know that a band has
                // already been read from.
                m_lPosition += 1L;
                return m_aRowBuffer[m_nRowOffset++];
            }

            //-------------------------------------------------------------------
            public override bool ReadRow(byte[] pBuffer)
            {
                if (m_bDone)
                {
                    return false;
                }
                // Whole rows can only be read on a row boundary; after ReadByte or Read has taken
                // part of a row this throws. m_nRowOffset is not reset here, so successive ReadRow
                // calls stay aligned. The return value is m_bDone after the copy, which becomes
                // true on the row that completes the image.
                if (m_nRowOffset == m_nRowSize)
                {
                    ReadNextRow(pBuffer);
                    m_lPosition += m_nRowSize;
                    return m_bDone;
                }
                throw new Exception("Must be row aligned to read row");
            }

            //-------------------------------------------------------------------
            public override int RowSize
            {
                get
                {
                    return m_nRowSize;
                }
            }

            //-------------------------------------------------------------------
            public override int Read(byte[] buffer, int offset, int count)
            {
                // Returns at most the rest of the current row, so one call never spans two rows;
                // with a 3000-byte row, offset 2500 and count 1000, it returns 500.
                if (m_nRowOffset >= m_nRowSize)
                {
                    if (m_bDone)
                    {
                        return 0;
                    }
                    ReadNextRow(m_aRowBuffer);
                    m_nRowOffset = 0;
                }
                int num = offset + count;
                // val2 works out to count.
                int val = m_nRowSize - m_nRowOffset;
                int val2 = num - offset;
                int num2 = Math.Min(val, val2);
                Buffer.BlockCopy(m_aRowBuffer, m_nRowOffset, buffer, offset, num2);
                m_lPosition += num2;
                m_nRowOffset += num2;
                return num2;
            }

            //-------------------------------------------------------------------
            public override long Length
            {
                // Total decoded bytes: m_nRowSize times m_nHeight, fixed once Start has run.
                get
                {
                    return m_lLength;
                }
            }
        }
    }
}
