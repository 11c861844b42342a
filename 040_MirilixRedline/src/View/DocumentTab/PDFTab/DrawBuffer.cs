/*
 * Paints a PDF document view by composing pages, annotations, selection handles and an optional
 * dot grid into one off-screen bitmap, which is then copied to the control in a single call.
 * Per-page PageBuffer images are kept in a dictionary for the pages that currently fit the view. A
 * one-shot sleep timer rebuilds the stale ones on a timer thread under a shared monitor. While a
 * page renders, progress callbacks push the partial bitmap straight to the screen at a slowing
 * rate. A flag decides each paint whether pages are drawn directly or taken from those buffers and
 * the low-resolution page cache. A 250 ms timer refreshes the navigation bar and file text only
 * once painting has paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using System.Drawing.Drawing2D;
using System.Threading;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Redline.View.NavBar;
using DradeZa.PDFGraphics.Rendering;
using System.Runtime.CompilerServices;

namespace Mirilix.Redline.View.DocumentTab.PDFTab
{
    /// <summary>
    /// DrawBuffer class is used to buffer the document drawing with edited annotations.
    /// </summary>
    class DrawBuffer
    {
        #region Constants
        /// <summary>
        /// Shared by every DrawBuffer instance, and public, so any change to this pen affects all
        /// views. It outlines the primary (index 0) active annotation, while the secondary pen
        /// outlines the others.
        /// </summary>
        public static Pen PEN_SELECTION = new Pen(Color.FromArgb(192, 128, 128, 255), 1);
        protected static Pen PEN_SELECTION_SECONDARY = new Pen(Color.FromArgb(192, 96, 96, 96), 1);
        internal static Pen PEN_GRID_LINE = new Pen(Color.FromArgb(0, 0, 0), 1);
        internal static Pen PEN_CONTROL_POINT = new Pen(Color.FromArgb(192, 0, 0, 0), 1);
        internal static Brush BRUSH_CONTROL_POINT = new SolidBrush(Color.FromArgb(192, 230, 230, 00));
        protected static Brush BRUSH_CONTROL_POINT_SECONDARY = new SolidBrush(Color.FromArgb(192, 115, 200, 00));
        protected static Brush BRUSH_CONTROL_POINT_GROUP = new SolidBrush(Color.FromArgb(192, 00, 00, 255));
        internal static Brush BRUSH_CONTROL_POINT_LOCK = new SolidBrush(Color.FromArgb(192, 128, 128, 128));
        protected static Brush BRUSH_CONTROL_POINT_ROTATION = new SolidBrush(Mirilix.Utilities.GUI.Support.ColorUtil.BB_ORANGE);
        #endregion
        #region Static Methods
        /// <summary>
        /// Read in DrawAnnotations: while true, a focused annotation gets a dashed bounding
        /// rectangle drawn around it.
        /// </summary>
        internal static bool SweetenRedrawRate = true;
        #endregion
        #region Members
        //Control Point Pens
        static DrawBuffer()
        {
            // The dash patterns are set once here, because the pens are shared statics built by
            // field initialisers. Selection outlines use 3-on/2-off dashes and the grid line pen
            // uses 1-on/1-off.
            PEN_SELECTION.DashPattern = new float[] { 3, 2 };
            PEN_SELECTION_SECONDARY.DashPattern = new float[] { 3, 2 };
            PEN_GRID_LINE.DashPattern = new float[] { 1, 1 };
        }

        /// <summary>
        /// Priority-lock IDs passed to the document's PriorityLockEnter/Abort/Exit. Both are offset
        /// by the view ID, so each view and each of the two drawing paths (screen redraw and
        /// checkpoint build) present a distinct ID.
        /// </summary>
        float ID_PDF_REDRAW_LOCK;
        float ID_PDF_NAV_BAR_LOCK;

        /// <summary>
        /// Extra milliseconds added to the sleep-timer interval. It grows by 50 each time a
        /// checkpoint build finds the page drawing aborted, and returns to 0 once a buffer image is
        /// stored. Example: after two aborts the next build waits 20 + 100 = 120 ms.
        /// </summary>
        private int handleSweetenPenalty = 0;
        
        //Refs
        private Redline mRedline;
        private DocumentView mDocumentView;
        private PDFDocumentTab mDocumentTab;
        private Document mDocument;

        //Page Buffering
        private bool useSweetener;

        /// <summary>
        /// When false, Documents_OnProgressDraw never paints partial checkpoint images to the
        /// screen.
        /// </summary>
        private bool mContinuousDraw;
        
        /// <summary>
        /// Multiplier in the progressive-paint throttle of Documents_OnProgressDraw; larger values
        /// space the partial paints further apart.
        /// </summary>
        private int mRenderRate;
        
        /// <summary>
        /// Dictionary of cooresponding pages with their drawing buffers
        /// </summary>
        private Dictionary<Page, PageBuffer> Pages;

        //Offsets
        private PointF mOldOffset;
        /// <summary>
        /// Offset recorded only after a checkpoint build finishes. DoPublicPaint compares the tab
        /// offset against it to invalidate buffers that hold only part of a page.
        /// </summary>
        private PointF mMouseOldOffset;
        /// <summary>
        /// Page number last seen by DoPublicPaint or CheckCurrentTempBuffer; -1 until the first
        /// paint, so the first paint always counts as a page change.
        /// </summary>
        private int mCurrentPage;
        /// <summary>
        /// Client rectangle at the last stored checkpoint image. If the view has been resized
        /// since, every page buffer is invalidated on the next buffered paint.
        /// </summary>
        private Rectangle mOldClientRec;

        /// <summary>
        /// Rotation last applied to the buffers; a change clears every buffered image in
        /// UpdateBufferedPages.
        /// </summary>
        private int mOldRotation;

        /// <summary>
        /// Debounce timer for navigation-bar updates. It is restarted on each paint and disables
        /// itself on tick, so it fires once, 250 ms after painting stops.
        /// </summary>
        private System.Timers.Timer DelayTimer;
        /// <summary>
        /// One-shot timer (AutoReset false) that triggers the checkpoint build after a paint
        /// requested one.
        /// </summary>
        private System.Timers.Timer SleepTimer;
        /// <summary>
        /// Chooses the paint path. When true, DoPublicPaint checks buffer validity and draws cached
        /// and buffered images. When false, WalkIncomplete draws each page directly. It is reset
        /// from measured draw times: over 233 ms in WalkIncomplete, or over 33 ms in a checkpoint
        /// build covering more than 75% of the pages, makes it true again.
        /// </summary>
        private bool firstTime;

        /// <summary>
        /// True only while SleepTimer_Tick holds the buffer lock and runs buildCheckPointBuffer;
        /// exposed through IsBuildingCheckpoint.
        /// </summary>
        private bool DoneDrawing;

        /// <summary>
        /// Monitor guarding Pages and the temp buffer between the UI paint thread and the
        /// timer-thread checkpoint build.
        /// </summary>
        private object mTempBufferLock;
        /// <summary>
        /// Full-view bitmap that each paint composes into before copying it to the control;
        /// mTempBuffer draws into it.
        /// </summary>
        private Bitmap mTempBufferImage;
        private APDFGraphics mTempBuffer;
        /// <summary>
        /// Render ID of the page draw currently feeding the checkpoint bitmap, or -1. Progress
        /// callbacks with any other ID are ignored.
        /// </summary>
        private int mCanBuildCheckpointBufferCrossRef;
        /// <summary>
        /// Screen position at which the in-progress checkpoint bitmap is painted, namely the
        /// top-left of the page's visible part.
        /// </summary>
        private PointF mCheckpointBufferOffset;
        /// <summary>
        /// Bitmap being drawn by the checkpoint build. It is non-null only during drawPage.Draw, so
        /// progress callbacks can show partial results.
        /// </summary>
        private Bitmap mCheckpointBufferImage;
        /// <summary>
        /// Time of the last progressive paint (or of the draw start); the throttle in
        /// Documents_OnProgressDraw measures from here.
        /// </summary>
        private DateTime mCheckpointBufferStartTime;

        /// <summary>
        /// Incremented in AttemptLockAttainEnter whenever a priority-lock abort request returns
        /// false.
        /// </summary>
        private int QUERRY_ERROR_MARGIN = 0;
        /// <summary>
        /// Counts bitmaps allocated by checkpoint builds; the next two fields count failed page
        /// draws and build runs.
        /// </summary>
        private int mCheckpointImageCount = 0;
        private int mCheckpointDrawFailures = 0;

        private int mCheckpointBuildCount = 0;

        /// <summary>
        /// Index into the progressive-paint interval schedule. It is set to 0 when a page draw
        /// starts and incremented each time a partial image is painted.
        /// </summary>
        private int BUILD_STEP = 0;

        #endregion
        #region Constructor
        /// <summary>
        /// Stores the references and drawing options, creates the first temp buffer at the view's
        /// size, configures both timers and subscribes to the annotation, optional-content and
        /// progress events. Dispose unsubscribes from these events.
        /// </summary>
        public DrawBuffer(Redline pRedline, DocumentView pDocumentView, PDFDocumentTab pDocumentTab, bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
        {
            //Assign ID_NUMBER to document lock so that we do not have deadlock.
            ID_PDF_REDRAW_LOCK = 2 + pDocumentView.ID;
            // With integer view IDs, 2 + ID and 2.1 + ID never coincide, so this view's redraw
            // lock and nav-bar (checkpoint) lock stay distinct.
            ID_PDF_NAV_BAR_LOCK = 2.1f + pDocumentView.ID;

            mTempBufferLock = new Object();

            mRedline = pRedline;
            Pages = new Dictionary<Page, PageBuffer>();

            useSweetener = pUseSweetener;
            mContinuousDraw = pContinuousDraw;
            mRenderRate = pRenderRate;

            mCurrentPage = -1;
            mOldClientRec = System.Drawing.Rectangle.Empty;

            mOldRotation = 0;

            mDocumentView = pDocumentView;
            mDocumentTab = pDocumentTab;
            mDocument = pDocumentTab.Document;
            firstTime = true;
            DoneDrawing = false;

            // Sizes the temp buffer now; a zero-sized view creates nothing here, and DoPublicPaint
            // calls build again.
            build(pDocumentView.Width, pDocumentView.Height);


            // 20 ms matches the sleepTimerDuration used by DoPublicPaint; SleepTimer_Set rewrites
            // the interval before every start.
            SleepTimer = new System.Timers.Timer(20);
            SleepTimer.Enabled = false;
            SleepTimer.AutoReset = false;
            SleepTimer.Elapsed += SleepTimer_Tick;

            // AutoReset is left at its default, so repeats are stopped by DelayTimer_Tick
            // disabling the timer.
            DelayTimer = new System.Timers.Timer(250);
            DelayTimer.Enabled = false;
            DelayTimer.Elapsed += DelayTimer_Tick;
            // Optional-content changes reuse the annotation-refresh handler, so both events
            // discard every buffered page image for this document.
            mDocument.OnAnnotationRefresh+=new Document.AnnotationHandler(Document_OnAnnotationRefresh);
            mRedline.Documents.OnProgressDraw += new Documents.ProgressPageHandler(Documents_OnProgressDraw);
            mRedline.Documents.OnOptionalContentChanged += new Documents.DocumentHandler(Document_OnAnnotationRefresh);


            
            // -1 matches no render ID, so progress callbacks do nothing until a checkpoint draw
            // begins.
            mCanBuildCheckpointBufferCrossRef = -1;
            mCheckpointBufferImage = null;
        }

        /// <summary>
        /// Recreates the temp bitmap and its GDI graphics only when one is missing or the requested
        /// size differs from the bitmap's. A width or height of 0 leaves the existing buffer
        /// untouched.
        /// </summary>
        private void build(int x, int y)
        {
            // Example: a view resized from 800×600 to 800×601 rebuilds both objects, while
            // repeated paints at 800×600 reuse them.
            if ((mTempBufferImage == null || mTempBuffer == null || x != mTempBufferImage.Width || y != mTempBufferImage.Height) &&
                x != 0 && y != 0)
            {
                //Dispose Current Buffer Elements.
                if (mTempBuffer != null)
                {
                    mTempBuffer.Dispose();
                    mTempBuffer = null;
                }
                if (mTempBufferImage != null)
                {
                    mTempBufferImage.Dispose();
                    mTempBufferImage = null;
                }

                //Create Buffer Elements
                mTempBufferImage = new Bitmap(x, y);
                // The graphics wraps mTempBufferImage, so the graphics is disposed before the
                // bitmap in the block above.
                mTempBuffer = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(mTempBufferImage, APDFGraphicsType.GDI);

            }
        }

        /// <summary>
        /// Unsubscribes the handlers, stops the timers, then disposes every page buffer under the
        /// buffer lock, and finally releases the temp graphics and bitmap. Pages is set to null,
        /// which buildCheckPointBuffer and the refresh handler check for.
        /// </summary>
        public void Dispose()
        {
            // Removing a freshly created delegate works because delegate equality compares target
            // and method, not instance.
            mDocument.OnAnnotationRefresh-=new Document.AnnotationHandler(Document_OnAnnotationRefresh);
            mRedline.Documents.OnProgressDraw -= new Documents.ProgressPageHandler(Documents_OnProgressDraw);
            mRedline.Documents.OnOptionalContentChanged -= new Documents.DocumentHandler(Document_OnAnnotationRefresh);
            this.StopTimers();
            // An unlimited number of abort-and-retry attempts is tried first, passing checkRects
            // true. If that gives up, a blocking Enter guarantees the lock is held before the
            // finally block exits it.
            if (!AttemptLockAttainEnter(-1, true))
            {
                System.Threading.Monitor.Enter(this.mTempBufferLock);
            }
            try
            {
                if (Pages != null)
                {
                    foreach (PageBuffer pageBuff in this.Pages.Values)
                    {
                        pageBuff.Dispose();
                    }
                    Pages.Clear();
                    Pages = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this.mTempBufferLock);
            }
            // The temp buffer is released outside the monitor, after the page buffers.
            if (mTempBuffer != null)
            {
                mTempBuffer.Dispose();
                mTempBuffer = null;
            }
            if(mTempBufferImage!=null)
            {
                mTempBufferImage.Dispose();
                mTempBufferImage = null;
            }

        }

        #endregion
        #region Methods
        /// <summary>
        /// This is the only way to stop the delay and sleep from redrawing the document.
        /// </summary>
        public void StopTimers()
        {
            // Disabling both timers cancels any pending checkpoint build and nav-bar update;
            // DoPublicPaint calls this before it starts and re-arms them at the end.
            this.SleepTimer.Enabled = false;
            this.DelayTimer.Enabled = false;
        }
        #region Redraw Checker
        /// <summary>
        /// Hit-tests the mouse position against the display rectangles of the pages fitting the
        /// view height. On the first page containing it, that page is made current, its index and
        /// offset are recorded, the nav bar is redrawn, and true is returned.
        /// </summary>
        internal bool CheckCurrentTempBuffer(MouseEventArgs e)
        {
            PDFTabInfo info = this.mDocumentTab.GetCurrentTabInfo();

            // Only pages returned by GetFitPages are tested, so a click outside them returns
            // false.
            List<PageView> fitList = info.GetFitPages(this.mDocumentView.Height);

            foreach (PageView pageView in fitList)
            {
                if (pageView.DisplayRectangle.Contains(e.Location))
                {
                    // If the tab refuses the page, the search stops and false is returned instead
                    // of trying later pages.
                    if (!info.SetPage(pageView))
                    {
                        break;
                    }

                    this.mCurrentPage = pageView.Page.Index;
                    // Recording the offset here means the next paint's offset comparison does not
                    // treat this page switch as movement.
                    this.mOldOffset = pageView.Offset;

                    this.mRedline.RedrawNavBar(this.mDocumentView.ReDrawID);

                    return true;
                }
            }

            return false;
        }

        #endregion
        #region Drawing Methods
        /// <summary>
        /// The parameter shadows the field, so the comparison uses this.mDocument. Events for other
        /// documents, or arriving after Dispose has nulled Pages, are ignored.
        /// </summary>
        private void Document_OnAnnotationRefresh(DradeZa.Document mDocument)
        {
            if (mDocument == this.mDocument && this.Pages != null)
            {
                foreach (PageBuffer pageBuff in this.Pages.Values)
                {
                    pageBuff.ClearImage();
                }
            }
        }

        /// <summary>
        /// Brings the PageBuffer dictionary in line with the fit list: it creates buffers for newly
        /// visible pages and disposes those that left. It holds the buffer lock throughout,
        /// retrying aborts before blocking on the monitor.
        /// </summary>
        private void UpdateBufferedPages(List<PageView> fitList)
        {
           //Creates a new array fill and fills it with the current document page set.
            //Deletes any PageBuffers that are no longer in the PageSet or creates a new Page buffer
            //if needed
            PDFTabInfo currentInfo = this.mDocumentTab.GetCurrentTabInfo();
            if (!AttemptLockAttainEnter(-1, false))
            {
                System.Threading.Monitor.Enter(this.mTempBufferLock);
            }
            try
            {
                // Buffered images are cleared when the rotation changed, and also on every call
                // while direct drawing is in use (firstTime false), because that path does not
                // keep buffers current.
                if (mOldRotation != currentInfo.Rotation || !firstTime)
                {
                    foreach (PageBuffer pageBuff in Pages.Values)
                    {
                        pageBuff.ClearImage();
                    }
                    mOldRotation = currentInfo.Rotation;
                }
                // addPages collects every fitted page so the next loop can tell which buffered
                // pages are no longer shown.
                List<Page> addPages = new List<Page>();
                foreach (PageView pageView in fitList)
                {
                    Page activePage = pageView.Page;
                    addPages.Add(activePage);
                    if (!Pages.ContainsKey(activePage))
                    {
                        this.Pages.Add(activePage, new PageBuffer(activePage));
                    }
                }

                // Keys to drop are collected first because a Dictionary cannot be modified while
                // its Keys are being enumerated.
                List<Page> removePages = new List<Page>();
                foreach (Page page in this.Pages.Keys)
                {
                    if (!addPages.Contains(page))
                    {
                        PageBuffer currentBuffer = Pages[page];
                        // Each dropped buffer is disposed immediately but removed from the
                        // dictionary only after enumeration ends.
                        removePages.Add(page);
                        currentBuffer.Dispose();
                        currentBuffer = null;
                    }
                }

                // The document's PriorityLockAbort is called with the redraw ID only when at least
                // one page actually left the view.
                if (removePages.Count > 0)
                {
                    currentInfo.Document.PriorityLockAbort(ID_PDF_REDRAW_LOCK, false);

                    foreach (Page removePage in removePages)
                    {
                        this.Pages.Remove(removePage);
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this.mTempBufferLock);
            }
        }

        /// <summary>
        /// Installs a new empty dictionary; this also gives a disposed instance (Pages null) a
        /// usable collection again.
        /// </summary>
        internal void ResetPageBuffers()
        {
            this.Pages = new Dictionary<Page, PageBuffer>();
        }

        /// <summary>
        /// Tries to take the buffer monitor without blocking. After each failed TryEnter it asks
        /// the document to abort the priority lock held under the redraw ID, sleeps 1 ms and
        /// retries. It returns true with the monitor held, or false without it when the abort
        /// request returns false or the attempts run out. An attempts value of -1 retries for as
        /// long as aborts succeed.
        /// </summary>
        internal bool AttemptLockAttainEnter(int attempts, bool checkRects)
        {
            int i = attempts;
            bool newTransaction = true;
            //Lock to check if we have already pulled the static image buffers from cancelled drawings.
            //If we do not already contain them then we need to compile them.
            while (!System.Threading.Monitor.TryEnter(this.mTempBufferLock))
            {
                newTransaction = this.mDocumentTab.GetCurrentTabInfo().Document.PriorityLockAbort(this.ID_PDF_REDRAW_LOCK, checkRects);
                if (!newTransaction)
                {
                    QUERRY_ERROR_MARGIN++;
                }
                //yield while other thread is running.
                Thread.Sleep(1);
                // Example with attempts = 2: the first failure decrements i to 1 and retries, and
                // the second decrements it to 0 and returns false. So DoPublicPaint waits through
                // at most two failed TryEnter calls.
                if ((i <= -1 || --i != 0) && newTransaction) continue;
                else return false;
            }
            //Make sure that if we exit, we free up the lock.
            if (!newTransaction)
            {
                System.Threading.Monitor.Exit(this.mTempBufferLock);
            }
            return newTransaction;
        }

        /// <summary>
        /// Composes one paint of the view into the temp buffer, then copies it to the control. It
        /// refreshes the page buffers and picks the direct or buffered path. It draws buffers,
        /// borders, annotations, the grid, the popup and handles, and finally schedules a
        /// checkpoint build or an annotation-rendering clear, plus the nav-bar update.
        /// </summary>
        internal void DoPublicPaint(PaintEventArgs e)
        {
            //Clear popup.
            this.mRedline.DisposePopup(false);
            List<PageView> activeList = null;
            bool tempBufferLocked = false;
            bool documentLocked = false;

            // Timers are stopped so a checkpoint build cannot start in the middle of this paint;
            // they are re-armed near the end.
            StopTimers();

            PDFTabInfo currentInfo = this.mDocumentTab.GetCurrentTabInfo();

            activeList = currentInfo.GetFitPages(this.mDocumentView.Height);
            // UpdateBufferedPages takes and releases the lock itself, so every fitted page has a
            // PageBuffer before the indexer lookups below.
            this.UpdateBufferedPages(activeList);

            // Only two failed attempts are allowed so painting is not held up. Without the lock,
            // annotations are not drawn and no checkpoint or clear request is made, but buffered
            // page images and the grid still are.
            tempBufferLocked = AttemptLockAttainEnter(2, false);

            try
            {
                Page currentPage = currentInfo.CurrentPage;

                Rectangle paintRec = e.ClipRectangle;
                Rectangle clientRec = this.mDocumentView.Viewport;

                // Screen-space bounds of the whole document, starting at the tab offset and scaled
                // by base scale times zoom.
                Rectangle masterDocRect = new Rectangle((int)(currentInfo.Offset.X), (int)(currentInfo.Offset.Y),
                    (int)(currentInfo.Width * Redline.BaseScaleX * currentInfo.Scale),
                    (int)(currentInfo.Height * Redline.BaseScaleY * currentInfo.Scale));

                // When the viewport is not entirely covered by the document rectangle, gray
                // background, white page fills and page borders are drawn. Example: a
                // 700-pixel-wide document in a 1000-pixel viewport leaves margins, so
                // outsideDocument is true.
                bool outsideDocument = !masterDocRect.Contains(clientRec);

                bool BuildCheckPointBuffer = false;
                // Becomes the sleep-timer interval, before any sweeten penalty is added.
                int sleepTimerDuration = 20;

                build(this.mDocumentView.Width, this.mDocumentView.Height);
                // Restricts this paint's drawing to the invalidated rectangle; DrawAnnotations
                // later resets the clip.
                mTempBuffer.Clip = new Region(paintRec);

                if (outsideDocument)
                {
                    this.mTempBuffer.Clear(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Gray);
                }
                else
                {
                    this.mTempBuffer.Clear(Color.White);
                }
                // Direct path: WalkIncomplete renders every page itself. If it fails (no document
                // lock, a page draw fails, or the list is empty), the buffered path below runs in
                // the same paint.
                if (!this.firstTime)
                {
                    bool walkedPages = WalkIncomplete(this.mTempBuffer, activeList);
                    if (!walkedPages)
                    {
                        firstTime = true;
                    }
                }

                // Buffered path: each following check marks buffers invalid and requests a
                // checkpoint build when their image can no longer be reused.
                if (this.firstTime)
                {
                    foreach (PageView pageView in activeList)
                    {
                        //Checks if doc has moved out from under page. If it has, buffer will be reset via the next loop below
                        PageBuffer currentBuffer = this.Pages[pageView.Page];
                        // A visible page whose buffer holds no image needs rendering.
                        if (pageView.CheckVisable(clientRec) && !currentBuffer.IsBuffered)
                        {
                            currentBuffer.Invalidate();
                            BuildCheckPointBuffer = true;
                        }
                    }

                    // A view resize makes every buffer's stored geometry stale.
                    if (this.mOldClientRec != this.mDocumentView.ClientRectangle)
                    {
                        BuildCheckPointBuffer = true;

                        foreach (PageBuffer pageBuffer in this.Pages.Values)
                        {
                            pageBuffer.Invalidate();
                        }
                    }

                    foreach (PageView pageView in activeList)
                    {
                        if (pageView.Visable)
                        {
                            PageBuffer currentBuffer = this.Pages[pageView.Page];
                            // A zoom change invalidates buffers taken at another scale.
                            if (currentInfo.Scale != currentBuffer.BufferScale)
                            {
                                currentBuffer.Invalidate();
                                BuildCheckPointBuffer = true;
                            }
                        }
                    }


                    if (currentInfo.Offset != this.mOldOffset || this.mCurrentPage != currentInfo.CurrentPageNumber)
                    {
                        foreach (PageView pageView in activeList)
                        {
                            PageBuffer currentBuffer = this.Pages[pageView.Page];
                            // The ratio between current and buffered scale lets the buffer
                            // reposition a scaled image. Example: zoom 1.5 over a buffer taken at
                            // 1.0 gives 1.5.
                            currentBuffer.UpdateOffsets(pageView, currentInfo.Scale / currentBuffer.BufferScale, clientRec);
                        }
                        this.mOldOffset = currentInfo.Offset;
                        this.mCurrentPage = currentInfo.CurrentPageNumber;
                    }
                    // Movement since the last checkpoint invalidates buffers that are not Full,
                    // since they hold only the part that was visible then.
                    if (currentInfo.Offset != this.mMouseOldOffset)
                    {
                        foreach (PageView pageView in activeList)
                        {
                            PageBuffer currentBuffer = this.Pages[pageView.Page];
                            if (!currentBuffer.Full)
                            {
                                BuildCheckPointBuffer = true;
                                currentBuffer.Invalidate();
                            }
                        }
                    }

                    foreach (PageView pageView in activeList)
                    {
                        Page currentPage2 = pageView.Page;
                        PageBuffer currentBuffer = this.Pages[currentPage2];
                        if (currentPage2.HasCachedImage(PageCachedImageType.Low) && this.useSweetener)
                        {
                            currentPage2.DrawCachedImage(mTempBuffer, pageView.Offset, (currentInfo.Scale * Redline.BaseScaleX), Redline.BaseScaleX, false, PageCachedImageType.Low);
                        }
                        else if (outsideDocument)
                        {
                            // Smoothing is switched off before filling the page rectangle in the
                            // temp buffer.
                            this.mTempBuffer.SmoothingMode = SmoothingMode.None;
                            mTempBuffer.FillRectangle(Brushes.White, pageView.Offset.X, pageView.Offset.Y,
                                currentInfo.ScaleToWidth(currentPage2), currentInfo.ScaleToHeight(currentPage2));
                        }
                    }
                }

                // The document priority lock is requested for exactly the pages being drawn.
                List<Page> drawablePages = new List<Page>();

                foreach (PageView pageView in activeList)
                {
                    drawablePages.Add(pageView.Page);
                }
                // documentLocked only decides whether annotations are drawn; page buffers, borders
                // and the grid are drawn either way.
                documentLocked = currentInfo.Document.PriorityLockEnter(this.ID_PDF_REDRAW_LOCK, drawablePages, false);
                {
                    bool attemptAnnotationDraw = documentLocked;

                    foreach (PageView pageView in activeList)
                    {
                        Page drawPage = pageView.Page;
                        PageBuffer currentBuffer = Pages[drawPage];
                        if (currentBuffer != null)
                        {
                            // The page buffer is drawn over the low cached image only when the
                            // buffer is sharper (cache scale below buffer scale), or always when
                            // sweetening is off.
                            if (drawPage.GetCachedImageScale(PageCachedImageType.Low) < currentBuffer.BufferScale ||
                                !useSweetener)
                            {
                                currentBuffer.DrawBuffer(mTempBuffer, currentInfo.Scale / currentBuffer.BufferScale);
                            }
                        }

                        //add 0.5 to the height because of rounding issues when the pg is drawn at 100% vertically
                        float width = currentInfo.ScaleToWidth(drawPage);
                        float height = currentInfo.ScaleToHeight(drawPage) ;

                        if (outsideDocument)
                        {
                            // The current page gets a blue border and the others black.
                            Pen borderPen = drawPage == currentPage ? Pens.Blue : Pens.Black;
                            mTempBuffer.DrawRectangle(borderPen, pageView.Offset.X, pageView.Offset.Y, width, height + 0.5f);
                        }

                        if (attemptAnnotationDraw)
                        {
                            // Annotations need both the document lock and the buffer lock; the
                            // clip passed is what pageView.Render returns for the paint rectangle.
                            if (tempBufferLocked)
                                DrawAnnotations(mTempBuffer, pageView, pageView.Render(currentInfo, paintRec));
                        }
                        // The dot grid is spaced in PDF points from the config manager and drawn
                        // as 2×2 squares in screen pixels.
                        if (PreferenceKeg.ShowGrid)
                        {
                            //get the location of the page on the screen.
                            float xPoint = pageView.Offset.X;
                            float yPoint = pageView.Offset.Y;
                            //get the distances
                            float width1 = xPoint + width;
                            float height1 = yPoint + height;

                            //Figure out the orientation-based dimensions and width/height ratios
                            int rotation = currentInfo.Rotation % 360;
                            float XPointsPerPage = 0, YPointsPerPage = 0;
                            // At 90 and 270 degrees the page's width and height swap on screen.
                            // Any rotation that is not an exact right angle falls to the default,
                            // unswapped branch.
                            switch (rotation)
                            {
                                case 0:
                                case 180:
                                default:
                                    XPointsPerPage = pageView.Page.Width;
                                    YPointsPerPage = pageView.Page.Height;
                                    break;
                                case 90:
                                case 270:
                                    XPointsPerPage = pageView.Page.Height;
                                    YPointsPerPage = pageView.Page.Width;
                                    break;
                            }
                            // Number of grid spacings across the page in points, possibly
                            // fractional. Example: 612 / 72 = 8.5.
                            float gridLinesPerX = XPointsPerPage / mRedline.PctlConfigManager.GridSpacingInPoints;
                            float gridLinesPerY = YPointsPerPage / mRedline.PctlConfigManager.GridSpacingInPoints;

                            // Screen pixels per grid spacing. Example: 850 px / 8.5 = 100 px. The
                            // vertical direction reuses this same spacing.
                            float gridPointSpacing = width / gridLinesPerX;

                            // Remainder after the last whole spacing. Example: 850 − 8 × 100 = 50
                            // px. It is used to shift the grid origin for rotated pages.
                            float leftOverPoints = width - ((int)gridLinesPerX * gridPointSpacing);
                            float leftOverPointsY = height - ((int)gridLinesPerY * gridPointSpacing);
                            //Change the start points of the pen depending on the image offsets
                            rotation = currentInfo.Rotation % 360;
                            // For the rotated cases the start is moved by the remainder, so dots
                            // line up from the page corner that the rotation places at the
                            // top-left.
                            switch (rotation)
                            {
                                case 90:
                                    xPoint += leftOverPoints;
                                    break;
                                case 180:
                                    xPoint += leftOverPoints;
                                    yPoint += leftOverPointsY;
                                    break;
                                case 270:
                                    yPoint += leftOverPointsY;
                                    break;
                            }
                            // The spacing is doubled until it reaches at least 16 px, keeping the
                            // dot density down. Example: 5 → 10 → 20.
                            if (gridPointSpacing < 16)
                            {
                                // The loop has an empty body; the doubling happens in its
                                // iterator.
                                for (; gridPointSpacing < 16; gridPointSpacing *= 2) ;
                            }

                            //Get the clip extents now
                            int leftClip = paintRec.X - 1;
                            int topClip = paintRec.Y - 1;
                            int rightClip = paintRec.Right + 1;
                            int bottomClip = paintRec.Bottom + 1;
                            //Set up the points so we can draw all the points at once through the graphicspath
                            GraphicsPath gridPath = new GraphicsPath();
                            // One reusable 2×2 rectangle that is moved to centre on each dot.
                            RectangleF gridPointBounds = new RectangleF(0, 0, 2, 2);

                            //Trim the number of drawn grid points
                            for (float c = xPoint; c < width1; c += gridPointSpacing)
                            {
                                // Only dots strictly inside the paint rectangle, widened by 1 px
                                // on each side, are added to the path.
                                for (float d = yPoint; d < height1; d += gridPointSpacing)
                                {
                                    if (c > leftClip && d > topClip && c < rightClip && d < bottomClip)
                                    {
                                        gridPointBounds.X = c - 1;
                                        gridPointBounds.Y = d - 1;
                                        gridPath.AddRectangle(gridPointBounds);
                                    }
                                }
                            }
                            // All dots are filled in one call, then the path is disposed.
                            mTempBuffer.FillPath(Brushes.Gray, gridPath);
                            gridPath.Dispose();
                        }
                    }

                    // The selection controller's popup handler and handle painting draw last, so
                    // they appear above pages and annotations.
                    mRedline.SelectionController.PopupHandler.Draw(mDocumentView, paintRec, mTempBuffer, mDocumentTab.GetCurrentTabInfo().CurrentPage);

                    DrawAnnotationHandleBars(mTempBuffer);

                    // The composed bitmap reaches the screen here; everything above drew only into
                    // the temp buffer.
                    e.Graphics.DrawImageUnscaledAndClipped(mTempBufferImage, clientRec);

                    if (tempBufferLocked)
                    {
                        // Either a checkpoint build is scheduled because some buffer was
                        // invalidated, or no rebuild is needed and ClearAnnotationRendering(false)
                        // is called.
                        if (BuildCheckPointBuffer)
                        {
                            //Store the current image in the checkpoint buffer.
                            this.SleepTimer_Set(activeList, sleepTimerDuration);
                        }
                        else
                        {
                            //Deduce a render request back to engine for new edits that have occured while drawing
                            //  since last.
                            mRedline.ClearAnnotationRendering(false);
                        }
                    }
                    // Restarted on every paint, so the nav-bar update fires only once painting has
                    // paused for 250 ms.
                    DelayTimer_Set();
                }//PriorityLock documents
            }//Try block
            finally
            {
                // Each lock is released only if this call acquired it.
                if (tempBufferLocked) System.Threading.Monitor.Exit(this.mTempBufferLock);
                if (documentLocked) currentInfo.Document.PriorityLockExit(this.ID_PDF_REDRAW_LOCK);
            }
            // Runs outside the locks, using the fit list from this paint.
            if (activeList != null) mRedline.UpdatePtrsCurrentPageCoord(mDocumentTab.PtrPage, activeList);
        }

        /// <summary>
        /// Asks the view to repaint the screen area of one annotation. It uses the annotation's
        /// screen bounds widened by 6 px, plus its rotation handle and the line joining it. An open
        /// popup turns the region into the whole view.
        /// </summary>
        private void InvalidateAnnotation(Annotation annotation)
        {
            // 6 px covers the 8×8 control-point balls drawn half outside the bounds (4 px) with
            // some slack.
            int margin = 6;
            RectangleF bounds = GetAnnotationScreenRectangle(annotation);
            // Inflate widens the rectangle by the margin on every side.
            bounds.Inflate(margin, margin);
            Region invalidRegion = new Region(bounds);

            AnnotationPopup popup = annotation as AnnotationPopup;
            // An open popup may be drawn anywhere, so the whole view is invalidated.
            if (popup != null && popup.Open)
            {
                invalidRegion.MakeInfinite();
            }

            // Control points are scaled by zoom times the base Y scale before conversion to screen
            // coordinates.
            float scale = this.mDocumentTab.GetCurrentTabInfo().Scale * Redline.BaseScaleY;
            AnnotationMarkup markup = annotation as AnnotationMarkup;
            if (markup != null)
            {
                if (markup.Popup != null && markup.Popup.Open)
                {
                    invalidRegion.MakeInfinite();
                }
                else
                {
                    ControlPoint rotationPoint = null;
                    PointF joinPoint = PointF.Empty;
                    // A grouped parent uses the group's rotation point and join point; a single
                    // annotation uses its own.
                    if (annotation.IsGroupedParent)
                    {
                        rotationPoint = annotation.ControlPointRotationGroup;
                        joinPoint = markup.RotationBoxJoinPointGroup;
                    }
                    else
                    {
                        rotationPoint = annotation.ControlPointRotation;
                        joinPoint = markup.RotationBoxJoinPoint;
                    }

                    // The line from the join point to the rotation ball is made selectable with
                    // widths of 1, then united with a 12×12 box centred on the ball.
                    if (rotationPoint != null)
                    {
                        joinPoint = this.mDocumentView.PDFToScreen(joinPoint);
                        PointF rotationCenter = this.mDocumentView.PDFToScreen(rotationPoint.GetScaledPointF(scale, scale));
                        Region lineRegion = GraphicUtil.GetSelectableRegionFromLine(joinPoint, rotationCenter, 1f, 1f);
                        RectangleF rotationBall = new RectangleF(rotationCenter.X, rotationCenter.Y, 0, 0);
                        rotationBall.Inflate(margin, margin);
                        lineRegion.Union(rotationBall);
                        invalidRegion.Union(lineRegion);
                        lineRegion.Dispose();
                    }
                }
            }

            // Invalidate is marshalled with a blocking Invoke when called from another thread, so
            // the region can be disposed safely right after.
            if (this.mDocumentView.InvokeRequired)
            {
                this.mDocumentView.Invoke(new DocumentView.InvalidateHandler(this.mDocumentView.Invalidate), new object[] { invalidRegion });
                invalidRegion.Dispose();
                return;
            }
            this.mDocumentView.Invalidate(invalidRegion);
            invalidRegion.Dispose();
        }

        /// <summary>
        /// Returns an annotation's bounds in screen coordinates. Markup annotations use the
        /// bounding box of their selection points, with a grouped child replaced by its group
        /// parent. Other annotations use the tab's annotation rectangle.
        /// </summary>
        private RectangleF GetAnnotationScreenRectangle(Annotation annotation)
        {
            AnnotationMarkup markup = annotation as AnnotationMarkup;
            RectangleF bounds = RectangleF.Empty;
            if (markup != null)
            {
                // Taking the parent makes a grouped child report the whole group's bounds.
                if (markup.IsGroupedChild)
                {
                    markup = markup.GroupParent as AnnotationMarkup;
                }
                PointF[] points = this.mDocumentTab.GetAnnotationSelectionPoints(markup);
                bounds = GraphicUtil.FindBoundingBoxPoints(points);
            }
            else
            {
                bounds = this.mDocumentTab.GetAnnotationRectangle(annotation);
            }
            // Bounds are converted from PDF to screen space only at the end, so both branches give
            // PDF-space rectangles.
            return this.mDocumentView.PDFToScreen(bounds);
        }

        /// <summary>
        /// Draws one page's annotations and text selection, then overlays selection feedback: a
        /// focus rectangle if an annotation is focused, otherwise outlines and control points of
        /// the active annotations.
        /// </summary>
        private void DrawAnnotations(APDFGraphics g, PageView pageView, RectangleF clipRect)
        {
            GraphicUtil.PointFHandler pdfToScreenHandler = null;
            PDFTabInfo info = this.mDocumentTab.GetCurrentTabInfo();
            int renderID = this.mDocumentView.ReDrawID.ID;
            Page page = pageView.Page;

            // Page content is drawn relative to the page's screen offset; the transform and clip
            // are reset right after, because the overlays below use absolute screen coordinates.
            g.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
            float scale = Redline.BaseScaleY * info.Scale;
            int rotation = info.Rotation % 360;
            // Page annotations use zoom times base Y scale, with the rotation reduced modulo 360.
            page.DrawAnnotationsAndTextSelection(g, clipRect, renderID, rotation, scale, Redline.BaseScaleX);
            g.ResetTransform();
            g.ResetClip();

            // Without comment permission on the document, every handle is drawn in the gray lock
            // colour.
            bool canComment = page.Doc.DocSecurityFlags.CanComment;
            Annotation focusedAnnotation = this.mDocumentTab.GetCurrentTabInfo().FocusedAnnotation;
            // A focused annotation suppresses all selection handles and gets just a dashed
            // rectangle widened by 3 px.
            if (focusedAnnotation != null)
            {
                if (SweetenRedrawRate)
                {
                    RectangleF focusBounds = this.mDocumentTab.GetAnnotationRectangle(focusedAnnotation);
                    // The rectangle is drawn only when both sides are under 14400 PDF units; the
                    // same limit guards unmarkup selection rectangles below.
                    if (focusBounds.Width < 14400 && focusBounds.Height < 14400)
                    {
                        SmoothingMode oldSmoothing = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.None;
                        RectangleF screenBounds = this.mDocumentView.PDFToScreen(focusBounds);
                        screenBounds.Inflate(3, 3);
                        g.DrawRectangle(PEN_GRID_LINE, screenBounds);
                        g.SmoothingMode = oldSmoothing;
                    }
                }
            }
            else
            {
                // Tools that do not show annotation selection skip all the remaining overlay
                // drawing.
                if (!this.mRedline.SelectionController.ActiveTool.DrawAnnotationSelection)
                {
                    return;
                }

                List<Annotation> activeAnnotations = this.mDocumentTab.GetCurrentTabInfo().ActiveAnnotations;
                // Walking backwards draws index 0 last, so the primary selection sits on top and
                // is the one given the primary pen and brush.
                for (int i = activeAnnotations.Count - 1; i >= 0; i--)
                {
                    Annotation annot = activeAnnotations[i];
                    // Null, hidden and no-view annotations get no selection feedback.
                    if (annot == null || annot.Hidden || annot.NoView)
                    {
                        continue;
                    }

                    GraphicsPath selectionPath = new GraphicsPath();
                    bool groupedChild = false;
                    bool groupedParent = false;
                    bool shiftDown = this.mRedline.SelectionController.SHIFTDown;
                    // Count measurements act as if Shift were held, so they always show their own
                    // control points and never the group's.
                    bool isCount = annot is AnnotationMeasureCount;
                    if (isCount)
                    {
                        shiftDown = true;
                    }
                    AnnotationMarkup markup = annot as AnnotationMarkup;
                    if (markup != null)
                    {
                        groupedChild = markup.IsGroupedChild;
                        groupedParent = annot.IsGroupedParent;
                    }

                    // Example: a grouped parent without Shift draws the group handles only. With
                    // Shift held it draws its own outline and points instead. A grouped child
                    // without Shift draws nothing of its own.
                    bool drawGroup = groupedParent && !shiftDown;
                    bool drawSingle = shiftDown || (!groupedParent && !groupedChild);
                    // Locked, read-only or not commentable: control points are drawn in gray.
                    bool locked = annot.Locked || annot.ReadOnly || !canComment;

                    if (drawSingle || groupedParent)
                    {
                        if (markup != null)
                        {
                            // Markup outlines follow their selection polygon, converted point by
                            // point to screen space and closed.
                            PointF[] points = this.mDocumentTab.GetAnnotationSelectionPoints(markup);
                            for (int j = 0; j < points.Length; j++)
                            {
                                points[j] = this.mDocumentView.PDFToScreen(points[j]);
                            }
                            selectionPath.AddLines(points);
                            selectionPath.CloseFigure();
                        }
                        else
                        {
                            RectangleF annotBounds = this.mDocumentTab.GetAnnotationRectangle(annot);
                            if (annotBounds.Width < 14400 && annotBounds.Height < 14400)
                            {
                                selectionPath.AddRectangle(this.mDocumentView.PDFToScreen(annotBounds));
                            }
                        }
                    }

                    // Only the first active annotation gets the primary pen; the same pen is
                    // reused for rotation lines and handle bars.
                    Pen selectionPen = i == 0 ? PEN_SELECTION : PEN_SELECTION_SECONDARY;
                    // Count measurements draw no outline, only their points.
                    if (!isCount)
                    {
                        if (drawSingle || groupedParent)
                        {
                            g.DrawPath(selectionPen, selectionPath);
                        }
                    }
                    selectionPath.Dispose();
                    selectionPath = null;

                    // The outline above may belong to an annotation on another page, but control
                    // points are drawn only for annotations on the page being painted.
                    if (annot.Page != page)
                    {
                        continue;
                    }

                    // Cloudy polygons have their cloud shape redrawn with the selection pen when
                    // selected individually.
                    if (drawSingle && annot is AnnotationPolygon)
                    {
                        AnnotationPolygon polygon = annot as AnnotationPolygon;
                        if (annot.BorderEffect == Annotation.BorderEffectEnum.Cloudy)
                        {
                            // The PDF-to-screen delegate is created on first need and reused for
                            // every later polygon in this call.
                            if (pdfToScreenHandler == null)
                            {
                                pdfToScreenHandler = new GraphicUtil.PointFHandler(PDFToScreen);
                            }
                            polygon.DrawShape(g, selectionPen, pdfToScreenHandler);
                        }
                    }

                    // Group control points: rotation types get a line to the group join point and
                    // the rotation colour, others the group colour, all 8×8 balls.
                    List<ControlPoint> groupPoints = annot.ControlPointsGroup;
                    if (drawGroup && groupPoints != null)
                    {
                        foreach (ControlPoint groupPoint in groupPoints)
                        {
                            PointF center = this.mDocumentView.PDFToScreen(groupPoint.GetScaledPointF(scale, scale));
                            RectangleF ball = new RectangleF(center.X - 4, center.Y - 4, 8, 8);
                            // The ball is centred on the converted point: 4 px back in each axis
                            // and 8 px wide.
                            if (groupPoint.BallType != ControlPoint.TypeEnum.Rotation)
                            {
                                g.FillEllipse(locked ? BRUSH_CONTROL_POINT_LOCK : BRUSH_CONTROL_POINT_GROUP, ball);
                            }
                            else
                            {
                                AnnotationMarkup rotationMarkup = annot as AnnotationMarkup;
                                if (rotationMarkup != null)
                                {
                                    PointF joinPoint = this.mDocumentView.PDFToScreen(rotationMarkup.RotationBoxJoinPointGroup);
                                    g.DrawLine(selectionPen, center, joinPoint);
                                }
                                g.FillEllipse(locked ? BRUSH_CONTROL_POINT_LOCK : BRUSH_CONTROL_POINT_ROTATION, ball);
                            }
                            g.DrawEllipse(PEN_CONTROL_POINT, ball);
                        }
                    }

                    // Handle bars are drawn with a line back to their reference point before the
                    // ball, so the ball covers the line end.
                    if (drawSingle && annot.ControlPointsHandlebar != null)
                    {
                        for (int k = annot.ControlPointsHandlebar.Count - 1; k >= 0; k--)
                        {
                            ControlPointHandleBar handleBar = annot.ControlPointsHandlebar[k];
                            PointF center = this.mDocumentView.PDFToScreen(handleBar.GetScaledPointF(scale, scale));
                            RectangleF ball = new RectangleF(center.X - 4, center.Y - 4, 8, 8);
                            Brush ballBrush;
                            // Lock colour overrides everything; otherwise the primary annotation
                            // or a count gets the main colour and others the secondary one.
                            if (locked)
                            {
                                ballBrush = BRUSH_CONTROL_POINT_LOCK;
                            }
                            else if (i == 0 || isCount)
                            {
                                ballBrush = BRUSH_CONTROL_POINT;
                            }
                            else
                            {
                                ballBrush = BRUSH_CONTROL_POINT_SECONDARY;
                            }
                            PointF referencePoint = this.mDocumentView.PDFToScreen(handleBar.Reference.GetScaledPointF(scale, scale));
                            g.DrawLine(selectionPen, center, referencePoint);
                            g.FillEllipse(ballBrush, ball);
                            g.DrawEllipse(PEN_CONTROL_POINT, ball);
                        }
                    }

                    // Own control points, walked backwards so the first point ends up on top.
                    if (drawSingle && annot.ControlPoints != null)
                    {
                        for (int k = annot.ControlPoints.Count - 1; k >= 0; k--)
                        {
                            ControlPoint controlPoint = annot.ControlPoints[k];
                            PointF center = this.mDocumentView.PDFToScreen(controlPoint.GetScaledPointF(scale, scale));
                            RectangleF ball = new RectangleF(center.X - 4, center.Y - 4, 8, 8);
                            bool roundBall = true;
                            Brush ballBrush = null;
                            // Normal, group and rotation points are round. Any other type becomes
                            // a 6×6 square (the 8×8 ball shrunk by 1 px on each side).
                            switch (controlPoint.BallType)
                            {
                                case ControlPoint.TypeEnum.Normal:
                                    ballBrush = (i == 0 || isCount) ? BRUSH_CONTROL_POINT : BRUSH_CONTROL_POINT_SECONDARY;
                                    break;
                                case ControlPoint.TypeEnum.Group:
                                    ballBrush = BRUSH_CONTROL_POINT_GROUP;
                                    break;
                                case ControlPoint.TypeEnum.Rotation:
                                    AnnotationMarkup rotationMarkup = annot as AnnotationMarkup;
                                    if (rotationMarkup != null)
                                    {
                                        PointF joinPoint = this.mDocumentView.PDFToScreen(rotationMarkup.RotationBoxJoinPoint);
                                        g.DrawLine(selectionPen, center, joinPoint);
                                    }
                                    ballBrush = BRUSH_CONTROL_POINT_ROTATION;
                                    break;
                                // The default case reuses the normal colour choice but switches to
                                // a square.
                                default:
                                    roundBall = false;
                                    ball.Inflate(-1, -1);
                                    ballBrush = (i == 0 || isCount) ? BRUSH_CONTROL_POINT : BRUSH_CONTROL_POINT_SECONDARY;
                                    break;
                            }
                            // Lock colour is applied after the switch, so it overrides every type.
                            if (locked)
                            {
                                ballBrush = BRUSH_CONTROL_POINT_LOCK;
                            }

                            if (roundBall)
                            {
                                g.FillEllipse(ballBrush, ball);
                                g.DrawEllipse(PEN_CONTROL_POINT, ball);
                            }
                            else
                            {
                                Matrix rotationMatrix = null;
                                AnnotationMarkup ownerMarkup = controlPoint.Annotation as AnnotationMarkup;
                                if (ownerMarkup != null)
                                {
                                    int angle = (int)ownerMarkup.Rotation;
                                    // Squares are rotated with the owning annotation only when the
                                    // angle is not a multiple of 90; an axis-aligned square
                                    // already looks the same at those angles. Example: 45 degrees
                                    // rotates it about its centre, while 90 leaves it
                                    // untransformed.
                                    if (angle % 90 != 0)
                                    {
                                        rotationMatrix = new Matrix();
                                        rotationMatrix.RotateAt(angle, center);
                                        // Assigning Transform replaces any current transform; it
                                        // is reset after drawing.
                                        g.Transform = rotationMatrix;
                                    }
                                }
                                g.FillRectangle(ballBrush, ball);
                                g.DrawRectangle(PEN_CONTROL_POINT, ball);
                                if (rotationMatrix != null)
                                {
                                    g.ResetTransform();
                                    rotationMatrix.Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the debounce period ends. Unless panning is still
        /// being handled, it posts the nav-bar page information and file-text updates to the UI
        /// thread.
        /// </summary>
        void DelayTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The tick disables its own timer, turning a repeating timer into a single shot per
            // DelayTimer_Set.
            this.DelayTimer.Enabled = false;

            // While the tab is still handling panning, this update is skipped.
            if (this.mDocumentTab.HandlePanning())
            {
                return;
            }

            PDFNavBar navBar = this.mRedline.DockContainer.DocumentManager.PDFNavBar;
            // BeginInvoke needs a created window handle, and the calls are queued without waiting.
            if (navBar.IsHandleCreated)
            {
                navBar.BeginInvoke((NavBarHistoryHandler)navBar.UpdateNavPageInformation, new object[] { this.mDocumentTab.GetCurrentTabInfo() });
                this.mRedline.BeginInvoke((DocumentView.DocumentViewHandler)mRedline.DockContainer.DocumentManager.RedrawFileText, new object[] { mDocumentView });
            }
        }

        /// <summary>
        /// Stop followed by Start restarts the 250 ms countdown, so frequent paints keep postponing
        /// the tick.
        /// </summary>
        internal void DelayTimer_Set()
        {
            this.DelayTimer.Stop();
            this.DelayTimer.Start();
        }

        /// <summary>
        /// Reports DoneDrawing, which is true only while SleepTimer_Tick is inside
        /// buildCheckPointBuffer.
        /// </summary>
        internal bool IsBuildingCheckpoint
        {
            get { return this.DoneDrawing; }
        }

        /// <summary>
        /// All handle-bar painting is delegated to the selection controller using this view.
        /// </summary>
        private void DrawAnnotationHandleBars(DradeZa.PDFGraphics.Rendering.APDFGraphics cg)
        {
            mRedline.SelectionController.Paint(mDocumentView, cg);
        }

        /// <summary>
        /// Runs on a thread-pool thread after a paint requested a checkpoint. Holding the buffer
        /// lock, it rebuilds invalid page buffers for the current fit list, then posts a Refresh so
        /// the next paint uses them. Any exception is reported and swallowed.
        /// </summary>
        void SleepTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The timer is already one-shot; disabling it also makes Enabled reflect that
                // nothing is pending.
                this.SleepTimer.Enabled = false;

                // Nothing is built while the view reports a reset.
                if (!this.mRedline.View.IsReset)
                {
                    List<PageView> fitList = null;

                    // A blocking lock: a paint trying the lock during the build gives up after two
                    // attempts and skips annotations.
                    lock (this.mTempBufferLock)
                    {
                        try
                        {
                            this.DoneDrawing = true;

                            PDFTabInfo info = this.mDocumentTab.GetCurrentTabInfo();
                            fitList = info.GetFitPages(this.mDocumentView.Height);
                            // The fit list is re-read here rather than reusing the paint's list,
                            // so the build matches the view's current height.
                            buildCheckPointBuffer(fitList);
                        }
                        finally
                        {
                            this.DoneDrawing = false;
                        }
                    }

                    // Refresh runs on the UI thread once the handle exists and repaints using the
                    // new buffers.
                    if (this.mDocumentView.IsHandleCreated)
                        this.mDocumentView.BeginInvoke(new RefreshHandler(this.mDocumentView.Refresh));
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including ones rethrown by buildCheckPointBuffer, stop here so the
                // timer thread does not fail.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Disabling before changing the interval, then enabling, restarts the one-shot countdown.
        /// The list argument is not used.
        /// </summary>
        internal void SleepTimer_Set(List<PageView> activeList, int nSleepDuration)
        {
            this.SleepTimer.Enabled = false;
            // Example: a 20 ms request with a 50 ms penalty fires after 70 ms.
            this.SleepTimer.Interval = nSleepDuration + handleSweetenPenalty;
            this.SleepTimer.Enabled = true;
        }

        /// <summary>
        /// Direct path: under the redraw priority lock, it draws each page straight into the given
        /// graphics at its screen offset. It stops at the first page whose draw fails, and returns
        /// whether the last attempted draw succeeded. After a full success it sets firstTime from
        /// the total time.
        /// </summary>
        private bool WalkIncomplete(APDFGraphics cg, List<PageView> activeList)
        {
            int renderID = this.mDocumentView.ReDrawID.ID;
            PDFTabInfo info = this.mDocumentTab.GetCurrentTabInfo();
            bool documentLocked = false;

            try
            {
                List<Page> drawablePages = new List<Page>();
                foreach (PageView pageView in activeList)
                {
                    drawablePages.Add(pageView.Page);
                }
                // If the document lock is refused, nothing is drawn and false sends DoPublicPaint
                // to the buffered path.
                documentLocked = info.Document.PriorityLockEnter(this.ID_PDF_REDRAW_LOCK, drawablePages, false);

                if (!documentLocked)
                {
                    return false;
                }


                double drawTime = 0;
                bool drawn = false;
                foreach (PageView pageView in activeList)
                {
                    Page pg = pageView.Page;
                    // Translation places the page at its screen offset; it is reset after every
                    // page so offsets do not accumulate.
                    cg.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);

                    DateTime start = DateTime.Now;

                    float scale = Redline.BaseScaleX * info.Scale;
                    int rotation = info.Rotation % 360;

                    // An empty clip rectangle is passed, with base X scale times zoom and the
                    // view's dimmer.
                    drawn = pg.Draw(cg, RectangleF.Empty, renderID, rotation, scale, Redline.BaseScaleX, false, mDocumentView.Dimmer);

                    if (drawn)
                    {
                        TimeSpan dt = DateTime.Now - start;
                        drawTime += dt.TotalMilliseconds;
                    }

                    cg.ResetTransform();
                    cg.ResetClip();
                    // Stopping at the first failure leaves drawn false, which the caller treats as
                    // a failed walk. An empty list also returns false.
                    if (!drawn) break;
                }
                // Example: three pages taking 80 ms each total 240 ms, above 233, so the next
                // paint goes back to the buffered path.
                if (drawn)
                    firstTime = drawTime > 233;
                return drawn;
            }
            finally
            {
                if (documentLocked) info.Document.PriorityLockExit(this.ID_PDF_REDRAW_LOCK);
            }
        }

        #region CheckPointBuffer

        /// <summary>
        /// Renders each visible page whose buffer is invalid into a bitmap sized to the page's
        /// on-screen part, and stores it in that page's buffer with its scale and offsets. The
        /// bitmap is published for progressive painting while it draws. Runs with the buffer lock
        /// held by SleepTimer_Tick and the nav-bar priority lock held here.
        /// </summary>
        private void buildCheckPointBuffer(List<PageView> activeList)
        {
            // Clearing the cross-reference first stops progress callbacks from painting a leftover
            // bitmap before a new draw starts.
            mCanBuildCheckpointBufferCrossRef = -1;
            mCheckpointBufferImage = null;
            mCheckpointBuildCount++;

            int renderID = this.mDocumentView.ReDrawID.ID;
            // Pages is null after Dispose.
            if (this.Pages == null) return;

            bool documentLocked = false;
            PDFTabInfo info = this.mDocumentTab.GetCurrentTabInfo();
            try
            {
                // currentPagePoint stays empty when the current page is not among the fitted
                // pages.
                Page currentPage = info.Document.DocCatalog.Pages[info.CurrentPageNumber];
                PointF currentPagePoint = PointF.Empty;
                List<Page> docPages = new List<Page>();

                foreach (PageView pageView in activeList)
                {
                    //Page Point is the corner of the page
                    if (pageView.Page == currentPage)
                    {
                        currentPagePoint = pageView.Offset;
                    }
                    docPages.Add(pageView.Page);
                }

                // Uses the nav-bar lock ID rather than the redraw ID; if refused, the build ends
                // with no changes to any buffer.
                documentLocked = info.Document.PriorityLockEnter(this.ID_PDF_NAV_BAR_LOCK, docPages, false);
                if (!documentLocked)
                {
                    return;
                }

                double drawTime = 0;
                bool drawn = true;
                {
                    int cachedCounter = 0;
                    foreach (PageView pageView in activeList)
                    {
                        Page drawPage = pageView.Page;

                        PageBuffer buffer = null;

                        // Only pages that already have a PageBuffer are built; pages without one
                        // are skipped.
                        if (this.Pages.TryGetValue(drawPage, out buffer))
                        {
                            // Visibility is measured against the whole view from (0,0), not
                            // against the viewport.
                            Rectangle viewRect = new Rectangle(0, 0, this.mDocumentView.Width, this.mDocumentView.Height);
                            Rectangle pageInDocView = new Rectangle((int)pageView.Offset.X, (int)pageView.Offset.Y,
                                (int)info.ScaleToWidth(drawPage), (int)info.ScaleToHeight(drawPage));
                            Rectangle visibleRect = Rectangle.Intersect(viewRect, pageInDocView);

                            // A page entirely off screen intersects in an empty rectangle and is
                            // skipped.
                            bool pageVisible = visibleRect.Width != 0 && visibleRect.Height != 0;

                            if (pageVisible)
                            {
                                // True when the intersection equals the page rectangle, meaning no
                                // part of the page lies outside the view.
                                bool pageFullyVisible = visibleRect == pageInDocView;

                                Bitmap bufferImage = null;

                                //Take the point that is the top left corner of the view.  Then compare check which is bigger?
                                //which is smaller? and we get the topleft point visible in the screen.  
                                PointF bufferScreenTopLeft = new PointF(Math.Max(viewRect.X, pageInDocView.X),
                                    Math.Max(viewRect.Y, pageInDocView.Y));

                                // Captured before drawing, so the offsets stored later describe
                                // where the page was when the image was made.
                                PointF oldOffset = pageView.Offset;
                                float scale = info.Scale;

                                // Valid buffers are kept as they are; their drawn flag carries
                                // over from the previous page.
                                if (!buffer.Valid)
                                {
                                    // An aborted draw ends the whole build. Remaining pages stay
                                    // invalid, the abort flag is cleared, and the next sleep
                                    // interval grows by 50 ms.
                                    if (drawPage.IsDrawingAborted())
                                    {
                                        drawPage.ResetAbortDrawing();
                                        handleSweetenPenalty += 50;
                                        return;
                                    }

                                    //Bitmap to buffer the image to sweeten the document load.
                                    mCheckpointImageCount++;
                                    // The bitmap covers only the visible part. Example: a
                                    // 1000×1300 page at offset (-100, 50) in an 800×600 view gives
                                    // an 800×550 bitmap.
                                    bufferImage = new Bitmap(visibleRect.Width, visibleRect.Height);
                                    APDFGraphics bufferGraph = APDFGraphics.FromImage(bufferImage, APDFGraphicsType.GDI);

                                    // Continuing the example: the top-left is (0, 50) and
                                    // newOffset is (-100, 0), so the hidden left strip falls
                                    // outside the bitmap.
                                    PointF newOffset = new PointF(pageView.Offset.X - bufferScreenTopLeft.X, pageView.Offset.Y - bufferScreenTopLeft.Y);
                                    
                                    //think of it as where in the buffer do we need to start
                                    bufferGraph.TranslateTransform(newOffset.X, newOffset.Y);

                                    DateTime start = DateTime.Now;

                                    float drawScale = Redline.BaseScaleX * info.Scale;
                                    int rotation = info.Rotation % 360;
                                    
                                    // A view reset skips the draw, and the page counts as not
                                    // drawn.
                                    if (!this.mRedline.View.IsReset)
                                    {
                                        try
                                        {
                                            this.BUILD_STEP = 0;
                                            // Publishing the bitmap, offset, start time and render
                                            // ID lets Documents_OnProgressDraw paint partial
                                            // results during Draw.
                                            this.mCheckpointBufferImage = bufferImage;
                                            // oldOffset equals pageView.Offset here, so this works
                                            // out to the visible top-left on screen.
                                            this.mCheckpointBufferOffset = new PointF(pageView.Offset.X - (oldOffset.X - bufferScreenTopLeft.X),
                                                    pageView.Offset.Y - (oldOffset.Y - bufferScreenTopLeft.Y));
                                            this.mCheckpointBufferStartTime = DateTime.Now;
                                            this.mCanBuildCheckpointBufferCrossRef = renderID;
                                            drawn = drawPage.Draw(bufferGraph, RectangleF.Empty, renderID, rotation, drawScale, Redline.BaseScaleX, false, mDocumentView.Dimmer);
                                        }
                                        catch
                                        {
                                            // On failure the bitmap and graphics are released
                                            // before rethrowing to SleepTimer_Tick; the finally
                                            // still clears the published state.
                                            bufferGraph.Dispose();
                                            bufferImage.Dispose();
                                            throw;
                                        }
                                        finally
                                        {
                                            // Once Draw returns, progress callbacks stop painting
                                            // this bitmap.
                                            this.mCanBuildCheckpointBufferCrossRef = -1;
                                            this.mCheckpointBufferImage = null;
                                        }
                                    }
                                    else
                                    {
                                        drawn = false;
                                    }

                                    if (drawn)
                                    {
                                        cachedCounter++;

                                        TimeSpan dt = DateTime.Now - start;
                                        drawTime += dt.TotalMilliseconds;

                                        bufferGraph.ResetTransform();
                                        bufferGraph.ResetClip();
                                    }

                                    bufferGraph.Dispose();
                                }

                                // A successful new image resets the penalty and stores the image
                                // together with the scale, offsets and full-visibility flag that
                                // DoPublicPaint later compares against.
                                if (drawn)
                                {
                                    if (bufferImage != null)
                                    {
                                        handleSweetenPenalty = 0;
                                        // The image goes in with scale times base X scale and the
                                        // sweetener flag; BufferScale just below keeps the plain
                                        // zoom that DoPublicPaint compares with.
                                        buffer.SetImage(bufferImage, pageFullyVisible, scale * Redline.BaseScaleX, this.useSweetener);
                                        buffer.BufferScale = scale;
                                        buffer.BufferOffset = bufferScreenTopLeft;
                                        buffer.RelativeBufferOffset = new PointF(oldOffset.X - bufferScreenTopLeft.X, oldOffset.Y - bufferScreenTopLeft.Y);
                                        buffer.Valid = true;
                                        // Recording the client rectangle stops the next buffered
                                        // paint from invalidating everything for a resize.
                                        mOldClientRec = this.mDocumentView.ClientRectangle;
                                    }
                                }
                                else
                                {
                                    // A failed draw discards its bitmap, and the buffer stays
                                    // invalid for the next build.
                                    mCheckpointDrawFailures++;
                                    if (bufferImage != null)
                                    {
                                        bufferImage.Dispose();
                                    }
                                }
                            }
                        }
                    }

                    // drawn starts true, so a run that had nothing to rebuild also records the
                    // current page's offset as the new baseline.
                    if (drawn)
                    {
                        this.mMouseOldOffset = currentPagePoint;
                        this.mOldOffset = currentPagePoint;
                    }
                    // The direct/buffered choice is updated only when more than 75% of the fitted
                    // pages were drawn in this run. Example: 3 of 4 is exactly 0.75 and leaves it
                    // unchanged, while 4 of 4 in over 33 ms selects the buffered path. An empty
                    // list gives 0/0 = NaN, and the comparison fails.
                    if ((double)cachedCounter / (double)activeList.Count > 0.75)
                    {
                        firstTime = drawTime > 33;
                    }
                }
            }
            finally
            {
                // The nav-bar lock is released on every exit, including the early returns above.
                if (documentLocked) (info.Document).PriorityLockExit(this.ID_PDF_NAV_BAR_LOCK);
            }
        }

        /// <summary>
        /// Progress callback for page drawing. While the checkpoint build is drawing with
        /// continuous draw on, it paints the partly finished bitmap straight onto the view, with
        /// the gap between paints growing at each step.
        /// </summary>
        private void Documents_OnProgressDraw(Page page, float progress, int renderID)
        {
            // All three conditions tie the callback to the checkpoint draw now running: matching
            // render ID, published bitmap and continuous draw enabled.
            if (renderID == this.mCanBuildCheckpointBufferCrossRef && this.mCheckpointBufferImage != null && this.mContinuousDraw)
            {
                // Pages already showing a low-resolution cached image with sweetening on get no
                // partial paints.
                if (!page.HasCachedImage(PageCachedImageType.Low) || !this.useSweetener)
                {
                    DateTime elapsedSinceBufferedImage = DateTime.Now;

                    int slower;
                    // Minimum ms between partial paints per step. Example with render rate 1: 25,
                    // then 150, 300, and 625 for every later step. With rate 0: 25, 50, 100, 250.
                    switch (this.BUILD_STEP)
                    {
                        case 0:
                            slower = 25;
                            break;
                        case 1:
                            slower = 50 + (100 * this.mRenderRate);
                            break;
                        case 2:
                            slower = 100 + (200 * this.mRenderRate);
                            break;
                        default:
                            slower = 250 + (375 * this.mRenderRate);
                            break;
                    }


                    // Once the gap has passed, the step advances and the clock restarts, so the
                    // next paint waits for the longer interval.
                    if ((elapsedSinceBufferedImage - this.mCheckpointBufferStartTime).TotalMilliseconds > slower)
                    {
                        BUILD_STEP++;
                        mCheckpointBufferStartTime = elapsedSinceBufferedImage;
                        // Draws directly on the control's surface, outside the normal paint cycle;
                        // the graphics is disposed at the end.
                        Graphics dg = this.mDocumentView.CreateGraphics();
                        PageBuffer buffer = null;
                        if (this.Pages.TryGetValue(page, out buffer) && buffer != null)
                        {
                            // The page buffer's DrawRectangle is excluded from the clip, so that
                            // area is not painted over by the partial bitmap.
                            Region hach = dg.Clip;
                            hach.Exclude(buffer.DrawRectangle);
                            dg.Clip = hach;
                        }

                        // PixelOffsetMode.Half is set before the bitmap is drawn on the control.
                        dg.PixelOffsetMode = PixelOffsetMode.Half;
                        // The translation places the bitmap at the visible top-left of the page
                        // recorded when the draw began.
                        dg.TranslateTransform(this.mCheckpointBufferOffset.X, this.mCheckpointBufferOffset.Y);

                        Bitmap pdfImage = this.mCheckpointBufferImage;

                        // Pages using transparency, blending or soft masks are drawn from a clone
                        // with transparency removed, so the bitmap still being rendered is left as
                        // it is.
                        if (page.HasTransparency || page.EnableBlending || page.HasGSSMask)
                        {
                            pdfImage = pdfImage.Clone() as Bitmap;

                            // Transparency is removed over the clone's full extent, starting at
                            // (0,0).
                            GDIPDFGraphicsBuffered.RemoveTransparency(pdfImage, new Rectangle(System.Drawing.Point.Empty, this.mCheckpointBufferImage.Size));

                            dg.DrawImageUnscaled(pdfImage, System.Drawing.Point.Empty);
                            pdfImage.Dispose();
                        }
                        else
                        {
                            // Opaque pages are drawn straight from the shared bitmap without
                            // copying.
                            dg.DrawImageUnscaled(pdfImage, System.Drawing.Point.Empty);
                        }
                        // Disposing the graphics releases the control's drawing surface after each
                        // partial paint.
                        dg.Dispose();
                    }
                }

            }
        }
        #endregion
        #endregion
        #region Events and Helper Methods

        /// <summary>
        /// New options take effect on the next paint or progress callback; the existing buffers are
        /// not cleared.
        /// </summary>
        internal void SetDrawOptions(bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
        {
            useSweetener = pUseSweetener;
            mContinuousDraw = pContinuousDraw;
            mRenderRate = pRenderRate;
        }

        /// <summary>
        /// Private wrapper turned into the delegate that cloudy polygons use to map their points to
        /// the screen.
        /// </summary>
        private PointF PDFToScreen(PointF point)
        {
            return this.mDocumentView.PDFToScreen(point);
        }
       
        #endregion
        #endregion

        #region Delegates
        // Delegate Functions
        internal delegate void NavBarHistoryHandler(PDFTabInfo pDocumentTabInfo);
        /// <summary>
        /// Signature used to post the view's Refresh to the UI thread after a checkpoint build;
        /// NavBarHistoryHandler above does the same for the nav-bar update.
        /// </summary>
        internal delegate void RefreshHandler();
        #endregion
    }
}
