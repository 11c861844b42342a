/*
 * Draws and drives a vertical scroll bar painted onto the document canvas. The bar has an up
 * button square at the top, a down button square at the bottom, and a track between them holding a
 * slider sized by LargeChange/Maximum and placed by Value/Maximum. MouseDownLeft hit-tests a
 * press, takes one step and starts a 25 ms timer that keeps stepping while the pointer stays on
 * the pressed part; MouseMoveLeft drags the slider or restarts stepping. User-driven changes
 * repaint and raise OnScroll, and the static Paint draws from plain rectangles so PaintDisabled
 * needs no instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Redline.Core;

using DradeZa;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View.Controls
{
    public class DocumentViewVScrollBar : ADocumentViewControl
    {
        /// <summary>
        /// Receives the new Value after a button, track press or slider drag changes it; setting
        /// the Value property directly does not raise it.
        /// </summary>
        public delegate void ScrollHandler(float pValue);
        public event ScrollHandler OnScroll;

        /// <summary>
        /// Default bar width, 20 passed through FormsUtil.ScaleUIHiRes; the width is also the side
        /// of each square arrow button.
        /// </summary>
        public static readonly int DEFAULT_SCROLLBAR_WIDTH = FormsUtil.ScaleUIHiRes(20);

        /// <summary>
        /// Records which part of the bar took the left-button press; the timer and MouseMoveLeft
        /// only step while the pointer is over that same part.
        /// </summary>
        private enum ScrollBarComponentEnu
        {
            /// <summary>
            /// Initial state only; MouseDownLeft always replaces it with one of the other values
            /// and mouse up leaves the last value in place.
            /// </summary>
            None,
            UpButton,
            DownButton,
            Slider,
            /// <summary>
            /// Track space above the slider, where a press pages up by LargeChange.
            /// </summary>
            UpEmptySpace,
            /// <summary>
            /// Track space below the slider, where a press pages down by LargeChange.
            /// </summary>
            DownEmptySpace,
        }


        //The visible size of the component, in document units
        private float m_fLargeChange;

        //The scroll rate of the scrollbar
        private float m_fSmallChange;

        //The position of the bottom of the visible document content defined in 
        //document units
        private float m_fValue;

        //the MAX position of value
        private float m_fMaximum;

        //Used internally to track if the user mouse clicked on a scrollbar arrow
        //prior to us starting a Mouse Down repeat.
        private Point m_ptLastMouseDownLocation;

        //Used internally to track if the mouse is down on a specific component or not
        private ScrollBarComponentEnu m_eScrollBarComponent;

        /// <summary>
        /// Auto-repeat timer, started by a press on anything but the slider and stopped on release,
        /// when the pointer leaves the pressed part, or when the bar becomes disabled or hidden.
        /// </summary>
        private Timer m_tTimerMouseDown;

        /// <summary>
        /// Counts ticks of the initial hold delay: up to 10 ticks, about 250 ms at the 25 ms
        /// interval, are swallowed while the pointer stays within 4 pixels, then it is pinned at 10
        /// so later ticks step at once.
        /// </summary>
        private int m_iMouseMoveCount;

        /// <summary>
        /// Fill color for the buttons and slider; arrows and grip are painted white on a dark fill
        /// and black on a light one.
        /// </summary>
        private Color m_lColor;

        #region Constructors ---------------------------------------------------

        public DocumentViewVScrollBar()
        {
            m_rBounds = RectangleF.Empty;
            // Starting range is a 100-unit document with a 25-unit view, so the slider fills a
            // quarter of the track.
            m_fLargeChange = 25;
            m_fSmallChange = 10;
            m_fValue = 0;
            m_fMaximum = 100;

            m_ptLastMouseDownLocation = Point.Empty;
            m_eScrollBarComponent = ScrollBarComponentEnu.None;

            // A Windows Forms timer raises Tick on the UI thread, so the handler reads and writes
            // the bar's fields on the same thread as the mouse handlers.
            m_tTimerMouseDown = new Timer();
            m_tTimerMouseDown.Interval = 25;
            m_tTimerMouseDown.Tick += OnMouseDownTimerHandler;
            m_iMouseMoveCount = 0;

			m_lColor = Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Gray;
        }
        #endregion//--------------------------------------------------------------
        #region Property Xs ----------------------------------------------------

        /// <summary>
        /// Visible length in document units; it sets the slider length and the paging step, and the
        /// step methods cap Value at Maximum minus this. The setter does not clamp Value.
        /// </summary>
        public float LargeChange
        {
            get { return m_fLargeChange; }
            set
            {
                m_fLargeChange = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Step taken by the arrow buttons, in document units; the setter only stores and repaints.
        /// </summary>
        public float SmallChange
        {
            get { return m_fSmallChange; }
            set
            {
                m_fSmallChange = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The slider's top edge sits at Value/Maximum of the track; the setter stores and repaints
        /// without clamping or raising OnScroll.
        /// </summary>
        public float Value
        {
            get { return m_fValue; }
            set
            {
                m_fValue = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Total length in document units and the divisor of all slider geometry, so a zero Maximum
        /// gives infinite or NaN float sizes rather than an exception.
        /// </summary>
        public float Maximum
        {
            get { return m_fMaximum; }
            set
            {
                m_fMaximum = value;
                this.Invalidate();
            }
        }

        public Color Color
        {
            get { return m_lColor; }
            set
            {
                m_lColor = value;
                this.Invalidate();
            }
        }
        #endregion//--------------------------------------------------------------
        #region Supported Sizes ------------------------------------------------

        //This funciton returns the size of the UP Down Arrow buttons in
        //Document Units. It calculates based on our width.
        private RectangleF UpButtonRectD()
        {
            // Square button whose side is the bar width, anchored at the bar's top-left corner.
            return new RectangleF(
                m_rBounds.Location,
                new SizeF(m_rBounds.Width, m_rBounds.Width));
        }

        //Helper function to calculate the full bottom Rect of the Down button
        //in document units.
        private RectangleF DownButtonRectD()
        {
            // Square of the bar width at the bottom; e.g. bounds Y 0, height 220, width 20 gives a
            // button spanning Y 200 to 220.
            return new RectangleF(
                new PointF(
                m_rBounds.X,
                m_rBounds.Y + m_rBounds.Height - m_rBounds.Width),
                new SizeF(m_rBounds.Width, m_rBounds.Width));
        }

        //helper function used to correct for how large our bar is relative
        //to the full doc size. Accounts for the width of our up and
        //down buttons too.
        //in document units
        private float GetSliderHeightD()
        {
            // Track length (height minus both buttons) times the visible fraction; e.g. height
            // 220, width 20, LargeChange 25, Maximum 100 gives 25/100 × 180 = 45.
            return (m_fLargeChange / m_fMaximum) * (m_rBounds.Height - (m_rBounds.Width * 2));
        }

        //helper function used to determine where to start drawing the
        //line representing the users current position.
        //in document units
        private float GetSliderPosD()
        {
            // Offset from the top of the track; with the numbers above and Value 40 this is 0.4 ×
            // 180 = 72.
            return ((m_fValue / m_fMaximum) * (m_rBounds.Height - (m_rBounds.Width * 2)));
        }

        //helper function used to determine the drawing in between the Up and Down
        //arrow buttons.
        //in document units
        private RectangleF GetSliderBoundsD()
        {
            float HeightD = GetSliderHeightD();
            float PosD = GetSliderPosD();
            // Starts the slider just below the up button plus the offset; in the example it spans
            // Y 92 to 137 from the bar's top.
            RectangleF rBound = new RectangleF(
                m_rBounds.X,
                m_rBounds.Y + m_rBounds.Width + PosD,
                m_rBounds.Width,
                HeightD);

            return rBound;
        }

        //helper function used to determine drawing in between the up and
        //down adj.
        //in device space
        private float GetSliderSpaceD()
        {
            // Track length left once the slider is taken out, which is the largest slider offset:
            // 180 − 45 = 135 in the example, matching Value 75 = Maximum − LargeChange.
            float SlideHeightD = GetSliderHeightD();

            //determine the size of the between space that we use to allow
            //the user to scroll down by the X
            return m_rBounds.Height - (m_rBounds.Width * 2) - SlideHeightD;
        }
        #endregion//--------------------------------------------------------------
        #region MouseManipulation ----------------------------------------------

        public override void MouseDownLeft(MouseEventArgs e)
        {
            // A disabled or hidden bar ignores the press, so the base flag stays unset and no part
            // is recorded.
            if (!m_bEnabled || !m_bVisible)
            {
                return;
            }

            base.MouseDownLeft(e);

            // The press point seeds both the timer's hold-delay check and the first drag delta,
            // and the tick count restarts the hold delay.
            m_ptLastMouseDownLocation = e.Location;
            m_iMouseMoveCount = 0;

            RectangleF rUpRect = UpButtonRectD();
            RectangleF rDownRect = DownButtonRectD();
            RectangleF rSliderRect = GetSliderBoundsD();

            // Buttons are tested before the slider, so their squares win any overlap; a press on a
            // button or on track space steps once immediately, before the timer repeats it.
            if (rUpRect.Contains(e.Location))
            {
                m_eScrollBarComponent = ScrollBarComponentEnu.UpButton;
                SmallChangeUp();
            }
            else if (rDownRect.Contains(e.Location))
            {
                m_eScrollBarComponent = ScrollBarComponentEnu.DownButton;
                SmallChangeDown();
            }
            else if (rSliderRect.Contains(e.Location))
            {
                //nothing to do in this case, the user will hold and drag.
                m_eScrollBarComponent = ScrollBarComponentEnu.Slider;
            }
            else
            {
                //lets determine if we will have an UP or Down LargeChange
                if (e.Y < rSliderRect.Y)
                {
                    // Pointer above the slider's top edge, so page up toward it.
                    m_eScrollBarComponent = ScrollBarComponentEnu.UpEmptySpace;
                    LargeChangeUp();
                }
                else
                {
                    // Any remaining point is below the slider, so page down toward it.
                    m_eScrollBarComponent = ScrollBarComponentEnu.DownEmptySpace;
                    LargeChangeDown();
                }
            }

            // The slider moves only by dragging, so it gets no repeat timer.
            if (m_eScrollBarComponent != ScrollBarComponentEnu.Slider)
            {
                m_tTimerMouseDown.Start();
            }
        }

        private void OnMouseDownTimerHandler(object pSender, EventArgs pArgs)
        {
            // Stops repeating if the bar was disabled or hidden while the button was held.
            if (!m_bEnabled || !m_bVisible)
            {
                m_tTimerMouseDown.Stop();
                return;
            }

            // Ticks carry no mouse data, so the screen cursor position is mapped into the document
            // view's client coordinates to compare it with the bar's rectangles.
            Point ptClient = Redline.Core.ActiveDocumentView.PointToClient(Cursor.Position);

            // Hold delay: while fewer than 10 ticks have passed and the pointer is within 4 pixels
            // of the last press or move point, the tick does nothing; moving farther ends the
            // delay at once.
            if (m_iMouseMoveCount < 10 &&
                Math.Abs(ptClient.X - m_ptLastMouseDownLocation.X) < 4 &&
                Math.Abs(ptClient.Y - m_ptLastMouseDownLocation.Y) < 4)
            {
                m_iMouseMoveCount++;
                return;
            }
            else
            {
                // Pinning at 10 keeps the delay over for the rest of this hold.
                m_iMouseMoveCount = 10;
            }

            RectangleF rUpRect = UpButtonRectD();
            RectangleF rDownRect = DownButtonRectD();
            RectangleF rSliderRect = GetSliderBoundsD();

            // Steps only while the pointer is over the part that was pressed; over any other part,
            // or outside the bar, the timer stops, and MouseMoveLeft can restart it when the
            // pointer returns.
            if (m_rBounds.Contains(ptClient))
            {
                if (rUpRect.Contains(ptClient))
                {
                    if (m_eScrollBarComponent == ScrollBarComponentEnu.UpButton)
                    {
                        SmallChangeUp();
                    }
                    else
                    {
                        m_tTimerMouseDown.Stop();
                    }
                }
                else if (rDownRect.Contains(ptClient))
                {
                    if (m_eScrollBarComponent == ScrollBarComponentEnu.DownButton)
                    {
                        SmallChangeDown();
                    }
                    else
                    {
                        m_tTimerMouseDown.Stop();
                    }
                }
                else if (rSliderRect.Contains(ptClient))
                {
                    // While paging, this also stops repeating once the slider has moved under the
                    // pointer.
                    m_tTimerMouseDown.Stop();
                }
                else if (ptClient.Y < rSliderRect.Y)
                {
                    if (m_eScrollBarComponent == ScrollBarComponentEnu.UpEmptySpace)
                    {
                        LargeChangeUp();
                    }
                    else
                    {
                        m_tTimerMouseDown.Stop();
                    }
                }
                else
                {
                    if (m_eScrollBarComponent == ScrollBarComponentEnu.DownEmptySpace)
                    {
                        LargeChangeDown();
                    }
                    else
                    {
                        m_tTimerMouseDown.Stop();
                    }
                }
            }
            else
            {
                m_tTimerMouseDown.Stop();
            }
        }

        public override void MouseUpLeft(MouseEventArgs e)
        {
            if (!m_bEnabled || !m_bVisible)
            {
                return;
            }

            base.MouseUpLeft(e);
            // Ends any auto-repeat; the pressed part stays recorded until the next press.
            m_tTimerMouseDown.Stop();
        }

        public override void MouseMoveLeft(MouseEventArgs e)
        {
            if (!m_bEnabled || !m_bVisible)
            {
                return;
            }

            base.MouseMoveLeft(e);

            // Dispatches on the part pressed in MouseDownLeft, not the part now under the pointer.
            switch (m_eScrollBarComponent)
            {
                case ScrollBarComponentEnu.Slider:
                    {
                        float fSliderHeightD = GetSliderHeightD();
                        float fSliderPosD = GetSliderPosD();

                        // Delta from the previous move, since the location is stored at the end of
                        // every call, so the slider follows the pointer step by step in the
                        // bounds' units.
                        int iDelta = e.Location.Y - m_ptLastMouseDownLocation.Y;

                        float fNewPos = fSliderPosD + iDelta;
                        bool bImmediateReturn = false;

                        // Clamps the offset to the track, 0 at the top and GetSliderSpaceD at the
                        // bottom; clamping also forces the update below.
                        if (fNewPos < 0)
                        {
                            bImmediateReturn = true;
                            fNewPos = 0;
                        }

                        float fSliderSpace = GetSliderSpaceD();
                        if (fNewPos > fSliderSpace)
                        {
                            bImmediateReturn = true;
                            fNewPos = fSliderSpace;
                        }

                        // Unless clamped, a downward move is ignored while the pointer is above
                        // the track top plus half the slider, and an upward move while it is below
                        // the track bottom minus half the slider, so a slider pinned at an end
                        // waits for the pointer to return to where its middle would be.
                        if (bImmediateReturn ||
                            (!(!(e.Location.Y >= m_rBounds.Y + m_rBounds.Width + fSliderHeightD / 2) && iDelta >= 0) &&
                            !(!(e.Location.Y <= m_rBounds.Y + m_rBounds.Height - m_rBounds.Width - fSliderHeightD / 2) && iDelta <= 0)))
                        {
                            // Inverse of GetSliderPosD; e.g. track 180, Maximum 100, offset 135
                            // gives Value 75. Unlike the step methods, this raises OnScroll
                            // without checking that the value changed.
                            m_fValue = m_fMaximum / (m_rBounds.Height - (2 * m_rBounds.Width)) * fNewPos;

                            Invalidate();
                            if (OnScroll != null)
                            {
                                OnScroll(m_fValue);
                            }
                        }
                    }
                    break;

                case ScrollBarComponentEnu.None:
                case ScrollBarComponentEnu.UpButton:
                case ScrollBarComponentEnu.DownButton:
                case ScrollBarComponentEnu.UpEmptySpace:
                case ScrollBarComponentEnu.DownEmptySpace:
                    {
                        // For a pressed button or track space whose timer stopped when the pointer
                        // left it, coming back over that part steps once and restarts repeating;
                        // the tick count is not reset, so a finished hold delay is not repeated.
                        if (m_rBounds.Contains(e.Location))
                        {
                            RectangleF rUpRect = UpButtonRectD();
                            RectangleF rDownRect = DownButtonRectD();
                            RectangleF rSliderRect = GetSliderBoundsD();

                            if (rUpRect.Contains(e.Location))
                            {
                                if (m_eScrollBarComponent == ScrollBarComponentEnu.UpButton && !m_tTimerMouseDown.Enabled)
                                {
                                    SmallChangeUp();
                                    m_tTimerMouseDown.Start();
                                }
                            }
                            else if (rDownRect.Contains(e.Location))
                            {
                                if (m_eScrollBarComponent == ScrollBarComponentEnu.DownButton && !m_tTimerMouseDown.Enabled)
                                {
                                    SmallChangeDown();
                                    m_tTimerMouseDown.Start();
                                }
                            }
                            else if (rSliderRect.Contains(e.Location))
                            {
                                m_tTimerMouseDown.Stop();
                            }
                            else
                            {
                                if (e.Location.Y < rSliderRect.Y)
                                {
                                    if (m_eScrollBarComponent == ScrollBarComponentEnu.UpEmptySpace && !m_tTimerMouseDown.Enabled)
                                    {
                                        LargeChangeUp();
                                        m_tTimerMouseDown.Start();
                                    }
                                }
                                else
                                {
                                    if (m_eScrollBarComponent == ScrollBarComponentEnu.DownEmptySpace && !m_tTimerMouseDown.Enabled)
                                    {
                                        LargeChangeDown();
                                        m_tTimerMouseDown.Start();
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_tTimerMouseDown.Stop();
                        }
                    }
                    break;

                default:
                    break;
            }

            // Stored for both the next drag delta and the timer's 4-pixel hold check.
            m_ptLastMouseDownLocation = e.Location;
        }
        #endregion//--------------------------------------------------------------
        
        /// <summary>
        /// Steps up by SmallChange with a floor of 0; Value changes, repaints and raises OnScroll
        /// only when PDFUtil.CompareFloat reports the new value differs, so presses at the top do
        /// nothing.
        /// </summary>
        public void SmallChangeUp()
        {
            float fNewValue = m_fValue;
            fNewValue -= m_fSmallChange;
            if (fNewValue < 0)
            {
                fNewValue = 0;
            }

            if (!PDF.Util.PDFUtil.CompareFloat(fNewValue, m_fValue))
            {
                m_fValue = fNewValue;
                Invalidate();
                if (OnScroll != null)
                {
                    OnScroll(m_fValue);
                }
            }
        }

        public void SmallChangeDown()
        {
            float fNewValue = m_fValue;
            fNewValue += m_fSmallChange;

            // The largest reachable Value is Maximum minus LargeChange; e.g. Value 70, SmallChange
            // 10, Maximum 100, LargeChange 25 gives 80, clamped to 75.
            float fMax = m_fMaximum - m_fLargeChange;
            if (fNewValue >= fMax)
            {
                fNewValue = fMax;
            }

            if (!PDF.Util.PDFUtil.CompareFloat(fNewValue, m_fValue))
            {
                m_fValue = fNewValue;
                Invalidate();
                if (OnScroll != null)
                {
                    OnScroll(m_fValue);
                }
            }
        }

        /// <summary>
        /// Pages up by LargeChange, with the same floor of 0 and the same change check as
        /// SmallChangeUp.
        /// </summary>
        public void LargeChangeUp()
        {
            float fMin = 0;

            float fNewValue = m_fValue;
            fNewValue -= m_fLargeChange;
            if (fNewValue < fMin)
            {
                fNewValue = fMin;
            }

            if (!PDF.Util.PDFUtil.CompareFloat(fNewValue, m_fValue))
            {
                m_fValue = fNewValue;
                Invalidate();
                if (OnScroll != null)
                {
                    OnScroll(m_fValue);
                }
            }
        }

        /// <summary>
        /// Pages down by LargeChange, with the same Maximum − LargeChange ceiling as
        /// SmallChangeDown; e.g. Value 60 becomes 85 and is clamped to 75.
        /// </summary>
        public void LargeChangeDown()
        {
            float fNewValue = m_fValue;
            fNewValue += m_fLargeChange;

            float fMax = m_fMaximum - m_fLargeChange;
            if (fNewValue >= fMax)
            {
                fNewValue = fMax;
            }

            if (!PDF.Util.PDFUtil.CompareFloat(fNewValue, m_fValue))
            {
                m_fValue = fNewValue;
                Invalidate();
                if (OnScroll != null)
                {
                    OnScroll(m_fValue);
                }
            }
        }

        /// <summary>
        /// A hidden bar draws nothing; otherwise the instance geometry is passed to the static
        /// Paint with the current enabled state.
        /// </summary>
        public override void Paint(PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            if (m_bVisible)
            {
                Paint(pGraphics, m_lColor, m_rBounds, UpButtonRectD(), DownButtonRectD(), GetSliderBoundsD(), m_bEnabled);
            }
        }

        /// <summary>
        /// Draws a disabled bar for any bounds without an instance, rebuilding the button squares
        /// as UpButtonRectD and DownButtonRectD do; the gray color and empty slider go unused
        /// because the disabled branch ignores them.
        /// </summary>
        public static void PaintDisabled(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, RectangleF pBounds)
        {
            RectangleF rUpRect = new RectangleF(
                pBounds.X,
                pBounds.Y,
                pBounds.Width, pBounds.Width);
            RectangleF rDownRect = new RectangleF(
                pBounds.X,
                pBounds.Y + pBounds.Height - pBounds.Width,
                pBounds.Width,
                pBounds.Width);
            RectangleF rSlider = RectangleF.Empty;

            Paint(pGraphics, Color.Gray, pBounds, rUpRect, rDownRect, rSlider, false);
        }

        public static void Paint(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, 
			Color pColor, RectangleF pBounds, RectangleF pUpRect, RectangleF pDownRect, RectangleF pSliderRect, bool pEnabled)
        {
			// Enabled look: a light gray track, buttons and slider in pColor, and arrows and grip
			// in white or black chosen by ColorUtil.IsDark.
			if (pEnabled)
			{
				Color cArrowColor = ColorUtil.IsDark(pColor) ? Color.White : Color.Black;

				DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush brush = pGraphics.CreateBrush(pColor);
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush arrowBrush = pGraphics.CreateBrush(cArrowColor);
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush bgBrush = pGraphics.CreateBrush(
                    DradeZa.PDFGraphics.Rendering.PDFColors.LightGray);
                                
                // The background is filled first so the buttons, arrows and slider paint over it.
                pGraphics.FillRectangle(bgBrush, pBounds);
				pGraphics.FillRectangle(brush, pUpRect);
				pGraphics.FillRectangle(brush, pDownRect);

                using (var upPath = PaintArrowUp(pGraphics, pUpRect))
                using (var downPath = PaintArrowDown(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(arrowBrush, upPath);
                    pGraphics.FillPath(arrowBrush, downPath);
                }

				// An empty slider rectangle draws no slider or grip.
				if (!pSliderRect.IsEmpty)
				{
					pGraphics.FillRectangle(brush, pSliderRect);

					if (pSliderRect.Height > 10)
					{
                        DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen p = 
                            pGraphics.CreatePen(cArrowColor);

						pGraphics.DrawLine(p,
							pSliderRect.X + pSliderRect.Width / 4,
							pSliderRect.Y + pSliderRect.Height / 2 - 2,
							pSliderRect.X + (pSliderRect.Width / 4) * 3,
							pSliderRect.Y + pSliderRect.Height / 2 - 2);
						pGraphics.DrawLine(p,
							pSliderRect.X + pSliderRect.Width / 4,
							pSliderRect.Y + pSliderRect.Height / 2,
							pSliderRect.X + (pSliderRect.Width / 4) * 3,
							pSliderRect.Y + pSliderRect.Height / 2);
						pGraphics.DrawLine(p,
							pSliderRect.X + pSliderRect.Width / 4,
							pSliderRect.Y + pSliderRect.Height / 2 + 2,
							pSliderRect.X + (pSliderRect.Width / 4) * 3,
							pSliderRect.Y + pSliderRect.Height / 2 + 2);

						// Pens and brushes come from the graphics object and are disposed here
						// once drawing is done.
						p.Dispose();
					}
				}

				bgBrush.Dispose();
				brush.Dispose();
				arrowBrush.Dispose();
			}
			else
			{
				// Disabled look: a light gray track, dark gray buttons and white arrows, with no
				// slider.
				DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush lightGrayBrush = pGraphics.CreateBrush(
                    DradeZa.PDFGraphics.Rendering.PDFColors.LightGray);
				DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush grayBrush = pGraphics.CreateBrush(
                    DradeZa.PDFGraphics.Rendering.PDFColors.DarkGray);
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush whiteBrush = pGraphics.CreateBrush(
                    DradeZa.PDFGraphics.Rendering.PDFColors.White);
				
				pGraphics.FillRectangle(lightGrayBrush, pBounds);
				pGraphics.FillRectangle(grayBrush, pUpRect);
				pGraphics.FillRectangle(grayBrush, pDownRect);

                using (var upPath = PaintArrowUp(pGraphics, pUpRect))
                using (var downPath = PaintArrowDown(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(whiteBrush, upPath);
                    pGraphics.FillPath(whiteBrush, downPath);
                }

				lightGrayBrush.Dispose();
				grayBrush.Dispose();
				whiteBrush.Dispose();
			}
        }

        private static DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath PaintArrowUp(
            DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, RectangleF pBounds)
        {
            // Triangle with its base at two thirds of the height, from a quarter to three quarters
            // of the width, and its apex at the centre one third down; in a 20 by 20 square at the
            // origin: (5, 13.3), (15, 13.3), (10, 6.7). The caller disposes the path.
            PointF p1 = new PointF(pBounds.X + pBounds.Width / 4, pBounds.Y + (pBounds.Height / 3) * 2);
            PointF p2 = new PointF(pBounds.X + (pBounds.Width / 4) * 3, pBounds.Y + (pBounds.Height / 3) * 2);
            PointF p3 = new PointF(pBounds.X + pBounds.Width / 2, pBounds.Y + pBounds.Height / 3);
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.CloseFigure();
            return path;
        }

        private static DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath PaintArrowDown(
            DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, RectangleF pBounds)
        {
            // Mirror of PaintArrowUp, with the base at one third of the height and the apex at two
            // thirds, so the triangle points down.
            PointF p1 = new PointF(pBounds.X + pBounds.Width / 4, pBounds.Y + pBounds.Height / 3);
            PointF p2 = new PointF(pBounds.X + (pBounds.Width / 4) * 3, pBounds.Y + pBounds.Height / 3);
            PointF p3 = new PointF(pBounds.X + pBounds.Width / 2, pBounds.Y + (pBounds.Height / 3) * 2);
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.CloseFigure();
            return path;
        }
    }
}
