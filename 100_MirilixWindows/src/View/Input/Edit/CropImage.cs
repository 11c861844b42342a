using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Windows.Support.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Framework.Support.Units;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.UI.Utilities;
using DradeZa.PDFGraphicsWin.GDI;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Interaction that crops an image markup. It runs in three states. While idle, hovering looks
    /// for an image under the pointer. After a press on an image, m_bInProgress is set. Once the
    /// drag passes the 8-pixel threshold, m_bGettingRectangle is set and the release applies the
    /// crop.
    /// </summary>
    class CropImage : AInteraction
    {
        private AnnotationBBImage m_oAnnImage;

        private bool m_bInProgress;

        private bool m_bGettingRectangle;

        private BBPointF m_oPDFPoint1;

        private BBPointF m_oPDFPoint2;

        //-----------------------------------------------------------
        // Constructor
        //-----------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the CropImage class
        /// </summary>
        public CropImage( InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey )
            : base( pInputManager, pUnitsManager, pBatchAnnotationManager, pKey )
            {
            m_oAnnImage = null;
            m_bInProgress = false;
            m_bGettingRectangle = false;
            m_oPDFPoint1 = BBPointF.Empty;
            m_oPDFPoint2 = BBPointF.Empty;
            }


        //-----------------------------------------------------------
        // ValidateSecurity
        //-----------------------------------------------------------
        /// <summary>
        /// Checks the security of the document once the active interaction is 
        /// changed.  If the interaction cannot perform its task due to read-
        /// only security, the interaction must set the default interaction.
        /// </summary>
        /// <returns>True if the security allows this task; otherwise false</returns>
        public override bool ValidateSecurity( DocSecurityFlags pDocSecurityFlags )
            {
            // Cropping needs comment permission, since an image markup is an annotation.
            return pDocSecurityFlags.CanComment;
            }


        //-----------------------------------------------------------
        // Reset
        //-----------------------------------------------------------
        /// <summary>
        /// Resets (cleans up) the interaction
        /// </summary>
        public override void Reset()
            {
            // This clears any partial crop so the next activation starts idle.
            m_oAnnImage = null;
            m_bInProgress = false;
            m_bGettingRectangle = false;
            m_oPDFPoint1 = BBPointF.Empty;
            m_oPDFPoint2 = BBPointF.Empty;
            base.Reset();
            }


        //-----------------------------------------------------------
        // Cursor Property
        //-----------------------------------------------------------
        /// <summary>
        /// Gets the cursor used by the interaction
        /// </summary>
        /// <value>The used cursor</value>
        public override Cursor Cursor
            {
            get { return CursorManager.CrossHair; }
            }


        //-----------------------------------------------------------
        // Message Property
        //-----------------------------------------------------------
        /// <summary>
        /// Gets the message displayed by the main application
        /// </summary>
        /// <value>The displayed message</value>
        public override string Message
            {
            get
                {
                return Mirilix.Core.Localization.CoreLoc.Translated.StrCropImageMsg;
                }
            }



        //-----------------------------------------------------------
        // AllowAnnotationSelection
        //-----------------------------------------------------------
        /// <summary>
        /// Indicates whether the document viewer will allow an annotation to
        /// be selected while this interaction is active - typically they 
        /// will not be selectable if the interaction is drawing an annotation
        /// </summary>
        public override bool AllowAnnotationSelection
            {
            // Selection is off so presses reach this tool instead of selecting markups.
            get { return false; }
            }


        //-----------------------------------------------------------
        // SupportSnapToContent
        //-----------------------------------------------------------
        /// <summary>
        /// Gets a value indicating whether the interaction supports snapping
        /// to content or not.
        /// </summary>
        public override bool SupportSnapToContent
            {
            get { return true; }
            }


        //-----------------------------------------------------------
        // SupportSnapToGrid
        //-----------------------------------------------------------
        /// <summary>
        /// Gets a value indicating whether the interaction supports snapping
        /// to the grid or not.  If the grid is displayed and SupportsSnap is 
        /// true, all mouse moves and mouse downs will snap to the nearest
        /// grid point.
        /// </summary>
        public override bool SupportSnapToGrid
            {
            get { return true; }
            }


        //-----------------------------------------------------------
        // MouseMove
        //-----------------------------------------------------------
        /// <summary>
        /// Implements the MouseMove interaction method
        /// </summary>
        /// <param name="pDocumentCanvas">The sending document</param>
        /// <param name="pAnnotation">The selected annotation</param>
        /// <param name="e">MouseEventArgs</param>
        public override void MouseMove( DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation )
            {
            // While a crop is in progress without the button held, moves still update the second
            // corner.
            if ( m_bInProgress )
                {
                ProcessMouseMove( e );
                return;
                }

            BBPointF oPDFPoint = pDocumentCanvas.ScreenToPDF( e.Location.ToBB() );
            // Denied is the default cursor. It switches to the crosshair only when an eligible
            // image is under the pointer.
            Cursor oCursor = CursorManager.Denied;

            AnnotationBBImage oImage = m_oAnnImage;
            m_oAnnImage = FindImage( pDocumentCanvas, oPDFPoint );

            if ( m_oAnnImage != null )
                {
                oCursor = CursorManager.CrossHair;
                }

            InputManager.SetDocumentViewCursor( oCursor );

            // Repaint only when the hovered image changes, to avoid invalidating on every move.
            if ( oImage != m_oAnnImage )
                {
                pDocumentCanvas.Invalidate();
                }
            }


        //-----------------------------------------------------------
        // MouseMoveLeft
        //-----------------------------------------------------------
        /// <summary>
        /// Handles the MouseMoveLeft event when the left mouse button is down
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        /// <param name="pAnnotation">The selected annotation</param>
        public override void MouseMoveLeft( MouseEventArgs e, Annotation pAnnotation )
            {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            // Snap the mouse point to the grid if snap is supported and the grid is active
            if ( SupportSnapToGrid )
                {
                e = UnitsManager.GetSnapPointScreen( pDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, false );
                }
            if ( m_bInProgress )
                {
                BBPointF oScreenPoint1 = pDocumentCanvas.PDFToScreen( m_oPDFPoint1 );
                if ( !m_bGettingRectangle )
                    {
                    // The drag only counts as a rectangle once the pointer moves more than 8
                    // screen pixels from the press point on either axis. A plain click therefore
                    // never crops. The distance is compared in screen space, so the threshold does
                    // not change with zoom.
                    if ( ( Math.Abs( e.Location.X - oScreenPoint1.X ) > 8 ) ||
                            ( Math.Abs( e.Location.Y - oScreenPoint1.Y ) > 8 ) )
                        {
                        m_bGettingRectangle = true;
                        }
                    }

                if ( m_bGettingRectangle )
                    {
                    ProcessMouseMove( e );
                    }
                }
            }


        //-----------------------------------------------------------
        // ProcessMouseMove
        //-----------------------------------------------------------
        /// <summary>
        /// Processes the mouse move for cropping image
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        private void ProcessMouseMove(  MouseEventArgs e )
            {
            if ( m_oAnnImage == null )
                {
                return;
                }

            // Snap the mouse point to the grid if snap is supported and the grid is active
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            if ( SupportSnapToGrid )
                {
                e = UnitsManager.GetSnapPointScreen( pDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, false );
                }

            //--------------------------------------------------------
            // Get the previous screen path
            //--------------------------------------------------------
            IPDFGraphicsPath oPath = GetScreenPath( null, 8 );

            //--------------------------------------------------------
            // Get the new screen path
            //--------------------------------------------------------
            m_oPDFPoint2 = pDocumentCanvas.ScreenToPDF( e.Location.ToBB() );

            // The point is mapped back through the annotation's matrix so the containment test
            // runs in the image's own unrotated frame. Testing the raw page point against
            // RectangleF would be wrong for rotated or transformed images.
            BBPointF oPoint = m_oAnnImage.BackThroughTheAAMatrix( m_oPDFPoint2 );
            if ( !m_oAnnImage.RectangleF.Contains( oPoint ) )
                {
                // When the pointer leaves the image, the second corner collapses onto the first.
                // This keeps the preview rectangle from extending past the image bounds.
                m_oPDFPoint2 = m_oPDFPoint1;
                pDocumentCanvas.Invalidate();
                return;
                }

            // Both paths are inflated by 8 so the invalidated area covers the outline stroke.
            // Repainting only the exact rectangle could leave stray pixels from the previous
            // frame.
            IPDFGraphicsPath oPathNew = GetScreenPath( null, 8 );

            //--------------------------------------------------------
            // Add the old path and the new path together
            //--------------------------------------------------------
            Region oRegion = null;
            if ( null != oPath )
                {
                // This cast assumes that GetScreenPath with null graphics always returns a
                // PDFGraphicsPathGDI, which is true in that branch.
                oRegion = new Region( ( oPath as PDFGraphicsPathGDI ).GraphicsPath );
                }

            if ( null != oPathNew )
                {
                if ( oRegion == null )
                    {
                    oRegion = new Region( ( oPathNew as PDFGraphicsPathGDI ).GraphicsPath );
                    }
                else
                    {
                    oRegion.Union( ( oPathNew as PDFGraphicsPathGDI ).GraphicsPath );
                    }
                }

            //--------------------------------------------------------
            // Reset the lasso
            //--------------------------------------------------------
            if ( null != oRegion )
                {
                // Only the union of the old and new outlines is repainted, not the whole canvas.
                pDocumentCanvas.Invalidate( oRegion );
                oRegion.Dispose();
                }

            if ( null != oPath )
                {
                oPath.Dispose();
                }

            if ( null != oPathNew )
                {
                oPathNew.Dispose();
                }
            }


        //-----------------------------------------------------------
        // MouseDownLeft
        //-----------------------------------------------------------
        /// <summary>
        /// Implements the MouseDownLeft interaction method
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        /// <param name="pAnnotation">The selected annotation</param>
        public override void MouseDownLeft( MouseEventArgs e, Annotation pAnnotation )
            {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            // Snap the mouse point to the grid if snap is supported and the grid is active
            if ( SupportSnapToGrid )
                {
                e = UnitsManager.GetSnapPointScreen( pDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, false );
                }

            BBPointF oPDFPoint = pDocumentCanvas.ScreenToPDF( e.Location.ToBB() );

            // A press while already in progress means the button was pressed again after the first
            // point, so rectangle mode starts at once without the threshold.
            if ( m_bInProgress )
                {
                // Already being dragged from first point so start to actually drag the thing
                m_bGettingRectangle = true;
                }
            else
                {
                // Only a press on an editable image starts the crop. A press elsewhere leaves the
                // state untouched.
                m_oAnnImage = FindImage( pDocumentCanvas, oPDFPoint );
                if ( m_oAnnImage != null )
                    {
                    m_bInProgress = true;
                    // Both corners start at the press point, giving an empty rectangle until the
                    // pointer moves.
                    m_oPDFPoint1 = oPDFPoint;
                    m_oPDFPoint2 = oPDFPoint;
                    }
                }
            }


        //-----------------------------------------------------------
        // MouseUpLeft
        //-----------------------------------------------------------
        /// <summary>
        /// Implements the MouseUpLeft interaction method
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        /// <param name="pAnnotation">The selected annotation</param>
        public override void MouseUpLeft( MouseEventArgs e, Annotation pAnnotation )
            {
            if ( m_bGettingRectangle )
                {
                if ( m_oAnnImage != null )
                    {
                    DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
                    // Snap the mouse point to the grid if snap is supported and the grid is active
                    if ( SupportSnapToGrid )
                        {
                        e = UnitsManager.GetSnapPointScreen( pDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, false );
                        }

                    m_oPDFPoint2 = pDocumentCanvas.ScreenToPDF( e.Location.ToBB() );
                    BBPointF oPoint = m_oAnnImage.BackThroughTheAAMatrix( m_oPDFPoint2 );
                    // A release outside the image applies no crop. The interaction still returns
                    // to the default below.
                    if ( m_oAnnImage.RectangleF.Contains( oPoint ) )
                        {
                        try
                            {
                            // Begin and End bracket the edit, crop and rebuild, so they form one
                            // undoable step labelled with the crop string.
                            BatchAnnotationManager.Begin( m_oAnnImage.Document, Mirilix.Core.Localization.CoreLoc.Translated.StrCropImage, pDocumentCanvas.DocumentContext.GetPagePosition() );
                            m_oAnnImage.Edit();
                            // Both corners are passed in page coordinates. The annotation applies
                            // its own matrix.
                            m_oAnnImage.CropImage( m_oPDFPoint1, m_oPDFPoint2 );
                            m_oAnnImage.Rebuild();
                            }
                        finally
                            {
                            BatchAnnotationManager.End( m_oAnnImage.Document );
                            ((IRefreshView)Redline.Core).DoViewRefresh( m_oAnnImage.Document, GraphicsUtil.RefreshFlags.Piecemeal );
                            }
                        }
                    }
                // After any completed drag the tool hands control back to the default interaction,
                // whether or not the crop happened. A release without a drag leaves the tool
                // active.
                InputManager.SetDefaultInteraction();
                }
            }


        //-----------------------------------------------------------
        // FindImage
        //-----------------------------------------------------------
        /// <summary>
        /// Finds the image annotation at the projected page relative PDF point
        /// </summary>
        /// <param name="pPDFPoint">The absolute PDF point</param>
        /// <returns>The AnnotationBBImage annotation or null</returns>
        private AnnotationBBImage FindImage( DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint )
            {
            var oPage = pDocumentCanvas.DocumentContext.ActivePage;
            if ( oPage != null )
                {
                IReadOnlyList<Annotation> oAnnotations = oPage.Annotations;
                // The list is walked from the end so the topmost annotation wins where images
                // overlap.
                for ( int i = oAnnotations.Count - 1; i >= 0; --i )
                    {
                    var oImage = oAnnotations[ i ] as AnnotationBBImage;
                    // Locked, read-only, hidden and no-view images are never offered for cropping.
                    if ( ( oImage != null ) && ( !oImage.Locked ) && ( !oImage.ReadOnly ) && ( !oImage.Hidden ) && ( !oImage.NoView ) )
                        {
                        // A filtered image can still be picked when MarkupDimFraction is above
                        // zero.
                        if ( !oImage.Filtered || Keg.MarkupDimFraction > 0.0f )
                            {
                            BBPointF oPoint = oImage.BackThroughTheAAMatrix( pPDFPoint );

                            if ( oImage.RectangleF.Contains( oPoint ) )
                                {
                                return oImage;
                                }
                            }
                        }
                    }
                }

            return null;
            }


        //-----------------------------------------------------------
        // GetScreenPath
        //-----------------------------------------------------------
        /// <summary>
        /// Gets a PDF path of the selection rectangle.
        /// </summary>
        /// <returns>A PDF path for the transformed rectangle</returns>
        public IPDFGraphicsPath GetScreenPath( APDFGraphics pGraphics, int pInflate )
            {
            if ( m_oAnnImage != null )
                {
                // Both corners are taken into the image frame first. This makes the bounding box
                // axis-aligned to the image, and mapping its four corners back gives a rotated
                // polygon on screen.
                BBPointF oPoint1 = m_oAnnImage.BackThroughTheAAMatrix( m_oPDFPoint1 );
                BBPointF oPoint2 = m_oAnnImage.BackThroughTheAAMatrix( m_oPDFPoint2 );
                BBRectangleF oRect = GraphicUtil.FindBoundingBoxPoints( new BBPointF[] { oPoint1, oPoint2 } );

                // A zero or negative inflate leaves the rectangle as is. Paint uses 0, and
                // invalidation uses 8.
                if ( pInflate > 0 )
                    {
                    oRect.Inflate( pInflate, pInflate );
                    }

                BBPointF[] oPoints = GraphicUtil.RectangleFToPointFArray( oRect );
                m_oAnnImage.ThroughTheAAMatrix( oPoints );

                DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
                for ( int i = 0; i < oPoints.Length; i++ )
                    {
                    oPoints[ i ] = pDocumentCanvas.PDFToScreen( oPoints[ i ] );
                    }

                IPDFGraphicsPath oSelectPath;
                // With graphics supplied, the path comes from that backend. Without it, a GDI path
                // is created so the caller can build a Region from it.
                if ( pGraphics != null )
                    {
                    oSelectPath = pGraphics.CreateGraphicsPath();
                    }
                else
                    {
                    oSelectPath = new PDFGraphicsPathGDI();
                    }  

                oSelectPath.AddPolygon( oPoints );
                return oSelectPath;
                }

            return null;
            }


        //-----------------------------------------------------------
        // Paint
        //-----------------------------------------------------------
        /// <summary>
        /// Implements the Paint interaction method
        /// </summary>
        /// <param name="pDocumentCanvas">The sending document</param>
        /// <param name="pGraphics">The graphics to paint on</param>
        public override void Paint( DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics )
            {
            // Nothing is drawn before a press on an image, so hovering gives no outline.
            if ( m_bInProgress )
                {
                IPDFGraphicsPath oPath = GetScreenPath( pGraphics, 0 );
                if ( null != oPath )
                    {
                    IPDFPen oPen = GetSelectPen( pGraphics );
                    pGraphics.DrawPath( oPen, oPath );
                    // The pen and path are created per paint and disposed here.
                    oPen.Dispose();
                    oPath.Dispose();
                    }
                }
            }
        }
    }
