/*
 * Scans the pixels of System.Drawing bitmaps to tell whether any pixel is non-opaque and whether
 * all pixels share one colour. Each check handles only certain pixel formats and returns false for
 * any other. Pixel data is locked read-only and unlocked in a finally block. Rows are walked
 * bottom to top, and each row start is found from Stride, so any padding at the end of a row is
 * skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradeZa.Util
{
    public static class ImageUtil
    {
        /// <summary>
        /// Returns false for null. Indexed formats are judged by the palette alone, so a non-opaque
        /// entry gives true even if no pixel uses it. Only 32bpp ARGB reads pixels; other alpha
        /// formats fall to default and return false.
        /// </summary>
        public static unsafe Boolean HasTransparency(Bitmap pImage)
        {
            if (pImage == null)
                return false;

            BitmapData pImageData = null;
            try
            {
                switch (pImage.PixelFormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        return false;
                    case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        if (pImage.Palette != null)
                        {
                            foreach (var color in pImage.Palette.Entries)
                            {
                                if (color.A < 255)
                                    return true;
                            }
                        }
                        return false;

                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        {
                            Int32 width = pImage.Width;
                            Int32 height = pImage.Height;
                            pImageData = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);

                            Byte* ptr = (Byte*)pImageData.Scan0;
                            // Width becomes the row's byte count, and byte 3 of each 4-byte pixel
                            // is alpha, so a width of 10 checks offsets 3, 7, ... 39.
                            width = width * 4;

                            for (Int32 y = height - 1; y >= 0; y--)
                            {
                                ptr = ((Byte*)pImageData.Scan0) + y * pImageData.Stride;
                                for (Int32 x = 0; x < width; x += 4)
                                {
                                    if (ptr[x + 3] < 255)
                                        return true;
                                }
                            }
                            return false;
                        }
                    default:
                        return false;
                }
            }
            finally
            {
                if (pImageData != null)
                    pImage.UnlockBits(pImageData);
            }
        }
        /// <summary>
        /// Rejects images under 16 pixels on either side, then requires an exact colour match with
        /// no size limit.
        /// </summary>
        public static unsafe Boolean IsSolidColor(Bitmap pImage, out Color pColor)
        {
			pColor = Color.White;

			if (pImage == null)
				return false;

			if (pImage.Width < 16 || pImage.Height < 16)
				return false;

			return IsSolidColor(pImage, out pColor, 0, false);
		}

		/// <summary>
		/// pColorPlay is the largest per-channel difference allowed from the first pixel and
		/// applies only to 24bpp and 32bpp. pSizeLimit rejects images under 8 pixels on either
		/// side. pColor stays White unless the result is true.
		/// </summary>
		public static unsafe Boolean IsSolidColor(Bitmap pImage, out Color pColor, Int32 pColorPlay, Boolean pSizeLimit)
		{
			pColor = Color.White;

			if (pImage == null)
				return false;

			Int32 width = pImage.Width;
			Int32 height = pImage.Height;
			if (pSizeLimit)
			{
	            if (width < 8 || height < 8)
                return false;
			}

			BitmapData pImageData = null;

			try
			{
				Byte firstColor;
				Byte firstG;
				Byte firstB;
				Byte* ptr;

				switch (pImage.PixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
						// totalBytes is the number of bytes holding one row's bits, and
						// remainingBits is how many bits the last byte uses; width 21 gives 3
						// bytes with 5 bits used.
						Int32 totalBytes = (width / 8) + ((width % 8 != 0) ? 1 : 0);
						Int32 remainingBits = width % 8;
						pImageData = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
						ptr = (Byte*)pImageData.Scan0;
						// The first pixel's bit gives the colour, all zeros or all ones, that every
						// byte is compared with.
						firstColor = (Byte)((*ptr & 0x80) != 0 ? 255 : 0);
						switch (firstColor)
						{
							// Start off with all white pixel all black pixel
							case 0:
							case 255:
								{
									Byte remainingBitsMask = 0;
									if (remainingBits > 0)
									{
										switch (firstColor)
										{
											case 0:
												// With 5 bits used, (1 << 3) - 1 is 7. Starting from
												// 0, the mask is 248, which picks out the 5 used
												// high bits, any of which being set fails. Starting
												// from 255, the mask 7 fills the unused low bits, so
												// OR gives 255 only if every used bit is 1.
												remainingBitsMask = (Byte)(255 - ((1 << (8 - remainingBits)) - 1));
												break;
											case 255:
												remainingBitsMask = (Byte)((1 << (8 - remainingBits)) - 1);
												break;
										}
									}

									for (Int32 y = height - 1; y >= 0; y--)
									{
										ptr = ((Byte*)pImageData.Scan0) + y * pImageData.Stride;
										for (Int32 x = 0; x < totalBytes; x++)
										{
											Byte data = ptr[x];
											if (remainingBits > 0 && x == totalBytes - 1)
											{
												// Edge condition... ignore remaining bits with mask
												switch (firstColor)
												{
													case 0:
														if ((data & remainingBitsMask) != 0)
															return false;
														break;
													case 255:
														if ((data | remainingBitsMask) != 255)
															return false;
														break;
												}
											}
											else if (data != firstColor) // Found something that is different so no good
												return false;
										}
									}
									// firstColor & 1 turns 0 or 255 into palette index 0 or 1.
									pColor = pImage.Palette.Entries[firstColor & 1];
									return true;
								}
						}
						return false;

					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						pImageData = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);

						ptr = (Byte*)pImageData.Scan0;
						// Palette indices are compared exactly, and pColorPlay is ignored, so two
						// indices holding the same palette colour still count as different.
						firstColor = *ptr;

						for (Int32 y = height - 1; y >= 0; y--)
						{
							ptr = ((Byte*)pImageData.Scan0) + y * pImageData.Stride;
							for (Int32 x = 0; x < width; x++)
							{
								if (firstColor != ptr[x])
									return false;
							}
						}
						pColor = pImage.Palette.Entries[firstColor];
						return true;

					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						pImageData = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
						ptr = (Byte*)pImageData.Scan0;
						// Bytes are stored blue, green, red, so firstColor holds red here. With
						// pColorPlay 2 and a first red of 200, a pixel with red 203 fails.
						firstColor = ptr[2];
						firstG = ptr[1];
						firstB = ptr[0];
						for (Int32 y = height - 1; y >= 0; y--)
						{
							ptr = ((Byte*)pImageData.Scan0) + y * pImageData.Stride;
							for (Int32 x = 0; x < width; x++)
							{
								Int32 index = x * 3;
								if (Math.Abs(firstB - ptr[index]) > pColorPlay || Math.Abs(firstG - ptr[index + 1]) > pColorPlay || Math.Abs(firstColor - ptr[index + 2]) > pColorPlay)
									return false;
							}
						}
						pColor = Color.FromArgb(firstColor, firstG, firstB);
						return true;

					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						pImageData = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
						ptr = (Byte*)pImageData.Scan0;
						// The alpha byte at offset 3 is never compared, and the returned colour is
						// built opaque from the first pixel's RGB.
						firstColor = ptr[2];
						firstG = ptr[1];
						firstB = ptr[0];
						for (Int32 y = height - 1; y >= 0; y--)
						{
							ptr = ((Byte*)pImageData.Scan0) + y * pImageData.Stride;
							for (Int32 x = 0; x < width; x++)
							{
								Int32 index = x * 4;
								if (Math.Abs(firstB - ptr[index]) > pColorPlay || Math.Abs(firstG - ptr[index + 1]) > pColorPlay || Math.Abs(firstColor - ptr[index + 2]) > pColorPlay)
									return false;
							}
						}
						pColor = Color.FromArgb(firstColor, firstG, firstB);
						return true;

					default:
						return false;
				}
			}
			finally
			{
				if (pImageData != null)
					pImage.UnlockBits(pImageData);
			}
		}
    }
}
