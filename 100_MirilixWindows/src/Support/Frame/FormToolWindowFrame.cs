namespace Mirilix.Windows.Support.Frame
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities.Interop;
    using Mirilix.Core.Utilities.UI;
    using Mirilix.Core.Utilities.UI.Support;
    using Mirilix.Windows.UI.Themes;

    /// <summary>
    /// <para>
    ///   FormToolWindowFrame is a replacement for FormCustomFrame and is intended to be a drop in replacement.
    /// </para>
    /// <para>
    ///   There are a few key differences:
    /// </para>
    /// <list type="bullet">
    ///   <item>
    ///     Everything differs in drawing.  FormCustomFrame has a fully custom drawn caption and border area.  This class allows the OS to handle
    ///     the caption and border area and deflects interaction to our application.  This means the caption and border will look native to the
    ///     OS vs a distinct Mirilix styled item.  We found in our model that we were already drawing behind the caption and border to provided
    ///     a Mirilix color which negated the point of fully custom drawn caption/border area.  Additionally, users complained about the caption.
    ///     It looked out of style with their operating system as there was no drop shadow applied (even on Aero enabled devices) that would
    ///     make the area more relative to Windows.  We initially provided a hackish mode to make FormCustomFrame have an accurate drop shadow
    ///     and then found we had lots of visual overlap bugs/glitches in the caption area as we used different methods to obtain the window
    ///     image caching to enable the drop shadow.  Visual studio renders the form frame and that makes notably saner and seamless to
    ///     look at as opposed to our hack.  If we want to make cache our own form, we would need to draw like an application on windows
    ///     with a combo drop shadow, chrome border, caption, borders, etc.  That duplicates a lot of work already done in the OS including
    ///     baking Aero resizing into our app in a sane fashion.  What we really needed was the native caption and border gunk so one would
    ///     have a fast moving, drop shadow'ing, thin border thickness which makes a huge difference in usability perception of an app, barely
    ///     any visual overlap (the border and caption are tiny) and a lot less maintenance as the new methodology requires less spooky knowledge
    ///     of GDI+ and System.Windows.Form's rendering system with regards to window images.
    ///   </item>
    ///   <item>
    ///     It maintains compatibility for our existing frame based activation scheme.  You still need to add ToolChrome to controls that might be clicked
    ///     when we utilize frame based activation.
    ///   </item>
    /// </list>
    /// </summary>
    public class FormToolWindowFrame : FormActivationBase
    {
        /// <summary>
        /// The height of the caption.
        /// </summary>
        public const int CAPTION_HEIGHT = 20;

        /// <summary>
        /// The recommended padding between content and edge of the window frame.
        /// </summary>
        private const int MARGIN = 4;

        /// <summary>
        /// Determines if a custom region has been set via SetWindowRgn.
        /// </summary>
        private bool _customRegionSet;

        /// <summary>
        ///     Determines if Glass (Aero, AeroPlus) is allowed on the window.
        /// </summary>
        private bool _isGlassAllowed;

        /// <summary>
        /// Determines whether or not the form has been Loaded.  This means the underlying Windows HWND has been created before this is true.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Determines whether the form may be sized.
        /// </summary>
        private bool _isSizable;

        /// <summary>
        /// The child control.
        /// </summary>
        private Control _content;

        /// <summary>
        /// A collection of key value pair controls and hooks.
        /// </summary>
        private Dictionary<Control, NonClientControlHook> _hooks;

        /// <summary>
        ///   Gets or sets whether the caption area is shown.
        /// </summary>
        public bool ForceShowCaption { get; set; }

        /// <summary>
        ///   Gets or sets if the form may be sized with resize vectors.
        /// </summary>
        public bool Sizable
        {
            get => _isSizable;

            set
            {
                if (_isSizable == value)
                {
                    return;
                }

                _isSizable = value;
                this.FormBorderStyle = _isSizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedToolWindow;
            }
        }

        /// <summary>
        ///   Gets or sets the child control size.
        /// </summary>
        public new Size ClientSize
        {
            // This throws if it is read before InitializeFrame has set the content.
            get => _content.Size;

            set
            {
                // The outer size is the content size plus two 3-pixel frame sides, the MARGIN
                // padding on each side, and the caption height. For example, content 200x100
                // without ForceShowCaption gives 214x114.
                var frameSize = 3;

                if (WindowState == FormWindowState.Maximized)
                {
                    // A maximized window has no frame, so only the margins and caption are added.
                    frameSize = 0;
                }

                var captionHeight = this.GetCaptionHeight(frameSize + MARGIN) - MARGIN;

                this.Size = new Size((frameSize * 2) + (MARGIN * 2) + value.Width, value.Height + frameSize + captionHeight + (MARGIN * 2));
            }
        }

        /// <summary>
        /// Gets the Create Parameters for the underlying HWND.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var screateParams = base.CreateParams;
                // WS_DLGFRAME together with WS_BORDER make up WS_CAPTION; removing them while
                // keeping WS_THICKFRAME leaves a resizable frame with no system caption from the
                // moment the handle is created.
                screateParams.Style &= ~(int)(User32.WindowStyles.WS_DLGFRAME | User32.WindowStyles.WS_BORDER);
                screateParams.Style |= (int)User32.WindowStyles.WS_THICKFRAME;
                return screateParams;
            }
        }

        /// <summary>
        /// <para>
        ///   Gets the suggested default client size inside the custom frame.
        /// </para>
        /// </summary>
        protected virtual Size PreferredContentSize => new Size(ClientSize.Width, ClientSize.Height);

        /// <summary>
        /// Gets the color of the border for the window.
        /// </summary>
        protected virtual Color BorderColor => BBTheme.Theme.RecessedUIColor;

        /// <summary>
        /// Gets the fade color of the border for the window.
        /// </summary>
        protected virtual Color FadeColor => BBTheme.Theme.RecessedUIColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormToolWindowFrame"/> class.
        /// </summary>
        public FormToolWindowFrame()
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // DWM composition exists only on Windows Vista and later, which report a major
                // version of 6 or higher; on older systems the flag stays false.
                Dwmapi.DwmIsCompositionEnabled(ref this._isGlassAllowed);
            }

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        ///     Initializes the frame with the content it hosts.
        /// </summary>
        /// <param name="content">The content to host inside the frame.</param>
        protected void InitializeFrame(Control content)
        {
            this._hooks = new Dictionary<Control, NonClientControlHook>();
            this._content = content;
            this.Controls.Add(content);
        }

        /// <summary>
        /// Adds a <see cref="NonClientControlHook"/> to all parents of a <see cref="Control"/>.   ToolChrome cannot properly propagate events beyond it's own parents in %99 of cases.
        /// If there are border shifts and a cast to a control will occur, we need to hook a <see cref="Control"/>.
        /// </summary>
        /// <param name="control">The control to hook all parents on.</param>
        /// <param name="mode">The mode.</param>
        /// <remarks>
        /// When we discover a parent control that has already been hooked, we stop settting border shifts for all controls above that parent, because
        /// most controls cannot propagate events to it's parent.
        /// </remarks>
        protected void AddHookRecursive(Control control, NonClientControlHook.NonClientPassthroughMode mode)
        {
            if (control == null)
            {
                return;
            }

            if (ReferenceEquals(control, this))
            {
                return;
            }

            // The search stops at the first ancestor that is already hooked, so each control gets
            // exactly one hook and the ancestors above it keep the mode they were given first.
            if (this._hooks.ContainsKey(control))
            {
                return;
            }

            var hook = new NonClientControlHook(control, mode);
            this._hooks.Add(control, hook);

            // Every parent is hooked with mode All, whatever mode the starting control was given.
            this.AddHookRecursive(control.Parent, NonClientControlHook.NonClientPassthroughMode.All);
        }

        /// <summary>
        /// Replaces the content of the window.
        /// </summary>
        /// <param name="content">The new content</param>
        protected void ReplaceContent(Control content)
        {
            if (this._content != null)
            {
                this.Controls.Remove(this._content);
            }

            this._content = content;
            this.Controls.Add(content);
        }

        private int GetCaptionHeight(int borderWidth)
        {
            if (!ForceShowCaption)
            {
                // Without a forced caption, the top inset is the same size as the side inset.
                return borderWidth;
            }

            return FormToolWindowFrame.CAPTION_HEIGHT;
        }

        /// <summary>
        ///     Fires on window creation post building the Windows HWND but pre rendering.
        /// </summary>
        /// <param name="e">The source event.</param>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Force update just in case it hasn't been called already.
                if (!this.DesignMode)
                {
                    this.UpdateFrame();
                }
            }
            finally
            {
                // The flag is set in finally, so OnResize starts working even if UpdateFrame
                // throws.
                this._isLoaded = true;
            }

            base.OnLoad(e);
        }

        /// <summary>
        ///     Updates the state of the frame when window styles or initial draw occur.
        /// </summary>
        private void UpdateFrame()
        {
            // Restore frame for OS geometry calculations.
            int currentStyle;

            if (_isGlassAllowed)
            {
                // A 1-pixel bottom margin keeps DWM drawing the shadow for a frame whose caption
                // has been removed. This must happen after the handle exists.
                var margins = new Dwmapi.MARGINS
                              {
                                  cxLeftWidth = 0,
                                  cxRightWidth = 0,
                                  cyTopHeight = 0,
                                  cyBottomHeight = 1
                              };

                // This must be manipulated externally to the Graphics obj
                Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref margins);
            }

            var ret = User32.GetWindowLong(this.Handle, (int)User32.WindowLongIndex.GWL_STYLE);
            int currentStyleInt = ret.ToInt32();
            currentStyle = currentStyleInt;

            var captionStyle = (int)(User32.WindowStyles.WS_DLGFRAME | User32.WindowStyles.WS_BORDER);

            /* Remove WS_CAPTION, add WS_THICKFRAME. */
            if ((currentStyleInt & captionStyle) == captionStyle)
            {
                currentStyle &= ~(int)(User32.WindowStyles.WS_DLGFRAME | User32.WindowStyles.WS_BORDER);
                currentStyle |= (int)User32.WindowStyles.WS_THICKFRAME;
            }

            if (currentStyleInt != currentStyle)
            {
                User32.SetWindowLong(
                        this.Handle,
                        (int)User32.WindowLongIndex.GWL_STYLE,
                        new IntPtr(currentStyle));
            }

            // SWP_FRAMECHANGED makes the system send WM_NCCALCSIZE again, so the new style takes
            // effect without moving, sizing or reordering the window.
            User32.SetWindowPos(
                    this.Handle,
                    IntPtr.Zero,
                    0,
                    0,
                    0,
                    0,
                    (int)(User32.SetWindowPosFlags.SWP_NOZORDER |
                          User32.SetWindowPosFlags.SWP_NOOWNERZORDER |
                          User32.SetWindowPosFlags.SWP_NOSIZE |
                          User32.SetWindowPosFlags.SWP_NOMOVE |
                          User32.SetWindowPosFlags.SWP_NOACTIVATE |
                          User32.SetWindowPosFlags.SWP_FRAMECHANGED));

            this.UpdateContents(this.Width, this.Height, this.WindowState == FormWindowState.Maximized);
        }

        /// <summary>
        /// Updates the contents and the focal point for the content render and internal management.
        /// </summary>
        /// <param name="width">The full width.</param>
        /// <param name="height">The full height.</param>
        /// <param name="isMaximized">If this window has been maximized.</param>
        protected virtual void UpdateContents(int width, int height, bool isMaximized)
        {
            if (this._content == null)
            {
                return;
            }

            // The inset is MARGIN plus the 3-pixel frame, or MARGIN alone when maximized. For
            // example, a 300x200 window without a forced caption puts the content at (7,7) with a
            // size of 286x186.
            var frameSize = FormToolWindowFrame.MARGIN + 3;

            if (isMaximized)
            {
                frameSize = FormToolWindowFrame.MARGIN;
            }

            var captionHeight = this.GetCaptionHeight(frameSize);

            this.SetContentBounds(new Rectangle(frameSize, captionHeight, width - (frameSize * 2), height - (captionHeight + frameSize)));
        }

        /// <summary>
        /// Sets the content bounds.
        /// </summary>
        /// <param name="bounds">The new bounds.</param>
        protected virtual void SetContentBounds(Rectangle bounds)
        {
            this._content.Bounds = bounds;
        }

        /// <summary>
        /// Fires on resize of the window.
        /// </summary>
        /// <param name="e">The source event.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (!this._isLoaded)
            {
                return;
            }

            if (_isGlassAllowed)
            {
                // With composition, layout is done here; without it, WINDOWPOSCHANGED does the
                // layout instead.
                this.UpdateContents(this.Width, this.Height, this.WindowState == FormWindowState.Maximized);
            }

            this.Refresh();
        }

        /// <summary>
        /// Renders the window.
        /// </summary>
        /// <param name="e">Paint parameters.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            var bordercolor = BorderColor;
            e.Graphics.Clear(bordercolor);

                var graphic = new Rectangle(Point.Empty, this.Size);

                // Padded graphic
                graphic.Inflate(new Size(-FormToolWindowFrame.MARGIN + 1, -FormToolWindowFrame.MARGIN + 1));

                using (var ui = new SolidBrush(BBTheme.Theme.UIBackgroundColor))
                {
                e.Graphics.FillRectangle(ui, graphic);
                }

            // Draw the bottom border.
            // Cannot clip, because that will punch holes in the region at odd times.
                using (var bottomBorderPen = new Pen(Color.FromArgb(254, bordercolor)))
                {
                    e.Graphics.DrawLine(bottomBorderPen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
                }

            var fadeColor = this.FadeColor;
            // The caption gradient is drawn only when a subclass returns a fade color that differs
            // from the border color.
            if (fadeColor != bordercolor)
            {
                var framesize = 3;

                if (this.WindowState == FormWindowState.Maximized)
                {
                    framesize = 0;
                }

                var captionHeight = this.GetCaptionHeight(framesize);

                if (captionHeight > 0)
                {
                    using (var cap = new LinearGradientBrush(new Point(0, 0), new Point(0, captionHeight), fadeColor, bordercolor))
                    {
                        e.Graphics.FillRectangle(cap, new Rectangle(0, 0, this.Width, captionHeight));
                    }
                }
            }
        }

        /// <summary>
        /// <para>
        ///     Intercepts and customizes the Win32 message handling.
        /// </para>
        /// <para>
        ///     Refer to the MSDN Windows developer reference for detailed explanation of all messages.
        /// </para>
        /// </summary>
        /// <param name="m">The message.</param>
        protected override void RealWndProc(ref Message m)
        {
            // don't touch me in design time.
            if (this.DesignMode)
            {
                base.RealWndProc(ref m);
                return;
            }

            switch (m.Msg)
            {
                // Eat the caption and frame drawing messages because we aren't drawing a caption.
                case (int)User32.WM.NCUAHDRAWCAPTION:
                case (int)User32.WM.NCUAHDRAWFRAME:
                    return;

                case (int)User32.WM.SETTEXT: case (int)User32.WM.SETICON:

                    // Pass these straight through without further handling.
                    base.RealWndProc(ref m);
                    return;

                case (int)User32.WM.NCCALCSIZE:
                    // For a WM_NCCALCSIZE with wParam 1, returning 0 without calling the base
                    // makes the whole proposed window rectangle the client area, so the form
                    // paints over where the system caption and border would be drawn.
                    if (m.WParam.ToInt32() == 1 && m.Result.ToInt32() == 0)
                    {
                        m.Result = new IntPtr(0);
                        return;
                    }

                    break;

                case (int)User32.WM.NCHITTEST:
                    // The screen coordinates are packed into lParam as two signed 16-bit values;
                    // casting each half to short keeps negative positions on monitors left of or
                    // above the primary one.
                    var xypos = unchecked((int)m.LParam.ToInt64());
                    var xpos = unchecked((short)(xypos & 0xFFFF));
                    var ypos = unchecked((short)((xypos >> 16) & 0xFFFF));
                    var hitTest = (int)User32.HT.CLIENT;

                    if (this.Sizable)
                    {
                        bool top = false, left = false, right = false, bottom = false;
                        var formBounds = this.Bounds;
                        // The hit-test band is 3 pixels, matching the frame size used by
                        // ClientSize and OnPaint; without ForceShowCaption the caption band is the
                        // same 3 pixels, so the top edge sizes the window and no strip drags it.
                        var captionHeight = this.GetCaptionHeight(3);

                        // Example: with ForceShowCaption and Top = 100, y 100 to 102 is the top
                        // resize edge and y 103 to 119 drags the window as a caption.
                        if (ypos >= formBounds.Top && ypos < formBounds.Top + captionHeight)
                        {
                            if (ypos < formBounds.Top + 3)
                            {
                                top = true;
                            }
                            else
                            {
                                hitTest = (int)User32.HT.CAPTION;
                            }
                        }
                        else if (ypos < formBounds.Bottom && ypos >= formBounds.Bottom - 3)
                        {
                            bottom = true;
                        }

                        // Horizontal and vertical edges are found separately so a point in both
                        // bands becomes a corner code such as TOPLEFT.
                        if (xpos >= formBounds.Left && xpos < formBounds.Left + 3)
                        {
                            left = true;
                        }
                        else if (xpos < formBounds.Right && xpos >= formBounds.Right - 3)
                        {
                            right = true;
                        }

                        if (top)
                        {
                            if (left)
                            {
                                hitTest = (int)User32.HT.TOPLEFT;
                            }
                            else if (right)
                            {
                                hitTest = (int)User32.HT.TOPRIGHT;
                            }
                            else
                            {
                                hitTest = (int)User32.HT.TOP;
                            }
                        }
                        else if (bottom)
                        {
                            if (left)
                            {
                                hitTest = (int)User32.HT.BOTTOMLEFT;
                            }
                            else if (right)
                            {
                                hitTest = (int)User32.HT.BOTTOMRIGHT;
                            }
                            else
                            {
                                hitTest = (int)User32.HT.BOTTOM;
                            }
                        }
                        else if (left)
                        {
                            hitTest = (int)User32.HT.LEFT;
                        }
                        else if (right)
                        {
                            hitTest = (int)User32.HT.RIGHT;
                        }
                    }
                    else
                    {
                        // A window that cannot be sized is dragged from any point, because the
                        // whole surface reports itself as caption.
                        hitTest = (int)User32.HT.CAPTION;
                    }

                    // The result is returned without calling the base handler, so the default hit
                    // test never overrides this one.
                    m.Result = new IntPtr(hitTest);
                    return;

                case (int)User32.WM.GETMINMAXINFO:
                    // The structure is copied out of lParam, changed, and written back by
                    // StructureToPtr below; changes to the local copy alone would have no effect.
                    var minmaxinfo = (User32.MINMAXINFO)m.GetLParam(typeof(User32.MINMAXINFO));

                    // m.LParam gives you pointers, so do not access weirdly like string or object it will break class interop semantics.
                    var hMonitor = User32.MonitorFromWindow(m.HWnd, (uint)User32.MonitorDefaultTo.MONITOR_DEFAULTTONEAREST);
                    var mi = new User32.MONITORINFO();

                    if (User32.GetMonitorInfo(hMonitor, mi))
                    {
                        FormCustomFrame.TaskBarDock dock;
                        bool hide;
                        int thickness;
                        IntPtr dockTaskBar;

                        // Gets additional information about window sizing from the task bar.
                        FormCustomFrame.GetTaskbarDockInfo(hMonitor, mi, out dock, out hide, out thickness, out dockTaskBar);

                        int sizeOffsetX = 0;
                        int sizeOffsetY = 0;
                        int posOffsetX = 0;
                        int posOffsetY = 0;

                        var tracMonitor = User32.MonitorFromWindow(dockTaskBar, (uint)User32.MonitorDefaultTo.MONITOR_DEFAULTTONEAREST);
                        var tracmi = new User32.MONITORINFO();
                        if (User32.GetMonitorInfo(tracMonitor, tracmi))
                        {
                            // If the task bar and the current screen are both primary or not primary, apply additional offsets.
                            if (((mi.dwFlags & 1) == 1 && (tracmi.dwFlags & 1) == 1) || FormsUtil.IsEightOrNewer)
                            {
                                // An auto-hidden taskbar gets a 1 pixel gap on its docked edge, so
                                // the maximized window does not cover that edge.
                                if (hide)
                                {
                                    switch (dock)
                                    {
                                        case FormCustomFrame.TaskBarDock.Left:
                                            posOffsetX = 1;
                                            sizeOffsetX = -1;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Right:
                                            sizeOffsetX = -1;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Top:
                                            posOffsetY = 1;
                                            sizeOffsetY = -1;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Bottom:
                                            sizeOffsetY = -1;
                                            break;
                                    }
                                }
                                else
                                {
                                    // We want to use -thickness as it will allow the clipping the only represents the width of the window.
                                    switch (dock)
                                    {
                                        case FormCustomFrame.TaskBarDock.Left:
                                            posOffsetX = thickness;
                                            sizeOffsetX = -thickness;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Right:
                                            // Example: a 40 pixel taskbar on the left or right
                                            // makes the maximized width 40 pixels narrower than
                                            // the screen.
                                            sizeOffsetX = -thickness;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Top:
                                            posOffsetY = thickness;
                                            sizeOffsetY = -thickness;
                                            break;

                                        case FormCustomFrame.TaskBarDock.Bottom:
                                            sizeOffsetY = -thickness;
                                            break;
                                    }
                                }
                            }
                        }

                        /* Set window size to borders */
                        var rcpScr = Screen.PrimaryScreen.Bounds;
                        if (FormsUtil.IsEightOrNewer)
                        {
                            var screenBounds = Screen.FromHandle(m.HWnd).Bounds;
                            // The maximized position is taken from the primary screen, while on
                            // this path the size comes from the monitor holding the window.
                            minmaxinfo.ptMaxPosition.x = rcpScr.X + posOffsetX;
                            minmaxinfo.ptMaxPosition.y = rcpScr.Y + posOffsetY;
                            minmaxinfo.ptMaxSize.x = screenBounds.Width + sizeOffsetX;
                            minmaxinfo.ptMaxSize.y = screenBounds.Height + sizeOffsetY;

                            // The tracking limit is capped only while maximized, so a restored
                            // window can still be sized freely.
                            if (IsWindowMaximized(m.HWnd))
                            {
                                minmaxinfo.ptMaxTrackSize.x = screenBounds.Width + sizeOffsetX;
                                minmaxinfo.ptMaxTrackSize.y = screenBounds.Height + sizeOffsetY;
                            }
                        }
                        else
                        {
                            minmaxinfo.ptMaxPosition.x = rcpScr.X + posOffsetX;
                            minmaxinfo.ptMaxPosition.y = rcpScr.Y + posOffsetY;
                            minmaxinfo.ptMaxSize.x = rcpScr.Width + sizeOffsetX;
                            minmaxinfo.ptMaxSize.y = rcpScr.Height + sizeOffsetY;
                        }
                    }

                    // The last argument of true frees the old contents at lParam before the
                    // structure is written back.
                    Marshal.StructureToPtr(minmaxinfo, m.LParam, true);
                    break;

                case (int)User32.WM.WINDOWPOSCHANGED:
                    var isMaximized = IsWindowMaximized(m.HWnd);

                    // Without composition there is no system frame shadow, so the content is laid
                    // out here and a rectangular region clips the window to its own size.
                    if (!this._isGlassAllowed)
                    {
                        var pos = (User32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(User32.WINDOWPOS));

                        this.UpdateContents(pos.cx, pos.cy, isMaximized);
                        var windowRegion = GDI32.CreateRectRgn(0, 0, pos.cx, pos.cy);

                        // The system owns the region after SetWindowRgn, so the handle is not
                        // deleted here; the flag lets composition changes clear it later.
                        User32.SetWindowRgn(m.HWnd, windowRegion, User32.IsWindowVisible(m.HWnd));
                        this._customRegionSet = true;
                    }

                    break;

                case (int)User32.WM.NCACTIVATE:
                    // Passing -1 in lParam keeps the non-client area from being repainted on
                    // activation changes, which would otherwise draw over the custom frame.
                    m.LParam = new IntPtr(-1);
                    break;

                case (int)User32.WM.WM_DWMCOMPOSITIONCHANGED:
                    var oldIsGlassAllowed = this._isGlassAllowed;

                    Dwmapi.DwmIsCompositionEnabled(ref this._isGlassAllowed);

                    if (oldIsGlassAllowed != this._isGlassAllowed)
                    {
                        if (this._isGlassAllowed)
                        {
                            // When composition turns on, the custom region is removed by passing a
                            // null region, so the system frame and shadow can show again.
                            if (this._customRegionSet)
                            {
                                User32.SetWindowRgn(this.Handle, IntPtr.Zero, User32.IsWindowVisible(this.Handle));
                                this._customRegionSet = false;
                            }
                        }
                        else
                        {
                            // When composition turns off, the extended frame is reset to zero
                            // margins before UpdateFrame rebuilds the styles.
                            var margins = new Dwmapi.MARGINS();
                            margins.cxLeftWidth = 0;
                            margins.cxRightWidth = 0;
                            margins.cyTopHeight = 0;
                            margins.cyBottomHeight = 0;
                            Dwmapi.DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                        }

                        // UpdateFrame is only called when the composition state really changed, so
                        // repeated notifications do not restyle the window.
                        this.UpdateFrame();
                    }

                    break;
                case (int)User32.WM.ERASEBKGND:
                    // Returning 1 reports the background as erased; OnPaint clears the whole
                    // surface, so skipping the default erase avoids flicker.
                    m.Result = new IntPtr(1);
                    return;

                default:
                    break;
            }

            base.RealWndProc(ref m);
        }

        /// <summary>
        /// Determines whether the specified window is maximized.
        /// </summary>
        /// <param name="hwnd">The HWND.</param>
        /// <returns>True, if it the window is maximized; otherwise false.</returns>
        private static bool IsWindowMaximized(IntPtr hwnd)
        {
            var isMaximized = false;
            var wPlace = new User32.WINDOWPLACEMENT();

            if (User32.GetWindowPlacement(hwnd, wPlace))
            {
                // If GetWindowPlacement fails, the window is treated as not maximized.
                isMaximized = wPlace.showCmd == (int)User32.WindowShowState.SW_SHOWMAXIMIZED;
            }

            return isMaximized;
        }
    }
}
