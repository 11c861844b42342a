/*
 * Lays out, paints and drives a grid of rows under a header of columns, and handles selection,
 * scrolling, column resizing, column reordering and sorting. In Auto group style, Rebuild
 * regenerates the top-level rows by grouping the flat auto-node list under new TLTree parents, one
 * per distinct caption in the active column, and then sorts them; in Manual style it reorders the
 * nodes that were added directly by their active-column sub-items. Rebuild finishes with
 * RebuildLocations, which places the columns, asks every top-level node to lay itself out, and
 * then sizes, shows or hides the scroll bars, running again whenever that changes the usable area.
 * Mouse, keyboard and API selection paths share the selected list, two pivots and a tree-mode
 * flag, and the paths that fire events report through NotifySelectionChanged. Scroll offsets are
 * kept as zero or negative values, the negation of the scroll bars' Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.UI;
using Mirilix.Utilities.Properties;
using Mirilix.Core.Utilities;

namespace Mirilix.Utilities.GUI.TreeListView
{
    /// <summary>
    /// A user control that owns its columns, its top-level rows, the selection and both scroll
    /// bars. Nodes and columns attach themselves to the view through AttachToView and call back
    /// into it through the internal Raise methods and NotifySelectionChanged.
    /// </summary>
    public class TLView : UserControl
    {
        #region Enums and delegates

        /// <summary>
        /// Passed to OnSelectedNodesChanged to tell where a change came from.
        /// NotifySelectionChanged repaints at once with Refresh for Keyboard and only invalidates
        /// for the other two values.
        /// </summary>
        public enum ChangeMethodEnum
        {
            Mouse,
            Keyboard,
            Unknown
        }

        /// <summary>
        /// Auto makes Rebuild rebuild m_oNodes from the auto nodes grouped by active-column
        /// caption. Manual makes Rebuild sort the nodes added with AddManualNode. NONE matches
        /// neither case in Rebuild, so Rebuild then only lays the rows out again.
        /// </summary>
        public enum GroupStyleEnum
        {
            Auto,
            Manual,
            NONE
        }

        public delegate void TLHandler();
        public delegate void TLNodeHandler(TLNode pSender);
        public delegate void TLSubItemMouseHandler(ATLSubItem pSender, MouseEventArgs e);
        public delegate void TLBeforeDeleteHandler(TLNode pSender, BeforeDeleteEventArgs e);
        public delegate void TLSubItemCheckBoxHandler(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e);
        public delegate void TLNodeListHandler(List<TLNode> pNodes);
        public delegate void TLNodeListMethodHandler(List<TLNode> pNodes, ChangeMethodEnum pMethod);
        /// <summary>
        /// Receives the clicked column's drop-down button rectangle, the column and its index;
        /// raised from OnScrollTimerEvent after a header drop-down click.
        /// </summary>
        public delegate void DropDownButtonHander(Rectangle pButtonRect, TLColumn pColumn, int pIndex);
        /// <summary>
        /// Used by OnBeforeMouseWheel: a false return stops the wheel event before any scrolling
        /// happens.
        /// </summary>
        public delegate bool MouseEventBoolHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// Carries a Cancel flag that starts false and that a TLBeforeDeleteHandler can set.
        /// </summary>
        public class BeforeDeleteEventArgs
        {
            public BeforeDeleteEventArgs()
            {
                m_bCancel = false;
            }
            private bool m_bCancel;
            public bool Cancel { get { return m_bCancel; } set { m_bCancel = value; } }
        }

        /// <summary>
        /// Handlers receive the view's own selected-node list object, not a copy, together with the
        /// method that caused the change.
        /// </summary>
        public event TLNodeListMethodHandler OnSelectedNodesChanged;
        public event TLNodeHandler OnNodeCollapseChanged;
        public event TLSubItemMouseHandler OnSubItemMouseDown;
        public event TLSubItemCheckBoxHandler OnSubItemCheckBoxCheckChanged;
        public event TLHandler OnColumnResize;
        public event TLHandler OnColumnReorder;
        public event TLHandler OnVorHScroll;
        public event DropDownButtonHander OnDropDownButtonClick;
        /// <summary>
        /// With several handlers attached, the delegate call returns the value of the last handler
        /// invoked, so only that handler's answer decides whether the wheel scrolls.
        /// </summary>
        public event MouseEventBoolHandler OnBeforeMouseWheel;

        // Extension Models
        public event KeyEventHandler OnKeyDownExtra;
        /// <summary>
        /// Raised from OnTLViewKeyUp for every released key except the four arrow keys.
        /// </summary>
        public event KeyEventHandler OnKeyUpExtra;

        // UI Extensions
        public event TLNodeHandler OnHighlightNode;
        public event TLHandler OnHighlightEmptySpace;

        /// <summary>
        /// DeadZone is what FindNodeFromPoint reports when no node is under the point; ResizeZone
        /// is reported whenever the pointer was last seen over a column divider, whatever the
        /// point; FirstHalf and LastHalf are the default split of a row when thirds are not
        /// requested.
        /// </summary>
        public enum MouseNodePositionEnum
        {
            FirstHalf,
            LastHalf,
            DeadZone,
            ResizeZone,
            // The thirds of a node, reported by FindNodeFromPoint in thirds
            Top,
            Middle,
            Bottom,
            // Below the last row, reported by FindNodeFromPoint in thirds
            BelowLast
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TLView()
        {
            // Keeps OnTLViewResize from calling RebuildLocations while the lists and fields below
            // are still null; it is switched back on near the end of the constructor, once they
            // exist.
            m_bRebuildLocationsEnabled = false;
            InitializeComponent();

            m_eGroupStyle = GroupStyleEnum.Auto;

            m_fDpiX = 96f;
            m_fDpiY = 96f;
            m_bCTRLDown = false;
            m_bSHIFTDown = false;

            m_oColumns = new List<TLColumn>();
            m_oAutoNodes = new List<TLNode>();
            m_oNodes = new List<TLNode>();
            m_bWordWrap = true;
            // The initial active column is 1; the paint code and ActiveColumn fall back to the
            // last column when fewer columns exist.
            m_iActiveColumn = 1;
            m_bMouseDown = false;
            m_bResizing = false;
            m_bResizingLastEdge = false;
            m_bInResizeZone = false;
            m_oSelectedNodes = new List<TLNode>();
            m_oSelectionPivot = null;
            m_oClickPivot = null;
            m_bAllowTreeSelection = false;
            m_bAllowTreeRightClick = false;
            m_bForceSelectionPivotReset = false;
            m_bShowHeader = true;
            m_bAllowHeaderReorder = false;
            m_bShowTotals = false;
            m_bPostPaint = false;
            m_bHighlightOnMouseOver = false;
            m_bDrawLastColumnDivider = true;
            m_bRebuildLocationsEnabled = true;
            m_iVerticalOffset = 0;
            m_iHorizontalOffset = 0;
            m_bSortAscending = true;
            m_bFilteringEnabled = false;
            // The timer is not used for scrolling: HeaderMouseUp starts it when a column's
            // drop-down button is clicked, and its first tick stops it and raises
            // OnDropDownButtonClick, so the event is raised from the message loop after the
            // mouse-up handling has finished.
            m_oScrollTimer = new System.Windows.Forms.Timer();
            m_oScrollTimer.Interval = 10;
            m_oScrollTimer.Tick += OnScrollTimerEvent;

            // Column indexes registered through AddSortableColumn; only for these does Rebuild
            // sort group children and a repeated header click reverse each row's children.
            m_oHashHasChildColumn = new HashSet<int>();

            m_bSuspendRebuild = false;

            // Replaces the fixed 21-pixel sizes from InitializeComponent with the system scroll
            // bar metrics; OnTLViewLoad then sizes the panels to match.
            vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            hScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
            // The wheel goes through OnControlMouseWheel, where OnBeforeMouseWheel can veto it
            // before the view scrolls.
            MouseWheel += OnControlMouseWheel;
            // A font change invalidates the cached text height and the bold header font, so
            // OnParentFontChanged rebuilds both and lays the rows out again.
            FontChanged += OnParentFontChanged;

            ShowNodesWithNoChildren = false;
            SortItems = true;
            SortChildren = false;
            ChildrenSortComparison = null;
            m_bUseUITheme = false;
            m_bDrawTreeSeparators = false;
            m_bUseBoldAllColumns = false;
            // Bold copy of the control font used for header captions; it is owned by the view and
            // replaced in OnParentFontChanged.
            m_oBoldFnt = new Font(this.Font, FontStyle.Bold);
            // -1 marks that no layout has run yet; RebuildLocations stores the total content
            // height here.
            m_iPreferredHeight = -1;

            m_oToolTip = new ToolTip();
            // The tip stays 2 seconds when shown on hover, appears after half a second and
            // reappears after a tenth of a second; ShowToolTip passes its own 3-second duration.
            m_oToolTip.AutoPopDelay = (int)TimeSpan.FromSeconds(2).TotalMilliseconds;
            m_oToolTip.InitialDelay = (int)TimeSpan.FromSeconds(0.5).TotalMilliseconds;
            m_oToolTip.ReshowDelay = (int)TimeSpan.FromSeconds(0.1).TotalMilliseconds;
            m_oToolTip.ShowAlways = true;
            m_oToolTip.UseAnimation = true;
            m_oToolTip.UseFading = true;
            m_oToolTip.StripAmpersands = true;
        }

        /// <summary>
        /// Shows pToolTipText for 3 seconds only when the control has a Parent. ToolTip.Show treats
        /// the point as relative to the Parent's client area, and the point is first moved down by
        /// 25 units scaled through FormsUtil.ScaleUIHiRes.
        /// </summary>
        public void ShowToolTip(PointF pScreenPosition, string pToolTipText)
        {
            int time = (int)TimeSpan.FromSeconds(3).TotalMilliseconds;
            if (Parent != null)
            {
                pScreenPosition.Y += FormsUtil.ScaleUIHiRes(25);
                m_oToolTip.Show(pToolTipText, Parent, Point.Truncate(pScreenPosition), time);
            }
        }

        /// <summary>
        /// Does nothing without a Parent; otherwise it hides the tip shown on the Parent and passes
        /// this control's handle to FormsUtil.ResetMouseHover.
        /// </summary>
        public void HideToolTip()
        {
            if (Parent != null)
            {
                m_oToolTip.Hide(Parent);
                FormsUtil.ResetMouseHover(Handle);
            }
        }

        #endregion

        #region Member Variables

        GroupStyleEnum m_eGroupStyle;
        List<TLColumn> m_oColumns;
        /// <summary>
        /// Flat list filled by AddAutoNode and InsertAutoNode. These nodes are never painted from
        /// this list directly: in Auto style Rebuild places each of them under a generated TLTree
        /// in m_oNodes.
        /// </summary>
        List<TLNode> m_oAutoNodes;

        /// <summary>
        /// When set, replaces sortTLNode as the order of the generated group rows in Auto style;
        /// Rebuild still reverses the sorted list when sorting descending.
        /// </summary>
        public Comparison<TLNode> AutoNodeComparison { get; set; }

        /// <summary>
        /// The top-level rows that are laid out, painted, hit-tested and navigated. In Auto style
        /// Rebuild clears and refills this list each time, so nodes added with AddManualNode do not
        /// survive an Auto rebuild.
        /// </summary>
        protected List<TLNode> m_oNodes;
        /// <summary>
        /// Index of the column that drives grouping and sorting and is highlighted in the header;
        /// OnPaint and ActiveColumn tolerate it being past the end.
        /// </summary>
        int m_iActiveColumn;
        bool m_bWordWrap;

        Point m_oLastMouseLocation;
        /// <summary>
        /// True from a mouse-down inside a divider's resize zone until mouse-up or mouse-leave;
        /// while true, HeaderMouseMove changes a column width.
        /// </summary>
        bool m_bResizing;
        /// <summary>
        /// Column whose left edge, or whose right edge when m_bResizingLastEdge is set, lies under
        /// the pointer; HeaderMouseMove sets it together with m_bInResizeZone.
        /// </summary>
        int m_iResizeColumn;
        bool m_bResizingLastEdge;
        bool m_bMouseDown;
        /// <summary>
        /// Set by HeaderMouseMove when the pointer is within 5 pixels of a divider; HeaderMouseDown
        /// reads it to decide whether a press starts a resize.
        /// </summary>
        bool m_bInResizeZone;

        public VScrollBar vScrollBar;
        public HScrollBar hScrollBar;

        /// <summary>
        /// Docked on the right, panel1 holds the vertical scroll bar and panel2. RebuildLocations
        /// shows and hides panel1 rather than the scroll bar, and AdjustedWidth subtracts panel1's
        /// width while it is visible.
        /// </summary>
        System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Corner filler under the vertical scroll bar inside panel1; RebuildLocations shows it
        /// only while the horizontal bar is visible.
        /// </summary>
        System.Windows.Forms.Panel panel2;

        private IContainer components = null;

        /// <summary>
        /// The selection. Most paths re-sort it with List.Sort, so its order is TLNode's default
        /// ordering rather than click order; SelectedNode, PrevNode and NextNode depend on that
        /// order.
        /// </summary>
        protected List<TLNode> m_oSelectedNodes;
        TLNode m_oSelectionPivot;    // Used by shift-control-a
        TLNode m_oClickPivot;        // Used by shift-click
        /// <summary>
        /// True once a TLTree and its children have been selected as one unit. While it is set,
        /// AddNode and RemoveNode act on whole enclosing trees and NextNode steps from the last
        /// selected TLTree.
        /// </summary>
        bool m_bForceSelectionPivotReset;
        public TLNode PivotNode { get { return m_oSelectionPivot; } }
        bool m_bAllowTreeSelection;
        bool m_bAllowTreeRightClick;
        bool m_bShowHeader;
        bool m_bAllowHeaderReorder;
        bool m_bShowTotals;
        bool m_bPostPaint;
        bool m_bHighlightOnMouseOver;
        TLNode m_oHighlightNode;
        /// <summary>
        /// Besides drawing a divider after the last visible column, this also creates a resize zone
        /// on that column's right edge in HeaderMouseMove.
        /// </summary>
        protected bool m_bDrawLastColumnDivider;

        bool m_bRebuildLocationsEnabled;
        /// <summary>
        /// Zero or negative: the rows are shifted up by this many pixels, and it always equals
        /// minus vScrollBar.Value whenever the two are synchronised.
        /// </summary>
        int m_iVerticalOffset;
        /// <summary>
        /// Zero or negative horizontal shift, kept as minus hScrollBar.Value.
        /// </summary>
        int m_iHorizontalOffset;
        /// <summary>
        /// Current sort direction; a click on a new header resets it to ascending and a click on
        /// the active header toggles it.
        /// </summary>
        bool m_bSortAscending;
        bool m_bFilteringEnabled;

        /// <summary>
        /// Modifier flags taken from the last KeyDown; any KeyUp and losing focus clear both.
        /// </summary>
        bool m_bCTRLDown;
        bool m_bSHIFTDown;

        /// <summary>
        /// Wall-clock durations, measured with DateTime.Now, of the last RebuildLocations and the
        /// last OnPaint.
        /// </summary>
        internal double lastLayoutSeconds;
        internal double lastPaintSeconds;

        System.Windows.Forms.Timer m_oScrollTimer;
        /// <summary>
        /// Column whose drop-down button was clicked; stored by HeaderMouseUp and read when the
        /// timer ticks.
        /// </summary>
        int m_iDDBColumn;

        private HashSet<int> m_oHashHasChildColumn;

        private bool m_bSuspendRebuild;

        /// <summary>
        /// Stored by UpdateDPI; both start at 96.
        /// </summary>
        private float m_fDpiX;
        private float m_fDpiY;

        protected bool m_bUseUITheme;
        private Font m_oBoldFnt;
        private ToolTip m_oToolTip;

        /// <summary>
        /// Where the last press happened; a header drag starts only once the pointer moves more
        /// than 8 pixels away from it on either axis.
        /// </summary>
        Point m_oMouseDownLocation;
        bool m_bColumnDragging;
        /// <summary>
        /// -1 when no drop marker is shown; otherwise the index of the column before which the
        /// dragged column would be inserted, or the last visible index plus one to mean after the
        /// last column.
        /// </summary>
        int m_iDropColumnIndex = -1;
        /// <summary>
        /// Column under the last press in the header, or -1 when the press was outside the header
        /// or the drag was cancelled with Escape.
        /// </summary>
        int m_iDragColumnIndex = -1;

        #endregion

        #region Paint

        /// <summary>
        /// Paints the rows first, clipped below the header, then an optional post-paint pass, and
        /// finally the header on top with the clip removed. With no columns it returns before
        /// drawing anything, and the finally block still calls base.OnPaint so Paint subscribers
        /// run.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (m_oColumns.Count == 0)
                {
                    return;
                }

                DateTime t = DateTime.Now;
                Graphics g = e.Graphics;
                // Clamps the active column after columns were removed and stores the clamped
                // value; for example, with 3 columns an index of 5 becomes 2.
                if (m_iActiveColumn >= m_oColumns.Count)
                    m_iActiveColumn = m_oColumns.Count - 1;
                TLColumn oActiveColumn = m_oColumns[m_iActiveColumn];

                if (m_bShowHeader)
                {
                    // Rows are clipped to the band from the bottom of the header down to the
                    // bottom of the control, narrowed by AdjustedWidth, so a row scrolled upward
                    // cannot draw over the header.
                    using (Region clipRegion = new Region(new Rectangle(0, StandardTextHeight, AdjustedWidth, this.Height - StandardTextHeight)))
                    {
                        e.Graphics.Clip = clipRegion;
                    }
                }

                // A row is painted when any part of its rectangle plus body height lies between 0
                // and Height. For example, Y -30 with height 20 and body 15 gives -30 + 35 = 5 >
                // 0, so the row is still painted.
                foreach (TLNode node in m_oNodes)
                {
                    var rect = node.Rectangle;
                    var totalHeight = rect.Height + node.GetBodyHeight();
                    if (rect.Y + totalHeight > 0 && rect.Y < Height)
                    {
                        node.Paint(g);
                    }
                }

                // The post-paint pass runs after every row has been painted, so what a node draws
                // here lies over all rows, including later ones.
                if (m_bPostPaint)
                {
                    foreach (TLNode node in m_oNodes)
                    {
                        var rect = node.Rectangle;
                        var totalHeight = rect.Height + node.GetBodyHeight();
                        if (rect.Y + totalHeight > 0 && rect.Y < Height)
                        {
                            node.PostPaint(g);
                        }
                    }
                }

                if (m_bShowHeader)
                {
                    e.Graphics.ResetClip();

                    // Fill Background
                    RectangleF headerRect = new RectangleF(0, 0, AdjustedWidth, StandardTextHeight);
                    // The brush is created and disposed even when the UI theme suppresses the
                    // background fill.
                    Brush brush = new SolidBrush(GetEnabledAwareColor(ColorUtil.BB_COLOR_TABLE.ToolStripGradientBegin));
                    if (!m_bUseUITheme)
                    {
                        g.FillRectangle(brush, headerRect);
                    }
                    brush.Dispose();

                    TLColumn sortColumn = null;
                    // With sorting on, the active column's header gets the selection color,
                    // starting 1 pixel right of its left edge for every column except index 0.
                    if (SortItems)
                    {
                        // Fill selection
                        sortColumn = m_oColumns[m_iActiveColumn];
                        brush = new SolidBrush(GetEnabledAwareColor(ColorUtil.BB_COLOR_TABLE.Selection));
                        g.FillRectangle(brush, new Rectangle(sortColumn.X + (m_iActiveColumn > 0 ? 1 : 0), 0, sortColumn.Width - (m_iActiveColumn > 0 ? 1 : 0), StandardTextHeight));
                        brush.Dispose();
                    }

                    // Index of the last visible column: it receives the trailing divider, and one
                    // past it means dropping after the last column.
                    int lastVisibleColumnNonReoderableOffset = GetLastVisibleColumnIndex();

                    // Draw columns
                    for (int j = 0; j < m_oColumns.Count; j++)
                    {
                        TLColumn column = m_oColumns[j];
                        if (column.Visible)
                        {
                            bool selectedColumn = j == m_iActiveColumn;

                            // Space reserved on the right of the caption: 20 pixels for the sort
                            // arrow on the active column, plus the drop-down button width minus 1,
                            // plus 2, when filtering is on. For example, an active column 120 wide
                            // with a 16-pixel button leaves 120 - 20 - 17 = 83 pixels for the
                            // caption.
                            var widthOffset = 0;
                            if (selectedColumn)
                            {
                                widthOffset = 20;
                            }

                            // Draw Filter indicator
                            if (column.Filtered)
                            {
                                // Highlight the column
                                var selectionRect = new Rectangle(column.X + 1, 0, column.Width - 1, StandardTextHeight);
                                brush = new SolidBrush(GetEnabledAwareColor(ColorUtil.BB_COLOR_TABLE.ToolbarHighlight));
                                g.FillRectangle(brush, selectionRect);
                                brush.Dispose();
                            }

                            if (m_bFilteringEnabled)
                            {
                                // The button rectangle is shrunk by 1 pixel each way, and the
                                // image is centred in it and then moved 1 pixel right and down.
                                var filterIconDropDownRect = column.DropDownButtonRectangle;
                                filterIconDropDownRect.Width -= 1;
                                filterIconDropDownRect.Height -= 1;

                                // draw the drop down button
                                var buttonImage = Resources.DropdownButton;
                                var imageWidth = buttonImage.Width;
                                var imageHeight = buttonImage.Height;
                                var imageLocation = new Point((filterIconDropDownRect.Width - imageWidth) / 2 + filterIconDropDownRect.X + 1,
                                    (filterIconDropDownRect.Height - imageHeight) / 2 + filterIconDropDownRect.Y + 1);

                                g.DrawImage(buttonImage, new Rectangle(imageLocation.X, imageLocation.Y, imageWidth,
                                    imageHeight));

                                var pen = ColorUtil.BB_COLOR_TABLE.PenControlHighlight;
                                // Separator drawn at the left edge of the drop-down button, across
                                // the header height.
                                g.DrawLine(pen, filterIconDropDownRect.X, 0, filterIconDropDownRect.X, StandardTextHeight - 1);

                                // need to add space for dropbox
                                widthOffset += filterIconDropDownRect.Width + 2;
                            }

                            Color itemColor = selectedColumn ? ColorUtil.BB_COLOR_TABLE.SelectedTextColor : GetForeColor();
                            Rectangle rect = new Rectangle(column.X, 0, column.Width - widthOffset, StandardTextHeight);

                            // draw the caption
                            DrawingUtil.DrawText(g, m_oBoldFnt, column.Text, rect, itemColor, true, false);

                            // Every visible column not starting at X 0 gets a dotted divider on
                            // its left edge that runs down through the row area to AdjustedHeight,
                            // drawn after the rows so it lies over them.
                            if (column.X != 0)
                            {
                                g.DrawLine(dividerPen, column.X, 0, column.X, AdjustedHeight);
                            }

                            // The trailing divider sits on the right edge of the last visible
                            // column only.
                            if (m_bDrawLastColumnDivider && j == lastVisibleColumnNonReoderableOffset)
                            {
                                g.DrawLine(dividerPen, column.X + column.Width, 0, column.X + column.Width, AdjustedHeight);
                            }

                            // A downward triangle marks the drop position at the target column's
                            // left edge; for a column at X 0 it is moved 3 pixels right.
                            if (j == m_iDropColumnIndex)
                            {
                                // Indicate where the Dropped Column will be inserted
                                if (column.X > 0)
                                {
                                    DrawingUtil.DrawTriangle(
                                        g,
                                        ColorUtil.BB_COLOR_TABLE.ForeColor,
                                        TriangleDirectionEnu.Down,
                                        new Point(
                                            column.X, 3), 3
                                    );
                                }
                                else
                                {
                                    DrawingUtil.DrawTriangle(
                                        g,
                                        ColorUtil.BB_COLOR_TABLE.ForeColor,
                                        TriangleDirectionEnu.Down,
                                        new Point(column.X + 3, 3), 3
                                    );
                                }
                            }
                        }
                    }

                    // A drop index one past the last visible column is not matched by the loop
                    // above, so its marker is drawn at that column's right edge.
                    if (m_iDropColumnIndex == lastVisibleColumnNonReoderableOffset + 1)
                    {
                        // dropping after the last column
                        TLColumn column = m_oColumns[lastVisibleColumnNonReoderableOffset];
                        DrawingUtil.DrawTriangle(
                            g,
                            ColorUtil.BB_COLOR_TABLE.ForeColor,
                            TriangleDirectionEnu.Down,
                            new Point(column.X + column.Width, 3), 3
                        );
                    }

                    // The arrow's left edge sits 16 pixels inside the active column's right edge,
                    // less the drop-down width plus 2 when filtering; it is skipped when that
                    // point falls at or left of the column's X, so narrow columns show no arrow.
                    // fiveCenter centres a 7-row arrow vertically: with a header height of 21 the
                    // arrow spans y 7 to 13.
                    if (SortItems)
                    {
                        // Draw sort indicator
                        int sortAttributeX = sortColumn.X + sortColumn.Width - 16;
                        int fiveCenter = (StandardTextHeight - 7) / 2;
                        if (m_bFilteringEnabled)
                        {
                            sortAttributeX -= oActiveColumn.DropDownButtonRectangle.Width + 2;
                        }
                        if (sortAttributeX > oActiveColumn.X)
                        {
                            // Descending draws a horizontal top edge with sides meeting below, a
                            // downward arrow; ascending draws a horizontal bottom edge with sides
                            // meeting above, an upward arrow.
                            if (!m_bSortAscending)
                            {
                                g.DrawLine(Pens.White, sortAttributeX + 7, fiveCenter, sortAttributeX + 4, fiveCenter + 6);
                                g.DrawLine(SystemPens.ControlDarkDark, sortAttributeX, fiveCenter, sortAttributeX + 7, fiveCenter);
                                g.DrawLine(SystemPens.ControlDarkDark, sortAttributeX, fiveCenter, sortAttributeX + 3, fiveCenter + 6);
                            }
                            else
                            {
                                g.DrawLine(SystemPens.ControlDarkDark, sortAttributeX, fiveCenter + 6, sortAttributeX + 3, fiveCenter);
                                g.DrawLine(Pens.White, sortAttributeX, fiveCenter + 6, sortAttributeX + 7, fiveCenter + 6);
                                g.DrawLine(Pens.White, sortAttributeX + 7, fiveCenter + 6, sortAttributeX + 4, fiveCenter);
                            }
                        }
                    }
                    // A 2-pixel line along the bottom row of the header separates it from the
                    // rows.
                    var linePen = new Pen(GetEnabledAwareColor(ColorUtil.BB_BLUE10), 2.0f);
                    g.DrawLine(linePen, 0, StandardTextHeight - 1, AdjustedWidth, StandardTextHeight - 1);
                    linePen.Dispose();
                }

                {
                    TimeSpan diff = DateTime.Now - t;
                    lastPaintSeconds = diff.TotalSeconds;
                }
            }
            finally
            {
                // Runs even after the early return or an exception, so the Paint event is still
                // raised.
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Resetting the cached height to -1 makes StandardTextHeight measure the new font on its
        /// next read. The old bold font is disposed before it is replaced, and the rows are laid
        /// out again because row and header heights depend on the text height.
        /// </summary>
        void OnParentFontChanged(object sender, EventArgs e)
        {
            m_iStandardTextHeight = -1;
            m_oBoldFnt?.Dispose();
            m_oBoldFnt = new Font(this.Font, FontStyle.Bold);
            RebuildLocations(true);
        }

        /// <summary>
        /// Matches the panels to the scroll bar sizes taken from system metrics in the constructor,
        /// so the corner filler lines up with both bars.
        /// </summary>
        void OnTLViewLoad(object sender, EventArgs e)
        {
            panel1.Width = vScrollBar.Width;
            panel2.Width = vScrollBar.Width;
            panel2.Height = hScrollBar.Height;
        }

        /// <summary>
        /// Refresh repaints before it returns, while Invalidate only queues a paint; keyboard
        /// changes use Refresh. Handlers receive the live selected list.
        /// </summary>
        internal void NotifySelectionChanged(ChangeMethodEnum pMethod)
        {
            if (pMethod == ChangeMethodEnum.Keyboard)
                Refresh();
            else
                Invalidate();

            //Update parent
            if (OnSelectedNodesChanged != null)
            {
                OnSelectedNodesChanged(m_oSelectedNodes, pMethod);
            }
        }

        /// <summary>
        /// Events can be invoked only inside the class that declares them, so nodes and sub-items
        /// raise these events through the internal Raise methods.
        /// </summary>
        internal void RaiseSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e)
        {
            if (OnSubItemMouseDown != null)
            {
                OnSubItemMouseDown(pSubItem, e);
            }
        }

        internal void RaiseSubItemCheckBoxChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            if (OnSubItemCheckBoxCheckChanged != null)
            {
                OnSubItemCheckBoxCheckChanged(pCheckBox, e);
            }
        }

        internal void RaiseNodeCollapseChanged(TLNode pNode)
        {
            if (OnNodeCollapseChanged != null)
            {
                OnNodeCollapseChanged(pNode);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Changing the style does not rebuild; it takes effect on the next Rebuild. AddAutoNode,
        /// ClearAutoNodes and RemoveAutoNode throw unless it is Auto.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupStyleEnum GroupStyle
        {
            get { return m_eGroupStyle; }
            set { m_eGroupStyle = value; }
        }

        /// <summary>
        /// When true, selecting a TLTree selects it together with its direct children, and
        /// navigation stops on TLTree rows instead of stepping over them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowTreeSelection
        {
            get { return m_bAllowTreeSelection; }
            set { m_bAllowTreeSelection = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowTreeRightClick
        {
            get { return m_bAllowTreeRightClick; }
            set { m_bAllowTreeRightClick = value; }
        }

        /// <summary>
        /// The setter neither lays out nor repaints; the flag is read by painting, by the starting
        /// Y of the first row in RebuildLocations and by the header hit tests.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowHeader
        {
            get { return m_bShowHeader; }
            set { m_bShowHeader = value; }
        }

        /// <summary>
        /// Only gates the start of a header drag in HeaderMouseMove; resizing is not affected.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowHeaderReorder
        {
            get { return m_bAllowHeaderReorder; }
            set { m_bAllowHeaderReorder = value; }
        }

        /// <summary>
        /// When set, Rebuild turns on ShowChildCount for the sub-item copies placed on each
        /// generated group row.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowTotals
        {
            get { return m_bShowTotals; }
            set { m_bShowTotals = value; }
        }

        /// <summary>
        /// Enables the second, post-paint pass in OnPaint.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PostPaint
        {
            get { return m_bPostPaint; }
            set { m_bPostPaint = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HighlightOnMouseOver
        {
            get { return m_bHighlightOnMouseOver; }
            set { m_bHighlightOnMouseOver = value; }
        }

        public TLNode HighlightNode
        {
            get { return m_oHighlightNode; }
            set { m_oHighlightNode = value; }
        }

        /// <summary>
        /// Reflect the modifiers of the last KeyDown received by the view; any KeyUp clears them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CTRLDown { get { return m_bCTRLDown; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SHIFTDown { get { return m_bSHIFTDown; } }

        private bool m_bDrawTreeSeparators;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawTreeSeparators
        {
            get { return m_bDrawTreeSeparators; }
            set { m_bDrawTreeSeparators = value; }
        }

        private bool m_bUseBoldAllColumns;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseBoldInTLTree
        {
            get { return m_bUseBoldAllColumns; }
            set { m_bUseBoldAllColumns = value; }
        }

        #endregion

        #region UI Methods

        /// <summary>
        /// Returns the view's own bold font. OnParentFontChanged and Dispose dispose it, so callers
        /// must not dispose it, and a reference kept across a font change points at a disposed
        /// font.
        /// </summary>
        internal Font GetBoldFont()
        {
            return m_oBoldFnt;
        }

        // UI Theme methods

        public void UpdateUITheme()
        {
            // The flag is never set back to false anywhere in this class, so once a theme has been
            // applied the header background fill stays off; the repaint is requested only once the
            // window handle exists.
            m_bUseUITheme = true;
            this.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;

            if (this.IsHandleCreated)
                this.Invalidate();
        }

        public bool UseUITheme
        {
            get
            {
                return m_bUseUITheme;
            }
        }

        /// <summary>
        /// Updates the DPI for this tree view so that draw calulations are scaled correctly
        /// </summary>
        /// <param name="pDpiX">The hori DPI</param>
        /// <param name="pDpiY">The vert DPI</param>
        public void UpdateDPI(float pDpiX, float pDpiY)
        {
            // Only stores the values; nothing is measured again, laid out or repainted here.
            m_fDpiX = pDpiX;
            m_fDpiY = pDpiY;
        }

        #endregion

        #region Column Methods

        /// <summary>
        /// Add Column.
        /// </summary>
        /// <param name="pColumn">Column to add.</param>
        public void AddColumn(TLColumn pColumn)
        {
            // The column is attached before it is appended at the end. Its X position is assigned
            // only by the next RebuildLocations.
            pColumn.AttachToView(this);
            m_oColumns.Add(pColumn);
        }

        /// <summary>
        /// Deletes Columns starting at pStartIndex
        /// </summary>
        /// <param name="pStartIndex">Index at which to start removing columns</param>
        public void DeleteColumns(int pStartIndex)
        {
            // Removes every column from pStartIndex to the end; a start at or past Count removes
            // nothing, and a negative start makes RemoveRange throw ArgumentOutOfRangeException.
            if (pStartIndex < m_oColumns.Count)
            {
                m_oColumns.RemoveRange(pStartIndex, m_oColumns.Count - pStartIndex);
            }
            // Going through ActiveColumnIndex triggers Rebuild(true), except when the index is
            // already 0, as after removing every column, where the setter returns before
            // rebuilding.
            if (m_iActiveColumn >= m_oColumns.Count)
                ActiveColumnIndex = 0;
        }

        /// <summary>
        /// Deletes column pColumn
        /// </summary>
        /// <param name="pColumn"></param>
        public void DeleteColumn(TLColumn pColumn)
        {
            // Removing a column that is not in the list changes nothing, and the check below then
            // leaves the active index alone.
            m_oColumns.Remove(pColumn);
            if (m_iActiveColumn >= m_oColumns.Count)
                ActiveColumnIndex = 0;
        }

        #endregion

        #region Node Methods

        /// <summary>
        /// The style check comes before the add, so on failure neither the list nor the node's
        /// attachment changes. The node appears only after the next Rebuild groups it.
        /// </summary>
        public void AddAutoNode(TLNode pNode)
        {
            if (m_eGroupStyle != GroupStyleEnum.Auto)
            {
                throw new InvalidOperationException(Localizer.CantAddAutoNodesUnlessGroupStyleIsAUTO);
            }
            else
            {
                m_oAutoNodes.Add(pNode);
            }

            pNode.AttachToView(this);
        }

        /// <summary>
        /// Unlike AddAutoNode, this does not check the group style. A negative index, or one at or
        /// past Count, appends the node instead.
        /// </summary>
        public void InsertAutoNode(int pIndex, TLNode pNode)
        {
            if (pIndex >= 0 && pIndex < m_oAutoNodes.Count)
            {
                m_oAutoNodes.Insert(pIndex, pNode);
            }
            else
            {
                m_oAutoNodes.Add(pNode);
            }
            pNode.AttachToView(this);
        }

        /// <summary>
        /// Walks the tree below pParent, or below the auto nodes when pParent is null, and returns
        /// every node that has children and is not collapsed. It recurses into collapsed nodes too,
        /// so if A is collapsed and its child B has children and is expanded, the result is [B];
        /// leaves are never returned.
        /// </summary>
        public List<TLNode> GetExpandedNodes(TLNode pParent = null)
        {
            var ret = new List<TLNode>();
            List<TLNode> children = null;
            if (pParent == null)
            {
                children = m_oAutoNodes;
            }
            else
            {
                children = pParent.Children;
            }

            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child.ChildCount > 0)
                    {
                        if (!child.Collapsed)
                        {
                            ret.Add(child);
                        }

                        ret.AddRange(GetExpandedNodes(child));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears the selection along with the auto nodes; Rebuild then empties m_oNodes because
        /// there is nothing left to group.
        /// </summary>
        public void ClearAutoNodes(bool pInvalidate)
        {
            if (m_eGroupStyle != GroupStyleEnum.Auto)
            {
                throw new InvalidOperationException(Localizer.CantAddAutoNodesUnlessGroupStyleIsAUTO);
            }
            else
            {
                m_oAutoNodes.Clear();
                m_oSelectedNodes.Clear();
                Rebuild(pInvalidate);
            }
        }

        /// <summary>
        /// A node reporting IsRootNode is removed from the auto-node list; any other node is
        /// removed from its Parent's children, and one without a Parent is not removed. Rebuild
        /// runs only when something was removed, and the return value says whether it was.
        /// </summary>
        public bool RemoveAutoNode(TLNode pNode, bool pInvalidate)
        {
            if (m_eGroupStyle != GroupStyleEnum.Auto)
            {
                throw new InvalidOperationException(Localizer.CantAddAutoNodesUnlessGroupStyleIsAUTO);
            }
            else
            {
                bool removed = false;

                if (pNode.IsRootNode())
                {
                    removed = m_oAutoNodes.Remove(pNode);
                }
                else
                {
                    TLNode parent = pNode.Parent;
                    if (parent != null)
                        removed = parent.RemoveChild(pNode);
                }

                if (removed)
                {
                    Rebuild(pInvalidate);
                }

                return removed;
            }
        }

        public void AddManualNode(TLNode pNode)
        {
            AddManualNode(pNode, false);
        }

        /// <summary>
        /// Without forceShow, a TLTree with no children is hidden, which makes keyboard navigation
        /// and SelectAllInternal skip it; forceShow unhides any node. Neither path rebuilds.
        /// </summary>
        public void AddManualNode(TLNode pNode, bool forceShow)
        {
            pNode.AttachToView(this);
            m_oNodes.Add(pNode);
            if (forceShow)
            {
                pNode.Hidden = false;
            }
            else
            {
                if (pNode is TLTree && pNode.ChildCount == 0)
                    pNode.Hidden = true;
            }
        }

        /// <summary>
        /// Applies the same hiding rule as AddManualNode without the forceShow option; List.Insert
        /// throws for an index below 0 or past Count.
        /// </summary>
        public void InsertManualNode(int pIndex, TLNode pNode)
        {
            pNode.AttachToView(this);
            m_oNodes.Insert(pIndex, pNode);
            if (pNode is TLTree && pNode.ChildCount == 0)
                pNode.Hidden = true;
        }

        /// <summary>
        /// Clears the selection and the selection pivot along with the rows before rebuilding; in
        /// Auto style the rebuild refills m_oNodes from the auto nodes.
        /// </summary>
        public void ClearManualNodes(bool pInvalidate)
        {
            m_oNodes.Clear();
            m_oSelectedNodes.Clear();
            m_oSelectionPivot = null;
            Rebuild(pInvalidate);
        }

        /// <summary>
        /// Only top-level rows are searched. It lays the rows out again without sorting, and
        /// removing the node from the selection raises no selection event.
        /// </summary>
        public void RemoveManualNode(TLNode pNode, bool pInvalidate)
        {

            if (m_oNodes.Contains(pNode))
                m_oNodes.Remove(pNode);

            if (m_oSelectedNodes.Contains(pNode))
                m_oSelectedNodes.Remove(pNode);

            RebuildLocations(pInvalidate);
        }

        /// <summary>
        /// The setter swaps in a new list without attaching its columns or checking the active
        /// index; OnPaint and ActiveColumn cope with an index past the end.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TLColumn> TLColumns
        {
            get { return m_oColumns; }
            set { m_oColumns = value; }
        }

        /// <summary>
        /// Returns Count - 1 when no column is visible, which is -1 when there are no columns.
        /// </summary>
        internal int GetFirstVisibleColumnIndex()
        {
            for (int i = 0; i < m_oColumns.Count; i++)
            {
                if (m_oColumns[i].Visible)
                {
                    return i;
                }
            }

            return m_oColumns.Count - 1;
        }

        /// <summary>
        /// Returns 0 when no column is visible or there are none, so callers that index m_oColumns
        /// with the result need at least one column.
        /// </summary>
        internal int GetLastVisibleColumnIndex()
        {
            for (int i = m_oColumns.Count - 1; i >= 0; i--)
            {
                if (m_oColumns[i].Visible)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Width less the vertical scroll panel while it is shown; for example, 620 - 17 = 603.
        /// AdjustedHeight likewise subtracts the horizontal bar while it is visible.
        /// </summary>
        public int AdjustedWidth => Width - (panel1.Visible ? panel1.Width : 0);
        public int AdjustedHeight => Height - (hScrollBar.Visible ? hScrollBar.Height : 0);

        int m_iPreferredHeight = -1;
        /// <summary>
        /// Total height of the header plus all rows from the last RebuildLocations, or -1 before
        /// the first layout.
        /// </summary>
        public int PreferredHeight
        {
            get
            {
                return m_iPreferredHeight;
            }
        }

        /// <summary>
        /// Indexes outside the list are ignored; the new width and visibility take effect at the
        /// next layout.
        /// </summary>
        public void SetColumnProperties(int pIndex, int pWidth, bool pVisible)
        {
            if (pIndex >= 0 && pIndex < m_oColumns.Count)
            {
                m_oColumns[pIndex].Width = pWidth;
                m_oColumns[pIndex].Visible = pVisible;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WordWrap
        {
            get { return m_bWordWrap; }
            set
            {
                // Setting the same value does nothing; a change lays the rows out and repaints at
                // once.
                if (m_bWordWrap != value)
                {
                    m_bWordWrap = value;
                    RebuildLocations(true);
                }
            }
        }

        public ScrollBar VScrollBar { get { return vScrollBar; } }

        /// <summary>
        /// The setter neither clamps the value nor moves vScrollBar, so the caller must keep it
        /// zero or negative and in range; a change only invalidates.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VScrollOffset
        {
            get { return m_iVerticalOffset; }
            set
            {
                if (m_iVerticalOffset != value)
                {
                    m_iVerticalOffset = value;
                    this.Invalidate();
                }
            }
        }

        public int HScrollOffset
        {
            get { return m_iHorizontalOffset; }
        }

        /// <summary>
        /// When on, the header draws drop-down buttons, and a click on a button starts the
        /// drop-down timer instead of sorting.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilteringEnabled
        {
            get { return m_bFilteringEnabled; }
            set { m_bFilteringEnabled = value; }
        }

        /// <summary>
        /// Adds a column to the list of columns that have child nodes, given that child
        /// nodes may not be under a TLTree node, only nodes can access the current has child
        /// list and therefore the parent needs to be notified about the change.
        /// </summary>
        /// <param name="pColumn">Column that now has child nodes</param>
        public void AddSortableColumn(TLColumn pColumn)
        {
            // Ignores null and columns not in the list. It stores the column's current index,
            // which Rebuild and HeaderMouseUp compare with the active index.
            if (pColumn != null)
            {
                int index = m_oColumns.IndexOf(pColumn);
                if (index >= 0)
                {
                    m_oHashHasChildColumn.Add(index);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveColumnIndex
        {
            get { return m_iActiveColumn; }
            set
            {
                // The comparison uses the raw value, so with 4 columns and index 3 active, setting
                // 9 still clamps to 3 and rebuilds.
                if (m_iActiveColumn == value)
                    return;

                // Values past the end become the last index and negative values become 0; for
                // example, with 4 columns, 9 becomes 3 and -2 becomes 0. Any change regroups,
                // re-sorts and relays through Rebuild(true).
                if (value >= m_oColumns.Count)
                    m_iActiveColumn = m_oColumns.Count - 1;
                else if (value < 0)
                    m_iActiveColumn = 0;
                else
                    m_iActiveColumn = value;

                Rebuild(true);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TLColumn ActiveColumn
        {
            get
            {
                if (m_oColumns.Count == 0) return null;
                // Math.Min covers an index left past the end by column removal.
                return m_oColumns[Math.Min(m_iActiveColumn, m_oColumns.Count - 1)];
            }
            set
            {
                // A column not in the list gives IndexOf -1, which the index setter turns into 0.
                if (value != null)
                    ActiveColumnIndex = m_oColumns.IndexOf(value);
            }
        }

        /// <summary>
        /// Both properties return the live lists; changes made through them take effect only after
        /// the next Rebuild or RebuildLocations.
        /// </summary>
        public List<TLNode> AutoNodes
        {
            get { return m_oAutoNodes; }
        }

        public List<TLNode> Nodes
        {
            get { return m_oNodes; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TLNode SelectedNode
        {
            get
            {
                // The first entry of the selected list; since most paths keep that list sorted,
                // this is the lowest node in TLNode order, not necessarily the one clicked last.
                return m_oSelectedNodes.Count == 0 ? null : m_oSelectedNodes[0];
            }
            set
            {
                SelectedNodeInternal(value, ChangeMethodEnum.Unknown);
            }
        }

        /// <summary>
        /// With tree selection on, a TLTree selects the whole tree. Otherwise both pivots and the
        /// tree-mode flag are reset even when the selection stays the same; the event is skipped
        /// when value is already the only selected node, or when nothing is selected and null is
        /// asked for, and null clears the selection.
        /// </summary>
        void SelectedNodeInternal(TLNode value, ChangeMethodEnum method)
        {
            if (m_bAllowTreeSelection && value is TLTree)
            {
                SelectedTreeNodeInternal(value as TLTree);
                return;
            }

            m_oSelectionPivot = value;
            m_oClickPivot = value;
            m_bForceSelectionPivotReset = false;

            if (m_oSelectedNodes.Count == 1 && m_oSelectedNodes[0] == value)
                return;
            if (m_oSelectedNodes.Count == 0 && value == null)
                return;

            m_oSelectedNodes.Clear();
            if (value != null)
                m_oSelectedNodes.Add(value);

            NotifySelectionChanged(method);
        }

        /// <summary>
        /// The live list; UpdateSelectedNodes can replace it with another object, so a saved
        /// reference may stop reflecting the selection.
        /// </summary>
        public List<TLNode> SelectedNodes
        {
            get { return m_oSelectedNodes; }
        }

        /// <summary>
        /// Returns the node and all of its children recursively. Group nodes are only
        /// included when pIncludeGroupNodes is set.
        /// </summary>
        /// <param name="pParentNode"></param>
        /// <param name="pIncludeGroupNodes"></param>
        /// <returns></returns>
        public List<TLNode> GetChildNodesRecursive(TLNode pParentNode, bool pIncludeGroupNodes)
        {
            // Pre-order walk: the node, then each child subtree in order. A node with a non-null
            // GroupTag is left out unless pIncludeGroupNodes is set, but its children are still
            // visited, so group G with children X and Y gives [X, Y] without the flag and [G, X,
            // Y] with it.
            var ret = new List<TLNode>();
            if (pParentNode.GroupTag == null || pIncludeGroupNodes)
            {
                ret.Add(pParentNode);
            }

            foreach (TLNode child in pParentNode.Children)
            {
                ret.AddRange(GetChildNodesRecursive(child, pIncludeGroupNodes));
            }
            return ret;
        }
        /// <summary>
        /// Keeps the pre-order of GetChildNodesRecursive and filters it by membership in the
        /// selection, one linear search per node.
        /// </summary>
        public List<TLNode> GetSelectedNodesRecursive(TLNode pParentNode, bool pIncludeGroupNodes)
        {
            List<TLNode> All = GetChildNodesRecursive(pParentNode, pIncludeGroupNodes);
            List<TLNode> Selected = new List<TLNode>();
            foreach (TLNode node in All)
            {
                if (m_oSelectedNodes.Contains(node))
                    Selected.Add(node);
            }
            return Selected;
        }

        /// <summary>
        /// When false, a Manual rebuild keeps the current order, header clicks neither sort nor
        /// reverse, and the header draws no selection fill or arrow; the Auto case of Rebuild sorts
        /// whatever this is set to.
        /// </summary>
        public bool SortItems { get; set; }

        /// <summary>
        /// Manual style only: after ordering, Rebuild calls SortInternalChildren on every top-level
        /// node.
        /// </summary>
        public bool SortChildren { get; set; }

        /// <summary>
        /// In Manual style this orders the active-column sub-items of the top-level nodes; when
        /// null, their default comparison is used.
        /// </summary>
        public Comparison<ATLSubItem> ChildrenSortComparison { get; set; }

        public bool ShowNodesWithNoChildren { get; set; }

        /// <summary>
        /// Does nothing, and raises no event, when the selection is already empty. The click pivot
        /// returned by CursorNode is kept.
        /// </summary>
        public void DeselectAll()
        {
            if (m_oSelectedNodes.Count > 0)
            {
                m_oSelectedNodes.Clear();
                m_oSelectionPivot = null;
                NotifySelectionChanged(ChangeMethodEnum.Unknown);
            }
        }

        /// <summary>
        /// The keyboard cursor: Ctrl+Up and Ctrl+Down move it without changing the selection,
        /// Shift+arrows extend from it, and Space toggles its selection.
        /// </summary>
        public TLNode CursorNode
        {
            get { return m_oClickPivot; }
        }

        /// <summary>
        /// Takes the caller's list object as the selection and sorts it in place, so the caller's
        /// list is reordered and later edits to it change the selection. The pivots are left as
        /// they are.
        /// </summary>
        public void UpdateSelectedNodes(List<TLNode> pNodes, bool pFireEvents)
        {
            if (pNodes == null)
                m_oSelectedNodes = new List<TLNode>();
            else
            {
                m_oSelectedNodes = pNodes;
                sortSelectedNodes();
            }

            if (pFireEvents)
                NotifySelectionChanged(ChangeMethodEnum.Unknown);
        }


        /// <summary>
        /// null empties the selection and leaves tree mode; otherwise the node is added once and
        /// the list re-sorted, without the tree expansion that AddNode performs.
        /// </summary>
        public void UpdateSelectedNode(TLNode pNode, bool pFireEvents)
        {
            if (pNode == null)
            {
                m_oSelectedNodes.Clear();
                m_bForceSelectionPivotReset = false;
            }
            else
            {
                if (!m_oSelectedNodes.Contains(pNode))
                {
                    m_oSelectedNodes.Add(pNode);
                    sortSelectedNodes();
                }
            }

            if (pFireEvents)
                NotifySelectionChanged(ChangeMethodEnum.Unknown);
        }


        /// <summary>
        /// Remove a node from the selected nodes List without changing the rest of the List contents
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pFireEvents"></param>
        public void UnselectNode(TLNode pNode, bool pFireEvents)
        {
            // The event is raised only when the node was actually selected and removed.
            if (pNode != null)
            {
                if (m_oSelectedNodes.Contains(pNode))
                {
                    m_oSelectedNodes.Remove(pNode);
                    if (pFireEvents)
                    {
                        NotifySelectionChanged(ChangeMethodEnum.Unknown);
                    }
                }
            }
        }

        /// <summary>
        /// Tree Node Selected
        /// </summary>
        void SelectedTreeNodeInternal(TLTree pTreeNode)
        {
            // The selection is emptied first, so AddTreeNode's removal pass finds nothing to
            // remove; then the tree and its direct children become the selection, with the tree as
            // both pivots.
            m_oSelectedNodes.Clear();
            m_oSelectionPivot = pTreeNode;
            m_oClickPivot = pTreeNode;
            AddTreeNode(pTreeNode);
            sortSelectedNodes();
            NotifySelectionChanged(ChangeMethodEnum.Unknown);
        }

        /// <summary>
        /// Adds a TLTree and its direct children, not deeper descendants. On the first switch into
        /// tree mode the flag is set before the removal loop, so RemoveNode takes each selected
        /// node's whole enclosing tree out of the selection.
        /// </summary>
        private void AddTreeNode(TLTree pTreeNode)
        {
            if (!m_bForceSelectionPivotReset)
            {
                //switch from nodes selection to tree selection
                m_bForceSelectionPivotReset = true;

                List<TLNode> currentSelection = new List<TLNode>(m_oSelectedNodes);
                foreach (TLNode n in currentSelection)
                {
                    RemoveNode(n);
                }
            }

            if (!m_oSelectedNodes.Contains(pTreeNode))
            {
                m_oSelectedNodes.Add(pTreeNode);
            }
            foreach (TLNode node in pTreeNode.Children)
            {
                if (!m_oSelectedNodes.Contains(node))
                {
                    m_oSelectedNodes.Add(node);
                }
            }
            m_bForceSelectionPivotReset = true;
        }

        /// <summary>
        /// In tree-selection mode, once tree mode is active or when the node is a TLTree, the
        /// nearest TLTree ancestor is added as a unit instead of the node itself; a node with no
        /// TLTree above it then adds nothing. Otherwise the node is added once.
        /// </summary>
        private void AddNode(TLNode pNode)
        {
            if (m_bAllowTreeSelection)
            {
                if (m_bForceSelectionPivotReset || (pNode is TLTree))
                {
                    if (pNode is TLTree)
                    {
                        AddTreeNode(pNode as TLTree);
                    }
                    else
                    {
                        TLNode parent = pNode.Parent;
                        while (!(parent is TLTree) && parent != null)
                        {
                            parent = parent.Parent;
                        }
                        if (parent != null)
                            AddTreeNode(parent as TLTree);
                    }
                    return;
                }
            }

            if (!m_oSelectedNodes.Contains(pNode))
            {
                m_oSelectedNodes.Add(pNode);
            }
        }

        /// <summary>
        /// In tree mode the node's nearest TLTree, or the node itself if it is one, is removed
        /// together with its direct children; otherwise only the node is removed.
        /// </summary>
        private void RemoveNode(TLNode pNode)
        {
            if (m_bForceSelectionPivotReset)
            {
                TLTree parent = pNode as TLTree;
                if (parent == null)
                {
                    TLNode pParent = pNode.Parent;
                    while (!(pParent is TLTree) && pParent != null)
                    {
                        pParent = pParent.Parent;
                    }
                    parent = pParent as TLTree;
                }

                if (parent != null)
                {
                    if (m_oSelectedNodes.Contains(parent))
                    {
                        m_oSelectedNodes.Remove(parent);
                    }
                    foreach (TLNode node in parent.Children)
                    {
                        if (m_oSelectedNodes.Contains(node))
                        {
                            m_oSelectedNodes.Remove(node);
                        }
                    }
                }
            }
            else
            {
                if (m_oSelectedNodes.Contains(pNode))
                {
                    m_oSelectedNodes.Remove(pNode);
                }
            }
        }

        /// <summary>
        /// Node Selected
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pControl">Control key Down</param>
        /// <param name="pShift">Shift key Down</param>
        internal void SelectNodeWithModifiers(TLNode pNode, bool pControl, bool pShift, ChangeMethodEnum pMethod)
        {
            // A plain selection replaces everything. Shift selects the visible range from the
            // selection pivot to pNode, replacing the selection without Ctrl and adding to it with
            // Ctrl; the pivot stays put, so repeated Shift-clicks extend from the same anchor.
            // Ctrl alone toggles pNode and makes it the new pivot.
            if (pNode == null) return;

            if (!pControl && !pShift)
            {
                SelectedNodeInternal(pNode, pMethod);
                return;
            }

            if (pShift)
            {
                if (m_oSelectionPivot == null)
                {
                    //No Selected Items
                    SelectedNodeInternal(pNode, pMethod);
                    return;
                }

                if (!pControl)
                {
                    m_oSelectedNodes.Clear();
                    m_bForceSelectionPivotReset = false;
                }
                if (m_oSelectionPivot == pNode)
                {
                    AddNode(m_oSelectionPivot);
                }
                else if (m_oSelectionPivot.GetRowIndex() < pNode.GetRowIndex())
                {
                    for (TLNode n = m_oSelectionPivot; n != pNode; n = GetNextVisibleNode(n))
                    {
                        AddNode(n);
                    }
                    AddNode(pNode);
                }
                else
                {
                    for (TLNode n = m_oSelectionPivot; n != pNode; n = GetPreviousVisibleNode(n))
                    {
                        AddNode(n);
                    }
                    AddNode(pNode);
                }
            }
            else if (pControl)
            {
                m_oSelectionPivot = pNode;
                if (m_oSelectedNodes.Contains(pNode))
                {
                    RemoveNode(pNode);
                }
                else
                {
                    AddNode(pNode);
                }
            }

            // The clicked node becomes the keyboard cursor in both Shift and Ctrl cases before the
            // list is re-sorted and listeners are told.
            m_oClickPivot = pNode;
            sortSelectedNodes();
            NotifySelectionChanged(pMethod);
        }

        private void sortSelectedNodes()
        {
            // Uses TLNode's default comparer, which the selection order elsewhere in the class
            // depends on.
            m_oSelectedNodes.Sort();
        }
        #endregion

        #region Root Node Rebuild and Release Node

        static StringFormat s_oStandardStringFormat;
        internal static Pen dividerPen;

        /// <summary>
        /// Runs once, when the type is first used. The format disables wrapping, clipping and font
        /// fallback and measures trailing spaces. The divider pen is shared by every view, and its
        /// color is read from the theme table only at that moment.
        /// </summary>
        static TLView()
        {
            s_oStandardStringFormat = StringFormat.GenericDefault;

            s_oStandardStringFormat.FormatFlags = StringFormatFlags.NoFontFallback
                        | StringFormatFlags.MeasureTrailingSpaces
                        | StringFormatFlags.NoWrap
                        | StringFormatFlags.NoClip;

            s_oStandardStringFormat.Trimming = StringTrimming.None;
            s_oStandardStringFormat.Alignment = StringAlignment.Near;
            dividerPen = new Pen(ColorUtil.BB_COLOR_TABLE.ControlLightLight);
            dividerPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        }

        int m_iStandardTextHeight = -1;
        /// <summary>
        /// Pixels added to the measured text height of every row and of the header
        /// </summary>
        public int NodeYOffset { get; set; }
        /// <summary>
        /// Measures the font once and caches the result until the font changes. NodeYOffset is
        /// added on each read, so changing it needs no cache reset: a measured 17 plus an offset of
        /// 4 gives 21.
        /// </summary>
        public int StandardTextHeight
        {
            get
            {
                if (m_iStandardTextHeight == -1)
                {
                    m_iStandardTextHeight = DrawingUtil.GetStandardTextHeight(Font);
                }
                return m_iStandardTextHeight + NodeYOffset;
            }
        }

        /// <summary>
        /// Indent passed to each node's BuildLocations: two collapse-button widths plus one spacer.
        /// </summary>
        public int StandardTreeOffset { get { return DrawingUtil.COLLAPSE_BUTTON_SIZE * 2 + DrawingUtil.BUTTON_SPACER; } }

        /// <summary>
        /// While suspended, Rebuild returns at once; RebuildLocations is not blocked. The flag is a
        /// single boolean, so one ResumeRebuild ends any number of SuspendRebuild calls, and
        /// resuming does not rebuild by itself.
        /// </summary>
        public void SuspendRebuild()
        {
            m_bSuspendRebuild = true;
        }

        public void ResumeRebuild()
        {
            m_bSuspendRebuild = false;
        }

        public void Rebuild(bool pInvalidate)
        {
            if (m_bSuspendRebuild)
            {
                return;
            }

            // Auto groups the auto nodes by the caption of their active-column sub-item, with null
            // or empty captions going to a Localizer.LabelNone group; nodes without a sub-item in
            // that column are left out. For example, captions Red, Blue, Red and an empty one give
            // three groups: Red with two nodes, Blue with one and the LabelNone group with one.
            switch (m_eGroupStyle)
            {
                case TLView.GroupStyleEnum.Auto:
                    Dictionary<string, TLNode> parentNodes = new Dictionary<string, TLNode>();
                    m_oNodes.Clear();
                    foreach (TLNode node in m_oAutoNodes)
                    {
                        ATLSubItem item = node.GetSubItem(m_iActiveColumn);
                        if (item != null)
                        {
                            string text = item.GetCaptionString();
                            if (text == null || text == "")
                            {
                                text = Localizer.LabelNone;
                            }

                            TLNode parent = null;
                            if (parentNodes.TryGetValue(text, out parent))
                            {
                                parent.AddChild(node);
                            }
                            else
                            {
                                // The first node seen with a caption creates its group: a new
                                // attached TLTree whose sub-items are clones of that node's
                                // active-column item and of every column item marked ShowInTree,
                                // made single-line and padded to the column count.
                                parent = new TLTree(text);
                                parent.AttachToView(this);

                                ATLSubItem copy = item.Clone();
                                if (copy is TLSubItemTextbox)
                                {
                                    (copy as TLSubItemTextbox).Multiline = false;
                                }
                                if (m_bShowTotals)
                                {
                                    copy.ShowChildCount = true;
                                }
                                parent.AddSubItem(copy);
                                for (int j = 0; j < m_oColumns.Count; j++)
                                {
                                    ATLSubItem column = node.GetSubItem(j);
                                    if (column != null && column.ShowInTree)
                                    {
                                        ATLSubItem itemCopy = column.Clone();
                                        if (itemCopy is TLSubItemTextbox)
                                        {
                                            (itemCopy as TLSubItemTextbox).Multiline = false;
                                        }
                                        if (m_bShowTotals)
                                        {
                                            itemCopy.ShowChildCount = true;
                                        }
                                        parent.InsertSubItem(j, itemCopy);
                                    }
                                }
                                parent.PadNullItems(m_oColumns.Count);

                                parent.AddChild(node);

                                parentNodes.Add(text, parent);
                            }
                        }
                    }
                    m_oNodes.AddRange(parentNodes.Values);
                    //sort only if the active column has children
                    if (m_oHashHasChildColumn.Contains(m_iActiveColumn))
                    {
                        foreach (TLNode tLNodeNode in m_oNodes)
                        {
                            var treeNode = tLNodeNode as TLTree;
                            if (treeNode != null)
                            {
                                treeNode.SortChildren(m_iActiveColumn, m_bSortAscending);
                            }
                        }
                    }
                    Comparison<TLNode> sorter;
                    if (this.AutoNodeComparison != null)
                    {
                        sorter = this.AutoNodeComparison;
                    }
                    else
                    {
                        sorter = new Comparison<TLNode>(sortTLNode);
                    }
                    // Groups are always sorted ascending, then reversed for descending, so a
                    // custom AutoNodeComparison should order ascending.
                    m_oNodes.Sort(sorter);
                    if (!m_bSortAscending)
                    {
                        m_oNodes.Reverse();
                    }
                    break;
                case TLView.GroupStyleEnum.Manual:
                    // Every top-level node needs a sub-item in the active column: m_oNodes is
                    // rebuilt from the Parent of each sorted item, so the items decide the new row
                    // order.
                    List<ATLSubItem> sortableItems = new List<ATLSubItem>();
                    foreach (TLNode node in m_oNodes)
                    {
                        ATLSubItem item = node.GetSubItem(m_iActiveColumn);
                        sortableItems.Add(item);
                    }
                    if (SortItems)
                    {
                        if (this.ChildrenSortComparison != null)
                        {
                            sortableItems.Sort(this.ChildrenSortComparison);
                        }
                        else
                        {
                            sortableItems.Sort();
                        }
                    }
                    m_oNodes.Clear();
                    foreach (ATLSubItem item in sortableItems)
                    {
                        m_oNodes.Add(item.Parent);
                    }
                    if (SortChildren)
                    {
                        foreach (TLNode node in m_oNodes)
                        {
                            node.SortInternalChildren();
                        }
                    }
                    break;
            }
            // Every path, including NONE, ends in a layout pass.
            RebuildLocations(pInvalidate);
        }

        /// <summary>
        /// Compares the sub-items in column 0, not the active column. The same node gives 0, a
        /// missing sub-item or sub-items of different types give -1, and anything else uses the
        /// sub-item's CompareTo.
        /// </summary>
        int sortTLNode(TLNode node1, TLNode node2)
        {
            if (node1 == node2)
                return 0;

            ATLSubItem item1 = node1.GetSubItem(0);
            ATLSubItem item2 = node2.GetSubItem(0);
            if (item1 == null || item2 == null)
                return -1;
            if (item1.GetType() != item2.GetType())
                return -1;
            return item1.CompareTo(item2);
        }

        /// <summary>
        /// PageUp: the offset moves toward 0 by one page and stops at 0; for example, -500 with
        /// LargeChange 300 becomes -200, and -100 becomes 0. vScrollBar.Visible reads false while
        /// panel1 is hidden, so nothing happens when everything fits.
        /// </summary>
        private void HandleVScrollChange()
        {
            if (!vScrollBar.Visible)
                return;

            int value = m_iVerticalOffset;
            value += vScrollBar.LargeChange;
            if (value > 0)
                value = 0;
            m_iVerticalOffset = value;
            vScrollBar.Value = -m_iVerticalOffset;
            Invalidate();
        }

        /// <summary>
        /// PageDown: the offset moves one page further and stops at -(Maximum - LargeChange); with
        /// Maximum 1000 and LargeChange 300, an offset of -600 becomes -900 and is then clamped to
        /// -700.
        /// </summary>
        private void HandleVScrollChangeNeg()
        {
            if (!vScrollBar.Visible)
                return;

            int value = m_iVerticalOffset;
            value -= vScrollBar.LargeChange;
            int themax = vScrollBar.Maximum - vScrollBar.LargeChange;
            if (-value >= themax)
                value = -themax;
            m_iVerticalOffset = value;
            vScrollBar.Value = -m_iVerticalOffset;
            Invalidate();
        }

        /// <summary>
        /// Searches the auto nodes, not m_oNodes, for those whose bounds lie fully between Y 0,
        /// exclusive, and AdjustedHeight, and returns the one nearest the top with its Y. The query
        /// is deferred, so each of Any, Min and Where runs it again.
        /// </summary>
        public TLNode FindNodeOnScreen(out int Y)
        {
            var tmp = from node in m_oAutoNodes
                      where AdjustedHeight > (node.GetBounds().Y + node.GetBounds().Height)
                      && node.GetBounds().Y > 0
                      select node;

            if (!tmp.Any())
            {
                Y = 0;
                return null;
            }

            int topHeight = tmp.Min(node => node.GetBounds().Y);
            var task = tmp.Where(node => node.GetBounds().Y == topHeight).First();

            Y = task.GetBounds().Y;

            return task;
        }

        /// <summary>
        /// The counterpart of FindNodeOnScreen: after a relayout, it shifts the offset by oldY -
        /// newY so the node returns to its old Y. For example, 120 before and 180 after gives a
        /// further -60. Out-of-range results are ignored, and nothing is invalidated here.
        /// </summary>
        public void AvoidScrolling(TLNode onScreen, int oldY)
        {
            var newY = onScreen.GetBounds().Y;

            var offset = m_iVerticalOffset;
            offset += oldY - newY;

            int max = vScrollBar.Maximum - vScrollBar.LargeChange;
            if (-offset >= vScrollBar.Minimum && -offset <= max)
            {
                m_iVerticalOffset = offset;
                vScrollBar.Value = -m_iVerticalOffset;
            }
        }

        /// <summary>
        /// Scroll the tree Vertically until pNode is in view.
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns>whether or not the node could be forced visible</returns>
        public bool ForceNodeVisible(TLNode pNode, bool pInvalidate)
        {
            if (pNode != null)
            {
                int offset = m_iVerticalOffset;
                Rectangle rect = pNode.GetBounds();
                // A row above the header bottom moves down by Height - Y: Y 5 with height 20 adds
                // 15. A row whose bottom reaches AdjustedHeight moves up by the overhang: Y 290,
                // height 20 and AdjustedHeight 300 subtract 10, so its bottom lands at 300.
                if (rect.Y < StandardTextHeight)
                {
                    offset += -rect.Y + rect.Height;
                }
                else
                {
                    if (rect.Y + rect.Height >= AdjustedHeight)
                    {
                        offset -= rect.Y - AdjustedHeight + rect.Height;
                    }
                }
                // The new offset is applied only inside the scroll range; otherwise false is
                // returned with nothing changed. A row already in view returns true with the
                // offset unchanged.
                int max = vScrollBar.Maximum - vScrollBar.LargeChange;
                if (-offset >= vScrollBar.Minimum && -offset <= max)
                {
                    m_iVerticalOffset = offset;
                    vScrollBar.Value = -m_iVerticalOffset;
                    if (pInvalidate)
                        Invalidate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lays out the columns and nodes and updates the scroll bars.
        /// </summary>
        public void RebuildLocations(bool pInvalidate)
        {
            DateTime start = DateTime.Now;
            try
            {
                bool columnResized = false;
                // A single column is stretched to the usable width less 1, and OnColumnResize
                // fires after the layout when the width changed.
                if (m_oColumns.Count == 1)
                {
                    int fullWidth = AdjustedWidth - 1;
                    if (fullWidth != m_oColumns[0].Width)
                    {
                        m_oColumns[0].Width = fullWidth;
                        columnResized = true;
                    }
                }

                // Visible columns get consecutive X positions; hidden columns keep whatever X they
                // had before.
                int columnsWidth = 0;
                for (int i = 0; i < m_oColumns.Count; i++)
                {
                    TLColumn column = m_oColumns[i];
                    if (column.Visible)
                    {
                        column.SetX(columnsWidth);
                        columnsWidth += column.Width;
                    }
                }

                // Rows are laid out at least as wide as the control, or as wide as the columns
                // when those are wider.
                int layoutWidth = AdjustedWidth;
                if (columnsWidth > layoutWidth)
                    layoutWidth = columnsWidth;

                int rowIndex = 0;
                int contentHeight = m_bShowHeader ? StandardTextHeight : 0;
                // Rows are placed top to bottom from below the header, with rowIndex counted
                // across all top-level nodes. ToList iterates over a snapshot, so changes to
                // m_oNodes during layout do not break the enumeration.
                foreach (TLNode node in m_oNodes.ToList())
                {
                    contentHeight += node.BuildLocations(contentHeight, StandardTreeOffset, layoutWidth, ref rowIndex);
                }
                m_iPreferredHeight = contentHeight;

                // The visibility before this pass; a change means AdjustedWidth or AdjustedHeight
                // changed, and the layout must run again.
                bool vScrollWasVisible = panel1.Visible;
                bool hScrollWasVisible = hScrollBar.Visible;
                bool needsRelayout = false;

                // Horizontal scroll bar
                if (columnsWidth < AdjustedWidth)
                {
                    if (hScrollBar.Visible)
                        needsRelayout = true;
                    hScrollBar.Enabled = false;
                    if (hScrollBar.Visible)
                        hScrollBar.Visible = false;
                    if (m_iHorizontalOffset != 0)
                    {
                        m_iHorizontalOffset = 0;
                        needsRelayout = true;
                    }
                }
                else
                {
                    hScrollBar.Enabled = true;
                    if (!hScrollBar.Visible)
                        hScrollBar.Visible = true;
                    if (hScrollWasVisible != hScrollBar.Visible)
                        needsRelayout = true;

                    if (columnsWidth < AdjustedWidth && m_iHorizontalOffset < 0)
                    {
                        m_iHorizontalOffset += AdjustedWidth - columnsWidth;
                        if (m_iHorizontalOffset > 0)
                            m_iHorizontalOffset = 0;
                        needsRelayout = true;
                    }
                    else
                    {
                        // The value is kept within columnsWidth - visibleWidth: with 900 pixels of
                        // columns in a 600-pixel area the limit is 300, so an offset of -400 is
                        // pulled back to -300.
                        int scrollValue = -m_iHorizontalOffset;
                        hScrollBar.Maximum = columnsWidth;
                        hScrollBar.Minimum = 0;
                        int visibleWidth = AdjustedWidth;
                        if (visibleWidth > 0)
                        {
                            int maxValue = columnsWidth - visibleWidth;
                            if (scrollValue >= 0 && scrollValue <= maxValue)
                                hScrollBar.Value = scrollValue;
                            if (scrollValue > maxValue)
                            {
                                m_iHorizontalOffset = -maxValue;
                                hScrollBar.Value = maxValue;
                            }
                            hScrollBar.LargeChange = AdjustedWidth;
                            hScrollBar.SmallChange = 16;
                        }
                    }
                }

                // Vertical scroll bar
                if (contentHeight < AdjustedHeight)
                {
                    if (panel1.Visible)
                        needsRelayout = true;
                    panel1.Enabled = false;
                    panel1.Visible = false;
                    if (m_iVerticalOffset != 0)
                    {
                        m_iVerticalOffset = 0;
                        needsRelayout = true;
                    }
                }
                else
                {
                    panel1.Enabled = true;
                    panel1.Visible = true;
                    panel2.Visible = hScrollBar.Visible;
                    if (vScrollWasVisible != panel1.Visible)
                        needsRelayout = true;

                    if (contentHeight < AdjustedHeight && m_iVerticalOffset < 0)
                    {
                        m_iVerticalOffset += AdjustedHeight - contentHeight;
                        if (m_iVerticalOffset > 0)
                            m_iVerticalOffset = 0;
                    }

                    // The vertical range excludes the header. With a content height of 1021, a
                    // header of 21 and an AdjustedHeight of 321, Maximum is 1000, a page is 300,
                    // the furthest value is 700 and one line is 21.
                    int scrollHeight = contentHeight - StandardTextHeight;
                    int scrollValue = -m_iVerticalOffset;
                    vScrollBar.Maximum = scrollHeight;
                    vScrollBar.Minimum = 0;
                    int visibleHeight = AdjustedHeight - StandardTextHeight;
                    if (visibleHeight > 0)
                    {
                        int maxValue = scrollHeight - visibleHeight;
                        if (scrollValue >= 0 && scrollValue <= maxValue)
                            vScrollBar.Value = scrollValue;
                        // The maxValue >= 0 check keeps the offset from turning positive when the
                        // content is shorter than one page.
                        if (scrollValue > maxValue && maxValue >= 0)
                        {
                            m_iVerticalOffset = -maxValue;
                            vScrollBar.Value = maxValue;
                        }
                        vScrollBar.LargeChange = visibleHeight;
                        vScrollBar.SmallChange = StandardTextHeight;
                    }
                }

                // Showing or hiding a bar changes the usable size, so the whole layout runs again
                // with the new sizes before any event or repaint.
                if (needsRelayout)
                    RebuildLocations(pInvalidate);

                if (columnResized && OnColumnResize != null)
                    OnColumnResize();
            }
            finally
            {
                TimeSpan diff = DateTime.Now - start;
                lastLayoutSeconds = diff.TotalSeconds;
            }

            if (pInvalidate)
                Invalidate();
        }

        /// <summary>
        /// Checks only membership, not whether the node is scrolled into view: it is true for a
        /// TLTree in tree-selection mode, for a top-level row, for a direct child of a top-level
        /// TLTree, and for a node with a GroupTag and no Parent.
        /// </summary>
        internal bool IsNodeInView(TLNode pNode)
        {
            if (m_bAllowTreeSelection && pNode is TLTree)
                return true;

            foreach (TLNode node in m_oNodes)
            {
                if (node is TLTree)
                {
                    if (node.Children.Contains(pNode))
                        return true;
                }
                else if (node == pNode)
                {
                    return true;
                }
            }

            return pNode.GroupTag != null && pNode.Parent == null;
        }

        public void Next()
        {
            SelectNextNode(ChangeMethodEnum.Unknown);
        }

        /// <summary>
        /// Selects the single next visible node, then scrolls it into view; at the end nothing
        /// changes.
        /// </summary>
        internal void SelectNextNode(ChangeMethodEnum pMethod)
        {
            TLNode node = NextNode;
            if (node != null)
            {
                SelectedNodeInternal(node, pMethod);
                ForceNodeVisible(node, true);
            }
        }

        public void Previous()
        {
            SelectPreviousNode(ChangeMethodEnum.Unknown);
        }

        internal void SelectPreviousNode(ChangeMethodEnum pMethod)
        {
            TLNode node = PrevNode;
            if (node != null)
            {
                SelectedNodeInternal(node, pMethod);
                ForceNodeVisible(node, true);
            }
        }

        /// <summary>
        /// Steps back from the first selected node in sorted order; null when nothing is selected.
        /// </summary>
        public TLNode PrevNode
        {
            get
            {
                if (m_oSelectedNodes.Count == 0) return null;
                return GetPreviousVisibleNode(m_oSelectedNodes[0]);
            }
        }
        /// <summary>
        /// Steps back repeatedly until a node that is not Hidden is found, or null at the start.
        /// </summary>
        internal TLNode GetPreviousVisibleNode(TLNode pNode)
        {
            var ret = GetPreviousNodeInternal(pNode);
            while (ret != null && ret.Hidden)
            {
                ret = GetPreviousNodeInternal(ret);
            }
            return ret;
        }
        /// <summary>
        /// Before a top-level node comes the previous root or that root's last visible descendant.
        /// A child's predecessor is the last visible descendant of its previous sibling, or for a
        /// first child the parent, except that a TLTree parent is stepped over unless tree
        /// selection is on.
        /// </summary>
        private TLNode GetPreviousNodeInternal(TLNode pNode)
        {
            int index = 0;
            TLNode ret;
            if (pNode.IsRootNode())
            {
                ret = GetPreviousRootNode(pNode);
                if (ret == null)
                    return null;
                if (ret.Collapsed || ret is TLTree)
                    return ret;

                return LastVisibleNode(ret);
            }
            else
            {
                TLNode parent = pNode.Parent;
                if (parent == null)
                    return null;
                index = parent.Children.IndexOf(pNode);
                if (index == 0)
                {
                    if (parent is TLTree)
                    {
                        if (m_bAllowTreeSelection)
                            return parent;
                        return GetPreviousVisibleNode(parent);
                    }
                    return parent;
                }
                return LastVisibleNode(parent.Children[index - 1]);
            }
        }

        /// <summary>
        /// Follows the last child down while nodes are expanded and have children, giving the
        /// bottom row of the visible subtree.
        /// </summary>
        private TLNode LastVisibleNode(TLNode pNode)
        {
            if (pNode.Children.Count == 0 || pNode.Collapsed)
                return pNode;
            return LastVisibleNode(pNode.Children[pNode.Children.Count - 1]);
        }

        public TLNode NextNode
        {
            // Steps forward from the last selected node; in tree mode it steps from the last
            // selected TLTree instead, and returns null if there is none.
            get
            {
                if (m_oSelectedNodes.Count == 0) return null;
                if (m_bForceSelectionPivotReset) // m_bForceSelectionPivotReset = true when head node selected
                {
                    for (int i = m_oSelectedNodes.Count - 1; i >= 0; i--)
                    {
                        TLTree tree = m_oSelectedNodes[i] as TLTree;
                        if (tree != null)
                            return GetNextVisibleNode(tree);
                    }
                    return null;
                }
                TLNode node = m_oSelectedNodes[m_oSelectedNodes.Count - 1];
                return GetNextVisibleNode(node);
            }
        }
        /// <summary>
        /// Steps forward repeatedly until a node that is not Hidden is found, or null at the end.
        /// </summary>
        internal TLNode GetNextVisibleNode(TLNode pNode)
        {
            var ret = GetNextNodeInternal(pNode);
            while (ret != null && ret.Hidden)
            {
                ret = GetNextNodeInternal(ret);
            }
            return ret;
        }

        private TLNode GetNextNodeInternal(TLNode pNode)
        {
            // An expanded node with children continues into its first child, but a TLTree child is
            // stepped over unless tree selection is on; otherwise the walk moves to the next
            // sibling.
            if (pNode.Children.Count > 0 && !pNode.Collapsed)
            {
                TLNode child = pNode.Children[0];
                if (child is TLTree)
                {
                    if (m_bAllowTreeSelection)
                        return child;
                    return GetNextVisibleNode(child);
                }
                return child;
            }
            else
            {
                return GetNextSiblingNode(pNode);
            }
        }

        /// <summary>
        /// Root-level cases are settled by GetNextRootNode first. Otherwise it returns the next
        /// sibling, or climbs one level and repeats, so after the last child of C, where C is the
        /// last child of B, the walk continues from B.
        /// </summary>
        private TLNode GetNextSiblingNode(TLNode pNode)
        {
            int index = 0;
            TLNode nextRoot = GetNextRootNode(pNode);
            if (nextRoot != null) return nextRoot;
            TLNode parent = pNode.Parent;
            if (parent == null)
                return null;
            index = parent.Children.IndexOf(pNode);
            if (index < parent.Children.Count - 1)
            {
                return parent.Children[index + 1];
            }
            return GetNextSiblingNode(parent);
        }

        /// <summary>
        /// Handles only nodes that report IsRootNode. Such a node in m_oNodes goes back to the
        /// previous root, or for a TLTree to the last child of the previous root unless that root
        /// is collapsed; one found among a top-level node's children goes to its previous sibling,
        /// or, when first, to that top-level node in tree-selection mode, or else to the last child
        /// of the nearest earlier root that is not a collapsed TLTree.
        /// </summary>
        private TLNode GetPreviousRootNode(TLNode pNode)
        {
            if (!pNode.IsRootNode())
                return null;
            for (int i = 0; i < m_oNodes.Count; i++)
            {
                TLNode root = m_oNodes[i];
                if (root == pNode)
                {
                    if (!(root is TLTree) || m_bAllowTreeSelection)
                    {
                        if (i == 0)
                            return null;
                        if (root is TLTree)
                        {
                            TLNode prevRoot = m_oNodes[i - 1];
                            if (prevRoot.Collapsed)
                                return prevRoot;
                            return prevRoot.Children[prevRoot.Children.Count - 1];
                        }
                        return m_oNodes[i - 1];
                    }
                }
                if (root.Children.Contains(pNode))
                {
                    int tindex = root.Children.IndexOf(pNode);
                    if (tindex == 0)
                    {
                        if (m_bAllowTreeSelection)
                            return root;
                        if (i == 0)
                            return null;
                        int prevIndex = i - 1;
                        while (prevIndex >= 0 && m_oNodes[prevIndex] is TLTree && m_oNodes[prevIndex].Collapsed)
                            prevIndex--;
                        if (prevIndex < 0)
                            return null;
                        TLNode prevRoot = m_oNodes[prevIndex];
                        return prevRoot.Children[prevRoot.Children.Count - 1];
                    }
                    return root.Children[tindex - 1];
                }
            }
            return null;
        }

        /// <summary>
        /// A TLTree child in the last position continues into the next root: the root itself in
        /// tree selection mode, otherwise the first child of the next root that is not a collapsed
        /// group.
        /// </summary>
        private TLNode GetNextRootNode(TLNode pNode)
        {
            if (!pNode.IsRootNode())
                return null;
            for (int i = 0; i < m_oNodes.Count; i++)
            {
                TLNode root = m_oNodes[i];
                if (root == pNode)
                {
                    // A collapsed top-level row continues to the next root; an expanded TLTree
                    // continues into its first child, or into the next root's first child when it
                    // has none; any other row continues to the next root; the last root returns
                    // null.
                    if (!(root is TLTree) || m_bAllowTreeSelection)
                    {
                        if (root.Collapsed)
                        {
                            if (i == m_oNodes.Count - 1)
                                return null;
                            return m_oNodes[i + 1];
                        }
                        if (root is TLTree)
                        {
                            if (root.Children.Count > 0)
                                return root.Children[0];
                            if (i == m_oNodes.Count - 1)
                                return null;
                            TLNode nextRoot = m_oNodes[i + 1];
                            return nextRoot.Children[0];
                        }

                        if (i == m_oNodes.Count - 1)
                            return null;
                        return m_oNodes[i + 1];
                    }
                }
                if (root.Children.Contains(pNode))
                {
                    int tindex = root.Children.IndexOf(pNode);
                    if (tindex == root.Children.Count - 1)
                    {
                        if (m_bAllowTreeSelection)
                        {
                            if (i == m_oNodes.Count - 1)
                                return null;
                            return m_oNodes[i + 1];
                        }
                        int nextIndex = i + 1;
                        while (nextIndex < m_oNodes.Count && m_oNodes[nextIndex] is TLTree && m_oNodes[nextIndex].Collapsed)
                            nextIndex++;
                        if (nextIndex == m_oNodes.Count)
                            return null;
                        TLNode nextRoot = m_oNodes[nextIndex];
                        if (nextRoot is TLTree)
                        {
                            return nextRoot.Children[0];
                        }
                        return nextRoot;
                    }
                    return root.Children[tindex + 1];
                }
            }
            return null;
        }

        #endregion

        #region Collapse Methods


        public void CollapseAll()
        {
            CollapseAllInternal(true);
        }

        public void UnCollapseAll()
        {
            CollapseAllInternal(false);
        }

        /// <summary>
        /// Sets the collapse state of every top-level node and all of its descendants, then lays
        /// out again and repaints.
        /// </summary>
        private void CollapseAllInternal(bool pCollapse)
        {
            foreach (TLNode node in m_oNodes)
            {
                CollapseNodeInternal(node, pCollapse);
            }
            RebuildLocations(true);
            this.Invalidate();
        }

        /// <summary>
        /// Depth-first: the node is set before its children.
        /// </summary>
        private void CollapseNodeInternal(TLNode pNode, bool pCollapse)
        {
            pNode.SetCollapse(pCollapse);
            foreach (TLNode child in pNode.Children)
            {
                CollapseNodeInternal(child, pCollapse);
            }
        }

        #endregion

        #region UI utility

        /// <summary>
        /// When the control is disabled, colors are replaced by gray built from luma weights 0.3,
        /// 0.59 and 0.11, scaled by 0.6 and raised by 102, which keeps results between 102 and 255:
        /// black gives 102, white gives 255, and pure red gives (int)(76.5 * 0.6) + 102 = 147.
        /// </summary>
        internal Color GetEnabledAwareColor(Color color)
        {
            if (Enabled)
                return color;

            float gray = color.R * 0.3f + color.G * 0.59f + color.B * 0.11f;
            int darkness = (int)(gray * 0.6f) + 255 - 153;

            return Color.FromArgb(darkness, darkness, darkness);
        }


        internal Color GetForeColor()
        {
            return Enabled ? ColorUtil.BB_COLOR_TABLE.ForeColor : SystemColors.GrayText;
        }

        #endregion

        #region User Events

        /// <summary>
        /// Reports halves rather than thirds.
        /// </summary>
        public TLNode FindNodeFromPoint(Point pPoint, out MouseNodePositionEnum pNodePosition)
        {
            return FindNodeFromPoint(pPoint, out pNodePosition, false);
        }

        /// <summary>
        /// The node under pPoint; with pThirds the position tells the third of the node the point
        /// is in (Top, Middle, Bottom), or BelowLast under the last row, else its half (FirstHalf,
        /// LastHalf).
        /// </summary>
        public TLNode FindNodeFromPoint(Point pPoint, out MouseNodePositionEnum pNodePosition, bool pThirds)
        {
            pNodePosition = MouseNodePositionEnum.DeadZone;
            // The resize zone wins over any row, so drag and drop code sees ResizeZone and no node
            // while the pointer is on a divider.
            if (m_bInResizeZone)
            {
                pNodePosition = MouseNodePositionEnum.ResizeZone;
                return null;
            }

            foreach (TLNode node in m_oNodes)
            {
                Rectangle rect;
                // Each top-level node searches itself and its descendants; the first hit wins, and
                // its rectangle decides the position.
                TLNode found = node.FindNodeFromPoint(pPoint, out rect);
                if (found != null)
                {
                    // With a row at Y 40 and height 21, thirds give Top below 47, Middle below 54
                    // and Bottom from there on; halves give FirstHalf below 50.
                    if (pThirds)
                    {
                        if (pPoint.Y < rect.Y + rect.Height / 3)
                            pNodePosition = MouseNodePositionEnum.Top;
                        else if (pPoint.Y < rect.Y + rect.Height * 2 / 3)
                            pNodePosition = MouseNodePositionEnum.Middle;
                        else
                            pNodePosition = MouseNodePositionEnum.Bottom;
                    }
                    else if (pPoint.Y < rect.Y + rect.Height / 2)
                        pNodePosition = MouseNodePositionEnum.FirstHalf;
                    else
                        pNodePosition = MouseNodePositionEnum.LastHalf;
                    return found;
                }
            }
            // BelowLast is reported only in thirds mode, using the last top-level node's rectangle
            // including its children.
            if (pThirds && m_oNodes.Count > 0 && pPoint.Y >= m_oNodes[m_oNodes.Count - 1].RectangleWithChildern.Bottom)
                pNodePosition = MouseNodePositionEnum.BelowLast;
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus first lets the keyboard handlers see the following key presses.
            Focus();
            bool callBase = true;
            try
            {
                m_oMouseDownLocation = e.Location;
                m_bMouseDown = true;

                // A press in the header or on a divider stays with the header; a double-click on a
                // divider auto-sizes the column left of it, or on the last edge the last column
                // itself.
                if (HeaderMouseDown(m_oMouseDownLocation))
                {
                    if (m_bInResizeZone && e.Clicks == 2)
                    {
                        int index = m_bResizingLastEdge ? m_iResizeColumn : m_iResizeColumn - 1;
                        TLColumn column = m_oColumns[index];
                        column.Width = GetPreferredColumnWidth(index);
                        RebuildLocations(true);
                    }
                    return;
                }

                bool handled = false;
                // The first node that claims the press stops the search; for a double-click
                // handled by a node, base.OnMouseDown is skipped, so MouseDown subscribers do not
                // see it.
                foreach (TLNode node in m_oNodes)
                {
                    if (node.ProcessMouseDown(e))
                    {
                        Invalidate();
                        handled = true;
                        if (e.Clicks == 2)
                            callBase = false;
                        break;
                    }
                }
                if (handled)
                    return;

                // A click on no row clears the selection.
                SelectedNodeInternal(null, ChangeMethodEnum.Mouse);
            }
            finally
            {
                if (callBase)
                    base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// The widest of the column header's preferred width and each top-level node's preferred
        /// width for that column index.
        /// </summary>
        private int GetPreferredColumnWidth(int pIndex)
        {
            TLColumn column = m_oColumns[pIndex];
            int width = column.PreferredHeaderWidth;
            foreach (TLNode node in m_oNodes)
            {
                int nodeWidth = node.GetPreferredWidth(pIndex);
                if (nodeWidth > width)
                    width = nodeWidth;
            }
            return width;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                m_bMouseDown = false;
                // The header gets the release first; only when it does not claim it does the first
                // node that handles it repaint the view.
                if (!HeaderMouseUp(e.Location))
                {
                    foreach (TLNode node in m_oNodes)
                    {
                        if (node.ProcessMouseUp(e))
                        {
                            Invalidate();
                            break;
                        }
                    }
                }
            }
            finally
            {
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself, then reports the button rectangle and index stored
        /// when the button was clicked.
        /// </summary>
        void OnScrollTimerEvent(object sender, EventArgs e)
        {
            m_oScrollTimer.Stop();
            TLColumn column = m_oColumns[m_iDDBColumn];
            Rectangle buttonRect = column.DropDownButtonRectangle;
            if (OnDropDownButtonClick != null)
            {
                OnDropDownButtonClick(buttonRect, column, m_iDDBColumn);
            }
        }

        void OnControlMouseWheel(object sender, MouseEventArgs e)
        {
            if (OnBeforeMouseWheel != null)
            {
                if (!OnBeforeMouseWheel(sender, e))
                    return;
            }

            // Notches are Delta / 120, so -240 scrolls down two lines and a fine-grained delta of
            // 60 scrolls half a line.
            float lines = Math.Abs(e.Delta / 120f);
            if (e.Delta > 0)
                ScrollUpByLines(lines);
            else
                ScrollDownByLines(lines);
        }

        /// <summary>
        /// These public entry points let another control forward its wheel, mouse-move and key
        /// input to this view as if the view had received it.
        /// </summary>
        public void DoMouseWheel(object sender, MouseEventArgs e)
        {
            OnControlMouseWheel(sender, e);
        }

        public void DoMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        public void DoKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        public void DoKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        public void DoKeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        /// <summary>
        /// The jump comes from FormsUtil.GetScrollJump and stops at Minimum. The change goes
        /// through onVScroll, so the offset and OnVorHScroll update just as for a drag, and the bar
        /// is then set to the resulting value.
        /// </summary>
        internal void ScrollUpByLines(float pLines)
        {
            int oldValue = vScrollBar.Value;
            int newValue = vScrollBar.Value - FormsUtil.GetScrollJump(vScrollBar, pLines);
            if (newValue < vScrollBar.Minimum)
                newValue = vScrollBar.Minimum;

            if (oldValue != newValue)
            {
                ScrollEventArgs args = new ScrollEventArgs(ScrollEventType.SmallDecrement, oldValue, newValue);
                onVScroll(vScrollBar, args);
                vScrollBar.Value = args.NewValue;
            }
        }

        internal void ScrollDownByLines(float pLines)
        {
            int oldValue = vScrollBar.Value;
            int newValue = vScrollBar.Value + FormsUtil.GetScrollJump(vScrollBar, pLines);
            // The furthest value the view uses is Maximum - LargeChange, for example 1000 - 300 =
            // 700.
            int maxValue = vScrollBar.Maximum - vScrollBar.LargeChange;
            if (newValue > maxValue)
                newValue = maxValue;

            if (oldValue != newValue && newValue >= vScrollBar.Minimum && newValue <= vScrollBar.Maximum)
            {
                ScrollEventArgs args = new ScrollEventArgs(ScrollEventType.SmallIncrement, oldValue, newValue);
                onVScroll(vScrollBar, args);
                vScrollBar.Value = args.NewValue;
            }
        }

        private bool HeaderMouseDown(Point pLocation)
        {
            // A resize starts only if the last mouse move left the pointer in a resize zone.
            m_bResizing = m_bInResizeZone;
            m_bColumnDragging = false;
            // The header is the strip strictly between Y 0 and the header height; the column under
            // the press becomes the drag candidate.
            bool inHeader = m_bShowHeader && pLocation.Y > 0 && pLocation.Y < StandardTextHeight;
            m_iDragColumnIndex = -1;

            if (inHeader)
            {
                m_iDragColumnIndex = GetColumnIndexAt(pLocation);
            }

            return m_bResizing || inHeader;
        }

        private bool HeaderMouseUp(Point pLocation)
        {
            // The drop index is read and cleared first, so the marker disappears however the
            // release is handled.
            int dropIndex = m_iDropColumnIndex;
            m_iDropColumnIndex = -1;

            if (m_bResizing)
            {
                m_bResizing = false;
                return true;
            }

            if (m_bColumnDragging)
            {
                m_bColumnDragging = false;
                if (dropIndex >= 0 && m_iDragColumnIndex >= 0)
                {
                    TLColumn activeColumn = null;
                    if (m_iActiveColumn >= 0)
                        activeColumn = m_oColumns[m_iActiveColumn];

                    TLColumn draggedColumn = m_oColumns[m_iDragColumnIndex];
                    // The dragged column is removed before insertion, which shifts later columns
                    // left, so a drop to the right is decremented. With five columns, dragging 1
                    // to before 4 inserts at 3. A drop of 5, after the last column, fails the
                    // Count + 1 test and appends.
                    m_oColumns.RemoveAt(m_iDragColumnIndex);
                    if (dropIndex < m_oColumns.Count + 1)
                    {
                        int insertIndex = dropIndex;
                        if (insertIndex > m_iDragColumnIndex)
                            insertIndex--;
                        m_oColumns.Insert(insertIndex, draggedColumn);
                    }
                    else
                    {
                        m_oColumns.Add(draggedColumn);
                    }

                    // Each top-level node is given the original drag index and the drop index,
                    // before the adjustment above.
                    foreach (TLNode node in m_oNodes)
                    {
                        node.MoveSubItem(m_iDragColumnIndex, dropIndex);
                    }

                    // The active column is found again by reference, so the highlight and sort
                    // follow the moved column.
                    if (activeColumn != null)
                        m_iActiveColumn = m_oColumns.IndexOf(activeColumn);

                    RebuildLocations(true);
                    if (OnColumnReorder != null)
                        OnColumnReorder();
                }
                return true;
            }

            // A release on a divider never sorts.
            if (m_bInResizeZone)
                return true;

            // Inside the header, a click on a drop-down button starts the timer and the event is
            // raised later; otherwise, with sorting on, a new column becomes active in ascending
            // order and is rebuilt, while the active column flips direction by reversing the
            // current rows, and each row's children when the column is registered, without sorting
            // again.
            if (m_bShowHeader && pLocation.Y > 0 && pLocation.Y < StandardTextHeight)
            {
                int index = GetColumnIndexAt(pLocation);
                if (index != -1)
                {
                    bool dropDownClicked = false;
                    if (m_bFilteringEnabled)
                    {
                        TLColumn column = m_oColumns[index];
                        Rectangle buttonRect = column.DropDownButtonRectangle;
                        if (buttonRect.Contains(pLocation))
                        {
                            dropDownClicked = true;
                            m_iDDBColumn = index;
                            m_oScrollTimer.Start();
                        }
                    }

                    if (!dropDownClicked && SortItems)
                    {
                        if (index != m_iActiveColumn)
                        {
                            m_bSortAscending = true;
                            ActiveColumnIndex = index;
                        }
                        else
                        {
                            m_bSortAscending = !m_bSortAscending;
                            m_oNodes.Reverse();
                            if (m_oHashHasChildColumn.Contains(index))
                            {
                                foreach (TLNode node in m_oNodes)
                                {
                                    node.Children.Reverse();
                                }
                            }
                            RebuildLocations(true);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        private bool HeaderMouseMove(Point pLocation)
        {
            bool inHeader = m_bShowHeader && pLocation.Y > 0 && pLocation.Y < StandardTextHeight;

            // While resizing, the pointer's distance from the dragged edge is added to the width
            // of the target, which is the nearest visible column left of the edge, or the column
            // itself for the last edge. With the edge at 200, the pointer at 230 and a width of
            // 100, the width becomes 130; shrinking never goes below the header height.
            if (m_bResizing)
            {
                TLColumn column = m_oColumns[m_iResizeColumn];
                TLColumn target = null;
                for (int i = m_iResizeColumn - 1; i >= 0; i--)
                {
                    target = m_oColumns[i];
                    if (target.Visible)
                        break;
                }

                int edge = column.X;
                if (m_bResizingLastEdge)
                {
                    edge = column.X + column.Width;
                    target = column;
                }

                bool resized = false;
                if (pLocation.X > edge)
                {
                    target.Width = pLocation.X - edge + target.Width;
                    RebuildLocations(true);
                    resized = true;
                }
                else if (pLocation.X < edge)
                {
                    target.Width = target.Width - (edge - pLocation.X);
                    if (target.Width < StandardTextHeight)
                        target.Width = StandardTextHeight;
                    RebuildLocations(true);
                    resized = true;
                }

                if (resized && OnColumnResize != null)
                    OnColumnResize();
                return true;
            }

            if (m_bMouseDown && m_iDragColumnIndex >= 0 && inHeader && m_bAllowHeaderReorder)
            {
                // A drag begins only after the pointer travels more than 8 pixels on either axis
                // from the press point.
                if (Math.Abs(pLocation.X - m_oMouseDownLocation.X) > 8 || Math.Abs(pLocation.Y - m_oMouseDownLocation.Y) > 8)
                    m_bColumnDragging = true;
            }

            // Resize zones are 5 pixels either side of each visible column's left edge, except at
            // X 0, plus the right edge of the last visible column when its divider is drawn.
            m_bInResizeZone = false;
            int lastVisible = GetLastVisibleColumnIndex();
            int dropIndex = -1;
            for (int i = 0; i < m_oColumns.Count; i++)
            {
                TLColumn column = m_oColumns[i];
                if (!column.Visible)
                    continue;

                if (column.X != 0)
                {
                    if (pLocation.X > column.X - 5 && pLocation.X < column.X + 5)
                    {
                        m_bInResizeZone = true;
                        m_iResizeColumn = i;
                        m_bResizingLastEdge = false;
                    }
                    else if (m_bDrawLastColumnDivider && i == lastVisible
                        && pLocation.X > column.X + column.Width - 5 && pLocation.X < column.X + column.Width + 5)
                    {
                        m_bInResizeZone = true;
                        m_iResizeColumn = i;
                        m_bResizingLastEdge = true;
                    }
                }

                // The drop target is the first visible column whose midpoint lies right of the
                // pointer. With columns at X 0, 100 and 200, each 100 wide, a pointer at 160
                // passes midpoints 50 and 150 and stops at 250, giving index 2.
                if (m_bColumnDragging && dropIndex < 0 && column.X + column.Width / 2 > pLocation.X)
                    dropIndex = i;
            }

            if (m_iDragColumnIndex < 0)
            {
                dropIndex = -1;
            }
            else
            {
                // Past every midpoint, the drop goes after the last visible column, unless the
                // dragged column is already last.
                if (m_bColumnDragging && dropIndex < 0 && m_iDragColumnIndex != lastVisible)
                    dropIndex = lastVisible + 1;

                if (dropIndex >= 0)
                {
                    // Dropping onto the dragged column or onto the next visible column would not
                    // move it, so no marker is shown.
                    if (dropIndex == m_iDragColumnIndex)
                    {
                        dropIndex = -1;
                    }
                    else
                    {
                        // dropping right after the dragged column doesn't move it
                        for (int i = m_iDragColumnIndex + 1; i < m_oColumns.Count; i++)
                        {
                            if (m_oColumns[i].Visible)
                            {
                                if (dropIndex == i)
                                    dropIndex = -1;
                                break;
                            }
                        }
                    }
                }
            }

            // When the drop index changes, this pass only repaints, and the cursor is updated on
            // the next move; otherwise the cursor shows a hand while dragging, a split over a
            // divider, and the default elsewhere.
            if (m_iDropColumnIndex != dropIndex)
            {
                m_iDropColumnIndex = dropIndex;
                Invalidate();
            }
            else if (m_bColumnDragging && m_iDragColumnIndex >= 0)
            {
                if (Cursor != Cursors.Hand)
                    Cursor = Cursors.Hand;
            }
            else if (m_bInResizeZone)
            {
                if (Cursor != Cursors.VSplit)
                    Cursor = Cursors.VSplit;
            }
            else if (Cursor != Cursors.Default)
            {
                Cursor = Cursors.Default;
            }

            return m_bInResizeZone || inHeader || m_bColumnDragging;
        }

        /// <summary>
        /// Leaving the control ends any press and any resize and restores the default cursor.
        /// </summary>
        void OnTLViewMouseLeave(object sender, EventArgs e)
        {
            m_bMouseDown = false;
            m_bResizing = false;
            if (Cursor != Cursors.Default)
                Cursor = Cursors.Default;
        }

        /// <summary>
        /// Bounds are strict on both sides, so a pointer exactly on a column's X belongs to no
        /// column: a column at X 100 that is 80 wide matches X 101 to 179.
        /// </summary>
        private int GetColumnIndexAt(Point pLocation)
        {
            for (int i = 0; i < m_oColumns.Count; i++)
            {
                TLColumn column = m_oColumns[i];
                if (column.Visible && pLocation.X > column.X && pLocation.X < column.X + column.Width)
                    return i;
            }
            return -1;
        }

        void OnTLViewResize(object sender, EventArgs e)
        {
            if (m_bRebuildLocationsEnabled)
                RebuildLocations(true);
        }

        /// <summary>
        /// Left or Right with no modifier toggles the collapse state of the selection pivot when it
        /// has children. Shift with Up or Down extends a range through SelectNodeWithModifiers,
        /// Ctrl moves only the keyboard cursor, and a plain arrow moves the single selection. Space
        /// toggles the cursor node as a Ctrl-click would.
        /// </summary>
        void OnTLViewKeyDown(object sender, KeyEventArgs e)
        {
            m_bCTRLDown = (e.Modifiers & Keys.Control) == Keys.Control;
            m_bSHIFTDown = (e.Modifiers & Keys.Shift) == Keys.Shift;

            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                    if (e.Modifiers == Keys.None)
                    {
                        if (m_oSelectionPivot != null && m_oSelectionPivot.ChildCount > 0)
                            m_oSelectionPivot.Collapsed = !m_oSelectionPivot.Collapsed;
                        return;
                    }
                    break;
                case Keys.Up:
                    if (m_bSHIFTDown)
                    {
                        if (m_oClickPivot != null)
                        {
                            TLNode prev = GetPreviousVisibleNode(m_oClickPivot);
                            if (prev != null)
                            {
                                SelectNodeWithModifiers(prev, false, true, ChangeMethodEnum.Keyboard);
                                ForceNodeVisible(prev, true);
                            }
                        }
                    }
                    else if (m_bCTRLDown)
                    {
                        if (m_oClickPivot != null)
                        {
                            TLNode prev = GetPreviousVisibleNode(m_oClickPivot);
                            if (prev != null)
                            {
                                m_oClickPivot = prev;
                                ForceNodeVisible(m_oClickPivot, true);
                            }
                        }
                        Invalidate();
                    }
                    else
                    {
                        SelectPreviousNode(ChangeMethodEnum.Keyboard);
                    }
                    return;
                case Keys.Down:
                    if (m_bSHIFTDown)
                    {
                        if (m_oClickPivot != null)
                        {
                            TLNode next = GetNextVisibleNode(m_oClickPivot);
                            if (next != null)
                            {
                                SelectNodeWithModifiers(next, false, true, ChangeMethodEnum.Keyboard);
                                ForceNodeVisible(next, true);
                            }
                        }
                    }
                    else if (m_bCTRLDown)
                    {
                        if (m_oClickPivot != null)
                        {
                            TLNode next = GetNextVisibleNode(m_oClickPivot);
                            if (next != null)
                            {
                                m_oClickPivot = next;
                                ForceNodeVisible(m_oClickPivot, true);
                            }
                        }
                        Invalidate();
                    }
                    else
                    {
                        SelectNextNode(ChangeMethodEnum.Keyboard);
                    }
                    return;
                case Keys.Space:
                    if (m_oClickPivot != null)
                        SelectNodeWithModifiers(m_oClickPivot, true, false, ChangeMethodEnum.Keyboard);
                    return;
                case Keys.PageUp:
                    HandleVScrollChange();
                    return;
                case Keys.PageDown:
                    HandleVScrollChangeNeg();
                    return;
                // Ctrl+A selects the top-level rows and their children, and Ctrl+Shift+A only the
                // children. Every case that returns, including A without Ctrl, never reaches
                // OnKeyDownExtra.
                case Keys.A:
                    if (m_bCTRLDown && !m_bSHIFTDown)
                        SelectAllInternal(true, true);
                    else if (m_bCTRLDown && m_bSHIFTDown)
                        SelectAllInternal(false, true);
                    return;
                case Keys.Escape:
                    // Escape cancels a column drag by clearing both indexes and recomputing the
                    // cursor and marker at the pointer's position.
                    if (m_bColumnDragging)
                    {
                        m_iDropColumnIndex = -1;
                        m_iDragColumnIndex = -1;
                        HeaderMouseMove(PointToClient(Cursor.Position));
                        Invalidate();
                    }
                    break;
            }

            if (OnKeyDownExtra != null)
                OnKeyDownExtra(sender, e);
        }

        /// <summary>
        /// Collects visible top-level rows and their visible direct children; deeper descendants
        /// and the children of hidden rows are not included. Rows are included only when
        /// pIncludeRootNodes is set, and a TLTree row only with tree selection on.
        /// </summary>
        private void SelectAllInternal(bool pIncludeRootNodes, bool pFireEvents)
        {
            List<TLNode> nodes = new List<TLNode>();
            foreach (TLNode node in m_oNodes)
            {
                if (node.Hidden)
                    continue;

                TLTree tree = node as TLTree;
                if (pIncludeRootNodes)
                {
                    if (tree == null || m_bAllowTreeSelection)
                        nodes.Add(node);
                }
                foreach (TLNode child in node.Children)
                {
                    if (!child.Hidden)
                        nodes.Add(child);
                }
            }
            UpdateSelectedNodes(nodes, pFireEvents);
        }

        void OnTLViewKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key clears both modifier flags, even while a modifier is still held,
            // for example letting go of A with Ctrl still down.
            m_bCTRLDown = false;
            m_bSHIFTDown = false;

            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return;
                default:
                    if (OnKeyUpExtra != null)
                        OnKeyUpExtra(sender, e);
                    return;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Clears the modifier flags on focus loss so a modifier released elsewhere does not
            // stay set.
            m_bCTRLDown = false;
            m_bSHIFTDown = false;
            base.OnLostFocus(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Treating every key as an input key sends arrows, Tab and the like to KeyDown instead
            // of dialog navigation.
            return true;
        }

        void onVScroll(object sender, ScrollEventArgs e)
        {
            // Stores the negated bar value, so a bar value of 150 shifts the rows up by 150
            // pixels.
            m_iVerticalOffset = -e.NewValue;
            Invalidate();
            if (OnVorHScroll != null)
                OnVorHScroll();
        }

        void onHScroll(object sender, ScrollEventArgs e)
        {
            m_iHorizontalOffset = -e.NewValue;
            Invalidate();
            if (OnVorHScroll != null)
                OnVorHScroll();
        }

        void OnTLViewMouseCaptureChanged(object sender, EventArgs e)
        {
            // When a scroll bar gains or loses mouse capture, focus returns to the view so key
            // handling continues.
            if (!Focused)
                Focus();
        }

        #endregion

        #region Iterators

        /// <summary>
        /// The queue copies the top-level list when enumeration starts, then visits level by level;
        /// enumeration is lazy, so each child list is read only when its node is reached.
        /// </summary>
        public IEnumerable<TLNode> GetBreadthFirstIteratorForManualNodes()
        {
            var pending = new Queue<TLNode>(Nodes);
            while (pending.Any())
            {
                TLNode dequeuedNode = pending.Dequeue();
                yield return dequeuedNode;
                foreach (TLNode child in dequeuedNode.Children)
                {
                    pending.Enqueue(child);
                }
            }
        }

        public IEnumerable<TLNode> GetDepthFirstIteratorForManualNodes()
        {
            // The stack is filled in list order, so the last top-level node is visited first and
            // children come out last-first: roots A and B visit B before A, and B's children B1
            // and B2 visit B2 before B1.
            var pending = new Stack<TLNode>(Nodes);
            while (pending.Any())
            {
                TLNode poppedNode = pending.Pop();
                yield return poppedNode;
                foreach (TLNode child in poppedNode.Children)
                {
                    pending.Push(child);
                }
            }
        }

        /// <summary>
        /// The auto-node iterators walk the flat auto list and its children, not the generated
        /// group rows.
        /// </summary>
        public IEnumerable<TLNode> GetBreadthFirstIteratorForAutoNodes()
        {
            var pending = new Queue<TLNode>(AutoNodes);
            while (pending.Any())
            {
                TLNode dequeuedNode = pending.Dequeue();
                yield return dequeuedNode;
                foreach (TLNode child in dequeuedNode.Children)
                {
                    pending.Enqueue(child);
                }
            }
        }

        public IEnumerable<TLNode> GetDepthFirstIteratorForAutoNodes()
        {
            var pending = new Stack<TLNode>(AutoNodes);
            while (pending.Any())
            {
                TLNode poppedNode = pending.Pop();
                yield return poppedNode;
                foreach (TLNode child in poppedNode.Children)
                {
                    pending.Push(child);
                }
            }
        }

        #endregion

        #region UI Control Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The tooltip, bold font and timer are owned by this view; the static divider pen is
            // shared and is not disposed here.
            if (disposing)
            {
                m_oToolTip.Dispose();
                m_oBoldFnt.Dispose();
                m_oScrollTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the scroll bars and panels with fixed sizes that the constructor and OnTLViewLoad
        /// replace with system metrics, and connects the scroll, capture, load, resize, key and
        /// mouse-leave handlers. Double buffering is turned on for the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(0, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(21, 251);
            this.vScrollBar.TabIndex = 0;
            this.vScrollBar.MouseCaptureChanged += new System.EventHandler(this.OnTLViewMouseCaptureChanged);
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.onVScroll);
            // 
            // hScrollBar
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.Location = new System.Drawing.Point(0, 251);
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new System.Drawing.Size(599, 21);
            this.hScrollBar.TabIndex = 1;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.onHScroll);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.vScrollBar);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(599, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(21, 272);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 251);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(21, 21);
            this.panel2.TabIndex = 1;
            // 
            // TLView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Name = "TLView";
            this.Size = new System.Drawing.Size(620, 272);
            this.Load += new System.EventHandler(this.OnTLViewLoad);
            this.Resize += new System.EventHandler(this.OnTLViewResize);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnTLViewKeyUp);
            this.MouseLeave += new System.EventHandler(this.OnTLViewMouseLeave);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTLViewKeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
