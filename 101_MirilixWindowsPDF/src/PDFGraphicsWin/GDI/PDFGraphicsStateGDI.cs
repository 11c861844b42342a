/*
 * Holds one snapshot of the drawing state for GDI rendering: colours with their alpha, stroke
 * settings, dash data, transform, clip path, blend mode and soft-mask bytes. Initialize sets the
 * defaults and creates a fresh clip path from the graphics object. Clone copies the values, and
 * deep-copies the clip path and transform only for the transparency-clip clone kinds. Apply pushes
 * the stored values onto a brush and pen and, when asked, onto the graphics transform and clip.
 * The state owns its clip path and disposes it in SetClipCM and DisposeClipCM.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.GUI.Logger;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.GUI.Drawing;
using Mirilix.Windows.GUI.Drawing.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	public class PDFGraphicsStateGDI : IPDFGraphicsState, IDisposable
	{
		private Mirilix.Core.Graphics.BBMatrix cm;

		private IPDFClipPath clipPath;

		private BlendModeEnum blendMode;

		private byte[] sMaskData;

		private Mirilix.Core.Graphics.BBColor fillColor;

		private Mirilix.Core.Graphics.BBColor strokeColor;

		private byte strokeOpacity;

		private byte fillOpacity;

		private float strokeWidth;

		private float miterLimit;

		private PDFLineCap lineCap;

		private PDFLineJoin lineJoin;

		private PDFDashStyle dashStyle;

		private float dashOffset;

		private float[] dashPattern;

		private GSCloneEnum cloneEnum;

		private float savedLineWidth;

		public PDFGraphicsStateGDI(APDFGraphics pPDFGraphics)
		{
			this.Initialize(pPDFGraphics);
		}

		/// <summary>
		/// Copies every value field. The sMaskData and dashPattern arrays are shared by reference
		/// with the source, not duplicated.
		/// </summary>
		private PDFGraphicsStateGDI(PDFGraphicsStateGDI pCopy, GSCloneEnum pCloneEnum)
		{
			this.cloneEnum = pCloneEnum;
			this.strokeOpacity = pCopy.strokeOpacity;
			this.fillOpacity = pCopy.fillOpacity;
			this.blendMode = pCopy.blendMode;
			this.sMaskData = pCopy.sMaskData;
			this.savedLineWidth = pCopy.savedLineWidth;
			this.fillColor = pCopy.fillColor;
			this.strokeColor = pCopy.strokeColor;
			this.strokeWidth = pCopy.strokeWidth;
			this.lineCap = pCopy.lineCap;
			this.lineJoin = pCopy.lineJoin;
			this.miterLimit = pCopy.miterLimit;
			this.dashOffset = pCopy.dashOffset;
			this.dashPattern = pCopy.dashPattern;
			this.dashStyle = pCopy.dashStyle;
			GSCloneEnum cloneKind = pCloneEnum;
			// The unsigned subtraction is true when cloneKind is
			// SemiClonedForTransparencyClipAppliedEnd or the enum value just after it, so four
			// kinds in all get their own clip path and matrix. For any other kind clipPath stays
			// null and cm keeps its default value, so a clip must be set, for example through
			// SetClipCM, before Apply is called with pUpdateGraphics.
			if (cloneKind == GSCloneEnum.TransparencyClip || cloneKind == GSCloneEnum.FullWithTransparencyClip || (uint)(cloneKind - GSCloneEnum.SemiClonedForTransparencyClipAppliedEnd) <= 1u)
			{
				this.clipPath = pCopy.clipPath.Clone();
				this.cm = pCopy.cm.Clone();
			}
		}

		public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
		{
			return new PDFGraphicsStateGDI(this, pCloneEnum);
		}

		public void Dispose()
		{
			this.DisposeClipCM();
		}

		public void Initialize(APDFGraphics pPDFGraphics)
		{
			this.fillColor = Mirilix.Core.Graphics.BBColor.Black;
			this.strokeColor = Mirilix.Core.Graphics.BBColor.Black;
			this.strokeWidth = 1f;
			this.lineCap = PDFLineCap.Butt;
			this.lineJoin = PDFLineJoin.Miter;
			this.miterLimit = 10f;
			this.dashOffset = 0f;
			this.dashPattern = null;
			this.dashStyle = PDFDashStyle.Solid;
			this.cm = Mirilix.Core.Graphics.BBMatrix.Identity;
			this.clipPath = pPDFGraphics.CreateClipPath();
			this.strokeOpacity = 255;
			this.fillOpacity = 255;
			// -1 marks that no width is saved; NonDashedLineWidthRestore checks for it.
			this.savedLineWidth = -1f;
			this.cloneEnum = GSCloneEnum.ClonedValuesOnly;
			this.blendMode = BlendModeEnum.Normal;
			this.sMaskData = null;
		}

		/// <summary>
		/// Disposes the current clip, then adopts the graphics object's transform and clip path.
		/// The adopted clip is disposed by this state later, in DisposeClipCM or in the next
		/// SetClipCM.
		/// </summary>
		public void SetClipCM(APDFGraphics pGraphics)
		{
			if (this.clipPath != null)
			{
				this.clipPath.Dispose();
			}
			this.cm = pGraphics.Transform;
			this.clipPath = pGraphics.ClipPath;
		}

		public void DisposeClipCM()
		{
			if (this.clipPath != null)
			{
				this.clipPath.Dispose();
			}
			// Nulling the field after disposing makes a second call a no-op instead of a second
			// Dispose.
			this.clipPath = null;
		}

		public IPDFClipPath ClipPath
		{
			get
			{
				return this.clipPath;
			}
			set
			{
				this.clipPath = value;
			}
		}

		public Mirilix.Core.Graphics.BBMatrix CM
		{
			get
			{
				return this.cm;
			}
			set
			{
				this.cm = value;
			}
		}

		public BlendModeEnum BlendMode
		{
			get
			{
				return this.blendMode;
			}
			set
			{
				this.blendMode = value;
			}
		}

		public bool IsBlendModeNormal
		{
			get
			{
				// A soft mask always makes the state non-normal, whatever the blend mode. Without
				// one, the mode counts as normal whenever the BlendModes preference is off.
				if (this.sMaskData != null)
				{
					return false;
				}
				return !DradeZa.APreferences.Keg.BlendModes || this.blendMode == BlendModeEnum.Normal;
			}
		}

		public int FillOpacity
		{
			get
			{
				return (int)this.fillOpacity;
			}
			set
			{
				// Clamps to 0..255 before the byte cast. For example, 300 becomes 255 and -5
				// becomes 0, where a bare cast would wrap 300 to 44. The new alpha is then written
				// into fillColor so the two stay in step.
				if ((float)value < 0f)
				{
					this.fillOpacity = 0;
				}
				else if ((float)value > 255f)
				{
					this.fillOpacity = 255;
				}
				else
				{
					this.fillOpacity = (byte)value;
				}
				this.fillColor = Mirilix.Core.Graphics.BBColor.FromArgb((int)this.fillOpacity, this.fillColor);
			}
		}

		public int StrokeOpacity
		{
			get
			{
				return (int)this.strokeOpacity;
			}
			set
			{
				// Uses the same clamp as FillOpacity, which keeps the alpha of strokeColor equal
				// to strokeOpacity.
				if ((float)value < 0f)
				{
					this.strokeOpacity = 0;
				}
				else if (value > 255)
				{
					this.strokeOpacity = 255;
				}
				else
				{
					this.strokeOpacity = (byte)value;
				}
				this.strokeColor = Mirilix.Core.Graphics.BBColor.FromArgb((int)this.strokeOpacity, this.strokeColor);
			}
		}

		public byte[] SMaskData
		{
			get
			{
				return this.sMaskData;
			}
			set
			{
				this.sMaskData = value;
			}
		}

		public Mirilix.Core.Graphics.BBColor FillColor
		{
			get
			{
				return this.fillColor;
			}
			set
			{
				// The incoming alpha is discarded because the stored colour always carries
				// fillOpacity, so transparency changes only through FillOpacity.
				this.fillColor = Mirilix.Core.Graphics.BBColor.FromArgb((int)this.fillOpacity, value);
			}
		}

		public Mirilix.Core.Graphics.BBColor StrokeColor
		{
			get
			{
				return this.strokeColor;
			}
			set
			{
				this.strokeColor = Mirilix.Core.Graphics.BBColor.FromArgb((int)this.strokeOpacity, value);
			}
		}

		public float StrokeWidth
		{
			get
			{
				return this.strokeWidth;
			}
			set
			{
				this.strokeWidth = value;
			}
		}

		public float StrokeMiterLimit
		{
			get
			{
				return this.miterLimit;
			}
			set
			{
				this.miterLimit = value;
			}
		}

		public PDFLineCap StrokeLineCap
		{
			get
			{
				return this.lineCap;
			}
			set
			{
				this.lineCap = value;
			}
		}

		public PDFLineJoin StrokeLineJoin
		{
			get
			{
				return this.lineJoin;
			}
			set
			{
				this.lineJoin = value;
			}
		}

		public PDFDashStyle StrokeDashStyle
		{
			get
			{
				return this.dashStyle;
			}
			set
			{
				this.dashStyle = value;
				// Switching to Solid drops any pattern and offset, so Apply passes no stale dash
				// data to the pen.
				if (value == PDFDashStyle.Solid)
				{
					this.dashPattern = null;
					this.dashOffset = 0f;
				}
			}
		}

		public float StrokeDashOffset
		{
			get
			{
				return this.dashOffset;
			}
			set
			{
				this.dashOffset = value;
			}
		}

		public float[] StrokeDashPattern
		{
			get
			{
				return this.dashPattern;
			}
			set
			{
				this.dashPattern = value;
			}
		}

		/// <summary>
		/// Save, restore and reset track one earlier width. Restore acts only after a Save and then
		/// clears the marker, so a second Restore changes nothing.
		/// </summary>
		public void NonDashedLineWidthSave()
		{
			this.savedLineWidth = this.strokeWidth;
		}

		public void NonDashedLineWidthRestore()
		{
			if (this.savedLineWidth != -1f)
			{
				this.strokeWidth = this.savedLineWidth;
				this.savedLineWidth = -1f;
			}
		}

		public void NonDashedLineWidthReset()
		{
			this.savedLineWidth = -1f;
		}

		/// <summary>
		/// Colour, width, cap, join and miter limit are always written. DashStyle goes before
		/// DashPattern because the PDFPenGDI DashStyle setter can load a preset pattern and offset.
		/// A stored pattern or a non-zero offset then overrides those preset values; with no
		/// pattern and a zero offset, the preset's values stay.
		/// </summary>
		public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
		{
			pBrush.Color = this.fillColor;
			pPen.Color = this.strokeColor;
			pPen.Width = this.strokeWidth;
			pPen.StrokeLineCap = this.lineCap;
			pPen.StrokeLineJoin = this.lineJoin;
			pPen.MiterLimit = this.miterLimit;
			pPen.DashStyle = this.dashStyle;
			if (this.dashPattern != null)
			{
				pPen.DashPattern = this.dashPattern;
			}
			if (this.dashPattern != null || this.dashOffset != 0f)
			{
				pPen.DashOffset = this.dashOffset;
			}
			if (pUpdateGraphics)
			{
				// The graphics gets a clone of the clip, so this state keeps sole ownership of its
				// own clipPath.
				pPDFGraphics.ResetClip();
				pPDFGraphics.Transform = this.cm;
				pPDFGraphics.ClipPath = this.clipPath.Clone();
			}
		}

		/// <summary>
		/// Returns true when the blend mode or either opacity differs, and false when all three
		/// match. Colours, soft mask and stroke settings are not compared.
		/// </summary>
		public bool CompareTransparency(IPDFGraphicsState pOther)
		{
			return this.BlendMode != pOther.BlendMode || this.FillOpacity != pOther.FillOpacity || this.StrokeOpacity != pOther.StrokeOpacity;
		}
	}
}
