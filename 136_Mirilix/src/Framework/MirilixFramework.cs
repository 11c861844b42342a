using System;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Utilities;
using System.Drawing;
using Mirilix.Framework.View.Controls;
using Mirilix.Framework.View;
using Mirilix.Windows.PDF;
using Mirilix.Utilities;

namespace Mirilix.Framework
{
	/// <summary>
	/// A class whose only purpose is to store constants.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The format of the layout
		/// </summary>
		public const string LAYOUT_FORMAT = "0.0000";
		/// <summary>
		/// Gets the shortcut symbol for control that dependents on platform conventions.
		/// </summary>
		public static string KeyCtrl { get { return Properties.Resources.StrShortcutCtrl; } }
		/// <summary>
		/// Gets the shortcut symbol for shift that dependents on platform conventions.
		/// </summary>
		public static string KeyShift { get { return Properties.Resources.StrShortcutShift; } }
		/// <summary>
		/// Gets the shortcut symbol for alt that dependents on platform conventions.
		/// </summary>
		public static string KeyAlt { get { return Properties.Resources.StrShortcutAlt; } }
        /// <summary>
        /// The width of the slider in the scrollbar on document views.
        /// </summary>
        public static readonly int SLIDER_WIDTH = FormsUtil.ScaleUIHiRes(7);
        /// <summary>
        /// The length of the long edge of the mouse pointer test area for moving the resizable sliders on scroll bars (BLUE-10091, BLUE-13710).
        /// </summary>
        public static readonly int SLIDER_MOVE_THRESHOLD = FormsUtil.ScaleUIHiRes(5);
        /// <summary>
        /// The height of the custom tab headers.
        /// </summary>
        public static readonly int TAB_HEADER_SIZE = FormsUtil.ScaleUIHiRes(28);
		/// <summary>
		/// The supported sizes for the FontSize property.
		/// </summary>
		public static readonly string[] SUPPORTED_FONT_SIZES = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" };
		/// <summary>
		/// The .NET date formats offered for dates written on pages (those of the header and footer date format list).
		/// </summary>
		public static readonly string[] DATE_FORMATS = { "MM/dd/yy", "MM/dd/yyyy", "M/d/yy", "M/d/yyyy", "dd/MM/yy", "dd/MM/yyyy", "d/M/yy", "d/M/yyyy", "yy/MM/dd", "yyyy/MM/dd", "yyyy-MM-dd", "dd.MM.yyyy", "MMM d, yyyy", "MMMM d, yyyy", "d MMMM yyyy" };
		/// <summary>
		/// WM_NCHITTEST results (winuser.h) that the custom frames return.
		/// </summary>
		public const int HTCLIENT = 1;
		public const int HTCAPTION = 2;
		public const int HTSYSMENU = 3;
		public const int HTLEFT = 10;
		public const int HTRIGHT = 11;
		public const int HTTOP = 12;
		public const int HTTOPLEFT = 13;
		public const int HTTOPRIGHT = 14;
		public const int HTBOTTOM = 15;
		public const int HTBOTTOMLEFT = 16;
		public const int HTBOTTOMRIGHT = 17;
	}
}

namespace Mirilix.Framework.View.Controls
{
	#region ADocumentViewControl

	/// <summary>
	/// The base class for Document View Controls.
	/// </summary>
	public abstract class ADocumentViewControl
	{
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ADocumentViewControl"/> class.
        /// </summary>
        public ADocumentViewControl()
        {
            this.m_bFocused = false;
            this.m_bEnabled = true;
            this.m_bVisible = true;
            this.m_bMouseDownLeft = false;
            this.m_bSuspendRefresh = false;
        }

        #endregion // Constructors

		#region Members

		/// <summary>
		/// The bounds of the control.
		/// </summary>
		protected BBRectangleF m_rBounds;

		/// <summary>
		/// The flag indicating if the control has focus.
		/// </summary>
		protected bool m_bFocused;

		/// <summary>
		/// The flag indicating if the control is enabled.
		/// </summary>
		protected bool m_bEnabled;

		/// <summary>
		/// The flag indicating if the control is visible.
		/// </summary>
		protected bool m_bVisible;

		/// <summary>
		/// The flag indicating if the mouse is down.
		/// </summary>
		protected bool m_bMouseDownLeft;

		/// <summary>
		/// The flag indicating if the refreshing of the canvas is suspended.
		/// </summary>
		private bool m_bSuspendRefresh;

