/*
 * A WinForms user control that previews a document: it owns a view model whose document context
 * holds pages, scale, offsets and the active page, and it paints those pages from a rendering
 * service with a custom toolbar along the bottom. Property changes from the view model and its
 * context are marshalled to the UI thread, re-raised as this control's events, and trigger
 * repaints, prompts or cache clears. Each paint queues render requests for the visible pages, and
 * results come back through RenderingResponce, which updates the page and invalidates again. Mouse
 * drag, wheel and keys change offset, scroll offset, scale or active page, and their effect
 * depends on PageViewMode.
 */
using Mirilix.Core.Graphics;
using Mirilix.Preview.Services;
using Mirilix.Preview.View;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Preview.View.Dialogs;
using Mirilix.Core.Localization;
using Mirilix.Preview.View.ToolBars;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Preview
{
    public partial class PreviewControl : UserControl, IRevuPreviewControl
    {
        /// <summary>
        /// Passed as the DPI argument both to every render request in OnPaint and to MatchScales in
        /// RenderingResponce, so requests and results are compared on the same basis.
        /// </summary>
        private const int DEFAULT_DPI_SCALE = 72;   //default pdftools render scale

        /// <summary>
        /// Used as the toolbar container height and as the page label height.
        /// </summary>
        private const int TOOLBAR_HEIGHT = 32;

        /// <summary>
        /// Multiplicative zoom factors. Starting at scale 2.0, one step in gives 2.2 and one step
        /// out then gives 1.98, so an in/out pair does not return exactly to the start. Zoom also
        /// tests deltaScale &gt; 1 to choose the scroll direction in ScrollPage mode.
        /// </summary>
        private const float ZOOM_IN = 1.1f;
        private const float ZOOM_OUT = 0.90f;
        /// <summary>
        /// Pixel steps: the small step is used by arrow keys and by +/- in ScrollPage mode, the big
        /// step by Zoom in ScrollPage mode.
        /// </summary>
        internal const int PAN_STEP_SMALL = 25;
        internal const int PAN_STEP_BIG = 50;

        /// <summary>
        /// The common view model used with this user control
        /// </summary>
        private PreviewHandlerViewModel _previewHandlerViewModel;

        /// <summary>
        /// Custom tool bar that paints at the bottom of the view, always has a Height=TOOLBAR_HEIGHT
        /// </summary>
        private ToolBarContainer _toolBarContainer;

        /// <summary>
        /// Page Label toolbar button for displaying current and total page numbers
        /// </summary>
        private ToolBarTextBoxPageLabel _toolBarTextBoxPageLabel;

        /// <summary>
        /// Used for panning, true if the left button is down
        /// </summary>
        private bool _startMouseDrag;
        /// <summary>
        /// Used for panning, mouse down origin in window coords
        /// </summary>
        private BBPoint _startMouseDown;
        /// <summary>
        /// Used for hover, tracking the current mouse position and rendering in window coords
        /// </summary>
        private BBPoint _currentMousePosition;
        /// <summary>
        /// The offset value when panning starts
        /// </summary>
        private BBPointF _offsetOrigin = new BBPointF();

        /// <summary>
        /// Created with the SynchronizationContext current at construction. Its PagesCacheLimit is
        /// set only by LoadPreview, and its cache is cleared on rotation change, on StopPreview and
        /// when the document context becomes null.
        /// </summary>
        private PreviewRenderingService _renderingService;
        /// <summary>
        /// Only its Progress property is observed, and it is copied into the page label.
        /// </summary>
        private ProgressNotificationService _progressNotificationService;
        /// <summary>
        /// Drawn instead of pages when the loaded document is a PDF package.
        /// </summary>
        private PDFPackageMessageDialog _pdfPackageMessageDialog;

        /// <summary>
        /// Used for hover, the current button below the mouse position
        /// </summary>
        private ToolBarButtonBase _hoverToolBarButton;

        /// <summary>
        /// Used for hover, a timer that counts down the duration until showing a tooltip
        /// </summary>
        private BBPoint _hoverStartPosition;
        /// <summary>
        /// Started by CheckHover whenever the hovered toolbar button changes; the tick handler
        /// stops it at once, so each start yields at most one tooltip show or hide.
        /// </summary>
        private Timer _hoverTimer;
        /// <summary>
        /// Assigned only by DoPreview; StopPreview waits on it before unloading.
        /// </summary>
        private Task _openDocumentTask;

        /// <summary>
        /// Defaults to internalUse false and a white document background.
        /// </summary>
        public PreviewControl()
        {
            Initialize(false, Brushes.White);
        }

        /// <summary>
        /// Both constructors funnel into Initialize, so any setup added there applies to either
        /// one.
        /// </summary>
        public PreviewControl(bool internalUse, Brush documentBackgroundBrush)
        {
            Initialize(internalUse, documentBackgroundBrush);
        }

        /// <summary>
        /// Used for shelled cad standalone viewer config
        /// </summary>
        public bool ShowToolbar { get; set; }

        /// <summary>
        /// Total number of pages in the loaded document, 0 if none is loaded
        /// </summary>
        public int PageCount
        {
            // Both null-conditional steps fall back to 0, so this is safe to read before a view
            // model or document exists.
            get { return _previewHandlerViewModel?.PreviewDocumentContext?.PageCount ?? 0; }
        }

        /// <summary>
        /// Order matters here: the toolbar is built before InitializeComponent, while the password
        /// and error dialogs can only be hidden and themed after InitializeComponent has created
        /// them. SynchronizationContext.Current is read here, so it is the UI context only when the
        /// control is constructed on the UI thread.
        /// </summary>
        private void Initialize(bool internalUse, Brush documentBackgroundBrush)
        {
            ShowToolbar = true;

            // UserPaint with optimized double buffering and AllPaintingInWmPaint means OnPaint
            // draws the whole surface into a back buffer with no separate background erase.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Opaque, false);

            // Handlers are attached right after creation so every later change of the document
            // context or error message reaches this control.
            _previewHandlerViewModel = new PreviewHandlerViewModel(internalUse, documentBackgroundBrush);
            _previewHandlerViewModel.PropertyChanged += PreviewHandlerApplication_PropertyChanged;
            _previewHandlerViewModel.PreviewDocumentContextPropertyChanged += PreviewHandlerApplication_PreviewDocumentContextPropertyChanged;

            _toolBarContainer = new ToolBarContainer(TOOLBAR_HEIGHT, _previewHandlerViewModel.Theme);

            // Left group holds the page view mode buttons, the center group the page navigation
            // around the page label, and the right group the rotation buttons; each button gets
            // this control, the theme and the view model.
            _toolBarContainer.AddLeft(new ToolBarButtonFitPageMode(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));
            _toolBarContainer.AddLeft(new ToolBarButtonScrollPageMode(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));

            _toolBarContainer.AddCenter(new ToolBarButtonFirstPage(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));
            _toolBarContainer.AddCenter(new ToolBarButtonPreviousPage(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));

            // Kept in a field because ProgressNotificationService_PropertyChanged writes progress
            // into it.
            _toolBarTextBoxPageLabel = new ToolBarTextBoxPageLabel(this, TOOLBAR_HEIGHT, 400, _previewHandlerViewModel.Theme, _previewHandlerViewModel);
            _toolBarContainer.AddCenter(_toolBarTextBoxPageLabel);

            _toolBarContainer.AddCenter(new ToolBarButtonNextPage(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));
            _toolBarContainer.AddCenter(new ToolBarButtonLastPage(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));

            _toolBarContainer.AddRight(new ToolBarButtonRotatePageCCW(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));
            _toolBarContainer.AddRight(new ToolBarButtonRotatePageCW(this, _previewHandlerViewModel.Theme, _previewHandlerViewModel));

            InitializeComponent();

            _pdfPackageMessageDialog = new PDFPackageMessageDialog();

            // Both dialogs start hidden; CheckPasswordRequired and CheckErrorMessage are the only
            // places that show or hide them.
            promptForPasswordControl1.Visible = false;
            promptForPasswordControl1.Colorize(_previewHandlerViewModel.Theme);

            displayErrorMessageDialog1.Visible = false;
            displayErrorMessageDialog1.Colorize(_previewHandlerViewModel.Theme);

            BackColor = _previewHandlerViewModel.Theme.MainViewColor;
            _renderingService = new PreviewRenderingService(SynchronizationContext.Current);
            _progressNotificationService = new ProgressNotificationService(_previewHandlerViewModel);
            _progressNotificationService.PropertyChanged += ProgressNotificationService_PropertyChanged;

            // 500 ms is how long the pointer must stay on a toolbar button before its tooltip
            // appears.
            _hoverTimer = new Timer();
            _hoverTimer.Interval = 500;
            _hoverTimer.Tick += HoverTimer_Tick;
        }

        /// <summary>
        /// These events are raised from the property-change handlers after marshalling, and from
        /// OnResize, so subscribers are called on the UI thread.
        /// </summary>
        public event EventHandler ViewSizeChanged;
        public event EventHandler ScaleChanged;
        public event EventHandler ScrollOffsetChanged;
        public event EventHandler ActivePageChanged;

        public int ActivePage
        {
            // Unlike PageCount there is no null fallback; a document context must be loaded before
            // reading or writing this.
            get { return _previewHandlerViewModel.PreviewDocumentContext.ActivePage; }
            set { _previewHandlerViewModel.PreviewDocumentContext.ActivePage = value; }
        }

        /// <summary>
        /// Used for Mirilix Revu only
        /// </summary>
        public int ScrollHeight
        {
            // The value is 0 without a context; otherwise the cast truncates any fraction toward
            // zero.
            get { return (int)(_previewHandlerViewModel.PreviewDocumentContext?.DocumentScrollHeight ?? 0); }
        }

        /// <summary>
        /// Used for Mirilix Revu only
        /// </summary>
        public int ScrollLargeChange
        {
            get { return (int)(_previewHandlerViewModel.PreviewDocumentContext?.ViewportHeight ?? 0); }
        }

        /// <summary>
        /// Used for Mirilix Revu only
        /// </summary>
        public int ScrollPosition
        {
            get { return (int)(_previewHandlerViewModel.PreviewDocumentContext?.DocumentScrollPosition ?? 0); }
            // The setter, unlike the getter, needs a non-null document context.
            set { _previewHandlerViewModel.PreviewDocumentContext.DocumentScrollPosition = value; }
        }

        #region Property Change Handlers

        private void PreviewHandlerApplication_PreviewDocumentContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Context changes may be raised off the UI thread, e.g. while DoPreview loads on a
            // pool thread; BeginInvoke reposts this same handler with the same arguments, so the
            // else branch always runs on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new System.ComponentModel.PropertyChangedEventHandler(PreviewHandlerApplication_PreviewDocumentContextPropertyChanged), new object[] { sender, e });
            }
            else
            {
                switch (e.PropertyName)
                {
                    case nameof(PreviewDocumentContext.Scale):
                        ScaleChanged?.Invoke(this, new EventArgs());
                        break;

                    case nameof(PreviewDocumentContext.ScrollOffset):
                        ScrollOffsetChanged?.Invoke(this, new EventArgs());
                        break;

                    case nameof(PreviewDocumentContext.ActivePage):
                        ActivePageChanged?.Invoke(this, new EventArgs());
                        break;

                    case nameof(PreviewDocumentContext.PasswordRequired):
                        CheckPasswordRequired();
                        break;

                    case nameof(PreviewDocumentContext.ViewRotation):
                        // Cached images were rendered at the old rotation, so they are dropped;
                        // the Invalidate below makes the next paint request new renders.
                        _renderingService.ClearCache();
                        break;
                }
                // Runs after every context property change, including names not listed in the
                // switch.
                Invalidate();
            }
        }

        private void PreviewHandlerApplication_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same marshalling pattern as the context handler: the body only ever runs on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new System.ComponentModel.PropertyChangedEventHandler(PreviewHandlerApplication_PropertyChanged), new object[] { sender, e });
            }
            else
            {
                switch (e.PropertyName)
                {
                    case nameof(PreviewHandlerViewModel.PreviewDocumentContext):
                        // A replaced or removed context may change whether a password is needed,
                        // so the prompt is re-evaluated first.
                        CheckPasswordRequired();

                        // With no document the cached page images are discarded; with a new one
                        // the context is told the current control size so its viewport is right
                        // before the first paint.
                        if (_previewHandlerViewModel.PreviewDocumentContext == null)
                            _renderingService.ClearCache();
                        else
                            _previewHandlerViewModel.PreviewDocumentContext?.UpdateViewPortSize(Size.ToBB());
                            // This break closes the case after either branch of the if/else.
                            break;
                    case nameof(PreviewHandlerViewModel.ErrorMessage):
                        CheckErrorMessage();
                        break;
                }
                Invalidate();
            }
        }

        private void ProgressNotificationService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Progress is forwarded to the page label; every other property is ignored.
            switch (e.PropertyName)
            {
                case nameof(ProgressNotificationService.Progress):
                    _toolBarTextBoxPageLabel.Progress = _progressNotificationService.Progress;
                    break;
            }
        }



        #endregion


        #region Preview Control Interface

        private void CheckPasswordRequired()
        {
            // The comparison with true makes a null context count as no password needed, which
            // hides the prompt.
            if (_previewHandlerViewModel.PreviewDocumentContext?.PasswordRequired == true)
            {
                promptForPasswordControl1.ShowPromptForPassword(_previewHandlerViewModel.PreviewDocumentContext);
                // Positioning comes after showing because PositionPrompts does nothing while the
                // prompt is hidden.
                PositionPrompts();
            }
            else
            {
                promptForPasswordControl1.HidePromptForPassword();
            }
        }

        private void CheckErrorMessage()
        {
            // A null or empty message hides the dialog; any other text shows it.
            if (!string.IsNullOrEmpty(_previewHandlerViewModel.ErrorMessage))
            {
                displayErrorMessageDialog1.ShowErrorMessage(_previewHandlerViewModel.ErrorMessage);
                PositionPrompts();
            }
            else
            {
                displayErrorMessageDialog1.HideErrorMessage();
            }
        }

        private void PositionPrompts()
        {
            // Centers whichever prompt is visible, with the password prompt taking priority, so
            // only one is positioned per call; a zero-sized control is skipped. Example: Width
            // 1000, Height 800, prompt 600x240 gives x = 200, y = 280, then width becomes min(980,
            // 810) = 810. With Width 500, x = max(-50, 10) = 10 and width = 480. The width changes
            // after x is computed from the old width.
            if (promptForPasswordControl1.Visible && !this.Size.IsEmpty)
            {
                try
                {
                    // Suspend and resume batch the move and resize into one layout pass; finally
                    // makes sure layout resumes even if a setter throws.
                    SuspendLayout();
                    int x = Math.Max((Width - promptForPasswordControl1.Width) / 2, 10);
                    int y = Math.Max((Height - promptForPasswordControl1.Height) / 2, 10);
                    promptForPasswordControl1.Location = new Point(x, y);
                    promptForPasswordControl1.Width = Math.Min(Width - 20, 810);
                }
                finally
                {
                    ResumeLayout();
                }
            }
            else if (displayErrorMessageDialog1.Visible && !this.Size.IsEmpty)
            {
                try
                {
                    SuspendLayout();
                    int x = Math.Max((Width - displayErrorMessageDialog1.Width) / 2, 10);
                    int y = Math.Max((Height - displayErrorMessageDialog1.Height) / 2, 10);
                    displayErrorMessageDialog1.Location = new Point(x, y);
                    displayErrorMessageDialog1.Width = Math.Min(Width - 20, 810);
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Loads synchronously on the calling thread and sets the cache limit only after
        /// ProcessLoad returns.
        /// </summary>
        public void LoadPreview(string pFileName, int pagesCacheLimit=0)
        {
            // UIScale is refreshed before loading so the new document uses the current DPI.
            LoadDPI();
            _previewHandlerViewModel.ProcessLoad(pFileName);
            _renderingService.PagesCacheLimit = pagesCacheLimit;
        }

        /// <summary>
        /// Runs ProcessLoad on a thread-pool task and returns immediately; results reach the UI
        /// through the marshalled property-change handlers, and the task is kept so StopPreview can
        /// wait for it.
        /// </summary>
        public void DoPreview(string pFileName)
        {
            LoadDPI();

            _openDocumentTask = Task.Run(() =>
            {
                _previewHandlerViewModel.ProcessLoad(pFileName);
            });
        }

        public void StopPreview()
        {
            // +REV-27057 - Handle StopPreview being called while DoPreview is being executed. There seems to
            // be a race condition where StopPreview is reached before _previewHandlerViewModel.ProcessLoad returns.
            // Wait for the task to finish in StopPreview.
            _openDocumentTask?.Wait();
            // After any pending load has finished, the document is unloaded and cached page images
            // are dropped.
            _previewHandlerViewModel.ProcessUnload();
            _renderingService.ClearCache();
        }

        #endregion

        #region Custom Windows Messages

        /// <summary>
        /// Calculate and store the UIScale factor based on the current window DPI settings
        /// </summary>
        private void LoadDPI()
        {
            // UIScale is DpiX divided by 96, so 144 DPI gives 1.5. If creating the Graphics
            // throws, UIScale keeps whatever value it already had.
            try
            {
                using (var g = CreateGraphics())
                    _previewHandlerViewModel.UIScale = g.DpiX / 96;
            }
            catch (Exception)
            {
                //do nothing, use 100% scale instead
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // BuildNamedPipe receives this control and runs before the DPI is read.
            _previewHandlerViewModel.BuildNamedPipe(this);

            // Read here because a window handle exists once the control loads.
            LoadDPI();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Prompts are recentered first, then the document context gets the new viewport size,
            // and the toolbar is laid out at the current UIScale only when it is shown.
            PositionPrompts();

            _previewHandlerViewModel.PreviewDocumentContext?.UpdateViewPortSize(Size.ToBB());

            if (ShowToolbar)
                _toolBarContainer.UpdateLayout(Size, _previewHandlerViewModel.UIScale);

            Invalidate();

            // The original resize EventArgs is passed on to subscribers.
            ViewSizeChanged?.Invoke(this, e);
        }

        #endregion


        #region Mouse Interaction

        protected override void OnPaint(PaintEventArgs e)
        {
            // There are three cases: a PDF package draws a message above the toolbar, a normal
            // document requests renders and then draws its visible pages, and no document draws a
            // centered loading string. The toolbar is drawn last, over the pages. Any exception is
            // caught, so a failing paint does not escape OnPaint.
            try
            {
                base.OnPaint(e);

                var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

                if (documentContext != null)
                {
                    if (documentContext.IsPDFPackage)
                    {
                        // The message area spans the full width and stops at the toolbar's top
                        // edge.
                        Rectangle bounds = new Rectangle(0, 0, Width, _toolBarContainer.Bounds.Top);
                        // The font is created on every paint and disposed right after drawing.
                        using (var packageFont = new Font(Font.FontFamily, 10))
                            _pdfPackageMessageDialog.Draw(e.Graphics, bounds, packageFont, _previewHandlerViewModel.Theme, documentContext);
                    }
                    else
                    {
                        // The viewport covers the whole control, including the strip under the
                        // toolbar.
                        BBRectangleF viewPort = new BBRectangleF(0, 0, Width, Height);

                        if (documentContext.PageContextsVisible.Count > 0)
                        {
                            // All requests for the visible pages are collected and handed to the
                            // service in one ProcessRequests call, with RenderingResponce as the
                            // callback.
                            List<PreviewRenderResult> requests = new List<PreviewRenderResult>();
                            foreach (var pageContext in documentContext.PageContextsVisible)
                            {
                                //check/issue (possibly async) render
                                requests.Add(_renderingService.BuildRequest(pageContext, pageContext.GetRenderBox(viewPort), documentContext.Scale, documentContext.ViewRotation, DEFAULT_DPI_SCALE));
                            }

                            _renderingService.ProcessRequests(RenderingResponce, requests);
                        }

                        // Pages are drawn right away with whatever render each one already holds;
                        // a later response invalidates again to show newer images.
                        foreach (var pageContext in documentContext.PageContextsVisible)
                        {
                            //paint page image
                            pageContext.DrawPage(e, viewPort);
                        }
                    }
                }
                else
                {
                    Rectangle bounds = new Rectangle(0, 0, Width, _toolBarContainer.Bounds.Top);
                    using (var loadingFont = new Font(Font.FontFamily, 12))
                        GDIUtils.DrawStringCentered(e.Graphics, loadingFont, _previewHandlerViewModel.Theme.FontColor, bounds, CoreLoc.Translated.StrLoading);
                }

                if (ShowToolbar)
                    _toolBarContainer.Draw(e.Graphics);
            }
            catch (Exception)
            {
                //exception during paint
            }
        }

        private void RenderingResponce(PreviewRenderResult pRenderResult)
        {
            // Ignored when no document is loaded or the result is null.
            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            if (documentContext != null && pRenderResult != null)
            {
                var pageContext = pRenderResult.PageContext;

                // A result for a page still visible is adapted to the current scale and rotation
                // and applied, repainting only when the page reports a change; a result for a page
                // no longer visible just triggers a repaint.
                if (documentContext.PageContextsVisible.Contains(pageContext))
                {
                    //make certain that the render result matches the scale that we need with out doing anything expensive
                    pRenderResult = pRenderResult.MatchScales(documentContext.Scale, documentContext.ViewRotation, DEFAULT_DPI_SCALE);

                    //update the page, return true if a repaint is required
                    if (pageContext.UpdateRenderResponce(pRenderResult))
                        Invalidate();
                }
                else
                {
                    //on its way off screen
                    Invalidate();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The stored position is also used by the hover check, by Zoom to centre on the
            // cursor, and by OnDoubleClick, whose EventArgs carry no location.
            _currentMousePosition = e.Location.ToBB();

            CheckHover();

            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            // While dragging, the new offset is the offset at mouse-down plus the distance moved.
            // Example: down at (100,100) with origin (0,0), pointer now at (130,90), gives Offset
            // (30,-10). In ScrollPage mode only the Y difference is applied, to ScrollOffset.
            if (documentContext != null && _startMouseDrag)
            {
                switch (documentContext.PageViewMode)
                {
                    case PageViewModeEnum.FitPage:
                    case PageViewModeEnum.ScalePage:
                        //panning across an entire page
                        documentContext.Offset = new BBPointF(_offsetOrigin.X + e.Location.X - _startMouseDown.X, _offsetOrigin.Y + e.Location.Y - _startMouseDown.Y);
                        break;

                    case PageViewModeEnum.ScrollPage:
                        //panning vertically across the scroll
                        var offsetY = _offsetOrigin.Y + e.Location.Y - _startMouseDown.Y;
                        documentContext.ScrollOffset = offsetY;
                        break;
                }
            }

            // The toolbar receives every move, even during a page drag, so its hover state stays
            // current.
            if (ShowToolbar)
                _toolBarContainer.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            if (documentContext != null)
            {
                // Only a left press outside the toolbar, or anywhere while the toolbar is hidden,
                // selects the page under the cursor and starts a drag, recording the press point
                // and current offset as the drag origin.
                if (!ShowToolbar || !_toolBarContainer.Contains(e.Location))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        _startMouseDown = e.Location.ToBB();
                        documentContext.SelectPage(_startMouseDown);

                        _offsetOrigin = documentContext.Offset;
                        _startMouseDrag = true;
                        Cursor = Cursors.Hand;
                    }
                }
            }

            // The toolbar receives every press, including ones that also started a drag.
            if (ShowToolbar)
                _toolBarContainer.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Ends any drag and restores the cursor; the toolbar still receives the release.
            if (_startMouseDrag)
            {
                _startMouseDrag = false;
                Cursor = Cursors.Arrow;
            }

            if (ShowToolbar)
                _toolBarContainer.OnMouseUp(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // Acts only when the pointer is not on a toolbar button. FitPage or ScalePage switch
            // to FitPage, and ScrollPage sets ScrollOffset to 2.
            if (!ShowToolbar || _toolBarContainer.Find(_currentMousePosition.ToGDI()) == null)
            {
                var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

                if (documentContext == null)
                    return;

                switch (documentContext.PageViewMode)
                {
                    case PageViewModeEnum.FitPage:
                    case PageViewModeEnum.ScalePage:
                        //fit page
                        documentContext.PageViewMode = PageViewModeEnum.FitPage;
                        Invalidate();
                        break;

                    case PageViewModeEnum.ScrollPage:
                        //top of document
                        documentContext.ScrollOffset = 2; 
                        Invalidate();
                        break;

                    default:
                        //do nothing
                        break;
                }
            }
        }

        #endregion


        #region ToolTip Hover

        /// <summary>
        /// Checks for mouse move far enough to hit the hover timer, and then find the button under the cursor
        /// </summary>
        private void CheckHover()
        {
            // The toolbar is only searched once the pointer is more than 10 px from where the
            // hover timer last started, so small jitter does not restart the tooltip delay. When
            // the button under the pointer changes, the timer restarts from the current point, and
            // leaving all buttons hides any visible tooltip.
            if (BBPointF.Distance(_currentMousePosition, _hoverStartPosition) > 10)
            {
                //check for toolbar button under the mouse
                var toolBarButtonBase = ShowToolbar ? _toolBarContainer.Find(_currentMousePosition.ToGDI()) : null;

                if (_hoverToolBarButton != toolBarButtonBase)
                {
                    _hoverToolBarButton = toolBarButtonBase;

                    //clear the tool tip if moving off the button
                    if (_hoverToolBarButton == null)
                        toolTipProvider.Hide(this);

                    _hoverTimer.Stop();
                    _hoverStartPosition = _currentMousePosition;
                    _hoverTimer.Start();
                }
            }
        }

        /// <summary>
        /// Called after a duration of time paused on the hover button
        /// </summary>
        private void HoverTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot per hover.
            _hoverTimer.Stop();

            // A tooltip is shown only when the hovered button exists and has non-null text;
            // otherwise any visible tooltip is hidden.
            string toolTipText = _hoverToolBarButton?.ToolTip;

            if (toolTipText != null)
            {
                //create/show a new tooltip
                toolTipProvider.Show(toolTipText, this, _hoverToolBarButton.ToolTipLocation);
            }
            else
            {
                toolTipProvider.Hide(this);
            }
        }
        #endregion


        #region Scroll Wheel Test

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            //handle mouse cursor location
            _currentMousePosition = e.Location.ToBB();
            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            // Only the sign of Delta is used, so each wheel event is one step whatever its
            // magnitude.
            Zoom(e.Delta > 0 ? ZOOM_IN : ZOOM_OUT);
        }

        #endregion


        #region Keyboard Interaction

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

                // Keys act only with a loaded document; unlisted keys reach the base handler only
                // in that case too.
                if (documentContext != null)
            {
                switch (e.KeyCode)
                {
                    // Page keys change ActivePage by one; Home sets page 1 and End sets PageCount.
                    // Arrows pan 25 px.
                    case Keys.PageDown: documentContext.ActivePage += 1; break;
                    case Keys.PageUp: documentContext.ActivePage -= 1; break;
                    case Keys.Home: documentContext.ActivePage = 1; break;
                    case Keys.End: documentContext.ActivePage = documentContext.PageCount; break;
                    case Keys.Right: Pan(new BBPointF(PAN_STEP_SMALL, 0)); break;
                    case Keys.Left: Pan(new BBPointF(-PAN_STEP_SMALL, 0)); break;
                    case Keys.Up: Pan(new BBPointF(0, -PAN_STEP_SMALL)); break;
                    case Keys.Down: Pan(new BBPointF(0, PAN_STEP_SMALL)); break;
                    case Keys.OemMinus:
                    case Keys.Subtract:
                        // In ScrollPage mode minus and plus scroll by the small step instead of
                        // zooming.
                        if (documentContext.PageViewMode == PageViewModeEnum.ScrollPage)
                            Pan(new BBPointF(0, PAN_STEP_SMALL));
                        else
                            Zoom(ZOOM_OUT);
                        break;
                    case Keys.Oemplus:
                    case Keys.Add:
                        if (documentContext.PageViewMode == PageViewModeEnum.ScrollPage)
                            Pan(new BBPointF(0, -PAN_STEP_SMALL));
                        else
                            Zoom(ZOOM_IN);
                        break;
                    default:
                        base.OnKeyDown(e);
                        break;
                }
            }
        }

        private void Zoom(float deltaScale)
        {
            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            if (documentContext != null)
            {
                switch (documentContext.PageViewMode)
                {
                    case PageViewModeEnum.FitPage:
                    case PageViewModeEnum.ScalePage:
                        //zoom toward the mouse (with offset)
                        float newScale;
                        // Zooms toward the pointer so the point under it stays fixed. point is the
                        // cursor relative to the first visible page's scaled box, and center adds
                        // the current offset. Example: scale 1.0, offset (0,0), point (100,50)
                        // gives center (100,50); after ×1.1 the ratio is 1.1 and Offset becomes
                        // (100−110, 50−55) = (−10,−5). The ratio is taken from the Scale read back
                        // after setting, so any adjustment made by the setter is honoured. At
                        // least one visible page is needed.
                        float scale = documentContext.Scale;
                        var origin = documentContext.Offset;
                        BBPointF point = (BBPointF)_currentMousePosition - documentContext.PageContextsVisible[0].ScaledBBox.Location;
                        BBPointF center = (point + origin);
                        documentContext.Scale *= deltaScale;
                        newScale = documentContext.Scale / scale;
                        documentContext.Offset = new BBPointF(center.X - point.X * newScale, center.Y - point.Y * newScale);
                        break;

                    case PageViewModeEnum.ScrollPage:
                        // ZOOM_IN adds 50 to ScrollOffset and ZOOM_OUT subtracts 50.
                        documentContext.ScrollOffset += deltaScale > 1 ? PAN_STEP_BIG : -PAN_STEP_BIG;
                        break;
                }
            }
        }

        private void Pan(BBPointF delta)
        {
            // There is no null check here; the only caller, OnKeyDown, already requires a document
            // context.
            var documentContext = _previewHandlerViewModel.PreviewDocumentContext;

            switch (documentContext.PageViewMode)
            {
                case PageViewModeEnum.FitPage:
                case PageViewModeEnum.ScalePage:
                    //panning across an entire page
                    documentContext.Offset += delta;
                    break;

                case PageViewModeEnum.ScrollPage:
                    documentContext.ScrollOffset += delta.Y;
                    break;
            }
        }

        #endregion
    }
}
