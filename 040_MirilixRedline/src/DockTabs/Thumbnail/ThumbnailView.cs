/*
 * Shows a scrollable strip of page thumbnails and handles selection, panning, page drag-and-drop,
 * keyboard page commands and paste targeting on it. Layout, hit testing, selection and drawing all
 * go to the ThumbnailViewInfo given to SetThumbnailViewInfo, and keys the strip does not handle go
 * to the application's InputManager. Painting draws into an off-screen bitmap, then asks for
 * background thumbnail work. A UI timer takes one queued page at a time into backThreadPage, and
 * GetThumbnail builds its cached image on a thread-pool thread under the document's priority lock,
 * then invalidates that page. Background work runs only while the Redline object reports drawing
 * idle. Paste mode tracks an insertion index and auto-scrolls when the pointer is near the top or
 * bottom edge.
 */
namespace Mirilix.Redline.DockTabs.Thumbnail
{
    using DradeZa;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Redline;
    using Mirilix.Redline.DockTabs.Thumbnail.Input;
    using Mirilix.Redline.Support.PageMan;
    using Mirilix.Redline.View;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Mirilix.Redline.View.Input;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Timer = System.Windows.Forms.Timer;

    public class ThumbnailView : UserControl, IRedlineControl
    {
        /// <summary>
        /// Width in pixels of the band along the top and bottom edges where paste mode
        /// auto-scrolls; the deeper the pointer is in the band, the faster the scroll.
        /// </summary>
        private const float CMD_SCROLL_LIMIT = 25f;

        /// <summary>
        /// Null means the view is cleared; most handlers return early or skip their work when it is
        /// null.
        /// </summary>
        private ThumbnailViewInfo pThumbnailViewInfo;
        private VScrollBar vScrollBar;
        private Redline pRedline;
        private ContextMenuStrip ctxMenu;
        private Timer backThread;
        private Timer scrollThread;
        private Timer redrawTimer;
        /// <summary>
        /// Lets SetScrollBarPosition re-invoke itself on the UI thread when it is called from
        /// another thread.
        /// </summary>
        private delegate void SetScrollBarPositionInvoker(int pHeight, int pPosition);
        /// <summary>
        /// Pages still waiting for a thumbnail, built in list order. Guarded by backPageLock;
        /// SetBackPageList replaces it as a whole.
        /// </summary>
        private List<Page> backPageList;
        /// <summary>
        /// GetThumbnail holds this for the whole build, so only one build runs at a time;
        /// backThread_Tick only tries it without blocking. Always take it before backPageLock, the
        /// order both users follow.
        /// </summary>
        private object backThreadLocker;
        /// <summary>
        /// Page taken off the queue and handed to the worker; null when no build is pending.
        /// Guarded by backPageLock.
        /// </summary>
        private Page backThreadPage;
        /// <summary>
        /// Box size passed to BuildCachedImage, kept here so the worker does not have to read it
        /// from the view info.
        /// </summary>
        private int cachedPageSize;
        /// <summary>
        /// Pixels added to the scroll value on each scrollThread tick; a negative value scrolls
        /// toward the top.
        /// </summary>
        private int scrollDelta;
        /// <summary>
        /// Set by the worker for the length of a build so redrawTimer_Tick does not restart loading
        /// meanwhile.
        /// </summary>
        private bool bPageBeingBuilt;
        /// <summary>
        /// Off-screen bitmap the size of the control, paired with the APDFGraphics in apdfBuffer
        /// that draws into it.
        /// </summary>
        private Bitmap doubleBuffer;
        private Size doubleBufferSize;
        private APDFGraphics apdfBuffer;
        private bool pasteMode;
        /// <summary>
        /// Insertion index taken from GetInsertPageAt; -1 means no insertion point has been chosen.
        /// </summary>
        private int pastePageNumber;
        /// <summary>
        /// Empty means no left press is pending. It is reset once a page drag starts, so each press
        /// starts at most one drag.
        /// </summary>
        private Point mouseDownPoint;
        /// <summary>
        /// Offset of the document view at the moment of a hand-cursor press, used as the base for
        /// panning.
        /// </summary>
        private PointF dragStartOffset;
        private Point mouseLocation;
        /// <summary>
        /// True between OnDrawIdleStart and OnDrawIdleStop; queueing and starting background
        /// thumbnail work both require it.
        /// </summary>
        private bool drawIdle;
        private ToolTip toolTip;
        /// <summary>
        /// Time the last tooltip was shown, paired with toolTipText, so the same text is not shown
        /// again within 4 seconds.
        /// </summary>
        private DateTime toolTipTime;
        private string toolTipText;
        /// <summary>
        /// Guards backPageList and backThreadPage across the UI thread and the worker thread.
        /// </summary>
        private object backPageLock;
        private System.ComponentModel.IContainer components;

