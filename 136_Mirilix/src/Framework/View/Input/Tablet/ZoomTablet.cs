/*******************************
 * FILE:    ZoomTablet.cs
 * PURPOSE: Tablet Action: Zoom the document view in and out around a double-tapped point.
 *
 * NOTES: Helper class created to handle the painting for the Zoom Tablet
 *******************************/

using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Utilities.GUI.Support;

using Mirilix.Core.Graphics;

namespace Mirilix.Framework.View.Input.Tablet
{
    public class ZoomTablet : AInteraction
    {

        #region Private Members

        /// <summary>
        /// Width and height of the zoom area that SetAnchor centres on the double-tapped point;
        /// taps inside it keep the tool active and taps outside leave it.
        /// </summary>
        private static readonly int kTimerWidth  = FormsUtil.ScaleUIHiRes(64);
        private static readonly int kTimerheight = FormsUtil.ScaleUIHiRes(128);
        /// <summary>
        /// Corner radius of the rounded outline; each corner arc is drawn in a box twice this size.
        /// </summary>
        private static readonly int kRouding     = FormsUtil.ScaleUIHiRes(8);
        /// <summary>
        /// Length of each crosshair bar around the anchor, and also the gap at its centre, since
        /// each bar starts half a mark away from the anchor.
        /// </summary>
        private static readonly int kMarkSize    = FormsUtil.ScaleUIHiRes(12);
        private static readonly int kInternalLineThickness = FormsUtil.ScaleUIHiRes(   1);
        private static readonly int kOffset  = FormsUtil.ScaleUIHiRes(8);

        private Cursor zoomCursor;
        /// <summary>
        /// Point that every zoom step is centred on; only a double tap sets it.
        /// </summary>
        private Point anchorPoint;
        /// <summary>
        /// Drag position at which the last zoom step was applied; ZoomStep measures vertical drag
        /// from here.
        /// </summary>
        private Point lastPoint;
        private Point currentPoint;
        /// <summary>
        /// Hit area and painted overlay; it stays Rectangle.Empty until the first double tap, so
        /// until then Paint draws nothing and any single tap exits.
        /// </summary>
        private Rectangle zoomArea;
        /// <summary>
        /// UI-thread timer that returns to the default interaction; MouseUpLeft starts it and each
        /// MouseDownLeft stops it, so the tool leaves 2 seconds after the last lift.
        /// </summary>
        private System.Windows.Forms.Timer exitTimer;
        /// <summary>
        /// Thread-pool timer that drives repeated zoom steps while the pointer is down; its handler
        /// does not touch the canvas itself.
        /// </summary>
        private System.Timers.Timer zoomTimer;

        #endregion

        #region Constructors

