/*
 * Double-buffers the drawing of a PDF document view. Paint composes page images, drop shadows,
 * annotation selection handles, grid dots and the tool overlay into an off-screen bitmap and
 * copies it to the control in one DrawImage call. When pages need rendering, Paint starts a
 * one-shot System.Timers timer whose handler, BufferPages, renders them into per-page PageBuffer
 * bitmaps and then asks the view to Refresh so the next Paint can use them. The measured draw
 * times decide whether buffering stays on or Paint draws pages straight onto the screen bitmap.
 * m_BufferLock keeps the UI thread and the timer thread from using the page buffers at the same
 * time, and the document's PriorityLockEnter/Exit wraps every page draw.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Region = System.Drawing.Region;
using Size = System.Drawing.Size;
using System.Runtime.CompilerServices;

namespace Mirilix.Redline.View.DocumentTab
{
  /// <summary>
  /// Subscribes to document events in its constructor and unhooks them only in Dispose, so the
  /// owner must call Dispose when the view goes away or the handlers stay attached to the shared
  /// Documents collection.
  /// </summary>
  class DrawBuffer
  {
    #region Static Definition
    /// <summary>
    /// Selection outline for the primary (index 0) active annotation; all pens and brushes here use
    /// alpha 192, so selection graphics stay partly see-through over page content.
    /// </summary>
    public static Pen PEN_SELECTION;
    /// <summary>
    /// Outline pen for every active annotation except the one at index 0.
    /// </summary>
    protected static Pen PEN_SELECTION_SECONDARY;
    protected static Pen PEN_CONTROL_POINT_OUTLINE;
    /// <summary>
    /// Fill for the primary annotation's stand-alone control points; BRUSH_CONTROL_POINT_SECONDARY
    /// below is the matching fill for the other annotations.
    /// </summary>
    protected static Brush BRUSH_CONTROL_POINT;
    protected static Brush BRUSH_CONTROL_POINT_SECONDARY;
    protected static Brush BRUSH_CONTROL_POINT_GROUP;
    /// <summary>
    /// Replaces every other fill when the annotation is locked, read-only, or the document's
    /// security flags forbid commenting.
    /// </summary>
    protected static Brush BRUSH_CONTROL_POINT_READONLY;
    protected static Brush BRUSH_CONTROL_POINT_ROTATION;
    #endregion

    #region Member variables
    private Redline m_Redline;
    private DocumentView m_DocumentView;
    private PDFDocumentTab m_DocumentTab;
    private Document m_Document;
    /// <summary>
    /// Set from the constructor or SetRenderOptions; when true, a page's Sweetener cached image is
    /// drawn first and can stand in for the page buffer.
    /// </summary>
    private bool m_UseSweetener = false;
    /// <summary>
    /// Enables pushing partial bitmaps to the screen from Documents_ProgressDraw while a page is
    /// still rendering.
    /// </summary>
    private bool m_ContinuousDraw = false;
    /// <summary>
    /// Multiplier that stretches the progress redraw intervals in Documents_ProgressDraw; 0 gives
    /// the shortest intervals.
    /// </summary>
    private int m_RenderRate;
    /// <summary>
    /// One buffer per page in the current fit list; SyncPageBuffers adds and removes entries, and
    /// it is replaced or set to null only under m_BufferLock.
    /// </summary>
    private Dictionary<Page, PageBuffer> m_PageBuffers;
    /// <summary>
    /// Offset at the last offset update; a change in pdfTabInfo.Offset or the page number triggers
    /// PageBuffer.UpdateOffsets in Paint.
    /// </summary>
    private PointF m_LastOffset = PointF.Empty;
    /// <summary>
    /// Offset of the current page when BufferPages last finished; if the tab offset moves away from
    /// it, pages not buffered in full are invalidated.
    /// </summary>
    private PointF m_BufferedOffset = PointF.Empty;
    /// <summary>
    /// Starts at -1 so the first Paint always updates page buffer offsets.
    /// </summary>
    private int m_LastPageNumber;
    /// <summary>
    /// Starts as Rectangle.Empty so the first Paint sees a change and invalidates every page
    /// buffer.
    /// </summary>
    private Rectangle m_LastClientRectangle;
    /// <summary>
    /// Rotation the page buffers were made for; a change clears all buffered images.
    /// </summary>
    private int m_Rotation;
    /// <summary>
    /// One-shot timer (AutoReset false) that runs BufferPages off the UI thread.
    /// </summary>
    private System.Timers.Timer m_BufferTimer;
    /// <summary>
    /// Debounce timer: restarted on each Paint, so it elapses only 250 ms after painting stops.
    /// </summary>
    private System.Timers.Timer m_HistoryTimer;
    /// <summary>
    /// Switched by measured draw times: DrawPagesDirect turns it on when a direct draw takes more
    /// than 220 ms, and BufferPages turns it off when most pages buffer in 20 ms or less.
    /// </summary>
    private bool m_UseBuffer = true;
    /// <summary>
    /// Guards m_PageBuffers, the screen bitmap and its graphics between Paint on the UI thread and
    /// BufferPages on the timer thread.
    /// </summary>
    private object m_BufferLock = new object();
    private Bitmap m_ScreenBitmap;
    private APDFGraphics m_ScreenGraphics;
    /// <summary>
    /// View ID of the render in progress, or -1 when none; Documents_ProgressDraw ignores events
    /// whose draw ID does not match.
    /// </summary>
    private int m_ProgressDrawId;
    private PointF m_ProgressOffset;
    /// <summary>
    /// Bitmap being rendered by BufferPages, exposed only for the duration of the page draw so
    /// progress events can copy it to the screen.
    /// </summary>
    private Bitmap m_ProgressBitmap;
    private DateTime m_LastProgressDraw;
    /// <summary>
    /// Diagnostic counters, each only incremented here: abort failures, paints, buffer renders,
    /// failed buffer draws and BufferPages calls.
    /// </summary>
    private int m_AbortFailCount;
    private int m_PaintCount;
    private int m_SpareCount;
    private int m_BufferRenderCount;
    private int m_BufferFailCount;
    private int m_BufferAttemptCount;
    /// <summary>
    /// Number of progress redraws done for the current page render; it selects the next, longer
    /// delay in Documents_ProgressDraw.
    /// </summary>
    private int m_ProgressStep;
    #endregion

    #region Initialization
    /// <summary>
    /// Creates the shared pens and brushes once for all instances; the selection pens use a dash
    /// pattern of 3 on and 2 off.
    /// </summary>
    static DrawBuffer()
    {
      PEN_SELECTION = new Pen(Color.FromArgb(192, 128, 128, 255), 1.0F);
      PEN_SELECTION_SECONDARY = new Pen(Color.FromArgb(192, 96, 96, 96), 1.0F);
      PEN_CONTROL_POINT_OUTLINE = new Pen(Color.FromArgb(192, 0, 0, 0), 1.0F);
      PEN_SELECTION.DashPattern = new float[] { 3, 2 };
      PEN_SELECTION_SECONDARY.DashPattern = new float[] { 3, 2 };
      BRUSH_CONTROL_POINT = new SolidBrush(Color.FromArgb(192, 230, 230, 0));
      BRUSH_CONTROL_POINT_SECONDARY = new SolidBrush(Color.FromArgb(192, 115, 200, 0));
      BRUSH_CONTROL_POINT_GROUP = new SolidBrush(Color.FromArgb(192, 0, 0, 255));
      BRUSH_CONTROL_POINT_READONLY = new SolidBrush(Color.FromArgb(192, 128, 128, 128));
      BRUSH_CONTROL_POINT_ROTATION = new SolidBrush(Utilities.GUI.Support.ColorUtil.BB_ORANGE);
    }

    /// <summary>
    /// Wires the timers and document events and creates the first screen bitmap at the view's
    /// current size; buffering starts enabled and no render is in progress (draw ID -1).
    /// </summary>
    public DrawBuffer(Redline pRedline, DocumentView pDocumentView, PDFDocumentTab pDocumentTab, bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
    {
      m_Redline = pRedline;
      m_PageBuffers = new Dictionary<Page, PageBuffer>();
      m_UseSweetener = pUseSweetener;
      m_ContinuousDraw = pContinuousDraw;
      m_RenderRate = pRenderRate;
      m_LastPageNumber = -1;
      m_LastClientRectangle = Rectangle.Empty;
      m_Rotation = 0;
      m_DocumentView = pDocumentView;
      m_DocumentTab = pDocumentTab;
      m_Document = pDocumentTab.Document;
      m_UseBuffer = true;
      EnsureScreenBuffer(pDocumentView.Width, pDocumentView.Height);

      // 20 ms default delay; Paint sets the real interval through StartBufferTimer before enabling
      // it.
      m_BufferTimer = new System.Timers.Timer(20.0);
      m_BufferTimer.Enabled = false;
      m_BufferTimer.AutoReset = false;
      m_BufferTimer.Elapsed += OnBufferTimerElapsed;

      // AutoReset is left at its default, but the handler disables the timer on entry, so it acts
      // as one-shot.
      m_HistoryTimer = new System.Timers.Timer(250.0);
      m_HistoryTimer.Enabled = false;
      m_HistoryTimer.Elapsed += OnHistoryTimerElapsed;

      m_Document.OnAnnotationRefresh += Document_AnnotationRefresh;
      m_Redline.Documents.OnProgressDraw += Documents_ProgressDraw;
      m_Redline.Documents.OnOptionalContentChanged += Documents_OptionalContentChanged;

      m_ProgressDrawId = -1;
      m_ProgressBitmap = null;
    }

    /// <summary>
    /// Recreates the bitmap and graphics only when one is missing or the size changed, disposing
    /// the old pair first. A zero width or height keeps whatever buffer exists, because a Bitmap
    /// cannot be created with a zero dimension.
    /// </summary>
    private void EnsureScreenBuffer(int pWidth, int pHeight)
    {
      if (m_ScreenBitmap == null || m_ScreenGraphics == null || pWidth != m_ScreenBitmap.Width || pHeight != m_ScreenBitmap.Height)
      {
        if (pWidth != 0 && pHeight != 0)
        {
          if (m_ScreenGraphics != null)
          {
            m_ScreenGraphics.Dispose();
            m_ScreenGraphics = null;
          }
          if (m_ScreenBitmap != null)
          {
            m_ScreenBitmap.Dispose();
            m_ScreenBitmap = null;
          }
          m_ScreenBitmap = new Bitmap(pWidth, pHeight);
          m_ScreenGraphics = APDFGraphics.FromImage(m_ScreenBitmap, false);
        }
      }
    }

    /// <summary>
    /// Order matters: the event handlers are removed and the timers stopped before the buffers are
    /// freed, so no timer callback or progress event reaches disposed bitmaps. The timers
    /// themselves are disposed only after the lock is released.
    /// </summary>
    public void Dispose()
    {
      m_Document.OnAnnotationRefresh -= Document_AnnotationRefresh;
      m_Redline.Documents.OnProgressDraw -= Documents_ProgressDraw;
      m_Redline.Documents.OnOptionalContentChanged -= Documents_OptionalContentChanged;
      StopTimers();
      // Forced: Dispose keeps aborting document drawing until the buffer lock is won.
      EnterBufferLock(true);
      try
      {
        if (m_PageBuffers != null)
        {
          foreach (PageBuffer pageBuffer in m_PageBuffers.Values)
          {
            pageBuffer.Dispose();
          }
          m_PageBuffers.Clear();
          m_PageBuffers = null;
        }
        if (m_ScreenGraphics != null)
        {
          m_ScreenGraphics.Dispose();
          m_ScreenGraphics = null;
        }
        if (m_ScreenBitmap != null)
        {
          m_ScreenBitmap.Dispose();
          m_ScreenBitmap = null;
        }
      }
      finally { Monitor.Exit(m_BufferLock); }
      m_BufferTimer.Dispose();
      m_HistoryTimer.Dispose();
    }

    /// <summary>
    /// Disabling a System.Timers.Timer does not stop an Elapsed handler already running;
    /// OnBufferTimerElapsed still takes m_BufferLock before touching the buffers.
    /// </summary>
    public void StopTimers()
    {
      m_BufferTimer.Enabled = false;
      m_HistoryTimer.Enabled = false;
    }
    #endregion

    #region Implementation and Views
    /// <summary>
    /// Hit-tests the fit pages against the mouse location and makes the first page that contains it
    /// current. Returns false when no page is hit or when SetPage refuses; on success it records
    /// the page index and offset that Paint compares against.
    /// </summary>
    internal bool SelectPage(MouseEventArgs pArgs)
    {
      PDFTabInfo pdfTabInfo = m_DocumentTab.ᐁ();
      List<PageView> visablePages = pdfTabInfo.GetFitPages(m_DocumentView.Height);
      foreach (PageView pageView in visablePages)
      {
        if (pageView.DisplayRectangle.Contains(pArgs.Location))
        {
          if (!pdfTabInfo.SetPage(pageView)) break;
          m_LastPageNumber = pageView.Page.Index;
          m_LastOffset = pageView.Offset;
          m_Redline.ᐃ(m_DocumentView.ᐆ());
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Optional content (layers) changes what a page shows, so every buffered image of this
    /// document is dropped and rebuilt on later paints; events for other documents are ignored.
    /// </summary>
    private void Documents_OptionalContentChanged(Document pDocument)
    {
      if (pDocument == m_Document && m_PageBuffers != null)
      {
        foreach (PageBuffer pageBuffer in m_PageBuffers.Values)
        {
          pageBuffer.ClearImage();
        }
      }
    }

    /// <summary>
    /// Must run under m_BufferLock. It makes m_PageBuffers hold exactly one buffer per page in
    /// pPages, creating missing ones and disposing the rest, and clears every image first when the
    /// rotation changed or buffering is off.
    /// </summary>
    private void SyncPageBuffers(List<PageView> pPages)
    {
      PDFTabInfo pdfTabInfo = m_DocumentTab.ᐁ();
      if (m_Rotation != pdfTabInfo.Rotation || !m_UseBuffer)
      {
        foreach (PageBuffer pageBuffer in m_PageBuffers.Values)
        {
          pageBuffer.ClearImage();
        }
        m_Rotation = pdfTabInfo.Rotation;
      }
      // Pages are matched by reference equality through the dictionary and List.Contains.
      List<Page> visiblePages = new List<Page>();
      foreach (PageView pageView in pPages)
      {
        Page page = pageView.Page;
        visiblePages.Add(page);
        if (!m_PageBuffers.ContainsKey(page))
        {
          m_PageBuffers.Add(page, new PageBuffer(page));
        }
      }
      // Removal is deferred to a second list because a Dictionary cannot be modified while its
      // Keys are being enumerated.
      List<Page> removedPages = new List<Page>();
      foreach (Page key in m_PageBuffers.Keys)
      {
        if (!visiblePages.Contains(key))
        {
          PageBuffer removedBuffer = m_PageBuffers[key];
          removedPages.Add(key);
          removedBuffer.Dispose();
          removedBuffer = null;
        }
      }
      if (removedPages.Count > 0)
      {
        // PriorityLockAbort is called on the document before the stale entries leave the
        // dictionary; it is only reached when at least one buffer was removed.
        pdfTabInfo.Document.PriorityLockAbort(2.0f, false);
        foreach (Page removedPage in removedPages)
        {
          m_PageBuffers.Remove(removedPage);
        }
      }
    }

    /// <summary>
    /// With pReset false nothing happens. Otherwise every buffer is disposed under the buffer lock
    /// and an empty dictionary replaces the old one, so the next Paint recreates buffers through
    /// SyncPageBuffers.
    /// </summary>
    internal void ResetPageBuffers(bool pReset)
    {
      if (pReset)
      {
        EnterBufferLock(false);
        try
        {
          if (m_PageBuffers != null)
          {
            foreach (PageBuffer pageBuffer in m_PageBuffers.Values)
            {
              pageBuffer.Dispose();
            }
          }
          m_PageBuffers = new Dictionary<Page, PageBuffer>();
        }
        finally
        {
          Monitor.Exit(m_BufferLock);
        }
      }
    }

    /// <summary>
    /// Takes m_BufferLock in every case, so the caller must call Monitor.Exit. Document drawing is
    /// aborted with unlimited retries; if an abort fails, this waits for the lock.
    /// </summary>
    private void EnterBufferLock(bool pForce)
    {
      if (!AcquireBufferLock(-1, pForce))
      {
        Monitor.Enter(m_BufferLock);
      }
    }

    /// <summary>
    /// Tries to take m_BufferLock, calling PriorityLockAbort on the document and sleeping 1 ms
    /// after each failed TryEnter. With pRetries -1 the short-circuit skips the decrement, so it
    /// keeps trying as long as each abort succeeds; with pRetries 2 it gives up after the second
    /// failed try. It returns true only while holding the lock. When it returns false the lock is
    /// not held, and it also returns false at once when an abort fails.
    /// </summary>
    internal bool AcquireBufferLock(int pRetries, bool pForce)
    {
      int remaining = pRetries;
      bool aborted = true;
      while (!Monitor.TryEnter(m_BufferLock))
      {
        aborted = m_DocumentTab.ᐁ().Document.PriorityLockAbort(2.0f, pForce);
        if (!aborted)
        {
          m_AbortFailCount++;
        }
        Thread.Sleep(1);
        if (remaining <= -1 || --remaining != 0)
        {
          if (aborted) continue;
        }
        return false;
      }
      if (!aborted)
      {
        Monitor.Exit(m_BufferLock);
      }
      return aborted;
    }

    /// <summary>
    /// Paint runs in fixed steps. Page buffers are synced under a brief lock, then a limited
    /// attempt at the lock (2 tries) decides whether selection drawing and buffering are allowed
    /// this time. Pages and overlays are composed into m_ScreenBitmap, and the result is copied to
    /// the control. If the lock is not won, the frame is still drawn but without annotation
    /// selection and without scheduling a buffer render.
    /// </summary>
    internal void Paint(PaintEventArgs pArgs)
    {
      m_Redline.ᐃ(false);
      List<PageView> pages = null;
      bool bufferLocked = false;
      bool documentLocked = false;
      // Stops a pending buffer render or history update; both are rescheduled at the end of this
      // paint if still needed.
      StopTimers();

      PDFTabInfo pdfTabInfo = m_DocumentTab.ᐁ();
      pages = pdfTabInfo.GetFitPages(m_DocumentView.Height);
      // Blocking take: SyncPageBuffers must never run while BufferPages is iterating the same
      // dictionary.
      EnterBufferLock(false);
      try
      {
        SyncPageBuffers(pages);
      }
      finally
      {
        Monitor.Exit(m_BufferLock);
      }

      bufferLocked = AcquireBufferLock(2, false);
      try
      {
        Page currentPage = pdfTabInfo.CurrentPage;

        Rectangle screenView = m_DocumentView.ᐋ();
        // The whole document area on screen, from the tab offset and the size scaled by the base
        // scale and zoom. When it does not fully cover the visible view, the gray background and
        // page shadows are drawn.
        Rectangle rectangle = new Rectangle(
          (int)(pdfTabInfo.Offset.X),
          (int)(pdfTabInfo.Offset.Y),
          (int)(pdfTabInfo.Width * Redline.BaseScaleX * pdfTabInfo.Scale),
          (int)(pdfTabInfo.Height * Redline.BaseScaleY * pdfTabInfo.Scale));
        bool showBackground = !rectangle.Contains(screenView);
        bool needsBuffering = false;
        int bufferDelay = 20;
        EnsureScreenBuffer(m_DocumentView.Width, m_DocumentView.Height);
        // Limits drawing on the screen bitmap to the area Windows asked to repaint.
        m_ScreenGraphics.Clip = new Region(pArgs.ClipRectangle);
        if (showBackground)
        {
          m_ScreenGraphics.Clear(Color.Gray);
        }
        // Direct mode: pages are drawn synchronously into the screen bitmap. If DrawPagesDirect
        // fails, the method returns before anything is copied to the control; the finally block
        // still releases the locks.
        if (!m_UseBuffer)
        {
          bool drawn = DrawPagesDirect(m_ScreenGraphics, pages);

          pArgs.Graphics.ResetTransform();
          pArgs.Graphics.ResetClip();
          pArgs.Graphics.Clip = new Region(pArgs.ClipRectangle);
          if (!drawn)
          {
            return;
          }
        }
        else
        {
          // Buffered mode. First, any visible page whose buffer has no image is marked for
          // rendering.
          foreach (PageView pageView in pages)
          {
            PageBuffer pageBuffer = m_PageBuffers[pageView.Page];
            if (pageView.CheckVisable(screenView) && !pageBuffer.IsBuffered)
            {
              pageBuffer.Invalidate();
              needsBuffering = true;
            }
          }
          // A resized client area invalidates every buffer, because buffer bitmaps are sized to
          // the part of each page that fits in the view.
          if (m_LastClientRectangle != m_DocumentView.ClientRectangle)
          {
            needsBuffering = true;
            m_LastClientRectangle = m_DocumentView.ClientRectangle;
            foreach (PageBuffer pageBuffer in m_PageBuffers.Values)
            {
              pageBuffer.Invalidate();
            }
          }
          foreach (PageView pageView in pages)
          {
            if (!pageView.Visable) continue;
            PageBuffer pageBuffer = m_PageBuffers[pageView.Page];
            // A buffer made at a different zoom is invalidated, but it can still be drawn scaled
            // by the ratio pdfTabInfo.Scale / BufferScale until the new render arrives.
            if (pdfTabInfo.Scale != pageBuffer.BufferScale)
            {
              pageBuffer.Invalidate();
            }
            if (!pageBuffer.Valid)
            {
              needsBuffering = true;
            }
          }
          // After scrolling or a page change, each buffer is given the page's new offset and the
          // scale ratio so existing images move with the view.
          if (pdfTabInfo.Offset != m_LastOffset || m_LastPageNumber != pdfTabInfo.CurrentPageNumber)
          {
            foreach (PageView pageView in pages)
            {
              PageBuffer pageBuffer = m_PageBuffers[pageView.Page];
              pageBuffer.UpdateOffsets(pageView, pdfTabInfo.Scale / pageBuffer.BufferScale, screenView);
            }
            m_LastOffset = pdfTabInfo.Offset;
            m_LastPageNumber = pdfTabInfo.CurrentPageNumber;
          }
          // A buffer holding only part of its page cannot cover newly revealed area after a
          // scroll, so only buffers that are not Full are rendered again.
          if (pdfTabInfo.Offset != m_BufferedOffset)
          {
            foreach (PageView pageView in pages)
            {
              PageBuffer pageBuffer = m_PageBuffers[pageView.Page];
              if (!pageBuffer.Full)
              {
                needsBuffering = true;
                pageBuffer.Invalidate();
              }
            }
          }
          // Base layer for every page: the Sweetener cached image when enabled, otherwise a plain
          // white page rectangle that the buffered image is drawn over.
          foreach (PageView pageView in pages)
          {
            Page page = pageView.Page;
            PageBuffer pageBuffer = m_PageBuffers[page];
            PointF offset = pageView.Offset;
            if (page.HasCachedImage(PageCachedImageType.Sweetener) && m_UseSweetener)
            {
              page.DrawCachedImage(m_ScreenGraphics, offset, pdfTabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX, false, PageCachedImageType.Sweetener);
            }
            else
            {
              m_ScreenGraphics.SmoothingMode = SmoothingMode.None;
              m_ScreenGraphics.FillRectangle(Brushes.White, offset.X, offset.Y, pdfTabInfo.ᐃ(page), pdfTabInfo.ᐄ(page));
            }
          }
        }

        //--- Do buffer - short lock to set page buffer
        List<Page> lockPages = new List<Page>();
        foreach (PageView pageView in pages)
        {
          lockPages.Add(pageView.Page);
        }

        // Takes the document lock for the fit pages at priority 2.0 only to draw selections; if it
        // is not granted, buffers and overlays are still drawn, just without annotation selection.
        documentLocked = pdfTabInfo.Document.PriorityLockEnter(2.0f, lockPages, false);
        bool drawSelection = documentLocked;
        foreach (PageView pageView in pages)
        {
          Page page = pageView.Page;
          PageBuffer pageBuffer = m_PageBuffers[page];
          if (pageBuffer != null)
          {
            // The buffer is skipped only when the Sweetener image is enabled and its cached scale
            // is at least the buffer's scale; for example, a Sweetener cached at 2.0 hides a
            // buffer rendered at 1.5.
            if (page.GetCachedImageScale(PageCachedImageType.Sweetener) < pageBuffer.BufferScale || !m_UseSweetener)
            {
              pageBuffer.DrawBuffer(m_ScreenGraphics, pdfTabInfo.Scale / pageBuffer.BufferScale);
            }
          }
          float width = pdfTabInfo.ᐃ(page);
          float height = pdfTabInfo.ᐄ(page);
          if (showBackground)
          {
            // Two 5-pixel black bars offset 5 pixels to the right and below form a drop shadow;
            // the current page gets a blue outline and the others a black one.
            m_ScreenGraphics.FillRectangle(Brushes.Black, pageView.Offset.X + width, pageView.Offset.Y + 5, 5, height);
            m_ScreenGraphics.FillRectangle(Brushes.Black, pageView.Offset.X + 5, pageView.Offset.Y + height, width, 5);
            Pen pen = page == currentPage ? Pens.Blue : Pens.Black;
            m_ScreenGraphics.DrawRectangle(pen, pageView.Offset.X, pageView.Offset.Y, width, height + 0.5F); 
          }
          if (drawSelection)
          {
            if (bufferLocked)
            {
              RectangleF rect = pageView.ᐁ(pdfTabInfo, new RectangleF(PointF.Empty, m_DocumentView.Size));
              DrawAnnotationSelection(m_ScreenGraphics, pageView, rect);
            }
          }
          if (m_Redline.ᐔ().ShowGrid)
          {
            float left = pageView.Offset.X;
            float top = pageView.Offset.Y;
            float right = left + width;
            float bottom = top + height;
            float pageWidth;
            float pageHeight;
            // Grid columns and rows are counted in page points, so for 90 and 270 degrees the
            // page's width and height swap.
            switch (pdfTabInfo.Rotation % 360)
            {
              case 90:
              case 270:
                {
                  pageWidth = pageView.Page.Height;
                  pageHeight = pageView.Page.Width;
                  break;
                }
              default:
                {
                  pageWidth = pageView.Page.Width;
                  pageHeight = pageView.Page.Height;
                  break;
                }
            }
            // Example: a 612-point-wide page with 72-point spacing gives 8.5 columns; drawn 850
            // pixels wide, spacing is 100 px and restX is 850 - 8*100 = 50.
            float columns = pageWidth / m_Redline.ᐔ().GridSpacingInPoints;
            float rows = pageHeight / m_Redline.ᐔ().GridSpacingInPoints;
            float spacing = width / columns;
            float restX = width - (int)columns * spacing;
            float restY = height - (int)rows * spacing;
            // The leftover fraction of a cell is moved to the left or top edge for 90, 180 and 270
            // degrees, so the grid stays aligned with the page's own origin corner after rotation.
            switch (pdfTabInfo.Rotation % 360)
            {
              case 90:
                {
                  left += restX;
                  break;
                }
              case 180:
                {
                  left += restX;
                  top += restY;
                  break;
                }
              case 270:
                {
                  top += restY;
                  break;
                }
            }
            // Spacing is doubled until it reaches at least 16 px so dots never crowd; for example
            // 5 becomes 10 and then 20.
            if (spacing < 16f)
            {
              while (spacing < 16f)
              {
                spacing *= 2f;
              }
            }
            int viewWidth = m_DocumentView.Width;
            int viewHeight = m_DocumentView.Height;
            RectangleF dot = new RectangleF(0f, 0f, 2f, 2f);
            GraphicsPath graphicsPath = new GraphicsPath();
            // Only dots strictly inside the view are added, and all of them go into one path
            // filled with a single FillPath call.
            for (float x = left; x < right; x += spacing)
            {
              for (float y = top; y < bottom; y += spacing)
              {
                if (x > 0f && y > 0f && x < viewWidth && y < viewHeight)
                {
                  dot.X = x - 1f;
                  dot.Y = y - 1f;
                  graphicsPath.AddRectangle(dot);
                }
              }
            }
            m_ScreenGraphics.FillPath(Brushes.Gray, graphicsPath);
            graphicsPath.Dispose();
          }
        }
        // Popups and the tool overlay are painted last so they sit above pages and selections.
        m_Redline.ᐈ().PopupHandler.Draw(m_DocumentView, m_ScreenGraphics, m_DocumentTab.ᐁ().CurrentPage);
        DrawToolOverlay(m_ScreenGraphics);
        // A single blit of the composed frame to the control avoids flicker from drawing layer by
        // layer on screen.
        pArgs.Graphics.DrawImage(m_ScreenBitmap, screenView);

        // Rendering is scheduled only when this paint held the buffer lock, so a paint that lost
        // the lock never schedules a render.
        if (bufferLocked)
        {
          if (needsBuffering)
          {
            StartBufferTimer(pages, bufferDelay);
          }
          else
          {
            m_Redline.ᐂ(false);
          }
        }
        RestartHistoryTimer();
      }
      finally
      {
        if (bufferLocked)
        {
          Monitor.Exit(m_BufferLock);
        }
        if (documentLocked)
        {
          pdfTabInfo.Document.PriorityLockExit(2.0f);
        }
      }
      // pages is always assigned before the try block in this method, so this call runs on every
      // paint that does not return early.
      if (pages != null)
      {
        m_Redline.ᐁ(((ADocumentTab)m_DocumentTab).ᐃ(), pages);
      }
      m_PaintCount++;
    }

    /// <summary>
    /// Invalidates just the screen area an annotation covers, grown by 6 px for control point
    /// handles. An open popup, on the annotation or on a markup annotation's popup, makes the
    /// region infinite, so the whole view repaints.
    /// </summary>
    private void Document_AnnotationRefresh(DradeZa.Annotations.Annotation pAnnotation)
    {
      int margin = 6;
      RectangleF bounds = GetAnnotationScreenBounds(pAnnotation);
      bounds.Inflate(margin, margin);
      Region region = new Region(bounds);
      if (pAnnotation is AnnotationPopup && (pAnnotation as AnnotationPopup).Open)
      {
        region.MakeInfinite();
      }
      AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
      if (annotationMarkup != null)
      {
        if (annotationMarkup.Popup != null && annotationMarkup.Popup.Open)
        {
          region.MakeInfinite();
        }
        else
        {
          // Grouped parents use the group's rotation handle and join point; other markup
          // annotations use their own.
          ControlPoint rotationPoint = null;
          PointF joinPoint = PointF.Empty;
          if (((DradeZa.Annotations.Annotation)annotationMarkup).IsGroupedParent)
          {
            rotationPoint = ((DradeZa.Annotations.Annotation)annotationMarkup).ControlPointRotationGroup;
            joinPoint = annotationMarkup.RotationBoxJoinPointGroup;
          }
          else
          {
            rotationPoint = ((DradeZa.Annotations.Annotation)annotationMarkup).ControlPointRotation;
            joinPoint = annotationMarkup.RotationBoxJoinPoint;
          }
          if (rotationPoint != null)
          {
            joinPoint = m_DocumentView.PDFToScreen(joinPoint);
            PointF point = m_DocumentView.PDFToScreen(rotationPoint.PointF);
            // Adds the line from the rotation box join point to the handle and a 12 px square
            // around the handle, so moving the rotation handle repaints its connecting line too.
            Region lineRegion = DradeZa.Util.GraphicUtil.GetSelectableRegionFromLine(joinPoint, point, 1.0F);
            RectangleF rect = new RectangleF(point.X, point.Y, 0f, 0);
            rect.Inflate(margin, margin);
            lineRegion.Union(rect);
            region.Union(lineRegion);
            lineRegion.Dispose();
          }
        }
      }
      // Control.Invoke blocks until the UI thread has run Invalidate, which is why the region can
      // be disposed right after it.
      if (m_DocumentView.InvokeRequired)
      {
        m_DocumentView.Invoke(new DocumentView.InvalidateHandler(m_DocumentView.Invalidate), new object[]
        {
          region
        });
        region.Dispose();
        return;
      }
      m_DocumentView.Invalidate(region);
      region.Dispose();
    }

    /// <summary>
    /// Returns the annotation's bounds in screen coordinates. Markup annotations use the bounding
    /// box of their points, and a grouped child uses its group parent's points, so the whole group
    /// is covered.
    /// </summary>
    private RectangleF GetAnnotationScreenBounds(DradeZa.Annotations.Annotation pAnnotation)
    {
      AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
      RectangleF result = RectangleF.Empty;
      if (annotationMarkup != null)
      {
        if (annotationMarkup.IsGroupedChild)
        {
          annotationMarkup = annotationMarkup.GroupParent as AnnotationMarkup;
        }
        PointF[] pointsFromAnnot = m_DocumentTab.ᐁ(annotationMarkup);
        result = DradeZa.Util.GraphicUtil.FindBoundingBoxPoints(pointsFromAnnot);
      }
      else
      {
        result = m_DocumentTab.ᐁ(pAnnotation);
      }
      return m_DocumentView.PDFToScreen(result);
    }

    /// <summary>
    /// Draws the page's annotations and text selection translated to the page offset, then outlines
    /// and control point handles for each active annotation. The active list is walked from its
    /// end, so index 0, the primary selection, is drawn last and on top with the primary pen and
    /// brushes.
    /// </summary>
    private void DrawAnnotationSelection(APDFGraphics pGraphics, PageView pPageView, RectangleF pClip)
    {
      PDFTabInfo pdfTabInfo = m_DocumentTab.ᐁ();
      int viewId = m_DocumentView.ᐆ().ID;
      Page page = pPageView.Page;
      pGraphics.TranslateTransform(pPageView.Offset.X, pPageView.Offset.Y);
      float scaleY = Redline.BaseScaleY * pdfTabInfo.Scale;
      int rotation = pdfTabInfo.Rotation % 360;
      page.DrawAnnotationsAndTextSelection(pGraphics, pClip, viewId, rotation, scaleY, Redline.BaseScaleX);
      pGraphics.ResetTransform();
      pGraphics.ResetClip();
      bool canComment = ((DocObject)page).Doc.DocSecurityFlags.CanComment;
      List<DradeZa.Annotations.Annotation> annotations = m_DocumentTab.ᐁ().ActiveAnnotations;
      for (int i = annotations.Count - 1; i >= 0; i--)
      {
        DradeZa.Annotations.Annotation annotation = annotations[i];
        if (annotation != null && !annotation.Hidden && !annotation.NoView)
        {
          GraphicsPath graphicsPath = new GraphicsPath();
          bool isGroupedChild = false;
          bool isGroupedParent = false;
          // Holding Shift shows each grouped member's own handles instead of the group's handles;
          // annotations that are not markup count as neither grouped parent nor child, so their
          // own handles always show.
          bool shiftDown = m_Redline.ᐈ().SHIFTDown;
          AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
          if (annotationMarkup != null)
          {
            isGroupedChild = annotationMarkup.IsGroupedChild;
            isGroupedParent = ((DradeZa.Annotations.Annotation)annotationMarkup).IsGroupedParent;
          }
          bool showGroupPoints = isGroupedParent && !shiftDown;
          bool showOwnPoints = shiftDown || (!isGroupedParent && !isGroupedChild);
          bool readOnly = annotation.Locked || annotation.ReadOnly || !canComment;

          if (showOwnPoints || isGroupedParent)
          {
            if (annotationMarkup != null)
            {
              PointF[] points = m_DocumentTab.ᐁ(annotationMarkup);
              for (int j = 0; j < points.Length; j++)
              {
                points[j] = m_DocumentView.PDFToScreen(points[j]);
              }
              graphicsPath.AddLines(points);
              graphicsPath.CloseFigure();
            }
            else
            {
              RectangleF bounds = m_DocumentTab.ᐁ(annotation);
              // Rectangles 14400 units or more in either dimension are not outlined.
              if (bounds.Width < 14400f && bounds.Height < 14400f)
              {
                graphicsPath.AddRectangle(m_DocumentView.PDFToScreen(bounds));
              }
            }
          }
          Pen pen = (i == 0) ? PEN_SELECTION : PEN_SELECTION_SECONDARY;
          if (showOwnPoints || isGroupedParent)
          {
            pGraphics.DrawPath(pen, graphicsPath);
          }
          graphicsPath.Dispose();
          graphicsPath = null;
          // Outlines are drawn for active annotations on any page, but handles only for
          // annotations on the page being drawn.
          if (annotation.Page == page)
          {
            List<ControlPoint> controlPointsGroup = annotation.ControlPointsGroup;
            if (showGroupPoints && controlPointsGroup != null)
            {
              foreach (ControlPoint controlPoint in controlPointsGroup)
              {
                PointF point = m_DocumentView.PDFToScreen(controlPoint.PointF);
                // Each handle is an 8 x 8 circle centred on the control point.
                RectangleF rect = new RectangleF(point.X - 4f, point.Y - 4f, 8f, 8f);
                if (readOnly)
                {
                  pGraphics.FillEllipse(BRUSH_CONTROL_POINT_READONLY, rect);
                }
                else
                {
                  // Rotation handles also get a line to the group's rotation box join point; every
                  // other group handle uses the group brush.
                  switch (controlPoint.BallType)
                  {
                    case ControlPoint.TypeEnum.Rotation:
                      {
                        AnnotationMarkup groupMarkup = annotation as AnnotationMarkup;
                        if (groupMarkup != null)
                        {
                          PointF joinPoint = m_DocumentView.PDFToScreen(groupMarkup.RotationBoxJoinPointGroup);
                          pGraphics.DrawLine(pen, point, joinPoint);
                        }
                        pGraphics.FillEllipse(BRUSH_CONTROL_POINT_ROTATION, rect);
                        break;
                      }
                    default:
                      {
                        pGraphics.FillEllipse(BRUSH_CONTROL_POINT_GROUP, rect);
                        break;
                      }
                  }
                }
                pGraphics.DrawEllipse(PEN_CONTROL_POINT_OUTLINE, rect);
              }
            }
            if (showOwnPoints && annotation.ControlPoints != null)
            {
              for (int k = annotation.ControlPoints.Count - 1; k >= 0; k--)
              {
                ControlPoint controlPoint = annotation.ControlPoints[k];
                PointF point = m_DocumentView.PDFToScreen(controlPoint.PointF);
                RectangleF rect = new RectangleF(point.X - 4f, point.Y - 4f, 8f, 8f);
                Brush brush = null;
                switch (controlPoint.BallType)
                {
                  case ControlPoint.TypeEnum.Group:
                    {
                      brush = BRUSH_CONTROL_POINT_GROUP;
                      break;
                    }
                  case ControlPoint.TypeEnum.Rotation:
                    {
                      AnnotationMarkup rotationMarkup = annotation as AnnotationMarkup;
                      if (rotationMarkup != null)
                      {
                        PointF joinPoint = m_DocumentView.PDFToScreen(rotationMarkup.RotationBoxJoinPoint);
                        pGraphics.DrawLine(pen, point, joinPoint);
                      }
                      brush = BRUSH_CONTROL_POINT_ROTATION;
                      break;
                    }
                  case ControlPoint.TypeEnum.StandAlone:
                  default:
                    {
                      brush = ((i == 0) ? BRUSH_CONTROL_POINT : BRUSH_CONTROL_POINT_SECONDARY);
                      break;
                    }
                }
                // Read-only overrides the type-based brush, including rotation handles, though
                // their connecting line is still drawn.
                if (readOnly)
                {
                  brush = BRUSH_CONTROL_POINT_READONLY;
                }
                pGraphics.FillEllipse(brush, rect);
                pGraphics.DrawEllipse(PEN_CONTROL_POINT_OUTLINE, rect);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs on a thread pool thread (no SynchronizingObject is set), so the nav bar history update
    /// and the document manager call are posted to the UI thread with BeginInvoke, and only when
    /// the nav bar's handle exists.
    /// </summary>
    private void OnHistoryTimerElapsed(object pSender, ElapsedEventArgs pArgs)
    {
      m_HistoryTimer.Enabled = false;
      if (((ADocumentTab)m_DocumentTab).ᐂ())
      {
        return;
      }
      NavBar navBar = m_Redline.DockContainer.DocumentManager.NavBar;
      if (navBar.IsHandleCreated)
      {
        navBar.BeginInvoke(new NavBarHistoryHandler(navBar.ᐁ), new object[]
        {
          m_DocumentTab.ᐁ()
        });
        m_Redline.BeginInvoke(new DocumentView.DocumentViewHandler(m_Redline.DockContainer.DocumentManager.ᐁ), new object[]
        {
          m_DocumentView
        });
      }
    }

    /// <summary>
    /// Stop followed by Start restarts the 250 ms countdown, so a steady stream of paints keeps
    /// postponing the history update.
    /// </summary>
    internal void RestartHistoryTimer()
    {
      m_HistoryTimer.Stop();
      m_HistoryTimer.Start();
    }

    private void DrawToolOverlay(APDFGraphics pGraphics)
    {
      m_Redline.ᐈ().Paint(m_DocumentView, pGraphics);
    }

    /// <summary>
    /// Runs on a thread pool thread after the 20 ms delay. It renders invalid page buffers under
    /// the lock and then posts a Refresh so Paint composes the new images. Exceptions are passed to
    /// Report.Err rather than left to escape the timer thread.
    /// </summary>
    private void OnBufferTimerElapsed(object pSender, ElapsedEventArgs pArgs)
    {
      try
      {
        m_BufferTimer.Enabled = false;
        if (m_Redline.ᐜ())
        {
          return;
        }
        // Blocks until Paint releases the buffer lock, so the two never run over the page buffers
        // together.
        Monitor.Enter(m_BufferLock);
        try
        {
          BufferPages(m_DocumentTab.ᐁ().GetFitPages(m_DocumentView.Height));
        }
        finally
        {
          Monitor.Exit(m_BufferLock);
        }
        if (m_DocumentView.IsHandleCreated)
        {
          m_DocumentView.BeginInvoke(new RefreshHandler(m_DocumentView.Refresh));
        }
      }
      catch (Exception ex)
      {
        DradeZa.Util.PDFUtil.Report.Err(ex);
      }
    }

    /// <summary>
    /// Disabling before setting Interval and re-enabling restarts the one-shot countdown, so
    /// repeated paints push a pending render later instead of queuing several.
    /// </summary>
    internal void StartBufferTimer(List<PageView> pPages, int pInterval)
    {
      m_BufferTimer.Enabled = false;
      m_BufferTimer.Interval = (double)pInterval;
      m_DocumentTab.ᐁ();
      m_BufferTimer.Enabled = true;
    }

    /// <summary>
    /// Draws every fit page straight into pGraphics under the document lock and stops at the first
    /// page whose Draw returns false. If all pages draw and the total takes more than 220 ms,
    /// buffering is turned back on for later paints. An empty page list or a refused lock returns
    /// false and leaves m_UseBuffer unchanged.
    /// </summary>
    private bool DrawPagesDirect(APDFGraphics pGraphics, List<PageView> pPages)
    {
      int viewId = m_DocumentView.ᐆ().ID;
      PDFTabInfo pDFTabInfo = m_DocumentTab.ᐁ();
      bool locked = false;
      try
      {
        List<Page> list = new List<Page>();
        foreach (PageView pageView in pPages)
        {
          list.Add(pageView.Page);
        }
        locked = pDFTabInfo.Document.PriorityLockEnter(2.0f, list, false);
        if (!locked)
        {
          return false;
        }
        double totalTime = 0.0;
        bool result = false;
        foreach (PageView pageView in pPages)
        {
          Page page = pageView.Page;
          pGraphics.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
          DateTime now = DateTime.Now;
          float scaleY = Redline.BaseScaleX * pDFTabInfo.Scale;
          int rotation = pDFTabInfo.Rotation % 360;
          result = page.Draw(pGraphics, RectangleF.Empty, viewId, rotation, scaleY, Redline.BaseScaleX, false, m_DocumentView.Dimmer);
          if (result)
          {
            TimeSpan timeSpan = DateTime.Now - now;
            totalTime += timeSpan.TotalMilliseconds;
          }
          pGraphics.ResetTransform();
          pGraphics.ResetClip();
          if (!result)
          {
            break;
          }
        }
        if (result)
        {
          m_UseBuffer = (totalTime > 220.0);
        }
        return result;
      }
      finally
      {
        if (locked)
        {
          pDFTabInfo.Document.PriorityLockExit(2.0f);
        }
      }
    }

    /// <summary>
    /// Renders each invalid page buffer, clipped to the part of the page inside the view, under the
    /// document lock at priority 3.0. A page whose drawing was aborted resets the abort flag and
    /// ends the whole pass early; the finally block still releases the document lock.
    /// </summary>
    private void BufferPages(List<PageView> pPages)
    {
      m_ProgressDrawId = -1;
      m_ProgressBitmap = null;
      m_BufferAttemptCount++;
      int viewId = m_DocumentView.ᐆ().ID;
      if (m_PageBuffers == null)
      {
        return;
      }
      bool locked = false;
      PDFTabInfo pDFTabInfo = m_DocumentTab.ᐁ();
      try
      {
        // The current page's view offset is recorded while building the lock list; it becomes
        // m_LastOffset and m_BufferedOffset when the pass succeeds.
        Page currentPage = pDFTabInfo.Document.DocCatalog.Pages[pDFTabInfo.CurrentPageNumber];
        PointF currentOffset = PointF.Empty;
        List<Page> list = new List<Page>();
        foreach (PageView item in pPages)
        {
          if (item.Page == currentPage)
          {
            currentOffset = item.Offset;
          }
          list.Add(item.Page);
        }
        locked = pDFTabInfo.Document.PriorityLockEnter(3.0f, list, false);
        if (!locked)
        {
          return;
        }
        double totalTime = 0.0;
        bool drawn = true;
        int drawnCount = 0;
        foreach (PageView pageView in pPages)
        {
          Page key = pageView.Page;
          PageBuffer pageBuffer = null;
          if (m_PageBuffers.TryGetValue(key, out pageBuffer))
          {
            Rectangle viewRectangle = new Rectangle(0, 0, m_DocumentView.Width, m_DocumentView.Height);
            PointF offset = pageView.Offset;
            Rectangle pageRectangle = new Rectangle((int)(offset.X), (int)pageView.Offset.Y, (int)pDFTabInfo.ᐃ(key), (int)pDFTabInfo.ᐄ(key));
            // Only the visible part of the page is rendered. Example: with an 800 x 600 view and
            // the page at (-100, 50, 600, 900), the intersection is (0, 50, 500, 550), so the
            // bitmap is 500 x 550 and full is false.
            Rectangle rect = Rectangle.Intersect(viewRectangle, pageRectangle);
            if (rect.Width != 0 && rect.Height != 0)
            {
              bool full = rect == pageRectangle;
              Bitmap bitmap = null;
              PointF pageStart = new PointF((float)Math.Max(viewRectangle.X, pageRectangle.X), (float)Math.Max(viewRectangle.Y, pageRectangle.Y));
              PointF pageOffset = pageView.Offset;
              float scale = pDFTabInfo.Scale;
              if (!pageBuffer.Valid)
              {
                if (key.IsDrawingAborted())
                {
                  key.ResetAbortDrawing();
                  return;
                }
                m_BufferRenderCount++;

                bitmap = new Bitmap(rect.Width, rect.Height);
                APDFGraphics aPDFGraphics = APDFGraphics.FromImage(bitmap, false);
                PointF current = pageView.Offset;
                PointF modifiedStart = default(PointF);
                // Continuing the example, pageStart is (0, 50), so the page origin is translated
                // to (-100, 0) and the page's visible part lands at the bitmap's top-left.
                modifiedStart.X = current.X - pageStart.X;
                modifiedStart.Y = pageView.Offset.Y - pageStart.Y;
                aPDFGraphics.TranslateTransform(modifiedStart.X, modifiedStart.Y);
                DateTime now = DateTime.Now;
                float scaleY = Redline.BaseScaleX * pDFTabInfo.Scale;
                int rotation = pDFTabInfo.Rotation % 360;
                if (!m_Redline.ᐜ())
                {
                  try
                  {
                    // These fields are set only for this draw so Documents_ProgressDraw can show
                    // the partial bitmap; m_ProgressOffset works out to pageStart. The finally
                    // block clears them even if Draw throws.
                    m_ProgressStep = 0;
                    m_ProgressBitmap = bitmap;
                    m_ProgressOffset = new PointF(pageView.Offset.X - (pageOffset.X - pageStart.X), pageView.Offset.Y - (pageOffset.Y - pageStart.Y));
                    m_LastProgressDraw = DateTime.Now;

                    m_ProgressDrawId = viewId;
                    drawn = key.Draw(aPDFGraphics, RectangleF.Empty, viewId, rotation, scaleY, Redline.BaseScaleX, false, m_DocumentView.Dimmer);
                  }
                  finally
                  {
                    m_ProgressDrawId = -1;
                    m_ProgressBitmap = null;
                  }
                }
                else
                {
                  drawn = false;
                }

                if (drawn)
                {
                  drawnCount++;
                  TimeSpan timeSpan = DateTime.Now - now;
                  totalTime += timeSpan.TotalMilliseconds;
                  aPDFGraphics.ResetTransform();
                  aPDFGraphics.ResetClip();
                }

                aPDFGraphics.Dispose();
              }
              if (drawn)
              {
                if (bitmap == null)
                {
                  continue;
                }

                // The buffer keeps the image, whether it covers the whole page, the zoom it was
                // made at, and both the absolute and page-relative origin, which Paint later uses
                // to scale and position it.
                pageBuffer.SetImage(bitmap, full, scale * Redline.BaseScaleX, m_UseSweetener);
                pageBuffer.BufferScale = scale;
                pageBuffer.BufferOffset = pageStart;
                pageBuffer.RelativeBufferOffset = new PointF(pageOffset.X - pageStart.X, pageOffset.Y - pageStart.Y);
                pageBuffer.Valid = true;

                // Once a page image has been stored and the current page was found with a non-zero
                // offset, the pass ends. Pages still invalid are marked again by the next Paint,
                // which schedules another pass.
                if (currentOffset != PointF.Empty)
                {
                  break;
                }
                continue;
              }
              else
              {
                m_BufferFailCount++;
                if (bitmap != null)
                {
                  bitmap.Dispose();
                }
              }
            }
          }
        }
        if (drawn)
        {
          m_LastOffset = currentOffset;
          m_BufferedOffset = currentOffset;
        }
        // Timing only counts when more than 75% of pages rendered: 4 of 4 counts but 3 of 4
        // (exactly 0.75) does not. A qualifying pass that took 20 ms or less turns buffering off
        // so later paints draw directly.
        if (pPages != null && pPages.Count > 0 && ((double)drawnCount / (double)(pPages.Count)) > 0.75)
        {
          m_UseBuffer = (totalTime > 20.0);
        }
      }
      finally
      {
        if (locked)
        {
          pDFTabInfo.Document.PriorityLockExit(3.0f);
        }
      }
    }

    /// <summary>
    /// Handles progress from page drawing in any document; it acts only for this view's in-progress
    /// render while continuous drawing is on and no Sweetener image is in use. Redraws are spaced
    /// out, with the delay growing by step: with m_RenderRate 2 the delays are 25, 250, 500 and
    /// then 1000 ms.
    /// </summary>
    private void Documents_ProgressDraw(Page pPage, float pProgress, int pDrawId)
    {
      if (pDrawId == this.m_ProgressDrawId && this.m_ProgressBitmap != null && this.m_ContinuousDraw && (!pPage.HasCachedImage(PageCachedImageType.Sweetener) || !m_UseSweetener))
      {
        DateTime now = DateTime.Now;
        int delay;
        switch (m_ProgressStep)
        {
          case 0:
            {
              delay = 25;
              break;
            }
          case 1:
            {
              delay = 50 + 100 * m_RenderRate;
              break;
            }
          case 2:
            {
              delay = 100 + 200 * m_RenderRate;
              break;
            }
          default:
            {
              delay = 250 + 375 * m_RenderRate;
              break;
            }
        }
        if ((now - m_LastProgressDraw).TotalMilliseconds > (double)delay)
        {
          m_ProgressStep++;
          m_LastProgressDraw = now;
          // Draws straight onto the control, bypassing Paint, and excludes the page buffer's
          // current DrawRectangle from the clip so the partial image does not paint over it.
          Graphics graphics = m_DocumentView.CreateGraphics();
          PageBuffer pageBuffer = null;
          if (m_PageBuffers.TryGetValue(pPage, out pageBuffer) && pageBuffer != null)
          {
            Region clip = graphics.Clip;
            clip.Exclude(pageBuffer.DrawRectangle);
            graphics.Clip = clip;
          }
          graphics.PixelOffsetMode = PixelOffsetMode.Half;
          graphics.TranslateTransform(m_ProgressOffset.X, m_ProgressOffset.Y);
          graphics.DrawImageUnscaled(m_ProgressBitmap, Point.Empty);
          graphics.Dispose();
        }
      }
    }
    #endregion
    #region Properties
    /// <summary>
    /// New values take effect at the next paint, buffer render or progress event; existing buffers
    /// are not cleared.
    /// </summary>
    internal void SetRenderOptions(bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
    {
      m_UseSweetener = pUseSweetener;
      m_ContinuousDraw = pContinuousDraw;
      m_RenderRate = pRenderRate;
    }
    #endregion
    #region NestedDelegates
    internal delegate void NavBarHistoryHandler(PDFTabInfo pDocumentTabInfo);
    internal delegate void RefreshHandler();
    #endregion
  }
}