		#endregion // Members

		#region Public Methods

		/// <summary>
		/// This forces a repaint of the document viewer.
		/// </summary>
		public void Invalidate ()
		{
			// While refresh is suspended, invalidations are dropped, not queued; call
			// ResumeRefresh(true) to repaint afterwards.
			if (!m_bSuspendRefresh)
			{
				using (Region oRegion = new Region(WinExtentions.ToGDI(m_rBounds)))
					Redline.Core.ActiveDocumentCanvas.Invalidate(oRegion);
			}
		}

		/// <summary>
		/// Suspends the refreshing of the canvas.
		/// </summary>
		public void SuspendRefresh ()
		{
			m_bSuspendRefresh = true;
		}

		/// <summary>
		/// Resumes refreshing of the canvas.
		/// </summary>
		/// <param name="pRefresh">True will resume refreshing and invalidate the control.
		/// False will only resume refreshing without invalidating the control.</param>
		public void ResumeRefresh (bool pRefresh)
		{
			m_bSuspendRefresh = false;
			if (pRefresh)
			{
				Invalidate();
			}
		}

		#endregion // Public Methods

		#region Public Properties

		/// <summary>
		/// The flag indicating whether or not the control has focus.
		/// </summary>
		public bool Focused
		{
            get { return m_bFocused; }
		}

		/// <summary>
		/// The property of the bounds.
		/// </summary>
		public BBRectangleF Bounds
		{
			get
			{
				// A hidden control reports empty bounds so hit tests and invalidation treat it as
				// absent, while m_rBounds keeps the last layout.
				if (!m_bVisible)
				{
					return BBRectangleF.Empty;
				}
				return m_rBounds;
			}
            set
            {
                m_rBounds = value;
            }
		}

		/// <summary>
		/// The flag indicating whether or not the control is enabled.
		/// </summary>
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		/// <summary>
		/// The flag indicating whether or not the control is visible.
		/// </summary>
		public bool Visible
		{
			get { return m_bVisible; }
			set { m_bVisible = value; }
		}

        public virtual Cursor Cursor
        {
            get { return Cursors.Default; }
        }

		/// <summary>
		/// The flag indicating whether or not the mouse is down.
		/// </summary>
		public bool IsMouseDownLeft
		{
			get
			{
				return m_bMouseDownLeft;
			}
		}

		#endregion // Public Properties

		#region Mouse Events

		/// <summary>
		/// The event for when the mouse moves.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		public virtual void MouseMove (MouseEventArgs e)
		{
            Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
        }

		/// <summary>
		/// The event for when the left mouse botton moves down.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		public virtual void MouseDownLeft (MouseEventArgs e)
		{
			m_bMouseDownLeft = true;
		}

		/// <summary>
		/// The event for when teh left mouse button moves up.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		public virtual void MouseUpLeft (MouseEventArgs e)
		{
			m_bMouseDownLeft = false;
		}

		/// <summary>
		/// The event for when the left mouse button moves.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		public virtual void MouseMoveLeft (MouseEventArgs e)
		{
		}

		#endregion // Mouse Events

		#region Paint

		/// <summary>
		/// Paints the view control.
		/// </summary>
		/// <param name="pGraphics">The graphics instance to paint on.</param>
		public virtual void Paint (APDFGraphics pGraphics)
		{
		}
		
		#endregion
	}

	#endregion // ADocumentViewControl
	#region DocumentViewVScrollBar
	/// <summary>
	/// Vertical scroll bar drawn onto the document canvas, with arrow buttons, page jumps on the
	/// track, auto-repeat and slider dragging. Value runs from 0 to Maximum minus LargeChange.
	/// </summary>
	public class DocumentViewVScrollBar : ADocumentViewControl
	{
		#region Members

		private float m_fLargeChange;
		private float m_fSmallChange;
		private float m_fValue;
		private float m_fMaximum;
		private Point m_pMouseDownLocation;
		private ScrollBarComponentEnu m_eScrollBarSectionDown;
		private Timer m_tTimer;
		private int m_iScrollBarTimerCounter;
		private System.Drawing.Color m_cColor;

