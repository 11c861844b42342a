using System;
using System.Drawing.Imaging;
using System.Drawing;

namespace DradeZa.Util
{
	/// <summary>
	/// Image processing helper functions and extension methods.
	/// </summary>
	internal static class ImageUtil
	{
		/// <summary>
		/// Determines if the image has at least one transparent pixel or has a semi-transparent color in its palette.
		/// </summary>
		/// <param name="pImage">The image to search for transparency.</param>
		/// <returns>True if the image contains partial transparency.</returns>
		public static Boolean HasTransparency(Bitmap pImage)
		{
			if(null != pImage)
			{
				BitmapData vData = null;
				Color vColor;

				unsafe
				{
					try
					{
						switch(pImage.PixelFormat)
						{
							case PixelFormat.Format32bppArgb:
							{
								Int32 vWidth = pImage.Width;
								Int32 vHeight = pImage.Height;

								// Locking must happen inside the try block, so the finally block
								// can unlock whenever vData was assigned, including on early
								// returns.
								vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

								Byte* vPixel = (Byte*)vData.Scan0.ToPointer();

								// From here on vWidth counts bytes, not pixels. This matches the
								// 4-byte step of the inner loop.
								vWidth = vWidth * 4;

								// The image may not be upright, iterate in height dimension bottom to top.
								for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
								{
									// Need to set the scan pointer back to the start of the next row.
									// Data is not guaranteed to be contigous between rows.
									vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

									for(Int32 vCol = 0; vCol < vWidth; vCol += 4)
									{
										// In memory a 32bpp ARGB pixel is stored as blue, green,
										// red, alpha, so alpha is at offset 3 and red at offset 2.
										Byte vAlpha = *(vPixel + vCol + 3);	// Alpha channel is the fourth byte in every four.

										if(vAlpha < 0xFF)
										{
											// A single pixel with alpha below 255 is enough, so
											// the scan stops at the first one.
											return true;
										}
									}
								}

								return false;
							}

							// Indexed formats are judged only by their palette entries. No pixel
							// data is locked or read, so an unused translucent palette entry still
							// returns true.
							case PixelFormat.Format8bppIndexed:
							case PixelFormat.Format1bppIndexed:
							{
								if(null != pImage.Palette)
								{
									Color[] vPalette = pImage.Palette.Entries;

									for(Int32 vPaletteIndex = 0; vPaletteIndex < vPalette.Length; ++vPaletteIndex)
									{
										vColor = vPalette[vPaletteIndex];
										if(vColor.A < 0xFF)
										{
											return true;
										}
									}
								}

								return false;
							}

							// Any other pixel format reports no transparency, even if it has an
							// alpha channel.
							default:
								return false;
						}
					}
					finally
					{
						// Palette branches and unsupported formats never lock the bitmap, so vData
						// stays null there and no unlock happens.
						if(null != vData)
						{
							pImage.UnlockBits(vData);
						}
					}
				}
			}

			return false;
		}
		
		/// <summary>
		/// Determines if the image is completely covered with a single pixel color (ignores pixels in margin).
		/// </summary>
		/// <param name="pImage">The image to search for a solid color.</param>
		/// <param name="pColor">The solid color found in the image or <code>Color.White</code> if not solid.</param>
		/// <returns><code>True</code> if the image is solid color.</returns>
		public static Boolean IsSolidColor(Bitmap pImage, out Color pColor)
		{
			// pColor is White on every false return, including for null, small or unsupported
			// images.
			pColor = Color.White;

			if(null == pImage)
			{
				return false;
			}

			Int32 vWidth = pImage.Width;
			Int32 vHeight = pImage.Height;

			// Images narrower or shorter than 16 pixels are never treated as solid.
			if(vWidth < 16 || vHeight < 16)
			{
				return false;
			}

			BitmapData vData = null;

			unsafe
			{
				try
				{
					switch(pImage.PixelFormat)
					{
						case PixelFormat.Format8bppIndexed:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vPixelColor = *vPixel;

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									// The 8bpp check compares palette indices exactly. Two indices
									// mapping to the same colour count as different.
									if(vPixelColor != *(vPixel + vCol))
									{
										return false;
									}
								}
							}

							// The palette colour is returned with its alpha, unlike the RGB
							// formats, which always return an opaque colour.
							pColor = pImage.Palette.Entries[vPixelColor];

							return true;
						}
						
						case PixelFormat.Format32bppArgb:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							// The reference colour is the first pixel at Scan0, the start of the
							// first stored row. Every other pixel is compared against it.
							Byte  vRed   = *(vPixel + 2);
							Byte  vGreen = *(vPixel + 1);
							Byte  vBlue  = *(vPixel + 0);

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									// Only red, green and blue are compared. Pixels that differ
									// only in alpha still count as solid, and the returned colour
									// is always opaque.
									if(vRed   != *(vPixel + (vCol * 4 + 2)) || 
									   vGreen != *(vPixel + (vCol * 4 + 1)) || 
									   vBlue  != *(vPixel + (vCol * 4 + 0)))
									{
										return false;
									}
								}
							}