        public ThumbnailView()
        {
            // backPageLock and the timers have to exist before backThread_Stop runs at the end of
            // the constructor.
            this.backPageLock = new object();
            this.doubleBuffer = null;
            this.doubleBufferSize = System.Drawing.Size.Empty;
            this.apdfBuffer = null;
            this.ctxMenu = null;
            this.pasteMode = false;
            this.pastePageNumber = -1;
            this.scrollDelta = 0;
            this.drawIdle = false;
            this.bPageBeingBuilt = false;
            this.mouseDownPoint = System.Drawing.Point.Empty;
            this.mouseLocation = System.Drawing.Point.Empty;
            this.dragStartOffset = System.Drawing.PointF.Empty;
            InitializeComponent();
            toolTip = new ToolTip();
            toolTip.ReshowDelay = 500;
            toolTip.AutomaticDelay = 500;
            toolTipText = null;
            toolTipTime = System.DateTime.MinValue;
            this.cachedPageSize = 0;
            this.pRedline = null;
            this.backPageList = new List<Page>();
            this.backThreadPage = null;
            this.backThreadLocker = new object();
            // Windows Forms timers tick on the UI thread, so only GetThumbnail runs elsewhere.
            // backThread starts off and is switched on only when pages are queued.
            backThread = new Timer();
            backThread.Enabled = false;
            backThread.Interval = 10; // Back ground load interval time
            backThread.Tick += new EventHandler(backThread_Tick);
            scrollThread = new Timer();
            scrollThread.Enabled = false;
            // While paste mode is near an edge, each 50 ms tick moves the scroll position by
            // scrollDelta.
            scrollThread.Interval = 50;
            scrollThread.Tick += new EventHandler(scrollThread_Tick);
            redrawTimer = new Timer();
            // This timer runs for the life of the control and only checks whether a refresh is
            // needed.
            redrawTimer.Enabled = true;
            redrawTimer.Interval = 4000; // Wait 4 seconds for main thread to be idle, then look for abandoned pages 
            redrawTimer.Tick += new EventHandler(redrawTimer_Tick);
            // Wheel events are hooked here rather than in InitializeComponent.
            this.MouseWheel += new MouseEventHandler(ThumbnailView_MouseWheel);
            // The queue is empty and no page is in flight at this point, so the call only keeps
            // the timer disabled.
            backThread_Stop();
        }

        public void SetRedline(Redline pRedline)
        {
            // The idle events set drawIdle, which gates all background thumbnail work; Dispose
            // removes these handlers.
            this.pRedline = pRedline;
            this.pRedline.OnDrawIdleStart += new Redline.RedlineHandler(OnDrawingTimeStart);
            this.pRedline.OnDrawIdleStop += new Redline.RedlineHandler(OnDrawingTimeStop);
        }

        /// <summary>
        /// Nothing is read; the control keeps no user settings.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        /// <summary>
        /// Nothing is written, to match LoadUserSettings.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }

        private void WorkBuffer()
        {
            // The buffer is rebuilt only on first use or after a resize. Paint calls this only
            // when both dimensions are positive, because a bitmap cannot be created with a zero
            // size.
            if (doubleBuffer == null || doubleBufferSize != this.Size)
            {
                ReleaseBuffer();
                doubleBufferSize = this.Size;
                doubleBuffer = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
                apdfBuffer = APDFGraphics.FromImage(doubleBuffer, APDFGraphicsType.Default);
            }
        }

        /// <summary>
        /// Disposes the graphics wrapper before the bitmap it draws into.
        /// </summary>
        private void ReleaseBuffer()
        {
            if (apdfBuffer != null)
            {
                apdfBuffer.Dispose();
                apdfBuffer = null;
            }
            if (doubleBuffer != null)
            {
                doubleBuffer.Dispose();
                doubleBuffer = null;
            }
        }

        /// <summary>
        /// Set the thumbnail view info for the thumbnail view.
        /// The thumbnail view will keep a reference to this object.
        /// </summary>
        public void SetThumbnailViewInfo(ThumbnailViewInfo pThumbnailViewInfo, VScrollBar pScrollBar, int pBoxSize, bool pDisplayLabel)
        {
            this.pThumbnailViewInfo = pThumbnailViewInfo;
            vScrollBar = pScrollBar;
            // The box size is cached before the view info is bound, so any background build that
            // starts later uses it.
            cachedPageSize = pBoxSize;
            this.pThumbnailViewInfo.SetThumbnailView(this, pBoxSize, pDisplayLabel);
            // A new view info always gets a full layout rebuild.
            UpdateThumbnailViewInfo(true);
        }

        public void ResetThumbnailViewInfo()
        {
            UpdateThumbnailViewInfo(true);
        }

        /// <summary>
        /// rebuildLayout is true when the view info is set or reset and false on resize. With no
        /// view info the control is cleared.
        /// </summary>
        private void UpdateThumbnailViewInfo(bool rebuildLayout)
        {
            if (pThumbnailViewInfo == null)
            {
                Clear();
                return;
            }
            pThumbnailViewInfo.UpdateLayout(this, rebuildLayout);
        }

        public void Clear()
        {
            // Dropping the view info makes Paint draw only the background and turns most input
            // handlers into no-ops.
            pThumbnailViewInfo = null;
            if (vScrollBar != null)
            {
                vScrollBar.Visible = false;
            }
            if (this.Parent != null)
            {
                // When the scroll bar is hidden the control takes the parent's width;
                // ScrollBarVisible and SetScrollBarPosition do the same.
                this.Width = this.Parent.Width;
            }
            this.Invalidate();
        }

        private void ThumbnailView_Resize(object sender, EventArgs e)
        {
            UpdateThumbnailViewInfo(false);
        }

        public bool ScrollBarVisible
        {
            // Reads false when no scroll bar has been supplied.
            get { return vScrollBar != null && vScrollBar.Visible; }
            set
            {
                // Does nothing without a scroll bar or when the visibility is already the
                // requested value, so no layout or repaint happens on redundant sets.
                if (vScrollBar != null && vScrollBar.Visible != value)
                {
                    vScrollBar.Visible = value;
                    if (!value && this.Parent != null)
                    {
                        this.Width = this.Parent.Width;
                    }
                    this.Invalidate();
                }
            }
        }

        public void SetScrollBarPosition(int pHeight, int pPosition)
        {

            // Invoke blocks the calling thread until the UI thread has run the call, so the scroll
            // bar is only changed on the thread that owns it.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetScrollBarPositionInvoker(SetScrollBarPosition), new object[] { pHeight, pPosition });
                return;
            }

            if (vScrollBar == null)
                return;

