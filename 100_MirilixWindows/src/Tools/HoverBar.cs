/*
 * Shows the toolbar manager's hover-bar tool strip in a borderless, slightly transparent floating
 * window, with a band of grip dots drawn above the strip. While snapped, the window sits near the
 * top-right of the main workspace. It re-snaps when the workspace resizes, when the main frame
 * moves, when the toolbar manager rebuilds or reloads the strip, and when a display change leaves
 * it off the workspace's screen. Dropping it more than 32 scaled pixels from the snap point after
 * a drag leaves it floating. The nested ExitFullScreenButton paints a localized leave label and
 * turns full screen off when clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using Mirilix.Windows.View;
using Mirilix.Framework.Support.Frame;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms;
using DradeZa.Util;
using Mirilix.Core.Utilities.UI.Support;
using Themes = Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tools
{
	public class HoverBar : FormToolWindowFrame
	{
		private FormCustomFrame m_oCustomFrame;
		private NorraReltrip m_oToolStrip;
		private MainWorkspaceContainerControl m_oMainWorkspaceContainerControl;
		

		private Panel m_oContainer;
		/// <summary>
		/// While true, Snap moves the window to SnapPosition. OnResizeEnd clears it when the user
		/// drops the window away from that point.
		/// </summary>
		private bool m_bSnapped;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Height in scaled pixels of the top band where m_oContainer_Paint draws its dots. The
		/// tool strip is placed just below it.
		/// </summary>
		private static readonly int LOGO_HEIGHT = FormsUtil.ScaleUIHiRes(24);

		#region ExitFullScreenButton

		/// <summary>
		/// Button-like control that draws centered leave text and a blue outline while hovered. A
		/// click hides its grandparent control and turns full screen off.
		/// </summary>
		private class ExitFullScreenButton : UserControl
		{
			private bool m_bOver;

			public ExitFullScreenButton()
				: base()
			{
				this.m_bOver = false;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				e.Graphics.Clear(Themes.BBTheme.Theme.ControlFillColor);

				Rectangle r = this.ClientRectangle;
				// Shrinks the rectangle by 3 scaled pixels on each side, so the hover outline sits
				// inside the control's edge.
				r.Inflate(-FormsUtil.ScaleUIHiRes(3), -FormsUtil.ScaleUIHiRes(3));

				if (m_bOver)
					using (Pen p = new Pen(Themes.BBTheme.Theme.MirilixBlueColor))
						e.Graphics.DrawRectangle(p, r);

				string exit = Core.Localization.CoreLoc.Translated.StrLeave;

				//StringFormat to center text
				StringFormat format = new StringFormat(StringFormat.GenericDefault);
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;

				//Determine text size
				SizeF textSize = e.Graphics.MeasureString(exit, this.Font, r.Width, format);

				//Determine where to draw text
				PointF center = WinExtentions.ToGDI(GraphicUtil.FindCenter(WinExtentions.ToBB(r)));
				// Centers the measured text on the rectangle's center point.
				RectangleF textArea = new RectangleF(center.X - textSize.Width / 2, center.Y - textSize.Height / 2, textSize.Width, textSize.Height);

				using (SolidBrush fontBrush = new SolidBrush(Themes.BBTheme.Theme.PrimaryTextColor))
					e.Graphics.DrawString(exit, this.Font, fontBrush, textArea, format);
				format.Dispose();
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);

				// Releasing the mouse outside the control cancels the click, as with a normal
				// button.
				if (!this.ClientRectangle.Contains(e.Location))
					return;

				if (this.Parent != null && this.Parent.Parent != null)
					this.Parent.Parent.Visible = false;

				Revu.Application.ProfileManager.FullScreen = false;
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				// OnPaint reads the hover flag to decide on the outline, and Invalidate forces
				// that repaint.
				this.m_bOver = true;
				this.Invalidate();
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				this.m_bOver = false;
				this.Invalidate();
			}
		}

		#endregion

		#region ctor/dtor

		public HoverBar()
		{
			// LoadToolStrip(true) must run before the panel is built, because it assigns
			// m_oToolStrip, which the panel then hosts. With true it also skips the control swap,
			// which needs m_oContainer.
			InitializeComponent();

			// remove stuff we don't want
			Sizable = false;
			Opacity = .9;

			// then create stuff we do
			LoadToolStrip(true);
			m_oContainer = new Panel();
			m_oContainer.BackColor = Color.Transparent;
			m_oContainer.Paint += new PaintEventHandler(m_oContainer_Paint);
			m_oContainer.Controls.Add(m_oToolStrip);

			InitializeFrame(m_oContainer, true);
			AddHookRecursive(m_oContainer, NonClientControlHook.NonClientPassthroughMode.All);
			UpdateClientSize();

			m_oMainWorkspaceContainerControl = Revu.Application.MainWorkspaceContainerControl;

			// Starts snapped, so the first Snap places the window at the workspace's top-right.
			m_bSnapped = true;
			Snap();
			m_oMainWorkspaceContainerControl.Resize += new EventHandler(SnapPositionUpdateHandler);

			// If the main control's form is not a FormCustomFrame, moving that form does not
			// re-snap the bar.
			m_oCustomFrame = Revu.Application.RevuControl.FindForm() as FormCustomFrame;
			if (m_oCustomFrame != null)
				m_oCustomFrame.Move += new EventHandler(SnapPositionUpdateHandler);

			var toolbarManager = Revu.Application.ToolbarManager;
			toolbarManager.OnLoaded += new Handler(ToolbarManager_OnLoaded);
			toolbarManager.OnHoverBarRebuild += new Handler(HoverBar_OnRebuild);

            Themes.BBTheme.ThemeChanged += OnThemeChanged;
            // Occurs when the display settings changes, if resolution changes we need to determine if we need to reset
			Microsoft.Win32.SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
		}

        private void OnThemeChanged(object sender, EventArgs e)
        {
            Refresh();
        }


		/// <summary>
		/// Unhooks every handler attached in the constructor, since the theme and system events are
		/// static and the workspace, frame and manager outlive this window. Removing with a new
		/// delegate instance works because delegates compare by target and method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

                Themes.BBTheme.ThemeChanged -= OnThemeChanged;
                Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
                if (m_oMainWorkspaceContainerControl != null)
                    m_oMainWorkspaceContainerControl.Resize -= new EventHandler(SnapPositionUpdateHandler);
                if (m_oCustomFrame != null)
                    m_oCustomFrame.Move -= new EventHandler(SnapPositionUpdateHandler);
                var toolbarManager = Revu.Application.ToolbarManager;
                if (toolbarManager != null)
                {
                    toolbarManager.OnLoaded -= new Handler(ToolbarManager_OnLoaded);
                    toolbarManager.OnHoverBarRebuild -= new Handler(HoverBar_OnRebuild);
                }
                components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "HoverBar";
			this.ShowInTaskbar = false;
			this.Text = " ";
			this.ResumeLayout(false);
		}

		#endregion

		#region Event Handlers

		private void OnDisplaySettingsChanged(object pSender, EventArgs pEventArgs)
		{
			// If the window still lies wholly on the workspace's screen, its position is kept.
			// Otherwise it is forced back to snapped mode.
			if (Screen.FromControl(m_oMainWorkspaceContainerControl).Bounds.Contains(this.Bounds))
			{
				return;
			}

			m_bSnapped = true;
			Snap();
		}

		#endregion

		/// <summary>
		/// Draws a row of grip dots across the top band. At scale 1 with a width of 100, size is 3
		/// and gap is round(1.25)=1, so unit is 4, which gives (100-8)/4=23 dots starting at x=5
		/// and y=10.
		/// </summary>
		void m_oContainer_Paint(object sender, PaintEventArgs e)
		{
			int width = this.m_oContainer.Width;
			int padding = 4;

			int size = (int)FormsUtil.ScaleUIHiRes(3f);
			int gap = (int)Math.Round(FormsUtil.ScaleUIHiRes(1.25f));
			int unit = size + gap;
			int buttonCount = ((width - (2 * padding)) / unit);

			if (buttonCount > 0)
			{
				Rectangle[] rects = new Rectangle[buttonCount];

				int x = padding + (int)Math.Round(FormsUtil.ScaleUIHiRes(1.25f));
				int y = LOGO_HEIGHT / 2 - 2;
				for (int i = 0; i < buttonCount; i++)
				{
					rects[i] = new Rectangle(x, y, size, size);
					x += unit;
				}

				// Saves the smoothing mode and restores it after the dots are drawn, so other
				// painting on this Graphics is unaffected.
				var SM = e.Graphics.SmoothingMode;
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				using (SolidBrush b = new SolidBrush(Themes.BBTheme.Theme.LightGreyColor))
					for (int i = 0; i < buttonCount; i++)
						e.Graphics.FillEllipse(b, rects[i]);
				e.Graphics.SmoothingMode = SM;
			}

		}

		#region Class Overrides

		/// <summary>
		/// Showing the bar does not take focus away from the main window.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Puts the strip at x=2 below the dot band at its preferred size, then sets the client
		/// area to PreferredContentSize. That size is the strip's preferred size plus 2 pixels of
		/// width and LOGO_HEIGHT of height.
		/// </summary>
		public void UpdateClientSize()
		{
			Size sz = PreferredContentSize;
			m_oToolStrip.Bounds = new Rectangle(2, LOGO_HEIGHT, m_oToolStrip.PreferredSize.Width, m_oToolStrip.PreferredSize.Height);
			ClientSize = sz;
			
		}

		protected override System.Drawing.Size PreferredContentSize
		{
			get
			{
				int nHeight = LOGO_HEIGHT + m_oToolStrip.PreferredSize.Height;
				return new Size(m_oToolStrip.PreferredSize.Width + 2, nHeight);
			}
		}

		protected override System.Drawing.Color BorderColor
		{
			get
			{
				return Themes.BBTheme.Theme.UIBackgroundColor;
			}
		}

		protected override System.Drawing.Color FadeColor
		{
			get
			{
				return Themes.BBTheme.Theme.UIBackgroundColor;
			}
		}

		/// <summary>
		/// Runs after the manager rebuilds the hover bar. It resizes to the new contents, then
		/// moves the window only if it is snapped.
		/// </summary>
		private void HoverBar_OnRebuild()
		{
			UpdateClientSize();
			UpdateContents(Width, Height, WindowState == FormWindowState.Maximized);
			Snap();
		}

		private void ToolbarManager_OnLoaded()
		{
			LoadToolStrip( false );
		}

		/// <summary>
		/// Takes the strip owned by the manager's hover-bar toolbar and styles it as a transparent
		/// vertical stack without a grip. When pInitalize is false, it replaces the last ToolStrip
		/// found in the panel at that same child index, or adds the strip at index 0 if none is
		/// found. It then resizes and forces a snap.
		/// </summary>
		private void LoadToolStrip( bool pInitalize )
		{
			//Load tool strip
			m_oToolStrip = Revu.Application.ToolbarManager.HoverBar.ToolStrip;

			m_oToolStrip.Dock = DockStyle.None;
			m_oToolStrip.BackColor = Color.Transparent;
			m_oToolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
			m_oToolStrip.GripStyle = ToolStripGripStyle.Hidden;

			if (!pInitalize)
			{
				bool fAdded = false;
				for (int i = m_oContainer.Controls.Count - 1; i >= 0; i--)
				{
					ToolStrip tool = m_oContainer.Controls[i] as ToolStrip;
					if (tool != null)
					{
						fAdded = true;
						m_oContainer.Controls.Remove(tool);
						m_oContainer.Controls.Add(m_oToolStrip);
						// Keeping the old child index keeps the strip's z-order among the panel's
						// controls.
						m_oContainer.Controls.SetChildIndex(m_oToolStrip, i);
						break;
					}
				}

				if (fAdded == false)
				{
					m_oContainer.Controls.Add(m_oToolStrip);
					m_oContainer.Controls.SetChildIndex(m_oToolStrip, 0);
				}

				UpdateClientSize();
				UpdateContents(Width, Height, WindowState == FormWindowState.Maximized);

				m_bSnapped = true;
				Snap();
			}
		}

		#endregion

		#region Event Handlers

		void SnapPositionUpdateHandler(object sender, EventArgs e)
		{
			Snap();
		}

		#endregion

		public void Snap()
		{
			if (m_bSnapped)
				Location = SnapPosition;
		}

		/// <summary>
		/// Starts from the workspace's top-right corner in screen coordinates. It moves left by the
		/// window width, 16 scaled pixels and a scroll bar width, and down by 16 scaled pixels plus
		/// the panel header height unless tabs auto-hide.
		/// </summary>
		private Point SnapPosition
		{
			get
			{
				Point oSnapPoint = m_oMainWorkspaceContainerControl.PointToScreen(new Point(m_oMainWorkspaceContainerControl.Width, 0));
				int autoHide = Revu.Application.RevuControl.AutoHideTabs ? 0 : m_oMainWorkspaceContainerControl.ActiveWorkspaceControl.PanelHeaderHeight;
				return new Point(oSnapPoint.X - Width - FormsUtil.ScaleUIHiRes(16) - SystemInformation.VerticalScrollBarWidth, oSnapPoint.Y + FormsUtil.ScaleUIHiRes(16) + autoHide);
			}
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);

			Point p1 = this.Location;
			Point p2 = this.SnapPosition;
			int dist = FormsUtil.ScaleUIHiRes(32);

			// Re-snaps only if both the horizontal and the vertical offset are under 32 scaled
			// pixels. At scale 1, a drop 20 left and 10 down re-snaps, while one 40 left stays
			// floating.
			if (Math.Abs(p1.X - p2.X) < dist && Math.Abs(p1.Y - p2.Y) < dist)
			{
				m_bSnapped = true;
				Snap();
			}
			else
				m_bSnapped = false;
		}
	}
}
