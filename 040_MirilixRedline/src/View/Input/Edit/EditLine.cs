/*
 * Handles dragging a control point of a line annotation: during the drag it keeps a snapped
 * screen-space preview of the line and, on release, writes the result back to the annotation.
 * Dragging the start or end moves that end, with SHIFT constraining it to a snap angle against the
 * opposite end; dragging any other point changes the leader length, as for dimension lines. For
 * dimension lines the preview also derives the leader and tick points m_n1 to m_n4. Reset must run
 * between drags, because MouseMoveControlPoint reads the line's end points and leader length only
 * while the preview fields still hold their reset values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Stamp;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditLine : EditMarkup
	{
		#region CONST

		private enum EditLineSelPoint
		{
			start,
			mid,
			end
		}

		#endregion CONST

		#region MEMBER

		/// <summary>
		/// Preview start and end in screen coordinates; the m_n points are derived from them, and
		/// m_sc is the last raw mouse point, reused when SHIFT is released.
		/// </summary>
		private PointF m_s;
		private PointF m_e;
		private PointF m_n1;
		private PointF m_n2;
		private PointF m_n3;
		private PointF m_n4;
		private PointF m_sc;

		private bool m_bDraftScale;
		private float m_fLeaderLength;
		private bool m_bMeasurement;
		private EditLineSelPoint m_eSelectedPoint;

		private DockTabMeasure2 mp_oMeasureTab;

		#endregion MEMBER

		#region CONSTRUCTOR

		public EditLine(Redline pRedline)
			: base(pRedline)
		{ }

		#endregion CONSTRUCTOR

		#region PUBLIC METHODS

		public override void Reset()
		{
			m_s = Point.Empty;
			m_e = Point.Empty;
			m_n1 = Point.Empty;
			m_n2 = Point.Empty;
			m_n3 = Point.Empty;
			m_n4 = Point.Empty;
			m_sc = Point.Empty;
			m_bDraftScale = false;
			m_eSelectedPoint = EditLineSelPoint.start;
			// 10 acts as the reset marker: the next MouseMoveControlPoint replaces it with the
			// line's own LeaderLength.
			m_fLeaderLength = 10.0f;
			m_bMeasurement = false;
			base.Reset();
		}

		public override void MouseMoveControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
		{
			m_sc = pScreenPoint;
			AnnotationLine line = pControlPoint.Annotation as AnnotationLine;
			// Only dimension lines get the draft-scale preview with leader and tick segments.
			m_bDraftScale = line.LineType == AnnotationLine.LineTypeEnum.DIMENSION;
			m_bMeasurement = line.IsMeasure;
			DocumentView doc = ActiveDocumentView;

			// The ends are read from the annotation only while still empty, so later moves keep
			// updating the preview instead of the annotation's points.
			if ( m_e.IsEmpty )
			{
				m_e = doc.PDFToScreen( line.ControlPointUpperRight.PointF );
			}

			if ( m_s.IsEmpty )
			{
				m_s = doc.PDFToScreen( line.ControlPointLowerLeft.PointF );
			}

			if ( m_fLeaderLength == 10.0f )
			{
				m_fLeaderLength = line.LeaderLength;
			}

			// Lower-left maps to start and upper-right to end; any other control point is treated
			// as the leader handle.
			if ( pControlPoint == line.ControlPointLowerLeft )
			{
				m_eSelectedPoint = EditLineSelPoint.start;
			}
			else if ( pControlPoint == line.ControlPointUpperRight )
			{
				m_eSelectedPoint = EditLineSelPoint.end;
			}
			else
			{
				m_eSelectedPoint = EditLineSelPoint.mid;
			}

			TrySnapPoint( pScreenPoint, m_eSelectedPoint );
		}

		public override void MouseUpControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
		{
			DocumentView doc = ActiveDocumentView;
			PDFDocumentTab tab = doc.DocumentTab as PDFDocumentTab;
			if ( tab == null )
			{
				return;
			}

			AnnotationLine line = pControlPoint.Annotation as AnnotationLine;


			// For the leader handle, the preview's leader length and both ends, possibly swapped
			// during the drag, are written to the line.
			if ( m_eSelectedPoint == EditLineSelPoint.mid )
			{
				line.Edit();
				line.LeaderLength = m_fLeaderLength;
				line.SetLinePoints( doc.ScreenToPDF( m_s ), doc.ScreenToPDF( m_e ) );
			}
			else
			{
				// The release point is snapped once more without invalidation to obtain the final
				// position.
				PointF oNewPoint = doc.ScreenToPDF( TrySnapPoint( pScreenPoint, m_eSelectedPoint, false ) );

				// Releasing onto either existing end would make a zero-length line, so the edit is
				// dropped and the preview cleared.
				if ( GraphicUtil.ComparePoints( line.StartPoint, oNewPoint ) || GraphicUtil.ComparePoints( line.EndPoint, oNewPoint ) )
				{
					// The box is taken before Reset clears the preview points, so the old preview
					// area can still be repainted.
					RectangleF rOld = GetBoundingBox();
					this.Reset();
					using ( Region rgnOld = new Region( rOld ) )
					{
						doc.Invalidate( rgnOld );
					}
					return;
				}

				line.Edit();
				line.MoveControlPoint( pControlPoint, oNewPoint );
			}

			// The annotation is rebuilt before Reset and the change notification.
			line.Rebuild();

			this.Reset();
			this.m_oRedline.ChangedAnnotation( tab.Document );
		}

		public override void PaintControlPoint( APDFGraphics pGraphics, ControlPoint pControlPoint )
		{
			m_oRedline.SnapManager.DrawSnapContentWidget( this.ActiveDocumentView, pGraphics );

			// The preview is drawn only once both ends are set; a dimension line is drawn as start
			// to tick n3, leader n1 to n2, and tick n4 to end, and nothing is drawn while both
			// ends coincide.
			if ( m_e != Point.Empty && m_s != Point.Empty )
			{
				if ( m_bDraftScale )
				{
					if ( m_e != m_s )
					{
						pGraphics.DrawLine( Pens.Black, m_s, m_n3 );
						pGraphics.DrawLine( Pens.Black, m_n1, m_n2 );
						pGraphics.DrawLine( Pens.Black, m_n4, m_e );
					}
				}
				else
				{
					pGraphics.DrawLine( Pens.Black, m_e, m_s );
				}
			}
		}

		#endregion PUBLIC METHODS

		#region PRIVATE METHODS

		/// <summary>
		/// Gets the boundingbox for the line
		/// </summary>
		private RectangleF GetBoundingBox()
		{
			if ( m_bDraftScale )
				return GetBoundingBox( new PointF[] { m_e, m_s, m_n4, m_n3 } );

			return GetBoundingBox( new PointF[] { m_e, m_s } );
		}

		/// <summary>
		/// snaps endpoint to grid
		/// </summary>
		private PointF TrySnapPoint( PointF pScreenPoint, EditLineSelPoint pSelPoint )
		{
			return TrySnapPoint( pScreenPoint, pSelPoint, true );
		}

		private PointF TrySnapPoint( PointF pScreenPoint, EditLineSelPoint pSelPoint, bool pInvalidate )
		{
			PointF oSnapPoint = pScreenPoint;

			DocumentView doc = ActiveDocumentView;
			PDFDocumentTab tab = doc.DocumentTab as PDFDocumentTab;
			if ( tab == null )
			{
				return Point.Empty;
			}

			// The old box is captured before any point moves, so both the old and the new area can
			// be repainted.
			RectangleF r = pInvalidate ? GetBoundingBox() : Rectangle.Empty;

			float fScaleMultiplyDraft = 1.0f;
			if ( m_bDraftScale )
			{
				// The leader length is divided by this factor when read from the mouse and
				// multiplied by it when drawn, so at scale 2 with BaseScaleX 1 a stored length of
				// 10 is drawn 20 pixels from the line.
				fScaleMultiplyDraft = tab.Info.Scale * Redline.BaseScaleX;
			}

			switch ( pSelPoint )
			{
				case EditLineSelPoint.start:
					// With SHIFT, the point is constrained in PDF space against the opposite end,
					// and the angle from GetShiftPoint is passed on to the snap manager.
					if ( SHIFTDown )
					{
						PointF oPointPDF = doc.ScreenToPDF( pScreenPoint );
						PointF oOppositePDF = doc.ScreenToPDF( m_e );
						PDFVectorDataSnapAngle e;
						PointF oSnapLine = GetShiftPoint( oPointPDF, oOppositePDF, out e );
						m_s = doc.PDFToScreen( m_oRedline.SnapManager.GetSnapPointPDF( doc, oSnapLine, e, true, pInvalidate ) );
					}
					else
					{
						m_s = m_oRedline.SnapManager.GetSnapPointScreen( doc, pScreenPoint, true, pInvalidate );
					}
					oSnapPoint = m_s;
					break;
				case EditLineSelPoint.mid:
					// The leader is only adjusted once m_n1 has been computed by an earlier pass;
					// the new length comes from the line midpoint, the current leader midpoint and
					// the mouse point.
					if ( !m_n1.IsEmpty )
					{
						PointF oMiddle = new PointF( ( m_s.X + m_e.X ) / 2.0f, ( m_s.Y + m_e.Y ) / 2.0f );
						PointF oPending = new PointF( ( m_n1.X + m_n2.X ) / 2.0f, ( m_n1.Y + m_n2.Y ) / 2.0f );
						m_fLeaderLength = ( GraphicUtil.GetNormalLength( oMiddle, oPending, pScreenPoint ) / fScaleMultiplyDraft );
						// When OverTheLine holds for the pointer, start and end are swapped, and
						// the normals below are then taken from the swapped order.
						if ( GraphicUtil.OverTheLine( m_s, m_e, pScreenPoint ) )
						{
							PointF oTemp = m_s;
							m_s = m_e;
							m_e = oTemp;
						}
					}
					break;
				case EditLineSelPoint.end:
					if ( SHIFTDown )
					{
						PointF p2PDF = doc.ScreenToPDF( pScreenPoint );
						PointF Opposite = doc.ScreenToPDF( m_s );
						PDFVectorDataSnapAngle e;
						PointF oSnapLine = GetShiftPoint( p2PDF, Opposite, out e );
						m_e = doc.PDFToScreen( m_oRedline.SnapManager.GetSnapPointPDF( doc, oSnapLine, e, true, pInvalidate ) );
					}
					else
					{
						m_e = m_oRedline.SnapManager.GetSnapPointScreen( doc, pScreenPoint, true, pInvalidate);
					}
					oSnapPoint = m_e;
					break;
			}
			if ( m_bDraftScale )
			{
				// calculate new midpoints
				m_n1 = GraphicUtil.GetNormalFromLine( m_s, m_e, m_fLeaderLength * fScaleMultiplyDraft );
				// n1 and n2 sit at the leader length from start and end, and the tick ends sit 2
				// units further out.
				m_n2 = GraphicUtil.GetNormalFromLine( m_e, m_s, -m_fLeaderLength * fScaleMultiplyDraft );
				PointF p1 = GraphicUtil.GetNormalFromLine( m_s, m_e, ( m_fLeaderLength + 2.0f ) * fScaleMultiplyDraft );
				PointF p2 = GraphicUtil.GetNormalFromLine( m_e, m_s, ( -m_fLeaderLength - 2.0f ) * fScaleMultiplyDraft );

				// tick lines of scale
				if ( m_fLeaderLength >= 0 )
				{
					m_n3 = p1;
					m_n4 = p2;
				}
				else
				{
					m_n4 = GraphicUtil.GetNormalFromLine( m_e, m_s, ( -m_fLeaderLength + 2.0f ) * fScaleMultiplyDraft );
					m_n3 = GraphicUtil.GetNormalFromLine( m_s, m_e, ( m_fLeaderLength - 2.0f ) * fScaleMultiplyDraft );
				}
			}
			if ( pInvalidate )
			{
				RectangleF rNew = GetBoundingBox();

				// When the new box contains the old one, only the new box is invalidated;
				// otherwise the union of both is repainted.
				if ( rNew.Contains( r ) )
				{
					using ( Region rgnNew = new Region( rNew ) )
					{
						doc.Invalidate( rgnNew );
					}
				}
				else
				{
					using ( Region rgn = new Region( r ) )
					{
						rgn.Union( rNew );
						doc.Invalidate( rgn );
					}
				}
			}

			return oSnapPoint;
		}

		#endregion PRIVATE METHODS

		#region OVERRIDES

		internal override void OnSHIFTDown()
		{
			// Pressing SHIFT re-snaps the dragged end at its current preview position so the angle
			// constraint shows at once; the leader handle is unaffected.
			switch ( m_eSelectedPoint )
			{
				case EditLineSelPoint.start:
					TrySnapPoint( m_s, m_eSelectedPoint );
					break;
				case EditLineSelPoint.end:
					TrySnapPoint( m_e, m_eSelectedPoint );
					break;
			}
		}

		internal override void OnSHIFTUp()
		{
			// Releasing SHIFT re-snaps from the last raw mouse point, so the end returns to its
			// unconstrained position.
			this.TrySnapPoint( m_sc, m_eSelectedPoint );
		}

		#endregion OVERRIDES

		#region PROPERTIES

		protected DockTabMeasure2 MeasureTab
		{
			get
			{
				// The tab is looked up in the dock container once and cached; a null result is
				// looked up again on the next access.
				if ( mp_oMeasureTab == null )
				{
					mp_oMeasureTab = ( DockTabMeasure2 )m_oRedline.DockContainer.FindDockTab( typeof( DockTabMeasure2 ) );
				}

				return mp_oMeasureTab;
			}
		}

		#endregion PROPERTIES
	}
}