            // Maximum is set before Value so the clamped position below is always inside the
            // range.
            vScrollBar.Maximum = pHeight;
            vScrollBar.Minimum = 0;
            // The position is clamped to 0..pHeight; for example, with pHeight 1200 a position of
            // 1300 becomes 1200 and -5 becomes 0.
            if (pPosition > pHeight)
            {
                pPosition = pHeight;
            }
            else if (pPosition < 0)
            {
                pPosition = 0;
            }
            vScrollBar.Value = pPosition;
            // One large step scrolls one visible height. The 36 px small step also sets the
            // paste-mode auto-scroll speed in MouseMovePasteMode.
            vScrollBar.LargeChange = this.Height;
            vScrollBar.SmallChange = 36;
            // The bar shows when the content is at least as tall as the control; for example, 400
            // px of content in a 400 px control still shows it.
            bool newScrollBarVisible = (this.Height <= pHeight);
            if (newScrollBarVisible != vScrollBar.Visible)
            {
                vScrollBar.Visible = newScrollBarVisible;
                if (!newScrollBarVisible && this.Parent != null)
                {
                    this.Width = this.Parent.Width;
                }
                this.Invalidate();
            }
        }

        public void SetOffset(int pOffset)
        {
            // Requires a view info; scrollThread_Tick calls this on every tick.
            pThumbnailViewInfo.SetOffset(this, pOffset);
        }

        internal void SetActivePage(int pPageNumber)
        {
            if (this.pThumbnailViewInfo != null)
            {
                this.pThumbnailViewInfo.SetActivePage(this, pPageNumber);
            }
        }

        internal void SetBoxSize(int newBoxSize, bool pDisplayLabel)
        {
            // The size is stored even when no view info is set, so later background builds use it.
            cachedPageSize = newBoxSize;
            if (pThumbnailViewInfo != null)
            {
                this.pThumbnailViewInfo.SetThumbnailView(this, newBoxSize, pDisplayLabel);
            }
        }

        private void OnDrawingTimeStop()
        {
            // Application drawing has priority: the flag stops new queueing and backThread_Stop
            // aborts any build under way.
            drawIdle = false;
            backThread_Stop();
        }

        private void OnDrawingTimeStart()
        {
            drawIdle = true;
            // The repaint runs Paint, which calls backThread_Start now that drawIdle is true.
            this.Invalidate();
        }

