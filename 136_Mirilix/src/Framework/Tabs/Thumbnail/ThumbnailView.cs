/*
 * Shows page thumbnails in a scrollable panel: it paints them into an offscreen bitmap, builds
 * missing thumbnail images one page at a time on the thread pool, and turns mouse and keyboard
 * input into page navigation, selection, panning of the main view, page drag and drop, and
 * in-place page label editing. Layout, hit testing, selection and drawing are handed to the
 * ThumbnailViewInfo object passed in through SetThumbnailViewInfo, while this control holds only
 * buffers, timers and input state. Thumbnail loading runs as a loop: OnPaint calls
 * SetupThumbnailLoad, the load timer gives the first queued page to a pool thread, and the redraw
 * that thread requests leads to the next paint. The load queue and the page in flight are shared
 * with that thread under m_oLoadLock, and loading only runs while m_bIdle is set by the core's
 * idle events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

using Mirilix.Core.Graphics;

using Mirilix.Utilities.GUI.Support;

using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Properties;

using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Framework.Tabs.Thumbnail
{
    /// <summary>
    /// Its mouse, keyboard, focus and resize handlers are wired in InitializeComponent, and the
    /// wheel handler is wired in the constructor.
    /// </summary>
    public class ThumbnailView : UserControl
    {
        #region Public Classes

        /// <summary>
        /// Marked Serializable so it can be carried in a DataObject under the NAME format; it holds
        /// the ID of the process that started the drag together with the indices of the pages being
        /// dragged.
        /// </summary>
        [Serializable]
        public class PageDragData
        {
            /// <summary>
            /// Used as the data format name when ThumbnailView_MouseMove builds the DataObject, so
            /// a drop target must ask for this exact string to get the payload back.
            /// </summary>
            public const string NAME = "Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData";
            /// <summary>
            /// Set from Process.GetCurrentProcess().Id when the drag starts, so a receiver can
            /// compare it with its own process ID.
            /// </summary>
            private int m_iProcessID;
            /// <summary>
            /// Holds the reference it is given, which is the list returned by GetSelectedPages when
            /// the drag started.
            /// </summary>
            private List<int> m_oSelectedPages;

            //  ------------------------------------------------------------------------------------

            public PageDragData(int pProcessID, List<int> pSelectedPages)
            {
                m_iProcessID = pProcessID;
                m_oSelectedPages = pSelectedPages;
            }

            //  ------------------------------------------------------------------------------------

            public int ProcessID { get { return m_iProcessID; } }

            //  ------------------------------------------------------------------------------------

            public List<int> SelectedPages { get { return m_oSelectedPages; } }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// One value is passed to PriorityLockEnter, PriorityLockExit and PriorityLockAbort, so the
        /// worker's enter and exit and the aborts in StopThumbnailLoad all use the same priority.
        /// </summary>
        private const float LOAD_STOP_PRIORITY = 9999.9f;

        /// <summary>
        /// Null means there is nothing to show, and most handlers return early or skip work in that
        /// case.
        /// </summary>
        private ThumbnailViewInfo m_oThumbnailViewInfo = null;
        /// <summary>
        /// Handed in by the owner through SetThumbnailViewInfo rather than created here; it may be
        /// null, which SetScrollBarPosition and ScrollBarVisible check.
        /// </summary>
        private VScrollBar m_oScrollBar;
        private ContextMenuStrip m_oContextMenu = null;

        /// <summary>
        /// Load timer: OnTimer disables it on every tick, so each arming moves at most one queued
        /// page to the thread pool.
        /// </summary>
        private Timer m_oTimer;
        /// <summary>
        /// Auto-scroll timer that ticks every 50 ms while a drop location is being chosen near the
        /// top or bottom edge.
        /// </summary>
        private Timer m_oTimerDrag;
        /// <summary>
        /// Runs for the life of the control and restarts loading when the view info reports that it
        /// needs a refresh.
        /// </summary>
        private Timer m_oTimerIdle;

        /// <summary>
        /// Pages waiting for a thumbnail build, in order; index 0 is taken next. Read and changed
        /// only under m_oLoadLock.
        /// </summary>
        private List<Page> m_oLoadPages = new List<Page>();
        /// <summary>
        /// The page handed to the worker; while it is non-null OnTimer starts no other build. Read
        /// and changed only under m_oLoadLock.
        /// </summary>
        private Page m_oLoadingPage = null;
        /// <summary>
        /// Guards m_oLoadPages and m_oLoadingPage, which both the UI thread and the pool thread
        /// touch.
        /// </summary>
        private object m_oLoadLock;

        /// <summary>
        /// Box size passed to BuildCachedImage; the worker reads it once at the start of each
        /// build.
        /// </summary>
        private int m_iBoxSize = 0;
        /// <summary>
        /// Signed step added to the scroll value on each drag-timer tick; negative moves up.
        /// Computed in DragOverSelectLocation.
        /// </summary>
        private int m_iAutoScrollValue = 0;
        /// <summary>
        /// The constructor sets it to false; only OnDrawIdleStart and OnDrawIdleStop change it
        /// afterwards.
        /// </summary>
        private bool m_bIdle = true;  // if true, paints thumbnails and scrolls

        /// <summary>
        /// Offscreen bitmap the size of the control; CheckBuffer recreates it whenever the control
        /// size no longer matches.
        /// </summary>
        private PDFBitmapGDI m_ofBuffer = null;
        /// <summary>
        /// Always created and released together with m_ofBuffer.
        /// </summary>
        private APDFGraphics m_oAGFBuffer = null;
        /// <summary>
        /// True from SelectLocationBegin until SelectLocationEnd, while a drop location is being
        /// chosen.
        /// </summary>
        private bool m_bDragging = false;
        /// <summary>
        /// Drop index returned by GetDropIndex, or -1 when no location has been picked.
        /// </summary>
        private int m_iDragPoint = -1;

        /// <summary>
        /// Point where the left button was pressed; Empty means there is no press to act on. It is
        /// reset to Empty as soon as a page drag starts, so later moves of the same press do not
        /// start a second drag.
        /// </summary>
        private BBPoint m_oDragStart = BBPoint.Empty;
        /// <summary>
        /// Document offset captured on the press that starts panning; each pan step is computed
        /// from this start value and the total mouse travel, not added up step by step.
        /// </summary>
        private BBPointF m_oDragDocOffsetStart = BBPointF.Empty;
        /// <summary>
        /// Last mouse position seen by MouseMove, whatever the button state; the hover tooltip and
        /// the double-click hit tests use it.
        /// </summary>
        private BBPoint m_oDragEnd = BBPoint.Empty;
        /// <summary>
        /// True while the worker builds an image; OnTimerIdle checks it so the idle timer does not
        /// set up loading in the middle of a build.
        /// </summary>
        private bool m_bRender = false;
        
        private ToolTip m_oToolTip;
        /// <summary>
        /// Time the current tooltip text was shown; with m_sToolTipText it suppresses showing the
        /// same hint again within 4 seconds.
        /// </summary>
        private DateTime m_oToolTipTime;
        private String m_sToolTipText;

        /// <summary>
        /// Held by the worker for the whole build. OnTimer only tries to take it, so a tick during
        /// a build re-arms the timer instead of blocking the UI thread, and no second build starts
        /// until the first has finished.
        /// </summary>
        private object m_oEventLockObj;
        /// <summary>
        /// Starts false and only AllowEdits sets it. It gates page drag starts, drop location
        /// tracking and page label editing.
        /// </summary>
        private bool m_bAllowEdits;

        /// <summary>
        /// Handlers added through OnScrollView; OnScroll calls them after the view has been
        /// scrolled by the wheel.
        /// </summary>
        private MouseEventHandler m_oScrollViewEventHandler;

        #endregion

        /// <summary>
        /// The accessors store handlers in m_oScrollViewEventHandler. It is raised only for wheel
        /// events that land in the client area while a view info is set.
        /// </summary>
        public event MouseEventHandler OnScrollView
        {
            add { m_oScrollViewEventHandler += value; }
            remove { m_oScrollViewEventHandler -= value; }
        }

        #region Public Classes

        //  ------------------------------------------------------------------------------------

        public ThumbnailView()
        {
            m_bAllowEdits = false;
            m_oEventLockObj = new object();
            m_ofBuffer = null;
            m_oAGFBuffer = null;
            m_oContextMenu = null;

            m_bDragging = false;
            m_iDragPoint = -1;
            m_iAutoScrollValue = 0;
            // Both the paint path and the idle timer check m_bIdle, so no thumbnail is loaded
            // until OnDrawIdleStart runs.
            m_bIdle = false;
            m_bRender = false;
            m_oDragStart = BBPoint.Empty;
            m_oDragEnd = BBPoint.Empty;
            m_oDragDocOffsetStart = BBPointF.Empty;

            InitializeComponent();

            // Opaque stops the background erase; OnPaint still covers the whole control because it
            // clears the full buffer and copies it to the screen.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            m_oToolTip = new ToolTip();
            m_oToolTip.ReshowDelay = 500;
            m_oToolTip.AutomaticDelay = 500;
            m_sToolTipText = null;
            m_oToolTipTime = DateTime.MinValue;

            m_iBoxSize = 0;

            // The load queue, its lock and the load timer must exist before the StopThumbnailLoad
            // call below, which uses all three.
            m_oLoadPages = new List<Page>();
            m_oLoadingPage = null;
            m_oLoadLock = new object();

            m_oTimer = new Timer();
            m_oTimer.Enabled = false;
            // 10 ms, so a queued page starts building almost at once; SetupThumbnailLoad sets the
            // same interval each time it arms the timer.
            m_oTimer.Interval = 10;
            m_oTimer.Tick += new EventHandler(OnTimer);

            m_oTimerDrag = new Timer();
            m_oTimerDrag.Enabled = false;
            m_oTimerDrag.Interval = 50;
            m_oTimerDrag.Tick += new EventHandler(OnTimerDrag);

            m_oTimerIdle = new Timer();
            m_oTimerIdle.Enabled = true;  // this timer always runs
            // The idle check runs every 4 seconds.
            m_oTimerIdle.Interval = 4000;
            m_oTimerIdle.Tick += new EventHandler(OnTimerIdle);

			// The wheel handler is wired here rather than in InitializeComponent; OnScroll tests
			// the event location against the client rectangle itself.
			this.MouseWheel += new MouseEventHandler(OnScroll);

			// Stop any thumbnail building processes already in progress
			StopThumbnailLoad();
			// These subscriptions are undone in Dispose. Without Redline.Core the control never
			// receives OnDrawIdleStart, so m_bIdle stays false and no thumbnail is loaded.
			if (Redline.Core != null)
			{
				Redline.Core.OnDrawIdleStart += new Handler(OnDrawIdleStart);
				Redline.Core.OnDrawIdleStop += new Handler(OnDrawIdleStop);
			}
        }

        //  ------------------------------------------------------------------------------------

        public void AllowEdits()
        {
            // One-way switch: nothing in this control turns editing off again.
            m_bAllowEdits = true;
        }

        //  ------------------------------------------------------------------------------------

        protected override bool IsInputKey(Keys keyData)
        {  // is triggered by keyevents with keys in this list: Keys.Left, Keys.Right, etc.
            // Returning true for every key makes arrows, Tab, Enter and the rest reach OnKeyDown
            // instead of being taken for focus movement.
            return true;
        }

        //  ------------------------------------------------------------------------------------

        private void CheckBuffer()
        {
            // Compared in GDI size units, so a resize is picked up on the next paint rather than
            // in the Resize handler.
            if (m_ofBuffer == null || m_ofBuffer.Size.ToGDI() != this.Size)
            {
                // The old graphics and bitmap are disposed before the new pair is made, so only
                // one buffer exists at a time.
                ReleaseBuffer();
                m_ofBuffer = new PDFBitmapGDI(this.Width, this.Height, PDFPixelFormat.Format32bppArgb);
                m_oAGFBuffer = APDFGraphics.FromImage(m_ofBuffer, APDFGraphicsType.Normal);
            }
        }

        /// <summary>
        /// Disposes the buffer. The graphics object was created from the bitmap, so it is disposed
        /// first.
        /// </summary>
        private void ReleaseBuffer()
        {
            if (m_oAGFBuffer != null)
            {
                ((IDisposable)m_oAGFBuffer).Dispose();
                m_oAGFBuffer = null;
            }
            if (m_ofBuffer != null)
            {
                ((IDisposable)m_ofBuffer).Dispose();
                m_ofBuffer = null;
            }
        }

        //  ------------------------------------------------------------------------------------

        public void SetThumbnailViewInfo(ThumbnailViewInfo pThumbnailViewInfo, VScrollBar pScrollBar, int pBoxSize, 
            bool pDisplayLabel, int pActivePageIndex)
        {
            // Reference comparison: passing the same object again only updates box size and
            // layout, and leaves the active page as it is.
            bool bDifference = (m_oThumbnailViewInfo != pThumbnailViewInfo);

            m_oThumbnailViewInfo = pThumbnailViewInfo;
            m_oScrollBar = pScrollBar;
            m_iBoxSize = pBoxSize;
            // pThumbnailViewInfo must be non-null, since SetBoxSize is called on it here; Clear is
            // the member that empties the view.
            m_oThumbnailViewInfo.SetBoxSize(this, pBoxSize, pDisplayLabel);

            // The active page is set after the box size and before the layout update, so
            // activation works on the new box size.
            if(bDifference)
                SetPageActivated(pActivePageIndex);
            
            UpdateLayout();
        }

        //  ------------------------------------------------------------------------------------

        public void ResetThumbnailViewInfo()
        {
            // Lays out the current view info again; with no view info, UpdateLayout clears the
            // control.
            UpdateLayout();
        }

        //  ------------------------------------------------------------------------------------

        private void UpdateLayout()
        {
            // With no view info the control is cleared, which hides the scroll bar and repaints an
            // empty panel.
            if (m_oThumbnailViewInfo == null)
            {
                Clear();
            }
            else
            {
                m_oThumbnailViewInfo.UpdateLayout(this);
            }
        }

        //  ------------------------------------------------------------------------------------

        public void Clear()
        {
            // Dropping the view info is enough to empty the view, since OnPaint then draws only
            // the background.
            m_oThumbnailViewInfo = null;
            if (m_oScrollBar != null)
                m_oScrollBar.Visible = false;

            // With the scroll bar hidden, the control takes the full width of its parent.
            if (Parent != null)
                Width = Parent.Width;

            Invalidate();
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_Resize(object sender, EventArgs e)
        {
            // The layout is recomputed first; SelectLocationEnd then ends any drop location
            // selection and resets m_iDragPoint to -1.
            UpdateLayout();
            SelectLocationEnd();
        }

        //  ------------------------------------------------------------------------------------

        public bool ScrollBarVisible
        {
            get 
            {
                // A control with no scroll bar reports it as hidden.
                if (m_oScrollBar != null)
                    return m_oScrollBar.Visible;
                return false;               
            }
            set
            {
                // Acts only on a real change; hiding also restores the parent's width before the
                // repaint.
                if ((m_oScrollBar != null) && (m_oScrollBar.Visible != value))
                {
                    m_oScrollBar.Visible = value;

                    if ((value == false) && (Parent != null))
                            Width = Parent.Width;

                    Invalidate();
                }
            }
        }

        //  ------------------------------------------------------------------------------------
        private delegate void SetScrollBarPositionInvoker(int pHeight, int pPosition);

        /// <summary>
        /// Can be called from any thread: off the UI thread it calls itself again through Invoke,
        /// which waits for the UI thread to run it.
        /// </summary>
        public void SetScrollBarPosition(int pHeight, int pPosition)
        {
            if (this.InvokeRequired == true)
            {
                this.Invoke(new SetScrollBarPositionInvoker(SetScrollBarPosition), new object[] { pHeight, pPosition });
                return;
            }

            if (m_oScrollBar == null)
                return;

            // Maximum is set before Value, so the clamp below and the Value assignment use the new
            // range.
            m_oScrollBar.Maximum = pHeight;
            m_oScrollBar.Minimum = 0;

            // Clamps the position into 0..pHeight, so with pHeight 1200 a request for 1500 becomes
            // 1200 and -30 becomes 0.
            if (pPosition > pHeight)
                pPosition = pHeight;
            else if (pPosition < 0)
                pPosition = 0;
            m_oScrollBar.Value = pPosition;

            // One large step is the control height. The small step of 36 is also the base distance
            // DragOverSelectLocation uses for auto-scroll.
            m_oScrollBar.LargeChange = Height;
            m_oScrollBar.SmallChange = 36;
            // The bar shows when the content height is at least the control height: with Height
            // 300, a pHeight of 1200 shows it and a pHeight of 250 hides it and restores the
            // parent's width.
            bool bVisible = (Height <= pHeight);
            if (bVisible != m_oScrollBar.Visible)
            {
                m_oScrollBar.Visible = bVisible;

                if ((bVisible == false) && (Parent != null))
                        Width = Parent.Width;

                Invalidate();
            }
        }

        //  ------------------------------------------------------------------------------------

        public void SetOffset(int pOffset)
        {
            // The label editor is saved and closed first because it is placed over a thumbnail box
            // that the offset change moves. The view info must be set, since it is used without a
            // check; OnTimerDrag calls this on every tick.
            CloseEditTxtLabel(true);
            m_oThumbnailViewInfo.SetOffset(this, pOffset);
        }

        //  ------------------------------------------------------------------------------------

        internal void SetPageActivated(int pPage)
        {
            // The label editor is saved and closed first, since activating a page can change which
            // thumbnail it would belong to.
            CloseEditTxtLabel(true);
            if (m_oThumbnailViewInfo != null)
                m_oThumbnailViewInfo.SetActivePage(this, pPage);
        }

        //  ------------------------------------------------------------------------------------

        internal void SetBoxSize(int pBoxSize, bool pDisplayPageLabel)
        {
            // The size is kept even without a view info, so a later worker build uses it.
            m_iBoxSize = pBoxSize;
            if(m_oThumbnailViewInfo != null)
                m_oThumbnailViewInfo.SetBoxSize(this, pBoxSize, pDisplayPageLabel);
            
            // Reopening puts the editor over the resized box; OpenEditTxtLabel reloads its text
            // from the document label, so typed but unsaved text is replaced.
            if (m_oTxtEditLabel.Visible == true)
                OpenEditTxtLabel();
        }

        //  ------------------------------------------------------------------------------------

        private void OnDrawIdleStop()
        {
            // Leaving idle clears the flag first, so paints during the stop queue nothing new, and
            // then aborts and empties the queue.
            m_bIdle = false;
            StopThumbnailLoad();
        }

        //  ------------------------------------------------------------------------------------

        private void OnDrawIdleStart()
        {
            // The repaint restarts the load loop, since OnPaint ends by calling
            // SetupThumbnailLoad.
            m_bIdle = true;
            Invalidate();
        }

        //  ------------------------------------------------------------------------------------

        protected override void OnPaint(PaintEventArgs e)
        {
            try 
            {
                // A control with no area gets no buffer and no load setup.
                if ((Width > 0) && (Height > 0))
                {
                    CheckBuffer();
                    // The whole buffer is cleared on every paint, even when the clip rectangle is
                    // smaller.
                    m_oAGFBuffer.Clear(ColorUtil.BB_COLOR_TABLE.PanelBackground.ToBBColor());

                    bool bFinished = true;  // checks to see if pages are loaded, so this function will be 
                                            // called again
                    if (m_oThumbnailViewInfo != null)
                    {
                        // Draw returns false while some thumbnail in the clip area still lacks its
                        // image.
                        bFinished = m_oThumbnailViewInfo.Draw(m_oAGFBuffer, e.ClipRectangle.ToBB());
                    }
                    // The buffer is copied unscaled at the origin; PostDraw then draws straight on
                    // the screen graphics, on top of the copied buffer.
                    e.Graphics.DrawImageUnscaled(m_ofBuffer.Bitmap, 0, 0);

                    if (m_oThumbnailViewInfo != null)
                    {
                        m_oThumbnailViewInfo.PostDraw(e.Graphics, e.ClipRectangle.ToBB());
                    }

                    // Invalidating the same clip gives another paint pass, and this repeats until
                    // Draw reports that it has finished.
                    if (bFinished == false)
                        Invalidate(e.ClipRectangle);

                    // Only draw a new page if idling (and no pending paints)
                    SetupThumbnailLoad();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and not rethrown, so a failing paint ends here.
                PDFUtil.Report.Err(ex);
            }
        }

        //  ------------------------------------------------------------------------------------

        private void SetupThumbnailLoad()
        {
            // Outside idle this does nothing, so paints while the core is drawing never queue
            // thumbnail builds.
            if (m_bIdle == true)
            {
                lock (m_oLoadLock)
                {
                    // Ask ThumbnailViewInfo to find first page without other thumbnail builds
                    if (m_oThumbnailViewInfo != null)
                        m_oThumbnailViewInfo.BuildThumbnailLoad(this);

                    // The timer is armed only when pages are queued; OnTimer then takes the first
                    // one.
                    if (m_oLoadPages.Count > 0)
                    {
                        m_oTimer.Interval = 10;  // start quickly
                        m_oTimer.Enabled = true;
                    }
                }
            }
        }

        //  ------------------------------------------------------------------------------------

        public void StopThumbnailLoad()
        {
            Document oLastDoc = null;
            // With the timer off, no further queued page is handed to the worker until
            // SetupThumbnailLoad arms it again.
            m_oTimer.Enabled = false;
            lock (m_oLoadLock)
            {
                if (m_oLoadingPage != null && m_oLoadPages.Count == 0)
                    m_oLoadingPage.Document.PriorityLockAbort(LOAD_STOP_PRIORITY, false);
                // Cleared so OnTimer's null check no longer waits on that page once the queue is
                // refilled; the worker also clears it when its build ends.
                m_oLoadingPage = null;
                if (m_oLoadPages.Count > 0)
                {
                    // All queued pages are assumed to share one document. With an empty queue the
                    // abort above goes to the page in flight.
                    oLastDoc = m_oLoadPages[0].Document;
                    oLastDoc.PriorityLockAbort(LOAD_STOP_PRIORITY, false);
                    m_oLoadPages.Clear();
                }
            }
        }

        //  ------------------------------------------------------------------------------------

        internal void SetThumbnailLoad(List<Page> pPages)
        {
            // Ignored outside idle. Otherwise the given list itself becomes the queue, so later
            // Remove and Add calls change the caller's list.
            if (m_bIdle == true)
            {
                lock (m_oLoadLock)
                {
                    // Finished loading one, now check
                    if (m_oLoadingPage != null)
                    {
                        // Example: page 5 is building and the new list is pages 3, 5 and 7; page 5
                        // is removed, the queue becomes 3 and 7, and the build of page 5 carries
                        // on.
                        if (pPages.Contains(m_oLoadingPage))
                        {  // if still on list, remove so we don't load it again

                            pPages.Remove(m_oLoadingPage);
                        }
                        else
                        {  // if the loading page isn't part of the new list, stop the current load
                            m_oLoadingPage = null;
                            // Monitor locks are re-entrant, so this call can take m_oLoadLock
                            // again on the same thread.
                            StopThumbnailLoad();
                        }
                    }
                    m_oLoadPages = pPages;
                }
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTimer(Object sender, EventArgs e)
        {
            // Disabled first so one tick hands out at most one page; only the retry branch below
            // re-arms it.
            m_oTimer.Enabled = false;
            bool bEntered = false;
            try
            {
                // TryEnter fails while a worker holds m_oEventLockObj for a build, and the UI
                // thread does not wait for it.
                if (Monitor.TryEnter(m_oEventLockObj))
                {
                    bEntered = true;
                    lock (m_oLoadLock)
                    {
                        // A new build starts only when nothing is in flight; the head of the queue
                        // is moved to m_oLoadingPage under the lock.
                        if ((m_oLoadPages.Count > 0) && (m_oLoadingPage == null))
                        {
                            m_oLoadingPage = m_oLoadPages[0];
                            m_oLoadPages.RemoveAt(0);
                            // The worker ignores its state argument and reads m_oLoadingPage
                            // instead.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(OnTimerLoadPage));
                        }
                    }
                }
                else 
                {
                    // The timer keeps its last interval, so the retry comes on the next tick.
                    m_oTimer.Enabled = true;  // try again
                }
            }
            finally
            {
                if (bEntered)
                    Monitor.Exit(m_oEventLockObj);
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTimerLoadPage(Object pState)
        {
            // Runs on a pool thread and holds m_oEventLockObj until the build ends, which keeps
            // OnTimer from starting another.
            lock (m_oEventLockObj)
            {
                Page oPage;
                lock (m_oLoadLock)
                    oPage = m_oLoadingPage;
                // The view info is read once, so a Clear on the UI thread during the build does
                // not change the object used below.
                ThumbnailViewInfo oViewInfo = m_oThumbnailViewInfo;

                if ((oPage != null) && (oViewInfo != null))
                {
                    // The box size is captured once, so the image is built at one size even if
                    // SetBoxSize runs in the meantime.
                    int iBoxSize = m_iBoxSize;
                    bool bPriorityResult = false; 
                    try
                    {
                        m_bRender = true;
                        bPriorityResult= oPage.Document.PriorityLockEnter(LOAD_STOP_PRIORITY, oPage,false);

                        // Short-circuit order: the priority lock must be entered, then
                        // ResetAbortDrawing must succeed, then the image is built; a false from
                        // any step goes to the requeue path below.
                        if (bPriorityResult == true && oPage.ResetAbortDrawing() == true &&
                            oPage.BuildCachedImage(iBoxSize,
                            oViewInfo.CachedRotation, PageCachedImageType.Thumb) == true)
                        {
                            // The box is grown by 6 on each side before invalidating: a box at
                            // 10,20 with size 100 by 130 becomes 4,14 with size 112 by 142. An
                            // empty box invalidates the whole control.
                            BBRectangle bbr = oViewInfo.GetThumbnailBox(oPage.Index);
                            bbr.Inflate(6, 6);

                            if (!bbr.IsEmpty)
                                this.Invalidate(bbr.ToGDI());
                            else
                                Invalidate();
                            // The return still runs the finally block, which leaves the priority
                            // lock and clears m_oLoadingPage.
                            return;
                        }

                        // Thumbnail was aborted, we want to requeue it so it gets drawn next time
                        lock (m_oLoadLock)
                        {
                            // An aborted page goes to the end of the queue, unless it is already
                            // queued or StopThumbnailLoad has cleared it.
                            if ((m_oLoadingPage != null) && (m_oLoadPages.Contains(m_oLoadingPage) == false))
                                m_oLoadPages.Add(m_oLoadingPage);
                            m_oLoadingPage = null;
                        }
                    }
                    finally
                    {
                        // The lock is left only if it was entered, so every exit matches a
                        // successful enter.
                        if (bPriorityResult == true)
                            oPage.Document.PriorityLockExit(LOAD_STOP_PRIORITY); // Do not put this in the load lock,
                                                                                 // causes a major deadlock when idle is triggered multiple times from different sources

                        lock (m_oLoadLock)
                            m_oLoadingPage = null;

                        // Cleared last, after the priority lock has been left and the page slot
                        // cleared.
                        m_bRender = false;
                    }
                }
            }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_MouseDown(Object pSender, MouseEventArgs pMouseEvent)
        {
            // Mouse handlers need both a view info and the core; without either, clicks are
            // ignored.
            if ((m_oThumbnailViewInfo == null) || (Redline.Core == null))
                return;

            // Any click saves and closes an open label editor first.
            CloseEditTxtLabel(true);
            bool bCntrlDown;
            bool bShftDown;
            switch (pMouseEvent.Button)
            {
            case MouseButtons.Left:
                {
                    // The press point is recorded for every left press; MouseMove uses it both for
                    // panning and for the page drag threshold.
                    m_oDragStart = pMouseEvent.Location.ToBB();
                    // MouseMove sets the Hand cursor over the page highlight rectangle, so a press
                    // under that cursor starts panning and needs the document offset at this
                    // moment.
                    if (this.Cursor == Cursors.Hand)
                    {
                        DocumentContext dc = Redline.Core.ActiveDocumentContext;
                        if (dc == null)
                            break;

                        m_oDragDocOffsetStart = dc.Offset;
                        break;
                    }
                }
                break;
            case MouseButtons.Right:
                {  // display context menu

                    // Without a context menu, a right click does nothing.
                    if (m_oContextMenu != null)
                    {
                        // Loading stops before the menu opens.
                        StopThumbnailLoad();


                        InputManager oInputManager = Redline.Core.InputManager;
                        bCntrlDown = oInputManager.CTRLDown;
                        bShftDown = oInputManager.SHIFTDown;

                        // The hit test gets the current Ctrl and Shift state, and the repaint
                        // shows its result before the menu appears.
                        m_oThumbnailViewInfo.GetThumbnailIndexForPoint(pMouseEvent.Location.ToBB(), bCntrlDown, bShftDown, true);
                        Invalidate();

                        if (m_oContextMenu != null)
                        {
                            // The menu opens at the click point converted to screen coordinates.
                            m_oContextMenu.Show(PointToScreen(pMouseEvent.Location));
                        }

                        // The main canvas updates its own mouse state after the menu.
                        oInputManager.SimulateMouseMove();
                    }
                }
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_MouseMove(Object pSender, MouseEventArgs pMouseEvent)
        {
            if ((m_oThumbnailViewInfo == null) || (Redline.Core == null))
                return;

            // Recorded on every move, whatever the button state, so hover and double click test
            // the latest position.
            m_oDragEnd = pMouseEvent.Location.ToBB();
            switch (pMouseEvent.Button)
            {
            case MouseButtons.Left:
                {
                    // An Empty start point means there is no press in progress, or that a drag has
                    // already started from it.
                    if (!m_oDragStart.IsEmpty)
                    {
                        if (this.Cursor == Cursors.Hand)
                        {
                            DocumentContext oDocCtx = Redline.Core.ActiveDocumentContext;
                            if (oDocCtx == null)
                                break;

                            BBRectangle rectView = m_oThumbnailViewInfo.PageHighlightRectangle;
                            // Converts thumbnail mouse travel into document offset units: the
                            // highlight scale divided by the document scale and by
                            // Redline.BaseScaleX.
                            float scale = m_oThumbnailViewInfo.PageHighlightScale / oDocCtx.Scale / Redline.BaseScaleX;
                            float fltOffsetX = 0.0f;
                            float fltOffsetY = 0.0f;
                            float fltMinScrollX = 0.0f, fltMinScrollY = 0.0f, fltMaxScrollX = 0.0f, fltMaxScrollY = 0.0f;
                            // Rotation decides which mouse axis drives which offset axis and with
                            // which sign; at 90 and 270 vertical travel moves X and horizontal
                            // travel moves Y, and an unlisted rotation is handled like 0.
                            switch (oDocCtx.Rotation)
                            {
                                default:
                                case 0:
                                    // Example at rotation 0: start offset X -100, press at X 50,
                                    // mouse now at X 40, scale 0.5 gives -100 + 10 / 0.5 = -80.
                                    fltOffsetX = m_oDragDocOffsetStart.X + ((m_oDragStart.X - m_oDragEnd.X) / scale);
                                    fltOffsetY = m_oDragDocOffsetStart.Y + ((m_oDragStart.Y - m_oDragEnd.Y) / scale);
                                    // Lower bound: minus the scaled page size plus the visible
                                    // highlight size in document units, less a margin of 4; at 90
                                    // and 270 the highlight width and height swap roles.
                                    fltMinScrollX = -oDocCtx.GetScaledWidth() + (rectView.Width / scale) - 4.0f;
                                    fltMinScrollY = -oDocCtx.GetScaledHeight() + (rectView.Height / scale) - 4.0f;
                                    break;
                                case 90:
                                    fltOffsetX = m_oDragDocOffsetStart.X - ((m_oDragStart.Y - m_oDragEnd.Y) / scale);
                                    fltOffsetY = m_oDragDocOffsetStart.Y + ((m_oDragStart.X - m_oDragEnd.X) / scale);
                                    fltMinScrollX = -oDocCtx.GetScaledWidth() + (rectView.Height / scale) - 4.0f;
                                    fltMinScrollY = -oDocCtx.GetScaledHeight() + (rectView.Width / scale) - 4.0f;
                                    break;
                                case 180:
                                    fltOffsetX = m_oDragDocOffsetStart.X - ((m_oDragStart.X - m_oDragEnd.X) / scale);
                                    fltOffsetY = m_oDragDocOffsetStart.Y - ((m_oDragStart.Y - m_oDragEnd.Y) / scale);
                                    fltMinScrollX = -oDocCtx.GetScaledWidth() + (rectView.Width / scale) - 4.0f;
                                    fltMinScrollY = -oDocCtx.GetScaledHeight() + (rectView.Height / scale) - 4.0f;
                                    break;
                                case 270:
                                    fltOffsetX = m_oDragDocOffsetStart.X + ((m_oDragStart.Y - m_oDragEnd.Y) / scale);
                                    fltOffsetY = m_oDragDocOffsetStart.Y - ((m_oDragStart.X - m_oDragEnd.X) / scale);
                                    fltMinScrollX = -oDocCtx.GetScaledWidth() + (rectView.Height / scale) - 4.0f;
                                    fltMinScrollY = -oDocCtx.GetScaledHeight() + (rectView.Width / scale) - 4.0f;
                                    break;
                            }

                            // Offsets are clamped between the lower bound and 2.0 on each axis;
                            // -80 from the example above stays as it is if the lower bound is
                            // below it.
                            if (fltOffsetX > 2.0f)
                                fltOffsetX = 2.0f;
                            if (fltOffsetX < fltMinScrollX)
                                fltOffsetX = fltMinScrollX;

                            if (fltOffsetY > 2.0f)
                                fltOffsetY = 2.0f;
                            if (fltOffsetY < fltMinScrollY)
                                fltOffsetY = fltMinScrollY;

                            oDocCtx.SetOffset(new BBPointF(fltOffsetX, fltOffsetY), true);

                            // Refresh repaints at once, so the highlight rectangle follows the
                            // mouse during the pan.
                            Refresh();
                            break;
                        }

                        // A page drag starts only after the mouse has moved more than 16 pixels
                        // from the press on either axis, and only when edits are allowed.
                        if (((Math.Abs(pMouseEvent.X - m_oDragStart.X) > 16) || (Math.Abs(pMouseEvent.Y - m_oDragStart.Y) > 16)) && m_bAllowEdits)
                        {
                            StopThumbnailLoad();

                            InputManager oInputManager = Redline.Core.InputManager;
                            bool bCntrlDown = oInputManager.CTRLDown;
                            bool bShftDown = oInputManager.SHIFTDown;

                            if (m_oThumbnailViewInfo == null)
                                break;

                            // The hit test uses the press point, not the current point, so the
                            // page under the original click is the one dragged.
                            int iDragItemIndex = m_oThumbnailViewInfo.GetThumbnailIndexForPoint(m_oDragStart, bCntrlDown, bShftDown, true); 
                            Invalidate();

                            List<int> selectedPages = GetSelectedPages();
                            // Clearing the start point makes the drag start once per press.
                            m_oDragStart = BBPoint.Empty;
                            
                            // The drag needs both a selection and a thumbnail under the press
                            // point.
                            if (selectedPages.Count > 0 && iDragItemIndex > -1 && Redline.Core != null)
                            {   
                                // Start drag/drop
                                PageDragData pageDragData = new PageDragData(Process.GetCurrentProcess().Id, selectedPages);

                                DataObject dataObject = new DataObject(PageDragData.NAME, pageDragData);

                                // DoDragDrop returns only when the drag operation ends; the only
                                // effect offered is Move.
                                DoDragDrop(dataObject, DragDropEffects.Move);
                            }
                        }
                    }
                }
                break;
            case MouseButtons.None:
                {
                    // The Hand cursor over the page highlight rectangle is what switches MouseDown
                    // and MouseMove into panning.
                    if ((m_oThumbnailViewInfo != null) && m_oThumbnailViewInfo.IsPageRectangleClicked(m_oDragEnd))
                    {
                        if (Cursor != Cursors.Hand)
                        {
                            Cursor = Cursors.Hand;
                        }
                    }
                    else if (Cursor != Cursors.Arrow)
                    {
                        Cursor = Cursors.Arrow;
                    }
                }
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_MouseUp(Object pSender, MouseEventArgs pMouseEvent)
        {
            if ((m_oThumbnailViewInfo == null) || (Redline.Core == null))
                return;

            switch (pMouseEvent.Button)
            {
            case MouseButtons.Left:
                {
                    // Loading stops before the click is handled.
                    StopThumbnailLoad();

                    InputManager oInputManager = Redline.Core.InputManager;
                    bool bCntrlDown = oInputManager.CTRLDown;
                    bool bShftDown = oInputManager.SHIFTDown;

                    // The last argument is false here, while MouseDown and the drag start pass
                    // true.
                    int box = this.m_oThumbnailViewInfo.GetThumbnailIndexForPoint(pMouseEvent.Location.ToBB(), bCntrlDown, bShftDown, false);
                    Invalidate();
                    
                    if (box > -1)
                    {
                        DocumentContext oDocCtx = Redline.Core.ActiveDocumentContext;
                        // Only a plain click on a page other than the active one moves the main
                        // view there and fits it; Ctrl and Shift clicks leave the main view alone.
                        if ((oDocCtx != null) && !(bCntrlDown || bShftDown)
                            && (oDocCtx.ActivePage.Index != box))
                        {
                            // Fit to page, but don't force
                            oDocCtx.SetPage(box, true);                            
                            oDocCtx.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, oDocCtx);
                        }
                    }
                    else if (!bCntrlDown && !bShftDown)
                    {
                        // A plain click that hits no thumbnail clears the selection.
                        DeselectAll();
                    }
                }
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_DblClick(object sender, EventArgs e)
        {
            if (m_oThumbnailViewInfo == null || Redline.Core == null)
                return;

            InputManager inputManager = Redline.Core.InputManager;

            // Double clicks with Ctrl or Shift held do nothing.
            if(inputManager == null || inputManager.CTRLDown || inputManager.SHIFTDown)
                return;

            // The event carries no position, so the cursor page item and the last move position
            // m_oDragEnd are used for the hit test.
            ThumbnailItem2 cursorPageItem = m_oThumbnailViewInfo.CursorPageItem;

            // A double click on the page image fits the page in the active canvas; one on the
            // label opens the label editor.
            BBRectangle pageRect = cursorPageItem.GetImageBounds();
            if (pageRect.Contains(m_oDragEnd))
            {
                DocumentCanvas activeCanvas = Redline.Core.ActiveDocumentCanvas;
                if (activeCanvas != null)
                {   
                    activeCanvas.ZoomFit(ZoomFitEnu.Page);
                }
            }
            else if (cursorPageItem.GetLabelBounds().Contains(m_oDragEnd))
            {
                OpenEditTxtLabel();
            }
        }

        //  ------------------------------------------------------------------------------------

        public void DragOverSelectLocation(System.Drawing.Point pPoint, bool pPointToClient)
        {
            try
            {
                // Ignored unless a drop location selection is running and edits are allowed.
                if (m_bDragging && m_bAllowEdits)
                {
                    // The caller says whether the point is in screen coordinates and must be
                    // converted first.
                    if (pPointToClient)
                    {
                        pPoint = PointToClient(pPoint);
                    }

                    // The step uses the scroll bar's small change, which SetScrollBarPosition sets
                    // to 36.
                    int dist = (m_oScrollBar != null) ? m_oScrollBar.SmallChange : 0;
                    // Inside the 25 pixel band at the top the scroll is upward and faster nearer
                    // the edge: at Y 5 the step is (int)(20 / 25 * -36) * 3 = -28 * 3 = -84.
                    if (pPoint.Y < 25)
                    {
                        m_oTimerDrag.Enabled = true;
                        m_iAutoScrollValue = (int)(((25 - pPoint.Y) / 25.0f) * -dist) * 3;
                    }
                    else if ((Height - pPoint.Y) < 25)
                    {
                        m_oTimerDrag.Enabled = true;
                        m_iAutoScrollValue = (int)(((25 - (Height - pPoint.Y)) / 25.0f) * dist) * 3;
                    }
                    else
                    {
                        // Outside both bands auto-scroll stops.
                        m_oTimerDrag.Enabled = false;
                    }

                    if(m_oThumbnailViewInfo != null)
                    {
                        // The drop index is refreshed on every call and shown by the repaint.
                        m_iDragPoint = m_oThumbnailViewInfo.GetDropIndex(pPoint.ToBB(), true);
                        Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTimerIdle(Object pSender, EventArgs pEventArgs)
        {
            // Every condition must hold: a created handle, a visible control, no build running,
            // idle drawing, a view info, and a refresh reported as needed.
            if ((IsHandleCreated == true) &&
                Visible &&
                m_bRender == false &&
                m_bIdle &&
                (m_oThumbnailViewInfo != null) &&
                m_oThumbnailViewInfo.NeedsToRefresh())
            {
                SetupThumbnailLoad();
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTimerDrag(Object pSender, EventArgs e)
        {
            // Adds one auto-scroll step to the current value.
            int iValue = m_oScrollBar.Value;
            iValue += m_iAutoScrollValue;
            // At either end the value is clamped to the limit and the timer stops, so scrolling
            // halts at the limit.
            if (iValue < m_oScrollBar.Minimum)
            {
                iValue = m_oScrollBar.Minimum;
                m_oTimerDrag.Enabled = false;
            }
            else if (iValue > m_oScrollBar.Maximum)
            {
                iValue = m_oScrollBar.Maximum;
                m_oTimerDrag.Enabled = false;
            }

            // The scroll bar value is only set while it is shown.
            if(m_oScrollBar.Visible)
                m_oScrollBar.Value = iValue;

            // The offset is applied even when the scroll bar is hidden.
            SetOffset(iValue);
        }

        //  ------------------------------------------------------------------------------------

        protected override void OnKeyDown(KeyEventArgs pEventArgs)
        {
            // Keys already handled elsewhere are skipped.
            if (pEventArgs.Handled) return;

            // The document context is read up front; the navigation cases below use it.
            DocumentContext dc = Redline.Core.ActiveDocumentContext;
            switch (pEventArgs.KeyData)
            {
            // Escape clears the selection and passes the key on to the input manager.
            case Keys.Escape:
                if (m_oThumbnailViewInfo != null)
                    DeselectAll();
                Invalidate();
                Redline.Core.InputManager.KeyDown(pEventArgs);

                // This causes main area to refresh, cancelling out things (duplicate label thumbnail name for example)
                Redline.Core.RefreshDisplay();
                break;
            // Ctrl+A selects every page and refreshes the main display.
            case Keys.A | Keys.Control:
                if (m_oThumbnailViewInfo != null)
                    m_oThumbnailViewInfo.SelectAllPages();
                Invalidate();
                Redline.Core.RefreshDisplay();
                break;
            // A default label can sit anywhere in a C# switch; keys not listed go to the base
            // handler and then to the input manager.
            default:
                base.OnKeyDown(pEventArgs);
                Redline.Core.InputManager.KeyDown(pEventArgs);
                break;

            // Plain arrows move the active page and fit it. The Ctrl+arrow cases further down move
            // only the cursor page.
            case Keys.Left:
                pEventArgs.Handled = true;
                dc.SetPage(this.m_oThumbnailViewInfo.CursorPage - 1, true);
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            case Keys.Right:
                pEventArgs.Handled = true;
                dc.SetPage(this.m_oThumbnailViewInfo.CursorPage + 1, true);
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            // Up and Down move by one row: with 4 columns and cursor page 9, Down asks for page
            // 13.
            case Keys.Down:
                pEventArgs.Handled = true;
                dc.SetPage(this.m_oThumbnailViewInfo.CursorPage + this.m_oThumbnailViewInfo.ColumnCount, true);
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            case Keys.Up:
                pEventArgs.Handled = true;
                dc.SetPage(this.m_oThumbnailViewInfo.CursorPage - this.m_oThumbnailViewInfo.ColumnCount, true);
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            // On the bottom visible row Page Down moves ahead by the visible rows less two; with 3
            // columns and 4 rows that is 6 pages. On any other row it jumps to the first page of
            // the bottom row.
            case Keys.PageDown:
                pEventArgs.Handled = true;
                if (this.m_oThumbnailViewInfo.CurrentRow(dc) == this.m_oThumbnailViewInfo.BottomRow())
                {
                    dc.SetPage(dc.ActivePageIndex + (this.m_oThumbnailViewInfo.ColumnCount * (this.m_oThumbnailViewInfo.RowCount - 2)), true);
                }
                else
                {
                    dc.SetPage(this.m_oThumbnailViewInfo.ColumnCount * this.m_oThumbnailViewInfo.BottomRow(), true);
                }
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            case Keys.PageUp:
                pEventArgs.Handled = true;
                // On the top row Page Up steps back a full screen from the first visible page; on
                // any other row it jumps to the first page of the top row.
                if (this.m_oThumbnailViewInfo.CurrentRow(dc) == this.m_oThumbnailViewInfo.TopRow())
                {
                    dc.SetPage(this.m_oThumbnailViewInfo.StartIndex - (this.m_oThumbnailViewInfo.ColumnCount * this.m_oThumbnailViewInfo.RowCount), true);
                }
                else
                {
                    dc.SetPage(this.m_oThumbnailViewInfo.ColumnCount * this.m_oThumbnailViewInfo.TopRow(), true);
                }
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            // Ctrl+arrows move only the thumbnail cursor, leaving the active page and zoom alone.
            case Keys.Left | Keys.Control:
                pEventArgs.Handled = true;
                this.m_oThumbnailViewInfo.SetCursorPage(this, this.m_oThumbnailViewInfo.CursorPage - 1);
                break;
            case Keys.Right | Keys.Control:
                pEventArgs.Handled = true;
                this.m_oThumbnailViewInfo.SetCursorPage(this, this.m_oThumbnailViewInfo.CursorPage + 1);
                break;
            case Keys.Down | Keys.Control:
                pEventArgs.Handled = true;
                this.m_oThumbnailViewInfo.SetCursorPage(this, this.m_oThumbnailViewInfo.CursorPage + this.m_oThumbnailViewInfo.ColumnCount);
                break;
            case Keys.Up | Keys.Control:
                pEventArgs.Handled = true;
                this.m_oThumbnailViewInfo.SetCursorPage(this, this.m_oThumbnailViewInfo.CursorPage - this.m_oThumbnailViewInfo.ColumnCount);
                break;
            // Ctrl+Space passes the selection command for the cursor page to the view info.
            case Keys.Space | Keys.Control:
                this.m_oThumbnailViewInfo.MouseCmdSelects(this);
                break;
            // Enter, with or without Ctrl, makes the cursor page the active page and fits it.
            case Keys.Enter:
            case Keys.Enter | Keys.Control:
                dc.SetPage(this.m_oThumbnailViewInfo.CursorPage, true);
                dc.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, dc);
                break;
            // F2 opens the label editor; OpenEditTxtLabel applies the rights checks.
            case Keys.F2:
                OpenEditTxtLabel();
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        protected override void OnKeyUp(KeyEventArgs pEventArgs)
        {
            // Key up goes to the input manager before the base handler.
            Redline.Core.InputManager.KeyUp(pEventArgs);
            base.OnKeyUp(pEventArgs);
        }

        //  ------------------------------------------------------------------------------------

        /// <summary>
        /// This function will bring up the textbox for renaming the page name, it checks CanEdit and AllowEdits 
        /// So that it does not open the textbox if the user does not have edit rights or the 
        /// thumbnail view is not in a state to allow page edits.(During Draw/Save/Publish)
        /// </summary>
        public void RenamePageLabel()
        {
            OpenEditTxtLabel();
        }

        /// <summary>
        /// The function that actually makes the text box appear over the label of the cursor page.
        /// </summary>
        private void OpenEditTxtLabel()
        {
            // Nothing happens without an active document, edit rights on it and AllowEdits having
            // been called.
            Document doc = Redline.Core.ActiveDocument;

            if (doc != null && doc.DocSecurityFlags.CanEdit && m_bAllowEdits)
            {
                int page = m_oThumbnailViewInfo.CursorPage;

                BBRectangle r = m_oThumbnailViewInfo.GetThumbnailBox(page);
                if (!r.IsEmpty)
                {
                    // The editor sits on the bottom edge of the thumbnail box: a box at Y 200 with
                    // height 150 and an editor 22 high puts the editor at Y 328, as wide as the
                    // box.
                    m_oTxtEditLabel.Location = new System.Drawing.Point(r.Location.X, r.Location.Y + r.Height - m_oTxtEditLabel.Height);
                    m_oTxtEditLabel.Width = r.Width;  
                    // The text always starts from the document's current label for the cursor
                    // page.
                    m_oTxtEditLabel.Text = doc.DocCatalog.Pages[page].PageLabel(true);
                    m_oTxtEditLabel.Visible = true;
                    m_oTxtEditLabel.Focus();
                }
            }
        }

        /// <summary>
        /// Saves or drops the edited label and hides the editor. The editor is hidden first, so a
        /// nested call, such as the Leave handler raised by the focus change below, finds it hidden
        /// and does nothing.
        /// </summary>
        private void CloseEditTxtLabel(bool bSaveChanges)
        {
            if (m_oTxtEditLabel.Visible)
            {
                m_oTxtEditLabel.Visible = false;  // Close no matter what
                // Without edit rights the editor is only hidden and the text is dropped.
                if (m_bAllowEdits)
                {
                    Document doc = Redline.Core.ActiveDocument;
                    if (doc != null && doc.DocSecurityFlags.CanEdit)
                    {
                        if (bSaveChanges)
                        {
                            // The edited page is the cursor page at the moment of closing, so
                            // callers must close before moving the cursor, as the Tab handlers do.
                            int iPageAffected = m_oThumbnailViewInfo.CursorPage;
                            // No transaction is opened when the text matches the current label.
                            if (m_oTxtEditLabel.Text != doc.DocCatalog.Pages[iPageAffected].PageLabel(true))
                            {
                                doc.TransactionStart(Resources.StrEditPageLabel, DocTransRebuildEnum.none, null);
                                bool bCancel = false;

                                try
                                {
                                    List<int> pageArray = new List<int>();
                                    pageArray.Add(iPageAffected);
                                    // Only the one edited page is passed, with no sequence style.
                                    bCancel = doc.DocCatalog.SetPageLabels(pageArray, Mirilix.Types.Core.SequenceStyle.None,
                                        m_oTxtEditLabel.Text, 0, false);

                                    Redline.Core.RefreshDocument();
                                }
                                finally
                                {
                                    // A true result from SetPageLabels ends the transaction;
                                    // false, or an exception that leaves the flag false, cancels
                                    // it.
                                    if (bCancel == true)
                                        doc.TransactionEnd();
                                    else
                                        doc.TransactionCancel(true);
                                }
                            }
                        }
                    }
                }
                // Focus goes back to the thumbnail control.
                Focus();
            }
        }

        //  ------------------------------------------------------------------------------------

        internal void OnScroll(Object pSender, MouseEventArgs pMouseEvent)
        {
            // The wheel event location is in client coordinates, so it is tested against the
            // client rectangle.
            if (ClientRectangle.Contains(pMouseEvent.Location) && m_oThumbnailViewInfo != null)
            {
                // The label editor is saved and closed before the view scrolls.
                CloseEditTxtLabel(true);
                // The delta is negated: a wheel turn away from the user (Delta 120) changes the
                // offset by -120, moving toward the top.
                m_oThumbnailViewInfo.SetOffsetDelta(this, -pMouseEvent.Delta);

                // pass event along
                if (m_oScrollViewEventHandler != null)
                    m_oScrollViewEventHandler(pSender, pMouseEvent);
            }
        }

        //  ------------------------------------------------------------------------------------

        internal void SetContextMenu(ContextMenuStrip pContextMenu)
        {
            // The menu is only stored here; MouseDown shows it on a right click.
            m_oContextMenu = pContextMenu;
        }

        //  ------------------------------------------------------------------------------------

        private void DeselectAll()
        {
            // Listeners are told only when ClearAllSelectedPages reports that something changed.
            if (m_oThumbnailViewInfo.ClearAllSelectedPages(false))
            {
                DoSelectedPagesUpdate();
            }
        }

        //  ------------------------------------------------------------------------------------

        public List<int> GetSelectedPages()
        {
            // Returns null when there is no view info.
            if(m_oThumbnailViewInfo != null)
                return m_oThumbnailViewInfo.SelectedPages();

            return null;
        }

        //  ------------------------------------------------------------------------------------

        public int GetSelectedPagesCount()
        {
            if (m_oThumbnailViewInfo != null)
                return m_oThumbnailViewInfo.GetSelectedPagesCount();
            return 0;
        }

        //  ------------------------------------------------------------------------------------

        public int GetSelectedPage()
        {
            List<int> pages = GetSelectedPages();

            // With no selection, the active page index is returned.
            int picker = Redline.Core.ActivePage.Index;
            if (pages.Count > 0)
                picker = pages[0];

            return picker;
        }

        //  ------------------------------------------------------------------------------------

        public int GetSelectedLocation()
        {
            // Stops auto-scroll but leaves the selection running, unlike SelectLocationEnd, which
            // also resets the drop index and the dragging flag.
            m_oTimerDrag.Enabled = false;
            int iDragPoint = m_iDragPoint;

            return iDragPoint;
        }

        //  ------------------------------------------------------------------------------------

        public void SelectLocationBegin()
        {
            if(m_oThumbnailViewInfo != null)
            {
                // The drop index starts at -1 until DragOverSelectLocation or ApplyMouseLeave
                // picks one.
                m_iDragPoint = -1;
                m_bDragging = true;

                m_oThumbnailViewInfo.StartShowingDragccursor();
                Invalidate();
            }
        }

        //  ------------------------------------------------------------------------------------

        public int SelectLocationEnd()
        {
            // Returns -1 when there is no view info, or when no location was picked.
            int iDragPoint = -1;

            if(m_oThumbnailViewInfo != null)
            {
                m_oTimerDrag.Enabled = false;
                m_bDragging = false;

                iDragPoint = m_iDragPoint;
                m_iDragPoint = -1;

                m_oThumbnailViewInfo.StopShowingDragCursor();
                Invalidate();
            }

            return iDragPoint;
        }

        //  ------------------------------------------------------------------------------------

        public bool SetSelectedPages(List<int> pPages)
        {
            // Returns false when there is no view info.
            if ((m_oThumbnailViewInfo != null))
            {
                return (m_oThumbnailViewInfo.SelectPages(pPages));
            }
            return false;
        }

        //  ------------------------------------------------------------------------------------

        public bool HasSelectLocation
        {
            // True while a drop location selection is running.
            get {  return m_bDragging; }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_MouseHover(Object pSender, EventArgs pEventArgs)
        {
            try {
                if (m_oThumbnailViewInfo != null)
                {
                    String toolTipText = m_oThumbnailViewInfo.GetThumbnailHint(m_oDragEnd);
                    // A null or empty hint hides nothing but resets the remembered text, so the
                    // next real hint shows at once.
                    if ((toolTipText != null) && (toolTipText != ""))
                    {
                        if (toolTipText == m_sToolTipText)
                        {
                            // Still in same place
                            if ((DateTime.Now - m_oToolTipTime).TotalSeconds < 4)
                            {
                                return;
                            }
                        }
                        m_oToolTip.Active = true;
                        // The tip is shown for 2000 ms, one cursor height below the last mouse
                        // position.
                        m_oToolTip.Show(toolTipText, this, m_oDragEnd.X, m_oDragEnd.Y + Cursor.Size.Height, 2000);
                        m_sToolTipText = toolTipText;
                        m_oToolTipTime = DateTime.Now;
                    }
                    else
                    {
                        m_sToolTipText = null;
                        m_oToolTipTime = DateTime.MinValue;
                    }
                }
            } finally {  // Re-Call OnMouseHover for tooltip process
                // Re-arms hover tracking on the handle so MouseHover fires again while the pointer
                // stays still; the finally block re-arms it after the early return too.
                FormsUtil.ResetMouseHover(this.Handle);
            }
		}

        //  ------------------------------------------------------------------------------------

        public void ApplyMouseLeave(Object sender, EventArgs e)
        {
            // Loading stops when the mouse leaves.
            StopThumbnailLoad();

            // Leaving starts a drop location selection if none is running, and Refresh paints the
            // change at once.
            if (!m_bDragging)
            {
                SelectLocationBegin();
                Refresh();
            }

            if (m_bDragging)
            {
                m_oTimerDrag.Enabled = false;

                // While the context menu is open the drop index is left unchanged; otherwise it is
                // taken from the active page.
                if (!m_oContextMenu.Visible)
                {
                    Page pPage = Redline.Core.ActivePage;
                    if (pPage != null)
                        m_iDragPoint = m_oThumbnailViewInfo.GetDropIndex(pPage.Index, true);
                }
                Invalidate();
            }
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_Enter(Object pSender, EventArgs pEventArgs)
        {
            // Getting focus refreshes the main display.
            Redline.Core.RefreshDisplay();
        }

        //  ------------------------------------------------------------------------------------

        private void ThumbnailView_Leave(Object pSender, EventArgs pEventArgs)
        {
            // Leaving focus refreshes the main display too, when the core exists.
            if (Redline.Core != null)
                Redline.Core.RefreshDisplay();
        }

        //  ------------------------------------------------------------------------------------

        public void DoSelectedPagesUpdate()
        {
            // The core is told that the selection changed, then the display is refreshed.
            Redline.Core.DoSelectedPagesUpdate();
            Redline.Core.RefreshDisplay();
        }

        //  ------------------------------------------------------------------------------------

        private void OnTxtEditKeyDown(object sender, KeyEventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc == null)
                return;

            // Escape drops the edit and Enter keeps it; both hide the editor.
            switch (e.KeyData)
            {
            case Keys.Escape:
                CloseEditTxtLabel(false);
                break;
            case Keys.Enter:
                CloseEditTxtLabel(true);
                break;
            case Keys.Tab:
                e.Handled = true;
                // Tab saves the label and moves the editor to the next page, stopping at the last
                // page.
                if (m_oThumbnailViewInfo.CursorPage >= doc.DocCatalog.Pages.Count - 1)
                    return;
                int iNext = m_oThumbnailViewInfo.CursorPage;
                CloseEditTxtLabel(true);
                m_oThumbnailViewInfo.SetCursorPage(this, iNext + 1);
                OpenEditTxtLabel();
                break;
            case Keys.Tab | Keys.Shift:
                e.Handled = true;
                // Shift+Tab does the same backward, stopping at the first page.
                if (m_oThumbnailViewInfo.CursorPage <= 0)
                    return;
                int p = m_oThumbnailViewInfo.CursorPage;
                CloseEditTxtLabel(true);
                m_oThumbnailViewInfo.SetCursorPage(this, p - 1);
                OpenEditTxtLabel();
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTxtEditPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marking Tab and Shift+Tab as input keys sends them to OnTxtEditKeyDown instead of
            // letting them move focus.
            switch (e.KeyData)
            {
            case Keys.Tab:
            case Keys.Tab | Keys.Shift:
                e.IsInputKey = true;
                break;
            }
        }

        //  ------------------------------------------------------------------------------------

        private void OnTxtEditLeave(object sender, EventArgs e)
        {
            // Leaving the editor saves the edit; when CloseEditTxtLabel itself moves focus, this
            // call finds the editor already hidden.
            CloseEditTxtLabel(true);
        }

        //  ------------------------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed when it exists.
            if (disposing && (components != null))
                components.Dispose();
            if (disposing)
            {
                if (Redline.Core != null)
                {
                    // Removing a new delegate of the same method and target matches the one added
                    // in the constructor, since delegates compare by target and method.
                    Redline.Core.OnDrawIdleStart -= new Handler(OnDrawIdleStart);
                    Redline.Core.OnDrawIdleStop -= new Handler(OnDrawIdleStop);
                }
                // All three timers and the tooltip are disposed, and the offscreen buffer is
                // released last.
                m_oTimer.Dispose();
                m_oTimerDrag.Dispose();
                m_oTimerIdle.Dispose();
                m_oToolTip.Dispose();
                ReleaseBuffer();
            }

            base.Dispose(disposing);
        }



        //  ------------------------------------------------------------------------------------

        private TextBox m_oTxtEditLabel;
        private IContainer components;

        /// <summary>
        /// Creates the hidden label editor and wires the editor and control event handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_oTxtEditLabel = new TextBox();
            this.SuspendLayout();
            // 
            // m_oTxtEditLabel
            // 
            this.m_oTxtEditLabel.Location = new System.Drawing.Point(3, 3);
            this.m_oTxtEditLabel.MaxLength = 250;
            this.m_oTxtEditLabel.Name = "textBoxEditLabel";
            this.m_oTxtEditLabel.Size = new System.Drawing.Size(100, 22);
            this.m_oTxtEditLabel.TabIndex = 0;
            this.m_oTxtEditLabel.Visible = false;
            this.m_oTxtEditLabel.KeyDown += new KeyEventHandler(this.OnTxtEditKeyDown);
            this.m_oTxtEditLabel.Leave += new EventHandler(this.OnTxtEditLeave);
            this.m_oTxtEditLabel.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnTxtEditPreviewKeyDown);
            // 
            // ThumbnailView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_oTxtEditLabel);
            DoubleBuffered = true;
            this.Name = "ThumbnailView";
            this.DoubleClick += new EventHandler(this.ThumbnailView_DblClick);
            this.Enter += new EventHandler(this.ThumbnailView_Enter);
            this.Leave += new EventHandler(this.ThumbnailView_Leave);
            this.MouseDown += new MouseEventHandler(this.ThumbnailView_MouseDown);
            this.MouseHover += new EventHandler(this.ThumbnailView_MouseHover);
            this.MouseMove += new MouseEventHandler(this.ThumbnailView_MouseMove);
            this.MouseUp += new MouseEventHandler(this.ThumbnailView_MouseUp);
            this.Resize += new EventHandler(this.ThumbnailView_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion  // Public Functions
    }

}
