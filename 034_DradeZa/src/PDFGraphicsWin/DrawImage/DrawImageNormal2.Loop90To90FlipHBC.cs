/*
 * Seven area-weighted resamplers copy the source raster in m_oData (m_iWidth by m_iHeight,
 * m_iStride bytes per row) into a locked 32-bit destination turned by 90 degrees: each destination
 * row walks along source columns and each destination column walks along source rows. Every method
 * first builds, for each destination column, a vertical span of source rows with fractional
 * weights for its first and last row. Then, for each destination row, it works out a horizontal
 * span ip..jp with edge weights in mul_pi, sums each covered sample times its row and column
 * weights, and divides by the box area. The Loop90 variants fill the span tables backwards and the
 * Loop90Flip variants fill them forwards. A ColorType chosen up front decides whether a pixel is
 * written directly or merged into the existing destination pixel through
 * APDFGraphics.ProcessColor, with or without a soft-mask byte.
 */
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		#region protected unsafe void Loop90_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 8-bit data.

		protected unsafe void Loop90_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// The mask stays null when the image's own flags are MaskType.SMask; otherwise it is
			// the graphics state's SMaskData, which is read later at bWidth + x for each
			// destination pixel.
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			// Simple writes opaque pixels directly, Mid blends through ProcessColor, and Full also
			// passes a mask byte; because a non-null mask is tested first, it outranks opacity,
			// blend mode and the image's transparency flags.
			ColorType colorType = ColorType.Simple;
			if (transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags > 0x0)
			{
				colorType = ColorType.Mid;
			}

			// Scales below 1 are raised to 1, so a destination pixel always covers at least one
			// whole source sample on each axis, and spans advance by the clamped step.
			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			// The reciprocal of the box area normalises the weighted sums: for an xScale of 2 and
			// a yScale of 1.5 it is 1/3.
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x, y, j;
			// These tables hold one entry per destination column: the first and last source row of
			// its span and the partial weights of those two rows.
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip, jp, k, l;
			float px, jStart, jEnd;
			float mpj, mpi, rvx;
			// Both weight tables have one spare slot so that an end weight can be stored at index
			// m_iHeight or m_iWidth before the end index is clamped to the last real row or
			// column.
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r, scanLineInterrupt_g, scanLineInterrupt_b, scanLineInterrupt_a;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;
			// BuildTempPalette already receives fillOpacity and pDimValue, and the Full branch
			// below passes -1 to ProcessColor as its last argument instead of pDimValue.
			int[] tmp = this.BuildTempPalette(fillOpacity, pDimValue);
			int[] g_MaskR_Card = new int[256];
			int[] g_MaskG_Card = new int[256];
			int[] g_MaskB_Card = new int[256];
			int[] g_MaskA_Card = new int[256];
			int _c;

			// Each channel stays in its own bit position instead of being shifted down, so
			// weighted sums can be scaled and masked back into place; red 0x80 is stored as
			// 0x00800000. Entries beyond tmp.Length stay zero.
			for (y = 0; y < tmp.Length; y++)
			{
				_c = tmp[y];
				g_MaskB_Card[y] = (_c) & 0x000000ff;
				g_MaskG_Card[y] = (_c) & 0x0000ff00;
				g_MaskR_Card[y] = (_c) & 0x00ff0000;
				g_MaskA_Card[y] = (_c) & unchecked((int)0xff000000);
			}

			#region Initialize weight matrices

			// Every weight starts at 1.0, and the edge entries of each span are overwritten just
			// before that span is summed.
			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// The first span starts at -offsetY * yScale, and each span is yScaleClamped rows
			// long. The start must not be negative, because j indexes mul_pj and the source rows
			// directly.
			jStart = -offsetY * yScale;

			// ip counts down from width, so spans are stored from the last destination column
			// backwards. With width 3, yScaleClamped 1 and offsetY 0, column 2 gets row 0 (row 1
			// has weight 0) and column 0 gets row 2.
			ip = width;

			for (i = 0; i < width; i++)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				// The top weight is the covered part of the first row: a jStart of 2.25 gives j =
				// 2 and a weight of 0.75.
				mpj = 1 - (jStart - j);

				upLeftP[--ip] = mpj;
				// When the span reaches or passes the last source row, its end row is clamped to
				// m_iHeight - 1 and given full weight 1.0.
				if (l >= this.m_iHeight)
				{
					downLeftP[ip] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					// The bottom weight is the covered part of the end row: a jEnd of 3.75 gives l
					// = 3 and a weight of 0.75.
					downLeftP[ip] = jEnd - l;
				}

				upP[ip] = j;
				downP[ip] = l;
				jStart = jEnd;
			}

			#endregion

			// px is the horizontal source position. It starts at offsetX and advances by
			// xScaleClamped for each destination row, which makes destination rows step along
			// source columns.
			px = offsetX;

			for (y = 0; y < height; y++)
			{
				// bWidth is the index, in the background-sized soft mask, of this destination
				// row's first pixel: the background row pBmpRect.Y + y times backgroundWidth, plus
				// pBmpRect.X.
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				// Destination rows are found through the BitmapData stride and are written as
				// 32-bit pixels.
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				// Column edge weights: with px at 2.25 and a step of 1.5, rvx is 3.75, the span
				// covers columns 2..3, and both edge weights are 0.75. If ip equals jp, the second
				// assignment overwrites the first.
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				// jp is clamped only after its weight has been stored, which is why mul_pi needs
				// m_iWidth + 1 slots.
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;

				for (x = 0; x < width; x++)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;
					scanLineInterrupt_a = 0;

					j = upP[x];
					// k is the byte offset of source row j, and it moves forward one source stride
					// for each row of the span.
					k = j * this.m_iStride;
					l = downP[x];

					// The row edge weights go into the shared mul_pj table for this column; when
					// the span is a single row, the bottom weight overwrites the top one.
					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					for (; j <= l; j++)
					{
						for (i = ip; i <= jp; i++)
						{
							// A sample's weight is the product of its column coverage and its row
							// coverage.
							mpj = mul_pi[i] * mul_pj[j];

							// The source byte is a palette index, and the masked tables supply its
							// channels already in position.
							scanLineInterrupt_r += g_MaskR_Card[sourceBits[k + i]] * mpj;
							scanLineInterrupt_g += g_MaskG_Card[sourceBits[k + i]] * mpj;
							scanLineInterrupt_b += g_MaskB_Card[sourceBits[k + i]] * mpj;


							// Alpha is summed only when colorType is greater than zero; the Simple
							// branch writes a fixed opaque alpha and never reads this sum.
							if (colorType > 0)
							{
								scanLineInterrupt_a += g_MaskA_Card[sourceBits[k + i]] * mpj;
							}
						}

						k += this.m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// After scaling by the inverse area, each sum is masked back to its
							// own channel bits. For example, 0x00800000 and 0x00400000 at weight
							// 0.5 each give red 0x60, and any spill into lower bits is cut off by
							// the mask.
							bmpPtr[x] = unchecked((int)0xff000000)
									| ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
									| ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
									| ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff);
							break;
						case ColorType.Mid:
							// Mid merges the averaged colour, with the averaged palette alpha,
							// into the existing destination pixel through ProcessColor with the
							// current blend mode.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], (int)(scanLineInterrupt_a * yyScaleClamped) & unchecked((int)0xff000000)
																		 | ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
																		 | ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
																		 | ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff), blendMode);

							break;
						case ColorType.Full:
							// Full also gives ProcessColor the soft-mask byte at bWidth + x, or
							// 0xff when there is no mask, and passes -1 as the last argument.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, (int)(scanLineInterrupt_a * yyScaleClamped) & unchecked((int)0xff000000)
																									 | ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
																									 | ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
																									 | ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff), blendMode, -1);
							break;
					}

				}
			}
		}

		#endregion


		#region protected unsafe void Loop90_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 24-bit data.

		protected unsafe void Loop90_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			int fillOpacity = pPDFGraphics.FillOpacity;
			// The mask is chosen the same way as in Loop90_8Bit_HBC: it is null for MaskType.SMask
			// images and otherwise taken from SMaskData.
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			ColorType colorType = ColorType.Simple;
			// At this depth, a pDimValue other than -1 also selects Full, which is the only branch
			// that passes pDimValue on to ProcessColor.
			if (pDimValue != -1 || transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags > 0x0)
			{
				colorType = ColorType.Mid;
			}

			// The shift has to come after the ColorType tests, because they compare the unshifted
			// 0..255 value. From here on it is the alpha byte of every output pixel: 255 becomes
			// 0xFF000000.
			fillOpacity <<= 24;

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r;
			float scanLineInterrupt_g;
			float scanLineInterrupt_b;
			int ix3;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// The span tables are built exactly as in the 8-bit method, backwards from the last
			// destination column.
			jStart = -offsetY * yScale;

			ip = width;

			for (i = 0; i < width; i++)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[--ip] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[ip] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[ip] = jEnd - l;
				}

				upP[ip] = j;
				downP[ip] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; y++)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; x++)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;
					j = upP[x];
					k = j * this.m_iStride;
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					for (; j <= l; j++)
					{
						for (i = ip; i <= jp; i++)
						{
							mpi = mul_pi[i] * mul_pj[j];
							// ix3 is the byte offset of a three-byte sample: the row offset plus
							// three bytes per column.
							ix3 = k + i * 3;

							// Source byte 0 feeds the r sum, which is packed into the lowest
							// output byte, while byte 2 ends up in bits 16..23.
							scanLineInterrupt_r += sourceBits[ix3 /*+0*/] * mpi;
							scanLineInterrupt_g += sourceBits[ix3 + 1] * mpi;
							scanLineInterrupt_b += sourceBits[ix3 + 2] * mpi;
						}

						k += this.m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// The packing ((b * 256 | g) * 256 | r) puts b in bits 16..23, g in
							// bits 8..15 and r in bits 0..7 without masking, so each scaled sum is
							// expected to stay within 0..255.
							bmpPtr[x] = fillOpacity | ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped);
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], fillOpacity | ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped), blendMode);

							break;
						case ColorType.Full:
							// Full passes the mask byte (0xff without a mask) and pDimValue to
							// ProcessColor, and it is also taken when there is no mask but
							// pDimValue is not -1.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, fillOpacity | ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		#endregion

		#region protected unsafe void Loop90_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 32-bit data.

		protected unsafe void Loop90_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			ColorType colorType = ColorType.Simple;
			// Mid is chosen here from fill opacity and blend mode only; fillOpacity stays
			// unshifted because it is combined with the per-pixel alpha below.
			if (pDimValue != -1 || transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r;
			float scanLineInterrupt_g;
			float scanLineInterrupt_b;
			float scanLineInterrupt_a;
			int ix4;
			int currAlpha;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			jStart = -offsetY * yScale;

			ip = width;

			for (i = 0; i < width; i++)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[--ip] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[ip] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[ip] = jEnd - l;
				}

				upP[ip] = j;
				downP[ip] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; y++)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; x++)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;
					scanLineInterrupt_a = 0;
					j = upP[x];
					k = j * this.m_iStride;
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					for (; j <= l; j++)
					{
						for (i = ip; i <= jp; i++)
						{
							mpi = mul_pi[i] * mul_pj[j];
							// Each sample is four bytes; bytes 0..2 are summed as colour and byte
							// 3 as alpha.
							ix4 = k + i * 4;

							scanLineInterrupt_r += sourceBits[ix4 /*+0*/] * mpi;
							scanLineInterrupt_g += sourceBits[ix4 + 1] * mpi;
							scanLineInterrupt_b += sourceBits[ix4 + 2] * mpi;
							scanLineInterrupt_a += sourceBits[ix4 + 3] * mpi;
						}

						k += this.m_iStride;
					}

					// A fill opacity of 0 skips the pixel entirely and leaves the destination
					// value as it was.
					if (fillOpacity == 0)
					{
						continue;
					}

					if (fillOpacity == 255)
					{
						// currAlpha keeps the rounded average alpha in bits 8..15, so the two
						// later * 256 steps move it to bits 24..31; the + 0.5 rounds instead of
						// truncating.
						currAlpha = (byte)(scanLineInterrupt_a * yyScaleClamped + 0.5f) * 256;
					}
					else
					{
						// With partial opacity, a fully transparent average is skipped, a fully
						// opaque one takes the fill opacity, and anything else is scaled as alpha
						// * opacity / 256. Alpha 128 with opacity 128 gives 0x4000, which is an
						// output alpha of 64.
						currAlpha = (byte)(scanLineInterrupt_a * yyScaleClamped + 0.5f);

						if (currAlpha == 0)
						{
							continue;
						}

						if (currAlpha == 255)
						{
							currAlpha = fillOpacity * 256;
						}
						else
						{
							currAlpha = currAlpha * fillOpacity & 0xff00;
						}
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// Simple writes directly only when the combined alpha is 0xff00,
							// meaning fully opaque; any lower alpha still goes through
							// ProcessColor.
							if (currAlpha == 0xff00)
							{
								bmpPtr[x] = unchecked((int)0xff000000) | ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped);
							}
							else
							{
								bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], ((currAlpha | (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped), blendMode);
							}
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], ((currAlpha | (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped), blendMode);
							break;
						case ColorType.Full:
							// Full combines the mask byte (0xff without a mask) with pDimValue, as
							// in the 24-bit path.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], (transparencyMask != null) ? transparencyMask[bWidth + x] : (byte)0xff, ((currAlpha | (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_g * yyScaleClamped)) * 256 | (int)(scanLineInterrupt_r * yyScaleClamped), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		#endregion


		#region protected unsafe void Loop90Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle monochrome data.

		protected unsafe void Loop90Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			// In the monochrome path only a non-null mask selects Full, and pDimValue is not used.
			ColorType colorType = ColorType.Simple;
			if (transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags > 0x0)
			{
				colorType = ColorType.Mid;
			}

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			// This factor scales the covered weight to an index from 0 to 100 into
			// m_oAlaisPalette: with both scales at 1, a box whose samples are all set gives 100,
			// and one whose set samples cover half the box gives 50.
			float oneHundref = 100.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[this.m_iHeight + 1];
			float[] mul_pi = new float[this.m_iWidth + 1];
			float scanLineInterrupt;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// Flip variants start at +offsetY * yScale and fill the span tables forwards, so
			// destination column 0 reads the first span. This mirrors Loop90_8Bit_HBC, where
			// column 0 reads the last span.
			jStart = offsetY * yScale;

			for (i = 0; i < width; ++i)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[i] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[i] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[i] = jEnd - l;
				}

				upP[i] = j;
				downP[i] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; ++y)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; ++x)
				{
					j = upP[x];
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					k = j * this.m_iStride;
					scanLineInterrupt = 0;

					for (; j <= l; ++j)
					{
						for (i = ip; i <= jp; ++i)
						{
							// Bits are packed most significant first: column 10 is in byte 1, bit
							// 5, because ~10 & 7 is 5.
							if ((sourceBits[k + (i >> 3)] & (1 << (~i & 0x07))) > 0)
							{
								// Only set bits add their weight, so the sum is the covered area
								// of set samples inside the box.
								scanLineInterrupt += mul_pi[i] * mul_pj[j];
							}
						}

						k += this.m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// The scaled coverage picks an entry of m_oAlaisPalette, which Simple
							// writes as is and the other branches merge through ProcessColor.
							bmpPtr[x] = this.m_oAlaisPalette[(int)(scanLineInterrupt * oneHundref)];
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], this.m_oAlaisPalette[(int)(scanLineInterrupt * oneHundref)], blendMode);
							break;
						case ColorType.Full:
							// Full passes the mask byte, or 0xff without a mask, and -1 as the
							// last argument.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, this.m_oAlaisPalette[(int)(scanLineInterrupt * oneHundref)], blendMode, -1);
							break;
					}
				}
			}
		}

		#endregion


		#region protected unsafe void Loop90Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 8-bit data.

		protected unsafe void Loop90Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			ColorType colorType = ColorType.Simple;
			if (transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags > 0x0)
			{
				colorType = ColorType.Mid;
			}

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);
			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r;
			float scanLineInterrupt_g;
			float scanLineInterrupt_b;
			float scanLineInterrupt_a;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;
			// The palette gets fillOpacity and pDimValue here just as in Loop90_8Bit_HBC, and it
			// is split into in-place channel tables the same way.
			int[] tmp = this.BuildTempPalette(fillOpacity, pDimValue);
			int[] g_MaskR_Card = new int[256];
			int[] g_MaskG_Card = new int[256];
			int[] g_MaskB_Card = new int[256];
			int[] g_MaskA_Card = new int[256];
			int _c;

			for (y = 0; y < tmp.Length; y++)
			{
				_c = tmp[y];
				g_MaskB_Card[y] = (_c) & 0x000000ff;
				g_MaskG_Card[y] = (_c) & 0x0000ff00;
				g_MaskR_Card[y] = (_c) & 0x00ff0000;
				g_MaskA_Card[y] = (_c) & unchecked((int)0xff000000);
			}

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// The span tables are filled forwards from +offsetY * yScale, so destination column x
			// reads span x.
			jStart = offsetY * yScale;

			for (i = 0; i < width; ++i)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[i] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[i] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[i] = jEnd - l;
				}

				upP[i] = j;
				downP[i] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; ++y)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; ++x)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;
					scanLineInterrupt_a = 0;

					j = upP[x];
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					// The summing loop matches Loop90_8Bit_HBC; only the order of the span tables
					// differs.
					k = j * this.m_iStride;
					for (; j <= l; ++j)
					{
						for (i = ip; i <= jp; ++i)
						{
							mpj = mul_pi[i] * mul_pj[j];

							scanLineInterrupt_r += g_MaskR_Card[sourceBits[k + i]] * mpj;
							scanLineInterrupt_g += g_MaskG_Card[sourceBits[k + i]] * mpj;
							scanLineInterrupt_b += g_MaskB_Card[sourceBits[k + i]] * mpj;

							// The alpha sum is skipped in the Simple case, which writes 0xff000000
							// as alpha.
							if (colorType > 0)
							{
								scanLineInterrupt_a += g_MaskA_Card[sourceBits[k + i]] * mpj;
							}
						}

						k += this.m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							bmpPtr[x] = unchecked((int)0xff000000)
									| ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
									| ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
									| ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff);
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], (int)(scanLineInterrupt_a * yyScaleClamped) & unchecked((int)0xff000000)
																			 | ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
																			 | ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
																			 | ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff), blendMode);

							break;
						case ColorType.Full:
							// Full passes the mask byte (0xff without a mask) and -1, just as in
							// the non-flipped 8-bit method.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, (int)(scanLineInterrupt_a * yyScaleClamped) & unchecked((int)0xff000000)
																									 | ((int)(scanLineInterrupt_r * yyScaleClamped) & 0x00ff0000)
																									 | ((int)(scanLineInterrupt_g * yyScaleClamped) & 0x0000ff00)
																									 | ((int)(scanLineInterrupt_b * yyScaleClamped) & 0x000000ff), blendMode, -1);
							break;
					}
				}
			}
		}

		#endregion


		#region protected unsafe void Loop90Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 24-bit data.

		protected unsafe void Loop90Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags > 0x0)
			{
				colorType = ColorType.Mid;
			}

			// The shift comes after the ColorType tests for the same reason as in
			// Loop90_24Bit_HBC: those tests need the raw 0..255 opacity.
			fillOpacity <<= 24;

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r;
			float scanLineInterrupt_g;
			float scanLineInterrupt_b;
			int ix3;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// The forward span fill starts at +offsetY * yScale; with yScaleClamped 2 and offsetY
			// 1, column 0 covers rows 2..4 and column 1 covers rows 4..6, where each end row has
			// weight 0 unless it is clamped to the last row.
			jStart = offsetY * yScale;

			for (i = 0; i < width; ++i)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[i] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[i] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[i] = jEnd - l;
				}

				upP[i] = j;
				downP[i] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; ++y)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; ++x)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;

					j = upP[x];
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					k = j * this.m_iStride;
					for (; j <= l; ++j)
					{
						for (i = ip; i <= jp; ++i)
						{
							mpi = mul_pi[i] * mul_pj[j];
							// Three bytes per sample, with byte 0 summed into r.
							ix3 = k + i * 3;

							scanLineInterrupt_r += sourceBits[ix3 /*+0*/] * mpi;
							scanLineInterrupt_g += sourceBits[ix3 + 1] * mpi;
							scanLineInterrupt_b += sourceBits[ix3 + 2] * mpi;
						}

						k += this.m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// The channel packing matches the 24-bit method: b goes in bits
							// 16..23, g in bits 8..15, r in bits 0..7, and the shifted fill
							// opacity goes on top.
							bmpPtr[x] = fillOpacity
									| ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 |
										(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
										(int)(scanLineInterrupt_r * yyScaleClamped);
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], fillOpacity
																		| ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 |
																		(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
																		(int)(scanLineInterrupt_r * yyScaleClamped), blendMode);

							break;
						case ColorType.Full:
							// Full passes pDimValue through to ProcessColor and uses 0xff as the
							// mask byte when SMaskData is absent.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, fillOpacity
																					| ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 |
																					(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
																					(int)(scanLineInterrupt_r * yyScaleClamped), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		#endregion

		#region protected unsafe void Loop90Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
		// BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY,
		// int width, int height) Area-weighted resampling. The algorithm can only properly handle 32-bit data.

		protected unsafe void Loop90Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// inputs
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyMask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

			// variables
			int bWidth;

			ColorType colorType = ColorType.Simple;
			// As in Loop90_32Bit_HBC, either a dim value or a mask selects Full, and Mid ignores
			// the image's transparency flags.
			if (pDimValue != -1 || transparencyMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}

			float yScaleClamped = yScale < 1.0f ? 1.0f : yScale;
			float xScaleClamped = xScale < 1.0f ? 1.0f : xScale;
			float yyScaleClamped = 1.0f / (xScaleClamped * yScaleClamped);

			int i;
			int x;
			int y;
			int j;
			int[] upP = new int[width];
			int[] downP = new int[width];
			float[] upLeftP = new float[width];
			float[] downLeftP = new float[width];
			int ip;
			int jp;
			int k;
			int l;
			float px;
			float jStart;
			float jEnd;
			float mpj;
			float mpi;
			float rvx;
			float[] mul_pj = new float[m_iHeight + 1];
			float[] mul_pi = new float[m_iWidth + 1];
			float scanLineInterrupt_r;
			float scanLineInterrupt_g;
			float scanLineInterrupt_b;
			float scanLineInterrupt_a;
			int ix4;
			int currAlpha;
			int* bmpPtr;
			byte[] sourceBits = this.m_oData;

			#region Initialize weight matrices

			for (y = this.m_iHeight; y >= 0; y--)
			{
				mul_pj[y] = 1.0f;
			}

			for (x = this.m_iWidth; x >= 0; x--)
			{
				mul_pi[x] = 1.0f;
			}

			// The forward span fill means destination column x reads span x.
			jStart = offsetY * yScale;

			for (i = 0; i < width; ++i)
			{
				jEnd = jStart + yScaleClamped;
				j = (int)jStart;
				l = (int)jEnd;
				mpj = 1 - (jStart - j);

				upLeftP[i] = mpj;
				if (l >= this.m_iHeight)
				{
					downLeftP[i] = 1.0f;
					l = this.m_iHeight - 1;
				}
				else
				{
					downLeftP[i] = jEnd - l;
				}

				upP[i] = j;
				downP[i] = l;
				jStart = jEnd;
			}

			#endregion

			px = offsetX;
			for (y = 0; y < height; ++y)
			{
				bWidth = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
				bmpPtr = (int*)((byte*)bmpData.Scan0 + y * stride);

				rvx = px + xScaleClamped;
				ip = (int)px;
				jp = (int)rvx;
				mpi = 1 - (px - ip);
				mul_pi[ip] = mpi;
				mpi = rvx - jp;
				mul_pi[jp] = mpi;
				if (jp >= this.m_iWidth)
				{
					jp = this.m_iWidth - 1;
				}

				px = rvx;
				for (x = 0; x < width; ++x)
				{
					scanLineInterrupt_r = 0;
					scanLineInterrupt_g = 0;
					scanLineInterrupt_b = 0;
					scanLineInterrupt_a = 0;

					j = upP[x];
					l = downP[x];

					mul_pj[j] = upLeftP[x];
					mul_pj[l] = downLeftP[x];

					k = j * this.m_iStride;
					for (; j <= l; ++j)
					{
						for (i = ip; i <= jp; ++i)
						{
							mpi = mul_pi[i] * mul_pj[j];
							// Four bytes per sample, with byte 3 as alpha.
							ix4 = k + i * 4;

							scanLineInterrupt_r += sourceBits[ix4 /*+0*/] * mpi;
							scanLineInterrupt_g += sourceBits[ix4 + 1] * mpi;
							scanLineInterrupt_b += sourceBits[ix4 + 2] * mpi;
							scanLineInterrupt_a += sourceBits[ix4 + 3] * mpi;
						}

						k += this.m_iStride;
					}

					// Zero fill opacity leaves the destination pixel untouched.
					if (fillOpacity == 0)
					{
						continue;
					}

					if (fillOpacity == 255)
					{
						// With full opacity, the rounded averaged alpha is used directly, placed
						// in bits 8..15.
						currAlpha = (byte)(scanLineInterrupt_a * yyScaleClamped + 0.5f) * 256;
					}
					else
					{
						currAlpha = (byte)(scanLineInterrupt_a * yyScaleClamped + 0.5f);

						if (currAlpha == 0)
						{
							continue;
						}

						if (currAlpha == 255)
						{
							currAlpha = fillOpacity * 256;
						}
						else
						{
							// Masking with 0xff00 keeps the high byte of alpha * opacity in bits
							// 8..15, which equals alpha * opacity / 256 already in position for
							// the later shifts.
							currAlpha = currAlpha * fillOpacity & 0xff00;
						}
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// Only a fully opaque combined alpha is written directly; every other
							// value is blended into the destination pixel.
							if (currAlpha == 0xff00)
							{
								bmpPtr[x] = unchecked((int)0xff000000)
										| ((int)(scanLineInterrupt_b * yyScaleClamped) * 256 |
											(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
											(int)(scanLineInterrupt_r * yyScaleClamped);
							}
							else
							{
								bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], ((currAlpha
																					| (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 |
																					(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
																					(int)(scanLineInterrupt_r * yyScaleClamped), blendMode);
							}
							break;
						case ColorType.Mid:
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], ((currAlpha
																		| (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 |
																		(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
																		(int)(scanLineInterrupt_r * yyScaleClamped), blendMode);
							break;
						case ColorType.Full:
							// Full passes the mask byte, or 0xff without a mask, together with
							// pDimValue.
							bmpPtr[x] = APDFGraphics.ProcessColor(bmpPtr[x], transparencyMask != null ? transparencyMask[bWidth + x] : (byte)0xff, ((currAlpha
																									| (int)(scanLineInterrupt_b * yyScaleClamped)) * 256 |
																									(int)(scanLineInterrupt_g * yyScaleClamped)) * 256 |
																									(int)(scanLineInterrupt_r * yyScaleClamped), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		#endregion
	}
}
