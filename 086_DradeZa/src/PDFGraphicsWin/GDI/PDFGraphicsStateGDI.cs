/*
 * Holds the GDI renderer's PDF graphics state: fill and stroke colors with their opacities, line
 * width, cap, join, miter limit, dash settings, current matrix, blend mode and soft mask bytes.
 * Setters keep each color's alpha in step with its opacity. Clone builds a new state from the
 * drawing fields and shares the dash pattern array and mask bytes; it clones the matrix only for
 * the clone kinds that carry one. Apply pushes colors and line styles onto a brush and pen, can
 * reset the clip and set the transform, then scales pen width and dash through
 * NormalizeLineWidths.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.AccessControl;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.GDI
{
	public class PDFGraphicsStateGDI : IPDFGraphicsState
	{
        #region Variables

        /// <summary>
        /// Neither Initialize nor the clone constructor sets this or ForegroundGraphicsState, so a
        /// new or cloned state starts with null in both.
        /// </summary>
        public GraphicsState GraphicsState;
        public GraphicsState ForegroundGraphicsState;
        BBMatrix m_oCM;
        Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum   m_eBlendMode;          // Alpha blend mode
        byte[]          m_oSMaskData;               // For PDF 1.4 soft mask

        /// <summary>
        /// Kept alongside m_oFillColor; both take the fill opacity as alpha whenever FillOpacity
        /// changes.
        /// </summary>
        BBColor          m_oFillColorBeforeInvert;
        BBColor          m_oFillColor;
        BBColor          m_oStrokeColor;            // Stroke and Fill color
        byte            m_iStrokeOpacity; // Stroke opacity
        byte            m_iFillOpacity;   // Fill opacity

        float           m_fStrokeWidth;         // Line width

        float           m_fStrokeMiterLimit;    // Miter limit
        PDFLineCap    m_eStrokeLineCap;       // Line cap style
        PDFLineJoin   m_eStrokeLineJoin;      // Line join style
        PDFDashStyle  m_eStrokeDashStyle;     // Dash style
        float           m_fStrokeDashOffset;    // Dash pattern starting point
        float[]         m_oStrokeDashPattern;   // Dash pattern
        /// <summary>
        /// -1 means no width is saved; NonDashedLineWidthRestore writes back only a value other
        /// than -1.
        /// </summary>
        float           m_fNonDashedLineWidth; // Line width saved while not dashing

        #endregion
        #region Constructors
        public PDFGraphicsStateGDI(APDFGraphics pPDFGraphics)
        {
            Initialize(pPDFGraphics);
        }

        /// <summary>
        /// Copy constructor behind Clone. m_oSMaskData and m_oStrokeDashPattern are array
        /// references, so the clone and its source share the same arrays, and a change to an
        /// element through one is seen by the other.
        /// </summary>
        private PDFGraphicsStateGDI(PDFGraphicsStateGDI pCopy, GSCloneEnum pCloneEnum)
        {
            m_iStrokeOpacity = pCopy.m_iStrokeOpacity;
            m_iFillOpacity = pCopy.m_iFillOpacity;
            m_eBlendMode = pCopy.m_eBlendMode;
            m_oSMaskData = pCopy.m_oSMaskData;
            m_fNonDashedLineWidth = pCopy.m_fNonDashedLineWidth;


            m_oFillColorBeforeInvert = pCopy.m_oFillColorBeforeInvert;
            m_oFillColor = pCopy.m_oFillColor;
            m_oStrokeColor = pCopy.m_oStrokeColor;

            m_fStrokeWidth = pCopy.m_fStrokeWidth;

            m_eStrokeLineCap = pCopy.m_eStrokeLineCap;
            m_eStrokeLineJoin = pCopy.m_eStrokeLineJoin;
            m_fStrokeMiterLimit = pCopy.m_fStrokeMiterLimit;
            m_fStrokeDashOffset = pCopy.m_fStrokeDashOffset;
            m_oStrokeDashPattern = pCopy.m_oStrokeDashPattern;
            m_eStrokeDashStyle = pCopy.m_eStrokeDashStyle;

            // Only these four kinds take a copy of the matrix through BBMatrix.Clone; for any
            // other kind m_oCM keeps its default of null.
            if (pCloneEnum == GSCloneEnum.Matrix || pCloneEnum == GSCloneEnum.MatrixRenderMode ||
                       pCloneEnum == GSCloneEnum.MatrixBrushMode || pCloneEnum == GSCloneEnum.MatrixFontStyle)
            {
                m_oCM = pCopy.m_oCM.Clone();
            }
        }
        #endregion
        #region Clone 
        public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
		{
			return new PDFGraphicsStateGDI(this, pCloneEnum);
		}

        /// <summary>
        /// Resets the drawing fields: black colors at full opacity, width 1, butt caps, miter joins
        /// with limit 10, solid line with no pattern or offset, identity matrix, normal blend and
        /// no soft mask. The graphics argument is not read.
        /// </summary>
        public void Initialize(APDFGraphics pPDFGraphics)
        {
            m_oFillColorBeforeInvert = BBColor.Black;
            m_oFillColor = BBColor.Black;
            m_oStrokeColor = BBColor.Black;
            m_fStrokeWidth = 1.0F;

            m_eStrokeLineCap = PDFLineCap.Butt;
            m_eStrokeLineJoin = PDFLineJoin.Miter;
            m_fStrokeMiterLimit = 10.0F;
            m_fStrokeDashOffset = 0.0F;
            m_oStrokeDashPattern = null;
            m_eStrokeDashStyle = PDFDashStyle.Solid;

            m_oCM = BBMatrix.Identity;
            m_iStrokeOpacity = 255;
            m_iFillOpacity = 255;
            m_fNonDashedLineWidth = -1.0F;

            m_eBlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            m_oSMaskData = null;
        }

        public void SetClipCM(APDFGraphics pGraphics)
        {
            m_oCM = pGraphics.Transform;
        }
        #endregion
        #region Properties

        public BBMatrix CM
        {
            get { return m_oCM; }
            set
            {
                m_oCM = value;
            }
        }

        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
        {
            get { return m_eBlendMode; }
            set { m_eBlendMode = value; }
        }

        /// <summary>
        /// Any soft mask makes blending non-normal. Otherwise blending counts as normal when
        /// APreferences.Keg.BlendModes is false, whatever m_eBlendMode holds, or when the mode is
        /// Normal.
        /// </summary>
        public bool IsBlendModeNormal
        {
            get
            {
                if (m_oSMaskData != null)
                    return false;

                return !APreferences.Keg.BlendModes || (m_eBlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal);
            }
        }

        public int FillOpacity
        {
            get { return m_iFillOpacity; }

            // Clamps into the byte range, then stamps the new alpha on both fill colors so later
            // fills use it. Example: 300 becomes 255, -5 becomes 0, 128 stays 128.
            set
            {
                if (value < 0f)
                    m_iFillOpacity = 0;
                else if (value > 255f)
                    m_iFillOpacity = 255;
                else
                    m_iFillOpacity = (byte)value;

                m_oFillColorBeforeInvert = BBColor.FromArgb(m_iFillOpacity, m_oFillColorBeforeInvert);
                m_oFillColor = BBColor.FromArgb(m_iFillOpacity, m_oFillColor);
            }
        }
        public int StrokeOpacity
        {
            get { return m_iStrokeOpacity; }

            // Same clamp as FillOpacity, applied to the stroke color only.
            set
            {
                if (value < 0f)
                    m_iStrokeOpacity = 0;
                else if (value > 255)
                    m_iStrokeOpacity = 255;
                else
                    m_iStrokeOpacity = (byte)value;

                m_oStrokeColor = BBColor.FromArgb(m_iStrokeOpacity, m_oStrokeColor);
            }
        }
        public byte[] SMaskData
        {
            get { return m_oSMaskData; }
            set { m_oSMaskData = value; }
        }
        public BBColor FillColorBeforeInvert
        {
            get { return m_oFillColorBeforeInvert; }
            set
            {
                // Rebuilt with m_iFillOpacity as alpha, so the fill opacity rather than the alpha
                // passed in decides transparency.
                m_oFillColorBeforeInvert = BBColor.FromArgb(m_iFillOpacity, value);
            }
        }

        public BBColor FillColor
        {
            get { return m_oFillColor; }
            set
            {
                m_oFillColor = BBColor.FromArgb(m_iFillOpacity, value);
            }
        }

        public BBColor StrokeColor
        {
            get { return m_oStrokeColor; }
            set
            {
                // Stroke counterpart: the alpha comes from m_iStrokeOpacity.
                m_oStrokeColor = BBColor.FromArgb(m_iStrokeOpacity, value);
            }
        }

        public float StrokeWidth
        {
            get { return m_fStrokeWidth; }
            set
            {
                m_fStrokeWidth = value;
            }
        }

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

                // Switching to solid drops the custom pattern and offset, so a later switch to
                // Custom has no pattern until StrokeDashPattern is set again.
                if (value == PDFDashStyle.Solid)
                {
                    m_oStrokeDashPattern = null;
                    m_fStrokeDashOffset = 0;
                }
            }
        }
        public float StrokeDashOffset
        {
            get { return m_fStrokeDashOffset; }
            set
            {
                m_fStrokeDashOffset = value;
            }
        }
        public float[] StrokeDashPattern
        {
            get { return m_oStrokeDashPattern; }
            set { m_oStrokeDashPattern = value; }
        }


        /// <summary>
        /// Records the current width so NonDashedLineWidthRestore can put it back; a second save
        /// overwrites the first.
        /// </summary>
        public void NonDashedLineWidthSave()
        {
            m_fNonDashedLineWidth = m_fStrokeWidth;
        }

        /// <summary>
        /// Writes the saved width back once and clears the slot to -1, so a second restore, or one
        /// with nothing saved, leaves the width alone.
        /// </summary>
        public void NonDashedLineWidthRestore()
        {
            if (m_fNonDashedLineWidth != -1)
            {
                m_fStrokeWidth = m_fNonDashedLineWidth;
                m_fNonDashedLineWidth = -1;
            }
        }

        /// <summary>
        /// Discards any saved width without changing the current one.
        /// </summary>
        public void NonDashedLineWidthReset()
        {
            m_fNonDashedLineWidth = -1;
        }
        #endregion
        #region Render State APIs

        /// <summary>
        /// Copies the fill color to the brush and the stroke color, cap, join and miter limit to
        /// the pen. With pUpdateGraphics set it also resets the clip through a cast to
        /// PDFGraphicsGDI and installs m_oCM as the transform, all before the pen width and dash
        /// are normalized.
        /// </summary>
        public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
        {

            //  Setup Colors
            pBrush.Color = m_oFillColor;
            pPen.Color = StrokeColor;

            // Setup Line styles
            pPen.StrokeLineCap = StrokeLineCap;
            pPen.StrokeLineJoin = StrokeLineJoin;
            pPen.MiterLimit = StrokeMiterLimit;

            if (pUpdateGraphics)
            {
                (pPDFGraphics as PDFGraphicsGDI).ResetClip();
                pPDFGraphics.Transform = m_oCM;
            }
            NormalizeLineWidths(pPDFGraphics, pPen);
        }
        /// <summary>
        /// Width and dash for text strokes, divided by the text scale. Example: stroke width 2 and
        /// scale 2 give pen width 1; a Custom pattern [4, 2] becomes [2, 1], and the pen then
        /// divides by its width 1, leaving [2, 1]. Solid returns without touching the pen's dash,
        /// unlike NormalizeLineWidths, and unlisted styles also leave it as it was.
        /// </summary>
        public void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale)
        {
            pPen.Width = m_fStrokeWidth / pTextScale;

            switch (m_eStrokeDashStyle)
            {
                case PDFDashStyle.Solid:
                    return;

                case PDFDashStyle.Dash2Off3On:
                case PDFDashStyle.Dash3On3Off:
                case PDFDashStyle.Dash1On2Off2On:
                case PDFDashStyle.Dash2On1Off:
                case PDFDashStyle.Dash1On3Off2On:
                case PDFDashStyle.GDI_Dash:
                case PDFDashStyle.GDI_DashDot:
                case PDFDashStyle.GDI_DashDotDot:
                case PDFDashStyle.GDI_Dot:
                    pPen.SetDashPattern(m_eStrokeDashStyle);
                    break;

                case PDFDashStyle.Custom:
                    // A null pattern stays null, which the pen treats as solid.
                    var adjustedPattern = m_oStrokeDashPattern?.Select(f => f / pTextScale).ToArray();
                    var adjustedOffset = m_fStrokeDashOffset / pTextScale;
                    pPen.SetDashPattern(adjustedPattern, adjustedOffset);
                    break;
            }
        }

        /// <summary>
        /// Sets the pen width through CheckWidth and reapplies the dash style. For Custom,
        /// adjFactor goes to the pen as its fallback divisor, which the pen uses only when its
        /// width is zero or less.
        /// </summary>
        public void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen)
        {
            pPen.Width = pPDFGraphics.CheckWidth(m_fStrokeWidth);

            // The scale is floored at 0.001 so the division below never divides by zero. A scale
            // of 0 gives an adjustment factor of 1000. A state cloned without its matrix (as q
            // clones it) reads the graphics' own transform.
            var minSize = Math.Max(GraphicUtil.GetScale(CM ?? pPDFGraphics.Transform), 0.001f); // 1/1000 of a point is pretty small
            // With smoothing off the factor is 1 and the pattern is left as given. Otherwise it is
            // the inverse of the scale: scale 0.5 gives 2, so on a zero-width pen the pattern [4,
            // 2] becomes [2, 1].
            var adjFactor = (pPDFGraphics.SmoothingMode == PDFSmoothingMode.None) ? 1 : (1.0f / minSize);
            switch (m_eStrokeDashStyle)
            {
                case PDFDashStyle.Solid:
                case PDFDashStyle.Dash2Off3On:
                case PDFDashStyle.Dash3On3Off:
                case PDFDashStyle.Dash1On2Off2On:
                case PDFDashStyle.Dash2On1Off:
                case PDFDashStyle.Dash1On3Off2On:
                case PDFDashStyle.GDI_Dash:
                case PDFDashStyle.GDI_DashDot:
                case PDFDashStyle.GDI_DashDotDot:
                case PDFDashStyle.GDI_Dot:
                    pPen.SetDashPattern(m_eStrokeDashStyle);
                    break;

                case PDFDashStyle.Custom:
                    pPen.SetDashPattern(m_oStrokeDashPattern, m_fStrokeDashOffset, adjFactor);
                    break;
            }
        }
        /// <summary>
        /// Returns true when the blend mode, fill opacity or stroke opacity differ, and false when
        /// all three match.
        /// </summary>
        public bool CompareTransparency(IPDFGraphicsState pOther)
        {
            return BlendMode != pOther.BlendMode || FillOpacity != pOther.FillOpacity || StrokeOpacity != pOther.StrokeOpacity;
        }
    }
    #endregion
}
