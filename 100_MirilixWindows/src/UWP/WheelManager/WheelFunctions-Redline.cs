/*
 * Turns radial controller input into document actions through four AWheelFunction subclasses:
 * scrolling, split-view zoom, tool chest browsing and undo/redo. Each constructor sets haptic
 * feedback and rotation resolution on the controller, and the overrides react to button clicks,
 * rotation and screen contact. The split zoom function makes sure the active document has a second
 * view. It then maps the dial's on-screen bounds from form to screen, canvas client and PDF
 * coordinates, so the other views of that document can zoom to, follow and outline the area under
 * the dial.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Graphics.Shapes;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows;
using Mirilix.Windows.FeatureManager;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.UI.Panels;
using System.Drawing;
using System.Windows.Forms;
using Windows.UI.Input;
using Mirilix.Windows.Helpers;
using Mirilix.Core.Brand;
using System.Diagnostics;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Scrolls the active document view one step per rotation event, and the button switches
    /// between vertical and horizontal scrolling.
    /// </summary>
    public class ScrollWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Starts false, so a new instance scrolls vertically until the first click.
        /// </summary>
        private bool _scrollHorizontal;

        /// <summary>
        /// Initializes a new instance of the ScrollWheelFunction class.
        /// </summary>
        public ScrollWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Haptics are off and a rotation event fires every 2 degrees, so a 10 degree turn
            // gives about five scroll steps.
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            _scrollHorizontal = !_scrollHorizontal;
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // A negative delta scrolls left or up, and a zero or positive delta falls through to
            // right or down.
            if (args.RotationDeltaInDegrees < 0)
            {
                if (_scrollHorizontal)
                    Redline.Core.ActiveDocumentView.ScrollLeft(1f);
                else
                    Redline.Core.ActiveDocumentView.ScrollUp(1f);
            }
            else
            {
                if (_scrollHorizontal)
                    Redline.Core.ActiveDocumentView.ScrollRight(1f);
                else
                    Redline.Core.ActiveDocumentView.ScrollDown(1f);
            }
        }
    }

    /// <summary>
    /// Uses a second view of the same document as a magnifier for the area under the dial, keeping
    /// that view on the matching page and region.
    /// </summary>
    public class SplitZoomWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Scaled by the high-resolution factor; it pads the zoom rectangle on each side, and half
        /// of it is the outline pen width.
        /// </summary>
        private static float INSET = 8f * FormsUtil.ScaleFactorHiRes;

        /// <summary>
        /// Initializes a new instance of the SplitZoomWheelFunction class.
        /// </summary>
        public SplitZoomWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;

            // The split is made before the first zoom, so a second view exists for
            // ProcessSplitZoom to drive.
            InitSplitZoom();
            if (onScreen)
                ProcessSplitZoom(screenBounds, true);
        }

        public override bool SyncAllowed => false;

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            // Passes true for pChangeScale, so a click zooms the other views back to the dial's
            // footprint and drops any zoom set by twisting.
            ProcessSplitZoom(_screenBounds, true);
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // Only the sign of the delta is used, so each event applies one fixed zoom step
            // whatever its size.
            SplitZoomTwist(args.RotationDeltaInDegrees > 0);
        }

        public override void ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args, Point screenPoint)
        {
            // The base handler runs first, then a split is made if needed and the other views zoom
            // to the contact area.
            base.ScreenContactStarted(sender, args, screenPoint);
            InitSplitZoom();
            ProcessSplitZoom(_screenBounds, true);
        }

        public override void ScreenContactEnded(RadialController sender, object args)
        {
            base.ScreenContactEnded(sender, args);

            // Looks up the canvas under the dial's position and invalidates every other view of
            // that document, so the outline drawn by ProcessPaint is repainted.
            var point = new Point((int)_screenPos.X, (int)_screenPos.Y);
            point = _form.PointToScreen(point);
            var c = Revu.Application.GetDocumentCanvasFromPoint(point);
            if (c == null)
                return;

            var ctx = c.DocumentContext;
            foreach (PDFTabHeaderControl tabHeader in Revu.Application.GetPDFTabHeaders(ctx.Document))
                if (tabHeader.DocumentContext != ctx)
                    (tabHeader.DocumentContext.DocumentCanvas as DocumentCanvas).Invalidate(); // Force a paint update on the other view
        }

        public override void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
            base.ScreenContactContinued(sender, args);
            // Passes false for pChangeScale, so dragging only recenters the other views and keeps
            // their current zoom.
            ProcessSplitZoom(_screenBounds, false);
        }

        // Opens a split view on the first contact if there isn't already a split view
        private void InitSplitZoom()
        {
            // Does nothing without an active document, and splits only when that document has
            // exactly one open view, so repeated contacts never add more splits.
            var ctx = Redline.Core.ActiveDocumentContext;
            if (ctx == null)
                return;

            if (Revu.Application.MainWorkspaceContainerControl.GetOpenViewCount(ctx.Document) == 1)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // The vertical split is timed and the elapsed milliseconds are reported as a
                // split-for-zoom event.
                Revu.Application.MainWorkspaceContainerControl.DoSplit(Orientation.Vertical);

                stopwatch.Stop();
                ViewAnalyticsHelper.TrackSplitEventPerformance("Split", "Zoom", ctx.Document, stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Draws an ellipse marking the dial's footprint, but only on a canvas that shows the same
        /// document as the canvas under the dial and is not that canvas. The bounds go from form to
        /// screen, then to the client space of the canvas under the dial, then to PDF space, then
        /// to the screen space of the canvas being painted.
        /// </summary>
        public override void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (!_onScreen)
                return;

            var point = new Point((int)_screenPos.X, (int)_screenPos.Y);
            point = _form.PointToScreen(point);
            var c = Revu.Application.GetDocumentCanvasFromPoint(point);
            if (c == null || c == pDocumentCanvas || pDocumentCanvas.DocumentContext.Document != c.DocumentContext.Document)
                return;

            var rect = _form.RectangleToScreen(System.Drawing.Rectangle.Round(_screenBounds.ToGDI()));
            var rect2 = c.RectangleToClient(rect).ToBB();
            var bbRect = c.ScreenToPDF(new BBRectangleF(rect2.X, rect2.Y, rect2.Width, rect2.Height));
            var rectDoc = pDocumentCanvas.PDFToScreen(bbRect);

            using (var pen = pGraphics.CreatePen(BBColor.LightGray, INSET / 2))
                pGraphics.DrawEllipse(pen, rectDoc);
        }

        /// <summary>
        /// Converts the dial bounds into PDF space using the canvas under the dial, then moves
        /// every other view of that document to the same page. Each of those views then either
        /// zooms to the padded rectangle or centers on it. For example, with a scale factor of 1, a
        /// region that maps to 100 by 100 pixels in another view is inflated to 116 by 116 before
        /// zooming.
        /// </summary>
        private void ProcessSplitZoom(BBRectangleF pBounds, bool pChangeScale)
        {
            // Truncates the float bounds to whole pixels before the coordinate conversions.
            var rect = new Rectangle((int)pBounds.X, (int)pBounds.Y, (int)pBounds.Width, (int)pBounds.Height);
            rect = _form.RectangleToScreen(rect);
            var point = new Point((int)_screenPos.X, (int)_screenPos.Y);
            point = _form.PointToScreen(point);
            var canvas = Revu.Application.GetDocumentCanvasFromPoint(point);
            var docCtx = canvas?.DocumentContext;

            if (docCtx == null)
                return;

            var rect2 = canvas.RectangleToClient(rect).ToBB();
            var bbRect = docCtx.DocumentCanvas.ScreenToPDF(new BBRectangleF(rect2.X, rect2.Y, rect2.Width, rect2.Height));

            foreach (PDFTabHeaderControl tabHeader in Revu.Application.GetPDFTabHeaders(docCtx.Document))
            {
                if (tabHeader.DocumentContext != docCtx)
                {
                    var rectDoc = tabHeader.DocumentContext.DocumentCanvas.PDFToScreen(bbRect);
                    rectDoc.Inflate(INSET, INSET);

                    // The page is set before zooming or centering so that the PDF rectangle lands
                    // on the page the active view shows.
                    tabHeader.DocumentContext.SetPage(docCtx.ActivePageIndex, false);
                    if (pChangeScale)
                    {
                        tabHeader.DocumentContext.ZoomToRectangle(rectDoc, true);
                    }
                    else
                    {
                        PageCenterPoint(tabHeader.DocumentContext, tabHeader.DocumentContext.DocumentCanvas as DocumentCanvas, GraphicUtil.FindCenter(bbRect));
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies the scale of every other view by a factor taken from the mouse wheel
        /// sensitivity preference. With a sensitivity of 4 the step is 0.2, so zooming in
        /// multiplies by 1.2 and zooming out by 1/1.2, about 0.833. One step in and one step out
        /// therefore restore the scale.
        /// </summary>
        private void SplitZoomTwist(bool pIn)
        {
            var point = new Point((int)_screenPos.X, (int)_screenPos.Y);
            point = _form.PointToScreen(point);
            var docCtx = Revu.Application.GetDocumentCanvasFromPoint(point)?.DocumentContext;

            if (docCtx == null)
                return;

            foreach (PDFTabHeaderControl tabHeader in Revu.Application.GetPDFTabHeaders(docCtx.Document))
            {
                if (tabHeader.DocumentContext != docCtx)
                {
                    var sensitivity = APreferences.Keg.MouseWheelSensitivity / 10f * 0.5f;
                    float zoom = 1;
                    // Fixed at 1, so each rotation event is one step.
                    int delta = 1;
                    if (pIn)
                        zoom = 1 + sensitivity * delta;
                    else
                        zoom = 1.0f / (1 + sensitivity * delta);

                    tabHeader.DocumentContext.ZoomToCenterScreen(tabHeader.DocumentContext.Scale * zoom);
                }
            }
        }

        /// <summary>
        /// Centers the given point on the page.
        /// </summary>
        /// <param name="pDocumentContext">Document context wanting to be centered.</param>
        /// <param name="pDocumentCanvas">Document canvas the context is wanting.</param>
        /// <param name="pPDFPoint">PDF point wanting to be centered.</param>
        private void PageCenterPoint(IDocumentContextCore pDocumentContext, DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
        {
            // Clears the pixel offset first, so PDFToScreen gives the point's position with no
            // scrolling. The new offset is half the canvas size minus that position. For example,
            // on an 800 by 600 canvas, a point at (1000, 200) gives an offset of (-600, 100),
            // which puts the point at (400, 300).
            BBSize size = pDocumentCanvas.Size.ToBB();

            pDocumentContext.SetPixelOffset(BBPointF.Empty, false);
            BBPointF canvasLoc = pDocumentCanvas.PDFToScreen(pPDFPoint);
            canvasLoc = new BBPointF(-canvasLoc.X + size.Width / 2, -canvasLoc.Y + size.Height / 2);
            pDocumentContext.SetPixelOffset(canvasLoc, true);
        }
    }

    /// <summary>
    /// Browses the Tool Chest dock tab: rotation steps through items, and the button moves to the
    /// next section.
    /// </summary>
    public class ToolchestWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Initializes a new instance of the ToolchestWheelFunction class.
        /// </summary>
        public ToolchestWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Shows the Tool Chest tab and makes it the active tab of its dock parent, so
            // selection changes are visible.
            _activeTab = Redline.Core.DockTabs["Tool Chest"];

            _activeTab.ShowTab();
            _activeTab.DockParent.ActiveTab = _activeTab;

            controller.UseAutomaticHapticFeedback = true;
            // Unlike the scroll and split zoom functions, this one keeps automatic haptics on and
            // uses the default resolution, and it reselects the current item at start.
            controller.RotationResolutionInDegrees = _defaultResolution;
            (Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).ReselectItem();
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            (Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectNextSection();
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            DockTabToolChest toolArchive = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
            // A positive delta selects the next item, and a zero or negative delta selects the
            // previous one.
            if (args.RotationDeltaInDegrees > 0)
                toolArchive.SelectNextItem();
            else
                toolArchive.SelectPreviousItem();
        }
    }

    /// <summary>
    /// Runs the Edit.Undo feature on a negative rotation and Edit.Redo otherwise, with one command
    /// per rotation event at the default resolution.
    /// </summary>
    public class UndoWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Initializes a new instance of the UndoWheelFunction class.
        /// </summary>
        public UndoWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            if (args.RotationDeltaInDegrees < 0)
                Redline.Core.FeatureManager["Edit.Undo"].Execute();
            else
                Redline.Core.FeatureManager["Edit.Redo"].Execute();
        }
    }
}
