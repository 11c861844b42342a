/*
 * Keeps a whole image in one managed byte array, with an optional ARGB palette, and runs the
 * drawing operations directly on that array: filling and copying rectangles, cloning, palette
 * building, checksums and row access. An image is built from a size and format, where Initialize
 * allocates zeroed rows and default palettes. It can also take a caller's palette and data by
 * reference, or copy its rows from a locked GDI+ Bitmap. Shallow clones and shallow CopyData share
 * one byte array, so a write through either object shows in both, and EqualsData reports them
 * equal. A row starts at its row index times m_iStride. Pixels of 24 and 32bpp are stored blue,
 * green, red, then alpha, and 1bpp puts the leftmost pixel in the high bit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Graphics = System.Drawing.Graphics;
using Rectangle = Mirilix.Core.Graphics.BBRectangle;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	[SuppressMessage("ReSharper", "BitwiseOperatorOnEnumWithoutFlags")]
	public partial class DrawImageTiny : ADrawImage
	{
		#region Variables

		/// <summary>
		/// Palette as packed ARGB ints, indexed by pixel value; null for 24/32bpp images and
		/// whenever an empty palette was supplied.
		/// </summary>
		protected int[] m_oPaletteEntries;
		/// <summary>
		/// Pixel rows, m_iStride bytes each; the array may be shared with clones, so replacing it
		/// detaches this image while writing into it does not.
		/// </summary>
		protected byte[] m_oData;
		private bool m_bReserved;

		#endregion

		#region Constructors and Finalizer

		public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
			: base(pWidth, pHeight, pPDFPixelFormat)
		{
			Initialize(pWidth, pHeight, pPDFPixelFormat, true);
		}

		public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, int[] pPalette, byte[] pData)
			: base(pWidth, pHeight, pPDFPixelFormat)
		{
			// An empty palette is stored as null so that later null checks cover both cases; the
			// data array is adopted as-is, not copied.
			m_oPaletteEntries = (pPalette == null || pPalette.Length == 0) ? null : pPalette;

			m_oData = pData;
		}

		public static DrawImageTiny FromBitmap(Bitmap pBitmap)
		{
			return new DrawImageTiny(pBitmap);
		}

		protected DrawImageTiny(Bitmap pBitmap)
			: base(1, 1, PDFPixelFormat.Format24bpp)
		{
			// The 1x1 24bpp base values are placeholders: InitializeFromBitmap replaces size,
			// stride, format and data from the bitmap.
			InitializeFromBitmap(pBitmap);
		}

		public DrawImageTiny(DrawImageTiny pDitSource, bool pFullClone)
			: base(pDitSource.Width, pDitSource.Height, pDitSource.PDFPixelFormat)
		{
			m_eTransparencyFlags = pDitSource.m_eTransparencyFlags;
			// Only indexed formats carry a palette; for 24/32bpp it stays null. The palette is
			// always cloned, even for a shallow clone, so palette edits never leak between clones.
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Format1bpp:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
					break;
				case PDFPixelFormat.Format8bpp:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
					break;
			}
			if (pFullClone)
			{
				// create a full copy of data
				m_oData = new byte[pDitSource.m_oData.Length];
				pDitSource.m_oData.CopyTo(m_oData, 0);
			}
			else
			{
				// Shallow clone: both images now write into the same buffer.
				m_oData = pDitSource.m_oData;
			}
		}

		~DrawImageTiny()
		{
			// Dispose only drops references, so running it again from the finalizer is harmless.
			Dispose();
		}

		#endregion

		#region Methods

		public override IPDFBitmap Clone()
		{
			// Shares the pixel buffer; use Clone(true) when the copy must be edited independently.
			return new DrawImageTiny(this, false);
		}

		public override IPDFBitmap Clone(bool pFullClone)
		{
			return new DrawImageTiny(this, pFullClone);
		}

		public override void Dispose()
		{
			m_oData = null;
			m_oDrawPoints = null;
			m_oPaletteEntries = null;
		}

		public override bool EqualsData(ADrawImage pDrawImage)
		{
			// Reference comparison: true only when both images share one buffer (a shallow clone),
			// not when two separate buffers hold equal bytes.
			return pDrawImage is DrawImageTiny && (m_oData == (pDrawImage as DrawImageTiny).m_oData);
		}

		protected override void CopyData(ADrawImage pSourceDrawImage, MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
		{
			if (pSourceDrawImage is DrawImageTiny)
			{
				var lssc = pSourceDrawImage as DrawImageTiny;

				if (pFullCopy)
				{
					//Create a full copy of data
					m_oData = new byte[(lssc).m_oData.Length];
					(lssc).m_oData.CopyTo(m_oData, 0);
				}
				else
				{
					m_oData = lssc.m_oData;
				}

				if (!pFullCopy)
					m_oData = lssc.LockBitsByteArr();
				m_eTransparencyFlags = pMaskType;
				m_ePDFPixelFormat = lssc.PDFPixelFormat;
				m_iHeight = lssc.m_iHeight;
				m_iWidth = lssc.m_iWidth;
				m_iStride = lssc.m_iStride;
				// The palette is shared unless a full copy was asked for, in which case it is
				// cloned below.
				m_oPaletteEntries = lssc.m_oPaletteEntries;
				if (pFullCopy && m_oPaletteEntries != null)
				{
					m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
				}

				if (pDisposeSource)
				{
					// Only this branch disposes the source; the source's buffer reference survives
					// in this image, because Dispose only nulls the source's own fields.
					pSourceDrawImage.Dispose();
				}
			}
			else if (pSourceDrawImage is DrawImageLarge2)
			{
				var ssc = pSourceDrawImage as DrawImageLarge2;
				// The DrawImageLarge2 source is read through its LockBitsByteArr; on a full copy
				// those bytes are duplicated into a new array.
				m_oData = (ssc).LockBitsByteArr();
				if (pFullCopy)
				{
					var data = (ssc).LockBitsByteArr();
					m_oData = new byte[data.Length];
					data.CopyTo(m_oData, 0);
				}
				else
				{
					m_oData = (ssc).LockBitsByteArr();
				}
				m_eTransparencyFlags = pMaskType;
				m_ePDFPixelFormat = (ssc).PDFPixelFormat;
				m_iHeight = (ssc).Height;
				m_iWidth = (ssc).Width;
				m_iStride = (ssc).Stride;
				m_oPaletteEntries = (ssc).PaletteEntries;
				if (pFullCopy && m_oPaletteEntries != null)
				{
					m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
				}
			}
		}

		/// <summary>
		/// b is width, c is height, e is the format; g chooses whether indexed formats get the
		/// default 1bpp/8bpp palette or none. The stride comes from StrideSize and the buffer holds
		/// stride times height zeroed bytes.
		/// </summary>
		internal void Initialize(int b, int c, PDFPixelFormat e, bool g)
		{
			m_ePDFPixelFormat = e;
			m_iWidth = b;
			m_iHeight = c;
			m_iStride = StrideSize(b, e);

			if (g)
			{
				switch (e)
				{
					case PDFPixelFormat.Format1bpp:
						m_oPaletteEntries = BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
						break;
					case PDFPixelFormat.Format8bpp:
						m_oPaletteEntries = BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
						break;
					default:
						m_oPaletteEntries = null;
						break;
				}
			}
			else
			{
				m_oPaletteEntries = null;
			}

			try
			{
				// A failed allocation is retried once after a forced collection; a second failure
				// propagates to the caller.
				m_oData = new byte[m_iStride * c];
			}
			catch (OutOfMemoryException)
			{
				GC.Collect();
				m_oData = new byte[m_iStride * c];
			}
		}

		private unsafe void InitializeFromBitmap(Bitmap b)
		{
			Size size = b.Size;
			BitmapData data = null;

			try
			{
				// Each GDI+ format is mapped to the nearest internal format and locked in that
				// same format, so its row layout matches what is copied. Formats not listed are
				// locked as 24bpp RGB and converted by GDI+ during the lock.
				switch (b.PixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						Initialize(size.Width, size.Height, PDFPixelFormat.Format32bpp, false);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						break;
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						Initialize(size.Width, size.Height, PDFPixelFormat.Format24bpp, false);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
						break;
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
						Initialize(size.Width, size.Height, PDFPixelFormat.Format1bpp, false);
						// Indexed bitmaps keep their own palette instead of the default one.
						m_oPaletteEntries = PaletteToIntArray(b.Palette);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
						break;
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						Initialize(size.Width, size.Height, PDFPixelFormat.Format8bpp, false);
						m_oPaletteEntries = PaletteToIntArray(b.Palette);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
						break;
					case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
						// 4bpp is widened to 8bpp: each source byte holds two pixel indices and
						// becomes two bytes, high nibble first. For example, 0x3A yields indices 3
						// and 10.
						Initialize(size.Width, size.Height, PDFPixelFormat.Format8bpp, false);
						m_oPaletteEntries = PaletteToIntArray(b.Palette);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
						var stride = data.Stride;
						// Bytes that hold pixels in one packed 4bpp row, rounded up for odd
						// widths: 5 pixels need 3 bytes.
						var absStride = (m_iWidth + 1) / 2;
						for (var num10 = m_iHeight - 1; num10 >= 0; num10--)
						{
							var pointer2 = (byte*)data.Scan0 + ((long)num10 * stride);
							var num9 = m_iStride * num10;
							for (var num12 = 0; num12 < absStride; num12++)
							{
								byte num13 = pointer2[num12];
								m_oData[num9++] = (byte)(num13 >> 4);
								m_oData[num9++] = (byte)(15 & num13);
							}
						}
						// Rows were unpacked above, so this case sets the mask type itself and
						// returns before the generic row copy.
						m_eTransparencyFlags = ((b.Flags & 6) > 0) ? MaskType.ByteMask : MaskType.None;
						return;

					default:
						Initialize(size.Width, size.Height, PDFPixelFormat.Format24bpp, false);
						data = b.LockBits(new System.Drawing.Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
						break;
				}

				// Bitmap.Flags bits 2 (HasAlpha) and 4 (HasTranslucent) mark images with
				// transparency, which get a per-byte mask.
				m_eTransparencyFlags = ((b.Flags & 6) > 0) ? MaskType.ByteMask : MaskType.None;

				var inputStride = data.Stride;
				// At most one internal stride is copied per row, so padding in a wider GDI+ stride
				// is ignored. The absolute value is used because GDI+ strides are negative for
				// bottom-up bitmaps.
				var copyCount = (Math.Abs(inputStride) >= m_iStride) ? m_iStride : Math.Abs(inputStride);
				for (var num = m_iHeight - 1; num >= 0; num--)
				{
					// Scan0 plus row times a signed stride finds the row for both top-down and
					// bottom-up layouts.
					var pointer = (byte*)data.Scan0 + ((long)num * inputStride);
					var e = m_iStride * num;
					var ptr = new IntPtr(pointer);
					Marshal.Copy(ptr, m_oData, e, copyCount);
				}
			}
			finally
			{
				if (data != null)
				{
					// Unlocks even if copying failed, so the Bitmap stays usable.
					b.UnlockBits(data);
				}
			}
		}

		public override void BuildGreyScalePalette()
		{
			// The array is reused when it already has 256 or more entries; entries past 255 are
			// left unchanged.
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

			for (var i = 0; i < 256; i++)
			{
				// Builds opaque gray 0xFFiiiiii: i = 0x80 gives 0xFF808080.
				m_oPaletteEntries[i] = (((0xFF00 | i) << 8 | i) << 8 | i);
			}
		}

		public override void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
		{
			// A palette that is missing or not exactly two entries becomes {0, 0}, which takes the
			// equal-entries path below.
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
			{
				m_oPaletteEntries = new[] { 0, 0 };
			}

			// Two distinct entries map to the interpolation's start and end colors. If both are
			// the same, the image has one color, and its brightness decides whether both entries
			// become the start color (dark) or the end color (light).
			if (m_oPaletteEntries[0] != m_oPaletteEntries[1])
			{
				// have a two color mapping
				m_oPaletteEntries[0] = pColorInterpolation.StartColor;
				m_oPaletteEntries[1] = pColorInterpolation.EndColor;
				return;
			}
			else
			{
				var color = m_oPaletteEntries[0];
				var blue = (byte)color;
				var green = (byte)(color = color >> 8);
				var red = (byte)(color >> 8);

				// Integer luma with weights 77/151/28 that sum to 256, +128 to round. Pure red
				// gives (255*77+128)>>8 = 77, which is below 128 and so dark.
				var bright = Math.Min(((red * 77) + (green * 151) + (blue * 28) + 128) >> 8, 255);

				// is this white or dark?
				if (bright < 128)
				{
					m_oPaletteEntries[0] = pColorInterpolation.StartColor;
					m_oPaletteEntries[1] = pColorInterpolation.StartColor;
				}
				else
				{
					m_oPaletteEntries[0] = pColorInterpolation.EndColor;
					m_oPaletteEntries[1] = pColorInterpolation.EndColor;
				}
				return;
			}
		}

		public override void Build8BitScalePalette()
		{
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

			for (var i = 0; i < 256; i++)
			{
				// 3-3-2 color cube: bits 0-1 give blue in steps of 85 (0..255), bits 2-4 give
				// green and bits 5-7 give red in steps of 36. Level 7 yields 252, which is raised
				// to 255 so the top level is full intensity; i = 0xFF is white.
				var blue = (i & 3) * 85;
				var green = ((i >> 2) & 7) * 36;
				if (green > 250)
				{
					green = 0xFF;
				}

				var red = ((i >> 5) & 7) * 36;
				if (red > 250)
				{
					red = 0xFF;
				}

				m_oPaletteEntries[i] = unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue;
			}
		}

		public override void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
		{
			if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

			for (var ci = 0; ci <= 255; ci++)
			{
				var lci = (byte)ci;

				// Each palette slot gets the color that the interpolation maps its gray level to.
				m_oPaletteEntries[ci] = pColorInterpolation.Interpolate(lci, lci, lci);
			}
		}

		/// <summary>
		/// Returns a new array and leaves the stored palette as it is; null without a palette.
		/// </summary>
		public int[] GetPalettePremultiplied()
		{
			if (m_oPaletteEntries == null)
			{
				return null;
			}

			var premultipliedPalette = new int[m_oPaletteEntries.Length];

			for (var i = 0; i < m_oPaletteEntries.Length; i++)
			{
				byte alpha;
				// Opaque entries are copied as they are. Otherwise each channel is scaled by
				// alpha/256: 0x80FF0000 gives red (255*128)>>8 = 0x7F, so the result is
				// 0x807F0000.
				if ((alpha = (byte)(m_oPaletteEntries[i] >> 24)) != 0xFF)
				{
					var blue = (byte)((m_oPaletteEntries[i] & 0xFF) * alpha >> 8);
					var green = (byte)((m_oPaletteEntries[i] & 0xFF00) * alpha >> 16);
					var red = (byte)((m_oPaletteEntries[i] & 0xFF0000) * alpha >> 24);
					premultipliedPalette[i] = ((((alpha << 8) | red) << 8) | green) << 8 | blue;
				}
				else
				{
					premultipliedPalette[i] = m_oPaletteEntries[i];
				}
			}
			return premultipliedPalette;
		}

		public override string ComputeChecksum()
		{
			var data = m_oData;

			// MD5 over the whole buffer, padding bytes included, returned as Base64; images with
			// identical buffers give equal strings.
			var md5Bytes = BBMD5.ComputeHash(data);
			return Convert.ToBase64String(md5Bytes);
		}

		public override byte[] BuildNextStripeLockBits(out int pHeight)
		{
			// The whole image is handed out as a single stripe of full height; the returned array
			// is the live buffer.
			pHeight = m_iHeight;
			return m_oData;
		}

		public override byte[] LockBitsByteArr()
		{
			return LockBitsByteArr(m_ePDFPixelFormat);
		}

		public override byte[] LockBitsByteArr(PDFPixelFormat pPDFPixelFormat)
		{
			if (pPDFPixelFormat != m_ePDFPixelFormat)
			{
				// Converting rewrites this image's own format and data, so later calls see the new
				// format too.
				this.ConvertPixelFormat(pPDFPixelFormat);
			}

			// The live buffer, not a copy: writes into it change the image.
			return m_oData;
		}

		public override void UnlockBitsByteArr()
		{
		}

		public override void FillRectangle(BBColor pColor, Rectangle pRectangle)
		{
			try
			{
				// Clamps the rectangle to the image, with right never below left and bottom never
				// below top, so an inverted or outside rectangle fills nothing. Left -5 and right
				// 3 on a width of 10 become 0 and 3.
				var left = Math.Max(pRectangle.Left, 0);
				var right = Math.Min(Math.Max(left, pRectangle.Right), m_iWidth);
				var top = Math.Max(pRectangle.Top, 0);
				var bottom = Math.Min(Math.Max(top, pRectangle.Bottom), m_iHeight);

				switch (m_ePDFPixelFormat)
				{
					case PDFPixelFormat.Format1bpp:
						{
							// The fill color is reduced to whichever palette entry is nearer in
							// gray level. 0x00 writes index 0 and 0xFF writes index 1; a tie goes
							// to index 1.
							var color = DeviceGray.ToGrayScale(pColor);
							var oc0 = DeviceGray.ToGrayScale(m_oPaletteEntries[0]);
							var oc1 = DeviceGray.ToGrayScale(m_oPaletteEntries[1]);

							color = (byte)(Math.Abs(oc0 - color) < Math.Abs(oc1 - color) ? 0x00 : 0xFF);
							// lbitStart is how many pixels of the first byte are covered (its low
							// bits), and lbitEnd is how many pixels of the last byte are covered
							// (its high bits). With left 3 and right 13, lbitStart is 5 and
							// lbitEnd is 5, in bytes 0 and 1.
							var lbitStart = 8 - (left % 8);
							var lbitEnd = right % 8;
							left /= 8;
							right /= 8;
							// A byte-aligned start needs no partial mask. left is stepped back one
							// byte because the full-byte loop begins at offsetStart + 1.
							if (lbitStart == 8)
							{
								lbitStart = 0;
								left--;
							}

							var startMask = (byte)0;
							var endMask = (byte)0;

							switch (lbitStart)
							{
								case 1:
									// When setting, the mask ORs in the covered bits; when
									// clearing, it ANDs them away and keeps the uncovered high
									// bits.
									startMask = color > 0 ? (byte)0x01 : (byte)0xFE;
									break;
								case 2:
									startMask = color > 0 ? (byte)0x03 : (byte)0xFC;
									break;
								case 3:
									startMask = color > 0 ? (byte)0x07 : (byte)0xF8;
									break;
								case 4:
									startMask = color > 0 ? (byte)0x0F : (byte)0xF0;
									break;
								case 5:
									startMask = color > 0 ? (byte)0x1F : (byte)0xE0;
									break;
								case 6:
									startMask = color > 0 ? (byte)0x3F : (byte)0xC0;
									break;
								case 7:
									startMask = color > 0 ? (byte)0x7F : (byte)0x80;
									break;
							}

							switch (lbitEnd)
							{
								case 1:
									endMask = color > 0 ? (byte)0x80 : (byte)0x7F;
									break;
								case 2:
									endMask = color > 0 ? (byte)0xC0 : (byte)0x3F;
									break;
								case 3:
									endMask = color > 0 ? (byte)0xE0 : (byte)0x1F;
									break;
								case 4:
									endMask = color > 0 ? (byte)0xF0 : (byte)0x0F;
									break;
								case 5:
									endMask = color > 0 ? (byte)0xF8 : (byte)0x07;
									break;
								case 6:
									endMask = color > 0 ? (byte)0xFC : (byte)0x03;
									break;
								case 7:
									endMask = color > 0 ? (byte)0xFE : (byte)0x01;
									break;
							}

							// Both edges in one byte: the masks are combined and written once.
							if (lbitStart > 0 && lbitEnd > 0 && left == right)
							{
								// Setting keeps only bits inside both ranges (AND); clearing keeps
								// bits outside either range (OR). The end mask is then switched
								// off so the byte is not written twice.
								startMask = color > 0 ? (byte)(startMask & endMask) : (byte)(startMask | endMask);
								lbitEnd = 0;
							}

							for (var yi = top; yi < bottom; yi++)
							{
								var y = yi * m_iStride;
								var offsetStart = left + y;
								var offsetEnd = y + right;

								if (lbitStart > 0)
								{
									if (color > 0)
									{
										m_oData[offsetStart] |= startMask;
									}
									else
									{
										m_oData[offsetStart] &= startMask;
									}
								}

								if (lbitEnd > 0 && right < this.m_iWidth)
								{
									if (color > 0)
									{
										m_oData[offsetEnd] |= endMask;
									}
									else
									{
										m_oData[offsetEnd] &= endMask;
									}
								}

								var xi = offsetStart + 1;
								// Whole bytes strictly between the first and last byte are written
								// with 0x00 or 0xFF.
								while (xi < offsetEnd)
								{
									this.m_oData[xi++] = color;
								}
							}
						}
						break;
				// Format8bpp
				case PDFPixelFormat.Format8bpp:
					{
						var cd = pColor.ToArgb();
						var colorIndex = -1;

						// An exact ARGB match in the palette is looked for first.
						for (colorIndex = 0; colorIndex < m_oPaletteEntries.Length; colorIndex++)
						{
							if (m_oPaletteEntries[colorIndex] == cd)
							{
								break;
							}
						}

						// Without an exact match the entry nearest in RGB is used.
						if (colorIndex == m_oPaletteEntries.Length)
						{
							// Nearest entry by squared RGB distance, alpha ignored; the first
							// entry with the smallest distance wins.
							var bestDistance = int.MaxValue;
							colorIndex = 0;
							for (var i = 0; i < m_oPaletteEntries.Length; i++)
							{
								var entry = BBColor.FromArgb(m_oPaletteEntries[i]);
								var dr = entry.R - pColor.R;
								var dg = entry.G - pColor.G;
								var db = entry.B - pColor.B;
								var distance = dr * dr + dg * dg + db * db;
								if (distance < bestDistance)
								{
									bestDistance = distance;
									colorIndex = i;
								}
							}
						}

						// The index is cast to a byte, so with more than 256 entries only the low
						// byte is written.
						var wc = (byte)colorIndex;
						for (int y = top; y < bottom; y++)
						{
							var offset = y * m_iStride;
							var offsetEnd = offset + right;

							var xi = left + offset;
							while (xi < offsetEnd)
							{
								this.m_oData[xi++] = wc;
							}
						}

						break;
					}
				// Format24bpp
				case PDFPixelFormat.Format24bpp:
					{
						// Pixel columns become byte offsets, three bytes per pixel.
						left *= 3;
						right *= 3;
						// 3 bytes per color
						var r = pColor.R;
						var g = pColor.G;
						var b = pColor.B;

						for (var yi = top; yi < bottom; yi++)
						{
							var y = yi * m_iStride;
							var offsetEnd = y + right;

							var offset = left + y;

							while (offset < offsetEnd)
							{
								// Stored order is blue, green, red.
								m_oData[offset++] = b;
								m_oData[offset++] = g;
								m_oData[offset++] = r;
							}
						}

						break;
					}
				// Format32bpp
				case PDFPixelFormat.Format32bpp:
					{
						// Pixel columns become byte offsets, four bytes per pixel, stored blue,
						// green, red, alpha.
						left = left * 4;
						right = right * 4;
						// 4 bytes per color
						var pbyte = pColor.R;
						var obyte = pColor.G;
						var nbyte = pColor.B;
						var aa = pColor.A;

						for (var yi = top; yi < bottom; yi++)
						{
							var y = yi * m_iStride;
							var offsetEnd = y + right;

							var offset = left + y;

							while (offset < offsetEnd)
							{
								this.m_oData[offset++] = nbyte;
								this.m_oData[offset++] = obyte;
								this.m_oData[offset++] = pbyte;
								this.m_oData[offset++] = aa;
							}
						}

						break;
					}
				}
			}
			catch (Exception e)
			{
				// Errors are reported rather than thrown, and the fill is abandoned partway.
				PDFUtil.Report.Err(e);
			}
		}

		public override IPDFBitmap CopyRectangle(Rectangle pRectangle)
		{
			try
			{
				int left = Math.Max(pRectangle.Left, 0);
				int right = Math.Min(Math.Max(left, pRectangle.Right), m_iWidth);
				int top = Math.Max(pRectangle.Top, 0);
				int bottom = Math.Min(Math.Max(top, pRectangle.Bottom), m_iHeight);
				int offset, offsetStart, offsetEnd;

				// The new image is sized from the unclamped rectangle, and source rows are written
				// into it from its row 0 down.
				ADrawImage pdi = ADrawImage.CreateNew(null, null, pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat, false, false);
				byte[] newData = pdi.LockBitsByteArr();
				int newStride = pdi.Stride;
				int newLine = 0;

				switch (m_ePDFPixelFormat)
				{
					case PDFPixelFormat.Format1bpp:
						// For a start that is not byte-aligned, left becomes the byte after the
						// one holding the first pixel, and bits are realigned. With lbitstart 3,
						// each output byte is (src[k] << 3) | (src[k+1] >> 5).
						int lbitstart = left % 8;
						left = (left / 8) + ((lbitstart > 0) ? 1 : 0);
						right = right / 8;
						int lshift = 8 - lbitstart;

						for (int yi = top; yi < bottom; yi++)
						{
							int y = yi * m_iStride;
							offsetStart = left + y;
							offsetEnd = y + right;

							offset = (newStride * newLine++);

							if (lbitstart > 0)
							{
								if (left > 0)
								{
									// get left overflow
									newData[offset] = (byte)(m_oData[offsetStart - 1] << lbitstart);
								}

								var xo = offsetStart;
								while (xo < offsetEnd)
								{
									newData[offset] |= (byte)(m_oData[xo] >> lshift);
									newData[++offset] = (byte)(m_oData[xo++] << lbitstart);
								}

								if ((offset + 1 < newData.Length) && (xo + 1 < m_oData.Length))
								{
									newData[offset] |= (byte)(m_oData[xo] >> lshift);
									newData[++offset] = (byte)(m_oData[xo++] << lbitstart);

									newData[offset] |= (byte)(m_oData[xo] >> lshift);
								}
							}
							else
							{
								var xo = offsetStart;
								while (xo < offsetEnd)
								{
									newData[offset++] = m_oData[xo++];
								}

								// On the aligned path, one more source byte is ORed in, if it
								// exists, to carry a partial last byte.
								if ((offset < newData.Length) && (xo < m_oData.Length))
								{
									newData[offset] |= m_oData[xo];
								}
							}
						}

						// 1bpp has built its rows bit by bit, so it returns here and skips the
						// block copy below.
						pdi.PaletteEntries = (int[])m_oPaletteEntries.Clone();

						pdi.UnlockBitsByteArr();

						return pdi;
					case PDFPixelFormat.Format8bpp:

						pdi.PaletteEntries = (int[])m_oPaletteEntries.Clone();
						break;
					case PDFPixelFormat.Format24bpp:
						// 3 bytes per color
						left *= 3;
						right *= 3;
						break;
					case PDFPixelFormat.Format32bpp:
						// 4 bytes per color
						left = left * 4;
						right = right * 4;
						break;
				}

				// Bytes per row to copy; with 8bpp, pixel and byte offsets are the same.
				int len = right - left;

				for (int yi = top; yi < bottom; yi++)
				{
					var y = yi * m_iStride;
					offset = newStride * newLine++;
					Buffer.BlockCopy(m_oData, left + y, newData, offset, len);
				}

				pdi.UnlockBitsByteArr();

				return pdi;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				// On error the failure is reported and null is returned, not a partial image.
				return null;
			}
		}

		private bool IsNearWhite(int pColor)
		{
			// True only if each of the low three bytes exceeds 230: 0xFFE8F0FA has bytes 0xFA,
			// 0xF0 and 0xE8, all above 230.
			if ((pColor & 0xFF) > 230)
			{
				if (((pColor = pColor >> 8) & 0xFF) > 230)
				{
					return ((pColor >> 8) & 0xFF) > 230;
				}
			}

			return false;
		}

		#endregion

	}
}
