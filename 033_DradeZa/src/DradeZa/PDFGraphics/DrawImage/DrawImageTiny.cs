/*
 * Holds a bitmap as one managed byte array of rows spaced m_iStride bytes apart, plus an optional
 * ARGB palette for the indexed formats, and implements the ADrawImage operations on that array. An
 * image is built empty from a size and pixel format, wrapped around caller-supplied data, copied
 * from another image, or filled from a System.Drawing.Bitmap by locking its bits and copying row
 * by row. Palette builders overwrite the palette in place. FillRectangle and CopyRectangle clip a
 * rectangle to the image and then work per format on the bytes. ConvertPixelFormatRow produces one
 * row in another format, while LockBits returns the live array after calling ConvertPixelFormat
 * when a different format is asked for.
 */
namespace DradeZa.PDFGraphics.DrawImage
{
	/// <summary>
	/// This class represents a Bit-mapped image, a series of pixels arranged in a rectangle.
	/// </summary>
	public class DrawImageTiny : ADrawImage
	{
		#region members

		/////////////////////////////////////////
		// Properties
		/////////////////////////////////////////
		protected int m_iStride;
		/// <summary>
		/// Width and height are in pixels and are always set together with m_iStride; row y begins
		/// at byte y * m_iStride of m_oData, and any bytes past the pixel data in a row are
		/// padding.
		/// </summary>
		protected int m_iWidth;
		protected int m_iHeight;

		#region Optimizing members
		private bool m_bHasTransparency;
		#endregion
		
		#region Image Data Members

		/// <summary>
		/// The color palette for the image, each element holds the ARGB color
		/// for a palette index.  Null when there is no palette.
		/// </summary>
		protected int[] m_oPaletteEntries = null;

		/// <summary>
		/// This array stores the image data in a "bitmap" text layout.  Each pixel
		/// will be stored by moving left to right through the columns across the first row
		/// then continuing the process down through the image.  The number of pixels, and
		/// how they data representation will depend on the pixel format specified.
		/// </summary>
		protected byte[] m_oData = null;
		#endregion

		#region Properties
		public override int Width
		{
			get { return m_iWidth; }
		}

		public override int Height
		{
			get { return m_iHeight; }
		}

		/// <summary>
		/// get the distance between rows (in bytes) in the data array.
		/// </summary>
		public override int Stride
		{
			get { return m_iStride; }
		}
		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Allocates a zeroed buffer of Stride * pHeight bytes. For 1bpp and 8bpp indexed formats
		/// it also installs a private copy of the default palette; other formats get no palette.
		/// </summary>
		public DrawImageTiny(int pWidth, int pHeight, System.Drawing.Imaging.PixelFormat pPixelFormat)
		{
			Construct(pWidth, pHeight, pPixelFormat, true);
		}

		/// <summary>
		/// Keeps pData by reference, so the caller and this image share the same bytes. The stride
		/// is not checked against the width or format. An empty palette array is stored as null,
		/// which later code treats as no palette.
		/// </summary>
		public DrawImageTiny(int pWidth, int pHeight, int pStride, System.Drawing.Imaging.PixelFormat pPixelFormat, int[] pPalette, byte[] pData)
		{
			m_iHeight = pHeight;
			m_iWidth = pWidth;
			m_iStride = pStride;
			m_ePixelFormat = pPixelFormat;
			m_oPaletteEntries = pPalette == null || pPalette.Length == 0 ? null : pPalette;
			m_oData = pData;
		}

		/// <summary>
		/// Create a new DrawImage based on the Bitmap.
		/// </summary>
		/// <param name="pBitmap">The system drawing bitmap to create the DIT with.</param>
		/// <returns>Returns the new DIT.</returns>
		public static DrawImageTiny FromBitmap(System.Drawing.Bitmap pBitmap)
		{
			return new DrawImageTiny(pBitmap);
		}

		protected DrawImageTiny(System.Drawing.Bitmap pBitmap)
		{
			Construct(pBitmap);
		}
		#endregion

		#region Copy Constructor

		/// <summary>
		/// Copy Constructor
		/// 
		/// This constructor will create a new palette and, for a full clone, copy the data over.
		/// </summary>
		/// <param name="pDitSource">Source DIT to copy from.</param>
		/// <param name="pFullClone">True to do a full copy, false if okay to pass data Byte[] by reference.</param>
		public DrawImageTiny(DrawImageTiny pDitSource, bool pFullClone)
		{
			m_iWidth			= pDitSource.m_iWidth;
			m_iHeight			= pDitSource.m_iHeight;
			m_iStride			= pDitSource.m_iStride;

			m_ePixelFormat			= pDitSource.m_ePixelFormat;
			m_eTransparencyFlags	= pDitSource.m_eTransparencyFlags;

			// Only the 1bpp and 8bpp indexed formats bring the source palette across, each as a
			// new array. For any other format m_oPaletteEntries keeps its default null, even if
			// the source had a palette.
			switch(m_ePixelFormat)
			{
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries == null ? null : pDitSource.m_oPaletteEntries.Clone() as int[];
					break;
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					m_oPaletteEntries = pDitSource.m_oPaletteEntries == null ? null : pDitSource.m_oPaletteEntries.Clone() as int[];
					break;
			}
			
			// A full clone gets its own byte array and needs non-null source data. Otherwise both
			// images share one array, so FillRectangle or an in-place conversion on either one
			// changes what the other sees.
			if(pFullClone)
			{
				m_oData = new byte[pDitSource.m_oData.Length];
				pDitSource.m_oData.CopyTo(m_oData, 0);
			}
			else
			{
				m_oData = pDitSource.m_oData;
			}
		}
		#endregion

		/// <summary>
		/// The finalizer only runs Dispose, which clears managed references; no unmanaged resource
		/// is released here.
		/// </summary>
		~DrawImageTiny()
		{
			Dispose();
		}

		#region ICloneable

