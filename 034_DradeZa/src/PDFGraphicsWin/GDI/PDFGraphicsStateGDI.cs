#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using LineCap = System.Drawing.Drawing2D.LineCap;
using LineJoin = System.Drawing.Drawing2D.LineJoin;

#endregion

namespace DradeZa.PDFGraphicsWin.GDI
{
	/// <summary>
	/// The Complete GDI implementation of the GraphicsState
	/// </summary>
	public class PDFGraphicsStateGDI : IPDFGraphicsState
	{
		#region Fields

		#region Graphics

		/// <summary>
		/// The whole graphics state saved here to used as needed
		/// </summary>
		public GraphicsState GraphicsState;

		/// <summary>
		/// Another whole graphics state saved here to used as needed
		/// </summary>
		/// <remarks>
		/// This is the PDF forms editor foreground
		/// </remarks>
		public GraphicsState ForegroundGraphicsState;

		private BBMatrix m_oCM;

		#endregion

		#region Transparency

		private byte m_iStrokeOpacity;

		private byte m_iFillOpacity;

		private BlendModeEnum m_eBlendMode;

		private byte[] m_oSMaskData;

		#endregion

		#region Color

		private BBColor m_oFillColor;

		private BBColor m_oStrokeColor;

		#endregion

		#region Line Style

		private float m_fStrokeWidth;

		private float m_fStrokeMiterLimit;

		private PDFLineCap m_eStrokeLineCap;

		private PDFLineJoin m_eStrokeLineJoin;

		// For Stroke operator (S), we need to keep dash style at time of selection
		// so if the dash style the text has is changed before a stroke is called, we still have
		// the proper dash style to use.
		private PDFDashStyle m_eStrokeDashStyle;

		private float m_fStrokeDashOffset;

		private float[] m_oStrokeDashPattern;

		private float m_fNonDashedLineWidth;

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PDFGraphicsState class.
		/// </summary>
		/// <param name="pPDFGraphics">The graphics.</param>
		public PDFGraphicsStateGDI(APDFGraphics pPDFGraphics)
		{
			Initialize(pPDFGraphics);
		}

		/// <summary>
		/// Copy constructor that can optionally copy the matrix
		/// </summary>
		/// <param name="pCopy">The GS to copy</param>
		/// <param name="pCloneEnum">Indicates what should be cloned.</param>
		private PDFGraphicsStateGDI(PDFGraphicsStateGDI pCopy, GSCloneEnum pCloneEnum)
		{
			// Transparency
			m_iStrokeOpacity = pCopy.m_iStrokeOpacity;
			m_iFillOpacity = pCopy.m_iFillOpacity;
			m_eBlendMode = pCopy.m_eBlendMode;
			// The mask array and the dash pattern array below are shared by reference with the
			// source, so changing their contents changes both states.
			m_oSMaskData = pCopy.m_oSMaskData;

			// Line Style
			m_fNonDashedLineWidth = pCopy.m_fNonDashedLineWidth;

			// Color
			m_oFillColor = pCopy.m_oFillColor;
			m_oStrokeColor = pCopy.m_oStrokeColor;

			// Stroke Style
			m_fStrokeWidth = pCopy.m_fStrokeWidth;
			m_eStrokeLineCap = pCopy.m_eStrokeLineCap;
			m_eStrokeLineJoin = pCopy.m_eStrokeLineJoin;
			m_fStrokeMiterLimit = pCopy.m_fStrokeMiterLimit;
			m_fStrokeDashOffset = pCopy.m_fStrokeDashOffset;
			m_oStrokeDashPattern = pCopy.m_oStrokeDashPattern;
			m_eStrokeDashStyle = pCopy.m_eStrokeDashStyle;

			// Every clone kind copies colours, opacity and line style; the kind decides only
			// whether the matrix comes along.
			if (pCloneEnum == GSCloneEnum.Matrix || pCloneEnum == GSCloneEnum.NonStroking || pCloneEnum == GSCloneEnum.Stroking)
			{
				// The matrix is copied only for the Matrix, NonStroking and Stroking clone kinds;
				// for any other kind m_oCM stays null, so the clone needs CM set before Apply
				// assigns it to the graphics.
				m_oCM = pCopy.m_oCM.Clone();
			}
		}

