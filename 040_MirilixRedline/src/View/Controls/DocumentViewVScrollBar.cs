/*
 * Draws a vertical scrollbar on the document view and turns left-button mouse input into a scroll
 * value in document units. The bounds are split into a square up button at the top, a square down
 * button at the bottom, and a track between them whose length is the bounds height minus twice the
 * width. A press is hit-tested into one part and applies the first step at once. A 25 ms timer
 * then repeats that step after a short hold, but only while the pointer stays over the same part;
 * dragging the slider maps pixel movement back to a value. Each step or drag invalidates the
 * control and raises OnScroll; the static Paint draws from rectangles alone.
 */
using System;
using System.Drawing;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.View.Input;
using System.Windows.Forms;
using Mirilix.Redline.Controller;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;

namespace Mirilix.Redline.View.Controls
{
    /// <summary>
    /// A graphical scrollbar for the document view
    /// </summary>
    public class DocumentViewVScrollBar : ADocumentViewControl
    {
        /// <summary>
        /// The default accepted scrollbar width
        /// </summary>
        public const int DEFAULT_SCROLLBAR_WIDTH = 20;

        /// <summary>
        /// A ScrollHandler function
        /// </summary>
        /// <param name="pValue">The new value of the scrollbar</param>
        public delegate void ScrollHandler(float pValue);

        /// <summary>
        /// The ScrollHandler event
        /// </summary>
        public event ScrollHandler OnScroll;

        /// <summary>
        /// The part hit by the last left press. The timer and MouseMoveLeft repeat a step only
        /// while the pointer is over this same part, and only Slider enables dragging. It is not
        /// reset on mouse up.
        /// </summary>
        private ScrollBarComponentEnu m_eComponent;
        /// <summary>
        /// Repeat timer. It is started on a press of any part except the slider, and stopped on
        /// release or when the pointer leaves the pressed part.
        /// </summary>
        private System.Windows.Forms.Timer m_oTimer;
        /// <summary>
        /// Ticks spent in the initial hold before repeating starts. It is reset to 0 on each press
        /// and set to 10 once the hold is over.
        /// </summary>
        private int m_iTime;
        /// <summary>
        /// Last pointer position seen by a press or a move. Dragging uses it as the previous
        /// position for the per-move delta, and the timer uses it for the 4 px stillness test.
        /// </summary>
        private Point m_ptMouse;

        /////
        /// The following are all in document units
        /// (not scaled with the scrollbar)
        /////
        private float m_fLargeChange;
        /// <summary>
        /// LargeChange also acts as the visible page size. It sets the slider height and caps the
        /// value at Maximum - LargeChange.
        /// </summary>
        private float m_fSmallChange;
        private float m_fValue;
        private float m_fMaximum;

        /// <summary>
        /// Fill colour for the buttons and slider. Paint picks a black or white arrow colour
        /// against it.
        /// </summary>
        private Color m_oColor;

        /// <summary>
        /// Create a new graphical scrollbar for the document view
        /// </summary>
        /// <param name="pRedline">A pointer to the Redline class</param>
        public DocumentViewVScrollBar(Redline pRedline)
            : base(pRedline)
        {
            // With empty bounds the track length is zero, so hit tests find nothing until the base
            // bounds are set.
            m_rBounds =RectangleF.Empty;
            // With these defaults the slider fills a quarter of the track (25 / 100), and the
            // value can reach at most 75.
            m_fLargeChange = 25;
            m_fSmallChange = 10;
            m_fValue = 0;
            m_fMaximum = 100;
            m_ptMouse = Point.Empty;
            m_eComponent = ScrollBarComponentEnu.None;

            m_oTimer = new Timer();
            // 25 ms per tick. The initial hold of up to 10 ticks is therefore about 250 ms.
            m_oTimer.Interval = 25;
            m_oTimer.Tick += new EventHandler(m_oRepeatTimer_Tick);
            m_iTime = 0;
            m_oColor = ColorUtil.BB_COLOR_TABLE.Gray;
        }