		/// <summary>
		/// Clone the DrawImage ojbect.
		/// </summary>
		/// <returns>Returns the cloned DrawImageTiny object.</returns>
		public override object Clone()
		{
			// Passes false, so the clone shares this image's pixel array; call Clone(true) to get
			// an independent buffer.
			return new DrawImageTiny(this, false);
		}

        /// <summary>
        /// Clone the DrawImage ojbect.
        /// </summary>
        /// <returns>Returns the cloned DrawImageTiny object.</returns>
        public override ADrawImage Clone(bool pFullClone)
        {
            return new DrawImageTiny(this, pFullClone);
        }
		#endregion

		#region IDispoable
		/// <summary>
		/// Clears the references to the pixel data, draw points and palette; the image is unusable
		/// afterwards. Other images that share the same array keep their own references.
		/// </summary>
		public override void Dispose()
		{
			m_oData = null;
			m_oDrawPoints = null;
			m_oPaletteEntries = null;
		}
		#endregion

		/// <summary>
		/// Compares data with another draw image.
		/// </summary>
		/// <param name="pDrawImage">DrawImage to compare data with.</param>
		/// <returns>True if data matches, false if it doesn't.</returns>
		public override bool EqualsData(ADrawImage pDrawImage)
		{
			// Compares array references, not contents. The result is true only when both images
			// use the same buffer, as after Clone() or a non-full CopyData. A full clone with
			// identical bytes gives false.
			return pDrawImage is DrawImageTiny && this.m_oData == (pDrawImage as DrawImageTiny).m_oData;
		}

		#region protected Methods
		/// <summary>
		/// Copies the data in a way appropriate to the data type.
		/// </summary>
		/// <param name="pSourceDrawImage">DrawImage to copy data from.</param>
		/// <param name="pMaskType">Mask type to apply to this new DrawImage.</param>
		/// <param name="pFullCopy">true if want a full copy, false if its okay to make a partial copy with reference to the source data for some data copied</param>
		/// <param name="pDisposeSource">If true, this will dispose the pSourceDrawImage as part of the copy process</param>
		protected override void CopyData(ADrawImage pSourceDrawImage, ADrawImage.MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
		{
			// Sources that are neither DrawImageTiny nor DrawImageLarge2 leave this image
			// unchanged.
			if(pSourceDrawImage is DrawImageTiny)
			{
				DrawImageTiny uSourceDIT = pSourceDrawImage as DrawImageTiny;

				if(pFullCopy)
				{
					m_oData = new byte[uSourceDIT.m_oData.Length];
					uSourceDIT.m_oData.CopyTo(m_oData, 0);
				}
				else
				{
					m_oData = uSourceDIT.m_oData;
				}

				// Without a full copy, the source's own buffer in its current format is kept.
				if(!pFullCopy) m_oData = uSourceDIT.LockBits();
				m_eTransparencyFlags = pMaskType;
				m_ePixelFormat = uSourceDIT.PixelFormat;
				m_iHeight = uSourceDIT.m_iHeight;
				m_iWidth = uSourceDIT.m_iWidth;
				m_iStride = uSourceDIT.m_iStride;
				// The palette array is shared with the source at first and is replaced by a clone
				// just below only when pFullCopy is set.
				m_oPaletteEntries = uSourceDIT.m_oPaletteEntries;
				
				if(pFullCopy && m_oPaletteEntries != null)
				{
					m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
				}
				
				// After a non-full copy, disposing the source only clears its own fields; the
				// shared byte array stays alive through this image.
				if(pDisposeSource)
				{
					pSourceDrawImage.Dispose();
				}
			}
			else if(pSourceDrawImage is DrawImageLarge2)
			{
				// A DrawImageLarge2 source is read through its LockBits, Height, Width, Stride and
				// PaletteEntriesGet. With pFullCopy the returned bytes are copied into a new
				// array; otherwise the returned array itself is kept.
				DrawImageLarge2 uSourceDIL = pSourceDrawImage as DrawImageLarge2;

				m_oData = uSourceDIL.LockBits();

				if(pFullCopy)
				{
					byte[] uSourceData = uSourceDIL.LockBits();
					m_oData = new byte[uSourceData.Length];
					uSourceData.CopyTo(m_oData, 0); 
				}
				else
				{
					m_oData = uSourceDIL.LockBits() ;
				}

				m_eTransparencyFlags = pMaskType;
				m_ePixelFormat = uSourceDIL.PixelFormat;
				m_iHeight = uSourceDIL.Height;
				m_iWidth = uSourceDIL.Width;
				m_iStride = uSourceDIL.Stride;
				m_oPaletteEntries = uSourceDIL.PaletteEntriesGet();

				if(pFullCopy && m_oPaletteEntries != null)
				{
					m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
				}
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Sets format and size first because StrideSize and the buffer size depend on them. The
		/// buffer length is m_iStride * pHeight, so a zero height gives an empty array.
		/// </summary>
		internal void Construct(int pWidth, int pHeight, System.Drawing.Imaging.PixelFormat pPixelFormat, bool pSetPalette)
		{
			m_ePixelFormat	= pPixelFormat;
			m_iWidth		= pWidth;
			m_iHeight		= pHeight;
			
			// Stride 
			m_iStride = StrideSize(pWidth, pPixelFormat);
			
			if(pSetPalette)
			{
				switch(pPixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
						m_oPaletteEntries = ADrawImage.BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
						break;
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						m_oPaletteEntries = ADrawImage.BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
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

			// On OutOfMemoryException a full garbage collection is forced and the allocation is
			// tried once more; a second failure propagates to the caller.
			try
			{
				m_oData	= new byte[m_iStride * pHeight];
			}
			catch(System.OutOfMemoryException)
			{
				System.GC.Collect();
				m_oData	= new byte[m_iStride * pHeight];
			}
		}

		/// <summary>
		/// Chooses a target format, allocates the buffer without a default palette, copies the
		/// bitmap's palette for indexed formats, and locks the bitmap in the target format so GDI+
		/// hands over pixels in that layout.
		/// </summary>
		private unsafe void Construct(System.Drawing.Bitmap pBitmap)
		{
			System.Drawing.Size uSize = pBitmap.Size;
			System.Drawing.Imaging.BitmapData uLockedBitmap = null;

			try
			{
				switch(pBitmap.PixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        {
                            Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb, false);

                            uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            break;
                        }
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                        {
                            Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed, false);
                            m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);

                            uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                            break;
                        }
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        {
                            Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed, false);
                            m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);

                            uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                            break;
                        }
					// 4bpp input is stored as 8bpp, one palette index per byte, and keeps the
					// bitmap's 16-entry palette.
					case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
						Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed, false);
                        m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);
						uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);

