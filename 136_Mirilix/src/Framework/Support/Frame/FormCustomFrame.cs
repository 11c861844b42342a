/*
 * Draws and drives a main window whose title bar and borders are painted by the form itself, with
 * a menu panel, caption buttons and a logo laid into the top band; when CustomFrame is off it
 * falls back to the standard system frame. The constructor registers the form as an application
 * message filter, so PreFilterMessage sees Alt-key and pointer messages before any control does.
 * InitializeFrame then takes the menu bar, status strip, tool-strip container, content and button
 * bar, and hooks them so their non-client hit tests reach this form. OnLoad computes the top band
 * height and marks initialization done; from then on PerformResize, the private OnResize overload
 * and OnPaint share that layout state. RealWndProc answers hit tests, frame sizing, activation and
 * composition changes for the custom frame, and the FullScreen property saves and restores the
 * window's state and bounds around a monitor-sized window.
 */
using System;
using Mirilix.Core.Utilities.Interop;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Text;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.PDF;
using Mirilix.Properties;
using Mirilix.Framework;
using Message = System.Windows.Forms.Message;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Framework.View;
using Dwmapi = Mirilix.Core.Utilities.Interop.Dwmapi;

namespace Mirilix.Framework.Support.Frame
{
    /// <summary>
    /// Acts as its own message filter, custom-frame provider and button tab container.
    /// InitializeFrame must be called before the form loads, because OnLoad reads the preferred
    /// size of the menu bar it stores.
    /// </summary>
    public class FormCustomFrame : FormActivationBase, IMessageFilter, ICustomFrame, IButtonTabContainer
    {
        /// <summary>
        /// Raised with the new state after full screen is entered or left, including when a snap
        /// move takes the window out of full screen without going through the property.
        /// </summary>
        public event HandlerBool OnFullScreenChanged;

        /// <summary>
        /// Raised only when MenuStripVisible actually changes, after the layout and invalidation
        /// have run.
        /// </summary>
        public event HandlerBool OnMenuStripVisibleChanged;

        /// <summary>
        /// Top panel that hosts the menu control. TopBorderWndProc sees each message first, and the
        /// panel's own handling runs only when it returns false.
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

        /// <summary>
        /// Height of the top band used by the caption buttons and the painted background. OnLoad
        /// and SetMenuStrip recompute it as the largest of the caption button height, the logo
        /// height and the menu panel height, each plus one.
        /// </summary>
        private int _nextYDock = 20;

        /// <summary>
        /// Static, so every instance shares it. The constructor overwrites it from the reader flag,
        /// and PerformResize may scale it down together with _maxCaptionHeight.
        /// </summary>
        private static int _captionSize;   // Differs when client is Reader vs Revu.
        /// <summary>
        /// Logo height. It is only ever lowered, in PerformResize, when the menu panel is too short
        /// to hold it with a grip margin above and below, and it stays lowered for later instances.
        /// </summary>
        private static int _maxCaptionHeight = FormsUtil.ScaleUIHiRes(20);
        /// <summary>
        /// Grip and spacer sizes are DPI-scaled once per process and feed the logo and menu-panel x
        /// positions in PerformResize, OnResize, OnPaint and the hit test.
        /// </summary>
        private static int _gripSize = FormsUtil.ScaleUIHiRes(2);
        private static int _widthSpacer = FormsUtil.ScaleUIHiRes(6);

        /// <summary>
        /// True when DWM composition is on. It decides whether the custom frame uses DWM margins or
        /// a window region, and it is read again on WM_DWMCOMPOSITIONCHANGED.
        /// </summary>
        private bool _bAeroEnabled = false;
        protected bool m_bCustomFrame = true;
        private bool _bActive = false;
        /// <summary>
        /// Time of the last activation change, so RecentlyActive can report true for two seconds
        /// after deactivation.
        /// </summary>
        private DateTime _activateChangedTime = DateTime.MinValue;

        /// <summary>
        /// Caption height and resize border thickness from SystemInformation. OnPaint sums them as
        /// a minimum height for the filled band beside the menu.
        /// </summary>
        private int _iCXBorder;
        private int _iCYBorder;

        protected PanelCaption m_oPanelMenuStrip;
        private CaptionButtons _oCaptionButtons;
        private IMenuBar _oMenuBar;
        private StatusStrip _oStatusStrip;
        private ToolStripContainerFrame _oContentPanel;
        private ButtonBar _oButtonBar;

        private ToolStripPanel _oToolFrame;
        /// <summary>
        /// Content panel top plus tool panel bottom. It is kept only so OnToolPanelSizeChanged can
        /// tell when the value moves and repaint.
        /// </summary>
        private int _nMenuHeightHack;
        protected Control m_oContent;

        /// <summary>
        /// One hook per control, keyed by the control so RecursivelyInstallHook never hooks the
        /// same control twice. Created in InitializeFrame.
        /// </summary>
        Dictionary<Control, NonClientControlHook> _hooks;
        protected bool m_bReader;

        /// <summary>
        /// Set at the end of OnLoad. Until then OnResize(EventArgs) does nothing, and the layout
        /// work in SetMenuStrip, CustomFrame and WM_NCACTIVATE is skipped.
        /// </summary>
        private bool _bInitDone = false;
        /// <summary>
        /// Records that WM_WINDOWPOSCHANGED set a window region, so switching to the standard frame
        /// or to DWM composition knows to remove it.
        /// </summary>
        private bool _bHasAppliedRegion = false;
        private bool _bFullScreen = false;
        /// <summary>
        /// True only while the FullScreen setter runs, so WM_WINDOWPOSCHANGED does not read the
        /// setter's own moves as the user leaving full screen.
        /// </summary>
        private bool _bFullScreenUnderway = false;
        /// <summary>
        /// Logos are loaded lazily in OnPaint, one per color theme, and cached.
        /// </summary>
        private Bitmap _bmLogoMirilixRevu = null;
        private Bitmap _bmLogoMirilixRevuDark = null;
        /// <summary>
        /// Window state and bounds saved on entering full screen and put back on leaving it.
        /// </summary>
        private FormWindowState _oFormWindowStateBeforeFullscreen;
        private Rectangle _oRectBeforeFullscreen;
        /// <summary>
        /// While true, CreateParams drops WS_CAPTION and WS_THICKFRAME. It is set only around the
        /// base calls in SetClientSizeCore and WM_WINDOWPOSCHANGED.
        /// </summary>
        private bool _bFirstButtonPass;

        /// <summary>
        /// The menu panel starts at zero size and is sized in OnLoad once the menu bar is known.
        /// Layout is suspended while the panel and caption buttons are added, so no layout pass
        /// runs with only one of them present.
        /// </summary>
        public FormCustomFrame(bool pReader)
        {
            m_bReader = pReader;

            // Caption width is 20 or 30 DPI-scaled pixels, depending on the reader flag.
            _captionSize = FormsUtil.ScaleUIHiRes(m_bReader ? 20 : 30);

            m_oPanelMenuStrip = new PanelCaption();
            m_oPanelMenuStrip.Size = Size.Empty;
            m_oPanelMenuStrip.BackColor = ColorUtil.BB_COLOR_TABLE.MenuStripGradientBegin;
            _oCaptionButtons = new CaptionButtons(this);
            SuspendLayout();
            Controls.Add(m_oPanelMenuStrip);
            Controls.Add(_oCaptionButtons);
            ResumeLayout(false);
            // Aero cannot be used on XP
            _bAeroEnabled = false;
            // DWM composition exists only from Windows major version 6 on; on older systems the
            // flag stays false and the custom frame uses the region path instead.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                Dwmapi.DwmIsCompositionEnabled(ref _bAeroEnabled);
            }
            m_bCustomFrame = true;

