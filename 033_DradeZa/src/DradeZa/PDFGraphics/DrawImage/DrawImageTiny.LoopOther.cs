/*
 * Renders paletted and 24-bit images into a locked 32bpp ARGB region of a buffered GDI bitmap,
 * sampling the source by nearest neighbour for each destination pixel. DrawMaskFast locks
 * pIntercestRect on the target bitmap and derives scale factors and clip offsets for the
 * orientation. It then dispatches to a loop chosen by orientation and source pixel format, and
 * unlocks the bitmap in a finally block. The LoopOther loops handle arbitrary transforms by
 * mapping each destination pixel through an inverted affine matrix into source coordinates.
 * BuildTempPalette folds fill opacity and dimming into palette entries, so the per-pixel loops
 * need only a lookup.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage {

	/// <summary>
	/// Class used for drawing images small in dimension
	/// </summary>
	public partial class DrawImageTiny: ADrawImage {

		/// <summary>
		/// Draws the mask fast.
		/// Draws only in the drawing rectangle.  If there's overlap a clipping area should already be defined.
		/// </summary>
		/// <param name="pPDFGraphics">The p PDF graphics.</param>
		/// <param name="pPoints">The p points.</param>
		/// <param name="pOrthogonalEnum">The p orthogonal enum.</param>
		/// <param name="pDrawRect">Draw rect.</param>
		/// <param name="pIntercestRect">Intercest rect.</param>
		protected virtual void DrawMaskFast(APDFGraphics pPDFGraphics, PointF[] pPoints, OrthogonalEnum pOrthogonalEnum, Rectangle pDrawRect, Rectangle pIntercestRect) {
			// An empty pIntercestRect leaves nothing visible, and returning here avoids calling
			// LockBits on a zero-sized area.
			var iOutHeight = pIntercestRect.Height;
			var iOutWidth = pIntercestRect.Width;
			if (iOutHeight == 0 || iOutWidth == 0) return;
			BitmapData oBmpData = null;
			var iHeight = pDrawRect.Height;
			var iWidth = pDrawRect.Width;
			int iStride = 0;
			try {
				// The cast requires pPDFGraphics to be a PDFGraphicsGDIBuffered. Only
				// pIntercestRect is locked, so Scan0 points at its top-left pixel and every loop
				// indexes rows 0 to iOutHeight-1 within it.
				var oGraphicsBuffered = pPDFGraphics as PDFGraphicsGDIBuffered;
				oBmpData = oGraphicsBuffered.BitmapBuffer.LockBits(pIntercestRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
					
				iStride = oBmpData.Stride;
				float divX, divY;
				// divX and divY are source pixels per destination pixel. In the first four
				// orientations the image is turned a quarter, so image width maps onto destination
				// height. For example, a 100-pixel-wide image in a 50-pixel-tall pDrawRect gives
				// divX = 2.
				switch (pOrthogonalEnum) {
					case OrthogonalEnum.TopLeftDown:
					case OrthogonalEnum.TopRightDown:
					case OrthogonalEnum.BottomLeftUp:
					case OrthogonalEnum.BottomRightUp:
						divX = (float)m_iWidth / iHeight;
						divY = (float)m_iHeight / iWidth;
						break;
					default:
						divX = (float)m_iWidth / iWidth;
						divY = (float)m_iHeight / iHeight;
						break;
				}
				switch (pOrthogonalEnum) {
					case OrthogonalEnum.None: {
							// The matrix maps the image rectangle, flipped vertically (top at
							// m_iHeight, negative height), onto the parallelogram in pPoints.
							// Inverting it gives the destination-to-source mapping whose six
							// Elements the LoopOther loops apply to each pixel.
							var rect = new Rectangle(0, m_iHeight, m_iWidth, -m_iHeight);
							var matrix = new System.Drawing.Drawing2D.Matrix(rect, pPoints);
							matrix.Invert();
							var cm = matrix.Elements;
							matrix.Dispose();
							// Destination coordinates fed to the matrix start at the origin of
							// pIntercestRect, with negative origins clamped to 0.
							float offsetX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
							float offsetY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;
							// Only the indexed formats have mask loops, so 24-bit and 32-bit
							// sources draw nothing on this path.
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									LoopOther_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, cm, offsetX, offsetY, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									LoopOther_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, cm, offsetX, offsetY, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.BottomLeft: {
							// deltaY is the bottom of pIntercestRect minus the bottom of
							// pDrawRect. When it is negative, offsetY converts those clipped rows
							// into source rows. For example, pDrawRect Y=10 H=40 and
							// pIntercestRect Y=10 H=30 give deltaY = -10, and with divY = 2
							// offsetY = 20.
							var deltaY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iHeight);
							var offsetY = deltaY > 0 ? 0 : -deltaY * divY;
							var deltaX = pIntercestRect.X - pDrawRect.X;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop0Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, deltaX, offsetY, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop0Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, deltaX, offsetY, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.TopRightDown: {
							float offsetY;
							// deltaY is negative when pIntercestRect starts below the top of
							// pDrawRect. The clipped rows are scaled by divX because in this
							// orientation destination rows step through image columns.
							var deltaY = pDrawRect.Y - pIntercestRect.Y;
							var deltaX = pIntercestRect.X - pDrawRect.X;
							offsetY = deltaY > 0 ? 0 : -deltaY * divX;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop90Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, deltaX, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop90Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, deltaX, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.BottomRight: {
							float offsetY;
							var deltaY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iHeight);
							// deltaX is the right edge of pIntercestRect minus the right edge of
							// pDrawRect. left2 keeps it only when negative, i.e. when the right
							// side is clipped, and passes it unscaled in destination pixels.
							var deltaX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iWidth);
							var left2 = deltaX > 0 ? 0 : deltaX;
							offsetY = deltaY > 0 ? 0 : -deltaY * divY;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop180_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, left2, offsetY, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop180_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, left2, offsetY, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.TopLeftDown: {
							float offsetY;
							// As in the BottomRight case, left2 carries an unscaled right-edge
							// clip, while offsetY scales the top clip by divX for the quarter
							// turn.
							var deltaX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iWidth);
							var deltaY = pDrawRect.Y - pIntercestRect.Y;
							var left2 = deltaX > 0 ? 0 : deltaX;
							offsetY = deltaY > 0 ? 0 : -deltaY * divX;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop90_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, left2, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop90_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, left2, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.TopLeft: {
							float offsetX, offsetY;
							// offsetX stays in destination pixels, while offsetY is already in
							// source rows. When pIntercestRect starts deltaY rows below the top,
							// deltaY*divY source rows are skipped.
							var deltaY = pIntercestRect.Y - pDrawRect.Y;
							var deltaX = pIntercestRect.X - pDrawRect.X;
							offsetX = deltaX;
							offsetY = deltaY < 0 ? 0 : deltaY * divY;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop0_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetX, offsetY, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop0_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetX, offsetY, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.BottomRightUp: {
							float offsetY;
							var deltaY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iHeight);
							// left2 is the number of destination columns by which pIntercestRect
							// starts right of pDrawRect, unscaled. It is 0 when pDrawRect starts
							// further right.
							var deltaX = pDrawRect.X - pIntercestRect.X;
							var left2 = deltaX > 0 ? 0 : -deltaX;
							offsetY = deltaY > 0 ? 0 : -deltaY * divX;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop270_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, left2, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop270_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, left2, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.TopRight: {
							float offsetY;
							var deltaX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iWidth);
							var deltaY = pDrawRect.Y - pIntercestRect.Y;
							var left2 = deltaX > 0 ? 0 : deltaX;
							offsetY = deltaY > 0 ? 0 : -deltaY * divY;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop180Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, left2, offsetY, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop180Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, left2, offsetY, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					case OrthogonalEnum.BottomLeftUp: {
							var deltaX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iWidth);
							var deltaY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iHeight);
							// top2 holds the right-edge difference when negative, and offsetY uses
							// divX as in the other quarter-turn cases.
							var top2 = deltaX > 0 ? 0 : deltaX;
							float offsetY = deltaY > 0 ? 0 : -deltaY * divX;
							switch (m_ePixelFormat) {
								case PixelFormat.Format24bppRgb:
								case PixelFormat.Format32bppArgb:
									break;
								case PixelFormat.Format1bppIndexed:
									Loop270Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, top2, iOutWidth, iOutHeight);
									break;
								case PixelFormat.Format8bppIndexed:
									Loop270Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, divX, divY, offsetY, top2, iOutWidth, iOutHeight);
									break;
							}
						}
						break;
					default:
						break;
				}
			} finally {
				// oBmpData stays null if the cast or LockBits threw, so UnlockBits runs only for a
				// lock that succeeded.
				if (oBmpData != null) {
					var oGraphicsBuffered = pPDFGraphics as PDFGraphicsGDIBuffered;
					oGraphicsBuffered.BitmapBuffer.UnlockBits(oBmpData);
					oBmpData = null;
				}
			}
		}

		/// <summary>
		/// When pAlpha is 255 and pDimValue is -1, the method returns m_oPaletteEntries itself
		/// rather than a copy, so callers must not write into the result. Otherwise it returns a
		/// new array of the same length.
		/// </summary>
		protected int[] BuildTempPalette(int pAlpha, int pDimValue) {
			if (pAlpha == 255 && pDimValue == -1)
				return m_oPaletteEntries;
			var rgNew = new int[m_oPaletteEntries.Length];
			for (int i = 0; i < rgNew.Length; i++) {
				var iColor = m_oPaletteEntries[i];
				// Entries are packed ARGB with blue in the lowest byte.
				var b = (byte)iColor; iColor >>= 8;
				var g = (byte)iColor; iColor >>= 8;
				var r = (byte)iColor; iColor >>= 8;
				var a = (byte)iColor;
				if (pDimValue != -1) {
					// The luma weights 77, 151 and 28 sum to 256, and +128 rounds. Dimming then
					// maps luma linearly towards white: c = luma*dim/256 + (255-dim), so dim 0
					// gives 255, and luma 100 with dim 128 gives 50+127 = 177.
					iColor = Math.Min((r * 77 + g * 151 + b * 28 + 128) >> 8, 255);
					var c = (byte)(((iColor * pDimValue) >> 8) + (255 - pDimValue));
					r = g = b = c;
				}
				// At full fill opacity each entry keeps its own alpha, with only the colour
				// possibly dimmed.
				if (pAlpha == 255) {
					rgNew[i] = (((a << 8 | r) << 8 | g) << 8 | b);
					continue;
				}
				// Opaque entries take pAlpha as alpha, and translucent ones take the high byte of
				// a squared. The 0xFF00 bits reach the alpha byte after the two later shifts, e.g.
				// a=128 gives 16384 = 0x4000, so alpha is 64.
				rgNew[i] = (a == 255)
					? ((pAlpha << 8 | r) << 8 | g) << 8 | b
					: (((a * a) & 0xFF00 | r) << 8 | g) << 8 | b;
			}
			return rgNew;
		}

		/// <summary>
		/// Maps destination pixel (offsetX + column, offsetY + row) to source column u*x + c*y + h
		/// and source row v*x + d*y + l. Palette entries 0 and 1 are the colours drawn for clear
		/// and set bits.
		/// </summary>
		protected unsafe void LoopOther_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue) {
			byte bAlpha = pPDFGraphics.FillOpacity;
			// Soft-mask coverage is read only when the image's transparency type is SMask.
			var bSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			var eBlendMode = pPDFGraphics.BlendMode;
			var rgTempPalette = BuildTempPalette(bAlpha, pDimValue);
			int j, i, a, aa;
			int off;
			int z = rgTempPalette[0];
			int o = rgTempPalette[1];
			float c = cm[2];
			float d = cm[3];
			float h = cm[4];
			float l = cm[5];
			int* orig;
			int* ptr;
			int src;
			var oData = m_oData;
			float u = cm[0];
			float v = cm[1];
			// When neither dimming nor a soft mask applies, pixels are blended directly with the
			// blend mode, skipping the per-pixel coverage lookup.
			if (pDimValue == -1 && bSMaskData == null) {
				for (i = height - 1; i >= 0; i--) {
					orig = (int*)((byte*)bmpData.Scan0 + i * stride);
					off = i;
					var f = offsetY + off;
					var g = offsetX - 1;
					// The y-dependent parts of the mapping are computed once per row, and the
					// inner loop adds only the x terms.
					var j1 = c * f + h;
					var k = d * f + l;
					var w = width;
					for (j = 0; j < w; j++) {
						g = g + 1;
						var fff = u * g + j1;
						aa = (int)fff;
						var gg = v * g + k;
						a = (int)gg;
						// The bounds test uses the float values because the int cast truncates
						// toward zero, and a source coordinate of -0.5 would otherwise pass as 0.
						if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
							// m_iStride is bytes per source row, so times 8 gives a bit index.
							// Bits are read most significant first: aa=10 in row 0 reads byte 1
							// with mask 1<<5 = 0x20.
							var index = a * m_iStride * 8 + aa;
							ptr = (int*)((byte*)orig + (j << 2));
							src = *ptr;
							var pt = (oData[index >> 3] & 1 << (~index & 7)) != 0 ? o : z;
							*(int*)ptr = APDFGraphics.Blend(src, pt, eBlendMode);
						}
					}
				}
				return;
			}
			for (i = height - 1; i >= 0; i--) {
				orig = (int*)((byte*)bmpData.Scan0 + i * stride);
				off = i;
				// The SMask array is row-major over the width of the background rectangle. soff is
				// its element for the first pixel of this destination row, since pBmpRect gives
				// the locked region's position on the background.
				var soff = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				var f = offsetY + off;
				var g = offsetX - 1;
				var j1 = c * f + h;
				var k = d * f + l;
				for (j = 0; j < width; j++) {
					g = g + 1;
					var fff = u * g + j1;
					aa = (int)fff;
					var gg = v * g + k;
					a = (int)gg;
					if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
						var index = (a * m_iStride << 3) + aa;
						ptr = (int*)((byte*)orig + (j << 2));
						src = *ptr;
						// Without an SMask each pixel gets full coverage 0xFF. The dim argument
						// below is -1 because dimming is already baked into the palette.
						var u1 = (bSMaskData == null) ? (byte)0xFF : bSMaskData[soff + j];
						var pt = (oData[index >> 3] & 1 << (~index & 7)) != 0 ? o : z;
						*(int*)ptr = APDFGraphics.BlendWithSMask(src, u1, pt, eBlendMode, -1);
					}
				}
			}
		}
		/// <summary>
		/// Uses the same mapping as LoopOther_1Bit_NN but with the raw palette and the plain Blend
		/// overload, so fill opacity, blend mode, soft mask and dimming are not applied.
		/// </summary>
		protected unsafe void LoopOther_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height) {
			int j, i, a, aa;
			float e;
			float f;
			float g;
			float h;
			int z = m_oPaletteEntries[0];
			int o = m_oPaletteEntries[1];
			float c = cm[2];
			float d = cm[3];
			float k = cm[4];
			float m = cm[5];
			int* orig;
			int* ptr;
			int src;
			int index;
			var oData = m_oData;
			float u = cm[0];
			float v = cm[1];
			for (i = height - 1; i >= 0; i--) {
				orig = (int*)((byte*)bmpData.Scan0 + i * stride);
				e = offsetY + i;
				f = offsetX - 1;
				g = c * e + k;
				h = d * e + m;
				for (j = 0; j < width; j++) {
					f = f + 1;
					var fff = u * f + g;
					aa = (int)fff;
					var gg = v * f + h;
					a = (int)gg;
					if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
						index = (a * m_iStride << 3) + aa;
						ptr = (int*)((byte*)orig + (j << 2));
						src = *ptr;
						var pt = (oData[index >> 3] & 1 << (~index & 7)) != 0 ? o : z;
						*(int*)ptr = APDFGraphics.Blend(src, pt);
					}
				}
			}
		}

		/// <summary>
		/// Each source byte is a palette index into the opacity- and dim-adjusted palette, at
		/// offset a*m_iStride + aa.
		/// </summary>
		protected unsafe void LoopOther_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue) {
			byte bAlpha = pPDFGraphics.FillOpacity;
			var bSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			var eBlendMode = pPDFGraphics.BlendMode;
			float c, d, h, l;
			int off, e;
			int a, aa;
			int[] rgTempPalette = BuildTempPalette(bAlpha, pDimValue);
			float u = cm[0];
			float v = cm[1];
			float x = cm[2];
			float y = cm[3];
			float j = cm[4];
			float k = cm[5];
			int* orig;
			int* ptr;
			int src;
			var oData = m_oData;
			// The fast path applies only when neither dimming nor a soft mask is present;
			// otherwise the second loop adds SMask coverage.
			if (pDimValue == -1 && bSMaskData == null) {
				for (off = height - 1; off >= 0; off--) {
					orig = (int*)((byte*)bmpData.Scan0 + off * stride);
					c = offsetY + off;
					d = offsetX - 1f;
					h = x * c + j;
					l = y * c + k;
					e = 0;
					for (; e < width; e++) {
						d++;
						var fff = u * d + h;
						aa = (int)fff;
						var gg = v * d + l;
						a = (int)gg;
						if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
							*(int*)((byte*)orig + (e << 2)) = APDFGraphics.Blend(*(int*)((byte*)orig + (e << 2)), rgTempPalette[oData[a * m_iStride + aa]], eBlendMode);
						}
					}
				}
				return;
			}
			for (off = height - 1; off >= 0; off--) {
				orig = (int*)((byte*)bmpData.Scan0 + off * stride);
				c = offsetY + off;
				d = offsetX - 1f;
				h = x * c + j;
				l = y * c + k;
				// soff indexes the background-sized SMask array for the start of this row, as in
				// LoopOther_1Bit_NN.
				var soff = (pBmpRect.Y + off) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				for (e = 0; e < width; e++) {
					d++;
					var fff = u * d + h;
					aa = (int)fff;
					var gg = v * d + l;
					a = (int)gg;
					if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
						var index = a * m_iStride + aa;
						ptr = (int*)((byte*)orig + (e << 2));
						src = *ptr;
						var qq = (bSMaskData == null) ? (byte)0xFF : bSMaskData[soff + e];
						*(int*)ptr = APDFGraphics.BlendWithSMask(src, qq, rgTempPalette[oData[index]], eBlendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Uses the raw palette and the plain Blend overload, so opacity, blend mode and soft mask
		/// are ignored.
		/// </summary>
		protected unsafe void LoopOther_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height) {
			int j, i, a, aa;
			float e, f, g, h;
			int[] rgTempPalette = m_oPaletteEntries;
			float u = cm[0];
			float v = cm[1];
			float x = cm[2];
			float y = cm[3];
			float o = cm[4];
			float p = cm[5];
			int* orig;
			var oData = m_oData;
			for (i = height - 1; i >= 0; i--) {
				orig = (int*)((byte*)bmpData.Scan0 + i * stride);
				e = offsetY + i;
				f = offsetX - 1f;
				g = x * e + o;
				h = y * e + p;
				for (j = 0; j < width; j++) {
					f++;
					var fff = u * f + g;
					aa = (int)fff;
					var gg = v * f + h;
					a = (int)gg;
					if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
						*(int*)((byte*)orig + (j << 2)) = APDFGraphics.Blend(*(int*)((byte*)orig + (j << 2)), rgTempPalette[oData[a * m_iStride + aa]]);
					}
				}
			}
		}

		/// <summary>
		/// Source pixels are three bytes in blue, green, red order. iOpacity places FillOpacity in
		/// the alpha byte of every sampled colour.
		/// </summary>
		protected unsafe void LoopOther_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue) {
			int iOpacity = (int)(pPDFGraphics.FillOpacity) << 24;
			var bSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			var eBlendMode = pPDFGraphics.BlendMode;
			float c, d, h, l;
			int off, e;
			int a, aa;
			int index;
			float u = cm[0];
			float v = cm[1];
			float x = cm[2];
			float y = cm[3];
			float j = cm[4];
			float k = cm[5];
			int* orig;
			int* ptr;
			int src;
			var oData = m_oData;
			if (pDimValue == -1 && bSMaskData == null) {
				for (off = height - 1; off >= 0; off--) {
					orig = (int*)((byte*)bmpData.Scan0 + off * stride);
					c = offsetY + off;
					d = offsetX - 1f;
					h = x * c + j;
					l = y * c + k;
					for (e = 0; e < width; e++) {
						d = d + 1f;
						var fff = u * d + h;
						aa = (int)fff;
						var gg = v * d + l;
						a = (int)gg;
						if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
							// Column aa starts at byte aa*3 of its row, e.g. column 5 reads bytes
							// 15 to 17 with blue at 15.
							index = a * m_iStride + aa * 3;
							*(int*)((byte*)orig + (e << 2)) = APDFGraphics.Blend(*(int*)((byte*)orig + (e << 2)), 
								iOpacity | (((oData[index + 2] << 8 | oData[index + 1]) << 8) | oData[index]), eBlendMode);
						}
					}
				}
				return;
			}
			for (off = height - 1; off >= 0; off--) {
				orig = (int*)((byte*)bmpData.Scan0 + off * stride);
				c = offsetY + off;
				d = offsetX - 1f;
				h = x * c + j;
				l = y * c + k;
				var soff = (pBmpRect.Y + off) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				for (e = 0; e < width; e++) {
					d = d + 1f;
					var fff = u * d + h;
					aa = (int)fff;
					var gg = v * d + l;
					a = (int)gg;
					if (fff >= 0 && gg >= 0 && fff < m_iWidth && gg < m_iHeight) {
						index = a * m_iStride + aa * 3;
						ptr = (int*)((byte*)orig + (e << 2));
						src = *(ptr);
						// A direct-colour source has no palette to carry dimming, so pDimValue is
						// passed through to BlendWithSMask here, unlike in the indexed loops.
						var qq = (bSMaskData == null) ? (byte)0xFF : bSMaskData[soff + e];
						*(int*)ptr = APDFGraphics.BlendWithSMask(src, qq, iOpacity|(((oData[index + 2] << 8 | oData[index + 1])<<8) | oData[index]), 
							eBlendMode, pDimValue);
					}
				}
			}
		}
	}
}
