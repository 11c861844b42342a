/*
 * Shows a page set as a scrollable list of page items with thumbnails and labels, drawn from a
 * PageSetBEXFile that this control creates in DoInit and asks for layout, hit tests, selection and
 * activation. Scrolling goes through an external VScrollBar plus a fling offset, and
 * GetScrollingOffset turns control coordinates into content coordinates. A 25 ms timer runs two
 * animations: smooth scrolling toward a target, and the decay of the fling offset set by drags and
 * key presses. Keyboard and mouse handlers move the cursor item, select or activate items, and
 * show a hover preview drop-down. An inline TextBox edits page labels, and each change is
 * committed to the document catalog inside a transaction.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Mirilix.Framework;
using Mirilix.Framework.Tabs.PageSet;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;

using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using WinPreferences = Mirilix.Framework.Dependencies.WinPreferences;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// User control that draws and drives the page set list; DoInit must run before the handlers
    /// that read _BEXFile and _ScrollBar, since both stay null until then.
    /// </summary>
    public class PageSetView : UserControl
    {
        /// <summary>
        /// Owning dock tab, used to open the right-click menu.
        /// </summary>
        private DockTabPageSet _DockTab = null;
        /// <summary>
        /// Scroll bar supplied by the owner in DoInit; its Value is the top of the view in content
        /// pixels, kept within Minimum to Maximum - Height.
        /// </summary>
        private VScrollBar _ScrollBar = null;

        private PageSetBEXFile _BEXFile = null;
        /// <summary>
        /// Client location of the last mouse down; drag distance is measured from it and double
        /// click hit tests use it.
        /// </summary>
        private Point _DownPos = Point.Empty;
        /// <summary>
        /// Set once a left-button move passes 4 pixels, so the following mouse up is not treated as
        /// a click.
        /// </summary>
        private bool _IsDrag = false;
        /// <summary>
        /// Scroll offset at the start of a drag; the drag sets the scroll value to this plus the
        /// distance moved.
        /// </summary>
        private int _DragStartScrollPos = 0;
        /// <summary>
        /// Last mouse position in content coordinates, read by OnMouseHover because hover events
        /// carry no location.
        /// </summary>
        private Point _CursorPos = Point.Empty;
        /// <summary>
        /// Remaining smooth scroll distance in pixels, signed; each timer tick uses up part of it.
        /// </summary>
        private int _SmoothScrollingIntensity = 0;
        /// <summary>
        /// Largest step one tick may take, set from the starting distance in StartSmoothScroll.
        /// </summary>
        private int _SmoothScrollingMaxSpeed = 0;
        private Timer _SmoothScrolltimer;
        /// <summary>
        /// Once true, OnPaint only fills the background and stops posting render thread starts.
        /// </summary>
        private bool _CopyViewFinished;
        private PageSetRenderThread _RenderThread;
        /// <summary>
        /// Current hover preview; null when none is shown, and reset to null by its Closing
        /// handler.
        /// </summary>
        private PageSetPreviewDropDown _PreviewDropDown;
        /// <summary>
        /// Set by OnMouseHover; OnMouseMove only updates the preview while it is true.
        /// </summary>
        private bool _IsHovering;
        private PageSetItem _LastActivatedPageSetItem;
        private string _PreviousSetFileName;
        private string _PreviousPageFileName;
        /// <summary>
        /// -1 means no previous page has been recorded.
        /// </summary>
        private int _PreviousPageIndex = -1;

        public PageSetView()
        {
            // The constructor sets these fields before InitializeComponent, which creates the
            // label editor the later handlers use.
            _CopyViewFinished = false;
            _IsDrag = false;
            _DragStartScrollPos = -1;
            _DownPos = Point.Empty;
            _RenderThread = null;
            _FlingCountdown = 0;
            this.InitializeComponent();
            this._SmoothScrolltimer = new Timer();
            // 25 ms gives 40 ticks a second for both the smooth scroll and the fling decay.
            this._SmoothScrolltimer.Interval = 25;
            this._SmoothScrolltimer.Tick += new EventHandler(this._SmoothScrolltimer_Tick);

            // Opaque skips the background erase; OnPaint fills the whole client area itself.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            //rendering threads
            _RenderThread = new PageSetRenderThread(this);
        }

        /// <summary>
        /// Advances both animations by one step, repaints, and stops the timer once the fling
        /// offset, fling countdown and remaining smooth scroll are all zero.
        /// </summary>
        private void _SmoothScrolltimer_Tick(object sender, EventArgs e)
        {
            // Fling decay: each tick moves the offset toward zero by half its size, clamped to
            // 1..8. From 10 it goes 10, 5, 3, 2, 1, 0, so it never passes zero.
            if (_FlingSpeedScroll != 0)
            {
                int fling_modifier = Math.Abs(_FlingSpeedScroll / 2);
                if (fling_modifier > 8)
                    fling_modifier = 8;
                else if (fling_modifier < 1)
                    fling_modifier = 1;
                // The step takes the opposite sign of the offset, so adding it shrinks the offset.
                fling_modifier *= (_FlingSpeedScroll < 0 ? 1 : -1);
                _FlingSpeedScroll += fling_modifier;
            }
            // Smooth scroll: each tick moves at most _SmoothScrollingMaxSpeed and never more than
            // the distance left, so the scroll lands exactly on target.
            if (_SmoothScrollingIntensity != 0)
            {
                int modifier = Math.Abs(_SmoothScrollingIntensity);
                if (modifier > _SmoothScrollingMaxSpeed)
                    modifier = _SmoothScrollingMaxSpeed;
                else if (modifier < 1)
                    modifier = 1;
                modifier *= (_SmoothScrollingIntensity < 0 ? -1 : 1);
                _SmoothScrollingIntensity -= modifier;

                // The new value is clamped to Minimum..Maximum - Height so the last page of
                // content still fills the view.
                int scrollVal = _ScrollBar.Value + modifier;
                if (scrollVal > (_ScrollBar.Maximum - this.Height))
                    _ScrollBar.Value = _ScrollBar.Maximum - this.Height;
                else if (scrollVal < _ScrollBar.Minimum)
                    _ScrollBar.Value = _ScrollBar.Minimum;
                else
                    _ScrollBar.Value = scrollVal;

                // While a label is being edited, the editor is moved with the scrolled label so it
                // stays over it.
                if (_textBoxEditLabel.Visible)
                {
                    PageSetItem psi = _BEXFile.CursorPageSetItem;
                    if (psi != null)
                    {
                        Rectangle rect = psi.PageLabelEditBox;
                        if (!rect.IsEmpty)
                            _textBoxEditLabel.Location = new Point(rect.Location.X, rect.Location.Y + rect.Height - _textBoxEditLabel.Height - GetScrollingOffset());
                    }
                }
            }

            // Repaints on every tick, including fling-only ticks, because the fling offset changes
            // the drawing offset even when the scroll bar does not move.
            Invalidate();
            if ((_FlingSpeedScroll == 0) && (_FlingCountdown == 0) && (_SmoothScrollingIntensity == 0))
                StopSmoothScroll();// no scrolling to do shut down timer
        }

        /// <summary>
        /// Starts a smooth scroll over sMod pixels. The top speed is an eighth of the distance but
        /// at least 8: 200 pixels moves 25 per tick over 8 ticks, and -40 moves -8 per tick over 5
        /// ticks.
        /// </summary>
        private void StartSmoothScroll(int sMod, bool start_timer)
        {
            _SmoothScrollingIntensity = sMod;
            _SmoothScrollingMaxSpeed = Math.Abs(sMod) / 8;
            if (_SmoothScrollingMaxSpeed < 8)
                _SmoothScrollingMaxSpeed = 8;

            // A zero distance, or start_timer false, only resets the intensity and leaves the
            // timer as it is.
            if (start_timer && _SmoothScrollingIntensity != 0)
                _SmoothScrolltimer.Start();
        }
        /// <summary>
        /// Stops the timer and clears the countdown and smooth scroll distance; the fling offset is
        /// left as it is.
        /// </summary>
        private void StopSmoothScroll()
        {
            _SmoothScrolltimer.Stop();
            _FlingCountdown = 0;
            _SmoothScrollingIntensity = 0;
        }

        // Fling variables
        int _FlingCountdown; // see redraw_timer tick
        /// <summary>
        /// Signed extra offset added to the scroll value while drawing and hit testing; drags past
        /// either end and key presses that could not move the cursor set it, and the timer tick
        /// decays it to zero.
        /// </summary>
        int _FlingSpeedScroll; // see redraw_timer tick 
        /// <summary>
        /// Content y offset of the client area's top: scroll value plus fling offset. Every
        /// conversion from client to content coordinates in this control adds it.
        /// </summary>
        int GetScrollingOffset() { return (_ScrollBar.Value + _FlingSpeedScroll); }

        #region Internals

        /// <summary>
        /// Measures label size with this control's font, creates the page set model, hooks the
        /// scroll bar and lays out the scroll range; later handlers depend on this having run.
        /// </summary>
        internal void DoInit(DockTabPageSet pDock, VScrollBar pScrollBar)
        {
            Graphics g = this.CreateGraphics();
            PageSetItem.InitLabelSize(g, this.Font);
            g.Dispose();

            _BEXFile = new PageSetBEXFile(this);

            _DockTab = pDock;
            _ScrollBar = pScrollBar;
            _ScrollBar.Scroll += new ScrollEventHandler(OnFlipperBarScroll);
            RefreshDisplay(true);
        }

        /// <summary>
        /// Returning true for every key sends arrows, Tab and the like to OnKeyDown instead of
        /// using them for focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        #endregion

        #region Flipperbar Scrolling

        /// <summary>
        /// Commits any open label edit before the view moves, since the editor box is placed for
        /// the old scroll position.
        /// </summary>
        void OnFlipperBarScroll(object sender, ScrollEventArgs e)
        {
            CheckPageLabelChanged(true);
            RefreshDisplay(true);
        }
        #endregion

        /// <summary>
        /// Fits the scroll bar to the model's total height and repaints unless told not to; before
        /// DoInit it does nothing.
        /// </summary>
        public void RefreshDisplay(bool pInvalidate = true)
        {
            if (_BEXFile == null)
                return;

            int tot_height = _BEXFile.TotalHeight;
            // The scroll bar is disabled when all content fits in the view.
            _ScrollBar.Enabled = tot_height > this.Height;

            // The scroll bar rejects a Value above Maximum, so Value is lowered before Maximum is
            // reduced below it.
            if ((_ScrollBar.Value > tot_height) && (_ScrollBar.Maximum > tot_height))
            {
                _ScrollBar.Value = tot_height;
            }

            _ScrollBar.Maximum = tot_height;

            // Largest useful scroll value; with total 1000 and height 400 the value is capped at
            // 600, and content shorter than the view gives 0.
            int new_max_value = Math.Max(0, tot_height - Height);
            if (_ScrollBar.Value > new_max_value)
            {
                _ScrollBar.Value = new_max_value;
            }

            // With LargeChange equal to the view height, the thumb covers one view, and the user's
            // scrolling stops near Maximum - Height, in line with the clamps used elsewhere.
            _ScrollBar.LargeChange = this.Height;
            // An arrow click on the scroll bar moves 36 pixels.
            _ScrollBar.SmallChange = 36;

            if (pInvalidate)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Remembers the item whose page was activated last.
        /// </summary>
        internal void SetLastActivatedPageSetItem(PageSetItem pPageSetItem)
        {
            _LastActivatedPageSetItem = pPageSetItem;
        }

        /// <summary>
        /// Applies a page label still open in the label editor, so the page label ranges of the
        /// document and the labels the set writes match what the view shows.
        /// </summary>
        internal void SetPageRangesBasedOnMenu()
        {
            CheckPageLabelChanged(true);
        }

        /// <summary>
        /// Keeps the set file and the page under the cursor (or the page activated last), for the
        /// next open of the set.
        /// </summary>
        internal void SetPreviousPageInfo()
        {
            // Falls back to the page activated last when no cursor item exists; with neither, the
            // page file is null and the index -1.
            PageSetItem psi = _BEXFile.CursorPageSetItem ?? _LastActivatedPageSetItem;
            _PreviousSetFileName = _BEXFile.FileName;
            _PreviousPageFileName = psi != null ? psi.DocumentFileName : null;
            _PreviousPageIndex = psi != null ? psi.PageIndex : -1;
        }

        public PageSetBEXFile PageSetBEXFile
        {
            get { return _BEXFile; }
            set { _BEXFile = value; }
        }

        /// <summary>
        /// Re-lays out items for the new size without changing the model's Dirty flag, then moves
        /// an open label editor onto the label's new position; before DoInit, resizes are ignored,
        /// including the base call.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (_BEXFile != null)
            {
                base.OnResize(e);

                // A bit of a hack to prevent infinite recursion in RebuildPageSet();
                _BEXFile.m_bRebuildPageSetList = false;
                // Rebuilding after a resize only changes layout, so the dirty state from before is
                // put back.
                bool dirty = _BEXFile.Dirty;
                RebuildPageSet();
                _BEXFile.Dirty = dirty;
                _BEXFile.m_bRebuildPageSetList = true;

                if (_textBoxEditLabel.Visible)
                {
                    RenamePageLabelInternal();
                }
            }
        }

        /// <summary>
        /// Rebuilds the item list from the model and refits the scroll bar; before DoInit it does
        /// nothing.
        /// </summary>
        public void RebuildPageSet()
        {
            if (_BEXFile != null)
            {
                _BEXFile.RebuildPageSetList(false);
                RefreshDisplay(true);
            }
        }

        /// <summary>
        /// Fills the background and, until TriggerCopyViewFinished, draws the items at the current
        /// scroll offset; any exception is reported, not thrown.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                if (!_CopyViewFinished)
                {
                    // Each paint posts a start of the render thread to the message queue rather
                    // than starting it during painting.
                    BeginInvoke(new Handler(_RenderThread.Start));
                }

                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushPanelBackground, 0, 0, Width, Height);

                if (!_CopyViewFinished)
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    if (_BEXFile != null)
                    {
                        // A false return from Draw triggers one list rebuild and a second draw;
                        // the second result is not checked.
                        if (!_BEXFile.Draw(e, Font, GetScrollingOffset()))
                        {
                            _BEXFile.RebuildPageSetList(false);
                            _BEXFile.Draw(e, Font, GetScrollingOffset());
                        }
                    }
                }
            }
            catch (Exception ebe)
            {
                PDFUtil.Report.Err(ebe);
            }
        }

        /// <summary>
        /// Lets another control pass a key press to this view's key handling.
        /// </summary>
        public void DoKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        /// <summary>
        /// Maps navigation, selection, activation and rename keys to the page set model; unhandled
        /// keys go to the base class and the application input manager.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Handled)
                return;

            DocumentContext doccxt = Redline.Core.ActiveDocumentContext;

            switch (e.KeyData)
            {
                // Escape clears the selection and is also passed on to the input manager.
                case Keys.Escape:
                    ESCKeyPressed();
                    Invalidate();
                    Redline.Core.InputManager.KeyDown(e);
                    Redline.Core.RefreshDisplay();
                    break;

                // Ctrl+A selects every item.
                case Keys.A | Keys.Control:
                    _BEXFile.SelectAll();
                    Invalidate();
                    Redline.Core.RefreshDisplay();
                    break;

                // Left and Right move the cursor to the previous or next position and only start
                // the timer, without computing a scroll target.
                case Keys.Left:
                case Keys.Left | Keys.Control:
                    e.Handled = true;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(_BEXFile.CursorPageSetItem) - 1, true, false))
                    {
                        _SmoothScrolltimer.Start();
                    }
                    break;

                case Keys.Right:
                case Keys.Right | Keys.Control:
                    e.Handled = true;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(_BEXFile.CursorPageSetItem) + 1, true, true))
                    {
                        _SmoothScrolltimer.Start();
                    }
                    break;

                // Down moves the cursor to the next position and scrolls it into view; if the
                // cursor could not move, a fling offset of 10 is set for the timer to decay, so
                // the view shifts briefly instead.
                case Keys.Down:
                    e.Handled = true;
                    PageSetItem pIdown = _BEXFile.CursorPageSetItem;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pIdown) + 1, true, true))
                        UpdateScrollPos();
                    else
                    {
                        _FlingSpeedScroll = 10;
                        _SmoothScrolltimer.Start();
                    }
                    break;

                case Keys.Up:
                    e.Handled = true;
                    PageSetItem pIup = _BEXFile.CursorPageSetItem;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pIup) - 1, true, false))
                        UpdateScrollPos();
                    else
                    {
                        _FlingSpeedScroll = -10;
                        _SmoothScrolltimer.Start();
                    }
                    break;

                // Page Down: if the cursor is already on the bottom visible item, the view scrolls
                // one page first (clamped to the end) and the cursor goes to the new bottom item;
                // otherwise the cursor jumps to the current bottom item.
                case Keys.Next:
                    e.Handled = true;
                    PageSetItem pInext = _BEXFile.PageSetItemBottomVisible(_ScrollBar.Value + this.Height);
                    if (_ScrollBar.Enabled && _BEXFile.CursorPageSetItem == pInext)
                    {
                        int nextVal = _ScrollBar.Value + _ScrollBar.LargeChange;
                        if (nextVal > _ScrollBar.Maximum - this.Height)
                        {
                            _ScrollBar.Value = _ScrollBar.Maximum - this.Height;
                        }
                        else
                        {
                            _ScrollBar.Value = nextVal;
                        }
                        pInext = _BEXFile.PageSetItemBottomVisible(_ScrollBar.Value + this.Height);
                    }
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pInext), true, false))
                        UpdateScrollPos();
                    break;

                // Page Up mirrors Page Down with the top visible item, clamped at Minimum.
                case Keys.Prior:
                    e.Handled = true;
                    PageSetItem pIprior = _BEXFile.PageSetItemTopVisible(_ScrollBar.Value);
                    if (_ScrollBar.Enabled && _BEXFile.CursorPageSetItem == pIprior)
                    {
                        int priorVal = _ScrollBar.Value - _ScrollBar.LargeChange;
                        if (priorVal < _ScrollBar.Minimum)
                        {
                            _ScrollBar.Value = _ScrollBar.Minimum;
                        }
                        else
                        {
                            _ScrollBar.Value = priorVal;
                        }
                        pIprior = _BEXFile.PageSetItemTopVisible(_ScrollBar.Value);
                    }
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pIprior), true, false))
                        UpdateScrollPos();
                    break;

                // Ctrl+Down and Ctrl+Up work like Down and Up but pass false as the second
                // ShowContents argument.
                case Keys.Down | Keys.Control:
                    e.Handled = true;
                    PageSetItem pIctrldown = _BEXFile.CursorPageSetItem;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pIctrldown) + 1, false, true))
                        UpdateScrollPos();
                    else
                    {
                        _FlingSpeedScroll = 10;
                        _SmoothScrolltimer.Start();
                    }
                    break;

                case Keys.Up | Keys.Control:
                    e.Handled = true;
                    PageSetItem pIctrlup = _BEXFile.CursorPageSetItem;
                    if (_BEXFile.ShowContents(_BEXFile.GetPosition(pIctrlup) - 1, false, false))
                        UpdateScrollPos();
                    else
                    {
                        _FlingSpeedScroll = -10;
                        _SmoothScrolltimer.Start();
                    }
                    break;

                // Ctrl+Space toggles selection of the current stack item under the cursor without
                // moving the cursor.
                case Keys.Space | Keys.Control:
                    PageSetItem psi = _BEXFile.CursorPageSetItem;
                    if (psi == null)
                        break;
                    psi = psi.CurrentStackItem;
                    psi.Selected = !psi.Selected;
                    Invalidate();
                    break;

                case Keys.Return:
                case Keys.Return | Keys.Control:
                    // When the preference is nonzero Enter activates every selected item; with 0
                    // it activates only the cursor item.
                    if (WinPreferences.Keg.PageSetOpenDocumentOption != 0)
                    {
                        foreach (PageSetItem psi_p in _BEXFile.GetSelectedPageSetItems())
                        {
                            if (psi_p != null)
                                _BEXFile.ActivatePageSetItem(psi_p.CurrentStackItem);
                        }
                    }
                    else
                    {
                        PageSetItem psi_p = _BEXFile.CursorPageSetItem;
                        if (psi_p == null)
                            break;
                        psi_p = psi_p.CurrentStackItem;
                        _BEXFile.ActivatePageSetItem(psi_p);
                    }
                    break;

                case Keys.F2:
                    RenamePageLabelInternal();
                    break;

                // Home goes to index 0, or to 1 when the first item is a category item or hidden.
                case Keys.Home:
                    {
                        e.Handled = true;
                        int zero = 0;
                        PageSetItem psi_p1 = _BEXFile.GetPageSetItemAt(0, true);
                        if (psi_p1 != null)
                            if (psi_p1.IsCategoryItem() || !psi_p1.m_bIsVisible)
                                zero = 1;
                        if (_BEXFile.ShowContents(zero, true, false))
                            UpdateScrollPos();
                        else
                        {
                            _FlingSpeedScroll = -10;
                            _SmoothScrolltimer.Start();
                        }
                    }
                    break;

                // End goes to the last index of the list; when that fails it sets a fling offset
                // of -10, as Home does.
                case Keys.End:
                    e.Handled = true;
                    if (_BEXFile.ShowContents(_BEXFile.GetPageSetListCount() - 1, true, false))
                        UpdateScrollPos();
                    else
                    {
                        _FlingSpeedScroll = -10;
                        _SmoothScrolltimer.Start();
                    }
                    break;

                default:
                    base.OnKeyDown(e);
                    Redline.Core.InputManager.KeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Taking focus on enter sends key and wheel input here; hover is reset so a new hover
        /// event is needed before the preview opens.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Focus();
            _IsHovering = false;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Redline.Core.InputManager.KeyUp(e);
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Stops any scroll animation, commits an open label edit and records where a possible drag
        /// starts; a right press also selects and opens the context menu.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            StopSmoothScroll();
            CheckPageLabelChanged(true);
            base.OnMouseDown(e);
            if ((_BEXFile == null) || (Redline.Core == null))
                return;

            _DownPos = e.Location;

            _IsDrag = false;
            _DragStartScrollPos = GetScrollingOffset();

            RefreshDisplay(true);

            switch (e.Button)
            {
                case MouseButtons.Right:
                    {
                        // The checks are for exact modifiers, so Ctrl+Shift counts as neither
                        // adjusting nor excluding.
                        bool adjustSelection = Control.ModifierKeys == Keys.Control;
                        bool excludeSelection = Control.ModifierKeys == Keys.Shift;

                        Point p = e.Location;
                        // Moves the point from client to content coordinates before hit testing.
                        p.Offset(0, GetScrollingOffset());
                        PageSetItem r_psi = null;

                        // There was no hit
                        if (!_BEXFile.HitPageSetItemAtPoint(p))
                        {
                            r_psi = _BEXFile.SelectItem(p, adjustSelection, excludeSelection, true);
                            if (r_psi != null)
                                Refresh();
                        }

                        Invalidate();

                        // The menu opens even when nothing was selected, with a null item.
                        _DockTab.PageSetRightClick(PointToScreen(e.Location), r_psi);
                    }
                    break;

                case MouseButtons.Left:
                    break;
            }
        }

        /// <summary>
        /// Tracks the cursor in content coordinates, updates the hover preview, scrolls on
        /// left-button drags and updates item hover state when no button is down.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            _CursorPos = e.Location;
            _CursorPos.Offset(0, GetScrollingOffset());
            
            // The preview only appears in list mode without thumbnails, and only after a hover
            // event.
            if (!_BEXFile.ShowPageThumbnails && this._IsHovering)
            {
                PageSetItem psi = _BEXFile.GetItemAt(_CursorPos);
                if (psi == null)
                {
                    if (this._PreviewDropDown != null && !this._PreviewDropDown.IsMouseOver)
                        this._PreviewDropDown.Close();
                }
                else
                {
                    psi = psi.CurrentStackItem;

                    // An open preview is reused for the new item and shown again; a new one is
                    // only made when none is open.
                    if ((this._PreviewDropDown == null) || (this._PreviewDropDown.PageSetItem != psi))
                    {
                        if (this._PreviewDropDown == null)
                        {
                            this._PreviewDropDown = new PageSetPreviewDropDown(psi, this);
                            this._PreviewDropDown.Closing += new ToolStripDropDownClosingEventHandler(_PreviewDropDown_Closing);
                        }
                        else
                            this._PreviewDropDown.PageSetItem = psi;

                        Point pp = this.PointToScreen(new Point(this.Right, psi.SelectionBox.Top - this.GetScrollingOffset()));
                        // The preview is placed to the right of the control, or flipped to its
                        // left when it would pass the working area's width; 400 pixels is assumed
                        // when the item has no image cache.
                        int previewWidth = psi.CurrentStackItem.ImageCache != null ? psi.CurrentStackItem.ImageCache.ImageBounds.Width : 400;
                        var screenRectangle = Screen.GetWorkingArea(this);
                        if (pp.X + previewWidth > screenRectangle.Width)
                            pp = new Point(pp.X - this.Width - previewWidth, pp.Y);

                        this._PreviewDropDown.Show(pp);
                    }
                }
            }

            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        // Positive when the mouse moves up, which scrolls the content down:
                        // starting at 300 and moving up 40 sets the scroll value to 340.
                        int ret = _DownPos.Y - e.Location.Y;
                        if (Math.Abs(ret) > 4)
                        {
                            _IsDrag = true;
                            // Dragging past the top pins the scroll at 0, adds the excess to the
                            // fling offset while it stays above -50, and restarts measuring from
                            // the current point.
                            if ((_DragStartScrollPos + ret) < _ScrollBar.Minimum)
                            {
                                if ((_FlingSpeedScroll + ret) > -50)
                                {
                                    _FlingSpeedScroll += ret;
                                }
                                _DownPos = e.Location;
                                _DragStartScrollPos = 0;
                                _ScrollBar.Value = 0;
                                _FlingCountdown = 1;
                            }
                            else if ((_DragStartScrollPos + ret) >
                                (_ScrollBar.Maximum - Height))
                            {
                                if ((_FlingSpeedScroll + ret) < 50)
                                {
                                    _FlingSpeedScroll += ret;
                                }
                                _DownPos = e.Location;
                                if (_ScrollBar.Maximum > Height)
                                {
                                    _DragStartScrollPos = _ScrollBar.Maximum - Height;
                                    _ScrollBar.Value = _ScrollBar.Maximum - Height;
                                }
                                _FlingCountdown = 0;
                            }
                            else
                                _ScrollBar.Value = _DragStartScrollPos + ret;
                            
                            Invalidate();
                        }
                    }
                    break;
                case MouseButtons.None:
                    // With no button down, only the item hover state is updated, and a repaint
                    // happens only when it reports a change.
                    if (_BEXFile.GetItemMouseInfo(e.Location, GetScrollingOffset()))
                        Invalidate();
                    break;
            }
        }
        /// <summary>
        /// Shows a modal warning over the application's parent window that the set file version
        /// does not match.
        /// </summary>
        internal void NotifyOfSetFileVersionMismatch()
        {
            DialogMessage mbox = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Mirilix.Properties.Resources.WarnStrSetsFileVersion);
            mbox.ShowDialog(Redline.Core.ParentWindow);
        }

        /// <summary>
        /// Clears the item's preview flag and drops the reference so the next hover builds a fresh
        /// preview, then refreshes hover state at the current mouse position.
        /// </summary>
        private void _PreviewDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            this._PreviewDropDown.PageSetItem.IsPreviewed = false;
            this._PreviewDropDown = null;
            this._BEXFile.GetItemMouseInfo(this.PointToClient(Control.MousePosition), this.GetScrollingOffset());
            this.Invalidate();
        }

        /// <summary>
        /// Activates the page shown in the preview and closes it; hovering must start again before
        /// another preview opens.
        /// </summary>
        public void PreviewClicked()
        {
            PageSetPreviewDropDown pd = this._PreviewDropDown;
            if (pd != null && pd.PageSetItem != null)
            {
                _BEXFile.ActivatePageSetItem(pd.PageSetItem);
                pd.Close();
                this._IsHovering = false;
            }
        }

        /// <summary>
        /// Replays a button-less mouse move at the current cursor position, or closes the preview
        /// when the cursor is outside, unless the mouse is over the preview itself.
        /// </summary>
        public void DoMouseMove()
        {
            Point pointLocation = this.PointToClient(Cursor.Position);
            if (this.ClientRectangle.Contains(pointLocation))
                this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, pointLocation.X, pointLocation.Y, 0));
            else
            {
                if (this._PreviewDropDown != null && !this._PreviewDropDown.IsMouseOver)
                {
                    this._PreviewDropDown.Close();
                    this._IsHovering = false;
                }
            }
        }

        /// <summary>
        /// Opens a new preview for the hovered item at the last recorded cursor position, closing
        /// any preview already open.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            this._IsHovering = true;

            if (!_BEXFile.ShowPageThumbnails)
            {
                PageSetItem psi = _BEXFile.GetItemAt(_CursorPos);
                if (psi != null)
                {
                    if (this._PreviewDropDown != null)
                        this._PreviewDropDown.Close();
                    this._PreviewDropDown = new PageSetPreviewDropDown(psi.CurrentStackItem, this);
                    this._PreviewDropDown.Closing += new ToolStripDropDownClosingEventHandler(_PreviewDropDown_Closing);

                    Point p = this.PointToScreen(new Point(this.Right, psi.SelectionBox.Top - this.GetScrollingOffset()));
                    int previewWidth = psi.CurrentStackItem.ImageCache != null ? psi.CurrentStackItem.ImageCache.ImageBounds.Width : 400;
                    var screenRectangle = Screen.GetWorkingArea(this);
                    if (p.X + previewWidth > screenRectangle.Width)
                        p = new Point(p.X - this.Width - previewWidth, p.Y);

                    this._PreviewDropDown.Show(p);
                }
            }
        }

        /// <summary>
        /// A left-button release that was not a drag selects the clicked item, and with no modifier
        /// also activates it and scrolls it into view; the timer is always started so a fling
        /// offset from a drag decays.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if ((_BEXFile == null) || (Redline.Core == null))
                return;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (!_IsDrag)
                    {
                        bool adjustSelection = Control.ModifierKeys == Keys.Control;
                        bool excludeSelection = Control.ModifierKeys == Keys.Shift;

                        Point p = e.Location;
                        p.Offset(0, GetScrollingOffset());
                        if (!_BEXFile.HitPageSetItemAtPoint(p))
                        {
                            PageSetItem psi = _BEXFile.SelectItem(p, adjustSelection, excludeSelection, false);
                            if (psi != null)
                            {
                                Refresh();

                                if (!adjustSelection && !excludeSelection)
                                    if (_BEXFile.ActivatePageSetItem(psi))
                                    {
                                        DockTabPageSet.RefreshDisplaySetFeatures();

                                        // Make this happen on Mouse up so that we can turn off the fancy thumbnail scale with anti aliasing on.
                                        RefreshDisplay(false);
                                    }

                                UpdateScrollPos(psi);
                            }
                            else
                            {
                                // A plain click on empty space clears the selection.
                                if (!adjustSelection && !excludeSelection)
                                    ESCKeyPressed();
                            }
                        }
                        Invalidate();
                    }
                    _SmoothScrolltimer.Start();
                    break;
            }
        }

        /// <summary>
        /// Double clicking the cursor item's image fits the page in the active canvas, and double
        /// clicking its label starts a rename; nothing happens while Ctrl or Shift is held.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            if ((_BEXFile == null) || (Redline.Core == null))
                return;

            InputManager im = Redline.Core.InputManager;
            if (im == null)
                return;
            if (im.CTRLDown || im.SHIFTDown)
                return;

            PageSetItem psi = _BEXFile.CursorPageSetItem;
            if (psi == null)
                return;

            // The double click event has no location, so the position recorded on mouse down is
            // used.
            Point p = _DownPos;
            p.Offset(0, GetScrollingOffset());

            if (psi.PageImageBox.Contains(p))
            {
                DocumentCanvas dc = Redline.Core.ActiveDocumentCanvas;
                if (dc != null)
                {
                    dc.ZoomFit(ZoomFitEnu.Page);
                    return;
                }
            }
            else if (psi.PageLabelBox.Contains(p))
            {
                RenamePageLabelInternal();                
            }
        }

        /// <summary>
        /// Lets a parent pass wheel events on to this view.
        /// </summary>
        internal void GetMouseWheelInfoFromParent(MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (this.Bounds.Contains(e.Location) || this._ScrollBar.Bounds.Contains(e.Location))
            {
                if ((_BEXFile != null) && _ScrollBar.Visible)
                {
                    // A wheel notch of 120 delta scrolls 120 pixels; the result is clamped to
                    // Minimum..Maximum - Height, but not below Minimum.
                    int tmp = _ScrollBar.Value - e.Delta;
                    if (tmp < _ScrollBar.Minimum)
                        _ScrollBar.Value = _ScrollBar.Minimum;
                    else if (tmp > _ScrollBar.Maximum - this.Height)
                        _ScrollBar.Value = Math.Max(_ScrollBar.Minimum, _ScrollBar.Maximum - this.Height);
                    else
                        _ScrollBar.Value = tmp;

                    Invalidate();
                }
            }

            CheckPageLabelChanged(true);
            // Wheel events outside both this control and the scroll bar go on to the input
            // manager.
            if (!this.Bounds.Contains(e.Location) && !_ScrollBar.Bounds.Contains(e.Location))
                Redline.Core.InputManager.MouseWheel(this, e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Passes an empty point with zero offset and repaints only when the model reports a
            // change.
            if (this._BEXFile.GetItemMouseInfo(Point.Empty, 0))
                Invalidate();

            if (this._PreviewDropDown != null && !this._PreviewDropDown.IsMouseOver)
            {
                this._PreviewDropDown.Close();
                this._IsHovering = false;
            }
        }

        #region External Methods

        private void ESCKeyPressed()
        {
            if (_BEXFile != null)
                _BEXFile.ClearSelection();
        }

        /// <summary>
        /// Moves the cursor to the given page of the given file and scrolls it into view if
        /// ShowContents succeeds.
        /// </summary>
        internal void ActivateDocumentAndPage(string filePath, int pageIndex)
        {
            if (_BEXFile.ShowContents(filePath, pageIndex, true, true))
            {
                UpdateScrollPos();
            }
        }

        internal void UpdateScrollPos()
        {
            UpdateScrollPos(_BEXFile.CursorPageSetItem);
        }

        /// <summary>
        /// Smoothly scrolls so the target shows: thumbnail bounds for pages, selection bounds for
        /// category items. With value 500, height 400 and an item spanning 950 to 1050, the bottom
        /// is 150 below the view, so the scroll moves 150.
        /// </summary>
        internal void UpdateScrollPos(PageSetItem pTarget)
        {
            int ys, ye, dif;
            if (pTarget.IsCategoryItem() == false)
                ys = pTarget.ThumbnailBox.Top;
            else
                ys = pTarget.SelectionBox.Top;
            if (pTarget.IsCategoryItem() == false)
                ye = pTarget.ThumbnailBox.Bottom;
            else
                ye = pTarget.SelectionBox.Bottom;
            if (pTarget.IsCategoryItem() == false)
                dif = pTarget.ThumbnailBox.Height;
            else
                dif = pTarget.SelectionBox.Height;

            // Cases in order: top above the view aligns the top; bottom below the view aligns the
            // bottom when the item fits; an item taller than the view aligns its top; otherwise
            // the scroll distance is cleared.
            if (ys < _ScrollBar.Value)
                StartSmoothScroll(ys - _ScrollBar.Value, true);
            else if ((ye > (_ScrollBar.Value + this.Height)) && dif < this.Height)
                StartSmoothScroll(ye - (_ScrollBar.Value + this.Height), true);
            else if ((dif > this.Height) && ye > (_ScrollBar.Value + this.Height))
                StartSmoothScroll(ys - (_ScrollBar.Value), true);
            else
                StartSmoothScroll(0, false);

            Invalidate();
        }

        /// <summary>
        /// Returns the items inside the visible range, or null before DoInit.
        /// </summary>
        internal List<PageSetItem> GetPageSetItemsView()
        {
            if (_BEXFile != null)
                return _BEXFile.GetPageSetItemsInRange(_ScrollBar.Value, _ScrollBar.Value + this.Height);
            return null;
        }

        /// <summary>
        /// Like UpdateScrollPos, but uses the union of the thumbnail and selection boxes for pages
        /// and computes an absolute target value; -1 means the item already shows and no scroll
        /// starts.
        /// </summary>
        internal void VerifyPageVisible(PageSetItem psi)
        {
            int ys, ye, dif;
            ys = Math.Min(psi.ThumbnailBox.Top, psi.SelectionBox.Top);
            if (psi.IsCategoryItem())
                ys = psi.SelectionBox.Top;

            ye = Math.Max(psi.ThumbnailBox.Bottom, psi.SelectionBox.Bottom);
            if (psi.IsCategoryItem())
                ye = psi.SelectionBox.Bottom;

            dif = -1;
            if (ys < _ScrollBar.Value)
                dif = ys;
            else if (ye > (_ScrollBar.Value + this.Height))
                dif = Math.Min(ye - this.Height, _ScrollBar.Maximum);

            if (dif >= 0)
                StartSmoothScroll(dif - _ScrollBar.Value, true);
        }

        #endregion

        #region Cleanup of Temp PageSet Vector Files

        /// <summary>
        /// Trims the on-disk thumbnail cache: when the .bxc files under the temp path total more
        /// than 104857600 bytes (100 MiB), files are deleted from the oldest write time up until
        /// the total is under that limit.
        /// </summary>
        internal void CleanupOldPageSetTempFiles()
        {
            try
            {
                // prevents cleanup code from running when not neccessary.
                if (PageSetItemImageCache.DiskCacheWritten == false)
                    return;

                string tempPath = _BEXFile.TempPathBase;
                if (Directory.Exists(tempPath))
                {

                    long totalSize = 0;
                    List<FileInfo> fileInfos = new List<FileInfo>();
                    string[] fileNames = Directory.GetFiles(tempPath, "*.bxc", SearchOption.AllDirectories);
                    foreach (var fileName in fileNames)
                    {
                        // A file that cannot be read is reported and left out of both the list and
                        // the total.
                        try
                        {
                            FileInfo fi = new FileInfo(fileName);
                            fileInfos.Add(fi);
                            totalSize += fi.Length;
                        }
                        catch (Exception e)
                        {
                            PDFUtil.Report.Err(e);
                        }
                    }

                    if (totalSize > 104857600L)
                    {
                        fileInfos.Sort(new FileInfoComparer_LastAccessDescending());

                        // Size is subtracted and the entry removed even when deleting fails, so
                        // the loop always ends.
                        while (totalSize > 104857600L && fileInfos.Count > 0)
                        {
                            FileInfo fileInfo = (FileInfo)fileInfos[fileInfos.Count - 1];

                            totalSize -= fileInfo.Length;

                            try
                            {
                                fileInfo.Delete();
                            }
                            catch
                            {
                            }
                            fileInfos.RemoveAt(fileInfos.Count - 1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Sorts by last write time, newest first, with nulls last, so the end of the sorted list
        /// holds the oldest files.
        /// </summary>
        protected class FileInfoComparer_LastAccessDescending : Comparer<FileInfo>
        {
            public override int Compare(FileInfo x, FileInfo y)
            {
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return 1;
                else if (y == null)
                    return -1;

                return (x.LastWriteTime.CompareTo(y.LastWriteTime)) * -1;
            }
        }

        #endregion

        #region Label Editing
        public void RenamePageLabel()
        {
            RenamePageLabelInternal();
        }

        /// <summary>
        /// Opens the inline editor over the cursor's page label, bottom-aligned to the label box at
        /// the current scroll offset, only when the page's document allows editing and the item has
        /// a label box.
        /// </summary>
        internal void RenamePageLabelInternal()
        {
            PageSetItem psi = _BEXFile.CursorPageSetItemInStack;
            if (psi != null)
            {
                Document pDoc = psi.GetDocument(false, false);
                if (pDoc != null)
                {
                    DradeZa.Security.DocSecurityFlags docsec = pDoc.DocSecurityFlags;
                    if (docsec.CanEdit)
                    {
                        if (psi != null)
                        {
                            Rectangle rect = psi.PageLabelEditBox;
                            if (!rect.IsEmpty)
                            {
                                _textBoxEditLabel.Location = new Point(rect.Location.X, rect.Location.Y + rect.Height - _textBoxEditLabel.Height - GetScrollingOffset());
                                _textBoxEditLabel.Width = rect.Width;
                                _textBoxEditLabel.Text = psi.PageLabel;
                                _textBoxEditLabel.Visible = true;
                                _textBoxEditLabel.Focus();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the label editor; when accepted and the text differs from the catalog label,
        /// writes it to the page inside a transaction. The editor is hidden and focus returns to
        /// the view in every case where it was visible, even when the document cannot be edited.
        /// </summary>
        private void CheckPageLabelChanged(bool accepted)
        {
            if (_textBoxEditLabel.Visible)
            {
                PageSetItem psi = _BEXFile.CursorPageSetItemInStack;
                if (psi != null)
                {
                    Document pDoc = psi.GetDocument(false, false);
                    if (pDoc != null)
                    {
                        DradeZa.Security.DocSecurityFlags docsec = pDoc.DocSecurityFlags;
                        if (docsec.CanEdit)
                        {
                            if (accepted)
                            {
                                // Set the label on the document catalog
                                if (_textBoxEditLabel.Text != pDoc.DocCatalog.Pages[psi.PageIndex].PageLabel(true))
                                {
                                    pDoc.TransactionStart(Mirilix.Properties.Resources.StrEditPageLabel, DradeZa.DocTransRebuildEnum.doc);
                                    bool success = false;
                                    try
                                    {
                                        List<int> pgSeq = new List<int>();
                                        pgSeq.Add(psi.PageIndex);
                                        // Sets a label with no sequence style on just this page's
                                        // index.
                                        if (pDoc.DocCatalog.SetPageLabels(pgSeq, Mirilix.Types.Core.SequenceStyle.None, _textBoxEditLabel.Text, 0, false))
                                            success = true;

                                        Redline.Core.RefreshDocument();
                                    }
                                    finally
                                    {
                                        // The transaction ends only when SetPageLabels succeeded
                                        // and is cancelled otherwise, including when an exception
                                        // leaves the try block.
                                        if (success)
                                        {
                                            pDoc.TransactionEnd();
                                            if (Redline.Core.FindDocumentContext(pDoc) == null)
                                                Redline.Core.Documents.ActivateNewDocument(pDoc);
                                            // Posted with BeginInvoke so the scroll update runs
                                            // after this handler and the refresh, once the layout
                                            // reflects the new label.
                                            BeginInvoke(new Handler(UpdateScrollPos));

                                            Redline.Core.RefreshDisplay();
                                        }
                                        else
                                            pDoc.TransactionCancel(true);
                                    }
                                }
                            }
                        }
                    }
                }

                _textBoxEditLabel.Visible = false;
                Focus();
            }
        }

        /// <summary>
        /// Escape discards the edit and Enter commits it; both hide the editor.
        /// </summary>
        private void OnKeyDown_NameLabel(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Escape:
                    CheckPageLabelChanged(false);
                    break;

                case Keys.Return:
                    CheckPageLabelChanged(true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Losing focus commits the edit, so clicking elsewhere keeps the typed label.
        /// </summary>
        private void OnLeave_NameLabel(object sender, EventArgs e)
        {
            CheckPageLabelChanged(true);
        }
        #endregion

        #region Misc Routines
        /// <summary>
        /// Stops drawing items in OnPaint and drops the render thread reference, so paints no
        /// longer post render thread starts.
        /// </summary>
        internal void TriggerCopyViewFinished()
        {
            _CopyViewFinished = true;
            _RenderThread = null;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Inline page label editor, limited to 250 characters and hidden until a rename starts.
        /// </summary>
        private TextBox _textBoxEditLabel;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._textBoxEditLabel = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxEditLabel
            // 
            this._textBoxEditLabel.Location = new System.Drawing.Point(3, 3);
            this._textBoxEditLabel.MaxLength = 250;
            this._textBoxEditLabel.Name = "textBoxEditLabel";
            this._textBoxEditLabel.Size = new System.Drawing.Size(100, 22);
            this._textBoxEditLabel.TabIndex = 1;
            this._textBoxEditLabel.Visible = false;
            this._textBoxEditLabel.KeyDown += new KeyEventHandler(OnKeyDown_NameLabel);
            this._textBoxEditLabel.Leave += new EventHandler(OnLeave_NameLabel);
            // 
            // PageSetView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textBoxEditLabel);
            this.DoubleBuffered = true;
            this.Name = "PageSetView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