            _bInitDone = false;
            _bHasAppliedRegion = false;

            _iCXBorder = SystemInformation.CaptionHeight; // Now based on caption button height
            _iCYBorder = SystemInformation.VerticalResizeBorderThickness;

            _bFullScreen = false;
            _bFullScreenUnderway = false;

            // Until the first Alt key-down is seen, Alt key-ups are routed to the menu bar.
            _bAltKeyMessagesToMenu = true;
            _bAltKeyMessagesToDocCanvas = false;
            _bFirstButtonPass = false;

            // The filter stays registered until OnClosed removes it. The two calls must stay
            // paired, or the application keeps calling PreFilterMessage on a closed form.
            Application.AddMessageFilter(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Routing flags for Alt key-ups: normally they go to the menu bar, but once the menu bar
        /// has taken focus they pass straight through. PreFilterMessage resets them on each fresh
        /// Alt key-down.
        /// </summary>
        private bool _bAltKeyMessagesToMenu;
        private bool _bAltKeyMessagesToDocCanvas;

        /// <summary>
        /// Returning true drops the message before any control sees it; returning false lets normal
        /// dispatch continue. The Alt handling runs only when the menu bar asks for manual keyboard
        /// accelerators.
        /// </summary>
        public bool PreFilterMessage(ref Message msg)
        {
            switch (msg.Msg)
            {
                case Win32.MessageId.WM_SYSKEYDOWN:
                    if (_oMenuBar != null && _oMenuBar.ManualkeyboardAccelerators)
                    {
                        // Turn Windows Forms KeyDown (+Alt) into a Redline KeyDown
                        Keys keyCode = (Keys)(int)msg.WParam;

                        // Bit 29 of lParam is the context code, set while Alt is held. For
                        // example, an lParam of 0x20000000 gives 1 here and adds Keys.Alt to the
                        // key code.
                        bool altDown = ((msg.LParam.ToInt32() >> 29) & 0x1) == 1;
                        if (altDown)
                        {
                            keyCode |= Keys.Alt;
                        }

                        bool menuHandledIt = false;
                        // Bit 30 is the previous key state, and 0 means a fresh press. Auto-repeat
                        // messages therefore skip the menu bar and go to the input manager
                        // instead.
                        if (((msg.LParam.ToInt32() >> 30) & 0x1) == 0)
                        {
                            _bAltKeyMessagesToMenu = true;
                            _bAltKeyMessagesToDocCanvas = false;
                            bool gotFocus;
                            menuHandledIt = _oMenuBar.MenuKeyDown(keyCode, out gotFocus);
                            // When the menu bar took focus, this key-down is passed on to normal
                            // dispatch, and later Alt key-ups bypass both the menu bar and the
                            // input manager.
                            if (gotFocus)
                            {
                                _bAltKeyMessagesToMenu = false;
                                _bAltKeyMessagesToDocCanvas = true;
                                return false;
                            }
                        }

                        if (!menuHandledIt)
                        {
                            // Shift and Control are not carried in the system key message, so they
                            // are read from the current modifier state.
                            Keys modifiers = Control.ModifierKeys;
                            if ((modifiers & Keys.Shift) == Keys.Shift)
                            {
                                keyCode |= Keys.Shift;
                            }
                            if ((modifiers & Keys.Control) == Keys.Control)
                            {
                                keyCode |= Keys.Control;
                            }

                            Redline.Core.InputManager.KeyDown(new KeyEventArgs(keyCode));
                        }

                        return true; // Eat all Alt-down keydown messages
                    }
                    break;

                case Win32.MessageId.WM_SYSKEYUP:
                    // Set after the menu bar took focus on a key-down; the key-up then goes
                    // through untouched.
                    if (_bAltKeyMessagesToDocCanvas)
                    {
                        return false;
                    }
                    if (_oMenuBar != null && _oMenuBar.ManualkeyboardAccelerators)
                    {
                        // Turn Windows Forms KeyUp (+Alt) into a Redline KeyUp
                        Keys key = (Keys)(int)msg.WParam;

                        // The menu bar sees key-ups only while routing to it is on. Anything it
                        // does not take goes to the input manager as a key-up without modifier
                        // flags.
                        bool menuHandledIt = false;
                        if (_bAltKeyMessagesToMenu)
                        {
                            menuHandledIt = _oMenuBar.MenuKeyUp(key);
                        }

                        if (!menuHandledIt)
                        {
                            Redline.Core.InputManager.KeyUp(new KeyEventArgs(key));
                        }

                        return true;
                    }
                    break;

                // For these pointer messages, the pointer id from wParam is looked up to detect a
                // pen. The first pen sets the shared DocumentCanvas flag, after which these cases
                // do nothing. The messages themselves are never eaten.
                case 0x0245: // WM_POINTERUPDATE
                case 0x2490:
                    if (!DocumentCanvas.StylusEventHasOccured)
                    {
                        // The initial value matters only if GetPointerType fails, and then the
                        // switch is not reached.
                        User32.POINTER_INPUT_TYPE type = User32.POINTER_INPUT_TYPE.PT_POINTER;
                        uint pointerId = User32.GET_POINTERID_WPARAM((uint)(int)msg.WParam);
                        if (User32.GetPointerType(pointerId, out type))
                        {
                            switch (type)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    {
                                        DocumentCanvas.StylusEventHasOccured = true;
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Stores the frame parts and puts the menu control in the top panel. It then hooks the
        /// tool panel, status strip, button bar and a non-client-capable menu control, plus each of
        /// their ancestors, so non-client messages over them reach this form.
        /// </summary>
        protected void InitializeFrame(IMenuBar pMenuBar, StatusStrip pStatusStrip, 
            ToolStripContainerFrame pToolStripContainer, Control pContent, ButtonBar pButtonBar, bool pCustomFrame)
        {
            m_bCustomFrame = pCustomFrame;

            _hooks = new Dictionary<Control, NonClientControlHook>();
            _oMenuBar = pMenuBar;
            m_oPanelMenuStrip.Controls.Add(_oMenuBar.MenuControl);
            _oMenuBar.OnReleaseFocus += OnDocMenuFormContainer_OnReleaseFocus;
            _oStatusStrip = pStatusStrip;
            m_oContent = pContent;
            _oContentPanel = pToolStripContainer;
            _oButtonBar = pButtonBar;
            if (_oContentPanel != null)
            {
                _oToolFrame = _oContentPanel.TopToolStripPanel;
                // Starting value for the change check in OnToolPanelSizeChanged; the SizeChanged
                // handler keeps it current.
                _nMenuHeightHack = _oContentPanel.Top + _oToolFrame.Bottom;

                _oToolFrame.SizeChanged += delegate { OnToolPanelSizeChanged(); };
            }

            Controls.Add(m_oContent);

            // Both calls do nothing for a null control. The status strip is hooked only for its
            // grip, the tool panel for all non-client areas.
            RecursivelyInstallHook(_oToolFrame, NonClientControlHook.NonClientPassthroughMode.All);
            RecursivelyInstallHook(_oStatusStrip, NonClientControlHook.NonClientPassthroughMode.Grip);

            // if we don't hook this, the mouse will register as being on the client when it's not
            // and we won't get the mouse events we want
            if (_oButtonBar != null)
            {
                RecursivelyInstallHook(_oButtonBar, NonClientControlHook.NonClientPassthroughMode.All);
            }

            if(_oMenuBar.MenuControl is Mirilix.Utilities.GUI.INonClientCapable)
            {
                RecursivelyInstallHook(_oMenuBar.MenuControl, NonClientControlHook.NonClientPassthroughMode.All);
            }
        }

        /// <summary>
        /// Swaps the menu bar. It moves the focus-release handler from the old bar to the new one
        /// and makes the new menu control the panel's only child. After load, it also repeats
        /// OnLoad's band-height calculation and lays the frame out again. Passing the current bar
        /// does nothing.
        /// </summary>
        public void SetMenuStrip(IMenuBar pMenuBar)
        {
            if (pMenuBar == _oMenuBar)
            {
                return;
            }

            if (_oMenuBar != null)
            {
                _oMenuBar.OnReleaseFocus -= OnDocMenuFormContainer_OnReleaseFocus;
            }

            _oMenuBar = pMenuBar;

            if (_oMenuBar != null)
            {
                _oMenuBar.OnReleaseFocus += OnDocMenuFormContainer_OnReleaseFocus;
            }

            m_oPanelMenuStrip.Controls.Clear();
            m_oPanelMenuStrip.Controls.Add(_oMenuBar.MenuControl);
            if(_oMenuBar.MenuControl is Mirilix.Utilities.GUI.INonClientCapable)
            {
                RecursivelyInstallHook(_oMenuBar.MenuControl, NonClientControlHook.NonClientPassthroughMode.All);
            }

            // Before load, OnLoad does this sizing itself.
            if (_bInitDone)
            {
                m_oPanelMenuStrip.Size = _oMenuBar.MenuControl.PreferredSize;
                int buttonHeight = 1 + _maxCaptionHeight; // size of the logo.
                int menuHeight = m_oPanelMenuStrip.Height + 1; // size of menu strip control
                // Example: caption buttons 22 high, a logo limit of 20 and a menu panel 24 high
                // give max(23, max(21, 25)) = 25.
                _nextYDock = Math.Max(CaptionButtons.CAPTION_BUTTON_HEIGHT+1, Math.Max(buttonHeight, menuHeight)); // compute maximum header height we can have.
                OnResize(this.Width, this.Height, (this.WindowState == FormWindowState.Maximized));
            }
        }

        /// <summary>
        /// Returns keyboard focus to the form when the menu bar lets go of it.
        /// </summary>
        private void OnDocMenuFormContainer_OnReleaseFocus()
        {
            Focus();
        }
        
        /**
         * Installs our non-client-area hook on the given control/window and its parents such that the non-client
         * area is passed through to the parent handler (this form).
         */
        private void RecursivelyInstallHook(Control pControl, NonClientControlHook.NonClientPassthroughMode pMode)
        {
            if (pControl == null)
            {
                return;
            }
            if (pControl == this)
            {
                return;
            }
            if (_hooks.ContainsKey(pControl))
            {
                return;
            }
            NonClientControlHook hook = new NonClientControlHook(this, pControl, pMode);
            _hooks.Add(pControl, hook);

            RecursivelyInstallHook(pControl.Parent, NonClientControlHook.NonClientPassthroughMode.All);
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // In design mode the menu sizing and layout are skipped.
                if (!DesignMode)
                {
                    m_oPanelMenuStrip.Size = _oMenuBar.MenuControl.PreferredSize;
                    int buttonHeight = 1 + _maxCaptionHeight; // size of the logo.
                    int menuHeight = m_oPanelMenuStrip.Height + 1; // size of menu strip control
                    _nextYDock = Math.Max(CaptionButtons.CAPTION_BUTTON_HEIGHT+1, Math.Max(buttonHeight, menuHeight)); // compute maximum header height we can have.
                    PerformResize();
                }
            }
            finally
            {
                // Set in finally so resize handling is enabled even if the sizing above throws.
                // base.OnLoad runs afterwards, so Load handlers see an initialized frame.
                _bInitDone = true;
            }
            base.OnLoad(e);
        }

        public bool IsActivated
        {
            get
            {
                return _bActive;
            }
        }

        /// <summary>
        /// Example: a window deactivated 1500 ms ago gives true; one deactivated 2500 ms ago gives
        /// false.
        /// </summary>
        public bool RecentlyActive
        {
            get
            {
                if(_bActive)
                {
                    return true;
                }
                else return (DateTime.Now - _activateChangedTime).TotalMilliseconds < 2000;
            }
        }

        /// <summary>
        /// Stamps the time only on a real change, so repeated WM_NCACTIVATE messages with the same
        /// state do not extend the two-second window.
        /// </summary>
        private void setIsActive(bool value)
        {
            if (_bActive != value)
            {
                _activateChangedTime = DateTime.Now;
                _bActive = value;
            }
        }

        /// <summary>
        /// Switches between the custom-drawn frame and the standard system frame. After load,
        /// PerformResize reapplies margins or region, window style and layout.
        /// </summary>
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

                // This is tested before the flip, so it applies when moving from the standard
                // frame to the custom one: a maximized window is restored to normal first.
                if (!m_bCustomFrame && WindowState == FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Normal;
                }

                // The guard above ensures the old value differs from value, so this flip has the
                // same effect as assigning value.
                m_bCustomFrame = !m_bCustomFrame;
                if (_bInitDone)
                {
                    PerformResize();
                }
            }
        }

        /// <summary>
        /// Shows or hides the menu panel. With the custom frame, hiding it also hides the caption
        /// buttons and shrinks the top band to the 3-pixel border.
        /// </summary>
        public bool MenuStripVisible
        {
            get
            {
                return m_oPanelMenuStrip.Visible;
            }
            set
            {
                if (m_oPanelMenuStrip.Visible != value)
                {
                    m_oPanelMenuStrip.Visible = value;

                    // Perform the section of what PerformResize does that depends on this flag
                    // (because does not call PerformResize due to possibly uninitialized/zero-size)
                    OnResize(this.Width, this.Height, (this.WindowState == FormWindowState.Maximized));

                    Invalidate();
                    if (OnMenuStripVisibleChanged != null)
                    {
                        OnMenuStripVisibleChanged(value);
                    }
                }
            }
        }

        /// <summary>
        /// False when no menu bar is set.
        /// </summary>
        public bool SolidMenuColor
        {
            get
            {
                return (_oMenuBar != null) && (_oMenuBar.SolidMenuColor);
            }
        }

        /// <summary>
        /// Entering full screen maximizes the window and then stretches it over the whole monitor
        /// it is on, taskbar included. Leaving restores a sizable border and the saved state and
        /// bounds. The event fires only if the state really changed, and its handlers run while the
        /// underway flag is still set.
        /// </summary>
        public bool FullScreen
        {
            get
            {
                return _bFullScreen;
            }
            set
            {
                if (_bFullScreen != value)
                {
                    
                    try
                    {
                        _bFullScreenUnderway = true;
                        if (value)
                        {
                            // On entering full screen mode, we want it to be full screen on the current monitor, 
                            // ignoring any taskbar.
                            IntPtr pMonitor = User32.MonitorFromWindow(this.Handle, User32.MONITOR_DEFAULTTONEAREST);
                            User32.MONITORINFO mi = new User32.MONITORINFO();
                            // If monitor info cannot be read, nothing changes and
                            // OnFullScreenChanged is not raised.
                            if (User32.GetMonitorInfo(pMonitor, mi))
                            {
                                _bFullScreen = true;
                                // Saved before any change, so leaving full screen can return here.
                                _oFormWindowStateBeforeFullscreen = this.WindowState;
                                _oRectBeforeFullscreen = this.Bounds;

                                // Strip the borders!
                                if (!m_bCustomFrame)
                                {
                                    // Only the standard frame has a border to remove; the custom
                                    // frame draws its own.
                                    this.FormBorderStyle = FormBorderStyle.None;
                                }

                                // Maximize before moving to target monitor. 
                                this.WindowState = FormWindowState.Maximized;

                                // BA-2465
                                // Go Full Screen for the full screen resolution of a monitor.
                                User32.RECT rc = mi.rcMonitor;  

                                // rcMonitor covers the whole monitor, so the window also covers
                                // the taskbar. The flag 0x0040 shows the window at its new place.
                                User32.SetWindowPos(this.Handle, IntPtr.Zero, rc.left, rc.top, rc.right - rc.left, rc.bottom - rc.top, 0x0040); // SWP_SHOWWINDOW
                            }
                        }
                        else
                        {
                            _bFullScreen = false;

                            // Leaving full screen always returns to a sizable border, whatever
                            // style the form had before entering.
                            if (this.FormBorderStyle != FormBorderStyle.Sizable)
                            {
                                this.FormBorderStyle = FormBorderStyle.Sizable;
                            }

                            this.WindowState = _oFormWindowStateBeforeFullscreen;
                            this.Bounds = _oRectBeforeFullscreen;

                            // A window that was maximized before is then placed over the monitor's
                            // work area, rcWork, which leaves out the taskbar.
                            if (_oFormWindowStateBeforeFullscreen == FormWindowState.Maximized)
                            {
                                IntPtr pMonitor = User32.MonitorFromWindow(this.Handle, User32.MONITOR_DEFAULTTONEAREST);
                                User32.MONITORINFO mi = new User32.MONITORINFO();
                                if (User32.GetMonitorInfo(pMonitor, mi))
                                {
                                    //the size to maximize to
                                    User32.RECT rc = mi.rcWork;
                                    User32.SetWindowPos(this.Handle, IntPtr.Zero, rc.left, rc.top, rc.right - rc.left, rc.bottom - rc.top, 0x0040); // SWP_SHOWWINDOW
                                }
                            }
                        }
                        if (OnFullScreenChanged != null && _bFullScreen == value)
                        {
                            OnFullScreenChanged(value);
                        }
                    }
                    finally
                    {
                        // Cleared even if a handler throws, so later snap exits from full screen
                        // are still detected.
                        _bFullScreenUnderway = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the current frame mode to the window. For the custom frame it sets menu colors,
        /// extends the DWM frame by a one-pixel bottom margin and places the menu panel after the
        /// logo. For the standard frame it resets the margins or removes the region. Both paths
        /// then ensure the standard frame has WS_CAPTION, force Windows to recalculate the frame,
        /// and lay out the children.
        /// </summary>
        private void PerformResize()
        {
            if (m_bCustomFrame)
            {
                setIsActive(true); // initialize the forecolor, we always want the menus to be black in this case.

                _oMenuBar.MenuControl.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;

                if (_bAeroEnabled)
                {
                    Dwmapi.MARGINS margins = new Dwmapi.MARGINS();
                    margins.cxLeftWidth = 0;
                    margins.cxRightWidth = 0;
                    margins.cyTopHeight = 0;
                    margins.cyBottomHeight = 1;
                    // testing showed a bottom height of 1 results in the classic unified window look. 
                    // a height of 0 looks like a multi document interface.
                    Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                }

                // Example: a 20-pixel panel with 2-pixel grips allows 16. A logo height of 20 is
                // then cut to 16, and the caption width is scaled by 0.8, for example from 30 to
                // 24.
                int maxCaptionSize = m_oPanelMenuStrip.Height - _gripSize * 2;
                if (_maxCaptionHeight > maxCaptionSize)
                {
                    float scaleFac = ((float)maxCaptionSize / (float)_maxCaptionHeight);

                    _maxCaptionHeight = maxCaptionSize;

                    _captionSize = (int)Math.Round(scaleFac * _captionSize);
                }

                bool bMaximized = WindowState == FormWindowState.Maximized;

                // This position is provisional; the OnResize call at the end sets it again using
                // the maximize overhang.
                if (bMaximized)
                {
                    m_oPanelMenuStrip.Location = new Point(_captionSize + _gripSize * 3 + _widthSpacer * 2, 0);
                }
                else
                {
                    m_oPanelMenuStrip.Location = new Point(_captionSize + _gripSize * 3 + _widthSpacer * 2 + 3, 3);
                }
            }
            else
            {
                if (_bAeroEnabled)
                {
                    // Set the margins back to normal too
                    Dwmapi.MARGINS margins = new Dwmapi.MARGINS();
                    margins.cxLeftWidth = 0;
                    margins.cxRightWidth = 0;
                    margins.cyTopHeight = 0;
                    margins.cyBottomHeight = 0;
                    Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                }
                else if (_bHasAppliedRegion)
                {
                    // Passing a null region removes the region set during WM_WINDOWPOSCHANGED.
                    User32.SetWindowRgn(this.Handle, IntPtr.Zero, User32.IsWindowVisible(this.Handle));
                    _bHasAppliedRegion = false;
                }

                m_oPanelMenuStrip.Location = new Point(0, 0);
                // Menu text is white on the standard frame.
                _oMenuBar.MenuControl.ForeColor = Color.White;
            }
            // BA-1508 Using SWP_FRAMECHANGED is required so the frame is recalculated after the style is switched.
            int dwOldStyles = 0x00C00000; // WS_CAPTION
            int dwGWL_STYLE = -16;  // GWL_STYLE.
            int dwStyles = User32.GetWindowLong(Handle, dwGWL_STYLE).ToInt32();
            int dwNewStyles = dwStyles;
            // The caption style is only ever added here, for the standard frame outside full
            // screen; this method never removes it.
            if (!m_bCustomFrame && !_bFullScreen && (dwStyles & dwOldStyles) != dwOldStyles)
            {
                dwNewStyles |= dwOldStyles;
            }

            if((dwStyles != dwNewStyles))
            {
                User32.SetWindowLong(Handle, dwGWL_STYLE, new IntPtr(dwNewStyles));
            }
            // SWP_FRAMECHANGED makes Windows send WM_NCCALCSIZE again, while the other flags keep
            // position, size, z-order and activation unchanged.
            User32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, User32.SWP_NOMOVE | User32.SWP_NOSIZE | User32.SWP_NOZORDER | User32.SWP_NOOWNERZORDER | User32.SWP_NOACTIVATE | User32.SWP_FRAMECHANGED);

            OnResize(this.Width, this.Height, (this.WindowState == FormWindowState.Maximized));
        }

        /// <summary>
        /// CS_VREDRAW and CS_HREDRAW repaint the whole window on any size change, so the painted
        /// border follows the new size.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams p = base.CreateParams;
                if (_bFirstButtonPass)
                {
                    // Remove the caption and sizing frame during this pass.
                    p.Style &= ~(0x00C00000 | 0x00040000); // WS_CAPTION | WS_THICKFRAME
                }
                p.ClassStyle = 0x0001 | 0x0002; // CS_VREDRAW | CS_HREDRAW
                return p;
            }
        }

        /// <summary>
        /// The flag is on only for the base call, so any window size it derives from CreateParams
        /// treats the window as having no caption or sizing frame.
        /// </summary>
        protected override void SetClientSizeCore(int x, int y)
        {
            _bFirstButtonPass = true;
            base.SetClientSizeCore(x, y);
            _bFirstButtonPass = false;
        }

        /// <summary>
        /// Returns how far a maximized window extends past each edge of the primary monitor.
        /// Example: a maximized size of 1936 by 1096 on a 1920 by 1080 monitor gives a width
        /// difference of 16, so the result is 8. Other monitors are not consulted.
        /// </summary>
        public int GetMaximizeOverhang()
        {
            int widthDiff = SystemInformation.PrimaryMonitorMaximizedWindowSize.Width - SystemInformation.PrimaryMonitorSize.Width;
            int heightDiff = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - SystemInformation.PrimaryMonitorSize.Height;

            // when auto-hide taskbar is enabled, the result is undefined, but generally the width will be larger than the height, so width is chosen.
            if (widthDiff > 0)
            {
                return widthDiff / 2;
            }
            return heightDiff / 2;
        }

        /// <summary>
        /// Lays out the children for a window of size w by h. With the custom frame, everything is
        /// inset by offset (3 pixels, or the maximize overhang when maximized). The menu panel sits
        /// after the logo, the content fills from under the menu (or from offset when the menu is
        /// hidden), and the caption buttons sit at the top right. With the standard frame, the
        /// content fills the client area below the menu panel. Does nothing before content is set.
        /// </summary>
        private void OnResize(int w, int h, bool bMaximized)
        {
            if (m_oContent == null)
            {
                return;
            }

            if (m_bCustomFrame)
            {
                var showMenu = MenuStripVisible;
                int offset = 3;
                if (bMaximized)
                {
                    // We need to compute the overhang for maximized windows.
                    offset = GetMaximizeOverhang();
                }

                m_oPanelMenuStrip.Location = new Point(_captionSize + _gripSize * 3 + _widthSpacer * 2 + offset, offset);

                int contentTop = (showMenu ? m_oPanelMenuStrip.Bottom : offset);
                // Example: w 1200, h 800, offset 3 and a menu bottom of 30 give content bounds (3,
                // 30, 1194, 767).
                m_oContent.Bounds = new Rectangle(offset, contentTop, w - offset * 2, h - (contentTop + offset));

                // When not maximized, the buttons sit CaptionButtons._captionRightOffsetY in from
                // the right edge; when maximized, they sit in by the overhang.
                var captionOffset = bMaximized ? offset : CaptionButtons._captionRightOffsetY;
                _oCaptionButtons.Location = new Point(w - (CaptionButtons.CAPTION_BUTTON_WIDTH + captionOffset), (bMaximized ? offset : 0));
                // One less than the top band, plus 3 when not maximized. While the menu is shown,
                // this is capped at the menu panel height.
                _oCaptionButtons.Height = _nextYDock + (bMaximized ? 0 : 3) - 1;
                
                if (m_oPanelMenuStrip != null)
                {
                    if (showMenu)
                    {
                        _oCaptionButtons.Height = Math.Min(_oCaptionButtons.Height, m_oPanelMenuStrip.Height);
                    }
                }

                Size targetSz = _oMenuBar.MenuControl.PreferredSize;
                int targetWidth = targetSz.Width;
                // Extending menus stretch to the caption buttons' left edge. Other menus keep
                // their preferred width unless that would reach the buttons. Both results are
                // clamped at 0.
                if (_oMenuBar.ExtendMenuControl)
                {
                    // We want the menu control to extend to cover the caption buttons and icons, when possible/needed.
                    targetWidth = _oCaptionButtons.Left - m_oPanelMenuStrip.Location.X;

                    if (targetWidth < 0)
                    {
                        targetWidth = 0;
                    }
                }
                else
                {
                    // We need to adjust the menu width if it would go too close to our caption buttons.
                    int s = m_oPanelMenuStrip.Location.X;
                    if (_oCaptionButtons.Left < s + targetWidth)
                    {
                        // Example: a panel at x 100 with a preferred width of 1000 and buttons at
                        // 900 overlaps by 200, giving a width of 800.
                        targetWidth -= (s + targetWidth) - _oCaptionButtons.Left;

                        if (targetWidth < 0)
                        {
                            targetWidth = 0;
                        }
                    }
                }

                if (m_oPanelMenuStrip.Width != targetWidth)
                {
                    m_oPanelMenuStrip.Width = targetWidth;
                }

                _oCaptionButtons.Visible = showMenu;
            }
            else
            {
                int yOffset = 0;
                int menuHeight = 0;
                
                // Size the menu to its preferred width before laying out the content below it.

                int targetMenuWidth = _oMenuBar.MenuControl.PreferredSize.Width;
                if (m_oPanelMenuStrip.Width != targetMenuWidth)
                {
                    m_oPanelMenuStrip.Width = targetMenuWidth;
                }
                
                // A hidden menu panel gives no offset, so the content starts at the top.
                if (m_oPanelMenuStrip.Visible)
                {
                    yOffset = m_oPanelMenuStrip.Bounds.Bottom;
                    menuHeight = m_oPanelMenuStrip.Bounds.Height;
                }

                // Subtracting the menu height matches the menu bottom, because PerformResize puts
                // the panel at 0,0 on the standard frame.
                m_oContent.Bounds = new Rectangle(0, yOffset, ClientRectangle.Width, ClientRectangle.Height - menuHeight);
			    _oCaptionButtons.Visible = false;
            }
            
        }

        /// <summary>
        /// Skipped until load has finished. With the custom frame and no DWM composition, layout
        /// already happens in WM_WINDOWPOSCHANGED with the new window size, so it is not repeated
        /// here. The custom frame is then repainted at once.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // BA-2633 Skip this until loading has finished.
            if (!_bInitDone)
            {
                return;
            }

            bool bSkipActivityFix = m_bCustomFrame && !_bAeroEnabled;

            if (!bSkipActivityFix)
            {
                OnResize(this.Width, this.Height, (this.WindowState == FormWindowState.Maximized));
            }

            if (m_bCustomFrame)
            {
                this.Refresh();
            }
            
            base.OnResize(e);
        }

        /// <summary>
        /// Paints only for the custom frame: the top band background, a 3-pixel border and bottom
        /// line when not maximized, and the logo left of the menu when the menu is visible.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!m_bCustomFrame)
            {
                return;
            }

            bool bMaximized = (WindowState == FormWindowState.Maximized);

            int maximizeOverhang = GetMaximizeOverhang();

            int offset = bMaximized ? maximizeOverhang : 3;
            bool renderMenu = MenuStripVisible;

            // Height of the filled band: the full top band when the menu is shown, otherwise just
            // the border inset.
            int cheight = renderMenu ? _nextYDock : (offset);

            // With a tool panel, the strip behind the menu is filled starting 2 pixels down, or at
            // the overhang when maximized. A non-solid menu also gets the area right of the menu
            // panel filled, to the band height or the caption-plus-border height, whichever is
            // larger.
            if (_oToolFrame != null)
            {
                int dockOffset = (bMaximized ? offset : 2);
                if (_oMenuBar.SolidMenuColor)
                {
                    // BA-2108
                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushFrameBackground, 0, dockOffset, Width + 1, m_oPanelMenuStrip.Height + 1);
                }
                else
                {
                    // Fill (Frame Only background)
                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushInactiveBar, 0, dockOffset, Width, m_oPanelMenuStrip.Height + 1);

                    if (renderMenu)
                    {
                        // BA-2108
                        e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushInactiveBar, m_oPanelMenuStrip.Right, 0, Width - m_oPanelMenuStrip.Right, Math.Max(cheight, _iCXBorder + _iCYBorder));
                    }
                }
            }
			else if(renderMenu) // Fill Frame only background when no bar.
			{
				e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlLight, 0, 0, Width, Math.Max(cheight, _iCXBorder + _iCYBorder));
			}
			else if(cheight > 0)// Fill Frame only background when no bar.
			{
				e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlLight, 0, 0, Width, cheight);
			}

            // Four 3-pixel strips along the edges form the visible resize border; maximized
            // windows get none.
            if (!bMaximized)
            {
                Brush b = ColorUtil.BB_BLUE10_BRUSH;
                e.Graphics.FillRectangle(b, 0, 0, 3, Height-1);
                e.Graphics.FillRectangle(b, 0, 0, Width-1, 3);
                e.Graphics.FillRectangle(b, Width - 3, 0, 3, Height-1);
                e.Graphics.FillRectangle(b, 0, Height - 3, Width-1, 3);
                
            }

            if (!bMaximized)
            {
                using Pen pen = new Pen(Color.FromArgb(254, ColorUtil.BB_BLUE10));
                e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            if (renderMenu)
            {
                Bitmap i = null;
                // Each theme's logo is loaded once and cached, chosen by the reader flag.
                if (ColorUtil.USE_ALTERNATE_ICONS)
                {
                    if (_bmLogoMirilixRevuDark == null)
                    {
                        // Name before size, this is dependent on the aspect ratio of the icon/texture.
                        _bmLogoMirilixRevuDark = m_bReader ? Resources.vu_name_dark : Resources.revu_name_dark_30x20;
                    }
                    i = _bmLogoMirilixRevuDark;
                }
                else
                {
                    if (_bmLogoMirilixRevu == null)
                    {
                        // Name before size, this is dependent on the aspect ratio of the icon/texture.
                        _bmLogoMirilixRevu = m_bReader ? Resources.vu_name_light : Resources.revu_name_light_30x20;
                    }
                    i = _bmLogoMirilixRevu;
                }
                // The logo is centered vertically in the menu panel between grip margins. Example:
                // panel top 3, height 30, logo 20 and grip 2 give 3 + 2 + (30 - 20 - 4) / 2 = 8.
                // When maximized, the x position uses the overhang instead of 3 and adds one more
                // grip.
                if (bMaximized)
                {
                    e.Graphics.DrawImage(i,
                        new Rectangle(offset + _gripSize + _widthSpacer + _gripSize * 2,
                            m_oPanelMenuStrip.Top + _gripSize + (m_oPanelMenuStrip.Height - _maxCaptionHeight - _gripSize * 2) / 2,
                            _captionSize, _maxCaptionHeight));
                }
                else
                {
                    e.Graphics.DrawImage(i,
                        new Rectangle(3 + _widthSpacer + _gripSize * 2,
                            m_oPanelMenuStrip.Top + _gripSize + (m_oPanelMenuStrip.Height - _maxCaptionHeight - _gripSize * 2) / 2,
                            _captionSize, _maxCaptionHeight));
                }
            }
        }

        /// <summary>
        /// Non-client handling for the custom frame; in design mode every message goes straight to
        /// the base. Cases that return have fully handled the message, and the rest fall through to
        /// the base handler at the end.
        /// </summary>
        protected override void RealWndProc(ref Message m)
        {
            if (DesignMode)
            {
                base.RealWndProc(ref m);
                return;
            }

            switch(m.Msg)
            {
                // Under the custom frame, text and icon changes are passed to the base handler
                // without further work.
                case 0x0C: // WM_SETTEXT
                case 0x80: // WM_SETICON
                    if (m_bCustomFrame)
                    {
                        base.RealWndProc(ref m);
                        return;
                    }
                    break;

                case 0x14: //WM_ERASEBKGND
                    if (m_bCustomFrame)
                    {
                        // Do not allow background erase, to prevent flicker in the border.
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;

                case 0x83: //WM_NCCALCSIZE
                    if (m_bCustomFrame)
                    {
                        // wParam 1 means Windows is asking for the client area inside the proposed
                        // window rectangle. Returning 0 without default handling leaves that
                        // rectangle unchanged, so the client area covers the whole window, caption
                        // and borders included.
                        if (m.WParam.ToInt32() == 1)
                        {
                            if (m.Result.ToInt32() == 0)
                            {
                                m.Result = new IntPtr(0);
                                return;
                            }
                        }
                    }
                    break;

                case 0x84: //WM_NCHITTEST - fool windows into sizing our borderless window
                    if (m_bCustomFrame)
                    {
                        // Screen coordinates are the signed 16-bit halves of lParam, so points on
                        // monitors left of or above the primary one come out negative. For
                        // example, a low word of 0xFFF6 gives x = -10.
                        int lParam = unchecked((int)m.LParam.ToInt64());

                        int x = (short)(lParam & 0xFFFF);
                        int y = (short)((lParam >> 16) & 0xFFFF);

                        bool bLeft = false;
                        bool bTop = false;
                        bool bRight = false;
                        bool bBottom = false;

                        // Checks run in order and later ones win. The tool panel and button bar
                        // become caption areas for dragging, the status strip's bottom-right 16
                        // pixels become a resize grip, and then the top band and the 3-pixel edges
                        // are tested.
                        int result = Constants.HTCLIENT;

                        if (_oToolFrame != null)
                        {
                            Rectangle screenRect = _oToolFrame.RectangleToScreen(_oToolFrame.Bounds);
                            if (screenRect.Contains(x, y))
                                result = Constants.HTCAPTION; // Allow the move sizemove.
                        }

                        if (_oButtonBar != null)
                        {
                            Rectangle screenRect = _oButtonBar.RectangleToScreen(_oButtonBar.Bounds);
                            if (screenRect.Contains(x, y))
                                result = Constants.HTCAPTION; // Allow the move sizemove.
                        }

                        // Check bottom-right corner of status bar for resize grip
                        if (_oStatusStrip != null)
                        {
                            Rectangle bRect = _oStatusStrip.RectangleToScreen(_oStatusStrip.ClientRectangle);
                            if ((x > bRect.Right - 16) && (x <= bRect.Right) && (y > bRect.Bottom - 16) && (y <= bRect.Bottom))
                                result = Constants.HTBOTTOMRIGHT; // Allow the resize sizemove.
                        }

                        Rectangle r = Bounds;

                        bool showMenu = MenuStripVisible;
                        
                        // The top zone ends at the menu panel's bottom when the menu is shown,
                        // otherwise at the 3-pixel border.
                        int offset = showMenu ? m_oPanelMenuStrip.Bottom : 3;

                        if (y >= r.Top && y < r.Top + offset)
                        {
                            bool bMaximized = WindowState == FormWindowState.Maximized;
                            int audjustX = bMaximized ? 0 : CaptionButtons._captionRightOffsetY;

                            // With the menu hidden, only the top 3 pixels of the band count, as a
                            // top resize edge.
                            if (!showMenu)
                            {
                                if (y < r.Top + 3)
                                {
                                    bTop = true;
                                }
                            }
                            else if (x < r.Right - (CaptionButtons.CAPTION_BUTTON_WIDTH + audjustX) || x > r.Right - audjustX) // not the caption buttons!
                            {
                                // Still allow a resize on max even when there is a menu shown
                                int topOffset = bMaximized ? 0 : 3;
                                // When not maximized, the top 3 pixels resize even over the menu.
                                // Left of the logo's right edge acts as the system menu icon, and
                                // the rest of the band acts as caption. Points over the caption
                                // buttons keep their earlier result.
                                if (y < r.Top + topOffset)
                                {
                                    bTop = true;
                                }
                                // The logo area acts as the system menu.
                                else if (x < (r.Left + topOffset + _captionSize + _gripSize * 2))
                                {
                                    result = Constants.HTSYSMENU;
                                }
                                else
                                {
                                    // Treat the rest of the form's top as a caption.
                                    result = Constants.HTCAPTION;
                                }
                            }

                        }
                        else if (y < r.Bottom && y >= r.Bottom - 3)
                        {
                            bBottom = true;
                        }
                        // The left and right edges are tested at any height, so combined with the
                        // top or bottom flags they produce the corner codes below.
                        if (x >= r.Left && x < r.Left + 3)
                        {
                            bLeft = true;
                        }
                        else if (x < r.Right && x >= r.Right - 3)
                        {
                            bRight = true;
                        }

                        if (bTop)
                        {
                            if (bLeft)
                            {
                                result = Constants.HTTOPLEFT;
                            }
                            else if (bRight)
                            {
                                result = Constants.HTTOPRIGHT;
                            }
                            else
                            {
                                result = Constants.HTTOP;
                            }
                        }
                        else if (bBottom)
                        {
                            if (bLeft)
                            {
                                result = Constants.HTBOTTOMLEFT;
                            }
                            else if (bRight)
                            {
                                result = Constants.HTBOTTOMRIGHT;
                            }
                            else
                            {
                                result = Constants.HTBOTTOM;
                            }
                        }
                        else if (bLeft)
                        {
                            result = Constants.HTLEFT;
                        }
                        else if (bRight)
                        {
                            result = Constants.HTRIGHT;
                        }

                        // BA-2535
                        if (result != Constants.HTCLIENT)
                        {
                            // Clear any mouse highlights (since non-client mouse button presses will not trigger a mouse-up)
                            _oCaptionButtons.SetHover(CaptionButtons.ButtonStateEnum.None);
                        }

                        m.Result = new IntPtr(result);
                        return;
                    }
                    break;

                case 0x47: //WM_WINDOWPOSCHANGED
                    // The maximized state comes from the window placement's show command rather
                    // than WindowState, and it drives the layout below.
                    bool bPaintMaximized = false;
                     
                    // When maximizing via aero snap, the window placement tells us whether the window is maximized.
                    User32.WINDOWPLACEMENT placement = new User32.WINDOWPLACEMENT();
                    if (User32.GetWindowPlacement(m.HWnd, placement))
                    {
                        bPaintMaximized = placement.showCmd == User32.SW_SHOWMAXIMIZED;
                    }

                    // BA-2108 handle Aero Snap full screen change.
                    if ((_bFullScreen && !_bFullScreenUnderway) && !bPaintMaximized)
                    {
                        _bFullScreen = false;
                        TopMost = false;

                        if (this.FormBorderStyle != FormBorderStyle.Sizable)
                        {
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                        }

                        if (OnFullScreenChanged != null)
                        {
                            OnFullScreenChanged(false);
                        }
                    }

                    if (m_bCustomFrame)
                    {
                        if (!_bAeroEnabled)
                        {
                            // Without DWM, the layout uses the new size straight from the
                            // WINDOWPOS in lParam. The window is then clipped to a rectangle of
                            // that size, whose coordinates are relative to the window itself.
                            User32.WINDOWPOS wp = (User32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(User32.WINDOWPOS));

                            OnResize(wp.cx, wp.cy, bPaintMaximized);

                            // Once SetWindowRgn succeeds, the system owns the region, so it is not
                            // deleted here.
                            IntPtr ptrRect = GDI32.CreateRectRgn(0, 0, wp.cx, wp.cy);
                            User32.SetWindowRgn(m.HWnd, ptrRect, User32.IsWindowVisible(m.HWnd));
                            _bHasAppliedRegion = true;
                        }
                    }

                    // The base handling runs with the caption and frame styles hidden from
                    // CreateParams.
                    _bFirstButtonPass = true;
                    base.RealWndProc(ref m);
                    _bFirstButtonPass = false;
                    return;

                // Handles a right click in the caption area. Over the tool panel it becomes a
                // right mouse-down on the content panel, and over the button bar a right mouse-up
                // on the bar. Anywhere else it opens the system menu at the cursor. Each of these
                // paths returns without default handling.
                case 0xA5: // WM_NCRBUTTONUP
                    {
                        if (m_bCustomFrame)
                        {
                            if (m.WParam.ToInt32() == Constants.HTCAPTION)
                            {
                                int lParam = unchecked((int)m.LParam.ToInt64());
                                int x = (short)(lParam & 0xFFFF);
                                int y = (short)((lParam >> 16) & 0xFFFF);

                                if (_oToolFrame != null)
                                {
                                    Rectangle screenRect = _oToolFrame.RectangleToScreen(_oToolFrame.Bounds);
                                    if (screenRect.Contains(x, y))
                                    {

                                        // Converted from screen coordinates to the content panel's
                                        // client coordinates.
                                        Point clientPoint = _oContentPanel.PointToClient(new Point(x, y));

                                        _oContentPanel.FireMouseDown(new MouseEventArgs(MouseButtons.Right, 1, clientPoint.X, clientPoint.Y, 0));
                                        return;
                                    }
                                }
                                if (_oButtonBar != null)
                                {
                                    Rectangle screenRect = _oButtonBar.RectangleToScreen(_oButtonBar.Bounds);
                                    if (screenRect.Contains(x, y))
                                    {
                                        Point clientPoint = _oButtonBar.PointToClient(new Point(x, y));

                                        _oButtonBar.FireMouseUp(new MouseEventArgs(MouseButtons.Right, 1, clientPoint.X, clientPoint.Y, 0));

                                        // Don't forward any messages to the frame, we handled it ourselves.
                                        return;
                                    }
                                }

                                DoMouseContextMenu(m.HWnd, x, y);
                                return;

                            }
                        }
                        break;
                    }
                case 0x86: // WM_NCACTIVATE
                    // wParam is nonzero when the window becomes active. Menu text turns gray while
                    // the window is inactive.
                    setIsActive((m.WParam.ToInt32() != 0));
                    if (m_bCustomFrame)
                    {
                        if (_bActive)
                        {
                            _oMenuBar.MenuControl.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                        }
                        else
                        {
                            _oMenuBar.MenuControl.ForeColor = SystemColors.GrayText;
                        }
                        
                        // Keep the default handling from repainting the non-client area.
                        m.LParam = new System.IntPtr(-1);
                        
                        if (_bInitDone)
                        {
                            // The caption buttons are repainted after load so they can reflect the
                            // new active state.
                            _oCaptionButtons.Invalidate();
                        }
                    }
                    break;
                // The custom frame swallows these messages, so they get no default handling.
                case 0xAE: // WM_NCUAHDRAWCAPTION
                case 0xAF: // WM_NCUAHDRAWFRAME
                    if (m_bCustomFrame)
                    {
                        return;
                    }
                    break;
                case 0x117: // WM_INITMENUPOPUP
                    // While in full screen, the Restore item of the system menu is grayed.
                    if (_bFullScreen)
                    {
                        IntPtr hMenu = User32.GetSystemMenu(Handle, false);
                        User32.EnableMenuItem(hMenu, User32.SC_RESTORE, (uint)User32.MF_BYCOMMAND.MF_GRAYED);
                    }
                    break;
                case 0x31E: // WM_DWMCOMPOSITIONCHANGED
                    // Composition is read again, and only a real change under the custom frame
                    // triggers work. Turning composition on removes the region; turning it off
                    // resets the DWM margins. PerformResize then applies the new mode.
                    bool bWasAeroEnabled = _bAeroEnabled;
                    Dwmapi.DwmIsCompositionEnabled(ref _bAeroEnabled);
                    if (m_bCustomFrame && bWasAeroEnabled != _bAeroEnabled)
                    {
                        if (_bAeroEnabled)
                        {
                            if (_bHasAppliedRegion)
                            {
                                User32.SetWindowRgn(this.Handle, IntPtr.Zero, User32.IsWindowVisible(this.Handle));
                                _bHasAppliedRegion = false;
                            }
                        }
                        else
                        {
                            Dwmapi.MARGINS margins = new Dwmapi.MARGINS();
                            margins.cxLeftWidth = 0;
                            margins.cxRightWidth = 0;
                            margins.cyTopHeight = 0;
                            margins.cyBottomHeight = 0;
                            Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                        }
                        PerformResize();
                    }
                    break;
                default:
                    break;
            }
            base.RealWndProc(ref m);
        }

        /// <summary>
        /// Shows the window's system menu at screen point x, y and waits for a choice.
        /// TPM_RETURNCMD makes TrackPopupMenuEx return the chosen command id instead of sending it,
        /// or 0 when the menu is dismissed. The command is then posted as WM_SYSCOMMAND, so the
        /// window carries it out as if it had been chosen normally.
        /// </summary>
        private void DoMouseContextMenu(IntPtr hWnd, int x, int y)
        {
            IntPtr _ptrMenu = User32.GetSystemMenu(hWnd, false);

            var command = User32.TrackPopupMenuEx(_ptrMenu, (uint)User32.TPM.RETURNCMD, x, y, hWnd, IntPtr.Zero);
            if (command != 0)
            {
                User32.PostMessageW(hWnd, (int)User32.WM.SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Edge a taskbar is docked to. The member order matches the edge values 0 to 3 that
        /// GetTasbBarRect maps from.
        /// </summary>
        internal enum TaskBarDock
        {
            Left,
            Top,
            Right,
            Bottom
        }

        /**
         * Gets the taskbar rect for the specified monitor. The taskbar HWnd is returned along with the
         * edge it is docked to; IntPtr.Zero indicates no taskbar window was found for the monitor.
         * The auto-hide indication is included as well.
         */
        internal static void GetTasbBarRect(IntPtr pMonitor, User32.MONITORINFO mi, out TaskBarDock dock, out bool bHidden, out int pTBHeight, out IntPtr pTBHwnd)
        {
            // pTBHeight is the taskbar's thickness: its width for a side dock, its height for a
            // top or bottom dock. The APPBARDATA carries the found handle into both
            // SHAppBarMessage calls.
            Shell32.APPBARDATA pData_AB = new Shell32.APPBARDATA();

            // Identify full-screen taskbar window via comparing monitor handles
            IntPtr trayHwnd = IntPtr.Zero;
            bool fallbackToWindowRect = false;
            // The callback returns false to stop at the first primary or secondary taskbar on the
            // requested monitor. trayHwnd stays zero when none matches.
            User32.EnumWindowsProc ewp = delegate(IntPtr hWnd, ref IntPtr lParam)
            {
                StringBuilder classname = new StringBuilder(255);
                User32.GetClassName(hWnd, classname, 255);

                string cls = classname.ToString();
                switch (cls)
                {
                    case "Shell_TrayWnd":
                    case "Shell_SecondaryTrayWnd":
                        // Compare the monitor handle of the taskbar with the requested one.
                        if (pMonitor == User32.MonitorFromWindow(hWnd, User32.MONITOR_DEFAULTTONEAREST))
                        {
                            trayHwnd = hWnd;
                            // Secondary taskbars take their edge from the window rectangle instead
                            // of from ABM_GETTASKBARPOS.
                            fallbackToWindowRect = cls == "Shell_SecondaryTrayWnd";
                            return false; // stop enumeration
                        }
                        break;
                    default:
                        break;
                }
                return true; // Continue enumeration until we find the right taskbar.
            };
            IntPtr lp = IntPtr.Zero;
            User32.EnumWindows(ewp, ref lp);

            pData_AB.hWnd = trayHwnd;   // may or may not be valid.
            pData_AB.cbSize = Marshal.SizeOf(pData_AB);

            // The handle is reported before the queries run, so a zero handle is still passed
            // through both of them.
            pTBHwnd = pData_AB.hWnd;

            // Determine if taskbar is hidden and get its rect.
            IntPtr nResult_AB = Shell32.SHAppBarMessage(5, ref pData_AB); // ABM_GETTASKBARPOS

            if (fallbackToWindowRect)
            {
                User32.GetWindowRect(pTBHwnd, ref pData_AB.rc);
                // A taskbar spanning the monitor's full height is a side dock: left if flush with
                // the monitor's left edge, otherwise right. A shorter one is top if flush with the
                // monitor's top, else bottom.
                if (pData_AB.rc.top == mi.rcMonitor.top && pData_AB.rc.bottom == mi.rcMonitor.bottom)
                {
                    // Dock to right or left
                    if (pData_AB.rc.left == mi.rcMonitor.left)
                    {
                        pData_AB.uEdge = 0;
                    }
                    else
                    {
                        pData_AB.uEdge = 2;
                    }
                }
                else if (pData_AB.rc.top == mi.rcMonitor.top)
                {
                    pData_AB.uEdge = 1;
                }
                else
                {
                    pData_AB.uEdge = 3;
                }
            }

            // Unknown edge values fall back to bottom.
            switch (pData_AB.uEdge)
            {
                case 0:
                    dock = TaskBarDock.Left;
                    pTBHeight = pData_AB.rc.Width;
                    break;
                
                case 1:
                    dock = TaskBarDock.Top;
                    pTBHeight = pData_AB.rc.Height;
                    break;
                
                case 2:
                    dock = TaskBarDock.Right;
                    pTBHeight = pData_AB.rc.Width;
                    break;
                
                case 3:
                default:
                    dock = TaskBarDock.Bottom;
                    pTBHeight = pData_AB.rc.Height;
                    break;
            }

            // ABM_GETSTATE returns ABS_AUTOHIDE (1) and ABS_ALWAYSONTOP (2) as flags, so only the
            // values 1 and 3 count as hidden.
            nResult_AB = Shell32.SHAppBarMessage(4, ref pData_AB); // ABM_GETSTATE
            int taskbarState = nResult_AB.ToInt32();
            switch (taskbarState)
            {
                case 1: // ABS_AUTOHIDE
                case 3: // ABS_AUTOHIDE | ABS_ALWAYSONTOP
                    bHidden = true;
                    break;
                
                case 2: // ABS_ALWAYSONTOP
                default:
                    bHidden = false;
                    break;
            }
        }
        
        /// <summary>
        /// Runs on every tool panel size change. It repaints the whole form only when the content
        /// panel top plus the tool panel bottom has moved, for example when a second toolbar row
        /// adds 25 pixels.
        /// </summary>
        private void OnToolPanelSizeChanged()
        {
           int newhack = _oContentPanel.Top + _oToolFrame.Bottom;

           if (newhack != _nMenuHeightHack)
           {
               Invalidate();
           }

           _nMenuHeightHack = newhack;
        }
    }
}
