/*
 * Mouse-driven pen input. Left-button mouse events are converted into channel coordinates and
 * passed to the base ProcessDown, ProcessPackets and ProcessUp with no pressure, and strokes
 * passed to AddStroke are kept in a list. Paint draws those strokes and the stroke in progress
 * according to the stylus mode. CollectStrokes returns copies of them and starts a new list.
 * Erasing single points and text recognition do nothing here.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;

namespace Mirilix.Redline.View.Input.Tablet
{
    public class PenMousePlugin : APenPlugin
    {
        //===========================================
        // M E M B E R S
        //===========================================
        private List<List<PointF>> m_lstStrokes;

        //===========================================
        // C T O R
        //===========================================
        public PenMousePlugin( Redline pRedline, DocumentView pDocumentView ) : base( pRedline, pDocumentView )
        {
            m_lstStrokes = new List<List<PointF>>();

            // The stroke in progress is a base field. It starts empty so Paint can draw it before
            // any input arrives.
            m_oWorkingStroke = new List<PointF>();
        }

        //============================================
        // V I R T U A L   M E T H O D S
        //============================================
        public override void CollectStrokes( out List<List<PointF>> pStrokes, out List<List<int>> pPressure )
        {
            // Pressure stays an empty list because mouse input has none. Each stroke is copied and
            // the stored list is replaced, so every stroke is returned only once.
            pStrokes = new List<List<PointF>>();
            pPressure = new List<List<int>>();

            foreach( List<PointF> oStroke in m_lstStrokes )
            {
                pStrokes.Add( new List<PointF>( oStroke.ToArray() ) );
            }

            m_lstStrokes = new List<List<PointF>>();
        }

        public override void Paint(APDFGraphics pGraphics)
        {
            switch (m_ePenStylusMode)
            {
                case PenStylusModeEnu.Lasso:
                {
                    foreach( List<PointF> oPointList in m_lstStrokes )
                    {
                        DrawLasso(pGraphics, oPointList);
                    }

                    DrawLasso( pGraphics, m_oWorkingStroke );
                    UpdateLassoDashLine( );
                }
                break;
                case PenStylusModeEnu.Drawing:
                case PenStylusModeEnu.Highlighting:
                {
                    // Antialiasing is switched on only for ink strokes, not for the lasso outline.
                    pGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    foreach( List<PointF> oPointList in m_lstStrokes )
                    {
                        DrawStroke( pGraphics, oPointList, null );
                    }

                    DrawStroke( pGraphics, m_oWorkingStroke, null );
                }
                break;
                case PenStylusModeEnu.Erasing:
                {
                    if (m_oDeletedStrokes != null)
                    {
                        DrawErase(pGraphics, m_oDeletedStrokes);
                    }
                }
                break;
            }
        }

        public override void SetEraseItems( List<PenEraseItem> pItems )
        {
            //Do Nothing
        }

        public override void RecognizeText(Annotation pAnnotation )
        {
            //Do Nothing
        }

        public override List<PointF[]> ProcessEraseItem(PenEraseItem pEraseItem, out List<int[]> pPressure, out int pPressureLevels)
        {
            // The item's ink is passed back unchanged, with no pressure data and -1 pressure
            // levels.
            pPressure = null;
            pPressureLevels = -1;

            return pEraseItem.Ink;
        }

        protected override void AddStroke(List<PointF> pStroke, List<int> pPressure)
        {
            // Keeps the stroke by reference and ignores the pressure argument.
            m_lstStrokes.Add( pStroke );
        }

        protected override bool TryErasePoint( Point pPoint, out List<DeletedStrokeItem> pDeletedStrokes )
        {
            // Mouse input never erases single points here, so nothing is reported as deleted.
            pDeletedStrokes = null;
            return false;
        }

        //============================================
        //E V E N T S
        //============================================
        public void MouseDownLeft(MouseEventArgs e)
        {
            // Mouse input carries no pressure, so -1 is passed to the down, and likewise to the up
            // below.
            ProcessDown(ConvertPointToChannelCoordinatSpace(e.Location), -1);
        }

        public void MouseUpLeft(MouseEventArgs e)
        {
            ProcessUp(ConvertPointToChannelCoordinatSpace(e.Location), -1);
        }

        public void MouseMoveLeft(MouseEventArgs e)
        {
            ProcessPackets( new Point[]{ ConvertPointToChannelCoordinatSpace( e.Location ) }, null);
        }

        private Point ConvertPointToChannelCoordinatSpace( Point pPoint )
        {
            // Divides pixels by BaseScale * 72, multiplies by 2540 and truncates to an integer.
            // With a base scale of 1, x = 36 becomes 1270.
            int x = (int)( ( pPoint.X / ( Redline.BaseScaleX * 72f ) ) * 2540f );
            int y = (int)( ( pPoint.Y / ( Redline.BaseScaleY * 72f ) ) * 2540f );
            return new Point( x, y );
        }
    }
}
