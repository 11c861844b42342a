using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.UI.Themes;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;


namespace Mirilix.Windows.View.Controls
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// This is a swat at a VScroll bar that is not dependent on the device
    /// </summary>
    public class DocumentViewVScrollBar : ADocumentViewControl
    {
        /// <summary>
        /// A delegate used to handle scroll events
        /// </summary>
        /// <param name="pValue">The new value of the scrollbar</param>
        public delegate void ScrollHandler(float pValue);

        /// <summary>
        /// Where the mouse went down on the scroll bar
        /// </summary>
        private enum ScrollBarComponentEnu
        {
            /// <summary>
            /// None of the components were moused down on
            /// </summary>
            None,
            /// <summary>
            /// The up button was moused down on
            /// </summary>
            UpButton,
            /// <summary>
            /// The down button was moused down on
            /// </summary>
            DownButton,
            /// <summary>
            /// the slider was moused down on
            /// </summary>
            Slider,
            /// <summary>
            /// the empty space above the slider was moused down on
            /// </summary>
            UpEmptySpace,
            /// <summary>
            /// the empty space below the slider was moused down on
            /// </summary>
            DownEmptySpace
        }

        /// <summary>
        /// A number of times that the mouse needs to remain in its current position
        /// for scrolling to begin
        /// </summary>
        private const int MOVE_IT_ALONG_COUNT = 10;

        /// <summary>
        /// The amount of time between the scroll timer firing
        /// </summary>
        private const int SCROLL_INTERVAL = 25;

        /// <summary>
        /// The default scroll bar width
        /// </summary>
        public static readonly int DEFAULT_SCROLLBAR_WIDTH = FormsUtil.ScaleUIHiRes(20);

        /// <summary>
        /// The size of the spacing on the large scroll bar
        /// </summary>
        private float m_fLargeChange;
        /// <summary>
        /// The size of the small spacing on the small scroll bar, or a single arrow click
        /// </summary>
        private float m_fSmallChange;
        /// <summary>
        /// The value of the scroll bar
        /// </summary>
        private float m_fValue;
        /// <summary>
        /// The maximum value of the scrollbar
        /// </summary>
        private float m_fMaximum;
        /// <summary>
        /// The location of the mouse down event
        /// </summary>
        private Point m_oMouseMoveLocation;
        /// <summary>
        /// Which of the components of the scroll bar were moused down on
        /// </summary>
        private ScrollBarComponentEnu m_eMouseDownComponent;
        /// <summary>
        /// The timer that fires events to help initiate scrolling via a click and hold
        /// </summary>
        private System.Windows.Forms.Timer m_oScrollTimer;
        /// <summary>
        /// This is the number of times that a mouse down must be cycled while the mouse is in
        /// the same place
        /// </summary>
        private int m_iScrollMovingAlongCount;
        /// <summary>
        /// This is the color that the scroll bar will be painted
        /// </summary>
        private Color m_oColor;

        /// <summary>
        /// This event will be fired any time scrolling has occured
        /// </summary>
        public event ScrollHandler OnScroll;

        /// <summary>
        /// The constructor for the DocumentViewVScrollBar class
        /// </summary>
        public DocumentViewVScrollBar()
        {
            m_rBounds = BBRectangleF.Empty;
            // Defaults give a thumb a quarter of the track high and a largest value of 75 (Maximum
            // 100 minus LargeChange 25).
            m_fLargeChange = (int)25;
            m_fSmallChange = (int)10;
            m_fValue = (float)0;
            m_fMaximum = (float)100;
            m_oMouseMoveLocation = Point.Empty;
            m_eMouseDownComponent = ScrollBarComponentEnu.None;
            m_oScrollTimer = new System.Windows.Forms.Timer();
            m_oScrollTimer.Interval = SCROLL_INTERVAL;
            m_oScrollTimer.Tick += m_oScrollTimer_Tick;
            m_iScrollMovingAlongCount = 0;
            m_oColor = BBTheme.Theme.LightGreyColor;
        }

        /// <summary>
        /// Gets and sets the size of the large space increment
        /// </summary>
        public float LargeChange
        {
            get
            {
                return m_fLargeChange;
            }
            set
            {
                m_fLargeChange = value;
                // Thumb size depends on LargeChange, so the bar is redrawn.
                Invalidate();
            }
        }

        /// <summary>
        /// gets and sets the size of the small scrolling increment
        /// </summary>
        public float SmallChange
        {
            get
            {
                return m_fSmallChange;
            }
            set
            {
                m_fSmallChange = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets and sets the value of the scroll bar
        /// </summary>
        public float Value
        {
            get
            {
                return m_fValue;
            }
            set
            {
                // This setter applies no clamping against Maximum - LargeChange or zero. Callers
                // must keep the value in range themselves, and no OnScroll event is raised.
                m_fValue = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets and sets the maximum value
        /// </summary>
        public float Maximum
        {
            get
            {
                return m_fMaximum;
            }
            set
            {
                m_fMaximum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets and sets the color of the scroll bar
        /// </summary>
        public Color Color
        {
            get
            {
                return m_oColor;
            }
            set
            {
                m_oColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The size of the up button rectangle
        /// </summary>
        private BBRectangleF UpRect
        {
            get
            {
                return new BBRectangleF(
                    m_rBounds.Location,
                    new BBSizeF(m_rBounds.Width, m_rBounds.Width));
            }
        }

        /// <summary>
        /// The size of the down button rectangle
        /// </summary>
        private BBRectangleF DownRect
        {
            get
            {
                return new BBRectangleF(
                    new BBPointF(m_rBounds.X, m_rBounds.Y + m_rBounds.Height - m_rBounds.Width),
                    new BBSizeF(m_rBounds.Width, m_rBounds.Width));
            }
        }

        /// <summary>
        /// The slider height is the amount that the slider should occupy
        /// </summary>
        private float SliderHeight
        {
            get
            {
                // The thumb's height is LargeChange as a share of Maximum, times the track between
                // the two square buttons. With bounds 20 wide and 240 tall, the track is 200.
                // LargeChange 25 and Maximum 100 give a thumb 50 high. A Maximum of zero makes
                // this divide by zero.
                return m_fLargeChange / m_fMaximum * (m_rBounds.Height - m_rBounds.Width * 2);
            }
        }

        /// <summary>
        /// This is the position of the slider
        /// </summary>
        private float SliderOffset
        {
            get
            {
                // The thumb's offset from the bottom of the up button is Value as a share of
                // Maximum times the track height. With Value 25, Maximum 100 and a 200-pixel
                // track, that is 50 pixels.
                return (m_fValue / m_fMaximum * (m_rBounds.Height - m_rBounds.Width * 2));
            }
        }

        /// <summary>
        /// The space that the sliders rectangle would occupy
        /// </summary>
        private BBRectangleF SliderRect
        {
            get
            {
                float fSliderHeight = this.SliderHeight;
                float fSliderOffset = this.SliderOffset;
                return new BBRectangleF(
                    m_rBounds.X,
                    m_rBounds.Y + m_rBounds.Width + fSliderOffset,
                    m_rBounds.Width,
                    fSliderHeight);
            }
        }

        /// <summary>
        /// The maximum that we can set the scroll thumb to
        /// </summary>
        private float AdjustedMaximum
        {
            get
            {
                float fSliderHeight = this.SliderHeight;
                // This is the largest pixel offset the thumb can have while staying inside the
                // track. It is the track height minus the thumb height: 200 - 50 = 150 in the
                // example above. That matches a value of Maximum - LargeChange.
                return m_rBounds.Height - m_rBounds.Width * 2 - fSliderHeight;
            }
        }

        /// <summary>
        /// What to do when the mouse goes down on this scroll bar
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        public override void MouseDownLeft(MouseEventArgs e)
        {
            // A hidden or disabled bar ignores presses. This also leaves m_eMouseDownComponent as
            // it was.
            if (m_bEnabled == false || m_bVisible == false)
                return;
            base.MouseDownLeft(e);
            m_oMouseMoveLocation = e.Location;
            // Each press resets the hold-delay counter, so every press waits again before
            // repeating.
            m_iScrollMovingAlongCount = 0;

            BBRectangleF rUpRect = this.UpRect;
            BBRectangleF rDownRect = this.DownRect;
            BBRectangleF rSliderRect = this.SliderRect;
            BBPointF bbLocation = (BBPointF)e.Location.ToBB();

            if (rUpRect.Contains(bbLocation))
            {
                m_eMouseDownComponent = ScrollBarComponentEnu.UpButton;
                this.SmallChangeUp();
            }
            else if(rDownRect.Contains(bbLocation))
            {
                m_eMouseDownComponent = ScrollBarComponentEnu.DownButton;
                this.SmallChangeDown();
            }
            else if(rSliderRect.Contains(bbLocation))
            {
                m_eMouseDownComponent = ScrollBarComponentEnu.Slider;
            }
            else
            {
                // A point outside the buttons and thumb lies in the track. Whether it is above or
                // below the thumb picks the direction of the page jump.
                if(e.Y < rSliderRect.Y)
                {
                    m_eMouseDownComponent = ScrollBarComponentEnu.UpEmptySpace;
                    this.LargeChangeUp();
                }
                else
                {
                    m_eMouseDownComponent = ScrollBarComponentEnu.DownEmptySpace;
                    this.LargeChangeDown();
                }
            }

            // Pressing the thumb starts no timer, because dragging is handled in MouseMoveLeft.
            if(m_eMouseDownComponent != ScrollBarComponentEnu.Slider)
                m_oScrollTimer.Start();
        }

        /// <summary>
        /// The timer that helps to scroll if the mouse down happens and remains in the
        /// empty space
        /// </summary>
        /// <param name="sender">The timer</param>
        /// <param name="e">The event arguments</param>
        private void m_oScrollTimer_Tick(object sender, EventArgs e)
        {
            // The timer may still be running when the bar is hidden or disabled mid-hold, so it
            // stops itself here.
            if (m_bEnabled == false || m_bVisible == false)
            {
                m_oScrollTimer.Stop();
                return;
            }
            // The cursor position is read straight from the screen and mapped into the active
            // document view's client space. Ticks carry no mouse coordinates.
            BBPoint bbPoint = Redline.Core.ActiveDocumentView.PointToClient(System.Windows.Forms.Cursor.Position).ToBB();
            // Holding still starts repeat scrolling only after MOVE_IT_ALONG_COUNT ticks within 4
            // pixels of the press point. With a 25 ms interval, that is about 250 ms. Moving the
            // mouse skips the wait.
            if (m_iScrollMovingAlongCount < MOVE_IT_ALONG_COUNT &&
                Math.Abs(bbPoint.X - m_oMouseMoveLocation.X) < 4 &&
                Math.Abs(bbPoint.Y - m_oMouseMoveLocation.Y) < 4)
            {
                m_iScrollMovingAlongCount++;
                return;
            }
            // After the delay has run out once, the counter is pinned so every later tick scrolls.
            m_iScrollMovingAlongCount = MOVE_IT_ALONG_COUNT;
            BBRectangleF rUpRect = this.UpRect;
            BBRectangleF rDownRect = this.DownRect;
            BBRectangleF rSliderRect = this.SliderRect;

            // Repeating continues only while the cursor is over the part that was pressed. Over
            // any other part, or outside the bar, the timer stops, so a page jump stops once the
            // thumb reaches the cursor.
            if (m_rBounds.Contains((BBPointF)bbPoint))
            {
                if (rUpRect.Contains((BBPointF)bbPoint))
                {
                    if (m_eMouseDownComponent == ScrollBarComponentEnu.UpButton)
                        this.SmallChangeUp();
                    else
                        m_oScrollTimer.Stop();
                }
                else if (rDownRect.Contains((BBPointF)bbPoint))
                {
                    if (m_eMouseDownComponent == ScrollBarComponentEnu.DownButton)
                        this.SmallChangeDown();
                    else
                        m_oScrollTimer.Stop();
                }
                else if (rSliderRect.Contains((BBPointF)bbPoint))
                {
                    m_oScrollTimer.Stop();
                }
                else
                {
                    if (bbPoint.Y < rSliderRect.Y)
                    {
                        if (m_eMouseDownComponent == ScrollBarComponentEnu.UpEmptySpace)
                            this.LargeChangeUp();
                        else
                            m_oScrollTimer.Stop();
                    }
                    else
                    {
                        if (m_eMouseDownComponent == ScrollBarComponentEnu.DownEmptySpace)
                            this.LargeChangeDown();
                        else
                            m_oScrollTimer.Stop();
                    }
                }
            }
            else
            {
                m_oScrollTimer.Stop();
            }

        }

        /// <summary>
        /// What to do when the mouse goes up on this scroll bar
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        public override void MouseUpLeft(MouseEventArgs e)
        {
            if (m_bEnabled == false || m_bVisible == false)
                return;
            base.MouseUpLeft(e);
            // Releasing the button always ends repeat scrolling. m_eMouseDownComponent keeps its
            // last value until the next press.
            m_oScrollTimer.Stop();
        }

        /// <summary>
        /// What to do when the mouse moves over this scroll bar
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        public override void MouseMoveLeft(MouseEventArgs e)
        {
            if (m_bEnabled == false || m_bVisible == false)
                return;

            base.MouseMoveLeft(e);
            // This branch restarts repeat scrolling when the cursor comes back over the part first
            // pressed. It does so only when the timer is stopped, so ticks are never doubled.
            if (m_eMouseDownComponent != ScrollBarComponentEnu.Slider)
            {
                BBPoint bbPoint = e.Location.ToBB();
                if (m_rBounds.Contains((BBPointF)bbPoint))
                {
                    BBRectangleF rUpRect = this.UpRect;
                    BBRectangleF rDownRect = this.DownRect;
                    BBRectangleF rSliderRect = this.SliderRect;

                    if (rUpRect.Contains((BBPointF)bbPoint))
                    {
                        if (m_eMouseDownComponent == ScrollBarComponentEnu.UpButton &&
                            !m_oScrollTimer.Enabled)
                        {
                            this.SmallChangeUp();
                            m_oScrollTimer.Start();
                        }
                    }
                    else if (rDownRect.Contains((BBPointF)bbPoint))
                    {
                        if (m_eMouseDownComponent == ScrollBarComponentEnu.DownButton &&
                            !m_oScrollTimer.Enabled)
                        {
                            this.SmallChangeDown();
                            m_oScrollTimer.Start();
                        }
                    }
                    else if (rSliderRect.Contains((BBPointF)bbPoint))
                    {
                        m_oScrollTimer.Stop();
                    }
                    else
                    {
                        if (e.Location.Y < rSliderRect.Y)
                        {
                            if (m_eMouseDownComponent == ScrollBarComponentEnu.UpEmptySpace &&
                                !m_oScrollTimer.Enabled)
                            {
                                this.LargeChangeUp();
                                m_oScrollTimer.Start();
                            }
                        }
                        else
                        {
                            if (m_eMouseDownComponent == ScrollBarComponentEnu.DownEmptySpace &&
                                !m_oScrollTimer.Enabled)
                            {
                                this.LargeChangeDown();
                                m_oScrollTimer.Start();
                            }
                        }
                    }
                }
                else
                {
                    m_oScrollTimer.Stop();
                }
            }
            else
            {
                float fSliderHeight = this.SliderHeight;
                float fSliderOffset = this.SliderOffset;
                // The drag moves by the mouse's change since the last move event, not since mouse
                // down. This only works because m_oMouseMoveLocation is updated at the end of
                // every move.
                int iOffset = e.Location.Y - m_oMouseMoveLocation.Y;
                float fPotentialOffset = fSliderOffset + iOffset;
                bool bMouseMovedNotWithSlider = false;
                if (fPotentialOffset < 0)
                {
                    bMouseMovedNotWithSlider = true;
                    fPotentialOffset = 0;
                }
                float fMaximum = this.AdjustedMaximum;
                if (fPotentialOffset > fMaximum)
                {
                    bMouseMovedNotWithSlider = true;
                    fPotentialOffset = fMaximum;
                }

                // While the thumb is dragged, the value only follows the mouse if the cursor is
                // past half the thumb's height from either end of the track, or is moving back
                // toward the centre. Once the thumb hits an end, it stays there until the cursor
                // returns. Clamping always applies the change so the thumb can land exactly on 0
                // or the adjusted maximum.
                if (bMouseMovedNotWithSlider ||
                    ((e.Location.Y >= (m_rBounds.Y + m_rBounds.Width + fSliderHeight / 2) || iOffset < 0) &&
                     (e.Location.Y <= (m_rBounds.Y + m_rBounds.Height - m_rBounds.Width - fSliderHeight / 2) || iOffset > 0)))
                {
                    // Inverse of SliderOffset: the thumb's pixel offset in the track maps back to
                    // a value by Maximum / trackHeight. With Maximum 100 and a 200-pixel track, an
                    // offset of 50 pixels gives a value of 25.
                    m_fValue = m_fMaximum / (m_rBounds.Height - 2 * m_rBounds.Width) * fPotentialOffset;
                    Invalidate();
                    if (OnScroll != null)
                        OnScroll(m_fValue);
                }
            }
            // This must run after the drag calculation above, which reads the previous location to
            // get the change.
            m_oMouseMoveLocation = e.Location;
        }

        /// <summary>
        /// Scroll upwards a small increment
        /// </summary>
        public void SmallChangeUp()
        {
            float fValue = m_fValue;
            fValue -= m_fSmallChange;
            if (fValue < 0)
                fValue = 0;
            // OnScroll is raised and the control redrawn only when clamping left a real change.
            // Holding a button at an end therefore fires no repeated events.
            if (!BBMath.Equals(fValue, m_fValue))
            {
                m_fValue = fValue;
                Invalidate();
                if (OnScroll != null)
                    OnScroll(m_fValue);
            }
        }

        /// <summary>
        /// scroll downward a small increment
        /// </summary>
        public void SmallChangeDown()
        {
            float fValue = m_fValue;
            fValue += m_fSmallChange;
            // The value is capped at Maximum - LargeChange so the thumb's bottom edge stays at the
            // bottom of the track. With the defaults, that cap is 75.
            float fMax = m_fMaximum - m_fLargeChange;
            if (fValue >= fMax)
                fValue = fMax;
            if (!BBMath.Equals(fValue, m_fValue))
            {
                m_fValue = fValue;
                Invalidate();
                if (OnScroll != null)
                    OnScroll(m_fValue);
            }
        }

        /// <summary>
        /// Scroll upwards a large increment
        /// </summary>
        public void LargeChangeUp()
        {
            float fValue = m_fValue;
            fValue -= m_fLargeChange;
            if (fValue < 0)
                fValue = 0;
            if (!BBMath.Equals(fValue, m_fValue))
            {
                m_fValue = fValue;
                Invalidate();
                if (OnScroll != null)
                    OnScroll(m_fValue);
            }
        }

        /// <summary>
        /// Scroll downwards a large increment
        /// </summary>
        public void LargeChangeDown()
        {
            float fValue = m_fValue;
            fValue += m_fLargeChange;
            // This uses the same cap as SmallChangeDown, Maximum - LargeChange, so the page jump
            // cannot push the thumb past the track's end.
            float fMax = m_fMaximum - m_fLargeChange;
            if (fValue >= fMax)
                fValue = fMax;
            if (!BBMath.Equals(fValue, m_fValue))
            {
                m_fValue = fValue;
                Invalidate();
                if (OnScroll != null)
                    OnScroll(m_fValue);
            }
        }

        /// <summary>
        /// Paints the scroll bar
        /// </summary>
        /// <param name="pGraphics">the graphics object with which to paint</param>
        public override void Paint(APDFGraphics pGraphics)
        {
            if (m_bVisible)
                DocumentViewVScrollBar.Paint(pGraphics, m_oColor.ToBBColor(), m_rBounds, this.UpRect, this.DownRect, this.SliderRect, m_bEnabled);

        }

        /// <summary>
        /// Paint the scrollbar in the disabled color
        /// </summary>
        /// <param name="pGraphics">the graphics object to draw with</param>
        /// <param name="pBounds">the bounds where the scroll bar should be painted</param>
        public static void PaintDisabled(APDFGraphics pGraphics, BBRectangleF pBounds)
        {
            BBRectangleF rUpRect = new BBRectangleF(
                pBounds.X,
                pBounds.Y,
                pBounds.Width,
                pBounds.Width);
            BBRectangleF rDownRect = new BBRectangleF(
                pBounds.X,
                pBounds.Y + pBounds.Height - pBounds.Width,
                pBounds.Width,
                pBounds.Width);
            // An empty thumb rectangle makes Paint skip drawing the thumb. In any case, the
            // disabled branch of Paint never draws it.
            BBRectangleF rSliderRect = BBRectangleF.Empty;
            DocumentViewVScrollBar.Paint(pGraphics, BBColor.Gray, pBounds, rUpRect, rDownRect, rSliderRect, false);
        }

        /// <summary>
        /// Paint the scrollbar portion of a document view.
        /// </summary>
        /// <param name="pGraphics">the graphics object to paint with.</param>
        /// <param name="pColor">the color to be painted.</param>
        /// <param name="pBounds">The bounds of the scroll bar</param>
        /// <param name="pUpRect">The bounds of the up scroll rectangle</param>
        /// <param name="pDownRect">The bounds of the down scroll rectangle</param>
        /// <param name="pSliderRect">The bounds of the scroll slider</param>
        /// <param name="pEnabled">Indicates if the scroll bar is enabled</param>
        public static void Paint(
            APDFGraphics pGraphics,
            BBColor pColor,
            BBRectangleF pBounds,
            BBRectangleF pUpRect,
            BBRectangleF pDownRect,
            BBRectangleF pSliderRect,
            bool pEnabled)
        {
            if (pEnabled)
            {
                // Arrows and grip lines use white on dark bar colours and black on light ones, so
                // they stay visible under any theme colour.
                BBColor bbContrastColor = BBColor.IsDark(pColor) ? BBColor.White : BBColor.Black;
                IPDFBrush oSolidBrush = pGraphics.CreateBrush(pColor);
                IPDFBrush oContrastSolidBrush = pGraphics.CreateBrush(bbContrastColor);
                IPDFBrush oBackgroundBrush = pGraphics.CreateBrush(PDFColors.Background);

                pGraphics.FillRectangle(oBackgroundBrush, pBounds);
                pGraphics.FillRectangle(oSolidBrush, pUpRect);
                pGraphics.FillRectangle(oSolidBrush, pDownRect);

                using (var upPath = GetUpScrollArrow(pGraphics, pUpRect))
                using (var downPath = GetDownScrollArrow(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(oContrastSolidBrush, upPath);
                    pGraphics.FillPath(oContrastSolidBrush, downPath);
                }

                if(!pSliderRect.IsEmpty)
                {
                    pGraphics.FillRectangle(oSolidBrush, pSliderRect);
                    // The three grip lines, 2 pixels apart, are drawn only when the thumb is
                    // taller than 10 pixels, so they are not drawn on a very short thumb.
                    if (pSliderRect.Height > 10)
                    {
                        IPDFPen oContrastPen = pGraphics.CreatePen(bbContrastColor);
                        pGraphics.DrawLine(oContrastPen,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2 - 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2 - 2);
                        pGraphics.DrawLine(oContrastPen,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2);
                        pGraphics.DrawLine(oContrastPen,
                            pSliderRect.X + pSliderRect.Width / 4, pSliderRect.Y + pSliderRect.Height / 2 + 2,
                            pSliderRect.X + pSliderRect.Width / 4 * 3, pSliderRect.Y + pSliderRect.Height / 2 + 2);
                        oContrastPen.Dispose();
                    }
                }

                oBackgroundBrush.Dispose();
                oSolidBrush.Dispose();
                oContrastSolidBrush.Dispose();
            }
            else
            {
                // Disabled bars use fixed background, gray and black colours rather than the theme
                // colour, and draw no thumb.
                IPDFBrush oSolidBrush = pGraphics.CreateBrush(PDFColors.Background);
                IPDFBrush oSecondaryBrush = pGraphics.CreateBrush(PDFColors.Gray3);
                IPDFBrush oBlackBrush = pGraphics.CreateBrush(PDFColors.Black);

                pGraphics.FillRectangle(oSolidBrush, pBounds);
                pGraphics.FillRectangle(oSecondaryBrush, pUpRect);
                pGraphics.FillRectangle(oSecondaryBrush, pDownRect);

                using (var upPath = GetUpScrollArrow(pGraphics, pUpRect))
                using (var downPath = GetDownScrollArrow(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(oBlackBrush, upPath);
                    pGraphics.FillPath(oBlackBrush, downPath);
                }

                oSolidBrush.Dispose();
                oSecondaryBrush.Dispose();
                oBlackBrush.Dispose();
            }
        }

        /// <summary>
        /// Returns the path that represents the UpScrollArrow
        /// </summary>
        /// <param name="pGraphics">the graphics object used to create the path</param>
        /// <param name="pScrollRect">the rectangle that the actual rectangle will be drawn in.</param>
        /// <returns>The path that represents the up scroll arrow</returns>
        private static IPDFGraphicsPath GetUpScrollArrow(APDFGraphics pGraphics, BBRectangleF pScrollRect)
        {
            // The arrow is a triangle whose base spans the middle half of the button's width at
            // two thirds of its height. Its tip is centred at one third of the height, so it
            // points up.
            BBPointF bbLineFirstEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 4, pScrollRect.Y + pScrollRect.Height / 3 * 2);
            BBPointF bbLineSecondEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 4 * 3, pScrollRect.Y + pScrollRect.Height / 3 * 2);
            BBPointF bbLineThirdEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 2, pScrollRect.Y + pScrollRect.Height / 3);
            IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPath();
            oPath.AddLine(bbLineFirstEdgePoint, bbLineSecondEdgePoint);
            oPath.AddLine(bbLineSecondEdgePoint, bbLineThirdEdgePoint);
            oPath.CloseFigure();
            return oPath;
        }

        /// <summary>
        /// Returns the path that represents the DownScrollArrow
        /// </summary>
        /// <param name="pGraphics">the graphics object used to create the path</param>
        /// <param name="pScrollRect">the rectangle that the actual rectangle will be drawn in.</param>
        /// <returns>The path that represents the down scroll arrow</returns>
        private static IPDFGraphicsPath GetDownScrollArrow(APDFGraphics pGraphics, BBRectangleF pScrollRect)
        {
            // This is the mirror of the up arrow: the base sits at one third of the height and the
            // tip at two thirds, so it points down.
            BBPointF bbLineFirstEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 4, pScrollRect.Y + pScrollRect.Height / 3);
            BBPointF bbLineSecondEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 4 * 3, pScrollRect.Y + pScrollRect.Height / 3);
            BBPointF bbLineThirdEdgePoint = new BBPointF(pScrollRect.X + pScrollRect.Width / 2, pScrollRect.Y + pScrollRect.Height / 3 * 2);
            IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPath();
            oPath.AddLine(bbLineFirstEdgePoint, bbLineSecondEdgePoint);
            oPath.AddLine(bbLineSecondEdgePoint, bbLineThirdEdgePoint);
            oPath.CloseFigure();
            return oPath;
        }
    }
}