		#endregion

		#region IPDFGraphicsState methods

		///<summary>
		/// Clones a graphics state and optionally copies the Matrix.
		///</summary>
		///<param name="pCloneEnum">Indicates what should be cloned.</param>
		///<returns>Clone of this PDFGraphicsState</returns>
		public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
		{
			return new PDFGraphicsStateGDI(this, pCloneEnum);
		}

		/// <summary>
		/// Initializes the Graphics State.
		/// </summary>
		/// <param name="pPDFGraphics">The graphics.</param>
		public void Initialize(APDFGraphics pPDFGraphics)
		{
			// Color
			m_oFillColor = BBColor.Black;
			m_oStrokeColor = BBColor.Black;

			// Stroke style
			m_fStrokeWidth = 1.0f;
			m_eStrokeLineCap = PDFLineCap.Butt;
			m_eStrokeLineJoin = PDFLineJoin.Miter;
			m_fStrokeMiterLimit = 10;
			m_fStrokeDashOffset = 0.0f;
			m_oStrokeDashPattern = null;
			m_eStrokeDashStyle = PDFDashStyle.Solid;

			// CM
			m_oCM = BBMatrix.Identity;

			// Transparency
			m_iStrokeOpacity = 255;
			m_iFillOpacity = 255;

			m_fNonDashedLineWidth = -1f;

			m_eBlendMode = BlendModeEnum.Normal;
			m_oSMaskData = null;
		}

		/// <summary>
		/// Sets the clip CM.
		/// </summary>
		/// <param name="pGraphics">The graphics.</param>
		public void SetClipCM(APDFGraphics pGraphics)
		{
			m_oCM = pGraphics.Transform;
		}

		///<summary>
		/// A matrix that specifies the transformation of coordinates from user space to device space.
		///</summary>
		public BBMatrix CM
		{
			get { return m_oCM; }

			set { m_oCM = value; }
		}

		///<summary>
		/// Blend Mode.
		///</summary>
		public BlendModeEnum BlendMode
		{
			get { return m_eBlendMode; }

			set { m_eBlendMode = value; }
		}

		///<summary>
		/// Indicates if Blend Mode is normal.
		///</summary>
		public bool IsBlendModeNormal
		{
			get
			{
				// A soft mask makes the state count as non-normal even when the blend mode is
				// Normal and blend modes are turned off in preferences.
				if (m_oSMaskData != null)
					return false;
				// With blend modes turned off in preferences, any blend mode other than Normal is
				// treated as Normal.
				if (!APreferences.Keg.BlendModes)
					return true;
				return (m_eBlendMode == BlendModeEnum.Normal);
			}
		}

		///<summary>
		/// Fill opacity represented as a 0 to 255 value, with 0 being transparent and 255 opaque.
		///</summary>
		public int FillOpacity
		{
			get { return m_iFillOpacity; }

			set
			{
				if (value < 0)
					m_iFillOpacity = 0;
				else if (value > 255)
					m_iFillOpacity = 255;
				else
					m_iFillOpacity = (byte)value;
				// The opacity is pushed into the fill colour's alpha at once, so a later FillColor
				// read already carries it; for example 300 is stored as 255 and -5 as 0.
				m_oFillColor = BBColor.FromArgb(m_iFillOpacity, m_oFillColor);
			}
		}