							pColor = Color.FromArgb(vRed, vGreen, vBlue);

							return true;
						}
						
						case PixelFormat.Format1bppIndexed:
						{
							// The row is vWidthPerRow bytes, rounded up to whole bytes. Example: a
							// width of 13 gives 1 full byte plus 1 partial byte.
							Int32 vByteWidth   = vWidth / 8;
							Int32 vByteDelta   = vWidth % 8 == 0 ? 0 : 1;
							Int32 vWidthPerRow = vByteWidth + vByteDelta;
							Int32 vEndColDelta = vWidth % 8;
							Byte  vAndMask;
							
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vPixelColor = *vPixel;

							// Only an all-zero or all-one first byte can start a solid 1bpp image.
							// Any mixed first byte returns false without scanning.
							switch(vPixelColor)
							{
								case 0x00:
								case 0xFF:
								{
									// Pad extra unused pixels in the last byte of the row.
									vAndMask = 0x00;
						
									if(vEndColDelta > 0)
									{
										switch(vPixelColor)
										{
											case 0x00:
												// Pixels are packed most significant bit first, so
												// only the high vEndColDelta bits of the last byte
												// are real pixels. Example: a width of 13 gives
												// vEndColDelta 5 and a mask of ~0x07 = 0xF8, so the
												// three padding bits are ignored.
												vAndMask = (Byte)(~(((1<<(8-vEndColDelta))-1)) & 0xFF); // Invert right bits starting from LSB
												break;
											case 0xFF:
												// For a white row the mask covers the padding bits
												// instead. OR-ing them to 1 lets a fully set row
												// compare equal to 0xFF. Example: a width of 13
												// gives 0x07.
												vAndMask = (Byte)(((1<<(8-vEndColDelta))-1));          // Set right bits starting from LSB
												break;
										}
									}

									// The image may not be upright, iterate in height dimension bottom to top.
									for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
									{
										// Need to set the scan pointer back to the start of the next row.
										// Data is not guaranteed to be contigous between rows.
										vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

										for(Int32 vCol = 0; vCol < vWidthPerRow; ++vCol)
										{
											Byte vPixelByte = *(vPixel + vCol);

											if(vEndColDelta > 0 && vCol == vWidthPerRow - 1)
											{
												switch(vPixelColor)
												{
													case 0x00:
														if((vPixelByte & vAndMask) != 0x00)
														{
															return false;
														}
														break;
													case 0xFF:
														if((vPixelByte | vAndMask) != 0xFF)
														{
															return false;
														}
														break;
												}
											}
											else
											{
												if(vPixelByte != vPixelColor)
												{
													return false;
												}
											}
										}
									}
						
									// Masking with 0x01 turns the byte 0x00 or 0xFF into palette
									// index 0 or 1.
									pColor = pImage.Palette.Entries[vPixelColor & 0x01];

									return true;
								}
							}

							return false;
						}
						
						case PixelFormat.Format24bppRgb:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vRed   = *(vPixel + 2);
							Byte  vGreen = *(vPixel + 1);
							Byte  vBlue  = *(vPixel + 0);

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									// 24bpp pixels are stored as blue, green, red with no alpha
									// byte, hence the 3-byte step.
									if(vBlue  != *(vPixel + (vCol * 3 + 0)) || 
									   vGreen != *(vPixel + (vCol * 3 + 1)) || 
									   vRed   != *(vPixel + (vCol * 3 + 2)))
									{
										return false;
									}
								}
							}

							pColor = Color.FromArgb(vRed, vGreen, vBlue);

							return true;
						}

						// Formats without a branch, such as 4bpp indexed or 16bpp, are never
						// reported as solid.
						default:
							return false;
					}
				}
				finally
				{
					if(null != vData)
					{
						pImage.UnlockBits(vData);
					}
				}
			} // unsafe		
		}
		
		/// <summary>
		/// Determines if the image is completely covered with a single pixel color (ignores pixels in margin).
		/// </summary>
		/// <param name="pImage">The image to search for a solid color.</param>
		/// <param name="pColor">The solid color found in the image or <code>Color.White</code> if not solid.</param>
		/// <param name="pColorPlay">The number between 0 and 255 representing amount of play in color comparison.</param>
		/// <param name="pSizeLimit">If True, do not evaluate image that is too small.</param>
		/// <returns><code>True</code> if the image is solid color.</returns>
		public static Boolean IsSolidColor(Bitmap pImage, out Color pColor, Int32 pColorPlay, Boolean pSizeLimit)
		{
			pColor = Color.White;

			if(null == pImage)
			{
				return false;
			}

			Int32 vWidth = pImage.Width;
			Int32 vHeight = pImage.Height;

			if(pSizeLimit)
			{
				// This overload uses a smaller limit of 8 pixels, and only when pSizeLimit is set.
				// Without it, even a 1x1 image can be reported as solid.
				if(vWidth < 8 || vHeight < 8)
				{
					return false;
				}
			}

			BitmapData vData = null;

			unsafe
			{
				try
				{
					switch(pImage.PixelFormat)
					{
						// The indexed branches ignore pColorPlay. Only the 24bpp and 32bpp
						// branches use the tolerance.
						case PixelFormat.Format8bppIndexed:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vPixelColor = *vPixel;

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									if(vPixelColor != *(vPixel + vCol))
									{
										return false;
									}
								}
							}

							pColor = pImage.Palette.Entries[vPixelColor];

							return true;
						}
						
						case PixelFormat.Format32bppArgb:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vRed   = *(vPixel + 2);
							Byte  vGreen = *(vPixel + 1);
							Byte  vBlue  = *(vPixel + 0);

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									Int32 vPixelIndex = vCol * 4;

									// The byte operands widen to Int32 before subtracting, so the
									// difference lies in -255..255 and cannot wrap. A pColorPlay
									// of 0 requires an exact match, and a negative value makes
									// every image fail. Example: a reference blue of 200 with a
									// tolerance of 10 accepts pixel blues from 190 to 210.
									if(Math.Abs(vBlue  - *(vPixel + vPixelIndex + 0)) > pColorPlay || 
									   Math.Abs(vGreen - *(vPixel + vPixelIndex + 1)) > pColorPlay || 
									   Math.Abs(vRed   - *(vPixel + vPixelIndex + 2)) > pColorPlay)
									{
										return false;
									}
								}
							}

							pColor = Color.FromArgb(vRed, vGreen, vBlue);

							return true;
						}
						
						case PixelFormat.Format1bppIndexed:
						{
							Int32 vByteWidth   = vWidth / 8;
							Int32 vByteDelta   = vWidth % 8 == 0 ? 0 : 1;
							Int32 vWidthPerRow = vByteWidth + vByteDelta;
							Int32 vEndColDelta = vWidth % 8;
							Byte  vAndMask;
							
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vPixelColor = (Byte)((*vPixel & 0x80) != 0 ? 0xFF : 0x00);

							switch(vPixelColor)
							{
								case 0x00:
								case 0xFF:
								{
									// Pad extra unused pixels in the last byte of the row.
									vAndMask = 0x00;
						
									if(vEndColDelta > 0)
									{
										switch(vPixelColor)
										{
											case 0x00:
												vAndMask = (Byte)(~(((1<<(8-vEndColDelta))-1)) & 0xFF); // Invert right bits starting from LSB
												break;
											case 0xFF:
												vAndMask = (Byte)(((1<<(8-vEndColDelta))-1));          // Set right bits starting from LSB
												break;
										}
									}

									// The image may not be upright, iterate in height dimension bottom to top.
									for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
									{
										// Need to set the scan pointer back to the start of the next row.
										// Data is not guaranteed to be contigous between rows.
										vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

										for(Int32 vCol = 0; vCol < vWidthPerRow; ++vCol)
										{
											Byte vPixelByte = *(vPixel + vCol);

											if(vEndColDelta > 0 && vCol == vWidthPerRow - 1)
											{
												switch(vPixelColor)
												{
													case 0x00:
														if((vPixelByte & vAndMask) != 0x00)
														{
															return false;
														}
														break;
													case 0xFF:
														if((vPixelByte | vAndMask) != 0xFF)
														{
															return false;
														}
														break;
												}
											}
											else
											{
												if(vPixelByte != vPixelColor)
												{
													return false;
												}
											}
										}
									}
						
									pColor = pImage.Palette.Entries[vPixelColor & 0x01];

									return true;
								}
							}

							return false;
						}
						
						case PixelFormat.Format24bppRgb:
						{
							vData = pImage.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

							Byte* vPixel = (Byte*)vData.Scan0.ToPointer();
							Byte  vRed   = *(vPixel + 2);
							Byte  vGreen = *(vPixel + 1);
							Byte  vBlue  = *(vPixel + 0);

							// The image may not be upright, iterate in height dimension bottom to top.
							for(Int32 vRow = vHeight - 1; vRow >= 0; --vRow)
							{
								// Need to set the scan pointer back to the start of the next row.
								// Data is not guaranteed to be contigous between rows.
								vPixel = (Byte*)vData.Scan0 + (vData.Stride * vRow);

								for(Int32 vCol = 0; vCol < vWidth; ++vCol)
								{
									Int32 vPixelIndex = vCol * 3;

									if(Math.Abs(vBlue  - *(vPixel + vPixelIndex + 0)) > pColorPlay || 
									   Math.Abs(vGreen - *(vPixel + vPixelIndex + 1)) > pColorPlay || 
									   Math.Abs(vRed   - *(vPixel + vPixelIndex + 2)) > pColorPlay)
									{
										return false;
									}
								}
							}

							pColor = Color.FromArgb(vRed, vGreen, vBlue);

							return true;
						}

						default:
							return false;
					}
				}
				finally
				{
					if(null != vData)
					{
						pImage.UnlockBits(vData);
					}
				}
			} // unsafe
		}
	}
}
