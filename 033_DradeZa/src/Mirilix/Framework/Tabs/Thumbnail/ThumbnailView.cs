/*
 * Shows a scrollable grid of page thumbnails, drawn into an offscreen bitmap that is copied to the
 * screen on each paint, while the ThumbnailViewInfo passed to SetThumbnailViewInfo does the
 * layout, drawing, hit testing and selection. Missing thumbnails load only while the core reports
 * the display idle: a paint asks the view info to build a load, a 10 ms timer takes one page at a
 * time off the pending list, and a thread-pool worker renders it and invalidates its box. Two lock
 * objects coordinate this: one guards the pending list and the current page, the other is held for
 * the whole of a build. Mouse and key input select pages, move the active page, pan the main view
 * by dragging the zoom indicator, start page drags and edit page labels in a floating text box.
 * During drag and drop, SelectLocationBegin, DragOverSelectLocation and SelectLocationEnd track a
 * drop index and scroll automatically near the top and bottom edges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.MApp;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Utilities;
using System.Diagnostics;
using Mirilix.Defaults;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Utilities.GUI.Fonts;
using Mirilix.Utilities.GUI;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Framework.Tabs.Thumbnail
{
  public class ThumbnailView : UserControl
  {
    /// <summary>
    /// Lets SetScrollBarPosition marshal itself onto the UI thread through Invoke.
    /// </summary>
    delegate void SetScrollBarPositionInvoker(int pHeight, int pPosition);

    private ThumbnailViewInfo      m_ThumbnailViewInfo;
    private VScrollBar             m_ScrollBar;
    private Image                  m_ViewImage;
    private Size                   m_ViewImageSize;
    private APDFGraphics           m_ViewGraphics;
    private ContextMenuStrip       m_ContextMenuStrip;
    private bool                   m_HasSelectLocation;
    /// <summary>
    /// Page index under the pointer while a drop location is tracked; -1 means none.
    /// </summary>
    private int                    m_DragLocation;
    /// <summary>
    /// Pixels added to the scroll value on each 50 ms auto-scroll tick; negative scrolls up.
    /// </summary>
    private int                    m_SnapScrollAmount;
    /// <summary>
    /// Point.Empty means no left-button press is pending; it is reset once a page drag starts so
    /// that one press starts at most one drag.
    /// </summary>
    private Point                  m_PointMouseDown;
    /// <summary>
    /// Offset of the active document at the moment the zoom indicator was grabbed; panning adds the
    /// mouse travel to it.
    /// </summary>
    private PointF                 m_PointOffsetCanvasMouseDown;
    private Point                  m_PointCurrMouseMove;
    /// <summary>
    /// Set only between the core's draw-idle start and stop events; thumbnail loading runs only
    /// while it is true.
    /// </summary>
    private bool                   m_DisplayIdle;
    private Timer                  m_PageUpdateTimer;
    private Timer                  m_ThumbnailTimer;
    private Timer                  m_IdleTimer;
    /// <summary>
    /// Pages still waiting for a thumbnail, taken from the front one at a time.
    /// </summary>
    private List<Page>             m_ThumbnailPageList;
    /// <summary>
    /// Used only as a lock guarding m_ThumbnailPageList and m_CurrThumbnailPage.
    /// </summary>
    private object                 m_ThumbnailThread;
    private int                    m_BoxSize;
    /// <summary>
    /// Page currently handed to a worker for rendering, or null when none is in progress.
    /// </summary>
    private Page                   m_CurrThumbnailPage;
    /// <summary>
    /// True while a worker is rendering, so the idle timer does not start another load.
    /// </summary>
    private bool                   m_ThumbnailBuildingStart;
    private ToolTip                m_ToolTip;
    private DateTime               m_ToolTipShowTimeLast;
    private string                 m_ToolTipTextLast;
    /// <summary>
    /// Held by the worker for the whole of a build; the processing tick only tries it, so the UI
    /// thread never waits on a render.
    /// </summary>
    private object                 m_ThumbnailTimerLock;
    private IContainer             m_components;
    private TextBox                m_LabelEdit;
    /// <summary>
    /// Drag payload of page indexes together with the id of the process that started the drag;
    /// marked serializable so it can travel in a DataObject.
    /// </summary>
    [Serializable]
    public class PageDragData
    {
      public const string NAME = "Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData";
      private int m_iProcessID;
      private List<int> m_oSelectedPages;

      public PageDragData(int pProcessID, List<int> pSelectedPages)
      {
        m_iProcessID  = pProcessID;
        m_oSelectedPages = pSelectedPages;
      }
      public int ProcessID
      {
        get { return m_iProcessID; }
      }
      public List<int> SelectedPages
      {
        get { return m_oSelectedPages; }
      }
    }

    public event MouseEventHandler OnScrollView;

    /// <summary>
    /// Timers run on the UI thread: the page update timer hands out pages, the thumbnail timer
    /// auto-scrolls during drags, and the idle timer polls every 4 seconds for thumbnails that need
    /// refreshing. Edits stay off until AllowEdits is called.
    /// </summary>
    public ThumbnailView()
    {
      m_CanEdit                   = false;
      m_ThumbnailTimerLock        = new object();
      m_ViewImage                 = null;
      m_ViewImageSize             = Size.Empty;
      m_ViewGraphics              = null;
      m_ContextMenuStrip          = null;
      m_HasSelectLocation         = false;
      m_DragLocation              = -1;
      m_SnapScrollAmount          = 0;
      m_DisplayIdle               = false;
      m_ThumbnailBuildingStart    = false;
      m_PointMouseDown            = Point.Empty;
      m_PointCurrMouseMove        = Point.Empty;
      m_PointOffsetCanvasMouseDown= PointF.Empty;
      InitializeComponent();

      // Opaque skips background erasing, since OnPaint covers the whole client area with the
      // offscreen image.
      SetStyle(ControlStyles.Opaque, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      m_ToolTip                   = new ToolTip();
      m_ToolTip.ReshowDelay       = 500;
      m_ToolTip.AutomaticDelay    = 500;
      m_ToolTipTextLast           = null;
      m_ToolTipShowTimeLast       = DateTime.MinValue;
      m_BoxSize                   = 0;
      m_ThumbnailPageList         = new List<Page>();
      m_CurrThumbnailPage         = null;
      m_ThumbnailThread           = new object();
      m_PageUpdateTimer           = new Timer();
      m_PageUpdateTimer.Enabled   = false;
      m_PageUpdateTimer.Interval  = 10;
      m_PageUpdateTimer.Tick     += MyPanel_Processing_Tick;
      m_ThumbnailTimer             = new Timer();
      m_ThumbnailTimer.Enabled    = false;
      m_ThumbnailTimer.Interval   = 50;
      m_ThumbnailTimer.Tick      += tmrScrolling_Tick;
      m_IdleTimer                 = new Timer();
      m_IdleTimer.Enabled         = true;
      m_IdleTimer.Interval        = 4000;
      m_IdleTimer.Tick           += IdleTimer_Tick;
      MouseWheel                 += OnMouseWheel;

      // Runs with an empty list and no current page, so it only leaves the page update timer
      // disabled.
      StopThumbnailLoad();

      // The idle events gate loading; without them m_DisplayIdle stays false and no thumbnails are
      // ever requested.
      if (Redline.Core != null)
      {
        Redline.Core.OnDrawIdleStart += OnDrawIdleStart;
        Redline.Core.OnDrawIdleStop  += OnDrawIdleStop;
      }
    }

    bool m_CanEdit;
    /// <summary>
    /// Enables page drags and label editing; until then both are ignored.
    /// </summary>
    public void AllowEdits()
    {
      m_CanEdit = true;
    }

    /// <summary>
    /// Claims every key, so arrows, Tab, Page Up and Page Down reach OnKeyDown instead of moving
    /// focus.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    { return true; }

    /// <summary>
    /// Recreates the offscreen bitmap and its graphics only when none exists or the control has
    /// been resized, freeing the old pair first.
    /// </summary>
    private void EnsureViewImage()
    {
      if (m_ViewImage == null || m_ViewImageSize != this.Size)
      {
        ReleaseViewImage();
        m_ViewImageSize = this.Size;
        m_ViewImage     = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
        m_ViewGraphics  = APDFGraphics.FromImage(m_ViewImage, APDFGraphicsType.Thumbnail);
      }
    }
    private void ReleaseViewImage()
    {
      if (m_ViewGraphics != null)
      {
        m_ViewGraphics.Dispose();
        m_ViewGraphics = null;
      }
      if (m_ViewImage != null)
      {
        m_ViewImage.Dispose();
        m_ViewImage = null;
      }
    }
    /// <summary>
    /// The view info's Init runs on every call, but SetActivePage runs only when a different view
    /// info object is passed in than the one held; the layout is always updated afterwards.
    /// </summary>
    public void SetThumbnailViewInfo (ThumbnailViewInfo pThumbnailViewInfo, VScrollBar pScrollBar, int pBoxSize,
                                      bool pDisplayLabel, int pActivePageIndex)
    {
      //if new view set the vars
      var sameInfo = !ReferenceEquals(m_ThumbnailViewInfo, pThumbnailViewInfo);
      m_ThumbnailViewInfo  = pThumbnailViewInfo;
      m_ScrollBar          = pScrollBar;
      m_BoxSize            = pBoxSize;
      m_ThumbnailViewInfo.Init(this, pBoxSize, pDisplayLabel);
      if (sameInfo)
        SetActivePage(pActivePageIndex);
      UpdateThumbnailLayout();
    }

    public void ResetThumbnailViewInfo()
    {
      UpdateThumbnailLayout();
    }

    /// <summary>
    /// With no view info the view is cleared instead, which hides the scrollbar.
    /// </summary>
    private void UpdateThumbnailLayout()
    {
      if (m_ThumbnailViewInfo == null)
      {
        Clear();
        return;
      }

      m_ThumbnailViewInfo.UpdateLayout(this);
    }

    //if its cleared then invalidate
    public void Clear()
    {
      m_ThumbnailViewInfo       = null;
      if (m_ScrollBar != null)
        m_ScrollBar.Visible = false;
      if (this.Parent != null)
        this.Width        = this.Parent.Width;
      Invalidate();
    }

    private void ThumbnailView_Resize(object sender, EventArgs e)
    {
      UpdateThumbnailLayout();
      // A resize ends any drop-location tracking, because the index under the pointer may no
      // longer match the new layout.
      SelectLocationEnd();
    }

    /// <summary>
    /// Used when we want to get rid of the scrollbar but preserve the thumbnail layout
    /// </summary>
    public bool ScrollBarVisible
    {
      get { return m_ScrollBar != null && m_ScrollBar.Visible; }
      set
      {
        // Acts only on a real change, so repeated sets cause no extra invalidation.
        if(m_ScrollBar != null && m_ScrollBar.Visible != value)
        {
          m_ScrollBar.Visible = value;
          if (!value && this.Parent != null)
            this.Width = this.Parent.Width;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Sets the scrollbar range to 0..pHeight and clamps the position into it; e.g. pHeight 1000
    /// and pPosition 1200 give 1000, and -5 gives 0. The bar is shown only when the content height
    /// is at least the control height; when it hides, the control takes the parent's full width.
    /// </summary>
    public void SetScrollBarPosition(int pHeight, int pPosition)
    {
      if(InvokeRequired)
      {
        Invoke(new SetScrollBarPositionInvoker(SetScrollBarPosition), new object[] {pHeight, pPosition});
        return;
      }

      if(m_ScrollBar == null)
        return;
      m_ScrollBar.Maximum       = pHeight;
      m_ScrollBar.Minimum       = 0;
      if(pPosition > pHeight)
        pPosition = pHeight;
      else if(pPosition < 0)
        pPosition = 0;
      m_ScrollBar.Value         = pPosition;
      m_ScrollBar.LargeChange   = Height;
      m_ScrollBar.SmallChange   = 36;
      bool on                   = (Height <= pHeight);
      if (on != m_ScrollBar.Visible)
      {
        m_ScrollBar.Visible = on;
        if (!on && this.Parent != null)
            this.Width = this.Parent.Width;
        Invalidate();
      }
    }

    ///<summary>Set the scrolling offset by number of pixels.</summary>
    ///<param name="pOffset">Scrolling offset in pixels</param>
    public void SetOffset(int pOffset)
    {
      // Any open label editor is committed first, because it sits over a thumbnail box that
      // scrolling moves.
      HideLabelEdit(true);
      m_ThumbnailViewInfo.SetOffset(this, pOffset);
    }

    internal void SetActivePage(int pActivePageIndex)
    {
      HideLabelEdit(true);
      if (m_ThumbnailViewInfo != null)
        m_ThumbnailViewInfo.SetActivePage(this, pActivePageIndex);
    }

    /// <summary>
    /// Set the box size and refresh the display
    /// </summary>
    internal void SetBoxSize(int pBoxSize, bool pDisplayLabel)
    {
      m_BoxSize = pBoxSize;
      if(m_ThumbnailViewInfo != null)
        m_ThumbnailViewInfo.Init(this, pBoxSize, pDisplayLabel);

      // A visible label editor is placed again over the resized thumbnail box.
      if (m_LabelEdit.Visible)
        ShowLabelEdit();
    }

    private void OnDrawIdleStop()
    {
      m_DisplayIdle = false;
      // Loss of idle also aborts the pending and running thumbnail work.
      StopThumbnailLoad();
    }

    private void OnDrawIdleStart()
    {
      m_DisplayIdle = true;
      // The repaint calls StartThumbnailLoad, which now passes the idle check.
      Invalidate();
    }

    /// <summary>
    /// The view info draws into the offscreen bitmap, the bitmap is copied to the screen, and
    /// PostDraw then draws on the screen graphics directly. Errors are reported, not thrown, so a
    /// failed paint does not break the message loop.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        if (Width > 0 && Height > 0)
        {
          EnsureViewImage();
          m_ViewGraphics.Clear(ColorUtil.BB_COLOR_TABLE.PanelBackground);

          bool thumbsFinishedDrawing = true;

          //Draw the view items
          if (m_ThumbnailViewInfo != null)
            thumbsFinishedDrawing = m_ThumbnailViewInfo.Draw(m_ViewGraphics, e.ClipRectangle);

          e.Graphics.DrawImageUnscaled(m_ViewImage, 0, 0);
          if (m_ThumbnailViewInfo != null)
            m_ThumbnailViewInfo.PostDraw(e.Graphics, e.ClipRectangle);

          //Often times there isn't enough time to gather up the thumbs that the view is requesting.
          //This check invalidates the dirty region again to ask for more thumbs until the view is complete.
          //Thus the thumbs are loaded asynchronously
          if (!thumbsFinishedDrawing)
            Invalidate(e.ClipRectangle);

          // Each paint may refill the pending list and restart the page update timer.
          StartThumbnailLoad();
        }
      }
      catch (Exception oEx)
      {
        PDFUtil.Report.Err(oEx);
      }
    }

    /// <summary>
    /// Does nothing unless the display is idle; otherwise asks the view info to build a load and,
    /// if pages are pending, starts the 10 ms timer that hands them out.
    /// </summary>
    private void StartThumbnailLoad()
    {
      if (!m_DisplayIdle)
        return;

      lock (m_ThumbnailThread)
      {
        if (m_ThumbnailViewInfo != null)
          m_ThumbnailViewInfo.BuildThumbnailLoad(this);
        if (m_ThumbnailPageList.Count > 0)
        {
          m_PageUpdateTimer.Interval  = 10;
          m_PageUpdateTimer.Enabled   = true;
        }
      }
    }

    /// <summary>
    /// The timer is stopped before taking the lock so no new page is handed out meanwhile. A
    /// running build is aborted through its document's priority lock when nothing else is pending;
    /// otherwise the first pending page's document is aborted and the list emptied. All abort,
    /// enter and exit calls use the same 9999.9f value.
    /// </summary>
    public void StopThumbnailLoad()
    {
      Document doc = null;
      m_PageUpdateTimer.Enabled = false;
      lock (m_ThumbnailThread)
      {
        if (m_CurrThumbnailPage != null && m_ThumbnailPageList.Count == 0)
          m_CurrThumbnailPage.Document.PriorityLockAbort(9999.9f, false);
        m_CurrThumbnailPage = null;
        if (m_ThumbnailPageList.Count > 0)
        {
          doc = m_ThumbnailPageList[0].Document;
          doc.PriorityLockAbort(9999.9f, false);
          m_ThumbnailPageList.Clear();
        }
      }
    }

    /// <summary>
    /// Ignored unless idle. If the page being built is in the new list it is removed there so it is
    /// not rendered twice; if not, the build is dropped and loading stopped. The passed list itself
    /// is changed and then kept as the pending list.
    /// </summary>
    internal void SetThumbnailPageList(List<Page> pPageList)
    {
      if (m_DisplayIdle)
      {
        lock (m_ThumbnailThread)
        {
          if (m_CurrThumbnailPage != null)
          {
            if (pPageList.Contains(m_CurrThumbnailPage))
              pPageList.Remove(m_CurrThumbnailPage);
            else
            {
              m_CurrThumbnailPage = null;
              StopThumbnailLoad();
            }
          }
          m_ThumbnailPageList = pPageList;
        }
      }
    }

    /// <summary>
    /// The timer is turned off first so ticks do not pile up. If a build holds the timer lock, the
    /// tick only re-arms the timer to try again in 10 ms; otherwise it moves the first pending page
    /// into m_CurrThumbnailPage and queues a worker for it. After a page is queued the timer stays
    /// off until StartThumbnailLoad enables it again on a later paint or idle tick.
    /// </summary>
    private void MyPanel_Processing_Tick(object sender, EventArgs e)
    {
      bool startBuilding = false;

      m_PageUpdateTimer.Enabled = false;

      try
      {
        if (Monitor.TryEnter(m_ThumbnailTimerLock))
        {
          startBuilding = true;
          lock (m_ThumbnailThread)
          {
            if (m_ThumbnailPageList.Count > 0 && m_CurrThumbnailPage == null)
            {
              m_CurrThumbnailPage = m_ThumbnailPageList[0];
              m_ThumbnailPageList.RemoveAt(0);
              ThreadPool.QueueUserWorkItem(new WaitCallback(BuildPageThumbnail));
            }
          }
        }
      }
      finally
      {
        if (startBuilding)
          Monitor.Exit(m_ThumbnailTimerLock);
      }

      if (!startBuilding)
        m_PageUpdateTimer.Enabled = true;
    }

    /// <summary>
    /// Runs on a thread-pool thread while holding the timer lock. It renders the current page's
    /// thumbnail at the box size and rotation under the document's priority lock and invalidates
    /// the page's box grown by 6 pixels, or the whole control if that box is empty. If the lock is
    /// not gained, the abort reset fails or the build fails, the page goes back to the end of the
    /// pending list to be tried again.
    /// </summary>
    private void BuildPageThumbnail(Object notUsed)
    {
      Page                        page;
      bool                        locked;
      Rectangle                   invRegion;

      lock (m_ThumbnailTimerLock)
      {
        page             = null;
        lock (m_ThumbnailThread)
        {
          page = m_CurrThumbnailPage;
        }
        // Read into a local so the build and invalidation use one view info even if the UI thread
        // clears or swaps it.
        ThumbnailViewInfo viewInfo = m_ThumbnailViewInfo;

        if (page != null && viewInfo != null)
        {
          locked = false;
          try
          {
            m_ThumbnailBuildingStart = true;
            locked = page.Document.PriorityLockEnter(9999.9f, page, false);
            if (locked && page.ResetAbortDrawing() && page.BuildCachedImage(m_BoxSize, viewInfo.CachedRotation, PageCachedImageType.Thumb))
            {
              invRegion = viewInfo.GetInvRectOfPage(page);
              invRegion.Inflate(6, 6);

              if (!invRegion.IsEmpty)
                Invalidate(invRegion);
              else
                Invalidate();
            }
            else
            {
              lock (m_ThumbnailThread)
              {
                if (m_CurrThumbnailPage != null && !m_ThumbnailPageList.Contains(m_CurrThumbnailPage))
                  m_ThumbnailPageList.Add(m_CurrThumbnailPage);
                m_CurrThumbnailPage = null;
              }
            }
          }
          finally
          {
            // The document lock is released only if it was gained, and the current page is cleared
            // in every case, so the next tick can hand out another page.
            if(locked)
              page.Document.PriorityLockExit(9999.9f);
            lock (m_ThumbnailThread)
            {
              m_CurrThumbnailPage          = null;
            }
            m_ThumbnailBuildingStart    = false;
          }
        }
      }
    }

    #region Event Handlers

    private void ThumbnailView_MouseDown(object sender, MouseEventArgs e)
    {
      if (m_ThumbnailViewInfo == null || Redline.Core == null)
        return;

      HideLabelEdit(true);

      switch (e.Button)
      {
        case MouseButtons.Left:

          m_PointMouseDown = e.Location;

          // The hand cursor means the pointer is over the zoom indicator, so this press starts
          // panning the main view from its present offset.
          if (Cursor == Cursors.Hand)
          {
            var docContext  = Redline.Core.ActiveDocumentContext;
            if (docContext == null)
              break;
            m_PointOffsetCanvasMouseDown = docContext.Offset;
          }
          break;
        case MouseButtons.Right:
        {
          // Right press does nothing without a context menu. Loading stops, the view info handles
          // the press with the modifier keys, and the menu opens at the pointer; the input manager
          // then gets a mouse-up for the active canvas.
          if (m_ContextMenuStrip != null)
          {
            StopThumbnailLoad();
            InputManager imgr = Redline.Core.InputManager;
            bool ctrl         = imgr.CTRLDown;
            bool shift        = imgr.SHIFTDown;

            m_ThumbnailViewInfo.MouseRightPressed(e.Location, ctrl, shift, true);
            Invalidate();

            if (m_ContextMenuStrip != null)
              m_ContextMenuStrip.Show(PointToScreen(e.Location));

            imgr.MouseUp(Redline.Core.ActiveDocumentCanvas, null);
          }
        }
          break;
      }
    }

    private void ThumbnailView_MouseMove(object sender, MouseEventArgs e)
    {
      if(m_ThumbnailViewInfo == null || Redline.Core == null)
        return;

      m_PointCurrMouseMove = e.Location;

      // With the left button held, the zoom indicator pans the main view; elsewhere, moving more
      // than 16 pixels from the press starts a page drag. With no button, only the cursor is
      // updated.
      switch(e.Button)
      {
        case MouseButtons.Left:
          //we have to start a drag
          if(!m_PointMouseDown.IsEmpty)
          {
            if (Cursor == Cursors.Hand)
            {
              var docContext = Redline.Core.ActiveDocumentContext;
              if (docContext == null)
                return;

              var pageBounds = m_ThumbnailViewInfo.GetPageBounds();

              // Factor from thumbnail pixels to canvas offset units, from the box size, document
              // scale and base X scale.
              float canvasScale = m_ThumbnailViewInfo.GetBoxSize() / docContext.Scale / Redline.BaseScaleX;

              float offsetX = 0;
              float offsetY = 0;
              float offsetMaxX = 0;
              float offsetMaxY = 0;

              // Mouse travel is divided by canvasScale and added to the grab offset, with axes
              // swapped or negated to suit the page rotation; e.g. at 0 degrees and canvasScale
              // 0.5, moving 10 pixels right gives offsetX = grab X - 20. At 90 and 270 degrees the
              // bound uses the page height for X and width for Y.
              switch (docContext.Rotation)
              {
                case 0:
                default:
                {
                  offsetX = m_PointOffsetCanvasMouseDown.X + (m_PointMouseDown.X - m_PointCurrMouseMove.X) / canvasScale;
                  offsetY = m_PointOffsetCanvasMouseDown.Y + (m_PointMouseDown.Y - m_PointCurrMouseMove.Y) / canvasScale;

                  offsetMaxX = -docContext.GetScaledWidth() + (float)pageBounds.Width / canvasScale - 4;
                  offsetMaxY = -docContext.GetScaledHeight() + (float)pageBounds.Height / canvasScale - 4;
                }
                break;
                case 90:
                {
                  offsetX = m_PointOffsetCanvasMouseDown.X - (m_PointMouseDown.Y - m_PointCurrMouseMove.Y) / canvasScale;
                  offsetY = m_PointOffsetCanvasMouseDown.Y + (m_PointMouseDown.X - m_PointCurrMouseMove.X) / canvasScale;

                  offsetMaxX = -docContext.GetScaledWidth() + (float)pageBounds.Height / canvasScale - 4;
                  offsetMaxY = -docContext.GetScaledHeight() + (float)pageBounds.Width / canvasScale - 4;
                }
                break;
                case 180:
                {
                  offsetX = m_PointOffsetCanvasMouseDown.X - (m_PointMouseDown.X - m_PointCurrMouseMove.X) / canvasScale;
                  offsetY = m_PointOffsetCanvasMouseDown.Y - (m_PointMouseDown.Y - m_PointCurrMouseMove.Y) / canvasScale;

                  offsetMaxX = -docContext.GetScaledWidth() + (float)pageBounds.Width / canvasScale - 4;
                  offsetMaxY = -docContext.GetScaledHeight() + (float)pageBounds.Height / canvasScale - 4;
                }
                break;
                case 270:
                {
                  offsetX = m_PointOffsetCanvasMouseDown.X + (m_PointMouseDown.Y - m_PointCurrMouseMove.Y) / canvasScale;
                  offsetY = m_PointOffsetCanvasMouseDown.Y - (m_PointMouseDown.X - m_PointCurrMouseMove.X) / canvasScale;

                  offsetMaxX = -docContext.GetScaledWidth() + (float)pageBounds.Height / canvasScale - 4;
                  offsetMaxY = -docContext.GetScaledHeight() + (float)pageBounds.Width / canvasScale - 4;
                }
                break;
              }
              // Each axis is clamped to [offsetMax, 2], so the view can go at most 2 units past
              // the page's start edge and stops 4 units short of its far edge.
              if (offsetX > 2)
                offsetX = 2;
              if (offsetX < offsetMaxX)
                offsetX = offsetMaxX;


              if (offsetY > 2)
                offsetY = 2;
              if (offsetY < offsetMaxY)
                offsetY = offsetMaxY;

              docContext.SetOffset(new PointF(offsetX, offsetY), true);

              // Refresh paints at once instead of waiting, so the indicator follows the pointer.
              Refresh();
            }
            else if (Math.Abs(e.X - m_PointMouseDown.X) > 16 || Math.Abs(e.Y - m_PointMouseDown.Y) > 16)
            {
              // Dragging pages needs AllowEdits; without it the move is ignored.
              if (m_CanEdit)
              {
                StopThumbnailLoad();

                var iMgr = Redline.Core.InputManager;
                var ctrl = iMgr.CTRLDown;
                var shift = iMgr.SHIFTDown;


                if (m_ThumbnailViewInfo == null)
                  break;
                // Selection is applied at the press point, so the page under the press is part of
                // the drag.
                int ndx = m_ThumbnailViewInfo.MouseLeftClicked(m_PointMouseDown, ctrl, shift, true);
                Invalidate();

                var pages = GetSelectedPages();
                m_PointMouseDown = Point.Empty;

                // A drag starts only when something is selected and the press hit a page; it
                // carries the current process id and the selected indexes, and the mouse-move
                // handler returns while DoDragDrop runs.
                if (pages.Count > 0 && ndx > -1 && Redline.Core != null)
                {
                  var dragData = new PageDragData(Process.GetCurrentProcess().Id, pages);
                  var dataObj  = new DataObject(PageDragData.NAME, dragData);
                  DoDragDrop(dataObj, DragDropEffects.Move);
                  return;
                }
              }
            }
          }
          break;
        case MouseButtons.None:
          if (m_ThumbnailViewInfo != null && m_ThumbnailViewInfo.MouseHoversOverZoomIndicator(m_PointCurrMouseMove))
          {
            if (Cursor != Cursors.Hand)
              Cursor = Cursors.Hand;
          }
          else
          {
            if (Cursor != Cursors.Arrow)
              Cursor = Cursors.Arrow;
          }
          break;
      }

    }

    /// <summary>
    /// Left release applies the click with the modifier keys. A plain click on a page other than
    /// the active one makes it active and fits it to the window; a plain click on empty space
    /// clears the selection.
    /// </summary>
    private void ThumbnailView_MouseUp(object sender, MouseEventArgs e)
    {
      if (m_ThumbnailViewInfo == null || Redline.Core == null)
        return;

      switch (e.Button)
      {
        case MouseButtons.Left:
          StopThumbnailLoad();

          InputManager imgr = Redline.Core.InputManager;
          bool ctrl         = imgr.CTRLDown;
          bool shift        = imgr.SHIFTDown;
          int ndx           = m_ThumbnailViewInfo.MouseLeftClicked(e.Location, ctrl, shift, false);
          Invalidate();

          if (ndx > -1)
          {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
              if (!ctrl && !shift && context.ActivePage.Index != ndx)
              {
                context.SetPage(ndx, true);
                context.SetZoomFit(ZoomFitEnu.Page);
              }
          }
          else
          {
            if (!ctrl && !shift)
              ClearSelectedPages();
          }
          break;
      }
    }

    /// <summary>
    /// Acts only without Ctrl or Shift and uses the last pointer position: on the thumbnail image
    /// it fits the page to the window, on the label it opens the label editor.
    /// </summary>
    private void ThumbnailView_DoubleClick(object sender, EventArgs e)
    {
      if (m_ThumbnailViewInfo == null || Redline.Core == null)
        return;

      InputManager im = Redline.Core.InputManager;

      if (im == null)
        return;

      if (!im.CTRLDown && !im.SHIFTDown)
      {
        ThumbnailItem2 item = m_ThumbnailViewInfo.CursorPageItem;

        //If the user double clicks on the thumb image
        if (item.GetThumbBounds().Contains(m_PointCurrMouseMove))
        {
          var canvas = Redline.Core.ActiveDocumentCanvas;
          if (canvas != null)
            canvas.ZoomFit(ZoomFitEnu.Page);
        }
        else if (item.GetLabelBounds().Contains(m_PointCurrMouseMove)) //If the user double clicks on the label
        {
          ShowLabelEdit();
        }
      }    
    }

    /// <summary>
    /// Works only while a drop location is tracked and edits are allowed. Within 25 pixels of the
    /// top or bottom edge auto-scroll starts with speed rising toward the edge; e.g. Y = 5 with
    /// SmallChange 36 gives (int)(20 / 25 * -36) * 3 = -28 * 3 = -84 pixels per tick.
    /// </summary>
    public void DragOverSelectLocation(Point pPoint, bool pPointToClient)
    {
      try
      {
        if (m_HasSelectLocation && m_CanEdit)
        {
          if (pPointToClient)
            pPoint = PointToClient(pPoint);

          // Without a scrollbar the step is 0, so the auto-scroll timer runs but does not move the
          // view.
          var smallChange = m_ScrollBar != null ? m_ScrollBar.SmallChange : 0;

          if (pPoint.Y < 25)
          {
            m_ThumbnailTimer.Enabled = true;
            m_SnapScrollAmount       = ((int)((25 - pPoint.Y) / 25f * -smallChange)) * 3;
          }
          else if (Height - pPoint.Y < 25)
          {
            m_ThumbnailTimer.Enabled = true;
            m_SnapScrollAmount       = ((int)((25 - (Height - pPoint.Y)) / 25f * smallChange)) * 3;
          }
          else
            m_ThumbnailTimer.Enabled = false;

          if (m_ThumbnailViewInfo != null)
          {
            // The drop index under the point is stored for SelectLocationEnd and
            // GetSelectedLocation to read.
            m_DragLocation = m_ThumbnailViewInfo.GetPageIndexContainsPoint(pPoint, true);
            Invalidate();
          }
        }
      }
      catch (Exception oEx)
      {
        PDFUtil.Report.Err(oEx);
      }
    }

    /// <summary>
    /// Every 4 seconds, restarts loading when the control is shown, idle, not building, and the
    /// view info reports that thumbnails need refreshing.
    /// </summary>
    private void IdleTimer_Tick(object sender, EventArgs e)
    {
      if (IsHandleCreated && Visible && !m_ThumbnailBuildingStart && m_DisplayIdle && m_ThumbnailViewInfo != null && m_ThumbnailViewInfo.NeedsToRefresh())
        StartThumbnailLoad();
    }

    /// <summary>
    /// Adds the auto-scroll amount to the scroll value; on reaching either end of the range it
    /// clamps and stops the timer. The view offset is set even when the scrollbar is hidden.
    /// </summary>
    private void tmrScrolling_Tick(object sender, EventArgs e)
    {
      int val = m_ScrollBar.Value;
      val += m_SnapScrollAmount;

      if (val < m_ScrollBar.Minimum)
      {
        val = m_ScrollBar.Minimum;
        m_ThumbnailTimer.Enabled = false;
      }
      else if (val > m_ScrollBar.Maximum)
      {
        val = m_ScrollBar.Maximum;
        m_ThumbnailTimer.Enabled = false;
      }
      if (m_ScrollBar.Visible)
        m_ScrollBar.Value = val;

      SetOffset(val);
    }

    /// <summary>
    /// Plain arrows, Page Up, Page Down and Enter change the active page and fit it to the window;
    /// Ctrl with arrows moves only the cursor page. Arrow moves use one step left or right and a
    /// whole row up or down. Unhandled keys go to the base handler and the global input manager.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Handled)
        return;

      var docCtx = Redline.Core.ActiveDocumentContext; // Don't want to add a lot of null checks all over the place

      switch (e.KeyData)
      {
        case Keys.Escape:
          if (m_ThumbnailViewInfo != null)
            ClearSelectedPages();
          Invalidate();
          Redline.Core.RefreshDisplay();
          break;

        case Keys.A | Keys.Control:
          if (m_ThumbnailViewInfo != null)
            m_ThumbnailViewInfo.SelectAllPages();
          Invalidate();
          Redline.Core.RefreshDisplay();
          break;
          
        default:
          base.OnKeyDown(e);
          Redline.Core.InputManager.KeyDown(e);
          break;

        case Keys.Left:
          e.Handled = true;
          docCtx.SetPage(m_ThumbnailViewInfo.CursorPage - 1, true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        case Keys.Right:
          e.Handled = true;
          docCtx.SetPage(m_ThumbnailViewInfo.CursorPage + 1, true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        case Keys.Down:
          e.Handled = true;
          docCtx.SetPage(m_ThumbnailViewInfo.CursorPage + m_ThumbnailViewInfo.ColumnCount,true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        case Keys.Up:
          e.Handled = true;
          docCtx.SetPage(m_ThumbnailViewInfo.CursorPage - m_ThumbnailViewInfo.ColumnCount, true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        // At the bottom row, Page Down moves the active page forward by RowCount - 2 rows;
        // otherwise it jumps to the first page of the bottom row, e.g. 3 columns and bottom row 4
        // give page 12.
        case Keys.Next:
          e.Handled = true;
          if (m_ThumbnailViewInfo.CurrentRow(docCtx) == m_ThumbnailViewInfo.BottomRow())
            docCtx.SetPage((docCtx.ActivePageIndex + (m_ThumbnailViewInfo.ColumnCount * (m_ThumbnailViewInfo.RowCount - 2))), true);
          else
            docCtx.SetPage(m_ThumbnailViewInfo.ColumnCount * m_ThumbnailViewInfo.BottomRow(), true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        // At the top row, Page Up moves back one full screen of rows from the first shown page;
        // otherwise it jumps to the first page of the top row.
        case Keys.Prior:
          e.Handled = true;
          if (m_ThumbnailViewInfo.CurrentRow(docCtx) == m_ThumbnailViewInfo.TopRow())
            docCtx.SetPage((m_ThumbnailViewInfo.StartIndex - (m_ThumbnailViewInfo.ColumnCount * m_ThumbnailViewInfo.RowCount)), true);
          else
            docCtx.SetPage(m_ThumbnailViewInfo.ColumnCount * m_ThumbnailViewInfo.TopRow(), true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        case Keys.Control | Keys.Left:
          e.Handled = true;
          m_ThumbnailViewInfo.SetCursorPage(this, m_ThumbnailViewInfo.CursorPage - 1);
          break;

        case Keys.Control | Keys.Right:
          e.Handled = true;
          m_ThumbnailViewInfo.SetCursorPage(this, m_ThumbnailViewInfo.CursorPage + 1);
          break;

        case Keys.Control | Keys.Down:
          e.Handled = true;
          m_ThumbnailViewInfo.SetCursorPage(this, m_ThumbnailViewInfo.CursorPage + m_ThumbnailViewInfo.ColumnCount);
          break;

        case Keys.Control | Keys.Up:
          e.Handled = true;
          m_ThumbnailViewInfo.SetCursorPage(this, m_ThumbnailViewInfo.CursorPage - m_ThumbnailViewInfo.ColumnCount);
          break;

        case Keys.Space | Keys.Control:  //Ctrl+Space
          m_ThumbnailViewInfo.SelectCursorPage(this);
          break;

        case Keys.Return:  // Enter
        case Keys.Control | Keys.Return:
          docCtx.SetPage(m_ThumbnailViewInfo.CursorPage, true);
          docCtx.SetZoomFit(ZoomFitEnu.Page);
          break;

        case Keys.F2:
          ShowLabelEdit();
          break;
      }
    }

    /// <summary>
    /// Key releases also go to the global input manager, so modifier state stays current.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      Redline.Core.InputManager.KeyUp(e);
      base.OnKeyUp(e);
    }

    public void RenamePageLabel()
    {
      ShowLabelEdit();
    }

    /// <summary>
    /// Opens only when the active document allows editing and AllowEdits was called. The text box
    /// is placed along the bottom of the cursor page's box, at the same width, filled with the
    /// current label and focused; an empty box means nothing opens.
    /// </summary>
    private void ShowLabelEdit()
    {
      Document doc      = Redline.Core.ActiveDocument;
      if (doc != null && doc.DocSecurityFlags.CanEdit && m_CanEdit)
      {
        int pageNo        = m_ThumbnailViewInfo.CursorPage;
        Rectangle rect    = m_ThumbnailViewInfo.GetThumbnailBox( pageNo );
        if (!rect.IsEmpty)
        {
          m_LabelEdit.Location  = new Point(rect.Location.X, rect.Location.Y + rect.Height - m_LabelEdit.Height);
          m_LabelEdit.Width     = rect.Width;
          m_LabelEdit.Text      = doc.DocCatalog.Pages[pageNo].PageLabel(true);
          m_LabelEdit.Visible   = true;
          m_LabelEdit.Focus();
        }
      }
    }

    /// <summary>
    /// Visible is cleared first, so a re-entrant call, such as from the box's Leave handler,
    /// returns at once. When saving, a changed label is written inside a transaction that is
    /// committed only if SetPageLabels reports success and cancelled otherwise, even if it throws.
    /// Focus then goes back to the view.
    /// </summary>
    private void HideLabelEdit(bool pSave)
    {
      if(m_LabelEdit.Visible)
      {
        m_LabelEdit.Visible   = false;

        if (m_CanEdit)
        {
          Document doc  = Redline.Core.ActiveDocument;
          if (doc != null && doc.DocSecurityFlags.CanEdit)
          {
            if (pSave)
            {
              int pageNo    = m_ThumbnailViewInfo.CursorPage;
              if (m_LabelEdit.Text != doc.DocCatalog.Pages[pageNo].PageLabel(true))
              {
                doc.TransactionStart(Mirilix.Properties.Resources.StrEditPageLabel, DocTransRebuildEnum.doc, null);
                bool commit  = false;
                try
                {
                  List<int> pageNos = new List<int>();
                  pageNos.Add(pageNo);
                  commit = doc.DocCatalog.SetPageLabels(pageNos, 
                                                        SequenceBuilder.SequenceStyle.None, 
                                                        m_LabelEdit.Text, 
                                                        0, 
                                                        false);
                  Redline.Core.RefreshDocument();
                }
                finally
                {
                  if (commit)
                    doc.TransactionEnd();
                  else
                    doc.TransactionCancel(true);
                }
              }
            }
          }
        }
        Focus();
      }
    }

    internal void OnMouseWheel(Object sender, MouseEventArgs e)
    {
      if (ClientRectangle.Contains(e.Location) && m_ThumbnailViewInfo != null)
      {
        HideLabelEdit(true);
        // Delta is negated so rolling the wheel away from the user lowers the offset and scrolls
        // up; listeners of OnScrollView then get the same event.
        m_ThumbnailViewInfo.SetOffsetDelta(this, -e.Delta);
        if(OnScrollView != null)
          OnScrollView.Invoke(sender, e);
      }
    }

    internal void SetContextMenuStrip(ContextMenuStrip contextMenuStrip)
    {
      m_ContextMenuStrip = contextMenuStrip;
    }

    /// <summary>
    /// Clear all the selected pages and update the display
    /// </summary>
    private void ClearSelectedPages()
    {
      // Listeners are told only when the view info reports a change.
      if( m_ThumbnailViewInfo.ClearSelectedPages(false) )
        DoSelectedPagesUpdate();
    }

    /// <summary>
    /// The selected pages list.
    /// This list contains INTEGER page indexes
    /// </summary>
    public List<int> GetSelectedPages()
    {
      if( m_ThumbnailViewInfo != null )
        return m_ThumbnailViewInfo.GetSelectedPages();
      else
        return null;
    }

    /// <summary>
    /// The total number of selected pages.
    /// </summary>
    public int GetSelectedPagesCount()
    {
      if ( m_ThumbnailViewInfo != null )
        return m_ThumbnailViewInfo.GetSelectedPagesCount();
      else
        return 0;
    }

    /// <summary>
    /// Gets the first selected page
    /// </summary>
    public int GetSelectedPage()
    {
      List<int> pages = GetSelectedPages();
      int page        = Redline.Core.ActivePage.Index;

      if (pages.Count > 0)
        page = pages[0];
      return page;
    }

    /// <summary>
    /// The current location in the document the user has suggestion for drag and drop ops.
    /// </summary>
    public int GetSelectedLocation()
    {
      m_ThumbnailTimer.Enabled = false;

      int location             = m_DragLocation;
      return location;
    }

    /// <summary>
    /// Start tracking the location in the document the user is over.
    /// </summary>
    public void SelectLocationBegin()
    {
      if(m_ThumbnailViewInfo != null)
      {
        m_DragLocation      = -1;
        m_HasSelectLocation = true;

        m_ThumbnailViewInfo.BeginSelectingLocation();
        Invalidate();
      }
    }

    /// <summary>
    /// Get the current location in the document the user is over.
    /// Also performs cleanup of the timer that scrolls the tabs.
    /// </summary>
    public int SelectLocationEnd()
    {
      int location = -1;
      if(m_ThumbnailViewInfo != null)
      {
        m_ThumbnailTimer.Enabled = false;
        m_HasSelectLocation      = false;

        location                 = m_DragLocation;
        m_DragLocation           = -1;

        m_ThumbnailViewInfo.SelectLocationEnd();
        Invalidate();
      }
      return location;
    }

    /// <summary>
    /// False when no view info is set; otherwise the view info's result.
    /// </summary>
    public bool SetSelectedPages(List<int> pPages)
    {
      bool                        handled;
      handled = (m_ThumbnailViewInfo == null) ? false : m_ThumbnailViewInfo.SetSelectedPages(pPages);
      return handled;
      
    }
    /// <summary>
    /// Indicates whether the user is over a location with the mouse and is guaranteed to have a valid location.
    /// </summary>
    public bool HasSelectLocation
    {
      get { return m_HasSelectLocation; }
    }

    /// <summary>
    /// Escape closes the editor without saving and Enter saves. Tab and Shift+Tab save, move the
    /// cursor to the next or previous page and reopen the editor there; at the last or first page
    /// they do nothing.
    /// </summary>
    private void labelEdit_KeyDown(object sender, KeyEventArgs e)
    {
      Document              doc;

      doc  = Redline.Core.ActiveDocument;
      if (doc != null)
      {
        switch (e.KeyData)
        {
          case Keys.Escape:
            HideLabelEdit(false);
            break;
          case Keys.Return:
            HideLabelEdit(true);
            break;
          case Keys.Tab:
            e.Handled             = true;
            if (doc.DocCatalog.Pages.Count > (m_ThumbnailViewInfo.CursorPage + 1)) // Tab
            {
              int pageno = m_ThumbnailViewInfo.CursorPage;
              HideLabelEdit(true);
              m_ThumbnailViewInfo.SetCursorPage(this, pageno + 1);
              ShowLabelEdit();
            }
            break;
          case Keys.Shift | Keys.Tab:
            {
              e.Handled           = true;  // Shift+Tab
              if (m_ThumbnailViewInfo.CursorPage > 0)
              {
                int pageno        = m_ThumbnailViewInfo.CursorPage;
                HideLabelEdit(true);
                m_ThumbnailViewInfo.SetCursorPage(this, pageno - 1);
                ShowLabelEdit();
              }
              break;
            }
        }
      }
    }
    /// <summary>
    /// Marks Tab and Shift+Tab as input keys so they reach labelEdit_KeyDown instead of moving
    /// focus.
    /// </summary>
    private void labelEdit_PreviewKeyDown(Object sender, PreviewKeyDownEventArgs e)
    {
      switch (e.KeyData)
      {
        case Keys.Tab:
        case Keys.Shift | Keys.Tab:
          e.IsInputKey          = true;
          break;
      }
    }
    /// <summary>
    /// Leaving the editor saves the label.
    /// </summary>
    private void labelEdit_LostFocus(object sender, EventArgs e)
    {
      HideLabelEdit(true);
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (m_components != null))
      {
        m_components.Dispose();
      }
      // Leaving the core's idle events would keep this control reachable from the core after
      // disposal, so they are removed along with the timers, tooltip and offscreen image.
      if (disposing)
      {
        if (Redline.Core != null)
        {
          Redline.Core.OnDrawIdleStart -= OnDrawIdleStart;
          Redline.Core.OnDrawIdleStop  -= OnDrawIdleStop;
        }
        m_PageUpdateTimer.Dispose();
        m_ThumbnailTimer.Dispose();
        m_IdleTimer.Dispose();
        m_ToolTip.Dispose();
        ReleaseViewImage();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_LabelEdit = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // labelEdit
      // 
      this.m_LabelEdit.Location = new Point(3,3);
      this.m_LabelEdit.MaxLength = 250;
      this.m_LabelEdit.Name = "textBoxEditLabel";
      this.m_LabelEdit.Size = new System.Drawing.Size(100, 22);
      this.m_LabelEdit.TabIndex = 0;
      this.m_LabelEdit.Visible = false;
      this.m_LabelEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.labelEdit_KeyDown);
      this.m_LabelEdit.Leave += labelEdit_LostFocus;
      this.m_LabelEdit.PreviewKeyDown += labelEdit_PreviewKeyDown;
      // 
      // ThumbnailsView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = SystemColors.Window;
      this.Controls.Add(this.m_LabelEdit);
      this.DoubleBuffered = true;
      this.Name = "ThumbnailView";
      this.DoubleClick += new EventHandler(ThumbnailView_DoubleClick);
      this.Enter += new EventHandler(ThumbnailView_Enter);
      this.Leave += new EventHandler(ThumbnailView_Leave);
      this.MouseDown += new MouseEventHandler(ThumbnailView_MouseDown);
      this.MouseHover += new EventHandler(ThumbnailsView_MouseHover);
      this.MouseMove += new MouseEventHandler(ThumbnailView_MouseMove);
      this.MouseUp += new MouseEventHandler(ThumbnailView_MouseUp);
      this.Resize += new EventHandler(ThumbnailView_Resize);
      this.ResumeLayout(false);
      this.PerformLayout();

    }


    #endregion

    private void ThumbnailView_Enter(object sender, EventArgs e)
    {
      Redline.Core.RefreshDisplay();
    }

    private void ThumbnailView_Leave(object sender, EventArgs e)
    {
      Redline.Core.RefreshDisplay();
    }

    #endregion
    /// <summary>
    /// Tells the core that the selection changed and repaints the display.
    /// </summary>
    public void DoSelectedPagesUpdate()
    {
      Redline.Core.DoSelectedPagesUpdate();
      Redline.Core.RefreshDisplay();
    }

    /// <summary>
    /// Shows the view info's tooltip for the hovered spot for 2 seconds, one cursor height below
    /// the pointer. The same text is not shown again within 4 seconds, and an empty result resets
    /// that memory. The hover reset runs even on early return.
    /// </summary>
    private void ThumbnailsView_MouseHover(object sender, EventArgs e)
    {
      try
      {
        if(m_ThumbnailViewInfo == null)
          return;
        string                    toolTipText;
        toolTipText               = m_ThumbnailViewInfo.GetMouseOverTooltipText(m_PointCurrMouseMove);
        if(toolTipText != null && toolTipText != "")
        {
          if(toolTipText == m_ToolTipTextLast)
            if((DateTime.Now - m_ToolTipShowTimeLast).TotalSeconds < 4)
              return;
          m_ToolTip.Active      = true;
          m_ToolTip.Show(toolTipText, this, m_PointCurrMouseMove.X, m_PointCurrMouseMove.Y + Cursor.Size.Height, 2000);
          m_ToolTipTextLast     = toolTipText;
          m_ToolTipShowTimeLast = DateTime.Now;
        }
        else
        {
          m_ToolTipTextLast     = null;
          m_ToolTipShowTimeLast = DateTime.MinValue;
        }
      }
      finally
      {
        FormsUtil.ResetMouseHover(Handle);
      }
    }

    /// <summary>
    /// Stops loading and starts drop-location tracking if it was off. Auto-scroll is stopped, and
    /// unless the context menu is open the drop index is set to the active page's position.
    /// </summary>
    public void ApplyMouseLeave(object sender, EventArgs e)
    {
      StopThumbnailLoad();

      if(!m_HasSelectLocation)
      {
        SelectLocationBegin();
        Refresh();
      }

      if (m_HasSelectLocation)
      {
        m_ThumbnailTimer.Enabled = false;
        if (!m_ContextMenuStrip.Visible)
        {
          Page pg = Redline.Core.ActivePage;
          if (pg != null)
            m_DragLocation = m_ThumbnailViewInfo.GetPageIndexContainsPage(pg.Index, true);
        }
        Invalidate();
      }
    }
  }
}
/* EOF */
