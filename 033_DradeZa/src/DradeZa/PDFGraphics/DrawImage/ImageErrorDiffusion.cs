using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DradeZa.PDFGraphics.DrawImage
{
	/// <summary>
	/// Class implementing index-based error diffusion method of image
	/// rasterization from continuous color image.
	/// </summary>
	internal class ImageErrorDiffusion
	{
		#region Private fields

		/// <summary>
		/// Reference to owner DrawImageTiny class.
		/// </summary>
		private DrawImageTiny draw;

		/// <summary>
		/// Error buffer array for RasterizeDirect1Bpp and 
		/// Rasterize8Bpp. Layout in memory is [plane][x].
		/// </summary>
		private float[][] errorBuf;

		/// <summary>
		/// Error buffer for Rasterize8Bpp. Layout in 
		/// memory is [plane][x].
		/// </summary>
		private float[][] gErrorBuf;

		/// <summary>
		/// Error buffer for Rasterize8Bpp. Layout in 
		/// memory is [plane][x].
		/// </summary>
		private float[][] bErrorBuf;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of ErrorDiffusion class.
		/// </summary>
		/// <param name="pDrawImage">
		/// DrawImageTiny instance containing image bitmap filled with
		/// colors.
		/// </param>
		public ImageErrorDiffusion(DrawImageTiny pDrawImage)
		{
			draw = pDrawImage;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Allocates error buffer according to actual image
		/// dimensions. If pColored is set to true, allocates error
		/// buffer for color image.
		/// </summary>
		/// <param name="pColored">
		/// If set to true, allocates error buffer for color image.
		/// </param>
		private void AllocErrorBuf(bool pColored)
		{
			// Two extra columns on each side let DistributeError write at x-2..x+2 without bounds
			// checks, so every scan line is Width + 4 floats. Three lines hold the current row and
			// the next two rows.
			int bufferWidth = draw.Width + 4;
			errorBuf = new float[3][];
			errorBuf[0] = new float[bufferWidth];
			errorBuf[1] = new float[bufferWidth];
			errorBuf[2] = new float[bufferWidth];

			// Only Rasterize8Bpp asks for the colored buffers; red error then goes to errorBuf and
			// green and blue to their own buffers.
			if (pColored)
			{
				gErrorBuf = new float[3][];
				gErrorBuf[0] = new float[bufferWidth];
				gErrorBuf[1] = new float[bufferWidth];
				gErrorBuf[2] = new float[bufferWidth];

				bErrorBuf = new float[3][];
				bErrorBuf[0] = new float[bufferWidth];
				bErrorBuf[1] = new float[bufferWidth];
				bErrorBuf[2] = new float[bufferWidth];
			}
		}

		/// <summary>
		/// Distributes resultColor into neighbouring pixels in buffer.
		/// </summary>
		/// <param name="pBuffer">Buffer to distribute error to.</param>
		/// <param name="pX">x position in buffer.</param>
		/// <param name="pResultColor">
		/// Actual full value of counted error.
		/// </param>
		private void DistributeError(float[][] pBuffer, int pX, float pResultColor)
		{
			// Error buffer is defficient of 2 pixels on sides,
			// we move x to correspond to buffer correctly.
			pX += 2;

			// Define error buffers as separate references.
			float[] t0SL = pBuffer[0];
			float[] t1SL = pBuffer[1];
			float[] t2SL = pBuffer[2];

			// The weights add up to 48/48 (7+5 right, 3+5+7+5+3 below, 1+3+5+3+1 two below), so
			// the whole error is passed on. For example, an error of 48 gives 7, 5, 3 and 1.
			float d1 = pResultColor*7/48;
			float d2 = pResultColor*5/48;
			float d3 = pResultColor*3/48;
			float d4 = pResultColor*1/48;

			// Distribute resultColor into error buffers.
			// 1/48 * (7, 5) to the right pixels
			t0SL[pX + 1] += d1;
			t0SL[pX + 2] += d2;

			// 1/48 * (3, 5, 7, 5, 3) to the down pixel
			t1SL[pX - 2] += d3;
			t1SL[pX - 1] += d2;
			t1SL[pX]     += d1;
			t1SL[pX + 1] += d2;
			t1SL[pX + 2] += d3;

			// 1/48 * (1, 3, 5, 3, 1) to 2nd down pixel
			t2SL[pX - 2] += d4;
			t2SL[pX - 1] += d3;
			t2SL[pX]     += d2;
			t2SL[pX + 1] += d3;
			t2SL[pX + 2] += d4;
		}

		/// <summary>
		/// Rotates buffer lines around. Set bottom buffer zero.
		/// </summary>
		/// <param name="pBuffer">
		/// Error buffer in memory layout [plane][x]
		/// </param>
		private void RotateErrorLines(float[][] pBuffer)
		{
			// The row just used goes to the bottom and is cleared, so the two rows that already
			// hold error move up and the new bottom starts at zero.
			float[] firstSL = pBuffer[0];
			float[] secondSL = pBuffer[1];
			float[] thirdSL = pBuffer[2];

			pBuffer[0] = secondSL;
			pBuffer[1] = thirdSL;
			Array.Clear(firstSL, 0, firstSL.Length);
			pBuffer[2] = firstSL;
		}

		/// <summary>
		/// Collects value from error buffer at pX position.
		/// </summary>
		/// <param name="pBuffer">Error buffer to read value from.</param>
		/// <param name="pX">x position in buffer.</param>
		/// <returns>Value of error buffer at pX position.</returns>
		private float CollectError(float[][] pBuffer, int pX)
		{
			// Only the current row (plane 0) is read. The +2 is the same shift DistributeError
			// uses for the left margin.
			return pBuffer[0][pX + 2];
		}

		#endregion

		#region Public methods

		#region NonWhite 1 Bit direct rasterization

		/// <summary>
		/// 1bpp indexed mode: Convert draw.Bitmap that contains arbitrary 
		/// pixel format into Format1bppIndexed format.
		/// 
		/// Original data of image are loaded into buffer and its
		/// rounding error is counted and buffered in error buffers.
		/// When pixels in new image are set to 0 or 1, realized error is 
		/// counted and is buffered into error buffers.
		/// </summary>
		/// <returns>
		/// False if the image could not be converted to grayscale.
		/// </returns>
		internal bool RasterizeDirect1Bpp()
		{
			// Returns true here, so the caller treats bad data as nothing to do rather than as a
			// failed grayscale conversion.
			if (draw.WrongImageData())
				return true;

			// Convert image to grayscale.
			if (!draw.ConvertToGrayscale())
				return false;

			int x = 0;

			// Allocate error buffers for BlackWhite (direct) rasterization.
			AllocErrorBuf(false);

			// Offsets of rows
			int tipH = draw.Height;
			int tipW = draw.Width;
			int inStride = draw.Stride;

			float blackWhiteError = 0;

			// Collect data from originalBitmap.
			byte[] inIm = draw.LockBits();
			// The grayscale bytes stay in inIm after unlocking, because Create replaces the bitmap
			// and the new one has its own stride.
			draw.UnlockBits();
			draw.Create(tipW, tipH, PixelFormat.Format1bppIndexed, true);
			int outStride = draw.Stride;
			byte[] outIm = draw.LockBits();

			// Cycle that rotates realized error buffers
			for (int y = tipH - 1; y >= 0; y--)
			{
				// One row distribution
				int inRow = y * inStride;
				int outRow = y * outStride;
				x = 0;

				for (; x < tipW; x++)
				{
					// The input is one byte per pixel after ConvertToGrayscale, so x indexes the
					// row directly.
					blackWhiteError = (float)inIm[inRow + x] + 
						CollectError(errorBuf, x);

					// Above 128 the pixel becomes white (bit set, MSB first in each byte) and the
					// error is the value minus 255. It is negative when the pixel is set and
					// positive when left black. For example, 200 turns white with error -55, and
					// 100 stays black with error 100.
					if (blackWhiteError > 128)
					{
						outIm[outRow + (x >> 3)] |=
							(byte)(1 << (7 - x % 8));

						DistributeError(errorBuf, x, 
							blackWhiteError - 255);
					}
					else
					{
						DistributeError(errorBuf, x, blackWhiteError);
					}
				}

				// Rotation of error buffers after row-d.
				RotateErrorLines(errorBuf);
			}

			draw.UnlockBits();
			return true;
		}

		#endregion

		#region Artefact 1 Bit rasterization

		/// <summary>
		/// 1bpp indexed array bitmap mode: Convert source image to grayscale,
		/// map pixels into 2 color and pack them into Format1bppIndexed
		/// image. Input and output images have same physical size.
		/// </summary>
		/// <returns>
		/// False if the image could not be converted to grayscale.
		/// </returns>
		internal bool RasterizeArtefact1Bpp()
		{
			// Bad data counts as success here too, the same as in RasterizeDirect1Bpp.
			if (draw.WrongImageData())
				return true;

			// Convert image to grayscale.
			if (!draw.ConvertToGrayscale())
				return false;

			int tipH = draw.Height;
			int tipW = draw.Width;
			int tipS = draw.Stride;

			// 5x5 threshold matrix defined for 8bit bitmaps
			int[][] bayer = new int[][] 
			{
				new int[] {167, 200, 230, 216, 181},
				new int[] {94, 72, 193, 242, 232},
				new int[] {36, 52, 222, 167, 200},
				new int[] {181, 126, 210, 94, 72},
				new int[] {232, 153, 111, 36, 52}
			};

			// Collect data and process Artefact rasterization
			byte[] grayIm = draw.LockBits();
			int grayRow;
			int bayerRow;

			for (int y = tipH - 1; y >= 0; y--)
			{
				// Row offsets
				grayRow = y * tipS;
				// The 5x5 matrix repeats every 5 rows and columns, so rows and columns are taken
				// modulo 5.
				bayerRow = y % 5;

				for (int x = 0; x < tipW; x++)
				{
					// Gray values above the current matrix value become
					// white (255), the others black (0).
					grayIm[grayRow + x] =
					   (byte)(bayer[bayerRow][x % 5] < grayIm[grayRow + x] ? 255 : 0);
				}
			}

			// Thresholded data is kept and pixels are packed
			// to 1 bit Format.
			byte[] bayerIm = grayIm;

			// Cache tipS before we create new bitmap.
			int cacheTipS = tipS;
			// The old stride is kept in cacheTipS because the 1bpp bitmap Create makes has a
			// smaller stride, and bayerIm is still indexed by the old one.
			draw.UnlockBits();
			draw.Create(tipW, tipH, PixelFormat.Format1bppIndexed, true);
			tipS = draw.Stride;
			grayIm = draw.LockBits();

			for (int y = tipH - 1; y >= 0; y--)
			{
				int rowBayer = y * cacheTipS;
				int newRow = y * tipS;

				for (int x = 0; x < tipW; x++)
				{
					// Set 1 to white pixel in new image.
					// If 255 set 1
					// otherwise stays 0.
					if (bayerIm[rowBayer + x] > 128)
						grayIm[newRow + (x >> 3)] |= (byte)(1 << (7 - x % 8));
				}
			}

			draw.UnlockBits();
			return true;
		}

		#endregion

		#region 8 Bits rasterization

		/// <summary>
		/// 8bpp indexed mode: Convert draw.Bitmap that contains arbitrary 
		/// 3-band pixel format into 8bpp format with palette 
		/// containing color maps.
		/// 
		/// Original data of image are loaded into pixel buffers 
		/// and its rounding error is counted and distributed 
		/// in error buffers. When pixels in new image are being set to given 
		/// value (depends on color bitdepth in each plane), realized error is 
		/// counted and is distributed into error buffers.
		/// </summary>
		/// <returns>
		/// False in case of bad image data.
		/// </returns>
		internal bool Rasterize8Bpp()
		{
			if (draw.WrongImageData())
				return false;

			if (draw.WrongColorData())
				return false;

			// If the image is already 8bpp indexed, it is returned unchanged and the palette is
			// not rebuilt.
			if (draw.PixelFormat == PixelFormat.Format8bppIndexed)
				return true; // Already done

			int x = 0;

			AllocErrorBuf(true);

			int tipH = draw.Height;
			int tipW = draw.Width;
			int tipSTransparent = 0;

			// Collect data from original bitmap.
			byte[] original = draw.LockBits(PixelFormat.Format32bppArgb);
			// The ARGB copy is kept as a managed array, so the bitmap can be replaced right away.
			// draw.Stride is read before Create, so originalRow is the stride of the 32bpp data.
			draw.UnlockBits();

			// Offsets of rows
			int originalRow = draw.Stride;
			int inRow;
			int outRow;

			draw.Create(tipW, tipH, PixelFormat.Format8bppIndexed, true);
			// The palette has to follow the index layout built below: red in bits 0-1, green in
			// bits 2-4 and blue in bits 5-7.
			draw.Build8BitScalePalette();

			int tipS = draw.Stride;
			byte[] outIm = draw.LockBits();

			for (int y = tipH - 1; y >= 0; y--)
			{
				inRow = y * originalRow;
				outRow = y * tipS;
				x = 0;

				for (; x < tipW; x++)
				{
					// Each pixel takes 4 bytes. The channels are passed to Red, Green and Blue in
					// the order bytes 0, 1 and 2.
					tipSTransparent = inRow + (x * 4);

					outIm[x + outRow] = 
						(byte) (
						DistributeRedError(original[tipSTransparent], x)
						|  DistributeGreenError(original[tipSTransparent + 1], x)
						| DistributeBlueError(original[tipSTransparent + 2], x)
					    );
				}

				// Update error buffers - go to next row
				RotateErrorLines(errorBuf);
				// All three planes move on together so their error stays lined up with the same
				// output row.
				RotateErrorLines(gErrorBuf);
				RotateErrorLines(bErrorBuf);
			}

			draw.UnlockBits();
			return true;
		}

		/// <summary>
		/// Distribute red plane error to draw.Bitmap in Format8bppIndexed format.
		/// 4 entries per plane, 64 color combinations (linear RGB).
		/// (0 => 0, 1 => 85, 2 => 170, 3 => 255)
		/// Counts error and returns a combination of 2 bit.
		/// </summary>
		/// <param name="pOrigValue">
		/// One color value to distribute using error diffusion.
		/// </param>
		/// <param name="pX">x position in buffer.</param>
		private int DistributeRedError(byte pOrigValue, int pX)
		{
			float origValue = pOrigValue + CollectError(errorBuf, pX);
			int newValue = 0;
			// Adding 255/6 rounds to the nearest of 4 levels spaced 85 apart. The divisor is
			// integer 255/3 = 85. For example, 130 + 42.5 = 172 gives 172 / 85 = 2, which is level
			// 170.
			int indexed = (int)(origValue + (255.0/6)) / (255/3);

			if (indexed < 0) indexed = 0;
			if (indexed > 3) indexed = 3;

			newValue = indexed * 85;

			if (newValue < 0) newValue = 0;
			// Only level 3 reaches 255 (3 * 85). The error is measured against the level actually
			// produced.
			if (newValue >= 250) newValue = 255;

			// origileValue - newValue (discrete value to produce)
			DistributeError(errorBuf, pX, origValue - newValue);

			return (indexed << 0);
		}

		/// <summary>
		/// Distribute green plane error to draw.Bitmap in Format8bppIndexed
		/// format. 8 entries per plane, 64 color combinations 
		/// (linear RGB). (0 => 0, 1 => 36, 2 => 72, ..., 7 => 255).
		/// Counts error and returns a combination of 3 bit.
		/// </summary>
		/// <param name="pOrigValue">
		/// One color value to distribute using error diffusion.
		/// </param>
		/// <param name="pX">x position in buffer.</param>
		private int DistributeGreenError(byte pOrigValue, int pX)
		{
			float origValue = pOrigValue + CollectError(gErrorBuf, pX);
			int newValue = 0;

			// This rounds to the nearest multiple of 36 across 8 levels. For example, 100 + 18 =
			// 118 gives 118 / 36 = 3, which is level 108.
			int indexed = (int)(origValue + 18f) / 36;

			if (indexed < 0) indexed = 0;
			if (indexed > 7) indexed = 7;

			newValue = indexed * 36;

			if (newValue < 0) newValue = 0;
			// Level 7 is 7 * 36 = 252, which is raised to 255 so the top level is full white. The
			// error is then taken against 255.
			if (newValue >= 250) newValue = 255;

			// origValue - newValue (discrete value to produce)
			DistributeError(gErrorBuf, pX, origValue - newValue);

			// Green takes bits 2-4 of the palette index, just above red's two bits.
			return (indexed << 2);
		}

		/// <summary>
		/// Distribute blue plane error to draw.Bitmap in Format8bppIndexed
		/// format. 8 entries per plane, 64 color combinations (linear RGB).
		/// (0 => 0, 1 => 36, 2 => 72, ..., 7 => 255)
		/// Counts error and returns a combination of 3 bit.
		/// </summary>
		/// <param name="pOrigValue">
		/// One color value to distribute using error diffusion.
		/// </param>
		/// <param name="pX">x position in buffer.</param>
		private int DistributeBlueError(byte pOrigValue, int pX)
		{
			float origValue = pOrigValue + CollectError(bErrorBuf, pX);
			int newValue = 0;

			int indexed = (int)(origValue + 18f) / 36;

			if (indexed < 0) indexed = 0;
			if (indexed > 7) indexed = 7;

			newValue = indexed * 36;

			if (newValue < 0) newValue = 0;
			if (newValue >= 250) newValue = 255;

			// origValue - newValue (discrete value to produce)
			DistributeError(bErrorBuf, pX, origValue - newValue);

			// Blue takes bits 5-7. Together with red (2 bits) and green (3 bits) that makes 8
			// bits, or 256 entries.
			return (indexed << 5);
		}

		#endregion

		#endregion
	}
}
