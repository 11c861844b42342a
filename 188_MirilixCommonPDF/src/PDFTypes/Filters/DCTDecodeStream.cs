using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Util;

namespace Mirilix.Common.PDF.PDFTypes.Filters
{
	internal class DCTDecodeStream : AFilterDCT.ADCTDecodeStream
	{
		private const string MIRILIX_JPEG_LIB_DLL = "@executable_path/../Resources/Interop/libMirilixJPEGMac.dylib";
		
		// Encoding function
		[DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
		private static extern int EncodeJpeg(IntPtr inputBuffer, int inputBufferSize, int image_width, int image_height, int image_stride, int image_components, int quality, DataAvailableHandler pDataAvailable);

		// Decoding functions
		// Starts decoding process. Returns the decoding context. rowSize and rowCount return header interpretation
		[DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr BeginDecodeJpeg(IntPtr inputBuffer, int inputBufferSize, int inputBufferOffset, ref int rowSize, ref int rowCount);

		// Decodes one row of data
		[DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
		private static extern int DecodeRow(IntPtr context, IntPtr rowBuffer);

		// Cleanup function
		[DllImport(MIRILIX_JPEG_LIB_DLL, CallingConvention = CallingConvention.Cdecl)]
		private static extern int EndDecodeJpeg(IntPtr context);


		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void DataAvailableHandler(IntPtr pBuffer, int pSize);

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pStream"></param>
        public DCTDecodeStream(Stream pStream)
			: base(pStream)
		{
		}

		/// <summary>
		/// Finishes decoding and releases the decoder and its data
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void End()
		{
			try
			{
				if (m_iContext != IntPtr.Zero)
				{
					try
					{
						//
						// Decode any remaining rows before ending the decode
						//
						int rows = m_iRowCount - 1;		// one consumed between begin and here
						// Rows still owed by the decoder are drained into the row buffer before
						// EndDecodeJpeg, so the native context always ends after its last row. A
						// negative row counter skips the drain.
						if ((m_iRowCurrent >= 0) && (m_iRowCurrent < rows))
						{
							unsafe
							{
								fixed (byte* pBuffer = m_oRow)
								{
									while (m_iRowCurrent < rows)
									{
										DecodeRow(m_iContext, new IntPtr(pBuffer));
										m_iRowCurrent++;
									}
								}
							}
						}

						// Any exception from draining or ending is reported silently, and the
						// context is cleared anyway so End never ends it twice.
						EndDecodeJpeg(m_iContext);
					}
					catch (Exception e)
					{
						PDFUtil.Report.ErrSilent(e);
					}
					m_iContext = IntPtr.Zero;
				}

				if (m_iData != IntPtr.Zero)
				{
					// The buffer is freed after the decoder is ended.
					Marshal.FreeHGlobal(m_iData);
					m_iData = IntPtr.Zero;
				}
			}
			finally
			{
				// The lock on AFilterDCT.SYNC_ROOT is released here even when cleanup throws, and
				// the flag is cleared so a second End call does not exit a lock it no longer
				// holds.
				if (m_bSynchronized)
				{
					System.Threading.Monitor.Exit(AFilterDCT.SYNC_ROOT);
					m_bSynchronized = false;
				}
			}
		}

		/// <summary>
		/// Loads a row of bytes from the JPEG data.
		/// </summary>
		/// <param name="pRow"></param>
		[HandleProcessCorruptedStateExceptions]
		protected override void LoadRow(byte[] pRow)
		{
			if (m_iContext != IntPtr.Zero)
			{
				try
				{
					unsafe
					{
						fixed(byte* pBuffer = pRow)
						{
							DecodeRow(m_iContext, new IntPtr(pBuffer));
						}
					}
					// Once the counter reaches the last row index, End runs at once. With a row
					// count of 10, End fires when the counter reaches 9.
					m_iRowCurrent++;
					if(m_iRowCurrent == m_iRowCount - 1)
					{
						End();
					}
				}
				catch(Exception e)
				{
					// A native decode failure does not propagate. The stream is marked at end of
					// data instead.
					PDFUtil.Report.ErrSilent(e);
					m_bEOF = true;
				}
			}
			else
			{
				// Without a decoder context there is nothing to read, so the stream reports end of
				// data.
				m_bEOF = true;
			}
		}
	}
}