		#endregion // Members

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentViewVScrollBar"/> class.
		/// </summary>
		public DocumentViewVScrollBar ()
		{
			m_rBounds = BBRectangleF.Empty;
			m_fLargeChange = 25;
			m_fSmallChange = 10;
			m_fValue = 0;
			m_fMaximum = 100;
			m_pMouseDownLocation = Point.Empty;
			m_eScrollBarSectionDown = ScrollBarComponentEnu.None;
			m_tTimer = new Timer();
			// 25 ms between ticks; together with the 10 tick counter in Timer_Tick this sets the
			// initial repeat delay.
			m_tTimer.Interval = 25;
			m_tTimer.Tick += Timer_Tick;
			m_iScrollBarTimerCounter = 0;
			m_cColor = ColorUtil.BB_COLOR_TABLE.Gray;
		}
		#endregion // Constructors

		#region Public Delegates

		/// <summary>
		/// The delegate for the scroll event.
		/// </summary>
		/// <param name="pValue">The new value.</param>
		public delegate void ScrollHandler (float pValue);

		#endregion // Delegates

		#region Public Event

		/// <summary>
		/// This event occurs when the scroll buttons are pressed.
		/// </summary>
		public event ScrollHandler OnScroll;
		#endregion // Events

		#region Public Properties

