/*
 * Holds one PDF graphics state for the SharpDX renderer: fill and stroke colors with their alphas,
 * pen settings, dash data, blend mode, soft-mask bytes, a 3x2 transform and a clip path.
 * Initialize loads defaults plus the graphics object's current transform, and Clone copies the
 * values into a new state, taking the transform and clip only for the listed clone kinds. Apply
 * pushes the values onto a brush and pen and, when asked, onto the graphics object's transform and
 * clip. The opacity setters keep each alpha in 0–255 and fold it into the matching color, and the
 * color setters reuse the stored alpha. The NonDashedLineWidth methods save and restore the stroke
 * width, using -1 to mean nothing is saved.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	using System;
	using System.Linq;

	using Mirilix.Core.Utilities.Graphics;
	using Mirilix.Core.Graphics;
	using Mirilix.Core.Utilities.GraphicsUtil;
	using DradeZa;
	using DradeZa.PDFGraphics;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
	using SharpDX;

	public class PDFGraphicsStateDX : IPDFGraphicsState, IDisposable
	{
		/// <summary>
		/// Transform that Apply writes to PDFGraphicsDX.Transform3x2; it is read and written
		/// through CM3x2.
		/// </summary>
		private Matrix3x2 _Matrix;
		private IPDFClipPath _Clip;
		/// <summary>
		/// Soft-mask bytes; any non-null value makes IsBlendModeNormal false.
		/// </summary>
		private byte[] _SMaskData;
		private BBColor _FillColor;
		private BBColor _StrokeColor;
		/// <summary>
		/// Both alphas are kept in 0–255 by the opacity setters and mirrored into the alpha of the
		/// matching color.
		/// </summary>
		private byte _StrokeAlpha;
		private byte _FillAlpha;
		private float _StrokeWidth;
		private float _StrokeMiterLimit;
		private PDFLineCap _StrokeLineCap;
		private PDFLineJoin _StrokeLineJoin;
		private PDFDashStyle _StrokeDashStyle;
		private float _StrokeDashOffset;
		private float[] _StrokeDashPattern;
		/// <summary>
		/// Set from the clone constructor argument, or to Matrix by Initialize.
		/// </summary>
		private GSCloneEnum _CloneEnum;
		/// <summary>
		/// Stroke width saved by NonDashedLineWidthSave; -1 means no width is saved.
		/// </summary>
		private float _NonDashedScale;

		public PDFGraphicsStateDX(APDFGraphics pPDFGraphics)
		{
			this.Initialize(pPDFGraphics);
		}

		/// <summary>
		/// The private clone ctor for the clone method
		/// </summary>
		private PDFGraphicsStateDX(PDFGraphicsStateDX pCopy, GSCloneEnum pCloneEnum)
		{
			this._CloneEnum = pCloneEnum;

			// Every value field is copied whatever the clone kind; the dash pattern and soft-mask
			// arrays are shared with the source, not copied.
			this._StrokeAlpha = pCopy._StrokeAlpha;
			this._FillAlpha = pCopy._FillAlpha;

			this._BlendMode = pCopy._BlendMode;
			this._SMaskData = pCopy._SMaskData;
            this._NonDashedScale = pCopy._NonDashedScale;

            this._FillColor = pCopy._FillColor;
            this._StrokeColor = pCopy._StrokeColor;

            this._StrokeWidth = pCopy._StrokeWidth;
            this._StrokeLineCap = pCopy._StrokeLineCap;
            this._StrokeLineJoin = pCopy._StrokeLineJoin;
            this._StrokeMiterLimit = pCopy._StrokeMiterLimit;
            this._StrokeDashOffset = pCopy._StrokeDashOffset;
            this._StrokeDashPattern = pCopy._StrokeDashPattern;
            this._StrokeDashStyle = pCopy._StrokeDashStyle;

			// Only these kinds copy the transform and clip. For None or any other value the matrix
			// keeps its default all-zero value and the clip stays null. A non-null clip goes
			// through its Clone method, and a null clip stays null.
			switch (pCloneEnum)
			{
				case GSCloneEnum.Full:
				case GSCloneEnum.FullwText:
				case GSCloneEnum.MatrixwText:
				case GSCloneEnum.MatrixValue:
				case GSCloneEnum.Value:
				case GSCloneEnum.Matrix:
					this._Clip = pCopy._Clip != null ? pCopy._Clip.Clone() : null;
					this._Matrix = pCopy._Matrix;
					break;
				case GSCloneEnum.None:
				default:
					break;
			}
		}

		/// <summary>
		/// Returns a deep copy of this instance
		/// </summary>
		/// <returns>A copy of this instance</returns>
		public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
		{
			return new PDFGraphicsStateDX(this, pCloneEnum);
		}

		/// <summary>
		/// Releases all resources used by this PDF object
		/// </summary>
		public void Dispose()
		{
			// The clip is cast to IDisposable, so a clip that does not implement it throws here;
			// clearing the field makes a second Dispose do nothing.
			if (this._Clip != null)
			{
				((IDisposable)this._Clip).Dispose();
			}
			this._Clip = null;
		}

		/// <summary>
		/// Initializes this state with the PDF graphics objects current state
		/// </summary>
		public void Initialize(APDFGraphics pPDFGraphics)
		{
			//Remember to add it to the apply routine
			this._FillColor = BBColor.Black;
			this._StrokeColor = BBColor.Black;

			this._StrokeWidth = 1.0f;
			this._StrokeLineCap = PDFLineCap.Butt;
			this._StrokeLineJoin = PDFLineJoin.Miter;
			this._StrokeMiterLimit = 10;
			this._StrokeDashOffset = 0;
			this._StrokeDashPattern = null;
			this._StrokeDashStyle = PDFDashStyle.Solid;

            // pPDFGraphics must be a PDFGraphicsDX, since otherwise the as cast yields null and
            // reading Transform3x2 throws.
            this._Matrix = (pPDFGraphics as PDFGraphicsDX).Transform3x2;
			this._Clip = null;
			this._StrokeAlpha = 255;
			this._FillAlpha = 255;

            this._NonDashedScale = -1;

			this._CloneEnum = GSCloneEnum.Matrix;

			this._BlendMode = BlendModeEnum.Normal;
			this._SMaskData = null;
		}

		public void SetClipCM(APDFGraphics pGraphics)
		{

		}

		public void DisposeClipCM()
		{
            
		}		

		/// <summary>
		/// The clipping region
		/// </summary>
		public IPDFClipPath ClipPath
		{
			get { return this._Clip; }
			set { this._Clip = value; }
		}

		public BBMatrix CM
		{
			// Callers must use CM3x2 instead; both accessors of this BBMatrix property throw.
			get { throw new Exception("do not use this api"); }
			set { throw new Exception("do not use this api"); }
		}

		public Matrix3x2 CM3x2
		{
			get { return this._Matrix; }
			set { this._Matrix = value; }
		}

		/// <summary>
		/// The blend mode of the active graphics state
		/// </summary>
		public BlendModeEnum BlendMode
		{
			get { return _BlendMode; }
			set { _BlendMode = value; }
		}
		private BlendModeEnum _BlendMode;

		/// <summary>
		/// Returns true if the blend mode is set to normal/default
		/// which means that there should be no special rendering of
		/// transparency groups
		/// </summary>
		public bool IsBlendModeNormal
		{
			get
			{
				// A soft mask always counts as non-normal, whatever the blend mode or preference.
				if (this._SMaskData != null)
				{
					return false;
				}

				// With the blend-mode preference off, every mode counts as normal.
				return !APreferences.Keg.BlendModes || this._BlendMode == BlendModeEnum.Normal;
			}
		}

		/// <summary>
		/// The fill opacity
		/// </summary>
		public int FillOpacity
		{
			get
			{
				return this._FillAlpha;
			}

			set
			{
				// Clamp to a byte, so 300 becomes 255 and -5 becomes 0, then rebuild the fill
				// color with that alpha.
				if (value < 0)
				{
					this._FillAlpha = 0;
				}
				else if (value > byte.MaxValue)
				{
					this._FillAlpha = byte.MaxValue;
				}
				else
				{
					this._FillAlpha = (byte)value;
				}

				this._FillColor = BBColor.FromArgb(this._FillAlpha, this._FillColor);
			}
		}

		/// <summary>
		/// The stroking opacity
		/// </summary>
		public int StrokeOpacity
		{
			get
			{
				return this._StrokeAlpha;
			}

			set
			{
				// Same clamp as FillOpacity, applied to the stroke alpha and the stroke color.
				if (value < 0)
				{
					this._StrokeAlpha = 0;
				}
				else if (value > byte.MaxValue)
				{
					this._StrokeAlpha = byte.MaxValue;
				}
				else
				{
					this._StrokeAlpha = (byte)value;
				}

				this._StrokeColor = BBColor.FromArgb(this._StrokeAlpha, this._StrokeColor);
			}
		}

		public byte[] SMaskData
		{
			get { return this._SMaskData; }
			set { this._SMaskData = value; }
		}

		public BBColor FillColor
		{
			get
			{
				return this._FillColor;
			}

			set
			{
				// The alpha of the assigned color is replaced by the stored fill alpha, so an
				// opacity set earlier survives a color change.
				this._FillColor = BBColor.FromArgb(this._FillAlpha, value);
			}
		}

		public BBColor StrokeColor
		{
			get
			{
				return this._StrokeColor;
			}

			set
			{
				// As with FillColor, the stored stroke alpha replaces the assigned color's alpha.
				this._StrokeColor = BBColor.FromArgb(this._StrokeAlpha, value);
			}
		}

		public float StrokeWidth
		{
			get
			{
				return this._StrokeWidth;
			}

			set
			{
				this._StrokeWidth = value;
			}
		}

		public float StrokeMiterLimit
		{
			get
			{
				return this._StrokeMiterLimit;
			}

			set
			{
				this._StrokeMiterLimit = value;
			}
		}

		public PDFLineCap StrokeLineCap
		{
			get
			{
				return this._StrokeLineCap;
			}

			set
			{
				this._StrokeLineCap = value;
			}
		}

		public PDFLineJoin StrokeLineJoin
		{
			get
			{
				return this._StrokeLineJoin;
			}

			set
			{
				this._StrokeLineJoin = value;
			}
		}

		public PDFDashStyle StrokeDashStyle
		{
			get
			{
				return this._StrokeDashStyle;
			}

			set
			{
				this._StrokeDashStyle = value;
				// Switching back to Solid drops any custom pattern and offset, so Apply does not
				// set them on the pen again.
				if (value == PDFDashStyle.Solid)
				{
					this._StrokeDashPattern = null;
					this._StrokeDashOffset = 0;
				}
			}
		}

		public float StrokeDashOffset
		{
			get
			{
				return this._StrokeDashOffset;
			}

			set
			{
				this._StrokeDashOffset = value;
			}
		}

		public float[] StrokeDashPattern
		{
			get
			{
				return this._StrokeDashPattern;
			}

			set
			{
				this._StrokeDashPattern = value;
			}
		}

		public void NonDashedLineWidthSave()
		{
			// Saves the current width; calling it again overwrites the earlier saved width.
			this._NonDashedScale = this._StrokeWidth;
		}

		public void NonDashedLineWidthRestore()
		{
			// Restores only if a width was saved, then marks it consumed, so a second restore
			// leaves the width alone.
			if (this._NonDashedScale != -1)
			{
				this._StrokeWidth = this._NonDashedScale;
				this._NonDashedScale = -1;
			}
		}

		public void NonDashedLineWidthReset()
		{
			this._NonDashedScale = -1;
		}

		public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
		{
			pBrush.Color = this._FillColor;
			pPen.Color = this._StrokeColor;
			pPen.Width = this._StrokeWidth;
			pPen.StrokeLineCap = this._StrokeLineCap;
			pPen.StrokeLineJoin = this._StrokeLineJoin;
			pPen.MiterLimit = this._StrokeMiterLimit;
			// The style is set first, and a non-null custom pattern then overrides it together
			// with its offset.
			pPen.SetDashPattern(this._StrokeDashStyle);

			if (this._StrokeDashPattern != null)
			{
				pPen.SetDashPattern(this._StrokeDashPattern, this._StrokeDashOffset);
			}

			if (pUpdateGraphics)
			{
				// The clip is reset before the transform and clip are replaced; like Initialize,
				// this needs a PDFGraphicsDX.
				pPDFGraphics.ResetClip();
				(pPDFGraphics as PDFGraphicsDX).Transform3x2 = this._Matrix;

				(pPDFGraphics as PDFGraphicsDX).ClipPath = this._Clip;
			}
		}

		/// <summary>
		/// Sets the pen to the stroke width and dashes divided by the text scale, so they come out at
		/// their intended size once the text matrix scales them up.
		/// </summary>
		public void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale)
		{
			// Example: width 2 with text scale 4 gives 0.5, which the text matrix scales back to
			// 2; a scale of 0 gives an infinite float width.
			pPen.Width = this._StrokeWidth / pTextScale;
			if (this._StrokeDashStyle == PDFDashStyle.Custom)
			{
				// A Custom style with a null pattern passes null through the ?. operator. With
				// Solid, the pen's dash setting is left as it was.
				pPen.SetDashPattern(this._StrokeDashPattern?.Select(f => f / pTextScale).ToArray(), this._StrokeDashOffset / pTextScale);
			}
			else if (this._StrokeDashStyle != PDFDashStyle.Solid)
			{
				pPen.SetDashPattern(this._StrokeDashStyle);
			}
		}

		/// <summary>
		/// Sets the pen to the stroke width and dash style of this state.
		/// </summary>
		public void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen)
		{
			// Unlike the font variant, this also sets Solid on the pen and uses the stored pattern
			// and offset unscaled.
			pPen.Width = this._StrokeWidth;
			if (this._StrokeDashStyle == PDFDashStyle.Custom)
			{
				pPen.SetDashPattern(this._StrokeDashPattern, this._StrokeDashOffset);
			}
			else
			{
				pPen.SetDashPattern(this._StrokeDashStyle);
			}
		}

		public bool CompareTransparency(IPDFGraphicsState pOther)
		{
			// Returns true when the blend mode, fill opacity or stroke opacity differ, so true
			// means the transparency settings are not the same.
			return (this.BlendMode != pOther.BlendMode ||
				this.FillOpacity != pOther.FillOpacity ||
				this.StrokeOpacity != pOther.StrokeOpacity);
		}
	}
}
