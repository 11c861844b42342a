/*
 * Hosts one child control inside a docked strip that the user can resize by dragging a thin slider
 * edge, collapse down to the slider's width, and restore. ResizeContainers places the child beside
 * the slider strip. CalculateSliderRects computes the slider and grab-panel rectangles and then
 * moves a floating ExtenderButton, a layered window that draws the round grab handle over the
 * panel even where the panel reaches past this control. Mouse events from that window are mapped
 * into this control's coordinates and go through the same OnMouseDown, OnMouseMove and OnMouseUp
 * logic. Sizes set before load are held and applied in OnLoad, and extender work waits until
 * OnInitialized runs via BeginInvoke.
 */
namespace Mirilix.Framework.Dock
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using Microsoft.Win32;
  using Redline;
  using Mirilix.Utilities.GUI.Support;
  using Mirilix.Utilities.Interop;
  using System.Runtime.CompilerServices;

  public class DockSlider : UserControl
  {
    public DockSlider()
    {
      InitializeComponent();

      // With Opaque set, the background is not erased; OnPaint fills only the slider strip, and
      // the rest of the client area is left to the child laid out in ResizeContainers.
      SetStyle(ControlStyles.Opaque, true);

      m_pControl = null;
      m_nSaveSizeOrOffset = 0;
      m_fCollapsed = false;
      m_nDragAmount = 0;
      m_nHoverState = SliderActiveState.None;
      m_iSliderMax = 0;
      m_bInitialized = false;
      m_nMyWidth = 0;
      m_nMyHeight = 0;
      m_bCrossThread = null;
      m_bHookedDisplaySettingsChanged = false;
      m_bSupportBottomButtons = false;
      m_extender = null;
      m_oControlCenter = null;
      m_timer = null;
      m_lastMove = DateTime.MinValue;
      m_bIgnoreTransparency = false;
      m_bWaitingThreadSwitch = false;

      // The minimum equals the slider strip size, which is also the collapsed width or height.
      MinimumSize = new Size(Constants.SLIDER_WIDTH, Constants.SLIDER_WIDTH);
    }

	  /// <summary>
	  /// ResizeContainers uses m_pControl without a null check, so this must run before any layout
	  /// pass. ResumeLayout(false) avoids forcing a layout here.
	  /// </summary>
	  public void SetChild(Control pChild)
    {
      m_pControl = pChild;
      SuspendLayout();
      Controls.Add(m_pControl);
      ResumeLayout(false);
    }

    /// <summary>
    /// The grab panel is centered on this control's midpoint after it is mapped into this control's
    /// coordinates. Its Resize event recomputes the rectangles so the panel follows it. A null
    /// argument throws when the handler is attached.
    /// </summary>
    public void SetCenterControl(Control pControl)
    {
      m_oControlCenter = pControl;
      m_oControlCenter.Resize += new EventHandler(OnCenterControlResize);
    }

    /// <summary>
    /// Recomputes only once the extender exists or m_bCrossThread has been set to false; before
    /// either, a resize of the center control has no effect here.
    /// </summary>
    void OnCenterControlResize(Object a, EventArgs b)
    {
      if (m_extender != null || (m_bCrossThread.HasValue && m_bCrossThread.Value == false))
        CalculateSliderRects();
    }

    public event Handler OnCollapse;

    public event Handler OnUncollapse;

    /// <summary>
    /// Raised with true for the left corner zone and false for the right corner zone of a
    /// bottom-docked slider (see OnMouseDown).
    /// </summary>
    public event HandlerBool OnBottomButtonsClicked;

    /// <summary>
    /// Upper bound in pixels for a dragged size and for the size restored from collapse.
    /// </summary>
    public int SliderMax
    {
      get { return m_iSliderMax; }
      set
      {
        m_iSliderMax = value;
      }
    }

    public bool SupportBottomButtons
    {
      get { return m_bSupportBottomButtons; }
      set
      {
        m_bSupportBottomButtons = value;
      }
    }

    /// <summary>
    /// When true, OnResize neither lays out the child nor repaints.
    /// </summary>
    public bool SkipResizeContainers
    {
      get { return m_bSkipResize; }
      set { m_bSkipResize = value; }
    }

    /// <summary>
    /// Queried in OnPaint to pick the direction of each corner triangle; with no handler both sides
    /// use LeftFrontRightFront.
    /// </summary>
    public delegate BottomDockState HandlerRetBottomDockState();
    public event HandlerRetBottomDockState OnBottomButtonsQuery;

    /// <summary>
    /// Collapse and UnCollapse both call SetCollapseHelper, which toggles from the current state;
    /// the guards turn a call for the state already in effect into a no-op.
    /// </summary>
    public void Collapse()
    {
      if (m_fCollapsed)
        return;

      SetCollapseHelper(false);
    }

    public void UnCollapse()
    {
      if (!m_fCollapsed)
        return;

      SetCollapseHelper(false);
    }

    /// <summary>
    /// The private setter is only reached from size checks; events fire only when the value
    /// actually changes, so repeated assignments raise nothing.
    /// </summary>
    public bool Collapsed
    {
      get { return m_fCollapsed; }
      private set
      {
        if ( value != m_fCollapsed )
        {
          m_fCollapsed = value;

          if (m_fCollapsed)
          {
            if (OnCollapse != null)
              OnCollapse();
          }
          else
          {
            if (OnUncollapse != null)
              OnUncollapse();
          }
        }
      }
    }

    /// <summary>
    /// Size recorded before collapsing or at drag start; restoring reads it, capped at SliderMax.
    /// </summary>
    public int StoredSize
    {
      get { return m_nSaveSizeOrOffset; }
      set { m_nSaveSizeOrOffset = value; }
    }

    /// <summary>
    /// Toggles collapse. Restoring uses the smaller of the stored size and SliderMax, so a stored
    /// width of 300 with SliderMax 250 reopens at 250. Collapsing stores the current size first
    /// unless pDimsSet is true, which OnMouseUp passes because OnMouseDown already stored the
    /// pre-drag size.
    /// </summary>
    void SetCollapseHelper(bool pDimsSet)
    {
      int iWidth, iHeight;
      switch (Dock)
      {
        case DockStyle.Left:
        case DockStyle.Right:
          if (m_fCollapsed)
            SetWidth(Math.Min(m_nSaveSizeOrOffset, m_iSliderMax));
          else
          {
            if (pDimsSet == false)
              m_nSaveSizeOrOffset = Width;
            SetWidth(Constants.SLIDER_WIDTH);
          }
          break;
        case DockStyle.Top:
        case DockStyle.Bottom:
          if (m_fCollapsed)
            SetHeight(Math.Min(m_nSaveSizeOrOffset, m_iSliderMax));
          else
          {
            if (pDimsSet == false)
              m_nSaveSizeOrOffset = Height;
            SetHeight(Constants.SLIDER_WIDTH);
          }
          break;
      }

      // Collapsed is derived from the resulting size, not from the branch taken. Before
      // initialization the pending size fields are read because SetWidth and SetHeight only stored
      // them. For Fill or None neither switch matches and only the repaint can happen.
      switch (Dock)
      {
        case DockStyle.Left:
        case DockStyle.Right:
          iWidth = m_bInitialized ? Width : m_nMyWidth;
          Collapsed = (iWidth == Constants.SLIDER_WIDTH);
          break;
        case DockStyle.Top:
        case DockStyle.Bottom:
          iHeight = m_bInitialized ? Height : m_nMyHeight;
          Collapsed = (iHeight == Constants.SLIDER_WIDTH);
          break;
      }

      if (m_bInitialized)
        Refresh();   // repaint, otherwise the background will be changed
    }

    /// <summary>
    /// The grab panel is four slider widths long and two slider widths deep.
    /// </summary>
    static private int g_iExtenderSize = Constants.SLIDER_WIDTH * 4;

	  /// <summary>
	  /// Builds the full-length slider strip and the grab panel for the current dock side, then
	  /// repositions the extender. With Height 400 and no center control, a Left or Right panel
	  /// spans y from 200 - 2·SLIDER_WIDTH to 200 + 2·SLIDER_WIDTH. Top and other styles get empty
	  /// rectangles, which also stops OnPaint from drawing.
	  /// </summary>
	  public void CalculateSliderRects()
    {
      int nPanelY;
      switch (Dock)
      {
        case DockStyle.Left:
          {
            nPanelY = Height / 2;
            if (m_oControlCenter != null)
            {
              // The point goes through screen coordinates because the center control need not be a
              // child of this control; the resulting Y can fall outside this control's height.
              Point ptLoc = PointToClient(m_oControlCenter.PointToScreen(new Point(0, m_oControlCenter.Height / 2)));
              nPanelY = ptLoc.Y;
            }

            m_recSlider = new Rectangle(Width - Constants.SLIDER_WIDTH, 0, Constants.SLIDER_WIDTH, Height);
            // The panel starts at the strip and is two slider widths deep, so it ends one slider
            // width past the right edge, over the area the extender window covers.
            m_recPanel = new Rectangle(Width - Constants.SLIDER_WIDTH, nPanelY - g_iExtenderSize / 2,
                                       g_iExtenderSize / 2, g_iExtenderSize);
            break;
          }

        case DockStyle.Right:
          {
            nPanelY = Height / 2;
            if (m_oControlCenter != null)
            {
              Point ptLoc = PointToClient(m_oControlCenter.PointToScreen(new Point(0, m_oControlCenter.Height / 2)));
              nPanelY = ptLoc.Y;
            }

            m_recSlider = new Rectangle(0, 0, Constants.SLIDER_WIDTH, Height);
            // Mirror of the left case: x = SLIDER_WIDTH - 2·SLIDER_WIDTH puts the panel's left
            // edge one slider width left of the control.
            m_recPanel = new Rectangle(Constants.SLIDER_WIDTH - g_iExtenderSize / 2, nPanelY - g_iExtenderSize / 2,
                                       g_iExtenderSize / 2, g_iExtenderSize);
            break;
          }

        case DockStyle.Bottom:
          {
            int nPanelX;
            nPanelX = Width / 2;
            if (m_oControlCenter != null)
            {
              nPanelX = PointToClient(m_oControlCenter.PointToScreen(new Point(m_oControlCenter.Width / 2, 0))).X;
            }

            m_recSlider = new Rectangle(0, 0, Width, Constants.SLIDER_WIDTH);
            // y = SLIDER_WIDTH - 2·SLIDER_WIDTH starts the panel one slider width above the
            // control's top edge.
            m_recPanel = new Rectangle(nPanelX - g_iExtenderSize / 2, Constants.SLIDER_WIDTH - g_iExtenderSize / 2,
                                       g_iExtenderSize, g_iExtenderSize / 2);
            break;
          }

        default:
          m_recSlider = Rectangle.Empty;
          m_recPanel = Rectangle.Empty;
          break;
      }
      AdjustExtender(false);
    }


    /// <summary>
    /// Creates the extender on the first call and later moves, shows or hides it over m_recPanel in
    /// screen coordinates. It does nothing before OnInitialized, or after m_bCrossThread was set to
    /// false because no parent form was found.
    /// </summary>
    void AdjustExtender(bool fImmediate)
    {
      if (!m_bInitialized)
        return;

      if (m_bCrossThread != null && m_bCrossThread.Value == false)
        return;

      // The panel's top-left corner on screen is where the layered window is placed.
      Point ptPanel = PointToScreen(m_recPanel.Location);

      if (m_extender == null)
      {
        Form pForm = FindForm();
        // When no parent form exists this stays false, and this and every later call return
        // without creating the extender.
        m_bCrossThread = (pForm != null);
        if (!m_bCrossThread.Value)
          return;

        m_extender = new ExtenderButton(Dock, m_recPanel.Size);
        // Showing with an owner keeps the extender window above the application's parent control.
        m_extender.Show(Redline.Core.ParentControl as IWin32Window);

        m_extender.SetLocationPaint(ptPanel);
        // Forwarding these events lets a press or drag on the handle act like one on the slider.
        m_extender.MouseDown += new MouseEventHandler(OnExtenderMouseDown);
        m_extender.MouseUp += new MouseEventHandler(OnExtenderMouseUp);
        m_extender.MouseMove += new MouseEventHandler(OnExtenderMouseMove);

        // The system event is static, so the flag keeps it to one subscription across extender
        // recreation; Dispose removes it.
        if (m_bHookedDisplaySettingsChanged == false)
        {
          m_bHookedDisplaySettingsChanged = true;
          SystemEvents.DisplaySettingsChanged += new EventHandler(OnSystemDisplaySettingsChanged);
        }

        if (pForm != null)
        {
          // Removing before adding keeps a single subscription, because delegates to the same
          // target and method compare equal and this branch runs again whenever the extender is
          // recreated.
          pForm.Move -= new EventHandler(OnHookedFormMove);
          pForm.Move += new EventHandler(OnHookedFormMove);
        }
        else
        {
          m_bWaitingThreadSwitch = true;
          m_timer = new Timer();
          m_timer.Interval = 50;
          m_timer.Tick += new EventHandler(OnLocationTimerTick);
          m_timer.Start();
        }
      }
      else
      {
        bool isImageShown = m_extender.IsImageShown;
        // Repaints at the new position only when the target point changed, and records the time of
        // the move.
        if (m_extender.GetLocationBottomLeftControlSpace() == ptPanel)
        {
          if (m_bWaitingThreadSwitch && !isImageShown)
          {
            if ((DateTime.Now - m_lastMove).TotalMilliseconds > 500d)
            {
              m_extender.ClearTransparent();
              m_bIgnoreTransparency = false;
            }
          }
        }
        else
        {
          if (m_bWaitingThreadSwitch && isImageShown)
          {
            if (fImmediate)
            {
              m_bIgnoreTransparency = true;
              m_extender.SetTransparent();
            }
          }

          m_extender.ApplyPaint(ptPanel);

          m_lastMove = DateTime.Now;
        }

        // Unless transparency is forced, the handle is hidden when its bounds, shrunk by 3 pixels
        // per side, are not fully inside the parent control's screen rectangle. It is shown again
        // once they are and this control is visible. The 3-pixel margin allows small overlaps at
        // the edge.
        if (!m_bIgnoreTransparency)
        {
          Rectangle recForm = Redline.Core.ParentControl.RectangleToScreen(Redline.Core.ParentControl.ClientRectangle);
          Rectangle recExtender = m_extender.Bounds;
          recExtender.Inflate(-3, -3);
          if (recForm.Contains(recExtender))
          {
            if (isImageShown == false)
            {
              if (Visible)
                m_extender.ClearTransparent();
            }
          }
          else
          {
            if (isImageShown)
              m_extender.SetTransparent();
          }
        }
        if ( m_bWaitingThreadSwitch && fImmediate == false )
        {
          m_timer.Stop();
          m_timer.Start();
        }
      }
    }

    /// <summary>
    /// Moving the form shifts this control on screen without resizing it, so the extender is
    /// repositioned here.
    /// </summary>
    void OnHookedFormMove(object sender, EventArgs e)
    {
      AdjustExtender(false);
    }

	  /// <summary>
	  /// Hides or shows the handle by swapping in a fully transparent bitmap while the window stays
	  /// open. It does nothing before the extender exists.
	  /// </summary>
	  public void SetExtenderVisible(bool pVisible)
    {
      if (m_extender != null)
      {
        if (pVisible)
          m_extender.ClearTransparent();
        else
          m_extender.SetTransparent();
      }
    }

    /// <summary>
    /// Borderless layered tool window that paints the grab handle with per-pixel alpha. It holds a
    /// normal, a highlighted and a lazily created transparent bitmap. m_bmpCurrent marks which one
    /// is shown, and m_hBitmap is the GDI handle made from it.
    /// </summary>
    private class ExtenderButton : Form
    {
      /// <summary>
      /// When the OS major version is below 6, ApplyPaint also sets the form's Location, not only
      /// the layered window position.
      /// </summary>
      private readonly static bool m_fHackLocationPaint = Environment.OSVersion.Version.Major < 6;

      private const int WM_MOUSEACTIVATE = 0x21;
      private const int WM_NCHITTEST = 0x84;
      private const int WM_EXITSIZEMOVE = 0x232;

      public const Int32 ULW_COLORKEY = 0x00000001;
      public const Int32 ULW_ALPHA = 0x00000002;
      public const Int32 ULW_OPAQUE = 0x00000004;
      public const Byte AC_SRC_OVER = 0x00;
      public const Byte AC_SRC_ALPHA = 0x01;

      private Bitmap m_bmpCurrent;
      private Bitmap m_bmpExtender;
      private Bitmap m_bmpExtenderHilighted;
      private Bitmap m_bmpExtenderTransparent;
      /// <summary>
      /// The bitmap that was shown before SetTransparent, put back by ClearTransparent.
      /// </summary>
      private Bitmap m_bmpStoreBeforeTransparent;

      private Size m_szExtender;
      private Point m_ptLocation;
      private DockStyle m_nDock;

      /// <summary>
      /// Owned GDI bitmap handle from GetHbitmap; it is released with DeleteObject when replaced
      /// and on dispose.
      /// </summary>
      private IntPtr m_hBitmap = IntPtr.Zero;

      /// <summary>
      /// Only builds the bitmaps; nothing is shown until SetLocationPaint selects the normal bitmap
      /// and places the window. The temporary brush is disposed once its bitmap is drawn.
      /// </summary>
      internal ExtenderButton(DockStyle pDock, Size pSize)
      {
        ShowInTaskbar = false;
        MaximizeBox = false;

        m_nDock = pDock;
        m_bmpCurrent = null;
        m_hBitmap = IntPtr.Zero;
        Brush oBrush = new SolidBrush(ColorUtil.BB_BLUE10);
        m_bmpExtender = CreateBitmap(pDock, pSize, oBrush);
        oBrush.Dispose();
        m_szExtender = pSize;

        m_bmpExtenderHilighted = CreateBitmap(pDock, pSize, ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate);
      }

      /// <summary>
      /// Called once by AdjustExtender right after Show, to set the position and display the normal
      /// handle.
      /// </summary>
      internal void SetLocationPaint(Point pLoc)
      {
        m_ptLocation = pLoc;
        SetBmp(m_bmpExtender, m_ptLocation);
      }

      /// <summary>
      /// Hides Form.Bounds with the stored screen position and the panel size, without the 2-pixel
      /// bitmap margin; AdjustExtender uses it for its containment test.
      /// </summary>
      internal new Rectangle Bounds
      {
        get { return new Rectangle(m_ptLocation, m_szExtender); }
      }

      /// <summary>
      /// Draws a half-disc with its straight edge on the slider side and the arc bulging away from
      /// it, plus a white dot one slider width across (g_iExtenderSize / 4) centered in pSize. For
      /// Left the ellipse spans x from -Width to +Width, and sweeping from -90 by 180 degrees keeps
      /// its right half. The bitmap has a 2-pixel margin beyond pSize. A dock style with no case
      /// gets only the dot.
      /// </summary>
      private Bitmap CreateBitmap(DockStyle pDockStyle, Size pSize, Brush pBrush)
      {
        Bitmap bitmap = new Bitmap(pSize.Width + 2, pSize.Height + 2);
        Graphics g = Graphics.FromImage(bitmap);
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.PixelOffsetMode = PixelOffsetMode.Half;
        GraphicsPath path = new GraphicsPath();

        switch (pDockStyle)
        {
          case DockStyle.Left:
            path.AddLine(0, pSize.Height, 0, 0);
            path.AddArc(-pSize.Width, 0, pSize.Width * 2, pSize.Height, -90, 180);
            break;
          case DockStyle.Right:
            path.AddLine(pSize.Width, pSize.Height, pSize.Width, 0);
            path.AddArc(0, 0, pSize.Width * 2, pSize.Height, -90, -180);
            break;
          case DockStyle.Bottom:
            path.AddLine(0, pSize.Height, pSize.Width, pSize.Height);
            path.AddArc(0, 0, pSize.Width, pSize.Height * 2, 0, -180);
            break;
        }

        g.FillPath(pBrush, path);
        path.Dispose();
        float fSmallerern = (float)g_iExtenderSize / 4.0f;
        g.FillEllipse(Brushes.White, (pSize.Width - fSmallerern) / 2, (pSize.Height - fSmallerern) / 2, fSmallerern, fSmallerern);

        g.Dispose();
        return bitmap;
      }

      /// <summary>
      /// False only while the transparent bitmap is current. Before the first SetBmp both fields
      /// are null, so it also reports false then.
      /// </summary>
      public bool IsImageShown
      {
        get { return ( m_bmpCurrent != m_bmpExtenderTransparent ); }
      }

      /// <summary>
      /// Swaps in a fully transparent bitmap the size of the current one, created on first use, and
      /// records the shown bitmap for ClearTransparent. The early return keeps a second call from
      /// recording the transparent bitmap as the one to restore.
      /// </summary>
      public void SetTransparent()
      {
        if (m_bmpCurrent == m_bmpExtenderTransparent)
          return;
        if (m_bmpExtenderTransparent == null)
        {
          m_bmpExtenderTransparent = new Bitmap(m_bmpCurrent.Width, m_bmpCurrent.Height);
          Graphics g = Graphics.FromImage(m_bmpExtenderTransparent);
          g.Clear(Color.Transparent);
          g.Dispose();
        }
        m_bmpStoreBeforeTransparent = m_bmpCurrent;
        SetBmp(m_bmpExtenderTransparent, m_ptLocation);
      }

      /// <summary>
      /// No-op unless the transparent bitmap is current and a previous bitmap was recorded.
      /// </summary>
      public void ClearTransparent()
      {
        if (m_bmpCurrent != m_bmpExtenderTransparent)
          return;
        if (m_bmpStoreBeforeTransparent == null)
          return;
        SetBmp(m_bmpStoreBeforeTransparent, m_ptLocation);
      }

      /// <summary>
      /// Frees the old GDI handle before creating a new one, so only one is held at a time, then
      /// repaints at the given screen point. GetHbitmap is passed a fully transparent background
      /// color.
      /// </summary>
      private void SetBmp(Bitmap pBmp, Point locationBottomLeftControlSpace)
      {
        if (m_hBitmap != IntPtr.Zero)
        {
          GDI32.DeleteObject( m_hBitmap );
          m_hBitmap = IntPtr.Zero;
        }
        m_bmpCurrent = pBmp;
        m_hBitmap = pBmp.GetHbitmap(Color.FromArgb(0));

        ApplyPaint(locationBottomLeftControlSpace);
      }

      /// <summary>
      /// Pushes the current bitmap to the layered window at the given screen point. ULW_ALPHA with
      /// AC_SRC_ALPHA and constant alpha 255 blends each pixel by its own alpha, so the transparent
      /// bitmap makes the still-open window invisible. The position is stored even when no bitmap
      /// is ready yet.
      /// </summary>
      internal void ApplyPaint(Point locationBottomLeftControlSpace)
      {
        m_ptLocation = locationBottomLeftControlSpace;

        if ( m_fHackLocationPaint )
          Location = locationBottomLeftControlSpace;

        if (m_bmpCurrent == null || m_hBitmap == IntPtr.Zero)
          return;

        int width = m_bmpCurrent.Width;
        int height = m_bmpCurrent.Height;

        this.Width = width;
        this.Height = height;

        // UpdateLayeredWindow takes its source from a memory DC that is compatible with the window
        // DC and has the bitmap selected into it. The finally block restores the old selection and
        // frees both DCs even if a call fails.
        IntPtr screenDc = User32.GetDC(Handle);
        IntPtr hMemDC = GDI32.CreateCompatibleDC(screenDc);
        IntPtr hOldBitmap = IntPtr.Zero;
        IntPtr hOldObj = IntPtr.Zero;
        try
        {
          hOldObj = GDI32.SelectObject(hMemDC, m_hBitmap);

          User32.SIZE size = new User32.SIZE(width, height);
          User32.POINT pointSource = new User32.POINT(0, 0);
          User32.POINT topPos = new User32.POINT(locationBottomLeftControlSpace.X, locationBottomLeftControlSpace.Y);
          User32.BLENDFUNCTION blend = new User32.BLENDFUNCTION();
          blend.BlendOp = (byte)AC_SRC_OVER;
          blend.BlendFlags = 0;
          blend.SourceConstantAlpha = 255;
          blend.AlphaFormat = (byte)AC_SRC_ALPHA;

          User32.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, hMemDC, ref pointSource, 0, ref blend, ULW_ALPHA);
        }
        finally
        {
          User32.ReleaseDC(Handle, screenDc);
          if (hOldObj != IntPtr.Zero)
            GDI32.SelectObject(hMemDC, hOldObj);
          GDI32.DeleteDC(hMemDC);
        }
      }

      internal Point GetLocationBottomLeftControlSpace()
      {
        return m_ptLocation;
      }

      /// <summary>
      /// Hit-test, exit-size-move and mouse-activate messages get fixed results here and never
      /// reach the base Form's handling.
      /// </summary>
      protected override void WndProc(ref Message m)
      {
        switch (m.Msg)
        {
          case WM_NCHITTEST:
            m.Result = new IntPtr(1);
            break;
          case WM_EXITSIZEMOVE:
            m.Result = new IntPtr(0);
            break;
          case WM_MOUSEACTIVATE:
            m.Result = new IntPtr(3);
            break;
          default:
            base.WndProc(ref m);
            break;
        }
      }

      /// <summary>
      /// Hovering shows the highlighted bitmap and leaving shows the normal one again. Each swap
      /// happens only when needed, so the GDI handle is not rebuilt on every event.
      /// </summary>
      protected override void OnMouseEnter(EventArgs e)
      {
        base.OnMouseEnter(e);
        if (m_bmpCurrent != m_bmpExtenderHilighted)
          SetBmp(m_bmpExtenderHilighted, m_ptLocation);
      }

      protected override void OnMouseLeave(EventArgs e)
      {
        base.OnMouseLeave(e);
        if (m_bmpCurrent != m_bmpExtender)
          SetBmp(m_bmpExtender, m_ptLocation);
      }

      /// <summary>
      /// Disposes the bitmaps this window created and its GDI handle. m_bmpCurrent and
      /// m_bmpStoreBeforeTransparent only point at those bitmaps, so they are just cleared.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        base.Dispose(disposing);

        if (disposing)
        {
          m_bmpCurrent = null;

          if (m_bmpExtender != null)
          {
            m_bmpExtender.Dispose();
            m_bmpExtender = null;
          }

          if (m_bmpExtenderHilighted != null)
          {
            m_bmpExtenderHilighted.Dispose();
            m_bmpExtenderHilighted = null;
          }

          if (m_bmpExtenderTransparent != null)
          {
            m_bmpExtenderTransparent.Dispose();
            m_bmpExtenderTransparent = null;
          }
          m_bmpStoreBeforeTransparent = null;

          if (m_hBitmap != IntPtr.Zero)
          {
            GDI32.DeleteObject(m_hBitmap);
            m_hBitmap = IntPtr.Zero;
          }
        }
      }

      protected override CreateParams CreateParams
      {
        get
        {
          CreateParams fParams = base.CreateParams;
          fParams.ExStyle |= 0x80000; // layered window
          fParams.ExStyle |= 0x80; // tool window

          return fParams;
        }
      }

      /// <summary>
      /// Keeps m_ptLocation in step when Location is set, as ApplyPaint does when
      /// m_fHackLocationPaint is true.
      /// </summary>
      protected override void OnLocationChanged(EventArgs e)
      {
        base.OnLocationChanged(e);

        if (IsHandleCreated)
          m_ptLocation = base.Location;
      }
	  }

    /// <summary>
    /// Maps the point from extender coordinates to this control's coordinates through screen space
    /// and runs the normal press logic. The point can lie outside this control, where only
    /// m_recPanel reaches.
    /// </summary>
    private void OnExtenderMouseDown(object sender, MouseEventArgs e)
    {
      Point ptField = PointToClient(m_extender.PointToScreen(e.Location));
      MouseEventArgs e1 = new MouseEventArgs(e.Button, e.Clicks, ptField.X, ptField.Y, e.Delta);
      OnMouseDown(e1);
    }

    private void OnExtenderMouseUp(object sender, MouseEventArgs e)
    {
      Point ptField = PointToClient(m_extender.PointToScreen(e.Location));
      MouseEventArgs e1 = new MouseEventArgs(e.Button, e.Clicks, ptField.X, ptField.Y, e.Delta);
      OnMouseUp(e1);
    }

    private void OnExtenderMouseMove(object sender, MouseEventArgs e)
    {
      Point ptField = PointToClient(m_extender.PointToScreen(e.Location));
      MouseEventArgs e1 = new MouseEventArgs(e.Button, e.Clicks, ptField.X, ptField.Y, e.Delta);
      OnMouseMove(e1);
    }

	  /// <summary>
	  /// Places the child beside the slider strip. Left keeps the strip on the right, Right on the
	  /// left, Bottom on top, and Fill has no strip. With Left docking and Width 250, the child
	  /// spans x from 0 to 250 - SLIDER_WIDTH at full height. Top and other styles leave the child
	  /// as it was. An IDockSlidable child then lays out its own contents.
	  /// </summary>
	  public void ResizeContainers()
    {
      switch (Dock)
      {
        case DockStyle.Left:
          {
            m_pControl.Width = Width - Constants.SLIDER_WIDTH;
            m_pControl.Left = 0;
            m_pControl.Top = 0;
            m_pControl.Height = Height;
            break;
          }

        case DockStyle.Right:
          {
            m_pControl.Width = Width - Constants.SLIDER_WIDTH;
            m_pControl.Left = Constants.SLIDER_WIDTH;
            m_pControl.Top = 0;
            m_pControl.Height = Height;
            break;
          }

        case DockStyle.Bottom:
          {
            m_pControl.Width = Width;
            m_pControl.Left = 0;
            m_pControl.Top = Constants.SLIDER_WIDTH;
            m_pControl.Height = Height - Constants.SLIDER_WIDTH;
            break;
          }

        case DockStyle.Fill:
          {
            m_pControl.Width = Width;
            m_pControl.Left = 0;
            m_pControl.Top = 0;
            m_pControl.Height = Height;
            break;
          }
      }

      IDockSlidable iChild = m_pControl as IDockSlidable;
      if (iChild != null)
        iChild.ResizeContainers();
    }

    /// <summary>
    /// Before initialization the value is only stored and applied in OnLoad, so SetCollapseHelper
    /// can run before the control loads.
    /// </summary>
    public void SetWidth(int pWidth)
    {
      if (m_bInitialized)
        Width = pWidth;
      else
        m_nMyWidth = pWidth;
    }

    public void SetHeight(int pHeight)
    {
      if (m_bInitialized)
        Height = pHeight;
      else
        m_nMyHeight = pHeight;
    }

	  /// <summary>
	  /// Applies pending sizes before base.OnLoad raises Load, then queues OnInitialized with
	  /// BeginInvoke so it runs after the current message.
	  /// </summary>
	  protected override void OnLoad(EventArgs e)
    {
      if (m_nMyWidth > 0)
        Width = m_nMyWidth;
      if (m_nMyHeight > 0)
        Height = m_nMyHeight;

      base.OnLoad(e);
      BeginInvoke(new Handler(OnInitialized));
    }

     /// <summary>
     /// The flag is set first because AdjustExtender, reached through CalculateSliderRects, returns
     /// early until it is true.
     /// </summary>
     void OnInitialized()
    {
      m_bInitialized = true;

      ResizeContainers();
      CalculateSliderRects();
    }

    /// <summary>
    /// Lays out and repaints only once the core reports load complete and SkipResizeContainers is
    /// false.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      if (Redline.Core != null && Redline.Core.IsRedlineLoadComplete && !m_bSkipResize)
      {
        ResizeContainers();
        Invalidate();
      }
    }

    private Control m_pControl;
    private int m_nSaveSizeOrOffset;
    private bool m_fCollapsed;
    private SliderActiveState m_nHoverState;
    private int m_iSliderMax;
    private bool m_bInitialized;
    private int m_nMyWidth;
    private int m_nMyHeight;
    /// <summary>
    /// Null until AdjustExtender first tries to create the extender, then whether a parent form was
    /// found; false blocks all further extender work.
    /// </summary>
    private bool? m_bCrossThread;
    private bool m_bHookedDisplaySettingsChanged;
    private bool m_bSupportBottomButtons;
    private bool m_bSkipResize;

    private ExtenderButton m_extender;
    private Control m_oControlCenter;

    private bool m_bIgnoreTransparency = false;
    /// <summary>
    /// Set when a drag changed the size by more than 5 pixels; OnMouseUp uses it to tell a panel
    /// click from a drag.
    /// </summary>
    private bool m_fMouseMoved = false;
    private bool m_bWaitingThreadSwitch = false;

    public enum BottomDockState
    {
      LeftFrontRightFront,
      LeftBackRightFront,
      LeftFrontRightBack,
      LeftBackRightBack,
    }

    private enum SliderActiveState
    {
      None,
      Clicker,
      BottomLeft,
      BottomRight,
    }

    private bool m_fDragging;
    /// <summary>
    /// Distance from the pointer to the moving edge at press time. It is added back during moves so
    /// the edge keeps its distance from the pointer.
    /// </summary>
    private int m_nDragAmount;
    private Rectangle m_recSlider;
    private Rectangle m_recPanel;


    /// <summary>
    /// A double click inside the strip toggles collapse and stops there. On a single left press,
    /// the bottom corner zones raise OnBottomButtonsClicked before any drag can start; otherwise a
    /// press in the strip or panel starts a drag. Only an expanded strip records its starting size
    /// and offset. Any other button cancels dragging.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        if ( e.Clicks > 1 )
        {
          if ( m_recSlider.Contains( e.Location ) )
            SetCollapseHelper(false);
          m_fMouseMoved = false;
          return;
        }

        // if they've clicked on the bottom slider part, toggle the controls
        // otherwise continue on and allow them to resize 

        DockStyle fDock = Dock;

        if (m_bSupportBottomButtons && fDock == DockStyle.Bottom)
        {
          if (e.X < 21)
          {
            if (OnBottomButtonsClicked != null)
              OnBottomButtonsClicked(true);
            return;
          }
          else if (e.X > Width - 21)
          {
            if (OnBottomButtonsClicked != null)
              OnBottomButtonsClicked(false);
            return;
          }
        }

        m_fDragging = m_recSlider.Contains(e.Location) || m_recPanel.Contains(e.Location);

        if (m_fDragging && !m_fCollapsed)
        {
          switch (fDock)
          {
            case DockStyle.Right:
              SetExtenderCursor(Cursors.VSplit);
              m_nSaveSizeOrOffset = Width;
              // Right docking grows leftward. Pressing at e.X = 3 with Width 200 stores 3, and a
              // move to e.X = -50 gives 200 + 50 + 3 = 253.
              m_nDragAmount = e.X;
              break;

            case DockStyle.Left:
              SetExtenderCursor(Cursors.VSplit);
              m_nSaveSizeOrOffset = Width;
              // Left docking grows rightward. Pressing at e.X = 195 with Width 200 stores 5, and a
              // move to e.X = 250 gives 255 if that lies within the limits.
              m_nDragAmount = Width - e.X;
              break;

            case DockStyle.Top:
              SetExtenderCursor(Cursors.HSplit);
              m_nSaveSizeOrOffset = Height;
              m_nDragAmount = Height - e.Y;
              break;

            case DockStyle.Bottom:
              SetExtenderCursor(Cursors.HSplit);
              m_nSaveSizeOrOffset = Height;
              m_nDragAmount = e.Y;
              break;
          }
        }
      }
      else
      {
        m_fDragging = false;
      }

      m_fMouseMoved = false;
    }

    /// <summary>
    /// Sets the cursor on both surfaces so the feedback matches over either one.
    /// </summary>
    void SetExtenderCursor( Cursor pCursor )
    {
      Cursor = pCursor;
      if ( m_extender != null)
        m_extender.Cursor = pCursor;
    }

    /// <summary>
    /// While dragging, derives the new size from the pointer and the stored offset. int.MaxValue
    /// marks the axis that the dock style does not resize. Outside a drag it updates the cursor and
    /// the hover zone.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (m_fDragging)
      {
        int iCurrentWidth = Width;
        int iCurrentHeight = Height;

        int iNewWidth = int.MaxValue;
        int iNewHeight = int.MaxValue;

        switch (Dock)
        {
          case DockStyle.Left:
            {
              // The limits are tested against the pointer position; the drag offset is added only
              // between them.
              if (e.X < Constants.SLIDER_WIDTH)
                iNewWidth = Constants.SLIDER_WIDTH;
              else if (e.X > m_iSliderMax)
                iNewWidth = m_iSliderMax;
              else
                iNewWidth = e.X + m_nDragAmount;
              break;
            }

          case DockStyle.Right:
            {
              if (Width - e.X < Constants.SLIDER_WIDTH)
                iNewWidth = Constants.SLIDER_WIDTH;
              else if (Width - e.X > m_iSliderMax)
                iNewWidth = m_iSliderMax;
              else
                iNewWidth = Width - e.X + m_nDragAmount;
              break;
            }

          case DockStyle.Bottom:
            {
              if (Height - e.Y < Constants.SLIDER_WIDTH)
                iNewHeight = Constants.SLIDER_WIDTH;
              else if (Height - e.Y > m_iSliderMax)
                iNewHeight = m_iSliderMax;
              else
                iNewHeight = Height - e.Y + m_nDragAmount;
              break;
            }

          case DockStyle.Top:
            {
              if (e.Y < Constants.SLIDER_WIDTH)
                iNewHeight = Constants.SLIDER_WIDTH;
              else if (e.Y > m_iSliderMax)
                iNewHeight = m_iSliderMax;
              else
                iNewHeight = e.Y + m_nDragAmount;
              break;
            }
        }

        // Changes of 5 pixels or less are ignored, so jitter during a click is not counted as a
        // drag and m_fMouseMoved stays false.
        if (iNewWidth != int.MaxValue && Math.Abs(iNewWidth - iCurrentWidth) > 5)
        {
          m_fMouseMoved = true;
          this.Width = iNewWidth;
        }

        if (iNewHeight != int.MaxValue && Math.Abs(iNewHeight - iCurrentHeight) > 5)
        {
          m_fMouseMoved = true;
          this.Height = iNewHeight;
        }

        CalculateSliderRects();

        // Any size other than SLIDER_WIDTH marks the strip expanded, which raises OnUncollapse if
        // it was collapsed.
        switch (Dock)
        {
          case DockStyle.Left:
          case DockStyle.Right:
            if (Width != Constants.SLIDER_WIDTH)
              Collapsed = false;
            break;

          case DockStyle.Top:
          case DockStyle.Bottom:
            if (Height != Constants.SLIDER_WIDTH)
              Collapsed = false;
            break;
        }

        // Refresh repaints at once, so the strip redraws while the drag continues.
        Refresh();
      }
      else
      {
        SliderActiveState nNewState = SliderActiveState.None;

        // The panel takes precedence over the corner zones, which use the same 21-pixel width as
        // OnMouseDown.
        if (m_recSlider.Contains(e.Location) || m_recPanel.Contains(e.Location))
        {
          if (m_recPanel.Contains(e.Location))
          {
            nNewState = SliderActiveState.Clicker;
            SetExtenderCursor( Cursors.Default );
          }
          else if (Dock == DockStyle.Bottom && e.X < 21)
          {
            nNewState = SliderActiveState.BottomLeft;
            SetExtenderCursor( Cursors.Default );
          }
          else if (Dock == DockStyle.Bottom && e.X > Width - 21)
          {
            nNewState = SliderActiveState.BottomRight;
            SetExtenderCursor( Cursors.Default );
          }
          else
          {
            switch (Dock)
            {
              case DockStyle.Left:
              case DockStyle.Right:
                SetExtenderCursor( Cursors.VSplit );
                break;

              case DockStyle.Top:
              case DockStyle.Bottom:
                SetExtenderCursor( Cursors.HSplit );
                break;
            }
          }
        }
        else
        {
          SetExtenderCursor( Cursors.Default );
        }

        // Repaints only when the hover zone changes, because OnPaint colors the corner triangles
        // by hover state.
        if (nNewState != m_nHoverState)
        {
          m_nHoverState = nNewState;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// A drag that ends below 48 pixels collapses the strip, passing true so the size stored at
    /// press time is kept. A 300-pixel strip dragged to 40 collapses and later reopens at 300,
    /// capped by SliderMax. A release on the panel without a counted drag toggles collapse. Focus
    /// always returns to the active document canvas.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        bool bClose = false;
        if (m_fDragging && m_fMouseMoved)
        {
          switch (Dock)
          {
            case DockStyle.Left:
            case DockStyle.Right:
              if (Width < 48)
                bClose = true;
              break;

            case DockStyle.Top:
            case DockStyle.Bottom:
              if (Height < 48)
                bClose = true;
              break;
          }
        }

        if ((m_recPanel.Contains(e.Location) && !m_fMouseMoved) || bClose)
          SetCollapseHelper(bClose);
      }
      SetExtenderCursor(Cursors.Default);
      m_fDragging = false;
      m_fMouseMoved = false;

      Redline.Core.ActiveDocumentCanvas.Focus();
    }

    /// <summary>
    /// Draws nothing while the slider rectangle is empty, before CalculateSliderRects ran or for
    /// unsupported dock styles. Otherwise it fills the strip and, on a bottom slider with bottom
    /// buttons, draws a corner triangle on each side: its direction comes from OnBottomButtonsQuery
    /// and its color shows hover.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      if (m_recSlider == Rectangle.Empty)
        return;

      e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, m_recSlider);

      if (m_bSupportBottomButtons && Dock == DockStyle.Bottom)
      {
        int lineHeight = (Constants.SLIDER_WIDTH / 2);

        BottomDockState state = BottomDockState.LeftFrontRightFront;
        if (OnBottomButtonsQuery != null)
          state = OnBottomButtonsQuery();

        int leftOffset = 6;
        // The right anchor sits 6 pixels in from the right edge, mirroring leftOffset. When a
        // triangle flips direction its anchor moves by 4, the size passed to DrawTriangle.
        int rightOffset = Width - leftOffset - 1;

        Color color = (m_nHoverState == SliderActiveState.BottomLeft) ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;

        switch (state)
        {
          case BottomDockState.LeftFrontRightFront:
          case BottomDockState.LeftFrontRightBack:
            DrawingUtil.DrawTriangle(e.Graphics, color, TriangleDirectionEnu.Right, new Point(leftOffset, lineHeight), 4); //triangle pointing right

            break;
          case BottomDockState.LeftBackRightFront:
          case BottomDockState.LeftBackRightBack:
            DrawingUtil.DrawTriangle(e.Graphics, color, TriangleDirectionEnu.Left, new Point(leftOffset + 4, lineHeight), 4); //triangle pointing left
            break;
        }

        color = (m_nHoverState == SliderActiveState.BottomRight) ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;

        switch (state)
        {
          case BottomDockState.LeftFrontRightFront:
          case BottomDockState.LeftBackRightFront:
            DrawingUtil.DrawTriangle(e.Graphics, color, TriangleDirectionEnu.Left, new Point(rightOffset, lineHeight), 4); //triangle pointing left
            break;
          case BottomDockState.LeftFrontRightBack:
          case BottomDockState.LeftBackRightBack:
            DrawingUtil.DrawTriangle(e.Graphics, color, TriangleDirectionEnu.Right, new Point(rightOffset - 4, lineHeight), 4); //triangle pointing right
            break;
        }
      }
    }

    /// <summary>
    /// Resets the cursor and clears any hover highlight when the pointer leaves.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
      SetExtenderCursor(Cursors.Default);

      if (m_nHoverState != SliderActiveState.None)
      {
        m_nHoverState = SliderActiveState.None;
        Invalidate();
      }
    }

    /// <summary>
    /// Closes the extender because its screen position no longer holds. A 10 ms timer then
    /// recomputes the rectangles, and with m_extender null, AdjustExtender builds a new extender.
    /// </summary>
    void OnSystemDisplaySettingsChanged(object sender, EventArgs e)
    {
      CloseExtender();

      Timer t = new Timer();
      t.Interval = 10;
      t.Tick += new EventHandler(OnSystemDisplaySettingsChangedTimer);
      t.Start();
    }

    /// <summary>
    /// Detaches the forwarding handlers, closes the window and nulls the field so the next
    /// AdjustExtender creates a fresh extender.
    /// </summary>
    private void CloseExtender()
    {
      if (m_extender != null)
      {
        m_extender.MouseDown -= new MouseEventHandler(OnExtenderMouseDown);
        m_extender.MouseUp -= new MouseEventHandler(OnExtenderMouseUp);
        m_extender.MouseMove -= new MouseEventHandler(OnExtenderMouseMove);

        m_extender.Close();
        m_extender = null;
      }
    }

    /// <summary>
    /// The timer stops itself on its first tick, so the recalculation runs once.
    /// </summary>
    private void OnSystemDisplaySettingsChangedTimer(object sender, EventArgs e)
    {
      Timer t = sender as Timer;
      t.Stop();
      CalculateSliderRects();
    }

    Timer m_timer;
    DateTime m_lastMove;

    private void OnLocationTimerTick(object sender, EventArgs e)
    {
      AdjustExtender(true);
    }

    /// <summary>
    /// Mirrors this control's visibility onto the extender, a separate window owned by the parent
    /// control rather than a child of this one. It is shown again only when transparency is not
    /// being forced.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      if (m_extender == null)
        return;
      bool isImageShown = m_extender.IsImageShown;
      if (Visible)
      {
        if (!isImageShown && !m_bIgnoreTransparency)
          m_extender.ClearTransparent();
      }
      else
        if (isImageShown)
          m_extender.SetTransparent();
    }

    private IContainer components = null;

    /// <summary>
    /// Removes the static DisplaySettingsChanged handler, which would otherwise keep this control
    /// reachable from a static event, and closes the extender window.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      if (disposing)
      {
        if (m_bHookedDisplaySettingsChanged)
        {
          SystemEvents.DisplaySettingsChanged -= new EventHandler(OnSystemDisplaySettingsChanged);
          m_bHookedDisplaySettingsChanged = false;
        }
        CloseExtender();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      AutoScaleDimensions = new SizeF(8F, 16F);
      AutoScaleMode = AutoScaleMode.Font;
      DoubleBuffered = true;
      Name = "DockSlider";
      ResumeLayout(false);
    }
  }
}