        /// <summary>
        /// Gets or sets the LargeChange (the rect that is centered on the the mouse event);
        /// The larger the number, the faster it will scroll
        /// </summary>
        public float LargeChange
        {
            get { return m_fLargeChange; }
            set
            {
                // Setters store the value unchecked and only request a repaint. No clamping or
                // OnScroll happens here.
                m_fLargeChange = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the SmaleChange (the rect that is centered on the mouse event when you hold the left mouse button down);
        /// The larger the number, the faster it will scroll
        /// </summary>
        public float SmallChange
        {
            get { return m_fSmallChange; }
            set
            {
                m_fSmallChange = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the current Value of the scrollbar
        /// </summary>
        public float Value
        {
            get { return m_fValue; }
            set
            {
                // Setting Value directly does not raise OnScroll, unlike the step methods and
                // slider drags, so the caller already knows the new position.
                m_fValue = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the Maximum Value in the scrollbar
        /// </summary>
        public float Maximum
        {
            get { return m_fMaximum; }
            set
            {
                m_fMaximum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the color
        /// </summary>
        public Color Color
        {
            get { return m_oColor; }
            set
            {
                m_oColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The up button is a square at the top of the bounds, with its side equal to the bounds
        /// width.
        /// </summary>
        private RectangleF GetUpRect()
        {
            RectangleF sliderrect = new RectangleF(m_rBounds.Location,
                new SizeF(m_rBounds.Width, m_rBounds.Width));
            return sliderrect;
        }

        /// <summary>
        /// The down button is a square at the bottom: its top is bounds bottom minus the width.
        /// </summary>
        private RectangleF GetDownRect()
        {
            PointF pt = new PointF(m_rBounds.X, m_rBounds.Y + m_rBounds.Height - m_rBounds.Width);
            RectangleF sliderrect = new RectangleF(pt, new SizeF(m_rBounds.Width, m_rBounds.Width));
            return sliderrect;
        }

        /// <summary>
        /// Slider length is the track length scaled by LargeChange / Maximum. Example: bounds 20 x
        /// 240 give a 200 track; with LargeChange 25 and Maximum 100 the slider is 50 tall.
        /// </summary>
        private float GetSliderHeight()
        {
            float sldrh = (m_fLargeChange / m_fMaximum) * ((m_rBounds.Height - (m_rBounds.Width * 2)));
            return sldrh;
        }

        /// <summary>
        /// Offset of the slider top within the track, not an absolute Y. Example: Value 30 of
        /// Maximum 100 on a 200 track gives 60.
        /// </summary>
        private float GetSliderY()
        {
            float sldry = (m_fValue / m_fMaximum) * ((m_rBounds.Height - (m_rBounds.Width * 2)));
            return sldry;
        }

        private RectangleF GetSliderRect()
        {
            float sldrh = GetSliderHeight();
            float sldry = GetSliderY();
            // The offset is shifted past the up button (bounds Y + width). With the example above,
            // the slider top sits at bounds Y + 20 + 60.
            PointF pt = new PointF(m_rBounds.X, m_rBounds.Y + m_rBounds.Width + sldry);
            RectangleF sliderrect = new RectangleF(pt, new SizeF(m_rBounds.Width, sldrh));
            return sliderrect;
        }

        /// <summary>
        /// Largest slider offset, where the slider touches the down button. Example: 200 - 50 =
        /// 150, which maps back to Value 75 = Maximum - LargeChange.
        /// </summary>
        private float GetSliderMaxY()
        {
            float sldrh = GetSliderHeight();
            float maxy = (m_rBounds.Height - (m_rBounds.Width * 2)) - sldrh;
            return maxy;
        }

        /// <summary>
        /// MouseDownLeft event. Determines what part (equivalent of userinterface component)
        /// of the scrollbar the mouse is on
        /// see: ScrollBarComponentEnu
        /// </summary>
        /// <param name="e"></param>
        public override void MouseDownLeft(MouseEventArgs e)
        {
            // Ignored entirely when disabled or hidden, so no part is recorded and the timer does
            // not start.
            if (!m_bEnabled || !m_bVisible) return;
            base.MouseDownLeft(e);
            m_ptMouse = e.Location;
            // Restarting the count makes each new press wait through the initial hold before
            // repeating.
            m_iTime = 0;


            RectangleF upbtnrect = GetUpRect();
            RectangleF downbtnrect = GetDownRect();
            RectangleF sldrrect = GetSliderRect();

            // Buttons are tested first, then the slider. Anything else in the track counts as
            // empty space, split by the slider top.
            if (upbtnrect.Contains(e.Location))
            {
                m_eComponent = ScrollBarComponentEnu.UpButton;
                SmallChangeUp();
            }
            else if (downbtnrect.Contains(e.Location))
            {
                m_eComponent = ScrollBarComponentEnu.DownButton;
                SmallChangeDown();
            }
            else if (sldrrect.Contains(e.Location))
            {
                m_eComponent = ScrollBarComponentEnu.Slider;
            }
            else
            {
                // A press above the slider pages up, and any other miss pages down.
                if (e.Y < sldrrect.Y)
                {
                    m_eComponent = ScrollBarComponentEnu.UpEmptySpace;
                    LargeChangeUp();
                }
                else
                {
                    m_eComponent = ScrollBarComponentEnu.DownEmptySpace;
                    LargeChangeDown();
                }
            }


            // Slider presses start no timer. Movement is handled by MouseMoveLeft instead.
            if (m_eComponent != ScrollBarComponentEnu.Slider)
            {
                m_oTimer.Start();
            }
        }

        void m_oRepeatTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer stops itself if the control was disabled or hidden while it was running.
            if (!m_bEnabled || !m_bVisible)
            {
                m_oTimer.Stop();
                return;
            }
            //the timer waits a short moment after a user has clicked on the scrollbar before repeating
            Point cpt = m_oRedline.ActiveViewManager.DocumentView.PointToClient(Cursor.Position);
            Point pt = cpt;
            // The hold lasts at most 10 ticks while the pointer stays within 4 px of m_ptMouse.
            // Moving 4 px or more ends the hold early.
            if (m_iTime < 10 && Math.Abs(pt.X - m_ptMouse.X) < 4 && Math.Abs(pt.Y - m_ptMouse.Y) < 4)
            {
                m_iTime++;
                return;
            }
            // Marks the hold as over, so every later tick of this press repeats at once.
            m_iTime = 10;

            RectangleF upbtnrect = GetUpRect();
            RectangleF downbtnrect = GetDownRect();
            RectangleF sldrrect = GetSliderRect();

            // A pointer outside the bounds falls through to the stop at the end.
            if (m_rBounds.Contains(pt))
            {
                if (upbtnrect.Contains(pt))
                {



                    // Repeats only if the pointer is still over the pressed part. Otherwise the
                    // timer stops, but m_eComponent is kept so MouseMoveLeft can restart it when
                    // the pointer comes back.
                    if (m_eComponent == ScrollBarComponentEnu.UpButton)
                    { SmallChangeUp(); return; }
                    m_oTimer.Stop();
                    return;

                }
                else if (downbtnrect.Contains(pt))
                {
                    if (m_eComponent == ScrollBarComponentEnu.DownButton)
                    { SmallChangeDown(); return; }
                    m_oTimer.Stop();
                    return;
                }
                else if (sldrrect.Contains(pt))
                {
                    // Paging stops once the moving slider reaches the pointer, because the pointer
                    // then lies inside the slider rect.
                    m_oTimer.Stop();
                    return;
                }
                else
                {
                    // The slider rect is recomputed every tick, so the above/below split follows
                    // the slider as it pages.
                    if (pt.Y < sldrrect.Y)
                    {
                        if (m_eComponent == ScrollBarComponentEnu.UpEmptySpace)
                        { LargeChangeUp(); return; }
                        m_oTimer.Stop();
                        return;
                    }
                    else
                    {
                        if (m_eComponent == ScrollBarComponentEnu.DownEmptySpace)
                        { LargeChangeDown(); return; }
                        m_oTimer.Stop();
                        return;
                    }
                }
            }

            // Reached only when the pointer is outside the bounds.
            m_oTimer.Stop();
        }

        /// <summary>
        /// Check if we are doing something part of the scrollbar (component)
        /// </summary>
        /// <param name="e"></param>
        public override void MouseUpLeft(MouseEventArgs e)
        {
            if (!m_bEnabled || !m_bVisible) return;
            base.MouseUpLeft(e);
            // Stopping the timer ends any repeat. A later move will not step again unless it
            // re-enters the pressed part while the timer is off.
            m_oTimer.Stop();
        }


        /// <summary>
        /// Check the new y position of the mouse and adjust the scrollbar
        /// accordingly, using Value and invalidating
        /// </summary>
        /// <param name="e"></param>
        public override void MouseMoveLeft(MouseEventArgs e)
        {

            float sldh, sldy, sldymax;
            int yscroll;
            float newy;
            bool scroll;


            if (!m_bEnabled || !m_bVisible) return;
            base.MouseMoveLeft(e);

            // Slider drags move the value directly. Every other part only re-arms or stops the
            // repeat timer.
            switch (m_eComponent)
            {
                case ScrollBarComponentEnu.Slider:
                    sldh = GetSliderHeight();
                    sldy = GetSliderY();
                    // The delta is measured from the previous move, since m_ptMouse is overwritten
                    // at the end of every call.
                    yscroll = e.Location.Y - m_ptMouse.Y;
                    newy = sldy + yscroll;
                    scroll = false;
                    // Clamping to either end sets scroll, which forces the clamped value to be
                    // applied below.
                    if (newy < 0)
                    {
                        scroll = true;
                        newy = 0;
                    }
                    sldymax = GetSliderMaxY();
                    {
                        if (newy > sldymax)
                        {
                            scroll = true;
                            newy = sldymax;
                        }
                        // When not clamped, the drag is ignored while the pointer is within half a
                        // slider of the top and moving down, or within half a slider of the bottom
                        // and moving up. The slider then does not move away from a pointer it
                        // cannot follow.
                        if (!scroll &&
                            ((e.Location.Y < m_rBounds.Y + m_rBounds.Width + (sldh / 2) && yscroll >= 0) ||
                            (e.Location.Y > m_rBounds.Y + m_rBounds.Height - m_rBounds.Width - (sldh / 2) && yscroll <= 0)))
                            break;
                    }
                    // Converts the track offset back to a value. Example: Maximum 100, track 200,
                    // offset 60 gives Value 30.
                    m_fValue = (m_fMaximum / (m_rBounds.Height - (2 * m_rBounds.Width))) * newy;
                    Invalidate();
                    // OnScroll is raised on every applied drag move, even if the value did not
                    // change.
                    if (OnScroll != null) OnScroll(m_fValue);
                    break;
                default:

                    // Outside the bounds the repeat stops. Inside, returning to the pressed part
                    // steps once and restarts the timer.
                    if (m_rBounds.Contains(e.Location))
                    {

                        RectangleF upbtnrect = GetUpRect();
                        RectangleF downbtnrect = GetDownRect();
                        RectangleF sldrrect = GetSliderRect();



                        if (upbtnrect.Contains(e.Location))
                        {
                            // The Enabled check prevents an extra step while the timer is already
                            // repeating. m_iTime is not reset here, so after the hold is over
                            // repeats resume at the tick rate.
                            if (m_eComponent == ScrollBarComponentEnu.UpButton && !m_oTimer.Enabled)
                            {
                                SmallChangeUp();
                                m_oTimer.Start();
                            }
                        }
                        else if (downbtnrect.Contains(e.Location))
                        {
                            if (m_eComponent == ScrollBarComponentEnu.DownButton && !m_oTimer.Enabled)
                            {
                                SmallChangeDown();
                                m_oTimer.Start();
                            }
                        }
                        else if (sldrrect.Contains(e.Location))
                        {
                            // The pointer reaching the slider stops the repeat, as in the timer.
                            m_oTimer.Stop();
                        }
                        else
                        {
                            Point pt = e.Location;
                            if (pt.Y < sldrrect.Y)
                            {
                                if (m_eComponent == ScrollBarComponentEnu.UpEmptySpace && !m_oTimer.Enabled)
                                {
                                    LargeChangeUp();
                                    m_oTimer.Start();
                                }
                            }
                            else
                            {
                                if (m_eComponent == ScrollBarComponentEnu.DownEmptySpace && !m_oTimer.Enabled)
                                {
                                    LargeChangeDown();
                                    m_oTimer.Start();
                                }
                            }
                        }


                    }
                    else
                    {
                        m_oTimer.Stop();
                    }
                    break;



            }



            // Updated after both branches, including the ignored-drag break, so the next delta is
            // always relative to this move.
            m_ptMouse = e.Location;
        }

        /// <summary>
        /// Decrement the value by the smallchange so that it doesn't exceed
        /// either extreme of the rect it is modifing, and attempt to invalidate
        /// appropriately.
        /// </summary>
        public void SmallChangeUp()
        {
            // Steps toward 0 and clamps at 0. Example: value 4 with SmallChange 10 gives 0.
            float newval = m_fValue;

            newval -= m_fSmallChange;

            if (newval < 0) newval = 0;
            // If the clamped result is judged equal by PDFUtil.CompareFloat, nothing is
            // invalidated and no event is raised. An up step at 0 is therefore silent.
            if (PDFUtil.CompareFloat(newval, m_fValue)) return;
            m_fValue = newval;
            Invalidate();
            if (OnScroll != null) OnScroll(m_fValue);
        }

        /// <summary>
        /// Increment the value by the smallchange so that it doesn't exceed
        /// either extreme of the rect it is modifing, and attempt to invalidate
        /// appropriately.
        /// </summary>
        public void SmallChangeDown()
        {
            float newval = m_fValue;
            newval += m_fSmallChange;
            // The upper limit is Maximum - LargeChange, so the slider's bottom edge stops at the
            // down button.
            float bottom = m_fMaximum - m_fLargeChange;
            // Example: Maximum 100, LargeChange 25, value 70 with SmallChange 10 gives 80, which
            // is clamped to 75.
            if (newval >= bottom)
            {
                newval = bottom;
            }

            if (PDFUtil.CompareFloat(newval, m_fValue)) return;
            m_fValue = newval;
            Invalidate();
            if (OnScroll != null) OnScroll(m_fValue);
        }

        /// <summary>
        /// Decrement the value by the LargeChange so that it doesn't exceed
        /// either extreme of the rect it is modifing, and attempt to invalidate
        /// appropriately.
        /// </summary>
        public void LargeChangeUp()
        {
            // Same as SmallChangeUp but by LargeChange. Example: value 30 gives 5, and value 20
            // gives 0.
            float newval = m_fValue;
            newval -= m_fLargeChange;
            if (newval < 0) newval = 0;
            if (PDFUtil.CompareFloat(newval, m_fValue)) return;
            m_fValue = newval;
            Invalidate();
            if (OnScroll != null) OnScroll(m_fValue);
        }

        /// <summary>
        /// Increment the value by the LargeChange so that it doesn't exceed
        /// either extreme of the rect it is modifing, and attempt to invalidate
        /// appropriately.
        /// </summary>
        public void LargeChangeDown()
        {
            float newval = m_fValue;
            newval += m_fLargeChange;
            // Same limit as SmallChangeDown. Example: value 60 + 25 = 85 is clamped to 75, and at
            // 75 the step is silent.
            float bottom = m_fMaximum - m_fLargeChange;
            if (newval >= bottom)
            {
                newval = bottom;
            }

            if (PDFUtil.CompareFloat(newval, m_fValue)) return;
            m_fValue = newval;
            Invalidate();
            if (OnScroll != null) OnScroll(m_fValue);
        }

        /// <summary>
        /// Paint the control
        /// </summary>
        /// <param name="pGraphics"></param>
        public override void Paint(APDFGraphics pGraphics)
        {
            // A hidden control draws nothing. A visible but disabled one is drawn in grey through
            // the enabled flag.
            if (!m_bVisible) return;
            // Rectangles are computed from the current bounds and value at each paint, so property
            // changes show up after Invalidate.
            Paint(pGraphics, m_oColor, m_rBounds, GetUpRect(), GetDownRect(), GetSliderRect(), m_bEnabled);
        }


        #region Static Methods
        /// <summary>
        /// Paint the DocumentViewVScrollBarControl as disabled
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pBounds"></param>
        public static void PaintDisabled(APDFGraphics pGraphics, RectangleF pBounds)
        {
            // Builds the same button squares as GetUpRect and GetDownRect from the given bounds.
            // No slider is passed, so only the buttons and track are drawn.
            RectangleF upRect = new RectangleF(pBounds.X, pBounds.Y, pBounds.Width, pBounds.Width);
            RectangleF downRect = new RectangleF(pBounds.X, pBounds.Y + pBounds.Height - pBounds.Width, pBounds.Width, pBounds.Width);

            Paint(pGraphics, Color.Gray, pBounds, upRect, downRect, RectangleF.Empty, false);
        }

        /// <summary>
        /// Paint a passed in rect as the scrollbar, with the passed in pRect and pColor
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pColor"></param>
        /// <param name="pBounds"></param>
        /// <param name="pUpRect"></param>
        /// <param name="pDownRect"></param>
        /// <param name="pSliderRect"></param>
        /// <param name="pEnabled"></param>
        public static void Paint(APDFGraphics pGraphics, Color pColor, RectangleF pBounds, RectangleF pUpRect, RectangleF pDownRect, RectangleF pSliderRect, bool pEnabled)
        {
            if (pEnabled)
            {
                // Arrows and grip lines use white on a dark fill and black on a light one, for
                // contrast.
                Color colorArrow = PopupHandler.IsBitMapDark(pColor) ? Color.White : Color.Black;
                SolidBrush enabledColorBrush = new SolidBrush(pColor);
                SolidBrush enabledBrushArrow = new SolidBrush(colorArrow);

                // The light grey track is filled first, and the buttons and slider are drawn over
                // it.
                pGraphics.FillRectangle(Brushes.LightGray, pBounds);

                pGraphics.FillRectangle(enabledColorBrush, pUpRect);
                pGraphics.FillRectangle(enabledColorBrush, pDownRect);
                // The paths are disposed by using. The brushes are disposed by hand at the end of
                // the enabled branch.
                using (System.Drawing.Drawing2D.GraphicsPath upPath = GetUpArrowpath(pUpRect))
                using (System.Drawing.Drawing2D.GraphicsPath downPath = GetDownArrow(pDownRect))
                {
                    pGraphics.FillPath(enabledBrushArrow, upPath);
                    pGraphics.FillPath(enabledBrushArrow, downPath);
                }

                // An empty slider rect skips the slider and its grip.
                if (!pSliderRect.IsEmpty)
                {
                    pGraphics.FillRectangle(enabledColorBrush, pSliderRect);
                    if (pSliderRect.Height > 10)
                    {
                        Pen lines = new Pen(colorArrow);
                        pGraphics.DrawLine(lines,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2 - 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2 - 2);
                        pGraphics.DrawLine(lines,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2);
                        pGraphics.DrawLine(lines,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2 + 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2 + 2);
                        lines.Dispose();
                    }
                }

                enabledColorBrush.Dispose();
                enabledBrushArrow.Dispose();
            }
            else
            {
                // The disabled look uses fixed greys and white arrows, ignoring pColor and the
                // slider rect.
                pGraphics.FillRectangle(Brushes.LightGray, pBounds);

                pGraphics.FillRectangle(Brushes.DarkGray, pUpRect);
                pGraphics.FillRectangle(Brushes.DarkGray, pDownRect);
                using (System.Drawing.Drawing2D.GraphicsPath upPath = GetUpArrowpath(pUpRect))
                using (System.Drawing.Drawing2D.GraphicsPath downPath = GetDownArrow(pDownRect))
                {
                    pGraphics.FillPath(Brushes.White, upPath);
                    pGraphics.FillPath(Brushes.White, downPath);
                }
            }
        }

        private static System.Drawing.Drawing2D.GraphicsPath GetUpArrowpath(RectangleF pRect)
        {
            // The triangle lies in the middle third: its base is at two thirds of the height, from
            // a quarter to three quarters of the width, and its apex is centred at one third.
            // Example: for a 20 x 20 rect at 0,0 the points are (5, 13.3), (15, 13.3) and (10,
            // 6.7).
            PointF left = new PointF(pRect.X + pRect.Width / 4, pRect.Y + (pRect.Height / 3) * 2);
            PointF right = new PointF(pRect.X + (pRect.Width / 4) * 3, pRect.Y + (pRect.Height / 3) * 2);
            PointF top = new PointF(pRect.X + pRect.Width / 2, pRect.Y + (pRect.Height) / 3);

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(left, right);
            gp.AddLine(right, top);
            // CloseFigure adds the third side back to the left point, so the fill is a closed
            // triangle.
            gp.CloseFigure();
            return gp;
        }


        private static System.Drawing.Drawing2D.GraphicsPath GetDownArrow(RectangleF pRect)
        {
            // This mirrors the up arrow: the base is at one third of the height and the point at
            // two thirds.
            PointF left = new PointF(pRect.X + pRect.Width / 4, pRect.Y + (pRect.Height) / 3);
            PointF right = new PointF(pRect.X + (pRect.Width / 4) * 3, pRect.Y + (pRect.Height) / 3);
            PointF bottom = new PointF(pRect.X + pRect.Width / 2, pRect.Y + (pRect.Height / 3) * 2);

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(left, right);
            gp.AddLine(right, bottom);
            gp.CloseFigure();
            return gp;
        }

        #endregion

        /// <summary>
        /// Which part of the Scrollbar the Mouse was on
        /// </summary>
        private enum ScrollBarComponentEnu
        {
            /// <summary>
            /// None is the starting state before any press.
            /// </summary>
            None,
            UpButton,
            DownButton,
            Slider,
            UpEmptySpace,
            DownEmptySpace
        }
    }
}
