/*
 * Uses the controller's on-screen footprint as a lens over a split view of one document. The area
 * under the puck on the canvas beneath it is converted to PDF coordinates, and every other tab of
 * the same document is moved to that page and fitted to the area. Rotation scales those other
 * views in or out. Dragging recentres them without changing scale, and a click or a new contact
 * fits them again. While the puck is on screen, ProcessPaint draws a light gray ellipse on those
 * views to mark the area. The inherited _form, _screenPos, _screenBounds and _onScreen hold the
 * shared position state.
 */
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Windows;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.View;
using global::Windows.UI.Input;
using static Mirilix.WinExtentions;

namespace Mirilix.Windows.Wheel
{
    class SplitZoomWheelFunction : AWheelFunction
    {
        public SplitZoomWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Haptics are off and the resolution is 2 degrees, so each 2 degrees of turn is one
            // zoom step.
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;

            // The split is made before the first sync so that a second view exists to follow the
            // puck.
            InitSplitZoom();

            if (onScreen)
                ProcessSplitZoom(screenBounds, true);
        }

        public override bool SyncAllowed => false;

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            ProcessSplitZoom(_screenBounds, true);
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // A positive delta zooms in. A zero or negative delta zooms out.
            if (args.RotationDeltaInDegrees > 0)
            {
                SplitZoomTwist(true);
            }
            else
            {
                SplitZoomTwist(false);
            }
        }

        public override void ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args, Point screenPoint)
        {
            base.ScreenContactStarted(sender, args, screenPoint);

            // Each new contact checks the split again, so a document left with one open view is
            // split before it is fitted.
            InitSplitZoom();

            ProcessSplitZoom(_screenBounds, true);
        }

        public override void ScreenContactEnded(RadialController sender, object args)
        {
            base.ScreenContactEnded(sender, args);
            // The puck position is in form-client coordinates and must become a screen point
            // before it can find the canvas under it.
            var oPoint = new Point((int)_screenPos.X, (int)_screenPos.Y);
            oPoint = _form.PointToScreen(oPoint);
            var oCromulentCanvas = Revu.Application.GetDocumentCanvasFromPoint(oPoint);
            if (null != oCromulentCanvas)
            {
                var oDocumentContext = oCromulentCanvas.DocumentContext;
                // Invalidating the other tabs of the document makes them repaint, and ProcessPaint
                // draws the ellipse only while _onScreen is set.
                foreach (var item in Revu.Application.GetDocumentTabs(oDocumentContext.Document))
                {
                    if (item.DocumentContext != oDocumentContext)
                    {
                        (item.DocumentContext.DocumentCanvas as DocumentCanvas).Invalidate();
                    }
                }
            }
        }

        public override void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
            base.ScreenContactContinued(sender, args);
            // While the puck is dragged, the views are only recentred, so the zoom level set by
            // twisting is kept.
            ProcessSplitZoom(_screenBounds, false);
        }

        private void InitSplitZoom()
        {
            var oDocumentContext = Redline.Core.ActiveDocumentContext;
            if (null != oDocumentContext)
            {
                int oViewCount = Revu.Application.DocumentViewManager.GetOpenViewCount(oDocumentContext.Document);
                // The view is split only when exactly one view is open. With two or more, the
                // existing views are used as they are.
                if (1 == oViewCount)                    
                    Revu.Application.DocumentViewManager.DoSplit(System.Windows.Forms.Orientation.Vertical);
            }
        }

        public override void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (!_onScreen)
                return;

            var oPoint = new Point((int)_screenPos.X, (int)_screenPos.Y);
            oPoint = _form.PointToScreen(oPoint);
            var oCromulentCanvas = Revu.Application.GetDocumentCanvasFromPoint(oPoint);
            // Draws only on a canvas other than the one under the puck, and only when both show
            // the same document.
            if (null != oCromulentCanvas && oCromulentCanvas != pDocumentCanvas && pDocumentCanvas.DocumentContext.Document == oCromulentCanvas.DocumentContext.Document)
            {                
                // The bounds go from form client to screen, then to the client space of the canvas
                // under the puck, then to PDF space, and finally to this canvas's client space, so
                // the ellipse marks the same page area.
                var oScreenRect = System.Drawing.Rectangle.Round(_screenBounds.ToGDI());
                oScreenRect = _form.RectangleToScreen(oScreenRect);
                var oClientInside = oCromulentCanvas.RectangleToClient(oScreenRect).ToBB();

                var oPDFInside = oCromulentCanvas.ScreenToPDF(new BBRectangleF(oClientInside.X, oClientInside.Y, oClientInside.Width, oClientInside.Height));
                var oClientOutside = pDocumentCanvas.PDFToScreen(oPDFInside);

                // The pen is half of INSET wide, which is 4 pixels times the hi-res scale factor.
                using (var oPen = pGraphics.CreatePen(BBColor.LightGray, INSET / 2f))
                {
                    pGraphics.DrawEllipse(oPen, oClientOutside);
                }
            }
        }

        /// <summary>
        /// Syncs the top canvas with the secondary canvas.
        /// </summary>
        private void ProcessSplitZoom(BBRectangleF pBounds, bool pChangeScale)
        {
            // The bounds are truncated to whole pixels before they are converted to screen
            // coordinates.
            var oScreenRect = new Rectangle((int)pBounds.X, (int)pBounds.Y, (int)pBounds.Width, (int)pBounds.Height);
            oScreenRect = _form.RectangleToScreen(oScreenRect);

            var oPoint = new Point((int)_screenPos.X, (int)_screenPos.Y);
            oPoint = _form.PointToScreen(oPoint);
            var oCromulentCanvas = Revu.Application.GetDocumentCanvasFromPoint(oPoint);
            if (null != oCromulentCanvas)
            {
                var oDocumentContext = oCromulentCanvas.DocumentContext;
                if (null == oDocumentContext)
                    return;
                                                
                var oClientInside = oCromulentCanvas.RectangleToClient(oScreenRect).ToBB();
                var oPDFInside = oDocumentContext.DocumentCanvas.ScreenToPDF(new BBRectangleF(oClientInside.X, oClientInside.Y, oClientInside.Width, oClientInside.Height));
                
                // Only the tabs of the document under the puck are changed, and the view under the
                // puck is skipped.
                foreach (var item in Revu.Application.GetDocumentTabs(oDocumentContext.Document))
                {
                    if (item.DocumentContext != oDocumentContext)
                    {
                        var oOutsideRect = item.DocumentContext.DocumentCanvas.PDFToScreen(oPDFInside);
                        // The rectangle grows by INSET on every side, so the fitted view leaves a
                        // margin around the puck area.
                        oOutsideRect.Inflate(INSET, INSET);

                        // Each other view is switched to the active page of the view under the
                        // puck.
                        item.DocumentContext.SetPage(oDocumentContext.ActivePageIndex);

                        // When pChangeScale is true, the view is zoomed to fit the area. When it
                        // is false, the area's PDF centre is put in the middle of the view at its
                        // current scale.
                        if (pChangeScale)
                        {
                            item.DocumentContext.ZoomToRectangle(oOutsideRect);
                        }
                        else
                        {
                            PageCenterPoint(item.DocumentContext, (item.DocumentContext.DocumentCanvas as DocumentCanvas), GraphicUtil.FindCenter(oPDFInside));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zooms the secondary canvases in or out.
        /// </summary>
        private void SplitZoomTwist(bool pIn)
        {
            var oPoint = new Point((int)_screenPos.X, (int)_screenPos.Y);
            oPoint = _form.PointToScreen(oPoint);
            var oCromulentCanvas = Revu.Application.GetDocumentCanvasFromPoint(oPoint);
            if (null != oCromulentCanvas)
            {
                var oDocumentContext = oCromulentCanvas.DocumentContext;
                if (null == oDocumentContext)
                    return;
                                
                foreach (var item in Revu.Application.GetDocumentTabs(oDocumentContext.Document))
                {
                    if (item.DocumentContext != oDocumentContext)
                    {
                        // With a sensitivity of 10, oBaseFactor is 1 and oFactor is 0.5. Zooming
                        // in then multiplies the scale by 1.5, and zooming out multiplies it by
                        // 1/1.5, about 0.667, so one step each way cancels out.
                        float oBaseFactor = APreferences.Keg.MouseWheelSensitivity / 10f;
                        float oFactor = 0.5f * oBaseFactor;

                        float oScale = 1f;
                        int oDirection = 1;
                        if (pIn)
                        {
                            oScale = 1 + (oFactor * oDirection);
                        }
                        else
                        {
                            oScale = 1.0f / (1 + (oFactor * oDirection));
                        }
                        // The factor is applied to each view's own current Scale, and the zoom
                        // keeps that view's screen centre fixed.
                        item.DocumentContext.ZoomToCenterScreen(oScale * item.DocumentContext.Scale);
                    }
                }
            }
        }

        private void PageCenterPoint(DocumentContext pDocumentContext, DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
        {
            var oScreenSize = pDocumentCanvas.Size.ToBB();

            // Clearing the offset first makes PDFToScreen return the point's unshifted position.
            // The new offset then moves that position to the canvas centre: a point at (100, 50)
            // on an 800x600 canvas gives an offset of (300, 250).
            pDocumentContext.SetPixelOffset(BBPointF.Empty, false);
            var oOffsetPoint = pDocumentCanvas.PDFToScreen(pPDFPoint);
            oOffsetPoint = new BBPointF(-(oOffsetPoint.X) + (oScreenSize.Width / 2), -(oOffsetPoint.Y) + (oScreenSize.Height / 2));
            pDocumentContext.SetPixelOffset(oOffsetPoint, true);
        }

        /// <summary>
        /// This is 8 pixels scaled by the hi-res factor, computed once when the class is first
        /// used.
        /// </summary>
        static float INSET = 8 * FormsUtil.ScaleFactorHiRes;
    }
}