		/// <summary>
		/// The value change when user clicks on the scroll container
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
                Invalidate();
			}
		}

		/// <summary>
		/// The value change when the user clicks on the scroll buttons.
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
		/// The current "value" of this scrollbar or sscroll component.
		/// </summary>
		public float Value
		{
			get
			{
				return m_fValue;

			}
			set
			{
                // Setting this property raises no OnScroll and applies no clamping; only user
                // interaction notifies listeners.
                m_fValue = value;
                Invalidate();
            }
		}

		/// <summary>
		/// The max value of this scrollbar or scroll component.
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

		public System.Drawing.Color Color
		{
			get
			{
				return m_cColor;
			}
			set
			{
				m_cColor = value;
				Invalidate();
			}
		}
		#endregion // Public Properties

		#region Private Properties

		/// <summary>
		/// The arrow buttons are square, with a side equal to the bar's width, at each end of the
		/// bounds.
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

		private BBRectangleF DownRect
		{
			get
			{
				return new BBRectangleF(
					new BBPointF(
						m_rBounds.X,
						m_rBounds.Y + m_rBounds.Height - m_rBounds.Width),
					new BBSizeF(m_rBounds.Width, m_rBounds.Width));
			}
		}

		private float SliderHeight
		{
			get
			{
				// Slider height is the visible share of the content scaled to the track between
				// the arrows. With LargeChange 25, Maximum 100 and a bounds of 20 wide by 240
				// high, the track is 200 and the slider is 50 pixels. Maximum of zero divides by
				// zero here.
				return m_fLargeChange / m_fMaximum * (m_rBounds.Height - m_rBounds.Width * 2);
			}
		}

		private float SliderValueOffset
		{
			get
			{
				// Value maps linearly onto the same track. With Value 50, Maximum 100 and a 200
				// pixel track the slider starts 100 pixels below the up button.
				return m_fValue / m_fMaximum * (m_rBounds.Height - m_rBounds.Width * 2);
			}
		}

		private BBRectangleF SliderBounds
		{
			get
			{
				float fSliderHeight = SliderHeight;
				float fSliderValueOffset = SliderValueOffset;
				return new BBRectangleF(m_rBounds.X, m_rBounds.Y + m_rBounds.Width + fSliderValueOffset,
					m_rBounds.Width, fSliderHeight);
			}
		}

		private float SliderFreeSpace
		{
			get
			{
				float fSliderHeight = SliderHeight;
				// Pixels the slider can travel, i.e. the track minus the slider. In the example
				// above this is 200 - 50 = 150, so the slider top ranges over 0..150.
				return m_rBounds.Height - m_rBounds.Width * 2 - fSliderHeight;
			}

		}
		#endregion // Private Properties

		#region Mouse Events

		public override void MouseDownLeft (MouseEventArgs e)
		{
			// Presses on a disabled or hidden bar are ignored, and the base pressed flag is left
			// unchanged.
			if (!m_bEnabled || !m_bVisible)
			{
				return;
			}
			base.MouseDownLeft(e);
			m_pMouseDownLocation = e.Location;
			m_iScrollBarTimerCounter = 0;
			BBRectangleF rUpRect = UpRect;
			BBRectangleF rDownRect = DownRect;
			BBRectangleF rSliderRect = SliderBounds;
			BBPointF pMouseLocation = (BBPointF)e.Location.ToBB();
			if (rUpRect.Contains(pMouseLocation))
			{
				m_eScrollBarSectionDown = ScrollBarComponentEnu.UpButton;
				SmallChangeUp();
			}
			else if (rDownRect.Contains(pMouseLocation))
			{
				m_eScrollBarSectionDown = ScrollBarComponentEnu.DownButton;
				SmallChangeDown();
			}
			else if (rSliderRect.Contains(pMouseLocation))
			{
				m_eScrollBarSectionDown = ScrollBarComponentEnu.Slider;
			}
			else
			{
				// Outside the arrows and the slider, the side of the slider decides the direction
				// of the page jump.
				if (e.Y < rSliderRect.Y)
				{
					m_eScrollBarSectionDown = ScrollBarComponentEnu.UpEmptySpace;
					LargeChangeUp();
				}
				else
				{
					m_eScrollBarSectionDown = ScrollBarComponentEnu.DownEmptySpace;
					LargeChangeDown();
				}
			}

			// Arrow and track presses have already done one step above; the timer handles the
			// repeat. A slider press never starts the timer, since dragging is handled in
			// MouseMoveLeft.
			if (m_eScrollBarSectionDown != ScrollBarComponentEnu.Slider)
			{
				m_tTimer.Start();
			}
		}

		private void Timer_Tick (object pSender, EventArgs e)
		{
			if (!m_bEnabled || !m_bVisible)
			{
				m_tTimer.Stop();
				return;
			}
			// Position is read from the cursor because ticks carry no mouse event arguments; it is
			// converted to the active document view's client space so it matches the bounds.
			BBPoint pMouseLocation = Redline.Core.ActiveDocumentView.PointToClient(Cursor.Position).ToBB();
			// 10 * 25ms = 250 ms delay
			if (m_iScrollBarTimerCounter < 10 && (Math.Abs(pMouseLocation.X - m_pMouseDownLocation.X) < 4) &&
				(Math.Abs(pMouseLocation.Y - m_pMouseDownLocation.Y) < 4))
			{
				++m_iScrollBarTimerCounter;
				return;
			}
			// Pinning the counter at 10 keeps the delay from starting again on later ticks of the
			// same press.
			m_iScrollBarTimerCounter = 10;


			BBRectangleF rUpRect = UpRect;
			BBRectangleF rDownRect = DownRect;
			BBRectangleF rSliderRect = SliderBounds;
			// Repeating only continues while the pointer stays over the part that was first
			// pressed. Leaving it stops the timer, and MouseMoveLeft starts it again when the
			// pointer comes back.
			if (m_rBounds.Contains((BBPointF)pMouseLocation))
			{
				if (rUpRect.Contains((BBPointF)pMouseLocation))
				{
					if (m_eScrollBarSectionDown == ScrollBarComponentEnu.UpButton)
					{
						SmallChangeUp();
					}
					else
					{
						m_tTimer.Stop();
					}
				}
				else if (rDownRect.Contains((BBPointF)pMouseLocation))
				{
					if (m_eScrollBarSectionDown == ScrollBarComponentEnu.DownButton)
					{
						SmallChangeDown();
					}
					else
					{
						m_tTimer.Stop();
					}
				}
				else if (rSliderRect.Contains((BBPointF)pMouseLocation))
				{
					m_tTimer.Stop();
				}
				else
				{
					if (pMouseLocation.Y < rSliderRect.Y)
					{
						if (m_eScrollBarSectionDown == ScrollBarComponentEnu.UpEmptySpace)
						{
							LargeChangeUp();
						}
						else
						{
							m_tTimer.Stop();
						}
					}
					else
					{
						if (m_eScrollBarSectionDown == ScrollBarComponentEnu.DownEmptySpace)
						{
							LargeChangeDown();
						}
						else
						{
							m_tTimer.Stop();
						}
					}
				}
			}
			else
			{
				m_tTimer.Stop();
			}
		}

		public override void MouseUpLeft (MouseEventArgs e)
		{
			// Returning early while disabled leaves the pressed flag and timer as they are;
			// Timer_Tick stops the timer on its own in that state.
			if (!m_bEnabled || !m_bVisible)
			{
				return;
			}
			base.MouseUpLeft(e);
			m_tTimer.Stop();
		}

		public override void MouseMoveLeft (MouseEventArgs e)
		{
			if (!m_bEnabled || !m_bVisible)
			{
				return;
			}
			base.MouseMoveLeft(e);
			switch (m_eScrollBarSectionDown)
			{
				case ScrollBarComponentEnu.None:
				case ScrollBarComponentEnu.UpButton:
				case ScrollBarComponentEnu.DownButton:
				case ScrollBarComponentEnu.UpEmptySpace:
				case ScrollBarComponentEnu.DownEmptySpace:
					{
						BBPoint pMouseLocation = e.Location.ToBB();
						if (m_rBounds.Contains((BBPointF)pMouseLocation))
						{
							BBRectangleF rUpRect = UpRect;
							BBRectangleF rDownRect = DownRect;
							BBRectangleF rSliderRect = SliderBounds;
							if (rUpRect.Contains((BBPointF)pMouseLocation))
							{
								// The timer's Enabled state guards against a second step when the
								// pointer comes back over the pressed part while repeating is
								// still running.
								if (m_eScrollBarSectionDown == ScrollBarComponentEnu.UpButton &&
									!m_tTimer.Enabled)
								{
									SmallChangeUp();
									m_tTimer.Start();
								}
							}
							else if (rDownRect.Contains((BBPointF)pMouseLocation))
							{
								if (m_eScrollBarSectionDown == ScrollBarComponentEnu.DownButton &&
									!m_tTimer.Enabled)
								{
									SmallChangeDown();
									m_tTimer.Start();
								}
							}
							else if (rSliderRect.Contains((BBPointF)pMouseLocation))
							{
								m_tTimer.Stop();
							}
							else
							{
								if (e.Location.Y < rSliderRect.Y)
								{
									if (m_eScrollBarSectionDown == ScrollBarComponentEnu.UpEmptySpace &&
										!m_tTimer.Enabled)
									{
										LargeChangeUp();
										m_tTimer.Start();
									}
								}
								else
								{
									if (m_eScrollBarSectionDown == ScrollBarComponentEnu.DownEmptySpace &&
										!m_tTimer.Enabled)
									{
										LargeChangeDown();
										m_tTimer.Start();
									}
								}
							}
						}
						else
						{
							m_tTimer.Stop();
						}
						break;
					}
				case ScrollBarComponentEnu.Slider:
					{
						float fSliderHeight = SliderHeight;
						float fSliderValueOffset = SliderValueOffset;		// pixel length from up stop to silder lower end

						// The delta is taken from the previous move event, not the original press,
						// because m_pMouseDownLocation is overwritten at the end of every move.
						int iMoveLength = e.Location.Y - m_pMouseDownLocation.Y;  // points move pixels
						float fNewPosition = fSliderValueOffset + iMoveLength;	// silder new position. Relative from slider start to up stop

						bool bIsClamping = false;
						if (fNewPosition < 0)
						{
							bIsClamping = true;
							fNewPosition = 0;
						}
						float fFreeSpaceAvailable = SliderFreeSpace;
						if (fNewPosition > fFreeSpaceAvailable)
						{
							bIsClamping = true;
							fNewPosition = fFreeSpaceAvailable;
						}

						// The position is applied when clamped, or unless the pointer is still
						// above the slider's middle while moving down, or below it while moving
						// up. This keeps the slider from chasing a pointer that has left the track
						// beyond the stop, so it stays still until the pointer comes back past its
						// centre.
						if (bIsClamping ||
							!((e.Location.Y < m_rBounds.Y + m_rBounds.Width + fSliderHeight / 2 && iMoveLength >= 0) ||
							(e.Location.Y > m_rBounds.Y + m_rBounds.Height - m_rBounds.Width - fSliderHeight / 2 && iMoveLength <= 0)))
						{
							// now, compute value
							m_fValue = m_fMaximum / (m_rBounds.Height - 2 * m_rBounds.Width) * fNewPosition;
							Invalidate();
							if (OnScroll != null)
							{
								OnScroll(m_fValue);
							}
						}
						break;
					}
			}
			// Updated on every move so the next slider drag step and the timer's stillness check
			// are relative to the latest pointer position.
			m_pMouseDownLocation = e.Location;
		}

		#region Public Small and large Change Events
		public void SmallChangeUp ()
		{
			var fNewValue = m_fValue;
			fNewValue -= m_fSmallChange;
			if (fNewValue < 0)
			{
				fNewValue = 0;
			}

			// OnScroll fires only on a real change, so pressing at a stop produces no event or
			// repaint.
			if (!BBMath.Equals(fNewValue, m_fValue))
			{
                m_fValue = fNewValue;
				Invalidate();
				if (OnScroll != null)
				{
					OnScroll(m_fValue);
				}
			}
		}

		public void SmallChangeDown ()
		{
			var fNewValue = m_fValue;
			fNewValue += m_fSmallChange;
			// The highest Value is Maximum minus LargeChange, so the slider's lower edge meets the
			// down button. With Maximum 100 and LargeChange 25 the value stops at 75. If
			// LargeChange exceeds Maximum this limit goes negative.
			float fMaxSliderValue = m_fMaximum - m_fLargeChange;
			if (fNewValue >= fMaxSliderValue)
			{
				fNewValue = fMaxSliderValue;
			}

			if (!BBMath.Equals(fNewValue, m_fValue))
			{
				m_fValue = fNewValue;
				Invalidate();
				if (OnScroll != null)
				{
					OnScroll(m_fValue);
				}
			}
		}

		public void LargeChangeUp ()
		{
			var fNewValue = m_fValue;
			fNewValue -= m_fLargeChange;
			if (fNewValue < 0)
			{
				fNewValue = 0;
			}

			if (!BBMath.Equals(fNewValue, m_fValue))
			{
				m_fValue = fNewValue;
				Invalidate();
				if (OnScroll != null)
				{
					OnScroll(m_fValue);
				}
			}
		}

		public void LargeChangeDown ()
		{
			var fNewValue = m_fValue;
			fNewValue += m_fLargeChange;
			float fMaxSliderValue = m_fMaximum - m_fLargeChange;
			if (fNewValue >= fMaxSliderValue)
			{
				fNewValue = fMaxSliderValue;
			}

			if (!BBMath.Equals(fNewValue, m_fValue))
			{
				m_fValue = fNewValue;
				Invalidate();
				if (OnScroll != null)
				{
					OnScroll(m_fValue);
				}
			}
		}
		#endregion

		#endregion // Mouse Events

		#region Paint
		public override void Paint (APDFGraphics pGraphics)
		{
			if (m_bVisible)
			{
                Paint(pGraphics, m_cColor.ToBBColor(), m_rBounds, UpRect, DownRect, SliderBounds, m_bEnabled);
			}
		}

		/// <summary>
		/// The width of the scroll bar graphic based off the scaling of the UI
		/// </summary>
		public static readonly int DEFAULT_SCROLLBAR_WIDTH = FormsUtil.ScaleUIHiRes(20);

        /// <summary>
        /// Draws the disabled look without an instance, with an empty slider so no slider is
        /// painted.
        /// </summary>
        public static void PaintDisabled(APDFGraphics pGraphics, BBRectangleF pBounds)
        {
            var pUpRect = new BBRectangleF(
                pBounds.X,
                pBounds.Y,
                pBounds.Width,
                pBounds.Width);

            var pDownRect = new BBRectangleF(
                pBounds.X,
                pBounds.Y + pBounds.Height - pBounds.Width,
                pBounds.Width,
                pBounds.Width);
            var pSliderRect = BBRectangleF.Empty;

            Paint(pGraphics, BBColor.Gray, pBounds, pUpRect, pDownRect, pSliderRect, false);
        }

        public static void Paint(APDFGraphics pGraphics, BBColor pColor, BBRectangleF pBounds, BBRectangleF pUpRect, BBRectangleF pDownRect, BBRectangleF pSliderRect, bool pEnabled)
        {
            if (pEnabled)
            {
                // Arrow and grip colour contrasts with the bar colour so the marks stay visible on
                // dark or light themes.
                var pColorftop = BBColor.IsDark(pColor) ? BBColor.White : BBColor.Black;

                var pBrush = pGraphics.CreateBrush(pColor);
                var pArrowBrush = pGraphics.CreateBrush(pColorftop);
                var pBackgroundBrush = pGraphics.CreateBrush(PDFColors.White);
                pGraphics.FillRectangle(pBackgroundBrush, pBounds);
                pGraphics.FillRectangle(pBrush, pUpRect);
                pGraphics.FillRectangle(pBrush, pDownRect);
                // draw arrows
                using (var upPath = CreateUpPath(pGraphics, pUpRect))
                using (var downPath = CreateDownPath(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(pArrowBrush, upPath);
                    pGraphics.FillPath(pArrowBrush, downPath);
                }
                if (!pSliderRect.IsEmpty)
                {
                    pGraphics.FillRectangle(pBrush, pSliderRect);
                    // The three grip lines sit 2 units apart around the centre, so they are drawn
                    // only when the slider is tall enough to hold them.
                    if (pSliderRect.Height > 10.0f)
                    {
                        var pSliderIconPen = pGraphics.CreatePen(pColorftop);
                        pGraphics.DrawLine(pSliderIconPen, pSliderRect.X + pSliderRect.Width / 4.0f, pSliderRect.Y + pSliderRect.Height / 2 - 2, pSliderRect.X + pSliderRect.Width / 4.0f * 3, pSliderRect.Y + pSliderRect.Height / 2 - 2);
                        pGraphics.DrawLine(pSliderIconPen, pSliderRect.X + pSliderRect.Width / 4.0f, pSliderRect.Y + pSliderRect.Height / 2, pSliderRect.X + pSliderRect.Width / 4.0f * 3, pSliderRect.Y + pSliderRect.Height / 2);
                        pGraphics.DrawLine(pSliderIconPen, pSliderRect.X + pSliderRect.Width / 4.0f, pSliderRect.Y + pSliderRect.Height / 2 + 2, pSliderRect.X + pSliderRect.Width / 4.0f * 3, pSliderRect.Y + pSliderRect.Height / 2 + 2);
                        pSliderIconPen.Dispose();
                    }
                }

                pBackgroundBrush.Dispose();
                pBrush.Dispose();
                pArrowBrush.Dispose();
            }
            else
            {
                var pTopBrush = pGraphics.CreateBrush(PDFColors.White);
                var pSliderBrush = pGraphics.CreateBrush(PDFColors.LightGray);
                var pArrowBrush = pGraphics.CreateBrush(PDFColors.Gray);
                pGraphics.FillRectangle(pTopBrush, pBounds);
                pGraphics.FillRectangle(pSliderBrush, pUpRect);
                pGraphics.FillRectangle(pSliderBrush, pDownRect);
                // draw arrows
                using (var upPath = CreateUpPath(pGraphics, pUpRect))
                using (var downPath = CreateDownPath(pGraphics, pDownRect))
                {
                    pGraphics.FillPath(pArrowBrush, upPath);
                    pGraphics.FillPath(pArrowBrush, downPath);
                }
                pTopBrush.Dispose();
                pSliderBrush.Dispose();
                pArrowBrush.Dispose();
            }
        }

        private static IPDFGraphicsPath CreateUpPath(APDFGraphics pGraphics, BBRectangleF pRect)
        {
            // The triangle spans the middle half of the button's width and the middle third of its
            // height, pointing upward.
            var pLeft = new BBPointF(pRect.X + pRect.Width / 4, pRect.Y + pRect.Height / 3 * 2);
            var pRight = new BBPointF(pRect.X + pRect.Width / 4 * 3, pRect.Y + pRect.Height / 3 * 2);
            var pTop = new BBPointF(pRect.X + pRect.Width / 2, pRect.Y + pRect.Height / 3);
            var pProg = pGraphics.CreateGraphicsPath();
            pProg.AddLine(pLeft, pRight);
            pProg.AddLine(pRight, pTop);
            pProg.CloseFigure();
            return pProg;
        }

        private static IPDFGraphicsPath CreateDownPath(APDFGraphics pGraphics, BBRectangleF pRect)
        {
            // This mirrors the up arrow, with the point in the lower third.
            var pLeft = new BBPointF(pRect.X + pRect.Width / 4, pRect.Y + pRect.Height / 3);
            var pRight = new BBPointF(pRect.X + pRect.Width / 4 * 3, pRect.Y + pRect.Height / 3);
            var pTop = new BBPointF(pRect.X + pRect.Width / 2, pRect.Y + pRect.Height / 3 * 2);
            var pProg = pGraphics.CreateGraphicsPath();
            pProg.AddLine(pLeft, pRight);
            pProg.AddLine(pRight, pTop);
            pProg.CloseFigure();
            return pProg;
        }
		#endregion

		#region Private Enumerator

		private enum ScrollBarComponentEnu
		{
			None = 0,				// nothing interesting is pressed down. default
			UpButton = 1,			// up button
			DownButton = 2,			// down button
			Slider = 3,				// slider
			UpEmptySpace = 4,		// empty space between silder and up button
			DownEmptySpace = 5,		// empty space between silder and down button
		}
		#endregion
	}

	#endregion
}
