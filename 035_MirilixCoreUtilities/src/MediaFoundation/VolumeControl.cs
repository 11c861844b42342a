using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.MediaFoundation
{
	/// <summary>
	/// Responsible for rendering and interacting with the volume controls.
	/// </summary>
	public class VolumeControl
	{
		/// <summary>
		/// Gets a value indicating the current muted state.
		/// </summary>
		public Func<bool> GetIsMuted = null;
		/// <summary>
		/// Raised when mute is toggled.
		/// </summary>
		public event Action<bool> MuteChanged;

		/// <summary>
		/// Gets a value indicating the current level of the 'volume' (may not be audio level).
		/// </summary>
		public Func<float> GetCurrentLevel = null;
		/// <summary>
		/// Raised when the current level changes from any mouse interaction (including initial mouse down).
		/// </summary>
		public event Action<float> LevelChanged;

		private Bitmap m_oIcon;
		private Rectangle m_rLevelButtonBounds;
		private Rectangle m_rLevelShadeBounds;
		private Rectangle m_rLevelBounds;
		private Rectangle m_rTextBounds;

		bool m_bMouseDownOnVolume;
		bool m_bMouseOverLevelButton;
		bool m_bMouseOverVolume;
		bool m_bShowVolumeLevel;

		Timer m_oVolumeVisibleTimer;

		public static readonly int VOLUME_BUTTON_OFFSET = FormsUtil.ScaleUIHiRes(4);
		public static readonly int VOLUME_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(16);

		public static readonly int VOLUME_SHADE_OFFSETY = FormsUtil.ScaleUIHiRes(0);
		public static readonly int VOLUME_SHADE_OFFSETX = FormsUtil.ScaleUIHiRes(0);
		public static readonly int VOLUME_SHADE_WIDTH = FormsUtil.ScaleUIHiRes(24);
		public static readonly int VOLUME_SHADE_HEIGHT = FormsUtil.ScaleUIHiRes(80);

		public static readonly int VOLUME_BAR_MARGIN = FormsUtil.ScaleUIHiRes(7);
		public static readonly int VOLUME_TEXT_PADDING = FormsUtil.ScaleUIHiRes(3);

		public static readonly int VOLUME_THUMB_EXTRA_WIDTH = FormsUtil.ScaleUIHiRes(4);
		public static readonly int VOLUME_THUMB_HEIGHT = FormsUtil.ScaleUIHiRes(6);

		private bool IsMuted
		{
			get
			{
				// A missing provider reads as unmuted.
				return (GetIsMuted != null) && GetIsMuted();
			}
			set
			{
				// The setter only raises MuteChanged; the shown state changes only when the
				// listener updates what GetIsMuted returns.
				if (MuteChanged != null)
					MuteChanged(value);
			}
		}

		private float CurrentLevel
		{
			get
			{
				// With no provider wired up the level reads as 0, so painting still works before a
				// source is attached.
				return (GetCurrentLevel != null) ? GetCurrentLevel() : 0;
			}
			set
			{
				if (LevelChanged != null)
					LevelChanged(value);
			}
		}

		static private readonly Pen _selectionPen = new Pen(Color.FromArgb(0, 131, 219));
		
		/// <summary>
		/// Raised when the display is dirty and we should re-paint.
		/// </summary>
		public event Action Invalidate;

		private void DoInvalidate()
		{
			if (Invalidate != null)
				Invalidate();
		}

		public VolumeControl(Bitmap pIcon, Rectangle pButtonBounds, // specify bounds of volume mute "button"
			Size pTextSize, // size of text rendering of "volume"
			Point pPopupLocation, Size pPopupSize, // top-left coordinate of the level popup; size of the popup
			int pPopupMargin // margin inside of popup for volume level controls
			)
		{
			// Initialize our state flags
			m_bMouseDownOnVolume = false;
			m_bMouseOverLevelButton = false;
			m_bMouseOverVolume = false;
			m_bShowVolumeLevel = false;

			// Cache our icon
			m_oIcon = pIcon;

			// The bounds for the volume mute "button"
			m_rLevelButtonBounds = pButtonBounds;
			// The bounds for the shade we use to pop up the volume level control
			m_rLevelShadeBounds = new Rectangle(pPopupLocation, pPopupSize);

			// The bounds for the swatch of volume level itself, inside the shade
			m_rLevelBounds = new Rectangle(
				pPopupLocation.X + pPopupMargin,
				pPopupLocation.Y + VOLUME_TEXT_PADDING * 2 + pTextSize.Height,
				pPopupSize.Width - (pPopupMargin * 2),
				pPopupSize.Height - pPopupMargin - VOLUME_TEXT_PADDING * 2 - pTextSize.Height);

			// Compute the bounds we should display our volume label text within
			// Rendering of text requires two passes; the first to compute the actual extents of the text.
			m_rTextBounds = new Rectangle(
				pPopupLocation.X + (pPopupSize.Width / 2) - (pTextSize.Width / 2),
				m_rLevelBounds.Top - pTextSize.Height - VOLUME_TEXT_PADDING,
				pTextSize.Width,
				pTextSize.Height);

			// Implement auto-show/hide behavior for volume panel
			m_oVolumeVisibleTimer = new System.Windows.Forms.Timer();
			// Hide delay in milliseconds; each mouse move outside the popup restarts it, so the
			// popup closes 200 ms after the pointer leaves.
			m_oVolumeVisibleTimer.Interval = 200;
			m_oVolumeVisibleTimer.Tick += (sender, e) =>
			{
				m_bShowVolumeLevel = false;
				m_oVolumeVisibleTimer.Stop();
				DoInvalidate();
			};
		}

		private float Clamp(float pValue, float pMin, float pMax)
		{
			return Math.Min(pMax, Math.Max(pMin, pValue));
		}
		private float ComputeVolumeLevelFromMousePosition(MouseEventArgs e)
		{
			// Y grows downward, so distance from the bottom gives the level; with Bottom 100,
			// Height 80 and e.Y 60, the level is 40/80 = 0.5, clamped to 0..1 for drags outside
			// the bar.
			return Clamp((float)(m_rLevelBounds.Bottom - e.Y) / (float)m_rLevelBounds.Height, 0, 1);
		}
		public bool MouseDown(MouseEventArgs e)
		{
			// Clicks only act on the bar while the popup is shown; otherwise the caller handles
			// them.
			if (m_bShowVolumeLevel)
			{
				if (m_rLevelBounds.Contains(e.Location))
				{
					m_bMouseDownOnVolume = true;
					CurrentLevel = ComputeVolumeLevelFromMousePosition(e);
					DoInvalidate();
					return true;
				}
				// A press elsewhere in the popup is consumed so it does not reach controls
				// beneath.
				if (m_rLevelShadeBounds.Contains(e.Location))
				{
					return true; // eat the mouse down
				}
			}
			return false;
		}


		public bool MouseMove(MouseEventArgs e, ref bool pRequiresRepaint)
		{
			//Delay close until mouse leaves popup bounds, stop delay close timer if mouse reenters popup bounds
			if (m_bShowVolumeLevel)
				m_oVolumeVisibleTimer.Start();

			var mouseOverPrevLevelButton = m_bMouseOverLevelButton;
			var mouseOverPrevVolume = m_bMouseOverVolume;
			m_bMouseOverLevelButton = m_rLevelButtonBounds.Contains(e.Location);
			m_bMouseOverVolume = m_rLevelBounds.Contains(e.Location);
			// Repaint is requested only when hover state changed, keeping plain mouse moves cheap;
			// |= keeps a repaint already requested by the caller.
			pRequiresRepaint |= mouseOverPrevLevelButton != m_bMouseOverLevelButton || mouseOverPrevVolume != m_bMouseOverVolume;

			// if we're currently dragging the volume level, then update it now.
			if (m_bMouseDownOnVolume)
			{
				// The drag keeps updating even when the pointer leaves the bar; Clamp pins the
				// level at 0 or 1.
				CurrentLevel = ComputeVolumeLevelFromMousePosition(e);

				// if we currently dragging the volume, keep the control open so we don't abuptly vanish on the user
				m_oVolumeVisibleTimer.Stop();
				pRequiresRepaint = true;
				return true;
			}

			// eat all mouse moves over the level shade region
			if (m_bShowVolumeLevel)
			{
				// The mute button and popup are joined and grown by 2 px so the gap between them
				// does not start the hide timer.
				var rBounds = Rectangle.Inflate(Rectangle.Union(m_rLevelButtonBounds, m_rLevelShadeBounds), 2, 2);
				if (rBounds.Contains(e.Location))
				{
					m_oVolumeVisibleTimer.Stop();
					return true;
				}
			}
			return false;
		}
		public bool MouseUp(MouseEventArgs e, bool pIsClick)
		{
			// If we we were dragging the volume level, then we're done now
			if (m_bMouseDownOnVolume)
			{
				// Ending a drag consumes the release so it is not also treated as a click on the
				// button.
				m_bMouseDownOnVolume = false;
				return true;
			}
			// If the user clicked the volume level icon, toggle mute.
			if (pIsClick && m_rLevelButtonBounds.Contains(e.Location))
			{
				// If the popup hasn't been shown yet, show it
				if (!m_bShowVolumeLevel)
				{
					m_bShowVolumeLevel = true;
				}
				// Otherwise, toggle mute when we click it
				else
				{
					IsMuted = !IsMuted;
				}

				DoInvalidate();
				return true;
			}
			// eat all mouse up events over the the level shade region
			if (m_bShowVolumeLevel && m_rLevelShadeBounds.Contains(e.Location))
			{
				return true;
			}
			return false;
		}
		public void Paint(System.Drawing.Graphics g, Brush pShadeBrush, Font pFont)
		{
			// draw the icon
			g.DrawImage(m_oIcon, m_rLevelButtonBounds);

			// draw the red X if we're muted.
			if (IsMuted)
			{
				int inset = FormsUtil.ScaleUIHiRes(4);
				using (Pen redPen = new Pen(Color.Red, 2))
				{
					g.DrawLine(redPen,
						m_rLevelButtonBounds.Left + inset,
						m_rLevelButtonBounds.Bottom - inset,
						m_rLevelButtonBounds.Right - inset,
						m_rLevelButtonBounds.Top + inset);
				}
			}

			if (m_bMouseOverLevelButton)
				g.DrawRectangle(_selectionPen, m_rLevelButtonBounds);

			// draw the volume level bar?
			if (m_bShowVolumeLevel)
			{
				// fill the entire rectangle with a translucent color.
				g.FillRectangle(pShadeBrush, m_rLevelShadeBounds);

				// draw the outline of the bounding box
				Rectangle bounds = m_rLevelBounds;
				g.DrawRectangle((m_bMouseOverVolume || m_bMouseDownOnVolume) ? _selectionPen : Pens.White, bounds);

				// only draw the fill if we're not muted
				if (!IsMuted)
				{
					// draw the levelp of the current volume
					bounds.Height = (int)(CurrentLevel * (float)bounds.Height);
					bounds.Y = m_rLevelBounds.Bottom - bounds.Height;
					g.FillRectangle(Brushes.White, bounds);

					// Draw the volume slider's thumb
					Rectangle sliderRect = new Rectangle(m_rLevelBounds.X - VOLUME_THUMB_EXTRA_WIDTH / 2, bounds.Top - VOLUME_THUMB_HEIGHT / 2, m_rLevelBounds.Width + VOLUME_THUMB_EXTRA_WIDTH, VOLUME_THUMB_HEIGHT);

					using (Pen shadePen = new Pen(pShadeBrush))
						g.DrawRectangle((m_bMouseOverVolume || m_bMouseDownOnVolume) ? _selectionPen : shadePen, sliderRect);

					// Fill starts one pixel in, so the outline's top and left edges stay visible.
					sliderRect.X += 1;
					sliderRect.Y += 1;
					sliderRect.Width -= 1;
					sliderRect.Height -= 1;
					g.FillRectangle(Brushes.White, sliderRect);
				}
				// Draw the volume text
				int volume = (int)Math.Round((IsMuted ? 0.0f : CurrentLevel) * 100.0f);
				Size szVolume = Size.Ceiling(g.MeasureString(volume.ToString(), pFont));
				// Text is measured first so it can be recentred on the popup for any digit count.
				g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
				g.DrawString(volume.ToString(), pFont, Brushes.White, new Rectangle(
					m_rLevelShadeBounds.X + m_rLevelShadeBounds.Width / 2 - szVolume.Width / 2,
					m_rTextBounds.Y,
					szVolume.Width,
					szVolume.Height));
			}
		}

	}
}
