using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Properties;
using System;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using System.Threading;

namespace DradeZa.Fonts
{
	/////////////////////////////////////////////////////////////////////////////////
	//
	// This class represents an individual glyph. The glyph contains graphical path
	// information that can be drawn.
	//
	// This class implements the IGlyph interface specified by the font engine in
	// BBFonts.dll. That interface provides the generic glyph behavior.
	//
	// Mirilix-specific: This class also implements the IGlyphDrawable interface
	// that allows us to draw the glyph using the graphics path object.
	//
	/////////////////////////////////////////////////////////////////////////////////
	public class GPGlyph : IGlyph, IGlyphDrawable
	{
		#region Events

		#endregion

		#region Statics

        public static readonly GPGlyph EMPTY_GLYPH;
        public static readonly GPGlyph EMPTY_GLYPH_BOX;

        /// <summary>
        /// Both shared glyphs come from the platform factory once, when the type is first used. The
        /// box glyph is a half-width rectangle.
        /// </summary>
        static GPGlyph()
        {
            // Prepare glyphs for use in PDFs that don't actually have any glyphs
            IPDFGraphicsFactory f = PDFFactory.Worker.GetActiveGraphicsFactory();
            IPDFGraphicsPath path = f.CreateGraphicsPath();
            EMPTY_GLYPH = new GPGlyph( path );
            path = f.CreateGraphicsPath();
            path.AddRectangle(new BBRectangleF(
                0f, 1f, 0.5f, 1f));
            EMPTY_GLYPH_BOX = new GPGlyph( path );
        }

		#endregion

		#region Member Variables

		// Mirilix-specific: The IPDFGraphicsPath object that we can draw with APDFGraphics.
		private IPDFGraphicsPath m_oGraphicsPath;
		private bool m_bDisposed;
		private float m_fItalicAngle;
        private bool m_bCenterGlyph;

		#endregion

		#region Construction

		// Mirilix-specific: Creates a glyph from an IPDFGraphicsPath object.
		public GPGlyph(IPDFGraphicsPath pGraphicsPath)
		{
			m_oGraphicsPath = pGraphicsPath;
			m_fItalicAngle = 0.0f;
			m_bDisposed = false;
            m_bCenterGlyph = false;
		}

		// Mirilix-specific: Creates a glyph from an IPDFGraphicsPath object.
		public GPGlyph(IPDFGraphicsPath pGraphicsPath, float pItalicAngle)
		{
			m_oGraphicsPath = pGraphicsPath;
			m_fItalicAngle = pItalicAngle;
			ShearGlyph();
			m_bDisposed = false;
            m_bCenterGlyph = false;
		}
		#endregion

		#region Static Methods

		// Mirilix-specific: Tells if a IGlyph object is null or one of the shared empty glyphs.
		public static bool IsEmpty(IGlyph pGlyph)
		{
            // Compared by reference, so a separately built glyph with no points is not treated as
            // empty.
            if (pGlyph == null)
                return true;
            if (pGlyph == EMPTY_GLYPH)
                return true;
            if (pGlyph == EMPTY_GLYPH_BOX)
	            return true;
	        
			return false;

		}
		#endregion
		#region Public Properties

		// Mirilix-specific: The graphics path associated with the glyph.
		public IPDFGraphicsPath GraphicsPath
		{
			get
			{
				return m_oGraphicsPath;
			}
		}

		#endregion

		#region Private Methods

		// HACK - logical italics won't work with clip text otherwise...
		private void ShearGlyph()
		{
			if (m_fItalicAngle != 0)
			{
				// The angle is in degrees and negated before the tangent is taken; for example 12
				// degrees gives a shear of about -0.21.
				float copyA = (float)(-m_fItalicAngle * System.Math.PI / 180.0);
				BBMatrix oMat = new BBMatrix (1, 0, (float)(System.Math.Tan(copyA)), 1, 0, 0);
				m_oGraphicsPath.Transform(oMat);
			}
		}

