using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.DrawImage;

using PDFNumber = DradeZa.PDFTypes.PDFNumber;

namespace DradeZa.PDFGraphics {

	/// <summary>
	/// PDF page rendering
	/// </summary>
	internal partial class PDFContent : APDFContent, IDisposable {

		#region "DRAW UTILS"

		/// <summary>
		/// Returns true if it is allowed split command stream at this moment
		/// </summary>
		/// <param name="pCount">position int the command queue</param>
		/// <param name="pCommandQueue">command stream</param>
		/// <returns></returns>
		private bool DrawUtilsSafeStreamSplit(int pCount, List<GCommand> pCommandQueue) {
			// Splitting is only considered within the first ten queued commands; at ten or more
			// this always returns false, so long queues are never split here.
			if (pCount < 10) {
				// In order to be able to stop drawing in the middle of the page it is important to have good granularity.
				// Any text and path drawing is atomic and cannot be stopped and therefore allowed values are only before
				// (for better granularity) or after (for better performance) 'show' statement for path and text drawing
				for (int i = pCount - 1; i >= 0; i--) {
					switch (pCommandQueue[i].CommandEnum) {
						case GCommandEnum.Noop:
						case GCommandEnum.NoopRect:
						case GCommandEnum.PDFPathBuilder:
						case GCommandEnum.SkipTextH:
						case GCommandEnum.TextFontSize:
						case GCommandEnum.TextFontSizeLoad:
						case GCommandEnum.TextRenderMode:
						case GCommandEnum.TextTranslate:
						case GCommandEnum.TextMatrix:
						case GCommandEnum.TextMatrixCommand:
							break;
						// A pending pattern image draw blocks a split, like
						// PutADrawImage below.
						case GCommandEnum.PutADrawImagePattern:
							return false;
						case GCommandEnum.Stroke:
						case GCommandEnum.StrokeLine:
						case GCommandEnum.StrokeRect:
						case GCommandEnum.Fill:
						case GCommandEnum.FillStroke:
						case GCommandEnum.FillPattern:
						case GCommandEnum.FillStrokePattern:
						case GCommandEnum.FillRect:
						case GCommandEnum.FillStrokeRect:
						case GCommandEnum.FillPatternRect:
						case GCommandEnum.FillStrokePatternRect:
						case GCommandEnum.Shade:
						case GCommandEnum.BeginText:
						case GCommandEnum.EndText:
						case GCommandEnum.TextTJ:
						case GCommandEnum.TextTj:
						case GCommandEnum.ShowTextCommand:
						case GCommandEnum.ShowTextH:
						case GCommandEnum.ShowTextV:
						case GCommandEnum.Do:
						case GCommandEnum.TextLeading:
						case GCommandEnum.TextRise:
						case GCommandEnum.TextNewLine:
						case GCommandEnum.TextNewLineCommand:
						case GCommandEnum.TextNewLineLeading:
						case GCommandEnum.Textd0:
						case GCommandEnum.Textd1:
						case GCommandEnum.PutADrawImage:
						case GCommandEnum.PageContentDraw:
						case GCommandEnum.BuildSMask:
						case GCommandEnum.ApplySMask:
							return false;
						default:
							break;
					}
				}
				return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// This struct contains all necessary information for drawing ONE glyph on the text it is drawn
		/// </summary>
		private struct ShowTextChar {

			/// <summary>
			/// Requested glyph
			/// </summary>
			public IGlyph Glyph;

			/// <summary>
			/// Text displacement
			/// </summary>
			public float Offset;

			/// <summary>
			/// Character spacing
			/// </summary>
			public float Spacing;

			/// <summary>
			/// Groups the glyph, its displacement and its character spacing for one horizontally
			/// drawn glyph.
			/// </summary>
			public ShowTextChar(IGlyph pGlyph, float pOffset, float pSpacing) {
				Glyph = pGlyph;
				Offset = pOffset;
				Spacing = pSpacing;
			}
		}

		/// <summary>
		/// This struct contains all data for drawing ONE glyph on vertical text
		/// </summary>
		private struct ShowTextCharVertical {

			/// <summary>
			/// Glyph
			/// </summary>
			public IGlyph Glyph;

			/// <summary>
			/// Horizontal offset
			/// </summary>
			public float OffsetX;
			/// <summary>
			/// Vertical offset
			/// </summary>
			public float OffsetY;

			/// <summary>
			/// Text displacement
			/// </summary>
			public float Displacement;
			/// <summary>
			/// Character spacing
			/// </summary>
			public float Spacing;

			/// <summary>
			/// Holds the x and y offsets as well as the displacement and spacing for one vertically
			/// drawn glyph.
			/// </summary>
			public ShowTextCharVertical(IGlyph pGlyph, float pOffsetX, float pOffsetY, float pDisplacement, float pSpacing) {
				Glyph = pGlyph;
				OffsetX = pOffsetX;
				OffsetY = pOffsetY;
				Displacement = pDisplacement;
				Spacing = pSpacing;
			}
		}

		/// <summary>
		/// An object representing large image drawing
		/// </summary>
		private class LargeImageDraw {
			/// <summary>
			/// PDF buffered grapchis (only it is optimized for piecewise drawing)
			/// </summary>
			PDFGraphicsGDIBuffered mGraphics;

			/// <summary>
			/// Image attributes
			/// </summary>
			ImageAttributes mImageAttributes;

			/// <summary>
			/// Draw parameters
			/// </summary>
			DrawParams mDrawParams;

			/// <summary>
			/// Image de transformation matrix
			/// </summary>
			float[] mIDT;

			/// <summary>
			/// STates, whether additional masking was added
			/// </summary>
			bool mSafMasked;

			/// <summary>
			/// State whether image was drawn sucesssuly
			/// </summary>
			bool mSSuccess;
			/// <summary>
			/// State, whether the image transformation was already applied
			/// </summary>
			bool mSSMaskBuildUp;

			/// <summary>
			/// Returns LargeImageDraw object if it is valid for given PDFGraphics object
			/// </summary>
			/// <param name="pGraphics"></param>
			/// <param name="pImageAttributes"></param>
			/// <param name="pDrawParams"></param>
			/// <returns></returns>
			internal static LargeImageDraw GetInstance(APDFGraphics pGraphics, ImageAttributes pImageAttributes, DrawParams pDrawParams) {
				// Piecewise drawing needs the buffered GDI graphics. For any other graphics this
				// returns null, and callers must handle that.
				if (pGraphics is PDFGraphicsGDIBuffered) {
					return new LargeImageDraw(pGraphics as PDFGraphicsGDIBuffered, pImageAttributes, pDrawParams);
				}
				else {
					return null;
				}
			}

			private LargeImageDraw(PDFGraphicsGDIBuffered pGraphics, ImageAttributes pImageAttributes, DrawParams pDrawParams) {
				mGraphics = pGraphics;
				mImageAttributes = pImageAttributes;
				mDrawParams = pDrawParams;
				mSSMaskBuildUp = false;
				mSafMasked = false;
			}

			/// <summary>
			/// Applies transformations
			/// </summary>
			private void ApplyIDT(ADrawImage pADrawImage) {
				// The image de-transformation is applied at most once per hooked image, and only
				// when HookDraw found a matrix. The flag is set even when no matrix exists, so
				// later calls do nothing until the next HookDraw.
				if (!mSSMaskBuildUp && mIDT != null) {
					pADrawImage.TransformPoints(mIDT);
				}
				mSSMaskBuildUp = true;
			}

			/// <summary>
			/// Draws large image part
			/// </summary>
			/// <param name="pDrawImageLarge2"></param>
			/// <param name="pIndex"></param>
			internal void DrawImagePiece(DrawImageLarge2 pDrawImageLarge2, int pIndex) {
				// Colour-mask images and images already drawn through a forced mask are not drawn
				// here, and Success stays false for them.
				if (!pDrawImageLarge2.IsImageMaskColor && !mSafMasked) {
					ApplyIDT(pDrawImageLarge2);
					if (mDrawParams.Dim) {						  
						// When dimming is requested, the image attributes are used and the dim
						// value is truncated to an int.
						mGraphics.DrawImageIndex(pDrawImageLarge2, pIndex, mImageAttributes, (int) mDrawParams.DimValue);
					}
					else {							
						mGraphics.DrawImageIndex(pDrawImageLarge2, pIndex);
					}
					mSSuccess = true;
				}
			}

			/// <summary>
			/// Prepare hooks for next image drawing
			/// </summary>
			/// <param name="pCommand"></param>
			internal void HookDraw(GCommand pCommand) {
				// Resets all per-image state so that nothing from the previous image leaks into
				// this one.
				mSSuccess = false;
				mSSMaskBuildUp = false;
				mSafMasked = false;
				mIDT = null;
				switch (pCommand.CommandEnum) {
					case GCommandEnum.ImageDo:
						// The optional matrix sits at index 2 for ImageDo and at index 3 for
						// ImageDoPattern. Shorter command data leaves it null.
						if (pCommand.CommandData.Length > 2) {
							mIDT = (float[])pCommand.CommandData[2];
						}
						break;
					case GCommandEnum.ImageDoPattern:
						if (pCommand.CommandData.Length > 3) {
							mIDT = (float[])pCommand.CommandData[3];
						}
						break;
				}
			}

			/// <summary>
			/// Prepare drawing commands to be able drawing large image piecewise
			/// </summary>
			/// <param name="pDraw"></param>
			/// <param name="pCommand"></param>
			/// <param name="pDrawImage"></param>
			internal static void OverrideDrawCommand(LargeImageDraw pDraw, GCommand pCommand, ADrawImage pDrawImage) {
				// The command is rewritten in place. Its first data slot now holds the prepared
				// draw image, and its kind becomes a Put command.
				pCommand.CommandData[0] = pDrawImage;
				if (pDraw != null) {
					// With a LargeImageDraw, the matrix captured by HookDraw is applied through
					// ApplyIDT, so it runs only once. Without one, the matrix is read straight
					// from the command data below.
					pDraw.ApplyIDT(pDrawImage);
					switch (pCommand.CommandEnum) {
						case GCommandEnum.ImageDo:
							pCommand.CommandEnum = GCommandEnum.PutADrawImage;
							break;
						case GCommandEnum.ImageDoPattern:
							// Only colour-mask images keep the pattern variant. Everything else is
							// drawn as a plain image.
							pCommand.CommandEnum = !pDrawImage.IsImageMaskColor ? GCommandEnum.PutADrawImage : GCommandEnum.PutADrawImagePattern;
							break;
					}
				}
				else {
					switch (pCommand.CommandEnum) {
						case GCommandEnum.ImageDo:
							pCommand.CommandEnum = GCommandEnum.PutADrawImage;
							if (pCommand.CommandData.Length > 2) {
								pDrawImage.TransformPoints((float[])pCommand.CommandData[2]);
							}

							break;
						case GCommandEnum.ImageDoPattern:
							pCommand.CommandEnum = !pDrawImage.IsImageMaskColor ? GCommandEnum.PutADrawImage : GCommandEnum.PutADrawImagePattern;
							if (pCommand.CommandData.Length > 3) {
								pDrawImage.TransformPoints((float[])pCommand.CommandData[3]);
							}
							break;
					}
				}
			}

			/// <summary>
			/// Returns <code>true</code> if large image was drawn at least once
			/// </summary>
			public bool Success {
				get {
					return mSSuccess;
				}
			}

			/// <summary>
			/// Indicates whether forced mask od an image was used
			/// </summary>
			public bool SMasked {
				get {
					return mSafMasked;
				}
				set {
					mSafMasked = value;
				}
			}
		}

		/// <summary>
		/// This class takes care of the graphics state save and restoration
		/// </summary>
		private class RestoreState {

			#region LINE_WIDTH

			/// <summary>
			/// true if LineWidth was set
			/// </summary>
			bool mLW;

			/// <summary>
			/// saved linewidth
			/// </summary>
			float mLWV;

			#endregion

			#region LINE_CAP

			/// <summary>
			/// true if LineCap was set
			/// </summary>
			bool mLC;

			/// <summary>
			/// saved linecap
			/// </summary>
			PDFLineCap mLCV;

			#endregion

			#region LINE_JOIN

			/// <summary>
			/// true if LineJoin was set
			/// </summary>
			bool mLJ;

			/// <summary>
			/// saved linejoin
			/// </summary>
			PDFLineJoin mLJV;

			#endregion

			#region MITER_LIMIT

			/// <summary>
			/// true if MiterLimit was set
			/// </summary>
			bool mML;

			/// <summary>
			/// saved miterlimit
			/// </summary>
			float mMLV;

			#endregion

			#region FILL_COLOR

			/// <summary>
			/// true if FillColor was set
			///</summary>
			bool mFC;

			/// <summary>
			/// saved fill color
			/// </summary>
			private Color mFCV;

			#endregion

			#region STROKE_COLOR

			/// <summary>
			/// true if StrokeColor was set
			/// </summary>
			bool mSC;

			/// <summary>
			/// saved stroke color
			/// </summary>
			private Color mSCV;

			#endregion

			public RestoreState() {
				Clear();
			}

			/// <summary>
			/// Clears only the set flags. The stored values remain but are ignored until they are
			/// set again.
			/// </summary>
			public void Clear() {
				mLW = false;
				mLC = false;
				mLJ = false;
				mML = false;
				mFC = false;
				mSC = false;
			}

			public bool IsLineWidthSet {
				get {
					return mLW;
				}
			}
			public float LineWidth {
				get {
					return mLWV;
				}
				set {
					// Only the first value set after Clear is kept, so the earliest saved state
					// survives repeated changes. Later sets only mark the flag again.
					if (!mLW) {
						mLWV = value;
					}
					mLW = true;
				}
			}

			public bool IsLineCapSet {
				get {
					return mLC;
				}
			}
			public PDFLineCap LineCap {
				get {
					return mLCV;
				}
				set {
					// Same first-write-wins rule as LineWidth.
					if (!mLC) {
						mLCV = value;
					}
					mLC = true;
				}
			}

			public bool IsLineJoinSet {
				get {
					return mLJ;
				}
			}
			public PDFLineJoin LineJoin {
				get {
					return mLJV;
				}
				set {
					// Same first-write-wins rule as LineWidth.
					if (!mLJ) {
						mLJV = value;
					}
					mLJ = true;
				}
			}

			public bool IsMiterLimitSet {
				get {
					return mML;
				}
			}
			public float MiterLimit {
				get {
					return mMLV;
				}
				set {
					// Same first-write-wins rule as LineWidth.
					if (!mML) {
						mMLV = value;
					}
					mML = true;
				}
			}

			public bool IsFillColorSet {
				get {
					return mFC;
				}
			}
			public Color FillColor {
				get {
					return mFCV;
				}
				set {
					// Same first-write-wins rule as LineWidth.
					if (!mFC) {
						mFCV = value;
					}
					mFC = true;
				}
			}

			public bool IsStrokeColorSet {
				get {
					return mSC;
				}
			}
			public Color StrokeColor {
				get {
					return mSCV;
				}
				set {
					// Same first-write-wins rule as LineWidth.
					if (!mSC) {
						mSCV = value;
					}
					mSC = true;
				}
			}

			/// <param name="pPDFGraphics">PDFGraphics context</param>
			public void Restore(APDFGraphics pPDFGraphics) {
			}
		}

		/// <summary>
		/// Sets new clipping path and paints it according clipping enum.
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <param name="cp">Draws clipping path to stream. May be null.</param>
		/// <param name="pClipping">Draws using Winding or Alternate mode, else doesn't draw.</param>
		private void SetClipping(APDFGraphics pGraphics, IPDFGraphicsPath cp, ClippingEnum pClipping) {
			// cp is dereferenced for both clipping modes, so it may be null only when pClipping is
			// None.
			switch (pClipping) {
				case ClippingEnum.None:
					break;
				case ClippingEnum.NonZeroWinding:
					cp.FillMode = FillMode.Winding;
					// Winding clip paths with coordinates outside plus or minus 32000 are skipped
					// entirely, so the current clip stays unchanged. Odd-even paths get no such
					// check.
					if (!cp.CheckRange(-32000f, 32000f)) {
						return;
					}
					pGraphics.ClipPathIntersect(cp);
					break;
				case ClippingEnum.OddEven:
					cp.FillMode = FillMode.Alternate;
					pGraphics.ClipPathIntersect(cp);
					break;
			}
		}

		/// <summary>
		/// Sets new clipping path and paints it according clipping enum.
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <param name="pRectangle">Draws clipping path to stream. May be null.</param>
		/// <param name="pClipping">Draws using Winding or Alternate mode, else doesn't draw.</param>
		private void SetClipping(APDFGraphics pGraphics, RectangleF pRectangle, ClippingEnum pClipping) {
			switch (pClipping) {
				case ClippingEnum.None:
					break;
				case ClippingEnum.NonZeroWinding:
				case ClippingEnum.OddEven:
					float[] ctm = pGraphics.TransformElements;
					RectangleF pRo = PDFRectangle.TransformRectangle(ctm, pRectangle);
					// PDFNumber.Equals here tells an unrotated matrix from a rotated or skewed
					// one. When rectangle width maps to device width, a side thinner than one
					// device pixel is widened by rectangle size times 0.5 divided by the device
					// size. A 0.2 unit wide rectangle that maps to 0.25 pixels grows by 0.2 * 2 on
					// each side, which is about one device pixel in total, so the clip never
					// shrinks to nothing.
					if (PDFNumber.Equals(ctm[0], 0) != 0) {
						if (pRo.Width < 1) {
							pRectangle.Inflate(pRectangle.Width * (0.5f / pRo.Width), 0);
						}
						if (pRo.Height < 1) {
							pRectangle.Inflate(0, pRectangle.Height * (0.5f / pRo.Height));
						}
					}
					else {
						if (pRo.Width < 1) {
							pRectangle.Inflate(0, pRectangle.Height * (0.5f / pRo.Width));
						}
						if (pRo.Height < 1) {
							pRectangle.Inflate(pRectangle.Width * (0.5f / pRo.Height), 0);
						}
					}
					pGraphics.ClipPathIntersect(pRectangle);
					break;
			}
		}
	}
}
