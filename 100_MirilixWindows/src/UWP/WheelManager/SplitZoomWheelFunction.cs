/*
 * Drives a split-view magnifier for one document. The dial's position and bounds in the view under
 * it mark a region, and every other open view of the same document is zoomed to it, centred on it
 * or scaled, depending on the event. InitSplitZoom makes sure a second view exists, and it runs
 * before ProcessSplitZoom because that method only acts on views other than the one under the
 * dial. Moving contact pans without rescaling, while rotation multiplies the other views' scale.
 * ProcessPaint draws an ellipse on those other views to show the region, and ScreenContactEnded
 * invalidates them so the overlay repaints. All of it reads the shared base state _screenPos,
 * _screenBounds, _form and _onScreen.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu.Model;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.UWP;
using Mirilix.Windows.View;
using Mirilix.Windows.Wheel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using RE = Mirilix.Windows.Revu;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    public class SplitZoomWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Computed once when the type is first used. With a scale factor of 1.5 it is 12 pixels,
        /// which widens each zoom rectangle by 12 on every side and gives the overlay pen a width
        /// of 6.
        /// </summary>
        private static float INSET = 8 * FormsUtil.ScaleFactorHiRes;

        public SplitZoomWheelFunction(global::Windows.UI.Input.RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;

            // If the dial is already on screen, the other views are zoomed to its bounds at once,
            // after the split has been made.
            InitSplitZoom();
            if (onScreen)
            {
                ProcessSplitZoom(screenBounds, true);
            }
        }

        public override bool SyncAllowed => false;

        public override void ButtonClicked(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerButtonClickedEventArgs args)
        {
            // A click re-zooms the other views to the stored bounds, changing their scale again.
            ProcessSplitZoom(_screenBounds, true);
        }

        public override void RotationChanged(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerRotationChangedEventArgs args)
        {
            // A positive delta zooms the other views in, and a zero or negative delta zooms them
            // out.
            if (args.RotationDeltaInDegrees > 0)
            {
                SplitZoomTwist(true);
            }
            else
            {
                SplitZoomTwist(false);
            }
        }

        public override void ScreenContactStarted(
            global::Windows.UI.Input.RadialController sender,
            global::Windows.UI.Input.RadialControllerScreenContactStartedEventArgs args,
            Point screenPoint)
        {
            base.ScreenContactStarted(sender, args, screenPoint);
            // The split is checked again here because the user may have closed the second view
            // since the constructor ran.
            InitSplitZoom();
            ProcessSplitZoom(_screenBounds, true);
        }

        public override void ScreenContactEnded(global::Windows.UI.Input.RadialController sender, object args)
        {
            base.ScreenContactEnded(sender, args);

            // Need to find the docContext of the window we're sync'ing, which should be the other
            // window we're sync'ed with

            Point p = new Point((int)_screenPos.X, (int)_screenPos.Y);
            // _screenPos is in the form's client coordinates, so it is converted to screen
            // coordinates before hit-testing for the canvas under it.
            p = _form.PointToScreen(p);

            DocumentCanvas targetCanvas = RE.Application.GetDocumentCanvasFromPoint(p);
            if (targetCanvas == null)
                return;

            DocumentContext targetDoc = targetCanvas.DocumentContext;

            // Every other tab showing the same document is invalidated so that its ProcessPaint
            // overlay is redrawn from the current dial state.
            var headers = RE.Application.GetPDFTabHeaders(targetDoc.Document);
            foreach (var h in headers)
            {
                if (h.DocumentContext == targetDoc)
                    continue;

                ((h.DocumentContext.DocumentCanvas) as DocumentCanvas).Invalidate();
            }
        }

        public override void ScreenContactContinued(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerScreenContactContinuedEventArgs args)
        {
            base.ScreenContactContinued(sender, args);
            // Passing false keeps the other views' current scale and only recentres them as the
            // contact moves.
            ProcessSplitZoom(_screenBounds, false);
        }

        private void InitSplitZoom()
        {
            DocumentContext docCtx = Redline.Core.ActiveDocumentContext;
            if (docCtx == null)
                return;

            // A vertical split is made only when exactly one view of the document is open, and any
            // other count leaves the layout alone. The time the split takes is sent to analytics.
            if (RE.Application.MainWorkspaceContainerControl.GetOpenViewCount(docCtx.Document) == 1)
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                RE.Application.MainWorkspaceContainerControl.DoSplit(System.Windows.Forms.Orientation.Vertical);
                stopwatch.Stop();
                ViewAnalyticsHelper.TrackSplitEventPerformance("Split", "Zoom", docCtx.Document, stopwatch.ElapsedMilliseconds);
            }
        }

        public override void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Nothing is drawn while the dial is off screen.
            if (_onScreen == false)
                return;

            // find the docContext where we last ended touching
            Point p = new Point((int)_screenPos.X, (int)_screenPos.Y);
            p = _form.PointToScreen(p);
            DocumentCanvas targetCanvas = RE.Application.GetDocumentCanvasFromPoint(p);
            // The overlay is drawn only on a canvas that is not the one under the dial and shows
            // the same document.
            if (targetCanvas == null || targetCanvas == pDocumentCanvas || pDocumentCanvas.DocumentContext.Document != targetCanvas.DocumentContext.Document)
                return;

            // our canvas may not be the same size (or position) as their document canvas - so instead we need to translate it to
            // global screen points and all

            Rectangle screenRect = _form.RectangleToScreen(Rectangle.Round(_screenBounds.ToGDI()));
            // The bounds go from form client coordinates to the screen, then into the target
            // canvas's client space, then into PDF space, and finally into this canvas's screen
            // space, so the ellipse marks the same document region.
            BBRectangle clientRect = targetCanvas.RectangleToClient(screenRect).ToBB();

            BBRectangleF targetRectScreen = targetCanvas.ScreenToPDF(new BBRectangleF(clientRect.X, clientRect.Y, clientRect.Width, clientRect.Height));
            BBRectangleF rectTarget = pDocumentCanvas.PDFToScreen(targetRectScreen);

            using (IPDFPen p1 = pGraphics.CreatePen(BBColor.LightGray, INSET / 2))
            {
                pGraphics.DrawEllipse(p1, rectTarget);
            }
        }

        private void ProcessSplitZoom(BBRectangleF pBounds, bool pChangeScale)
        {
            // The float bounds are truncated to whole pixels before conversion to screen
            // coordinates.
            Rectangle rect = new Rectangle((int)(pBounds.X), (int)(pBounds.Y), (int)(pBounds.Width), (int)(pBounds.Height));
            rect = _form.RectangleToScreen(rect);

            Point p = new Point((int)_screenPos.X, (int)_screenPos.Y);
            p = _form.PointToScreen(p);
            DocumentCanvas canvas = RE.Application.GetDocumentCanvasFromPoint(p);
            DocumentContext ctx = canvas?.DocumentContext;
            if (ctx == null)
                return;

            // our canvas may not be the same size (or position) as their document canvas - so instead we need to translate it to
            // global screen points and all
            BBRectangle clientRect = canvas.RectangleToClient(rect).ToBB();

            // This is the dial's region in the PDF space of the canvas under it, and the loop
            // below maps it into each other view.
            BBRectangleF targetRectScreen = ctx.DocumentCanvas.ScreenToPDF(new BBRectangleF(clientRect.X, clientRect.Y, clientRect.Width, clientRect.Height));

            var headers = RE.Application.GetPDFTabHeaders(ctx.Document);
            foreach (var h in headers)
            {
                if (h.DocumentContext == ctx)
                    continue;

                // Scale the bounds back to that context's coordinates
                BBRectangleF targetRectDoc = h.DocumentContext.DocumentCanvas.PDFToScreen(targetRectScreen);
                // Inflating by INSET on every side leaves a margin around the region. For example,
                // with INSET 8, a 100x50 rectangle becomes 116x66.
                targetRectDoc.Inflate(INSET, INSET);

                // Split zoom between different pages doesn't work as claimed by marketing &
                // docs - i.e. toggling between two pages on the same split - this will
                // force page to sync and allow us to continue
                h.DocumentContext.SetPage(ctx.ActivePageIndex, true);

                // When the scale may change, the view zooms to fit the rectangle. Otherwise it
                // only pans so the region's PDF centre sits in the middle of the canvas.
                if (pChangeScale)
                    h.DocumentContext.ZoomToRectangle(targetRectDoc, true);
                else
                    PageCenterPoint(h.DocumentContext, (h.DocumentContext.DocumentCanvas) as DocumentCanvas,
                        GraphicUtil.FindCenter(targetRectScreen));
            }
        }

        private void SplitZoomTwist(bool pIn)
        {
            Point p = new Point((int)_screenPos.X, (int)_screenPos.Y);
            p = _form.PointToScreen(p);

            DocumentContext docCtx = RE.Application.GetDocumentCanvasFromPoint(p)?.DocumentContext;
            if (docCtx == null)
                return;

            var headers = RE.Application.GetPDFTabHeaders(docCtx.Document);

            foreach (var h in headers)
            {
                if (h.DocumentContext == docCtx)
                    continue;

                // With a sensitivity of 4 this gives 0.2, so zooming in multiplies the scale by
                // 1.2 and zooming out divides it by 1.2. One step in followed by one step out
                // therefore returns to the same scale. i is always 1 here.
                float mouseZoomPct = APreferences.Keg.MouseWheelSensitivity / 10f * 0.5f;

                float sign = 1.0f;
                int i = 1;
                if (pIn)
                {
                    sign = 1 + mouseZoomPct * i;
                }
                else
                {
                    sign = 1 / (1 + mouseZoomPct * i);
                }

                // Each other view is zoomed about its own screen centre, starting from its own
                // current scale.
                h.DocumentContext.ZoomToCenterScreen(h.DocumentContext.Scale * sign);
            }
        }

        /// <summary>
        /// First the offset is cleared so that PDFToScreen maps the point as if unscrolled. The new
        /// offset is then the amount that moves that point to the canvas centre. For example, on an
        /// 800x600 canvas, a point mapping to (1000,200) gives an offset of (-600,100).
        /// </summary>
        private void PageCenterPoint(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
        {
            BBSize pageSize = pDocumentCanvas.Size.ToBB();

            pDocumentContext.SetPixelOffset(BBPointF.Empty, false);
            BBPointF p1 = pDocumentCanvas.PDFToScreen(pPDFPoint);

            BBPointF pCen = new BBPointF(-p1.X + pageSize.Width / 2, -p1.Y + pageSize.Height / 2);

            pDocumentContext.SetPixelOffset(pCen, true);
        }
    }
}