        /// <summary>
        /// Multiplies the scales of the passed text matrix and the state text matrix. A zero
        /// product is replaced by 1 so the stroke width division cannot divide by zero.
        /// </summary>
        private float GetTextScale(APDFGraphics g, BBMatrix pTextMatrix)
        {
            BBMatrix stateTM = g.CurrentTextState.TM;
            float fTextHScale = GraphicUtil.GetScale(pTextMatrix);
            float fTextVScale = GraphicUtil.GetScale(stateTM);
            float fScale = fTextHScale * fTextVScale;
            if (BBMath.IsZero(fScale))
                fScale = 1;
            return fScale;
        }

		#endregion

		#region IGlyph Interface

		public bool CanDrawWithPattern()
		{
			return true;
		}

		public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, BBMatrix pBaseMatrix, bool pDim, byte pDimValue)
		{
			pPattern.FillPath(g, pBaseMatrix, GraphicsPath, pDim, pDimValue, CancellationToken.None);
		}

		// The newer drawing calls hand the dim over as DimParams: a glyph path takes the flag and grey value.
		public void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, DimParams pDimParams, IImageCache imageCache)
			=> pPattern.FillPath(g, pBaseMatrix, GraphicsPath, !pDimParams.IsNone, pDimParams.Value, cancel);

		public void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, DimParams pDimParams, CancellationToken cancel, IImageCache imageCache)
			=> Draw(pGraphics, pTMOffset, pTextMatrix, pMode, !pDimParams.IsNone);

		// Note: This method draws into the text rendering matrix and needs to have 
		// its own translate applied to this to properly paint glyphs.
		// pMode determines the text drawing mode.
		// Value Operation
		// 
		// 0 p_Fill: Fill text
		//
		// 1 p_Stroke: Stroke text
		//
		// 2 p_FillThenStroke: Fill, then stroke text
		//
		// 3 p_NoDrawing: neither fill nor stroke text (invisible)
		//
		// 4 p_IntersectionWithTextBoundaryAndFill: Fill text and add to path for clipping
		//
		// 5 p_IntersectionWithTextBoundaryAndStroke: Stroke text and add to path for clipping
		//
		// 6 p_IntersectionWithTextBoundaryFillThenStroke: Fill, then stroke text and add to path for clipping
		//
		// 7 p_IntersectionWithTextBoundary: Add text to path for clipping
        public void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, bool pDim)
		{
			APDFGraphics g = pGraphics;
			if (m_bDisposed)
				throw new Exception(Resources.ErrMsgAttemptingToUseGlyphThatwasDisposed);

            // Locked because a glyph can be shared, and its path must not be drawn while another
            // thread is using it.
            lock(m_oGraphicsPath)
            {
			switch(pMode)
			{
			case 0: 
				g.FillPath(m_oGraphicsPath);
				break;
			case 1: 
                float fCurrentStrokeWidth0 = g.StrokeWidth;
				float fScale = GetTextScale(g, pTextMatrix);
				// The path is drawn through the text matrices, so the stroke width is divided by
				// their scale to keep the visible width. It is restored afterwards so later
				// drawing is not affected.
				g.StrokeWidth = fCurrentStrokeWidth0 / fScale;
				g.DrawPath(m_oGraphicsPath);
                g.StrokeWidth = fCurrentStrokeWidth0;
				break;
			case 2: 
                float fCurrentStrokeWidth1 = g.StrokeWidth;
				float fScale1 = GetTextScale(g, pTextMatrix);
				g.StrokeWidth = fCurrentStrokeWidth1 / fScale1;
				g.FillPath(m_oGraphicsPath);
				g.DrawPath(m_oGraphicsPath);
                g.StrokeWidth = fCurrentStrokeWidth1;
				break;
			case 3: 
				break;
			case 4: 
				g.FillPath(m_oGraphicsPath);
				DoTheClip(g, pTMOffset, pTextMatrix);
				break;
			case 5: 
                float fCurrentStrokeWidth2 = g.StrokeWidth;
				float fScale2 = GetTextScale(g, pTextMatrix);
				g.StrokeWidth = fCurrentStrokeWidth2 / fScale2;
				g.DrawPath(m_oGraphicsPath);
                g.StrokeWidth = fCurrentStrokeWidth2;
				DoTheClip(g, pTMOffset, pTextMatrix);
				break;
			case 6:
                float fCurrentStrokeWidth3 = g.StrokeWidth;
				float fScale3 = GetTextScale(g, pTextMatrix);
				g.StrokeWidth = fCurrentStrokeWidth3 / fScale3;
				g.FillPath(m_oGraphicsPath);
				g.DrawPath(m_oGraphicsPath);
                g.StrokeWidth = fCurrentStrokeWidth3;
				DoTheClip(g, pTMOffset, pTextMatrix);
				break;
			case 7:
				DoTheClip(g, pTMOffset, pTextMatrix);
				break;
			}
		}
		}

        private void DoTheClip(APDFGraphics pPDFGraphics, float pTMOffset, BBMatrix pTextMatrix)
		{
            // The first clipping glyph of a text run creates the working clip path that later
            // glyphs add to.
            if (pPDFGraphics.CurrentTextState.WorkingClipPath == null)
			{
                pPDFGraphics.CurrentTextState.WorkingClipPath = pPDFGraphics.CreateGraphicsPath();
			}

		    // An empty path adds nothing to the clip. The working clip path is still created
		    // above, so an all-empty run still ends with an empty clip.
		    if (m_oGraphicsPath.PointCount == 0)
		        return;

            // Works on a copy so the shared glyph path keeps its glyph-space coordinates. The
            // offset is applied to a cloned state matrix so the text state itself is left
            // unchanged.
            IPDFGraphicsPath pPath = m_oGraphicsPath.Clone();
            BBMatrix matrixCopy = pPDFGraphics.CurrentTextState.TM.Clone();
            matrixCopy.Translate(pTMOffset, 0);
            // The text matrix is applied first, then the offset state matrix.
            pPath.Transform(pTextMatrix);
            pPath.Transform(matrixCopy);

            pPDFGraphics.CurrentTextState.WorkingClipPath.AddPath(pPath, false);
			pPath.Dispose();
		}

		public IGlyph Clone()
		{
			// The copy has italic angle 0, but any shear already applied to the path is kept in
			// the cloned path.
			return new GPGlyph( m_oGraphicsPath.Clone() );
		}

        // Mirilix-specific: The dispose method disposes of the graphics path associated with this glyph.
		public void Dispose()
		{
			// Later calls to Draw throw. EMPTY_GLYPH and EMPTY_GLYPH_BOX are shared, so disposing
			// either one affects every user.
			m_oGraphicsPath.Dispose();
			m_bDisposed = true;
		}

	    public bool CenterGlyph
	    {
            get { return m_bCenterGlyph; }
            set { m_bCenterGlyph = value; }
	    }

		public string SerializedPath
		{
			get {
				StringBuilder sb = new StringBuilder();
				// Returns an empty string when there is no path or no point data.
				if ( m_oGraphicsPath == null || m_oGraphicsPath.PathPoints == null || m_oGraphicsPath.PathTypes == null )
					return sb.ToString();

				// Writes one line per point as "X Y type"; if the arrays differ in length, only
				// the shorter count of points is written.
				for ( int i = 0; i < m_oGraphicsPath.PathPoints.Length && i < m_oGraphicsPath.PathTypes.Length; i++ )
				{
					BBPointF pt = m_oGraphicsPath.PathPoints[i];
					byte b = m_oGraphicsPath.PathTypes[i];

					sb.Append( pt.X );
					sb.Append( " " );
					sb.Append( pt.Y );
					sb.Append( " " );
					sb.Append( (int)b );
					sb.AppendLine();
				}
				return sb.ToString();
			}
		}
		#endregion
	}
}