						int uiStride = uLockedBitmap.Stride;
						int uiSize = System.Math.Abs(uLockedBitmap.Stride);
						byte* puPixelBytes;
						int uiOutIndex;

						for(int i = m_iHeight - 1; i >= 0; i--)
						{
							// Addressing rows as Scan0 + i * Stride with the signed stride maps
							// row i to image row i for both top-down and bottom-up (negative
							// stride) bitmaps.
							puPixelBytes = (byte*) uLockedBitmap.Scan0.ToPointer() + i * uiStride;
							uiOutIndex = m_iStride * i;

							// Reads (width + 1) / 2 packed bytes per row and writes two indices
							// per byte, high nibble first. For example, source byte 0x3A becomes
							// indices 3 then 10.
							for(int j = 0; j < System.Math.Min(uiSize, (m_iWidth + 1) / 2); j++)
							{
								byte uTwoPixels = *(puPixelBytes + j);
								m_oData[uiOutIndex++] = (byte) (uTwoPixels >> 4);
								m_oData[uiOutIndex++] = (byte) (0x0F & uTwoPixels);
							}
						}

						// The mask type is set to SoftMask when the bitmap flags report alpha or
						// translucency, and to None otherwise.
						m_eTransparencyFlags = (pBitmap.Flags & (int) (System.Drawing.Imaging.ImageFlags.HasAlpha | System.Drawing.Imaging.ImageFlags.HasTranslucent)) > 0 ? ADrawImage.MaskType.SoftMask : ADrawImage.MaskType.None;
						break;
					// Premultiplied input is locked as plain 32bpp ARGB, so GDI+ delivers
					// non-premultiplied values.
					case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        {
                            Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb, false);
                            uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            break;
                        }
					// Any other source format is locked as 24bpp RGB and converted by GDI+ during
					// the lock.
					default:
                        {
                            Construct(uSize.Width, uSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb, false);
                            uLockedBitmap = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, uSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            break;
                        }
				}

				// The 4bpp branch has already expanded its rows, so only the other formats take
				// the shared row copy below.
				if(pBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format4bppIndexed)
				{
					m_eTransparencyFlags = (pBitmap.Flags & (int) (System.Drawing.Imaging.ImageFlags.HasAlpha | System.Drawing.Imaging.ImageFlags.HasTranslucent)) > 0 ? ADrawImage.MaskType.SoftMask : ADrawImage.MaskType.None;

                    int uiFromStride = uLockedBitmap.Stride;
                    int uiCopyCount;

                    // Copies the smaller of the source row length and this image's stride, so
                    // neither row is overrun when GDI+ pads rows differently.
                    if (System.Math.Abs(uiFromStride) < m_iStride)
                    {
                        uiCopyCount = System.Math.Abs(uiFromStride);
                    }
                    else
                    {
                        uiCopyCount = m_iStride;
                    }

					for(int i = m_iHeight - 1; i >= 0; i--)
					{
                        byte* puPixelBytes = (byte*)uLockedBitmap.Scan0.ToPointer() + i * uiFromStride;
                        int uiBaseIndex = m_iStride * i;
                        
                        System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(puPixelBytes), m_oData, uiBaseIndex, uiCopyCount);
					}
				}
			}
			finally
			{
				// Runs on every path, including exceptions during the copy, so the bitmap is never
				// left locked.
				if(uLockedBitmap != null)
				{
					pBitmap.UnlockBits(uLockedBitmap);
				}
			}
		}

		/// <summary>
		/// Reuses the existing array when it already has at least 256 entries; entries past 255 are
		/// left as they were.
		/// </summary>
		public override void BuildGreyScalePalette()
		{
			if(m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

			for(int i = 0; i < 256; i++)
			{
				// Builds opaque grey 0xFF i i i. For example, i = 0x80 gives (0xFF80 << 8 | 0x80)
				// << 8 | 0x80 = 0xFF808080.
				m_oPaletteEntries[i] = (((0xFF00 | i) << 8 | i) << 8) | i;
			}
		}

		/// <summary>
		/// A fresh two-entry array starts with both entries zero, so it always takes the
		/// equal-entries branch below.
		/// </summary>
		public override void Build1BitScalePalette(DradeZa.PDFGraphics.ColorSpace.ColorInterpolation pColorInterpolation)
		{
			if(m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
			{
				m_oPaletteEntries = new int[2];
			}

			//if they differ they for sure are correctly rearranged already
			if(m_oPaletteEntries[0] != m_oPaletteEntries[1])
			{
				m_oPaletteEntries[0] = pColorInterpolation.StartColor;
				m_oPaletteEntries[1] = pColorInterpolation.EndColor;
			}
			else
			{
				// Entry 0 is read as ARGB, with blue in the low byte, green next and red above.
				int uiValue = m_oPaletteEntries[0];

				byte uB = (byte) uiValue;
				byte uG = (byte) (uiValue = uiValue >> 8);
				byte uR = (byte) (uiValue = uiValue >> 8);

				//convert to a greyscale value
				int uiGreyValue = System.Math.Min((((uR * 77 + uG * 151 + uB * 28 + 128) >> 8)), 255);

				// Luma uses the weights 77, 151 and 28, which sum to 256, so white 0xFFFFFFFF
				// gives (255 * 256 + 128) >> 8 = 255 and becomes EndColor in both entries, while a
				// zero entry gives 0 and becomes StartColor in both.
				if(uiGreyValue >= 128)
				{
					m_oPaletteEntries[0] = pColorInterpolation.EndColor;
					m_oPaletteEntries[1] = pColorInterpolation.EndColor;
				}
				else
				{
					m_oPaletteEntries[0] = pColorInterpolation.StartColor;
					m_oPaletteEntries[1] = pColorInterpolation.StartColor;
				}
			}
		}

		public override void Build8BitScalePalette()
		{
			if(m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

			// Index bits are read as rrrgggbb. Blue has 4 levels scaled by 85 (0, 85, 170, 255),
			// and red and green have 8 levels scaled by 36, with the top level 252 raised to 255.
			for(int i = 0; i < 256; i++)
			{
				// For example, i = 0x24 (001 001 00) gives red 36, green 36 and blue 0, and i =
				// 0xFF gives opaque white.
				int uiBlue	= ((i     )&0x03)* 85;
				int uiGreen	= ((i >> 2)&0x07)* 36; if(uiGreen > 250) uiGreen = 255;
				int uiRed	= ((i >> 5)&0x07)* 36; if(uiRed > 250) uiRed = 255;
				
				m_oPaletteEntries[i]=System.Drawing.Color.FromArgb(255, uiRed, uiGreen, uiBlue).ToArgb();
			}
		}

		public override void Build8BitScalePalette(DradeZa.PDFGraphics.ColorSpace.ColorInterpolation pColorInterpolation)
		{
			if(m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
			{
				m_oPaletteEntries = new int[256];
			}

            // Each grey level 0 to 255 is passed as all three components to the interpolation, and
            // the result is stored at that index.
            for (int uiI = 0; uiI <= 255; uiI++)
			{
				m_oPaletteEntries[uiI] = pColorInterpolation.Interpolate((byte)uiI, (byte)uiI, (byte)uiI);
			}
		}

		#region Premultipy Palettes
		/// <summary>
		/// Returns a copy of the palette, that has been premultiplied by the alpha value.
		/// </summary>
		/// <returns>Returns a premultiplied array of n size.</returns>
		public int[] GetPalettePremultiplied()
		{
			// Returns a new array and leaves the palette untouched; without a palette the result
			// is null.
			if(m_oPaletteEntries == null) return null;

			int[] uTemp = new int[m_oPaletteEntries.Length];
			
			{
				byte uA, uB, uG, uR;

				for(int i = 0; i < m_oPaletteEntries.Length; i++)
				{
					uA = (byte) (m_oPaletteEntries[i] >> 24);

					// Fully opaque entries are copied unchanged. The others have each channel
					// scaled by alpha >> 8; for example, red 0xFF at alpha 0x80 becomes 255 * 128
					// >> 8 = 127.
					if(uA != 0xFF)
					{
						uB = (byte) (((m_oPaletteEntries[i] >>  0) & 0xFF) * uA >> 8);
						uG = (byte) (((m_oPaletteEntries[i] >>  8) & 0xFF) * uA >> 8);
						uR = (byte) (((m_oPaletteEntries[i] >> 16) & 0xFF) * uA >> 8);
						uTemp[i] = ((((uA << 8) | uR) << 8) | uG) << 8 | uB;
					}
					else
					{
						uTemp[i] = m_oPaletteEntries[i];
					}
				}
			}
			
			return uTemp;
		}
		#endregion

		/// <summary>
		/// Helper method to compute a checksum for this DrawImage.  The checksum is computed from
		/// the raw image data.
		/// </summary>
		/// <returns>Returns a string with the MD5 checksum based on the DrawImageData.</returns>
		public override string ComputeChecksum()
		{
            // The hash covers the whole m_oData array, row padding included, but not the palette
            // or format. Two indexed images with the same indices and different palettes therefore
            // get the same string.
            byte[] uChecksum = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(m_oData);
			
			//convert to base64 to condense
			return System.Convert.ToBase64String(uChecksum);
		}

		internal override byte[] BuildNextBitmapLockBits(System.Drawing.Imaging.PixelFormat pPixelFormat, out int pHeight)
		{
			// The whole image is returned in one block, so pHeight is always the full height.
			if(pPixelFormat == m_ePixelFormat)
			{
				pHeight = m_iHeight;

				return m_oData;
			}

            // ConvertPixelFormat is called on this image, and the current m_oData is returned
            // afterwards.
            ConvertPixelFormat(pPixelFormat);

            pHeight = m_iHeight;
			return m_oData;
		}

		public override byte[] LockBits()
		{
			return this.LockBits(m_ePixelFormat);
		}
		
		/// <summary>
		/// Returns the live array, not a copy; writes through it change this image and any image
		/// that shares the buffer.
		/// </summary>
		public override byte[] LockBits(System.Drawing.Imaging.PixelFormat pPixelFormat)
		{
			if(pPixelFormat == m_ePixelFormat) 
			{
				return m_oData;
			}

            ConvertPixelFormat(pPixelFormat);

            return m_oData;
		}

		/// <summary>
		/// Does nothing, because LockBits hands out the managed array directly and there is nothing
		/// to release.
		/// </summary>
		public override void UnlockBits()
		{
		}

		/// <summary>
		/// The start of a row is pScan0Fixed + pLineIndex * m_iStride; the caller must keep
		/// pScan0Fixed pinned while the pointer is in use.
		/// </summary>
		internal override unsafe byte* GetScanLinePtr(byte* pScan0Fixed, int           pLineIndex)
		{
			return pScan0Fixed + pLineIndex * m_iStride;
		}

		public override void FillRectangle(System.Drawing.Color pColor, System.Drawing.Rectangle pRectangle)
		{
			try
			{
                // Clips to the image: the minimums are clamped to 0, and the maximums are kept at
                // or above the minimums and at or below the size. For example, Left -5 and Right 3
                // on a 10-pixel-wide image give columns 0 to 3, while Left 12 and Right 20 give
                // minX 12 and maxX 10, so nothing is filled.
                int minX = System.Math.Max(pRectangle.Left,    0		  );
                int maxX = System.Math.Min(System.Math.Max(minX,pRectangle.Right),m_iWidth );
                int minY = System.Math.Max(pRectangle.Top,     0		  );
                int maxY = System.Math.Min(System.Math.Max(minY,pRectangle.Bottom),m_iHeight);
				
				switch(m_ePixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
						// Only two values can be stored, so the fill becomes 0x00 (index 0) or
						// 0xFF (index 1), whichever palette entry has the closer grey level. A
						// null palette throws here and the exception is reported below.
						byte uFillByte = DradeZa.PDFGraphics.ColorSpace.DeviceGray.ToGrayScale(pColor);

                        byte uBlackValue	= DradeZa.PDFGraphics.ColorSpace.DeviceGray.ToGrayScale(m_oPaletteEntries[0]);
						byte uWhiteValue	= DradeZa.PDFGraphics.ColorSpace.DeviceGray.ToGrayScale(m_oPaletteEntries[1]);

						// We want to see which value the fill value is closest to and use that
						// for our actual fill.  
						//
						// Example, if our fill color is Yellow, and our values for white and black
						// are green and red, we want to fill black in the output image because
						// yellow is closer to red (in a greyscale mapping)
						uFillByte = (byte) (System.Math.Abs(uBlackValue - uFillByte) < System.Math.Abs(uWhiteValue - uFillByte) ? 0 : 0xFF);

						// Converts pixel columns to whole-byte columns. Example: minX = 3, maxX = 13
						// gives startBits 3 and endBits 5, then minX = 1 and maxX = 1; the partial
						// bytes before minX and at maxX are masked.
						int uiStartBits	= minX % 8;
						int uiEndBits	= maxX % 8;

						minX = minX / 8 + (uiStartBits > 0 ? 1 : 0);
						maxX /= 8;
						
						// Pixels are packed most significant bit first. When setting, the front
						// mask covers the low bits from the start pixel onward; for startBits 3 it
						// is 0x1F, which covers pixels 3 to 7 of that byte, and when clearing it
						// is 0xE0, which keeps pixels 0 to 2. The end mask covers the high bits
						// before maxX; for endBits 5 it is 0xF8.
						byte uFrontMask	= 0x00;
						byte uEndMask	= 0x00;

						//Front mask is composed of just the 1s part
						switch(8 - uiStartBits)
						{
							case 1:
								uFrontMask = (byte) (uFillByte > 0 ? 0x01 : 0xFE);
								break;
							case 2:
								uFrontMask = (byte) (uFillByte > 0 ? 0x03 : 0xFC);
								break;
							case 3:
								uFrontMask = (byte) (uFillByte > 0 ? 0x07 : 0xF8);
								break;
							case 4:
								uFrontMask = (byte) (uFillByte > 0 ? 0x0F : 0xF0);
								break;
							case 5:
								uFrontMask = (byte) (uFillByte > 0 ? 0x1F : 0xE0);
								break;
							case 6:
								uFrontMask = (byte) (uFillByte > 0 ? 0x3F : 0xC0);
								break;
							case 7:
								uFrontMask = (byte) (uFillByte > 0 ? 0x7F : 0x80);
								break;
						}
						
						//Back mask is composed of just the 1s part
						switch(uiEndBits)
						{
							case 1:
								uEndMask = (byte) (uFillByte > 0 ? 0x80 : 0x7F);
								break;
							case 2:
								uEndMask = (byte) (uFillByte > 0 ? 0xC0 : 0x3F);
								break;
							case 3:
								uEndMask = (byte) (uFillByte > 0 ? 0xE0 : 0x1F);
								break;
							case 4:
								uEndMask = (byte) (uFillByte > 0 ? 0xF0 : 0x0F);
								break;
							case 5:
								uEndMask = (byte) (uFillByte > 0 ? 0xF8 : 0x07);
								break;
							case 6:
								uEndMask = (byte) (uFillByte > 0 ? 0xFC : 0x03);
								break;
							case 7:
								uEndMask = (byte) (uFillByte > 0 ? 0xFE : 0x01);
								break;
						}
						
						// When both edges fall in the same byte, the two masks are merged into the
						// front mask and the end mask is skipped.
						if(uiStartBits > 0 && uiEndBits > 0 && minX > maxX)
						{
							// For example, minX 3 and maxX 6 give byte indices 1 and 0 with masks
							// 0x1F and 0xFC. When setting, these merge to 0x1C, and when clearing
							// they merge to 0xE3, so only pixels 3 to 5 change.
							uFrontMask = (byte) (uFillByte > 0 ? uFrontMask & uEndMask : uFrontMask | uEndMask);
							uiEndBits = 0;
						}

						// Per row, the partial byte just before minX gets the front mask, the
						// partial byte at maxX gets the end mask, and the bytes between them are
						// overwritten whole with the fill byte.
						for(int y = minY; y < maxY; y++)
						{
							int iLine = y * m_iStride;
							int loadIndex		= minX	+ iLine;
							int loadEndIndex	= maxX	+ iLine;

							if(uiStartBits > 0 && minX > 0) 
							{
								if(uFillByte > 0) m_oData[loadIndex-1] |= uFrontMask;
									else m_oData[loadIndex-1] &= uFrontMask;
							}

							if(uiEndBits > 0 && maxX < m_iWidth)
							{
								if(uFillByte > 0) m_oData[loadEndIndex] |= uEndMask;
									else m_oData[loadEndIndex] &= uEndMask;
							}

							while(loadIndex < loadEndIndex) m_oData[loadIndex++] = uFillByte;
						}
						break;
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						// Looks for an exact ARGB match in the palette, with alpha included.
						int uiFillColor = pColor.ToArgb();
						int uiFillIndex = -1;

						// Searches the palette for an exact ARGB match. If none matches, the entry
						// nearest in RGB is used instead.
						for(uiFillIndex = 0; uiFillIndex < m_oPaletteEntries.Length;uiFillIndex++)
						{
							if(m_oPaletteEntries[uiFillIndex]==uiFillColor)
							{
								break;
							}
						}

						// When there is no exact match, the entry with the smallest squared RGB
						// distance is used; alpha is ignored and ties keep the lower index.
						if(uiFillIndex == m_oPaletteEntries.Length)
						{
							int uiBestDistance = int.MaxValue;
							uiFillIndex = 0;
							for(int uiI = 0; uiI < m_oPaletteEntries.Length; uiI++)
							{
								System.Drawing.Color uEntry = System.Drawing.Color.FromArgb(m_oPaletteEntries[uiI]);
								int uiDR = uEntry.R - pColor.R;
								int uiDG = uEntry.G - pColor.G;
								int uiDB = uEntry.B - pColor.B;
								int uiDistance = uiDR * uiDR + uiDG * uiDG + uiDB * uiDB;
								if(uiDistance < uiBestDistance)
								{
									uiBestDistance = uiDistance;
									uiFillIndex = uiI;
								}
							}
						}

						// The cast keeps only the low byte, so a palette of more than 256 entries
						// can yield an index that wraps around.
						byte uFillIndex = (byte) uiFillIndex;

						for(int y = minY; y < maxY; y++)
						{
							//align the beginning of the data pointer at the beginning of the target line
							int iLine		= y * m_iStride;
							int loadEndIndex= maxX + iLine;

							for(int loadIndex = minX + iLine; loadIndex < loadEndIndex;)
							{//store the value to load in the right position and increment the position
								m_oData[loadIndex++] = uFillIndex;
							}
						}
						break;
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						// Pixel columns become byte offsets at 3 bytes per pixel.
						minX *= 3;
						maxX *= 3;
						
						// Whatever the variable names say, each pixel is written as pColor.B, then
						// G, then R, which is the blue-green-red byte order GDI+ uses in 24bpp
						// rows.
						byte uBlue	= pColor.R;
						byte uGreen	= pColor.G;
						byte uRed	= pColor.B;
						
						for(int y = minY; y < maxY; y++)
						{
							int iLine		= y * m_iStride;
							int loadEndIndex= maxX + iLine;

							for(int loadIndex = minX + iLine; loadIndex < loadEndIndex;)
							{
								m_oData[loadIndex++] = uRed;
								m_oData[loadIndex++] = uGreen;
								m_oData[loadIndex++] = uBlue;
							}
						}
						break;
					case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						// Both 32-bit formats get the same bytes (B, G, R, A) at 4 bytes per
						// pixel, and no premultiplication is applied for PArgb.
						minX *= 4;
						maxX *= 4;
						
						byte uA	= pColor.A;
						byte uB	= pColor.R;
						byte uG	= pColor.G;
						byte uR	= pColor.B;
						
						for(int y = minY; y < maxY; y++)
						{
							int iLine		= y * m_iStride;
							int loadEndIndex= maxX + iLine;

							for(int loadIndex = minX + iLine; loadIndex < loadEndIndex;)
							{
								m_oData[loadIndex++] = uR;
								m_oData[loadIndex++] = uG;
								m_oData[loadIndex++] = uB;
								m_oData[loadIndex++] = uA;
							}
						}
						break;
				}
			}
			catch(System.Exception uException)
			{
				// The error is reported and not rethrown, so a fill that fails partway leaves the
				// rows already written as they are.
				DradeZa.Util.PDFUtil.Report.Err(uException);
			}	
		}
		
		public override ADrawImage CopyRectangle(System.Drawing.Rectangle pRectangle)
		{
			try
			{
				int iLine;
				// Clips like FillRectangle, but the new image below is created with the
				// rectangle's full width and height. Any part of it outside the source keeps its
				// initial contents.
				int minX = System.Math.Max(pRectangle.Left,    0		  );
				int maxX = System.Math.Min(System.Math.Max(minX,pRectangle.Right),m_iWidth );
				int minY = System.Math.Max(pRectangle.Top,     0		  );
				int maxY = System.Math.Min(System.Math.Max(minY,pRectangle.Bottom),m_iHeight);
				
				ADrawImage uNewImage = ADrawImage.Create(null, null, pRectangle.Width, pRectangle.Height, false, m_ePixelFormat, false);
			
				// Bytes are written straight into the new image's buffer through its LockBits
				// array, and destination rows start at row 0.
				byte[] uData	= uNewImage.LockBits();
				int uiStride	= uNewImage.Stride;

				int loadIndex;
				int destIndex = 0;
				int uiDestRow = 0;

				switch(m_ePixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
						// For 1bpp the columns become whole-byte indices just as in FillRectangle,
						// with minX rounded up past a partial first byte.
						int uiStartBits	= minX % 8;

						minX = minX / 8 + (uiStartBits > 0 ? 1 : 0);
						maxX /= 8;

						int uiRightShiftBits		= 8 - uiStartBits;

						for(int y = minY; y < maxY; y++)
						{
							iLine		= y * m_iStride;
							int loadEndIndex	= maxX + iLine;

							destIndex = uiStride * uiDestRow++;

							if(uiStartBits > 0)
							{
								// When the start is not byte-aligned, each destination byte is
								// built from the low bits of one source byte shifted left by
								// startBits, plus the high bits of the next byte shifted right by
								// 8 - startBits. For example, with startBits 3 it is (b0 << 3) |
								// (b1 >> 5).
								if(minX > 0) uData[destIndex] = (byte) (m_oData[minX + iLine - 1] << uiStartBits);

								for(loadIndex = minX + iLine; loadIndex < loadEndIndex; loadIndex++)
								{
									uData[destIndex] |= (byte) (m_oData[loadIndex] >> uiRightShiftBits);
									uData[++destIndex] = (byte) (m_oData[loadIndex] << uiStartBits);
								}
								
								//there is more in this image, go ahead
								//and assemble to the end
								if(destIndex + 1 < uData.Length && loadIndex + 1 < m_oData.Length)
								{
									// Carries the bits of byte maxX, and the high bits of the byte
									// after it, into the end of the destination row while both
									// arrays still have room.
									uData[destIndex] |= (byte) (m_oData[loadIndex] >> uiRightShiftBits);
									uData[++destIndex] = (byte) (m_oData[loadIndex++] << uiStartBits);
									uData[destIndex] |= (byte) (m_oData[loadIndex] >> uiRightShiftBits);
								}
							}
							else
							{
								// With an aligned start, whole bytes are copied as they are, and
								// the byte at maxX is merged in when both arrays have room.
								for(loadIndex = minX + iLine; loadIndex < loadEndIndex; loadIndex++)
								{
									uData[destIndex++] = m_oData[loadIndex];
								}
								
								if(destIndex < uData.Length && loadIndex < m_oData.Length)
								{
									uData[destIndex] |= m_oData[loadIndex];
								}
							}
						}

						// Returns early because the 1bpp rows are already copied bit by bit. The
						// palette is cloned, so a null palette throws and is reported, and null is
						// returned.
						uNewImage.PaletteEntriesSet((int[]) m_oPaletteEntries.Clone());
						uNewImage.UnlockBits();
						return uNewImage;
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						// For 8bpp, one byte is one pixel, so the columns are already byte offsets
						// and only the palette needs cloning.
						uNewImage.PaletteEntriesSet((int[]) m_oPaletteEntries.Clone());
						break;
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						minX *= 3;
						maxX *= 3;
						break;
					case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						minX *= 4;
						maxX *= 4;
						break;
				}

				// The row length in bytes is the same for every row, so each row is one block copy
				// from the source row offset into the next destination row.
				int uiLineWidth = maxX - minX;

				for(int y = minY; y < maxY;y++)
				{
					iLine		= y * m_iStride;
					
					destIndex = uiStride * uiDestRow++;
					
					System.Buffer.BlockCopy(m_oData, minX + iLine, uData, destIndex, uiLineWidth);
				}

				uNewImage.UnlockBits();
				
				return uNewImage;
			}
			catch(System.Exception uException)
			{
				// Any failure, such as a null palette, is reported and yields null instead of a
				// partial image.
				DradeZa.Util.PDFUtil.Report.Err(uException);
				return null;
			}
		}

		private bool IsThisColorWhiteEnough(int pColor)
		{
			// The low three bytes must each be above 230, and the top byte is ignored. For
			// example, 0x00F0F0F0 passes, while 0xFFE6FFFF fails because 0xE6 is exactly 230.
			if((pColor & 0xFF) > 230)
				if((((pColor >>= 8) & 0xFF) > 230))
					if((((pColor >>= 8) & 0xFF) > 230))
						return true;
					
			return false; //100% white in Format24 = 16777215
		}

		public override byte[] ConvertPixelFormatRow(byte[] pRowData, System.Drawing.Imaging.PixelFormat pPixelFormat, int pRowIndex)
		{
			
			// A row index at or past the height returns pRowData unchanged, which may be null.
			if(pRowIndex>=this.m_iHeight)
			{
				return pRowData;
			}

			//allocate array
			byte[] uArray = pRowData;
			// Without a caller buffer, a new row of StrideSize(width, target format) bytes is
			// allocated. A caller buffer is used as given and must be large enough for the target
			// row.
			if(uArray == null)
			{
				uArray = new byte[StrideSize(this.m_iWidth, pPixelFormat)];
			}

			int iOutIndex = 0;

			/////////////////////////////////////////
			// Convert from format bits per pixel
			/////////////////////////////////////////
			byte uByte;
			int iSourceIndex=this.m_iStride*pRowIndex;

			switch(m_ePixelFormat)
			{
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					// A 1bpp row holds ceil(width / 8) data bytes; for example, width 10 gives 1 +
					// 1 = 2 bytes.
					int uiEndSourceIndex = iSourceIndex + (m_iWidth >> 3) + ((m_iWidth & 0x7) > 0 ? 1 : 0);
					int uiTempWidth = m_iWidth;

					switch(pPixelFormat)
					{
						// Same format: the row, padding included, is copied byte for byte.
						case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
							iOutIndex = 0;
							for(int i = 0; i < m_iStride; i++)
							{
								uArray[i] = m_oData[iSourceIndex++];
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								uByte = m_oData[i];
								// Each bit becomes index 0 or 1, most significant bit first.
								// uiTempWidth stops the loops after width pixels, so the padding
								// bits of the last byte are skipped.
								for(int j = 0; uiTempWidth > 0 && j < 8; j++, uiTempWidth--)
								{
									uArray[iOutIndex++] = (byte)((uByte & 0x80) == 0 ? 0 : 1);
									uByte <<= 1;
								}
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						{
							// Writes the low three bytes of palette entry 0 or 1, lowest first,
							// which for an ARGB int is blue, green, red, matching the 24bpp byte
							// order.
							int uiRgb0 = m_oPaletteEntries[0];
							int uiRgb1 = m_oPaletteEntries[1];
							byte uR0=(byte) uiRgb0;
							byte uG0=(byte) (uiRgb0 >> 8);
							byte uB0=(byte) (uiRgb0 >> 16);
							byte uR1=(byte) uiRgb1;
							byte uG1=(byte) (uiRgb1 >> 8);
							byte uB1=(byte) (uiRgb1 >> 16);
							
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								uByte = m_oData[i];

								for(int j = 0; uiTempWidth > 0 && j < 8; j++, uiTempWidth--)
								{
									if((uByte & 0x80) == 0x00)
									{
										uArray[iOutIndex++] = uR0;
										uArray[iOutIndex++] = uG0;
										uArray[iOutIndex++] = uB0;
									}
									else
									{
										uArray[iOutIndex++] = uR1;
										uArray[iOutIndex++] = uG1;
										uArray[iOutIndex++] = uB1;
									}

									uByte <<= 1;
								}
							}
							break;
						}
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						{
							// All four bytes of the palette entry are written lowest first, giving
							// B, G, R, A for an ARGB int.
							int uiPaletteColorA = m_oPaletteEntries[0];
							int uiPaletteColorB = m_oPaletteEntries[1];
							byte uA0=(byte) uiPaletteColorA;
							byte uB0=(byte) (uiPaletteColorA>>=8);
							byte uC0=(byte) (uiPaletteColorA>>=8);
							byte uD0=(byte) (uiPaletteColorA >> 8);
							byte uA1=(byte) uiPaletteColorB;
							byte uB1=(byte) (uiPaletteColorB>>=8);
							byte uC1=(byte) (uiPaletteColorB>>=8);
							byte uD1=(byte) (uiPaletteColorB >> 8);
							
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								uByte = m_oData[i];
								for(int j = 0; uiTempWidth > 0 && j < 8; j++, uiTempWidth--)
								{
									if((uByte & 0x80) == 0x00)
									{
										uArray[iOutIndex++] = uA0;
										uArray[iOutIndex++] = uB0;
										uArray[iOutIndex++] = uC0;
										uArray[iOutIndex++] = uD0;
									}
									else
									{
										uArray[iOutIndex++] = uA1;
										uArray[iOutIndex++] = uB1;
										uArray[iOutIndex++] = uC1;
										uArray[iOutIndex++] = uD1;
									}

									uByte <<= 1; //process an extra bit
								}
							}
							break;
						}
					}
					break;
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
				{
					uiEndSourceIndex = iSourceIndex + m_iWidth;

					switch(pPixelFormat)
					{
						// Converting to 1bpp from 8bpp (and from 32bpp) is not done here; the
						// method returns null.
						case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
							return null;
						case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
							iOutIndex = 0;
							for(int i = 0; i < m_iWidth; i++)
							{
								uArray[i] = m_oData[iSourceIndex++];
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
							// Each index is looked up in the palette and its low three bytes are
							// written, blue first.
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								int color = m_oPaletteEntries[m_oData[i]];
								uArray[iOutIndex++]=(byte) (color    );
								uArray[iOutIndex++]=(byte) (color>>=8);
								uArray[iOutIndex++]=(byte) (color>>=8);
							}
							break;
						// Each index is looked up in the palette and its four bytes are written,
						// blue first and alpha last.
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								int color = m_oPaletteEntries[m_oData[i]];
								
								uArray[iOutIndex++]=(byte) (color    );
								uArray[iOutIndex++]=(byte) (color>>=8);
								uArray[iOutIndex++]=(byte) (color>>=8);
								uArray[iOutIndex++]=(byte) (color>>=8);
							}
							break;
					}
					break;
				}
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
				{
					uiEndSourceIndex = iSourceIndex + m_iWidth * 3;

					switch(pPixelFormat)
					{
						case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
							byte uTemp = 0;
							int iIndex = iSourceIndex;

							while(iIndex < uiEndSourceIndex)
							{
								byte uIV = m_oData[iIndex++];
								byte uVV = m_oData[iIndex++];
								byte uHV = m_oData[iIndex++];

								// A pixel counts as white, and gives a 1 bit, only when all three
								// bytes exceed 230. Bits are filled most significant first, and a
								// byte is stored after every 8 pixels.
								if(uVV > 230 && uHV > 230 && uIV > 230) uTemp++;
								
								if(iIndex > iSourceIndex && (((iIndex - iSourceIndex) / 3) % 8) == 0)
								{
									uArray[iOutIndex++] = uTemp;
									uTemp = 0;
								}
								else
								{
									uTemp <<= 1;
								}
							}

							// A trailing partial byte is left-aligned. For 3 leftover pixels the
							// bits sit at positions 3 to 1, and the shift by 7 - 3 = 4 moves them
							// to 7 to 5.
							if((((iIndex - iSourceIndex) / 3) % 8) != 0)
							{
								uTemp <<= (7 - ((iIndex - iSourceIndex) / 3) % 8);
								uArray[iOutIndex++] = uTemp;
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
							for(int i = iSourceIndex; i < uiEndSourceIndex;)
							{
								// C# evaluates the three i++ reads left to right, so the weights
								// 0.11, 0.59 and 0.3 apply to the first, second and third byte. In
								// blue-green-red order these are the usual luma weights, and the
								// result is truncated to a byte.
								uArray[iOutIndex++] = (byte) (0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i++]);
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
							// Same format: the whole stride, padding included, is block-copied.
							System.Buffer.BlockCopy(m_oData, iSourceIndex, uArray, 0, m_iStride);
							break;
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							for(int i = iSourceIndex; i < uiEndSourceIndex;)
							{
								uArray[iOutIndex++]=m_oData[i++];
								uArray[iOutIndex++]=m_oData[i++];
								uArray[iOutIndex++]=m_oData[i++];
								// Each three-byte pixel is copied as it is, and a fourth byte 0xFF
								// is added as opaque alpha.
								uArray[iOutIndex++]=0xFF;
							}
							break;
					}
					break;
				}
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
				{
						uiEndSourceIndex = iSourceIndex + (m_iWidth << 2);

					switch(pPixelFormat)
					{
						case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
							return null;
						case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
							for(int i = iSourceIndex; i < uiEndSourceIndex; i++)
							{
								uArray[iOutIndex++] =
									(byte) (0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i++]);
							}
							break;
						// The three colour bytes are kept and the fourth (alpha) byte of each
						// pixel is skipped.
						case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
							for(int i = iSourceIndex; i < uiEndSourceIndex;)
							{
								uArray[iOutIndex++]=m_oData[i++];
								uArray[iOutIndex++]=m_oData[i++];
								uArray[iOutIndex++]=m_oData[i++];
								i++;
							}
							break;
						case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
							// Same format: the row, padding included, is copied byte for byte.
							iOutIndex = 0;
							for(int i = 0; i < m_iStride; i++)
							{
								uArray[i]=m_oData[iSourceIndex++];
							}
							break;
					}
					break;
				}
			}

			return uArray;
		}
		#endregion

	}
}
