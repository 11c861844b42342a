/*
 * Lets the user resize a field annotation by dragging its control points, drawing a live outline
 * during the drag. MouseMoveControlPoint snaps the pointer to PDF coordinates, asks the annotation
 * for the rectangle it would have, and stores it in screen space in m_oRect for PaintControlPoint
 * to draw. MouseUpControlPoint moves the real control point and redraws. Subclasses such as
 * EditLink only supply the interaction mode used on reset.
 */
using DradeZa;
using System.Drawing;
using DradeZa.Buttons;
using DradeZa.Fields;
using DradeZa.Select;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Selection;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Edit
{
   public abstract class EditField : EditMarkup
    {
        /// <summary>
        /// Screen-space preview of the annotation's rectangle during a drag; Empty means no outline
        /// is drawn.
        /// </summary>
        protected RectangleF m_oRect;
        protected abstract InteractionModeEnu AddMode { get; }

        public EditField( Redline pRedline ) : base( pRedline )
        {
            m_oRect = RectangleF.Empty;
        }

        #region Overrides

        public override void Reset()
        {
            m_oRect = RectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// Reset returns the tool to the subclass's own add mode.
        /// </summary>
        protected override InteractionModeEnu ResetInteractionMode
        {
            get { return AddMode; }
        }

        #endregion

        #region Control Point Methods

        public override void MouseMoveControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
        {
            m_oCachedScreenPoint = pScreenPoint;
            DocumentView oDocumentView = ActiveDocumentView;
            // Region of the old outline, captured before m_oRect changes so that area is repainted
            // too.
            Region oRegion = new Region( GetPaddedRect() );

            Annotation oAnnotation = pControlPoint.Annotation;

            PointF oPoint = m_oRedline.SnapMgr.GetSnapPointPDF( oDocumentView, oDocumentView.ScreenToPDF( pScreenPoint ) );

            // CalculateNewRectangle yields the rectangle the annotation would have; the annotation
            // itself is not moved until mouse up.
            m_oRect = oDocumentView.PDFToScreen( oAnnotation.CalculateNewRectangle( pControlPoint, oPoint ) );

            oRegion.Union( GetPaddedRect() );
            // Repainting the union of old and new outlines erases the previous frame and draws the
            // next.
            oDocumentView.Invalidate( oRegion );
        }

        private RectangleF GetPaddedRect()
        {
            // Grows the rectangle by one pixel on each side so the outline stroke lies inside the
            // repainted area, e.g. (10,10,50,20) becomes (9,9,52,22).
            return new RectangleF( m_oRect.X - 1 , m_oRect.Y - 1 , m_oRect.Width + 2, m_oRect.Height + 2 );
        }

        public override void MouseUpControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
        {
	        DocumentView oDocumentView	    = ActiveDocumentView;
	        PDFDocumentTab pdfDocumentTab	= oDocumentView.DocumentTab as PDFDocumentTab;

		    // Only PDF document tabs can apply the move and redraw.
		    if ( pdfDocumentTab == null )
		    {
			    return;
		    }
			
            PointF oPoint = 
                m_oRedline.SnapMgr.GetSnapPointPDF( oDocumentView, oDocumentView.ScreenToPDF( pScreenPoint ) );

            ControlPoint oCP = pControlPoint.Annotation.GetOppositeControlPoint( pControlPoint );

            // When the helper reports a match between the snapped point and the opposite control
            // point, the release returns without moving the annotation.
            if ( DradeZa.Util.GraphicUtil.CompareWidthOrHeight( oPoint, oCP.PointF ) == true )
            {
                return;
            }
            
            Annotation oAnnotation = pControlPoint.Annotation;

            oAnnotation.MoveControlPoint( pControlPoint, oPoint );

            m_oRedline.RedrawAnnots( pdfDocumentTab.Document );
        }

        public override void PaintControlPoint( APDFGraphics pGraphics, ControlPoint pControlPoint )
        {
            if ( m_oRect != RectangleF.Empty )
            {
                pGraphics.DrawRectangle( Pens.Black, m_oRect );
            }
        }

        #endregion
    
    }

    #region EditLink

    public class EditLink : EditField
    {
        #region Constructor

        public EditLink( Redline pRedline ) : base( pRedline ) { }

        #endregion

        #region Overrides

        protected override InteractionModeEnu AddMode
        {
            get { return InteractionModeEnu.AddLink; }
        }

        #endregion
    }

    #endregion
}
