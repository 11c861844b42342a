/*
 * Draws the current document context's flags as a vertical stack of colored rounded tabs beside a
 * left splitter strip and under an optional toolbar, and turns mouse, key and drag input into
 * selection, flag actions, reordering, scrolling and resizing. OnDocumentContext swaps in a
 * context's flag list and clears the selection. Painting, hit-testing and drop placement all walk
 * the flags from FlaggableRect's top shifted by scrollOffset, advancing flagH plus a 5-pixel gap
 * per flag. When the flags overflow, up and down buttons appear, and one timer repeats scrolling
 * while the pointer stays on a button. flagH is measured in the Load handler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Tabs;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Flags;
using DradeZa.JavaScript;
using DradeZa.Outlines;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// All painting is custom: the control is Opaque and DoubleBuffered, and panelToolbar is its
    /// only child control.
    /// </summary>
    public class FlagsView : UserControl
    {
        #region Event Handlers ---------------------------------------------------------------

        /// <summary>
        /// Raised right after this control sets its own Cursor: on splitter hover, on mouse
        /// release, or when a toolbar item is hovered.
        /// </summary>
        public event Handler OnFlagsCursorChanged;
        /// <summary>
        /// Raised by OnDocumentContext with the context being replaced, before docContext, flags
        /// and activeFlag change; OnContextUpdate follows with the new context.
        /// </summary>
        public event HandlerDocumentContext OnBeforeContextUpdate;
        public event HandlerDocumentContext OnContextUpdate;
        /// <summary>
        /// Raised on any single press outside the scroll buttons and the splitter strip, just
        /// before activeFlag is replaced. OnActiveFlagChange follows even when the same flag, or no
        /// flag, was hit.
        /// </summary>
        public event Handler OnBeforeActiveFlagChange;
        public event Handler OnActiveFlagChange;
        /// <summary>
        /// Carries the flag and the pointer position in this control's client coordinates.
        /// </summary>
        public delegate void HandlerFlagPoint(BSIFlagItem pFlag, Point pLocation);
        public event HandlerFlagPoint OnFlagDoubleClick;
        public event HandlerFlagPoint OnFlagRightClick;
        /// <summary>
        /// Raised on any press on a visible scroll button, even when that direction cannot scroll
        /// further.
        /// </summary>
        public event Handler OnBeforeScroll;
        /// <summary>
        /// Raised instead of passing the Delete key to the input manager; OnKeyUp also withholds
        /// Delete.
        /// </summary>
        public event Handler OnDeleteKey;

        /// <summary>
        /// Up and Down name the two scroll buttons; None means no button is pressed or hovered.
        /// </summary>
        private enum ScrollDirectionEnum
        {
            Up,
            Down,
            None,
        }

        #endregion

        #region Fields -----------------------------------------------------------------------

        /// <summary>
        /// Height of each scroll arrow button; FlaggableRect loses twice this height when the flags
        /// overflow.
        /// </summary>
        private const int                       SLIDER_OVERFLOW_BUTTON_HEIGHT       = 16;
        /// <summary>
        /// Margin between the flag area and the toolbar or bottom button, applied at both ends of
        /// FlaggableRect.
        /// </summary>
        private const int                       SLIDER_OVERFLOW_BUTTON_TOP_MARGIN   = 5;
        /// <summary>
        /// Milliseconds between a left release on the active flag and the call to DoAction.
        /// </summary>
        private const int                       SLIDER_DETACH_BUTTON_SHOW_DELAY     = 10;
        /// <summary>
        /// Wait before the first repeat scroll after an arrow button is pressed; later repeats use
        /// SLIDER_ARROW_BUTTON_DOWN_DELAY.
        /// </summary>
        private const int                       SLIDER_ARROW_BUTTON_HOVER_DELAY     = 500;
        private const int                       SLIDER_ARROW_BUTTON_DOWN_DELAY      = 50;

        private DocumentView                    docView;                // DocumentView we are currently holding.
        private DocumentContext                 docContext;             // Current DocumentContext.
        private BSIFlags                        flags;                  // Flags for current DocumentContext.
        private BSIFlagItem                     activeFlag;             // Selected flag.
        private ColorUtil.MirilixToolStrip     toolStrip;              // Top tool strip.

        bool                                    editable;               // In edit mode?
        bool                                    editingFlag;            // While true docContext updates are ignored.

        /// <summary>
        /// Height of one flag tab in pixels, measured from the font in FlagsView_Load; zero before
        /// that.
        /// </summary>
        private int                             flagH;
        /// <summary>
        /// Splitter strip along the left edge, SLIDER_WIDTH wide and full height; UpdateSplitRect
        /// rebuilds it on paint, on load and during a drag.
        /// </summary>
        private RectangleF                      splitRect;

        // Splitter to resize FlagsView
        private Boolean                         MouseDownOnSplitRect    = false;
        /// <summary>
        /// Set once a splitter drag has changed Width by more than SLIDER_MOVE_THRESHOLD; OnMouseUp
        /// uses it to tell a real drag from a plain press.
        /// </summary>
        private Boolean                         IsSplitterDragging      = false;
        /// <summary>
        /// sizeOrigin, mouseOrigin and maxSize are captured on a single press on the splitter
        /// strip, then read while dragging and on release.
        /// </summary>
        private Int32                           sizeOrigin              = 0;
        private Int32                           mouseOrigin             = 0;
        private Int32                           maxSize                 = 0;

        // Scrollbar
        private bool                            isMouseDownOnFlag       = false;
        /// <summary>
        /// Press position used for the 8-pixel drag threshold in OnMouseMove; it is only meaningful
        /// while isMouseDownOnFlag is true.
        /// </summary>
        private Point                           flagMouseDownLoc;
        /// <summary>
        /// Vertical shift of the flag stack, zero or negative: the first flag is drawn at
        /// FlaggableRect.Y + scrollOffset. ScrollDown, JumpToEnd, OnResize and OnViewRefresh clamp
        /// it against FlaggableRect.Height - FlagHeights, and ScrollUp and OnResize against 0.
        /// </summary>
        private int                             scrollOffset;
        private Timer                           arrowTimer;             // Causes scrolling when you click on the arrow button.

        /// <summary>
        /// The button that was pressed (or, during a drag, hovered) and that arrowTimer repeats;
        /// None makes the timer stop at its next tick.
        /// </summary>
        private ScrollDirectionEnum             scrollDirection;
        /// <summary>
        /// The button under the pointer that can still scroll. It is drawn highlighted, and
        /// arrowTimer only scrolls while it matches scrollDirection.
        /// </summary>
        private ScrollDirectionEnum             scrollHighlight;

        private Timer                           detachButtonDelayTimer; // Delays the flag action after a click.

        /// <summary>
        /// Icon drawn at the right end of flags that are tied to a markup; it is loaded on first
        /// use and shared by all instances.
        /// </summary>
        private static Lazy<Image>              flagHyperlinkIcon       = new Lazy<Image>(() => Mirilix.Properties.Resources.hyperlink_16x16);

        private System.ComponentModel.IContainer components = null;
        private Panel                           panelToolbar;

        #endregion

        #region Flag Drag Drop ---------------------------------------------------------------

        /// <summary>
        /// Payload handed to DoDragDrop. The drag handlers recognise a flag drag when the data
        /// object's single format resolves to this type.
        /// </summary>
        private class FlagDragItem
        {
            private BSIFlagItem flag;

            public FlagDragItem(BSIFlagItem pFlag)
            {
                flag = pFlag;
            }

            public BSIFlagItem Flag
            {
                get
                {
                    return flag;
                }
            }
        }

        #endregion

        #region Constructor / Intialization --------------------------------------------------

        public FlagsView()
        {
            InitializeComponent();

            // Together with the empty ScaleControl override, this turns off the font scaling that
            // InitializeComponent sets up with AutoScaleMode.Font.
            this.AutoScaleMode = AutoScaleMode.None;
            editable = false;

            // skip background erasing, OnPaint clears the whole control itself
            SetStyle(ControlStyles.Opaque, true);

            // Starts with the 500 ms first-repeat wait; OnMouseDown, arrowTimer_Tick and the drag
            // handler set the interval again before each use.
            arrowTimer = new Timer();
            arrowTimer.Interval = 500;
            arrowTimer.Tick += arrowTimer_Tick;
            scrollOffset = 0;

            scrollDirection = ScrollDirectionEnum.None;
            scrollHighlight = ScrollDirectionEnum.None;

            detachButtonDelayTimer = new Timer();
            detachButtonDelayTimer.Interval = SLIDER_DETACH_BUTTON_SHOW_DELAY;
            detachButtonDelayTimer.Tick += detachButtonDelayTimer_Tick;
        }

        /// <summary>
        /// Left empty so that scaling requests leave this control's bounds unchanged.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }

        #endregion

        #region Properties and Accessor ------------------------------------------------------

        #region Public Accessors -------------------------------------------------------------

        // Document View we are pointing to.
        public DocumentView DocumentView
        {
            get
            {
                return docView;
            }
        }

        // Currently selected flag.
        public BSIFlagItem ActiveFlag
        {
            get
            {
                return activeFlag;
            }
        }

        // Current flags doc.
        public BSIFlags Flags
        {
            get
            {
                return flags;
            }
        }

        // Current document context.
        public DocumentContext DocumentContext
        {
            get
            {
                return docContext;
            }
        }

        // Are these flags user editable/orderable?
        public bool Editable
        {
            get
            {
                return editable;
            }
            set
            {
                editable = value;
            }
        }

        // While true, this window docContext update is disabled.
        public bool EditingFlag
        {
            get
            {
                return editingFlag;
            }
            set
            {
                editingFlag = value;
            }
        }

        // The height of tab flags
        public int FlagHeight
        {
            get
            {
                return flagH;
            }
        }

        public ColorUtil.MirilixToolStrip ToolStrip
        {
            get
            {
                return toolStrip;
            }
        }

        /// <summary>
        /// True only when a flag is selected, that flag is tied to a markup, and the markup is
        /// locked.
        /// </summary>
        public bool IsActiveLocked
        {
            get
            {
                return activeFlag != null &&
                    activeFlag.Markup != null &&
                    activeFlag.Markup.Locked;
            }
        }

        /// <summary>
        /// Hosts the strip inside panelToolbar and hooks each current item's MouseMove, so hovering
        /// the toolbar resets a splitter cursor; items added to the strip later get no handler. If
        /// this is called after Load, the panel stays hidden and zero-sized as FlagsView_Load left
        /// it.
        /// </summary>
        public void SetToolStrip(ColorUtil.MirilixToolStrip pToolStrip)
        {
            toolStrip = pToolStrip;
            if (toolStrip != null)
            {
                this.panelToolbar.Controls.Add(toolStrip);

                foreach (ToolStripItem item in toolStrip.Items)
                {
                    item.MouseMove += OnMouseMoveColourAdj;
                }
            }
        }

        #endregion

        #region Public Functions -------------------------------------------------------------

        /// <summary>
        /// Creates the catalog's flag list only in edit mode, with a context present and no list
        /// yet; otherwise it does nothing.
        /// </summary>
        public void CreateFlags()
        {
            if (editable && docContext != null)
            {
                if (flags == null)
                {
                    flags = docContext.Document.DocCatalog.CreateFlags();
                }
            }
        }

        /// <summary>
        /// Shows the flags of another document context (none for null), or reads the flags of the
        /// same one again.
        /// </summary>
        public void UpdateContext(DocumentContext pDocContext)
        {
            OnDocumentContext(pDocContext);
        }

        #endregion

        #region Internal BS Functions --------------------------------------------------------

        /// <summary>
        /// Points the control at a view and subscribes to the core's page-switch, view-refresh and
        /// save events. Unhooking first stops repeated calls from subscribing twice, because
        /// removing a new delegate for the same instance and method removes the existing
        /// subscription.
        /// </summary>
        internal void SetDocumentView(DocumentView pView)
        {
            docView = pView;

            UnhookCoreEvents();
            Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(OnDocumentContextPageSwitch);
            Redline.Core.OnViewRefresh += new HandlerDocumentView(OnViewRefresh);
            Redline.Core.Documents.OnDocSaved += new HandlerDocument(OnDocSaved);
        }

        /// <summary>
        /// Called from SetDocumentView and Dispose; removing handlers that are not subscribed has
        /// no effect.
        /// </summary>
        private void UnhookCoreEvents()
        {
            Redline.Core.OnDocumentContextPageSwitch -= new HandlerDocumentContext(OnDocumentContextPageSwitch);
            Redline.Core.OnViewRefresh -= new HandlerDocumentView(OnViewRefresh);
            Redline.Core.Documents.OnDocSaved -= new HandlerDocument(OnDocSaved);
        }

        /// <summary>
        /// One-shot: it stops itself before calling DoAction, so the action runs once per left
        /// release, from a later message after OnMouseUp has returned.
        /// </summary>
        void detachButtonDelayTimer_Tick(object sender, EventArgs e)
        {
            detachButtonDelayTimer.Stop();
            DoAction();
        }

        /// <summary>
        /// Skipped entirely while EditingFlag is true, so the old flags and selection stay in
        /// place. Otherwise the before event sees the old context, the flag list is read again from
        /// the catalog (null without a context or catalog), activeFlag is cleared, and the after
        /// event sees the new context. scrollOffset is left unchanged.
        /// </summary>
        internal void OnDocumentContext(DocumentContext pDocContext)
        {
            if (editingFlag)
            {
                return;
            }

            if (OnBeforeContextUpdate != null)
            {
                OnBeforeContextUpdate(docContext);
            }

            docContext = pDocContext;

            if (docContext != null && docContext.Document.DocCatalog != null)
            {
                flags = docContext.Document.DocCatalog.Flags;
            }
            else
            {
                flags = null;
            }
                        
            activeFlag = null;

            if (OnContextUpdate != null)
            {
                OnContextUpdate(docContext);
            }
            
            if (Visible)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// A page switch only changes which flags count as on the active page, so a repaint is
        /// enough.
        /// </summary>
        private void OnDocumentContextPageSwitch(DocumentContext pDocContext)
        {
            if (Visible)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Reacts only for this control's own view. If the list shrank while scrolled, the offset
        /// is pulled back to end so no empty space shows below the last flag. For example, an area
        /// height of 133 and FlagHeights of 245 give end -112, so an offset of -150 becomes -112.
        /// </summary>
        void OnViewRefresh(DocumentView pDocView)
        {
            if (pDocView == docView && Visible)
            {
                if (FlagsOverflow)
                {
                    int end = FlaggableRect.Height - FlagHeights;
                    if (scrollOffset < end) scrollOffset = end;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Reading the same context again after a save picks up the catalog's current flag list and
        /// clears the selection.
        /// </summary>
        private void OnDocSaved(Document pDoc)
        {
            if (docContext != null && docContext.Document == pDoc)
            {
                OnDocumentContext(docContext);                    
            }
        }

        #endregion

        #region Internal Functions -----------------------------------------------------------

        /// <summary>
        /// Total stack height, with 5-pixel gaps between flags but not after the last one: 4 flags
        /// of height 20 give 80 + 15 = 95. It is 0 when there is no list or the list is empty.
        /// </summary>
        private int FlagHeights
        {
            get
            {
                if (flags != null && flags.Count > 0)
                {
                    return (flags.Count * flagH) + ((flags.Count - 1) * 5);
                }

                return 0;
            }
        }

        private void UpdateSplitRect()
        {
            splitRect = new RectangleF(0, 0, Constants.SLIDER_WIDTH, this.Height);
        }

        // returns the area the flags are drawn in
        private Rectangle FlaggableRect
        {
            get
            {
                // Example with overflow, Height 200 and a 25-pixel toolbar: Y = 25 + 16 + 5 = 46
                // and Height = 200 - 25 - 32 - 10 = 133. Without overflow the buttons take no
                // space, but both 5-pixel margins remain.
                int buttonHeights = 0;
                if (FlagsOverflow)
                {
                    buttonHeights = SLIDER_OVERFLOW_BUTTON_HEIGHT;
                }

                return new Rectangle
                {
                    X = Constants.SLIDER_WIDTH,
                    Y = panelToolbar.Height + buttonHeights + SLIDER_OVERFLOW_BUTTON_TOP_MARGIN,
                    Width = this.Width - Constants.SLIDER_WIDTH,
                    Height = this.Height - panelToolbar.Height - buttonHeights*2 - SLIDER_OVERFLOW_BUTTON_TOP_MARGIN*2
                };
            }
        }

        /// <summary>
        /// The up button spans the flag column just below the toolbar; it is painted and hit-tested
        /// only when FlagsOverflow is true.
        /// </summary>
        private Rectangle FlagScrollUpRect
        {
            get
            {
                return new Rectangle
                {
                    X = Constants.SLIDER_WIDTH,
                    Y = panelToolbar.Height,
                    Width = this.Width - Constants.SLIDER_WIDTH,
                    Height = SLIDER_OVERFLOW_BUTTON_HEIGHT
                };
            }
        }

        private Rectangle FlagScrollDownRect
        {
            get
            {
                // Up/down buttons are the same size, just put them at the top and bottom of the window instead of under the toolbar
                Rectangle r = FlagScrollUpRect;
                r.Y = this.Height - SLIDER_OVERFLOW_BUTTON_HEIGHT;

                return r;
            }
        }

        /// <summary>
        /// Walks the flags the same way painting does and returns one flag's rectangle in client
        /// coordinates, which may lie outside the visible area when scrolled. The width shrinks by
        /// 5 for flags on the active page and by 10 for the others. Returns Rectangle.Empty if the
        /// flag is not in the list or there is no list or context.
        /// </summary>
        public Rectangle FindFlagRect(BSIFlagItem pFlag)
        {
            if (flags != null && docContext != null)
            {
                Page page = docContext.ActivePage;

                Rectangle flagBounds = FlaggableRect;
                int tabY = flagBounds.Y + scrollOffset;
                foreach (BSIFlagItem f in flags)
                {
                    if (f == pFlag)
                    {
                        int pad = (f.TargetPage == page) ? 5 : 10;
                        return new Rectangle(flagBounds.X, tabY, flagBounds.Width - pad, flagH);
                    }
                    tabY += flagH + 5;
                }
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the first flag whose rectangle, computed as in FindFlagRect, contains the point.
        /// Returns null when nothing is hit or there is no list or context.
        /// </summary>
        private BSIFlagItem FindFlag(Point p)
        {
            if (flags != null && docContext != null)
            {
                // Find which flag we're on, by first checking the visible bounds, and then the rect for that flag.
                Page page = docContext.ActivePage;

                Rectangle flagBounds = FlaggableRect;
                int tabY = flagBounds.Y + scrollOffset;
                foreach (BSIFlagItem f in flags)
                {
                    int pad = (f.TargetPage == page) ? 5 : 10;
                    Rectangle fRect = new Rectangle(flagBounds.X, tabY, flagBounds.Width - pad, flagH);
                    if (fRect.Contains(p))
                    {
                        return f;
                    }
                    tabY += flagH + 5;
                }
            }

            return null;
        }

        /// <summary>
        /// Scrolls so the last flag's bottom meets the bottom of the flag area; for example, an
        /// area of 133 and FlagHeights of 245 give scrollOffset -112. Does nothing when all flags
        /// fit.
        /// </summary>
        public void JumpToEnd()
        {
            if (!FlagsOverflow)
            {
                return;
            }
            scrollOffset = FlaggableRect.Height - FlagHeights;
            this.Invalidate();
        }

        #endregion

        #endregion
        #region Overloaded Methods -----------------------------------------------------------

        #region Public Overloaded Methods --------------------------------------------------

        /// <summary>
        /// Wheel input goes to the shared input manager instead of scrolling the flags.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Redline.Core.InputManager.MouseWheel(this, e);
        }

        /// <summary>
        /// Delete is consumed here and raised as OnDeleteKey; every other key goes to the input
        /// manager.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                if (OnDeleteKey != null)
                {
                    OnDeleteKey();
                }
            }
            else
            {
                Redline.Core.InputManager.KeyDown(e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
            {
                Redline.Core.InputManager.KeyUp(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            Redline.Core.InputManager.KeyPress(e);
        }

        #endregion

        #region Internal Overloaded Methods ------------------------------------------------
        
        /// <summary>
        /// Lets another control forward its mouse events: the location is converted through screen
        /// coordinates into this control's client coordinates before the normal handler runs. The
        /// move and up variants below work the same way.
        /// </summary>
        public void ProcessMouseDown(Control pSender, MouseEventArgs e)
        {
            Point point = PointToClient(pSender.PointToScreen(e.Location));
            MouseEventArgs convertedEvent = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
            OnMouseDown(convertedEvent);
        }

        public void ProcessMouseMove(Control pSender, MouseEventArgs e)
        {
            Point point = PointToClient(pSender.PointToScreen(e.Location));
            MouseEventArgs convertedEvent = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
            OnMouseMove(convertedEvent);

        }

        public void ProcessMouseUp(Control pSender, MouseEventArgs e)
        {
            Point point = PointToClient(pSender.PointToScreen(e.Location));
            MouseEventArgs convertedEvent = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
            OnMouseUp(convertedEvent);

        }

        /// <summary>
        /// Attached to each toolbar item by SetToolStrip. While no splitter press is active, it
        /// restores the default cursor that a splitter hover may have set.
        /// </summary>
        private void OnMouseMoveColourAdj(object sender, MouseEventArgs e)
        {
            if (!MouseDownOnSplitRect)
            {
                this.Cursor = Cursors.Default;
                if (OnFlagsCursorChanged != null)
                {
                    OnFlagsCursorChanged();
                }
            }
        }

        /// <summary>
        /// Runs for every mouse button. Focus is taken so that the key overrides receive keys. A
        /// press falls into one of three areas: the scroll buttons when the flags overflow, the
        /// splitter strip when a view is attached, or the flag area.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!this.Focused)
            {
                this.Focus();
            }

            bool overflow = FlagsOverflow;

            scrollDirection = ScrollDirectionEnum.None;
            // On a scroll button, one step happens at once; recording the direction makes the code
            // below start arrowTimer for repeats.
            if (overflow && FlagScrollUpRect.Contains(e.Location))
            {
                if (OnBeforeScroll != null)
                {
                    OnBeforeScroll();
                }
                
                if (ScrolledUp)
                {
                    ScrollUp();
                    scrollDirection = ScrollDirectionEnum.Up;
                }
            }
            else if (overflow && FlagScrollDownRect.Contains(e.Location))
            {
                if (OnBeforeScroll != null)
                {
                    OnBeforeScroll();
                }
                
                if (ScrolledDown)
                {
                    ScrollDown();
                    scrollDirection = ScrollDirectionEnum.Down;
                }
            }
            else
            {
                // check if user is resizing flagsview (only beside a document view)...
                if (docView != null && (e.X >= splitRect.Left) && (e.X < splitRect.Right))
                {
                    MouseDownOnSplitRect = true;
                }
                else
                {
                    MouseDownOnSplitRect = false;
                }

                // The first press of a double-click has already gone through the single-click
                // branch, so a left double-click on a flag has already selected it and queued its
                // action once.
                if (e.Clicks == 2)
                {
                    // if we double clicked on the split area, collapse...
                    if (MouseDownOnSplitRect == true)
                    {
                        // A double-click on the strip collapses the panel and clears the splitter
                        // state.
                        docView.FlagsCollapsed = true;
                        MouseDownOnSplitRect = false;
                        IsSplitterDragging = false;
                    }
                    else // Normal double click event for flag
                    {
                        BSIFlagItem item = FindFlag(e.Location);
                        if (item != null && OnFlagDoubleClick != null)
                        {
                            OnFlagDoubleClick(item, e.Location);
                        }
                    }

                    MouseDownOnSplitRect = false;
                } 
                else 
                {
                    // set state for resizing flag panel...
                    if (MouseDownOnSplitRect == true)
                    {
                        // Captures the starting width, the press X inside the strip, and the
                        // widest allowed width, which leaves 72 pixels of the document view.
                        sizeOrigin = Width;
                        mouseOrigin = e.X;
                        maxSize = docView.Width - 72;
                    }
                    else
                    {
                        // otherwise we're starting a drag operation...
                        isMouseDownOnFlag = true;
                        flagMouseDownLoc = e.Location;

                        if (OnBeforeActiveFlagChange != null)
                        {
                            OnBeforeActiveFlagChange();
                        }

                        // A press on empty space leaves activeFlag null and so clears the
                        // selection; both events fire either way.
                        activeFlag = FindFlag(e.Location);

                        if (OnActiveFlagChange != null)
                        {
                            OnActiveFlagChange();
                        }

                        Invalidate();
                    }

                    IsSplitterDragging = false;
                }
            }

            // Only a press that actually scrolled starts repeats, the first one after the 500 ms
            // hover delay.
            if (scrollDirection != ScrollDirectionEnum.None)
            {
                arrowTimer.Interval = SLIDER_ARROW_BUTTON_HOVER_DELAY;
                arrowTimer.Start();
            }
        }

        /// <summary>
        /// While a flag is pressed, movement only checks the drag threshold. Otherwise it updates
        /// the scroll-button highlight, drives splitter resizing and sets the hover cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if ((isMouseDownOnFlag) && (activeFlag != null))
            {
                // Moving more than 8 pixels on either axis starts the drag. If the context, edit
                // mode or assembly permission is missing, the press stays armed and later moves
                // check again. Clearing isMouseDownOnFlag first means one press starts only one
                // drag; DoDragDrop blocks until the drop finishes.
                if ((Math.Abs(e.X - flagMouseDownLoc.X) > 8) || (Math.Abs(e.Y - flagMouseDownLoc.Y) > 8))
                {
                    // drag started, only process if we're editable and the document isn't locked...
                    if (docContext == null)                      return;
                    if (!editable)                               return;
                    if (!docContext.Document.DocSecurityFlags.CanAssembleDocument) return;

                    isMouseDownOnFlag = false;

                    this.DoDragDrop(new FlagDragItem(activeFlag), DragDropEffects.Move);
                    return;
                }
            }
            else
            {
                ScrollDirectionEnum direction;
                bool overflow = FlagsOverflow;
                if (overflow && FlagScrollUpRect.Contains(e.Location))
                {
                    if (ScrolledUp)
                    {
                        direction = ScrollDirectionEnum.Up;
                    }
                    else
                    {
                        direction = ScrollDirectionEnum.None;
                    }
                }
                else if (overflow && FlagScrollDownRect.Contains(e.Location))
                {
                    if (ScrolledDown)
                    {
                        direction = ScrollDirectionEnum.Down;
                    }
                    else
                    {
                        direction = ScrollDirectionEnum.None;
                    }
                }
                else
                {
                    direction = ScrollDirectionEnum.None;
                }

                // Repaints only when the highlighted button changes, not on every move.
                if (direction != scrollHighlight)
                {
                    scrollHighlight = direction;
                    Invalidate();
                }

                // Splitter drag. The strip is at the left edge, so moving left (negative e.X)
                // widens the control: width 150, a press at X 3 and the pointer at X -20 give 150
                // + 20 + 3 = 173. The pointer's distance to the right edge is tested against
                // SLIDER_WIDTH and maxSize, and width changes of SLIDER_MOVE_THRESHOLD or less are
                // ignored.
                if (MouseDownOnSplitRect == true)
                {
                    int Width = this.Width;
                    int NewWidth = Int32.MaxValue;

                    if (Width - e.X < Constants.SLIDER_WIDTH)
                        NewWidth = Constants.SLIDER_WIDTH;
                    else if (Width - e.X > maxSize)
                        NewWidth = maxSize;
                    else
                        NewWidth = this.Width - e.X + mouseOrigin;

                    if ((NewWidth != Int32.MaxValue) && (Math.Abs(NewWidth - Width) > Constants.SLIDER_MOVE_THRESHOLD))
                    {
                        IsSplitterDragging = true;
                        this.Width = NewWidth;
                    }

                    // Refresh repaints synchronously, so the strip follows the pointer during the
                    // drag.
                    UpdateSplitRect();
                    this.Refresh();
                    return;
                }

                // Hover shows a split cursor over the strip only when a view is attached, matching
                // the resize check in OnMouseDown.
                if (docView != null && (e.X >= splitRect.Left) && (e.X < splitRect.Right))
                {
                    this.Cursor = Cursors.VSplit;
                    if (OnFlagsCursorChanged != null)
                    {
                        OnFlagsCursorChanged();
                    }
                }
                else
                {
                    this.Cursor = Cursors.Default;
                    if (OnFlagsCursorChanged != null)
                    {
                        OnFlagsCursorChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the highlight also pauses repeat scrolling, because arrowTimer_Tick only
        /// scrolls while the highlight matches the pressed direction.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (scrollHighlight != ScrollDirectionEnum.None)
            {
                scrollHighlight = ScrollDirectionEnum.None;
                Invalidate();
            }
        }

        /// <summary>
        /// Ends every press: it stops repeats, disarms the flag drag, ends the splitter drag and
        /// resets the cursor, then handles a click on the flag under the pointer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            arrowTimer.Stop();
            isMouseDownOnFlag = false;

            // fully collapse if someone was trying a "fast drag an not quite collapsed" move...
            if (MouseDownOnSplitRect == true && IsSplitterDragging == true && this.Width < 48)
            {
                // A drag that leaves the panel narrower than 48 pixels collapses it, and the width
                // is put back to what it was before the drag.
                docView.FlagsCollapsed = true;
                this.Width = sizeOrigin;
            }

            this.Cursor = Cursors.Default;
            if (OnFlagsCursorChanged != null)
            {
                OnFlagsCursorChanged();
            }

            MouseDownOnSplitRect = false;
            IsSplitterDragging = false;

            // Find the flag the button was released on
            BSIFlagItem flagClicked = FindFlag(e.Location);
            // A click counts only when the button is released over the same flag the press made
            // active; a release anywhere else does nothing here.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        if (flagClicked != null && flagClicked == activeFlag)
                        {
                            // Run the flag's action after a short delay
                            detachButtonDelayTimer.Start();

                            // Return to avoid opening the right click menu
                            return;
                        }
                    }
                    break;
                // A right press also selects in OnMouseDown, so a right click selects the flag and
                // then raises OnFlagRightClick with client coordinates.
                case MouseButtons.Right:
                    {
                        if (flagClicked != null && flagClicked == activeFlag)
                        {
                            if (OnFlagRightClick != null)
                            {
                                OnFlagRightClick(flagClicked, e.Location);
                            }
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Internal Overloaded Methods ------------------------------------------------

        /// <summary>
        /// Compares the stack plus 10 pixels with the height below the toolbar. Height 200 and a
        /// 25-pixel toolbar leave 175; 7 flags of 20 give 170, and 180 &gt; 175 turns the buttons
        /// on even though the flags alone would fit.
        /// </summary>
        private bool FlagsOverflow
        {
            get
            {
                // This will force the up and down buttons to appear if the total flags will cause one last flag to be partially visible, 
                // as it's a jarring experience
                return (FlagHeights + 10 > this.Height - panelToolbar.Height);
            }
        }

        /// <summary>
        /// One scroll step: a flag plus its gap.
        /// </summary>
        private int FlagFullHeight
        {
            get
            {
                return flagH + 5;
            }
        }

        /// <summary>
        /// Moves the stack down one step, then snaps to a multiple of the step so a flag's top
        /// lines up with the area's top. With step 25, offset -60 gives -35 and remainder -10 (C#
        /// keeps the dividend's sign), so -35 - 15 = -50; offset -50 simply gives -25. Reaching or
        /// passing 0 clamps to 0 and returns false, which ends repeat scrolling.
        /// </summary>
        private bool ScrollUp()
        {
            bool overflow = true;

            int flagMoveStep = FlagFullHeight;
            int tabY = scrollOffset;
            tabY += flagMoveStep;

            int remainder = tabY % flagMoveStep;
            if (remainder != 0)
            {
                tabY -= (flagMoveStep + remainder);
            }
            if (tabY >= 0)
            {
                tabY = 0;
                overflow = false;
            }

            if (tabY != scrollOffset)
            {
                scrollOffset = tabY;
                this.Invalidate();
            }

            return overflow;
        }

        /// <summary>
        /// Moves the stack up one step, then snaps so the area's bottom meets a flag's bottom. With
        /// area 133, step 25 and offset 0: -25, then (133 + 5 + 25) % 25 = 13 gives -12, and with
        /// flagH 20 flag 5 ends at -12 + 125 + 20 = 133. Once the rest of the stack fits, it clamps
        /// to FlaggableRect.Height - FlagHeights and returns false.
        /// </summary>
        private bool ScrollDown()
        {
            bool overflow = true;

            int flagMoveStep = FlagFullHeight;
            int tabY = scrollOffset;
            tabY -= flagMoveStep;

            int remainder = (this.FlaggableRect.Height + 5 - tabY) % flagMoveStep;
            if (remainder != 0)
            {
                tabY += remainder;
            }
            // This is to make sure the last flag is 100% visible
            if (this.FlaggableRect.Height - tabY >= this.FlagHeights)
            {
                tabY = this.FlaggableRect.Height - this.FlagHeights;
                overflow = false;
            }

            if (tabY != scrollOffset)
            {
                scrollOffset = tabY;
                this.Invalidate();
            }

            return overflow;
        }

        /// <summary>
        /// True when the first flag's top is above the area, which makes the up button live.
        /// </summary>
        private bool ScrolledUp
        {
            get
            {
                return scrollOffset < 0;
            }
        }

        /// <summary>
        /// True while the stack still extends below the area's bottom; for example 133 - (-12) =
        /// 145 &lt; 245.
        /// </summary>
        private bool ScrolledDown
        {
            get
            {
                return FlaggableRect.Height - scrollOffset < this.FlagHeights;
            }
        }
        /// <summary>
        /// The first tick comes after the press delay, and every later tick after 50 ms. Each tick
        /// scrolls only while the pointer stays on the pressed button, and the timer stops when the
        /// control is hidden, no direction is set, or the end of the list is reached.
        /// </summary>
        private void arrowTimer_Tick(object sender, EventArgs e)
        {
            arrowTimer.Interval = SLIDER_ARROW_BUTTON_DOWN_DELAY;
            if (!this.Visible)
            {
                arrowTimer.Stop();
                return;
            }

            switch (scrollDirection)
            {
                case ScrollDirectionEnum.Up:
                    if (scrollHighlight == ScrollDirectionEnum.Up)
                    {
                        if (!ScrollUp())
                        {
                            // Can't scroll up anymore, so stop
                            arrowTimer.Stop();
                            scrollDirection = ScrollDirectionEnum.None;
                        }
                    }
                    break;
                case ScrollDirectionEnum.Down:
                    if (scrollHighlight == ScrollDirectionEnum.Down)
                    {
                        if (!ScrollDown())
                        {
                            arrowTimer.Stop();
                            scrollDirection = ScrollDirectionEnum.None;
                        }
                    }
                    break;
                case ScrollDirectionEnum.None:
                    arrowTimer.Stop();
                    break;
            }
        }


        /// <summary>
        /// Paints everything itself, since the control is Opaque: background, splitter strip, and
        /// then, when a list and a context exist, the scroll buttons and each flag clipped to the
        /// flag area.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateSplitRect();

            e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.PanelBackground);

            // Draw slider
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, splitRect);

            // Draw flags
            if ((flags != null) && (docContext != null))
            {
                Rectangle flaggableRect = FlaggableRect;

                // Draw triangle buttons
                if (FlagsOverflow)
                {
                    // An arrow is gray when its direction cannot scroll, the selection color when
                    // hovered, and the fore color otherwise; each triangle sits 4 pixels from its
                    // button's outer edge.
                    Color upColor = ColorUtil.BB_COLOR_TABLE.Gray;
                    if (ScrolledUp)
                    {
                        upColor = scrollHighlight == ScrollDirectionEnum.Up ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;
                    }

                    Color downColor = ColorUtil.BB_COLOR_TABLE.Gray;
                    if (ScrolledDown)
                    {
                        downColor = scrollHighlight == ScrollDirectionEnum.Down ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;
                    }

                    Rectangle upRect = FlagScrollUpRect;
                    Rectangle downRect = FlagScrollDownRect;

                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, upRect);
                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, downRect);

                    DrawingUtil.DrawTriangle(e.Graphics, upColor, TriangleDirectionEnu.Up, new Point(upRect.X + upRect.Width / 2, upRect.Y + 4), 8);
                    DrawingUtil.DrawTriangle(e.Graphics, downColor, TriangleDirectionEnu.Down, new Point(downRect.X + downRect.Width / 2, downRect.Y + downRect.Height - 4), 8);
                }

                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                // Clipping keeps partly scrolled flags from drawing over the toolbar and the
                // buttons.
                e.Graphics.SetClip(flaggableRect);

                // Draw each flag.
                Page page = docContext.ActivePage;                
                int tabY = flaggableRect.Y + scrollOffset;
                foreach ( BSIFlagItem f in flags )
                {
                    // If flag on active page, indent it.
                    int pad = (f.TargetPage == page) ? 5 : 15;

                    // Flags on the active page come out 10 pixels wider than the rest (pad 5
                    // against 15).
                    BBRectangle fRect = new BBRectangle(flaggableRect.X, tabY, flaggableRect.Width - pad, flagH);

                    // Get background path...        
                    GraphicsPath roundedPath = DradeZa.Util.WinGraphicUtil.BuildRoundedTabVerticalRight(fRect, 6f);

                    // Draw background...
                    SolidBrush brush = new SolidBrush(f.Color.ToGDIColor());
                    e.Graphics.FillPath(brush, roundedPath);
                    brush.Dispose();

                    // Draw white on borders for currently selected flag...
                    if (f == activeFlag)
                    {
                        Pen whitePen = new Pen(Color.White);
                        whitePen.DashPattern = new float[] { 1, 1 };
                        e.Graphics.DrawPath(whitePen, roundedPath);
                        whitePen.Dispose();
                    }

                    // Free resources...
                    roundedPath.Dispose();

                    // FontStyle values not listed below keep the control's own font.
                    Font flagFont = this.Font;
                    switch (f.FontStyle)
                    {
                        case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Bold:
                            flagFont = DockTabBookmarks.m_oBoldFont;
                            break;
                        case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.ItalicBold:
                            flagFont = DockTabBookmarks.m_oBoldItalicFont;
                            break;
                        case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Italic:
                            flagFont = DockTabBookmarks.m_oItalicFont;
                            break;
                        case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Regular:
                            flagFont = DockTabBookmarks.m_oNormalFont;
                            break;
                    }

                    // If flag is attached to a markup, draw corresponding icon at the right of the flag
                    if(f.Markup!=null)
                    {
                        Size iconSize = FormsUtil.ImageScalingSizeSmall;
                        // Narrowing fRect by the icon width keeps the title clear of the icon,
                        // which is drawn near the shortened right edge and centred vertically.
                        fRect.Width -= iconSize.Width;
                        e.Graphics.DrawImage(flagHyperlinkIcon.Value, new Rectangle(fRect.Right - FormsUtil.ScaleUIHiRes(6),fRect.Y + (fRect.Height - iconSize.Height)/2, iconSize.Width, iconSize.Height));
                    }
                    
                    // Draw text...
                    BBColor fontColor = BBColor.IsDark(f.Color) ? BBColor.White : BBColor.Black;
                    // Title text is white on dark flag colors and black on light ones.
                    DrawingUtil.DrawText(e.Graphics, flagFont, f.Title, fRect.ToGDI(), fontColor.ToGDIColor(), true, true);

                    // Same advance that FlagHeights, FindFlag and the drop code use.
                    tabY += flagH + 5;
                }

                e.Graphics.ResetClip();
            }
        }

        #endregion

        #endregion
        #region Flag Action Methods ----------------------------------------------------------

        /// <summary>
        /// Runs the selected flag's target: a flag tied to a markup jumps to that markup and
        /// refreshes its view; otherwise the flag's stored action runs through the core. Nothing
        /// happens without a selection or with neither target. It is public and is also reached
        /// from the left-click timer.
        /// </summary>
        public void DoAction()
        {
            if (activeFlag != null)
            {
                AnnotationMarkup markup = activeFlag.Markup;
                if (markup != null)
                {
                    docContext.JumpToMarkup(markup);
                    Redline.Core.DoViewRefresh(docContext.DocumentView);
                }
                else
                {
                    AAction action = activeFlag.Action;
                    if (action != null)
                    {
                        Redline.Core.DoAction(action, null, false);
                    }
                }
            }
        }

        #endregion
        #region Event Handlers ---------------------------------------------------------------

        #region Internal Event Handlers ----------------------------------------------------

        /// <summary>
        /// Places the toolbar panel to the right of the strip at the strip's preferred height, or
        /// hides it at zero size when no strip was set, then measures flagH. All later layout
        /// depends on these values.
        /// </summary>
        private void FlagsView_Load(object sender, EventArgs e)
        {
            UpdateSplitRect();

            if (toolStrip != null)
            {
                panelToolbar.Location = new Point(Constants.SLIDER_WIDTH, 0);
                panelToolbar.Size = new Size(this.Width - Constants.SLIDER_WIDTH, toolStrip.PreferredSize.Height);
            }
            else
            {
                panelToolbar.Visible = false;
                panelToolbar.Location = Point.Empty;
                panelToolbar.Size = Size.Empty;
            }

            flagH = DrawingUtil.GetStandardTextHeight(this.Font);

        }

        /// <summary>
        /// Keeps the scroll valid after a size change. If the area now reaches past the last flag,
        /// the offset moves so the last flag ends at the bottom, and any positive result becomes 0;
        /// for example, an area of 300 with FlagHeights 245 gives 55, which is clamped to 0.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            if (flags != null)
            {
                Rectangle r = FlaggableRect;
                if (r.Height - scrollOffset >= this.FlagHeights)
                {
                    scrollOffset = FlaggableRect.Height - FlagHeights;
                }
                if (scrollOffset > 0) scrollOffset = 0;
            }
            Refresh();           
        }

        #endregion

        #region Internal Event Handlers ----------------------------------------------------
        /// <summary>
        /// Accepts only a flag from this control's own document; other data and other documents are
        /// ignored.
        /// </summary>
        private void FlagsView_DragDrop(object sender, DragEventArgs e)
        {
            if (docContext == null)                      return;

            string[] formats = e.Data.GetFormats();
            if (formats != null)
            {
                if (formats.Length == 1)
                {
                    // For data passed to DoDragDrop as a plain object, the format name is the
                    // type's full name, which Type.GetType resolves here.
                    Type type = Type.GetType(formats[0]);
                    if (type == typeof(FlagDragItem))
                    {
                        FlagDragItem pItem = e.Data.GetData(type) as FlagDragItem;

                        // Make sure we are draggin in our own doc...
                        Document doc = pItem.Flag.Document;
                        if (doc == docContext.Document)
                        {
                            // The target is the first flag whose vertical midpoint lies below the
                            // drop point, or the end of the list. With area Y 46, offset 0 and
                            // flagH 20, the midpoints are 56, 81 and so on, so a drop at Y 70
                            // gives index 1.
                            int targetIndex = flags.Count;
                            // Drag event coordinates are screen coordinates.
                            Point pt = this.PointToClient(new Point(e.X, e.Y));
                           
                            // Find out what position we are going to by locality.
                            Rectangle flaggableRect = FlaggableRect;
                            int tabY = flaggableRect.Y + scrollOffset;

                            for (int i = 0; i < flags.Count; i++)
                            {
                                if (pt.Y < (tabY + (flagH / 2)))
                                {
                                    targetIndex = i;
                                    break;
                                }
                                tabY += flagH + 5;
                            }
                     
                            // Make the change!
                            try
                            {
                                // The reorder runs inside a document transaction, and finally ends
                                // the transaction even if MoveFlag throws.
                                doc.TransactionStart(Mirilix.Properties.Resources.StrReorderFlags, DocTransRebuildEnum.none);
                                flags.MoveFlag(pItem.Flag, targetIndex);
                            }
                            finally
                            {
                                doc.TransactionEnd();
                            }

                            Redline.Core.DoViewRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows a move only for a flag from the current document; other data leave the effect
        /// untouched.
        /// </summary>
        private void FlagsView_DragEnter(object sender, DragEventArgs e)
        {
            if (docContext == null)                      return;

            string[] formats = e.Data.GetFormats();
            if (formats != null)
            {
                if (formats.Length == 1)
                {
                    Type type = Type.GetType(formats[0]);
                    if (type == typeof(FlagDragItem))
                    {
                        FlagDragItem pItem = e.Data.GetData(type) as FlagDragItem;
                        Document pDoc = pItem.Flag.Document;

                        // Make sure we are draggin in our own doc...
                        if (pDoc == docContext.Document)
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Auto-scrolls during a flag drag when the flags overflow. Hovering a live button starts
        /// arrowTimer at the 50 ms repeat rate at once, restarting it only if it is not already
        /// running in that direction; leaving the buttons stops it. The highlight is set here
        /// because the tick requires it to match.
        /// </summary>
        private void FlagsView_DragOver(object sender, DragEventArgs e)
        {
            if (docContext == null)                      return;
            if (!FlagsOverflow)                          return;

            string[] formats = e.Data.GetFormats();
            if (formats != null)
            {
                if (formats.Length == 1)
                {
                    Type type = Type.GetType(formats[0]);
                    if (type == typeof(FlagDragItem))
                    {
                        FlagDragItem item = e.Data.GetData(type) as FlagDragItem;
                        if (item.Flag.Document == docContext.Document)
                        {
                            // Here overflow means the pointer is on a live scroll button.
                            bool overflow = false;
                            Point p = this.PointToClient(new Point(e.X, e.Y));
                            if (ScrolledUp)
                            {
                                if (FlagScrollUpRect.Contains(p))
                                {
                                    if (!arrowTimer.Enabled || scrollDirection != ScrollDirectionEnum.Up)
                                    {
                                        scrollDirection = ScrollDirectionEnum.Up;
                                        scrollHighlight = ScrollDirectionEnum.Up;
                                        arrowTimer.Interval = SLIDER_ARROW_BUTTON_DOWN_DELAY;
                                        arrowTimer.Start();
                                        Invalidate();
                                    }
                                    overflow = true;
                                }
                            }
                            if (!overflow && ScrolledDown)
                            {
                                if (FlagScrollDownRect.Contains(p))
                                {
                                    if (!arrowTimer.Enabled || scrollDirection != ScrollDirectionEnum.Down)
                                    {
                                        scrollDirection = ScrollDirectionEnum.Down;
                                        scrollHighlight = ScrollDirectionEnum.Down;
                                        arrowTimer.Interval = SLIDER_ARROW_BUTTON_DOWN_DELAY;
                                        arrowTimer.Start();
                                        Invalidate();
                                    }
                                    overflow = true;
                                }
                            }

                            if (!overflow && (arrowTimer.Enabled || scrollDirection != ScrollDirectionEnum.None))
                            {
                                scrollDirection = ScrollDirectionEnum.None;
                                scrollHighlight = ScrollDirectionEnum.None;
                                arrowTimer.Interval = SLIDER_ARROW_BUTTON_DOWN_DELAY;
                                arrowTimer.Stop();
                                Invalidate();
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Component Designer generated code --------------------------------------------

        /// <summary>
        /// The core's events keep references to this control until the handlers are removed, so
        /// disposal unhooks them whenever the core exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Redline.Core != null)
            {
                UnhookCoreEvents();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: AllowDrop enables the drag handlers, DoubleBuffered paints through a
        /// buffer alongside the Opaque style, and Load, Resize and the drag events are wired up
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlagsView));
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelToolbar
            // 
            resources.ApplyResources(this.panelToolbar, "panelToolbar");
            this.panelToolbar.Name = "panelToolbar";
            // 
            // FlagsView
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelToolbar);
            this.DoubleBuffered = true;
            this.Name = "FlagsView";
            this.Load += new System.EventHandler(this.FlagsView_Load);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.FlagsView_DragOver);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FlagsView_DragDrop);
            this.Resize += new System.EventHandler(this.OnResize);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FlagsView_DragEnter);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
