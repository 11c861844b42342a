/*
 * Hosts one content control in a tool window whose border, top strip and close button are drawn
 * and laid out by the form itself rather than by Windows. With the custom frame on, the caption
 * style is removed (in CreateParams at handle creation and in UpdateFrame later), WM_NCCALCSIZE
 * makes the whole window client area, and WM_NCHITTEST maps border and caption pixels back to
 * resize and drag codes. Layout runs through UpdateContents, which places the close button and
 * sets the content bounds from BorderWidth and GetInfoSize. It is called from OnResize, from
 * WM_WINDOWPOSCHANGED when desktop composition is off, and after frame changes. Subclasses call
 * InitializeFrame with the content before AddHookRecursive, and IsLoaded holds back frame updates
 * until OnLoad has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using GDI32 = Mirilix.Core.Utilities.Interop.GDI32;
using User32 = Mirilix.Core.Utilities.Interop.User32;


namespace Mirilix.Framework.Support.Frame
{
	/// <summary>
	/// Provides a generic custom frame which can be attached to any content control.
	/// </summary>
	public class FormToolWindowFrame : FormActivationBase, ICustomFrame
	{
		/// <summary>
		/// Top strip height used whenever the close button or a forced caption is shown;
		/// GetInfoSize returns it.
		/// </summary>
		public int CAPTION_HEIGHT = 20;

		/// <summary>
		/// Create a new FormToolWindowFrame
		/// </summary>
		public FormToolWindowFrame() : base()
		{
			IsLoaded = false;
			hasRegion = false;
			closeButton = new CloseButton(this);
			base.Controls.Add(closeButton);
			// Replaces the initial 20 with the close button height plus 4 pixels.
			CAPTION_HEIGHT = CloseButton.CAPTION_BUTTON_HEIGHT + 1 + 3;

			usingAero = false;
			// Composition is only queried on OS major version 6 or later; otherwise usingAero
			// stays false and the window-region path in WM_WINDOWPOSCHANGED is used.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				Dwmapi.DwmIsCompositionEnabled(ref usingAero);
			}

			// The custom frame starts on, so CreateParams strips the caption when the handle is
			// created.
			m_bCustomFrame = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			sizable = false;
			closeButtonShown = false;
			alwaysVisible = false;
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.StartPosition = FormStartPosition.Manual;

			this.FormClosing += new FormClosingEventHandler(FormToolWindowFrame_FormClosing);
		}

		void FormToolWindowFrame_FormClosing(object sender, FormClosingEventArgs e)
		{
			// While the close button is shown, a user close is cancelled and handed to
			// OnCloseButtonClick instead; other close reasons proceed.
			if (closeButtonShown && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;

				OnCloseButtonClick(new EventArgs());
			}
		}

		/// <summary>
		/// Empty here; overrides decide what a close request does, because FormClosing cancels user
		/// closes while the close button is shown.
		/// </summary>
		protected internal virtual void OnCloseButtonClick(EventArgs e)
		{
		}

		/// <summary>
		/// Indicates whether the close button is visible.
		/// </summary>
		public bool CloseButtonVisible
		{
			get
			{
				return closeButtonShown;
			}
			set
			{
				// Relayout runs only on a change; toggling the button changes GetInfoSize, which
				// moves the content down or up by the caption height.
				if (closeButtonShown != value)
				{
					closeButtonShown = value;
					this.ControlBox = closeButtonShown;

					UpdateContents(this.Width, this.Height, WindowState == FormWindowState.Maximized);
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Force the caption to be visible
		/// </summary>
		public bool ForceShowCaption
		{
			// Setting this does not relayout; the new top strip height takes effect at the next
			// UpdateContents call.
			get { return alwaysVisible; }
			set { alwaysVisible = value; }
		}

		/// <summary>
		/// The width of the window border, in pixels
		/// </summary>
		public int BorderWidth
		{
			get
			{
				// Fixed 3-pixel border on each side; layout and ClientSize drop it to 0 when
				// maximized, while hit testing always uses 3.
				return 3;
			}
		}

		public bool Sizable
		{
			get
			{
				return sizable;
			}
			set
			{
				if (value != sizable)
				{
					sizable = value;

					// This only swaps FormBorderStyle; with the custom frame on, resizing comes
					// from WM_NCHITTEST returning edge codes while sizable is true.
					this.FormBorderStyle = sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedToolWindow;
				}
			}
		}

		protected void InitializeFrame(Control pContent, bool pCustomFrame)
		{
			// Must run before AddHookRecursive, which stores its hooks in this dictionary.
			hooks = new Dictionary<Control, NonClientControlHook>();

			m_bCustomFrame = pCustomFrame;
			content = pContent;
			this.Controls.Add(pContent);
		}

		/// <summary>
		/// Hooks pControl with pMode and each ancestor up to the form with All, so non-client hit
		/// tests over nested controls fall through to the frame. Recursion stops at null, at the
		/// form, or at a control that is already hooked, so a shared parent is hooked only once.
		/// </summary>
		protected void AddHookRecursive(Control pControl, NonClientControlHook.NonClientPassthroughMode pMode)
		{
			if (pControl == null)
			{
				return;
			}
			if (pControl == this)
			{
				return;
			}
			if (hooks.ContainsKey(pControl))
			{
				return;
			}
			NonClientControlHook hook = new NonClientControlHook(this, pControl, pMode);
			hooks.Add(pControl, hook);
			AddHookRecursive(pControl.Parent, NonClientControlHook.NonClientPassthroughMode.All);
		}

		protected void ReplaceContent(Control pContent)
		{
			// The old content is only removed from Controls; this method does not dispose it.
			if (content != null)
			{
				this.Controls.Remove(content);
			}
			content = pContent;
			// No relayout here; the new content gets its bounds at the next UpdateContents call.
			this.Controls.Add(pContent);
		}

		/// <summary>
		/// Hides Form.ClientSize. With the custom frame, the getter reports the content control's
		/// size and the setter sizes the whole window around it, so content must already be set.
		/// </summary>
		public new Size ClientSize
		{
			get
			{
				if (m_bCustomFrame)
				{
					return content.Size;
				}
				else
				{
					return base.ClientSize;
				}
			}
			set
			{
				if (m_bCustomFrame)
				{
					int borders = BorderWidth;
					if (this.WindowState == FormWindowState.Maximized)
					{
						borders = 0;
					}

					int infobar = GetInfoSize(borders);

					// Example, not maximized with the caption shown: width = value.Width + 6 and
					// height = value.Height + 3 + CAPTION_HEIGHT. With no caption the top strip
					// equals the border, so height = value.Height + 6.
					this.Size = new Size(borders * 2 + value.Width, value.Height + borders + infobar);
				}
				else
				{
					base.ClientSize = value;
				}
			}
		}

		/// <summary>
		/// Top strip height: the caption height when the close button or a forced caption is shown,
		/// otherwise the border width the caller passed in.
		/// </summary>
		private int GetInfoSize(int borders)
		{
			if (this.closeButtonShown || this.alwaysVisible)
			{
				return CAPTION_HEIGHT;
			}
			return borders;
		}

		bool IsLoaded = false;

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// In the designer, window styles are left unchanged.
				if (!DesignMode)
				{
					UpdateFrame();
				}
			}
			finally
			{
				// Set in finally so that OnResize and CustomFrame work even if UpdateFrame throws;
				// before this point both skip their layout work.
				IsLoaded = true;
			}

			base.OnLoad(e);
		}

		public bool CustomFrame
		{
			get
			{
				return m_bCustomFrame;
			}
			set
			{
				if (m_bCustomFrame == value)
				{
					return;
				}
				// Only the switch from the standard to the custom frame restores a maximized
				// window before toggling.
				if (!m_bCustomFrame && this.WindowState == FormWindowState.Maximized)
				{
					this.WindowState = FormWindowState.Normal;
				}
				m_bCustomFrame = !m_bCustomFrame;

				// Before load nothing more is needed, because CreateParams sets the style at
				// handle creation and OnLoad calls UpdateFrame.
				if (IsLoaded)
				{
					UpdateFrame();
				}
			}
		}
		/// <summary>
		/// Brings an existing window in line with m_bCustomFrame: first the DWM margins or the
		/// window region, then the caption and thick-frame style bits, then SetWindowPos and a
		/// relayout.
		/// </summary>
		private void UpdateFrame()
		{
			if (m_bCustomFrame)
			{
				if (usingAero)
				{
					// With composition on, a 1-pixel bottom margin extends the DWM frame into the
					// client area; the standard frame resets all margins to 0.
					Dwmapi.MARGINS borderMargin = new Dwmapi.MARGINS();
					borderMargin.cxLeftWidth = 0;
					borderMargin.cxRightWidth = 0;
					borderMargin.cyTopHeight = 0;
					borderMargin.cyBottomHeight = 1;
					Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref borderMargin);
				}
			}
			else
			{
				if (usingAero)
				{
					Dwmapi.MARGINS borderMargin = new Dwmapi.MARGINS();
					borderMargin.cxLeftWidth = 0;
					borderMargin.cxRightWidth = 0;
					borderMargin.cyTopHeight = 0;
					borderMargin.cyBottomHeight = 0;
					Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref borderMargin);
				}
				else if (hasRegion)
				{
					// Without composition, WM_WINDOWPOSCHANGED may have set a region, and it is
					// cleared when returning to the standard frame.
					User32.SetWindowRgn(this.Handle, IntPtr.Zero, User32.IsWindowVisible(this.Handle));
					hasRegion = false;
				}
			}

			int WS_CAPTION = 0x00C00000;
			int WS_THICKFRAME = 0x00040000;
			int GWL_STYLE = unchecked((int)0xFFFFFFF0);
			int currentStyle = ((IntPtr)User32.GetWindowLong(this.Handle, GWL_STYLE)).ToInt32();
			int newStyle = currentStyle;
			if (m_bCustomFrame)
			{
				// Style bits are rewritten only when the caption bit disagrees with the mode;
				// custom mode also adds WS_THICKFRAME, matching CreateParams.
				if ((currentStyle & WS_CAPTION) == WS_CAPTION)
				{
					newStyle &= ~WS_CAPTION;
					newStyle |= WS_THICKFRAME;
				}
			}
			else
			{
				if ((currentStyle & WS_CAPTION) != WS_CAPTION)
				{
					newStyle |= WS_CAPTION;
					// The standard frame keeps WS_THICKFRAME only when the window is sizable.
					if (!sizable)
					{
						newStyle &= ~WS_THICKFRAME;
					}
				}
			}
			if (currentStyle != newStyle)
			{
				User32.SetWindowLong(this.Handle, GWL_STYLE, new IntPtr(newStyle));
			}

			// Called even when the style bits were left unchanged.
			User32.SetWindowPos(this.Handle, IntPtr.Zero, 0, 0, 0, 0, 567);

			UpdateContents(this.Width, this.Height, this.WindowState == FormWindowState.Maximized);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;

				// Applies the same custom-frame style bits as UpdateFrame, so the window is
				// created without a system caption.
				if (m_bCustomFrame)
				{
					cp.Style &= ~0x00C00000; // WS_CAPTION
					cp.Style |= 0x00040000;  // WS_THICKFRAME
				}

				return cp;
			}
		}

		/// <summary>
		/// Lays out for the given outer size by placing the close button in the top strip and
		/// fitting the content inside the border and top strip.
		/// </summary>
		protected virtual void UpdateContents(int pWidth, int pHeight, bool pMaximized)
		{
			if (content == null)
			{
				// There is nothing to lay out until InitializeFrame or ReplaceContent sets
				// content.
				return;
			}

			if (m_bCustomFrame)
			{
				int borders = BorderWidth;
				if (pMaximized)
				{
					borders = 0;
				}

				int infobar = GetInfoSize(borders);

				// A window narrower than the button width plus 14 centers the button. Otherwise
				// the button sits 7 pixels in from the right edge, or flush right when maximized;
				// at width 200 that gives x = 200 - CAPTION_BUTTON_WIDTH - 7.
				if (pWidth < CloseButton.CAPTION_BUTTON_WIDTH + 14)
				{
					closeButton.Location = new Point((pWidth-CloseButton.CAPTION_BUTTON_WIDTH)/2, 0);
				}
				else
				{
					int dx = pMaximized ? 0 : 7;
					closeButton.Location = new Point(pWidth - (CloseButton.CAPTION_BUTTON_WIDTH + dx), 0);
				}

				// Example, 300x200, not maximized, no caption: the border and top strip are both
				// 3, so the content gets (3, 3, 294, 194).
				SetContentBounds(new Rectangle(borders, infobar, pWidth - borders * 2, pHeight - (infobar + borders)));

				closeButton.Visible = closeButtonShown;
			}
			else
			{
				// With the standard frame, the content fills the client area from the origin and
				// the close button is hidden.
				SetContentBounds(new Rectangle(Point.Empty, PreferredContentSize));

				closeButton.Visible = false;
			}
		}

		protected virtual void SetContentBounds(Rectangle pBounds)
		{
			content.Bounds = pBounds;
		}

		protected virtual Size PreferredContentSize
		{
			get
			{
				// In standard mode ClientSize is the base client size; in custom mode it is the
				// content's own size.
				Size size = ClientSize;
				return new Size(size.Width, ClientSize.Height);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Before OnLoad, layout is left to UpdateFrame.
			if (!IsLoaded) { return; }

			// A custom frame without composition is laid out from WM_WINDOWPOSCHANGED using the
			// new window size, so that case is skipped here.
			bool queueUpdate = m_bCustomFrame && !usingAero;

			if (queueUpdate == false)
			{
				UpdateContents(this.Width, this.Height, WindowState == FormWindowState.Maximized);
			}

			if (m_bCustomFrame)
			{
				// Repaints synchronously, because OnPaint draws the border and top strip.
				this.Refresh();
			}
		}

		/// <summary>
		/// BorderColor and FadeColor return the same color here, so OnPaint draws no gradient
		/// unless a subclass overrides one of them.
		/// </summary>
		protected virtual Color BorderColor
		{
			get
			{
				return Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Control;
			}
		}

		protected virtual Color FadeColor
		{
			get
			{
				return Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Control;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color color = BorderColor;

			// Clearing with the border color paints the border, the top strip and everything not
			// covered by the content.
			e.Graphics.Clear(color);

			using Pen pen = new Pen(Color.FromArgb(254, color));
			e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);

			Color fade = FadeColor;
			if (fade != color)
			{
				int borders = BorderWidth;
				if (WindowState == FormWindowState.Maximized)
				{
					borders = 0;
				}
				int infobar = GetInfoSize(borders);

				// The gradient runs top to bottom from FadeColor to BorderColor over the height of
				// the top strip.
				if (infobar > 0)
				{
					using LinearGradientBrush brush3 = new LinearGradientBrush(new Point(0, 0), new Point(0, infobar), fade, color);
					e.Graphics.FillRectangle(brush3, new Rectangle(0, 0, Width, infobar));
				}
			}
		}

		/// <summary>
		/// In custom mode this answers the non-client messages itself (size calculation, hit
		/// testing, activation, erase) and tracks composition and maximize bounds; any message not
		/// returned early goes on to the base.
		/// </summary>
		protected override void RealWndProc(ref Message m)
		{
			if (DesignMode)
			{
				// The designer gets the unmodified base behavior.
				base.RealWndProc(ref m);
				return;
			}

			switch (m.Msg)
			{
				case 12: // WM_SETTEXT
				case 128: // WM_SETICON
					if (m_bCustomFrame)
					{
						base.RealWndProc(ref m);
						return;
					}
					break;
				case 131: // WM_NCCALCSIZE
					// don't pass WM_NCCALCSIZE to base, it will set part of our non-client region as client area
					if (m_bCustomFrame)
					{
						// Returning 0 when wParam is TRUE keeps the proposed window rectangle as
						// the client area, so the system reserves no non-client area and OnPaint
						// draws the frame.
						if ((int)m.WParam == 1)
						{
							if ((int)m.Result == 0)
							{
								m.Result = new System.IntPtr(0);
								return;
							}
						}
					}
					break;
				case 36: //  WM_GETMINMAXINFO
					{
						try
						{
							// Maximize bounds are computed in both frame modes from the primary
							// screen, minus the taskbar edge when the monitor conditions below
							// hold.
							User32.MINMAXINFO mmi = (User32.MINMAXINFO)m.GetLParam(typeof(User32.MINMAXINFO));
							IntPtr hMonitor = User32.MonitorFromWindow(m.HWnd, User32.MONITOR_DEFAULTTONEAREST);

							User32.MONITORINFO monitorWorkingInfo = new User32.MONITORINFO();
							if (User32.GetMonitorInfo(hMonitor, monitorWorkingInfo))
							{
								FormCustomFrame.TaskBarDock dockLoc;
								bool isAutoHide;
								int taskbarWidth;
								IntPtr hTaskBar;
								FormCustomFrame.GetTasbBarRect(hMonitor, monitorWorkingInfo, out dockLoc, out isAutoHide, out taskbarWidth, out hTaskBar);

								int deltaW = 0;
								int deltaH = 0;
								int deltaX = 0;
								int deltaY = 0;

								//------ Code for multi monitor environment
								// get the monitor location of the taskbar
								IntPtr hTaskbarMonitor = User32.MonitorFromWindow(hTaskBar, User32.MONITOR_DEFAULTTONEAREST);

								User32.MONITORINFO taskbarMonitorWorkingInfo = new User32.MONITORINFO();
								if (User32.GetMonitorInfo(hTaskbarMonitor, taskbarMonitorWorkingInfo))
								{
									// Only adjust for taskbar if both monitors are the primary monitor
									// or Windows is version 8 or newer
									if (((monitorWorkingInfo.dwFlags & User32.MONITORINFOF_PRIMARY) == User32.MONITORINFOF_PRIMARY && (taskbarMonitorWorkingInfo.dwFlags & User32.MONITORINFOF_PRIMARY) == User32.MONITORINFOF_PRIMARY) || FormsUtil.IsEightOrNewer)
									{
										// An auto-hidden taskbar gives up only 1 pixel on its edge
										// instead of its full width.
										if (isAutoHide)
										{
											switch (dockLoc)
											{
												case FormCustomFrame.TaskBarDock.Left:
													deltaX = 1;
													deltaW = -1;
													break;
												case FormCustomFrame.TaskBarDock.Right:
													deltaW = -1;
													break;
												case FormCustomFrame.TaskBarDock.Top:
													deltaY = 1;
													deltaH = -1;
													break;
												case FormCustomFrame.TaskBarDock.Bottom:
													deltaH = -1;
													break;
											}
										}
										else
										{
											switch (dockLoc)
											{
												case FormCustomFrame.TaskBarDock.Left:
													deltaX = taskbarWidth;
													deltaW = -taskbarWidth;
													break;
												case FormCustomFrame.TaskBarDock.Right:
													deltaW = -taskbarWidth;
													break;
												case FormCustomFrame.TaskBarDock.Top:
													deltaY = taskbarWidth;
													deltaH = -taskbarWidth;
													break;
												case FormCustomFrame.TaskBarDock.Bottom:
													deltaH = -taskbarWidth;
													break;
											}
										}
									}
								}

								Screen priScreen = Screen.PrimaryScreen;
								Rectangle priBounds = priScreen.Bounds;
								// On Windows 8 or newer the size comes from the window's current
								// screen while the position stays based on the primary screen;
								// earlier versions use the primary screen for both.
								if (FormsUtil.IsEightOrNewer)
								{
									Screen curScreen = Screen.FromHandle(m.HWnd);
									Rectangle curBounds = curScreen.Bounds;

									mmi.ptMaxPosition.x = priBounds.X + deltaX;
									mmi.ptMaxPosition.y = priBounds.Y + deltaY;
									mmi.ptMaxSize.x = curBounds.Width + deltaW;
									mmi.ptMaxSize.y = curBounds.Height + deltaH;
								}
								else
								{
									mmi.ptMaxPosition.x = priBounds.X + deltaX;
									mmi.ptMaxPosition.y = priBounds.Y + deltaY;
									mmi.ptMaxSize.x = priBounds.Width + deltaW;
									mmi.ptMaxSize.y = priBounds.Height + deltaH;
								}
							}

							// The structure is written back even when GetMonitorInfo fails, in
							// which case it is unchanged.
							Marshal.StructureToPtr(mmi, m.LParam, true);
							break;
						}
						catch
						{
							// if we hit an exception trying to calculate for the multi monitors
							// just let it go and end up with a messed up maximized form, but the app doesn't die
							break;
						}
					}
				case 71: // WM_WINDOWPOSCHANGED
					{
						bool maximized = false;
						User32.WINDOWPLACEMENT placement = new User32.WINDOWPLACEMENT();
						if (User32.GetWindowPlacement(m.HWnd, placement))
						{
							// maximized stays false if GetWindowPlacement fails.
							maximized = placement.showCmd == (int)User32.SW.SW_SHOWMAXIMIZED;
						}
						// Without composition, the custom frame is laid out here from the new size
						// and given a rectangular region of that size. hasRegion lets UpdateFrame
						// and WM_DWMCOMPOSITIONCHANGED remove the region later.
						if (m_bCustomFrame && !usingAero)
						{
							User32.WINDOWPOS pos = (User32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(User32.WINDOWPOS));

							UpdateContents(pos.cx, pos.cy, maximized);

							IntPtr hrgn = GDI32.CreateRectRgn(0, 0, pos.cx, pos.cy);
							User32.SetWindowRgn(m.HWnd, hrgn, User32.IsWindowVisible(m.HWnd));
							hasRegion = true;
						}
					}
					break;
				case 134: // WM_NCACTIVATE (NonClient Activate)
					if (m_bCustomFrame)
					{
						// An lParam of -1 keeps default handling from repainting the non-client
						// area when activation changes.
						m.LParam = new IntPtr(-1);
					}
					break;
				case 132: // WM_NCHITTEST (NonClient Hit Test)
					if (m_bCustomFrame)
					{
						// lParam holds screen coordinates as two signed 16-bit values, so points
						// left of or above the primary monitor come out negative.
						int lParam = unchecked((int)m.LParam.ToInt64());
						// Get the point coordinates for the hit test
						short x = (short)(lParam & 0xFFFF);
						short y = (short)((lParam >> 16) & 0xFFFF);

						const int HTCLIENT = 1;
						const int HTCAPTION = 2;
						const int HTLEFT = 10;
						const int HTRIGHT = 11;
						const int HTTOP = 12;
						const int HTTOPLEFT = 13;
						const int HTTOPRIGHT = 14;
						const int HTBOTTOM = 15;
						const int HTBOTTOMLEFT = 16;
						const int HTBOTTOMRIGHT = 17;
						int res = HTCLIENT;

						if (sizable)
						{
							bool top = false, left = false, right = false, bottom = false;

							// Bounds is compared directly with the screen point.
							Rectangle r = this.Bounds;

							int ncLeft = r.Left;
							int ncTop = r.Top;
							int ncRight = r.Right;
							int ncBottom = r.Bottom;

							// With no caption, GetInfoSize returns BorderWidth, so the whole top
							// strip counts as the top edge and no HTCAPTION area exists.
							int ncCaptionHeight = GetInfoSize(BorderWidth);

							if (y >= ncTop && y < (ncTop + ncCaptionHeight))
							{
								if (y < (ncTop + BorderWidth))
								{
									top = true;
								}
								else
								{
									res = HTCAPTION;
								}
							}
							else if ((y < ncBottom) && (y >= ncBottom - BorderWidth))
							{
								bottom = true;
							}

							if ((x >= ncLeft) && (x < (ncLeft + BorderWidth)))
							{
								left = true;
							}
							else if ((x < ncRight) && (x >= (ncRight - BorderWidth)))
							{
								right = true;
							}

							// Example with Bounds at (100,100): point (101,101) lies within 3
							// pixels of both the top and the left, giving HTTOPLEFT. A point below
							// the top 3 pixels but within a shown caption gives HTCAPTION.
							if (top)
							{
								if (left)
								{
									res = HTTOPLEFT;
								}
								else if (right)
								{
									res = HTTOPRIGHT;
								}
								else
								{
									res = HTTOP;
								}
							}
							else if (bottom)
							{
								if (left)
								{
									res = HTBOTTOMLEFT;
								}
								else if (right)
								{
									res = HTBOTTOMRIGHT;
								}
								else
								{
									res = HTBOTTOM;
								}
							}
							else
							{
								if (left)
								{
									res = HTLEFT;
								}
								else if (right)
								{
									res = HTRIGHT;
								}
							}
						}
						else
						{
							// A fixed-size window treats every point as caption, so dragging
							// anywhere on the form surface moves it.
							res = HTCAPTION;
						}

						// Points that are on no edge and not in the caption stay HTCLIENT.
						m.Result = new IntPtr(res);
						return;
					}
					break;
				
				case 174: // WM_NCUAHDRAWCAPTION
				case 175: // WM_NCUAHDRAWFRAME
					if (m_bCustomFrame)
					{
						return;
					}
					break;
				
				case 798: // WM_DWMCOMPOSITIONCHANGED
					// Re-reads the composition state. When it changed in custom mode, a region is
					// dropped as composition comes on, or the margins are reset as it goes off,
					// and UpdateFrame then reapplies the frame.
					bool prev = usingAero;
					Dwmapi.DwmIsCompositionEnabled(ref usingAero);
					if (m_bCustomFrame)
					{
						if (prev != usingAero)
						{
							if (usingAero)
							{
								if (hasRegion)
								{
									User32.SetWindowRgn(this.Handle, IntPtr.Zero, User32.IsWindowVisible(this.Handle));
									hasRegion = false;
								}
							}
							else
							{
								Mirilix.Utilities.Interop.Dwmapi.MARGINS borderMargin = new Mirilix.Utilities.Interop.Dwmapi.MARGINS();
								borderMargin.cxLeftWidth = 0;
								borderMargin.cxRightWidth = 0;
								borderMargin.cyTopHeight = 0;
								borderMargin.cyBottomHeight = 0;
								Mirilix.Utilities.Interop.Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref borderMargin);
							}

							UpdateFrame();
						}
					}
					break;
				case 20://WM_ERASEBKGND
					if (m_bCustomFrame)
					{
						// The erase is reported as done because OnPaint clears the whole surface
						// itself.
						m.Result = new IntPtr(1); //handled
						return;
					}
					break;
			}

			base.RealWndProc(ref m);
		}

		/// <summary>
		/// Use Aero? Is Aero enabled?
		/// </summary>
		private bool usingAero;

		/// <summary>
		/// Whether the custom frame is used
		/// </summary>
		protected bool m_bCustomFrame;

		/// <summary>
		/// The close button drawn in the caption
		/// </summary>
		private CloseButton closeButton;

		/// <summary>
		/// Whether we modified the window region (needed for removing it when not frameless)
		/// </summary>
		private bool hasRegion;

		/// <summary>
		/// Hooks installed on controls that pass non-client messages to the form
		/// </summary>
		private Dictionary<Control, NonClientControlHook> hooks;

		/// <summary>
		/// The content control
		/// </summary>
		private Control content;

		/// <summary>
		/// Whether the window can be resized
		/// </summary>
		private bool sizable;

		/// <summary>
		/// Whether the close button is shown
		/// </summary>
		private bool closeButtonShown;

		/// <summary>
		/// Whether the caption is always shown
		/// </summary>
		private bool alwaysVisible;
	}
}
