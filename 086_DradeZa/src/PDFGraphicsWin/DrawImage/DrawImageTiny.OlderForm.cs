/*
 * Holds an in-memory raster made of a width, height, stride, pixel format, optional ARGB palette
 * and byte buffer, and builds it from several sources. The sources are a deflate-compressed
 * header-plus-data file, a GDI+ bitmap read from a stream or path, a PDFBitmap, or an empty
 * allocation. Small non-interpolated images stay in this class or DrawImageTiny1x1, while
 * interpolated or larger ones go to DrawImageNormal2. GDI+ pixels are copied row by row under
 * LockBits, so the source bitmap is not needed afterwards. Clones share the byte array unless a
 * full clone is requested, so writes through one show in the other. Palette helpers rewrite the
 * entries in place for greyscale, 1-bit, 8-bit and premultiplied use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny : IRenderableBitmapGDI, IRenderableBitmap, IDisposable
	{
		/// <summary>
		/// Set to the GDI factory instance by every constructor except the copy constructor, which
		/// takes the source's factory.
		/// </summary>
		public IPDFGraphicsFactory PDFGraphicsFactory { get; private set; }

		private bool m_bFirstObjDrawn = false;

		/// <summary>
		/// Used by IsCloseToWhite; a channel counts as near white only when strictly above this
		/// value.
		/// </summary>
		const int WHITE_CUTOFF = 230;

		/// <summary>
		/// Default GDI+ palettes, filled once by the static constructor; SetSize hands out clones
		/// so that no instance can alter these shared arrays.
		/// </summary>
		protected static int[] BMP1BIT_PALETTE_ENTRIES = null;
		protected static int[] BMP8BIT_PALETTE_ENTRIES = null;

		protected int m_iWidth;
		protected int m_iHeight;
		/// <summary>
		/// Bytes per row as given by PDFBitmap.StrideSize; the pixel buffer is allocated as stride
		/// times height.
		/// </summary>
		protected int m_iStride;
		protected PDFPixelFormat m_ePDFPixelFormat;
		protected MaskType m_eTransparencyFlags;
		protected BitmapPosition m_oPosition;
		/// <summary>
		/// Packed ARGB entries; null for 24- and 32-bit formats, and also after SetSize with
		/// pNewPalette false.
		/// </summary>
		protected int[] m_oPaletteEntries;
		protected byte[] m_oData;

		/// <summary>
		/// Creates throwaway 1x1 indexed bitmaps only to read the palettes GDI+ assigns by default;
		/// each is disposed straight after.
		/// </summary>
		static DrawImageTiny()
		{
			using (Bitmap abmpTest = new Bitmap(1, 1, PixelFormat.Format1bppIndexed))
			{
				BMP1BIT_PALETTE_ENTRIES = DrawImageTiny.PaletteToIntArray( abmpTest.Palette );
			}
			using (Bitmap abmpTest = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
			{
				BMP8BIT_PALETTE_ENTRIES = DrawImageTiny.PaletteToIntArray(abmpTest.Palette);
			}
		}

		/// <summary>
		/// Packs each Color into an ARGB int at the same index; the backward loop does not change
		/// the order, and an empty palette yields an empty array.
		/// </summary>
		public static int[] PaletteToIntArray(ColorPalette pPalette)
		{
			Color[] acolPalette = pPalette.Entries;
			int[] aiPaletteEntries = new int[acolPalette.Length];

			for ( int c = acolPalette.Length - 1; c >= 0; --c )
			{
				aiPaletteEntries[c] = acolPalette[c].ToArgb();
			}

			return aiPaletteEntries;
		}

		public static DrawImageTiny FromFile(Mirilix.Core.Utilities.IO.IFileSource pFileSource, bool pInterpolate)
		{
			DrawImageTiny oNewObj = null;

			// The extension test is case-insensitive because the extension is upper-cased before
			// comparing.
			if (Path.GetExtension(pFileSource.FilePath).ToUpper() == ".TDL2")
			{
				// Load the TDL2 format iamge
				System.IO.Compression.DeflateStream oDeflateStream = new System.IO.Compression.DeflateStream(pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read), System.IO.Compression.CompressionMode.Decompress);
				BinaryReader reader = new BinaryReader(oDeflateStream);
				try
				{
					// The stream layout is height, width, stride, pixel format and palette length
					// as Int32 values, then that many palette ints, then stride times height bytes
					// of pixels.
					Int32 iHeight = reader.ReadInt32();
					Int32 iWidth = reader.ReadInt32();
					Int32 iStride = reader.ReadInt32();

					PDFPixelFormat ePF = (PDFPixelFormat)reader.ReadInt32();
					Int32 nPalLen = reader.ReadInt32();

					// Indexed formats hold at most 256 palette entries, and each row must be able to hold the full image width
					long lDataLen = (long)iHeight * iStride;
					if (iHeight < 0 || iWidth < 0 || iStride < 0 || nPalLen < 0 || nPalLen > 0x100
						|| iStride < PDFBitmap.StrideSize(iWidth, ePF) || lDataLen > int.MaxValue)
					{
						throw new InvalidDataException("Invalid TDL2 image header.");
					}

					Int32[] palette = new int[nPalLen];
					for (int i = 0; i < nPalLen; i++)
					{
						palette[i] = reader.ReadInt32();
					}

					int len = (int)lDataLen;
					byte[] data = new byte[len];
					int n = 0;
					// A deflate read may return fewer bytes than asked, so reading repeats until
					// the buffer is full; if the stream ends early, the unread tail stays zero.
					while (n < len)
					{
						int iRead = oDeflateStream.Read(data, n, len - n);
						if (iRead <= 0)
						{
							break;
						}
						n += iRead;
					}
					oNewObj = new DrawImageNormal2(iWidth, iHeight, ePF, palette, data);
				}
				finally
				{
					// Closing the DeflateStream also closes the file stream it wraps.
					oDeflateStream.Close();
				}
			}
			else
			{
				// Load the bitmap
				Stream stream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
				try
				{
					// The stream stays open until the copy is done, because GDI+ needs its source
					// stream for the bitmap's whole lifetime.
					using (Bitmap bitmap = Bitmap.FromStream(stream, false, false) as Bitmap)
					{
						oNewObj = DrawImageTiny.FromBitmap( bitmap, pInterpolate );
					}
				}
				finally
				{
					stream.Close();
				}
			}

			return oNewObj;
		}


		public static DrawImageTiny FromFile( string pFileName, bool pInterpolate, out bool pIsJpeg, out float pDPI )
		{
			DrawImageTiny oNewObj = null;

			string strExtension = Path.GetExtension(pFileName);
			// The extension only sets pIsJpeg; every file is decoded the same way, and pDPI comes
			// from the horizontal resolution alone.
			if ( string.Compare( strExtension, ".jpg", true )==0 || string.Compare( strExtension, ".jpeg", true )==0 )
			{
				pIsJpeg = true;
			}
			else
			{
				pIsJpeg = false;
			}
			
			// Load the bitmap
			System.IO.FileStream fs = new System.IO.FileStream( pFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read );
			try
			{
				using ( Bitmap bitmap = Bitmap.FromStream(fs, false, false) as Bitmap )
				{
					pDPI = bitmap.HorizontalResolution;
					oNewObj = DrawImageTiny.FromBitmap( bitmap, pInterpolate );
				}
			}
			finally
			{
				fs.Close();
			}

			return oNewObj;
		}

		public static DrawImageTiny FromPDFBitmap(PDFBitmap pdfBitmap)
		{
			byte[] data = pdfBitmap.GetBytes();

			return new DrawImageNormal2(pdfBitmap.Width, pdfBitmap.Height, pdfBitmap.PDFPixelFormat, pdfBitmap.PaletteEntries, data);
		}

		public static DrawImageTiny FromBitmap( Bitmap pBitmap, bool pInterpolate )
		{
			// An interpolated image always goes to DrawImageNormal2; otherwise the whole image is
			// kept in this class whatever its size.
			if ( pInterpolate )
			{
				//
				// To cut down on the memory profile of images, we'll slice out all images here, and use the smallest
				// memory representation that will work with the PDF and that best matches the source image.  We'll remap
				// bitmaps to the PDF required indexed bitmap formats here.
				//
				// We still need to handle decode arrays later, but we'll eat the cost and transform them to our works here.
				//

				DrawImageTiny oNewObj = DrawImageNormal2.FromBitmap( pBitmap );
				
				return oNewObj;
			}
			else
			{
				DrawImageTiny oNewObj = FromBitmap( pBitmap );

				return oNewObj;
			}
		}


		/// <summary>
		/// Creates a new DrawImageTiny and sets the size.  The tiny formats do not keep any outside reference to the byte arrays they lock.
		/// They are instead locked, copied out, unlocked, and the new class returns a copy.  This means that writing to these images
		/// will not persist in the end, unless you SetBits back to the original image.  This will be less memory efficient, but will
		/// save us the trouble of looking through templates, text anti-aliasing and tiling patterns for write events on these images.
		/// </summary>
		public static DrawImageTiny CreateNew(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pInterpolate)
		{
			// Tiny classes are used only without interpolation, with a side under 8 and one of
			// four formats; e.g. 1x1 gives DrawImageTiny1x1, 4x20 at 24bpp gives DrawImageTiny,
			// and 8x8 or any other format gives DrawImageNormal2.
			if (pInterpolate == false)
			{
				DrawImageTiny oNewImg = null;

				if (pWidth < 8 || pHeight < 8)
				{
					switch (pPDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
						case PDFPixelFormat.Format8bppIndexed:
						case PDFPixelFormat.Format24bppRgb:
						case PDFPixelFormat.Format32bppArgb:
							// If they are at least this tiny, we will create a tiny class to save byte count.
							if (pWidth == 1 && pHeight == 1)
							{
								oNewImg = new DrawImageTiny1x1(pPDFPixelFormat);
							}
							else
							{
								oNewImg = new DrawImageTiny(pWidth, pHeight, pPDFPixelFormat);
							}
							break;
					}
				}

				if (oNewImg != null)
				{
					return oNewImg;
				}
			}
			
			return new DrawImageNormal2(pWidth, pHeight, pPDFPixelFormat);
		}
		
		/// <summary>
		/// This is a rudimentary base constructor that sets a 4 pixel size bitmap.  This is useful, because
		/// this can serve as a transparency PDFBitmap quickly, using a one-sized palette.
		/// </summary>
		public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
		{
			// SetSize repeats these size fields, then allocates a zeroed buffer and the default
			// palette for indexed formats.
			PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

			m_oPosition = new BitmapPosition();
			m_eTransparencyFlags = MaskType.None;
			m_iWidth = pWidth;
			m_iHeight = pHeight;
			m_ePDFPixelFormat = pPDFPixelFormat;
			m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);

			SetSize( pWidth, pHeight, pPDFPixelFormat, true );
		}



		/// <summary>
		/// Keeps the given arrays without copying them, so the caller must not reuse them; an empty
		/// palette is stored as null.
		/// </summary>
		public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, int[] pPalette, byte[] pData)
		{
			PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

			m_oPosition = new BitmapPosition();
			m_eTransparencyFlags = MaskType.None;
			m_iWidth = pWidth;
			m_iHeight = pHeight;
			m_ePDFPixelFormat = pPDFPixelFormat;
			m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);
			m_oPaletteEntries = ((pPalette == null) || (pPalette.Length == 0)) ? null : pPalette;			
			m_oData = pData;			
		}

		public static DrawImageTiny FromBitmap(Bitmap pBitmap)
		{
			DrawImageTiny oNewObj = new DrawImageTiny( pBitmap );
			
			return oNewObj;
		}

		/// <summary>
		/// Creates an instance of DrawImageTiny using a .net bitmap, data is deep copied from the bitmap, so it is not needed after.
		/// This is not a quick function.  This creates a 1x1 bitmap for the base instance, then calls Load, which will create the
		/// necessary byte arrays to host the bitmap.
		/// </summary>
		/// <param name="pBitmap"></param>
		protected DrawImageTiny(Bitmap pBitmap)
		{
			// The 1x1 24bpp values are only provisional; Load replaces size, format, palette and
			// buffer from the bitmap.
			PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

			m_oPosition = new BitmapPosition();
			m_eTransparencyFlags = MaskType.None;
			m_iWidth = 1;
			m_iHeight = 1;
			m_ePDFPixelFormat = PDFPixelFormat.Format24bppRgb;
			m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);

			Load( pBitmap );
		}
		
		/// <summary>
		/// The palette is cloned only for indexed formats; the pixel array is shared unless
		/// pFullClone is set, and stride is recomputed from width and format.
		/// </summary>
		public DrawImageTiny( DrawImageTiny pDitSource, bool pFullClone )
		{
			PDFGraphicsFactory = pDitSource.PDFGraphicsFactory;

			m_oPosition = new BitmapPosition();
			m_eTransparencyFlags = pDitSource.m_eTransparencyFlags;
			m_iWidth = pDitSource.Width;
			m_iHeight = pDitSource.Height;
			m_ePDFPixelFormat = pDitSource.PDFPixelFormat;
			m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);

			switch ( m_ePDFPixelFormat )
			{
				case PDFPixelFormat.Format1bppIndexed:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries.Clone() as int[];
					break;
				case PDFPixelFormat.Format8bppIndexed:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries.Clone() as int[];
					break;
			}
			
			if ( pFullClone == true )
			{
				m_oData = new byte[pDitSource.m_oData.Length];
				pDitSource.m_oData.CopyTo( m_oData, 0 );
			}
			else
			{
				m_oData = pDitSource.m_oData;
			}
		}

		/// <summary>
		/// Only drops managed references; no unmanaged resource is held by this class.
		/// </summary>
		~DrawImageTiny()
		{
			Dispose();
		}


		IRenderableBitmap IRenderableBitmap.Clone()
		{
			return Clone();
		}
		
		/// <summary>
		/// Shallow clone: the copy shares the pixel array, so pixel writes through either object
		/// are seen by both.
		/// </summary>
		public virtual DrawImageTiny Clone()
		{
			return new DrawImageTiny(this, false);
		}

		public virtual DrawImageTiny Clone(bool pFullClone)
		{
			return new DrawImageTiny(this, pFullClone);
		}

	

		/// <summary>
		/// After this the object has no pixel buffer or palette, so pixel access fails until
		/// SetSize allocates again.
		/// </summary>
		public virtual void Dispose()
		{
			m_oData = null;
			if (m_oPosition != null)
			{
				m_oPosition.ResetPoints( null );
			}
			m_oPaletteEntries = null;
		}

		/// <summary>
		/// Compares array references, not contents: true for shallow clones, false for a full clone
		/// with equal bytes, and true for two images whose buffers are both null.
		/// </summary>
		public bool EqualsData(DrawImageTiny pDrawImage)
		{
			if (pDrawImage == null)
			{
				return false;
			}
			return (m_oData == pDrawImage.m_oData);
		}
		
		// You should not call this for DIN4Q or DIN1Q images
		protected void CopyData(DrawImageTiny pSourceDrawImage, MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
		{
			// Without a full copy, this takes the source's own array through LockBitsByteArr and
			// also shares its palette, so disposing the source only drops its references while
			// this instance keeps the data.
			DrawImageTiny oSourceBitmap = (DrawImageTiny)pSourceDrawImage;

			// Share the byte array
			if ( pFullCopy == true )
			{
				this.m_oData = new byte[oSourceBitmap.m_oData.Length];
				oSourceBitmap.m_oData.CopyTo( this.m_oData, 0 );
			}
			else
			{
				this.m_oData = oSourceBitmap.LockBitsByteArr();
			}
			

			this.m_eTransparencyFlags = pMaskType;
			this.m_ePDFPixelFormat = oSourceBitmap.PDFPixelFormat;		
			this.m_iHeight = oSourceBitmap.m_iHeight;
			this.m_iWidth = oSourceBitmap.m_iWidth;
			this.m_iStride = oSourceBitmap.m_iStride;
			this.m_oPaletteEntries = oSourceBitmap.m_oPaletteEntries;

			if ( pFullCopy == true && this.m_oPaletteEntries != null )
			{
				this.m_oPaletteEntries = this.m_oPaletteEntries.Clone() as int[];
			}

			if ( pDisposeSource == true )
			{
				pSourceDrawImage.Dispose();
			}
		}

		/// <summary>
		/// Always allocates a fresh zeroed buffer, discarding existing pixels; on
		/// OutOfMemoryException it forces one collection and retries once, and a second failure
		/// propagates.
		/// </summary>
		internal void SetSize(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pNewPalette)
		{
			m_ePDFPixelFormat = pPDFPixelFormat;
			m_iWidth = pWidth;
			m_iHeight = pHeight;
			m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);

			if (pNewPalette == true)
			{
				switch (pPDFPixelFormat)
				{
					case PDFPixelFormat.Format1bppIndexed:
						m_oPaletteEntries = DrawImageTiny.BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
						break;
					case PDFPixelFormat.Format8bppIndexed:
						m_oPaletteEntries = DrawImageTiny.BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
						break;
					default: //  24-bit and 32-bit bitmaps don't have a palette
						m_oPaletteEntries = null;
						break;
				}
			}
			else
			{
				m_oPaletteEntries = null; // Indicates the need for a fresh palette
			}

			try
			{
				m_oData = new byte[m_iStride * pHeight];
			}
			catch (OutOfMemoryException)
			{
				// Try with a minor cleanup first
				GC.Collect();
				m_oData = new byte[m_iStride * pHeight];
			}
		}

		/// <summary>
		/// Premultiplied and straight 32-bit become 32bppArgb with LockBits doing any conversion,
		/// 1- and 8-bit indexed keep their palette, 4-bit is expanded to 8-bit, and any other
		/// format is converted by LockBits to 24bpp.
		/// </summary>
		private unsafe void Load( Bitmap pBitmap )
		{
			Size sizRect = pBitmap.Size;
			BitmapData bd = null;
			
			try
			{
				switch ( pBitmap.PixelFormat )
				{
					case PixelFormat.Format32bppPArgb:
					case PixelFormat.Format32bppArgb:
					{
						SetSize( sizRect.Width, sizRect.Height, PDFPixelFormat.Format32bppArgb, false );
						bd = pBitmap.LockBits( new Rectangle(Point.Empty, sizRect), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb );
					}
						break;
					case PixelFormat.Format24bppRgb:
					default:
					{
						SetSize( sizRect.Width, sizRect.Height, PDFPixelFormat.Format24bppRgb, false );
						bd = pBitmap.LockBits( new Rectangle(Point.Empty, sizRect), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb );
					}
						break;
					case PixelFormat.Format1bppIndexed:
					{
						SetSize( sizRect.Width, sizRect.Height, PDFPixelFormat.Format1bppIndexed, false );
						m_oPaletteEntries = PaletteToIntArray( pBitmap.Palette );
						bd = pBitmap.LockBits( new Rectangle(Point.Empty, sizRect), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed );
					}
						break;
					case PixelFormat.Format8bppIndexed:
					{
						SetSize( sizRect.Width, sizRect.Height, PDFPixelFormat.Format8bppIndexed, false );
						m_oPaletteEntries = PaletteToIntArray( pBitmap.Palette );
						bd = pBitmap.LockBits( new Rectangle(Point.Empty, sizRect), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed );
					}
						break;
					case PixelFormat.Format4bppIndexed:
					{
						{
							SetSize( sizRect.Width, sizRect.Height, PDFPixelFormat.Format8bppIndexed, false );
							m_oPaletteEntries = PaletteToIntArray( pBitmap.Palette );
							bd = pBitmap.LockBits( new Rectangle(Point.Empty, sizRect), ImageLockMode.ReadWrite, PixelFormat.Format4bppIndexed );
						
							// Each source byte holds two pixels, high nibble first, written as one
							// index per output byte; e.g. width 5 reads 3 source bytes and writes
							// 6 index bytes.
							int iBDStride = bd.Stride;
							int iAbsBDStride = Math.Abs( bd.Stride );

							int y = this.m_iHeight - 1;
							int iAbsoluteWidth = (this.m_iWidth + 1) / 2;

							// Store Data
							for (; y >= 0; --y)
							{
								byte* curBD = ((byte*)(void*)bd.Scan0) + y * iBDStride;
								int iOffset = this.m_iStride * y;
								for ( int x=0; x<iAbsoluteWidth; ++x )
								{
									byte bSrc = curBD[x];
									m_oData[iOffset++] = (byte)(bSrc>>4);
									m_oData[iOffset++] = (byte)(0x0F&bSrc);
								}
							}

							// Bits 0x02 and 0x04 of the GDI+ flags are HasAlpha and
							// HasTranslucent; either one marks the image as using transparency.
							m_eTransparencyFlags = (pBitmap.Flags & 0x06) > 0 ? MaskType.UsesTransparency : MaskType.None;

							// Returns early to skip the shared row copy below, while the finally
							// block still unlocks the bitmap.
							return;
						}
					}
				}
				
				m_eTransparencyFlags = (pBitmap.Flags & 0x06) > 0 ? MaskType.UsesTransparency : MaskType.None;

				int y_h;
				int iBDStride_h = bd.Stride;
				int iAbsBDStride_h = Math.Abs( bd.Stride );
				// Copies the smaller of the two row lengths, so differing padding between GDI+ and
				// this buffer cannot overrun either one.
				int iStrideScanLineSize = Math.Abs( iBDStride_h ) < m_iStride ? Math.Abs( iBDStride_h ) : m_iStride;

				// Store Data
				for (y_h = m_iHeight - 1 ; y_h >= 0 ; --y_h)
				{
					// Using the signed stride maps row y to row y even when GDI+ stores the image
					// bottom-up with a negative stride.
					byte* aBD = (byte*)(void*)bd.Scan0 + y_h * iBDStride_h;
					int iOffset_h = this.m_iStride * y_h;
					
					Marshal.Copy( (IntPtr)aBD, this.m_oData, iOffset_h, iStrideScanLineSize );
				}
			}
			finally
			{
				if ( bd != null )
				{
					pBitmap.UnlockBits( bd );
				}
			}
		}

		public void BuildGreyScalePalette()
		{
			// An existing array of 256 or more entries is reused, and entries past 255 are left
			// untouched.
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 0x100)
			{
				m_oPaletteEntries = new int[0x100];
			}
			for (int c = 0; c < 0x100; ++c)
			{
				// Entry c is an opaque grey with all three colour bytes equal to c; e.g. c = 0x80
				// gives 0xFF808080.
				m_oPaletteEntries[c] = (((0xFF00 | c) << 8 | c) << 8 | c);
			}
		}

		public void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
		{
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
			{
				m_oPaletteEntries = new int[2];
			}

			// Two different entries become start and end colours; equal entries, including a fresh
			// all-zero array, collapse to one colour chosen by the brightness of entry 0.
			if (m_oPaletteEntries[0] != m_oPaletteEntries[1])
			{
				m_oPaletteEntries[0] = pColorInterpolation.StartColor;
				m_oPaletteEntries[1] = pColorInterpolation.EndColor;
			}
			else
			{
				int i32Color = m_oPaletteEntries[0];
				byte bMaskR = (byte)i32Color;

				i32Color >>= 8;
				byte bMaskG = (byte)i32Color;

				i32Color >>= 8;
				byte bMaskB = (byte)i32Color;

				// The low byte is weighted 28, the second 151 and the third 77, over 256; e.g.
				// 0xFFFFFFFF gives (65280+128)>>8 = 255, so both entries become EndColor.
				int iGreyscale = (((77 * bMaskB) + (151 * bMaskG) + (28 * bMaskR) + 128) >> 8);
				iGreyscale = Math.Min(iGreyscale, 255);
				if (iGreyscale < 128)
				{
					m_oPaletteEntries[0] = pColorInterpolation.StartColor;
					m_oPaletteEntries[1] = pColorInterpolation.StartColor;
				}
				else
				{
					m_oPaletteEntries[0] = pColorInterpolation.EndColor;
					m_oPaletteEntries[1] = pColorInterpolation.EndColor;
				}
			}
		}

		public void Build8BitScalePalette()
		{
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 0x100)
			{
				m_oPaletteEntries = new int[0x100];
			}
			{
				int iColor = 0;

				for (; iColor < 0x100; ++iColor)
				{
					int iRedValue, iGreenValue, iBlueValue;

					// Index bits 7-5 give red, 4-2 green and 1-0 blue; blue steps 0, 85, 170, 255.
					iBlueValue = (int)(iColor & 3) * 85;

					// Steps of 36 reach only 252 at level 7, so that value is raised to 255; e.g.
					// index 0x25 gives red 36, green 36, blue 85.
					iGreenValue = (int)(iColor >> 2 & 7) * 36;
					if (iGreenValue > 250)
					{
						iGreenValue = 0xFF;
					}

					iRedValue = (int)(iColor >> 5 & 7) * 36;
					if (iRedValue > 250)
					{
						iRedValue = 0xFF;
					}

					m_oPaletteEntries[iColor] = (int)(0xFF000000U | (uint)iRedValue << 16 | (uint)iGreenValue << 8 | (uint)iBlueValue);
				}
			}
		}

		public void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
		{
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 0x100)
			{
				m_oPaletteEntries = new int[0x100];
			}
			for (int iColor = 0; iColor <= 0xFF; ++iColor)
			{
				// Each index is passed as equal components, so the palette runs along the
				// interpolation from index 0 to 255.
				m_oPaletteEntries[iColor] = pColorInterpolation.Interpolate((byte)iColor, (byte)iColor, (byte)iColor); 
			}
		}

		public int[] GetPalettePremultiplied()
		{
			if (m_oPaletteEntries == null)
			{
				return null;
			}

			int[] premultPalette = new int[m_oPaletteEntries.Length];

			{
				byte alpha, red, green, blue;
				for (int i = 0; i < m_oPaletteEntries.Length; ++i)
				{
					alpha = (byte)(m_oPaletteEntries[i] >> 24);
					// Fully opaque entries are copied unchanged; others have each channel scaled
					// by alpha and shifted right 8 bits, which divides by 256, e.g. red 200 at
					// alpha 128 becomes 100.
					if (alpha != 255)
					{
						blue = (byte)(((m_oPaletteEntries[i] & 0xFF)) * (alpha) >> 8);
						green = (byte)(((m_oPaletteEntries[i] & 0xFF00) >> 8) * (alpha) >> 8);
						red = (byte)(((m_oPaletteEntries[i] & 0xFF0000) >> 16) * (alpha) >> 8);

						premultPalette[i] = (alpha << 24) | (red << 16) | (green << 8) | blue;
					}
					else
					{
						premultPalette[i] = m_oPaletteEntries[i];
					}
				}
			}

			return premultPalette;
		}

		public string ComputeChecksum()
		{
			// Hashes only the pixel bytes, so images with equal bytes but different size, format
			// or palette get the same checksum.
			return Convert.ToBase64String(BBMD5.ComputeHash(m_oData));
		}

		#region IRenderableBitmap Members

		public int Width
		{
			get { return m_iWidth; }
		}

		public int Height
		{
			get { return m_iHeight; }
		}

		public BBSize Size
		{
			get { return new BBSize(m_iWidth, m_iHeight); }
		}

		public long GetByteSize()
		{
			// The product is computed as int, then widened to long on return.
			return m_iStride * m_iHeight;
		}

		public int Stride
		{
			get { return m_iStride; }
		}

		public PDFPixelFormat PDFPixelFormat
		{
			get { return m_ePDFPixelFormat; }
		}

		public BitmapPosition Position
		{
			get { return m_oPosition; }
		}

		public bool IsDisposable { get; set; }

		public unsafe void BuildNextStripeLockBits(StripeBitsHandler pHandler)
		{
			// The buffer is pinned only while the handler runs, so the pointer must not be kept
			// after it returns; the whole image is passed as one stripe.
			fixed (byte* data = this.m_oData)
			{
				pHandler((IntPtr)data, m_iStride, m_iHeight);
			}
		}

		public bool Interpolate
		{
			get { return false; }
		}

		internal MaskType TransparencyFlags
		{
			get { return m_eTransparencyFlags; }
		}

		public byte[] LockBitsByteArr()
		{
			return this.LockBitsByteArr(m_ePDFPixelFormat);
		}

		/// <summary>
		/// A matching format returns the live buffer with no copy; otherwise ConvertPixelFormat
		/// runs first and the method returns whatever buffer the instance holds afterwards.
		/// </summary>
		public byte[] LockBitsByteArr(PDFPixelFormat pPDFPixelFormat)
		{
			if (pPDFPixelFormat == m_ePDFPixelFormat)
			{
				return m_oData;
			}
			
			ConvertPixelFormat(pPDFPixelFormat);
			return m_oData;
		}

		/// <summary>
		/// Nothing to release, since locking hands out the managed array directly without pinning
		/// or copying.
		/// </summary>
		public void UnlockBitsByteArr()
		{
		}

		#endregion


		/// <summary>
		/// Tests the low byte, then the second and third bytes, each against the cutoff, stopping
		/// at the first failure; alpha is ignored, e.g. 0xFFF0F0E0 fails because 0xE0 is 224.
		/// </summary>
		private bool IsCloseToWhite(int pColor)
		{
			byte r = (byte)(pColor);
			if (r > WHITE_CUTOFF)
			{
				byte g = (byte)(pColor >>= 8);
				if (g > WHITE_CUTOFF)
				{
					byte b = (byte)(pColor >>= 8);
					return (b > WHITE_CUTOFF);
				}
			}
			return false;
		}
		
	}


}