		///<summary>
		/// Stroke opacity represented as a 0 - 255 value, with 0 being transparent and 255 opaque
		///</summary>
		public int StrokeOpacity
		{
			get { return m_iStrokeOpacity; }
			set
			{
				if (value < 0)
					m_iStrokeOpacity = 0;
				else if (value > 255)
					m_iStrokeOpacity = 255;
				else
					m_iStrokeOpacity = (byte)value;
				// Same clamping as fill: the stroke colour's alpha is replaced with the clamped
				// stroke opacity.
				m_oStrokeColor = BBColor.FromArgb(m_iStrokeOpacity, m_oStrokeColor);
			}
		}

		/// <summary>
		/// The data of the current soft mask.
		/// </summary>
		public byte[] SMaskData
		{
			get { return m_oSMaskData; }
			set { m_oSMaskData = value; }
		}

		///<summary>
		/// Color to use when filling the next object.
		///</summary>
		public BBColor FillColor
		{
			get { return m_oFillColor; }
			// Any alpha in the incoming colour is dropped and the current fill opacity is used
			// instead, so opacity and colour may be set in either order.
			set { m_oFillColor = BBColor.FromArgb(m_iFillOpacity, value); }
		}

		///<summary>
		/// Color to use when stroking the next object.
		///</summary>
		public BBColor StrokeColor
		{
			get { return m_oStrokeColor; }
			// The incoming alpha is replaced with the current stroke opacity.
			set { m_oStrokeColor = BBColor.FromArgb(m_iStrokeOpacity, value); }
		}

		///<summary>
		/// The width in which lines are stroked.
		///</summary>
		public float StrokeWidth
		{
			get { return m_fStrokeWidth; }
			set { m_fStrokeWidth = value; }
		}

		///<summary>
		/// Tells at what angle the connections between stroked lines are clipped.
		///</summary>
		public float StrokeMiterLimit
		{
			get { return m_fStrokeMiterLimit; }
			set { m_fStrokeMiterLimit = value; }
		}

		public PDFLineCap StrokeLineCap
		{
			get { return m_eStrokeLineCap; }
			set { m_eStrokeLineCap = value; }
		}

		public PDFLineJoin StrokeLineJoin
		{
			get { return m_eStrokeLineJoin; }
			set { m_eStrokeLineJoin = value; }
		}

		public PDFDashStyle StrokeDashStyle
		{
			get { return m_eStrokeDashStyle; }
			set
			{
				m_eStrokeDashStyle = value;

				// Disabling the pattern resets the offset as well, so that a non-zero
				// offset from an earlier dash pattern is not kept.
				if (value == PDFDashStyle.Solid)
				{
					// Going to Solid clears both the pattern and the offset, so switching back to
					// Custom later needs a new pattern.
					m_oStrokeDashPattern = null;
					m_fStrokeDashOffset = 0.0f;
				}
			}
		}

		public float StrokeDashOffset
		{
			get { return m_fStrokeDashOffset; }
			set { m_fStrokeDashOffset = value; }
		}

		public float[] StrokeDashPattern
		{
			get { return m_oStrokeDashPattern; }
			set { m_oStrokeDashPattern = value; }
		}

		/// <summary>
		/// Saves the width of a dashed line before it gets changed to solid
		/// </summary>
		public void NonDashedLineWidthSave()
		{
			m_fNonDashedLineWidth = m_fStrokeWidth;
		}

		/// <summary>
		/// Restores the width of a dashed line before it got changed to solid
		/// </summary>
		public void NonDashedLineWidthRestore()
		{
			// -1 marks that nothing is saved, so a restore without a save leaves the width
			// unchanged, and each save is restored at most once.
			if (m_fNonDashedLineWidth != -1)
			{
				m_fStrokeWidth = m_fNonDashedLineWidth;
				m_fNonDashedLineWidth = -1;
			}
		}

		/// <summary>
		/// Resets the width of a dashed line before it got changed to solid
		/// </summary>
		public void NonDashedLineWidthReset()
		{
			m_fNonDashedLineWidth = -1;
		}

