/*
 * JPEG (DCT) filter whose encoding runs in a native library: ExecuteEncodeJpeg passes the pixel
 * buffer, layout and quality to EncodeJpeg with a callback, and each callback call reaches
 * DataAvailable, which hands the buffer pointer and size to the inherited ExecuteDataAvailable.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;


namespace Mirilix.Common.PDF.PDFTypes.Filters
{
	public class FilterDCT : AFilterDCT
	{

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void DataAvailableHandler(IntPtr pBuffer, int pSize);

		#region Mirilix.Common Unmanaged Functions

		[DllImport("@executable_path/../Resources/Interop/libMirilixJPEGMac.dylib", CallingConvention = CallingConvention.Cdecl)]
		static extern int EncodeJpeg(IntPtr inputBuffer, int inputBufferSize,
		                             int image_width, int image_height, int image_stride,
		                             int image_components, int quality, DataAvailableHandler pDataAvailable);

		#endregion
		public FilterDCT()
			: base()
		{
		}

		public FilterDCT(int pColorTransform)
			: base(pColorTransform)
		{}

		/// <summary>
		/// pQuality defaults to 75 when omitted.
		/// </summary>
		public FilterDCT(PDFDictionary pParams, int pQuality = 75)
			: base(pParams, pQuality)
		{
		}

		public static void DataAvailable(IntPtr pBuffer, int pSize)
		{
			ExecuteDataAvailable(pBuffer, pSize);
		}

		protected override int ExecuteEncodeJpeg(IntPtr inputBuffer, int inputBufferSize, int image_width, int image_height, int image_stride, int image_components, int quality)
		{
			return EncodeJpeg(inputBuffer, inputBufferSize, image_width, image_height, image_stride,
			                  image_components, quality, new DataAvailableHandler(DataAvailable));
		}
	}
}