        private void ThumbnailView_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (this.Width > 0 && this.Height > 0)
                {
                    WorkBuffer();
                    // The whole buffer is cleared, but Draw gets the clip rectangle and may draw
                    // only what falls inside it.
                    apdfBuffer.Clear(ColorUtil.BB_COLOR_TABLE.ControlDarkDark);
                    bool bDrawComplete = true;
                    if (pThumbnailViewInfo != null)
                    {
                        bDrawComplete = pThumbnailViewInfo.Draw(apdfBuffer, e.ClipRectangle);
                    }
                    e.Graphics.DrawImageUnscaled(doubleBuffer, 0, 0);
                    // When Draw reports it did not finish, the same area is invalidated again, so
                    // paints repeat until drawing is complete.
                    if (!bDrawComplete)
                    {
                        this.Invalidate(e.ClipRectangle);
                    }
                    // Each successful paint gives background loading a chance to start.
                    backThread_Start();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and not rethrown, so a failing draw does not crash the
                // message loop.
                PDFUtil.Report.Err(ex);
            }
        }

        private void backThread_Start()
        {
            // Does nothing unless drawing is idle.
            if (drawIdle)
            {
                // Monitor locks are re-entrant, so if BuildThumbnailLoad calls SetBackPageList on
                // this thread, that call does not block.
                lock (backPageLock)
                {
                    if (pThumbnailViewInfo != null)
                    {
                        pThumbnailViewInfo.BuildThumbnailLoad(this);
                    }
                    if (backPageList.Count > 0)
                    {
                        // Interval is set back to 10 ms in case it was changed, then the timer is
                        // started only if pages are waiting.
                        backThread.Interval = 10;
                        backThread.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels all background thumbnail work. The timer is stopped first, then the in-flight
        /// page is dropped. If the queue has pages, their document is asked to abort the
        /// thumbnail-priority lock so a running build gives up. The document is taken from the
        /// first queued page, or from the in-flight page when the queue is empty.
        /// </summary>
        private void backThread_Stop()
        {
            // The document is used only for the abort call.
            Document pDoc = null;
            backThread.Enabled = false;
            lock (backPageLock)
            {
                if (backThreadPage != null && backPageList.Count == 0)
                    backThreadPage.Doc.PriorityLockAbort(9999.9f, false);
                // GetThumbnail keeps its own copy of the page, so the build goes on until the
                // abort takes effect. Its retry path then sees null and does not put the page back
                // in the queue.
                backThreadPage = null;
                if (backPageList.Count > 0)
                {
                    pDoc = backPageList[0].Doc;
                    pDoc.PriorityLockAbort(9999.9f, false);
                    backPageList.Clear();
                }
            }
        }

        /// <summary>
        /// Set the backing page queue in 1 request.
        /// </summary>
        internal void SetBackPageList(List<Page> pPageList)
        {
            // Lists offered while the application is drawing are ignored.
            if (drawIdle)
            {
                lock (backPageLock)
                {
                    if (backThreadPage != null)
                    {
                        // If the page being built is in the new list, it is removed so it is not
                        // built twice; otherwise the build is no longer wanted and is cancelled.
                        if (pPageList.Contains(backThreadPage))
                        {
                            pPageList.Remove(backThreadPage);
                        }
                        else
                        {
                            backThreadPage = null;
                            // backThread_Stop clears the old queue here, inside the re-entrant
                            // lock, and the new list is assigned only afterwards, so the new queue
                            // survives.
                            backThread_Stop();
                        }

                    }
                    // The caller's list object itself becomes the queue, with no copy, and the
                    // Remove above also changes the caller's list.
                    backPageList = pPageList;
                }
            }
        }

        private void backThread_Tick(object sender, EventArgs e)
        {
            // The timer is turned off first, so each tick sends at most one page. Later pages are
            // sent when the worker's Invalidate leads to a paint, and Paint's backThread_Start
            // turns the timer back on.
            backThread.Enabled = false;
            bool bLocked = false;
            try
            {
                // If a build holds backThreadLocker, the tick does not wait; it turns the timer
                // back on and tries again in 10 ms.
                if (Monitor.TryEnter(backThreadLocker))
                {
                    bLocked = true;
                    lock (backPageLock)
                    {
                        // A page is sent only when no other page is pending, which keeps at most
                        // one page in flight.
                        if (backPageList.Count > 0 && backThreadPage == null)
                        {
                            backThreadPage = backPageList[0];
                            backPageList.RemoveAt(0);
                            // The worker reads backThreadPage under the lock rather than using the
                            // state argument.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(GetThumbnail));
                        }
                    }
                }
                else
                {
                    backThread.Enabled = true;
                }
            }
            finally
            {
                if (bLocked)
                {
                    Monitor.Exit(backThreadLocker);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; the only UI calls it makes are to Invalidate.
        /// </summary>
        private void GetThumbnail(object state)
        {
            Page pageInfo;
            bool bLockObtained;
            Rectangle invalidRect;
            lock (backThreadLocker) // Only allow one thumbnail build at a time
            {
                pageInfo = null;
                lock (backPageLock)
                {
                    pageInfo = backThreadPage; // Copy back to thread lock object
                }
                ThumbnailViewInfo viewInfo = pThumbnailViewInfo;
                if (pageInfo != null && viewInfo != null)
                {
                    bLockObtained = false;
                    try
                    {
                        // redrawTimer_Tick reads this flag without a lock and skips its refresh
                        // check while it is set.
                        bPageBeingBuilt = true;

                        // The build runs only if the priority lock was obtained and
                        // ResetAbortDrawing succeeded; because && short-circuits, neither later
                        // step runs without the lock.
                        bLockObtained = pageInfo.Doc.PriorityLockEnter(9999.9f, pageInfo, false);
                        if (bLockObtained && pageInfo.ResetAbortDrawing() && pageInfo.BuildCachedImage(cachedPageSize, viewInfo.CachedRotation, PageCachedImageType.Thumbnail))
                        {
                            // Successfully built a thumbnail
                            // viewInfo was copied before the build because Clear on the UI thread
                            // can null pThumbnailViewInfo while the build runs.
                            invalidRect = viewInfo.GetPageRectangle(pageInfo);
                            // An empty rectangle means the page has no place in the layout, so the
                            // whole control is repainted.
                            if (!invalidRect.IsEmpty)
                            {
                                this.Invalidate(invalidRect);
                            }
                            else
                            {
                                this.Invalidate();
                            }
                            // Returning here still runs the finally block, which releases the
                            // priority lock and clears backThreadPage.
                            return;
                        }
                        // Abort - Throw in Background for another try
                        lock (backPageLock)
                        {
                            // A failed or aborted page goes to the end of the queue, unless
                            // backThread_Stop has already cleared it or the page is already
                            // queued.
                            if (backThreadPage != null && !backPageList.Contains(backThreadPage))
                            {
                                backPageList.Add(backThreadPage);
                            }
                            backThreadPage = null;
                        }
                        
                    }
                    finally
                    {
                        // The lock is released only if it was obtained, using the same value
                        // passed to PriorityLockEnter.
                        if (bLockObtained)
                        {
                            pageInfo.Doc.PriorityLockExit(9999.9f);
                        }
                        lock (backPageLock)
                        {
                            // Cleared on every exit path so backThread_Tick can send the next
                            // page.
                            backThreadPage = null;
                        }
                        bPageBeingBuilt = false;
                    }
                }
            }
        }

        private void ThumbnailView_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse handling needs both a layout and the application object.
            if (pThumbnailViewInfo == null || pRedline == null)
            {
                return;
            }
            switch (e.Button)
            {
                case MouseButtons.Left:
                    mouseDownPoint = e.Location;
                    // The hand cursor is set in MouseMove over an area where CanDrag is true; a
                    // press there starts panning from the document view's current offset.
                    if (this.Cursor == Cursors.Hand)
                    {
                        PDFDocumentTab pDocTab = pRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
                        if (pDocTab == null)
                        {
                            break;
                        }
                        PDFTabInfo pDocView = pDocTab.GetDragDocumentView();
                        this.dragStartOffset = pDocView.Offset;
                    }
                    break;
                case MouseButtons.Right:

                    // Right-click does anything only when a context menu has been set.
                    if (this.ctxMenu != null)
                    {
                        // Background work is stopped first because the click may change the
                        // selection.
                        backThread_Stop();
                        InputManager redlineInput = pRedline.DockContainer.InputManager;
                        bool ctrlOn = redlineInput.CTRLDown;
                        bool shiftOn = redlineInput.SHIFTDown;
                        // The page under the pointer is selected before the menu opens, so the
                        // menu acts on it.
                        pThumbnailViewInfo.MouseClick(e.Location, ctrlOn, shiftOn, true);
                        this.Invalidate();
                        this.ctxMenu.Show(this.PointToScreen(e.Location));
                        // Mouse-down input is then sent to the document view.
                        redlineInput.SetMouseDownTarget(pRedline.ActiveViewManager.DocumentView);
                    }
                    break;
            }
        }

        private void ThumbnailView_MouseMove(object sender, MouseEventArgs e)
        {
            if (pThumbnailViewInfo == null || pRedline == null)
            {
                return;
            }
            // Recorded on every move; the hover tooltip uses it to find the text to show.
            this.mouseLocation = e.Location;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (!mouseDownPoint.IsEmpty)
                    {
                        if (this.Cursor == Cursors.Hand)
                        {
                            PDFDocumentTab pDocTab = pRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
                            if (pDocTab == null)
                            {
                                break;
                            }
                            PDFTabInfo pPanDocInfo = pDocTab.GetDragDocumentView();
                            Rectangle clientRect = pThumbnailViewInfo.GetClientArea();
                            // Converts thumbnail pixels into document-offset units. For example,
                            // with a ratio of 0.5, a 10 px drag moves the offset by 20 units.
                            float scale = (float)pThumbnailViewInfo.GetSize() / pPanDocInfo.Scale / Redline.BaseScaleX;
                            float newX = 0;
                            float newY = 0;
                            float dependentMinOffsetWidth = 0;
                            float dependentMinOffsetHeight = 0;

                            // Each rotation case swaps axes and signs so the document follows the
                            // drag on the rotated page. Unknown rotations are treated as 0.
                            switch (pPanDocInfo.Rotation)
                            {
                                default:
                                case 0:
                                    // Moving the pointer right makes newX smaller. For example,
                                    // with scale 0.5, moving 10 px right gives the start offset
                                    // minus 20.
                                    newX = this.dragStartOffset.X + (mouseDownPoint.X - this.mouseLocation.X) / scale;
                                    newY = this.dragStartOffset.Y + (mouseDownPoint.Y - this.mouseLocation.Y) / scale;
                                    // The lower bound is derived from the document's minimum
                                    // extent plus the client size in document units, less a 4-unit
                                    // margin.
                                    dependentMinOffsetWidth = -pPanDocInfo.getMinX() + clientRect.Width / scale - 4;
                                    dependentMinOffsetHeight = -pPanDocInfo.getMinY() + clientRect.Height / scale - 4;
                                    break;
                                case 90:
                                    newX = this.dragStartOffset.X - (mouseDownPoint.Y - this.mouseLocation.Y) / scale;
                                    newY = this.dragStartOffset.Y + (mouseDownPoint.X - this.mouseLocation.X) / scale;
                                    dependentMinOffsetWidth = -pPanDocInfo.getMinX() + clientRect.Height / scale - 4;
                                    dependentMinOffsetHeight = -pPanDocInfo.getMinY() + clientRect.Width / scale - 4;
                                    break;
                                case 180:
                                    newX = this.dragStartOffset.X - (mouseDownPoint.X - this.mouseLocation.X) / scale;
                                    newY = this.dragStartOffset.Y - (mouseDownPoint.Y - this.mouseLocation.Y) / scale;
                                    dependentMinOffsetWidth = -pPanDocInfo.getMinX() + clientRect.Width / scale - 4;
                                    dependentMinOffsetHeight = -pPanDocInfo.getMinY() + clientRect.Height / scale - 4;
                                    break;
                                case 270:
                                    newX = this.dragStartOffset.X + (mouseDownPoint.Y - this.mouseLocation.Y) / scale;
                                    newY = this.dragStartOffset.Y - (mouseDownPoint.X - this.mouseLocation.X) / scale;
                                    dependentMinOffsetWidth = -pPanDocInfo.getMinX() + clientRect.Height / scale - 4;
                                    dependentMinOffsetHeight = -pPanDocInfo.getMinY() + clientRect.Width / scale - 4;
                                    break;
                            }
                            // Each axis is clamped between the lower bound and 2. The upper bound
                            // is applied first, so when the lower bound is above 2, the lower
                            // bound wins.
                            if (newX > 2)
                            {
                                newX = 2;
                            }
                            if (newX < dependentMinOffsetWidth)
                            {
                                newX = dependentMinOffsetWidth;
                            }
                            if (newY > 2)
                            {
                                newY = 2;
                            }
                            if (newY < dependentMinOffsetHeight)
                            {
                                newY = dependentMinOffsetHeight;
                            }
                            pPanDocInfo.SetDocumentOffset(new PointF(newX, newY), true);
                            // Refresh repaints at once instead of waiting, so the strip keeps up
                            // with the drag.
                            this.Refresh();
                        }
                        else
                        {
                            // A page drag starts only after the pointer has moved more than 16 px
                            // on either axis from the press point.
                            if (Math.Abs(e.X - mouseDownPoint.X) > 16 || Math.Abs(e.Y - mouseDownPoint.Y) > 16)
                            {
                                backThread_Stop();
                                InputManager redlineInput = pRedline.DockContainer.InputManager;
                                bool ctrlOn = redlineInput.CTRLDown;
                                bool shiftOn = redlineInput.SHIFTDown;
                                if (pThumbnailViewInfo == null)
                                {
                                    break;
                                }
                                // The selection is updated at the original press point, so the
                                // drag carries the page the user pressed on.
                                int pResult = pThumbnailViewInfo.MouseClick(mouseDownPoint, ctrlOn, shiftOn, true);
                                this.Invalidate();
                                List<int> LiselectPageNumbers = pDragingPageNumbers(); // Get all highlighted pages
                                // The press point is cleared before DoDragDrop, so later moves
                                // during this press do not start a second drag.
                                mouseDownPoint = Point.Empty;
                                if (LiselectPageNumbers.Count > 0 && pResult > -1 && pRedline != null)
                                {
                                    // The dragged data is the list of selected page numbers.
                                    // DoDragDrop does not return until the drop ends.
                                    this.DoDragDrop(LiselectPageNumbers, DragDropEffects.Move);
                                }
                            }
                        }
                    }
                    break;
                case MouseButtons.None:
                    // With no button held, the cursor shows whether panning is possible at this
                    // point.
                    if (pThumbnailViewInfo != null && pThumbnailViewInfo.CanDrag(mouseLocation))
                    {
                        if (this.Cursor != Cursors.Hand)
                        {
                            this.Cursor = Cursors.Hand;
                        }
                    }
                    else if (this.Cursor != Cursors.Arrow)
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                    // Paste mode follows the page clipboard: it starts when pages can be pasted
                    // and ends when they cannot.
                    if (PageClipboardUtil.CanPastePages())
                    {
                        backThread_Stop();
                        if (!pasteMode)
                        {
                            StartPasteMode();
                        }
                        MouseMovePasteMode(e.Location, false);
                    }
                    else
                    {
                        if (pasteMode)
                        {
                            EndPasteMode();
                        }
                    }
                    break;
            }
        }

        private void ThumbnailView_MouseUp(object sender, MouseEventArgs e)
        {
            if (pThumbnailViewInfo == null || pRedline == null)
            {
                return;
            }
            switch (e.Button)
            {
                case MouseButtons.Left:
                    backThread_Stop();
                    InputManager redlineInput = pRedline.DockContainer.InputManager;
                    bool ctrlOn = redlineInput.CTRLDown;
                    bool shiftOn = redlineInput.SHIFTDown;
                    // The release finalizes the selection. The result is the page index hit, or -1
                    // when no page was hit.
                    int pResult = pThumbnailViewInfo.MouseClick(e.Location, ctrlOn, shiftOn, false);
                    this.Invalidate();
                    if (pResult > -1)
                    {
                        PDFDocumentTab pDocTab = pRedline.DockContainer.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
                        // A plain click clears the selection. If the page is not the current one,
                        // the document view then moves to it and zooms to fit the page; Ctrl or
                        // Shift clicks keep the multi-selection.
                        if (pDocTab != null && !ctrlOn && !shiftOn)
                        {
                            ResetMenuActions();
                            if (pDocTab.GetDragDocumentView().CurrentPage.Index != pResult)
                            {
                                pDocTab.GetDragDocumentView().SetPage(pResult, true);
                                pDocTab.GetDragDocumentView().PerformZoomFit(ZoomFitEnu.Page); 
                            }
                        }
                    }
                    else
                    {
                        // A plain click on empty space clears the selection; with Ctrl or Shift
                        // held it is left alone.
                        if (!ctrlOn && !shiftOn)
                        {
                            ResetMenuActions();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void ThumbnailView_DoubleClick(Object sender, EventArgs e)
        {
            if (pThumbnailViewInfo != null && pRedline != null)
            {
                InputManager redlineInput = pRedline.DockContainer.InputManager;
                // A double-click with Ctrl or Shift held does not zoom, so it does not undo a
                // multi-selection gesture.
                if (redlineInput != null && !redlineInput.CTRLDown && !redlineInput.SHIFTDown)
                {
                    DocumentView dv = pRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
                    if (dv != null)
                    {
                        dv.ZoomFit(ZoomFitEnu.Page);
                    }
                }
            }
        }

        internal void MouseMovePasteMode(Point pPoint, bool screenCoordinate)
        {
            try
            {
                if (this.pasteMode)
                {
                    if (screenCoordinate)
                    {
                        // Callers working in screen coordinates pass true so the point is
                        // converted to client coordinates first.
                        pPoint = this.PointToClient(pPoint);
                    }
                    // With no scroll bar the step is 0, so auto-scroll computes a delta of 0.
                    int smallChaneVal = vScrollBar != null ? vScrollBar.SmallChange : 0;
                    if (pPoint.Y < CMD_SCROLL_LIMIT)
                    {
                        scrollThread.Enabled = true;
                        // The speed grows with the depth into the band. With SmallChange 36 and Y
                        // = 5, (25-5)/25 = 0.8 gives -28.8, truncated to -28, times 3 = -84 px per
                        // tick.
                        scrollDelta = (int)(((CMD_SCROLL_LIMIT - pPoint.Y) / CMD_SCROLL_LIMIT) * -smallChaneVal) * 3;
                    }
                    else if (this.Height - pPoint.Y < CMD_SCROLL_LIMIT)
                    {
                        scrollThread.Enabled = true;
                        // Same rule at the bottom edge. With Height 400 and Y = 390, the depth is
                        // 10, (25-10)/25 = 0.6 gives 21.6, truncated to 21, times 3 = 63 px per
                        // tick.
                        scrollDelta = (int)(((CMD_SCROLL_LIMIT - (this.Height - pPoint.Y)) / CMD_SCROLL_LIMIT) * (smallChaneVal)) * 3;
                    }
                    else
                    {
                        scrollThread.Enabled = false;
                    }
                    if (pThumbnailViewInfo != null)
                    {
                        // The insertion index follows the pointer, and the repaint shows where
                        // pages would go.
                        this.pastePageNumber = pThumbnailViewInfo.GetInsertPageAt(pPoint, true);
                        this.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void redrawTimer_Tick(object sender, EventArgs e)
        {
            // Every 4 seconds this restarts loading, but only when the control is shown, idle and
            // not building, and the view info reports that it needs a refresh.
            if (this.IsHandleCreated && this.Visible && !bPageBeingBuilt && drawIdle)
            {
                // Refresh timing
                if (pThumbnailViewInfo != null && pThumbnailViewInfo.NeedsToRefresh())
                {
                    backThread_Start();
                }
            }
        }

        private void scrollThread_Tick(object sender, EventArgs e)
        {
            int value = this.vScrollBar.Value;
            value = value + this.scrollDelta;
            // Reaching either end of the scroll range clamps the value and stops auto-scroll.
            if (value < vScrollBar.Minimum)
            {
                value = vScrollBar.Minimum;
                scrollThread.Enabled = false;
            }
            else if (value > vScrollBar.Maximum)
            {
                value = vScrollBar.Maximum;
                scrollThread.Enabled = false;
            }
            if (this.vScrollBar.Visible)
            {
                this.vScrollBar.Value = value;
            }
            // The offset is applied even when the bar is hidden, so the view still scrolls.
            SetOffset(value);
        }

        private void ThumbnailView_KeyDown(object sender, KeyEventArgs e)
        {
            Document pDoc = pRedline.ActiveDocument;
            bool isDocOpened = (pDoc != null);
            int pDocSize = 0;
            int pMinSize = 0;
            DocSecurityFlags pDocSecFlag = DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (pDoc != null)
            {
                pDocSize = pDoc.DocCatalog.Pages.Count;
                pDocSecFlag = pDoc.DocSecurityFlags;
                // pMinSize is the number of selected pages. Delete and cut need the document to
                // keep at least one page; for example, with 5 pages, selecting 4 allows delete but
                // selecting all 5 does not.
                pMinSize = pDragingPageCount();
            }
            // Keys are sorted by modifier: none for Delete, Insert and Escape; Shift alone for
            // Shift+Insert; Ctrl alone for A, C, X, V and Insert. Any other key or combination
            // goes to the InputManager.
            if ((e.Modifiers & Keys.Control) != Keys.Control)
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Delete:
                                if (isDocOpened && pDocSecFlag.CanAssembleDocument && pDocSize > pMinSize)
                                {
                                    pRedline.DocumentDeletePages(pDragingPageNumbers());
                                    pRedline.UpdateMenus();
                                }
                                break;
                            case Keys.Insert:
                                if (isDocOpened && pDocSecFlag.CanAssembleDocument)
                                {
                                    // New pages are inserted at the first selected page, or at the
                                    // active page if nothing is selected.
                                    pRedline.DocumentInsertPages(GetFirstSelectedPage(), null);
                                    pRedline.UpdateMenus();
                                }
                                break;
                            case Keys.Escape:
                                if (pThumbnailViewInfo != null)
                                    ResetMenuActions();
                                this.Invalidate();
                                pRedline.UpdateMenus();
                                break;
                            default:
                                pRedline.DockContainer.InputManager.KeyDown(e);
                                break;
                        }
                    }
                    else
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Insert:
                                OnKeyDownPaste(isDocOpened, pDocSecFlag);
                                break;
                            default:
                                pRedline.DockContainer.InputManager.KeyDown(e);
                                break;
                        }
                    }
                }
                else
                {
                    pRedline.DockContainer.InputManager.KeyDown(e);
                }
            }
            else
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.A:
                                if (pThumbnailViewInfo != null)
                                    pThumbnailViewInfo.SelectAll();
                                this.Invalidate();
                                pRedline.UpdateMenus();
                                break;
                            case Keys.C:
                                OnKeyDownCopy(isDocOpened, pDocSecFlag);
                                break;
                            case Keys.X:
                                // Cut needs assembly, extraction and remote-save permission, and
                                // must leave at least one page.
                                if (!isDocOpened || !pDocSecFlag.CanAssembleDocument || pDocSize <= pMinSize || !pDocSecFlag.CanExtract || !pDocSecFlag.CanSaveAsRemote)
                                {
                                    break;
                                }
                                if (pRedline.DocumentCutPages(pDragingPageNumbers()))
                                {
                                    // After a successful cut, paste mode starts so an insertion
                                    // point can be picked.
                                    StartPasteMode();
                                    pRedline.UpdateMenus();
                                }
                                break;
                            case Keys.V:
                                OnKeyDownPaste(isDocOpened, pDocSecFlag);
                                break;
                            case Keys.Insert:
                                OnKeyDownCopy(isDocOpened, pDocSecFlag);
                                break;
                            default:
                                pRedline.DockContainer.InputManager.KeyDown(e);
                                break;
                        }
                    }
                    else
                    {
                        pRedline.DockContainer.InputManager.KeyDown(e);
                    }
                }
                else
                {
                    pRedline.DockContainer.InputManager.KeyDown(e);
                }
            }

        }

        private void OnKeyDownCopy(Boolean isDocOpened, DocSecurityFlags pDocSecFlags)
        {
            // Copy needs extraction and remote-save permission; after a successful copy, paste
            // mode starts.
            if (isDocOpened && pDocSecFlags.CanExtract && pDocSecFlags.CanSaveAsRemote)
            {
                if (pRedline.DocumentCopyPages(pDragingPageNumbers()))
                {
                    StartPasteMode();
                    pRedline.UpdateMenus();
                }
            }
        }

        private void OnKeyDownPaste(Boolean isDocOpened, DocSecurityFlags pDocSecFlags)
        {
            if (isDocOpened && pDocSecFlags.CanAssembleDocument && PageClipboardUtil.CanPastePages())
            {
                // When no insertion point has been chosen, StopPasteMode is called, which stops
                // auto-scroll, and its return value is passed; that value is pastePageNumber,
                // still -1.
                pRedline.DocumentPastePages((pastePageNumber == -1) ? StopPasteMode() : pastePageNumber);
                EndPasteMode();
                pRedline.UpdateMenus();
            }
        }

        private void ThumbnailView_KeyUp(object sender, KeyEventArgs e)
        {
            pRedline.DockContainer.InputManager.KeyUp(e);
        }

        internal void ThumbnailView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel input counts only when the pointer is inside this control. The delta is
            // negated, so a wheel-up event (positive Delta) lowers the offset.
            if (this.ClientRectangle.Contains(e.Location))
            {
                if (pThumbnailViewInfo != null)
                {
                    pThumbnailViewInfo.SetOffsetDelta(this, -e.Delta);
                }
            }
        }

        /// <summary>
        /// Paint copies a buffer the full size of the control, so skipping the background erase
        /// avoids a blank frame between paints.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // Stop default painting
        }

        internal void SetContextMenu(ContextMenuStrip ContextMenu)
        {
            this.ctxMenu = ContextMenu;
        }

        private void ResetMenuActions()
        {
            // Requires a view info; the callers check for one first.
            this.pThumbnailViewInfo.UnSelectAll(false);
        }

        internal List<int> pDragingPageNumbers()
        {
            if (this.pThumbnailViewInfo != null)
            {
                // Returns null when there is no view info, not an empty list.
                return pThumbnailViewInfo.GetSelectedPageNumbers();
            }
            return null;
        }

        internal int pDragingPageCount()
        {
            if (this.pThumbnailViewInfo != null)
            {
                return pThumbnailViewInfo.GetSelectedPageCount();
            }
            return 0;
        }

        internal int GetFirstSelectedPage()
        {
            // The first entry in the order the view info returns it wins; with no selection, the
            // active page index is used.
            List<int> pPageNumber = pDragingPageNumbers();
            int activePageNum = pRedline.ActivePage.Index;
            if (pPageNumber.Count > 0)
            {
                activePageNum = pPageNumber[0];
            }
            return activePageNum;
        }

        internal int StopPasteMode()
        {
            // Stops auto-scroll only; pasteMode and the insertion index are left as they are.
            scrollThread.Enabled = false;
            int bufferPageNumber = pastePageNumber;
            return bufferPageNumber;
        }

        internal void StartPasteMode()
        {
            // With no view info, paste mode does not start and pasteMode stays false.
            if (this.pThumbnailViewInfo != null)
            {
                this.pastePageNumber = -1;
                this.pasteMode = true;
                this.pThumbnailViewInfo.StartPasteMode();
                this.Invalidate();
            }
        }

        internal int EndPasteMode()
        {
            int pPage = -1;
            if (this.pThumbnailViewInfo != null)
            {
                scrollThread.Enabled = false;
                this.pasteMode = false;
                // The insertion index is read before it is reset, so the caller gets the last
                // target; it is -1 when there is no view info.
                pPage = this.pastePageNumber;
                this.pastePageNumber = -1;
                this.pThumbnailViewInfo.EndPasteMode();
                this.Invalidate();
            }
            return pPage;
        }

        internal void Highlight(List<int> pageNums)
        {
            // Requires a view info.
            this.pThumbnailViewInfo.Highlight(pageNums);
        }


        private void hoverTimerTick(object sender, EventArgs e)
        {
            try
            {
                if (this.pThumbnailViewInfo != null)
                {
                    string pTooltipText = pThumbnailViewInfo.GetHoverString(this.mouseLocation);
                    if (pTooltipText != null && pTooltipText != "")
                    {
                        // The same text within 4 seconds of last being shown is not shown again.
                        if (pTooltipText == this.toolTipText)
                        {
                            if ((DateTime.Now - this.toolTipTime).TotalSeconds < 4)
                            {
                                return;
                            }
                        }
                        this.toolTip.Active = true;
                        // The tooltip is placed one cursor height below the pointer and stays up
                        // for 2000 ms.
                        this.toolTip.Show(pTooltipText, this, this.mouseLocation.X, this.mouseLocation.Y + this.Cursor.Size.Height, 2000);
                        this.toolTipText = pTooltipText;
                        this.toolTipTime = DateTime.Now;
                    }
                    else
                    {
                        // Blank text clears the memory, so the next non-empty text shows at once.
                        this.toolTipText = null;
                        this.toolTipTime = DateTime.MinValue;
                    }
                }
            }
            finally
            {
                // In the finally block, so it runs on every exit path, including the early return
                // for a repeated tooltip.
                FormsUtil.ResetMouseHover(this.Handle);
            }
        }

        private void ThumbnailView_MouseLeave(object sender, EventArgs e)
        {
            if (PageClipboardUtil.CanPastePages())
            {
                backThread_Stop();
                // StartPasteMode sets pasteMode only when a view info exists, so the second check
                // below covers the case where it did not start.
                if (!pasteMode)
                {
                    StartPasteMode();
                    this.Refresh();
                }
                if (pasteMode)
                {
                    // Auto-scroll stops because the pointer is outside the strip.
                    scrollThread.Enabled = false;
                    // Unless the context menu is open, the insertion point moves to the active
                    // page, since the pointer no longer gives one.
                    if (!ctxMenu.Visible)
                    {
                        Page pCurPage = pRedline.ActivePage;
                        if (pCurPage != null)
                        {
                            pastePageNumber = pThumbnailViewInfo.GetInsertPageAt(pCurPage.Index, true);
                        }
                    }
                    this.Invalidate();
                }
            }
        }

        private void ThumbnailView_Enter(object sender, EventArgs e)
        {
            // Page commands depend on which control has focus, so the menus are refreshed on focus
            // changes.
            pRedline.UpdateMenus();
        }

        private void ThumbnailView_Leave(object sender, EventArgs e)
        {
            pRedline.UpdateMenus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (pRedline != null)
                {
                    // These remove the handlers added in SetRedline, so the application does not
                    // keep calling into a disposed control.
                    pRedline.OnDrawIdleStart -= new Redline.RedlineHandler(OnDrawingTimeStart);
                    pRedline.OnDrawIdleStop -= new Redline.RedlineHandler(OnDrawingTimeStop);
                }
                // Disposing the timers stops their ticks; the buffer is released last.
                backThread.Dispose();
                scrollThread.Dispose();
                redrawTimer.Dispose();
                toolTip.Dispose();
                ReleaseBuffer();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: turns on control double buffering in addition to the manual buffer, and
        /// connects each handler in this class, including MouseHover to hoverTimerTick.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ThumbnailView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.DoubleBuffered = true;
            this.Name = "ThumbnailView";
            this.DoubleClick += new System.EventHandler(this.ThumbnailView_DoubleClick);
            this.MouseLeave += new System.EventHandler(this.ThumbnailView_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ThumbnailView_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ThumbnailView_MouseMove);
            this.Leave += new System.EventHandler(this.ThumbnailView_Leave);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ThumbnailView_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ThumbnailView_MouseDown);
            this.Resize += new System.EventHandler(this.ThumbnailView_Resize);
            this.Enter += new System.EventHandler(this.ThumbnailView_Enter);
            this.MouseHover += new System.EventHandler(this.hoverTimerTick);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbnailView_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ThumbnailView_KeyDown);
            this.ResumeLayout(false);

        }
    }
}