        public ZoomTablet(string pKey) : base(pKey)
        {
            zoomCursor       = LoadCursor("ZoomTablet.cur");
            anchorPoint      = Point.Empty;
            lastPoint   = Point.Empty;
            currentPoint    = Point.Empty;
            zoomArea      = Rectangle.Empty;

            exitTimer = new System.Windows.Forms.Timer
            {
                Interval = 2000,
            };
            exitTimer.Tick += OnExitTimerTick;
            exitTimer.Enabled = false;

            // 33 ms gives about 30 steps per second, so the zoom rate follows how far the drag
            // moved between ticks, not how often mouse moves arrive.
            zoomTimer = new System.Timers.Timer
            {
                Interval = 33,
            };
            zoomTimer.Elapsed += OnZoomTimerElapsed;
            zoomTimer.Enabled = false;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns true for every set of flags, so document security never blocks this tool.
        /// </summary>
        public override bool ValidateSecurity( DocSecurityFlags pDocSecurityFlags )
        {
            return true;
        }

        private void OnExitTimerTick(object sender, EventArgs e)
        {
            ExitZoom();
        }
        /// <summary>
        /// Stops the exit timer first so it cannot fire again after the interaction has been
        /// switched.
        /// </summary>
        private void ExitZoom()
        {
            exitTimer.Enabled = false;
            Redline.Core.InputManager.SetDefaultInteraction();
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override Cursor Cursor
        {
            get { return zoomCursor; }
        }

        #endregion

        #region Methods


        public override void Init()
        {
        }

        /// <summary>
        /// Stops both timers so no pending zoom step or exit runs after reset, then asks the canvas
        /// to repaint.
        /// </summary>
        public override void Reset()
        {
            exitTimer.Enabled = false;
            zoomTimer.Enabled = false;
            ActiveDocumentCanvas.Invalidate();
            base.Reset();
        }

        /// <summary>
        /// Sets up the different points the user has picked.
        /// </summary>
        private void SetAnchor(Point pPoint)
        {
            // All three points start at the tap, so the first step sees zero drag and nothing
            // happens until the pointer moves at least 5 units vertically.
            anchorPoint  = pPoint;
            lastPoint   = pPoint;
            currentPoint    = pPoint;
            // Centres the area on the tap; e.g. a tap at (300, 200) with scaled sizes 64 and 128
            // gives X = 268 and Y = 136.
            zoomArea      = new Rectangle(anchorPoint.X - kTimerWidth / 2, anchorPoint.Y - kTimerheight / 2, kTimerWidth, kTimerheight);
            ActiveDocumentCanvas.Invalidate();
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            exitTimer.Enabled   = false;

            // e.Clicks separates a single tap from a double tap; other counts match neither case
            // and only restart the zoom timer.
            switch (e.Clicks)
            {
                case 1:
                {
                    // A single tap inside resumes dragging from here; resetting lastPoint too
                    // keeps the jump from the previous drag's end from being read as a zoom.
                    if (zoomArea.Contains(e.Location))
                    {
                        lastPoint = e.Location;
                        currentPoint = e.Location;                 
                    }
                    else
                    {
                        // A tap outside ends zooming and passes the same event to whatever
                        // interaction InputManager reports as current after the switch, so the tap
                        // still acts.
                        ExitZoom();

                        Redline.Core.InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
                        return;
                    }
                    break;
                }
                case 2:
                {
                    SetAnchor(e.Location);                           
                    break;                    
                }
            }

            zoomTimer.Enabled = true;
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            currentPoint = e.Location;
        }
        private void OnZoomTimerElapsed(object source, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so ZoomStep is queued through BeginInvoke on
            // the object from Redline.Core.GetInvoker() instead of running here.
            Redline.Core.GetInvoker().BeginInvoke(new Handler(ZoomStep));
        }
        private void ZoomStep()
        {
            // Positive delta means the drag moved up since the last step, which zooms in; negative
            // zooms out.
            int delta = this.lastPoint.Y - this.currentPoint.Y;
            // Distance is clamped to 80, and moves under 5 return without updating lastPoint, so
            // small slow moves add up until they pass the threshold.
            int distance = Math.Abs(delta);
            if (distance > 80)
            {
                distance = 80;
            }
            if (distance < 5)
            {
                return;
            }
            // Math.Floor keeps the step whole: distance 30 gives floor(100/70) = 1, 60 gives
            // floor(100/40) = 2 and 80 gives floor(100/20) = 5.
            float factor = (float)Math.Floor(100f / (float)(100 - distance));
            // The mouse wheel sensitivity preference scales every step; a setting of 2 gives 0.2
            // and mag 1.1, so distance 60 zooms by 2.2 upward or 1/2.2 downward.
            float sensitivity = DradeZa.APreferences.Keg.MouseWheelSensitivity / 10f;
            float mag = 1f + sensitivity * 0.5f;
            float zoom2 = 1f;
            if (delta > 0)
            {
                zoom2 = mag * factor;
            }
            else
            {
                zoom2 = 1f / (mag * factor);
            }
            // Zooms around the fixed anchor, not the current drag point.
            this.ActiveDocumentCanvas.ZoomToPoint(this.anchorPoint.ToBB(), zoom2);
            // Only applied steps move lastPoint, so the next tick measures only new movement.
            this.lastPoint = this.currentPoint;
        }
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            zoomTimer.Enabled = false;
            exitTimer.Enabled = true;          
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (zoomArea == Rectangle.Empty) return;

            // Translucent fill (alpha 37) with a dashed outline, dash 2 and gap 1.
            IPDFBrush pdfBrush = pGraphics.CreateBrush(BBColor.FromArgb(37, 0, 159, 197));
            IPDFPen pdfActionPen = pGraphics.CreatePen(BBColor.BB_DARKBLUE, 2);
            pdfActionPen.SetDashPattern(new[] { 2f, 1f });

            IPDFGraphicsPath pdfGraphicsPath = pGraphics.CreateGraphicsPath();
            int x = zoomArea.X;
            int y = zoomArea.Y;
            int w = zoomArea.Width;
            int h = zoomArea.Height;

            // Rounded rectangle traced clockwise from the top edge; each AddArc sweeps 90 degrees
            // for one corner, starting at 270 for the top right, then 0, 90 and 180.
            pdfGraphicsPath.AddLine(x + kRouding, y, x + w - kRouding * 2, y);
            pdfGraphicsPath.AddArc(x + w - kRouding * 2, y, kRouding * 2, kRouding * 2, 270, 90);

            pdfGraphicsPath.AddLine(x + w, y + kRouding, x + w, y + h - kRouding * 2);
            pdfGraphicsPath.AddArc(x + w - kRouding * 2, y + h - kRouding * 2, kRouding * 2, kRouding * 2, 0, 90);

            pdfGraphicsPath.AddLine(x + w - kRouding * 2, y + h, x + kRouding, y + h);
            pdfGraphicsPath.AddArc(x, y + h - kRouding * 2, kRouding * 2, kRouding * 2, 90, 90);

            pdfGraphicsPath.AddLine(x, y + h - kRouding * 2, x, y + kRouding);
            pdfGraphicsPath.AddArc(x, y, kRouding * 2, kRouding * 2, 180, 90);

            pGraphics.FillPath(pdfBrush, pdfGraphicsPath);
            pGraphics.DrawPath(pdfActionPen, pdfGraphicsPath);
            pdfGraphicsPath.Dispose();

            IPDFBrush pdfActiveBrush = pGraphics.CreateBrush(BBColor.BB_DARKBLUE);
            pdfGraphicsPath = pGraphics.CreateGraphicsPath();
            // Bars above, right of, below and left of the anchor, each starting half a mark from
            // its centre, form a crosshair with an open middle.
            pdfGraphicsPath.AddRectangle(new BBRectangle(anchorPoint.X - kInternalLineThickness,
                                                        anchorPoint.Y - (kMarkSize + kMarkSize / 2),
                                                        kInternalLineThickness * 2,
                                                        kMarkSize));
            pdfGraphicsPath.AddRectangle(new BBRectangle(anchorPoint.X + kMarkSize / 2,
                                                        anchorPoint.Y - kInternalLineThickness,
                                                        kMarkSize,
                                                        kInternalLineThickness * 2));
            pdfGraphicsPath.AddRectangle(new BBRectangle(anchorPoint.X - kInternalLineThickness,
                                                        anchorPoint.Y + kMarkSize / 2,
                                                        kInternalLineThickness * 2,
                                                        kMarkSize));
            pdfGraphicsPath.AddRectangle(new BBRectangle(anchorPoint.X - (kMarkSize + kMarkSize / 2),
                                                        anchorPoint.Y - kInternalLineThickness,
                                                        kMarkSize,
                                                        kInternalLineThickness * 2));

            int size = FormsUtil.ScaleUIHiRes(8);
            int diameter = FormsUtil.ScaleUIHiRes(17);
            
            // Circle centres 12 scaled units in from the top and bottom of the area, on the
            // anchor's column; the top one gets a plus and the bottom one a minus, matching upward
            // drags zooming in.
            var PlusUp = new Point(anchorPoint.X, zoomArea.Y + FormsUtil.ScaleUIHiRes(12));
            var MinusDown = new Point(anchorPoint.X, zoomArea.Y + zoomArea.Height - FormsUtil.ScaleUIHiRes(12));

            pdfGraphicsPath.AddEllipse(PlusUp.X - size, PlusUp.Y - size, diameter, diameter);
            pdfGraphicsPath.AddEllipse(MinusDown.X - size, MinusDown.Y - size, diameter, diameter);

            pGraphics.FillPath(pdfActiveBrush, pdfGraphicsPath);
            pdfGraphicsPath.Dispose();

            pdfActiveBrush.Dispose();

            int x_half = FormsUtil.ScaleUIHiRes(3);
            int width = FormsUtil.ScaleUIHiRes(7);
            int height = FormsUtil.ScaleUIHiRes(1);

            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
            IPDFBrush pdfBlack = pGraphics.CreateBrush(PDFColors.Black);
            // A horizontal and a vertical bar make the plus; the bottom circle gets only the
            // horizontal bar.
            pGraphics.FillRectangle(pdfBlack, PlusUp.X - x_half, PlusUp.Y, width, height);
            pGraphics.FillRectangle(pdfBlack, PlusUp.X, PlusUp.Y - x_half,  height, width);

            pGraphics.FillRectangle(pdfBlack, MinusDown.X - x_half, MinusDown.Y, width, height);

            pdfBlack.Dispose();

            pdfBrush.Dispose();
            pdfActionPen.Dispose();
        }

        #endregion
    }
}
