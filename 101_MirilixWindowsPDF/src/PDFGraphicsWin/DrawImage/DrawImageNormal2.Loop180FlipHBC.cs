/*
 * Scales a source image in m_oData (m_iWidth by m_iHeight pixels, m_iStride bytes per row) into
 * the rows of a locked 32-bit destination bitmap, mirrored left to right. Each destination pixel
 * is the area-weighted average of the source pixels it covers. Each method handles one source
 * layout (1, 8, 24 or 32 bits per pixel) but follows the same shape: pick a write path from the
 * graphics state, precompute each column's source span and edge weights once, then weight the
 * covered rows and columns for every destination pixel. The result is either stored directly or
 * passed to APDFGraphics.ProcessColor with the existing destination pixel. Loop180_32Bit_HBC also
 * fills rows bottom-up, so its output is flipped vertically too.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Data;
using DradeZa.PDFGraphics.Rendering;




namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Averages 32-bit BGRA source pixels into the destination with both horizontal and
		/// vertical mirroring. Columns are mirrored through the span tables, and rows are written
		/// from height-1 down to 0 while srcY moves forward. Each pixel's averaged alpha is
		/// combined with the fill opacity before the colour is stored or blended.
		/// </summary>
		protected unsafe void Loop180_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			// When the image carries its own soft mask (MaskType.SMask), the page mask from the
			// graphics state is ignored; otherwise it is taken from pPDFGraphics and may itself be
			// null.
			byte[] transparencyData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Simple stores pixels directly, Mid blends through the three-argument ProcessColor,
			// and Full also passes a per-pixel mask byte and pDimValue. Any dim value other than
			// -1, or any mask, forces Full; partial opacity or a non-zero blend mode only needs
			// Mid.
			if (pDimValue != -1 || transparencyData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}
			// A scale below 1 is raised to 1, so a destination pixel spans stepX by stepY source
			// pixels and never less than one. norm turns the weighted sums into averages over that
			// area, e.g. a 2 by 2 span gives 0.25.
			float stepY = ((yScale < 1f) ? 1f : yScale);
			float stepX = ((xScale < 1f) ? 1f : xScale);
			float norm = 1f / (stepX * stepY);
			int[] startXs = new int[width];
			int[] endXs = new int[width];
			float[] startWeights = new float[width];
			float[] endWeights = new float[width];
			// Every entry starts at 1, so rows and columns strictly inside a span count fully. The
			// extra slot takes the end weight when a span ends exactly one past the last source
			// row, because that weight is written before endY is clamped.
			float[] rowWeights = new float[m_iHeight + 1];
			// Sized like rowWeights, though column end indices are clamped before they are used as
			// indexes here.
			float[] colWeights = new float[m_iWidth + 1];
			int yIndex = m_iHeight;
			while (yIndex >= 0)
			{
				rowWeights[yIndex] = 1f;
				yIndex--;
			}
			int xIndex = m_iWidth;
			while (xIndex >= 0)
			{
				colWeights[xIndex] = 1f;
				xIndex--;
			}
			// Source x starts at -offsetX scaled by xScale, while source y below starts at offsetY
			// unscaled. The loop walks source columns left to right but fills the tables from the
			// last destination column backwards, which mirrors the image. Example: srcX 2.5 with
			// stepX 2 gives nextSrcX 4.5, startX 2 weighted 0.5, endX 4 weighted 0.5, and column 3
			// weighted 1, for a total of 2.
			float srcX = (float)(-offsetX) * xScale;
			int destX = width;
			for (int i = 0; i < width; i++)
			{
				float nextSrcX = srcX + stepX;
				int startX = (int)srcX;
				int endX = (int)nextSrcX;
				startWeights[--destX] = 1f - (srcX - (float)startX);
				// A span running past the right edge is clamped to the last column and gets full
				// weight there instead of a fraction.
				if (endX >= m_iWidth)
				{
					endWeights[destX] = 1f;
					endX = m_iWidth - 1;
				}
				else
				{
					endWeights[destX] = nextSrcX - (float)endX;
				}
				startXs[destX] = startX;
				endXs[destX] = endX;
				srcX = nextSrcX;
			}
			float srcY = offsetY;
			byte[] oData = m_oData;
			// Rows are written bottom-up while srcY advances, so the first source rows land at the
			// bottom of the destination.
			for (int row = height - 1; row >= 0; row--)
			{
				// Index of this row's first pixel in the page mask, which holds one byte per
				// background pixel and backgroundWidth bytes per row.
				int maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + row * stride);
				float nextSrcY = srcY + stepY;
				int startY = (int)srcY;
				int endY = (int)nextSrcY;
				// Both edge weights are stored before endY is clamped; when endY equals m_iHeight
				// the write goes to the spare slot and is never read by the loop below.
				rowWeights[startY] = 1f - (srcY - (float)startY);
				rowWeights[endY] = nextSrcY - (float)endY;
				if (endY >= m_iHeight)
				{
					endY = m_iHeight - 1;
				}
				srcY = nextSrcY;
				// Byte offset of the first covered source row; offset then steps one stride for
				// each covered row.
				int rowOffset = startY * m_iStride;
				for (destX = 0; destX < width; destX++)
				{
					int firstX = startXs[destX];
					int lastX = endXs[destX];
					// Edge weights go into the shared table right before the sums, replacing
					// values left by the previous column. When clamping made firstX equal lastX,
					// the end weight is the one used because it is written second.
					colWeights[firstX] = startWeights[destX];
					colWeights[lastX] = endWeights[destX];
					int offset = rowOffset;
					float sumB = 0f;
					float sumG = 0f;
					float sumR = 0f;
					float sumA = 0f;
					int y = startY;
					while (y <= endY)
					{
						for (int x = firstX; x <= lastX; x++)
						{
							float weight = colWeights[x] * rowWeights[y];
							// Four bytes per source pixel, in B, G, R, A order.
							int index = offset + x * 4;
							sumB += (float)(int)oData[index] * weight;
							sumG += (float)(int)oData[index + 1] * weight;
							sumR += (float)(int)oData[index + 2] * weight;
							sumA += (float)(int)oData[index + 3] * weight;
						}
						offset += m_iStride;
						y++;
					}
					int alpha;
					switch (fillOpacity)
					{
					// Zero fill opacity skips the pixel and leaves the destination unchanged; in
					// this for loop, continue still advances destX.
					case 0:
						continue;
					case byte.MaxValue:
						// The rounded average alpha is kept one byte up (times 256) because the
						// packing below shifts it two more bytes into the top byte. An average of
						// 200 gives 0xC800, which ends as 0xC8RRGGBB.
						alpha = (byte)(sumA * norm + 0.5f) * 256;
						break;
					default:
						alpha = (byte)(sumA * norm + 0.5f);
						switch (alpha)
						{
						case 0:
							continue;
						case byte.MaxValue:
							alpha = fillOpacity * 256;
							break;
						default:
							// Multiplying two bytes and keeping bits 8 to 15 scales alpha by
							// opacity/256 and keeps it in the same one-byte-up position. Alpha 128
							// with opacity 128 gives 16384, i.e. 0x4000, which becomes 64 in the
							// top byte. A zero averaged alpha skips the pixel, just like zero
							// opacity.
							alpha = alpha * fillOpacity & 0xFF00;
							break;
						}
						break;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// 0xFF00 marks a fully opaque result, which is written straight as
						// 0xFF000000 plus the averaged colour. Anything less is blended through
						// ProcessColor.
						if (alpha == 65280)
						{
							// Colour channels are truncated, while alpha above was rounded with
							// +0.5.
							dest[destX] = -16777216 | ((int)(sumR * norm) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm);
						}
						else
						{
							dest[destX] = APDFGraphics.ProcessColor(dest[destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode);
						}
						break;
					case ColorType.Mid:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode);
						break;
					case ColorType.Full:
						// The mask byte for this pixel is read at maskOffset + destX; with no
						// mask, 255 is passed.
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], (transparencyData == null) ? byte.MaxValue : transparencyData[maskOffset + destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode, pDimValue);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors a 1-bit source horizontally, filling rows top to bottom. The weighted share of
		/// set bits under each destination pixel is turned into an index into jt. pDimValue does
		/// not affect the path chosen here.
		/// </summary>
		protected unsafe void Loop180Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (transparencyData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			float stepY = ((yScale < 1f) ? 1f : yScale);
			float stepX = ((xScale < 1f) ? 1f : xScale);
			// norm is 100 over the span area, so full coverage maps to index 100. With a 2 by 2
			// span, four fully weighted set bits give 4 × 25 = 100, and two give 50.
			float norm = 100f / (stepX * stepY);
			int[] startXs = new int[width];
			int[] endXs = new int[width];
			float[] startWeights = new float[width];
			float[] endWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			int yIndex = m_iHeight;
			while (yIndex >= 0)
			{
				rowWeights[yIndex] = 1f;
				yIndex--;
			}
			int xIndex = m_iWidth;
			while (xIndex >= 0)
			{
				colWeights[xIndex] = 1f;
				xIndex--;
			}
			float srcX = (float)(-offsetX) * xScale;
			int destX = width;
			for (int i = 0; i < width; i++)
			{
				float nextSrcX = srcX + stepX;
				int startX = (int)srcX;
				int endX = (int)nextSrcX;
				startWeights[--destX] = 1f - (srcX - (float)startX);
				if (endX >= m_iWidth)
				{
					endWeights[destX] = 1f;
					endX = m_iWidth - 1;
				}
				else
				{
					endWeights[destX] = nextSrcX - (float)endX;
				}
				startXs[destX] = startX;
				endXs[destX] = endX;
				srcX = nextSrcX;
			}
			float srcY = offsetY;
			byte[] oData = m_oData;
			for (int row = 0; row < height; row++)
			{
				int maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + row * stride);
				float nextSrcY = srcY + stepY;
				int startY = (int)srcY;
				int endY = (int)nextSrcY;
				rowWeights[startY] = 1f - (srcY - (float)startY);
				rowWeights[endY] = nextSrcY - (float)endY;
				if (endY >= m_iHeight)
				{
					endY = m_iHeight - 1;
				}
				srcY = nextSrcY;
				int rowOffset = startY * m_iStride;
				destX = 0;
				while (destX < width)
				{
					int firstX = startXs[destX];
					int lastX = endXs[destX];
					colWeights[firstX] = startWeights[destX];
					colWeights[lastX] = endWeights[destX];
					int offset = rowOffset;
					float coverage = 0f;
					for (int y = startY; y <= endY; y++)
					{
						for (int x = firstX; x <= lastX; x++)
						{
							// Bits are packed eight per byte, most significant first: x 0 tests
							// bit 7 of byte 0, and x 9 tests bit 6 of byte 1. Only set bits add
							// their weight.
							if ((oData[offset + (x >> 3)] & (1 << (~x & 7))) > 0)
							{
								coverage += colWeights[x] * rowWeights[y];
							}
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// Coverage times norm is truncated, so a partly covered pixel goes to the
						// lower index.
						dest[destX] = jt[(int)(coverage * norm)];
						break;
					case ColorType.Mid:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], jt[(int)(coverage * norm)], blendMode);
						break;
					case ColorType.Full:
						// A dim of -1 is passed here; pDimValue is not used in this method.
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], (transparencyData == null) ? byte.MaxValue : transparencyData[maskOffset + destX], jt[(int)(coverage * norm)], blendMode, -1);
						break;
					}
					destX++;
				}
			}
		}

		/// <summary>
		/// Mirrors an 8-bit indexed source horizontally, filling rows top to bottom. It averages
		/// palette colours rather than raw indices. fillOpacity and pDimValue go into
		/// BuildTempPalette rather than into the choice of path, and Full passes a dim of -1.
		/// </summary>
		protected unsafe void Loop180Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (transparencyData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			float stepY = ((yScale < 1f) ? 1f : yScale);
			float stepX = ((xScale < 1f) ? 1f : xScale);
			float norm = 1f / (stepX * stepY);
			int[] startXs = new int[width];
			int[] endXs = new int[width];
			float[] startWeights = new float[width];
			float[] endWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			int yIndex = m_iHeight;
			while (yIndex >= 0)
			{
				rowWeights[yIndex] = 1f;
				yIndex--;
			}
			int xIndex = m_iWidth;
			while (xIndex >= 0)
			{
				colWeights[xIndex] = 1f;
				xIndex--;
			}
			float srcX = (float)(-offsetX) * xScale;
			int destX = width;
			for (int i = 0; i < width; i++)
			{
				float nextSrcX = srcX + stepX;
				int startX = (int)srcX;
				int endX = (int)nextSrcX;
				startWeights[--destX] = 1f - (srcX - (float)startX);
				if (endX >= m_iWidth)
				{
					endWeights[destX] = 1f;
					endX = m_iWidth - 1;
				}
				else
				{
					endWeights[destX] = nextSrcX - (float)endX;
				}
				startXs[destX] = startX;
				endXs[destX] = endX;
				srcX = nextSrcX;
			}
			float srcY = offsetY;
			// Each source byte indexes the palette. Table entries past palette.Length stay 0
			// because the arrays are allocated with 256 zeroed slots.
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			int[] reds = new int[256];
			int[] greens = new int[256];
			int[] blues = new int[256];
			int[] alphas = new int[256];
			byte[] oData = m_oData;
			for (int k = 0; k < palette.Length; k++)
			{
				int entry = palette[k];
				// Blue, green and red keep their bit position in the packed colour, so their weighted
				// sums can be masked straight back into place. Alpha is kept as a plain byte and
				// shifted back into the top byte.
				blues[k] = entry & 0xFF;
				greens[k] = entry & 0xFF00;
				reds[k] = entry & 0xFF0000;
				alphas[k] = (entry >> 24) & 0xFF;
			}
			for (int row = 0; row < height; row++)
			{
				int maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + row * stride);
				float nextSrcY = srcY + stepY;
				int startY = (int)srcY;
				int endY = (int)nextSrcY;
				rowWeights[startY] = 1f - (srcY - (float)startY);
				rowWeights[endY] = nextSrcY - (float)endY;
				if (endY >= m_iHeight)
				{
					endY = m_iHeight - 1;
				}
				srcY = nextSrcY;
				int rowOffset = startY * m_iStride;
				destX = 0;
				while (destX < width)
				{
					int firstX = startXs[destX];
					int lastX = endXs[destX];
					colWeights[firstX] = startWeights[destX];
					colWeights[lastX] = endWeights[destX];
					int offset = rowOffset;
					float sumB = 0f;
					float sumG = 0f;
					float sumR = 0f;
					float sumA = 0f;
					for (int y = startY; y <= endY; y++)
					{
						for (int x = firstX; x <= lastX; x++)
						{
							float weight = colWeights[x] * rowWeights[y];
							// Sums stay in their channel's bit position. Two greens, 0x8000 and
							// 0x4000, weighted 0.5 each over a 1 by 1 span average to 0x6000. The
							// mask after scaling drops any fraction that spills into lower bits,
							// e.g. 0x60C0 becomes 0x6000.
							sumB += (float)blues[oData[offset + x]] * weight;
							sumG += (float)greens[oData[offset + x]] * weight;
							sumR += (float)reds[oData[offset + x]] * weight;
							// Alpha is summed only when the path is not the enum's zero value; the
							// Simple branch writes opaque pixels and never reads sumA.
							if (colorType != 0)
							{
								sumA += (float)alphas[oData[offset + x]] * weight;
							}
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// -16777216 is 0xFF000000, which forces full opacity.
						dest[destX] = -16777216 | ((int)(sumR * norm) & 0xFF0000) | ((int)(sumG * norm) & 0xFF00) | ((int)(sumB * norm) & 0xFF);
						break;
					case ColorType.Mid:
						// The averaged alpha is shifted straight into the top byte, since its
						// table holds plain byte values.
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], ((int)(sumA * norm) << 24) | ((int)(sumR * norm) & 0xFF0000) | ((int)(sumG * norm) & 0xFF00) | ((int)(sumB * norm) & 0xFF), blendMode);
						break;
					case ColorType.Full:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], (transparencyData == null) ? byte.MaxValue : transparencyData[maskOffset + destX], ((int)(sumA * norm) << 24) | ((int)(sumR * norm) & 0xFF0000) | ((int)(sumG * norm) & 0xFF00) | ((int)(sumB * norm) & 0xFF), blendMode, -1);
						break;
					}
					destX++;
				}
			}
		}

		/// <summary>
		/// Mirrors a 24-bit BGR source horizontally, filling rows top to bottom. The source has no
		/// alpha, so every pixel takes the fill opacity as its alpha.
		/// </summary>
		protected unsafe void Loop180Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || transparencyData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// Opacity is moved into the top byte once so it can be ORed into every packed pixel:
			// 128 becomes 0x80000000. On the Simple path it is 255, giving opaque pixels.
			fillOpacity <<= 24;
			float stepY = ((yScale < 1f) ? 1f : yScale);
			float stepX = ((xScale < 1f) ? 1f : xScale);
			float norm = 1f / (stepX * stepY);
			int[] startXs = new int[width];
			int[] endXs = new int[width];
			float[] startWeights = new float[width];
			float[] endWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			int yIndex = m_iHeight;
			while (yIndex >= 0)
			{
				rowWeights[yIndex] = 1f;
				yIndex--;
			}
			int xIndex = m_iWidth;
			while (xIndex >= 0)
			{
				colWeights[xIndex] = 1f;
				xIndex--;
			}
			float srcX = (float)(-offsetX) * xScale;
			int destX = width;
			for (int i = 0; i < width; i++)
			{
				float nextSrcX = srcX + stepX;
				int startX = (int)srcX;
				int endX = (int)nextSrcX;
				startWeights[--destX] = 1f - (srcX - (float)startX);
				if (endX >= m_iWidth)
				{
					endWeights[destX] = 1f;
					endX = m_iWidth - 1;
				}
				else
				{
					endWeights[destX] = nextSrcX - (float)endX;
				}
				startXs[destX] = startX;
				endXs[destX] = endX;
				srcX = nextSrcX;
			}
			float srcY = offsetY;
			byte[] oData = m_oData;
			for (int row = 0; row < height; row++)
			{
				int maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + row * stride);
				float nextSrcY = srcY + stepY;
				int startY = (int)srcY;
				int endY = (int)nextSrcY;
				rowWeights[startY] = 1f - (srcY - (float)startY);
				rowWeights[endY] = nextSrcY - (float)endY;
				if (endY >= m_iHeight)
				{
					endY = m_iHeight - 1;
				}
				srcY = nextSrcY;
				int rowOffset = startY * m_iStride;
				destX = 0;
				while (destX < width)
				{
					int firstX = startXs[destX];
					int lastX = endXs[destX];
					colWeights[firstX] = startWeights[destX];
					colWeights[lastX] = endWeights[destX];
					int offset = rowOffset;
					float sumB = 0f;
					float sumG = 0f;
					float sumR = 0f;
					for (int y = startY; y <= endY; y++)
					{
						for (int x = firstX; x <= lastX; x++)
						{
							float weight = colWeights[x] * rowWeights[y];
							// Three bytes per source pixel, in B, G, R order.
							int index = offset + x * 3;
							sumB += (float)(int)oData[index] * weight;
							sumG += (float)(int)oData[index + 1] * weight;
							sumR += (float)(int)oData[index + 2] * weight;
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						dest[destX] = fillOpacity | ((int)(sumR * norm) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm);
						break;
					case ColorType.Mid:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], fillOpacity | ((int)(sumR * norm) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode);
						break;
					case ColorType.Full:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], (transparencyData == null) ? byte.MaxValue : transparencyData[maskOffset + destX], fillOpacity | ((int)(sumR * norm) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode, pDimValue);
						break;
					}
					destX++;
				}
			}
		}

		/// <summary>
		/// Works like Loop180_32Bit_HBC, except that rows are filled top to bottom, so only the
		/// horizontal mirroring applies.
		/// </summary>
		protected unsafe void Loop180Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] transparencyData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || transparencyData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}
			float stepY = ((yScale < 1f) ? 1f : yScale);
			float stepX = ((xScale < 1f) ? 1f : xScale);
			float norm = 1f / (stepX * stepY);
			int[] startXs = new int[width];
			int[] endXs = new int[width];
			float[] startWeights = new float[width];
			float[] endWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			int yIndex = m_iHeight;
			while (yIndex >= 0)
			{
				rowWeights[yIndex] = 1f;
				yIndex--;
			}
			int xIndex = m_iWidth;
			while (xIndex >= 0)
			{
				colWeights[xIndex] = 1f;
				xIndex--;
			}
			float srcX = (float)(-offsetX) * xScale;
			int destX = width;
			for (int i = 0; i < width; i++)
			{
				float nextSrcX = srcX + stepX;
				int startX = (int)srcX;
				int endX = (int)nextSrcX;
				startWeights[--destX] = 1f - (srcX - (float)startX);
				if (endX >= m_iWidth)
				{
					endWeights[destX] = 1f;
					endX = m_iWidth - 1;
				}
				else
				{
					endWeights[destX] = nextSrcX - (float)endX;
				}
				startXs[destX] = startX;
				endXs[destX] = endX;
				srcX = nextSrcX;
			}
			float srcY = offsetY;
			byte[] oData = m_oData;
			// Rows advance together with srcY here, unlike the bottom-up loop in
			// Loop180_32Bit_HBC.
			for (int row = 0; row < height; row++)
			{
				int maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + row * stride);
				float nextSrcY = srcY + stepY;
				int startY = (int)srcY;
				int endY = (int)nextSrcY;
				rowWeights[startY] = 1f - (srcY - (float)startY);
				rowWeights[endY] = nextSrcY - (float)endY;
				if (endY >= m_iHeight)
				{
					endY = m_iHeight - 1;
				}
				srcY = nextSrcY;
				int rowOffset = startY * m_iStride;
				for (destX = 0; destX < width; destX++)
				{
					int firstX = startXs[destX];
					int lastX = endXs[destX];
					colWeights[firstX] = startWeights[destX];
					colWeights[lastX] = endWeights[destX];
					int offset = rowOffset;
					float sumB = 0f;
					float sumG = 0f;
					float sumR = 0f;
					float sumA = 0f;
					for (int y = startY; y <= endY; y++)
					{
						for (int x = firstX; x <= lastX; x++)
						{
							float weight = colWeights[x] * rowWeights[y];
							int index = offset + x * 4;
							sumB += (float)(int)oData[index] * weight;
							sumG += (float)(int)oData[index + 1] * weight;
							sumR += (float)(int)oData[index + 2] * weight;
							sumA += (float)(int)oData[index + 3] * weight;
						}
						offset += m_iStride;
					}
					int alpha;
					// Opacity is handled as in Loop180_32Bit_HBC. Zero opacity or a zero averaged
					// alpha skips the pixel, and alpha is held one byte above its final position
					// until packing.
					switch (fillOpacity)
					{
					case 0:
						continue;
					case byte.MaxValue:
						alpha = (byte)(sumA * norm + 0.5f) * 256;
						break;
					default:
						alpha = (byte)(sumA * norm + 0.5f);
						switch (alpha)
						{
						case 0:
							continue;
						case byte.MaxValue:
							alpha = fillOpacity * 256;
							break;
						default:
							alpha = alpha * fillOpacity & 0xFF00;
							break;
						}
						break;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						if (alpha == 65280)
						{
							dest[destX] = -16777216 | ((int)(sumR * norm) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm);
						}
						else
						{
							dest[destX] = APDFGraphics.ProcessColor(dest[destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode);
						}
						break;
					case ColorType.Mid:
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode);
						break;
					case ColorType.Full:
						// The mask byte and pDimValue go to ProcessColor together; with no mask,
						// 255 is passed as the mask byte.
						dest[destX] = APDFGraphics.ProcessColor(dest[destX], (transparencyData == null) ? byte.MaxValue : transparencyData[maskOffset + destX], ((alpha | (int)(sumR * norm)) * 256 | (int)(sumG * norm)) * 256 | (int)(sumB * norm), blendMode, pDimValue);
						break;
					}
				}
			}
		}
	}
}
