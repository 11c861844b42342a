/*
 * Tracks where a bitmap lands as three corner points of a parallelogram: the origin corner, the
 * corner reached along the image's width, and the corner reached along its height. The points
 * start as the unit square corners. They can be sized, reset from a rectangle or an array, or
 * mapped through a six-element affine matrix. The fourth corner is derived from the other three,
 * both for flipped draw-point sets and for the outline path. GetDrawPoints can also push the edges
 * outward by about one pixel in page units when the target is axis-aligned and larger than 25
 * pixels each way.
 */
using System;

using Mirilix.Core;
using Mirilix.Core.Graphics;

using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering
{
	public class BitmapPosition
	{
		/// <summary>
		/// Origin, width-unit and height-unit corners; ResetTransformPoints copies these back in
		/// before mapping.
		/// </summary>
		public static BBPointF[] UNIT_POINTS = { BBPointF.Empty, new BBPointF( 1, 0 ), new BBPointF( 0, 1 ) };

		protected BBPointF[] m_oDrawPoints;

		public BitmapPosition()
		{
			m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
		}

		public BBPointF[] DrawPoints
		{
			get { return m_oDrawPoints; }
		}

		/// <summary>
		/// Writes only X of the width corner and Y of the height corner; from the unit points,
		/// TunePoints(200, 100) gives (0,0), (200,0), (0,100).
		/// </summary>
		public virtual void TunePoints( float pTuneWidth, float pTuneHeight )
		{
			m_oDrawPoints[1].X = pTuneWidth;

			m_oDrawPoints[2].Y = pTuneHeight;
		}

		public virtual void TransformPoints( BBMatrix pTransform )
		{
			TransformPoints( pTransform.Elements );
		}

		/// <summary>
		/// Elements are read as a, b, c, d, e, f with x' = a*x + c*y + e and y' = b*x + d*y + f,
		/// applied in place to all three points, so repeated calls compose. For example, elements
		/// {2,0,0,3,10,20} move the point (1,0) to (12,20).
		/// </summary>
		public virtual void TransformPoints( float[] pElements )
		{
			for ( int i = 0; i < 3; i++ )
			{
				float x = m_oDrawPoints[i].X;
				float y = m_oDrawPoints[i].Y;

				m_oDrawPoints[i].X = pElements[0] * x + pElements[2] * y + pElements[4];
				m_oDrawPoints[i].Y = pElements[1] * x + pElements[3] * y + pElements[5];
			}
		}

		public void ResetTransformPoints( BBMatrix pTransform )
		{
			ResetTransformPoints( pTransform.Elements );
		}

		/// <summary>
		/// Unlike TransformPoints, this restarts from the unit points, so the result depends only
		/// on this matrix and not on earlier transforms.
		/// </summary>
		public void ResetTransformPoints( float[] pElements )
		{
			UNIT_POINTS.CopyTo( m_oDrawPoints, 0 );

			for ( int i = 0; i < 3; i++ )
			{
				float x = m_oDrawPoints[i].X;
				float y = m_oDrawPoints[i].Y;

				m_oDrawPoints[i].X = pElements[0] * x + pElements[2] * y + pElements[4];
				m_oDrawPoints[i].Y = pElements[1] * x + pElements[3] * y + pElements[5];
			}
		}

		/// <summary>
		/// Returns a new array in every case; flips only reorder the stored corners and the derived
		/// fourth corner, so with both flips the far corner comes first, followed by the height and
		/// width corners.
		/// </summary>
		public BBPointF[] GetDrawPoints( BBSize pSize, bool pFlipVertically, bool pFlipHorizontally, bool pFudge )
		{
			BBPointF[] points;
			// The nudge sizes come from the stored points before any flip is applied.
			float fudge = m_oDrawPoints[0].X - m_oDrawPoints[2].X;
			float fudgeY = m_oDrawPoints[0].Y - m_oDrawPoints[2].Y;
			// Fourth corner: the height corner plus the width edge; for the unit points this is
			// (1,1).
			BBPointF unknownPoint = new BBPointF( m_oDrawPoints[2].X + ( m_oDrawPoints[1].X - m_oDrawPoints[0].X ),
				m_oDrawPoints[2].Y + ( m_oDrawPoints[1].Y - m_oDrawPoints[0].Y ) );

			if ( pFlipVertically & pFlipHorizontally )
			{
				points = new BBPointF[]{ unknownPoint,
					m_oDrawPoints[2], m_oDrawPoints[1] };
			}
			else if ( !pFlipVertically & pFlipHorizontally )
			{
				points = new BBPointF[]{ m_oDrawPoints[1], 
					m_oDrawPoints[0], unknownPoint };
			}
			else if ( pFlipVertically && !pFlipHorizontally )
			{
				points = new BBPointF[]{ m_oDrawPoints[2],
					unknownPoint, m_oDrawPoints[0] };
			}
			else
			{
				points = (BBPointF[])m_oDrawPoints.Clone();
			}

			// Symmetric Scaling
			if ( pFudge && pSize.Height > 25 && pSize.Width > 25 )
			{
				// 3 dimentional drawing turns fudge to a zero :(
				if ( BBMath.IsZero( fudge ) )
				{
					// When the origin and height corners share X, the width corner's offset is
					// used instead.
					fudge = m_oDrawPoints[1].X - m_oDrawPoints[2].X;
				}

				if ( BBMath.IsZero( fudgeY ) )
				{
					fudgeY = m_oDrawPoints[1].Y - m_oDrawPoints[2].Y;
				}

				// The correction is roughly one pixel in page units: the page extent divided by
				// the pixel count. For example, 300 units across 600 pixels gives 0.5. For the
				// orientations listed here, the pixel height divides the X extent and the pixel
				// width the Y extent.
				switch ( PDFRectangle.GetOrthogonalEnum( points ) )
				{
					case OrthogonalEnum.None:
					{
						// Points that the orthogonal check reports as None get no nudge.
						return points;
					}
					case OrthogonalEnum.TopLeftDown:
					case OrthogonalEnum.TopRightDown:
					case OrthogonalEnum.BottomLeftUp:
					case OrthogonalEnum.BottomRightUp:
					{
						fudge = Math.Abs( fudge / (float)pSize.Height );
						fudgeY = Math.Abs( fudgeY / (float)pSize.Width );
						break;
					}
					default:
					{
						fudge = Math.Abs( fudge / (float)pSize.Width );
						fudgeY = Math.Abs( fudgeY / (float)pSize.Height );
						break;
					}
				}

				// Finds the point whose X differs from the two that share it and moves it further
				// out, away from the shared edge, widening the extent by fudge; the Y block below
				// does the same on the other axis.
				if ( BBMath.Compare( points[0].X, points[1].X ) == 0 )
				{
					points[2].X += points[2].X > points[0].X ? fudge : -fudge;
				}
				else if ( BBMath.Compare( points[0].X, points[2].X ) == 0 )
				{
					points[1].X += points[1].X > points[0].X ? fudge : -fudge;
				}
				else
				{
					points[0].X += points[0].X > points[1].X ? fudge : -fudge;
				}

				if ( BBMath.Compare( points[0].Y, points[1].Y ) == 0 )
				{
					points[2].Y += points[2].Y > points[0].Y ? fudgeY : -fudgeY;
				}
				else if ( BBMath.Compare( points[0].Y, points[2].Y ) == 0 )
				{
					points[1].Y += points[1].Y > points[0].Y ? fudgeY : -fudgeY;
				}
				else
				{
					points[0].Y += points[0].Y > points[1].Y ? fudgeY : -fudgeY;
				}
			}
			return points;
		}

		public void ResetPoints()
		{
			m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
		}

		public void ResetPoints( BBRectangleF pRect )
		{
			BBPointF location = pRect.Location;
			// The origin corner sits at (X, Y + Height), the width corner at (X + Width, Y +
			// Height) and the height corner at the location; a rectangle at (10, 20) sized 30 by
			// 40 gives (10,60), (40,60), (10,20).
			m_oDrawPoints = new BBPointF[]{ 
				new BBPointF( location.X, location.Y + pRect.Height ), 
				new BBPointF( location.X + pRect.Width, location.Y + pRect.Height ),
				location };
		}

		public void ResetPoints( BBPointF[] pNewDrawPoints )
		{
			// Keeps the caller's array itself, so later TunePoints or TransformPoints calls write
			// into that array.
			m_oDrawPoints = pNewDrawPoints;
		}

		/// <summary>
		/// The same derived corner that GetDrawPoints uses.
		/// </summary>
		public BBPointF GetFarPoint()
		{
			var width = m_oDrawPoints[1].X - m_oDrawPoints[0].X;
			var height = m_oDrawPoints[1].Y - m_oDrawPoints[0].Y;
			return new BBPointF( m_oDrawPoints[2].X + width, m_oDrawPoints[2].Y + height );
		}

		public IPDFGraphicsPath GetPath( APDFGraphics pPDFGraphics )
		{
			// Outline order is width corner, origin, height corner, far corner, with one type byte
			// for each point passed to the graphics object.
			var bbPointFs = new BBPointF[4];
			var bytes = new byte[4];
			bbPointFs[0] = m_oDrawPoints[1];
			bbPointFs[1] = m_oDrawPoints[0];
			bbPointFs[2] = m_oDrawPoints[2];
			bbPointFs[3] = new BBPointF( m_oDrawPoints[1].X - m_oDrawPoints[0].X + m_oDrawPoints[2].X,
				m_oDrawPoints[1].Y - m_oDrawPoints[0].Y + m_oDrawPoints[2].Y );

			bytes[0] = 0;
			bytes[1] = 1;
			bytes[2] = 1;
			bytes[3] = 0x81;

			return pPDFGraphics.CreateGraphicsPath( bbPointFs, bytes );
		}
	}
}
