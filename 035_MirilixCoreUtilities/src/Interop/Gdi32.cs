using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static partial class GDI32
	{
		private const string GDI32_DLL = "gdi32.dll";

		public const int PS_SOLID = 0;
		public const int PS_DASH = 1;

		public const int R2_BLACK = 1;
		public const int R2_NOTMERGEPEN = 2;
		public const int R2_MASKNOTPEN = 3;
		public const int R2_NOTCOPYPEN = 4;
		public const int R2_MASKPENNOT = 5;
		public const int R2_NOT = 6;
		public const int R2_XORPEN = 7;
		public const int R2_NOTMASKPEN = 8;
		public const int R2_MASKPEN = 9;
		public const int R2_NOTXORPEN = 10;
		public const int R2_NOP = 11;
		public const int R2_MERGENOTPEN = 12;
		public const int R2_COPYPEN = 13;
		public const int R2_MERGEPENNOT = 14;
		public const int R2_MERGEPEN = 15;
		public const int R2_WHITE = 16;
		/// <summary>
		/// R2_LAST equals R2_WHITE. It marks the upper end of the valid mix modes (1 to 16), not a
		/// mode of its own.
		/// </summary>
		public const int R2_LAST = 16;

		[DllImport(GDI32_DLL)]
		public static extern IntPtr GetStockObject(int fnObject);
		
		public enum GetDeviceCapsValues
		{
			DRIVERVERSION = 0,
			TECHNOLOGY = 2,
			HORZSIZE = 4,
			VERTSIZE = 6,
			HORZRES = 8,
			VERTRES = 10,
			BITSPIXEL = 12,
			PLANES = 14,
			NUMBRUSHES = 16,
			NUMPENS = 18,
			NUMMARKERS = 20,
			NUMFONTS = 22,
			NUMCOLORS = 24,
			PDEVICESIZE = 26,
			CURVECAPS = 28,
			LINECAPS = 30,
			POLYGONALCAPS = 32,
			TEXTCAPS = 34,
			CLIPCAPS = 36,
			RASTERCAPS = 38,
			ASPECTX = 40,
			ASPECTY = 42,
			ASPECTXY = 44,
			LOGPIXELSX = 88,
			LOGPIXELSY = 90,
			SIZEPALETTE = 104,
			NUMRESERVED = 106,
			COLORRES = 108,
			PHYSICALWIDTH = 110,
			PHYSICALHEIGHT = 111,
			PHYSICALOFFSETX = 112,
			PHYSICALOFFSETY = 113,
			SCALINGFACTORX = 114,
			SCALINGFACTORY = 115,
			VREFRESH = 116,
			DESKTOPVERTRES = 117,
			DESKTOPHORZRES = 118,
			BLTALIGNMENT = 119,
			SHADEBLENDCAPS = 120,
			COLORMGMTCAPS = 121,
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_3st7.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int GetDeviceCaps(IntPtr hdc, int index);

		/// <summary>
		/// This is the same export as the int overload, offered with a typed index for readability.
		/// </summary>
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int GetDeviceCaps(IntPtr printeHandle, GetDeviceCapsValues requestedValue);

		[DllImport(GDI32_DLL)]
		public static extern bool BitBlt(IntPtr hdcDest, // handle to destination DC
		 int nXDest,  // x-coord of destination upper-left corner
		 int nYDest,  // y-coord of destination upper-left corner
		 int nWidth,  // width of destination rectangle
		 int nHeight, // height of destination rectangle
		 IntPtr hdcSrc,  // handle to source DC
		 int nXSrc,   // x-coordinate of source upper-left corner
		 int nYSrc,   // y-coordinate of source upper-left corner
		 int dwRop);  // raster operation code

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_5x22.asp
		[Serializable]
		[StructLayout(LayoutKind.Sequential)]
		public class DOCINFO
		{
			/// <summary>
			/// The size is 20 in a 32-bit process: five 4-byte fields.
			/// In a 64-bit process the three pointers are 8 bytes each, and the marshalled size is 40.
			/// </summary>
			int	cbSize = Marshal.SizeOf(typeof(DOCINFO));  // The cbSize number needs to be set to the total number of 
							  // bytes of text inside the struct, DOCINFO docstruct
							  // DOCINFO is 20 bytes in length in a 32-bit process
			[MarshalAs(UnmanagedType.LPStr )] public string lpszDocName; // This is the name that will show in the print Queue 
			[MarshalAs(UnmanagedType.LPStr )] public string lpszOutput; // This have to be null
			[MarshalAs(UnmanagedType.LPStr )] public string lpszDatatype; // This have to be null
			/// <summary>
			/// With LPStr marshalling, the strings are converted to ANSI before StartDoc reads
			/// them.
			/// </summary>
			public int fwType = 0; // This have to be 0
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_1g9q.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern IntPtr CreateDC(String lpszDriver, //pointer to driver name
			string lpszDevice,  //pointer to device name
			string lpszOutput,  //pointer to port name
			IntPtr devmode);   //pointer to initialization data

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_0zxb.asp
		[DllImport(GDI32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr CreateDCW(String lpszDriver, //pointer to driver name
			string lpszDevice,  //pointer to device name
			string lpszOutput,  //pointer to port name
			IntPtr devmode);   //pointer to initialization data

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_6k8z.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern bool DeleteDC(IntPtr hdc);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_1r87.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int AbortDoc(IntPtr hdc);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_2xje.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int StartDoc( IntPtr hdc,  DOCINFO lpdi);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_8a4g.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int EndDoc(IntPtr hdc );

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_94bx.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int StartPage(IntPtr hdc );

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_3cf5.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern int EndPage(IntPtr hdc  );

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_0ld9.asp
		[DllImport(GDI32_DLL, SetLastError = true )]
		public static extern int ExtEscape(IntPtr hdc,
			int nEscape,
			int cbInput,
			IntPtr lpszInData,
			int cbOutput,
			IntPtr lpszOutData);

		public const int PSINJECT_BEGINSTREAM = 1;
		public const int PSINJECT_PSADOBE = 2;
		public const int PSINJECT_PAGESATEND = 3;
		public const int PSINJECT_PAGES = 4;
		public const int PSINJECT_DOCNEEDEDRES = 5;
		public const int PSINJECT_DOCSUPPLIEDRES = 6;
		public const int PSINJECT_PAGEORDER = 7;
		public const int PSINJECT_ORIENTATION = 8;
		public const int PSINJECT_BOUNDINGBOX = 9;
		public const int PSINJECT_DOCUMENTPROCESSCOLORS = 10;
		public const int PSINJECT_COMMENTS = 11;
		public const int PSINJECT_BEGINDEFAULTS = 12;
		public const int PSINJECT_ENDDEFAULTS = 13;
		public const int PSINJECT_BEGINPROLOG = 14;
		public const int PSINJECT_ENDPROLOG = 15;
		public const int PSINJECT_BEGINSETUP = 16;
		public const int PSINJECT_ENDSETUP = 17;
		public const int PSINJECT_TRAILER = 18;
		public const int PSINJECT_EOF = 19;
		public const int PSINJECT_ENDSTREAM = 20;
		public const int PSINJECT_DOCUMENTPROCESSEDCOLORS = 21;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct PSINJECTDATA
		{
			public int DataBytes;
			public short InjectionPoint;
			public short PageNumber;
		}

		/// <summary>
		/// Sends pData as PostScript at the begin-setup point of the job. Call it after StartDoc
		/// and before the first StartPage so the data lands in the document setup section. An empty
		/// string still sends the header with DataBytes set to 0.
		/// </summary>
		public static void PostscriptInjection(IntPtr hdc, string pData)
		{
			// Identify the driver mode first (escape 4117)
			IntPtr buffer = Marshal.AllocHGlobal(4);
			// Writes a zeroed 4-byte input for the driver-mode escape. The buffer is freed right
			// after the call, whatever the escape returns.
			Marshal.WriteInt32(buffer, 0);
			ExtEscape(hdc, 4117, 4, buffer, 0, IntPtr.Zero);
			Marshal.FreeHGlobal(buffer);

			PSINJECTDATA injectData = new PSINJECTDATA();
			// DataBytes counts chars. This equals the byte count only because each char is written
			// below as one byte.
			injectData.DataBytes = pData.Length;
			injectData.InjectionPoint = PSINJECT_BEGINSETUP;
			// PageNumber 0 is used because the begin-setup point is document-level, not tied to a
			// page.
			injectData.PageNumber = 0;

			// Layout: the header comes first and the raw bytes follow it straight away. For
			// example, an 8-byte header and "abc" give an 11-byte buffer, with the data at offsets
			// 8 to 10.
			int lStructSize = Marshal.SizeOf(injectData);
			int lAllocSize = lStructSize + pData.Length;
			buffer = Marshal.AllocHGlobal(lAllocSize);
			Marshal.StructureToPtr(injectData, buffer, false);

			int lOffset = lStructSize;
			for (int i = 0; i < pData.Length; i++, lOffset++)
			{
				// Only the low 8 bits of each char are kept, so characters above 0xFF do not reach
				// the printer intact.
				Marshal.WriteByte(OffsetPtr(buffer, lOffset), (byte)pData[i]);
			}
			// PostScript injection escape is 4118
			ExtEscape(hdc, 4118, lAllocSize, buffer, 0, IntPtr.Zero);
			// This is freed straight after ExtEscape because the escape has finished with the
			// input by the time it returns. The escape's return value is not checked.
			Marshal.FreeHGlobal(buffer);
		}

		/// <summary>
		/// Pointer arithmetic is done through an integer of the process's pointer width. On 64-bit,
		/// ToInt32 would throw for addresses outside the 32-bit range.
		/// </summary>
		private static IntPtr OffsetPtr(IntPtr pPtr, int pOffset)
		{
			if (IntPtr.Size == 4)
				return new IntPtr(pPtr.ToInt32() + pOffset);

			return new IntPtr(pPtr.ToInt64() + pOffset);
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_11bl.asp
		[DllImport(GDI32_DLL, SetLastError = true)]
		public static extern IntPtr ResetDC( IntPtr hdc, IntPtr devMode);

		// XP and beyond
		//
		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/prntspol_3fy7.asp
		[DllImport(GDI32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr ResetDCW( IntPtr hdc, IntPtr devmode);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/pen_3w0e.asp
		[DllImport(GDI32_DLL)]
		public static extern IntPtr CreatePen(
			int iStyle,
			int iWidth, 
			int cr);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/brushes_9xzg.asp
		[DllImport(GDI32_DLL)]
		public static extern IntPtr CreateSolidBrush( 
			int cr);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/bitmaps_3cg0.asp
		[DllImport(GDI32_DLL)]
		public static extern IntPtr SelectObject(
			IntPtr hdc,
			IntPtr obj);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/pen_1egk.asp
		[DllImport(GDI32_DLL)]
		public static extern bool DeleteObject(
			IntPtr obj);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/metafunc_2oda.asp
		[DllImport(GDI32_DLL)]
		public static extern int SetROP2(
			IntPtr hdc,
			int drawMode);

		//See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/lines_8kwn.asp
		[DllImport(GDI32_DLL)]
		public static extern bool MoveToEx ( 
			IntPtr hdc,
			int x,
			int y,
			IntPtr pt);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/lines_446a.asp
		[DllImport(GDI32_DLL)]
		public static extern bool LineTo(
			IntPtr hdc,
			int x,
			int y);

		// See http://msdn.microsoft.com/library/en-us/gdi/paths_25z4.asp
		[DllImport(GDI32_DLL)]
		public static extern bool BeginPath(
			IntPtr hdc);

		// See http://msdn.microsoft.com/library/en-us/gdi/paths_29lo.asp
		[DllImport(GDI32_DLL)]
		public static extern bool CloseFigure(
			IntPtr hdc);

		// See http://msdn.microsoft.com/library/en-us/gdi/paths_95os.asp
		[DllImport(GDI32_DLL)]
		public static extern bool EndPath(
			IntPtr hdc);

		// See http://msdn.microsoft.com/library/en-us/gdi/paths_7ckm.asp
		[DllImport(GDI32_DLL)]
		public static extern bool FillPath(
			IntPtr hdc);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/lines_2txo.asp
		[DllImport(GDI32_DLL)]
		public static extern bool Rectangle(
			IntPtr hdc,		//HDC
			int x1,			// int, left
			int y1,			// int, top
			int x2,			// int, right
			int y2);		// int, bottom

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/bitmaps_7tme.asp
		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/metafunc_5zjd.asp
		[StructLayout(LayoutKind.Sequential)]
		public class XFORM
		{
			/// <summary>
			/// Six floats in this order form the 2×3 world matrix: x' = x*eM11 + y*eM21 + eDx, and
			/// y' = x*eM12 + y*eM22 + eDy.
			/// </summary>
			public float eM11;
			public float eM12;
			public float eM21;
			public float eM22;
			public float eDx;
			public float eDy;
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/metafunc_55it.asp
		[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern bool SetWorldTransform(IntPtr hdc, [In] ref XFORM lpXform);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/bitmaps_1dvr.asp
		[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

		public enum GetBoundsRectFlag : uint
		{
			none = 0,
			/// <summary>
			/// clear has all bits set, so it does not combine meaningfully with other bits. It
			/// reads as a single value, not a flag set.
			/// </summary>
			clear = 0xFFFFFFFF
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/metafunc_4y25.asp
		[DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern uint GetBoundsRect(IntPtr hdc, ref User32.RECT Bounds, GetBoundsRectFlag f);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/bitmaps_2rw1.asp
		[DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/regions_3f0d.asp
		[DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern IntPtr CreateRectRgnIndirect([In] ref User32.RECT lprc);

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/regions_921b.asp
		[DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern IntPtr CreatePatternBrush(IntPtr hBitmap);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDIBSection(IntPtr hdc, [In] ref BITMAPINFO pbmi, uint pila, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);

		/// <summary>
		/// Pack = 1 keeps the header at exactly 40 bytes, matching the native layout, with no
		/// padding after the two Int16 fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BITMAPINFOHEADER 
		{
			public Int32 biSize;
			public Int32 biWidth;
			public Int32 biHeight;
			public Int16 biPlanes;
			public Int16 biBitCount;
			public Int32 biCompression;
			public Int32 biSizeImage;
			public Int32 biXPelsPerMeter;
			public Int32 biYPelsPerMeter;
			public Int32 biClrUsed;
			public Int32 biClrImportant;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct RGBQUAD 
		{
			public Byte rgbBlue;
			public Byte rgbGreen;
			public Byte rgbRed;
			public Byte rgbReserved;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BITMAPINFO 
		{
			/// <summary>
			/// Only one RGBQUAD is declared. Palettes with more entries need a larger buffer than
			/// this structure provides.
			/// </summary>
			public BITMAPINFOHEADER bmiheader; // Default is a 24 bit dib. 
			public RGBQUAD bmiColors;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct BITMAP
		{
			public int bmType;
			public int bmWidth;
			public int bmHeight;
			public int bmWidthBytes;
			public short bmPlanes;
			public short bmBitsPixel;
			public IntPtr bmBits;
		}

		[DllImport( "gdi32.dll" )]
		private static extern int GetObject(IntPtr hGdiObj, int sz, ref BITMAP bm);

		public static int GetBitmapInfo(IntPtr hBitmap, ref BITMAPINFOHEADER bih) 
		{
			// GetObject fills a BITMAP record for a bitmap handle; its values are copied into
			// bih. The return value is the number of bytes stored, or 0 on failure.
			BITMAP bm = new BITMAP();
			int result = GetObject(hBitmap, Marshal.SizeOf(typeof(BITMAP)), ref bm);
			if (result != 0)
			{
				bih.biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
				bih.biWidth = bm.bmWidth;
				bih.biHeight = bm.bmHeight;
				bih.biPlanes = bm.bmPlanes;
				bih.biBitCount = bm.bmBitsPixel;
			}
			return result;
		}
	}
}
