/*
 * Reduces a DrawImageTiny in place to 1 bit per pixel, by error diffusion or by a tiled 5×5
 * threshold pattern, or to an 8-bit palette index per pixel by error diffusion on each channel.
 * Each process method reads the source bytes, converts the pixel format, and writes the result
 * into the new buffer from the bottom row up. The diffusion paths share three-row float buffers
 * per channel: StoreErrorDiffusion spreads the error, GetErrorDiffusion reads it and
 * ShiftErrorDiffusion advances a row.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// This class converts the pixels of a DrawImageTiny to a black and white or an 8 bit color image
	/// by error diffusion or by a dot dither pattern.
	/// </summary>
	internal class ImageErrorDiffusion
	{
		/// <summary>
		/// The image that is read and rewritten in place; the process methods change its pixel
		/// format.
		/// </summary>
		private DrawImageTiny _pDrawImage;
		
		/// <summary>
		/// Image error diffusion arrays.
		/// </summary>
		private float[][] _vImageErrorDiffusion; // Gray / R Error diffusion

		/// <summary>
		/// Error diffusion arrays.
		/// </summary>
		private float[][] _vErrorDiffusion_G;    // G Error diffusion

		/// <summary>
		/// Error diffusion arrays.
		/// </summary>
		private float[][] _vErrorDiffusion_B;    // B Error diffusion


		public ImageErrorDiffusion(DrawImageTiny pDrawImage)
		{
			_pDrawImage = pDrawImage;
		}

		private void InitializeErrorDiffusion(bool bColorDiffusion)
		{
			// Each row has two guard cells on each side, so the ±2 column spread never leaves the
			// array at x = 0 or x = Width - 1; column x is stored at index x + 2.
			int nHeightOverFlow = _pDrawImage.Width + 4;
			_vImageErrorDiffusion = new float[3][];
			_vImageErrorDiffusion[0] = new float[nHeightOverFlow];
			_vImageErrorDiffusion[1] = new float[nHeightOverFlow];
			_vImageErrorDiffusion[2] = new float[nHeightOverFlow];

			if (bColorDiffusion)
			{
				_vErrorDiffusion_G = new float[3][];
				_vErrorDiffusion_G[0] = new float[nHeightOverFlow];
				_vErrorDiffusion_G[1] = new float[nHeightOverFlow];
				_vErrorDiffusion_G[2] = new float[nHeightOverFlow];

				_vErrorDiffusion_B = new float[3][];
				_vErrorDiffusion_B[0] = new float[nHeightOverFlow];
				_vErrorDiffusion_B[1] = new float[nHeightOverFlow];
				_vErrorDiffusion_B[2] = new float[nHeightOverFlow];
			}
		}

		private void StoreErrorDiffusion(float[][] pErrorDiff, int x, float fError)
		{
			x += 2;
			float[] vRow = pErrorDiff[0];
			float[] vRow1 = pErrorDiff[1];
			float[] vRow2 = pErrorDiff[2];

			// The weights are 7 and 5 on the current row, 3 5 7 5 3 on the next row and 1 3 5 3 1
			// on the row after. They sum to 12 + 23 + 13 = 48, so the whole error is passed on;
			// for example, an error of -48 gives -7 to the right neighbour.
			float fErrorLevelA = fError * 7 / 48.0f;
			float fErrorLevelB = fError * 5 / 48.0f;
			float fErrorLevelC = fError * 3 / 48.0f;
			float fErrorLevelD = fError * 1 / 48.0f;

			vRow[x + 1] += fErrorLevelA;
			vRow[x + 2] += fErrorLevelB;

			vRow1[x - 2] += fErrorLevelC;
			vRow1[x - 1] += fErrorLevelB;
			vRow1[x + 0] += fErrorLevelA;
			vRow1[x + 1] += fErrorLevelB;
			vRow1[x + 2] += fErrorLevelC;

			vRow2[x - 2] += fErrorLevelD;
			vRow2[x - 1] += fErrorLevelC;
			vRow2[x + 0] += fErrorLevelB;
			vRow2[x + 1] += fErrorLevelC;
			vRow2[x + 2] += fErrorLevelD;
		}

		private void ShiftErrorDiffusion(float[][] pErrorDiff)
		{
			// Rotates the rows instead of reallocating them: the next row becomes current, and the
			// old current row is cleared and becomes the farthest row.
			float[] vRow = pErrorDiff[0];
			float[] vRow1 = pErrorDiff[1];
			float[] vRow2 = pErrorDiff[2];

			pErrorDiff[0] = vRow1;
			pErrorDiff[1] = vRow2;

			Array.Clear(vRow, 0, vRow.Length);

			pErrorDiff[2] = vRow;
		}

		private float GetErrorDiffusion(float[][] pErrorDiff, int x)
		{
			return pErrorDiff[0][x + 2];
		}

		internal bool ProcessBlackAndWhiteErrorDiffusion()
		{
			if (_pDrawImage.IsBlackAndWhite())
				return true;

			if (!_pDrawImage.ConvertToGrayscale())
				return false;

			InitializeErrorDiffusion(false); // Gray Diffusion

			int nHeight = _pDrawImage.Height;
			int nWidth = _pDrawImage.Width;

			int nStride = _pDrawImage.Stride;
			int nStrideBuffer = nStride;

			float fPixel = 0.0f;

			// Lock bits of the grayscale buffer
			byte[] arrayBmpData = _pDrawImage.LockBitsByteArr();
			_pDrawImage.UnlockBitsByteArr();

			_pDrawImage.ConvertPixelFormat(nWidth, nHeight, PDFPixelFormat.Monochrome, true);
			nStride = _pDrawImage.Stride;
			byte[] arrayData = _pDrawImage.LockBitsByteArr();

			// Rows run from last to first, so the error stored for the next two rows lands on y -
			// 1 and y - 2, which are processed next.
			for (int y = nHeight - 1; y >= 0; y--)
			{
				int yp = (y * nStrideBuffer); // skips
				int yr = (y * nStride); // skip
				for (int x = 0; x < nWidth; x++)
				{
					fPixel = (float)arrayBmpData[yp + x] + GetErrorDiffusion(_vImageErrorDiffusion, x);

					// Threshould 1 bit
					if (fPixel > 128.0)
					{
						// A pixel over 128 sets its bit, most significant bit first (x = 10 sets 1
						// << 5 in byte 1), and passes on fPixel - 255, so a gray of 200 spreads
						// -55.
						arrayData[yr + (x >> 3)] |= (byte)(1 << (7 - (x % 8)));
						StoreErrorDiffusion(_vImageErrorDiffusion, x, fPixel - 255.0f);					
					}
					else
					{
						StoreErrorDiffusion(_vImageErrorDiffusion, x, fPixel);
					}
				}

				// Runs once per row, so that the next row reads only the error accumulated for it.
				ShiftErrorDiffusion(_vImageErrorDiffusion);
			}

			_pDrawImage.UnlockBitsByteArr();
			return true;
		}

		internal bool ProcessBlackAndWhiteDotDiffusion()
		{
			if (_pDrawImage.IsBlackAndWhite())
				return true;

			if (!_pDrawImage.ConvertToGrayscale())
				return false;

			int nHeight = _pDrawImage.Height;
			int nWidtth = _pDrawImage.Width;

			int nStride = _pDrawImage.Stride;
			int nStrideBuffer = nStride;

			// Process bit image Dither pattern
			byte[][] ditherPatternDark = new byte[][] { new byte[] { 167,  200, 230, 216, 181 }, new byte[] { 94,   72, 193, 242, 232 }, new byte[] { 36,   52, 222, 167, 200 }, new byte[] { 181,  126,  210, 94, 72 }, new byte[] { 232, 153,  111, 36,  52 } };
			
			// Apply pattern
				byte[] arrayBmpData = _pDrawImage.LockBitsByteArr();

			// Each gray pixel is compared with the pattern entry at [y % 5][x % 5] and becomes 255
			// when it is greater, otherwise 0.
			for (int y = nHeight - 1; y >= 0; y--)
			{
				int yp = (y * nStrideBuffer); // skips
				int yp1 = y % 5;
				for (int x = 0; x < nWidtth; x++)
				{
					arrayBmpData[yp + x] = (byte)(ditherPatternDark[yp1][x % 5] < arrayBmpData[yp + x] ? 255 : 0);
				}
			}

			// Keeps the thresholded gray bytes, because arrayBmpData is reassigned to the
			// monochrome buffer, which is read here using the gray stride nStrideBuffer.
			byte[] arrayBmpData12 = arrayBmpData;
			_pDrawImage.UnlockBitsByteArr();

			_pDrawImage.ConvertPixelFormat(nWidtth, nHeight, PDFPixelFormat.Monochrome, true);
			nStride = _pDrawImage.Stride;
			arrayBmpData = _pDrawImage.LockBitsByteArr();

			for (int y = nHeight - 1; y >= 0; y--)
			{
				int yp = (y * nStrideBuffer); // skips
				int yr = (y * nStride); // skip
				for (int x = 0; x < nWidtth; x++)
				{
					if (arrayBmpData12[yp + x] > 128)
						arrayBmpData[yr + (x >> 3)] |= (byte)(1 << (7 - (x % 8)));
				}
			}

			_pDrawImage.UnlockBitsByteArr();

			return true;
		}

		internal bool ProcessColorErrorDiffusion()
		{
			// Check if this is Already a Black And White Bitmap
			if (_pDrawImage.IsBlackAndWhite())
				return false;

			// Grayscale Bitmaps are not converted
			if (_pDrawImage.IsGrayScale())
				return false;

			//Check if Already a 8 Bit Color
			if (_pDrawImage.PDFPixelFormat == PDFPixelFormat.Color)
				return true;

			int nColorPixel = 0;

			InitializeErrorDiffusion(true); // Color Diffusion

			int nHeight = _pDrawImage.Height;
			int nWidtth = _pDrawImage.Width;

			byte[] arrayBmpData = _pDrawImage.LockBitsByteArr(PDFPixelFormat.Indexed_RGB);
			_pDrawImage.UnlockBitsByteArr();

			int nStrideBuffer = _pDrawImage.Stride;

			_pDrawImage.ConvertPixelFormat(nWidtth, nHeight, PDFPixelFormat.Color, true);
			_pDrawImage.Build8BitScalePalette();

			int nStride = _pDrawImage.Stride;
			byte[] arrayData = _pDrawImage.LockBitsByteArr();

			for (int y = nHeight - 1; y >= 0; y--)
			{
				int yp = (y * nStrideBuffer); // skips
				int yr = (y * nStride); // skip
				for (int x = 0; x < nWidtth; x++)
				{
					nColorPixel = yp + x * 4;
					// Reads 4 bytes per pixel and packs an index with R in bits 0–1 (4 levels), G
					// in bits 2–4 and B in bits 5–7 (8 levels each), giving 4 × 8 × 8 = 256
					// entries.
					arrayData[x + yr] = (byte)(GetErrorDiffusionColor_R(arrayBmpData[nColorPixel + 0], x) | GetErrorDiffusionColor_G(arrayBmpData[nColorPixel + 1], x) | GetErrorDiffusionColor_B(arrayBmpData[nColorPixel + 2], x));
				}

				ShiftErrorDiffusion(_vImageErrorDiffusion);
				ShiftErrorDiffusion(_vErrorDiffusion_G);
				ShiftErrorDiffusion(_vErrorDiffusion_B);
			}

			_pDrawImage.UnlockBitsByteArr();

			return true;
		}

		private int GetErrorDiffusionColor_R(byte vR, int x)
		{
			float fPixel = (float)vR + GetErrorDiffusion(_vImageErrorDiffusion, x);
			int nColor = 0;
			
			// Rounds to the nearest of four levels 85 apart: 130 gives (int)172.5 / 85 = 2, so
			// nColor is 170 and -40 is diffused.
			int nPnot = ((int)(fPixel + 255.0f / 6.0f) / (255 / 3));

			if (nPnot < 0)
			nPnot = 0;
			
			if (nPnot > 3)
			nPnot = 3;

			nColor = nPnot * (255 / 3);

			if (nColor < 0)
				nColor = 0;

			if (nColor >= 250) // light noise treshold
				nColor = 255;

			StoreErrorDiffusion(_vImageErrorDiffusion, x, fPixel - nColor);

			return nPnot; // * 1
		}

		private int GetErrorDiffusionColor_G(byte vG, int x)
		{
			float fPixel = (float)vG + GetErrorDiffusion(_vErrorDiffusion_G, x);
			int nColor = 0;

			// Integer division makes 255 / 14 = 18 and 255 / 7 = 36: 100 gives 118 / 36 = 3, so
			// nColor is 108 with error -8. Level 7 (252) is raised to 255 below.
			int nPnot = ((int)(fPixel + 255 / 14) / (255 / 7));

			if (nPnot < 0)
				nPnot = 0;
			if (nPnot > 7)
				nPnot = 7;

			nColor = nPnot * (255 / 7);

			if (nColor < 0)
				nColor = 0;

			if (nColor >= 250) // light noise treshold
				nColor = 255;

			StoreErrorDiffusion(_vErrorDiffusion_G, x, fPixel - nColor);

			return nPnot << 2; // * 4
		}

		private int GetErrorDiffusionColor_B(byte vB, int x)
		{
			float fPixel = (float)vB + GetErrorDiffusion(_vErrorDiffusion_B, x);
			int nColor = 0;

			int nPnot = ((int)(fPixel + 255 / 14) / (255 / 7));

			if (nPnot < 0)
				nPnot = 0;
			if (nPnot > 7)
				nPnot = 7;

			nColor = nPnot * (255 / 7);

			if (nColor < 0)
				nColor = 0;

			if (nColor >= 250) // light noise treshold
				nColor = 255;

			StoreErrorDiffusion(_vErrorDiffusion_B, x, fPixel - nColor);

			return nPnot << 5; // * 32
		}
	}
}