		/// <summary>
		/// Applies the graphics state.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pUpdateGraphics">if set to <c>true</c> updates the graphics state.</param>
		/// <param name="pBrush"></param>
		/// <param name="pPen"></param>
		public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
		{
			pBrush.Color = m_oFillColor;

			// The colour already holds the stroke opacity as its alpha, so the pen needs no
			// separate opacity.
			pPen.Color = StrokeColor;
			pPen.StrokeLineCap = StrokeLineCap;
			pPen.StrokeLineJoin = StrokeLineJoin;
			pPen.MiterLimit = StrokeMiterLimit;

			if (pUpdateGraphics)
			{
				(pPDFGraphics as PDFGraphicsGDI).ResetClip();
				pPDFGraphics.Transform = m_oCM;
			}

			// Width and dashes go last, because the pen scales a custom pattern by the width it
			// holds at that moment.
			NormalizeLineWidths(pPDFGraphics, pPen);
		}

		/// <summary>
		/// Normalizes the line width based on the text matrix
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pPen"></param>
		/// <param name="pTextScale"></param>
		public void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale)
		{
			// Width and custom dashes are divided by the text scale so they come out at their
			// intended size once the text matrix scales them up; for example width 2 at scale 4
			// gives a pen width of 0.5.
			pPen.Width = m_fStrokeWidth / pTextScale;

			// Solid has no case, so the pen keeps whatever dash style it already had.
			switch (m_eStrokeDashStyle)
			{
				case PDFDashStyle.Dash3On3Off:
				case PDFDashStyle.Dash1On2Off2On:
				case PDFDashStyle.Dash2On1Off:
				case PDFDashStyle.Dash2Off3On:
				case PDFDashStyle.Dash1On3Off2On:
				case PDFDashStyle.GDI_Dash:
				case PDFDashStyle.GDI_DashDot:
				case PDFDashStyle.GDI_DashDotDot:
				case PDFDashStyle.GDI_Dot:
					pPen.SetDashPattern(m_eStrokeDashStyle);
					break;
				case PDFDashStyle.Custom:
					// A null pattern stays null, and the pen then draws the line solid.
					var dashPattern = m_oStrokeDashPattern?.Select(f => f/pTextScale).ToArray();
					var dashOffset = m_fStrokeDashOffset/ pTextScale;
					pPen.SetDashPattern(dashPattern, dashOffset);
					break;
			}
		}

		/// <summary>
		/// Normalizes the line width and applies the dash style to the pen
		/// </summary>
		public void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen)
		{
			// The width passes through CheckWidth before it is set, and the pen uses this adjusted
			// width to scale a custom pattern.
			pPen.Width = pPDFGraphics.CheckWidth(m_fStrokeWidth);
			switch (m_eStrokeDashStyle)
			{
				case PDFDashStyle.Solid:
					pPen.SetDashPattern(m_eStrokeDashStyle);
					break;
				case PDFDashStyle.Dash3On3Off:
				case PDFDashStyle.Dash1On2Off2On:
				case PDFDashStyle.Dash2On1Off:
				case PDFDashStyle.Dash2Off3On:
				case PDFDashStyle.Dash1On3Off2On:
				case PDFDashStyle.GDI_Dash:
				case PDFDashStyle.GDI_DashDot:
				case PDFDashStyle.GDI_DashDotDot:
				case PDFDashStyle.GDI_Dot:
					pPen.SetDashPattern(m_eStrokeDashStyle);
					break;
				case PDFDashStyle.Custom:
					pPen.SetDashPattern(m_oStrokeDashPattern, m_fStrokeDashOffset);
					break;
			}
		}

		/// <summary>
		/// Compares the transparency.
		/// </summary>
		/// <param name="pOther">The other.</param>
		/// <returns><c>true</c> if the transparency differs.</returns>
		public bool CompareTransparency(IPDFGraphicsState pOther)
		{
			return BlendMode != pOther.BlendMode ||
				   FillOpacity != pOther.FillOpacity ||
				   StrokeOpacity != pOther.StrokeOpacity;
		}

		#endregion
	}
}
