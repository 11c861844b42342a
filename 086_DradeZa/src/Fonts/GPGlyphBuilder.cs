using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Fonts
{
	/////////////////////////////////////////////////////////////////////////////////
	//
	// This class builds glyph objects used by the font engine.
	//
	// This class creates GPGlyph objects and is implemented to work with them.
	//
	/////////////////////////////////////////////////////////////////////////////////
	public class GPGlyphBuilder : IGlyphBuilder
	{
		#region Events

		#endregion

		#region Member Variables

		// The path object we will use to build our glyphs.
        private IPDFGraphicsPath m_oGraphicsPath;

		#endregion

		#region Construction + Destruction
		
		public GPGlyphBuilder()
		{
		}

		#endregion

		#region Public Properties

		// The shared empty GPGlyph.
		public IGlyph EmptyGlyph
		{
			get
            {
                // Shares the static instance, so callers must not dispose it.
                return GPGlyph.EMPTY_GLYPH;
			}
		}

		// Mirilix-specific: Tells this GPGlyphBuilder can build this glyph type.
		public bool Validate(IGlyph pGlyph)
		{
			return pGlyph is GPGlyph;
		}

		#endregion

		#region Public Methods

		// To start a new glyph we initialize to use the state we want.
		public void Initialize()
		{
            // Replaces the path; must be called before any Add or Transform method, since
            // m_oGraphicsPath starts out null.
            IPDFGraphicsFactory f = PDFFactory.Worker.GetActiveGraphicsFactory();
			m_oGraphicsPath = f.CreateGraphicsPath();
		}

		// When building the glyph, we can set the path fill mode to either even/odd or
		// non-zero winding.
		public void SetFillMode(GlyphFillMode pMode)
		{
			// Any other fill mode leaves the path's current fill mode unchanged.
			switch(pMode)
			{
				case GlyphFillMode.Alternate:
                    m_oGraphicsPath.FillMode = PDFFillMode.Alternate;
				break;
				case GlyphFillMode.Winding:
                    m_oGraphicsPath.FillMode = PDFFillMode.Winding;
				break;
			}
		}

		// Transforms the coordinate system going forward with the transformation matrix.
		public void Transform(	float pM1,
								float pM2,
								float pM3,
								float pM4,
								float pM5,
								float pM6 )
		{
            BBMatrix oMat = new BBMatrix(   pM1,
											pM2,
											pM3,
											pM4,
											pM5,
											pM6 );

			// Mirilix-specific: Perform the transformation using the backing object.
			m_oGraphicsPath.Transform( oMat );
		}

		// Adds a line segment to the glyph.
		public void AddLine(	float pX1,
								float pY1,
								float pX2,
								float pY2 )
		{
			// Mirilix-specific: Perform the add line using the backing object.
			m_oGraphicsPath.AddLine( pX1, pY1, pX2, pY2 );
		}

		// Add a cubic bezier curve segment to the glyph.
		public void AddBezier(	float pX1,
								float pY1,
								float pX2,
								float pY2,
								float pX3,
								float pY3,
								float pX4,
								float pY4 )
		{
			// Mirilix-specific: Perform the add bezier using the backing object.
			m_oGraphicsPath.AddBezier(	pX1, 
										pY1,
										pX2,
										pY2,
										pX3,
										pY3,
										pX4,
										pY4 );
		}

		// Closes the current figure (loop).
		public void CloseFigure()
		{
			// Mirilix-specific: Close the figure using the backing object.
			m_oGraphicsPath.CloseFigure();
		}

		// Mirilix-specific: Builds a new GPGlyph using the current pathObject. This is so that the builder can be reused.
		public IGlyph Build()
		{
			// The glyph takes this path object itself, not a copy. Initialize must run before the
			// next glyph is built so that later edits do not change this one.
			return new GPGlyph( m_oGraphicsPath );
		}

		//Mirilix-specific: Builds a new GPGlyph using the current pathObject. This is so that the builder can be reused.
		public IGlyph Build(float pItalicAngle) // Mirilix-specific: We need italic angle in the constructor to size the glyph correctly.
		{
			// The italic shear is applied to the path in the glyph constructor, which is the same
			// path object this builder holds.
			return new GPGlyph( m_oGraphicsPath, pItalicAngle );
		}
		public IGlyphBuilder NewBuilder()
		{
			return new GPGlyphBuilder();
		}

		// Combines two different glyphs.
		public void Add(IGlyph pGlyph)
		{
			// Mirilix-specific: Perform the add path using the backing object.
			m_oGraphicsPath.AddPath( ( pGlyph as GPGlyph ).GraphicsPath, false );
		}
		#endregion

		#region Properties
		public bool Empty
		{
			get {
				// Throws before Initialize has been called, because the path is still null.
				if ( m_oGraphicsPath.PointCount > 0 )
					return false;

				return true;
			}
		}
		#endregion
	}
}
