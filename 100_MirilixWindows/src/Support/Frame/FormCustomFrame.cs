/*
 * Implements a top-level WinForms form that draws its own window frame: it makes the whole window
 * client area, hit-tests the edges, caption and size grip itself, and paints a thin themed border.
 * InitializeFrame must be called with the menu bar, status strip, tool strip container and
 * content, because the layout pass does nothing while the content is null. OnLoad then sizes the
 * caption and calls UpdateFrame. After m_bLoaded is set, every resize, menu-strip visibility
 * change and exit from view mode re-runs the same layout pass, which places the menu panel,
 * caption buttons, active-user control and content. The form also registers itself as an
 * application message filter for click analytics and pen detection. It supports a full-screen mode
 * that covers the whole monitor and trims the maximized size around the taskbar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.DXInterop;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Utilities;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Support.Frame
{
	/// <summary>
	/// Serves both as the frame window and as an IMessageFilter on the application's message loop,
	/// so PreFilterMessage sees messages pumped by that loop, not only those for this form.
	/// </summary>
	public class FormCustomFrame : FormActivationBase, IMessageFilter
	{
		//TOP_MARGIN is just used to indicate that the top margin is applied to both maximize and non-maximize state
		private const int TOP_MARGIN = 1;

		/// <summary>
		/// Pointer-update message; PreFilterMessage uses it to detect the first pen input.
		/// </summary>
		private const int WM_POINTERUPDATE = 0x0245;
		private const int WM_NCUAHDRAWCAPTION = 0x00AE;
		private const int WM_NCUAHDRAWFRAME = 0x00AF;

		/// <summary>
		/// SHAppBarMessage commands for the taskbar state and position, used by WM_GETMINMAXINFO
		/// and GetTaskbarDockInfo.
		/// </summary>
		private const int ABM_GETSTATE = 4;
		private const int ABM_GETTASKBARPOS = 5;

		/// <summary>
		/// Taskbar edge values found in APPBARDATA.uEdge; TaskBarDock mirrors them, so the two can
		/// be cast into each other.
		/// </summary>
		private const int ABE_LEFT = 0;
		private const int ABE_TOP = 1;
		private const int ABE_RIGHT = 2;
		private const int ABE_BOTTOM = 3;

        /// <summary>
        /// Width of the zone at the caption's left edge that hit-tests as the system menu; shared
        /// by all frames.
        /// </summary>
        private static int ICON_WIDTH;

		/// <summary>
		/// System caption height and resize border, captured at construction; OnPaint uses their
		/// sum as the minimum height of the light caption band.
		/// </summary>
		private int m_iDefaultCaptionHeight;
		private int m_iDefaultTopBorder;

        protected PanelCaption m_oPanelMenuStrip;
		private CaptionButtons m_oButtons;
        protected ActiveUserControl _activeUserControl;
        private StatusStrip m_oStatusStrip;
		private ToolStripContainerFrame m_oToolStripContainer;
		private ToolStripPanel m_oTopToolStripPanel;
		/// <summary>
		/// Bottom of the top tool strip panel in form coordinates, cached so a size change repaints
		/// only when that bottom edge actually moves.
		/// </summary>
		private int m_iCachedTopToolStripPanelBottom;

		protected Control m_oContent;

		/// <summary>
		/// Non-client hooks keyed by control; created in InitializeFrame and used by
		/// AddHookRecursive to hook each control only once.
		/// </summary>
		private Dictionary<Control, NonClientControlHook> m_oHooks;

		/// <summary>
		/// False until OnLoad finishes; while it is false, OnResize skips layout and WM_NCACTIVATE
		/// skips the button repaint.
		/// </summary>
		private bool m_bLoaded;
		private bool m_bFullScreen;

		/// <summary>
		/// Window state and bounds saved on entering full screen and restored on leaving it.
		/// </summary>
		private FormWindowState m_oCachedFullScreenState;
		private Rectangle m_oCachedFullScreenBounds;

		/// <summary>
		/// While true, CreateParams reports a style without caption and sizing frame; it is set
		/// only during SetClientSizeCore and WM_STYLECHANGED handling.
		/// </summary>
		private bool m_bCreateParamsHack;

        public event HandlerBool OnFullScreenChanged;

        /// <summary>
        /// Looked up from the factory on each access rather than stored.
        /// </summary>
        private IAnalytics _analyticsI 
        {
            get
            {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }
        
        public event HandlerBool OnMenuStripVisibleChanged;

		/// <summary>
		/// Fallback caption height until OnLoad replaces it; it drives the caption button height
		/// and the painted caption band.
		/// </summary>
		private int CAPTION_HEIGHT = 20;

		public FormCustomFrame()
		{
			DoubleBuffered = true;

            IsInUserResize = false;

            // Assigning through the property runs UpdateColors, which creates the brushes that
            // OnPaint draws with.
            Theme = BBTheme.Theme;
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;

			// Static, so only the first frame sets the icon width; UpdateFrame may later shrink it
			// for every instance.
			if (ICON_WIDTH == 0)
				ICON_WIDTH = FormsUtil.ScaleUIHiRes(30);

			// Zero size until OnLoad sizes it to the menu bar's preferred size.
			m_oPanelMenuStrip = new PanelCaption();
			m_oPanelMenuStrip.Size = Size.Empty;
			m_oButtons = new CaptionButtons(this);
            _activeUserControl = new ActiveUserControl(this);

			// The three caption controls are added in one suspended layout pass; the content is
			// added later by InitializeFrame.
			this.SuspendLayout();
			this.Controls.Add(m_oPanelMenuStrip);
			this.Controls.Add(m_oButtons);
            this.Controls.Add(_activeUserControl);

			this.ResumeLayout(false);
			this.m_bLoaded = false;

			this.m_iDefaultCaptionHeight = SystemInformation.CaptionHeight;
			this.m_iDefaultTopBorder = SystemInformation.VerticalResizeBorderThickness;

			this.m_bFullScreen = false;

			// Paired with RemoveMessageFilter in OnClosed.
			Application.AddMessageFilter(this);
		}

        /// <summary>
        /// Puts the active-user control flush against the left of the caption buttons, top-aligned
        /// with the menu panel; for example, buttons at x 900 and a control 120 wide give x 780. It
        /// must run after the buttons move, which is why the layout pass calls it after placing
        /// them.
        /// </summary>
        protected void UpdateActiveUserLocation()
        {
            _activeUserControl.Location = new Point(m_oButtons.Left - _activeUserControl.Size.Width, m_oPanelMenuStrip.Top);
            if (_activeUserControl?.IsHandleCreated == true && _activeUserControl.Visible)
            {
                _activeUserControl.Refresh();
            }            
        }

        private void BBTheme_ThemeChanged(object sender, System.EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        private ITheme _theme;

        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // Only a different theme rebuilds the brushes and repaints.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                }                
            }
        }

        private Brush _brushFrameBackground;
        private Brush _brushControlLight;
        private Brush _brushBorder;

        /// <summary>
        /// Old brushes are disposed before new ones are made, so repeated theme changes don't pile
        /// up brushes. The frame background and border share the recessed color; the light band
        /// uses the UI background color.
        /// </summary>
        private void UpdateColors()
        {
            if (m_oPanelMenuStrip != null)
            {
                m_oPanelMenuStrip.BackColor = Theme.RecessedUIColor;
            }

            BackColor = Theme.RecessedUIColor;

            _brushFrameBackground?.Dispose();
            _brushControlLight?.Dispose();
            _brushBorder?.Dispose();
            _brushFrameBackground = new SolidBrush(Theme.RecessedUIColor);
            _brushControlLight = new SolidBrush(_theme.UIBackgroundColor);
            _brushBorder = new SolidBrush(_theme.RecessedUIColor);
            Invalidate();
        }

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Application.RemoveMessageFilter(this);
		}

		/// <summary>
		/// Returns false in every case, so each message continues to its window after inspection;
		/// the filter only observes.
		/// </summary>
		public bool PreFilterMessage(ref Message msg)
		{
            switch (msg.Msg)
            {
                case Win32Msg.WM_LBUTTONDOWN:
                    {
                        if (FeatureFlagsCollection.Current[FeatureFlags.Core.FeatureFlagDefinition.UsageAnalytics])
                        {
                            // Clicks on controls of these types are not tracked; matching is by
                            // full type name.
                            List<string> excludedControls = new List<string> { "Mirilix.Windows.View.DocumentCanvas", 
                                                                               "Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView", 
                                                                               "Mirilix.Windows.Menu.MenuManagerMenuStrip",
                                                                               "Mirilix.Windows.Tabs.DockTabToolChest"};
                            // msg.HWnd is the window receiving the click; FromHandle gives null
                            // when it is not a WinForms control, so such windows are skipped.
                            Control focussedControl = Control.FromHandle(msg.HWnd);
                            if (focussedControl != null && !excludedControls.Contains(focussedControl.GetType().ToString()))
                            {
                                string focussedControlName = String.IsNullOrEmpty(focussedControl.Name) ? "" : focussedControl.Name;

                                // Controls without a name are not tracked.
                                if (!String.IsNullOrEmpty(focussedControlName))
                                {
                                    var category = AnalyticsCategory.UserFocus;
                                    _analyticsI.EventTrack(category, focussedControlName);
                                }
                            }                                                  
                        }                       
                    }
                    break;
                case WM_POINTERUPDATE:
                case 0x2490:
                    {
                        // Once a pen pointer has been seen, the static flag stays set and later
                        // pointer messages are not examined.
                        if (!DocumentCanvas.StylusEventHasOccured)
                        {
                            uint pointerID = User32.GET_POINTERID_WPARAM(msg.WParam, out bool pointerIDisValid);
                            if (pointerIDisValid && User32.GetPointerType(pointerID, out User32.POINTER_INPUT_TYPE pointerType) && pointerType == User32.POINTER_INPUT_TYPE.PT_PEN)
                            {
                                DocumentCanvas.StylusEventHasOccured = true;
                            }
                        }
                    }
                    break;
            }
			
			return false;
		}

		/// <summary>
		/// Must run before the form loads: it supplies the menu bar and content that OnLoad and the
		/// layout pass read, and it creates m_oHooks, which AddHookRecursive needs.
		/// </summary>
		protected void InitializeFrame(Mirilix.Windows.UI.WinForms.Controls.BBMenuStrip pMenuBar,
			StatusStrip pStatusStrip, ToolStripContainerFrame pToolStripContainer, Control pContent)
		{
			m_oHooks = new Dictionary<Control, NonClientControlHook>();

			MenuBar = pMenuBar;
			m_oPanelMenuStrip.Controls.Add(MenuBar);
			m_oStatusStrip = pStatusStrip;

			m_oContent = pContent;

			m_oToolStripContainer = pToolStripContainer;
			if (m_oToolStripContainer != null)
			{
				m_oTopToolStripPanel = m_oToolStripContainer.TopToolStripPanel;
				// Cached here so the SizeChanged handler below can compare against it.
				m_iCachedTopToolStripPanelBottom = m_oToolStripContainer.Top + m_oTopToolStripPanel.Bottom;
				m_oTopToolStripPanel.SizeChanged += delegate
				{
					// Move the menu buttons if the top panel is resized
					int iNewBottom = m_oToolStripContainer.Top + m_oTopToolStripPanel.Bottom;
					if (iNewBottom != m_iCachedTopToolStripPanelBottom)
					{
						Invalidate();
					}
					m_iCachedTopToolStripPanelBottom = iNewBottom;
				};
			}

			Controls.Add(m_oContent);
			// The top tool strip panel passes all non-client handling through; the status strip
			// passes only its grip, though its ancestors still get All.
			AddHookRecursive(m_oTopToolStripPanel, NonClientControlHook.NonClientPassthroughMode.All);
			AddHookRecursive(m_oStatusStrip, NonClientControlHook.NonClientPassthroughMode.Grip);

			UpdateColors();

			// Lays out again on leaving view mode; nothing happens on entering it.
			Revu.Application.ViewModeChanged += delegate
			{
				if(!Revu.Application.IsInViewMode)
				UpdatePanelContentsAndButtons(Width, Height, WindowState == FormWindowState.Maximized);
			};
		}

		public Mirilix.Windows.UI.WinForms.Controls.BBMenuStrip MenuBar
		{
			get;
			private set;
		}

		/// <summary>
		/// Hooks pControl, then walks up its parents, hooking each with mode All, until it reaches
		/// the form, a null parent or a control already hooked. Because the walk stops at an
		/// existing hook, a shared ancestor keeps the mode it was first hooked with; a parent
		/// shared by the tool strip panel and the status strip is hooked once, during the tool
		/// strip call.
		/// </summary>
		private void AddHookRecursive(Control pControl, NonClientControlHook.NonClientPassthroughMode pMode)
		{
			if (pControl == null)
			{
				return;
			}
			if (pControl == this)
			{
				return;
			}
			if (m_oHooks.ContainsKey(pControl))
			{
				return;
			}

			NonClientControlHook oHook = new NonClientControlHook(pControl, pMode);
			m_oHooks.Add(pControl, oHook);

			AddHookRecursive(pControl.Parent, NonClientControlHook.NonClientPassthroughMode.All);
		}

		/// <summary>
		/// Sets CAPTION_HEIGHT to the greatest of button, icon and menu height, each plus the top
		/// margin; with an icon of 20, a menu of 24 and a smaller button default, that is max(21,
		/// 25) = 25. m_bLoaded is set in finally, so later resizes lay out even if this setup
		/// throws; in design mode the setup is skipped but the flag is still set.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				if (!this.DesignMode)
				{
					this.m_oPanelMenuStrip.Size = this.MenuBar.PreferredSize;

					// CAPTION_HEIGHT is used as a default caption height in cases where the captioned buttons
					// need to be drawn outside of the regular frame. It is the greater of
					// icon height (plus top margin), menu bar height (plus top margin), and button height
					int iCALCULATED_CAPTION_HEIGHT_BY_ICON = TOP_MARGIN + ICON_HEIGHT;
					int iCALCULATED_CAPTION_HEIGHT_BY_MENU = this.m_oPanelMenuStrip.Height + TOP_MARGIN;
					CAPTION_HEIGHT = Math.Max(CaptionButtons.BUTTON_AREA_HEIGHT_DEFAULT + TOP_MARGIN,
						Math.Max(iCALCULATED_CAPTION_HEIGHT_BY_ICON, iCALCULATED_CAPTION_HEIGHT_BY_MENU));

					// The active-user control matches the menu height plus the top margin.
					_activeUserControl.Height = iCALCULATED_CAPTION_HEIGHT_BY_MENU;
                    UpdateActiveUserLocation();                    

					UpdateFrame();
				}
			}
			finally
			{
				m_bLoaded = true;
            }
            base.OnLoad(e);
		}

		public bool IsActivated { get; private set; }
		private DateTime m_oLastActiveTime = DateTime.MinValue;

		/// <summary>
		/// True while activated and for 2000 ms after the last change in activation, so code
		/// running just after the window loses activation still treats it as active.
		/// </summary>
		public bool RecentlyActive { get
			{
				if (IsActivated)
				{
                    return true;
				}
				return (DateTime.Now - m_oLastActiveTime).TotalMilliseconds < 2000L;
			} }

		/// <summary>
		/// Records the time of every change, which RecentlyActive measures from, and mirrors the
		/// state into the menu bar's active look.
		/// </summary>
		private void SetActivated(bool pActivated)
		{
			if (IsActivated != pActivated)
			{
				m_oLastActiveTime = DateTime.Now;
				IsActivated = pActivated;
				MenuBar.IsActive = pActivated;
				MenuBar.Invalidate();
			}
		}

		public bool MenuStripVisible
		{
			get
			{
                return m_oPanelMenuStrip.Visible; 
			}
			set
			{
				//Strictly for the RevuControl instance but used to control whether the entire menu strip
				//panel is hidden. This will be checked/called when a new document is opened.
				if (m_oPanelMenuStrip.Visible != value)
				{
					m_oPanelMenuStrip.Visible = value;
					UpdatePanelContentsAndButtons(Width, Height, WindowState == FormWindowState.Maximized);
					Invalidate();
					if (OnMenuStripVisibleChanged != null)
					{
						OnMenuStripVisibleChanged(value);
					}
				}
			}
		}

		/// <summary>
		/// Entering saves the state and bounds, maximizes, then stretches the window over the whole
		/// monitor rectangle, taskbar area included. Leaving restores the sizable border, state and
		/// bounds. If monitor info can't be read on entering, nothing changes and the event is not
		/// raised.
		/// </summary>
		public bool FullScreen
		{
			get
			{
				return m_bFullScreen;
			}

			set
			{
				if (m_bFullScreen != value)
				{
					if (value)
					{
						// Entering true fullscreen
						IntPtr hMon = User32.MonitorFromWindow(this.Handle, User32.MONITOR_DEFAULTTONEAREST);
						User32.MONITORINFO mi = new User32.MONITORINFO();
						bool bMonitorSuccess = User32.GetMonitorInfo(hMon, mi);

						if (bMonitorSuccess)
						{
							m_bFullScreen = true;

							// Captured before WindowState changes, so leaving full screen can
							// restore them.
							m_oCachedFullScreenState = WindowState;
							m_oCachedFullScreenBounds = Bounds;

							WindowState = FormWindowState.Maximized;

							User32.RECT rcDest = mi.rcMonitor;
							User32.SetWindowPos(Handle, IntPtr.Zero,
								rcDest.left, rcDest.top, rcDest.right - rcDest.left, rcDest.bottom - rcDest.top,
								User32.SWP_SHOWWINDOW);
						}
					}
					else
					{
						// Leaving true fullscreen
						m_bFullScreen = false;

						if (FormBorderStyle != FormBorderStyle.Sizable)
						{
							FormBorderStyle = FormBorderStyle.Sizable;
						}

						WindowState = m_oCachedFullScreenState;
						Bounds = m_oCachedFullScreenBounds;

						// A window that was maximized is then placed on the monitor's work area,
						// which, unlike rcMonitor, excludes the taskbar.
						if (m_oCachedFullScreenState == FormWindowState.Maximized)
						{
							IntPtr hMon = User32.MonitorFromWindow(Handle, User32.MONITOR_DEFAULTTONEAREST);
							User32.MONITORINFO mi = new User32.MONITORINFO();
							bool bMonitorSuccess = User32.GetMonitorInfo(hMon, mi);

							if (bMonitorSuccess)
							{
								User32.RECT rcDest = mi.rcWork;
								User32.SetWindowPos(Handle, IntPtr.Zero,
									rcDest.left, rcDest.top, rcDest.right - rcDest.left, rcDest.bottom - rcDest.top,
									User32.SWP_SHOWWINDOW);
							}
						}
					}
					// Raised only when the flag ended up equal to the requested value.
					if (this.OnFullScreenChanged != null && m_bFullScreen == value)
					{
						this.OnFullScreenChanged(value);
					}
				}
			}
		}

		/// <summary>
		/// Values match the ABE_ constants, so uEdge casts to this enum directly.
		/// </summary>
		internal enum TaskBarDock
		{
			Left = 0,
			Top = 1,
			Right = 2,
			Bottom = 3
		}

		/// <summary>
		/// Marks the frame active and shrinks the shared icon size to fit the menu panel, then runs
		/// the layout pass. With a 20-pixel panel and a buffer of 2 the room is 16: an icon 20 high
		/// becomes 16, and its width scales by 0.8, from 30 to 24. Both fields are static, so the
		/// shrink applies to every frame.
		/// </summary>
		private void UpdateFrame()
		{
			SetActivated(true);

			//shrink icons down to fit in the panel if the heights are wrong
            int iHeightDelta = m_oPanelMenuStrip.Height - (ICON_BUFFER * 2);
			if (ICON_HEIGHT > iHeightDelta)
			{
				float fRatio = (float)iHeightDelta / (float)ICON_HEIGHT;
				ICON_HEIGHT = iHeightDelta;
				ICON_WIDTH = (int)Math.Round((fRatio * ICON_WIDTH));
			}
            

			if (this.WindowState == FormWindowState.Maximized)
			{
				m_oPanelMenuStrip.Location = new Point(0, 0);
			}
			else
			{
				m_oPanelMenuStrip.Location = new Point(3, 3);
			}
			UpdatePanelContentsAndButtons(Width, Height, WindowState == FormWindowState.Maximized);
		}

		/// <summary>
		/// CS_HREDRAW and CS_VREDRAW make the whole window repaint when either dimension changes;
		/// the class style is replaced outright.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
                if (m_bCreateParamsHack)
                {
					cp.Style &= ~(User32.WS_CAPTION |
                        User32.WS_THICKFRAME);

				}
				cp.ClassStyle = User32.CS_VREDRAW | User32.CS_HREDRAW;
				return cp;
			}
		}

		/// <summary>
		/// The WinForms conversion from client size to window size reads CreateParams, so dropping
		/// caption and thick frame here keeps the window from being grown by a standard frame that
		/// this form doesn't draw.
		/// </summary>
		protected override void SetClientSizeCore(int x, int y)
		{
			m_bCreateParamsHack = true;
			base.SetClientSizeCore(x, y);
			m_bCreateParamsHack = false;
		}

		/// <summary>
		/// Half of how far a maximized window extends past the primary monitor; a maximized width
		/// of 1936 on a 1920 monitor gives 8. Falls back to the height difference when the width
		/// shows none; only the primary monitor is measured.
		/// </summary>
		public int GetMaximizeOverhang()
		{
			int nOverhangX = SystemInformation.PrimaryMonitorMaximizedWindowSize.Width - SystemInformation.PrimaryMonitorSize.Width;
			int nOverhangY = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - SystemInformation.PrimaryMonitorSize.Height;

			if (nOverhangX > 0)
			{
				return nOverhangX / 2;
			}

			return nOverhangY / 2;
		}
        
		/// <summary>
		/// Lays out the frame for the given size: the menu panel at (MARGIN, MARGIN), the content
		/// below it filling the rest inside the margin, the caption buttons at the right, the
		/// active-user control beside them, and the menu panel narrowed to end at the buttons.
		/// MARGIN is 3 normally and the maximize overhang when maximized.
		/// </summary>
		private void UpdatePanelContentsAndButtons(int pWidth, int pHeight, bool pMaximized)
		{
			if (this.m_oContent == null)
			{
				return;
			}

			bool bPanelMenuStripVisible = MenuStripVisible;

			int MARGIN = 3;

			if (pMaximized)
			{
				MARGIN = this.GetMaximizeOverhang();
				this.m_oPanelMenuStrip.Location = new Point(MARGIN, MARGIN);
            }
			else
			{
				m_oPanelMenuStrip.Location = new Point(MARGIN, MARGIN);
			}
			
			// Example: a panel at y 3 with height 24 gives 27, so the content of an 800-high
			// window starts at y 27 and is 800 - (27 + 3) = 770 high.
			int iPanelBottom = bPanelMenuStripVisible ? m_oPanelMenuStrip.Bottom : MARGIN;

			this.m_oContent.Bounds = new Rectangle(MARGIN, iPanelBottom, pWidth - (MARGIN * 2), pHeight - (iPanelBottom + MARGIN));
			
			// Maximized windows keep the buttons MARGIN from the right edge; normal windows use
			// the buttons' own offset and sit flush with the top.
			int iRightOffset = pMaximized ? MARGIN : CaptionButtons.BUTTON_AREA_RIGHT_OFFSET;

            this.m_oButtons.Location = new Point(pWidth - (CaptionButtons.BUTTON_AREA_WIDTH + iRightOffset), pMaximized ? MARGIN : 0);
            // With CAPTION_HEIGHT 25 this gives 27 for a normal window and 24 when maximized, then
            // it is capped at the menu panel's height while the panel shows.
            m_oButtons.Height = CAPTION_HEIGHT + ((pMaximized ? 0 : 3) - 1);
              
            if (m_oPanelMenuStrip != null & bPanelMenuStripVisible)
            {
                m_oButtons.Height = Math.Min(m_oButtons.Height, m_oPanelMenuStrip.Height);
            }

            UpdateActiveUserLocation();

            int iNewWidth = this.MenuBar.PreferredSize.Width;
			int iMenuLeft = m_oPanelMenuStrip.Location.X;
			
			// Example: a menu at x 3 with preferred width 1000 and buttons at x 900 gives 1000 -
			// (1003 - 900) = 897, so the panel ends exactly at the buttons; a negative result
			// clamps to 0.
			if (this.m_oButtons.Left < iMenuLeft + iNewWidth)
			{
				iNewWidth -= ((iMenuLeft + iNewWidth) - m_oButtons.Left);
				if (iNewWidth < 0)
				{
					iNewWidth = 0;
				}
			}

			if (m_oPanelMenuStrip.Width != iNewWidth)
			{
				m_oPanelMenuStrip.Width = iNewWidth;
			}
			// The caption buttons are shown and hidden together with the menu panel.
			m_oButtons.Visible = bPanelMenuStripVisible;
		}

        protected bool IsInUserResize { get; set; }
        /// <summary>
        /// Notifies the workspace container when an interactive resize starts and when it ends.
        /// </summary>
        protected override void OnResizeBegin(EventArgs e)
        {
            Revu.Application.MainWorkspaceContainerControl.OnBeginUserResize();
        }
        protected override void OnResizeEnd(EventArgs e)
        {
            Revu.Application.MainWorkspaceContainerControl.OnEndUserResize();
        }

        /// <summary>
        /// Layout is suspended and drawing frozen around the relayout, so the window repaints once
        /// at the end; skipped until OnLoad has run.
        /// </summary>
        protected override void OnResize(EventArgs e)
		{
			if (!m_bLoaded)
			{
				return;
			}
            this.SuspendLayout();
            User32.SuspendDrawing(this);

            UpdatePanelContentsAndButtons(Width, Height, WindowState == FormWindowState.Maximized);
            base.OnResize(e);
            this.ResumeLayout();
			User32.ResumeDrawing(this);
		}

		/// <summary>
		/// Paints the caption band behind the menu panel and, for a normal window, a 3-pixel border
		/// on all four sides, the same width the hit test treats as resize edges and the layout
		/// keeps as margin.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			bool bMaximized = WindowState == FormWindowState.Maximized;
			
			int MARGIN = GetMaximizeOverhang();

            int LEFT_MARGIN = bMaximized ? MARGIN : 3;
			bool bPanelMenuStripVisible = MenuStripVisible;

            // Height of the light band: the caption height when the menu shows, otherwise just the
            // top margin.
            int iFeatherY = bPanelMenuStripVisible ? CAPTION_HEIGHT : LEFT_MARGIN;

            // do not use active brush. Bug 23573- Resize drawing bugs UI is refreshed
            if (m_oTopToolStripPanel != null)
			{
                int LEFT_MARGIN_TOOLSTRIP = bMaximized ? LEFT_MARGIN : 2;

				// En route to single tab mode, we want the recessed color to stop at the menu bar
				e.Graphics.FillRectangle(this._brushFrameBackground,
                    0, LEFT_MARGIN_TOOLSTRIP, Width + TOP_MARGIN, m_oPanelMenuStrip.Height + TOP_MARGIN);
			}
			else if (bPanelMenuStripVisible)
			{
				// At least as tall as a system caption plus top border, so the band still covers
				// that area when CAPTION_HEIGHT is smaller.
				e.Graphics.FillRectangle(_brushControlLight, 0, 0, Width, Math.Max(iFeatherY, m_iDefaultCaptionHeight + m_iDefaultTopBorder));
            }
            else if (iFeatherY > 0) 
            {
                e.Graphics.FillRectangle(_brushControlLight, 0, 0, Width, iFeatherY);                
            }
            
            if (!bMaximized)
            {
                e.Graphics.FillRectangle(_brushBorder, 0, 0, 3, Height - 1);
                e.Graphics.FillRectangle(_brushBorder, 0, 0, Width - 1, 3); // changed for bug 22847: Faint gray edge along the top of an unmaximised document window

                e.Graphics.FillRectangle(_brushBorder, Width - 3, 0, 3, Height - 1);
                e.Graphics.FillRectangle(_brushBorder, 0, Height - 3, Width - 1, 3);
            }

			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		}

		/// <summary>
		/// Shared icon size, scaled by FormsUtil.ScaleUIHiRes; UpdateFrame may shrink it together
		/// with ICON_WIDTH.
		/// </summary>
		private static int ICON_HEIGHT = FormsUtil.ScaleUIHiRes(20);
		private static int ICON_BUFFER = FormsUtil.ScaleUIHiRes(2);

		/// <summary>
		/// Replaces standard non-client handling: a case that returns keeps the message from the
		/// base procedure. An exception from any case is reported with the message number and not
		/// rethrown.
		/// </summary>
		protected override void RealWndProc(ref Message m)
		{
			try
			{
				if (this.DesignMode)
				{
					base.RealWndProc(ref m);
					return;
				}
				switch (m.Msg)
				{
					//
					// The system draws the default caption and frame on these undocumented messages;
					// they are swallowed so the custom frame is not painted over.
					//
					case WM_NCUAHDRAWCAPTION:
					case WM_NCUAHDRAWFRAME:
						return;

					//
					// The following messages require that the non-client border extends an extra pixel away
					// from the edge of the window. Without this, frames in Windows 10 are 7 pixels wide and
					// have a frame that doesn't fit the rest of the UI.
					//
					case User32.WM_NCCALCSIZE:
						// With a nonzero wParam, returning without the base leaves rgrc0 as the
						// whole window, one pixel taller, so the entire window becomes client area
						// that this form paints. With a zero wParam the result is 0 and the
						// rectangle is likewise left as the window rectangle.
						if (m.WParam.ToInt32() != 0)
						{
							User32.NCCALCSIZE_PARAMS ar = (User32.NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(User32.NCCALCSIZE_PARAMS));
							ar.rgrc0.bottom++;
							Marshal.StructureToPtr(ar, m.LParam, false);
						}
						else
						{
							m.Result = IntPtr.Zero;
						}
						return;

					case User32.WM_NCHITTEST:
						// The screen point is packed as two signed 16-bit words; casting to short
						// keeps negative coordinates on monitors left of or above the primary, so
						// a high word of 0xFFF6 gives y = -10.
						int iLongCoords = unchecked((int)m.LParam.ToInt64());
						int iXPos = (short)(iLongCoords & 0xFFFF);
						int iYPos = (short)(((iLongCoords >> 16) & 0xFFFF));

                            bool bInResizeTop = false;
						    bool bInResizeLeft = false;
						    bool bInResizeRight = false; 
						    bool bInResizeBot = false;

						    int iCurHT = User32.HTCLIENT; // Default to client

						    // Check if over the toolstrip
						    ToolStripPanel oToolStripPanel = m_oTopToolStripPanel;
						    if (oToolStripPanel != null)
						    {
							    if (oToolStripPanel.RectangleToScreen(oToolStripPanel.Bounds)
								    .Contains(iXPos, iYPos))
							    {
								    // The tool strip area drags the window like a caption.
								    iCurHT = User32.HTCAPTION;
							    }
						    }

						    // Check if over the status bar
						    StatusStrip oStatusStrip = m_oStatusStrip;
						    if (oStatusStrip != null)
						    {
							    Rectangle rcWinRectScreen = oStatusStrip.RectangleToScreen(oStatusStrip.ClientRectangle);
							    // A 16-pixel square at the status strip's bottom-right corner acts
							    // as the size grip.
							    int iGripWidth = 16;
							    if (iXPos > (rcWinRectScreen.Right - iGripWidth) && iXPos <= rcWinRectScreen.Right &&
								    iYPos > (rcWinRectScreen.Bottom - iGripWidth) && iYPos <= rcWinRectScreen.Bottom)
							    {
								    iCurHT = User32.HTBOTTOMRIGHT;
							    }
						    }

						    Rectangle oWindowRect = Bounds;

						    bool oMenuStripVisible = MenuStripVisible;

						    // The caption band runs from the window top to the menu panel's
						    // bottom, or only 3 pixels when the menu is hidden.
						    int iCaptionHeight = oMenuStripVisible ? m_oPanelMenuStrip.Bottom : 3;

						    // Check if over the non-client caption area
						    if (iYPos >= oWindowRect.Top && iYPos < (oWindowRect.Top + iCaptionHeight))
						    {
							    bool bMaximized = WindowState == FormWindowState.Maximized;
							    int iRightOffset = bMaximized ? 0 : CaptionButtons.BUTTON_AREA_RIGHT_OFFSET;
							    // With the menu hidden, only the top 3 pixels resize; the rest of
							    // the band keeps the earlier result.
							    if (!oMenuStripVisible)
							    {
								    if (iYPos < (oWindowRect.Top + 3))
								    {
									    bInResizeTop = true;
								    }
							    }
							    else if (iXPos < (oWindowRect.Right - (CaptionButtons.BUTTON_AREA_WIDTH + iRightOffset)) ||
								    iXPos > (oWindowRect.Right - iRightOffset))
							    {
								    // Points over the caption buttons skip this branch and stay
								    // client, so the buttons get the mouse. Elsewhere the top 3
								    // pixels resize (none when maximized), the icon zone at the
								    // left opens the system menu, and the rest drags as caption.
								    int iResizeBorderSize = bMaximized ? 0 : 3;
								    if (iYPos < (oWindowRect.Top + iResizeBorderSize))
								    {
									    bInResizeTop = true;
								    }
								    else if (iXPos < (oWindowRect.Left + iResizeBorderSize + ICON_WIDTH + (ICON_BUFFER * 2)))
								    {
									    iCurHT = User32.HTSYSMENU;
								    }
								    else
								    {
									    iCurHT = User32.HTCAPTION;
                            }

							    }
						    }
						    else if (iYPos < oWindowRect.Bottom && iYPos >= (oWindowRect.Bottom - 3))
						    {
							    bInResizeBot = true;
                            }

						    // The left and right 3-pixel edges are checked at every height, so
						    // they combine with top or bottom into the corner codes below.
						    if (iXPos >= oWindowRect.Left && iXPos < (oWindowRect.Left + 3))
						    {
							    bInResizeLeft = true;
						    }
						    else if (iXPos < oWindowRect.Right && iXPos >= (oWindowRect.Right - 3))
						    {
							    bInResizeRight = true;
                            }

						    // Check resize borders
						    if (bInResizeTop)
						    {
							    if (bInResizeLeft)
							    {
								    iCurHT = User32.HTTOPLEFT;
							    }
							    else if (bInResizeRight)
							    {
								    iCurHT = User32.HTTOPRIGHT;
							    }
							    else
							    {
								    iCurHT = User32.HTTOP;
							    }
						    }
						    else if (bInResizeBot)
						    {
							    if (bInResizeLeft)
							    {
								    iCurHT = User32.HTBOTTOMLEFT;
							    }
							    else if (bInResizeRight)
							    {
								    iCurHT = User32.HTBOTTOMRIGHT;
							    }
							    else
							    {
								    iCurHT = User32.HTBOTTOM;
							    }
						    }
						    else if (bInResizeLeft)
						    {
							    iCurHT = User32.HTLEFT;
						    }
						    else if (bInResizeRight)
						    {
							    iCurHT = User32.HTRIGHT;
						    }

						    // Any result other than client calls Clear on the caption buttons.
						    if (iCurHT != User32.HTCLIENT)
						    {
							    m_oButtons.Clear();
						    }
						    m.Result = new IntPtr(iCurHT);
					    return;

                    case User32.WM_NCACTIVATE:
                        // Passing -1 as lParam tells the default procedure not to repaint the
                        // non-client area for the state change, so only the custom frame shows
                        // activation; the message then continues to the base.
                        bool isActive = (m.WParam.ToInt32() != 0);
                        SetActivated(isActive);
                        m.LParam = new IntPtr(-1);
                        if (m_bLoaded)
                        {
                            m_oButtons.Invalidate();
                        }
                        break;

                    case User32.WM_INITMENUPOPUP:
                        if (m_bFullScreen)
                        {
                            // Disable the restore option in the icon when in true fullscreen mode
                            User32.EnableMenuItem(User32.GetSystemMenu(this.Handle, false), User32.SC_RESTORE, User32.MF_GRAYED);
                        }

                        break;

                    case User32.WM_GETMINMAXINFO:
                        // Modify the max window size if the taskbar is 'docked' on the same monitor as the window.
                        var minMax = (User32.MINMAXINFO)m.GetLParam(typeof(User32.MINMAXINFO));
                        IntPtr hOurMonitor = User32.MonitorFromWindow(m.HWnd, User32.MONITOR_DEFAULTTONEAREST);
                        // Only the taskbar found by FindWindow for the main taskbar class is
                        // considered. It must share the window's nearest monitor, and ABM_GETSTATE
                        // must return a nonzero state.
                        if (hOurMonitor != IntPtr.Zero)
                        {
                            IntPtr hTaskBar = User32.FindWindow("Shell_TrayWnd", null);
                            if (hTaskBar != IntPtr.Zero)
                            {
                                IntPtr hTaskbarMonitor = User32.MonitorFromWindow(hTaskBar, User32.MONITOR_DEFAULTTONEAREST);
                                if (hTaskbarMonitor == hOurMonitor)
                                {
                                    Shell32.APPBARDATA tb = new Shell32.APPBARDATA();
                                    tb.hWnd = hTaskBar;
                                    tb.cbSize = Marshal.SizeOf(tb);
                                    IntPtr pResult = Shell32.SHAppBarMessage(ABM_GETSTATE, ref tb);
                                    if (pResult != IntPtr.Zero)
                                    {
                                        Shell32.SHAppBarMessage(ABM_GETTASKBARPOS, ref tb);

                                        User32.MONITORINFO oMI = new User32.MONITORINFO();
                                        User32.GetMonitorInfo(hTaskbarMonitor, oMI);

                                        switch (tb.uEdge)
                                        {
                                            // Left or top: the maximized window starts one pixel
                                            // in and is one pixel smaller on that axis.
                                            case ABE_LEFT:
                                                minMax.ptMaxPosition.x = 1;
                                                minMax.ptMaxSize.x--;
                                                break;
                                                
                                            case ABE_RIGHT:
                                                // Right or bottom: the size loses twice the maximize
                                                // offset plus one; a position of -8 and a size of
                                                // 1936 give 1936 - 16 - 1 = 1919.
                                                minMax.ptMaxSize.x = minMax.ptMaxSize.x - Math.Abs(minMax.ptMaxPosition.x * 2) - 1;
                                                break;
                                            case ABE_TOP:
                                                minMax.ptMaxPosition.y = 1;
                                                minMax.ptMaxSize.y--;
                                                break;
                                            case ABE_BOTTOM:
                                                minMax.ptMaxSize.y = minMax.ptMaxSize.y - Math.Abs(minMax.ptMaxPosition.y * 2) - 1;
                                                break;
                                        }

                                        // The edited structure is written back, so the system uses
                                        // the new limits.
                                        Marshal.StructureToPtr(minMax, m.LParam, true);
                                    }
                                }
                            }
                        }
                        break;
                    case User32.WM_NCRBUTTONUP:
						// A right click on the caption area takes one of two paths. Over the top
						// tool strip panel it forwards a right mouse-down to the tool strip
						// container, at container coordinates. Elsewhere it shows the system menu.
						// Both paths skip the base procedure.
						if (m.WParam.ToInt32() == User32.HTCAPTION)
						{
							iLongCoords = unchecked((int)m.LParam.ToInt64());
							iXPos = (short)(iLongCoords & 0xFFFF);
							iYPos = (short)(((iLongCoords >> 16) & 0xFFFF));
							if (this.m_oTopToolStripPanel != null)
							{
								if (this.m_oTopToolStripPanel.RectangleToScreen(m_oTopToolStripPanel.Bounds)
									.Contains(iXPos, iYPos))
								{
									Point p = this.m_oToolStripContainer.PointToClient(new Point(iXPos, iYPos));
									this.m_oToolStripContainer.FireMouseDown(new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0));
									return;
								}
							}
							ShowCaptionMenu(m.HWnd, iXPos, iYPos);
							return;
						}
						break;

					case User32.WM_STYLECHANGED:
						// Applies the same style masking as SetClientSizeCore while the base
						// handles the style change.
						m_bCreateParamsHack = true;
						base.RealWndProc(ref m);
						m_bCreateParamsHack = false;
						return;
				}

				base.RealWndProc(ref m);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e, "FormCustomFrame.RealWndProc: message = " + m.Msg);
			}
		}

		/// <summary>
		/// TPM_RETURNCMD makes the menu return the chosen command instead of sending it; the
		/// command is then posted as WM_SYSCOMMAND so the window carries it out. A result of 0
		/// means the menu was dismissed.
		/// </summary>
		private void ShowCaptionMenu(IntPtr pHwnd, int pX, int pY)
		{
			uint cmd = User32.TrackPopupMenuEx(User32.GetSystemMenu(pHwnd, false), User32.TPM_RETURNCMD,
				pX, pY, pHwnd, IntPtr.Zero);
			if (cmd != 0)
			{
				User32.PostMessageW(pHwnd, User32.WM_SYSCOMMAND, new IntPtr(cmd), IntPtr.Zero);
			}
		}

		/// <summary>
		/// Finds the taskbar window on pMonitor and reports its edge, thickness, auto-hide state
		/// and handle.
		/// </summary>
		internal static void GetTaskbarDockInfo(IntPtr pMonitor, User32.MONITORINFO pMonInfo, out TaskBarDock pDock, out bool pAutoHide, out int pSize, out IntPtr pHwnd)
		{
			Shell32.APPBARDATA taskbarinfo = new Shell32.APPBARDATA();
			IntPtr trayHwnd = IntPtr.Zero;
			bool fallbackToWindowRect = false;
			// Stops enumeration at the first primary or secondary taskbar whose nearest monitor is
			// pMonitor; if none matches, trayHwnd stays zero.
			User32.EnumWindowsProc oDelegate = (IntPtr hWnd, ref IntPtr lParamEnum) =>
			{
				StringBuilder strClassName = new StringBuilder(255);
				User32.GetClassName(hWnd, strClassName, 255);
				string szTrayClass = strClassName.ToString();
				if (szTrayClass == "Shell_TrayWnd" || szTrayClass == "Shell_SecondaryTrayWnd")
				{
					if (User32.MonitorFromWindow(hWnd, User32.MONITOR_DEFAULTTONEAREST) == pMonitor)
					{
						trayHwnd = hWnd;
						fallbackToWindowRect = szTrayClass == "Shell_SecondaryTrayWnd";
						return false;
					}
				}
				return true;
			};
			IntPtr lParam = IntPtr.Zero;
			User32.EnumWindows(oDelegate, ref lParam);
			taskbarinfo.hWnd = trayHwnd;
			taskbarinfo.cbSize = Marshal.SizeOf(taskbarinfo);
			pHwnd = taskbarinfo.hWnd;
			Shell32.SHAppBarMessage(ABM_GETTASKBARPOS, ref taskbarinfo);

			// Secondary taskbars get their edge from the window rectangle. Spanning the full
			// monitor height means left or right, depending on whether the left edges match;
			// otherwise top if the tops match, else bottom. On a 1920x1080 monitor, a rectangle
			// from 1872 to 1920 by 0 to 1080 is Right with size 48.
			if (fallbackToWindowRect)
			{
				User32.GetWindowRect(pHwnd, ref taskbarinfo.rc);
				if (taskbarinfo.rc.top == pMonInfo.rcMonitor.top && taskbarinfo.rc.bottom == pMonInfo.rcMonitor.bottom)
				{
					if (taskbarinfo.rc.left == pMonInfo.rcMonitor.left)
					{
						taskbarinfo.uEdge = (uint)TaskBarDock.Left;
					}
					else taskbarinfo.uEdge = (uint)TaskBarDock.Right;
				}
				else if (taskbarinfo.rc.top == pMonInfo.rcMonitor.top)
				{
					taskbarinfo.uEdge = (uint)TaskBarDock.Top;
				}
				else taskbarinfo.uEdge = (uint)TaskBarDock.Bottom;
			}

			// Thickness is the width for side docks and the height for top or bottom; any other
			// edge value counts as Bottom.
			switch (taskbarinfo.uEdge)
			{
				case (uint)TaskBarDock.Left:
					pDock = TaskBarDock.Left;
					pSize = taskbarinfo.rc.Width;
					break;

				case (uint)TaskBarDock.Top:
					pDock = TaskBarDock.Top;
					pSize = taskbarinfo.rc.Height;
					break;

				case (uint)TaskBarDock.Right:
					pDock = TaskBarDock.Right;
					pSize = taskbarinfo.rc.Width;
					break;

				case (uint)TaskBarDock.Bottom:
				default:
					pDock = TaskBarDock.Bottom;
					pSize = taskbarinfo.rc.Height;
					break;
			}

			IntPtr lvReturn = Shell32.SHAppBarMessage(ABM_GETSTATE, ref taskbarinfo);
			int iReturn = lvReturn.ToInt32();
			// Only state results 1 and 3 count as auto-hide; 0, 2 and any other value give false.
			if (iReturn == 1 || iReturn == 3)
			{
				pAutoHide = true;
			}
			else
			{
				pAutoHide = false;
			}
		}

		/// <summary>
		/// Host panel for the menu strip; it offers each message to TopBorderWndProc first and
		/// falls back to the Panel procedure only when that returns false.
		/// </summary>
		protected class PanelCaption : Panel
		{
			protected override void WndProc(ref Message m)
			{
				if (!TopBorderWndProc(this, ref m))
				{
					base.WndProc(ref m);
				}
			}
		}
	}
}
