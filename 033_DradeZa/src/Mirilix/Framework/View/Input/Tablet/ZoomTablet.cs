/*
 * Provides a touch-style zoom interaction. A double tap sets an anchor point and draws a tall
 * rounded box with plus and minus marks around it; dragging vertically inside that box then zooms
 * the document canvas about the anchor. MouseDownLeft starts a 33 ms System.Timers.Timer whose
 * Elapsed handler marshals ScrollView onto the UI thread. ScrollView turns the vertical distance
 * between the last processed point and the latest mouse-move point into a zoom factor. MouseUpLeft
 * stops zooming and arms a 2 second Windows Forms timer that returns to the default interaction
 * unless a new press cancels it. A press outside the box switches at once and forwards that press.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View.Input.Tablet
{
    public class ZoomTablet : AInteraction
    {
        /// <summary>
        /// Zoom box size in scaled UI units: BOX_H is its width and BOX_V its height, so the box is
        /// twice as tall as wide and is centred on the touch point by SetPointGesture.
        /// </summary>
        private static readonly int BOX_H = FormsUtil.ScaleUIHiRes(64);
        private static readonly int BOX_V = FormsUtil.ScaleUIHiRes(128);
        /// <summary>
        /// BORDER_WIDTH is the corner radius of the rounded box; Paint draws each corner as an arc
        /// inside a square twice this size.
        /// </summary>
        private static readonly int BORDER_WIDTH = FormsUtil.ScaleUIHiRes(8);
        /// <summary>
        /// WIDE_LINE_WIDTH is the length of each crosshair bar. LINE_WIDTH is half a bar's
        /// thickness, since the bars are drawn LINE_WIDTH * 2 across.
        /// </summary>
        private static readonly int WIDE_LINE_WIDTH = FormsUtil.ScaleUIHiRes(12);
        private static readonly int LINE_WIDTH = FormsUtil.ScaleUIHiRes(1);
        private static readonly int CIRCLE_R = FormsUtil.ScaleUIHiRes(8);

        private Cursor m_oCursor;

        /// <summary>
        /// Anchor point of the zoom: set only by a double tap, and passed to ZoomToPoint on every
        /// tick.
        /// </summary>
        private Point m_oTouchPoint;
        /// <summary>
        /// m_oMouseDownPoint holds the last point already turned into zoom and m_oMouseMovePoint
        /// the latest drag position; ScrollView zooms by their vertical difference.
        /// </summary>
        private Point m_oMouseDownPoint;
        private Point m_oMouseMovePoint;
        /// <summary>
        /// Empty until the first double tap. While it is empty, Paint draws nothing and any single
        /// tap leaves the interaction, because an empty rectangle contains no point.
        /// </summary>
        private Rectangle m_oZoomBox;
        /// <summary>
        /// The gesture timer is a Windows Forms timer, so its Tick already runs on the UI thread.
        /// The zoom timer is a System.Timers.Timer, whose Elapsed runs on a thread-pool thread and
        /// so has to marshal its work.
        /// </summary>
        private System.Windows.Forms.Timer m_oGestureTimer;
        private System.Timers.Timer m_oZoomTimer;

        public ZoomTablet(string pKey) : base(pKey)
        {
            m_oCursor = AInteraction.LoadCursor("ZoomTablet.cur");

            m_oTouchPoint = Point.Empty;
            m_oMouseDownPoint = Point.Empty;
            m_oMouseMovePoint = Point.Empty;
            m_oZoomBox = Rectangle.Empty;

            m_oGestureTimer = new System.Windows.Forms.Timer();
            m_oGestureTimer.Interval = 2000;
            // Tick supplies EventArgs, so this binds to the OnMoved overload that leaves the
            // interaction; Elapsed below binds to the ElapsedEventArgs overload that zooms.
            m_oGestureTimer.Tick += OnMoved;
            m_oGestureTimer.Enabled = false;

            m_oZoomTimer = new System.Timers.Timer();
            // 33 ms gives roughly 30 zoom steps a second while the finger is down.
            m_oZoomTimer.Interval = 33;
            m_oZoomTimer.Elapsed += OnMoved;
            m_oZoomTimer.Enabled = false;
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        private void OnMoved(Object theObj, EventArgs e)
        {
            SelectInteraction();
        }

        private void OnMoved(Object theObj, ElapsedEventArgs e)
        {
            // BeginInvoke queues ScrollView on the parent control's UI thread instead of touching
            // the canvas from the timer thread, and returns without waiting for it.
            Redline.Core.ParentControl.BeginInvoke(new Handler(ScrollView));
        }

        private void SelectInteraction()
        {
            // Disabling the timer first keeps a further Tick from switching the interaction again.
            m_oGestureTimer.Enabled = false;

            Redline.Core.InputManager.SetDefaultInteraction();
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override Cursor Cursor
        {
            get
            {
                return m_oCursor;
            }
        }

        public override void Init()
        {
        }

        public override void Reset()
        {
            m_oGestureTimer.Enabled = false;
            m_oZoomTimer.Enabled = false;
            // Both timers are stopped before the repaint, so no new zoom steps or interaction
            // switches are started by them after the reset.
            this.ActiveDocumentCanvas.Invalidate();

            base.Reset();
        }

        private void SetPointGesture(Point pLoc)
        {
            m_oTouchPoint = pLoc;
            
            m_oMouseDownPoint = pLoc;
            m_oMouseMovePoint = pLoc;
            // Centres the box on the tap. For example, a tap at (300, 400) with unscaled sizes 64
            // by 128 gives a box from (268, 336) to (332, 464).
            m_oZoomBox = new Rectangle(m_oTouchPoint.X - BOX_H / 2, m_oTouchPoint.Y - (BOX_V / 2),
                                       BOX_H, BOX_V);

            this.ActiveDocumentCanvas.Invalidate();
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Cancel possting a quit action
            m_oGestureTimer.Enabled = false;

            // Only Clicks values 1 and 2 are handled. For any other value both points stay as they
            // were, and the zoom timer is still started below.
            switch (e.Clicks)
            {
                // First touch
                case 1:
                    // Update the line points
                    if (m_oZoomBox.Contains(e.Location))
                    {
                        // Resetting both points to the press location means the next tick sees
                        // zero distance, so a new drag starts zooming from here without a jump.
                        m_oMouseDownPoint = e.Location;
                        m_oMouseMovePoint = e.Location;
                    }
                    else
                    {
                        SelectInteraction();

                        // The press is forwarded to the newly selected default interaction so the
                        // tap outside the box still takes effect; the return skips starting the
                        // zoom timer.
                        Redline.Core.InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
                        return;
                    }
                    break;

                // Second touch                    
                case 2:
                    // A double tap re-centres the box and anchor on the tap and resets both drag
                    // points.
                    SetPointGesture(e.Location);
                    break;
            }

            m_oZoomTimer.Enabled = true;
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Only the latest position is stored here; the zoom itself is applied later by the
            // timer tick.
            m_oMouseMovePoint = e.Location;
        }

        private void ScrollView()
        {
            // Positive when the finger has moved up since the last processed point, which zooms
            // in; negative values zoom out.
            int nVerticalDistance = m_oMouseDownPoint.Y - m_oMouseMovePoint.Y;
            int nDistance = Math.Abs(nVerticalDistance);

            // it's necessary to limit movement speed.
            if (nDistance > 80)
            {
                // Capping at 80 keeps the denominator 100 - nDistance at 20 or more, so fOffset
                // stays between 1 and 5 and never divides by zero.
                nDistance = 80;
            }

            if (nDistance < 5)
            {
                // Below 5 pixels the method returns before m_oMouseDownPoint is updated, so small
                // movements add up across ticks until they pass the threshold.
                return;
            }  

            // fOffset is 1 for distances 5 to 49 and then steps up: 50 gives floor(100 / 50) = 2,
            // 67 gives 3, 75 gives 4 and 80 gives 5.
            float fOffset = (float)Math.Floor(100.0f / (100 - nDistance));
            float fDelta = PreferenceKeg.MouseWheelSensitivity / 10.0f; 
            // For example, a MouseWheelSensitivity of 2 gives fDelta 0.2 and fZoomPercentage 1.1.
            // A 30 pixel upward drag then zooms by 1.1, and a 60 pixel downward drag by 1 / (1.1 *
            // 2), about 0.45.
            float fZoomPercentage = 1 + fDelta * 0.5f;
                        
            float fZoom = 1;
            if (nVerticalDistance > 0)
            {
                // Zoom In
                fZoom = fZoomPercentage * fOffset;
            }
            else
            {
                // Zoom Out
                fZoom = 1 / (fZoomPercentage * fOffset);
            }

            this.ActiveDocumentCanvas.ZoomToPoint(m_oTouchPoint, fZoom);

            // Moving the reference to the latest point makes each tick apply only the movement
            // since the previous tick, so holding still stops the zoom.
            m_oMouseDownPoint = m_oMouseMovePoint;
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            m_oZoomTimer.Enabled = false;
            // Arms the 2 second switch back to the default interaction; a press within that time
            // disables it again in MouseDownLeft.
            m_oGestureTimer.Enabled = true;
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Nothing is drawn until a double tap has set the zoom box.
            if (m_oZoomBox != Rectangle.Empty)
            {
                // Background Box
                IPDFBrush oBoxBrush = pGraphics.CreateBrush(Color.FromArgb(37, 0, 159, 197));
                IPDFPen oBoxPenBG = pGraphics.CreatePen(ColorUtil.BB_DARKBLUE, 2);
                oBoxPenBG.DashPattern = new float[] { 2.0f, 1.0f };
                IPDFGraphicsPath oBoxBG = pGraphics.CreateGraphicsPath();

                int nLeft = m_oZoomBox.X;
                int nTop = m_oZoomBox.Y;
                int nWidth = m_oZoomBox.Width;
                int nHeight = m_oZoomBox.Height;

                // Top line
                oBoxBG.AddLine(nLeft + BORDER_WIDTH, nTop, nLeft + nWidth - (BORDER_WIDTH * 2), nTop);
                // Each side is a straight line followed by a 90 degree arc, going clockwise from
                // the top so the path traces one continuous rounded outline.
                oBoxBG.AddArc(nLeft + nWidth - (BORDER_WIDTH * 2), nTop, BORDER_WIDTH * 2, BORDER_WIDTH * 2, 270, 90);

                // Right line
                oBoxBG.AddLine(nLeft + nWidth, nTop + BORDER_WIDTH, nLeft + nWidth, nTop + nHeight - (BORDER_WIDTH * 2));
                oBoxBG.AddArc(nLeft + nWidth - (BORDER_WIDTH * 2), nTop + nHeight - (BORDER_WIDTH * 2), BORDER_WIDTH * 2, BORDER_WIDTH * 2, 0, 90);

                // Bottom line
                oBoxBG.AddLine(nLeft + nWidth - (BORDER_WIDTH * 2), nTop + nHeight, nLeft + BORDER_WIDTH, nTop + nHeight);
                oBoxBG.AddArc(nLeft, nTop + nHeight - (BORDER_WIDTH * 2), BORDER_WIDTH * 2, BORDER_WIDTH * 2, 90, 90);

                // Left line
                oBoxBG.AddLine(nLeft, nTop + nHeight - (BORDER_WIDTH * 2), nLeft, nTop + BORDER_WIDTH);
                oBoxBG.AddArc(nLeft, nTop, BORDER_WIDTH * 2, BORDER_WIDTH * 2, 180, 90);

                // The same path is filled with the translucent brush and then outlined with the
                // dashed pen.
                pGraphics.FillPath(oBoxBrush, oBoxBG);
                pGraphics.DrawPath(oBoxPenBG, oBoxBG);

                oBoxBG.Dispose();

                // Okay - re-do the lines as the one above draws them dashed
                IPDFBrush oWhiteBrush = pGraphics.CreateBrush(ColorUtil.BB_DARKBLUE);

                // Distance Up
                oBoxBG = pGraphics.CreateGraphicsPath();
                // Four bars around the touch point form a crosshair with an open centre. With
                // WIDE_LINE_WIDTH 12 the upper bar spans from 18 to 6 pixels above the point,
                // leaving a 6 pixel gap on each side of the centre.
                oBoxBG.AddRectangle(new Rectangle(m_oTouchPoint.X - LINE_WIDTH, m_oTouchPoint.Y - (WIDE_LINE_WIDTH + WIDE_LINE_WIDTH / 2),
                                     LINE_WIDTH * 2, WIDE_LINE_WIDTH));
                // Distance Right
                oBoxBG.AddRectangle(new Rectangle(m_oTouchPoint.X + WIDE_LINE_WIDTH / 2, m_oTouchPoint.Y - LINE_WIDTH,
                                     WIDE_LINE_WIDTH, LINE_WIDTH * 2));
                // Distance Down
                oBoxBG.AddRectangle(new Rectangle(m_oTouchPoint.X - LINE_WIDTH, m_oTouchPoint.Y + WIDE_LINE_WIDTH / 2,
                                     LINE_WIDTH * 2, WIDE_LINE_WIDTH));
                // Distance Left
                oBoxBG.AddRectangle(new Rectangle(m_oTouchPoint.X - (WIDE_LINE_WIDTH + WIDE_LINE_WIDTH / 2), m_oTouchPoint.Y - LINE_WIDTH,
                                     WIDE_LINE_WIDTH, LINE_WIDTH * 2));

                int cntrRadius = FormsUtil.ScaleUIHiRes(8);
                int cirlceWidth = FormsUtil.ScaleUIHiRes(17);
                // The circles sit a scaled 12 units inside the top and bottom edges of the box, in
                // line with the touch point horizontally.
                Point upperCircleCenter = new Point(m_oTouchPoint.X, m_oZoomBox.Y + FormsUtil.ScaleUIHiRes(12)); // 12 is standard gap
                Point lowerCircleCenter = new Point(m_oTouchPoint.X, m_oZoomBox.Y + m_oZoomBox.Height
                                                   - FormsUtil.ScaleUIHiRes(12));

                // Upper circle
                oBoxBG.AddEllipse(upperCircleCenter.X - cntrRadius, upperCircleCenter.Y - cntrRadius, cirlceWidth, cirlceWidth);
                // Lower circle
                oBoxBG.AddEllipse(lowerCircleCenter.X - cntrRadius, lowerCircleCenter.Y - cntrRadius, cirlceWidth, cirlceWidth);

                pGraphics.FillPath(oWhiteBrush, oBoxBG);
                oBoxBG.Dispose();
                oWhiteBrush.Dispose();

                // Draw the zoom in (plus) and zoom out (minus) marks inside the circles
                int size_half_width = FormsUtil.ScaleUIHiRes(3); // Small adjustment to make it exactly line up inside our ring
                int size_full_width = FormsUtil.ScaleUIHiRes(7);
                int size_height = FormsUtil.ScaleUIHiRes(1);
                // Smoothing is turned off so the thin mark bars are filled without anti-aliasing.
                pGraphics.SmoothingMode = SmoothingMode.None;

                IPDFBrush oWhiteCursor = pGraphics.CreateBrush(PDFColors.White);
                // The horizontal line
                pGraphics.FillRectangle(oWhiteCursor, upperCircleCenter.X - (float)size_half_width, (float)upperCircleCenter.Y, (float)size_full_width, size_height);
                // The vertical line
                pGraphics.FillRectangle(oWhiteCursor, (float)upperCircleCenter.X, upperCircleCenter.Y - (float)size_half_width, size_height, (float)size_full_width);

                // Only the horizontal bar is drawn in the lower circle, which is what sets it
                // apart from the upper one.
                pGraphics.FillRectangle(oWhiteCursor, lowerCircleCenter.X - (float)size_half_width, (float)lowerCircleCenter.Y, (float)size_full_width, size_height);

                // Cleanup
                oWhiteCursor.Dispose();

                // Every brush and pen created in this paint is disposed before it returns.
                oBoxBrush.Dispose();
                oBoxPenBG.Dispose();  
            }
        }
    }
}
